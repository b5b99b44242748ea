using UnityEngine;
using TELRELIN;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;

/// <summary>
/// One selectable row in the supporter popup, showing the supporting player's hero, two equipment
/// slots, stats, cost and support count. SelectTowerSupporter reads DBTowerPlayerData back from it
/// when the row is clicked.
/// </summary>
public class TowerSupporterUnit : MonoBehaviour {
	public UISprite m_FriendIconSprite;
	public Transform m_HeroUnitTransform;
	public Transform m_EquipUnitTransform_1;
	public Transform m_EquipUnitTransform_2;
	public UILabel m_NameLabel;
	public UILabel m_LevelLabel;
	public UILabel m_ATKLabel;
	public UILabel m_HPLabel;
	public UILabel m_DEFLabel;
	public UILabel m_CostLabel;
	public UILabel m_SupportTimesLabel;

	private DB_TOWER_PLAYER_DATA m_dbTowerPlayerData = null;
	/// <summary>
	/// Holds the record given to SetData. SelectTowerSupporter.OnClick passes it to its callback.
	/// </summary>
	public DB_TOWER_PLAYER_DATA DBTowerPlayerData
	{
		get { return m_dbTowerPlayerData; }
		private set { m_dbTowerPlayerData = value; }
	}

	public static TowerSupporterUnit Create(Transform parentTransform)
	{
		TowerSupporterUnit instance = GData.dataLoadManager.LoadUI<TowerSupporterUnit>("THSGUIEx/TownMain/TowerSupporterUnit");
		instance.transform.SetParent(parentTransform);
		instance.transform.localPosition = Vector3.zero;
		return instance;
	}

	public void SetData(DB_TOWER_PLAYER_DATA dbTowerPlayerData)
	{
		m_dbTowerPlayerData = dbTowerPlayerData;
		// A null record destroys the row immediately instead of leaving an empty entry in the
		// grid.
		if (m_dbTowerPlayerData == null)
		{
			Object.DestroyImmediate(this.gameObject);
			return;
		}

		// The friend icon shows only when the player's pInviteId is a key in the local friends
		// map.
		m_FriendIconSprite.SetActive(GData.PlayerParams.m_Friends.ContainsKey(dbTowerPlayerData.dbSamplePlayerData.pInviteId));

		HeroUnit heroUnit = HeroUnit.Create(m_HeroUnitTransform);
		heroUnit.transform.localPosition = Vector3.zero;
		heroUnit.SetData(m_dbTowerPlayerData.dbSupportedHeroData, false, null);

		EquipUnit equipUnit1 = EquipUnit.Create(m_EquipUnitTransform_1);
		equipUnit1.transform.localPosition = Vector3.zero;
		// dbEquipDatas needs at least two entries, or these indexes throw after the hero icon is
		// already created.
		equipUnit1.SetData(m_dbTowerPlayerData.dbEquipDatas[0]);

		EquipUnit equipUnit2 = EquipUnit.Create(m_EquipUnitTransform_2);
		equipUnit2.transform.localPosition = Vector3.zero;
		equipUnit2.SetData(m_dbTowerPlayerData.dbEquipDatas[1]);

		m_NameLabel.text = m_dbTowerPlayerData.dbSamplePlayerData.pName;
		m_LevelLabel.text = "Lv." + m_dbTowerPlayerData.dbSamplePlayerData.cLevel;
		m_ATKLabel.text = m_dbTowerPlayerData.dbSupportedHeroData.nAttack.ToString();
		m_HPLabel.text = m_dbTowerPlayerData.dbSupportedHeroData.nHP.ToString();
		m_DEFLabel.text = m_dbTowerPlayerData.dbSupportedHeroData.nDefense.ToString();
		m_CostLabel.text = m_dbTowerPlayerData.nSupportCost.ToString();
		m_SupportTimesLabel.text = m_dbTowerPlayerData.nSupportTimes.ToString();
	}
}
