/*
 * Fills a world-ranking panel from one mineral-war record. SetData fills the name, rank, mineral,
 * contribution and plunder labels from localized format strings, picks a city sprite, and builds a
 * hero unit for the first party hero with a non-zero unique ID, replacing any unit from an earlier
 * call. Clicking the rank info button posts a mineral-war data request.
 */
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;

public class WorldRank : MonoBehaviour
{
	public GameObject m_RankInfoBtn;

	public Transform m_HeroTrans;

	public UISprite m_CityIcon;

	public UILabel m_PlayerName;

	public UILabel m_Rank;

	public UILabel m_Contribution;

	public UILabel m_Mineral;

	public UILabel m_Plunder;

	private HeroUnit m_HeroUnit;

	public void SetData(DB_MINERAL_WAR_DATA data)
	{
		if (data != null)
		{
			m_PlayerName.text = data.stPlayerName;
			m_Rank.text = string.Format(_STRINGDATA_.GetString(10549u), 1);
			m_Mineral.text = string.Format(_STRINGDATA_.GetString(10552u), data.nMineral);
			m_Contribution.text = string.Format(_STRINGDATA_.GetString(10550u), data.nContribution);
			m_Plunder.text = string.Format(_STRINGDATA_.GetString(10586u), data.nPlunder);
			SetCityPic(m_CityIcon, (DB_MINERAL_WAR_DATA.CityType)data.bCityType);
			// FirstOrDefault yields null when no hero has a non-zero ID, so the hero area and the
			// button handler are then left as they were.
			WineralWarHeroInfo wineralWarHeroInfo = data.mineralWarPartyHeroList.FirstOrDefault((WineralWarHeroInfo x) => x.mineralWarHero.lUniqueID != 0);
			if (wineralWarHeroInfo != null)
			{
				if (m_HeroUnit != null)
				{
					Object.Destroy(m_HeroUnit.gameObject);
				}
				m_HeroUnit = HeroUnit.Create(m_HeroTrans);
				m_HeroUnit.transform.localPosition = Vector3.zero;
				m_HeroUnit.SetData(wineralWarHeroInfo.mineralWarHero);
				m_HeroUnit.SetRankFrameEffect(1f);
				m_HeroUnit.ShowRank(wineralWarHeroInfo.mineralWarHero.rank);
				// The click handler is set only when a hero was found.
				UIEventListener.Get(m_RankInfoBtn).onClick = OnClickRankInfoBtn;
			}
		}
	}

	private void SetCityPic(UISprite icon, DB_MINERAL_WAR_DATA.CityType type)
	{
		// Any other city type leaves the sprite name unchanged.
		switch (type)
		{
		case DB_MINERAL_WAR_DATA.CityType.Wodu:
			icon.spriteName = "city_S";
			break;
		case DB_MINERAL_WAR_DATA.CityType.Hengcheng:
			icon.spriteName = "city_H";
			break;
		case DB_MINERAL_WAR_DATA.CityType.Huadu:
			icon.spriteName = "city_F";
			break;
		}
	}

	private void OnClickRankInfoBtn(GameObject obj)
	{
		C2M_GetMineralWarData c2M_GetMineralWarData = new C2M_GetMineralWarData();
		c2M_GetMineralWarData.bDataType = 4;
		MainScreenControll.g_Instance.PostPacket(c2M_GetMineralWarData, isShowLoading: true);
	}
}
