using UnityEngine;
using TELRELIN.Network.Protocols.GameClient.GameServer;

/// <summary>
/// The draw-rate window of a draw activity: a page each for heroes, equipment and items (shown
/// for the kinds the activity can give), the chance of each rank of the open page, and the list of
/// what that page can give. A page is asked of the server when its button is touched; the answer
/// fills it and shows the window. The detail windows opened from the lists hide it meanwhile.
/// </summary>
public class Probability : BaseWnd
{
    public static Probability g_Instance;

    public GameObject[] m_DisAbleObj;

    public HeroProbability m_HeroProbability;
    public EquipProbability m_EquipProbability;
    public ItemProbability m_ItemProbability;

    public GameObject m_HeroBtn;
    public GameObject m_EquipBtn;
    public GameObject m_ItemBtn;
    public GameObject m_CloseBtn;

    /// <summary>The chance of rank 1, 2, ... of the open page.</summary>
    public UILabel[] m_RankProbLabels;

    [HideInInspector]
    public DB_ACTIVITY_DATA m_ActivityData;

    /// <summary>
    /// Opens hidden: ShopWnd has just asked for the first page the activity gives, and the answer
    /// shows the window.
    /// </summary>
    public static void ProbabilityCreate(DB_ACTIVITY_DATA data)
    {
        if (g_Instance != null)
        {
            Destroy(g_Instance.gameObject);
        }
        g_Instance = GData.dataLoadManager.LoadUI<Probability>("THSGUIEx/ShopWnd/Probability", true);
        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
        g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.OnBackBtn);
        g_Instance.m_ActivityData = data;
        g_Instance.SetData();
        g_Instance.SetActive(false);
    }

    private void SetData()
    {
        m_HeroBtn.SetActive(m_ActivityData.DrawHeroProb != 0);
        m_EquipBtn.SetActive(m_ActivityData.DrawEquipProb != 0);
        m_ItemBtn.SetActive(m_ActivityData.DrawItemProb != 0);
        UIEventListener.Get(m_HeroBtn).onClick = x => MainScreenControll.g_Instance.PostPacket(new C2M_GetDrawInfo() { DrawActivityID = m_ActivityData.target });
        UIEventListener.Get(m_EquipBtn).onClick = x => MainScreenControll.g_Instance.PostPacket(new C2M_GetDrawEquipInfo() { DrawActivityID = m_ActivityData.target });
        UIEventListener.Get(m_ItemBtn).onClick = x => MainScreenControll.g_Instance.PostPacket(new C2M_GetDrawItemInfo() { DrawActivityID = m_ActivityData.target });
        UIEventListener.Get(m_CloseBtn).onClick = x => MainScreenControll.g_Instance.OnBackEvent(null);
        ShowPage(null, null);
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
        ShowPage(m_HeroProbability, recv.DrawRankProb);
        m_HeroProbability.SetHeroProbabilityData(recv);
    }

    public void M2C_GetDrawEquipInfo(M2C_GetDrawEquipInfo recv)
    {
        ShowPage(m_EquipProbability, recv.DrawRankProb);
        m_EquipProbability.SetEquipProbabilityData(recv);
    }

    /// <summary>Items come without rank chances; their page shows each item's own.</summary>
    public void M2C_GetDrawItemInfo(M2C_GetDrawItemInfo recv)
    {
        ShowPage(m_ItemProbability, null);
        m_ItemProbability.SetItemProbabilityData(recv);
    }

    /// <summary>
    /// Shows one page and hides the others; the rank chances come as hundredths of a percent,
    /// 1250 for 12.50%. A rank that the answer leaves out shows nothing.
    /// </summary>
    private void ShowPage(MonoBehaviour page, int[] rankProbs)
    {
        m_HeroProbability.SetActive(page == m_HeroProbability);
        m_EquipProbability.SetActive(page == m_EquipProbability);
        m_ItemProbability.SetActive(page == m_ItemProbability);
        for (int i = 0; i < m_RankProbLabels.Length; i++)
        {
            bool shown = rankProbs != null && i < rankProbs.Length && rankProbs[i] != 0;
            m_RankProbLabels[i].text = shown ? (rankProbs[i] / 100.0).ToString("F2") + "%" : string.Empty;
        }
    }

    public void OnBackBtn(GameObject obj)
    {
        Back();
        Destroy(gameObject);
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
