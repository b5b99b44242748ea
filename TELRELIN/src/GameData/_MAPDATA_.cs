/*
 * Holds one map row, read column by column through the base table's getters. It splits the row
 * into per-wave battle settings and records in the shared static g_MonsterIndex which maps each
 * monster, boss and second boss appears on. C# runs instance field initializers before the
 * constructor body, so the constructor can already read nMoney, aRounds and the monster fields.
 * Reloading goes through Load, so the index is emptied before the new rows append to it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.Battle;

namespace TELRELIN.GameData {
    public class _MAPDATA_ : _GAMEDATA_<_MAPDATA_> {
        //从怪物ID，索引相关地图ID列表的hash表
        public static SortedList<uint, List<uint>> g_MonsterIndex = new SortedList<uint, List<uint>>();

        /// <summary>
        /// Clears g_MonsterIndex before the rows are built again.
        /// </summary>
        public static new void Load(List<Hashtable> Data_list) {
            // The constructor only appends to this shared index. Without this clear, entries from
            // an earlier load would stay, and map IDs would repeat in the lists.
            g_MonsterIndex.Clear();
            _GAMEDATA_<uint, _MAPDATA_>.Load(Data_list);
        }

        /// <summary>
        /// The difficulty byte of a map that the client builds itself for a battle.
        /// </summary>
        public enum MapBattleType : byte { NORMAL = 0, PVP_ARENA = 1 }

        /// <summary>
        /// Holds one entry per value in nMoney, built in the constructor. When aRounds is empty,
        /// every slot stays null.
        /// </summary>
        public MapWaveData[] aMapWaveData;
        //地图名
        public string pName = GetString("name");
        //地图背景ID
        public uint uMapBGXID = GetUInt("mapbg_id");
        //场景特效动画
        public string stSceneEffect = GetString("scene_effect");
        //背景音乐
        public string bgMusic = GetString("bg_music");
        //区域ID
        public uint uAreaXID = GetUInt("area_id");

        //掉落金钱
        public int[] nMoney = GetIntArraySpecial("money");
        //掉落经验
        public int[] nExp = GetIntArraySpecial("exp");

        //首次成功通关掉落ID
        public uint uFirstRewardItemID = GetUInt("first_reward");
        public uint uSpecialAwardID = GetUInt("special_award");

        public int uFirstRewardItemNum = GetInt("first_reward_num", 1);

        //消耗AP
        public int[] nCostAP = GetIntArraySpecial("cost_ap");
        public uint unThreeStarAwardXmlID = GetUInt("three_star_award_xml_id");

        //前置开启关卡
        public uint uPreOpen = GetUInt("pre_open");

        public uint[] aShouldHero = GetUIntArray("should_hero");
        public uint[] aNeedHero = GetUIntArray("need_hero");
        public byte[] aNeedProfession = GetByteToArray("need_profession");

        public byte[] aRecommendJob = GetByteToArray("recommend_job");

        public byte[] aRecommendParam = GetByteToArray("recommend_param");

        public int iLimitTimes = GetInt("times");

        public uint[] aRedoubleHero = GetUIntArray("redouble_hero");

        public uint[] aRedoubleHP = GetUIntArray("redouble_hp");
        public uint[] aRedoubleATK = GetUIntArray("redouble_atk");
        public uint[] aRedoubleDEF = GetUIntArray("redouble_def");

        public uint[] unAchievementXIDs = GetUIntArray("achievement_xid");
        public uint[] unAchievementAwardXIDs = GetUIntArray("achievement_award_xid");
        public int[] nAchievementAwardAmounts = GetIntArray("achievement_award_amount");

        // 回合控制 数组长度为关卡波数 若数组中只有1项 则所有波数将重复
        public string[] aRounds = GetString("round").Split(new[] {'#'}, StringSplitOptions.RemoveEmptyEntries);

        //BOSS出场演出
        public bool bossCutIn = GetInt("bossCutIn", 0) == 1;

        //Boss
        public uint uBoss = GetUInt("boss");

        //副Boss
        public uint uSecBoss = GetUInt("sec_boss");

        //小怪
        public uint[] uMonsters = GetUIntArray("monsters");

        //随机小怪
        public uint uRandMonster = GetUInt("rand_monsters");

        //随机小怪数量
        public int iRandMonsterRaid = GetInt("rand_monsters_raid");

        //战斗前对话id
        public uint uPreBattleTalk = GetUInt("pre_battle_talk");
        //战斗后对话id
        public uint uFinishBattleTalk = GetUInt("finish_battle_talk");
        //注释
        public string pComment = GetString("comment");

        public _MAPDATA_() {
            // The wave count comes from nMoney. nExp and nCostAP are read at the same index, so
            // each needs at least as many entries as nMoney.
            aMapWaveData = new MapWaveData[nMoney.Length];
            for (var i = 0; i < nMoney.Length; i++) {
                // With no round entries, no wave is built at all, and aMapWaveData keeps its full
                // length with null slots.
                if (aRounds.Length == 0) {
                    break;
                }

                // A shorter round list falls back to its first entry. With round "a#b" and three
                // money values, the waves get a, b and then a again.
                var round = aRounds.Length > i ? aRounds[i] : aRounds[0];

                var mapWaveData = new MapWaveData(nMoney[i], nExp[i], nCostAP[i], round, uBoss, uSecBoss, uMonsters,
                    uRandMonster, iRandMonsterRaid);
                aMapWaveData[i] = mapWaveData;
            }

            //初始化id为序列的HASH表
            for (var i = 0; i < uMonsters.Length; i++) {
                if (g_MonsterIndex.ContainsKey(uMonsters[i])) {
                    g_MonsterIndex[uMonsters[i]].Add(id);
                } else {
                    var list = new List<uint>();
                    list.Add(id);
                    g_MonsterIndex.Add(uMonsters[i], list);
                }
            }
            // Boss and second boss are indexed whatever their values. When uBoss equals uSecBoss,
            // or also appears in uMonsters, the id is added to that list more than once.
            if (g_MonsterIndex.ContainsKey(uBoss)) {
                g_MonsterIndex[uBoss].Add(id);
            } else {
                var list = new List<uint>();
                list.Add(id);
                g_MonsterIndex.Add(uBoss, list);
            }

            if (g_MonsterIndex.ContainsKey(uSecBoss)) {
                g_MonsterIndex[uSecBoss].Add(id);
            } else {
                var list = new List<uint>();
                list.Add(id);
                g_MonsterIndex.Add(uSecBoss, list);
            }
        }
    }
}
