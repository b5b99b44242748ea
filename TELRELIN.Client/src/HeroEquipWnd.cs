/*
 * A window where the player picks a hero, sees its stats, level and experience, browses the
 * equipment that hero can use, compares it with what the hero holds, and asks the server to swap
 * it. One window exists at a time, held in g_Instance and built by CreateHeroEquipWnd, which
 * registers the back handler and runs Init. Init creates the sort control with SetEquipData as its
 * callback. SetMainHero stores m_NowSelectHero and refreshes the labels, experience bar, equipment
 * grid and animation in that order. ClickOnItem replaces m_NowSelectEquip with the clicked item,
 * and ChangeHeroEquip sends the chosen pair.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using UnityEngine;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;

public class HeroEquipWnd : BaseWnd {

	/// <summary>
	/// Single shared instance; set only by CreateHeroEquipWnd, and Open and Resume reactivate it
	/// when hidden.
	/// </summary>
	public static HeroEquipWnd g_Instance;
	public UIGrid m_Grid;
	public UISlider m_Slider;
	public GameObject m_BackBtn;
	public GameObject m_OKBtn;

	//英雄
	public UILabel m_HeroName = null;
	public UILabel m_HeroHP = null;
	public UILabel m_HeroATK = null;
	public UILabel m_HeroDEF = null;
	public UILabel m_HeroSPD = null;
	public UILabel m_HeroRange = null;
	public UILabel m_HeroAddHP = null;
	public UILabel m_HeroAddATK = null;
	public UILabel m_HeroAddDEF = null;
	public UILabel m_HeroAddSPD = null;
	public GameObject m_HeroSD;
	public GameObject m_HeroSmallSD;
	public UILabel m_HeroNum = null;

	public UISprite m_FeelBarL;
	public UISprite m_FeelBarLF;
	public UILabel m_LVLabel;
	public UILabel m_ExpLabel;
	//星级
	public UISprite[] m_Rank;


	public Transform m_OrderObjectParentTransform;
	/// <summary>
	/// Created in Init; SetEquipData sorts through it, so the grid cannot be built before Init
	/// runs.
	/// </summary>
	private OrderObject m_OrderObject;

	[HideInInspector]
	public HeroEquipAttach m_HeroEquipAttachObj;
	[HideInInspector]
	public HeroEquipAttach m_SmallHeroEquipAttachObj;
	/// <summary>
	/// Null until SetMainHero succeeds; while null, SetEquipData leaves the grid empty.
	/// </summary>
	protected DB_HERO_DATA m_NowSelectHero;
	/// <summary>
	/// Set by SetMainHero to the hero's equipped item, then replaced by whichever grid item is
	/// clicked; ChangeHeroEquip needs it and m_NowSelectHero.
	/// </summary>
	protected DB_EQUIP_DATA m_NowSelectEquip;

	//装备列表
	//列表
	public List<EquipUnit> m_EquipUnitList = new List<EquipUnit>();
	public const int ITEM_OBJ_CNT = 20;

	public event Action<SelectEquip, EquipUnit> OnEmpty;
	public event Action<SelectEquip,EquipUnit> OnSetData;
	public event Action<SelectEquip,EquipUnit> OnClickItem;
	public event Action<SelectEquip,EquipUnit> OnDragItem;
	public event Action<SelectEquip, EquipUnit[]> OnClickMultiItem;

	//选择
	[System.NonSerialized]
	public SelectHero m_SelectHero;
	/// <summary>
	/// When true and no hero picker exists, the back button opens the picker instead of closing the
	/// window.
	/// </summary>
	public bool m_OpenSelect = true;

	protected override void Start()
	{
		base.Start();

		// Reopens the hero picker with the saved "HeroOrder" sort; PlayerPrefs returns 0 when the
		// key was never stored.
		UIEventListener.Get(m_HeroSD).onClick = delegate(GameObject button) {
			SelectMainHero((OrderObject.HeroOrderType)PlayerPrefs.GetInt("HeroOrder"));
		};


		UIEventListener.Get(m_OKBtn).onClick = ChangeHeroEquip;
	}

	public void OnBackBtn(GameObject obj)
	{
		// The first back press with no picker open shows the picker and pushes this handler onto
		// the back stack again, so a later back press returns here.
		if(null == m_SelectHero && m_OpenSelect)
		{
			Action todo = delegate() {
			m_SelectHero = SelectHero.Create(SelectHero.CreateType.HeroEquip,this.transform, new Vector3(0,0,-1000),1,(OrderObject.HeroOrderType)PlayerPrefs.GetInt("HeroOrder"),0);
			m_SelectHero.m_LastWnd = this.gameObject;
			m_SelectHero.OnClickItem += this.OnClickSelectHero;
		g_Instance.m_MainScreenControll.m_BackEvent.Push(new MainScreenControll.BackEvent(g_Instance.OnBackBtn));
			m_HeroSD.SetActive(false);
			};
			
			// Creation of the picker is handed to HeroRefreshController.Set as an action rather
			// than run here.
			HeroRefreshController.Set(todo);
		}
		else
		{
			this.Back();
			Destroy(this.gameObject);
		}
	}
	
	public override void Open()
	{
		if(g_Instance == null)
		{
			CreateHeroEquipWnd();
		}
		else if(g_Instance != null && g_Instance.gameObject.activeInHierarchy == false)
		{
			g_Instance.gameObject.SetActive(true);
		}
		
		//设置一下锁
		MainScreenControll.SetLock(false);
	}
	
	
	public override void Resume()
	{
		if(g_Instance == null)
		{
			CreateHeroEquipWnd();
		}
		else if(g_Instance != null && g_Instance.gameObject.activeInHierarchy == false)
		{
			g_Instance.gameObject.SetActive(true);
		}		
		
		MainScreenControll.SetLock(false);
	}

	protected override void Init()
	{
		base.Init();
		//英雄
		m_HeroName.text		= string.Empty;
		m_HeroHP.text		= string.Empty;
		m_HeroATK.text		= string.Empty;
		m_HeroDEF.text		= string.Empty;
		m_HeroSPD.text		= string.Empty;
		m_HeroRange.text	= string.Empty;
		m_HeroAddHP.text	= "+0";
		m_HeroAddATK.text	= "+0";
		m_HeroAddDEF.text	= "+0";
		m_HeroAddSPD.text	= "+0";
		// Unequipped count over the equipment limit, for example "12/50".
		m_HeroNum.text      = GData.PlayerParams.GetNoSetEquipS().Count.ToString() + "/" + GData.PlayerParams.GetEquipLimit();
		m_OrderObject = OrderObject.Create(m_OrderObjectParentTransform, new Vector3(425, 188, -100), OrderObject.OrderType.Equip, SetEquipData);
	}

	public void SetEquipData()
	{
		List<DB_EQUIP_DATA> noSetEquipS= GData.PlayerParams.GetNoSetEquipS();
		List<DB_EQUIP_DATA> dbEquipS = m_OrderObject.GetEquipOrderList(GData.PlayerParams.m_Equips.Values.ToList());

		//先清理obj
		foreach (EquipUnit itemUnitObj in m_Grid.GetComponentsInChildren<EquipUnit>())
		{
            GameObject.DestroyImmediate(itemUnitObj.gameObject);
		}
		m_EquipUnitList.Clear();

		//提示是否已装备
		if(null != m_NowSelectHero)
		{
			// Only equipment this hero can use gets a unit. The item the hero holds is marked with
			// string 433, preselected and clickable. Unequipped items are clickable and show the
			// sort label. Items not in the unequipped list get mark 434 and no click handler.
			foreach (DB_EQUIP_DATA dbData in dbEquipS)
			{
				if(GData.PlayerParams.IsCanEquip(m_NowSelectHero, dbData))
				{
					EquipUnit unit = EquipUnit.Create(m_Grid.transform);
					unit.transform.localPosition = new Vector3(unit.transform.localPosition.x, unit.transform.localPosition.y, -10);
						unit.SetData(dbData);
                    // Slot 0 is the only equipment slot read anywhere here, and items are matched
                    // by unique ID.
                    if (dbData.lUniqueID == m_NowSelectHero.lEquipUIDs[0])
					{
                        unit.SetMarkLabel(_STRINGDATA_.GetString(433u));
						unit.m_ClickFunc += ClickOnItem;
						unit.m_SelectObj.SetActive(true);
						unit.m_Mark.SetActive(false);
					}
					else
					{
						unit.m_SelectObj.SetActive(false);

						if(noSetEquipS.Contains(dbData))
						{
							unit.OrderLabel( (OrderObject.EquipOrderType)m_OrderObject.m_Index);
							unit.m_ClickFunc += ClickOnItem;
							unit.m_Mark.SetActive(false);
							if(GData.PlayerParams.IsNewHeroEquip(m_NowSelectHero, dbData))
							{
								unit.ShowNew();
								// Records the hero-item pair under "HeroEquip" after showing the
								// new badge.
								GData.PlayerParams.SetTempData("HeroEquip", m_NowSelectHero.lUniqueID + "-" + dbData.lUniqueID);
							}
						}
						else
						{
							unit.SetMarkLabel(_STRINGDATA_.GetString(434u));
							unit.m_Mark.SetActive(true);
						}
					}

					m_EquipUnitList.Add(unit);
				}
				
			}
		}

		// Asks the grid to lay out again and scrolls the list back to its start.
		m_Grid.repositionNow = true;
		m_Slider.value = 0;
	}

	public void SetMainHero(DB_HERO_DATA dbHeroData)
	{
		if(null == dbHeroData)
			return;
		
		// Returns without changing anything when the hero is null or has no static data.
		_HERODATA_ data = _GAMEDATA_<uint, _HERODATA_>.GetData(dbHeroData.heroID);
		if(null == data)
			return;
		
		m_NowSelectHero = dbHeroData;
		
		m_HeroName.text		= data.pName;
		
		DB_EQUIP_DATA dbEquip;
		// With an item equipped, ATK and DEF are hero plus item, for example 120 + 30 = 150, and
		// range comes from the item's static data. Without one, the animation is removed and the
		// range label keeps its old text.
		if(GData.PlayerParams.m_Equips.TryGetValue(dbHeroData.lEquipUIDs[0], out dbEquip))
		{
			_EQUIPDATA_ data1 = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(dbEquip.uEquipID);
			m_NowSelectEquip = dbEquip;
			m_HeroATK.text		= (dbHeroData.nAttack + dbEquip.nAttack).ToString();
			m_HeroDEF.text		= (dbHeroData.nDefense + dbEquip.nDefense).ToString();
			m_HeroRange.text	= data1.iAttackRange.ToString();
			
		}
		else
		{
			m_NowSelectEquip = null;
			if(null != m_HeroEquipAttachObj)
				DestroyImmediate(m_HeroEquipAttachObj.gameObject);
			m_HeroATK.text		= dbHeroData.nAttack.ToString();
			m_HeroDEF.text		= dbHeroData.nDefense.ToString();
		}
		
		m_HeroHP.text		= dbHeroData.nHP.ToString();
		m_HeroSPD.text		= data.iMoveSpeed.ToString();
		
		// Lights the first rank stars; rank 3 with five sprites shows stars 0 to 2.
		for (int i = 0; i < m_Rank.Length; i++) {
			if(i < dbHeroData.rank)
			{
				m_Rank[i].SetActive(true);
			}
			else
			{
				m_Rank[i].SetActive(false);	
			}
		}
		
		// SetEquipData needs m_NowSelectHero, and SetHeroAni needs m_NowSelectEquip, so both must
		// already be set here.
		ShopHeroExp();
		SetEquipData();
		SetHeroAni();
	}
	
	private void ShopHeroExp()
	{
		float feel = 0;
		// At level 150 the bar is measured against GetExp(150) and the label shows "/150". Below
		// it, the bar uses GetExp(level + 1) and the label shows GetLevelLimit(0).
		if(m_NowSelectHero.level == 150)
		{
			feel = (float)m_NowSelectHero.exp / (float)_EXPDATA_.g_HeroExp.GetExp(150);
			m_LVLabel.text = "LV. " + m_NowSelectHero.level + "/" + 150;
			m_ExpLabel.text = ((int)m_NowSelectHero.exp).ToString() + "/" + ((int)_EXPDATA_.g_HeroExp.GetExp(150)).ToString();
			m_ExpLabel.color = GData.PlayerParams.IsHeroMaxLevel(m_NowSelectHero) ? Color.red : Color.white;
			m_LVLabel.color = GData.PlayerParams.IsHeroMaxLevel(m_NowSelectHero) ? Color.red : Color.white;
			
		}
		else
		{
			feel = (float)m_NowSelectHero.exp / (float)_EXPDATA_.g_HeroExp.GetExp(m_NowSelectHero.level + 1);
			m_LVLabel.text = "LV. " + m_NowSelectHero.level + "/" + m_NowSelectHero.GetLevelLimit(0);
			
			m_ExpLabel.text = ((int)m_NowSelectHero.exp).ToString() + "/" + ((int)_EXPDATA_.g_HeroExp.GetExp(m_NowSelectHero.level + 1)).ToString();
			m_ExpLabel.color = GData.PlayerParams.IsHeroMaxLevel(m_NowSelectHero) ? Color.red : Color.white;
			m_LVLabel.color = GData.PlayerParams.IsHeroMaxLevel(m_NowSelectHero) ? Color.red : Color.white;
		}
		
		// The fill spans up to 392 pixels, so 0.5 gives 196. The left piece is 52 when the fill is
		// over 71, otherwise fill minus 19, so 50 gives 31.
		m_FeelBarLF.width = ((int)(feel * 392));
		m_FeelBarL.width  = m_FeelBarLF.width > 71 ?  52 : m_FeelBarLF.width - 19;
	}

	protected void SetHeroAni()
	{
		// Needs both a hero and an item. It rebuilds the attach object each time, sets it to
		// attack, and parents it under m_HeroSD.
		if(null == m_NowSelectHero || null == m_NowSelectEquip)
			return;

		if(null != m_HeroEquipAttachObj)
		{
			DestroyImmediate(m_HeroEquipAttachObj.gameObject);
		}
		
		m_HeroEquipAttachObj = HeroEquipAttach.CreateSD();
		m_HeroEquipAttachObj.AddHeroSDObj(m_NowSelectHero.heroID, m_NowSelectEquip.uEquipID, m_NowSelectEquip.cElement, m_NowSelectEquip.lUniqueID);
		m_HeroEquipAttachObj.m_NextState = HeroEquipAttach.HeroState.Atk;
		m_HeroEquipAttachObj.SetAtk(1);
		
		GameMainObject.InitTransform(m_HeroSD.transform, m_HeroEquipAttachObj.transform, Vector3.zero);

	}

	public void SelectMainHero(OrderObject.HeroOrderType orderType)
	{
		Action todo = delegate() {
			m_SelectHero = SelectHero.Create(SelectHero.CreateType.HeroEquip,this.transform, new Vector3(0,0,-1000),1,orderType,0);
			m_SelectHero.m_LastWnd = this.gameObject;
			m_SelectHero.OnClickItem += this.OnClickSelectHero;
			m_HeroSD.SetActive(false);
		}; 
		HeroRefreshController.Set(todo);
	}


	public void ClickOnItem(EquipUnit equipUnit)
	{
		// Clears every selection mark, selects the clicked unit, shows the stat difference and
		// makes the item current. The animation is only created when missing, because
		// UpdateHeroEquipInfo already swaps the item picture on an existing one.
		if(null == equipUnit || null == equipUnit.m_DBEquipData)
			return;
		
		foreach(EquipUnit unit in m_EquipUnitList)
		{
			unit.m_SelectObj.SetActive(false);
		}
		
		equipUnit.SetSelect();
		UpdateHeroEquipInfo(equipUnit.m_DBEquipData);
		
		//Get Equip
		m_NowSelectEquip = equipUnit.m_DBEquipData;
		if(null == m_HeroEquipAttachObj)
			SetHeroAni();
		GData.CreateEffectObject("Data/par/Skill/100041/100041buff", m_HeroSD.transform, 2f, new Vector3(0,64,-300));
	}


	/// <summary>
	/// Null input, or no selected hero, resets all four difference labels to "+0".
	/// </summary>
	public void UpdateHeroEquipInfo(DB_EQUIP_DATA dbEquipData)
	{
		if(null == dbEquipData)
		{
			m_HeroAddHP.text	= "+0";
			m_HeroAddATK.text	= "+0";
			m_HeroAddDEF.text	= "+0";
			m_HeroAddSPD.text	= "+0";
        return;
		}
		
		DB_EQUIP_DATA nowEquip = new DB_EQUIP_DATA();
		if(null != m_NowSelectHero)
		{
			// Compares against the item the hero holds. An attack of 150 against 120 shows green
			// "+30", while 100 against 120 shows red "-20", since the number carries its own sign.
			// Zero counts as green, and HP and SPD are blanked.
			if(GData.PlayerParams.m_Equips.TryGetValue(this.m_NowSelectHero.lEquipUIDs[0], out nowEquip))
			{
				m_HeroAddHP.text	= String.Empty;
				m_HeroAddSPD.text	= String.Empty;
				
				int add = dbEquipData.nAttack - nowEquip.nAttack;
				int def = dbEquipData.nDefense - nowEquip.nDefense;
				if( add >= 0)
				{
					m_HeroAddATK.text	= "[00D473]+" + add + "[-]";
				}
				else
				{
					m_HeroAddATK.text	= "[D40000]" + add + "[-]";
				}
				
				if( def >= 0)
				{
					m_HeroAddDEF.text	= "[00D473]+" + def + "[-]";
				}
				else
				{
					m_HeroAddDEF.text	= "[D40000]" + def + "[-]";
				}
			}
			else
			{
				// With nothing equipped, the candidate's full attack and defense are shown as the
				// gain.
				m_HeroAddHP.text	= "+0";
				m_HeroAddATK.text	= "+" + dbEquipData.nAttack.ToString();
				m_HeroAddDEF.text	= "+" + dbEquipData.nDefense.ToString();
				m_HeroAddSPD.text	= "+0";
			}

			if(null != m_HeroEquipAttachObj)
			{
				m_HeroEquipAttachObj.UpdateEquipPic(dbEquipData);
				m_HeroEquipAttachObj.SetAtk(1);
			}
		}
		else
		{
			m_HeroAddHP.text	= "+0";
			m_HeroAddATK.text	= "+0";
			m_HeroAddDEF.text	= "+0";
			m_HeroAddSPD.text	= "+0";
		}
	}

	public void OnClickSelectHero(SelectHero obj, HeroUnit Hero)
	{
		DB_HERO_DATA dbHeroData = Hero.m_DBHeroData;
		if(null == dbHeroData)
			return;
		
		SetMainHero(dbHeroData);
		// Shows the hero display again, which was hidden when the picker opened.
		m_HeroSD.SetActive(true);
	}

	public void ChangeHeroEquip(GameObject obj)
	{
        if (null == m_NowSelectHero || null == m_NowSelectEquip)
            return;
        // 当前使用的装备是不是选中的
        if (m_NowSelectHero.lEquipUIDs[0] == m_NowSelectEquip.lUniqueID)
        {
            PopupWnd.Create(3006, (PopupWnd.MainType)1, (PopupWnd.MinorType)2, null, null, null).SetMessageData(2835u);
            return;
        }
		
		C2M_HeroEquip packet = new C2M_HeroEquip();
		packet.lEquipHero = m_NowSelectHero;
		// Slot index 0, the single slot read elsewhere in this window.
		packet.nIndex = 0;					//英雄只有一个
		packet.lEquipID = m_NowSelectEquip.lUniqueID;			//选中装备的ID
		MainScreenControll.g_Instance.PostPacket(packet);
	}

	public void ResetData(DB_HERO_DATA[] UpdateHeroS)
	{
		// Only the entry matching the current hero refreshes the window. The difference labels are
		// then blanked whether or not a match was found.
		foreach(DB_HERO_DATA dbData in UpdateHeroS)
		{
			if(dbData.lUniqueID == m_NowSelectHero.lUniqueID)
			{
				SetMainHero(dbData);
				break;
			}
		}
		
		m_HeroAddHP.text	= String.Empty;
		m_HeroAddATK.text	= String.Empty;
		m_HeroAddDEF.text	= String.Empty;
		m_HeroAddSPD.text	= String.Empty;
	}


	public static HeroEquipWnd CreateHeroEquipWnd()
	{
		// Returns the existing window. Otherwise it loads the prefab, places it at z -900, pushes
		// the back handler and runs Init.
		if(null != g_Instance)
			return g_Instance;
		
		g_Instance = GData.dataLoadManager.LoadUI<HeroEquipWnd>("THSGUIEx/HeroWnd/HeroEquipWnd");
		
		g_Instance.transform.localPosition = new Vector3(g_Instance.transform.localPosition.x, g_Instance.transform.localPosition.y, -900);
		g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
		g_Instance.m_MainScreenControll.m_BackEvent.Push(new MainScreenControll.BackEvent(g_Instance.OnBackBtn));
		g_Instance.Init();
		
		return g_Instance;
	}
	
	public void TutorialClickOnItem()
	{
		m_SelectHero.TutorialClickOnItem();
	}

	public void TutorialClickOnEquip()
	{
		 // Picks the first unit whose item has static ID 1101.
		 EquipUnit unit = m_EquipUnitList.Find(r =>  r.m_DBEquipData.uEquipID == 1101);
		unit.TutorialOnClick();
	}
}
