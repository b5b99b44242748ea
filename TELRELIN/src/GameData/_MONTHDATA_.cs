/*
 * Describes one monthly reward row of item and equipment lists, and picks a month's rows by the
 * month's parity.
 */
using System.Collections.Generic;

namespace TELRELIN.GameData
{
    public class _MONTHDATA_ : _GAMEDATA_<_MONTHDATA_>
    {
        public static List<_MONTHDATA_> GetMonthData(int Month)
        {
            // Even months use group 2 and odd ones group 1. For Month 3 this asks RangeData for
            // 100 to 200.
            var group = Month % 2 == 0 ? 2 : 1;
            return RangeData((uint)(group * 100), (uint)(group * 100 + 100));
        }

        public string TitleName = GetString("title_name");

        public uint[] Item = GetUIntArray("item");
        public int[] ItemNum = GetIntArray("item_number");

        public uint[] Equip = GetUIntArray("equip");
        public byte[] cEquipRank = GetByteToArray("rank");
        public int[] EquipNum = GetIntArray("equip_number");
    }
}
