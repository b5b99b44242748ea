/*
 * Runs the hero level-up screen, where the player feeds HERO_LEVEL_UP items to one hero and sees
 * the hero's current stats beside a preview of the level and stats after the feed. A hero comes
 * from the SelectHero picker into SetData, and items come from the SelectItem picker. Picked items
 * are first held in m_DbItemDataList, and OnTopConfirm then copies them into the slot units in
 * m_ItemUnitList. ComputeAllMergeEXP totals the EXP and money in the filled slots, and
 * SetLevelAndExp draws the preview from that total. OnMergeOK checks the feed and asks for cost
 * confirmation, DoSendData posts the request, and ResetData takes the server's reply, plays the
 * success panel and reloads the hero. The single window lives in g_Instance, and it must be built
 * through CreateHeroLevelUpWnd so the slot units exist before anything indexes them.
 */
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class HeroLevelUpWnd : BaseWnd
{
    /// <summary>
    /// The single live window. CreateHeroLevelUpWnd fills it, and Open, Resume and OnBackBtn reach
    /// the window through it.
    /// </summary>
    public static HeroLevelUpWnd g_Instance;
    public GameObject m_BackBtn;
    public UILabel m_HeroName;
    public UISprite m_SelectHeroIcon;
    public UISprite m_SelectHeroRank;
    public UISprite m_SelectHeroBG;
    public UISprite m_Profession;
    /// <summary>
    /// Parallel to m_HeroBigRank. SetData indexes both with this array's length, so m_HeroBigRank
    /// must be at least as long.
    /// </summary>
    public UISprite[] m_Rank;
    public UISprite[] m_HeroBigRank;
    public UISprite[] m_ExceedIcons;
    public UILabel m_HeroLevel;
    public UILabel m_HeroHP;
    public UISprite m_HeroHEALSprite;
    public UILabel m_HeroATK;
    public UILabel m_HeroDEF;
    public UILabel m_HeroHEAL;
    public bool isSkipShowEXPAndLVEffect = false;
    public UILabel m_NowHeroLevel;
    public UISprite m_NowHeroEXPFill;
    public UILabel m_NowHeroHP;
    public UILabel m_NowHeroATK;
    public UILabel m_NowHeroDEF;
    public UILabel m_TargetHeroEXP;
    public UILabel m_NextHeroLevel;
    public UISprite m_NextHeroEXPFill = null;
    public UISprite m_NextHeroEXPFill2 = null;
    public UILabel m_NextHeroHP;
    public UILabel m_NextHeroATK;
    public UILabel m_NextHeroDEF;
    public GameObject m_MergeSuccess;
    public GameObject m_MergeSuccessBlack;
    public UISprite m_NowHeroPic;
    public UILabel m_NowLevelInfo;
    public UILabel m_NowHPInfo;
    public UILabel m_NowATKInfo;
    public UILabel m_NowDEFInfo;
    public UILabel m_NextLevelInfo;
    public UILabel m_NextHPInfo;
    public UILabel m_NextATKInfo;
    public UILabel m_NextDEFInfo;
    public GameObject[] m_ItemTrans;
    public GameObject[] m_NullItemFoods;
    public UILabel m_NeedCost;
    /// <summary>
    /// Money the current slot contents cost. ComputeAllMergeEXP sets it, and OnMergeOK checks it
    /// against the player's money.
    /// </summary>
    protected int m_nNeedCostMoney = 0;
    /// <summary>
    /// EXP the current slot contents add, with the town event bonus applied. ComputeAllMergeEXP
    /// sets it, and SetLevelAndExp and OnMergeOK read it.
    /// </summary>
    protected long m_lSumAddEXP = 0;
    public UILabel m_AddExp;
    [HideInInspector]
    public DB_HERO_DATA m_Hero;
    public GameObject m_MainEquipObj;
    public GameObject m_MergeEquipObj;
    [HideInInspector]
    [System.NonSerialized]
    public SelectHero m_SelectHero;
    [HideInInspector]
    [System.NonSerialized]
    public SelectItem m_SelectItem;
    public GameObject m_MergeOKBtn;
    public GameObject m_MergeCancelBtn;
    public UILabel m_NullMergeEquip;
    public GameObject m_EffectMask;
    /// <summary>
    /// Last server reply passed to ResetData. The success coroutines read the upgraded hero from
    /// it.
    /// </summary>
    private M2C_HeroLevelUpgrade m_M2Cdata;
    /// <summary>
    /// One ItemUnit per slot in m_ItemTrans, built or reused by CreateEquipUnits. Position i
    /// matches m_ItemTrans[i] and m_NullItemFoods[i].
    /// </summary>
    private List<ItemUnit> m_ItemUnitList = new List<ItemUnit>();
    /// <summary>
    /// Items staged in the item picker, held as fresh DB_ITEM_DATA copies so that editing them
    /// leaves the slot units untouched until OnTopConfirm copies them back.
    /// </summary>
    private List<DB_ITEM_DATA> m_DbItemDataList = new List<DB_ITEM_DATA>();
    private int m_SelectIndex = 0;
    /// <summary>
    /// Rank-6 frame effect made by SetData. It is destroyed before a new one is made, so at most
    /// one exists.
    /// </summary>
    private GameObject m_EffectObj;
    public GameObject m_HelpBnt = null;
    public GameObject m_TopObject;
    public GameObject m_OneClickUpgradeButton;
    public UILabel m_AmountLabel;
    public UILabel m_CostLabel;
    public GameObject m_CancelButton;
    public GameObject m_ConfirmButton;
    /// <summary>
    /// When true, a back press while the hero picker is hidden reopens the picker instead of
    /// leaving the window.
    /// </summary>
    public bool m_OpenSelect = true;

    private bool isMaxLevel = false;

    /// <summary>
    /// NowMoney
    /// </summary>
    public GameObject m_NowMoneyObj;
    public UILabel m_NowMoneyLabel;
    /// <summary>
    /// When true, the back button opens the item window instead of closing this one.
    /// </summary>
    public bool m_IsBackToItemWnd = false;

    protected override void Start()
    {
        // Hides the back button and wires every button to its handler. The last three use lambdas
        // because their handlers take no GameObject.
        m_BackBtn.SetActive(false);
        UIEventListener.Get(m_MergeCancelBtn).onClick = OnMergeCancel;
        UIEventListener.Get(m_MainEquipObj).onClick = OnClickMainHero;
        UIEventListener.Get(m_MergeEquipObj).onClick = OnClickMergeEquip;
        UIEventListener.Get(m_MergeSuccess).onClick = CloseMergeSuccess;
        UIEventListener.Get(m_HelpBnt).onClick = OnClickHelpBnt;
        UIEventListener.Get(m_MergeOKBtn).onClick = OnMergeOK;

        UIEventListener.Get(m_OneClickUpgradeButton).onClick = (x) => OnOneClickUpgrade();
        UIEventListener.Get(m_CancelButton).onClick = (x) => OnTopCancel();
        UIEventListener.Get(m_ConfirmButton).onClick = (x) => OnTopConfirm();
    }

    /// <summary>
    /// Empties the slots, zeroes the EXP and money totals, blanks the current and preview labels,
    /// drops the staged picker list, and then redraws both panels from m_Hero alone. This is the
    /// common reset used by the cancel button, one-click upgrade and ClearEquipData.
    /// </summary>
    private void OnMergeCancel(GameObject go)
    {
        m_MergeSuccess.SetActive(false);
        SetSuccessActive(false);

        // CreateEquipUnits reuses the existing units here, resetting and hiding each one and
        // showing its empty-slot placeholder.
        CreateEquipUnits();
        m_lSumAddEXP = 0;
        m_nNeedCostMoney = 0;
        m_NowHeroLevel.text = string.Empty;
        m_NowHeroEXPFill.fillAmount = 0;
        m_NowHeroHP.text = string.Empty;
        m_NowHeroATK.text = string.Empty;
        m_NowHeroDEF.text = string.Empty;
        m_TargetHeroEXP.text = string.Empty;
        m_NextHeroLevel.text = string.Empty;
        m_NextHeroEXPFill.fillAmount = 0;
        m_NextHeroEXPFill2.fillAmount = 0;
        m_NextHeroHP.text = string.Empty;
        m_NextHeroATK.text = string.Empty;
        m_NextHeroDEF.text = string.Empty;
        m_NeedCost.text = m_nNeedCostMoney.ToString();
        m_AddExp.text = "0";

        OnTopCancel();
        ShowNowEquipEXP();
        ShowNextEquipEXP();
    }

    /// <summary>
    /// Closes the item picker without committing anything. The back event is popped together with
    /// the destroy, keeping the back stack in step with the open pickers.
    /// </summary>
    public void OnSelectMergeBackBtn(GameObject obj)
    {
        m_TopObject.SetActive(false);
        if (m_SelectItem != null)
        {
            m_MainScreenControll.m_BackEvent.Pop();
            Destroy(m_SelectItem.gameObject);
        }
    }

    /// <summary>
    /// onClick 界面关闭
    /// </summary>
    /// <param name="obj"></param>
    public void OnBackBtn(GameObject obj)
    {
        if (m_SelectHero == null)
        {
            g_Instance.OnClickMainHero(null);
            g_Instance.m_MainScreenControll.m_BackEvent.Push(new MainScreenControll.BackEvent(g_Instance.OnBackBtn));
        }
        else if (m_OpenSelect && m_SelectHero != null && !m_SelectHero.gameObject.activeSelf)
        {
            g_Instance.OnClickMainHero();
            OnMergeCancel(null);
            g_Instance.m_MainScreenControll.m_BackEvent.Push(new MainScreenControll.BackEvent(g_Instance.OnBackBtn));
        }
        else if (m_IsBackToItemWnd)
        {
            MainScreenControll.g_Instance.OpenItemWnd();
        }
        else
        {
            Back();
            m_MainScreenControll.OpenMainScreen();
            if (SelectHeroWnd.g_Instance != null)
            {
                SelectHeroWnd.g_Instance.SetActive(true);
            }
            // Destroying the object ends the window. SelectHeroWnd, if present, is shown again
            // just before.
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Builds the window if none exists, handing the creation to HeroRefreshController.Set as a
    /// callback. If a window exists but is inactive, it is reactivated. Either way, the main screen
    /// is unlocked afterwards.
    /// </summary>
    public override void Open()
    {
        if (g_Instance == null)
        {
            HeroRefreshController.Set(() =>
            {
                CreateHeroLevelUpWnd();
            });
        }
        else if (g_Instance != null && !g_Instance.gameObject.activeInHierarchy)
        {
            g_Instance.SetActive(true);
        }
        MainScreenControll.SetLock(false);
    }

    /// <summary>
    /// Same steps as Open, used when the window is returned to rather than opened fresh.
    /// </summary>
    public override void Resume()
    {
        if (g_Instance == null)
        {
            HeroRefreshController.Set(() =>
            {
                CreateHeroLevelUpWnd();
            });
        }
        else if (g_Instance != null && !g_Instance.gameObject.activeInHierarchy)
        {
            g_Instance.SetActive(true);
        }
        MainScreenControll.SetLock(false);
    }

    #region======================三角移动=========================
    /// <summary>
    /// Handle of the running arrow animation. ResetData stops it before starting a new one, so only
    /// one runs at a time.
    /// </summary>
    Coroutine m_AnimationArrow;
    public UISprite[] m_SpriteArrow;

    /// <summary>
    /// Cycles the arrow sprites every 0.5 s until the coroutine is stopped, because the loop
    /// condition is always true. index runs 0, 1, 2, 3 and back to 0. At 0 only arrow 0 shows, at 1
    /// arrows 0 and 1 show, at 2 arrows 0 to 2 show, and at 3 every arrow is hidden.
    /// </summary>
    private IEnumerator AnimationArrow()
    {
        int index = 0;
        while (index >= 0 || index < 4)
        {
            for (int i = 0; i < m_SpriteArrow.Length; i++)
            {
                m_SpriteArrow[i].SetActive(i <= index && (index != 3));
            }

            if (index >= 3)
            {
                index = 0;
            }
            else
            {
                index++;
            }
            yield return new WaitForSeconds(0.5f);
        }
    }
    #endregion
    /// <summary>
    /// Entry point for the server's upgrade reply. It keeps the reply for the success coroutines,
    /// starts the result display, removes the hero picker, and restarts the arrow animation.
    /// </summary>
    public void ResetData(M2C_HeroLevelUpgrade data)
    {
        m_M2Cdata = data;
        StartCoroutine(ShowMergeEffect(data));
        if (m_SelectHero != null) { Destroy(m_SelectHero.gameObject); }

        if (m_AnimationArrow != null) { StopCoroutine(m_AnimationArrow); }
        m_AnimationArrow = StartCoroutine(AnimationArrow());
    }

    /// <summary>
    /// Plays the success panel only when the reply's level is above the displayed hero's level.
    /// Otherwise it goes straight to CloseMergeSuccess, which clears the slots and reloads the
    /// hero.
    /// </summary>
    private IEnumerator ShowMergeEffect(M2C_HeroLevelUpgrade data)
    {
        if (m_M2Cdata.HeroData.level > m_Hero.level)
        {
            StartCoroutine(ShowMainEquipEXPFillEffect(m_M2Cdata.HeroData));
        }
        else
        {
            CloseMergeSuccess(null);
        }
        yield break;
    }

    /// <summary>
    /// Full reset followed by a UI sound. CloseMergeSuccess uses it after an upgrade.
    /// </summary>
    private void ClearEquipData()
    {
        OnMergeCancel(null);
        GData.PlayAudioClip("006a");
    }

    /// <summary>
    /// Shows one hero: name, portrait, frame, profession, stats, rank and exceed icons, and both
    /// EXP panels. The success overlay is hidden first, even when the call then returns early on
    /// null data. Ending with ComputeAllMergeEXP redraws the preview against whatever the slots
    /// already hold.
    /// </summary>
    public void SetData(DB_HERO_DATA dbHeroData)
    {
        m_MergeSuccess.SetActive(false);
        SetSuccessActive(false);
        if (dbHeroData == null || dbHeroData.HeroData == null)
        {
            return;
        }
        m_NowMoneyLabel.text = GData.GetValueToString(GData.PlayerParams.m_lMoney);
        m_Hero = dbHeroData;
        
        m_HeroName.text = dbHeroData.HeroData.pName + m_Hero.GetExceedPlus();
        m_HeroName.color = GData.PlayerParams.GetExceedColor(m_Hero.nExceed);
        m_HeroName.effectColor = Color.black;

        // The portrait atlas path is built from the hero id, and the small sprite is used here,
        // while the success panel uses the large one.
        string pAtlas = "Data/MERC/face/" + m_Hero.heroID + "/face";
        m_SelectHeroIcon.atlas = GData.dataLoadManager.LoadAtlas(pAtlas);
        m_SelectHeroIcon.spriteName = "small-1";
        m_SelectHeroIcon.MakePixelPerfect();

        m_SelectHeroRank.spriteName = dbHeroData.GetRankBigFrameName();
        m_SelectHeroBG.spriteName = dbHeroData.GetRankBigBGName();
        if (m_EffectObj != null)
        {
            Destroy(m_EffectObj);
        }
        if (dbHeroData.rank == 6)
        {
            m_EffectObj = GData.CreateEffectObject("Data/par/Sys_effect/Frame/FrameBig_Rank6", m_SelectHeroRank.transform, 0f, new Vector3(0f, 0f, -10f));
        }
        m_Profession.spriteName = m_Hero.HeroData.GetProfessionIconName();
        // The heal icon and heal value show only for priests. Other professions get an empty heal
        // label.
        bool sage = dbHeroData.HeroData.eProfessionType == _HERODATA_.ProfessionType.Priest;
        m_HeroHEALSprite.SetActive(sage);
        m_HeroLevel.text = "LV." + dbHeroData.level;
        m_HeroHP.text = dbHeroData.nHP.ToString();
        m_HeroATK.text = dbHeroData.nAttack.ToString();
        m_HeroHEAL.text = sage ? dbHeroData.GetSageCureAbility().ToString() : string.Empty;
        m_HeroDEF.text = dbHeroData.nDefense.ToString();
        // Shows the first rank entries of both star rows. For example, rank 3 shows entries 0 to 2
        // and hides the rest.
        for (int i = 0; i < m_Rank.Length; i++)
        {
            if (i + 1 <= m_Hero.rank)
            {
                m_Rank[i].SetActive(true);
                m_HeroBigRank[i].SetActive(true);
            }
            else
            {
                m_Rank[i].SetActive(false);
                m_HeroBigRank[i].SetActive(false);
            }
        }
        ShowExceed(m_Hero.nExceed);
        ShowNowEquipEXP();
        ComputeAllMergeEXP();
    }

    /// <summary>
    /// Shows one icon per started group of three exceed steps, each tinted with the color of that
    /// group's first step. For nExceed 5, nCount is (5-1)/3 = 1, so icons 0 and 1 show, tinted with
    /// GetExceedColor(1) and GetExceedColor(4). For nExceed 0, C# integer division gives (-1)/3 =
    /// 0, so the nExceed != 0 test is what hides icon 0.
    /// </summary>
    public void ShowExceed(int nExceed)
    {
        int nCount = (nExceed - 1) / 3;
        for (int i = 0; i < m_ExceedIcons.Length; i++)
        {
            if (i <= nCount && nExceed != 0)
            {
                m_ExceedIcons[i].color = GData.PlayerParams.GetExceedColor(i * 3 + 1);
                m_ExceedIcons[i].SetActive(true);
            }
            else
            {
                m_ExceedIcons[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Draws the left panel from the hero alone. GetExp values are used as cumulative thresholds,
    /// and the bar is the hero's progress between the current level's threshold and the next one,
    /// both clamped to the level limit. For example, thresholds of 100 and 250 with exp 160 give a
    /// fill of 60/150 = 0.4 and a remaining-EXP label of 90.
    /// </summary>
    public void ShowNowEquipEXP()
    {
        if (m_Hero == null || m_Hero.HeroData == null)
        {
            return;
        }
        m_NowHeroLevel.text = m_Hero.level.ToString();
        m_NowHeroHP.text = m_Hero.nHP.ToString();
        m_NowHeroATK.text = m_Hero.nAttack.ToString();
        m_NowHeroDEF.text = m_Hero.nDefense.ToString();

        int nLVEXPLimit = (int)m_Hero.GetLevelLimit();
        long lTargetLevelLimitExp = _EXPDATA_.g_HeroExp.GetExp(m_Hero.level >= nLVEXPLimit ? nLVEXPLimit : m_Hero.level);
        long lCurrLevelLimitExp = _EXPDATA_.g_HeroExp.GetExp(m_Hero.level >= nLVEXPLimit ? nLVEXPLimit : m_Hero.level + 1);

        long lCurrentEXPBarLowerLimit = m_Hero.exp - lTargetLevelLimitExp;
        long lCurrentEXPBarUpperLimit = lCurrLevelLimitExp - lTargetLevelLimitExp;
        m_NowHeroEXPFill.fillAmount = (float)lCurrentEXPBarLowerLimit / (float)lCurrentEXPBarUpperLimit;
        // Remaining EXP is floored at 0, so a hero at or past the next threshold shows 0.
        int nTemp = lCurrLevelLimitExp - m_Hero.exp > 0 ? (int)(lCurrLevelLimitExp - m_Hero.exp) : 0;
        m_TargetHeroEXP.text = nTemp.ToString();
    }

    /// <summary>
    /// Redraws the preview panel. It does nothing until a hero is set.
    /// </summary>
    public void ShowNextEquipEXP()
    {
        if (m_Hero == null)
        {
            return;
        }
        SetLevelAndExp(_EXPDATA_.g_HeroExp);
    }

    /// <summary>
    /// Makes sure each slot has an ItemUnit. The first call creates the units and attaches the
    /// click handler to the slot object, with the unit's own collider turned off. Later calls reset
    /// and hide the existing units. m_NullItemFoods must have at least as many entries as
    /// m_ItemTrans.
    /// </summary>
    private void CreateEquipUnits()
    {
        for (int i = 0; i < m_ItemTrans.Length; i++)
        {
            m_NullItemFoods[i].SetActive(true);
            var itemUnit = m_ItemUnitList.ElementAtOrDefault(i);
            if (itemUnit != null)
            {
                itemUnit.ResetData();
                itemUnit.SetActive(false);
            }
            else
            {
                itemUnit = ItemUnit.Create(m_ItemTrans[i].transform);
                itemUnit.transform.localPosition = Vector3.zero;
                itemUnit.GetComponent<BoxCollider>().enabled = false;
                itemUnit.SetActive(false);
                m_ItemUnitList.Add(itemUnit);
                UIEventListener.Get(m_ItemTrans[i]).onClick = OnClickMergeEquip;
            }
        }
    }

    /// <summary>
    /// Opens the hero picker, creating it the first time with the sort order saved in PlayerPrefs
    /// under "HeroOrder", or showing it again if it already exists. m_LastWnd ties the picker back
    /// to this window.
    /// </summary>
    public void OnClickMainHero(GameObject obj = null)
    {
        if (m_SelectHero == null)
        {
            m_SelectHero = SelectHero.Create(SelectHero.CreateType.HeroUpgrade, transform, new Vector3(0, 0, -300), 1, (OrderObject.HeroOrderType)PlayerPrefs.GetInt("HeroOrder"), 0);
        }
        else
        {
            m_SelectHero.SetActive(true);
        }
        m_SelectHero.m_LastWnd = gameObject;
        
        m_SelectHero.OnClickItem += OnClickSelectMainHero;
    }

    /// <summary>
    /// Picker callback. A unit without hero data is ignored. Otherwise the hero is loaded and the
    /// picker hidden.
    /// </summary>
    public void OnClickSelectMainHero(SelectHero obj, HeroUnit Hero)
    {
        DB_HERO_DATA heroData = Hero.m_DBHeroData;
        if (heroData == null)
        {
            return;
        }
        SetData(heroData);
        obj.SetActive(false);
    }

    /// <summary>
    /// Draws the preview panel for m_Hero plus m_lSumAddEXP. Fill shows the hero's existing
    /// progress within its current level. Fill2 shows progress within the previewed level, and Fill
    /// is emptied once the preview crosses into a new level. For example, with thresholds 100, 250
    /// and 450, exp 160 and 200 added, the total is 360 and FindLevel gives 6. The upper bound is
    /// 450, lTargetEXP is 250, and Fill2 = 110/200 = 0.55.
    /// </summary>
    private void SetLevelAndExp(_EXPDATA_ expData)
    {
        byte lv;
        int nLVEXPLimit = (int)m_Hero.GetLevelLimit();
        long lCurrentEXPBarLowerLimit = 0;
        long lCurrentEXPBarUpperLimit = 0;
        long lTargetEXP = 0;

        long lTargetLevelLimitExp = _EXPDATA_.g_HeroExp.GetExp(m_Hero.level >= nLVEXPLimit ? nLVEXPLimit : m_Hero.level);
        // EXP already earned inside the current level. It is the left bar's numerator, used
        // whether or not items are added.
        long lCost = m_Hero.exp - lTargetLevelLimitExp;
        if (m_lSumAddEXP > 0)
        {
            lv = expData.FindLevel((long)m_Hero.exp + m_lSumAddEXP);
        }
        else
        {
            lCurrentEXPBarLowerLimit = lCost;
            lv = m_Hero.level;
        }

        // At or past the level limit, the preview is clamped to the limit. lTargetEXP stays 0
        // there, so the limit's threshold itself becomes the denominator base.
        if (lv >= nLVEXPLimit)
        {
            lv = (byte)nLVEXPLimit;
            lCurrentEXPBarUpperLimit = expData.GetExp(nLVEXPLimit);
        }
        else
        {
            lCurrentEXPBarUpperLimit = expData.GetExp(lv + 1);
            lTargetEXP = expData.GetExp(lv);
            long lResoultEXP = (long)m_lSumAddEXP + (long)m_Hero.exp;
            lCurrentEXPBarLowerLimit = lResoultEXP - lTargetEXP;
            // When the added total lands exactly on a level threshold, the preview steps back one
            // level.
            if ((lResoultEXP - lTargetEXP) == 0 && m_lSumAddEXP > 0)
            {
                lCurrentEXPBarUpperLimit = lTargetEXP;
                lv -= 1;
                lCurrentEXPBarLowerLimit = lTargetEXP;
            }
        }

        long lCurrentEXPBarUpperLimit1 = lCurrentEXPBarUpperLimit - lTargetLevelLimitExp;
        long lCurrentEXPBarUpperLimit2 = lCurrentEXPBarUpperLimit - lTargetEXP;

        if (m_lSumAddEXP > 0)
        {
            if (lv != m_Hero.level)
            {
                m_NextHeroEXPFill.fillAmount = 0;
            }
            else
            {
                m_NextHeroEXPFill.fillAmount = (float)lCost / (float)lCurrentEXPBarUpperLimit1;
            }
            m_NextHeroEXPFill2.fillAmount = (float)lCurrentEXPBarLowerLimit / (float)lCurrentEXPBarUpperLimit2;
        }
        else
        {
            m_NextHeroEXPFill.fillAmount = (float)lCost / (float)lCurrentEXPBarUpperLimit1;
            m_NextHeroEXPFill2.fillAmount = 0;
        }
        
        Color srcColor = m_NextHeroATK.color;
        
        // Level and added-EXP labels turn red when the preview reaches the level limit. Otherwise
        // the level takes the ATK label's color at full alpha.
        if (lv >= nLVEXPLimit)
        {
            isMaxLevel = true;
            m_NextHeroLevel.color = Color.red;
            m_AddExp.color = Color.red;
        }
        else
        {
            isMaxLevel = false;
            m_NextHeroLevel.color = new Color(srcColor.r, srcColor.g, srcColor.b, 1);
            m_AddExp.color = new Color(7 / 255f, 30 / 255f, 57 / 255f, 255 / 255f);
        }

        m_NextHeroLevel.text = lv.ToString();
        // The preview stats come from a throwaway DB_HERO_DATA that copies id, rank and lab
        // bonuses, with the previewed level. Its nHP, nAttack and nDefense give the after-feed
        // numbers without touching m_Hero.
        DB_HERO_DATA dbData = new DB_HERO_DATA();
        dbData.heroID = m_Hero.heroID;
        dbData.rank = m_Hero.rank;
        dbData.level = lv;
        dbData.lab_hp = m_Hero.lab_hp;
        dbData.lab_atk = m_Hero.lab_atk;
        dbData.lab_def = m_Hero.lab_def;
        m_NextHeroHP.text = dbData.nHP.ToString();
        m_NextHeroATK.text = dbData.nAttack.ToString();
        m_NextHeroDEF.text = dbData.nDefense.ToString();
    }

    /// <summary>
    /// Opens the item picker for a slot. Objects that are not slots give index -1 and are ignored.
    /// Any earlier picker is destroyed first. The candidates are the owned HERO_LEVEL_UP items with
    /// Num &gt; 0, limited to item id 111 while the tutorial window exists. The current slot
    /// contents are copied into the staging list so the picker starts from them.
    /// </summary>
    public void OnClickMergeEquip(GameObject obj)
    {
        m_SelectIndex = m_ItemTrans.ToList().IndexOf(obj);
        if (m_SelectIndex == -1)
        {
            return;
        }
        m_TopObject.SetActive(false);
        if (m_SelectItem != null)
        {
            m_MainScreenControll.m_BackEvent.Pop();
            Destroy(m_SelectItem.gameObject);
        }

        List<DB_ITEM_DATA> dbData = GData.PlayerParams.m_Items.Values.ToList().FindAll(data => data.Num > 0 && data.ItemData.cType == (byte)_ITEMDATA_.ITEMTYPE.HERO_LEVEL_UP);
        if (TutorialWnd.g_Instance != null)
        {
            dbData.Clear();
            dbData = GData.PlayerParams.m_Items.Values.ToList().FindAll(x => x.ItemID == 111);
        }
        m_DbItemDataList.Clear();
        foreach (var item in m_ItemUnitList)
        {
            if (item.m_DBItem != null)
            {
                DB_ITEM_DATA itemData = new DB_ITEM_DATA();
                itemData.lUniqueID = item.m_DBItem.lUniqueID;
                itemData.ItemID = item.m_DBItem.ItemID;
                itemData.Num = item.m_DBItem.Num;
                m_DbItemDataList.Add(itemData);
            }
        }

        m_SelectItem = SelectItem.Create(transform, new Vector3(0, 0, -300),0,dbData);
        m_SelectItem.OnClickItem += OnClickSelectItemS;
        m_SelectItem.HideOrderObject();
        m_SelectItem.SetAllUnitNumForHeroLevel(m_DbItemDataList);
        m_TopObject.SetActive(true);
        RefreshTopData();
    }

    /// <summary>
    /// Picker callback for one item. It works out how many of this item can still be useful and
    /// opens a count popup. th is the boosted EXP of every other staged item. If the hero would
    /// still be under the limit's threshold, the popup's count is ceil(gap / base EXP of one item);
    /// for example, a gap of 800 and items of 300 give 3. At or past the limit, an already staged
    /// item can only be edited up to its staged count. An unstaged one gets alert 5825.
    /// </summary>
    public void OnClickSelectItemS(SelectItem selectItem,ItemUnit itemUnit)
    {
        if (m_Hero == null)
        {
            return;
        }
        DB_ITEM_DATA itemData = itemUnit.m_DBItem;
        if (itemData == null)
        {
            return;
        }
        long th = 0;
        foreach (var item in m_DbItemDataList)
        {
            if (item != null)
            {
                if (item.ItemData.cType == (byte)_ITEMDATA_.ITEMTYPE.HERO_LEVEL_UP && item.ItemID != itemData.ItemID)
                {
                    th += (item.ItemData.uParam1[0] * item.Num);
                }
            }
        }
        float a = 1;
        DB_TOWN_DATA town = GData.PlayerParams.m_DBTownData;
        // The town event raises EXP by nValue percent. For example, nValue 20 gives a = 1.2, which
        // turns th = 500 into 600.
        if (town.CheckEventType(_TOWN_EVENT_DATA_.Type.HeroLeveUpExp))
        {
            _TOWN_EVENT_DATA_ data = _GAMEDATA_<uint, _TOWN_EVENT_DATA_>.GetData(town.unEventXID);
            a += (data.nValue / 100f);
        }
        th = (long)Math.Floor((th * a));
        long nowexp = m_Hero.exp + th;
        long max = _EXPDATA_.g_HeroExp.GetExp(m_Hero.GetLevelLimit());
        DB_ITEM_DATA newItemData = m_DbItemDataList.Find(data => data.lUniqueID == itemData.lUniqueID);
        // Popup confirm callback. It writes the chosen count into the staging list, matched by
        // ItemID: it adds an entry if none exists and the count is positive, updates it if
        // positive, and removes it at 0. The unit label shows the chosen count against the owned
        // count, and the totals are refreshed.
        PopupWnd.Function max_num = () =>
        {
            int value;
            if (PopupWnd.g_Instance != null && int.TryParse(PopupWnd.g_Instance.m_Value, out value))
            {
                itemUnit.SetNumberLabel(value + "/" + itemData.Num);
                DB_ITEM_DATA dbData = m_DbItemDataList.Find(data => data.ItemID == itemData.ItemID);
                if (dbData == null && value > 0)
                {
                    DB_ITEM_DATA dbItem = new DB_ITEM_DATA();
                  dbItem.lUniqueID = itemData.lUniqueID;
                  dbItem.ItemID = itemData.ItemID;
                    dbItem.Num = value;
                    m_DbItemDataList.Add(dbItem);
                }
                else if (value > 0)
                {
                    dbData.Num = value;
                }
                else
                {
                    m_DbItemDataList.Remove(dbData);
                }
                RefreshTopData();
            }
            return true;
        };
        PopupWnd.Function closeAction = () =>
        {
            RefreshTopData();
            return true;
        };
        if (nowexp < max)
        {
            int num = Mathf.CeilToInt((max - nowexp) / (float)itemData.ItemData.uParam1[0]);
                PopupWnd.Create(2918, PopupWnd.MainType.Confirm, PopupWnd.MinorType.ItemExchange, max_num, closeAction, null).SetItemExchangeData(itemData, 0, num, newItemData == null ? 0 : newItemData.Num);
        }
        else if (newItemData != null && newItemData.Num > 0)
        {
            PopupWnd.Create(2918, PopupWnd.MainType.Confirm, PopupWnd.MinorType.ItemExchange, max_num, closeAction, null).SetItemExchangeData(itemData, 0, newItemData.Num, newItemData.Num);
        }
        else
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(5825u);
        }
    }

    /// <summary>
    /// Totals the staged items for the top bar. The cost label sums uParam2[0] × Num, the same
    /// field ComputeNeedMoneyAndAddExp uses as money, so it shows the staged money cost.
    /// </summary>
    private void RefreshTopData()
    {
        int itemNum = 0;
        int itemEXP = 0;
        foreach (var item in m_DbItemDataList)
        {
            itemNum += item.Num;
            itemEXP += ((int)item.ItemData.uParam2[0] * item.Num);
        }
        m_AmountLabel.text = string.Format(_STRINGDATA_.GetString(2925), itemNum);
        m_CostLabel.text = itemEXP.ToString();
    }

    /// <summary>
    /// Drops every staged pick and resets the picker's own state, if a picker is open.
    /// </summary>
    private void OnTopCancel()
    {
        if (m_SelectItem != null)
        {
            m_SelectItem.SetOnTopCancel();
        }
        m_DbItemDataList.Clear();
        RefreshTopData();
    }

    /// <summary>
    /// Commits the staged list into the slots by position, resetting slots past the list's end, and
    /// then recomputes totals and the preview. The loop indexes m_ItemUnitList and m_NullItemFoods
    /// up to 4, so both need at least five entries. Staged entries past the fifth are not placed.
    /// The picker and top bar close even when there is no hero.
    /// </summary>
    private void OnTopConfirm()
    {
        if (m_Hero != null)
        {
            for (int i = 0; i < 5; i++)
            {
                if (i < m_DbItemDataList.Count && m_DbItemDataList[i] != null)
                {
                    DB_ITEM_DATA dbItem = new DB_ITEM_DATA();
                    dbItem.lUniqueID = m_DbItemDataList[i].lUniqueID;
                    dbItem.ItemID = m_DbItemDataList[i].ItemID;
                    dbItem.Num = m_DbItemDataList[i].Num;
                    m_ItemUnitList[i].SetData(dbItem);
                    m_ItemUnitList[i].SetActive(true);
                    m_NullItemFoods[i].SetActive(false);
                }
                else
                {
                    m_ItemUnitList[i].ResetData();
                    m_ItemUnitList[i].SetActive(false);
                    m_NullItemFoods[i].SetActive(true);
                }
            }
            ComputeAllMergeEXP();
        }
        m_TopObject.SetActive(false);
        if (m_SelectItem != null)
        {
            m_MainScreenControll.m_BackEvent.Pop();
            Destroy(m_SelectItem.gameObject);
        }
    }

    /// <summary>
    /// 一键强化
    /// </summary>
    private void OnOneClickUpgrade()
    {
        if (m_Hero == null)
        {
            return;
        }
        // Starts from an empty selection, so one-click results replace any earlier picks.
        OnMergeCancel(null);
        float a = 1;
        DB_TOWN_DATA town = GData.PlayerParams.m_DBTownData;
        if (town.CheckEventType(_TOWN_EVENT_DATA_.Type.HeroLeveUpExp))
        {
            _TOWN_EVENT_DATA_ data = _GAMEDATA_<uint, _TOWN_EVENT_DATA_>.GetData(town.unEventXID);
            a += (data.nValue / 100f);
        }

        long nowVal = 0;
        foreach (var itemData in GData.PlayerParams.m_Items.Values.Where(data => data.Num > 0 && data.ItemData.cType == (byte)_ITEMDATA_.ITEMTYPE.HERO_LEVEL_UP).OrderByDescending(data => data.ItemID))
        {
            for (int i = 1; i <= itemData.Num; i++)
            {
                long addExp = (long)Math.Floor(itemData.ItemData.uParam1[0] * a);
                long nowExp = m_Hero.exp + nowVal;
                long max = _EXPDATA_.g_HeroExp.GetExp(m_Hero.GetLevelLimit());
                if (nowExp < max)
                {
                    if (nowExp + addExp <= max)
                    {
                        DB_ITEM_DATA data = m_DbItemDataList.Find(itemdata => itemdata.ItemID == itemData.ItemID);
                        if (data == null)
                        {
                            data = new DB_ITEM_DATA();
                            data.lUniqueID = itemData.lUniqueID;
                            data.ItemID = itemData.ItemID;
                            m_DbItemDataList.Add(data);
                        }
                        // Num is set to the loop counter, so it counts how many units of this
                        // stack have been taken so far.
                        data.Num = i;
                        nowVal += addExp;
                    }
                    else
                    {
                        if (itemData.ItemData.cRank == 1 || itemData.ItemData.uParam1[0] * 0.9f <= (max - nowExp))
                        {
                            DB_ITEM_DATA data = m_DbItemDataList.Find(itemdata => itemdata.ItemID == itemData.ItemID);
                            if (data == null)
                            {
                                data = new DB_ITEM_DATA();
                                data.lUniqueID = itemData.lUniqueID;
                                data.ItemID = itemData.ItemID;
                                m_DbItemDataList.Add(data);
                            }
                            data.Num = i;
                            nowVal += addExp;
                        }
                        break;
                    }
                }
            }
        }

        RefreshTopData();
        // Pushes the staged result straight into the slots, the same way a manual confirm does.
        OnTopConfirm();
    }

    /// <summary>
    /// Totals EXP and money over the visible slot units, each weighted by Num. The town event bonus
    /// is then applied to EXP only, never to money, and the result is floored. For example, items
    /// of 300 EXP with counts 2 and 1 give 900, and a = 1.5 makes it 1350. The labels and the
    /// preview are updated from the new totals.
    /// </summary>
    private void ComputeAllMergeEXP()
    {
        m_lSumAddEXP = 0;
        m_nNeedCostMoney = 0;
        List<DB_ITEM_DATA> dbItemList = new List<DB_ITEM_DATA>();
        foreach (var item in m_ItemUnitList)
        {
            if (item.gameObject.activeSelf)
            {
                dbItemList.Add(item.m_DBItem);
            }
        }

        foreach (var item in dbItemList)
        {
            int nNeedMoney = 0;
            int nPlusExp = 0;

            ComputeNeedMoneyAndAddExp(item, out nNeedMoney, out nPlusExp);
            m_lSumAddEXP += (long)nPlusExp * (long)item.Num;
            m_nNeedCostMoney += nNeedMoney * item.Num;
        }
        float a = 1;
        DB_TOWN_DATA town = GData.PlayerParams.m_DBTownData;
        if (town.CheckEventType(_TOWN_EVENT_DATA_.Type.HeroLeveUpExp))
        {
            _TOWN_EVENT_DATA_ data = _GAMEDATA_<uint, _TOWN_EVENT_DATA_>.GetData(town.unEventXID);
            a += (data.nValue / 100f);
        }
        m_lSumAddEXP = (long)Math.Floor((m_lSumAddEXP * a));
        m_NeedCost.text = m_nNeedCostMoney.ToString();
        m_AddExp.text = m_lSumAddEXP.ToString();
        ShowNextEquipEXP();
    }

    /// <summary>
    /// Per-item EXP and money for a single unit. Null data and items of other types yield 0 for
    /// both. Convert.ToInt32 throws OverflowException if a value does not fit in int.
    /// </summary>
    private void ComputeNeedMoneyAndAddExp(DB_ITEM_DATA data, out int needMoney, out int addEXP)
    {
        needMoney = 0;
        addEXP = 0;
        if (data == null || data.ItemData == null)
        {
            return;
        }
        if (data.ItemData.cType != (byte)_ITEMDATA_.ITEMTYPE.HERO_LEVEL_UP)
        {
            return;
        }
        needMoney += Convert.ToInt32(data.ItemData.uParam2[0]);
        addEXP += Convert.ToInt32(data.ItemData.uParam1[0]);
    }

    /// <summary>
    /// Fills and shows the success panel. The before column is copied from the left-panel labels,
    /// which still show the pre-upgrade hero here, and the after column comes from the reply's
    /// hero. On a level gain, the level-up effect plays while m_EffectMask is shown for 1.1 s. Then
    /// the portrait is centered on the hero's face offset, the panel appears, and the level-up
    /// voice plays if one is defined.
    /// </summary>
    private IEnumerator ShowMainEquipEXPFillEffect(DB_HERO_DATA newHero)
    {
        if (m_M2Cdata.HeroData == null)
        {
            yield break;
        }
        _HERODATA_ heroData = m_M2Cdata.HeroData.HeroData;
        if (heroData == null)
        {
            yield break;
        }
        SetSuccessActive(true);
        m_NowLevelInfo.text = m_NowHeroLevel.text;
        m_NowHPInfo.text = m_NowHeroHP.text;
        m_NowATKInfo.text = m_NowHeroATK.text;
        m_NowDEFInfo.text = m_NowHeroDEF.text;
        m_NextLevelInfo.text = newHero.level.ToString();
        m_NextHPInfo.text = newHero.nHP.ToString();
        m_NextATKInfo.text = newHero.nAttack.ToString();
        m_NextDEFInfo.text = newHero.nDefense.ToString();
        m_NextLevelInfo.color = m_NextHeroLevel.color;
        if (m_M2Cdata.HeroData.level > m_Hero.level)
        {
            m_EffectMask.SetActive(true);
            GData.CreateEffectObject("Data/par/Sys_effect/windows_effect/tbs_lvup/tbs_lvup", this.gameObject.transform, 2.3f, new Vector3(0, 67, -1850));
            yield return new WaitForSeconds(1.1f);
            m_EffectMask.SetActive(false);
        }

        string pAtlas = "Data/MERC/face/" + m_M2Cdata.HeroData.heroID + "/face";
        m_NowHeroPic.atlas = GData.dataLoadManager.LoadAtlas(pAtlas);
        m_NowHeroPic.spriteName = "large-1";
        m_NowHeroPic.MakePixelPerfect();
        // x = nFacePos[0] - width/2 keeps the hero's face point at the configured offset, whatever
        // the sprite's width.
        m_NowHeroPic.transform.localPosition = new Vector3(heroData.nFacePos[0] - m_NowHeroPic.width / 2f, m_NowHeroPic.transform.localPosition.y,m_NowHeroPic.transform.localPosition.z);
        m_MergeSuccess.SetActive(true);
        _HEROVOICE_ heroVoiceData = _GAMEDATA_<uint, _HEROVOICE_>.GetData(m_M2Cdata.HeroData.heroID);
        if (heroVoiceData != null)
        {
            GData.PlayVoice(GData.dataLoadManager.LoadAudioClip(heroVoiceData.pLevelupVTalk), false);
        }
        yield break;
    }

    /// <summary>
    /// Closes the success panel, clears the slots, and reloads the hero from PlayerParams by unique
    /// id so the screen shows the upgraded values. A waiting tutorial window is shown again and
    /// told the server responded.
    /// </summary>
    private void CloseMergeSuccess(GameObject obj)
    {
        SetSuccessActive(false);
        m_MergeSuccess.SetActive(false);
        ClearEquipData();
        DB_HERO_DATA newHero = null;
        if (GData.PlayerParams.m_Heros.TryGetValue(m_Hero.lUniqueID, out newHero))//这里无论如何都会有武将的刷新
        {
            m_Hero = newHero;
            SetData(m_Hero);
        }
        else
        {
            Debug.LogWarning("Up Data  DBHero is null");
        }
        if (TutorialWnd.g_Instance != null)
        {
            TutorialWnd.g_Instance.SetActive(true);
            TutorialWnd.g_Instance.ServerResponse();
        }
    }

    /// <summary>
    /// Validates before asking for confirmation. It stops with an alert when money is short, when
    /// every slot is empty, or when the hero has already reached the level limit's threshold. The
    /// confirm popup shows the cost and appends string 2870 when the hero's exp plus the larger of
    /// the raw per-slot EXP and m_lSumAddEXP exceeds that threshold.
    /// </summary>
    public void OnMergeOK(GameObject obj)
    {
        if (GData.PlayerParams.m_lMoney < m_nNeedCostMoney)
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(451u);
            return;
        }

        if (!m_ItemUnitList.Any(data => data.m_DBItem != null))
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(2896u);
            return;
        }
        if (m_Hero.exp >= _EXPDATA_.g_HeroExp.GetExp(m_Hero.GetLevelLimit()))
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(2869u);
            return;
        }

        int exp = 0;
        foreach (var unit in m_ItemUnitList)
        {
            var itemData = unit.m_DBItem;
            if (itemData != null && itemData.ItemData != null && itemData.ItemData.cType == (byte)_ITEMDATA_.ITEMTYPE.HERO_LEVEL_UP)
            {
                // This sum counts one of each slot's item, ignoring Num and the event bonus.
                exp += (int)itemData.ItemData.uParam1[0];
            }
        }
        PopupWnd.Function func = () =>
        {
            DoSendData();
            return true;
        };
        PopupWnd.Create(498, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Cost, func, null, null)
            .SetCostData(511, m_nNeedCostMoney, 499, m_Hero.exp + Math.Max(exp, m_lSumAddEXP) > _EXPDATA_.g_HeroExp.GetExp(m_Hero.GetLevelLimit()) ? "\n"+ _STRINGDATA_.GetString(2870):string.Empty);
    }

    /// <summary>
    /// Sends the hero's unique id and the item data of every filled slot, in slot order.
    /// </summary>
    public void DoSendData()
    {
        C2M_HeroLevelUpgrade data = new C2M_HeroLevelUpgrade();
        data.lUniqueID = m_Hero.lUniqueID;
        data.dbItemDataFoods = m_ItemUnitList.Where(data2 => data2.m_DBItem != null).Select(data2 => data2.m_DBItem).ToArray();
        MainScreenControll.g_Instance.PostPacket(data);
    }

    /// <summary>
    /// 点击EXP升级界面"？"展示帮助
    /// </summary>
    private void OnClickHelpBnt(GameObject obj)
    {
        ExplanationWnd ew = ExplanationWnd.Create(gameObject.transform, ExplanationWnd.ExplanationType.HeroLevelUp);
        ew.transform.localPosition = new Vector3(0, 0, -500);
    }

    /// <summary>
    /// Returns the existing window, or loads the prefab and sets it up. The z position is reset to
    /// 0 and the back handler is pushed. Init runs before CreateEquipUnits, and the slot units are
    /// built up front so later code that indexes m_ItemUnitList finds them.
    /// </summary>
    public static HeroLevelUpWnd CreateHeroLevelUpWnd()
    {
        if (g_Instance != null)
        {
            return g_Instance;
        }
        g_Instance = GData.dataLoadManager.LoadUI<HeroLevelUpWnd>("THSGUIEx/HeroWnd/HeroLevelUpWnd", true);
        g_Instance.transform.localPosition = new Vector3(g_Instance.transform.localPosition.x, g_Instance.transform.localPosition.y, 0);
        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
        g_Instance.m_MainScreenControll.m_BackEvent.Push(new MainScreenControll.BackEvent(g_Instance.OnBackBtn));
        g_Instance.Init();
        g_Instance.CreateEquipUnits();
        return g_Instance;
    }

    /// <summary>
    /// While flag is true, the main screen buttons at m_DisAbleObj[6] and [7] are made unclickable
    /// and grayed, and passing false restores them to white. Buttons that are inactive are left
    /// alone. The black overlay behind the success panel follows the same flag.
    /// </summary>
    private void SetSuccessActive(bool flag)
    {
        MainScreenControll mainScreen = MainScreenControll.g_Instance;
        if (mainScreen.m_DisAbleObj[6].activeSelf)//将封将按钮屏蔽
        {
            GameObject obj = mainScreen.m_DisAbleObj[6];
            var sps = obj.GetComponentsInChildren<UISprite>();
            obj.GetComponent<BoxCollider>().enabled = !flag;
            foreach (var sp in sps)
            {
                sp.color = flag ? Color.gray : Color.white;
            }
        }
        if (mainScreen.m_DisAbleObj[7].activeSelf)//将财富按钮屏蔽
        {
            GameObject obj = mainScreen.m_DisAbleObj[7];
            var sps = obj.GetComponentsInChildren<UISprite>();
            var labels = obj.GetComponentsInChildren<UILabel>();
            obj.GetComponent<BoxCollider>().enabled = !flag;
            foreach (var sp in sps)
            {
                sp.color = flag ? Color.gray : Color.white;
            }
            foreach (var label in labels)
            {
                label.color = flag ? Color.gray : Color.white;
            }
        }
        m_MergeSuccessBlack.SetActive(flag);
    }
}
