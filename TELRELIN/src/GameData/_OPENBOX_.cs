/*
 * Describes box-opening rows. On Load it checks each row's parallel lists before putting the row
 * in the static OpenBoxList, keyed by id. Rows are read through the base Load, with a key callback
 * that takes the id column and returns false when it reads 0. GET_ONE boxes need one prob per
 * listed item, hero and equipment. ALLGET boxes only need each ID list to match its count or rank
 * list.
 */
using System.Collections;
using System.Collections.Generic;
using TELRELIN.Debug.Loggers;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.CommonFunction;

    //开宝箱表
namespace TELRELIN.GameData 
{
    public class _OPENBOX_ : _GAMEDATA_<_OPENBOX_>
    {
        public enum BOXTYPE : byte {
            ALLGET = 1,
            GET_ONE = 2,
        }

        public static Dictionary<uint, _OPENBOX_> OpenBoxList = new Dictionary<uint, _OPENBOX_>();

        public static void Load(List<Hashtable> Data_list)
        {
            // Clearing first keeps a second Load from hitting duplicate keys, which would make
            // Dictionary.Add throw.
            OpenBoxList.Clear();
            Load(Data_list, (out uint key) =>
            {
                key = GetUInt("id");
                return key != 0;
            });
            foreach (var data in m_datas.Values)
            {
                if (data.cType == (byte)BOXTYPE.GET_ONE)
                {
                    // For a GET_ONE box with 2 items, 1 hero and 0 equipment, prob must hold
                    // exactly 3 entries.
                    if (data.nItemIds.Length != data.nItem_nums.Length
                        || data.nHeroIds.Length != data.nHeroRanks.Length
                        || data.nEquipIds.Length != data.nEquipRanks.Length
                        || (data.nItemIds.Length + data.nHeroIds.Length + data.nEquipIds.Length) != data.nprobs.Length)
                    {
                        FyLogger.Instance.Error("_OPENBOX_.Load Error: {0}", data.id);
                        // Index Length is one past the end, so this write always throws
                        // IndexOutOfRangeException after logging. The throw ends Load, and rows
                        // after the bad one are not added to OpenBoxList.
                        data.nprobs[data.nprobs.Length] = 0; // To raise a exception here
                    }
                }
                else if (data.cType == (byte)BOXTYPE.ALLGET)
                {
                    // ALLGET rows skip the prob count check, so their prob list may be any length.
                    if (data.nItemIds.Length != data.nItem_nums.Length
                        || data.nHeroIds.Length != data.nHeroRanks.Length
                        || data.nEquipIds.Length != data.nEquipRanks.Length)
                    {
                        FyLogger.Instance.Error("_OPENBOX_.Load Error: {0}", data.id);
                        data.nprobs[data.nprobs.Length] = 0; // To raise a exception here
                    }
                }
                OpenBoxList.Add(data.id, data);
            }
        }

        // 宝箱类型
        public byte cType = GetByte("type");

        // 道具ID列表
        public uint[] nItemIds = GetUIntArray("item_id");
        // 道具数量
        public int[] nItem_nums = GetIntArray("item_num");

        // 英雄ID
        public uint[] nHeroIds = GetUIntArray("hero_id");
        // 英雄品阶
        public uint[] nHeroRanks = GetUIntArray("hero_rank");

        // 装备ID
        public uint[] nEquipIds = GetUIntArray("equip_id");
        // 装备品阶
        public uint[] nEquipRanks = GetUIntArray("equip_rank");

        //产生几率（以万为单位）
        public int[] nprobs = GetIntArray("prob");

        //产生金币数
        public int nMoney = GetInt("get_money");
    }
}
