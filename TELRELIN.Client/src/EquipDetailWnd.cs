/*
 * Shows one player equipment item's details: name, lock state, icon and rank frame, attack or heal
 * and defence, percentage stats, and level and experience progress. SetData does all rendering. It
 * resets the labels through Init, then fills them from the DB_EQUIP_DATA record and its static
 * _EQUIPDATA_ row. A SelectEquip picker lets the user pick another item. The pick copies the
 * picker's ordered list into m_DBEquipList and asks MainScreenControll to open a horizontal pager,
 * which calls GetBaseWnd to build one window per page. Back navigation runs through the
 * controller's m_BackEvent stack, onto which Create pushes OnBackBtn.
 */
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EquipDetailWnd : BaseWnd
{
    /// <summary>
    /// Holds the window Create built most recently. Create(true) overwrites it, so when several
    /// paged windows exist it refers to the newest one.
    /// </summary>
    public static EquipDetailWnd g_Instance;
    public GameObject m_Main;

    public UILabel m_TitleEquipName;
    public UILabel m_EquipName;
    public GameObject m_LockBtn;
    public UISprite m_Lock;
    public UISprite m_Profession;
    public UISprite m_EquipMask;
    public UISprite m_LeftEquipATKSprite;
    public UILabel m_LeftEquipATK;
    public UILabel m_LeftEquipDEF;

    public UILabel m_EquipATKStr;
    public UILabel m_EquipATK;
    public UILabel m_EquipDEF;
    public UILabel m_EquipSPD;
    public UILabel m_EquipCrit;
    public UILabel m_EquipCritHurt;
    public UILabel m_EquipResist;
    public UILabel m_EquipHurt;
    public UILabel m_EquipComment;

    public UILabel m_EquipLevel;
    public UILabel m_EquipMaxLevel;
    public UILabel m_EquipEXP;
    public UILabel m_NextNum;
    public UILabel m_Level;
    public UISprite m_EquipEXPFill;
    public GameObject m_SelectEquipObj;
    public UISprite m_SelectEquipIcon;
    public UISprite m_SelectEquipRank;
    public UISprite m_SelectEquipBG;
    public UISprite[] m_SelectRank;

    public GameObject m_AbilityBtn;
    public GameObject m_InfoBtn;
    public UISprite m_SelectAbility;
    public UISprite m_SelectInfo;

    public GameObject m_AbilityArea;
    public GameObject m_InfoArea;
    public UISprite m_EquipElement;
    public UISprite m_RightEquipElement;

    public GameObject m_ExplainHelpBnt;
    public GameObject m_Explain;
    public GameObject m_ExplainOkBtn;
    public GameObject m_ExplainMask;

    /// <summary>
    /// When set, OnBackBtn reactivates this object and destroys the window, skipping m_BackAction
    /// and Back().
    /// </summary>
    [HideInInspector]
    public GameObject m_WndObj;

    /// <summary>
    /// The record on display. Resume uses its lUniqueID to fetch a fresh copy from the player's
    /// equipment.
    /// </summary>
    [HideInInspector]
    public DB_EQUIP_DATA m_Equip;

    [HideInInspector]
    public SelectEquip m_SelectEquip;

    /// <summary>
    /// The frame effect under the rank sprite. SetData destroys it before creating another, so at
    /// most one exists per window.
    /// </summary>
    private GameObject m_EffectObj;

    /// <summary>
    /// Called by OnBackBtn only on its last branch, just before Back().
    /// </summary>
    public Action m_BackAction;
    /// <summary>
    /// When false, OnBackBtn also tells the controller to go back horizontally after this window is
    /// destroyed.
    /// </summary>
    public bool m_HeroDetailWndOpen;

    /// <summary>
    /// The ordered records the horizontal pager indexes into. GetBaseWnd reads each page's record
    /// by position.
    /// </summary>
    List<DB_EQUIP_DATA> m_DBEquipList = new List<DB_EQUIP_DATA>();

    /// <summary>
    /// Clears the labels before any data arrives. SetData calls Init again on every refresh.
    /// </summary>
    private void Awake()
    {
        Init();
    }

    protected override void Start()
    {
        UIEventListener.Get(m_AbilityBtn).onClick = OnClickAbilityBtn;
        UIEventListener.Get(m_InfoBtn).onClick = OnClickInfoBtn;

        UIEventListener.Get(m_LockBtn).onClick = OnClickLockBtn;

        // The explanation panel opens from the help button and closes from either its OK button or
        // its mask.
        UIEventListener.Get(m_ExplainHelpBnt).onClick = OnClickHelpBnt;
        UIEventListener.Get(m_ExplainOkBtn).onClick = OnClickExplainOkBtn;
        UIEventListener.Get(m_ExplainMask).onClick = OnClickExplainOkBtn;
    }

    public void OnBackBtn(GameObject obj)
    {
        // First branch: hand control back to the stored window object, then fall through to
        // destroy this one.
        if (m_WndObj != null)
        {
            m_WndObj.SetActive(true);
        }
        else if (m_SelectEquip != null && !m_SelectEquip.gameObject.activeSelf)
        {
            // The picker exists but is hidden, so back reopens the picker instead of closing the
            // window. A back handler is pushed again so a later back press still has a target.
            OnClickSelectEquip();

            // In horizontal mode the pager is closed and its slot-1 handler is pushed.
            // OnClickSelectMainEquip sets that slot to this window's OnBackBtn.
            if (m_MainScreenControll.m_bHorizontal)
            {
                m_MainScreenControll.OnHorizontalPageBtnClose();
                m_MainScreenControll.m_BackEvent.Push(m_MainScreenControll.HorizontalBack[1]);
            }
            else
            {
                g_Instance.m_MainScreenControll.m_BackEvent.Push(new MainScreenControll.BackEvent(g_Instance.OnBackBtn));
            }
            // Returning here keeps the window alive while the picker is shown.
            return;
        }
        else
        {
            if(m_BackAction != null)
            {
                m_BackAction();
            }
            Back();
        }
        // Reached by the first and third branches only.
        UnityEngine.Object.Destroy(gameObject);
        if (m_HeroDetailWndOpen == false)
        {
            m_MainScreenControll.OnHorizontalBackBtn();
        }
    }

    /// <summary>
    /// Builds the window if none exists, or reactivates a hidden one. Both paths unlock the
    /// controller through SetLock(false).
    /// </summary>
    public override void Open()
    {
        if (g_Instance == null)
        {
            Create();
        }
        else if (g_Instance != null && !g_Instance.gameObject.activeInHierarchy)
        {

            (g_Instance).SetActive(true);
        }
        MainScreenControll.SetLock(false);
    }

    /// <summary>
    /// Same as Open, but a reactivated window also re-reads its item from the player's equipment so
    /// that lock or level changes show. If the item is no longer present, the old display stays.
    /// </summary>
    public override void Resume()
    {
        if (g_Instance == null)
        {
            Create();
        }
        else if (g_Instance != null && !g_Instance.gameObject.activeInHierarchy)
        {
            (g_Instance).SetActive(true);
            DB_EQUIP_DATA res;
            if (GData.PlayerParams.m_Equips.TryGetValue(g_Instance.m_Equip.lUniqueID, out res))
            {
                SetData(res);
            }
        }
        MainScreenControll.SetLock(false);
    }

    /// <summary>
    /// Clears every stat label and selects the Ability tab. This is also the state SetData leaves
    /// behind when it exits early.
    /// </summary>
    protected override void Init()
    {
        m_TitleEquipName.text = string.Empty;
        m_EquipName.text = string.Empty;
        m_LeftEquipATKSprite.spriteName = "ATK";
        m_LeftEquipATK.text = string.Empty;
        m_LeftEquipDEF.text = string.Empty;

        m_EquipATKStr.text = _STRINGDATA_.GetString(423u);
        m_EquipATK.text = string.Empty;
        m_EquipDEF.text = string.Empty;
        m_EquipSPD.text = string.Empty;
        m_EquipCrit.text = string.Empty;
        m_EquipCritHurt.text = string.Empty;
        m_EquipResist.text = string.Empty;
        m_EquipHurt.text = string.Empty;
        m_EquipComment.text = string.Empty;
        m_EquipLevel.text = string.Empty;
        m_EquipMaxLevel.text = string.Empty;
        m_EquipEXP.text = string.Empty;
        m_NextNum.text = string.Empty;

        m_AbilityArea.SetActive(true);
        m_InfoArea.SetActive(false);
        m_SelectAbility.SetActive(true);
        m_SelectInfo.SetActive(false);
    }

    public void SetData(DB_EQUIP_DATA dbEquipData)
    {
        Init();

        // A null record or an unknown uEquipID returns here, leaving the labels cleared.
        if (dbEquipData == null) return;

        m_Equip = dbEquipData;
        _EQUIPDATA_ data = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(m_Equip.uEquipID);
        if (data == null)
        {
            return;
        }
        m_Explain.SetActive(false);

        m_Main.SetActive(true);
        m_TitleEquipName.text = data.pName;
        m_EquipName.text = data.pName;
        // A lUniqueID of 0 is treated as an item with no identity. No temp data is stored and the
        // lock button is hidden.
        if (m_Equip.lUniqueID != 0)
        {
            GData.PlayerParams.SetTempData("Equip", m_Equip.lUniqueID.ToString());
        }

        m_LockBtn.SetActive(m_Equip.lUniqueID != 0);
        // The highest bit of flag alone chooses the lock sprite.
        if ((m_Equip.flag & 0x80000000u) != 0)
            m_Lock.spriteName = "Lock_On";
        else
            m_Lock.spriteName = "Lock_Off";

        m_SelectEquipIcon.atlas = GData.dataLoadManager.LoadAtlas(data.pFaceAtlas, false);
        m_SelectEquipIcon.spriteName = data.GetEquipSpriteName(m_Equip.cRank);
        m_SelectEquipRank.spriteName = m_Equip.GetRankBigFrameName();
        m_SelectEquipBG.spriteName = m_Equip.GetEelmentBigBGName();

        m_Profession.spriteName = data.GetEquipIconName();
        if (m_EffectObj != null)
        {
            UnityEngine.Object.Destroy(m_EffectObj);
        }
        // Rank 5 together with the exceed flag gets the Rank6 frame effect, and the exceed flag
        // alone gets the exceed effect. Any other item gets no effect.
        if (m_Equip.cRank == 5 && m_Equip.bExceedFlag)
        {
            m_EffectObj = GData.CreateEffectObject("Data/par/Sys_effect/Frame/FrameBig_Rank6", m_SelectEquipRank.transform, 0, new Vector3?(new Vector3(0f, 0f, -10f)), null, null, "Main");
        }
        else if (m_Equip.bExceedFlag)
        {
            m_EffectObj = GData.CreateEffectObject("Data/par/Sys_effect/Frame/FrameBig_Exceed", m_SelectEquipRank.transform, 0, new Vector3?(new Vector3(0f, 0f, -10f)), null, null, "Main");
        }

      // A grow-up formula of 5 switches the attack slots to the HEAL sprite, the cure ability
      // value and string 480 in place of 423.
      bool isMagicBook = m_Equip.EquipData.cGrowUpFormula == 5;
      m_LeftEquipATKSprite.spriteName = isMagicBook ? "HEAL" : "ATK";
      m_LeftEquipATKSprite.MakePixelPerfect();
      m_LeftEquipATK.text = isMagicBook ? m_Equip.GetMagicBookCureAbility().ToString() : m_Equip.nAttack.ToString();
      m_LeftEquipDEF.text = m_Equip.nDefense.ToString();

        // Only the part above 1 is shown as a percentage. For example, fCritHurt 1.5 gives
        // (0.5*100) = "50.00", shown as "50.00%". A value of 1.0 or less shows "0%".
        string critHurt = m_Equip.fCritHurt - 1f > 0 ? ((m_Equip.fCritHurt - 1f) * 100).ToString("0.00") : "0";
        string hurt = m_Equip.fHurt - 1f > 0 ? ((m_Equip.fHurt - 1f) * 100).ToString("0.00") : "0";
      m_EquipATKStr.text = isMagicBook ? _STRINGDATA_.GetString(480u) : _STRINGDATA_.GetString(423u);
      m_EquipATK.text = isMagicBook ? m_Equip.GetMagicBookCureAbility().ToString() : m_Equip.nAttack.ToString();
      m_EquipDEF.text = m_Equip.nDefense.ToString();
      // A fraction becomes a two-decimal percentage, so fCrit 0.125 shows "12.50%".
      m_EquipCrit.text = (m_Equip.fCrit * 100).ToString("0.00") + "%";
      m_EquipCritHurt.text = critHurt + "%";
      m_EquipResist.text = (m_Equip.fResist * 100).ToString("0.00") + "%";
      m_EquipHurt.text = hurt + "%";
      m_EquipSPD.text = data.fAttackSpeed.ToString();
      m_EquipComment.text = data.pComment;

      m_EquipElement.spriteName = m_Equip.GetEelmentResName();
      m_RightEquipElement.spriteName = m_Equip.GetEelmentResName();

        // Items with a non-zero exclusive hero read the exclusive experience table. All others
        // read the general table. The two branches are otherwise identical.
        if (data.uExclusiveHero != 0)
        {
            int maxLevel = m_Equip.GetMaxEquipLevel();
        // The target level stops at the cap. For example, with a cap of 10, level 9 targets 10 and
        // level 10 also targets 10.
        int nextLevel = m_Equip.cLevel >= maxLevel ? maxLevel : m_Equip.cLevel + 1;
        long nextExp = _EXPDATA_.g_ExclusiveEquipExp.GetExp(nextLevel);
            m_EquipLevel.text = m_Equip.cLevel.ToString();
            m_EquipMaxLevel.text = "/" + maxLevel;
            m_EquipEXP.text = (int)m_Equip.lExp + "/" + nextExp;
            // The bar shows how much of the next level's requirement is filled. For example, lExp
            // 300 against nextExp 1200 gives 0.25.
            m_EquipEXPFill.fillAmount = m_Equip.lExp / (float)nextExp;
        m_NextNum.text = ((int)nextExp - (int)m_Equip.lExp).ToString();
    }
        else
        {
            int maxLevel = m_Equip.GetMaxEquipLevel();
        int nextLevel = m_Equip.cLevel >= maxLevel ? maxLevel : m_Equip.cLevel + 1;
        long nextExp = _EXPDATA_.g_GeneralEquipExp.GetExp(nextLevel);
            m_EquipLevel.text = m_Equip.cLevel.ToString();
            m_EquipMaxLevel.text = "/" + maxLevel;
            m_EquipEXP.text = (int)m_Equip.lExp + "/" + nextExp;
            m_EquipEXPFill.fillAmount = m_Equip.lExp / (float)nextExp;
        m_NextNum.text = ((int)nextExp - (int)m_Equip.lExp).ToString();
    }
        m_Level.text = "LV." + m_Equip.cLevel;
        // Rank stars are lit up to cRank, so a rank of 3 shows stars 0 to 2. When the array has
        // five entries, the fifth is always hidden.
        for (int i = 0; i < m_SelectRank.Length; i++)
        {
            if (i + 1 <= m_Equip.cRank)
            {
                m_SelectRank[i].SetActive(true);
            }
            else
            {
                m_SelectRank[i].SetActive(false);
            }
            if (m_SelectRank.Length == 5)
            {
                m_SelectRank[4].SetActive(false);
            }
        }

        m_Main.SetActive(true);
    }

    public void UpdateEquipDBList(DB_EQUIP_DATA dbEquipData)
    {
        // Replaces an entry with the same lUniqueID in place, keeping the pager order, or appends
        // the record if none matches.
        DB_EQUIP_DATA tempEquipData = m_DBEquipList.FirstOrDefault(x => x.lUniqueID == dbEquipData.lUniqueID);
        if (tempEquipData == null)
        {
            m_DBEquipList.Add(dbEquipData);
        }
        else
        {
            var index = m_DBEquipList.IndexOf(tempEquipData);
            m_DBEquipList.RemoveAt(index);
            m_DBEquipList.Insert(index, dbEquipData);
        }
        // Every detail window under the controller that has a picker gets the matching picker
        // entry replaced in place, and its page is redrawn.
        var equipWndList = m_MainScreenControll.GetComponentsInChildren<EquipDetailWnd>();

        for (int i = 0; i < equipWndList.Length; i++)
        {
            if (equipWndList[i].m_SelectEquip != null)
            {
                var selecteEquipData = equipWndList[i].m_SelectEquip.m_NowSelectHeroLists.Find(data => data.lUniqueID == dbEquipData.lUniqueID);
                if (selecteEquipData != null)
                {
                    var index = equipWndList[i].m_SelectEquip.m_NowSelectHeroLists.IndexOf(selecteEquipData);
                    equipWndList[i].m_SelectEquip.m_NowSelectHeroLists.RemoveAt(index);
                    equipWndList[i].m_SelectEquip.m_NowSelectHeroLists.Insert(index, dbEquipData);
                    equipWndList[i].m_SelectEquip.UpdatePage();
                }
            }
        }

        // Finally redraws this window with the new record.
        SetData(dbEquipData);
    }

    public void OnClickAbilityBtn(GameObject obj)
    {
        m_AbilityArea.SetActive(true);
        m_InfoArea.SetActive(false);
        m_SelectAbility.SetActive(true);
        m_SelectInfo.SetActive(false);
    }

    public void OnClickInfoBtn(GameObject obj)
    {
        m_AbilityArea.SetActive(false);
        m_InfoArea.SetActive(true);
        m_SelectAbility.SetActive(false);
        m_SelectInfo.SetActive(true);
    }

    /// <summary>
    /// Sends only the lock request. The lock sprite changes once SetData runs again with the
    /// updated flag.
    /// </summary>
    void OnClickLockBtn(GameObject go)
    {
        C2M_EquipLock PKT = new C2M_EquipLock();
        PKT.lEquip = m_Equip.lUniqueID;
        MainScreenControll.g_Instance.PostPacket(PKT, true);
    }

    /// <summary>
    /// An empty list is ignored. Otherwise the list itself is kept, not copied, and its first entry
    /// is displayed.
    /// </summary>
    public void OpenEquipListInfo(List<DB_EQUIP_DATA> dbEquipList)
    {
        if (dbEquipList.Any())
        {
            m_DBEquipList = dbEquipList;
            SetData(m_DBEquipList.FirstOrDefault());
        }
    }

    /// <summary>
    /// Unless CanRepeat is true, an existing window is returned as is. A new window replaces
    /// g_Instance, is placed at z -500, and pushes its OnBackBtn onto the back stack.
    /// </summary>
    public static EquipDetailWnd Create(bool CanRepeat = false)
    {
        if (g_Instance != null && !CanRepeat)
        {
            return g_Instance;
        }
        g_Instance = GData.dataLoadManager.LoadUI<EquipDetailWnd>("THSGUIEx/EquipWnd/EquipDetailWnd", true);
        g_Instance.transform.localPosition = new Vector3(g_Instance.transform.localPosition.x, g_Instance.transform.localPosition.y, -500);
        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
        g_Instance.m_MainScreenControll.m_BackEvent.Push(new MainScreenControll.BackEvent(g_Instance.OnBackBtn));

        g_Instance.Init();
        return g_Instance;
    }

    /// <summary>
    /// The picker is built once from all the player's equipment at z -300, then reused and
    /// refreshed on later calls.
    /// </summary>
    public void OnClickSelectEquip(GameObject obj = null)
    {
        if (m_SelectEquip == null)
        {
            m_SelectEquip = SelectEquip.Create(SelectEquip.CreateType.EquipDetail, this.transform, new Vector3(0, 0, -300), 1, GData.PlayerParams.m_Equips.Values.ToList());
        }
        else
        {
            m_SelectEquip.SetActive(true);
            m_SelectEquip.UpdatePage();
        }
        m_SelectEquip.m_LastWnd = this.gameObject;
        // Removing the handler before adding it keeps exactly one subscription, however often the
        // picker is opened.
        m_SelectEquip.OnClickItem -= OnClickSelectMainEquip;
        m_SelectEquip.OnClickItem += OnClickSelectMainEquip;
    }

    public void OnClickSelectMainEquip(SelectEquip obj, EquipUnit Equip)
    {
        OnClickSelectMainEquip(Equip.m_DBEquipData);
    }

    public void OnClickSelectMainEquip(DB_EQUIP_DATA selectEquip)
    {
        if (selectEquip == null) return;

        // The list is rebuilt from the picker's order so that pager indexes match what the user
        // saw.
        m_DBEquipList.Clear();
        m_DBEquipList.AddRange(m_SelectEquip.m_OrderEquipList);

        var index = m_DBEquipList.IndexOf(selectEquip);

        m_MainScreenControll.HorizontalBack[1] = new MainScreenControll.BackEvent(OnBackBtn);
        // If the picked record is not in the ordered list, no pager opens and only this window is
        // updated.
        if (index != -1)
            m_MainScreenControll.OpenHorizontalWnd(index, m_DBEquipList.Count, this, GetBaseWnd);

        SetData(selectEquip);
        m_SelectEquip.SetActive(false);
    }

    void OnClickHelpBnt(GameObject obj)
    {
        m_Explain.SetActive(true);
    }

    void OnClickExplainOkBtn(GameObject obj)
    {
        m_Explain.SetActive(false);
    }

    /// <summary>
    /// Builds the window for one pager page. An index past the list returns null.
    /// </summary>
    public BaseWnd GetBaseWnd(int index, int wndIdx)
    {
        if (index >= m_DBEquipList.Count) return null;

        var wnd = EquipDetailWnd.Create(true);
        // Removes the back handler that Create just pushed. The pager's own handler is stored in
        // HorizontalBack[wndIdx] instead.
        m_MainScreenControll.m_BackEvent.Pop();
        // The new window gets a hidden picker, so its OnBackBtn takes the branch that reopens the
        // picker.
        wnd.OnClickSelectEquip();
        wnd.m_SelectEquip.m_SelectDBEquip = m_DBEquipList[index];
        wnd.m_SelectEquip.SetActive(false);
        wnd.m_Main.SetActive(true);
        wnd.SetData(m_DBEquipList[index]);

        m_MainScreenControll.HorizontalBack[wndIdx] = new MainScreenControll.BackEvent(wnd.OnBackBtn);
        // Clears every highlight in the picker, then marks the unit whose lUniqueID matches this
        // page's record.
        wnd.m_SelectEquip.m_EquipUnitList.ForEach(x =>
            {
                x.m_SelectObj.SetActive(false);
            });
        EquipUnit equipUnit = wnd.m_SelectEquip.m_EquipUnitList.FirstOrDefault(x => x.m_DBEquipData.lUniqueID == m_DBEquipList[index].lUniqueID);
        if (equipUnit != null)
        {
            equipUnit.m_SelectObj.SetActive(true);
        }
        return wnd;
    }
}
