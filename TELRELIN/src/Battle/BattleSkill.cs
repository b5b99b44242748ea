/*
 * Builds a hero's runtime skill from the skill table. SetBattleSkill finds the entry for a skill
 * group at a given level and copies targeting, timing and the two effect slots, each an effect
 * plus four values. Optional arguments can override the table's distances and timing. SetSkillCD
 * then restarts the cooldown countdown from fAttackCD.
 */
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace TELRELIN.Battle
{
	public class BattleSkill
	{
		private BattleHero m_SkillHolder;

		public uint uSkillXID;
		public string sSkillName = "";
		public string sSkillDetail = "";
		public TELRELIN.GameData._SKILLDATA_.SkillType eSkillType;
		public TELRELIN.GameData._SKILLDATA_.EffectRange eTarget;
		public TELRELIN.GameData._SKILLDATA_.Who eWho;
		public int iMinAttackDistance;
		public int iAttackDistance;						// 攻击距离
		public int iAttackRange;						// 攻击范围
		public float fAttackCD;							// 攻击CD
		public List<float> fAttackHitTime = new List<float>();	// 攻击生效时间
		public bool cCanInterrupt;						// 是否能中断攻击
		public int iArrowSpeed;							// 弓箭速速
		public float fAttackDisplayTime;				// 需要播放的动画时间
		public TELRELIN.GameData._SKILLDATA_.AttackType eAttackType;
		public int iSkillIndex;

		// 技能BUFF1
		public TELRELIN.GameData._SKILLDATA_.Effect eBuff_1;
		public float fValue_1;
		public float fValue_2;
		public float fValue_3;
		public float fValue_4;

		// 技能BUFF2
		public TELRELIN.GameData._SKILLDATA_.Effect eBuff_2;
		public float fValue_5;
		public float fValue_6;
		public float fValue_7;
		public float fValue_8;

		/// <summary>
		/// 技能剩余CD
		/// </summary>
		public float fCDTimeLeft;

		/// <summary>
		/// The table entry chosen by the last successful SetBattleSkill; null until then.
		/// </summary>
		public TELRELIN.GameData._SKILLDATA_ data
		{
			get;
			private set;
		}

		/// <summary>
		/// 强化装备有新增加内容
		/// </summary>
		/// <param name="skillHolder"></param>
		/// <param name="skillGroup"></param>
		/// <param name="skillIndex"></param>
		/// <param name="rank"></param>
		/// <param name="minAttackDistance">最小距离</param>
		/// <param name="attackDistance">攻击距离</param>
		/// <param name="hitTime">攻击命中时间</param>
		/// <param name="attackSpeed">动画播放时间</param>
		public void SetBattleSkill(BattleHero skillHolder, uint skillGroup, int skillIndex, byte rank, int minAttackDistance = 0, int attackDistance = 0, int hitTime = 0, float attackSpeed = 0.0f)
		{
			// Every early return leaves the skill's fields unchanged, except that m_SkillHolder is
			// already set once the holder is non-null.
			if (skillHolder == null)
				return;

			m_SkillHolder = skillHolder;

			TELRELIN.GameData._SKILLDATA_ cSKILLDATA_DATA = null;
			List<TELRELIN.GameData._SKILLDATA_> cSkillDatas = TELRELIN.GameData._SKILLDATA_.GetSkillDatas(skillGroup);
			if (cSkillDatas == null)
				return;
			// Takes the first entry whose level equals rank; if none matches, the method returns
			// without setting anything further.
			foreach (TELRELIN.GameData._SKILLDATA_ skillData in cSkillDatas)
			{
				if (skillData.cSkillLv == rank)
				{
					cSKILLDATA_DATA = skillData;
					break;
				}
			}
			if (cSKILLDATA_DATA == null)
				return;
			data = cSKILLDATA_DATA;
			uSkillXID = skillGroup;
			sSkillName = cSKILLDATA_DATA.pName;
			sSkillDetail = cSKILLDATA_DATA.pDetail;
			eSkillType = cSKILLDATA_DATA.eSkillType;
			eTarget = cSKILLDATA_DATA.eRange;
			eWho = cSKILLDATA_DATA.eWho;
			iArrowSpeed = cSKILLDATA_DATA.iArrowSpeed;
			eAttackType = cSKILLDATA_DATA.eAttackType;
			iSkillIndex = skillIndex;

			// Overrides apply if any of minAttackDistance, attackDistance or attackSpeed is
			// nonzero; a nonzero hitTime alone does not trigger them.
			if (minAttackDistance != 0 || attackDistance != 0 || attackSpeed != 0.0f)
			{
				iMinAttackDistance = minAttackDistance;
				iAttackDistance = attackDistance;
				// Arrow skills keep the table's range; other skills use the attack distance as
				// their range.
				iAttackRange = eTarget == TELRELIN.GameData._SKILLDATA_.EffectRange.Arrow ? cSKILLDATA_DATA.iAttackRange : attackDistance;
				// There is no cooldown in this mode, so SetSkillCD sets the countdown to 0.
				fAttackCD = 0.0f;

				// hitTime is a percentage of the table hit times. A value of 0 or anything above
				// 100 keeps the table times; otherwise each time is scaled by hitTime/100, so
				// times 0.4 and 0.8 with hitTime 50 land at 0.2 and 0.4.
				if (hitTime == 0 || hitTime > 100)
					this.fAttackHitTime.AddRange(cSKILLDATA_DATA.fAttackHitTime.ToList());
				else
				{
					float fNewAttackHitTime;
					foreach (float iHitTime in cSKILLDATA_DATA.fAttackHitTime)
					{
						fNewAttackHitTime = (float)iHitTime * hitTime / 100.0f;
						this.fAttackHitTime.Add(fNewAttackHitTime);
					}
				}
				fAttackDisplayTime = attackSpeed;
				cCanInterrupt = true;
			}
			else
			{
				iMinAttackDistance = cSKILLDATA_DATA.iMinAttackDistance;
				iAttackDistance = cSKILLDATA_DATA.iAttackDistance;
				iAttackRange = cSKILLDATA_DATA.iAttackRange;
				fAttackCD = cSKILLDATA_DATA.fAttackCD;
				// A table entry without hit times gets a single hit at fAttackDisplayTime.
				if (cSKILLDATA_DATA.fAttackHitTime.Length != 0)
					this.fAttackHitTime.AddRange(cSKILLDATA_DATA.fAttackHitTime.ToList());
				else
					this.fAttackHitTime.Add(cSKILLDATA_DATA.fAttackDisplayTime);
				fAttackDisplayTime = cSKILLDATA_DATA.fAttackDisplayTime;
				cCanInterrupt = cSKILLDATA_DATA.cCanInterrupt;
			}
			// Healing skill types always end with a minimum distance of 0, whichever branch ran.
			if (eSkillType == TELRELIN.GameData._SKILLDATA_.SkillType.AddHP_LessHP || eSkillType == TELRELIN.GameData._SKILLDATA_.SkillType.AddHP_Near)
				iMinAttackDistance = 0;

			// The buff slots always come from the table, even when distances and timing were
			// overridden.
			eBuff_1 = cSKILLDATA_DATA.eBuff_1;
			fValue_1 = cSKILLDATA_DATA.fValue_1;
			fValue_2 = cSKILLDATA_DATA.fValue_2;
			fValue_3 = cSKILLDATA_DATA.fValue_3;
			fValue_4 = cSKILLDATA_DATA.fValue_4;

			eBuff_2 = cSKILLDATA_DATA.eBuff_2;
			fValue_5 = cSKILLDATA_DATA.fValue_5;
			fValue_6 = cSKILLDATA_DATA.fValue_6;
			fValue_7 = cSKILLDATA_DATA.fValue_7;
			fValue_8 = cSKILLDATA_DATA.fValue_8;
		}

		/// <summary>
		/// Restarts the remaining cooldown at the full fAttackCD.
		/// </summary>
		public void SetSkillCD()
		{
			fCDTimeLeft = fAttackCD;
		}
	}
}
