/*
 * Holds four atlas and sprite name pairs for a map background, read from the s_, e_, m_1 and m_2
 * columns, with no logic of its own.
 */
namespace TELRELIN.GameData
{
    public class _MAPBGDATA_ : _GAMEDATA_<_MAPBGDATA_>
    {
        public string pStartAtlas = GetString("s_atlas");
        public string pStartSprite = GetString("s_sprite");
        public string pEndAtlas = GetString("e_atlas");
        public string pEndSprite = GetString("e_sprite");

        public string pMidAtlas1 = GetString("m_atlas_1");
        public string pMidSprite1 = GetString("m_sprite_1");
        public string pMidAtlas2 = GetString("m_atlas_2");
        public string pMidSprite2 = GetString("m_sprite_2");
    }
}
