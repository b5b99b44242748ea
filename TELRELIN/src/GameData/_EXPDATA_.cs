/*
 * Turns rows carrying a "level" column and numbered "exp<N>" columns into one level-indexed value
 * array per column, then publishes tables 0 through 14 as named statics, so at least 15 such
 * columns are required. Load must run before any table is used. FindLevel maps an amount to a
 * level by binary search, while GetExp and GetExpRate read values and progress between levels. All
 * of them rely on the padded array that Load leaves behind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TELRELIN;


/*
 * CLASS : _EXPDATA_
 */
namespace TELRELIN.GameData
{
    public class _EXPDATA_ : _GAMEDATA_<uint, _EXPDATA_>
    {
        public static _EXPDATA_ g_PlayerExp = null;
        public static _EXPDATA_ g_HeroExp = null;
        public static _EXPDATA_ g_GeneralEquipExp = null;
        public static _EXPDATA_ g_ExclusiveEquipExp = null;
        public static _EXPDATA_ g_EnergyLimit = null;
        public static _EXPDATA_ g_HeroLimit = null;
        public static _EXPDATA_ g_EquipLimit = null;
        public static _EXPDATA_ g_FriendLimit = null;
        public static _EXPDATA_ g_HeroLevelLimit = null;
        public static _EXPDATA_ g_UnlockSkillLimit = null;
        public static _EXPDATA_ g_HeroExceedLimit = null;
        public static Dictionary<int, uint> g_UnlockSkillDList = new Dictionary<int, uint>();
        public static _EXPDATA_ g_GuildEXP;
        public static _EXPDATA_ g_GuildGymEXP;
        public static _EXPDATA_ g_GuildSlotMachineEXP;
        public static _EXPDATA_ g_GuildLittleGameEXP;

        /// <summary>
        /// Holds each level's value at its level index; after Load its length is highest level + 2,
        /// and the last slot repeats the top level's value.
        /// </summary>
        private long[] qExp;

        public static void Load(List<Hashtable> Data_list)
        {
            if (Data_list == null) return;

            // Old instances are marked invalid before clearing, so any instance still held from an
            // earlier load reports m_Valid false.
            if (m_datas != null)
            {
                foreach (var data in m_datas.Values)
                {
                    data.m_Valid = false;
                }
                m_datas.Clear();
            }
            m_datas = new SortedList<uint, _EXPDATA_>(Data_list[0].Count - 1);

            int[] maxLevels = new int[Data_list[0].Count - 1];
            for (uint i = 0; i < maxLevels.Length; ++i)
            {
                _EXPDATA_ data = new _EXPDATA_();
                data.qExp = new long[300];
                m_datas.Add(i, data);
                maxLevels[i] = 0;
            }
            g_UnlockSkillDList = new Dictionary<int, uint>();
            foreach (Hashtable hash in Data_list)
            {
                if (hash.Contains("level") == false)
                    continue;
                int level = Convert.ToInt32(hash["level"]);
                foreach (string key in hash.Keys)
                {
                    if (!key.StartsWith("exp")) continue;
                    // The suffix after "exp" is the table key, so "exp3" writes into table 3 at
                    // index level.
                    uint type = Convert.ToUInt32(key.Substring(3));
                    m_datas[type].qExp[level] = Convert.ToInt64(hash[key]);
                    // Dictionary.Add throws if two rows give the same level for exp9.
                    if (key == "exp9") g_UnlockSkillDList.Add(level, Convert.ToUInt32(hash[key]));
                    if (maxLevels[type] < level)
                        maxLevels[type] = level;
                }
            }

            foreach (var data in m_datas)
            {
                // Trims to highest level + 2 and copies the top level into the extra slot: with
                // top level 50 the length becomes 52 and qExp[51] = qExp[50], so reading level + 1
                // at the cap stays in range.
                Array.Resize(ref data.Value.qExp, maxLevels[data.Key] + 2);
                data.Value.qExp[data.Value.qExp.Length - 1] = data.Value.qExp[data.Value.qExp.Length - 2];
            }
            g_PlayerExp = m_datas[0];
            g_HeroExp = m_datas[1];
            g_GeneralEquipExp = m_datas[2];
            g_ExclusiveEquipExp = m_datas[3];
            g_EnergyLimit = m_datas[4];
            g_HeroLimit = m_datas[5];
            g_EquipLimit = m_datas[6];
            g_FriendLimit = m_datas[7];
            g_HeroLevelLimit = m_datas[8];
            g_UnlockSkillLimit = m_datas[9];
            g_HeroExceedLimit = m_datas[10];
            g_GuildEXP = m_datas[11];
            g_GuildGymEXP = m_datas[12];
            g_GuildSlotMachineEXP = m_datas[13];
            g_GuildLittleGameEXP = m_datas[14];
        }

        /// <summary>
        /// Needs qExp in ascending order. An exact hit returns its index, with index 0 giving 1.
        /// Otherwise ~index is the insertion point, and the level below it is returned, capped at
        /// GetMaxLevel. With qExp {0,0,100,250,250}, exp 150 inserts at 3 and yields 2, and exp 400
        /// inserts at 5 and yields 3.
        /// </summary>
        public byte FindLevel(long exp)
        {
            int index = Array.BinarySearch(qExp, exp);

            if (~index >= qExp.Length - 1)
                return (byte)(qExp.Length - 2);
            else if (index > 0)
                return (byte)index;
            else if (index == 0)
                return 1;
            else
                return (byte)(~index - 1);
        }

        public long GetExp(int level)
        {
            if (level > GetMaxLevel())
                level = GetMaxLevel();

            return qExp[level];
        }

        public int GetMaxLevel()
        {
            return qExp.Length - 2;
        }

        /// <summary>
        /// Returns the share of the way from this level's value to the next: 100 and 250 with exp
        /// 175 give 75/150 = 0.5. At the top level both values are equal after clamping, so one of
        /// the first two branches applies and no division by zero occurs.
        /// </summary>
        public float GetExpRate(byte level, long exp)
        {
            long levelExp = GetExp(level);
            long nextLevelExp = GetExp(level + 1);

            if (exp >= levelExp && exp >= nextLevelExp)
            {
                return 1f;
            }
            else if (exp <= levelExp && exp <= nextLevelExp)
            {
                return 0f;
            }
            else
            {
                return (float)(exp - levelExp) / (nextLevelExp - levelExp);
            }
        }

        public long GetMaxExp()
        {
            return GetExp(GetMaxLevel());
        }

        public int GetSkillUpProbForRank(byte rank)
        {
            switch (rank)
            {
                case 1: return 0;
                case 2: return 0;
                case 3: return 25;
                case 4: return 50;
                case 5: return 100;
                case 6: return 100;
                case 7: return 100;
                case 8: return 100;
                case 9: return 100;
                case 10: return 100;
                default:return 0;
            }
        }
    }
}
