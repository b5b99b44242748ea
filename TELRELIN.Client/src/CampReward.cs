/*
 * Shows the camp reward panel for one city. SetData takes an M2C_GetAllMineralData message and
 * fills the city icon, name, mineral and head-count labels. It then lists every AllMineral reward
 * from the reward table in a grid. Closing only deactivates the object, so the same instance and
 * its reward entries are reused the next time SetData runs.
 */
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CampReward : MonoBehaviour
{
    public GameObject m_Mask;
    public UISprite m_CityIcon;
    public UILabel m_CampName;
    public UILabel m_CampMineral;
    public UILabel m_CampPeople;
    public GameObject m_CloseBtn;

    public UIGrid m_RewardGrid;

    /// <summary>
    /// Reward entries created under m_RewardGrid, one per AllMineral table row; they are kept so
    /// they can be destroyed before a rebuild.
    /// </summary>
    private List<RewardObj> m_RewardObjs = new List<RewardObj>();

    public void SetData(M2C_GetAllMineralData data)
    {
        gameObject.SetActive(true);

        // The byte city code from the message is cast straight to the city enum.
        SetCityInfo(m_CityIcon, m_CampName, (DB_MINERAL_WAR_DATA.CityType)data.bCityType);

        m_CampMineral.text = string.Format(_STRINGDATA_.GetString(10581), data.nMineral);
        m_CampPeople.text = string.Format(_STRINGDATA_.GetString(10582), data.nPeople);

        SetReward();

        UIEventListener.Get(m_Mask).onClick = OnClickClose;
        UIEventListener.Get(m_CloseBtn).onClick = OnClickClose;
    }

    private void SetCityInfo(UISprite icon, UILabel lable, DB_MINERAL_WAR_DATA.CityType type)
    {
        switch (type)
        {
            case DB_MINERAL_WAR_DATA.CityType.Wodu:
                icon.spriteName = "city_S";
                lable.text = string.Format(_STRINGDATA_.GetString(10580), _STRINGDATA_.GetString(3841));
                break;
            case DB_MINERAL_WAR_DATA.CityType.Hengcheng:
                icon.spriteName = "city_H";
                lable.text = string.Format(_STRINGDATA_.GetString(10580), _STRINGDATA_.GetString(3842));
                break;
            case DB_MINERAL_WAR_DATA.CityType.Huadu:
                icon.spriteName = "city_F";
                lable.text = string.Format(_STRINGDATA_.GetString(10580), _STRINGDATA_.GetString(3843));
                break;
        }

        // A city outside the three cases leaves the sprite and label as they were; the sizing and
        // 0.9 scale below still apply.
        icon.MakePixelPerfect();
        icon.transform.localScale = new Vector3(0.9f, 0.9f, 1.0f);
    }

    private void SetReward()
    {
        List<_MINING_AREA_REWARD_> xmls = _GAMEDATA_<uint, _MINING_AREA_REWARD_>.GetDataList().Where(x => x.eType == _MINING_AREA_REWARD_.Type.AllMineral).ToList();
        // The list is rebuilt only when the row count differs; with 4 rows and 4 existing entries,
        // the old entries stay as they are.
        if (xmls.Count == m_RewardObjs.Count)
        {
            return;
        }

        foreach (var obj in m_RewardObjs)
        {
            Destroy(obj.gameObject);
        }
        m_RewardObjs.Clear();

        foreach (var xml in xmls)
        {
            var obj = RewardObj.Create(m_RewardGrid.transform);
            m_RewardObjs.Add(obj);
            obj.SetData(1, xml);
            obj.SetActive(true);
        }

        // Asks the grid to lay out the newly added children.
        m_RewardGrid.repositionNow = true;
    }

    public void OnClickClose(GameObject obj)
    {
        gameObject.SetActive(false);
    }
}
