/*
 * Runs the monthly login reward panel. Open picks a login award record, loads that month's reward
 * rows and chooses the row for the record's day. It then shows today's reward, wires the buttons,
 * starts the dialogue fade, picks a page and draws the leader portrait. ClickTab sets m_NowPage
 * and calls Load, which rebinds a pool of day cells; clicking a cell opens a detail popup through
 * AwardClick. Close calls the static SendKeepLoginAward, which either posts KEEP_LOGIN save
 * packets or opens a follow-up panel, reading the static m_SetNextWnd and g_Instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System.Linq;
using UnityEngine;

public class MonthLoginControl : MonoBehaviour
{
    /// <summary>
    /// Days per page; the page maths in Open and Load and the cell pool size in
    /// CreateMonthLoginItemSet all divide or offset by this value.
    /// </summary>
    private int m_ShowLimit = 14;

    [HideInInspector]
    public MainScreenControll m_MainScreenControl;
    public UISprite m_HeroLeader;
    public UIGrid m_AwardSetGrid;
    public UILabel m_LoginTitle;
    public UILabel m_AwardName;
    public UILabel m_AwardDetail;

    public GameObject m_CloseBtn;
    public GameObject m_BackBtn;

    public Transform m_ItemTrans;

    public GameObject m_TopBtn;
    public GameObject m_LastBtn;
    public UISprite[] m_BtnSprites;

    public UISprite m_DialogueFrame;
    public UILabel m_Dialogue;

    public UISlider m_Slider;

    /// <summary>
    /// Folded into the portrait atlas path in ShowLeader, giving "Data/MERC/face/109/face".
    /// </summary>
    private uint m_HeroID = 109;

    //是否显示月登录奖励
    private bool m_ShowMonthLoginAward = false;
    //目前显示置的位置
    private int m_NowPage = 1;

    //建立所有的奖励単位集
    private List<MonthLoginItemSet> m_AllAwardSet = new List<MonthLoginItemSet>();

    /// <summary>
    /// Set in Start and cleared in OnDestroy; the static SendKeepLoginAward reaches
    /// m_MainScreenControl through it.
    /// </summary>
    [NonSerialized]
    public static MonthLoginControl g_Instance = null;

    //登入奖励記録
    private DB_AWARD_RECORD m_AwardRecord;

    //月登入奖励表
    private _MONTHDATA_ m_MonthData;
    private List<_MONTHDATA_> m_MonthList = new List<_MONTHDATA_>();

    //密码箱数据
    private ItemUnit m_AwardItemUnit;
    //装备箱数据
    private EquipUnit m_AwardEquipUnit;

    /// <summary>
    /// Static so the static SendKeepLoginAward can read the value stored by the most recent Open.
    /// </summary>
    private static bool m_SetNextWnd = false;
    //奖励信息
    AwardInformation m_AwardInformation;

    // Use this for initialization
    void Start()
    {
        g_Instance = this;
    }

    /// <summary>
    /// Open calls this after m_MonthData is chosen, because ShowDialogue reads m_MonthData.id once
    /// its first frame has passed.
    /// </summary>
    void Init()
    {
        UIEventListener.Get(m_TopBtn).onClick = ClickTab;
        UIEventListener.Get(m_LastBtn).onClick = ClickTab;

        UIEventListener.Get(m_CloseBtn).onClick = Close;
        UIEventListener.Get(m_BackBtn).onClick = Close;

        StartCoroutine(ShowDialogue());
    }

    void Resume()
    {
    }

    /// <summary>
    /// A record passed in takes precedence and leaves m_ShowMonthLoginAward false; without one, the
    /// player's pending award is used, and if there is none the panel is never built.
    /// </summary>
    public void Open(DB_AWARD_RECORD dbAwardRecord = null, bool bSetNextWnd = false)
    {
        if (dbAwardRecord != null)
        {
            //取出登入奖励记录
            m_AwardRecord = dbAwardRecord;
        }
        else
        {
            //取出登入奖励记录
            m_AwardRecord = GData.PlayerParams.GetNewAward(101);

            //没有可领取的周期登录奖励，执行保存操作
            if (m_AwardRecord != null)
            {
                m_ShowMonthLoginAward = true;
            }
            else
            {
                // With no pending award, the panel marks the daily first login, posts
                // C2M_MonthLogin and destroys itself before any UI setup, so m_SetNextWnd is not
                // stored on this path.
                MainScreenControll.g_Instance.m_DailyFirstLogin = true;
                MainScreenControll.g_Instance.PostPacket(new C2M_MonthLogin(), true);

                Destroy(gameObject);
                return;
            }
        }

        //计算领取信息
        DateTime tempDataTime = GData.ServerTime;
        // UpdateTime is read as DateTime ticks; the month from that date, or else from server
        // time, selects which table rows are loaded.
        if (m_AwardRecord != null)
        {
            tempDataTime = new DateTime(m_AwardRecord.UpdateTime);
        }

        //取得登入奖励表数据
        m_MonthList = _MONTHDATA_.GetMonthData(tempDataTime.Month);

        // Matches the row whose id ends in the record's Count, so id 215 matches Count 15; if
        // nothing matches, the first row is used.
        m_MonthData = m_MonthList.Find(x => { return m_AwardRecord != null && x.id % 100 == ((int)m_AwardRecord.Count); });
        if (m_MonthData == null)
        {
            m_MonthData = m_MonthList.FirstOrDefault();
        }

        OpenTodayAward();

        Init();

        // Count 14 gives (13/14)+1 = 1, Count 15 gives 2, and Count 29 gives 3; any page but 1
        // goes to the last tab, which sets the page back to 2.
        m_NowPage = Convert.ToInt32((m_AwardRecord.Count - 1) / m_ShowLimit) + 1;

        if (m_NowPage == 1)
        {
            ClickTab(m_TopBtn);
        }
        else
        {
            ClickTab(m_LastBtn);
        }

        ShowLeader();

        // Stored only at the end, after the page is shown, for Back and SendKeepLoginAward.
        m_SetNextWnd = bSetNextWnd;
    }
    //建立登入奖励単位集
    private void CreateMonthLoginItemSet()
    {
        // The cell pool is built once; later page switches only rebind the existing cells.
        int cellCount = Math.Max(m_ShowLimit, m_MonthList.Count - m_ShowLimit);
        // The pool is big enough for the longer page: a 31-day month gives Max(14, 17) = 17 cells.
        if (m_AllAwardSet.Count == cellCount) return;


        //クリアオリジナルダ奖励単位集
        foreach (MonthLoginItemSet obj in m_AllAwardSet)
        {
            // DestroyImmediate removes the old cells at once, so they are not grid children when
            // the grid repositions.
            DestroyImmediate(obj.gameObject);
        }

        m_AllAwardSet.Clear();

        for (int i = 0; i < cellCount; i++)
        {
            MonthLoginItemSet ItemSet = MonthLoginItemSet.Create(m_AwardSetGrid.transform);
            ItemSet.transform.localPosition = Vector3.zero;
            m_AllAwardSet.Add(ItemSet);
        }

        // Asks the NGUI grid to lay out its new children on its next update.
        m_AwardSetGrid.repositionNow = true;
    }

    public void Load()
    {
        //建立登入奖励単位集
        CreateMonthLoginItemSet();

        //显示登录時間標題
        string mainTitle = _STRINGDATA_.GetString(650);

        // The title comes from the first row with a non-empty TitleName; otherwise string 650 is
        // used.
        var m_MonthData1 = m_MonthList.Find(x =>
        {
            return !string.IsNullOrEmpty(x.TitleName);
        });

        if (m_MonthData1 != null)
        {
            m_LoginTitle.text = m_MonthData1.TitleName;
        }
        else
        {
            m_LoginTitle.text = mainTitle;
        }


        // Every cell is hidden first, so pooled cells beyond this page's day count stay hidden: in
        // a 30-day month, page 1 leaves cells 14 and 15 off.
        foreach (MonthLoginItemSet obj in m_AllAwardSet)
        {
            obj.SetActive(false);
        }

        // Walks days from (page-1)*14, bounded by the table length; page 1 stops before index 14
        // and page 2 runs to the end of the table, so a 30-day month fills cells 0..15.
        for (int i = (m_NowPage * m_ShowLimit) - m_ShowLimit; i < m_MonthList.Count && (m_NowPage >= 2 || i < m_ShowLimit); i++)
        {
            // Null rows are skipped and their cells stay hidden.
            if (m_MonthList.ElementAtOrDefault(i) == null) continue;

            // Subtracting the page start maps the day index onto the pooled cell, so day 15
            // (index 14) lands in cell 0.
            int cell = i - ((m_NowPage * m_ShowLimit) - m_ShowLimit);
            m_AllAwardSet[cell].SetMonthData(m_MonthList[i].id);
            m_AllAwardSet[cell].SetActive(true);

            m_AllAwardSet[cell].m_ClickFunc = AwardClick;

            //如果有可领取的登录奖励且此面板打开时未关闭则自动改变成特效以及领取状态
            if (m_AllAwardSet[cell].m_OK.gameObject.activeSelf && m_AwardRecord != null && m_MonthList[i].id % 100 == m_AwardRecord.Count)
            {
                // The reward popup callback is attached only when m_ShowMonthLoginAward is false,
                // which is the case when Open received a record.
                if (!m_ShowMonthLoginAward)
                {
                    m_AllAwardSet[cell].m_ShowMonthEffectFunc = ShowMonthEffect;
                }

                m_AllAwardSet[cell].ShowEffectForMonth();
                m_AllAwardSet[cell].m_Select1.SetActive(true);
            }
        }
    }

    //显示对话
    IEnumerator ShowDialogue()
    {
        // Both start fully transparent and fade in below.
        m_DialogueFrame.alpha = 0;
        m_Dialogue.alpha = 0;

        yield return new WaitForEndOfFrame();

        // Days 1 to 7 pick a fixed line, so row 205 gives 11005; later days pick a random id from
        // GetRandomInt(11008, 11018).
        uint DialogueID = 11001;
        if ((m_MonthData.id % 100) <= 7)
        {
            DialogueID = 11000 + m_MonthData.id % 100;
        }
        else
        {
            DialogueID = (uint)TELRELIN.Utility.GetRandomInt(11008, 11018);
        }

        m_Dialogue.text = _STRINGDATA_.GetString(DialogueID);

        // Alpha rises by 0.01 after each 0.01-second wait, so the fade takes about 100 steps.
        while (m_DialogueFrame.alpha < 1.0f)
        {
            m_DialogueFrame.alpha += 0.01f;
            m_Dialogue.alpha += 0.01f;

            yield return new WaitForSeconds(0.01f);
        }
    }

    /// <summary>
    /// Both tab sprites are reset, and then only the clicked tab is highlighted, with index 0 for
    /// the top tab and index 1 for the last tab. Any other object leaves m_NowPage unchanged before
    /// the reload.
    /// </summary>
    void ClickTab(GameObject obj)
    {
        foreach (UISprite sprite in m_BtnSprites)
        {
            sprite.spriteName = "LoginBtn01";
        }

        if (obj == m_TopBtn)
        {
            m_BtnSprites[0].spriteName = "LoginBtn02";
            m_NowPage = 1;
        }
        if (obj == m_LastBtn)
        {
            m_BtnSprites[1].spriteName = "LoginBtn02";
            m_NowPage = 2;
        }

        Load();
    }



    /// <summary>
    /// Resume runs between setting and clearing the main screen lock; if the lock is already held,
    /// nothing happens and the panel stays open.
    /// </summary>
    void Back()
    {
        if (MainScreenControll.g_Lock)
            return;

        MainScreenControll.SetLock(true);

        Resume();

        MainScreenControll.SetLock(false);

        if (m_SetNextWnd)
        {
            //打开成就领取面板
            ContinueLogin ContinueLoginArea = GData.dataLoadManager.LoadUI<ContinueLogin>("THSGUIEx/MainScreen/ContinueLogin", true);
            if (ContinueLoginArea != null)
            {
                ContinueLoginArea.transform.parent = GData.m_MainPanel.transform;
                ContinueLoginArea.Open(null);
            }
        }

        Destroy(gameObject);
    }


    /// <summary>
    /// Both reward units are hidden first and created only once under m_ItemTrans, then reused. The
    /// first item of m_MonthData is shown, or the first equip if the row has no items. When
    /// m_MonthData is null, the reward units stay hidden.
    /// </summary>
    public void OpenTodayAward()
    {
        m_AwardName.text = _STRINGDATA_.GetString(651);

        if (m_AwardItemUnit != null)
        {
            m_AwardItemUnit.SetActive(false);
        }
        if (m_AwardEquipUnit != null)
        {
            m_AwardEquipUnit.SetActive(false);
        }

        if (m_MonthData == null)
        {
            return;
        }

        if (m_MonthData.Item.Length >= 1)
        {
            _ITEMDATA_ Item = _ITEMDATA_.GetData(m_MonthData.Item[0]);
            if (Item != null)
            {
                if (m_AwardItemUnit == null)
                {
                    m_AwardItemUnit = ItemUnit.Create(m_ItemTrans);
                }
                m_AwardItemUnit.SetActive(true);

                // A missing or zero count shows as 1; currency items are then multiplied by
                // uParam1[0], so a count of 3 with uParam1[0] of 100 shows 300.
                int num = m_MonthData.ItemNum.ElementAtOrDefault(0) > 0 ? m_MonthData.ItemNum[0] : 1;

                if (Item.IsCurrencyType())
                {
                    num *= (int)Item.uParam1[0];
                }

                m_AwardItemUnit.SetData(Item);
                m_AwardItemUnit.SetNumber(num);
                m_AwardDetail.text = Item.pComment;

                m_Slider.value = 0;
            }
        }
        else if (m_MonthData.Equip.Length >= 1)
        {
            _EQUIPDATA_ Equip = _EQUIPDATA_.GetData(m_MonthData.Equip[0]);
            if (Equip != null)
            {
                if (m_AwardEquipUnit == null)
                {
                    m_AwardEquipUnit = EquipUnit.Create(m_ItemTrans);
                }
                m_AwardEquipUnit.SetActive(true);

                m_AwardEquipUnit.SetData(Equip);

                // The rank sprite is replaced only for a non-zero rank; rank 0 keeps the unit's
                // default.
                if (m_MonthData.cEquipRank.ElementAtOrDefault(0) != 0)
                {
                    m_AwardEquipUnit.m_RankpPic.spriteName = GData.PlayerParams.GetEquipRankSprite(m_MonthData.cEquipRank[0]);
                }

                int num = m_MonthData.EquipNum.ElementAtOrDefault(0) > 0 ? m_MonthData.EquipNum[0] : 1;
                m_AwardEquipUnit.m_MarkLabel.text = num.ToString();

                m_AwardDetail.text = Equip.pComment;
                m_Slider.value = 0;
            }
        }
    }

    void CloseTodayAward()
    {

    }

    /// <summary>
    /// KEEP_LOGIN awards are sent with bOpenNext true before the panel is destroyed.
    /// </summary>
    public void Close(GameObject go)
    {
        // 关闭时发送一次领取所有完成当日内容的成就奖励
        SendKeepLoginAward(true);
        Destroy(gameObject);
    }

    //册簿月份登入奖励
    void AwardClick(UInt32 AwardID)
    {
        var tempData = _MONTHDATA_.GetData(AwardID);
        if (tempData == null) return;

        for (int i = 0; i < m_AllAwardSet.Count; i++)
        {
            m_AllAwardSet[i].ShowSelect(false);
        }

        UInt32 itemID = 0;
        byte Rank = 0;
        int Number = 0;

        if (m_AwardInformation != null)
        {
            Destroy(m_AwardInformation.gameObject);
        }
        AwardInformation.GetRewardType type = AwardInformation.GetRewardType.None;

        if (tempData.Equip.Length >= 1)
        {
            _EQUIPDATA_ EquipData = _EQUIPDATA_.GetData(tempData.Equip[0]);
            if (EquipData == null) return;

            itemID = tempData.Equip[0];
            Rank = tempData.cEquipRank.ElementAtOrDefault(0);
            Number = tempData.EquipNum.ElementAtOrDefault(0);
            type = AwardInformation.GetRewardType.Equip;
        }
        // Items are checked after equips, so a row with both shows the item while keeping the
        // equip's Rank.
        if (tempData.Item.Length >= 1)
        {
            _ITEMDATA_ ItemData = _ITEMDATA_.GetData(tempData.Item.ElementAtOrDefault(0));
            if (ItemData == null) return;

            itemID = tempData.Item[0];
            Number = tempData.ItemNum.ElementAtOrDefault(0);
            type = AwardInformation.GetRewardType.Item;
        }

        m_AwardInformation = AwardInformation.Create(transform);
        // A z of -100 places the popup in front of the panel.
        m_AwardInformation.transform.localPosition = new Vector3(0, 0, -100);

        m_AwardInformation.SetData(type, itemID, Number, Rank);
    }

    //显示登录奖励特效
    void ShowMonthEffect(UInt32 m_AwardID)
    {

        _MONTHDATA_ tempMonthData = _MONTHDATA_.GetData(m_AwardID);
        if (tempMonthData == null)
        {
            return;
        }

        int tempNum = (int)m_AwardID;
        tempNum -= 200;
        if (tempNum < 0)
        {
            tempNum += 100;
        }

        string rewardString = String.Empty;

        if (tempMonthData.Item.Length >= 1)
        {

            List<DB_ITEM_DATA> ItemList = new List<DB_ITEM_DATA>();

            string rewardItemString = String.Empty;
            for (int i = 0; i < tempMonthData.Item.Length; i++)
            {
                _ITEMDATA_ tempItem = _ITEMDATA_.GetData(tempMonthData.Item[i]);
                if (tempItem == null) continue;

                // A zero or missing count becomes 1, and the same value goes into both the packet
                // data and the text, as in "namex2".
                int Num = tempMonthData.ItemNum.ElementAtOrDefault(i) == 0 ? 1 : tempMonthData.ItemNum[i];

                DB_ITEM_DATA rewardItemDBData = new DB_ITEM_DATA();
                rewardItemDBData.ItemID = tempItem.id;
                rewardItemDBData.Num = Num;
                ItemList.Add(rewardItemDBData);


                if (i != tempMonthData.Item.Length - 1)
                {
                    rewardItemString = rewardItemString + tempItem.pName + "x" + Num + ", ";
                }
                else
                {
                    rewardItemString = rewardItemString + tempItem.pName + "x" + Num;
                }
            }

            PopupWnd.Create(4801, PopupWnd.MainType.Alert, PopupWnd.MinorType.RewardsMessage).
            SetRewardsMessageData(ItemList, String.Format(_STRINGDATA_.GetString(659), tempNum, rewardItemString));

            if (PopupWnd.g_Instance != null)
            {
                // Clearing the mask handler stops a tap outside the popup from closing it.
                PopupWnd.g_Instance.m_Mask.GetComponent<UIEventListener>().onClick = null;
            }
        }
        else if (tempMonthData.Equip.Length >= 1)
        {
            List<DB_EQUIP_DATA> EquipList = new List<DB_EQUIP_DATA>();

            string rewardEquipString = String.Empty;
            for (int i = 0; i < tempMonthData.Equip.Length; i++)
            {
                _EQUIPDATA_ tempEquip = _EQUIPDATA_.GetData(tempMonthData.Equip[i]);
                if (tempEquip == null) continue;

                DB_EQUIP_DATA rewardEquipDBData = new DB_EQUIP_DATA();
                rewardEquipDBData.uEquipID = tempEquip.id;
                // Equip entries carry a rank but no count, and their text shows names only.
                rewardEquipDBData.cRank = tempMonthData.cEquipRank.ElementAtOrDefault(i);
                EquipList.Add(rewardEquipDBData);

                if (i != tempMonthData.Equip.Length - 1)
                {
                    rewardEquipString = rewardEquipString + tempEquip.pName + ", ";
                }
                else
                {
                    rewardEquipString = rewardEquipString + tempEquip.pName;
                }
            }

            PopupWnd.Create(4801, PopupWnd.MainType.Alert, PopupWnd.MinorType.RewardsMessage).
            SetRewardsMessageData(EquipList, String.Format(_STRINGDATA_.GetString(659), tempNum, rewardEquipString));

            if (PopupWnd.g_Instance != null)
            {
                PopupWnd.g_Instance.m_Mask.GetComponent<UIEventListener>().onClick = null;
            }
        }

    }

    /// <summary>
    /// Finds the player's KEEP_LOGIN award records and looks at the one that finished latest. If
    /// there is none, or it did not finish on today's server date, one C2M_SaveAward with cType 0
    /// is posted for each KEEP_LOGIN entry in m_GetAwards. Only when nothing was posted does it
    /// open ContinueLogin, if both flags are set, or else release the AP display through
    /// g_Instance.
    /// </summary>
    public static void SendKeepLoginAward(bool bOpenNext = false)
    {
        // 每天要领取的成就
        List<DB_AWARD_DATA> towardAwards = GData.PlayerParams.m_Awards.Values.ToList().FindAll(r =>
        {
            // The null check runs first, so FinType is read only for awards that have table data.
            return _AWARDDATA_.GetData(r.uAwardID) != null && _AWARDDATA_.GetData(r.uAwardID).FinType == _AWARDDATA_.AwardFinType.KEEP_LOGIN;
        });

        bool bAlreadAward = false;
        DB_AWARD_DATA last = towardAwards.OrderByDescending(r => r.lFinishTime).FirstOrDefault();
        if (last != null)
        {
            // Only the calendar dates are compared, so an award finished earlier on the same
            // server day blocks the resend.
            if (last.lFinishTime.Date != GData.ServerTime.Date)
            {
                List<_AWARDDATA_> awardDatas = GData.PlayerParams.m_GetAwards.FindAll(r => r.FinType == _AWARDDATA_.AwardFinType.KEEP_LOGIN);
                foreach (_AWARDDATA_ data in awardDatas)
                {
                    C2M_SaveAward acquireAward = new C2M_SaveAward();
                    acquireAward.uAwardID = data.id;
                    acquireAward.cType = 0;
                    MainScreenControll.g_Instance.PostPacket(acquireAward, true);
                }

                bAlreadAward = true;
            }
        }
        else
        {
            List<_AWARDDATA_> awardDatas = GData.PlayerParams.m_GetAwards.FindAll(r => r.FinType == _AWARDDATA_.AwardFinType.KEEP_LOGIN);
            foreach (_AWARDDATA_ data in awardDatas)
            {
                C2M_SaveAward acquireAward = new C2M_SaveAward();
                acquireAward.uAwardID = data.id;
                acquireAward.cType = 0;
                MainScreenControll.g_Instance.PostPacket(acquireAward, true);
            }

            bAlreadAward = true;
        }

        // bOpenNext is true only from Close; m_SetNextWnd must also have been set by an earlier
        // Open.
        if (!bAlreadAward && m_SetNextWnd && bOpenNext)
        {
            //打开成就领取面板
            ContinueLogin ContinueLoginArea = GData.dataLoadManager.LoadUI<ContinueLogin>("THSGUIEx/MainScreen/ContinueLogin", true);
            if (ContinueLoginArea != null)
            {
                ContinueLoginArea.transform.parent = GData.m_MainPanel.transform;
                ContinueLoginArea.Open(null);
            }
        }
        else if (!bAlreadAward && g_Instance != null)
        {
            g_Instance.m_MainScreenControl.ReleaseActivityDailyAPDisplay();
        }
    }

    //显示领头人
    private void ShowLeader()
    {
        string fileName = "Data/MERC/face/" + m_HeroID + "/face";
        m_HeroLeader.atlas = GData.dataLoadManager.LoadAtlas(fileName, false);
        // Uses the "large-1" sprite from the loaded atlas, then resizes the sprite to that
        // sprite's pixel size.
        m_HeroLeader.spriteName = "large-1";
        m_HeroLeader.MakePixelPerfect();
    }

    void OnDestroy()
    {
        g_Instance = null;
    }
}
