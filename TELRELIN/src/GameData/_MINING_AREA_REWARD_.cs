/*
 * Describes one mining area reward row: a condition type with four integer parameters, plus the
 * reward kind, article ID and amount it grants.
 */
using System;
using TELRELIN.Battle;

namespace TELRELIN.GameData
{
    public class _MINING_AREA_REWARD_ : _GAMEDATA_<_MINING_AREA_REWARD_>
    {
        public enum Type : byte
        {
            None = 0,           //无
            MineralContribution = 1, //个人矿石达到阶段量
            ContributionReached = 2, //某个区域探明进度达标
            AllMineral = 3,     // 整个世界某种矿石达到阶段量
            WorldRank = 4,      // 世界排行榜
        }

        public Type eType = (Type)GetByte("type");
        /// <summary>
        /// These are four raw integers from param1 to param4; this class gives them no fixed
        /// meaning.
        /// </summary>
        public int nParam1 = GetInt("param1");
        public int nParam2 = GetInt("param2");
        public int nParam3 = GetInt("param3");
        public int nParam4 = GetInt("param4");

        public enum GetRewardType : byte
        {
            None = 0,       //无
            Hero = 1,       //英雄
            Equip = 2,      //装备
            Item = 3,      //道具
        }

        /// <summary>
        /// As with eType, a byte outside the enum casts to an unnamed value instead of failing.
        /// </summary>
        public GetRewardType eGetType = (GetRewardType)GetByte("get_type"); //0无奖励，1 英雄，2装备，3道具
        public uint unArticleID = GetUInt("article_id");
        public int nGetAmount = GetInt("get_amount");

        public string pComment = GetString("comment"); //注释
    }
}
