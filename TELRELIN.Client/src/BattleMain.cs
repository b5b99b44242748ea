/*
 * Runs one battle on the client, built from the server's create-battle packet or, for the
 * tutorial, from a fixed map with locally made heroes. CreateBattle loads the window and calls
 * Init, which builds the first wave's units and starts loading coroutines; WaitToStartBattle waits
 * on their ready flags, then starts every unit's AI, the countdown and the timers. During play
 * CheckEnd picks one of three paths: a revive prompt, the change-wave state, or SendBattleEndWin.
 * OnReviveCancel, OnGiveUp and the countdown send a losing or timed-out result instead. BattleEnd
 * takes the server's answer and the win or lose report follows. Nearly every method reads the two
 * live unit lists, players on the left and enemies on the right, and other code reaches the battle
 * through the static _instance.
 */
using TELRELIN;
using TELRELIN.Battle;
using TELRELIN.CommonFunction;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using Spine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class BattleMain : Battle
{
    /// <summary>
    /// 游戏倍速
    /// </summary>
    private static float _TimeScale = 1;

    /// <summary>
    /// The setter writes Unity's Time.timeScale, this stored value and the live instance's resume
    /// speed. Because of that, a later Pause(false) or cut-in end returns to the new speed.
    /// CreateBattle sets it before any instance exists, and then only the global scale and the
    /// field change.
    /// </summary>
    internal static float TimeScale
    {
        get
        {
            return _TimeScale;
        }
        set
        {
            Time.timeScale = value;
            if (_instance != null)
            {
                _instance.timeScale4pause = value;
            }
            _TimeScale = value;
        }
    }

    /// <summary>
    /// Both lists are copied as arrays into the win packet by SendBattleEndWin.
    /// </summary>
    public List<byte> bHeroSkillList = new List<byte>();
    public List<byte> bEquipSkillList = new List<byte>();
    /// <summary>
    /// AddHero adds one for each pair of heroes on a side that has a relation passive. The total is
    /// sent with a win.
    /// </summary>
    private int nRelatedSkillCount;

    /// <summary>
    /// The one live battle. It is assigned by the window-load callback and cleared in OnDestroy.
    /// CreateBattle and CreateTutorialBattleWnd return at once while it is set, so a second battle
    /// can't be stacked on the first.
    /// </summary>
    public static BattleMain _instance = null;
    /// <summary>
    /// Running creation counter. Each new unit takes the incremented value as m_lHeroID, so IDs go
    /// 1, 2, 3 and on across heroes, enemies and summons in creation order. GetReviveData rewinds
    /// it to 0 while it rebuilds the heroes.
    /// </summary>
    private ushort unitOrder = 0;
    

    //退出widow
    public GameObject _exitWnd;

    //地图配置点
    public Transform _allPoint;

    //单位预制
    public Transform _allUnit;

    //技能特效预制
    public Transform _effectArea;

    /// <summary>
    /// 当前波数
    /// </summary>
    public int _currentWave = 1;

    /// <summary>
    /// 最大波数
    /// </summary>
    public int _maxWave = 0;

    /// <summary>
    /// 副本难度
    /// </summary>
    public int _mapDifficulty = 0;

    /// <summary>
    /// Seed from the server. It seeds CommonFunction.battleRandom and the enemy-type pick in the
    /// spawn methods, and every end packet sends it back.
    /// </summary>
    public int _RandSeed = 0;

    public BattleMainUI _battleMainUI = null;
    public PVPAutomaticSkill _PVPAutomaticSkill = null;

    /// <summary>
    /// Handle of the PVP auto-skill coroutine. WaitToStartBattle and PVPChangeWave stop the old one
    /// before starting another, so two never run at once.
    /// </summary>
    private Coroutine m_AutomaticPlaySkill = null;

    /// <summary>
    /// 所有单位列表
    /// </summary>
    public List<BattleUnit> _allPlayerUnitList = new List<BattleUnit>(); // 玩家已存活的单位
    public List<BattleUnit> _allMonsterUnitList = new List<BattleUnit>(); // 敌人已存活单位
    private List<BattleUnit> allUnitList = new List<BattleUnit>();
    /// <summary>
    /// Builds a new list on every read, heroes first and then enemies. Callers get a snapshot, so
    /// units added to or removed from the source lists during their loop do not disturb it. The
    /// cost is one allocation per read.
    /// </summary>
    public List<BattleUnit> _allUnitList
    {
        get
        {
            allUnitList = new List<BattleUnit>();
            allUnitList.AddRange(_allPlayerUnitList);
            allUnitList.AddRange(_allMonsterUnitList);
            return allUnitList;
        }
    }

    /// <summary>
    /// Attackers whose skill warning is showing. CheckDangerWarning tests each hero against them,
    /// and ChangeWave empties the set at every wave start.
    /// </summary>
    public HashSet<BattleUnit> m_MonsterSkillDisplayAttacker = new HashSet<BattleUnit>();

    public class UnitIconSkill
    {
        public PlayerUnitIcon m_UnitIcon;
        public SkillData m_IconSkill;
    }
    internal List<UnitIconSkill> m_UnitIconSkillOrderList = new List<UnitIconSkill>();

    /// <summary>
    /// 棋盘上面的所有下落点列表
    /// </summary>
    public List<Transform> _allPointList = new List<Transform>();

    /// <summary>
    /// 战斗类
    /// </summary>
    public BattleMap _battleMap;

    /// <summary>
    /// 战斗遮罩
    /// </summary>
    public GameObject _battleMask;
    // 怪物特殊能力item
    public GameObject _MonsterAtkAddAnim;

    /// <summary>
    /// 地图的数据的XML数据
    /// </summary>
    private _MAPDATA_ _mapData;

    /// <summary>
    /// 地图组别XML数据
    /// </summary>
    private _MAPAREADATA_ _mapAreaData;

    /// <summary>
    /// 创建战场协议
    /// </summary>
    public M2C_CreateBattle _battleCreateProtocol;

    /// <summary>
    /// 战斗结束协议
    /// </summary>
    private M2C_BattleEnd _battleEndProtocol;

    public Sprite2DShow _sprite2DShow;

    public SceneEffect m_SceneEffect;

    /// <summary>
    /// Start of the current wait for the monster special buff; DateTime.MinValue turns the wait
    /// off. In this class it gets a real time only in WaitToStartBattle, GetReviveData,
    /// ChangeWave's end and the trigger itself. AddMonsterSpecialBuff sets it back to MinValue, so
    /// the buff fires at most once between those points.
    /// </summary>
    private DateTime m_MobTime = DateTime.MinValue;
    /// <summary>
    /// How many heroes have finished MoveUnitToNextWave. ChangeWave resets it and waits until it
    /// reaches the hero count.
    /// </summary>
    private int reachedUnit;
    /// <summary>
    /// True when the player's map records hold no entry for this map at this difficulty. It is
    /// handed to the win report.
    /// </summary>
    private bool firstTime;
    /// <summary>
    /// Result entries sent with the end packets. In 3v3 each won wave adds one entry with cAction
    /// 8, and CheckPVPEnd and EndTimeCheckEndBattle count those entries. A revive adds one entry
    /// with cAction 2.
    /// </summary>
    public List<BattleResultAuthData> authDatas = new List<BattleResultAuthData>();
    /// <summary>
    /// Left-side send entries of the current wave. Revive rebuilds heroes from them, the win packet
    /// takes hero and equipment data from them, and the report voices pick a hero from them when
    /// none is alive.
    /// </summary>
    private BattleSendHero[] originPlayerUnit;
    /// <summary>
    /// Owner name of the last hero not owned by the logged-in player. Each hero-creating call
    /// resets it to null first.
    /// </summary>
    internal string battleFriendName = null;
    /// <summary>
    /// True while a hero cut-in holds the other units. Pause reads it to avoid overwriting the
    /// saved speed.
    /// </summary>
    private bool isPauseForCutin = false;


    /// <summary>
    /// Team-wide passives collected by AddHero, keyed by skill id, so the same skill from two units
    /// is stored once. The left dictionary is applied to every hero and the right one to every
    /// enemy, in each case after the whole side has been created.
    /// </summary>
    Dictionary<uint, _PASSIVESKILLDATA_> m_LeftGlobalPassiveSkills = new Dictionary<uint, _PASSIVESKILLDATA_>();
    Dictionary<uint, _PASSIVESKILLDATA_> m_RightGlobalPassiveSkills = new Dictionary<uint, _PASSIVESKILLDATA_>();

    /// <summary>
    /// Whether the last cleared map was new. SetPlayerPrefs recomputes it and the win report
    /// receives it once before it is set to false.
    /// </summary>
    private bool _isLastMapNew = true;
    /// <summary>
    /// Enemy table for the chosen difficulty. The key is the wave index from 0, read as
    /// [_currentWave - 1], and the value holds counts that are summed into that wave's enemy total.
    /// Its Count is the number of waves.
    /// </summary>
    private Dictionary<int, List<int>> _createEnemyWave = new Dictionary<int, List<int>>();
    public List<BattleHeroCutIn> m_BHeroCutInS = new List<BattleHeroCutIn>();
    /// <summary>
    /// Speed restored when Pause(false) runs or a cut-in ends. It is written by the TimeScale
    /// setter, by Pause and by PauseForCutin.
    /// </summary>
    private float timeScale4pause = 1f;
    public SortedList<string, GameObject> m_PreloadEffects = new SortedList<string, GameObject>();
    public SortedList<string, AudioClip> m_PreloadSound = new SortedList<string, AudioClip>();

    private PopupWnd m_PopupEndWnd = null;

    /// <summary>
    /// Server time at which the countdown ends. TimeCountdownEndBattle moves it later for paused
    /// time and shifts it to follow game speed.
    /// </summary>
    [HideInInspector]
    public DateTime m_EndCountdownTime = new DateTime();
    public UILabel m_CountdownTime;
    bool m_IsPause = false;
	/// <summary>
	/// Time.time when ChangeWave began. It caps the wait for heroes to arrive at 5 game seconds.
	/// </summary>
	float m_RunningTime = 0;
    public const float BATTLE_END_TIME = 180;  // unit:秒 battle倒數
    public const float MINERAL_WAR_BATTLE_END_TIME = 90;  // unit:秒 battle倒數
    private const float c_TowerBossBattleTimeLimit = 180;
    public bool m_IsEndAllEffect = false;
    public bool m_IsTriggerMobSpecialAI = false;
    public _AI_SPECIAL_ m_MobSpecialAI;
    bool m_bOpenPVP = false;
    /// <summary>
    /// These load flags are set by the coroutines started in Init. WaitToStartBattle starts the
    /// fight only when all five are true, or after 10000 frames.
    /// </summary>
    bool m_bPlayerUnitReady = false;
    bool m_bMonsterUnitReady = false;
    bool m_Sprite2DShowReady = false;
    bool m_SceneEffectReady = false;
    bool m_SkillEffectReady = false;
    private C2M_BattleEnd m_SendBattleEnd; // 防止BattleEnd重工
    /// <summary>
    /// Set by BattleEnd and TutorialEndBattle. From then on Update keeps forcing the report until
    /// one is shown.
    /// </summary>
    public bool isEnd;

    public bool m_isPauseForCutin
    {
        get
        {
            return isPauseForCutin;
        }
    }

    public bool IsMainPause
    {
        get
        {
            return m_IsPause;
        }
    }

    public bool IsOpenPVP
    {
        get
        {
            return m_bOpenPVP;
        }
    }

    #region 特效路徑
    public const string BUFF_EFFECT_POI = "Data/par/Skill/00/01";
    public const string BUFF_EFFECT_FRE = "Data/par/Skill/00/02";
    public const string BUFF_EFFECT_PET = "Data/par/Skill/00/03";
    public const string BUFF_EFFECT_DEA = "Data/par/Skill/00/04";
    public const string BUFF_EFFECT_DIZ = "Data/par/Skill/00/05";
    public const string BUFF_EFFECT_PAR = "Data/par/Skill/00/06";
    public const string BUFF_EFFECT_DEF = "Data/par/Skill/00/07";
    public const string BUFF_EFFECT_ATK = "Data/par/Skill/00/08";
    public const string BUFF_EFFECT_SIL = "Data/par/Skill/00/09";
    public const string BUFF_EFFECT_LES = "Data/par/Skill/00/10";
    public const string BUFF_EFFECT_CRI = "Data/par/Skill/00/11";
    public const string BUFF_EFFECT_ADD = "Data/par/Skill/00/12";
    public const string BUFF_EFFECT_ADDC = "Data/par/Skill/00/13";
    public const string BUFF_EFFECT_VAM = "Data/par/Skill/00/14";
    public const string BUFF_EFFECT_CLE = "Data/par/Skill/00/15";
    public const string BUFF_EFFECT_FEA = "Data/par/Skill/00/16";
    public const string BUFF_EFFECT_REP = "Data/par/Skill/00/17";
    public const string BUFF_EFFECT_INV = "Data/par/Skill/00/sp02";
    public const string BUFF_EFFECT_INVC = "Data/par/Skill/00/sp02c";
    public const string BUFF_EFFECT_PHY = "Data/par/Skill/00/sp02r";
    public const string BUFF_EFFECT_MAG = "Data/par/Skill/00/sp02b";
    public const string BUFF_EFFECT_CHG = "Data/par/Skill/00/sp01";
    public const string BUFF_EFFECT_NEGATIVE = "Data/par/Skill/00/07-";
    public const string BUFF_EFFECT_NEGATIVE_ADD = "Data/par/Skill/100501/100501hit";
    public const string BUFF_EFFECT_NEGATIVE_ADDC = "Data/par/Skill/00/14b";
    public const string BUFF_EFFECT_SHIELD = "Data/par/Skill/00/07shield";
    public const string BUFF_EFFECT_DELETE_SHIELD = "Data/par/Skill/00/07-";

    public const string BUFF_EFFECT_ATK_SPEED = "Data/par/Skill/00/17seed";
    public const string BUFF_EFFECT_DISABLE_HERO_SKILL = "Data/par/Skill/00/16Disable";
    /// <summary>
    /// Maps each buff effect path to a small code. The code keys each unit's m_BuffEffectIDs and
    /// m_BuffEffectObjs, so a unit carries at most one live effect per code.
    /// BUFF_EFFECT_DELETE_SHIELD has the same string as BUFF_EFFECT_NEGATIVE and so shares code 21.
    /// BUFF_EFFECT_SHIELD is not listed, because SetShowShieldEffect handles shields without codes.
    /// </summary>
    public static readonly Dictionary<string, byte> tBuffEffectDic = new Dictionary<string, byte>()
    {
        {BUFF_EFFECT_POI, 0 },
        {BUFF_EFFECT_FRE, 1 },
        {BUFF_EFFECT_PET, 2 },
        {BUFF_EFFECT_DEA, 3 },
        {BUFF_EFFECT_DIZ, 4 },
        {BUFF_EFFECT_PAR, 5 },
        {BUFF_EFFECT_DEF, 6 },
        {BUFF_EFFECT_ATK, 7 },
        {BUFF_EFFECT_SIL, 8 },
        {BUFF_EFFECT_LES, 9 },
        {BUFF_EFFECT_CRI, 10 },
        {BUFF_EFFECT_ADD, 11 },
        {BUFF_EFFECT_ADDC, 12 },
        {BUFF_EFFECT_VAM, 13 },
        {BUFF_EFFECT_CLE, 14 },
        {BUFF_EFFECT_FEA, 15 },
        {BUFF_EFFECT_REP, 16 },
        {BUFF_EFFECT_INV, 17 },
        {BUFF_EFFECT_PHY, 18 },
        {BUFF_EFFECT_MAG, 19 },
        {BUFF_EFFECT_CHG, 20 },
        {BUFF_EFFECT_NEGATIVE, 21 },
        {BUFF_EFFECT_NEGATIVE_ADD, 22 },
        {BUFF_EFFECT_NEGATIVE_ADDC, 23 },
        {BUFF_EFFECT_INVC, 24 },
        {BUFF_EFFECT_ATK_SPEED, 25 },
        {BUFF_EFFECT_DISABLE_HERO_SKILL, 26 },
    };
    #endregion
    #region 教學用

    /// <summary>
    /// Set when the win or lose animation starts. Update then stops forcing the report, and waiting
    /// ForcedShowReport copies end without acting.
    /// </summary>
    private bool IsShowReport;
    #endregion
    #region awake
    /// <summary>
    /// Registration order matters: other methods switch states by number, and the inline comments
    /// tie 1 to NormalBattle and 2 to BattleChangeWave.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        _stateManager.RegistState(new NormalBattle(this));
        _stateManager.RegistState(new BattleChangeWave(this));
        _stateManager.RegistState(new BattleWin(this));
        _stateManager.RegistState(new BattleLose(this));
        List<Transform> ttList = new List<Transform>();
        // Enumerating a Transform yields its direct children, so _allPointList holds the drop
        // points in hierarchy order.
        foreach (Transform ttPoint in _allPoint)
        {
            ttList.Add(ttPoint);
        }
        _allPointList = ttList;
    }
    #endregion
    #region update
    /// <summary>
    /// Once the end packet has arrived and no report shows, a new ForcedShowReport copy starts on
    /// every frame. The first copy to finish its 3-second wait calls StopAllCoroutines, which ends
    /// the copies still waiting.
    /// </summary>
    public override void Update()
    {
        if (isEnd && _battleEndProtocol != null && !IsShowReport)
        {
            StartCoroutine(ForcedShowReport(3));
        }
    }
    /// <summary>
    /// Fallback in case the end animation never opens a report. In an activity boss fight whose win
    /// report is already open, it does nothing. Otherwise, after the delay, a win or boss fight
    /// opens ShowWinReport and a loss opens ShowLoseReport, each only if that report is not already
    /// on screen.
    /// </summary>
    IEnumerator ForcedShowReport(float time)
    {
        if (_battleEndProtocol.cBattleType == (byte)C2M_CreateBattle.BattleType.ACTIVITY_FIGHT_BOSS)
        {
            if (BattleReportWin.g_Instance != null)
            {
                yield break;
            }
        }
        yield return new WaitForSeconds(time);
        if (IsShowReport)
        {
            yield break;
        }
        // Stops the other waiting copies and any battle coroutines still running before the report
        // takes over.
        StopAllCoroutines();
        if (_battleEndProtocol.isLeftWin || _battleEndProtocol.cBattleType == (byte)C2M_CreateBattle.BattleType.ACTIVITY_FIGHT_BOSS)
        {
            if (BattleReportWin.g_Instance == null)
            {
                StartCoroutine(ShowWinReport());
                yield break;
            }
        }
        if (!_battleEndProtocol.isLeftWin)
        {
            if (BattleReportLose.g_Instance == null)
            {
                StartCoroutine(ShowLoseReport());
            }
        }
    }
    #endregion
    #region create battle
    public static IEnumerator CreateBattle(M2C_CreateBattle protocol)
    {
        // Guard against a second battle while one is loaded.
        if (_instance != null)
        {
            yield break;
        }
        MainScreenControll.g_Instance.m_DisAbleObj[6].SetActive(false);
        MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(false);
        TimeScale = 1;
        //載入並Stack UI
        yield return GData.dataLoadManager.LoadUIAsync<BattleMain>("THSGUIEx/BattleWnd/BattleMainWnd", new Action<BattleMain>(wnd => _instance = wnd));
        _instance._battleMainUI = _instance.GetComponent<BattleMainUI>();
        // Only PVP-style battles (mineral war, 1v1, 3v3) keep the input mask on and get the
        // auto-skill component. Init later relies on _PVPAutomaticSkill being non-null only for
        // these types.
        if (protocol.cBattleType == (byte)C2M_CreateBattle.BattleType.MINERAL_WAR || protocol.cBattleType == (byte)C2M_CreateBattle.BattleType.PVP_1V1 || protocol.cBattleType == (byte)C2M_CreateBattle.BattleType.PVP_3V3)
        {
            _instance._battleMask.SetActive(true);
            _instance._PVPAutomaticSkill = _instance.GetComponent<PVPAutomaticSkill>();
        }
        yield return _instance.Init(protocol);
    }
    /// <summary>
    /// Needs _battleMainUI set first, which CreateBattle does. SetPlayerUnitCo and SetMonsterUnitCo
    /// have no yield before their end, so StartCoroutine runs each to completion right here. The
    /// unit lists are therefore full before BattleUIAndSceneEffect hands them to the UI. The method
    /// returns at once, and WaitToStartBattle starts the fight when loading is done.
    /// </summary>
    public IEnumerator Init(M2C_CreateBattle protocol)
    {
        // Cleared at the start of every battle because the list is static and would otherwise
        // carry positions over from the last battle.
        BattleUnit.diePos.Clear();
        transform.SetParent(GData.m_MainPanel.transform);
        MainScreenControll.g_Instance.OpenBattleWnd();
        _battleCreateProtocol = protocol;
        _mapData = _GAMEDATA_<uint, _MAPDATA_>.GetData(protocol.uMapID);
        _battleMap.InitBG(_GAMEDATA_<uint, _MAPBGDATA_>.GetData(_mapData.uMapBGXID));
        _RandSeed = protocol.iRandSeed;
        // The shared battle random is reseeded from the server seed, so its draws repeat for the
        // same seed.
        CommonFunction.battleRandom = new TELRELIN.Random(_RandSeed);
        _mapAreaData = _GAMEDATA_<uint, _MAPAREADATA_>.GetData(_mapData.uAreaXID);
        _mapDifficulty = protocol.cMapDifficulty;
        DB_MAP_DATA tMapData = GData.PlayerParams.m_Maps.Values.FirstOrDefault(r => r.uMapXID == _mapData.id && r.cMapDifficulty == _mapDifficulty);
        // firstTime is true when the player has no record of this map at this difficulty.
        firstTime = tMapData == null;
        _currentWave = 1;
        TileManager.SetWave(_currentWave);
        SetMapWave(_mapData);
        // The wave count comes from the enemy table, so a map with three wave entries at this
        // difficulty gives _maxWave 3.
        _maxWave = _createEnemyWave.Count;
        _battleMainUI.SetBattleWaveNumber(_currentWave, _maxWave);
        // Only left-side entries of wave 1 become heroes now. In 3v3, PVPChangeWave pulls each
        // later wave's entries.
        originPlayerUnit = protocol.aBSHero.Where(r => r.bLeft && r._currentWave == _currentWave).ToArray();
        StartCoroutine(SetPlayerUnitCo(originPlayerUnit));
        if (_battleCreateProtocol.cBattleType == (byte)C2M_CreateBattle.BattleType.MINERAL_WAR || _battleCreateProtocol.cBattleType == (byte)C2M_CreateBattle.BattleType.PVP_1V1 || _battleCreateProtocol.cBattleType == (byte)C2M_CreateBattle.BattleType.PVP_3V3)
        {
            StartCoroutine(SetOtherPlayerHeroUnitCo(protocol.aBSHero.ToList().FindAll(r => !r.bLeft && r._currentWave == _currentWave), false));
            m_bOpenPVP = true;
        }
        else
        {
            StartCoroutine(SetMonsterUnitCo(false));
        }
        Debug.Log("preLoad Start");
        // These run side by side; each sets one ready flag that WaitToStartBattle polls.
        // CheckDangerWarning runs until stopped.
        StartCoroutine(Sprite2DShowPreLoad());
        StartCoroutine(BattleUIAndSceneEffect());
        StartCoroutine(PreloadSkillEffect());
        StartCoroutine(WaitToStartBattle());
        StartCoroutine(CheckDangerWarning());
        yield break;
    }

    /// <summary>
    /// Every 0.1 game seconds, marks each living hero that a pending enemy skill would hit, and
    /// shows the countdown of the first such attacker. Line skills use the hero's distance from a
    /// 1280-unit ray. Circle skills use the distance from the hint circle, or from the attacker's
    /// target when there is no circle. StopAllCoroutines ends this loop, and PauseForCutin and
    /// ChangeWave start it again.
    /// </summary>
    IEnumerator CheckDangerWarning()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            // With no warned attackers, the markers keep whatever state they already have.
            if (m_MonsterSkillDisplayAttacker.Count <= 0) continue;
            // Reverse walks the set in the opposite order to its own enumeration. The first
            // attacker found to threaten a hero decides the countdown shown.
            IEnumerable<BattleUnit> attackers = m_MonsterSkillDisplayAttacker.Reverse();
            foreach (var player in _allPlayerUnitList)
            {
                BattleUnitRender playerRender = player._unitRender;
                if (playerRender.CheckTutorialDangerWarn()) continue;
                if (player._unitData._hp <= 0) continue;
                bool flag = false;
                BattleUnit BestAttackTarget = null;
                foreach (var attackTarget in attackers)
                {
                    SkillData _skillData = attackTarget._skillData;
                    if (_skillData == null) continue;
                    if (_skillData._effectRange == _SKILLDATA_.EffectRange.Line)
                    {
                        // A zero attack vector means no stored direction, so the ray aims at this
                        // hero. Otherwise the ray aims at the stored offset from the attacker.
                        Vector3 _AttackVector = attackTarget._AttackVector == Vector3.zero ? player.transform.localPosition : attackTarget.transform.localPosition + attackTarget._AttackVector;
                        Vector3 tempVec = _AttackVector - attackTarget.transform.localPosition;
                        tempVec.Normalize();
                        // The ray is stretched to 1280 units from the attacker. If the direction
                        // is zero, Normalize leaves it zero, the length becomes 0 and the
                        // short-ray branch below applies.
                        _AttackVector = attackTarget.transform.localPosition + tempVec * 1280;
                        float arrowLength = Utility.lineSpace(attackTarget.transform.localPosition.x, attackTarget.transform.localPosition.y, _AttackVector.x, _AttackVector.y);
                        float lengthU = Utility.lineSpace(attackTarget.transform.localPosition.x, attackTarget.transform.localPosition.y, player.transform.localPosition.x, player.transform.localPosition.y);
                        float lengthV = Utility.lineSpace(_AttackVector.x, _AttackVector.y, player.transform.localPosition.x, player.transform.localPosition.y);
                        // Law of cosines. When V² > U² + L², the angle at the attacker is obtuse,
                        // so the hero is behind it. Example: attacker (0,0), ray end (1280,0),
                        // hero (-100,0): 1380² = 1,904,400 > 100² + 1280² = 1,648,400, so no
                        // danger.
                        if (lengthV * lengthV > lengthU * lengthU + arrowLength * arrowLength)
                        {
                            flag = false;
                        }
                        else
                        {
                            float temp = 0;
                            // A hero sitting on the attacker or the ray end counts as distance 0.
                            // A ray of length about 0 falls back to the straight distance from the
                            // attacker.
                            if (lengthV <= .01 || lengthU <= .01)
                            {
                                temp = 0;
                            }
                            else if (arrowLength <= 0.1f)
                            {
                                temp = lengthU;
                            }
                            else
                            {
                                // Heron's formula gives the triangle's area, and 2·area/base is
                                // the hero's distance from the ray. Example: attacker (0,0), end
                                // (1280,0), hero (640,100): U = V ≈ 647.8, area = 64,000, distance
                                // = 2·64,000/1280 = 100.
                                float P = (arrowLength + lengthU + lengthV) / 2;
                                float S = (float)Math.Sqrt(P * (P - arrowLength) * (P - lengthU) * (P - lengthV));
                                temp = 2 * S / arrowLength;
                            }
                            // The line hint gets 50% slack. With _attackRange 80 the limit is 120,
                            // so the 100-unit hero above is marked. A range of 0 or less never
                            // marks.
                            flag = _skillData._attackRange > 0 && temp <= _skillData._attackRange * 1.5f;
                        }
                    }
                    else if (_skillData._effectRange == _SKILLDATA_.EffectRange.Circle)
                    {
                        GameObject tarSkillHintCircle = attackTarget._unitRender.m_TarSkillHintCircle;
                        // Uses the hint circle's position when one is shown, otherwise the
                        // attacker's current target. Both use world positions, unlike the line
                        // case.
                        Vector3 _AttackVector = tarSkillHintCircle == null ? attackTarget._attackTarget.transform.position : tarSkillHintCircle.transform.position;
                        flag = Vector2.Distance(_AttackVector, player.transform.position) <= _skillData._attackRange;
                    }
                    if (flag)
                    {
                        BestAttackTarget = attackTarget;
                        break;
                    }
                }
                // The danger object is hidden by alpha rather than SetActive(false), so once
                // activated it stays active and only fades.
                GameObject _Danger = playerRender.m_Danger;
                var _Sprites = _Danger.GetComponentsInChildren<UISprite>();
                var _Labels = _Danger.GetComponentsInChildren<UILabel>();
                
                if (flag)
                {
                    playerRender.m_DangerReciprocal.text = BestAttackTarget.m_AttackDisplayTime.ToString("0.0");
                    foreach (var _Sprite in _Sprites) { _Sprite.alpha = 1f; }
                    foreach (var _Label in _Labels) { _Label.alpha = 1f; }
                    _Danger.SetActive(true);
                }
                else
                {
                    foreach (var _Sprite in _Sprites) { _Sprite.alpha = 0f; }
                    foreach (var _Label in _Labels) { _Label.alpha = 0f; }
                } // if (flag) ~ else
            } // foreach (_allPlayerUnitList)
        } // while true
    }

    /// <summary>
    /// 預先載入sprite
    /// </summary>
    /// <returns></returns>
    private IEnumerator Sprite2DShowPreLoad() {
        // Sets its flag only after InitEffectObj finishes.
        yield return Sprite2DShow.InitEffectObj();
        m_Sprite2DShowReady = true;
    }
    /// <summary>
    /// 介面創立
    /// </summary>
    /// <returns></returns>
    private IEnumerator BattleUIAndSceneEffect()
    {
        // Hands the already built hero list to the UI and enters state 1. The 0.1-second wait
        // gives the scene effect a moment before the flag is set.
        _battleMainUI.Init(_mapData, _allPlayerUnitList, m_bOpenPVP);
        _stateManager.SwitchState(1);
        m_SceneEffect = GetComponent<SceneEffect>();
        m_SceneEffect.SetData(_mapData.stSceneEffect, transform);
        yield return new WaitForSeconds(0.1f);
        m_SceneEffectReady = true;
    }
    /// <summary>
    /// 預先載入特效
    /// </summary>
    /// <returns></returns>
    private IEnumerator PreloadSkillEffect()
    {
        List<_SKILLDATA_> allskillList = new List<_SKILLDATA_>();
        foreach (var battleSendHero in _battleCreateProtocol.aBSHero)
        {
            if (battleSendHero.aDBHero == null) continue;
            if (battleSendHero.aDBHero.HeroData == null) continue;

            _SKILLDATA_ tSkillData = _GAMEDATA_<uint, _SKILLDATA_>.GetData(battleSendHero.aDBHero.HeroData.uNormalAttack);
            if (tSkillData != null && !allskillList.Contains(tSkillData))
            {
                allskillList.Add(tSkillData);
            }
            _SKILLDATA_ tSkillData2 = _GAMEDATA_<uint, _SKILLDATA_>.GetData(battleSendHero.aDBHero.HeroData.uNormalAttack2);
            if (tSkillData2 != null && !allskillList.Contains(tSkillData2))
            {
                allskillList.Add(tSkillData2);
            }
            _SKILLDATA_ tSkillData3 = _GAMEDATA_<uint, _SKILLDATA_>.GetData(battleSendHero.aDBHero.HeroData.uHeroSkill);
            if (tSkillData3 != null && !allskillList.Contains(tSkillData3))
            {
                allskillList.Add(tSkillData3);
            }
            _SKILLDATA_ tSkillData4 = _GAMEDATA_<uint, _SKILLDATA_>.GetData(battleSendHero.aDBHero.HeroData.uHeroSkill2);
            if (tSkillData4 != null && !allskillList.Contains(tSkillData4))
            {
                allskillList.Add(tSkillData4);
            }
        }
        foreach (uint i in _mapData.uMonsters)
        {
            _MONSTERDATA_ tMonsterData = _GAMEDATA_<uint, _MONSTERDATA_>.GetData(i);
            if (tMonsterData == null) continue;
            // uNormalAttack is indexed by difficulty, so the table needs an entry for every
            // difficulty the map allows.
            _SKILLDATA_ tSkillData = _GAMEDATA_<uint, _SKILLDATA_>.GetData(tMonsterData.uNormalAttack[_mapDifficulty]);
            if (tSkillData != null && !allskillList.Contains(tSkillData))
            {
                allskillList.Add(tSkillData);
            }
            foreach (var ai in tMonsterData.aAIs)
            {
                // One AI entry may hold several ids joined by ';'; parts that don't parse as uint
                // are skipped.
                foreach (string s2 in ai.Split(';'))
                {
                    uint aiid;
                    if (uint.TryParse(s2, out aiid))
                    {
                        var aidat = _GAMEDATA_<uint, _AIDATA_>.GetData(aiid);
                        if (aidat != null)
                        {
                            foreach (var skillid in aidat.uActSkills)
                            {
                                _SKILLDATA_ tSkillData1 = _GAMEDATA_<uint, _SKILLDATA_>.GetData(skillid);
                                if (tSkillData1 != null && !allskillList.Contains(tSkillData1))
                                {
                                    allskillList.Add(tSkillData1);
                                }
                            }
                        }
                    }
                }
            }
        }
        GameObject tmpObj = null;
        int nMaxDestoryTime = 0;
        foreach (_SKILLDATA_ skill in allskillList)
        {
            foreach (_EFFECTDATA_ effectdata in _EFFECTDATA_.Range(skill.uSkillGroup))
            {
                // Only effect types that create particles are warmed up; other effect rows load
                // nothing.
                if (effectdata.cType == _EFFECTDATA_.Type.CreateAttackerParticle || effectdata.cType == _EFFECTDATA_.Type.CreateAttackerParticle1
                    || effectdata.cType == _EFFECTDATA_.Type.CreateDefenderParticle
                    || effectdata.cType == _EFFECTDATA_.Type.CreateWorldParticle
                    || effectdata.cType == _EFFECTDATA_.Type.CreatePointParticle
                    || effectdata.cType == _EFFECTDATA_.Type.CreateThrowParticle || effectdata.cType == _EFFECTDATA_.Type.CreateFlyObjectParticle
                    || effectdata.cType == _EFFECTDATA_.Type.CreatePointAllTargetParticle)
                {
                    GameObject go = GData.dataLoadManager.LoadObject(effectdata.pParam);
                    if (go == null) continue;
                    tmpObj = Instantiate<GameObject>(go);
                    if (tmpObj == null) continue;
                    // nParam[4] is the effect's life in ten-thousandths of a second: 15000
                    // destroys the copy after 1.5 s. The largest value is kept for the final wait.
                    if (nMaxDestoryTime < effectdata.nParam[4])
                    {
                        nMaxDestoryTime = effectdata.nParam[4];
                    }
                    tmpObj.transform.parent = _effectArea;
                    // Parked at y -1200 under _effectArea so the copy is instantiated, and its
                    // assets loaded, without being seen.
                    tmpObj.transform.localPosition = new Vector3(0, -1200, 20);
                    Destroy(tmpObj, effectdata.nParam[4] / 10000.0f);
                    // One instantiation per frame spreads the loading cost.
                    yield return new WaitForEndOfFrame();
                }
            }
        }
        // Waits the longest life seen, so copies made at the end are gone before the flag is set.
        yield return new WaitForSeconds(nMaxDestoryTime / 10000.0f);
        m_SkillEffectReady = true;
    }
    /// <summary>
    /// Starts the fight once loading is done. It closes the loading board, plays a start voice, the
    /// banner and the music, starts every unit's AI, starts the PVP auto-skill, the countdown for
    /// timed battle types and the monster buff check, and finally the play timer.
    /// </summary>
    private IEnumerator WaitToStartBattle()
    {
        // 等待背景、單位、技能物件的載入
        int tCount = 0;
        while (!m_bPlayerUnitReady || !m_bMonsterUnitReady || !m_Sprite2DShowReady || !m_SceneEffectReady || !m_SkillEffectReady)
        {
            tCount++;
            // After 10000 frames the fight starts even if some flag is still false.
            if (tCount > 10000)
            {
                break;
            }
            yield return new WaitForEndOfFrame();
        }
        LoadingBoard.SetCanClose();
        yield return null;
        // If the battle was torn down during loading while the tutorial is open, control goes back
        // to the tutorial instead.
        if (_instance == null && TutorialWnd.g_Instance != null)
        {
            TutorialWnd.g_Instance.SetActive(true);
            TutorialWnd.g_Instance.RestartBattleMain();
            yield break;
        }
        // A random living hero's battle-start voice; a hero with no voice row plays nothing.
        _HEROVOICE_ heroVoiceData = _GAMEDATA_<uint, _HEROVOICE_>.GetData(_allPlayerUnitList[Utility.GetRandomInt(0, _allPlayerUnitList.Count - 1)]._battleHero.m_DBHeroData.heroID);
        if (heroVoiceData != null)
        {
            GData.PlayVoice(GData.dataLoadManager.LoadAudioClip(heroVoiceData.pBattleStartVTalk), true);
        }
        _sprite2DShow = Sprite2DShow.CreateSprite2DShow(transform, new Vector3(-1, 0, -1000), Sprite2DShow.BATTLE_START);
        _sprite2DShow.m_Sprite2DAni.state.SetAnimation(0, "battle start", false);
        // A map without music gets a two-digit track name from GetRandomInt(7, 15); for example 9
        // becomes "09".
        yield return GData.SetBGM(string.IsNullOrEmpty(_mapData.bgMusic) ? Utility.GetRandomInt(7, 15).ToString("00") : _mapData.bgMusic, true);
        yield return new WaitForSeconds(1.0f);
        _battleMainUI.OnBattleStart();
        if (TutorialWnd.g_Instance != null)
        {
            _battleMainUI._battleOptBtn.GetComponent<BoxCollider>().enabled = false;//防止連開新手戰鬥
        }
        foreach (BattleUnit unit in _allUnitList) {
            unit.StartAI();
        }
        if (_PVPAutomaticSkill != null) {
            if (m_AutomaticPlaySkill != null) { StopCoroutine(m_AutomaticPlaySkill); }
            m_AutomaticPlaySkill = StartCoroutine(_PVPAutomaticSkill.AutomaticPlaySkill());
        }
        // Only these types get a countdown; other battles run untimed. Each tick repeats every
        // m_LoopTime (0.5 s) on scaled time.
        switch ((C2M_CreateBattle.BattleType)_battleCreateProtocol.cBattleType) {
            case C2M_CreateBattle.BattleType.MINERAL_WAR:
            case C2M_CreateBattle.BattleType.PVP_1V1:
                m_EndCountdownTime = GData.ServerTime.AddSeconds(MINERAL_WAR_BATTLE_END_TIME);
                InvokeRepeating("TimeCountdownEndBattle", 0.01f, m_LoopTime);
                break;
            case C2M_CreateBattle.BattleType.ACTIVITY_FIGHT_BOSS:
            case C2M_CreateBattle.BattleType.PVP_3V3:
                m_EndCountdownTime = GData.ServerTime.AddSeconds(BATTLE_END_TIME);
                InvokeRepeating("TimeCountdownEndBattle", 0.01f, m_LoopTime);
                break;
            case C2M_CreateBattle.BattleType.TOWER_BOSS:
                m_EndCountdownTime = GData.ServerTime.AddSeconds(c_TowerBossBattleTimeLimit);
                InvokeRepeating("TimeCountdownEndBattle", 0.01f, m_LoopTime);
                break;
        }
        //每第30秒，隨機開啟怪物特殊能力
        if (_GAMEDATA_<uint, _GAMEVAL_>.GetData(20201) != null) {
            m_MobTime = GData.ServerTime;
            // This tick only runs when game value row 20201 exists, the same check used in
            // ChangeWave and GetReviveData.
            InvokeRepeating("StartMonsterSpecialBuff", 0.01f, m_LoopTime);
        }
        if (m_CountTimerCoroutine != null)
            StopCoroutine(m_CountTimerCoroutine);
        // Any earlier timer is stopped first so only one adds to m_Timer.
        m_CountTimerCoroutine = StartCoroutine(CountTimer());
    }
    #endregion

    private void OnDestroy()
    {
        // Clears the static handle, so the next CreateBattle can build a new battle.
        _instance = null;
    }

    private Coroutine m_CountTimerCoroutine;
    decimal m_Timer = 0;
    /// <summary>
    /// Adds 0.1 to m_Timer per loop; new decimal(1,0,0,false,1) is 1 scaled by 10⁻¹. Decimal keeps
    /// the sum exact, where float would drift. WaitForSeconds follows scaled time, so the count
    /// tracks game time, and at speed 0 the wait does not finish.
    /// </summary>
    private IEnumerator CountTimer()
    {
        while (true)
        {
            m_Timer += new decimal(1, 0, 0, false, 1);
            if (m_IsPause)
            {
                yield return null;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    #region ChangeWaveAddHP

    /// <summary>
    /// 除去时间用于暂停游戏
    /// </summary>
    /// <param name="pause"></param>
    internal void Pause(bool pause)
    {
        m_IsPause = pause;
        if (pause)
        {
            // During a cut-in Time.timeScale is forced to 1. Saving it then would make the resume
            // run at speed 1 instead of the player's speed.
            if (!isPauseForCutin)
            {
                timeScale4pause = Time.timeScale;
            }
            Time.timeScale = 0;
            m_BeginTime = GData.ServerTime;
            m_BeginMobTime = GData.ServerTime;
        }
        else
        {
            Time.timeScale = timeScale4pause;
        }
    }
    /// <summary>
    /// 战斗发动技能暂停游戏
    /// </summary>
    /// <param name="pause"></param>
    internal void PauseForCutin(BattleUnit unit, bool pause)
    {
        if (isPauseForCutin == pause)
        {
            return;
        }
        if (_stateManager.GetCurStateID() != 1) // NormalBattle
        {
            return;
        }
        isPauseForCutin = pause;
        if (pause)
        {
            // If the game was already paused (scale 0), the speed saved by Pause is kept.
            if (Time.timeScale > 0)
            {
                timeScale4pause = Time.timeScale;
            }
            Time.timeScale = 1;
            // Ends every coroutine on this object, including the danger check, buff timers and
            // CountTimer. The resume branch restarts those three. Anything else started here, such
            // as a wave change in progress, is not restarted.
            StopAllCoroutines();
            foreach (var u in _allUnitList)
            {
                if (u != unit) u.PauseForCutIn(pause);
            }
        }
        else
        {
            Time.timeScale = timeScale4pause;
            foreach (var u in _allUnitList)
            {
                if (u != unit) u.PauseForCutIn(pause);
            }
            StartCoroutine(CheckDangerWarning());
            // Restarts a wait for every active buff code, because the coroutines that would have
            // removed the effects were stopped.
            ReCountDownBuff();
            if (m_CountTimerCoroutine != null)
                StopCoroutine(m_CountTimerCoroutine);
            m_CountTimerCoroutine = StartCoroutine(CountTimer());
        }
    }

    /// <summary>
    /// 檢查是否結束
    /// </summary>
    internal void CheckEnd()
    {
        if (_stateManager.GetCurStateID() != 1) // NormalBattle
        {
            return;
        }
        // An end popup already open means this outcome was handled; later calls return.
        if (m_PopupEndWnd != null)
        {
            return;
        }
        if (_allPlayerUnitList.Count == 0 && !NowLoading.g_DontShow) // 失敗
        {
            _instance._battleMask.SetActive(false);
            if (TutorialEndBattle()) { return; }
            // Without game value row 71 only an alert shows and nothing is sent.
            _GAMEVAL_ data = _GAMEDATA_<uint, _GAMEVAL_>.GetData(71);
            if (data == null)
            {
                PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(1100);
                return;
            }
            // When the player's paid plus free points are below Val1 of row 71, the revive can't
            // be afforded and the loss is sent at once.
            if ((GData.PlayerParams.GetPoint() + GData.PlayerParams.GetFreePoint()) < data.Val1)
            {
                OnReviveCancel();
                return;
            }
            // These battle types never offer a revive; 3v3 is handled by CheckPVPEnd just below.
            switch ((TELRELIN.Network.Protocols.GameClient.GameServer.C2M_CreateBattle.BattleType)_battleCreateProtocol.cBattleType)
            {
                case TELRELIN.Network.Protocols.GameClient.GameServer.C2M_CreateBattle.BattleType.MINERAL_WAR:
                case TELRELIN.Network.Protocols.GameClient.GameServer.C2M_CreateBattle.BattleType.ACTIVITY_FIGHT_BOSS:
                case TELRELIN.Network.Protocols.GameClient.GameServer.C2M_CreateBattle.BattleType.PVP_1V1:
                case TELRELIN.Network.Protocols.GameClient.GameServer.C2M_CreateBattle.BattleType.TOWER_BOSS:
                    OnReviveCancel();
                    return;
            }
            // In 3v3 a wiped team ends the wave; on the last wave it sends the result.
            if (CheckPVPEnd()) { return; }
            PopupWnd.Function func = delegate {
                _instance._battleMask.SetActive(true);
                C2M_CheckBattleRebirth protocol = new C2M_CheckBattleRebirth();
                MainScreenControll.g_Instance.PostPacket(protocol, true);
                return true;
            };
            PopupWnd.Function func2 = delegate {
                OnReviveCancel();
                return true;
            };
            // OK asks the server for a rebirth, keeping the mask on; cancel sends the loss. The
            // third callback returns false.
            m_PopupEndWnd = PopupWnd.Create(7018, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Cost, func, func2, delegate
            {
                return false;
            });
            m_PopupEndWnd.SetCostData(501u, _GAMEVAL_.GetReviveCost(), 7019u, new Color(0.04f, 0.12f, 0.22f), new object[0]);
            // The battle stays frozen while the prompt is open.
            Pause(true);
        } else if (_allMonsterUnitList.Count == 0) // 完全靈調
        {
            foreach (var unit in _allPlayerUnitList)
            {
                unit._unitRender.SwitchAniState(UnitState.IDLE);
            }
            // One cAction 8 entry per cleared 3v3 wave; the cTarget check stops a second call in
            // the same wave from adding another.
            if (_battleCreateProtocol != null && _battleCreateProtocol.cBattleType == (byte)C2M_CreateBattle.BattleType.PVP_3V3 && !authDatas.Any(x => x.cTarget == (byte)_currentWave && x.cAction == 8))
            {
                BattleResultAuthData data = new BattleResultAuthData();
                data.cTarget = (byte)_currentWave;
                data.cAction = 8;
                authDatas.Add(data);
            }
            // On the last wave, heroes stop before the tutorial check, the 3v3 check and the win
            // packet.
            if (_currentWave == _maxWave && !NowLoading.g_DontShow)
            {
                _instance._battleMask.SetActive(true);
                foreach (var item in _allPlayerUnitList)
                {
                    item.StopAI();
                }
                if (TutorialEndBattle()) { return; }
                if (CheckPVPEnd()) { return; }
                SendBattleEndWin();
            }
            else
            {
                // Any earlier wave goes to the change-wave state.
                _stateManager.SwitchState(2);
            }
        }
    }

    /// <summary>
    /// Builds and posts the win packet: heroes, support data, result entries, map, seed, play time,
    /// survivors and the first-wave team. Effects, repeating ticks and the timer are stopped and
    /// the game paused first.
    /// </summary>
    private void SendBattleEndWin()
    {
        // The packet is kept after sending, so any later call returns here and the win is posted
        // once.
        if (m_SendBattleEnd != null)
        {
            return;
        }
        foreach (var unit in _allPlayerUnitList)
        {
            unit.DeleteEffect();
        }
        m_IsEndAllEffect = true;
        CancelInvoke("TimeCountdownEndBattle");
        CancelInvoke("StartMonsterSpecialBuff");
        _instance._battleMask.SetActive(true);
        Pause(true);
        if (m_CountTimerCoroutine != null)
            StopCoroutine(m_CountTimerCoroutine);
        BattleUnit.dieWeapon.Clear();
        m_SendBattleEnd = new C2M_BattleEnd();
        m_SendBattleEnd.isLeftWin = true;
        m_SendBattleEnd.BattleHeroS = GetBattleSendHero();
        if (GetSupportHero() != null)
        {
            m_SendBattleEnd.SupportDBHero = GetSupportHero();
        }
        if (GetSupportEquip().Length != 0)
        {
            m_SendBattleEnd.SupportDBEquips = GetSupportEquip();
        }
        m_SendBattleEnd.BattleResultAuthDatas = authDatas.ToArray();
        m_SendBattleEnd.MapDifficulty = _mapDifficulty;
        m_SendBattleEnd.MapXid = GetMapDataID();
        m_SendBattleEnd.iRandSeed = _RandSeed;
        // m_Timer is rounded to whole seconds; Math.Round on decimal rounds halves to even, so
        // 10.5 becomes 10 and 11.5 becomes 12.
        m_SendBattleEnd.timer = (int)Math.Round(m_Timer);
        // Counts living heroes that are not monsters. A friend's hero only sets isFriendSurviving;
        // every other hero adds one to nSurvivalNumber.
        foreach (var alive in _allPlayerUnitList.FindAll(data => !data._battleHero.m_bIsMonster)) // 傳入X對X存活數量
        {
            if (alive.isFriend)
            {
                m_SendBattleEnd.isFriendSurviving = true;
            }
            else
            {
                m_SendBattleEnd.nSurvivalNumber++;
            }
        }
        List<DB_HERO_DATA> tHeroData = new List<DB_HERO_DATA>();
        List<DB_EQUIP_DATA> tEquipData = new List<DB_EQUIP_DATA>();
        // The hero and equipment data come from the wave's send entries, so heroes that died are
        // included.
        foreach (BattleSendHero item in originPlayerUnit)
        {
            tHeroData.Add(item.aDBHero);
            tEquipData.AddRange(item.aDBEquips);
        }
        m_SendBattleEnd.dbHeroDatas = tHeroData.ToArray();
        m_SendBattleEnd.dbEquipDatas = tEquipData.ToArray();
        m_SendBattleEnd.bHeroSkills = bHeroSkillList.ToArray();
        m_SendBattleEnd.bEquipSkills = bEquipSkillList.ToArray();
        m_SendBattleEnd.nRelatedSkillCount = nRelatedSkillCount;
        m_SendBattleEnd.cBattleType = _battleCreateProtocol.cBattleType;
        m_SendBattleEnd.lOtherPlayerID = _battleCreateProtocol.lOtherPlayerID;
        if (_battleCreateProtocol.cBattleType == (byte)C2M_CreateBattle.BattleType.ACTIVITY_FIGHT_BOSS)
        {
            m_SendBattleEnd.lActivityBossID = _battleCreateProtocol.lActivityBossID;
            // 因為是勝利時傳，怪已死，活動BossHP為0才對，所以乾脆直接給0
            // 避免怪的成長數值因為配表設錯產生預期外的扣血結果
            m_SendBattleEnd.lActivityBossHP = 0;
        }
        
        MainScreenControll.g_Instance.PostPacket(m_SendBattleEnd, true);
    }

    /// <summary>
    /// Rebuilds the team after a paid revive. It expects the hero list to be empty, which is the
    /// case because CheckEnd only prompts when every hero is dead. All units restart their AI, and
    /// each hero gets two timed buffs before the game resumes.
    /// </summary>
    public void GetReviveData()
    {
        _instance._battleMask.SetActive(false);
        // Rewinding the counter to 0 gives the rebuilt heroes the IDs 1, 2, … they had at battle
        // start. The counter is then restored, so later units keep counting from the old value.
        var tempUnitOrder = unitOrder;
        unitOrder = 0;
        SetPlayerUnit(originPlayerUnit);
        _battleMainUI.ResetHeroData(_allPlayerUnitList);
        unitOrder = tempUnitOrder;
        authDatas.Add(new BattleResultAuthData { cAction = 2 });
        foreach (var item in _allUnitList)
        {
            item.StartAI();
            item.RemoveUnitSkillOrderList();
            if (!item._unitData.IsMonster)
            {
                item.SetExpression("emoticons_shiny");
                BattleBuff addDef = new BattleBuff();
                addDef.eEffect = _SKILLDATA_.Effect.DontMove;
                addDef.eBuffType = BattleBuff.ClearBuffType.None;
                // Heroes can't move for 1.5 s and are covered by ReviveInvincible for 3 s.
                addDef.fContinueTime = 1.5f;
                addDef.fTimeLeft = 1.5f;
                AddBuff(addDef, item, null, 0);
                BattleBuff addHit = new BattleBuff();
                addHit.eEffect = _SKILLDATA_.Effect.ReviveInvincible;
                addHit.eBuffType = BattleBuff.ClearBuffType.None;
                addHit.fContinueTime = 3f;
                addHit.fTimeLeft = 3f;
                AddBuff(addHit, item, null, 0);
            }
        }
        foreach (var equipIcon in _instance._battleMainUI._playerUnitIconList.Values)
        {
            equipIcon.StartChangeEquipCDCountDown();
        }
        // The monster buff wait restarts from now. Clearing m_BeginMobTime stops the pause started
        // by the revive prompt from being added again.
        if (_GAMEDATA_<uint, _GAMEVAL_>.GetData(20201) != null) {    // 確認是否為活動副本
            m_MobTime = GData.ServerTime;
            m_BeginMobTime = DateTime.MinValue;
        }
        Pause(false);
    }
    /// <summary>
    /// Sends a loss. It is used when the revive is declined, when it can't be afforded, for battle
    /// types with no revive, and on timeout. Pause(false) undoes the freeze set when the prompt
    /// opened.
    /// </summary>
    private void OnReviveCancel()
    {
        CancelInvoke("TimeCountdownEndBattle");
        CancelInvoke("StartMonsterSpecialBuff");
        _instance._battleMask.SetActive(true);
        Pause(false);
        foreach (var unit in _allPlayerUnitList)
        {
            unit.DeleteEffect();
        }
        m_IsEndAllEffect = true;
        BattleUnit.dieWeapon.Clear();
        C2M_BattleEnd protocol = new C2M_BattleEnd();
        protocol.isLeftWin = false;
        protocol.BattleHeroS = GetBattleSendHero();
        if (GetSupportHero() != null)
        {
            protocol.SupportDBHero = GetSupportHero();
        }
        if (GetSupportEquip().Length != 0)
        {
            protocol.SupportDBEquips = GetSupportEquip();
        }
        protocol.BattleResultAuthDatas = authDatas.ToArray();
        protocol.MapDifficulty = _mapDifficulty;
        protocol.MapXid = GetMapDataID();
        protocol.iRandSeed = _RandSeed;
        protocol.cBattleType = _battleCreateProtocol.cBattleType;
        protocol.lOtherPlayerID = _battleCreateProtocol.lOtherPlayerID;
        if (_battleCreateProtocol.cBattleType == (byte)C2M_CreateBattle.BattleType.ACTIVITY_FIGHT_BOSS)
        {
            protocol.lActivityBossID = _battleCreateProtocol.lActivityBossID;
            // In an activity boss fight the boss's remaining HP is taken from the live boss unit.
            // If the boss is not among the enemies, the starting HP from the create packet is
            // sent.
            BattleUnit boss = _allMonsterUnitList.FirstOrDefault(x => x._unitData.IsMonster && x._unitData._monsterData.id == _mapData.uBoss);
            if (boss != null)
            {
                protocol.lActivityBossHP = boss._unitData._hp;
            }
            else
            {
                protocol.lActivityBossHP = _battleCreateProtocol.iBossHP;
            }
        }
        MainScreenControll.g_Instance.PostPacket(protocol, true);
    }

    /// <summary>
    /// The player quits. All coroutines, AI and the map tween stop, and a loss is sent.
    /// </summary>
    internal void OnGiveUp()
    {
        _battleMask.SetActive(true);
        StopAllCoroutines();
        _battleMap.m_Tween.enabled = false;
        m_IsEndAllEffect = true;
        Pause(true);
        foreach (var unit in _allUnitList)
        {
            unit.StopAI();
            unit._unitRender.SwitchAniState(UnitState.IDLE);
        }
        BattleUnit.dieWeapon.Clear();
        C2M_BattleEnd protocol = new C2M_BattleEnd();
        protocol.isLeftWin = false;
        protocol.BattleHeroS = GetBattleSendHero();
        // Unlike the other end senders, this one replaces the result entries with one entry whose
        // cAction is 5.
        protocol.BattleResultAuthDatas = new BattleResultAuthData[] { new BattleResultAuthData() { cAction = 5 } };
        protocol.MapDifficulty = _mapDifficulty;
        protocol.MapXid = GetMapDataID();
        protocol.iRandSeed = _RandSeed;
        protocol.lOtherPlayerID = _battleCreateProtocol.lOtherPlayerID;
        if (_battleCreateProtocol.cBattleType == (byte)C2M_CreateBattle.BattleType.ACTIVITY_FIGHT_BOSS)
        {
            protocol.lActivityBossID = _battleCreateProtocol.lActivityBossID;
            BattleUnit boss = _allMonsterUnitList.FirstOrDefault(x => x._unitData.IsMonster && x._unitData._monsterData.id == _mapData.uBoss);
            if (boss != null)
            {
                protocol.lActivityBossHP = boss._unitData._hp;
            }
            else
            {
                protocol.lActivityBossHP = _battleCreateProtocol.iBossHP;
            }
        }
        MainScreenControll.g_Instance.PostPacket(protocol, true);
    }
    #endregion

    #region ChangeWave
    /// <summary>
    /// 切換波數
    /// </summary>
    /// <returns></returns>
    public IEnumerator ChangeWave()
    {
        m_RunningTime = UnityEngine.Time.time;
        // Turns off the monster buff wait until the new wave has started.
        m_MobTime = DateTime.MinValue;
        foreach (BattleUnit _bUnit in _allPlayerUnitList)
        {
            _bUnit._unitRender.HideSkillHint(_bUnit);
            _bUnit.SetMovePic(false, Vector3.zero);
            _bUnit.validMove = false;
        }
        m_IsEndAllEffect = true;
        _battleMask.SetActive(true);
        // 3v3 tears down and rebuilds both teams for the new wave behind a 4-second loading board.
        if (_battleCreateProtocol != null && _battleCreateProtocol.cBattleType == (byte)C2M_CreateBattle.BattleType.PVP_3V3)
        {
            LoadingBoard.Create(4f);
            yield return new WaitForSeconds(.5f);
            PVPChangeWave();
            LoadingBoard.SetCanClose();
        }
        _battleMap.ChangeWave(_currentWave, _currentWave == _maxWave);
        TileManager.SetWave(_currentWave);
        reachedUnit = 0;
        int total = _allPlayerUnitList.Count;
        BattleUnit battleUnit = null;
        for (int i = 0; i < total; i++)
        {
            battleUnit = _allPlayerUnitList[i];
            Battle.BattlePointData playerLineupData = GameConfigData.BattleUnitCreate.GetPlayerUnitCreatePoint(battleUnit.nLocation);
            battleUnit.ClearBuffsWhenChangeWave();
            battleUnit.battlePaused = true;
            battleUnit.StopAI();
            // The skeleton's speed is set to the chosen game speed for the march.
            battleUnit._unitData._unitSkeletonAnimation.timeScale = TimeScale;
            // Tile column = point.y - 1 + (wave - 1)·10 and row = point.x - 1. Example: a hero at
            // point (x 2, y 3) entering wave 2 goes to column 3 - 1 + 10 = 12, row 1.
            StartCoroutine(MoveUnitToNextWave(battleUnit, ((int)playerLineupData.y - 1 + (_currentWave - 1) * 10), ((int)playerLineupData.x - 1)));
        }
        // Waits until every hero has arrived or 5 game seconds have passed, whichever comes first.
        while (reachedUnit < total && Time.time - m_RunningTime < 5)
        {
            yield return null;
        }
        m_RunningTime = 0;
        ChangeWaveAddHP();
        _battleMainUI.SetBattleWaveNumber(_currentWave, _maxWave);
        m_IsEndAllEffect = false;
        string effPath = Sprite2DShow.BATTLE_NEXT;
        string aniName = "next round";
        // With boss cut-ins on, the last wave shows the boss banner and its name, and the wave
        // before it shows the mid-boss banner when a second boss is set.
        if (_mapData.bossCutIn)
        {
            if (_mapData.uBoss > 0 && _currentWave == _maxWave)
            {
                effPath = Sprite2DShow.BATTLE_BOSS;
                aniName = "boss2";
                _battleMainUI._bossCutInName.text = _GAMEDATA_<uint, _MONSTERDATA_>.GetData(_mapData.uBoss).pName;
                _battleMainUI._bossCutInName.SetActive(true);
                foreach (var tween in _battleMainUI._bossCutInName.GetComponents<UITweener>())
                {
                    tween.ResetToPlay(true);
                }
            }
            else if (_mapData.uSecBoss > 0 && _currentWave == _maxWave - 1)
            {
                effPath = Sprite2DShow.BATTLE_MID_BOSS;
                aniName = "boss1";
            }
        }
        _sprite2DShow = Sprite2DShow.CreateSprite2DShow(transform, new Vector3(-1, 0, -1000), effPath);
        _sprite2DShow.m_Sprite2DAni.state.SetAnimation(0, aniName, false);
        yield return new WaitForSeconds(1);
        bool tutorFlag = TutorialWnd.g_Instance != null && TutorialWnd.g_Instance.TutorialXML.uGroupID == 1;
        // 3v3 enemies were already built by PVPChangeWave. Other battles spawn now, without AI in
        // the first tutorial group.
        if (_battleCreateProtocol == null || _battleCreateProtocol.cBattleType != (byte)C2M_CreateBattle.BattleType.PVP_3V3)
        {
            SetMonsterUnit(!tutorFlag);
        }
        _stateManager.SwitchState(1);
        if (_battleCreateProtocol != null)
        {
            // 3v3 keeps the mask on, so the player can't give orders.
            _battleMask.SetActive(_battleCreateProtocol.cBattleType == (byte)C2M_CreateBattle.BattleType.PVP_3V3);
        }
        else
        {
            _battleMask.SetActive(false);
        }
        if (_GAMEDATA_<uint, _GAMEVAL_>.GetData(20201) != null)
        {    // 確認是否為活動副本
            m_MobTime = GData.ServerTime;
        }
        if (tutorFlag)
        {
            TutorialWnd.g_Instance.ServerResponse();
        }
        else
        {
            foreach (var item in _allUnitList)
            {
                // Stopping before starting restarts each AI from scratch and clears the paused
                // flag from the march.
                item.StopAI();
                item.StartAI();
                item.battlePaused = false;
            }
        }
        m_MonsterSkillDisplayAttacker.Clear();
        StartCoroutine(CheckDangerWarning());
        ReCountDownBuff();
    }

    /// <summary>
    /// Starts one PlayerWaitForBuffEnd per active buff code on every unit, so buffs whose timer
    /// coroutines were killed by StopAllCoroutines still expire. It also restarts CountTimer.
    /// </summary>
    private void ReCountDownBuff()
    {
        foreach (var u in _allUnitList)
        {
            foreach (var buffEffect in u.m_BuffEffectIDs)
            {
                StartCoroutine(PlayerWaitForBuffEnd(u, buffEffect.Key));
            }
        }
        if (m_CountTimerCoroutine != null)
            StopCoroutine(m_CountTimerCoroutine);
        m_CountTimerCoroutine = StartCoroutine(CountTimer());
    }

    /// <summary>
    /// 3v3 only. Destroys every unit and builds both teams from the create packet's entries for the
    /// current wave, without placing heroes on drop points. The auto-skill restarts and the UI is
    /// re-initialised with the new hero list.
    /// </summary>
    private void PVPChangeWave()
    {
        foreach (var item in _allPlayerUnitList)
            Destroy(item.gameObject);
        _allPlayerUnitList.Clear();

        foreach (var item in _allMonsterUnitList)
            Destroy(item.gameObject);
        _allMonsterUnitList.Clear();

        originPlayerUnit = _battleCreateProtocol.aBSHero.Where(r => r.bLeft && r._currentWave == _currentWave).ToArray();
        SetPlayerUnit(originPlayerUnit, false);
        SetOtherPlayerHeroUnit(_battleCreateProtocol.aBSHero.ToList().FindAll(r => !r.bLeft && r._currentWave == _currentWave), false);

        if (_PVPAutomaticSkill != null) {
            if (m_AutomaticPlaySkill != null) { StopCoroutine(m_AutomaticPlaySkill); }
            m_AutomaticPlaySkill = StartCoroutine(_PVPAutomaticSkill.AutomaticPlaySkill());
        }
        _battleMainUI.Init(_mapData, _allPlayerUnitList, m_bOpenPVP);
    }

    /// <summary>
    /// Between waves each hero first copies its live HP into its BattleHero, then gets the heals
    /// from AddAllHp and AddSelfHp. The low-HP passives of the whole team are summed and given once
    /// to the hero with the lowest HP ratio. Heals are applied as negative damage.
    /// </summary>
    private void ChangeWaveAddHP()
    {
        float lowHPScaleSkill = 0;
        int lowHPValueSkill = 0;
        int selfHp = 0;
        foreach (var _Icons in _allPlayerUnitList)
        {
            _Icons._battleHero.m_iHP = _Icons._unitData._hp;
            selfHp = _Icons._battleHero.AddAllHp();
            if (selfHp > 0)
            {
                _Icons._unitData.HpDamge(_Icons, -selfHp, UnitData.DamageType.HERO_SKILL);
            }
            selfHp = _Icons._battleHero.AddSelfHp();
            if (selfHp > 0)
            {
                _Icons._unitData.HpDamge(_Icons, -selfHp, UnitData.DamageType.HERO_SKILL);
            }
            if (_Icons._battleHero.m_PassiveEffect.m_WaveAddLowHpScale != 0 || _Icons._battleHero.m_PassiveEffect.m_WaveAddLowHpValue != 0)
            {
                lowHPScaleSkill += _Icons._battleHero.m_PassiveEffect.m_WaveAddLowHpScale;
                lowHPValueSkill += _Icons._battleHero.m_PassiveEffect.m_WaveAddLowHpValue;
            }
        }
        if (lowHPScaleSkill != 0 || lowHPValueSkill != 0)
        {
            BattleUnit tempBattleUnit = null;
            foreach (BattleUnit _Icons in _allPlayerUnitList)
            {
                if (tempBattleUnit == null)
                {
                    tempBattleUnit = _Icons;
                }
                else
                {
                    // Picks the lowest ratio. Example: heroes at 50/100 (0.5) and 30/120 (0.25) —
                    // the second one gets the low-HP heal.
                    if ((float)_Icons._unitData._hp / _Icons._unitData._maxHp < (float)tempBattleUnit._battleHero.m_iHP / tempBattleUnit._battleHero.m_iMaxHP)
                    {
                        tempBattleUnit = _Icons;
                    }
                }
            }
            selfHp = tempBattleUnit._battleHero.AddLowHp(lowHPScaleSkill, lowHPValueSkill);
            if (selfHp > 0)
            {
                tempBattleUnit._unitData.HpDamge(tempBattleUnit, -selfHp, UnitData.DamageType.HERO_SKILL);
            }
        }
    }

    /// <summary>
    /// 單位通過地形的移動方法
    /// </summary>
    /// <param name="u"></param>
    /// <param name="tx"></param>
    /// <param name="ty"></param>
    /// <returns></returns>
    private IEnumerator MoveUnitToNextWave(BattleUnit u, int tx, int ty)
    {
        // 座標直接跳過去，不要管中間的障礙點
        u.tileX = tx;
        u.tileY = ty;
        // The target flag is hidden for the march.
        UnityEngineExtension.SetActive(u._unitRender._targetFlag, false);
        yield return u.MoveToPos(TileManager.tile2pos(tx, ty), 1.5f, true);
        u._unitRender.SwitchAniState(UnitState.IDLE);
        // ChangeWave counts these arrivals. A unit whose move never finishes leaves the count
        // short, and then the 5-second cap ends the wait.
        reachedUnit++;
    }
    #endregion
    #region 單位創建方法
    public void SetMapWave(_MAPDATA_ mapData)
    {
        // Difficulty indexes aMapWaveData, so the map needs a wave entry for every difficulty
        // used.
        _createEnemyWave = mapData.aMapWaveData[_mapDifficulty].m_MonsterCreate;
    }

    /// <summary>
    /// 玩家單位
    /// </summary>
    /// <param name="battleSendHeros"></param>
    public void SetPlayerUnit(BattleSendHero[] battleSendHeros, bool setPos = true)
    {
        battleFriendName = null;
        List<BattleSendHero> battleSendHeroList = battleSendHeros.OrderBy(x => x.nLocation).ToList();

        int index = 0;
        foreach (BattleSendHero bdata in battleSendHeroList)
        {
            BattleUnit u = GData.dataLoadManager.LoadUI<BattleUnit>("THSGUIEx/BattleWnd/Unit", true);
            u.index = index;
            index++;
            // true marks the unit as left-side.
            u.Init(new UnitData(bdata, u, u.m_SDTransform), true);

            if (setPos) {
                u.nLocation = bdata.nLocation;
                BattlePointData battlePointData = GameConfigData.BattleUnitCreate.GetPlayerUnitCreatePoint(u.nLocation);
                u.SetPosition(battlePointData);
                // Same tile rule as ChangeWave: column y - 1 + (wave - 1)·10, row x - 1.
                u.UpdateTileByPos(new Vector2(battlePointData.y - 1 + (_currentWave - 1) * 10, battlePointData.x - 1));
            }
            if (bdata.aDBHero.playerID != GData.PlayerParams.m_lLoginID)
            {
                battleFriendName = bdata.lPlayerName;
            }
            // Heroes face +x, toward the enemies.
            u.FaceTo(u.transform.localPosition + new Vector3(1, 0, 0));
            // AddHero runs before the unit joins the list, so its relation scan only pairs it with
            // heroes already created and never with itself.
            AddHero(u._battleHero);
            _allPlayerUnitList.Add(u);
            unitOrder++;
            u._battleHero.m_lHeroID = unitOrder;
        }
        // 必須singleline執行，避免吃到自己被動技
        foreach (var u in _allPlayerUnitList)
        {
            foreach (var passitiveSkill in m_LeftGlobalPassiveSkills.Values)
            {
                u._battleHero.AddPassiveSkill(passitiveSkill);
            }
        }
    }

    /// <summary>
    /// Same as SetPlayerUnit, apart from the ready flag. There is no yield before the end, so
    /// StartCoroutine runs the whole body right away.
    /// </summary>
    public IEnumerator SetPlayerUnitCo(BattleSendHero[] battleSendHeros, bool setPos = true)
    {
        battleFriendName = null;
        List<BattleSendHero> battleSendHeroList = battleSendHeros.OrderBy(x => x.nLocation).ToList();

        int index = 0;
        foreach (BattleSendHero bdata in battleSendHeroList)
        {
            BattleUnit u = GData.dataLoadManager.LoadUI<BattleUnit>("THSGUIEx/BattleWnd/Unit", true);
            u.index = index;
            index++;
            u.Init(new UnitData(bdata, u, u.m_SDTransform), true);

            if (setPos) {
                u.nLocation = bdata.nLocation;
                BattlePointData battlePointData = GameConfigData.BattleUnitCreate.GetPlayerUnitCreatePoint(u.nLocation);
                u.SetPosition(battlePointData);
                u.UpdateTileByPos(new Vector2(battlePointData.y - 1 + (_currentWave - 1) * 10, battlePointData.x - 1));
            }
            if (bdata.aDBHero.playerID != GData.PlayerParams.m_lLoginID)
            {
                battleFriendName = bdata.lPlayerName;
            }
            u.FaceTo(u.transform.localPosition + new Vector3(1, 0, 0));
            AddHero(u._battleHero);
            _allPlayerUnitList.Add(u);
            unitOrder++;
            u._battleHero.m_lHeroID = unitOrder;
        }
        // 必須singleline執行，避免吃到自己被動技
        foreach (var u in _allPlayerUnitList)
        {
            foreach (var passitiveSkill in m_LeftGlobalPassiveSkills.Values)
            {
                u._battleHero.AddPassiveSkill(passitiveSkill);
            }
        }
        m_bPlayerUnitReady = true;
        yield break;
    }

    /// <summary>
    /// Registers a new unit's passives. Self passives go on the unit. All passives go into its
    /// side's global dictionary, which the spawn methods apply after a side is built. For heroes it
    /// also looks up relation passives with each hero already on the same side.
    /// </summary>
    public void AddHero(BattleHero aBattleHero)
    {
        List<BattleUnit> aBattleUnitList = null;
        Dictionary<uint, _PASSIVESKILLDATA_> aGlobalPassiveSkills = null;
        if (aBattleHero.m_bLeft)
        {
            aBattleUnitList = _allPlayerUnitList;
            aGlobalPassiveSkills = m_LeftGlobalPassiveSkills;
        }
        else
        {
            aBattleUnitList = _allMonsterUnitList;
            aGlobalPassiveSkills = m_RightGlobalPassiveSkills;
        }
        if (aBattleHero.m_bIsMonster)
        {
            var tMonsterData = aBattleHero.m_XmlMonsterData;
            // Monster buffs are chosen by the hero's map difficulty, which indexes aMonsterData.
            MonsterData oMonsterData = tMonsterData.aMonsterData[(int)aBattleHero.m_cMapDifficulty];
            foreach (var buffID in oMonsterData.m_Buffs)
            {
                _PASSIVESKILLDATA_ tPASSIVESKILLDATA = _GAMEDATA_<uint, _PASSIVESKILLDATA_>.GetData(buffID);
                if (tPASSIVESKILLDATA == null) continue;
                if (tPASSIVESKILLDATA.cTarget == _PASSIVESKILLDATA_.TargetType.Self)
                {
                    aBattleHero.AddPassiveSkill(tPASSIVESKILLDATA);
                }
                else if (tPASSIVESKILLDATA.cTarget == _PASSIVESKILLDATA_.TargetType.All)
                {
                    // Same id overwrites, so two units with the same team passive add it once.
                    aGlobalPassiveSkills[tPASSIVESKILLDATA.id] = tPASSIVESKILLDATA;
                }
            }
        }
        else
        {
            _PASSIVESKILLDATA_ tPASSIVESKILLDATA = _GAMEDATA_<uint, _PASSIVESKILLDATA_>.GetData(aBattleHero.m_XmlHeroData.uHeroBuff);
            if (tPASSIVESKILLDATA != null)
            {
                if (tPASSIVESKILLDATA.cTarget == _PASSIVESKILLDATA_.TargetType.Self)
                {
                    aBattleHero.AddPassiveSkill(tPASSIVESKILLDATA);
                }
                else if (tPASSIVESKILLDATA.cTarget == _PASSIVESKILLDATA_.TargetType.All)
                {
                    aGlobalPassiveSkills[tPASSIVESKILLDATA.id] = tPASSIVESKILLDATA;
                }
            }
            // Enemy heroes use the right-side list here, so relations only form within a side.
            foreach (var item in aBattleUnitList)
            {
                if (item._battleHero.m_bIsMonster)
                {
                    continue;
                }
                _PASSIVESKILLDATA_ passiveskill = null;
                // 判斷羈絆
                if (_RELATEDDATA_.m_RelatedData.ContainsKey(aBattleHero.m_XmlHeroData.id) && _RELATEDDATA_.m_RelatedData[aBattleHero.m_XmlHeroData.id].ContainsKey(item._battleHero.m_XmlHeroData.id))
                {
                    passiveskill = _GAMEDATA_<uint, _PASSIVESKILLDATA_>.GetData(_RELATEDDATA_.m_RelatedData[aBattleHero.m_XmlHeroData.id][item._battleHero.m_XmlHeroData.id]);
                }
                if (passiveskill == null)
                {
                    continue;
                }
                if (passiveskill.cTarget == _PASSIVESKILLDATA_.TargetType.Self)
                {
                    aBattleHero.AddPassiveSkill(passiveskill);
                    item._battleHero.AddPassiveSkill(passiveskill);
                }
                else if (passiveskill.cTarget == _PASSIVESKILLDATA_.TargetType.All)
                {
                    aGlobalPassiveSkills[passiveskill.id] = passiveskill;
                }
                // Counted once per pair with a passive, whether Self or All.
                nRelatedSkillCount++;
            }
        }
    }

    /// <summary>
    /// 一般敵人
    /// </summary>
    public void SetMonsterUnit(bool startAI = true)
    {
        _allMonsterUnitList = new List<BattleUnit>(); // 敌方生成单位
        var number = 0;
        List<int> tList = new List<int>();
        // Enemy total is the sum of the wave's counts; a wave entry of [2, 1] spawns 3.
        _createEnemyWave[_currentWave - 1].ForEach(x => number += x);
        List<Battle.BattlePointData> monsterUnitCreatePointList = GameConfigData.BattleUnitCreate._monsterUnitCreatePoint;
        for (int i = 0; i < number; i++)
        {
            int pointIndex = 0;
            var r = 0;
            // The loop runs only once slot 0 is taken. Outside the tutorial override the first
            // enemy therefore gets slot 0 and monster uMonsters[0] before the boss override, and
            // later enemies redraw until they find a free slot. The slot comes from Unity's global
            // random, while r comes from the battle seed plus unitOrder.
            while (tList.Any(x => x == pointIndex))
            {
                TELRELIN.Random tRandom = new TELRELIN.Random(_RandSeed + unitOrder);
                int tRand = tRandom.Next();
                r = tRand % _mapData.uMonsters.Length;
                pointIndex = UnityEngine.Random.Range(0, monsterUnitCreatePointList.Count - 1);
            }
            if (TutorialWnd.g_Instance != null && TutorialWnd.g_Instance.TutorialXML.uGroupID == 1) { pointIndex = 10; } // 教學專用
            tList.Add(pointIndex);
            Battle.BattlePointData tempPoint = monsterUnitCreatePointList[pointIndex];
            // Enemy positions shift by 10 per wave on y, the same strip the heroes march to.
            Battle.BattlePointData skeletonStartPos = new Battle.BattlePointData(tempPoint.x, tempPoint.y + (_currentWave - 1) * 10);

            BattleUnit u = GData.dataLoadManager.LoadUI<BattleUnit>("THSGUIEx/BattleWnd/Unit", true);
            uint uHeroXID = _mapData.uMonsters[r];
            int iBossHP = 0;
            bool isSkeleton = false;
            // Row 20202 gives the warning value passed to Init: Val1 for the boss, Val2 for the
            // second boss and Val3 for everyone else.
            _GAMEVAL_ bossHPFix = _GAMEDATA_<uint, _GAMEVAL_>.GetData(20202);
            int warning = bossHPFix.Val3;
            if (i == 0)
            {
                if (_mapData.uBoss > 0 && _currentWave == _maxWave)
                {
                    uHeroXID = _mapData.uBoss;
                    if (_battleCreateProtocol != null)
                    {
                        iBossHP = _battleCreateProtocol.iBossHP;
                    }
                    isSkeleton = true;
                    warning = bossHPFix.Val1;
                }else if (_mapData.uSecBoss > 0 && _currentWave == _maxWave - 1){
                    uHeroXID = _mapData.uSecBoss;
                    warning = bossHPFix.Val2;
                }
            }
            UnitData aUnitData = new UnitData(_GAMEDATA_<uint, _MONSTERDATA_>.GetData(uHeroXID), u, u.m_SDTransform);
            // In activity boss and tower boss fights the boss starts with the server's HP instead
            // of its table HP.
            if (uHeroXID == _mapData.uBoss && _battleCreateProtocol != null)
            {
                // BOSS怪血量增加
                if (_battleCreateProtocol.cBattleType == (byte)C2M_CreateBattle.BattleType.ACTIVITY_FIGHT_BOSS
                    || _battleCreateProtocol.cBattleType == (byte)C2M_CreateBattle.BattleType.TOWER_BOSS)
                {
                    aUnitData._hp = iBossHP;
                }
            }
            u.Init(aUnitData, false, isSkeleton, warning);
            u.SetPosition(skeletonStartPos);
            // Enemies face -x, toward the heroes.
            u.FaceTo(u.transform.localPosition + new Vector3(-1, 0, 0));
            AddHero(u._battleHero);
            _allMonsterUnitList.Add(u);
            unitOrder++;
            u._battleHero.m_lHeroID = unitOrder;
        }
        foreach (var u in _allMonsterUnitList)
        {
            foreach (var passiveSkill in m_RightGlobalPassiveSkills.Values)
            {
                u._battleHero.AddPassiveSkill(passiveSkill);
            }
        }
        // false leaves units idle, so the caller can start them later.
        if (!startAI)
        {
            return; // 不開打
        }
        foreach (var item in _allUnitList)
        {
            item.StartAI();
        }
    }

    /// <summary>
    /// Same as SetMonsterUnit plus the ready flag. The body has no yield before its end, so
    /// StartCoroutine runs it all at once.
    /// </summary>
    public IEnumerator SetMonsterUnitCo(bool startAI = true)
    {
        _allMonsterUnitList = new List<BattleUnit>(); // 敌方生成单位
        // 這邊創建敵人，只是沒出到場面而已
        var number = 0;
        List<int> tList = new List<int>();
        _createEnemyWave[_currentWave - 1].ForEach(x => number += x);
        List<Battle.BattlePointData> monsterUnitCreatePointList = GameConfigData.BattleUnitCreate._monsterUnitCreatePoint;
        for (int i = 0; i < number; i++)
        {
            int pointIndex = 0;
            var r = 0;
            while (tList.Any(x => x == pointIndex))
            {
                TELRELIN.Random tRandom = new TELRELIN.Random(_RandSeed + unitOrder);
                int tRand = tRandom.Next();
                r = tRand % _mapData.uMonsters.Length;
                pointIndex = UnityEngine.Random.Range(0, monsterUnitCreatePointList.Count - 1);
            }
            if (TutorialWnd.g_Instance != null && TutorialWnd.g_Instance.TutorialXML.uGroupID == 1) { pointIndex = 10; } // 教學專用
            tList.Add(pointIndex);
            Battle.BattlePointData tempPoint = monsterUnitCreatePointList[pointIndex];
            Battle.BattlePointData skeletonStartPos = new Battle.BattlePointData(tempPoint.x, tempPoint.y + (_currentWave - 1) * 10);

            BattleUnit u = GData.dataLoadManager.LoadUI<BattleUnit>("THSGUIEx/BattleWnd/Unit", true);
            uint uHeroXID = _mapData.uMonsters[r];
            int iBossHP = 0;
            bool isSkeleton = false;
            _GAMEVAL_ bossHPFix = _GAMEDATA_<uint, _GAMEVAL_>.GetData(20202);
            var _Warning = bossHPFix.Val3;
            if (i == 0)
            {
                if (_mapData.uBoss > 0 && _currentWave == _maxWave)
                {
                    uHeroXID = _mapData.uBoss;
                    if (_battleCreateProtocol != null)
                    {
                        iBossHP = _battleCreateProtocol.iBossHP;
                    }
                    isSkeleton = true;
                    _Warning = bossHPFix.Val1;
                }else if (_mapData.uSecBoss > 0 && _currentWave == _maxWave - 1){
                    uHeroXID = _mapData.uSecBoss;
                    _Warning = bossHPFix.Val2;
                }
            }
            UnitData aUnitData = new UnitData(_GAMEDATA_<uint, _MONSTERDATA_>.GetData(uHeroXID), u, u.m_SDTransform);
            if (uHeroXID == _mapData.uBoss && _battleCreateProtocol != null)
            {
                // BOSS怪血量增加
                if (_battleCreateProtocol.cBattleType == (byte)C2M_CreateBattle.BattleType.ACTIVITY_FIGHT_BOSS || _battleCreateProtocol.cBattleType == (byte)C2M_CreateBattle.BattleType.TOWER_BOSS)
                {
                    aUnitData._hp = iBossHP;
                }
            }
            u.Init(aUnitData, false, isSkeleton, _Warning);
            u.SetPosition(skeletonStartPos);
            u.FaceTo(u.transform.localPosition + new Vector3(-1, 0, 0));
            AddHero(u._battleHero);
            _allMonsterUnitList.Add(u);
            unitOrder++;
            u._battleHero.m_lHeroID = unitOrder;
        }
        foreach (var u in _allMonsterUnitList)
        {
            foreach (var passiveSkill in m_RightGlobalPassiveSkills.Values)
            {
                u._battleHero.AddPassiveSkill(passiveSkill);
            }
        }
        m_bMonsterUnitReady = true;
        if (!startAI)
        {
            yield break; // 不開打
        }
        foreach (var item in _allUnitList)
        {
            item.StartAI();
        }
    }

    /// <summary>
    /// 其他玩家單位
    /// </summary>
    /// <param name="battleSendHeros"></param>
    public void SetOtherPlayerHeroUnit(List<BattleSendHero> battleSendHeros, bool startAI = true)
    {
        _allMonsterUnitList = new List<BattleUnit>(); // 敌方生成单位
        List<BattleSendHero> battleSendHeroList = battleSendHeros.OrderBy(x => x.nLocation).ToList();
        List<Battle.BattlePointData> monsterUnitCreatePointList = GameConfigData.BattleUnitCreate._monsterUnitCreatePoint;

        var index = 0;
        List<int> tList = new List<int>();
        foreach (BattleSendHero bdata in battleSendHeroList)
        {
            BattleUnit u = GData.dataLoadManager.LoadUI<BattleUnit>("THSGUIEx/BattleWnd/Unit", true);
            u.index = index;
            index++;
            // false makes these units right-side, so AddHero sends their passives to the enemy
            // team's dictionary.
            u.Init(new UnitData(bdata, u, u.m_SDTransform), false);
            u.nLocation = bdata.nLocation;

            int pointIndex = 0;
            var r = 0;
            while (tList.Any(x => x == pointIndex))
            {
                TELRELIN.Random tRandom = new TELRELIN.Random(_RandSeed + unitOrder);
                int tRand = tRandom.Next();
                r = tRand % _mapData.uMonsters.Length;
                pointIndex = UnityEngine.Random.Range(0, monsterUnitCreatePointList.Count - 1); // 沒有站位
            }
            tList.Add(pointIndex);
            Battle.BattlePointData tempPoint = monsterUnitCreatePointList[pointIndex];
            Battle.BattlePointData skeletonStartPos = new Battle.BattlePointData(tempPoint.x, tempPoint.y + (_currentWave - 1) * 10);
            u.SetPosition(skeletonStartPos);
            u.FaceTo(u.transform.localPosition + new Vector3(-1, 0, 0));
            AddHero(u._battleHero);
            _allMonsterUnitList.Add(u);
            unitOrder++;
            u._battleHero.m_lHeroID = unitOrder;
        }
        foreach (var u in _allMonsterUnitList)
        {
            foreach (var passiveSkill in m_RightGlobalPassiveSkills.Values)
            {
                u._battleHero.AddPassiveSkill(passiveSkill);
            }
        }
        if (!startAI)
        {
            return; // 不開打
        }
        foreach (var item in _allUnitList)
        {
            item.StartAI();
        }
    }

    /// <summary>
    /// Coroutine twin of SetOtherPlayerHeroUnit that also sets the enemy ready flag. It runs to
    /// completion inside StartCoroutine.
    /// </summary>
    public IEnumerator SetOtherPlayerHeroUnitCo(List<BattleSendHero> battleSendHeros, bool startAI = true)
    {
        _allMonsterUnitList = new List<BattleUnit>(); // 敌方生成单位
        List<BattleSendHero> battleSendHeroList = battleSendHeros.OrderBy(x => x.nLocation).ToList();
        List<Battle.BattlePointData> monsterUnitCreatePointList = GameConfigData.BattleUnitCreate._monsterUnitCreatePoint;

        var index = 0;
        List<int> tList = new List<int>();
        foreach (BattleSendHero bdata in battleSendHeroList)
        {
            BattleUnit u = GData.dataLoadManager.LoadUI<BattleUnit>("THSGUIEx/BattleWnd/Unit", true);
            u.index = index;
            index++;
            u.Init(new UnitData(bdata, u, u.m_SDTransform), false);
            u.nLocation = bdata.nLocation;

            int pointIndex = 0;
            var r = 0;
            while (tList.Any(x => x == pointIndex))
            {
                TELRELIN.Random tRandom = new TELRELIN.Random(_RandSeed + unitOrder);
                int tRand = tRandom.Next();
                r = tRand % _mapData.uMonsters.Length;
                pointIndex = UnityEngine.Random.Range(0, monsterUnitCreatePointList.Count - 1); // 沒有站位
            }
            tList.Add(pointIndex);
            Battle.BattlePointData tempPoint = monsterUnitCreatePointList[pointIndex];
            Battle.BattlePointData skeletonStartPos = new Battle.BattlePointData(tempPoint.x, tempPoint.y + (_currentWave - 1) * 10);
            u.SetPosition(skeletonStartPos);
            u.FaceTo(u.transform.localPosition + new Vector3(-1, 0, 0));
            AddHero(u._battleHero);
            _allMonsterUnitList.Add(u);
            unitOrder++;
            u._battleHero.m_lHeroID = unitOrder;
        }
        foreach (var u in _allMonsterUnitList)
        {
            foreach (var passiveSkill in m_RightGlobalPassiveSkills.Values)
            {
                u._battleHero.AddPassiveSkill(passiveSkill);
            }
        }
        m_bMonsterUnitReady = true;
        if (!startAI)
        {
            yield break; // 不開打
        }
        foreach (var item in _allUnitList)
        {
            item.StartAI();
        }
    }

    /// <summary>
    /// 靈調結束
    /// </summary>
    /// <param name="protocol"></param>
    public void BattleEnd(M2C_BattleEnd protocol)
    {
        Time.timeScale = 1;
        NowLoading.g_DontShow = false;
        _battleEndProtocol = protocol;
        _battleMainUI._equipSpellCutIn.SetActive(false);
        if (BattleHeroCutIn.g_Instance != null)
        {
            Destroy(BattleHeroCutIn.g_Instance.gameObject);
        }
        if (protocol.cBattleType == (byte)C2M_CreateBattle.BattleType.ACTIVITY_FIGHT_BOSS || protocol.isLeftWin)
        {
            _stateManager.SwitchState(3);
        }
        else
        {
            _stateManager.SwitchState(4);
        }
        isEnd = true;
    }

    /// <summary>
    /// Polls every frame until the win report exists, then flags it to show the set-point total.
    /// </summary>
    public IEnumerator ShowAddSetPointAccumulate()
    {
        yield return new WaitWhile(() => BattleReportWin.g_Instance == null);
        BattleReportWin.g_Instance.m_ShowSetPointFlag = true;
    }

    private Dictionary<long, FlyObj> _flyObjs = new Dictionary<long, FlyObj>();
    /// <summary>
    /// Destroys a flying object at once and drops its key; an unknown id does nothing.
    /// </summary>
    public void DestroyFlyObjs(long lRemoveIDs)
    {
        if (_flyObjs.ContainsKey(lRemoveIDs))
        {
            DestroyImmediate(_flyObjs[lRemoveIDs].gameObject);
        }
        _flyObjs.Remove(lRemoveIDs);
    }
    #endregion

    #region 处理特效及buff
    /// <summary>
    /// 加BUFF
    /// </summary>
    /// <param name="buff">BattleBuff</param>
    /// <param name="unit">BattleUnit</param>
    /// <returns>true:混乱，false:其他</returns>
    public bool AddBuff(BattleBuff buff, BattleUnit unit, BattleUnit caster = null,int index= 0)
    {
        BattleHero hero = unit._battleHero;
        bool isCmd = false;
        if (buff != null && hero.m_iHP > 0)
        {
            switch (buff.eEffect)
            {
                case TELRELIN.GameData._SKILLDATA_.Effect.CallBattleUnit: // 召喚小怪
                    // Summons iEffectAdd as a monster id, iEffectTotal times, on the caster's
                    // side.
                    for (int i = 0; i < buff.iEffectTotal; i++)
                    {
                        CreateMonster((uint)buff.iEffectAdd, buff.iFirstPosID, unit._battleHero.m_bLeft);
                    }
                    return isCmd;
                case TELRELIN.GameData._SKILLDATA_.Effect.Shield:
                    unit.m_ShieldNum = buff.iEffectAdd;
                    StartCoroutine(SetShowShieldEffect(unit, BUFF_EFFECT_SHIELD));
                    return isCmd;
                case TELRELIN.GameData._SKILLDATA_.Effect.Dizzy:
                    // Dizzy takes its time from fDizzyTime at the skill's index. Past the array's
                    // end ElementAtOrDefault gives 0, which sends it to the instant branch, where
                    // Dizzy does nothing.
                    buff.fContinueTime = buff.fDizzyTime.ElementAtOrDefault(index);
                    break;
                default:
                    break;
            }
            if (buff.fContinueTime != 0)
            {
                // A clone is stored on the hero. A return of 2 from BattleHero.AddBuff is reported
                // to the caller as true.
                Byte newBuff = hero.AddBuff(buff.Clone());
                isCmd = newBuff == 2;
                SetBuffEffect(unit, buff,caster, index);
            }
            else
            {
                switch (buff.eEffect)
                {
                    case TELRELIN.GameData._SKILLDATA_.Effect.AddHP:
                        SetBuffEffect(unit, buff);
                        if (buff.iEffectAdd != 0)
                        {
                            unit._unitData.HpDamge(unit, -buff.iEffectAdd, UnitData.DamageType.EQUIP_SKILL);
                        }
                        if (buff.fEffectScale != 0)
                        {
                            // Heal = flat iEffectAdd plus maxHp × fEffectScale rounded. Example:
                            // maxHp 1000 and scale 0.25 heal 250.
                            int healNum = Convert.ToInt32(Math.Round(unit._unitData._maxHp * buff.fEffectScale));
                            unit._unitData.HpDamge(unit, -healNum, UnitData.DamageType.EQUIP_SKILL);
                        }
                        break;
                    case TELRELIN.GameData._SKILLDATA_.Effect.ClearBuff:
                        // After the clear, the remaining buffs' icons and effects are shown again,
                        // followed by the clear's own effect.
                        hero.ClearBuff(buff.eClearBuffType);
                        unit.ReSetBuff();
                        foreach (var item in hero.m_BattleBuffs.Values)
                        {
                            SetBuffEffect(unit, item);
                        }
                        SetBuffEffect(unit, buff);
                        break;
                    default:
                        break;
                }
            }
        }
        return isCmd;
    }

    /// <summary>
    /// Spawns a summoned monster on a random tile of the chosen area and starts its AI at once.
    /// </summary>
    private void CreateMonster(uint monsterID, int posIndex, bool isLeft)
    {
        BattleUnit aBattleUnit;
        aBattleUnit = GData.dataLoadManager.LoadUI<BattleUnit>("THSGUIEx/BattleWnd/Unit", true);
        aBattleUnit.Init(new UnitData(_GAMEDATA_<uint, _MONSTERDATA_>.GetData(monsterID), aBattleUnit, aBattleUnit.m_SDTransform), isLeft);
        int tileX, tileY;
        // Area 7 is anywhere in 10×5 tiles. Otherwise index ≤ 3 picks rows 0–1 and the rest rows
        // 3–4, and index % 3 picks columns 0–1, 4–5 or 8–9. Example: index 5 gives rows 3–4 and
        // columns 4–5.
        if (posIndex == 7)
        {
            tileX = UnityEngine.Random.Range(0, 10);
            tileY = UnityEngine.Random.Range(0, 5);
        }
        else
        {
            if (posIndex <= 3)
            {
                tileY = UnityEngine.Random.Range(0, 2);
            }
            else
            {
                tileY = UnityEngine.Random.Range(3, 5);
            }
            if (posIndex % 3 == 1)
            {
                tileX = UnityEngine.Random.Range(0, 2);
            }
            else if (posIndex % 3 == 2)
            {
                tileX = UnityEngine.Random.Range(4, 6);
            }
            else
            {
                tileX = UnityEngine.Random.Range(8, 10);
            }
        }
        // Shifted 10 columns per wave to match the current strip.
        tileX += (_currentWave - 1) * 10;
        aBattleUnit.UpdateTileByPos(new Vector2(tileX, tileY));
        AddHero(aBattleUnit._battleHero);
        if (isLeft)
        {
            _allPlayerUnitList.Add(aBattleUnit);
        }
        else
        {
            _allMonsterUnitList.Add(aBattleUnit);
        }
        unitOrder++;
        aBattleUnit._battleHero.m_lHeroID = unitOrder;
        aBattleUnit.StartAI();
    }

    public void DelShieldEffect(BattleUnit unit)
    {
        StartCoroutine(SetShowShieldEffect(unit, BUFF_EFFECT_DELETE_SHIELD));
    }

    /// <summary>
    /// With the shield path, a shield already showing is kept and the call ends; otherwise a new
    /// effect is created and stored as the unit's shield. With any other path, the stored shield is
    /// destroyed and the effect plays for 1 second.
    /// </summary>
    private IEnumerator SetShowShieldEffect(BattleUnit unit, string effectPath)
    {
        if (unit.m_ShieldEffect != null)
        {
            if (effectPath != BUFF_EFFECT_SHIELD)
            {
                Destroy(unit.m_ShieldEffect);
            }
            else
            {
                yield break;
            }
        }
        GameObject effectObj = GData.dataLoadManager.LoadObject(effectPath);
        if (effectObj == null)
        {
            Destroy(effectObj);
            yield break;
        }
        effectObj = (GameObject)Instantiate(effectObj);

        NGUITools.SetLayer(effectObj, LayerMask.NameToLayer("Main"));
        effectObj.SetActive(true);
        effectObj.transform.parent = unit.transform;
        effectObj.transform.localPosition = new Vector3(0, 0, -10);
        RenderQueueController.AddRenderQueueController(effectObj);
        if (effectPath != BUFF_EFFECT_SHIELD)
        {
            yield return new WaitForSeconds(1f);
            Destroy(effectObj);
        }
        else
        {
            unit.m_ShieldEffect = effectObj;
        }
    }

    /// <summary>
    /// Shows a buff's icon and picks its particle and expression.
    /// </summary>
    internal void SetBuffEffect(BattleUnit aHeroObj, BattleBuff buff, BattleUnit caster = null, int index = 0)
    {
        float continueTimer = buff.fContinueTime;
        if (buff.eEffect == _SKILLDATA_.Effect.AddHP || buff.eEffect == _SKILLDATA_.Effect.ClearBuff)
        {
            // Instant heals and clears have no duration, so their icon shows for 1 second.
            continueTimer = 1f;
        }
        bool haveNumber = buff.iEffectAdd > 0 || buff.fEffectScale > 0;
        aHeroObj.SetBuff(buff.eEffect, continueTimer, haveNumber);
        switch (buff.eEffect)
        {
            case TELRELIN.GameData._SKILLDATA_.Effect.Repel:
                string repelPath = BUFF_EFFECT_REP;
                if (caster != null && aHeroObj != null)
                {
                    // When the caster is to the right of the target, the flipped repel particle is
                    // used.
                    if (caster.transform.localPosition.x > aHeroObj.transform.localPosition.x)
                    {
                        repelPath += "flip";
                    }
                }
                SetBuffEffectSubFunc(repelPath, aHeroObj, buff, buff.fContinueTime, 0);
                break;
            case TELRELIN.GameData._SKILLDATA_.Effect.Poisoning: // 中毒
                SetBuffEffectSubFunc(BUFF_EFFECT_POI, aHeroObj, buff, buff.fContinueTime, 1);
                aHeroObj.SetExpression("emoticons_ghost");
                break;
            case TELRELIN.GameData._SKILLDATA_.Effect.Freeze: // 冰凍
                SetBuffEffectSubFunc(BUFF_EFFECT_FRE, aHeroObj, buff, buff.fContinueTime, 0);
                aHeroObj.SetExpression("emoticons_ghost");
                break;
            case TELRELIN.GameData._SKILLDATA_.Effect.Petrifaction: // 石化
                SetBuffEffectSubFunc(BUFF_EFFECT_PET, aHeroObj, buff, buff.fContinueTime, 0);
                aHeroObj.SetExpression("emoticons_ghost");
                break;
            case TELRELIN.GameData._SKILLDATA_.Effect.Dead: // 死亡
                SetBuffEffectSubFunc(BUFF_EFFECT_DEA, aHeroObj, buff, buff.fContinueTime, 1);
                break;
            case TELRELIN.GameData._SKILLDATA_.Effect.Dizzy: // 暈眩
                float curDizzyTime = buff.fDizzyTime.ElementAtOrDefault(index);
                // Dizzy's effect lasts the per-index time, the same value AddBuff used.
                SetBuffEffectSubFunc(BUFF_EFFECT_DIZ, aHeroObj, buff, curDizzyTime, 2);
                aHeroObj.SetExpression("emoticons_ghost");
                break;
            case TELRELIN.GameData._SKILLDATA_.Effect.Paralysis: // 麻痺
                SetBuffEffectSubFunc(BUFF_EFFECT_PAR, aHeroObj, buff, buff.fContinueTime, 1);
                aHeroObj.SetExpression("emoticons_ghost");
                break;
            case TELRELIN.GameData._SKILLDATA_.Effect.DefAddition: // 加減防禦
                if (buff.iEffectAdd > 0 || buff.fEffectScale > 0)
                {
                    SetBuffEffectSubFunc(BUFF_EFFECT_DEF, aHeroObj, buff, buff.fContinueTime, 1);
                }
                else
                {
                    SetBuffEffectSubFunc(BUFF_EFFECT_NEGATIVE, aHeroObj, buff, buff.fContinueTime, 1);
                }
                break;
            case TELRELIN.GameData._SKILLDATA_.Effect.AtkAddition: // 加減攻擊
                if (buff.iEffectAdd > 0 || buff.fEffectScale > 0)
                {
                    SetBuffEffectSubFunc(BUFF_EFFECT_ATK, aHeroObj, buff, buff.fContinueTime, 0);
                }
                else
                {
                    SetBuffEffectSubFunc(BUFF_EFFECT_NEGATIVE, aHeroObj, buff, buff.fContinueTime, 0);
                }
                break;
            case TELRELIN.GameData._SKILLDATA_.Effect.Silence: // 封印
                SetBuffEffectSubFunc(BUFF_EFFECT_SIL, aHeroObj, buff, buff.fContinueTime, 2);
                aHeroObj.SetExpression("emoticons_ghost");
                break;
            case TELRELIN.GameData._SKILLDATA_.Effect.LessenHurt: // 幸運
                SetBuffEffectSubFunc(BUFF_EFFECT_LES, aHeroObj, buff, buff.fContinueTime, 1);
                break;
            case TELRELIN.GameData._SKILLDATA_.Effect.CritAddition: // 加減爆擊
                SetBuffEffectSubFunc(BUFF_EFFECT_CRI, aHeroObj, buff, buff.fContinueTime, 0);
                aHeroObj.SetExpression("emoticons_angry");
                break;
            case TELRELIN.GameData._SKILLDATA_.Effect.AddHP: // 治療
                SetBuffEffectSubFunc(BUFF_EFFECT_ADD, aHeroObj, buff, 3f, 1);
                break;
            case TELRELIN.GameData._SKILLDATA_.Effect.AddHPContinue: // 加減命中
                if (buff.iEffectTotal > 0)
                {
                    SetBuffEffectSubFunc(BUFF_EFFECT_ADDC, aHeroObj, buff, buff.fContinueTime, 1);
                }
                else
                {
                    SetBuffEffectSubFunc(BUFF_EFFECT_NEGATIVE_ADDC, aHeroObj, buff, buff.fContinueTime, 1);
                }
                break;
            case TELRELIN.GameData._SKILLDATA_.Effect.Vampire: // 迴避
                SetBuffEffectSubFunc(BUFF_EFFECT_VAM, aHeroObj, buff, buff.fContinueTime, 1);
                break;
            case TELRELIN.GameData._SKILLDATA_.Effect.ClearBuff: // 清除Buff
                SetBuffEffectSubFunc(BUFF_EFFECT_CLE, aHeroObj, buff, buff.fContinueTime, 0);
                aHeroObj.SetExpression("emoticons_shiny");
                break;
            case TELRELIN.GameData._SKILLDATA_.Effect.Fear: // 畏懼
                SetBuffEffectSubFunc(BUFF_EFFECT_FEA, aHeroObj, buff, buff.fContinueTime, 1);
                aHeroObj.SetExpression("emoticons_ghost");
                break;
            case TELRELIN.GameData._SKILLDATA_.Effect.Invincible: // 無敵
                SetBuffEffectSubFunc(BUFF_EFFECT_INVC, aHeroObj, buff, buff.fContinueTime, 1);
                break;
            case TELRELIN.GameData._SKILLDATA_.Effect.PhysicalResist: // 免疫物攻
                SetBuffEffectSubFunc(BUFF_EFFECT_PHY, aHeroObj, buff, buff.fContinueTime, 1);
                break;
            case TELRELIN.GameData._SKILLDATA_.Effect.MagicResist: // 免疫魔攻
                SetBuffEffectSubFunc(BUFF_EFFECT_MAG, aHeroObj, buff, buff.fContinueTime, 1);
                break;
            case TELRELIN.GameData._SKILLDATA_.Effect.ChangeFaction: // 改變普攻方向
                SetBuffEffectSubFunc(BUFF_EFFECT_CHG, aHeroObj, buff, buff.fContinueTime, 1);
                break;
            case TELRELIN.GameData._SKILLDATA_.Effect.DontMove: // 暈眩
                SetBuffEffectSubFunc(BUFF_EFFECT_CHG, aHeroObj, buff, buff.fContinueTime, 1);
                break;
            case TELRELIN.GameData._SKILLDATA_.Effect.ReviveInvincible: // 掩護
                SetBuffEffectSubFunc(BUFF_EFFECT_INV, aHeroObj, buff, buff.fContinueTime, 1, 1);
                break;
            case TELRELIN.GameData._SKILLDATA_.Effect.MobSpecialAtkAddition:
                if (buff.iEffectAdd > 0 || buff.fEffectScale > 0)
                {
                    SetBuffEffectSubFunc(BUFF_EFFECT_ATK, aHeroObj, buff, buff.fContinueTime, 0);
                }
                break;
            case TELRELIN.GameData._SKILLDATA_.Effect.AttackSpeed:
                SetBuffEffectSubFunc(BUFF_EFFECT_ATK_SPEED, aHeroObj, buff, buff.fContinueTime, 0);
                break;
            case TELRELIN.GameData._SKILLDATA_.Effect.DisableHeroSkill:
                SetBuffEffectSubFunc(BUFF_EFFECT_DISABLE_HERO_SKILL, aHeroObj, buff, buff.fContinueTime, 1);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Places one buff particle: position 0 sits halfHeight below the unit's center, 1 at the
    /// center and 2 halfHeight above. An effect already live with the same code is extended instead
    /// of spawned again.
    /// </summary>
    private void SetBuffEffectSubFunc(string effectPath, BattleUnit aHeroObj, BattleBuff buff, float fContinueTime, byte effectPos, float startTime = 0)
    {
        // Units that left both lists (dead or destroyed) get no effect.
        if (aHeroObj == null || !_allUnitList.Contains(aHeroObj))
        {
            return;
        }
        if (buff == null)
        {
            return;
        }
        Vector3 pos = Vector3.zero;
        byte buffCode = 0;
        if (effectPos == 0)
        {
            pos = new Vector3(0, -aHeroObj.halfHeight, -10);
        }
        else if (effectPos == 1)
        {
            pos = new Vector3(0, 0, -10);
        }
        else
        {
            pos = new Vector3(0, aHeroObj.halfHeight, -10);
        }
        // A path missing from tBuffEffectDic leaves buffCode at 0.
        tBuffEffectDic.TryGetValue(effectPath, out buffCode);
        if (aHeroObj.m_BuffEffectIDs.ContainsKey(buffCode))
        {
            // Dead can't be extended. Any other code just moves its expiry to now + duration, and
            // the waiting coroutine picks that up.
            if (buff.eEffect != _SKILLDATA_.Effect.Dead) // 死亡状态不可刷新
            {
                aHeroObj.m_BuffEffectIDs[buffCode] = Time.time + fContinueTime;
            }
        }
        else
        {
            // ReviveInvincible passes 1, so its particle starts after a 1-second delay.
            StartCoroutine(SetShowEffect(buffCode, effectPath, aHeroObj.transform, pos, fContinueTime, aHeroObj, startTime, true, buff));
        }
    }

    /// <summary>
    /// Spawns a buff particle on the unit and removes it when the code expires. With keepKey, the
    /// expiry lives in m_BuffEffectIDs, where later calls can extend it; without, the wait is a
    /// fixed timer.
    /// </summary>
    internal IEnumerator SetShowEffect(byte effType, string dataPathName, Transform parentTransform,
        Vector3 objectVec, float destoryTime, BattleUnit aHeroObj = null, float startDelay = 0, bool keepKey = true, BattleBuff buff = null)
    {
        if (aHeroObj == null || aHeroObj._unitData._unitSkeletonAnimation == null)
        {
            yield break;
        }
        if (startDelay > 0.0f)
            yield return new WaitForSeconds(startDelay);
        GameObject effectObj = GData.dataLoadManager.LoadObject(dataPathName);
        if (effectObj == null)
        {
            Destroy(effectObj);
            yield break;
        }
        effectObj = (GameObject)Instantiate(effectObj);
        // A leftover object for the same code is replaced, so one object per code remains.
        if (aHeroObj.m_BuffEffectObjs.ContainsKey(effType))
        {
            Destroy(aHeroObj.m_BuffEffectObjs[effType]);
        }
        aHeroObj.m_BuffEffectObjs[effType] = effectObj;
        NGUITools.SetLayer(effectObj, LayerMask.NameToLayer("Main"));
        effectObj.SetActive(true);
        effectObj.transform.parent = parentTransform;
        effectObj.transform.localPosition = objectVec;
        RenderQueueController.AddRenderQueueController(effectObj);
        SkeletonAnimation animation = aHeroObj._unitData._unitSkeletonAnimation;
        if (keepKey)
        {
            // Attack speed: the rate is fEffectScale and the animation's time scale gains 1 -
            // rate. Example: rate 0.8 adds 0.2, so 1.0 becomes 1.2. At expiry both return to 1.
            if (effType == tBuffEffectDic[BUFF_EFFECT_ATK_SPEED])
            {
                aHeroObj._unitData._atkSpeedRate = buff.fEffectScale;
                animation.state.TimeScale += 1 - aHeroObj._unitData._atkSpeedRate;
            }
            aHeroObj.m_BuffEffectIDs[effType] = Time.time + destoryTime;
            // Ends when the code is removed elsewhere or its possibly extended expiry passes.
            yield return new WaitUntil(() => !aHeroObj.m_BuffEffectIDs.ContainsKey(effType) || Time.time > aHeroObj.m_BuffEffectIDs[effType]);
            aHeroObj.m_BuffEffectIDs.Remove(effType);
            if (effType == tBuffEffectDic[BUFF_EFFECT_ATK_SPEED])
            {
                aHeroObj._unitData._atkSpeedRate = 1;
                animation.state.TimeScale = 1;
            }
        }
        else
        {
            float timeTarget = Time.time + destoryTime;
            yield return new WaitUntil(() => Time.time > timeTarget);
        }
        // Unity's overloaded null check is true for a destroyed object, so an effect already
        // removed is not removed twice.
        if (effectObj != null)
        {
            aHeroObj.m_BuffEffectObjs.Remove(effType);
            Destroy(effectObj);
        }
    }

    /// <summary>
    /// Finishes what SetShowEffect would have done after StopAllCoroutines killed it: waits for the
    /// expiry, drops the code, resets attack speed and destroys the stored particle.
    /// </summary>
    private IEnumerator PlayerWaitForBuffEnd(BattleUnit aHeroObj, byte effType)
    {
        yield return new WaitUntil(() => !aHeroObj.m_BuffEffectIDs.ContainsKey(effType) || Time.time > aHeroObj.m_BuffEffectIDs[effType]);
        aHeroObj.m_BuffEffectIDs.Remove(effType);
        SkeletonAnimation animation = aHeroObj._unitData._unitSkeletonAnimation;
        if (effType == tBuffEffectDic[BUFF_EFFECT_ATK_SPEED])
        {
            // 攻速還原
            aHeroObj._unitData._atkSpeedRate = 1;
            animation.state.TimeScale = 1;
        }
        if (aHeroObj.m_BuffEffectObjs.ContainsKey(effType))
        {
            Destroy(aHeroObj.m_BuffEffectObjs[effType]);
            aHeroObj.m_BuffEffectObjs.Remove(effType);
        }
    }

    /// <summary>
    /// Offsets a point to local space and derives depth from y. Example: (600, 300) becomes (10,
    /// 80, -100 - (500 - 300)/10 = -120). Lower fY gives a more negative z.
    /// </summary>
    public Vector3 ChangeToVector3(fVector2 vPos)
    {
        float posX = vPos.fX - 590;
        float posY = vPos.fY - 250 + 30;
        float posZ = -100.0f - (500.0f - vPos.fY) / 10f;
        return new Vector3(posX, posY, posZ);
    }
    /// <summary>
    /// Inverse of ChangeToVector3 for x and y: (10, 80) becomes (600, 300). Depth is dropped.
    /// </summary>
    public fVector2 ChangeTofVector2(Vector3 vPos)
    {
        return new fVector2(vPos.x + 590, vPos.y + 250 - 30);
    }
    #endregion
    #region 取得戰場資料
    /// <summary>
    /// 取得戰場MapID
    /// </summary>
    /// <returns></returns>
    public uint GetMapDataID()
    {
        // 0 before any map is loaded.
        if (_mapData != null)
        {
            return _mapData.id;
        }
        return 0;
    }

    /// <summary>
    /// 取得玩家帶出戰英雄ID
    /// </summary>
    /// <returns></returns>
    public long[] GetBattleSendHero()
    {
        List<long> b = new List<long>();
        foreach (BattleSendHero c in _battleCreateProtocol.aBSHero)
        {
            if (c.bLeft)
            {
                b.Add(c.aDBHero.lUniqueID);
            }
        }
        return b.ToArray();
    }

    /// <summary>
    /// 取得其他玩家英雄作為支援隨從
    /// </summary>
    /// <returns></returns>
    public DB_HERO_DATA GetSupportHero()
    {
        DB_HERO_DATA tempHeroData = null;
        foreach (BattleSendHero c in _battleCreateProtocol.aBSHero)
        {
            if (c.lPlayerName == GData.PlayerParams.m_pName)
                continue;
            tempHeroData = c.aDBHero;
        }
        return tempHeroData;
    }

    /// <summary>
    /// 取得其他玩家攜帶的裝備
    /// </summary>
    /// <returns></returns>
    public DB_EQUIP_DATA[] GetSupportEquip()
    {
        var tempEquipData = new DB_EQUIP_DATA[0];
        foreach (BattleSendHero c in _battleCreateProtocol.aBSHero)
        {
            if (c.lPlayerName == GData.PlayerParams.m_pName)
                continue;
            tempEquipData = c.aDBEquips;
        }
        return tempEquipData;
    }

    public void SetIdentifyTheEnemy(bool isIdentify)
    {
        foreach (var heroObject in _allUnitList)
        {
            if (heroObject != null)
            {
                heroObject.SetIdentifyTheEnemy(isIdentify);
            }
        }
    }
    #endregion

    /// <summary>
    /// With boss HP still above 0 in the end packet, the loss music plays and the report opens at
    /// once. Otherwise, after the win music and 1 second, a random hero's win voice plays, and the
    /// report opens when the win animation completes.
    /// </summary>
    public IEnumerator ShowWinReport()
    {
        // MINI war 防錯
        if (_battleEndProtocol != null && _battleEndProtocol.targetFightBossInfo.bossData.iHp != 0)
        {
            StartCoroutine(GData.SetBGM("110", true));
            ClickOpenReportWin();
        } else { 
        StartCoroutine(GData.SetBGM("109", true));
        yield return new WaitForSeconds(1.0f);
        uint heroID = 0;
        if (_allPlayerUnitList.Count > 0)
        {
            // Falls back to a random first-wave entry when no hero is alive.
            heroID = _allPlayerUnitList[Utility.GetRandomInt(0, _allPlayerUnitList.Count - 1)]._battleHero.m_DBHeroData.heroID;
        }
        else
        {
            BattleSendHero sendHero = originPlayerUnit.ElementAtOrDefault(Utility.GetRandomInt(0, originPlayerUnit.Count() - 1));
            if (sendHero != null)
                heroID = sendHero.aDBHero.heroID;
        }
        _HEROVOICE_ heroVoiceData = _GAMEDATA_<uint, _HEROVOICE_>.GetData(heroID);
        if (heroVoiceData != null)
        {
            // Each of the three win lines is chosen by the GetRandomInt result 0, 1 or 2.
            switch (Utility.GetRandomInt(0, 2))
            {
                case 0:
                    GData.PlayVoice(GData.dataLoadManager.LoadAudioClip(heroVoiceData.pWinVTalk1), true);
                    break;
                case 1:
                    GData.PlayVoice(GData.dataLoadManager.LoadAudioClip(heroVoiceData.pWinVTalk2), true);
                    break;
                case 2:
                    GData.PlayVoice(GData.dataLoadManager.LoadAudioClip(heroVoiceData.pWinVTalk3), true);
                    break;
            }
        }
        IsShowReport = true;
        _sprite2DShow = Sprite2DShow.CreateSprite2DShow(transform, new Vector3(-1, 0, -1000), Sprite2DShow.BATTLE_WIN);
        // Opens the report when the animation's complete event fires.
        _sprite2DShow.m_Sprite2DAni.state.Complete += new Spine.AnimationState.CompleteDelegate(WinShowLoop);
        _sprite2DShow.m_Sprite2DAni.state.SetAnimation(0, "win", false);
        } // MINI war 防錯
    }
    private void WinShowLoop(Spine.AnimationState aAni, int aTrack, int aLoopCount)
    {
        ClickOpenReportWin();
    }

    /// <summary>
    /// Opens the win report and passes _isLastMapNew once; later openings see false. In the sixth
    /// tutorial group the tutorial window is brought in front and advanced.
    /// </summary>
    public void ClickOpenReportWin()
    {
        BattleReportWin.CreateBatteReportWin(_battleEndProtocol, _mapData, _mapAreaData.type, firstTime);
        if (BattleReportWin.g_Instance != null)
        {
            BattleReportWin.g_Instance.IsLastMapNew = _isLastMapNew;
        }
        _isLastMapNew = false;
        if (TutorialWnd.g_Instance != null && TutorialWnd.g_Instance.TutorialXML.uGroupID == 6)
        {
            TutorialWnd.g_Instance.SetActive(true);
            TutorialWnd.g_Instance.transform.localPosition = new Vector3(0, 0, -1000f);
            TutorialWnd.g_Instance.ServerResponse();//教學試煉任務
        }
    }

    /// <summary>
    /// Loss music plays, then a random first-wave hero's loss voice, and the report opens when the
    /// lose animation completes.
    /// </summary>
    public IEnumerator ShowLoseReport()
    {
        StartCoroutine(GData.SetBGM("110", true));
        BattleSendHero sendHero = originPlayerUnit.ElementAtOrDefault(Utility.GetRandomInt(0, originPlayerUnit.Count() - 1));
        if (sendHero != null)
        {
            _HEROVOICE_ heroVoiceData = _GAMEDATA_<uint, _HEROVOICE_>.GetData(sendHero.aDBHero.heroID);
            if (heroVoiceData != null)
            {
                GData.PlayVoice(GData.dataLoadManager.LoadAudioClip(heroVoiceData.pLoseVTalk), true);
            }
        }
        IsShowReport = true;
        _sprite2DShow = Sprite2DShow.CreateSprite2DShow(transform, new Vector3(-1, 0, -1000), Sprite2DShow.BATTLE_LOSE);
        _sprite2DShow.m_Sprite2DAni.state.Complete += new Spine.AnimationState.CompleteDelegate(LoseShowLoop);
        _sprite2DShow.m_Sprite2DAni.state.SetAnimation(0, "lose", false);
        yield break;
    }

    private void LoseShowLoop(Spine.AnimationState aAni, int aTrack, int aLoopCount)
    {
        ClickOpenReportLose();
    }

    public void ClickOpenReportLose()
    {
        BattleReportLose.CreateBatteReportLose(_battleEndProtocol, _mapAreaData.type);
    }

    /// <summary>
    /// After clearing a main or support area's last map for the first time, stores where to go
    /// next. For main areas that is the next area's id under an account-scoped key; if there is no
    /// next area, or for support areas, it is the next difficulty, and only when the map has AP
    /// costs for it.
    /// </summary>
    public void SetPlayerPrefs(DB_MAP_DATA mapData)
    {
        if (_mapAreaData.type == _MAPAREADATA_.Type.Main || _mapAreaData.type == _MAPAREADATA_.Type.Support)
        {
            _isLastMapNew = !GData.PlayerParams.m_Maps.ContainsKey(mapData.lUID);
            if (_isLastMapNew && _mapAreaData.uLastMap == _mapData.id)
            {
                if (_mapAreaData.type == _MAPAREADATA_.Type.Main && _mapAreaData.uNextArea != 0)
                {
                    string key = string.Format("{0}_{1}", PlayerPrefs.GetString("Account"), "MainArea");
                    PlayerPrefs.SetInt(key, (int)_mapAreaData.uNextArea);
                }
                else if (_mapAreaData.type == _MAPAREADATA_.Type.Main)
                {
                    int tValue = _mapDifficulty + 1;
                    // Example: difficulty 0 and three AP entries store 1. At difficulty 2 there is
                    // no entry 3, so nothing is stored.
                    if (_mapData.nCostAP.Count() > tValue)
                    {
                        PlayerPrefs.SetInt("MainDefficult", tValue);
                    }
                }
                else
                {
                    int tValue = _mapDifficulty + 1;
                    if (_mapData.nCostAP.Count() > tValue)
                    {
                        PlayerPrefs.SetInt("SupportDefficult", tValue);
                    }
                }
            }
        }
    }

    #region 倒数结束战斗
    /// <summary>
    /// 結束倒數會強制結束戰鬥
    /// </summary>
    private void TimeCountdownEndBattle()
    {
        UILabel battleTimer = null;
        switch ((C2M_CreateBattle.BattleType)_battleCreateProtocol.cBattleType)
        {
            case C2M_CreateBattle.BattleType.MINERAL_WAR:/* pvp战斗*/
            case C2M_CreateBattle.BattleType.PVP_1V1:
            case C2M_CreateBattle.BattleType.PVP_3V3:
                battleTimer = _battleMainUI.m_PVPTime;
                break;
            default:
                battleTimer = m_CountdownTime;
                break;
        }
        battleTimer.SetActive(true);
        // A popup, such as the revive prompt, is closed on every tick.
        if (PopupWnd.g_Instance != null)
        {
            PopupWnd.g_Instance.Close();
        }
        // The first tick after a pause adds the paused span to the deadline. Example: 12 s paused
        // moves the end 12 s later.
        if (m_BeginTime > DateTime.MinValue && !m_IsPause)
        {
            TimeSpan timeLapse = GData.ServerTime - m_BeginTime;
            m_EndCountdownTime += timeLapse;
            m_BeginTime = DateTime.MinValue;
        }
        // Shifts the deadline by loop time × (1 - speed). At speed 1 nothing changes; at speed 2
        // each tick moves the end 500 ms earlier.
        float realFixTime = (m_LoopTime - Time.timeScale * m_LoopTime) * 1000;
        m_EndCountdownTime = m_EndCountdownTime.AddMilliseconds(realFixTime);
        if (m_EndCountdownTime > GData.ServerTime)
        {
            TimeSpan timeSpan = m_EndCountdownTime - GData.ServerTime;
            if (timeSpan.TotalMinutes > 0)
            {
                // Example: 95 seconds left shows "01:35".
                battleTimer.text = timeSpan.Minutes.ToString("00") + ":" + timeSpan.Seconds.ToString("00");
            }
            else if (timeSpan.TotalSeconds > 0)
            {
                battleTimer.text = "00:" + timeSpan.TotalSeconds.ToString("00");
            }
        }
        else if (_stateManager.GetCurStateID() != 2 || _currentWave == _maxWave) // a change into a wave before the last waits for its NormalBattle
        {
            battleTimer.text = "00:00";
            battleTimer.SetActive(false);
            // Everything stops on timeout: coroutines, the map tween, skills and AI. Heroes also
            // lose their effects and queued skills.
            StopAllCoroutines();
            _battleMap.m_Tween.enabled = false;
            m_IsEndAllEffect = true;
            foreach (var unit in _allUnitList)
            {
                unit.CastSkill(null);
                unit.StopAI();
                if (!unit._unitData.IsMonster)
                {
                    unit.DeleteEffect();
                    unit.RemoveUnitSkillOrderList();
                    unit._unitRender.SwitchAniState(UnitState.IDLE);
                }
            }
            EndTimeCheckEndBattle();
            if (_stateManager.GetCurStateID() != 2) // BattleChangeWave
            {
                // A 3v3 wave that has just switched to the change-wave state is not paused, so the
                // change can run.
                Pause(true);
            }
        }
    }
    /// <summary>
    /// Decides a timed-out battle. 1v1 wins when the left HP ratio is at least the right one. 3v3
    /// logs a won wave on the same test and ends on the last wave. Every other timed type is a
    /// loss.
    /// </summary>
    private void EndTimeCheckEndBattle()
    {
        switch ((C2M_CreateBattle.BattleType)_battleCreateProtocol.cBattleType)
        {
            case C2M_CreateBattle.BattleType.PVP_1V1:
                //每次绘血时 我方双方总血量也会改变
                //这边双方总血量改变时 就会重新写入
                float leftPlayerHP = (float)_battleMainUI.LeftAllHP / _battleMainUI.LeftAllMaxHP;
                float rightPlayerHP = (float)_battleMainUI.RightAllHP / _battleMainUI.RightAllMaxHP;
                foreach (var _Monster in _allMonsterUnitList)
                {
                    _Monster._unitRender.SwitchAniState(UnitState.IDLE);
                    _Monster.StopAI();
                }
                // Ties go to the player. Example: 600/1000 = 0.6 against 500/1000 = 0.5 is a win.
                if (leftPlayerHP >= rightPlayerHP)
                {
                    SendBattleEndWin();
                    break;
                }
                OnReviveCancel();
                break;
            case C2M_CreateBattle.BattleType.PVP_3V3:
                // 判斷Wave血量
                float leftWaveHP = (float)_battleMainUI.LeftAllHP / _battleMainUI.LeftAllMaxHP;
                float rightWaveHP = (float)_battleMainUI.RightAllHP / _battleMainUI.RightAllMaxHP;
                if (leftWaveHP >= rightWaveHP)
                {
                    BattleResultAuthData data = new BattleResultAuthData();
                    data.cAction = 8;
                    // These entries carry no cTarget, unlike the wave-clear entries in CheckEnd.
                    authDatas.Add(data);
                }
                foreach (var _Monster in _allMonsterUnitList)
                {
                    _Monster._unitRender.SwitchAniState(UnitState.IDLE);
                    _Monster.StopAI();
                }
                if (_currentWave == _maxWave && !NowLoading.g_DontShow)
                {
                    int count = authDatas.FindAll(x => x.cAction == 8).Count;
                    // Two or more won waves out of the set win. Example: waves 1 and 3 won, wave 2
                    // lost: the count is 2, so the result is a win.
                    if (count >= 2)
                    {
                        SendBattleEndWin();
                    }
                    else
                    {
                        OnReviveCancel();
                    }
                }
                else
                {
                    _stateManager.SwitchState(2);
                }
                break;
            default:
                OnReviveCancel();
                break;
        }
    }

    /// <summary>
    /// Returns true for any 3v3 battle, after sending the result on the last wave or moving to the
    /// change-wave state otherwise. Returns false for every other type, so the caller goes on.
    /// </summary>
    private bool CheckPVPEnd()
    {
        if (_battleCreateProtocol.cBattleType == (byte)C2M_CreateBattle.BattleType.PVP_3V3)
        {
            if (_currentWave == _maxWave)
            {
                int count = authDatas.FindAll(x => x.cAction == 8).Count;
                if (count >= 2)
                {
                    SendBattleEndWin();
                }
                else
                {
                    OnReviveCancel();
                }
                return true;
            }
            else
            {
                _stateManager.SwitchState(2);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Server time when the game was paused; TimeCountdownEndBattle uses it to push the deadline
    /// back.
    /// </summary>
    private DateTime m_BeginTime = DateTime.MinValue;
    #endregion

    #region 怪物時間強化buff
    private DateTime m_BeginMobTime = DateTime.MinValue;
    /// <summary>
    /// Period in seconds of both repeating ticks; TimeCountdownEndBattle also uses it in its speed
    /// correction.
    /// </summary>
    float m_LoopTime = 0.5f; // 插件時間個數
    /// <summary>
    /// Checks whether the monster buff interval has passed. If so, it freezes all units, plays the
    /// warning while enemies bounce, and after the 3-second tween applies the buff.
    /// </summary>
    private void StartMonsterSpecialBuff()
    {
        // 檢查時間
        if (m_MobTime == DateTime.MinValue) return;
        _GAMEVAL_ tData = _GAMEDATA_<uint, _GAMEVAL_>.GetData(20201);
        if (tData == null) { return; }
        // The first tick after a pause moves the start later by the paused span, so paused time
        // does not count.
        if (m_BeginMobTime > DateTime.MinValue && !m_IsPause)
        {
            TimeSpan ts = GData.ServerTime - m_BeginMobTime;
            m_MobTime += ts;
            m_BeginMobTime = DateTime.MinValue;
        }
        // Val1 is in minutes: with Val1 1, the buff fires 60 s after m_MobTime.
        if ((GData.ServerTime - m_MobTime).TotalSeconds / 60 < tData.Val1)
        {
            return;
        }
        m_MobTime = GData.ServerTime;
        _battleMask.SetActive(true);
        _MonsterAtkAddAnim.SetActive(true);
        foreach (BattleUnit unit in _allUnitList)
        {
            if (unit == null) continue;
            unit.StopAI();
        }
        foreach (BattleUnit unit in _allUnitList)
        {
            if (unit == null) continue;
            SkeletonAnimation aniObj = unit._unitData._unitSkeletonAnimation;
            if (!unit._battleHero.m_bLeft)
            {
                StartCoroutine(UpDownAnimation(aniObj));
            }
        }
        // AddMonsterSpecialBuff runs when this 3-second tween finishes.
        TweenPosition tPosition = TweenPosition.Begin(_MonsterAtkAddAnim, 3, new Vector3(0, 0, -80));
        tPosition.AddOnFinished(new EventDelegate(AddMonsterSpecialBuff));
    }

    /// <summary>
    /// 怪物getready動畫
    /// </summary>
    /// <param name="animation"></param>
    /// <returns></returns>
    private IEnumerator UpDownAnimation(SkeletonAnimation animation)
    {
        if(animation == null){yield break;}
        yield return new WaitForSeconds(1);
        Vector3 pos = animation.transform.localPosition;
        TweenPosition.Begin(animation.gameObject, 0.3f, new Vector3(pos.x, pos.y + 200, pos.z));
        yield return new WaitForSeconds(0.3f);
        TweenPosition.Begin(animation.gameObject, 0.3f, new Vector3(pos.x, pos.y, pos.z));
    }

    /// <summary>
    /// Resumes all AI and gives each enemy the configured buff from the skill row in Val2, stacked
    /// on the one it already holds.
    /// </summary>
    private void AddMonsterSpecialBuff()
    {
        _battleMask.SetActive(false);
        _MonsterAtkAddAnim.SetActive(false);
        _GAMEVAL_ tValsData = _GAMEDATA_<uint, _GAMEVAL_>.GetData(20201);
        if (tValsData == null) { return; }
        _SKILLDATA_ tAISkills = _GAMEDATA_<uint, _SKILLDATA_>.GetData((uint)tValsData.Val2);
        if (tAISkills == null) { return; }
        foreach (BattleUnit unit in _allUnitList)
        {
            unit.StartAI();
        }
        foreach (var monster in _allMonsterUnitList)
        {
            // 抓取前一個buff來計算
            BattleBuff tBuffValue = null;
            float addScale = 0;
            float addNumber = 0;
            // The buff under key 25 is removed and its values carried over. Example: fValue_2 10
            // and fValue_3 0.1 on top of an existing 10 and 0.1 give 20 and 0.2.
            if (monster._battleHero.m_BattleBuffs.TryGetValue(25, out tBuffValue))
            {
                addScale = tBuffValue.fEffectScale;
                addNumber = tBuffValue.iEffectAdd;
                monster._battleHero.m_BattleBuffs.Remove(25);
            }
            addNumber += tAISkills.fValue_2;
            addScale += tAISkills.fValue_3;
            AddBuff(new BattleBuff(tAISkills.eBuff_1, tAISkills.fValue_1, addNumber, addScale, tAISkills.fValue_4, 0, new fVector2(0, 0), monster._battleHero), monster);
        }
        // Turns the wait off until the next wave start or revive sets it again.
        this.m_MobTime = DateTime.MinValue;
    }

    /// <summary>
    /// 移除戰場物件
    /// </summary>
    public void DeleteBattleMain()
    {
        foreach (var s in _flyObjs.Values)
        {
            Destroy(s.gameObject);
        }
        foreach (var u in _allUnitList)
        {
            Destroy(u.gameObject);
        }
        Destroy(m_SceneEffect.gameObject);
        if (_sprite2DShow != null)
        {
            _sprite2DShow.DelectobjDict();
        }
        Destroy(this.gameObject);
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 教學戰場介面創建
    /// </summary>
    /// <returns></returns>
    public static IEnumerator CreateTutorialBattleWnd()
    {
        if (_instance != null)
        {
            yield break;
        }
        MainScreenControll.g_Instance.m_DisAbleObj[6].SetActive(false);
        MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(false);
        yield return GData.dataLoadManager.LoadUIAsync<BattleMain>("THSGUIEx/BattleWnd/BattleMainWnd",new Action<BattleMain>(wnd => _instance = wnd));
        _instance._battleMainUI = _instance.GetComponent<BattleMainUI>();
        _instance.StartCoroutine(_instance.InitTutorialBattle());
    }

    /// <summary>
    /// Builds the tutorial battle locally from map area 2 and map 2, with two made-up heroes and
    /// idle enemies, and gives control back to the tutorial after the start banner. Nothing is sent
    /// to the server and no ready flags are used.
    /// </summary>
    public IEnumerator InitTutorialBattle()
    {
        _MAPAREADATA_ mapareadata = _GAMEDATA_<uint, _MAPAREADATA_>.GetData(2);
        if (mapareadata == null)
        {
            yield break;
        }
        _MAPDATA_ mapdata = _GAMEDATA_<uint, _MAPDATA_>.GetData(2);
        if (mapdata == null)
        {
            yield break;
        }
        BattleUnit.diePos.Clear();
        transform.SetParent(GData.m_MainPanel.transform);
        MainScreenControll.g_Instance.OpenBattleWnd();
        _mapData = mapdata;
        _battleMap.InitBG(_GAMEDATA_<uint, _MAPBGDATA_>.GetData(_mapData.uMapBGXID));
        // Seed from the clock, so tutorial spawns differ between runs.
        _RandSeed = (int)Utility.Time();
        CommonFunction.battleRandom = new TELRELIN.Random(_RandSeed);
        _mapAreaData = _GAMEDATA_<uint, _MAPAREADATA_>.GetData(_mapData.uAreaXID);
        _mapDifficulty = 0;
        DB_MAP_DATA tMapData = GData.PlayerParams.m_Maps.Values.FirstOrDefault(r => r.uMapXID == _mapData.id && r.cMapDifficulty == _mapDifficulty);
        firstTime = tMapData == null;
        _isLastMapNew = firstTime;
        _currentWave = 1;
        TileManager.SetWave(_currentWave);
        SetMapWave(_mapData);
        _maxWave = _createEnemyWave.Count;
        List<BattleSendHero> battleSendHeroList = new List<BattleSendHero>();

        // Hero 101 at location 4, owned by the logged-in player, and hero 103 at location 6 with
        // owner 0. Because of the owner difference, SetPlayerUnit records 103's owner name as the
        // friend name.
        battleSendHeroList.Add(FakeHero(1, 4, GData.PlayerParams.m_lLoginID, 101, 0, true));
        battleSendHeroList.Add(FakeHero(2, 6, 0, 103, 0, true));
        originPlayerUnit = battleSendHeroList.Where(r => r.bLeft).ToArray();
        SetPlayerUnit(originPlayerUnit);
        // Enemies spawn without AI; the tutorial steps start it.
        SetMonsterUnit(false);
        _battleMainUI.Init(_mapData, _allPlayerUnitList, false);
        _stateManager.SwitchState(1);
        m_SceneEffect = GetComponent<SceneEffect>();
        m_SceneEffect.SetData(_mapData.stSceneEffect, transform);
        yield return Sprite2DShowPreLoad();
        yield return BattleUIAndSceneEffect();
        LoadingBoard.SetCanClose();
        yield return null;
        _sprite2DShow = Sprite2DShow.CreateSprite2DShow(transform, new Vector3(-1, 0, -1000), Sprite2DShow.BATTLE_START);
        _sprite2DShow.m_Sprite2DAni.state.SetAnimation(0, "battle start", false);
        yield return GData.SetBGM(Utility.GetRandomInt(7, 15).ToString("00"), true);
        _battleMainUI._battleOptBtn.GetComponent<BoxCollider>().enabled = false;//防止連開新手戰鬥
        TutorialWnd.g_Instance.ServerResponse();//教學試煉任務
        yield return new WaitForSeconds(1.0f);
    }

    /// <summary>
    /// Builds a send entry with 100 HP. A hero id gives a new hero at its starting rank with its
    /// two starting equipment pieces and the saved weapon index. Id 0 builds the monster instead.
    /// </summary>
    private BattleSendHero FakeHero(long lHeroID, int nLocation, long lLoginID, uint uHeroXID, uint uMonsterXID, bool bLeft)
    {
        _HERODATA_ tHeroData = _GAMEDATA_<uint, _HERODATA_>.GetData(uHeroXID);
        _MONSTERDATA_ tMonsterData = _GAMEDATA_<uint, _MONSTERDATA_>.GetData(uMonsterXID);
        BattleHero aBattleHero = null;
        if (uHeroXID != 0)
        {
            DB_HERO_DATA aDBHeroData = WholeHero.CreateHero(uHeroXID, tHeroData.cInitRank, lLoginID);
            List<DB_EQUIP_DATA> tEquipList = new List<DB_EQUIP_DATA>();
            DB_EQUIP_DATA aEquipData = WholeHero.CreateEquip(tHeroData.uInitEquip, 1, lLoginID);
            tEquipList.Add(aEquipData);
            DB_EQUIP_DATA aEquipData2 = WholeHero.CreateEquip(tHeroData.uInitEquip2, 1, lLoginID);
            tEquipList.Add(aEquipData2);
            aDBHeroData.lEquipUIDs = tEquipList.Select(r => r.lUniqueID).ToArray();
            int defaultWeapon = PlayerPrefs.GetInt("NowWeaponIndex", 0);
            aBattleHero = new BattleHero(aDBHeroData, tEquipList.ToArray(), new List<DB_TECH_DATA>(), string.Empty, bLeft, defaultWeapon);
            aBattleHero.SetBattleHero();
        }
        else
        {
            aBattleHero = new BattleHero(tMonsterData, 0, false, false);
            aBattleHero.SetBattleMonster();
            aBattleHero.m_bDirectLeft = true;
        }
        return new BattleSendHero
        {
            lHeroID = lHeroID,
            uMonsterXID = uMonsterXID,
            vPos = GetFirstvPos(bLeft),
            bLeft = bLeft,
            iMaxHP = 100,
            iHP = 100,
            nLocation = nLocation,
            bDirectLeft = aBattleHero.m_bDirectLeft,
            aDBHero = aBattleHero.m_DBHeroData,
            aDBEquips = aBattleHero.m_DBEquipDatas,
        };
    }

    /// <summary>
    /// Count positions handed out per side. They are never reset, so each further call takes the
    /// next slot.
    /// </summary>
    int m_LeftCount = 0;
    int m_RightCount = 0;

    /// <summary>
    /// Returns the next fixed start position for a side. Left uses columns 0–3 and right the
    /// mirrored 5–8. The ninth and later calls get (0, 0).
    /// </summary>
    private fVector2 GetFirstvPos(bool bLeft)
    {
        fVector2 tTargetPos = new fVector2(0, 0);
        {
            if (bLeft)
            {
                switch (m_LeftCount)
                {
                    case 0:
                        tTargetPos = new fVector2(MapWaveData.m_AreaX[3], MapWaveData.m_AreaY[2]);
                        break;
                    case 1:
                        tTargetPos = new fVector2(MapWaveData.m_AreaX[2], MapWaveData.m_AreaY[3]);
                        break;
                    case 2:
                        tTargetPos = new fVector2(MapWaveData.m_AreaX[2], MapWaveData.m_AreaY[1]);
                        break;
                    case 3:
                        tTargetPos = new fVector2(MapWaveData.m_AreaX[1], MapWaveData.m_AreaY[4]);
                        break;
                    case 4:
                        tTargetPos = new fVector2(MapWaveData.m_AreaX[1], MapWaveData.m_AreaY[0]);
                        break;
                    case 5:
                        tTargetPos = new fVector2(MapWaveData.m_AreaX[1], MapWaveData.m_AreaY[2]);
                        break;
                    case 6:
                        tTargetPos = new fVector2(MapWaveData.m_AreaX[0], MapWaveData.m_AreaY[3]);
                        break;
                    case 7:
                        tTargetPos = new fVector2(MapWaveData.m_AreaX[0], MapWaveData.m_AreaY[1]);
                        break;
                    default:
                        break;
                }
                m_LeftCount++;
                return tTargetPos.Clone();
            }
            else
            {
                switch (m_RightCount)
                {
                    case 0:
                        tTargetPos = new fVector2(MapWaveData.m_AreaX[5], MapWaveData.m_AreaY[2]);
                        break;
                    case 1:
                        tTargetPos = new fVector2(MapWaveData.m_AreaX[6], MapWaveData.m_AreaY[3]);
                        break;
                    case 2:
                        tTargetPos = new fVector2(MapWaveData.m_AreaX[6], MapWaveData.m_AreaY[1]);
                        break;
                    case 3:
                        tTargetPos = new fVector2(MapWaveData.m_AreaX[7], MapWaveData.m_AreaY[4]);
                        break;
                    case 4:
                        tTargetPos = new fVector2(MapWaveData.m_AreaX[7], MapWaveData.m_AreaY[0]);
                        break;
                    case 5:
                        tTargetPos = new fVector2(MapWaveData.m_AreaX[7], MapWaveData.m_AreaY[2]);
                        break;
                    case 6:
                        tTargetPos = new fVector2(MapWaveData.m_AreaX[8], MapWaveData.m_AreaY[3]);
                        break;
                    case 7:
                        tTargetPos = new fVector2(MapWaveData.m_AreaX[8], MapWaveData.m_AreaY[1]);
                        break;
                    default:
                        break;
                }
                m_RightCount++;
                return tTargetPos.Clone();
            }
        }
    }

    /// <summary>
    /// 等待戰鬥單位攻擊
    /// </summary>
    public void WaitBattleUintAttack()
    {
        var playUnit = _allPlayerUnitList.First(x => x._battleHero.m_XmlHeroData.id == 101);

        playUnit.m_TutorialAtkNum = 0;
        (_allMonsterUnitList.First())._attackTarget = playUnit;
        foreach (BattleUnit item in _allUnitList)
        {
            item.StartAI();
        }
        var idleUnit = _allPlayerUnitList.FirstOrDefault(x => x._battleHero.m_XmlHeroData.id == 103);
        if(idleUnit != null)
            idleUnit.StopAI();
    }

    /// <summary>
    /// Tutorial step: triggers a weapon change on the icon under key 0 after clearing hero 101's
    /// drag flag.
    /// </summary>
    public void OnClickTutorialChangeHeroEquip()
    {
        var playUnitIcon = _instance._battleMainUI._playerUnitIconList[0];
        var playUnit = _allPlayerUnitList.First(x => x._battleHero.m_XmlHeroData.id == 101);
        playUnit._battleHero.m_OnDragFlying = false;
        playUnitIcon.OnClickChangeWeapon(null);
    }

    /// <summary>
    /// 教学戰鬥中放技能
    /// </summary>
    public void OnClickTutorialUseEquipSkill()
    {
        var playUnitIcon = _instance._battleMainUI._playerUnitIconList[0];
        playUnitIcon.DelayShowSpellTip2(null, false);
        playUnitIcon.m_UnitData.m_Skill_1_Energy = playUnitIcon.m_UnitData.m_Skill_1_MaxEnergy;
        _allUnitList.First().StartAI();
        _allUnitList.Last().StartAI();
    }

    /// <summary>
    /// Tutorial step: freezes all units, has hero 101 cast its second hero skill on the first
    /// enemy, then deals 250 damage to that enemy and restarts all AI.
    /// </summary>
    public IEnumerator OnClickTutorialUseHeroSkill()
    {
        foreach (BattleUnit item in _allUnitList)
        {
            item.StopAI();
        }
        var playUnitIcon = _instance._battleMainUI._playerUnitIconList[0];

        var playUnit = _allPlayerUnitList.First(x => x._battleHero.m_XmlHeroData.id == 101);
        playUnitIcon.m_UnitData.m_Skill_2_Energy = 0;
        playUnitIcon.SetSkillEnergy();
        var monsterUnit = _instance._allMonsterUnitList.FirstOrDefault();
        playUnit._attackTarget = monsterUnit;
        playUnit._skillData = playUnit._unitData._heroSkillData2;
        yield return playUnit.SkillAttack();
        yield return new WaitForSeconds(1f);
        if (monsterUnit != null) monsterUnit._unitData.HpDamge(monsterUnit, 250, UnitData.DamageType.EQUIP_SKILL);
        foreach (BattleUnit item in _allUnitList)
        {
            item.StartAI();
        }
    }

    /// <summary>
    /// 等待教學結尾特效
    /// </summary>
    public void OnWaitEndBattleTeach()
    {
        foreach (BattleUnit item in _allUnitList)
        {
            item.StartAI();
        }
    }

    #endregion
    #region 教學戰鬥結束結算
    /// <summary>
    /// 教學結尾提前到試煉戰鬥結束
    /// </summary>
    /// <returns></returns>
    public bool TutorialEndBattle()
    {
        if (TutorialWnd.g_Instance != null && TutorialWnd.g_Instance.TutorialXML.pSendMessage == "Send_AddSpeed")
        {
            if (isEnd)
            {
                return true;
            }
            Time.timeScale = 1;
            StopAllCoroutines();
            _battleMask.SetActive(true);
            isEnd = true;
            _sprite2DShow = Sprite2DShow.CreateSprite2DShow(transform, new Vector3(-1, 0, -1000), Sprite2DShow.BATTLE_WIN);
            _sprite2DShow.m_Sprite2DAni.state.SetAnimation(0, "win", false);
            StartCoroutine(TutorialWnd.g_Instance.TutorialWinShow());
            return true;
        }
        return false;
    }
    #endregion
}
