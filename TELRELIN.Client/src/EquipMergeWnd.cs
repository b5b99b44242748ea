/*
 * Drives a window that levels up one chosen equipment piece by feeding it either other equipment
 * or level-up items, as selected by m_MergeType. The main piece comes from a SelectEquip picker
 * into SetData. Material slots in m_MergeItemList, sized by nMergeLimit, are filled from a second
 * SelectEquip or from a SelectItem. ComputeAllMergeEXP totals experience and money into
 * m_lSumAddEXP and m_nNeedCostMoney, and SetLevelAndExp turns that total into a previewed level
 * and stats. OnMergeOK checks money and overflow, then DoSendData posts a C2M_EquipMerge.
 * ResetData takes the reply, plays the success sequence and reloads the piece, while back handlers
 * are pushed onto the main screen's back-event stack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TELRELIN;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient;
using GameData = TELRELIN.GameData;

//装备强化界面  
public class EquipMergeWnd : BaseWnd
{
    /// <summary>
    /// Pairs an owned level-up item with the quantity chosen for one merge. m_CostItems keeps one
    /// of these per selected item type and is the source for refilling the slots and for summing
    /// counts and money in item mode.
    /// </summary>
    public class CostItem
    {
        public DB_ITEM_DATA itemData = null;
        public int costNum = 0;
    }

    /// <summary>
    /// Single live window that Open, Resume and CreateEquipMergeWnd reuse instead of loading
    /// another. Once its GameObject is destroyed, Unity's overloaded null comparison makes those
    /// checks treat it as absent, so a new one is loaded.
    /// </summary>
    public static EquipMergeWnd g_Instance = null;
    /// <summary>
    /// Selects which material mode is active. ComputeAllMergeEXP, CheckAboutExp, DoSendData,
    /// OnClickMergeItem and the pickers all branch on it, and DoSendData sends it as the packet's
    /// MergeType byte.
    /// </summary>
    protected C2M_EquipMerge.Type m_MergeType = C2M_EquipMerge.Type.Equip;

    public GameObject m_Main;
    public GameObject m_BackBtn;
    public UILabel m_EquipName;
    public UILabel m_EquipLevel;
    public UISprite m_SelectEquipIcon;
    public UISprite m_SelectEquipRank;
    public UISprite m_SelectEquipBG;
    public UISprite m_Profession;
    public UISprite[] m_Rank;
    public UISprite m_EquipATKSprite;
    public UILabel m_EquipATK;
    public UILabel m_EquipDEF;

    public GameObject m_SkipShowEXPAndLVEffectButton;
    public bool isSkipShowEXPAndLVEffect = false;


    // 强化信息显示
    public UILabel m_NowEquipLevel;
    public UILabel m_NowEquipEXP;
    public UISprite m_NowEquipEXPFill;
    public UILabel m_NowEquipTitleATK;
    public UILabel m_NowEquipATK;
    public UILabel m_NowEquipDEF;
    public UILabel m_TargetEquipEXP;

    public UILabel m_NextEquipLevel;
    public UISprite m_NextEquipEXPFill;
    public UISprite m_NextEquipEXPFill2;
    public UILabel m_NextEquipTitleATK;
    public UILabel m_NextEquipATK;
    public UILabel m_NextEquipDEF;
    public UILabel m_TargetEquipLevel;

    // 强化成功显示
    public GameObject m_MergeSuccess;
    public GameObject m_SuccessBG;

    public UILabel m_NowTitleATK;
    public UILabel m_NowLevelInfo;
    public UILabel m_NowATKInfo;
    public UILabel m_NowDEFInfo;

    public UILabel m_NextTitleATK;
    public UILabel m_NextLevelInfo;
    public UILabel m_NextATKInfo;
    public UILabel m_NextDEFInfo;

    public MergeItem m_MergeItem;
    public UIGrid m_MergeItemsGrid;
    public UISlider m_Slider;
    protected List<MergeItem> m_MergeItemList = new List<MergeItem>();
    public UILabel m_NeedCost;
    /// <summary>
    /// Money total rebuilt from the filled slots by ComputeAllMergeEXP on every change. OnMergeOK
    /// compares it with the player's money and shows it in the cost confirmation.
    /// </summary>
    protected int m_nNeedCostMoney;
    /// <summary>
    /// Exp total rebuilt by ComputeAllMergeEXP with the town event multiplier already applied.
    /// SetLevelAndExp reads it to decide whether a preview level is drawn at all (zero means only
    /// current progress).
    /// </summary>
    protected long m_lSumAddEXP;
    public UILabel m_AddExp;

    [HideInInspector]
    public DB_EQUIP_DATA m_Equip = null;
    public GameObject m_MainEquipObj;
    public GameObject m_MergeEquipObj;
    /// <summary>
    /// Created on first use by OnClickMergeEquip with capacity nEquipMergeLimit. ClearEquipData,
    /// OnBackBtn and the empty-selection path of OnClickSelectEquipS destroy it and null the field,
    /// so the next opening builds a fresh one.
    /// </summary>
    protected SelectEquip m_SelectDepleteEquip = null;          // 消耗的装备选择更目标不同
    protected SelectItem m_SelectDepleteItem = null;
    public GameObject m_MergeOKBtn;
    public GameObject m_MergeCancelBtn;
    public UISprite m_EquipElement;
    public GameObject m_LockBtn;
    public UISprite m_EquipLock;

    /// <summary>
    /// Slot counts. nEquipMergeLimit comes from game values. nItemMergeLimit is the number of item
    /// definitions of the equipment level-up type, giving one slot per such definition. nMergeLimit
    /// copies one of them when a mode button runs and decides how many slots CreateMergeItems
    /// builds.
    /// </summary>
    private int nEquipMergeLimit = 0;
    private int nItemMergeLimit = 0;
    private int nMergeLimit = 0;

    // autoselect
    public GameObject m_SelectEquipWndTrans = null;
    public GameObject m_SelectOKButton = null;
    public GameObject m_SelectClearButton = null;
    public GameObject m_AutoSelectButton = null;
    public UILabel m_SelectCostMoney = null;
    public UILabel m_SelectEquipNum = null;
    public UISprite[] m_AutoStars = new UISprite[5];
    public GameObject[] m_AutoSelectStars = new GameObject[5];
    public UILabel m_AmountLabel = null;

    /// <summary>
    /// Highest rank that auto-select will take. Start restores it from PlayerPrefs under
    /// MergeAutoSelectStar, defaulting to 2, and SetAutoSelectStar writes it back on every change.
    /// </summary>
    private int m_AutoSelectStar = 2;               // 默认为2星

    public GameObject m_EffectMask = null;
    /// <summary>
    /// Last merge reply from the server, set in ResetData. While set, OnBackBtn returns to
    /// main-piece selection instead of closing. CloseMergeSuccess reads its Money for the money
    /// label, and ShowMergeEffect reads its Eater.
    /// </summary>
    private M2C_EquipMerge m_M2Cdata = null;

    /// <summary>
    /// Picker for the main piece. OnClickMainEquip creates it once and afterwards only shows it
    /// again. OnBackBtn reads its visibility: hidden means a main piece is on screen, so back
    /// returns to the picker rather than closing.
    /// </summary>
    public SelectEquip m_SelectEquip
    {
        get;
        protected set;
    }

    protected int m_SelectIndex = 0;

    private GameObject m_EffectObj = null;
    public GameObject m_HelpBnt;



    // 装备合成时显示的道具
    public GameObject m_NowMoneyObj;
    public UILabel m_NowMoneyLabel;
    public GameObject m_EquipMergeBtn;
    public GameObject m_ItemMergeBtn;
    public UISprite[] m_MarkSpriteFrame;

    public GameObject m_AutoSelectObj;

    public GameObject m_AllMergeItemBtn;

    /// <summary>
    /// Item-mode selection, one entry per item type. It is filled by the quantity popup in
    /// OnClickSelectItemS or by OnClickAllMergeItem, and rebuilt from the slots in
    /// OnClickMergeSelectItem. OnSelectItemBackAction copies it into the slots in list order.
    /// </summary>
    private List<CostItem> m_CostItems = new List<CostItem>();
    public List<CostItem> CostItems { get { return m_CostItems; } }

    // 返回到装备界面
    public bool m_IsBackToItemWnd = false;                          // 是否返回道具界面

    /// <summary>
    /// Runs at the end of every OnBackBtn path. When m_OnlyBackAction is true, back does nothing
    /// but Back() and this callback, and that path invokes it directly, so it must be assigned
    /// before the flag is set.
    /// </summary>
    public Action m_BackAction;
    public bool m_OnlyBackAction = false;

    /// <summary>
    /// Caches both slot limits and must run before any mode button sets nMergeLimit. For example,
    /// four item definitions of the level-up type give four item slots, whatever the equipment
    /// limit is.
    /// </summary>
    protected override void Init()
    {
        nEquipMergeLimit = GameData._GAMEVAL_.GetEquipMergeLimit();
        nItemMergeLimit = GameData._GAMEDATA_<uint, _ITEMDATA_>.GetDataList().ToList().FindAll(x=> x.cType == (byte)_ITEMDATA_.ITEMTYPE.EQUIP_LEVEL_UP).Count;
    }

    /// <summary>
    /// Wires every button. The five star buttons map array index 0–4 to ranks 1–5. The saved star
    /// value is re-applied through SetAutoSelectStar so the lit sprites match it and it is written
    /// straight back to PlayerPrefs.
    /// </summary>
    protected override void Start()
    {
        m_BackBtn.SetActive(false);


        UIEventListener.Get(m_AutoSelectButton).onClick = delegate (GameObject x)
        {
            OnClickAutoSelect();
        };

        UIEventListener.Get(m_AutoSelectStars[0]).onClick = delegate (GameObject button)
        {
            SetAutoSelectStar(1);
        };
        UIEventListener.Get(m_AutoSelectStars[1]).onClick = delegate (GameObject button)
        {
            SetAutoSelectStar(2);
        };
        UIEventListener.Get(m_AutoSelectStars[2]).onClick = delegate (GameObject button)
        {
            SetAutoSelectStar(3);
        };
        UIEventListener.Get(m_AutoSelectStars[3]).onClick = delegate (GameObject button)
        {
            SetAutoSelectStar(4);
        };
        UIEventListener.Get(m_AutoSelectStars[4]).onClick = delegate (GameObject button)
        {
            SetAutoSelectStar(5);
        };

        m_AutoSelectStar = PlayerPrefs.GetInt("MergeAutoSelectStar", 2);                 // 默认为2星
        SetAutoSelectStar(m_AutoSelectStar);

        UIEventListener.Get(m_MergeCancelBtn).onClick = OnMergeCancel;
        UIEventListener.Get(m_SelectClearButton).onClick = ClickClear;
        UIEventListener.Get(m_MergeEquipObj).onClick = OnClickMergeEquip;
        UIEventListener.Get(m_MergeSuccess).onClick = CloseMergeSuccess;
        UIEventListener.Get(m_EquipMergeBtn).onClick = OnClickMergeTypeBtn;
        UIEventListener.Get(m_ItemMergeBtn).onClick = OnClickMergeTypeBtn;
        UIEventListener.Get(m_AllMergeItemBtn).onClick = OnClickAllMergeItem;
        UIEventListener.Get(m_MergeOKBtn).onClick = OnMergeOK;
        UIEventListener.Get(m_LockBtn).onClick = OnClickLockBtn;
        UIEventListener.Get(m_HelpBnt).onClick = OnClickHelpBnt;

        UIEventListener.Get(m_SkipShowEXPAndLVEffectButton).onClick=delegate (GameObject x) 
        {
            isSkipShowEXPAndLVEffect = true;
        };
    }



    // 取消合成
    private void OnMergeCancel(GameObject go)
    {
        // Resets the window to no material. It rebuilds empty slots, zeroes both totals, blanks
        // every preview label, then redraws both bars from the bare m_Equip. Because m_lSumAddEXP
        // is now zero, SetLevelAndExp shows only the current progress. The mode buttons and
        // ClickClear also reset through here.
        m_MergeSuccess.SetActive(false);
        SetSuccessActive(false);
        // CreateMergeItems destroys and re-instantiates all slot objects, so any MergeItem
        // reference held from before this call points at a destroyed slot.
        CreateMergeItems();
        m_lSumAddEXP = 0;
        m_nNeedCostMoney = 0;
        m_NowEquipLevel.text = string.Empty;
        m_NowEquipEXP.text = string.Empty;
        m_NowEquipEXPFill.fillAmount = 0f;
        m_NowEquipATK.text = string.Empty;
        m_NowEquipDEF.text = string.Empty;
        m_TargetEquipEXP.text = string.Empty;
        m_NextEquipLevel.text = string.Empty;
        m_NextEquipEXPFill.fillAmount = 0f;
        m_NextEquipEXPFill2.fillAmount = 0f;
        m_NextEquipATK.text = string.Empty;
        m_NextEquipDEF.text = string.Empty;
        m_TargetEquipLevel.text = string.Empty;
        m_NeedCost.text = m_nNeedCostMoney.ToString();
        m_AddExp.text = "0";
        m_SelectEquipNum.text = string.Format(GameData._STRINGDATA_.GetString(2925), 0);
        m_SelectCostMoney.text = "0";
        m_AmountLabel.text = string.Format(GameData._STRINGDATA_.GetString(2569), 0);
        ShowNowEquipEXP();
        ShowNextEquipEXP();
    }

    // 选装备时返回
    public void OnSelectMergeBackBtn(GameObject obj)
    {
        if (m_SelectDepleteEquip != null && m_SelectDepleteEquip.gameObject.activeSelf)
        {
            // A slot counts as filled when its m_NullItem placeholder is inactive. The whole
            // window uses this test to count, sum and send slots.
            int nCount = m_MergeItemList.FindAll(x => !x.m_NullItem.activeSelf).Count;
            m_SelectEquipNum.text = string.Format(GameData._STRINGDATA_.GetString(2925), nCount);
            m_AmountLabel.text = string.Format(GameData._STRINGDATA_.GetString(2569), nCount);
            m_SelectDepleteEquip.m_SelectDBEquip = null;
            m_SelectDepleteEquip.SetActive(false);
            m_SelectEquipWndTrans.SetActive(false);
        }
    }

    // 后退
    public void OnBackBtn(GameObject obj)
    {
        // Back has three outcomes. With m_OnlyBackAction only Back() and the callback run. After a
        // merge reply, or while the main picker is hidden so a piece is on screen, the window
        // resets and reopens the main picker. Otherwise the window is destroyed, opening the item
        // window first when m_IsBackToItemWnd is set.
        if (m_OnlyBackAction)
        {
            Back();
            m_BackAction();
            return;
        }

        // 如果还没有选择主装备，则回主界面
        if ((m_SelectEquip != null && !m_SelectEquip.gameObject.activeSelf) || m_M2Cdata != null)
        {
            // The reset runs before the material picker is destroyed so that OnMergeCancel still
            // rebuilds the slots while the picker exists. OnClickMainEquip then reactivates the
            // main picker and pushes OnBackBtn again.
            OnMergeCancel(null);
            if (m_SelectDepleteEquip != null)
            {
                Destroy(m_SelectDepleteEquip.gameObject);
                m_SelectDepleteEquip = null;
            }
            OnClickMainEquip(null);

            // Cleared so that, with the main picker now showing again, the next back press fails
            // both tests above and takes the closing branch.
            m_M2Cdata = null;
        }
        else
        {
            if (m_IsBackToItemWnd)
            {
                MainScreenControll.g_Instance.OpenItemWnd();
                GameObject.Destroy(this.gameObject);
            }
            else
            {
                Back();
                GameObject.Destroy(this.gameObject);
            }
        }

        // Reached by both the reset branch and the closing branch, so the callback fires even when
        // the window has just been destroyed.
        if (m_BackAction != null)
        m_BackAction();
    }

    /// <summary>
    /// Loads the window when no live instance exists and otherwise reactivates the existing one,
    /// then unlocks the main screen. Resume below follows the same steps.
    /// </summary>
    public override void Open()
    {
        if (g_Instance == null)
        {
            CreateEquipMergeWnd();
        }
        else if (g_Instance != null && !g_Instance.gameObject.activeInHierarchy)
        {
            g_Instance.gameObject.SetActive(true);
        }
        MainScreenControll.SetLock(false);
    }

    public override void Resume()
    {
        if (g_Instance == null)
        {
            CreateEquipMergeWnd();
        }
        else if (g_Instance != null && !g_Instance.gameObject.activeInHierarchy)
        {
            g_Instance.gameObject.SetActive(true);
        }
        MainScreenControll.SetLock(false);
    }

    // 重置界面数据
    public void ResetData(M2C_EquipMerge data)
    {
        // Handles a merge reply. It stores the reply, clears the selections, destroys all three
        // pickers, shows the main panel, then starts the success sequence and restarts the arrow
        // animation. A null reply leaves the window untouched.
        if (data == null)
            return;

        m_M2Cdata = data;
        // ClickClear runs before the pickers are destroyed because it clears their selection lists
        // and refreshes their units.
        ClickClear(null);

        m_SelectEquipWndTrans.SetActive(false);

        if (m_SelectDepleteItem != null)
        {
            Destroy(m_SelectDepleteItem.gameObject);
        }

        if (m_SelectDepleteEquip != null)
        {
            Destroy(m_SelectDepleteEquip.gameObject);
        }

        if (m_SelectEquip != null)
        {
            Destroy(m_SelectEquip.gameObject);
        }

        m_Main.SetActive(true);
        StartCoroutine(ShowMergeEffect(data));

        // 添加闪光箭头
        if(m_AnimationArrow != null)
            StopCoroutine(m_AnimationArrow);
        // Any running arrow loop is stopped first so only one coroutine toggles m_SpriteArrow at a
        // time.
        m_AnimationArrow = StartCoroutine(AnimationArrow());
    }

    private IEnumerator ShowMergeEffect(M2C_EquipMerge data)
    {
        // The success sequence plays only when the returned piece's level is above the level still
        // held in m_Equip from before the merge. For example, 10 before and 12 returned plays it.
        // An equal level goes straight to CloseMergeSuccess, which reloads the piece.
        if(m_M2Cdata.Eater.cLevel > m_Equip.cLevel)
        {
            StartCoroutine(ShowMainEquipEXPFillEffect(m_M2Cdata.Eater));
        }
        else
        {
            CloseMergeSuccess(null);
        }
        yield break;
    }

    /// <summary>
    /// Resets previews, then destroys both material pickers and nulls their fields so the next
    /// opening recreates them. The sound clip marks the close of a merge result.
    /// </summary>
    private void ClearEquipData()
    {
        OnMergeCancel(null);

        if (m_SelectDepleteEquip != null)
        {
            Destroy(m_SelectDepleteEquip.gameObject);
            m_SelectDepleteEquip = null;
        }

        if (m_SelectDepleteItem != null)
        {
            Destroy(m_SelectDepleteItem.gameObject);
            m_SelectDepleteItem = null;
        }
        GData.PlayAudioClip("006a", null);
    }

    // 初始化装备信息
    public void SetData(DB_EQUIP_DATA dbEquipData)
    {

        // Loads a main piece into the window. If its definition is missing it returns after only
        // showing the main panel. Otherwise it fills the name, icons, frame effect, stats, lock
        // sprite and rank stars, clears selections and redraws both bars. It ends by re-entering
        // the current mode, which rebuilds the slots.
        m_MergeSuccess.SetActive(false);
        SetSuccessActive(false);
        m_Main.SetActive(true);
        _EQUIPDATA_ data = GameData._GAMEDATA_<uint, _EQUIPDATA_>.GetData(dbEquipData.uEquipID);
        if (data == null)
            return;

        m_NowMoneyLabel.text = GData.GetValueToString(GData.PlayerParams.m_lMoney);

        m_Equip = dbEquipData;
        m_EquipName.text = data.pName;
        m_EquipLevel.text = "LV." + dbEquipData.cLevel;
        m_SelectEquipIcon.atlas = GData.dataLoadManager.LoadAtlas(data.pFaceAtlas, false);
        m_SelectEquipIcon.spriteName = data.GetEquipSpriteName(m_Equip.cRank);
        m_SelectEquipRank.spriteName = m_Equip.GetRankBigFrameName();
        m_SelectEquipBG.spriteName = m_Equip.GetEelmentBigBGName();
        m_EquipElement.spriteName = dbEquipData.GetEelmentResName();
        m_Profession.spriteName = data.GetEquipIconName();

        if (m_EffectObj != null)
        {
            Destroy(m_EffectObj);
        }

        // A rank-5 piece with the exceed flag gets the Rank6 frame effect, and any other exceeded
        // piece gets the Exceed frame. The previous effect is destroyed first, so switching pieces
        // never stacks two effects.
        if (m_Equip.cRank == 5 && m_Equip.bExceedFlag)
        {
            m_EffectObj = GData.CreateEffectObject("Data/par/Sys_effect/Frame/FrameBig_Rank6", m_SelectEquipRank.transform, 0, new Vector3(0, 0, -10));
        }
        else if (m_Equip.bExceedFlag)
        {
            m_EffectObj = GData.CreateEffectObject("Data/par/Sys_effect/Frame/FrameBig_Exceed", m_SelectEquipRank.transform, 0, new Vector3(0, 0, -10));
        }

        // Pieces using the Book growth formula show a healing value from GetMagicBookCureAbility
        // in place of attack. All four attack titles switch their text to match, and the same test
        // recurs in every stat preview.
        bool heal = (dbEquipData.EquipData.cGrowUpFormula == (byte)_EQUIPDATA_.GrowUpFormula.Book);
        m_EquipATKSprite.spriteName = heal ? "HEAL" : "ATK";
        m_EquipATKSprite.MakePixelPerfect();
        m_NowTitleATK.text = heal ? GameData._STRINGDATA_.GetString(480) : GameData._STRINGDATA_.GetString(1028);
        m_NextTitleATK.text = heal ? GameData._STRINGDATA_.GetString(480) : GameData._STRINGDATA_.GetString(1028);
        m_NowEquipTitleATK.text = heal ? GameData._STRINGDATA_.GetString(480) : GameData._STRINGDATA_.GetString(1028);
        m_NextEquipTitleATK.text = heal ? GameData._STRINGDATA_.GetString(480) : GameData._STRINGDATA_.GetString(1028);
        m_EquipATK.text = heal ? dbEquipData.GetMagicBookCureAbility().ToString() : dbEquipData.nAttack.ToString();
        m_EquipDEF.text = dbEquipData.nDefense.ToString();

        // The top bit of flag is read as the lock state. OnClickMergeEquip uses the same bit to
        // keep locked pieces out of the material candidates.
        if ((m_Equip.flag & 0x80000000u) != 0)
        {
            m_EquipLock.spriteName = "Lock_On";
        }
        else
        {
            m_EquipLock.spriteName = "Lock_Off";
        }

        // Star i is shown when i + 1 is at most cRank, so rank 3 shows stars 0 to 2. When there
        // are exactly five sprites, the fifth is switched off after every pass, so it never stays
        // visible.
        for (int nRank = 0; nRank < m_Rank.Length; nRank++)
        {
            if ((nRank + 1) <= m_Equip.cRank)
            {
                m_Rank[nRank].SetActive(true);
            }
            else
            {
                m_Rank[nRank].SetActive(false);
            }
            if (m_Rank.Length == 5)
            {
                m_Rank[4].SetActive(false);
            }
        }

        ClickClear(null);

        m_SelectEquipWndTrans.SetActive(false);

        ShowNowEquipEXP();
        ShowNextEquipEXP();
        ComputeAllMergeEXP();

        // Re-entering a mode resets the slots through OnMergeCancel. With m_IsBackToItemWnd, item
        // mode is chosen even if the saved mode was Equip, and the second test then fails because
        // the mode has just become Item.
        if (m_MergeType == C2M_EquipMerge.Type.Item || m_IsBackToItemWnd)
        {
            OnClickItemMergeBtn();
        }
        if(m_MergeType == C2M_EquipMerge.Type.Equip)
        {
            OnClickEquipMergeBtn();
        }
    }

    // 展示已有的EXP
    public void ShowNowEquipEXP()
    {
        // Shows the current level, stats and progress within the current level. Exclusive-hero
        // pieces use g_ExclusiveEquipExp and others g_GeneralEquipExp; the two branches are
        // otherwise identical. Levels are clamped to GetMaxEquipLevel before the table lookups.
        if (m_Equip == null)
            return;

        _EQUIPDATA_ equipData = GameData._GAMEDATA_<uint, _EQUIPDATA_>.GetData(m_Equip.uEquipID);
        if (equipData == null)
            return;

        m_NowEquipLevel.text = m_Equip.cLevel.ToString();
        bool heal = (m_Equip.EquipData.cGrowUpFormula == (byte)_EQUIPDATA_.GrowUpFormula.Book);
        m_NowEquipATK.text = heal ? m_Equip.GetMagicBookCureAbility().ToString() : m_Equip.nAttack.ToString();
        m_NowEquipDEF.text = m_Equip.nDefense.ToString();


        if (equipData.uExclusiveHero != 0)
        {
            byte maxLevel = (byte)m_Equip.GetMaxEquipLevel();
            // Fill is (lExp − threshold of the current level) ÷ (threshold of the next level −
            // threshold of the current level). Example: level 4, lExp 350, GetExp(4) = 300,
            // GetExp(5) = 400 gives a fill of 0.5 and a target label of 50.
            byte nextLevel = (byte)(m_Equip.cLevel >= maxLevel ? maxLevel : (m_Equip.cLevel + 1));
            long curLevelExp = _EXPDATA_.g_ExclusiveEquipExp.GetExp(m_Equip.cLevel >= maxLevel ? maxLevel : m_Equip.cLevel);
            long nextLevelExp = _EXPDATA_.g_ExclusiveEquipExp.GetExp(nextLevel);
            long newCurrentExp = m_Equip.lExp - curLevelExp;
            long newNeedExp = nextLevelExp - curLevelExp;
            m_NowEquipEXPFill.fillAmount = (float)newCurrentExp / (float)newNeedExp;
            m_TargetEquipEXP.text = ((int)nextLevelExp - (int)m_Equip.lExp).ToString();
        }
        else
        {
            byte maxLevel = (byte)m_Equip.GetMaxEquipLevel();
            byte nextLevel = (byte)(m_Equip.cLevel >= maxLevel ? maxLevel : (m_Equip.cLevel + 1));
            long curLevelExp = _EXPDATA_.g_GeneralEquipExp.GetExp(m_Equip.cLevel >= maxLevel ? maxLevel : m_Equip.cLevel);
            long nextLevelExp = _EXPDATA_.g_GeneralEquipExp.GetExp(nextLevel);
            long newCurrentExp = m_Equip.lExp - curLevelExp;
            long newNeedExp = nextLevelExp - curLevelExp;
            m_NowEquipEXPFill.fillAmount = (float)newCurrentExp / (float)newNeedExp;
            m_TargetEquipEXP.text = ((int)nextLevelExp - (int)m_Equip.lExp).ToString();
        }
    }

    /// <summary>
    /// Picks the exp table the same way ShowNowEquipEXP does and hands it to SetLevelAndExp, which
    /// draws the preview bars, the next level and the next stats.
    /// </summary>
    public void ShowNextEquipEXP()
    {
        if (m_Equip == null)
            return;

        _EQUIPDATA_ equipData = GameData._GAMEDATA_<uint, _EQUIPDATA_>.GetData(m_Equip.uEquipID);
        if (equipData == null)
            return;

        if (equipData.uExclusiveHero != 0)
        {
            SetLevelAndExp(_EXPDATA_.g_ExclusiveEquipExp);
        }
        else
        {
            SetLevelAndExp(_EXPDATA_.g_GeneralEquipExp);
        }
    }

    /// <summary>
    /// Rebuilds exactly nMergeLimit empty slots from the m_MergeItem template, each routed to
    /// OnClickMergeItem, and replaces the list object. nMergeLimit is still zero when
    /// CreateEquipMergeWnd first calls this, so the slots appear once SetData picks a mode.
    /// </summary>
    private void CreateMergeItems()
    {
        m_MergeItemsGrid.DestroyChildrenObjects();
        m_MergeItemList = new List<MergeItem>();

        for (int nIndex = 0; nIndex < nMergeLimit; nIndex++)
        {
            MergeItem item = (MergeItem)GameObject.Instantiate(m_MergeItem);
            GameMainObject.InitTransform(m_MergeItemsGrid.transform, item.transform);
            item.SetData();
            item.SetActive(true);
            UIEventListener.Get(item.gameObject).onClick = OnClickMergeItem;
            m_MergeItemList.Add(item);
        }

        m_MergeItemsGrid.Reposition();
        m_Slider.value = 0;
    }

    // 左右按钮
    public void OnClickMergeTypeBtn(GameObject obj)
    {
        // A click on the already active mode does nothing. If any slot is filled, switching would
        // discard it through OnMergeCancel, so a confirm popup gates the switch. With no filled
        // slots it switches immediately.
        if (obj == m_EquipMergeBtn && m_MergeType == C2M_EquipMerge.Type.Equip)
            return;

        if (obj == m_ItemMergeBtn && m_MergeType == C2M_EquipMerge.Type.Item)
            return;

        List<MergeItem> mergeItem = m_MergeItemList.FindAll(x => !x.m_NullItem.activeSelf);
        if (mergeItem.Count == 0)
        {
            ChooseMergeBtn(obj);
        }
        else
        {
            PopupWnd.Function success = delegate
            {
                ChooseMergeBtn(obj);
                return true;
            };

            PopupWnd.Create(2887, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message, success, null, null).SetMessageData(2924);
        }
    }

    private void ChooseMergeBtn(GameObject obj)
    {
        if (obj == m_EquipMergeBtn)
        {
            OnClickEquipMergeBtn();
        }
        if (obj == m_ItemMergeBtn)
        {
            OnClickItemMergeBtn();
        }
    }

    /// <summary>
    /// 点击强化装备按钮
    /// </summary>
    public void OnClickEquipMergeBtn()
    {
        // Highlights frame 0 and sets nMergeLimit before calling OnMergeCancel, because that reset
        // rebuilds the slots using the new limit. Setting the limit after the reset would leave
        // the old slot count.
        foreach (UISprite sprite in m_MarkSpriteFrame)
        {
            sprite.SetActive(false);
        }

        m_MarkSpriteFrame[0].SetActive(true);
        nMergeLimit = nEquipMergeLimit;
        m_MergeType = C2M_EquipMerge.Type.Equip;
        m_AmountLabel.text = string.Format(GameData._STRINGDATA_.GetString(2569), 0);
        OnMergeCancel(null);
    }

    /// <summary>
    /// 点击强化道具按钮
    /// </summary>
    public void OnClickItemMergeBtn() 
    {
        // Same steps as the equipment button, using frame 1 and nItemMergeLimit. It also empties
        // m_CostItems, since item choices live there and not in the slots.
        foreach (UISprite sprite in m_MarkSpriteFrame)
        {
            sprite.SetActive(false);
        }

        m_MarkSpriteFrame[1].SetActive(true);
        nMergeLimit = nItemMergeLimit;
        m_MergeType = C2M_EquipMerge.Type.Item;
        m_AmountLabel.text = string.Format(GameData._STRINGDATA_.GetString(2569), 0); ;
        OnMergeCancel(null);
        m_CostItems.Clear();
    }

    // 点击装备
    public void OnClickMergeItem(GameObject obj)
    {
        // Slots not in m_MergeItemList are ignored. Requires m_Equip to be set, since the
        // max-level check reads it.
        MergeItem item = obj.GetComponent<MergeItem>();
        if (item == null)
        {
            return;
        }

        m_SelectIndex = m_MergeItemList.IndexOf(item);
        if (m_SelectIndex == -1)
        {
            return;
        }
        // No picker opens once the main piece's lExp reaches the table value at its max level.
        // Otherwise the picker matching m_MergeType opens.
        byte maxLevel = (byte)(m_Equip.GetMaxEquipLevel());
        // 当前装备已满级
        if (m_Equip.EquipData.uExclusiveHero != 0)
        {
            if (m_Equip.lExp >= _EXPDATA_.g_ExclusiveEquipExp.GetExp(maxLevel))
            {
                PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(2869);
                return;
            }
        }
        else
        {
            if (m_Equip.lExp >= _EXPDATA_.g_GeneralEquipExp.GetExp(maxLevel))
            {
                PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(2869);
                return;
            }
        }

        if (m_MergeType == C2M_EquipMerge.Type.Equip)
        {
            OnClickMergeEquip(obj);
        }
        else
        {
            OnClickMergeSelectItem(obj);
        }
    }

    // 选择强化材料
    public void OnClickMainEquip(GameObject obj = null)
    {
        // Opens the main-piece picker unless it is already showing. Candidates are all owned
        // pieces below their max level, minus those sitting in equipment slots. The picker is
        // created once; later calls only reactivate it and pass no new candidate list.
        if (m_SelectEquip != null && m_SelectEquip.gameObject.activeSelf)
        {
            return;
        }

        List<DB_EQUIP_DATA> passedDBequipData = new List<DB_EQUIP_DATA>();

        List<DB_EQUIP_DATA> selectedDBEquip = new List<DB_EQUIP_DATA>();
        if (m_MergeType == C2M_EquipMerge.Type.Equip)
        {
            // 同装备的道具            
            foreach (MergeItem mergeItem in m_MergeItemList)
            {
                if (!mergeItem.m_NullItem.activeSelf)
                {
                    if (mergeItem.m_EquipUnit != null && mergeItem.m_EquipUnit.m_DBEquipData != null)
                    {
                        selectedDBEquip.Add(mergeItem.m_EquipUnit.m_DBEquipData);
                    }
                }
            }

        }

        foreach (DB_EQUIP_DATA tmp in GData.PlayerParams.m_Equips.Values)
        {
            if (selectedDBEquip.Any(x => x.lUniqueID == tmp.lUniqueID))
                continue;

            if (tmp.cLevel >= tmp.GetMaxEquipLevel())
                continue;

            passedDBequipData.Add(tmp);
        }

        if (m_SelectEquip == null)
        {
            this.m_SelectEquip = SelectEquip.Create(SelectEquip.CreateType.EquipMerge, this.transform, new Vector3(0.0f, 0.0f, -420.0f), 1, passedDBequipData);
        }
        else
        {
            m_SelectEquip.SetActive(true);
        }

        m_SelectEquip.m_LastWnd = gameObject;
        this.m_SelectEquip.OnClickItem += this.OnClickSelectMainEquip;
        // OnBackBtn is pushed so a back event while this picker is up is handled by the window's
        // own back logic.
        g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.OnBackBtn);

    }

    /// <summary>
    /// Applies the picked piece through SetData and hides the picker. If a material picker exists,
    /// its units are relabelled for the new main piece: 200 for the same equipment ID and 150 for
    /// the same growth formula, matching the ×2 and ×1.5 in ComputeNeedMoneyAndAddExp.
    /// </summary>
    public void OnClickSelectMainEquip(SelectEquip obj, EquipUnit Equip)
    {
        DB_EQUIP_DATA dbEquipData = Equip.m_DBEquipData;
        if (dbEquipData == null)
            return;

        SetData(dbEquipData);
        m_SelectEquip.SetActive(false);
        m_Main.SetActive(true);
        m_MergeItemsGrid.repositionNow = true;

        if (m_SelectDepleteEquip == null)
            return;

        foreach (EquipUnit unit in m_SelectDepleteEquip.m_EquipUnitList)
        {
            DB_EQUIP_DATA eqData = unit.m_DBEquipData;
            if (eqData.uEquipID == dbEquipData.uEquipID)
            {
                unit.SetAddExpLabel(true, 200, true);
            }
            else if (eqData.EquipData.cGrowUpFormula == dbEquipData.EquipData.cGrowUpFormula)
            {
                unit.SetAddExpLabel(true, 150, true);
            }
            else
            {
                unit.SetAddExpLabel(false, 0, true);
            }
        }
    }

    /// <summary>
    /// True when the current selection would reach the main piece's max level. SetLevelAndExp and
    /// OnClickSelectEquipOnSetData set it, and opening a material picker clears it.
    /// OnClickSelectEquipOnSetData and OnClickAutoSelect read it to refuse more material.
    /// </summary>
    bool isOver;

    // 设置等级和经验条
    private void SetLevelAndExp(_EXPDATA_ expData)
    {
        // Previews the level after adding m_lSumAddEXP. FindLevel on the summed exp gives the
        // target level, clamped to the max. resultExp becomes progress inside that level, and the
        // level label turns red at max. Attack or healing and defense are recomputed on a scratch
        // DB_EQUIP_DATA at the target level.
        byte maxLevel = (byte)(m_Equip.GetMaxEquipLevel());
        byte resultLevel;           // 计算后的玩家等级
        long nextLevelExp = 0;      // 下一个玩家等级需要的经验值
        long resultExp = 0;         // 本次获取经验值后的玩家经验值
        long curLevelExp = 0;       // 当前玩家等级所需的经验值
        long nowHaveExp = expData.GetExp(m_Equip.cLevel >= maxLevel ? maxLevel : m_Equip.cLevel);
        long nowExp = m_Equip.lExp - nowHaveExp;
        if (m_lSumAddEXP > 0)
        {
            // With no material, the target stays at the current level and exp. The first bar then
            // shows current progress and the second stays empty.
            resultLevel = expData.FindLevel((m_lSumAddEXP + m_Equip.lExp));
        }
        else
        {
            resultExp = m_Equip.lExp;
            resultLevel = m_Equip.cLevel;
        }

        // 如果达到最大等级，则下一级经验也按最大等级的经验来处理（为了能使经验条显示）
        if (resultLevel >= maxLevel)
        {
            resultLevel = maxLevel;
            nextLevelExp = expData.GetExp(maxLevel);
        }
        else
        {
            // Example with target level 5, GetExp(5) = 400, GetExp(6) = 600 and a total of 550:
            // resultExp is 150, tmpMaxexp is 200, and the second bar fills to 0.75.
            nextLevelExp = expData.GetExp((resultLevel + 1));
            curLevelExp = expData.GetExp(resultLevel);

            long tmpSumExp = m_lSumAddEXP + (long)m_Equip.lExp;
            resultExp = tmpSumExp - curLevelExp;
            // When the total lands exactly on a level threshold with material selected, the
            // preview steps back one level and sets both resultExp and nextLevelExp to that
            // threshold.
            if ((tmpSumExp - curLevelExp) == 0 && m_lSumAddEXP > 0)
            {
                nextLevelExp = curLevelExp;
                --resultLevel;
                resultExp = curLevelExp;
            }
        }

        // maxNeedEXP spans from the current level's threshold and tmpMaxexp from the target
        // level's threshold, so the two bars measure different ranges.
        long maxNeedEXP = nextLevelExp - nowHaveExp;
        long tmpMaxexp = nextLevelExp - curLevelExp;


        // 选择门之后 两个条同时显示
        if (m_lSumAddEXP > 0)
        {
            // A level change empties the first bar so the second bar alone shows progress inside
            // the new level. Without a level change, both bars overlap on the same level.
            if (resultLevel != m_Equip.cLevel)
            {
                m_NextEquipEXPFill.fillAmount = 0;
            }
            else
            {
                m_NextEquipEXPFill.fillAmount = (float)nowExp / maxNeedEXP;
            }
            m_NextEquipEXPFill2.fillAmount = (float)resultExp / tmpMaxexp;
        }
        else
        {
            m_NextEquipEXPFill.fillAmount = (float)nowExp / maxNeedEXP;
            m_NextEquipEXPFill2.fillAmount = 0;
        }

        // isOver is refreshed on every preview, so adding or removing material immediately changes
        // whether more can be added or auto-selected.
        if (resultLevel >= maxLevel)
        {
            isOver = true;
            m_NextEquipLevel.color = Color.red;
            m_AddExp.color = Color.red;
        }
        else
        {
            isOver = false;
            m_NextEquipLevel.color = m_NextEquipATK.color;
            m_AddExp.color = new Color(0.0274510f, 0.1176470f, 0.2235294f, 1);
        }
        m_NextEquipLevel.text = resultLevel.ToString();



        // 计算达到预期后的装备属性
        DB_EQUIP_DATA tmpEquip = new DB_EQUIP_DATA();
        // The scratch piece gets only the ID, rank, target level and exceed bonuses, and its stats
        // are read from that object. m_Equip itself is not modified.
        tmpEquip.uEquipID = m_Equip.uEquipID;
        tmpEquip.cRank = m_Equip.cRank;
        tmpEquip.cLevel = resultLevel;
        tmpEquip.nExceedATK = m_Equip.nExceedATK;
        tmpEquip.nExceedDEF = m_Equip.nExceedDEF;

        bool heal = (m_Equip.EquipData.cGrowUpFormula == (byte)_EQUIPDATA_.GrowUpFormula.Book);
        m_NextEquipATK.text = heal ? tmpEquip.GetMagicBookCureAbility().ToString() : tmpEquip.nAttack.ToString();
        m_NextEquipDEF.text = tmpEquip.nDefense.ToString();
    }

    // 点击选择强化合成材料的时候，应该带出来已经选择的数目
    public void OnClickMergeEquip(GameObject obj)
    {
        // Opens the material-equipment picker. Candidates come from GetNoSetEquipS minus the main
        // piece and any locked piece. Pieces already in slots are passed as the current selection
        // so reopening shows them ticked. The picker is created once with capacity
        // nEquipMergeLimit; later openings reuse it with its first candidate list.
        if (m_SelectEquip != null)
        {
            m_SelectEquip.SetActive(false);
        }
        if (m_SelectDepleteEquip != null && m_SelectDepleteEquip.gameObject.activeSelf)
        {
            m_SelectDepleteEquip.SetActive(false);
        }

        m_Main.SetActive(true);
        m_MergeItemsGrid.repositionNow = true;

        // 应该除去自身的装备
        List<DB_EQUIP_DATA> passedDBequipData = new List<DB_EQUIP_DATA>();
        foreach (DB_EQUIP_DATA tmp in GData.PlayerParams.GetNoSetEquipS())
        {
            if (m_Equip != null && tmp.lUniqueID == m_Equip.lUniqueID)
                continue;

            // 如果装备已经锁定，则不显示
            if ((tmp.flag & 0x80000000u) != 0)
                continue;

            passedDBequipData.Add(tmp);
        }

        List<DB_EQUIP_DATA> selectedDBEquip = new List<DB_EQUIP_DATA>();
        if (m_MergeType == C2M_EquipMerge.Type.Equip)
        {
            // 得到已经选择了的装备
            foreach (MergeItem mergeItem in m_MergeItemList)
            {
                if (!mergeItem.m_NullItem.activeSelf)
                {
                    if (mergeItem.m_EquipUnit != null && mergeItem.m_EquipUnit.m_DBEquipData != null)
                    {
                        selectedDBEquip.Add(mergeItem.m_EquipUnit.m_DBEquipData);
                    }
                }
            }
        }

        m_SelectEquipWndTrans.SetActive(true);
        m_AutoSelectObj.SetActive(true);
        m_AllMergeItemBtn.SetActive(false);

        if (m_SelectDepleteEquip == null)
        {
            m_SelectDepleteEquip = SelectEquip.Create(SelectEquip.CreateType.EquipMerge, m_SelectEquipWndTrans.transform, new Vector3(0.0f, 0.0f, -300.0f), nEquipMergeLimit, passedDBequipData);
            m_SelectDepleteEquip.OnSetData += this.OnClickSelectEquipOnSetData;
                                         
        }
        else
        {
            m_SelectDepleteEquip.SetActive(true);
        }

        isOver = false;
        m_SelectDepleteEquip.m_LastWnd = gameObject;
        m_SelectDepleteEquip.m_NowSelectDBEquipList = selectedDBEquip;
        // Removing before adding keeps exactly one OnClickSelectEquipS subscription across
        // repeated openings of the same picker.
        m_SelectDepleteEquip.OnClickMultiItem -= this.OnClickSelectEquipS;
        m_SelectDepleteEquip.OnClickMultiItem += this.OnClickSelectEquipS;
        m_SelectDepleteEquip.m_TipText.text = GameData._STRINGDATA_.GetString(2900);
        // While the picker is open, a back event goes to OnSelectMergeBackBtn. OnClickSelectEquipS
        // pops this entry when the picker confirms.
        g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.OnSelectMergeBackBtn);

        // The refresh uses the last selected entry, or null when there is none, to redraw the
        // ticks before SetSelectFormat lays out the embedded picker.
        m_SelectDepleteEquip.UpdateSelectList(m_SelectDepleteEquip.m_NowSelectDBEquipList.LastOrDefault());
        m_SelectDepleteEquip.UpdateSelectFrame();
        SetSelectFormat(m_SelectDepleteEquip, null);
    }

    /// <summary>
    /// Opens a fresh SelectItem every time. In item mode it rebuilds m_CostItems from the filled
    /// slots, reading each quantity back from the slot's number label. Money is summed as
    /// uParam2[0] × count, so a unit cost of 100 with count 3 adds 300.
    /// </summary>
    public void OnClickMergeSelectItem(GameObject obj)
    {
        if (m_SelectEquip != null)
        {
            m_SelectEquip.SetActive(false);
        }

        // Only items of the level-up type with a positive Num are offered, so used-up items never
        // appear.
        List<DB_ITEM_DATA> passedDBequipData = GData.PlayerParams.m_Items.Values.Where(x => x.ItemData.cType == (byte)_ITEMDATA_.ITEMTYPE.EQUIP_LEVEL_UP).Where(x=>x.Num>0).ToList();

        m_SelectEquipWndTrans.SetActive(true);
        m_AutoSelectObj.SetActive(false);
        m_AllMergeItemBtn.SetActive(true);

        List<DB_ITEM_DATA> itemList = new List<DB_ITEM_DATA>();
        m_CostItems.Clear();
        int costMoney = 0;
        // 选中装备
        if (m_MergeType == C2M_EquipMerge.Type.Item)
        {
            foreach (MergeItem mergeItem in m_MergeItemList)
            {
                int nSetNumber = 0;
                if (!mergeItem.m_NullItem.activeSelf)
                {
                    // A slot whose number label does not parse as an int is skipped and loses its
                    // entry in m_CostItems.
                    if (mergeItem.m_ItemUnit != null && mergeItem.m_ItemUnit.m_DBItem != null && int.TryParse(mergeItem.m_ItemUnit.m_Num.text, out nSetNumber))
                {
                        itemList.Add(mergeItem.m_ItemUnit.m_DBItem);
                        costMoney += (int)mergeItem.m_ItemUnit.m_DBItem.ItemData.uParam2[0] * nSetNumber;

                        CostItem costItem = new CostItem();
                        costItem.itemData = mergeItem.m_ItemUnit.m_DBItem;
                        costItem.costNum = nSetNumber;
                        m_CostItems.Add(costItem);
                    }
                }
            }
        }

        isOver = false;

        // The previous selector is destroyed before a new one is built, taking the handlers
        // attached to it with it.
        if (m_SelectDepleteItem != null)
            Destroy(m_SelectDepleteItem.gameObject);

        m_SelectDepleteItem = SelectItem.Create(this.transform, new Vector3(0.0f, 0.0f, -300.0f),0, passedDBequipData);
        m_SelectCostMoney.text = costMoney.ToString();

        m_SelectDepleteItem.m_NowSelectItemLists.Clear();
        m_SelectDepleteItem.m_NowSelectItemLists.AddRange(itemList);
        m_SelectDepleteItem.UpDataItemUnit();

        m_SelectDepleteItem.OnClickItem += OnClickSelectItemS;
        m_SelectDepleteItem.OnBackAction += OnSelectItemBackAction;
        m_SelectDepleteItem.m_OKBtn.SetActive(true);
        SetSelectFormat(null, m_SelectDepleteItem);
        m_SelectDepleteItem.HideOrderObject();

        m_Main.SetActive(true);
        m_MergeItemsGrid.repositionNow = true;
    }

    // 返回合成道具时返回操作
    private void OnSelectItemBackAction()
    {
        // Commits the item selection to the slots. It clears every slot, then fills slot i from
        // m_CostItems[i] in list order, so entries beyond the slot count are not shown. It then
        // recomputes totals, shows the summed quantity and destroys the selector.
        m_MergeItemList.ForEach(x => { x.SetActiveFalse(); });

        for (int i = 0; i < m_MergeItemList.Count; i++)
        {
            CostItem costItem = m_CostItems.ElementAtOrDefault(i);
            if (costItem == null)
                continue;

            m_MergeItemList[i].SetNullItem(false);

            m_MergeItemList[i].m_ItemUnit.SetActive(true);
            m_MergeItemList[i].m_ItemUnit.SetData(costItem.itemData, null, false);
            m_MergeItemList[i].m_ItemUnit.SetNumber(costItem.costNum);
        }

        int newSumCount = m_CostItems.Sum(x => x.costNum);
        ComputeAllMergeEXP();

        m_AmountLabel.text = string.Format(GameData._STRINGDATA_.GetString(2569), newSumCount);
        Destroy(m_SelectDepleteItem.gameObject);
        m_SelectEquipWndTrans.SetActive(false);
    }

    /// <summary>
    /// Lays out an embedded picker's scroll view, clip region, slider, counter and OK button.
    /// Exactly one argument is expected to be non-null, and an inactive picker is left as it is.
    /// The picker's own OK button takes the place of m_SelectOKButton, which is hidden.
    /// </summary>
    private void SetSelectFormat(SelectEquip selEquip, SelectItem selItem)
    {
        if (selEquip != null && !selEquip.gameObject.activeSelf)
        {
            return;
        }
        if(selItem != null && !selItem.gameObject.activeSelf)
        {
            return;
        }

        // The scroll view, slider, counter and OK button all come from whichever picker was
        // passed, so the layout is the same for equipment and items.
        UIScrollView scroll = selEquip != null ? selEquip.m_Scroll : selItem.m_Scroll;
        scroll.transform.localPosition = new Vector3(0.0f, 110, -2.0f);
        UIPanel panel = scroll.gameObject.GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.clipOffset = new Vector2(0, -124);
            panel.baseClipRegion = new Vector4(0, 0, 1178, 412);
        }

        UISlider slider = selEquip != null ? selEquip.m_Slider : selItem.m_Slider;
        if (slider != null)
        {
            slider.transform.localPosition = new Vector3(605.5f, 20, -2.0f);
            UIWidget widget = slider.backgroundWidget;
            widget.height = 328;
            widget.transform.localPosition = Vector3.zero;
            UISprite sprite = widget.GetComponentInChildren<UISprite>();
            if (sprite != null)
            {
                sprite.height = 328;
                sprite.transform.localPosition = Vector3.zero;
            }
        }

        slider.value = 0.01f;

        GameObject numberObj = selEquip != null ? selEquip.m_NumberObj : selItem.m_NumberObj;
        numberObj.transform.localPosition = new Vector3(748.7f, -378f, 0.0f);
        GameObject okbtn = selEquip != null ? selEquip.m_OKBtn : selItem.m_OKBtn;
        // The picker's OK button is placed at m_SelectOKButton's position, moved 200 units forward
        // in z so it draws in front.
        okbtn.transform.localPosition = m_SelectOKButton.transform.localPosition + new Vector3(0, 0, -200);
        m_SelectOKButton.SetActive(false);
    }

    /// <summary>
    /// Lights stars 0 to nStar − 1, so 3 lights three stars. It saves the value each time so the
    /// next Start restores it.
    /// </summary>
    private void SetAutoSelectStar(int nStar)
    {
        m_AutoSelectStar = nStar;

        for (int i = 0; i < m_AutoStars.Length; ++i)
        {
            m_AutoStars[i].SetActive(i < m_AutoSelectStar);
        }

        PlayerPrefs.SetInt("MergeAutoSelectStar", m_AutoSelectStar);
    }

    /// <summary>
    /// Runs as the material picker's selection changes and recomputes the count, cost and isOver
    /// for the picker's list. Exp per piece comes from the EQUIP_ADDEXP values by rank 1 to 6,
    /// doubled for the same equipment ID or ×1.5 for the same growth formula. The town multiplier
    /// is applied to the total.
    /// </summary>
    protected void OnClickSelectEquipOnSetData(SelectEquip selectEquip, DB_EQUIP_DATA data)
    {
        // ClickClear calls this with null, which returns here, so ClickClear resets the count and
        // cost labels itself.
        if (data == null || data.lUniqueID == 0)
            return;
        _EQUIPDATA_ equipData = GameData._GAMEDATA_<uint, _EQUIPDATA_>.GetData(m_Equip.uEquipID);
        if (equipData == null)
            return;

        if (selectEquip.m_NowSelectDBEquipList.Contains(data) && isOver)		// 如果这个装备已经添加过 并且这个装备不能添加，则去除
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(2908); 
            // A piece added after the selection already reached max level is taken back out, and
            // the ticks are redrawn from the new last entry.
            selectEquip.m_NowSelectDBEquipList.Remove(data);
            selectEquip.UpdateUnitMutiSelect(selectEquip.m_NowSelectDBEquipList.LastOrDefault());
            return;
        }

        _GAMEVAL_ val65 = _GAMEDATA_<uint, _GAMEVAL_>.GetData((uint)TELRELIN.Network.Protocols.ALL_DEFINE.EQUIP_ADDEXP);
        if (val65 == null)
            return;

        int count = 0;

        List<DB_EQUIP_DATA> tmpEquip = selectEquip.m_NowSelectDBEquipList;

        foreach (DB_EQUIP_DATA tmp in tmpEquip)
        {
            if (tmp != null)
            {
                int addEXP = 0;
                // Ranks outside 1 to 6 add no exp, and the same holds in the cost loop below.
                switch (tmp.cRank)
                {
                    case 1:
                        addEXP = val65.Val1; break;
                    case 2:
                        addEXP = val65.Val2; break;
                    case 3:
                        addEXP = val65.Val3; break;
                    case 4:
                        addEXP = val65.Val4; break;
                    case 5:
                        addEXP = val65.Val5; break;
                    case 6:
                        addEXP = val65.Val6; break;
                }

                // 竖斩倍率
                if (m_Equip.uEquipID == tmp.uEquipID)
                {
                    // Example: a rank value of 100 becomes 200 for the same equipment ID, or 150
                    // for the same growth formula. The ×1.5 result is truncated to an int.
                    addEXP *= 2;
                }
                else if (tmp.EquipData.cGrowUpFormula == equipData.cGrowUpFormula)
                {
                    addEXP = (int)(addEXP * 1.50f);
                }
                count += addEXP;
            }
        }

        // 额外EXP倍率
        float extraEXP = 1f;
        DB_TOWN_DATA playerTownData = GData.PlayerParams.m_DBTownData;
        // An active EquipMerge town event adds nValue percent. For example, nValue 20 gives 1.2,
        // and a total of 250 becomes 300 after rounding up.
        if (playerTownData.CheckEventType(_TOWN_EVENT_DATA_.Type.EquipMerge))
        {
            _TOWN_EVENT_DATA_ event_xdata = _GAMEDATA_<uint, _TOWN_EVENT_DATA_>.GetData((uint)playerTownData.unEventXID);
            extraEXP += (float)event_xdata.nValue / 100;
        }

        count = (int)Math.Ceiling((double)(count * extraEXP));

        byte maxLevel = 0;
        long sumEXP = count + m_Equip.lExp;
        if (equipData.uExclusiveHero != 0)
        {
            maxLevel = _EXPDATA_.g_ExclusiveEquipExp.FindLevel(sumEXP);
        }
        else
        {
            maxLevel = _EXPDATA_.g_GeneralEquipExp.FindLevel(sumEXP);
        }

        // isOver is set from the level the summed exp would reach, so the next added piece is
        // refused once this is true.
        isOver = maxLevel >= m_Equip.GetMaxEquipLevel();

        _GAMEVAL_ val64 = _GAMEDATA_<uint, _GAMEVAL_>.GetData((uint)TELRELIN.Network.Protocols.ALL_DEFINE.EQUIP_NEEDCOST);
        if (val64 == null)
            return;
        int sumCost = 0;
        m_SelectEquipNum.text = string.Format(GameData._STRINGDATA_.GetString(2925), tmpEquip.Count.ToString());
        m_AmountLabel.text = string.Format(GameData._STRINGDATA_.GetString(2569), tmpEquip.Count);
        // Money is summed by rank from EQUIP_NEEDCOST. The ID, formula and town multipliers apply
        // to exp only.
        foreach (DB_EQUIP_DATA tmp in tmpEquip)
        {
            switch (tmp.cRank)
            {
                case 1:
                    sumCost += val64.Val1; break;
                case 2:
                    sumCost += val64.Val2; break;
                case 3:
                    sumCost += val64.Val3; break;
                case 4:
                    sumCost += val64.Val4; break;
                case 5:
                    sumCost += val64.Val5; break;
                case 6:
                    sumCost += val64.Val6; break;
            }
        }
        m_SelectCostMoney.text = sumCost.ToString();
    }

    /// <summary>
    /// Commits the picker's confirmed array to the slots in order, one piece per slot, then
    /// recomputes totals. An empty array resets the window and destroys the picker. The back
    /// handler pushed on opening is popped only when more than one handler is on the stack, so
    /// OnBackBtn, pushed first by CreateEquipMergeWnd, stays.
    /// </summary>
    protected void OnClickSelectEquipS(SelectEquip obj, DB_EQUIP_DATA[] equips)
    {
        m_MergeItemList.ForEach(x => { x.SetActiveFalse(); });

        m_MergeItemList.ForEach(
         data =>
         {
             data.SetNullItem(true);
         }
         );

        m_SelectEquipWndTrans.SetActive(false);

        _GAMEVAL_ curMoney = _GAMEDATA_<uint, _GAMEVAL_>.GetData((uint)TELRELIN.Network.Protocols.ALL_DEFINE.EQUIP_NEEDCOST);
        _GAMEVAL_ addEXP = _GAMEDATA_<uint, _GAMEVAL_>.GetData((uint)TELRELIN.Network.Protocols.ALL_DEFINE.EQUIP_ADDEXP);
        if (curMoney == null || addEXP == null)
        {
            UnityEngine.Debug.LogWarning("_GAMEVAL_ ALL_DEFINE.EQUIP_NEEDCOST or ALL_DEFINE.EQUIP_ADDEXP is Null");
            g_Instance.m_MainScreenControll.m_BackEvent.Pop();
            return;
        }

        // The count is read before any pop, and both exits below use the same test against it.
        int nCount = g_Instance.m_MainScreenControll.m_BackEvent.Count;

        if (!equips.Any())
        {
            OnMergeCancel(null);
            if (m_SelectDepleteEquip != null)
            {
                Destroy(m_SelectDepleteEquip.gameObject);
                m_SelectDepleteEquip = null;
            }
            if (nCount > 1)
            {
                g_Instance.m_MainScreenControll.m_BackEvent.Pop();
            }
            return;
        }

        for (int nIndex = 0; nIndex < m_MergeItemList.Count; nIndex++)
        {
            DB_EQUIP_DATA dbData = equips.ElementAtOrDefault(nIndex);
            if (dbData == null)
                continue;

            EquipUnit equipUnit = m_MergeItemList[nIndex].m_EquipUnit;
            equipUnit.SetData(dbData);
            equipUnit.ShowLevel();
            equipUnit.SetActive(true);
            equipUnit.SetRankFrameEffect(0.9f);
            m_MergeItemList[nIndex].SetNullItem(false);

            // Slot labels use the same bonus percentages as OnClickSelectMainEquip: 200 for the
            // same ID and 150 for the same growth formula.
            if (dbData.uEquipID == m_Equip.uEquipID)
            {
                equipUnit.SetAddExpLabel(true, 200, false);
            }
            else if (dbData.EquipData.cGrowUpFormula == m_Equip.EquipData.cGrowUpFormula)
            {
                equipUnit.SetAddExpLabel(true, 150, false);
            }
            else
            {
                equipUnit.SetAddExpLabel(false, 0, true);
            }
        }

        ComputeAllMergeEXP();
        m_AmountLabel.text = string.Format(GameData._STRINGDATA_.GetString(2569), equips.Length);
        if (nCount > 1)
        {
            g_Instance.m_MainScreenControll.m_BackEvent.Pop();
        }

    }

    /// <summary>
    /// Handles a tap on an item in the selector. It totals the exp and money of items already
    /// chosen. It refuses a new item type once those reach the max-level threshold, and refuses
    /// when the chosen money is at or above the player's money. Otherwise it opens a quantity popup
    /// whose confirm updates m_CostItems.
    /// </summary>
    public void OnClickSelectItemS(SelectItem obj, ItemUnit itemUnit)
    {
        if (obj == null || itemUnit == null)
            return;

        // On confirm, reads the quantity typed into the popup. Zero removes the item's entry; any
        // other count overwrites or adds the entry keyed by ItemID. Labels and totals are
        // refreshed afterwards. A value that does not parse changes nothing and still closes the
        // popup.
        PopupWnd.Function success = delegate
        {
            int nCount = 0;
            if (PopupWnd.g_Instance != null && int.TryParse(PopupWnd.g_Instance.m_Value, out nCount))
            {
                DB_ITEM_DATA _dbItemData = itemUnit.m_DBItem;
                if (_dbItemData == null)
                    return true;
                int sumCount = 0;
                // 选择数量是0不作选择
                if (nCount == 0)
                {
                    CostItem oldCostItem = m_CostItems.Find(x => x.itemData.lUniqueID == _dbItemData.lUniqueID);
                    if (oldCostItem != null)
                        m_CostItems.Remove(oldCostItem);

                    m_SelectDepleteItem.m_NowSelectItemLists.Clear();
                    // The selector's highlighted list is rebuilt from m_CostItems so it mirrors
                    // exactly the entries that remain.
                    m_SelectDepleteItem.m_NowSelectItemLists = m_CostItems.Select(x => x.itemData).ToList();
                    m_SelectDepleteItem.UpDataItemUnit();
                    sumCount = m_CostItems.Sum(x => x.costNum);
                    m_SelectEquipNum.text = string.Format(GameData._STRINGDATA_.GetString(2925), sumCount);
                    return true;
                }
                else 
                {
                    // An existing entry has its count replaced, not increased, so choosing 3 and
                    // then 5 leaves 5.
                    CostItem costItem = m_CostItems.Find(x => x.itemData.ItemID == _dbItemData.ItemID);
                    if (costItem != null)
                    {
                        costItem.costNum = nCount;
                    }
                    else
                    {
                        costItem = new CostItem();
                        costItem.itemData = _dbItemData;
                        costItem.costNum = nCount;
                        m_CostItems.Add(costItem);
                    }
                    sumCount = m_CostItems.Sum(x => x.costNum);
                }

                m_SelectEquipNum.text = string.Format(GameData._STRINGDATA_.GetString(2925), sumCount);
                int sumCost = 0;
                foreach (CostItem costItem in m_CostItems)
                {
                if (costItem.itemData == null || costItem.costNum == 0)
                    continue;
                    // Money is uParam2[0] × count per item. For example, 2 units at 150 and 1 unit
                    // at 400 give 700 for the selection label.
                    sumCost += (int)costItem.itemData.ItemData.uParam2[0] * costItem.costNum;
                }

                m_SelectCostMoney.text = sumCost.ToString();
                ComputeAllMergeEXP();
                m_SelectDepleteItem.UpDataItemUnit();
            }
            return true;
        };

        long costCount = 0;
        int costMoney = 0;
        foreach (CostItem costItem in m_CostItems)
        {
            if (costItem.itemData == null || costItem.costNum == 0)
                continue;
            // uParam1[0] is used as an item's exp per unit and uParam2[0] as its money per unit,
            // the same reading as in ComputeAllMergeEXP.
            costCount += costItem.itemData.ItemData.uParam1[0] * costItem.costNum;
            costMoney += (int)costItem.itemData.ItemData.uParam2[0] * costItem.costNum;
        }

        // 去除当前这个道具的数目
        long needExp = 0;
        byte maxLevel = (byte)(m_Equip.GetMaxEquipLevel());
        if (m_Equip.EquipData.uExclusiveHero != 0)
        {
            // needExp is what remains to the max-level threshold after the chosen items. For
            // example, threshold 1000, lExp 600 and 400 already chosen give zero, so only item
            // types already chosen can still be edited.
            needExp = _EXPDATA_.g_ExclusiveEquipExp.GetExp(maxLevel) - m_Equip.lExp - costCount;
        }
        else
        {
            needExp = _EXPDATA_.g_GeneralEquipExp.GetExp(maxLevel) - m_Equip.lExp - costCount;
        }

        CostItem itemCost = m_CostItems.Find(x => x.itemData.ItemID == itemUnit.m_DBItem.ItemID);
        if (needExp <= 0 && itemCost == null)
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(2908);
            return;
        }

        // The money checked is that of items already chosen, before this tap's quantity is known.
        if (costMoney >= GData.PlayerParams.m_lMoney)
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(451);
            return;
        }
        int itemCostCount = itemCost == null ? 0 : itemCost.costNum;
        // The tapped item's own exp is subtracted, so the popup receives the exp from the other
        // chosen items together with this item's current count.
        costCount -= (itemCost == null ? 0 : (itemCost.itemData.ItemData.uParam1[0] * itemCost.costNum));
        PopupWnd.Create(2554, PopupWnd.MainType.Confirm, PopupWnd.MinorType.EquipLevelItem, success).SetEquipLevelItemData(m_Equip,itemUnit.m_DBItem, costCount,itemCostCount);
    }

    /// <summary>
    /// Refuses when the current selection already reaches max level. Otherwise it asks for
    /// confirmation showing the star setting and runs AutoSelect on confirm.
    /// </summary>
    public void OnClickAutoSelect()
    {
        if (isOver)
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(2908);			
        }
        else
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message, AutoSelect).SetMessageData(string.Format(GameData._STRINGDATA_.GetString(1101), m_AutoSelectStar));
        }
    }

    /// <summary>
    /// Replaces the material picker's selection with pieces of rank at most m_AutoSelectStar, taken
    /// in ascending rank and then level. Pieces are added until the accumulated exp reaches max
    /// level, then the list is trimmed to nEquipMergeLimit. Every path returns true so the confirm
    /// popup closes.
    /// </summary>
    private bool AutoSelect()
    {
        // 操作时应该为显示状态
        if (m_SelectDepleteEquip != null && !m_SelectDepleteEquip.gameObject.activeSelf)
            return true;

        // 从合成装备备选栏中找到所有
        if (!m_SelectDepleteEquip.m_OrderEquipList.Any())
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(2541);
            return true;
        }
        // Example with star 2 and candidates rank 3, rank 1 level 5, rank 2 level 1 and rank 1
        // level 2: the order is rank 1 level 2, rank 1 level 5, rank 2 level 1, and the rank-3
        // piece is left out.
        List<DB_EQUIP_DATA> autoData = m_SelectDepleteEquip.m_OrderEquipList.FindAll(data=>data.cRank <= m_AutoSelectStar).OrderBy(data => data.cRank).ThenBy(data => data.cLevel).ToList();
        if (!autoData.Any())
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(string.Format(GameData._STRINGDATA_.GetString(1098), m_AutoSelectStar));
            return true;
        }

        _GAMEVAL_ addexp = _GAMEDATA_<uint, _GAMEVAL_>.GetData((uint)TELRELIN.Network.Protocols.ALL_DEFINE.EQUIP_ADDEXP);
        if (addexp == null)
            return true;

        float extraEXP = 1f;
        DB_TOWN_DATA playerTownData = GData.PlayerParams.m_DBTownData;
        if (playerTownData.CheckEventType(_TOWN_EVENT_DATA_.Type.EquipMerge))
        {
            _TOWN_EVENT_DATA_ event_xdata = _GAMEDATA_<uint, _TOWN_EVENT_DATA_>.GetData((uint)playerTownData.unEventXID);
            extraEXP += (float)event_xdata.nValue / 100;
        }

        int count = 0;
        List<DB_EQUIP_DATA> _selectEquipS = new List<DB_EQUIP_DATA>();
        foreach (DB_EQUIP_DATA tmp in autoData)
        {
            if (tmp != null && tmp.EquipData != null)
            {
                // 经验计算
                int addEXP = 0;

                switch (tmp.cRank)
                {
                    case 1:
                        addEXP = addexp.Val1; break;
                    case 2:
                        addEXP = addexp.Val2; break;
                    case 3:
                        addEXP = addexp.Val3; break;
                    case 4:
                        addEXP = addexp.Val4; break;
                    case 5:
                        addEXP = addexp.Val5; break;
                    case 6:
                        addEXP = addexp.Val6; break;
                }

                if (m_Equip.uEquipID == tmp.uEquipID)
                {
                    addEXP *= 2;
                }
                else if (tmp.EquipData.cGrowUpFormula == m_Equip.EquipData.cGrowUpFormula)
                {
                    addEXP = (int)(addEXP * 1.50f);
                }

                addEXP = (int)Math.Ceiling((double)(addEXP * extraEXP));
                count += addEXP;
                _selectEquipS.Add(tmp);
                // The piece that reaches max level is kept, then the loop stops, so the selection
                // may overshoot the threshold by at most one piece.
                if (m_Equip.EquipData.uExclusiveHero != 0)
                {
                    if (_EXPDATA_.g_ExclusiveEquipExp.FindLevel(count + m_Equip.lExp) >= m_Equip.GetMaxEquipLevel())
                    {
                        break;
                    }
                }
                else
                {
                    if (_EXPDATA_.g_GeneralEquipExp.FindLevel(count + m_Equip.lExp) >= m_Equip.GetMaxEquipLevel())
                    {
                        break;
                    }
                }
            }
        }

        // All ticks are cleared before the new list is written, so no earlier manual choice stays
        // highlighted.
        m_SelectDepleteEquip.m_EquipUnitList.ForEach(x => { x.SetMutiCancelSelect(); });

        m_SelectDepleteEquip.m_NowSelectDBEquipList.Clear();
        // With a limit of 10 and 14 pieces gathered, only the first 10 in the sorted order are
        // kept.
        m_SelectDepleteEquip.m_NowSelectDBEquipList.AddRange(_selectEquipS.GetRange(0, _selectEquipS.Count > nEquipMergeLimit ? nEquipMergeLimit : _selectEquipS.Count));
        m_SelectDepleteEquip.UpdateSelectList(m_SelectDepleteEquip.m_NowSelectDBEquipList.LastOrDefault());

        return true;
    }

    public void ClickClear(GameObject go)
    {
        // Clears both pickers' selections and resets their labels. Called from the clear button,
        // it keeps the slots. Called with any other argument, including null from SetData and
        // ResetData, it first resets the whole window through OnMergeCancel.
        if (m_SelectClearButton != go)
        {
            OnMergeCancel(null);
        }

        if (m_SelectDepleteEquip != null)
        {
            m_SelectDepleteEquip.m_EquipUnitList.ForEach(x => { x.SetMutiCancelSelect(); });
            m_SelectDepleteEquip.m_NowSelectDBEquipList.Clear();
            OnClickSelectEquipOnSetData(m_SelectDepleteEquip, null);
            m_SelectEquipNum.text = string.Format(GameData._STRINGDATA_.GetString(2925),0);
            m_SelectCostMoney.text ="0";
        }

        if (m_SelectDepleteItem != null)
        {
            m_CostItems.Clear();
            m_SelectDepleteItem.m_NowSelectItemLists.Clear();
            m_SelectDepleteItem.UpDataItemUnit();
            ComputeAllMergeEXP();
            m_SelectEquipNum.text = string.Format(GameData._STRINGDATA_.GetString(2925), 0);
            m_SelectCostMoney.text = "0";
        }
    }

    // 设置装备时候使用的
    private void ClearSelectEquiprSelectObj()
    {
        ClickClear(null);
    }

    // 设置总经验
    public void ComputeAllMergeEXP()
    {
        // Recomputes totals from the slots rather than from the pickers, so it reflects only what
        // is committed. Equipment slots go through ComputeNeedMoneyAndAddExp. Item slots use
        // uParam1[0] and uParam2[0] times the quantity parsed from the slot label. Only exp is
        // scaled by the town multiplier; money is not.
        m_lSumAddEXP = 0;
        m_nNeedCostMoney = 0;
        foreach (MergeItem mergeItem in m_MergeItemList)
        {
            int needMoney = 0;                  // 每次计算清零
            int addEXP = 0;
            if(m_MergeType == C2M_EquipMerge.Type.Equip)
            {
                EquipUnit item = mergeItem.m_EquipUnit;
                if (mergeItem.m_NullItem.activeSelf || item == null || item.m_DBEquipData == null)
                {
                    continue;
                }
                ComputeNeedMoneyAndAddExp(item.m_DBEquipData, out needMoney, out addEXP);
            }
            else
            {
                ItemUnit item = mergeItem.m_ItemUnit;
                int nSetNumber = 0;
                // Items with Num at or below zero, or with a label that does not parse, contribute
                // nothing.
                if (mergeItem.m_NullItem.activeSelf || item == null ||item.m_DBItem == null || item.m_DBItem.Num <= 0 || !int.TryParse(item.m_Num.text, out nSetNumber))
                {
                    continue;
                }
                addEXP = (int)item.m_DBItem.ItemData.uParam1[0] * nSetNumber;
                needMoney = (int)item.m_DBItem.ItemData.uParam2[0] * nSetNumber;
            }

            m_lSumAddEXP += addEXP;
            m_nNeedCostMoney += needMoney;
        }

        // 额外EXP倍率
        float extraEXP = 1f;
        // The multiplier is applied once to the whole total and rounded up. For example, 333 with
        // a 10 percent event becomes 367.
        DB_TOWN_DATA playerTownData = GData.PlayerParams.m_DBTownData;
        if (playerTownData.CheckEventType(_TOWN_EVENT_DATA_.Type.EquipMerge))
        {
            _TOWN_EVENT_DATA_ event_xdata = _GAMEDATA_<uint, _TOWN_EVENT_DATA_>.GetData((uint)playerTownData.unEventXID);
            extraEXP += (float)event_xdata.nValue / 100;
        }

        // 额外经验倍率计算
        m_lSumAddEXP = (long)Math.Ceiling((double)(m_lSumAddEXP * extraEXP));
        // 批量合成价格以及经验
        m_NeedCost.text = m_nNeedCostMoney.ToString();
        m_AddExp.text = m_lSumAddEXP.ToString();
        // 算出下一个等级的经验条等级
        ShowNextEquipEXP();
    }

    /// <summary>
    /// Money and exp for one piece by rank from the EQUIP_NEEDCOST and EQUIP_ADDEXP game values.
    /// Both stay zero if either table or the main definition is missing, and ranks outside 1 to 6
    /// contribute nothing. Only exp gets the ×2 or ×1.5 bonus.
    /// </summary>
    private void ComputeNeedMoneyAndAddExp(DB_EQUIP_DATA data, out int needMoney, out int addEXP)
    {
        needMoney = 0;
        addEXP = 0;

        _EQUIPDATA_ equipData = GameData._GAMEDATA_<uint, _EQUIPDATA_>.GetData(m_Equip.uEquipID);
        if (equipData == null)
            return;

        _GAMEVAL_ val64 = GameData._GAMEDATA_<uint, _GAMEVAL_>.GetData((uint)TELRELIN.Network.Protocols.ALL_DEFINE.EQUIP_NEEDCOST);
        if (val64 == null)
            return;

        _GAMEVAL_ val65 = GameData._GAMEDATA_<uint, _GAMEVAL_>.GetData((uint)TELRELIN.Network.Protocols.ALL_DEFINE.EQUIP_ADDEXP);
        if (val65 == null)
            return;

        switch (data.cRank)
        {
            case 1:
                needMoney += val64.Val1;
                addEXP = val65.Val1;
                break;
            case 2:
                needMoney += val64.Val2;
                addEXP = val65.Val2;
                break;
            case 3:
                needMoney += val64.Val3;
                addEXP = val65.Val3;
                break;
            case 4:
                needMoney += val64.Val4;
                addEXP = val65.Val4;
                break;
            case 5:
                needMoney += val64.Val5;
                addEXP = val65.Val5;
                break;
            case 6:
                needMoney += val64.Val6;
                addEXP = val65.Val6;
                break;
        }

        if (m_Equip.uEquipID == data.uEquipID)
        {
            addEXP = addEXP * 2;
        }
        else
        {
            _EQUIPDATA_ equData = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(data.uEquipID);
            if (equData != null && equData.cGrowUpFormula == equipData.cGrowUpFormula)
            {
                // The ×1.5 result is truncated, so a value of 75 becomes 112.
                addEXP = (int)(addEXP * 1.50f);
            }
        }
    }

    /// <summary>
    /// Plays the level-up sequence. It greys out the army and shop buttons and copies the pre-merge
    /// values still in the Now labels beside the returned piece's level and stats. It then spawns
    /// the effect, keeps m_EffectMask on for 1.1 seconds and shows the success panel, whose click
    /// goes to CloseMergeSuccess.
    /// </summary>
    private IEnumerator ShowMainEquipEXPFillEffect(DB_EQUIP_DATA newEquip)
    {
        if (m_M2Cdata.Eater == null)
            yield break;

        _EQUIPDATA_ equipData = GameData._GAMEDATA_<uint, _EQUIPDATA_>.GetData(m_M2Cdata.Eater.uEquipID);
        if (equipData == null)
            yield break;

        SetSuccessActive(true);

        m_NowLevelInfo.text = m_NowEquipLevel.text;
        m_NowATKInfo.text = m_NowEquipATK.text;
        m_NowDEFInfo.text = m_NowEquipDEF.text;

        m_NextLevelInfo.text = newEquip.cLevel.ToString();
        m_NextATKInfo.text = newEquip.EquipData.cGrowUpFormula == (byte)_EQUIPDATA_.GrowUpFormula.Book ? newEquip.GetMagicBookCureAbility().ToString() : newEquip.nAttack.ToString();
        m_NextDEFInfo.text = newEquip.nDefense.ToString();
        // Takes the preview label's current colour, which SetLevelAndExp sets red when the shown
        // level is at max.
        m_NextLevelInfo.color = m_NextEquipLevel.color;

        m_EffectMask.SetActive(true);
        GData.CreateEffectObject("Data/par/Sys_effect/windows_effect/tbs_lvup/tbs_lvup", gameObject.transform, 2.3f, new Vector3(0f, 67, -1850f));
        yield return new WaitForSeconds(1.1f);

        m_EffectMask.SetActive(false);
        m_MergeSuccess.SetActive(true);
    }

    /// <summary>
    /// Ends the success state and clears selections. It reloads the main piece by lUniqueID from
    /// the player's equipment so the window shows post-merge values, and the money label takes the
    /// reply's Money. Requires m_M2Cdata, which ResetData sets before anything can reach this.
    /// </summary>
    private void CloseMergeSuccess(GameObject obj)
    {
        SetSuccessActive(false);
        ClearEquipData();

        DB_EQUIP_DATA eqipData = GData.PlayerParams.m_Equips.Values.ToList().Find(r => r.lUniqueID == m_Equip.lUniqueID);
        if (eqipData != null)
        {
            m_Equip = eqipData;
            SetData(m_Equip);
        }

        m_NowMoneyLabel.text = GData.GetValueToString(m_M2Cdata.Money);
    }

    // 装备强化 确定
    public void OnMergeOK(GameObject obj)
    {
        // Sending requires enough money for m_nNeedCostMoney, at least one filled slot, and a
        // passing CheckAboutExp. When CheckAboutExp finds an overflow, it shows its own confirm
        // that sends directly and returns false, so the cost confirmation is skipped on that path.
        if (GData.PlayerParams.m_lMoney < m_nNeedCostMoney)
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(451);
            return;
        }

        int nTotalCost = m_MergeItemList.FindAll(x => !x.m_NullItem.activeSelf).Count;

        if (nTotalCost <= 0)
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(2859);
            return;
        }

        if (!CheckAboutExp())
            return;

        // 当上面两步都成功之后，合成材料超出最大经验值，需要提示
        PopupWnd.Function function = delegate
        {
            DoSendData();
            return true;
        };

        PopupWnd.Create(2877, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Cost, function).SetCostData(511, m_nNeedCostMoney, 2878);
    }

    /// <summary>
    /// Only the request is sent; the lock sprite is set in SetData from the piece's flag bit.
    /// </summary>
    private void OnClickLockBtn(GameObject go)
    {
        if (m_Equip == null)
            return;

        C2M_EquipLock c2MMsg = new C2M_EquipLock();
        c2MMsg.lEquip = m_Equip.lUniqueID;
        MainScreenControll.g_Instance.PostPacket(c2MMsg, true);
    }

    // 检查强化装备经验时候，是否已经到达玩家的最大等级等一系列判断
    private bool CheckAboutExp()
    {
        // 首先判断是否已经满级
        byte maxLevel = (byte)(m_Equip.GetMaxEquipLevel());
        // Returns true only when the piece is below the max threshold and the selection keeps it
        // below. Equipment exp here is summed as raw rank values without the ID, formula or town
        // multipliers. Item exp is uParam1[0] times the parsed quantity.
        if (m_Equip.EquipData.uExclusiveHero != 0)
        {
            if (m_Equip.lExp >= _EXPDATA_.g_ExclusiveEquipExp.GetExp(maxLevel))
            {
                PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(2869);
                return false;
            }
        }
        else
        {
            if (m_Equip.lExp >= _EXPDATA_.g_GeneralEquipExp.GetExp(maxLevel))
            {
                PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(2869);
                return false;
            }
        }

        // 然后加载倍率信息
        int needExp = 0;
        _GAMEVAL_ val65 = _GAMEDATA_<uint, _GAMEVAL_>.GetData((uint)TELRELIN.Network.Protocols.ALL_DEFINE.EQUIP_ADDEXP);
        if (val65 == null)
            return false;

        if (m_MergeType == C2M_EquipMerge.Type.Equip) // 道具不计算倍率
        {
            foreach (MergeItem mergeItem in m_MergeItemList)
            {
                if (mergeItem.m_NullItem.activeSelf || mergeItem.m_EquipUnit == null || mergeItem.m_EquipUnit.m_DBEquipData == null)
                {
                    continue;
                }
                switch (mergeItem.m_EquipUnit.m_DBEquipData.cRank)
                {
                    case 1:
                        needExp += val65.Val1;
                        break;
                    case 2:
                        needExp += val65.Val2;
                        break;
                    case 3:
                        needExp += val65.Val3;
                        break;
                    case 4:
                        needExp += val65.Val4;
                        break;
                    case 5:
                        needExp += val65.Val5;
                        break;
                    case 6:
                        needExp += val65.Val6;
                        break;
                }
            }
        }
        else // 计算是否超过玩家最大值
        {
            foreach (MergeItem mergeItem in m_MergeItemList)
            {
                int nSetNumber = 0;
                if (mergeItem.m_NullItem.activeSelf || mergeItem.m_ItemUnit == null || mergeItem.m_ItemUnit.m_DBItem == null || mergeItem.m_ItemUnit.m_DBItem.Num <= 0 || !int.TryParse(mergeItem.m_ItemUnit.m_Num.text, out nSetNumber))
                {
                    continue;
                }
                needExp += (int)mergeItem.m_ItemUnit.m_DBItem.ItemData.uParam1[0] * nSetNumber;
            }
        }
        PopupWnd.Function success = delegate
        {
            DoSendData();
            return true;
        };

        // 玩家经验溢出
        if (m_Equip.EquipData.uExclusiveHero != 0)
        {
            // Reaching the threshold exactly counts as overflow and asks for confirmation.
            // Confirming sends through DoSendData directly, without OnMergeOK's cost popup.
            if ((m_Equip.lExp + needExp) >= _EXPDATA_.g_ExclusiveEquipExp.GetExp(maxLevel))
            {
                PopupWnd.Create(3006, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message, success).SetMessageData(2870);
                return false;
            }
        }
        else
        {
            if ((m_Equip.lExp + needExp) >= _EXPDATA_.g_GeneralEquipExp.GetExp(maxLevel))
            {
                PopupWnd.Create(3006, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message, success).SetMessageData(2870);
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 箭头闪烁动画
    /// </summary>
    private Coroutine m_AnimationArrow = null;
    /// <summary>
    /// Arrow sprites driven by AnimationArrow. The coroutine handle is kept so ResetData can stop
    /// the previous loop before starting another.
    /// </summary>
    public UISprite[] m_SpriteArrow = null;

    /// <summary>
    /// Cycles through four steps every 0.5 seconds. Steps 0 to 2 light the arrows up to that index,
    /// step 3 hides them all, then it starts over. It runs until stopped or until Unity ends it
    /// with its object.
    /// </summary>
    private IEnumerator AnimationArrow()
    {
        int index = 0;
        while (index >= 0 || index < 4)
        {
            for (int i = 0; i < m_SpriteArrow.Length; i++)
            {
                if (i <= index && index != 3)
                {
                    m_SpriteArrow[i].SetActive(true);
                }
                else
                {
                    m_SpriteArrow[i].SetActive(false);
                }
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

    /// <summary>
    /// 选择道具合成界面点击所有选择的时候，根据当前装备的经验需求选择相应的道具
    /// </summary>
    /// <param name="obj"></param>
    private void OnClickAllMergeItem(GameObject obj)
    {
        // Greedily fills the gap to the max-level threshold with owned level-up items, highest exp
        // per unit first. Each type takes as many whole units as fit, capped by its count. Only
        // the last type may take one extra unit to cover a remainder, and only if its rank is 1 or
        // 2.
        long needExp = 0;
        int costMoney = 0;
        m_CostItems.Clear();

        m_MergeItemList.ForEach(x => { x.SetActiveFalse(); });

        m_MergeItemList.ForEach(
        data =>
        {
            data.SetNullItem(true);
        }
        );

        byte maxLevel = (byte)(m_Equip.GetMaxEquipLevel());
        if (m_Equip.EquipData.uExclusiveHero != 0)
        {
            needExp = _EXPDATA_.g_ExclusiveEquipExp.GetExp(maxLevel) - m_Equip.lExp;
        }
        else
        {
            needExp = _EXPDATA_.g_GeneralEquipExp.GetExp(maxLevel) - m_Equip.lExp;
        }

        List<DB_ITEM_DATA> passedDBData = GData.PlayerParams.m_Items.Values.ToList().FindAll(x => x.ItemData.cType == (byte)_ITEMDATA_.ITEMTYPE.EQUIP_LEVEL_UP).FindAll(x => x.Num > 0).OrderByDescending(x => x.ItemData.uParam1[0]).ToList();
        int nIndex = 0;
        for (int i = 0; i < passedDBData.Count; i++)
        {
            long nExp = passedDBData[i].ItemData.uParam1[0];
            // Example: gap 1050, then items worth 500 (2 owned) and 30 (10 owned). Two 500s leave
            // 50, and one 30 leaves 20. Because the 30 is the last type with units left, a rank 1
            // or 2 item takes one more, giving 2 units and a gap of −10.
            int currentCount = (int)(needExp / nExp);

            currentCount = currentCount > passedDBData[i].Num ? passedDBData[i].Num : currentCount;
            needExp -= currentCount * passedDBData[i].ItemData.uParam1[0];

            // 为了解决最后的那点经验
            if (needExp > 0 && currentCount < passedDBData[i].Num && i == passedDBData.Count - 1)
            {
                if (passedDBData[i].ItemData.cRank == 1 || passedDBData[i].ItemData.cRank == 2)
                {
                    currentCount++;
                    needExp -= passedDBData[i].ItemData.uParam1[0];
                }
            }
        
            int nMoney = currentCount * (int)passedDBData[i].ItemData.uParam2[0];
            if (currentCount == 0)
                continue;
            costMoney += nMoney;
            // Types beyond the slot count still add to costMoney but get no CostItem.
            if (m_MergeItemList.Count <= nIndex)
                continue;

           
            CostItem costItem = new CostItem();
            costItem.itemData = passedDBData[i];
            costItem.costNum = currentCount;
            m_CostItems.Add(costItem);
            ++nIndex;
        }

        m_nNeedCostMoney = costMoney;
        int newSumCount = m_CostItems.Sum(x => x.costNum);
        m_SelectEquipNum.text = string.Format(GameData._STRINGDATA_.GetString(2925), newSumCount);
        m_SelectCostMoney.text = costMoney.ToString();
        ComputeAllMergeEXP();
        // Slots are not filled here; OnSelectItemBackAction fills them from m_CostItems when the
        // selector's back action runs.
        m_SelectDepleteItem.UpDataItemUnit();
    }

    /// <summary>
    /// Builds the merge request from the slots. Item slots send each item's lUniqueID with the
    /// parsed quantity, and equipment slots send each piece's lUniqueID with quantity 1. Foods and
    /// FoodNums stay index-aligned because skipped slots are left out of both.
    /// </summary>
    private void DoSendData()
    {
        List<long> target = new List<long>();
        List<int> number = new List<int>();
        foreach (MergeItem mergeItem in m_MergeItemList)
        {
            if (m_MergeType == C2M_EquipMerge.Type.Item)
            {
                ItemUnit item = mergeItem.m_ItemUnit;
                int nSetNumber = 0;
                if (mergeItem.m_NullItem.activeSelf || item == null || item.m_DBItem == null || item.m_DBItem.Num == 0 || !int.TryParse(item.m_Num.text, out nSetNumber))
                {
                    continue;
                }
                target.Add(item.m_DBItem.lUniqueID);
                number.Add( nSetNumber);
            }
            else if(m_MergeType == C2M_EquipMerge.Type.Equip)
            {
                EquipUnit item = mergeItem.m_EquipUnit;
                if (mergeItem.m_NullItem.activeSelf || item == null || item.m_DBEquipData == null)
                {
                    continue;
                }
                target.Add(item.m_DBEquipData.lUniqueID);
                number.Add(1);
            }
        }
        C2M_EquipMerge packet = new C2M_EquipMerge();
        packet.MergeType = (byte)m_MergeType;
        packet.Eater = m_Equip.lUniqueID;
        packet.Foods = target.ToArray();
        packet.FoodNums = number.ToArray();
        MainScreenControll.g_Instance.PostPacket(packet, true);
    }

    // 帮助界面
    private void OnClickHelpBnt(GameObject obj)
    {
        // The help panel is placed at z −500 so it draws in front of the window.
        ExplanationWnd explanationWnd = ExplanationWnd.Create(base.gameObject.transform, ExplanationWnd.ExplanationType.EquipMerge);
        explanationWnd.transform.localPosition = new Vector3(0, 0, -500);
    }

    /// <summary>
    /// Returns the live instance if there is one. Otherwise it runs the tutorial check, loads the
    /// window under the main screen at z 0 and pushes OnBackBtn as its first back handler. It runs
    /// Init before CreateMergeItems; nMergeLimit is still zero here, so slots are built when
    /// SetData picks a mode.
    /// </summary>
    public static EquipMergeWnd CreateEquipMergeWnd()
    {
        if (g_Instance != null)
        {
            return g_Instance;
        }

        TutorialWnd.RunTutorial(GData.PlayerParams.CheckTutorFlag(C2M_SendTutorFlag.TUTOR_FLAG.EquipMergeWnd));

        g_Instance = GData.dataLoadManager.LoadUI<EquipMergeWnd>("THSGUIEx/EquipWnd/EquipMergeWnd", true);
        g_Instance.transform.parent = MainScreenControll.g_Instance.transform;
        g_Instance.transform.localPosition = new Vector3(g_Instance.transform.localPosition.x, g_Instance.transform.localPosition.y, 0.0f);
        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
        g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.OnBackBtn);
        g_Instance.Init();
        g_Instance.CreateMergeItems();
        return g_Instance;
    }

    // 强化成功之后置灰战斗力显示
    private void SetSuccessActive(bool flag)
    {
        // While true, greys the army and shop buttons and disables their colliders; while false,
        // turns them white and enables them again. Only buttons currently active are touched, and
        // m_SuccessBG follows the flag.
        MainScreenControll node = MainScreenControll.g_Instance;
        if (node.m_DisAbleObj[(int)MainScreenControll.DisAbleObjName.ArmyButton].activeSelf)
        {
            GameObject obj = node.m_DisAbleObj[(int)MainScreenControll.DisAbleObjName.ArmyButton];
            UISprite[] mLabels = obj.GetComponentsInChildren<UISprite>();
            obj.GetComponent<BoxCollider>().enabled = !flag;
            foreach (UISprite label in mLabels)
            {
                label.color = flag ? Color.gray : Color.white;
            }
        }

        if (node.m_DisAbleObj[(int)MainScreenControll.DisAbleObjName.ShopButton].activeSelf)
        {
            GameObject obj = node.m_DisAbleObj[(int)MainScreenControll.DisAbleObjName.ShopButton];
            UISprite[] mSprites = obj.GetComponentsInChildren<UISprite>();
            UILabel[] mLabels = obj.GetComponentsInChildren<UILabel>();
            obj.GetComponent<BoxCollider>().enabled = !flag;
            foreach (UISprite sprite in mSprites)
            {
                sprite.color = flag ? Color.gray : Color.white;
            }

            foreach (UILabel label in mLabels)
            {
                label.color = flag ? Color.gray : Color.white;
            }
        }

        m_SuccessBG.SetActive(flag);
    }

    /// <summary>
    /// Requires m_SelectEquip to exist, which means the main picker has been opened at least once.
    /// </summary>
    public void Tutorial_EquipMargeWnd_FirstSelect()
    {
        m_SelectEquip.Tutorial_SelectEquip_FirstSelect();
        m_Main.SetActive(true);
        m_MergeItemsGrid.repositionNow = true;
    }
}
