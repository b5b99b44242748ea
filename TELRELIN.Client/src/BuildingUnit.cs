/*
 * Places one town building on the town UI. Create loads the prefab under a parent. SetData picks
 * the building's sprite and effect from its level, then sets the type's fixed layout, click box
 * and name label. A sprite index of 0 hides the building instead, and the Tower, Guild and Coc
 * buildings also show or hide according to global flags or the player's activities.
 */
using TELRELIN.GameData;
using UnityEngine;

public class BuildingUnit : MonoBehaviour
{
	public UISprite m_ImageSprite;

	public Transform m_EffectTransform;

	public UILabel m_NameLabel;

	[HideInInspector]
	public _TOWN_DATA_.ObjectType m_ObjectType;

	/// <summary>
	/// Does not position the building; SetData sets the local position for each type that has a
	/// case.
	/// </summary>
	public static BuildingUnit Create(Transform parentTransform)
	{
		BuildingUnit buildingUnit = GData.dataLoadManager.LoadUI<BuildingUnit>("THSGUIEx/TownMain/BuildingUnit", true);
		buildingUnit.transform.SetParent(parentTransform);
		return buildingUnit;
	}

	public void SetData(_TOWN_DATA_.ObjectType eObjectType, byte level)
	{
		m_ObjectType = eObjectType;
		byte spriteIndex = _TOWN_DATA_.GetSpriteIndex(level, m_ObjectType);
		// Index 0 hides the object and returns before any sprite, effect or layout is set.
		if (spriteIndex == 0)
		{
			base.gameObject.SetActive(false);
			return;
		}
		// The name is the lowercased type, an underscore and the index; for example, Hostel at
		// index 2 gives "hostel_2". The same text names both the effect folder and the effect file
		// below.
		string text = m_ObjectType.ToString().ToLower() + "_" + spriteIndex;
		m_ImageSprite.atlas = GData.dataLoadManager.LoadAtlas("Atlas/TownMainUI/TownMainUI", false);
		m_ImageSprite.spriteName = text;
		m_ImageSprite.MakePixelPerfect();
		GData.CreateEffectObject("Data/par/Sys_effect/Town/" + text + "/" + text, m_EffectTransform, 0f, null, null, null, "TownMain");
		// Each case below sets a hard-coded local position, the size and center of the prefab's
		// BoxCollider, the label position (z = -100) and the label text from the string table.
		// Types with no case keep the prefab's layout and label.
		BoxCollider component = GetComponent<BoxCollider>();
		switch (m_ObjectType)
		{
		case _TOWN_DATA_.ObjectType.Hostel:
			base.transform.localPosition = new Vector3(275f, 345f, 0f);
			component.center = new Vector3(-35f, 20f, 0f);
			component.size = new Vector3(260f, 320f, 0f);
			m_NameLabel.transform.localPosition = new Vector3(-35f, -120f, -100f);
			m_NameLabel.text = _STRINGDATA_.GetString(4031u);
			break;
		case _TOWN_DATA_.ObjectType.Library:
			base.transform.localPosition = new Vector3(50f, -120f, 0f);
			component.center = new Vector3(-20f, 40f, 0f);
			component.size = new Vector3(280f, 240f, 0f);
			m_NameLabel.transform.localPosition = new Vector3(0f, -50f, -100f);
			m_NameLabel.text = _STRINGDATA_.GetString(4032u);
			break;
		case _TOWN_DATA_.ObjectType.Pier:
			base.transform.localPosition = new Vector3(500f, 25f, 0f);
			component.center = new Vector3(0f, 0f, 0f);
			component.size = new Vector3(250f, 250f, 0f);
			m_NameLabel.transform.localPosition = new Vector3(0f, -60f, -100f);
			m_NameLabel.text = _STRINGDATA_.GetString(4002u);
			break;
		case _TOWN_DATA_.ObjectType.Portal:
			base.transform.localPosition = new Vector3(-420f, -315f, 0f);
			component.center = new Vector3(30f, 0f, 0f);
			component.size = new Vector3(220f, 180f, 0f);
			m_NameLabel.transform.localPosition = new Vector3(40f, -70f, -100f);
			m_NameLabel.text = _STRINGDATA_.GetString(4033u);
			break;
		case _TOWN_DATA_.ObjectType.Institute:
			base.transform.localPosition = new Vector3(-55f, 210f, 0f);
			component.center = new Vector3(-20f, 0f, 0f);
			component.size = new Vector3(260f, 230f, 0f);
			m_NameLabel.transform.localPosition = new Vector3(0f, -90f, -100f);
			m_NameLabel.text = _STRINGDATA_.GetString(4005u);
			break;
		case _TOWN_DATA_.ObjectType.Arena:
			base.transform.localPosition = new Vector3(-445f, 165f, 0f);
			component.center = new Vector3(-10f, -30f, 0f);
			component.size = new Vector3(220f, 240f, 0f);
			m_NameLabel.transform.localPosition = new Vector3(0f, -125f, -100f);
			m_NameLabel.text = _STRINGDATA_.GetString(4004u);
			break;
		case _TOWN_DATA_.ObjectType.Tower:
			// Visibility here follows the global tower flag, so a building that got a sprite and
			// an effect above can still end up hidden.
			base.gameObject.SetActive(GData.IsTower);
			base.transform.localPosition = new Vector3(-395f, 535f, 0f);
			component.center = new Vector3(0f, 0f, 0f);
			component.size = new Vector3(180f, 340f, 0f);
			m_NameLabel.transform.localPosition = new Vector3(0f, -120f, -100f);
			m_NameLabel.text = _STRINGDATA_.GetString(4037u);
			break;
		case _TOWN_DATA_.ObjectType.Guild:
			base.gameObject.SetActive(GData.IsAssciation);
			base.transform.localPosition = new Vector3(275f, -320f, 0f);
			component.center = new Vector3(-20f, -70f, 0f);
			component.size = new Vector3(280f, 240f, 0f);
			m_NameLabel.transform.localPosition = new Vector3(50f, 0f, -100f);
			m_NameLabel.text = _STRINGDATA_.GetString(4038u);
			break;
		case _TOWN_DATA_.ObjectType.Laboratory:
			base.transform.localPosition = new Vector3(-435f, -95f, 0f);
			component.center = new Vector3(-10f, 0f, 0f);
			component.size = new Vector3(240f, 180f, 0f);
			m_NameLabel.transform.localPosition = new Vector3(0f, -60f, -100f);
			m_NameLabel.text = _STRINGDATA_.GetString(4039u);
			break;
		case _TOWN_DATA_.ObjectType.Coc:
		{
			System.Collections.Generic.List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_ACTIVITY_DATA> mActivities = GData.PlayerParams.m_Activities;
			// Shown only while at least one player activity of type 25 is active at the current
			// server time.
			base.gameObject.SetActive(System.Linq.Enumerable.Any(mActivities, (TELRELIN.Network.Protocols.GameClient.GameServer.DB_ACTIVITY_DATA data) => data.type == 25 && data.IsActive(GData.ServerTime)));
			base.transform.localPosition = new Vector3(530f, 310f, 0f);
			component.center = new Vector3(-20f, -20f, 0f);
			component.size = new Vector3(200f, 180f, 0f);
			m_NameLabel.transform.localPosition = new Vector3(-20f, -80f, -100f);
			m_NameLabel.text = _STRINGDATA_.GetString(4040u);
			break;
		}
		}
	}
}
