/*
 * Declares the reward message's fields. The title starts null while the three record arrays start
 * empty, so a fresh instance packs with zero-length arrays.
 */
using System.Xml.Serialization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    //SC发送的信号称号&卡牌&装备&道具的奖励
    public partial class CategoryAward : ProtocolBase
    {
        public string stTitleName;

        public DB_HERO_DATA[] dbHeroDatas = new DB_HERO_DATA[0];
        public DB_EQUIP_DATA[] dbEquipDatas = new DB_EQUIP_DATA[0];
        public DB_ITEM_DATA[] dbItemDatas = new DB_ITEM_DATA[0];

    };
}
