/*
 * Loads skill rows and, as each row is built, files it under its skill_group in a static map, so
 * that GetSkillDatas can return every row of a group. Load clears that map first and then lets the
 * base loader build the rows. GetUpgradeCost adds up the nUpgradeCost of consecutive rows keyed
 * from the group id to price a level-up.
 */
using System.Collections;
using System.Collections.Generic;

namespace TELRELIN.GameData
{
    public class _SKILLDATA_ : _GAMEDATA_<_SKILLDATA_>
    {
		public enum AttackType : byte { 
			SpecialAttack		= 0 , 
			PhysicalAttack		= 1,
			MagicAttack			= 2,
		};
		public enum Effect : byte
		{
			None = 0,
			Repel = 1,
			Poisoning = 2,
			Freeze = 3,
			Petrifaction = 4,
			Dead = 5,
			Dizzy = 6,
			Paralysis = 7,
			DefAddition = 8,
			AtkAddition = 9,
			Silence = 10,
			LessenHurt = 11,
			CritAddition = 12,
			AddHP = 13,
			AddHPContinue = 14,
			Vampire = 15,
			ClearBuff = 16,
			Fear = 17,
			Invincible = 18,
			PhysicalResist = 19,
			MagicResist = 20,
			Revive = 21,
			CallBattleUnit = 22,
			ChangeFaction = 23,
			ReviveInvincible = 24,
			MobSpecialAtkAddition = 25,
			Shield = 26,
			AttackSpeed = 27,
			DisableHeroSkill = 28,
			// Named by the battle code's lookups but given no value by any table yet; kept above
			// the table's values so that no current skill triggers them.
			DontMove = 29,
			Barrier = 30,
			HurtAdd = 31,
			Speed = 32,
			HolyLight = 33,
			Spriteslow = 34,
			Petri = 35,
			Transference = 36,
		};
        public enum EffectRange : byte { None = 0, Single = 1, All = 2, Circle = 3, Line = 4, Arrow = 5 }; // 技能范围
        public enum SkillType : byte { None = 0, NormalAttackSingel = 1, Initiative = 2, Passive = 3, NormalAttackPlural = 4, AddHP_Near = 5, AddHP_LessHP = 6, Equip_Passive_Ability = 7, Explode = 99 };
        public enum Who : byte { None = 0, MySelf = 1, Our = 2, Enemy = 3 };
        /// <summary>
        /// Field initializers run before this body, so uSkillGroup already holds the row's
        /// skill_group here; rows that share a group are listed in construction order.
        /// </summary>
        public _SKILLDATA_()
        {
            // Every constructed instance is added; Load clears the map first, so a reload keeps
            // only the new rows.
            if (dicSkillDatas.ContainsKey(uSkillGroup))
                dicSkillDatas[uSkillGroup].Add(this);
            else
                dicSkillDatas.Add(uSkillGroup, new List<_SKILLDATA_> { this });
        }
        public string pName = GetString("name");
        public string pAtlas = GetString("atlas");
        public string pSprite = GetString("sprite");
        public string pSKPicID = GetString("skpic_id"); // 技能图标
        public byte cSkillLv = GetByte("skill_lv"); // 技能初始等级
        public int nUpgradeCost = GetInt("upgrade_cost"); // 升级所需碎片数

        /// <summary>
        /// Also the key of dicSkillDatas and the base of the row ids that GetUpgradeCost reads.
        /// </summary>
        public uint uSkillGroup = GetUInt("skill_group"); // 技能编号
        public SkillType eSkillType = (SkillType)GetByte("skill_type"); // 技能类型
        public Who eWho = (Who)GetByte("who"); // 谁接受技能效果
        public EffectRange eRange = (EffectRange)GetByte("range"); // 技能范围
        public int iMinAttackDistance = GetInt("min_attack_distance"); // 最小攻击距离
        public int iAttackDistance = GetInt("attack_distance"); // 攻击距离
        public int iAttackRange = GetInt("attack_range"); // 攻击范围
        public float fAttackSpreadRange = GetFloat("spread_range", 0); // 攻击范围扩散距离
        /// <summary>
        /// The fallback passed here is 1f, while the other floats in this class pass 0.
        /// </summary>
        public float fSpreadHurtScale = GetFloat("spread_hurt_scale", 1f); // 扩散伤害比例 百分比
        public float fAttackCD = GetFloat("attack_cd", 0); // 攻击冷却时间
        /// <summary>
        /// Inverted mapping: a can_interrupt of 0 gives true and any positive value gives false.
        /// </summary>
        public bool cCanInterrupt = GetByte("can_interrupt") > 0 ? false : true; // 是否能打断
        public int iArrowSpeed = GetInt("arrow_speed");
        /// <summary>
        /// Read as an array of floats from a single column.
        /// </summary>
        public float[] fAttackHitTime = GetFloatArray("attack_hit_time");  // 攻击动作播放时间
        public float fAttackDisplayTime = GetFloat("attack_display_time", 0); // 技能持续时间
        public AttackType eAttackType = (AttackType)GetByte("attack_type"); // 攻击类型
        public float fAttackScale = GetFloat("attack_scale", 0); // 攻击系数(*100)
        public int iAttackAdd = GetInt("attack_add"); // 额外攻击力
        public Effect eBuff_1 = (Effect)GetByte("buff_1"); // 技能类型1
        public float fValue_1 = GetFloat("value_1", 0); // value_1
        public float fValue_2 = GetFloat("value_2", 0); // value_2
        public float fValue_3 = GetFloat("value_3", 0); // value_3
        public float fValue_4 = GetFloat("value_4", 0); // value_4
        public Effect eBuff_2 = (Effect)GetByte("buff_2"); // 技能类型2
        public float fValue_5 = GetFloat("value_5", 0); // value_5
        public float fValue_6 = GetFloat("value_6", 0); // value_6
        public float fValue_7 = GetFloat("value_7", 0); // value_7
        public float fValue_8 = GetFloat("value_8", 0); // value_8
        public string pDetail = GetString("explain"); // 技能说明
        /// <summary>
        /// Clears the group lists before the rows are built again.
        /// </summary>
        public static new void Load(List<Hashtable> Data_list)
        {
            // Must come before the base Load, because the constructors add rows to this map while
            // it runs; clearing afterwards would leave the map empty.
            dicSkillDatas.Clear();
            _GAMEDATA_<uint, _SKILLDATA_>.Load(Data_list);
        }
        /// <summary>
        /// Returns the shared list itself, so any change a caller makes shows in later lookups; an
        /// unknown group gives null, not an empty list.
        /// </summary>
        public static List<_SKILLDATA_> GetSkillDatas(uint uGroupID)
        {
            if (dicSkillDatas.ContainsKey(uGroupID))
                return dicSkillDatas[uGroupID];
            else
                return null;
        }
        /// <summary>
        /// Sums upgrade costs for levels cSkillLv up to targetLevel - 1, reading the row keyed
        /// uSkillGroup + level - 1 for each. Example: uSkillGroup 1000, cSkillLv 1 and targetLevel
        /// 3 read rows 1000 and 1001. A missing row adds nothing, and a target at or below cSkillLv
        /// returns 0.
        /// </summary>
        public int GetUpgradeCost(byte targetLevel)
        {
            int iCost = 0;
            for (byte i = cSkillLv; i < targetLevel; i++)
            {
                _SKILLDATA_ skillData = GetData(uSkillGroup + i - 1);
                if (skillData != null)
                {
                    iCost += skillData.nUpgradeCost;
                }
            }
            return iCost;
        }

        /// <summary>
        /// Filled by the constructor and emptied by Load; keyed by skill_group, with each list in
        /// build order.
        /// </summary>
        private static Dictionary<uint, List<_SKILLDATA_>> dicSkillDatas = new Dictionary<uint, List<_SKILLDATA_>>();
    }
}
