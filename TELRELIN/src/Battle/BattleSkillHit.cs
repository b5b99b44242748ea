/*
 * Represents one fired skill hit. The constructor records the attacker, targeting, damage, element
 * and timing. SetSkillBuff attaches up to two statuses built from the skill's effect slots. SetPos
 * moves the hit together with the start point of those statuses, and SetArrowMove aims arrow hits
 * at a target position.
 */
using System.Collections.Generic;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;

namespace TELRELIN.Battle
{
	public class BattleSkillHit
	{
		public long lKey;
		public long lBattleHeroID;
		public bool bLeft;
		public TELRELIN.GameData._SKILLDATA_.SkillType eSkillType;
		public TELRELIN.GameData._SKILLDATA_.EffectRange eTarget;
		public TELRELIN.GameData._SKILLDATA_.Who eWho;
		public int iHurt;
		public DB_EQUIP_DATA.ELEMENT_TYPE eElementType;
		public int iElementAtk;
		public fVector2 cVector2;
		public bool cCanInterrupt;
		public int flySpeed = 0;
		public float moveX = 0.0f;
		public float moveY = 0.0f;
		public int iMove = 1000;
		public long lTargetHeroID;
		public int iAttackRange;
		public bool bDirection;
		public bool bShouldClearPlayerAria = true;
		public bool bIsCalc = false;
		public bool bShouldDelete = false;
		public int iSkillIndex;
		public TELRELIN.GameData._SKILLDATA_.AttackType eAttackType;
		public _HERODATA_.ProfessionType eProfessionType;

		/// <summary>
		/// 技能BUFF1
		/// </summary>
		public BattleBuff cBuff_1 = null;

		/// <summary>
		/// 技能BUFF2
		/// </summary>
		public BattleBuff cBuff_2 = null;

		public List<float> fHappenTime = new List<float>();
		public float fDeleteTime;

		public BattleSkillHit(long heroID, bool left, TELRELIN.GameData._SKILLDATA_.SkillType skillType, TELRELIN.GameData._SKILLDATA_.EffectRange target, TELRELIN.GameData._SKILLDATA_.Who who, int hurt, DB_EQUIP_DATA.ELEMENT_TYPE elementType, int elementAtk, Network.Protocols.GameClient.GameServer.fVector2 vPos, bool canInterrupt, int arrowSpeed, List<float> happenTime, float deleteTime, long targetHeroID, int attackRange, bool direction, int skillIndex, TELRELIN.GameData._SKILLDATA_.AttackType attackType, _HERODATA_.ProfessionType professionType)
		{
			// The key comes from Utility.BigTime(), not from any argument.
			lKey = Utility.BigTime();
			lBattleHeroID = heroID;
			bLeft = left;
			eSkillType = skillType;
			eTarget =  target;
			eWho = who;
			iHurt =  hurt;
			eElementType = elementType;
			iElementAtk = elementAtk;
			cVector2 = vPos;
			cCanInterrupt = canInterrupt;
			flySpeed = arrowSpeed;
			// Copies the caller's hit times, so later changes to that list do not affect this hit.
			fHappenTime.AddRange(happenTime);
			fDeleteTime = deleteTime;
			lTargetHeroID = targetHeroID;
			iAttackRange = attackRange;
			bDirection = direction;
			iSkillIndex = skillIndex;
			eAttackType = attackType;
			eProfessionType = professionType;
		}

		/// <summary>
		/// Each slot becomes a BattleBuff only if its effect is not None; iATK feeds effects such
		/// as Poisoning, whose damage scales with attack. Each status takes a clone of the current
		/// cVector2 as its start point, so the position should be set first.
		/// </summary>
		public void SetSkillBuff(TELRELIN.GameData._SKILLDATA_.Effect eBuff1, float fValue1, float fValue2, float fValue3, float fValue4, TELRELIN.GameData._SKILLDATA_.Effect eBuff2, float fValue5, float fValue6, float fValue7, float fValue8, int iATK)
		{
			if (eBuff1 != TELRELIN.GameData._SKILLDATA_.Effect.None)
			{
				cBuff_1 = new BattleBuff(eBuff1, fValue1, fValue2, fValue3, fValue4, iATK, cVector2.Clone());
			}
			if (eBuff2 != TELRELIN.GameData._SKILLDATA_.Effect.None)
			{
				cBuff_2 = new BattleBuff(eBuff2, fValue5, fValue6, fValue7, fValue8, iATK, cVector2.Clone());
			}
		}

		public void SetPos(fVector2 vPos)
		{
			// Each status gets its own clone of the new position, so its vFirstPos follows the
			// hit.
			cVector2 = vPos.Clone();
			if (cBuff_1 != null)
			{
				cBuff_1.vFirstPos = vPos.Clone();
			}
			if (cBuff_2 != null)
			{
				cBuff_2.vFirstPos = vPos.Clone();
			}
		}

		/// <summary>
		/// 弓箭寻找目标
		/// </summary>
		/// <param name="targetPos"></param>
		public void SetArrowMove(fVector2 targetPos)
		{
			// Only arrow-range hits get a direction here; other hits keep moveX and moveY as they
			// are.
			if (eTarget == TELRELIN.GameData._SKILLDATA_.EffectRange.Arrow)
			{
				BattleCalcBase.CalcArrowVector(cVector2, targetPos, ref moveX, ref moveY);
				// A zero vector from CalcArrowVector is replaced by moveX = 1, so an arrow never
				// ends up with a zero direction.
				if (moveX == 0.0f && moveY == 0.0f) moveX = 1.0f;
			}
		}
	}
}
