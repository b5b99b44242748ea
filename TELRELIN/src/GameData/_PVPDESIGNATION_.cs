/*
 * Describes one PvP designation row: which condition kind it keys on (eType, with fVlue1) and
 * which ability it changes (eAbilityType, with fVlue2 and fVlue3). Each field is set by its
 * initializer from the named column when an instance is built.
 */
namespace TELRELIN.GameData
{
	public class _PVPDESIGNATION_ : _GAMEDATA_<_PVPDESIGNATION_>
	{

		public enum Type : byte {
			None              = 0,
			HERO_JOB          = 1,
			EQUIP_ELEMENT     = 2,
			HERO_ID           = 3,
			HERO_SEX          = 4,
			/// <summary>
			/// Value 5 has no name, so a designation_type of 5 casts to an unnamed Type.
			/// </summary>
			HERO_RANK         = 6,
			CITY              = 7,
		}

		public enum AbilityType : byte {
			None                 = 0,
			SKILL_SUCC_PROB      = 1,//技能命中率
			SKILL_ORDER          = 2,//出手次序增幅
			HP					 = 3,//HP增幅
			DEF					 = 4,//防御增幅
			ATK					 = 5,//攻击增幅
			INITIAL_ENERGY       = 6,//begin值（技能发动初始能量）
			INTEGRAL             = 7,//积分增幅
			SPEED                = 8,//速度增幅

			CRIT                 = 9, //基础暴击率
			CRIT_HURT            = 10,//暴击伤害
			RESIST               = 11,//抵抗暴击伤害
		}


		public uint			uGroup			= GetUInt("group");
		public Type			eType		    = (Type)GetByte("designation_type") ;
		public float		fVlue1			= GetFloat ("value_1");
		public AbilityType	eAbilityType	= (AbilityType)GetByte	("ability_type");
		public float        fVlue2          = GetFloat("value_2");
		public float        fVlue3          = GetFloat("value_3");
	}
}
