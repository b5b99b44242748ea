/*
 * Builds the equipment draw tables in the same way as the card draw data. Load makes 25 instances,
 * and instance N collects column probN from every row whose prob0 is nonzero. It then binds
 * g_Equip, g_Rank, g_FirstDraw and the six g_OneDraw, g_TenDraw and g_TenAddDraw groups to ids 0
 * to 20. The statics are null before the first Load and are rebound on each later one.
 */
using TELRELIN.GameData;

namespace TELRELIN.GameData
{
    public class _DRAWEQUIPDATA_ : _GAMEDATA_<_DRAWEQUIPDATA_>
    {
        public const int Reputation_DRAW	= 1;
        public const int POINT_DRAW		= 2;
        public const byte RARE_RANK		= 3;

        /// <summary>
        /// Its length equals the count of rows that hold a prob0 key; index k belongs to the k-th
        /// row with a nonzero prob0.
        /// </summary>
        public int[] nProbs;

        public static _DRAWEQUIPDATA_ g_Equip;
        public static _DRAWEQUIPDATA_ g_Rank;
        public static _DRAWEQUIPDATA_ g_FirstDraw;

        public static _DRAWEQUIPDATA_ g_OneDraw1;
        public static _DRAWEQUIPDATA_ g_TenDraw1;
        public static _DRAWEQUIPDATA_ g_TenAddDraw1;
        public static _DRAWEQUIPDATA_ g_OneDraw2;
        public static _DRAWEQUIPDATA_ g_TenDraw2;
        public static _DRAWEQUIPDATA_ g_TenAddDraw2;
        public static _DRAWEQUIPDATA_ g_OneDraw3;
        public static _DRAWEQUIPDATA_ g_TenDraw3;
        public static _DRAWEQUIPDATA_ g_TenAddDraw3;
        public static _DRAWEQUIPDATA_ g_OneDraw4;
        public static _DRAWEQUIPDATA_ g_TenDraw4;
        public static _DRAWEQUIPDATA_ g_TenAddDraw4;
        public static _DRAWEQUIPDATA_ g_OneDraw5;
        public static _DRAWEQUIPDATA_ g_TenDraw5;
        public static _DRAWEQUIPDATA_ g_TenAddDraw5;
        public static _DRAWEQUIPDATA_ g_OneDraw6;
        public static _DRAWEQUIPDATA_ g_TenDraw6;
        public static _DRAWEQUIPDATA_ g_TenAddDraw6;

        public static void Load(System.Collections.Generic.List<System.Collections.Hashtable> Data_list)
        {
            // A null list returns before anything is cleared, so the previous tables and statics
            // stay in place.
            if (Data_list == null)
                return;

            if (m_datas != null)
            {
                foreach (_DRAWEQUIPDATA_ data in m_datas.Values)
                    data.m_Valid = false;
                m_datas.Clear();
            }
            m_datas = new System.Collections.Generic.SortedList<uint, _DRAWEQUIPDATA_>();
            int nCount = 0;
            // Rows that hold prob0 with value 0 are counted here but skipped below, leaving 0
            // entries at the end. With three keyed rows, one of them with prob0 of 0, every nProbs
            // has length 3 and index 2 stays 0.
            foreach(System.Collections.Hashtable ht in Data_list)
                if (ht.Contains("prob0"))
                    nCount++;

            // Keys 0 to 24 in a SortedList keep Values[i] equal to the instance with id i.
            for (uint i = 0; i < 25; i++)
            {
                _DRAWEQUIPDATA_ load = new _DRAWEQUIPDATA_();
                load.id = i;
                load.nProbs = new int[nCount];
                m_datas.Add(i, load);
            }

            int nIndex = 0;
            foreach(System.Collections.Hashtable ht in Data_list)
            {
                // The getters below read this row through m_Table, so it is set before the prob0
                // check.
                m_Table = ht;

                if (GetUInt("prob0") == 0)
                    continue;

                // Column probN of this row goes to instance N at slot nIndex, so each row fills
                // one slot across all 25 instances.
                for (int i = 0; i < 25; i++)
                    m_datas.Values[i].nProbs[nIndex] = GetInt("prob" + i);

                nIndex++;
            }
            // g_OneDraw6, g_TenDraw6 and g_TenAddDraw6 take ids 18, 19 and 20; ids 21 to 24 are
            // built and filled, but no static refers to them.
            g_Equip			= m_datas.Values[0];
            g_Rank			= m_datas.Values[1];
            g_FirstDraw = m_datas.Values[2];

            g_OneDraw1 = m_datas.Values[3];
            g_TenDraw1 = m_datas.Values[4];
            g_TenAddDraw1 = m_datas.Values[5];

            g_OneDraw2 = m_datas.Values[6];
            g_TenDraw2 = m_datas.Values[7];
            g_TenAddDraw2 = m_datas.Values[8];

            g_OneDraw3 = m_datas.Values[9];
            g_TenDraw3 = m_datas.Values[10];
            g_TenAddDraw3 = m_datas.Values[11];

            g_OneDraw4 = m_datas.Values[12];
            g_TenDraw4 = m_datas.Values[13];
            g_TenAddDraw4 = m_datas.Values[14];

            g_OneDraw5 = m_datas.Values[15];
            g_TenDraw5 = m_datas.Values[16];
            g_TenAddDraw5 = m_datas.Values[17];

            g_OneDraw6 = m_datas.Values[18];
            g_TenDraw6 = m_datas.Values[19];
            g_TenAddDraw6 = m_datas.Values[20];
        }
    }
}
