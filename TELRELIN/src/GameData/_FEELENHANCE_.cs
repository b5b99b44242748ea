/*
 * Reads feel-enhance rows, each pairing a feel threshold with stat bonuses, and answers one stat
 * at a time for a given feel value. Every GetNewFeel method walks all rows from GetDataList and
 * ignores rows whose stat is 0. It keeps the largest stat among rows whose threshold the feel
 * meets, returning 0 when none qualify.
 */
using System.Collections;
using System.Collections.Generic;


/*
 * CLASS : _FEELENHANCE_
 */
namespace TELRELIN.GameData
{
    public class _FEELENHANCE_ : _GAMEDATA_<_FEELENHANCE_>
    {
        /*
         * VARIBALE LIST
         */
        //---------------------------------------------------------
        public int nFeel = GetInt("feel");
        /// <summary>
        /// A 0 in a stat column makes that row invisible to the matching lookup below.
        /// </summary>
        public int nFeelHp = GetInt("hp");
        public int nFeelAtk = GetInt("attack");
        public int nFeelDef = GetInt("defense");
        public int nFeelblock = GetInt("block");
        public int nFeelCriProb = GetInt("criticalprob");
        public int nFeelCriDmg = GetInt("criticaldmg");
        public string pComment = GetString("comment");
        //---------------------------------------------------------
        public static int GetNewFeelAtk(int nFeel)
        {
            // The running maximum starts at 0, so negative values never win and 0 is returned when
            // no row qualifies. Rows feel 10/attack 5, feel 20/attack 12 and feel 30/attack 0 with
            // feel 25 give 12, and the third row is skipped as zero.
            int nHp = 0;
            IList<_FEELENHANCE_> list = GetDataList();

            // The parameter nFeel is the caller's feel value; data.nFeel is each row's threshold.
            foreach (_FEELENHANCE_ data in list)
            {
                if (data.nFeelAtk == 0)
                    continue;
                // The largest value wins, not the row with the highest threshold, so the result
                // does not depend on list order.
                if ((data.nFeelAtk > nHp) && (nFeel >= data.nFeel))
                    nHp = data.nFeelAtk;
            } 
            return nHp;
        }
        public static int GetNewFeelDef(int nFeel)
        {
            int nDef = 0;
            IList<_FEELENHANCE_> list = GetDataList();

            foreach (_FEELENHANCE_ data in list)
            {
                if (data.nFeelDef == 0)
                    continue;
                if ((data.nFeelDef > nDef) && (nFeel >= data.nFeel))
                    nDef = data.nFeelDef;
            }
            return nDef;
        }
        public static int GetNewFeelHP(int nFeel)
        {
            int nHp = 0;
            IList<_FEELENHANCE_> list = GetDataList();

            foreach (_FEELENHANCE_ data in list)
            {
                if (data.nFeelHp == 0)
                    continue;
                if ((data.nFeelHp > nHp) && (nFeel >= data.nFeel))
                    nHp = data.nFeelHp;
            }
            return nHp;
        }
        public static int GetNewFeelBlock(int nFeel)
        {
            int nHp = 0;
            IList<_FEELENHANCE_> list = GetDataList();

            foreach (_FEELENHANCE_ data in list)
            {
                if (data.nFeelblock == 0)
                    continue;
                if ((data.nFeelblock > nHp) && (nFeel >= data.nFeel))
                    nHp = data.nFeelblock;
            }
            return nHp;
        }
        public static int GetNewFeelCriProb(int nFeel)
        {
            int nHp = 0;
            IList<_FEELENHANCE_> list = GetDataList();

            foreach (_FEELENHANCE_ data in list)
            {
                if (data.nFeelCriProb == 0)
                    continue;
                if ((data.nFeelCriProb > nHp) && (nFeel >= data.nFeel))
                    nHp = data.nFeelCriProb;
            }
            return nHp;
        }
        public static int GetNewFeelCriDmg(int nFeel)
        {
            int nHp = 0;
            IList<_FEELENHANCE_> list = GetDataList();

            foreach (_FEELENHANCE_ data in list)
            {
                if (data.nFeelCriDmg == 0)
                    continue;
                if ((data.nFeelCriDmg > nHp) && (nFeel >= data.nFeel))
                    nHp = data.nFeelCriDmg;
            }
            return nHp;
        }
    }
}
