/*
 * Shows the purchasable charge entries in a scroll grid and checks each purchase against a
 * spending limit before starting it. CreateChargeWnd replaces any existing instance, adds a shift
 * of -200 on the z axis to a main-screen object and hides the shop window; OnBackBtn reverses
 * both, so the two must stay paired. Start builds one ChargeObj per Google Play record in price
 * order. Each entry's click lands in OnChargeObjDelegate, which checks the limit data's age and
 * CheckIabLimitData before calling the store. OnLimitBtn asks the server to change the limit type.
 */
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ChargeWnd : BaseWnd
{
    public static ChargeWnd g_Instance;

    public GameObject m_BackBtn;

    public UIGrid m_ChargeObjAreaGrid;

    public UIScrollView m_Scroll;

    public UnityEngine.GameObject m_WarmingWnd;

    public UnityEngine.GameObject m_WarmingBackBtn;

    public UnityEngine.GameObject[] m_LimitBtn;

    public UILabel m_16Label;

    public UILabel m_20Label;

    public UILabel m_MainPoint;

    public UILabel m_MainMoney;

    private _IABDATA_ m_IabData;

    private List<ChargeObj> m_ChargeObjs = new List<ChargeObj>();

    public static ChargeWnd CreateChargeWnd()
    {
        if (g_Instance != null)
        {
            // Only one window lives at a time: an older one is destroyed before a new one is
            // loaded and assigned to g_Instance.
            Destroy(g_Instance.gameObject);
        }
        g_Instance = (GData.dataLoadManager.LoadUI<ChargeWnd>("THSGUIEx/ShopWnd/ChargeWnd", true));
        g_Instance.transform.parent = GData.m_MainPanel.transform;
        g_Instance.transform.localPosition = new Vector3(0f, 0f, -200f);
        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
        // Registers OnBackBtn on the main screen's back-event stack so the back action closes this
        // window.
        g_Instance.m_MainScreenControll.m_BackEvent.Push(new MainScreenControll.BackEvent(g_Instance.OnBackBtn));
        if (MainScreenControll.g_Instance != null)
        {
            MainScreenControll.g_Instance.m_DisAbleObj[7].transform.localPosition += new Vector3(0f, 0f, -200f);
        }
        if (ShopWnd.g_Instance != null)
        {
            UnityEngineExtension.SetActive(ShopWnd.g_Instance, false);
        }
        return (g_Instance);
    }

    protected override void Start()
    {
        foreach (UnityEngine.GameObject gameObject in m_LimitBtn)
        {
            UIEventListener.Get(gameObject).onClick += OnLimitBtn;
        }
        m_BackBtn.SetActive(false);
        UIEventListener.Get(m_WarmingBackBtn).onClick = OnWarmingBackBtn;
        // Both labels use the same format string, filled with 5000 and 30000, the two caps that
        // CheckIabLimitData enforces.
        m_16Label.text = string.Format(_STRINGDATA_.GetString(3519U), 5000);
        m_20Label.text = string.Format(_STRINGDATA_.GetString(3519U), 30000);
        m_MainMoney.text = GData.GetValueToString(GData.PlayerParams.m_lMoney);
        m_MainPoint.text = GData.GetValueToString(GData.PlayerParams.GetPoint() + GData.PlayerParams.GetFreePoint());
        m_ChargeObjs.Clear();
        // Destroy only takes effect at frame end, so the children are also detached at once to
        // keep them out of the grid's next reposition.
        for (int i = 0; i < m_ChargeObjAreaGrid.transform.childCount; i++)
        {
            Destroy(m_ChargeObjAreaGrid.transform.GetChild(i).gameObject);
        }
        m_ChargeObjAreaGrid.transform.DetachChildren();
        // Records are sorted by nPrice ascending, and only those flagged isGooglePlay get an
        // entry.
        foreach (_IABDATA_ iabData in from d in _GAMEDATA_<string, _IABDATA_>.GetDataList()
                                      orderby d.nPrice
                                      select d)
        {
            if (iabData.isGooglePlay)
            {
                AddChargeObj(iabData);
            }
        }
        m_ChargeObjAreaGrid.repositionNow = true;
        StartCoroutine(ResetPosition());
    }

    private void AddChargeObj(_IABDATA_ iabData)
    {
        // Point entries are always listed. Item entries are listed only if they pass the checks
        // below, and any other type is dropped.
        if (iabData.getType == _IABDATA_.GetType.GetPoint)
        {
            ChargeObj component = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(GData.dataLoadManager.LoadObject("THSGUIEx/ShopWnd/ChargeObj")).GetComponent<ChargeObj>();
            component.transform.parent = m_ChargeObjAreaGrid.transform;
            component.transform.localPosition = m_ChargeObjAreaGrid.transform.localPosition;
            component.SetChargeObj(iabData, OnChargeObjDelegate);
            component.gameObject.AddComponent<UIDragScrollView>();
            m_ChargeObjs.Add(component);
            return;
        }
        if (iabData.getType != _IABDATA_.GetType.GetItem)
        {
            return;
        }
        // The activity target is the last dot-separated part of the SKU: "a.b.42" gives 42. A last
        // part that is not an unsigned number drops the entry.
        uint target;
        if (!uint.TryParse(iabData.pSku.Split(new char[]
        {
            '.'
        }, StringSplitOptions.RemoveEmptyEntries).Last(), out target))
        {
            return;
        }
        DB_ACTIVITY_DATA db_ACTIVITY_DATA = GData.PlayerParams.m_Activities.Find((DB_ACTIVITY_DATA r) => r.type == 28 && r.target == target);
        if (db_ACTIVITY_DATA == null)
        {
            return;
        }
        if (!db_ACTIVITY_DATA.IsActive(GData.ServerTime))
        {
            return;
        }
        // A positive param0 caps purchases. The player's IAB records with this SKU, created from
        // the activity's start up to server time, are counted, and reaching param0 hides the
        // entry; e.g. param0 2 with two such records hides it.
        if (db_ACTIVITY_DATA.param0 > 0 && GData.PlayerParams.m_IabDatas.FindAll((DB_IAB_DATA r) => r.pProduct == iabData.pSku && r.lCreateTime >= db_ACTIVITY_DATA.date_start && r.lCreateTime <= GData.ServerTime).Count >= db_ACTIVITY_DATA.param0)
        {
            return;
        }
        ChargeObj chargeObj = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(GData.dataLoadManager.LoadObject("THSGUIEx/ShopWnd/ChargeObj")).GetComponent<ChargeObj>();
        chargeObj.transform.parent = m_ChargeObjAreaGrid.transform;
        chargeObj.transform.localPosition = m_ChargeObjAreaGrid.transform.localPosition;
        chargeObj.SetChargeObj(iabData, OnChargeObjDelegate);
        chargeObj.gameObject.AddComponent<UIDragScrollView>();
        m_ChargeObjs.Add(chargeObj);
    }

    private IEnumerator ResetPosition()
    {
        // Waits briefly so the grid's deferred reposition has happened before the scroll view is
        // reset to its start.
        yield return new WaitForSeconds(0.0001f);
        m_Scroll.ResetPosition();
        yield return null;
    }

    private void OnChargeObjDelegate(_IABDATA_ aIabData)
    {
        m_IabData = aIabData;
        // If the limit data was created 25920000000000 ticks (30 days) or more before server time,
        // the warning window opens instead of a purchase. The chosen record stays in m_IabData.
        if (GData.PlayerParams.m_DBIabLimitData.lCreateTime.Ticks + 25920000000000L <= GData.ServerTime.Ticks)
        {
            m_WarmingWnd.SetActive(true);
            return;
        }
        // The purchase runs only when CheckIabLimitData passes, and the tracking event is sent
        // first when AppsFlyer is ready. Otherwise an alert popup appears.
        if (CheckIabLimitData())
        {
            if (AppsFlyerManager.g_Ready)
            {
                AppsFlyerManager.g_Instance.TrackPurchaseEvent(m_IabData, 1);
            }
            PurchaserExt.BuyProduct(m_IabData.pSku);
            return;
        }
        PopupWnd popupWnd = PopupWnd.Create(3006U, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null);
        popupWnd.SetMessageData(3544U);
    }

    public void OnLimitBtn(UnityEngine.GameObject obj)
    {
        // The clicked button's index in m_LimitBtn is sent as cType, so the array order decides
        // which type each button requests.
        MainScreenControll.g_Instance.PostPacket(new C2M_SetIabLimit
        {
            cType = (byte)m_LimitBtn.ToList().IndexOf(obj)
        }, true);
    }

    public void OnBackBtn(UnityEngine.GameObject obj)
    {
        if (MainScreenControll.g_Instance != null)
        {
            MainScreenControll.g_Instance.m_DisAbleObj[7].transform.localPosition -= new Vector3(0f, 0f, -200f);
        }
        if (ShopWnd.g_Instance != null)
        {
            UnityEngineExtension.SetActive(ShopWnd.g_Instance, true);
        }
        else if (CocWnd.g_Instance == null)
        {
            // Back is called only when neither the shop window nor CocWnd is present.
            Back();
        }
        Destroy(base.gameObject);
    }

    public void OnWarmingBackBtn(UnityEngine.GameObject obj)
    {
        m_WarmingWnd.SetActive(false);
    }

    private bool CheckIabLimitData()
    {
        if (m_IabData == null)
        {
            return false;
        }
        int limit;
        // Limit type 0 caps at 5000, type 1 at 30000, and any other type has no cap. The check is
        // strict: a total of 4000 plus a price of 980 gives 4980 and passes, while a price of 1000
        // gives exactly 5000 and fails.
        if (GData.PlayerParams.m_DBIabLimitData.cType == 0)
        {
            limit = 5000;
        }
        else if (GData.PlayerParams.m_DBIabLimitData.cType == 1)
        {
            limit = 30000;
        }
        else
        {
            return true;
        }
        return GData.PlayerParams.m_DBIabLimitData.iTotleBuy + m_IabData.nPrice < limit;
    }

    public void UpdatePoint()
    {
        m_MainPoint.text = GData.GetValueToString(GData.PlayerParams.GetPoint() + GData.PlayerParams.GetFreePoint());
    }

    public void GoIabBilling()
    {
        // Does nothing while the stored record would exceed the limit. Otherwise it hides the
        // warning and refreshes the point label.
        if (!CheckIabLimitData())
        {
            return;
        }
        m_WarmingWnd.SetActive(false);
        UpdatePoint();
    }
}
