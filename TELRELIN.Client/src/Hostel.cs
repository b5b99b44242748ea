/*
 * Shows the player's heroes grouped by country, four country tabs per tab page and six heroes per
 * page, around one selected hero whose feeling value, portrait, feel-stage map points, gift items
 * and feeling-enhance entries are displayed. Create loads the window and registers its back
 * handler. Start wires the buttons and runs a coroutine that loads each hero's SD model one per
 * frame before Initialize builds the tabs, page, selection and gift list. Tab, page and SD clicks
 * all end in m_SelectDBHero followed by SetHeroInfo, SetHeroMap and the SetHeroSD coroutine. The
 * gift, stage and enhance panels close one another, and server replies come in through
 * GiftResponse and PrickHeroResponse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;

/// <summary>
/// Window behaviour attached to the loaded Hostel prefab; it inherits from BaseWnd, whose Start and
/// OnDestroy it calls before its own work.
/// </summary>
public class Hostel : BaseWnd
{
    /// <summary>
    /// Set by Create and cleared in OnDestroy; lambdas in MapPointObjDelegate and OpenStageDetail
    /// reach the window through this field, so they rely on the window still existing.
    /// </summary>
    public static Hostel g_Instance;

    public GameObject m_Menu;

    public GameObject m_OpenGift;
    public GameObject m_DownPageBG;
    public GameObject m_DownPageBG3;

    public GameObject m_TabObj;
    public GameObject m_TabLeftBtn;
    public GameObject m_TabRightBtn;

    public GameObject m_HostelBtn;
    public GameObject m_GiftBtn;
    public GameObject m_StageBtn;
    public GameObject m_EnhanceBtn;

    public UISprite m_HostelSprite;
    public UISprite m_GiftSprite;
    public UISprite m_StageSprite;
    public UISprite m_EnhanceSprite;

    public HeroInfo m_HeroInfo;
    public GameObject m_AddAllFeelButton;

    /// <summary>
    /// Colour of every tab label that is not selected; the selected one is white.
    /// </summary>
    private readonly Color m_BrownColor = new Color32(66, 45, 36, 255);
    /// <summary>
    /// Local position applied by Create; the z of -500 places the window in front of the main
    /// panel's other content.
    /// </summary>
    private Vector3 m_target = new Vector3(0f, 0f, -500f);

    /// <summary>
    /// The four tab slots; slot cnt shows the country at position m_TabTypeIndex * 4 + cnt of
    /// TabTypeStrings.
    /// </summary>
    public GameObject[] m_TabBtn = new GameObject[4];
    public UILabel[] m_TabLabel = new UILabel[4];
    public UISprite[] m_TabBg = new UISprite[4];
    /// <summary>
    /// Filled by InitTab with the CountryType enum names in declaration order; empty until then, so
    /// UpdateTab hides every slot if called earlier.
    /// </summary>
    private string[] TabTypeStrings = new string[0];

    private const int m_TabNum = 4;

    /// <summary>
    /// Zero-based tab page; each tab page covers four country entries.
    /// </summary>
    private int m_TabTypeIndex = 0;

    /// <summary>
    /// Country whose heroes fill m_ShowHeros; starts at WoCity and changes through TabBtnClick or
    /// UpdateHero(DB_HERO_DATA).
    /// </summary>
    private _HERODATA_.CountryType m_NowCountryType = _HERODATA_.CountryType.WoCity;

    /// <summary>
    /// Heroes of the current country from GetHeroByCountry: one entry per heroID, sorted by heroID.
    /// Pages are six-entry slices of this list.
    /// </summary>
    private List<DB_HERO_DATA> m_ShowHeros = new List<DB_HERO_DATA>();

    public GameObject m_PageObj;
    public GameObject m_PageLeftBtn;
    public GameObject m_PageRightBtn;

    public GameObject m_MapObj;
    public UISprite m_MapBg;

    /// <summary>
    /// One-based page number; the first hero on page p is at index (p - 1) * 6.
    /// </summary>
    private int m_NowPage = 1;
    /// <summary>
    /// Matches the six entries of m_HostelHeroSDs, so one page fills every SD slot at most.
    /// </summary>
    private const int m_OnePageHeroNum = 6;
    private const int m_PageSelectFontSize = 28;
    private const int m_PageFontSize = 20;

    public UILabel m_HeroName;
    public UISprite m_HeroPic;
    public UISprite m_HeroRankFrame, m_HeroRankBG;

    public GameObject m_FeelBtn;
    public UILabel m_FeelPercentNumLabel;
    public UILabel m_FeelNumLabel;
    public UISprite m_FeelBarL;

    public DB_HERO_DATA m_SelectDBHero;

    public GameObject m_GiftObj;
    public GameObject m_StageObj;
    public UIScrollView m_StageScrollView;
    public UIGrid m_StageGrid;

    public UIScrollView m_GiftScrollView;
    public UIGrid m_GiftGrid;

    public UILabel m_PageLabel;

    /// <summary>
    /// Keyed by hero unique ID. Start sets true for every owned hero, and SetHeroSD sets false once
    /// the hero has been shown with its spawn effect; the value picks the delay between SD slots.
    /// </summary>
    private SortedList<long, bool> m_ShowHerosFlag = new SortedList<long, bool>();

    private List<DB_ITEM_DATA> m_GiftItems = new List<DB_ITEM_DATA>();
    private const int m_GiftLimit = 10;

    /// <summary>
    /// Gift ItemUnits currently in the grid; InitFeelItems destroys and rebuilds them on every
    /// call.
    /// </summary>
    private List<ItemUnit> m_FeelItemUnits = new List<ItemUnit>();
    /// <summary>
    /// Units selected in the gift grid; CloseGift cancels their selection and empties the list.
    /// </summary>
    private List<ItemUnit> m_SelectFeelItemUnits = new List<ItemUnit>();
    /// <summary>
    /// Six SD slots, one per hero position on the current page.
    /// </summary>
    public HostelHeroSD[] m_HostelHeroSDs = new HostelHeroSD[6];
    /// <summary>
    /// Map data and point objects of the selected hero's feel stages, both rebuilt by SetHeroMap;
    /// RefreshAchievementData searches the point list by lUID.
    /// </summary>
    private List<_MAPDATA_> m_HeroFeelMaps = new List<_MAPDATA_>();
    private List<MapPointObj> m_MapPointObjectList = new List<MapPointObj>();
    /// <summary>
    /// True while no gift, stage or enhance panel is open; SetHeroSD only plays the spawn effect
    /// and clears the first-show flag while it is true.
    /// </summary>
    public bool m_IsOpenMapObj = true;

    /// <summary>
    /// Called by CloseWnd before the window destroys itself.
    /// </summary>
    private Action m_BackAction;

    /// <summary>
    /// Frame effect for a rank 6 hero; SetHeroInfo destroys it each time so at most one exists.
    /// </summary>
    private GameObject m_EffectObj;
    public GameObject m_HelpBnt;

    /// <summary>
    /// Item under the current press, set by PressFeelItemUnit and read by OnClickFeelItemUnitInfo
    /// when the press lasts more than one second.
    /// </summary>
    private ItemUnit m_DragItem;
    private AwardInformation m_AwardInformation;

    public StageDetail m_StageDetail;
    /// <summary>
    /// Handle of the running SetHeroSD coroutine, stopped before a new one starts so two fills
    /// never interleave on the same slots.
    /// </summary>
    private Coroutine m_SetSDCoroutine;

    public UIGrid m_EnhanceGrid;
    public GameObject m_EnhanceObj;
    public GameObject m_EnhanceCache;
    /// <summary>
    /// Count of feeling thresholds reached, computed by ReachedFeel.
    /// </summary>
    private int m_ReachedCount;
    /// <summary>
    /// Count of the four feel stats above zero, computed by ReachedFeel.
    /// </summary>
    private int m_CompleteCount;
    private bool m_IsCanEnhance = false;
    private int m_EnhanceType;
    /// <summary>
    /// One EnhanceCache per _FEELENHANCE_ row, created on the first SetAbilityEnhanceInfo call and
    /// updated in place afterwards.
    /// </summary>
    private List<EnhanceCache> m_EnhanceCacheList = new List<EnhanceCache>();
    /// <summary>
    /// Four flags, one per threshold Val1 to Val4 of game value 11101, filled by ReachedFeel in
    /// that order.
    /// </summary>
    private List<bool> m_ReachedFlag = new List<bool>();

    /// <summary>
    /// Long-press state: set on press of a gift item and checked every frame in Update.
    /// </summary>
    private bool m_IsPressing;
    private float m_PressingTime;

    //For Press And Drag
    private Vector3 v3LastMousePosition = new Vector3(-401, 72, -200);
    /// <summary>
    /// Mouse x at the moment the map background or an SD slot was pressed; OnDragBG compares the
    /// release x against it.
    /// </summary>
    private float beginX;

    private AudioSource m_audioSource;
    /// <summary>
    /// Non-null while a feel voice coroutine runs; GiftResponse starts a new one only when this is
    /// null, so rapid gifts do not stack voices.
    /// </summary>
    private Coroutine m_PlayFeelVoiceCoroutine;

    /// <summary>
    /// Loads the window under the main panel, stores the back action and pushes CloseWnd on the
    /// main screen's back stack. A given hero is kept in m_SelectDBHero, which makes Initialize
    /// take the UpdateHero(DB_HERO_DATA) path.
    /// </summary>
    public static Hostel Create(Action aBackAction, DB_HERO_DATA dbHeroData = null)
    {
        // The loading board stays up until PreloadingHeroAni finishes and calls
        // LoadingBoard.Close.
        LoadingBoard.Create(4f);
        g_Instance = GData.dataLoadManager.LoadUI<Hostel>("THSGUIEx/TownMain/Hostel");
        g_Instance.transform.SetParent(GData.m_MainPanel.transform);
        g_Instance.m_BackAction = aBackAction;
        g_Instance.transform.localPosition = g_Instance.m_target;
        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
        // Back presses pop handlers from this stack; CloseWnd is the one that leaves the window.
        g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.CloseWnd);

        if (dbHeroData != null)
            g_Instance.m_SelectDBHero = dbHeroData;

        if (MainScreenControll.g_Instance != null)
        {
            // Hides main-screen objects 3, 1 and 2 and shows objects 6 and 7 while the window is
            // open.
            MainScreenControll.g_Instance.m_DisAbleObj[3].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[1].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[2].SetActive(false);
            //开启菜单式菜单
            MainScreenControll.g_Instance.m_DisAbleObj[6].SetActive(true);
            //开启菜单式菜单
            MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(true);
        }

        // While a tutorial window exists, the colliders of main-screen objects 6 and 7 are turned
        // off so they cannot be clicked.
        if (TutorialWnd.g_Instance != null)
        {
            MainScreenControll.g_Instance.m_DisAbleObj[6].GetComponent<BoxCollider>().enabled = false;
            MainScreenControll.g_Instance.m_DisAbleObj[7].GetComponent<BoxCollider>().enabled = false;
        }

        return g_Instance;
    }

    /// <summary>
    /// Wires the buttons, then leaves Initialize to the preload coroutine, so the hero list and
    /// tabs are only built after every SD model has been loaded once.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        StartCoroutine(PreloadingHeroAni());

        UIEventListener.Get(m_HostelBtn).onClick = x => { CloseAllPanel(); };

        UIEventListener.Get(m_OpenGift).onClick = x => { OpenGift(); };
        UIEventListener.Get(m_GiftBtn).onClick = x => { OpenGift(); };
        UIEventListener.Get(m_StageBtn).onClick = x => { OpenStage(); };
        UIEventListener.Get(m_EnhanceBtn).onClick = OpenAbilityEnhance;
        // Presses on the map background go to OnDragBG, which turns a horizontal swipe into a page
        // change.
        UIEventListener.Get(m_MapBg).onPress = OnDragBG;

        UIEventListener.Get(m_HelpBnt).onClick = OnClickHelpBnt;

        UIEventListener.Get(m_AddAllFeelButton).onClick = x => OnClickAddAllFeelButton();

        //first flag
        foreach (long cKey in GData.PlayerParams.m_Heros.Keys)
        {
            // Only missing keys are added, so a hero already marked as shown keeps its false
            // value.
            if (!m_ShowHerosFlag.ContainsKey(cKey))
            {
                m_ShowHerosFlag.Add(cKey, true);
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        g_Instance = null;
    }

    /// <summary>
    /// Long-press check: once a gift item has been held for more than one second, the item's info
    /// window opens once. Releasing earlier clears the state through PressFeelItemUnit.
    /// </summary>
    void Update()
    {
        if (m_IsPressing)
        {
            float time = Time.time - m_PressingTime;

            if (time > 1f)
            {
                // Cleared before opening so the info window is created only once per press.
                m_IsPressing = false;
                //Open
                OnClickFeelItemUnitInfo();
                m_DragItem = null;
            }
        }
    }

    /// <summary>
    /// For each owned hero, creates an SD holder, adds the hero's SD object and destroys the holder
    /// at once, yielding one frame per hero. With ten heroes, Initialize runs after eleven frames,
    /// and then the loading board closes.
    /// </summary>
    private IEnumerator PreloadingHeroAni()
    {
        // The first yield lets Start finish before the loop begins.
        yield return null;

        foreach (DB_HERO_DATA _dbHeroData in GData.PlayerParams.m_Heros.Values)
        {
            var heroEquipAttach = HeroEquipAttach.CreateSD();
            heroEquipAttach.AddOnlySDObj(_dbHeroData.heroID);
            DestroyImmediate(heroEquipAttach.gameObject);

            yield return null;
        }

        Initialize();
        LoadingBoard.Close();
    }

    /// <summary>
    /// Order matters: InitTab fills TabTypeStrings, InitPage fills m_ShowHeros, UpdateHero picks
    /// the selection, and InitFeelItems runs last because GetGiftItems orders items by the selected
    /// hero.
    /// </summary>
    private void Initialize()
    {
        InitTab();
        InitPage();

        if (m_SelectDBHero == null)
        {
            UpdateHero();
        }
        else
        {
            UpdateHero(m_SelectDBHero);
        }

        InitFeelItems();
    }

    /// <summary>
    /// Press starts the long-press timer for the item; release cancels it. Update does the rest.
    /// </summary>
    private void PressFeelItemUnit(GameObject obj, bool state)
    {
        if (state)
        {
            m_IsPressing = true;
            m_PressingTime = Time.time;
            m_DragItem = obj.GetComponent<ItemUnit>();
        }
        else
        {
            m_IsPressing = false;
            m_DragItem = null;
        }
    }

    /// <summary>
    /// A swipe of more than 10 pixels decides the page: release x 20 pixels right of the press x
    /// goes to the previous page, and 20 pixels left goes to the next. Moves of 10 pixels or less
    /// do nothing.
    /// </summary>
    private void OnDragBG(GameObject obj, bool isPress)
    {
        if (isPress)
        {
            beginX = Input.mousePosition.x;
        }
        else
        {
            if (Input.mousePosition.x - beginX > 10f)
            {
                PageBtnClick(true);
            }
            else if (beginX - Input.mousePosition.x > 10f)
            {
                PageBtnClick(false);
            }
        }
    }

    /// <summary>
    /// Used when the current country has no heroes: clears the selection, stage points and labels,
    /// then restarts SetHeroSD, which hides all six slots because m_ShowHeros is empty.
    /// </summary>
    private void SetHeroListEmpty()
    {
        m_SelectDBHero = null;
        m_MapPointObjectList.Clear();
        m_StageGrid.DestroyChildrenObjects();

        m_HeroName.text = string.Empty;
        m_HeroPic.spriteName = string.Empty;
        m_FeelPercentNumLabel.text = "0%";
        m_FeelNumLabel.text = "0/0";

        if (m_SetSDCoroutine != null)
            StopCoroutine(m_SetSDCoroutine);
        m_SetSDCoroutine = StartCoroutine(SetHeroSD());
    }

    /// <summary>
    /// Binds the arrow and slot buttons, shows tab page 0 and marks slot 0 as selected.
    /// </summary>
    private void InitTab()
    {
        // Positions in this array are later cast back to CountryType in TabBtnClick, so the enum
        // values must equal their declaration positions.
        TabTypeStrings = Enum.GetNames(typeof(_HERODATA_.CountryType));

        UIEventListener.Get(m_TabLeftBtn).onClick = x =>
        {
            TabBtnClick(true);
        };

        UIEventListener.Get(m_TabRightBtn).onClick = x =>
        {
            TabBtnClick(false);
        };

        UIEventListener.Get(m_TabBtn[0]).onClick = x =>
        {
            TabBtnClick(0);
        };

        UIEventListener.Get(m_TabBtn[1]).onClick = x =>
        {
            TabBtnClick(1);
        };

        UIEventListener.Get(m_TabBtn[2]).onClick = x =>
        {
            TabBtnClick(2);
        };

        UIEventListener.Get(m_TabBtn[3]).onClick = x =>
        {
            TabBtnClick(3);
        };

        // Every window open starts on the first tab page.
        m_TabTypeIndex = 0;
        UpdateTab();

        m_HostelSprite.spriteName = "0060";
        m_TabLabel[0].color = Color.white;
        m_TabBg[0].spriteName = "AbilityEnhanceButton_Select";
    }

    /// <summary>
    /// Binds the page arrows and loads the current country's heroes at page 1.
    /// </summary>
    private void InitPage()
    {
        UIEventListener.Get(m_PageLeftBtn).onClick = x =>
        {
            PageBtnClick(true);
        };

        UIEventListener.Get(m_PageRightBtn).onClick = x =>
        {
            PageBtnClick(false);
        };

        m_ShowHeros = GetHeroByCountry(m_NowCountryType);
        m_NowPage = 1;

        UpdatePage();
    }

    /// <summary>
    /// Rebuilds the gift grid. Old units are destroyed, and GetGiftItems gives the new order. One
    /// template ItemUnit is copied for each item with data. Each copy gets a 180 by 180 collider, a
    /// click handler for the amount popup, a press handler for the long-press info and drag
    /// forwarding to the gift scroll view.
    /// </summary>
    private void InitFeelItems()
    {
        foreach (ItemUnit iu in m_FeelItemUnits)
        {
            DestroyImmediate(iu.gameObject);
        }
        m_FeelItemUnits.Clear();
        m_SelectFeelItemUnits.Clear();

        m_GiftItems = GetGiftItems();

        // The template lives under the window only while copies are made; the copies are parented
        // to the gift grid.
        ItemUnit clone = ItemUnit.Create(transform);
        clone.transform.parent = this.transform;
        foreach (DB_ITEM_DATA i in m_GiftItems)
        {
            if (i == null || i.ItemData == null)
                continue;

            ItemUnit iu = Instantiate(clone);
            iu.transform.parent = m_GiftGrid.transform;
            iu.transform.localPosition = Vector3.zero;
            iu.SetData(i, null, true);
            iu.GetComponent<BoxCollider>().size = new Vector3(180, 180, 1);
            iu.GetComponent<UIEventListener>().onClick = OnClickFeelItemUnit;
            UIEventListener.Get(iu.gameObject).onPress = PressFeelItemUnit;
            iu.GetOrAddComponent<UIDragScrollView>().scrollView = m_GiftScrollView;
            m_FeelItemUnits.Add(iu);
        }
        // The template is destroyed once every copy exists.
        DestroyImmediate(clone.gameObject);

        // Lays out the new units and moves the scroll view back to its start.
        m_GiftGrid.Reposition();
        m_GiftScrollView.ResetScrollbars();
    }

    /// <summary>
    /// Finds the map point with the same lUID and refreshes it; the stage detail is refreshed only
    /// when such a point was found and a detail window has been opened.
    /// </summary>
    public void RefreshAchievementData(DB_MAP_DATA dbMapData)
    {
        MapPointObj mapPointObj = m_MapPointObjectList.Find(data => data.m_DBMapData.lUID == dbMapData.lUID);
        if (mapPointObj != null)
        {
            mapPointObj.RefreshAchievementData(dbMapData);
            if (m_StageDetail != null)
            {
                m_StageDetail.RefreshAchievementData(dbMapData);

            }
        }
    }
    
    /// <summary>
    /// A null item or zero amount sends nothing. Otherwise it posts a C2M_SendGiftItem packet for
    /// the selected hero, the item's unique ID and the amount.
    /// </summary>
    private void SendGift(DB_ITEM_DATA data, int num)
    {
        if (data == null || num == 0) return;
        
        C2M_SendGiftItem packet = new C2M_SendGiftItem();
        packet.lHeroUID = m_SelectDBHero.lUniqueID;
        packet.lItemUID = data.lUniqueID;
        packet.nAmount = num;
        MainScreenControll.g_Instance.PostPacket(packet, true);
    }

    /// <summary>
    /// Refreshes the four tab slots for the current tab page. Each slot is reset to the unselected
    /// look, and slots past the end of TabTypeStrings are hidden. A slot whose country has no
    /// heroes turns gray and loses its collider. With four country names, page 0 shows slots 0 to
    /// 3, and the right arrow is hidden because 0 * 4 + 4 &lt; 4 is false.
    /// </summary>
    private void UpdateTab()
    {
        for (int cnt = 0; cnt < m_TabBtn.Length; cnt++)
        {
            // Example: tab page 1, slot 2 gives typeIndex 6.
            int typeIndex = m_TabTypeIndex * 4 + cnt;
            m_TabLabel[cnt].color = m_BrownColor;
            m_TabBg[cnt].spriteName = "AbilityEnhanceButton";

            if (typeIndex < TabTypeStrings.Length)
            {
                List<DB_HERO_DATA> dbHeroDataList = new List<DB_HERO_DATA>();
                if (TabTypeStrings[typeIndex] == Enum.GetName(typeof(_HERODATA_.CountryType), _HERODATA_.CountryType.WoCity))
                {
                    m_TabLabel[cnt].text = _STRINGDATA_.GetString(3841);
                    dbHeroDataList = GetHeroByCountry(_HERODATA_.CountryType.WoCity);
                }
                else if (TabTypeStrings[typeIndex] == Enum.GetName(typeof(_HERODATA_.CountryType), _HERODATA_.CountryType.HengCity))
                {
                    m_TabLabel[cnt].text = _STRINGDATA_.GetString(3842);
                    dbHeroDataList = GetHeroByCountry(_HERODATA_.CountryType.HengCity);
                }
                else if (TabTypeStrings[typeIndex] == Enum.GetName(typeof(_HERODATA_.CountryType), _HERODATA_.CountryType.FlowerCtty))
                {
                    m_TabLabel[cnt].text = _STRINGDATA_.GetString(3843);
                    dbHeroDataList = GetHeroByCountry(_HERODATA_.CountryType.FlowerCtty);
                }
                else if (TabTypeStrings[typeIndex] == Enum.GetName(typeof(_HERODATA_.CountryType), _HERODATA_.CountryType.WensnForest))
                {
                    m_TabLabel[cnt].text = _STRINGDATA_.GetString(3844);
                    dbHeroDataList = GetHeroByCountry(_HERODATA_.CountryType.WensnForest);
                }

                m_TabBtn[cnt].SetActive(true);
                // A country with no heroes cannot be clicked, so TabBtnClick is never reached with
                // an empty list from a slot.
                if (dbHeroDataList.Count <= 0)
                {
                    m_TabBg[cnt].color = Color.gray;
                    m_TabBtn[cnt].GetComponent<BoxCollider>().enabled = false;
                }
                else
                {
                    m_TabBg[cnt].color = Color.white;
                    m_TabBtn[cnt].GetComponent<BoxCollider>().enabled = true;
                }
            }
            else
            {
                m_TabBtn[cnt].SetActive(false);
            }
        }

        // The left arrow shows on any tab page after the first; the right arrow shows only when
        // entries exist beyond the four on this page.
        m_TabLeftBtn.SetActive(m_TabTypeIndex > 0);
        m_TabRightBtn.SetActive(m_TabTypeIndex * 4 + 4 < TabTypeStrings.Length);
    }

    /// <summary>
    /// Returns true when at least one hero in the list last gained feeling on a date other than the
    /// server's current date and is still below the maximum feeling, game value 51 Val1. An empty
    /// list gives false.
    /// </summary>
    private bool CheckTabNew(List<DB_HERO_DATA> dbHeroDataList)
    {
        if (dbHeroDataList.Count <= 0)
            return false;

        foreach (DB_HERO_DATA heroData in dbHeroDataList)
        {
            if (!DateTime.Equals(heroData.feeling_time.Date, GData.ServerTime.Date))
            {
                if (heroData.nFeeling < _GAMEDATA_<uint, _GAMEVAL_>.GetData(51u).Val1)
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Selects the country at slot Index of the current tab page. Out-of-range slots keep the
    /// previous country. It reloads the list at page 1, refreshes the page label and the selection,
    /// then UpdateTab.
    /// </summary>
    private void TabBtnClick(int Index)
    {
        int typeIndex = m_TabTypeIndex * 4 + Index;
        if (typeIndex < TabTypeStrings.Length)
        {
            m_NowCountryType = (_HERODATA_.CountryType)((byte)typeIndex);
        }
        m_ShowHeros = GetHeroByCountry(m_NowCountryType);
        m_NowPage = 1;
        UpdatePage();
        UpdateHero();
        UpdateTab();

        // UpdateTab has just reset every slot, so the highlight below must come after it.
        for (int cnt = 0; cnt < 4; cnt++)
        {
            if (cnt == Index)
                continue;

            m_TabLabel[cnt].color = m_BrownColor;
            m_TabBg[cnt].spriteName = "AbilityEnhanceButton";
        }

        m_TabLabel[Index].color = Color.white;
        m_TabBg[Index].spriteName = "AbilityEnhanceButton_Select";
    }

    /// <summary>
    /// Moves the tab page one step. The country does not change; its list is reloaded at page 1.
    /// Right bound: six names give 6 / 4 = 1 plus 1 for the remainder, so 2. Four names give 1,
    /// since the remainder is only added when there are more than four.
    /// </summary>
    private void TabBtnClick(bool IsLeft)
    {
        if (IsLeft)
        {
            if (m_TabTypeIndex <= 0)
                return;

            m_TabTypeIndex--;
        }
        else
        {
            int totalTabTypeNum = TabTypeStrings.Length / m_TabNum;
            if (TabTypeStrings.Length > m_TabNum)
                totalTabTypeNum += TabTypeStrings.Length % m_TabNum == 0 ? 0 : 1;
            if (m_TabTypeIndex >= totalTabTypeNum)
                return;

            m_TabTypeIndex++;
        }
        UpdateTab();
        m_ShowHeros = GetHeroByCountry(m_NowCountryType);
        m_NowPage = 1;
        UpdatePage();
        UpdateHero();
    }

    /// <summary>
    /// Page count is a ceiling division: 13 heroes give 13 / 6 = 2 plus 1 for the remainder, so
    /// "Page 1/3". An empty list shows "Page 1/0" with both arrows hidden.
    /// </summary>
    private void UpdatePage()
    {
        int totalPage = m_ShowHeros.Count / m_OnePageHeroNum;
        totalPage += m_ShowHeros.Count % m_OnePageHeroNum == 0 ? 0 : 1;
        m_PageLabel.text = "Page " + m_NowPage + "/" + totalPage;

        m_PageLeftBtn.SetActive(m_NowPage > 1);
        m_PageRightBtn.SetActive(m_NowPage < totalPage);
    }

    /// <summary>
    /// Moves one page left or right within 1 to the page count computed as in UpdatePage, then
    /// reselects.
    /// </summary>
    private void PageBtnClick(bool IsLeft)
    {
        int totalPage = 0;

        if (IsLeft)
        {
            if (m_NowPage <= 1)
                return;

            m_NowPage--;
        }
        else
        {
            totalPage = m_ShowHeros.Count / m_OnePageHeroNum;
            totalPage += m_ShowHeros.Count % m_OnePageHeroNum == 0 ? 0 : 1;

            if (m_NowPage >= totalPage)
                return;

            m_NowPage++;
        }
        UpdatePage();
        UpdateHero();
    }

    /// <summary>
    /// Selects the first hero of the current page, for example index 6 on page 2. An empty list
    /// goes to SetHeroListEmpty instead.
    /// </summary>
    private void UpdateHero()
    {
        if (m_ShowHeros.Count <= 0)
        {
            SetHeroListEmpty();
            return;
        }

        int firstIndex = (m_NowPage - 1) * m_OnePageHeroNum;
        if (firstIndex < 0 || firstIndex >= m_ShowHeros.Count)
            return;
        // The same heroID already selected means nothing changes, so the SD slots are not refilled
        // either.
        if (m_SelectDBHero != null && m_SelectDBHero.heroID == m_ShowHeros[firstIndex].heroID)
            return;
        // A new selection refreshes the info panel, the stage map and the SD slots; the gift list
        // is left as is.
        m_SelectDBHero = m_ShowHeros[firstIndex];

        SetHeroInfo();

        SetHeroMap();
        if (m_SetSDCoroutine != null)
            StopCoroutine(m_SetSDCoroutine);
        m_SetSDCoroutine = StartCoroutine(SetHeroSD());
    }

    /// <summary>
    /// Restores a given hero. It replays the tab click stored under "HostelWndIndex", with 0 when
    /// unset, and the country stored under "HostelHeroNowCountryType". It then finds the hero's
    /// page and opens the stage panel. Example: index 7 becomes 8, and 8 / 6 = 1 plus 1 for the
    /// remainder, so page 2.
    /// </summary>
    public void UpdateHero(DB_HERO_DATA dbHeroData)
    {
        TabBtnClick(PlayerPrefs.GetInt("HostelWndIndex"));

        m_SelectDBHero = dbHeroData;
        m_NowCountryType = (_HERODATA_.CountryType)((byte)PlayerPrefs.GetInt("HostelHeroNowCountryType"));
        m_ShowHeros = GetHeroByCountry(m_NowCountryType);

        // When the hero is not in the country list, the method stops after the tab click, with
        // m_SelectDBHero already set to the given hero.
        int index = m_ShowHeros.IndexOf(m_SelectDBHero);
        if (index == -1)
            return;
        index++;

        m_NowPage = index / m_OnePageHeroNum;
        m_NowPage += index % m_OnePageHeroNum == 0 ? 0 : 1;
        SetHeroInfo();
        SetHeroMap();
        UpdatePage();

        // Slot numbers are compared directly with the country's enum value, so the highlight lands
        // on slot n for country value n.
        for (int cnt = 0; cnt < 4; cnt++)
        {
            if (cnt == (int)m_NowCountryType)
            {
                m_TabLabel[cnt].color = Color.white;
                m_TabBg[cnt].spriteName = "AbilityEnhanceButton_Select";
            }
            else
            {
                m_TabLabel[cnt].color = m_BrownColor;
                m_TabBg[cnt].spriteName = "AbilityEnhanceButton";
            }
        }

        if (m_SetSDCoroutine != null)
            StopCoroutine(m_SetSDCoroutine);
        m_SetSDCoroutine = StartCoroutine(SetHeroSD());

        // The restore path always ends with the stage panel open.
        OpenStage();
    }

    /// <summary>
    /// Hides and resets all six slots, then fills one slot per hero on the current page at x = slot
    /// * 100, waiting between slots. Example: page 2, slot 3 shows m_ShowHeros[9]. A hero still
    /// flagged as first-shown waits 0.001 seconds; others wait 0.15 seconds, as does a hero missing
    /// from the flag list, since TryGetValue gives false.
    /// </summary>
    private IEnumerator SetHeroSD()
    {
        foreach (HostelHeroSD hostelHeroSD in m_HostelHeroSDs)
        {
            hostelHeroSD.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            // SD slots forward presses to OnDragBG so swiping over a hero also turns the page.
            UIEventListener.Get(hostelHeroSD.gameObject).onPress = OnDragBG;
            hostelHeroSD.SetActive(false);
        }

        int nStartIndex = 0;
        if ((m_NowPage - 1) >= 0)
            nStartIndex = (m_NowPage - 1) * m_OnePageHeroNum;
        for (int _nIndex = 0; _nIndex < m_HostelHeroSDs.Length; _nIndex++)
        {
            if (nStartIndex + _nIndex < m_ShowHeros.Count)
            {
                bool firstShowFlag = false;
                DB_HERO_DATA heroDB = m_ShowHeros[nStartIndex + _nIndex];
                // The flag is read before the effect below clears it, so the shorter wait applies
                // on the hero's first appearance.
                m_ShowHerosFlag.TryGetValue(heroDB.lUniqueID, out firstShowFlag);

                m_HostelHeroSDs[_nIndex].transform.localPosition = new Vector3(_nIndex * 100f, 0f, 0f);

                // The spawn effect and the flag change only happen while no side panel is open.
                if (m_IsOpenMapObj)
                {
                    GData.CreateEffectObject("Data/par/Skill/00/sp01", m_HostelHeroSDs[_nIndex].transform, 1f, new Vector3(0f, 50f, -60f));
                    m_ShowHerosFlag[heroDB.lUniqueID] = false;
                }

                m_HostelHeroSDs[_nIndex].SetData(heroDB, HostelHeroSDClick);

                if (firstShowFlag)
                    yield return new WaitForSeconds(0.001f);
                else
                    yield return new WaitForSeconds(0.15f);
            }
        }
    }

    /// <summary>
    /// Fills the name, name colour, portrait, rank frame and background, rank 6 effect and feeling
    /// labels from the selected hero, then passes it to the HeroInfo panel. It does nothing without
    /// a selection or table data.
    /// </summary>
    private void SetHeroInfo()
    {
        if (m_SelectDBHero == null)
            return;

        _HERODATA_ dataRec = _GAMEDATA_<uint, _HERODATA_>.GetData(m_SelectDBHero.heroID);
        if (dataRec == null)
            return;

        m_HeroName.text = dataRec.pName + m_SelectDBHero.GetExceedPlus();
        m_HeroName.color = GData.PlayerParams.GetExceedColor(m_SelectDBHero.nExceed);
        m_HeroName.effectColor = Color.black;


        // The portrait atlas path is built from the hero's table id, and the portrait always uses
        // the "small-1" sprite.
        m_HeroPic.atlas = GData.dataLoadManager.LoadAtlas("Data/MERC/face/" + ((_GAMEDATA_<_HERODATA_>)dataRec).id + "/face");
        m_HeroPic.spriteName = "small-1";
        m_HeroRankFrame.spriteName = m_SelectDBHero.GetRankBigFrameName();
        m_HeroRankBG.spriteName = m_SelectDBHero.GetRankBigBGName();

        if (m_EffectObj != null)
            Destroy(m_EffectObj);

        if (m_SelectDBHero.rank == 6)
            m_EffectObj = GData.CreateEffectObject("Data/par/Sys_effect/Frame/FrameBig_Rank6", m_HeroRankFrame.transform, 0f, new Vector3(0f, 0f, -10f));

        SetFeelNum();

        m_HeroInfo.SetData(m_SelectDBHero);
    }

    /// <summary>
    /// Feeling ratio in decimal, clamped to 0..1: 250 out of a maximum of 1000 gives 0.25, shown as
    /// "25%" with the bar a quarter full and "250/1000". Values above the maximum show 100% while
    /// the count label keeps the raw number.
    /// </summary>
    private void SetFeelNum()
    {
        decimal percent = (decimal)m_SelectDBHero.nFeeling / _GAMEDATA_<uint, _GAMEVAL_>.GetData(51u).Val1;
        percent = percent < 0 ? 0 : percent > 1 ? 1 : percent;
        m_FeelPercentNumLabel.text = percent.ToString("0%");
        m_FeelNumLabel.text = string.Format("{0}/{1}", m_SelectDBHero.nFeeling, _GAMEDATA_<uint, _GAMEVAL_>.GetData(51u).Val1);
        m_FeelBarL.fillAmount = (float)percent;
    }

    /// <summary>
    /// Rebuilds the selected hero's feel-stage points. Areas from FeelMap for the hero's table id
    /// are sorted by id, and the first gives the background. Each area with map data gets a point
    /// object. Its lock comes from MapAreaCheckCan and the pre-open map rule. A hero without a
    /// FeelMap entry ends with an empty grid.
    /// </summary>
    private void SetHeroMap()
    {
        if (m_SelectDBHero == null)
            return;
        _HERODATA_ heroData = _GAMEDATA_<uint, _HERODATA_>.GetData(m_SelectDBHero.heroID);
        if (heroData == null)
            return;

        m_HeroFeelMaps.Clear();
        m_MapPointObjectList.Clear();
        m_StageGrid.DestroyChildrenObjects();

        List<_MAPAREADATA_> mapList = new List<_MAPAREADATA_>();
        if (_MAPAREADATA_.FeelMap.TryGetValue(heroData.id, out mapList))
        {
            // Ascending id order makes mapList[0] the lowest-id area, whose atlas becomes the
            // background.
            mapList.Sort((x, y) => x.id.CompareTo(y.id));
            //set mapData[0] to mapBg
            UIAtlas atlas = GData.dataLoadManager.LoadAtlas(mapList[0].pAtlas);
            // The background changes only when the atlas loads and the area gives a sprite name;
            // otherwise the previous background stays.
            if (atlas != null && mapList[0].pSprite != string.Empty)
            {
                m_MapBg.atlas = atlas;
                m_MapBg.spriteName = mapList[0].pSprite;
            }

            foreach (_MAPAREADATA_ aMapArea in mapList)
            {
                //一個是Map表
                _MAPDATA_ mapData = _GAMEDATA_<uint, _MAPDATA_>.GetData(aMapArea.id);
                if (mapData != null)
                {
                    //然後是ObjectData
                    MapPointObj mapPointObj = GData.dataLoadManager.LoadUI<MapPointObj>("THSGUIEx/MapWnd/MapPointObj");
                    mapPointObj.transform.parent = m_StageGrid.transform;
                    mapPointObj.transform.localPosition = new Vector3(0, 0, -10);
                    mapPointObj.gameObject.AddComponent<UIDragScrollView>();
                    // Clicks on a point go to MapPointObjDelegate, and its detail request goes to
                    // OpenStageDetail.
                    mapPointObj.SetMapPointObj(mapData, 0, MapPointObjDelegate, OpenStageDetail);
                    m_MapPointObjectList.Add(mapPointObj);
                    m_HeroFeelMaps.Add(mapData);

                    bool open = aMapArea.MapAreaCheckCan(GData.PlayerParams.m_Heros.Values.ToList(), GData.PlayerParams.m_iLevel);
                    // An area opens only when it needs no previous map (uPreOpen 0) or the player
                    // owns a map whose uMapXID equals uPreOpen.
                    open &= mapData.uPreOpen == 0 || GData.PlayerParams.m_Maps.Values.FirstOrDefault(data => data.uMapXID == mapData.uPreOpen) != null;

                    mapPointObj.SetLock(!open);
                    // The first time an area is seen open, "FeelMap" plus the area id is set to 1
                    // in PlayerPrefs.
                    if (open && PlayerPrefs.GetInt("FeelMap" + aMapArea.id, 0) == 0)
                    {
                        PlayerPrefs.SetInt("FeelMap" + aMapArea.id, 1);
                    }
                }
            }

        }
        // Scroll position resets and the grid repositions on its next update.
        m_StageScrollView.ResetScrollbars();
        m_StageGrid.repositionNow = true;
    }

    #region --MAPDETAIL--

    /// <summary>
    /// Gate before a feel stage. It needs the player level at least the area's iPlayerLV, and each
    /// required hero owned with enough feeling. Any failure shows an alert and stops. On success,
    /// the selected hero and country are saved to PlayerPrefs, and the team window opens in
    /// FeelEdit mode through HeroRefreshController.Set.
    /// </summary>
    private void MapPointObjDelegate(DB_MAP_DATA dbMapData, MapPointObj aMapPointObj)
    {
        _MAPAREADATA_ mapAreaData = _GAMEDATA_<uint, _MAPAREADATA_>.GetData(aMapPointObj.m_MapData.uAreaXID);

        if (mapAreaData != null)
        {
            if(GData.PlayerParams.m_iLevel < mapAreaData.iPlayerLV)
            {
                PopupWnd.Create(
                    3006u,
                    PopupWnd.MainType.Alert,
                    PopupWnd.MinorType.Message).SetMessageData(3866u);
                return;
            }

            // Hero and feeling requirements are paired by index up to the shorter array: three
            // required heroes with two feeling values checks only the first two.
            for (int _nIndex = 0; _nIndex < mapAreaData.aNeedHero.Length && _nIndex < mapAreaData.aNeedHeroFeel.Length; _nIndex++)
            {
                DB_HERO_DATA dbHeroData = GData.PlayerParams.m_Heros.Values.FirstOrDefault(data => data.heroID == mapAreaData.aNeedHero[_nIndex]);
                if (dbHeroData == null)
                {
                    PopupWnd.Create(
                        3006u,
                        PopupWnd.MainType.Alert,
                        PopupWnd.MinorType.Message).SetMessageData(3865u);
                    return;
                }

                int needFeel = mapAreaData.aNeedHeroFeel[_nIndex];
                if (dbHeroData.nFeeling < needFeel)
                {
                    PopupWnd.Create(
                        3006u,
                        PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).
                        SetMessageData(string.Format(_STRINGDATA_.GetString(3808u), dbHeroData.HeroData.pName, needFeel));
                    return;
                }
            }


            //need for teamwnd
            PlayerPrefs.SetInt("HostelHeroXID", (int)m_SelectDBHero.heroID);
            // UpdateHero(DB_HERO_DATA) reads this country back when the window is opened again for
            // a hero.
            PlayerPrefs.SetInt("HostelHeroNowCountryType", (int)m_NowCountryType);

            // Opens the team window with StageDetailApBtnDelegate as its start callback, registers
            // OnClickTeamBack on the back stack and moves the menu to z 500 behind it.
            Action cAction = () =>
            {
                TeamWnd.Create(TeamWnd.OpenType.FeelEdit, TeamWnd.ActionMode.Main, dbMapData, StageDetailApBtnDelegate);
                g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.OnClickTeamBack);
                g_Instance.m_Menu.transform.localPosition = new Vector3(0, 0, 500);
                Resources.UnloadUnusedAssets();
            };

            HeroRefreshController.Set(cAction, true);
        }
    }

    /// <summary>
    /// Starts a feel-stage battle. An empty hero list is filled from party iParty, which changes
    /// the caller's list. Any hero currently exploring aborts with an alert. The map must exist in
    /// table data. When the map has a pre-battle talk the player has no dialog record of, DialogWnd
    /// runs first with the start action as its callback. Otherwise the battle request is sent at
    /// once.
    /// </summary>
    public void StageDetailApBtnDelegate(DB_MAP_DATA dbMapData, List<long> heroUIDs, int iParty, string supInviteID = "", C2M_CreateBattle.BattleType cBattleType = C2M_CreateBattle.BattleType.SELF_BATTLE)
    {
        if (heroUIDs.Count == 0)
        {
            GData.PlayerParams.GetHerosByParty(iParty).Values.ToList().ForEach(r => heroUIDs.Add(r.lUniqueID));
        }

        foreach (var heroUid in heroUIDs)
        {
            // The new instance is only a placeholder; TryGetValue overwrites it.
            DB_HERO_DATA dbHeroData = new DB_HERO_DATA();
            if (GData.PlayerParams.m_Heros.TryGetValue(heroUid, out dbHeroData))
            {
                if (GData.PlayerParams.IsExploreHero(dbHeroData.lUniqueID))
                {
                    PopupWnd.Create(
                        3006u,
                        PopupWnd.MainType.Alert,
                        PopupWnd.MinorType.Message).SetMessageData(7028u);
                    return;
                }
            }
        }

        _MAPDATA_ aMapData = _GAMEDATA_<uint, _MAPDATA_>.GetData(dbMapData.uMapXID);

        if (aMapData == null)
            return;

        Action cStartAction = () =>
        {
            C2M_CreateBattle sendCreateBattle = new C2M_CreateBattle();
            sendCreateBattle.cBattleType = (byte)cBattleType;
            sendCreateBattle.lMapUID = dbMapData.lUID;
            sendCreateBattle.uMapID = dbMapData.uMapXID;
            sendCreateBattle.cMapDifficulty = dbMapData.cMapDifficulty;
            sendCreateBattle.cParty = iParty;

            sendCreateBattle.aHeroUIDs = heroUIDs.ToArray();
            sendCreateBattle.sSupportInviteID = supInviteID;

            // Friend location comes from PlayerPrefs, with 5 when unset.
            sendCreateBattle.nFriendLocation = PlayerPrefs.GetInt("FriendLocation", 5);

            MainScreenControll.g_Instance.SendCreateBattle(sendCreateBattle);
        };

        if (aMapData.uPreBattleTalk != 0)
        {
            // A dialog record already in the player's list means the talk is skipped and the
            // battle starts directly.
            DB_DIALOG_DATA PreDialogueData = GData.PlayerParams.m_DBDialogDataList.Find(x => x.unXmlID == aMapData.uPreBattleTalk);
            if (PreDialogueData != null)
            {
                cStartAction();
            }
            else
            {
                DialogWnd.Create(aMapData.uPreBattleTalk, cStartAction, true);
            }
        }
        else
            cStartAction();

        // Runs on both start paths, including while the dialog is showing, but not after the early
        // returns above.
        DelectWnd();
    }
    //自動隱藏功能
    private void DelectWnd()
    {
        // Destroys the team, town and library windows when they exist; each is checked separately.
        if (TeamWnd.g_Instance != null)
            Destroy(TeamWnd.g_Instance.gameObject);

        if (TownMain.g_Instance != null)
            TownMain.g_Instance.DestroyObject();

        if (LibraryWnd.g_Instance != null)
            Destroy(LibraryWnd.g_Instance.gameObject);
    }

    #endregion

    /// <summary>
    /// 取得Herowork列表，有分國籍
    /// </summary>
    private List<DB_HERO_DATA> GetHeroByCountry(_HERODATA_.CountryType aCountry)
    {
        // Collects owned heroes of the given country, keeping one entry per heroID: the copy with
        // the highest nFeeling, or the first seen on a tie. Two copies of one hero with feeling 30
        // and 80 leave only the 80 copy. Heroes without table data are skipped, and the result is
        // sorted by heroID.
        Dictionary<uint, DB_HERO_DATA> dbHeroDataList = new Dictionary<uint, DB_HERO_DATA>();

        foreach (DB_HERO_DATA aHeroData in GData.PlayerParams.m_Heros.Values)
        {
            _HERODATA_ heroDataData = _GAMEDATA_<uint, _HERODATA_>.GetData((uint)aHeroData.heroID);
            if (heroDataData == null)
            {
                continue;
            }

            if (heroDataData.Country == aCountry)
            {
                if (dbHeroDataList.ContainsKey(aHeroData.heroID))
                {
                    if (dbHeroDataList[aHeroData.heroID].nFeeling < aHeroData.nFeeling)
                        dbHeroDataList[aHeroData.heroID] = aHeroData;
                }
                else
                    dbHeroDataList.Add(aHeroData.heroID, aHeroData);
            }
        }

        var tmp = dbHeroDataList.Values.ToList();
        tmp.Sort((x, y) => x.heroID.CompareTo(y.heroID));
        return tmp;
    }

    /// <summary>
    /// Builds the gift order for the selected hero, which must be set. Owned items of type 1 or 21
    /// with a positive count are sorted by ItemID. They are then added in groups: items whose first
    /// uParam3 is this hero's id; items with no uParam3 target by uParam1[0] descending; items
    /// listing the hero in uParam2; then the rest. The first two groups cannot overlap and the last
    /// two skip items already added, so each item appears once.
    /// </summary>
    private List<DB_ITEM_DATA> GetGiftItems()
    {
        List<DB_ITEM_DATA> returnData = new List<DB_ITEM_DATA>();

        //取得道具資料
        List<DB_ITEM_DATA> allDataList = new List<DB_ITEM_DATA>();
        foreach (DB_ITEM_DATA dbItemData in GData.PlayerParams.m_Items.Values)
        {
            if (dbItemData.ItemData == null)
                continue;

            if (dbItemData.Num > 0)
            {
                if (dbItemData.ItemData.cType == 1 || dbItemData.ItemData.cType == 21)
                    allDataList.Add(dbItemData);
            }
        }

        uint heroID = m_SelectDBHero.HeroData.id;

        allDataList.Sort((x, y) => x.ItemID.CompareTo(y.ItemID));
        // ElementAtOrDefault gives 0 for an empty uParam3, so such items fall into the untargeted
        // group instead of throwing.
        returnData.AddRange(allDataList.FindAll(x => x.ItemData.uParam3.ElementAtOrDefault<uint>(0) != 0 && x.ItemData.uParam3[0] == heroID));
        // Items in this group must have at least one uParam1 value, since it is read for the sort.
        returnData.AddRange(allDataList.FindAll(x => x.ItemData.uParam3.ElementAtOrDefault<uint>(0) == 0).OrderByDescending(x => x.ItemData.uParam1[0]).ToList());
        returnData.AddRange(allDataList.FindAll(x => Array.Exists<uint>(x.ItemData.uParam2, y => y == m_SelectDBHero.HeroData.id) && !returnData.Contains(x)));
        returnData.AddRange(allDataList.FindAll(x => !returnData.Contains(x)));

        return returnData;
    }

    #region --UIFunction--
    /// <summary>
    /// Clicking an SD slot selects its hero unless the same heroID is already selected. It
    /// refreshes the info panel and stage map and rebuilds the gift list for the new hero; the SD
    /// slots stay as they are.
    /// </summary>
    private void HostelHeroSDClick(HostelHeroSD aHostelHeroSD)
    {
        if (m_SelectDBHero != null && m_SelectDBHero.heroID == aHostelHeroSD.m_DBhero.heroID)
            return;

        m_SelectDBHero = aHostelHeroSD.m_DBhero;
        SetHeroInfo();
        SetHeroMap();
        InitFeelItems();
    }

    /// <summary>
    /// Runs the back action and destroys the window; with no back action set, nothing happens.
    /// </summary>
    private void CloseWnd(GameObject obj)
    {
        if (m_BackAction != null)
        {
            m_BackAction();
            if (gameObject != null)
            {
                Destroy(gameObject);
            }

        }
    }

    /// <summary>
    /// Closes whichever side panel is open; the open methods allow only one at a time. Then it
    /// restores the hostel button sprite.
    /// </summary>
    private void CloseAllPanel()
    {
        if (m_GiftObj.activeSelf)
            CloseGift();
        else if (m_StageObj.activeSelf)
            CloseStage();
        else if (m_EnhanceObj.activeSelf)
            CloseAbilityEnhance();

        m_HostelSprite.spriteName = "0060";

    }
    /// <summary>
    /// Restores the tabs, page arrows and map depth, hides the gift panel and cancels every
    /// selected gift unit before emptying the selection list.
    /// </summary>
    private void CloseGift()
    {
        m_TabObj.SetActive(true);
        m_PageObj.SetActive(true);
        m_IsOpenMapObj = true;
       
        var pos = m_MapObj.transform.localPosition;
        m_MapObj.transform.localPosition = new Vector3(pos.x, pos.y, 0);
        m_GiftObj.SetActive(false);
        m_GiftSprite.spriteName = "0059";

        foreach (ItemUnit item in m_SelectFeelItemUnits)
        {
            item.SetMutiCancelSelect();
        }
        m_SelectFeelItemUnits.Clear();
    }
    /// <summary>
    /// Restores the tabs, page arrows and map depth and hides the stage panel.
    /// </summary>
    private void CloseStage()
    {
        m_TabObj.SetActive(true);
        m_PageObj.SetActive(true);
        m_IsOpenMapObj = true;

        var pos = m_MapObj.transform.localPosition;
        m_MapObj.transform.localPosition = new Vector3(pos.x, pos.y, 0);
        m_StageObj.SetActive(false);
        m_StageSprite.spriteName = "0059";
    }

    /// <summary>
    /// Opens the gift panel unless there is no selection or the hero's feeling is already at the
    /// maximum, in which case an alert shows. Other panels close first, and a panel already open is
    /// left as is.
    /// </summary>
    private void OpenGift()
    {
        if (m_SelectDBHero == null)
            return;

        if (m_SelectDBHero.nFeeling >= _GAMEDATA_<uint, _GAMEVAL_>.GetData(51u).Val1)
        {
            PopupWnd.Create(
               3006u,
               PopupWnd.MainType.Alert,
               PopupWnd.MinorType.Message).SetMessageData(3809u);
            return;
        }

        if (m_StageObj.activeSelf)
            CloseStage();
        if (m_EnhanceObj.activeSelf)
            CloseAbilityEnhance();

        if (m_GiftObj.activeSelf)
            return;

        //sprite change
        m_HostelSprite.spriteName = "0059";
        m_GiftSprite.spriteName = "0060";

        #region 開放地圖其他按鈕
        m_TabObj.SetActive(false);
        m_PageObj.SetActive(false);
        m_IsOpenMapObj = false;
        var pos = m_MapObj.transform.localPosition;
        // The map is pushed to z 500 while a panel is open; the close methods set it back to 0.
        m_MapObj.transform.localPosition = new Vector3(pos.x, pos.y, 500);
        m_DownPageBG.SetActive(false);
        m_DownPageBG3.SetActive(false);
        #endregion

        m_GiftObj.SetActive(true);
    }

    /// <summary>
    /// Same flow as OpenGift for the stage panel, but without the maximum-feeling check, so it
    /// opens at any feeling.
    /// </summary>
    public void OpenStage()
    {
        if (m_SelectDBHero == null)
            return;

        if (m_GiftObj.activeSelf)
            CloseGift();
        if (m_EnhanceObj.activeSelf)
            CloseAbilityEnhance();

        if (m_StageObj.activeSelf)
            return;

        //sprite change
        m_HostelSprite.spriteName = "0059";
        m_StageSprite.spriteName = "0060";

        #region 開放地圖其他按鈕
        m_TabObj.SetActive(false);
        m_PageObj.SetActive(false);
        m_IsOpenMapObj = false;
        var pos = m_MapObj.transform.localPosition;
        m_MapObj.transform.localPosition = new Vector3(pos.x, pos.y, 500);
        m_DownPageBG.SetActive(false);
        m_DownPageBG3.SetActive(false);
        #endregion

        m_StageObj.SetActive(true);
        m_StageObj.SetActive(true);
    }

    /// <summary>
    /// Server reply to a gift: replaces every list entry with the same unique ID and the selection
    /// if it matches. It refreshes the feeling labels, the gift list for the new counts and the
    /// stage locks. Reaching the maximum shows an alert and closes the gift panel, and the gain
    /// floats up and plays a voice unless one is already playing.
    /// </summary>
    public void GiftResponse(DB_HERO_DATA updateHero, int nAddFeel)
    {
        for (int cnt = 0; cnt < m_ShowHeros.Count; cnt++)
        {
            if (m_ShowHeros[cnt].lUniqueID == updateHero.lUniqueID)
            {
                m_ShowHeros[cnt] = updateHero;
            }
        }

        if (m_SelectDBHero.lUniqueID == updateHero.lUniqueID)
        {
            m_SelectDBHero = updateHero;
        }

        SetFeelNum();
        InitFeelItems();
        SetHeroMap();

        if (updateHero.nFeeling >= _GAMEDATA_<uint, _GAMEVAL_>.GetData(51u).Val1)
        {
            PopupWnd.Create(
                3006u,
                PopupWnd.MainType.Alert,
                PopupWnd.MinorType.Message).SetMessageData(3809u);
            CloseGift();
        }

        ShowAddFeel(nAddFeel);

        if (m_PlayFeelVoiceCoroutine == null)
            m_PlayFeelVoiceCoroutine = StartCoroutine(PlayFeelVoice());
    }

    /// <summary>
    /// Only positive gains are shown. The text starts at v3LastMousePosition with z -410 and moves
    /// 100 up with a random x offset between -50 and 50.
    /// </summary>
    private void ShowAddFeel(int nAddFeel)
    {
        if (nAddFeel > 0)
        {
            AddValue clone = AddValue.Create(transform, v3LastMousePosition);
            clone.Initialize("+" + nAddFeel
                            , clone.transform.localPosition + new Vector3(0f, 0f, -410f)
                            , clone.transform.localPosition + new Vector3(UnityEngine.Random.Range(-50f, 50f), 100f, -410f));
        }
    }

    /// <summary>
    /// Picks the voice by feeling ratio in steps of 0.2: 350 out of 1000 is 0.35, which selects
    /// pFeelVTalk2, and 0.8 or more selects pFeelVTalk5. A missing file name logs a warning and
    /// ends. The handle is cleared on every exit so GiftResponse can start the next voice.
    /// </summary>
    private IEnumerator PlayFeelVoice()
    {
        _HEROVOICE_ heroVoiceData = _GAMEDATA_<uint, _HEROVOICE_>.GetData(m_SelectDBHero.heroID);
        if (heroVoiceData != null)
        {
            string fileName = string.Empty;
            float feelPercent = (float)m_SelectDBHero.nFeeling / _GAMEDATA_<uint, _GAMEVAL_>.GetData(51u).Val1;
            if (feelPercent < 0.2f) fileName = heroVoiceData.pFeelVTalk1;
            else if (feelPercent < 0.4f) fileName = heroVoiceData.pFeelVTalk2;
            else if (feelPercent < 0.6f) fileName = heroVoiceData.pFeelVTalk3;
            else if (feelPercent < 0.8f) fileName = heroVoiceData.pFeelVTalk4;
            else fileName = heroVoiceData.pFeelVTalk5;

            if (string.IsNullOrEmpty(fileName))
            {
                Debug.LogWarning("_HEROVOICE_, Xml [pFeelVTalk] is Null (Or Empty). Xml ID : " + heroVoiceData.id);
                m_PlayFeelVoiceCoroutine = null;
                yield break;
            }

            AudioClip ac = GData.dataLoadManager.LoadAudioClip(fileName);

            if (ac != null)
            {
                GData.PlayVoice(ac,false);

                //wait for audio end, time.timescale cant used.
                yield return new WaitForSeconds(ac.length);
            }
        }
        m_PlayFeelVoiceCoroutine = null;
    }

    /// <summary>
    /// Server reply to a prick: replaces matching list entries and the selection and refreshes the
    /// feeling labels. Each active SD slot with a model that shows this hero updates and displays
    /// +1. The map and gift list stay untouched.
    /// </summary>
    public void PrickHeroResponse(DB_HERO_DATA updateHero)
    {
        for (int cnt = 0; cnt < m_ShowHeros.Count; cnt++)
        {
            if (m_ShowHeros[cnt].lUniqueID == updateHero.lUniqueID)
            {
                m_ShowHeros[cnt] = updateHero;
            }
        }

        if (m_SelectDBHero.lUniqueID == updateHero.lUniqueID)
        {
            m_SelectDBHero = updateHero;
        }

        SetFeelNum();
        foreach (HostelHeroSD hostelHeroSD in m_HostelHeroSDs)
        {
            if (hostelHeroSD.m_SmallHeroEquipAttach != null &&
                hostelHeroSD.gameObject.activeSelf &&
                hostelHeroSD.m_DBhero.lUniqueID == updateHero.lUniqueID)
            {
                hostelHeroSD.PrickHeroUpdate(updateHero);

                hostelHeroSD.ShowAddValue(1);
            }
        }
    }

    /// <summary>
    /// Fades a panel in: it is activated at alpha 0, then alpha rises by 0.1 per frame until it
    /// reaches 1, about ten frames. The object needs a UIPanel component.
    /// </summary>
    private IEnumerator ShowInEffect(GameObject go)
    {
        go.SetActive(true);

        UIPanel pa_go = go.GetComponent<UIPanel>();
        pa_go.alpha = 0;
        while (pa_go.alpha < 1)
        {
            pa_go.alpha += 0.1f;

            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Fades a panel out by 0.1 every 0.03 seconds from alpha 1, about ten steps, then deactivates
    /// it after one more frame.
    /// </summary>
    private IEnumerator ShowOutEffect(GameObject go)
    {
        UIPanel pa_go = go.GetComponent<UIPanel>();
        pa_go.alpha = 1;
        while (pa_go.alpha > 0)
        {
            pa_go.alpha -= 0.1f;

            yield return new WaitForSeconds(0.03f);
        }

        yield return new WaitForEndOfFrame();
        go.SetActive(false);
    }

    /// <summary>
    /// Undoes the team-window opening from MapPointObjDelegate: the menu returns to z 0 and the
    /// team window is destroyed.
    /// </summary>
    private void OnClickTeamBack(GameObject obj)
    {
        if (g_Instance != null)
            g_Instance.m_Menu.transform.localPosition = Vector3.zero;
        if (TeamWnd.g_Instance != null)
            Destroy(TeamWnd.g_Instance.gameObject);
    }

    /// <summary>
    /// Opens the Hostel help window in front of this one at z -500.
    /// </summary>
    private void OnClickHelpBnt(GameObject obj)
    {
        ExplanationWnd explanationWnd = ExplanationWnd.Create(transform, ExplanationWnd.ExplanationType.Hostel);
        explanationWnd.transform.localPosition = new Vector3(0, 0, -500);
    }

    #endregion

    #region --HeroGift--

    /// <summary>
    /// Posts one add-feel packet of type 1 for every owned hero that last gained feeling on a date
    /// other than the server's current date and is below the maximum. If no hero qualifies, nothing
    /// is sent.
    /// </summary>
    private void OnClickAddAllFeelButton()
    {
        foreach (DB_HERO_DATA dbHero in GData.PlayerParams.m_Heros.Values)
        {
            if (!DateTime.Equals(dbHero.feeling_time.Date, GData.ServerTime.Date))
            {
                if (dbHero.nFeeling < _GAMEDATA_<uint, _GAMEVAL_>.GetData(51u).Val1)
                {
                    C2M_HeroAddFeel c2M_HeroAddFeel = new C2M_HeroAddFeel();
                    c2M_HeroAddFeel.bAddFeelType = 1;
                    c2M_HeroAddFeel.lHeroUID = dbHero.lUniqueID;

                    MainScreenControll.g_Instance.PostPacket(c2M_HeroAddFeel, false);
                }
            }
        }
    }
    #endregion

    #region --StageDetail--
    /// <summary>
    /// Loads a stage detail window in front at z -1000 and keeps it in m_StageDetail for
    /// RefreshAchievementData. Its close handler goes on the back stack.
    /// </summary>
    public void OpenStageDetail(DB_MAP_DATA dbMapData)
    {
        m_StageDetail = GData.dataLoadManager.LoadUI<StageDetail>("THSGUIEx/MapWnd/StageDetail");
        m_StageDetail.transform.SetParent(transform);
        m_StageDetail.transform.localPosition = new Vector3(0, 0, -1000);
        m_StageDetail.SetMapData(dbMapData);
        g_Instance.m_MainScreenControll.m_BackEvent.Push(m_StageDetail.CloseWnd);
    }
    #endregion

    #region --FeelItem--

    /// <summary>
    /// Opens the amount popup for a gift item. On confirm, the entered value is parsed, and
    /// unparseable input sends nothing. If the total would pass the maximum feeling, a second
    /// confirm appears before SendGift; otherwise the gift is sent at once. The callback always
    /// returns true.
    /// </summary>
    private void OnClickFeelItemUnit(GameObject obj)
    {
        if (obj == null)
            return;

        ItemUnit unit = obj.GetComponent<ItemUnit>();
        if (unit == null || unit.m_DBItem == null)
            return;

        // "選擇要贈送的數量"
        PopupWnd.Function cancelAction = () =>
        {
            if (PopupWnd.g_Instance != null)
            {
                int tmpAmount;
                if (int.TryParse(PopupWnd.g_Instance.m_Value, out tmpAmount))
                {
                    // Feeling per item is uParam1[0] when the hero appears in uParam2, otherwise
                    // 1. Example: 50 per item, amount 3, current 900, maximum 1000 gives 1050,
                    // which asks first.
                    int amount = Array.Exists(unit.m_DBItem.ItemData.uParam2, x => x == m_SelectDBHero.heroID) ? (int)unit.m_DBItem.ItemData.uParam1[0] : 1;
                    if (m_SelectDBHero.nFeeling + amount * tmpAmount > _GAMEDATA_<uint, _GAMEVAL_>.GetData(51u).Val1)
                    {
                        PopupWnd.Function comfirmAction = () =>
                        {
                            SendGift(unit.m_DBItem, tmpAmount);
                            return true;
                        };

                        PopupWnd.Create(
                        3006u,
                        PopupWnd.MainType.Confirm,
                        PopupWnd.MinorType.Message,
                        comfirmAction).SetMessageData(3846u);
                    }
                    else
                    {
                        SendGift(unit.m_DBItem, tmpAmount);
                    }
                }
            }

            return true;
        };
        PopupWnd.Create(2554u,
            PopupWnd.MainType.Confirm,
            PopupWnd.MinorType.FeelItem,
            cancelAction).SetFeelItemData(m_SelectDBHero, unit.m_DBItem);
    }

    /// <summary>
    /// Shows item info after a long press, replacing any earlier info window, with the pressed
    /// item's ID and count.
    /// </summary>
    private void OnClickFeelItemUnitInfo()
    {
        if (m_DragItem == null || m_DragItem.m_DBItem == null)
            return;

        if (m_AwardInformation != null)
            Destroy(m_AwardInformation.gameObject);

        m_AwardInformation = AwardInformation.Create(transform);
        m_AwardInformation.transform.localPosition = new Vector3(0f, 0f, -1820f);
        m_AwardInformation.SetData(AwardInformation.GetRewardType.Item, m_DragItem.m_DBItem.ItemID, m_DragItem.m_DBItem.Num);
    }

    #endregion

    #region --AbilityEnhance--
    /// <summary>
    /// Opens the enhance panel for the selected hero after closing the other panels. The obj
    /// argument is not read, so IsDefine can pass null.
    /// </summary>
    private void OpenAbilityEnhance(GameObject obj)
    {
        if (m_SelectDBHero == null)
            return;

        if (m_EnhanceObj.activeSelf)
            return;

        if (m_StageObj.activeSelf)
            CloseStage();
        if (m_GiftObj.activeSelf)
            CloseGift();

        //sprite change
        m_HostelSprite.spriteName = "0059";
        m_EnhanceSprite.spriteName = "0060";

        #region 開放地圖其他按鈕
        m_TabObj.SetActive(false);
        m_PageObj.SetActive(false);
        m_IsOpenMapObj = false;
        Vector3 pos = m_MapObj.transform.localPosition;
        m_MapObj.transform.localPosition = new Vector3(pos.x, pos.y, 500);
        m_DownPageBG.SetActive(false);
        m_DownPageBG3.SetActive(false);
        #endregion

        m_EnhanceObj.SetActive(true);
        SetAbilityEnhanceInfo(m_SelectDBHero);
    }

    /// <summary>
    /// Computes the reached and completed counts, optionally switching the selection first.
    /// Example: feeling 600 against thresholds 100, 300, 500 and 800 gives three reached; with only
    /// nFeel_Hp and nFeel_Atk above zero, two are complete.
    /// </summary>
    private void ReachedFeel(DB_HERO_DATA heroDB = null)
    {
        if (heroDB != null)
            m_SelectDBHero = heroDB;

        m_ReachedFlag.Clear();
        _GAMEVAL_ needFeelLV = _GAMEDATA_<uint, _GAMEVAL_>.GetData(11101u);
        m_ReachedFlag.Add(m_SelectDBHero.nFeeling >= needFeelLV.Val1);
        m_ReachedFlag.Add(m_SelectDBHero.nFeeling >= needFeelLV.Val2);
        m_ReachedFlag.Add(m_SelectDBHero.nFeeling >= needFeelLV.Val3);
        m_ReachedFlag.Add(m_SelectDBHero.nFeeling >= needFeelLV.Val4);
        m_ReachedCount = m_ReachedFlag.FindAll(x => x == true).Count;
        var completeFlag = new List<bool>();
        completeFlag.Add(m_SelectDBHero.nFeel_Hp                    > 0);
        completeFlag.Add(m_SelectDBHero.nFeel_Atk                   > 0);
        completeFlag.Add(m_SelectDBHero.nFeel_Def                   > 0);
        completeFlag.Add(m_SelectDBHero.nFeel_Energy                > 0);
        m_CompleteCount = completeFlag.FindAll(x => x == true).Count;
    }
    
    /// <summary>
    /// Confirm callback of the CheckReachedFeel popup: opens the enhance panel and returns true.
    /// </summary>
    private bool IsDefine()
    {
        OpenAbilityEnhance(null);
        return true;
    }
    
    /// <summary>
    /// Prompts when more thresholds are reached than stats are complete. The message shows the last
    /// reached threshold in order. With the example in ReachedFeel, flags 0 to 2 are true, so the
    /// text uses Val3, 500.
    /// </summary>
    public void CheckReachedFeel(DB_HERO_DATA heroDB = null)
    {
        ReachedFeel(heroDB);
        if (m_ReachedCount != 0 && m_CompleteCount < m_ReachedCount)
        {
            string levelStr = string.Empty;
            _GAMEVAL_ needFeelLV = _GAMEDATA_<uint, _GAMEVAL_>.GetData(11101u);
            if (m_ReachedFlag[0])
            {
                levelStr = needFeelLV.Val1.ToString();
            }
            if (m_ReachedFlag[1])
            {
                levelStr = needFeelLV.Val2.ToString();
            }
            if (m_ReachedFlag[2])
            {
                levelStr = needFeelLV.Val3.ToString();
            }
            if (m_ReachedFlag[3])
            {
                levelStr = needFeelLV.Val4.ToString();
            }

            PopupWnd.Create(
                3849u,
                PopupWnd.MainType.Confirm, 
                PopupWnd.MinorType.Message, 
                IsDefine)
            .SetMessageData(string.Format(_STRINGDATA_.GetString(3850), m_SelectDBHero.HeroData.pName, levelStr));
        }
    }

    /// <summary>
    /// The first call creates one EnhanceCache per _FEELENHANCE_ row from the template in the
    /// enhance grid. Later calls, when the counts match, find each cache by data id and update it.
    /// A null hero gives feeling 0, but the last line reads heroDB.nFeeling, so callers pass a
    /// hero.
    /// </summary>
    public void SetAbilityEnhanceInfo(DB_HERO_DATA heroDB = null)
    {
        var enhanceDataList = _GAMEDATA_<uint, _FEELENHANCE_>.GetDataList();
        foreach (_FEELENHANCE_ tmpp in enhanceDataList)
        {
            if (m_EnhanceCacheList.Count == enhanceDataList.Count)
            {
                EnhanceCache copyObj = m_EnhanceCacheList.Find(r => r.GetDataID() == tmpp.id);
                if (copyObj == null)
                {
                    Debug.Log("Not Find copyobj : " + tmpp.id);
                    continue;
                }
                if (heroDB != null)
                {
                    copyObj.SetData(heroDB.nFeeling, tmpp.id);
                }
                else
                {
                    copyObj.SetData(0, tmpp.id);
                }
            }
            else
            {
                EnhanceCache enObj = Instantiate(m_EnhanceCache).GetComponent<EnhanceCache>();
                GameMainObject.InitTransform(m_EnhanceGrid.transform, enObj.transform);
                enObj.SetActive(true);
                if (heroDB != null)
                {
                    enObj.SetData(heroDB.nFeeling, tmpp.id);
                }
                else
                {
                    enObj.SetData(0, tmpp.id);
                }

                m_EnhanceCacheList.Add(enObj);
            }   
        }

        m_EnhanceGrid.repositionNow = true;
        m_HeroInfo.m_HeroName.color = GData.PlayerParams.GetFeelEnhanceColor(heroDB.nFeeling);
    }

    /// <summary>
    /// Styles an enhance button. It is white when enabled or opened and gray otherwise. Opened
    /// buttons use sprite "020" and string 3859, others sprite "023" and string 1020. Every call
    /// rebinds the click to ClickSendAbilityEnhanceData.
    /// </summary>
    private void SetEnhanceBtn(GameObject obj, UISprite sprite, UILabel label, bool enabledFlag, bool opened)
    {
        sprite.color = enabledFlag ? UnityEngine.Color.white : opened ? UnityEngine.Color.white : Color.gray;
        sprite.spriteName = opened ? "020" : "023";
        label.text = opened ? _STRINGDATA_.GetString(3859) : _STRINGDATA_.GetString(1020);
        
        UIEventListener.Get(obj).onClick = ClickSendAbilityEnhanceData;
    }

    private void ClickSendAbilityEnhanceData(GameObject obj)
    {
    }

    private bool SendC2M_SendFeelEnhance()
    {
        return true;
    }

    /// <summary>
    /// Restores the tabs, page arrows and map depth and hides the enhance panel.
    /// </summary>
    private void CloseAbilityEnhance()
    {
        m_TabObj.SetActive(true);
        m_PageObj.SetActive(true);
        m_IsOpenMapObj = true;

        var pos = m_MapObj.transform.localPosition;
        m_MapObj.transform.localPosition = new Vector3(pos.x, pos.y, 0);
        m_EnhanceObj.SetActive(false);
        m_EnhanceSprite.spriteName = "0059";
    }
    #endregion

    #region --Tutorial--
    /// <summary>
    /// Tutorial step: clicks the first SD slot; it does nothing when the array is empty or the
    /// first slot is null.
    /// </summary>
    public void TutorialClickSD()
    {
        HostelHeroSD temm = m_HostelHeroSDs.FirstOrDefault();
        if (temm == null)
        {
            return;
        }
        temm.OnClickSD();
    }
    #endregion
}
