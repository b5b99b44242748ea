namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// Values of the account-lock type carried by C2M_AccountLock/M2C_AccountLock (cLockType).
    /// </summary>
    public class C2M_AccountReq
    {
        public enum LOCKTYPE : byte
        {
            LOCKTYPE_CHANGENAME = 1,
        }
    }
}
