/*
 * Drives the screen that gives a piece of equipment an element, built on NGUI widgets.
 * CreateEquipUpdateElementWnd loads the window as the singleton g_Instance and registers OnBackBtn
 * on the main screen's back-event stack. OnClickMainEquip opens a SelectEquip list of equipment
 * without an element, and a pick flows through OnClickSelectMainEquip into SetData, which fills
 * the panel and rebuilds five UpdateElementUnit rows. OnUpdateEquipElement checks materials and
 * posts C2M_EquipUpdateElement after a confirm popup, and ResetData plays a before/after result
 * panel. m_Equip is the shared current equipment and must be set by SetData before a request, lock
 * or result can use it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class EquipUpdateElementWnd : BaseWnd
{
    /// <summary>
    /// Singleton reference filled by CreateEquipUpdateElementWnd; Open and Resume create the window
    /// only while this is null, otherwise they reactivate the existing object.
    /// </summary>
    public static EquipUpdateElementWnd g_Instance = null;

    public GameObject m_BackBtn = null;
    public GameObject m_Main = null;

    #region 主装备

    public GameObject m_MainEquipObj = null;
    public UILabel m_EquipName = null;
    public UILabel m_EquipLevel = null;
    public UISprite m_SelectEquipIcon = null;
    public UISprite m_SelectEquipRank = null;
    public UISprite m_SelectEquipBG = null;

    public UISprite m_Profession = null;
    public UISprite m_EquipElement = null;
    /// <summary>
    /// Rank star sprites; SetData shows the first cRank of them, but with exactly five entries the
    /// fifth is always hidden, so cRank 5 lights only four.
    /// </summary>
    public UISprite[] m_Rank;
    public UISprite m_EquipATKSprite = null;
    public UILabel m_EquipATK = null;
    public UILabel m_EquipDEF = null;
    public GameObject m_LockBtn = null;
    public UISprite m_EquipLock = null;

    #endregion

    #region 元素装备

    /// <summary>
    /// Five element rows rebuilt by SetElementList on each SetData; row i is given type index i +
    /// 1, so the types run 1 to 5.
    /// </summary>
    protected UpdateElementUnit[] m_UpdateEleS = new UpdateElementUnit[5];
    public UIGrid m_Grid = null;
    public UISlider m_Slider = null;

    #endregion

    /// <summary>
    /// 当前选择的装备
    /// </summary>
    [HideInInspector]
    public DB_EQUIP_DATA m_Equip = null;

    /// <summary>
    /// 属性装备选择界面
    /// </summary>
    public SelectEquip m_SelectEquip
    {
        get;
        protected set;
    }

    //------------------------------------------
    // 升级属性成功显示
    //-------------------------------------------
    public GameObject m_EquipElementResultBtn = null;
    public GameObject m_UpdateElementSuccess = null;

    public GameObject m_SuccessBG = null;

    public Transform m_ShowBeforeUnitTrans = null;
    public Transform m_ShowAfterUnitTrans = null;
    private EquipUnit m_ShowBeforeUnit = null;
    private EquipUnit m_ShowAfterUnit = null;

    public UISprite m_BeforeElementIcon = null;
    public UILabel m_BeforeElementLabel = null;

    public UISprite m_AfterElementIcon = null;
    public UILabel m_AfterElementLabel = null;

    public UISprite[] m_SpriteArrow;

    public GameObject m_EffectMask = null;
    private Coroutine m_AnimationArrow = null;

    private GameObject m_EffectObj;

    public GameObject m_HelpBnt = null;
    /// <summary>
    /// Set by ResetData after a conversion result so the next back press returns to equipment
    /// selection instead of leaving the window; OnBackBtn clears it.
    /// </summary>
    private bool m_IsExceedSuccess = false;

    /// <summary>
    /// When true, back opens the item window and skips the cleanup and Destroy of the normal exit
    /// path.
    /// </summary>
    public bool m_IsBackToItemWnd = false;

    /// <summary>
    /// Kept in a field because the confirm callback in OnUpdateEquipElement reads the type only
    /// when OK is pressed.
    /// </summary>
    private int m_IndexType;

    #region Unity function
    /// <summary>
    /// Init is run here and again by CreateEquipUpdateElementWnd right after the prefab is loaded.
    /// </summary>
    void Awake()
    {
        Init();
    }
    protected override void Start()
    {
        // The on-screen back button stays hidden; back presses arrive through the main screen's
        // m_BackEvent stack instead.
        m_BackBtn.SetActive(false);
        UIEventListener.Get(m_LockBtn).onClick = OnClickLockBtn;
        UIEventListener.Get(m_UpdateElementSuccess).onClick = CloseUpdateElementSuccess;
        UIEventListener.Get(m_HelpBnt).onClick = OnClickHelpBnt;
    }
    #endregion

    #region 基本消息的实现
    /// <summary>
    /// 返回按键
    /// </summary>
    public void OnBackBtn(GameObject obj)
    {
        // && binds tighter than ||, so this reads as (selector exists and is hidden) or a result
        // was just shown; either way back reopens equipment selection rather than closing.
        if (m_SelectEquip != null && !m_SelectEquip.gameObject.activeSelf || m_IsExceedSuccess)
        {
            //------------
            //选择装备 
            //------------ 
            OnClickMainEquip();
            m_IsExceedSuccess = false;
        }
        else
        {
            if (m_IsBackToItemWnd)
            {
                MainScreenControll.g_Instance.OpenItemWnd();
            }
            else
            {
                // Normal exit: leave through the base class, restore the main screen, reshow the
                // previous selection window if one exists, then destroy this window.
                Back();
                m_MainScreenControll.OpenMainScreen();

                if (SelectEquipWnd.g_Instance != null)
                    SelectEquipWnd.g_Instance.SetActive(true);

                Destroy(gameObject);
            }
        }
    }
    /// <summary>
    /// 打开界面
    /// </summary>
    public override void Open()
    {
        // Same steps as Resume: create the singleton if absent or reactivate it if hidden, then
        // unlock the main screen.
        if (g_Instance == null)
        {
            CreateEquipUpdateElementWnd();
        }
        else if (g_Instance != null && !g_Instance.gameObject.activeInHierarchy)
        {
            g_Instance.SetActive(true);
        }

        MainScreenControll.SetLock(false);
    }
    /// <summary>
    /// 重新回到界面
    /// </summary>
    public override void Resume()
    {
        if (g_Instance == null)
        {
            CreateEquipUpdateElementWnd();
        }
        else if (g_Instance != null && !g_Instance.gameObject.activeInHierarchy)
        {
            g_Instance.SetActive(true);
        }

        MainScreenControll.SetLock(false);
    }
    #endregion

    /// <summary>
    /// 重新设置数据
    /// </summary>
    /// <param name="equip"></param>
    public void ResetData(DB_EQUIP_DATA equip)
    {
        // Starts the result effect while m_Equip still holds the pre-conversion data; the
        // coroutine runs up to its first yield right away, so the "before" unit shows the old
        // state and the argument supplies the new one.
        StartCoroutine(EffectMobllo(equip));

        m_Main.SetActive(true);
        if (m_SelectEquip != null)
        {
            // The selector is destroyed here, so the next OnClickMainEquip builds a fresh one with
            // a freshly filtered list.
            Destroy(m_SelectEquip.gameObject);
        }
        if (m_AnimationArrow != null)
        {
            // The previous arrow coroutine is stopped first so only one animation drives the
            // arrows.
            StopCoroutine(m_AnimationArrow);
        }
        m_AnimationArrow = StartCoroutine(AnimationArrow());

        m_IsExceedSuccess = true;
    }

    /// <summary>
    /// 设置装备数据
    /// </summary>
    /// <param name="dbEquipData">装备信息</param>
    public void SetData(DB_EQUIP_DATA dbEquipData)
    {
        // Hides any result panel and ungrays the main-screen tabs before showing the new
        // equipment.
        m_UpdateElementSuccess.SetActive(false);
        SetSuccessActive(false);

        _EQUIPDATA_ StaticData = _GAMEDATA_<UInt32, _EQUIPDATA_>.GetData(dbEquipData.uEquipID);

        // If the equipment ID has no static data, the method leaves everything, including m_Equip,
        // as it was.
        if (StaticData == null) return;
        m_Equip = dbEquipData;
        m_EquipName.text = StaticData.pName;
        m_EquipLevel.text = "LV." + dbEquipData.cLevel;

        m_Main.SetActive(true);
        m_SelectEquipIcon.atlas = GData.dataLoadManager.LoadAtlas(StaticData.pFaceAtlas);
        m_SelectEquipIcon.spriteName = StaticData.GetEquipSpriteName(m_Equip.cRank);
        //稀有度
        m_SelectEquipRank.spriteName = m_Equip.GetRankBigFrameName();
        m_SelectEquipBG.spriteName = m_Equip.GetEelmentBigBGName();

        m_EquipElement.spriteName = dbEquipData.GetEelmentResName();
        m_Profession.spriteName = StaticData.GetEquipIconName();

        // Only one frame effect exists at a time: the old one is destroyed before rank 5 exceeded
        // gear gets the Rank6 frame and other exceeded gear gets the Exceed frame.
        if (m_EffectObj != null)
        {
            Destroy(m_EffectObj);
        }
        if (m_Equip.cRank == 5 && m_Equip.bExceedFlag)
        {
            m_EffectObj = GData.CreateEffectObject("Data/par/Sys_effect/Frame/FrameBig_Rank6",
                m_SelectEquipRank.transform, 0f, new Vector3(0f, 0f, -10f));
        }
        else if (m_Equip.bExceedFlag)
        {
            m_EffectObj = GData.CreateEffectObject("Data/par/Sys_effect/Frame/FrameBig_Exceed",
                m_SelectEquipRank.transform, 0f, new Vector3(0f, 0f, -10f));
        }

        // Growth formula 5 marks a healing item, so the first stat shows cure ability with a HEAL
        // icon instead of attack.
        bool IsMagicUseItem = m_Equip.EquipData.cGrowUpFormula == 5;
        m_EquipATKSprite.spriteName = IsMagicUseItem ? "HEAL" : "ATK";
        m_EquipATKSprite.MakePixelPerfect();
        m_EquipATK.text = IsMagicUseItem ? dbEquipData.GetMagicBookCureAbility().ToString() : dbEquipData.nAttack.ToString();
        m_EquipDEF.text = dbEquipData.nDefense.ToString();

        // The lock icon follows the Super_Password bit in the equipment flags.
        if ((m_Equip.flag & (uint)ITEM_FLAG.Super_Password) != 0)
        {
            m_EquipLock.spriteName = "Lock_On";
        }
        else
        {
            m_EquipLock.spriteName = "Lock_Off";
        }

        for (int i = 0; i < m_Rank.Length; i++)
        {
            if (i + 1 <= dbEquipData.cRank)
            {
                m_Rank[i].SetActive(true);
            }
            else
            {
                m_Rank[i].SetActive(false);
            }
            if (m_Rank.Length == 5)
            {
                m_Rank[4].SetActive(false);
            }
        }

        SetElementList();
    }
    private void SetElementList()
    {
        // Destroy takes effect at frame end, so DetachChildren is also needed to take the old rows
        // out of the grid before the new ones are added and repositioned.
        for (int i = 0; i < m_Grid.transform.childCount; i++)
        {
            Destroy(m_Grid.transform.GetChild(i).gameObject);
        }

        m_Grid.transform.DetachChildren();

        // One template is loaded, cloned five times, then destroyed once the rows exist.
        UpdateElementUnit up = GData.dataLoadManager.LoadUI<UpdateElementUnit>("THSGUIEx/EquipWnd/UpdateElementUnit", true);
        for (int i = 0; i < m_UpdateEleS.Length; i++)
        {
            m_UpdateEleS[i] = Instantiate(up);

            m_UpdateEleS[i].transform.parent = m_Grid.transform;
            m_UpdateEleS[i].transform.localPosition = Vector3.zero;
            m_UpdateEleS[i].m_EquipUpdateElementWnd = this;
            m_UpdateEleS[i].SetData(m_Equip, i + 1);
            //---------------------------
            // 由于未知原因显示不了，只能这样
            //---------------------------  
            m_UpdateEleS[i].SetActive(true);

            // Equipment that already has an element still gets rows, but with SetBtnColor(false);
            // OnUpdateEquipElement separately refuses such equipment with message 2856.
            if (m_Equip != null && m_Equip.cElement != (int)DB_EQUIP_DATA.ELEMENT_TYPE.NONE)
            {
                m_UpdateEleS[i].SetBtnColor(false);
            }
        }

        Destroy(up.gameObject);

        m_Grid.repositionNow = true;
        // The scroll slider is reset to the start whenever the rows are rebuilt.
        m_Slider.value = 0;
    }
    /// <summary>
    /// 选择装备
    /// </summary>
    public void OnClickMainEquip(GameObject obj = null)
    {
        // A second click while the selector is visible does nothing.
        if (m_SelectEquip != null && m_SelectEquip.gameObject.activeSelf)
            return;

        // Only equipment whose element is NONE is offered; this list reaches SelectEquip only when
        // the selector is first created, while a reused selector is just reactivated.
        List<DB_EQUIP_DATA> temp = GData.PlayerParams.m_Equips.Values.Where(x => x.cElement == (int)DB_EQUIP_DATA.ELEMENT_TYPE.NONE).ToList();

        if (m_SelectEquip == null)
        {
            m_SelectEquip = SelectEquip.Create(SelectEquip.CreateType.EquipUpdateElement, this.transform,
                new Vector3(0f, 0f, -300f), 1, temp);
        }
        else
        {
            m_SelectEquip.SetActive(true);
        }
        m_SelectEquip.m_LastWnd = this.gameObject;
        m_SelectEquip.OnClickItem += OnClickSelectMainEquip;

        // Pushes another back handler so a back press while the selector is up is routed to
        // OnBackBtn.
        g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.OnBackBtn);
    }
    /// <summary>
    /// Picking a unit that carries no equipment data is ignored and the selector stays open.
    /// </summary>
    public void OnClickSelectMainEquip(SelectEquip obj, EquipUnit Equip)
    {
        DB_EQUIP_DATA equip = Equip.m_DBEquipData;
        if (equip == null)
            return;

        SetData(equip);
        m_Main.SetActive(true);
        m_SelectEquip.SetActive(false);
    }

    #region 元素属性

    public void OnUpdateEquipElement(int nType)
    {
        if (m_Equip.cElement != (int)DB_EQUIP_DATA.ELEMENT_TYPE.NONE)
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null)
                .SetMessageData(2856);
            return;
        }

        // CheckCanElement shows its own alert when materials are short, so nothing more is shown
        // here.
        if (!CheckCanElement(nType))
            return;

        m_IndexType = nType;

        PopupWnd.Function BtnOkCallback =
            () =>
            {
                C2M_EquipUpdateElement packet = new C2M_EquipUpdateElement();
                packet.lEquipID = m_Equip.lUniqueID;
                packet.nType = m_IndexType;
                MainScreenControll.g_Instance.PostPacket(packet);
                return true;
            };
        PopupWnd.Create(2529, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message, BtnOkCallback, null, null)
            .SetMessageData(2530);
    }

    /// <summary>
    /// 检查是否可以转换
    /// </summary>
    /// <param name="nType"></param>
    /// <returns></returns>
    private bool CheckCanElement(int nType)
    {
        // Item IDs come from game value row ADD_ELEMENT_ITEM_NULL + nType and amounts from row
        // EQUIP_ADD_ELEMENT_1 + (cRank - 1); slot k pairs the kth ID with the kth amount. For
        // nType 2 and cRank 3 the rows are ADD_ELEMENT_ITEM_NULL + 2 and EQUIP_ADD_ELEMENT_1 + 2.
        // Missing data returns false without any popup.
        if (m_Equip == null)
            return false;
        _EQUIPDATA_ equipData = _GAMEDATA_<UInt32, _EQUIPDATA_>.GetData(m_Equip.uEquipID);
        if (equipData == null)
            return false;

        _GAMEVAL_ equipElementConsumpDataByElementType = _GAMEDATA_<UInt32, _GAMEVAL_>.GetData((UInt32)(TELRELIN.Network.Protocols.ALL_DEFINE.ADD_ELEMENT_ITEM_NULL + nType));
        if (equipElementConsumpDataByElementType == null)
            return false;

        _GAMEVAL_ growupStarConsumpDataByStarLevel = _GAMEDATA_<UInt32, _GAMEVAL_>.GetData((UInt32)(TELRELIN.Network.Protocols.ALL_DEFINE.EQUIP_ADD_ELEMENT_1 + (m_Equip.cRank - 1)));
        if (growupStarConsumpDataByStarLevel == null)
            return false;

        Int32[] needItemDataXmlIDs = new Int32[] { equipElementConsumpDataByElementType.Val1, equipElementConsumpDataByElementType.Val2, equipElementConsumpDataByElementType.Val3,
            equipElementConsumpDataByElementType.Val4, equipElementConsumpDataByElementType.Val5};
        Int32[] needItemDataAmounts = new Int32[] { growupStarConsumpDataByStarLevel.Val1,growupStarConsumpDataByStarLevel.Val2,growupStarConsumpDataByStarLevel.Val3,
            growupStarConsumpDataByStarLevel.Val4,growupStarConsumpDataByStarLevel.Val5};
        // Slots whose ID or amount is zero or negative are skipped, so fewer than five materials
        // can be required.
        for (int _nIndex = 0; _nIndex < 5; _nIndex++)
        {
            if (needItemDataXmlIDs[_nIndex] > 0 && needItemDataAmounts[_nIndex] > 0)
            {
                // A single inventory entry must hold the full amount; counts spread over several
                // entries of the same item are not added together.
                if (!GData.PlayerParams.m_Items.Values.Any(data => data.ItemID == needItemDataXmlIDs[_nIndex] && data.Num >= needItemDataAmounts[_nIndex]))
                {
                    PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(2854);
                    return false;
                }
            }
        }

        return true;
    }

    #region 特效显示
    /// <summary>
    /// Grays the main-screen tabs, fills the before and after showcase units, plays the effect
    /// under an input mask for 1.4 seconds, then shows the clickable success panel.
    /// </summary>
    IEnumerator EffectMobllo(DB_EQUIP_DATA equip)
    {
        SetSuccessActive(true);

        // 上一次装备
        if (m_ShowBeforeUnit != null)
        {
            m_ShowBeforeUnit.ResetData();
        }
        else
        {
            m_ShowBeforeUnit = EquipUnit.Create(m_ShowBeforeUnitTrans);
            // Showcase units have their collider turned off so they cannot be clicked.
            m_ShowBeforeUnit.GetComponent<BoxCollider>().enabled = false;
            m_ShowBeforeUnit.SetData(m_Equip);
            m_ShowBeforeUnit.SetActive(true);
        }
        // 转换后的装备
        if (m_ShowAfterUnit != null)
        {
            m_ShowAfterUnit.ResetData();
        }
        else
        {
            m_ShowAfterUnit = EquipUnit.Create(m_ShowAfterUnitTrans);
            m_ShowAfterUnit.GetComponent<BoxCollider>().enabled = false;
            m_ShowAfterUnit.SetData(equip);
            m_ShowAfterUnit.SetActive(true);
        }

        // Runs on every call, so units reused after ResetData still receive the current before and
        // after data.
        m_ShowBeforeUnit.SetData(m_Equip);
        m_ShowAfterUnit.SetData(equip);

        m_BeforeElementIcon.spriteName = GData.PlayerParams.GetEquipElementSet(m_Equip.cElement);
        // The label string ID is 2037 plus the element value; element 3, for example, gives string
        // 2040.
        m_BeforeElementLabel.text = _STRINGDATA_.GetString(Convert.ToUInt32(2037 + m_Equip.cElement));

        m_AfterElementIcon.spriteName = GData.PlayerParams.GetEquipElementSet(equip.cElement);
        m_AfterElementLabel.text = _STRINGDATA_.GetString(Convert.ToUInt32(2037 + equip.cElement));

        // The mask stays up for the length of the wait so the screen takes no input mid-effect.
        m_EffectMask.SetActive(true);

        GData.CreateEffectObject("Data/par/Sys_effect/windows_effect/tbs_magicup/tbs_magicup",
    this.gameObject.transform, 2.5f, new Vector3(0f, 0f, -100f));

        yield return new WaitForSeconds(1.4f);

        m_UpdateElementSuccess.SetActive(true);

        m_EffectMask.SetActive(false);

        yield break;
    }
    /// <summary>
    /// The loop condition is always true, so this runs until StopCoroutine in ResetData or the
    /// object stops. Every 0.5 seconds index steps 0, 1, 2, 3 then wraps: index 0 lights arrow 0,
    /// index 1 lights arrows 0 and 1, index 2 lights arrows 0 to 2, index 3 hides them all.
    /// </summary>
    IEnumerator AnimationArrow()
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
                index += 1;
            }
            yield return new WaitForSeconds(0.5f);
        }
    }
    /// <summary>
    /// Re-reads the equipment by unique ID from the player's list so the panel shows the converted
    /// data; if it is no longer found, the panel closes but m_Equip keeps the old data.
    /// </summary>
    void CloseUpdateElementSuccess(GameObject obj)
    {
        SetSuccessActive(false);

        m_UpdateElementSuccess.SetActive(false);
        DB_EQUIP_DATA equip = GData.PlayerParams.m_Equips.Values.ToList().Find(delegate(DB_EQUIP_DATA r) 
                                                                               { return r.lUniqueID == m_Equip.lUniqueID; });
        if (equip != null)
        {
            m_Equip = equip;
            SetData(m_Equip);
        }
    }
    #endregion

    #region 按钮点击
    /// <summary>
    /// Sends a lock request for the current equipment; the lock icon changes only when SetData runs
    /// again.
    /// </summary>
    void OnClickLockBtn(GameObject go)
    {
        C2M_EquipLock packet = new C2M_EquipLock();
        packet.lEquip = m_Equip.lUniqueID;
        MainScreenControll.g_Instance.PostPacket(packet);
    }
    void OnClickHelpBnt(GameObject obj)
    {
        //------------------------------------------------------------------------------
        // 元素转换界面说明界面
        //------------------------------------------------------------------------------
        ExplanationWnd explanationWnd = ExplanationWnd.Create(base.gameObject.transform, ExplanationWnd.ExplanationType.EquipUpdateElement);
        // Placed at z -500 so the explanation sits in front of this window.
        explanationWnd.transform.localPosition = new Vector3(0, 0, -500);
    }
    #endregion

    #endregion

    /// <summary>
    /// When flag is true, disables input on the EQUIP and WEAPON tabs and tints them gray, labels
    /// too for WEAPON; false restores white and input. Tabs that are inactive are left alone, and
    /// the success background follows flag.
    /// </summary>
    private void SetSuccessActive(bool flag)
    {
        MainScreenControll mainScreenControll = MainScreenControll.g_Instance;

        if (mainScreenControll.m_DisAbleObj[(int)MAINTYPE.EQUIP].activeSelf)
        {
            GameObject equip = mainScreenControll.m_DisAbleObj[(int)MAINTYPE.EQUIP];
            UISprite[] equipUISprites = equip.GetComponentsInChildren<UISprite>();

            equip.GetComponent<BoxCollider>().enabled = !flag;
            foreach (UISprite UI in equipUISprites)
            {
                UI.color = flag ? Color.gray : Color.white;  
            }
        }
        if (mainScreenControll.m_DisAbleObj[(int)MAINTYPE.WEAPON].activeSelf)
        {
            GameObject Weapon = mainScreenControll.m_DisAbleObj[(int)MAINTYPE.WEAPON];
            UISprite[] weaponUISprites = Weapon.GetComponentsInChildren<UISprite>();
            UILabel[] weaponUILabels = Weapon.GetComponentsInChildren<UILabel>();

            Weapon.GetComponent<BoxCollider>().enabled = !flag;
            foreach (UISprite UI in weaponUISprites)
            {
                UI.color = flag ? Color.gray : Color.white;
            }

            foreach (UILabel UI in weaponUILabels)
            {
                UI.color = flag ? Color.gray : Color.white;
            }
        }

        m_SuccessBG.SetActive(flag);
    }

    #region Static Methods
    /// <summary>
    /// Returns the existing instance if there is one; otherwise runs the tutorial check, loads the
    /// prefab at z 0, links the main screen and registers OnBackBtn before Init.
    /// </summary>
    public static EquipUpdateElementWnd CreateEquipUpdateElementWnd()
    {
        if (g_Instance != null)
        {
            return g_Instance;
        }

        TutorialWnd.RunTutorial(GData.PlayerParams.CheckTutorFlag(C2M_SendTutorFlag.TUTOR_FLAG.EquipUpdateElementWnd));
        g_Instance = GData.dataLoadManager.LoadUI<EquipUpdateElementWnd>("THSGUIEx/EquipWnd/EquipUpdateElementWnd", true);
        g_Instance.transform.localPosition = new Vector3(g_Instance.transform.localPosition.x, g_Instance.transform.localPosition.y, 0f);

        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
        g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.OnBackBtn);
        g_Instance.Init();

        return g_Instance;
    }
    #endregion

    #region 教程处理
    /// <summary>
    /// Tutorial step that needs m_SelectEquip to exist already, so OnClickMainEquip must have run
    /// first.
    /// </summary>
    public void Tutorial_EquipUpdateElementWnd_FirstSelect()
    {
        m_SelectEquip.Tutorial_SelectEquip_FirstSelect();
        m_Main.SetActive(true);
    }
    #endregion
}
