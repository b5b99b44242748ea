/*
 * A trading window lists switch-commodity offers page by page and lets the player trade for a
 * chosen offer. Create builds the window and registers ClickBack as a back handler. Start then
 * runs Init, and SetData fills the slots in descending order of group probability. Clicking a slot
 * swaps to a detail panel of feed units, and confirming a feed unit sends C2M_SwitchCommodity.
 * ShowGetSwitchCommodity handles the server reply: it builds the reward lists, may play a dialog
 * for each new hero, shows a rewards popup and refreshes the list through SetData.
 */
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SwitchCommodityWnd : BaseWnd
{
    /// <summary>
    /// Set by Create. ClickBack checks it before destroying the window but never resets it.
    /// </summary>
    public static SwitchCommodityWnd g_Instance = null;

    /// <summary>
    /// 顯示Switch的物件
    /// </summary>
    public GameObject m_ShowCommodity = null;

    /// <summary>
    /// 顯示Feed的物件
    /// </summary>
    public GameObject m_ShowSwitch = null;

    /// <summary>
    /// 顯示Switch物件的位置
    /// </summary>
    public Transform[] m_SwitchUnitTrans = null;

    /// <summary>
    /// 頁數顯示物件
    /// </summary>
    public GameObject m_PageObject = null;
    
    /// <summary>
    /// 上一頁按鈕
    /// </summary>
    public GameObject m_PreviousPageButton = null;

    /// <summary>
    /// 頁數
    /// </summary>
    public UILabel m_PageNumber = null;

    /// <summary>
    /// 下一頁按鈕
    /// </summary>
    public GameObject m_NextPageButton = null;

    /// <summary>
    /// 提升Feed的使用程度物件
    /// </summary>
    public UIGrid m_SwitchFeedGrid = null;

    /// <summary>
    /// 提升Feed的使用程度Slider
    /// </summary>
    public UISlider m_FeedSlider = null;

    /// <summary>
    /// 商品信息顯示物件
    /// </summary>
    public CommodityInformation m_CommodityInformation = null;
    
    /// <summary>
    /// 商人的臉
    /// </summary>
    public UISprite m_HeroSprite = null;

    /// <summary>
    /// 商人的對話
    /// </summary>
    public UILabel m_DialogLabel = null;

    /// <summary>
    /// 背後使用的Action
    /// </summary>
    private Action m_BackAction = null;

    #region 目前頁數
    /// <summary>
    /// One-based page index. SetData clamps it to the new page count, so a refresh keeps the player
    /// on the same page when that page still exists.
    /// </summary>
    private int m_CurrentPageNumber = 1;
    #endregion

    #region 最大頁數
    /// <summary>
    /// Computed in SetData as the entry count divided by six, rounded up. For example, 13 entries
    /// give 3 pages.
    /// </summary>
    private int m_MaxPageNumber = 1;
    #endregion

    #region Switch販賣資料
    /// <summary>
    /// Held in descending order of GetProbability for each entry's group. Page reads it by absolute
    /// index.
    /// </summary>
    private List<DB_SWITCH_COMMODITY_DATA> m_SwitchDataList = new List<DB_SWITCH_COMMODITY_DATA>();
    #endregion
    
    #region Switch單元集合
    /// <summary>
    /// One unit per transform in m_SwitchUnitTrans. Slot i on page p shows entry (p-1) times the
    /// slot count plus i.
    /// </summary>
    private List<SwitchUnit> m_SwitchUnitList = new List<SwitchUnit>();
    #endregion

    #region Feed單元集合
    /// <summary>
    /// Rebuilt from scratch each time an offer is clicked. ShowGetSwitchCommodity searches it by
    /// XML id after a trade.
    /// </summary>
    private List<SwitchFeedUnit> m_SwitchFeedUnitList = new List<SwitchFeedUnit>();
    #endregion

    /// <summary>
    /// The window is placed under the main panel at z -1000. ClickBack is pushed onto the main
    /// screen's back-event collection. Then entries 3, 1 and 2 of m_DisAbleObj are hidden and
    /// entries 6 and 7 are shown.
    /// </summary>
    public static SwitchCommodityWnd Create(Action backAction)
    {
        g_Instance = GData.dataLoadManager.LoadUI<SwitchCommodityWnd>("THSGUIEx/SwitchCommodityWnd/SwitchCommodityWnd", true);
        g_Instance.transform.SetParent(GData.m_MainPanel.gameObject.transform);
        g_Instance.transform.localPosition = new Vector3(0.0f, 0.0f, -1000.0f);
        g_Instance.m_BackAction = backAction;
        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
        g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.ClickBack);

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

    /// <summary>
    /// Any TownMain instance is destroyed before Init runs.
    /// </summary>
    protected override void Start()
    {
        if (TownMain.g_Instance != null)
            Destroy(TownMain.g_Instance.gameObject);

        this.Init();
    }

    /// <summary>
    /// The window always starts on the commodity list with the detail panel hidden. The page
    /// buttons are wired here, so they respond only after Start has run.
    /// </summary>
    protected override void Init()
    {
        m_ShowCommodity.SetActive(true);
        m_ShowSwitch.SetActive(false);
        m_HeroSprite.atlas = GData.dataLoadManager.LoadAtlas("Data/MERC/face/111/face", false);
        m_HeroSprite.spriteName = "large-1";
        m_HeroSprite.MakePixelPerfect();

        UIEventListener.Get(m_PreviousPageButton).onClick = (o) => { OnClickPreviousPageButton(); };
        UIEventListener.Get(m_NextPageButton).onClick = (o) => { OnClickNextPageButton(); };
    }

    /// <summary>
    /// 設置Switch販賣資料
    /// </summary>
    /// <param name="datas"></param>
    public void SetData(DB_SWITCH_COMMODITY_DATA[] datas)
    {
        // An empty offer list closes the window through ClickBack instead of showing empty pages.
        if(datas.Length == 0)
        {
            ClickBack(null);
            return;
        }
        // LINQ's OrderByDescending is stable, so entries with equal probability keep their
        // incoming order.
        m_SwitchDataList = datas.ToList().OrderByDescending(x => GetProbability(x.uGroupID)).ToList();
        CreateSwitchUnit();
        
        // The pager is shown only when there are more entries than slots.
        m_PageObject.SetActive((m_SwitchDataList.Count > m_SwitchUnitTrans.Length));
        m_PreviousPageButton.SetActive(false);
        m_NextPageButton.SetActive(true);
        m_MaxPageNumber = Mathf.CeilToInt((float)m_SwitchDataList.Count / 6.0f);
        m_CurrentPageNumber = Math.Min(m_CurrentPageNumber, m_MaxPageNumber);
        // Page only updates the arrow buttons when there is more than one page. With a single
        // page, the states set just above stay in place.
        Page();

        m_DialogLabel.text = _STRINGDATA_.GetString(3710);
    }

    /// <summary>
    /// 取得機率
    /// </summary>
    /// <param name="uGroup"></param>
    /// <returns></returns>
    private int GetProbability(uint uGroup)
    {
        // Returns the probability of the first _SWITCH_COMMODITY_ record in the group with a
        // nonzero probability. A group with no such record scores 0 and sorts last.
        _SWITCH_COMMODITY_ xml = _GAMEDATA_<uint, _SWITCH_COMMODITY_>.GetDataList().ToList().Find(
            x => x.nProbability != 0 && x.uGroup == uGroup);
        
        if (xml != null)
            return xml.nProbability;

        return 0;
    }

    public void CreateSwitchUnit()
    {
        // Old slot objects are destroyed before new hidden ones are created at each slot
        // transform, so repeated SetData calls do not stack units.
        foreach(SwitchUnit unit in m_SwitchUnitList)
            Destroy(unit.gameObject);

        m_SwitchUnitList.Clear();

        for(int i = 0; i < m_SwitchUnitTrans.Length; ++i)
        {
            SwitchUnit unit = SwitchUnit.Create(m_SwitchUnitTrans[i]);
            unit.SetActive(false);
            m_SwitchUnitList.Add(unit);
        }
    }

    #region 頁數處理

    private void Page()
    {
        m_PageNumber.text = m_CurrentPageNumber + "/" + m_MaxPageNumber;

        for(byte i = 0; i < m_SwitchUnitList.Count; ++i)
        {
            // For example, page 2 with 6 slots and i = 3 gives index 9. ElementAtOrDefault returns
            // null past the end of the list, which hides the trailing slots on the last page.
            Int32 nPos = (m_CurrentPageNumber - 1) * m_SwitchUnitList.Count + i;
            DB_SWITCH_COMMODITY_DATA data = m_SwitchDataList.ElementAtOrDefault(nPos);
            if (i < m_SwitchUnitList.Count && data != null)
            {
                m_SwitchUnitList[i].SetData(data, OnClickSwitchUnit);
                m_SwitchUnitList[i].SetActive(true);
            }
            else
            {
                m_SwitchUnitList[i].SetActive(false);
            }
        }

        if (m_MaxPageNumber > 1)
        {
            m_PreviousPageButton.SetActive(m_CurrentPageNumber > 1);
            m_NextPageButton.SetActive(m_CurrentPageNumber < m_MaxPageNumber);
        }
    }

    private void OnClickPreviousPageButton()
    {
        // Clamped at page 1. The redraw is skipped when the page would not change, and the
        // next-page handler works the same way at the upper end.
        Int32 nClickPage = Math.Max(1, m_CurrentPageNumber - 1);

        if (m_CurrentPageNumber != nClickPage)
        {
            m_CurrentPageNumber = nClickPage;
            Page();
        }
    }

    private void OnClickNextPageButton()
    {
        Int32 nClickPage = Math.Min(m_CurrentPageNumber + 1, m_MaxPageNumber);

        if (m_CurrentPageNumber != nClickPage)
        {
            m_CurrentPageNumber = nClickPage;
            Page();
        }
    }

    #endregion

    /// <summary>
    /// 點擊Switch式樣
    /// </summary>
    /// <param name="unit">被點擊的Switc型態</param>
    private void OnClickSwitchUnit(SwitchUnit unit)
    {
        // Offers without data or without any configuration records are ignored, and no panel
        // switch happens.
        if (unit == null || unit.SwitchData == null || unit.SwitchXmls.Count == 0)
            return;

        foreach (SwitchFeedUnit feedUnit in m_SwitchFeedUnitList)
            Destroy(feedUnit.gameObject);

        m_SwitchFeedUnitList.Clear();

        m_ShowCommodity.SetActive(false);
        m_ShowSwitch.SetActive(true);

        // The commodity shown in the information panel is taken from the first record that has
        // both a commodity ID and a quantity.
        _SWITCH_COMMODITY_ xml = unit.SwitchXmls.FirstOrDefault(x => x.uCommodityID != 0 && x.nCommodityNum != 0);
        m_CommodityInformation.SetData(xml.eCommodityType, xml.uCommodityID, xml.nCommodityNum, unit.Rank, unit.SwitchData.nNum);
        CreateSwitchFeedUnit(unit.SwitchXmls);

        // BackToShowCommodity is added to the same back-event collection that received ClickBack
        // in Create. A back press from the detail view can then return to the list.
        m_MainScreenControll.m_BackEvent.Push(BackToShowCommodity);
    }

    /// <summary>
    /// 創建Switch餵食單位
    /// </summary>
    /// <param name="xmls"></param>
    private void CreateSwitchFeedUnit(List<_SWITCH_COMMODITY_> xmls)
    {
        foreach (SwitchFeedUnit unit in m_SwitchFeedUnitList)
            Destroy(unit.gameObject);

        m_SwitchFeedUnitList.Clear();

        if (xmls.Count == 0)
            return;

        foreach(_SWITCH_COMMODITY_ xml in xmls)
        {
            // A record gets a feed unit only if at least one of its exchange IDs resolves to item
            // data. Records with an empty exchange list are skipped as well.
            if (!xml.uExchangeIDs.Any(x => _GAMEDATA_<uint, _ITEMDATA_>.GetData(x) != null))
                continue;

            SwitchFeedUnit unit = SwitchFeedUnit.Create(m_SwitchFeedGrid.transform);
            unit.SetData(xml, OnClickFeedUnit);
            m_SwitchFeedUnitList.Add(unit);
        }

        // The grid is re-laid out after the units are added, and the slider is reset to the start
        // of the list.
        m_SwitchFeedGrid.repositionNow = true;
        m_FeedSlider.value = 0;
    }

    /// <summary>
    /// 點擊Feed單位
    /// </summary>
    /// <param name="unit"></param>
    private void OnClickFeedUnit(SwitchFeedUnit unit)
    {
        if (unit == null || unit.SwitchXml == null)
            return;

        // Feed units that report they cannot switch only show an alert with message 3706, and
        // nothing is sent.
        if (!unit.IsCanSwitch)
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(3706);
        }
        else
        {
            // The name stays empty for an unknown type or missing data, so the text becomes only
            // "x" plus the count. For example, a name "Potion" with count 3 yields "Potionx3",
            // which is formatted into string 3711.
            string item = string.Empty;
            switch (unit.SwitchXml.eCommodityType)
            {
                case _SWITCH_COMMODITY_.CommodityType.Item:
                    _ITEMDATA_ itemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData(unit.SwitchXml.uCommodityID);
                    if (itemData != null)
                        item = itemData.pName;
                    break;
                case _SWITCH_COMMODITY_.CommodityType.Equip:
                    _EQUIPDATA_ equipData = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(unit.SwitchXml.uCommodityID);
                    if (equipData != null)
                        item = equipData.pName;
                    break;
                case _SWITCH_COMMODITY_.CommodityType.Hero:
                    _HERODATA_ heroData = _GAMEDATA_<uint, _HERODATA_>.GetData(unit.SwitchXml.uCommodityID);
                    if (heroData != null)
                        item = heroData.pName;
                    break;
            }
            
            item += "x" + unit.SwitchXml.nCommodityNum;
            string text = string.Format(_STRINGDATA_.GetString(3711), item);

            // Runs only when the player confirms. It sends the record's id to the server, and the
            // result arrives later through ShowGetSwitchCommodity.
            PopupWnd.Function yesFunction = () =>
            {
                C2M_SwitchCommodity protocol = new C2M_SwitchCommodity();
                protocol.XmlID = unit.SwitchXml.id;
                MainScreenControll.g_Instance.PostPacket(protocol, true);
                return true;
            };

            PopupWnd.Create(2529, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message, yesFunction, null, null).SetMessageData(text);
        }
    }

    #region 購買回應

    public IEnumerator ShowGetSwitchCommodity(M2C_SwitchCommodity protocol)
    {
        // An unknown XmlID ends the coroutine with no popup and no refresh.
        _SWITCH_COMMODITY_ xml = _GAMEDATA_<uint, _SWITCH_COMMODITY_>.GetData(protocol.XmlID);
        if(xml == null)
        {
            yield break;
        }

        List<DB_EQUIP_DATA> newEquipData = new List<DB_EQUIP_DATA>();
        List<DB_ITEM_DATA> newItemData = new List<DB_ITEM_DATA>();
        List<DB_HERO_DATA> newHeroData = new List<DB_HERO_DATA>();

        switch (xml.eCommodityType)
        {
            case _SWITCH_COMMODITY_.CommodityType.Equip:
                newEquipData.AddRange(protocol.EquipData.ToList());
                break;

            case _SWITCH_COMMODITY_.CommodityType.Item:
                // Only the returned item matching the commodity ID is used. Its shown quantity is
                // the configured nCommodityNum, not the Num sent by the server.
                DB_ITEM_DATA exitItemData = protocol.ItemData.ToList().Find(x => x.ItemID == xml.uCommodityID);
                if (exitItemData == null)
                {
                    break;
                }

                DB_ITEM_DATA newReward = new DB_ITEM_DATA();
                newReward.ItemID = exitItemData.ItemID;
                newReward.Num = xml.nCommodityNum;
                newItemData.Add(newReward);
                break;

            case _SWITCH_COMMODITY_.CommodityType.Hero:
                if(protocol.HeroData.Length != 0)
                {
                    newHeroData.AddRange(protocol.HeroData.ToList());

                    // Waits until every hero's draw dialog has been shown. Then it shows
                    // main-screen objects 6 and 7 again.
                    yield return ShowDrawDialogs(newHeroData);

                    if(MainScreenControll.g_Instance != null)
                    {
                        MainScreenControll.g_Instance.m_DisAbleObj[6].SetActive(true);
                        MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(true);
                    }
                }
                else
                {
                    // When no heroes come back, returned items that are not listed in FeedItemData
                    // are shown as rewards. Each one's quantity is taken from game value 20252,
                    // indexed by star level.
                    List<DB_ITEM_DATA> feedItems = protocol.ItemData.ToList().FindAll(x => !protocol.FeedItemData.Any(y => y.ItemID == x.ItemID));
                    if (feedItems.Count > 0)
                    {
                        _GAMEVAL_ xmlGameVal = _GAMEDATA_<uint, _GAMEVAL_>.GetData(20252);
                        if (xmlGameVal != null)
                        {
                            _HERODATA_ xmlHero = _GAMEDATA_<uint, _HERODATA_>.GetData(xml.uCommodityID);
                            if (xmlHero != null)
                            {
                                // The star level is the larger of the offer rank and the hero's
                                // initial rank, capped at its max rank. For example, ranks 3 and 2
                                // with a cap of 5 give 3, which reads nValues[2]. An out-of-range
                                // index yields 0 through ElementAtOrDefault.
                                int maxStarLevel = Math.Max(xml.cCommodityRank, xmlHero.cInitRank);
                                maxStarLevel = Math.Min(maxStarLevel, xmlHero.cMaxRank);

                                List<DB_ITEM_DATA> feedHeroDatas = new List<DB_ITEM_DATA>();
                                foreach (var data in feedItems)
                                {
                                    DB_ITEM_DATA feedData = new DB_ITEM_DATA();
                                    feedData.ItemID = data.ItemID;
                                    feedData.Num = xmlGameVal.nValues.ElementAtOrDefault(maxStarLevel - 1);
                                    feedHeroDatas.Add(feedData);
                                }

                                newItemData.AddRange(feedHeroDatas);
                            }
                        }
                    }
                }
                break;
        }

        // Both popup callbacks are set to PlayerEndComerQuestAnimation.
        PopupWnd.Create(1009, PopupWnd.MainType.Alert, PopupWnd.MinorType.Rewards, m_MainScreenControll.PlayerEndComerQuestAnimation, m_MainScreenControll.PlayerEndComerQuestAnimation, null)
                .SetRewardsData(newHeroData, newEquipData, newItemData);

        // The list is refreshed from the reply. If the reply's list is empty, SetData closes the
        // window here.
        SetData(protocol.SwitchCommoditys);
        DB_SWITCH_COMMODITY_DATA exitSwitchCommodityData = protocol.SwitchCommoditys.FirstOrDefault(x => x.uGroupID == xml.uGroup);
        if (exitSwitchCommodityData == null)
        {
            yield break;
        }

        // Only the count label is updated here. The feed units built by the last offer click are
        // kept.
        m_CommodityInformation.m_SwitchNum.text = string.Format(_STRINGDATA_.GetString(3712), exitSwitchCommodityData.nNum);

        // The feed unit for the traded record is found by its XML id and told to rebuild its item
        // display.
        SwitchFeedUnit unit = m_SwitchFeedUnitList.Find(x => x.SwitchXml.id == xml.id);
        if (unit != null)
            unit.CreateItemUnit();
    }

    /// <summary>
    /// 創のHero! (這HERO非彼HERO)
    /// </summary>
    /// <param name="getHeros"></param>
    public IEnumerator ShowDrawDialogs(List<DB_HERO_DATA> getHeros)
    {
        if (getHeros.Count == 0)
            yield break;

        // The completion flag is cleared before the dialog chain starts, so the WaitUntil below
        // holds until ShowDrawDialog sets it again.
        isShowDrawDialogComplete = false;
        ShowDrawDialog(getHeros, 0);
        yield return new WaitUntil(()=>isShowDrawDialogComplete);
    }

    private bool isShowDrawDialogComplete = false;
    /// <summary>
    /// Each dialog's callback opens the dialog for the next hero. The index is advanced before the
    /// call. Once the index passes the last hero, the flag that ShowDrawDialogs waits on is set.
    /// </summary>
    private void ShowDrawDialog(List<DB_HERO_DATA> newBDHeros, int nIndex)
    {
        if (nIndex < newBDHeros.Count)
        {
            _HERODATA_ heroXML = _GAMEDATA_<uint, _HERODATA_>.GetData(newBDHeros[nIndex].heroID);
            if (heroXML != null)
            {
                DialogWnd.Create(heroXML.unDrawDialogXID, 
                    ()=>ShowDrawDialog(newBDHeros, ++nIndex), true);
            }
        }
        else isShowDrawDialogComplete = true;
    }
    #endregion

    #region 離開Switch介面

    /// <summary>
    /// Returns from the detail panel to the offer list. The feed units are kept until the next
    /// offer click rebuilds them.
    /// </summary>
    private void BackToShowCommodity(GameObject obj)
    {
        m_ShowCommodity.SetActive(true);
        m_ShowSwitch.SetActive(false);
    }

    /// <summary>
    /// The caller's back action runs first, and then this window's GameObject is destroyed.
    /// </summary>
    private void ClickBack(GameObject obj)
    {
        if (m_BackAction != null)
            m_BackAction();

        if (SwitchCommodityWnd.g_Instance != null)
            GameObject.Destroy(this.gameObject);
    }

    #endregion
}
