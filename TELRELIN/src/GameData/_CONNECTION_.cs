namespace TELRELIN.GameData
{
    /// <summary>
    /// One server list entry, read from the current table row.
    /// </summary>
    public class _CONNECTION_ : _GAMEDATA_<_CONNECTION_>
    {
        public string	pName		= GetString("name");							// server name
        public byte		bType		= GetByte("type");								// Test : 0 , Public : 1
        public string	pIP			= GetString("ip");								// server ip
        public ushort	wPort		= GetUShort("port");							// server port
        /// <summary>
        /// Any value other than 1, including a missing column read as zero, is treated as closed.
        /// </summary>
        private int     nServerOpen = GetInt("server_open");                        // 서버 개방 여부
        public bool IsServerOpen() { return nServerOpen == 1; }    // 서버가 오픈했는가?
    };
}
