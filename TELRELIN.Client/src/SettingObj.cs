/*
 * One menu entry for a MenuWnd.SettingType. MenuWnd creates it with Create and calls SetData,
 * which stores the type and callback, sets the label and sets the exclamation marker. Labels come
 * from the string table, except for FBShare and Developer, which use fixed text. A tap passes the
 * stored type back to the callback, and MenuWnd calls SetExclamationMark again later to refresh
 * the marker.
 */
using System;
using UnityEngine;
using TELRELIN;

public class SettingObj : MonoBehaviour {
	public UILabel m_SettingNameLabel;
	public UISprite m_ExclamationMark;

	public Action<MenuWnd.SettingType> m_ClickAction;
	private MenuWnd.SettingType m_eSettingType;


	public static SettingObj Create(Transform tParent)
	{
	   SettingObj sObj = GData.dataLoadManager.LoadUI<SettingObj>("THSGUIEx/MenuWnd/SettingObj");
		sObj.transform.parent = tParent;
		sObj.transform.localPosition = Vector3.zero;
		return sObj;
	}

	void Start () 
	{
		UIEventListener.Get(this.gameObject).onClick = Click;
	}

	void Click(GameObject obj)
	{
		// A tap does nothing until SetData has supplied a callback.
		if(m_ClickAction != null)
			m_ClickAction(m_eSettingType);
	}

	public void SetData(MenuWnd.SettingType eSettingType,Action<MenuWnd.SettingType> aClick)
	{
		m_eSettingType = eSettingType;
		m_ClickAction = aClick;

		// Any type without a case keeps the prefab's label.
		switch(m_eSettingType)
		{
			case MenuWnd.SettingType.Government:
				m_SettingNameLabel.text = TELRELIN.GameData._STRINGDATA_.GetString(554);
				break;
			case MenuWnd.SettingType.ItemBag:
				m_SettingNameLabel.text = TELRELIN.GameData._STRINGDATA_.GetString(563);
				break;
			case MenuWnd.SettingType.Friend:
				m_SettingNameLabel.text = TELRELIN.GameData._STRINGDATA_.GetString(560);
				break;
			case MenuWnd.SettingType.LoginBoard:
				m_SettingNameLabel.text = TELRELIN.GameData._STRINGDATA_.GetString(4704);
				break;
			case MenuWnd.SettingType.ContuneLoginBoard:
				m_SettingNameLabel.text = TELRELIN.GameData._STRINGDATA_.GetString(4705);
				break;
			case MenuWnd.SettingType.Help:
				m_SettingNameLabel.text = TELRELIN.GameData._STRINGDATA_.GetString(4703);
				break;
			case MenuWnd.SettingType.ContuneCode:
				m_SettingNameLabel.text = TELRELIN.GameData._STRINGDATA_.GetString(4707);
				break;
			case MenuWnd.SettingType.GetVitem:
				m_SettingNameLabel.text = TELRELIN.GameData._STRINGDATA_.GetString(4708);
				break;
			case MenuWnd.SettingType.Set:
				m_SettingNameLabel.text = TELRELIN.GameData._STRINGDATA_.GetString(564);
				break;
            case MenuWnd.SettingType.FBShare:
                m_SettingNameLabel.text = "Facebook Share";
                break;
			case MenuWnd.SettingType.Developer:
				m_SettingNameLabel.text = "開發者工具";
				break;
		}
		SetExclamationMark();
	}

	public void SetExclamationMark()
	{
		// Hidden first, so every type except ItemBag and Government ends with no marker; those two
		// show it when the player has new item or new government data.
		UnityEngineExtension.SetActive(m_ExclamationMark,false);
		if(m_eSettingType == MenuWnd.SettingType.ItemBag)
		{
			UnityEngineExtension.SetActive(m_ExclamationMark,GData.PlayerParams.IsHaveNewItemData());
		}
		else if(m_eSettingType == MenuWnd.SettingType.Government)
		{
			UnityEngineExtension.SetActive(m_ExclamationMark,GData.PlayerParams.IsHaveNewActivityGovernmentData());
		}
	}
}
