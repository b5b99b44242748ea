/*
 * Declares the action record's fields. lParam starts with MAX_DB_SIZE slots, which is three zero
 * values, while the strings start null.
 */
using TELRELIN.Network;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.LogServer
{
    public partial class LOGCMD_ACTION : ProtocolBase
    {
        public const byte MAX_DB_SIZE = 3;//DB最大为3个
        public long					login_id;					//登录ID
        public long					lLogTime;
        public short				cActionType;				//操作类型 参考LOG_ACTION_TYPE
        public string	            pPlayerName;				//名字
        public long[]	            lParam =new long[MAX_DB_SIZE];//记录
        public string		        pArg;			//参数
        public byte					cServer;					//服务器
    };
}
