/*
 * Runs one combatant on the battlefield. Init builds its BattleHero stats and UI hooks. StartAI
 * launches ProcessAI, a per-frame loop that picks the queued skill or the normal attack, finds a
 * target, moves tile by tile, and yields to NormalAttack or SkillAttack. Damage, buffs and loot go
 * through BattleHero, UnitData and BattleMain, and each hit, heal, drop and death is appended to
 * the shared BattleMain.authDatas list. Update expires buff icons, stops or restarts the AI on
 * control buffs and ticks monster AI timers. Die and ToDead take the unit out of the shared lists,
 * play a death animation and destroy the object, while player units can also be dragged to a new
 * spot for an energy cost.
 */
using TELRELIN;
using TELRELIN.Battle;
using TELRELIN.CommonFunction;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using Spine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The _stateManager queried and switched below is not declared in this class, so it comes from the
/// Battle base, as do the overridden Awake and Update.
/// </summary>
public class BattleUnit : Battle {
    public Transform m_SDTransform;
    public BattleMain _battleMain;
    public UnitData _unitData;
    public SkillData _skillData;
    /// <summary>
    /// Init logs an error and returns before any hero data is built when the object has no
    /// BattleUnitRender, so most later members would then fail on this null reference.
    /// </summary>
    [System.NonSerialized] public BattleUnitRender _unitRender; // set in Init from the unit's own object
    public int nLocation;
    /// <summary>
    /// Grid point with 1-based x and y; UpdateTileByPos turns it into zero-based tiles with the
    /// axes swapped.
    /// </summary>
    public BattlePointData _pos;
    public BattlePointData _oldpos;
    [System.NonSerialized] public BattleUnit _attackTarget; // chosen by the AI at run time
    public float _distance;
    public float _animationWaitTime;
    /// <summary>
    /// Set by FaceTo to 1 when the point faced lies at or left of this unit's x and -1 when it lies
    /// to the right; AddBuff pushes a repelled target rightwards only when this is -1.
    /// </summary>
    public int _orientation;
    public TELRELIN.Battle.BattleHero _battleHero;
    [HideInInspector]
    public long _endEffectTime;
    internal PlayerUnitIcon icon;
    /// <summary>
    /// Zero-based tile column and row kept in step with the transform by UpdateTileByPos,
    /// TileManager.pos2tile and CalcRepelMove; range checks, retreat logic and target ranking all
    /// compare these.
    /// </summary>
    internal int tileX;
    internal int tileY;
    /// <summary>
    /// Skill queued to replace the normal attack on the next ProcessAI pass. CastSkill and the
    /// order-list lookup in ProcessAI set it, and SkillAttack, RemoveFirstSkillToNext and a null
    /// CastSkill clear it.
    /// </summary>
    protected SkillData nextSkill;
    internal int index;
    /// <summary>
    /// Half of the model picture height times its scale, computed in Init and handed to the
    /// renderer.
    /// </summary>
    internal float halfHeight;
    internal string effectAction;
    public GameObject m_AIDialogue;
    public UISprite m_DialogueSprite;
    public UILabel m_Dialogue;
    private float m_DialogueAlpha;
    /// <summary>
    /// True while the ProcessAI coroutine is alive. StartAI refuses to start a second loop while it
    /// is set, and dragging requires it.
    /// </summary>
    public bool running;
    /// <summary>
    /// Set once by Die, so later Update calls and repeated Die calls return at once.
    /// </summary>
    protected bool dead;
    public bool battlePaused;
    /// <summary>
    /// Holds either a timestamp or a duration. AttackDisplayTime stores the Time.time at which a
    /// non-normal wind-up began, and StopAI turns that into seconds already elapsed so SkillAttack
    /// can resume the rest of the wind-up. Zero means no cast is pending. Any value above zero is
    /// also passed to HpDamge as the victim's mid-cast flag.
    /// </summary>
    public float castIntervalTime;
    public bool isFriend;
    /// <summary>
    /// Whether a Freeze, Silence or Dizzy icon currently holds the AI stopped. Update compares it
    /// with the freshly computed state so StopAI and StartAI run only on a change.
    /// </summary>
    protected bool lockAction;
    /// <summary>
    /// Last unit that struck this one with a normal attack, set through OnAttackTarget. ProcessAI
    /// backs away from it while the avoid-attack buff is active or when it is much shorter-ranged.
    /// </summary>
    internal BattleUnit attacker;
    /// <summary>
    /// Marks a unit pulled into a single-target skill by the splash radius in GetAttackTarget.
    /// SkillAttack scales its damage by fSpreadHurtScale and then clears the flag.
    /// </summary>
    public bool isSpreadUnit;
    private float m_NormalHitTime;
    /// <summary>
    /// Ends a normal-attack hit sequence: NormalAttack waits until a ShowNormal coroutine sets it,
    /// either after the last hit or when the sequence is cut short.
    /// </summary>
    public bool m_StopNormalHit;
    /// <summary>
    /// Number of hits of the current normal attack that have landed. NormalAttack compares it with
    /// the expected hit count to tell a full sequence from an interrupted one.
    /// </summary>
    private int NormalIndex;
    private AudioClip m_SoundWeapon1;
    private AudioClip m_SoundWeapon2;
    private AudioClip m_SoundHeroSkill;
    public GameObject m_ShieldEffect;
    private int _ShieldNum;
    /// <summary>
    /// Count of retreat moves since the last attack. Both retreat branches in ProcessAI stop once
    /// it reaches m_MaxRepeatedMove, the minimum-distance retreat increments it, and every finished
    /// attack resets it to 0.
    /// </summary>
    private int m_RepeatedMoveNum;
    /// <summary>
    /// Handle of the running CalcBuff loop. ProcessAI starts a new loop only when this is null, and
    /// StopAI nulls it after StopAllCoroutines so the next StartAI restarts buff ticking.
    /// </summary>
    private Coroutine m_CalcBuffCoroutine;
    /// <summary>
    /// Seconds between monster AI decisions, copied into the float countdown each time
    /// CheckMonsterAI makes a decision. Update lowers the countdown every frame, and a decision is
    /// made only once it reaches zero or below.
    /// </summary>
    private int m_CheckAITimeInterval;
    private float m_CheckAITimeIntervalCountDown;
    /// <summary>
    /// Remaining wind-up seconds, counted down in 0.1 s steps by AttackDisplayTime.
    /// </summary>
    public float m_AttackDisplayTime;
    public GameObject m_DragObj;
    public GameObject m_MovePicObj;
    public UISprite m_MovePic;
    public TweenAlpha m_ForbidPicTween;
    /// <summary>
    /// True while the drag handle is held; MoveAni keeps tracking the pointer only while it stays
    /// true.
    /// </summary>
    public bool m_bPressState;
    private Transform m_ShadowTrans;
    private Vector3 m_OriginShadowPos;
    /// <summary>
    /// Becomes true in MoveAni once the pointer is more than 50 screen units from the press point.
    /// Releasing the handle moves the unit only when it is true.
    /// </summary>
    public bool validMove;
    /// <summary>
    /// Reassigned by Init, FindTarget and GetAttackTarget. For enemy skills it is BattleMain's own
    /// list, so the distance sort in GetAttackTarget reorders that shared list in place; for ally
    /// skills it is a copy.
    /// </summary>
    public List<BattleUnit> _attackTargetList = new List<BattleUnit>();
    [HideInInspector]
    public List<Effect> _attEffects = new List<Effect>();
    [HideInInspector]
    public List<Effect> _targetsAttEffects = new List<Effect>();
    /// <summary>
    /// Starts as an empty delegate, so SkillAttack can invoke it without a null check.
    /// </summary>
    internal Action<SkillData> OnCastSpell = delegate (SkillData a) { };
    [HideInInspector]
    public Vector3 _effectTargetPos = Vector3.one;
    [HideInInspector]
    public Dictionary<byte, float> m_BuffEffectIDs = new Dictionary<byte, float>();
    /// <summary>
    /// Offset from this unit to its target, captured when a wind-up starts. GetAttackTarget aims
    /// Line skills along it so the hit line matches the hint shown even if the target has moved. It
    /// is reset to zero after each attack.
    /// </summary>
    public Vector3 _AttackVector = Vector3.zero;
    [SerializeField]
    private UILabel m_ShieldNumText;
    private static int m_MaxRepeatedMove = 2;

    /// <summary>
    /// Byte keys for looking up buffs in BattleHero.m_BattleBuffs, checked by the AI, movement and
    /// damage code below.
    /// </summary>
    private const byte BUFF_SPEED = 7;
    private const byte BUFF_DISABLE_SKILL = 10;
    private const byte BUFF_AVOID_ATTACK = 17;
    private const byte BUFF_REVERSE = 19;
    private const byte BUFF_RESIST = 20;
    /// <summary>
    /// State-manager ID that SkillAttack switches to after a cut-in. While it is current, pending
    /// normal hits stop and dragging is refused.
    /// </summary>
    private const int ATTACK_IDLE_STATE_ID = 2;

    /// <summary>
    /// Stamped with Time.realtimeSinceStartup whenever a non-monster unit starts SkillAttack, so it
    /// is unaffected by the slow motion set on the final kill.
    /// </summary>
    public static float prevSpellCastTime = 0f;
    /// <summary>
    /// Static maps keyed by the unit's index that outlive the destroyed object. Die records the
    /// tile and weapon index, and Init restores the weapon for a later unit with the same index.
    /// </summary>
    internal static Dictionary<int, Vector2> diePos = new Dictionary<int, Vector2>();
    internal static Dictionary<int, int> dieWeapon = new Dictionary<int, int>();
    public Dictionary<byte, GameObject> m_BuffEffectObjs = new Dictionary<byte, GameObject>();
    /// <summary>
    /// Setting a positive count shows the shield label with the number formatted in; zero or below
    /// hides the label.
    /// </summary>
    public int m_ShieldNum {
        get {
            return this._ShieldNum;
        }
        set {
            this._ShieldNum = value;
            if (this._ShieldNum > 0) {
                m_ShieldNumText.text = string.Format(_STRINGDATA_.GetString(12003), this._ShieldNum);
                UnityEngineExtension.SetActive(m_ShieldNumText, true);
            }
            else {
                UnityEngineExtension.SetActive(m_ShieldNumText, false);
            }
        }
    }

    /// <summary>
    /// Forwards to the renderer's grid, so it throws if _unitRender was never found.
    /// </summary>
    public UIGrid m_BuffObjGrid {
        get {
            return this._unitRender._buffObjGrid;
        }
    }

    /// <summary>
    /// Only this class can set it; CanMoveByDrag refuses dragging while it is true.
    /// </summary>
    internal bool isBusy { get; private set; }
    [HideInInspector]
    public Dictionary<_SKILLDATA_.Effect, BuffObj> m_BuffObjs = new Dictionary<_SKILLDATA_.Effect, BuffObj>();
    /// <summary>
    /// True after a tile-to-tile move. Before attacking, ProcessAI makes one small diagonal
    /// sidestep and clears the flag, so the sidestep repeats only after the next tile move.
    /// </summary>
    protected bool inCenter = true;
    /// <summary>
    /// Special AI rows of this monster's group. CheckSwapNextMobSpecialAI removes each row once it
    /// fires, so each row triggers at most once.
    /// </summary>
    private List<_AI_SPECIAL_> m_SpecialAIXmls = new List<_AI_SPECIAL_>();
    /// <summary>
    /// Left at DateTime.MaxValue unless SetMobSpecialAI finds rows; TIME triggers measure their
    /// delay from it.
    /// </summary>
    private DateTime m_MobBirthTime = DateTime.MaxValue;
    /// <summary>
    /// TutorialAttack acts only when the incremented value equals 2, so counting up from the
    /// initial 99 never triggers it until the field is set lower.
    /// </summary>
    public int m_TutorialAtkNum = 99;
    /// <summary>
    /// Opponent units whose current skill targets this one. UpdateAttacker adds and removes
    /// entries.
    /// </summary>
    internal HashSet<BattleUnit> attackerSet = new HashSet<BattleUnit>();
    /// <summary>
    /// Handles of the scheduled ShowNormal hit coroutines, kept so DeleteEffect can stop hits that
    /// have not landed yet.
    /// </summary>
    private List<Coroutine> m_NormalAttackHpDamge = new List<Coroutine>();

    public override void Awake() { }

    /// <summary>
    /// Binds the unit to BattleMain, builds its BattleHero from monster or hero data, positions its
    /// UI helpers and loads voice clips. isLeft picks the side: left units attack the monster list
    /// and right units the player list. Returns with nothing set when data or BattleMain is
    /// missing.
    /// </summary>
    public virtual void Init(UnitData data, bool isLeft, bool isBoss = false, int checkAITimeInterval = 0) {
        if (data == null || BattleMain._instance == null) {
            return;
        }
        this._battleMain = BattleMain._instance;
        this._unitData = data;
        this._attackTargetList = isLeft ? this._battleMain._allMonsterUnitList : this._battleMain._allPlayerUnitList;
        this.transform.SetParent(this._battleMain._allUnit);
        this._unitRender = GetComponent<BattleUnitRender>();
        if (this._unitRender == null) {
            Debug.LogError("Plase add BattleUnitRender script!");
            return;
        }
        if (this._unitData.IsMonster) {
            // Monster stats depend on the map difficulty. SetMobSpecialAI loads any special AI
            // rows, and the AI interval is used only for monsters.
            this._battleHero = new BattleHero(this._unitData._monsterData, (byte)this._battleMain._mapDifficulty, isLeft, isBoss);
            this._battleHero.SetBattleMonster();
            this.halfHeight = this._unitData._monsterData.iPicHight * this._unitData._monsterData.fScale / 2;
            this.SetMobSpecialAI();
            this.m_CheckAITimeInterval = checkAITimeInterval;
            // Monsters get no drag handle; heroes get one with DragOnPress wired to its press
            // event.
            this.m_DragObj.SetActive(false);
        }
        else {
            // A hero with an index seen by Die keeps the weapon it died with; otherwise the saved
            // NowWeaponIndex preference is used, or 0 when no preference is saved.
            int myIndex = 0;
            if (!BattleUnit.dieWeapon.TryGetValue(this.index, out myIndex)) {
                myIndex = PlayerPrefs.GetInt("NowWeaponIndex", 0);
            }
            this._battleHero = new BattleHero(this._unitData._dbHeroData, this._unitData._dbEquipData, GData.PlayerParams.m_TechDataS.Values.ToList(), string.Empty, isLeft, myIndex);
            this._battleHero.SetBattleHero();
            this.halfHeight = this._unitData._dbHeroData.HeroData.iPicHight * this._unitData._dbHeroData.HeroData.fScale / 2;
            this.m_DragObj.SetActive(true);
            UIEventListener.Get(this.m_DragObj).onPress = this.DragOnPress;
            // A hero counts as a friend when it is on the left and is owned by a player other than
            // the logged-in one.
            this.isFriend = (this._unitData._dbHeroData != null && this._unitData._dbHeroData.playerID != GData.PlayerParams.m_lLoginID && isLeft);
        }
        this._unitRender.Init(this._unitData, isLeft, this.halfHeight);
        // The move arrow sits at the model's feet, half the scaled model height below the centre.
        // For example, height 200 at scale 0.8 puts it at y -80, and the forbid icon 20 units
        // above that, 45 units to the left.
        this.m_MovePicObj.transform.localPosition = new Vector3(0, -(this._unitData._modelHeight * this._unitData._modelScale) / 2, -30);
        this.m_ForbidPicTween.transform.localPosition = new Vector3(-45, -(this._unitData._modelHeight * this._unitData._modelScale) / 2 + 20, -5);
        // The shadow's parent is moved during the drag hop; its original local position is kept so
        // StopAI and MoveToPosByDrag can put it back.
        this.m_ShadowTrans = this._unitRender._spriteShadow.transform.parent;
        this.m_OriginShadowPos = this.m_ShadowTrans.localPosition;
        // With the default preference value 1, shadows are coloured by side; any other stored
        // value shows the plain shadow.
        this.SetIdentifyTheEnemy(PlayerPrefs.GetInt("IdentifyTheEnemy", 1) == 1);
        // Voice clips for weapon and hero skills are played by SkillAttack; they stay null when no
        // voice row exists for the hero ID.
        _HEROVOICE_ heroVoice = _GAMEDATA_<uint, _HEROVOICE_>.GetData(this._unitData._dbHeroData.heroID);
        if (heroVoice != null) {
            this.m_SoundWeapon1 = GData.dataLoadManager.LoadAudioClip(heroVoice.pWeaponVTalk1);
            this.m_SoundWeapon2 = GData.dataLoadManager.LoadAudioClip(heroVoice.pWeaponVTalk2);
            this.m_SoundHeroSkill = GData.dataLoadManager.LoadAudioClip(heroVoice.pHeroSkillVTalk);
        }
    }

    /// <summary>
    /// Stores the grid point and snaps the transform to its tile through UpdateTileByPos.
    /// </summary>
    public void SetPosition(BattlePointData battlePointData) {
        this._pos = battlePointData;
        this.UpdateTileByPos(battlePointData);
    }

    /// <summary>
    /// Does nothing if the loop is already running. Otherwise it starts ProcessAI and restores the
    /// skeleton speed to the global battle time scale, undoing the zero speed that a control lock
    /// sets.
    /// </summary>
    public void StartAI() {
        if (this.running) {
            return;
        }
        this.running = true;
        StartCoroutine(this.ProcessAI());
        this._unitData._unitSkeletonAnimation.timeScale = 1f * BattleMain.TimeScale;
    }

    /// <summary>
    /// Stops every coroutine started on this component: the AI loop, buff ticking, pending hits and
    /// moves. It snaps the tile to the current transform and ends any drag flight. Coroutines that
    /// were started on the renderer or on BattleMainUI, such as repel moves and ToDead, keep
    /// running.
    /// </summary>
    public void StopAI() {
        StopAllCoroutines();
        this.m_CalcBuffCoroutine = null;
        this.m_ShadowTrans.localPosition = this.m_OriginShadowPos;
        TileManager.pos2tile(this);
        this.running = false;
        this.battlePaused = false;
        this._battleHero.m_OnDragFlying = false;
        // Turns a cast start time into elapsed seconds. For example, a cast begun at Time.time
        // 10.0 and stopped at 11.2 leaves 1.2, which SkillAttack later subtracts from the display
        // time.
        if (this.castIntervalTime > 0) {
            this.castIntervalTime = Time.time - this.castIntervalTime;
        }
        UnityEngineExtension.SetActive(this._unitRender._skillDisplay, false);
        this._unitRender.HideSkillHint(this);
        this.DeleteEffect();
    }

    /// <summary>
    /// Axes are swapped and shifted to zero-based: point x=2, y=3 becomes tileX 2 and tileY 1. The
    /// transform then snaps to that tile's position.
    /// </summary>
    internal void UpdateTileByPos(BattlePointData _pos) {
        this.tileX = _pos.y - 1;
        this.tileY = _pos.x - 1;
        this.SetPosition(TileManager.tile2pos(this.tileX, this.tileY));
    }

    /// <summary>
    /// The cast truncates toward zero, so a position of (2.9, 1.4) gives tile (2, 1).
    /// </summary>
    internal void UpdateTileByPos(Vector2 _pos) {
        this.tileX = (int)_pos.x;
        this.tileY = (int)_pos.y;
        this.SetPosition(TileManager.tile2pos(this.tileX, this.tileY));
    }

    /// <summary>
    /// A null skill clears the queue. While the disable-skill buff is on, a request is ignored and
    /// any skill queued earlier stays in place.
    /// </summary>
    internal void CastSkill(SkillData skill) {
        if (skill == null) {
            this.nextSkill = null;
            return;
        }
        if (this._battleHero.m_BattleBuffs.ContainsKey(BUFF_DISABLE_SKILL)) {
            return;
        }
        this.nextSkill = skill;
    }

    /// <summary>
    /// Only left-side units with an icon take part in the shared skill order list. This removes the
    /// entries that pair this icon with the current _skillData, clears the queued skill and lets
    /// the icon refresh.
    /// </summary>
    public void RemoveFirstSkillToNext() {
        if (!this._battleHero.m_bLeft || this.icon == null) {
            return;
        }
        List<BattleMain.UnitIconSkill> processList = this._battleMain.m_UnitIconSkillOrderList;
        processList.RemoveAll(x => x.m_UnitIcon == this.icon && x.m_IconSkill == this._skillData);
        this.nextSkill = null;
        this.icon.OnSkillOrderListChange();
    }

    /// <summary>
    /// Makes one decision per loop pass, with a frame yield at the top of each pass. Each pass
    /// either retreats, steps a tile toward the target or attacks, and always waits for the started
    /// move or attack to finish before deciding again. The loop ends when the unit is no longer in
    /// _allUnitList, or when no target exists; in that case running is cleared so StartAI can start
    /// it again.
    /// </summary>
    protected virtual IEnumerator ProcessAI() {
        // A right-side unit whose cast was interrupted resumes that cast first, using the elapsed
        // time StopAI left in castIntervalTime.
        if (this.castIntervalTime > 0 &&
            !this._battleHero.m_bLeft) {
            yield return this.SkillAttack();
        }
        this._skillData = this._unitData._normalAttackData;
        while (true) {
            yield return null;
            // Buff ticking restarts lazily, because StopAI kills the previous CalcBuff loop along
            // with everything else.
            if (this.m_CalcBuffCoroutine == null) {
                this.m_CalcBuffCoroutine = StartCoroutine(this.CalcBuff());
            }
            int attackRange = this._unitData._normalAttackData._attackRange;
            // While the avoid-attack buff is active, any recorded attacker makes the unit drop its
            // queued skills and step one tile away on every pass instead of fighting.
            if (this.attacker != null && this._battleHero.m_BattleBuffs.ContainsKey(BUFF_AVOID_ATTACK)) {
                this.RemoveUnitSkillOrderList();
                TileManager.UpdateTileAwayTarget(this, this.attacker.tileX, this.attacker.tileY);
                yield return this.MoveToPos(TileManager.tile2pos(this.tileX, this.tileY));
                continue;
            }
            // Only the head of the shared order list is looked at, so icons cast in the order
            // their skills were queued; a unit whose icon is not first keeps whatever it already
            // had queued.
            if (this._battleMain.m_UnitIconSkillOrderList.Count > 0) {
                BattleMain.UnitIconSkill d = this._battleMain.m_UnitIconSkillOrderList.FirstOrDefault();
                if (d != null && d.m_UnitIcon == this.icon) {
                    this.nextSkill = d.m_IconSkill;
                }
            }
            this._skillData = (this.nextSkill != null) ? this.nextSkill : this._unitData._normalAttackData;
            // Lets long-ranged units back off. With attack range 500, an attacker whose normal
            // range is 350 is under 400 (80 %), so the unit steps away. The attacker is cleared,
            // so each hit causes at most one such retreat.
            if (this.m_RepeatedMoveNum < BattleUnit.m_MaxRepeatedMove &&
                attackRange > 400 &&
                this.attacker != null &&
                this.attacker._unitData._normalAttackData._attackRange < attackRange * 0.8f) {
                TileManager.UpdateTileAwayTarget(this, this.attacker.tileX, this.attacker.tileY);
                this.attacker = null;
                this.inCenter = true;
                yield return this.MoveToPos(TileManager.tile2pos(this.tileX, this.tileY));
            }
            // A unit taken out of _allUnitList, for example by death, ends its loop here even if
            // it was mid-move.
            if (!BattleMain._instance._allUnitList.Contains(this)) {
                yield break;
            }
            if (this._skillData == null) {
                continue;
            }
            BattleUnit tar = null;
            // Enemy skills try the monster special AI target first and fall back to TileManager's
            // choice; self and ally skills use the first unit GetAttackTarget returns.
            if (this._skillData.data.eWho == _SKILLDATA_.Who.Enemy) {
                if (this._unitData.IsMonster &&
                    this._battleMain.m_IsTriggerMobSpecialAI) {
                    tar = this.MobSpecialAIFindTarget();
                }
                if (tar == null) {
                    tar = TileManager.FindTarget(this, true);
                }
            }
            else {
                List<BattleUnit> list = this.GetAttackTarget();
                if (list.Count > 0) {
                    tar = list[0];
                }
                else {
                    tar = TileManager.FindTarget(this, false);
                }
            }
            // With no target the loop stops, and any order-list entry for the current skill is
            // dropped so the next icon in line can act.
            if (tar == null) {
                this.running = false;
                this.RemoveFirstSkillToNext();
                yield break;
            }
            // Special mobs spawned by MakeMob never move and never roll monster AI; they attack
            // whatever target was found from where they stand.
            if (this._unitData.IsMonster &&
                this._unitData.m_IsSpecialMob) {
                this._attackTarget = tar;
                this.FaceTo(this.CheckFaceToPosition(tar));
                yield return this.NormalAttack();
                continue;
            }
            if (this._unitData.IsMonster) {
                this.CheckMonsterAI();
            }
            // A skill with a minimum distance makes the unit step one tile away from a target that
            // is too close. The counter caps this at m_MaxRepeatedMove retreats before the unit
            // attacks anyway.
            if (this.m_RepeatedMoveNum < BattleUnit.m_MaxRepeatedMove &&
                this._skillData._minAttackDistance > 0 &&
                this.DistanceToTarget(tar) < this._skillData._minAttackDistance) {
                TileManager.UpdateTileAwayTarget(this, tar.tileX, tar.tileY);
                this.inCenter = true;
                yield return this.MoveToPos(TileManager.tile2pos(this.tileX, this.tileY));
                this.m_RepeatedMoveNum++;
                continue;
            }
            // Inside range, the unit first fixes an invalid tile if TileManager asks for it, then
            // makes the one-time diagonal sidestep, then faces the target and attacks.
            if (this.InAttakRange(tar, this._skillData)) {
                if (TileManager.UpdateToValidTile(this, tar)) {
                    this.inCenter = true;
                    yield return this.MoveToPos(TileManager.tile2pos(this.tileX, this.tileY));
                    continue;
                }
                if (this.inCenter &&
                    this.tileX != tar.tileX &&
                    this.tileY != tar.tileY) {
                    this.inCenter = false;
                    // The sidestep moves 10 to 30 % of 128 units horizontally and 80 units
                    // vertically toward the target's side. With ratio 0.2 and a target at a higher
                    // tileX and tileY, that is +25.6 in x and -16 in y, because rows grow downward
                    // on screen.
                    int ox = tar.tileX > this.tileX ? 1 : -1;
                    int oy = tar.tileY > this.tileY ? 1 : -1;
                    float ratio = UnityEngine.Random.Range(0.1f, 0.3f);
                    Vector2 pos = new Vector2(this.transform.localPosition.x + (ox * 128 * ratio), this.transform.localPosition.y + (oy * -80 * ratio));
                    yield return this.MoveToPos(pos);
                }
                this._attackTarget = tar;
                if (tar != null) {
                    this.FaceTo(this.CheckFaceToPosition(tar));
                }
                this.TutorialAttack();
                // A reference comparison tells a queued skill from the normal attack. The queue is
                // cleared before SkillAttack starts, so a later pass does not cast the same skill
                // again.
                if (this._skillData == this.nextSkill) {
                    this.nextSkill = null;
                    yield return this.SkillAttack();
                    this.m_RepeatedMoveNum = 0;
                }
                else {
                    yield return this.NormalAttack();
                    this.m_RepeatedMoveNum = 0;
                }
            }
            else {
                // Out of range, the unit moves one tile toward the target and decides again on the
                // next pass.
                TileManager.UpdateTileToTarget(this, tar);
                this.inCenter = true;
                yield return this.MoveToPos(TileManager.tile2pos(this.tileX, this.tileY));
            }
        }
    }

    /// <summary>
    /// Monster decision step, throttled by the countdown that Update lowers. Among AI rows whose
    /// cooldown is over and whose condition holds, it picks one by weight. A SKILL row queues a
    /// random skill from its list, and a BUFF row clears debuffs and redraws the buff icons.
    /// </summary>
    protected void CheckMonsterAI() {
        if (this.m_CheckAITimeIntervalCountDown > 0) {
            return;
        }
        // The countdown is rearmed before the other checks, so a pass with no target or a
        // disabled-skill buff still waits a full interval before the next try.
        this.m_CheckAITimeIntervalCountDown = this.m_CheckAITimeInterval;
        if (this._attackTarget == null) {
            return;
        }
        TELRELIN.Battle.BattleHero heroData = this._battleHero;
        if (heroData.m_BattleBuffs.ContainsKey(BUFF_DISABLE_SKILL)) {
            return;
        }
        TELRELIN.Battle.BattleAI useAI = null;
        List<TELRELIN.Battle.BattleAI> filterAIs = heroData.m_MonsterAIs.FindAll(ai => this.ChackCanUseBattleAI(ai));
        if (filterAIs.Count <= 0) {
            return;
        }
        // The total is raised to at least 1000 so that, when weights sum lower, part of the roll
        // range picks nothing.
        int total = 0;
        foreach (TELRELIN.Battle.BattleAI monsterAI in filterAIs) {
            total += monsterAI.m_AIData.iProb;
        }
        if (total < 1000) {
            total = 1000;
        }
        int randomNum = Utility.GetRandomInt(total);
        // The walk goes from the largest iAIProb down, lowering the threshold by each weight.
        // Example with two rows whose iProb equals their iAIProb, 300 and 200: the total becomes
        // 1000; a roll at or above 700 picks the 300 row, one from 500 to 699 picks the 200 row,
        // and anything lower picks none.
        filterAIs.Sort((x, y) => x.m_AIData.iAIProb.CompareTo(y.m_AIData.iAIProb));
        for (int i = filterAIs.Count - 1; i >= 0; i--) {
            total -= filterAIs[i].m_AIData.iAIProb;
            if (randomNum >= total) {
                useAI = filterAIs[i];
                break;
            }
        }
        if (useAI == null || useAI.m_AIData == null) {
            return;
        }
        // A random entry of uActSkills is built into a hero-type SkillData and queued through
        // CastSkill. The row's cooldown restarts whether or not the skill row is found.
        if (useAI.m_AIData.eActType == _AIDATA_.ActType.SKILL) {
            int randIndex = Utility.GetRandomInt(useAI.m_AIData.uActSkills.Length);
            useAI.fAICD = useAI.m_AIData.fInterval;
            _SKILLDATA_ xmlSkill = _GAMEDATA_<uint, _SKILLDATA_>.GetData(useAI.m_AIData.uActSkills[randIndex]);
            if (xmlSkill != null) {
                this.CastSkill(new SkillData(this._unitData, UnitData.DamageType.HERO_SKILL, null, null, xmlSkill));
            }
        }
        else if (useAI.m_AIData.eActType == _AIDATA_.ActType.BUFF) {
            // Debuffs are cleared in the hero data, every icon is destroyed, and then effects are
            // rebuilt for each remaining buff so the visuals match the buff dictionary.
            heroData.ClearBuff(BattleBuff.ClearBuffType.DeBuff);
            this.ReSetBuff();
            foreach (TELRELIN.Battle.BattleBuff battleBuff in heroData.m_BattleBuffs.Values) {
                this._battleMain.SetBuffEffect(this, battleBuff);
            }
            useAI.fAICD = useAI.m_AIData.fInterval;
        }
    }

    /// <summary>
    /// Says whether a monster AI row may fire: its cooldown must be over and its condition must
    /// hold. Callers must ensure _attackTarget is set, since target HP and buffs are read before
    /// the condition is chosen. Rates and probabilities in the condition parameters are in
    /// thousandths.
    /// </summary>
    private bool ChackCanUseBattleAI(TELRELIN.Battle.BattleAI tarAI) {
        if (tarAI.fAICD > 0) {
            return false;
        }
        TELRELIN.Battle.BattleHero myHeroData = this._battleHero;
        TELRELIN.Battle.BattleHero taHeroData = this._attackTarget._battleHero;
        float myHpRate = (float)this._unitData._hp / (float)myHeroData.m_iMaxHP;
        float taHpRate = (float)this._attackTarget._unitData._hp / (float)taHeroData.m_iMaxHP;
        List<double> colDis = null;
        switch (tarAI.m_AIData.eCondType) {
            case _AIDATA_.CondType.NONE: break;
            case _AIDATA_.CondType.HP:
                // The HP window is open at the bottom and closed at the top. With parameters 0 and
                // 500, a unit at 40 % HP passes, while one at 60 % or exactly 0 fails.
                if (myHpRate <= tarAI.m_AIData.fCondParam1 / 1000f ||
                    myHpRate > tarAI.m_AIData.fCondParam2 / 1000f) {
                    return false;
                }
                break;
            case _AIDATA_.CondType.TARGETHP:
                if (taHpRate <= tarAI.m_AIData.fCondParam1 / 1000f ||
                    taHpRate > tarAI.m_AIData.fCondParam2 / 1000f) {
                    return false;
                }
                break;
            case _AIDATA_.CondType.SELFSTATE:
                // The first parameter is a buff key. When the second parameter is 1, the buff must
                // be absent; for any other value it must be present.
                if (tarAI.m_AIData.fCondParam2 == 1) {
                    if (myHeroData.m_BattleBuffs.ContainsKey((byte)tarAI.m_AIData.fCondParam1)) {
                        return false;
                    }
                }
                else if (!myHeroData.m_BattleBuffs.ContainsKey((byte)tarAI.m_AIData.fCondParam1)) {
                    return false;
                }
                break;
            case _AIDATA_.CondType.TARGETSTATE:
                if (tarAI.m_AIData.fCondParam2 == 1) {
                    if (taHeroData.m_BattleBuffs.ContainsKey((byte)tarAI.m_AIData.fCondParam1)) {
                        return false;
                    }
                }
                else if (!taHeroData.m_BattleBuffs.ContainsKey((byte)tarAI.m_AIData.fCondParam1)) {
                    return false;
                }
                break;
            // Counts opponents within the first parameter's distance, measured between BattleHero
            // positions rather than transforms, and needs at least the second parameter's count.
            case _AIDATA_.CondType.AROUND:
            if (colDis == null) {
                    colDis = new List<double>();
                    List<BattleUnit> justList = null;
                    if (myHeroData.m_bLeft) {
                        justList = this._battleMain._allMonsterUnitList;
                    }
                    else {
                        justList = this._battleMain._allPlayerUnitList;
                    }
                    foreach (BattleUnit unit in justList) {
                        colDis.Add(TELRELIN.Network.Protocols.GameClient.GameServer.fVector2.Distance(myHeroData.m_vPos, unit._battleHero.m_vPos));
                    }
                }
                int total = 0;
                foreach (double dis in colDis) {
                    if (dis <= tarAI.m_AIData.fCondParam1) {
                        total += 1;
                    }
                }
                if (total < tarAI.m_AIData.fCondParam2) {
                    return false;
                }
                break;
            // Passes when any unit on this unit's own side, itself included, is within the first
            // parameter's distance and at or below the second parameter's HP share in thousandths.
            case _AIDATA_.CondType.MEMATTACK:
            List<double> colDis2 = new List<double>();
            List<float> colHp2 = new List<float>();
            List<BattleUnit> justList2 = null;
            if (myHeroData.m_bLeft) {
                justList2 = this._battleMain._allPlayerUnitList;
            }
            else {
                justList2 = this._battleMain._allMonsterUnitList;
            }
            foreach (BattleUnit unit in justList2) {
                colDis2.Add(TELRELIN.Network.Protocols.GameClient.GameServer.fVector2.Distance(myHeroData.m_vPos, unit._battleHero.m_vPos));
                colHp2.Add((float)unit._battleHero.m_iHP / (float)unit._battleHero.m_iMaxHP);
            }
            bool chack = false;
            for (int i = 0; i < colDis2.Count; i++) {
                if (colDis2[i] <= tarAI.m_AIData.fCondParam1 &&
                    colHp2[i] <= tarAI.m_AIData.fCondParam2 / 1000f) {
                    chack = true;
                    break;
                }
            }
            if (!chack) {
                return false;
            }
            break;
            // Passes once this unit has been hit at least the first parameter's number of times.
            case _AIDATA_.CondType.BEATTACKED:
                if (myHeroData.m_iHitCount < tarAI.m_AIData.fCondParam1) {
                    return false;
                }
                break;
        }
        return true;
    }

    /// <summary>
    /// Drains the cast bar 0.1 per step from total down to zero, waiting time / 10 × total seconds
    /// per step. A 2 s display at total 1 takes ten waits of 0.2 s. The tutorial can stop it early,
    /// and then the bar is not hidden here.
    /// </summary>
    public IEnumerator ShowSkillDisplay(float time, float total = 1f) {
        float amountF = time / 10f * total; //分10次变化
        this._unitRender._skillDisplay.fillAmount = total;
        UnityEngineExtension.SetActive(this._unitRender._skillDisplay, true);
        while (this._unitRender._skillDisplay.fillAmount > 0) {
            this._unitRender._skillDisplay.fillAmount -= 0.1f;
            if (this.TutorialStopMobDisplay()) {
                yield break;
            }
            yield return new WaitForSeconds(amountF);
        }
        UnityEngineExtension.SetActive(this._unitRender._skillDisplay, false);
        this._unitRender.HideSkillHint(this);
    }

    /// <summary>
    /// Walks toward pos every frame with the moving animation until the unit is within one frame's
    /// step of pos; it does not snap exactly onto pos. Skipped when the hero cannot act, except
    /// during a wave change, which also ignores the speed buff.
    /// </summary>
    public IEnumerator MoveToPos(Vector2 pos, float speedRate = 1, bool changeWave = false) {
        if (!changeWave &&
            !this._battleHero.CanAction()) {
            yield break;
        }
        if (this.transform.localPosition.x != pos.x) {
            this.FaceTo(pos);
        }
        if (!changeWave &&
            this._battleHero.m_BattleBuffs.ContainsKey(BUFF_SPEED)) {
            // The speed buff's fEffectScale multiplies the requested rate, so 1.5 on a base rate
            // of 1 moves 50 % faster before GetBuffMoveSpeed is applied.
            speedRate *= _battleHero.m_BattleBuffs.First(x => x.Key == BUFF_SPEED).Value.fEffectScale;
        }
        while (this.transform.localPosition.x != pos.x ||
            this.transform.localPosition.y != pos.y) {
            if (this._unitRender._currentUnitAnimationState != UnitState.HAVE_TARGET) {
                this._unitRender.SwitchAniState(UnitState.HAVE_TARGET);
            }
            // Step length is frame time × unit move speed × the buffed rate. At 0.02 s, speed 200
            // and rate 1, that is 4 units per frame.
            float moveDis = Time.deltaTime * this._unitData._moveSpeed * this._battleHero.GetBuffMoveSpeed(speedRate);
            if (Vector2.Distance(this.transform.localPosition, pos) < moveDis) {
                break;
            }
            this.SetPosition(TileManager.MoveTowards(this.transform.localPosition, pos, moveDis));
            yield return null;
        }
    }

    /// <summary>
    /// Moves one tile at a time until both tile coordinates match, letting TileManager choose each
    /// next tile.
    /// </summary>
    internal IEnumerator MoveToPosByTile(int tx, int ty) {
        while (this.tileX != tx ||
            this.tileY != ty) {
            TileManager.UpdateTileToTarget(this, tx, ty);
            yield return this.MoveToPos(TileManager.tile2pos(this.tileX, this.tileY));
            yield return null;
        }
    }

    /// <summary>
    /// Depth follows height: y 200 gives z 20. Units therefore sort on screen by their vertical
    /// position.
    /// </summary>
    protected void SetPosition(Vector2 pos) {
        this.transform.localPosition = new Vector3(pos.x, pos.y, pos.y / 10f);
    }

    /// <summary>
    /// Checks in order: both units must exist; any of the eight neighbouring tiles, or the same
    /// tile, is always in reach; whole-field skills always reach; a maximum distance of 0 means
    /// unlimited; otherwise the transform distance must be within the maximum.
    /// </summary>
    public bool InAttakRange(BattleUnit target, SkillData skillData) {
        if (target == null || skillData == null) {
            return false;
        }
        if (!this._battleMain._allUnitList.Contains(target)) {
            return false;
        }
        //一定在左右相邻格内也可攻击
        if (Mathf.Abs(target.tileX - this.tileX) <= 1 &&
            Mathf.Abs(target.tileY - this.tileY) <= 1) {
            return true;
        }
        if (skillData.data.eRange == _SKILLDATA_.EffectRange.All) {
            return true;
        }
        if (skillData.data.uSkillGroup == GData.TestDistanceSkillGroup) {
            Debug.LogWarning("DistanceToTarget : " + this.DistanceToTarget(target));
        }
        int attackDistance = skillData._maxAttackDistance;
        if (attackDistance == 0) {
            return true;
        }
        return this.DistanceToTarget(target) <= attackDistance;
    }

    /// <summary>
    /// Measures between the local positions in x and y only. It returns 0 when either unit has left
    /// _allUnitList, which counts as closer than any minimum distance.
    /// </summary>
    public float DistanceToTarget(BattleUnit target) {
        if (!this._battleMain._allUnitList.Contains(this) ||
            !this._battleMain._allUnitList.Contains(target)) {
            return 0f;
        }
        return Vector2.Distance(new Vector2(this.transform.localPosition.x, this.transform.localPosition.y), new Vector2(target.transform.localPosition.x, target.transform.localPosition.y));
    }

    /// <summary>
    /// Stops hits that have not landed yet and destroys the effect objects of the current attack.
    /// The lists themselves are not emptied.
    /// </summary>
    public void DeleteEffect() {
        foreach (Coroutine coroutine in this.m_NormalAttackHpDamge) {
            StopCoroutine(coroutine);
        }
        this.m_NormalAttackHpDamge.Clear();
        foreach (Effect effect in this._attEffects) {
            UnityEngine.Object.Destroy(effect);
        }
        foreach (Effect effect in this._targetsAttEffects) {
            if (effect.m_IsNormal) {
                UnityEngine.Object.Destroy(effect);
            }
        }
    }

    /// <summary>
    /// Splits one damage or heal amount into per-hit coroutines timed by fAttackHitTime, with the
    /// remainder going to the last hit. 100 over 3 hits gives 33, 33 and 34. A heal of -50 over 3
    /// hits gives -16, -16 and -18, because C# remainders keep the sign.
    /// </summary>
    private void NormalAttackHpDamge(BattleUnit unit, DamageInfo info, int atk, float effectTimeScale = 1) {
        if (unit == null || this._skillData == null) {
            return;
        }
        // The reverse buff on the target zeroes the damage of this normal attack.
        if (unit._battleHero.m_BattleBuffs.ContainsKey(BUFF_REVERSE)) {
            if (info != null) {
                info.damage = 0;
            }
        }
        _SKILLDATA_ xmlSkill = this._skillData.data;
        // Resets the shared hit-sequence state. Each call resets it again, so with several targets
        // the tracking reflects the last one set up.
        this.m_NormalHitTime = 0f;
        this.NormalIndex = 0;
        this.m_StopNormalHit = false;
        int hitCount = xmlSkill.fAttackHitTime.Length <= 0 ? 1 : xmlSkill.fAttackHitTime.Length;
        int remainder = info == null ? atk % hitCount : info.damage % hitCount;
        int damagePerHit = info == null ? (atk - remainder) / hitCount : (info.damage - remainder) / hitCount;
        bool isNormalCrit = info == null ? false : info.isCrit;
        bool tutorialMode = TutorialWnd.g_Instance != null && TutorialWnd.g_Instance.TutorialXML.uGroupID == 1;
        List<TELRELIN.Battle.BattleBuff> normalBuffs = new List<TELRELIN.Battle.BattleBuff>();
        // Only Repel and Dizzy are attached to individual hits, and only outside tutorial group 1.
        // Other buff types are applied once by NormalAttack.
        if (!tutorialMode) {
            if (xmlSkill.eBuff_1 == _SKILLDATA_.Effect.Repel || xmlSkill.eBuff_1 == _SKILLDATA_.Effect.Dizzy) {
                normalBuffs.Add(new TELRELIN.Battle.BattleBuff(xmlSkill.eBuff_1, xmlSkill.fValue_1, xmlSkill.fValue_2, xmlSkill.fValue_3, xmlSkill.fValue_4, atk, new fVector2(0f, 0f), null));
            }
            if (xmlSkill.eBuff_2 == _SKILLDATA_.Effect.Repel || xmlSkill.eBuff_2 == _SKILLDATA_.Effect.Dizzy) {
                normalBuffs.Add(new TELRELIN.Battle.BattleBuff(xmlSkill.eBuff_2, xmlSkill.fValue_5, xmlSkill.fValue_6, xmlSkill.fValue_7, xmlSkill.fValue_8, atk, new fVector2(0f, 0f), null));
            }
        }
        for (int i = 0; i < hitCount; i++) {
            int hithp = i == hitCount - 1 ? damagePerHit + remainder : damagePerHit;
            byte prevailType = info == null ? (byte)0 : info.cPrevailType;
            this.m_NormalAttackHpDamge.Add(StartCoroutine(this.ShowNormal(xmlSkill, i, unit, hithp, isNormalCrit, prevailType, effectTimeScale, normalBuffs)));
        }
    }

    /// <summary>
    /// One scheduled hit. It waits its own hit time scaled by effectTimeScale, then stops the whole
    /// sequence if the target is gone, the unit has gone idle or it is in the attack-idle state.
    /// Otherwise it faces the target, spawns effects, deals this hit's damage and rolls per-hit
    /// buffs.
    /// </summary>
    private IEnumerator ShowNormal(_SKILLDATA_ skillData, int index, BattleUnit unit, int hithp, bool isNormalCrit, byte prevailType, float effectTimeScale = 1, List<TELRELIN.Battle.BattleBuff> normalBuffs = null) {
        if (skillData == null) {
            this.m_StopNormalHit = true;
            yield break;
        }
        float waitTime = skillData.fAttackHitTime.ElementAtOrDefault(index) * effectTimeScale;
        yield return new WaitForSeconds(waitTime);
        if (this.m_StopNormalHit) {
            yield break;
        }
        if (unit == null || !this._battleMain._allUnitList.Contains(unit)) {
            this.m_StopNormalHit = true;
        }
        else if (this._unitRender._currentUnitAnimationState == UnitState.IDLE) {
            this.m_StopNormalHit = true;
        }
        else if (this._stateManager.GetCurStateID() == ATTACK_IDLE_STATE_ID) {
            this.m_StopNormalHit = true;
        }
        else {
            this.FaceTo(this.CheckFaceToPosition(unit));
            this._effectTargetPos = unit.transform.position;
            // Projectile skills launch a fly effect on every hit. Others place the target hit
            // effect once, on the first hit.
            if (this._attackTarget != null && this.HasFlyEffect(skillData.uSkillGroup)) {
                StartCoroutine(this.FlyEffect(index));
            }
            if (index == 0 && !this.HasFlyEffect(skillData.uSkillGroup)) {
                this._targetsAttEffects.AddRange(this.CreateEffect(1, unit, this, null, skillData.id, false, 0, effectTimeScale, true));
            }
            unit._unitData.HpDamge(unit, hithp, UnitData.DamageType.NORMAL_ATTACK, isNormalCrit, unit.castIntervalTime > 0.0f, prevailType);
            if (normalBuffs.Count > 0) {
                foreach (TELRELIN.Battle.BattleBuff normalBuff in normalBuffs) {
                    switch (normalBuff.eEffect) {
                        case _SKILLDATA_.Effect.Repel:
                            // Repel needs a positive push distance for this hit index, so a table
                            // can push on some hits and not others.
                            if (normalBuff.iRepelDistance.ElementAtOrDefault(index) > 0) {
                                this.AddBuff(normalBuff, unit, index);
                            }
                            break;
                        case _SKILLDATA_.Effect.Dizzy:
                            if (normalBuff.fDizzyTime.ElementAtOrDefault(index) > 0 &&
                                Convert.ToInt32(normalBuff.fEffectProbability * 1000) >= new System.Random().Next() % 1000) {
                                this.AddBuff(normalBuff, unit, index);
                            }
                            break;
                    }
                }
            }
            // Records progress so NormalAttack can tell whether every hit landed.
            this.NormalIndex = index + 1;
            this.m_NormalHitTime = waitTime;
            // The last hit keeps the sequence open until the attack animation ends. With an end
            // time of 1.0 and a last hit at 0.6, it waits 0.4 s more before releasing
            // NormalAttack.
            if (index >= skillData.fAttackHitTime.Length - 1) {
                this.m_NormalHitTime = this._unitRender.m_AtkAnimationEndTime;
                yield return new WaitForSeconds(this.m_NormalHitTime - waitTime);
                this.m_StopNormalHit = true;
            }
        }
    }

    /// <summary>
    /// Launches a projectile from this unit to the current attack target, using the skill's
    /// iArrowSpeed or 1500 when that is zero or below, and waits until it arrives.
    /// </summary>
    private IEnumerator FlyEffect(int flyIndex) {
        FlyObj flyObj = GData.dataLoadManager.LoadUI<FlyObj>("THSGUIEx/BattleWnd/FlyObj");
        flyObj.transform.parent = this._battleMain._battleMap.transform;
        flyObj.transform.position = this.transform.position;//特效起始点，默认为攻击者位置
        flyObj.tarPos = this._attackTarget.transform.position;//特效飞行最终位置，小于1下为目标位置，大于1为地图屏幕边缘
        flyObj.SetPrevEffects(this._attEffects);//飞行前的特效
        int attackSpeed = this._skillData.data.iArrowSpeed;
        if (attackSpeed <= 0) {
            attackSpeed = 1500;
        }
        flyObj.m_FlyEffects = this.CreateEffect(2, null, null, flyObj, this._skillData.data.id, false, flyIndex, 1f, true);
        yield return flyObj.StartCoroutine(flyObj.FlyToTarget(this._attackTarget.transform, attackSpeed));
    }

    /// <summary>
    /// One normal attack. It needs HP, the ability to act and at least one target. It shows any
    /// wind-up, sets the attack animation speed, then schedules hits and buffs for each valid
    /// target and records each one in authDatas. Finally it waits for the hit sequence to end and
    /// clears the target markers.
    /// </summary>
    protected IEnumerator NormalAttack() {
        if (this._skillData == null) {
            yield break;
        }
        SkillData curSkillData = this._skillData;
        if (this._unitData._hp <= 0) {
            yield break;
        }
        if (!this._battleHero.CanAction()) {
            yield break;
        }
        _SKILLDATA_ xmlSkill = curSkillData.data;
        TELRELIN.Battle.BattleHero heroData = this._battleHero;
        // GetAttackTarget sorts by distance, so the first entry is the nearest or chosen main
        // target and is the one faced and aimed at.
        List<BattleUnit> list = this.GetAttackTarget();
        if (list.Count > 0) {
            this._attackTarget = list[0];
        }
        else {
            yield break;
        }
        this.FaceTo(this.CheckFaceToPosition(this._attackTarget));
        this._effectTargetPos = this._attackTarget.transform.position;
        foreach (BattleUnit unit in list) {
            if (unit != null) {
                UnityEngineExtension.SetActive(unit._unitRender._targetFlag, true);
            }
        }
        // A wind-up shows the hint and cast bar first; AttackDisplayTime runs alongside while this
        // waits for the bar to drain.
        if (xmlSkill.fAttackDisplayTime > 0) {
            this.StartCoroutine(this.AttackDisplayTime(xmlSkill, list, true));
            yield return this.ShowSkillDisplay(xmlSkill.fAttackDisplayTime);
        }
        this._attackTarget = list[0];
        this.effectAction = null;
        TELRELIN.Battle.BattleBuff curEffect_ = null;
        TELRELIN.Battle.BattleBuff curEffect_2 = null;
        float aniTimeScale = 1f;
        // Animation speed is fitted to the attack interval. A 1.2 s animation with 0.8 s attack
        // speed plays at time scale 1.5, and aniTimeScale 0.667 shrinks the hit delays to match.
        if (curSkillData.data != null) {
            List<_EFFECTDATA_> listE = _EFFECTDATA_.Range(curSkillData.data.uSkillGroup);
            if (listE != null) {
                _EFFECTDATA_ effect = listE.FirstOrDefault();
                if (effect != null) {
                    if (this.effectAction == "mu") {
                        this._unitRender.SwitchAniState(UnitState.CAST, effect.nParam[2], effect.nParam[3]);
                    }
                    else {
                        this._unitRender.SwitchAniState(UnitState.ATTACK, effect.nParam[2], effect.nParam[3]);
                        Spine.AnimationStateData data = this._unitData._unitSkeletonAnimation.state.Data;
                        string state = this._unitData._unitSkeletonAnimation.AnimationName;
                        Spine.SpineAnimation ani = data.skeletonData.FindAnimation(state);
                        if (ani != null) {
                            this._unitRender.SetTimeScale(ani.duration / curSkillData._attackSpeed);
                            this._unitRender.m_AtkAnimationEndTime = curSkillData._attackSpeed;
                            aniTimeScale = curSkillData._attackSpeed / ani.duration;
                        }
                    }
                }
            }
            this._attEffects = this.CreateEffect(0, this, this._attackTarget, null, curSkillData._skillID, false, 0, aniTimeScale, true);
        }
        // Heroes take their element from the equipped weapon before damage is computed.
        if (!this._unitData.IsMonster) {
            heroData.m_ElementType = (DB_EQUIP_DATA.ELEMENT_TYPE)this._unitData._currentDBEquipData.cElement;
        }
        int totalAtk = heroData.GetTotalAtk(0);
        // Repel is left out here because NormalAttackHpDamge attaches it hit by hit.
        if (xmlSkill.eBuff_1 != _SKILLDATA_.Effect.Repel) {
            curEffect_ = new TELRELIN.Battle.BattleBuff(xmlSkill.eBuff_1, xmlSkill.fValue_1, xmlSkill.fValue_2, xmlSkill.fValue_3, xmlSkill.fValue_4, totalAtk, new fVector2(0f, 0f), this._battleHero);
        }
        if (xmlSkill.eBuff_2 != _SKILLDATA_.Effect.Repel) {
            curEffect_2 = new TELRELIN.Battle.BattleBuff(xmlSkill.eBuff_2, xmlSkill.fValue_5, xmlSkill.fValue_6, xmlSkill.fValue_7, xmlSkill.fValue_8, totalAtk, new fVector2(0f, 0f), this._battleHero);
        }
        if (xmlSkill.eWho == _SKILLDATA_.Who.Enemy) {
            // Normal attacks remove this unit from every opponent's attackerSet rather than adding
            // it.
            this.UpdateAttacker(null);
            foreach (BattleUnit monster in list) {
                if (monster == null ||
                    monster._unitData._hp <= 0 ||
                    heroData.m_bLeft == monster._battleHero.m_bLeft) {
                    continue;
                }
                TELRELIN.Battle.BattleHero targetHeroData = monster._battleHero;
                BattleResultAuthData resultAuth = new BattleResultAuthData();
                resultAuth.cAttacker = heroData.GetWhoByByte();
                resultAuth.usAttackerUID = heroData.m_lHeroID;
                resultAuth.cAttackerEquipType = this._unitData._currentDBEquipData.cElement;
                resultAuth.cAttackerJobType = (byte)(heroData.m_bIsMonster ? heroData.m_XmlMonsterData.cJobType : (int)this._unitData._dbHeroData.HeroData.eProfessionType);
                resultAuth.cAction = 0;
                resultAuth.uUseXID = curSkillData._skillID;
                resultAuth.cTarget = targetHeroData.GetWhoByByte();
                resultAuth.usTargetUID = targetHeroData.m_lHeroID;
                resultAuth.cTargetEquipType = monster._unitData._currentDBEquipData.cElement;
                resultAuth.cTargetJobType = (byte)(targetHeroData.m_bIsMonster ? monster._unitData._monsterData.cJobType : (int)monster._unitData._dbHeroData.HeroData.eProfessionType);
                // Damage is computed now, with the target's reductions and the shared random seed,
                // but HP falls only as the scheduled hits land.
                DamageInfo hurt = targetHeroData.GetLessenHurt(heroData, totalAtk, xmlSkill, heroData.m_ElementType, (TELRELIN.GameData._HERODATA_.ProfessionType)resultAuth.cAttackerJobType, 0, this._battleMain._RandSeed, true);
                this.NormalAttackHpDamge(monster, hurt, totalAtk, aniTimeScale);
                resultAuth.nDamage = hurt.damage;
                this.OnAttackTarget(monster);
                if (monster._unitData._hp <= 0) {
                    monster.Die(this.transform.position);
                }
                // A target with the resist buff takes the damage but none of the attack's extra
                // buffs.
                if (!monster._battleHero.m_BattleBuffs.ContainsKey(BUFF_RESIST)) {
                    this.AddBuff(curEffect_, monster);
                    this.AddBuff(curEffect_2, monster);
                }
                this._battleMain.authDatas.Add(resultAuth);
            }
        }
        else if (xmlSkill.eWho == _SKILLDATA_.Who.MySelf ||
            xmlSkill.eWho == _SKILLDATA_.Who.Our) {
            foreach (BattleUnit unit in list) {
                if (unit == null ||
                    unit._unitData._hp <= 0 ||
                    heroData.m_bLeft != unit._battleHero.m_bLeft) {
                    continue;
                }
                TELRELIN.Battle.BattleHero targetHeroData = unit._battleHero;
                BattleResultAuthData resultAuth = new BattleResultAuthData();
                resultAuth.cAttacker = heroData.GetWhoByByte();
                resultAuth.usAttackerUID = heroData.m_lHeroID;
                resultAuth.cAction = 1;
                resultAuth.uUseXID = curSkillData._skillID;
                resultAuth.cTarget = targetHeroData.GetWhoByByte();
                resultAuth.usTargetUID = targetHeroData.m_lHeroID;
                // The time counter is moved into the first record written and reset to 0, so later
                // records in the same batch carry 0.
                resultAuth.usTimeTicks = this._unitData.usTimeRecordBySecond;
                this._unitData.usTimeRecordBySecond = 0;
                this._battleMain.authDatas.Add(resultAuth);
                this._effectTargetPos = unit.transform.position;
                this.AddBuff(curEffect_, unit);
                this.AddBuff(curEffect_2, unit);
                // Heal-type normal attacks heal by the amount IncrementHP returns, passed as
                // negative damage through the same hit split.
                if (xmlSkill.eSkillType == _SKILLDATA_.SkillType.AddHP_LessHP ||
                    xmlSkill.eSkillType == _SKILLDATA_.SkillType.AddHP_Near) {
                    totalAtk = this._unitData.IncrementHP(xmlSkill);
                    this.NormalAttackHpDamge(unit, null, -totalAtk, aniTimeScale);
                    this._effectTargetPos = unit.transform.position;
                }
                else {
                    DamageInfo hurt = targetHeroData.GetLessenHurt(heroData, totalAtk, xmlSkill, heroData.m_ElementType, (TELRELIN.GameData._HERODATA_.ProfessionType)resultAuth.cAttackerJobType, 0, this._battleMain._RandSeed, true);
                    this.NormalAttackHpDamge(unit, hurt, totalAtk, aniTimeScale);
                }
            }
        }
        // Waits for the last scheduled hit, or an interruption, to set the stop flag.
        if (!this.m_StopNormalHit) {
            yield return new WaitWhile(() => {
                return this.m_StopNormalHit == false;
            });
        }
        this._AttackVector = Vector3.zero;
        int normalHurtNumber = xmlSkill.fAttackHitTime.Length <= 0 ? 1 : xmlSkill.fAttackHitTime.Length;
        // Fewer landed hits than expected means the attack was cut short, so its effects are
        // destroyed as well as the markers hidden.
        if (this.NormalIndex < normalHurtNumber) {
            this.NormalIndex = 0;
            foreach (BattleUnit unit in list) {
                if (unit != null) {
                    UnityEngineExtension.SetActive(unit._unitRender._targetFlag, false);
                }
            }
            this.DeleteEffect();
            yield break;
        }
        this.NormalIndex = 0;
        foreach (BattleUnit unit in list) {
            if (unit != null) {
                UnityEngineExtension.SetActive(unit._unitRender._targetFlag, false);
            }
        }
    }

    /// <summary>
    /// Cut-ins are allowed when there is no battle-creation protocol and for every battle type
    /// other than 9, 10 and 11.
    /// </summary>
    private bool ChackOpenCutIn() {
        if (BattleMain._instance._battleCreateProtocol == null) {
            return true;
        }
        byte battleType = BattleMain._instance._battleCreateProtocol.cBattleType;
        if (battleType == 9 ||
            battleType == 10 ||
            battleType == 11) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Casts the current skill. A fresh cast runs the wind-up and an optional cut-in that pauses
    /// the battle; an interrupted one resumes the rest of its wind-up. It then sums the buff values
    /// of the skill and any exclusive bonus, applies damage and buffs to enemies or buffs to
    /// allies, writes auth records and waits out the skill's recovery.
    /// </summary>
    public IEnumerator SkillAttack() {
        if (this._battleMain.isEnd) {
            yield break;
        }
        if (!this._unitData.IsMonster) {
            BattleUnit.prevSpellCastTime = Time.realtimeSinceStartup;
        }
        float extensionHitTime = 0;
        TELRELIN.Battle.BattleHero attacker = this._battleHero;
        _SKILLDATA_ xmlSkill = this._skillData.data;
        SkillData curSkillData = this._skillData;
        BattleUnit tar = this._attackTarget;
        bool tutorialMode = (TutorialWnd.g_Instance != null)
            && TutorialWnd.g_Instance.TutorialXML.pSendMessage == "Send_OnChickBattleTeachUseHeroSkill";
        // When the hero cannot act or skills are disabled, the order entry is dropped and one
        // frame passes before the target checks below run.
        if (!attacker.CanAction()) {
            this.RemoveFirstSkillToNext();
            yield return null;
        }
        if (attacker.m_BattleBuffs.ContainsKey(BUFF_DISABLE_SKILL)) {
            this.RemoveFirstSkillToNext();
            yield return null;
        }
        List<BattleUnit> list = this.GetAttackTarget();
        if (list.Count <= 0) {
            this.RemoveFirstSkillToNext();
            yield break;
        }
        if (this._attackTarget == null) {
            this.RemoveFirstSkillToNext();
            yield break;
        }
        this._effectTargetPos = this._attackTarget.transform.position;
        // Zero means a fresh cast; a positive value is the elapsed wind-up that StopAI stored when
        // the cast was interrupted.
        if (this.castIntervalTime == 0) {
            this.DeleteEffect();
            tar = this._attackTarget;
            this.FaceTo(this.CheckFaceToPosition(this._attackTarget));
            this.OnCastSpell(this._skillData);
            // Monsters show their cast effects during the wind-up, while heroes just wait out the
            // display time.
            if (xmlSkill.fAttackDisplayTime > 0) {
                this.StartCoroutine(this.AttackDisplayTime(xmlSkill, list));
                this.StartCoroutine(this.ShowSkillDisplay(xmlSkill.fAttackDisplayTime));
                if (this._battleHero.m_bIsMonster) {
                    yield return this.CreatePlayEffect(xmlSkill, tar);
                }
                else {
                    yield return new WaitForSeconds(xmlSkill.fAttackDisplayTime);
                }
            }
            if (GData.IsCutIn &&
                this.ChackOpenCutIn()) {
                Spine.AnimationState state = this._unitData._unitSkeletonAnimation.state;
                if (!attacker.m_bIsMonster) {
                    this._battleMain.PauseForCutin(this, true);
                    this.battlePaused = true;
                    this.validMove = false;
                    this.m_MovePicObj.SetActive(false);
                    // Hero skills freeze the caster's animation, hold every effect on this unit
                    // and the enemies for 1 s and show the hero cut-in for 1 s. Weapon skills play
                    // the weapon cut-in instead.
                    if (curSkillData._skillID == this._unitData._heroSkillData._skillID || curSkillData._skillID == this._unitData._heroSkillData2._skillID) {
                        if (this.m_SoundHeroSkill != null) {
                            GData.PlayVoice(this.m_SoundHeroSkill);
                        }
                        this._battleMain.bHeroSkillList.Add((byte)this._unitData._dbHeroData.HeroData.eProfessionType);
                        foreach (Effect effect in this._attEffects) {
                            effect.WaitForSkillTime(1);
                        }
                        foreach (BattleUnit enemy in this._battleMain._allMonsterUnitList) {
                            enemy._attEffects.ForEach(x => x.WaitForSkillTime(1));
                        }
                        state.TimeScale = 0;
                        BattleHeroCutIn heroCut = BattleHeroCutIn.Create(this._battleMain.transform);
                        if (curSkillData._skillID == this._unitData._heroSkillData._skillID) {
                            heroCut.SetCutIn(attacker, this._unitData._heroSkillData._skillName);
                        }
                        else {
                            heroCut.SetCutIn(attacker, this._unitData._heroSkillData2._skillName);
                        }
                        yield return new WaitForSeconds(1);
                        state.TimeScale = 1f;
                        foreach (Effect effect in this._attEffects) {
                            effect.CutInEndEffect();
                        }
                    }
                    else {
                        if (curSkillData._weaponIndex == 0 && this.m_SoundWeapon1 != null) {
                            GData.PlayVoice(this.m_SoundWeapon1);
                        }
                        else if (curSkillData._weaponIndex == 1 && this.m_SoundWeapon2 != null) {
                            GData.PlayVoice(this.m_SoundWeapon2);
                        }
                        // The weapon's growth formula byte is recorded per cast, and an old hero
                        // cut-in is destroyed so the two do not overlap.
                        this._battleMain.bEquipSkillList.Add(this._unitData._dbEquipData[curSkillData._weaponIndex].EquipData.cGrowUpFormula);
                        if (BattleHeroCutIn.g_Instance != null) {
                            UnityEngine.Object.Destroy(BattleHeroCutIn.g_Instance.gameObject);
                        }
                        state.TimeScale = 0;
                        yield return this._battleMain._battleMainUI._equipSpellCutIn.ShowCutIn(this, curSkillData);
                        state.TimeScale = 1f;
                    }
                    this._battleMain.PauseForCutin(this, false);
                    this.battlePaused = false;
                    this.validMove = false;
                    this.m_MovePicObj.SetActive(false);
                    // Any part of the last hit time, scaled by attack speed, that lies beyond the
                    // wind-up is waited out with enemy effects held. For example, 1.5 × 1.0 - 1.0
                    // gives a 0.5 s hold. The tutorial skips the wait.
                    extensionHitTime = xmlSkill.fAttackHitTime.LastOrDefault() * this._unitData._atkSpeedRate - xmlSkill.fAttackDisplayTime;
                    if (!tutorialMode && extensionHitTime > 0) {
                        foreach (BattleUnit monster in this._battleMain._allMonsterUnitList) {
                            monster._attEffects.ForEach(x => x.WaitForSkillTime(extensionHitTime));
                        }
                        yield return new WaitForSeconds(extensionHitTime);
                    }
                    foreach (BattleUnit unit in this._battleMain._allUnitList) {
                        UnityEngineExtension.SetActive(unit._unitRender._targetFlag, false);
                    }
                    // If the caster or target disappeared during the cut-in, the cast is abandoned
                    // and its order entry dropped.
                    if (!this._battleMain._allUnitList.Contains(this) ||
                        tar == null ||
                        !this._battleMain._allUnitList.Contains(tar) ||
                        xmlSkill == null) {
                        this.RemoveFirstSkillToNext();
                        yield break;
                    }
                    StartCoroutine(this.CreatePlayEffect(xmlSkill, tar));
                }
                // The attack-idle state makes pending normal hits stop and blocks dragging.
                this._stateManager.SwitchState(ATTACK_IDLE_STATE_ID, null, null);
                yield return null;
            }
            this.RemoveFirstSkillToNext();
            if (this._attackTarget == null || list.Count == 0) {
                this.RemoveFirstSkillToNext();
                yield break;
            }
        }
        else {
            //被打断，重新施法
            extensionHitTime = curSkillData._attackDisplayTime - this.castIntervalTime;
            // Resuming: the remaining wind-up is the display time minus the elapsed seconds, and
            // castIntervalTime becomes a timestamp again. With a 2 s display and 0.8 s elapsed,
            // 1.2 s remain and the bar starts at 0.6.
            this.castIntervalTime = Time.time - this.castIntervalTime;
            yield return this.ShowSkillDisplay(extensionHitTime, extensionHitTime / curSkillData._attackDisplayTime);
            this.DeleteEffect();
            // Circle and Line skills pick their target again after the resume; monsters recreate
            // their cast effect only when a target is found.
            bool hasCreateEffect = this.DisplayTimeCheckTarget(xmlSkill, true);
            if (this._battleHero.m_bIsMonster && hasCreateEffect) {
                this._attEffects = this.CreateEffect(0, this, null, null, xmlSkill.id, false, 2, 1f, false);
            }
        }
        if (curSkillData == null) {
            this.RemoveFirstSkillToNext();
            yield break;
        }
        // Skills without a wind-up play their effects here and wait for any projectile to arrive
        // before damage.
        if (xmlSkill.fAttackDisplayTime <= 0) {
            yield return this.CreatePlayEffect(xmlSkill, tar);
        }
        this.castIntervalTime = 0;
        Dictionary<_SKILLDATA_.Effect, float[]> effectValues = new Dictionary<_SKILLDATA_.Effect, float[]>();
        // Buff values from both skill slots, plus any exclusive bonus for this hero, weapon and
        // skill group, are merged per effect type before being applied.
        this.SetEffectValues(xmlSkill.eBuff_1, effectValues, new float[] { xmlSkill.fValue_1, xmlSkill.fValue_2, xmlSkill.fValue_3, xmlSkill.fValue_4 });
        this.SetEffectValues(xmlSkill.eBuff_2, effectValues, new float[] { xmlSkill.fValue_5, xmlSkill.fValue_6, xmlSkill.fValue_7, xmlSkill.fValue_8 });
        _EXCLUSIVE_SKILL_DATA_ exclusiveData = _EXCLUSIVE_SKILL_DATA_.GetData(attacker.m_DBHeroData.heroID, this._unitData._currentDBEquipData.uEquipID, xmlSkill.uSkillGroup);
        if (exclusiveData != null) {
            this.SetEffectValues(exclusiveData.effect_1, effectValues, new float[] { exclusiveData.fValue_1, exclusiveData.fValue_2, exclusiveData.fValue_3, exclusiveData.fValue_4 });
            this.SetEffectValues(exclusiveData.effect_2, effectValues, new float[] { exclusiveData.fValue_5, exclusiveData.fValue_6, exclusiveData.fValue_7, exclusiveData.fValue_8 });
        }
        int totalAtk = attacker.GetTotalAtk(0);
        attacker.m_ElementType = (DB_EQUIP_DATA.ELEMENT_TYPE)this._unitData._currentDBEquipData.cElement;
        if (xmlSkill.eWho == _SKILLDATA_.Who.Enemy) {
            // Circle and Line skills with no target left hit nobody. Other shapes use whatever
            // GetAttackTarget returns.
            bool isHaveAttack = xmlSkill.eRange == _SKILLDATA_.EffectRange.Circle ||
                xmlSkill.eRange == _SKILLDATA_.EffectRange.Line;
            List<BattleUnit> effectTargets = this.GetAttackTarget();
            if (isHaveAttack && this._attackTarget == null) {
                effectTargets = new List<BattleUnit>();
            }
            this.UpdateAttacker(effectTargets);
            foreach (BattleUnit monster in effectTargets) {
                if (monster == null ||
                    monster._unitData._hp <= 0 ||
                    attacker.m_bLeft == monster._battleHero.m_bLeft) {
                    continue;
                }
                TELRELIN.Battle.BattleHero targetHeroData = monster._battleHero;
                BattleResultAuthData resultAuth = new BattleResultAuthData();
                resultAuth.cAttacker = attacker.GetWhoByByte();
                resultAuth.usAttackerUID = attacker.m_lHeroID;
                resultAuth.cAttackerEquipType = this._unitData._currentDBEquipData.cElement;
                resultAuth.cAttackerJobType = (byte)(attacker.m_bIsMonster ? attacker.m_XmlMonsterData.cJobType : (int)this._unitData._dbHeroData.HeroData.eProfessionType);
                resultAuth.cAction = 1;
                resultAuth.uUseXID = curSkillData._skillID;
                resultAuth.cTarget = targetHeroData.GetWhoByByte();
                resultAuth.usTargetUID = targetHeroData.m_lHeroID;
                resultAuth.cTargetEquipType = monster._unitData._currentDBEquipData.cElement;
                resultAuth.cTargetJobType = (byte)(targetHeroData.m_bIsMonster ? monster._unitData._monsterData.cJobType : (int)monster._unitData._dbHeroData.HeroData.eProfessionType);
                resultAuth.usTimeTicks = this._unitData.usTimeRecordBySecond;
                this._unitData.usTimeRecordBySecond = 0;
                DamageInfo hurt = attacker.GetSkillHurt(targetHeroData, xmlSkill, attacker.m_ElementType, (TELRELIN.GameData._HERODATA_.ProfessionType)resultAuth.cAttackerJobType, this._battleMain._RandSeed);
                // Resist zeroes the computed damage, but the 15-point minimum below still applies.
                if (monster._battleHero.m_BattleBuffs.ContainsKey(BUFF_RESIST)) {
                    hurt.damage = 0;
                }
                resultAuth.nDamage = hurt.damage;
                if (xmlSkill.eRange != _SKILLDATA_.EffectRange.Line &&
                    xmlSkill.eRange != _SKILLDATA_.EffectRange.Circle) {
                    this._effectTargetPos = monster.transform.position;
                }
                this.CreateEffect(1, monster, this, null, curSkillData._skillID, false, 0, 1f, false);
                // Splash targets take the skill's spread share, rounded. 200 at 0.5 gives 100,
                // while 20 at 0.5 gives 10, which is then raised to the minimum of 15.
                int damage = monster.isSpreadUnit ? Convert.ToInt32(Math.Round(hurt.damage * xmlSkill.fSpreadHurtScale)) : hurt.damage;
                if (damage < 15) {
                    damage = 15;
                }
                monster._unitData.HpDamge(monster, damage, UnitData.DamageType.EQUIP_SKILL, hurt.isCrit, monster.castIntervalTime > 0.0f);
                if (monster._unitData._hp <= 0) {
                    monster.Die(this.transform.position);
                }
                else {
                    // Only targets that survive the hit receive the skill's buffs.
                    foreach (KeyValuePair<_SKILLDATA_.Effect, float[]> item_temp in effectValues) {
                        float[] buffValue = item_temp.Value;
                        this.AddBuff(new TELRELIN.Battle.BattleBuff(item_temp.Key, buffValue[0], buffValue[1], buffValue[2], buffValue[3], totalAtk, new fVector2(0f, 0f), this._battleHero), monster);
                    }
                }
                monster.isSpreadUnit = false;
                this._battleMain.authDatas.Add(resultAuth);
            }
        }
        else if (xmlSkill.eWho == _SKILLDATA_.Who.MySelf ||
            xmlSkill.eWho == _SKILLDATA_.Who.Our) {
            // Ally skills give buffs and effects only; they change no HP here.
            foreach (BattleUnit unit in this.GetAttackTarget()) {
                if (unit == null ||
                    unit._unitData._hp <= 0 ||
                    attacker.m_bLeft != unit._battleHero.m_bLeft) {
                    continue;
                }
                TELRELIN.Battle.BattleHero targetHeroData = unit._battleHero;
                BattleResultAuthData resultAuth = new BattleResultAuthData();
                resultAuth.cAttacker = attacker.GetWhoByByte();
                resultAuth.usAttackerUID = attacker.m_lHeroID;
                resultAuth.cAction = 1;
                resultAuth.uUseXID = curSkillData._skillID;
                resultAuth.cTarget = targetHeroData.GetWhoByByte();
                resultAuth.usTargetUID = targetHeroData.m_lHeroID;
                resultAuth.usTimeTicks = this._unitData.usTimeRecordBySecond;
                this._unitData.usTimeRecordBySecond = 0;
                this._battleMain.authDatas.Add(resultAuth);
                this._effectTargetPos = unit.transform.position;
                this.CreateEffect(1, unit, this, null, curSkillData._skillID, false, 0, 1f, false);
                foreach (KeyValuePair<_SKILLDATA_.Effect, float[]> item_temp in effectValues) {
                    float[] buffValue = item_temp.Value;
                    this.AddBuff(new TELRELIN.Battle.BattleBuff(item_temp.Key, buffValue[0], buffValue[1], buffValue[2], buffValue[3], totalAtk, new fVector2(0f, 0f), this._battleHero), unit);
                }
            }
        }
        // The recovery wait is attack speed minus the first hit time scaled by attack speed rate.
        // For example, 1.0 - 0.3 × 1.0 waits 0.7 s before the AI loop continues.
        this.UpdateAttacker(null);
        this.nextSkill = null;
        this._skillData = null;
        this._AttackVector = Vector3.zero;
        yield return new WaitForSeconds(curSkillData._attackSpeed - curSkillData._attackHitTime.ElementAtOrDefault(0) * this._unitData._atkSpeedRate);
    }

    /// <summary>
    /// Runs alongside the wind-up. It stamps the cast start for non-normal skills, captures the aim
    /// vector, shows the area hint and target markers, and counts the display time down. Monster
    /// casters hide all markers when the count ends.
    /// </summary>
    private IEnumerator AttackDisplayTime(_SKILLDATA_ xmlSkill, List<BattleUnit> list, bool isNormal = false) {
        if (xmlSkill.id != this._unitData._normalAttackData.data.id) {
            this.castIntervalTime = Time.time;
        }
        this._AttackVector = this._attackTarget.transform.localPosition - this.transform.localPosition;
        this._unitRender.ShowSkillHint(xmlSkill.eRange, list[0], this._effectTargetPos, xmlSkill.iAttackRange, isNormal);
        this._unitRender.SwitchAniState(UnitState.CAST);
        if (xmlSkill.eWho == _SKILLDATA_.Who.Enemy) {
            foreach (BattleUnit unit in list) {
                if (this._battleMain._allUnitList.Contains(unit)) {
                    unit._unitRender._targetFlag.spriteName = "target_enemy";
                    UnityEngineExtension.SetActive(unit._unitRender._targetFlag, true);
                }
            }
            if (!isNormal &&
                !this._battleHero.m_bLeft) {
                this._battleMain.m_MonsterSkillDisplayAttacker.Add(this);
            }
        }
        else if (xmlSkill.eWho == _SKILLDATA_.Who.MySelf ||
            xmlSkill.eWho == _SKILLDATA_.Who.Our) {
            foreach (BattleUnit unit in list) {
                if (this._battleMain._allUnitList.Contains(unit)) {
                    unit._unitRender._targetFlag.spriteName = "target_our";
                    UnityEngineExtension.SetActive(unit._unitRender._targetFlag, true);
                }
            }
        }
        this.m_AttackDisplayTime = xmlSkill.fAttackDisplayTime;
        // Counts down in 0.1 s waits and waits only the remainder at the end. 0.35 s runs as 0.1,
        // 0.1, 0.1 and about 0.05.
        while (this.m_AttackDisplayTime > 0) {
            if (this.m_AttackDisplayTime < 0.1f) {
                yield return new WaitForSeconds(this.m_AttackDisplayTime);
            }
            else {
                yield return new WaitForSeconds(0.1f);
            }
            this.m_AttackDisplayTime -= 0.1f;
        }
        if (this._unitData.IsMonster) {
            foreach (BattleUnit unit in this._battleMain._allUnitList) {
                UnityEngineExtension.SetActive(unit._unitRender._targetFlag, false);
            }
        }
    }

    /// <summary>
    /// Merges four buff values into the map. Effect None is ignored, a new effect gets its own
    /// copied array and a repeated effect adds element by element, so [10,3,0,0] plus [5,0,0,0]
    /// gives [15,3,0,0]. values needs at least four entries.
    /// </summary>
    private void SetEffectValues(_SKILLDATA_.Effect effect, Dictionary<_SKILLDATA_.Effect, float[]> effectValues, float[] values) {
        if (effect == _SKILLDATA_.Effect.None) {
            return;
        }
        if (effectValues.ContainsKey(effect)) {
            for (int i = 0; i < 4; i++) {
                effectValues[effect][i] += values[i];
            }
        }
        else {
            effectValues[effect] = new float[4];
            for (int i = 0; i < 4; i++) {
                effectValues[effect][i] = values[i];
            }
        }
    }

    /// <summary>
    /// Spawns the caster-side effects of a skill. A monster with a wind-up gets held effects for
    /// the display time; everyone else gets effects aimed at the target. When the first effect row
    /// is an attacker action and there is no wind-up, the matching animation plays. Monsters then
    /// get another effect set, and projectile skills fly to the target before this returns.
    /// </summary>
    private IEnumerator CreatePlayEffect(_SKILLDATA_ xmlSkill, BattleUnit _target) {
        this.effectAction = null;
        bool hasDelayTimer = xmlSkill.fAttackDisplayTime > 0;
        if (this._battleHero.m_bIsMonster && hasDelayTimer) {
            this._attEffects = this.CreateEffect(0, this, null, null, xmlSkill.id, false, 1, 1f, false);
            foreach (Effect atkEffect in this._attEffects) {
                atkEffect.WaitForSkillTime(xmlSkill.fAttackDisplayTime);
            }
        }
        else {
            this._attEffects = this.CreateEffect(0, this, _target, null, xmlSkill.id, false, 0, 1f, false);
        }
        _EFFECTDATA_ effectData = _EFFECTDATA_.Range(xmlSkill.uSkillGroup).FirstOrDefault();
        bool isActionEffect = effectData != null && effectData.cType == _EFFECTDATA_.Type.AttackerAttack;
        if (isActionEffect && !hasDelayTimer) {
            if (this.effectAction == "mu") {
                this._unitRender.SwitchAniState(UnitState.CAST, effectData.nParam[2], effectData.nParam[3]);
            }
            else {
                this._unitRender.SwitchAniState(UnitState.ATTACK, effectData.nParam[2], effectData.nParam[3]);
            }
        }
        if (hasDelayTimer) {
            yield return new WaitForSeconds(xmlSkill.fAttackDisplayTime);
        }
        if (this._battleHero.m_bIsMonster) {
            this._attEffects = this.CreateEffect(0, this, null, null, xmlSkill.id, false, 2, 1f, false);
        }
        if (this._attackTarget != null &&
            this.HasFlyEffect(xmlSkill.uSkillGroup)) {
            FlyObj flyObj = GData.dataLoadManager.LoadUI<FlyObj>("THSGUIEx/BattleWnd/FlyObj");
            flyObj.transform.parent = this._battleMain._battleMap.transform;
            flyObj.transform.position = this.transform.position;//特效起始点，默认为攻击者位置
            flyObj.tarPos = this._attackTarget.transform.position;//特效飞行最终位置，小于1下为目标位置，大于1为地图屏幕边缘
            flyObj.SetPrevEffects(this._attEffects);//飞行前的特效
            int attackSpeed = xmlSkill.iArrowSpeed;
            if (attackSpeed <= 0) {
                attackSpeed = 1500;
            }
            flyObj.m_FlyEffects = this.CreateEffect(2, null, null, flyObj, xmlSkill.id, false, 0, 1f, false);
            yield return flyObj.StartCoroutine(flyObj.FlyToTarget(this._attackTarget.transform, attackSpeed));
        }
    }

    /// <summary>
    /// During a wind-up, Circle and Line skills take the nearest valid target again and aim at it,
    /// reporting false when none remains. Every other case reports true.
    /// </summary>
    private bool DisplayTimeCheckTarget(_SKILLDATA_ xmlSkill, bool isDisplayTime) {
        if (isDisplayTime) {
            if (xmlSkill.eRange == _SKILLDATA_.EffectRange.Circle ||
                xmlSkill.eRange == _SKILLDATA_.EffectRange.Line) {
                //特效范围和伤害范围不一致处理
                this._attackTarget = this.GetAttackTarget().ElementAtOrDefault(0);
                if (this._attackTarget != null) {
                    this.FaceTo(this.CheckFaceToPosition(this._attackTarget));
                    this._effectTargetPos = this._attackTarget.transform.position;
                    return true;
                }
                else {
                    return false;
                }
            }
            else {
                return true;
            }
        }
        else {
            return true;
        }
    }

    /// <summary>
    /// True when any effect row of the group creates a flying particle; such skills deliver hits by
    /// projectile.
    /// </summary>
    protected bool HasFlyEffect(uint EffectID) {
        foreach (_EFFECTDATA_ effectData in _EFFECTDATA_.Range(EffectID)) {
            if (effectData.cType == _EFFECTDATA_.Type.CreateFlyObjectParticle) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Removes this unit from every opponent's attackerSet, then adds it to each given target's
    /// set; null only removes.
    /// </summary>
    protected void UpdateAttacker(List<BattleUnit> targets) {
        List<BattleUnit> enemy = this._battleHero.m_bLeft ? this._battleMain._allMonsterUnitList : this._battleMain._allPlayerUnitList;
        foreach (BattleUnit unit in enemy) {
            unit.attackerSet.Remove(this);
        }
        if (targets != null) {
            foreach (BattleUnit tar in targets) {
                tar.attackerSet.Add(this);
            }
        }
    }

    protected void OnAttackTarget(BattleUnit tar) {
        tar.attacker = this;
    }

    /// <summary>
    /// Pushes the unit sideways over time seconds. A distance of 0 or less becomes 100, and 150
    /// over 0.3 s moves 500 units per second. It runs on the renderer, so StopAI on this unit does
    /// not cancel it.
    /// </summary>
    internal void RepelMove(bool toRight, int dis, float time = 0.3f) {
        if (dis <= 0) {
            dis = 100;
        }
        if (toRight == false) {
            dis = -dis;
        }
        this._unitRender.StartCoroutine(this.CalcRepelMove(dis / time, time));
    }

    /// <summary>
    /// After the push, the column comes from x / 128 rounded down, so x 300 gives tileX 2; the row
    /// is unchanged.
    /// </summary>
    private IEnumerator CalcRepelMove(float dis, float time) {
        while (time > 0) {
            this.transform.Translate(dis * Time.deltaTime, 0, 0);
            time -= Time.deltaTime;
            TileManager.ClampPosX(this);
            yield return null;
        }
        this.tileX = Mathf.FloorToInt(this.transform.localPosition.x / 128);
    }

    /// <summary>
    /// Lets a monster with revive charges come back instead of dying. It heals fRevivePct of max
    /// HP, for example 0.3 × 5000 = 1500, shows the revive effect, uses one charge and restarts the
    /// AI.
    /// </summary>
    internal bool ReviveMonster() {
        if (this._battleHero.m_bIsMonster &&
            this._battleHero.iCanUseReviveCount > 0) {
            int revive = (int)Math.Round(this._battleHero.fRevivePct * (float)this._battleHero.m_iMaxHP);
            this._unitData.HpDamge(this, -revive, UnitData.DamageType.NORMAL_ATTACK);
            this._unitRender.StartCoroutine(this._battleMain.SetShowEffect(0, "Data/par/Skill/00/sp01", this.transform, new Vector3(0, 0, -10), 1f, this));
            this._battleHero.iCanUseReviveCount--;
            this.StartAI();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Drops every queued skill of this icon from the shared order list, clears the unit's own
    /// queue and refreshes the icon.
    /// </summary>
    public void RemoveUnitSkillOrderList() {
        if (!this._battleHero.m_bLeft || this.icon == null) {
            return;
        }
        List<BattleMain.UnitIconSkill> processList = this._battleMain.m_UnitIconSkillOrderList;
        processList.RemoveAll(x => x.m_UnitIcon == this.icon);
        this.CastSkill(null);
        this.icon.OnSkillOrderListChange();
    }

    /// <summary>
    /// Revive is tried before the dead flag is checked. On a real death the unit records its tile
    /// and weapon for its index, stops the AI, leaves every attackerSet and releases any cut-in
    /// pause before ToDead runs.
    /// </summary>
    internal void Die(Vector3? v3AttackerPosition = null) {
        if (this.ReviveMonster() || this.dead == true) {
            return;
        }
        if (!this._battleHero.m_bIsMonster) {
            _HEROVOICE_ heroVoice = _GAMEDATA_<uint, _HEROVOICE_>.GetData(this._battleHero.m_DBHeroData.heroID);
            if (heroVoice != null) {
                GData.PlayVoice(GData.dataLoadManager.LoadAudioClip(heroVoice.pDeathVTalk));
            }
        }
        this.dead = true;
        BattleUnit.diePos[this.index] = new Vector2(this.tileX, this.tileY);
        BattleUnit.dieWeapon[this.index] = this._battleHero.m_EquipIndex;
        this.castIntervalTime = 0f;
        this.StopAI();
        this.UpdateAttacker(null);
        if (this.battlePaused) {
            this._battleMain.PauseForCutin(this, false);
            this.validMove = false;
            this.m_MovePicObj.SetActive(false);
        }
        // When the last monster dies, every player's queued skills are dropped; otherwise only
        // this unit's are.
        if (this._battleHero.m_bIsMonster &&
            this._battleMain._allMonsterUnitList.Count <= 1) {
            foreach (BattleUnit player in this._battleMain._allPlayerUnitList) {
                player.RemoveUnitSkillOrderList();
            }
        }
        else {
            this.RemoveUnitSkillOrderList();
        }
        if (_unitRender.m_DangerWarnCoroutine != null) {
            this.StopCoroutine(_unitRender.m_DangerWarnCoroutine);
        }
        // ToDead runs on BattleMainUI, so the StopAllCoroutines in StopAI and the coming Destroy
        // of this object do not cut it short.
        _battleMain._battleMainUI.StartCoroutine(this.ToDead(v3AttackerPosition ?? default(Vector3)));
    }

    /// <summary>
    /// Takes the unit out of its side's list, plays the death visuals, handles monster loot or the
    /// death explosion, then writes the death record, asks BattleMain to check for the end and
    /// destroys the object.
    /// </summary>
    private IEnumerator ToDead(Vector3 v3AttackerPosition) {
        // Each monster death gives skill energy to every player icon. The last monster of the last
        // wave also sets the game to quarter speed.
        if (_battleMain._allMonsterUnitList.Contains(this)) {
            _battleMain._allMonsterUnitList.RemoveAll(x => x == this);
            foreach (PlayerUnitIcon icon in _battleMain._battleMainUI._playerUnitIconList.Values) {
                icon.AddSkillEnergyFormEnemy();
            }
            if (_battleMain._allMonsterUnitList.Count == 0 &&
                _battleMain._currentWave == _battleMain._maxWave) {
                Time.timeScale = 0.25f;
            }
        }
        else {
            _battleMain._allPlayerUnitList.Remove(this);
        }
        _unitRender.SetDeath();
        // The dust particle is described in code rather than loaded from the effect table, using
        // the component's own effect ID from BigTime.
        EffectDefenderParticle edp = this.gameObject.AddComponent<EffectDefenderParticle>();
        edp._effectID = TELRELIN.Utility.BigTime();
        _EFFECTDATA_ effectData = new _EFFECTDATA_();
        effectData.nStartTime = 0;
        effectData.cType = _EFFECTDATA_.Type.CreateDefenderParticle;
        effectData.pParam = "Data/par/Sys_effect/sys_ds";
        effectData.nParam = new int[7] { 0, 0, 0, 0, 500, 0, 0 };
        edp._effectData = effectData;

        if (this._unitData.IsMonster) {
            // A town battle-item event raises the drop rate by its value in percent, so 50 makes
            // 1.5.
            float itemRate = 1f;
            DB_TOWN_DATA dbTownData = GData.PlayerParams.m_DBTownData;
            if (dbTownData.CheckEventType(_TOWN_EVENT_DATA_.Type.BattleItem)) {
                _TOWN_EVENT_DATA_ dropItemUp = _GAMEDATA_<uint, _TOWN_EVENT_DATA_>.GetData(dbTownData.unEventXID);
                itemRate += dropItemUp.nValue / 100.0f;
            }
            uint[] drops = CommonFunction.GetDroptItems(this._unitData._monsterData, itemRate);
            // Drops are laid out 40 units apart below the body, each with its own loot record;
            // equipment rolls only when no item dropped.
            for (int i = 0; i < drops.Length; i++) {
                _battleMain._battleMainUI._battleLootControl.DropBattleLoot(drops[i], this.transform.localPosition + new Vector3(i * 40, -30));
                BattleResultAuthData resultAuth = new BattleResultAuthData();
                resultAuth.cAction = 6;
                resultAuth.cTarget = _battleHero.GetWhoByByte();
                resultAuth.usTargetUID = _battleHero.m_lHeroID;
                resultAuth.uUseXID = this._unitData._monsterData.id;
                resultAuth.cTargetEquipType = this._unitData._currentDBEquipData.cElement;
                resultAuth.cTargetJobType = 1; //怪物默认1-剑士
                _battleMain.authDatas.Add(resultAuth);
            }
            if (drops.Length == 0) {
                uint[] equipDrops = CommonFunction.GetDroptEquips(this._unitData._monsterData);
                for (int i = 0; i < equipDrops.Length; i++) {
                    _battleMain._battleMainUI._battleLootControl.DropBattleLoot(equipDrops[i], this.transform.localPosition + new Vector3(i * 40, -30));
                    BattleResultAuthData resultAuth = new BattleResultAuthData();
                    resultAuth.cAction = 7;
                    resultAuth.cTarget = _battleHero.GetWhoByByte();
                    resultAuth.usTargetUID = _battleHero.m_lHeroID;
                    resultAuth.uUseXID = this._unitData._monsterData.id;
                    resultAuth.cTargetEquipType = this._unitData._currentDBEquipData.cElement;
                    resultAuth.cTargetJobType = 1; //怪物默认1-剑士
                    _battleMain.authDatas.Add(resultAuth);
                }
            }
            // The final wave with no monsters left skips the explosion and, after the visuals,
            // stops every player's AI.
            _battleMain.m_IsEndAllEffect = _battleMain._currentWave == _battleMain._maxWave
                && _battleMain._allMonsterUnitList.Count == 0;
            // Exploding monsters hide, show the blast circle, wait m_ExplodeTime and then hit
            // every opponent within m_ExplodeDis. Each one takes the reduced hit times
            // m_ExplodeScale plus m_ExplodeValue; for example, 200 × 0.5 + 30 = 130.
            if (!_battleMain.m_IsEndAllEffect &&
                this._unitData.IsMonster &&
                this._battleHero.m_PassiveEffect.m_ExplodeDis > 0) {
                _unitRender.ShowSkillHint(_SKILLDATA_.EffectRange.Circle, this, this.transform.position, this._battleHero.m_PassiveEffect.m_ExplodeDis, false);
                this._unitRender.m_SkillHintObj.transform.parent = this.transform.parent;
                this.gameObject.SetActive(false);
                _battleMain._battleMainUI.StartCoroutine(_battleMain.SetShowEffect(0, "Data/par/Skill/00/Bomb1", this._unitRender.m_SkillHintCircleEnemy.transform.parent, new Vector3(0, -47, -105), 1f, this));
                _battleMain._battleMainUI.StartCoroutine(_battleMain.SetShowEffect(0, "Data/par/Skill/00/Bomb1a", this.transform.parent, this.transform.localPosition, 2, this, this._battleHero.m_PassiveEffect.m_ExplodeTime));
                yield return new WaitForSeconds(this._battleHero.m_PassiveEffect.m_ExplodeTime);
                UnityEngine.Object.Destroy(this._unitRender.m_SkillHintObj);
                List<BattleUnit> colTar = new List<BattleUnit>();
                List<BattleUnit> justList = this._battleHero.m_bLeft ? _battleMain._allMonsterUnitList : _battleMain._allPlayerUnitList;
                foreach (BattleUnit unit in justList) {
                    if (Vector2.Distance(this.transform.localPosition, unit.transform.localPosition) <= this._battleHero.m_PassiveEffect.m_ExplodeDis) {
                        colTar.Add(unit);
                    }
                }
                foreach (BattleUnit tar in colTar) {
                    int atk = this._battleHero.GetTotalAtk(0);
                    DamageInfo hurt = tar._battleHero.GetLessenHurt(this._battleHero, atk, null, this._battleHero.m_ElementType, (TELRELIN.GameData._HERODATA_.ProfessionType)0, 0, this._battleMain._RandSeed, false);
                    int myHp = (int)(hurt.damage * this._battleHero.m_PassiveEffect.m_ExplodeScale) + this._battleHero.m_PassiveEffect.m_ExplodeValue;
                    tar._unitData.HpDamge(tar, myHp, UnitData.DamageType.HERO_SKILL, false, tar.castIntervalTime > 0f, hurt.cPrevailType);
                    if (tar._unitData._hp <= 0) {
                        tar.Die(this.transform.position);
                    }
                }
            }
            else {
                // Picks one of three death animations from a 0 to 100 roll: up to 5 spins toward
                // the screen, up to 20 bounces off the screen edge, and the rest fly off.
                float randomValue = this.GetRandomFloat(0f, 100f);
                Vector3 rotateAngle = new Vector3(0f, 0f, this.GetRandomFloat(-1f, 1f) < 0f ? -20f : 20f);
                if (randomValue <= 5f) {
                    this.transform.localPosition -= new Vector3(0f, 0f, 50f);
                    Vector3 scaleStep = new Vector3(0.04f, 0.04f);
                    // Scale grows 0.04 per frame while spinning, so a unit at scale 1 needs 25
                    // frames to reach 2.
                    while (this.transform.localScale.x < 2f) {
                        this.transform.Rotate(rotateAngle);
                        this.transform.localScale += scaleStep;
                        yield return new WaitForEndOfFrame();
                    }
                    GData.CreateEffectObject("Data/par/Skill/sp/AgainstGlass01", this._battleMain.transform, 1.5f, this.transform.position, null, null, "Main");
                    for (int step = 1; step <= 25; step++) {
                        this.transform.localPosition -= new Vector3(0f, 2f);
                        yield return new WaitForSeconds(0.01f);
                    }
                }
                else if (randomValue <= 20f) {
                    _GAMEVAL_ bounceVal = _GAMEDATA_<uint, _GAMEVAL_>.GetData(202);
                    this.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
                    float moveX;
                    float moveY;
                    do {
                        // The bounce leaves away from the attacker on each axis, with step sizes
                        // drawn from the ranges of game value 202; the loop redraws while both
                        // steps are zero.
                        moveX = (this.transform.position.x - v3AttackerPosition.x > 0f ? this.GetRandomFloat(bounceVal.Val1, bounceVal.Val2) : this.GetRandomFloat(-bounceVal.Val2, -bounceVal.Val1)) * bounceVal.Val3 / 100f;
                        moveY = (this.transform.position.y - v3AttackerPosition.y > 0f ? this.GetRandomFloat(bounceVal.Val4, bounceVal.Val5) : this.GetRandomFloat(-bounceVal.Val5, -bounceVal.Val4)) * bounceVal.Val6 / 100f;
                    } while (moveX == 0f && moveY == 0f);
                    Vector3 move = new Vector3(moveX, moveY);
                    // The first leg stops at ±600 by ±340; the axis that was crossed is then
                    // mirrored and the body keeps going until ±700 by ±400.
                    while (this.transform.position.x < 600f && this.transform.position.y < 340f &&
                        this.transform.position.x > -600f && this.transform.position.y > -340f) {
                        this.transform.Rotate(rotateAngle);
                        this.transform.position += move;
                        yield return new WaitForEndOfFrame();
                    }
                    if (this.transform.position.x >= 600f || this.transform.position.x <= -600f) {
                        move = new Vector3(-moveX, moveY);
                    }
                    else if (this.transform.position.y >= 340f || this.transform.position.y <= -340f) {
                        move = new Vector3(moveX, -moveY);
                    }
                    while (this.transform.position.x < 700f && this.transform.position.y < 400f &&
                        this.transform.position.x > -700f && this.transform.position.y > -400f) {
                        this.transform.Rotate(rotateAngle);
                        this.transform.position += move;
                        yield return new WaitForEndOfFrame();
                    }
                }
                else {
                    _GAMEVAL_ flyVal = _GAMEDATA_<uint, _GAMEVAL_>.GetData(201);
                    float moveX;
                    float moveY;
                    do {
                        // The fly-off goes away from the attacker horizontally and upward by game
                        // value 201's ranges, ending past ±700 in x or 400 in y.
                        moveX = (this.transform.position.x - v3AttackerPosition.x > 0f ? this.GetRandomFloat(flyVal.Val1, flyVal.Val2) : this.GetRandomFloat(-flyVal.Val2, -flyVal.Val1)) * flyVal.Val3 / 100f;
                        moveY = this.GetRandomFloat(flyVal.Val4, flyVal.Val5) * flyVal.Val6 / 100f;
                    } while (moveX == 0f && moveY == 0f);
                    Vector3 move = new Vector3(moveX, moveY);
                    while (this.transform.position.x < 700f && this.transform.position.y < 400f &&
                        this.transform.position.x > -700f) {
                        this.transform.Rotate(rotateAngle);
                        this.transform.position += move;
                        yield return new WaitForEndOfFrame();
                    }
                }
            }
        }
        else {
            // Heroes wait the length of their "dg" animation, or 0.5 s when that length is NaN.
            float itemRate = this._unitData._unitSkeletonAnimation.state.Data.SkeletonData.FindAnimation("dg").Duration;
            if (double.IsNaN(itemRate)) {
                itemRate = 0.5f;
            }
            yield return new WaitForSeconds(itemRate);
        }
        UnityEngineExtension.SetActive(this._unitData._unitSkeletonAnimation, false);
        //死亡动作表现完成后停止运算
        if (_battleMain.m_IsEndAllEffect) {
            foreach (BattleUnit unit in _battleMain._allPlayerUnitList) {
                unit.StopAI();
            }
        }
        // The death record carries the monster's activity points and the side, then BattleMain
        // checks whether the battle is over before the object is destroyed.
        BattleResultAuthData resultAuths = new BattleResultAuthData();
        resultAuths.cAction = 3;
        resultAuths.cTarget = _battleHero.GetWhoByByte();
        resultAuths.usTargetUID = _battleHero.m_lHeroID;
        resultAuths.cTargetEquipType = this._unitData._currentDBEquipData.cElement;
        resultAuths.cTargetJobType = (byte)(this._unitData.IsMonster ? this._unitData._monsterData.cJobType : (int)this._unitData._dbHeroData.HeroData.eProfessionType);
        resultAuths.nSetPoint = this._unitData.IsMonster ? this._unitData._monsterData.nActivityPoint : 0;
        resultAuths.isLeft = this._battleHero.m_bLeft;
        _battleMain.authDatas.Add(resultAuths);
        _battleMain.CheckEnd();
        UnityEngine.Object.Destroy(this.gameObject);
    }

    /// <summary>
    /// Maps Unity's 0 to 1 random value onto the range: for (-1, 1), a value of 0.25 gives -0.5.
    /// </summary>
    private float GetRandomFloat(float fMin, float fMax) {
        return fMin + UnityEngine.Random.value * (fMax - fMin);
    }

    /// <summary>
    /// Each frame a dead unit does nothing, a unit at or below 0 HP dies, and a cut-in pause
    /// freezes the rest. Otherwise expired buff icons are removed, the control lock is updated, and
    /// for monsters the AI timers tick.
    /// </summary>
    public override void Update() {
        if (this.dead) {
            return;
        }
        if (this._unitData._hp <= 0) {
            this.Die();
            return;
        }
        if (this.battlePaused) {
            return;
        }
        bool isLockAction = false;
        // Freeze, Silence or Dizzy icons that have not expired lock the unit, and expired icons
        // are destroyed after the scan so the dictionary is not changed while it is enumerated.
        if (this.m_BuffObjs.Count > 0) {
            List<_SKILLDATA_.Effect> deleteList = new List<_SKILLDATA_.Effect>();
            foreach (var item in this.m_BuffObjs) {
                if (Time.time > item.Value.m_DeleteTime) {
                    deleteList.Add(item.Key);
                }
                else {
                    if (item.Key == _SKILLDATA_.Effect.Freeze ||
                        item.Key == _SKILLDATA_.Effect.Silence ||
                        item.Key == _SKILLDATA_.Effect.Dizzy
                        ) {
                        isLockAction = true;
                    }
                }
            }
            foreach (_SKILLDATA_.Effect delKey in deleteList) {
                BuffObj bo = null;
                if (this.m_BuffObjs.TryGetValue(delKey, out bo)) {
                    UnityEngine.Object.DestroyImmediate(bo.gameObject);
                    this.m_BuffObjs.Remove(delKey);
                }
            }
        }
        // StopAI and StartAI run only when the lock changes. Locking also freezes the skeleton and
        // drops any pending cast.
        if (isLockAction != this.lockAction) {
            this.lockAction = isLockAction;
            if (this.lockAction) {
                this.StopAI();
                this._unitData._unitSkeletonAnimation.timeScale = 0f;
                this.castIntervalTime = 0f;
            }
            else {
                this.StartAI();
                this._unitData._unitSkeletonAnimation.timeScale = 1f * BattleMain.TimeScale;
            }
        }
        if (!this._unitData.IsMonster) {
            return;
        }
        float dt = Time.deltaTime;
        foreach (TELRELIN.Battle.BattleAI ai in this._battleHero.m_MonsterAIs) {
            ai.fAICD -= dt;
        }
        this.CheckSwapNextMobSpecialAI();
        this.m_CheckAITimeIntervalCountDown -= dt;
    }

    /// <summary>
    /// Locked units are left alone, so the end of a cut-in does not restart a unit that a control
    /// buff is holding. The drag arrow is hidden either way.
    /// </summary>
    internal void PauseForCutIn(bool pause) {
        if (this.lockAction) {
            return;
        }
        if (pause) {
            this.StopAI();
            this.validMove = false;
            this.m_MovePicObj.SetActive(false);
        }
        else {
            this.StartAI();
            this.validMove = false;
            this.m_MovePicObj.SetActive(false);
        }
    }

    /// <summary>
    /// Searches rows outward from _pos.x and takes the unit with the lowest y in the first row that
    /// has one. From _pos.x 2 the rows checked are 2, 2, 1, 3 and 4; row 0 and rows from 5 up are
    /// never checked.
    /// </summary>
    public void FindTarget() {
        BattleUnit battleUnit = null;
        this._attackTargetList = this._battleHero.m_bLeft ? this._battleMain._allMonsterUnitList : this._battleMain._allPlayerUnitList;
        if (this._attackTargetList.Count == 0) {
            return;
        }
        for (int i = 0; i < 5; i++) {
            if (this._pos.x - i > 0) {
                battleUnit = this.TargetList(this._attackTargetList, this._pos.x - i);
                if (battleUnit != null) {
                    break;
                }
            }
            if (this._pos.x + i < 5) {
                battleUnit = this.TargetList(this._attackTargetList, this._pos.x + i);
                if (battleUnit != null) {
                    break;
                }
            }
        }
        this._attackTarget = battleUnit;
    }

    public List<BattleUnit> GetAttackTarget() {
        return this.GetAttackTarget(this._skillData);
    }

    /// <summary>
    /// Builds the list a skill affects. It picks the side from the skill's target type and a main
    /// target: the lowest HP share for heal-lowest skills, otherwise the nearest unit. It then
    /// widens the list by the skill's shape. The result is empty when nothing qualifies, except
    /// that heal-lowest skills fall back to the caster.
    /// </summary>
    public List<BattleUnit> GetAttackTarget(SkillData skillData) {
        List<BattleUnit> tempList = new List<BattleUnit>();
        if (skillData == null) {
            return tempList;
        }
        if (skillData.data.eWho == _SKILLDATA_.Who.MySelf) {
            tempList.Add(this);
            return tempList;
        }
        else if (skillData.data.eWho == _SKILLDATA_.Who.Enemy) {
            this._attackTargetList = (this._battleHero.m_bLeft ? this._battleMain._allMonsterUnitList : this._battleMain._allPlayerUnitList);
        }
        else if (skillData.data.eWho == _SKILLDATA_.Who.Our) {//只对友方全体使用的技能
            this._attackTargetList = (this._battleHero.m_bLeft ? this._battleMain._allPlayerUnitList : this._battleMain._allMonsterUnitList);
            this._attackTargetList = this._attackTargetList.ToList();
            if (this._attackTargetList.Count <= 1) {
                return this._attackTargetList;
            }
            this._attackTargetList.Remove(this);
        }
        else {
            return tempList;
        }
        if (this._attackTargetList.Count <= 0) {
            return tempList;
        }
        BattleUnit tar = null;
        // The search starts from the caster, so an ally is chosen only if its HP share is lower: a
        // caster at 80 % and an ally at 40 % picks the ally.
        if (skillData._skillType == _SKILLDATA_.SkillType.AddHP_LessHP) {
            tar = this;
            foreach (BattleUnit unit in this._attackTargetList) {
                if ((float)unit._unitData._hp / (float)unit._unitData._maxHp < (float)tar._unitData._hp / (float)tar._unitData._maxHp) {
                    tar = unit;
                }
            }
        }
        else {
            Vector3 attackerPosition = this.transform.localPosition;
            this._attackTargetList.Sort(delegate (BattleUnit x, BattleUnit y) {
                Vector3 xV3 = x.transform.localPosition;
                Vector3 yV3 = y.transform.localPosition;
                return Vector2.Distance(attackerPosition, xV3).CompareTo(Vector2.Distance(attackerPosition, yV3));
            });
            tar = this._attackTargetList[0];
            // Except for heal-nearest skills, a nearest unit beyond the maximum distance and not
            // on a neighbouring tile means there is no target.
            if (skillData._skillType != _SKILLDATA_.SkillType.AddHP_Near) {
                int distance = skillData._maxAttackDistance;
                if (distance > 0 && Vector2.Distance(attackerPosition, tar.transform.localPosition) > distance &&
                    (Mathf.Abs(tar.tileX - this.tileX) > 1 ||
                    Mathf.Abs(tar.tileY - this.tileY) > 1)) {
                    return tempList;
                }
            }
        }
        float targetDistance = skillData._attackRange;
        switch (skillData.data.eRange) {
            case _SKILLDATA_.EffectRange.Single:
                tar.isSpreadUnit = false;
                tempList.Add(tar);
                // Single skills with a spread range also catch every unit within that distance of
                // the main target, marked as splash units.
                float spreadRange = skillData.data.fAttackSpreadRange;
                if (spreadRange > 0) {
                    foreach (BattleUnit unit in this._attackTargetList) {
                        if (unit == tar) {
                            continue;
                        }
                        if (Vector2.Distance(tar.transform.localPosition, unit.transform.localPosition) <= spreadRange) {
                            unit.isSpreadUnit = true;
                            tempList.Add(unit);
                        }
                    }
                }
                break;
            case _SKILLDATA_.EffectRange.Line:
                if (targetDistance <= 0) {
                    tar.isSpreadUnit = false;
                    tempList.Add(tar);
                    break;
                }
                // Line skills aim along the stored wind-up vector when there is one, or at the
                // target, and extend the line to 1280 units from the caster.
                Vector3 tarPos = this._AttackVector == Vector3.zero ? tar.transform.localPosition : this.transform.localPosition + this._AttackVector;
                Vector3 lineAB = tarPos - this.transform.localPosition;
                lineAB.Normalize();
                tarPos = this.transform.localPosition + lineAB * 1280f;
                float AB = TELRELIN.Utility.lineSpace(this.transform.localPosition.x, this.transform.localPosition.y, tarPos.x, tarPos.y);
                foreach (BattleUnit unit in this._attackTargetList) {
                    float CA = TELRELIN.Utility.lineSpace(this.transform.localPosition.x, this.transform.localPosition.y, unit.transform.localPosition.x, unit.transform.localPosition.y);
                    float CB = TELRELIN.Utility.lineSpace(tarPos.x, tarPos.y, unit.transform.localPosition.x, unit.transform.localPosition.y);
                    // A unit whose angle at the caster is obtuse is behind the caster and skipped.
                    // Otherwise its distance from the line is the triangle height 2 × area / AB,
                    // with the area from Heron's formula. A unit is kept within 1.5 times the
                    // skill range, so range 60 gives a 90-unit band.
                    if (CB * CB > CA * CA + AB * AB) {
                        continue;
                    }
                    float length = 0f;
                    if (CB <= 0.01 || CA <= 0.01) {
                        length = 0;
                    }
                    else if (AB <= 0.1f) {
                        length = CA;
                    }
                    else {
                        float s = (AB + CA + CB) / 2;
                        float area = (float)Math.Sqrt(s * (s - AB) * (s - CA) * (s - CB));
                        length = 2 * area / AB;
                    }
                    if (length > targetDistance * 1.5f) {
                        continue;
                    }
                    unit.isSpreadUnit = false;
                    tempList.Add(unit);
                }
                break;
            case _SKILLDATA_.EffectRange.Circle:
                if (targetDistance <= 0) {
                    tar.isSpreadUnit = false;
                    tempList.Add(tar);
                    break;
                }
                // Circles centre on the shown hint circle when it exists, otherwise on the target,
                // and measure world positions against the skill range.
                Vector3 center = (this._unitRender.m_TarSkillHintCircle != null) ? this._unitRender.m_TarSkillHintCircle.transform.position : tar.transform.position;
                foreach (BattleUnit unit in this._attackTargetList) {
                    if (Vector2.Distance(center, unit.transform.position) <= targetDistance) {
                        unit.isSpreadUnit = false;
                        tempList.Add(unit);
                    }
                }
                break;
            case _SKILLDATA_.EffectRange.All:
                foreach (BattleUnit unit in this._attackTargetList) {
                    unit.isSpreadUnit = false;
                    tempList.Add(unit);
                }
                // Whole-side ally skills put the caster back in, since it was removed above.
                if (skillData.data.eWho == _SKILLDATA_.Who.Our) {
                    tempList.Add(this);
                }
                break;
        }
        if (tempList.Count <= 0) {
            if (skillData._skillType == _SKILLDATA_.SkillType.AddHP_LessHP) {
                tempList.Add(this);
            }
        }
        return tempList;
    }

    /// <summary>
    /// Ignores points at the unit's own x. The renderer's direction is set only for units with
    /// equipment of a non-zero element, and the skeleton is mirrored through a negative x scale.
    /// </summary>
    internal void FaceTo(Vector3 pos) {
        if (this.transform.localPosition.x == pos.x) {
            return;
        }
        if (this._unitData._dbEquipData.Length != 0 && this._unitData._currentDBEquipData.cElement != 0) {
            this._unitRender._directionX = this.transform.localPosition.x >= pos.x ? 1 : -1;
        }
        this._orientation = this.transform.localPosition.x >= pos.x ? 1 : -1;
        float modelScale = this._unitData._modelScale;
        this._unitData._objUnitSkeletonAnimation.transform.localScale = new Vector3(modelScale * this._orientation, modelScale, 1f);
    }

    /// <summary>
    /// A self-targeted skill faces the nearest other ally, or the nearest enemy when the unit is
    /// alone on its side; with nobody to face it returns Vector3.zero.
    /// </summary>
    internal Vector3 CheckFaceToPosition(BattleUnit tarUnit) {
        if (tarUnit != this) {
            return tarUnit.transform.localPosition;
        }
        else {
            List<BattleUnit> allies = (this._battleHero.m_bLeft ? this._battleMain._allPlayerUnitList : this._battleMain._allMonsterUnitList);
            if (allies.Count > 1) {
                tarUnit = (from x in allies.FindAll(x => x != this)
                           orderby Mathf.Abs(Vector2.Distance(this.transform.localPosition, x.transform.localPosition)) ascending
                           select x).FirstOrDefault();
                if (tarUnit != null) {
                    return tarUnit.transform.localPosition;
                }
            }
            else {
                List<BattleUnit> enemies = (this._battleHero.m_bLeft ? this._battleMain._allMonsterUnitList : this._battleMain._allPlayerUnitList);
                tarUnit = (from x in enemies orderby Mathf.Abs(Vector2.Distance(this.transform.localPosition, x.transform.localPosition)) ascending select x).FirstOrDefault();
                if (tarUnit != null) {
                    return tarUnit.transform.localPosition;
                }
            }
        }
        return tarUnit != null ? tarUnit.transform.localPosition : Vector3.zero;
    }

    /// <summary>
    /// Returns the unit with the lowest y in row xAxis, or null when that row is empty.
    /// </summary>
    private BattleUnit TargetList(List<BattleUnit> allUnit, int xAxis) {
        BattleUnit result = null;
        List<BattleUnit> list = allUnit.FindAll(unit => unit._pos.x == xAxis);
        if (list.Count != 0) {
            list.Sort((x, y) => x._pos.y.CompareTo(y._pos.y));
            result = list[0];
        }
        return result;
    }

    /// <summary>
    /// Special mobs never push with Repel. During the tutorial a Repel returns true without
    /// reaching BattleMain; otherwise the target is pushed and BattleMain applies the buff and
    /// gives the result.
    /// </summary>
    public bool AddBuff(TELRELIN.Battle.BattleBuff buff, BattleUnit tarHero, int index = 0) {
        if (buff != null &&
            !this._unitData.m_IsSpecialMob) {
            if (buff.eEffect == _SKILLDATA_.Effect.Repel) {
                if (TutorialWnd.g_Instance != null) {
                    return true;
                }
                if (tarHero != null &&
                    this._battleMain._allUnitList.Contains(tarHero)) {
                    tarHero.RepelMove(this._orientation == -1, buff.iRepelDistance.ElementAtOrDefault(index));
                }
            }
        }
        return this._battleMain.AddBuff(buff, tarHero, this, index);
    }

    /// <summary>
    /// Shows or extends a buff icon. Vampire, Shield, Repel and Transference get no icon. An
    /// existing icon's deadline is reset to now plus deleteTime rather than added to, and the grid
    /// is laid out again.
    /// </summary>
    public void SetBuff(_SKILLDATA_.Effect buffType, float deleteTime, bool plusFlag = true) {
        if (this._unitRender == null) {
            return;
        }
        if (buffType == _SKILLDATA_.Effect.Vampire ||
            buffType == _SKILLDATA_.Effect.Shield ||
            buffType == _SKILLDATA_.Effect.Repel ||
            buffType == _SKILLDATA_.Effect.Transference) {
            return;
        }
        BuffObj buffObj = null;
        if (this.m_BuffObjs.TryGetValue(buffType, out buffObj)) {
            buffObj.m_DeleteTime = Time.time + deleteTime;
        }
        else {
            buffObj = GData.dataLoadManager.LoadUI<BuffObj>("THSGUIEx/BattleWnd/BuffObj", true);
            buffObj.transform.parent = this.m_BuffObjGrid.transform;
            buffObj.transform.localPosition = this.m_BuffObjGrid.transform.localPosition;
            buffObj.SetBuffObj(buffType, Time.time + deleteTime, plusFlag);
            this.m_BuffObjs[buffType] = buffObj;
        }
        this.m_BuffObjGrid.repositionNow = true;
    }

    /// <summary>
    /// Destroys every buff icon at once and forgets the effect IDs; the buffs in BattleHero are
    /// untouched.
    /// </summary>
    public void ReSetBuff() {
        foreach (BuffObj buff in this.m_BuffObjs.Values) {
            UnityEngine.Object.DestroyImmediate(buff.gameObject);
        }
        this.m_BuffObjs.Clear();
        this.m_BuffObjGrid.repositionNow = true;
        this.m_BuffEffectIDs.Clear();
    }

    /// <summary>
    /// Removes the Freeze, Silence, Dizzy, Dead and Shield buffs from both the hero data and the
    /// icons, and destroys five buff particles looked up by path in BattleMain's table, so control
    /// effects do not carry into the next wave.
    /// </summary>
    public void ClearBuffsWhenChangeWave() {
        this.lockAction = false;
        _SKILLDATA_.Effect[] clearBuffs = new _SKILLDATA_.Effect[] {
            _SKILLDATA_.Effect.Freeze,
            _SKILLDATA_.Effect.Silence,
            _SKILLDATA_.Effect.Dizzy,
            _SKILLDATA_.Effect.Dead,
            _SKILLDATA_.Effect.Shield };
        foreach (_SKILLDATA_.Effect item in clearBuffs) {
            byte key = (byte)item;
            if (this.m_BuffObjs.ContainsKey(item)) {
                UnityEngine.Object.Destroy(this.m_BuffObjs[item].gameObject);
            }
            this._battleHero.m_BattleBuffs.Remove(key);
            this.m_BuffObjs.Remove(item);
        }
        string[] clearBuffEffects = new string[] { "Data/par/Skill/00/02", "Data/par/Skill/00/03", "Data/par/Skill/00/05", "Data/par/Skill/00/04", "Data/par/Skill/00/16" };
        foreach (string effectPath in clearBuffEffects) {
            byte key = BattleMain.tBuffEffectDic[effectPath];
            if (this.m_BuffEffectObjs.ContainsKey(key)) {
                UnityEngine.Object.Destroy(this.m_BuffEffectObjs[key].gameObject);
            }
            this.m_BuffEffectIDs.Remove(key);
            this.m_BuffEffectObjs.Remove(key);
        }
        this.m_BuffObjGrid.repositionNow = true;
    }

    /// <summary>
    /// Writes a buff-expiry record for the given hero and resets this unit's time counter.
    /// </summary>
    public void AuthDataCalc(TELRELIN.Battle.BattleHero attacker) {
        BattleResultAuthData resultAuths = new BattleResultAuthData();
        resultAuths.cAttacker = attacker.GetWhoByByte();
        resultAuths.usAttackerUID = attacker.m_lHeroID;
        resultAuths.cAction = 4;
        resultAuths.usTimeTicks = this._unitData.usTimeRecordBySecond;
        this._unitData.usTimeRecordBySecond = 0;
        _battleMain.authDatas.Add(resultAuths);
    }

    /// <summary>
    /// Ticks buffs every half second while the unit has HP and writes an auth record whenever a
    /// buff expired in that tick.
    /// </summary>
    private IEnumerator CalcBuff() {
        while (this._unitData._hp > 0) {
            yield return new WaitForSeconds(0.5f);
            if (CalculateBuff(0.5f)) {
                AuthDataCalc(_battleHero);
            }
        }
    }

    public void SetIdentifyTheEnemy(bool isIdentify) {
        if (isIdentify) {
            this._unitRender._spriteShadow.spriteName = this._battleHero.m_bLeft ? "Shadow_Green" : "Shadow_Red";
        }
        else {
            this._unitRender._spriteShadow.spriteName = "Shadow";
        }
    }

    /// <summary>
    /// Ages every non-Stay buff by difTime and drops expired ones; an expiring Dead buff kills the
    /// unit. A buff fires while its time left is below its trigger time, and each firing lowers the
    /// trigger time by 1, so periodic effects fire about once per second. Returns true when any
    /// buff expired.
    /// </summary>
    public bool CalculateBuff(float difTime) {
        TELRELIN.Battle.BattleHero heroData = this._battleHero;
        if (this._unitData._hp <= 0) {
            return false;
        }
        List<byte> list = new List<byte>();
        foreach (var item in heroData.m_BattleBuffs) {
            if (item.Value.eBuffType != BattleBuff.ClearBuffType.Stay) {
                item.Value.fTimeLeft -= difTime;
                if (item.Value.fTimeLeft <= 0f) {
                    if (item.Value.eEffect == _SKILLDATA_.Effect.Dead) {
                        this._unitData.HpDamge(this, this._unitData._hp, UnitData.DamageType.NULL);
                        this.Die();
                    }
                    list.Add(item.Key);
                }
            }
            // With 5 s left and trigger time 4, the tick at 3.5 fires and lowers the trigger to 3;
            // the tick at 3.0 does not fire, and the one at 2.5 does.
            if (item.Value.fTimeLeft < item.Value.fTriggerTime) {
                int nHp = 0;
                if (item.Value.eEffect == _SKILLDATA_.Effect.Poisoning) {
                    nHp += item.Value.iEffectTotal;
                    this._unitData.HpDamge(this, nHp, UnitData.DamageType.NORMAL_ATTACK, false, this.castIntervalTime > 0f);
                }
                // Regeneration heals a flat amount, a share of max HP, or both; 0.05 of 2000 max
                // HP heals 100.
                if (item.Value.eEffect == _SKILLDATA_.Effect.AddHPContinue) {
                    if (item.Value.iEffectAdd > 0) {
                        this._unitData.HpDamge(this, -item.Value.iEffectAdd, UnitData.DamageType.NORMAL_ATTACK);
                    }
                    if (item.Value.fEffectScale > 0f) {
                        nHp = Convert.ToInt32(Math.Round(this._unitData._maxHp * item.Value.fEffectScale));
                        this._unitData.HpDamge(this, -nHp, UnitData.DamageType.NORMAL_ATTACK);
                    }
                }
                // Vampire drains from this unit to the caster found by unique ID among players or
                // hero ID among monsters. When the caster is missing, the loop moves on without
                // lowering the trigger time.
                if (item.Value.eEffect == _SKILLDATA_.Effect.Vampire) {
                    TELRELIN.Battle.BattleHero attackHero = item.Value.m_BattleAttacker;
                    if (attackHero == null) {
                        Debug.LogWarning("Vampire m_BattleAttacker is Null");
                        continue;
                    }
                    BattleUnit attacker = null;
                    if (!attackHero.m_bIsMonster) {
                        attacker = this._battleMain._allPlayerUnitList.Find(x => x._battleHero.m_DBHeroData.lUniqueID == attackHero.m_DBHeroData.lUniqueID);
                    }
                    else {
                        attacker = this._battleMain._allMonsterUnitList.Find(x => x._battleHero.m_lHeroID == attackHero.m_lHeroID);
                    }
                    if (attacker == null) {
                        Debug.LogWarning("Vampire Attacker is Null");
                        continue;
                    }
                    if (item.Value.iEffectAdd > 0) {
                        this._unitData.HpDamge(this, item.Value.iEffectAdd, UnitData.DamageType.NORMAL_ATTACK);
                        attacker._unitData.HpDamge(this, -item.Value.iEffectAdd, UnitData.DamageType.NORMAL_ATTACK);
                    }
                    if (item.Value.fEffectScale > 0f) {
                        int hurt = Convert.ToInt32(Math.Round(this._unitData._maxHp * item.Value.fEffectScale));
                        this._unitData.HpDamge(this, hurt, UnitData.DamageType.NORMAL_ATTACK);
                        attacker._unitData.HpDamge(this, -hurt, UnitData.DamageType.NORMAL_ATTACK);
                    }
                }
                item.Value.fTriggerTime -= 1f;
            }
        }
        foreach (byte delKey in list) {
            heroData.m_BattleBuffs.Remove(delKey);
        }
        if (list.Count > 0) {
            return true;
        }
        return false;
    }

    public void SetExpression(string stSpriteName) {
        if (this.icon != null) {
            this.icon.ShowExpression(stSpriteName);
        }
    }

    /// <summary>
    /// Tutorial group 1 only. On the second counted attack it stops every unit; early steps then
    /// stage a scripted monster skill at hero 101 with effects held almost indefinitely, and later
    /// steps answer the tutorial instead.
    /// </summary>
    private void TutorialAttack() {
        if (BattleMain._instance == null) {
            return;
        }
        if (TutorialWnd.g_Instance == null) {
            return;
        }
        if (TutorialWnd.g_Instance.TutorialXML.uGroupID != 1) {
            return;
        }
        this.m_TutorialAtkNum++;
        if (this.m_TutorialAtkNum == 2) {
            foreach (BattleUnit unit in BattleMain._instance._allUnitList) {
                unit.StopAI();
            }
            if (TutorialWnd.g_Instance.TutorialXML.id < 5u) {
                BattleUnit mob = BattleMain._instance._allMonsterUnitList.First();
                mob._attackTarget = _battleMain._allPlayerUnitList.First(x => x._battleHero.m_XmlHeroData.id == 101u);
                _SKILLDATA_ skill = _GAMEDATA_<uint, _SKILLDATA_>.GetData(mob._battleHero.m_MonsterAIs.First().m_AIData.uActSkills[0]);
                mob._skillData = new SkillData(mob._unitData, UnitData.DamageType.HERO_SKILL, null, null, skill);
                TutorialWnd.g_Instance.m_MobSkillDisplay = true;
                mob._unitRender.ShowSkillHint(skill.eRange, mob._attackTarget, mob._effectTargetPos, skill.iAttackRange, false);
                _EFFECTDATA_ effectData = _EFFECTDATA_.Range(skill.uSkillGroup).FirstOrDefault();
                mob.effectAction = effectData.pParam;
                if (mob.effectAction == "mu") {
                    mob._unitRender.SwitchAniState(UnitState.CAST, effectData.nParam[2], effectData.nParam[3]);
                }
                else {
                    mob._unitRender.SwitchAniState(UnitState.ATTACK, effectData.nParam[2], effectData.nParam[3], true);
                }
                this._battleMain.m_MonsterSkillDisplayAttacker.Add(this);
                this.StartCoroutine(mob.ShowSkillDisplay(mob._skillData._attackDisplayTime));
                mob._attEffects = this.CreateEffect(0, this, null, null, skill.id, false, 1, 1f, false);
                foreach (Effect effect in mob._attEffects) {
                    effect.WaitForSkillTime(999999f);
                }
                TutorialWnd.g_Instance.m_MobSkillDisplay = true;
            }
            else {
                TutorialWnd.g_Instance.ServerResponse();
            }
        }
    }

    /// <summary>
    /// In the early group-1 tutorial steps, when the monster's cast bar drains to 60 %, it is
    /// pinned there, the danger warning shows on its target and the tutorial continues; true tells
    /// ShowSkillDisplay to stop.
    /// </summary>
    private bool TutorialStopMobDisplay() {
        if (TutorialWnd.g_Instance != null &&
            TutorialWnd.g_Instance.TutorialXML.uGroupID == 1 &&
            TutorialWnd.g_Instance.TutorialXML.id <= 5u &&
            TutorialWnd.g_Instance.m_MobSkillDisplay &&
            this._unitRender._skillDisplay.fillAmount <= 0.6f) {
            BattleUnit mob = BattleMain._instance._allMonsterUnitList.First();
            mob._unitRender._skillDisplay.fillAmount = 0.6f;
            mob._attackTarget._unitRender.m_Danger.SetActive(true);
            mob._attackTarget._unitRender.m_DangerReciprocal.text = "0.6";
            TutorialWnd.g_Instance.ServerResponse();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Pressing starts the aim arrow if the unit may move, or flashes the forbid icon. Releasing
    /// after a valid drag stops the AI, cancels pending hits and effects and flies the unit to the
    /// drop point. The handle always snaps back under the unit.
    /// </summary>
    public void DragOnPress(GameObject obj, bool state) {
        this.m_bPressState = state;
        if (state) {
            this.validMove = false;
            if (this.CanMoveByDrag()) {
                StartCoroutine(this.MoveAni());
            }
            else {
                UnityEngineExtension.SetActive(this.m_ForbidPicTween, true);
                this.m_ForbidPicTween.ResetToPlay();
            }
        }
        else {
            if (this.validMove) {
                Vector3 pos = this.m_DragObj.transform.position;
                this.SetMovePic(false, this.m_DragObj.transform.position);
                if (this.CanMoveByDrag()) {
                    this.StopAI();
                    StartCoroutine(this.MoveToPosByDrag(pos));
                    this.DeleteEffect();
                    this.NormalIndex = 0;
                }
            }
        }
        this.m_DragObj.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Inside a tutorial dragging is always allowed. Otherwise the AI must be running, both skill
    /// energies must be at least 5, and the unit must be free to act, not busy, not paused, not in
    /// attack idle and not in a cut-in.
    /// </summary>
    private bool CanMoveByDrag() {
        return TutorialWnd.g_Instance != null || (this.running == true &&
            this._unitData.m_Skill_1_Energy >= 5 &&
            this._unitData.m_Skill_2_Energy >= 5 &&
            this._battleHero.CanAction() &&
            this.isBusy == false &&
            this.battlePaused == false &&
            this._stateManager.GetCurStateID() != ATTACK_IDLE_STATE_ID &&
            this._battleMain.m_isPauseForCutin == false);
    }

    /// <summary>
    /// Finds the local target by placing the transform at the drop point for a moment, takes off
    /// the arrow's foot offset and clamps it to the view. The unit then flies there at 600 units
    /// per second in a hop that peaks 50 units high halfway, with the shadow staying on the ground.
    /// </summary>
    private IEnumerator MoveToPosByDrag(Vector3 pos) {
        this._battleHero.m_OnDragFlying = true;
        Vector3 curPos = this.transform.position;
        this.transform.position = pos;
        Vector3 tarPos = this.transform.localPosition - new Vector3(0, this.m_MovePicObj.transform.localPosition.y);
        tarPos = TileManager.ClampToView(tarPos);
        this.transform.position = curPos;
        if (this.transform.localPosition.x != tarPos.x) {
            this.FaceTo(tarPos);
        }
        this._unitRender.SwitchAniState(UnitState.IDLE);
        float dragTotalDis = TileManager.DistanceIgnoreZ(this.transform.localPosition, tarPos);
        float dragCurDis = 0f;
        curPos = this.transform.localPosition;
        while (dragCurDis < dragTotalDis) {
            float valueDis = Time.deltaTime * 600f;
            dragCurDis += valueDis;
            float y1 = Mathf.Sin((dragCurDis / dragTotalDis) * (float)Math.PI) * 50;
            curPos = TileManager.MoveTowards(curPos, tarPos, valueDis);
            this.SetPosition(new Vector2(curPos.x, curPos.y + y1));
            this.m_ShadowTrans.localPosition = this.m_OriginShadowPos + new Vector3(0, -y1);
            yield return null;
        }
        this.SetPosition(new Vector2(tarPos.x, tarPos.y));
        this.m_ShadowTrans.localPosition = this.m_OriginShadowPos;
        TileManager.pos2tile(this);
        // Drag energy is charged when the flight lands, and the AI restarts from the new tile.
        this.icon.ChangeEnergy(this.GetMobileEnergy());
        this.StartAI();
        this._battleHero.m_OnDragFlying = false;
    }

    /// <summary>
    /// Energy cost of a drag as a negative change, taken per profession from game value 20203; it
    /// is -3 when the row or hero data is missing or the profession is not listed.
    /// </summary>
    private int GetMobileEnergy() {
        _GAMEVAL_ valueXML = _GAMEDATA_<uint, _GAMEVAL_>.GetData(20203);
        if (valueXML == null || this._unitData._dbHeroData == null) {
            return -3;
        }
        switch (this._unitData._dbHeroData.HeroData.eProfessionType) {
            case TELRELIN.GameData._HERODATA_.ProfessionType.Saber:
                return -valueXML.Val1;
            case TELRELIN.GameData._HERODATA_.ProfessionType.Rider:
                return -valueXML.Val2;
            case TELRELIN.GameData._HERODATA_.ProfessionType.Caster:
                return -valueXML.Val3;
            case TELRELIN.GameData._HERODATA_.ProfessionType.Priest:
                return -valueXML.Val4;
            case TELRELIN.GameData._HERODATA_.ProfessionType.Pope:
                return -valueXML.Val5;
            case TELRELIN.GameData._HERODATA_.ProfessionType.Archer:
                return -valueXML.Val6;
        }
        return -3;
    }

    /// <summary>
    /// Stretches the arrow from its base toward pos and turns it to point there; the length is at
    /// least 90, so dx 100, dy 100 gives width 141 at 45°. Hiding resets it to 90 and no rotation,
    /// and dead units never show it.
    /// </summary>
    public void SetMovePic(bool status, Vector3 pos) {
        if (this._unitData._hp <= 0) {
            this.m_MovePicObj.SetActive(false);
            return;
        }
        this.m_MovePicObj.SetActive(status);
        if (status) {
            Vector3 euler = new Vector3(0, 0, 0);
            double xLenth = Math.Sqrt(Math.Pow((pos.x - this.m_MovePicObj.transform.position.x), 2) + Math.Pow((pos.y - this.m_MovePicObj.transform.position.y), 2));
            if (xLenth < 90) {
                xLenth = 90;
            }
            this.m_MovePic.width = (int)xLenth;
            float xValue = pos.x - this.m_MovePicObj.transform.position.x;
            float yValue = pos.y - this.m_MovePicObj.transform.position.y;
            double radius = Math.Atan2(yValue, xValue);
            double angle = radius / Math.PI * 180;
            euler = new Vector3(0, 0, (float)angle);
            this.m_MovePicObj.transform.localEulerAngles = euler;
        }
        else {
            this.m_MovePic.width = 90;
            this.m_MovePicObj.transform.localEulerAngles = Vector3.zero;
        }
    }

    /// <summary>
    /// Converts the pointer to a 1280 by 720 space centred on zero; on a 1920-wide screen, x 1440
    /// maps to 320. The handle is placed a fixed reach toward the pointer, from game value 81 or
    /// 250 when that is not positive. validMove compares raw screen distance from the press point
    /// with 50.
    /// </summary>
    private IEnumerator MoveAni() {
        float Xrate = 1280f / Screen.width;
        float Yrate = 720f / Screen.height;
        float fNewPosX = 0;
        float fNewPosY = 0;
        Vector3 startPos = Input.mousePosition;
        Vector3 pressPos = startPos;
        while (this.m_bPressState) {
            pressPos = Input.mousePosition;
            fNewPosX = pressPos.x * Xrate - 640f;
            fNewPosY = pressPos.y * Yrate - 360f;
            Vector3 tarPos = new Vector3(fNewPosX, fNewPosY, this.m_MovePicObj.transform.position.z);
            int moveRange = _GAMEDATA_<uint, _GAMEVAL_>.GetData(81).Val1;
            if (moveRange <= 0) {
                moveRange = 250;
            }
            Vector3 newPos = (tarPos - this.m_MovePicObj.transform.position).normalized * moveRange + this.m_MovePicObj.transform.position;
            this.m_DragObj.transform.position = newPos;
            this.validMove = Vector2.Distance(startPos, pressPos) > 50f;
            this.SetMovePic(this.validMove, this.m_DragObj.transform.position);
            yield return null;
        }
        yield break;
    }

    /// <summary>
    /// Loads this monster's special AI rows by group. When there are any, it starts the trigger
    /// clock from server time and tells BattleMain that special AI is in play.
    /// </summary>
    private void SetMobSpecialAI() {
        if (!this._unitData.IsMonster ||
            this._unitData._monsterData == null ||
            this._unitData._monsterData.uSpecialAIGroup == 0u) {
            return;
        }
        this.m_SpecialAIXmls = _GAMEDATA_<uint, _AI_SPECIAL_>.GetDataList().ToList().FindAll(x => x.uGroup == this._unitData._monsterData.uSpecialAIGroup);
        if (this.m_SpecialAIXmls.Count <= 0) {
            return;
        }
        this.m_MobBirthTime = GData.ServerTime;
        this._battleMain.m_IsTriggerMobSpecialAI = true;
    }

    /// <summary>
    /// Called each frame for monsters. The first row whose trigger holds becomes BattleMain's
    /// active special AI and shows its dialogue. An HP trigger also discards every TIME trigger,
    /// and each used row is removed.
    /// </summary>
    private void CheckSwapNextMobSpecialAI() {
        if (this.m_SpecialAIXmls.Count <= 0) {
            return;
        }
        bool hasAI = false;
        List<uint> delList = new List<uint>();
        foreach (_AI_SPECIAL_ ai in this.m_SpecialAIXmls) {
            switch (ai.eTriggerType) {
                case _AI_SPECIAL_.TriggerType.TIME:
                    if (this.m_MobBirthTime.AddSeconds(ai.fParam1) <= GData.ServerTime) {
                        this._battleMain.m_MobSpecialAI = ai;
                        delList.Add(ai.id);
                        hasAI = true;
                    }
                    break;
                case _AI_SPECIAL_.TriggerType.HP:
                    // HP is compared in percent: 300 of 1000 HP is 30, which fires a row whose
                    // threshold is 30 or more.
                    float hp = (float)this._unitData._hp / (float)this._unitData._maxHp * 100f;
                    if (hp <= ai.fParam1) {
                        this._battleMain.m_MobSpecialAI = ai;
                        List<uint> timeDels = this.m_SpecialAIXmls.FindAll(x => x.eTriggerType == _AI_SPECIAL_.TriggerType.TIME).Select(x => x.id).ToList();
                        delList.AddRange(timeDels);
                        delList.Add(ai.id);
                        hasAI = true;
                    }
                    break;
            }
            if (hasAI) {
                this.ShowAIDialogue();
                break;
            }
        }
        foreach (uint delID in delList) {
            _AI_SPECIAL_ xml = this.m_SpecialAIXmls.Find(x => x.id == delID);
            if (xml != null) {
                this.m_SpecialAIXmls.Remove(xml);
            }
        }
    }

    /// <summary>
    /// Shows the special AI line on the right of units left of x 390 and on the left otherwise,
    /// mirroring the bubble, then starts the fade three seconds later.
    /// </summary>
    private void ShowAIDialogue() {
        if (this._battleMain.m_MobSpecialAI == null) {
            return;
        }
        this.m_DialogueSprite.alpha = 1f;
        this.m_Dialogue.alpha = 1f;
        if (this.transform.localPosition.x < 390f) {
            this.m_AIDialogue.transform.localPosition = new Vector3(218f, 72f, -500f);
            this.m_DialogueSprite.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
            this.m_Dialogue.transform.localPosition = new Vector3(10, -2, -10);
        }
        else {
            this.m_AIDialogue.transform.localPosition = new Vector3(-218f, 72f, -500f);
            this.m_DialogueSprite.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
            this.m_Dialogue.transform.localPosition = new Vector3(-10, -2, -10);
        }
        this.m_Dialogue.text = this._battleMain.m_MobSpecialAI.pDialogue;
        this.m_AIDialogue.SetActive(true);
        this.m_DialogueAlpha = 1f;
        this.Invoke("AlterDialogueAlpha", 3f);
    }

    /// <summary>
    /// Fades the bubble, and CloseAIDialogue runs when the tween finishes, hiding it and spawning
    /// any support mob.
    /// </summary>
    private void AlterDialogueAlpha() {
        TweenAlpha tweenColor = this.m_AIDialogue.GetComponent<TweenAlpha>();
        tweenColor.onFinished.Clear();
        tweenColor.onFinished.Add(new EventDelegate(this, "CloseAIDialogue"));
        tweenColor.ResetToPlay();
    }

    private void CloseAIDialogue() {
        this.m_AIDialogue.SetActive(false);
        this.MakeMob();
    }

    /// <summary>
    /// Picks a target from the active special AI. STALKING takes players whose profession equals
    /// the first parameter, ranked by GetTarget. UNIQUE_PROTECT takes the highest HP for parameter
    /// 1 and the lowest for 2. A first parameter of 0 gives no target.
    /// </summary>
    private BattleUnit MobSpecialAIFindTarget() {
        if (!this._battleMain.m_IsTriggerMobSpecialAI) {
            return null;
        }
        if (this._battleMain.m_MobSpecialAI == null) {
            return null;
        }
        _AI_SPECIAL_ ai = this._battleMain.m_MobSpecialAI;
        if (ai.nParam2.ElementAtOrDefault(0) == 0) {
            return null;
        }
        BattleUnit tar = null;
        switch (ai.eActionType) {
            case _AI_SPECIAL_.ActionType.STALKING:
            List<BattleUnit> findUnits = this._battleMain._allPlayerUnitList.FindAll(x => (int)x._unitData._dbHeroData.HeroData.eProfessionType == (byte)ai.nParam2[0]);
            tar = GetTarget(this, findUnits);
            break;
            case _AI_SPECIAL_.ActionType.UNIQUE_PROTECT:
            foreach (BattleUnit unit in this._battleMain._allPlayerUnitList) {
                if (tar == null) {
                    tar = unit;
                }
                else {
                    if (ai.nParam2[0] == 1) {
                        if (tar._unitData._hp < unit._unitData._hp) {
                            tar = unit;
                        }
                    }
                    else if (ai.nParam2[0] == 2) {
                        if (tar._unitData._hp > unit._unitData._hp) {
                            tar = unit;
                        }
                    }
                }
            }
            break;
        }
        return tar;
    }

    /// <summary>
    /// Skips the unit itself and prefers the smallest row gap. A candidate can still win on squared
    /// tile distance when its row gap is not smaller, so the outcome depends on list order.
    /// </summary>
    public static BattleUnit GetTarget(BattleUnit unit, List<BattleUnit> list) {
        if (list.Count == 0) {
            return null;
        }
        BattleUnit tar = null;
        foreach (BattleUnit target in list) {
            if (target == unit) {
                continue;
            }
            if (tar == null) {
                tar = target;
            }
            else if (Mathf.Abs(target.tileY - unit.tileY) < Mathf.Abs(tar.tileY - unit.tileY)) {
                tar = target;
            }
            else if (TileManager.TileDisSqr(target, unit) < TileManager.TileDisSqr(tar, unit)) {
                tar = target;
            }
        }
        return tar;
    }

    /// <summary>
    /// For a SUPPORT special AI, spawns the listed monster at the table position shifted 1280 units
    /// per wave after the first; wave 3 with x 100 gives 2660. The mob faces left, is marked
    /// special, is registered with BattleMain and starts fighting, and the active special AI is
    /// then cleared.
    /// </summary>
    private void MakeMob() {
        if (!this._battleMain.m_IsTriggerMobSpecialAI ||
            this._battleMain.m_MobSpecialAI == null) {
            return;
        }
        _AI_SPECIAL_ ai = this._battleMain.m_MobSpecialAI;
        if (ai.eActionType != _AI_SPECIAL_.ActionType.SUPPORT) {
            return;
        }
        if (ai.nParam2.ElementAtOrDefault(0) == 0) {
            return;
        }
        _MONSTERDATA_ monsterData = _GAMEDATA_<uint, _MONSTERDATA_>.GetData((uint)ai.nParam2[0]);
        if (monsterData == null) {
            return;
        }
        float posx = ai.nParam3.ElementAtOrDefault(0) + 1280f * (this._battleMain._currentWave - 1);
        float posy = ai.nParam3.ElementAtOrDefault(1);
        float posz = ai.nParam3.ElementAtOrDefault(2);
        BattleUnit mob = GData.dataLoadManager.LoadUI<BattleUnit>("THSGUIEx/BattleWnd/Unit");
        Battle.UnitData unitData = new UnitData(monsterData, mob, mob.m_SDTransform);
        mob.Init(unitData, false);
        mob.transform.localPosition = new Vector3(posx, posy, posz);
        TileManager.pos2tile(mob);
        mob.FaceTo(mob.transform.localPosition + new Vector3(-1f, 0f));
        mob._unitData.m_IsSpecialMob = true;
        this._battleMain.AddHero(mob._battleHero);
        this._battleMain._allMonsterUnitList.Add(mob);
        mob._battleHero.m_lHeroID = 9999;
        mob.StartAI();
        this._battleMain.m_MobSpecialAI = null;
    }

    /// <summary>
    /// Overwrites the current equipment's ID with the hero's exclusive weapon and redraws it;
    /// ResetToExclusiveTemporary restores the weapon by switching back to the stored weapon index.
    /// </summary>
    public void ChangeToExclusiveTemporary() {
        _EQUIPDATA_ data = _EQUIPDATA_.GetExclusiveEquip(this._unitData._dbHeroData.heroID);
        if (data != null) {
            this._unitData._currentDBEquipData.uEquipID = data.id;
            this._unitRender.SetunitEquip(this._unitData._currentDBEquipData, true);
        }
    }

    public void HideToExclusiveTemporary() {
        this._unitRender.HideUnitEquip();
    }

    public void ResetToExclusiveTemporary() {
        this._unitData.SwitchWeapon(this._unitData._weaponIndex);
        this._unitRender.SetunitEquip(this._unitData._currentDBEquipData, true);
    }

    /// <summary>
    /// Keeps the current grid point as the previous one.
    /// </summary>
    public void SetOldV3() {
        this._oldpos = this._pos;
    }
}
