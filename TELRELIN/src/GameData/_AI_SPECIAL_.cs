namespace TELRELIN.GameData
{
    /// <summary>
    /// Special monster AI: a monster whose uSpecialAIGroup names the group switches, once the
    /// trigger fires, to the action of the row (stalk a profession, protect, call a supporter) and
    /// says pDialogue. TIME fires fParam1 seconds after the monster appeared, HP at or below fParam1
    /// percent of its HP.
    /// </summary>
    public class _AI_SPECIAL_ : _GAMEDATA_<_AI_SPECIAL_>
    {
        public enum TriggerType : byte
        {
            TIME = 1,
            HP = 2,
        }

        public enum ActionType : byte
        {
            STALKING = 1,
            UNIQUE_PROTECT = 2,
            SUPPORT = 3,
        }

        public uint uGroup = GetUInt("group");
        public TriggerType eTriggerType = (TriggerType)GetByte("trigger_type");
        public float fParam1 = GetFloat("param1");
        public ActionType eActionType = (ActionType)GetByte("action_type");
        public int[] nParam2 = GetIntArray("param2");
        public int[] nParam3 = GetIntArray("param3");
        public string pDialogue = GetString("dialogue");
    }
}
