namespace TELRELIN.GameData
{
    /// <summary>
    /// Row ids of the _GAMEVAL_ table that have no constant there.
    /// </summary>
    public static class _GAMECONST_
    {
        public static class GAMEVAL_TYPE
        {
            /// <summary>
            /// Val1..Val4 are the feeling thresholds of the hero's feeling bonuses; the row follows
            /// _GAMEVAL_.HeroFeelLimitId.
            /// </summary>
            public const uint BADFEELINGINFO1 = 52;
        }
    }
}
