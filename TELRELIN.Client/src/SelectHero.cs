/*
 * Shows the player's heroes in a scrollable grid of reused rows, so another screen can pick one or
 * several of them, with job filters, sorting and rules that depend on which screen opened it.
 * Create loads the prefab and stores the create type, selection limit, sort type and owner hero.
 * It then runs Init, which wires the buttons and job icons and restores the saved job filter.
 * SelectHeroList builds the filtered source lists. Order runs a coroutine that sorts them into
 * m_DBHeroDataList and resets the wrap content, and the wrap callback set up in Awake binds six
 * entries per row on demand. Taps go through ClickOnItem into m_NewNowSelectList and leave through
 * the events, with ClickOK handing over multi-selections.
 */
using TELRELIN;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The window ends in one of two ways. ClickClose, OnBackBtn, the owner hero's function button and
/// the tutorial shortcut destroy it. ClickOK, opening hero details and a single pick in the
/// big-icon list only deactivate it.
/// </summary>
public class SelectHero : BaseWnd
{
    /// <summary>
    /// PlayerPrefs key that holds the last chosen job filter as an OrderObject.HeroOrderType value;
    /// 0 is written whenever no job is selected.
    /// </summary>
    public const string SELECT_HERO_JOB = "TBS-SelectHeroJobKey";

    public UILabel m_TitleLabel;
    public UIGrid m_HerosGrid;
    /// <summary>
    /// Job filter icons. Init maps each icon by its sprite name to a job, and SelectHeroList marks
    /// the active one by appending "_Bright" to that name, so the names must be the plain job names
    /// when Init runs.
    /// </summary>
    public UISprite[] m_JobIcon = new UISprite[6];
    public UISprite m_Line;
    public UIGrid m_FragmentsGrid;
    public UIScrollView m_Scroll;
    public UISlider m_Slider;
    public UILabel m_HeroNum;

    /// <summary>
    /// Fragment units now shown in m_FragmentsGrid. AddFragmentUnitS rebuilds it from scratch, and
    /// it is counted for the header number and the empty hint.
    /// </summary>
    List<FragmentExchangeUnit> m_FranmentUnitList = new List<FragmentExchangeUnit>();

    public const int ITEM_OBJ_CNT = 40;
    public GameObject m_OKBtn;
    public GameObject m_SelectAllHeroBtn;

    [HideInInspector]
	public GameObject m_LastWnd = null;

    /// <summary>
    /// Sorted and filtered heroes that are actually displayed. The wrap callback reads six entries
    /// per row from it, so OrderUpHeroData must rebuild it before the wrap content is reset.
    /// </summary>
    [HideInInspector]
    public List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA> m_DBHeroDataList = new List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA>();

    /// <summary>
    /// Selection mode. 1 picks a single hero and then drops the OnClickItem subscribers. 0 forwards
    /// every tap to OnClickItem without tracking it. Any larger value toggles heroes in and out of
    /// m_NewNowSelectList up to that count.
    /// </summary>
    public int m_nSelectLimit = 1;
    /// <summary>
    /// Current picks in the order they were made. A hero's index in this list is the number passed
    /// to SetMutiSelect, and ShowExploreBossWinner reads the first two entries.
    /// </summary>
    public List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA> m_NewNowSelectList = new List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA>();

    public GameObject m_NullJobHero;
    /// <summary>
    /// Hero looked up from the heroUID passed to Create, or null. In party screens its unit gets a
    /// function button instead of a select handler and it sorts first.
    /// </summary>
    private TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA m_OwnerHero;

    /// <summary>
    /// When nonzero, OrderUpHeroData keeps only heroes whose heroID equals this value.
    /// </summary>
    [HideInInspector]
    public uint m_ChangeExclusiveID;
    /// <summary>
    /// Initial sort key that Init hands to OrderObject.
    /// </summary>
    private OrderObject.HeroOrderType m_HeroOrderType;
    private OrderObject m_OrderObject;
    private CreateType m_CreateType;
    private int m_JobKey;
    public UIWrapContent m_WrapContent;
    protected const int ROW_OBJ_CNT = 5;
    /// <summary>
    /// Pool of reused rows built in Awake. Only these units exist, so any search over them sees
    /// just the heroes currently bound to a row.
    /// </summary>
    protected List<HeroRowList> m_RowListObjS = new List<HeroRowList>();

    /// <summary>
    /// Maps each job key to whether its filter is on; Init fills it from the icons. SelectHeroList
    /// and SelectAllHeroList clear every flag before setting one, so at most one job is on at a
    /// time.
    /// </summary>
    SortedList<int, bool> m_HeroTypeSelects = new SortedList<int, bool>();

    public event Action<SelectHero, HeroUnit> OnEmpty;
    public event Action<SelectHero, HeroUnit> OnSetData;
    /// <summary>
    /// Raised on a tap. In single-select mode it fires once and then every subscriber is dropped,
    /// so a caller must subscribe again for another pick.
    /// </summary>
    public event Action<SelectHero, HeroUnit> OnClickItem;
    public event Action<SelectHero, HeroUnit> OnDragItem;
    /// <summary>
    /// Raised by ClickOK with an array copy of the current picks, then cleared.
    /// </summary>
    public event Action<SelectHero, TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA[]> OnClickMultiItem;
    public event Action OnClose;
    /// <summary>
    /// Raised by the owner hero's function button just before the window is destroyed.
    /// </summary>
    public event Action<HeroUnit> OnUnitFunc;

    /// <summary>
    /// Identifies the calling screen, and drives filtering, sorting, markers and back navigation
    /// throughout the class. HeroDetail is pinned to 7, so 6 is skipped and the members after it
    /// continue from 8.
    /// </summary>
    public enum CreateType : byte
    {
        None,
        HeroEquip,
        HeroExceed,
        HeroUpgrade,
        Party,
        HeroMerge,
		HeroDetail = 7,	
        HeroRankUp,
        SecretLab,  //秘密研究所
        MyDataDetail,
        DrawEquip,
        PartyPVP,

        Explore,
        GuildGym,
		Fragment
    }

    /// <summary>
    /// Builds the five-row pool and binds the wrap content callbacks. The rows stay empty until
    /// Order sets minIndex and resets the wrap content.
    /// </summary>
    protected void Awake()
    {
        // Each row forwards its taps to ClickOnItem and its drags to the shared scroll view.
        for (int i = 0; i < 5; i++)
        {
            HeroRowList obj = HeroRowList.Create(m_WrapContent.transform, new Vector3(-300, 0, -2));
            obj.name = "HeroRowList" + i;
            obj.m_Drag.scrollView = m_Scroll;
            obj.OnClickObj += ClickOnItem;
            m_RowListObjS.Add(obj);
        }

        // Culling and hiding of inactive items are turned off, so that only the callback below
        // decides which rows are active.
        m_WrapContent.cullContent = false;
        m_WrapContent.hideInactive = false;

        // Called for each row the wrap content places. With init set it only activates the row.
        // Otherwise realIndex, which is 0 for the top row and counts down, picks which slice of
        // m_DBHeroDataList the row shows.
        m_WrapContent.onInitializeItem = (GameObject go, int wrapIndex, int realIndex, bool init) =>
        {
            if (init)
            {
                go.SetActive(true);
                return;
            }

            // Rows start six entries apart. With maxIndex 0, realIndex 0 gives index 0 and
            // realIndex -2 gives index 12, so that row shows entries 12 to 17.
            int index = -(realIndex - m_WrapContent.maxIndex) * 6;

            // Rows past the data or outside the current index range are hidden. For example, with
            // 13 heroes minIndex is -3, and realIndex -3 gives index 18, which is past the list,
            // so that row is hidden.
            if (m_DBHeroDataList.Count == 0
                || index >= m_DBHeroDataList.Count
                || realIndex > m_WrapContent.maxIndex
                || realIndex < m_WrapContent.minIndex)
            {
                go.SetActive(false);
                return;
            }
            else
            {
                go.SetActive(true);
            }

            HeroRowList rowHeroList = go.GetComponent<HeroRowList>();
            if (rowHeroList == null)
            {
                return;
            }

            for (int i = 0; i < rowHeroList.selectObjS.Length; i++)
            {
                HeroUnit unit = rowHeroList.selectObjS[i];
                TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA db = null;
                // Slots past the end of the list keep db null and are hidden below, which blanks
                // the tail of the last row.
                if (i + index < m_DBHeroDataList.Count) 
                {
                    db = m_DBHeroDataList[i + index];
                }
                
                // Units are reused across rows, so the old data is cleared before rebinding.
                unit.ResetData();

                if (db == null)
                {
					UnityEngineExtension.SetActive(unit, false);
                }
                else
                {
				    UnityEngineExtension.SetActive(unit, true);
                    // Selection marks are cleared here; UpdateSelectList reapplies them from
                    // m_NewNowSelectList at the end of the callback.
                    unit.m_Select.SetActive(false);
                    unit.SetOnSelectObjActive(false);

				    // In party, PVP party and guild gym screens the owner hero gets a function
				    // button, labelled with string 3027, that calls OnHeroUnit_FuncBtnClick. It is
				    // given no m_ClickFunc.
				    if (m_OwnerHero != null && m_OwnerHero.lUniqueID == db.lUniqueID)
				    {
					    switch (m_CreateType)
					    {
                            case CreateType.Party:
                            case CreateType.PartyPVP:
                            case CreateType.GuildGym:
						        unit.SetData(db, false, OnHeroUnit_FuncBtnClick, TELRELIN.GameData._STRINGDATA_.GetString(3027));
                                break;
					    }
				    }
                    else
                    {
					    unit.SetData(db, false);
					    unit.m_ClickFunc = ClickOnItem;

                        // The personal info screen highlights the hero currently used as the chat
                        // picture.
                        if (m_CreateType == CreateType.MyDataDetail)
                        {
                            unit.SetOnSelectObjActive(db.heroID == GData.PlayerParams.m_ChatPicXid);
                        }
                    }

                    unit.HeroJobSprite(db);
                    unit.OrderLabel((OrderObject.HeroOrderType)m_OrderObject.m_Index);
                }

                // A long press opens the detail window, except when the list is already in hero
                // detail or fragment mode.
                if (m_CreateType != CreateType.HeroDetail && m_CreateType != CreateType.Fragment)
                {
					unit.m_PressFunc = OpenHeroDetailWnd;
				}
                SetUnitExclamationMarkAndNewIcon(unit);
            }
            // Rebinding can change which slots are active, so the row grid repositions and the
            // selection marks are reapplied for the newly bound heroes.
            rowHeroList.m_Grid.repositionNow = true;
            UpdateSelectList();
        };

        // Slider and wrap content mirror each other: scrolling moves the slider, and dragging the
        // slider sets the view value.
        m_WrapContent.onValueChange = () =>
        {
            m_Slider.value = m_WrapContent.value;
        };

		// A one-row range until StartcortineOrder sets minIndex from the real row count.
		m_WrapContent.maxIndex = 0;
		m_WrapContent.minIndex = -1;

        // The slider starts invisible; StartcortineOrder gives it full alpha once there are more
        // than 12 heroes.
        m_Slider.alpha = 0;
        m_Slider.value = 0;
        m_Slider.onChange.Add(new EventDelegate(() =>
        {
            m_WrapContent.SetViewValue(m_Slider.value);
        }));
    }

    /// <summary>
    /// Adds status markers to a freshly bound unit, depending on the calling screen. m_Mark matters
    /// beyond its look: ClickOnItem ignores any unit whose mark is active, so marked heroes cannot
    /// be picked there.
    /// </summary>
    void SetUnitExclamationMarkAndNewIcon(HeroUnit heroUnit)
    {
        switch (m_CreateType)
        {
            case CreateType.Party:
                // Party screen. An exploring hero gets a blue flag (string 4236) and the blocking
                // mark. A hero already in the team gets a red flag (string 3029) and the mark. The
                // team check and the clearing of the flag only happen while TeamWnd exists.
                if (heroUnit.m_DBHeroData == null)
                {
                    return;
                }
                else if(GData.PlayerParams.IsExploreHero(heroUnit.m_DBHeroData.lUniqueID))
                {
                    heroUnit.m_FlagLabel.color = Color.blue;
                    heroUnit.m_FlagLabel.text = TELRELIN.GameData._STRINGDATA_.GetString(4236);
                    UnityEngineExtension.SetActive(heroUnit.m_FlagLabel, true);
                    heroUnit.m_Mark.SetActive(true);
                }
                else if (TeamWnd.g_Instance != null)
                {
                    // Only team slots that hold a hero with a positive unique ID count as being in
                    // the party.
                    List<long> InPartyHeroUids = TeamWnd.g_Instance.m_cuiTeamHeroList.FindAll((x) => (x.m_dbHeroData != null && x.m_dbHeroData.lUniqueID > 0)).Select((x) => x.m_dbHeroData.lUniqueID).ToList();
                    if (InPartyHeroUids.Any((x) => x == heroUnit.m_DBHeroData.lUniqueID))
                    {
                        heroUnit.m_FlagLabel.color = Color.red;
                        heroUnit.m_FlagLabel.text = TELRELIN.GameData._STRINGDATA_.GetString(3029);
                        UnityEngineExtension.SetActive(heroUnit.m_FlagLabel, true);
                        heroUnit.m_Mark.SetActive(true);
                    }                        
                    else
                    {
                        UnityEngineExtension.SetActive(heroUnit.m_FlagLabel, false);
                        heroUnit.m_Mark.SetActive(false);
                    }
                }
                break;
            // Same team check as Party but without the exploration test, so exploring heroes stay
            // selectable for PVP.
            case CreateType.PartyPVP:
                if (heroUnit.m_DBHeroData == null)
                {
                    return;
                }                
                else if (TeamWnd.g_Instance != null)
                {
                    List<long> InPartyHeroUids = TeamWnd.g_Instance.m_cuiTeamHeroList.FindAll((x) => (x.m_dbHeroData != null && x.m_dbHeroData.lUniqueID > 0)).Select((x) => x.m_dbHeroData.lUniqueID).ToList();
                    if (InPartyHeroUids.Any((x) => x == heroUnit.m_DBHeroData.lUniqueID))
                    {
                        heroUnit.m_FlagLabel.color = Color.red;
                        heroUnit.m_FlagLabel.text = TELRELIN.GameData._STRINGDATA_.GetString(3029);
                        UnityEngineExtension.SetActive(heroUnit.m_FlagLabel, true);
                        heroUnit.m_Mark.SetActive(true);
                    }                        
                    else
                    {
                        UnityEngineExtension.SetActive(heroUnit.m_FlagLabel, false);
                        heroUnit.m_Mark.SetActive(false);
                    }
                }
                break;
            case CreateType.HeroEquip:
                // Calls ShowNew once for every unowned equipment that fits this hero and is new
                // for it, so one match is enough for the badge.
                var NoSetEquips = GData.PlayerParams.GetNoSetEquipS();//获取无主并且可穿戴的装备列表
                foreach (var EquipData in NoSetEquips)
                {
                    if(heroUnit.m_DBHeroData != null && GData.PlayerParams.IsCanEquip(heroUnit.m_DBHeroData,EquipData) && GData.PlayerParams.IsNewHeroEquip(heroUnit.m_DBHeroData,EquipData))
                    {
                        //标记
                        heroUnit.ShowNew();
                    }
                }
                break;
            // The hero detail list badges the heroes that are flagged as new.
            case CreateType.HeroDetail:
                if (heroUnit.m_DBHeroData != null && GData.PlayerParams.IsNewHero(heroUnit.m_DBHeroData))
                {
                    //标记
                    heroUnit.ShowNew();
                }
                break;
            // The exclamation mark follows whether this hero can exceed right now.
            case CreateType.HeroExceed:
                if (heroUnit.m_DBHeroData != null)
                {
                    //显示感叹号
                    heroUnit.SetExclamationMark(GData.PlayerParams.IsHeroCanExceed(heroUnit.m_DBHeroData));
                }
                break;
            // The exclamation mark follows whether this hero can upgrade right now.
            case CreateType.HeroRankUp:
                if (heroUnit.m_DBHeroData != null)
                {
                    //显示感叹号
                    heroUnit.SetExclamationMark(GData.PlayerParams.IsHeroCanUpgrade(heroUnit.m_DBHeroData));
                }
                break;
            // Exploration. The flag and mark are reset first because units are reused. An
            // exploring hero gets the blue flag and the blocking mark. A hero with any nonzero
            // acParty entry gets the red flag but no mark, so it can still be tapped and then goes
            // through the confirm popup in CheckPartyHeroToExplore.
            case CreateType.Explore:
                if (heroUnit.m_DBHeroData == null)
                {
                    return;
                }
                heroUnit.m_FlagLabel.gameObject.SetActive(false);
                heroUnit.m_Mark.SetActive(false);
                if (GData.PlayerParams.IsExploreHero(heroUnit.m_DBHeroData.lUniqueID))
                {
                    heroUnit.m_FlagLabel.color = Color.blue;
                    heroUnit.m_FlagLabel.text = TELRELIN.GameData._STRINGDATA_.GetString(4236);
                    UnityEngineExtension.SetActive(heroUnit.m_FlagLabel, true);
                    heroUnit.m_Mark.SetActive(true);
                }                
                else
                {
                    foreach (var heroId in heroUnit.m_DBHeroData.acParty)
                    {
                        if(heroId != 0)
                        {
                            heroUnit.m_FlagLabel.color = Color.red;
                            heroUnit.m_FlagLabel.text = TELRELIN.GameData._STRINGDATA_.GetString(3029);
                            UnityEngineExtension.SetActive(heroUnit.m_FlagLabel, true);
                            break;
                        }
                    }
                }
                break;
        }

    }

    /// <summary>
    /// Left empty, so the base Start does not run; the setup happens in Create and Init.
    /// </summary>
    protected override void Start() 
    {
	
	}

    /// <summary>
    /// Rows needed at six heroes per row, rounded up. For 13 heroes DivRem gives 2 with remainder
    /// 1, so 3 rows; an empty list gives 0.
    /// </summary>
    protected int rowCount
    {
        get { int rest, rVal = Math.DivRem(m_DBHeroDataList.Count, 6, out rest); if (rest > 0) { rVal++; } if (rVal < 0) { rVal = 1; } return rVal; }
    }

    /// <summary>
    /// Runs from Create after the create type, limit and sort type are set, since SetScrollType,
    /// the OK button and the ordering all read them.
    /// </summary>
    protected override void Init()
    {
        base.Init();
		// The OK handler is added with +=, while the select-all handler replaces any existing one.
		UIEventListener.Get(m_OKBtn).onClick += ClickOK;
        UIEventListener.Get(m_SelectAllHeroBtn).onClick = SelectAllHeroList;

        SetScrollType();
        // The OK button is only switched on for multi-select; for limits 0 and 1 it keeps whatever
        // state the prefab has.
        if (m_nSelectLimit != 1 && m_nSelectLimit != 0)
        {
            m_OKBtn.SetActive(true);
        }

        // The order object gets Order as its callback, so a new sort rebuilds the list.
        m_OrderObject = OrderObject.Create(transform, new Vector3(540, 228, -80), OrderObject.OrderType.Hero, Order);
        m_OrderObject.Order((int)m_HeroOrderType, false);

        // Each recognised icon registers its job in m_HeroTypeSelects with the filter off, plus a
        // click handler that toggles it. An icon whose sprite name matches none of the six jobs
        // gets no entry. Two icons with the same name would make SortedList.Add throw.
        foreach (UISprite icon in m_JobIcon)
        {
            if (icon.spriteName == "Archer")
            {
                m_HeroTypeSelects.Add((int)OrderObject.HeroOrderType.Archer, false);
                UIEventListener.Get(icon.gameObject).onClick = (go) =>
                {
                    SelectHeroList(OrderObject.HeroOrderType.Archer);
                };
            }
            else if (icon.spriteName == "Caster")
            {
                m_HeroTypeSelects.Add((int)OrderObject.HeroOrderType.Caster, false);
                UIEventListener.Get(icon.gameObject).onClick = (go) =>
                {
                    SelectHeroList(OrderObject.HeroOrderType.Caster);
                };
            }
            else if (icon.spriteName == "Pope")
            {
                m_HeroTypeSelects.Add((int)OrderObject.HeroOrderType.Pope, false);
                UIEventListener.Get(icon.gameObject).onClick = (go) =>
                {
                    SelectHeroList(OrderObject.HeroOrderType.Pope);
                };
            }
            else if (icon.spriteName == "Priest")
            {
                m_HeroTypeSelects.Add((int)OrderObject.HeroOrderType.Priest, false);
                UIEventListener.Get(icon.gameObject).onClick = (go) =>
                {
                    SelectHeroList(OrderObject.HeroOrderType.Priest);
                };
            }
            else if (icon.spriteName == "Rider")
            {
                m_HeroTypeSelects.Add((int)OrderObject.HeroOrderType.Rider, false);
                UIEventListener.Get(icon.gameObject).onClick = (go) =>
                {
                    SelectHeroList(OrderObject.HeroOrderType.Rider);
                };
            }
            else if (icon.spriteName == "Saber")
            {
                m_HeroTypeSelects.Add((int)OrderObject.HeroOrderType.Saber, false);
                UIEventListener.Get(icon.gameObject).onClick = (go) =>
                {
                    SelectHeroList(OrderObject.HeroOrderType.Saber);
                };
            }
            icon.alpha = 1;
        }

        // During the tutorial the saved filter is reset, so every hero is listed.
        if (TutorialWnd.g_Instance != null)
        {
            PlayerPrefs.SetInt(SELECT_HERO_JOB, 0);
        }    
        // Applies the saved job. Toggling from the all-off state turns that job on. A saved value
        // that matches no icon leaves every job off, and the full list is shown.
        m_JobKey = PlayerPrefs.GetInt(SELECT_HERO_JOB, 0);
        SelectHeroList((OrderObject.HeroOrderType)m_JobKey);
    }

    /// <summary>
    /// Handles a tap on a hero unit according to m_nSelectLimit, then refreshes all selection
    /// marks.
    /// </summary>
    protected void ClickOnItem(HeroUnit itemObj)
    {
        if (itemObj == null)
        {
            return;
        }

        // Marked units, those in the team or exploring, ignore taps.
        if(itemObj.m_Mark.activeInHierarchy)
        {
            return;
        }

        // Single pick. It acts only while someone listens: it highlights just this unit, raises
        // the event and drops every subscriber, so later taps do nothing until someone subscribes
        // again.
        if (m_nSelectLimit == 1)
        {
            if (OnClickItem != null)
            {
                foreach (HeroRowList obj in m_RowListObjS)
                {
                    foreach (HeroUnit unitObj in obj.selectObjS)
                    {
                        unitObj.m_Select.SetActive(false);
                    }
                }

                itemObj.m_Select.SetActive(true);

                OnClickItem(this, itemObj);
                OnClickItem = null;
                m_NewNowSelectList.Clear();
                m_NewNowSelectList.Add(itemObj.m_DBHeroData);
            }
        }
        else if (m_nSelectLimit == 0) //Custom function for m_nSelectLimit == 0
        {
            if (OnClickItem != null)
            {
                OnClickItem(this, itemObj);
            }
        }
        else
        {
            // Multi pick toggles. A picked hero is removed and its mark cleared right here,
            // because UpdateSelectList clears nothing once the list is empty. A new hero is added
            // while the count is below the limit, unless the exploration check takes over. At the
            // limit only exploration warns with a popup.
            if (m_NewNowSelectList.Contains(itemObj.m_DBHeroData))
            {
                m_NewNowSelectList.Remove(itemObj.m_DBHeroData);
                itemObj.SetMutiCancelSelect();
            }
            else if (m_NewNowSelectList.Count < m_nSelectLimit)
            {
                if(!CheckPartyHeroToExplore(itemObj.m_DBHeroData))
                {
                    m_NewNowSelectList.Add(itemObj.m_DBHeroData);
                }
            }
            else if(m_NewNowSelectList.Count == m_nSelectLimit)
            {
                if (m_CreateType == CreateType.Explore)
                {
                    PopupWnd.Create(3006u, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null).SetMessageData(4240);
                }
            }

            // The boss win chance shown in the top bar follows every change to the picks.
            if(m_CreateType == CreateType.Explore)
            {
                ShowExploreBossWinner();
            }
        }
        UpdateSelectList();
    }

    /// <summary>
    /// Applies only in exploration and only to a hero that is in a party. It shows a confirm popup
    /// and returns true, so the caller does not add the hero; the popup's function later adds it,
    /// refreshes the marks and updates the win chance. In every other case it returns false and the
    /// caller adds the hero directly.
    /// </summary>
    bool CheckPartyHeroToExplore(TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA data)
    {
        if(m_CreateType == CreateType.Explore && data.GetInParty().Count > 0)
        {
            PopupWnd.Function func = () =>
            {
                m_NewNowSelectList.Add(data);
                UpdateSelectList();
                ShowExploreBossWinner();
                return true;
            };
            PopupWnd.Create(144u, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message, func).SetMessageData(TELRELIN.GameData._STRINGDATA_.GetString(7029));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reapplies selection marks to the bound units from m_NewNowSelectList; this is needed after
    /// every rebind because units are reused. With an empty list nothing is touched.
    /// </summary>
    protected void UpdateSelectList()
    {
        // Multi mode. The unit of the i-th pick gets SetMutiSelect(i): picks [A, B] mark A with 0
        // and B with 1. Bound units that are not in the list are cleared.
        if (m_nSelectLimit > 1)
        {
            for (int i = 0; i < m_NewNowSelectList.Count; i++)
            {
                foreach (HeroRowList obj in m_RowListObjS)
                {
                    foreach (HeroUnit unitObj in obj.selectObjS)
                    {
                        if (unitObj != null && unitObj.m_DBHeroData != null)
                        {
                            if (unitObj.m_DBHeroData.lUniqueID == m_NewNowSelectList[i].lUniqueID)
                            {
                                unitObj.SetMutiSelect(i);
                            }
                            else if (!m_NewNowSelectList.Any((x) => x.lUniqueID == unitObj.m_DBHeroData.lUniqueID))
                            {
                                unitObj.SetMutiCancelSelect();
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // Single mode. Each bound unit's select frame is on only if the unit matches the pick;
            // with several entries in the list, the last one decides for each unit.
            for (int i = 0; i < m_NewNowSelectList.Count; i++)
            {
                foreach (HeroRowList obj in m_RowListObjS)
                {
                    foreach (HeroUnit unitObj in obj.selectObjS)
                    {
                        if (unitObj != null && unitObj.m_DBHeroData != null)
                        {
                            unitObj.m_Select.SetActive(unitObj.m_DBHeroData.lUniqueID == m_NewNowSelectList[i].lUniqueID);
                        }
                    }
                }
            }
        }
    }

	/// <summary>
	/// Long-press handler. It gives HeroRefreshController.Set an action that opens the hero detail
	/// window for the unit's hero and hides this window.
	/// </summary>
	void OpenHeroDetailWnd(HeroUnit unit)
	{
		if(unit == null || unit.m_DBHeroData == null)
		{
			return;
		}

        Action act = () =>
        {
            HeroDetailWnd wnd = HeroDetailWnd.CreateHeroDetailWnd();
            wnd.transform.SetParent(MainScreenControll.g_Instance.transform);
            wnd.transform.localPosition = new Vector3(0, 0, -800);
            wnd.setHeroData(unit.m_DBHeroData);
            MainScreenControll.g_Instance.m_NowWnd = wnd;

            // The back stack is trimmed before the detail window's entry is pushed. There is one
            // pop for this window and one more for each caller screen named below, so going back
            // from the details runs DetailWndBackPush.
            MainScreenControll.g_Instance.m_BackEvent.Pop();

            if (m_CreateType == CreateType.SecretLab)            //研究所选取武将回退事件
            {
                MainScreenControll.g_Instance.m_BackEvent.Pop();        //截掉研究所选择武将界面
            }
            else if (m_CreateType == CreateType.Party || m_CreateType == CreateType.PartyPVP)       //编队中选取武将回退事件
            {
                MainScreenControll.g_Instance.m_BackEvent.Pop();        //截掉编队中选择武将界面
            }
            else if (m_CreateType == CreateType.MyDataDetail)
            {
                MainScreenControll.g_Instance.m_BackEvent.Pop();        //截掉个人信息的界面
                // Opened from the personal info screen, the details are parented to that screen
                // instead, at depth -100 rather than -800.
                wnd.transform.SetParent(MyDataDetail.g_Instance.transform);
                wnd.transform.localPosition = new Vector3(0, 0, -100);
            }
            MainScreenControll.g_Instance.m_BackEvent.Push(DetailWndBackPush);       //详细信息  回退事件
            // The window is only hidden, not destroyed, so its fields keep their values.
            gameObject.SetActive(false);
        };
        HeroRefreshController.Set(act);
    }

    /// <summary>
    /// Back handler pushed for the detail window. It calls the originating screen's select entry
    /// point with null (for exploration, OpenSelectHero) and then destroys the detail window.
    /// Create types without a case only destroy the details.
    /// </summary>
    void DetailWndBackPush(GameObject obj)
    {
        switch (m_CreateType)
        {
            case CreateType.HeroExceed:
                if (HeroExceedWnd.g_Instance != null)
                {
                    HeroExceedWnd.g_Instance.SelectMainHero(null);
                }

                break;

            case CreateType.SecretLab:
                if (LaboratoryWnd.g_Instance != null)
                {
                    LaboratoryWnd.g_Instance.DoSelectHero(null);
                }

                break;

            case CreateType.HeroUpgrade:
                if (HeroLevelUpWnd.g_Instance != null)
                {
                    HeroLevelUpWnd.g_Instance.OnClickMainHero(null);
                }
                break;

            case CreateType.HeroRankUp:
                if (HeroRankUpWnd.g_Instance != null)
                {
                    HeroRankUpWnd.g_Instance.SelectMainHero(null);
                }
                break;

            case CreateType.MyDataDetail:
                if (MyDataDetail.g_Instance != null)
                {
                    MyDataDetail.g_Instance.ClickSetAssister(null);
                }
                break;

            case CreateType.Party:
            case CreateType.PartyPVP:
                if (TeamWnd.g_Instance != null)
                {
                    TeamWnd.g_Instance.OnTap_SelectTeamHero(null);
                }

                break;

            case CreateType.Explore:
                if (ExploreWnd.g_Instance != null)
                {
                    ExploreWnd.g_Instance.OpenSelectHero();
                }
                break;
        }

        if (HeroDetailWnd.g_Instance != null)
        {
            Destroy(HeroDetailWnd.g_Instance.gameObject);
        }
    }

    /// <summary>
    /// Hands a copy of the picks to the multi-select listener, drops that listener and hides the
    /// window; m_NewNowSelectList itself is kept.
    /// </summary>
    protected void ClickOK(GameObject go)
    {
        if (OnClickMultiItem != null)
        {
            OnClickMultiItem(this, m_NewNowSelectList.ToArray());
        }
        OnClickMultiItem = null;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Close notifies OnClose before destroying; OnBackBtn below destroys the window without
    /// notifying anyone.
    /// </summary>
    public void ClickClose(GameObject go)
    {
        if (OnClose != null)
        {
            OnClose();
        }
        Destroy(gameObject);
    }

    public void OnBackBtn(GameObject obj)
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Toggles one job filter and switches all the others off. For example, with Archer on, tapping
    /// Archer turns every job off and saves 0. Tapping Caster instead turns Caster on, turns Archer
    /// off and saves the Caster value.
    /// </summary>
    public void SelectHeroList(OrderObject.HeroOrderType type)
    {
        bool bSelect = true;
        // TryGetValue writes false when the key is missing, so the initial true is never kept. A
        // missing key then toggles to true, but the ContainsKey check below stops it from being
        // stored.
        m_HeroTypeSelects.TryGetValue((int)type, out bSelect);
        bSelect = !bSelect;
        // Keys are copied first, because setting values through the indexer while enumerating the
        // SortedList's own key collection would invalidate the enumerator.
        List<int> keys = new List<int>();
        keys.AddRange(m_HeroTypeSelects.Keys.ToList());
        foreach(int key in keys)
        {
            m_HeroTypeSelects[key] = false;
        }

        if (m_HeroTypeSelects.ContainsKey((int)type))
        {
            m_HeroTypeSelects[(int)type] = bSelect;

            if(bSelect)
            {
                PlayerPrefs.SetInt(SELECT_HERO_JOB, (int)type);
            }
            else
            {
                PlayerPrefs.SetInt(SELECT_HERO_JOB, 0);
            }
        }

        // Rebuilds the filtered lists; Order then sorts them and refreshes the grid.
        SelectHeroList();
        Order();
    }

    /// <summary>
    /// Show-all button. It does nothing when no filter is on; otherwise it clears every job, saves
    /// 0 and rebuilds.
    /// </summary>
    public void SelectAllHeroList(GameObject obj)
    {
        if(!m_HeroTypeSelects.Values.Any((x) => x))
        {
            return;
        }

        List<int> keys = new List<int>();
        keys.AddRange(m_HeroTypeSelects.Keys.ToList());
        foreach (int key in keys)
        {
            m_HeroTypeSelects[key] = false;
        }

        PlayerPrefs.SetInt(SELECT_HERO_JOB, 0);
        SelectHeroList();
        Order();
    }


	/// <summary>
	/// Heroes and fragments that pass the job filter, before OrderUpHeroData sorts them and filters
	/// them by create type.
	/// </summary>
	private List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA> m_NowSelectHeroLists = new List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA>();
	private List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA>m_NowFragmentLists = new List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA>();

    /// <summary>
    /// Builds the source hero list for the calling screen, applies the job filter to both heroes
    /// and fragments, brightens the active icon and drops picks that are no longer listed.
    /// </summary>
    private void SelectHeroList()
    {
        m_NowSelectHeroLists.Clear();
		m_NowFragmentLists.Clear();

        List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA> results = new List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA>();
        //下面的顺序不能变
        switch (m_CreateType)
        {
            // PVP removes heroes already placed on the other team pages and keeps those of the
            // page being edited, given by m_PageIndex 0, 1 or 2.
            case CreateType.PartyPVP:
                List<long> RemoveList = new List<long>();
                results = GData.PlayerParams.m_Heros.Values.ToList();
                //当前已编队的武将刚才在下方显示 此处过滤
                if (PVPWnd.g_Instance != null)
                {
                    if (PVPWnd.g_Instance.lHeroUID1s.Count > 0 && PVPWnd.g_Instance.m_PageIndex != 0)
                    {
                        RemoveList.AddRange(PVPWnd.g_Instance.lHeroUID1s);
                    }

                    if (PVPWnd.g_Instance.lHeroUID2s.Count > 0 && PVPWnd.g_Instance.m_PageIndex != 1)
                    {
                        RemoveList.AddRange(PVPWnd.g_Instance.lHeroUID2s);
                    }

                    if (PVPWnd.g_Instance.lHeroUID3s.Count > 0 && PVPWnd.g_Instance.m_PageIndex != 2)
                    {
                        RemoveList.AddRange(PVPWnd.g_Instance.lHeroUID3s);
                    }
                }

                foreach (var idx in RemoveList)
                {
                    var hero = results.Find((x) => x.lUniqueID == idx);
                    if (hero != null)
                    {
                        results.Remove(hero);
                    }
                }

                break;
            // The guild gym lists only heroes that are not practicing and are not at their level
            // limit.
            case CreateType.GuildGym:
                results = GData.PlayerParams.m_Heros.Values.ToList().FindAll((data) =>
                {
                    return !data.IsPractice() && !data.IsReachLevelLimit;
                });
                break;
            default:
                results = GData.PlayerParams.m_Heros.Values.ToList();
                break;
        }

        // Every icon first goes back to its plain name, so the Find calls below match it and only
        // the active job ends up bright.
        m_JobIcon.ToList().ForEach((r) => { r.spriteName = r.spriteName.Replace("_Bright", string.Empty); });

		// With no job on, every hero and every fragment from GetFragmentDatas is listed. Here
		// m_NowSelectHeroLists takes the very same list object as results.
		if (!m_HeroTypeSelects.Values.Any((x) => x))
		{
			m_NowSelectHeroLists = results;
			m_NowFragmentLists.AddRange(GetFragmentDatas());
		}
		else
		{
			foreach (KeyValuePair<int, bool> pair in m_HeroTypeSelects)
			{
				if (pair.Value)
				{
					switch ((OrderObject.HeroOrderType)pair.Key)
					{
						case OrderObject.HeroOrderType.Archer:
							m_NowSelectHeroLists.AddRange(results.FindAll((TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA data) => { return data.HeroData.eProfessionType == TELRELIN.GameData._HERODATA_.ProfessionType.Archer; }));
							m_NowFragmentLists.AddRange(GetFragmentDatas().FindAll((x) => CheckFragmentHeroJob(x, TELRELIN.GameData._HERODATA_.ProfessionType.Archer)));
							m_JobIcon.ToList().Find((r) => r.spriteName == "Archer").spriteName += "_Bright";
							break;
						case OrderObject.HeroOrderType.Caster:
							m_NowSelectHeroLists.AddRange(results.FindAll((TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA data) => { return data.HeroData.eProfessionType == TELRELIN.GameData._HERODATA_.ProfessionType.Caster; }));
							m_NowFragmentLists.AddRange(GetFragmentDatas().FindAll((x) => CheckFragmentHeroJob(x, TELRELIN.GameData._HERODATA_.ProfessionType.Caster)));
							m_JobIcon.ToList().Find((r) => r.spriteName == "Caster").spriteName += "_Bright";
							break;
						case OrderObject.HeroOrderType.Pope:
							m_NowSelectHeroLists.AddRange(results.FindAll((TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA data) => { return data.HeroData.eProfessionType == TELRELIN.GameData._HERODATA_.ProfessionType.Pope; }));
							m_NowFragmentLists.AddRange(GetFragmentDatas().FindAll((x) => CheckFragmentHeroJob(x, TELRELIN.GameData._HERODATA_.ProfessionType.Pope)));
							m_JobIcon.ToList().Find((r) => r.spriteName == "Pope").spriteName += "_Bright";
							break;
						case OrderObject.HeroOrderType.Priest:
							m_NowSelectHeroLists.AddRange(results.FindAll((TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA data) => { return data.HeroData.eProfessionType == TELRELIN.GameData._HERODATA_.ProfessionType.Priest; }));
							m_NowFragmentLists.AddRange(GetFragmentDatas().FindAll((x) => CheckFragmentHeroJob(x, TELRELIN.GameData._HERODATA_.ProfessionType.Priest)));
							m_JobIcon.ToList().Find((r) => r.spriteName == "Priest").spriteName += "_Bright";
							break;
						case OrderObject.HeroOrderType.Rider:
							m_NowSelectHeroLists.AddRange(results.FindAll((TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA data) => { return data.HeroData.eProfessionType == TELRELIN.GameData._HERODATA_.ProfessionType.Rider; }));
							m_NowFragmentLists.AddRange(GetFragmentDatas().FindAll((x) => CheckFragmentHeroJob(x, TELRELIN.GameData._HERODATA_.ProfessionType.Rider)));
							m_JobIcon.ToList().Find((r) => r.spriteName == "Rider").spriteName += "_Bright";
							break;
						case OrderObject.HeroOrderType.Saber:
							m_NowSelectHeroLists.AddRange(results.FindAll((TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA data) => { return data.HeroData.eProfessionType == TELRELIN.GameData._HERODATA_.ProfessionType.Saber; }));
							m_NowFragmentLists.AddRange(GetFragmentDatas().FindAll((x) => CheckFragmentHeroJob(x, TELRELIN.GameData._HERODATA_.ProfessionType.Saber)));
							m_JobIcon.ToList().Find((r) => r.spriteName == "Saber").spriteName += "_Bright";
							break;
					}
				}
			}
		}

        List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA> heroList = new List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA>();

        // Keeps only the picks still present after filtering, in their original order, and
        // replaces each one with the hero object now in the listing.
        foreach (var Hero in m_NewNowSelectList)
        {
            var _hero = m_NowSelectHeroLists.Find((x) => x.lUniqueID == Hero.lUniqueID);
            if (_hero != null)
            {
                heroList.Add(_hero);
            }
        }
        m_NewNowSelectList.Clear();
        if (heroList.Count > 0)
            m_NewNowSelectList.AddRange(heroList);

        // Reapplies the selection marks on the big-icon rows.
        UpdateSelectUnitList();
    }

    /// <summary>
    /// Runs OnUnitFunc for the owner hero's button, then destroys the window at once.
    /// </summary>
    void OnHeroUnit_FuncBtnClick(HeroUnit unit)
    {
        if(OnUnitFunc != null)
        {
            OnUnitFunc(unit);
        }
        DestroyImmediate(gameObject);
    }

    /// <summary>
    /// Rebuilds the filtered lists and sorts them again, the same pair of steps that
    /// SelectHeroList(type) ends with.
    /// </summary>
    public void Refresh()
	{
        SelectHeroList();
		Order();
    }

    /// <summary>
    /// Runs the rebuild as a coroutine, which Unity only starts while this GameObject is active.
    /// </summary>
    public void Order()
    {
        StartCoroutine(StartcortineOrder());
    }

    /// <summary>
    /// Removes heroes the calling screen cannot use. Rank-up needs a rank below both 6 and the
    /// hero's maximum rank. Exceed needs fewer than 18 exceeds. Upgrade needs a hero under its
    /// level limit. Every other type keeps all heroes.
    /// </summary>
    private bool FilterCreateTypeHero(TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA dbHero)
    {
        switch (m_CreateType) 
        {
            case CreateType.HeroRankUp:
                return dbHero.rank < 6 && dbHero.rank < dbHero.HeroData.cMaxRank;

            case CreateType.HeroExceed:
                return dbHero.nExceed < 18;

            case CreateType.HeroUpgrade:
                return !dbHero.IsReachLevelLimit;

            case CreateType.Explore:
                return true;
            default:
                return true;
        }
    }

    /// <summary>
    /// Produces m_DBHeroDataList from m_NowSelectHeroLists: sorts through OrderObject, filters by
    /// create type, optionally restricts the list to one heroID, then moves specific heroes to the
    /// front depending on the screen.
    /// </summary>
    void OrderUpHeroData()
    {
        m_DBHeroDataList.Clear();
		m_DBHeroDataList = m_OrderObject.GetHeroOrderList(m_NowSelectHeroLists).FindAll((x)=> FilterCreateTypeHero(x));

        if (m_ChangeExclusiveID != 0)
        {
            List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA> temp = new List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA>();
            temp.AddRange(m_DBHeroDataList.FindAll((x) => x.heroID == m_ChangeExclusiveID));
            m_DBHeroDataList.Clear();
            m_DBHeroDataList.AddRange(temp);
        }

		// Party screens reorder by GetSortNum. LINQ OrderBy is stable, so heroes with the same key
		// keep their OrderObject order. This step is skipped when TeamWnd is not open.
		if (m_CreateType == CreateType.Party || m_CreateType == CreateType.PartyPVP)
		{
            if (TeamWnd.g_Instance != null)
            {
                long owner = 0;
                if (m_OwnerHero != null)
                {
                    owner = m_OwnerHero.lUniqueID;
                }
                
                m_DBHeroDataList = m_DBHeroDataList.OrderBy((x) => GetSortNum(x, owner)).ToList();
            }
		}
        else if(m_CreateType == CreateType.MyDataDetail)
        {
            // The personal info screen puts the chat-picture hero first.
            TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA tHero = m_DBHeroDataList.Find((x) => x.heroID == GData.PlayerParams.m_ChatPicXid);
            if(tHero != null)
            {
                m_DBHeroDataList.Remove(tHero);
                m_DBHeroDataList.Insert(0, tHero);
            }
        }
        else if (m_CreateType == CreateType.HeroUpgrade || m_CreateType == CreateType.HeroDetail)//判断是否是教学号
        {
            // This applies only while the tutorial window exists.
            if (TutorialWnd.g_Instance != null)
            {
                TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA tHero = m_DBHeroDataList.Find((x) => x.heroID == 101u);
                if (tHero != null)          //将101号武将的数据指向第一个
                {
                    m_DBHeroDataList.Remove(tHero);
                    m_DBHeroDataList.Insert(0, tHero);
                }
            }
        }
    }

    /// <summary>
    /// Sort key for party screens: 0 for the owner, the team slot index plus 1 for other team
    /// members, 6 for heroes outside the team, and 7 for exploring heroes except in PVP. For
    /// example, team [A, B, C] with owner B gives B 0, A 1, C 3 and others 6. The exploration test
    /// runs first, so an exploring team member still sorts last.
    /// </summary>
    int GetSortNum(TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA data, long owner)
    {
        if (TeamWnd.g_Instance == null || data == null)
        {
            return 6;
        }

        List<long> InPartyHeroUids = TeamWnd.g_Instance.m_cuiTeamHeroList.FindAll((x) => (x.m_dbHeroData != null)).Select((x) => x.m_dbHeroData.lUniqueID).ToList();

        if (GData.PlayerParams.IsExploreHero(data.lUniqueID) && m_CreateType != CreateType.PartyPVP)
        {
            return 7;//全武将中boss排最后
        }
        else if(!InPartyHeroUids.Any((x) => x == data.lUniqueID))
        {
            return 6;
        }
        else if (data.lUniqueID == owner)
        {
            return 0;
        }
        else
        {
            return InPartyHeroUids.IndexOf(data.lUniqueID) + 1;
        }
    }

    /// <summary>
    /// Does all of its work synchronously before a single yield. It rebuilds the data, sizes and
    /// resets the wrap content, switches fragments, scrolling and slider, and updates the count
    /// label and empty hint.
    /// </summary>
    IEnumerator StartcortineOrder()
    {
        OrderUpHeroData();

        // The row range runs from 0 down to -rowCount, matching the index formula in Awake.
        m_WrapContent.minIndex = -rowCount;

        m_WrapContent.Reset();

        // Order index 5 switches the view to fragments. Any other index shows the hero grid and
        // clears the fragment grid.
        if (m_OrderObject.m_Index == 5)
        {
            AddFragmentUnitS(true);
        }
        else
        {
            UnityEngineExtension.SetActive(m_HerosGrid, true);
            AddFragmentUnitS(false);
        }

        // Above 12 heroes the scroll view is enabled. The slider object and the wrap content's
        // item updates are only enabled above 18, so 13 to 18 heroes scroll while the slider stays
        // inactive.
        bool overPanel = m_DBHeroDataList.Count > 18;
        if(m_DBHeroDataList.Count > 12)
        {
            UnityEngineExtension.SetActive(m_Slider,overPanel);
            m_Slider.alpha = 1;
            m_Scroll.enabled = true;
        }
        else
        {
            m_Slider.alpha = 0;
            m_Scroll.enabled = false;
        }

        m_Slider.value = 0;
        m_WrapContent.canUpdateItem = overPanel;

        m_HerosGrid.repositionNow = true;
        if (m_CreateType == CreateType.Party || m_CreateType == CreateType.PartyPVP)
        {
            StartCoroutine(ResetPosition());
        }
        else
        {
            StartCoroutine(ResetPosition());
        }
        
        // Party screens do not count the owner hero, and the count is clamped at 0.
        int showHeroCount = m_DBHeroDataList.Count;
        if (m_CreateType == CreateType.Party || m_CreateType == CreateType.PartyPVP)
        {
            if (m_OwnerHero != null)
            {
                showHeroCount--;
            }
        }

        if(showHeroCount < 0)
        {
            showHeroCount = 0;
        }

        // In fragment view the label shows the number of fragment units instead.
        if (m_OrderObject.m_Index == 5)
        {
            m_HeroNum.text = m_FranmentUnitList.Count.ToString();
        }
        else
        {
            m_HeroNum.text = showHeroCount.ToString();
        }

        //无武将提示
        m_NullJobHero.SetActive(showHeroCount == 0 && m_FranmentUnitList.Count == 0);
        yield return null;
    }

    /// <summary>
    /// In fragment view only, re-parents the fragment grid under the scroll view at its top
    /// position (-280, -17).
    /// </summary>
    public void ResetFragmentUnit()
    {
        if(m_OrderObject.m_Index != 5)
        {
            return;
        }
        GameMainObject.InitTransform(m_Scroll.transform, m_FragmentsGrid.transform, new Vector3(-280, -17, 00));
        UnityEngineExtension.SetActive(m_FragmentsGrid, true);
    }

    /// <summary>
    /// Always parks the fragment grid and the line under m_TmpFragmentGrid, hides them and destroys
    /// the existing units. When bAdd is true in hero detail, it then builds one unit per fragment
    /// and moves the grid back under the scroll view.
    /// </summary>
    protected void AddFragmentUnitS(bool bAdd)
    {
        GameMainObject.InitTransform(m_TmpFragmentGrid.transform, m_FragmentsGrid.transform);
        GameMainObject.InitTransform(m_TmpFragmentGrid.transform, m_Line.transform);
        UnityEngineExtension.SetActive(m_Line, false);
        UnityEngineExtension.SetActive(m_FragmentsGrid, false);
        UnityEngineExtension.DestroyChildrenObjects(m_FragmentsGrid);
        m_FranmentUnitList.Clear();
        if (!bAdd)
        {
            return;
        }
        if (m_CreateType == CreateType.HeroDetail)
        {
            UnityEngineExtension.SetActive(m_HerosGrid, false);
            m_HeroNum.text = m_NowFragmentLists.Count.ToString();
            if (m_NowFragmentLists.Any())
            {
				// Fragments whose Num reaches uParam4[0] are created first, then the rest. Each
				// group keeps the GetFragmentDatas order, highest count first.
				foreach (TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA data in m_NowFragmentLists.FindAll((data) => { return data.Num >= data.ItemData.uParam4[0]; }))
				{
					FragmentExchangeUnit unit = FragmentExchangeUnit.Create(m_FragmentsGrid.transform);
                    unit.SetData(data, OnDragFragment, OnPressFragment);
					m_FranmentUnitList.Add(unit);
				}
				foreach (TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA data in m_NowFragmentLists.FindAll((data) => { return data.Num < data.ItemData.uParam4[0]; }))
				{
					FragmentExchangeUnit unit = FragmentExchangeUnit.Create(m_FragmentsGrid.transform);
                    unit.SetData(data, OnDragFragment, OnPressFragment);
                    m_FranmentUnitList.Add(unit);
				}

				UnityEngineExtension.SetActive(m_FragmentsGrid, true);
				m_FragmentsGrid.Reposition();

				// The starting y of -17 is the same top bound that OnPressFragment snaps back to.
				GameMainObject.InitTransform(m_Scroll.transform, m_FragmentsGrid.transform, new Vector3(-280, -17, 00));
			}

            m_FragmentsGrid.Reposition();

        }
    }


    /// <summary>
    /// On release, snaps a dragged fragment grid with more than four units back into range. The
    /// bottom bound is 60 + (cellHeight + 2) × (lines - 3), with lines rounded up. For example, 10
    /// units at 4 per line give 3 lines and a bound of 60; with a cellHeight of 120 and 5 lines it
    /// becomes 60 + 122 × 2 = 304.
    /// </summary>
    private void OnPressFragment(GameObject obj, bool bFlag)
    {
        int objectLength = m_FragmentsGrid.GetComponentsInChildren<FragmentExchangeUnit>().Length;
        if (!bFlag && objectLength > 4)
        {
            int lineCount = objectLength / m_FragmentsGrid.maxPerLine;
            if (objectLength % m_FragmentsGrid.maxPerLine > 0)
            {
                lineCount++;
            }
            float minpos = -17;

            float maxpos = 60 + (m_FragmentsGrid.cellHeight + 2) * (lineCount - 3);
            float nowpos = m_FragmentsGrid.transform.localPosition.y;
            if(nowpos < minpos)
            {
                TweenPosition.Begin(m_FragmentsGrid.gameObject, 0.2f, new Vector3(-280, minpos, 0));
            }
            else if (nowpos > maxpos)
            {
                TweenPosition.Begin(m_FragmentsGrid.gameObject, 0.2f, new Vector3(-280, maxpos, 0));
            }
        }
    }

    /// <summary>
    /// The fragment grid is dragged by hand rather than through the scroll view. Only with more
    /// than four units does the drag delta move it vertically, and x stays at -280.
    /// </summary>
    private void OnDragFragment(GameObject obj, Vector2 delta)
    {
        int objectLength = m_FragmentsGrid.GetComponentsInChildren<FragmentExchangeUnit>().Length;
        if (objectLength > 4)
        {
            float nowpos = m_FragmentsGrid.transform.localPosition.y;
            m_FragmentsGrid.transform.localPosition = new Vector3(-280, nowpos + delta.y, 0);
        }
    }

    /// <summary>
    /// Waits briefly so the grid is laid out before the scroll view is reset to its start.
    /// </summary>
    private IEnumerator ResetPosition()
    {
        yield return new WaitForSeconds(0.0001f);
        m_HerosGrid.repositionNow = true;
        m_Scroll.ResetPosition();
        yield return null;
    }

    /// <summary>
    /// Exploration shows the top bar with the boss chance, shrinks the clip region, and moves and
    /// resizes the slider to fit. Every other type just hides the top bar.
    /// </summary>
    private void SetScrollType()
    {
        if(m_CreateType == CreateType.Explore)
        {
            m_TopSelect.SetActive(true);
            UIPanel panel = m_Scroll.gameObject.GetComponent<UIPanel>();
            if (panel != null)
            {
                panel.baseClipRegion = new Vector4(-12, 36, 1178, 412);
            }
            m_Slider.transform.localPosition = new Vector3(605.5f, 20, -2);
            UIWidget widget = m_Slider.backgroundWidget;
            widget.height = 328;
            widget.transform.localPosition = Vector3.zero;
            UISprite sprite = widget.GetComponentInChildren<UISprite>();
            if (sprite != null)
            {
                sprite.height = 328;
                sprite.transform.localPosition = Vector3.zero;
            }
        }
        else
        {
            m_TopSelect.SetActive(false);
            return;
        }
    }

    /// <summary>
    /// Preselects heroes by simulating taps through ClickOnItem, so the limits, marks and popups
    /// all apply; with a limit of 1 this also raises OnClickItem. Only heroes bound to a pooled row
    /// can be found, and the rest are skipped without notice.
    /// </summary>
    public void SetIsSelected(TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA[] heros)
    {
        foreach (TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA data in heros)
        {
            if(data == null)
            {
                continue;
            }
            bool bFind = false;
            foreach (HeroRowList obj in m_RowListObjS)
            {
                foreach (HeroUnit unitObj in obj.selectObjS)
                {
                    if(unitObj.m_DBHeroData == null)
                    {
                        continue;
                    }

                    if (unitObj.m_DBHeroData.lUniqueID == data.lUniqueID)
                    {
                        ClickOnItem(unitObj);
                        bFind = true;
                        break;
                    }
                }

                if(bFind)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Recomputes the lists, then rebinds each bound unit to the current data for its unique ID in
    /// m_Heros. Unlike Order, it does not reset the wrap content, so the rows keep their positions.
    /// </summary>
    public void UpDataHeroUnit()
    {
        SelectHeroList();
        OrderUpHeroData();
        foreach (HeroRowList obj in m_RowListObjS)
        {
            foreach (HeroUnit unitObj in obj.selectObjS)
            {
                if (unitObj.m_DBHeroData == null)
                {
                    continue;
                }

                TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA data = new TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA();
                if (GData.PlayerParams.m_Heros.TryGetValue(unitObj.m_DBHeroData.lUniqueID, out data))
                {
                    unitObj.SetData(data, false);
                }
            }
        }
    }

	/// <summary>
	/// Window factory: loads and places the prefab, activates it, stores the settings and runs
	/// Init.
	/// </summary>
	public static SelectHero Create(CreateType createType, Transform tParent, Vector3 vPos, int nLimit, OrderObject.HeroOrderType heroOrderType, long heroUID = 0)
	{
		SelectHero wnd = GData.dataLoadManager.LoadUI<SelectHero>("THSGUIEx/HeroWnd/SelectHero", true);

		GameMainObject.InitTransform(tParent, wnd.transform, vPos);
		// Unity runs Awake, which builds the row pool, only once an object is active, so the
		// window is activated before Init lists the heroes.
		UnityEngineExtension.SetActive(wnd, true);

		wnd.m_CreateType = createType;
        wnd.m_nSelectLimit = nLimit;
		wnd.m_HeroOrderType = heroOrderType;

		wnd.m_TitleLabel.text = TELRELIN.GameData._STRINGDATA_.GetString(3012);
		// With the default heroUID of 0, m_OwnerHero stays null unless a hero has unique ID 0.
		GData.PlayerParams.m_Heros.TryGetValue(heroUID, out wnd.m_OwnerHero);

		wnd.Init();

		return wnd;
	}

    /// <summary>
    /// Tutorial shortcut. It picks the bound unit of hero 101, or failing that the first unit of
    /// the first row, raises OnClickItem for it and destroys the window immediately. It does
    /// nothing when there is no listener.
    /// </summary>
    public void TutorialClickOnItem()
    {
        if (OnClickItem == null)
        {
            return;
        }

        foreach (HeroRowList obj in m_RowListObjS)
        {
            foreach (HeroUnit unitObj in obj.selectObjS)
            {
                // Empty slots have no hero data and are skipped.
                if(unitObj.m_DBHeroData != null && unitObj.m_DBHeroData.heroID == 101u)
                {
					OnClickItem(this, unitObj);
					DestroyImmediate(gameObject);
                    return;
                }
            }
        }

        if(m_RowListObjS.Count == 0)
        {
            return;
        }

        HeroUnit first = m_RowListObjS.First().selectObjS.FirstOrDefault();

        if(first != null)
        {
			OnClickItem(this, first);
			DestroyImmediate(gameObject);
        }
    }

    /// <summary>
    /// Returns the first unit of the first pooled row, or null when there are no rows.
    /// </summary>
    public HeroUnit TutorialClickFirstFragmentHero()
    {
        if(m_RowListObjS.Count == 0)
        {
            return null;
        }
        return m_RowListObjS.First().selectObjS.FirstOrDefault();
    }

    /// <summary>
    /// Shows the win chance against the boss from the first two picks, each given in per mille. For
    /// example, 450 + 380 = 830 shows 83%, while 600 + 700 = 1300 is capped at 1000 and shows 100%.
    /// Integer division drops the last digit, so 835 also shows 83%.
    /// </summary>
    public void ShowExploreBossWinner()
    {
        if(m_TopSelectMonsterID == 0)
        {
            return;
        }

        m_TopSelectProbObj.SetActive(true);
        int prob = 0;
        int prob1 = 0;
        int prob2 = 0;

        if(m_NewNowSelectList.Count >= 1)
        {
            prob1 = TELRELIN.GameData._GAMEVAL_.GetBossExploreProb1000(m_NewNowSelectList[0]);
        }

        if (m_NewNowSelectList.Count >= 2)
        {
            prob2 = TELRELIN.GameData._GAMEVAL_.GetBossExploreProb1000(m_NewNowSelectList[1]);
        }

        prob = prob1 + prob2;
        if (prob >= 1000)
        {
            prob = 1000;
        }

        Debug.Log("nHero1Prob = " + prob1 + "  nHero2Prob = " + prob2);
        m_TopSelectProb.text = (prob / 10) + "%";
    }

    #region select equip & item

    public GameObject m_TopSelect;
    public GameObject m_TopSelectOkBtn;
    public GameObject m_TopSelectCancelBtn;
    public UILabel m_TopSelectNum;
    public UILabel m_TopSelectProb;
    public GameObject m_TopSelectProbObj;

    public enum IconType : byte
    {
        None,
        Big,
        Small
    }

    [HideInInspector]
    public uint m_TopSelectMonsterID = 0;//随机boss组队，当前的boss怪物ID,不为0时显示boss胜率百分比
    /// <summary>
    /// Gates the big-icon wrap content, whose rows only bind while this is Big.
    /// </summary>
    private IconType m_IconType;

    public GameObject m_TmpFragmentGrid;      //碎片存放地点

    public GameObject m_SmallIconObj;
    public GameObject m_BigIconObj;
    public UIWrapContent m_BigWrapContent;
    public UIScrollView m_BigScroll;
    public UISlider m_BigSlider;

    /// <summary>
    /// Fragment items listed after the heroes in the big-icon grid.
    /// </summary>
    private List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA> m_FranmentItemDatas = new List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA>();

    /// <summary>
    /// Row pool for the big-icon grid, three units per row.
    /// </summary>
    protected List<SelectRowList> m_SelectRowListObjS = new List<SelectRowList>();

    /// <summary>
    /// Rows needed at three heroes per row, rounded up; 7 heroes give 3 rows.
    /// </summary>
    protected int SelsectRowCount
    {
        get { int rest, rVal = Math.DivRem(m_DBHeroDataList.Count, 3, out rest); if (rest > 0) { rVal++; } if (rVal < 0) { rVal = 1; } return rVal; }
    }

    /// <summary>
    /// Same mark logic as UpdateSelectList, applied to the big-icon units, with an extra null check
    /// on each pick.
    /// </summary>
    protected void UpdateSelectUnitList()
    {
        if (m_nSelectLimit > 1)
        {
            for (int i = 0; i < m_NewNowSelectList.Count; i++)
            {
                foreach (SelectRowList obj in m_SelectRowListObjS)
                {
                    foreach (SelsectUnit unitObj in obj.selectObj)
                    {
                        if (unitObj != null && unitObj.HeroData != null && m_NewNowSelectList.ElementAtOrDefault(i) != null)
                        {
                            if (unitObj.HeroData.lUniqueID == m_NewNowSelectList[i].lUniqueID)
                            {
                                unitObj.m_HeroUnit.SetMutiSelect(i);
                            }
                            else if (!m_NewNowSelectList.Any((x) => x.lUniqueID == unitObj.HeroData.lUniqueID))
                            {
                                unitObj.m_HeroUnit.SetMutiCancelSelect();
                            }
                        }
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < m_NewNowSelectList.Count; i++)
            {
                foreach (SelectRowList obj in m_SelectRowListObjS)
                {
                    foreach (SelsectUnit unitObj in obj.selectObj)
                    {
                        if (unitObj != null && unitObj.HeroData != null && m_NewNowSelectList.ElementAtOrDefault(i) != null)
                        {
                            unitObj.ShowSelectFrame(unitObj.HeroData.lUniqueID == m_NewNowSelectList[i].lUniqueID);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Tap handler for big-icon units. A single pick frames only the matching units, then either
    /// raises OnClickItem for a hero or lets an item unit handle its own click, and finally drops
    /// the listeners and hides the window. A multi pick toggles like ClickOnItem, but without the
    /// mark and party checks.
    /// </summary>
    protected void ClickOnSelectUint(SelsectUnit selsecObj)
    {
        if (selsecObj == null)
        {
            return;
        }

        if (m_nSelectLimit == 1)
        {
            if (OnClickItem != null)
            {
                foreach (SelectRowList obj in m_SelectRowListObjS)
                {
                    foreach (SelsectUnit unitObj in obj.selectObj)
                    {
                        bool bEnable = unitObj.HeroData != null && selsecObj.HeroData != null && unitObj.HeroData.lUniqueID == selsecObj.HeroData.lUniqueID;
                        unitObj.ShowSelectFrame(bEnable);
                    }
                }

                if (selsecObj.HeroData != null && selsecObj.HeroData.lUniqueID != 0)
                {
                    OnClickItem(this, selsecObj.m_HeroUnit);
                    m_NewNowSelectList.Clear();
                    m_NewNowSelectList.Add(selsecObj.HeroData);
                }
                else if (selsecObj.ItemData != null && selsecObj.ItemData.lUniqueID != 0)
                {
                    selsecObj.OnClickItemUnit();
                }

                OnClickItem = null;
                gameObject.SetActive(false);
            }
        }
        else
        {
            if (m_NewNowSelectList.Contains(selsecObj.HeroData))
            {
                m_NewNowSelectList.Remove(selsecObj.HeroData);
                selsecObj.m_HeroUnit.SetMutiCancelSelect();
            }
            else if (m_NewNowSelectList.Count < m_nSelectLimit)
            {
                m_NewNowSelectList.Add(selsecObj.HeroData);
            }
            else if(m_NewNowSelectList.Count == m_nSelectLimit)
            {
                if (m_CreateType == CreateType.Explore)
                {
                    PopupWnd.Create(3006u, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null).SetMessageData(4240);
                }
            }
            if(m_CreateType == CreateType.Explore)
            {
                ShowExploreBossWinner();
            }
        }

        UpdateSelectUnitList();
    }

    /// <summary>
    /// Builds the big-icon grid the way Awake builds the normal one, but with three entries per row
    /// and with fragment items following the heroes.
    /// </summary>
    private void SetBigIcon()
    {
        for (int i = 0; i < 5; i++)
        {
            SelectRowList obj = SelectRowList.Create(m_BigWrapContent.transform, new Vector3(-300, 0, -2), SelectRowList.Type.Hero);
            obj.name = "SelectHeroRowList" + i;
            obj.m_Drag.scrollView = m_BigScroll;
            obj.OnClickObj += ClickOnSelectUint;
            m_SelectRowListObjS.Add(obj);
        }

        m_BigWrapContent.cullContent = false;
        m_BigWrapContent.hideInactive = false;

        m_BigWrapContent.onInitializeItem = (GameObject go, int wrapIndex, int realIndex, bool init) =>
        {
            if (init)
            {
                go.SetActive(true);
                return;
            }

            // Rows start three entries apart over the combined list. With 7 heroes and 4
            // fragments, realIndex -2 gives index 6, and that row's slots show hero 6, then
            // fragments 0 and 1.
            int index = -(realIndex - m_BigWrapContent.maxIndex) * 3;

            if (m_IconType != IconType.Big
                || m_DBHeroDataList.Count + m_FranmentItemDatas.Count == 0
                || index >= m_DBHeroDataList.Count + m_FranmentItemDatas.Count
                || realIndex > m_BigWrapContent.maxIndex
                || realIndex < m_BigWrapContent.minIndex)
            {
                go.SetActive(false);
                return;
            }
            else
            {
                go.SetActive(true);
            }

            SelectRowList rowHeroList = go.GetComponent<SelectRowList>();
            if (rowHeroList == null)
            {
                return;
            }

            for (int i = 0; i < rowHeroList.selectObj.Length; i++)
            {
                SelsectUnit unit = rowHeroList.selectObj[i];
                TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA db = null;
                TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA fragDb = null;

                if (i + index < m_DBHeroDataList.Count + m_FranmentItemDatas.Count)
                {
                    int _datindex = i + index;
                    db = m_DBHeroDataList.ElementAtOrDefault(_datindex);
                    // Past the end of the hero list ElementAtOrDefault returns null, and the index
                    // minus the hero count selects the fragment. The >= 0 check keeps a null hero
                    // entry inside the list from reading a fragment.
                    if (db == null && _datindex - m_DBHeroDataList.Count >= 0)
                    {
                        fragDb = m_FranmentItemDatas.ElementAtOrDefault(_datindex - m_DBHeroDataList.Count);
                    }
                }

                unit.ResetData();

                if (db == null && fragDb == null)
                {
                    UnityEngineExtension.SetActive(unit, false);
                }
                else
                {
                    UnityEngineExtension.SetActive(unit, true);
                    unit.ShowSelectFrame(false);

                    if (db != null)
                    {
                        unit.SetData(db, null, null);
                        unit.OnClickObj = ClickOnSelectUint;
                        if (m_CreateType == CreateType.MyDataDetail)
                        {
                            unit.m_HeroUnit.SetOnSelectObjActive(db.heroID == GData.PlayerParams.m_ChatPicXid);
                        }

                        unit.m_HeroUnit.HeroJobSprite(db);//武将主导职业显示
                        unit.m_HeroUnit.OrderLabel((OrderObject.HeroOrderType)m_OrderObject.m_Index);
                    }
                    else
                    {
                        unit.SetData(null, null, fragDb);
                    }
                }

                if (m_CreateType != CreateType.HeroDetail && m_CreateType != CreateType.Fragment)
                {
                    unit.m_HeroUnit.m_PressFunc = OpenHeroDetailWnd;
                }

                SetUnitExclamationMarkAndNewIcon(unit.m_HeroUnit);
            }
            rowHeroList.m_Grid.repositionNow = true;
            UpdateSelectUnitList();
        };

        m_BigWrapContent.onValueChange = () =>
        {
            m_BigSlider.value = m_BigWrapContent.value;
        };

        m_BigWrapContent.maxIndex = 0;
        m_BigWrapContent.minIndex = -1;

        m_BigSlider.alpha = 0;
        m_BigSlider.value = 0;
        m_BigSlider.onChange.Add(new EventDelegate(() =>
        {
            m_BigWrapContent.SetViewValue(m_BigSlider.value);
        }));
    }

    /// <summary>
    /// Fragments exist only in hero detail. They are items of cType 21 with a positive count whose
    /// hero, given by uParam3[0], the player does not own yet, sorted highest count first. Every
    /// other type gets a new empty list.
    /// </summary>
    private List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA> GetFragmentDatas()
    {
        if (m_CreateType != CreateType.HeroDetail)
        {
            return new List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA>();
        }
        else
        {
            return GData.PlayerParams.m_Items.Values.ToList().FindAll((data) => data.ItemData.cType == 21 && data.Num > 0 && !GData.PlayerParams.m_Heros.Values.Any((hero) => hero.heroID == data.ItemData.uParam3.ElementAtOrDefault(0))).OrderByDescending((data) => data.Num).ToList();
        }
    }

    /// <summary>
    /// True only for a cType 21 item whose hero, looked up by uParam3[0], has the given profession.
    /// An empty uParam3 looks up ID 0.
    /// </summary>
    private bool CheckFragmentHeroJob(TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA data, TELRELIN.GameData._HERODATA_.ProfessionType job)
    {
        if (data == null || data.ItemData == null)
        {
            return false;
        }
        else if (data.ItemData.cType != 21)
        {
            return false;
        }
        else
        {
            TELRELIN.GameData._HERODATA_ hero = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._HERODATA_>.GetData(data.ItemData.uParam3.ElementAtOrDefault(0));
            if (hero == null)
            {
                return false;
            }

            return hero.eProfessionType == job;
        }
    }

    /// <summary>
    /// Same check as CheckFragmentHeroJob, but without the item type test.
    /// </summary>
    private bool CheckFragmentItemJob(TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA itemDB, TELRELIN.GameData._HERODATA_.ProfessionType type)
    {
        if (itemDB == null || itemDB.ItemData == null)
        {
            return false;
        }

        TELRELIN.GameData._HERODATA_ hero = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._HERODATA_>.GetData(itemDB.ItemData.uParam3.ElementAtOrDefault(0));
        if (hero == null)
        {
            return false;
        }

        return hero.eProfessionType == type;
    }

    #endregion
}
