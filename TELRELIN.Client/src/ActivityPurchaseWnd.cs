/*
 * Singleton window that lists the purchasable offers of player activity 41. Start adds an
 * introduction row and then one ActivityPurchaseUnit for each offer whose item data exists,
 * reading item id, count and cost from the activity's params. When the server answers a purchase,
 * OnRecvPurchaseActivityItems refreshes every row's bought mask. Once all rows are masked, it
 * closes the window and asks the main screen to call OpenActivityPurchaseBtn. Create returns the
 * existing instance, and OnDestroy clears it.
 */
using UnityEngine;
using TELRELIN;
using TELRELIN.GameData;
using System.Collections.Generic;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class ActivityPurchaseWnd : BaseWnd
{
    public static ActivityPurchaseWnd g_Instance;
    public UITable m_Table;
    public UISlider m_Slider;
    public GameObject m_ExitBtn;
    public UISprite m_Mark;
    public UIScrollView m_ScrollView;

    DB_ACTIVITY_DATA m_ReleaseChapterActivity;
    List<ActivityPurchaseUnit> m_PurchaseUnits = new List<ActivityPurchaseUnit>();

    /// <summary>
    /// Returns the live window if there is one; otherwise it loads the prefab, parents it under the
    /// main panel and sets z to -1000.
    /// </summary>
    public static ActivityPurchaseWnd Create()
    {
        if (g_Instance != null)
        {
            return g_Instance;
        }

        g_Instance = GData.dataLoadManager.LoadUI<ActivityPurchaseWnd>("THSGUIEx/ReleaseActivity/ActivityPurchaseWnd");
        g_Instance.transform.parent = GData.m_MainPanel.transform;
        g_Instance.transform.localPosition = new Vector3(g_Instance.transform.localPosition.x, g_Instance.transform.localPosition.y, -1000);
        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
        return g_Instance;
    }
    protected override void Start()
    {
        UIEventListener.Get(m_ExitBtn).onClick = OnClickExit;
        UIEventListener.Get(m_Mark.gameObject).onClick = OnClickExit;

        // Without this activity the window shows no rows; only the exit handlers are wired.
        m_ReleaseChapterActivity = GData.PlayerParams.GetActivity(41);
        if(m_ReleaseChapterActivity == null)
        {
            return;
        }

        ActivityPurchaseUnit introduction = ActivityPurchaseUnit.Create(m_Table.transform);
        introduction.SetIntroductionUnit(13016, 13017, m_ReleaseChapterActivity);

        // The params come in triples, id, count and cost, with params 0 to 2 for offer 0 and 3 to
        // 5 for offer 1; index i is sent back to the server.
        uint[] itemID = { (uint)m_ReleaseChapterActivity.param0,(uint)m_ReleaseChapterActivity.param3 };
        int[] itemNum = { m_ReleaseChapterActivity.param1,m_ReleaseChapterActivity.param4 };
        int[] cost = { m_ReleaseChapterActivity.param2, m_ReleaseChapterActivity.param5 };

        for (int i = 0;i < itemID.Length; ++i)
        {
            _ITEMDATA_ itemXML = _GAMEDATA_<uint, _ITEMDATA_>.GetData(itemID[i]);

            // A missing item skips only that row; the other offer keeps its own index i, so the
            // packet still names the right param slot.
            if (itemXML == null)
            {
                continue;
            }

            ActivityPurchaseUnit purchase = ActivityPurchaseUnit.Create(m_Table.transform);
            purchase.SetPurchaseUnit(itemXML, itemNum[i], cost[i], i);
            purchase.UpdateState(m_ReleaseChapterActivity.id);
            // Dragging on the buy mask scrolls the list instead of stopping at the mask.
            purchase.m_BuyMaskOnDrag.scrollView = m_ScrollView;
            m_PurchaseUnits.Add(purchase);
        }

        m_Table.repositionNow = true;
        m_Slider.value = 0;
    }
    void OnDestroy()
    {
        g_Instance = null;
    }
    void OnClickExit(GameObject obj)
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Counts masked rows after refreshing them; with no rows at all, 0 equals 0 and the window
    /// closes too.
    /// </summary>
    public void OnRecvPurchaseActivityItems()
    {
        int count = 0;
        foreach(ActivityPurchaseUnit purchase in m_PurchaseUnits)
        {
            purchase.UpdateState(m_ReleaseChapterActivity.id);

            if (purchase.m_BuyMask.activeSelf)
            {
                ++count;
            }
        }
        if(m_PurchaseUnits.Count == count)
        {
            // Unity destroys the object at the end of the frame, so the call below still runs on
            // this window's field.
            Destroy(this.gameObject);
            m_MainScreenControll.OpenActivityPurchaseBtn();
        }
    }
}
