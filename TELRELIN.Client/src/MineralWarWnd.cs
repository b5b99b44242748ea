/*
 * Drives the mineral war screen as a single live window: Create builds it once, and SetData sends
 * a player without a record through an intro dialog, city choice and garrison selection, and a
 * player with one to the camp panel. From the camp the player reaches the mineral pit, where
 * picking another city requests rivals. OpenSelectRival, OpenMineralWarReward and UpMineralWarInfo
 * take server replies and refresh the panels. Most panels push their own close handler onto
 * MainScreenControll's back-event stack. State shared across panels includes the player's record,
 * the latest server message, per-city totals keyed from 1, the activity found when the camp opens,
 * and the city used for change-rival requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

using UnityEngine;

using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;


public class MineralWarWnd : BaseWnd
{
    /// <summary>
    /// Pairs a rival's record with its win count, so both stay together when OpenSelectRival sorts
    /// the rivals.
    /// </summary>
    public class RivalInfo
    {
        public DB_MINERAL_WAR_DATA mineralWar = null;
        public int nBattleWin = 0;
    }
    
    /// <summary>
    /// Single live instance: Create returns it when set, and OnDestroy clears it.
    /// </summary>
    public static MineralWarWnd g_Instance = null;
    /// <summary>
    /// Latest server message. SetData, OpenSelectRival and OpenMineralWarReward each replace it,
    /// and SetPlayerData reads its first-rank player from whichever came last.
    /// </summary>
    M2C_GetMineralWarData m_M2CAllMineralWarData;

    /// <summary>
    /// The player's own record. A null record, or one with lAccountID 0, sends SetData to the intro
    /// dialog.
    /// </summary>
    [HideInInspector]
    public DB_MINERAL_WAR_DATA m_DBMineralWar;
    List<DB_MINERAL_WAR_DATA> m_DBMineralWarDataList = new List<DB_MINERAL_WAR_DATA>();
    /// <summary>
    /// Per-city totals keyed from 1, where array index 0 becomes key 1. Because the list is sorted,
    /// Values come out in key order, which SetPlayerData passes to CityRank along with a 0-based
    /// city index.
    /// </summary>
    SortedList<int, long> m_DBCityMineralNum = new SortedList<int, long>();
    SortedList<int, long> m_DBCityContributionNum = new SortedList<int, long>();

    /// <summary>
    /// Cost of changing rivals as CheckCanChangeRival reads it: Val1 money, Val2 points and Val3
    /// friend points, where 0 means no cost of that kind.
    /// </summary>
    _GAMEVAL_ m_ChangeRivalXml;

    /// <summary>
    /// Mineral war activity found by OpenCampWnd. It is null when none is active, and then the
    /// open-hours checks in OpenMineralPit and SendGetRival are skipped.
    /// </summary>
    DB_ACTIVITY_DATA m_DBActivityData;
    public DB_ACTIVITY_DATA DBActivity
    {
        get
        {
            return m_DBActivityData;
        }
    }



    #region Object
    
    public GameObject m_DialogLogObj;
    
    public GameObject m_SelectCity;

    public GameObject m_CheckCity;

    public GameObject m_MineralPit;
    
    public GameObject m_SelectRival;

    public GameObject m_Camp;
    #endregion
    
    #region DialogLog
    public UISlider m_ContentSlider;
    public UILabel m_Content;
    public GameObject m_NextBtn;
    public UILabel m_HelpLabel;
    public GameObject m_HelpBnt;
    #endregion

    #region SelectCity
    /// <summary>
    /// Chosen or recorded city. OpenCheckCity, OpenMineralPit and the new-record request all read
    /// it, so it must be set before they run.
    /// </summary>
    [HideInInspector]
    public DB_MINERAL_WAR_DATA.CityType m_CityType = DB_MINERAL_WAR_DATA.CityType.None;

    public UIGrid m_CityGrid;
    public UISlider m_CitySlider;

    /// <summary>
    /// One unit per city type, kept across visits so that OpenSelectCity never builds a second unit
    /// for the same type.
    /// </summary>
    List<CityUnit> m_CityUnitLit = new List<CityUnit>();
    #endregion

    #region CheckCity
    public UILabel m_Directions;
    public UISprite m_HeroPic;
    public UILabel m_CityName;
    public GameObject m_CheckCityOkBtn;
    public GameObject m_CheckCityNOBtn;
    
    #endregion

    #region MineralPit

    /// <summary>
    /// Slot 0 shows the player's city and slots 1 and 2 the other two. OpenMineralPit needs at
    /// least two buttons and three labels and sprites.
    /// </summary>
    public GameObject[] m_MineralCityBtn;
    public UISprite[] m_MineralCityBtnSprite;
    public UILabel[] m_MineralCityBtnLabel;

    public UISprite[] m_MineralCitySprite;
    public UILabel[] m_MineralCityLabel;

    public GameObject m_BigBtn;
    #endregion

    #region SelectRival

    const int m_MaxObjNum = 20;

    public GameObject m_SimpleBtn;
    public GameObject m_OrdinaryBtn;
    public GameObject m_DifficultBtn;
    public GameObject m_MasterBtn;
    /// <summary>
    /// One sprite per tier button, indexed 0 for simple up to 3 for master, as the tier handlers in
    /// OpenSelectRival pass them.
    /// </summary>
    public UISprite[] m_BtnSprite;

    public UIGrid m_SelectOtherGrid;
    public UISlider m_SelectOtherSlider;

    public GameObject m_ClearSelectRival;

    /// <summary>
    /// Pool of rival rows reused by position. SetOtherPlayerObj only ever adds to it.
    /// </summary>
    List<OtherPlayerObj> m_OtherPlayerObjs = new List<OtherPlayerObj>();
    #endregion

    #region RivalInfoWnd

    public GameObject m_RivalInfoWnd;
    public UILabel m_RivalName;

    public UIGrid m_RivalInfoGrid;
    public GameObject m_RivalInfoClearBtn;
    public UISprite m_RivalInfoMask;

    /// <summary>
    /// Running countdown that sends a change-rival request when it ends. It is held so it can be
    /// stopped before a new one starts or when the rival list closes.
    /// </summary>
    private Coroutine m_ChangeRivalCountdown;
    public UILabel m_ChangeRivalTime;
    public GameObject m_ChangeRivalBtn;
    /// <summary>
    /// City sent in change-rival requests. It is set when the rival list opens and again when the
    /// change button is pressed.
    /// </summary>
    private byte m_ChangeRivalCity = 0;

    public GameObject m_SwapEquipBtn;
    /// <summary>
    /// Equipment set shown on the rival's hero cards, toggled between 0 and 1.
    /// </summary>
    int m_RivalEquipIndex = 0;

    /// <summary>
    /// Pool of hero cards for the rival info panel, reused by position.
    /// </summary>
    List<CUITeamHero> m_TeamHero = new List<CUITeamHero>();

    #endregion

    #region CampWnd
    public UILabel m_CampTitle;
    public UILabel m_ActivityTime;
    public UISprite m_CityIcon;

    public UILabel m_PlayerMineral;
    public UILabel m_PlayerContribution;
    public UILabel m_PlayerPlunder;

    public UILabel m_CampInfo;

    public GameObject m_UpDataTeamBtn;
    public GameObject m_GoBattle;
    #endregion

    #region CampReward


    public CityRank m_CityRank;
    public WorldRank m_WorldRank;
    public ContributionRank m_ContributionRank;
    public ContributionAward m_ContributionAward;
    #endregion

    [SerializeField]
    private UILabel m_Money;

    /// <summary>
    /// Returns the live window if there is one. Otherwise it loads the prefab, puts it under the
    /// parent at z -100, pushes ClearCampWnd as this window's first back handler, closes the main
    /// screen and destroys the town, and then fills the window through SetData.
    /// </summary>
    public static MineralWarWnd Create( Transform parentTransform , M2C_GetMineralWarData m2cData )
    {
        if( g_Instance != null )
        {
            return g_Instance;
        }
        
        g_Instance = GData.dataLoadManager.LoadUI<MineralWarWnd>( "THSGUIEx/MineralWarWnd/MineralWarWnd" , true );
        g_Instance.transform.SetParent( parentTransform );

        g_Instance.transform.localPosition = new Vector3( 0f , 0f , -100f );
        
        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
        // Pushed before SetData, so any handler pushed by the first panel sits above this one.
        g_Instance.m_MainScreenControll.m_BackEvent.Push( new MainScreenControll.BackEvent( g_Instance.ClearCampWnd ) );

        MainScreenControll.g_Instance.CloseMainScreen();
        // ClearCampWnd recreates the town only when none exists.
        if (TownMain.g_Instance != null)
        {
            TownMain.g_Instance.DestroyObject();
        }

        g_Instance.SetData(m2cData);

        return g_Instance;
    }

    /// <summary>
    /// Clearing the singleton lets the next Create build a fresh window.
    /// </summary>
    protected override void OnDestroy()
    {
        g_Instance = null;
    }

    /// <summary>
    /// Routes by whether the player has a record. Without one, the intro dialog opens and the
    /// method returns early. With one, the totals and rival list are rebuilt from the message and
    /// the camp opens; map type 8 also opens the mining panel at index 0.
    /// </summary>
    public void SetData(M2C_GetMineralWarData m2cData)
    {
        m_M2CAllMineralWarData = m2cData;
        m_DBMineralWar = m2cData.dbPlayerData;

        if( (m_DBMineralWar == null) || (m_DBMineralWar.lAccountID == 0) )
        {
            OpenDialogLog(null);
            return;
        }
        else
        {
            OrganizeData();
            if((m_DBMineralWar != null))
                OpenCampWnd(null);
        }

        if( m2cData.bMapType == 8 )
        {
            OpenMiningWnd(0);
        }

        // Sits after the early return, so it is loaded only when SetData saw an existing record.
        m_ChangeRivalXml = _GAMEDATA_<UInt32, _GAMEVAL_>.GetData(14302);
    }

    /// <summary>
    /// Updates only what the caller supplies. An empty list keeps the current one, and array entry
    /// i is stored under city key i + 1, so {500, 300, 200} sets keys 1, 2 and 3. Keys beyond the
    /// array keep their old values.
    /// </summary>
    public void UpMineralWarInfo(List<DB_MINERAL_WAR_DATA> datas , long[] cityMineral , long[] CityContribution)
    {
        if( datas.Count > 0 )
        {
            m_DBMineralWarDataList = datas;
        }

        for( int i = 0; i < cityMineral.Length; i++ )
        {
            m_DBCityMineralNum[i + 1] = cityMineral[i];
        }

        for( int i =0; i < CityContribution.Length;i++ )
        {
            m_DBCityContributionNum[i + 1] = CityContribution[i];
        }
    }

    /// <summary>
    /// Copies both city arrays from the stored message into the 1-based maps and replaces the
    /// record list. SetData calls it before OpenCampWnd so that SetPlayerData sees current totals.
    /// </summary>
    void OrganizeData()
    {
        for( int i = 0; i < m_M2CAllMineralWarData.cityMineralDictionary.Length; i++ )
        {
            if(m_DBCityMineralNum.ContainsKey(i + 1))
            {
                m_DBCityMineralNum[i + 1] = m_M2CAllMineralWarData.cityMineralDictionary[i];
            }
            else
            {
                m_DBCityMineralNum.Add(i + 1,m_M2CAllMineralWarData.cityMineralDictionary[i]);
            }
        }

        // Bounded by the mineral array's length, so the contribution array must be at least that
        // long.
        for( int i = 0; i < m_M2CAllMineralWarData.cityMineralDictionary.Length; i++ )
        {
            if( m_DBCityContributionNum.ContainsKey(i + 1) )
            {
                m_DBCityContributionNum[i + 1] = m_M2CAllMineralWarData.cityMineralContribution[i];
            }
            else
            {
                m_DBCityContributionNum.Add(i + 1,m_M2CAllMineralWarData.cityMineralContribution[i]);
            }
        }

        m_DBMineralWarDataList = m_M2CAllMineralWarData.dbMineralWarDatas.ToList();
    }

    /// <summary>
    /// Any type other than the three cities, None included, leaves the icon's sprite as it was.
    /// </summary>
    void SetCityPic(UISprite icon , DB_MINERAL_WAR_DATA.CityType type)
    {
        switch ( type )
        {
            case DB_MINERAL_WAR_DATA.CityType.Wodu:
                {
                    icon.spriteName = "city_S";
                }
            break;
            case DB_MINERAL_WAR_DATA.CityType.Hengcheng:
                {
                    icon.spriteName = "city_H";
                }
                break;
            case DB_MINERAL_WAR_DATA.CityType.Huadu:
                {
                    icon.spriteName = "city_F";
                }
                break;
        }
    }

    #region MainBtnClickEvent
    /// <summary>
    /// Destroys the window directly, without the main-screen and town restore that ClearCampWnd
    /// performs.
    /// </summary>
    public void OnBackMainWnd(GameObject obj)
    {
        Destroy(gameObject);
    }
    #endregion

    #region DialogLog
    /// <summary>
    /// Resets the intro panel to its text view, with the slider at the top, and rewires both
    /// buttons on each call. OpenDialogLogHelp hides these controls and registers this method as
    /// the back handler that restores them.
    /// </summary>
    void OpenDialogLog(GameObject obj)
    {
        m_DialogLogObj.SetActive(true);
        m_HelpLabel.SetActive(false);
        m_Content.SetActive(true);
        m_ContentSlider.SetActive(true);
        m_ContentSlider.value = 0f;
        m_NextBtn.SetActive(true);
        m_HelpBnt.SetActive(true);
        UIEventListener.Get( m_NextBtn ).onClick = OpenSelectCity;
        UIEventListener.Get( m_HelpBnt ).onClick = OpenDialogLogHelp;
    }

    /// <summary>
    /// Swaps the text for the help label and pushes OpenDialogLog as the back handler that brings
    /// the text back.
    /// </summary>
    void OpenDialogLogHelp( GameObject obj )
    {
        m_HelpLabel.SetActive(true);
        m_Content.SetActive(false);
        m_ContentSlider.SetActive(false);
        m_NextBtn.SetActive(false);
        m_HelpBnt.SetActive(false);
        m_MainScreenControll.m_BackEvent.Push( new MainScreenControll.BackEvent( g_Instance.OpenDialogLog ) );
    }
    #endregion

    #region SelectCity
    /// <summary>
    /// Shows the city list and builds one CityUnit per city type, skipping None. The Any check
    /// skips types already built, so later visits reuse the existing units. OpenDialogLog is pushed
    /// as the back handler.
    /// </summary>
    void OpenSelectCity(GameObject obj)
    {
        m_DialogLogObj.SetActive(false);
        m_SelectCity.SetActive(true);
        m_CheckCity.SetActive(false);

        foreach(object cType in Enum.GetValues(typeof(DB_MINERAL_WAR_DATA.CityType) ))
        {
            DB_MINERAL_WAR_DATA.CityType type = (DB_MINERAL_WAR_DATA.CityType)cType;
            if( type == DB_MINERAL_WAR_DATA.CityType.None )
                continue;

            if(m_CityUnitLit.Any( x => x.m_CityType == type ) )
                continue;

            CityUnit unit = CityUnit.Create(m_CityGrid.transform);
            unit.SetData( type );
            m_CityUnitLit.Add( unit );
        }

        // Relaying out the grid and resetting the slider put the list back at its start on every
        // visit.
        m_CityGrid.repositionNow = true;
        m_CitySlider.value = 0f;

        m_MainScreenControll.m_BackEvent.Push( new MainScreenControll.BackEvent( g_Instance.OpenDialogLog ) );
    }
    #endregion

    #region CheckCity

    /// <summary>
    /// Shows the details for m_CityType: its name, its picture and up to four requirement lines
    /// taken from a per-city game-data record. OK goes on to garrison selection, NO returns to the
    /// list, and ClearCheckCity is pushed as the back handler.
    /// </summary>
    public void OpenCheckCity()
    {
        m_SelectCity.SetActive(false);
        m_CheckCity.SetActive(true);

        _GAMEVAL_ xml = null;
        m_Directions.text = string.Empty;

        switch (m_CityType)
        {
            case DB_MINERAL_WAR_DATA.CityType.Wodu:
                {
                    m_CityName.text = _STRINGDATA_.GetString(3841u);
                    xml = _GAMEDATA_<uint,_GAMEVAL_>.GetData(14255);
                }
                break;
            case DB_MINERAL_WAR_DATA.CityType.Hengcheng:
                {
                    m_CityName.text = _STRINGDATA_.GetString(3842u);
                    xml = _GAMEDATA_<uint, _GAMEVAL_>.GetData(14256);
                }
                
                break;
            case DB_MINERAL_WAR_DATA.CityType.Huadu:
                {
                    m_CityName.text = _STRINGDATA_.GetString(3843u);
                    xml = _GAMEDATA_<uint, _GAMEVAL_>.GetData(14257);
                }
                break;
        }

        // Each nonzero value adds one labelled line; for example, Val1 5 and Val3 2 with the
        // others 0 give two lines. A city type that matches no case leaves xml null and the
        // directions empty.
        if( xml != null )
        {
            if(xml.Val1 != 0)
            {
                m_Directions.text += _STRINGDATA_.GetString(10557u) + xml.Val1 + "\n";
            }

            if( xml.Val2 != 0 )
            {
                m_Directions.text += _STRINGDATA_.GetString(10558u) + xml.Val2 + "\n";
            }

            if( xml.Val3 != 0 )
            {
                m_Directions.text += _STRINGDATA_.GetString(10559u) + xml.Val3 + "\n";
            }

            if( xml.Val4 != 0 )
            {
                m_Directions.text += _STRINGDATA_.GetString(10560u) + xml.Val4 + "\n";
            }
        }

        SetCityPic(m_HeroPic , m_CityType);
        m_HeroPic.MakePixelPerfect();

        UIEventListener.Get( m_CheckCityOkBtn ).onClick = OpenSelectGarrisonHero;
        UIEventListener.Get( m_CheckCityNOBtn ).onClick = BackSelectCity;

        m_MainScreenControll.m_BackEvent.Push( new MainScreenControll.BackEvent( g_Instance.ClearCheckCity ) );

    }

    /// <summary>
    /// Back handler for the check panel: it returns to the city list.
    /// </summary>
    void ClearCheckCity(GameObject obj)
    {
        m_DialogLogObj.SetActive(false);
        m_SelectCity.SetActive(true);
        m_CheckCity.SetActive(false);
    }
    #endregion

    #region SelectGarrisonHero

    /// <summary>
    /// Wraps the team-window setup in an action handed to HeroRefreshController. The action creates
    /// a TeamWnd in garrison-edit mode with AddNewGarrisonHero as its activity action and fills its
    /// slots from the current party. It then hides this window without destroying it, so the
    /// window's state survives.
    /// </summary>
    void OpenSelectGarrisonHero(GameObject obj)
    {
        Action action = () =>
        {
            TeamWnd.Create( TeamWnd.OpenType.MineralWarGarrisonEdit , TeamWnd.ActionMode.MineralWar , null, null );
            if( TeamWnd.g_Instance != null )
            {
                TeamWnd teamWnd = TeamWnd.g_Instance;
                teamWnd.transform.localPosition = new Vector3( 0f , 0f , -5f );

                teamWnd.m_ActivityAction = AddNewGarrisonHero;

                if( m_DBMineralWar != null && m_DBMineralWar.mineralWarPartyHeroList.Length > 0 )
                {
                    // Slots map by index onto the party list. ElementAtOrDefault gives null past
                    // the end of the list, so extra slots, and entries with lUniqueID 0, start
                    // empty.
                    for( int i = 0; i < teamWnd.m_cuiTeamHeroList.Count; i++ )
                    {
                        WineralWarHeroInfo info = m_DBMineralWar.mineralWarPartyHeroList.ElementAtOrDefault(i);
                        if( info != null && info.mineralWarHero.lUniqueID != 0 )
                        {
                            teamWnd.m_cuiTeamHeroList[i].Init( info.mineralWarHero , info.mineralWarPartyEquipList , false );
                        }
                        else
                        {
                            teamWnd.m_cuiTeamHeroList[i].Init( null , null , false );
                        }
                    }
                }
                else
                {
                    // With no party yet, an alert is shown and every slot starts empty.
                    PopupWnd.Create(3006u, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(10589u);
                    teamWnd.m_cuiTeamHeroList.ForEach( x => { x.Init( null , null , false ); } );
                }

                teamWnd.m_LeftPage.SetActive( false );
                teamWnd.m_RightPage.SetActive( false );
                teamWnd.SetInformation();
            }

            // This back handler destroys the TeamWnd and shows this window again.
            m_MainScreenControll.m_BackEvent.Push( new MainScreenControll.BackEvent( g_Instance.ClearSelectGarrisonHero ) );
            gameObject.SetActive( false );
        };
        HeroRefreshController.Set( action , true );
    }

    /// <summary>
    /// Back handler for garrison selection. Each window is checked separately, so the handler still
    /// runs when either one is already gone.
    /// </summary>
    void ClearSelectGarrisonHero(GameObject obj)
    {
        if( TeamWnd.g_Instance != null )
        {
            Destroy( TeamWnd.g_Instance.gameObject );
        }

        if( g_Instance != null )
        {
            g_Instance.gameObject.SetActive( true );
        }
    }

    /// <summary>
    /// Reads the TeamWnd slots into an ID list that keeps slot order, with 0 for an empty slot:
    /// heroes in slots 1 and 3 of three give {id1, 0, id3}. An all-empty list shows an alert;
    /// otherwise a confirm popup sends the party.
    /// </summary>
    public void AddNewGarrisonHero()
    {
        if( TeamWnd.g_Instance == null )
        {
            return;
        }

        List<long> lHeroUniqueIDList = new List<long>();
        foreach( CUITeamHero team in TeamWnd.g_Instance.m_cuiTeamHeroList )
        {
            if( team.m_dbHeroData != null )
            {
                lHeroUniqueIDList.Add( team.m_dbHeroData.lUniqueID );
            }
            else
            {
                lHeroUniqueIDList.Add( 0 );
            }
        }
        
        // The callback uses the list built now, so later changes to the TeamWnd, or its closing,
        // do not alter the request. With an existing record it updates the party; without one it
        // creates the record, with m_CityType as the chosen city.
        PopupWnd.Function popupWndFun1 = () =>
        {
            if( m_DBMineralWar != null && m_DBMineralWar.lAccountID != 0)
            {
                C2M_UpdateMineralWarParty send = new C2M_UpdateMineralWarParty();
                send.lHeroUniqueIDs = lHeroUniqueIDList.ToArray();
                MainScreenControll.g_Instance.PostPacket(send, true);
            }
            else
            {
                C2M_AddNewMineralWarData send = new C2M_AddNewMineralWarData();
                send.bChooseCityType = (byte)m_CityType;
                send.lPartyHeroID = lHeroUniqueIDList.ToArray();
                MainScreenControll.g_Instance.PostPacket(send, true);
            }
            return true;
        };

        
        if( !lHeroUniqueIDList.Any( x => x != 0 ) )
        {
            PopupWnd.Create(3006u, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(3008u);
            return;
        }
        PopupWnd.Create(3006u,PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message, popupWndFun1, null, null ).SetMessageData(10503u);
    }

    /// <summary>
    /// Returns from the check panel to the city list.
    /// </summary>
    void BackSelectCity(GameObject obj)
    {
        m_SelectCity.SetActive(true);
        m_CheckCity.SetActive(false);
    }
    #endregion

    #region MineralPit

    /// <summary>
    /// Shows the pit for the player's city. It first closes any TeamWnd left over from garrison
    /// editing, and shows nothing if there is no record. It then sets the button labels from the
    /// activity hours and lays out the cities with the player's own city first.
    /// </summary>
    public void OpenMineralPit( GameObject obj )
    {
        if( TeamWnd.g_Instance != null )
        {
            Destroy( TeamWnd.g_Instance.gameObject );
        }

        if( m_DBMineralWar == null )
        {
            return;
        }
        
        m_Camp.SetActive( false );
        m_CheckCity.SetActive( false );
        m_MineralPit.SetActive( true );

        UIEventListener.Get(m_BigBtn).onClick = ( GameObject button )=>
        {
            OpenMiningWnd(0);
        };

        // Default text for every label. Slots 0 to 2 are overwritten below when m_CityType is one
        // of the three cities.
        foreach(UILabel label in m_MineralCityLabel )
        {
            label.text = _STRINGDATA_.GetString(10510u);
        }

        if( m_DBActivityData != null )
        {
            // Encodes server time as day of week times 100 plus the hour, with Sunday as 0, so
            // Wednesday 14:00 gives 314. With param0 100 and param1 520 the window runs from 100
            // to 519, and 314 falls inside it. A param1 of 0 turns the check off.
            int nWeekInt = (int)GData.ServerTime.DayOfWeek * 100 + GData.ServerTime.Hour;
            // Outside the window every button label shows the closed text, and inside it they show
            // the default text; the sprite is the same either way.
            if( m_DBActivityData.param1 != 0 && ( m_DBActivityData.param0 > nWeekInt || nWeekInt > ( m_DBActivityData.param1 - 1 ) ) )
            {
                foreach( UISprite sprite in m_MineralCityBtnSprite )
                {
                    sprite.spriteName = "0024";
                }

                foreach( UILabel label in m_MineralCityBtnLabel )
                {
                    label.text = _STRINGDATA_.GetString( 4218u );
                }
            }
            else
            {
                foreach( UISprite sprite in m_MineralCityBtnSprite )
                {
                    sprite.spriteName = "0024";
                }
                foreach( UILabel label in m_MineralCityBtnLabel )
                {
                    label.text = _STRINGDATA_.GetString( 10510u );
                }
            }
        }

        // Buttons 0 and 1 target the cities shown in slots 1 and 2. For Hengcheng, for example,
        // slot 1 and button 0 are Wodu, and slot 2 and button 1 are Huadu.
        switch (m_CityType)
        {
            case DB_MINERAL_WAR_DATA.CityType.Wodu:
            {
                m_MineralCityLabel[0].text = _STRINGDATA_.GetString(3841u);
                m_MineralCityLabel[1].text = _STRINGDATA_.GetString(3842u);
                m_MineralCityLabel[2].text = _STRINGDATA_.GetString(3843u);

                SetCityPic(m_MineralCitySprite[0], DB_MINERAL_WAR_DATA.CityType.Wodu);
                SetCityPic(m_MineralCitySprite[1], DB_MINERAL_WAR_DATA.CityType.Hengcheng);
                SetCityPic(m_MineralCitySprite[2], DB_MINERAL_WAR_DATA.CityType.Huadu);

                UIEventListener.Get( m_MineralCityBtn[0] ).onClick = ( GameObject button )=> { SendGetRival( (byte)DB_MINERAL_WAR_DATA.CityType.Hengcheng ); };
                UIEventListener.Get( m_MineralCityBtn[1] ).onClick = ( GameObject button )=> { SendGetRival( (byte)DB_MINERAL_WAR_DATA.CityType.Huadu ); };
            }
                break;
            case DB_MINERAL_WAR_DATA.CityType.Hengcheng:
                {
                    m_MineralCityLabel[0].text = _STRINGDATA_.GetString(3842u);
                    m_MineralCityLabel[1].text = _STRINGDATA_.GetString(3841u);
                    m_MineralCityLabel[2].text = _STRINGDATA_.GetString(3843u);

                    SetCityPic(m_MineralCitySprite[0], DB_MINERAL_WAR_DATA.CityType.Hengcheng);
                    SetCityPic(m_MineralCitySprite[1], DB_MINERAL_WAR_DATA.CityType.Wodu);
                    SetCityPic(m_MineralCitySprite[2], DB_MINERAL_WAR_DATA.CityType.Huadu);

                    UIEventListener.Get( m_MineralCityBtn[0] ).onClick = ( GameObject button )=> { SendGetRival( (byte)DB_MINERAL_WAR_DATA.CityType.Wodu ); };
                    UIEventListener.Get( m_MineralCityBtn[1] ).onClick = ( GameObject button )=> { SendGetRival( (byte)DB_MINERAL_WAR_DATA.CityType.Huadu ); };
                }
                break;
            case DB_MINERAL_WAR_DATA.CityType.Huadu:
                {
                    m_MineralCityLabel[0].text = _STRINGDATA_.GetString(3843u);
                    m_MineralCityLabel[1].text = _STRINGDATA_.GetString(3841u);
                    m_MineralCityLabel[2].text = _STRINGDATA_.GetString(3842u);

                    SetCityPic(m_MineralCitySprite[0], DB_MINERAL_WAR_DATA.CityType.Huadu);
                    SetCityPic(m_MineralCitySprite[1], DB_MINERAL_WAR_DATA.CityType.Wodu);
                    SetCityPic(m_MineralCitySprite[2], DB_MINERAL_WAR_DATA.CityType.Hengcheng);

                    UIEventListener.Get( m_MineralCityBtn[0] ).onClick = ( GameObject button )=> { SendGetRival( (byte)DB_MINERAL_WAR_DATA.CityType.Wodu ); };
                    UIEventListener.Get( m_MineralCityBtn[1] ).onClick = ( GameObject button )=> { SendGetRival( (byte)DB_MINERAL_WAR_DATA.CityType.Hengcheng ); };
                }
                break;
        }

        // Only the sprite for the player's own city is resized to its native size.
        m_MineralCitySprite[0].MakePixelPerfect();

        m_MainScreenControll.m_BackEvent.Push( new MainScreenControll.BackEvent( g_Instance.ClearMineralPit ) );
    }

    /// <summary>
    /// Back handler for the pit: it returns to the camp, which refreshes the player data.
    /// </summary>
    void ClearMineralPit(GameObject obj)
    {
        m_MineralPit.SetActive( false );
        OpenCampWnd( null );
    }

    /// <summary>
    /// Requests rivals in bCityType as data type 3. If the activity-hours check fails, a popup
    /// shows the open hours and nothing is sent.
    /// </summary>
    private void SendGetRival(byte bCityType)
    {
        //活动开启时间判断
        if( m_DBActivityData != null )
        {
            int nWeekInt = (int)GData.ServerTime.DayOfWeek * 100 + GData.ServerTime.Hour;
            if( m_DBActivityData.param1 != 0 && ( m_DBActivityData.param0 > nWeekInt || nWeekInt > ( m_DBActivityData.param1 - 1 ) ) )
            {
                // The day and hour come from param0 and param1 through / 100 and % 100. A param0
                // of 314 picks string 10572 + 3 with hour 14, and the minutes are always 0.
                string startTime = _STRINGDATA_.GetString( 10572u + (uint)m_DBActivityData.param0 / 100 ) + string.Format( _STRINGDATA_.GetString(213u), ( m_DBActivityData.param0 % 100 ), 0 );
                string endTime = _STRINGDATA_.GetString(10572u + (uint)m_DBActivityData.param1 / 100 ) + string.Format( _STRINGDATA_.GetString(213u), ( m_DBActivityData.param1 % 100 ), 0 );
                PopupWnd.Create(3006u, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData( string.Format( _STRINGDATA_.GetString(10571u) , startTime , endTime ) );
                return;
            }
        }

        C2M_GetMineralWarData send = new C2M_GetMineralWarData();
        send.bDataType = 3;
        send.bCityType = bCityType;
        MainScreenControll.g_Instance.PostPacket(send, true);
    }
    #endregion

    #region SelectRival
    /// <summary>
    /// Shows rivals from a server reply. An empty list shows an alert and leaves the panel closed.
    /// Otherwise the rivals are paired with their wins and sorted, the change-rival countdown
    /// starts, and the master tier is shown first.
    /// </summary>
    public void OpenSelectRival( M2C_GetMineralWarData data )
    {
        if (data == null) { return; }
        // Replaces the shared message, so a later SetPlayerData reads its first-rank player from
        // this reply.
        m_M2CAllMineralWarData = data;

        List<DB_MINERAL_WAR_DATA> dataDBList = data.dbMineralWarDatas.ToList();
        if(dataDBList.Count == 0)
        {
            PopupWnd.Create(1009, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData( 10590u );
            return;
        }

        m_SelectRival.SetActive( true );

        List<RivalInfo> dataList = new List<RivalInfo>();
        for( int i = 0; i < dataDBList.Count; ++i )
        {
            RivalInfo rvialInfo = new RivalInfo();
            rvialInfo.mineralWar = dataDBList[i];
            // Wins line up with rivals by index, and a missing entry counts as 0.
            rvialInfo.nBattleWin = data.nBattleWins.ElementAtOrDefault(i);
            dataList.Add(rvialInfo);
        }

        // Sorted strongest first by summed hero rank, so positions 0 to 4 form the master tier and
        // 15 to 19 the simple tier.
        List<RivalInfo> rivalInfos = dataList.OrderByDescending( x => OrderBattlePlayer( x.mineralWar ) ).ToList();

        m_ChangeRivalCity = data.bCityType;
        OpenCountdownChangeRival(data.upBattleRivalTime);

        SetOtherPlayerObj( 0 , 4 , rivalInfos , 3 );

        // Each tier handler captures rivalInfos from this call, and a new reply rewires the
        // handlers with its own list.
        UIEventListener.Get( m_SimpleBtn ).onClick = ( GameObject button )=>
        {
            SetOtherPlayerObj(15,19,rivalInfos,0);
        };

        UIEventListener.Get( m_OrdinaryBtn ).onClick = ( GameObject button )=>
        {
            SetOtherPlayerObj(10,14,rivalInfos,1);
        };

        UIEventListener.Get( m_DifficultBtn ).onClick = ( GameObject button )=>
        {
            SetOtherPlayerObj(5,9,rivalInfos,2);
        };

        UIEventListener.Get( m_MasterBtn ).onClick = ( GameObject button )=>
        {
            SetOtherPlayerObj(0,4,rivalInfos,3);
        };

        UIEventListener.Get( m_ChangeRivalBtn ).onClick = ( GameObject button ) =>
        {
            OnClickChangeRival( data.bCityType );
        };

        UIEventListener.Get( m_ClearSelectRival ).onClick = ClearSelectRival;

        UpdateNowMoney();
    }

    /// <summary>
    /// Shows the player's current money from GData.PlayerParams.
    /// </summary>
    public void UpdateNowMoney()
    {
        m_Money.text = GData.PlayerParams.m_lMoney.ToString();
    }

    /// <summary>
    /// Stops the countdown first, so leaving the list does not fire its automatic change-rival
    /// request, and then returns to the pit.
    /// </summary>
    public void ClearSelectRival( GameObject obj )
    {
        if(m_ChangeRivalCountdown != null)
        {
            StopCoroutine( m_ChangeRivalCountdown );
        }
        m_SelectRival.SetActive( false );
        OpenMineralPit( null );
    }

    /// <summary>
    /// Sums rank over every party entry, empty slots included; ranks 3, 5 and 0 give 8. The result
    /// serves as the sort key in OpenSelectRival.
    /// </summary>
    int OrderBattlePlayer( DB_MINERAL_WAR_DATA data )
    {
        int sum = 0;
        foreach( WineralWarHeroInfo info in data.mineralWarPartyHeroList )
        {
            sum += info.mineralWarHero.rank;
        }
        return sum;
    }
    /// <summary>
    /// Shows the rivals at positions minRank to maxRank inclusive in the sorted list and highlights
    /// tier button indexSprite. All rows are hidden first; pooled rows are then reused by position,
    /// and new ones are created only when the pool runs short.
    /// </summary>
    public void SetOtherPlayerObj( int minRank , int maxRank , List<RivalInfo> rivalInfos , int indexSprite )
    {
        foreach(OtherPlayerObj obj in m_OtherPlayerObjs)
        {
            obj.SetActive(false);
        }

        foreach(UISprite sprite in m_BtnSprite)
        {
            sprite.spriteName = "MineralWar03";
        }
        m_BtnSprite[indexSprite].spriteName = "MineralWar02";

        // The highlight still changes for an empty list; only the rows stay hidden.
        if( rivalInfos.Count == 0 )
        {
            return;
        }
        List<int> nBattleWin = new List<int>();
        List<DB_MINERAL_WAR_DATA> infos = new List<DB_MINERAL_WAR_DATA>();
        // Positions past the end of the list are skipped. With 12 rivals, the tier from 10 to 14
        // shows positions 10 and 11 in two rows.
        for ( int i = minRank; i <= maxRank; i++ )
        {
            if(rivalInfos.ElementAtOrDefault(i) == null)
            {
                continue;
            }
            infos.Add(rivalInfos[i].mineralWar);
            nBattleWin.Add(rivalInfos[i].nBattleWin);
        }
        
        
        for( int i = 0; i < infos.Count; i++ )
        {
            OtherPlayerObj other = m_OtherPlayerObjs.ElementAtOrDefault(i);
            if(other == null)
            {
                other = OtherPlayerObj.Create(m_SelectOtherGrid.transform);
                m_OtherPlayerObjs.Add( other );
            }
            other.SetActive(true);
            other.SetData(infos[i], nBattleWin[i]);
        }

        m_SelectOtherGrid.repositionNow = true;
        m_SelectOtherSlider.value = 0;
        
    }

    /// <summary>
    /// Shows a rival's name, level and heroes. All hero cards are hidden first, and each non-empty
    /// party entry then takes the next pooled card, so gaps close up: entries A, empty, B fill
    /// cards 0 and 1. The close button, mask and swap button are rewired on every open.
    /// </summary>
    public void OpenRivalInfoWnd( DB_MINERAL_WAR_DATA data )
    {
        if( data == null )
        {
            return;
        }

        m_RivalInfoWnd.SetActive( true );
        m_RivalName.text = data.stPlayerName + " LV. " + data.nPlayerLV;
        
        int index = 0;
        foreach(CUITeamHero team in m_TeamHero)
        {
            team.SetActive(false);
        }
        for( int i = 0; i < data.mineralWarPartyHeroList.Length; i++ )
        {
            WineralWarHeroInfo heroInfo = data.mineralWarPartyHeroList.ElementAtOrDefault(i);
            if(heroInfo == null || heroInfo.mineralWarHero.lUniqueID == 0)
            {
                continue;
            }
            CUITeamHero team = m_TeamHero.ElementAtOrDefault(index);
            if(team == null)
            {
                team = CUITeamHero.Create( m_RivalInfoGrid.transform );
                m_TeamHero.Add(team);
            }
            team.SetActive(true);
            team.Init( heroInfo.mineralWarHero , heroInfo.mineralWarPartyEquipList , true);
            team.m_Friend.SetActive(false);
            team.SetRankFrameEffect( 0.85f );
            index++;
        }
        m_RivalInfoGrid.repositionNow = true;

        UIEventListener.Get( m_RivalInfoClearBtn ).onClick = ClearRivalInfoWnd;
        UIEventListener.Get( m_RivalInfoMask ).onClick = ClearRivalInfoWnd;

        UIEventListener.Get( m_SwapEquipBtn ).onClick = OnClickChangeWeapon;
    }

    /// <summary>
    /// Flips between equipment sets 0 and 1 and applies the new set to every pooled card, hidden
    /// ones included.
    /// </summary>
    public void OnClickChangeWeapon(GameObject obj)
    {
        if( m_RivalEquipIndex == 0 )
        {
            m_RivalEquipIndex = 1;
        }
        else
        {
            m_RivalEquipIndex = 0;
        }

        m_TeamHero.ForEach( team => { team.SetWeaponIndex( m_RivalEquipIndex ); } );
    }

    /// <summary>
    /// Checks whether the player can pay the change cost: money against Val1, points plus free
    /// points against Val2, and friend points against Val3. A zero value skips its check, and the
    /// first shortfall shows its alert and returns false. With no cost record the answer is true.
    /// </summary>
    bool CheckCanChangeRival()
    {
        if(m_ChangeRivalXml == null)
        {
            return true;
        }


        if(m_ChangeRivalXml.Val1 != 0 && GData.PlayerParams.m_lMoney < m_ChangeRivalXml.Val1)
        {
            PopupWnd.Create(3006u, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData( 3705u );
            return false;
        }

        if( m_ChangeRivalXml.Val2 != 0 && GData.PlayerParams.GetPoint() + GData.PlayerParams.GetFreePoint() < m_ChangeRivalXml.Val2 )
        {
            PopupWnd.Create(3006u, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData( 339u );
            return false;
        }

        if( m_ChangeRivalXml.Val3 != 0 && GData.PlayerParams.m_iFriendPoint < m_ChangeRivalXml.Val3 )
        {
            PopupWnd.Create(3006u, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData( 4213u );
            return false;
        }

        return true;
    }

    /// <summary>
    /// With a cost record, lists each nonzero cost in a confirm popup whose callback sends the
    /// request. Without one, the request is sent at once. The affordability check runs inside
    /// SendC2MChangeRival, after confirmation.
    /// </summary>
    void OnClickChangeRival(byte bCityType)
    {
        m_ChangeRivalCity = bCityType;
        if(m_ChangeRivalXml != null)
        {
            string spendItem = string.Empty;
            if(m_ChangeRivalXml.Val1 != 0)
            {
                spendItem += " " + string.Format( _STRINGDATA_.GetString( 661u ) , m_ChangeRivalXml.Val1 );
            }

            if( m_ChangeRivalXml.Val2 != 0 )
            {
                spendItem += " " + string.Format( _STRINGDATA_.GetString( 662u ) , m_ChangeRivalXml.Val2 );
            }

            if( m_ChangeRivalXml.Val3 != 0 )
            {
                spendItem += " " + string.Format( _STRINGDATA_.GetString( 660u ) , m_ChangeRivalXml.Val3 );
            }
            spendItem += " ";

            PopupWnd.Create(3006u,PopupWnd.MainType.Confirm,PopupWnd.MinorType.Message, SendC2MChangeRival , null,null).SetMessageData( string.Format( _STRINGDATA_.GetString( 10567u ) , spendItem ) );
            return;
        }

        SendC2MChangeRival();
    }
    /// <summary>
    /// Returns true on both paths, as the popup callback needs a bool. When the check fails, its
    /// alert has already been shown.
    /// </summary>
    private bool SendC2MChangeRival() 
    {
        if(!CheckCanChangeRival())
        {
            return true;
        }

        C2M_ChangeRival send = new C2M_ChangeRival();
        send.bCityType = m_ChangeRivalCity;
        MainScreenControll.g_Instance.PostPacket(send, true);
        return true;
    }

    /// <summary>
    /// Stops any running countdown so that only one runs, then starts a new one for upTime.
    /// </summary>
    public void OpenCountdownChangeRival( long upTime )
    {
        if( m_ChangeRivalCountdown != null )
        {
            StopCoroutine( m_ChangeRivalCountdown );
        }

        m_ChangeRivalCountdown = StartCoroutine( CountdownUpChangeRival( upTime ) );
    }

    /// <summary>
    /// Treats upTime as DateTime ticks and shows the time left once a second: 1 h 2 min 5 s reads
    /// 01 : 02 : 05. When the time runs out, the loop ends and the change request below is sent.
    /// </summary>
    IEnumerator CountdownUpChangeRival( long upTime )
    {
        DateTime upChangeRivalTime = new DateTime( upTime );
        while( upChangeRivalTime > GData.ServerTime )
        {
            TimeSpan time = upChangeRivalTime - GData.ServerTime;
            string strTime = string.Empty;
            // With less than one second left, strTime stays empty for that tick.
            if( time.Hours > 0 )
            {
                strTime = time.Hours.ToString( "00" ) + " : " + time.Minutes.ToString( "00" ) + " : " + time.Seconds.ToString( "00" );
            }
            else if( time.Minutes > 0 )
            {
                strTime = "00 : " + time.Minutes.ToString( "00" ) + ":" + time.Seconds.ToString( "00" );
            }
            else if( time.Seconds > 0 )
            {
                strTime = "00 : 00 : " + time.Seconds.ToString( "00" );
            }

            m_ChangeRivalTime.text = string.Format( _STRINGDATA_.GetString( 10565u ) , strTime );
            yield return new WaitForSeconds( 1.0f );
        }

        // Sends the city of the rival list last opened, or of the last OnClickChangeRival.
        C2M_ChangeRival send = new C2M_ChangeRival();
        send.bCityType = m_ChangeRivalCity;
        MainScreenControll.g_Instance.PostPacket(send, true);

        yield break;
    }

    /// <summary>
    /// Close handler shared by the close button and the mask.
    /// </summary>
    public void ClearRivalInfoWnd( GameObject obj )
    {
        m_RivalInfoWnd.SetActive( false );
    }
    #endregion

    #region CampWnd
    /// <summary>
    /// Shows the camp for the player's record, which must be non-null here because bCityType is
    /// read from it. It looks up the active mineral war activity, sets the city from the record,
    /// fills the rank and player panels, and wires the battle and team buttons.
    /// </summary>
    public void OpenCampWnd( GameObject obj )
    {
        m_CheckCity.SetActive(false);
        m_Camp.SetActive(true);
        
        // Takes the first matching activity that is active at server time. If there is none, the
        // time label keeps its text and m_DBActivityData is null.
        m_DBActivityData = GData.PlayerParams.m_Activities.FirstOrDefault(r => r.type == (byte)DB_ACTIVITY_DATA.MINERAL_WAR && r.IsActive(GData.ServerTime));
        if( m_DBActivityData != null )
        {
            string start = m_DBActivityData.date_start.ToString( "yyyy/MM/dd HH:mm:ss" );
            string end = m_DBActivityData.date_end.ToString( "yyyy/MM/dd HH:mm:ss" );
            m_ActivityTime.text = string.Format( _STRINGDATA_.GetString(10541u) , start , end );
        }

        m_CityType = (DB_MINERAL_WAR_DATA.CityType)m_DBMineralWar.bCityType;
        SetCityPic( m_CityIcon , m_CityType );
        m_CityIcon.MakePixelPerfect();
        SetPlayerData();

        UIEventListener.Get( m_GoBattle ).onClick = OpenMineralPit;
        UIEventListener.Get( m_UpDataTeamBtn ).onClick = OpenSelectGarrisonHero;

        // The close handler is pushed only when it is not the newest entry already, so opening
        // the camp again or returning to it from the pit leaves a single one.
        MainScreenControll.BackEvent close = new MainScreenControll.BackEvent( g_Instance.ClearCampWnd );
        if( m_MainScreenControll.m_BackEvent.Count == 0 || m_MainScreenControll.m_BackEvent.Peek() != close )
        {
            m_MainScreenControll.m_BackEvent.Push( close );
        }
    }

    /// <summary>
    /// Fills the camp panels for m_CityType: the title, the city mineral rank, the top contributor,
    /// the contribution award, the world leader and the player's own totals.
    /// </summary>
    public void SetPlayerData()
    {
        string CityName = string.Empty;

        // Picks the top contributor in the list. If there is none, or it is the player, the
        // player's own record is used instead, so the panel matches the totals shown below it.
        DB_MINERAL_WAR_DATA data = m_DBMineralWarDataList.OrderByDescending( x => x.nContribution ).FirstOrDefault();
        if( data == null || data.lAccountID == m_DBMineralWar.lAccountID )
        {
            data = m_DBMineralWar;
        }



        switch ( m_CityType )
        {
            case DB_MINERAL_WAR_DATA.CityType.Wodu:
                {
                    m_CampTitle.text = _STRINGDATA_.GetString(10520u);
                    CityName = _STRINGDATA_.GetString(3841u);
                    // Index 0 takes the first value in key order, which is key 1 — the same city
                    // as contribution key 1 below.
                    m_CityRank.SetData( CityName , 0 , m_DBCityMineralNum.Values.ToArray() );
                    m_ContributionRank.SetData( CityName , data );
                    // Contribution uses keys 1 to 3 for the three cities. A non-empty map must
                    // hold the key, or the indexer throws. The long is cast to int for the award
                    // panel.
                    long contribution = ( m_DBCityContributionNum.Count > 0 ) ? m_DBCityContributionNum[1] : 0;
                    m_ContributionAward.SetData( CityName , (int)contribution );
                }
                break;
            case DB_MINERAL_WAR_DATA.CityType.Hengcheng:
                {
                    m_CampTitle.text = _STRINGDATA_.GetString(10521u);
                    CityName = _STRINGDATA_.GetString(3842u);
                    m_CityRank.SetData( CityName , 1, m_DBCityMineralNum.Values.ToArray() );
                    m_ContributionRank.SetData( CityName, data );
                    long contribution = ( m_DBCityContributionNum.Count > 0 ) ? m_DBCityContributionNum[2] : 0;
                    m_ContributionAward.SetData( CityName , (int)contribution );
                }
                break;
            case DB_MINERAL_WAR_DATA.CityType.Huadu:
                {
                    m_CampTitle.text = _STRINGDATA_.GetString(10522u);
                    CityName = _STRINGDATA_.GetString(3843u);
                    m_CityRank.SetData( CityName , 2 , m_DBCityMineralNum.Values.ToArray() );
                    m_ContributionRank.SetData( CityName, data );
                    long contribution = ( m_DBCityContributionNum.Count > 0 ) ? m_DBCityContributionNum[3] : 0;
                    m_ContributionAward.SetData( CityName , (int)contribution );
                }
                break;
        }

        // An lAccountID of 0 means there is no leader, and the world rank panel keeps its content.
        // When the leader is the player, the player's own record replaces the leader in the shared
        // message.
        if( m_M2CAllMineralWarData.dbFirstRankPlayerData.lAccountID != 0 )
        {
            if( m_M2CAllMineralWarData.dbFirstRankPlayerData.lAccountID == m_DBMineralWar.lAccountID )
            {
                m_M2CAllMineralWarData.dbFirstRankPlayerData = m_DBMineralWar;
            }
            m_WorldRank.SetData( m_M2CAllMineralWarData.dbFirstRankPlayerData );
        }

        m_PlayerMineral.text = m_DBMineralWar.nMineral.ToString();
        m_PlayerContribution.text = m_DBMineralWar.nContribution.ToString();
        m_PlayerPlunder.text = m_DBMineralWar.nPlunder.ToString();
    }

    /// <summary>
    /// Close handler pushed by Create. It switches main-screen objects 1 to 4 and 6 off and object
    /// 7 on, recreates the town if none exists, and then destroys the window, which clears the
    /// singleton.
    /// </summary>
    void ClearCampWnd(GameObject obj)
    {
        if( MainScreenControll.g_Instance != null )
        {
            MainScreenControll.g_Instance.m_DisAbleObj[1].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[2].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[3].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[4].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[6].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(true);
        }

        if(TownMain.g_Instance == null)
        {
            TownMain.Create(TownMain.Type.Me);
        }
        Destroy(gameObject);
    }
    #endregion

    #region RankReward
    public MineralWarReward m_MineralWarReward;

    public CampReward m_CampReward;
    /// <summary>
    /// Shows the reward panel in place of the camp, for a reply that carries player data. A
    /// bDataType of 1 selects the city contribution view and any other value the world rank view.
    /// It replaces the shared message and pushes ClearMineralWarReward.
    /// </summary>
    public void OpenMineralWarReward( M2C_GetMineralWarData data )
    {
        if(data == null || data.dbPlayerData == null)
        {
            return;
        }
        m_M2CAllMineralWarData = data;

        m_Camp.SetActive(false);
        m_MineralWarReward.SetActive( true );

        if(data.bDataType == 1)
        {
            m_MineralWarReward.SetData( MineralWarReward.RewardType.CityContribution , data.iPlayerRank , data.dbPlayerData , data.dbMineralWarDatas.ToList() );
        }
        else
        {
            m_MineralWarReward.SetData( MineralWarReward.RewardType.WorldRank, data.iPlayerRank, data.dbPlayerData, data.dbMineralWarDatas.ToList() );
        }

        m_MainScreenControll.m_BackEvent.Push( new MainScreenControll.BackEvent( g_Instance.ClearMineralWarReward ) );
    }

    /// <summary>
    /// Returns to the camp and refreshes it. SetPlayerData now reads the first-rank data from the
    /// reward reply.
    /// </summary>
    void ClearMineralWarReward(GameObject obj)
    {
        m_MineralWarReward.SetActive(false);
        m_Camp.SetActive(true);
        SetPlayerData();
    }
    #endregion

    #region Mining
    public Mining m_Mining;

    /// <summary>
    /// Shows the mining panel with the player's record. SetData and the pit's big button both pass
    /// index 0.
    /// </summary>
    public void OpenMiningWnd(int index)
    {
        m_Mining.SetActive(true);
        m_Mining.SetData(m_DBMineralWar , index );
    }
    #endregion
}
