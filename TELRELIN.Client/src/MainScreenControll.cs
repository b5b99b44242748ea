/*
 * Runs the main menu screen: Awake binds its buttons, Start checks for a tutorial to resume, runs
 * Init for login rewards and event buttons, then lays out the home view, and Update refreshes the
 * stat labels each second and handles the back key. Windows change through a request pair,
 * m_NextWnd and m_NextAction, that NextStep applies by pushing, popping or clearing m_WndStack and
 * toggling the m_DisAbleObj slots. Most openers call NextStep directly when no window is open and
 * call Leave on the open window otherwise. A horizontal pager slides left, middle and right pages
 * at x -1280, 0 and 1280 and shifts them after each slide.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TELRELIN;
using System.Text;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;
using TELRELIN.Network;

public class MainScreenControll : MonoBehaviour
{
    /// <summary>
    /// Eight view slots toggled as a group by CloseMainScreen, OpenMainScreen, OpenBattleWnd,
    /// NextStep and NewComerGuide. Awake binds slot 5 to the settings window, slot 6 to
    /// BackToMainScreen and slot 7 to OnBackEvent, so the array must hold at least eight entries.
    /// NextStep reads slot 4's activeInHierarchy to tell whether the window layout is up.
    /// </summary>
    public GameObject[] m_DisAbleObj;
    public GameObject m_APResumeBtnShort;
    public GameObject m_APResumeBtn;

    /// <summary>
    /// Transition that NextStep carries out; callers set it together with m_NextWnd before calling
    /// Leave or NextStep. Every NextStep branch resets it to NONE first, so one request runs once
    /// and a stray NextStep call falls through to the default branch.
    /// </summary>
    public enum Action
    {
        NONE = 0,
        BACK,                   // 回上一個
        LOAD_NEXT_WND,          // 增加一個Wnd
        LOAD_NEXT_MAIN_WND,     // 將MainScrenControll下的Wnd清除
        LOAD_SELECT_WND,        // 增加一個Select Wnd
    }

    // Indexes into m_DisAbleObj, as CloseMainScreen and OpenMainScreen use them.
    public enum DisAbleType
    {
        MAIN_STAGE = 0,
        SEARCH = 1,
        RIGHT_BOT = 2,
        PRIVATE_BACKPACK = 3,
        PUB_BUTTON_Right = 4,
        /// <summary>
        /// FUNC_WND shares value 4 with PUB_BUTTON_Right and WORLD_CHAT shares 6 with
        /// RETURN_BUTTON, so each pair names the same m_DisAbleObj slot.
        /// </summary>
        FUNC_WND = 4,
        RETURN_BUTTON = 6,
        WORLD_CHAT = 6,
    }

    // The m_DisAbleObj slots that lead out of an open window (home and back), which EquipMergeWnd
    // grays while its result shows.
    public enum DisAbleObjName
    {
        ArmyButton = 6,
        ShopButton = 7,
    }

    public enum eMainScreenObj
    {
        DeptForm = 1,
        LevelProgress = 2,
        MailButton = 3,
        GoldAdd = 6,
        GemAdd = 7,
    }

    // Indexes into m_ExclamationMarkSprites, as CheckNewData uses them.
    public enum ResetButtonType
    {
        ITEM = 0,
    }

    /// <summary>
    /// Handler type for m_BackEvent and HorizontalBack; OnBackEvent passes it the clicked object,
    /// which on the back-key path in TouchBack is m_DisAbleObj[7].
    /// </summary>
    [HideInInspector]
    public delegate void BackEvent(GameObject obj);

    /// <summary>
    /// The window on screen. NextStep replaces it, BACK destroys it and resumes the one beneath,
    /// and the horizontal pager points it at the middle page after every slide.
    /// </summary>
    public BaseWnd m_NowWnd;
    /// <summary>
    /// Windows kept alive under m_NowWnd. LOAD_NEXT_WND and LOAD_SELECT_WND push the current
    /// window, BACK pops one and calls Resume on it, and LOAD_NEXT_MAIN_WND and BackToMainScreen
    /// destroy every entry.
    /// </summary>
    public Stack<BaseWnd> m_WndStack = new Stack<BaseWnd>();
    /// <summary>
    /// Back handlers, newest first. OnBackEvent pops one per press and does nothing when the stack
    /// is empty, OpenMainScreen clears it, and the pager swaps its top entry as pages slide.
    /// </summary>
    [HideInInspector]
    public Stack<BackEvent> m_BackEvent = new Stack<BackEvent>();

    /// <summary>
    /// Set in Awake; helpers such as ShowEquipDetail and several popup callbacks reach the
    /// controller through it rather than through this.
    /// </summary>
    public static MainScreenControll g_Instance;

    // label
    public UILabel m_MainName;
    public UILabel m_MainLevel;
    public UILabel m_PlayerEXP;
    public UISprite m_EXPBar;
    public UILabel m_ReputationValueLabel;

    public UILabel m_MainMoney;
    public UILabel m_MainPoint;

    public UILabel m_MainAP;
    public UILabel m_MainAddTime;
    public UILabel m_MainNextExp;

    public GameObject m_MarqueeObj;
    public UILabel m_Marquee;

    public UILabel m_MainShortMoney;
    public UILabel m_MainShortPoint;
    public UILabel m_MainShortAP;
    public UILabel m_MainShortAddTime;


    public UISprite m_ExpFill;

    public TweenRotation m_MenuPic;

    /// <summary>
    /// Guards AppQuit so repeated back presses open a single quit confirmation; IsCancle clears it,
    /// while IsQuit leaves it set as the application exits.
    /// </summary>
    private bool m_IsShowTip;
    public bool m_IsBattle;
    public uint m_ActivityBattleID;
    public uint m_uBattlePoint;
    private float m_fRsLastUpdateTime;
    public bool m_IsWin;

    public UnityEngine.GameObject m_PlayInfoWnd;

    public UISprite m_AllBG;

    public UnityEngine.GameObject m_ChatBtn;
    public UnityEngine.GameObject m_DrawBtnVer3;
    public UnityEngine.GameObject m_ShopBtnVer3;
    public UnityEngine.GameObject m_HeroBtnVer3;
    public UnityEngine.GameObject m_FriendBtnVer3;
    public UnityEngine.GameObject m_QuestBtnVer3;
    public UnityEngine.GameObject m_GiftBtnVer3;
    public UnityEngine.GameObject m_ItemButton;
    public UnityEngine.GameObject m_EquipBtnVer3;
    public UnityEngine.GameObject m_TownBtnVer3;
    public UnityEngine.GameObject m_SettingButton;
    public UnityEngine.GameObject m_TeamButton;
    public UnityEngine.GameObject m_AdventureBtn;
    public UnityEngine.GameObject m_AddPointBtn;
    public UnityEngine.GameObject m_DialyCheckBtn; // 每日簽到按鈕
    public UnityEngine.GameObject m_ActivityBtnVer3; // 各式各樣的活動按鈕
    public UnityEngine.GameObject m_ActivityPurchaseBtn; // 活動購買領獎按鈕
    public UnityEngine.GameObject m_WorldBossBtn;
    public UnityEngine.GameObject m_EncounterBtn;
    public TweenRotation m_Pointer;
    public UnityEngine.GameObject m_Gear2;
    public UnityEngine.GameObject m_Gear4;
    public UILabel m_NowSelectBattle;
    public UILabel m_NowSelectBattleUp;
    public UILabel m_NowSelectBattleNext;
    public UILabel m_NowSelectBattleNextNext;
    public UISprite m_NowSelectBattleIcon;
    public UnityEngine.GameObject m_SelfDataBtn;


    /// <summary>
    /// Pending request read by NextStep together with m_NextWnd; both must be set before Leave or
    /// NextStep is called.
    /// </summary>
    public Action m_NextAction;
    public BaseWnd m_NextWnd;

    /// <summary>
    /// Next Time.time at which Update calls LoadSelfData. LoadSelfData moves it UPDATE_UI_SEC
    /// ahead, so the labels refresh about once per second, and its starting value of 0 makes the
    /// first frame refresh.
    /// </summary>
    protected float m_fUpdateUITime;
    private const float UPDATE_UI_SEC = 1.0f;

    // sd
    public UnityEngine.GameObject m_DialogTestBtn;
    [HideInInspector]
    public UnityEngine.GameObject m_LHeroSD;
    [HideInInspector]
    public UnityEngine.GameObject m_RHeroSD;
    [HideInInspector]
    public UnityEngine.GameObject m_FightTogetherBossSD;

    private SkeletonAnimation m_LHeroAni;
    private SkeletonAnimation m_RHeroAni;
    private SkeletonAnimation m_FightTogetherBossAni;

    /// <summary>
    /// Team heroes keyed 0, 1, 2 and so on in the order UpDateNewTeamHeroIDs finds them;
    /// SetTeamHeroIcon reads it by key.
    /// </summary>
    private Dictionary<int, _HERODATA_> m_TeamHeroXmls = new Dictionary<int, _HERODATA_>();

    /// <summary>
    /// Spawned team characters, rebuilt from scratch by SetTeamHeroSD and refreshed inside
    /// OpenMainScreen's deferred action.
    /// </summary>
    public List<MainHeroSD> m_MainHeroSDs = new List<MainHeroSD>();
    /// <summary>
    /// Slide speed in local units per second for MoblloHorizontalWnd; at 750 a page moving 1280
    /// units takes about 1.7 seconds.
    /// </summary>
    public float m_MoblloWndSpeed = 750f;
    private bool nextHeroImage = false;

    /// <summary>
    /// 直接將遊戲中各程式連結到此MainScreenControll
    /// 
    /// 負責發送Protocol：
    /// </summary>
    public Action<ProtocolBase, bool> OnPostPacketDelegate;

    /// <summary>
    /// CheckNewData writes indexes 0 to 6, so at least seven sprites are needed.
    /// </summary>
    public UISprite[] m_ExclamationMarkSprites;
    public UnityEngine.GameObject m_GearUnder1;
    public UnityEngine.GameObject m_GearUnder2;
    public UnityEngine.GameObject m_GearUnder3;

    public UnityEngine.GameObject m_SetPointBtn;

    public UISprite m_BossIcon;

    public UnityEngine.GameObject m_BGObject;

    public static bool g_Lock = false;

    public static void SetLock(bool isLock) { g_Lock = isLock; }

    #region Backtracking

    /// <summary>
    /// True while the horizontal pager is open: OpenHorizontalWnd sets it once it has a page
    /// builder, and OnHorizontalBackBtn clears it.
    /// </summary>
    public bool m_bHorizontal = false;

    //------------------
    // Backtracking
    private float m_BackWndSpeed = 0.5f;
    /// <summary>
    /// Index of the middle page, -1 until OpenHorizontalWnd runs; MakeNewLeftDetail adds one and
    /// MakeNewRightDetail subtracts one.
    /// </summary>
    private int m_WndIndex = -1;
    /// <summary>
    /// Last valid page index, one less than the total passed to OpenHorizontalWnd; 0 means a single
    /// page, which gets no drag collider.
    /// </summary>
    private int m_TotalIndex = 0;
    /// <summary>
    /// Set while a slide is animating. LeftMobllo and RightMobllo return early and drags add
    /// nothing until MakeNewLeftDetail or MakeNewRightDetail clears it.
    /// </summary>
    private bool m_bHorMobllo = false;
    public int HorizontalTotalIndex { get { return m_TotalIndex; } }
    public int HorizontalIndex { get { return m_WndIndex; } }

    public UnityEngine.GameObject m_LeftHorizontalBtn;
    public UnityEngine.GameObject m_RightHorizontalBtn;
    public UnityEngine.GameObject m_LRHorizontalBtns;

    /// <summary>
    /// Back handlers matching the left, middle and right pages. The middle one is kept on top of
    /// m_BackEvent, and the shift methods move the entries along with their pages.
    /// </summary>
    [HideInInspector]
    public BackEvent[] HorizontalBack = new BackEvent[3];

    private BaseWnd m_LeftWnd = null;
    private BaseWnd m_MiddleWnd = null;
    private BaseWnd m_RightWnd = null;

    /// <summary>
    /// Builds a side page from a page index and a slot number: 0 for the left page, 2 for the
    /// right.
    /// </summary>
    private Func<int, int, BaseWnd> GetNewBaseWnd = null;

    #endregion

    #region New

    public bool m_bNeedUnloadAssets = false;

    // 新手報酬圖示
    public UILabel m_NewAward;
    public UISprite m_NewAwardIcon;
    public UISprite m_AwardIcon;
    /// <summary>
    /// Set by MailAwardJump when the icon starts falling and consumed by MailEffectSmoke, which
    /// spawns one smoke effect per set.
    /// </summary>
    private bool m_MailEffectSmokeRun = false;
    /// <summary>
    /// True while mail awards are waiting; MailAwardJump bounces the icon only while it is set, and
    /// CloseMainScreen and OpenBattleWnd clear it.
    /// </summary>
    private bool m_MailEffectShow = false;

    // 好友要求數量
    public UILabel m_FriendRequest;
    public UISprite m_FriendRequestIcon;

    // 任務數量
    public UILabel m_QuestRequest;
    public UISprite m_QuestRequestIcon;

    // 新手任務
    public UILabel m_NewComerSchedule;
    public UILabel m_NewComerTitle;
    public UISprite m_NewComerBar;
    public UnityEngine.GameObject m_NewComer;
    public UISpriteAnimation m_NewComerSD;
    public UISprite m_NewComerSDStay;
    public UnityEngine.GameObject m_NewComerDetail;
    public UILabel m_NewComerNum;
    public UISprite m_NewComerHelp;
    public UnityEngine.GameObject m_NewComerGetBtn;
    public UnityEngine.GameObject m_NewComerGetAwardItem;
    public Transform m_NewComerGetAwardUnitTransform;
    public bool m_NewComerOpen = false;

    /// <summary>
    /// Newcomer award ids in table order; ChickComerQuestEnd treats the last one as the final
    /// quest.
    /// </summary>
    public List<uint> m_ComerQuestAllIDs = new List<uint>();
    public GameObject m_EndComerQuest;
    public GameObject[] m_LabelSticker = new GameObject[2];
    public UISprite[] m_EndComerQuestGear = new UISprite[3];
    public Transform m_FireworkTrans;
    /// <summary>
    /// The running EndComerQuestAnimation, stopped before a restart and when the player closes the
    /// finish panel.
    /// </summary>
    private Coroutine m_ComerQuestAnim;
    /// <summary>
    /// Set after the first firework; until then clicks on the finish panel are ignored.
    /// </summary>
    private bool m_CloseComerAnimFlag = false;
    /// <summary>
    /// Drives the sticker and gear motion in EndComerQuestGearRotate.
    /// </summary>
    private bool m_PlayComerGearFlag = false;

    [HideInInspector]
    public _AWARDDATA_ m_NowAward;

    #endregion

    #region Schudule Task

    #region WaitProtocol

    /// <summary>
    /// One flag per kind of startup data; WaitLoading holds until SetWaitProtocolHasArrived has set
    /// every flag.
    /// </summary>
    public enum WaitProtocol : byte
    {
        Self = 0,
        Government,
        Hero,
        Equip,
        Item,
        Friend,
        Town,
        Explore,
        Activity,
        Guild,
    }
    /// <summary>
    /// Sized by the enum's member count, ten here, so casting any member to byte gives its own
    /// index.
    /// </summary>
    private bool[] WaitProtocolHasArriveds = new bool[Enum.GetValues(typeof(WaitProtocol)).Length];

    #endregion

    #endregion

    /// <summary>
    /// Set by CheckLogin when it requests the month-login reward; ReleaseActivityDailyAPDisplay
    /// reads and clears it.
    /// </summary>
    public bool m_DailyFirstLogin = false; // 是否為今天的第一次登入
    #region Events
    #region OnClick

    /// <summary>
    /// Requests a LOAD_NEXT_MAIN_WND swap: the new window is parented here and hidden, and when
    /// NextStep runs it destroys the current window and everything in m_WndStack before opening it.
    /// With no open window NextStep runs at once; otherwise Leave is called on the open window
    /// instead.
    /// </summary>
    public void SetNextWindow(BaseWnd nextWindow)
    {
        m_NextWnd = nextWindow;
        m_NextWnd.transform.SetParent(this.transform);
        m_NextAction = Action.LOAD_NEXT_MAIN_WND;
        m_NextWnd.SetActive(false);
        if (m_NowWnd != null)
            m_NowWnd.Leave();
        else
            NextStep();
    }

    /// <summary>
    /// Unity runs this before Start, so every button is live by the time OpenMainScreen lays out
    /// the screen. Slots 5, 6 and 7 of m_DisAbleObj get the settings, home and back actions, both
    /// AP buttons run BuyAP, and the add-point button reuses ShopOnClick.
    /// </summary>
    private void Awake()
    {
        g_Instance = this;

        // 對話系統
        UIEventListener.Get(m_ChatBtn).onClick = ChatOnClick;

        // 改用3.0 版介面
        UIEventListener.Get(m_DrawBtnVer3).onClick = DrawOnClick;
        UIEventListener.Get(m_ShopBtnVer3).onClick = ShopOnClick;
        UIEventListener.Get(m_HeroBtnVer3).onClick = HeroOnClick;
        UIEventListener.Get(m_FriendBtnVer3).onClick = FriendOnClick;
        UIEventListener.Get(m_ActivityBtnVer3).onClick = ActivityOnClick;
        UIEventListener.Get(m_ActivityPurchaseBtn).onClick = ActivityPurchaseOnClick;
        UIEventListener.Get(m_QuestBtnVer3).onClick = QuestOnClick;
        UIEventListener.Get(m_GiftBtnVer3).onClick = GiftOnClick;
        UIEventListener.Get(m_ItemButton).onClick = (go) => { OpenItemWnd(); };
        UIEventListener.Get(m_EquipBtnVer3).onClick = EquipOnClick;
        UIEventListener.Get(m_TownBtnVer3).onClick = TownOnClick;
        UIEventListener.Get(m_SettingButton).onClick = (go) => { OpenSettingWindow(); };
        UIEventListener.Get(m_MenuPic.gameObject).onClick = (go) => { OpenMenuWnd(); };
        UIEventListener.Get(m_TeamButton).onClick = TeamOnClick;
        UIEventListener.Get(m_AdventureBtn).onClick = (go) => { OpenMainStageWindow(false, false); };
        UIEventListener.Get(m_AddPointBtn).onClick = ShopOnClick;

        UIEventListener.Get(m_SetPointBtn).onClick = OnClickSetPointBtn;

        // 體力按鈕
        UIEventListener.Get(m_APResumeBtnShort).onClick = (GameObject go) =>
        {
            BuyAP();
        };
        UIEventListener.Get(m_APResumeBtn).onClick = (GameObject go) =>
        {
            BuyAP();
        };
        UIEventListener.Get(m_DisAbleObj[5]).onClick = (go) => { OpenSettingWindow(); };
        UIEventListener.Get(m_DisAbleObj[6]).onClick = BackToMainScreen;
        UIEventListener.Get(m_DisAbleObj[7]).onClick = OnBackEvent;

        UIEventListener.Get(m_DialogTestBtn).onClick = ChatOnClick;

        // Boss相關
        UIEventListener.Get(m_WorldBossBtn).onClick = OnClickWorldBoss;
        UIEventListener.Get(m_EncounterBtn).onClick = OnClickEncounter;
        UIEventListener.Get(m_SelfDataBtn).onClick = OnClickSelfData;


        // 每日簽到按鈕
        UIEventListener.Get(m_NewComer).onClick = (go) => { OnClickOpenNewComerDetail(); };
        UIEventListener.Get(m_NewComerDetail).onClick = (go) => { OnClickOpenNewComerDetail(); };
        UIEventListener.Get(m_DialyCheckBtn).onClick = OnClickDialyCheckBtn;

    }

    /// <summary>
    /// Order is tutorial check, then Init, then OpenMainScreen, which still runs when Init returned
    /// early after requesting a battle.
    /// </summary>
    private void Start()
    {
        CheckTutorial();
        Init();
        OpenMainScreen();
    }

    /// <summary>
    /// When m_sBattleUID is set, it sends a create-battle request with cBattleType 1 through
    /// SendCreateBattle and skips the login check, purchase setup, button visibility and background
    /// below. Otherwise it checks the daily login, sets each event button from the active
    /// activities, and loads the bg01 atlas plus its effect behind the screen at z 20.
    /// </summary>
    private void Init()
    {
        if (GData.PlayerParams.m_sBattleUID != string.Empty)
        {
            C2M_CreateBattle send = new C2M_CreateBattle();
            send.cBattleType = 1;
            SendCreateBattle(send);
            return;
        }

        CheckLogin();
        PurchaserExt.Start(gameObject);
        SetFriendRequestIcon();
        OpenWorldBossBtn();
        OpenEncounterBtn();
        OpenFightBossIcon();
        OpenActivityBtn();
        OpenActivityPurchaseBtn();

        m_AllBG.atlas = GData.dataLoadManager.LoadAtlas("Data/MAINBG/bg01", false);
        m_AllBG.spriteName = "bg01";
        GData.CreateEffectObject("Data/par/Sys_effect/Main/MainScreenBG/MainScreenBG", m_BGObject.transform, 0.0f, new Vector3(0.0f, 0.0f, 20.0f));
    }

    /// <summary>
    /// Slot 0 lights for either new items or new government activity data; slots 1 to 6 each follow
    /// a single PlayerParams check.
    /// </summary>
    public void CheckNewData()
    {
        UnityEngineExtension.SetActive(m_ExclamationMarkSprites[0], GData.PlayerParams.IsHaveNewItemData() || GData.PlayerParams.IsHaveNewActivityGovernmentData());
        UnityEngineExtension.SetActive(m_ExclamationMarkSprites[1], GData.PlayerParams.IsHaveNewHeroData());
        UnityEngineExtension.SetActive(m_ExclamationMarkSprites[2], GData.PlayerParams.IsHaveNewEquipData());
        UnityEngineExtension.SetActive(m_ExclamationMarkSprites[3], GData.PlayerParams.IsHaveNewFriendData());
        UnityEngineExtension.SetActive(m_ExclamationMarkSprites[4], GData.PlayerParams.IsHaveNewTownData());
        UnityEngineExtension.SetActive(m_ExclamationMarkSprites[5], GData.PlayerParams.IsHaveNewShopData());
        UnityEngineExtension.SetActive(m_ExclamationMarkSprites[6], GData.PlayerParams.IsCanDraw());
    }

    /// <summary>
    /// Only the first matching branch runs. The first two resume a step whose own flag check is
    /// nonzero; the last two also need the previous step's bit in m_lTutorFlag, so
    /// TEACH_CHANGE_EQUIP runs only once the TEACH_DRAW_EQUIP bit is present and CheckTutorFlag
    /// reports TEACH_CHANGE_EQUIP as nonzero.
    /// </summary>
    public void CheckTutorial()
    {
        if (GData.PlayerParams.CheckTutorFlag(C2M_SendTutorFlag.TUTOR_FLAG.FIRST_LOGIN) != 0)
        {
            TutorialWnd.RunTutorial(GData.PlayerParams.CheckTutorFlag(C2M_SendTutorFlag.TUTOR_FLAG.FIRST_LOGIN));
        }
        else if (GData.PlayerParams.CheckTutorFlag(C2M_SendTutorFlag.TUTOR_FLAG.TEACH_DRAW_HERO) != 0)
        {
            TutorialWnd.RunTutorial(GData.PlayerParams.CheckTutorFlag(C2M_SendTutorFlag.TUTOR_FLAG.TEACH_DRAW_HERO));
        }
        else if ((GData.PlayerParams.m_lTutorFlag & (long)C2M_SendTutorFlag.TUTOR_FLAG.TEACH_DRAW_EQUIP) != 0 &&
            GData.PlayerParams.CheckTutorFlag(C2M_SendTutorFlag.TUTOR_FLAG.TEACH_CHANGE_EQUIP) != 0)
        {
            TutorialWnd.RunTutorial(GData.PlayerParams.CheckTutorFlag(C2M_SendTutorFlag.TUTOR_FLAG.TEACH_CHANGE_EQUIP));
        }
        else if ((GData.PlayerParams.m_lTutorFlag & (long)C2M_SendTutorFlag.TUTOR_FLAG.TEACH_CHANGE_EQUIP) != 0 &&
            GData.PlayerParams.CheckTutorFlag(C2M_SendTutorFlag.TUTOR_FLAG.FIRST_BATTLE) != 0)
        {
            TutorialWnd.RunTutorial(GData.PlayerParams.CheckTutorFlag(C2M_SendTutorFlag.TUTOR_FLAG.FIRST_BATTLE));
        }
    }

    // 新手任務用的
    public void HeroOnClick(GameObject obj)
    {
        // LOAD_SELECT_WND pushes the open window onto m_WndStack and opens the hero selector
        // without calling CloseMainScreen, so the main-screen slots stay as they are and BACK can
        // return to the pushed window.
        m_NextWnd = SelectHeroWnd.CreateSelectHeroWnd();
        m_NextWnd.transform.parent = transform;
        m_NextAction = Action.LOAD_SELECT_WND;
        m_NextWnd.SetActive(false);
        if (m_NowWnd != null)
            m_NowWnd.Leave();
        else
            NextStep();
    }

    /// <summary>
    /// Same flow as HeroOnClick, for the equipment selector.
    /// </summary>
    public void EquipOnClick(GameObject obj)
    {
        m_NextWnd = SelectEquipWnd.CreateSelectEquipWnd();
        m_NextWnd.transform.parent = transform;
        m_NextAction = Action.LOAD_SELECT_WND;
        m_NextWnd.SetActive(false);
        if (m_NowWnd != null)
            m_NowWnd.Leave();
        else
            NextStep();
    }

    public void ShopOnClick(GameObject obj)
    {
        SetNextWindow(ChargeWnd.CreateChargeWnd());
    }

    /// <summary>
    /// Counts activities of type 2 active at server time. With none it shows an alert; otherwise it
    /// opens ShopWnd as a main window, which clears the stack, and hides slot 3 again afterwards
    /// since NextStep may already have run.
    /// </summary>
    public void DrawOnClick(GameObject obj)
    {      
        int activityCount = GData.PlayerParams.m_Activities.FindAll(data => data.type == 2 && data.IsActive(GData.ServerTime)).Count;
        if (activityCount == 0)
        {
            PopupWnd wnd = PopupWnd.Create(3006, PopupWnd.MainType.Alert,
                                                 PopupWnd.MinorType.Message, null, null);
            wnd.SetMessageData(2034);
        }
        else
        {

            SetNextWindow(ShopWnd.Create());
            m_DisAbleObj[3].SetActive(false);
        }
    }

    /// <summary>
    /// Same checks and result as DrawOnClick without a click argument, so NewComerGuide can call
    /// it.
    /// </summary>
    public void OpenShopWnd()
    {
        int activityCount = GData.PlayerParams.m_Activities.FindAll(data => data.type == 2 && data.IsActive(GData.ServerTime)).Count;
        if (activityCount == 0)
        {
            PopupWnd wnd = PopupWnd.Create(3006, PopupWnd.MainType.Alert,
                                                 PopupWnd.MinorType.Message, null, null);
            wnd.SetMessageData(2034);
        }
        else
        {

            SetNextWindow(ShopWnd.Create());
            m_DisAbleObj[3].SetActive(false);
        }
    }

    /// <summary>
    /// The team window is built inside the action handed to HeroRefreshController.Set rather than
    /// immediately; the other hero-related openers here use the same pattern.
    /// </summary>
    public void TeamOnClick(GameObject obj)
    {
        System.Action action = () =>
        {
            SetNextWindow(TeamWnd.Create(TeamWnd.OpenType.Normal));
            m_DisAbleObj[3].SetActive(false);
        };

        HeroRefreshController.Set(action, true);
    }

    /// <summary>
    /// Uses LOAD_NEXT_WND, so the open window is pushed and CloseMainScreen runs before the detail
    /// window opens. SelectMainHero(null) is called right after the request, whether or not
    /// NextStep has run yet.
    /// </summary>
    public void TutorialHeroDetail()
    {
        m_NextWnd = HeroDetailWnd.CreateHeroDetailWnd(false, true);
        m_NextWnd.transform.parent = transform;
        m_NextAction = Action.LOAD_NEXT_WND;
        m_NextWnd.SetActive(false);
        if (m_NowWnd != null)
            m_NowWnd.Leave();
        else
            NextStep();

        if (HeroDetailWnd.g_Instance != null)
            HeroDetailWnd.g_Instance.SelectMainHero(null);
    }

    /// <summary>
    /// FriendWnd is created outside the window stack; only the main-screen layout is closed.
    /// </summary>
    public void FriendOnClick(GameObject obj)
    {
        CloseMainScreen();
        FriendWnd.Create();
    }

    /// <summary>
    /// When both flags are true the new-stage area wins; with neither the map opens normally. Each
    /// choice goes through SetNextWindow, replacing the whole stack.
    /// </summary>
    public void OpenMainStageWindow(bool isToNewStageArea, bool isToLastActivityArea)
    {
        GData.PlayAudioClip("002");

        System.Action action = () =>
        {
            if (isToNewStageArea == true)
                SetNextWindow(MainMapWnd.ToNewStageArea());
            else if (isToLastActivityArea == true)
                SetNextWindow(MainMapWnd.ToLastActivityArea());
            else
                SetNextWindow(MainMapWnd.CreateMainMapWnd(false));
        };

        HeroRefreshController.Set(action, true);
    }

    /// <summary>
    /// After opening the boss area it reruns CheckLogin, so a pending daily reward can still be
    /// requested on the way in.
    /// </summary>
    public void ActivityFightBossOnClick(GameObject obj)
    {
        GData.PlayAudioClip("002");

        System.Action action = () =>
        {
            SetNextWindow(MainMapWnd.ToFightBossArea());
            CheckLogin();
        };

        HeroRefreshController.Set(action, true);
    }

    public void ActivityOnClick(GameObject obj)
    {
        GData.PlayAudioClip("002");

        ReleaseChapterAwardWnd.Create();
    }

    public void ActivityPurchaseOnClick(GameObject obj)
    {
        GData.PlayAudioClip("002");

        ActivityPurchaseWnd.Create();
    }

    public void MultiOnClick(GameObject obj)
    {
        GData.PlayAudioClip("002");

        if (!GData.PlayerParams.IsCanSupport())
        {
            ShowCanNotEnterMessage(_MAPAREADATA_.Type.Support);
            return;
        }
    }

    public void CO_opOnClick(GameObject obj)
    {
        GData.PlayAudioClip("002");

        if (!GData.PlayerParams.IsCanFightTogether())
        {
            ShowCanNotEnterMessage(_MAPAREADATA_.Type.FightTogether);
            return;
        }
    }

    /// <summary>
    /// LINQ First throws InvalidOperationException when no map area has the given type, so the
    /// table must contain one. The message names the map stored in uPreMap, and nothing shows when
    /// that map is missing.
    /// </summary>
    private void ShowCanNotEnterMessage(_MAPAREADATA_.Type type)
    {
        _MAPAREADATA_ mapAreaData = _MAPAREADATA_.GetDataList().First(data => data.type == type);

        if (mapAreaData != null)
        {
            _MAPDATA_ map = _MAPDATA_.GetData(mapAreaData.uPreMap);

            if (map != null)
            {
                PopupWnd wnd = PopupWnd.Create(2010, PopupWnd.MainType.Alert,
                                                     PopupWnd.MinorType.Message, null, null);
                wnd.SetMessageData(string.Format(_STRINGDATA_.GetString(2119), map.pName));
            }
        }
    }

    /// <summary>
    /// Alternates half turns: from 0 the tween is reset to run 180 to 360, and from any other start
    /// back to 0 to 180, then it restarts.
    /// </summary>
    public void PointerTurnPart()
    {
        if (m_Pointer.from.z == 0)
        {
            m_Pointer.from.z = 180;
            m_Pointer.to.z = 360;
        }
        else
        {
            m_Pointer.from.z = 0;
            m_Pointer.to.z = 180;
        }
        m_Pointer.ResetToPlay(true);
    }

    /// <summary>
    /// A z of -1100 keeps the quest window in front; it is linked back to this controller but never
    /// placed on the stack.
    /// </summary>
    public void QuestOnClick(GameObject obj)
    {
        GData.PlayAudioClip("002");

        QuestWnd wnd = QuestWnd.Create();
        wnd.transform.localPosition = new Vector3(wnd.transform.localPosition.x, wnd.transform.localPosition.y, -1100f);
        wnd.m_MainScreenControll = this;
    }

    public void GiftOnClick(GameObject obj)
    {
        GData.PlayAudioClip("002");

        MailWnd.Create();
    }

    /// <summary>
    /// Loaded under the main panel rather than through NextStep, then linked to this controller and
    /// loaded.
    /// </summary>
    public void GovernmentOnClick(GameObject obj)
    {
        GData.PlayAudioClip("002");

        GovenmentWnd wnd = GData.dataLoadManager.LoadUI<GovenmentWnd>("THSGUIEx/MenuWnd/GovenmentWnd", true);
        if (wnd != null)
        {
            wnd.transform.parent = GData.m_MainPanel.transform;
            wnd.m_MainScreenControll = this;
            wnd.Load();
        }
    }

    public void ChatOnClick(GameObject obj)
    {
        GData.PlayAudioClip("002");
    }

    /// <summary>
    /// TownMain goes through SetNextWindow, and NextStep gives it its own layout with only the back
    /// slot showing.
    /// </summary>
    public void TownOnClick(GameObject obj)
    {
        TownMain wnd = TownMain.Create(TownMain.Type.Me);
        SetNextWindow(wnd);
        wnd.PlayVoice();
    }

    /// <summary>
    /// Same as TownOnClick, then opens the tower build window inside the new town view.
    /// </summary>
    public void EnterTower()
    {
        TownMain wnd = TownMain.Create(TownMain.Type.Me);
        SetNextWindow(wnd);
        wnd.PlayVoice();

        wnd.OpenBuildWnd(_TOWN_DATA_.ObjectType.Tower);
    }

    public void OnClickWorldBoss(GameObject obj)
    {
    }

    /// <summary>
    /// Shows an alert when no activity of type 26 is active at server time.
    /// </summary>
    public void OnClickActivityWorldBoss(GameObject obj)
    {
        DB_ACTIVITY_DATA data = GData.PlayerParams.m_Activities.Find(r => r.IsActive(GData.ServerTime) && r.type == 26);
        if (data == null)
        {
            PopupWnd wnd = PopupWnd.Create(2010, PopupWnd.MainType.Alert,
                                                           PopupWnd.MinorType.Message, null, null);
            wnd.SetMessageData(2034);
            return;
        }
    }

    public void OnClickEncounter(GameObject obj)
    {
    }

    /// <summary>
    /// Opens at most one MyDataDetail; z -480 draws it in front.
    /// </summary>
    public void OnClickSelfData(GameObject go)
    {
        if (MyDataDetail.g_Instance != null) return;

        var selfDataPageObj = MyDataDetail.Create();
        selfDataPageObj.transform.localPosition = new Vector3(selfDataPageObj.transform.localPosition.x, selfDataPageObj.transform.localPosition.y, -480f);
        selfDataPageObj.SetData();
    }

    #endregion

    /// <summary>
    /// OpenMainScreen is passed as the menu's callback; the instance is activated when creation
    /// left one.
    /// </summary>
    public void OpenMenuWnd()
    {
        GData.PlayAudioClip("002");

        MenuWnd.CreateMenuWnd(this.transform, OpenMainScreen);
        if (MenuWnd.g_Instance != null)
            MenuWnd.g_Instance.SetActive(true);
    }

    /// <summary>
    /// ItemWnd gets no data argument and replaces the whole stack through SetNextWindow.
    /// </summary>
    public void OpenItemWnd()
    {
        SetNextWindow(ItemWnd.CreateItemWnd(null));
    }

    public void OpenSettingWindow()
    {
        SettingWnd.Create();
    }

    /// <summary>
    /// itemFlag is stored on the new window as m_IsBackToItemWnd, and OnClickMainHero(null) runs
    /// once the instance exists.
    /// </summary>
    public void OpenHeroLevelUpWnd(bool itemFlag = false)
    {
        System.Action action = () =>
        {
            SetNextWindow(HeroLevelUpWnd.CreateHeroLevelUpWnd());
            if (HeroLevelUpWnd.g_Instance != null)
            {
                HeroLevelUpWnd.g_Instance.OnClickMainHero(null);
                HeroLevelUpWnd.g_Instance.m_IsBackToItemWnd = itemFlag;
            }
        };

        HeroRefreshController.Set(action, true);
    }

    public void OpenHeroRankUpWnd()
    {
        System.Action action = () =>
           {
               SetNextWindow(HeroRankUpWnd.CreateHeroRankUpWnd());

               if (HeroRankUpWnd.g_Instance != null)
                   HeroRankUpWnd.g_Instance.SelectMainHero(null);
           };

        HeroRefreshController.Set(action, true);
    }

    public void OpenHeroExceedWnd(bool itemFlag = false)
    {
        System.Action action = () =>
        {
            SetNextWindow(m_NextWnd = HeroExceedWnd.CreateHeroExceedWnd());
            if (HeroExceedWnd.g_Instance != null)
            {
                HeroExceedWnd.g_Instance.SelectMainHero(null);
                HeroExceedWnd.g_Instance.m_IsBackToItemWnd = itemFlag;
            }
        };

        HeroRefreshController.Set(action, true);
    }

    /// <summary>
    /// Each equipment opener here swaps in its window through SetNextWindow and then calls the new
    /// instance's select method with null.
    /// </summary>
    public void OpenEquipDetailWnd()
    {
        SetNextWindow(EquipDetailWnd.Create(false));
        if (EquipDetailWnd.g_Instance != null)
            EquipDetailWnd.g_Instance.OnClickSelectEquip(null);
    }

    public void OpenEquipUpdateElementWnd()
    {
        SetNextWindow(EquipUpdateElementWnd.CreateEquipUpdateElementWnd());
        if (EquipUpdateElementWnd.g_Instance != null)
            EquipUpdateElementWnd.g_Instance.OnClickMainEquip(null);
    }

    public void OpenEquipRankUpWnd()
    {
        SetNextWindow(EquipRankUpWnd.CreateEquipRankUpWnd());
        if (EquipRankUpWnd.g_Instance != null)
            EquipRankUpWnd.g_Instance.OnClickMainEquip(null);
    }

    public void OpenEquipMergeWnd()
    {
        SetNextWindow(EquipMergeWnd.CreateEquipMergeWnd());
        if (EquipMergeWnd.g_Instance != null)
            EquipMergeWnd.g_Instance.OnClickMainEquip(null);
    }

    #endregion

    /// <summary>
    /// Window layout: slots 0 to 3 and 5 hidden, slots 4, 6 and 7 shown. Slot 4 being active is
    /// what NextStep's BACK branch checks before returning home. Clearing m_MailEffectShow stops
    /// the mail icon bounce after its current cycle.
    /// </summary>
    public void CloseMainScreen()
    {
        m_DisAbleObj[0].SetActive(false);
        m_DisAbleObj[1].SetActive(false);
        m_DisAbleObj[2].SetActive(false);
        m_DisAbleObj[3].SetActive(false);
        m_DisAbleObj[4].SetActive(true);
        m_DisAbleObj[5].SetActive(false);
        m_DisAbleObj[6].SetActive(true);
        m_DisAbleObj[7].SetActive(true);
        m_SetPointBtn.SetActive(false);
        if (m_MailEffectShow == true)
            m_MailEffectShow = false;
    }

    /// <summary>
    /// Rebuilds the home view: background music only outside a tutorial, known singleton windows
    /// and pager pages destroyed, Time.timeScale back to 1, badges and the newcomer panel
    /// refreshed, the reverse of CloseMainScreen's layout (slot 3 hidden in both), and m_BackEvent
    /// emptied. Team characters and any release-chapter popup come later, inside the action handed
    /// to HeroRefreshController.Set.
    /// </summary>
    public void OpenMainScreen()
    {
        if (TutorialWnd.g_Instance == null)
            StartCoroutine(GData.SetBGM("06", true));

        CloseAllWnd();

        Time.timeScale = 1;
        nextHeroImage = true;
        SetMailAwardIcon();
        SetQuestRequestIcon();
        UpdateNewComerQuest();
        OpenFightBossIcon();

        OnHorizontalBackBtn();
        m_DisAbleObj[0].SetActive(true);
        m_DisAbleObj[1].SetActive(true);
        m_DisAbleObj[2].SetActive(true);
        m_DisAbleObj[3].SetActive(false);
        m_DisAbleObj[4].SetActive(false);
        m_DisAbleObj[5].SetActive(true);
        m_DisAbleObj[6].SetActive(false);
        m_DisAbleObj[7].SetActive(false);

        CheckNewData();

        CheckMapStageButtonsLock();

        m_BackEvent.Clear();

        CheckSetPointActivity();
        UpDateNewTeamHeroIDs();
        System.Action action = () =>
            {

                SetTeamHeroSD();
                m_MainHeroSDs.ForEach(x => x.UpMainHeroSDData());
                if (GData.PlayerParams.m_ReleaseActivityChapter > 0)
                {
                    // The same function is passed for both buttons, so either one sends
                    // C2M_GetReleaseActivityChapterReward; the popup's mask has its click handler
                    // removed.
                    PopupWnd.Function function = () =>
                    {
                        g_Instance.PostPacket(new C2M_GetReleaseActivityChapterReward());
                        return true;
                    };
                    var popWnd = PopupWnd.Create(13006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, function, function);
                    popWnd.SetMessageData(_STRINGDATA_.GetString(13007));
                    UIEventListener.Get(popWnd.m_Mask).onClick = null;
                }
            };
        HeroRefreshController.Set(action, true);
    }

    #region Check Map Stage Locks

    /// <summary>
    /// Each notice shows once per device: after it appears its key is saved as "done", and the
    /// Contains check skips it on later visits.
    /// </summary>
    private void CheckMapStageButtonsLock()
    {
        if (!PlayerPrefs.GetString("UnlockMessage-Support").Contains("done") && GData.PlayerParams.IsCanSupport())
        {
            //协战开启通知
            PopupWnd wnd = PopupWnd.Create(564,
                PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null);
            wnd.SetMessageData(565);
            PlayerPrefs.SetString("UnlockMessage-Support", "done");
        }

        if (!PlayerPrefs.GetString("UnlockMessage-FightTogether").Contains("done") && GData.PlayerParams.IsCanFightTogether())
        {
            //玩家联合开启通知
            PopupWnd wnd = PopupWnd.Create(564,
                PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null);
            wnd.SetMessageData(566);
            PlayerPrefs.SetString("UnlockMessage-FightTogether", "done");
        }
    }

    #endregion

    /// <summary>
    /// Hides all eight slots, including the home and back buttons, and stops the mail bounce.
    /// </summary>
    public void OpenBattleWnd()
    {
        m_DisAbleObj[0].SetActive(false);
        m_DisAbleObj[1].SetActive(false);
        m_DisAbleObj[2].SetActive(false);
        m_DisAbleObj[3].SetActive(false);
        m_DisAbleObj[4].SetActive(false);
        m_DisAbleObj[5].SetActive(false);
        m_DisAbleObj[6].SetActive(false);
        m_DisAbleObj[7].SetActive(false);
        if (m_MailEffectShow == true)
            m_MailEffectShow = false;
    }

    /// <summary>
    /// Applies m_NextAction. BACK destroys the current window and resumes the top of m_WndStack, or
    /// returns home when nothing is stacked and slot 4 is up. LOAD_NEXT_WND stacks the current
    /// window and closes the main layout; LOAD_SELECT_WND stacks it and keeps the layout;
    /// LOAD_NEXT_MAIN_WND destroys the current and every stacked window. Example: HeroOnClick from
    /// home leaves SelectHeroWnd current with an empty stack; a LOAD_NEXT_WND detail then stacks
    /// it, and BACK destroys the detail and resumes it.
    /// </summary>
    public void NextStep()
    {
        switch (m_NextAction)
        {
            case Action.BACK:
                m_NextAction = Action.NONE;
                // Both conditions are needed: with no current window there is nothing to destroy,
                // and with an empty stack Pop would throw.
                if (m_WndStack.Count > 0 && m_NowWnd != null)
                {
                    Destroy(m_NowWnd.gameObject);
                    m_NowWnd = m_WndStack.Pop();
                    m_NowWnd.m_MainScreenControll = this;
                    m_NowWnd.Resume();
                }
                else if (m_DisAbleObj[4].activeInHierarchy)
                {
                    OpenMainScreen();
                }
                break;
            case Action.LOAD_NEXT_WND:
                m_NextAction = Action.NONE;
                if (m_NowWnd != null)
                    m_WndStack.Push(m_NowWnd);
                CloseMainScreen();
                if (m_NextWnd != null)
                {
                    m_NowWnd = m_NextWnd;
                    m_NowWnd.m_MainScreenControll = this;
                    m_NowWnd.SetActive(true);
                    m_NowWnd.Open();
                }
                m_NextWnd = null;
                break;
            case Action.LOAD_NEXT_MAIN_WND:
                m_NextAction = Action.NONE;
                // Nothing changes when m_NextWnd is null; the current window and stack stay in
                // place.
                if (m_NextWnd != null)
                {
                    if (m_NowWnd != null)
                        Destroy(m_NowWnd.gameObject);

                    while (m_WndStack.Count > 0)
                    {
                        var wnd = m_WndStack.Pop();
                        if (wnd != null && wnd.gameObject != null)
                            Destroy(wnd.gameObject);
                    }

                    // TownMain gets its own layout with every slot hidden except back (7), unlike
                    // CloseMainScreen, which also shows slots 4 and 6.
                    if (m_NextWnd is TownMain)
                    {
                        m_DisAbleObj[0].SetActive(false);
                        m_DisAbleObj[1].SetActive(false);
                        m_DisAbleObj[2].SetActive(false);
                        m_DisAbleObj[3].SetActive(false);
                        m_DisAbleObj[4].SetActive(false);
                        m_DisAbleObj[5].SetActive(false);
                        m_DisAbleObj[6].SetActive(false);
                        m_DisAbleObj[7].SetActive(true);
                    }
                    else
                    {
                        CloseMainScreen();
                    }

                    m_NowWnd = m_NextWnd;
                    m_NowWnd.m_MainScreenControll = this;
                    m_NowWnd.SetActive(true);
                    m_NowWnd.Open();
                }
                m_NextWnd = null;
                break;
            case Action.LOAD_SELECT_WND:
                m_NextAction = Action.NONE;
                if (m_NowWnd != null)
                    m_WndStack.Push(m_NowWnd);
                if (m_NextWnd != null)
                {
                    m_NowWnd = m_NextWnd;
                    m_NowWnd.m_MainScreenControll = this;
                    m_NowWnd.SetActive(true);
                    m_NowWnd.Open();
                }
                m_NextWnd = null;
                break;
            default:
                m_NextAction = Action.NONE;
                break;
        }
    }

    #region Check Login Reward

    /// <summary>
    /// Does nothing while m_lTutorFlag is below 5 or while the equipment-change tutorial step is
    /// pending. Otherwise it compares the date of the LOGIN_MONTH award record, read from ticks,
    /// with today's server date. A different date, including no record, which leaves
    /// DateTime.MinValue, sends C2M_MonthLogin and marks the day's first login unless a tutorial
    /// window is open; every other case runs MonthLoginControl.SendKeepLoginAward(false). Example:
    /// a record updated yesterday sends the request.
    /// </summary>
    public void CheckLogin()
    {
        long heroIndex = 5;
        if (GData.PlayerParams.m_lTutorFlag < heroIndex)
        {
            // 尚未到英雄出現前 不需進行下列動作
            return;
        }
 
        // 新手教學進行中，不出現每日簽到獎勵
        if ((GData.PlayerParams.m_lTutorFlag & (long)C2M_SendTutorFlag.TUTOR_FLAG.TEACH_DRAW_EQUIP) != 0 &&
            GData.PlayerParams.CheckTutorFlag(C2M_SendTutorFlag.TUTOR_FLAG.TEACH_CHANGE_EQUIP) != 0)
        {
            return;
        }

        DateTime dateTime = DateTime.MinValue;

        DB_AWARD_RECORD awardReward = GData.PlayerParams.GetNewAward((int)DB_AWARD_RECORD.AWARD_TYPE.LOGIN_MONTH);
        if (awardReward != null)
            dateTime = new DateTime(awardReward.UpdateTime).Date;

        if (dateTime != GData.ServerTime.Date && TutorialWnd.g_Instance == null)
        {
            // 不是同一天
            m_DailyFirstLogin = true;
            PostPacket(new C2M_MonthLogin());
        }
        else
        {
            MonthLoginControl.SendKeepLoginAward(false);
        }
    }

    /// <summary>
    /// A coroutine, so callers must start it with StartCoroutine. After the wait it loads the
    /// month-login UI under the main panel, links it back here and opens it with the record and
    /// false; nothing shows when loading returns null.
    /// </summary>
    public IEnumerator MonthLogin(DB_AWARD_RECORD dbAwardRecord) 
    {
        // 須檢查LoadingBoard，過場(?)畫面出現時不能出現
        yield return new WaitUntil(() => { return LoadingBoard.g_Instance == null;});

        var monthLoginControl = GData.dataLoadManager.LoadUI<MonthLoginControl>("THSGUIEx/MainScreen/MonthLogin", true);
        if (monthLoginControl != null)
        {
            monthLoginControl.transform.parent = GData.m_MainPanel.transform;
            monthLoginControl.m_MainScreenControl = this;

            monthLoginControl.Open(dbAwardRecord, false);
        }
    }

    /// <summary>
    /// Same pattern as MonthLogin for the continued-login panel, which receives the M2C_SaveAward
    /// data.
    /// </summary>
    public IEnumerator KeepLogin(M2C_SaveAward data) 
    {
        // 須檢查LoadingBoard，過場(?)畫面出現時不能出現
        yield return new WaitUntil(() => { return LoadingBoard.g_Instance == null; });

        var m_ContinueLogin = GData.dataLoadManager.LoadUI<ContinueLogin>("THSGUIEx/MainScreen/ContinueLogin", true);
        if (m_ContinueLogin != null)
        {
            m_ContinueLogin.transform.parent = GData.m_MainPanel.transform;
            m_ContinueLogin.m_MainScreenControl = this;

            m_ContinueLogin.Open(data);
        }
    }

    /// <summary>
    /// One use per daily first login: the flag is cleared before the activity lookup, so a missing
    /// RELEASE_DAILY_AP activity still uses it up. The message formats the activity's target into
    /// string 13011, and the popup's mask loses its click handler.
    /// </summary>
    public void ReleaseActivityDailyAPDisplay()
    {
        if (m_DailyFirstLogin == false) return;
        m_DailyFirstLogin = false;
        DB_ACTIVITY_DATA activityData = GData.PlayerParams.GetActivity((int)DB_ACTIVITY_DATA.RELEASE_DAILY_AP);
        if (activityData == null) return;

        string message = string.Format(_STRINGDATA_.GetString(13011), activityData.target);
        PopupWnd wnd = PopupWnd.Create(13010, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null);
        wnd.SetMessageData(message);
        UIEventListener.Get(wnd.m_Mask).onClick = null;
    }

    #endregion

    /// <summary>
    /// Three outcomes. With AP below the limit it compares paid plus free points with the resume
    /// price: at a price of 50, 30 + 10 points shows the shortage alert, while 60 points shows a
    /// confirm whose OK runs EnegyResume. At or above the limit a different alert shows and nothing
    /// is bought.
    /// </summary>
    public void BuyAP()
    {
        GData.PlayAudioClip("002");

        if (GData.PlayerParams.GetTotalAP() < GData.PlayerParams.GetEnergyLimit())
        {
            int price = _PRICEDATA_.GetEnergyResume();
            if (GData.PlayerParams.GetPoint() + GData.PlayerParams.GetFreePoint() < price)
            {
                PopupWnd wnd = PopupWnd.Create(3006, PopupWnd.MainType.Alert,
                                                     PopupWnd.MinorType.Message, null, null);
                wnd.SetMessageData(339);
            }
            else
            {
                PopupWnd wnd = PopupWnd.Create(3006, PopupWnd.MainType.Confirm,
                                                     PopupWnd.MinorType.Message, EnegyResume, null);
                wnd.SetMessageData(string.Format(_STRINGDATA_.GetString(509), price));
            }
        }
        else
        {
            PopupWnd wnd = PopupWnd.Create(3006, PopupWnd.MainType.Alert,
                                                 PopupWnd.MinorType.Message, null, null);
            wnd.SetMessageData(1093);
        }
    }

    public bool EnegyResume()
    {
        PostPacket(new C2M_EnergyResume());
        return true;
    }

    /// <summary>
    /// Full reset to the home view: closes hero detail content, destroys the current window, every
    /// stacked window and every BaseWnd, inactive ones included, whose parent is the main panel or
    /// this controller, then shows the player info panel and calls OpenMainScreen. Unity's Destroy
    /// takes effect at the end of the frame, so these objects still exist while OpenMainScreen
    /// runs.
    /// </summary>
    public void BackToMainScreen(GameObject obj)
    {
        if (HeroDetailWnd.g_Instance != null)
            HeroDetailWnd.g_Instance.CloseContent();

        if (m_NowWnd != null)
            Destroy(m_NowWnd.gameObject);

        while (m_WndStack.Count > 0)
        {
            var wnd = m_WndStack.Pop();
            if (wnd != null && wnd.gameObject != null)
                Destroy(wnd.gameObject);
        }

        List<BaseWnd> m_DeleteList = GData.m_MainPanel.gameObject.GetComponentsInChildren<BaseWnd>(true).Where(x => x.transform.parent == GData.m_MainPanel.transform || x.transform.parent == g_Instance.transform).ToList();
        foreach (BaseWnd wnd in m_DeleteList)
        {
            Destroy(wnd.gameObject);
        }

        if (!g_Instance.m_PlayInfoWnd.activeSelf) g_Instance.m_PlayInfoWnd.SetActive(true);

        OpenMainScreen();
    }

    /// <summary>
    /// Runs only the newest handler; older ones stay for later presses.
    /// </summary>
    public void OnBackEvent(GameObject obj)
    {
        if (m_BackEvent.Count > 0)
        {
            var evt = m_BackEvent.Pop();
            evt(obj);
        }
    }

    /// <summary>
    /// Destroys each listed singleton window that exists; TownMain is removed through its own
    /// DestroyObject.
    /// </summary>
    public void CloseAllWnd()
    {
        if (CreateCharacterWnd.g_Instance != null)
        {
            Destroy(CreateCharacterWnd.g_Instance.gameObject);
        }
        if (MainMapWnd.g_Instance != null)
        {
            Destroy(MainMapWnd.g_Instance.gameObject);
        }
        if (BattleMain._instance != null)
        {
            Destroy(BattleMain._instance.gameObject);
        }
        if (TownMain.g_Instance != null)
        {
            TownMain.g_Instance.DestroyObject();
        }
        if (Hostel.g_Instance != null)
        {
            Destroy(Hostel.g_Instance.gameObject);
        }
        if (TowerWnd.g_Instance != null)
        {
            Destroy(TowerWnd.g_Instance.gameObject);
        }
        if (PVPWnd.g_Instance != null)
        {
            Destroy(PVPWnd.g_Instance.gameObject);
        }
        if (ItemWnd.g_Instance != null)
        {
            Destroy(ItemWnd.g_Instance.gameObject);
        }
        if (FindItemStageWnd.g_Instance != null)
        {
            Destroy(FindItemStageWnd.g_Instance.gameObject);
        }
        if (LibraryWnd.g_Instance != null)
        {
            Destroy(LibraryWnd.g_Instance.gameObject);
        }
        if (MenuWnd.g_Instance != null)
        {
            Destroy(MenuWnd.g_Instance.gameObject);
        }
    }

    /// <summary>
    /// Creates a LoadingBoard with 4f before posting, so the request is sent behind a loading
    /// screen.
    /// </summary>
    public void SendCreateBattle(C2M_CreateBattle send)
    {
        LoadingBoard.Create(4f);
        PostPacket(send);
    }

    // MainScreenControll負責發送Protocol的接口，接手來自各外部link來的Protocol
    public void PostPacket(ProtocolBase prtcl, bool isShowLoading = true)
    {
        // isShowLoading defaults to true, so callers passing only the packet ask for the loading
        // display.
        if (OnPostPacketDelegate != null)
        {
            OnPostPacketDelegate(prtcl, isShowLoading);
        }
    }

    /// <summary>
    /// Marks one category as received; WaitLoading polls these flags.
    /// </summary>
    public void SetWaitProtocolHasArrived(WaitProtocol waitProtocol)
    {
        WaitProtocolHasArriveds[(byte)waitProtocol] = true;
    }

    /// <summary>
    /// Waits for the end of a frame, then checks every frame until all WaitProtocol flags are true.
    /// Only then does it activate the screen through OpenSelf, wait another frame end, remove
    /// NowLoading, and let LoadingBoard close unless CheckTutorialCloseLoading returns false.
    /// </summary>
    public IEnumerator WaitLoading()
    {
        yield return new WaitForEndOfFrame();
        while (WaitProtocolHasArriveds.Any(data=>!data))
        {
            // 判定是否同等級 有講好的Protocol已收到
            yield return null;
        }
        OpenSelf();

        yield return new WaitForEndOfFrame();

        // 消除Loading
        NowLoading.DestroyNowLoading();

        if (CheckTutorialCloseLoading())
            LoadingBoard.SetCanClose();

        yield break;
    }

    /// <summary>
    /// False only when a tutorial window exists, no DialogTutoria is open, and its TutorialXML is
    /// null or in group 1; a tutorial in group 3 returns true.
    /// </summary>
    private bool CheckTutorialCloseLoading()
    {
        return TutorialWnd.g_Instance == null || //不是教學
                DialogTutoria.g_Instance != null || //有DialogTutoria
                (TutorialWnd.g_Instance.TutorialXML != null && TutorialWnd.g_Instance.TutorialXML.uGroupID != 1); //不是一開始
    }

    /// <summary>
    /// Activates this object and starts the mail bounce, smoke and marquee coroutines, which loop
    /// without end. Effects are attached to the dialog test button when it is shown and to the
    /// adventure button.
    /// </summary>
    public void OpenSelf()
    {
        this.gameObject.SetActive(true);

        SetMailAwardIcon();
        StartCoroutine(MailAwardJump());
        StartCoroutine(MailEffectSmoke());
        StartCoroutine(ShowMarquee());
        if (m_DialogTestBtn.activeSelf == true)
            GData.CreateEffectObject("Data/par/Sys_effect/sys_btm_messege", m_DialogTestBtn.transform, 0.0f, new Vector3(0.0f, 0.0f, 1.0f));
        GData.CreateEffectObject("Data/par/Sys_effect/sys_main02", m_AdventureBtn.transform, 0.0f, new Vector3(0.0f, 0.0f, -5.0f));
        UpDateNewTeamHeroIDs();
    }

    /// <summary>
    /// Cycles without end. Each pass gathers government entries with bType 2 and shows each in
    /// turn: the label starts at local x 350 and moves one unit left in world space per physics
    /// step until its world x plus its width is 100 or less. The list is reread after each pass,
    /// and with no entries the bar is hidden and checked again next step.
    /// </summary>
    private IEnumerator ShowMarquee()
    {
        while (true)
        {
            List<DB_GOVERNMENT_DATA> marqueeDataList = GData.PlayerParams.m_GovernmentList.Values.ToList().FindAll(data => data.bType == 2);
            if (marqueeDataList.Any())
            {
                m_MarqueeObj.SetActive(true);
                foreach (DB_GOVERNMENT_DATA marqueeData in marqueeDataList)
                {
                    m_Marquee.text = marqueeData.content;
                    m_Marquee.transform.localPosition = new Vector3(350f, 0f, -10f);
                    while (m_Marquee.transform.position.x + m_Marquee.width > 100f)
                    {
                        m_Marquee.transform.position += new Vector3(-1f, 0f, 0f);
                        yield return new WaitForFixedUpdate();
                    }
                }
            }
            else
            {
                m_MarqueeObj.SetActive(false);
            }
            yield return new WaitForFixedUpdate();
        }
    }

    // 因為在資料上較不好做，所以強行判斷數值強行開啟
    private bool CheckSetPointActivity()
    {
        // Shows the set-point button exactly while a SET_POINT activity is active, and starts a
        // timer coroutine for the next one that has not begun. The return value lets
        // OnClickSetPointBtn recheck at click time.
        List<DB_ACTIVITY_DATA> activityDatas = GData.PlayerParams.m_Activities.FindAll(data => data.IsActive(GData.ServerTime) && data.type == (byte)DB_ACTIVITY_DATA.SET_POINT);
        m_SetPointBtn.SetActive(activityDatas.Count > 0);
        StartCoroutine(TimingOpenSetPointBtn());
        return activityDatas.Count > 0;
    }

    /// <summary>
    /// Waits until the earliest future SET_POINT start and rechecks, so the button appears on time
    /// without a reload. Example: a start 90 seconds away waits 90 seconds, then
    /// CheckSetPointActivity shows the button and starts the next timer.
    /// </summary>
    private IEnumerator TimingOpenSetPointBtn()
    {
        DB_ACTIVITY_DATA activityData = GData.PlayerParams.m_Activities.FindAll(data => data.type == (byte)DB_ACTIVITY_DATA.SET_POINT && data.date_start > GData.ServerTime).OrderBy(data => data.date_start).FirstOrDefault();
        if (activityData == null) yield break;

        TimeSpan timing = activityData.date_start - GData.ServerTime;
        yield return new WaitForSeconds((float)timing.TotalSeconds);
        CheckSetPointActivity();
    }

    /// <summary>
    /// The activity may have ended since the button appeared, so it is checked again; when inactive
    /// that check hides the button and an alert shows in place of the request.
    /// </summary>
    private void OnClickSetPointBtn(GameObject obj)
    {
        if (CheckSetPointActivity() == false)
        {
            var popWnd = PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null);
            popWnd.SetMessageData(9010);
            return;
        }
        var req = new C2M_GetSetPointActivity();
        g_Instance.PostPacket(req);
    }

    #region Gear Rotate

    /// <summary>
    /// The device back key arrives in Unity as Escape, so it routes through TouchBack. The stat
    /// labels refresh on the one-second timer, and the gear rotations run every frame.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            TouchBack();
        }

        if (m_fUpdateUITime < Time.time)
        {
            LoadSelfData();
        }

        GearRotate();
        EndComerQuestGearRotate();
    }

    /// <summary>
    /// The confirm's OK runs IsQuit and its cancel runs IsCancle, which allows another prompt
    /// later.
    /// </summary>
    public void AppQuit()
    {
        if (m_IsShowTip) return;
        m_IsShowTip = true;

        PopupWnd wnd = PopupWnd.Create(1011,
                                              PopupWnd.MainType.Confirm,
                                              PopupWnd.MinorType.Message,
                                              IsQuit,
                                              IsCancle,
                                              null);
        wnd.SetMessageData(1023);
    }

    private bool IsQuit()
    {
        Application.Quit();
        return true;
    }

    private bool IsCancle()
    {
        m_IsShowTip = false;
        return true;
    }

    //點擊手機上返回鍵的操作
    private void TouchBack()
    {
        // 教學中防呆
        if (MakeHeroWnd.g_Instance != null || BattleMain._instance != null || TutorialWnd.g_Instance != null || MakeItemWnd.g_Instance != null || LoadingBoard.g_Instance != null || NowLoading.g_Instance != null)
        {
            // The back key is ignored entirely while any of these windows or loaders exist.
            return;
        }

        // Records whether an overlay took the press; only when none did does the key act on normal
        // windows or offer to quit.
        bool isClosed = false;

        // 查看所有是否有打開的Box
        // popup - 彈跳視窗類型，有ok按鈕的那種，一定要在最上層
        PopupWnd popupWnd = PopupWnd.g_Instance;
        // dialog - 有三個按鈕的，所以優先度要調第二高
        DialogWnd dialogWnd = DialogWnd.g_Instance;
        // 獎勵視窗
        AwardInformation awardInformation = AwardInformation.g_Instance;
        // IAP道具資訊視窗
        CommodityInfoWnd commodityInfoWnd = CommodityInfoWnd.g_Instance;
        // 退出和地圖搜尋
        ExploreWnd exploreWnd = ExploreWnd.g_Instance;
        // 礦石戰
        MineralWarWnd mineralWarWnd = MineralWarWnd.g_Instance;
        // 信箱
        MailWnd mailWnd = MailWnd.g_Instance;

        // The assignments inside the conditions set isClosed. One overlay closes per press, in
        // this order: popup, dialog, award info, commodity info, then explore, mineral war and
        // mail. An open ExploreWnd or MineralWarWnd ends the chain even when none of its
        // sub-panels is open, leaving isClosed false and the mail window unchecked. Example: a
        // popup over the mail window takes two presses.
        if (isClosed = popupWnd != null)
            popupWnd.Close();
        else if (isClosed = dialogWnd != null)
            dialogWnd.Close();
        else if (isClosed = awardInformation != null)
            awardInformation.OnClear(null);
        else if (isClosed = commodityInfoWnd != null)
            commodityInfoWnd.OnClickCancelButton();
        else if (exploreWnd != null)
        {
            // 如果在地圖搜尋頁面，則回到視野選擇頁面
            if (isClosed = exploreWnd.m_Choice.activeSelf)
                exploreWnd.ReturnChoice(null);
        }
        else if (mineralWarWnd != null)
        {
            if (isClosed = mineralWarWnd.m_SelectRival.activeSelf)
            {
                // 如果是玩家的資訊視窗，關掉
                if (mineralWarWnd.m_RivalInfoWnd.activeSelf)
                {
                    mineralWarWnd.ClearRivalInfoWnd(null);
                }
                // 關掉礦石戰
                else
                {
                    mineralWarWnd.ClearSelectRival(null);
                }
            }
            // 挖礦，直接退回礦礦場
            else if (isClosed = mineralWarWnd.m_Mining.gameObject.activeSelf)
                mineralWarWnd.m_Mining.ClearMiningWnd(null);
            // Camp Reward
            else if (isClosed = mineralWarWnd.m_CampReward.gameObject.activeSelf)
                mineralWarWnd.m_CampReward.OnClickClose(null);
        }
        else if (isClosed = mailWnd != null)
            mailWnd.Close(null);

        // popup
        if (isClosed) { return; }

        // 上面沒有執行關閉 popup 或 dialog 就執行關閉一般視窗
        if (m_DisAbleObj[7].activeSelf)
        {
            // With the back slot shown the press acts like clicking back, popping the top
            // m_BackEvent handler.
            OnBackEvent(m_DisAbleObj[7]);
        }
        else
        {
            HelpWnd helpWnd = HelpWnd.g_Instance;
            GovenmentWnd governmentWnd = GovenmentWnd.g_Instance;
            StageDetail stageDetail = StageDetail.g_Instance;
            MyDataDetail myDataDetail = MyDataDetail.g_Instance;
            SettingWnd settingWnd = SettingWnd.g_Instance;
            MonthLoginControl monthLoginControl = MonthLoginControl.g_Instance;
            ContinueLogin continueLogin = ContinueLogin.g_Instance;
            QuestWnd questWnd = QuestWnd.g_Instance;
            SelectHeroWnd selectHeroWnd = SelectHeroWnd.g_Instance;
            SelectEquipWnd selectEquipWnd = SelectEquipWnd.g_Instance;
            SelectCocWnd selectCocWnd = SelectCocWnd.g_Instance;

            // With the back slot hidden, the first open window in this list is closed; when none
            // is open the quit confirmation appears.
            if (helpWnd != null)
                helpWnd.Close();
            else if (governmentWnd != null)
                governmentWnd.OnBannerLargeBackBtn(null);
            else if (stageDetail != null)
                stageDetail.Close(null);
            else if (myDataDetail != null)
                myDataDetail.Close(null);
            else if (settingWnd != null)
            {
                if (settingWnd.m_ContinueCodeWnd.activeSelf == true)
                    settingWnd.OnContinueCodeWndBackBtn(null);
                else
                    Destroy(settingWnd.gameObject);
            }
            else if (monthLoginControl != null)
                monthLoginControl.Close(null);
            else if (continueLogin != null)
                continueLogin.Close(null);
            else if (questWnd != null)
                questWnd.Close(null);
            else if (selectHeroWnd != null)
                selectHeroWnd.onClose(null);
            else if (selectEquipWnd != null)
                selectEquipWnd.onClose(null);
            else if (m_NewComerOpen == true)
                OnClickOpenNewComerDetail();
            else if (selectCocWnd != null)
                selectCocWnd.onClose(null);
            else
                AppQuit();
        }
    }

    /// <summary>
    /// Rotations are per frame, so the gears turn faster at higher frame rates; at 60 frames per
    /// second the first gear turns 12 degrees a second.
    /// </summary>
    private void GearRotate()
    {
        m_GearUnder1.transform.Rotate(new Vector3(0, 0, 0.2f));
        m_GearUnder2.transform.Rotate(new Vector3(0, 0, -0.2f));
        m_GearUnder3.transform.Rotate(new Vector3(0, 0, 0.15f));
    }

    /// <summary>
    /// frequency counts frames for the sticker swing, and with the &gt; 20 test direction flips
    /// every 22 frames; DeltaX holds the horizontal drag total between press and release.
    /// </summary>
    private int frequency = 0;
    private bool direction = true;
    private float DeltaX;
    /// <summary>
    /// Runs only while the newcomer finish animation plays. The stickers rock by reversing every 22
    /// frames, sticker 0 moving 0.15 degrees a frame for about 3.3 degrees per swing, while the
    /// three gears spin one way.
    /// </summary>
    private void EndComerQuestGearRotate()
    {
        if (!m_PlayComerGearFlag) return;
        if (frequency > 20)
        {
            frequency = 0;
            direction = !direction;
        }
        else
            frequency++;
        float stickerRotate0 = direction ? 0.15f : -0.15f;
        m_LabelSticker[0].transform.Rotate(new Vector3(0, 0, stickerRotate0));
        float stickerRotate1 = direction ? -0.2f : 0.2f;
        m_LabelSticker[1].transform.Rotate(new Vector3(0, 0, stickerRotate1));
        m_EndComerQuestGear[0].transform.Rotate(new Vector3(0, 0, 0.15f));
        m_EndComerQuestGear[1].transform.Rotate(new Vector3(0, 0, 0.25f));
        m_EndComerQuestGear[2].transform.Rotate(new Vector3(0, 0, 0.1f));
    }

    #endregion

    #region Backtracking

    //----------------------------------------
    //--Outer Origin
    public void OpenHorizontalWnd(int index, int total, BaseWnd baseWnd, Func<int, int, BaseWnd> func)
    {
        // Side pages from an earlier pager are destroyed; the middle page is left for the caller's
        // baseWnd. When func is null nothing else changes and no pager opens.
        OnHorizontalPageBtnClose();

        if (m_LeftWnd != null) { Destroy(m_LeftWnd.gameObject); }
        if (m_RightWnd != null) { Destroy(m_RightWnd.gameObject); }

        if (func == null) return;

        m_WndIndex = index;
        // m_TotalIndex must be set before SetHorizontalWnd, which reads it to decide whether pages
        // get a drag collider. Example: index 0 with a total of 3 gives m_TotalIndex 2, no left
        // page, and a right page built for index 1.
        m_TotalIndex = total - 1;
        GetNewBaseWnd = func;

        m_bHorizontal = true;

        if (index > 0)
        {
            SetHorizontalWnd(GetNewBaseWnd(index - 1, 0), -1280f);
            m_LeftHorizontalBtn.SetActive(true);
        }

        SetHorizontalWnd(baseWnd);
        m_NowWnd = m_MiddleWnd;

        // Replaces the top back handler with the middle page's; Stack.Pop throws
        // InvalidOperationException when m_BackEvent is empty, so the caller must have pushed one.
        m_BackEvent.Pop();
        m_BackEvent.Push(HorizontalBack[1]);

        if (index < m_TotalIndex)
        {
            SetHorizontalWnd(GetNewBaseWnd(index + 1, 2), 1280f);
            m_RightHorizontalBtn.SetActive(true);
        }

        // The arrows are crossed: the left arrow runs RightMobllo, which slides pages right to
        // show the previous one, and the right arrow runs LeftMobllo to show the next.
        UIEventListener.Get(m_LeftHorizontalBtn).onClick = RightMobllo;
        UIEventListener.Get(m_RightHorizontalBtn).onClick = LeftMobllo;
    }

    /// <summary>
    /// With more than one page it adds a full-screen 1280 by 720 collider at z -2 plus the drag and
    /// press handlers; removing each handler before adding it keeps a reused page from getting it
    /// twice. posX must be exactly 0, -1280 or 1280 to fill a slot; other values only reparent the
    /// window.
    /// </summary>
    private void SetHorizontalWnd(BaseWnd wnd, float posX = 0f)
    {
        wnd.transform.parent = this.transform;

        if (m_TotalIndex > 0)
        {
            BoxCollider boxCollider = wnd.gameObject.GetOrAddComponent<BoxCollider>();
            boxCollider.center = new Vector3(0f, 0f, -2);
            boxCollider.size = new Vector3(1280, 720, 1);

            UIEventListener.Get(wnd.gameObject).onDrag -= OnDragBaseWnd;
            UIEventListener.Get(wnd.gameObject).onDrag += OnDragBaseWnd;
            UIEventListener.Get(wnd.gameObject).onPress -= OnPressBaseWnd;
            UIEventListener.Get(wnd.gameObject).onPress += OnPressBaseWnd;
        }

        if (posX == 0f)
        {
            m_MiddleWnd = wnd;
            Vector3 trans = m_MiddleWnd.transform.localPosition;
            m_MiddleWnd.transform.localPosition = new Vector3(0f, trans.y, trans.z);
        }
        else if (posX == -1280f)
        {
            m_LeftWnd = wnd;
            Vector3 trans = m_LeftWnd.transform.localPosition;
            m_LeftWnd.transform.localPosition = new Vector3(posX, trans.y, trans.z);
        }
        else if (posX == 1280f)
        {
            m_RightWnd = wnd;
            Vector3 trans = m_RightWnd.transform.localPosition;
            m_RightWnd.transform.localPosition = new Vector3(posX, trans.y, trans.z);
        }

        if (g_Instance != null)
            m_DisAbleObj[7].SetActive(true);
    }

    /// <summary>
    /// Drags do not move pages themselves: horizontal deltas over 10 that outweigh the vertical
    /// part add to DeltaX, which OnPressBaseWnd reads on release. They count as zero during a
    /// slide, past the first or last page, or when the middle page sits beyond ±1000. Vertical
    /// drags over 20 scroll a HeroDetailWnd middle page. Example: drags of -12 and -15 give DeltaX
    /// -27, which slides to the next page.
    /// </summary>
    public void OnDragBaseWnd(GameObject obj, Vector2 delta)
    {
        if (m_MiddleWnd == null) return;

        if ((delta.x > 10f || delta.x < -10f) && Math.Abs(delta.x) > Math.Abs(delta.y))
        {
            // 橫向滑動

            Vector3 val = new Vector3(delta.x, 0, 0);

            if (m_bHorMobllo)
                val = Vector3.zero;

            if (m_WndIndex == 0 && delta.x > 0)
                val = Vector3.zero;

            if (m_WndIndex == m_TotalIndex && delta.x < 0)
                val = Vector3.zero;

            if (m_MiddleWnd.transform.localPosition.x < -1000 || m_MiddleWnd.transform.localPosition.x > 1000)
                val = Vector3.zero;

            DeltaX += val.x;
        }
        else if (delta.y > 20f || delta.y < -20f)
        {
            // 直向滑動
            HeroDetailWnd wnd = m_MiddleWnd.GetComponent<HeroDetailWnd>();
            if (wnd != null)
                wnd.DetailDragEvent(delta.y);
        }
    }

    /// <summary>
    /// On release with no slide running, DeltaX of -20 or less shows the next page and 20 or more
    /// the previous; DeltaX is then reset, so small drags do nothing.
    /// </summary>
    public void OnPressBaseWnd(GameObject obj, bool flag)
    {
        if (m_MiddleWnd == null) return;

        if (!flag && !m_bHorMobllo)
        {
            if (DeltaX <= -20)
                LeftMobllo(null);

            if (DeltaX >= 20)
                RightMobllo(null);

            DeltaX = 0.0f;
        }
    }

    //--The button of left
    private void LeftMobllo(GameObject obj)
    {
        // Slides to the next page. The middle page moves to -1280 with flag 1, so its coroutine
        // calls MakeNewLeftDetail on arrival; the left page moves out to -2560, or to -1280 at
        // index 0, and the right page moves to the center, playing its hero voice when it is a
        // HeroDetailWnd. The right arrow hides early when the new index will be the last.
        if (m_bHorMobllo) return;
        m_bHorMobllo = true;

        // 如果右移會是最後一個，創建一個新的右邊頁面
        if (m_WndIndex + 1 >= m_TotalIndex)
            m_RightHorizontalBtn.SetActive(false);

        if (m_MiddleWnd != null)
        {
            HeroDetailWnd wnd = m_MiddleWnd.GetComponent<HeroDetailWnd>();
            if (wnd != null)
                wnd.CloseContent();

            Vector3 pos = m_MiddleWnd.transform.localPosition;
            StartCoroutine(MoblloHorizontalWnd(m_MiddleWnd.gameObject, 
                    new Vector3(-1280f, pos.y, pos.z), 1));
        }

        if (m_LeftWnd != null)
        {
            Vector3 pos = m_LeftWnd.transform.localPosition;
            float px = m_WndIndex == 0 ? -1280f : -2560f;
            StartCoroutine(MoblloHorizontalWnd(m_LeftWnd.gameObject, 
                    new Vector3(px, pos.y, pos.z), -1));
        }

        if (m_RightWnd != null)
        {
            HeroDetailWnd wnd = m_RightWnd.GetComponent<HeroDetailWnd>();
            if (wnd != null)
                wnd.PlayHeroInstroVoice();

            Vector3 pos = m_RightWnd.transform.localPosition;
            StartCoroutine(MoblloHorizontalWnd(m_RightWnd.gameObject, 
                    new Vector3(0f, pos.y, pos.z), -1));
        }
    }

    /// <summary>
    /// Finishes a left slide: pops the old middle handler, destroys the outgoing left page unless
    /// at index 0, shifts pages and HorizontalBack entries one slot left, pushes the new middle
    /// handler and adds one to m_WndIndex. A new right page is built only below the last index.
    /// Example: with m_TotalIndex 2, index 0 becomes 1 and builds page 2; the next slide reaches 2
    /// and hides the right arrow.
    /// </summary>
    private void MakeNewLeftDetail()
    {
        m_BackEvent.Pop();

        if (m_LeftWnd != null)
        {
            if (m_WndIndex != 0) { Destroy(m_LeftWnd.gameObject); }
        }

        m_LeftWnd = m_MiddleWnd;
        m_MiddleWnd = m_RightWnd;
        m_RightWnd = null;

        HorizontalBack[0] = HorizontalBack[1];
        HorizontalBack[1] = HorizontalBack[2];

        m_BackEvent.Push(HorizontalBack[1]);

        m_NowWnd = m_MiddleWnd;
        m_WndIndex++;

        m_LeftHorizontalBtn.SetActive(true);
        if (m_WndIndex < m_TotalIndex)
        {
            SetHorizontalWnd(GetNewBaseWnd(m_WndIndex + 1, 2), 1280);
            m_RightHorizontalBtn.SetActive(true);
        }
        else
        {
            m_RightHorizontalBtn.SetActive(false);
        }

        m_bHorMobllo = false;
    }

    //--The button of right
    private void RightMobllo(GameObject obj)
    {
        // Mirror of LeftMobllo for the previous page: the middle moves to 1280 with flag 2, the
        // left page to the center, the right page out to 2560, or 1280 at the last index, and the
        // left arrow hides when the new index will be 0.
        if (m_bHorMobllo) return;
        m_bHorMobllo = true;

        // 如果左移index 就到頭了，左邊按鈕就不應繼續顯示
        if (m_WndIndex - 1 <= 0)
            m_LeftHorizontalBtn.SetActive(false);

        if (m_MiddleWnd != null)
        {
            HeroDetailWnd wnd = m_MiddleWnd.GetComponent<HeroDetailWnd>();
            if (wnd != null)
                wnd.CloseContent();

            Vector3 pos = m_MiddleWnd.transform.localPosition;
            StartCoroutine(MoblloHorizontalWnd(m_MiddleWnd.gameObject, 
                    new Vector3(1280f, pos.y, pos.z), 2));
        }

        if (m_LeftWnd != null)
        {
            HeroDetailWnd wnd = m_LeftWnd.GetComponent<HeroDetailWnd>();
            if (wnd != null)
                wnd.PlayHeroInstroVoice();

            Vector3 pos = m_LeftWnd.transform.localPosition;
            StartCoroutine(MoblloHorizontalWnd(m_LeftWnd.gameObject, 
                    new Vector3(0f, pos.y, pos.z), -1));
        }

        if (m_RightWnd != null)
        {
            Vector3 pos = m_RightWnd.transform.localPosition;
            float px = m_WndIndex == m_TotalIndex ? 1280f : 2560f;
            StartCoroutine(MoblloHorizontalWnd(m_RightWnd.gameObject, 
                    new Vector3(px, pos.y, pos.z), -1));
        }
    }

    /// <summary>
    /// Mirror of MakeNewLeftDetail: the outgoing right page is destroyed unless at the last index,
    /// pages and handlers shift right, m_WndIndex drops by one, and a new left page is built while
    /// the index stays above 0.
    /// </summary>
    private void MakeNewRightDetail()
    {
        m_BackEvent.Pop();

        if (m_RightWnd != null)
        {
            if (m_WndIndex != m_TotalIndex) { Destroy(m_RightWnd.gameObject); }
        }

        m_RightWnd = m_MiddleWnd;
        m_MiddleWnd = m_LeftWnd;
        m_LeftWnd = null;

        HorizontalBack[2] = HorizontalBack[1];
        HorizontalBack[1] = HorizontalBack[0];

        m_BackEvent.Push(HorizontalBack[1]);

        m_NowWnd = m_MiddleWnd;
        m_WndIndex--;

        m_RightHorizontalBtn.SetActive(true);
        if (m_WndIndex > 0)
        {
            SetHorizontalWnd(GetNewBaseWnd(m_WndIndex - 1, 0), -1280f);
            m_LeftHorizontalBtn.SetActive(true);
        }
        else
        {
            m_LeftHorizontalBtn.SetActive(false);
        }

        m_bHorMobllo = false;
    }

    //--Move
    private IEnumerator MoblloHorizontalWnd(GameObject wnd, Vector3 targetPos, int flag = -1)
    {
        // Linear slide: the fraction is elapsed time times m_MoblloWndSpeed over the distance, so
        // 1280 units at 750 take about 1.71 seconds, and Vector3.Lerp clamps the fraction at 1 on
        // the last step. Flag 1 or 2 then runs the matching shift; -1 only moves.
        float startTime = Time.time;
        Vector3 pos = wnd.transform.localPosition;
        float length = Vector3.Distance(pos, targetPos);
        var frac = 0.0f;

        while (frac < 1.0f)
        {
            float dist = (Time.time - startTime) * m_MoblloWndSpeed;
            frac = dist / length;

            wnd.transform.localPosition = Vector3.Lerp(pos, targetPos, frac);
            yield return null;
        }

        if (flag == 1)
            MakeNewLeftDetail();
        if (flag == 2)
            MakeNewRightDetail();

        yield break;
    }

    //--Other
    public void OnHorizontalBackBtn()
    {
        // Destroys all three pages, hides the arrows and leaves pager mode; OpenMainScreen calls
        // this on every return home.
        if (m_LeftWnd != null) Destroy(m_LeftWnd.gameObject);
        if (m_MiddleWnd != null) Destroy(m_MiddleWnd.gameObject);
        if (m_RightWnd != null) Destroy(m_RightWnd.gameObject);
        OnHorizontalPageBtnClose();
        m_bHorizontal = false;
    }

    public void OnHorizontalPageBtnClose()
    {
        m_LeftHorizontalBtn.SetActive(false);
        m_RightHorizontalBtn.SetActive(false);
    }

    #endregion

    #region NewComer

    /// <summary>
    /// Once the newcomer quests are flagged as finished, a click plays the finish animation;
    /// otherwise it toggles the detail panel, showing the still sprite while it is open and the
    /// animated one while closed.
    /// </summary>
    public void OnClickOpenNewComerDetail()
    {
        if (GData.IsComerQuestEnd)
        {
            PlayerEndComerQuestAnimation();
            return;
        }
        m_NewComerOpen = !m_NewComerOpen;
        m_NewComerDetail.SetActive(m_NewComerOpen);
        m_NewComerSDStay.SetActive(m_NewComerOpen);
        m_NewComerSD.SetActive(!m_NewComerOpen);
    }

    /// <summary>
    /// Collects, in table order, the ids of every award row whose FinType is one of the newcomer
    /// types; UpdateNewComerQuest and SetNewComerSchedule rely on that order.
    /// </summary>
    private void GetComerQuestAllID()
    {
        m_ComerQuestAllIDs = _AWARDDATA_.GetDataList().Where(r => r.FinType == _AWARDDATA_.AwardFinType.NEWCOMER_MAIN_OVER ||
                                                                    r.FinType == _AWARDDATA_.AwardFinType.NEWCOMER_ACTIVITY_OVER||
                                                                    r.FinType == _AWARDDATA_.AwardFinType.NEWCOMER_FAVORITE_OVER||
                                                                    r.FinType == _AWARDDATA_.AwardFinType.NEWCOMER_STAGE||
                                                                    r.FinType == _AWARDDATA_.AwardFinType.NEWCOMER_DRAW||
                                                                    r.FinType == _AWARDDATA_.AwardFinType.NEWCOMER_EDITPARTY||
                                                                    r.FinType == _AWARDDATA_.AwardFinType.NEWCOMER_EQUIPMERGE ||
                                                                    r.FinType == _AWARDDATA_.AwardFinType.NEWCOMER_EQUIPCHANGE||
                                                                    r.FinType == _AWARDDATA_.AwardFinType.NEWCOMER_ANY_OVER ||
                                                                    r.FinType == _AWARDDATA_.AwardFinType.NEWCOMER_AWARD_GET||
                                                                    r.FinType == _AWARDDATA_.AwardFinType.NEWCOMER_HEROEXCEED||
                                                                    r.FinType == _AWARDDATA_.AwardFinType.NEWCOMER_HERORANKUP||
                                                                    r.FinType == _AWARDDATA_.AwardFinType.NEWCOMER_EQUIPRANKUP ||
                                                                    r.FinType == _AWARDDATA_.AwardFinType.NEWCOMER_HEROLEVEL).Select(i => i.id).ToList();
    }

    /// <summary>
    /// True once the player's record for the last id in m_ComerQuestAllIDs has a finish time other
    /// than DateTime.MinValue, and each true result also reports that award through
    /// AppsFlyerManager when it is ready. LINQ Last throws on an empty list, so GetComerQuestAllID
    /// must have filled it first.
    /// </summary>
    private bool ChickComerQuestEnd()
    {
        // 因為最後一個新手成就任務蜜菈還在，所以先這樣擋住
        DB_AWARD_DATA lastTaskAward;
        if (GData.PlayerParams.m_Awards.TryGetValue(m_ComerQuestAllIDs.Last(), out lastTaskAward) && lastTaskAward.lFinishTime != DateTime.MinValue)
        {
            var awardData = _AWARDDATA_.GetData(lastTaskAward.uAwardID);

            if (AppsFlyerManager.g_Ready && awardData != null)
            {
                AppsFlyerManager.g_Instance.TrackAchievementEvent(awardData);
            }

            return true;
        }
        return false;
    }

    // 結束新手任務的動畫
    public bool PlayerEndComerQuestAnimation()
    {
        // Always returns true. It does nothing unless the last quest is done or
        // GData.IsComerQuestEnd is set, and it restarts the animation when one is already running.
        if (!ChickComerQuestEnd() && !GData.IsComerQuestEnd) return true;
        if (m_ComerQuestAnim != null)
            StopCoroutine(m_ComerQuestAnim);
        m_ComerQuestAnim = StartCoroutine(EndComerQuestAnimation());
        UIEventListener.Get(m_EndComerQuest).onClick = OnClickCloseComerQuestAnimation;
        return true;
    }

    /// <summary>
    /// Moves the character 320 units forward in z, shows the finish panel and starts the gears,
    /// glides the character to (534, 0, -320) over 4 seconds, switches it to the finish frames,
    /// then spawns one of four fireworks at a random x within ±500 every 0.2 to 0.3 seconds until
    /// stopped.
    /// </summary>
    private IEnumerator EndComerQuestAnimation()
    {
        List<string> strPatch = new List<string>();
        strPatch.Add("Data/par/Sys_effect/Equip/Fireworks01");
        strPatch.Add("Data/par/Sys_effect/Equip/Fireworks02");
        strPatch.Add("Data/par/Sys_effect/Equip/Fireworks03");
        strPatch.Add("Data/par/Sys_effect/Equip/Fireworks04");
        
        m_NewComerSD.transform.localPosition += new Vector3(0,0,-320);
        m_EndComerQuest.SetActive(true);
        m_PlayComerGearFlag = true;
        TweenPosition.Begin(m_NewComerSD.gameObject, 4f, new Vector3(534f, 0f, -320f));
        yield return new WaitForSeconds(4);
        m_NewComerSD.namePrefix = "newcomer_finish_";
        yield return new WaitForSeconds(0.3f);
        while (true)
        {
            GData.CreateEffectObject(strPatch[Utility.GetRandomInt(strPatch.Count)], m_FireworkTrans, 2.5f, new Vector3(Utility.GetRandomFloat(-500f, 500f), 0, 0));
            yield return new WaitForSeconds(Utility.GetRandomFloat(0.2f, 0.3f));
            m_CloseComerAnimFlag = true;
        }
    }

    /// <summary>
    /// Ignores clicks until m_CloseComerAnimFlag is set, then stops the gears and fireworks, hides
    /// the newcomer panel and shows a closing message.
    /// </summary>
    private void OnClickCloseComerQuestAnimation(GameObject obj)
    {
        if (!m_CloseComerAnimFlag) return;
        m_PlayComerGearFlag = false;
        if (m_ComerQuestAnim != null)
            StopCoroutine(m_ComerQuestAnim);
        m_NewComerOpen = false;
        m_NewComer.SetActive(false);
        PopupWnd wnd = PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null);
        wnd.SetMessageData(5709);
    }

    /// <summary>
    /// Shows the newest newcomer quest, the last matching entry in m_GetAwards, and hides the panel
    /// when the final quest is done or none is listed. Progress comes from IsGetAward through
    /// nowValue: 0 hides the bar and the get button only explains; partial progress shows the bar;
    /// reaching Finval switches to the finish frames and makes the get button send C2M_SaveAward.
    /// The help button then either reports the reward as ready or offers the guide.
    /// </summary>
    public void UpdateNewComerQuest()
    {
        GetComerQuestAllID();
        if (ChickComerQuestEnd())
        {
            m_NewComerOpen = false;
            m_NewComer.SetActive(false);
            return;
        }
        m_NowAward = GData.PlayerParams.m_GetAwards
            .FindLast(r => (r.FinType == _AWARDDATA_.AwardFinType.NEWCOMER_MAIN_OVER||
                            r.FinType == _AWARDDATA_.AwardFinType.NEWCOMER_ACTIVITY_OVER||
                            r.FinType == _AWARDDATA_.AwardFinType.NEWCOMER_FAVORITE_OVER||
                            r.FinType == _AWARDDATA_.AwardFinType.NEWCOMER_STAGE||
                            r.FinType == _AWARDDATA_.AwardFinType.NEWCOMER_DRAW||
                            r.FinType == _AWARDDATA_.AwardFinType.NEWCOMER_EDITPARTY||
                            r.FinType == _AWARDDATA_.AwardFinType.NEWCOMER_EQUIPMERGE || 
                            r.FinType == _AWARDDATA_.AwardFinType.NEWCOMER_EQUIPCHANGE||
                            r.FinType == _AWARDDATA_.AwardFinType.NEWCOMER_ANY_OVER || 
                            r.FinType == _AWARDDATA_.AwardFinType.NEWCOMER_AWARD_GET||
                            r.FinType == _AWARDDATA_.AwardFinType.NEWCOMER_HEROEXCEED || 
                            r.FinType == _AWARDDATA_.AwardFinType.NEWCOMER_HERORANKUP || 
                            r.FinType == _AWARDDATA_.AwardFinType.NEWCOMER_EQUIPRANKUP ||
                            r.FinType == _AWARDDATA_.AwardFinType.NEWCOMER_HEROLEVEL));
        if (m_NowAward == null)
        {
            m_NewComerOpen = false;
            m_NewComer.SetActive(false);
            return;
        }
        m_NewComerTitle.text = m_NowAward.Name;
        int nowValue = 0;
        bool complete = GData.PlayerParams.IsGetAward(m_NowAward.id, false, ref nowValue);
        // The shown count is capped at Finval, so 7 of 5 reads 5/5.
        m_NewComerNum.text = _STRINGDATA_.GetString(4804) + " " + Math.Min(m_NowAward.Finval, nowValue) + "/" + m_NowAward.Finval;
        if (nowValue == 0)
        {
            m_NewComerBar.SetActive(false);
            m_NewComerSD.namePrefix = "newcomer_normal_";
            m_NewComerSD.GetComponent<UISprite>().spriteName = "newcomer_normal_01";
            UIEventListener.Get(m_NewComerGetBtn).onClick = OnNoneComerQuest;
        }
        else
        {
            m_NewComerBar.SetActive(true);
            if (nowValue >= m_NowAward.Finval)
            {
                nowValue = m_NowAward.Finval;
                m_NewComerSD.namePrefix = "newcomer_finish_";
                m_NewComerSD.GetComponent<UISprite>().spriteName = "newcomer_finish_01";
                // The handler reads m_NowAward when clicked, not when it was bound.
                UIEventListener.Get(m_NewComerGetBtn).onClick = (x) =>
                {
                    C2M_SaveAward req = new C2M_SaveAward();
                    req.uAwardID = m_NowAward.id;
                    req.cType = 0;
                    PostPacket(req);
                };
            }
            else
            {
                m_NewComerSD.namePrefix = "newcomer_normal_";
                m_NewComerSD.GetComponent<UISprite>().spriteName = "newcomer_normal_01";
                UIEventListener.Get(m_NewComerGetBtn).onClick = OnNoneComerQuest;
            }
            // The bar scales to 315 units: 3 of 5 gives 189, and a width of 0 hides the bar.
            float PluseWidth = (float)nowValue / (float)m_NowAward.Finval * 315f;
            m_NewComerBar.width = (int)PluseWidth;
            m_NewComerBar.SetActive(PluseWidth > 0);
        }
        SetNewComerSchedule();
        ShowNewComerAward();
        if (complete)
        {
            UIEventListener.Get(m_NewComerHelp).onClick = OnCanGetComerQuestAward;
        }
        else
        {
            UIEventListener.Get(m_NewComerHelp).onClick = ShowNewComerDataTip;
        }
    }

    /// <summary>
    /// The mission number is the award's position in m_ComerQuestAllIDs plus one; an id missing
    /// from the list gives IndexOf -1 and reads "Mission 0".
    /// </summary>
    private void SetNewComerSchedule()
    {
        if (m_ComerQuestAllIDs.Count == 0) return;
        int i = m_ComerQuestAllIDs.IndexOf(m_NowAward.id);
        m_NewComerSchedule.text = "Mission " + (i + 1);
    }

    /// <summary>
    /// Shows only the first reward: an item when the award lists any, else an equipment piece. For
    /// currency items the count is multiplied by uParam1[0], so 2 times 100 shows 200; the preview
    /// sits at half scale and a tap opens its detail popup.
    /// </summary>
    private void ShowNewComerAward()
    {
        m_NewComerGetAwardUnitTransform.DestroyChildrenObjects();
        if (m_NowAward.Item.Length != 0)
        {
            _ITEMDATA_ item = _ITEMDATA_.GetData(m_NowAward.Item[0]);
            if (item != null)
            {
                uint num = m_NowAward.ItemNum[0];
                if (item.IsCurrencyType())
                {
                    num *= item.uParam1[0];
                }
                DB_ITEM_DATA dbItemData = new DB_ITEM_DATA();
                dbItemData.ItemID = item.id;
                dbItemData.Num = (int)num;
                ItemUnit unit = ItemUnit.Create(m_NewComerGetAwardUnitTransform);
                unit.transform.localPosition = Vector3.zero;
                unit.transform.localScale = new Vector3(0.5f, 0.5f, 1);
                unit.SetData(dbItemData, null, true);

                UIEventListener.Get(m_NewComerGetAwardItem).onClick = (go) => ShowItemDetail(dbItemData);
            }
        }
        else if (m_NowAward.Equip.Length != 0)
        {
            _EQUIPDATA_ equip = _EQUIPDATA_.GetData(m_NowAward.Equip[0]);
            if (equip != null)
            {
                DB_EQUIP_DATA dbEquipData = new DB_EQUIP_DATA();
                dbEquipData.uEquipID = equip.id;
                dbEquipData.cRank = m_NowAward.EquipRank.ElementAtOrDefault(0);
                EquipUnit unit = EquipUnit.Create(m_NewComerGetAwardUnitTransform);
                unit.transform.localPosition = Vector3.zero;
                unit.transform.localScale = new Vector3(0.5f, 0.5f, 1); 
                unit.SetData(dbEquipData);

                UIEventListener.Get(m_NewComerGetAwardItem).onClick = (go) => ShowEquipDetail(dbEquipData);
            }
        }
    }
    /// <summary>
    /// Popup callback that takes the player to where the current newcomer quest is done, returning
    /// true in every case. The three stage types share one branch through case fall-through.
    /// </summary>
    private bool NewComerGuide()
    {
        switch (m_NowAward.FinType)
        {
            //關卡的第一頁前面
            case _AWARDDATA_.AwardFinType.NEWCOMER_MAIN_OVER:

            //主線戰鬥 (event - tutorial 25) 任務說明 => 第一章(繼續進行關卡戰鬥)
            case _AWARDDATA_.AwardFinType.NEWCOMER_STAGE:
            case _AWARDDATA_.AwardFinType.NEWCOMER_ANY_OVER:
                //關卡的第一頁前面
                OpenMainStageWindow(true, false);
                break;
            //道具視窗
            case _AWARDDATA_.AwardFinType.NEWCOMER_AWARD_GET:
                // When Finterm2 names an item its detail popup opens; otherwise the item window
                // opens.
                _ITEMDATA_ itemData = _ITEMDATA_.GetData(m_NowAward.Finterm2);
                if (itemData == null)
                {
                    OpenItemWnd();
                }
                else
                {
                    ShowItemDetail();
                }
                break;
            //關卡的第二頁前面
            case _AWARDDATA_.AwardFinType.NEWCOMER_ACTIVITY_OVER:
                OpenMainStageWindow(false, true);
                break;
            // 旅館
            case _AWARDDATA_.AwardFinType.NEWCOMER_FAVORITE_OVER:
                {
                    // DestroyImmediate removes the old hostel at once, so it is gone before
                    // Hostel.Create runs.
                    if (Hostel.g_Instance != null)
                        DestroyImmediate(Hostel.g_Instance.gameObject);
                    // PlayerPrefs.GetInt returns 0 when the key is missing, and FirstOrDefault
                    // gives null when no hero matches.
                    var heroID = PlayerPrefs.GetInt("HostelHeroXID");
                    DB_HERO_DATA db = GData.PlayerParams.m_Heros.Values.FirstOrDefault(r => r.heroID == heroID);
                    // The callback hides the main slots, shows home and back, and creates a town
                    // view when none exists. After creation slot 0 is hidden and
                    // OnClickOpenNewComerDetail toggles the newcomer panel.
                    Hostel.Create(() =>
                        {
                            if (g_Instance != null)
                            {
                                g_Instance.m_DisAbleObj[3].SetActive(false);
                                g_Instance.m_DisAbleObj[1].SetActive(false);
                                g_Instance.m_DisAbleObj[2].SetActive(false);
                                g_Instance.m_DisAbleObj[6].SetActive(true);
                                g_Instance.m_DisAbleObj[7].SetActive(true);
                            }
                            if (TownMain.g_Instance == null)
                            {
                                TownMain wnd = TownMain.Create(TownMain.Type.Me);
                                wnd.PlayVoice();
                            }
                        }, db);
                    g_Instance.m_DisAbleObj[0].SetActive(false);
                    OnClickOpenNewComerDetail();
                }
                break;
            // 看商店
            case _AWARDDATA_.AwardFinType.NEWCOMER_DRAW:
                {
                    OpenShopWnd();
                    // Opens the first shop page when the shop has any.
                    if (ShopWnd.g_Instance != null && ShopWnd.g_Instance.PageObjList.Count != 0)
                    {
                        ShopWnd.g_Instance.OnClickShopPageObj(ShopWnd.g_Instance.PageObjList.ElementAtOrDefault(0));
                    }
                }
                break;
            //隊伍
            case _AWARDDATA_.AwardFinType.NEWCOMER_EDITPARTY:
                TeamOnClick(null);
                break;
            //角色 
            case _AWARDDATA_.AwardFinType.NEWCOMER_EQUIPCHANGE:
                // While the equipment-change tutorial step is pending the equipment selector
                // opens; otherwise the hero selector opens and its hero window button is pressed.
                if (GData.PlayerParams.CheckTutorFlag(C2M_SendTutorFlag.TUTOR_FLAG.TEACH_CHANGE_EQUIP) != 0)
                {
                    EquipOnClick(null);
                }
                else
                {
                    HeroOnClick(null);
                    if (SelectHeroWnd.g_Instance != null)
                    {
                        SelectHeroWnd.g_Instance.onClickHeroWndBtn(null);
                    }
                }
                break;
            //角色身體強化
            case _AWARDDATA_.AwardFinType.NEWCOMER_HERORANKUP:
                HeroOnClick(null);
                // Each of these opens a selector, then presses its button only when the selector
                // exists and its CheckTutorial returns false.
                if (SelectHeroWnd.g_Instance != null && !SelectHeroWnd.g_Instance.CheckTutorial())
                {
                    SelectHeroWnd.g_Instance.onClickHeroRankUpBtn(null);
                }
                break;
            //角色能力強化
            case _AWARDDATA_.AwardFinType.NEWCOMER_HEROLEVEL:
                HeroOnClick(null);
                if (SelectHeroWnd.g_Instance != null && !SelectHeroWnd.g_Instance.CheckTutorial())
                {
                    SelectHeroWnd.g_Instance.onClickHeroLevelBtn(null);
                }
                break;
            //角色超進化
            case _AWARDDATA_.AwardFinType.NEWCOMER_HEROEXCEED:
                HeroOnClick(null);
                if (SelectHeroWnd.g_Instance != null && !SelectHeroWnd.g_Instance.CheckTutorial())
                {
                    SelectHeroWnd.g_Instance.onClickHeroExceedBtn(null);
                }
                break;
            //裝備擴散
            case _AWARDDATA_.AwardFinType.NEWCOMER_EQUIPMERGE:
                EquipOnClick(null);
                if (SelectEquipWnd.g_Instance != null && !SelectEquipWnd.g_Instance.CheckTutorial())
                {
                    SelectEquipWnd.g_Instance.onClickEquipMergeBtn(null);
                }
                break;
            //裝備強化
            case _AWARDDATA_.AwardFinType.NEWCOMER_EQUIPRANKUP:
                EquipOnClick(null);
                if (SelectEquipWnd.g_Instance != null && !SelectEquipWnd.g_Instance.CheckTutorial())
                {
                    SelectEquipWnd.g_Instance.onClickEquipRankUpBtn(null);
                }
                break;
        }
        return true;
    }


    /// <summary>
    /// Confirm popup showing the quest's condition with custom button texts; confirming runs
    /// NewComerGuide.
    /// </summary>
    private void ShowNewComerDataTip(GameObject obj)
    {
        PopupWnd wnd = PopupWnd.Create(3006, PopupWnd.MainType.Confirm,
                                             PopupWnd.MinorType.Message, NewComerGuide, null);
        wnd.SetMessageData(m_NowAward.Condition);
        wnd.SetConFirmButtonText(1111);
        wnd.SetCancelButtonText(1106);
    }

    /// <summary>
    /// Builds the preview from the item named by Finterm2, with the count from ItemNum[0] and the
    /// same currency multiplier as ShowNewComerAward.
    /// </summary>
    private void ShowItemDetail()
    {
        _ITEMDATA_ itemData = _ITEMDATA_.GetData(m_NowAward.Finterm2);
        if (itemData != null)
        {
            uint num = m_NowAward.ItemNum[0];
            if (itemData.IsCurrencyType())
            {
                num *= itemData.uParam1[0];
            }
            DB_ITEM_DATA dbItemData = new DB_ITEM_DATA();
            dbItemData.ItemID = itemData.id;
            dbItemData.Num = (int)num;
            ShowItemDetail(dbItemData);
        }
    }

    /// <summary>
    /// Confirming opens FindItemStageWnd for the item through a LOAD_NEXT_WND request, stacking the
    /// current window.
    /// </summary>
    private void ShowItemDetail(DB_ITEM_DATA dbItemData)
    {
        if (dbItemData == null) { return; }
        PopupWnd.Function function = () =>
        {
            m_NextWnd = FindItemStageWnd.CreateFindItemStageWnd(dbItemData.ItemID);
            m_NextWnd.transform.parent = this.transform;
            m_NextAction = Action.LOAD_NEXT_WND;
            m_NextWnd.SetActive(false);
            if (m_NowWnd != null)
                m_NowWnd.Leave();
            else
                NextStep();
            return true;
        };
        PopupWnd.Create(2028, PopupWnd.MainType.Confirm, PopupWnd.MinorType.UnitsMessage, function, null, null).SetUnitsMessageData(new[] { dbItemData }, dbItemData.ItemData.pComment);
    }

    /// <summary>
    /// Confirming builds EquipDetailWnd at z -1000 and calls NextStep directly with LOAD_NEXT_WND,
    /// without calling Leave on the open window first.
    /// </summary>
    private void ShowEquipDetail(DB_EQUIP_DATA dbEquipData)
    {
        if (dbEquipData == null) { return; }
        PopupWnd.Function function = () =>
        {
            EquipDetailWnd wnd = EquipDetailWnd.Create(false);
            wnd.transform.SetParent(this.transform);
            wnd.transform.localPosition = new Vector3(0, 0, -1000);
            wnd.SetData(dbEquipData);
            g_Instance.m_NextWnd = wnd;
            g_Instance.m_NextWnd.transform.parent = g_Instance.transform;
            g_Instance.m_NextAction = Action.LOAD_NEXT_WND;
            g_Instance.NextStep();
            return true;
        };
        PopupWnd.Create(2028, PopupWnd.MainType.Confirm, PopupWnd.MinorType.UnitsMessage, function, null, null).SetUnitsMessageData(new[] { dbEquipData }, dbEquipData.EquipData.pComment);
    }

    /// <summary>
    /// Bound to the get button while the quest has no progress or is not yet complete.
    /// </summary>
    private void OnNoneComerQuest(GameObject go)
    {
        PopupWnd wnd = PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null);
        wnd.SetMessageData(4815);
    }

    private void OnCanGetComerQuestAward(GameObject go)
    {
        PopupWnd wnd = PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null);
        wnd.SetMessageData(4816); 
    }

    //新手引導階段結束
    #endregion

    public void UpDateNewTeamHeroIDs()
    {
        // Team members are heroes with loaded data whose party value for the last-used team is
        // nonzero; ElementAtOrDefault gives 0 when acParty is shorter than the index, leaving
        // those heroes out. Keys follow m_Heros' enumeration order.
        m_TeamHeroXmls.Clear();
        int teamIndex = GData.PlayerParams.GetLastUseTeamIndex();
        List<DB_HERO_DATA> teamHeroList = GData.PlayerParams.m_Heros.Values.Where(dbhero => dbhero.HeroData != null && dbhero.acParty.ElementAtOrDefault(teamIndex) != 0).ToList();

        for (int i = 0; i < teamHeroList.Count; i++)
        {
            m_TeamHeroXmls.Add(i, teamHeroList[i].HeroData);
        }
    }

    /// <summary>
    /// Returns false for an unknown key. For a centered sprite the face point nFacePos[0], measured
    /// from the left edge, ends at x -300: a 400-wide sprite with nFacePos[0] of 250 gives an
    /// offset of 50 and x of -350. Returns true only when this object is active and the atlas
    /// loaded.
    /// </summary>
    public bool SetTeamHeroIcon(int key, UISprite pic)
    {
        _HERODATA_ heroData = null;
        if (!m_TeamHeroXmls.TryGetValue(key, out heroData))
            return false;

        pic.atlas = GData.dataLoadManager.LoadAtlas("Data/MERC/face/" + heroData.id + "/face", false);
        pic.spriteName = "large-1";
        pic.MakePixelPerfect();
        float faceOffset = heroData.nFacePos[0] - pic.width / 2f;
        float posX = -300f - faceOffset;
        pic.transform.localPosition = new Vector3(posX, pic.transform.localPosition.y, pic.transform.localPosition.z);

        return gameObject.activeSelf && pic.atlas != null;
    }

    /// <summary>
    /// Destroys and rebuilds every team character; each new one is parked at (-2048, -2048, 500)
    /// until SetMainHeroSDPosition places it.
    /// </summary>
    public void SetTeamHeroSD()
    {
        int teamIndex = GData.PlayerParams.GetLastUseTeamIndex();
        List<DB_HERO_DATA> teamHeroList = GData.PlayerParams.m_Heros.Values.Where(data => data.HeroData != null && data.acParty.ElementAtOrDefault(teamIndex) != 0).ToList();

        foreach( var heroSD in m_MainHeroSDs)
        {
            Destroy(heroSD.gameObject);
        }
        m_MainHeroSDs.Clear();

        foreach (var teamHero in teamHeroList)
        {
            MainHeroSD mainHeroSD = GData.dataLoadManager.LoadUI<MainHeroSD>("THSGUIEx/MainScreen/MainHeroSD", true);
            mainHeroSD.SetData(teamHero, MainHeroSD.SDType.MainScreen);
            mainHeroSD.transform.parent = m_BGObject.transform;
            mainHeroSD.transform.localPosition = new Vector3(-2048, -2048, 500);
            m_MainHeroSDs.Add(mainHeroSD);
        }

        SetMainHeroSDPosition();
    }

    /// <summary>
    /// Party slots 1 to 4 get fixed positions from left to right; any other slot value leaves the
    /// character parked off screen.
    /// </summary>
    private void SetMainHeroSDPosition()
    {
        int teamIndex = GData.PlayerParams.GetLastUseTeamIndex();
        foreach (var mainHeroSD in m_MainHeroSDs)
        {
            switch (mainHeroSD.m_DBhero.acParty.ElementAtOrDefault(teamIndex))
            {
                case 1: mainHeroSD.transform.localPosition = new Vector3(-400, -100, -60); ; break;
                case 2: mainHeroSD.transform.localPosition = new Vector3(-150, -180, -80); break;
                case 3: mainHeroSD.transform.localPosition = new Vector3(100, -180, -70); break;
                case 4: mainHeroSD.transform.localPosition = new Vector3(350, -100, -50); break;
            }
        }
    }

    // 開啟世界魔王圖示 判定為聯合魔王活動開啟 或 區域地圖是世界魔王區
    public void OpenWorldBossBtn()
    {
        // Shown when the world boss flag is set or an activity of type 4 is active.
        var ifActivityActive = GData.PlayerParams.m_Activities.Any(x => x.type == 4 && x.IsActive(GData.ServerTime)); // 具有聯合魔王活動
        m_WorldBossBtn.SetActive(GData.IsWorldBoss || ifActivityActive);
    }

    /// <summary>
    /// The boss icon follows whether any activity of type 35 is active.
    /// </summary>
    public void OpenFightBossIcon()
    {
        var ifHaveActivity = GData.PlayerParams.m_Activities.Any(x => x.type == 35 && x.IsActive(GData.ServerTime));
        m_BossIcon.SetActive(ifHaveActivity);
    }

    /// <summary>
    /// Needs encounter data, an end time after the server time in ticks, and the encounter flag.
    /// </summary>
    public void OpenEncounterBtn()
    {
        m_EncounterBtn.SetActive(GData.PlayerParams.m_DBEncounterBattleData != null &&
            GData.PlayerParams.m_DBEncounterBattleData.lEndTime > GData.ServerTime.Ticks && GData.IsEncounterBattle);
    }

    /// <summary>
    /// Needs a RELEASE_CHAPTER activity and a nonzero release chapter.
    /// </summary>
    public void OpenActivityBtn()
    {
        m_ActivityBtnVer3.SetActive(GData.PlayerParams.GetActivity((int)DB_ACTIVITY_DATA.RELEASE_CHAPTER) != null &&
                                    GData.PlayerParams.m_ReleaseActivityChapter != 0);
    }

    /// <summary>
    /// Shows the button while either reward item, param0 or param3, is nonzero and has no purchase
    /// record tied to this activity id. Example: param0 5 and param3 0 with a record for item 5
    /// under this activity hides it.
    /// </summary>
    public void OpenActivityPurchaseBtn()
    {
        DB_ACTIVITY_DATA releaseActivityPurchase = GData.PlayerParams.GetActivity((int)DB_ACTIVITY_DATA.ACTIVITY_PURCHASE);
        if (releaseActivityPurchase == null)
        {
            m_ActivityPurchaseBtn.SetActive(false);
            return;
        }
        Dictionary<uint, DB_ACTIVITY_PURCHASE_DATA> activityPurchaseData = GData.PlayerParams.m_ActivityPurchase;
        uint releaseItemID_0 = (uint)releaseActivityPurchase.param0;
        uint releaseItemID_1 = (uint)releaseActivityPurchase.param3;

        bool result0 = releaseItemID_0 != 0 && (!activityPurchaseData.ContainsKey(releaseItemID_0) || activityPurchaseData[releaseItemID_0].ActivityID != releaseActivityPurchase.id);
        bool result1 = releaseItemID_1 != 0 && (!activityPurchaseData.ContainsKey(releaseItemID_1) || activityPurchaseData[releaseItemID_1].ActivityID != releaseActivityPurchase.id);

        m_ActivityPurchaseBtn.SetActive(result0 || result1);
    }

    /// <summary>
    /// Writes the same labels as LoadSelfData but takes the level from m_iLevel and fills only the
    /// top experience bar; a zero experience range shows it full.
    /// </summary>
    public void UpdatePlayer()
    {
        m_MainLevel.text = GData.PlayerParams.m_iLevel.ToString();
        m_MainPoint.text = GData.GetValueToString(GData.PlayerParams.GetPoint() + GData.PlayerParams.GetFreePoint());
        m_MainShortPoint.text = m_MainPoint.text;
        m_MainAP.text = GData.PlayerParams.GetTotalAP() + "/" + GData.PlayerParams.GetEnergyLimit();
        if (GData.PlayerParams.GetTotalAP() >= GData.PlayerParams.GetEnergyLimit())
        {
            m_MainAddTime.text = "00:00";
        }
        else
        {
            // 1800000000 ticks is 180 seconds, so the label counts down to m_lLastAPTime plus 180
            // seconds: with 75 seconds left it shows 01:15, and Math.Max keeps an overdue time at
            // 00:00.
            m_MainAddTime.text = (new DateTime(Math.Max(0L, GData.PlayerParams.m_lLastAPTime + 1800000000L - GData.ServerTime.Ticks))).ToString("mm:ss");
        }
        m_MainShortAP.text = m_MainAP.text;
        m_MainMoney.text = GData.GetValueToString(GData.PlayerParams.m_lMoney);
        m_MainShortMoney.text = m_MainMoney.text;
        m_MainShortAddTime.text = m_MainAddTime.text;
        m_MainNextExp.text = "NEXT " + (GData.PlayerParams.m_lExpHigherBoundary - GData.PlayerParams.m_lExp);
        m_ReputationValueLabel.text = GData.GetValueToString(GData.PlayerParams.GetFriendPoint());

        // 經驗條
        float expRange = GData.PlayerParams.m_lExpHigherBoundary - GData.PlayerParams.m_lExpLowerBoundary;
        float expValue = GData.PlayerParams.m_lExp - GData.PlayerParams.m_lExpLowerBoundary;
        m_ExpFill.fillAmount = System.Math.Min(1.0f, expRange > 0 ? expValue / expRange : 1.0f);
    }


    #region 讀取資訊
    public void LoadSelfData()
    {
        // The next refresh is scheduled before the null check, so with no player data it simply
        // tries again a second later.
        m_fUpdateUITime = Time.time + UPDATE_UI_SEC;

        if (GData.PlayerParams == null) return;
        m_MainName.text = GData.PlayerParams.m_pName;
        long lvexp = GData.PlayerParams.m_lExp;

        // 目前等級
        int iLevel = _EXPDATA_.g_PlayerExp.FindLevel(lvexp);
        m_MainLevel.text = iLevel.ToString();

        // 找到目前經驗
        long lowExp = _EXPDATA_.g_PlayerExp.GetExp(iLevel);
        lvexp -= lowExp;
        int maxLevel = _EXPDATA_.g_PlayerExp.GetMaxLevel();
        // At the top level the upper bound is the max level's own exp, so the range is measured
        // against that level rather than a level past the table; that empty range shows a full bar.
        long upperExp = _EXPDATA_.g_PlayerExp.GetExp((iLevel < maxLevel) ? iLevel + 1 : maxLevel) - lowExp;

        // Worked case: level 5 starting at 1000 exp, level 6 at 1500 and a total of 1200 give
        // lvexp 200 and upperExp 500, so the label shows 300 to go and the bar fills 0.4.
        m_PlayerEXP.text = string.Format(_STRINGDATA_.GetString(4817), upperExp - lvexp);
        m_EXPBar.fillAmount = upperExp > 0 ? (float)lvexp / (float)upperExp : 1f;

        m_MainPoint.text = GData.GetValueToString(GData.PlayerParams.GetPoint() + GData.PlayerParams.GetFreePoint());
        m_MainShortPoint.text = m_MainPoint.text;
        int curAP = GData.PlayerParams.GetTotalAP();
        int maxAP = GData.PlayerParams.GetEnergyLimit();
        m_MainAP.text = curAP + "/" + maxAP;
        if (curAP >= maxAP)
        {
            m_MainAddTime.text = "00:00";
        }
        else
        {
            m_MainAddTime.text = (new DateTime(Math.Max(0L, GData.PlayerParams.m_lLastAPTime + 1800000000L - GData.ServerTime.Ticks))).ToString("mm:ss");
        }
        m_MainShortAP.text = m_MainAP.text;
        m_MainShortAP.color = m_MainAP.color;
        m_MainShortAddTime.text = m_MainAddTime.text;
        m_MainMoney.text = GData.GetValueToString(GData.PlayerParams.m_lMoney);
        m_MainShortMoney.text = m_MainMoney.text;
        m_MainNextExp.text = "NEXT " + (GData.PlayerParams.m_lExpHigherBoundary - GData.PlayerParams.m_lExp);
        m_ReputationValueLabel.text = GData.GetValueToString(GData.PlayerParams.GetFriendPoint());

        // 經驗條
        if (GData.PlayerParams.m_lExpHigherBoundary > GData.PlayerParams.m_lExpLowerBoundary)
        {
            // Clamped to 0..1; an empty or inverted range takes the else branch and shows a full
            // bar.
            m_ExpFill.fillAmount = Mathf.Clamp((float)(GData.PlayerParams.m_lExp - GData.PlayerParams.m_lExpLowerBoundary) /
                                                (float)(GData.PlayerParams.m_lExpHigherBoundary - GData.PlayerParams.m_lExpLowerBoundary),
                                                0.0f, 1.0f);
        }
        else
        {
            m_ExpFill.fillAmount = 1;
        }
    }

    #region New Award

    /// <summary>
    /// Counts mail awards sent within the last 30 days of server time; a positive count shows the
    /// badge and starts the icon bounce through m_MailEffectShow.
    /// </summary>
    public void SetMailAwardIcon()
    {
        int count = GData.PlayerParams.GetMailHaveAward().FindAll(r => r.SendTime.AddDays(30) >= GData.ServerTime).Count;
        m_NewAward.text = count.ToString();
        m_NewAward.SetActive(count > 0);
        m_NewAwardIcon.SetActive(count > 0);
        if (count <= 0)
        {
            m_MailEffectShow = false;
        }
        else
        {
            m_MailEffectShow = true;
        }
    }

    /// <summary>
    /// One bounce cycle: five 2-unit steps up 0.06 s apart with a squash on the last, then an
    /// unsquash that asks for smoke, then five steps down 0.1 s apart, about 0.8 s in all and
    /// ending where it began. The flag is checked only between cycles; while it is off the loop
    /// waits a second at a time.
    /// </summary>
    private IEnumerator MailAwardJump()
    {
        yield return new WaitForEndOfFrame();
        int index = 0;
        while (true)
        {
            if (m_MailEffectShow)
            {
                while (index < 5)
                {
                    m_AwardIcon.transform.localPosition += new Vector3(0, 2, 0);
                    if (index == 4)
                    {
                        m_AwardIcon.width += 5;
                        m_AwardIcon.height -= 5;
                    }
                    yield return new WaitForSeconds(0.06f);
                    ++index;
                }
                while (index > 0)
                {
                    if (index == 5)
                    {
                        m_MailEffectSmokeRun = true;
                        m_AwardIcon.width -= 5;
                        m_AwardIcon.height += 5;
                    }
                    m_AwardIcon.transform.localPosition -= new Vector3(0, 2, 0);
                    yield return new WaitForSeconds(0.1f);
                    --index; 
                }
            }
            else
            {
                yield return new WaitForSeconds(1.0f);
            }
        }
    }
    /// <summary>
    /// Polls every 0.3 seconds, so the gift smoke appears up to 0.3 seconds after the bounce asks
    /// for it, with one effect per request.
    /// </summary>
    private IEnumerator MailEffectSmoke()
    {
        while (true)
        {
            if (m_MailEffectSmokeRun)
            {
                m_MailEffectSmokeRun = false;
                GData.CreateEffectObject("Data/par/Sys_effect/sys_gift_air", m_GiftBtnVer3.transform, 0.8f, new Vector3(0, 0, 1));
            }
            yield return new WaitForSeconds(0.3f);
        }
    }
    #endregion

    public void SetFriendRequestIcon()
    {
    }

    /// <summary>
    /// CalAward runs before m_GetAwards is read. The list leaves out grow-page awards, the
    /// completion achievement and every newcomer type; an entry counts when IsGetAward returns true
    /// or when its progress reaches Finval, a Finval of 0 being treated as 1. Example: progress 4
    /// of 4 counts, while 0 of 0 divides by 1 and does not.
    /// </summary>
    public void SetQuestRequestIcon()
    {
        GData.PlayerParams.CalAward();

        List<_AWARDDATA_> awardList = GData.PlayerParams.m_GetAwards.FindAll(r => r.ePageType != _AWARDDATA_.PAGE_TYPE.GROW).FindAll(r => r.FinType != _AWARDDATA_.AwardFinType.FIN_TASK_COMPLETE_ACHIEVEMENT &&
                                                                                                                                      r.FinType != _AWARDDATA_.AwardFinType.NEWCOMER_MAIN_OVER &&
                                                                                                                                      r.FinType != _AWARDDATA_.AwardFinType.NEWCOMER_ACTIVITY_OVER &&
                                                                                                                                      r.FinType != _AWARDDATA_.AwardFinType.NEWCOMER_FAVORITE_OVER &&
                                                                                                                                      r.FinType != _AWARDDATA_.AwardFinType.NEWCOMER_STAGE &&
                                                                                                                                      r.FinType != _AWARDDATA_.AwardFinType.NEWCOMER_DRAW &&
                                                                                                                                      r.FinType != _AWARDDATA_.AwardFinType.NEWCOMER_EDITPARTY &&
                                                                                                                                      r.FinType != _AWARDDATA_.AwardFinType.NEWCOMER_EQUIPMERGE &&
                                                                                                                                      r.FinType != _AWARDDATA_.AwardFinType.NEWCOMER_EQUIPCHANGE &&
                                                                                                                                      r.FinType != _AWARDDATA_.AwardFinType.NEWCOMER_ANY_OVER &&
                                                                                                                                      r.FinType != _AWARDDATA_.AwardFinType.NEWCOMER_AWARD_GET &&
                                                                                                                                      r.FinType != _AWARDDATA_.AwardFinType.NEWCOMER_HEROEXCEED &&
                                                                                                                                      r.FinType != _AWARDDATA_.AwardFinType.NEWCOMER_HERORANKUP &&
                                                                                                                                      r.FinType != _AWARDDATA_.AwardFinType.NEWCOMER_EQUIPRANKUP &&
                                                                                                                                      r.FinType != _AWARDDATA_.AwardFinType.NEWCOMER_HEROLEVEL);
        int duoData = 0;
        int questCount = 0;

        foreach (var data in awardList)
        {
            if (GData.PlayerParams.IsGetAward(data.id, false, ref duoData))
            {
                ++questCount;
                continue;
            }

            float duoScale = (float)duoData / (data.Finval == 0 ? 1 : data.Finval);
            if (duoScale >= 1.0f)
            {
                ++questCount;
            }
        }

        m_QuestRequest.text = questCount.ToString();
        m_QuestRequest.SetActive(questCount > 0);
        m_QuestRequestIcon.SetActive(questCount > 0);
    }

    #endregion

    #region Daily Check
    // 每日簽到按鈕
    public void OnClickDialyCheckBtn(GameObject obj)
    {
        // Opens the month-login panel from the button under the main panel, with no record and
        // true as its second argument.
        MonthLoginControl data = GData.dataLoadManager.LoadUI<MonthLoginControl>("THSGUIEx/MainScreen/MonthLogin", true);
        if (data != null)
        {
            data.transform.parent = GData.m_MainPanel.transform;
            data.Open(null, true);
        }
    }

    #endregion
}
