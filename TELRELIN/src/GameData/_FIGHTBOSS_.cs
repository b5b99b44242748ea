/*
 * CLASS : _FIGHTBOSS_
 */
namespace TELRELIN.GameData
{
    /// <summary>
    /// One row read from its named columns, with "type" and "award_type" cast to the enums declared
    /// here.
    /// </summary>
    public class _FIGHTBOSS_ : _GAMEDATA_<_FIGHTBOSS_>
    {
        /// <summary>
        /// Members take 0 through 8 in declaration order; the "type" column's integer is cast
        /// straight to this enum.
        /// </summary>
        public enum Type
        {
            Discoverer = 0,     // 探险家，发现探险boss
            Partner,            // 合作，对陷入濒死的普通怪
            Killer,             // 杀手，对杀死某种类型的怪物
            SingleHit,          // 单次输出，一次的伤害
            HeapHit,            // 总伤害
            SkillHit,           // 技能伤害
            NormalHit,          // 普通攻击伤害
            ChallengeNum,       // 挑战次数
            SkillNum,           // 使用技能的次数
        };

        public enum AwardType
        {
            Hero = 0,
            Equip = 1,
            Item = 2,
        };
        /*
         * VARIBALE LIST
         */
        //---------------------------------------------------------
        public uint uGroupID = GetUInt("group_id");
        public string pName = GetString("name");
        /// <summary>
        /// The cast does no range check, so an integer outside the declared members yields an
        /// unnamed Type value rather than an error; eAwardType behaves the same.
        /// </summary>
        public Type eType = (Type)GetInt("type");
        public string pMVP = GetString("mvp");
        public AwardType eAwardType = (AwardType)GetInt("award_type");
        public uint uAwardID = GetUInt("award_id");
        public int nAwardNum = GetInt("award_number");
        public string pComment = GetString("comment");
        //---------------------------------------------------------
    }
}
