/*
 * Drives one reward slot that first shows a closed box and, once opened, shows a hero, an item or
 * an equipment icon. SetBoxData stores up to three records and resets the slot to its closed look.
 * ShowData later reads them in the order hero, item, equipment and fills the sprites and labels
 * from the first non-null one. It destroys the slot's GameObject when that record has no usable
 * data. A click on the GameObject is passed to m_BattleBtnDelegate with the slot itself.
 */
using UnityEngine;
using System;
using TELRELIN;
using TELRELIN.GameData;

public class Box : MonoBehaviour {
	public UnityEngine.GameObject m_Box;
	public UnityEngine.GameObject m_Gift;
	public UISprite m_Icon;
	public UnityEngine.GameObject m_ItemObj;
	public UnityEngine.GameObject m_HeroObj;
	public UISprite m_ItemFrame;
	public UISprite m_ItemPic;
	public UISprite m_ItemEleBG;
	public UISprite m_HeroPic;
	public UISprite m_HeroProfessionPic;
	public UISprite m_FragmentMark;
	public UILabel m_Num;
	public UILabel m_First;
	public UILabel m_Star;

	public delegate void BattleBtnDelegate(Box box);
	/// <summary>
	/// Invoked by OnClickBtn with this slot; while it is null, clicks do nothing.
	/// </summary>
	public BattleBtnDelegate m_BattleBtnDelegate = null;
	public TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA m_HeroData = null;
	public TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA m_ItemData = null;
	public TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA m_EquipData = null;
	public string m_IconAtlasPath = null;
	public string m_IconDataName = string.Empty;
	/// <summary>
	/// Set by SetBoxData and read by ShowData to show or hide m_Star.
	/// </summary>
	private bool m_IsGetStar = false;

	void Start () {
		// Hides the element background and fragment mark, so they appear only when ShowData fills
		// an item.
		UIEventListener.Get(gameObject).onClick = OnClickBtn;
		UnityEngineExtension.SetActive(m_ItemEleBG, false);
		UnityEngineExtension.SetActive(m_FragmentMark, false);
	}

	/// <summary>
	/// 设置箱子数据
	/// </summary>
	public void SetBoxData(TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA aHeroData = null,
		TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA aItemData = null,
		TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA aEquipData = null, bool isGetStar = false)
	{
		// Shows the closed box and hides the gift. Only the references are stored here, and
		// nothing is drawn until ShowData runs.
		m_Box.SetActive(true);
		m_Gift.SetActive(false);
		m_HeroData = aHeroData;
		m_ItemData = aItemData;
		m_EquipData = aEquipData;
		m_IsGetStar = isGetStar;
	}

	/// <summary>
	/// 物品被打开后老是示物品数据
	/// </summary>
	public void ShowData()
	{
		m_Box.SetActive(false);
		m_Gift.SetActive(true);
		// The count label starts hidden and is turned on again only in the item branch.
		UnityEngineExtension.SetActive(m_Num, false);
		UnityEngineExtension.SetActive(m_Star, m_IsGetStar);
		if(m_HeroData != null)
		{
			m_ItemObj.SetActive (false);
			m_HeroObj.SetActive (true);
			TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA aHeroData = m_HeroData;
			_HERODATA_ hd = aHeroData.HeroData;
			// A hero record without its HeroData entry cannot be drawn, so the slot is removed.
			// Unity destroys it at the end of the frame, so the early return is what stops the
			// drawing code.
			if(hd == null) {
				UnityEngine.Object.Destroy(gameObject);
				return;
			}
			m_ItemFrame.atlas = GData.dataLoadManager.LoadAtlas ("Atlas/HeroBaseUI2/HeroBaseUI");
			m_ItemFrame.spriteName = GData.PlayerParams.GetHeroRankSprite (m_HeroData.rank);

			m_HeroPic.atlas = GData.dataLoadManager.LoadHeroAtlas("Data/ICON/merc1/merc1", this.gameObject);
			m_HeroPic.spriteName = hd.pSprite.ToString ();
			m_HeroProfessionPic.spriteName = hd.eProfessionType.ToString();

			m_IconAtlasPath = null;
			m_IconDataName = hd.pName;
		}
		else if(m_ItemData != null)
		{
			m_ItemObj.SetActive (true);
			m_HeroObj.SetActive (false);
			TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA aItemData = m_ItemData;
			_ITEMDATA_ id = aItemData.ItemData;
			// An item id of 0 is handled like missing data.
			if(id == null || id.id == 0) {
				UnityEngine.Object.Destroy(gameObject);
				return;
			}
			m_ItemFrame.atlas = GData.dataLoadManager.LoadAtlas ("Atlas/ItemBaseUI/ItemBaseUI");
			m_ItemFrame.spriteName = GData.PlayerParams.GetEquipRankSprite (id.cRank);
			m_ItemPic.atlas = GData.dataLoadManager.LoadAtlas (id.pAtlas);
			m_ItemPic.spriteName = id.pSprite;
			UnityEngineExtension.SetActive(m_ItemEleBG, true);
			// The element background takes its sprite from the first uParam2 entry. With an empty
			// uParam2 it is still shown, keeping whatever sprite it already had.
			if(id.uParam2.Length > 0) {
				m_ItemEleBG.spriteName = GData.PlayerParams.GetEelmentSmallBGName((byte)id.uParam2[0]);
			}

			m_IconAtlasPath = id.pAtlas;
			m_IconDataName = id.pName;

			if(id.cType == (int)_ITEMDATA_.ITEMTYPE.ITEM_FRAGMENT
				|| id.cType == (int)_ITEMDATA_.ITEMTYPE.HERO_FRAGMENT
				|| id.cType == (int)_ITEMDATA_.ITEMTYPE.EQUIP_FRAGMENT)
			{
				UnityEngineExtension.SetActive(m_FragmentMark, true);
			}
			else
			{
				UnityEngineExtension.SetActive(m_FragmentMark, false);
			}
			
			// A count of 0 or less shows as 1. For currency items the count is multiplied by
			// uParam1[0], so Num 3 with uParam1[0] = 100 shows 300.
			int num = m_ItemData.Num > 0 ? m_ItemData.Num : 1;
			UnityEngineExtension.SetActive(m_Num, true);
			if (m_ItemData.ItemData.IsCurrencyType())
			{
				num *= (int)m_ItemData.ItemData.uParam1[0];
			}

			m_Num.text = num.ToString ();
		}
		else if(m_EquipData != null)
		{
			m_ItemObj.SetActive (true);
			m_HeroObj.SetActive (false);
			TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA aEquipData = m_EquipData;
			_EQUIPDATA_ ed = aEquipData.EquipData;
			if(ed == null) {
				UnityEngine.Object.Destroy(gameObject);
				return;
			}
			m_ItemFrame.atlas = GData.dataLoadManager.LoadAtlas ("Atlas/ItemBaseUI/ItemBaseUI");
			// The frame and picture both come from the record's own cRank rather than from the
			// table data.
			m_ItemFrame.spriteName = m_EquipData.GetRankSmallFrameName ();
			m_ItemPic.atlas = GData.dataLoadManager.LoadAtlas (ed.pAtlas);
			m_ItemPic.spriteName = ed.GetEquipSpriteName (m_EquipData.cRank);

			m_IconAtlasPath = ed.pAtlas;
			m_IconDataName = ed.pName;
		}
		else
		{
			// Reached when no record is stored; the slot is removed.
			Debug.LogWarning("Object Date is Null");
			Destroy(gameObject);
			return;
		}
	}

	/// <summary>
	/// 显示获得第一次层数
	/// </summary>
	public void ShowFirst()
	{
		UnityEngineExtension.SetActive(m_First, true);
	}

	void OnClickBtn(GameObject obj)
	{
		if(m_BattleBtnDelegate != null) {
			m_BattleBtnDelegate(this);
		}
	}
}
