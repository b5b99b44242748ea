/*
 * Runs a shop window whose kind (town, guild or PVP) is fixed by the shop type passed to Create.
 * Create sets the window up and stores what it needs, then Start calls Init, which asks the server
 * for shop data, builds six reusable commodity slots and wires the buttons. The server's reply
 * comes in through SetData, which picks this shop's record and its commodities, sets the title and
 * currency icons, shows the current page and restarts two countdown coroutines. When a countdown
 * runs out it sends another request. A separate coroutine redraws the player's balances every 0.1
 * s for as long as the window exists.
 */
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CocWnd : BaseWnd
{
    /// <summary>
    /// Points at the last window Create made, and each later Create call replaces it.
    /// </summary>
    public static CocWnd g_Instance;

    #region public UI
    public UILabel m_Title;
    public UIGrid m_CurrenciesGrid;
    public GameObject m_Reputation;
    public UILabel m_ReputationValue;
    public GameObject m_Money;
    public UILabel m_MoneyValue;
    public GameObject m_PVPCurrency;
    public UILabel m_PVPCurrencyValue;
    public GameObject m_GuildCurrency;
    public UILabel m_GuildCurrencyValue;
    public GameObject m_Point;
    public UILabel m_PointValue;
    public UIGrid m_CommodityUnitsGrid;
    public GameObject m_RefreshObject;
    public GameObject m_RefreshButton;
    public UILabel m_RefreshBtnLabel;
    public UISprite m_RefreshSprite;
    public UILabel m_RefreshTimeHourLabel;
    public UILabel m_RefreshTimeMinuteLabel;

    public GameObject m_PageObject;
    public GameObject m_PreviousPageButton;
    public UILabel m_PageNumber;
    public GameObject m_NextPageButton;

    public UISprite m_HeroSprite;
    public GameObject m_PaymentButton;
    public GameObject m_DialogObject;
    public UILabel m_DialogLabel;
    #endregion public UI

    #region private var
    /// <summary>
    /// Run by Back before the window destroys itself, so the caller can restore its own screen.
    /// </summary>
    private Action m_BackAction;

    /// <summary>
    /// Filled once in Init from the string IDs listed in game value 20502, with empty strings
    /// skipped; ChangeDialog picks from it.
    /// </summary>
    private List<string> stDialogList = new List<string>();

    private Coroutine m_CountDownRefreshTimeCoroutine;

    private Coroutine m_RefreshNumUpTimeCoroutine;

    /// <summary>
    /// Chooses which server record SetData keeps, the title, which currency icons show, and whether
    /// the refresh and page controls are visible.
    /// </summary>
    private _COMMODITY_DATA_.CocType m_CocType = _COMMODITY_DATA_.CocType.Town;
    private DB_COC_DATA m_dbCocData;
    /// <summary>
    /// Every commodity of this shop from the last SetData; Page shows it six at a time.
    /// </summary>
    private List<DB_COMMODITY_DATA> m_dbCommodityDataList = new List<DB_COMMODITY_DATA>();
    private List<CommodityUnit> m_CommodityUnitList = new List<CommodityUnit>();

    /// <summary>
    /// Page numbers start at 1; SetData sets the maximum, and both buttons clamp to the range 1 to
    /// m_MaxPageNumber.
    /// </summary>
    private int m_CurrentPageNumber = 1;
    private int m_MaxPageNumber = 1;
    #endregion private var

    #region object method
    public static CocWnd Create(Action backAction, _COMMODITY_DATA_.CocType cocType)
    {
        g_Instance = GData.dataLoadManager.LoadUI<CocWnd>("THSGUIEx/CocWnd/CocWnd");
        g_Instance.transform.SetParent(GData.m_MainPanel.transform);
        g_Instance.transform.localPosition = new Vector3(0, 0, -1000);
        g_Instance.m_BackAction = backAction;
        // This has to be set here, before Start runs Init, because SendGetCocData posts through
        // m_MainScreenControll.
        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
        // Registers Back, so the main screen's back handling closes this window.
        g_Instance.m_MainScreenControll.m_BackEvent.Push(new MainScreenControll.BackEvent(g_Instance.Back));
        g_Instance.m_CocType = cocType;

        if (MainScreenControll.g_Instance != null)
        {
            MainScreenControll.g_Instance.m_DisAbleObj[3].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[1].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[2].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[6].SetActive(true);
            MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(true);
        }

        return g_Instance;
    }

    protected override void Start()
    {
        //! 移除Town主畫面
        if (TownMain.g_Instance != null)
        {
            Destroy(TownMain.g_Instance.gameObject);
        }

        Init();
    }

    protected override void Init()
    {
        // Only the request goes out here; the slots below are built in this same call, so Page
        // always has six units to fill.
        SendGetCocData();
        m_CommodityUnitsGrid.DestroyChildrenObjects();
        // Six slots per page, which matches the fixed 6 used in Page and in SetData's page count.
        for (byte i = 0; i < 6; i++)
        {
            m_CommodityUnitList.Add(CommodityUnit.Create(m_CommodityUnitsGrid.transform));
        }
        m_CommodityUnitsGrid.Reposition();
        
        // Refresh controls show only for Town and Guild, and paging only for PVP; the other types
        // therefore only ever show the first six commodities.
        m_RefreshObject.SetActive((m_CocType == _COMMODITY_DATA_.CocType.Town) || (m_CocType == _COMMODITY_DATA_.CocType.Guild));
        m_PageObject.SetActive(m_CocType == _COMMODITY_DATA_.CocType.PVP);

        m_HeroSprite.atlas = GData.dataLoadManager.LoadAtlas("Data/MERC/face/111/face");
        m_HeroSprite.spriteName = "large-1";
        m_HeroSprite.MakePixelPerfect();
        // Each integer in nValues is used as a string ID for one line of the shopkeeper's dialog.
        _GAMEVAL_ dialogGameVal = _GAMEDATA_<_GAMEVAL_>.GetData(20502);
        if (dialogGameVal != null)
        {
            foreach (int strID in dialogGameVal.nValues)
            {
                string dialog = _STRINGDATA_.GetString((uint)strID);
                if (!string.IsNullOrEmpty(dialog))
                {
                    stDialogList.Add(dialog);
                }
            }
            ChangeDialog();
        }

        UIEventListener.Get(m_RefreshButton).onClick = delegate (GameObject x) { OnRefreshButtonClick(); };
        UIEventListener.Get(m_DialogObject).onClick = delegate (GameObject x) { ChangeDialog(); };
        UIEventListener.Get(m_PaymentButton).onClick = OnClickChargeWnd;
        UIEventListener.Get(m_PreviousPageButton).onClick = delegate (GameObject x) { OnClickPreviousPageButton(); };
        UIEventListener.Get(m_NextPageButton).onClick = delegate (GameObject x) { OnClickNextPageButton(); };
        // Never stopped here, so it runs until the window's GameObject is destroyed.
        StartCoroutine(RefreshCurrencies());
    }

    private void OnClickChargeWnd(GameObject obj)
    {
        ChargeWnd.CreateChargeWnd();

        if (ChargeWnd.g_Instance != null)
        {
            // Pushed further along z than this window's -1000, which gives the charge window its
            // own depth.
            ChargeWnd.g_Instance.transform.localPosition = new Vector3(0, 0, -1200);
        }
    }

    public void SetData(M2C_SetCocData protocol)
    {
        // Keeps only the first record whose type matches this window; if none matches, the window
        // keeps its previous contents.
        m_dbCocData = protocol.dbCocDatas.FirstOrDefault(data => data.typeValue == (byte)m_CocType);
        if (m_dbCocData == null)
            return;

        // Commodities are linked to the shop by cocID equal to the record's uniqueID; an empty
        // result also returns early, before the title and countdowns are set.
        m_dbCommodityDataList = protocol.dbCommodityDatas.ToList().FindAll(data => data.cocID == m_dbCocData.uniqueID);
        if (!m_dbCommodityDataList.Any())
            return;

        switch(m_CocType)
        {
            case _COMMODITY_DATA_.CocType.Town:
            // Any unlisted shop type falls through to the Town title.
            default:
                m_Title.text = _STRINGDATA_.GetString((uint)_STRING_INDEX.STRING_MainMenu_Store);
                break;
            case _COMMODITY_DATA_.CocType.Guild:
                m_Title.text = _STRINGDATA_.GetString((uint)_STRING_INDEX.STRING_Guild_SpecialShop);
                break;
            case _COMMODITY_DATA_.CocType.PVP:
                m_Title.text = _STRINGDATA_.GetString((uint)_STRING_INDEX.STRING_MercenaryStore);
                break;

        }

        // Currency icons come from the static commodity table for this shop type, not from the
        // server's list, so an icon can show even if no current commodity uses it.
        List<_COMMODITY_DATA_> commodityDataList = _GAMEDATA_<_COMMODITY_DATA_>.GetDataList().ToList().FindAll(data => data.cocTypeValue == (byte)m_CocType);
        m_Reputation.SetActive(commodityDataList.Any(data => data.coinTypeValue == (byte)_COMMODITY_DATA_.CoinType.Reputation));
        m_Money.SetActive(commodityDataList.Any(data => data.coinTypeValue == (byte)_COMMODITY_DATA_.CoinType.Money));
        m_PVPCurrency.SetActive(commodityDataList.Any(data => data.coinTypeValue == (byte)_COMMODITY_DATA_.CoinType.PVPCurrency));
        m_GuildCurrency.SetActive(commodityDataList.Any(data => data.coinTypeValue == (byte)_COMMODITY_DATA_.CoinType.GuildCurrency));
        m_Point.SetActive(commodityDataList.Any(data => data.coinTypeValue == (byte)_COMMODITY_DATA_.CoinType.Point));
        m_CurrenciesGrid.Reposition();

        // With 14 commodities this gives ceil(14/6) = 3 pages; with 12 it gives exactly 2.
        m_MaxPageNumber = Mathf.CeilToInt(m_dbCommodityDataList.Count / 6f);
        Page();

        m_RefreshTimeHourLabel.text = m_dbCocData.autoRefreshTime.Hour.ToString("00");
        m_RefreshTimeMinuteLabel.text = m_dbCocData.autoRefreshTime.Minute.ToString("00");
        // Stopping the previous countdown first keeps only one timer running when SetData is
        // called again.
        if(m_CountDownRefreshTimeCoroutine != null)
        {
            StopCoroutine(m_CountDownRefreshTimeCoroutine);
        }
        m_CountDownRefreshTimeCoroutine = StartCoroutine(CountDownAutoRefreshTime(m_dbCocData.autoRefreshTime));

        if (m_RefreshNumUpTimeCoroutine != null)
        {
            StopCoroutine(m_RefreshNumUpTimeCoroutine);
        }
        m_RefreshNumUpTimeCoroutine = StartCoroutine(CountDownUpdateRefreshCountTime(m_dbCocData.updateRefreshCountTime));

        // With a limit of 5 and 2 refreshes used, the label reads "... 3/5" and the sprite stays
        // normal; once 5 are used it reads "0/5" and turns gray.
        int refreshLimit = _GAMEVAL_.GetCocRefreshCountLimit(m_dbCocData.typeValue);
        m_RefreshSprite.IsGray = (m_dbCocData.refreshCount >= refreshLimit);
        m_RefreshBtnLabel.text = _STRINGDATA_.GetString((uint)_STRING_INDEX.STRING_UI_COCWND_SHOP_REFRESH) + " " + (refreshLimit - m_dbCocData.refreshCount) + "/" + refreshLimit;
    }

    private void OnClickPreviousPageButton()
    {
        // On page 1 this stays at 1, so nothing is redrawn.
        int previousPageNumber = Math.Max(1, m_CurrentPageNumber - 1);
        if(m_CurrentPageNumber != previousPageNumber)
        {
            m_CurrentPageNumber = previousPageNumber;
            Page();
        }
    }

    private void OnClickNextPageButton()
    {
        // On the last page, for example 3 of 3, the result stays at 3 and no redraw happens.
        int nextPageNumber = Math.Min(m_CurrentPageNumber + 1, m_MaxPageNumber);
        if (m_CurrentPageNumber != nextPageNumber)
        {
            m_CurrentPageNumber = nextPageNumber;
            Page();
        }
    }

    private void Page()
    {
        m_PageNumber.text = m_CurrentPageNumber + "/" + m_MaxPageNumber;
        for (byte i = 0; i < 6; i++)
        {
            // On page 3 of 14 commodities, the indices run 12 to 17. Slots 0 and 1 get items 12
            // and 13, and slots 2 to 5 are hidden.
            int dataIdx = (m_CurrentPageNumber - 1) * 6 + i;
            if (dataIdx < m_dbCommodityDataList.Count)
            {
                m_CommodityUnitList[i].SetData(m_dbCommodityDataList[dataIdx]);
                m_CommodityUnitList[i].SetActive(true);
            }
            else
            {
                m_CommodityUnitList[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Checks against server time once a second. When the auto refresh time is reached, it asks for
    /// a free refresh of this shop type once and then ends.
    /// </summary>
    private IEnumerator CountDownAutoRefreshTime(DateTime autoRefreshTime)
    {
        while(true)
        {
            if (autoRefreshTime <= GData.ServerTime)
            {
                SendRefreshCommodities();
                yield break;
            }
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Like the coroutine above, but once the refresh count's reset time passes it asks for fresh
    /// shop data instead.
    /// </summary>
    private IEnumerator CountDownUpdateRefreshCountTime(DateTime updateRefreshCountTime)
    {
        while (true)
        {
            if (updateRefreshCountTime <= GData.ServerTime)
            {
                SendGetCocData();
                yield break;
            }
            yield return new WaitForSeconds(1);
        }
    }

    private void ChangeDialog()
    {
        if (stDialogList.Any())
        {
            // Picks a random line from the list; with an empty list the label keeps its current
            // text.
            m_DialogLabel.text = stDialogList[Utility.GetRandomInt(0, stDialogList.Count - 1)];
        }
    }

    public void OnRefreshButtonClick()
    {
        if (m_dbCocData == null)
            return;

        // Over the limit, only an alert shows and nothing is sent to the server.
        if (m_dbCocData.refreshCount >= _GAMEVAL_.GetCocRefreshCountLimit(m_dbCocData.typeValue))
        {
            PopupWnd.Create(((uint)_STRING_INDEX.STRING_POPUP_TITLE), PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData((uint)_STRING_INDEX.STRING_UI_COCWND_POPUP_REFRESH_LIMIT);
        }
        else
        {
            // The cost depends on how many refreshes are already used, and it is checked against
            // paid and free points together.
            int cost = _GAMEVAL_.GetCocRefreshCost(m_dbCocData.refreshCount);
            if (GData.PlayerParams.GetPoint() + GData.PlayerParams.GetFreePoint() < cost)
            {
                PopupWnd.Create(((uint)_STRING_INDEX.STRING_POPUP_TITLE), PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData((uint)_STRING_INDEX.STRING_POPUP_LACK_PCASH);
                return;
            }

            // Sends the refresh only when the player confirms in the cost popup.
            PopupWnd.Function functionY = delegate ()
            {
                SendRefreshCommodities();
                return true;
            };
            PopupWnd.Create(((uint)_STRING_INDEX.STRING_Order_CM003), PopupWnd.MainType.Confirm, PopupWnd.MinorType.Cost, functionY).SetCostData(501, cost, (uint)_STRING_INDEX.STRING_UI_COCWND_POPUP_REFRESH_QUESTION);
        }
    }

    private void SendGetCocData()
    {
        C2M_GetCocData protocol = new C2M_GetCocData();
        m_MainScreenControll.PostPacket(protocol);
    }

    private void SendRefreshCommodities()
    {
        C2M_RefreshCommodities protocol = new C2M_RefreshCommodities();
        // The shop type tells the server which shop to refresh.
        protocol.cocTypeValue = (byte)m_CocType;
        m_MainScreenControll.PostPacket(protocol);
    }

    private IEnumerator RefreshCurrencies()
    {
        while(true)
        {
            SetCurrencies();
            yield return new WaitForSeconds(0.1f);
        }


    }

    private void SetCurrencies()
    {
        m_ReputationValue.text = GData.GetValueToString(GData.PlayerParams.GetFriendPoint());
        m_MoneyValue.text = GData.GetValueToString(GData.PlayerParams.m_lMoney);
        m_PVPCurrencyValue.text = GData.GetValueToString(GData.PlayerParams.m_lPVP_Point);

        // Without guild member data, the guild label keeps its previous text.
        DB_GUILD_MEMBER_DATA guildMemberData = GData.PlayerParams.GetDbGuildMemberData();
        if (guildMemberData != null)
        {
            m_GuildCurrencyValue.text = GData.GetValueToString(guildMemberData.currency);
        }

        // Shows the same sum of paid and free points that the refresh and purchase checks compare
        // against.
        m_PointValue.text = GData.GetValueToString(GData.PlayerParams.GetPoint() + GData.PlayerParams.GetFreePoint());
    }

    public void Back(GameObject obj)
    {
        // The callback runs before the window is destroyed.
        if (m_BackAction != null)
        {
            m_BackAction();
        }

        if(g_Instance != null)
        {
            Destroy(this.gameObject);
        }
    }
    #endregion object method
}
