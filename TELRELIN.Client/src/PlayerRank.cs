/*
 * Fills one row of a mineral war ranking and opens a detail panel when the row is clicked. SetData
 * writes the rank, name and city, and shows either the contribution or the mineral count depending
 * on the RewardType it is given. The index and data it stores are what the click handler passes to
 * PlayerRankDetail.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;
using Spine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

//排名框数据
public class PlayerRank : MonoBehaviour {
    public enum RewardType : byte
    {
        CityContribution = 0, //城市贡献
        Mineral = 1,         //生成矿脉
    }

    public UILabel m_PlayerName;
    public UILabel m_RankNum;
    public UILabel m_ContributionNum;
    public UILabel m_CityName;

    /// <summary>
    /// Kept only for the click handler, which passes it and m_MineralData on to PlayerRankDetail.
    /// </summary>
    int m_Index = 0;

    DB_MINERAL_WAR_DATA m_MineralData=null;

    static public PlayerRank Create(Transform tParent)
    {
        PlayerRank rank = GData.dataLoadManager.LoadUI<PlayerRank>("CalraRio/MineralWarWnd/PlayerRank", true);
        GameMainObject.InitTransform(tParent, rank.transform);
        rank.gameObject.SetActive(false);
        return rank;
    }

    public void SetData(RewardType type, int index, DB_MINERAL_WAR_DATA data)
    {
        if (data == null)
            return;

        m_Index = index;
        m_MineralData = data;

        SetCityInfo(m_CityName, (DB_MINERAL_WAR_DATA.CityType)data.bCityType);

        m_PlayerName.text = data.stPlayerName;
        // The index is shown as given with a trailing dot, so 3 becomes 3.
        m_RankNum.text = index.ToString()+".";

        if (type == RewardType.CityContribution)
        {
            string Contribution = data.nContribution.ToString();
            // A zero value shows the " --- " placeholder instead of 0, here and for the mineral
            // count below.
            if (data.nContribution ==0)
                Contribution = " --- ";

            m_ContributionNum.text = string.Format(_STRINGDATA_.GetString(10550), Contribution);
        }
        else
        {
            string Mineral = data.nMineral.ToString();
            if (data.nMineral == 0)
                Mineral = " --- ";

            m_ContributionNum.text = string.Format(_STRINGDATA_.GetString(10552), Mineral); ;
        }

        UIEventListener.Get(gameObject).onClick = OnClickOpenPlayerRankDetail;
    }

    //阵营
    void SetCityInfo(UILabel lable, DB_MINERAL_WAR_DATA.CityType type)
    {
        // A city type outside these three leaves the label's old text in place.
        switch (type)
        {
            case DB_MINERAL_WAR_DATA.CityType.Wodu: //城市
                lable.text = _STRINGDATA_.GetString(3841);
                break;
            case DB_MINERAL_WAR_DATA.CityType.Hengcheng: //城市
                lable.text = _STRINGDATA_.GetString(3842);
                break;
            case DB_MINERAL_WAR_DATA.CityType.Huadu: //城市
                lable.text = _STRINGDATA_.GetString(3843);
                break;
        }
    }

    //打开玩家排名详情
    void OnClickOpenPlayerRankDetail(GameObject obj)
    {
        // Every click creates a new detail panel under the mineral war window; the panel destroys
        // itself when closed, or straight away when the data has no hero.
        PlayerRankDetail detail = PlayerRankDetail.Create(MineralWarWnd.g_Instance.transform);
        detail.SetData(m_Index, m_MineralData);
    }
}
