using UnityEngine;
using System.Collections.Generic;
using TELRELIN.Network.Protocols.GameClient.GameServer;

/// <summary>
/// The arena window (1v1 and 3v3 pages). Here it holds what the arena screens read; the window's
/// own handling comes with the PVP job.
/// </summary>
public class PVPWnd : BaseWnd
{
    public static PVPWnd g_Instance;

    public GameObject m_Go1V1Btn;
    public GameObject m_Go3V3Btn;

    [HideInInspector]
    public int m_PageIndex;
    [HideInInspector]
    public ActivityPVPInfo MainPVPInfo;

    public List<long> lHeroUID1s = new List<long>();
    public List<long> lHeroUID2s = new List<long>();
    public List<long> lHeroUID3s = new List<long>();

    public static PVPWnd Create(M2C_GetPVPRank recv)
    {
        g_Instance = GData.dataLoadManager.LoadUI<PVPWnd>("THSGUIEx/PVPWnd/PVPWnd", true);
        return g_Instance;
    }

    public void OpenPVPInfoWnd(GameObject go)
    {
        m_PageIndex = (go != null && go == m_Go3V3Btn) ? 1 : 0;
    }

    public void UpActivityPVPInfoData(ActivityPVPInfo info)
    {
        MainPVPInfo = info;
    }

    public bool CheckCanChallenge(bool showMessage)
    {
        return MainPVPInfo != null;
    }

    public void OpenSelectGarrisonHero(GameObject go)
    {
    }

    public void SetTeamHeroSD()
    {
    }

    public void UpdateHeroSDEquip()
    {
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (g_Instance == this)
        {
            g_Instance = null;
        }
    }
}
