/*
 * CLASS : _EXPRESSION_
 */
namespace TELRELIN.GameData
{
    /// <summary>
    /// Holds only an atlas name and a sprite name, read from the "atlas" and "sprite" columns of
    /// one row.
    /// </summary>
    public class _EXPRESSION_ : _GAMEDATA_<_EXPRESSION_>
    {
        /*
         * VARIBALE LIST
         */
        //---------------------------------------------------------
        public string pAtlas = GetString("atlas");
        public string pSprite = GetString("sprite");
        //---------------------------------------------------------
    }
}
