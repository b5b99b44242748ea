/*
 * Holds one map wave's money, experience, AP cost, monster and boss ids, and its per-round monster
 * lists, which the constructor parses from a ';'- and ','-separated string. A static table of six
 * rows with six spawn points each is built once from the offset fields above it. GetFirstPlace
 * picks one row by area and a random column per monster, and returns a list of those points.
 */
using System;
using System.Collections.Generic;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace TELRELIN.Battle
{
    public class MapWaveData
    {
        public int m_Money;
        public int m_Exp;
		public int m_CostAP;
        /// <summary>
        /// Keys are the zero-based positions of the non-empty round segments, and each value holds
        /// that round's integers in order. The constructor replaces the empty dictionary set here.
        /// </summary>
        public Dictionary<int, List<int>> m_MonsterCreate = new Dictionary<int, List<int>>();
        public uint[] m_Monsters = new uint[0];
        public uint m_Boss;
        public uint m_SecBoss;
        public uint m_RandMonster;
        public int m_RandMonsterRaid;

        public MapWaveData(int money, int exp, int costAP, string round, uint boss, uint secBoss, uint[] monsters, uint randMonster, int randMonsterRaid)
		{
            m_Money = money;
            m_Exp = exp;
			m_CostAP = costAP;
            m_MonsterCreate = GetDictionaryData(round);
            m_Boss = boss;
            m_SecBoss = secBoss;
            m_Monsters = monsters;
            m_RandMonster = randMonster;
            m_RandMonsterRaid = randMonsterRaid;
        }

        /// <summary>
        /// Splits on ';' and then on ',', dropping empty pieces at both levels, so "1,2;;3," gives
        /// {0:[1,2], 1:[3]}: the empty segment gets no key and later rounds shift down. A null
        /// string or a piece that Convert.ToInt32 cannot parse throws and aborts construction.
        /// </summary>
        private Dictionary<int, List<int>> GetDictionaryData(string aData)
        {
            Dictionary<int, List<int>> result = new Dictionary<int, List<int>>();
            string[] str = aData.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i= 0;i < str.Length;i++ )
            {
                List<int> values = new List<int>();
                string[]strs2=str[i].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string s7 in strs2)
                {
                    values.Add(Convert.ToInt32(s7));
                }
                result.Add(i, values);
            }
            return result;
        }
        public static float[] m_AreaX = new float[]{
            65.555555555555557f,
            196.66666666666666f,
            327.77777777777777f,
            458.88888888888891f,
            590.0f,
            721.11111111111109f,
            852.22222222222217f,
            983.33333333333337f,
            1114.4444444444443f
        };

        public static float[] m_AreaY = new float[]{
            50.0f,
            150.0f,
            250.0f,
            350.0f,
            450.0f
        };

		/// <summary>
		/// These are declared above m_MonsterBornPos because static initializers run in textual
		/// order; placed below it, they would still be 0 when the table is built. Changing them
		/// later does not move positions already in the table.
		/// </summary>
		private static float c_Aid_OffsetLeft = 50f;
		private static float c_Aid_OffsetTop = 450f;

		private static float offset4overlayX = 60;
		private static float offset4overlayY = 35;

        /// <summary>
        /// Rows 0 to 2 lie at y 450 or above it, and rows 3 to 5 lie near y 33.33 (450 - 416.67).
        /// In rows 0, 2, 3 and 5, the overlay offsets move one point 60 inward on x and 35 toward
        /// the middle on y, for example (110, 415) in row 0.
        /// </summary>
        public static readonly fVector2[][] m_MonsterBornPos = new fVector2[6][]
        {
			new fVector2[6]{new fVector2(c_Aid_OffsetLeft , c_Aid_OffsetTop ) , new fVector2(c_Aid_OffsetLeft , c_Aid_OffsetTop -83.333336f) , new fVector2(c_Aid_OffsetLeft , c_Aid_OffsetTop -166.66667f) , new fVector2(c_Aid_OffsetLeft+ offset4overlayX , c_Aid_OffsetTop -offset4overlayY ) , new fVector2(c_Aid_OffsetLeft+98.333336f , c_Aid_OffsetTop ) , new fVector2(c_Aid_OffsetLeft +196.66667f , c_Aid_OffsetTop )},
			new fVector2[6]{new fVector2(c_Aid_OffsetLeft +295f , c_Aid_OffsetTop ) , new fVector2(c_Aid_OffsetLeft +393.33334f , c_Aid_OffsetTop ) , new fVector2(c_Aid_OffsetLeft +491.66666f , c_Aid_OffsetTop ) , new fVector2(c_Aid_OffsetLeft +590f , c_Aid_OffsetTop ) , new fVector2(c_Aid_OffsetLeft +688.3333f , c_Aid_OffsetTop ) , new fVector2(c_Aid_OffsetLeft +786.6667f , c_Aid_OffsetTop )},
			new fVector2[6]{new fVector2(c_Aid_OffsetLeft +1081.6666f , c_Aid_OffsetTop ) , new fVector2(c_Aid_OffsetLeft +1081.6666f , c_Aid_OffsetTop -83.333336f) , new fVector2(c_Aid_OffsetLeft +1081.6666f , c_Aid_OffsetTop -166.66667f) , new fVector2(c_Aid_OffsetLeft +885f , c_Aid_OffsetTop ) , new fVector2(c_Aid_OffsetLeft +983.3333f , c_Aid_OffsetTop ), new fVector2(c_Aid_OffsetLeft +1081.6666f -offset4overlayX , c_Aid_OffsetTop -offset4overlayY ) },
			new fVector2[6]{new fVector2(c_Aid_OffsetLeft , c_Aid_OffsetTop - 250) , new fVector2(c_Aid_OffsetLeft , c_Aid_OffsetTop -333.33334f) , new fVector2(c_Aid_OffsetLeft , c_Aid_OffsetTop -416.66666f) , new fVector2(c_Aid_OffsetLeft+ offset4overlayX , c_Aid_OffsetTop -416.66666f +offset4overlayY ) , new fVector2(c_Aid_OffsetLeft+98.333336f , c_Aid_OffsetTop-416.66666f) , new fVector2(c_Aid_OffsetLeft +196.66667f , c_Aid_OffsetTop -416.66666f)},
			new fVector2[6]{new fVector2(c_Aid_OffsetLeft +295f , c_Aid_OffsetTop-416.66666f) , new fVector2(c_Aid_OffsetLeft +393.33334f , c_Aid_OffsetTop -416.66666f) , new fVector2(c_Aid_OffsetLeft +491.66666f , c_Aid_OffsetTop -416.66666f) , new fVector2(c_Aid_OffsetLeft +590f , c_Aid_OffsetTop-416.66666f) , new fVector2(c_Aid_OffsetLeft +688.3333f , c_Aid_OffsetTop-416.66666f) , new fVector2(c_Aid_OffsetLeft +786.6667f , c_Aid_OffsetTop-416.66666f)},
			new fVector2[6]{new fVector2(c_Aid_OffsetLeft +1081.6666f , c_Aid_OffsetTop - 250) , new fVector2(c_Aid_OffsetLeft +1081.6666f , c_Aid_OffsetTop -333.33334f) , new fVector2(c_Aid_OffsetLeft +1081.6666f , c_Aid_OffsetTop -416.66666f) , new fVector2(c_Aid_OffsetLeft +885f , c_Aid_OffsetTop -416.66666f) , new fVector2(c_Aid_OffsetLeft +983.3333f , c_Aid_OffsetTop -416.66666f), new fVector2(c_Aid_OffsetLeft +1081.6666f -offset4overlayX , c_Aid_OffsetTop -416.66666f+offset4overlayY ) },
        };

        /// <summary>
        /// The area picks the row, 1 to 6 for rows 0 to 5, and a random index per monster picks the
        /// column, so num 0 gives an empty list.
        /// </summary>
        public static List<fVector2> GetFirstPlace(int area, int num)
        {
            int[] inIndexs = new int[num];
            List<fVector2> result = new List<fVector2>();
            for (int i = 0; i < num; i++)
            {
                inIndexs[i] = Utility.GetRandomInt(m_MonsterBornPos.Length);
                // Each new draw is compared with earlier ones and redrawn while it matches the one
                // being compared, so num above the number of values the draw can yield cannot
                // finish.
                for (int j = 0; j < i; j++)
                {
                    while (inIndexs[j] == inIndexs[i])
                    {
                        j = 0;
                        inIndexs[i] = Utility.GetRandomInt(m_MonsterBornPos.Length);
                    }
                }
            }
            for (int i = 0; i < inIndexs.Length; i++)
            {
                int area_value = area;
                // An area above 6 is replaced by a random one for each monster, so one call can
                // mix rows. An area below 1 makes the row index negative and throws.
                if (area_value > 6)
                    area_value = Utility.GetRandomInt(1, 6);
                fVector2[] values = m_MonsterBornPos[area_value - 1];
                // Example: area 2 and indices [3, 0] give the row 1 points (640, 450) and (345,
                // 450).
                result.Add(values[inIndexs[i]].Clone());
            }
            return result;
        }

    }
}
