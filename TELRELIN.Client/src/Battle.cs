/*
 * Drives a battle object's per-frame work through a shared state manager and turns a skill's
 * effect table into effect components. CreateEffect looks up the skill and walks the effect
 * entries of its skill group. It adds one component per entry, or one per target, to a game object
 * and tags each component with the entry it came from. Particle entries get ascending IDs so that
 * later modifier entries can find the particles just created and attach to them. The nested
 * UnitData builds a hero or monster, keeps HP and energy clamped and applies shields before
 * damage; SkillData resolves a skill ID and scales its hit times to the unit's attack speed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System.Linq;
using System.Xml.Serialization;

public class Battle : MonoBehaviour
{
	//State
	protected UnitState currentState;

	/// <summary>
	/// Receives the Update, FixedUpdate and LateUpdate calls below; a subclass that overrides those
	/// methods must call the base method or forward the call itself to keep the state manager
	/// ticking.
	/// </summary>
	public StateManager _stateManager = new StateManager();

	//Method

	virtual public void Awake()
	{
		
	}
	
	// Update is called once per frame
	virtual public void Update()
	{
		_stateManager.OnUpdate();
	}

	/// <summary>
	/// Unity calls this on the physics step, so the state manager's fixed update runs at the
	/// physics rate rather than once per frame.
	/// </summary>
	virtual public void FixedUpdate()
	{
		_stateManager.OnFixedUpdate();
	}

	/// <summary>
	/// LateUpdate runs after all Update calls of the frame, so OnLateUpdate sees whatever OnUpdate
	/// changed in the same frame.
	/// </summary>
	virtual public void LateUpdate()
	{
		_stateManager.OnLateUpdate();
	}

	/// <summary>
	/// Builds the effect components for one skill and returns them. type 0 reads the attacker part
	/// of the skill group's entries, up to the first Hit entry. type 1 reads the defender part,
	/// after that entry. type 2 reads only CreateFlyObjectParticle entries and adds them to flyObj.
	/// Any other type, or an unknown skillID, returns an empty list. A nonzero flyIndex keeps only
	/// entries whose nIndex equals it.
	/// </summary>
	public List<Effect> CreateEffect(byte type, BattleUnit attacker, BattleUnit targetUnit, FlyObj flyObj, uint skillID, bool isCrit = false, int flyIndex = 0, float effectTimeScale = 1f, bool isNormal = false)
	{
		// Once the battle has ended all effects, nothing is created.
		if (BattleMain._instance != null && BattleMain._instance.m_IsEndAllEffect)
			return new List<Effect>();

		Effect effect = null;
		// Particle IDs start from this time value and go up by one per particle-creating entry.
		// All effects of one creating entry share its ID, and effectID minus one names the latest
		// creating entry. A modifier entry seen before any creating entry looks for BigTime() - 1
		// and finds nothing.
		long effectID = TELRELIN.Utility.BigTime();
		List<Effect> effectList = new List<Effect>();
		// Index of the first effect in effectList that has not yet been given its source entry;
		// the loop after each handled entry moves it past everything that entry added.
		int initIndex = 0;
		// Latest end time among the particle entries, in milliseconds as returned by
		// GetEffectEndTime; it stays 0 if there are none.
		int maxEndTime = 0;

		TELRELIN.GameData._SKILLDATA_ skill = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._SKILLDATA_>.GetData(skillID);
		if (skill == null)
			return effectList;
		uint skillGroup = skill.uSkillGroup;

		if (type == 0)
		{
			if (attacker == null)
				return new List<Effect>();

			GameObject attackerObj = attacker.gameObject;
			bool reachDefenderPart = false;
			foreach (TELRELIN.GameData._EFFECTDATA_ effectData in TELRELIN.GameData._EFFECTDATA_.Range(skillGroup))
			{
				// DEFENDER_START marks the end of the attacker part. The flag is set inside the
				// switch, so the loop stops on the entry after it. The flyIndex filter lets that
				// entry through whatever its nIndex.
				if (reachDefenderPart)
					break;
				if (flyIndex != 0 && effectData.nIndex != flyIndex && effectData.cType != TELRELIN.GameData._EFFECTDATA_.Type.Hit)
					continue;

				switch (effectData.cType)
				{
					case TELRELIN.GameData._EFFECTDATA_.Type.AttackerJumpAttack:
						effectList.Add(attackerObj.AddComponent<EffectJumpAttack>());
						break;
					case TELRELIN.GameData._EFFECTDATA_.Type.AttackerAttack:
						effectList.Add(attackerObj.AddComponent<EffectAttack>());
						// Later attacker-action entries in the same group overwrite effectAction,
						// so the unit keeps the pParam of the last one.
						attacker.effectAction = effectData.pParam;
						break;
					case TELRELIN.GameData._EFFECTDATA_.Type.AttackerCast:
						effectList.Add(attackerObj.AddComponent<EffectCast>());
						attacker.effectAction = effectData.pParam;
						break;
					case TELRELIN.GameData._EFFECTDATA_.Type.CreateAttackerParticle:
						// Particle-creating case: one component is tagged with the current ID, the
						// ID is advanced, and the entry's end time, with its duration scaled,
						// feeds maxEndTime.
						effect = attackerObj.AddComponent<EffectAttackerParticle>();
						effect._effectID = effectID;
						effectList.Add(effect);
						maxEndTime = Mathf.Max(maxEndTime, GetEffectEndTime(effectData, effectTimeScale, true));
						effectID++;
						break;
					case TELRELIN.GameData._EFFECTDATA_.Type.CreateAttackerParticle1:
						effect = attackerObj.AddComponent<EffectAttackerParticle1>();
						effect._effectID = effectID;
						effectList.Add(effect);
						maxEndTime = Mathf.Max(maxEndTime, GetEffectEndTime(effectData, effectTimeScale, true));
						effectID++;
						break;
					case TELRELIN.GameData._EFFECTDATA_.Type.CreateWorldParticle:
						effect = attackerObj.AddComponent<EffectWorldParticle>();
						effect._effectID = effectID;
						effectList.Add(effect);
						maxEndTime = Mathf.Max(maxEndTime, GetEffectEndTime(effectData, effectTimeScale, true));
						effectID++;
						break;
					case TELRELIN.GameData._EFFECTDATA_.Type.CreatePointParticle:
						effect = attackerObj.AddComponent<EffectPointParticle>();
						// Aims at the explicit target when one is given, otherwise at the
						// attacker's current _attackTarget.
						effect._targetUnit = targetUnit != null ? targetUnit : attacker._attackTarget;
						effect._effectID = effectID;
						effectList.Add(effect);
						maxEndTime = Mathf.Max(maxEndTime, GetEffectEndTime(effectData, effectTimeScale, true));
						effectID++;
						break;
					case TELRELIN.GameData._EFFECTDATA_.Type.CreatePointAllTargetParticle:
						effect = attackerObj.AddComponent<EffectPointAllTargetParticle>();
						effect._effectID = effectID;
						effectList.Add(effect);
						maxEndTime = Mathf.Max(maxEndTime, GetEffectEndTime(effectData, effectTimeScale, true));
						effectID++;
						break;
					case TELRELIN.GameData._EFFECTDATA_.Type.CreateThrowParticle:
						// One throw particle per current attack target, all with the same ID, so a
						// following modifier entry attaches to each of them. With no targets, a
						// single particle aims at _attackTarget. For example, three targets give
						// three components and one ID step.
						List<BattleUnit> attackTargets = attacker.GetAttackTarget();
						if (attackTargets.Count > 0)
						{
							for (int i = 0; i < attackTargets.Count; i++)
							{
								effect = attackerObj.AddComponent<EffectThrowParticle>();
								effect._effectID = effectID;
								effect._targetUnit = attackTargets[i];
								effectList.Add(effect);
							}
						}
						else
						{
							effect = attackerObj.AddComponent<EffectThrowParticle>();
							effect._effectID = effectID;
							effect._targetUnit = attacker._attackTarget;
							effectList.Add(effect);
						}
						maxEndTime = Mathf.Max(maxEndTime, GetEffectEndTime(effectData, effectTimeScale, true));
						effectID++;
						break;
					case TELRELIN.GameData._EFFECTDATA_.Type.ParticleMoveDir:
						// Modifier case: FindLastCreated returns every effect from the latest
						// creating entry, and a move component is added on each one's game object,
						// linked back through _createParticle. Modifiers do not advance the ID, so
						// several modifiers stack on the same particles.
						foreach (Effect parent in FindLastCreated(effectList, effectID))
						{
							EffectParticleMoveDir moveDir = parent.gameObject.AddComponent<EffectParticleMoveDir>();
							moveDir._createParticle = parent;
							effectList.Add(moveDir);
						}
						break;
					case TELRELIN.GameData._EFFECTDATA_.Type.ParticleTraceLinear:
						foreach (Effect parent in FindLastCreated(effectList, effectID))
						{
							EffectParticleTraceLinear trace = parent.gameObject.AddComponent<EffectParticleTraceLinear>();
							trace._createParticle = parent;
							// Records which particle this trace follows, so that a later
							// ParticleTracePierce entry can find it.
							trace.m_TargetEffectID = parent._effectID;
							// Target order is the explicit target, then the particle's own unit,
							// then its stored position; _isSet is set in all three cases.
							if (targetUnit != null)
								trace._targetUnit = targetUnit;
							else if (parent._targetUnit != null)
								trace._targetUnit = parent._targetUnit;
							else
								trace._targetPos = parent._targetPos;
							trace._isSet = true;
							effectList.Add(trace);
						}
						break;
					case TELRELIN.GameData._EFFECTDATA_.Type.ParticleTraceAll:
						foreach (Effect parent in FindLastCreated(effectList, effectID))
						{
							EffectParticleTraceLinear trace = parent.gameObject.AddComponent<EffectParticleTraceLinear>();
							// Same as ParticleTraceLinear, but with _bGetAllTarget set and no
							// m_TargetEffectID recorded.
							trace._bGetAllTarget = true;
							trace._createParticle = parent;
							if (targetUnit != null)
								trace._targetUnit = targetUnit;
							else if (parent._targetUnit != null)
								trace._targetUnit = parent._targetUnit;
							else
								trace._targetPos = parent._targetPos;
							trace._isSet = true;
							effectList.Add(trace);
						}
						break;
					case TELRELIN.GameData._EFFECTDATA_.Type.ParticleParabola:
						foreach (Effect parent in FindLastCreated(effectList, effectID))
						{
							EffectParticleParabola parabola = parent.gameObject.AddComponent<EffectParticleParabola>();
							parabola._createParticle = parent;
							effectList.Add(parabola);
						}
						break;
					case TELRELIN.GameData._EFFECTDATA_.Type.ParticleTracePierce:
						foreach (Effect parent in FindLastCreated(effectList, effectID))
						{
							// Adds nothing. It looks up traces already on the particle's object
							// and passes nParam[0] to SetPerice only on those whose
							// m_TargetEffectID matches, so it must come after the
							// ParticleTraceLinear entry it changes.
							EffectParticleTraceLinear[] traces = parent.gameObject.GetComponents<EffectParticleTraceLinear>();
							for (int i = 0; i < traces.Length; i++)
							{
								if (traces[i] != null && traces[i].m_TargetEffectID == parent._effectID)
									traces[i].SetPerice(effectData.nParam[0]);
							}
						}
						break;
					case TELRELIN.GameData._EFFECTDATA_.Type.ParticleRotate:
						foreach (Effect parent in FindLastCreated(effectList, effectID))
						{
							EffectParticleRotate rotate = parent.gameObject.AddComponent<EffectParticleRotate>();
							rotate._createParticle = parent;
							effectList.Add(rotate);
						}
						break;
					case TELRELIN.GameData._EFFECTDATA_.Type.ParticlePause:
						foreach (Effect parent in FindLastCreated(effectList, effectID))
						{
							EffectParticlePause pause = parent.gameObject.AddComponent<EffectParticlePause>();
							pause._createParticle = parent;
							effectList.Add(pause);
						}
						break;
					// Sound and earthquake entries create no particle and do not move the ID, so a
					// modifier after them still attaches to the earlier particle.
					case TELRELIN.GameData._EFFECTDATA_.Type.PlaySound:
						EffectSound sound = attackerObj.AddComponent<EffectSound>();
						sound._isCrit = isCrit;
						effectList.Add(sound);
						break;
					case TELRELIN.GameData._EFFECTDATA_.Type.EarthQuake:
						effectList.Add(attackerObj.AddComponent<EffectEarthQuake>());
						break;
					case TELRELIN.GameData._EFFECTDATA_.Type.Hit:
						reachDefenderPart = true;
						break;
					case TELRELIN.GameData._EFFECTDATA_.Type.AttackerEquipChange:
						effectList.Add(attackerObj.AddComponent<EffectAttackerEquipChange>());
						attacker.effectAction = effectData.pParam;
						break;
					case TELRELIN.GameData._EFFECTDATA_.Type.AttackerEquipHide:
						effectList.Add(attackerObj.AddComponent<EffectAttackerEquipHide>());
						attacker.effectAction = effectData.pParam;
						break;
					case TELRELIN.GameData._EFFECTDATA_.Type.AttackerEquipReset:
						effectList.Add(attackerObj.AddComponent<EffectAttackerEquipReset>());
						attacker.effectAction = effectData.pParam;
						break;
					case TELRELIN.GameData._EFFECTDATA_.Type.AttackerMove:
						effectList.Add(attackerObj.AddComponent<EffectAttackerMove>());
						attacker.effectAction = effectData.pParam;
						break;
					case TELRELIN.GameData._EFFECTDATA_.Type.AttackerBack:
						effectList.Add(attackerObj.AddComponent<EffectAttackerBack>());
						attacker.effectAction = effectData.pParam;
						break;
					default:
						// Unhandled types skip the tagging loop; they add nothing, so initIndex
						// stays where it is.
						continue;
				}

				// Gives every effect added by this entry the entry itself; a throw particle for
				// three targets tags three components with one entry.
				for (; initIndex < effectList.Count; initIndex++)
					effectList[initIndex]._effectData = effectData;
			}

			// In the attacker branch Init runs only after the whole loop, so every component is
			// already tagged. The defender and fly-object branches instead call Init on each
			// entry's effects as soon as they are tagged.
			foreach (Effect created in effectList)
			{
				created.Init();
				created._effectTimeScale = effectTimeScale;
			}

			// maxEndTime is in milliseconds, and one millisecond is 10000 ticks: 2500 ms ends
			// 25,000,000 ticks from now. The unit's end time only moves later, never earlier.
			long endTicks = DateTime.Now.Ticks + maxEndTime * 10000L;
			if (endTicks > attacker._endEffectTime)
				attacker._endEffectTime = endTicks;
		}
		else if (type == 1)
		{
			if (attacker == null)
				return new List<Effect>();

			GameObject attackerObj = attacker.gameObject;
			// False until the first Hit entry; that entry and all entries before it are skipped,
			// so type 1 reads only the defender part.
			bool inDefenderPart = false;
			foreach (TELRELIN.GameData._EFFECTDATA_ effectData in TELRELIN.GameData._EFFECTDATA_.Range(skillGroup))
			{
				if (!inDefenderPart)
				{
					if (effectData.cType == TELRELIN.GameData._EFFECTDATA_.Type.Hit)
						inDefenderPart = true;
					continue;
				}
				// Here the flyIndex filter applies to every defender entry; no Hit entry is let
				// through.
				if (flyIndex != 0 && effectData.nIndex != flyIndex)
					continue;

				switch (effectData.cType)
				{
					case TELRELIN.GameData._EFFECTDATA_.Type.DefenderScale:
						effectList.Add(attackerObj.AddComponent<EffectDefenderScale>());
						break;
					case TELRELIN.GameData._EFFECTDATA_.Type.CreateDefenderParticle:
						// Defender particles aim at targetUnit, and their end times use the
						// unscaled duration because scaleDuration is false.
						effect = attackerObj.AddComponent<EffectDefenderParticle>();
						effect._effectID = effectID;
						effect._targetUnit = targetUnit;
						effectList.Add(effect);
						maxEndTime = Mathf.Max(maxEndTime, GetEffectEndTime(effectData, effectTimeScale, false));
						effectID++;
						break;
					case TELRELIN.GameData._EFFECTDATA_.Type.CreateWorldParticle:
						effect = attackerObj.AddComponent<EffectWorldParticle>();
						effect._targetUnit = targetUnit;
						effect._effectID = effectID;
						effectList.Add(effect);
						maxEndTime = Mathf.Max(maxEndTime, GetEffectEndTime(effectData, effectTimeScale, false));
						effectID++;
						break;
					case TELRELIN.GameData._EFFECTDATA_.Type.ParticleMoveDir:
						foreach (Effect parent in FindLastCreated(effectList, effectID))
						{
							EffectParticleMoveDir moveDir = parent.gameObject.AddComponent<EffectParticleMoveDir>();
							moveDir._createParticle = parent;
							effectList.Add(moveDir);
						}
						break;
					case TELRELIN.GameData._EFFECTDATA_.Type.ParticleTraceLinear:
						foreach (Effect parent in FindLastCreated(effectList, effectID))
						{
							EffectParticleTraceLinear trace = parent.gameObject.AddComponent<EffectParticleTraceLinear>();
							trace._createParticle = parent;
							// Unlike the attacker branch, there is no explicit target to prefer,
							// and _isSet is set only when the trace falls back to the particle's
							// position.
							if (parent._targetUnit != null)
							{
								trace._targetUnit = parent._targetUnit;
							}
							else
							{
								trace._targetPos = parent._targetPos;
								trace._isSet = true;
							}
							effectList.Add(trace);
						}
						break;
					case TELRELIN.GameData._EFFECTDATA_.Type.ParticleParabola:
						foreach (Effect parent in FindLastCreated(effectList, effectID))
						{
							EffectParticleParabola parabola = parent.gameObject.AddComponent<EffectParticleParabola>();
							parabola._createParticle = parent;
							effectList.Add(parabola);
						}
						break;
					case TELRELIN.GameData._EFFECTDATA_.Type.ParticleRotate:
						foreach (Effect parent in FindLastCreated(effectList, effectID))
						{
							EffectParticleRotate rotate = parent.gameObject.AddComponent<EffectParticleRotate>();
							rotate._createParticle = parent;
							effectList.Add(rotate);
						}
						break;
					case TELRELIN.GameData._EFFECTDATA_.Type.ParticlePause:
						foreach (Effect parent in FindLastCreated(effectList, effectID))
						{
							EffectParticlePause pause = parent.gameObject.AddComponent<EffectParticlePause>();
							pause._createParticle = parent;
							effectList.Add(pause);
						}
						break;
					case TELRELIN.GameData._EFFECTDATA_.Type.PlaySound:
						EffectSound sound = attackerObj.AddComponent<EffectSound>();
						sound._isCrit = isCrit;
						effectList.Add(sound);
						break;
					case TELRELIN.GameData._EFFECTDATA_.Type.EarthQuake:
						effectList.Add(attackerObj.AddComponent<EffectEarthQuake>());
						break;
					default:
						continue;
				}

				// Each entry's effects are tagged and initialised right away, so a component is
				// set up before later entries are read.
				for (; initIndex < effectList.Count; initIndex++)
				{
					effectList[initIndex]._effectData = effectData;
					effectList[initIndex].Init();
					effectList[initIndex]._effectTimeScale = effectTimeScale;
				}
			}

			long endTicks = DateTime.Now.Ticks + maxEndTime * 10000L;
			if (endTicks > attacker._endEffectTime)
				attacker._endEffectTime = endTicks;
		}
		else if (type == 2)
		{
			// Only fly-object entries are used here; attacker is not read, and no end time is
			// recorded on any unit.
			foreach (TELRELIN.GameData._EFFECTDATA_ effectData in TELRELIN.GameData._EFFECTDATA_.Range(skillGroup))
			{
				if (flyIndex != 0 && effectData.nIndex != flyIndex)
					continue;
				if (effectData.cType != TELRELIN.GameData._EFFECTDATA_.Type.CreateFlyObjectParticle)
					continue;

				// Each matching entry adds one particle to flyObj and overwrites flyObj's two
				// delays, so the values of the last matching entry remain.
				effect = flyObj.gameObject.AddComponent<EffectFlyObjectParticle>();
				// nParam values are in 1/10000 s. removeDelay is in seconds; destroyPrevEffDelay
				// is in milliseconds: for example, 15000 becomes 1500.
				flyObj.removeDelay = effectData.nParam[4] / 10000f;
				flyObj.destroyPrevEffDelay = effectData.nParam[5] / 10;
				effect._effectID = effectID;
				effectList.Add(effect);
				effectID++;

				for (; initIndex < effectList.Count; initIndex++)
				{
					effectList[initIndex]._effectData = effectData;
					effectList[initIndex].Init();
					effectList[initIndex]._effectTimeScale = effectTimeScale;
				}
			}
		}

		// Applied after all branches, so the flag is the same on every returned effect.
		foreach (Effect created in effectList)
			created.m_IsNormal = isNormal;

		return effectList;
	}

	/// <summary>
	/// Returns every effect in effectList whose ID is one less than effectID, which is every
	/// component from the most recent particle-creating entry; the result is empty if there was no
	/// such entry yet.
	/// </summary>
	static List<Effect> FindLastCreated(List<Effect> effectList, long effectID)
	{
		return effectList.FindAll(e => e._effectID == effectID - 1L);
	}

	/// <summary>
	/// Returns the end time of one effect entry, in the same unit that CreateEffect later
	/// multiplies by 10000 ticks (one millisecond). Both values are in 1/10000 s, so the sum is
	/// divided by 10. nStartTime is always scaled; nParam[4], the duration, is scaled only when
	/// scaleDuration is true. Example: start 20000, duration 30000, scale 0.5, scaled:
	/// (10000 + 15000) / 10 = 2500. Unscaled: (10000 + 30000) / 10 = 4000.
	/// </summary>
	static int GetEffectEndTime(TELRELIN.GameData._EFFECTDATA_ effectData, float effectTimeScale, bool scaleDuration)
	{
		// The duration is truncated by the cast, while the start time is rounded with RoundToInt;
		// 30001 scaled by 0.5 gives a duration of 15000. The final division by 10 also truncates.
		int duration = scaleDuration ? (int)(effectData.nParam[4] * effectTimeScale) : effectData.nParam[4];
		return (Mathf.RoundToInt(effectData.nStartTime * effectTimeScale) + duration) / 10;
	}

	/// <summary>
	/// A plain pair of integer coordinates; both default to 0.
	/// </summary>
	public class BattlePointData
	{
		public int x;
		public int y;

		public BattlePointData(int x = 0, int y = 0)
		{
			this.x = x;
			this.y = y;
		}
	}

	/// <summary>
	/// Battle stats and visuals for one hero or monster, built either from server hero data or from
	/// monster table data.
	/// </summary>
	public class UnitData
	{
		/// <summary>
		/// Tells HP-change listeners what kind of hit it was, and tells SkillData which skill ID to
		/// resolve.
		/// </summary>
		public enum DamageType
		{
			NULL,
            NORMAL_ATTACK,
            HERO_SKILL,
            HERO_SKILL_2,
            EQUIP_SKILL,
		}

		public TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA _dbHeroData;
		public TELRELIN.GameData._MONSTERDATA_ _monsterData;

        /// <summary>
        /// A hero's equipment slots, indexed by weapon index; a monster keeps the empty array.
        /// </summary>
        public TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA[] _dbEquipData = new TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA[0];
        public TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA _currentDBEquipData = new TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA();
        /// <summary>
        /// Two slots, one per weapon. _normalAttackData reads the slot at _weaponIndex, so
        /// _weaponIndex must be 0 or 1. For a monster only slot 0 is filled.
        /// </summary>
        public SkillData[] normalAttackDataArr = new SkillData[2];
        public SkillData _normalAttackData {
            get {
                return normalAttackDataArr[_weaponIndex];
            }
        }
        /// <summary>
        /// Filled only by the hero constructor; each entry's _weaponIndex matches its slot.
        /// </summary>
        public SkillData[] equipSkillDataArr = new SkillData[2];
        public SkillData _equipSkillData {
            get {
                return equipSkillDataArr[_weaponIndex];
            }
        }
        /// <summary>
        /// Changed only through SwitchWeapon, which also updates _currentDBEquipData.
        /// </summary>
        public int _weaponIndex { get; private set; }
        public SkillData _heroSkillData;
        public SkillData _heroSkillData2;

        public SkeletonAnimation _unitSkeletonAnimation;
        public GameObject _objUnitSkeletonAnimation;
        public uint _unitID;
        public uint _spriteID;
        public string _modelAtlas = string.Empty;
		public string _professionType = string.Empty;
		public string _name = string.Empty;

        private int hpVal;
		public int _hp 
		{
			get{ return hpVal; }
			// Clamped to 0.._maxHp, so _maxHp must be set first. Negative damage heals at most up
			// to _maxHp, and overkill stops at 0.
			set{ hpVal = Mathf.Clamp(value, 0, _maxHp); }
		}
        public int _maxHp;
        private int m_Skill_1_EnergyValue;
        public int m_Skill_1_Energy
        {
            get { return m_Skill_1_EnergyValue; }
            // Clamped to 0..m_Skill_1_MaxEnergy. For a hero that maximum is nEnergyMax1 minus
            // nFeel_Energy; a monster keeps 100.
            set { m_Skill_1_EnergyValue = Mathf.Clamp(value, 0, m_Skill_1_MaxEnergy); }
        }
        public int m_Skill_1_MaxEnergy = 100;
        private int m_Skill_2_EnergyValue;
        public int m_Skill_2_Energy
        {
            get { return m_Skill_2_EnergyValue; }
            set { m_Skill_2_EnergyValue = Mathf.Clamp(value, 0, m_Skill_2_MaxEnergy); }
        }
        public int m_Skill_2_MaxEnergy = 100;
        /// <summary>
        /// Energy bonus from a matching equipment set, read from nBattleENUp; it is 0 when the two
        /// items form no set.
        /// </summary>
        public int m_HasEquipSetEnergyAdd = 0;

        public ushort usTimeRecordBySecond;

        public float _atkSpeedRate = 1f;
        public delegate void HpChangeEventDelegate(int damage, DamageType damageType, bool isCrit = false, bool isCasting = false, byte cPrevailType = 0);
        /// <summary>
        /// Raised by HpDamge with the damage left after the shield.
        /// </summary>
        public event HpChangeEventDelegate HpChangeEvent;
		public int _level;
        private int originmoveSpeed;
		public int _moveSpeed
		{
			// Move speed scaled by the battle time scale and truncated: 150 at TimeScale 1.5 gives
			// 225.
			get{return (int)(originmoveSpeed * BattleMain.TimeScale); }
		}
		public int _modelSize;
		public float _modelScale;
        public float _modelHeight;

        /// <summary>
        /// True only when monster data is present; it chooses between the equipment and monster
        /// paths in SkillData and IncrementHP.
        /// </summary>
        public bool IsMonster {
            get {if(_monsterData != null)
                    return true;
                return false;
            }
        }

        public bool m_IsSpecialMob;

        /// <summary>
        /// Builds a hero from server data. Equipment comes from sendData when it was sent for
        /// another player, and from the local player's stored set otherwise. The array must hold at
        /// least two entries, because slots 0 and 1 are read below.
        /// </summary>
        public UnitData(TELRELIN.Network.Protocols.GameClient.GameServer.BattleSendHero sendData, BattleUnit from = null, Transform trans = null)
		{
			TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA thisDBHero = sendData.aDBHero;

			_dbHeroData = thisDBHero;
			if(sendData.lPlayerName != GData.PlayerParams.m_pName){
				_dbEquipData = sendData.aDBEquips;
            } else {
				_dbEquipData = GData.PlayerParams.GetHeroSetEquip(thisDBHero);
			}

            int index = 0;
            // A stored weapon index for this slot takes priority. Otherwise the last saved index
            // is used, defaulting to 0. Without from there is no slot, so the saved index is used.
            if (from == null || !BattleUnit.dieWeapon.TryGetValue(from.index, out index)) {
                index = PlayerPrefs.GetInt("NowWeaponIndex", 0);
            }
            _currentDBEquipData = _dbEquipData[index];

            // When from is null, no skeleton is created.
            if(from != null) {
                _unitSkeletonAnimation = SetSkeletonAnimation(uint.Parse(thisDBHero.HeroData.pSprite), from, trans);
                _unitSkeletonAnimation.timeScale = BattleMain.TimeScale;
            }        

            _modelAtlas = "Atlas/Atlas_Battle";
            _unitID = _dbHeroData.heroID;
            _spriteID = uint.Parse(thisDBHero.HeroData.pSprite);
            _professionType = _dbHeroData.HeroData.eProfessionType.ToString();
            _name = _dbHeroData.HeroData.pName;

            _level = thisDBHero.level;
            _maxHp = thisDBHero.nHP;
            // Set after _maxHp, so that the clamp does not cut it to 0.
            _hp = _maxHp;
            originmoveSpeed = thisDBHero.HeroData.iMoveSpeed;
            _modelScale = thisDBHero.HeroData.fScale;
            _modelHeight = thisDBHero.HeroData.iPicHight;
            _modelSize = thisDBHero.HeroData.iSize;
            // Both energy maxima are lowered by nFeel_Energy, so 100 - 20 gives 80; the energy
            // setters clamp to these values.
            m_Skill_1_MaxEnergy = thisDBHero.HeroData.nEnergyMax1 - thisDBHero.nFeel_Energy;
            m_Skill_2_MaxEnergy = thisDBHero.HeroData.nEnergyMax2 - thisDBHero.nFeel_Energy;

            // Selects the starting slot before the skills are built.
            SwitchWeapon(index);
            if (IsMonster) {
				TELRELIN.GameData._SKILLDATA_ sklData = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._SKILLDATA_>.GetData(_monsterData.uNormalAttack[0]);
                normalAttackDataArr[0] = new SkillData(this, DamageType.NORMAL_ATTACK, null, null, sklData);
            } else {
                // A hero gets a normal attack and an equipment skill for each slot, and both hero
                // skills built from slot 0's equipment.
                normalAttackDataArr[0] = new SkillData(this, DamageType.NORMAL_ATTACK, _dbHeroData.HeroData, _dbEquipData[0], null);
                normalAttackDataArr[1] = new SkillData(this, DamageType.NORMAL_ATTACK, _dbHeroData.HeroData, _dbEquipData[1], null);
                    equipSkillDataArr[0] = new SkillData(this, DamageType.EQUIP_SKILL, _dbHeroData.HeroData, _dbEquipData[0], null);
                    equipSkillDataArr[0]._weaponIndex = 0;
                    equipSkillDataArr[1] = new SkillData(this, DamageType.EQUIP_SKILL, _dbHeroData.HeroData, _dbEquipData[1], null);
                    equipSkillDataArr[1]._weaponIndex = 1;
                _heroSkillData = new SkillData(this, DamageType.HERO_SKILL, _dbHeroData.HeroData, _dbEquipData[0], null);
                _heroSkillData2 = new SkillData(this, DamageType.HERO_SKILL_2, _dbHeroData.HeroData, _dbEquipData[0], null);
                
            }

            // Checks the equipment IDs and elements of both slots for a set bonus.
            TELRELIN.GameData._EQUIPSETDATA_ setData = TELRELIN.GameData._EQUIPSETDATA_.CheckCanGetEquipSetBuff(_dbEquipData[0].uEquipID, _dbEquipData[1].uEquipID, _dbEquipData[0].cElement, _dbEquipData[1].cElement);
			
            if (setData != null) {
                m_HasEquipSetEnergyAdd = setData.nBattleENUp;
            } else {
                m_HasEquipSetEnergyAdd = 0;
            }
		}

        /// <summary>
        /// Builds a monster from table data. HP and attack values come from the entry at the
        /// current map difficulty, or from index 0 when there is no BattleMain instance.
        /// </summary>
        public UnitData(TELRELIN.GameData._MONSTERDATA_ data, Battle from = null, Transform trans = null) {
            // Fields are reset to their declared defaults before the monster values are applied.
            _dbEquipData = new TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA[0];
            _currentDBEquipData = new TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA();
            normalAttackDataArr = new SkillData[2];
            equipSkillDataArr = new SkillData[2];
            _modelAtlas = string.Empty;
            _professionType = string.Empty;
            _name = string.Empty;
            m_Skill_1_MaxEnergy = 100;
            m_Skill_2_MaxEnergy = 100;
            _atkSpeedRate = 1f;

            _monsterData = data;
            int _mapDifficulty = 0;
            if (BattleMain._instance != null)
                _mapDifficulty = BattleMain._instance._mapDifficulty;

            if(from != null) {
                _unitSkeletonAnimation = SetSkeletonAnimation(uint.Parse(data.pSprite), from, trans);
                _unitSkeletonAnimation.timeScale = BattleMain.TimeScale;
            }            

            _modelAtlas = "Atlas/Atlas_Battle";
            _unitID = data.id;
            _spriteID = uint.Parse(data.pSprite);
            _professionType = data.cAttributesType.ToString();
            _name = data.pName;
            _maxHp = data.iHP[_mapDifficulty];
            // Set after _maxHp, so that the clamp keeps the full value.
            _hp = _maxHp;
            originmoveSpeed = data.iMoveSpeed;
            _modelScale = data.fScale;
            _modelHeight = data.iPicHight;
            _modelSize = data.iSize;

            TELRELIN.GameData._SKILLDATA_ sklData = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._SKILLDATA_>.GetData(_monsterData.uNormalAttack[0]);
            // Only slot 0 is filled; the monster's _weaponIndex stays 0, so _normalAttackData
            // returns this slot.
            normalAttackDataArr[0] = new SkillData(this, DamageType.NORMAL_ATTACK, null, null, sklData);

            // A hero that shares the monster's sprite gives the monster a hero ID and possibly one
            // equipment item; without such a hero, _dbHeroData stays null.
            TELRELIN.GameData._HERODATA_ heroMonstXml = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._HERODATA_>.GetDataList().FirstOrDefault(x=> x.pSprite == data.pSprite);

            if (heroMonstXml != null) {
                TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA dbHeroData = new TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA();
                dbHeroData.heroID = heroMonstXml.id;
                _dbHeroData = dbHeroData;

                TELRELIN.GameData._EQUIPDATA_ equipData = null;
                // The monster's own equipment ID is tried first, then the first item exclusive to
                // the matched hero.
                equipData = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._EQUIPDATA_>.GetData(data.uMobHeroEquip);
                if (equipData == null) {
                    equipData = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._EQUIPDATA_>.GetDataList().FirstOrDefault(x => x.uExclusiveHero == heroMonstXml.id);
                }
                if (equipData != null) {
                    // Rank 0 means the item's initial rank, and the result is capped at the item's
                    // maximum. Rank 0 with initial rank 1 gives 1; rank 9 with maximum 5 gives 5.
                    byte rank = data.cMobHeroEquipRank == 0 ? equipData.cInitRank : data.cMobHeroEquipRank;
                    rank = rank > equipData.cMaxRank ? equipData.cMaxRank : rank;
                    TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA dbEquipData = new TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA();
                    dbEquipData.uEquipID = equipData.id;
                    dbEquipData.cRank = rank;
                    // Only _currentDBEquipData is set; _dbEquipData stays empty.
                    _currentDBEquipData = dbEquipData;
                }
            }
        }
        
        /// <summary>
        /// weaponIndex must be a valid index of _dbEquipData; for a monster the array is empty, so
        /// any index is out of range.
        /// </summary>
        public void SwitchWeapon(int weaponIndex) {
            _weaponIndex = weaponIndex;
            _currentDBEquipData = _dbEquipData[weaponIndex];
        }
        
        /// <summary>
        /// Checks and updates the given unit's HP, drag state, shield, render and m_StopNormalHit,
        /// then lowers this data's HP.
        /// </summary>
        public void HpDamge(BattleUnit unit, int damage,DamageType damageType, bool isCrit = false, bool isCasting = false, byte cPrevailType = 0)
		{
            // A dead unit takes no further damage and raises no event.
            if (unit._unitData._hp <= 0)
            {
                return;
            }

            // A unit being dragged through the air takes no damage, but the event still fires with
            // 0.
            if (unit._battleHero.m_OnDragFlying)
            {
                damage = 0;
            }

            // The shield absorbs first. Shield 30 against damage 50 leaves damage 20 and shield 0.
            // Shield 50 against damage 30 leaves shield 20 and damage 0. Once the shield reaches
            // 0, its effect is removed.
            if (unit.m_ShieldNum > 0 && damage > 0)
            {
                if (unit.m_ShieldNum < damage)
                {
                    damage -= unit.m_ShieldNum;
                    unit.m_ShieldNum = 0;
                }
                else
                {
                    unit.m_ShieldNum -= damage;
                    damage = 0;
                }

                if (unit.m_ShieldNum <= 0)
                    BattleMain._instance.DelShieldEffect(unit);
            }

            _hp -= damage;

            HpChangeEvent.Invoke(damage, damageType, isCrit, isCasting, cPrevailType);

            // When the render reports that this hit does interrupt the attack, the unit's normal
            // hit is stopped.
            if (!unit._unitRender.NotInterruptAtk(damageType, damage, isCasting))
            {
                unit.m_StopNormalHit = true;
            }
        }

        /// <summary>
        /// Heal amount for a skill. A hero uses its cure ability plus the current equipment's magic
        /// book cure ability; a monster uses its attack at the map difficulty times a table nerf
        /// value. A base of 200 with fAttackScale 1.5 and iAttackAdd 50 gives 300 + 50 = 350; the
        /// product is truncated before the add.
        /// </summary>
        public int IncrementHP(TELRELIN.GameData._SKILLDATA_ skill){  		
			
			if(!IsMonster){
                float val = _dbHeroData.GetSageCureAbility() + _currentDBEquipData.GetMagicBookCureAbility();
				return (int)(val*skill.fAttackScale) + skill.iAttackAdd;
			}else{
				int difficulty = 0;
				if(BattleMain._instance != null){
					difficulty = BattleMain._instance._mapDifficulty;
				}
                float val = (_monsterData.iAtk[difficulty] * TELRELIN.GameData._GAMEVAL_.GetSageCureAbilityNerfValue());
                return (int)(val*skill.fAttackScale) + skill.iAttackAdd;
			}
	    }

        /// <summary>
        /// Loads the animation prefab from a path built from the sprite ID and creates the instance
        /// once; later calls reuse it and only redo the transform, layer and render queue setup.
        /// </summary>
        SkeletonAnimation SetSkeletonAnimation(uint spriteID, Battle from, Transform trans) {
            string modelName = "Data/MERC/ani/" + spriteID + "/ani";
            if (_objUnitSkeletonAnimation == null) {
                _objUnitSkeletonAnimation = GameObject.Instantiate(GData.dataLoadManager.LoadObject(modelName));
            }
            GameMainObject.InitTransform(trans, _objUnitSkeletonAnimation.transform, Vector3.one);
            // Uses the layer of the battle object's game object.
            _objUnitSkeletonAnimation.layer = from.gameObject.layer;
            RenderQueueController.AddRenderQueueController(_objUnitSkeletonAnimation);
            return _objUnitSkeletonAnimation.GetComponent<SkeletonAnimation>();
        }

        /// <summary>
        /// Adds a flat speed, then a percentage of the new total: 100 + 20 gives 120, and preSpeed
        /// 10 then adds round(12) for 132. Math.Round rounds halves to even, so 12.5 adds 12.
        /// </summary>
        public void ContinuousWinAddHero(int speed, float preSpeed) {
            originmoveSpeed += speed;
            originmoveSpeed += (int)Math.Round(originmoveSpeed * (preSpeed / 100.0f));
        }
	}

	/// <summary>
	/// Per-skill values for one unit, taken from the skill table and, for normal attacks,
	/// overridden by the unit's equipment or monster stats.
	/// </summary>
	public class SkillData
	{
		public UnitData _unitData;

		public uint _skillID;
		public TELRELIN.GameData._SKILLDATA_ data;
		public string _skillName = string.Empty;
		public string _skillDetail = string.Empty;
		public TELRELIN.GameData._SKILLDATA_.SkillType _skillType;
		public TELRELIN.GameData._SKILLDATA_.EffectRange _effectRange;
        public TELRELIN.GameData._SKILLDATA_.Who _who;

        public int _minAttackDistance;
        public int _maxAttackDistance;
        public int _attackRange;
        public float _attackScale;
        public int _attackAdd;
        public float _attackCD;
        private float originAttackSpeed;
        public bool _canInterrupt;
        public int _arrowSpeed;
        public float _attackSpeed {
            get {
                // Scaled by the unit's attack speed rate and divided by the battle time scale: 1.0
                // at rate 1 and TimeScale 2 gives 0.5.
                return originAttackSpeed * _unitData._atkSpeedRate / BattleMain.TimeScale;
            }
        }
        /// <summary>
        /// Times within one attack at which hits land; the constructor rescales them so that the
        /// last one equals the base attack speed.
        /// </summary>
        public List<float> _attackHitTime = new List<float>();
        public float _attackDisplayTime;
        public TELRELIN.GameData._SKILLDATA_.AttackType _attackType = TELRELIN.GameData._SKILLDATA_.AttackType.SpecialAttack;
        /// <summary>
        /// Set from -1 to -4 by damage type only when the constructor resolves the skill ID itself;
        /// when skillData is passed in, it keeps 0.
        /// </summary>
        public int _skillIndex;

        /// <summary>
        /// Stays -1 unless UnitData assigns a slot; only equipment skills are given 0 or 1.
        /// </summary>
        public int _weaponIndex = -1;

        public TELRELIN.GameData._SKILLDATA_.Effect _buff_1;
        public float _value_1;
        public float _value_2;
        public float _value_3;
        public float _value_4;

        public TELRELIN.GameData._SKILLDATA_.Effect _buff_2;
        public float _value_5;
        public float _value_6;
        public float _value_7;
        public float _value_8;


        /// <summary>
        /// Resolves the skill from skillData when it is given and from damageType otherwise, then
        /// copies its values. A hero needs dbEquipData, and a hero's normal attack also needs
        /// heroData.
        /// </summary>
        public SkillData(UnitData unitdata, UnitData.DamageType damageType, TELRELIN.GameData._HERODATA_ heroData, TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA dbEquipData, TELRELIN.GameData._SKILLDATA_ skillData = null)
        {
            
            _unitData = unitdata;
            bool isMonster = _unitData.IsMonster;

			TELRELIN.GameData._MONSTERDATA_ monsterData  = _unitData._monsterData;
			TELRELIN.GameData._EQUIPDATA_ _equipData = dbEquipData == null ? null : dbEquipData.EquipData;

            int _mapDifficulty = 0;
            if (BattleMain._instance != null)
                _mapDifficulty = BattleMain._instance._mapDifficulty;

            if (skillData != null) {
                _skillID = skillData.id;
            } else {
                switch (damageType) {
                    case UnitData.DamageType.NORMAL_ATTACK:
                        // A monster's normal attack reads uNormalAttack at the difficulty index; a
                        // hero's uses the equipment's normal attack.
                        _skillID = (isMonster) ? monsterData.uNormalAttack[_mapDifficulty] : _equipData.uNormalAttack;
                        _skillIndex = -1;
                        break;
                    case UnitData.DamageType.HERO_SKILL:
                        // Hero skill IDs are consecutive by level: base 5000 at level 3 gives
                        // 5002.
                        _skillID = heroData.uHeroSkill + (uint)_unitData._dbHeroData.bSkill_1_Level - 1;
                        _skillIndex = -2;
                        break;
                    case UnitData.DamageType.HERO_SKILL_2:
                        _skillID = heroData.uHeroSkill2 + (uint)_unitData._dbHeroData.bSkill_2_Level - 1;
                        _skillIndex = -3;
                        break;
                    case UnitData.DamageType.EQUIP_SKILL:
                        _skillID = _equipData.uEquipSkill;
                        _skillIndex = -4;
                        break;
                }
                skillData = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._SKILLDATA_>.GetData(_skillID);
            }
            
            data = skillData;
            _skillName = skillData.pName;
            _skillDetail = skillData.pDetail;
            _skillType = skillData.eSkillType;
            _effectRange = skillData.eRange;

            _attackScale = skillData.fAttackScale;
            _attackAdd = skillData.iAttackAdd;
            // A monster's attack speed is stored as text per difficulty and parsed here.
            originAttackSpeed = isMonster ? float.Parse(monsterData.fAttackSpeed[_mapDifficulty]) : _equipData.fAttackSpeed;
            _arrowSpeed = skillData.iArrowSpeed;
            _attackType = skillData.eAttackType;
            _who = skillData.eWho;

            _minAttackDistance = skillData.iMinAttackDistance;
            _maxAttackDistance = skillData.iAttackDistance;
            _attackRange = skillData.iAttackRange;
            _attackCD = skillData.fAttackCD;
            // Without hit times, the display time serves as the single hit.
            if (skillData.fAttackHitTime.Length > 0)
            {
                _attackHitTime.AddRange(skillData.fAttackHitTime.ToList());
            }
            else
            {
                _attackHitTime.Add(skillData.fAttackDisplayTime);
            }

            _attackDisplayTime = skillData.fAttackDisplayTime;
            _canInterrupt = skillData.cCanInterrupt;

            switch(damageType) {

                case UnitData.DamageType.NORMAL_ATTACK:
                    // Normal attacks override the table. Damage becomes the monster's attack, or
                    // equipment attack plus element attack. Reach becomes body size plus attack
                    // range, there is no cooldown, the display time becomes the attack speed, and
                    // the attack can always be interrupted.
                    _attackAdd = (isMonster) ? monsterData.iAtk[_mapDifficulty] : (dbEquipData.nAttack + dbEquipData.nElementAtk);
                    _minAttackDistance = (isMonster) ? monsterData.minAttackDis : _equipData.iMinAttackDis;
                    _maxAttackDistance = (isMonster) ? (monsterData.iSize + monsterData.attackRange) : (heroData.iSize + _equipData.iAttackRange);
                    _attackCD = 0f;
                    // Rebuilds the hit times, so for normal attacks the list holds every entry once.
                    _attackHitTime.Clear();
                    if (skillData.fAttackHitTime.Length > 0)
                    {
                        _attackHitTime.AddRange(skillData.fAttackHitTime.ToList());
                    }
                    else
                    {
                        _attackHitTime.Add(skillData.fAttackDisplayTime);
                    }
                    _attackDisplayTime = isMonster ? float.Parse(monsterData.fAttackSpeed[_mapDifficulty]) : _equipData.fAttackSpeed;
                    _canInterrupt = true;
                    break;
            }

            // Stretches the hit times so that the last one lands at the attack speed: times 0.2
            // and 0.5 with speed 1.0 give factor 2, so 0.4 and 1.0.
            float skillHitRate = originAttackSpeed / _attackHitTime.Last();
            for (int i = 0; i < _attackHitTime.Count; i++)
            {
                _attackHitTime[i] = _attackHitTime[i] * skillHitRate;
            }

            // Healing skills have no minimum distance, so they can reach units at distance 0.
            if (_skillType == TELRELIN.GameData._SKILLDATA_.SkillType.AddHP_LessHP || _skillType == TELRELIN.GameData._SKILLDATA_.SkillType.AddHP_Near)
                _minAttackDistance = 0;

            // Two buff slots with four values each, copied unchanged from the table.
            _buff_1 = skillData.eBuff_1;
            _value_1 = skillData.fValue_1;
            _value_2 = skillData.fValue_2;
            _value_3 = skillData.fValue_3;
            _value_4 = skillData.fValue_4;
            _buff_2 = skillData.eBuff_2;
            _value_5 = skillData.fValue_5;
            _value_6 = skillData.fValue_6;
            _value_7 = skillData.fValue_7;
            _value_8 = skillData.fValue_8;
        }


	}

	/// <summary>
	/// Battle-level states; NULL is the default value.
	/// </summary>
	public enum BattleState
	{
		NULL,
		NORMAL_BATTLE,
		CHANGE_WAVE,
		BATTLE_WIN,
		BATTLE_LOSE,
		BOSS_BATTLE_LOSE,
	}

	/// <summary>
	/// Unit states, the type of currentState; NULL is the default value.
	/// </summary>
	public enum UnitState
	{
		NULL,
		IDLE,
		HAVE_TARGET,
		ATTACK,
		USE_SKILL,
		BE_HIT,
		DEATH,
		CAST,
	}
}
