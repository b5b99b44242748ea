/*
 * Holds reward table rows for world and guild bosses. Each row has rank and percent bounds, item
 * IDs, and a param1 value that GetGuildBossRewardList matches on.
 */
using System.Collections.Generic;
using System.Linq;

namespace TELRELIN.GameData
{
    public class _WORLDBOSSDATA_ : _GAMEDATA_<_WORLDBOSSDATA_>
    {
        public const uint RANK_AWARD_START = 10001;//世界boss排名奖励起始ID
        public const uint WORLD_BOSS_FINAL = 22;
        public const uint GUILDBOSS_AWARD_COMMON = 20001;
        public const uint GUILDBOSS_AWARD_LAST_FIGHT = 21001;
        public const uint GUILDBOSS_AWARD_EXTRA = 22001;
        public const uint GUILDBOSS_AWARD_FINISH = 23000;

        public uint RankUp = GetUInt("rank_up");
        public uint RankDown = GetUInt("rank_down");
        public uint PercentUP = GetUInt("percent_up");
        public uint PercentDown = GetUInt("percent_down");
        public uint[] Item = GetUIntArray("item");
        public uint param1 = GetUInt("param1");

        /// <summary>
        /// Scans every loaded row and keeps those whose param1 equals pointXmlID. It builds a new
        /// list on each call, which is empty when nothing matches.
        /// </summary>
        public static List<_WORLDBOSSDATA_> GetGuildBossRewardList(uint pointXmlID)
        {
            return _GAMEDATA_<uint, _WORLDBOSSDATA_>.m_datas.Select(item => item.Value).ToList().FindAll(delegate(_WORLDBOSSDATA_ data)
            {
                return data.param1 == pointXmlID;
            });
        }
    }
}
