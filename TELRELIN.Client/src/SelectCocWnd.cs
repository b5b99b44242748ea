/*
 * Hub window for the shop section. Its buttons open the town CocWnd, a switch-commodity window or
 * FragmentWnd, each time hiding the hub and handing the child BackToSelectCocWndAction. That
 * action runs the caller's back action and shows the hub again. A single instance is kept in
 * g_Instance, and tapping m_Mark destroys it.
 */
using UnityEngine;

public class SelectCocWnd : BaseWnd
{
    public static SelectCocWnd g_Instance;
    public GameObject m_CocWndBtn;
    public GameObject m_SwitchCommodityBtn;
    public GameObject m_SwitchFragmentBtn;
    public GameObject m_Mark;
    private System.Action m_BackAction;
    

    public static SelectCocWnd CreateSelectCocWnd(System.Action backAction)
    {
        // An existing hub is returned as it is, and the new backAction is dropped.
        if (g_Instance != null)
        {
            return g_Instance;
        }

        g_Instance = GData.dataLoadManager.LoadUI<SelectCocWnd>("THSGUIEx/CocWnd/SelectCocWnd");
        g_Instance.transform.parent = MainScreenControll.g_Instance.transform;
        g_Instance.transform.localPosition = new Vector3(g_Instance.transform.localPosition.x, g_Instance.transform.localPosition.y, -1820f);
        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
        g_Instance.m_BackAction = backAction;

        return g_Instance;
    }

    protected override void Start()
    {
        base.Start();
        UIEventListener.Get(m_CocWndBtn).onClick = OnClickCocWndBtn;
        UIEventListener.Get(m_SwitchCommodityBtn).onClick = OnClickSwitchCommodityBtn;
        UIEventListener.Get(m_SwitchFragmentBtn).onClick = OpenFragmentWnd;
        UIEventListener.Get(m_Mark).onClick = onClose;
    }

    public void onClose(GameObject obj)
    {
        // After destruction, Unity's overloaded equality makes g_Instance compare equal to null,
        // so the next CreateSelectCocWnd loads a new hub.
        Destroy(gameObject);
    }

    public void OnClickCocWndBtn(GameObject obj)
    {
        OpenCocWnd();
    }

    public void OpenCocWnd()
    {
        // The hub is hidden even when a CocWnd already exists, in which case none is created.
        UnityEngineExtension.SetActive(g_Instance, false);
        if (CocWnd.g_Instance == null)
        {
            CocWnd.Create(BackToSelectCocWndAction, TELRELIN.GameData._COMMODITY_DATA_.CocType.Town);
        }
    }

    public void OnClickSwitchCommodityBtn(GameObject obj)
    {
        if (SwitchCommodityWnd.g_Instance != null)
        {
            return;
        }

        // Only requests data here; OpenSwitchCommodity builds the window from the
        // M2C_GetSwitchCommodityDatas reply.
        TELRELIN.Network.Protocols.GameClient.GameServer.C2M_GetSwitchCommodityDatas packet = new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_GetSwitchCommodityDatas();
        MainScreenControll.g_Instance.PostPacket(packet);
    }
    

    public void OpenSwitchCommodity(TELRELIN.Network.Protocols.GameClient.GameServer.M2C_GetSwitchCommodityDatas data)
    {
        UnityEngineExtension.SetActive(g_Instance, false);
        if (SwitchCommodityWnd.g_Instance == null)
        {
            SwitchCommodityWnd.Create(BackToSelectCocWndAction);
        }

        // The data is applied whether the window was just created or was already open.
        SwitchCommodityWnd.g_Instance.SetData(data.SwitchCommoditys);
    }

    public void OpenFragmentWnd(GameObject obj)
    {
        UnityEngineExtension.SetActive(g_Instance, false);
        if (FragmentWnd.g_Instance == null)
        {
            FragmentWnd.Create(BackToSelectCocWndAction);
        }
    }

    public void BackToSelectCocWndAction()
    {
        // Runs the caller's action first, then shows the hub again if it still exists.
        if (m_BackAction != null)
        {
            m_BackAction();
        }
        if (g_Instance != null)
        {
            UnityEngineExtension.SetActive(g_Instance, true);
        }
    }
}
