/*
 * Fills a city's mineral ranking panel from an array indexed by city: 0 for Wodu, 1 for Hengcheng
 * and 2 for Huadu. Its award button requests all-city mineral data, the message type that
 * CampReward.SetData takes.
 */
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System.Linq;
using UnityEngine;

public class CityRank : MonoBehaviour
{
    public UILabel m_CityTitle;
    public UILabel m_CityNum;
    public GameObject m_RankAwardBtn;
    public UILabel m_WoduNum;
    public UILabel m_HuaduNum;
    public UILabel m_HengchengNum;

    public void SetData(string cityName, int cityIndex, long[] cityMineralDictionary)
    {
        m_CityTitle.text = string.Format(TELRELIN.GameData._STRINGDATA_.GetString(10547), cityName);
        // ElementAtOrDefault yields 0 when the index is past the array end, so a short array shows
        // "0" instead of throwing.
        m_CityNum.text = cityMineralDictionary.ElementAtOrDefault(cityIndex).ToString();

        m_WoduNum.text = cityMineralDictionary.ElementAtOrDefault(0).ToString();
        m_HengchengNum.text = cityMineralDictionary.ElementAtOrDefault(1).ToString();
        m_HuaduNum.text = cityMineralDictionary.ElementAtOrDefault(2).ToString();

        UIEventListener.Get(m_RankAwardBtn).onClick = OnClickRankAwardBtn;
    }

    private void OnClickRankAwardBtn(GameObject obj)
    {
        MainScreenControll.g_Instance.PostPacket(new C2M_GetAllMineralData(), true);
    }
}
