/*
 * Runs a single hero menu window with buttons that lead to the hero detail, rank-up, exceed,
 * level-up and team-edit windows. CreateSelectHeroWnd loads the prefab once under the main screen
 * controller, and Start then wires the buttons, plays the dialog effect and may start the
 * tutorial. Open and Resume either recreate or reactivate the window, unlock the main screen and
 * refresh the exclamation marks from the player's heroes. Most button handlers wrap one navigation
 * sequence in an action passed to HeroRefreshController.Set. That sequence creates the next window
 * hidden, marks LOAD_NEXT_WND, makes the current window leave or advances directly, selects a hero
 * and hides this window. OnDestroy clears g_Instance, so the next create loads a fresh prefab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class SelectHeroWnd : BaseWnd
{
    /// <summary>
    /// Set by CreateSelectHeroWnd and cleared in OnDestroy. Open and Resume use it to decide
    /// between creating and reactivating.
    /// </summary>
    public static SelectHeroWnd g_Instance;

    public GameObject m_HeroWndBtn;
    public GameObject m_HeroRankUpBtn;
    public GameObject m_HeroExceedBtn;
    public GameObject m_HeroLevelBtn;
    public GameObject m_HeroEditTeamBtn;
    public GameObject m_Mark;
    public GameObject m_OtherObjs;
    public GameObject m_MarkTutorial;
    /// <summary>
    /// Indexed 0 to 3 by CheckNewHeroData, so at least four entries are required.
    /// </summary>
    public UISprite[] m_ExclamationMarkSprites;

    public UISprite m_TextSprites;
    /// <summary>
    /// Returns the existing instance when there is one. Otherwise it loads the prefab, parents it
    /// to the main screen controller, keeps x and y but sets z to -1100, and stores the controller
    /// that the button handlers use.
    /// </summary>
    public static SelectHeroWnd CreateSelectHeroWnd()
    {
        if (g_Instance != null)
        {
            return g_Instance;
        }

        g_Instance = GData.dataLoadManager.LoadUI<SelectHeroWnd>("THSGUIEx/HeroWnd/SelectHeroWnd", true);
        g_Instance.transform.parent = MainScreenControll.g_Instance.transform;
        g_Instance.transform.localPosition = new Vector3(g_Instance.transform.localPosition.x, g_Instance.transform.localPosition.y, -1100f);
        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
        return g_Instance;
    }

    protected override void Start()
    {
        base.Start();

        UIEventListener.Get(m_HeroWndBtn).onClick = onClickHeroWndBtn;
        UIEventListener.Get(m_HeroRankUpBtn).onClick = onClickHeroRankUpBtn;
        UIEventListener.Get(m_HeroExceedBtn).onClick = onClickHeroExceedBtn;
        UIEventListener.Get(m_HeroLevelBtn).onClick = onClickHeroLevelBtn;
        UIEventListener.Get(m_HeroEditTeamBtn).onClick = onClickHeroEditTeamBtn;

        // Clicking the mask closes and destroys the window.
        UIEventListener.Get(m_Mark).onClick = onClose;
        StartCoroutine(GData.ShowDialogEffect(m_OtherObjs));

        // Runs the tutorial only when no tutorial window exists yet and the HeroWnd tutor flag is
        // nonzero. The flag value itself is passed to RunTutorial.
        if (CheckTutorial())
        {
            TutorialWnd.RunTutorial(GData.PlayerParams.CheckTutorFlag(C2M_SendTutorFlag.TUTOR_FLAG.HeroWnd));
        }
        // Read after the RunTutorial call, so it reflects whatever tutorial window exists at this
        // point. A current tutorial id of 103 shows the mark, and 104 hides it.
        SetTutorialMark(TutorialWnd.g_Instance != null && TutorialWnd.g_Instance.TutorialXML.id <= 103);
    }

    protected override void OnDestroy()
    {
        g_Instance = null;
    }

    /// <summary>
    /// True shows the tutorial mark and greys the text sprite. False hides the mark and restores
    /// white.
    /// </summary>
    public void SetTutorialMark(bool flag)
    {
        m_MarkTutorial.SetActive(flag);
        m_TextSprites.color = flag ? Color.gray : Color.white;
    }
    public void onClose(GameObject obj)
    {
        // Destroying the object triggers OnDestroy, which clears g_Instance, so the next Open
        // builds a new window.
        Destroy(this.gameObject);
    }

    /// <summary>
    /// A missing instance is created, and an existing but inactive one has the main screen reopened
    /// and is reactivated. An instance that is already active gets neither step. Every path then
    /// unlocks the main screen and refreshes the marks.
    /// </summary>
    public override void Open()
    {
        if (g_Instance == null)
        {
            CreateSelectHeroWnd();
        }
        else if (g_Instance != null && !g_Instance.gameObject.activeInHierarchy)
        {
            MainScreenControll.g_Instance.OpenMainScreen();
            g_Instance.SetActive(true);
        }
        MainScreenControll.SetLock(false);
        if (g_Instance != null)
        {
            g_Instance.CheckNewHeroData();
        }
    }

    /// <summary>
    /// Performs the same steps as Open.
    /// </summary>
    public override void Resume()
    {
        if (g_Instance == null)
        {
            CreateSelectHeroWnd();
        }
        else if (g_Instance != null && !g_Instance.gameObject.activeInHierarchy)
        {
            MainScreenControll.g_Instance.OpenMainScreen();
            g_Instance.SetActive(true);
        }
        MainScreenControll.SetLock(false);
        if (g_Instance != null)
        {
            g_Instance.CheckNewHeroData();
        }
    }

    /// <summary>
    /// Makes one pass over the player's heroes. Each flag becomes true as soon as any hero
    /// satisfies its check and is not rechecked after that. The loop stops early only when all five
    /// flags are true, isEquip included.
    /// </summary>
    private void CheckNewHeroData()
    {
        bool isUpgrade = false;        
        bool isEquip = false;        
        bool isExceed = false;        
        bool isRankUp = false;
        bool isLevelUp = false;

        // Fetched once outside the loop. Each hero is then tested against every entry until one
        // both fits the hero and counts as new for that hero.
        List<DB_EQUIP_DATA> noSetEquipList = GData.PlayerParams.GetNoSetEquipS();
        foreach (DB_HERO_DATA dbHero in GData.PlayerParams.m_Heros.Values)
        {
            if (!isUpgrade)
            {
                isUpgrade = GData.PlayerParams.IsNewHero(dbHero);
            }
            if (!isEquip)
            {
                foreach (DB_EQUIP_DATA dbEquip in noSetEquipList)
                {
                    if (GData.PlayerParams.IsCanEquip(dbHero, dbEquip) && GData.PlayerParams.IsNewHeroEquip(dbHero, dbEquip))
                    {
                        isEquip = true;
                        break;
                    }
                }
            }
            if (!isRankUp)
            {
                isRankUp = GData.PlayerParams.IsHeroCanUpgrade(dbHero);
            }
            if (!isExceed)
            {
                isExceed = GData.PlayerParams.IsHeroCanExceed(dbHero);
            }
            if (!isLevelUp)
            {
                isLevelUp = GData.PlayerParams.IsHeroCanLevelUp(dbHero);
            }
            if (isUpgrade && isExceed && isRankUp && isEquip && isLevelUp)
            {
                break;
            }
        }
        // Marks 0 to 3 show new hero, rank-up, exceed and level-up.
        m_ExclamationMarkSprites[0].SetActive(isUpgrade);
        m_ExclamationMarkSprites[1].SetActive(isRankUp);
        m_ExclamationMarkSprites[2].SetActive(isExceed);
        m_ExclamationMarkSprites[3].SetActive(isLevelUp);
    }

    public void onClickHeroWndBtn(GameObject obj)
    {
        // The navigation is wrapped in an action and handed to HeroRefreshController.Set instead
        // of running here.
        Action action = new Action(
        () =>
        {
            m_MainScreenControll.m_NextWnd = HeroDetailWnd.CreateHeroDetailWnd(false, false);
            m_MainScreenControll.m_NextWnd.transform.parent = m_MainScreenControll.transform;
            m_MainScreenControll.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;
            m_MainScreenControll.m_NextWnd.SetActive(false);
            // With a current window, its Leave runs first. Without one, NextStep advances straight
            // to the loaded next window.
            if (m_MainScreenControll.m_NowWnd != null)
            {
                m_MainScreenControll.m_NowWnd.Leave();
            }
            else
            {
                m_MainScreenControll.NextStep();
            }
            if (HeroDetailWnd.g_Instance != null)
            {
                // Passes null to SelectMainHero when selecting a hero in the new detail window.
                HeroDetailWnd.g_Instance.SelectMainHero(null);
            }

            this.gameObject.SetActive(false);
        });
        HeroRefreshController.Set(action, true);
    }
    /// <summary>
    /// Runs the same navigation immediately without HeroRefreshController. It selects a hero using
    /// the order saved under "HeroOrder", which PlayerPrefs.GetInt reads as 0 when the key is
    /// unset.
    /// </summary>
    public void OnClickHeroEquipButton(GameObject obj)
    {
        m_MainScreenControll.m_NextWnd = HeroEquipWnd.CreateHeroEquipWnd();
        m_MainScreenControll.m_NextWnd.transform.parent = m_MainScreenControll.transform;
        m_MainScreenControll.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;
        m_MainScreenControll.m_NextWnd.SetActive(false);
        if (m_MainScreenControll.m_NowWnd != null)
        {
            m_MainScreenControll.m_NowWnd.Leave();
        }
        else
        {
            m_MainScreenControll.NextStep();
        }
        if (HeroEquipWnd.g_Instance != null)
        {
            HeroEquipWnd.g_Instance.SelectMainHero((OrderObject.HeroOrderType)PlayerPrefs.GetInt("HeroOrder"));
        }
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// Same sequence, targeting the rank-up window.
    /// </summary>
    public void onClickHeroRankUpBtn(GameObject obj)
    {
        Action action = new Action(
        () =>
        {
            m_MainScreenControll.m_NextWnd = HeroRankUpWnd.CreateHeroRankUpWnd();
            m_MainScreenControll.m_NextWnd.transform.parent = m_MainScreenControll.transform;
            m_MainScreenControll.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;
            m_MainScreenControll.m_NextWnd.SetActive(false);
            if (m_MainScreenControll.m_NowWnd != null)
            {
                m_MainScreenControll.m_NowWnd.Leave();
            }
            else
            {
                m_MainScreenControll.NextStep();
            }
            if(HeroRankUpWnd.g_Instance != null)
            {
                HeroRankUpWnd.g_Instance.SelectMainHero(null);
            }
            this.gameObject.SetActive(false);
        });
        HeroRefreshController.Set(action, true);
    }

    /// <summary>
    /// Same sequence, targeting the exceed window.
    /// </summary>
    public void onClickHeroExceedBtn(GameObject obj)
    {        
        Action action = new Action(
        () =>
        {
            m_MainScreenControll.m_NextWnd = HeroExceedWnd.CreateHeroExceedWnd();
            m_MainScreenControll.m_NextWnd.transform.parent = m_MainScreenControll.transform;
            m_MainScreenControll.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;
            m_MainScreenControll.m_NextWnd.SetActive(false);
            if (m_MainScreenControll.m_NowWnd != null)
            {
                m_MainScreenControll.m_NowWnd.Leave();
            }
            else
            {
                m_MainScreenControll.NextStep();
            }
            if (HeroExceedWnd.g_Instance != null)
            {
                HeroExceedWnd.g_Instance.SelectMainHero(null);
            }
            this.gameObject.SetActive(false);
        });        
        HeroRefreshController.Set(action, true);
    }

    /// <summary>
    /// Same sequence, targeting the level-up window. Its hero selection goes through
    /// OnClickMainHero(null).
    /// </summary>
    public void onClickHeroLevelBtn(GameObject obj)
    {
        Action action = new Action(
        () =>
        {
            m_MainScreenControll.m_NextWnd = HeroLevelUpWnd.CreateHeroLevelUpWnd();
            m_MainScreenControll.m_NextWnd.transform.parent = m_MainScreenControll.transform;
            m_MainScreenControll.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;
            m_MainScreenControll.m_NextWnd.SetActive(false);
            if (m_MainScreenControll.m_NowWnd != null)
            {
                m_MainScreenControll.m_NowWnd.Leave();
            }
            else
            {
                m_MainScreenControll.NextStep();
            }
            if (HeroLevelUpWnd.g_Instance != null)
            {
                HeroLevelUpWnd.g_Instance.OnClickMainHero(null);
            }
            this.gameObject.SetActive(false);
        });
        HeroRefreshController.Set(action, true);
    }

    /// <summary>
    /// Opens the team window in Edit mode, with no hero-selection step.
    /// </summary>
    public void onClickHeroEditTeamBtn(GameObject obj)
    {
        Action action = new Action(
        () =>
        {
            m_MainScreenControll.m_NextWnd = TeamWnd.Create(TeamWnd.OpenType.Edit);
            m_MainScreenControll.m_NextWnd.transform.parent = m_MainScreenControll.transform;
            m_MainScreenControll.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;
            m_MainScreenControll.m_NextWnd.SetActive(false);
            if (m_MainScreenControll.m_NowWnd != null)
            {
                m_MainScreenControll.m_NowWnd.Leave();
            }
            else
            {
                m_MainScreenControll.NextStep();
            }
            this.gameObject.SetActive(false);
        });
        HeroRefreshController.Set(action, true);
    }

    /// <summary>
    /// Same action as the edit-team handler, with TeamWnd opened in Edit mode.
    /// </summary>
    public void onClickHeroPrtyBtn(GameObject obj)
    {
        Action action = new Action(
        () =>
        {
            m_MainScreenControll.m_NextWnd = TeamWnd.Create(TeamWnd.OpenType.Edit);
            m_MainScreenControll.m_NextWnd.transform.parent = m_MainScreenControll.transform;
            m_MainScreenControll.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;
            m_MainScreenControll.m_NextWnd.SetActive(false);
            if (m_MainScreenControll.m_NowWnd != null)
            {
                m_MainScreenControll.m_NowWnd.Leave();
            }
            else
            {
                m_MainScreenControll.NextStep();
            }
            this.gameObject.SetActive(false);
        });
        HeroRefreshController.Set(action, true);
    }

    /// <summary>
    /// True only when no tutorial window exists and the HeroWnd tutor flag is nonzero.
    /// </summary>
    public bool CheckTutorial()
    {
        return TutorialWnd.g_Instance == null && GData.PlayerParams.CheckTutorFlag(C2M_SendTutorFlag.TUTOR_FLAG.HeroWnd) != 0;
    }
}
