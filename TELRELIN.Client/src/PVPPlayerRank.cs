/*
 * Shows one row of the PVP ranking and opens a detail popup for that player on click. Create loads
 * the row hidden under a parent. SetData fills it from the player's record and position, shows the
 * first hero of the first list, and keeps both for the popup.
 */
using UnityEngine;
using TELRELIN;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;

public class PVPPlayerRank : MonoBehaviour
{
    public Transform m_UnitTrans;
    public UILabel m_RankNum;
    public UISprite m_RankSprite;
    public UILabel m_PlayerName;
    public UILabel m_Score;
    public UILabel m_Wins;

    DB_PVP_DATA m_DBPVPData;
    /// <summary>
    /// Stays -1 until SetData runs, and after that it is the rank shown here and passed to
    /// PVPRankDetail.
    /// </summary>
    int nRank = -1;
    HeroUnit m_HeroUnit;

    public static PVPPlayerRank Create(Transform tParent)
    {
        PVPPlayerRank rank = GData.dataLoadManager.LoadUI<PVPPlayerRank>("THSGUIEx/PVPWnd/PVPPlayerRank", true);
        GameMainObject.InitTransform(tParent, rank.transform);
        
        rank.SetActive(false);

        return rank;
    }

    public void SetData(int index, DB_PVP_DATA data)
    {
        if (data == null || data.lAID == 0)
        {
            UnityEngine.Object.Destroy(gameObject);
            return;
        }

        m_RankSprite.SetActive(false);
        m_RankNum.SetActive(true);

        m_DBPVPData = data;
        nRank = index;

        // A repeated SetData replaces the hero unit rather than adding a second one.
        if (m_HeroUnit != null)
        {
            UnityEngine.Object.Destroy(m_HeroUnit.gameObject);
        }

        // Create the fist hero of hero list 
        m_HeroUnit = HeroUnit.Create(m_UnitTrans);
        m_HeroUnit.SetData(data.PVPHeroList1s[0].PVPHero);
        m_HeroUnit.SetRankFrameEffect(0.42f);
        m_HeroUnit.GetComponent<BoxCollider>().enabled = false;

        // True when the player has no games. Then a zero score or zero wins shows " ---", while 0
        // wins with 3 losses still shows 0.
        bool bNRlt = (data.nWin + data.nLose) <= 0 ? true : false;

        m_PlayerName.text = data.Name;
        m_RankNum.text = nRank.ToString();
        m_Score.text = (data.nScore == 0 && bNRlt) ? string.Format(_STRINGDATA_.GetString(1750), " ---") : string.Format(_STRINGDATA_.GetString(1750), data.nScore);
        m_Wins.text = (data.nWin == 0 && bNRlt) ? string.Format(_STRINGDATA_.GetString(1751), " ---") : string.Format(_STRINGDATA_.GetString(1751), data.nWin);

        // Ranks 1 to 3 replace the number with a sprite, and other ranks keep the number.
        if (nRank == 1)
        {
            m_RankNum.SetActive(false);
            m_RankSprite.SetActive(true);
            m_RankSprite.spriteName = "PVP010";
        }
        if (nRank == 2)
        {
            m_RankNum.SetActive(false);
            m_RankSprite.SetActive(true);
            m_RankSprite.spriteName = "PVP011";
        }

        if (nRank == 3)
        {
            m_RankNum.SetActive(false);
            m_RankSprite.SetActive(true);
            m_RankSprite.spriteName = "PVP012";
        }

        UIEventListener.Get(gameObject).onClick = OnClickOpenPlayerRankDetail;
    }

    void OnClickOpenPlayerRankDetail(GameObject obj)
    {
        PVPRankDetail detailInfo = PVPRankDetail.Create(PVPWnd.g_Instance.transform);
        // The popup is parented to the PVP window and gets the rank and record kept by SetData.
        detailInfo.SetData(nRank, m_DBPVPData);
    }
}
