/*
 * Implements a four-tab library window: a hero roster, an equipment catalogue, event stories, and
 * replayable dialogs. Each tab pages through fixed pools of unit widgets that are built once in
 * Create. The tab handlers set m_NowType and reset the page, then call SetData, which runs the
 * fill method for that tab and then UpdatePage. The page buttons and horizontal swipes change the
 * page number and call SetData again. The dialog tab nests several levels, tracked by
 * m_ChapterPage: type buttons, then either a chapter list of map areas or a hero picker, then
 * dialog entries or a hero's talk bookmarks. Detail windows open through MainScreenControll's
 * next-window fields. Closing the window runs the stored back action.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class LibraryWnd : BaseWnd
{
	#region Type

	/// <summary>
	/// Selects the active tab. Hero is the zero value, so a new window starts on the hero tab and
	/// the SetData call in Create fills heroes. OnHeroBtn returns early when Hero is already
	/// selected, so the first press of the hero button changes nothing.
	/// </summary>
	private enum Type : byte
	{
		Hero,
		Weapon,
		Story,
		Dialog,
	}

	#endregion

	#region UI

	//switch button group

	public GameObject m_HeroBtn;				//Up-Left button
	public UISprite m_HeroBtnFrame;			//Up-Left select sight

	public GameObject m_WeaponBtn;			//Up-right button
	public UISprite m_WeaponBtnFrame;		//Up-right select sight

	public GameObject m_StoryBtn;				//Down-right button
	public UISprite m_StoryBtnFrame;			//Down-right select sight

	public UISprite m_DialogButton;			    //Down-Left button
	public UISprite m_DialogButtonFrame;		//Down-Left select sight

	/// <summary>
	/// Shows "owned/total" on the hero and weapon tabs. The story and dialog paths hide it.
	/// </summary>
	public UILabel m_Num;                   	//current information / maximum 
	public GameObject m_HideObj;            	//press empty space to hide

	//hero

	public UIGrid m_LeftHeroUnitsGrid;
	public UIGrid m_RightHeroUnitsGrid;

    //equip

    public UIGrid m_LeftEquipUnitsGrid;
    public UIGrid m_RightEquipUnitsGrid;

    //story

    public UIGrid m_LeftStoryUnitsGrid;
    public UIGrid m_RightStoryUnitsGrid;

    public GameObject m_HeroObj;			//Hero node
	public GameObject m_WeaponObj;          //Weapon node
	public GameObject m_StoryObj;			//Story node
	public GameObject m_DialogObject;		//Dialog node

    public GameObject m_DialogTypeButtonsObject;   //Three dialog button
    public GameObject m_MainStageDialogButton;	    //main-stage dialog button
    public GameObject m_ActivityDialogButton;	    //activity dialog button
    public GameObject m_HeroDialogButton;		    //hero dialog button

    public UIGrid m_DialogUnitsGrid;
    [HideInInspector]
    public _DIALOG_.Type m_DialogType = _DIALOG_.Type.None;

	public GameObject m_PagePreBtn;
	public GameObject m_PageNextBtn;
	public GameObject m_SwipeBG;

	public UILabel m_PageNow;

	/// <summary>
	/// SetData toggles index 2 from IsHaveNewStory on every refresh.
	/// </summary>
	public UISprite[] m_NewSprites;

	#endregion

	#region Variables

	public static LibraryWnd g_Instance = null;

	/// <summary>
	/// The slots are filled by CreateHeroUnits: indices 0–11 sit in the left grid and 12–23 in the
	/// right grid. One page therefore shows 24 heroes.
	/// </summary>
	public HeroUnit[] m_HeroS = new HeroUnit[24];  
	public EquipUnit[] m_EquipUnits = new EquipUnit[24];
	public LibraryWeaponUnit[] m_WeaponS = new LibraryWeaponUnit[6];
	/// <summary>
	/// Holds four story slots: indices 0–1 in the left grid and 2–3 in the right. SetStoryData
	/// pages by four.
	/// </summary>
	private LibraryStoryUnit[] m_StoryS = new LibraryStoryUnit[4];
	private Type   m_NowType;

	/// <summary>
	/// OnBackBtn invokes this before destroying the window. When it is null, the back button does
	/// nothing at all.
	/// </summary>
	private System.Action m_BackAction = null;

	/// <summary>
	/// When true, paging reads and writes m_NowPageNum, which the tabs, the chapter list and the
	/// hero picker use. When false, paging uses m_NowUintPageNum for the dialog entries inside one
	/// map area. ShowDialogChapter sets it true and ShowDialogProject sets it false.
	/// </summary>
	private bool m_IsDialogChapter = true;
	private int m_NowPageNum = 1;
	private int m_NowUintPageNum = 1;
	private int m_MaxPageNum = 1;
    /// <summary>
    /// Records the depth within the dialog tab: 1 is the type buttons, 2 is a chapter list, hero
    /// picker or hero bookmark, and 3 is the dialog entries of one area. OnBackChapterBtn reads it
    /// to choose where to return.
    /// </summary>
    private int m_ChapterPage = 1;

	/// <summary>
	/// The eight slots are shared by the chapter list and the per-area dialog list. Both fill them
	/// eight per page.
	/// </summary>
	public LibraryDialogUnit[] m_DialogUnits = new LibraryDialogUnit[8];
	public GameObject m_BackChapterBtn;

    //hero dialog
    public GameObject m_FeelHeros;  //the dialog node of hero
    public GameObject m_HeroBookMark; //Select hero bookmark
    public GameObject m_HeroDrawMark; //the dialog of the image dialog
    public GameObject m_HeroFreeMark; //The hero free between the conversation of the bookmark
    public UIGrid m_FeelGrid;

    public UIGrid m_FeelHeroUnitsLeftGrid; 
    public UIGrid m_FeelHeroUnitsRightGrid;

    public GameObject m_HeroFeel;   //Hero Feel
    public UILabel m_HeroTalkLabel;

    public GameObject m_SDBase; //SD Base
    public GameObject m_ChangeHeroButton;  //Change hero button
    public GameObject m_BackHeroDialogMark;
    public GameObject m_HeroFeelLeftPageButton; //Hero feel page turning button
    public GameObject m_HeroFeelRightPageButton;

    public LibraryDialogUnit[] m_HeroFeelDialogUnits = new LibraryDialogUnit[4];

    /// <summary>
    /// Holds 24 picker slots for the hero dialog view, split 12 left and 12 right like m_HeroS.
    /// </summary>
    private HeroUnit[] m_FeelHeroUnits = new HeroUnit[24];

    /// <summary>
    /// Holds the SD model of the selected hero. OnFeelHeroUnitClick replaces it each time, so at
    /// most one exists.
    /// </summary>
    private HeroEquipAttach m_FeelHeroEquipAttach;
    private DB_HERO_DATA m_FeelHeroData;
    private int m_HeroFeelDialogNowPage = 1;
    private int m_HeroFeelDialogMaxPage = 1;

    /// <summary>
    /// Each GetStageDialog call rebuilds this list as the player's dialogs of one type, sorted by
    /// id. ShowDialogProject filters this cached list, so it shows whichever type was fetched last.
    /// </summary>
    private List<DB_DIALOG_DATA> m_DBDialogDataList = new List<DB_DIALOG_DATA>();
    /// <summary>
    /// Holds the area whose dialogs were last opened. SetDialogData passes it back to
    /// ShowDialogProject when paging inside that area.
    /// </summary>
    private _MAPAREADATA_ m_MapAreaXml;

	/// <summary>
	/// Names the area that GetStageDialog falls back to when no main-stage area qualifies.
	/// ShowDialogProject also gives this area an extra leading entry.
	/// </summary>
	private uint FirstMapAreaID = 101;

	// playing with drop control
	private float beginX;

    #endregion

    #region Building

    /// <summary>
    /// Builds the singleton window and fills its first page. A second call while an instance exists
    /// does nothing. The unit pools must exist before SetData, because the fill methods index them
    /// directly.
    /// </summary>
    public static void Create(System.Action backAction)
	{
        if (g_Instance != null)
        {
            return;
        }

        // Loads the window from a UI resource path and attaches it under the main panel. Until
        // Start runs, no button listeners are wired.
        g_Instance = GData.dataLoadManager.LoadUI<LibraryWnd>("THSGUIEx/LibraryWnd/LibraryWnd");
		g_Instance.transform.parent = GData.m_MainPanel.transform;
		g_Instance.m_BackAction = backAction;

		g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;

		g_Instance.CreateHeroUnits();
		g_Instance.CreateEquipUnits();
		g_Instance.CreateStoryUnit();
        g_Instance.CreateFeelHeroUnits();

		g_Instance.SetData();

		//back event
		g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.OnBackBtn);

        // Shows and hides main-screen objects by fixed index while the library is open.
        if (MainScreenControll.g_Instance != null)
        {
            MainScreenControll.g_Instance.m_DisAbleObj[3].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[1].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[2].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[6].SetActive(true);
            MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(true);
        }

        // During a tutorial, the colliders on objects 6 and 7 are turned off so they cannot be
        // clicked. OnBackBtn turns them back on.
        if (TutorialWnd.g_Instance != null)
        {
            MainScreenControll.g_Instance.m_DisAbleObj[6].GetComponent<BoxCollider>().enabled = false;
            MainScreenControll.g_Instance.m_DisAbleObj[7].GetComponent<BoxCollider>().enabled = false;
        }
	}

    /// <summary>
    /// Creates the hero slots in pairs: slot i goes to the left grid and slot i+12 to the right.
    /// Repositioning afterwards lays out the new children.
    /// </summary>
    public void CreateHeroUnits()
    {
        for (int i = 0; i < 12; i++)
        {
            HeroUnit temp = HeroUnit.Create(m_LeftHeroUnitsGrid.transform);
            m_HeroS[i] = temp;


            HeroUnit temp1 = HeroUnit.Create(m_RightHeroUnitsGrid.transform);
            m_HeroS[i + 12] = temp1;
        }

        m_LeftHeroUnitsGrid.Reposition();
        m_RightHeroUnitsGrid.Reposition();
    }

    public void CreateEquipUnits()
    {
        for (int i = 0; i < 12; i++)
        {
            EquipUnit temp = EquipUnit.Create(m_LeftEquipUnitsGrid.transform);
            temp.m_ClickFunc = EquipClick;
            m_EquipUnits[i] = temp;


            EquipUnit temp1 = EquipUnit.Create(m_RightEquipUnitsGrid.transform);
            temp1.m_ClickFunc = EquipClick;
            m_EquipUnits[i + 12] = temp1;

            // Each equip unit also gets the swipe handler for presses, so a drag that starts on a
            // unit still turns the page.
            UIEventListener.Get(m_EquipUnits[i].gameObject).onPress = OnDragBG;
            UIEventListener.Get(m_EquipUnits[i + 12].gameObject).onPress = OnDragBG;
        }

        m_LeftEquipUnitsGrid.Reposition();
        m_RightEquipUnitsGrid.Reposition();
    }

    /// <summary>
    /// Builds the hero picker pool for the dialog tab using the same left/right split as
    /// CreateHeroUnits. ShowDialogHero fills and paginates it.
    /// </summary>
    public void CreateFeelHeroUnits()
    {
        for (int i = 0; i < 12; i++)
        {
            HeroUnit temp = HeroUnit.Create(m_FeelHeroUnitsLeftGrid.transform);
            m_FeelHeroUnits[i] = temp;


            HeroUnit temp1 = HeroUnit.Create(m_FeelHeroUnitsRightGrid.transform);

            m_FeelHeroUnits[i + 12] = temp1;
        }

        m_FeelHeroUnitsLeftGrid.Reposition();
        m_FeelHeroUnitsRightGrid.Reposition();
    }
    #endregion
    /// <summary>
    /// Wires all button listeners. The page counter is reset here even though Create has already
    /// filled the first page through SetData.
    /// </summary>
    protected override void Start()
	{
		m_NowPageNum = 1;

		UIEventListener.Get(m_HeroBtn).onClick = OnHeroBtn;
		UIEventListener.Get(m_WeaponBtn).onClick = OnWeaponBtn;
		UIEventListener.Get(m_StoryBtn).onClick = OnStoryBtn;

        // Forces the dialog tab button to be visible before its click handler is attached.
        UnityEngineExtension.SetActive(m_DialogButton, true);

        UIEventListener.Get(m_DialogButton.gameObject).onClick = (x) =>
		{
			OnDialogButtonClick();
		};

        UIEventListener.Get(m_MainStageDialogButton).onClick = (x) =>
        {
            SetDialogType(_DIALOG_.Type.MainStage);
        };

        UIEventListener.Get(m_ActivityDialogButton).onClick = (x) =>
        {
            SetDialogType(_DIALOG_.Type.Activity);
        };

        UIEventListener.Get(m_HeroDialogButton).onClick = (x) =>
        {
            SetDialogType(_DIALOG_.Type.Hero);
        };


        UIEventListener.Get(m_PagePreBtn).onClick = OnPrePage;
		UIEventListener.Get(m_PageNextBtn).onClick = OnNextPage;
		// Swipes on the empty background page the same way the page buttons do.
		UIEventListener.Get(m_SwipeBG).onPress = OnDragBG;
        UIEventListener.Get(m_SDBase).onClick = (x) =>
        {
            SwitchSDAnimation();
        };

        UIEventListener.Get(m_ChangeHeroButton).onClick = (x) =>
        {
            ChangeFeelHero();
        };

        UIEventListener.Get(m_HeroFeelLeftPageButton).onClick = (x) =>
        {
            OnHeroFeelLeftPage();
        };

        UIEventListener.Get(m_HeroFeelRightPageButton).onClick = (x) =>
        {
            OnHeroFeelRightPage();
        };

        UIEventListener.Get(m_HeroDrawMark).onClick = OnClickHeroDialogMark;
        UIEventListener.Get(m_HeroFreeMark).onClick = OnClickHeroDialogMark;
        UIEventListener.Get(m_BackHeroDialogMark).onClick = OnBackHeroDialogMark;
        UIEventListener.Get(m_BackChapterBtn).onClick = OnBackChapterBtn;
	}

    #region drag
	/// <summary>
	/// Records x on press. On release, a move of more than 10 pixels in either direction turns one
	/// page. For example, pressing at x=300 and releasing at x=250 gives 300−250=50&gt;10, so the
	/// next page opens; releasing at x=305 moves only 5 pixels, so nothing happens.
	/// </summary>
	void OnDragBG(GameObject obj, bool isPress)
	{
		if (isPress)
		{
			beginX = Input.mousePosition.x;
		}
		else
		{
			if (Input.mousePosition.x - beginX > 10.0f)
			{
				OnPrePage(null);
			}
			else if (beginX - Input.mousePosition.x > 10.0f)
			{
				OnNextPage(null);
			}
		}
	}
    #endregion
    #region HeroPart

    /// <summary>
    /// Refreshes the "new" badge, then runs the fill method for the current tab. UpdatePage runs
    /// last because each fill method recomputes m_MaxPageNum, which the page label and buttons
    /// read.
    /// </summary>
    public void SetData()
    {
        UnityEngineExtension.SetActive(m_NewSprites[2], IsHaveNewStory());
        switch (m_NowType)
        {
            case Type.Hero:
                {
                    SetHeroData();
                }
                break;

            case Type.Weapon:
                {
                    SetWeaponData();
                }
                break;

            case Type.Story:
                {
                    SetStoryData();
                }
                break;

            case Type.Dialog:
                {
                    SetDialogData();
                }
                break;
        }
        UpdatePage();
    }
    #endregion

    #region DialogPart
    /// <summary>
    /// Checks that a stage-based type has at least one chapter before switching to it. If the list
    /// is empty, a message popup appears and the type buttons stay visible. The hero type skips
    /// this check.
    /// </summary>
    private void SetDialogType(_DIALOG_.Type type)
    {
        if(type == _DIALOG_.Type.MainStage || type == _DIALOG_.Type.Activity)
        {
            List<_MAPAREADATA_> datas = GetStageDialog(type);

            if (datas.Count <= 0)
            {
                PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(2704);
                return;
            }
        }

        // Commits the type, hides the type buttons and redraws. SetData then reaches
        // SetDialogData, which shows either the hero picker or the chapter list.
        m_DialogType = type;
        m_DialogTypeButtonsObject.SetActive(false);
        SetData();
    }

    /// <summary>
    /// Routes the dialog tab to the hero picker, the chapter list, or the entries of m_MapAreaXml,
    /// depending on the dialog type and m_IsDialogChapter. The back button is shown and the count
    /// label is hidden in all three cases.
    /// </summary>
    public void SetDialogData()
    {
        if (m_DialogType == _DIALOG_.Type.None)
            return;

        if (m_DialogType == _DIALOG_.Type.Hero)
        {
            m_FeelHeros.SetActive(true);
            ShowDialogHero();
        }
        else
        {
            UnityEngineExtension.SetActive(m_DialogUnitsGrid, true);

            if (m_IsDialogChapter)
            {
                ShowDialogChapter();
            }
            else
            {
                ShowDialogProject(m_MapAreaXml);
            }
        }

        m_BackChapterBtn.SetActive(true);
        UnityEngineExtension.SetActive(m_Num, false);
    }
    #endregion

    #region AvatarPart
    /// <summary>
    /// Lists every hero whose static id lies between 101 and 1000 inclusive, 24 per page. Owned
    /// heroes appear with the player's record and rank. Unowned heroes appear from static data with
    /// rank 0.
    /// </summary>
    public void SetHeroData()
    {
        var heroDataList = _GAMEDATA_<uint, _HERODATA_>.GetDataList().ToList().FindAll(r =>
        {
            return r.id <= 1000 && r.id >= 101;
        });

        // For example, 50 heroes give CeilToInt(50/24f) = CeilToInt(2.08) = 3 pages.
        m_MaxPageNum = Mathf.CeilToInt(heroDataList.Count() / 24f);

        // Counts how many of the listed heroes the player owns, for the "owned/total" label.
        int _nCount = heroDataList.FindAll(r => GData.PlayerParams.m_Heros.Values.ToList().Exists(q => q.heroID == r.id)).Count;
        for (int i = 0; i < 24; i++)
        {
            // Removes the effect object left by the previous fill before the slot is reused.
            if (m_HeroS[i].m_EffectObj != null)
            {
                Destroy(m_HeroS[i].m_EffectObj);
            }

            // Maps the slot to a list position. For example, page 2, slot 5 gives (2−1)*24+5 = 29.
            // Slots past the end of the list are hidden.
            int _nIndex = (m_NowPageNum - 1) * 24 + i;

            if (_nIndex < heroDataList.Count())
            {
                // When the player has several records with the same hero id, the first one in the
                // collection's order is used.
                DB_HERO_DATA _temp = GData.PlayerParams.m_Heros.Values.ToList().FirstOrDefault(h => h.heroID == heroDataList[_nIndex].id);

                if (_temp != null)
                {
                    m_HeroS[i].SetData(_temp);
                    m_HeroS[i].ShowRank(_temp.rank);
                }
                else
                {
                    m_HeroS[i].SetData(heroDataList[_nIndex], false);
                    m_HeroS[i].ShowRank(0);
                }

                UnityEngineExtension.SetActive(m_HeroS[i].m_Leader, false);

                UnityEngineExtension.SetActive(m_HeroS[i], true);
                m_HeroS[i].m_ClickFunc = HeroUnitClick;
                m_HeroS[i].SetRankFrameEffect(0.8f);
                m_HeroS[i].m_Select.SetActive(false);

                // Lets a swipe that starts on a hero slot still turn the page.
                UIEventListener.Get(m_HeroS[i].gameObject).onPress = OnDragBG;
            }
            else
            {
                UnityEngineExtension.SetActive(m_HeroS[i], false);
            }
        }

        UnityEngineExtension.SetActive(m_Num, true);
        m_Num.text = _STRINGDATA_.GetString(4017) + " " + _nCount + "/" + heroDataList.Count();
    }

    /// <summary>
    /// Builds the action that opens the hero detail window and hands it to
    /// HeroRefreshController.Set. The selection highlight and window creation happen when that
    /// action runs. Owned heroes go through the main screen's next-window flow. Unowned heroes get
    /// a detail window shown directly, with the rank-up and exceed buttons hidden.
    /// </summary>
    void HeroUnitClick(HeroUnit data)
    {
        System.Action _call = () =>
        {
            foreach (HeroUnit h in m_HeroS)
            {
                h.m_Select.SetActive(false);
            }
            data.m_Select.SetActive(true);
            //进入详细页面
            DB_HERO_DATA datas = GData.PlayerParams.m_Heros.Values.ToList().Find(r =>
            {
                return r.heroID == data.m_DBHeroData.heroID;
            });

            HeroDetailWnd _wnd = HeroDetailWnd.CreateHeroDetailWnd(false, true);
            _wnd.m_WndObj = gameObject;
            _wnd.transform.SetParent(m_MainScreenControll.transform);

            // Queues the detail window as the next window and hides it. If a current window
            // exists, that window's Leave is called; otherwise NextStep advances directly.
            if (datas != null)
            {
                _wnd.setHeroData(datas);
                m_MainScreenControll.m_NextWnd = _wnd;
                m_MainScreenControll.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;
                UnityEngineExtension.SetActive(m_MainScreenControll.m_NextWnd, false);

                if (m_MainScreenControll.m_NowWnd != null)
                {
                    m_MainScreenControll.m_NowWnd.Leave();
                }
                else
                {
                    m_MainScreenControll.NextStep();
                }
            }
            else
            {
                // For an unowned hero, the slot's static-data record is shown and the info panel
                // is moved to a fixed local position.
                _wnd.setHeroData(data.m_DBHeroData);
                _wnd.m_RankUpBtn.SetActive(false);
                _wnd.m_ExceedBtn.SetActive(false);

                _wnd.m_MainHeroInfo.transform.localPosition = new Vector3(-391, -26, -10);
            }

            // Hides the library in both branches. The detail window keeps a reference to the
            // library object through m_WndObj.
            gameObject.SetActive(false);
        };

        HeroRefreshController.Set(_call);
    }
    #endregion

    #region StoryPart
    /// <summary>
    /// Creates the four story slots, two per grid. Setting repositionNow lets each grid re-lay out
    /// its children on its next update.
    /// </summary>
    public void CreateStoryUnit()
    {
        for (int i = 0; i < 2; i++)
        {
            LibraryStoryUnit temp = LibraryStoryUnit.Create(m_LeftStoryUnitsGrid.transform);
            m_StoryS[i] = temp;


            LibraryStoryUnit temp1 = LibraryStoryUnit.Create(m_RightStoryUnitsGrid.transform);

            m_StoryS[i + 2] = temp1;
        }

        m_LeftStoryUnitsGrid.repositionNow = true;
        m_RightStoryUnitsGrid.repositionNow = true;
    }

    /// <summary>
    /// Pages through every event book, four per page. For example, 10 books give CeilToInt(10/4f) =
    /// 3 pages, and page 3 shows only indices 8 and 9.
    /// </summary>
    public void SetStoryData()
    {
        List<_EVENTBOOK_> datas = _GAMEDATA_<uint, _EVENTBOOK_>.GetDataList().ToList();

        m_MaxPageNum = Mathf.CeilToInt(datas.Count() / 4f);

        for (int i = 0; i < 4; i++)
        {
            int _nIndex = (m_NowPageNum - 1) * 4 + i;

            if (_nIndex < datas.Count())
            {
                m_StoryS[i].SetData(datas[_nIndex], HeroStoryClick);
                SetIconEventListenerForSwipe(m_StoryS[i]);
                UnityEngineExtension.SetActive(m_StoryS[i], true);
            }
            else
            {
                UnityEngineExtension.SetActive(m_StoryS[i], false);
            }
        }

        UnityEngineExtension.SetActive(m_Num, false);
    }

    /// <summary>
    /// Gives the swipe handler to every hero and item icon inside a story unit, so a drag that
    /// starts on an icon still turns the page.
    /// </summary>
    private void SetIconEventListenerForSwipe(LibraryStoryUnit unit)
    {
        foreach (var hero in unit.m_HeroUnits)
        {
            UIEventListener.Get(hero.gameObject).onPress = OnDragBG;
        }

        foreach (var item in unit.m_ItemUnits)
        {
            UIEventListener.Get(item.gameObject).onPress = OnDragBG;
        }
    }

    /// <summary>
    /// 返回DBHero数据的回调
    /// </summary>
    void HeroStoryClick(DB_HERO_DATA dbHeroData)
    {
        // Does nothing when the record or its static hero data is missing.
        if (dbHeroData != null && dbHeroData.HeroData != null)
        {
            //when the hero is not owned, use its initial rank
            DB_HERO_DATA _temp = GData.PlayerParams.m_Heros.Values.ToList().Find(x =>
                x.heroID == dbHeroData.heroID);
            if (_temp == null)
            {
                // Writes the initial rank into the record that was passed in, so the unit popup
                // shows a rank for a hero the player lacks.
                dbHeroData.rank = dbHeroData.HeroData.cInitRank;
            }


            PopupWnd.Create(559
                , PopupWnd.MainType.Alert
                , PopupWnd.MinorType.UnitsMessage
                , null
                , null
                , null
                ).SetUnitsMessageData(new[] { dbHeroData }, dbHeroData.HeroData.pName);
        }
    }

    /// <summary>
    /// 返回DBHero数据的回调并且刷新Unit
    /// </summary> 
    void OnFeelHeroUnitClick(HeroUnit heroUnit)
    {
        // Opens the talk view for the selected hero: it hides the picker and the shared page
        // buttons, plays the intro line, and builds a fresh SD model. It also shows the bookmark
        // choice with the dialog grid hidden. m_FeelHeroData must be set here first, because
        // GetHeroFeelDialog and the bookmark handlers read it.
        if (heroUnit.m_DBHeroData == null)
            return;

        m_FeelHeroData = heroUnit.m_DBHeroData;
        
        m_FeelHeros.SetActive(false);
        m_HeroFeel.SetActive(true);

        m_PagePreBtn.SetActive(false);
        m_PageNextBtn.SetActive(false);

        // When the hero has no voice data, the talk label keeps its previous text and no clip
        // plays.
        _HEROVOICE_ feelData = _GAMEDATA_<uint, _HEROVOICE_>.GetData(m_FeelHeroData.heroID);

        if (feelData != null)
        {
            m_HeroTalkLabel.text = feelData.pInstroTalk;
            GData.PlayVoice(GData.dataLoadManager.LoadAudioClip(feelData.pInstroVTalk));
        }

        // The previous model is destroyed immediately so that two models never sit under m_SDBase
        // at the same time.
        if (m_FeelHeroEquipAttach != null)
            DestroyImmediate(m_FeelHeroEquipAttach.gameObject);
        m_FeelHeroEquipAttach = HeroEquipAttach.CreateSD();
        m_FeelHeroEquipAttach.AddHeroSDObj(m_FeelHeroData.heroID, 0, 0, 0);
        m_FeelHeroEquipAttach.SetStay();
        m_FeelHeroEquipAttach.transform.SetParent(m_SDBase.transform);
        m_FeelHeroEquipAttach.transform.localPosition = new Vector3(0, 5, -10);
        // Turns the model 180 degrees around Y.
        m_FeelHeroEquipAttach.transform.localRotation = Quaternion.Euler(0, 180, 0);

        List<DB_DIALOG_DATA> dialogs = GetHeroFeelDialog();
        
        // Grays the free-talk bookmark when the hero has no unlocked dialogs. Clicking it still
        // runs SetHeroFeelDialogs, which shows a popup in that case.
        m_HeroFreeMark.GetComponentInChildren<UISprite>().color = dialogs.Count <= 0 ? Color.gray : Color.white;
        m_HeroFreeMark.GetComponentInChildren<UILabel>().color = dialogs.Count <= 0 ? Color.gray : Color.white;

        m_HeroBookMark.SetActive(true);
        UnityEngineExtension.SetActive(m_FeelGrid, false);
        m_HeroFeelLeftPageButton.SetActive(false);
        m_HeroFeelRightPageButton.SetActive(false);
        m_BackHeroDialogMark.SetActive(false);
    }

    /// <summary>
    /// Handles both bookmarks. The draw bookmark shows a single entry built from the hero's draw
    /// dialog id in the first slot. The free bookmark pages through the unlocked dialogs.
    /// </summary>
    void OnClickHeroDialogMark(GameObject obj)
    {
        if (m_FeelHeroData == null)
            return;

        // Sets the depth to 2, so the chapter back button returns to the type selection.
        m_ChapterPage = 2;
        if (m_HeroDrawMark == obj)
        {
            DB_DIALOG_DATA data = new DB_DIALOG_DATA();
            data.unXmlID = m_FeelHeroData.HeroData.unDrawDialogXID;

            m_HeroBookMark.SetActive(false);
            
            UnityEngineExtension.SetActive(m_FeelGrid, true);
            m_BackHeroDialogMark.SetActive(true);

            // Hides all four slots first, so only slot 0 stays visible for the draw dialog.
            foreach (LibraryDialogUnit unit in m_HeroFeelDialogUnits)
                UnityEngineExtension.SetActive(unit, false);

            m_HeroFeelDialogUnits[0].SetData(data);
            UnityEngineExtension.SetActive(m_HeroFeelDialogUnits[0], true);
        }

        if (m_HeroFreeMark == obj)
        {
            SetHeroFeelDialogs();
        }
    }

    /// <summary>
    /// Returns from a dialog list to the bookmark choice and hides the hero-talk paging buttons.
    /// </summary>
    void OnBackHeroDialogMark(GameObject obj)
    {
        m_HeroBookMark.SetActive(true);
        
        UnityEngineExtension.SetActive(m_FeelGrid, false);
        m_HeroFeelLeftPageButton.SetActive(false);
        m_HeroFeelRightPageButton.SetActive(false);
        m_BackHeroDialogMark.SetActive(false);
    }

    /// <summary>
    /// Switches the sd animation.
    /// </summary>
    void SwitchSDAnimation()
    {
        // Switches the SD model between its stay and move states on each tap of the base. It does
        // nothing before a hero has been chosen.
        if (m_FeelHeroEquipAttach != null)
        {
            if (m_FeelHeroEquipAttach.m_NowState == HeroEquipAttach.HeroState.Stay)
                m_FeelHeroEquipAttach.SetMove();
            else
                m_FeelHeroEquipAttach.SetStay();
        }
    }
    
    /// <summary>
    /// Changes the feel hero.
    /// </summary>
    void ChangeFeelHero()
    {
        // Goes back to the hero picker and resets the talk page. UpdatePage restores the shared
        // page label, which UpdateHeroFeelPage overwrote.
        m_HeroFeel.SetActive(false);
        m_HeroFeelDialogNowPage = 1;
        UpdatePage();
        m_FeelHeros.SetActive(true);
    }
    #endregion

    #region EquipPart
    /// <summary>
    /// Lists every static equipment entry, 24 per page, in static-data order. Owned entries use the
    /// player's record. Unowned entries with an id of 100 or lower get a synthesized record at
    /// their initial rank. Other unowned entries become null placeholders that show an unknown
    /// icon.
    /// </summary>
    public void SetWeaponData()
    {
        // Sorting by experience in descending order makes the Find below pick the
        // highest-experience copy when the player holds several of the same equipment.
        List<DB_EQUIP_DATA> dbEquipDataList = GData.PlayerParams.m_Equips.Values.ToList().OrderByDescending(
                data => data.lExp).ToList();

        List<DB_EQUIP_DATA> equipDatas = new List<DB_EQUIP_DATA>();

        int _nValue = 0;
        foreach (_EQUIPDATA_ _equipData in _GAMEDATA_<uint, _EQUIPDATA_>.GetDataList().ToList())
        {
            DB_EQUIP_DATA _temp = dbEquipDataList.Find(data =>
            {
                return data.uEquipID == _equipData.id;
            });
            if (_temp != null)
            {
                _nValue += 1;
            }
            else
            {
                if (_equipData.id <= 100)
                {
                    _temp = new DB_EQUIP_DATA();
                    _temp.uEquipID = _equipData.id;
                    _temp.cRank = _equipData.cInitRank;
                    _nValue += 1;
                }
            }

            // Null is added on purpose so that list positions still match static-data order. The
            // page loop shows such a slot as unknown.
            equipDatas.Add(_temp);
        }

        m_MaxPageNum = Mathf.CeilToInt(equipDatas.Count() / 24f);

        for (int i = 0; i < 24; i++)
        {
            EquipUnit _unit = m_EquipUnits[i];

            if (_unit.m_EffectObj != null)
            {
                Destroy(_unit.m_EffectObj);
            }

            int _nIndex = (m_NowPageNum - 1) * 24 + i;

            if (_nIndex < equipDatas.Count())
            {
                // ElementAtOrDefault returns the null placeholder for an unowned entry above 100,
                // which leads to the reset and unknown-icon branch.
                DB_EQUIP_DATA _temp = equipDatas.ElementAtOrDefault(_nIndex);
                if (_temp != null)
                {
                    _unit.SetData(_temp);
                    _unit.ShowRank(_temp.cRank);
                    _unit.m_HolderObject.SetActive(false);
                    UnityEngineExtension.SetActive(_unit.m_Lock, false);
                    _unit.SetRankFrameEffect(0.8f);
                }
                else
                {
                    _unit.ResetData();
                    _unit.SetUnknownIcon();
                }
                UnityEngineExtension.SetActive(_unit, true);
            }
            else
            {
                UnityEngineExtension.SetActive(_unit, false);
            }

        }

        UnityEngineExtension.SetActive(m_Num, true);
        // The numerator counts owned entries plus synthesized ones. The denominator counts static
        // entries whose id is above 100.
        m_Num.text = _STRINGDATA_.GetString(4017) + " " + _nValue
            + "/" + _GAMEDATA_<uint, _EQUIPDATA_>.GetDataList().ToList().FindAll(data =>
            {//不显示普通攻击
                return data.id > 100;
            }).Count();
    }

    /// <summary>
    /// Ignores units without equipment data, such as unknown placeholders. Otherwise it opens the
    /// equipment detail window through the main screen's next-window flow and hides the library.
    /// </summary>
    void EquipClick(EquipUnit equipUnit)
    {
        if (equipUnit == null || equipUnit.m_DBEquipData == null) return;

        EquipDetailWnd _wnd = EquipDetailWnd.Create(true);
        _wnd.transform.parent = m_MainScreenControll.transform;
        _wnd.SetData(equipUnit.m_DBEquipData);
        _wnd.m_WndObj = this.gameObject;


        m_MainScreenControll.m_NextWnd = _wnd;
        m_MainScreenControll.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;

        UnityEngineExtension.SetActive(m_MainScreenControll.m_NextWnd, false);

        if (m_MainScreenControll.m_NowWnd != null)
        {
            m_MainScreenControll.m_NowWnd.Leave();
        }
        else
        {
            m_MainScreenControll.NextStep();
        }

        gameObject.SetActive(false);
    }
    #endregion

    #region Function
    /// <summary>
    /// Switches to the hero tab from page 1. The chapter flag is set back to true so that paging
    /// uses m_NowPageNum again after the dialog tab.
    /// </summary>
    public void OnHeroBtn(GameObject go)
    {
        if (m_NowType == Type.Hero)
            return;

        m_NowType = Type.Hero;
        m_IsDialogChapter = true;
        m_NowPageNum = 1;

        // m_HideObj is active only on the hero and weapon tabs.
        m_HideObj.SetActive(true);
        m_HeroObj.SetActive(true);
        m_WeaponObj.SetActive(false);
        m_StoryObj.SetActive(false);
        m_DialogObject.SetActive(false);

        UnityEngineExtension.SetActive(m_HeroBtnFrame, true);
        UnityEngineExtension.SetActive(m_WeaponBtnFrame, false);
        UnityEngineExtension.SetActive(m_StoryBtnFrame, false);
        UnityEngineExtension.SetActive(m_DialogButtonFrame, false);

        SetData();
    }

    public void OnWeaponBtn(GameObject go)
    {
        if (m_NowType == Type.Weapon)
            return;

        m_NowType = Type.Weapon;
        m_IsDialogChapter = true;
        m_NowPageNum = 1;

        m_HideObj.SetActive(true);
        m_HeroObj.SetActive(false);
        m_WeaponObj.SetActive(true);
        m_StoryObj.SetActive(false);
        m_DialogObject.SetActive(false);

        UnityEngineExtension.SetActive(m_HeroBtnFrame, false);
        UnityEngineExtension.SetActive(m_WeaponBtnFrame, true);
        UnityEngineExtension.SetActive(m_StoryBtnFrame, false);
        UnityEngineExtension.SetActive(m_DialogButtonFrame, false);

        SetData();
    }

    public void OnStoryBtn(GameObject go)
    {
        if (m_NowType == Type.Story)
            return;

        m_NowType = Type.Story;
        m_IsDialogChapter = true;
        m_NowPageNum = 1;

        m_HideObj.SetActive(false);
        m_HeroObj.SetActive(false);
        m_WeaponObj.SetActive(false);
        m_StoryObj.SetActive(true);
        m_DialogObject.SetActive(false);

        UnityEngineExtension.SetActive(m_HeroBtnFrame, false);
        UnityEngineExtension.SetActive(m_WeaponBtnFrame, false);
        UnityEngineExtension.SetActive(m_StoryBtnFrame, true);
        UnityEngineExtension.SetActive(m_DialogButtonFrame, false);

        SetData();
    }

    /// <summary>
    /// Always resets the dialog tab to its type buttons, even when the tab is already selected.
    /// This makes it the target of the back button at depth 2. All paging counters return to 1, and
    /// the chapter and hero views are hidden.
    /// </summary>
    public void OnDialogButtonClick()
    {
        m_NowType = Type.Dialog;
        m_IsDialogChapter = true;
        m_NowPageNum = 1;
        m_MaxPageNum = 1;
        m_HeroFeelDialogNowPage = 1;
        m_HeroFeelDialogMaxPage = 1;
        m_ChapterPage = 1;

        m_HideObj.SetActive(false);
        m_HeroObj.SetActive(false);
        m_WeaponObj.SetActive(false);
        m_StoryObj.SetActive(false);
        m_DialogObject.SetActive(true);

        UnityEngineExtension.SetActive(m_HeroBtnFrame, false);
        UnityEngineExtension.SetActive(m_WeaponBtnFrame, false);
        UnityEngineExtension.SetActive(m_StoryBtnFrame, false);
        UnityEngineExtension.SetActive(m_DialogButtonFrame, true);

        m_DialogTypeButtonsObject.SetActive(true);

        UnityEngineExtension.SetActive(m_DialogUnitsGrid, false);
        m_FeelHeros.SetActive(false);
        m_HeroFeel.SetActive(false);

        UnityEngineExtension.SetActive(m_Num, false);
        m_BackChapterBtn.SetActive(false);

        // Runs while m_MaxPageNum is 1, so the label reads "Page 1/1" with both page buttons
        // hidden.
        UpdatePage();

        // Grays a type button whose chapter list would be empty. The Activity query runs last, so
        // it leaves m_DBDialogDataList holding the activity dialogs.
        List<_MAPAREADATA_> datas = GetStageDialog(_DIALOG_.Type.MainStage);
        if (datas.Count <= 0)
        {
            m_MainStageDialogButton.GetComponentInChildren<UISprite>().color = Color.gray;
            m_MainStageDialogButton.GetComponentInChildren<UILabel>().color = Color.gray;
        }

        datas = GetStageDialog(_DIALOG_.Type.Activity);
        if (datas.Count <= 0)
        {
            m_ActivityDialogButton.GetComponentInChildren<UISprite>().color = Color.gray;
            m_ActivityDialogButton.GetComponentInChildren<UILabel>().color = Color.gray;
        }
    }

    /// <summary>
    /// Paging is blocked while the hero talk view is open, because that view has its own page
    /// buttons. The counter that moves depends on m_IsDialogChapter, and it stops at m_MaxPageNum.
    /// </summary>
    public void OnNextPage(GameObject go)
    {
        if (m_HeroFeel.activeSelf)
            return;

        int page = m_IsDialogChapter ? m_NowPageNum : m_NowUintPageNum;

        if (page >= m_MaxPageNum)
            return;

        if (m_IsDialogChapter)
        {
            m_NowPageNum++;
        }
        else
        {
            m_NowUintPageNum++;
        }


        SetData();
    }

    /// <summary>
    /// Mirrors OnNextPage and stops at page 1.
    /// </summary>
    public void OnPrePage(GameObject go)
    {
        if (m_HeroFeel.activeSelf)
            return;

        int page = m_IsDialogChapter ? m_NowPageNum : m_NowUintPageNum;

        if (page <= 1)
            return;

        if (m_IsDialogChapter)
        {
            m_NowPageNum--;

        }
        else
        {
            m_NowUintPageNum--;
        }

        SetData();
    }

    /// <summary>
    /// Shows the active counter against m_MaxPageNum. The previous button appears only above page
    /// 1, and the next button only below the last page.
    /// </summary>
    private void UpdatePage()
    {
        int page = m_IsDialogChapter ? m_NowPageNum : m_NowUintPageNum;

        UnityEngineExtension.SetActive(m_PageNow, true);
        m_PageNow.text = "Page  " + page + "/" + m_MaxPageNum;

        m_PagePreBtn.SetActive(page > 1);
        m_PageNextBtn.SetActive(page < m_MaxPageNum);
    }

    /// <summary>
    /// Steps the hero talk list back one page. It does nothing on page 1.
    /// </summary>
    void OnHeroFeelLeftPage()
    {
        if (m_HeroFeelDialogNowPage > 1)
        {
            m_HeroFeelDialogNowPage --;
            SetHeroFeelDialogs();
        }
    }

    void OnHeroFeelRightPage()
    {
        if (m_HeroFeelDialogNowPage < m_HeroFeelDialogMaxPage)
        {
            m_HeroFeelDialogNowPage++;
            SetHeroFeelDialogs();
        }
    }

    /// <summary>
    /// Shares m_PageNow with UpdatePage. The talk paging buttons appear only while the dialog grid
    /// is visible.
    /// </summary>
    private void UpdateHeroFeelPage()
    {
        UnityEngineExtension.SetActive(m_PageNow, true);
        m_PageNow.text = "Page  " + m_HeroFeelDialogNowPage + "/" + m_HeroFeelDialogMaxPage;

        m_HeroFeelLeftPageButton.SetActive(m_HeroFeelDialogNowPage > 1 && m_FeelGrid.gameObject.activeSelf);
        m_HeroFeelRightPageButton.SetActive(m_HeroFeelDialogNowPage < m_HeroFeelDialogMaxPage && m_FeelGrid.gameObject.activeSelf);
    }

    /// <summary>
    /// Collects the player's dialog records for the selected hero. For each map the player has, it
    /// looks up the map's area and keeps only open Favorite areas that require this hero. It then
    /// adds the player's records whose id matches the map's pre-battle or finish-battle talk, so
    /// each map adds at most two entries.
    /// </summary>
    private List<DB_DIALOG_DATA> GetHeroFeelDialog()
    {
        List<DB_DIALOG_DATA> dialogs = new List<DB_DIALOG_DATA>();

        foreach (DB_MAP_DATA data in GData.PlayerParams.m_Maps.Values)
        {
            _MAPDATA_ mapData = _GAMEDATA_<uint, _MAPDATA_>.GetData(data.uMapXID);

            if (mapData == null)
            {
                continue;
            }

            _MAPAREADATA_ mapAreaData = _GAMEDATA_<uint, _MAPAREADATA_>.GetData(mapData.uAreaXID);

            if (mapAreaData == null || mapAreaData.type != _MAPAREADATA_.Type.Favorite || mapAreaData.cOpen != 1 || !mapAreaData.aNeedHero.Any(y => y == m_FeelHeroData.heroID))
            {
                continue;
            }

            DB_DIALOG_DATA serverData = GData.PlayerParams.m_DBDialogDataList.Find(dialogData =>
            {
                return dialogData.unXmlID == mapData.uPreBattleTalk;
            });

            if (serverData != null)
            {
                dialogs.Add(serverData);
            }

            serverData = GData.PlayerParams.m_DBDialogDataList.Find(dialogData =>
            {
                return dialogData.unXmlID == mapData.uFinishBattleTalk;
            });

            if (serverData != null)
            {
                dialogs.Add(serverData);
            }
        }

        return dialogs;
    }

    /// <summary>
    /// Shows the selected hero's unlocked dialogs four per page. With none, a message popup appears
    /// and the bookmark view stays as it was. For example, 6 dialogs give 2 pages, and page 2 shows
    /// indices 4 and 5.
    /// </summary>
    private void SetHeroFeelDialogs()
    {
        List<DB_DIALOG_DATA> dialogs = GetHeroFeelDialog();


        if (dialogs.Count > 0)
        {
            m_HeroBookMark.SetActive(false);

            UnityEngineExtension.SetActive(m_FeelGrid, true);
            m_BackHeroDialogMark.SetActive(true);
        }
        else
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(2705);
            return;
        }

        m_HeroFeelDialogMaxPage = Mathf.CeilToInt(dialogs.Count() / 4f);

        for (int i = 0; i < 4; i++)
        {
            int pageIndex = (m_HeroFeelDialogNowPage - 1) * 4 + i;

            if (pageIndex < dialogs.Count())
            {
                m_HeroFeelDialogUnits[i].SetData(dialogs[pageIndex]);
                UnityEngineExtension.SetActive(m_HeroFeelDialogUnits[i], true);
            }
            else
            {
                UnityEngineExtension.SetActive(m_HeroFeelDialogUnits[i], false);
            }
        }

        UpdateHeroFeelPage();
    }

    /// <summary>
    /// Closes the window only when a back action is set. The tutorial colliders are re-enabled
    /// before the action runs, and the window object is destroyed afterwards.
    /// </summary>
    public void OnBackBtn(GameObject obj)
    {
        if (m_BackAction != null)
        {
            if (TutorialWnd.g_Instance != null)
            {
                MainScreenControll.g_Instance.m_DisAbleObj[6].GetComponent<BoxCollider>().enabled = true;
                MainScreenControll.g_Instance.m_DisAbleObj[7].GetComponent<BoxCollider>().enabled = true;
            }

            m_BackAction();
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Closes the library through OnBackBtn, then also closes the town main screen when it exists.
    /// </summary>
    public void OnBackMainWnd(GameObject obj)
    {
        OnBackBtn(null);

        if (TownMain.g_Instance != null)
            TownMain.g_Instance.Close();
    }

    /// <summary>
    /// Returns true when some event book has all its required heroes owned but no player record
    /// yet. Hero ids of 0 are skipped, so a book whose ids are all zero counts as having its heroes
    /// owned.
    /// </summary>
    private bool IsHaveNewStory()
    {
        foreach (var _eventBookData in _GAMEDATA_<uint, _EVENTBOOK_>.GetDataList())
        {
            bool heroOwn = true;

            foreach (var _unHeroXmlID in _eventBookData.uHeroS)
            {
                if (_unHeroXmlID != 0)
                {
                    if (!GData.PlayerParams.m_Heros.Values.Any(data => data.heroID == _unHeroXmlID))
                    {
                        heroOwn = false;
                        break;
                    }
                }
            }

            if (heroOwn)
            {
                if (!GData.PlayerParams.m_EventBookDataS.Values.Any(data => data.uXID == _eventBookData.id))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Steps back one level in the dialog tab. From depth 2 it returns to the type buttons. From
    /// depth 3 it returns to the chapter list and restarts the entry paging there. At depth 1
    /// nothing happens.
    /// </summary>
    private void OnBackChapterBtn(GameObject obj)
    {
        if (m_ChapterPage == 2)
        {
            OnDialogButtonClick();
        }
        else if (m_ChapterPage == 3)
        {
            ShowDialogChapter();
        }
    }
    #endregion

    #region Dialogs
    /// <summary>
    /// Builds the chapter list for one dialog type. It first keeps the player's dialogs whose first
    /// static dialog entry has a matching type, then finds maps that use any of those dialogs as a
    /// pre-battle or finish-battle talk. Finally it keeps the open areas that contain such a map,
    /// sorted by id.
    /// </summary>
    private List<_MAPAREADATA_> GetStageDialog(_DIALOG_.Type type)
    {
        // Replaces the shared cache as a side effect, which ShowDialogProject later depends on.
        m_DBDialogDataList.Clear();
        m_DBDialogDataList = GData.PlayerParams.m_DBDialogDataList.FindAll(data =>
        {
            List<_DIALOG_> dialogList = _DIALOG_.GetDialogs(data.unXmlID);

            if (dialogList.Count <= 0)
            {
                return false;
            }

            // A dialog with no static entries is dropped. Otherwise the type of its first entry
            // decides which list it joins.
            return (int)type == dialogList.FirstOrDefault().bType;
        }).OrderBy(data => { return data.unXmlID; }).ToList();

        List<uint> dialogIDs = m_DBDialogDataList.Select(x => x.unXmlID).ToList();
        List<_MAPDATA_> maps = _GAMEDATA_<uint, _MAPDATA_>.GetDataList().ToList().FindAll(x => dialogIDs.Any(y => y == x.uPreBattleTalk || y == x.uFinishBattleTalk));

        List<_MAPAREADATA_> datas = new List<_MAPAREADATA_>();
        if (type == _DIALOG_.Type.MainStage)
        {
            // An area contains map ids greater than uPreMap and up to uLastMap. For example,
            // uPreMap=10 and uLastMap=20 cover maps 11 through 20.
            List<_MAPAREADATA_> areaList = _GAMEDATA_<uint, _MAPAREADATA_>.GetDataList().ToList()
                .FindAll(x => x.type == _MAPAREADATA_.Type.Main && x.cOpen > 0).FindAll(x =>    
                maps.Any(y => y.id > x.uPreMap && y.id <= x.uLastMap));
            datas = areaList.OrderBy(x => x.id).ToList();

            // With no qualifying main-stage area, the list falls back to FirstMapAreaID when that
            // area exists. The main-stage list is then empty only if that area's data is missing.
            if (datas.Count == 0)
            {
                _MAPAREADATA_ mapArea = _GAMEDATA_<uint, _MAPAREADATA_>.GetData(FirstMapAreaID);
                if(mapArea != null)
                    datas.Add(mapArea);
            }
        }
        else
        {
            // The activity list includes both Activity and Attribute areas and has no fallback.
            List<_MAPAREADATA_> areaList = _GAMEDATA_<uint, _MAPAREADATA_>.GetDataList().ToList()
                .FindAll(x => (x.type == _MAPAREADATA_.Type.Activity || x.type == _MAPAREADATA_.Type.Attribute) && x.cOpen > 0).FindAll(x =>
                maps.Any(y => y.id > x.uPreMap && y.id <= x.uLastMap));

            datas = areaList.OrderBy(x => x.id).ToList();
        }

        return datas;
    }

    /// <summary>
    /// Shows the chapter list for m_DialogType, eight areas per page, starting from m_NowPageNum.
    /// With no areas, a popup appears and the slots and page count are left unchanged. Clicking a
    /// chapter opens its dialog entries.
    /// </summary>
    private void ShowDialogChapter()
    {
        m_IsDialogChapter = true;

        List<_MAPAREADATA_> datas = GetStageDialog(m_DialogType);
        if (datas.Count() > 0)
        {
            m_MaxPageNum = Mathf.CeilToInt(datas.Count() / 8f);
        }
        else
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(2704);
            return;
        }

        for (int i = 0; i < 8; i++)
        {
            int index = (m_NowPageNum - 1) * 8 + i;

            if (index < datas.Count())
            {
                m_DialogUnits[i].SetData(datas[index], OnClickChapterDialogUint);
                UnityEngineExtension.SetActive(m_DialogUnits[i], true);
            }
            else
            {
                UnityEngineExtension.SetActive(m_DialogUnits[i], false);
            }
        }

        // Sets the depth to 2 and restarts the entry paging, so the next area that is opened
        // begins on its first page.
        m_ChapterPage = 2;
        m_NowUintPageNum = 1;
        m_BackChapterBtn.SetActive(true);
        m_DialogUnitsGrid.repositionNow = true;
        UpdatePage();
    }

    private void OnClickChapterDialogUint(LibraryDialogUnit unit)
    {
        if (unit == null || unit.MapAreaXml == null)
            return;

        ShowDialogProject(unit.MapAreaXml);
    }

    /// <summary>
    /// Shows the dialogs of one area, eight per page, starting from m_NowUintPageNum. The entries
    /// are the cached records whose id matches a pre-battle or finish-battle talk of any map in the
    /// area. Switching m_IsDialogChapter here makes later paging move m_NowUintPageNum.
    /// </summary>
    private void ShowDialogProject(_MAPAREADATA_ xml)
    {
        if (xml == null)
            return;

        m_MapAreaXml = xml;
        m_IsDialogChapter = false;
        m_ChapterPage = 3;

        List<_MAPDATA_> maps = _GAMEDATA_<uint, _MAPDATA_>.GetDataList().ToList().FindAll(x => x.uAreaXID == m_MapAreaXml.id);
        List<DB_DIALOG_DATA> datas = m_DBDialogDataList.FindAll(x => maps.Any(y => y.uPreBattleTalk == x.unXmlID || y.uFinishBattleTalk == x.unXmlID));

        // FirstMapAreaID gets a synthetic entry with id 1 placed before all the others. For
        // example, 7 matched records become 8 entries on one page.
        if (m_MapAreaXml.id == FirstMapAreaID)
        {
            DB_DIALOG_DATA data = new DB_DIALOG_DATA();
            data.unXmlID = 1;
            datas.Insert(0, data);
        }

        // With no entries, m_MaxPageNum keeps the chapter list's value and all eight slots are
        // hidden.
        if (datas.Count() > 0)
        {
            m_MaxPageNum = Mathf.CeilToInt(datas.Count() / 8f);
        }

        for (int i = 0; i < 8; i++)
        {
            int index = (m_NowUintPageNum - 1) * 8 + i;

            if (index < datas.Count())
            {
                m_DialogUnits[i].SetData(datas[index]);
                UnityEngineExtension.SetActive(m_DialogUnits[i], true);
            }
            else
            {
                UnityEngineExtension.SetActive(m_DialogUnits[i], false);
            }
        }

        m_DialogUnitsGrid.repositionNow = true;
        UpdatePage();
        m_BackChapterBtn.SetActive(true);
    }

    /// <summary>
    /// Lists the player's heroes once per hero id, sorted by id. Ordering before grouping keeps the
    /// first record of each id. Each slot opens that hero's talk view when clicked. Paging uses
    /// m_NowPageNum, 24 per page.
    /// </summary>
    private void ShowDialogHero()
    {
        List<DB_HERO_DATA> datas = GData.PlayerParams.m_Heros.Values.ToList().OrderBy(h => h.heroID).GroupBy(h => h.heroID).Select(h => h.First()).ToList();
        m_MaxPageNum = Mathf.CeilToInt(datas.Count() / 24f);

        m_ChapterPage = 2;

        for (int i = 0; i < 24; i++)
        {
            if (m_FeelHeroUnits[i].m_EffectObj != null)
            {
                Destroy(m_FeelHeroUnits[i].m_EffectObj);
            }

            int _nIndex = (m_NowPageNum - 1) * 24 + i;

            if (_nIndex < datas.Count())
            {
                m_FeelHeroUnits[i].SetData(datas[_nIndex]);

                UnityEngineExtension.SetActive(m_FeelHeroUnits[i].m_Leader, false);
                UnityEngineExtension.SetActive(m_FeelHeroUnits[i], true);
                m_FeelHeroUnits[i].m_ClickFunc = OnFeelHeroUnitClick;
                m_FeelHeroUnits[i].SetRankFrameEffect(0.8f);

                UIEventListener.Get(m_FeelHeroUnits[i].gameObject).onPress = OnDragBG;
            }
            else
            {
                UnityEngineExtension.SetActive(m_FeelHeroUnits[i], false);
            }
        }
    }
    #endregion

    /// <summary>
    /// Opens the detail window for hero slot 0 using the tutorial variant of the window. It follows
    /// the same owned and unowned branches as HeroUnitClick, but runs right away instead of going
    /// through HeroRefreshController.
    /// </summary>
    public void Tutorial_LibraryHeroDetail_FirstSelect()
    {
        DB_HERO_DATA _temp = GData.PlayerParams.m_Heros.Values.ToList().Find(r =>
        {
            return r.heroID == m_HeroS[0].m_DBHeroData.heroID;
        });

        HeroDetailWnd _wnd = HeroDetailWnd.CreateHeroDetailWndForTutor();
        _wnd.m_WndObj = gameObject;
        _wnd.transform.SetParent(m_MainScreenControll.transform);

        if (_temp != null)
        {
            _wnd.setHeroData(_temp);
            m_MainScreenControll.m_NextWnd = _wnd;
            m_MainScreenControll.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;
            UnityEngineExtension.SetActive(m_MainScreenControll.m_NextWnd, false);

            if (m_MainScreenControll.m_NowWnd != null)
            {
                m_MainScreenControll.m_NowWnd.Leave();
            }
            else
            {
                m_MainScreenControll.NextStep();
            }
        }
        else
        {
            _wnd.setHeroData(m_HeroS[0].m_DBHeroData);
            _wnd.m_RankUpBtn.SetActive(false);
            _wnd.m_ExceedBtn.SetActive(false);

            _wnd.m_MainHeroInfo.transform.localPosition = new Vector3(-391, -26, -10);
        }

        gameObject.SetActive(false);
    }
}
