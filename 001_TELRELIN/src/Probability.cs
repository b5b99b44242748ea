using UnityEngine;
using TELRELIN.Network.Protocols.GameClient.GameServer;

/// <summary>
/// The draw-rate window of a draw activity. Here it holds what its callers use; the window's own
/// handling comes with the shop job.
/// </summary>
public class Probability : BaseWnd
{
    public static Probability g_Instance;

    public GameObject[] m_DisAbleObj;

    [HideInInspector]
    public DB_ACTIVITY_DATA m_ActivityData;

    public static void ProbabilityCreate(DB_ACTIVITY_DATA data)
    {
        g_Instance = GData.dataLoadManager.LoadUI<Probability>("THSGUIEx/ShopWnd/Probability", true);
        g_Instance.m_ActivityData = data;
    }

    public void SetDisAbleObj(bool b)
    {
        if (m_DisAbleObj == null)
        {
            return;
        }
        foreach (GameObject obj in m_DisAbleObj)
        {
            obj.SetActive(b);
        }
    }

    public void M2C_GetDrawInfo(M2C_GetDrawInfo recv)
    {
    }

    public void M2C_GetDrawEquipInfo(M2C_GetDrawEquipInfo recv)
    {
    }

    public void M2C_GetDrawItemInfo(M2C_GetDrawItemInfo recv)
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
