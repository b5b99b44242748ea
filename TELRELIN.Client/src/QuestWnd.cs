/*
 * A single shared award window splits the player's award list into page tabs, shows one tab at a
 * time with recycled QuestUnit rows, and lets the player claim every collectable award at once.
 * LoadAward, run from Start and callable again, rebuilds Orders with collectable awards ahead of
 * other eligible ones. It also counts collectable awards per page for the tab badges and redraws
 * the current tab. OnClickTabBtn fills the first eight rows at once and leaves the rest to a
 * coroutine that adds one row every 0.1 seconds. LoadAward also starts a countdown that posts
 * C2M_UpAwardRecords when server time reaches the next 05:00.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class QuestWnd : BaseWnd
{
    public static QuestWnd g_Instance = null;
    /// <summary>
    /// Returns the open window if there is one. Otherwise it runs the tutorial check, loads the
    /// prefab under the main panel and sets it to z -500. g_Instance is set here and cleared only
    /// in OnDestroy.
    /// </summary>
    public static QuestWnd Create()
    {
        if (g_Instance != null)
            return g_Instance;

        TutorialWnd.RunTutorial(GData.PlayerParams.CheckTutorFlag(TELRELIN.Network.Protocols.GameClient.GameServer.C2M_SendTutorFlag.TUTOR_FLAG.QuestWnd));

        g_Instance = GData.dataLoadManager.LoadUI<QuestWnd>("THSGUIEx/QuestWnd/QuestWnd", true);

        g_Instance.transform.parent = GData.m_MainPanel.transform;
        g_Instance.transform.localPosition = new Vector3(g_Instance.transform.localPosition.x, g_Instance.transform.localPosition.y, -500);

        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
        return g_Instance;
    }

    public UIGrid m_GridObj;
    public UIScrollView m_Scroll;
    public UISlider m_Slider;

    public GameObject m_Close;
    public GameObject m_ClickAll;

    public GameObject m_Black;
    public GameObject m_OtherObjs;

    /// <summary>
    /// CreateQuestUnits resumes from the index after this one.
    /// </summary>
    int m_LastIdx = 0;//最后一個

    /// <summary>
    /// Row pool shared by all tabs; switching tabs hides and refills rows instead of destroying
    /// them.
    /// </summary>
    List<QuestUnit> m_QuestUnits = new List<QuestUnit>();

    public GameObject[] m_TabBtn;
    public UISprite[] m_TabSprite;
    public UILabel[] m_TabLabel;

    public GameObject[] m_GetAwardTab;
    public UILabel[] m_GetAwardNum;

    /// <summary>
    /// Handles are kept so a tab change or reload can stop the running fill or countdown before
    /// starting another.
    /// </summary>
    Coroutine m_MakeUnitCoroutine;
    Coroutine m_Countdown;

    /// <summary>
    /// Collectable award IDs keyed by page-type value; being sorted, FastGet gathers them in
    /// ascending page order.
    /// </summary>
    SortedList<int, List<uint>> m_QuestCompleteS = new SortedList<int, List<uint>>();

    /// <summary>
    /// Collectable count per page, indexed by (int)ePageType, so every counted page type value must
    /// be below 9.
    /// </summary>
    private int[] m_GetAward = new int[9];

    /// <summary>
    /// Tab buttons 0 to 7 map to fixed page types. OnClickTabBtn then indexes the tab sprites and
    /// labels by the page type's int value, so the enum values and the tab arrays must line up.
    /// </summary>
    protected override void Start()
    {
        UIEventListener.Get(m_Close).onClick = this.Close;
        UIEventListener.Get(m_ClickAll).onClick = this.FastGet;

        UIEventListener.Get(m_Black).onClick = this.Close;

        UIEventListener.Get(m_TabBtn[0]).onClick = delegate(GameObject button) { OnClickTabBtn(TELRELIN.GameData._AWARDDATA_.PAGE_TYPE.MAIN); };

        UIEventListener.Get(m_TabBtn[1]).onClick = delegate(GameObject button) { OnClickTabBtn(TELRELIN.GameData._AWARDDATA_.PAGE_TYPE.DAILY); };

        UIEventListener.Get(m_TabBtn[2]).onClick = delegate(GameObject button) { OnClickTabBtn(TELRELIN.GameData._AWARDDATA_.PAGE_TYPE.GROW); };

        UIEventListener.Get(m_TabBtn[3]).onClick = delegate(GameObject button) { OnClickTabBtn(TELRELIN.GameData._AWARDDATA_.PAGE_TYPE.HERO); };

        UIEventListener.Get(m_TabBtn[4]).onClick = delegate(GameObject button) { OnClickTabBtn(TELRELIN.GameData._AWARDDATA_.PAGE_TYPE.EQUIP); };

        UIEventListener.Get(m_TabBtn[5]).onClick = delegate(GameObject button) { OnClickTabBtn(TELRELIN.GameData._AWARDDATA_.PAGE_TYPE.ACTIVITY); };

        UIEventListener.Get(m_TabBtn[6]).onClick = delegate(GameObject button) { OnClickTabBtn(TELRELIN.GameData._AWARDDATA_.PAGE_TYPE.WEEKLY); };

        UIEventListener.Get(m_TabBtn[7]).onClick = delegate(GameObject button) { OnClickTabBtn(TELRELIN.GameData._AWARDDATA_.PAGE_TYPE.MONTH); };

        LoadAward();
    }

    protected override void OnDestroy()
    {
        g_Instance = null;
    }

    /// <summary>
    /// Awards to display across all pages, with collectable ones first; each LoadAward rebuilds it
    /// and each tab filters it.
    /// </summary>
    List<TELRELIN.GameData._AWARDDATA_> Orders = new List<TELRELIN.GameData._AWARDDATA_>();

    public void LoadAward()
    {
        // Awards with these completion types never enter this window's lists.
        List<TELRELIN.GameData._AWARDDATA_> awardlist = GData.PlayerParams.m_GetAwards.FindAll
            (
                r =>
                r.FinType != TELRELIN.GameData._AWARDDATA_.AwardFinType.PLAYER_USE_PKT00_MEMBER_AWARD &&
                r.FinType != TELRELIN.GameData._AWARDDATA_.AwardFinType.CHALLEGE_MAP01_COMPLETE &&
                r.FinType != TELRELIN.GameData._AWARDDATA_.AwardFinType.CHALLEGE_MAP02_COMPLETE &&
                r.FinType != TELRELIN.GameData._AWARDDATA_.AwardFinType.CHALLEGE_MAP03_COMPLETE &&
                r.FinType != TELRELIN.GameData._AWARDDATA_.AwardFinType.CHALLEGE_MAP04_COMPLETE &&
                r.FinType != TELRELIN.GameData._AWARDDATA_.AwardFinType.CHALLEGE_MAP05_COMPLETE &&
                r.FinType != TELRELIN.GameData._AWARDDATA_.AwardFinType.CHALLEGE_MAP06_COMPLETE &&
                r.FinType != TELRELIN.GameData._AWARDDATA_.AwardFinType.CHALLEGE_MAP07_COMPLETE &&
                r.FinType != TELRELIN.GameData._AWARDDATA_.AwardFinType.CHALLEGE_MAP08_COMPLETE &&
                r.FinType != TELRELIN.GameData._AWARDDATA_.AwardFinType.CHALLEGE_MAP09_COMPLETE &&
                r.FinType != TELRELIN.GameData._AWARDDATA_.AwardFinType.CHALLEGE_MAP10_COMPLETE &&
                r.FinType != TELRELIN.GameData._AWARDDATA_.AwardFinType.CHALLEGE_MAP11_COMPLETE &&
                r.FinType != TELRELIN.GameData._AWARDDATA_.AwardFinType.MAIN_QUEST_COMPLETE &&
                r.FinType != TELRELIN.GameData._AWARDDATA_.AwardFinType.SIDE_QUEST_COMPLETE &&
                r.FinType != TELRELIN.GameData._AWARDDATA_.AwardFinType.EVENT_QUEST_COMPLETE &&
                r.FinType != TELRELIN.GameData._AWARDDATA_.AwardFinType.TIMELIMIT_QUEST_COMPLETE
            );

        int getcount = 0;
        m_QuestCompleteS.Clear();
        Orders.Clear();

        // Counts restart from zero on each load so the badges do not add up across reloads.
        for (int i = 0; i < m_GetAward.Length; i++)
        {
            m_GetAward[i] = 0;
        }

        foreach (TELRELIN.GameData._AWARDDATA_ award in awardlist)
        {
			// First pass: collectable, displayable awards go first in Orders and are counted for
			// the badges and FastGet. getcount is overwritten by each call and not read.
			if (GData.PlayerParams.IsGetAward(award.id, false, ref getcount) && award.ePageType != TELRELIN.GameData._AWARDDATA_.PAGE_TYPE.NOT_DISPLAY )
            {
                Orders.Add(award);

                m_GetAward[(int)award.ePageType]++;

                if (m_QuestCompleteS.ContainsKey((int)award.ePageType))
                {
                    m_QuestCompleteS[(int)award.ePageType].Add(award.id);
                }
                else
                {
                    m_QuestCompleteS.Add((int)award.ePageType, new List<uint> { award.id });
                }
            }
        }

        // Second pass appends the remaining awards that IsCanAward accepts and skips those already
        // added. FindAll keeps list order, so collectable rows stay on top within a tab.
        foreach (TELRELIN.GameData._AWARDDATA_ awardinfo in awardlist)
        {
            if (Orders.Contains(awardinfo))
                continue;

            if (GData.PlayerParams.IsCanAward(awardinfo) == false)
                continue;

            if (awardinfo.ePageType == TELRELIN.GameData._AWARDDATA_.PAGE_TYPE.NOT_DISPLAY)
                continue;

            Orders.Add(awardinfo);
        }

        // Stops at the shorter of the two UI arrays; a page with no collectable award hides its
        // badge.
        for (int i = 0; i < m_GetAwardTab.Length && i < m_GetAwardNum.Length; i++)
        {
            m_GetAwardTab[i].SetActive(m_GetAward.ElementAtOrDefault(i) > 0);
            m_GetAwardNum[i].text = m_GetAward.ElementAtOrDefault(i).ToString();
        }

        // upData true forces a redraw of the current tab even though it is already selected.
        OnClickTabBtn(m_PageType,true);

		// Next 05:00 of the server day: at 13:20 it is tomorrow's 05:00, and at 03:00 it is
		// today's. At exactly 05:00 today's time is kept, so the countdown posts at once.
		m_UpTime = GData.ServerTime > GData.ServerTime.Date.AddHours(5d) ? GData.ServerTime.Date.AddDays(1d).AddHours(5d) : GData.ServerTime.Date.AddHours(5d);

		OpenCountdown ();
    }

    /// <summary>
    /// Continues after the rows already filled. With 12 entries and m_LastIdx 7, it fills indexes 8
    /// to 11, one every 0.1 seconds, reusing pooled rows or creating new ones. A missing award
    /// record still advances the index.
    /// </summary>
    IEnumerator CreateQuestUnits(List<uint> orders)
    {
        if (m_LastIdx >= orders.Count)
        {
            yield break;
        }

        while (m_LastIdx < orders.Count - 1)
        {
            m_LastIdx++;

            TELRELIN.GameData._AWARDDATA_ award = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._AWARDDATA_>.GetData(orders[m_LastIdx]);
            if (award == null)
                continue;

            QuestUnit tQuestUnit = m_QuestUnits.ElementAtOrDefault(m_LastIdx);
            if (tQuestUnit == null)
            {
                tQuestUnit = QuestUnit.Create(m_GridObj.transform, Vector3.zero);
                m_QuestUnits.Add(tQuestUnit);
            }

            tQuestUnit.SetData(orders[m_LastIdx], m_LastIdx);

            tQuestUnit.SetActive(true);

            // Asks the grid to lay out again so each new row gets placed.
            m_GridObj.repositionNow = true;

            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Claims every collectable award from all pages, not only the current tab, using the IDs
    /// gathered by the last LoadAward. When there are none, it shows an alert instead of sending.
    /// </summary>
    private void FastGet(GameObject go)
    {
        List<uint> quests = new List<uint>();

        foreach (List<uint> q in m_QuestCompleteS.Values)
        {
            quests.AddRange(q);
        }

        if (quests.Count <= 0)
        {
            PopupWnd.Create((uint)3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(200u);
        }
        else
        {
            TELRELIN.Network.Protocols.GameClient.GameServer.C2M_FastGet send = new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_FastGet();
            send.uNormalAward = quests.ToArray();

            MainScreenControll.g_Instance.PostPacket(send, true);
        }
    }

    TELRELIN.GameData._AWARDDATA_.PAGE_TYPE m_PageType = TELRELIN.GameData._AWARDDATA_.PAGE_TYPE.DAILY;
    /// <summary>
    /// Ignores a click on the tab already shown unless upData is set. It restyles every tab as
    /// inactive and highlights the chosen one at z 0 with a dark label. It also stops any fill
    /// still running for the previous tab and hides all pooled rows before refilling.
    /// </summary>
    void OnClickTabBtn(TELRELIN.GameData._AWARDDATA_.PAGE_TYPE type,bool upData = false)
    {
        if (m_PageType == type && upData == false)
            return;

        m_PageType = type;

        int index = (int)m_PageType;

        for (int i = 0; i < m_TabBtn.Length; i++)
        {
            m_TabSprite[i].spriteName = "award_label";
            m_TabSprite[i].MakePixelPerfect();
            m_TabSprite[i].transform.localPosition = new Vector3(0, 0, 1);
            m_TabLabel[i].color = Color.white;
        }

        m_TabSprite[index].spriteName = "award_label_light";
        m_TabSprite[index].MakePixelPerfect();
        m_TabSprite[index].transform.localPosition = new Vector3(0, 0, 0);
        m_TabLabel[index].color = new Color32(7, 30, 57, 255);

        if (m_MakeUnitCoroutine != null)
            StopCoroutine(m_MakeUnitCoroutine);

        if (m_QuestUnits.Count != 0)
        {
            foreach (QuestUnit q in m_QuestUnits)
            {
                q.SetActive(false);
            }
        }

        // At most eight rows are filled in this call. For example, 3 entries fill rows 0 to 2 and
        // the coroutine finds nothing more; 20 entries leave rows 8 to 19 to the coroutine.
        List<TELRELIN.GameData._AWARDDATA_> OrderType = Orders.FindAll(x => x.ePageType == type);

        int awardcount = OrderType.Count >= 8 ? 8 : OrderType.Count;

        for (int n = 0; n < awardcount; n++)
        {
            QuestUnit tQuestUnit = m_QuestUnits.ElementAtOrDefault(n);
            if (tQuestUnit == null)
            {
                tQuestUnit = QuestUnit.Create(m_GridObj.transform, Vector3.zero);
                m_QuestUnits.Add(tQuestUnit);
            }

            tQuestUnit.SetData(OrderType[n].id, n); 
            tQuestUnit.SetActive(true);
            m_LastIdx = n;
        }

        m_MakeUnitCoroutine=StartCoroutine(CreateQuestUnits(OrderType.Select(x => x.id).ToList()));

        StartCoroutine(ResetPosition());
    }

    /// <summary>
    /// WaitForSeconds resumes in a later frame, after the rows activated above are in place. It
    /// then scrolls back to the top, lays the grid out again and sets the slider to 0.
    /// </summary>
    IEnumerator ResetPosition()
    {
        yield return new WaitForSeconds(0.0001f);

        m_Scroll.ResetPosition();

        m_GridObj.repositionNow = true;

        m_Slider.value = 0;

        yield return null;
    }

    /// <summary>
    /// Destroying the window triggers OnDestroy, which clears g_Instance so the next Create loads a
    /// new one.
    /// </summary>
    public void Close( GameObject go)
    {
        Destroy(gameObject);
    }


	/// <summary>
	/// 每日任務刷新、活躍度以及成就
	/// </summary>
    public void OpenCountdown()
    {
        // Stopping the previous coroutine keeps a single countdown running when LoadAward runs
        // more than once.
        if (m_Countdown != null)
            StopCoroutine(m_Countdown);

        m_Countdown = StartCoroutine(CountdownUpAwardRecord());
    }

	DateTime m_UpTime;
    /// <summary>
    /// Polls server time once a second and posts one C2M_UpAwardRecords when m_UpTime is reached;
    /// it does not schedule another.
    /// </summary>
    IEnumerator CountdownUpAwardRecord()
    {
        while (m_UpTime > GData.ServerTime)
        {
            yield return new WaitForSeconds(1f);
        }

		MainScreenControll.g_Instance.PostPacket (new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_UpAwardRecords(), true);
    }
}
