/*
 * Describes one map area record and builds two static indexes when the table is loaded. Load fills
 * the records keyed by their nonzero id, then groups open Favorite areas by their first required
 * hero in FeelMap and keeps one open Activity area per first required hero in ActivityHeroMap.
 * MapAreaCheckCan decides from a player's level and hero list whether this area's open conditions
 * are met.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace TELRELIN.GameData
{
    public class _MAPAREADATA_ : _GAMEDATA_<_MAPAREADATA_>
    {
        /// <summary>
        /// PVP_3V3 is set to 14, so 13 has no name and Attribute is 15; the members before it count
        /// up from Main = 0.
        /// </summary>
        public enum Type : byte
        {
            Main,       //主线
            Support,    //支援战
            FightTogether,  //一起战吧
            Activity,       //活动关卡
            Favorite,       //好感地带
            Tower,
            WorldBoss,		//世界BOSS
            Encounter,      //邂逅
            MineralWarMining,  //矿石战开采
            MineralWarPlunder,  //矿石战掠夺
            PVP_1V1,        //PVP(1v1)
            ActivityWorldBoss,// 活动世界BOSS
            GuildMission, //公会任务
            PVP_3V3 = 14,       //PVP(3V3)
            Attribute,     //属性战
        }

        public enum Number : byte
        {
            One,    //火
            Three,  //木水土
            Eight,  //光闇月日金火水
        }

        public Type type = (Type)GetByte("type");
        public Number number = (Number)GetByte("number");
        public string pName = GetString("name");
        public string stItemSprite = GetString("item_sprite");
        public uint uPreArea = GetUInt("pre_area");
        public uint uNextArea = GetUInt("next_area");
        public uint uLastMap = GetUInt("last_map");
        public uint uPreMap = GetUInt("pre_map");
        public string pAtlas = GetString("atlas");
        public string pSprite = GetString("sprite");
        public int iPlayerLV = GetInt("open_player_lv");
        /// <summary>
        /// Read by position: aNeedHeroFeel[i] is the feeling needed for aNeedHero[i], and a shorter
        /// feel array leaves the later heroes with no feeling check.
        /// </summary>
        public uint[] aNeedHero = GetUIntArray("open_hero");
        public int[] aNeedHeroFeel = GetIntArray("open_hero_feel");
        public byte cOpen = GetByte("open");
        public string pComment = GetString("comment");
        public float[] fMapPointVal = GetFloatArray("map_point_val");

        /// <summary>
        /// Static and shared by all records; lists every open Favorite area per hero id, in the
        /// order m_datas.Values yields them.
        /// </summary>
        public static Dictionary<uint, List<_MAPAREADATA_>> FeelMap = new Dictionary<uint,List<_MAPAREADATA_>>();
        /// <summary>
        /// One area per hero id; when two open Activity areas share a first hero, the one
        /// enumerated later replaces the earlier one.
        /// </summary>
        public static Dictionary<uint, _MAPAREADATA_> ActivityHeroMap = new Dictionary<uint, _MAPAREADATA_>();

        public static new void Load(List<Hashtable> Data_list)
        {
            // Clearing before rebuilding keeps a second Load from adding each area to FeelMap
            // again.
            FeelMap.Clear();
            Load(Data_list, delegate(out uint key)
            {
                // The key callback sets key from the id column and returns false for id 0.
                return (key = GetUInt("id")) != 0;
            });
            foreach (_MAPAREADATA_ area in m_datas.Values)
            {
                // An area enters FeelMap only when it is Favorite, cOpen is above 0 and its first
                // required hero is nonzero; only aNeedHero[0] is used as the key.
                if (area.type == Type.Favorite && area.cOpen > 0 && area.aNeedHero.Length > 0 && area.aNeedHero[0] != 0)
                {
                    if (!FeelMap.ContainsKey(area.aNeedHero[0])) FeelMap.Add(area.aNeedHero[0], new List<_MAPAREADATA_>());
                    FeelMap[area.aNeedHero[0]].Add(area);
                }
            }

            ActivityHeroMap.Clear();
            Load(Data_list, delegate(out uint key)
            {
                return (key = GetUInt("id")) != 0;
            });
            foreach (_MAPAREADATA_ area in m_datas.Values)
            {
                if (area.type == Type.Activity && area.cOpen > 0 && area.aNeedHero.Length > 0 && area.aNeedHero[0] != 0)
                {
                    if (!ActivityHeroMap.ContainsKey(area.aNeedHero[0])) ActivityHeroMap.Add(area.aNeedHero[0], new _MAPAREADATA_());
                    ActivityHeroMap[area.aNeedHero[0]] = area;
                }
            }
        }

        /// <summary>
        /// Example: iPlayerLV 20, aNeedHero {101, 102}, aNeedHeroFeel {50}; a level 20 player whose
        /// list has hero 101 at nFeeling 50 and hero 102 at any feeling passes, while level 19, a
        /// missing 102 or feeling 49 fails. An empty aNeedHero leaves only the level check.
        /// </summary>
        public bool MapAreaCheckCan(List<DB_HERO_DATA> AllDBHeros, int PlayerLv)
        {
            if (iPlayerLV > PlayerLv) return false;
            for (int i = 0; i < aNeedHero.Length; i++)
            {
                // FirstOrDefault takes the first entry with a matching heroID, so a later
                // duplicate in the list is never checked.
                DB_HERO_DATA dbHero = AllDBHeros.FirstOrDefault(x => x.heroID == aNeedHero[i]);
                if (dbHero == null) return false;
                if (i < aNeedHeroFeel.Length) {
                    if (dbHero.nFeeling < aNeedHeroFeel[i]) return false;
                }
            }
            return true;
        }
    }
}
