/*
 * Declares the system-message fields and an enum whose members take the implicit values 0 to 5,
 * from SYS_ALL through SYS_JOBEXP. cSystemMsgType stores such a value as a byte.
 */
using TELRELIN.Network;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.LogServer
{
    public partial class LOGCMD_SYSMSG : ProtocolBase
    {
        public enum SYSTEMMSGTYPE          // 系统消息类型
        {
            SYS_ALL,					//全服消息
            SYS_BORADCAST,				//喇叭
            SYS_AREA,					//区域消息
            SYS_ITEM,					//道具消息
            SYS_EXP					,	//经验飘窗
            SYS_JOBEXP					//系统line日志经验值
        };

        public long				lLogTime;			    //发送时间
        public byte				cServerSender;			//发送者
        public byte				cSystemMsgType;			//系统消息的类型
        public string           pContent;               //内容
        public byte				cServer;				//玩家发送的服务器编号
    };
}
