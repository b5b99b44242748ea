/*
 * Fills one tower boss reward row. SetData places an icon under m_UnitTransform based on the award
 * type, then writes a title from the order type and its limits, then the comment text. The icon
 * data is looked up in the static tables by unArticleXID.
 */
using UnityEngine;
using TELRELIN;
using TELRELIN.GameData;

public class TowerAwardUnit : MonoBehaviour {

	public Transform m_UnitTransform;
	public UILabel m_TitleLabel;
	public UILabel m_CommentLabel;

	public static TowerAwardUnit Create(Transform parentTransform)
	{
		TowerAwardUnit instance = GData.dataLoadManager.LoadUI<TowerAwardUnit>("THSGUIEx/TownMain/TowerAwardUnit");
		instance.transform.SetParent(parentTransform);
		instance.transform.localPosition = Vector3.zero;
		return instance;
	}

	public void SetData(_TOWER_BOSS_AWARD_DATA towerBossAwardData)
    {
        // If no table entry is found, or the type is not one of these three, no icon is created.
        // nGetValue is shown as a rank, cast to byte, for heroes and equipment, and as a count for
        // items.
        switch (towerBossAwardData.eAwardType)
        {
            case _TOWER_BOSS_AWARD_DATA.AwardType.Hero:
                _HERODATA_ heroData = _GAMEDATA_<uint, _HERODATA_>.GetData(towerBossAwardData.unArticleXID);
                if (heroData != null)
                {
                    HeroUnit heroUnit = HeroUnit.Create(m_UnitTransform);
                    heroUnit.transform.localPosition = Vector3.zero;
                    heroUnit.SetData(heroData);
                    heroUnit.ShowRank((byte)towerBossAwardData.nGetValue);
                }
                break;
            case _TOWER_BOSS_AWARD_DATA.AwardType.Equip:
                _EQUIPDATA_ equipData = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(towerBossAwardData.unArticleXID);
                if (equipData != null)
                {
                    EquipUnit equipUnit = EquipUnit.Create(m_UnitTransform);
                    equipUnit.transform.localPosition = Vector3.zero;
                    equipUnit.SetData(equipData);
                    equipUnit.ShowRank((byte)towerBossAwardData.nGetValue);
                }
                break;
            case _TOWER_BOSS_AWARD_DATA.AwardType.Item:
                _ITEMDATA_ itemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData(towerBossAwardData.unArticleXID);
                if (itemData != null)
                {
                    ItemUnit itemUnit = ItemUnit.Create(m_UnitTransform);
                    itemUnit.transform.localPosition = Vector3.zero;
                    itemUnit.SetData(itemData);
                    itemUnit.SetNumber(towerBossAwardData.nGetValue);
                }
                break;
        }
        // Each order type has a one-value string for a single place and a two-value string for a
        // range. Example: Ranking with both limits 1 formats string 4317 with 1. Ranking with 4
        // and 10 formats string 4318 with 4 and 10. For other order types the title keeps its
        // prefab text.
        switch (towerBossAwardData.eOrderType)
        {
            case _TOWER_BOSS_AWARD_DATA.OrderType.Ranking:
                if (towerBossAwardData.nUpperLimit == towerBossAwardData.nLowerLimit)
                {
                    m_TitleLabel.text = string.Format(_STRINGDATA_.GetString(4317u), towerBossAwardData.nUpperLimit);
                }
                else
                {
                    m_TitleLabel.text = string.Format(_STRINGDATA_.GetString(4318u), towerBossAwardData.nUpperLimit, towerBossAwardData.nLowerLimit);
                }
                break;
            case _TOWER_BOSS_AWARD_DATA.OrderType.Percentage:
                if (towerBossAwardData.nUpperLimit == towerBossAwardData.nLowerLimit)
                {
                    m_TitleLabel.text = string.Format(_STRINGDATA_.GetString(4319u), towerBossAwardData.nUpperLimit);
                }
                else
                {
                    m_TitleLabel.text = string.Format(_STRINGDATA_.GetString(4320u), towerBossAwardData.nUpperLimit, towerBossAwardData.nLowerLimit);
                }
                break;
        }
        // Set in every case, whatever the two switches chose.
        m_CommentLabel.text = towerBossAwardData.stComment;
	}
}
