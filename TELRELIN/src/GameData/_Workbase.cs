/*
 * Holds one workbase table row: an open flag, a cost, and four item slots, each with an item ID
 * and an int min and max.
 */
namespace TELRELIN.GameData
{
    public class _WORKBASE_ : _GAMEDATA_<_WORKBASE_>
    {
        /// <summary>
        /// Open for any nonzero byte.
        /// </summary>
        public bool bOpen = GetByte("open") > 0;
        public int uCost = GetInt("cost");
        /// <summary>
        /// The item IDs are also read as one array here, alongside the per-slot fields below.
        /// </summary>
        public uint[] unItemIDs = GetUIntToArray("item_", 4);
        public uint uItem1 = GetUInt("item_1");
        public int uItem1Min = GetInt("item_min_1");
        public int uItem1Max = GetInt("item_max_1");
        public uint uItem2 = GetUInt("item_2");
        public int uItem2Min = GetInt("item_min_2");
        public int uItem2Max = GetInt("item_max_2");
        public uint uItem3 = GetUInt("item_3");
        public int uItem3Min = GetInt("item_min_3");
        public int uItem3Max = GetInt("item_max_3");
        public uint uItem4 = GetUInt("item_4");
        public int uItem4Min = GetInt("item_min_4");
        public int uItem4Max = GetInt("item_max_4");
    }
}
