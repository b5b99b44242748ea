/*
 * Fills one preview slot with a single child unit. The unit is built from the first non-null of
 * hero, monster, item or equip data, in that order. For the chosen kind, the slot keeps the data,
 * an atlas path, a picture name and the child's effect object, plus a rank for every kind except
 * monster, so other code can read them. ResetData destroys the child units and clears the data for
 * reuse. The effect's particle systems are scaled to the slot's own x scale after each setup.
 */
using TELRELIN.GameData;
using System;
using UnityEngine;

public class MapShowObj : MonoBehaviour
{
	public delegate void Click(MapShowObj NowSelect);

	public GameObject m_SelectFrame;

	public UILabel m_FirstLabel;

	public UISprite m_SpriteOK;

	/// <summary>
	/// Forwarded to by OnClick with this slot as the argument. It is cleared by ResetData.
	/// </summary>
	private MapShowObj.Click m_ClickFunc;

	[HideInInspector]
	public _ITEMDATA_ m_ItemXml;

	[HideInInspector]
	public _HERODATA_ m_HeroXml;

	[HideInInspector]
	public _EQUIPDATA_ m_EquipXml;

	[HideInInspector]
	public _MONSTERDATA_ m_MonsterXml;

	[HideInInspector]
	public GameObject m_EffectObj;

	private HeroUnit m_HeroUint;

	private HeroUnit m_MonsterUint;

	private ItemUnit m_ItemUnit;

	[HideInInspector]
	public EquipUnit m_EquipUnit;

	[HideInInspector]
	public string m_AtlasPath = string.Empty;

	[HideInInspector]
	public string m_PicName = string.Empty;

	[HideInInspector]
	public byte m_Rank;

	/// <summary>
	/// Loads the slot prefab, attaches it under tParent through InitTransform and makes it visible.
	/// </summary>
	public static MapShowObj Create(Transform tParent)
	{
		MapShowObj mapShowObj = GData.dataLoadManager.LoadUI<MapShowObj>("THSGUIEx/MapWnd/MapShowObj", true);
		GameMainObject.InitTransform(tParent, mapShowObj.transform, null);
		mapShowObj.SetActive(true);
		return mapShowObj;
	}

	/// <summary>
	/// Only the first non-null argument is used. getNum matters only for items.
	/// </summary>
	public void SetMapShowObj(_HERODATA_ heroData = null, _MONSTERDATA_ monsterData = null, _ITEMDATA_ itemData = null, _EQUIPDATA_ equipData = null, int getNum = 0)
	{
		// Removes the previous effect object before the new child supplies its own.
		if (this.m_EffectObj != null)
		{
			UnityEngine.Object.Destroy(this.m_EffectObj);
		}
		if (heroData != null)
		{
			this.m_HeroXml = heroData;
			this.m_HeroUint = HeroUnit.Create(base.gameObject.transform);
			this.m_HeroUint.transform.localPosition = new Vector3(0f, 0f, -10f);
			this.m_HeroUint.SetData(heroData, true);
			this.m_Rank = this.m_HeroXml.cInitRank;
			// The hero child's collider is turned off so clicks reach this slot rather than the
			// child. Monster and equip children do the same, but item children keep theirs for the
			// detail popup.
			this.m_HeroUint.GetComponent<BoxCollider>().enabled = false;
			this.m_HeroUint.m_Background.width = 132;
			this.m_HeroUint.m_Background.height = 132;
			this.m_HeroUint.SetActive(true);
			this.m_AtlasPath = "Data/ICON/merc1/merc1";
			this.m_PicName = heroData.pName;
			this.m_EffectObj = this.m_HeroUint.m_EffectObj;
		}
		else if (monsterData != null)
		{
			this.m_MonsterXml = monsterData;
			// Monsters reuse the hero unit and set the portrait and rank sprite directly. The rank
			// sprite is for rank 0, and m_Rank is left unchanged.
			this.m_MonsterUint = HeroUnit.Create(base.gameObject.transform);
			this.m_MonsterUint.transform.localPosition = new Vector3(0f, 0f, -10f);
			this.m_MonsterUint.m_HeroPic.atlas = GData.dataLoadManager.LoadAtlas(monsterData.pAtlas, false);
			this.m_MonsterUint.m_HeroPic.spriteName = monsterData.pSprite;
			this.m_MonsterUint.m_RankpPic.atlas = GData.dataLoadManager.LoadAtlas("Atlas/HeroBaseUI/HeroBaseUI", false);
			this.m_MonsterUint.m_RankpPic.spriteName = GData.PlayerParams.GetHeroRankSprite(0);
			this.m_MonsterUint.GetComponent<BoxCollider>().enabled = false;
			this.m_MonsterUint.m_Background.width = 132;
			this.m_MonsterUint.m_Background.height = 132;
			this.m_MonsterUint.SetActive(true);
			this.m_AtlasPath = "Data/ICON/merc1/merc1";
			this.m_PicName = monsterData.pName;
			this.m_EffectObj = this.m_MonsterUint.m_EffectObj;
		}
		else if (itemData != null)
		{
			this.m_ItemXml = itemData;
			this.m_ItemUnit = ItemUnit.Create(base.gameObject.transform);
			this.m_Rank = this.m_ItemXml.cRank;
			this.m_ItemUnit.transform.localPosition = new Vector3(0f, 0f, -10f);
			this.m_ItemUnit.transform.localScale = Vector3.one;
			this.m_ItemUnit.SetData(this.m_ItemXml);
			this.m_ItemUnit.SetOnClickShowDetail();
			this.m_ItemUnit.m_ElementBg.width = 132;
			this.m_ItemUnit.m_ElementBg.height = 132;
			this.m_ItemUnit.SetActive(true);
			// Quantity defaults to 1 when getNum is zero or negative. For currency items it is
			// multiplied by uParam1[0]: getNum 3 with uParam1[0] 100 shows 300.
			int num = (getNum <= 0) ? 1 : getNum;
			if (this.m_ItemXml.IsCurrencyType())
			{
				num *= (int)this.m_ItemXml.uParam1[0];
			}
			this.m_ItemUnit.SetNumber(num);
			this.m_AtlasPath = itemData.pAtlas;
			this.m_PicName = itemData.pName;
			this.m_EffectObj = this.m_ItemUnit.m_EffectObj;
		}
		else if (equipData != null)
		{
			this.m_EquipXml = equipData;
			this.m_EquipUnit = EquipUnit.Create(base.gameObject.transform);
			this.m_EquipUnit.transform.localPosition = new Vector3(0f, 0f, -10f);
			this.m_EquipUnit.SetData(equipData);
			this.m_Rank = this.m_EquipXml.cInitRank;
			this.m_EquipUnit.GetComponent<BoxCollider>().enabled = false;
			this.m_EquipUnit.m_Background.width = 132;
			this.m_EquipUnit.m_Background.height = 132;
			this.m_EquipUnit.SetActive(true);
			this.m_AtlasPath = equipData.pAtlas;
			this.m_PicName = equipData.pName;
			this.m_EffectObj = this.m_EquipUnit.m_EffectObj;
		}
		// Particles follow this slot's x scale so the effect matches a resized slot.
		this.SetRankFrameEffect(base.gameObject.transform.localScale.x);
	}

	/// <summary>
	/// Calls the stored callback, if one is set, when the slot is clicked.
	/// </summary>
	private void OnClick()
	{
		if (this.m_ClickFunc != null)
		{
			this.m_ClickFunc(this);
		}
	}

	/// <summary>
	/// Destroys every child unit and effect created by SetMapShowObj and hides the selection frame,
	/// leaving the slot empty for the next setup.
	/// </summary>
	public void ResetData()
	{
		this.m_ClickFunc = null;
		this.m_SelectFrame.SetActive(false);
		this.m_AtlasPath = string.Empty;
		this.m_PicName = string.Empty;
		this.m_ItemXml = null;
		this.m_HeroXml = null;
		this.m_EquipXml = null;
		this.m_MonsterXml = null;
		if (this.m_HeroUint != null)
		{
			UnityEngine.Object.Destroy(this.m_HeroUint.gameObject);
		}
		if (this.m_MonsterUint != null)
		{
			UnityEngine.Object.Destroy(this.m_MonsterUint.gameObject);
		}
		if (this.m_ItemUnit != null)
		{
			UnityEngine.Object.Destroy(this.m_ItemUnit.gameObject);
		}
		if (this.m_EquipUnit != null)
		{
			UnityEngine.Object.Destroy(this.m_EquipUnit.gameObject);
		}
		if (this.m_EffectObj != null)
		{
			UnityEngine.Object.Destroy(this.m_EffectObj.gameObject);
		}
	}

	public void SelectItem(bool bSelect)
	{
		this.m_SelectFrame.SetActive(bSelect);
	}

	/// <summary>
	/// Sets a uniform scale on each particle system under the effect object. Without an effect, it
	/// does nothing.
	/// </summary>
	public void SetRankFrameEffect(float objScale)
	{
		if (this.m_EffectObj == null)
		{
			return;
		}
		ParticleSystem[] componentsInChildren = this.m_EffectObj.GetComponentsInChildren<ParticleSystem>();
		ParticleSystem[] array = componentsInChildren;
		for (int i = 0; i < array.Length; i++)
		{
			ParticleSystem particleSystem = array[i];
			particleSystem.transform.localScale = new Vector3(objScale, objScale, objScale);
		}
	}

	/// <summary>
	/// Resizes this slot's own box collider, with depth fixed at 1. Nothing happens if the slot has
	/// none.
	/// </summary>
	public void SetColliderSize(float x, float y)
	{
		BoxCollider component = base.gameObject.GetComponent<BoxCollider>();
		if (component != null)
		{
			component.size = new Vector3(x, y, 1f);
		}
	}
}
