/*
 * Drives the equipment rank-up window: the player picks a piece of equipment, sees its current and
 * next-rank preview with the materials and money needed, confirms, and a rank-up request is sent
 * to the server. CreateEquipRankUpWnd loads the single instance into g_Instance and pushes
 * OnBackBtn onto the main screen's back stack. OnClickMainEquip opens a SelectEquip list, and
 * choosing an entry calls SetData, which redraws everything and calls ShowRankUpNeed. OnRankUpOK
 * validates through CheckCanRankUpOrNot before confirming. ResetData receives the after-state
 * record and plays the result, while m_Equip still holds the before state until CloseRankUpSuccess
 * reloads it from PlayerParams.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class EquipRankUpWnd : BaseWnd
{
    /// <summary>
    /// Single instance assigned by CreateEquipRankUpWnd; Open, Resume and OnClickMainEquip all go
    /// through it.
    /// </summary>
    public static EquipRankUpWnd g_Instance;

    public GameObject m_BackBtn;
    public GameObject m_Main;
    public UISprite m_SelectEquipIcon;
    public UISprite m_SelectEquipRank;
    public UISprite m_SelectEquipBG;
    public UISprite m_EquipElement;
    public UISprite m_Profession;
    public UISprite[] m_Rank;
    public UILabel m_EquipName;
    public UILabel m_EquipLevel;
    public UISprite m_EquipATKSprite;
    public UILabel m_EquipATK;
    public UILabel m_EquipDEF;
    public GameObject m_LockBtn;
    public UISprite m_EquipLock;
    protected int m_nNeedCostMoney;
    public UILabel m_NeedCost;
    public UILabel m_WarnLabel;

    public UnityEngine.Transform m_BeforeEquipUnitTrans;
    public UnityEngine.Transform m_AfterEquipUnitTrans;
    private EquipUnit m_EquipBeforeUnit;
    private EquipUnit m_EquipAfterUnit;
    public UISprite m_MainArrow;
    public UILabel m_MaxRankLabel;

    public UISprite[] m_BeforeRank;
    public UISprite[] m_BeforeTotalRank;
    public UISprite[] m_AfterRank;
    public UISprite[] m_AfterTotalRank;

    public GameObject m_RankUpSuccess;
    public GameObject m_SuccessBG;
    public UnityEngine.Transform m_ShowBeforeUnitTrans;
    public UnityEngine.Transform m_ShowAfterUnitTrans;
    private EquipUnit m_ShowBeforeUnit;
    private EquipUnit m_ShowAfterUnit;
    public UISprite[] m_ShowBeforeRank;
    public UISprite[] m_ShowBeforeTotalRank;
    public UISprite[] m_ShowAfterRank;
    public UISprite[] m_ShowAfterTotalRank;
    public UISprite[] m_SpriteArrow;

    public UIGrid m_UnitGrid;
    public UnityEngine.Transform[] m_NeedItemUnitTrans;
    /// <summary>
    /// One ItemUnit per m_NeedItemUnitTrans slot, created lazily by CreateItemUnits, so position i
    /// in this list matches transform i.
    /// </summary>
    private List<ItemUnit> m_NeedItemUnitUnitS = new List<ItemUnit>();

    [HideInInspector]
    public DB_EQUIP_DATA m_Equip;
    public GameObject m_MainEquipObj;

    /// <summary>
    /// When true, a back press while the selector exists but is hidden reopens the selector instead
    /// of closing the window.
    /// </summary>
    public bool m_OpenSelect = true;

    public SelectEquip m_SelectEquip
    {
        get;
        protected set;
    }

    public GameObject m_RankUpOKBtn;

    public GameObject m_EffectMask;

    public GameObject m_MoneyInfoArea;

    /// <summary>
    /// Handle of the running AnimationArrow loop, kept so ShowResult can stop it before starting
    /// another; two loops would fight over the same arrow sprites.
    /// </summary>
    Coroutine m_AnimationArrow;
    /// <summary>
    /// Frame effect on the big icon; SetData destroys it before creating a new one, so at most one
    /// exists.
    /// </summary>
    GameObject m_EffectObj;

    public GameObject m_HelpBnt;

    public GameObject m_NowMoneyObj;
    public UILabel m_NowMoneyLabel;
    #region s
    /// <summary>
    /// The on-screen back button is hidden; back navigation instead goes through OnBackBtn, which
    /// is pushed onto m_BackEvent.
    /// </summary>
    protected override void Start()
    {
        m_BackBtn.SetActive(false);

        UIEventListener.Get(m_RankUpOKBtn).onClick = OnRankUpOK;
        UIEventListener.Get(m_LockBtn).onClick = OnClickLockBtn;
        UIEventListener.Get(m_RankUpSuccess).onClick = CloseRankUpSuccess;
        UIEventListener.Get(m_HelpBnt).onClick = OnClickHelpBnt;
    }

    public void OnBackBtn(GameObject obj)
    {
        // Returns to the selector when it exists but is hidden (and m_OpenSelect allows it), or
        // right after a rank-up result; the flag is then cleared so the next back press closes the
        // window through the else branch.
        if ((null != m_SelectEquip && false == m_SelectEquip.gameObject.activeSelf && m_OpenSelect ) || m_IsExceedSuccess)
        {
            OnClickMainEquip();
            m_IsExceedSuccess = false;
        }
        else
        {
            Back();
            m_MainScreenControll.OpenMainScreen();

            if (SelectEquipWnd.g_Instance != null)
            {
                SelectEquipWnd.g_Instance.SetActive(true);
            }

            Destroy(gameObject);
        }
    }

    #endregion

    #region Open/Resume
    /// <summary>
    /// Open and Resume behave identically: create the window if missing, reactivate it if hidden,
    /// and unlock the main screen in either case.
    /// </summary>
    public override void Open()
    {
        if (g_Instance == null)
        {
            CreateEquipRankUpWnd();
        }
        else if (g_Instance != null &&
            g_Instance.gameObject.activeInHierarchy == false)
        {
            g_Instance.SetActive(true);
        }
        MainScreenControll.SetLock(false);
    }

    public override void Resume()
    {
        if (g_Instance == null)
        {
            CreateEquipRankUpWnd();
        }
        else if (g_Instance != null &&
            g_Instance.gameObject.activeInHierarchy == false)
        {
            g_Instance.SetActive(true);
        }
        MainScreenControll.SetLock(false);
    }
    #endregion

    #region 成功結果
    /// <summary>
    /// Set by ResetData after each result so the following back press reopens the selector rather
    /// than closing the window.
    /// </summary>
    private bool m_IsExceedSuccess;
    /// <summary>
    /// The record passed in is the after state. At rank 5 EquipVaryAnimation is played with the
    /// material units and both records; otherwise ShowResult runs. m_Equip is not replaced here.
    /// </summary>
    public void ResetData(DB_EQUIP_DATA equip)
    {
        if (equip.cRank == 5)
        {
            EquipVaryAnimation.Create(gameObject.transform, m_NeedItemUnitUnitS,m_Equip, equip);
        }
        else
        {
            ShowResult(equip);
        }
        m_IsExceedSuccess = true;
    }

    public void ShowResult(DB_EQUIP_DATA equip)
    {
        // Once the Destroy below takes effect, Unity's null check reports m_SelectEquip as
        // missing, so the next OnClickMainEquip builds a fresh selector from the current
        // equipment.
        StartCoroutine(EffectMobllo(equip));
        m_Main.SetActive(true);

        if (m_SelectEquip != null)
        {
            Destroy(m_SelectEquip.gameObject);
        }

        if (null != m_AnimationArrow)
        {
            StopCoroutine(m_AnimationArrow);
        }

        m_AnimationArrow = StartCoroutine(AnimationArrow());
    }

    /// <summary>
    /// Reuses or creates the two display units with their colliders off so they can't be tapped.
    /// m_Equip fills the before unit and equip fills the after unit. The success panel appears only
    /// after the 1.1 s wait, so a tap can't close it while the effect is still playing.
    /// </summary>
    private IEnumerator EffectMobllo(DB_EQUIP_DATA equip)
    {
        SetSuccessActive(true);

        if (m_ShowBeforeUnit != null)
        {
            m_ShowBeforeUnit.ResetData();
        }
        else
        {
            m_ShowBeforeUnit = EquipUnit.Create(m_ShowBeforeUnitTrans);
            m_ShowBeforeUnit.GetComponent<BoxCollider>().enabled = false;
            m_ShowBeforeUnit.SetActive(true);
        }

        if (m_ShowAfterUnit != null)
        {
            m_ShowAfterUnit.ResetData();
        }
        else
        {
            m_ShowAfterUnit = EquipUnit.Create(m_ShowAfterUnitTrans);
            m_ShowAfterUnit.GetComponent<BoxCollider>().enabled = false;
            m_ShowAfterUnit.SetActive(true);
        }

        m_ShowBeforeUnit.SetData(m_Equip);
        m_ShowAfterUnit.SetData(equip);

        // Both frame rows are sized by the after record's cMaxRank, and both filled rows are
        // capped by m_Equip's cMaxRank.
        SetMaxStar(m_ShowBeforeTotalRank, equip.EquipData.cMaxRank);
        SetMaxStar(m_ShowAfterTotalRank, equip.EquipData.cMaxRank);
        SetStart(m_ShowBeforeRank, m_Equip.cRank, m_Equip.EquipData.cMaxRank);
        SetStart(m_ShowAfterRank, equip.cRank, m_Equip.EquipData.cMaxRank);

        // The mask covers the window while the effect plays and is removed when the tappable
        // success panel appears.
        m_EffectMask.SetActive(true);
        GData.CreateEffectObject("Data/par/Sys_effect/windows_effect/tbs_starup/tbs_starup", gameObject.transform, 1.5f, new Vector3(0, 0f, -1850f), layerName:"Main");
        yield return new WaitForSeconds(1.1f);
        m_RankUpSuccess.SetActive(true);
        m_EffectMask.SetActive(false);
    }

    private IEnumerator AnimationArrow()
    {
        // index steps 0,1,2,3,0… every 0.5 s. Arrows with i <= index are lit, except at index 3,
        // when all are off. With three arrows: one lit, two, three, none, then it repeats.
        int index = 0;
        while (true)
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
                index += 1;
            }

            // The loop never exits by itself; it ends via StopCoroutine in ShowResult or when
            // Unity stops the object's coroutines.
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Hides the success UI, then fetches the current copy of the equipment from PlayerParams by
    /// lUniqueID and redraws with it. If no match is found, the old m_Equip stays displayed.
    /// </summary>
    private void CloseRankUpSuccess(GameObject obj)
    {
        SetSuccessActive(false);
        m_RankUpSuccess.SetActive(false);
        var equip = GData.PlayerParams.m_Equips.Values.ToList().Find((r) => { return r.lUniqueID == m_Equip.lUniqueID; });
        if(equip != null)
        {
            m_Equip = equip;
            SetData(m_Equip);
        }
    }

    /// <summary>
    /// Instantiates the loaded prefab under trans at offset mobile, moves it to the Main layer and
    /// attaches a render queue controller, then returns the instance.
    /// </summary>
    GameObject SpecialEffect(string effectName,Transform trans,Vector3 mobile)
    {
        GameObject effect;

        effect = GameObject.Instantiate(GData.dataLoadManager.LoadObject(effectName)) as GameObject;
        GameMainObject.InitTransform(trans, effect.transform, mobile);
        NGUITools.SetLayer(effect, LayerMask.NameToLayer("Main"));
        RenderQueueController.AddRenderQueueController(effect);

        return effect;
    }
    #endregion

    #region 設定資料顯示
    /// <summary>
    /// Main redraw. If no static equipment data exists for uEquipID, it returns after only hiding
    /// the success UI, leaving m_Equip unchanged. Otherwise it fills the header, stars and
    /// before/after units, builds the next-rank preview, shows the material needs, and optionally
    /// plays the rank animation.
    /// </summary>
    public void SetData(DB_EQUIP_DATA dbEquipData)
    {
        m_RankUpSuccess.SetActive(false);
        SetSuccessActive(false);
        var equipData = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._EQUIPDATA_>.GetData(dbEquipData.uEquipID);
        if (equipData == null)
            return;
        m_NowMoneyLabel.text = GData.GetValueToString(GData.PlayerParams.m_lMoney);

        // m_Equip is assigned only after the static data lookup succeeds.
        m_Equip = dbEquipData;        
        m_EquipName.text = equipData.pName;
        m_EquipLevel.text = "LV." + dbEquipData.cLevel;
        m_Main.SetActive(true);

        // 圖片
        m_SelectEquipIcon.atlas = GData.dataLoadManager.LoadAtlas(equipData.pFaceAtlas);
        m_SelectEquipIcon.spriteName = equipData.GetEquipSpriteName(m_Equip.cRank);
        // 邊框
        m_SelectEquipRank.spriteName = m_Equip.GetRankBigFrameName();
        // 底圖
        m_SelectEquipBG.spriteName = m_Equip.GetEelmentBigBGName();
        // 屬性
        m_EquipElement.spriteName = m_Equip.GetEelmentResName();
        // 職業
        m_Profession.spriteName = equipData.GetEquipIconName();

        if (m_EffectObj != null)
            Destroy(m_EffectObj);

        // An exceeded item at rank 5 gets the Rank6 frame, other exceeded items get the Exceed
        // frame, and items that are not exceeded get no frame effect.
        if ((m_Equip.cRank == 5) && m_Equip.bExceedFlag == true)
        {
            m_EffectObj = GData.CreateEffectObject("Data/par/Sys_effect/Frame/FrameBig_Rank6",
                m_SelectEquipRank.transform, 0f, new Vector3(0f, 0f, -10f), layerName: "Main");
        }
        else if (m_Equip.bExceedFlag == true)
        {
            m_EffectObj = GData.CreateEffectObject("Data/par/Sys_effect/Frame/FrameBig_Exceed",
                m_SelectEquipRank.transform, 0f, new Vector3(0f, 0f, -10f), layerName: "Main");
        }

        //是回覆魔法書嗎
        bool isHealMagicBook = m_Equip.EquipData.cGrowUpFormula == 5;

        // cGrowUpFormula 5 switches the attack row to a HEAL icon showing the cure ability instead
        // of nAttack.
        m_EquipATKSprite.spriteName = isHealMagicBook ? "HEAL" : "ATK";
        m_EquipATKSprite.MakePixelPerfect();
        m_EquipATK.text = isHealMagicBook ? m_Equip.GetMagicBookCureAbility().ToString() : m_Equip.nAttack.ToString();
        m_EquipDEF.text = m_Equip.nDefense.ToString();

        // Only the top bit of flag is tested. This file updates the lock sprite only here, so a
        // lock toggle shows after the next SetData.
        if((m_Equip.flag & 0x80000000) != 0)    // 是否裝備上鎖
            m_EquipLock.spriteName = "Lock_On";
        else
            m_EquipLock.spriteName = "Lock_Off";

        // String 2927 is formatted with the equipment name and its level limit.
        m_WarnLabel.text = string.Format(TELRELIN.GameData._STRINGDATA_.GetString(2927u), m_Equip.EquipData.pName, m_Equip.GetLevelLimit());

        // Frame rows show the maximum star count; the filled rows set below show the actual rank
        // within it.
        SetMaxStar(m_BeforeTotalRank, m_Equip.EquipData.cMaxRank);
        SetMaxStar(m_AfterTotalRank, m_Equip.EquipData.cMaxRank);

        SetStart(m_Rank, m_Equip.cRank, m_Equip.EquipData.cMaxRank);

        CreateItemUnits();
        CreateEquipUnits();

        // The before unit shows the live record with its level on the mark label.
        m_EquipBeforeUnit.SetData(m_Equip);
        m_EquipBeforeUnit.m_MarkLabel.text = "LV." + m_Equip.cLevel;
        m_EquipBeforeUnit.ShowLevel();

        SetStart(m_BeforeRank, m_Equip.cRank, m_Equip.EquipData.cMaxRank);

        // A fresh record stands in for the next rank. It carries only id, element rank, element,
        // rank + 1 and the exceed flag, and other fields stay at their defaults.
        DB_EQUIP_DATA next = new DB_EQUIP_DATA();
        // A preview is offered only below rank 5 and below cMaxRank. Otherwise next keeps cRank 0,
        // so the hidden after unit gets a default record and SetStart hides all its stars.
        if (m_Equip.cRank < 5 && m_Equip.cRank < m_Equip.EquipData.cMaxRank)
        {
            // With a preview, the before unit sits left of the arrow; at maximum rank it moves to
            // x 145 and stands alone.
            m_BeforeEquipUnitTrans.localPosition = new Vector3(-105f, 113, -30f);
            m_AfterEquipUnitTrans.SetActive(true);
            m_MainArrow.SetActive(true);
            m_MaxRankLabel.SetActive(false);
            m_WarnLabel.SetActive(true);

            next.uEquipID = m_Equip.uEquipID;
            next.cElementRank = m_Equip.cElementRank;
            next.cElement = m_Equip.cElement;
            // Example: rank 3 gives a preview at rank 4.
            next.cRank = (byte)(m_Equip.cRank + 1);
            next.bExceedFlag = m_Equip.bExceedFlag;
            m_MoneyInfoArea.SetActive(true);
            m_RankUpOKBtn.SetActive(true);
        }
        else
        {
            m_BeforeEquipUnitTrans.localPosition = new Vector3(145f, 113, -30f);
            m_AfterEquipUnitTrans.SetActive(false);
            m_MainArrow.SetActive(false);
            m_MaxRankLabel.SetActive(true);
            m_WarnLabel.SetActive(false);
            m_MoneyInfoArea.SetActive(false);
            m_RankUpOKBtn.SetActive(false);
        }

        m_EquipAfterUnit.SetData(next);
        SetStart(m_AfterRank, next.cRank, m_Equip.EquipData.cMaxRank);

        // Cleared before ShowRankUpNeed, which fills it with the cost only when the equipment can
        // still rank up; OnRankUpOK later parses this text.
        m_NeedCost.text = string.Empty;

        ShowRankUpNeed();
        if (GData.IsEquipRank)
        {
            // The same record is passed as both before and after.
            EquipVaryAnimation.Create(gameObject.transform, m_NeedItemUnitUnitS, m_Equip, m_Equip);
        }
    }

    /// <summary>
    /// 產生裝備
    /// </summary>
    private void CreateEquipUnits()
    {
        // Runs on every SetData: existing units are cleared and reused, and missing ones are
        // created under their transforms with their colliders off.
        if (m_EquipBeforeUnit != null)
        {
            m_EquipBeforeUnit.ResetData();
        }
        else
        {
            m_EquipBeforeUnit = EquipUnit.Create(m_BeforeEquipUnitTrans);
            m_EquipBeforeUnit.GetComponent<BoxCollider>().enabled = false;
            m_EquipBeforeUnit.SetActive(true);
        }

        if (m_EquipAfterUnit != null)
        {
            m_EquipAfterUnit.ResetData();
        }
        else
        {
            m_EquipAfterUnit = EquipUnit.Create(m_AfterEquipUnitTrans);
            m_EquipAfterUnit.GetComponent<BoxCollider>().enabled = false;
            m_EquipAfterUnit.SetActive(true);
        }
    }

    /// <summary>
    /// 產生道具 
    /// </summary>
    private void CreateItemUnits()
    {
        // ElementAtOrDefault yields null past the end of the list, so missing slots are appended
        // in order. After the first call the list count equals m_NeedItemUnitTrans.Length, and
        // existing units only have their multi-selection cleared.
        for (int i = 0; i < m_NeedItemUnitTrans.Length; i++)
        {
            if (m_NeedItemUnitUnitS.ElementAtOrDefault(i) != null)
            {
                m_NeedItemUnitUnitS[i].SetMutiCancelSelect();
            }
            else
            {
                ItemUnit unit = ItemUnit.Create(m_NeedItemUnitTrans[i]);
                unit.transform.localPosition = Vector3.zero;
                m_NeedItemUnitUnitS.Add(unit);
            }
        }
    }

    /// <summary>
    /// 瀏覽星星//
    /// </summary>
    private void SetStart(UISprite[] starts, byte rank, byte maxRank)
    {
        for (int i = 0; i < starts.Length; i++)
        {
            // Star i is lit when it is below both rank and maxRank. Example: rank 3, max 5, six
            // sprites: stars 0–2 on, 3–5 off. Rank 0 hides them all.
            if (i < rank && i < maxRank)
            {
                starts[i].SetActive(true);
            }
            else
            {
                starts[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// 裝備最大的星星數
    /// </summary>
    private void SetMaxStar(UISprite[] starFrames, byte maxRank)
    {
        for (int i = 0; i < starFrames.Length; i++)
        {
            // Example: maxRank 4 shows the first four frames and hides the rest.
            starFrames[i].SetActive(i < maxRank);
        }
    }

    /// <summary>
    /// 裝備需求的材料數量顯示
    /// </summary>
    public void ShowRankUpNeed()
    {
        // All units are hidden first, so every early return below leaves no stale material from
        // the previous equipment.
        foreach (var unit in m_NeedItemUnitUnitS)
        {
            unit.SetActive(false);
        }

        if (m_Equip == null) return;
        if (m_Equip.cRank >= m_Equip.EquipData.cMaxRank)
            return;

        var equipData = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._EQUIPDATA_>.GetData(m_Equip.uEquipID);
        if (equipData == null)
            return;

        var varData = new TELRELIN.GameData._GAMEVAL_();
        TELRELIN.GameData._ITEMDATA_ heroFeel = null;
        if (equipData.uExclusiveHero != 0)
        {
            // The cost row key depends on the rank. Exclusive-hero equipment uses 10701 + rank − 1
            // and the rest use 10601 + rank − 1; rank 2 non-exclusive reads row 10602. The hero
            // item is the first item of cType 21 whose uParam3[0] equals the exclusive hero id.
            varData = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._GAMEVAL_>.GetData((uint)(10701 + (m_Equip.cRank - 1)));

            heroFeel = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._ITEMDATA_>.GetDataList().Where(x => x.cType == 21).FirstOrDefault(x => x.uParam3[0] == equipData.uExclusiveHero);
        }
        else
        {
            varData = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._GAMEVAL_>.GetData((uint)(10601 + (m_Equip.cRank - 1)));
        }

        //資料不存在
        if (varData == null)
            return;

        for (int i = 0; i < m_NeedItemUnitUnitS.Count; i++)
        {
            m_NeedItemUnitUnitS[i].ResetData();
            m_NeedItemUnitUnitS[i].SetActive(false);
        }

        // needItemList, haveItem and needNum are parallel by position. Slot 0 is the hero item or
        // item 106, slots 1 and 2 are items 107 and 108, and slots 3–5 are the items whose ids are
        // in Val4, Val6 and Val8. The counts come from Val1, Val2, Val3, Val5, Val7 and Val9.
        List<TELRELIN.GameData._ITEMDATA_> needItemList = new List<TELRELIN.GameData._ITEMDATA_>();

        if (equipData.uExclusiveHero != 0)
        {
            needItemList.Add(heroFeel);
        }
        else
        {
            needItemList.Add(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._ITEMDATA_>.GetData(106u));
        }

        needItemList.Add(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._ITEMDATA_>.GetData(107u));
        needItemList.Add(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._ITEMDATA_>.GetData(108u));
        needItemList.Add(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._ITEMDATA_>.GetData((uint)varData.Val4));
        needItemList.Add(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._ITEMDATA_>.GetData((uint)varData.Val6));
        needItemList.Add(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._ITEMDATA_>.GetData((uint)varData.Val8));

        List<DB_ITEM_DATA> haveItem = new List<DB_ITEM_DATA>();
        if (equipData.uExclusiveHero != 0)
        {
            if (heroFeel != null)
            {
                // FirstOrDefault adds null when the player owns none of an item; the display loop
                // treats null as zero owned.
                haveItem.Add(GData.PlayerParams.m_Items.Values.FirstOrDefault(x => x.ItemData.id == heroFeel.id));
            }
        }
        else
        {
            haveItem.Add(GData.PlayerParams.m_Items.Values.FirstOrDefault(x => x.ItemData.id == 106u));

        }
        haveItem.Add(GData.PlayerParams.m_Items.Values.FirstOrDefault(x => x.ItemData.id == 107u));
        haveItem.Add(GData.PlayerParams.m_Items.Values.FirstOrDefault(x => x.ItemData.id == 108u));
        haveItem.Add(GData.PlayerParams.m_Items.Values.FirstOrDefault(x => x.ItemData.id == varData.Val4));
        haveItem.Add(GData.PlayerParams.m_Items.Values.FirstOrDefault(x => x.ItemData.id == varData.Val6));
        haveItem.Add(GData.PlayerParams.m_Items.Values.FirstOrDefault(x => x.ItemData.id == varData.Val8));

        List<int> needNum = new List<int>();
        needNum.Add(varData.Val1);
        needNum.Add(varData.Val2);
        needNum.Add(varData.Val3);
        needNum.Add(varData.Val5);
        needNum.Add(varData.Val7);
        needNum.Add(varData.Val9);

        // index advances only for shown materials, so skipped slots leave no gaps. Example: counts
        // [1, 0, 2, …] put the third material into unit 1.
        int index = 0;
        //道具需求數量調整
        for (int i = 0; i < needItemList.Count; i++)
        {
            // A slot is skipped when its count is zero or its item data is missing.
            if (needNum[i] <= 0 || needItemList.ElementAtOrDefault(i) == null)
                continue;

            m_NeedItemUnitUnitS[index].SetData(needItemList[i]);
            m_NeedItemUnitUnitS[index].SetOnClickShowDetail();
            m_NeedItemUnitUnitS[index].SetRankFrameEffect(m_NeedItemUnitTrans[index].transform.localScale.x);
            m_NeedItemUnitUnitS[index].m_ItemPic.color = Color.white;
            m_NeedItemUnitUnitS[index].m_ElementBg.color = Color.white;
            m_NeedItemUnitUnitS[index].m_FrameBg.color = Color.white;

            if (haveItem.ElementAtOrDefault(i) == null)
            {
                // No owned stack: the unit shows a red 0 over the needed count, with the icon
                // grayed.
                m_NeedItemUnitUnitS[index].SetNumberLabel("[FF0000]0[-]/" + needNum[i]);
                m_NeedItemUnitUnitS[index].m_ItemPic.color = Color.gray;
                m_NeedItemUnitUnitS[index].m_ElementBg.color = Color.gray;
                m_NeedItemUnitUnitS[index].m_FrameBg.color = Color.gray;
            }
            else
            {
                string num = string.Empty;
                //道具是否足夠
                if (haveItem[i].Num >= needNum[i])
                {
                    num = "[FFFFFF]" + haveItem[i].Num + "[-]/" + needNum[i];
                }
                else
                {
                    num = "[FF0000]" + haveItem[i].Num + "[-]/" + needNum[i];
                    m_NeedItemUnitUnitS[index].m_ItemPic.color = Color.gray;
                    m_NeedItemUnitUnitS[index].m_ElementBg.color = Color.gray;
                    m_NeedItemUnitUnitS[index].m_FrameBg.color = Color.gray;
                }
                m_NeedItemUnitUnitS[index].SetNumberLabel(num);
            }

            m_NeedItemUnitUnitS[index].SetActive(true);

            index += 1;
        }

        int m_nNeedCostMoney = 0;
        // Ranks 1–5 read Val1–Val5 of row 10504, and any other rank costs 0. CheckRankUpCost
        // repeats the same table lookup.
        switch (m_Equip.cRank)
        {
            case 1:
                m_nNeedCostMoney = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._GAMEVAL_>.GetData(10504u).Val1;
                break;
            case 2:
                m_nNeedCostMoney = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._GAMEVAL_>.GetData(10504u).Val2;
                break;
            case 3:
                m_nNeedCostMoney = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._GAMEVAL_>.GetData(10504u).Val3;
                break;
            case 4:
                m_nNeedCostMoney = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._GAMEVAL_>.GetData(10504u).Val4;
                break;
            case 5:
                m_nNeedCostMoney = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._GAMEVAL_>.GetData(10504u).Val5;
                break;
            default:
                m_nNeedCostMoney = 0;
                break;
        }

        m_NeedCost.text = m_nNeedCostMoney.ToString();

        m_UnitGrid.repositionNow = true;
        // Shifts the grid left by 90 for each material beyond the first. Example: four positive
        // counts give 3, so x = −2 − 270 = −272. Counts are taken from needNum, even for slots
        // whose item data was missing.
        int repositionCount = needNum.Where(x => x > 0).ToList().Count - 1;
        m_UnitGrid.transform.localPosition = new Vector3(-2f + (-90f * repositionCount), -6f, -5f);
    }

    /// <summary>
    /// 打開選擇裝備
    /// </summary>
    public void OnClickMainEquip(GameObject obj = null)
    {
        // Does nothing while the selector is already visible.
        if (m_SelectEquip != null && m_SelectEquip.gameObject.activeSelf == true)
            return;

        List<DB_EQUIP_DATA> equips = new List<DB_EQUIP_DATA>();

        foreach (var equip in GData.PlayerParams.m_Equips.Values)
        {
            // Drops equipment at rank 5 or higher, and equipment at its cMaxRank when static data
            // is present. Equipment with no static data stays unless its rank is 5 or above.
            if (equip.cRank >= 5 || (equip.EquipData != null && equip.cRank >= equip.EquipData.cMaxRank))
                continue;
            equips.Add(equip);
        }
        

        if (m_SelectEquip == null)
        {
            // The candidate list is handed over only when the selector is created; a reused
            // selector is just reactivated.
            m_SelectEquip = SelectEquip.Create(SelectEquip.CreateType.EquipUpgrade, transform, new Vector3(0f, 0f, -300f),1,equips);
        }
        else
        {
            m_SelectEquip.SetActive(true);
        }

        m_SelectEquip.m_LastWnd = gameObject;
        m_SelectEquip.OnClickItem += OnClickSelectMainEquip;
        // Re-arms the back handler so the next back press goes through OnBackBtn, which chooses
        // between the selector and closing.
        g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.OnBackBtn);
    }

    public void OnClickSelectMainEquip(SelectEquip obj,EquipUnit Equip)
    {
        // Units with no database record are ignored; otherwise the window is redrawn and the
        // selector hidden.
        DB_EQUIP_DATA equip = Equip.m_DBEquipData;

        if (equip == null)
            return;
        SetData(equip);

        //Draw Equip
        m_Main.SetActive(true);
        m_SelectEquip.SetActive(false);
    }

    /// <summary>
    /// 升階
    /// </summary>
    public void OnRankUpOK(GameObject obj)
    {
        int m_nNeedCostMoney = 0;
        //資料確認
        if (CheckCanRankUpOrNot() && int.TryParse(m_NeedCost.text, out m_nNeedCostMoney))
        {
            PopupWnd.Function OKFun = () =>
            {
                // The request sent on confirm carries only the equipment's unique id.
                TELRELIN.Network.Protocols.GameClient.GameServer.C2M_RankUpEquip send = new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_RankUpEquip();
                send.lEquipUID = m_Equip.lUniqueID;
                MainScreenControll.g_Instance.PostPacket(send,true);

                return true;
            };

            var popWnd = PopupWnd.Create(2879u, PopupWnd.MainType.Confirm, 
                PopupWnd.MinorType.Cost, OKFun);

            // The confirm popup is set up to show the parsed cost alongside ids 511 and 2880.
            popWnd.SetCostData(511u, m_nNeedCostMoney, 2880u);
        }
    }

    /// <summary>
    /// Checks run in order: materials, level limit, rank cap, money. The first failure shows its
    /// alert and returns false, so only one message appears.
    /// </summary>
    private bool CheckCanRankUpOrNot()
    {
        //材料檢查
        if (!GData.PlayerParams.CheckRankUpNeedItem(m_Equip))
        {
            PopupWnd.Create(3006u, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message)
                .SetMessageData(2520u);
            return false;
        }

        //限制
        if (m_Equip.cLevel < m_Equip.GetLevelLimit())
        {
            string messageText = string.Format(TELRELIN.GameData._STRINGDATA_.GetString(540u), m_Equip.GetLevelLimit());
            PopupWnd.Create(3006u, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message)
                .SetMessageData(messageText);
            return false;
        }

        if (m_Equip.cRank == 5 || m_Equip.cRank >= m_Equip.EquipData.cMaxRank)
        {
            PopupWnd.Create(3006u, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message)
                .SetMessageData(2531u);
            return false;
        }
        if (!CheckRankUpCost())
        {
            PopupWnd.Create(3006u, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message)
                .SetMessageData(451u);
            return false;
        }

        return true;
    }

    /// <summary>
    /// 金額是否足夠
    /// </summary>
    private bool CheckRankUpCost()
    {
        // Recomputes the cost from the table rather than reading the label, and returns false only
        // when m_lMoney is below it. A rank outside 1–5 costs 0 and passes.
        bool canRankUp = true;

        int m_nNeedCostMoney = 0;
        switch (m_Equip.cRank)
        {
            case 1:
                m_nNeedCostMoney = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._GAMEVAL_>.GetData(10504u).Val1;
                break;
            case 2:
                m_nNeedCostMoney = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._GAMEVAL_>.GetData(10504u).Val2;
                break;
            case 3:
                m_nNeedCostMoney = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._GAMEVAL_>.GetData(10504u).Val3;
                break;
            case 4:
                m_nNeedCostMoney = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._GAMEVAL_>.GetData(10504u).Val4;
                break;
            case 5:
                m_nNeedCostMoney = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._GAMEVAL_>.GetData(10504u).Val5;
                break;
            default:
                m_nNeedCostMoney = 0;
                break;
        }
        if (GData.PlayerParams.m_lMoney < m_nNeedCostMoney)
        {
            canRankUp = false;
        }
        return canRankUp;
    }

    /// <summary>
    /// 鎖定裝備
    /// </summary>
    private void OnClickLockBtn(GameObject go)
    {
        // Only sends the lock toggle for this equipment's unique id; the lock sprite is not
        // changed here.
        TELRELIN.Network.Protocols.GameClient.GameServer.C2M_EquipLock stwitch = new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_EquipLock();
        stwitch.lEquip = m_Equip.lUniqueID;
        MainScreenControll.g_Instance.PostPacket(stwitch,true);
    }

    /// <summary>
    /// 解説
    /// </summary>
    private void OnClickHelpBnt(GameObject obj)
    {
        // z −500 places the help popup in front of the window.
        var popWnd = ExplanationWnd.Create(gameObject.transform, ExplanationWnd.ExplanationType.EquipRankUp);
        popWnd.transform.localPosition = new Vector3(0f, 0f, -500f);
    }
    #endregion

    private void SetSuccessActive(bool flag)
    {
        // While the success UI is shown, main screen objects 6 and 7, if active, lose their
        // collider and turn gray (object 7 also grays its labels). Passing false restores white
        // and re-enables the colliders. Inactive objects are left alone.
        if (MainScreenControll.g_Instance.m_DisAbleObj[6].activeSelf)
        {
            GameObject hoted = MainScreenControll.g_Instance.m_DisAbleObj[6];
            UISprite[] sprite = hoted.GetComponentsInChildren<UISprite>();

            hoted.GetComponent<BoxCollider>().enabled = !flag;

            foreach (var item in sprite)
            {
                item.color = flag ? Color.gray : Color.white;
            }
        }

        if (MainScreenControll.g_Instance.m_DisAbleObj[7].activeSelf)
        {
            GameObject hoted = MainScreenControll.g_Instance.m_DisAbleObj[7];
            UISprite[] sprite = hoted.GetComponentsInChildren<UISprite>();
            UILabel[] label = hoted.GetComponentsInChildren<UILabel>();

            hoted.GetComponent<BoxCollider>().enabled = !flag;

            foreach (var item in sprite)
            {
                item.color = flag ? Color.gray : Color.white;
            }

            foreach (var item in label)
            {
                item.color = flag ? Color.gray : Color.white;
            }
        }

        // The success background follows the same flag.
        m_SuccessBG.SetActive(flag);
    }

    #region Init/Create
    public static EquipRankUpWnd CreateEquipRankUpWnd()
    {
        // Returns the existing instance, so at most one window is built.
        if (g_Instance != null)
            return g_Instance;

        // The tutorial check runs before the window prefab is loaded.
        TutorialWnd.RunTutorial(GData.PlayerParams.CheckTutorFlag(
            TELRELIN.Network.Protocols.GameClient.GameServer.C2M_SendTutorFlag.TUTOR_FLAG.EquipRankUpWnd));

        g_Instance = GData.dataLoadManager.LoadUI<EquipRankUpWnd>("THSGUIEx/EquipWnd/EquipRankUpWnd", true);
        // Forces z to 0 while keeping the loaded x and y.
        g_Instance.transform.localPosition = new Vector3(g_Instance.transform.localPosition.x, g_Instance.transform.localPosition.y, 0f);

        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
        // Pushing OnBackBtn here makes the first back press after opening go through this window.
        g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.OnBackBtn);

        g_Instance.Init();

        return g_Instance;
    }

    public void Tutorial_EquipRankUpWnd_FirstSelect()
    {
        // Relies on m_SelectEquip having been created earlier by OnClickMainEquip.
        m_SelectEquip.Tutorial_SelectEquip_FirstSelect();
        m_Main.SetActive(true);
    }
    #endregion


}
