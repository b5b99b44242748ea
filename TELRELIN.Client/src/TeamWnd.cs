/*
 * Runs a team-building window that shows one of five saved teams as four own-hero slots, plus a
 * borrowed helper slot in battle-entry modes. Create replaces any earlier window and stores the
 * modes, map record and battle callback. Init then requests helpers, builds the cards in SetData,
 * fills them from acParty in UpdateTeamHero and draws the page. Edits go through SendTeamHeroData,
 * which posts slot UIDs in screen order, and through SetInformation, which stacks info sections
 * down m_NextLocalPositionY. _teamIndex, m_cuiTeamHeroList, m_TeamHeroObjectList and
 * _teamHeroHelper are the state the handlers share, and OnClick_GoBattle checks cost before
 * calling the battle callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public partial class TeamWnd : BaseWnd
{
    /// <summary>
    /// The open type picks the parent window, depth, buttons and whether a helper slot exists in
    /// SetData. The two garrison types also stop SendTeamHeroData from posting anything.
    /// </summary>
    public enum OpenType : byte
    {
        Normal = 0,
        Edit,
        BattleEdit,
        FeelEdit,
        MineralWarEdit,
        MineralWarGarrisonEdit,
        PVPGarrisonEdit,
        TowerBoss,
    }

    /// <summary>
    /// The action mode decides the battle type and party sent in OnClick_GoBattle, and the key or
    /// AP check in CheckCanGoBattle. TowerBoss also changes what tapping the helper slot does.
    /// </summary>
    public enum ActionMode
    {
        Null = 0,
        Main,
        Support,
        FightTogether,
        ActivitySingel,
        ActivitySupport,
        ActivityFightTogether,
        WorldBoss,
        Encounter,
        FightBoss,
        MineralWar,
        PVP,
        TowerBoss
    }

    /// <summary>
    /// The callback receives the map record, the UIDs of filled slots only, a 1-based party number,
    /// the helper invite ID (empty when there is none) and the battle type.
    /// </summary>
    public delegate void StageDetailAPBtnByDBMapDataDelegate(DB_MAP_DATA dbMapData, List<long> lHeroUIDs, int iParty, string supInviteID, C2M_CreateBattle.BattleType cBattleType);

    /// <summary>
    /// Create keeps this pointing at the one live window. SendTeamHeroData and the hero-detail
    /// action go through it rather than through this.
    /// </summary>
    public static TeamWnd g_Instance = null;
    public StageDetailAPBtnByDBMapDataDelegate m_StageDetailAPBtnByDBMapDataDelegate = null;

    /// <summary>
    /// 0-based index of the team on screen. It indexes each hero's acParty array and m_PageBtns, so
    /// it is kept in 0..4. It is sent as index + 1 wherever a party number is needed.
    /// </summary>
    [HideInInspector]
    public int _teamIndex = 0;

    /// <summary>
    /// Holds the four own-hero slots in left-to-right screen order and never includes the helper. A
    /// drag rebuilds it so that SendTeamHeroData sends UIDs in the order the player sees.
    /// </summary>
    [HideInInspector]
    public List<CUITeamHero> m_cuiTeamHeroList;

    /// <summary>
    /// AutoInTeamHero searches these icons by hero unique ID. FeelAutoTeam walks them in order to
    /// pick extra heroes.
    /// </summary>
    [HideInInspector]
    public List<CUIHeroIcon> m_HeroIconList = new List<CUIHeroIcon>();

    /// <summary>
    /// Holds icons currently marked as chosen. AutoInTeamHero unmarks and clears all of them, and
    /// CancelHeroSelect removes one by hero UID.
    /// </summary>
    [HideInInspector]
    public List<CUIHeroIcon> m_SelectedHeroIconList = new List<CUIHeroIcon>();

    /// <summary>
    /// Holds the invite ID of the helper now placed, or an empty string when no helper is placed.
    /// It is set on helper or supporter selection, cleared by SetPage and by deleting the placed
    /// helper, and read by OnClick_GoBattle.
    /// </summary>
    private string _heroHelperInviteID = string.Empty;

    /// <summary>
    /// Set once by Create. OnClick_GoTeamEdit redraws with the Edit layout without changing it, so
    /// later checks still see the mode the window was opened in.
    /// </summary>
    [HideInInspector]
    public TeamWnd.OpenType m_OpenType = OpenType.Normal;

    [HideInInspector]
    public TeamWnd.OpenType m_LastOpenType = OpenType.Normal;

    /// <summary>
    /// Init fills this with the formatted AP or key cost in battle modes. MineralWarEdit overwrites
    /// it with a fixed string.
    /// </summary>
    public UILabel _apCost;

    public UIGrid m_TeamHerosGrid;

    public Transform m_AllHeroTransform;

    public Transform m_HeroHelperTransform;

    /// <summary>
    /// Bound to OnClick_GoTeamEdit in the battle and mineral-war modes, switching the window to the
    /// Edit layout in place.
    /// </summary>
    public GameObject m_ToEditOrAuto;

    [HideInInspector]
    public GameObject m_LastWnd = null;

    /// <summary>
    /// AutoTeam sets this to 0, which lets AutoInTeamHero accept the next hero list. SetData and
    /// SendTeamHeroData put it back to 1.
    /// </summary>
    [HideInInspector]
    public byte m_TeamType;

    /// <summary>
    /// AutoInTeamHero sets this to the icon of each hero it places, so afterwards it refers to the
    /// last one.
    /// </summary>
    [HideInInspector]
    public CUIHeroIcon m_SelectedHeroIcon = null;

    /// <summary>
    /// When set, Close calls this instead of Back before destroying the window.
    /// </summary>
    [HideInInspector]
    public Action m_BackAction = null;

    /// <summary>
    /// Invoked by SendActivityEdit, which is the main button's handler in the two garrison modes.
    /// </summary>
    [HideInInspector]
    public Action m_ActivityAction = null;

    public OpenType _openType = OpenType.Normal;

    /// <summary>
    /// One indicator per team index 0..4. SetPage highlights the one at _teamIndex, and SetData
    /// binds each to ClickPointPage with its own index.
    /// </summary>
    public UISprite[] m_PageBtns = new UISprite[5];

    /// <summary>
    /// Exists only after GetTeamHeroObj(true); otherwise it stays null, which the helper-related
    /// code checks for. It sits in m_TeamHeroObjectList but is filtered out of m_cuiTeamHeroList.
    /// </summary>
    private CUITeamHero _teamHeroHelper = null;

    //兄弟队列
    public List<HERO_HELPER_DATA> m_HeroHelperData = new List<HERO_HELPER_DATA>();

    /// <summary>
    /// Looked up from m_DBMapData.uMapXID in Init for the battle modes. When it is null,
    /// SetStageDetail hides the stage block.
    /// </summary>
    public _MAPDATA_ m_MapData = null;

    /// <summary>
    /// Supplies the difficulty index used for AP cost and the per-achievement state bytes. Init and
    /// CheckCanGoBattle require it in battle modes.
    /// </summary>
    public DB_MAP_DATA m_DBMapData = null;

    public UISprite m_LeftPage;

    public UISprite m_RightPage;

    public UISprite m_Tutor;

    public UISprite m_ChangeWeapon;

    public GameObject m_InformationObject;

    public UISprite m_CloseComboBtn;

    public GameObject m_ShowComboObj;

    public UISprite m_FirstComboBG;

    public UILabel m_FirstComboName;

    public GameObject m_Btn;

    public GameObject m_StageRecommendObject;

    public Transform m_StageRecommendGridTransform;

    public GameObject m_FirstRelatedSkillObject;

    public GameObject m_KickAllButton;

    public GameObject m_OrganizeButton;

    public UILabel m_NullTeamHero;

    [HideInInspector]
    [System.NonSerialized]
    public SelectHero m_SelectHero;

    [HideInInspector]
    [System.NonSerialized]
    public SelectFriend m_SelectFriend;

    public GameObject m_Tutorial;

    /// <summary>
    /// The five achievement arrays are parallel, one entry per achievement slot 0..2, and
    /// SetStageDetail fills them by the same index.
    /// </summary>
    public UISprite[] m_AchievementStars = new UISprite[3];

    public UILabel[] m_AchievementComments = new UILabel[3];

    public UISprite[] m_AchievementTreasures = new UISprite[3];

    public Transform[] m_AchievementAwardTransforms = new Transform[3];

    public UISprite[] m_AchievementGetMarks = new UISprite[3];

    /// <summary>
    /// Keeps the reward icon last built for each achievement slot, so the next SetStageDetail can
    /// destroy it before adding a new one.
    /// </summary>
    private ItemUnit[] m_ItemUnits = new ItemUnit[3];

    /// <summary>
    /// ShowJobs lights fixed indices of these six icons per profession type. Recommended jobs use
    /// value - 1.
    /// </summary>
    public UISprite[] m_ProfessionIcons = new UISprite[6];

    /// <summary>
    /// ShowParams lights fixed indices of these five icons per element. Recommended elements use
    /// value - 1.
    /// </summary>
    public UISprite[] m_ElementIcons = new UISprite[5];

    public UIScrollView m_InformationScrollView;

    /// <summary>
    /// A hidden template label that is cloned for each passive skill, tech and feel line.
    /// </summary>
    public GameObject m_CacheText;

    public UILabel m_InformationTitle;

    public UILabel m_ShowInformationTitle;

    public GameObject m_StageDetailObject;

    /// <summary>
    /// Each of these three lists holds the clones of one section. They are cleared together with
    /// the grid's children on every rebuild.
    /// </summary>
    private List<GameObject> m_PassiveSkillObjectList = new List<GameObject>();

    private List<GameObject> m_GoldChainAbilityObjectList = new List<GameObject>();

    private List<GameObject> m_FeelMaxAbilityObjectList = new List<GameObject>();

    /// <summary>
    /// Ten combo rows, so SetRelatedSkill can list at most the first ten related combos found.
    /// </summary>
    public GameObject[] m_ShowComboUnitObjs = new GameObject[10];

    public UISprite[] m_ShowComboBGs = new UISprite[10];

    public UILabel[] m_ShowComboNames = new UILabel[10];

    public UIGrid m_ProfessionsGrid;

    public UIGrid m_ElementsGrid;

    /// <summary>
    /// Both boss units are created on the first SetStageDetail that finds matching hero data and
    /// are reused after that.
    /// </summary>
    private HeroUnit m_MainBossHeroUnit;

    private HeroUnit m_MinorBossHeroUnit;

    public GameObject m_RelatedSkillObject;

    public GameObject m_RelatedSkillLine;

    public GameObject m_PassiveSkillObject;

    public UIGrid m_PassiveSkillGrid;

    public GameObject m_PassiveSkillLine;

    public GameObject m_GoldChainAbilityObject;

    public UIGrid m_GoldChainAbilityGrid;

    public GameObject m_GoldChainAbilityLine;

    public GameObject m_FeelMaxAbilityObject;

    public UIGrid m_FeelMaxAbilityGrid;

    public GameObject m_FeelMaxAbilityLine;

    /// <summary>
    /// The running Y for the next info section. SetStageDetail resets it to 0 or -355, and each
    /// shown section moves it down by 90 + 40 per line.
    /// </summary>
    private float m_NextLocalPositionY = 0.0f;

    /// <summary>
    /// Set only by Create. Read when choosing the cost text, the helper tap action and the battle
    /// path.
    /// </summary>
    private TeamWnd.ActionMode m_ActionMode = TeamWnd.ActionMode.Null;
    #region Transform Teams

    /// <summary>
    /// All slot cards in screen order, including the helper when present. Dragging reorders this
    /// list by X.
    /// </summary>
    private List<GameObject> m_TeamHeroObjectList = new List<GameObject>();
    /// <summary>
    /// The slot X positions captured after the grid first laid out the cards. Index i is the home
    /// position of the card at list index i.
    /// </summary>
    private List<float> fTeamHeroObjectLocalPositionXList = new List<float>();
    /// <summary>
    /// The card being dragged, or null. Every press event clears it, so a new drag starts fresh.
    /// </summary>
    private GameObject m_DragTeamHeroObject = null;

    /// <summary>
    /// Hero data id looked up by FeelAutoTeam, which adds it to its list first.
    /// </summary>
    public uint m_NeedHeroId { get; set; }
    public _MAPDATA_ m_FeelMap { get; set; }

    #endregion

    /// <summary>
    /// Uses Main mode with no map record or callback. This suits the open types whose Init path
    /// does not read m_DBMapData; the battle open types dereference it in Init.
    /// </summary>
    public static TeamWnd Create(TeamWnd.OpenType aOpentype)
    {
        return Create(aOpentype, TeamWnd.ActionMode.Main, null, null);
    }

    /// <summary>
    /// Fields are stored before Init because Init and SetData read the open type, action mode, map
    /// record and callback.
    /// </summary>
    public static TeamWnd Create(TeamWnd.OpenType openType, TeamWnd.ActionMode actionMode, DB_MAP_DATA dbMapData, StageDetailAPBtnByDBMapDataDelegate cFunc1)
    {
        if (g_Instance != null)
        {
            GameObject.Destroy(g_Instance.gameObject);
        }
        // Only one TeamWnd exists; an earlier instance is destroyed before the new one loads.
        g_Instance = GData.dataLoadManager.LoadUI<TeamWnd>("THSGUIEx/TeamWnd/TeamWnd", true);
        // The window starts under the main screen at the origin. The battle and mineral-war modes
        // reparent it afterwards in Init and SetData.
        g_Instance.transform.parent = MainScreenControll.g_Instance.transform;
        g_Instance.transform.localPosition = Vector3.zero;
        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;

        g_Instance.m_OpenType = openType;
        g_Instance.m_ActionMode = actionMode;
        g_Instance.m_DBMapData = dbMapData;
        g_Instance.m_StageDetailAPBtnByDBMapDataDelegate = cFunc1;
        g_Instance.Init();
        return g_Instance;
    }



    /// <summary>
    /// 初始化
    /// </summary>
    private void Init()
    {
        // Start on the team used last.
        _teamIndex = GData.PlayerParams.GetLastUseTeamIndex();//得到默认队伍索引值
        // BattleEdit, FeelEdit, MineralWarEdit and TowerBoss need a map record. They move the
        // window under the map window when one exists.
        if (m_OpenType == OpenType.BattleEdit || m_OpenType == OpenType.FeelEdit || m_OpenType == OpenType.MineralWarEdit || m_OpenType == OpenType.TowerBoss)
        {
            m_MapData = _GAMEDATA_<uint, _MAPDATA_>.GetData(m_DBMapData.uMapXID);
            if (MainMapWnd.g_Instance != null)
            {
                gameObject.transform.SetParent(MainMapWnd.g_Instance.transform);
            }
            // SetData, called right after, overrides this depth: -400 for BattleEdit, FeelEdit and
            // TowerBoss, and -500 under the mineral-war window for MineralWarEdit.
            gameObject.transform.localPosition = new Vector3(0, 0, -300);

            // String 10012 is used for FightBoss, 2009 otherwise; cost uses the map's difficulty
            // entry after any active discount.
            _apCost.text = string.Format(_STRINGDATA_.GetString((uint)(m_ActionMode == ActionMode.FightBoss ? 10012 : 2009)), GetCostAp(m_MapData.nCostAP[m_DBMapData.cMapDifficulty]));
        }
        
        // Posts the helper request first. SetHelperData rebuilds m_HeroHelperData from an
        // M2C_RequestMate.
        C2M_CreateTeamHelper();
        // SetData must build the slot cards before UpdateTeamHero fills them. SetPage comes last
        // because it clears the helper and redraws the info panel from the filled slots.
        SetData(m_OpenType);
        UpdateTeamHero();

        SetPage();
    }

    /// <summary>
    /// Can run more than once (from Init, OnBackBtn and OnClick_GoTeamEdit). Each call rebuilds the
    /// slot cards through GetTeamHeroObj and reassigns the handlers. Normal and Edit build no
    /// helper slot.
    /// </summary>
    public void SetData(OpenType openType)
    {
        m_TeamType = 1;
        switch (openType)
        {
            case OpenType.Normal:
                GetTeamHeroObj();
                break;
            case OpenType.Edit:
                // Edit pushes OnBackBtn onto the back stack and hides the main button, so this
                // layout has no battle start.
                m_MainScreenControll.m_BackEvent.Push(new MainScreenControll.BackEvent(OnBackBtn));
                GetTeamHeroObj(false);
                m_Btn.SetActive(false);
                break;
            case OpenType.MineralWarEdit:
                m_MainScreenControll.m_BackEvent.Push(new MainScreenControll.BackEvent(OnBackBtn));
                // Mineral-war edit gets the edit toggle and a battle button. Unlike BattleEdit, it
                // builds no helper slot and draws the info panel at once.
                UIEventDispatcher.Get(m_ToEditOrAuto).onTap = OnClick_GoTeamEdit;
                if (MineralWarWnd.g_Instance != null)
                {
                    gameObject.transform.SetParent(MineralWarWnd.g_Instance.transform);
                }
                gameObject.transform.localPosition = new Vector3(0, 0, -500);
                _apCost.text = _STRINGDATA_.GetString(1702);
                GetTeamHeroObj();
                m_Btn.SetActive(true);
                UIEventListener.Get(m_Btn).onClick = x => OnClick_GoBattle();
                SetInformation();
                break;
            // Both garrison modes hide the page arrows and page buttons, so the team index cannot
            // change. The main button runs SendActivityEdit instead of starting a battle.
            case OpenType.MineralWarGarrisonEdit:
            case OpenType.PVPGarrisonEdit:
                GetTeamHeroObj();

                m_Btn.SetActive(true);
                UnityEngineExtension.SetActive(m_LeftPage, false);
                UnityEngineExtension.SetActive(m_RightPage, false);
                SetInformation();
                foreach (UISprite pageBtn in m_PageBtns)
                {
                    UnityEngineExtension.SetActive(pageBtn, false);
                }

                var connectBtn = m_Btn.GetComponent<UIEventTrigger>();
                if (connectBtn != null)
                {
                    connectBtn.enabled = false;
                }

                UIEventListener.Get(m_Btn).onClick = SendActivityEdit;
                break;
            // Battle modes build the extra helper slot by passing true. Their battle button calls
            // OnClick_GoBattle.
            case OpenType.BattleEdit:
            case OpenType.FeelEdit:
            case OpenType.TowerBoss:
                UIEventDispatcher.Get(m_ToEditOrAuto).onTap = OnClick_GoTeamEdit;
                if (MainMapWnd.g_Instance != null)
                {
                    gameObject.transform.SetParent(MainMapWnd.g_Instance.transform);
                }
                gameObject.transform.localPosition = new Vector3(0, 0, -400);
                GetTeamHeroObj(true);
                m_Btn.SetActive(true);
                UIEventListener.Get(m_Btn).onClick = x => OnClick_GoBattle();
                break;
            default:
                break;
        }

        // Handlers are set with plain assignment, so a repeated SetData replaces them rather than
        // stacking them.
        UIEventListener.Get(m_LeftPage.gameObject).onClick = (x) => ClickArrowPage(-1);
        UIEventListener.Get(m_RightPage.gameObject).onClick = (x) => ClickArrowPage(1);

        UIEventListener.Get(m_PageBtns[0].gameObject).onClick = (x) => ClickPointPage(0);
        UIEventListener.Get(m_PageBtns[1].gameObject).onClick = (x) => ClickPointPage(1);
        UIEventListener.Get(m_PageBtns[2].gameObject).onClick = (x) => ClickPointPage(2);
        UIEventListener.Get(m_PageBtns[3].gameObject).onClick = (x) => ClickPointPage(3);
        UIEventListener.Get(m_PageBtns[4].gameObject).onClick = (x) => ClickPointPage(4);

        UIEventListener.Get(m_ChangeWeapon.gameObject).onClick = OnClickChangeWeapon;

        UIEventListener.Get(m_InformationObject).onClick = go =>
        {
            m_ShowComboObj.SetActive(true);
            m_InformationScrollView.ResetPosition();
        };

        UIEventListener.Get(m_CloseComboBtn.gameObject).onClick = go =>
        {
            m_ShowComboObj.SetActive(false);
        };

        // Clears every own slot on screen and redraws the info panel without posting the team to
        // the server.
        UIEventListener.Get(m_KickAllButton).onClick = x =>
        {
            foreach (CUITeamHero hero in m_cuiTeamHeroList)
            {
                hero.CloseTeamHero(false);
            }
            SetInformation();
        };

        UIEventListener.Get(m_OrganizeButton).onClick = x =>
        {
            if (m_cuiTeamHeroList.Any(data => data.m_dbHeroData == null))
            {
                // With an empty slot the popup offers both reset and fill; a full team offers
                // reset only.
                PopupWnd.Create(2060u, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Organize, Organize_Reset, Organize_Fill, () => true).SetOrganizeData();
            }
            else
            {
                PopupWnd.Create(2060u, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Organize, Organize_Reset, null, null).SetOrganizeData();
            }
        };
    }

    public void SetTowerSupporters(DB_TOWER_PLAYER_DATA[] dbTowerPlayerDatas)
    {
        SelectTowerSupporter selectTowerSupporter = SelectTowerSupporter.Create(transform, OnClick_TowerSupporter);
        selectTowerSupporter.transform.localPosition = new Vector3(0, 0, -400);
        selectTowerSupporter.SetData(dbTowerPlayerDatas);
        m_MainScreenControll.m_BackEvent.Push(x => Destroy(selectTowerSupporter.gameObject));
    }

    /// <summary>
    /// Reads the organize popup's m_Value ("sortKey,elementIndex"). Element index 0 takes every
    /// hero; index n keeps heroes with equipment of ELEMENT_TYPE n.
    /// </summary>
    private List<DB_HERO_DATA> GetOrganizeDataList()
    {
        // Without an open popup value, the defaults are sort key "Level" and element index 0,
        // which organizes all heroes by level.
        string[] values = (PopupWnd.g_Instance != null && PopupWnd.g_Instance.m_Value != null) ? PopupWnd.g_Instance.m_Value.Split(',') : new[] { "Level", "0" };
        int elementIndex = 0;
        // A missing or non-numeric second part leaves elementIndex at 0, which selects the
        // unfiltered path.
        int.TryParse(values.ElementAtOrDefault(1), out elementIndex);
        Dictionary<long, DB_HERO_DATA> dbHeroDataDictionary = new Dictionary<long, DB_HERO_DATA>();
        // Passing one element type makes AutoOrganize filter. Passing none lets the params array
        // arrive empty, which takes every hero.
        if (elementIndex > 0)
            AutoOrganize(ref dbHeroDataDictionary, values[0], (DB_EQUIP_DATA.ELEMENT_TYPE)elementIndex);
        else
            AutoOrganize(ref dbHeroDataDictionary, values[0]);
        // Keyed by unique ID, so each hero appears once in the returned list.
        return dbHeroDataDictionary.Values.ToList();
    }

    /// <summary>
    /// Filters the player's heroes by element, sorts them by the chosen key and adds them to the
    /// dictionary, skipping UIDs it already holds. An empty element list means no filtering.
    /// </summary>
    private void AutoOrganize(ref Dictionary<long, DB_HERO_DATA> dbHeroDataDictionary, string abilityType, params DB_EQUIP_DATA.ELEMENT_TYPE[] elementTypes)
    {
        //要被选择组队的角色資料列表
        List<DB_HERO_DATA> db_HeroDatas = new List<DB_HERO_DATA>();

        //被选择的属性分组
        if (elementTypes.Any())
        {
            foreach (DB_HERO_DATA db_HeroData in GData.PlayerParams.m_Heros.Values)
            {
                if (elementTypes.Any(data => IsHeroHaveEquipByElement(db_HeroData, data)))
                {
                    db_HeroDatas.Add(db_HeroData);
                }
            }
        }
        else
        {
            db_HeroDatas = GData.PlayerParams.m_Heros.Values.ToList();
        }

        //被选择的能力排序分组
        if (db_HeroDatas.Any())
        {
            // Any key other than "Rank" shares the default branch and sorts by level.
            switch (abilityType)
            {
                case "Level":
                default:
                    // Level order: for two level-30 heroes, the higher rank comes first. Ties fall
                    // through attack, HP and defense, and finally the lower heroID first.
                    db_HeroDatas = db_HeroDatas.OrderByDescending(data => data.level)
                        .ThenByDescending(data => data.rank)
                        .ThenByDescending(data => data.nAttack)
                        .ThenByDescending(data => data.nHP)
                        .ThenByDescending(data => data.nDefense)
                        .ThenBy(data => data.heroID)
                        .ToList();
                    break;
                case "Rank":
                    db_HeroDatas = db_HeroDatas.OrderByDescending(data => data.rank)
                        .ThenByDescending(data => data.level)
                        .ThenByDescending(data => data.nAttack)
                        .ThenByDescending(data => data.nHP)
                        .ThenByDescending(data => data.nDefense)
                        .ThenBy(data => data.heroID)
                        .ToList();
                    break;
            }
            // A UID already present stays where it was first added.
            foreach (DB_HERO_DATA _db_HeroData in db_HeroDatas)
            {
                if (!dbHeroDataDictionary.ContainsKey(_db_HeroData.lUniqueID))
                {
                    dbHeroDataDictionary.Add(_db_HeroData.lUniqueID, _db_HeroData);
                }
            }
        }
    }

    /// <summary>
    /// Checks only the hero's first two equipment UIDs. Because &amp;&amp; binds tighter than ||,
    /// each lookup is tested together with its own element match. lEquipUIDs needs at least two
    /// entries.
    /// </summary>
    private bool IsHeroHaveEquipByElement(DB_HERO_DATA dbHeroData, DB_EQUIP_DATA.ELEMENT_TYPE elementType)
    {
        DB_EQUIP_DATA db_EquipData;
        if (GData.PlayerParams.m_Equips.TryGetValue(dbHeroData.lEquipUIDs[0], out db_EquipData) && db_EquipData.cElement == (int)elementType ||
            GData.PlayerParams.m_Equips.TryGetValue(dbHeroData.lEquipUIDs[1], out db_EquipData) && db_EquipData.cElement == (int)elementType)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Used as the popup's reset callback and always returns true. An empty organize list leaves
    /// the team untouched and sends nothing.
    /// </summary>
    private bool Organize_Reset()
    {
        List<DB_HERO_DATA> dbHeroDatas = GetOrganizeDataList();
        if (dbHeroDatas.Any())
        {
            // Example: with six organized heroes, slots 0 to 3 take the first four. With two
            // heroes, slots 2 and 3 are cleared.
            for (int i = 0; i < m_cuiTeamHeroList.Count; i++)
            {
                CUITeamHero _cuiTeamHero = m_cuiTeamHeroList[i];
                if (i < dbHeroDatas.Count)
                {
                    // Reset places organized heroes from slot 0 and clears the rest.
                    _cuiTeamHero.Init(dbHeroDatas[i], null, false);
                    _cuiTeamHero.m_ClickFunc = new CUITeamHero.Click(OnPress_ShowHeroInfo);
                    
                }
                else
                {
                    _cuiTeamHero.CloseTeamHero(false);
                }
            }
            SetInformation();
            SendTeamHeroData();
        }
        return true;
    }

    /// <summary>
    /// Used as the popup's fill callback and always returns true. It keeps the current heroes and
    /// fills only empty slots with the best-sorted heroes not already on the team.
    /// </summary>
    private bool Organize_Fill()
    {
        List<DB_HERO_DATA> dbHeroDatas = GetOrganizeDataList();
        foreach (CUITeamHero _cuiTeamHero in m_cuiTeamHeroList)
        {
            if (_cuiTeamHero != null && _cuiTeamHero.m_dbHeroData != null)
            {
                DB_HERO_DATA hero = dbHeroDatas.Find(data => data.lUniqueID == _cuiTeamHero.m_dbHeroData.lUniqueID);
                if (hero != null)
                {
                    // Heroes already on the team are removed so fill adds only new ones to empty
                    // slots.
                    dbHeroDatas.Remove(hero);
                }
            }
        }

        if (dbHeroDatas.Any())
        {
            int count = 0;
            // count advances only when a slot is filled. Example: with slots 1 and 3 empty, they
            // get organized heroes 0 and 1 in that order.
            for (int i = 0; i < m_cuiTeamHeroList.Count; i++)
            {
                CUITeamHero _cuiTeamHero = m_cuiTeamHeroList[i];
                if (_cuiTeamHero.m_dbHeroData == null && count < dbHeroDatas.Count)
                {
                    _cuiTeamHero.Init(dbHeroDatas[count], null, false);
                    _cuiTeamHero.m_ClickFunc = new CUITeamHero.Click(OnPress_ShowHeroInfo);
                    count++;
                }
            }

            SetInformation();
            SendTeamHeroData();
        }
        return true;
    }

    /// <summary>
    /// Stores the hero id and map that FeelAutoTeam reads.
    /// </summary>
    public void SetFeelMapData(uint NeedHeroId, _MAPDATA_ aMap)
    {
        m_NeedHeroId = NeedHeroId;
        m_FeelMap = aMap;
        DB_HERO_DATA data = GData.PlayerParams.m_Heros.Values.FirstOrDefault(r => r.HeroData.id == m_NeedHeroId);
        if (data == null)
        {
            return;    
        }
    }

    /// <summary>
    /// Builds a UID list that starts with the needed hero, then adds up to three more from
    /// m_HeroIconList in order, skipping icons without data, with UID 0, or already listed.
    /// </summary>
    private void FeelAutoTeam(GameObject obj)
    {
        List<long> list = new List<long>();
        var hero = GData.PlayerParams.m_Heros.Values.FirstOrDefault(r => r.HeroData.id == m_NeedHeroId);
        if (hero == null)
        {
            return;
        }
        list.Add(hero.lUniqueID);

        // nowCount walks icons while i counts only accepted heroes; skipped icons undo i, so up to
        // three extra UIDs are gathered.
        for (int i = 0, nowCount = 0; i < 3; i++, nowCount++)
        {
            if (m_HeroIconList.Count < nowCount + 1)
            {
                break;
            }
            if (m_HeroIconList[nowCount]._dbHeroData == null || m_HeroIconList[nowCount]._dbHeroData.lUniqueID == 0 || list.Exists(r => r == m_HeroIconList[nowCount]._dbHeroData.lUniqueID))
            {
                i--;
                continue;
            }
            list.Add(m_HeroIconList[nowCount]._dbHeroData.lUniqueID);
        }
    }

    /// <summary>
    /// Asks the server to build the team automatically. The sort order and inverse flag come from
    /// PlayerPrefs, and the team index is sent 1-based with Teamtype 0.
    /// </summary>
    public void AutoTeam(GameObject obj)
    {
        m_TeamType = 0;

        C2M_AtouTeamHero msg = new C2M_AtouTeamHero();
        msg.Teamtype = 0;
        msg.TeamIndex = (byte)(_teamIndex + 1);
        msg.m_OrderType = PlayerPrefs.GetInt("HeroOrder");
        msg.isInverse = PlayerPrefs.GetInt("HeroOrderInverse") == 1 ? true : false;

        MainScreenControll.g_Instance.PostPacket(msg);

        UpdateLastUseParty(_teamIndex);
    }

    /// <summary>
    /// Clears every slot and every selected icon, then places the heroes whose acParty entry for
    /// this team is nonzero.
    /// </summary>
    public void AutoInTeamHero(DB_HERO_DATA[] data)
    {
        // Applies only after AutoTeam set m_TeamType to 0; SendTeamHeroData sets it back to 1.
        if (m_TeamType != 0)
            return;

        // Heroes are placed in the order of the received array, not by their acParty slot number,
        // and at most four are placed.
        List<DB_HERO_DATA> herosdata = data.Where(x => x.acParty[_teamIndex] != 0).ToList();

        foreach (CUITeamHero hero in m_cuiTeamHeroList)
        {
            hero.CloseTeamHero(false);
        }

        foreach (CUIHeroIcon _selectedHeroIcon in m_SelectedHeroIconList)
        {
            _selectedHeroIcon.SetIconStatus(false);
        }
        m_SelectedHeroIconList.Clear();

        for (int _nIndex = 0; _nIndex < m_cuiTeamHeroList.Count; _nIndex++)
        {
            if (herosdata.ElementAtOrDefault(_nIndex) == null)
                break;

            m_SelectedHeroIcon = m_HeroIconList.FirstOrDefault(x => x._dbHeroData.lUniqueID == herosdata[_nIndex].lUniqueID);
            m_cuiTeamHeroList[_nIndex].Init(herosdata[_nIndex], null, false);
        }
    }

    /// <summary>
    /// Open and Resume do the same thing: they reactivate the window if it is hidden and release
    /// the main screen lock.
    /// </summary>
    public override void Open()
    {
        if (g_Instance != null && !g_Instance.gameObject.activeInHierarchy)
        {
            UnityEngineExtension.SetActive(g_Instance, true);
        }
        MainScreenControll.SetLock(false);
    }

    public override void Resume()
    {
        if (g_Instance != null && !g_Instance.gameObject.activeInHierarchy)
        {
            UnityEngineExtension.SetActive(g_Instance, true);
        }
        MainScreenControll.SetLock(false);
    }

    /// <summary>
    /// Rebuilds the row of slot cards from one loaded template, four own slots plus an optional
    /// helper, then lays them out and records the slot positions used for dragging.
    /// </summary>
    public void GetTeamHeroObj(bool bSetFriendUnit = false)//列出当前队伍的所有角色
    {
        foreach (GameObject teamHeroObject in m_TeamHeroObjectList)
        {
            // DestroyImmediate removes the old cards at once, so they are gone before the grid
            // repositions in this same call.
            DestroyImmediate(teamHeroObject.gameObject);
        }
        m_cuiTeamHeroList.Clear();
        m_TeamHeroObjectList.Clear();

        CUITeamHero heroUnit = GData.dataLoadManager.LoadUI<CUITeamHero>("THSGUIEx/TeamWnd/TeamHero", true);
        // The own team always has exactly four slots, which matches the four-entry array in
        // UpdateTeamHero.
        for(int i = 0; i < 4; ++i)
        {
            CUITeamHero v = Instantiate<CUITeamHero>(heroUnit);
            m_TeamHeroObjectList.Add(v.gameObject);
            m_cuiTeamHeroList.Add(v);
            v.CloseTeamHero(false);
        }
        if (bSetFriendUnit)
        {
            CUITeamHero friendUnit = Instantiate<CUITeamHero>(heroUnit);
            // The borrowed helper slot is inserted at the saved "FriendLocation" (1-based, default
            // 5 = after the four heroes). SendTeamHeroData writes this back as IndexOf+1, so the
            // helper keeps its place across openings. A stored value outside 1..5 would make
            // Insert throw.
            m_TeamHeroObjectList.Insert(PlayerPrefs.GetInt("FriendLocation", 5) - 1, friendUnit.gameObject);
            _teamHeroHelper = friendUnit;

            // Five cards 250 apart starting at -500 sit at -500, -250, 0, 250 and 500. Four cards
            // 280 apart from -420 sit at -420, -140, 140 and 420, so both rows are centred.
            m_TeamHerosGrid.cellWidth = 250.0f;
            m_TeamHerosGrid.transform.localPosition = new Vector3(-500, 0);
        }
        else
        {
            m_TeamHerosGrid.cellWidth = 280;
            m_TeamHerosGrid.transform.localPosition = new Vector3(-420, 0);
        }

        // The template was only a source for clones, so it is destroyed once all cards exist.
        Destroy(heroUnit.gameObject);

        foreach (GameObject teamHeroObject in m_TeamHeroObjectList)
        {
            teamHeroObject.transform.SetParent(m_TeamHerosGrid.transform);
            teamHeroObject.transform.localPosition = Vector3.zero;
            // Every card, the helper included, gets the drag and press handlers. UpdateTeamHero
            // later replaces the helper's tap handler.
            UIEventListener.Get(teamHeroObject).onDrag = OnTeamHeroObjectDrag;
            UIEventListener.Get(teamHeroObject).onPress = OnTeamHeroObjectPress;
            UIEventDispatcher.Get(teamHeroObject).onTap = OnTap_SelectTeamHero;
        }
        m_TeamHerosGrid.Reposition();
        // Snapshot of the slot X positions after Reposition; dragging snaps objects back onto
        // these fixed positions, so it must be taken only after the grid has laid out the cells.
        fTeamHeroObjectLocalPositionXList = m_TeamHeroObjectList.Select(data => data.transform.localPosition.x).ToList();
    }

    /// <summary>
    /// The first drag event on a card lifts it to z -100 so it draws above the others. After that
    /// it follows the mouse X in world space.
    /// </summary>
    private void OnTeamHeroObjectDrag(GameObject dragObject, Vector2 vector2)
    {
        if (m_DragTeamHeroObject == null || m_DragTeamHeroObject != dragObject)
        {
            m_DragTeamHeroObject = dragObject;
            m_DragTeamHeroObject.transform.localPosition = new Vector3(m_DragTeamHeroObject.transform.localPosition.x, 0, -100);
        }
        m_DragTeamHeroObject.transform.position = new Vector3(UICamera.mainCamera.ScreenToWorldPoint(Input.mousePosition).x, 0, m_DragTeamHeroObject.transform.position.z);

        // nowIndex is the dragged card's current list slot. Each other slot's home X is tested as
        // a drop target.
        int nowIndex = m_TeamHeroObjectList.IndexOf(m_DragTeamHeroObject);
        foreach (float fLocalPositionX in fTeamHeroObjectLocalPositionXList)
        {
            int convertIndex = fTeamHeroObjectLocalPositionXList.IndexOf(fLocalPositionX);
            if (convertIndex != nowIndex)
            {
                // A dragged card swaps in once its centre is within 85 units of another slot's
                // centre, e.g. slot at 280 captures 196..364.
                if (m_DragTeamHeroObject.transform.localPosition.x > fLocalPositionX - 85.0f && m_DragTeamHeroObject.transform.localPosition.x < fLocalPositionX + 85.0f)
                {
                    // Cards between the old and new slot shift one slot toward the gap the dragged
                    // card left, then the list is re-sorted by X.
                    if (nowIndex > convertIndex)
                    {
                        // Example: dragging from slot 3 onto slot 1 moves the cards at 1 and 2 to
                        // the home X of slots 2 and 3. Sorting by X then places the dragged card
                        // at index 1.
                        for (int i = nowIndex - 1; i >= convertIndex; i--)
                        {
                            m_TeamHeroObjectList[i].transform.localPosition = new Vector3(fTeamHeroObjectLocalPositionXList[i + 1], 0);
                        }
                    }
                    else
                    {
                        for (int i = nowIndex + 1; i <= convertIndex; i++)
                        {
                            m_TeamHeroObjectList[i].transform.localPosition = new Vector3(fTeamHeroObjectLocalPositionXList[i - 1], 0);
                        }
                    }
                    // Only the dragged card is between homes, so sorting by X yields the new
                    // order.
                    m_TeamHeroObjectList = m_TeamHeroObjectList.OrderBy(data => data.transform.localPosition.x).ToList();
                    // The team list is rebuilt from screen order with the helper filtered out, so
                    // m_cuiTeamHeroList stays the four own heroes in left-to-right order;
                    // SendTeamHeroData relies on this order.
                    m_cuiTeamHeroList = m_TeamHeroObjectList.Select(data => data.GetComponent<CUITeamHero>()).ToList().FindAll(data => data != _teamHeroHelper);
                    // At most one swap happens per drag event, because the list and indices have
                    // just changed.
                    break;
                }
            }
        }
        foreach (GameObject teamHeroObject in m_TeamHeroObjectList)
        {
            if (teamHeroObject != m_DragTeamHeroObject)
            {
                // Toggling active forces NGUI widgets to refresh their drawn position after the
                // direct transform changes.
                teamHeroObject.SetActive(false);
                teamHeroObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Every press event clears the drag reference. Only a release of the card being dragged
    /// commits the move.
    /// </summary>
    private void OnTeamHeroObjectPress(GameObject pressObject, bool isState)
    {
        if (isState == false && m_DragTeamHeroObject != null && m_DragTeamHeroObject == pressObject)
        {
            // On release the dragged card snaps to the recorded X of the slot it now holds in the
            // list.
            m_DragTeamHeroObject.transform.localPosition = new Vector3(fTeamHeroObjectLocalPositionXList[m_TeamHeroObjectList.IndexOf(m_DragTeamHeroObject)], 0);
            StartCoroutine(ResetTeamHeroObjects());
            // Posts the new order and, when a helper exists, stores its new position in
            // FriendLocation.
            SendTeamHeroData();
        }
        m_DragTeamHeroObject = null;
    }

    private IEnumerator ResetTeamHeroObjects()
    {
        UnityEngineExtension.SetActive(m_TeamHerosGrid, false);
        // The grid is hidden for one frame and shown again so NGUI rebuilds its layout after the
        // reorder.
        yield return new WaitForEndOfFrame();
        UnityEngineExtension.SetActive(m_TeamHerosGrid, true);
    }

    /// <summary>
    /// Replaces the whole helper list on each reply, taking one entry per element of HeroData.
    /// </summary>
    public void SetHelperData(M2C_RequestMate recvparam)
    {
        m_HeroHelperData = new List<HERO_HELPER_DATA>();
        //兄弟队列中助手的资料
        for (int i = 0; i < recvparam.HeroData.Length; i++)
        {
            HERO_HELPER_DATA heroHelperData = new HERO_HELPER_DATA();
            // ElementAtOrDefault returns null past the array end instead of throwing.
            heroHelperData._dbHeroDataLeader = recvparam.HeroData.ElementAtOrDefault(i);//助手英雄

            if (recvparam.EquipData.Length > i)
            {
                // Equipment comes two per helper: helper i owns EquipData[i*2] and [i*2+1], e.g.
                // helper 2 owns 4 and 5.
                heroHelperData._dbEquipData = recvparam.EquipData[i * 2];//助手装备1
            }
            if (recvparam.EquipData.Length > i + 1)
            {
                heroHelperData._dbEquip2 = recvparam.EquipData[i * 2 + 1];//助手装备2
            }
            heroHelperData._inviteID = recvparam.pInviteID.ElementAtOrDefault(i);//助手InviteID
            // The level is stored as text.
            heroHelperData._level = recvparam.cLevel.ElementAtOrDefault(i).ToString();//助手等级
            heroHelperData._playerName = recvparam.pName.ElementAtOrDefault(i);//助手玩家名
            // lLoginTime is read as a Windows file time.
            heroHelperData.lastLoginTime = DateTime.FromFileTime(recvparam.lLoginTime[i]);//助手玩家的最后上线时间
            m_HeroHelperData.Add(heroHelperData);
        }
    }

    /// <summary>
    /// Switches the window to the Edit layout and refills the slots, which drops the helper slot
    /// and adds the back handler.
    /// </summary>
    public void OnClick_GoTeamEdit(GameObject go)
    {
        SetData(OpenType.Edit);
        UpdateTeamHero();
    }

    /// <summary>
    /// Opens the friend-helper picker over this window at z -800, sorted by the saved
    /// BattleHeroOrder. When a helper is already placed, it is marked as selected and the list is
    /// re-sorted.
    /// </summary>
    public void CreateAllHelper(GameObject go)
    {
        m_SelectFriend = SelectFriend.Create(transform, new Vector3(0, 0, -800), (OrderObject.BattleHeroOrderType)PlayerPrefs.GetInt("BattleHeroOrder"), m_HeroHelperData);
        m_MainScreenControll.m_BackEvent.Push(m_SelectFriend.OnBackBtn);
        m_SelectFriend.OnClickItem += OnClick_SelectHelper;
        m_SelectFriend.m_DelHelperFuncBtnClick += DelHelperFuncBtnClick;
        if (!string.IsNullOrEmpty(_heroHelperInviteID))
        {
            m_SelectFriend.m_SelectHelperInviteID = _heroHelperInviteID;
            m_SelectFriend.Order();
        }
    }

    private void DelHelperFuncBtnClick(HeroUnit unit)
    {
        // Only removes the helper when the deleted helper is the one currently placed.
        if (unit == null || unit.m_DBHeroData == null || _teamHeroHelper.m_dbHeroData == null)
        {
            return;
        }
        if (unit.m_DBHeroData.lUniqueID != _teamHeroHelper.m_dbHeroData.lUniqueID)
        {
            return;
        }
        // CloseTeamHero(true) is the form used on the helper slot throughout, while own slots use
        // false.
        _teamHeroHelper.CloseTeamHero(true);
        _heroHelperInviteID = string.Empty;
    }

    /// <summary>
    /// Asks the server for tower supporters of the current map, so m_MapData must be set.
    /// </summary>
    private void SendGetTowerSupporterDatas()
    {
        C2M_GetTowerSupporterDatas c2MGetTowerSupporterDatas = new C2M_GetTowerSupporterDatas {unMapXID = m_MapData.id};
        m_MainScreenControll.PostPacket(c2MGetTowerSupporterDatas);
    }

    /// <summary>
    /// With an empty team it asks before closing. In layouts other than Edit and MineralWarEdit it
    /// returns to the mode's own layout. Otherwise it closes.
    /// </summary>
    public void OnBackBtn(GameObject obj)
    {
        // Leaving with an empty team asks first; "no" redraws the current mode.
        if (!m_cuiTeamHeroList.Any(data => data.m_dbHeroData != null))
        {
            PopupWnd.Function closeFunction = () =>
            {
                Close();
                return true;
            };

            PopupWnd.Function noFunction = () =>
            {
                SetData(m_OpenType);
                return true;
            };
            PopupWnd.Create(3006u, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message, closeFunction, noFunction).SetMessageData(2064u);
        }
        else if (!(m_OpenType == OpenType.Edit || m_OpenType == OpenType.MineralWarEdit))
        {
            SetData(m_OpenType);
            UpdateTeamHero();
        }
        else
        {
            Close();
        }
        
    }

    /// <summary>
    /// Runs the custom back action or the default Back, then destroys the window in either case.
    /// </summary>
    void Close()
    {
        if (m_BackAction != null)
        {
            m_BackAction();
        }
        else
        {
            Back();
        }

        Destroy(gameObject);
    }

    public void TutorialClickTeamHeroObj()
    {
    }

    /// <summary>
    /// Uses the first active AP-cost activity whose target is this map's area. Without one, the
    /// cost is returned unchanged.
    /// </summary>
    private int GetCostAp(int nCostAp)
    {
        DB_ACTIVITY_DATA db_ActivityData = GData.PlayerParams.m_Activities.Find(data => data.type == (int)DB_ACTIVITY_DATA.AT_AP_COST && data.IsActive(GData.ServerTime)
            && data.target == m_MapData.uAreaXID);
        if (db_ActivityData != null)
        {
            // Activity discount is a percentage: cost 12 with param3 = 50 gives 6; integer
            // division rounds down.
            nCostAp = nCostAp * db_ActivityData.param3 / 100;
        }
        return nCostAp;
    }

    /// <summary>
    /// Finds the selected icon by hero UID, then removes and unmarks it.
    /// </summary>
    public void CancelHeroSelect(DB_HERO_DATA db_HeroData)
    {
        CUIHeroIcon cuiHeroIcon = m_SelectedHeroIconList.Find(data => data._dbHeroData.lUniqueID == db_HeroData.lUniqueID);
        m_SelectedHeroIconList.Remove(cuiHeroIcon);
        cuiHeroIcon.SetIconStatus(false);
    }

    /// <summary>
    /// Skips rebuilding in the activity modes. Otherwise it collects this team's heroes from
    /// acParty, places them in four slots, and sets up the helper slot's tap action.
    /// </summary>
    public void UpdateTeamHero()
    {
        if (ActivityHeroSwitchEquip())
        {
            return;
        }
        List<DB_HERO_DATA> dbHeroDatas = new List<DB_HERO_DATA>();
        foreach (DB_HERO_DATA _dbHeroData in GData.PlayerParams.m_Heros.Values)
        {
            // acParty holds a 1-based slot per team, 0 meaning not in that team. A second hero
            // with the same heroID is skipped, so one kind of hero appears at most once.
            if (_dbHeroData.acParty[_teamIndex] != 0 && dbHeroDatas.FirstOrDefault(data => data.heroID == _dbHeroData.heroID) == null)
            {
                dbHeroDatas.Add(_dbHeroData);
            }
        }

        // Example: heroes with acParty 2 and 2 put the first at index 1 and the second in the
        // first free slot, index 0.
        DB_HERO_DATA[] dbHeroDataArray = new DB_HERO_DATA[4];
        foreach (DB_HERO_DATA dbHeroData in dbHeroDatas)
        {
            // Slot from acParty is 1-based; an invalid or already taken slot sends the hero to the
            // first free slot instead, and a fifth hero gets no slot at all.
            int num = (int)dbHeroData.acParty[_teamIndex] - 1;
            if (num >= 0 && num < dbHeroDataArray.Length && dbHeroDataArray[num] == null)
            {
                dbHeroDataArray[num] = dbHeroData;
            }
            else
            {
                for (int i = 0; i < dbHeroDataArray.Length; i++)
                {
                    if (dbHeroDataArray[i] == null)
                    {
                        dbHeroDataArray[i] = dbHeroData;
                        break;
                    }
                }
            }
        }

        // Each own slot gets its array entry, which is null where no hero was placed.
        for (int i = 0; i < m_cuiTeamHeroList.Count; i++)
        {
            if (i < dbHeroDataArray.Length)
            {
                m_cuiTeamHeroList[i].Init(dbHeroDataArray[i], null, false);
                m_cuiTeamHeroList[i].m_ClickFunc = new CUITeamHero.Click(OnPress_ShowHeroInfo);
            }
            else
            {
                m_cuiTeamHeroList[i].CloseTeamHero(false);
            }
        }

        // An empty helper slot is reset in its helper form. Its tap then opens the tower-supporter
        // request in TowerBoss mode, or the friend-helper picker otherwise.
        if (_teamHeroHelper != null)
        {
            if (_teamHeroHelper.m_dbHeroData == null)
            {
                _teamHeroHelper.CloseTeamHero(true);
            }
            if (m_ActionMode == ActionMode.TowerBoss)
            {
                UIEventDispatcher.Get(_teamHeroHelper.gameObject).onTap = x => SendGetTowerSupporterDatas();
            }
            else
            {
                UIEventDispatcher.Get(_teamHeroHelper.gameObject).onTap = CreateAllHelper;
            }
        }
    }

    /// <summary>
    /// In the garrison and mineral-war edit modes the shown team is refreshed from current hero
    /// data instead of rebuilt from acParty; returns true when that path was taken so
    /// UpdateTeamHero stops.
    /// </summary>
    private bool ActivityHeroSwitchEquip()
    {
        // Slots are matched by unique ID. A hero no longer owned empties its slot, and empty slots
        // are left as they are.
        if (m_OpenType == OpenType.PVPGarrisonEdit || m_OpenType == OpenType.MineralWarEdit || m_OpenType == OpenType.MineralWarGarrisonEdit)
        {
            foreach (CUITeamHero cuiTeamHero in m_cuiTeamHeroList)
            {
                if (cuiTeamHero.m_dbHeroData == null)
                {
                    continue;
                }
                long heroUID = cuiTeamHero.m_dbHeroData.lUniqueID;
                // The new instance is only a placeholder, because TryGetValue always overwrites
                // it.
                DB_HERO_DATA hero = new DB_HERO_DATA();
                if (GData.PlayerParams.m_Heros.TryGetValue(heroUID, out hero))
                {
                    cuiTeamHero.Init(hero, null, false);
                }
                else
                {
                    cuiTeamHero.CloseTeamHero(false);
                }
            }
            // Every filled slot has been refreshed.
            return true;
        }
        return false;
    }

    /// <summary>
    /// Refreshes only the slots whose hero appears in the equipment reply. Heroes not on the team
    /// are ignored.
    /// </summary>
    public void ActivityHeroChangeEquip(M2C_HeroEquip date)
    {
        DB_HERO_DATA[] heroDatas = date.lEquipHeroS;
        foreach (DB_HERO_DATA tar in heroDatas)
        {
            CUITeamHero targetHero = m_cuiTeamHeroList.FirstOrDefault(x => x.m_dbHeroData != null && x.m_dbHeroData.lUniqueID == tar.lUniqueID);
            if (targetHero == null)
            {
                continue;
            }
            int index = m_cuiTeamHeroList.IndexOf(targetHero);
            if (index == -1)
            {
                continue;
            }
            if (index < m_cuiTeamHeroList.Count)
            {
                m_cuiTeamHeroList[index].Init(tar, null, false);
                m_cuiTeamHeroList[index].m_ClickFunc = new CUITeamHero.Click(OnPress_ShowHeroInfo);
            }
            else
            {
                m_cuiTeamHeroList[index].CloseTeamHero(false);
            }
        }
    }

    /// <summary>
    /// Refreshes the slot last tapped or opened for details. It does nothing when no slot has been
    /// selected yet.
    /// </summary>
    public void UpdateCurrentTeamHero(DB_HERO_DATA hero)
    {
        if (_teamHeroNowSelect == null)
        {
            return;
        }
        _teamHeroNowSelect.Init(hero, null, false);
        _teamHeroNowSelect.m_ClickFunc = new CUITeamHero.Click(OnPress_ShowHeroInfo);
    }

    /// <summary>
    /// The slot last tapped or opened in hero detail. Add, remove and refresh all act on it.
    /// </summary>
    private CUITeamHero _teamHeroNowSelect = null;

    /// <summary>
    /// A null object keeps the previous selection. The picker then opens limited to one choice,
    /// preset to the slot's current hero.
    /// </summary>
    public void OnTap_SelectTeamHero(GameObject obj)
    {
        if (obj != null)
        {
            CUITeamHero heroUnit = obj.GetComponent<CUITeamHero>();
            _teamHeroNowSelect = heroUnit;
        }

        SelectHero.CreateType createType = SelectHero.CreateType.Party;
        if (m_OpenType == OpenType.PVPGarrisonEdit)
        {
            createType = SelectHero.CreateType.PartyPVP;    
        }
        // heroUID is 0 for an empty slot. PVP garrison uses its own picker type.
        m_SelectHero = SelectHero.Create(createType, transform, new Vector3(0, 0, -280), nLimit: 1, heroOrderType: (OrderObject.HeroOrderType)PlayerPrefs.GetInt("HeroOrder"), heroUID: _teamHeroNowSelect.m_dbHeroData == null ? 0 : _teamHeroNowSelect.m_dbHeroData.lUniqueID);

        m_SelectHero.m_LastWnd = gameObject;
        m_SelectHero.OnClickItem += OnClick_AddTeamHero;

        m_SelectHero.OnUnitFunc += SelectHero_OnUnitFunc;
        m_SelectHero.OnClose += CloseSelectHero;

        // The pushed close handler is popped again by OnClick_AddTeamHero and
        // SelectHero_OnUnitFunc.
        m_MainScreenControll.m_BackEvent.Push(m_SelectHero.ClickClose);

        // The empty-team hint shows when no hero can be picked; the job hint only when the first
        // is hidden.
        UnityEngineExtension.SetActive(m_NullTeamHero, m_SelectHero.m_DBHeroDataList.Count <= 0);

        m_SelectHero.m_NullJobHero.SetActive(m_SelectHero.m_DBHeroDataList.Count <= 0 && !m_NullTeamHero.gameObject.activeSelf);
    }
    /// <summary>
    /// Subscribed to the picker's OnClose so that the empty-team hint disappears with it.
    /// </summary>
    private void CloseSelectHero()
    {
        UnityEngineExtension.SetActive(m_NullTeamHero, false);
    }

    /// <summary>
    /// Removes the selected slot's hero when the picker's remove action fires, then posts the team
    /// and redraws the info panel.
    /// </summary>
    public void SelectHero_OnUnitFunc(HeroUnit unit)
    {
        // Pops the back handler pushed when SelectHero was opened.
        m_MainScreenControll.m_BackEvent.Pop();
        UnityEngineExtension.SetActive(m_NullTeamHero, false);

        // A hero can be removed only while at least two slots are filled, so a team is never
        // emptied this way.
        if (m_cuiTeamHeroList.Count(teamHero => teamHero.m_dbHeroData != null) <= 1)
        {
            PopupWnd.Create(3006u, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(3008u);
            return;
        }
        if (unit.m_DBHeroData == null)
        {
            return;
        }
        _teamHeroNowSelect.CloseTeamHero(false);
        SendTeamHeroData();
        SetInformation();
    }

    /// <summary>
    /// Does nothing for an empty slot. Otherwise it hands an action to HeroRefreshController that
    /// remembers the slot, opens the hero detail window on its third mark tab, and hides the map
    /// and team windows.
    /// </summary>
    public void OnPress_ShowHeroInfo(GameObject obj)
    {
        DB_HERO_DATA dbHeroData = obj.GetComponent<CUITeamHero>().m_dbHeroData;
        if (dbHeroData == null)
        {
            return;
        }

        Action showHeroDetail = () =>
        {
            if (obj != null)
            {
                _teamHeroNowSelect = obj.GetComponent<CUITeamHero>();
            }
            HeroDetailWnd heroDetailWnd = HeroDetailWnd.CreateHeroDetailWnd(false, true);
            heroDetailWnd.setHeroData(dbHeroData, true, null, null);
            heroDetailWnd.OnClickMark(heroDetailWnd.m_MarkObjs[2]);
            // The detail window is queued as the main screen's next window and loaded through
            // NextStep.
            MainScreenControll.g_Instance.m_NextWnd = heroDetailWnd;
            MainScreenControll.g_Instance.m_NextWnd.transform.parent = MainScreenControll.g_Instance.transform;
            MainScreenControll.g_Instance.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;
            MainScreenControll.g_Instance.NextStep();
            if (MainMapWnd.g_Instance != null)
            {
                UnityEngineExtension.SetActive(MainMapWnd.g_Instance, false);
            }
            if (g_Instance != null)
            {
                UnityEngineExtension.SetActive(g_Instance, false);
            }
        };
        HeroRefreshController.Set(showHeroDetail, true);
    }

    /// <summary>
    /// Empties the slot that owns the clicked child object. It does not post the team.
    /// </summary>
    public void OnClick_RemoveTeamHelper(GameObject obj)
    {
        CUITeamHero teamHero = obj.GetComponentInParent<CUITeamHero>();
        teamHero.CloseTeamHero(false);
    }

    /// <summary>
    /// Flips the saved weapon index between 0 and 1, then makes every slot and any map or PVP
    /// window redraw hero equipment.
    /// </summary>
    public void OnClickChangeWeapon(GameObject obj)
    {
        int weaponIndex = PlayerPrefs.GetInt("NowWeaponIndex", 0);
        if (weaponIndex == 0)
        {
            weaponIndex = 1;
        }
        else
        {
            weaponIndex = 0;
        }
        PlayerPrefs.SetInt("NowWeaponIndex", weaponIndex);

        m_cuiTeamHeroList.ForEach(team => team.SetWeaponIndex(-1));
        if (_teamHeroHelper != null)
        {
            _teamHeroHelper.SetWeaponIndex(-1);
        }
        if (MainMapWnd.g_Instance != null)
        {
            MainMapWnd.g_Instance.UpdateHeroSDEquip();
        }
        if (PVPWnd.g_Instance != null)
        {
            PVPWnd.g_Instance.UpdateHeroSDEquip();
        }
    }

    /// <summary>
    /// Example: with TEAM_NUM 5 and a two-hero list, keys 0 to 3 are created and keys 2 and 3 map
    /// to null.
    /// </summary>
    public Dictionary<int, DB_HERO_DATA> DB_HERO_DATAToDic(List<DB_HERO_DATA> dbHeroDataList)
    {
        Dictionary<int, DB_HERO_DATA> dictTemp = new Dictionary<int, DB_HERO_DATA>();

        // Keys run from 0 to TEAM_NUM - 2; missing list entries become null values.
        for (int i = 0; i < _GAMEDATA_<uint, _PARAMETER_>.GetData((uint)GLOBAL_ID.TEAM_NUM).Value - 1; i++)
        {
            dictTemp.Add(i, dbHeroDataList.ElementAtOrDefault(i));
        }
        return dictTemp;
    }

    /// <summary>
    /// Posts the four own slots in screen order as the current team, then stores the last-used
    /// party and the helper's position.
    /// </summary>
    public void SendTeamHeroData()
    {
        // Garrison edit modes never push the team to the server here; saving goes through
        // m_ActivityAction instead.
        if (m_OpenType == OpenType.MineralWarGarrisonEdit || m_OpenType == OpenType.PVPGarrisonEdit)
        {
            return;
        }

        // Refreshes the main screen's team hero IDs when at least one slot is filled.
        CheckSetTeamIndex();

        List<long> heroUID = new List<long>();

        foreach (CUITeamHero data in m_cuiTeamHeroList)
        {
            if (data.m_dbHeroData != null)
            {
                heroUID.Add(data.m_dbHeroData.lUniqueID);
            }
            else
            {
                // Empty slots are sent as UID 0 so the server keeps the slot positions.
                heroUID.Add(0);
            }
        }

        // g_Instance is the window created by Create, so this resets m_TeamType the same way
        // AutoTeam's counterpart expects.
        if (g_Instance != null)
        {
            g_Instance.m_TeamType = 1;
        }

        C2M_AtouTeamHero msg = new C2M_AtouTeamHero();
        msg.Teamtype = 1;
        // This message uses the 0-based team index, while AutoTeam sends _teamIndex + 1 with
        // Teamtype 0.
        msg.TeamIndex = (byte)_teamIndex;
        msg.lHeroUniqueIDs = heroUID.ToArray();

        MainScreenControll.g_Instance.PostPacket(msg, false);
        UpdateLastUseParty(_teamIndex);
        if (_teamHeroHelper != null)
        {
            // Remembers the helper's 1-based position in the row for the next GetTeamHeroObj.
            PlayerPrefs.SetInt("FriendLocation", m_TeamHeroObjectList.IndexOf(_teamHeroHelper.gameObject) + 1);
        }
    }

    /// <summary>
    /// Calls UpDateNewTeamHeroIDs at most once, and only when at least one own slot holds a hero.
    /// </summary>
    public void CheckSetTeamIndex()
    {
        foreach (CUITeamHero data in m_cuiTeamHeroList)
        {
            if (data.m_dbHeroData != null)
            {
                if (MainScreenControll.g_Instance != null)
                {
                    MainScreenControll.g_Instance.UpDateNewTeamHeroIDs();
                }
                break;
            }
        }
    }

    /// <summary>
    /// Rebuilds the info panel in stacking order. The title and the visible summary depend on
    /// whether the stage block is shown.
    /// </summary>
    public void SetInformation()
    {
        SetStageDetail();
        SetRelatedSkill();
        SetPassiveSkill();
        SetGoldChainAbility();
        SetFeelMaxAbility();
        // With stage details, the recommendation copy is shown. Without them, the first-combo line
        // takes its place.
        if (m_StageDetailObject.activeSelf)
        {
            m_InformationTitle.text = _STRINGDATA_.GetString(2057u);
            m_ShowInformationTitle.text = _STRINGDATA_.GetString(2057u);
            m_StageRecommendObject.SetActive(true);
            m_FirstRelatedSkillObject.SetActive(false);
        }
        else
        {
            m_InformationTitle.text = _STRINGDATA_.GetString(2056u);
            m_ShowInformationTitle.text = _STRINGDATA_.GetString(2056u);
            m_StageRecommendObject.SetActive(false);
            m_FirstRelatedSkillObject.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the stage block only when both map records exist and the mode is not MineralWarEdit.
    /// It fills achievements, recommended icons, boss units and monster icons.
    /// </summary>
    private void SetStageDetail()
    {
        // Order matters: SetStageDetail resets m_NextLocalPositionY, and each following section
        // places itself there and moves it down.
        if (!(m_DBMapData == null || m_MapData == null || m_OpenType == OpenType.MineralWarEdit))
        {
            m_StageDetailObject.SetActive(true);
            // Shows at most three achievements and stops at the shortest of the map's parallel
            // arrays.
            for (int i = 0; i < 3 && i < m_DBMapData.bAchievements.Length && i < m_MapData.unAchievementXIDs.Length && i < m_MapData.unAchievementAwardXIDs.Length && i < m_MapData.nAchievementAwardAmounts.Length; i++)
            {
                _ACHIEVEMENTDATA_ _AchievementData = _GAMEDATA_<uint, _ACHIEVEMENTDATA_>.GetData(m_MapData.unAchievementXIDs[i]);
                if (_AchievementData != null)
                {
                    m_AchievementComments[i].text = _AchievementData.stComment;
                    // bAchievements: 0 = not reached; 2 shows the collected mark below.
                    m_AchievementStars[i].spriteName = (m_DBMapData.bAchievements[i] == 0 ? "090722" : "090721");
                    // The treasure sprite is hidden. The reward is shown as an item icon instead.
                    UnityEngineExtension.SetActive(m_AchievementTreasures[i], false);
                    _ITEMDATA_ _ItemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData(m_MapData.unAchievementAwardXIDs[i]);
                    if (_ItemData != null)
                    {
                        ItemUnit obj = ItemUnit.Create(m_AchievementAwardTransforms[i]);
                        obj.transform.localPosition = new Vector3(150f, 0f, -5f);
                        obj.transform.localScale = new Vector3(0.45f, 0.45f, 1f);
                        obj.AutoAdjustLabelScale();
                        DB_ITEM_DATA dB_ITEM_DATA2 = new DB_ITEM_DATA();
                        dB_ITEM_DATA2.ItemID = _ItemData.id;
                        dB_ITEM_DATA2.Num = m_MapData.nAchievementAwardAmounts[i];
                        if (_ItemData.IsCurrencyType())
                        {
                            // For currency items the shown amount is the award count times
                            // uParam1[0], e.g. 3 × 100 = 300.
                            dB_ITEM_DATA2.Num *= (int)_ItemData.uParam1[0];
                        }
                        obj.SetData(dB_ITEM_DATA2, null, true);
                        obj.SetEffect(false);
                        UnityEngineExtension.SetActive(obj, true);
                        // The collected mark shows only for state 2. Other nonzero states light
                        // the star without the mark.
                        UnityEngineExtension.SetActive(m_AchievementGetMarks[i], m_DBMapData.bAchievements[i] == 2);
                        // The previous reward icon in this slot is destroyed so repeated
                        // SetInformation calls do not stack icons.
                        if (m_ItemUnits[i] != null)
                        {
                            DestroyImmediate(m_ItemUnits[i].gameObject);
                        }
                        m_ItemUnits[i] = obj;
                    }
                }
            }

            // Icons here are only ever switched on, so the recommendation set grows from map data
            // and enemy types together.
            foreach (byte value in m_MapData.aRecommendJob)
            {
                // aRecommendJob values are 1-based indices into m_ProfessionIcons; a 0 here would
                // index -1.
                UnityEngineExtension.SetActive(m_ProfessionIcons[value - 1], true);
            }

            foreach (byte value in m_MapData.aRecommendParam)
            {
                // 0 in aRecommendParam means no element and is skipped; others are 1-based icon
                // indices.
                if (value != 0)
                {
                    UnityEngineExtension.SetActive(m_ElementIcons[value - 1], true);
                }
            }

            _MONSTERDATA_ mainBossData = _GAMEDATA_<uint, _MONSTERDATA_>.GetData(m_MapData.uBoss);
            // Boss units are built once per window; later calls keep the existing unit.
            if (m_MainBossHeroUnit == null && mainBossData != null)
            {
                // The boss is drawn with the hero data that shares its sprite. Without such a
                // hero, no boss unit is made.
                _HERODATA_ heroData = _GAMEDATA_<uint, _HERODATA_>.GetDataList().FirstOrDefault(data => data.pSprite == mainBossData.pSprite);
                if (heroData != null)
                {
                    ShowJobs(mainBossData.cJobType);
                    ShowParams(mainBossData.cAttributesType);
                    m_MainBossHeroUnit = HeroUnit.Create(m_StageDetailObject.transform);
                    m_MainBossHeroUnit.transform.localPosition = new Vector3(100, 0);
                    m_MainBossHeroUnit.SetData(heroData, true);
                    m_MainBossHeroUnit.ShowBossIcon(true);
                    UnityEngineExtension.SetActive(m_MainBossHeroUnit, true);
                }
            }

            _MONSTERDATA_ minorBossData = _GAMEDATA_<uint, _MONSTERDATA_>.GetData(m_MapData.uSecBoss);
            if (m_MinorBossHeroUnit == null && minorBossData != null)
            {
                _HERODATA_ heroData = _GAMEDATA_<uint, _HERODATA_>.GetDataList().FirstOrDefault(data => data.pSprite == minorBossData.pSprite);
                if (heroData != null)
                {
                    ShowJobs(minorBossData.cJobType);
                    ShowParams(minorBossData.cAttributesType);
                    m_MinorBossHeroUnit = HeroUnit.Create(m_StageDetailObject.transform);
                    m_MinorBossHeroUnit.transform.localPosition = new Vector3(280, -10);
                    m_MinorBossHeroUnit.transform.localScale = new Vector3(0.85f, 0.85f, 1);
                    m_MinorBossHeroUnit.SetData(heroData, true);
                    m_MinorBossHeroUnit.ShowBossIcon(false);
                    UnityEngineExtension.SetActive(m_MinorBossHeroUnit, true);
                }
            }

            // Each known monster adds its job and element icons. The collected list only feeds the
            // element check below.
            var monsterDatas = new List<_MONSTERDATA_>();
            foreach (uint uMonster in m_MapData.uMonsters)
            {
                _MONSTERDATA_ _MonsterData = _GAMEDATA_<uint, _MONSTERDATA_>.GetData(uMonster);
                if (_MonsterData != null)
                {
                    ShowJobs(_MonsterData.cJobType);
                    ShowParams(_MonsterData.cAttributesType);
                    monsterDatas.Add(_MonsterData);
                }
            }

            // If no monster has an element, every element icon is shown.
            if (!monsterDatas.Any(x => x.cAttributesType != 0))
            {
                foreach (var element in m_ElementIcons)
                {
                    UnityEngineExtension.SetActive(element, true);
                }
            }

            // Both grids are flagged to lay out again before being copied into the recommendation
            // area.
            m_ProfessionsGrid.repositionNow = true;
            m_ElementsGrid.repositionNow = true;

            // The recommend area is rebuilt from copies of the profession and element grids, so
            // old copies are cleared first.
            UnityEngineExtension.DestroyChildrenObjects(m_StageRecommendGridTransform);
            
            // Copies sit side by side, professions at X -250 and elements at X 150.
            GameObject professionsGridCopy = Instantiate(m_ProfessionsGrid.gameObject);
            professionsGridCopy.transform.SetParent(m_StageRecommendGridTransform);
            professionsGridCopy.transform.localPosition = new Vector3(-250, 0);
            GameObject elementsGridCopy = Instantiate(m_ElementsGrid.gameObject);
            elementsGridCopy.transform.SetParent(m_StageRecommendGridTransform);
            elementsGridCopy.transform.localPosition = new Vector3(150, 0);
            // The stage detail block takes 355 units; later sections are stacked below from
            // m_NextLocalPositionY.
            m_NextLocalPositionY = -355.0f;
        }
        else
        {
            m_StageDetailObject.SetActive(false);
            m_NextLocalPositionY = 0.0f;
        }
    }

    /// <summary>
    /// Lists every combo involving a team hero or the helper, highlights those whose two heroes are
    /// both present, and picks a headline combo.
    /// </summary>
    private void SetRelatedSkill()
    {
        HashSet<uint> relatedSkillSet = new HashSet<uint>();
        List<CUITeamHero> cuiTeamHeroList = new List<CUITeamHero>();
        cuiTeamHeroList.AddRange(m_cuiTeamHeroList);
        // The helper is included, so combos with a borrowed hero count; null entries are skipped
        // in the loop.
        cuiTeamHeroList.Add(_teamHeroHelper);
        List<_RELATEDDATA_> dbRelatedDatas = new List<_RELATEDDATA_>();
        foreach (CUITeamHero _cuiTeamHero in cuiTeamHeroList)
        {
            if (_cuiTeamHero != null && _cuiTeamHero.m_dbHeroData != null)
            {
                // The whole combo table is scanned once per filled slot. A combo shared by two
                // team heroes is listed only once.
                List<_RELATEDDATA_> relatedDatas = _GAMEDATA_<uint, _RELATEDDATA_>.GetDataList().ToList();
                foreach (_RELATEDDATA_ _RelatedData in relatedDatas.FindAll(data => data.uHeroA == _cuiTeamHero.m_dbHeroData.heroID || data.uHeroB == _cuiTeamHero.m_dbHeroData.heroID))
                {
                    if (!dbRelatedDatas.Contains(_RelatedData))
                    {
                        dbRelatedDatas.Add(_RelatedData);
                    }
                }
                // Holds the hero IDs present, used below to test whether both heroes of a combo
                // are on the team.
                relatedSkillSet.Add(_cuiTeamHero.m_dbHeroData.heroID);
            }
        }

        int nCount = 0;
        int Idx = -1;
        // Rows are tied to combo indices 0..9. A combo without passive-skill data leaves its row
        // hidden and is not counted in nCount.
        for (int i = 0; i < m_ShowComboUnitObjs.Length; i++)
        {
            m_ShowComboUnitObjs[i].SetActive(false);
            if (dbRelatedDatas.Count > i)
            {
                _PASSIVESKILLDATA_ _PassiveSkillData = _GAMEDATA_<uint, _PASSIVESKILLDATA_>.GetData(dbRelatedDatas[i].uPassiveSkill);
                if (_PassiveSkillData != null)
                {
                    m_ShowComboUnitObjs[i].SetActive(true);
                    // A combo is active only when both heroes of the pair are in the team; the
                    // last active one found becomes the headline.
                    if (relatedSkillSet.Contains(dbRelatedDatas[i].uHeroA) && relatedSkillSet.Contains(dbRelatedDatas[i].uHeroB))
                    {
                        UnityEngineExtension.SetActive(m_ShowComboBGs[i], true);
                        m_ShowComboNames[i].color = new Color32(10, 70, 30, 255);
                        Idx = i;
                    }
                    else
                    {
                        UnityEngineExtension.SetActive(m_ShowComboBGs[i], false);
                        m_ShowComboNames[i].color = Color.black;
                    }
                    m_ShowComboNames[i].text = _PassiveSkillData.sExplanation;
                    nCount++;
                }    
            }
        }

        // An active combo becomes the highlighted headline. Without one, row 0's text is shown
        // plainly.
        if (nCount > 0)
        {
            if (Idx >= 0)
            {
                m_FirstComboName.text = m_ShowComboNames[Idx].text;
                m_FirstComboName.color = new Color32(10, 70, 30, 255);
                UnityEngineExtension.SetActive(m_FirstComboBG, true);
            }
            else
            {
                m_FirstComboName.text = m_ShowComboNames[0].text;
                m_FirstComboName.color = Color.black;
                UnityEngineExtension.SetActive(m_FirstComboBG, false);
            }
            m_RelatedSkillObject.SetActive(true);
            m_RelatedSkillObject.transform.localPosition = new Vector3(0, m_NextLocalPositionY);
            // Each shown line takes 40 units: 3 lines put the divider at 150 - 120 = 30 and move
            // the next section down 90 + 120 = 210.
            m_RelatedSkillLine.transform.localPosition = new Vector3(0, 150 - 40 * nCount);
            m_NextLocalPositionY = m_NextLocalPositionY - 90 - 40 * nCount;
        }
        else
        {
            m_FirstComboName.text = string.Empty;
            UnityEngineExtension.SetActive(m_FirstComboBG, false);
            m_RelatedSkillObject.SetActive(false);
        }
    }

    /// <summary>
    /// Profession types outside the six listed light no icon.
    /// </summary>
    private void ShowJobs(byte type)
    {
        switch ((_HERODATA_.ProfessionType)type)
        {
            case _HERODATA_.ProfessionType.Saber://物理
                UnityEngineExtension.SetActive(m_ProfessionIcons[5], true);
                break;
            case _HERODATA_.ProfessionType.Caster://魔攻
                UnityEngineExtension.SetActive(m_ProfessionIcons[3], true);
                break;
            case _HERODATA_.ProfessionType.Priest://奶
                UnityEngineExtension.SetActive(m_ProfessionIcons[1], true);
                break;
            case _HERODATA_.ProfessionType.Archer://减益
                UnityEngineExtension.SetActive(m_ProfessionIcons[2], true);
                break;
            case _HERODATA_.ProfessionType.Rider://物防
                UnityEngineExtension.SetActive(m_ProfessionIcons[0], true);
                break;
            case _HERODATA_.ProfessionType.Pope://魔防
                UnityEngineExtension.SetActive(m_ProfessionIcons[4], true);
                break;
        }
    }

    /// <summary>
    /// Any element value not listed, including 0, lights all five element icons.
    /// </summary>
    private void ShowParams(byte type)
    {
        switch ((DB_EQUIP_DATA.ELEMENT_TYPE)type)
        {
            case DB_EQUIP_DATA.ELEMENT_TYPE.FIRE://火
                UnityEngineExtension.SetActive(m_ElementIcons[1], true);
                break;
            case DB_EQUIP_DATA.ELEMENT_TYPE.ELECTRICAL://电
                UnityEngineExtension.SetActive(m_ElementIcons[2], true);
                break;
            case DB_EQUIP_DATA.ELEMENT_TYPE.WATER://水
                UnityEngineExtension.SetActive(m_ElementIcons[0], true);
                break;
            case DB_EQUIP_DATA.ELEMENT_TYPE.DARK://暗
                UnityEngineExtension.SetActive(m_ElementIcons[4], true);
                break;
            case DB_EQUIP_DATA.ELEMENT_TYPE.LIGHT://光
                UnityEngineExtension.SetActive(m_ElementIcons[3], true);
                break;
            default:
                foreach (UISprite element in m_ElementIcons)
                {
                    UnityEngineExtension.SetActive(element, true);
                }
                break;
        }
    }

    /// <summary>
    /// Adds one line per filled slot, helper included, whose hero has a buff row. Two heroes with
    /// the same buff each add a line. It uses the same 40-per-line stacking.
    /// </summary>
    private void SetPassiveSkill()
    {
        UnityEngineExtension.DestroyChildrenObjects(m_PassiveSkillGrid);
        m_PassiveSkillObjectList.Clear();
        List<CUITeamHero> cuiTeamHeroList = new List<CUITeamHero>();
        cuiTeamHeroList.AddRange(m_cuiTeamHeroList);
        cuiTeamHeroList.Add(_teamHeroHelper);
        int nCount = 0;
        foreach (CUITeamHero _cuiTeamHero in cuiTeamHeroList)
        {
            if (_cuiTeamHero != null && _cuiTeamHero.m_dbHeroData != null)
            {
                _PASSIVESKILLDATA_ _PassiveSkillData = _GAMEDATA_<uint, _PASSIVESKILLDATA_>.GetData(_cuiTeamHero.m_dbHeroData.HeroData.uHeroBuff);
                if (_PassiveSkillData != null)
                {
                    GameObject passiveSkillObject = Instantiate(m_CacheText);
                    passiveSkillObject.transform.SetParent(m_PassiveSkillGrid.transform);
                    passiveSkillObject.transform.localPosition = Vector3.zero;
                    passiveSkillObject.GetComponent<UILabel>().text = _PassiveSkillData.sExplanation;
                    passiveSkillObject.GetComponent<UILabel>().color = Color.black;
                    passiveSkillObject.SetActive(true);
                    m_PassiveSkillObjectList.Add(passiveSkillObject);
                    nCount++;
                }
            }
        }

        if (nCount > 0)
        {
            m_PassiveSkillGrid.repositionNow = true;
            m_PassiveSkillObject.SetActive(true);
            m_PassiveSkillObject.transform.localPosition = new Vector3(0, m_NextLocalPositionY);
            m_PassiveSkillLine.transform.localPosition = new Vector3(0, 150 - 40 * nCount);
            m_NextLocalPositionY = m_NextLocalPositionY - 90 - 40 * nCount;
        }
        else
        {
            m_PassiveSkillObject.SetActive(false);
        }
    }

    /// <summary>
    /// Lists the player's open tech entries, independent of the team. Only rows whose bOpen is set
    /// count.
    /// </summary>
    private void SetGoldChainAbility()
    {
        UnityEngineExtension.DestroyChildrenObjects(m_GoldChainAbilityGrid);
        m_GoldChainAbilityObjectList.Clear();
        int nCount = 0;
        foreach (DB_TECH_DATA _DB_TechData in GData.PlayerParams.m_TechDataS.Values)
        {
            // Tech rows are keyed as techID * 100 + level, e.g. tech 12 at level 3 is 1203.
            _Tech_ _Tech = _GAMEDATA_<uint, _Tech_>.GetData(_DB_TechData.uTechID * 100 + _DB_TechData.cLevel);
            if (_Tech != null && _Tech.bOpen)
            {
                GameObject goldChainAbilityObject = Instantiate(m_CacheText);
                goldChainAbilityObject.transform.SetParent(m_GoldChainAbilityGrid.transform);
                goldChainAbilityObject.transform.localPosition = Vector3.zero;
                goldChainAbilityObject.GetComponent<UILabel>().text = _Tech.pComment;
                goldChainAbilityObject.SetActive(true);
                m_GoldChainAbilityObjectList.Add(goldChainAbilityObject);
                nCount++;
            }
        }
        if (nCount > 0)
        {
            m_GoldChainAbilityGrid.repositionNow = true;
            m_GoldChainAbilityObject.SetActive(true);
            m_GoldChainAbilityObject.transform.localPosition = new Vector3(0, m_NextLocalPositionY);
            m_GoldChainAbilityLine.transform.localPosition = new Vector3(0, 150 - 40 * nCount);
            m_NextLocalPositionY = m_NextLocalPositionY - 90 - 40 * nCount;
        }
        else
        {
            m_GoldChainAbilityObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each filled slot, helper included, adds up to four lines, one per positive feel bonus.
    /// Example: HP and attack bonuses give two lines and move the next section down 90 + 80 = 170.
    /// </summary>
    private void SetFeelMaxAbility()
    {
        UnityEngineExtension.DestroyChildrenObjects(m_FeelMaxAbilityGrid);
        m_FeelMaxAbilityObjectList.Clear();

        List<CUITeamHero> cuiTeamHeroList = new List<CUITeamHero>();
        cuiTeamHeroList.AddRange(m_cuiTeamHeroList);
        cuiTeamHeroList.Add(_teamHeroHelper);
        int nCount = 0;
        foreach (CUITeamHero _cuiTeamHero in cuiTeamHeroList)
        {
            if (_cuiTeamHero != null && _cuiTeamHero.m_dbHeroData != null)
            {
                if (_cuiTeamHero.m_dbHeroData.nFeel_Hp > 0)
                {
                    GameObject feelMaxAbilityObject = Instantiate(m_CacheText);
                    feelMaxAbilityObject.transform.SetParent(m_FeelMaxAbilityGrid.transform);
                    feelMaxAbilityObject.transform.localPosition = Vector3.zero;
                    // The label uses NGUI colour tags: the hero name and stat text in one colour,
                    // the bonus value in another.
                    feelMaxAbilityObject.GetComponent<UILabel>().text = "[071E39]" + _cuiTeamHero.m_dbHeroData.HeroData.pName +
                        _STRINGDATA_.GetString(3855) + "[-][FF0000]" + _cuiTeamHero.m_dbHeroData.nFeel_Hp + "[-]";
                    feelMaxAbilityObject.SetActive(true);
                    m_FeelMaxAbilityObjectList.Add(feelMaxAbilityObject);
                    nCount++;
                }

                if (_cuiTeamHero.m_dbHeroData.nFeel_Atk > 0)
                {
                    GameObject feelMaxAbilityObject = Instantiate(m_CacheText);
                    feelMaxAbilityObject.transform.SetParent(m_FeelMaxAbilityGrid.transform);
                    feelMaxAbilityObject.transform.localPosition = Vector3.zero;
                    feelMaxAbilityObject.GetComponent<UILabel>().text = "[071E39]" + _cuiTeamHero.m_dbHeroData.HeroData.pName +
                        _STRINGDATA_.GetString(3856) + "[-][FF0000]" + _cuiTeamHero.m_dbHeroData.nFeel_Atk + "[-]";
                    feelMaxAbilityObject.SetActive(true);
                    m_FeelMaxAbilityObjectList.Add(feelMaxAbilityObject);
                    nCount++;
                }

                if (_cuiTeamHero.m_dbHeroData.nFeel_Def > 0)
                {
                    GameObject feelMaxAbilityObject = Instantiate(m_CacheText);
                    feelMaxAbilityObject.transform.SetParent(m_FeelMaxAbilityGrid.transform);
                    feelMaxAbilityObject.transform.localPosition = Vector3.zero;
                    feelMaxAbilityObject.GetComponent<UILabel>().text = "[071E39]" + _cuiTeamHero.m_dbHeroData.HeroData.pName +
                        _STRINGDATA_.GetString(3857) + "[-][FF0000]" + _cuiTeamHero.m_dbHeroData.nFeel_Def + "[-]";
                    feelMaxAbilityObject.SetActive(true);
                    m_FeelMaxAbilityObjectList.Add(feelMaxAbilityObject);
                    nCount++;
                }

                if (_cuiTeamHero.m_dbHeroData.nFeel_Energy > 0)
                {
                    GameObject feelMaxAbilityObject = Instantiate(m_CacheText);
                    feelMaxAbilityObject.transform.SetParent(m_FeelMaxAbilityGrid.transform);
                    feelMaxAbilityObject.transform.localPosition = Vector3.zero;
                    feelMaxAbilityObject.GetComponent<UILabel>().text = "[071E39]" + _cuiTeamHero.m_dbHeroData.HeroData.pName +
                        _STRINGDATA_.GetString(3858) + "[-][FF0000]" + _cuiTeamHero.m_dbHeroData.nFeel_Energy + "[-]";
                    feelMaxAbilityObject.SetActive(true);
                    m_FeelMaxAbilityObjectList.Add(feelMaxAbilityObject);
                    nCount++;
                }
            }
        }
        if (nCount > 0)
        {
            m_FeelMaxAbilityGrid.repositionNow = true;
            m_FeelMaxAbilityObject.SetActive(true);
            m_FeelMaxAbilityObject.transform.localPosition = new Vector3(0, m_NextLocalPositionY);
            m_FeelMaxAbilityLine.transform.localPosition = new Vector3(0, 150 - 40 * nCount);
            m_NextLocalPositionY = m_NextLocalPositionY - 90 - 40 * nCount;
        }
        else
        {
            m_FeelMaxAbilityObject.SetActive(false);
        }
    }

    /// <summary>
    /// Places the picked hero in the selected slot, plays its party voice, redraws, posts the team
    /// and hides the picker. A second copy of a heroID on the team is refused.
    /// </summary>
    public void OnClick_AddTeamHero(SelectHero obj, HeroUnit heroUnit)
    {
        DB_HERO_DATA db_HeroData = heroUnit.m_DBHeroData;
        if (db_HeroData != null)
        {
            m_MainScreenControll.m_BackEvent.Pop();
            
            UnityEngineExtension.SetActive(m_NullTeamHero, false);

            // The same heroID may not appear twice in a team, even as a different copy.
            if (m_cuiTeamHeroList.Exists(teamHero => teamHero.m_dbHeroData != null && teamHero.m_dbHeroData.heroID == db_HeroData.heroID))
            {
                return;
            }

            _HEROVOICE_ _HeroVoice = _GAMEDATA_<uint, _HEROVOICE_>.GetData(db_HeroData.heroID);
            if (_HeroVoice != null)
            {
                GData.PlayVoice(GData.dataLoadManager.LoadAudioClip(_HeroVoice.pPartyVTalk), false);
            }
            _teamHeroNowSelect.Init(db_HeroData, null, false);
            SetInformation();
            SendTeamHeroData();
            if (obj != null)
            {
                UnityEngineExtension.SetActive(obj, false);
            }
        }
    }

    /// <summary>
    /// Places a friend's hero in the helper slot with its two equipment pieces and remembers the
    /// invite ID. Picking the helper already placed does nothing, and nothing is posted here.
    /// </summary>
    public void OnClick_SelectHelper(SelectFriend select, CUIHeroHelper heroHelper)
    {
        DB_HERO_DATA db_HeroData = heroHelper._dbHeroData;
        if (_teamHeroHelper.m_dbHeroData != null && _teamHeroHelper.m_dbHeroData.lUniqueID == db_HeroData.lUniqueID)
        {
            return;
        }
        _HEROVOICE_ _HeroVoice = _GAMEDATA_<uint, _HEROVOICE_>.GetData(db_HeroData.heroID);
        if (_HeroVoice != null)
        {
            GData.PlayVoice(GData.dataLoadManager.LoadAudioClip(_HeroVoice.pPartyVTalk), false);
        }
        // The helper's equipment is passed in the order second, first.
        _teamHeroHelper.Init(db_HeroData, new DB_EQUIP_DATA[] { heroHelper._dbEquipData2, heroHelper._dbEquipData }, true);
        _heroHelperInviteID = heroHelper._heroHelperData._inviteID;

        SetInformation();
    }

    /// <summary>
    /// Works like friend-helper selection, but the invite ID comes from the supporter's player data
    /// and equipment is taken from entries 0 and 1 in that order.
    /// </summary>
    public void OnClick_TowerSupporter(DB_TOWER_PLAYER_DATA dbTowerPlayerData)
    {
        DB_HERO_DATA db_HeroData = dbTowerPlayerData.dbSupportedHeroData;
        if (db_HeroData == null)
        {
            return;
        }
        if (_teamHeroHelper.m_dbHeroData != null && _teamHeroHelper.m_dbHeroData.lUniqueID == db_HeroData.lUniqueID)
        {
            return;
        }
        _HEROVOICE_ _HeroVoice = _GAMEDATA_<uint, _HEROVOICE_>.GetData(db_HeroData.heroID);
        if (_HeroVoice != null)
        {
            GData.PlayVoice(GData.dataLoadManager.LoadAudioClip(_HeroVoice.pPartyVTalk), false);
        }
        _heroHelperInviteID = dbTowerPlayerData.dbSamplePlayerData.pInviteId;
        _teamHeroHelper.Init(db_HeroData, new [] {dbTowerPlayerData.dbEquipDatas[0], dbTowerPlayerData.dbEquipDatas[1]}, true);

        SetInformation();
    }

    /// <summary>
    /// Returns false without a map record. FightBoss checks boss keys and offers to buy any
    /// shortfall; other modes check total AP against the discounted cost.
    /// </summary>
    private bool CheckCanGoBattle()
    {
        if (m_DBMapData == null)
        {
            return false;
        }
        switch (m_ActionMode)
        {
            case ActionMode.FightBoss:
                int keyNum = 0;
                // Boss-key items (cType 29) are summed across stacks; nCostAP[0] is the key count
                // needed.
                GData.PlayerParams.m_Items.Values.ToList().FindAll(x => x.ItemData.cType == 29).ForEach(x => keyNum += x.Num);
                // Example: a map needing 3 keys with 5 owned across stacks passes.
                if (m_MapData.nCostAP[0] <= keyNum)
                {
                    return true;
                }
                _ITEMDATA_ itemKeyXml = _GAMEDATA_<uint, _ITEMDATA_>.GetDataList().Where(x => x.cType == (byte) _ITEMDATA_.ITEMTYPE.BOSS_KEY).FirstOrDefault();
                if (itemKeyXml == null)
                {
                    return false;
                }
                // Shortfall is bought at uParam1[0] each: 2 missing keys at 50 cost 100. Battle
                // does not start; buying posts a packet only.
                var cost = (m_MapData.nCostAP[0] - keyNum) * (int)itemKeyXml.uParam1[0];
                PopupWnd.Create(3006u, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message, () => {
                    C2M_BuyItemBossKey msgSend = new C2M_BuyItemBossKey();
                    msgSend.eCoins = 0;
                    msgSend.uItemID = itemKeyXml.id;
                    msgSend.nItemNum = m_MapData.nCostAP[0] - keyNum;
                    MainScreenControll.g_Instance.PostPacket(msgSend);
                    UpdateLastUseParty(_teamIndex);
                    return true;
                }).SetMessageData(string.Format(_STRINGDATA_.GetString(10005u), m_MapData.nCostAP[0] - keyNum, itemKeyXml.pName, cost));
                
                return false;
            default:
                // Normal stages check total AP against the discounted cost for the chosen
                // difficulty.
                if (GData.PlayerParams.GetTotalAP() < GetCostAp(m_MapData.nCostAP[m_DBMapData.cMapDifficulty]))
                {
                    PopupWnd.Create(2010u, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(2021u);
                    return false;
                }
                break;
        }
        return true;
    }

    /// <summary>
    /// Starts the battle through the callback after the cost check. Main-type modes send the chosen
    /// party and helper, support-type modes send party 1, and the remaining modes only play the
    /// sound.
    /// </summary>
    public void OnClick_GoBattle()
    {
        if (!CheckCanGoBattle())
        {
            return;
        }

        switch (m_ActionMode)
        {
            case ActionMode.Main:
            case ActionMode.ActivitySingel:
            case ActionMode.FightBoss:
            case ActionMode.MineralWar:
            case ActionMode.TowerBoss:
                // Only own slots are gathered here. The helper travels solely as its invite ID.
                List<DB_HERO_DATA> LowAttackList = m_cuiTeamHeroList.Where(r => r.m_dbHeroData != null).Select(r => r.m_dbHeroData).ToList();
                if (LowAttackList.Count <= 0)
                {
                    PopupWnd.Create(3006u, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(3008u);
                    return;
                }
                string heroHelperInviteID = string.Empty;
                // Any non-empty invite ID is sent; otherwise an empty string means no helper.
                if (_heroHelperInviteID != string.Empty && !string.IsNullOrEmpty(_heroHelperInviteID))
                {
                    heroHelperInviteID = _heroHelperInviteID;
                }
                else
                {
                    heroHelperInviteID = string.Empty;
                }

                // Modes not matched below keep SELF_BATTLE, which covers Main and ActivitySingel.
                C2M_CreateBattle.BattleType cBattleType = C2M_CreateBattle.BattleType.SELF_BATTLE;
                if (m_ActionMode == ActionMode.FightBoss)
                {
                    cBattleType = C2M_CreateBattle.BattleType.ACTIVITY_FIGHT_BOSS;
                }
                if (m_ActionMode == ActionMode.MineralWar)
                {
                    cBattleType = C2M_CreateBattle.BattleType.MINERAL_WAR;
                }
                if (m_ActionMode == ActionMode.TowerBoss)
                {
                    cBattleType = C2M_CreateBattle.BattleType.TOWER_BOSS;
                }

                // Without a callback nothing is sent, but the last-used party is still updated.
                if (m_StageDetailAPBtnByDBMapDataDelegate != null)
                {
                    // The battle callback gets the 1-based party number and only filled slots'
                    // UIDs.
                    m_StageDetailAPBtnByDBMapDataDelegate(m_DBMapData, LowAttackList.Select(r => r.lUniqueID).ToList(),
                        _teamIndex + 1, heroHelperInviteID, cBattleType);
                }

                UpdateLastUseParty(_teamIndex);
                break;
            case ActionMode.Support:
            case ActionMode.ActivitySupport:
            case ActionMode.Encounter:
                List<long> herosUID = new List<long>();
                foreach (CUITeamHero v in m_cuiTeamHeroList)
                {
                    if (v.m_dbHeroData != null)
                    {
                        herosUID.Add(v.m_dbHeroData.lUniqueID);
                    }
                }
                if (herosUID.Count <= 0)
                {
                    PopupWnd.Create(3006u, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(3008u);
                    return;
                }
                if (m_StageDetailAPBtnByDBMapDataDelegate != null)
                {
                    // Support-type battles always use party 1 and no helper.
                    m_StageDetailAPBtnByDBMapDataDelegate(m_DBMapData, herosUID, 1, string.Empty, C2M_CreateBattle.BattleType.SUPPORT_BATTLE);
                }
                break;
            // These modes start nothing here and only play the click sound below.
            case ActionMode.FightTogether:
            case ActionMode.ActivityFightTogether:
            case ActionMode.WorldBoss:
            case ActionMode.PVP:
                break;
        }
        GData.PlayAudioClip("005b", null);
    }

    /// <summary>
    /// Button handler for the garrison modes, which hands saving to the caller's action.
    /// </summary>
    public void SendActivityEdit(GameObject obj)
    {
        if (m_ActivityAction != null)
            m_ActivityAction();
    }

    /// <summary>
    /// Highlights the current page button, drops any placed helper, redraws the info panel, and
    /// hides the left or right arrow at the first and last team.
    /// </summary>
    private void SetPage()
    {
        m_PageBtns.ToList().ForEach(r => r.spriteName = "090807");
        // _teamIndex must stay 0..4 to match the five page buttons.
        m_PageBtns[_teamIndex].spriteName = "090808";

        if (_teamHeroHelper != null && _teamHeroHelper.m_dbHeroData != null)
        {
            _teamHeroHelper.CloseTeamHero(true);
        }
        SetInformation();
        // Changing page drops any borrowed helper.
        _heroHelperInviteID = string.Empty;

        UnityEngineExtension.SetActive(m_LeftPage, true);
        UnityEngineExtension.SetActive(m_RightPage, true);

        if (_teamIndex == 0)
        {
            UnityEngineExtension.SetActive(m_LeftPage, false);
            UnityEngineExtension.SetActive(m_RightPage, true);
        }
        if (_teamIndex == 4)
        {
            UnityEngineExtension.SetActive(m_LeftPage, true);
            UnityEngineExtension.SetActive(m_RightPage, false);
        }
    }

    /// <summary>
    /// Moves the page by cnt, which is -1 or 1 from the arrows. An empty current team requires
    /// confirmation before leaving.
    /// </summary>
    public void ClickArrowPage(int cnt)
    {
        if (!m_cuiTeamHeroList.Any(data => data.m_dbHeroData != null))
        {
            // When the current team is empty the player must confirm before leaving it.
            PopupWnd.Function yesFunction = () =>
            {
                // Example: at team 4, pressing right gives 5, which is clamped back to 4. Only the
                // last-used party is posted, and the page is not redrawn.
                _teamIndex += cnt;
                // Index is clamped to 0..4; at an edge only the last-used party is sent and the
                // page is not redrawn.
                if (_teamIndex < 0)
                {
                    _teamIndex = 0;
                    UpdateLastUseParty(_teamIndex);
                    return true;
                }
                if (_teamIndex > 4)
                {
                    _teamIndex = 4;
                    UpdateLastUseParty(_teamIndex);
                    return true;
                }
                UpdateTeamHero();
                SetPage();
                UpdateLastUseParty(_teamIndex);
                return true;
            };
            PopupWnd.Create(3006u, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message, yesFunction).SetMessageData(2065u);
        }
        else
        {
            _teamIndex += cnt;
            if (_teamIndex < 0)
            {
                _teamIndex = 0;
                UpdateLastUseParty(_teamIndex);
                return;
            }
            if (_teamIndex > 4)
            {
                _teamIndex = 4;
                UpdateLastUseParty(_teamIndex);
                return;
            }
            UpdateTeamHero();
            SetPage();
            UpdateLastUseParty(_teamIndex);
        }
    }

    /// <summary>
    /// Jumps straight to a team from its page button without the empty-team confirmation that the
    /// arrows use. Tapping the current page does nothing.
    /// </summary>
    private void ClickPointPage(int idx)
    {
        if (_teamIndex == idx)
        {
            return;
        }

        _teamIndex = idx;
        UpdateTeamHero();
        SetPage();
        UpdateLastUseParty(_teamIndex);
    }

    /// <summary>
    /// Posts the helper-list request. The reply's data is read by SetHelperData.
    /// </summary>
    public void C2M_CreateTeamHelper()
    {
        C2M_RequestMate send = new C2M_RequestMate();
        MainScreenControll.g_Instance.PostPacket(send);
    }

    /// <summary>
    /// Records the party both locally and on the server, so the next Init opens on the team last
    /// viewed or used.
    /// </summary>
    public void UpdateLastUseParty(int teamIndex)
    {
        // The server and PlayerParams store the party 1-based, e.g. index 0 is party 1.
        int _party = teamIndex + 1;
        GData.PlayerParams.m_nLastUseParty = _party;
        C2M_UpdateLastUseParty msg = new C2M_UpdateLastUseParty();
        msg.party = _party;
        MainScreenControll.g_Instance.PostPacket(msg);
    }
}
