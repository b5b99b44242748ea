/*
 * CLASS : _EXPLOREBUFFDATA_
 */
namespace TELRELIN.GameData
{
    /// <summary>
    /// One buff row; every field is filled at construction from its named column by the inherited
    /// readers.
    /// </summary>
    public class _EXPLOREBUFFDATA_ : _GAMEDATA_<_EXPLOREBUFFDATA_>
    {
        public enum Effect : byte
        {
            None = 0,
            BonusAdd = 1,     // 增加几倍的奖励
            GetItem = 2,     // 获得谁谁谁的东东
            TimeMinus = 3,     // 缩短战斗时间
            BonusMap = 4,
        };
        /*
         * VARIBALE LIST
         */
        //---------------------------------------------------------
        public string Name = GetString("name");
        public uint[] uHeroID = GetUIntToArray("hero", 2);
        /// <summary>
        /// Kept as a raw byte; since Effect is byte-based it converts with a direct cast, e.g.
        /// (Effect)cEffect.
        /// </summary>
        public byte cEffect = GetByte("effect");
        public int[] nParam = GetIntToArray("param", 2);
        public string pComment = GetString("comment");
        //---------------------------------------------------------
    }
}
