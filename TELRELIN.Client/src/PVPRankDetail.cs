/*
 * Popup showing one player's PVP record and hero teams. SetData checks the record, its activity
 * and its first hero, destroying the popup if any is missing. It then shows a summary view with
 * that hero and the record's numbers. The detail button switches to a team view, and the detail
 * close button switches back. The team view lists one team at a time: for 3V3 activities the page
 * arrows step through three teams, otherwise only the first is shown. The close button and the
 * black backdrop destroy the popup.
 */
using UnityEngine;
using TELRELIN;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;
using System;
using System.Linq;
using System.Collections.Generic;

public class PVPRankDetail : MonoBehaviour
{
    public GameObject m_PlayersInfo;
    public GameObject m_HeroList;
    public GameObject m_DetailBtn;
    public GameObject m_CloseBtn;
    public GameObject m_BlackMark;

    public UILabel m_PlayerName;
    public UILabel m_PlayerRank;
    public UILabel m_Continuous;
    public UILabel m_Score;
    public UILabel m_Wins;

    public Transform m_HeroTrans;
    HeroUnit m_HeroUnit;

    public UISprite m_TeamIndex;
    public GameObject m_LeftPage;
    public GameObject m_RightPage;
    public GameObject m_DetailClose;

    public Transform[] m_ChatHeroUnitTrans;
    /// <summary>
    /// Filled lazily to one unit per m_ChatHeroUnitTrans slot, then reused on every page.
    /// </summary>
    List<ChatHeroUnit> m_ChatHeroUnitList = new List<ChatHeroUnit>();

    DB_PVP_DATA m_PVPDate;
    /// <summary>
    /// Team page from 0 to 2, where 0, 1 and 2 select PVPHeroList1s, 2s and 3s.
    /// </summary>
    int m_PageIndex;

    byte m_ActivityType = (byte)DB_ACTIVITY_DATA.PVP_1V1;

    public static PVPRankDetail Create(Transform tParent)
    {
        PVPRankDetail detailInfo = GData.dataLoadManager.LoadUI<PVPRankDetail>("THSGUIEx/PVPWnd/PVPRankDetail", true);
        GameMainObject.InitTransform(tParent, detailInfo.transform);
        detailInfo.transform.localPosition = new Vector3(0, 0, -1820);
        detailInfo.SetActive(true);

        return detailInfo;
    }

    public void SetData(int rank, DB_PVP_DATA data)
    {
        if (data == null)
        {
            UnityEngine.Object.Destroy(gameObject);
            return;
        }

        // judge the activity type 
        DB_ACTIVITY_DATA activityData = GData.PlayerParams.m_Activities.Find(x => x.id == data.uActivityID);

        if (activityData == null)
        {
            UnityEngine.Object.Destroy(gameObject);
            return;
        }

        m_ActivityType = activityData.type;

        // A missing first entry, or a first hero with a unique id of 0, closes
        // the popup.
        PVPHeroInfo firstInfo = data.PVPHeroList1s.ElementAtOrDefault(0);

        if (firstInfo == null)
        {
            UnityEngine.Object.Destroy(gameObject);
            return;
        }

        DB_HERO_DATA heroData = firstInfo.PVPHero;

        if(heroData.lUniqueID == 0)
        {
            UnityEngine.Object.Destroy(gameObject);
            return;
        }

        // Starts every SetData on the summary view.
        OnClickDetailClose(null);

        m_PVPDate = data;

        if (m_HeroUnit != null)
        {
            UnityEngine.Object.Destroy(m_HeroUnit.gameObject);
        }

        // Create the fist hero of hero list 
        m_HeroUnit = HeroUnit.Create(m_HeroTrans);
        m_HeroUnit.transform.localPosition = Vector3.zero;
        m_HeroUnit.SetData(heroData);
        m_HeroUnit.SetRankFrameEffect(1f);
        m_HeroUnit.m_Leader.SetActive(false);
        
        // True when the player has no games. Rank shows " ---" when it is 0 or there are no games,
        // while the other three values show " ---" only if they are also 0.
        bool bNRlt = (data.nWin + data.nLose) <= 0 ? true : false;

        m_PlayerName.text = data.Name;
        m_PlayerRank.text = ( rank == 0 ||bNRlt ) ? string.Format(_STRINGDATA_.GetString(1749), " ---") : string.Format(_STRINGDATA_.GetString(1749), rank);
        m_Continuous.text = (data.nContinuousWinNum==0 && bNRlt) ? string.Format(_STRINGDATA_.GetString(1752)," ---"): string.Format(_STRINGDATA_.GetString(1752), data.nContinuousWinNum);
        m_Score.text = (data.nScore == 0 && bNRlt) ? string.Format(_STRINGDATA_.GetString(1750), " ---") : string.Format(_STRINGDATA_.GetString(1750), data.nScore);
        m_Wins.text = (data.nWin == 0 && bNRlt) ? string.Format(_STRINGDATA_.GetString(1751), " ---") : string.Format(_STRINGDATA_.GetString(1751), data.nWin);

        m_PageIndex = 0;
        SetHeroSD(data.PVPHeroList1s);

        // Only 3V3 binds the arrows; at page 0 the left arrow hides and the right one shows.
        if (m_ActivityType == (byte)DB_ACTIVITY_DATA.PVP_3V3)
        {
            m_LeftPage.SetActive(m_PageIndex > 0);
            m_RightPage.SetActive(m_PageIndex < 2);    

            UIEventListener.Get(m_LeftPage).onClick = OnClickChangePage;
            UIEventListener.Get(m_RightPage).onClick = OnClickChangePage;
        }

        UIEventListener.Get(m_DetailBtn).onClick = OnClickDetailBtn;
        UIEventListener.Get(m_CloseBtn).onClick = OnClickClose;
        UIEventListener.Get(m_DetailClose).onClick = OnClickDetailClose;
        UIEventListener.Get(m_BlackMark).onClick = OnClickClose;
    }

    void OnClickChangePage(GameObject obj)
    {
        // A 1V1 activity or a missing record hides both arrows and leaves the page unchanged.
        if(m_ActivityType == (byte)DB_ACTIVITY_DATA.PVP_1V1)
        {
            m_LeftPage.SetActive(false);
            m_RightPage.SetActive(false);
            return;
        }

        if(m_PVPDate == null)
        {
            m_LeftPage.SetActive(false);
            m_RightPage.SetActive(false);
            return;
        }

        // Each click moves one page and clamps to 0..2, so a right click on page 2 stays on 2.
        if (obj == m_LeftPage)
        {
            m_PageIndex--;

            if (m_PageIndex <= 0)
            {
                m_PageIndex = 0;
            }
        }

        if (obj == m_RightPage)
        {
            m_PageIndex++;

            if (m_PageIndex >= 2)
            {
                m_PageIndex = 2;
            }
        }

        // Pages 0, 1 and 2 select "PVP032", "PVP033" and "PVP034".
        m_TeamIndex.spriteName = "PVP0" + (32 + m_PageIndex).ToString();
        m_TeamIndex.MakePixelPerfect();

        m_LeftPage.SetActive(m_PageIndex > 0);
        m_RightPage.SetActive(m_PageIndex < 2); 

        PVPHeroInfo[] pvpInfos = null;

        if(m_PageIndex == 0)
        {
            pvpInfos = m_PVPDate.PVPHeroList1s;
        }
        else if(m_PageIndex == 1)
        {
            pvpInfos = m_PVPDate.PVPHeroList2s;
        }
        else if(m_PageIndex == 2)
        {
            pvpInfos = m_PVPDate.PVPHeroList3s;
        }

        SetHeroSD(pvpInfos);
    }

    void SetHeroSD(PVPHeroInfo[] pvpInfos)
    {
        // Units are created on first use, one per slot, and later calls only reuse them. A slot
        // with no hero info, or a null array, hides its unit.
        for (int i=0;i< m_ChatHeroUnitTrans.Length;i++)
        {
            if(m_ChatHeroUnitList.ElementAtOrDefault(i)==null)
            {
             ChatHeroUnit heroUnit = ChatHeroUnit.Create(m_ChatHeroUnitTrans[i]);
             m_ChatHeroUnitList.Add(heroUnit);
            }

            PVPHeroInfo pvpInfo = pvpInfos != null ? pvpInfos.ElementAtOrDefault(i) : null;

            if(pvpInfo!=null)
            {
                // Uses the equip at index 0, or at index 1 when index 0 is missing; it can still
                // be null.
                DB_EQUIP_DATA physique = pvpInfo.PVPEquips.ElementAtOrDefault(0);

                if (physique == null)
                {
                    physique = pvpInfo.PVPEquips.ElementAtOrDefault(1);
                }

                m_ChatHeroUnitList[i].SetData(pvpInfo.PVPHero, physique);
                m_ChatHeroUnitList[i].SetActive(true);
            }
            else
            {
                m_ChatHeroUnitList[i].SetActive(false);
            }
        }
    }

    void OnClickDetailBtn(GameObject obj)
    {
        // The two views toggle as a pair, so exactly one of them is active after either button.
        m_PlayersInfo.SetActive(false);
        m_HeroList.SetActive(true);
    }

    void OnClickDetailClose(GameObject obj)
    {
        m_PlayersInfo.SetActive(true);
        m_HeroList.SetActive(false);
    }

    void OnClickClose(GameObject obj)
    {
        UnityEngine.Object.Destroy(gameObject);
    }
}
