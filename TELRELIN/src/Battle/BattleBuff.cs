/*
 * Turns a skill effect and its four raw parameters into a timed battle status. The constructor
 * switches on the effect to decide whether it is a buff, a debuff or neither, and which fields the
 * parameters fill, so the meaning of value1–value4 differs per effect. Effects with no case leave
 * every field at its default. Both timers then start at the duration. Clone produces a separate
 * status object that carries the same attacker reference.
 */
using System;
using System.Collections.Generic;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace TELRELIN.Battle
{
	public class BattleBuff
	{
		/// <summary>
		/// Used both for a status's own kind (eBuffType) and for which kinds a ClearBuff effect
		/// removes (eClearBuffType); the constructor never assigns Stay.
		/// </summary>
		public enum ClearBuffType : byte
		{
			None = 0,
			Stay = 1,
			DeBuff = 2,
			All = 3,
			Buff = 4,
		}

		public TELRELIN.GameData._SKILLDATA_.Effect eEffect;
		public ClearBuffType eBuffType;						// 增益或负面状态
		public float fContinueTime;                         // 状态持续时间
		public int iEffectAdd;                              // 状态效果参数（一般状态：影响值，击退：第一位距离，击飞：击飞高度值）
		public float fEffectScale;                          // 状态效果影响的比例值（一般状态：百分比，击退、击飞：玩法未用不需要）
		public float fEffectProbability;                    // 状态效果成功率（一般状态隐藏技能：成功率，晕炫技能：晕炫成功率）
		public ClearBuffType eClearBuffType;              	// 殊效清除Buff的类型3种(0代表全部类型，-1代表负面状态，1代表正面殊效)
		public int iEffectTotal;							// 中毒地板伤害值
		public float fTriggerTime;							// 触发时间
		public Network.Protocols.GameClient.GameServer.fVector2 vFirstPos = new fVector2(0.0f, 0.0f);						// 主角受击后的第一个坐标	
		/// <summary>
		/// Filled only by Repel, holding three distances in parameter order.
		/// </summary>
		public List<int> iRepelDistance = new List<int>();	// 击退8向距离
		/// <summary>
		/// Filled only by Dizzy, holding three stage durations.
		/// </summary>
		public List<float> fDizzyTime = new List<float>();	// 多段眩晕时间
		public float fTimeLeft;								// 剩余触发时间
		public int iFirstPosID;								// 召唤玩法的地图配置ID

		public float moveX = 0.0f;                                      // 子弹移动向量
		public float moveY = 0.0f;

		/// <summary>
		/// 鲜血渴望用的，记录血量来自谁，记录尸体
		/// </summary>
		public BattleHero m_BattleAttacker = null;

		public BattleBuff()
		{
		}

		/// <summary>
		/// value1--value4参数
		/// </summary>
		/// <param name="effect">类型</param>
		public BattleBuff(TELRELIN.GameData._SKILLDATA_.Effect effect, float value1, float value2, float value3, float value4, int iATK, Network.Protocols.GameClient.GameServer.fVector2 vPos, BattleHero battleAttacker = null)
		{
			eEffect = effect;
			switch (eEffect)
			{
				// Repel always lasts a fixed 0.3 s; value1–value3 are truncated to ints and stored
				// as three distances, and the hit position becomes the start point.
				case TELRELIN.GameData._SKILLDATA_.Effect.Repel:
					eBuffType = ClearBuffType.DeBuff;
					fContinueTime = 0.3f;
					iRepelDistance.Add((int)value1);
					iRepelDistance.Add((int)value2);
					iRepelDistance.Add((int)value3);
					vFirstPos = vPos;
					break;
				case TELRELIN.GameData._SKILLDATA_.Effect.Poisoning:			// 中毒（t时间内，每秒减少k%血量+固定值/总时间通过AI去平均）
					eBuffType = ClearBuffType.DeBuff;
					fContinueTime = value1;							// 状态持续时间
					// Convert.ToInt32 rounds to nearest with ties to even, unlike the (int) casts
					// elsewhere, which truncate: value3 0.1, iATK 500 and value2 20 give 70, and a
					// result of 70.5 would give 70 while 71.5 gives 72.
					iEffectTotal = Convert.ToInt32(value3 * iATK + value2);	// 中毒伤害值
					break;
				case TELRELIN.GameData._SKILLDATA_.Effect.Freeze:             // 冰冻效果 1、2是冰冻时间、影响颜色(无参数)
					eBuffType = ClearBuffType.DeBuff;
					fContinueTime = value1;							// 状态持续时间
					iEffectAdd = (int)value2;                       // 30%----需要
					break;
				case TELRELIN.GameData._SKILLDATA_.Effect.Petrifaction:		// 石化 			1、石化时间、2、石化值 添加破碎度、3、石化血量百分比
					eBuffType = ClearBuffType.DeBuff;
					fContinueTime = value1;							// 状态持续时间
					iEffectAdd = (int)value2;
					fEffectScale = value3;
					break;
                case TELRELIN.GameData._SKILLDATA_.Effect.Dead:
                    eBuffType = ClearBuffType.DeBuff;
                    fContinueTime = value1;
                    break;
                // Dizzy sets no duration, so fContinueTime, fTriggerTime and fTimeLeft stay 0; the
                // three stage times live in fDizzyTime and value4 is the success chance.
                case TELRELIN.GameData._SKILLDATA_.Effect.Dizzy:				// 眩晕
					eBuffType = ClearBuffType.DeBuff;
					fDizzyTime.Add(value1);
					fDizzyTime.Add(value2);
					fDizzyTime.Add(value3);
					fEffectProbability = value4;
					break;
				case TELRELIN.GameData._SKILLDATA_.Effect.Paralysis:			// 麻痹
					eBuffType = ClearBuffType.DeBuff;
					fContinueTime = value1;				// 状态持续时间
					fEffectScale = value2;				// 延长时间比列
					break;
				case TELRELIN.GameData._SKILLDATA_.Effect.DefAddition:        // 强化防御
					// A negative flat amount or a negative scale makes this a debuff. The flat
					// test uses the truncated int, so a value2 of -0.5 becomes 0 and only value3
					// decides.
					if ((int)value2 < 0 || value3 < 0.0f)
						eBuffType = ClearBuffType.DeBuff;
					else
						eBuffType = ClearBuffType.Buff;
					fContinueTime = value1;
					iEffectAdd = (int)value2;
					fEffectScale = value3;						// 属性增幅比例
					break;
				case TELRELIN.GameData._SKILLDATA_.Effect.AtkAddition:        // ATK 强化
					if ((int)value2 < 0 || value3 < 0.0f)
						eBuffType = ClearBuffType.DeBuff;
					else
						eBuffType = ClearBuffType.Buff;
					fContinueTime = value1;
					iEffectAdd = (int)value2;
					fEffectScale =  value3;
					break;
				case TELRELIN.GameData._SKILLDATA_.Effect.Silence:			// 沉默
					eBuffType = ClearBuffType.DeBuff;
					fContinueTime = value1;
					break;
                case TELRELIN.GameData._SKILLDATA_.Effect.LessenHurt:			// 减伤
                    eBuffType = ClearBuffType.Buff;
					fContinueTime = value1;
					iEffectAdd = (int)value2;
					// Stored as the fraction of damage that remains: a value3 of 0.3 gives 0.7.
					fEffectScale = (1.0f - value3);
                    break;
				case TELRELIN.GameData._SKILLDATA_.Effect.CritAddition:       // 强化暴击
					eBuffType = ClearBuffType.Buff;
					fContinueTime = value1;
					fEffectScale = value2;						// 暴击系数
					fEffectProbability = value3;                // 触发概率
					break;
				case TELRELIN.GameData._SKILLDATA_.Effect.AddHP:				// 加血
					// Instant heal: no duration is set and the kind is None, neither buff nor
					// debuff.
					eBuffType = ClearBuffType.None;
					iEffectAdd = (int)value1;
					fEffectScale = value2;
					break;
				case TELRELIN.GameData._SKILLDATA_.Effect.AddHPContinue:		// 持续回血
					eBuffType = ClearBuffType.Buff;
					fContinueTime = value1;
					iEffectAdd = (int)value2;
					fEffectScale = value3;
					break;
				case TELRELIN.GameData._SKILLDATA_.Effect.Vampire:			// 鲜血渴望
					eBuffType = ClearBuffType.Buff;
					fContinueTime = value1;
					iEffectAdd = (int)value2;
					fEffectScale = value3;
					// Only Vampire records the attacker passed in; every other effect leaves
					// m_BattleAttacker null.
					m_BattleAttacker = battleAttacker;
					break;
                case TELRELIN.GameData._SKILLDATA_.Effect.ClearBuff:			//清除异常状态
                    // The sign of value1 picks what gets cleared: negative means debuffs, positive
                    // means buffs, and zero means all. Only eClearBuffType is set; eBuffType stays
                    // None and the duration stays 0.
                    if (value1 < 0.0f)
                        eClearBuffType = ClearBuffType.DeBuff;
                    else if (value1 > 0.0f)
                        eClearBuffType = ClearBuffType.Buff;
                    else
                        eClearBuffType = ClearBuffType.All;
                    break;
				case TELRELIN.GameData._SKILLDATA_.Effect.Fear:				// 恐惧
					eBuffType = ClearBuffType.DeBuff;
					fContinueTime = value1;
					// value2 is a percentage: 50 becomes 0.5.
					fEffectScale = value2 / 100.0f;
					break;
				case TELRELIN.GameData._SKILLDATA_.Effect.Invincible:         // 无敌
					eBuffType = ClearBuffType.Buff;
					fContinueTime = value1;
					break;
                case TELRELIN.GameData._SKILLDATA_.Effect.PhysicalResist:     // 物理免疫
                    eBuffType = ClearBuffType.Buff;
					fContinueTime = value1;
					break;
                case TELRELIN.GameData._SKILLDATA_.Effect.MagicResist:        // 魔法免疫
                    eBuffType = ClearBuffType.Buff;
					fContinueTime = value1;
					break;
                case TELRELIN.GameData._SKILLDATA_.Effect.Revive:             // 再生
                    eBuffType = ClearBuffType.None;
					// Revive keeps its amount in iEffectTotal, not iEffectAdd.
					iEffectTotal = (int)value1;
					break;
                case TELRELIN.GameData._SKILLDATA_.Effect.CallBattleUnit:     // 召唤玩法
                    eBuffType = ClearBuffType.None;
					// All three summon parameters are truncated to ints.
					iEffectAdd = (int)value1;
					iFirstPosID = (int)value2;
					iEffectTotal = (int)value3;					// 召唤物最大存在数量
                    break;
                case TELRELIN.GameData._SKILLDATA_.Effect.ChangeFaction:      // 阵营倒转
                    eBuffType = ClearBuffType.DeBuff;
                    fContinueTime = value1;
					break;
                case TELRELIN.GameData._SKILLDATA_.Effect.ReviveInvincible:   // 复活无敌
                    eBuffType = ClearBuffType.Buff;
					fContinueTime = value1;
					break;
                case TELRELIN.GameData._SKILLDATA_.Effect.MobSpecialAtkAddition:

                    if ((int)value2 < 0 || value3 < 0.0f)
                        eBuffType = ClearBuffType.DeBuff;
                    else
                        eBuffType = ClearBuffType.Buff;
					fContinueTime = value1;
					iEffectAdd = (int)value2;
					fEffectScale = value3;						// 属性增幅比例
					break;
				case TELRELIN.GameData._SKILLDATA_.Effect.Shield:
					eBuffType = ClearBuffType.None;
					// Shield stores value1 as an int amount with no duration.
					iEffectAdd = (int)value1;
					break;
				case TELRELIN.GameData._SKILLDATA_.Effect.AttackSpeed:
					eBuffType = ClearBuffType.Buff;
					fContinueTime = value1;
					fEffectScale = value2;
					break;
				case TELRELIN.GameData._SKILLDATA_.Effect.DisableHeroSkill:		// 战斗中禁用英雄主动技能
					eBuffType = ClearBuffType.Buff;
					fContinueTime = value1;
					break;
			}
			// Both timers start at the duration, so effects without one (AddHP, Shield, Revive,
			// CallBattleUnit, ClearBuff, Dizzy) start at 0.
			fTriggerTime = fContinueTime;
			fTimeLeft = fContinueTime;
		}

		/// <summary>
		/// Builds a new status from this one, passing vFirstPos through its own Clone and sharing
		/// the same m_BattleAttacker reference.
		/// </summary>
		public BattleBuff Clone()
		{
			BattleBuff newBattleBuff = new BattleBuff();
			newBattleBuff.eEffect = eEffect;
			newBattleBuff.eBuffType = eBuffType;
			newBattleBuff.fContinueTime = fContinueTime;
			newBattleBuff.iEffectAdd = iEffectAdd;
			newBattleBuff.fEffectScale = fEffectScale;
			newBattleBuff.fEffectProbability = fEffectProbability;
			newBattleBuff.eClearBuffType = eClearBuffType;
			newBattleBuff.iEffectTotal = iEffectTotal;
			newBattleBuff.fTriggerTime = fTriggerTime;
			newBattleBuff.fTimeLeft = fTimeLeft;
			newBattleBuff.vFirstPos = vFirstPos.Clone();
			newBattleBuff.moveX = moveX;
			newBattleBuff.moveY = moveY;
			newBattleBuff.m_BattleAttacker = m_BattleAttacker;
			return newBattleBuff;
		}
	}
}
