/*
 * Holds town object rows keyed by player level and object type. It looks up the build level or
 * sprite index for a player by searching downward from their level to the nearest level that sets
 * a nonzero value.
 */
#define UNITY

using System.Linq;
using System.Text;
using System.Data;


namespace TELRELIN.GameData
{
    public class _TOWN_DATA_ : _GAMEDATA_<_TOWN_DATA_>
    {
        public enum ObjectType : byte
        {
            Ground = 0,
            Guild = 1,
            Hostel = 2,
            Institute = 3,
            Laboratory = 4,
            Pier = 5,
            Library = 6,
            Tower = 7,
            Coc = 8,
            Arena = 9,
            /// <summary>
            /// Portal has no explicit value, so it takes 10, one past Arena.
            /// </summary>
            Portal,
        }

        public byte bPlayerLevel = _GAMEDATA_<uint, _TOWN_DATA_>.GetByte("player_level");
        public ObjectType eObjectType = (ObjectType)_GAMEDATA_<uint, _TOWN_DATA_>.GetByte("object_type");
        public byte bSpriteIndex = _GAMEDATA_<uint, _TOWN_DATA_>.GetByte("sprite_index");
        public byte bBuildLevel = _GAMEDATA_<uint, _TOWN_DATA_>.GetByte("build_level");

        public string stComment = _GAMEDATA_<uint, _TOWN_DATA_>.GetString("comment");

        /// <summary>
        /// Ground always yields 0. For a Guild at player level 5 with rows only at levels 3 and 1,
        /// levels 5 and 4 find nothing and the level 3 value is returned; level 0 skips the loop
        /// and returns 0.
        /// </summary>
        public static byte GetBuildLevel(byte bPlayerLevel, ObjectType eObjectType)
        {
            if (eObjectType != ObjectType.Ground)
            {
                for (byte _bIndex = bPlayerLevel; _bIndex > 0; --_bIndex)
                {
                    var town = _GAMEDATA_<uint, _TOWN_DATA_>.GetDataList().FirstOrDefault(data => data.bPlayerLevel == _bIndex && data.eObjectType == eObjectType && data.bBuildLevel != 0);
                    if (town != null) return town.bBuildLevel;
                }
            }
            return 0;
        }

        /// <summary>
        /// Uses the same downward search as GetBuildLevel, but Ground is not excluded.
        /// </summary>
        public static byte GetSpriteIndex(byte bPlayerLevel, ObjectType eObjectType)
        {
            {
                for (byte _bIndex = bPlayerLevel; _bIndex > 0; --_bIndex)
                {
                    var town = _GAMEDATA_<uint, _TOWN_DATA_>.GetDataList().FirstOrDefault(data => data.bPlayerLevel == _bIndex && data.eObjectType == eObjectType && data.bSpriteIndex != 0);
                    if (town != null) return town.bSpriteIndex;
                }
            }
            return 0;
        }
    }
}
