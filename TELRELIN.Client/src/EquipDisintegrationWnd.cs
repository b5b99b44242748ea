/*
 * Runs the screen where the player picks one equip and breaks it down into materials for a money
 * cost. Create builds a single shared window, registers its back handler, resets the display units
 * and opens the equip picker; choosing an equip calls SetData, which fills the detail view and
 * then ShowGetItemUintAndCostMoney, which derives up to three material previews and the cost from
 * a rank-based table row. The OK button checks the equip and the money, then sends the breakdown
 * packet after a confirm popup. ShowGetItemData plays the result animation with the received
 * counts, and closing the result panel reopens the picker.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;

/// <summary>
/// The fields m_Item1..3 and m_TownEventXml hold state shared by three methods: the preview writes
/// it, and the result animation reads it for the same slots.
/// </summary>
public class EquipDisintegrationWnd : BaseWnd
{
    /// <summary>
    /// Single shared instance; Create returns it when it exists, so only one window is ever loaded
    /// through Create.
    /// </summary>
    public static EquipDisintegrationWnd g_Instance;
    public GameObject m_Main;

    public GameObject m_MainEquipObj;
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
    public UnityEngine.Transform m_EquipUnitTrans;
    public UnityEngine.Transform[] m_ItemUnitTransArray;
    /// <summary>
    /// Set from the table row's Val10 in the preview, and compared with the player's money before
    /// the breakdown is sent.
    /// </summary>
    protected int m_nNeedCostMoney;
    public UILabel m_NeedCost;

    public GameObject[] m_ItemLineS;

    public GameObject m_DisintegrationSuccess;
    public GameObject m_SuccessBG;
    public Transform[] m_ShowItemUnitTransArray;

    public GameObject m_OKBtn;

    public GameObject m_EffectMask;

    public GameObject m_HelpBnt;

    /// <summary> 当前持有金钱 </summary>
    [SerializeField]
    private UILabel m_NowMoneyLabel;

    /// <summary>
    /// Create分解装备成功消息时传递的数据
    /// </summary>
    [HideInInspector]
    public DB_EQUIP_DATA m_Equip;

    /// <summary>
    /// The equip picker; it stays null until the first OnClickMainEquip, and ShowGetItemData
    /// destroys it after a breakdown.
    /// </summary>
    protected SelectEquip m_SelectEquip;

    /// <summary>
    /// Display-only copy of the chosen equip; its collider is turned off when it is created, so it
    /// ignores clicks.
    /// </summary>
    private EquipUnit m_MainEquipUnit;


    protected override void Start()
    {
        UIEventListener.Get(m_OKBtn).onClick = OnClickOKBtn;
        UIEventListener.Get(m_DisintegrationSuccess).onClick = this.CloseDisintegrationSuccess;
        UIEventListener.Get(m_HelpBnt).onClick = OnClickHelpBnt;

        // The money label is filled once here; after that, only external calls to UpdateNowMoney
        // refresh it.
        UpdateNowMoney();
    }

    public void OnBackBtn(GameObject obj)
    {
        // A picker that exists but is hidden means the detail view is showing, so back returns to
        // the picker instead of closing the window.
        if (m_SelectEquip != null && !m_SelectEquip.gameObject.activeSelf)
        {
            OnClickMainEquip();
            // The handler is pushed again so that the next back press reaches this method once
            // more.
            g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.OnBackBtn);
        }
        else
        {
            Back();
            m_MainScreenControll.OpenMainScreen();
            // 调整SelectEquipWnd窗口的激活状态
            if (SelectEquipWnd.g_Instance != null)
            {
                SelectEquipWnd.g_Instance.SetActive(true);
            }
            // The window object is destroyed, so the next Open or Create loads a fresh one.
            Destroy(gameObject);
        }
    }


    /// <summary>
    /// Open and Resume behave the same way: they create the window on first use, otherwise
    /// reactivate a hidden one, and in both cases unlock the main screen.
    /// </summary>
    public override void Open()
    {
        if (g_Instance == null)
        {
            Create();
        }
        else if (g_Instance != null && !g_Instance.gameObject.activeInHierarchy)
        {
            g_Instance.SetActive(true);
        }
        MainScreenControll.SetLock(false);
    }

    public override void Resume()
    {
        if (g_Instance == null)
        {
            Create();
        }
        else if (g_Instance != null && !g_Instance.gameObject.activeInHierarchy)
        {
            g_Instance.SetActive(true);
        }
        MainScreenControll.SetLock(false);
    }

    public static EquipDisintegrationWnd Create()
    {
        if (g_Instance != null)
        {
            return g_Instance;
        }

        // The window is loaded from the UI prefab path and then its local z is forced to 0 while
        // its x and y are kept.
        g_Instance = GData.dataLoadManager.LoadUI<EquipDisintegrationWnd>("THSGUIEx/EquipWnd/EquipDisintegrationWnd", true);
        g_Instance.transform.localPosition = new Vector3(g_Instance.transform.localPosition.x,
            g_Instance.transform.localPosition.y, 0f);
        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
        g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.OnBackBtn);
        g_Instance.Init();
        // Init has to run first, because the picker opens at once and its selection fills the
        // units Init created.
        g_Instance.OnClickMainEquip();
        return g_Instance;
    }

    protected override void Init()
    {
        // The cost, the cached materials and the town event are cleared, so no values from an
        // earlier selection carry over.
        m_nNeedCostMoney = 0;
        m_NeedCost.text = string.Empty;
        m_TownEventXml = null;
        m_Item1 = null;
        m_Item2 = null;
        m_Item3 = null;

        CreateEquipUnit();
        CreateItemUnits();
    }

    void CreateEquipUnit()
    {
        // An existing unit is reset and reused rather than created again.
        if (m_MainEquipUnit != null)
        {
            m_MainEquipUnit.ResetData();
        }
        else
        {
            m_MainEquipUnit = EquipUnit.Create(m_EquipUnitTrans);
            m_MainEquipUnit.GetComponent<BoxCollider>().enabled = false;
            m_MainEquipUnit.SetActive(true);
        }
    }

    void CreateItemUnits()
    {
        for (int i = 0; i < m_ItemUnitTransArray.Length; i++)
        {
            // ElementAtOrDefault yields null past the end of the list, so the first call creates
            // one unit per transform and later calls only reset them.
            if (m_GetItemUnitS.ElementAtOrDefault(i) != null)
            {
                m_GetItemUnitS[i].ResetData();
            }
            else
            {
                var tmp = ItemUnit.Create(m_ItemUnitTransArray[i]);
                tmp.transform.localPosition = Vector3.zero;
                m_GetItemUnitS.Add(tmp);
            }
            // Each material unit gets an empty count label, styled and placed below the icon in a
            // fixed color.
            m_GetItemUnitS[i].SetNumberLabel(string.Empty);
            m_GetItemUnitS[i].m_Num.effectStyle = UILabel.Effect.None;
            m_GetItemUnitS[i].m_Num.transform.localPosition = new Vector3(0, -95, -10);
            m_GetItemUnitS[i].m_Num.color = new Color(7f / 255, 30f / 255, 57f / 255, 1f);
        }
    }

    #region  1、3号位置的选择裝備

    public void OnClickMainEquip(GameObject obj = null)
    {
        // A picker that is already visible is left as it is.
        if (m_SelectEquip != null && m_SelectEquip.gameObject.activeSelf)
        {
            return;
        }

        var showEquipS = GData.PlayerParams.GetNoSetEquipS();
        if (m_SelectEquip == null)
        {
            m_SelectEquip = SelectEquip.Create(SelectEquip.CreateType.EquipDisintegration, transform,
                new Vector3(0, 0, -300), 1, showEquipS);
            // The scroll slider is shown only when the list holds more than 12 equips; for
            // example, 13 equips show it and 12 hide it.
            if (m_SelectEquip.m_OrderEquipList.Count > 12)
            {
                m_SelectEquip.m_Slider.alpha = 1f;
            }
            else
            {
                m_SelectEquip.m_Slider.alpha = 0f;
            }
            m_SelectEquip.m_Slider.value = 0f;
        }
        else
        {
            m_SelectEquip.SetActive(true);
        }
        // The handlers are attached on every call, including when an existing picker is
        // reactivated.
        m_SelectEquip.m_LastWnd = gameObject;
        m_SelectEquip.OnClickItem += OnClickSelectMainEquip;
        m_SelectEquip.OnEmpty += OnClickEmptyEquip;
    }

    public void OnClickSelectMainEquip(SelectEquip obj, EquipUnit Equip)
    {
        if (Equip == null)
            return;

        var selectEquip = Equip.m_DBEquipData;
        if (selectEquip == null)
            return;

        // The equip is checked again against the current list from GetNoSetEquipS and must have
        // the high bit of flag clear; otherwise the click is ignored.
        if (!GData.PlayerParams.GetNoSetEquipS().Any(x => x.lUniqueID == selectEquip.lUniqueID) || (selectEquip.flag & 0x80000000u) != 0)
        {
            return;
        }

        SetData(selectEquip);
        m_Main.SetActive(true);
        m_SelectEquip.SetActive(false);
    }

    public void OnClickEmptyEquip(SelectEquip obj, EquipUnit Equip)
    {
        // Shows an alert with fixed message ids when the picker reports that there is nothing to
        // choose.
        PopupWnd.Create(3006u, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(2544u);
    }

    #endregion

    #region 选择装备之后

    /// <summary>
    /// 设置选择装备窗口
    /// </summary>
    ///<param name="dbEquipData"></param>
    public void SetData(DB_EQUIP_DATA dbEquipData)
    {
        // 初始化的时候把分解成功奇幻成消失
        m_DisintegrationSuccess.SetActive(false);
        // Also turns the two main-screen objects handled in SetSuccessActive back to white and
        // clickable.
        SetSuccessActive(false);
        _EQUIPDATA_ xmlEquip = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(dbEquipData.uEquipID);
        // If the equip has no table entry, the method returns before m_Equip is replaced, so the
        // previous selection stays.
        if (xmlEquip == null)
        {
            return;
        }
        // 保存数据库装备信息
        m_Equip = dbEquipData;

        m_EquipName.text = xmlEquip.pName;
        m_EquipLevel.text = "LV." + dbEquipData.cLevel;
        m_Main.SetActive(true);
        // 装备图标
        m_SelectEquipIcon.atlas = GData.dataLoadManager.LoadAtlas(xmlEquip.pFaceAtlas, false);
        m_SelectEquipIcon.spriteName = xmlEquip.GetEquipSpriteName(m_Equip.cRank);
        // 稀有度外框
        m_SelectEquipRank.spriteName = m_Equip.GetRankBigFrameName();
        // 装备元素背景
        m_SelectEquipBG.spriteName = m_Equip.GetEelmentBigBGName();
        m_EquipElement.spriteName = dbEquipData.GetEelmentResName();
        // 职业
        m_Profession.spriteName = xmlEquip.GetEquipIconName();

        // The previous frame effect is destroyed first, so at most one effect hangs on the rank
        // frame.
        if (m_EffectObj != null)
        {
            Destroy(m_EffectObj);
        }

        // With rank 5 and the exceed flag set, the first effect path is used; with the exceed flag
        // alone, the second; otherwise no effect is shown.
        if (m_Equip.cRank == 5 && m_Equip.bExceedFlag)
        {
            m_EffectObj = GData.CreateEffectObject("Data/par/Sys_effect/Frame/FrameBig_Rank6", m_SelectEquipRank.transform,
                                    0f, new Vector3(0f, 0f, -10f));
        }
        else if (m_Equip.bExceedFlag)
        {
            m_EffectObj = GData.CreateEffectObject("Data/par/Sys_effect/Frame/FrameBig_Exceed", m_SelectEquipRank.transform,
                                    0f, new Vector3(0f, 0f, -10f));
        }

        for (int i = 0; i < m_Rank.Length; i++)
        {
            // Sprite i is shown when i+1 <= cRank; for example, rank 3 shows sprites 0 to 2.
            if (i + 1 <= m_Equip.cRank)
            {
                m_Rank[i].SetActive(true);
            }
            else
            {
                m_Rank[i].SetActive(false);
            }
            // With five rank sprites, the fifth is hidden on every pass, whatever the rank.
            if (m_Rank.Length == 5)
            {
                m_Rank[4].SetActive(false);
            }
        }

        // Grow-up formula 5 switches the stat to the cure value and the "HEAL" sprite; every other
        // formula shows nAttack with "ATK".
        bool HealOrAtk = (dbEquipData.EquipData.cGrowUpFormula == 5);
        m_EquipATKSprite.spriteName = HealOrAtk ? "HEAL" : "ATK";
        m_EquipATKSprite.MakePixelPerfect();

        m_EquipATK.text = HealOrAtk ? dbEquipData.GetMagicBookCureAbility().ToString() : dbEquipData.nAttack.ToString();
        m_EquipDEF.text = dbEquipData.nDefense.ToString();

        m_NeedCost.text = string.Empty;

        if (m_MainEquipUnit != null)
        {
            m_MainEquipUnit.SetData(m_Equip);
            m_MainEquipUnit.ShowLevel();
        }

        var xmlVal = GData.PlayerParams.m_DBTownData;
        // The town event is kept only when the town data has the breakdown event type; its nValue
        // later raises the material counts.
        if (xmlVal.CheckEventType(_TOWN_EVENT_DATA_.Type.EquipBreakDown))
        {
            m_TownEventXml = _GAMEDATA_<uint, _TOWN_EVENT_DATA_>.GetData(xmlVal.unEventXID);
        }
        else
        {
            m_TownEventXml = null;
        }
        
        ShowGetItemUintAndCostMoney();
    }

    #endregion

    #region 3个材料

    private _ITEMDATA_ m_Item1;
    private _ITEMDATA_ m_Item2;
    private _ITEMDATA_ m_Item3;

    private _TOWN_EVENT_DATA_ m_TownEventXml;

    private GameObject m_EffectObj;

    private readonly List<ItemUnit> m_GetItemUnitS = new List<ItemUnit>();
    private readonly List<ItemUnit> m_ShowItemUnitS = new List<ItemUnit>();

    /// <summary>
    /// 装备分解   获得材料显示   ：2014.12.26
    /// </summary>
    void ShowGetItemUintAndCostMoney()
    {
        // 1 先隐藏所有的材料显示
        foreach (var item in m_GetItemUnitS)
        {
            // Everything is hidden first, so an early return below leaves no material from an
            // earlier equip on screen.
            item.SetActive(false);
        }
        foreach (var item in m_ItemLineS)
        {
            item.SetActive(false);
        }

        // 2 判断有没有选一个装备
        if (m_Equip == null)
        {
            return;
        }

        // 3 没有装备数据的话就返回
        _EQUIPDATA_ xmlEquip = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(m_Equip.uEquipID);
        if (xmlEquip == null)
        {
            return;
        }

        // 4 根据玩家装备的稀有度来读取_GAMEVAL_表
        _GAMEVAL_ xmlGame = _GAMEDATA_<uint, _GAMEVAL_>.GetData(10201u + m_Equip.cRank - 1);
        if (xmlGame == null)
        {
            return;
        }

        // Each row holds three item ids (Val1, Val4, Val7), each followed by its min/max count
        // pair, and the cost in Val10.
        m_Item1 = _GAMEDATA_<uint, _ITEMDATA_>.GetData((uint)xmlGame.Val1);
        m_Item2 = _GAMEDATA_<uint, _ITEMDATA_>.GetData((uint)xmlGame.Val4);
        m_Item3 = _GAMEDATA_<uint, _ITEMDATA_>.GetData((uint)xmlGame.Val7);

        string str = string.Empty;
        float efficiency = 1.0f;
        if (m_TownEventXml != null)
        {
            // For example, an event nValue of 20 gives an efficiency of 1.2, and a base range of 5
            // to 7 then becomes Ceiling(6.0) = 6 to Ceiling(8.4) = 9.
            efficiency += m_TownEventXml.nValue / 100f;
        }

        if (m_Item1 != null)
        {
            m_GetItemUnitS[0].SetData(m_Item1);
            m_GetItemUnitS[0].SetOnClickShowDetail();//设置道具ITEM onclick事件 显示道具详细信息
            var min1 = (int)Math.Ceiling(xmlGame.Val2 * efficiency);
            var max1 = (int)Math.Ceiling(xmlGame.Val3 * efficiency);
            m_GetItemUnitS[0].SetNumberLabel(string.Format(_STRINGDATA_.GetString(2885u), min1, max1) + str);
        }

        if (m_Item2 != null)
        {
            m_GetItemUnitS[1].SetData(m_Item2);
            m_GetItemUnitS[1].SetOnClickShowDetail();
            var min2 = (int)Math.Ceiling(xmlGame.Val5 * efficiency);
            var max2 = (int)Math.Ceiling(xmlGame.Val6 * efficiency);
            m_GetItemUnitS[1].SetNumberLabel(string.Format(_STRINGDATA_.GetString(2885u), min2, max2) + str);
        }

        if (m_Item3 != null)
        {
            m_GetItemUnitS[2].SetData(m_Item3);
            m_GetItemUnitS[2].SetOnClickShowDetail();
            var min3 = (int)Math.Ceiling(xmlGame.Val8 * efficiency);
            var max3 = (int)Math.Ceiling(xmlGame.Val9 * efficiency);
            m_GetItemUnitS[2].SetNumberLabel(string.Format(_STRINGDATA_.GetString(2885u), min3, max3) + str);
        }

        // 根据材料数目的排版
        if (m_Item2 == null && m_Item3 == null)
        {
            m_ItemUnitTransArray[0].localPosition = new Vector3(205f, -130, -10);
            m_ItemLineS[1].SetActive(true);
        }
        else if (m_Item3 == null)
        {
            m_ItemUnitTransArray[0].localPosition = new Vector3(-1f, -130, -10);
            m_ItemUnitTransArray[1].localPosition = new Vector3(411f, -130, -10);
            m_ItemLineS[0].SetActive(true);
            m_ItemLineS[2].SetActive(true);

        }
        else
        {
            m_ItemUnitTransArray[0].localPosition = new Vector3(-1f, -130, -10);
            m_ItemUnitTransArray[1].localPosition = new Vector3(205f, -130, -10);
            m_ItemUnitTransArray[2].localPosition = new Vector3(411f, -130, -10);
            m_ItemLineS[0].SetActive(true);
            m_ItemLineS[1].SetActive(true);
            m_ItemLineS[2].SetActive(true);
        }
        m_nNeedCostMoney = xmlGame.Val10;
        m_NeedCost.text = m_nNeedCostMoney.ToString();
    }

    #endregion

    #region 按分解按钮

    public void OnClickOKBtn(GameObject obj)
    {
        // The same check as at selection is repeated here, because the equip list can change while
        // this view is open.
        if (!GData.PlayerParams.GetNoSetEquipS().Any(x => x.lUniqueID == m_Equip.lUniqueID) ||
            (m_Equip.flag & 0x80000000u) != 0)
        {
            return;
        }

        if (GData.PlayerParams.m_lMoney < m_nNeedCostMoney)
        {
            PopupWnd.Create(3006u, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(451u);
            return;
        }

        // Runs only if the player confirms; it posts a packet that carries just the equip's unique
        // id.
        PopupWnd.Function func_yes = delegate
        {
            var getItemPacket = new C2M_EquipDisintegration();
            getItemPacket.lEquipID = m_Equip.lUniqueID;
            MainScreenControll.g_Instance.PostPacket(getItemPacket, true);
            return true;
        };

        var popupWnd1 = PopupWnd.Create(2542u, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Cost, func_yes);

        popupWnd1.SetCostData(511u, m_nNeedCostMoney, 2543u);
    }

    #endregion

    #region 分解成功回来

    /// <summary>
    /// getNums is read by slot index and must hold an entry for each of slots 0 to 2 whose material
    /// is non-null.
    /// </summary>
    public void ShowGetItemData(int[] getNums)
    {
        // 开启分解后的LOGO出场动画
        StartCoroutine(EffectMobllo(getNums));
        m_Main.SetActive(true);
        if (m_SelectEquip != null)
        {
            // Destroying the picker makes the null check in OnClickMainEquip true again, so a new
            // picker is built.
            Destroy(m_SelectEquip.gameObject);
        }
    }

    /// <summary>
    /// 播放完分解后出场动画
    /// </summary>
    /// <param name="getNums"></param>
    /// <returns></returns>
    IEnumerator EffectMobllo(int[] getNums)
    {
        SetSuccessActive(true);

        for (int i = 0; i < m_ShowItemUnitTransArray.Length; i++)
        {
            // The result units are reused in the same way as in CreateItemUnits, and all of them
            // start hidden.
            if (m_ShowItemUnitS.ElementAtOrDefault(i) != null)
            {
                m_ShowItemUnitS[i].ResetData();
            }
            else
            {
                var tmp = ItemUnit.Create(m_ShowItemUnitTransArray[i]);
                tmp.transform.localPosition = Vector3.zero;
                m_ShowItemUnitS.Add(tmp);
            }
            m_ShowItemUnitS[i].SetActive(false);
        }

        // The same cached materials as in the preview are used, so slot i of getNums is paired
        // with the item shown in preview slot i.
        if (m_Item1 != null)
        {
            m_ShowItemUnitS[0].SetData(m_Item1);
            m_ShowItemUnitS[0].SetNumber(getNums[0]);
            m_ShowItemUnitS[0].SetActive(true);
        }
        if (m_Item2 != null)
        {
            m_ShowItemUnitS[1].SetData(m_Item2);
            m_ShowItemUnitS[1].SetNumber(getNums[1]);
            m_ShowItemUnitS[1].SetActive(true);
        }
        if (m_Item3 != null)
        {
            m_ShowItemUnitS[2].SetData(m_Item3);
            m_ShowItemUnitS[2].SetNumber(getNums[2]);
            m_ShowItemUnitS[2].SetActive(true);
        }

        // 根据材料数目的排版
        if (m_Item2 == null && m_Item3 == null)
        {
            m_ShowItemUnitTransArray[0].localPosition = new Vector3(-3, -27, -10);
        }
        else if (m_Item3 == null)
        {
            m_ShowItemUnitTransArray[0].localPosition = new Vector3(-111, -27, -10);
            m_ShowItemUnitTransArray[1].localPosition = new Vector3(114, -27, -10);
        }
        else
        {
            m_ShowItemUnitTransArray[0].localPosition = new Vector3(-228, -27, -10);
            m_ShowItemUnitTransArray[1].localPosition = new Vector3(-3, -27, -10);
            m_ShowItemUnitTransArray[2].localPosition = new Vector3(221, -27, -10);
        }
        // The mask is shown only during the 1.2-second effect; after that, the clickable success
        // panel replaces it.
        m_EffectMask.SetActive(true);
        GData.CreateEffectObject("Data/par/Sys_effect/windows_effect/tbs_buyup2/tbs_buyup2", gameObject.transform, 1.5f, new Vector3(0, 0, -1850f));
        yield return new WaitForSeconds(1.2f);
        m_DisintegrationSuccess.SetActive(true);
        m_EffectMask.SetActive(false);
        yield break;
    }

    /// <summary>
    /// 分解完成  点击任意位置回到 1 3 号装备选择界面
    /// </summary>
    /// <param name="obj"></param>
    void CloseDisintegrationSuccess(GameObject obj)
    {
        // Reverses SetSuccessActive(true) before the picker is reopened.
        SetSuccessActive(false);
        m_DisintegrationSuccess.SetActive(false);
        m_Main.SetActive(true);
        // After a breakdown, the picker is rebuilt fresh, because ShowGetItemData destroyed the
        // old one. The window's back handler is still on the stack, so none is pushed for it.
        OnClickMainEquip();
    }

    #endregion

    // 按提示按钮显示说明框
    void OnClickHelpBnt(GameObject obj)
    {
        ExplanationWnd explanationWnd = ExplanationWnd.Create(gameObject.transform,
            ExplanationWnd.ExplanationType.EquipDisintegration);
        // The explanation box is made a child of this window and pushed forward to z -500.
        explanationWnd.transform.localPosition = new Vector3(0, 0, -500);
    }

    /// <summary>
    /// 更新当前的金钱数
    /// </summary>
    public void UpdateNowMoney()
    {
        m_NowMoneyLabel.text = GData.GetValueToString(GData.PlayerParams.m_lMoney);
    }
    /// <summary>
    /// For main-screen objects 6 and 7, only when they are active: true grays their sprites (and
    /// the labels of 7) and disables their colliders, and false restores white and enables them.
    /// </summary>
    private void SetSuccessActive(bool flag)
    {
        MainScreenControll tmp = MainScreenControll.g_Instance;
        if (tmp.m_DisAbleObj[6].activeSelf)
        {
            GameObject obj = tmp.m_DisAbleObj[6];
            UISprite[] uiSprites = obj.GetComponentsInChildren<UISprite>();
            obj.GetComponent<BoxCollider>().enabled = !flag;
            foreach (var item in uiSprites)
            {
                item.color = flag ? Color.gray : Color.white;
            }
        }
        if (tmp.m_DisAbleObj[7].activeSelf)
        {
            GameObject obj = tmp.m_DisAbleObj[7];
            UISprite[] uiSprites = obj.GetComponentsInChildren<UISprite>();
            UILabel[] uiLangles = obj.GetComponentsInChildren<UILabel>();
            obj.GetComponent<BoxCollider>().enabled = !flag;

            foreach (var item in uiSprites)
            {
                item.color = flag ? Color.gray : Color.white;
            }
            foreach (var item in uiLangles)
            {
                item.color = flag ? Color.gray : Color.white;
            }
        }
        // The success background follows the flag whatever the state of the two objects.
        m_SuccessBG.SetActive(flag);
    }
}
