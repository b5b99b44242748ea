/*
 * Holds one row of tower boss award settings. Each field is filled when an instance is built, by
 * reading the value keyed by a column name through the _GAMEDATA_ accessor, and byte values are
 * cast to the nested enums. The static GetRankDictionary works apart from any row. It orders a
 * list of tower player records by the stat that a Type names, and it groups players with equal
 * values under shared, consecutive ranks starting at 1.
 */
#define UNITY

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;

using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace TELRELIN.GameData
{
    public class _TOWER_BOSS_AWARD_DATA : _GAMEDATA_<_TOWER_BOSS_AWARD_DATA>
    {
        /// <summary>
        /// Selects which player stat GetRankDictionary ranks by; KillStealer and None have no case
        /// there, so they produce an empty ranking.
        /// </summary>
        public enum Type : byte
        {
            None = 0,
            KillStealer = 1,
            Damage = 2,
            AttackDamage = 3,
            SkillDamage = 4,
            UseSkillTimes = 5,
            ChallengeTimes = 6,
            SupportTimes = 7,
            ParticipateTimes = 8,
        }

        /// <summary>
        /// Only loaded here; GetRankDictionary does not consult OrderType or the upper and lower
        /// limits.
        /// </summary>
        public enum OrderType : byte
        {
            None = 0,
            Ranking = 1,
            Percentage = 2,
        }

        public enum AwardType : byte
        {
            None = 0,
            Hero = 1,
            Equip = 2,
            Item = 3,
        }

        public uint unGroupID = _GAMEDATA_<uint, _TOWER_BOSS_AWARD_DATA>.GetUInt("group_id");
        /// <summary>
        /// The cast does not check the byte, so a value with no matching member is kept as an
        /// unnamed Type instead of failing.
        /// </summary>
        public Type eType = (Type)_GAMEDATA_<uint, _TOWER_BOSS_AWARD_DATA>.GetByte("type");
        public OrderType eOrderType = (OrderType)_GAMEDATA_<uint, _TOWER_BOSS_AWARD_DATA>.GetByte("order_type");
        public int nUpperLimit = _GAMEDATA_<uint, _TOWER_BOSS_AWARD_DATA>.GetInt("upper_limit");
        public int nLowerLimit = _GAMEDATA_<uint, _TOWER_BOSS_AWARD_DATA>.GetInt("lower_limit");
        public AwardType eAwardType = (AwardType)_GAMEDATA_<uint, _TOWER_BOSS_AWARD_DATA>.GetByte("award_type");
        public uint unArticleXID = _GAMEDATA_<uint, _TOWER_BOSS_AWARD_DATA>.GetUInt("article_xid");
        public int nGetValue = _GAMEDATA_<uint, _TOWER_BOSS_AWARD_DATA>.GetInt("get_value");

        public string stComment = _GAMEDATA_<uint, _TOWER_BOSS_AWARD_DATA>.GetString("comment");

        /// <summary>
        /// Uses dense ranking: players tied on the stat share one rank and the next distinct value
        /// takes the next number, so damage totals 900, 900 and 400 give rank 1 with two players
        /// and rank 2 with one. An empty list returns an empty dictionary.
        /// </summary>
        public static Dictionary<int, List<DB_TOWER_PLAYER_DATA>> GetRankDictionary(Type type, List<DB_TOWER_PLAYER_DATA> dbTowerPlayerDataList)
        {
            int Rank = 1;
            Dictionary<int, List<DB_TOWER_PLAYER_DATA>> RankDictionary = new Dictionary<int, List<DB_TOWER_PLAYER_DATA>>();

            switch (type)
            {
                case _TOWER_BOSS_AWARD_DATA.Type.Damage:
                    // ToList builds a new list, so the RemoveAll calls below empty this copy and
                    // never the caller's list; Damage ranks by the sum of attack and skill damage.
                    dbTowerPlayerDataList = dbTowerPlayerDataList.OrderByDescending(data => data.nAttackDamage + data.nSkillDamage).ToList();
                    // Each pass takes the highest remaining value, which always matches at least
                    // the first record, so the list shrinks on every pass and the loop ends.
                    while (dbTowerPlayerDataList.Any())
                    {
                        var dbTowerPlayerData = dbTowerPlayerDataList.First();
                        // FindAll must run before RemoveAll so the tied group is captured before
                        // it is dropped, and Rank++ keeps the dictionary keys consecutive.
                        RankDictionary.Add(Rank++, dbTowerPlayerDataList.FindAll(data => data.nAttackDamage + data.nSkillDamage == dbTowerPlayerData.nAttackDamage + dbTowerPlayerData.nSkillDamage));
                        dbTowerPlayerDataList.RemoveAll(data => data.nAttackDamage + data.nSkillDamage == dbTowerPlayerData.nAttackDamage + dbTowerPlayerData.nSkillDamage);
                    }
                    break;
                case _TOWER_BOSS_AWARD_DATA.Type.AttackDamage:
                    // The remaining cases repeat the Damage pattern, with a single stat serving as
                    // both the sort key and the tie test.
                    dbTowerPlayerDataList = dbTowerPlayerDataList.OrderByDescending(data => data.nAttackDamage).ToList();
                    while (dbTowerPlayerDataList.Any())
                    {
                        var dbTowerPlayerData = dbTowerPlayerDataList.First();
                        RankDictionary.Add(Rank++, dbTowerPlayerDataList.FindAll(data => data.nAttackDamage == dbTowerPlayerData.nAttackDamage));
                        dbTowerPlayerDataList.RemoveAll(data => data.nAttackDamage == dbTowerPlayerData.nAttackDamage);
                    }
                    break;
                case _TOWER_BOSS_AWARD_DATA.Type.SkillDamage:
                    dbTowerPlayerDataList = dbTowerPlayerDataList.OrderByDescending(data => data.nSkillDamage).ToList();
                    while (dbTowerPlayerDataList.Any())
                    {
                        var dbTowerPlayerData = dbTowerPlayerDataList.First();
                        RankDictionary.Add(Rank++, dbTowerPlayerDataList.FindAll(data => data.nSkillDamage == dbTowerPlayerData.nSkillDamage));
                        dbTowerPlayerDataList.RemoveAll(data => data.nSkillDamage == dbTowerPlayerData.nSkillDamage);
                    }
                    break;
                case _TOWER_BOSS_AWARD_DATA.Type.UseSkillTimes:
                    dbTowerPlayerDataList = dbTowerPlayerDataList.OrderByDescending(data => data.nUseSkillTimes).ToList();
                    while (dbTowerPlayerDataList.Any())
                    {
                        var dbTowerPlayerData = dbTowerPlayerDataList.First();
                        RankDictionary.Add(Rank++, dbTowerPlayerDataList.FindAll(data => data.nUseSkillTimes == dbTowerPlayerData.nUseSkillTimes));
                        dbTowerPlayerDataList.RemoveAll(data => data.nUseSkillTimes == dbTowerPlayerData.nUseSkillTimes);
                    }
                    break;
                case _TOWER_BOSS_AWARD_DATA.Type.ChallengeTimes:
                    dbTowerPlayerDataList = dbTowerPlayerDataList.OrderByDescending(data => data.nChallengeTimes).ToList();
                    while (dbTowerPlayerDataList.Any())
                    {
                        var dbTowerPlayerData = dbTowerPlayerDataList.First();
                        RankDictionary.Add(Rank++, dbTowerPlayerDataList.FindAll(data => data.nChallengeTimes == dbTowerPlayerData.nChallengeTimes));
                        dbTowerPlayerDataList.RemoveAll(data => data.nChallengeTimes == dbTowerPlayerData.nChallengeTimes);
                    }
                    break;
                case _TOWER_BOSS_AWARD_DATA.Type.SupportTimes:
                    dbTowerPlayerDataList = dbTowerPlayerDataList.OrderByDescending(data => data.nSupportTimes).ToList();
                    while (dbTowerPlayerDataList.Any())
                    {
                        var dbTowerPlayerData = dbTowerPlayerDataList.First();
                        RankDictionary.Add(Rank++, dbTowerPlayerDataList.FindAll(data => data.nSupportTimes == dbTowerPlayerData.nSupportTimes));
                        dbTowerPlayerDataList.RemoveAll(data => data.nSupportTimes == dbTowerPlayerData.nSupportTimes);
                    }
                    break;
                case _TOWER_BOSS_AWARD_DATA.Type.ParticipateTimes:
                    dbTowerPlayerDataList = dbTowerPlayerDataList.OrderByDescending(data => data.nParticipateTimes).ToList();
                    while (dbTowerPlayerDataList.Any())
                    {
                        var dbTowerPlayerData = dbTowerPlayerDataList.First();
                        RankDictionary.Add(Rank++, dbTowerPlayerDataList.FindAll(data => data.nParticipateTimes == dbTowerPlayerData.nParticipateTimes));
                        dbTowerPlayerDataList.RemoveAll(data => data.nParticipateTimes == dbTowerPlayerData.nParticipateTimes);
                    }
                    break;
            }
            // Also reached directly for types without a case, which return an empty dictionary
            // whatever the list holds.
            return RankDictionary;
        }
    }
}
