/*
 * Runs the equipment exceed screen. The player picks one main equipment, fills a row of material
 * slots with copies of that same equipment, may add a stone item, and sends an exceed request to
 * the server. SetData fills in the current and projected stats and then, through
 * ShowExceedNeedEquip, the material slots. The picker sub-windows (SelectEquip, ItemWnd) write
 * their choices back into m_CostEquipUnits and m_CostItemUnit through callbacks, and OnClickOKBtn
 * reads those slots to build the packet. ShowExceedSuccess shows the reply, reloads the panel with
 * the returned equipment and plays the success animation. One instance lives in g_Instance, and
 * each sub-window pushes or pops a handler on the main screen's back-event stack so the back
 * button closes the topmost layer first.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class EquipExceedWnd : BaseWnd {
    /// <summary>
    /// Single window instance. CreateEquipExceedWnd, Open and Resume reuse it instead of loading a
    /// second copy of the prefab.
    /// </summary>
    static public EquipExceedWnd g_Instance = null;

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
    public UILabel m_LeftEquipATK;
	public UILabel m_LeftEquipDEF;
	public UILabel m_EquipLV;
	public UILabel m_EquipATKStr;
	public UILabel m_EquipATK;
	public UILabel m_EquipDEF;
	public UILabel m_EquipAbilityStr;
	public UILabel m_EquipAbility;
	public UILabel m_NextEquipLV;
	public UILabel m_NextEquipATKStr;
	public UILabel m_NextEquipATK;
	public UILabel m_NextEquipDEF;
	public UILabel m_NextEquipAbilityStr;
	public UILabel m_NextEquipAbility;
	public UILabel m_NextEquipResist;
	public UIScrollBar m_ScrollBar;
	public GameObject m_LockBtn;
	public UISprite m_EquipLock;
	public GameObject m_OKBtn;
	public GameObject m_EffectMask;
	public GameObject m_ExceedSuccess;
	public GameObject m_SuccessBG;
	public GameObject m_Bonus;
	public UILabel m_NowLVInfo;
	public UILabel m_NowTitleATK;
	public UILabel m_NowATKInfo;
	public UILabel m_NowDEFInfo;
	public UILabel m_NowTitleAbility;
	public UILabel m_NowAbilityInfo;
	public UILabel m_NextLVInfo;
	public UILabel m_NextTitleATK;
	public UILabel m_NextATKInfo;
	public UILabel m_NextDEFInfo;
	public UILabel m_NextTitleAbility;
	public UILabel m_NextAbilityInfo;
	public UILabel m_NextNumResist;
	public UILabel m_AddLVInfo;
	public UILabel m_AddATKInfo;
	public UILabel m_AddDEFInfo;
	public UILabel m_AddAbilityInfo;
	public UILabel m_AddResistInfo;
	public GameObject m_HelpBnt;
	[HideInInspector]
	public DB_EQUIP_DATA m_Equip;
    /// <summary>
    /// Main-equipment picker. It is hidden and shown again between picks rather than recreated, and
    /// OnBackBtn checks whether it is active to decide if back reopens it or closes the window.
    /// </summary>
    public SelectEquip m_SelectEquip { get; protected set; }
    /// <summary>
    /// Material picker opened from a cost slot. Each slot click destroys the old one and creates a
    /// new one.
    /// </summary>
    protected SelectEquip m_SelectMaterialEquip;
    protected ItemWnd m_SelectItemWnd;

    public UIGrid m_UnitGrid;
    public GameObject m_Stone;
    public GameObject m_NullItem;
    /// <summary>
    /// Pool of five material slots under m_UnitGrid. Only the first m_CostNum are shown, and
    /// OnClickOKBtn builds the material list from their m_DBEquipData.
    /// </summary>
    List<EquipUnit>	m_CostEquipUnits = new List<EquipUnit>();
    /// <summary>
    /// Single stone slot. When its m_DBItem is set, that item's ID goes into the exceed packet.
    /// </summary>
    private ItemUnit m_CostItemUnit;
    /// <summary>
    /// Number of materials needed at the current rank, read from game value 10506 at index rank
    /// minus one.
    /// </summary>
    private int m_CostNum;
    /// <summary>
    /// Money cost, read from game value 10758 at index rank minus one. If that record is missing,
    /// the value from the previous equipment stays.
    /// </summary>
    private int m_CostMoney;
    /// <summary>
    /// Unique IDs collected by OnClickOKBtn. The confirm lambda reads the list when the player
    /// presses yes, not when the popup opens.
    /// </summary>
    private List<long> m_Materials = new List<long>();
    private List<DB_EQUIP_DATA> m_MaterialEquips = new List<DB_EQUIP_DATA>();

    public UILabel m_Money;
    public GameObject m_RemoveItemBtn;
    private GameObject m_EffectObj = null;
    public GameObject m_NowMoneyObj;
    public UILabel m_NowMoneyLabel;

    /// <summary>
    /// Resist shown as gained by an exceed: Val1 of game value 10759 minus 100. For example, a Val1
    /// of 105 shows 5%. It stays 0 if the record is missing.
    /// </summary>
    private float m_fRestrain;

    /// <summary>
    /// Buttons are wired once here. The handlers rely on state that Init and SetData fill later.
    /// </summary>
    protected override void Start()
    {
        UIEventListener.Get(m_OKBtn).onClick = OnClickOKBtn;
		UIEventListener.Get(m_LockBtn).onClick = OnClickLockBtn;
        UIEventListener.Get(m_ExceedSuccess).onClick = CloseExceedSuccess;
        UIEventListener.Get(m_Stone).onClick = OnClickStoneUnit;
        UIEventListener.Get(m_RemoveItemBtn).onClick = OnClickRemoveItem;
        UIEventListener.Get(m_HelpBnt).onClick = OnClickHelpBnt;
    }

    /// <summary>
    /// If the main picker exists but is hidden, back reopens it and this handler pushes itself
    /// again so the next back press reaches it. If no picker exists yet, or it is visible, back
    /// closes the whole window, reopens the main screen, shows SelectEquipWnd again and destroys
    /// this object.
    /// </summary>
    public void OnBackBtn(GameObject obj)
    {
        if (m_SelectEquip != null && !m_SelectEquip.gameObject.activeSelf)
        {
            OnClickMainEquip();
            g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.OnBackBtn);
        }
        else
        {
            Back();
            m_MainScreenControll.OpenMainScreen();
            if (SelectEquipWnd.g_Instance != null)
                SelectEquipWnd.g_Instance.SetActive(true);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Creates the singleton on first use or reactivates a hidden one, then unlocks the main
    /// screen.
    /// </summary>
    public override void Open()
    {
        if (g_Instance == null)
        {
            CreateEquipExceedWnd();
        }
        else if (g_Instance != null && !g_Instance.gameObject.activeInHierarchy)
            g_Instance.SetActive(true);
        MainScreenControll.SetLock(false);
    }

    /// <summary>
    /// Same steps as Open.
    /// </summary>
    public override void Resume()
    {
    	if( g_Instance == null )
		{
			CreateEquipExceedWnd();
		}
        else if (g_Instance != null && !g_Instance.gameObject.activeInHierarchy)
            g_Instance.SetActive(true);
        MainScreenControll.SetLock(false);
    }

    /// <summary>
    /// Resets the window for a new main equipment: hides the picker, rebuilds the material slots,
    /// clears the stone slot and reloads m_fRestrain. CreateItemUnits must run before
    /// OnClickRemoveItem, because OnClickRemoveItem calls ResetData on m_CostItemUnit directly.
    /// </summary>
    protected override void Init()
    {
        if(m_SelectEquip != null && m_SelectEquip.gameObject.activeSelf)
        {
            m_SelectEquip.SetActive(false);
        }
        m_Main.SetActive(true);
        CreateEquipUnit();
        CreateItemUnits();
        OnClickRemoveItem(null);

        _GAMEVAL_ gameData = _GAMEDATA_<uint, _GAMEVAL_>.GetData(10759);
        if (gameData != null)
            m_fRestrain = gameData.Val1 - 100;
    }

	/// <summary>
	/// Destroys any earlier slots and creates exactly five hidden ones. The display loops walk this
	/// list, so a rank that needs more than five materials still shows only five slots.
	/// </summary>
	private void CreateEquipUnit()
	{
		if( m_CostEquipUnits.Count != 0 )
		{
			foreach( EquipUnit unit in m_CostEquipUnits )
			{
				Destroy(unit.gameObject);
			}
			m_CostEquipUnits.Clear();
		}
		for(int i=0; i<5; i++)
		{
			EquipUnit unit = EquipUnit.Create(m_UnitGrid.transform);
			unit.SetActive(false);
			m_CostEquipUnits.Add(unit);
		}
	}

    /// <summary>
    /// The stone slot is created once under m_Stone, centred and hidden. Later calls only clear its
    /// data.
    /// </summary>
    private void CreateItemUnits()
    {
        if (m_CostItemUnit != null)
        {
            m_CostItemUnit.ResetData();
        }
        else
        {
            m_CostItemUnit = ItemUnit.Create(m_Stone.transform);
            m_CostItemUnit.transform.localPosition = Vector3.zero;
            m_CostItemUnit.SetActive(false);
        }
    }

    /// <summary>
    /// Fills the left column with current stats and the right column with the projected result of
    /// an exceed. If the equip ID is not in the table, it returns after hiding the success panel,
    /// and the labels keep the previous equipment's values.
    /// </summary>
    public void SetData(DB_EQUIP_DATA dbEquipData)
    {
        SetExceedSuccessActive(false);
        m_ExceedSuccess.SetActive(false);

        _EQUIPDATA_ data = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(dbEquipData.uEquipID);
        if (data == null)
            return;
        m_NowMoneyLabel.text = GData.GetValueToString(GData.PlayerParams.m_lMoney);
        m_Equip = dbEquipData;

        m_EquipName.text = data.pName;
        m_EquipLevel.text = "LV." + dbEquipData.cLevel;
        m_Main.SetActive(true);

        m_SelectEquipIcon.atlas = GData.dataLoadManager.LoadAtlas(data.pFaceAtlas);
        m_SelectEquipIcon.spriteName = data.GetEquipSpriteName(m_Equip.cRank);

        m_SelectEquipRank.spriteName = m_Equip.GetRankBigFrameName();
        m_SelectEquipBG.spriteName = m_Equip.GetEelmentBigBGName();
        m_EquipElement.spriteName = dbEquipData.GetEelmentResName();
        m_Profession.spriteName = data.GetEquipIconName();

        // Destroys the previous frame effect so effects from earlier picks do not pile up.
        if(m_EffectObj != null)
            Destroy(m_EffectObj);

        // An exceeded rank-5 item gets the rank-6 frame effect, any other exceeded item gets the
        // generic exceed frame, and an item that is not exceeded gets none.
        if (m_Equip.cRank == 5 && m_Equip.bExceedFlag)
            m_EffectObj = GData.CreateEffectObject("Data/par/Sys_effect/Frame/FrameBig_Rank6", m_SelectEquipRank.transform, 0f, new Vector3(0f, 0f, -10f),null,null,"Main");
        else if(m_Equip.bExceedFlag)
            m_EffectObj = GData.CreateEffectObject("Data/par/Sys_effect/Frame/FrameBig_Exceed", m_SelectEquipRank.transform, 0f, new Vector3(0f, 0f, -10f), null, null, "Main");

        // Lights one star per rank. For example, rank 3 turns on m_Rank[0] to m_Rank[2] and turns
        // off the rest.
        for (int i = 0; i < m_Rank.Length; i++)
        {
            if (i + 1 <= m_Equip.cRank)
                m_Rank[i].SetActive(true);
            else
                m_Rank[i].SetActive(false);
            if (m_Rank.Length == 5)
                m_Rank[4].SetActive(false); //封印武器時不管後面那顆線的顯示, 且n/a卡牌不開此功能
        }

        // The top bit of flag is read as the lock state. ShowExceedNeedEquip uses the same bit to
        // keep locked copies out of the materials.
        m_EquipLock.spriteName = (m_Equip.flag & 0x80000000u) != 0 ? "Lock_On" : "Lock_Off";
		//equip attack data
		bool isHealType = (m_Equip.EquipData.cGrowUpFormula == 5);
        m_EquipATKSprite.spriteName = isHealType ? "HEAL" : "ATK";
        m_EquipATKSprite.MakePixelPerfect();
		m_LeftEquipATK.text = (isHealType ? dbEquipData.GetMagicBookCureAbility() : dbEquipData.nAttack).ToString();
		m_LeftEquipDEF.text = dbEquipData.nDefense.ToString();
		m_EquipLV.text = m_Equip.GetMaxEquipLevel().ToString();
        m_EquipATKStr.text = isHealType ? _STRINGDATA_.GetString(480) : _STRINGDATA_.GetString(423);
		m_EquipATK.text = (isHealType ? m_Equip.GetMagicBookCureAbility() : m_Equip.nAttack).ToString();
		m_EquipDEF.text = m_Equip.nDefense.ToString();
		//equip exceed data
		m_EquipAbilityStr.text = m_Equip.EquipData.GetExceedAbilityName();
		m_EquipAbility.text = ShowAbilityNumber(m_Equip).ToString("0.00")+"%";

		// An exceed raises the max level by 20, so a max of 60 shows 80(+20). The bracket codes
		// are NGUI inline colours, and [-] ends the last one.
		m_NextEquipLV.text = "[071E39]"+(m_Equip.GetMaxEquipLevel() + 20) +"[228B22](+20)[-]";
		m_NextEquipATKStr.text = m_EquipATKStr.text;
		// Despite its name, nowATK is the projected value: current attack or cure plus the table's
		// nExceedATK. For example, 300 + 50 shows 350(+50).
		int nowATK = isHealType ? m_Equip.GetMagicBookCureAbility() + m_Equip.EquipData.nExceedATK : m_Equip.nAttack + m_Equip.EquipData.nExceedATK;
		m_NextEquipATK.text = "[071E39]"+ nowATK +"[228B22](+"+ m_Equip.EquipData.nExceedATK +")[-]";
		m_NextEquipDEF.text = "[071E39]"+ (m_Equip.nDefense + m_Equip.EquipData.nExceedDef) +"[228B22](+"+ m_Equip.EquipData.nExceedDef +")[-]";
		m_NextEquipAbilityStr.text = m_EquipAbilityStr.text;
        // fExceedAdd is a fraction, so 0.05 adds 5.00 points to the percentage shown.
        float add = (m_Equip.EquipData.fExceedAdd) * 100;
		m_NextEquipAbility.text = "[071E39]"+ (ShowAbilityNumber(m_Equip) + add).ToString("0.00") +"%[228B22](+" + add.ToString("0.00") + "%)[-]";
        m_NextEquipResist.text = "[071E39]" + m_fRestrain + "%[228B22](+" + m_fRestrain + "%)[-]";

        _GAMEVAL_ data0 = _GAMEDATA_<uint, _GAMEVAL_>.GetData(10758);
        if (data0 != null)
            m_CostMoney = data0.nValues.ElementAtOrDefault(m_Equip.cRank - 1);

        m_Money.text = m_CostMoney.ToString();
        m_ScrollBar.value = 0f;

        ShowExceedNeedEquip();
	}

    /// <summary>
    /// Fills the slots automatically with owned copies that share the equip ID and rank and that
    /// have no experience, are not exceeded, are unlocked and have no holder. The first m_CostNum
    /// slots take these copies in order, the rest of those slots show gray placeholders, and slots
    /// past m_CostNum stay hidden. If game value 10506 is missing, it returns and leaves the slots
    /// and m_CostNum as they were.
    /// </summary>
    private void ShowExceedNeedEquip()
    {
        _GAMEVAL_ data0 = _GAMEDATA_<uint, _GAMEVAL_>.GetData(10506);
        if (data0 == null)
            return;

        m_CostNum = data0.nValues.ElementAtOrDefault(m_Equip.cRank - 1);
        m_MaterialEquips = GData.PlayerParams.m_Equips.Values.ToList().FindAll(data =>
        {
            // Excluding the main equipment's own unique ID keeps it from being offered as its own
            // material.
            return data.lUniqueID != m_Equip.lUniqueID
                && data.uEquipID == m_Equip.uEquipID && data.cRank == m_Equip.cRank
                && data.lExp == 0 && !data.bExceedFlag && (data.flag & 0x80000000u) == 0
                && null == GData.PlayerParams.GetHolder(data)
                ;
        });
        for (int i = 0; i < m_CostEquipUnits.Count; i++)
        {
            m_CostEquipUnits[i].ResetData();
            m_CostEquipUnits[i].SetActive(false);
            if(i < m_CostNum)
            {
                if(i < m_MaterialEquips.Count)
                {
                    m_CostEquipUnits[i].SetData(m_MaterialEquips[i]);
                    m_CostEquipUnits[i].ShowLevel();
                    UIEventListener.Get(m_CostEquipUnits[i].gameObject).onClick = OnClickEquipUnit;
                }
                else
                {
                    // With no owned copy left, the slot shows a grayed template of the equip
                    // itself. This only fills the picture, and OnClickOKBtn counts only slots with
                    // a real record (unique ID not 0).
                    m_CostEquipUnits[i].SetData(m_Equip.EquipData);
                    m_CostEquipUnits[i].m_EquipPic.spriteName = m_Equip.EquipData.GetEquipSpriteName(m_Equip.cRank);
                    m_CostEquipUnits[i].m_RankpPic.spriteName = GData.PlayerParams.GetEquipRankSprite(m_Equip.cRank);
                    UIEventListener.Get(m_CostEquipUnits[i].gameObject).onClick = OnClickEquipUnit;
                    foreach (var image in m_CostEquipUnits[i].GetComponentsInChildren<UISprite>())
                        image.color = Color.gray;
                }
                // Material slots never show the profession icon, whether they hold a real copy or
                // a placeholder.
                m_CostEquipUnits[i].m_ProfessionIcon.SetActive(false);
                m_CostEquipUnits[i].SetActive(true);
            }
        }
        // Shifts the grid 65 units left for each slot beyond the first so the visible row stays
        // centred. One slot gives x = -55, three give -185.
        var pos = m_UnitGrid.transform.localPosition;
        float x = -55f - 65f * (m_CostNum - 1);
        m_UnitGrid.transform.localPosition = new Vector3(x, pos.y, pos.z);
        // repositionNow makes the UIGrid lay out its children again, which picks up the slots just
        // activated or hidden.
        m_UnitGrid.repositionNow = true;
    }

    /// <summary>
    /// Replaces any open material picker with a new one that allows m_CostNum picks from
    /// GetEquipExceedFeed. With one slot, the single-pick callback closes the picker at once; with
    /// more, the picker switches to a multi-select layout with its own OK button.
    /// </summary>
    public void OnClickEquipUnit(GameObject obj)
    {
        if (m_SelectMaterialEquip != null)
            Destroy(m_SelectMaterialEquip.gameObject);
        m_SelectMaterialEquip = SelectEquip.Create(SelectEquip.CreateType.EquipMerge, transform, new Vector3(0, 0, -300), m_CostNum,
            GData.PlayerParams.GetEquipExceedFeed(m_Equip));
        m_SelectMaterialEquip.ClearMultiSelect += ClearSelectEquiprMaterial;
        m_SelectMaterialEquip.m_LastWnd = gameObject;
        // Placeholder slots carry no real record, so the picker starts out with only the real
        // materials already in the slots preselected.
        m_SelectMaterialEquip.m_NowSelectDBEquipList = m_CostEquipUnits.FindAll(x => { return x.m_DBEquipData != null && x.m_DBEquipData.lUniqueID != 0; }).Select(x => x.m_DBEquipData).ToList();
        m_SelectMaterialEquip.m_TipText.text = _STRINGDATA_.GetString(2871);
        // The pushed handler only destroys the picker. The selection callbacks pop it off the back
        // stack themselves.
        g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.OnSelectMergeBackBtn);
        m_SelectMaterialEquip.UpdateSelectList(m_SelectMaterialEquip.m_NowSelectDBEquipList.LastOrDefault());
        if (m_CostNum != 1)
        {
            SetSelectEquipFormat();
            m_SelectMaterialEquip.OnClickMultiItem += OnClickSelectEquipS;
        }
        else
        {
            m_SelectMaterialEquip.OnClickItem += OnClickSelectEquip;
        }
    }

    /// <summary>
    /// In multi-select mode, moves the picker's scroll view and resizes its clip region to make
    /// room for the picker's OK button.
    /// </summary>
    private void SetSelectEquipFormat()
    {
        if (m_SelectMaterialEquip == null) { return; }
        m_SelectMaterialEquip.m_Scroll.transform.localPosition = new Vector3(0, 110, -2);
        UIPanel scrollPanel = m_SelectMaterialEquip.m_Scroll.gameObject.GetComponent<UIPanel>();
        if (scrollPanel != null)
        {
            scrollPanel.clipOffset = new Vector2(0f, -124f);
            scrollPanel.baseClipRegion = new Vector4(0, 0, 1178, 412);
        }
        m_SelectMaterialEquip.m_OKBtn.SetActive(true);
    }

    /// <summary>
    /// Called when the picker clears its multi-selection. It cancels every mark in the picker and
    /// turns each slot up to m_CostNum back into a gray placeholder.
    /// </summary>
    private void ClearSelectEquiprMaterial()
    {
        if (m_SelectMaterialEquip != null)
        {
            m_SelectMaterialEquip.m_EquipUnitList.ForEach(x => { x.SetMutiCancelSelect(); });
            m_SelectMaterialEquip.m_NowSelectDBEquipList.Clear();
        }

        for (int i = 0; i < m_CostEquipUnits.Count; i++)
        {
            m_CostEquipUnits[i].ResetData();
            m_CostEquipUnits[i].SetActive(false);
            if (i >= m_CostNum)
                continue;
            m_CostEquipUnits[i].SetData(m_Equip.EquipData);
            foreach (var image in m_CostEquipUnits[i].GetComponentsInChildren<UISprite>())
                image.color = Color.gray;
            m_CostEquipUnits[i].SetActive(true);
        }
    }

    /// <summary>
    /// Single-pick path. It reuses the multi-pick handler with a one-element array, then destroys
    /// the picker.
    /// </summary>
    protected void OnClickSelectEquip(SelectEquip obj, EquipUnit equipUnit)
    {
        OnClickSelectEquipS(obj, new DB_EQUIP_DATA[] { equipUnit.m_DBEquipData });
        OnSelectMergeBackBtn(null);
    }

    /// <summary>
    /// Clears every slot's record and grays the visible slots, then fills slots in order from
    /// equips in white. Slots past the end of the array keep a null record, so OnClickOKBtn counts
    /// only confirmed picks. Both the empty case and the filled case pop the picker's back handler
    /// pushed in OnClickEquipUnit.
    /// </summary>
    protected void OnClickSelectEquipS(SelectEquip obj, DB_EQUIP_DATA[] equips)
    {
        m_CostEquipUnits.ForEach(x => {
            x.m_DBEquipData = null;
            if (x.gameObject.activeSelf)
            {
                foreach (var image in x.GetComponentsInChildren<UISprite>())
                    image.color = Color.gray;
            }
        });
        if (!equips.Any())
        {
            g_Instance.m_MainScreenControll.m_BackEvent.Pop();
            return;
        }

        for (int i = 0; i < m_CostEquipUnits.Count; i++)
        {
            // ElementAtOrDefault returns null past the end. For example, two picks with three
            // slots leaves the third slot gray and empty.
            var mat = equips.ElementAtOrDefault(i);
            if (mat == null)
                continue;
            m_CostEquipUnits[i].SetData(mat);
            m_CostEquipUnits[i].SetRankFrameEffect(0.75f);
            m_CostEquipUnits[i].ShowLevel();
            foreach (var image in m_CostEquipUnits[i].GetComponentsInChildren<UISprite>())
                image.color = Color.white;
            m_CostEquipUnits[i].SetActive(true);
        }
        g_Instance.m_MainScreenControll.m_BackEvent.Pop();
    }

    public void OnSelectMergeBackBtn(GameObject obj)
    {
        if (m_SelectMaterialEquip != null)
            Destroy(m_SelectMaterialEquip.gameObject);
    }

    /// <summary>
    /// Click handler for the mounted stone. It reopens the stone list.
    /// </summary>
    public void OnClickItemUnit(ItemUnit unit)
    {
        OnClickStoneUnit(null);
    }

    /// <summary>
    /// Lists owned items of type 25, excluding item 204, with a count above zero. If none remain,
    /// it shows alert 2909 and opens nothing.
    /// </summary>
    public void OnClickStoneUnit(GameObject obj)
    {
        List<DB_ITEM_DATA> list = new List<DB_ITEM_DATA>();
        list.AddRange(GData.PlayerParams.m_Items.Values.ToList().FindAll(x => { return x.ItemData.cType == 25 && x.ItemData.id != 204 && x.Num > 0; }));
        if (list.Count <= 0)
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(2909);
            return;
        }

        DB_ITEM_DATA selectDB = null;      
        if (m_CostItemUnit != null && m_CostItemUnit.m_DBItem != null)
        {
            var data = list.Find(x => { return x.lUniqueID == m_CostItemUnit.m_DBItem.lUniqueID; });
            // selectDB comes from the full item map, so a mounted stone is marked selected in the
            // window even if it is absent from the filtered list. The list is reordered only when
            // both lookups find it.
            selectDB = GData.PlayerParams.m_Items.Values.FirstOrDefault(x => { return x.lUniqueID == m_CostItemUnit.m_DBItem.lUniqueID; });
            if (data != null && selectDB != null)
            {
                list.Remove(data);
                // Moves the mounted stone to the front so the item window opens with it first.
                list.Insert(0, selectDB);
            }
        }

        if (m_SelectItemWnd != null)
            Destroy(m_SelectItemWnd.gameObject);

        m_SelectItemWnd = ItemWnd.CreateItemWnd(list);
        GameMainObject.InitTransform(g_Instance.transform, m_SelectItemWnd.transform, new Vector3(0, 0, -100));

        // Replaces the entry on top of the back stack with OnBackToEquipExceed, which closes the
        // item window.
        m_MainScreenControll.m_BackEvent.Pop();
        m_MainScreenControll.m_BackEvent.Push(OnBackToEquipExceed);
        m_SelectItemWnd.m_OnClickSelItem = OnClickSelectItem;
        m_SelectItemWnd.m_OnRemoveSelItem = DismountItem;

        if (selectDB != null)
        {
            m_SelectItemWnd.m_SelItemDB = selectDB;
        }
    }

    /// <summary>
    /// Remove callback from the item window. It empties the stone slot and hides that unit's
    /// button; a null unit is ignored.
    /// </summary>
    public void DismountItem(ItemUnit unit)
    {
        if (unit == null)
            return;
        OnClickRemoveItem(null);
        unit.m_BtnFunc.SetActive(false);
    }

    /// <summary>
    /// Always clears the stone slot first, so picking a unit with no record leaves no stone
    /// mounted. In both cases the item window closes and its back handler is popped through
    /// OnBackToEquipExceed(null).
    /// </summary>
    public void OnClickSelectItem(ItemUnit itemUnit)
    {
        OnClickRemoveItem(null);
        DB_ITEM_DATA dbItem = itemUnit.m_DBItem;
        if (dbItem == null)
        {
            if (m_SelectItemWnd != null)
            {
                Destroy(m_SelectItemWnd.gameObject);
                OnBackToEquipExceed(null);
            }
            return;
        }
        // Passing OnClickItemUnit lets a tap on the mounted stone reopen the stone list.
        m_CostItemUnit.SetData(dbItem, OnClickItemUnit);
        m_CostItemUnit.SetRankFrameEffect(0.75f);
        m_CostItemUnit.SetActive(true);
        m_NullItem.SetActive(false);

        if (m_SelectItemWnd != null)
        {
            Destroy(m_SelectItemWnd.gameObject);
            OnBackToEquipExceed(null);
        }
    }

    /// <summary>
    /// Shows the empty-slot picture in place of the stone. m_CostItemUnit must already exist, which
    /// CreateItemUnits in Init ensures.
    /// </summary>
    private void OnClickRemoveItem(GameObject obj)
    {
        m_CostItemUnit.ResetData();
        m_CostItemUnit.SetActive(false);
        m_NullItem.SetActive(true);
    }

    /// <summary>
    /// Checks, in order: equipment loaded, cCanSeal, enough money, not already exceeded, and enough
    /// real materials. The first two checks return silently; the others show an alert and stop. The
    /// packet is sent only after the player confirms the popup.
    /// </summary>
    public void OnClickOKBtn(GameObject obj)
    {
        if (m_Equip == null || m_Equip.EquipData == null)
            return;
        if (!m_Equip.EquipData.cCanSeal)
            return;

        if (GData.PlayerParams.m_lMoney < m_CostMoney)
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message)
            .SetMessageData(3705);
            return;
        }

        if (m_Equip.bExceedFlag)
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message)
            .SetMessageData(2891);
            return;
        }

        m_Materials.Clear();
        foreach (var c in m_CostEquipUnits)
        {
            if (c.m_DBEquipData != null && c.m_DBEquipData.lUniqueID != 0)
                m_Materials.Add(c.m_DBEquipData.lUniqueID);
        }
        // For example, if m_CostNum is 3 and two slots hold real picks while one is a gray
        // placeholder, 2 < 3 and alert 2854 appears.
        if (m_Materials.Count < m_CostNum)
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message)
            .SetMessageData(2854);
            return;
        }

        PopupWnd.Function yes = () =>
        {
            var packet = new C2M_EquipExceed();
            packet.lEquipID = m_Equip.lUniqueID;
            packet.materials = m_Materials.ToArray();
            // uItemID is 0 when no stone is mounted at the moment the player confirms.
            packet.uItemID = (m_CostItemUnit.m_DBItem != null) ? m_CostItemUnit.m_DBItem.ItemID : 0;
            MainScreenControll.g_Instance.PostPacket(packet);
            return true;
        };
        PopupWnd.Create(2887, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message, yes)
        .SetMessageData(2888);
    }

    /// <summary>
    /// Handles the server reply. recvparam.equipData is the equipment after the exceed, despite the
    /// local name. The "now" column is copied from labels and m_Equip while they still hold the old
    /// values, so SetData must come after it. The gains are shown first without the luck bonus, in
    /// red.
    /// </summary>
    public void ShowExceedSuccess(M2C_EquipExceed recvparam)
    {
        if (recvparam.equipData == null)
            return;

        DB_EQUIP_DATA oldEquip = recvparam.equipData;

        bool isHealType = (m_Equip.EquipData.cGrowUpFormula == 5);

        // The returned max level minus 20 gives the level before the exceed, so 80 shows 60.
        m_NowLVInfo.text = (oldEquip.GetMaxEquipLevel() - 20).ToString();
        m_NowTitleATK.text = isHealType ? _STRINGDATA_.GetString(480) : _STRINGDATA_.GetString(1028);
        m_NowATKInfo.text = m_LeftEquipATK.text;
        m_NowDEFInfo.text = m_LeftEquipDEF.text;
        m_NowTitleAbility.text = m_Equip.EquipData.GetExceedAbilityName();
        m_NowAbilityInfo.text = ShowAbilityNumber(m_Equip).ToString("0.00") + "%";

        m_NextLVInfo.text = oldEquip.GetMaxEquipLevel().ToString();
        m_NextTitleATK.text = isHealType ? _STRINGDATA_.GetString(480) : _STRINGDATA_.GetString(1028);
        m_NextATKInfo.text = (isHealType ? oldEquip.GetMagicBookCureAbility() : oldEquip.nAttack).ToString();
        m_NextDEFInfo.text = oldEquip.nDefense.ToString();
        m_NextTitleAbility.text = oldEquip.EquipData.GetExceedAbilityName();
        m_NextAbilityInfo.text = ShowAbilityNumber(oldEquip).ToString("0.00") + "%";
        m_NextNumResist.text = m_fRestrain.ToString() + "%";

        int atkMath = oldEquip.nExceedATK;
        // For healing equipment, the gain is nExceedATK divided by the nerf value and rounded up,
        // so 25 / 10 gives 3. Subtracting the luck share nExceedATK and flooring at 0 leaves the
        // base gain: 50 with luck 10 shows 40.
        double addATK = isHealType ? Math.Ceiling(atkMath / (float)_GAMEVAL_.GetMagicBookCureAbilityNerfValue()) : atkMath;
        
        double withoutItemATK = (addATK - recvparam.nLuckAbility[0]) > 0 ? (addATK - recvparam.nLuckAbility[0]) : 0;

        int defMath = oldEquip.nExceedDEF;
        int addDEF = defMath - recvparam.nLuckAbility[1] > 0 ? defMath - recvparam.nLuckAbility[1] : 0;

        // The luck ability value is stored in hundredths and divided by 100 here, so 200 becomes
        // 0.02. An fExceedAbility of 0.07 then leaves 0.05, which displays as 5%.
        float abilityMath = recvparam.nLuckAbility[2] / 100f;
		float addAbility = oldEquip.fExceedAbility > abilityMath ? oldEquip.fExceedAbility - abilityMath : 0;

        m_AddLVInfo.text = "( + 20 )";
        m_AddATKInfo.text = "( + " + withoutItemATK + " )";
        m_AddDEFInfo.text = "( + " + addDEF + " )";
        m_AddAbilityInfo.text = "( + " + (addAbility * 100) + "% )";
        m_AddResistInfo.text = "( + " + m_fRestrain + "% )";

        m_AddATKInfo.color = Color.red;
        m_AddDEFInfo.color = Color.red;
        m_AddAbilityInfo.color = Color.red;
        m_AddResistInfo.color = Color.red;

        // SetData makes the returned record the new m_Equip and hides the success panel. The
        // coroutine started next shows that panel again.
        SetData(oldEquip);

        StartCoroutine(EffectMobllo(recvparam));

        if (m_SelectEquip != null)
            Destroy(m_SelectEquip.gameObject);
        m_Main.SetActive(true);
    }

    /// <summary>
    /// Converts a stored stat into percentage points using m_Equip's exceed type. Crit 0.12 gives
    /// 12; multiplier stats subtract 1 first, so CritHurt 1.5 gives 50. Any other type gives 0.
    /// </summary>
    private float ShowAbilityNumber(DB_EQUIP_DATA data)
    {
        switch (m_Equip.EquipData.eExceedType)
        {
            case _EQUIPDATA_.ExceedType.Crit:return data.fCrit * 100f;
            case _EQUIPDATA_.ExceedType.CritHurt:return (data.fCritHurt - 1f) * 100f;
            case _EQUIPDATA_.ExceedType.Resist:return data.fResist * 100f;
            case _EQUIPDATA_.ExceedType.Hurt:return (data.fHurt - 1f) * 100f;
        }
        return 0;
    }

    /// <summary>
    /// Timeline: the mask and upgrade effect appear, and after 1.7 s the success panel shows. If
    /// the exceed was lucky, the bonus banner shows 0.5 s later for 1 s. Each nonzero luck value
    /// then swaps its red base gain for the full gain in green and pulses it, and one second later
    /// the tweens stop.
    /// </summary>
    IEnumerator EffectMobllo(M2C_EquipExceed recvparam)
    {
        m_Bonus.SetActive(false);
        m_EffectMask.SetActive(true);
        SetExceedSuccessActive(true);
        GData.CreateEffectObject("Data/par/Sys_effect/windows_effect/tbs_keyup/tbs_keyup", gameObject.transform, 2.5f, new Vector3(0f, 0f, -200f),null,null, "Main");
        yield return new WaitForSeconds(1.7f);
        m_ExceedSuccess.SetActive(true);
        m_EffectMask.SetActive(false);

        if (recvparam.bLucky > 0)
        {
            // The bonus banner's TweenScale is replayed from the start on every lucky result.
            var tweenBonus = m_Bonus.GetComponent<TweenScale>();
            yield return new WaitForSeconds(0.5f);
            m_Bonus.SetActive(true);
            tweenBonus.ResetToPlay(true);
            yield return new WaitForSeconds(1f);
            m_Bonus.SetActive(false);
            TweenScale tween1 = null;
            TweenScale tween2 = null;
            TweenScale tween3 = null;
            if (recvparam.nLuckAbility[0] != 0)
            {
                bool isHealType = (m_Equip.EquipData.cGrowUpFormula == 5);
                int atkMath = recvparam.equipData.nExceedATK;
                double addATK = isHealType ? Math.Ceiling(atkMath / (float)_GAMEVAL_.GetMagicBookCureAbilityNerfValue()) : atkMath;
                m_AddATKInfo.text = "( + " + addATK + " )";
                m_AddATKInfo.color = Color.green;
                tween1 = m_AddATKInfo.GetOrAddComponent<TweenScale>();
                tween1.enabled = true;
                tween1.PlayForward();
            }
            if (recvparam.nLuckAbility[1] != 0)
            {
                m_AddDEFInfo.text = "( + " + recvparam.equipData.nExceedDEF + " )";
                m_AddDEFInfo.color = Color.green;
                tween2 = m_AddDEFInfo.GetOrAddComponent<TweenScale>();
                tween2.enabled = true;
                tween2.PlayForward();
            }
            if (recvparam.nLuckAbility[2] != 0)
            {
                m_AddAbilityInfo.text = "( + " + (recvparam.equipData.fExceedAbility * 100) + "% )";
                m_AddAbilityInfo.color = Color.green;
                tween3 = m_AddAbilityInfo.GetOrAddComponent<TweenScale>();
                tween3.enabled = true;
                tween3.PlayForward();
            }
            yield return new WaitForSeconds(1f);
            if(tween1 != null)
                tween1.enabled = false;
            if (tween2 != null)
                tween2.enabled = false;
            if (tween3 != null)
                tween3.enabled = false;
            // Scales are set back to one because disabling a TweenScale partway leaves the label
            // at whatever scale it had reached.
            m_AddATKInfo.transform.localScale = Vector3.one;
            m_AddDEFInfo.transform.localScale = Vector3.one;
            m_AddAbilityInfo.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Hides the success panel, restores the dimmed main-screen objects and opens the main picker
    /// for the next equipment.
    /// </summary>
    private void CloseExceedSuccess(GameObject obj)
    {
        SetExceedSuccessActive(false);
        m_ExceedSuccess.SetActive(false);
        OnClickMainEquip();
    }    

    /// <summary>
    /// When flag is true, entries 6 and 7 of the main screen's m_DisAbleObj are grayed out and
    /// their colliders disabled; false restores them. Inactive entries are left untouched, and only
    /// entry 7 also has its labels tinted.
    /// </summary>
    private void SetExceedSuccessActive(bool flag)
    {
        MainScreenControll mainScreen = MainScreenControll.g_Instance;
        if (mainScreen.m_DisAbleObj[6].activeSelf)
        {
            GameObject _Item = mainScreen.m_DisAbleObj[6];
            UISprite[] All_sprite = _Item.GetComponentsInChildren<UISprite>();
            _Item.GetComponent<BoxCollider>().enabled = !flag;

            foreach (var mSprite in All_sprite)
            {
                mSprite.color = flag ? Color.gray : Color.white;
            }
        }
        if (mainScreen.m_DisAbleObj[7].activeSelf)
        {
            GameObject _Item = mainScreen.m_DisAbleObj[7];
            UISprite[] All_sprite = _Item.GetComponentsInChildren<UISprite>();
            UILabel[] All_UILabel = _Item.GetComponentsInChildren<UILabel>();

            _Item.GetComponent<BoxCollider>().enabled = !flag;
            foreach (var mSprite in All_sprite)
            {
                mSprite.color = flag ? Color.gray : Color.white;
            }
            foreach (var mLabel in All_UILabel)
            {
                mLabel.color = flag ? Color.gray : Color.white;
            }
        }
        m_SuccessBG.SetActive(flag);
    }

    /// <summary>
    /// A null obj means the item window was already destroyed by this class, so only the back
    /// handler is popped. A non-null obj comes from the back stack, so the window is destroyed
    /// here.
    /// </summary>
    public void OnBackToEquipExceed(GameObject obj)
    {
        if (obj == null)
        {
            m_MainScreenControll.m_BackEvent.Pop();
        }
        else
        {
            Destroy(m_SelectItemWnd.gameObject);
        }
    }

    /// <summary>
    /// Sends the lock request for the main equipment. This method does not change the lock sprite.
    /// </summary>
    private void OnClickLockBtn(GameObject go)
    {
        C2M_EquipLock packet = new C2M_EquipLock();
        packet.lEquip = m_Equip.lUniqueID;
        MainScreenControll.g_Instance.PostPacket(packet);
    }

    /// <summary>
    /// Does nothing while the picker is visible. Candidates are items that are not exceeded, rank 5
    /// or below, and have cCanSeal set. The picker is created on first use and only shown again
    /// afterwards.
    /// </summary>
    public void OnClickMainEquip(GameObject obj = null)
    {
        if (m_SelectEquip != null && m_SelectEquip.gameObject.activeSelf)
            return;

        var list = GData.PlayerParams.m_Equips.Values.ToList().Where(data =>
        {
            return !data.bExceedFlag && data.cRank <= 5;
        }).Where(data =>
        {
            return data.EquipData != null && data.EquipData.cCanSeal == true;
        }).ToList();

        if (m_SelectEquip == null)
        {
            m_SelectEquip = SelectEquip.Create(SelectEquip.CreateType.EquipExceed, transform, new Vector3(0, 0, -300), 1, list);
        }
        else
            m_SelectEquip.SetActive(true);

        m_SelectEquip.m_LastWnd = gameObject;
        m_SelectEquip.OnClickItem += OnClickSelectMainEquip;
    }

    /// <summary>
    /// Units with no record are ignored. Otherwise Init rebuilds the slots before SetData loads the
    /// chosen equipment, since the slot display needs the new pool.
    /// </summary>
    public void OnClickSelectMainEquip(SelectEquip obj, EquipUnit Equip)
    {
        DB_EQUIP_DATA data = Equip.m_DBEquipData;
        if (data == null)
            return;
        Init();
        SetData(data);
    }

    private void OnClickHelpBnt(GameObject obj)
    {
        // Z of -500 places the help window in front of the pickers, which sit at -300.
        ExplanationWnd wnd = ExplanationWnd.Create(gameObject.transform, ExplanationWnd.ExplanationType.EquipExceed);
        wnd.transform.localPosition = new Vector3(0, 0, -500);
    }

    /// <summary>
    /// Loads the prefab only once and places it under the main panel with z reset to 0. It binds
    /// the main screen controller and pushes OnBackBtn as the window's base back handler; later
    /// calls return the existing instance.
    /// </summary>
    static public EquipExceedWnd CreateEquipExceedWnd()
    {
        if(g_Instance != null) return g_Instance;

        g_Instance = GData.dataLoadManager.LoadUI<EquipExceedWnd>("THSGUIEx/EquipWnd/EquipExceedWnd");
        g_Instance.transform.parent = GData.m_MainPanel.transform;
        g_Instance.transform.localPosition = new Vector3(g_Instance.transform.localPosition.x, g_Instance.transform.localPosition.y, 0);

        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
        g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.OnBackBtn);
        return g_Instance;
    }
}
