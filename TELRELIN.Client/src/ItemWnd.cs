/*
 * Shows the player's items in a scrolling grid, four to a row, with a detail panel and buttons
 * that act on the selected item. A singleton window is created through CreateItemWnd. Init runs at
 * creation, and Start then wires the buttons, creates the sort control and fills the list through
 * SetItemList. SetItemList rebuilds m_ItemDBList, and the wrap content's item callback binds five
 * pooled row objects to slices of that list as the view scrolls. If CreateItemWnd receives a list
 * of candidates, the window runs in selection mode: it shows only those items, and the use button
 * hands the clicked unit to m_OnClickSelItem instead of acting on it.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class ItemWnd : BaseWnd
{
    /// <summary>
    /// Set only by CreateItemWnd, so later calls return the same window and ignore their argument.
    /// </summary>
    public static ItemWnd g_Instance;
    public UILabel m_Title;
    public GameObject m_ItemUnitTrans;
    public UILabel m_ItemNameLabel;
    public UILabel m_ItemCommonLabel;
    public GameObject m_UseItemBtn;
    public GameObject m_FindItemBtn;
    public GameObject m_RemoveBtn;
    public UILabel m_ItemTotalNum;
    public UILabel m_UseButtonLabel;
    public GameObject m_BackBtn;

    public UIScrollView m_Scroll;
    public UISlider m_Slider;

    public UILabel m_NullItemLabel;

    [SerializeField]
    private UIScrollView m_CommentScrollView;
    [SerializeField]
    private UISlider m_CommentSlider;

    /// <summary>
    /// Sort control created in Start; SetItemList reads its ordering, so SetItemList needs Start to
    /// have run.
    /// </summary>
    private OrderObject m_OrderObject;
    /// <summary>
    /// Large preview unit in the detail panel, created in Init under m_ItemUnitTrans.
    /// </summary>
    private ItemUnit m_MainItemUnit;
    /// <summary>
    /// Unit whose item the detail panel and buttons act on; set by ItemUnitClick and read by every
    /// button handler.
    /// </summary>
    private ItemUnit m_BeSelectItemUnit;

    public UIWrapContent m_WrapContent;

    /// <summary>行列物件容器</summary>
    protected List<ItemRowList> m_RowListObjS = new List<ItemRowList>();

    /// <summary>
    /// Number of pooled row objects; the wrap content recycles these five rows however many item
    /// rows exist.
    /// </summary>
    protected const int ROW_OBJ_CNT = 5;

    /// <summary>列數資料源</summary>
    protected int rowCount
    {
        get
        {
            int rem;
            // Rounds up to whole rows of four, so 10 items give 2 remainder 2 and thus 3 rows; an
            // empty list gives 0.
            int result = Math.DivRem(m_ItemDBList.Count, 4, out rem);
            if (rem > 0)
                result++;
            if (result < 0)
                result = 1;
            return result;
        }
    }

    /// <summary>
    /// Items actually shown, in display order, after sorting and after currency items are removed.
    /// </summary>
    private List<DB_ITEM_DATA> m_ItemDBList = new List<DB_ITEM_DATA>();
    /// <summary>
    /// Item currently chosen in selection mode; it is marked in the grid, moved to the front of the
    /// list, and enables the remove button.
    /// </summary>
    public DB_ITEM_DATA m_SelItemDB;
    /// <summary>
    /// Candidate items for selection mode; when non-empty it switches the title, the list source
    /// and the use button's behaviour.
    /// </summary>
    private List<DB_ITEM_DATA> m_SelItemDBList = new List<DB_ITEM_DATA>();
    /// <summary>
    /// Called with the chosen unit when the use button is pressed in selection mode.
    /// </summary>
    public Action<ItemUnit> m_OnClickSelItem;
    /// <summary>
    /// Called with the chosen unit when the remove button is pressed; the remove button does
    /// nothing while it is null.
    /// </summary>
    public Action<ItemUnit> m_OnRemoveSelItem;

    protected void Awake()
    {
        // Builds the fixed pool of rows whose drag areas feed m_Scroll, so dragging anywhere on a
        // row scrolls the list.
        for (int i = 0; i < ROW_OBJ_CNT; i++)
        {
            var re = ItemRowList.Create(m_WrapContent.transform, new Vector3(-300, 0, -2), 2);
            re.name = "ItemRowList" + i;
            re.m_Drag.scrollView = m_Scroll;
            
            m_RowListObjS.Add(re);
        }

        m_WrapContent.cullContent = false;
        m_WrapContent.hideInactive = false;
        // Binds one pooled row to a slice of m_ItemDBList whenever the wrap content moves it into
        // a new position.
        m_WrapContent.onInitializeItem = new UIWrapContent.OnInitializeItem((GameObject go, int wrapIndex, int realIndex, bool init) =>
        {
            if (init)
            {
                go.SetActive(true);
                return;
            }

            // Real indices run down from maxIndex (0), so realIndex 0 maps to item 0, -1 to item 4
            // and -2 to item 8; each row advances four items.
            var nItemIdx = -(realIndex - m_WrapContent.maxIndex)*4;
            // Rows past the end of the data or outside the index range are hidden rather than
            // bound.
            if (m_ItemDBList.Count == 0
                || nItemIdx >= m_ItemDBList.Count
                || realIndex > m_WrapContent.maxIndex
                || realIndex < m_WrapContent.minIndex)
            {
                go.SetActive(false);
                return;
            }
            go.SetActive(true);

            var equipMergeListRow = go.GetComponent<ItemRowList>();
            if (equipMergeListRow == null)
                return;

            for (int i = 0; i < equipMergeListRow.selectObjS.Length; i++)
            {
                var itemUnit = equipMergeListRow.selectObjS[i];

                DB_ITEM_DATA dbItemData = null;
                // Slots past the end of the list stay null and are cleared and hidden, so the last
                // row can be partly filled.
                if (i + nItemIdx < m_ItemDBList.Count)
                    dbItemData = m_ItemDBList[i + nItemIdx];

                if (dbItemData == null)
                {
                    itemUnit.ResetData();
                    itemUnit.SetActive(false);
                    continue;
                }

                itemUnit.SetActive(true);
                // Resizes the click box and adds a drag forwarder so the grid still scrolls when a
                // drag starts on an item.
                itemUnit.GetComponent<BoxCollider>().size = new Vector3(179, 185, 1);
                itemUnit.gameObject.GetOrAddComponent<UIDragScrollView>();

                // Clicking a grid unit fills the detail panel and plays the click sound.
                itemUnit.SetData(dbItemData, ItemUnitClickAndPlayAudioClip);

                // Items are matched by unique ID, so the marker follows the chosen item wherever
                // sorting places it.
                if ((m_SelItemDB != null) && (m_SelItemDB.lUniqueID == dbItemData.lUniqueID))
                {
                    itemUnit.m_SelectLabel.text = _STRINGDATA_.GetString(2573);
                    itemUnit.m_SelectPic.SetActive(true);
                }
                else
                {
                    itemUnit.m_SelectLabel.text = string.Empty;
                    itemUnit.m_SelectPic.SetActive(false);
                }

                // 未讀標記
                if (GData.PlayerParams.IsNewItem(dbItemData))
                {
                    itemUnit.ShowNew();
                    // Records the item under the "Item" key once its new mark has been shown.
                    GData.PlayerParams.SetTempData("Item", dbItemData.lUniqueID.ToString());
                }
            }
            //重定位
            equipMergeListRow.m_Grid.repositionNow = true;
        });

        // Two-way link: the slider follows the wrap content's scroll value, and the slider's
        // onChange below pushes its value back into the wrap content.
        m_WrapContent.onValueChange = new UIWrapContent.OnValueChange(() => m_Slider.value = m_WrapContent.value);
        // Starting range of one row; SetItemList widens minIndex to the real row count.
        m_WrapContent.maxIndex = 0;
        m_WrapContent.minIndex = -1;

        // The slider is hidden until ResetPositionCon decides the list is long enough to scroll.
        m_Slider.alpha = 0;
        m_Slider.value = 0;
        m_Slider.onChange.Add(new EventDelegate(() => m_WrapContent.SetViewValue(m_Slider.value)));
    }

    /// <summary>
    /// Only the first call loads the prefab, parents it under the main panel, stores the candidate
    /// list, runs Init and pushes OnBackBtn onto the back stack.
    /// </summary>
    public static ItemWnd CreateItemWnd(List<DB_ITEM_DATA> selItemDBList = null)
    {
        if (g_Instance == null)
        {
            g_Instance = GData.dataLoadManager.LoadUI<ItemWnd>("THSGUIEx/ItemWnd/ItemWnd");
            g_Instance.transform.parent = GData.m_MainPanel.transform;
            g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
            if (selItemDBList != null)
                g_Instance.m_SelItemDBList.AddRange(selItemDBList);
            g_Instance.Init();
            g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.OnBackBtn);
        }

        return g_Instance;
    }

    /// <summary>
    /// Runs after Init, because Unity calls Start after the creating frame; the sort control must
    /// exist before the first SetItemList.
    /// </summary>
    protected override void Start()
    {
        m_BackBtn.SetActive(false);
        UIEventListener.Get(m_UseItemBtn).onClick = OnUseItemBtn;
        UIEventListener.Get(m_FindItemBtn).onClick = OnFindItemBtn;
        UIEventListener.Get(m_RemoveBtn).onClick = OnClickRemoveBtn;
        // The sort control calls SetItemList back, so changing the order rebuilds the grid.
        m_OrderObject = OrderObject.Create(transform, new Vector3(538, 230, -400), OrderObject.OrderType.Item, SetItemList);

        SetItemList();
    }

    protected override void Init()
    {
        m_MainItemUnit = ItemUnit.Create(m_ItemUnitTrans.transform);
        m_MainItemUnit.transform.localPosition = Vector3.zero;

        m_ItemNameLabel.text = string.Empty;
        m_ItemCommonLabel.text = string.Empty;
        // The title reflects whether the window was opened in selection mode.
        if (m_SelItemDBList.Count > 0)
            m_Title.text = _STRINGDATA_.GetString(2572);
        else
            m_Title.text = _STRINGDATA_.GetString(2501);
        m_BeSelectItemUnit = null;
    }

    /// <summary>
    /// Rebuilds m_ItemDBList from the candidate list or the player's full inventory, resizes the
    /// wrap content, selects the first unit and resets the scroll position. It runs again after
    /// sorting, after a box is opened and through Refresh.
    /// </summary>
    public void SetItemList()
    {
        m_ItemDBList.Clear();

        List<DB_ITEM_DATA> orderList = new List<DB_ITEM_DATA>();
        if (m_SelItemDBList.Count > 0)
        {
            // 選取物件使用; 只顯示可被選取的物件
            var availableList = new List<DB_ITEM_DATA>();
            foreach (var selItem in m_SelItemDBList)
            {
                // Each candidate is looked up again in the player's current inventory by unique
                // ID, so counts consumed since the window opened are respected.
                var performedDbItemData = GData.PlayerParams.GetItemList().Find(x => x.lUniqueID == selItem.lUniqueID);

                // 過濾掉數量已被消耗完之物件
                if ((performedDbItemData != null) && (performedDbItemData.Num > 0))
                    availableList.Add(performedDbItemData);
            }

            // 發生過選取後因物件被使用而失效問題，故重新查詢可被選取之物件
            if (availableList.Count > 0)
            {
                m_SelItemDBList.Clear();
                m_SelItemDBList.AddRange(availableList);
            }
            
            orderList = m_OrderObject.GetItemOrderList(m_SelItemDBList);
            if ((m_SelItemDB != null))
            {
                var find = orderList.Find(x => x.lUniqueID == m_SelItemDB.lUniqueID);
                if (find != null)
                {
                    orderList.Remove(find);
                    // The stored m_SelItemDB object, not the freshly found copy, is placed first
                    // so the chosen item leads the grid.
                    orderList.Insert(0, m_SelItemDB);
                }
            }
        }
        else
            orderList = m_OrderObject.GetItemOrderList(GData.PlayerParams.GetItemList());
        
        // Currency items are removed after ordering, so they appear neither in the grid nor in the
        // total count.
        foreach (var item in orderList)
        {
            //屏蔽貨幣道具
            if (item.ItemData.IsCurrencyType())
                continue;

            m_ItemDBList.Add(item);
        }
        m_ItemTotalNum.text = m_ItemDBList.Count.ToString();

        m_NullItemLabel.SetActive(m_ItemDBList.Count <= 0);

        // With maxIndex 0, minIndex -rowCount gives rowCount + 1 real indices; for 10 items that
        // is 0 to -3, and -3 maps to item 12, which the item callback hides.
        m_WrapContent.minIndex = -rowCount;
        m_WrapContent.Reset();

        // Selects the first slot of the first pooled row so the detail panel shows an item; an
        // empty list leaves the panel as it was.
        if (m_ItemDBList.Count > 0)
            ItemUnitClick(m_RowListObjS.FirstOrDefault().selectObjS.FirstOrDefault());

        StartCoroutine(ResetPositionCon());
    }

    /// <summary>
    /// Waits 0.1 seconds for the rebuilt grid, then shows the slider and enables dragging only when
    /// there are more than 12 items, which is more than three rows of four.
    /// </summary>
    private IEnumerator ResetPositionCon()
    {
        // Setting 0.1 and later 0 makes the slider value really change, so its change handler
        // pushes the top position into the wrap content.
        m_Slider.value = 0.1f;
        yield return new WaitForSeconds(0.1f);
        if (m_ItemDBList.Count > 12)
        {
            m_Slider.alpha = 1f;
            m_Scroll.enabled = true;
        }
        else
        {
            m_Slider.alpha = 0f;
            m_Scroll.enabled = false;
        }
        m_Slider.value = 0f;
        m_Scroll.ResetPosition();
    }

    private void ItemUnitClick(ItemUnit unit)
    {
        // A null unit, such as a missing first slot, leaves everything as it was.
        if (unit == null) return;
        
        m_MainItemUnit.SetData(unit.m_DBItem, null);
        m_ItemNameLabel.text = unit.m_DBItem.ItemData.pName;
        m_ItemCommonLabel.text = unit.m_DBItem.ItemData.pComment;

        m_BeSelectItemUnit = unit;
        m_RemoveBtn.SetActive(false);

        // In normal mode the use button text depends on the item type, and type 25 has no use
        // action, so only the find button shows, moved across to take the freed space.
        if (m_SelItemDBList.Count == 0)
        {
            this.SetUseButtonText();
            m_FindItemBtn.SetActive(true);

            if (m_BeSelectItemUnit.m_DBItem.ItemData.cType == 25)
            {
                m_FindItemBtn.transform.localPosition = new Vector3(-405, -265, -45);
                m_UseItemBtn.SetActive(false);
            }
            else
            {
                m_FindItemBtn.transform.localPosition = new Vector3(-500, -265, -45);
                m_UseItemBtn.SetActive(true);
            }
        }
        else
        {
            m_UseItemBtn.SetActive(true);
            m_FindItemBtn.SetActive(false);
            m_UseButtonLabel.text = _STRINGDATA_.GetString(2572);
            if ((m_SelItemDB != null) && (m_SelItemDB.lUniqueID == unit.m_DBItem.lUniqueID))
            {
                m_RemoveBtn.SetActive(true);
                m_UseItemBtn.transform.localPosition = new Vector3(-315, -265, -45);
            }
            else
                m_UseItemBtn.transform.localPosition = new Vector3(-400, -265, -45);
        }

        // Scrolls the description back to the top for the newly shown item.
        m_CommentSlider.value = 0;
        m_CommentScrollView.ResetPosition();
    }

    private void ItemUnitClickAndPlayAudioClip(ItemUnit unit)
    {
        this.ItemUnitClick(unit);
        GData.PlayAudioClip("016b");
    }

    private void SetUseButtonText()
    {
        // Types without a case keep the default label 2502.
        uint id = 2502;
        switch ((_ITEMDATA_.ITEMTYPE)m_BeSelectItemUnit.m_DBItem.ItemData.cType)
        {
            case _ITEMDATA_.ITEMTYPE.GIFT://1
                id = 2556;
                break;
            case _ITEMDATA_.ITEMTYPE.HERO_RANK_UP://2
            case _ITEMDATA_.ITEMTYPE.EQUIP_RANK_UP://3
                id = 2557;
                break;
            case _ITEMDATA_.ITEMTYPE.OPENBOX://19
                id = 2558;
                break;
            case _ITEMDATA_.ITEMTYPE.HERO_FRAGMENT://21
                // For hero fragments, uParam3[0] holds the hero ID; the label differs depending on
                // whether the player already owns that hero.
                _HERODATA_ heroData = _GAMEDATA_<uint, _HERODATA_>.GetData(m_BeSelectItemUnit.m_DBItem.ItemData.uParam3[0]);
                if (heroData != null && GData.PlayerParams.m_Heros.Values.Any(data => data.heroID == heroData.id))
                {
                    id = 2557;
                }
                else
                {
                    id = 2559;
                }
                break;
            case _ITEMDATA_.ITEMTYPE.ITEM_FRAGMENT://22
            case _ITEMDATA_.ITEMTYPE.EQUIP_FRAGMENT://23
                id = 2559;
                break;
            case _ITEMDATA_.ITEMTYPE.HERO_SURMOUNT://24
                id = 2560;
                break;
            case _ITEMDATA_.ITEMTYPE.EQUIP_SURMOUNT://25
                id = 2561;
                break;
            case _ITEMDATA_.ITEMTYPE.EQUIP_AFFIX://26
                id = 2528;
                break;
            case _ITEMDATA_.ITEMTYPE.HERO_LEVEL_UP://27
                id = 2562;
                break;
            case _ITEMDATA_.ITEMTYPE.LABORATORY_ITEM://28
                id = 2563;
                break;
            case _ITEMDATA_.ITEMTYPE.BOSS_KEY://29
                id = 2564;
                break;
            case _ITEMDATA_.ITEMTYPE.EQUIP_LEVEL_UP://32
                id = 1057;
                break;
        }
        m_UseButtonLabel.text = _STRINGDATA_.GetString(id);
    }

    /// <summary>
    /// Handles the use button: selection mode forwards to OnClickSelItem, and otherwise the item
    /// type picks a window to open or a request to send. Most branches that open another window
    /// destroy this one, and types without a case only play the click sound.
    /// </summary>
    private void OnUseItemBtn(GameObject obj)
    {
        if (m_BeSelectItemUnit == null)
            return;
        
        GData.PlayAudioClip("016b");

        if (m_SelItemDBList.Count > 0)
        {
            OnClickSelItem();
            return;
        }
        
        switch ((_ITEMDATA_.ITEMTYPE)m_BeSelectItemUnit.m_DBItem.ItemData.cType)
        {
            case _ITEMDATA_.ITEMTYPE.GIFT://1
                // A new Hostel is created only if none exists; either way this window is
                // destroyed.
                if (Hostel.g_Instance == null)
                    Hostel.Create(BackAction);
                Destroy(gameObject);
                break;
            case _ITEMDATA_.ITEMTYPE.HERO_RANK_UP://2
                MainScreenControll.g_Instance.OpenHeroRankUpWnd();
                // The pushed back action reopens the item window when the player backs out of the
                // rank-up window.
                MainScreenControll.g_Instance.m_BackEvent.Push(x => BackAction());
                Destroy(gameObject);
                break;
            case _ITEMDATA_.ITEMTYPE.EQUIP_RANK_UP://3
                MainScreenControll.g_Instance.OpenEquipRankUpWnd();
                MainScreenControll.g_Instance.m_BackEvent.Push(x => BackAction());
                Destroy(gameObject);
                break;
            case _ITEMDATA_.ITEMTYPE.OPENBOX://19
                // uParam1[0] selects the box definition; if it is missing, nothing happens beyond
                // the click sound.
                var openBoxData = _GAMEDATA_<uint, _OPENBOX_>.GetData(m_BeSelectItemUnit.m_DBItem.ItemData.uParam1[0]);
                if (openBoxData != null)
                {
                    if((openBoxData.nItemIds.Length > 0) && (openBoxData.nItem_nums.Length > 0))
                    {
                        // Walks reward IDs and amounts in pairs, stopping at the shorter of the
                        // two arrays.
                        for (int i = 0, e = openBoxData.nItemIds.Length; (i < e) && (i < openBoxData.nItem_nums.Length); i++)
                        {
                            var itemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData(openBoxData.nItemIds[i]);
                            if (itemData != null)
                            {
                                var existDBitemData = GData.PlayerParams.m_Items.Values.FirstOrDefault(data =>
                                                       data.ItemID == itemData.id);
                                // Warns if opening would overflow a stack the player already
                                // holds; the estimate uses owned boxes capped by the open limit.
                                // For example, holding 95, with 2 per box, 10 boxes and a limit of
                                // 5, it gives 95 + 2 × 5 = 105, above a stack of 99.
                                if (existDBitemData != null && existDBitemData.Num + openBoxData.nItem_nums[i] * System.Math.Min(m_BeSelectItemUnit.m_DBItem.Num, _GAMEVAL_.GetTreasureBoxOpenLimit()) > itemData.Stack)
                                {
                                    PopupWnd.Function popupWnd = () => 
                                    {
                                        ShowPopupWndByOpenBox();
                                        return false;
                                    };

                                    // The first overflowing reward shows a confirmation whose
                                    // confirm path still leads to the count dialog, and the check
                                    // stops there.
                                    PopupWnd.Create(3006, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message, popupWnd).SetMessageData(2070);
                                    return;
                                }
                            }
                        }
                    }
                    
                    // Reached when no held reward would overflow.
                    ShowPopupWndByOpenBox();
                }
                break;
            case _ITEMDATA_.ITEMTYPE.HERO_SURMOUNT://24
                MainScreenControll.g_Instance.OpenHeroExceedWnd(true);
                Destroy(gameObject);
                break;
            case _ITEMDATA_.ITEMTYPE.EQUIP_AFFIX://26
                MainScreenControll.g_Instance.OpenEquipUpdateElementWnd();
                EquipUpdateElementWnd.g_Instance.m_IsBackToItemWnd = true;
                Destroy(gameObject);
                break;
            case _ITEMDATA_.ITEMTYPE.HERO_FRAGMENT://21
            case _ITEMDATA_.ITEMTYPE.ITEM_FRAGMENT://22
            case _ITEMDATA_.ITEMTYPE.EQUIP_FRAGMENT://23
                var dbItemData = m_BeSelectItemUnit.m_DBItem;
                int isHero = 0;
                string heroName = string.Empty;
                DB_HERO_DATA dbHeroData = null;
                // Checks that the fragment's target exists; equipment and hero fragments also need
                // a positive starting rank and free space in the equipment or hero bag, and any
                // failed check ends the click silently.
                switch ((_ITEMDATA_.ITEMTYPE)dbItemData.ItemData.cType)
                {
                    case _ITEMDATA_.ITEMTYPE.ITEM_FRAGMENT:
                        var pieceItemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData(dbItemData.ItemData.uParam3[0]);
                        if (pieceItemData == null)
                        {
                            return;
                        }
                        break;
                    case _ITEMDATA_.ITEMTYPE.EQUIP_FRAGMENT:
                        var equipData = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(dbItemData.ItemData.uParam3[0]);
                        if (equipData == null || equipData.cInitRank <= 0 || GData.PlayerParams.IsEquipFull())
                        {
                            return;
                        }
                        break;
                    case _ITEMDATA_.ITEMTYPE.HERO_FRAGMENT:
                        var heroData = _GAMEDATA_<uint, _HERODATA_>.GetData(dbItemData.ItemData.uParam3[0]);
                        if (heroData == null || heroData.cInitRank <= 0 || GData.PlayerParams.IsHeroFull())
                        {
                            return;
                        }

                        // Looks for an owned hero with the same hero ID.
                        dbHeroData = GData.PlayerParams.m_Heros.Values.ToList().Find(data => data.heroID == heroData.id);

                        //取得 Fragmentnum
                        uint fragmentnum = dbItemData.ItemData.uParam4.ElementAtOrDefault(0);
                        heroName = string.Format(_STRINGDATA_.GetString(3719)
                                                                        , fragmentnum
                                                                        , dbItemData.ItemData.pName
                                                                        , heroData.pName
                                                                        );

                        //玩家已擁有該英雄
                        if (dbHeroData != null)
                        {
                            Action cb1 = () =>
                            {
                                HeroRankUpWnd wnd = HeroRankUpWnd.CreateHeroRankUpWnd();
                                wnd.SetData(dbHeroData.lUniqueID);
                                wnd.m_OpenSelect = false;
                                m_MainScreenControll.m_NextWnd = wnd;
                                m_MainScreenControll.m_NextWnd.transform.parent = m_MainScreenControll.transform;
                                m_MainScreenControll.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;
                                gameObject.SetActive(false);
                                m_MainScreenControll.NextStep();
                            };
                            HeroRefreshController.Set(cb1);
                            return;
                        }

                        //玩家尚未擁有該英雄
                        dbHeroData = new DB_HERO_DATA();
                        dbHeroData.heroID = heroData.id;
                        dbHeroData.rank = heroData.cInitRank;
                        isHero = 1;
                        break;
                }

                //碎片足夠
                if (dbItemData.Num >= dbItemData.ItemData.uParam4[0])
                {
                    PopupWnd.Function cb = () =>
                    {
                        if (PopupWnd.g_Instance != null)
                        {
                            int num = 0;

                            // Hero fragments always exchange exactly once, while other fragments
                            // use the amount entered in the popup.
                            if (dbItemData.ItemData.cType == (byte)_ITEMDATA_.ITEMTYPE.HERO_FRAGMENT)
                            {
                                num = 1;
                            }
                            else
                            {
                                int.TryParse(PopupWnd.g_Instance.m_Value, out num);
                            }

                            // An amount of 0, which includes unparsable input, sends nothing.
                            if (num != 0)
                            {
                                var p = new C2M_UseFragmentItem();
                                p.lItemUID = m_BeSelectItemUnit.m_DBItem.lUniqueID;
                                p.nAmount = num;
                                MainScreenControll.g_Instance.PostPacket(p);
                            }
                        }
                        return true;
                    };
                    //使用碎片

                    if (dbItemData.ItemData.cType == (byte)_ITEMDATA_.ITEMTYPE.HERO_FRAGMENT)
                    {
                        PopupWnd.Create(2559, PopupWnd.MainType.Confirm
                            , PopupWnd.MinorType.UnitsMessage, cb, null, null).SetUnitsMessageData(new List<DB_HERO_DATA>() { dbHeroData },
                                                                        null,
                                                                        null,
                                                                        heroName //描述資訊
                                                                        );
                    }
                    else
                    {
                        PopupWnd.Create(2559, PopupWnd.MainType.Confirm
                            , PopupWnd.MinorType.ItemExchange, cb).SetItemExchangeData(m_BeSelectItemUnit.m_DBItem, 1, isHero, dbItemData.ItemData.uParam4[0]);
                    }
                }
                else
                {
                    PopupWnd.Create(3006, PopupWnd.MainType.Alert
                        , PopupWnd.MinorType.Message).SetMessageData(1075);
                }

                break;
            case _ITEMDATA_.ITEMTYPE.HERO_EXP:
            case _ITEMDATA_.ITEMTYPE.HERO_LEVEL_UP:
                MainScreenControll.g_Instance.OpenHeroLevelUpWnd(true);
                Destroy(gameObject);
                break;
            case _ITEMDATA_.ITEMTYPE.LABORATORY_ITEM://28
                LaboratoryWnd.Create(BackAction);
                Destroy(gameObject);
                break;
            case _ITEMDATA_.ITEMTYPE.BOSS_KEY://29
                //switch to BossWnd
                int bossNum = GData.PlayerParams.m_Activities.FindAll(data => (data.IsActive(GData.ServerTime)) && (data.type == (uint)DB_ACTIVITY_DATA.FIGHT_BOSS)).Count;
                if (bossNum <= 0)
                {
                    PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(10013);
                }
                else
                {
                    MainScreenControll.g_Instance.PostPacket( new C2M_GetFightBossInfo(), true );
                }
                break;
            case _ITEMDATA_.ITEMTYPE.AP://7
                //體力道具
                PopupWnd.Function cb2 = () =>
                {
                    if (PopupWnd.g_Instance != null)
                    {
                        int num = 0;

                        // Unparsable input sends nothing; any parsed number is sent as is.
                        if (int.TryParse(PopupWnd.g_Instance.m_Value, out num))
                        {
                            var p = new C2M_UseAPItem();
                            p.item = m_BeSelectItemUnit.m_DBItem.lUniqueID;
                            p.nNum = num;

                            MainScreenControll.g_Instance.PostPacket(p);
                        }
                    }
                    return true;
                };

                PopupWnd.Create(2554, PopupWnd.MainType.Confirm
                    , PopupWnd.MinorType.ItemExchange, cb2).SetItemExchangeData(m_BeSelectItemUnit.m_DBItem, 1, 0);
                break;
            case _ITEMDATA_.ITEMTYPE.DRAW_ITEM://30
                // Only draw activities active at server time count, ordered by their target value.
                var tempData1 = GData.PlayerParams.m_Activities.FindAll(data => (data.type == (int)DB_ACTIVITY_DATA.DRAW)
                                                                                && data.IsActive(GData.ServerTime)).OrderBy(x => x.target).ToList();
                var drawActivityList = new List<_DRAWACTIVITY_>();
                foreach (var tar in tempData1)
                {
                    // Resolves each activity's target to its draw-activity definition and skips
                    // targets without one.
                    var drawActivity = _GAMEDATA_<uint, _DRAWACTIVITY_>.GetDataList().FirstOrDefault(x => x.id == tar.target);
                    if (drawActivity != null)
                        drawActivityList.Add(drawActivity);
                }
                if (drawActivityList.Count == 0)
                { ShowNothingShopPage(); return; }
                uint itemId = m_BeSelectItemUnit.m_DBItem.ItemData.id;
                // Draw items are matched to a draw currency by their position in this value list:
                // index 0 to 4 map to the coin types in order. Indexes past 4 keep the Money default.
                var tempData2 = _GAMEDATA_<uint, _GAMEVAL_>.GetData(20251);
                if (tempData2 == null)
                { ShowNothingShopPage(); return; }
                int coinIndex = tempData2.nValues.ToList().IndexOf((int)itemId);
                if (coinIndex == -1)
                { ShowNothingShopPage(); return; }
                var coinType = _DRAWACTIVITY_.CoinType.Money;
                switch (coinIndex)
                {
                    case 0:
                        coinType = _DRAWACTIVITY_.CoinType.PayPoint;
                        break;
                    case 1:
                        coinType = _DRAWACTIVITY_.CoinType.FreePoint;
                        break;
                    case 2:
                        coinType = _DRAWACTIVITY_.CoinType.Money;
                        break;
                    case 3:
                        coinType = _DRAWACTIVITY_.CoinType.Reputation;
                        break;
                    case 4:
                        coinType = _DRAWACTIVITY_.CoinType.Item;
                        break;
                }
                // The item must map to an active draw activity paid with the same coin type;
                // otherwise the nothing-available alert is shown.
                var drawActivity1 = drawActivityList.FirstOrDefault(x => x.eCoinType == coinType);
                if (drawActivity1 == null)
                { ShowNothingShopPage(); return; }

                m_MainScreenControll.DrawOnClick(null);
                MainScreenControll.g_Instance.m_BackEvent.Push(x => BackAction());

                // If the shop window already has pages, the matching draw page is opened directly.
                if (ShopWnd.g_Instance != null && ShopWnd.g_Instance.PageObjList.Count != 0)
                {
                    ShopPageObj po = ShopWnd.g_Instance.PageObjList.FirstOrDefault(x => x.m_Xml.id == drawActivity1.id);

                    if (po != null)
                    {
                        ShopWnd.g_Instance.OnClickShopPageObj(po);
                    }
                }

                Destroy(gameObject);
                break;
            case _ITEMDATA_.ITEMTYPE.EQUIP_LEVEL_UP://32
                EquipMergeWnd.CreateEquipMergeWnd();
                if (EquipMergeWnd.g_Instance != null)
                {
                    // Opens the merge window with its main-equipment picker and makes its back
                    // action return here.
                    EquipMergeWnd.g_Instance.OnClickMainEquip(null);
                    EquipMergeWnd.g_Instance.m_IsBackToItemWnd = true;
                }
                Destroy(gameObject);
                break;
        }
    }

    /// <summary>
    /// Asks how many boxes to open, up to the configured limit, and sends C2M_SendOpenBox with that
    /// count; unparsable input sends nothing. The server reply arrives at SendOpenBoxCallback.
    /// </summary>
    private void ShowPopupWndByOpenBox()
    {
        //計算要開啟寶箱數量
        PopupWnd.Function cb = () =>
        {
            if (PopupWnd.g_Instance != null)
            {
                int num = 0;

                if (int.TryParse(PopupWnd.g_Instance.m_Value, out num))
                {
                    var p = new C2M_SendOpenBox();
                    p.item_uid = m_BeSelectItemUnit.m_DBItem.lUniqueID;
                    p.Number = num;
                    MainScreenControll.g_Instance.PostPacket(p);
                }
            }
            return true;
        };

        int openLimit = _GAMEVAL_.GetTreasureBoxOpenLimit();

        PopupWnd.Create(2554, PopupWnd.MainType.Confirm
                        , PopupWnd.MinorType.ItemExchange, cb).SetItemExchangeData(m_BeSelectItemUnit.m_DBItem
                        , 1, openLimit, string.Format(_STRINGDATA_.GetString(2571), openLimit));
    }

    private void ShowNothingShopPage()
    {
        PopupWnd.Create(3006,
                            PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(2567);
    }

    /// <summary>
    /// Hands over to the stage finder for this item's template ID. The new window is queued hidden
    /// as the next window and loaded through the current window's Leave, or directly if there is
    /// none, and this window is only hidden.
    /// </summary>
    private void OnFindItemBtn(GameObject go)
    {
        if (m_BeSelectItemUnit == null || m_BeSelectItemUnit.m_DBItem == null)
            return;

        m_MainScreenControll.m_NextWnd = FindItemStageWnd.CreateFindItemStageWnd(m_BeSelectItemUnit.m_DBItem.ItemID);
        m_MainScreenControll.m_NextWnd.transform.parent = m_MainScreenControll.transform;
        m_MainScreenControll.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;
        m_MainScreenControll.m_NextWnd.SetActive(false);

        if (m_MainScreenControll.m_NowWnd != null)
        {
            m_MainScreenControll.m_NowWnd.Leave();
        }
        else
        {
            m_MainScreenControll.NextStep();
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Used as the return path from windows opened by the use button.
    /// </summary>
    private void BackAction()
    {
        MainScreenControll.g_Instance.OpenItemWnd();
    }

    /// <summary>
    /// Restores the menu, returns to the main screen when the function window is shown, and
    /// refreshes the item button's new mark before destroying the window.
    /// </summary>
    private void OnBackBtn(GameObject obj)
    {
        this.Back();
        if (MenuWnd.g_Instance != null)
        {
            MenuWnd.g_Instance.SetSettingObjsExclamationMark();
            MenuWnd.g_Instance.SetActive(true);
        }
        if (m_MainScreenControll.m_DisAbleObj[(int)MainScreenControll.DisAbleType.FUNC_WND].activeSelf)
            m_MainScreenControll.OpenMainScreen();


        m_MainScreenControll.m_ExclamationMarkSprites[(int)MainScreenControll.ResetButtonType.ITEM].SetActive(GData.PlayerParams.IsHaveNewItemData() || GData.PlayerParams.IsHaveNewActivityGovernmentData());//未讀表示;
        Destroy(gameObject);
    }

    /// <summary>
    /// Keeps the opened box selected: its unique ID is saved first because SetItemList selects the
    /// first item. Only units currently bound in the pooled rows are searched, so if the box is
    /// gone or not bound, the first item stays selected.
    /// </summary>
    public void SendOpenBoxCallback(M2C_SendOpenBox protocol)
    {
        var tBeUseItemUID = m_BeSelectItemUnit.m_DBItem.lUniqueID;
        this.SetItemList();
        foreach (var r in m_RowListObjS)
        {
            var find = r.selectObjS.FirstOrDefault(rr => rr.m_DBItem != null && rr.m_DBItem.lUniqueID == tBeUseItemUID);
            if (find != null)
            {
                this.ItemUnitClick(find);
                break;
            }
        }
    }

    /// <summary>
    /// Plays the draw dialog of each hero in turn, and each dialog's close callback starts the next
    /// index. If a hero's data is missing, the chain stops there; after the last hero it re-enables
    /// the return button and the function window.
    /// </summary>
    public void ShowDrawDialog(List<DB_HERO_DATA> newBDHeros, int nIndex)
    {
        if (nIndex < newBDHeros.Count)
        {
            var data = _GAMEDATA_<uint, _HERODATA_>.GetData(newBDHeros[nIndex].heroID);
            if (data != null)
            {
                DialogWnd.Create(data.unDrawDialogXID, () => { ShowDrawDialog(newBDHeros, ++nIndex); }, true);
            }
        }
        else if (MainScreenControll.g_Instance != null)
        {
            MainScreenControll.g_Instance.m_DisAbleObj[(int)MainScreenControll.DisAbleType.RETURN_BUTTON].SetActive(true);
            MainScreenControll.g_Instance.m_DisAbleObj[(int)MainScreenControll.DisAbleType.FUNC_WND].SetActive(true);
        }
    }

    public void Refresh()
    {
        this.SetItemList();
    }

    /// <summary>
    /// Matches on template ID rather than unique ID and selects the first bound unit found, if any.
    /// </summary>
    public void SetComerAwardItem(uint itemID)
    {
        foreach (var r in m_RowListObjS)
        {
            var find = r.selectObjS.FirstOrDefault(rr => (rr.m_DBItem != null)
                                                        && (rr.m_DBItem.ItemID == itemID));
            if (find != null)
            {
                this.ItemUnitClick(find);
                break;
            }
        }
    }

    /// <summary>
    /// Ignores the press when no unit is selected or no callback is set.
    /// </summary>
    private void OnClickSelItem()
    {
        if (m_BeSelectItemUnit == null)
            return;

        if (m_OnClickSelItem != null)
            m_OnClickSelItem(m_BeSelectItemUnit);
    }

    /// <summary>
    /// After notifying the callback, clears the marker and m_SelItemDB, then re-runs ItemUnitClick
    /// so the remove button hides and the use button moves back.
    /// </summary>
    public void OnClickRemoveBtn(GameObject obj)
    {
        if (m_OnRemoveSelItem == null)
            return;

        m_OnRemoveSelItem(m_BeSelectItemUnit);
        m_BeSelectItemUnit.m_SelectLabel.text = string.Empty;
        m_BeSelectItemUnit.m_SelectPic.SetActive(false);
        m_SelItemDB = null;

        ItemUnitClick(m_BeSelectItemUnit);
    }
}
