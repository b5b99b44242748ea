/*
 * Turns probability rows into 25 instances, one per prob column. Load sizes every nProbs array to
 * the number of rows that have a prob0 key. It then copies column probN of each row whose prob0 is
 * nonzero into instance N, and points the static draw fields at instances 0 to 20. The statics are
 * null until Load runs, and each later Load rebinds them.
 */
using TELRELIN.GameData;

namespace TELRELIN.GameData
{
    public class _DRAWCARDDATA_ : _GAMEDATA_<_DRAWCARDDATA_>
    {
        public const int FREE_DRAW = 1;
        public const int POINT_DRAW = 2;
        public const int SPECIAL_DRAW = 3;
        public const byte RARE_RANK		= 4;//特殊抽卡
        public const int SPECIAL_DRAW2 = 5;
        public const int SPECIAL_DRAW3 = 6;
        public const int SPECIAL_DRAW4 = 7;

        /// <summary>
        /// One probability per qualifying row, in row order; filled only by Load.
        /// </summary>
        public int[] nProbs;

        public static _DRAWCARDDATA_ g_Hero;
        public static _DRAWCARDDATA_ g_Rank;
        public static _DRAWCARDDATA_ g_FirstDraw;

        public static _DRAWCARDDATA_ g_OneDraw1;
        public static _DRAWCARDDATA_ g_TenDraw1;
        public static _DRAWCARDDATA_ g_TenAddDraw1;
        public static _DRAWCARDDATA_ g_OneDraw2;
        public static _DRAWCARDDATA_ g_TenDraw2;
        public static _DRAWCARDDATA_ g_TenAddDraw2;
        public static _DRAWCARDDATA_ g_OneDraw3;
        public static _DRAWCARDDATA_ g_TenDraw3;
        public static _DRAWCARDDATA_ g_TenAddDraw3;
        public static _DRAWCARDDATA_ g_OneDraw4;
        public static _DRAWCARDDATA_ g_TenDraw4;
        public static _DRAWCARDDATA_ g_TenAddDraw4;
        public static _DRAWCARDDATA_ g_OneDraw5;
        public static _DRAWCARDDATA_ g_TenDraw5;
        public static _DRAWCARDDATA_ g_TenAddDraw5;
        public static _DRAWCARDDATA_ g_OneDraw6;
        public static _DRAWCARDDATA_ g_TenDraw6;
        public static _DRAWCARDDATA_ g_TenAddDraw6;

        public static void Load(System.Collections.Generic.List<System.Collections.Hashtable> Data_list)
        {            
            if (Data_list == null)
                return;

            // Previous instances are flagged through m_Valid before the list is emptied, so a
            // reference still held to one can be checked against that flag.
            if (m_datas != null)
            {
                foreach (_DRAWCARDDATA_ data in m_datas.Values)
                    data.m_Valid = false;
                m_datas.Clear();
            }
            m_datas = new System.Collections.Generic.SortedList<uint, _DRAWCARDDATA_>();
            int nCount = 0;
            // Counts rows that contain the prob0 key at all, while the fill loop skips rows whose
            // prob0 reads as 0. A row with prob0 present but 0 therefore still adds a slot, and
            // that slot stays 0 at the end of every nProbs array.
            foreach(System.Collections.Hashtable ht in Data_list)
                if (ht.Contains("prob0"))
                    nCount++;

            // Ids 0 to 24 are keys of a SortedList, so Values[i] is exactly the instance with id
            // i, which the fill and binding steps rely on.
            for(uint i = 0; i < 25; i++)
            {
                _DRAWCARDDATA_ load = new _DRAWCARDDATA_();
                load.id = i;
                load.nProbs = new int[nCount];
                m_datas.Add(i, load);
            }

            int nIndex = 0;
            foreach(System.Collections.Hashtable ht in Data_list)
            {
                // GetUInt and GetInt read from m_Table, so it must be set to the row before either
                // call.
                m_Table = ht;

                if (GetUInt("prob0") == 0)
                    continue;

                // Transposes the row: for the third qualifying row nIndex is 2, so its prob4 goes
                // to Values[4].nProbs[2], the instance later bound to g_TenDraw1.
                for (int i = 0; i < 25; i++)
                    m_datas.Values[i].nProbs[nIndex] = GetInt("prob" + i);

                nIndex++;
            }

            g_Hero			= m_datas.Values[0];
            g_Rank			= m_datas.Values[1];
            g_FirstDraw = m_datas.Values[2];

            // Draw group n uses ids 3n, 3n+1 and 3n+2 for g_OneDrawn, g_TenDrawn and
            // g_TenAddDrawn; ids 21 to 24 are filled but get no static field.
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
