/*
 * Drives the explore screen, a map with five fixed general locations and up to three bonus
 * locations where the player sends one or two heroes on a timed run. A location click either flies
 * the marker there through FlyToPos and NPC_Jump and opens the stage panel in ShowStageDetail, or,
 * if a run is under way there, shows its countdown in ShowExploreInfo or moves on to finishing it.
 * Start, speed-up, cancel and finish requests are posted as ExploreCmd packets, and the server's
 * finish reply returns through Result, which lists the rewards and redraws running and bonus
 * explores. Many methods share m_Location and m_SendExploreMap, so the lookup that sets them must
 * run before a packet is built. Running coroutines are tracked by name in m_CorList so they can be
 * stopped selectively.
 */
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Single-instance window: g_Instance is set by CreateExploreWnd and cleared in OnDestroy.
/// </summary>
public class ExploreWnd : BaseWnd
{
    /// <summary>
    /// Number of general explore slots; the per-slot timer, speed-up and NPC arrays are sized by it
    /// and indexed 0 to 4, one below the location value.
    /// </summary>
    private const int ALL_EXPLORE_COUNT = 5;
    /// <summary>
    /// Cap on how many bonus entries CreateExploreBonus places on the map in one pass.
    /// </summary>
    private const int MAX_EXPLORE_BONUS = 3;
    /// <summary>
    /// Set only by CreateExploreWnd and reset in OnDestroy, so a create call while a window exists
    /// does nothing.
    /// </summary>
    public static ExploreWnd g_Instance;
    public UILabel m_WndTitle;

    //場景物件==============
    public GameObject m_ThunderCloud;
    public GameObject m_Fly;
    public GameObject m_FlyIcon;
    public GameObject m_NPC1;
    public GameObject m_NPC2;
    /// <summary>
    /// m_NpcAni1 holds the leader hero's SD model shown at the fly marker; SetFlyIcon destroys and
    /// rebuilds it on each call.
    /// </summary>
    HeroEquipAttach m_NpcAni1, m_NpcAni2;
    public GameObject m_LocalFire;
    public GameObject m_LocalHell;
    public GameObject m_LocalLight;
    public GameObject m_LocalThunder;
    public GameObject m_LocalIce;
    public GameObject m_Choice;
    public UISlider m_DropSlider;
    public GameObject m_CloudFireObj;
    public GameObject m_CloudIceObj;
    public GameObject m_CloudLightObj;
    public GameObject m_CloudThunderObj;
    public GameObject m_CloudHellObj;
    /// <summary>
    /// Per-slot countdown labels for general explores; slot i belongs to location value i + 1.
    /// </summary>
    public UILabel[] m_CountTime = new UILabel[ALL_EXPLORE_COUNT];
    public UISprite[] m_CountTimeBG = new UISprite[ALL_EXPLORE_COUNT];
    /// <summary>
    /// Parents under which CreateHeroUnits places the picked-hero cards, one card per transform.
    /// </summary>
    public Transform[] m_ExploreHeroTrans;
    public GameObject m_BuffObj;
    /// <summary>
    /// Parents under which CreateBuffHeroUnits places the buff hero cards shown by
    /// ShowBuffHeroInfo.
    /// </summary>
    public Transform[] BuffHeroUnitTrans;
    public UILabel m_BuffLabel;

    /// <summary>
    /// Hero picker created on demand by OnClickHeros and reused while it still exists.
    /// </summary>
    SelectHero m_SelectHero;

    //狀況顯示============
    public UISprite m_StageNameSprite;
    public UILabel m_StageName;
    public UILabel m_CostTime;

    //按鈕=================
    public GameObject m_ReturnChoice;
    public GameObject m_Explore;
    public UIGrid m_Grid;
    public GameObject m_Result;
    public GameObject m_OKBtn;
    public UIGrid m_ResultGrid;
    public UIScrollView m_Scroll;

    public UILabel m_PointCoin;  //點卷
    public UILabel m_MoneyCoin; //金幣


    //局部變數==================
    DB_HERO_DATA[] m_ExploreDBHeros = new DB_HERO_DATA[2];
    List<HeroUnit> m_ExploreHeros = new List<HeroUnit>();
    /// <summary>
    /// Explore map record chosen by the last lookup (LocationToSetSendExploreMap or one of the
    /// checks); the packet builders read its id, so it must be set just before they run.
    /// </summary>
    _EXPLOREMAPDATA_ m_SendExploreMap;
    /// <summary>
    /// Town event read while pricing a speed-up; null when no acceleration event is active.
    /// </summary>
    _TOWN_EVENT_DATA_ m_TownEventXml;
    /// <summary>
    /// Location currently open in the stage panel; set by FlyToLocal and ShowExploreInfo.
    /// </summary>
    ExploreLocation m_Location;
    /// <summary>
    /// Portal building level, added to location * 100 to form a general map ID.
    /// </summary>
    byte m_FlyLevel;
    /// <summary>
    /// Callback run by OnBackBtn before the window destroys itself; while it is null the back
    /// button does nothing.
    /// </summary>
    Action m_BackAction;
    List<HeroUnit> m_BuffHeros = new List<HeroUnit>();

    public UIGrid m_ExploreHeroGrid;
    public GameObject[] m_ExploreNoHeros = new GameObject[2];

    /// <summary>
    /// Values 1 to 5 equal a general map ID divided by 100; Bonus1 to Bonus8 (6 to 13) equal a
    /// bonus record's nLocation plus 5.
    /// </summary>
    public enum ExploreLocation
    {
        Ice = 1,
        Fire,
        Thunder,
        Light,
        Hell,
        Bonus1,
        Bonus2,
        Bonus3,
        Bonus4,
        Bonus5,
        Bonus6,
        Bonus7,
        Bonus8
    }
    /// <summary>
    /// Bonus markers on the map; a bonus record with nLocation n uses entry n - 1.
    /// </summary>
    public GameObject[] m_LocalBonus;
    /// <summary>
    /// Bonus units currently placed on the map, at most MAX_EXPLORE_BONUS of them.
    /// </summary>
    List<ExploreBonus> m_ExploreBonusUnit = new List<ExploreBonus>();

    public GameObject m_MonsterObj;
    public GameObject m_AnimObj;
    protected HeroEquipAttach m_MonsterAni;
    public UISprite m_MonsterJob;
    public UISprite[] m_MonsterRanks;

    public GameObject m_InfoBtnsObj;
    public GameObject m_ExploerQuitBtn;
    public GameObject m_ExploerContinueBtn;
    public GameObject m_ExploerSpeenBtn;

    /// <summary>
    /// Map clouds shown while the map is idle and hidden while a stage panel is open.
    /// </summary>
    public List<GameObject> m_AllClouds = new List<GameObject>();

    /// <summary>
    /// Named handles of running coroutines: "ThunderCloudTweenPosition", "FlyToPos", "NPC_Jump" and
    /// "CountTime" plus a location. Assigning a key again only replaces the stored handle; the
    /// earlier coroutine keeps running unless it was stopped first.
    /// </summary>
    Dictionary<string, Coroutine> m_CorList = new Dictionary<string, Coroutine>();
    Dictionary<string, Coroutine> m_CorTimeList = new Dictionary<string, Coroutine>();

    /// <summary>
    /// Hero detail window opened from a hero card; ShowHeroDetail replaces it on each open.
    /// </summary>
    HeroDetailWnd m_HeroDetailWnd;

    #region FirstBlood
    /// <summary>
    /// Builds the window once: loads the prefab under the main panel, stores backAction for
    /// OnBackBtn and pushes OnBackBtn onto the main screen's back-event stack so the back key
    /// closes this window.
    /// </summary>
    public static void CreateExploreWnd(Action backAction)
    {
        if (g_Instance != null)
        {
            return;
        }

        g_Instance = GData.dataLoadManager.LoadUI<ExploreWnd>("THSGUIEx/ExploreWnd/ExploreWnd");

        g_Instance.transform.parent = GData.m_MainPanel.transform;

        g_Instance.m_BackAction = backAction;

        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
        g_Instance.m_MainScreenControll.m_BackEvent.Push(new MainScreenControll.BackEvent(g_Instance.OnBackBtn));

        // Turns main-screen objects 1 to 3 off and 6 and 7 on; SetMainBackNoActive later greys or
        // restores 6 and 7 while panels open and close.
        if (MainScreenControll.g_Instance != null)
        {
            MainScreenControll.g_Instance.m_DisAbleObj[3].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[1].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[2].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[6].SetActive(true);
            MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(true);
        }
    }

    /// <summary>
    /// Wires every map click and button, builds the hero cards and then runs SetData; the cards
    /// must exist before their click handlers are attached and before SetData reaches SetHeroInfo.
    /// </summary>
    protected override void Start()
    {
        m_exNpcAni1 = new HeroEquipAttach[ALL_EXPLORE_COUNT];
        m_exNpcAni2 = new HeroEquipAttach[ALL_EXPLORE_COUNT];

        //按鈕=================
        UIEventListener.Get(m_LocalIce).onClick = delegate (GameObject go)
        {
            // Each general location flies the marker to its own fixed map point; the Vector2 is
            // the target local position used by FlyToPos.
            FlyToLocal(new Vector2(-258f, 185f), ExploreLocation.Ice);
        };
        UIEventListener.Get(m_LocalFire).onClick = delegate (GameObject go)
        {
            FlyToLocal(new Vector2(450f, -182f), ExploreLocation.Fire);
        };
        UIEventListener.Get(m_LocalHell).onClick = delegate (GameObject go)
        {
            FlyToLocal(new Vector2(-181f, -150f), ExploreLocation.Hell);
        };
        UIEventListener.Get(m_LocalLight).onClick = delegate (GameObject go)
        {
            FlyToLocal(new Vector2(500f, 160f), ExploreLocation.Light);
        };
        UIEventListener.Get(m_LocalThunder).onClick = delegate (GameObject go)
        {
            FlyToLocal(new Vector2(93f, 163f), ExploreLocation.Thunder);
        };

        // Bonus markers use the same flow; FlyToLocal ignores a bonus click when no placed bonus
        // unit sits at that marker.
        UIEventListener.Get(m_LocalBonus[0]).onClick = delegate (GameObject go)
        {
            FlyToLocal(new Vector2(133f, -138f), ExploreLocation.Bonus1);
        };
        UIEventListener.Get(m_LocalBonus[1]).onClick = delegate (GameObject go)
        {
            FlyToLocal(new Vector2(-72f, -23f), ExploreLocation.Bonus2);
        };
        UIEventListener.Get(m_LocalBonus[2]).onClick = delegate (GameObject go)
        {
            FlyToLocal(new Vector2(-454f, -219f), ExploreLocation.Bonus3);
        };
        UIEventListener.Get(m_LocalBonus[3]).onClick = delegate (GameObject go)
        {
            FlyToLocal(new Vector2(377f, -52f), ExploreLocation.Bonus4);
        };
        UIEventListener.Get(m_LocalBonus[4]).onClick = delegate (GameObject go)
        {
            FlyToLocal(new Vector2(-480f, 41f), ExploreLocation.Bonus5);
        };
        UIEventListener.Get(m_LocalBonus[5]).onClick = delegate (GameObject go)
        {
            FlyToLocal(new Vector2(-122f, 238f), ExploreLocation.Bonus6);
        };
        UIEventListener.Get(m_LocalBonus[6]).onClick = delegate (GameObject go)
        {
            FlyToLocal(new Vector2(341f, 257f), ExploreLocation.Bonus7);
        };
        UIEventListener.Get(m_LocalBonus[7]).onClick = delegate (GameObject go)
        {
            FlyToLocal(new Vector2(537f, -123f), ExploreLocation.Bonus8);
        };

        UIEventListener.Get(m_ReturnChoice).onClick = ReturnChoice;
        UIEventListener.Get(m_Explore).onClick = GoExploreStart;

        // All five slot timers and speed-up markers start hidden; SetIfExploreAlready shows the
        // ones that belong to running explores.
        for (int i = 0; i < ALL_EXPLORE_COUNT; i++)
        {
            UnityEngineExtension.SetActive(m_CountTime[i], false);
            UnityEngineExtension.SetActive(m_CountTimeBG[i], false);
            m_SpeedUp[i].SetActive(false);
        }

        CreateHeroUnits();
        CreateBuffHeroUnits();

        UIEventListener.Get(m_OKBtn).onClick = ReturnChoice;

        UIEventListener.Get(m_ExploreHeros[0].gameObject).onClick = OnClickHeros;
        UIEventListener.Get(m_ExploreHeros[1].gameObject).onClick = OnClickHeros;
        UIEventListener.Get(m_ExploreNoHeros[0]).onClick = OnClickHeros;
        UIEventListener.Get(m_ExploreNoHeros[1]).onClick = OnClickHeros;
        // SetData, called below, stops this tween again through SetIfExploreAlready, which
        // restarts it only when a running general explore is found.
        m_CorList["ThunderCloudTweenPosition"] = StartCoroutine(ThunderCloudTweenPosition());

        StartCoroutine(GData.SetBGM("04", true));

        SetData();
    }

    /// <summary>
    /// Rebuilds the picked-hero cards, one per transform in m_ExploreHeroTrans, destroying any from
    /// an earlier call first; m_ExploreHeros index i shows m_ExploreDBHeros slot i.
    /// </summary>
    private void CreateHeroUnits()
    {
        foreach (var unit in m_ExploreHeros)
        {
            Destroy(unit.gameObject);
        }
        m_ExploreHeros.Clear();

        foreach (var trans in m_ExploreHeroTrans)
        {
            HeroUnit heroUnit = HeroUnit.Create(trans);
            heroUnit.transform.localPosition = Vector3.zero;
            m_ExploreHeros.Add(heroUnit);
        }
    }

    /// <summary>
    /// Same rebuild for the buff cards, one per transform in BuffHeroUnitTrans.
    /// </summary>
    private void CreateBuffHeroUnits()
    {
        foreach (var unit in m_BuffHeros)
        {
            Destroy(unit.gameObject);
        }
        m_BuffHeros.Clear();

        foreach (var trans in BuffHeroUnitTrans)
        {
            HeroUnit heroUnit = HeroUnit.Create(trans);
            heroUnit.transform.localPosition = Vector3.zero;
            m_BuffHeros.Add(heroUnit);
        }
    }

    /// <summary>
    /// Clearing the singleton lets CreateExploreWnd build a new window after this one is gone.
    /// </summary>
    protected override void OnDestroy()
    {
        g_Instance = null;
    } 
    #endregion

    #region Initialize
    /// <summary>
    /// Redraws everything on the map: title, currency labels, portal level, marker, running general
    /// explores, picked-hero cards and bonus markers. Start calls it, and it can be called again to
    /// refresh.
    /// </summary>
    public void SetData()
    {
        //標題 - 顯示建築物等級
        byte finalLevel = _TOWN_DATA_.GetBuildLevel((byte)GData.PlayerParams.m_iLevel, _TOWN_DATA_.ObjectType.Portal);
        // Level 0 leaves the title text as it was.
        if (finalLevel != 0)
        {
            m_WndTitle.text = _STRINGDATA_.GetString(4203) + " Lv." + finalLevel;
        }

        // Re-enables the five general location colliders, which NPC_Jump turns off during its hop,
        // and puts the marker back at its start point.
        m_LocalFire.GetComponent<BoxCollider>().enabled = true;
        m_LocalHell.GetComponent<BoxCollider>().enabled = true;
        m_LocalLight.GetComponent<BoxCollider>().enabled = true;
        m_LocalThunder.GetComponent<BoxCollider>().enabled = true;
        m_LocalIce.GetComponent<BoxCollider>().enabled = true;
        m_Fly.transform.localPosition = new Vector3(560f, 225f, -100f);
        // Shows paid plus free points, the same total ChackCanExploreSpeedUp compares the speed-up
        // price against.
        m_PointCoin.text = GData.GetValueToString(GData.PlayerParams.GetPoint() + GData.PlayerParams.GetFreePoint()); //點數
        m_MoneyCoin.text = GData.GetValueToString(GData.PlayerParams.m_lMoney); //金幣
        // m_FlyLevel feeds the general map ID: Fire (2) at level 3 gives map 203.
        m_FlyLevel = _TOWN_DATA_.GetBuildLevel((byte)GData.PlayerParams.m_iLevel, _TOWN_DATA_.ObjectType.Portal);
        SetFlyIcon();
        SetIfExploreAlready();
        SetHeroInfo();

        CreateExploreBonus();
    }

    /// <summary>
    /// Places bonus explores on the map from the player's bonus records, first removing the units
    /// and hiding the markers from the last pass. A record is skipped when its map data is missing,
    /// its map's cType is 0, its cFlag is 2, its marker index is out of range, or under the daily
    /// rule below.
    /// </summary>
    private void CreateExploreBonus()
    {
        foreach (var data in m_ExploreBonusUnit)
        {
            data.DeleteUnit();
        }
        m_ExploreBonusUnit.Clear();

        foreach (var obj in m_LocalBonus)
        {
            obj.SetActive(false);
        }

        // Records are taken in dictionary order and the loop stops after MAX_EXPLORE_BONUS units,
        // so only the first three qualifying records are placed.
        foreach (DB_EXPLOREBONUS_DATA tmp in GData.PlayerParams.m_ExploreBonusDataS.Values)
        {
            _EXPLOREMAPDATA_ exploreData = _GAMEDATA_<uint, _EXPLOREMAPDATA_>.GetData(tmp.uExploreID);
   
            if (exploreData == null)
            {
                continue;
            }

            if (exploreData.cType == 0) // 一般冒險
            {
                continue;
            }

            if (tmp.cFlag == 2) // 已結算過
            {
                continue;
            }

            // For cType 1 and 2 an unstarted record (cFlag 0) counts only when the Day of its
            // StartTime equals the Day of server time; started ones are shown whatever their start
            // day.
            if (exploreData.cType == 1 || exploreData.cType == 2) // 精英或半單人副本
            {
                if (tmp.cFlag == 0) //尚未開始
                {
                    // 每天開放之關卡只在當天有效
                    if (tmp.StartTime.Day != GData.ServerTime.Day)
                    {
                        continue;
                    }
                }
            }

            // nLocation is 1-based: 1 maps to m_LocalBonus[0]. An out-of-range value yields null
            // from ElementAtOrDefault and the record is skipped.
            GameObject loaction = m_LocalBonus.ElementAtOrDefault(tmp.nLocation - 1);

            if (loaction == null)
            {
                continue;
            }

            loaction.SetActive(true);

            // The list was cleared above, so this finds a unit only when an earlier record in this
            // same pass had the same nLocation; that unit is then reused and its data overwritten.
            ExploreBonus data = m_ExploreBonusUnit.Find(x => x.DBExploreBonus != null && x.DBExploreBonus.nLocation == tmp.nLocation);

            if (data == null)
            {
                data = ExploreBonus.Create(loaction.transform);
            }

            data.SetData(tmp);

            m_ExploreBonusUnit.Add(data);

            if (m_ExploreBonusUnit.Count >= MAX_EXPLORE_BONUS)
            {
                break;
            }
        }
    }
    #endregion

    #region Continue
    /// <summary>
    /// Per-slot objects for running general explores, indexed by location value minus 1;
    /// m_exNpcAni1 and m_exNpcAni2 hold the moving hero models that ShowCountTimeAndHero builds
    /// under m_exNPC1 and m_exNPC2.
    /// </summary>
    public GameObject[] m_SpeedUp = new GameObject[ALL_EXPLORE_COUNT];
    public GameObject[] m_exNPC1 = new GameObject[ALL_EXPLORE_COUNT];
    public GameObject[] m_exNPC2 = new GameObject[ALL_EXPLORE_COUNT];
    HeroEquipAttach[] m_exNpcAni1 = new HeroEquipAttach[ALL_EXPLORE_COUNT];
    HeroEquipAttach[] m_exNpcAni2 = new HeroEquipAttach[ALL_EXPLORE_COUNT];

    /// <summary>
    /// Hides every slot's timer and speed-up marker and destroys its hero models. The array entries
    /// are not cleared, but Unity's null check treats destroyed objects as null, so later checks
    /// skip them.
    /// </summary>
    private void CloseAllHero()
    {
        // 場上不可能超過最大鏢人數量，照理說應只有0~2人鏢英

        for (int i = 0; i < ALL_EXPLORE_COUNT; i++)
        {
            UnityEngineExtension.SetActive(m_CountTime[i], false);
            UnityEngineExtension.SetActive(m_CountTimeBG[i], false);
            m_SpeedUp[i].SetActive(false);
            if (m_exNpcAni1[i] != null)
            {
                DestroyImmediate(m_exNpcAni1[i].gameObject);
            }
            if (m_exNpcAni2[i] != null)
            {
                DestroyImmediate(m_exNpcAni2[i].gameObject);
            }
        }
    }

    /// <summary>
    /// nIndex is the location value 1 to 5, so slot nIndex - 1 is used. Existing models in the slot
    /// are destroyed first; with bShow true a moving model is built for each of lHero1 and lHero2
    /// found in the player's heroes, so a run with one hero shows one model.
    /// </summary>
    public void ShowCountTimeAndHero(bool bShow, int nIndex, DB_EXPLORE_DATA data)
    {
        // A null record returns before anything is hidden or shown.
        if (data == null)
        {
            return;
        }

        UnityEngineExtension.SetActive(m_CountTime[nIndex - 1], bShow);
        UnityEngineExtension.SetActive(m_CountTimeBG[nIndex - 1], bShow);

        // 要做鏢人的加速
        m_SpeedUp[nIndex - 1].SetActive(bShow);
        if (m_exNpcAni1[nIndex - 1] != null)
        {
            DestroyImmediate(m_exNpcAni1[nIndex - 1].gameObject);
        }
        if (m_exNpcAni2[nIndex - 1] != null)
        {
            DestroyImmediate(m_exNpcAni2[nIndex - 1].gameObject);
        }

        DB_HERO_DATA tmp1 = null;
        // A hero ID not found in m_Heros leaves that side without a model.
        if (bShow && GData.PlayerParams.m_Heros.TryGetValue(data.lHero1, out tmp1))
        {
            _HERODATA_ herodata = _GAMEDATA_<uint, _HERODATA_>.GetData(tmp1.heroID);
            m_exNpcAni1[nIndex - 1] = HeroEquipAttach.CreateSD();
            m_exNpcAni1[nIndex - 1].AddHeroSDObj(herodata.id, 0, 0, 0);
            m_exNpcAni1[nIndex - 1].SetMove();
            GameMainObject.InitTransform(m_exNPC1[nIndex - 1].transform, m_exNpcAni1[nIndex - 1].transform, Vector3.zero);

        }
        DB_HERO_DATA tmp2 = null;
        if (bShow && GData.PlayerParams.m_Heros.TryGetValue(data.lHero2, out tmp2))
        {
            _HERODATA_ herodata = _GAMEDATA_<uint, _HERODATA_>.GetData(tmp2.heroID);
            m_exNpcAni2[nIndex - 1] = HeroEquipAttach.CreateSD();
            m_exNpcAni2[nIndex - 1].AddHeroSDObj(herodata.id, 0, 0, 0);
            m_exNpcAni2[nIndex - 1].SetMove();
            GameMainObject.InitTransform(m_exNPC2[nIndex - 1].transform, m_exNpcAni2[nIndex - 1].transform, Vector3.zero);
        }
    }

    #endregion

    /// <summary>
    /// Runs the stored back callback and destroys the window; OnDestroy then clears g_Instance.
    /// </summary>
    public void OnBackBtn(GameObject obj)
    {
        if (m_BackAction != null)
        {
            m_BackAction();
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Closes this window as OnBackBtn does and then closes TownMain as well when it exists.
    /// </summary>
    public void OnBackMainWnd(GameObject obj)
    {
        OnBackBtn(null);

        if (TownMain.g_Instance != null)
        {
            TownMain.g_Instance.Close();
        }
    }

    /// <summary>
    /// Leaves the stage panel for the map: removes the hero picker, hides the location clouds and
    /// the stage, result and info panels, shows the map clouds and restores main-screen controls 6
    /// and 7. Used by the return, OK and continue buttons and after StartExplore and Result.
    /// </summary>
    public void ReturnChoice(GameObject go)
    {
        if (m_SelectHero != null)
        {
            Destroy(m_SelectHero);
        }

        m_CloudFireObj.SetActive(false);
        m_CloudIceObj.SetActive(false);
        m_CloudLightObj.SetActive(false);
        m_CloudThunderObj.SetActive(false);
        m_CloudHellObj.SetActive(false);
        m_Choice.SetActive(false);
        m_Result.SetActive(false);
        m_InfoBtnsObj.SetActive(false);
        m_AllClouds.ForEach(r => r.SetActive(true));
        SetMainBackNoActive(false);

        // The info countdown is stopped and its handle cleared so a later ShowExploreInfo starts a
        // fresh timer.
        if (InfoCountTime != null)
        {
            StopCoroutine(InfoCountTime);
        }
        InfoCountTime = null;
    }

    /// <summary>
    /// Requires m_SelectHero to exist; it only re-activates a hidden picker.
    /// </summary>
    public void OpenSelectHero()
    {
        if (!m_SelectHero.gameObject.activeSelf)
        {
            UnityEngineExtension.SetActive(m_SelectHero, true);
        }
    }

    /// <summary>
    /// A card of a running explore at the current location opens that hero's details; any other
    /// click, including the empty-slot placeholders, opens the hero picker. Both paths go through
    /// HeroRefreshController.Set.
    /// </summary>
    public void OnClickHeros(GameObject obj)
    {
        DB_EXPLORE_DATA exploreData = IsHaveExploring(m_Location);
        HeroUnit unit = obj.GetComponent<HeroUnit>();
        // Records whose EndTime is DateTime(0) are treated as not running throughout this class.
        if (exploreData != null && exploreData.EndTime > new DateTime(0) && unit != null && unit.m_DBHeroData != null)
        {
            HeroRefreshController.Set(
                () =>
                {
                    ShowHeroDetail(unit.m_DBHeroData);
                },
            true);
        }
        else
        {
            HeroRefreshController.Set(
            () =>
            {
                if (m_SelectHero == null)
                {
                    // The picker is created once and then reused; the saved HeroOrder preference
                    // sets its ordering.
                    m_SelectHero = SelectHero.Create(SelectHero.CreateType.Explore, this.transform, new Vector3(0, 0, -500), 2, (OrderObject.HeroOrderType)PlayerPrefs.GetInt("HeroOrder"));
                }
                else
                {
                    if (!m_SelectHero.gameObject.activeSelf)
                    {
                        UnityEngineExtension.SetActive(m_SelectHero, true);
                    }
                }

                // For cType 1 and 2 maps the picker gets the map's first nParam as
                // m_TopSelectMonsterID, the same value ShowBuffHeroInfo uses as the monster ID.
                if (m_SendExploreMap.cType == 1 || m_SendExploreMap.cType == 2)
                {
                    m_SelectHero.m_TopSelectMonsterID = (uint)m_SendExploreMap.nParam[0];
                }

                m_SelectHero.SetIsSelected(m_ExploreDBHeros);
                // Removing before adding keeps a reused picker from calling OnClickSelectHero
                // twice.
                m_SelectHero.OnClickMultiItem -= this.OnClickSelectHero;
                m_SelectHero.OnClickMultiItem += this.OnClickSelectHero;
                m_SelectHero.m_LastWnd = gameObject;

                // Pushes CloseSelectHero onto the back stack; OnClickSelectHero pops it when a
                // pick is confirmed.
                m_MainScreenControll.m_BackEvent.Push(CloseSelectHero);
            }, true);
        }
    }

    /// <summary>
    /// Back-key handler for the picker: closes it and greys the main-screen controls again.
    /// </summary>
    private void CloseSelectHero(GameObject obj)
    {
        if (m_SelectHero != null)
        {
            m_SelectHero.ClickClose(null);
        }

        SetMainBackNoActive(true);
    }

    /// <summary>
    /// Copies up to the first two picked heroes, in order, into the slots, replacing both. A hero
    /// whose lUniqueID is not in m_Heros is skipped and the next one fills its slot: picks A
    /// (unknown), B, C give slot 0 = B and slot 1 = C.
    /// </summary>
    public void OnClickSelectHero(SelectHero obj, DB_HERO_DATA[] Heros)
    {
        if (m_SelectHero != null)
        {
            // Pops the CloseSelectHero entry pushed in OnClickHeros before the picker is
            // destroyed; with no picker the stack is left as it is.
            m_MainScreenControll.m_BackEvent.Pop();
            Destroy(m_SelectHero);
        }

        m_ExploreDBHeros[0] = null;
        m_ExploreDBHeros[1] = null;
        int i = 0;

        foreach (DB_HERO_DATA hero in Heros)
        {
            if (i >= 2)
            {
                break;
            }

            DB_HERO_DATA tmp;
            if (!GData.PlayerParams.m_Heros.TryGetValue(hero.lUniqueID, out tmp))
            {
                continue;
            }

            m_ExploreDBHeros[i] = tmp;
            i++;
        }

        SetHeroInfo();
        SetMainBackNoActive(true);
    }

    /// <summary>
    /// Shows a card for each filled slot and the empty-slot placeholder for each null one, then
    /// refreshes the explore button's grey state.
    /// </summary>
    private void SetHeroInfo()
    {
        // 設定鏢人 hero 1
        if (m_ExploreDBHeros[0] != null)
        {
            UnityEngineExtension.SetActive(m_ExploreHeros[0], true);
            m_ExploreHeros[0].SetData(m_ExploreDBHeros[0]);
            m_ExploreNoHeros[0].SetActive(false);
        }
        else
        {
            UnityEngineExtension.SetActive(m_ExploreHeros[0], false);
            m_ExploreNoHeros[0].SetActive(true);
        }

        // 設定鏢人 hero 2
        if (m_ExploreDBHeros[1] != null)
        {
            UnityEngineExtension.SetActive(m_ExploreHeros[1], true);
            m_ExploreHeros[1].SetData(m_ExploreDBHeros[1]);
            m_ExploreNoHeros[1].SetActive(false);
        }
        else
        {
            UnityEngineExtension.SetActive(m_ExploreHeros[1], false);
            m_ExploreNoHeros[1].SetActive(true);
        }

        ExploreBtnCheck();
    }

    #region All buttons:Explore, Speed Up, Cancel, and Finish
    /// <summary>
    /// 「出發」與「取消」按鈕對話框
    /// </summary>
    public void GoExploreStart(GameObject go)
    {
        // Resolves the map for m_Location first; with no map nothing is sent.
        LocationToSetSendExploreMap();

        if (m_SendExploreMap == null)
        {
            Debug.Log("m_SendExploreMap null");
            return;
        }

        // Both slots empty gives an alert, matching the grey state ExploreBtnCheck sets on the
        // button.
        if (m_ExploreDBHeros[0] == null && m_ExploreDBHeros[1] == null)
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(4239);
        }
        else
        {
            // Collects, without duplicates, each held item whose count is already at its Stack
            // value among the map's rewards; each GetItemIDs entry is read as an _EXPLOREDATA_ ID
            // whose GetItemID names the item.
            List<DB_ITEM_DATA> dbItemDatas = new List<DB_ITEM_DATA>();
            foreach (var item in m_SendExploreMap.GetItemIDs)
            {
                _EXPLOREDATA_ exploredata = _GAMEDATA_<uint, _EXPLOREDATA_>.GetData(item);
                if (exploredata != null)
                {
                    var itemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData(exploredata.GetItemID);
                    if (itemData != null && dbItemDatas.Find(data => data.ItemID == itemData.id) == null)
                    {
                        var dbItem = GData.PlayerParams.m_Items.Values.ToList().Find(data => data.ItemID == itemData.id);
                        if (dbItem != null)
                        {
                            if (dbItem.Num >= itemData.Stack)
                            {
                                dbItemDatas.Add(dbItem);
                            }
                        }
                    }
                }
            }

            // If any reward item is at its stack value, the player confirms through a popup
            // listing those items before StartExplore runs; otherwise the run starts at once.
            if (dbItemDatas.Any())
            {
                PopupWnd.Create(1011, PopupWnd.MainType.Confirm, PopupWnd.MinorType.UnitsMessage, () => { StartExplore(); return true; }, null, null).SetUnitsMessageData(dbItemDatas, 2053);
            }
            else
            {
                StartExplore();
            }
        }
    }

    /// <summary>
    /// Plays the chat-portrait hero's start voice when it has one, posts a command of cType 1 with
    /// the map ID and both slot hero IDs (0 for an empty slot), then returns to the map. Relies on
    /// m_SendExploreMap set by GoExploreStart's lookup.
    /// </summary>
    private void StartExplore()
    {
        _HEROVOICE_ herovoice = _GAMEDATA_<uint, _HEROVOICE_>.GetData(GData.PlayerParams.m_ChatPicXid);
        if (herovoice != null)
        {
            GData.PlayVoice(GData.dataLoadManager.LoadAudioClip(herovoice.pExploreStartVTalk));
        }

        C2M_ExploreCmd protocol = new C2M_ExploreCmd();
        ExploreCmd cmd = new ExploreCmd();
        cmd.cType = 1;
        cmd.ExploreID = m_SendExploreMap.id;
        cmd.lExploreHeros = new long[2];
        cmd.lExploreHeros[0] = m_ExploreDBHeros[0] == null ? 0 : m_ExploreDBHeros[0].lUniqueID;
        cmd.lExploreHeros[1] = m_ExploreDBHeros[1] == null ? 0 : m_ExploreDBHeros[1].lUniqueID;
        protocol.aExploreCmdS = new ExploreCmd[] { cmd };
        MainScreenControll.g_Instance.PostPacket(protocol);
        ReturnChoice(null);
    }

    #region 檢查
    /// <summary>
    /// 前置檢查
    /// </summary>
    /// <param name="dbdata"></param>
    /// <returns></returns>
    private bool ChackCanExplore(DB_EXPLORE_DATA dbdata)
    {
        // Shared check for speed-up and cancel. It alerts and returns false when the player has no
        // explore records, dbdata is null, the run has not started or its map is unknown; on true,
        // m_SendExploreMap holds dbdata's map.
        if (GData.PlayerParams.m_ExploreDataS.Count <= 0)
        {
            PopupWnd.Create(1011, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(4209);
            return false;
        }

        if (dbdata == null)
        {
            PopupWnd.Create(1011, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(4211);
            return false;
        }

        if (dbdata.EndTime == new DateTime(0))
        {
            PopupWnd.Create(1011, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(4210);
            return false;
        }

        // A run already past EndTime is handed to GoExploreFinish, and the caller still gets
        // false, so no speed-up or cancel follows.
        if (dbdata.EndTime.Ticks <= GData.ServerTime.Ticks)
        {
            GoExploreFinish(dbdata);

            return false;
        }

        m_SendExploreMap = _GAMEDATA_<uint, _EXPLOREMAPDATA_>.GetData(dbdata.ExploreID);

        if (m_SendExploreMap == null)
        {
            PopupWnd.Create(1011, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(4212);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Adds to ChackCanExplore: the map must have a positive nSpeedUpNeedCost and fTimeUnitMinute,
    /// and the player's paid plus free points must cover the current price.
    /// </summary>
    private bool ChackCanExploreSpeedUp(DB_EXPLORE_DATA dbdata)
    {
        if (!ChackCanExplore(dbdata))
        {
            return false;
        }

        // A positive fTimeUnitMinute also keeps the price division in GetExploreSpeedUpCostPoint
        // away from zero.
        if (m_SendExploreMap.nSpeedUpNeedCost <= 0 || m_SendExploreMap.fTimeUnitMinute <= 0)
        {
            PopupWnd.Create(1011, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(4212);
            return false;
        }

        if (GetExploreSpeedUpCostPoint(dbdata) > GData.PlayerParams.GetPoint() + GData.PlayerParams.GetFreePoint())
        {
            PopupWnd.Create(1011, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(339);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Price is the remaining time rounded up to whole fTimeUnitMinute units, times
    /// nSpeedUpNeedCost, times the town-event multiplier, rounded up. Example: 25 minutes left,
    /// unit 10, cost 3 gives ceil(2.5) = 3 units and 9 points; an acceleration event with nValue 20
    /// makes the multiplier 0.8, 9 * 0.8 = 7.2, price 8. Also sets m_SendExploreMap and
    /// m_TownEventXml; a null record or unknown map gives 0.
    /// </summary>
    private int GetExploreSpeedUpCostPoint(DB_EXPLORE_DATA dbdata)
    {
        if (dbdata == null)
        {
            return 0;
        }

        m_SendExploreMap = _GAMEDATA_<uint, _EXPLOREMAPDATA_>.GetData(dbdata.ExploreID);

        if (m_SendExploreMap == null)
        {
            return 0;
        }

        float finalMultiplier = 1.0f;

        DB_TOWN_DATA towndata = GData.PlayerParams.m_DBTownData;
        // nValue is a percentage taken off the multiplier.
        if (towndata.CheckEventType(_TOWN_EVENT_DATA_.Type.ExploreAcceleration))
        {
            m_TownEventXml = _GAMEDATA_<uint, _TOWN_EVENT_DATA_>.GetData(towndata.unEventXID);
            finalMultiplier -= (m_TownEventXml.nValue / 100f);
        }
        else
        {
            m_TownEventXml = null;
        }

        // Measured from server time; the speed-up checks reach here only after ChackCanExplore has
        // ruled out an ended run.
        TimeSpan timespan = dbdata.EndTime - GData.ServerTime;

        float floatPoint = (float)Math.Ceiling((float)timespan.TotalMinutes / m_SendExploreMap.fTimeUnitMinute) * m_SendExploreMap.nSpeedUpNeedCost;

        return (int)Math.Ceiling(floatPoint * finalMultiplier);
    }
    #endregion

    #region 加速
    /// <summary>
    /// Finds the running record at the location and asks about it; nothing happens when no run is
    /// there.
    /// </summary>
    public void AskExploreSpeedUp(ExploreLocation nLocation)
    {
        DB_EXPLORE_DATA dbdata = IsHaveExploring(nLocation);

        if (dbdata != null)
        {
            AskExploreSpeedUp(dbdata);
        }
    }

    /// <summary>
    /// Shows a cost confirmation with the price computed again at popup time; confirming posts the
    /// speed-up through GoExploreSpeedUp.
    /// </summary>
    public void AskExploreSpeedUp(DB_EXPLORE_DATA dbdata)
    {
        if (ChackCanExploreSpeedUp(dbdata))
        {
            PopupWnd.Create(1018, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Cost,
                () =>
                {
                    return GoExploreSpeedUp(dbdata);
                },
                null, null)
                .SetCostData(501, GetExploreSpeedUpCostPoint(dbdata), 4202);
        }
    }
    #endregion

    /// <summary>
    /// Once ChackCanExplore passes, a confirmation popup sends the cancel through GoExploreCancel.
    /// </summary>
    public void AskExploreCancel(DB_EXPLORE_DATA dbdata)
    {
        if (ChackCanExplore(dbdata))
        {
            PopupWnd.Function action1 = delegate()
            {
                GoExploreCancel(dbdata);
                return true;
            };
            PopupWnd.Create(3006, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message, action1, null, null)
                .SetMessageData(4243);
        }
    }

    /// <summary>
    /// Opens the charge window and returns true, the value the popup callbacks in this class
    /// return.
    /// </summary>
    private bool ShowChargeWnd()
    {
        ChargeWnd.CreateChargeWnd();
        return true;
    }

    /// <summary>
    /// 發送加速對話框
    /// </summary>
    /// <returns></returns>
    public bool GoExploreSpeedUp(DB_EXPLORE_DATA dbdata)
    {
        // Posts cType 2; the ID comes from m_SendExploreMap, set by the checks that ran before the
        // popup. Returns true as the popup callback result.
        C2M_ExploreCmd protocol = new C2M_ExploreCmd();
        ExploreCmd cmd = new ExploreCmd();
        cmd.cType = 2;
        cmd.ExploreID = m_SendExploreMap.id;
        protocol.aExploreCmdS = new ExploreCmd[] { cmd };
        MainScreenControll.g_Instance.PostPacket(protocol);
        return true;
    }

    /// <summary>
    /// 發送取消對話框
    /// </summary>
    public bool GoExploreCancel(DB_EXPLORE_DATA dbdata)
    {
        // Posts cType 3 with m_SendExploreMap's ID, set by ChackCanExplore in AskExploreCancel.
        C2M_ExploreCmd protocol = new C2M_ExploreCmd();
        ExploreCmd cmd = new ExploreCmd();
        cmd.cType = 3;
        cmd.ExploreID = m_SendExploreMap.id;
        protocol.aExploreCmdS = new ExploreCmd[] { cmd };
        MainScreenControll.g_Instance.PostPacket(protocol);
        return true;
    }

    /// <summary>
    /// Like ChackCanExplore but with no expiry branch: alerts on no records, a null record, an
    /// unstarted run (with its own message) or an unknown map; on true, m_SendExploreMap is
    /// dbdata's map.
    /// </summary>
    private bool CheckExploreFinish(DB_EXPLORE_DATA dbdata)
    {
        if (GData.PlayerParams.m_ExploreDataS.Count <= 0)
        {
            PopupWnd.Create(1011, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(4209);
            return false;
        }

        if (dbdata == null)
        {
            PopupWnd.Create(1011, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(4211);
            return false;
        }

        if (dbdata.EndTime == new DateTime(0))
        {
            PopupWnd.Create(1011, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(4214);
            return false;
        }

        m_SendExploreMap = _GAMEDATA_<uint, _EXPLOREMAPDATA_>.GetData(dbdata.ExploreID);

        if (m_SendExploreMap == null)
        {
            PopupWnd.Create(1011, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(4212);
            return false;
        }

        return true;
    }

    /// <summary>
    /// A run still before EndTime is turned into a speed-up offer; an ended one is finished with a
    /// cType 4 command.
    /// </summary>
    public void GoExploreFinish(DB_EXPLORE_DATA dbdata)
    {
        if (!CheckExploreFinish(dbdata))
        {
            return;
        }

        if (dbdata.EndTime.Ticks > GData.ServerTime.Ticks)
        {
            AskExploreSpeedUp(dbdata);
        }
        else
        {
            SendExploreFinish();
        }
    }

    /// <summary>
    /// Sends cType 4 for the first record of datas only, using its ExploreID directly instead of
    /// m_SendExploreMap; an empty array or null first entry sends nothing.
    /// </summary>
    public void SpeedGoToExploreFinish(DB_EXPLORE_DATA[] datas)
    {
        if (datas.Length == 0 || datas[0] == null)
        {
            return;
        }

        if (!CheckExploreFinish(datas[0]))
        {
            return;
        }

        C2M_ExploreCmd protocol = new C2M_ExploreCmd();
        ExploreCmd cmd = new ExploreCmd();
        cmd.cType = 4;
        cmd.ExploreID = datas[0].ExploreID;
        protocol.aExploreCmdS = new ExploreCmd[] { cmd };
        MainScreenControll.g_Instance.PostPacket(protocol);
    }

    /// <summary>
    /// 發送結算對話框
    /// </summary>
    private void SendExploreFinish()
    {
        // Posts cType 4 with m_SendExploreMap's ID, set by CheckExploreFinish in GoExploreFinish.
        C2M_ExploreCmd protocol = new C2M_ExploreCmd();
        ExploreCmd cmd = new ExploreCmd();
        cmd.cType = 4;
        cmd.ExploreID = m_SendExploreMap.id;
        protocol.aExploreCmdS = new ExploreCmd[] { cmd };
        MainScreenControll.g_Instance.PostPacket(protocol);
    }
    #endregion

    #region FlyAndNPC
    /// <summary>
    /// Sets the marker sprite and its animation prefix from playerTownLevel ("fly1_1" and "fly1_"),
    /// resets the NPC1 holder and rebuilds the leader hero's SD model there in its stay pose.
    /// </summary>
    public void SetFlyIcon()
    {
        byte playerTownLevel = 1;
        if (playerTownLevel > 0)
        {
            m_FlyIcon.GetComponent<UISprite>().spriteName = "fly" + playerTownLevel + "_1";
            m_FlyIcon.GetComponent<UISprite>().MakePixelPerfect();
            m_FlyIcon.GetComponent<UISpriteAnimation>().namePrefix = "fly" + playerTownLevel + "_";
        }

        m_NPC1.transform.localPosition = new Vector3(-35, -27, -30);

        if (m_NpcAni1 != null)
        {
            DestroyImmediate(m_NpcAni1.gameObject);
        }
        // Needs GetLeader to return a hero whose heroID exists in _HERODATA_.
        uint leadXid = GData.PlayerParams.GetLeader().heroID;
        _HERODATA_ herodata = _GAMEDATA_<uint, _HERODATA_>.GetData(leadXid);
        m_NpcAni1 = HeroEquipAttach.CreateSD();
        m_NpcAni1.AddHeroSDObj(herodata.id, 0, 0, 0);
        m_NpcAni1.SetStay();
        GameMainObject.InitTransform(m_NPC1.transform, m_NpcAni1.transform, Vector3.zero);
    }

    /// <summary>
    /// Redraws running general explores. Every coroutine in m_CorList is stopped and all slots
    /// cleared; then each cType 0 record with a non-zero EndTime gets its slot timer, hero models
    /// and a CountTime coroutine, and the cloud tween is restarted. Bonus maps (cType not 0) are
    /// skipped here.
    /// </summary>
    public void SetIfExploreAlready()
    {
        foreach (var tmp in m_CorList)
        {
            if (tmp.Value != null)
            {
                StopCoroutine(tmp.Value);
            }
        }

        CloseAllHero();

        //對於每個探索
        foreach (DB_EXPLORE_DATA exploreData in GData.PlayerParams.m_ExploreDataS.Values)
        {
            if (exploreData == null)
            {
                continue;
            }

            _EXPLOREMAPDATA_ data = _GAMEDATA_<uint, _EXPLOREMAPDATA_>.GetData(exploreData.ExploreID);

            if (data == null)
            {
                continue;
            }

            if (data.cType != 0)
            {
                continue;
            }

            // For a cType 0 map GetLocation gives map ID / 100: 203 gives 2, which uses slot index
            // 1.
            int nLocation = GetLocation(data.id);

            if (exploreData.EndTime != new DateTime(0))
            {
                if (nLocation > 0)
                {
                    ShowCountTimeAndHero(true, nLocation, exploreData);
                }

                // Key "CountTime2" in that example; FlyToLocal leaves keys with the "CountTime"
                // prefix running.
                string name = "CountTime" + nLocation;

                m_CorList["ThunderCloudTweenPosition"] = StartCoroutine(ThunderCloudTweenPosition());
                m_CorList[name] = StartCoroutine(CountTime(exploreData.EndTime.Ticks, nLocation - 1));
            }
        }
    }
    #endregion

    /// <summary>
    /// Counts one slot label down once a second until lFinishTime, in ticks, passes server time.
    /// More than 10,000,000 ticks (one second) left shows "HH MM SS" in white and plays a tick
    /// clip; less shows "00 00 00" in yellow. Example: 3,725 seconds left shows "01 02 05". At the
    /// end the speed-up marker is hidden and both hero models switch to their stay pose.
    /// </summary>
    private IEnumerator CountTime(long lFinishTime, int nIndex)
    {
        long lDT = lFinishTime - GData.ServerTime.Ticks;

        while (lDT > 0)
        {
            if (lDT > 10000000)
            {
                m_CountTime[nIndex].text = new TimeSpan(lDT).Hours.ToString("00") + " "
                       + new TimeSpan(lDT).Minutes.ToString("00") + " " + new TimeSpan(lDT).Seconds.ToString("00");
                GData.PlayAudioClip("004b");

                m_CountTime[nIndex].color = Color.white;
            }
            else
            {
                m_CountTime[nIndex].text = "00 00 00";
                m_CountTime[nIndex].color = Color.yellow;
            }

            yield return new WaitForSeconds(1);
            lDT = lFinishTime - GData.ServerTime.Ticks;
        }

        // Server time is read again for the final color, yellow once the finish time has passed.
        if (new DateTime(lFinishTime) <= GData.ServerTime)
        {
            m_CountTime[nIndex].color = Color.yellow;
        }
        else
        {
            m_CountTime[nIndex].color = Color.white;
        }

        if (lDT < 10000000)
        {
            m_CountTime[nIndex].text = "00 00 00";
        }

        m_SpeedUp[nIndex].SetActive(false);

        // Models destroyed in the meantime compare equal to null under Unity's check and are
        // skipped.
        if (m_exNpcAni1.ElementAtOrDefault(nIndex) != null)
        {
            m_exNpcAni1[nIndex].SetStay();
        }

        if (m_exNpcAni2.ElementAtOrDefault(nIndex) != null)
        {
            m_exNpcAni2[nIndex].SetStay();
        }
    }


    /// <summary>
    /// Loops the thunder cloud in a triangle, one step every 0.4 seconds: from (0,0) down 2 per
    /// step to y -10 (5 steps), then by x-1, y+1 to (-5,-5) (5 steps), then by x+1, y+1 back to
    /// (0,0) (5 steps). It runs until stopped through its m_CorList handle.
    /// </summary>
    private IEnumerator ThunderCloudTweenPosition()
    { //雲

        Vector3 step1Position = new Vector3(0, 0, -15);
        Vector3 step2Position = new Vector3(0, -10, -15);
        Vector3 step3Position = new Vector3(-5, -5, -15);

        m_ThunderCloud.transform.localPosition = step1Position;

        while (true)
        {
            while (m_ThunderCloud.transform.localPosition.y > step2Position.y)
            {
                m_ThunderCloud.transform.localPosition -= new Vector3(0, 2, 0);
                yield return new WaitForSeconds(0.4f);
            }
            while (m_ThunderCloud.transform.localPosition.y < step3Position.y)
            {
                m_ThunderCloud.transform.localPosition -= new Vector3(1, -1, 0);
                yield return new WaitForSeconds(0.4f);
            }
            while (m_ThunderCloud.transform.localPosition.x < step1Position.x)
            {
                m_ThunderCloud.transform.localPosition += new Vector3(1, 1, 0);
                yield return new WaitForSeconds(0.4f);
            }
        }
    }

    /// <summary>
    /// Handles a map click. Sets m_Location, returning early for a bonus marker with no placed
    /// unit. If a run is under way at that location, an ended one goes to GoExploreFinish and a
    /// running one to ShowExploreInfo; otherwise the marker flies to vPos and NPC_Jump then opens
    /// the stage panel.
    /// </summary>
    public void FlyToLocal(Vector2 vPos, ExploreLocation nLocation)
    {
        // The running record is looked up by the clicked location, before m_Location is changed.
        DB_EXPLORE_DATA dbdata = IsHaveExploring(nLocation);

        switch (nLocation)
        {
            case ExploreLocation.Ice:
            case ExploreLocation.Fire:
            case ExploreLocation.Thunder:
            case ExploreLocation.Light:
            case ExploreLocation.Hell:
                {
                    m_Location = nLocation;
                }
                break;
            case ExploreLocation.Bonus1:
            case ExploreLocation.Bonus2:
            case ExploreLocation.Bonus3:
            case ExploreLocation.Bonus4:
            case ExploreLocation.Bonus5:
            case ExploreLocation.Bonus6:
            case ExploreLocation.Bonus7:
            case ExploreLocation.Bonus8:
                {
                    ExploreBonus tmp = m_ExploreBonusUnit.Find(
                        x =>
                        {
                            // Bonus enum values are the record's nLocation plus 5: Bonus3 (8)
                            // matches nLocation 3.
                            return (int)nLocation == x.DBExploreBonus.nLocation + 5;
                        });
                    if (tmp == null)
                    {
                        return;
                    }
                    m_Location = (ExploreLocation)tmp.DBExploreBonus.nLocation + 5;
                }
                break;
        }

        if (dbdata != null)
        {
            if (CheckExploreWaitFinish(dbdata))
            {
                GoExploreFinish(dbdata);
            }
            else
            {
                ShowExploreInfo(dbdata);
            }
        }
        else
        {
            // Stops the cloud, fly and jump coroutines but keeps the slot timers, whose keys start
            // with "CountTime".
            foreach (KeyValuePair<string, Coroutine> tmp in m_CorList)
            {
                if (tmp.Key.Contains("CountTime"))
                {
                    continue;
                }

                if (tmp.Value != null)
                {
                    StopCoroutine(tmp.Value);
                }
            }
            m_CorList["ThunderCloudTweenPosition"] = StartCoroutine(ThunderCloudTweenPosition());
            m_CorList["FlyToPos"] = StartCoroutine(FlyToPos(vPos));
        }
    }

    /// <summary>
    /// Moves the marker toward vPos by one thirtieth of the starting offset every 0.02 seconds,
    /// until either axis is within 1 unit. Because both steps are proportional, the axes arrive
    /// together: from (560,225) to Ice (-258,185) the steps are about 27.3 and 1.33 and about 30
    /// steps are taken. Then NPC_Jump starts.
    /// </summary>
    private IEnumerator FlyToPos(Vector2 vPos)
    {
        GData.PlayAudioClip("06a2");
        float posX = (m_Fly.transform.localPosition.x - vPos.x) / 30;
        float posY = (m_Fly.transform.localPosition.y - vPos.y) / 30;

        while ((m_Fly.transform.localPosition.x - vPos.x) * (m_Fly.transform.localPosition.x - vPos.x) > 1 &&
            (m_Fly.transform.localPosition.y - vPos.y) * (m_Fly.transform.localPosition.y - vPos.y) > 1)
        {
            m_Fly.transform.localPosition -= new Vector3(posX, posY, 0);
            yield return new WaitForSeconds(0.02f);
        }

        m_CorList["NPC_Jump"] = StartCoroutine(NPC_Jump());

        yield break;
    }

    /// <summary>
    /// Plays the NPC hop in two legs of ten steps 0.01 seconds apart, first toward (-84,0,-41),
    /// then toward (-124,-100,-6). The five general location colliders stay off for the whole hop,
    /// so those locations cannot start another flight meanwhile, and come back on before
    /// ShowStageDetail opens the panel.
    /// </summary>
    private IEnumerator NPC_Jump()
    {
        m_LocalFire.GetComponent<BoxCollider>().enabled = false;
        m_LocalHell.GetComponent<BoxCollider>().enabled = false;
        m_LocalLight.GetComponent<BoxCollider>().enabled = false;
        m_LocalThunder.GetComponent<BoxCollider>().enabled = false;
        m_LocalIce.GetComponent<BoxCollider>().enabled = false;

        // From the rest position (-35,-27,-30) the step is (4.9, -2.7, 1.1), subtracted each frame
        // of the leg.
        float posX = (m_NPC1.transform.localPosition.x - (-84)) / 10;
        float posY = (m_NPC1.transform.localPosition.y) / 10;
        float posZ = (m_NPC1.transform.localPosition.z - (-41)) / 10;

        while ((m_NPC1.transform.localPosition.x - (-84)) * (m_NPC1.transform.localPosition.x - (-84)) > 1 &&
            (m_NPC1.transform.localPosition.y) * (m_NPC1.transform.localPosition.y) > 1)
        {
            m_NPC1.transform.localPosition -= new Vector3(posX, posY, posZ);
            yield return new WaitForSeconds(0.01f);
        }

        posX = (m_NPC1.transform.localPosition.x - (-124)) / 10;
        posY = (m_NPC1.transform.localPosition.y - (-100)) / 10;
        posZ = (m_NPC1.transform.localPosition.z - (-6)) / 10;

        while ((m_NPC1.transform.localPosition.x - (-124)) * (m_NPC1.transform.localPosition.x - (-124)) > 1 &&
            (m_NPC1.transform.localPosition.y - (-100)) * (m_NPC1.transform.localPosition.y - (-100)) > 1)
        {
            m_NPC1.transform.localPosition -= new Vector3(posX, posY, posZ);
            yield return new WaitForSeconds(0.01f);
        }

        yield return new WaitForSeconds(0.3f);

        m_LocalFire.GetComponent<BoxCollider>().enabled = true;
        m_LocalHell.GetComponent<BoxCollider>().enabled = true;
        m_LocalLight.GetComponent<BoxCollider>().enabled = true;
        m_LocalThunder.GetComponent<BoxCollider>().enabled = true;
        m_LocalIce.GetComponent<BoxCollider>().enabled = true;

        ShowStageDetail();

        yield break;
    }

    /// <summary>
    /// Resolves m_SendExploreMap from m_Location. General locations build the ID as location * 100
    /// + m_FlyLevel, so Hell (5) at level 2 gives 502. Bonus locations use the uExploreID of the
    /// unit placed at that marker; with none placed, m_SendExploreMap keeps its earlier value.
    /// </summary>
    private void LocationToSetSendExploreMap()
    {
        switch (m_Location)
        {
            case ExploreLocation.Ice:
            case ExploreLocation.Fire:
            case ExploreLocation.Thunder:
            case ExploreLocation.Light:
            case ExploreLocation.Hell:
                {
                    m_SendExploreMap = _GAMEDATA_<uint, _EXPLOREMAPDATA_>.GetData(Convert.ToUInt32((byte)m_Location * 100 + m_FlyLevel));
                }
                break;
            case ExploreLocation.Bonus1:
            case ExploreLocation.Bonus2:
            case ExploreLocation.Bonus3:
            case ExploreLocation.Bonus4:
            case ExploreLocation.Bonus5:
            case ExploreLocation.Bonus6:
            case ExploreLocation.Bonus7:
            case ExploreLocation.Bonus8:
                {
                    ExploreBonus tmp = m_ExploreBonusUnit.Find(
                        x =>
                        {
                            return (int)m_Location == x.DBExploreBonus.nLocation + 5;
                        });
                    if (tmp == null)
                    {
                        return;
                    }
                    m_SendExploreMap = _GAMEDATA_<uint, _EXPLOREMAPDATA_>.GetData(tmp.DBExploreBonus.uExploreID);
                }
                break;
        }
    }

    /// <summary>
    /// Opens the stage panel for a free location: looks up the map (clearing the labels and
    /// stopping if it is unknown), empties both hero slots, shows the return and explore buttons,
    /// the duration, the reward items and the buff or monster block, and notifies an open tutorial.
    /// </summary>
    private void ShowStageDetail()
    {
        LocationToSetSendExploreMap();

        if (m_SendExploreMap == null)
        {
            m_CostTime.text = string.Empty;

            m_StageName.text = string.Empty;

            return;
        }

        m_ExploreDBHeros[0] = null;
        m_ExploreDBHeros[1] = null;
        SetHeroInfo();

        m_NPC1.transform.localPosition = new Vector3(-35, -27, -30);
        m_Choice.SetActive(true);
        
        SetMainBackNoActive(true);

        m_DropSlider.value = 0;
        m_AllClouds.ForEach(r => r.SetActive(false));
        m_InfoBtnsObj.SetActive(false);
        m_ReturnChoice.SetActive(true);
        m_Explore.SetActive(true);
        
        SetTitleFrameColor();

        // ExploreTime 125 gives min 2 and sec 5, shown as "02 05 00".
        int min = (int)m_SendExploreMap.ExploreTime / 60;
        int sec = (int)m_SendExploreMap.ExploreTime % 60;

        m_CostTime.text = min.ToString("00") + " " + sec.ToString("00") + " " + "00";
        m_StageName.text = m_SendExploreMap.Name;

        ShowGetItem();
        DB_EXPLOREBONUS_DATA exploreBonusData = null;
        // Bonus records are keyed by map ID; a map without one passes null and ShowBuffHeroInfo
        // shows the no-buff text.
        GData.PlayerParams.m_ExploreBonusDataS.TryGetValue(m_SendExploreMap.id, out exploreBonusData);

        ShowBuffHeroInfo(exploreBonusData);
     

        if (TutorialWnd.g_Instance != null)
        {
            TutorialWnd.g_Instance.ServerResponse();
        }

        ExploreBtnCheck();
    }

    /// <summary>
    /// Opens the stage panel read-only for a running record: fills the slots from the record's
    /// heroes, hides return and explore, shows the info buttons and counts down the remaining time
    /// in m_CostTime. The speed-up, continue and quit buttons are rebound on each call so they act
    /// on this dbData.
    /// </summary>
    public void ShowExploreInfo(DB_EXPLORE_DATA dbData)
    {
        if (dbData == null)
        {
            return;
        }

        if (dbData.EndTime == new DateTime(0))
        {
            return;
        }

        // Location comes from the record's map ID, and m_SendExploreMap is then resolved from it.
        m_Location = (ExploreLocation)GetLocation(dbData.ExploreID);
        LocationToSetSendExploreMap();

        m_ExploreDBHeros[0] = null;
        m_ExploreDBHeros[1] = null;

        // Hero ID 0 means an empty slot; a non-zero ID missing from m_Heros stops here before the
        // panel is shown.
        if (dbData.lHero1 != 0 && !GData.PlayerParams.m_Heros.TryGetValue(dbData.lHero1, out m_ExploreDBHeros[0]))
        {
            return;
        }

        if (dbData.lHero2 != 0 && !GData.PlayerParams.m_Heros.TryGetValue(dbData.lHero2, out m_ExploreDBHeros[1]))
        {
            return;
        }

        m_NPC1.transform.localPosition = new Vector3(-35, -27, -30);
        m_Choice.SetActive(true);
        SetMainBackNoActive(true);

        m_DropSlider.value = 0;
        m_AllClouds.ForEach(r => r.SetActive(false));
        m_InfoBtnsObj.SetActive(true);
        m_ReturnChoice.SetActive(false);
        m_Explore.SetActive(false);

        SetHeroInfo();
        SetTitleFrameColor();
        ShowGetItem();
        // Hides the empty-slot placeholder that SetHeroInfo turned on, so an unused slot of a
        // running record shows nothing.
        if (dbData.lHero1 == 0)
        {
            m_ExploreNoHeros[0].SetActive(false);
        }
        if(dbData.lHero2 == 0)
        {
            m_ExploreNoHeros[1].SetActive(false);
        }
        DB_EXPLOREBONUS_DATA exploreBonusData = null;
        GData.PlayerParams.m_ExploreBonusDataS.TryGetValue(m_SendExploreMap.id, out exploreBonusData);

        ShowBuffHeroInfo(exploreBonusData);
        
        m_StageName.text = m_SendExploreMap.Name;

        // Any earlier info timer is stopped before one starts for this record.
        if (InfoCountTime != null)
        {
            this.StopCoroutine(InfoCountTime);
        }

        InfoCountTime = ExploreInfoCountTime(dbData.EndTime.Ticks);
        StartCoroutine(InfoCountTime);


        UIEventListener.Get(m_ExploerSpeenBtn).onClick = delegate (GameObject go)
        {
            AskExploreSpeedUp(dbData);
        };
        UIEventListener.Get(m_ExploerContinueBtn).onClick = ReturnChoice;
        UIEventListener.Get(m_ExploerQuitBtn).onClick = delegate (GameObject go)
        {
            AskExploreCancel(dbData);
        };
    }

    //显示胜利结算
    public void Result(M2C_ExploreFinish protocol)
    {
        // Handles the server's finish reply: plays the sound and end voice, returns to the map,
        // fills the result grid with each reward whose item data exists, paired by index with
        // GetItemNum (0 when that array is shorter), then redraws running and bonus explores.
        GData.PlayAudioClip("06b2");

        _HEROVOICE_ herovoice = _GAMEDATA_<uint, _HEROVOICE_>.GetData(GData.PlayerParams.m_ChatPicXid);
        if (herovoice != null)
        {
            GData.PlayVoice(GData.dataLoadManager.LoadAudioClip(herovoice.pExploreEndVTalk));
        }

        ReturnChoice(null);
        m_Result.SetActive(true);

        // Destroy takes effect at the end of the frame, so the children are also detached to keep
        // Reposition from laying them out.
        for (int i = 0; i < m_ResultGrid.transform.childCount; i++)
        {
            Destroy(m_ResultGrid.transform.GetChild(i).gameObject);
        }

        m_ResultGrid.transform.DetachChildren();

        for (int i = 0; i < protocol.GetItemID.Length; i++)
        {
            _ITEMDATA_ itemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData(protocol.GetItemID[i]);

            if (itemData == null)
            {
                continue;
            }

            MapShowObj temp =  MapShowObj.Create(m_ResultGrid.transform);
            temp.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
            temp.SetMapShowObj(null, null, itemData, null, protocol.GetItemNum.ElementAtOrDefault(i));
            temp.SetColliderSize(185f, 170f);
            temp.gameObject.AddComponent<UIDragScrollView>();
        }

        m_ResultGrid.Reposition();
        m_Scroll.ResetPosition();

        SetIfExploreAlready();
        CreateExploreBonus();
    }

    /// <summary>
    /// Greys the explore button when both slots are empty.
    /// </summary>
    private void ExploreBtnCheck()
    {
        if (m_ExploreDBHeros[0] == null && m_ExploreDBHeros[1] == null)
        {
            m_Explore.GetComponentInChildren<UISprite>().IsGray = true;
        }
        else
        {
            m_Explore.GetComponentInChildren<UISprite>().IsGray = false;
        }
    }

    /// <summary>
    /// cType 1 and 2 maps show the monster named by nParam[0] in place of the buff block,
    /// rebuilding its model. Other maps show the buff block: with no record or uBuffID 0 both buff
    /// cards are hidden and string 1053 is shown; with a buff both cards are turned on and filled
    /// from the buff's two hero IDs. A missing buff or hero record returns early after the cards
    /// were turned on.
    /// </summary>
    private void ShowBuffHeroInfo(DB_EXPLOREBONUS_DATA data)
    {
        if (m_SendExploreMap == null)
        {
            return;
        }

        if (m_SendExploreMap.cType == 1 || m_SendExploreMap.cType == 2)
        {
            m_BuffObj.SetActive(false);
            m_MonsterObj.SetActive(true);

            _MONSTERDATA_ monsterData = _GAMEDATA_<uint, _MONSTERDATA_>.GetData((uint)m_SendExploreMap.nParam[0]);
            
            if (monsterData == null)
            {
                return;
            }

            if (m_MonsterAni != null)
            {
                UnityEngine.Object.Destroy(m_MonsterAni.gameObject);
            }
            m_MonsterAni = HeroEquipAttach.CreateSD();
            GameMainObject.InitTransform(m_AnimObj.transform, m_MonsterAni.transform);
            m_MonsterAni.AddOnlySDObj(monsterData.id, 1.0f);
            m_MonsterAni.SetStay();
        }
        else
        {
            m_BuffObj.SetActive(true);
            m_MonsterObj.SetActive(false);

            if (data == null || data.uBuffID == 0)
            {
                UnityEngineExtension.SetActive(m_BuffHeros[0], false);
                UnityEngineExtension.SetActive(m_BuffHeros[1], false);

                m_BuffLabel.text = _STRINGDATA_.GetString(1053);
            }
            else
            {
                UnityEngineExtension.SetActive(m_BuffHeros[0], true);
                UnityEngineExtension.SetActive(m_BuffHeros[1], true);

                _EXPLOREBUFFDATA_ BuffData = _GAMEDATA_<uint, _EXPLOREBUFFDATA_>.GetData(data.uBuffID);

                if (BuffData == null)
                {
                    return;
                }

                _HERODATA_ herodata = _GAMEDATA_<uint, _HERODATA_>.GetData(BuffData.uHeroID[0]);

                if (herodata == null)
                {
                    return;
                }

                _HERODATA_ herodata2 = _GAMEDATA_<uint, _HERODATA_>.GetData(BuffData.uHeroID[1]);
                if (herodata2 == null)
                {
                    return;
                }

                m_BuffHeros[0].SetData(herodata, true);
                m_BuffHeros[1].SetData(herodata2, true);
             

                m_BuffLabel.text = BuffData.pComment;
            }
        }
    }

    /// <summary>
    /// 取得冒險地點的 Unique ID 設定；若是 0=全部，1~5=General Explore，6~13=Bonus Explore；若無資料回傳-1
    /// </summary>
    /// <param name="uExploeID"></param>
    /// <returns></returns>
    private int GetLocation(uint uExploeID)
    {
        // Inverse of the map-ID scheme: a cType 0 map gives ID / 100 (203 gives 2), a bonus map
        // gives its record's nLocation + 5, an unknown map gives 0 and a bonus map with no record
        // gives -1.
        _EXPLOREMAPDATA_ exploreData = _GAMEDATA_<uint, _EXPLOREMAPDATA_>.GetData(uExploeID);

        if (exploreData == null)
        {
            return 0;
        }

        if (exploreData.cType == 0) // 一般冒險
        {
            if (exploreData.cType == 0)
            {
                return (int)uExploeID / 100;
            }
        }
        else //紅利
        {
            DB_EXPLOREBONUS_DATA dbExploreBonus = new DB_EXPLOREBONUS_DATA();
            if (GData.PlayerParams.m_ExploreBonusDataS.TryGetValue(uExploeID, out dbExploreBonus))
            {
                return dbExploreBonus.nLocation + 5;
            }
            else
            {
                return -1;
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns the started record (EndTime not DateTime(0), known map) whose location matches, or
    /// null; with several matches List.Find returns the first.
    /// </summary>
    private DB_EXPLORE_DATA IsHaveExploring(ExploreLocation nlocation)
    {
        List<DB_EXPLORE_DATA> exploreList = GData.PlayerParams.m_ExploreDataS.Values.ToList().FindAll(x => _GAMEDATA_<uint, _EXPLOREMAPDATA_>.GetData(x.ExploreID) != null).FindAll(x => x.EndTime != new DateTime(0));
        
        if (exploreList.Count <= 0)
        {
            return null;
        }

        return exploreList.Find(x => GetLocation(x.ExploreID) == (int)nlocation);
    }

    // 檢查 exploreData 有沒有過時間，判斷可不可以收成
    private bool CheckExploreWaitFinish(DB_EXPLORE_DATA dbdata)
    {
        // Null and unstarted records are never ready; otherwise DB_EXPLORE_DATA.IsExploreEnd
        // decides against server time.
        if (dbdata == null)
        {
            return false;
        }

        if (dbdata.EndTime == new DateTime(0))
        {
            return false;
        }

        return dbdata.IsExploreEnd(GData.ServerTime);
    }

    /// <summary>
    /// Loads the explore atlas and picks the stage frame and cloud: each general location has its
    /// own, cType 1 and 2 bonus maps use frame7, cType 3 frame5, and the hell cloud serves both
    /// bonus cases. ReturnChoice hides the clouds again.
    /// </summary>
    private void SetTitleFrameColor()
    {
        m_StageNameSprite.atlas = GData.dataLoadManager.LoadAtlas("Atlas/ExploreUI/ExploreUI");

        if (m_Location == ExploreLocation.Fire)
        {
            m_StageNameSprite.spriteName = "frame3";
            m_CloudFireObj.SetActive(true);
        }
        else if (m_Location == ExploreLocation.Ice)
        {
            m_StageNameSprite.spriteName = "frame2";
            m_CloudIceObj.SetActive(true);
        }
        else if (m_Location == ExploreLocation.Light)
        {
            m_StageNameSprite.spriteName = "frame1";
            m_CloudLightObj.SetActive(true);
        }
        else if (m_Location == ExploreLocation.Thunder)
        {
            m_StageNameSprite.spriteName = "frame6";
            m_CloudThunderObj.SetActive(true);
        }
        else if (m_Location == ExploreLocation.Hell)
        {
            m_StageNameSprite.spriteName = "frame4";
            m_CloudHellObj.SetActive(true);
        }
        else if (m_SendExploreMap.cType == 1 || m_SendExploreMap.cType == 2)
        {
            m_StageNameSprite.spriteName = "frame7";
            m_CloudHellObj.SetActive(true);
        }
        else if (m_SendExploreMap.cType == 3)
        {
            m_StageNameSprite.spriteName = "frame5";
            m_CloudHellObj.SetActive(true);
        }
        else
        {
            m_StageNameSprite.spriteName = "frame5";
        }
    }

    /// <summary>
    /// Clears the reward grid, detaching children for the same deferred-destroy reason as Result,
    /// and adds a display with count 0 for each GetItemIDs entry read directly as an item ID.
    /// </summary>
    private void ShowGetItem()
    {
        for (int i = 0; i < m_Grid.transform.childCount; i++)
        {
            Destroy(m_Grid.transform.GetChild(i).gameObject);
        }

        m_Grid.transform.DetachChildren();

        foreach (var item in m_SendExploreMap.GetItemIDs)
        {
            _ITEMDATA_ itemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData(item);

            if (itemData == null)
            {
                continue;
            }

      
            MapShowObj temp = GData.dataLoadManager.LoadUI<MapShowObj>("THSGUIEx/MapWnd/MapShowObj");

            temp.transform.parent = m_Grid.transform;
            temp.transform.localPosition = m_Grid.transform.localPosition;
            temp.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
            temp.SetColliderSize(185f, 170f);
            temp.SetMapShowObj(null, null, itemData, null, 0);
            temp.gameObject.AddComponent<UIDragScrollView>();
        }

        m_Grid.Reposition();
    }

    /// <summary>
    /// Handle of the running ExploreInfoCountTime, kept so ReturnChoice and ShowExploreInfo can
    /// stop it.
    /// </summary>
    IEnumerator InfoCountTime = null;

    /// <summary>
    /// Same countdown as CountTime but written to m_CostTime in the stage panel; hero models are
    /// left alone.
    /// </summary>
    private IEnumerator ExploreInfoCountTime(long lFinishTime)
    {
        long lDT = lFinishTime - GData.ServerTime.Ticks;

        while (lDT > 0)
        {
            if (lDT > 10000000)
            {
                m_CostTime.text = new TimeSpan(lDT).Hours.ToString("00") + " "
                       + new TimeSpan(lDT).Minutes.ToString("00") + " " + new TimeSpan(lDT).Seconds.ToString("00");
                GData.PlayAudioClip("004b");

                m_CostTime.color = Color.white;
            }
            else
            {
                m_CostTime.text = "00 00 00";
                m_CostTime.color = Color.yellow;
            }

            yield return new WaitForSeconds(1);
            lDT = lFinishTime - GData.ServerTime.Ticks;
        }

        if (new DateTime(lFinishTime) <= GData.ServerTime)
        {
            m_CostTime.color = Color.yellow;
        }
        else
        {
            m_CostTime.color = Color.white;
        }

        if (lDT < 10000000)
        {
            m_CostTime.text = "00 00 00";
        }

        yield break;
    }

    /// <summary>
    /// Opens one hero detail window on the main screen at z -800, replacing an earlier one; it
    /// becomes the main screen's current window, and its back action greys the main-screen controls
    /// again.
    /// </summary>
    void ShowHeroDetail(DB_HERO_DATA dbHeroData)
    {
        if (dbHeroData == null)
        {
            return;
        }

        if (m_HeroDetailWnd != null)
        {
            Destroy(m_HeroDetailWnd.gameObject);
        }

        m_HeroDetailWnd = HeroDetailWnd.CreateHeroDetailWnd(false, true);
        m_HeroDetailWnd.transform.SetParent(MainScreenControll.g_Instance.transform);
        m_HeroDetailWnd.transform.localPosition = new Vector3(0, 0, -800);
        m_HeroDetailWnd.setHeroData(dbHeroData, true);
        m_HeroDetailWnd.m_BackAction = CloseHeroDetail;
        SetMainBackNoActive(false);

        MainScreenControll.g_Instance.m_NowWnd = m_HeroDetailWnd;
    }

    void CloseHeroDetail()
    {
        SetMainBackNoActive(true);
    }

    /// <summary>
    /// flag true turns off the BoxCollider of main-screen objects 6 and 7 and tints their sprites
    /// (and 7's labels) gray; false re-enables them and tints white. Inactive objects are left as
    /// they are. Open panels call it with true and ReturnChoice calls it with false.
    /// </summary>
    void SetMainBackNoActive(bool flag)
    {
        MainScreenControll thisMain = MainScreenControll.g_Instance;

        if (thisMain.m_DisAbleObj[6].activeSelf)
        {
            var go = thisMain.m_DisAbleObj[6];
            var sprite = go.GetComponentsInChildren<UISprite>();
            go.GetComponent<BoxCollider>().enabled = !flag;
            foreach (var i in sprite)
            {
                i.color = flag ? Color.gray : Color.white;
            }
        }

        if (thisMain.m_DisAbleObj[7].activeSelf)
        {
            var go = thisMain.m_DisAbleObj[7];
            var sprite = go.GetComponentsInChildren<UISprite>();
            var label = go.GetComponentsInChildren<UILabel>();
            go.GetComponent<BoxCollider>().enabled = !flag;
            foreach (var i in sprite)
            {
                i.color = flag ? Color.gray : Color.white;
            }

            foreach (var i in label)
            {
                i.color = flag ? Color.gray : Color.white;
            }
        }
    } 
}
