namespace TELRELIN.GameData
{
    /// <summary>
    /// A star goal of a stage (_MAPDATA_.unAchievementXIDs); stComment is the goal's text.
    /// </summary>
    public class _ACHIEVEMENTDATA_ : _GAMEDATA_<_ACHIEVEMENTDATA_>
    {
        public string stComment = GetString("comment");
    }
}
