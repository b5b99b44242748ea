/*
 * Shows the player's equipment in a grid that can be filtered and sorted, and reports the piece or
 * pieces the user picks through events and callbacks. Create loads the window, stores the mode,
 * selection limit and source list, then calls Init. Init wires the job and element icons to the
 * filter toggles and restores the last filters from PlayerPrefs. Each filter change runs
 * GetSelectEquipListToUpdatePage, which narrows m_EquipList by job and then by element into
 * m_NowSelectHeroLists. UpdatePage then has the OrderObject sort that into m_OrderEquipList and
 * resets the UIWrapContent, whose callback fills a small pool of row objects from it as the view
 * scrolls. Clicks either fire a single-pick event or toggle entries in m_NowSelectDBEquipList,
 * which ClickOK sends out, and in the detail mode item fragments are listed in a separate grid
 * that is scrolled by hand.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

// 装备选择界面脚本
public class SelectEquip : BaseWnd
{
    /// <summary>
    /// PlayerPrefs keys for the last job and element filters. Init reads them with defaults 0 and
    /// -1, and the select methods write 0 or -1 back when a filter is turned off.
    /// </summary>
    public const string SELECT_EQUIP_JOB = "TBS-SelectEquipJobKey";
    public const string SELECT_EQUIP_ATTR = "TBS-SelectEquipAttributesKey";

    public UIGrid m_EquipsGrid;
    public UISprite m_Line;
    public UIGrid m_FragmentsGrid;
    public UIScrollView m_Scroll;
    public UISlider m_Slider;
    public GameObject m_NumberObj;
    public UILabel m_TipText;
    public UILabel m_EquipNum;

    /// <summary>
    /// Init maps each icon to a filter by its sprite name, so the names must still be the plain
    /// ones at that point. The filter methods later add and strip a "_Bright" suffix on the chosen
    /// icon.
    /// </summary>
    public UISprite[] m_JobIcon = new UISprite[6];
    public UISprite[] m_ParamIcon = new UISprite[6];

    //处理每个outgrid中的order
    OrderObject m_OrderObject;

    // 选择回调
    public event Action<SelectEquip, DB_EQUIP_DATA> OnSetData;
    /// <summary>
    /// OnClickItem, OnEmpty and OnClickMultiItem are set to null right after they fire, so a
    /// subscriber hears only the first pick. OnClickChangeEquip is a plain field: it is never
    /// cleared here and fires on every single-mode click.
    /// </summary>
    public event Action<SelectEquip, EquipUnit> OnClickItem;
    public Action<SelectEquip, EquipUnit> OnClickChangeEquip;
    public event Action<SelectEquip, EquipUnit> OnDragItem;
    public event Action<SelectEquip, EquipUnit> OnEmpty;
    public event Action<SelectEquip, DB_EQUIP_DATA[]> OnClickMultiItem;
    public event Action OnClose;
    public event Action ClearMultiSelect;
    public enum CreateType : byte
    {
        None,

        EquipExceed, //装备超越
        EquipMerge, //装备融合
        EquipUpgrade, //装备突破
        EquipUpdateElement,//进化附魂
        EquipDetail,  //装备详细
        EquipSell,   //出售
        EquipDisintegration,//分解
    }

    public GameObject m_OKBtn;
    public GameObject m_SelectAllEquipBtn;
    public UILabel m_NullEquipLabel;
    /// <summary>
    /// Holds every unit of the pooled rows and is rebuilt in UpdatePage. Units are reused as the
    /// view scrolls, so the data a unit holds changes with its position.
    /// </summary>
    public List<EquipUnit> m_EquipUnitList = new List<EquipUnit>();
    private List<FragmentExchangeUnit> m_FragmentsUnitList = new List<FragmentExchangeUnit>();
    [HideInInspector]
    public List<DB_EQUIP_DATA> m_EquipList = new List<DB_EQUIP_DATA>(); // 拥有的装备数据
    /// <summary>
    /// m_NowSelectHeroLists after the OrderObject has sorted it. The wrap content callback reads
    /// items from this list by index.
    /// </summary>
    [HideInInspector]
    public List<DB_EQUIP_DATA> m_OrderEquipList = new List<DB_EQUIP_DATA>();
    /// <summary>
    /// Equipment left after the job and element filters, before sorting.
    /// </summary>
    public List<DB_EQUIP_DATA> m_NowSelectHeroLists = new List<DB_EQUIP_DATA>();
    //使用的时候根据传入的参数选择需要的装备类型
    private SortedList<int, bool> m_EquipTypeSelects = new SortedList<int, bool>();
    /// <summary>
    /// Both maps start with each key registered in Init set to false. The select methods keep at
    /// most one key true in each map.
    /// </summary>
    private SortedList<int, bool> m_EquipParamTypeSelects = new SortedList<int, bool>();


    /// <summary>
    /// A value of 1 puts ClickOnItem in single-pick mode. Any other value turns on toggling and
    /// makes Init show the OK button.
    /// </summary>
    public int m_nSelectLimit = 1; // 可以选择返回装备的个数上限
    [HideInInspector]
    public GameObject m_LastWnd;//重新加载窗口dump用
    private CreateType m_CreateType;//显示内容

    /// <summary>
    /// Multi-select picks in click order, capped at m_nSelectLimit. ClickOK sends a copy of this
    /// list, and each unit's selection badge index is its entry's position here.
    /// </summary>
    public List<DB_EQUIP_DATA> m_NowSelectDBEquipList = new List<DB_EQUIP_DATA>();
    private List<DB_ITEM_DATA> m_NowFragmentLists = new List<DB_ITEM_DATA>();
    //***物品类型相关的参数
    private int m_JobKey;
    private int m_AttributesKey;
    private int m_LastIdx;//重新加载窗口dump用
    [HideInInspector]
    public DB_EQUIP_DATA m_SelectDBEquip;
    //优化相关参数
    private bool m_LoopFlag;
    private Coroutine m_MakeUnitCoroutine;
    /// <summary>
    /// Sets both the number of pooled row objects and the row stride. Row data is read in steps of
    /// ROW_OBJ_CNT + 1, that is 6 items per row, from 5 pooled rows.
    /// </summary>
    protected const int ROW_OBJ_CNT = 5;
    //矩阵列表优化
    public UIWrapContent m_WrapContent;
    /// <summary>
    /// Rounds the item count up to whole rows of 6. For example, 13 items gives 2 remainder 1, so 3
    /// rows; 12 items gives 2 rows; an empty list gives 0.
    /// </summary>
    protected int rowCount
    {
        get
        {
            int remainder;
            int div = Math.DivRem(m_OrderEquipList.Count, ROW_OBJ_CNT + 1, out remainder);
            if (remainder > 0)
            {
                div++;
            }
            if (div < 0)
            {
                div = 1;
            }
            return div;
        }
    }
    /// <summary>
    /// Filled once in Awake. UpdatePage rebuilds m_EquipUnitList from these rows' units.
    /// </summary>
    protected List<EquipRowList> m_RowListObjS = new List<EquipRowList>();

    public GameObject m_TmpFragmentGrid;
    #region-----Loop-----
    /// <summary>
    /// Builds the row pool and wires the wrap content and the slider. This must run before
    /// UpdatePage, which reads m_RowListObjS and drives m_WrapContent.
    /// </summary>
    protected void Awake()
    {
        for (int i = 0; i < ROW_OBJ_CNT; i++)
        {
            EquipRowList obj = EquipRowList.Create(m_WrapContent.transform, new Vector3(-300, 0, -2), false);
            obj.name = "EquipRowList" + i;
            obj.m_Drag.scrollView = m_Scroll;
            //处理每个cell的点击事件
            obj.OnClickObj += ClickOnItem;
            m_RowListObjS.Add(obj);
        }
        m_WrapContent.cullContent = false;
        m_WrapContent.hideInactive = false;
        // Called by the wrap content for each row as it recycles. The init call only activates the
        // row; later calls map the row's realIndex to a slice of m_OrderEquipList and load each
        // unit of that slice.
        m_WrapContent.onInitializeItem = (GameObject go, int wrapIndex, int realIndex, bool init) =>
        {
            if (init)
            {
                go.SetActive(true);
                return;
            }
            // realIndex counts down from maxIndex 0, so each step down moves 6 items forward. For
            // example, realIndex -2 gives id 12, and that row shows items 12 to 17.
            int id = -(realIndex - m_WrapContent.maxIndex) * (ROW_OBJ_CNT + 1);
            // Hides a row that starts past the list end or lies outside the range UpdatePage set.
            // For example, with 13 items minIndex is -3, so realIndex -3 gives id 18, which is at
            // least 13, and the row is hidden.
            if (m_OrderEquipList.Count == 0 || id >= m_OrderEquipList.Count || realIndex > m_WrapContent.maxIndex || realIndex < m_WrapContent.minIndex)
            {
                go.SetActive(false);
                return;
            }
            go.SetActive(true);
            EquipRowList row = go.GetComponent<EquipRowList>();
            if (row == null)
            {
                return;
            }
            for (int j = 0; j < row.selectObjS.Length; j++)
            {
                EquipUnit item = row.selectObjS[j];
                DB_EQUIP_DATA data = null;
                // In the last, partial row the slots past the list end get no data and are reset
                // and hidden.
                if (j + id < m_OrderEquipList.Count)
                {
                    data = m_OrderEquipList[j + id];
                }
                if (data == null)
                {
                    item.ResetData();
                    item.SetActive(false);
                }
                else
                {
                    item.SetActive(true);
                    item.SetData(data);
                    //标签是数值
                    item.OrderLabel((OrderObject.EquipOrderType)m_OrderObject.m_Index);
                    SetUnitExclamationMarkAndNewIcon(item);
                }
            }
            row.m_Grid.repositionNow = true;
            // Recycled units now hold other equipment, so the multi-select badges are applied
            // again from the selection list.
            UpdateUnitMutiSelect(m_NowSelectDBEquipList.LastOrDefault());
            UpdateSelectFrame();
        };
        // The slider and the wrap content drive each other: scrolling the view moves the slider,
        // and moving the slider calls SetViewValue.
        m_WrapContent.onValueChange = () =>
        {
            m_Slider.value = m_WrapContent.value;
        };
        // Until a list is loaded, the range covers only realIndex 0 and -1. UpdatePage later sets
        // minIndex to -rowCount.
        m_WrapContent.maxIndex = 0;
        m_WrapContent.minIndex = -1;
        ////处理滑动条，调节整个可视化的装备数量
        m_Slider.alpha = 0;
        m_Slider.value = 0;
        m_Slider.onChange.Add(new EventDelegate(() =>
        {
            m_WrapContent.SetViewValue(m_Slider.value);
        }));
    }
    #endregion

    // fisrt Init
    protected override void Init()
    {
        // Called by Create after the mode, limit and source list are set. The final
        // SelectEquipList call filters m_EquipList and builds the page, so Init depends on those
        // fields.
        UIEventListener.Get(m_OKBtn).onClick += ClickOK;
        UIEventListener.Get(m_SelectAllEquipBtn).onClick = SelectAllEquipList;
        m_OrderObject = OrderObject.Create(transform, new Vector3(540, 230, -30), OrderObject.OrderType.Equip, UpdatePage);
        foreach (var item in m_JobIcon)
        {
            if (item.spriteName == "Archer")
            {
                m_EquipTypeSelects.Add((int)OrderObject.EquipOrderType.HeroArcher, false);
                UIEventListener.Get(item.gameObject).onClick = (GameObject go) =>
                    {
                        SelectEquipList(OrderObject.EquipOrderType.HeroArcher);
                    };
            }
            else if (item.spriteName == "Caster")
            {
                m_EquipTypeSelects.Add((int)OrderObject.EquipOrderType.HeroMaster, false);
                UIEventListener.Get(item.gameObject).onClick = (GameObject go) =>
                    {
                        SelectEquipList(OrderObject.EquipOrderType.HeroMaster);
                    };
            }
            else if (item.spriteName == "Pope")
            {
                m_EquipTypeSelects.Add((int)OrderObject.EquipOrderType.HeroBishop, false);
                UIEventListener.Get(item.gameObject).onClick = (GameObject go) =>
                    {
                        SelectEquipList(OrderObject.EquipOrderType.HeroBishop);
                    };
            }
            else if (item.spriteName == "Priest")
            {
                m_EquipTypeSelects.Add((int)OrderObject.EquipOrderType.HeroSage, false);
                UIEventListener.Get(item.gameObject).onClick = (GameObject go) =>
                    {
                        SelectEquipList(OrderObject.EquipOrderType.HeroSage);
                    };
            }
            else if (item.spriteName == "Rider")
            {
                m_EquipTypeSelects.Add((int)OrderObject.EquipOrderType.HeroKnight, false);
                UIEventListener.Get(item.gameObject).onClick = (GameObject go) =>
                    {
                        SelectEquipList(OrderObject.EquipOrderType.HeroKnight);
                    };
            }
            else if (item.spriteName == "Saber")
            {
                m_EquipTypeSelects.Add((int)OrderObject.EquipOrderType.HeroWarrior, false);
                UIEventListener.Get(item.gameObject).onClick = (GameObject go) =>
                    {
                        SelectEquipList(OrderObject.EquipOrderType.HeroWarrior);
                    };
            }
            item.alpha = 1;
        }
        foreach (var item in m_ParamIcon)
        {
            if (item.spriteName == "Light")
            {
                m_EquipParamTypeSelects.Add((int)OrderObject.EquipParamType.LIGHT, false);
                UIEventListener.Get(item.gameObject).onClick = (GameObject go) =>
                    {
                        SelectEquipList(OrderObject.EquipParamType.LIGHT);
                    };
            }
            else if (item.spriteName == "Dark")
            {
                m_EquipParamTypeSelects.Add((int)OrderObject.EquipParamType.DARK, false);
                UIEventListener.Get(item.gameObject).onClick = (GameObject go) =>
                    {
                        SelectEquipList(OrderObject.EquipParamType.DARK);
                    };
            }
            else if (item.spriteName == "Water")
            {
                m_EquipParamTypeSelects.Add((int)OrderObject.EquipParamType.WATER, false);
                UIEventListener.Get(item.gameObject).onClick = (GameObject go) =>
                    {
                        SelectEquipList(OrderObject.EquipParamType.WATER);
                    };
            }
            else if (item.spriteName == "Fire")
            {
                m_EquipParamTypeSelects.Add((int)OrderObject.EquipParamType.FIRE, false);
                UIEventListener.Get(item.gameObject).onClick = (GameObject go) =>
                    {
                        SelectEquipList(OrderObject.EquipParamType.FIRE);
                    };
            }
            else if (item.spriteName == "None")
            {
                m_EquipParamTypeSelects.Add((int)OrderObject.EquipParamType.NONE, false);
                UIEventListener.Get(item.gameObject).onClick = (GameObject go) =>
                    {
                        SelectEquipList(OrderObject.EquipParamType.NONE);
                    };
            }
            else if (item.spriteName == "Thunder")
            {
                m_EquipParamTypeSelects.Add((int)OrderObject.EquipParamType.ELECTRICAL, false);
                UIEventListener.Get(item.gameObject).onClick = (GameObject go) =>
                    {
                        SelectEquipList(OrderObject.EquipParamType.ELECTRICAL);
                    };
            }
            item.alpha = 1;
        }
        // While the tutorial window exists, the saved filters are overwritten with the no-filter
        // values before they are read.
        if (TutorialWnd.g_Instance != null)
        {
            //默认选中
            PlayerPrefs.SetInt(SELECT_EQUIP_JOB, 0);
            PlayerPrefs.SetInt(SELECT_EQUIP_ATTR, -1);
        }
        m_JobKey = PlayerPrefs.GetInt(SELECT_EQUIP_JOB, 0);
        m_AttributesKey = PlayerPrefs.GetInt(SELECT_EQUIP_ATTR, -1);
        // The job is restored with flag false, so only the element call below rebuilds the list,
        // once both filters are set. Each call toggles a key from false, so a restored key becomes
        // true. A saved value that matches no registered key leaves that map all false.
        SelectEquipList((OrderObject.EquipOrderType)m_JobKey, false);
        SelectEquipList((OrderObject.EquipParamType)m_AttributesKey, true);
        // Only multi-select windows need the OK button; single-pick mode reports through the click
        // itself.
        if (m_nSelectLimit != 1)
        {
            m_OKBtn.SetActive(true);
        }
    }

    /// <summary>
    /// Adds the mode-specific marks to one visible unit. Units that are inactive or hold no data
    /// are skipped, because the pool holds hidden spare units.
    /// </summary>
    private void SetUnitExclamationMarkAndNewIcon(EquipUnit _equipUnit)
    {
        if (_equipUnit == null || _equipUnit.m_DBEquipData == null)
            return;
        if (!_equipUnit.gameObject.activeSelf)
            return;
        _equipUnit.OrderLabel((OrderObject.EquipOrderType)m_OrderObject.m_Index);
        switch (m_CreateType)
        {
            case CreateType.EquipDetail:
                if (GData.PlayerParams.IsNewEquip(_equipUnit.m_DBEquipData))
                    _equipUnit.ShowNew();
                break;
            case CreateType.EquipExceed:
                _equipUnit.SetExclamationMark(GData.PlayerParams.CheckCanEquipExceed(_equipUnit.m_DBEquipData));
                break;
            case CreateType.EquipMerge:
                //因为进入这个需要选择一个装备，所以_equip必定不为空
                if (EquipMergeWnd.g_Instance == null || m_nSelectLimit == 1)
                    break;
                DB_EQUIP_DATA mergedEquip = EquipMergeWnd.g_Instance.m_Equip;
                if (mergedEquip == null)
                    break;
                DB_EQUIP_DATA curEquip = _equipUnit.m_DBEquipData;
                // The same equipment ID shows the 200 label, the same growth formula shows 150,
                // and any other case hides the label.
                if (curEquip.uEquipID == mergedEquip.uEquipID)
                {
                    _equipUnit.SetAddExpLabel(true, 200);
                }
                else if (curEquip.EquipData.cGrowUpFormula == mergedEquip.EquipData.cGrowUpFormula)
                {
                    _equipUnit.SetAddExpLabel(true, 150);
                }
                else
                {
                    _equipUnit.SetAddExpLabel(false, 0);
                }
                break;
            case CreateType.EquipUpgrade:
                _equipUnit.SetExclamationMark(GData.PlayerParams.IsEquipCanUpgrade(_equipUnit.m_DBEquipData));
                break;
            case CreateType.EquipDisintegration:
                var noAssignWeaponList = GData.PlayerParams.GetNoSetEquipS();
                DB_EQUIP_DATA tempEquipData = _equipUnit.m_DBEquipData;
                // A unit is greyed when it is not in the GetNoSetEquipS list or when the top bit
                // of its flag is set.
                bool bBlackSmith = !noAssignWeaponList.Any(x => x.lUniqueID == tempEquipData.lUniqueID)
                    || ((tempEquipData.flag & 0x80000000u) != 0);

                _equipUnit.m_EquipPic.color = bBlackSmith ? Color.gray : Color.white;
                _equipUnit.m_RankpPic.color = bBlackSmith ? Color.gray : Color.white;
                _equipUnit.m_Background.color = bBlackSmith ? Color.gray : Color.white;
                if (bBlackSmith)
                {
                    // Clicks on a greyed unit go to ClickOnEmptyItem and OnEmpty, not to the
                    // normal selection path.
                    _equipUnit.m_ClickFunc = ClickOnEmptyItem;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Applies the per-unit marks to every pooled unit in m_EquipUnitList; the single-unit overload
    /// skips empty or hidden ones.
    /// </summary>
    private void SetUnitExclamationMarkAndNewIcon()
    {
        for (int i = 0; i < m_EquipUnitList.Count; i++)
        {
            SetUnitExclamationMarkAndNewIcon(m_EquipUnitList[i]);
        }
    }

    /// <summary>
    /// Moves the selection frame to the clicked unit and records its data. The limit then decides
    /// between firing the single-pick callbacks and toggling the multi-select list.
    /// </summary>
    protected void ClickOnItem(EquipUnit itemObj)
    {
        if (itemObj == null) { return; }
        m_EquipUnitList.ForEach(x => x.m_SelectObj.SetActive(false));
        itemObj.m_SelectObj.SetActive(true);
        m_SelectDBEquip = itemObj.m_DBEquipData;
        if (m_nSelectLimit == 1)
        {
            if (OnClickItem != null)
            {
                OnClickItem(this, itemObj);
                // Clearing the event makes a single pick report only once, even if the window
                // stays open.
                OnClickItem = null;
            }
            if (OnClickChangeEquip != null)
            {
                OnClickChangeEquip(this, itemObj);
            }
        }
        else
        {
            // Entries are matched by lUniqueID, so clicking a picked item removes it. A new item
            // is added only below the limit: with a limit of 3 and A, B, C picked, clicking D
            // changes nothing and clicking B removes it. UpdateSelectList runs in every case.
            DB_EQUIP_DATA find = m_NowSelectDBEquipList.Find(x => x.lUniqueID == itemObj.m_DBEquipData.lUniqueID);
            if (find != null)
            {
                m_NowSelectDBEquipList.Remove(find);
            }
            else if (m_NowSelectDBEquipList.Count < m_nSelectLimit)
            {
                m_NowSelectDBEquipList.Add(itemObj.m_DBEquipData);
            }
            UpdateSelectList(itemObj.m_DBEquipData);
        }
    }
    /// <summary>
    /// Used for units whose click was redirected, such as greyed units in disintegration mode. It
    /// frames the unit and fires OnEmpty once.
    /// </summary>
    public void ClickOnEmptyItem(EquipUnit itemObj)
    {
        m_EquipUnitList.ForEach(x => x.m_SelectObj.SetActive(false));
        itemObj.m_SelectObj.SetActive(true);
        if (OnEmpty != null)
        {
            OnEmpty(this, itemObj);
        }
        OnEmpty = null;
    }

    // 多选更新
    public void UpdateUnitMutiSelect(DB_EQUIP_DATA data)
    {
        // First clears every badge. When the clicked data is null or has ID 0, the badges stay
        // cleared; this is the case when the wrap callback passes LastOrDefault of an empty
        // selection.
        m_EquipUnitList.ForEach(x => x.SetMutiCancelSelect());
        if (data == null || data.lUniqueID == 0)
        {
            return;
        }
        List<EquipUnit> selects = new List<EquipUnit>();
        List<EquipUnit> allItem = m_EquipUnitList.FindAll(x => x != null && x.m_DBEquipData != null);
        //变更选中项
        foreach (var tar in m_NowSelectDBEquipList)
        {
            if (tar == null || tar.lUniqueID == 0) { continue; }
            // Only picked items that sit in a pooled unit get a badge. Picks that are scrolled out
            // of view are skipped until their row is loaded again.
            EquipUnit ex = allItem.FirstOrDefault(x => x.m_DBEquipData.lUniqueID == tar.lUniqueID);
            if (ex != null)
            {
                selects.Add(ex);
            }
        }
        for (int i = 0; i < selects.Count; i++)
        {
            int idx = m_NowSelectDBEquipList.IndexOf(selects[i].m_DBEquipData);
            if (idx != -1)// 位置不存在时不改变显示数
            {
                selects[i].SetMutiSelect(idx);
                selects[i].OrderLabel((OrderObject.EquipOrderType)m_OrderObject.m_Index);
            }
        }
    }
    /// <summary>
    /// Refreshes the badges, then reports the clicked data through OnSetData unless it is null or
    /// has ID 0.
    /// </summary>
    public void UpdateSelectList(DB_EQUIP_DATA data)
    {
        UpdateUnitMutiSelect(data);
        if (data == null || data.lUniqueID == 0)
        {
            return;
        }
        if (OnSetData != null) OnSetData(this, data);
    }
    // 确认选择
    protected void ClickOK(GameObject go)
    {
        // Sends a copy of the picks as an array, clears the event so it fires once, and hides the
        // window.
        if (OnClickMultiItem != null)
            OnClickMultiItem(this, m_NowSelectDBEquipList.ToArray());
        OnClickMultiItem = null;
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Only notifies OnClose. It does not hide the window, unlike OnBackBtn and ClickOK.
    /// </summary>
    public void ClickClose(GameObject go)
    {
        if (OnClose != null)
            OnClose();
    }

    public void OnBackBtn(GameObject obj)
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 当点击职业选项时设置为单选择模式
    /// 点击参数选项时设置为单选模式
    /// </summary>
    /// <param name="type"></param>
    public void SelectEquipList(OrderObject.EquipOrderType type, bool flag = true, bool saveType = true)
    {
        // The job filter acts as radio buttons that can be deselected. The clicked key's old state
        // is read, all keys are cleared, and the clicked key gets the inverse. Clicking the active
        // job therefore leaves no job filter, and 0 is saved. A type that is not a key clears all
        // filters and saves nothing.
        bool state;
        m_EquipTypeSelects.TryGetValue((int)type, out state);
        state = !state;
        var keys = m_EquipTypeSelects.Keys.ToList();
        foreach (var key in keys)
        {
            m_EquipTypeSelects[key] = false;
        }
        if (m_EquipTypeSelects.ContainsKey((int)type))
        {
            m_EquipTypeSelects[(int)type] = state;
            if (saveType)
            {
                if (state)
                {
                    PlayerPrefs.SetInt(SELECT_EQUIP_JOB, (int)type);
                }
                else
                {
                    PlayerPrefs.SetInt(SELECT_EQUIP_JOB, 0);
                }
            }
        }
        //职业刷新的时候会刷新列表
        if (flag)
            GetSelectEquipListToUpdatePage();
        // Listeners and frames are reset after any filter click, because the visible items may
        // have changed.
        if (ClearMultiSelect != null)
        {
            ClearMultiSelect();
        }
        UpdateSelectFrame();
    }

    /// <summary>
    /// 装备属性选择
    /// </summary>
    /// <param name="type"></param>
    /// <param name="flag"></param>
    public void SelectEquipList(OrderObject.EquipParamType type, bool flag = true, bool saveType = true)
    {
        // Same toggle rule as the job overload. When the element is switched off, -1 is saved
        // instead of the type.
        bool state;
        m_EquipParamTypeSelects.TryGetValue((int)type, out state);
        var keys = m_EquipParamTypeSelects.Keys.ToList();
        foreach (var key in keys)
        {
            m_EquipParamTypeSelects[key] = false;
        }
        if (m_EquipParamTypeSelects.ContainsKey((int)type))
        {
            m_EquipParamTypeSelects[(int)type] = !state;
            if (saveType)
            {
                int result = !m_EquipParamTypeSelects[(int)type] ? -1 : (int)type;
                PlayerPrefs.SetInt(SELECT_EQUIP_ATTR, result);
            }
        }
        if (flag)
            GetSelectEquipListToUpdatePage();
        if (ClearMultiSelect != null)
        {
            ClearMultiSelect();
        }
        UpdateSelectFrame();
    }

    /// <summary>
    /// Does nothing when no filter is active, so the list is not rebuilt without need.
    /// </summary>
    public void SelectAllEquipList(GameObject obj)
    {
        if (!m_EquipTypeSelects.Values.Any(x => x) && !m_EquipParamTypeSelects.Values.Any(y => y))
        {
            return;
        }
        var nkeys = m_EquipTypeSelects.Keys.ToList();
        foreach (var key in nkeys)
        {
            m_EquipTypeSelects[key] = false;
        }
        var vkeys = m_EquipParamTypeSelects.Keys.ToList();
        foreach (var key in vkeys)
        {
            m_EquipParamTypeSelects[key] = false;
        }
        // Every element key stays off, so "all" means no element filter. The value -1 is saved for
        // the element, the same default Init uses.
        PlayerPrefs.SetInt(SELECT_EQUIP_JOB, 0);
        PlayerPrefs.SetInt(SELECT_EQUIP_ATTR, -1);
        GetSelectEquipListToUpdatePage();
    }

    /// <summary>
    /// Rebuilds m_NowSelectHeroLists and chooses the empty-list message by the stage that emptied
    /// it: no equipment at all (2895), nothing for the job (2898), or nothing left after the
    /// element filter (2899).
    /// </summary>
    private void GetSelectEquipListToUpdatePage()
    {
        m_NowSelectHeroLists.Clear();
        if (!m_EquipList.Any())
        {
            m_NullEquipLabel.text = _STRINGDATA_.GetString(2895);
        }
        else
        {
            // The job step must run before the element step. It also refreshes m_NowFragmentLists
            // and the job icon highlights, which UpdatePage uses.
            List<DB_EQUIP_DATA> list = GetSeleectProfessionTypeData();
            if (list.Count == 0)
            {
                m_NullEquipLabel.text = _STRINGDATA_.GetString(2898);
            }
            else
            {
                m_NowSelectHeroLists.AddRange(GetSeleectElementTypeData(list));
                if (list.Count != 0 && m_NowSelectHeroLists.Count == 0)
                {
                    m_NullEquipLabel.text = _STRINGDATA_.GetString(2899);
                }
            }
        }
        m_LoopFlag = false;
        UpdatePage();
        // Runs after UpdatePage, so the label's visibility follows the new sorted list and the
        // fragment units just built.
        m_NullEquipLabel.SetActive(m_OrderEquipList.Count == 0 && m_FragmentsUnitList.Count == 0);
        m_EquipUnitList.ForEach(x => x.m_SelectObj.SetActive(false));
    }

    //职业选择
    private List<DB_EQUIP_DATA> GetSeleectProfessionTypeData()
    {
        // Strips "_Bright" from every job icon first. The Find calls below look up the plain name,
        // and they would find nothing if an icon still had the suffix.
        m_NowFragmentLists.Clear();
        List<DB_EQUIP_DATA> dbs = new List<DB_EQUIP_DATA>();
        m_JobIcon.ToList().ForEach(r =>
        {
            r.spriteName = r.spriteName.Replace("_Bright", string.Empty);
        });
        // With no job chosen, the source list itself is returned, not a copy, along with all
        // fragments. The caller copies the entries with AddRange.
        if (!m_EquipTypeSelects.Values.Any(x => x))
        {
            m_NowFragmentLists.AddRange(GetFragmentDatas());
            return m_EquipList;
        }
        foreach (KeyValuePair<int, bool> pair in m_EquipTypeSelects)
        {
            if (pair.Value)
            {
                switch ((OrderObject.EquipOrderType)pair.Key)
                {
                    case OrderObject.EquipOrderType.HeroArcher:
                        dbs.AddRange(m_EquipList.FindAll(data => data.EquipData.eProfessionType == _EQUIPDATA_.ProfessionType.Archer));
                        m_NowFragmentLists.AddRange(GetFragmentDatas().FindAll(x => CheckFragmentEquipJob(x, _EQUIPDATA_.ProfessionType.Archer)));
                        m_JobIcon.ToList().Find(r => r.spriteName == "Archer").spriteName += "_Bright";
                        break;
                    case OrderObject.EquipOrderType.HeroBishop:
                        dbs.AddRange(m_EquipList.FindAll(data => data.EquipData.eProfessionType == _EQUIPDATA_.ProfessionType.Pope));
                        m_NowFragmentLists.AddRange(GetFragmentDatas().FindAll(x => CheckFragmentEquipJob(x, _EQUIPDATA_.ProfessionType.Pope)));
                        m_JobIcon.ToList().Find(r => r.spriteName == "Pope").spriteName += "_Bright";
                        break;
                    case OrderObject.EquipOrderType.HeroKnight:
                        dbs.AddRange(m_EquipList.FindAll(data => data.EquipData.eProfessionType == _EQUIPDATA_.ProfessionType.Rider));
                        m_NowFragmentLists.AddRange(GetFragmentDatas().FindAll(x => CheckFragmentEquipJob(x, _EQUIPDATA_.ProfessionType.Rider)));
                        m_JobIcon.ToList().Find(r => r.spriteName == "Rider").spriteName += "_Bright";
                        break;
                    case OrderObject.EquipOrderType.HeroMaster:
                        dbs.AddRange(m_EquipList.FindAll(data => data.EquipData.eProfessionType == _EQUIPDATA_.ProfessionType.Caster));
                        m_NowFragmentLists.AddRange(GetFragmentDatas().FindAll(x => CheckFragmentEquipJob(x, _EQUIPDATA_.ProfessionType.Caster)));
                        m_JobIcon.ToList().Find(r => r.spriteName == "Caster").spriteName += "_Bright";
                        break;
                    case OrderObject.EquipOrderType.HeroSage:
                        dbs.AddRange(m_EquipList.FindAll(data => data.EquipData.eProfessionType == _EQUIPDATA_.ProfessionType.Priest));
                        m_NowFragmentLists.AddRange(GetFragmentDatas().FindAll(x => CheckFragmentEquipJob(x, _EQUIPDATA_.ProfessionType.Priest)));
                        m_JobIcon.ToList().Find(r => r.spriteName == "Priest").spriteName += "_Bright";
                        break;
                    case OrderObject.EquipOrderType.HeroWarrior:
                        dbs.AddRange(m_EquipList.FindAll(data => data.EquipData.eProfessionType == _EQUIPDATA_.ProfessionType.Saber));
                        m_NowFragmentLists.AddRange(GetFragmentDatas().FindAll(x => CheckFragmentEquipJob(x, _EQUIPDATA_.ProfessionType.Saber)));
                        m_JobIcon.ToList().Find(r => r.spriteName == "Saber").spriteName += "_Bright";
                        break;
                    default:
                        break;
                }
            }
        }
        return dbs;
    }
    // 属性选择
    private List<DB_EQUIP_DATA> GetSeleectElementTypeData(List<DB_EQUIP_DATA> professionDatas)
    {
        //初始化参数选项
        m_ParamIcon.ToList().ForEach(r =>
        {
            r.spriteName = r.spriteName.Replace("_Bright", string.Empty);
        });
        // The element highlights are reset before the empty check, so an empty input still clears
        // them. With no element chosen, the input passes through unchanged.
        if (professionDatas.Count <= 0)
        {
            return new List<DB_EQUIP_DATA>();
        }
        if (!m_EquipParamTypeSelects.Values.Any(x => x))
        {
            return professionDatas;
        }
        List<DB_EQUIP_DATA> dbs = new List<DB_EQUIP_DATA>();
        foreach (KeyValuePair<int, bool> pair in m_EquipParamTypeSelects)
        {
            if (pair.Value)
            {
                switch ((OrderObject.EquipParamType)pair.Key)
                {
                    // The element codes matched are fixed here: 0 none, 1 fire, 2 water, 3
                    // thunder, 4 light, 5 dark.
                    case OrderObject.EquipParamType.NONE:
                        dbs.AddRange(professionDatas.FindAll(data => data.cElement == 0));
                        m_ParamIcon.ToList().Find(r => r.spriteName == "None").spriteName += "_Bright";
                        break;
                    case OrderObject.EquipParamType.DARK:
                        dbs.AddRange(professionDatas.FindAll(data => data.cElement == 5));
                        m_ParamIcon.ToList().Find(r => r.spriteName == "Dark").spriteName += "_Bright";
                        break;
                    case OrderObject.EquipParamType.ELECTRICAL:
                        dbs.AddRange(professionDatas.FindAll(data => data.cElement == 3));
                        m_ParamIcon.ToList().Find(r => r.spriteName == "Thunder").spriteName += "_Bright";
                        break;
                    case OrderObject.EquipParamType.FIRE:
                        dbs.AddRange(professionDatas.FindAll(data => data.cElement == 1));
                        m_ParamIcon.ToList().Find(r => r.spriteName == "Fire").spriteName += "_Bright";
                        break;
                    case OrderObject.EquipParamType.LIGHT:
                        dbs.AddRange(professionDatas.FindAll(data => data.cElement == 4));
                        m_ParamIcon.ToList().Find(r => r.spriteName == "Light").spriteName += "_Bright";
                        break;
                    case OrderObject.EquipParamType.WATER:
                        dbs.AddRange(professionDatas.FindAll(data => data.cElement == 2));
                        m_ParamIcon.ToList().Find(r => r.spriteName == "Water").spriteName += "_Bright";
                        break;
                    default:
                        break;
                }
            }
        }
        return dbs;
    }
    /// <summary>
    /// Fragments exist only in the detail mode. The result holds the player's items with
    /// ItemData.cType 23 and a positive count, sorted by count from highest to lowest.
    /// </summary>
    private List<DB_ITEM_DATA> GetFragmentDatas()
    {
        if (m_CreateType != CreateType.EquipDetail)
            return new List<DB_ITEM_DATA>();
        return GData.PlayerParams.m_Items.Values.ToList()
            .FindAll(data => data.ItemData.cType == 23 && data.Num > 0)
            .OrderByDescending(data => data.Num).ToList();
    }
    /// <summary>
    /// Matches a fragment to a job through the equipment whose ID is the first uParam3 entry. An
    /// empty uParam3 looks up ID 0, and an ID with no table entry returns false.
    /// </summary>
    private bool CheckFragmentEquipJob(DB_ITEM_DATA data, _EQUIPDATA_.ProfessionType job)
    {
        if (data == null || data.ItemData == null)
            return false;
        if (data.ItemData.cType != 23)
            return false;
        var item = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(data.ItemData.uParam3.ElementAtOrDefault(0));
        if (item == null)
            return false;
        return item.eProfessionType == job;
    }
    /// <summary>
    /// Always parks the grid and the line under m_TmpFragmentGrid, hides them and destroys the old
    /// units. Units are rebuilt only when bAdd is true in the detail mode.
    /// </summary>
    private void AddFragmentUnitS(bool bAdd)
    {
        GameMainObject.InitTransform(m_TmpFragmentGrid.transform, m_FragmentsGrid.transform);
        GameMainObject.InitTransform(m_TmpFragmentGrid.transform, m_Line.transform);

        m_Line.SetActive(false);
        m_FragmentsGrid.SetActive(false);
        m_FragmentsGrid.DestroyChildrenObjects();
        m_FragmentsUnitList.Clear();
        if (bAdd)
        {
            if (m_CreateType == CreateType.EquipDetail)
            {
                m_EquipNum.text = m_NowFragmentLists.Count.ToString();
                if (m_NowFragmentLists.Any())
                {
                    // The fragments whose count reaches the first uParam4 value are created first,
                    // then the rest. Each group keeps the descending-count order from
                    // GetFragmentDatas.
                    foreach (var data in m_NowFragmentLists.FindAll(data => data.Num >= (long)data.ItemData.uParam4[0]))
                    {
                        var unit = FragmentExchangeUnit.Create(m_FragmentsGrid.transform);
                        unit.SetData(data, OnDragFragment, OnPressFragment);
                        m_FragmentsUnitList.Add(unit);
                    }
                    foreach (var data in m_NowFragmentLists.FindAll(data => data.Num < (long)data.ItemData.uParam4[0]))
                    {
                        var unit = FragmentExchangeUnit.Create(m_FragmentsGrid.transform);
                        unit.SetData(data, OnDragFragment, OnPressFragment);
                        m_FragmentsUnitList.Add(unit);
                    }
                    m_FragmentsGrid.SetActive(true);
                    m_FragmentsGrid.Reposition();
                    // The filled grid is moved under the scroll view at x -280, the same x that
                    // the drag and snap code uses.
                    GameMainObject.InitTransform(m_Scroll.transform, m_FragmentsGrid.transform, new Vector3(-280, -17, 0));
                }
            }
            m_FragmentsGrid.repositionNow = true;
        }
    }
    /// <summary>
    /// On release, when there are more than 4 fragments, snaps the grid back into range. For
    /// example, 10 units with maxPerLine 4 gives 3 rows, so maxY is 60. With cellHeight 100 and 5
    /// rows, maxY is 60 + 102 × 2 = 264. Positions below -17 tween to -17.
    /// </summary>
    void OnPressFragment(GameObject obj, bool bFlag)
    {
        int count = m_FragmentsGrid.GetComponentsInChildren<FragmentExchangeUnit>().Length;
        if (!bFlag && count > 4)
        {
            int row = count / m_FragmentsGrid.maxPerLine;
            if (count % m_FragmentsGrid.maxPerLine > 0)
                row++;
            float minY = -17f;
            float maxY = 60 + (m_FragmentsGrid.cellHeight + 2) * (row - 3);

            float y = m_FragmentsGrid.transform.localPosition.y;
            if (y < minY)
            {
                TweenPosition.Begin(m_FragmentsGrid.gameObject, 0.2f, new Vector3(-280, minY, 0));
            }
            else if (y > maxY)
            {
                TweenPosition.Begin(m_FragmentsGrid.gameObject, 0.2f, new Vector3(-280, maxY, 0));
            }
        }
    }
    /// <summary>
    /// The fragment grid is scrolled by hand: each drag adds delta.y to its y and keeps x at -280.
    /// With 4 or fewer fragments it does not move.
    /// </summary>
    void OnDragFragment(GameObject obj, Vector2 delta)
    {
        int count = m_FragmentsGrid.GetComponentsInChildren<FragmentExchangeUnit>().Length;
        if (count > 4)
        {
            float y = m_FragmentsGrid.transform.localPosition.y;
            m_FragmentsGrid.transform.localPosition = new Vector3(-280, y + delta.y, 0);
        }
    }
    /// <summary>
    /// Replaces the source with all of the player's equipment, whatever list Create was given, and
    /// rebuilds with the current filters.
    /// </summary>
    public void Refresh()
    {
        m_EquipList = GData.PlayerParams.m_Equips.Values.ToList();
        GetSelectEquipListToUpdatePage();
    }
    /// <summary>
    /// Removes from the end, so that RemoveAt never shifts indices not yet visited. Units at index
    /// 99 or below are reset and hidden for reuse; those above are destroyed.
    /// </summary>
    private void HideExcessEquipUnits(int maxEquipDataNum)
    {
        if (m_EquipUnitList.Count <= maxEquipDataNum)
        {
            return;
        }
        for (int i = m_EquipUnitList.Count - 1; i >= maxEquipDataNum; i--)
        {
            EquipUnit temp = m_EquipUnitList.ElementAtOrDefault(i);
            if (temp == null)
            {
                continue;
            }
            if (i <= 99)
            {
                temp.ResetData();
                temp.gameObject.SetActive(false);
            }
            else
            {
                DestroyImmediate(temp.gameObject);
                m_EquipUnitList.RemoveAt(i);
            }
        }
    }
    /// <summary>
    /// Sorts the filtered list with the OrderObject's current order and resets the wrap range to
    /// -rowCount. It also passes to the OrderObject as its callback, so changing the order also
    /// rebuilds the page.
    /// </summary>
    public void UpdatePage()
    {
        m_OrderEquipList.Clear();
        m_OrderEquipList = m_OrderObject.GetEquipOrderList(m_NowSelectHeroLists);
        //搞定数量
        m_WrapContent.minIndex = -rowCount;
        m_WrapContent.Reset();
        // When the order index is 5, the fragment grid is built and the element icons are hidden.
        // Any other index clears the fragments and shows the equipment count.
        if (m_OrderObject.m_Index == 5)
        {
            AddFragmentUnitS(true);
            m_Scroll.ResetPosition();
            m_NullEquipLabel.text = _STRINGDATA_.GetString(2898);
            m_NullEquipLabel.SetActive(m_NowFragmentLists.Count == 0);
            m_ParamIcon.ToList().ForEach(x => x.SetActive(false));
        }
        else
        {
            AddFragmentUnitS(false);
            m_EquipNum.text = m_OrderEquipList.Count.ToString();
            m_NullEquipLabel.SetActive(m_OrderEquipList.Count == 0);
            m_ParamIcon.ToList().ForEach(x => x.SetActive(true));
        }
        SetUnitExclamationMarkAndNewIcon();
        m_LoopFlag = true;
        if (ClearMultiSelect != null)
        {
            ClearMultiSelect();
        }
        // Rebuilt from the rows after the marks above are set. The units are the same pooled
        // objects each time, so only the first build finds this list empty.
        m_EquipUnitList.Clear();
        foreach (var item in m_RowListObjS)
        {
            m_EquipUnitList.AddRange(item.selectObjS.ToList());
        }
        // Unity cannot start a coroutine on an inactive object, so an inactive window skips the
        // scroll reset.
        if (gameObject.activeInHierarchy)
            StartCoroutine(ResetPositionCon());
    }
    /// <summary>
    /// The slider is moved off zero, so that setting it back to 0 after the wait counts as a
    /// change. After 0.1 s the scroll is enabled above 12 items, and the slider object and item
    /// updates only above 18. For example, 15 items scroll with the slider hidden.
    /// </summary>
    System.Collections.IEnumerator ResetPositionCon()
    {
        m_Slider.value = 0.0001f;
        yield return new WaitForSeconds(0.1f);

        bool overPanel = m_OrderEquipList.Count > 18;
        if (m_OrderEquipList.Count > 12)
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

    //打开装备详细界面
    private void OpenEquipDetailWnd(EquipUnit unit)
    {
        // Opens the detail window in front, at z -1100, and replaces the top back handler with
        // DetailWndBackPush, so the back button closes the detail view.
        if (unit == null || unit.m_DBEquipData == null)
        {
            return;
        }
        EquipDetailWnd detailWnd = EquipDetailWnd.Create(false);
        detailWnd.transform.parent = MainScreenControll.g_Instance.transform;
        detailWnd.transform.localPosition = new Vector3(detailWnd.transform.localPosition.x, detailWnd.transform.localPosition.y, -1100);
        detailWnd.SetData(unit.m_DBEquipData);
        MainScreenControll.g_Instance.m_BackEvent.Pop();
        MainScreenControll.g_Instance.m_BackEvent.Push(DetailWndBackPush);
    }
    /// <summary>
    /// Runs on back from the detail view. It refreshes the window that opened this selector
    /// according to m_CreateType, pops one more back handler while a hero detail window exists, and
    /// destroys the detail window.
    /// </summary>
    private void DetailWndBackPush(GameObject obj)
    {
        //更新的逻辑必须要在外面，否则会在点击详细出错
        switch (m_CreateType)
        {
            case CreateType.EquipExceed:
                if (EquipExceedWnd.g_Instance == null)
                    break;
                break;
            case CreateType.EquipMerge:
                if (EquipMergeWnd.g_Instance == null)
                    break;
                EquipMergeWnd.g_Instance.OnClickMainEquip(null);
                break;
            case CreateType.EquipUpgrade:
                if (EquipRankUpWnd.g_Instance == null)
                    break;
                EquipRankUpWnd.g_Instance.OnClickMainEquip(null);
                break;
            case CreateType.EquipUpdateElement:
                if (EquipUpdateElementWnd.g_Instance == null)
                    break;
                EquipUpdateElementWnd.g_Instance.OnClickMainEquip(null);
                break;
            case CreateType.EquipSell:
                if (EquipSellWnd.g_Instance == null)
                    break;
                EquipSellWnd.g_Instance.OnClickSelectSellEquip(null);
                break;
        }
        if (HeroDetailWnd.g_Instance != null)
        {
            MainScreenControll.g_Instance.m_BackEvent.Pop();
            HeroDetailWnd.g_Instance.SelectWeapon(HeroDetailWnd.g_Instance.m_SelectWeaponUint);
        }
        if (EquipDetailWnd.g_Instance != null)
        {
            Destroy(EquipDetailWnd.g_Instance.gameObject);
        }
    }
    /// <summary>
    /// The window is activated before the fields are set, and Init runs last because it reads
    /// m_CreateType, m_nSelectLimit and m_EquipList.
    /// </summary>
    public static SelectEquip Create(CreateType createType, Transform tParent, Vector3 vPos, int nLimit, List<DB_EQUIP_DATA> dbEquipDataList)
    {
        SelectEquip wnd = GData.dataLoadManager.LoadUI<SelectEquip>("THSGUIEx/EquipWnd/SelectEquip", true);
        GameMainObject.InitTransform(tParent, wnd.transform, vPos);
        wnd.SetActive(true);
        wnd.m_CreateType = createType;
        wnd.m_nSelectLimit = nLimit;
        wnd.m_EquipList = dbEquipDataList;
        wnd.m_TipText.text = _STRINGDATA_.GetString(3023);
        wnd.Init();
        return wnd;
    }
    #region 教程相关
    // 教程用
    public void Tutorial_SelectEquip_FirstSelect()
    {
        // Clicks the first pooled unit, which shows the first item of the sorted list once the
        // rows are loaded.
        ClickOnItem(m_EquipUnitList[0]);
    }
    // 教程用
    public void Tutorial_SelectEquip_SureSelect()
    {
        // Confirms the current multi-selection as if the OK button were pressed.
        ClickOK(null);
    }
    #endregion
    /// <summary>
    /// Hides the selection frame on every pooled unit that holds data, whatever equipment is stored
    /// in m_SelectDBEquip.
    /// </summary>
    public void UpdateSelectFrame()
    {
        long id = 0;
        if (m_SelectDBEquip != null)
        {
            id = m_SelectDBEquip.lUniqueID;
        }
        foreach (EquipRowList item in m_RowListObjS)
        {
            foreach (EquipUnit _equipUnit in item.selectObjS)
            {
                if (_equipUnit != null && _equipUnit.m_DBEquipData != null)
                {
                    _equipUnit.m_SelectObj.SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// Swaps in the new data for the first entry with the same lUniqueID in the filtered list, then
    /// sorts and redraws. m_EquipList is left unchanged, so the next filter rebuild reads its entry
    /// again.
    /// </summary>
    public void UpdateDBEquip(DB_EQUIP_DATA dbEquip)
    {
        for (int i = 0; i < m_NowSelectHeroLists.Count; i++)
        {
            if (m_NowSelectHeroLists[i].lUniqueID == dbEquip.lUniqueID)
            {
                m_NowSelectHeroLists[i] = dbEquip;
                break;
            }
        }
        UpdatePage();
    }
}
