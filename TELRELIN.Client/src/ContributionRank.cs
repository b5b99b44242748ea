/*
 * Shows a city's top contributor: name, contribution total and the first party hero with a nonzero
 * unique ID, drawn as a HeroUnit under m_HeroTrans. The rank info button requests mineral war data
 * for the window's current city.
 */
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System.Linq;
using UnityEngine;

public class ContributionRank : MonoBehaviour
{
    public UILabel m_Title;
    public GameObject m_RankInfoBtn;
    public Transform m_HeroTrans;
    public UILabel m_PlayerName;
    public UILabel m_Num;

    private HeroUnit m_HeroUnit;

    public void SetData(string cityName, DB_MINERAL_WAR_DATA data)
    {
        // A null record leaves the panel unchanged.
        if(data == null)
        {
            return;
        }

        m_Title.text = TELRELIN.GameData._STRINGDATA_.GetString(10543);
        m_PlayerName.text = data.stPlayerName;
        m_Num.text = string.Format(TELRELIN.GameData._STRINGDATA_.GetString(10544), data.nContribution);

        var heroInfo = data.mineralWarPartyHeroList.FirstOrDefault(x => x.mineralWarHero.lUniqueID != 0);
        // Without such a hero the method returns here, before the rank info button is bound.
        if(heroInfo == null)
        {
            return;
        }

        // Any earlier HeroUnit is destroyed so that only one hero is shown.
        if (m_HeroUnit != null)
        {
            Destroy(m_HeroUnit.gameObject);
        }
        m_HeroUnit = HeroUnit.Create(m_HeroTrans);
        m_HeroUnit.transform.localPosition = Vector3.zero;
        m_HeroUnit.SetData(heroInfo.mineralWarHero, false, null, null);
        m_HeroUnit.SetRankFrameEffect(1f);
        m_HeroUnit.ShowRank(heroInfo.mineralWarHero.rank);

        UIEventListener.Get(m_RankInfoBtn).onClick = OnClickRankInfoBtn;
    }

    private void OnClickRankInfoBtn(GameObject obj)
    {
        C2M_GetMineralWarData request = new C2M_GetMineralWarData();
        // Data type 1 is sent with the city type taken from MineralWarWnd's current record.
        request.bDataType = 1;
        request.bCityType = MineralWarWnd.g_Instance.m_DBMineralWar.bCityType;
        MainScreenControll.g_Instance.PostPacket(request, true);
    }
}
