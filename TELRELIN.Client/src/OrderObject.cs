/*
 * A reusable sort-order dropdown for list screens, plus the sorting routines those screens call.
 * Create loads the prefab, and SetData builds one button per sort option for the chosen OrderType
 * and restores the saved index and direction from PlayerPrefs. Clicking an option (Order) or the
 * direction toggle (SwitchSequence) updates m_Index or m_IsInverse, saves them and then invokes
 * the caller's callback. The caller is then expected to pass its data through the matching
 * Get…OrderList method, which reads that same shared state. The static Set…OrderValueLabel helpers
 * format a per-entry label to match the active sort.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;

public class OrderObject : MonoBehaviour
{
	/// <summary>
	/// Only the empty Order(EquipParamType) overload takes this type.
	/// </summary>
	public enum EquipParamType
	{
		NONE,
		FIRE,
		WATER,
		ELECTRICAL,
		LIGHT,
		DARK
	}

	/// <summary>
	/// Chooses the button set, panel heights, PlayerPrefs keys, label table and sorting routine.
	/// None makes Create return null, and it makes SetData, Order and SetSequenceSwitch do nothing
	/// type-specific.
	/// </summary>
	public enum OrderType : byte
	{
		None,
		Hero,
		Equip,
		Item,
		Friend,
		BattleHero
	}

	/// <summary>
	/// After None = -1 the values count up from 0, so All through HeroFragment are 0 to 5, the same
	/// numbers as the six Hero button indices that SetData wires.
	/// </summary>
	public enum HeroOrderType
	{
		None = -1,
		All,
		Level,
		GetTime,
		Rank,
		Attack,
		HeroFragment,
		Saber,
		Rider,
		Caster,
		Priest,
		Pope,
		Archer
	}

	/// <summary>
	/// Uses the same numbering scheme as HeroOrderType: All through EquipFragment are 0 to 5.
	/// </summary>
	public enum EquipOrderType
	{
		None = -1,
		All,
		Level,
		GetTime,
		Rank,
		Attack,
		EquipFragment,
		HeroWarrior,
		HeroKnight,
		HeroMaster,
		HeroSage,
		HeroBishop,
		HeroArcher
	}

	public enum ItemOrderType
	{
		None = -1,
		All,
		GetTime,
		HeroRankUp,
		HeroSurmount,
		Gift,
		EquipAffix,
		EquipRankUp,
		OpenBox,
		Fragment,
		Other
	}

	/// <summary>
	/// Friend sorting only tests whether m_Index is 0, so LEVEL maps to 0 and anything else falls
	/// to the login-time branch.
	/// </summary>
	public enum FriendOrderType
	{
		LEVEL,
		LOGINTIME
	}

	/// <summary>
	/// Has no fragment entry, so Saber follows Attack at 5. Its numbering therefore differs from
	/// HeroOrderType after Attack.
	/// </summary>
	public enum BattleHeroOrderType
	{
		None = -1,
		All,
		Level,
		GetTime,
		Rank,
		Attack,
		Saber,
		Rider,
		Caster,
		Priest,
		Pope,
		Archer
	}

	/// <summary>
	/// Clicking this sprite opens the option menu.
	/// </summary>
	public UISprite m_Button;

	/// <summary>
	/// Shows the text of the currently selected option, taken from GetOrderText(m_Index).
	/// </summary>
	public UILabel m_Label;

	public GameObject m_Menu;

	/// <summary>
	/// A click-catcher that closes the menu. Create pushes it to local z 10.
	/// </summary>
	public GameObject m_Block;

	/// <summary>
	/// The parent of the generated OrderButtons. SetData repositions it once all buttons have been
	/// added.
	/// </summary>
	public UIGrid m_OrderButtonsGrid;

	/// <summary>
	/// The direction toggle. Its rotation and m_SequenceSwitchLabel reflect m_IsInverse, as set in
	/// SetSequenceSwitch.
	/// </summary>
	public GameObject m_SequenceSwitch;

	public UILabel m_SequenceSwitchLabel;

	public UISprite m_Bg;

	public UISprite m_Frame;

	/// <summary>
	/// The selected option's position in the button list. Every Get…OrderList switch reads it, so
	/// it has to be set before a caller sorts.
	/// </summary>
	[HideInInspector]
	public int m_Index;

	/// <summary>
	/// Flips the direction chosen by each sort branch. Which way "not inverse" runs differs by
	/// branch, as noted on each method.
	/// </summary>
	[HideInInspector]
	public bool m_IsInverse;

	private OrderObject.OrderType m_OrderType;

	/// <summary>
	/// Invoked after every index or direction change so the owner can re-sort and redraw. Create
	/// refuses a null value, so the calls need no null check.
	/// </summary>
	private Action m_OrderAction;

	/// <summary>
	/// Filled in grid order by CreateOrderButtons. SetData indexes it directly, so the literal
	/// indices must stay below the count it asks for.
	/// </summary>
	private List<OrderButton> m_OrderButtonList = new List<OrderButton>();

	/// <summary>
	/// Returns null without loading anything when the type is None or the callback is missing.
	/// Otherwise it parents and places the loaded prefab and fully initialises it through SetData.
	/// </summary>
	public static OrderObject Create(Transform parentTransform, Vector3 localPosition, OrderObject.OrderType orderType, Action orderAction)
	{
		if (orderType == OrderObject.OrderType.None || orderAction == null)
		{
			return null;
		}
		OrderObject component = GData.dataLoadManager.LoadUI<OrderObject>("THSGUIEx/Other/OrderObject", true);
		component.transform.SetParent(parentTransform);
		component.transform.localPosition = localPosition;
		// The block is first moved to the world origin. Then its local z is overwritten with 10,
		// keeping the x and y that resulted.
		component.m_Block.transform.position = Vector3.zero;
		component.m_Block.transform.localPosition = new Vector3(component.m_Block.transform.localPosition.x, component.m_Block.transform.localPosition.y, 10f);
		// Type and callback must be assigned before SetData, because SetData switches on
		// m_OrderType.
		component.m_OrderType = orderType;
		component.m_OrderAction = orderAction;
		component.SetData();
		return component;
	}

	/// <summary>
	/// The per-type branches differ only in panel heights, the PlayerPrefs keys read and the button
	/// count. Each button i gets a click handler calling Order(i, true), so a click both applies
	/// and saves that option.
	/// </summary>
	private void SetData()
	{
		switch (this.m_OrderType)
		{
		case OrderObject.OrderType.None:
			return;
		case OrderObject.OrderType.Hero:
			this.m_Bg.height = 310;
			this.m_Frame.height = 190;
			// With no saved value, Hero starts at index 1 and non-inverse. The same defaults apply
			// to Equip, Item and BattleHero under their own keys.
			this.m_Index = PlayerPrefs.GetInt("HeroOrder", 1);
			this.m_IsInverse = ((PlayerPrefs.GetInt("HeroOrderInverse", 0) != 1) ? false : true);
			// Creates six buttons, so only indices 0 to 5 can be clicked, even though GetOrderText
			// has Hero text up to 11.
			this.CreateOrderButtons(6);
			UIEventListener.Get(this.m_OrderButtonList[0]).onClick = delegate(GameObject x)
			{
				this.Order(0, true);
			};
			UIEventListener.Get(this.m_OrderButtonList[1]).onClick = delegate(GameObject x)
			{
				this.Order(1, true);
			};
			UIEventListener.Get(this.m_OrderButtonList[2]).onClick = delegate(GameObject x)
			{
				this.Order(2, true);
			};
			UIEventListener.Get(this.m_OrderButtonList[3]).onClick = delegate(GameObject x)
			{
				this.Order(3, true);
			};
			UIEventListener.Get(this.m_OrderButtonList[4]).onClick = delegate(GameObject x)
			{
				this.Order(4, true);
			};
			UIEventListener.Get(this.m_OrderButtonList[5]).onClick = delegate(GameObject x)
			{
				this.Order(5, true);
			};
			break;
		case OrderObject.OrderType.Equip:
			this.m_Bg.height = 310;
			this.m_Frame.height = 190;
			this.m_Index = PlayerPrefs.GetInt("EquipOrder", 1);
			this.m_IsInverse = ((PlayerPrefs.GetInt("EquipOrderInverse", 0) != 1) ? false : true);
			this.CreateOrderButtons(6);
			UIEventListener.Get(this.m_OrderButtonList[0]).onClick = delegate(GameObject x)
			{
				this.Order(0, true);
			};
			UIEventListener.Get(this.m_OrderButtonList[1]).onClick = delegate(GameObject x)
			{
				this.Order(1, true);
			};
			UIEventListener.Get(this.m_OrderButtonList[2]).onClick = delegate(GameObject x)
			{
				this.Order(2, true);
			};
			UIEventListener.Get(this.m_OrderButtonList[3]).onClick = delegate(GameObject x)
			{
				this.Order(3, true);
			};
			UIEventListener.Get(this.m_OrderButtonList[4]).onClick = delegate(GameObject x)
			{
				this.Order(4, true);
			};
			UIEventListener.Get(this.m_OrderButtonList[5]).onClick = delegate(GameObject x)
			{
				this.Order(5, true);
			};
			break;
		case OrderObject.OrderType.Item:
			this.m_Bg.height = 470;
			this.m_Frame.height = 360;
			this.m_Index = PlayerPrefs.GetInt("ItemOrder", 1);
			this.m_IsInverse = ((PlayerPrefs.GetInt("ItemOrderInverse", 0) != 1) ? false : true);
			// Item is the only type with ten options, and it gets the tallest background and frame
			// to fit them.
			this.CreateOrderButtons(10);
			UIEventListener.Get(this.m_OrderButtonList[0]).onClick = delegate(GameObject x)
			{
				this.Order(0, true);
			};
			UIEventListener.Get(this.m_OrderButtonList[1]).onClick = delegate(GameObject x)
			{
				this.Order(1, true);
			};
			UIEventListener.Get(this.m_OrderButtonList[2]).onClick = delegate(GameObject x)
			{
				this.Order(2, true);
			};
			UIEventListener.Get(this.m_OrderButtonList[3]).onClick = delegate(GameObject x)
			{
				this.Order(3, true);
			};
			UIEventListener.Get(this.m_OrderButtonList[4]).onClick = delegate(GameObject x)
			{
				this.Order(4, true);
			};
			UIEventListener.Get(this.m_OrderButtonList[5]).onClick = delegate(GameObject x)
			{
				this.Order(5, true);
			};
			UIEventListener.Get(this.m_OrderButtonList[6]).onClick = delegate(GameObject x)
			{
				this.Order(6, true);
			};
			UIEventListener.Get(this.m_OrderButtonList[7]).onClick = delegate(GameObject x)
			{
				this.Order(7, true);
			};
			UIEventListener.Get(this.m_OrderButtonList[8]).onClick = delegate(GameObject x)
			{
				this.Order(8, true);
			};
			UIEventListener.Get(this.m_OrderButtonList[9]).onClick = delegate(GameObject x)
			{
				this.Order(9, true);
			};
			break;
		// Friend order is never read from or written to PlayerPrefs. It always opens at index 0,
		// ascending.
		case OrderObject.OrderType.Friend:
			this.m_Bg.height = 155;
			this.m_Frame.height = 115;
			this.m_Index = 0;
			this.m_IsInverse = false;
			this.CreateOrderButtons(2);
			UIEventListener.Get(this.m_OrderButtonList[0]).onClick = delegate(GameObject x)
			{
				this.Order(0, true);
			};
			UIEventListener.Get(this.m_OrderButtonList[1]).onClick = delegate(GameObject x)
			{
				this.Order(1, true);
			};
			break;
		case OrderObject.OrderType.BattleHero:
			this.m_Bg.height = 310;
			this.m_Frame.height = 190;
			this.m_Index = PlayerPrefs.GetInt("BattleHeroOrder", 1);
			this.m_IsInverse = ((PlayerPrefs.GetInt("BattleHeroOrderInverse", 0) != 1) ? false : true);
			// Creates five buttons, so BattleHero options stop at index 4, the Attack sort.
			this.CreateOrderButtons(5);
			UIEventListener.Get(this.m_OrderButtonList[0]).onClick = delegate(GameObject x)
			{
				this.Order(0, true);
			};
			UIEventListener.Get(this.m_OrderButtonList[1]).onClick = delegate(GameObject x)
			{
				this.Order(1, true);
			};
			UIEventListener.Get(this.m_OrderButtonList[2]).onClick = delegate(GameObject x)
			{
				this.Order(2, true);
			};
			UIEventListener.Get(this.m_OrderButtonList[3]).onClick = delegate(GameObject x)
			{
				this.Order(3, true);
			};
			UIEventListener.Get(this.m_OrderButtonList[4]).onClick = delegate(GameObject x)
			{
				this.Order(4, true);
			};
			break;
		}
		// These shared steps run for every type except None, which returned early. The label can
		// show empty text if a stored index has no entry in GetOrderText.
		this.m_Label.text = this.GetOrderText(this.m_Index);
		// Also writes the inverse flag back to PlayerPrefs under the same key it was just read
		// from.
		this.SetSequenceSwitch();
		this.m_OrderButtonsGrid.Reposition();
		// The open, close and toggle handlers are attached only after the buttons exist, so a
		// click cannot reach an empty button list.
		UIEventListener.Get(this.m_Button).onClick = delegate(GameObject x)
		{
			this.SetMenu(true);
		};
		UIEventListener.Get(this.m_Block).onClick = delegate(GameObject x)
		{
			this.SetMenu(false);
		};
		UIEventListener.Get(this.m_SequenceSwitch).onClick = delegate(GameObject x)
		{
			this.SwitchSequence();
		};
	}

	/// <summary>
	/// Shows or hides the option menu. If the main screen instance exists, it also disables and
	/// greys entries 6 and 7 of its m_DisAbleObj while the menu is open, then restores them on
	/// close.
	/// </summary>
	private void SetMenu(bool flag)
	{
		this.m_Menu.SetActive(flag);
		MainScreenControll g_Instance = MainScreenControll.g_Instance;
		// Without a main-screen instance, only the menu itself is toggled.
		if (g_Instance == null)
		{
			return;
		}
		// Inactive entries are skipped. An entry hidden while the menu was open keeps its grey
		// tint and disabled collider until SetMenu runs again while it is active.
		if (g_Instance.m_DisAbleObj[6].activeSelf)
		{
			GameObject entry = g_Instance.m_DisAbleObj[6];
			UISprite[] sprites = entry.GetComponentsInChildren<UISprite>();
			// The entry's click is turned off while the menu is open (flag true) and back on when
			// it closes. Its sprites go gray and then white in the same way.
			entry.GetComponent<BoxCollider>().enabled = !flag;
			foreach (UISprite uisprite in sprites)
			{
				uisprite.color = ((!flag) ? Color.white : Color.gray);
			}
		}
		// Same handling as entry 6, but this entry's labels are also tinted.
		if (g_Instance.m_DisAbleObj[7].activeSelf)
		{
			GameObject entry = g_Instance.m_DisAbleObj[7];
			UISprite[] sprites = entry.GetComponentsInChildren<UISprite>();
			UILabel[] labels = entry.GetComponentsInChildren<UILabel>();
			entry.GetComponent<BoxCollider>().enabled = !flag;
			foreach (UISprite uisprite in sprites)
			{
				uisprite.color = ((!flag) ? Color.white : Color.gray);
			}
			foreach (UILabel uilabel in labels)
			{
				uilabel.color = ((!flag) ? Color.white : Color.gray);
			}
		}
	}

	/// <summary>
	/// Each new button's caption comes from GetOrderText with its own position, so button i and
	/// option i always share text and index.
	/// </summary>
	private void CreateOrderButtons(int nAmount)
	{
		for (int i = 0; i < nAmount; i++)
		{
			OrderButton orderButton = OrderButton.Create(this.m_OrderButtonsGrid.transform);
			orderButton.m_ButtonLabel.text = this.GetOrderText(i);
			this.m_OrderButtonList.Add(orderButton);
		}
	}

	/// <summary>
	/// Maps (m_OrderType, index) to a localized string. Hero, Equip and BattleHero share their
	/// first five entries, then diverge into type-specific tails. Any index with no case, or the
	/// None type, falls through to string.Empty.
	/// </summary>
	private string GetOrderText(int nIndex)
	{
		switch (this.m_OrderType)
		{
		case OrderObject.OrderType.Hero:
			switch (nIndex)
			{
			case 0:
				return _STRINGDATA_.GetString(2504u);
			case 1:
				return _STRINGDATA_.GetString(1026u);
			case 2:
				return _STRINGDATA_.GetString(2838u);
			case 3:
				return _STRINGDATA_.GetString(1025u);
			case 4:
				return _STRINGDATA_.GetString(481u);
			case 5:
				return _STRINGDATA_.GetString(2565u);
			case 6:
				return _STRINGDATA_.GetString(401u);
			case 7:
				return _STRINGDATA_.GetString(402u);
			case 8:
				return _STRINGDATA_.GetString(403u);
			case 9:
				return _STRINGDATA_.GetString(404u);
			case 10:
				return _STRINGDATA_.GetString(405u);
			case 11:
				return _STRINGDATA_.GetString(406u);
			}
			break;
		case OrderObject.OrderType.Equip:
			switch (nIndex)
			{
			case 0:
				return _STRINGDATA_.GetString(2504u);
			case 1:
				return _STRINGDATA_.GetString(1026u);
			case 2:
				return _STRINGDATA_.GetString(2838u);
			case 3:
				return _STRINGDATA_.GetString(1025u);
			case 4:
				return _STRINGDATA_.GetString(481u);
			case 5:
				return _STRINGDATA_.GetString(2565u);
			case 6:
				return _STRINGDATA_.GetString(2843u);
			case 7:
				return _STRINGDATA_.GetString(2844u);
			case 8:
				return _STRINGDATA_.GetString(2845u);
			case 9:
				return _STRINGDATA_.GetString(2846u);
			case 10:
				return _STRINGDATA_.GetString(2847u);
			case 11:
				return _STRINGDATA_.GetString(2848u);
			}
			break;
		case OrderObject.OrderType.Item:
			switch (nIndex)
			{
			case 0:
				return _STRINGDATA_.GetString(2504u);
			case 1:
				return _STRINGDATA_.GetString(2838u);
			case 2:
				return _STRINGDATA_.GetString(2505u);
			case 3:
				return _STRINGDATA_.GetString(2506u);
			case 4:
				return _STRINGDATA_.GetString(2507u);
			case 5:
				return _STRINGDATA_.GetString(2508u);
			case 6:
				return _STRINGDATA_.GetString(2509u);
			case 7:
				return _STRINGDATA_.GetString(2510u);
			case 8:
				return _STRINGDATA_.GetString(2565u);
			case 9:
				return _STRINGDATA_.GetString(2511u);
			}
			break;
		case OrderObject.OrderType.Friend:
			if (nIndex == 0)
			{
				return _STRINGDATA_.GetString(1026u);
			}
			if (nIndex == 1)
			{
				return _STRINGDATA_.GetString(1034u);
			}
			break;
		case OrderObject.OrderType.BattleHero:
			switch (nIndex)
			{
			case 0:
				return _STRINGDATA_.GetString(2504u);
			case 1:
				return _STRINGDATA_.GetString(1026u);
			case 2:
				return _STRINGDATA_.GetString(2838u);
			case 3:
				return _STRINGDATA_.GetString(1025u);
			case 4:
				return _STRINGDATA_.GetString(481u);
			case 5:
				return _STRINGDATA_.GetString(401u);
			case 6:
				return _STRINGDATA_.GetString(402u);
			case 7:
				return _STRINGDATA_.GetString(403u);
			case 8:
				return _STRINGDATA_.GetString(404u);
			case 9:
				return _STRINGDATA_.GetString(405u);
			case 10:
				return _STRINGDATA_.GetString(406u);
			}
			break;
		}
		return string.Empty;
	}

	/// <summary>
	/// Flipping the flag, then redrawing and saving it, happens before the callback, so the
	/// callback sees the new direction when it re-sorts.
	/// </summary>
	private void SwitchSequence()
	{
		this.m_IsInverse = !this.m_IsInverse;
		this.SetSequenceSwitch();
		this.m_OrderAction();
	}

	/// <summary>
	/// Inverse shows the toggle unrotated, and normal shows it turned 180 degrees, each with its
	/// own caption. The flag is persisted on every call, so both SetData and SwitchSequence save
	/// it.
	/// </summary>
	private void SetSequenceSwitch()
	{
		if (this.m_IsInverse)
		{
			this.m_SequenceSwitch.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
			this.m_SequenceSwitchLabel.text = _STRINGDATA_.GetString(1105u);
		}
		else
		{
			this.m_SequenceSwitch.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
			this.m_SequenceSwitchLabel.text = _STRINGDATA_.GetString(1104u);
		}
		// Friend has no case here and None breaks out, so neither writes an inverse key.
		switch (this.m_OrderType)
		{
		case OrderObject.OrderType.None:
			break;
		case OrderObject.OrderType.Hero:
			PlayerPrefs.SetInt("HeroOrderInverse", (!this.m_IsInverse) ? 0 : 1);
			break;
		case OrderObject.OrderType.Equip:
			PlayerPrefs.SetInt("EquipOrderInverse", (!this.m_IsInverse) ? 0 : 1);
			break;
		case OrderObject.OrderType.Item:
			PlayerPrefs.SetInt("ItemOrderInverse", (!this.m_IsInverse) ? 0 : 1);
			break;
		case OrderObject.OrderType.BattleHero:
			PlayerPrefs.SetInt("BattleHeroOrderInverse", (!this.m_IsInverse) ? 0 : 1);
			break;
		}
	}

	/// <summary>
	/// Applies option nIndex: optionally saves it, updates the label, closes the menu and fires the
	/// callback. Passing isSave false changes the sort without touching PlayerPrefs.
	/// </summary>
	public void Order(int nIndex, bool isSave = true)
	{
		OrderObject.OrderType orderType = this.m_OrderType;
		switch (orderType)
		{
		case OrderObject.OrderType.None:
			return;
		case OrderObject.OrderType.Hero:
			// The index and the current direction are saved together, so a restored session
			// matches what was last shown.
			if (isSave)
			{
				PlayerPrefs.SetInt("HeroOrder", nIndex);
				PlayerPrefs.SetInt("HeroOrderInverse", (!this.m_IsInverse) ? 0 : 1);
			}
			break;
		case OrderObject.OrderType.Equip:
			if (isSave)
			{
				PlayerPrefs.SetInt("EquipOrder", nIndex);
				PlayerPrefs.SetInt("EquipOrderInverse", (!this.m_IsInverse) ? 0 : 1);
			}
			break;
		case OrderObject.OrderType.Item:
			if (isSave)
			{
				PlayerPrefs.SetInt("ItemOrder", nIndex);
				PlayerPrefs.SetInt("ItemOrderInverse", (!this.m_IsInverse) ? 0 : 1);
			}
			break;
		case OrderObject.OrderType.BattleHero:
			// Friend has no case here either, so it falls past the switch unsaved but is still
			// applied below.
			if (isSave)
			{
				PlayerPrefs.SetInt("BattleHeroOrder", nIndex);
				PlayerPrefs.SetInt("BattleHeroOrderInverse", (!this.m_IsInverse) ? 0 : 1);
			}
			break;
		}
		// nIndex is not range-checked. An index outside the type's table leaves the label empty,
		// and the sort methods handle it as their default path.
		this.m_Index = nIndex;
		this.m_Label.text = this.GetOrderText(this.m_Index);
		this.SetMenu(false);
		this.m_OrderAction();
	}

	public void Order(OrderObject.EquipParamType type)
	{
	}

	/// <summary>
	/// Sorts helper entries by their _dbHeroDataLeader fields. Indices 0 and 2 run ascending when
	/// not inverse, while 1 and 4 run descending when not inverse. This overload does not remove
	/// duplicates, unlike the DB_HERO_DATA one.
	/// </summary>
	public List<HERO_HELPER_DATA> GetHeroOrderList(List<HERO_HELPER_DATA> dbHeroDataList)
	{
		List<HERO_HELPER_DATA> dbHeroDataList2 = dbHeroDataList;
		List<HERO_HELPER_DATA> list = new List<HERO_HELPER_DATA>();
		switch (this.m_Index)
		{
		// Index 0 sorts by heroID, index 1 by level, index 2 by lUniqueID and index 4 by nAttack.
		// Each returns its result at once.
		case 0:
			if (this.m_IsInverse)
			{
				list = dbHeroDataList2.OrderByDescending((HERO_HELPER_DATA data) => data._dbHeroDataLeader.heroID).ToList<HERO_HELPER_DATA>();
			}
			else
			{
				list = dbHeroDataList2.OrderBy((HERO_HELPER_DATA data) => data._dbHeroDataLeader.heroID).ToList<HERO_HELPER_DATA>();
			}
			return list;
		case 1:
			if (this.m_IsInverse)
			{
				list = dbHeroDataList2.OrderBy((HERO_HELPER_DATA data) => data._dbHeroDataLeader.level).ToList<HERO_HELPER_DATA>();
			}
			else
			{
				list = dbHeroDataList2.OrderByDescending((HERO_HELPER_DATA data) => data._dbHeroDataLeader.level).ToList<HERO_HELPER_DATA>();
			}
			return list;
		case 2:
			if (this.m_IsInverse)
			{
				list = dbHeroDataList2.OrderByDescending((HERO_HELPER_DATA data) => data._dbHeroDataLeader.lUniqueID).ToList<HERO_HELPER_DATA>();
			}
			else
			{
				list = dbHeroDataList2.OrderBy((HERO_HELPER_DATA data) => data._dbHeroDataLeader.lUniqueID).ToList<HERO_HELPER_DATA>();
			}
			return list;
		// Only this branch hands the input to the shared rank sort below. Other unmatched indices
		// reach it with the new empty list.
		case 3:
			list = dbHeroDataList2;
			break;
		case 4:
			if (this.m_IsInverse)
			{
				list = dbHeroDataList2.OrderBy((HERO_HELPER_DATA data) => data._dbHeroDataLeader.nAttack).ToList<HERO_HELPER_DATA>();
			}
			else
			{
				list = dbHeroDataList2.OrderByDescending((HERO_HELPER_DATA data) => data._dbHeroDataLeader.nAttack).ToList<HERO_HELPER_DATA>();
			}
			return list;
		}
		// Rank flips with the inverse flag, but ties on rank are always broken by level
		// descending. For example, (rank 3, lv 10), (rank 5, lv 2), (rank 3, lv 20) become 5/2,
		// 3/20, 3/10 normally and 3/20, 3/10, 5/2 when inverse.
		if (this.m_IsInverse)
		{
			return list.OrderBy((HERO_HELPER_DATA data) => data._dbHeroDataLeader.rank).ThenByDescending((HERO_HELPER_DATA data) => data._dbHeroDataLeader.level).ToList<HERO_HELPER_DATA>();
		}
		return list.OrderByDescending((HERO_HELPER_DATA data) => data._dbHeroDataLeader.rank).ThenByDescending((HERO_HELPER_DATA data) => data._dbHeroDataLeader.level).ToList<HERO_HELPER_DATA>();
	}

	/// <summary>
	/// Uses the same index-to-key mapping and direction rules as the helper overload, but reads
	/// DB_HERO_DATA fields directly and first removes duplicates.
	/// </summary>
	public List<DB_HERO_DATA> GetHeroOrderList(List<DB_HERO_DATA> dbHeroDataList)
	{
		// Keeps only the first record for each heroID, in first-seen order. For example, heroIDs
		// [7, 3, 7] reduce to [7, 3], dropping the second 7 even if it has a higher level.
		dbHeroDataList = (from h in dbHeroDataList
		group h by h.heroID into g
		select g.First<DB_HERO_DATA>()).ToList<DB_HERO_DATA>();
		List<DB_HERO_DATA> list = new List<DB_HERO_DATA>();
		switch (this.m_Index)
		{
		case 0:
			if (this.m_IsInverse)
			{
				list = dbHeroDataList.OrderByDescending((DB_HERO_DATA data) => data.heroID).ToList<DB_HERO_DATA>();
			}
			else
			{
				list = dbHeroDataList.OrderBy((DB_HERO_DATA data) => data.heroID).ToList<DB_HERO_DATA>();
			}
			return list;
		case 1:
			if (this.m_IsInverse)
			{
				list = dbHeroDataList.OrderBy((DB_HERO_DATA data) => data.level).ToList<DB_HERO_DATA>();
			}
			else
			{
				list = dbHeroDataList.OrderByDescending((DB_HERO_DATA data) => data.level).ToList<DB_HERO_DATA>();
			}
			return list;
		case 2:
			if (this.m_IsInverse)
			{
				list = dbHeroDataList.OrderByDescending((DB_HERO_DATA data) => data.lUniqueID).ToList<DB_HERO_DATA>();
			}
			else
			{
				list = dbHeroDataList.OrderBy((DB_HERO_DATA data) => data.lUniqueID).ToList<DB_HERO_DATA>();
			}
			return list;
		case 3:
			list = dbHeroDataList;
			break;
		case 4:
			if (this.m_IsInverse)
			{
				list = dbHeroDataList.OrderBy((DB_HERO_DATA data) => data.nAttack).ToList<DB_HERO_DATA>();
			}
			else
			{
				list = dbHeroDataList.OrderByDescending((DB_HERO_DATA data) => data.nAttack).ToList<DB_HERO_DATA>();
			}
			return list;
		// Index 5 shares the rank sort below with unmatched indices, but it starts from the empty
		// list, so its result is empty.
		case 5:
			break;
		}
		if (this.m_IsInverse)
		{
			return list.OrderBy((DB_HERO_DATA data) => data.rank).ThenByDescending((DB_HERO_DATA data) => data.level).ToList<DB_HERO_DATA>();
		}
		return list.OrderByDescending((DB_HERO_DATA data) => data.rank).ThenByDescending((DB_HERO_DATA data) => data.level).ToList<DB_HERO_DATA>();
	}

	/// <summary>
	/// Removes duplicates by lUniqueID, keeping the first, then sorts. Index 0 uses uEquipID, 1
	/// cLevel, 2 lUniqueID and 4 nAttack. Indices 0 and 2 ascend when not inverse, and 1 and 4
	/// descend.
	/// </summary>
	public List<DB_EQUIP_DATA> GetEquipOrderList(List<DB_EQUIP_DATA> dbEquipDataList)
	{
		dbEquipDataList = (from data in dbEquipDataList
		group data by data.lUniqueID into g
		select g.First<DB_EQUIP_DATA>()).ToList<DB_EQUIP_DATA>();
		List<DB_EQUIP_DATA> list = new List<DB_EQUIP_DATA>();
		switch (this.m_Index)
		{
		case 0:
			if (this.m_IsInverse)
			{
				list = dbEquipDataList.OrderByDescending((DB_EQUIP_DATA data) => data.uEquipID).ToList<DB_EQUIP_DATA>();
			}
			else
			{
				list = dbEquipDataList.OrderBy((DB_EQUIP_DATA data) => data.uEquipID).ToList<DB_EQUIP_DATA>();
			}
			return list;
		case 1:
			if (this.m_IsInverse)
			{
				list = dbEquipDataList.OrderBy((DB_EQUIP_DATA data) => data.cLevel).ToList<DB_EQUIP_DATA>();
			}
			else
			{
				list = dbEquipDataList.OrderByDescending((DB_EQUIP_DATA data) => data.cLevel).ToList<DB_EQUIP_DATA>();
			}
			return list;
		case 2:
			if (this.m_IsInverse)
			{
				list = dbEquipDataList.OrderByDescending((DB_EQUIP_DATA data) => data.lUniqueID).ToList<DB_EQUIP_DATA>();
			}
			else
			{
				list = dbEquipDataList.OrderBy((DB_EQUIP_DATA data) => data.lUniqueID).ToList<DB_EQUIP_DATA>();
			}
			return list;
		case 3:
			list = dbEquipDataList;
			break;
		case 4:
			if (this.m_IsInverse)
			{
				list = dbEquipDataList.OrderBy((DB_EQUIP_DATA data) => data.nAttack).ToList<DB_EQUIP_DATA>();
			}
			else
			{
				list = dbEquipDataList.OrderByDescending((DB_EQUIP_DATA data) => data.nAttack).ToList<DB_EQUIP_DATA>();
			}
			return list;
		// Index 5 returns the empty list without sorting.
		case 5:
			return list;
		}
		// Index 3 orders by cRank (descending unless inverse), with cLevel descending as the
		// tie-break in both directions.
		if (this.m_IsInverse)
		{
			return list.OrderBy((DB_EQUIP_DATA data) => data.cRank).ThenByDescending((DB_EQUIP_DATA data) => data.cLevel).ToList<DB_EQUIP_DATA>();
		}
		return list.OrderByDescending((DB_EQUIP_DATA data) => data.cRank).ThenByDescending((DB_EQUIP_DATA data) => data.cLevel).ToList<DB_EQUIP_DATA>();
	}

	/// <summary>
	/// Index 0 keeps every item and index 1 orders by UpdataTime. Indices 2 to 9 keep only items
	/// whose static _ITEMDATA_ record, looked up by ItemID, has one of the listed cType values.
	/// Every result except index 1 then goes through the same final sort.
	/// </summary>
	public List<DB_ITEM_DATA> GetItemOrderList(List<DB_ITEM_DATA> dbItemDataList)
	{
		List<DB_ITEM_DATA> list = new List<DB_ITEM_DATA>();
		switch (this.m_Index)
		{
		case 0:
			list = dbItemDataList;
			break;
		// Only this branch returns early. It runs ascending when not inverse and skips the ItemID
		// sort below.
		case 1:
			if (this.m_IsInverse)
			{
				list = dbItemDataList.OrderByDescending((DB_ITEM_DATA data) => data.UpdataTime).ToList<DB_ITEM_DATA>();
			}
			else
			{
				list = dbItemDataList.OrderBy((DB_ITEM_DATA data) => data.UpdataTime).ToList<DB_ITEM_DATA>();
			}
			return list;
		// The static record is fetched for every item. Each filter depends on GetData returning a
		// record for every ItemID in the list.
		case 2:
			list = dbItemDataList.FindAll((DB_ITEM_DATA data) => _GAMEDATA_<uint, _ITEMDATA_>.GetData(data.ItemID).cType == 2);
			break;
		case 3:
			list = dbItemDataList.FindAll((DB_ITEM_DATA data) => _GAMEDATA_<uint, _ITEMDATA_>.GetData(data.ItemID).cType == 24);
			break;
		// Two passes over the input are concatenated, first cType 1 and then cType 21. The final
		// sort reorders them anyway, and since each pass matches one distinct type, no item is
		// added twice.
		case 4:
			list = dbItemDataList.FindAll((DB_ITEM_DATA data) => _GAMEDATA_<uint, _ITEMDATA_>.GetData(data.ItemID).cType == 1);
			list.AddRange(from data in dbItemDataList
			where _GAMEDATA_<uint, _ITEMDATA_>.GetData(data.ItemID).cType == 21
			select data);
			break;
		case 5:
			list = dbItemDataList.FindAll((DB_ITEM_DATA data) => _GAMEDATA_<uint, _ITEMDATA_>.GetData(data.ItemID).cType == 26);
			break;
		case 6:
			list = dbItemDataList.FindAll((DB_ITEM_DATA data) => _GAMEDATA_<uint, _ITEMDATA_>.GetData(data.ItemID).cType == 3);
			break;
		case 7:
			list = dbItemDataList.FindAll((DB_ITEM_DATA data) => _GAMEDATA_<uint, _ITEMDATA_>.GetData(data.ItemID).cType == 19);
			break;
		case 8:
			list = dbItemDataList.FindAll((DB_ITEM_DATA data) => _GAMEDATA_<uint, _ITEMDATA_>.GetData(data.ItemID).cType == 21);
			list.AddRange(from data in dbItemDataList
			where _GAMEDATA_<uint, _ITEMDATA_>.GetData(data.ItemID).cType == 22
			select data);
			list.AddRange(from data in dbItemDataList
			where _GAMEDATA_<uint, _ITEMDATA_>.GetData(data.ItemID).cType == 23
			select data);
			break;
		// A wider set of cType values. Some of them (21, 22, 23) are also picked by indices 4 and
		// 8, so those items appear under more than one option.
		case 9:
			list = dbItemDataList.FindAll((DB_ITEM_DATA data) => _GAMEDATA_<uint, _ITEMDATA_>.GetData(data.ItemID).cType == 4 || _GAMEDATA_<uint, _ITEMDATA_>.GetData(data.ItemID).cType == 5 || _GAMEDATA_<uint, _ITEMDATA_>.GetData(data.ItemID).cType == 7 || _GAMEDATA_<uint, _ITEMDATA_>.GetData(data.ItemID).cType == 8 || _GAMEDATA_<uint, _ITEMDATA_>.GetData(data.ItemID).cType == 9 || _GAMEDATA_<uint, _ITEMDATA_>.GetData(data.ItemID).cType == 10 || _GAMEDATA_<uint, _ITEMDATA_>.GetData(data.ItemID).cType == 11 || _GAMEDATA_<uint, _ITEMDATA_>.GetData(data.ItemID).cType == 12 || _GAMEDATA_<uint, _ITEMDATA_>.GetData(data.ItemID).cType == 13 || _GAMEDATA_<uint, _ITEMDATA_>.GetData(data.ItemID).cType == 14 || _GAMEDATA_<uint, _ITEMDATA_>.GetData(data.ItemID).cType == 15 || _GAMEDATA_<uint, _ITEMDATA_>.GetData(data.ItemID).cType == 16 || _GAMEDATA_<uint, _ITEMDATA_>.GetData(data.ItemID).cType == 17 || _GAMEDATA_<uint, _ITEMDATA_>.GetData(data.ItemID).cType == 18 || _GAMEDATA_<uint, _ITEMDATA_>.GetData(data.ItemID).cType == 20 || _GAMEDATA_<uint, _ITEMDATA_>.GetData(data.ItemID).cType == 21 || _GAMEDATA_<uint, _ITEMDATA_>.GetData(data.ItemID).cType == 22 || _GAMEDATA_<uint, _ITEMDATA_>.GetData(data.ItemID).cType == 23 || _GAMEDATA_<uint, _ITEMDATA_>.GetData(data.ItemID).cType == 25 || _GAMEDATA_<uint, _ITEMDATA_>.GetData(data.ItemID).cType == 30);
			break;
		}
		// Orders by ItemID (ascending unless inverse), then by Num descending within one ID. For
		// example, (5, Num 2), (5, Num 9), (3, Num 1) become 3/1, 5/9, 5/2 normally.
		if (this.m_IsInverse)
		{
			return list.OrderByDescending((DB_ITEM_DATA data) => data.ItemID).ThenByDescending((DB_ITEM_DATA data) => data.Num).ToList<DB_ITEM_DATA>();
		}
		return list.OrderBy((DB_ITEM_DATA data) => data.ItemID).ThenByDescending((DB_ITEM_DATA data) => data.Num).ToList<DB_ITEM_DATA>();
	}

	/// <summary>
	/// Index 0 sorts by iLevel, and any other index sorts by lLoginTime. Both run ascending unless
	/// inverse. OrderBy is stable, so friends with equal keys keep their input order.
	/// </summary>
	public List<DB_FRIEND_DATA> GetFriendOrderList(List<DB_FRIEND_DATA> friends)
	{
		if (this.m_Index == 0)
		{
			if (this.m_IsInverse)
			{
				return (from r in friends
				orderby r.iLevel descending
				select r).ToList<DB_FRIEND_DATA>();
			}
			return (from r in friends
			orderby r.iLevel
			select r).ToList<DB_FRIEND_DATA>();
		}
		else
		{
			if (this.m_IsInverse)
			{
				return (from r in friends
				orderby r.lLoginTime descending
				select r).ToList<DB_FRIEND_DATA>();
			}
			return (from r in friends
			orderby r.lLoginTime
			select r).ToList<DB_FRIEND_DATA>();
		}
	}

	/// <summary>
	/// Same index and direction rules as GetFriendOrderList, applied to InviteLevel and
	/// InviteLoginTime.
	/// </summary>
	public List<M2C_DB_CHECKFRIEND_DATA> GetCheckFriendOrderList(List<M2C_DB_CHECKFRIEND_DATA> friends)
	{
		if (this.m_Index == 0)
		{
			if (this.m_IsInverse)
			{
				return (from r in friends
				orderby r.InviteLevel descending
				select r).ToList<M2C_DB_CHECKFRIEND_DATA>();
			}
			return (from r in friends
			orderby r.InviteLevel
			select r).ToList<M2C_DB_CHECKFRIEND_DATA>();
		}
		else
		{
			if (this.m_IsInverse)
			{
				return (from r in friends
				orderby r.InviteLoginTime descending
				select r).ToList<M2C_DB_CHECKFRIEND_DATA>();
			}
			return (from r in friends
			orderby r.InviteLoginTime
			select r).ToList<M2C_DB_CHECKFRIEND_DATA>();
		}
	}

	/// <summary>
	/// Formats a hero tile's value label for the given sort. Level, time and class sorts show "LV."
	/// plus the level, in red with a white outline at max level and white with a black outline
	/// otherwise. All and Rank hide the label. Attack shows nAttack.
	/// </summary>
	public static void SetHeroOrderValueLabel(UILabel uiLabel, DB_HERO_DATA dbHeroData, OrderObject.HeroOrderType heroOrderType)
	{
		// Activated first so that every case but the hiding ones leaves it visible. None and
		// HeroFragment have no case, so the label stays active with its old text and colours.
		uiLabel.SetActive(true);
		switch (heroOrderType)
		{
		case OrderObject.HeroOrderType.Level:
		case OrderObject.HeroOrderType.GetTime:
		case OrderObject.HeroOrderType.Saber:
		case OrderObject.HeroOrderType.Rider:
		case OrderObject.HeroOrderType.Caster:
		case OrderObject.HeroOrderType.Priest:
		case OrderObject.HeroOrderType.Pope:
		case OrderObject.HeroOrderType.Archer:
			uiLabel.text = "LV." + dbHeroData.level;
			// The max-level test is delegated to PlayerParams, so the same level can be red for
			// one hero and white for another.
			if (GData.PlayerParams.IsHeroMaxLevel(dbHeroData))
			{
				uiLabel.color = Color.red;
				uiLabel.effectColor = Color.white;
				return;
			}
			uiLabel.color = Color.white;
			uiLabel.effectColor = Color.black;
			return;
		case OrderObject.HeroOrderType.All:
		case OrderObject.HeroOrderType.Rank:
			uiLabel.SetActive(false);
			return;
		case OrderObject.HeroOrderType.Attack:
			uiLabel.color = Color.white;
			uiLabel.effectColor = Color.black;
			uiLabel.text = dbHeroData.nAttack.ToString();
			return;
		}
	}

	/// <summary>
	/// Mirrors the HeroOrderType overload for BattleHeroOrderType. Because the two enums number
	/// their values differently, the enum type has to match how the caller converted the sort
	/// index.
	/// </summary>
	public static void SetHeroOrderValueLabel(UILabel uiLabel, DB_HERO_DATA dbHeroData, OrderObject.BattleHeroOrderType heroOrderType)
	{
		uiLabel.SetActive(true);
		switch (heroOrderType)
		{
		case OrderObject.BattleHeroOrderType.Level:
		case OrderObject.BattleHeroOrderType.GetTime:
		case OrderObject.BattleHeroOrderType.Saber:
		case OrderObject.BattleHeroOrderType.Rider:
		case OrderObject.BattleHeroOrderType.Caster:
		case OrderObject.BattleHeroOrderType.Priest:
		case OrderObject.BattleHeroOrderType.Pope:
		case OrderObject.BattleHeroOrderType.Archer:
			uiLabel.text = "LV." + dbHeroData.level;
			if (GData.PlayerParams.IsHeroMaxLevel(dbHeroData))
			{
				uiLabel.color = Color.red;
				uiLabel.effectColor = Color.white;
				return;
			}
			uiLabel.color = Color.white;
			uiLabel.effectColor = Color.black;
			return;
		case OrderObject.BattleHeroOrderType.All:
		case OrderObject.BattleHeroOrderType.Rank:
			uiLabel.SetActive(false);
			return;
		case OrderObject.BattleHeroOrderType.Attack:
			uiLabel.color = Color.white;
			uiLabel.effectColor = Color.black;
			uiLabel.text = dbHeroData.nAttack.ToString();
			return;
		}
	}

	/// <summary>
	/// Formats an equipment tile's value label. Level-type, class and fragment sorts show "Lv."
	/// plus cLevel, turning red once cLevel reaches GetMaxEquipLevel(). All and Rank hide the
	/// label. Attack shows either nAttack or GetMagicBookCureAbility().
	/// </summary>
	public static void SetEquipOrderValueLabel(UILabel uiLabel, DB_EQUIP_DATA dbEquipData, OrderObject.EquipOrderType equipOrderType)
	{
		uiLabel.SetActive(true);
		// Items with cGrowUpFormula 5 show GetMagicBookCureAbility() in magenta under the Attack
		// sort. All others show nAttack in black, and both use a white outline.
		bool flag = dbEquipData.EquipData.cGrowUpFormula == 5;
		Color color = (!flag) ? Color.black : Color.magenta;
		switch (equipOrderType)
		{
		case OrderObject.EquipOrderType.Level:
		case OrderObject.EquipOrderType.GetTime:
		case OrderObject.EquipOrderType.HeroWarrior:
		case OrderObject.EquipOrderType.HeroKnight:
		case OrderObject.EquipOrderType.HeroMaster:
		case OrderObject.EquipOrderType.HeroSage:
		case OrderObject.EquipOrderType.HeroBishop:
		case OrderObject.EquipOrderType.HeroArcher:
			uiLabel.text = "Lv." + dbEquipData.cLevel;
			if (dbEquipData.cLevel >= dbEquipData.GetMaxEquipLevel())
			{
				uiLabel.color = Color.red;
				uiLabel.effectColor = Color.white;
				return;
			}
			uiLabel.color = Color.white;
			uiLabel.effectColor = Color.black;
			return;
		case OrderObject.EquipOrderType.All:
		case OrderObject.EquipOrderType.Rank:
			uiLabel.SetActive(false);
			return;
		case OrderObject.EquipOrderType.Attack:
			uiLabel.text = ((!flag) ? dbEquipData.nAttack.ToString() : dbEquipData.GetMagicBookCureAbility().ToString());
			uiLabel.color = color;
			uiLabel.effectColor = Color.white;
			return;
		// Uses the same level display as the Level branch; the only difference is the explicit
		// ToString call.
		case OrderObject.EquipOrderType.EquipFragment:
			uiLabel.text = "Lv." + dbEquipData.cLevel.ToString();
			if (dbEquipData.cLevel >= dbEquipData.GetMaxEquipLevel())
			{
				uiLabel.color = Color.red;
				uiLabel.effectColor = Color.white;
				return;
			}
			uiLabel.color = Color.white;
			uiLabel.effectColor = Color.black;
			return;
		}
	}
}
