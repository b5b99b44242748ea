/*
 * CLASS : _EXPLOREMAPDATA_
 */
namespace TELRELIN.GameData
{
    public class _EXPLOREMAPDATA_ : _GAMEDATA_<_EXPLOREMAPDATA_>
    {
        /// <summary>
        /// Implicit numbering gives Normal 0, LargeBoss 1, SmallBoss 2 and BonusMap 3; the byte
        /// base matches cType, which holds the raw "type" value.
        /// </summary>
        public enum Type : byte
        {
            Normal = 0,
            LargeBoss,
            SmallBoss,
            BonusMap,
        };
        public const int OTHERPROBCOUNT = 4;
        public const int MAX_HERO_NUMBER = 5;
        /*
         * VARIBALE LIST
         */
        //---------------------------------------------------------
        public string Name = GetString("name");
        /// <summary>
        /// Kept as a byte, not as Type; compare by casting, e.g. (Type)cType == Type.LargeBoss.
        /// </summary>
        public byte cType = GetByte("type");
        public string pAtlas = GetString("atlas");
        public string pSprite = GetString("sprite");
        public int[] nParam = GetIntToArray("param", 2);
        public uint ExploreTime = GetUInt("time");
        public uint unGetTreasureCount = GetUInt("get_treasure_count");
        public int nSpeedUpNeedCost = GetInt("speedup_needcost");
        public float fTimeUnitMinute = GetFloat("time_unit");
        /// <summary>
        /// Unlike nParam, these arrays come from GetUIntArray or GetIntArray with no count
        /// argument, so their length is whatever the reader returns for the column.
        /// </summary>
        public uint[] GetItemIDs = GetUIntArray("get_item_id");
        public int[] nprobs = GetIntArray("prob");
        public int[] nOtherProbs = GetIntArray("otherprobs");
        public uint[] uGetBuffs = GetUIntArray("buffs");
        public uint[] uGetLargeBosses = GetUIntArray("lbosses");
        public uint[] uGetSmallBosses = GetUIntArray("sbosses");
        public uint[] uGetBonusExplores = GetUIntArray("bonusexplores");
        //---------------------------------------------------------
    }
}
