/*
 * Shows a window listing helper heroes that the player can filter by job, sort and pick from, and
 * reports the pick through events. Create loads the window, gives it the full helper list and
 * order type, and runs Init, which wires one toggle per job icon and restores the last job filter
 * from PlayerPrefs. Each filter change rebuilds the filtered list. Order then sorts it, pins the
 * chosen helper to the top and fills a pool of reused item widgets under the grid. Item clicks
 * either fire OnClickItem and close the window at once, or collect up to m_nSelectLimit picks for
 * ClickOK.
 */
using static TELRELIN.GameData._HERODATA_;
using UnityEngine;
using System;
using TELRELIN.GameData;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Network.Protocols;

public class SelectFriend : BaseWnd
{
    /// <summary>
    /// PlayerPrefs key holding the last job filter as an int; 0 is written when no job is selected.
    /// </summary>
    public const string SELECT_FRIEND_JOB = "TBS-SelectFriendJobKey";
    public UIGrid m_ItemGrid;
    public UIScrollView m_Slider;
    public UILabel m_TitleDetail;
    /// <summary>
    /// Each icon's spriteName, read in Init, decides which job it toggles; "_Bright" is appended to
    /// it while its job is active.
    /// </summary>
    public UISprite[] m_JobIcon = new UISprite[6];
    public const int ITEM_OBJ_CNT = 40;
    /// <summary>
    /// Pool of item widgets. Order reuses them by index, loads new ones only when the list grows,
    /// and hides any surplus.
    /// </summary>
    public List<CUIHeroHelper> m_HeroHelperList = new List<CUIHeroHelper>();
    [HideInInspector]
    public GameObject m_LastWnd;
    [HideInInspector]
    public List<HERO_HELPER_DATA> m_DBHeroHelperDataList = new List<HERO_HELPER_DATA>();

    public event Action<SelectFriend, CUIHeroHelper> OnEmpty;
    public event Action<SelectFriend, CUIHeroHelper> OnSetData;
    public event Action<SelectFriend, CUIHeroHelper> OnClickItem;
    public event Action<SelectFriend, CUIHeroHelper> OnDragItem;
    public event Action<SelectFriend, CUIHeroHelper[]> OnClickMultiItem;

    public event Action OnClose;
    /// <summary>
    /// A limit of 1 means single-pick mode, where one click ends the window; any other value
    /// collects picks in m_NowSelectList.
    /// </summary>
    public int m_nSelectLimit = 1;
    public List<CUIHeroHelper> m_NowSelectList = new List<CUIHeroHelper>();

    public GameObject m_SelectAllHeroBtn;

    public GameObject m_NullJobFriend;

    private OrderObject.BattleHeroOrderType m_BattleBattleHeroOrderType;
    private OrderObject m_OrderObject;

    /// <summary>
    /// Job filter state keyed by the order-type int. SelectHeroList(type) keeps at most one entry
    /// true, and all false means no filter.
    /// </summary>
    private SortedList<int, bool> m_HeroTypeSelects = new SortedList<int, bool>();
    /// <summary>
    /// Subset of m_OriHeroLists that passes the current job filter.
    /// </summary>
    private List<HERO_HELPER_DATA> m_NowSelectHeroLists = new List<HERO_HELPER_DATA>();
    /// <summary>
    /// Full helper list given to Create; it holds the caller's list object itself, not a copy.
    /// </summary>
    private List<HERO_HELPER_DATA> m_OriHeroLists = new List<HERO_HELPER_DATA>();

    public Action<HeroUnit> m_DelHelperFuncBtnClick;
    /// <summary>
    /// When set, the helper with this invite ID is moved to the top of the list and flagged in its
    /// widget.
    /// </summary>
    public string m_SelectHelperInviteID = string.Empty;

    private int m_JobKey;

    protected override void Init()
    {
        base.Init();
        UIEventListener.Get(m_SelectAllHeroBtn).onClick = SelectAllHeroList;
        m_OrderObject = OrderObject.Create(this.transform, new Vector3(539.12f, 228.8f, -50), OrderObject.OrderType.BattleHero, Order);
        // Reads m_BattleBattleHeroOrderType, so Create must assign it before calling Init.
        m_OrderObject.Order((int)m_BattleBattleHeroOrderType, false);
        foreach (var heroIcon in m_JobIcon)
        {
            // Only icons whose sprite name matches one of the six job names get a filter entry and
            // a click handler. Every icon is still made fully opaque.
            if (heroIcon.spriteName == "Archer")
            {
                m_HeroTypeSelects.Add((int)OrderObject.BattleHeroOrderType.Archer, false);
                UIEventListener.Get(heroIcon.gameObject).onClick = go=> { SelectHeroList(OrderObject.BattleHeroOrderType.Archer); };

            }
            else if (heroIcon.spriteName == "Caster")
            {
                m_HeroTypeSelects.Add((int)OrderObject.BattleHeroOrderType.Caster, false);
                UIEventListener.Get(heroIcon.gameObject).onClick = go => { SelectHeroList(OrderObject.BattleHeroOrderType.Caster); };

            }
            else if (heroIcon.spriteName == "Pope")
            {
                m_HeroTypeSelects.Add((int)OrderObject.BattleHeroOrderType.Pope, false);
                UIEventListener.Get(heroIcon.gameObject).onClick = go => { SelectHeroList(OrderObject.BattleHeroOrderType.Pope); };

            }
            else if (heroIcon.spriteName == "Priest")
            {
                m_HeroTypeSelects.Add((int)OrderObject.BattleHeroOrderType.Priest, false);
                UIEventListener.Get(heroIcon.gameObject).onClick = go => { SelectHeroList(OrderObject.BattleHeroOrderType.Priest); };

            }
            else if (heroIcon.spriteName == "Rider")
            {
                m_HeroTypeSelects.Add((int)OrderObject.BattleHeroOrderType.Rider, false);
                UIEventListener.Get(heroIcon.gameObject).onClick = go => { SelectHeroList(OrderObject.BattleHeroOrderType.Rider); };

            }
            else if (heroIcon.spriteName == "Saber")
            {
                m_HeroTypeSelects.Add((int)OrderObject.BattleHeroOrderType.Saber, false);
                UIEventListener.Get(heroIcon.gameObject).onClick = go => { SelectHeroList(OrderObject.BattleHeroOrderType.Saber); };

            }
            heroIcon.alpha = 1f;
        }


        // Every filter entry starts false, so toggling the stored job turns it on. If the stored
        // key matches no icon entry, nothing is selected and all helpers show.
        m_JobKey = PlayerPrefs.GetInt(SELECT_FRIEND_JOB, 0);
        SelectHeroList((OrderObject.BattleHeroOrderType)m_JobKey);
    }


    protected void ClickOnItem(CUIHeroHelper itemObj)
    {
        if (itemObj == null)
            return;
        // In single-pick mode the window closes only when something listens on OnClickItem; with
        // no listener the click does nothing. The window is destroyed before the back-event entry
        // is popped.
        if (m_nSelectLimit == 1)
        {
            if (OnClickItem != null)
            {
                this.OnClickItem(this, itemObj);
                DestroyImmediate(gameObject);
                m_MainScreenControll.m_BackEvent.Pop();
    
            }
        }
        else
        {
            // Multi-pick toggles membership, and adds stop at the limit. With a limit of 3 and
            // three picks held, a fourth item is ignored until one is deselected.
            if (m_NowSelectList.Contains(itemObj))
            {
                m_NowSelectList.Remove(itemObj);
            }
            else if (m_NowSelectList.Count < m_nSelectLimit)
            {
                m_NowSelectList.Add(itemObj);
            }
        }
    }

    protected void ClickOK(GameObject go)
    {
        if (OnClickMultiItem != null)
        {
            // ToArray hands listeners a copy, so later changes to m_NowSelectList do not alter
            // what they received.
            OnClickMultiItem(this, m_NowSelectList.ToArray());
        }
        // Closes immediately whether or not anyone handled the picks.
        DestroyImmediate(gameObject);
    }

    protected void ClickClose(GameObject go)
    {
        // OnClose is raised before the window goes. Destroy is deferred to the end of the frame,
        // unlike the DestroyImmediate used by the pick paths.
        if (OnClose != null)
        {
            OnClose();
        }
        if (this.gameObject != null)
        {
            Destroy(this.gameObject);
        }
    }

    public void OnBackBtn(GameObject obj)
    {
        // Closes without raising OnClose.
        if (this.gameObject != null)
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// The clicked job flips and every other job is cleared, so at most one job is active. With
    /// Saber active, clicking Saber turns all jobs off and saves 0. Clicking Rider instead turns
    /// Saber off and Rider on, and saves Rider.
    /// </summary>
    public void SelectHeroList(OrderObject.BattleHeroOrderType type)
    {
        var isSelect = true;
        // If type has no entry, TryGetValue yields false, so isSelect becomes true. Nothing below
        // records it, and all helpers show.
        m_HeroTypeSelects.TryGetValue((int)type, out isSelect);
        isSelect = !isSelect;
        var heroTypeKeys = new List<int>();
        // The keys are copied first because setting values through the indexer while enumerating
        // the SortedList's own keys would invalidate that enumeration.
        heroTypeKeys.AddRange(m_HeroTypeSelects.Keys.ToList());
        foreach (var key in heroTypeKeys)
        {
            m_HeroTypeSelects[key] = false;
        }
        if (m_HeroTypeSelects.ContainsKey((int)type))
        {
            m_HeroTypeSelects[(int)type] = isSelect;
            if (isSelect)
                PlayerPrefs.SetInt(SELECT_FRIEND_JOB, (int)type);
            else
                PlayerPrefs.SetInt(SELECT_FRIEND_JOB, 0);
        }

        SelectHeroList();
    }

    public void SelectAllHeroList(GameObject obj)
    {
        // With no active job the full list is already shown, so nothing is rebuilt.
        if (!m_HeroTypeSelects.Values.Any(x => x))
            return;
        var heroTypeKeys = new List<int>();
        heroTypeKeys.AddRange(m_HeroTypeSelects.Keys.ToList());
        foreach (var key in heroTypeKeys)
        {
            m_HeroTypeSelects[key] = false;
        }
        PlayerPrefs.SetInt(SELECT_FRIEND_JOB, 0);
        SelectHeroList();
    }

    private void SelectHeroList()
    {
        m_NowSelectHeroLists.Clear();
        // Any highlight is stripped first so the Find calls below can match icons by their plain
        // job name.
        m_JobIcon.ToList().ForEach(r => r.spriteName = r.spriteName.Replace("_Bright", String.Empty));
        // No active job means no filter, so every helper is shown.
        if (!m_HeroTypeSelects.Values.Any(x => x))
        {
            m_NowSelectHeroLists.AddRange(m_OriHeroLists);
        }
        else
        {
            foreach (var typeSelect in m_HeroTypeSelects)
            {
                if (typeSelect.Value == true)
                {
                    switch ((OrderObject.BattleHeroOrderType)typeSelect.Key)
                    {
                        case OrderObject.BattleHeroOrderType.Archer:
                            // The filter looks only at the job of each helper's leader hero.
                            m_NowSelectHeroLists.AddRange(m_OriHeroLists.FindAll(
                                delegate (HERO_HELPER_DATA data) { return data._dbHeroDataLeader.HeroData.eProfessionType == ProfessionType.Archer; }));
                            // Init creates entries only for jobs that have an icon, so this Find
                            // always has a match.
                            m_JobIcon.ToList().Find(r => r.spriteName == "Archer").spriteName += "_Bright";
                            break;
                        case OrderObject.BattleHeroOrderType.Caster:
                            m_NowSelectHeroLists.AddRange(m_OriHeroLists.FindAll(
                                delegate (HERO_HELPER_DATA data) { return data._dbHeroDataLeader.HeroData.eProfessionType == ProfessionType.Caster; }));
                            m_JobIcon.ToList().Find(r => r.spriteName == "Caster").spriteName += "_Bright";
                            break;
                        case OrderObject.BattleHeroOrderType.Pope:
                            m_NowSelectHeroLists.AddRange(m_OriHeroLists.FindAll(
                                delegate (HERO_HELPER_DATA data) { return data._dbHeroDataLeader.HeroData.eProfessionType == ProfessionType.Pope; }));
                            m_JobIcon.ToList().Find(r => r.spriteName == "Pope").spriteName += "_Bright";
                            break;
                        case OrderObject.BattleHeroOrderType.Priest:
                            m_NowSelectHeroLists.AddRange(m_OriHeroLists.FindAll(
                                delegate (HERO_HELPER_DATA data) { return data._dbHeroDataLeader.HeroData.eProfessionType == ProfessionType.Priest; }));
                            m_JobIcon.ToList().Find(r => r.spriteName == "Priest").spriteName += "_Bright";
                            break;
                        case OrderObject.BattleHeroOrderType.Rider:
                            m_NowSelectHeroLists.AddRange(m_OriHeroLists.FindAll(
                                delegate (HERO_HELPER_DATA data) { return data._dbHeroDataLeader.HeroData.eProfessionType == ProfessionType.Rider; }));
                            m_JobIcon.ToList().Find(r => r.spriteName == "Rider").spriteName += "_Bright";
                            break;
                        case OrderObject.BattleHeroOrderType.Saber:
                            m_NowSelectHeroLists.AddRange(m_OriHeroLists.FindAll(
                                delegate (HERO_HELPER_DATA data) { return data._dbHeroDataLeader.HeroData.eProfessionType == ProfessionType.Saber; }));
                            m_JobIcon.ToList().Find(r => r.spriteName == "Saber").spriteName += "_Bright";
                            break;
                    }
                }
            }
        }


        Order();
    }

    public void Order()
    {
        m_DBHeroHelperDataList.Clear();
        var tempHeroLists = new List<HERO_HELPER_DATA>();
        // The order control sorts first. The stable OrderBy below then groups entries by
        // GetSortNum while keeping that order inside each group.
        tempHeroLists.AddRange(m_OrderObject.GetHeroOrderList(m_NowSelectHeroLists));
        m_DBHeroHelperDataList = tempHeroLists.OrderBy(x => GetSortNum(x)).ToList();
        // The matching helper from the filtered list moves to index 0. If the filter excludes it,
        // the list stays as sorted.
        if (!string.IsNullOrEmpty(m_SelectHelperInviteID))
        {
            var selectData = new HERO_HELPER_DATA();
            selectData = m_NowSelectHeroLists.Find(x => x._inviteID == m_SelectHelperInviteID);
            if (selectData != null)
            {
                var removeData = m_DBHeroHelperDataList.Find(x => x._inviteID == m_SelectHelperInviteID);
                if (removeData != null)
                    m_DBHeroHelperDataList.Remove(removeData);
                m_DBHeroHelperDataList.Insert(0, selectData);
            }
        }

        for (int i = 0; i < m_DBHeroHelperDataList.Count; i++)
        {
            // ElementAtOrDefault returns null past the end of the pool, which causes a new widget
            // to be loaded.
            var heroHelper = m_HeroHelperList.ElementAtOrDefault(i);
            if (heroHelper == null)
            {
                heroHelper = GData.dataLoadManager.LoadUI<CUIHeroHelper>("THSGUIEx/TeamWnd/HeroHelper",true);

                heroHelper.transform.parent = m_ItemGrid.transform;
                heroHelper.transform.localPosition = new Vector3(0, 0, 0);
                m_HeroHelperList.Add(heroHelper);
            }
            m_HeroHelperList[i].Init(m_DBHeroHelperDataList[i], m_DBHeroHelperDataList[i]._inviteID == m_SelectHelperInviteID);
            // Removing the handler before adding it keeps a reused widget from calling ClickOnItem
            // more than once per click.
            m_HeroHelperList[i].m_ClickFunc -= ClickOnItem;
            m_HeroHelperList[i].m_ClickFunc += ClickOnItem;
            m_HeroHelperList[i].m_DelHelperFuncBtnClick = m_DelHelperFuncBtnClick;
            m_HeroHelperList[i]._HeroUnit.OrderLabel((OrderObject.BattleHeroOrderType)m_OrderObject.m_Index);
            m_HeroHelperList[i].SetActive(true);
        }
        // Surplus widgets left over from a longer earlier list are hidden, not destroyed, so later
        // rebuilds can reuse them.
        if (m_HeroHelperList.Count > m_DBHeroHelperDataList.Count)
        {
            for (int i = m_DBHeroHelperDataList.Count; i < m_HeroHelperList.Count; i++)
            {
                var heroHelper = m_HeroHelperList.ElementAtOrDefault(i);
                if (heroHelper != null)
                {
                    heroHelper.SetActive(false);
                }
            }
        }
        // The empty-state marker follows the filtered count.
        m_NullJobFriend.SetActive(m_NowSelectHeroLists.Count == 0);
        // Grid repositioning is deferred by 0.01 seconds rather than done in this call, after
        // widgets have been added or reactivated.
        StartCoroutine(DelaySetGrid());
    }

    /// <summary>
    /// Sort key: friends get 1, other non-NPC helpers 2, and assister NPCs 3. The friend check runs
    /// first, so an ID that is both a friend and an NPC still gets 1.
    /// </summary>
    private int GetSortNum(HERO_HELPER_DATA data)
    {
        var g = GData.PlayerParams.m_Friends.ContainsKey(data._inviteID);
        var b = TELRELIN.Network.Protocols.ALL_DEFINE.IsAssisterNpc(data._inviteID);
        if (g)
            return 1;
        else
        {
            if (!b)
                return 2;
            else
                return 3;
        }
    }

    private IEnumerator DelaySetGrid()
    {
        yield return new WaitForSeconds(0.01f);
        m_ItemGrid.repositionNow = true;
    }

    /// <summary>
    /// Create first places the window at local (0, 0, 800). It reaches its requested position only
    /// after this half-second wait.
    /// </summary>
    private IEnumerator WaitFrame(Vector3 vPos)
    {
        yield return new WaitForSeconds(0.5f);
        this.gameObject.transform.localPosition = vPos;
    }

    /// <summary>
    /// Assigns the list and order type before Init because Init's ordering and filter restore read
    /// them.
    /// </summary>
    public static SelectFriend Create(Transform tParent, Vector3 vPos, OrderObject.BattleHeroOrderType heroOrderType, List<HERO_HELPER_DATA> heroHelperDatas)
    {
        var wndControll = GData.dataLoadManager.LoadUI<SelectFriend>("THSGUIEx/TeamWnd/SelectFriend",true);

        GameMainObject.InitTransform(tParent, wndControll.transform, new Vector3(0.0f, 0.0f, 800.0f));
        wndControll.SetActive(true);
        wndControll.m_OriHeroLists = heroHelperDatas;
        wndControll.m_BattleBattleHeroOrderType = heroOrderType;
        wndControll.Init();
        wndControll.StartCoroutine(wndControll.WaitFrame(vPos));
        return wndControll;
    }
}
