/*
 * Holds one monster row and expands it into MonsterData entries, one per value in the hp column.
 * It also records in the shared static g_ItemGroup which monster entries drop each item group.
 * Each '#'-separated column gives one value per entry, and ElementAtOrDefault passes null or 0
 * where a column is shorter than hp. Field initializers run before the constructor body, so the
 * constructor can use them. Load clears g_ItemGroup first because the constructor only appends to
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Battle;

namespace TELRELIN.GameData
{
    public class _MONSTERDATA_ : _GAMEDATA_<_MONSTERDATA_>
    {
        /// <summary>
        /// Holds one entry per hp value, filled by the constructor in the same order.
        /// </summary>
        public MonsterData[] aMonsterData;
        public static SortedList<uint, List<uint>> g_ItemGroup = new SortedList<uint, List<uint>>();

        /// <summary>
        /// Clears g_ItemGroup before the rows are built again.
        /// </summary>
        public static new void Load(List<Hashtable> Data_list)
        {
            g_ItemGroup.Clear();
            _GAMEDATA_<uint, _MONSTERDATA_>.Load(Data_list);
        }

        //怪物名
        public string pName = GetString("name");

        //图集
        public string pAtlas = GetString("atlas");

        //精灵图
        public string pSprite = GetString("sprite");

        //怪物大小
        public int iSize = GetInt("size");

        //怪物行走速度
        public int iMoveSpeed = GetInt("move_speed");

        //怪物高度
        public int iPicHight = GetInt("pic_hight");

        //怪物缩放比
        public float fScale = GetFloat("scale", 1f);
        /// <summary>
        /// Reads the same attributes_type column as cAttributesType, but as an int.
        /// </summary>
        public int attr = GetInt("attributes_type");

        public int nActivityPoint = GetInt("drop_point");

        #region 掉落

        //掉落道具
        public string[] uDropItem = GetString("drop_item").Split(new[] {'#'}, StringSplitOptions.RemoveEmptyEntries);

        //掉落道具概率
        public string[] nDropItemProb = GetString("drop_item_prob").Split(new[] {'#'}, StringSplitOptions.RemoveEmptyEntries);

        //掉落装备
        public string[] uDropEquip = GetString("drop_equip").Split(new[] {'#'}, StringSplitOptions.RemoveEmptyEntries);

        //掉落装备品级
        public string[] uEquipRank = GetString("equip_rank").Split(new[] {'#'}, StringSplitOptions.RemoveEmptyEntries);

        //掉落装备概率
        public string[] nDropEquipProb = GetString("drop_equip_prob").Split(new[] {'#'}, StringSplitOptions.RemoveEmptyEntries);

        #endregion

        #region 数值

        //怪物血量
        public int[] iHP = GetIntArraySpecial("hp");

        //攻击力
        public int[] iAtk = GetIntArraySpecial("atk");

        //防御力
        public int[] iDef = GetIntArraySpecial("def");

        //攻击伤害帧
        public string[] iHitTime = GetString("hit_time").Split(new[] {'#'}, StringSplitOptions.RemoveEmptyEntries);
        /// <summary>
        /// The hit_time column is read twice: split on '#' into iHitTime for the per-entry data,
        /// and here through GetInt as a single value.
        /// </summary>
        public int hitTime = GetInt("hit_time");

        //攻击速度
        public string[] fAttackSpeed = GetString("attack_speed").Split(new[] {'#'}, StringSplitOptions.RemoveEmptyEntries);

        //最小攻击距离
        public int[] iMinAttackDis = GetIntArraySpecial("min_attack_distance");
        /// <summary>
        /// Like hitTime, this reads the same column that also fills iMinAttackDis.
        /// </summary>
        public int minAttackDis = GetInt("min_attack_distance");
        //攻击范围
        public int[] iAttackRange = GetIntArraySpecial("attack_range");
        /// <summary>
        /// Reads the same column that also fills iAttackRange.
        /// </summary>
        public int attackRange = GetInt("attack_range");


        #endregion

        //怪物类型 1-打野（土镐），2-饥荒（金锄头），3-冲锋（银锄头），4-远程（铜镐），5-关底（金镐），6-副boss（关底类型）
        public byte cJobType = GetByte("job_type");

        //怪物属性 1-Strength 2-Intelegence 3_Endurance
        public byte cAttributesType = GetByte("attributes_type");
        //普通攻击效果ID
        public uint[] uNormalAttack = GetUIntArraySpecial("normal_attack");
        //AI
        public string[] aAIs = GetString("ais").Split(new[] { '#' }, StringSplitOptions.RemoveEmptyEntries);

        public string[] aBuffs = GetString("buffs").Split(new[] { '#' }, StringSplitOptions.RemoveEmptyEntries);
        public uint uMobHeroEquip = GetUInt("mob_hero_equip");

        public byte cMobHeroEquipRank = GetByte("mob_hero_equip_rank");

        /// <summary>
        /// Any value above zero counts as true.
        /// </summary>
        public bool cNotInterruptAtk = GetByte("not_interrupted_attack") > 0;

        public uint uSpecialAIGroup = GetUInt("special_ai_group");
        public _MONSTERDATA_() {
            // The array length follows iHP, and iHP[i] is indexed directly, while every other
            // per-entry column goes through ElementAtOrDefault.
            aMonsterData = new MonsterData[iHP.Length];
            for (int i = 0; i < iHP.Length; i++) {
                var monsterData = new MonsterData(
                    uDropItem.ElementAtOrDefault(i),
                    nDropItemProb.ElementAtOrDefault(i),
                    uDropEquip.ElementAtOrDefault(i),
                    uEquipRank.ElementAtOrDefault(i),
                    nDropEquipProb.ElementAtOrDefault(i),
                    iHP[i], iAtk.ElementAtOrDefault(i), iDef.ElementAtOrDefault(i),
                    iHitTime.ElementAtOrDefault(i), fAttackSpeed.ElementAtOrDefault(i), iMinAttackDis.ElementAtOrDefault(i), iAttackRange.ElementAtOrDefault(i), cAttributesType, uNormalAttack.ElementAtOrDefault(i), aAIs.ElementAtOrDefault(i), aBuffs.ElementAtOrDefault(i)
                );
                aMonsterData[i] = monsterData;

                // Only the drop_item column feeds the index. One entry's text may list several
                // item group IDs separated by ';'.
                if (uDropItem.Length != 0) {
                    // An entry that is missing or empty at this index yields no groups.
                    var strItemGroups = string.IsNullOrEmpty(uDropItem.ElementAtOrDefault(i))
                        ? new string[] { }
                        : uDropItem[i].Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var strItemGroup in strItemGroups) {
                        uint itemGroupID = 0u;
                        // A group that does not parse as uint is skipped without error.
                        if (uint.TryParse(strItemGroup, out itemGroupID))//掉落格填写有错
                        {
                            if (g_ItemGroup.ContainsKey(itemGroupID))
                            {
                                // The stored value packs id and entry as id * 10 + (i + 1): for id
                                // 1234 and entry 0 it is 12341. The last digit is 1-based and
                                // stays a single digit only while there are at most nine entries.
                                g_ItemGroup[itemGroupID].Add((uint)(id * 10 + (i + 1)));
                            }
                            else
                            {
                                var list = new List<uint>();
                                list.Add((uint)(id * 10 + (i + 1)));
                                g_ItemGroup.Add(itemGroupID, list);
                            }
                        }
                    }
                }
            }
        }
    }
}
