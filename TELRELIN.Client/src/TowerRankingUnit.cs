/*
 * Fills one row of the tower ranking. It shows a rank icon or number, the player's portrait hero
 * and name, and a two-line label with the name and value of stat bType.
 */
using UnityEngine;
using TELRELIN;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;

public class TowerRankingUnit : MonoBehaviour {
	public UILabel m_RankingLabel;
	public UISprite m_RankingIcon;
	public Transform m_HeroUnitTransform;
	public UILabel m_NameLabel;
	public UILabel m_ValueLabel;

	public static TowerRankingUnit Create(Transform parentTransform)
	{
		TowerRankingUnit instance = GData.dataLoadManager.LoadUI<TowerRankingUnit>("THSGUIEx/TownMain/TowerRankingUnit");
		instance.transform.SetParent(parentTransform);
		instance.transform.localPosition = Vector3.zero;

		return instance;
	}

	public void SetData(int nRanking, DB_TOWER_PLAYER_DATA dbTowerPlayerData, byte bType)
	{
		// Ranks 1 to 3 use the icon sprite. Any other rank, including 0 or negative values, shows
		// the number as text and hides the icon.
		switch (nRanking)
		{
			case 1:
				m_RankingIcon.spriteName = "0042";
				break;
			case 2:
				m_RankingIcon.spriteName = "0043";
				break;
			case 3:
				m_RankingIcon.spriteName = "0044";
				break;
			default:
				m_RankingLabel.text = nRanking.ToString();
				m_RankingIcon.SetActive(false);
				break;
		}

		// The portrait comes from the hero table keyed by unChatPictureXID. If the key is missing,
		// no portrait is shown.
		_HERODATA_ heroData = _GAMEDATA_<uint, _HERODATA_>.GetData(
			dbTowerPlayerData.dbSamplePlayerData.unChatPictureXID);
		if (heroData != null)
		{
			HeroUnit heroUnit = HeroUnit.Create(m_HeroUnitTransform);
			heroUnit.transform.localPosition = Vector3.zero;
			heroUnit.SetData(heroData);
		}

		m_NameLabel.text = dbTowerPlayerData.dbSamplePlayerData.pName;
		m_ValueLabel.text = dbTowerPlayerData.GetTypeName(bType) + "\n" + dbTowerPlayerData.GetTypeValue(bType);
	}
}
