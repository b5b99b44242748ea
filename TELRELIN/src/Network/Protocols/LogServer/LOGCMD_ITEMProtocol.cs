using TELRELIN.Network;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.LogServer
{
    public partial class LOGCMD_ITEM : ProtocolBase
    {
        public long   lFromID;						//发送饿
        /// <summary>
        /// Stored as a raw 64-bit number, not a DateTime.
        /// </summary>
        public long   lLogTime;						//拍摄记录时间
        public byte    cActionType;				    //操作类型 参考LOG_ACTION_TYPE
        public byte    cFromStorage;					//来源仓库 0 -- 代表从ServerData交易List而来
        /// <summary>
        /// Names are written raw into the text line, so a comma inside one would shift every later
        /// field.
        /// </summary>
        public string pFromOwnerName;		//来源所有者名字 系统ID 0xff
        public long   lToID;						//目标接受者
        public byte    cToStorage;					//目标仓库 0 -- 代表从ServerData交易List 0xff 代表从系统中调入
        public string pToOwnerName;			//目标接受名字 系统ID 0xff
        public long   lItemUniqulID;				//物品的唯一ID
        public long   lCreateTime;					//物品创建的时间戳
        public byte    cItemType;					//物品类型
        public uint    uItemID;						//物品ID
        public uint    uItemCount;					//物品数量
        /// <summary>
        /// Signed, so negative values are allowed.
        /// </summary>
        public int     nVariableValue;				//物品关联变量（装备强化度，附件信息）
        public byte    cServer;						//服务器
    };
}
