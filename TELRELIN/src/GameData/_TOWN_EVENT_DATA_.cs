/*
 * Holds one town event row, with each field read by column name when an instance is built; the
 * "count" and "time" columns land in nMaxCount and nEffectiveMinute.
 */
#define UNITY

using System;
using System.Text;
using System.Data;


namespace TELRELIN.GameData
{
    public class _TOWN_EVENT_DATA_ : _GAMEDATA_<_TOWN_EVENT_DATA_>
    {
        public enum Type : byte
        {
            None = 0,
            HeroLeveUpExp = 1,
            ExploreTimeReduce = 2,
            EquipBreakDown = 3,
            EquipMerge = 4,
            CocDiscount = 5,
            ExploreAcceleration = 6,
            FeelAdd = 7,
            BattleEXP = 8,
            BattleMoney = 9,
            BattleItem = 10,
        }

        public string stName = _GAMEDATA_<uint, _TOWN_EVENT_DATA_>.GetString("name");
        /// <summary>
        /// Kept as a raw byte instead of the Type enum, so comparisons against Type members need a
        /// cast.
        /// </summary>
        public byte bType = _GAMEDATA_<uint, _TOWN_EVENT_DATA_>.GetByte("type");
        public int nValue = _GAMEDATA_<uint, _TOWN_EVENT_DATA_>.GetInt("value");
        public int nMaxCount = _GAMEDATA_<uint, _TOWN_EVENT_DATA_>.GetInt("count");
        public int nEffectiveMinute = _GAMEDATA_<uint, _TOWN_EVENT_DATA_>.GetInt("time");
        public int nRate = _GAMEDATA_<uint, _TOWN_EVENT_DATA_>.GetInt("rate");

    }
}
