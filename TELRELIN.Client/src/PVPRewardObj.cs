/*
 * Draws one row of a PVP reward table: the rank place, a comment, and an icon for the rewarded
 * hero, equipment or item. PVPRankReward creates rows hidden through Create and fills them with
 * SetData. SetData stores the reward entry, builds the icon in SetInfo, and wires the click that
 * opens a detail popup. Rows are reused across tabs, so SetInfo and OnClickAwardObj each destroy
 * the object they built earlier.
 */
using TELRELIN.GameData;
using UnityEngine;

public class PVPRewardObj : MonoBehaviour
{
	public Transform m_AwardTrans;

	public UILabel m_AwardName;

	public UILabel m_Comment;

	private GameObject m_UnitObj;

	private _PVP_REWARD_ m_Xml;

	private AwardInformation m_AwardInformation;

	public static PVPRewardObj Create(Transform tParent)
	{
		PVPRewardObj pVPRewardObj = GData.dataLoadManager.LoadUI<PVPRewardObj>("THSGUIEx/PVPWnd/PVPRewardObj");
		GameMainObject.InitTransform(tParent, pVPRewardObj.transform);
		UnityEngineExtension.SetActive(pVPRewardObj, false);
		return pVPRewardObj;
	}

	/// <summary>
	/// index is the rank place shown in the name label; a null entry leaves the row unchanged.
	/// </summary>
	public void SetData(int index, _PVP_REWARD_ xml)
	{
		if (xml != null)
		{
			m_Xml = xml;
			m_AwardName.text = string.Format(_STRINGDATA_.GetString(10551u), index);
			m_Comment.text = m_Xml.pComment;
			SetInfo();
			UIEventListener.Get(base.gameObject).onClick = OnClickAwardObj;
		}
	}

	/// <summary>
	/// Replaces the icon under m_AwardTrans with one for the reward's type; when the referenced
	/// hero, equipment or item is missing from game data, no icon is built.
	/// </summary>
	public void SetInfo()
	{
		if (m_UnitObj != null)
		{
			Object.Destroy(m_UnitObj.gameObject);
		}
		switch (m_Xml.eGetType)
		{
		case _PVP_REWARD_.GetRewardType.Hero:
		{
			_HERODATA_ data = _GAMEDATA_<uint, _HERODATA_>.GetData(m_Xml.unArticleID);
			if (data == null)
			{
				break;
			}
			// For hero rewards, nGetAmount is used as the hero rank, clamped to
			// cInitRank..cMaxRank, and 0 means the initial rank. Example: with ranks 3 to 6,
			// amount 0 gives 3 and amount 9 gives 6.
			byte b = (byte)m_Xml.nGetAmount;
			if (b == 0 || b < data.cInitRank)
			{
				b = data.cInitRank;
			}
			if (b > data.cMaxRank)
			{
				b = data.cMaxRank;
			}
			HeroUnit heroUnit = HeroUnit.Create(m_AwardTrans);
			m_UnitObj = heroUnit.gameObject;
			heroUnit.SetData(data, true);
			heroUnit.m_RankpPic.spriteName = GData.PlayerParams.GetHeroRankSprite(b);
			heroUnit.GetComponent<BoxCollider>().enabled = false;
			heroUnit.ShowRank(b);
			break;
		}
		case _PVP_REWARD_.GetRewardType.Equip:
		{
			_EQUIPDATA_ data3 = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(m_Xml.unArticleID);
			if (data3 == null)
			{
				break;
			}
			EquipUnit equipUnit = EquipUnit.Create(m_AwardTrans);
			equipUnit.GetComponent<BoxCollider>().enabled = false;
			m_UnitObj = equipUnit.gameObject;
			equipUnit.SetData(data3);
			UnityEngineExtension.SetActive(equipUnit.m_MarkLabel, true);
			// Equipment shows the amount as text on its mark label.
			equipUnit.m_MarkLabel.text = m_Xml.nGetAmount.ToString();
			break;
		}
		case _PVP_REWARD_.GetRewardType.Item:
		{
			_ITEMDATA_ data2 = _GAMEDATA_<uint, _ITEMDATA_>.GetData(m_Xml.unArticleID);
			if (data2 == null)
			{
				break;
			}
			ItemUnit itemUnit = ItemUnit.Create(m_AwardTrans);
			itemUnit.GetComponent<BoxCollider>().enabled = false;
			m_UnitObj = itemUnit.gameObject;
			itemUnit.SetData(data2);
			int num = m_Xml.nGetAmount;
			// For currency items, the amount is multiplied by uParam1[0]; amount 5 with a factor
			// of 100 shows 500.
			if (data2.IsCurrencyType())
			{
				num *= (int)data2.uParam1[0];
			}
			itemUnit.SetNumber(num);
			itemUnit.SetRankFrameEffect(0.8f);
			break;
		}
		}
	}

	/// <summary>
	/// Opens the detail popup under PVPWnd's instance at z -1900, first destroying any popup this
	/// row opened earlier; reward types other than hero, equipment or item are passed as None.
	/// </summary>
	private void OnClickAwardObj(GameObject obj)
	{
		if (m_AwardInformation != null)
		{
			Object.Destroy(m_AwardInformation.gameObject);
		}
		m_AwardInformation = AwardInformation.Create(PVPWnd.g_Instance.transform);
		m_AwardInformation.transform.localPosition = new Vector3(0f, 0f, -1900f);
		AwardInformation.GetRewardType rewardType = AwardInformation.GetRewardType.None;
		if (m_Xml.eGetType == _PVP_REWARD_.GetRewardType.Hero)
		{
			rewardType = AwardInformation.GetRewardType.Hero;
		}
		if (m_Xml.eGetType == _PVP_REWARD_.GetRewardType.Equip)
		{
			rewardType = AwardInformation.GetRewardType.Equip;
		}
		if (m_Xml.eGetType == _PVP_REWARD_.GetRewardType.Item)
		{
			rewardType = AwardInformation.GetRewardType.Item;
		}
		m_AwardInformation.SetData(rewardType, m_Xml.unArticleID, m_Xml.nGetAmount);
	}
}
