namespace TELRELIN.GameData
{
    /// <summary>
    /// Monster AI entry: when the condition holds, the monster uses one of its listed skills or
    /// clears its debuffs, then waits fInterval. Monster rows list these ids in their "ais" column.
    /// </summary>
    public class _AIDATA_ : _GAMEDATA_<_AIDATA_>
    {
        public enum ActType : byte
        {
            None = 0,
            Use_Skill = 1,
            Use_Buff = 2,
            SKILL = Use_Skill,
            BUFF = Use_Buff,
        }

        /// <summary>
        /// The HP-rate parameters are in thousandths; the state conditions take a buff effect
        /// id in param1.
        /// </summary>
        public enum CondType : byte
        {
            NONE = 0,
            HP = 1,
            TARGETHP = 2,
            SELFSTATE = 3,
            TARGETSTATE = 4,
            AROUND = 5,
            MEMATTACK = 6,
            BEATTACKED = 7,
        }

        public float fInterval = GetFloat("interval");                  // 间隔
        public ActType eActType = (ActType)GetByte("act_type");
        public uint[] uActSkills = GetUIntArray("act_skills");          // ';' list of skill ids
        public CondType eCondType = (CondType)GetByte("cond_type");
        public float fCondParam1 = GetFloat("cond_param1");
        public float fCondParam2 = GetFloat("cond_param2");
        public int iProb = GetInt("prob");
        public int iAIProb = GetInt("ai_prob");
    }
}
