/*
 * Shows a list of items as a scrolling grid of six per row and lets the caller pick one or several
 * of them. Five reused row objects sit under a UIWrapContent, whose onInitializeItem callback maps
 * each row's realIndex to a slice of m_ItemList and binds the units in that row. The slider and
 * the wrap content drive each other's value. Create sets the select limit and the item list before
 * Init builds the sort control and fills the page. Clicks go through ClickOnItem, which acts
 * according to m_nSelectLimit, and results leave through the OnClickItem and OnClickMultiItem
 * events before OnBackBtn destroys the window.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using TELRELIN.Network.Protocols.GameClient.GameServer;

public class SelectItem : BaseWnd
{
    /// <summary>
    /// Only one window exists at a time, and Create returns this instance while it is set.
    /// </summary>
    public static SelectItem g_Instance = null;

    public UIGrid m_ItemGrid = null;
    public UIScrollView m_Scroll = null;
    public UISlider m_Slider = null;
    public UILabel m_ItemNum = null;

    public GameObject m_NumberObj = null;
    OrderObject m_OrderObject = null;

    public GameObject m_OKBtn = null;// 确认按钮

    [HideInInspector]
    public GameObject m_LastWnd = null;

    public List<ItemUnit> m_ItemUnitList = new List<ItemUnit>();
    [HideInInspector]
    public List<DB_ITEM_DATA> m_ItemList = new List<DB_ITEM_DATA>();
    public List<DB_ITEM_DATA> m_NowSelectItemLists = new List<DB_ITEM_DATA>();

    // 选择
    public int m_nSelectLimit = 1;  // 是否为选择模式,数字代表限制的最大选择数量

    // 点击触发按下状态
    public event Action<SelectItem, ItemUnit> OnClickItem = null;

    // 点击对话窗口确定
    public event Action<SelectItem, DB_ITEM_DATA[]> OnClickMultiItem = null;
    /// <summary>
    /// Picked items for multi-select, in the order they were picked. An item's position plus one is
    /// the number shown on its unit, and the whole list is handed to OnClickMultiItem.
    /// </summary>
    protected List<DB_ITEM_DATA> m_NowSelectList = new List<DB_ITEM_DATA>();

    public event Action OnBackAction = null;

    /// <summary>
    /// The five row objects made in Awake are reused for whichever rows are scrolled into view, so
    /// any loop over them reaches only the units that are currently bound.
    /// </summary>
    protected List<ItemRowList> m_RowListObjS = new List<ItemRowList>();

    public UIWrapContent m_WrapContent;

    protected const int ROW_OBJ_CNT = 5;

    public GameObject m_TmpFragmentGrid;
    public UILabel m_NullItemLabel;

    /// <summary>
    /// Rows needed at six items per row, rounded up: 13 items give 2 remainder 1, so 3 rows. An
    /// empty list gives 0 rows.
    /// </summary>
    protected int rowCount
    {
        get
        {
            int nRemainder = 0;
            int nDivValue = Math.DivRem(m_ItemList.Count, 6, out nRemainder);
            if (nRemainder > 0)
                nDivValue++;
            if (nDivValue < 0)
                nDivValue = 1;
            return nDivValue;
        }
    }

    protected void Awake()
    {
        for (int i = 0; i < 5; i++)
        {
            // Each row reports clicks to ClickOnItem and drags the same scroll view, so all rows
            // scroll together.
            ItemRowList _itemRow = ItemRowList.Create(m_WrapContent.transform, new Vector3(-300f, 0f, -2f), 1);
            _itemRow.name = "ItemRowList" + i;
            _itemRow.m_Drag.scrollView = m_Scroll;
            _itemRow.OnClickObj += ClickOnItem;
            m_RowListObjS.Add(_itemRow);
        }

        m_WrapContent.cullContent = false;
        m_WrapContent.hideInactive = false;
        m_WrapContent.onInitializeItem = (GameObject go, int wrapIndex, int realIndex, bool init) =>
        {
            if (init)
            {
                go.SetActive(true);
                return;
            }

            // maxIndex stays 0 and realIndex counts down, so realIndex 0 shows items 0 to 5, -1
            // shows items 6 to 11, and -2 shows items 12 to 17.
            int nIndex = -(realIndex - m_WrapContent.maxIndex) * 6;

            // Rows past the last item are hidden. With 13 items minIndex is -3, and realIndex -3
            // gives a start of 18, which is past the end.
            if (m_ItemList.Count == 0 || nIndex >= m_ItemList.Count || realIndex > m_WrapContent.maxIndex
                || realIndex < m_WrapContent.minIndex)
            {
                // 配置 最大 最小之外应 为非激活状态
                go.SetActive(false);
                return;
            }
            go.SetActive(true);
            ItemRowList _itemRow = go.GetComponent<ItemRowList>();
            if (_itemRow == null)
                return;

            for (int i = 0; i < _itemRow.selectObjS.Length; ++i)
            {
                ItemUnit _itemUnit = _itemRow.selectObjS[i];
                DB_ITEM_DATA _dbItemData = null;

                // The last row may be partial, and units beyond the end of the list get no data,
                // so they are cleared and hidden.
                if (i + nIndex < m_ItemList.Count)
                    _dbItemData = m_ItemList[i + nIndex];

                if (_dbItemData == null)
                {
                    // 重置状态
                    _itemUnit.ResetData();
                    _itemUnit.SetActive(false);

                    continue;
                }

                _itemUnit.SetActive(true);
                _itemUnit.SetData(_dbItemData, ClickOnItem, true);
                // A long press opens the detail popup instead of selecting the item.
                _itemUnit.m_PressFunc = OnItemDetail;
            }

            _itemRow.m_Grid.repositionNow = true;
            // Rebinding a row clears its units' selection marks, so the numbers are applied again
            // from the selection list.
            UpdateSelectList();

            return;
        };

        // The slider and the wrap content update each other in both directions, so dragging either
        // one moves the other.
        m_WrapContent.onValueChange = () =>
        {
            m_Slider.value = m_WrapContent.value;
            return;
        };

        // 上限为0时为不可滑动状态
        m_WrapContent.maxIndex = 0;
        m_WrapContent.minIndex = -1;

        m_Slider.alpha = 0;
        m_Slider.value = 0;

        m_Slider.onChange.Add(new EventDelegate(delegate
        {
            m_WrapContent.SetViewValue(m_Slider.value);
        }));
    }

    // Use this for initialization
    protected override void Start()
    {
    }

    static public SelectItem Create(Transform tParent, Vector3 vPos, int nLimit, List<DB_ITEM_DATA> dbItemDataList)
    {
        // A second call returns the open window unchanged, and the new limit and list are not
        // applied.
        if (g_Instance != null)
            return g_Instance;

        g_Instance = GData.dataLoadManager.LoadUI<SelectItem>("THSGUIEx/ItemWnd/SelectItem", true);

        GameMainObject.InitTransform(tParent, g_Instance.transform, vPos);

        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
        // OnBackBtn is pushed so the back control can close this window. OnBackBtn pops it again
        // when it is called with null.
        g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.OnBackBtn);

        g_Instance.SetActive(true);

        // The limit and the list must be set before Init, because Init reads both.
        g_Instance.m_nSelectLimit = nLimit;
        g_Instance.m_ItemList = dbItemDataList;
        g_Instance.Init();

        return g_Instance;
    }

    public void HideOrderObject()
    {
        m_OrderObject.SetActive(false);
        // Hiding the sort control falls back to ascending order by the first entry of uParam1.
        m_ItemList = m_ItemList.OrderBy(x => x.ItemData.uParam1[0]).ToList();
        UpdatePage(m_ItemList);
    }

    private void Init()
    {
        m_OKBtn.SetActive(false);

        // The OK button appears only in multi-select mode. With a limit of 0 or 1, the click
        // itself completes the choice.
        if (m_nSelectLimit > 1)
            m_OKBtn.SetActive(true);

        UIEventListener.Get(m_OKBtn).onClick = ClickOK;

        // The sort control calls UpdatePage back when the order changes.
        m_OrderObject = OrderObject.Create(transform, new Vector3(539.12f, 228.8f, -100.0f), OrderObject.OrderType.Item, UpdatePage);

        UpdatePage();
    }

    public void UpdatePage()
    {
        // Reorders the stored list through the sort control, keeps the result, and then redraws.
        m_ItemList = m_OrderObject.GetItemOrderList(m_ItemList);
        UpdatePage(m_ItemList);
    }

    // 页签显示设置 
    public void UpdatePage(List<DB_ITEM_DATA> dbItemDataList)
    {
        // An empty list hides every row and shows the empty label.
        m_WrapContent.minIndex = -rowCount;

        m_WrapContent.Reset();
        m_Slider.value = 0;

        // The count label reads m_ItemList, while the empty label reads the argument.
        m_ItemNum.text = m_ItemList.Count.ToString();
        m_NullItemLabel.SetActive(dbItemDataList.Count <= 0);

        // Scroll state is set up 0.1 seconds later in ResetPositionCon.
        StartCoroutine(ResetPositionCon());
    }

    IEnumerator ResetPositionCon()
    {
        // 合适的滑块值设定应该大于0
        m_Slider.value = 0.1f;
        yield return new WaitForSeconds(0.1f);

        // Three full rows hold 18 items. With more than 18 items the slider shows and rows are
        // recycled. With 13 to 18 items the view scrolls without a visible slider. With 12 or
        // fewer items, which is two rows, the view does not scroll.
        bool overPanel = m_ItemList.Count > 18;

        if (m_ItemList.Count > 12)
        {
            m_Slider.SetActive(overPanel);
            m_Slider.alpha = 1;
            m_Scroll.enabled = true;
        }
        else
        {
            m_Slider.alpha = 0;
            m_Scroll.enabled = false;
        }

        m_WrapContent.canUpdateItem = overPanel;

        m_Slider.value = 0;
        m_Scroll.ResetPosition();
    }

    private bool m_PressFlag = false;

    protected void ClickOnItem(ItemUnit itemObj)
    {
        if (itemObj == null)
            return;

        // OnItemDetail sets this flag on a long press, so the click that ends the press is ignored
        // here once.
        if (m_PressFlag)
        {
            m_PressFlag = false;
            return;
        }

        // A limit of 0 only reports the click and keeps the window open.
        if (m_nSelectLimit == 0)
        {
            if (OnClickItem != null)
                OnClickItem(this, itemObj);
        }
        else if (m_nSelectLimit == 1)
        {
            // A limit of 1 reports the pick and closes the window, but only when a handler is
            // attached. Otherwise only the highlight frame moves.
            if (OnClickItem != null)
            {
                OnClickItem(this, itemObj);
                OnBackBtn(null);
            }
        }
        else
        {
            // Multi-select toggles: a second click on a selected item removes it, and new picks
            // are ignored once the limit is reached. The list keeps the items, not the recycled
            // row units, and its order drives the numbers shown on each unit.
            if (m_NowSelectList.Contains(itemObj.m_DBItem))
            {
                m_NowSelectList.Remove(itemObj.m_DBItem);
                itemObj.SetMutiCancelSelect();
            }
            else if (m_NowSelectList.Count < m_nSelectLimit)
                m_NowSelectList.Add(itemObj.m_DBItem);
        }

        // The highlight frame and the numbers are refreshed in every mode.
        UpdateSelectFrame(itemObj);
        UpdateSelectList();
    }

    protected void UpdateSelectFrame(ItemUnit unit)
    {
        foreach (var itemRow in m_RowListObjS)
        {

            foreach (var itemUnit in itemRow.selectObjS)
            {
                if (itemUnit.m_DBItem == null)
                    continue;

                // Units are matched by ItemID, so every unit of the same item kind gets the frame,
                // not only the unit that was clicked.
                itemUnit.m_BeSelectFramePic.SetActive(unit.m_DBItem.ItemID == itemUnit.m_DBItem.ItemID);
            }
        }
    }

    protected void UpdateSelectList()
    {
        // While the equipment merge window is open, units show merge cost counts instead of
        // selection numbers.
        if (EquipMergeWnd.g_Instance != null)
            this.ShowEquipMerge();
        else
        {
            foreach (var itemRow in m_RowListObjS)
            {
                foreach (var unit in itemRow.selectObjS)
                {
                    unit.SetMutiCancelSelect();

                    if (unit.m_DBItem == null)
                        continue;

                    // Matching is by ItemID, and IndexOf finds the first matching pick, so entries
                    // of one item kind share that pick's number.
                    var matchUnit = m_NowSelectList.Find(x => x != null && x.ItemID == unit.m_DBItem.ItemID);
                    if (matchUnit != null)
                    {
                        int nIndex = m_NowSelectList.IndexOf(matchUnit);

                        if (nIndex != -1)
                            unit.SetMutiSelect(nIndex + 1);
                    }
                }
            }
        }
    } // 更新多重复选列表，包括高亮与数量标识

    protected void ClickOK(GameObject go)
    {
        // Hands over the picked items in pick order, then closes the window.
        if (OnClickMultiItem != null)
            OnClickMultiItem(this, m_NowSelectList.ToArray());
        if (OnBackAction != null)
            OnBackAction();

        this.OnBackBtn(null);
    }

    //---------------------------------------------------------------------
    public void OnItemDetail(ItemUnit itemObj)
    {
        if (itemObj == null)
            return;

        DB_ITEM_DATA dbItemData = itemObj.m_DBItem;

        // Makes ClickOnItem ignore the click that follows this press.
        m_PressFlag = true;
        string str = dbItemData.ItemData.pName + "\n" + dbItemData.ItemData.pComment;
        var wnd = PopupWnd.Create(4900, PopupWnd.MainType.Confirm, PopupWnd.MinorType.UnitsMessage, null, null, null);
        wnd.SetUnitsMessageData(new DB_ITEM_DATA[] { dbItemData }, str);
    }

    //---------------------------------------------------------------------
    public void OnBackBtn(GameObject obj)
    {
        // A null sender means the call came from code, such as ClickOK or a single pick, so the
        // back handler pushed in Create is removed here.
        if (obj == null)
        {
            m_MainScreenControll.m_BackEvent.Pop();
        }

        // Closing also hides parts of the hero level-up and equipment merge windows when they are
        // open.
        if (HeroLevelUpWnd.g_Instance != null)
        {
            HeroLevelUpWnd.g_Instance.m_NullMergeEquip.gameObject.SetActive(false);
            HeroLevelUpWnd.g_Instance.m_TopObject.SetActive(false);
        }

        // 清空 MergeWnd 的被选择装备Trans
        if (EquipMergeWnd.g_Instance != null)
        {
            EquipMergeWnd.g_Instance.m_SelectEquipWndTrans.SetActive(false);
            EquipMergeWnd.g_Instance.ComputeAllMergeEXP();
        }

        Destroy(this.gameObject);
    }

    /// <summary>
    /// Labels read committed count over owned count, so 3 taken from a stack of 10 shows 3/10.
    /// </summary>
    public void SetNumForHeroLevelUp(int num)
    {
        foreach (var itemRow in m_RowListObjS)
        {
            foreach (var itemUnit in itemRow.selectObjS)
            {
                if (itemUnit.m_DBItem == null)
                    continue;

                // Every unit with data gets the same committed count.
                itemUnit.SetNumberLabel(num + "/" + itemUnit.m_DBItem.Num);
            }
        }
    }

    public void SetAllUnitNumForHeroLevel(List<DB_ITEM_DATA> dbItemDataList)
    {
        // With no list nothing is committed, so every label is reset to 0 over the stack size.
        if (dbItemDataList == null || !dbItemDataList.Any())
        {
            this.SetOnTopCancel();
            return;
        }

        foreach (var itemRow in m_RowListObjS)
        {
            foreach (var itemUnit in itemRow.selectObjS)
            {
                if (itemUnit.m_DBItem == null)
                    continue;

                // Units are matched by lUniqueID, so each stack shows only its own count, and a
                // unit with no match shows 0.
                DB_ITEM_DATA itemdata = dbItemDataList.Find(data => data.lUniqueID == itemUnit.m_DBItem.lUniqueID);

                itemUnit.SetNumberLabel((itemdata == null ? 0 : itemdata.Num) + "/" + itemUnit.m_DBItem.Num);
            }
        }
    }

    public void UpDataItemUnit()
    {
        foreach (var itemRow in m_RowListObjS)
        {
            foreach (var itemUnit in itemRow.selectObjS)
            {
                if (itemUnit.m_DBItem == null)
                    continue;

                DB_ITEM_DATA db_data = new DB_ITEM_DATA();
                // Each bound unit is reloaded from the player's current items by lUniqueID. A
                // stack that is now at 0 is hidden, and a unit with no entry keeps its old data.
                if (GData.PlayerParams.m_Items.TryGetValue(itemUnit.m_DBItem.lUniqueID, out db_data))
                {
                    if (db_data.Num == 0)
                    {
                        itemUnit.SetActive(false);
                        continue;
                    }

                    itemUnit.SetData(db_data, ClickOnItem, true);
                }
            }

            itemRow.m_Grid.repositionNow = true;
        }

        // Rebinding clears the selection marks, so they are drawn again.
        UpdateSelectList();
    }

    public void SetItemUnitBtnAction(long itemlID, Action<ItemUnit> action)
    {
        if (action == null)
            return;

        foreach (var itemRow in m_RowListObjS)
        {
            foreach (var itemUnit in itemRow.selectObjS)
            {
                // Only units currently bound to that lUniqueID get the action, and a null action
                // changes nothing.
                if (itemUnit.m_DBItem == null || itemUnit.m_DBItem.lUniqueID != itemlID)
                    continue;

                itemUnit.SetBtnAction(action);
            }
        }
    }

    public void SetOnTopCancel()
    {
        foreach (var itemRow in m_RowListObjS)
        {
            foreach (var itemUnit in itemRow.selectObjS)
            {
                if (itemUnit.m_DBItem == null)
                    continue;

                // Shows a committed count of 0 for every bound unit.
                itemUnit.SetNumberLabel("0/" + itemUnit.m_DBItem.Num);
            }
        }
    }

    /// <summary>
    /// 装备熔炼界面 显示选择物品 的方法
    /// </summary>
    private void ShowEquipMerge()
    {
        if (EquipMergeWnd.g_Instance == null)
            return;

        foreach (var itemRow in m_RowListObjS)
        {
            foreach (var itemUnit in itemRow.selectObjS)
            {
                if (itemUnit.m_DBItem == null)
                    continue;

                // Costs are matched by ItemID, and a unit with no cost entry shows 0 over its
                // stack size.
                var matchUnit = EquipMergeWnd.g_Instance.CostItems.Find(x => x.itemData != null && x.itemData.ItemID == itemUnit.m_DBItem.ItemID);
                if (matchUnit != null)
                {
                    itemUnit.SetNumberLabel(matchUnit.costNum + "/" + itemUnit.m_DBItem.Num);
                }
                else
                {
                    itemUnit.SetNumberLabel("0/" + itemUnit.m_DBItem.Num);
                }
            }
        }
    }
}
