/*
 * Holds an account's 64-bit ID and a string array that starts empty rather than null.
 */
using System.Xml.Serialization;


namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public partial class DB_ACCOUNTVALUE_DATA : ProtocolBase
    {
        public long lUniqueID;//账号ID
        public string[] CommonVitem = new string[0];//常规字符输入组
    };
}
