/*
 * Runs the window where the player picks a hero and trades a chosen number of universal hero
 * fragments for that hero's own fragment item. Create builds the window and a hero list. Clicking
 * a hero looks up its fragment item and calls SetDate, which reloads what the player holds and
 * sets the counter range from zero to the number of universal fragments held. The plus, minus,
 * min, max and long-press controls move m_CounterNumber inside that range, and SettleCounter
 * redraws the buttons and projected totals after each change. The OK button checks the amount and
 * sends a C2M_SwitchFragment request, and ShowGetSwitchCommodity handles the reply by showing the
 * reward and reloading the view.
 */
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 魂石兌換介面
/// </summary>
public class FragmentWnd : BaseWnd {

    /// <summary>
    /// Set by Create and read by OnClickItemUnit and ClickBack; holds the most recently created
    /// window.
    /// </summary>
    public static FragmentWnd g_Instance;

    /// <summary>
    /// 選擇英雄控制項
    /// </summary>
    [System.NonSerialized]
    public SelectHero m_SelectHero;

    /// <summary>
    /// 魂石兌換資訊
    /// </summary>
    public CommodityInformation m_CommodityInformation;

    /// <summary>
    /// 持有魂石區域
    /// </summary>
    public Transform m_FragmentItemTrans;

    /// <summary>
    /// 持有獲得物品區域
    /// </summary>
    public Transform m_GetItemTrans;

    /// <summary>
    /// 持有魂石數量
    /// </summary>
    public UILabel m_FragmentNumLabel;

    /// <summary>
    /// 持有獲得物品數量
    /// </summary>
    public UILabel m_NowGetNumLabel;

    /// <summary>
    /// 畫面中的箭頭
    /// </summary>
    public UISprite[] m_SpriteArrows;

    /// <summary>
    /// 確認按鈕
    /// </summary>
    public GameObject m_OkButton;

    /// <summary>
    /// 魂石計數器數字
    /// </summary>
    public UILabel m_CounterNumberLabel;

    /// <summary>
    /// 計數器加按鈕
    /// </summary>
    public GameObject m_CounterPlusButton;

    /// <summary>
    /// 計數器減按鈕
    /// </summary>
    public GameObject m_CounterMinusButton;

    /// <summary>
    /// 計數器最小按鈕
    /// </summary>
    public GameObject m_CounterMinButton;

    /// <summary>
    /// 計數器最大按鈕
    /// </summary>
    public GameObject m_CounterMaxButton;

    /// <summary>
    /// 計數器實際數字
    /// </summary>
    private int m_CounterNumber = 0;

    /// <summary>
    /// 計數器最小限制
    /// </summary>
    private int m_CounterMinLimit = 0;

    /// <summary>
    /// 計數器最大限制
    /// </summary>
    private int m_CounterMaxLimit = 0;

    /// <summary>
    /// 計數器變動後觸發的事件
    /// </summary>
    private System.Action m_CounterSettleAction;

    /// <summary>
    /// 計數器協程
    /// </summary>
    private Coroutine m_CountCoroutine;

    /// <summary>
    /// 魂石
    /// </summary>
    private ItemUnit m_FragmentItemUnit;

    /// <summary>
    /// 獲得物品
    /// </summary>
    private ItemUnit m_GetItemUnit;

    /// <summary>
    /// 兌換的物品Data
    /// </summary>
    private _ITEMDATA_ m_ItemXml;

    /// <summary>
    /// 按下返回的時候觸發的事件
    /// </summary>
    private System.Action m_BackAction;

    /// <summary>
    /// The player's record for the hero picked in the list, set in OnClickSelectHero; SetDate shows
    /// nothing while it is null.
    /// </summary>
    private DB_HERO_DATA m_HeroData;

    /// <summary>
    /// 英雄物品的道具
    /// </summary>
    public DB_ITEM_DATA m_ItemDate;

    /// <summary>
    /// 英雄英魂的道具
    /// </summary>
    public DB_ITEM_DATA m_FragmentDate;

    /// <summary>
    /// 英魂的顯示數量
    /// </summary>
    private int m_FragmentNum = 0;

    /// <summary>
    /// 原物品的顯示數量
    /// </summary>
    private int m_ItemNum = 0;

    /// <summary>
    /// The item-detail popup opened by OnClickItemUnit; it is kept so that the previous popup can
    /// be destroyed before a new one opens.
    /// </summary>
    private AwardInformation m_AwardInformation;

    /// <summary>
    /// Builds the window under the main panel and stores the callback for leaving the window. It
    /// opens the hero list straight away, so the exchange view stays empty until a hero is clicked.
    /// </summary>
    public static FragmentWnd Create(System.Action backAction) {
        g_Instance = GData.dataLoadManager.LoadUI<FragmentWnd>("THSGUIEx/SwitchCommodityWnd/FragmentWnd", true);
        g_Instance.transform.SetParent(GData.m_MainPanel.transform);
        g_Instance.transform.localPosition = new Vector3(0, 0, -1000);
        g_Instance.m_BackAction = backAction;
        // Passing null means no earlier window is linked to the hero list.
        g_Instance.SelectMainHero(null);
        //主畫面按鈕設定
        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
        // Registers ClickBack as the back handler, so pressing back here leaves the whole window.
        g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.ClickBack);
        if (MainScreenControll.g_Instance != null) {
            // Hides three main-screen objects and shows two others while this window is open; the
            // indices are used as they stand.
            MainScreenControll.g_Instance.m_DisAbleObj[3].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[1].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[2].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[6].SetActive(true);
            MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(true);
        }
        return FragmentWnd.g_Instance;
    }

    /// <summary>
    /// Closes the town screen, if one exists, and then wires every button. The plus and minus
    /// buttons get both a click handler for single steps and a press handler for repeated steps.
    /// </summary>
    protected override void Start() {
        if (TownMain.g_Instance != null) {
            //關閉城鎮畫面
            Destroy(TownMain.g_Instance.gameObject);
        }
        //按下兌換
        UIEventListener.Get(m_OkButton).onClick = OnClickSwitchFragment;
        //魂石兌換量 +
        UIEventListener.Get(m_CounterPlusButton).onClick = (g) => { Plus(); };
        //魂石兌換量 -
        UIEventListener.Get(m_CounterMinusButton).onClick = (g) => { Minus(); };
        //魂石兌換量 長按 +
        UIEventListener.Get(m_CounterPlusButton).onPress = PressCounter;
        //魂石兌換量 長按 -
        UIEventListener.Get(m_CounterMinusButton).onPress = PressCounter;
        //設定最小值
        UIEventListener.Get(m_CounterMinButton).onClick = (g) => { Min(); };
        //設定最大值
        UIEventListener.Get(m_CounterMaxButton).onClick = (g) => { Max(); };
    }

    /// <summary>
    /// 設定英雄選單
    /// </summary>
    /// <param name="obj">從那個視窗連動的GameObject</param>
    public void SelectMainHero(GameObject obj) {
        // The hero list is created once and then reused; if the list was hidden after a hero was
        // picked, it is only shown again.
        if (m_SelectHero == null) {
            /******選擇英雄英雄控制項******/
            m_SelectHero = SelectHero.Create(SelectHero.CreateType.Fragment, this.transform, new Vector3(0f, 0f, -300f), 1, (OrderObject.HeroOrderType)PlayerPrefs.GetInt("HeroOrder"), 0L);
        } else if (m_SelectHero.gameObject.activeSelf == false) {
            //如果原本英雄選單關閉 改成開啟
            m_SelectHero.SetActive(true);
        }
        //改變控制項的顯示資訊
        m_SelectHero.m_TitleLabel.text = _STRINGDATA_.GetString(3714);
        //註冊按下自己的時候會收到的通知
        m_SelectHero.OnClickItem -= OnClickSelectHero;
        // The handler is removed before it is added, so calling SelectMainHero again does not
        // subscribe it twice and one click never runs it twice.
        m_SelectHero.OnClickItem += OnClickSelectHero;
        m_SelectHero.m_LastWnd = base.gameObject;
        m_SelectHero.UpDataHeroUnit();
    }

    /// <summary>
    /// 點擊特定英雄
    /// </summary>
    /// <param name="obj"></param>
    public void OnClickSelectHero(SelectHero obj, HeroUnit Hero) {
        // Stops if the clicked hero is not in the player's hero table, so every later step can
        // rely on m_HeroData.
        if (!GData.PlayerParams.m_Heros.TryGetValue(Hero.m_DBHeroData.lUniqueID, out m_HeroData)) {
            return;
        }
        //根據 Hero 的 ID 取得對應的 ID
        m_ItemXml = _GAMEDATA_<uint, _ITEMDATA_>.GetDataList().ToList().Find(x => (_ITEMDATA_.ITEMTYPE)x.cType == _ITEMDATA_.ITEMTYPE.HERO_FRAGMENT && x.uParam3[0] == m_HeroData.heroID);
        if (m_ItemXml == null) {
            return;
        }
        //改變兌換列表
        m_CommodityInformation.SetData(_SWITCH_COMMODITY_.CommodityType.Item, m_ItemXml.id, 0, 0, 0);
        // Clears the amount texts that SetData may have filled, because this window shows its own
        // amounts in the counter labels.
        m_CommodityInformation.m_SwitchNum.text = string.Empty;
        m_CommodityInformation.m_GetNum.text = string.Empty;
        //push當前畫面回到一個英雄選單
        m_MainScreenControll.m_BackEvent.Push(BackToSelectHero);
        SetDate();
        //關閉舊畫面
        if (obj != null) {
            // obj is the hero list that raised the click; it is hidden, and SelectMainHero shows
            // it again later.
            obj.SetActive(false);
        }
    }

    /// <summary>
    /// Creates the two item slots on first use and then clears every amount and label. The counter
    /// goes back to 0 with both limits at 0, and minus and min are grayed because the counter now
    /// sits at its minimum.
    /// </summary>
    public void ResetData() {
        if (m_FragmentItemUnit == null) {
            m_FragmentItemUnit = ItemUnit.Create(m_FragmentItemTrans);
            UIEventListener.Get(m_FragmentItemUnit.gameObject).onClick = OnClickItemUnit;
        }
        m_FragmentItemUnit.ResetData();
        if (m_GetItemUnit == null) {
            m_GetItemUnit = ItemUnit.Create(m_GetItemTrans);
            UIEventListener.Get(m_GetItemUnit.gameObject).onClick = OnClickItemUnit;
        }
        m_GetItemUnit.ResetData();
        m_FragmentNum = 0;
        m_ItemNum = 0;
        m_FragmentNumLabel.text = string.Empty;
        m_NowGetNumLabel.text = string.Empty;
        m_CounterNumber = 0;
        m_CounterMinLimit = 0;
        m_CounterMaxLimit = 0;
        m_CounterNumberLabel.text = "0";
        m_CounterNumberLabel.effectColor = Color.black;
        m_CounterMinusButton.GetComponent<UISprite>().color = Color.gray;
        m_CounterMinButton.GetComponent<UISprite>().color = Color.gray;
    }

    /// <summary>
    /// 設定顯示版面
    /// </summary>
    private void SetDate() {
        // Resetting first means that each early return below leaves a blank, zeroed view and a
        // counter range of 0 to 0.
        ResetData();
        if (m_ItemXml == null || m_HeroData == null) {
            return;
        }
        //找到英雄魂石英雄相關數據
        _ITEMDATA_ fragment = _GAMEDATA_<uint, _ITEMDATA_>.GetDataList().ToList().Find(x => (_ITEMDATA_.ITEMTYPE)x.cType == _ITEMDATA_.ITEMTYPE.UNIVERSAL_HERO_FRAGMENT);
        if (fragment == null) {
            return;
        }
        //找到英魂的持有量資訊
        m_FragmentDate = GData.PlayerParams.m_Items.Values.ToList().Find(x => x.ItemID == fragment.id);
        // If no entry is held for an item, its count is treated as 0, which also blocks the
        // exchange in OnClickSwitchFragment.
        m_FragmentNum = m_FragmentDate == null ? 0 : m_FragmentDate.Num;
        //取得兌換物品的量
        m_ItemDate = GData.PlayerParams.m_Items.Values.ToList().Find(x => x.ItemID == m_ItemXml.id);
        m_ItemNum = m_ItemDate == null ? 0 : m_ItemDate.Num;
        //改變UI
        m_FragmentItemUnit.SetData(fragment);
        m_FragmentNumLabel.text = string.Format(_STRINGDATA_.GetString(2926), m_FragmentNum);
        m_GetItemUnit.SetData(m_ItemXml);
        m_NowGetNumLabel.text = string.Format(_STRINGDATA_.GetString(2926), m_ItemNum);
        //初始化計數器
        m_CounterMinLimit = 0;
        // The player can trade at most as many units as universal fragments held. For example,
        // holding 12 gives a range of 0 to 12.
        m_CounterMaxLimit = m_FragmentNum;
        // Plus and max are only lit when at least one fragment is held; with 0 held the range is 0
        // to 0 and they stay gray.
        m_CounterPlusButton.GetComponent<UISprite>().color = m_FragmentNum > 0 ? Color.white : Color.gray;
        m_CounterMaxButton.GetComponent<UISprite>().color = m_FragmentNum > 0 ? Color.white : Color.gray;
    }

    #region 計數器

    /// <summary>
    /// 計數器增加
    /// </summary>
    private void Plus() {
        // Clamping keeps the counter inside its range. For example, at 12 with a maximum of 12,
        // Plus computes Clamp(13, 0, 12) = 12 and nothing changes.
        m_CounterNumber = Utility.Clamp(m_CounterNumber + 1, m_CounterMinLimit, m_CounterMaxLimit);
        SettleCounter();
    }

    /// <summary>
    /// 計數器減少
    /// </summary>
    private void Minus() {
        // At 0, Minus computes Clamp(-1, 0, max) = 0, so the counter never goes negative.
        m_CounterNumber = Utility.Clamp(m_CounterNumber - 1, m_CounterMinLimit, m_CounterMaxLimit);
        SettleCounter();
    }

    /// <summary>
    /// 設定最小
    /// </summary>
    private void Min() {
        m_CounterNumber = m_CounterMinLimit;
        SettleCounter();
    }

    /// <summary>
    /// 設定最大
    /// </summary>
    private void Max() {
        m_CounterNumber = m_CounterMaxLimit;
        SettleCounter();
    }

    /// <summary>
    /// 計時器長按增加
    /// </summary>
    /// <param name="button">按下的按鈕</param>
    /// <param name="state">是否按住</param>
    private void PressCounter(GameObject button, bool state) {
        // Any running repeat is stopped first, so a release stops repeating and a new press never
        // runs two repeats at once.
        if (m_CountCoroutine != null) {
            //取消掉執行中的計時器
            this.StopCoroutine(m_CountCoroutine);
        }
        if (state == true) {
            if (button == m_CounterPlusButton) {
                //開始計數器
                m_CountCoroutine = StartCoroutine(CountCoroutine(Plus));
            } else if (button == m_CounterMinusButton) {
                //開始計數器
                m_CountCoroutine = StartCoroutine(CountCoroutine(Minus));
            }
        }
    }

    /// <summary>
    /// 計數器實際協程
    /// </summary>
    private IEnumerator CountCoroutine(System.Action action) {
        // Waits half a second before the first repeat, so a short press counts only through the
        // click handler.
        yield return new WaitForSeconds(0.5f);
        float waitSecond = 0.2f;
        // Plus and Minus clamp the counter, so it stays within its limits and this loop runs until
        // PressCounter stops the coroutine when the button is released.
        while (m_CounterNumber >= m_CounterMinLimit && m_CounterNumber <= m_CounterMaxLimit) {
            action();
            // 長按越久 計數間隔越短
            waitSecond = Mathf.Max(0.01f, waitSecond - 0.01f);
            yield return new WaitForSeconds(waitSecond);
        }
    }

    /// <summary>
    /// 計數器變動後執行
    /// </summary>
    private void SettleCounter() {
        // The number's outline turns red at a maximum that is not zero, so a zero range never
        // shows red.
        m_CounterNumberLabel.effectColor = m_CounterNumber == m_CounterMaxLimit && m_CounterMaxLimit != 0 ? Color.red : Color.black;
        // Each button is grayed exactly when the counter sits at the limit it moves toward.
        m_CounterMinusButton.GetComponent<UISprite>().color = m_CounterNumber == m_CounterMinLimit ? Color.gray : Color.white;
        m_CounterPlusButton.GetComponent<UISprite>().color = m_CounterNumber == m_CounterMaxLimit ? Color.gray : Color.white;
        m_CounterMinButton.GetComponent<UISprite>().color = m_CounterNumber == m_CounterMinLimit ? Color.gray : Color.white;
        m_CounterMaxButton.GetComponent<UISprite>().color = m_CounterNumber == m_CounterMaxLimit ? Color.gray : Color.white;
        //Action
        if (m_CounterSettleAction != null) {
            m_CounterSettleAction();
        }
        m_CounterNumberLabel.text = m_CounterNumber.ToString();
        // The labels show the amounts expected after the trade. For example, holding 10 universal
        // fragments and 2 of the item with the counter at 3 shows 7 and 5.
        m_FragmentNumLabel.text = string.Format(_STRINGDATA_.GetString(2926), m_FragmentNum - m_CounterNumber);
        m_NowGetNumLabel.text = string.Format(_STRINGDATA_.GetString(2926), m_ItemNum + m_CounterNumber);
    }

    #endregion

    #region 交換 & 接收物品
    /// <summary>
    /// 按下交換按鈕
    /// </summary>
    /// <param name="obj"></param>
    private void OnClickSwitchFragment(GameObject obj) {
        // Rejects the trade when no universal fragments are held, before looking at the counter.
        if (m_FragmentDate == null || m_FragmentDate.Num == 0) {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(3706);
            return;
        }
        if (m_CounterNumber <= 0) {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(3718);
            return;
        }
        // Asks for confirmation only when the amount held plus the amount exchanged is above the
        // item's stack limit; otherwise the exchange request is sent at once.
        if (m_ItemDate != null && m_ItemNum + m_CounterNumber > m_ItemDate.ItemData.Stack) {
            PopupWnd.Function Ok = () => { SendSwitchFragment(); return true; };
            PopupWnd.Create(2529, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message, Ok, null, null).SetMessageData(_STRINGDATA_.GetString(3716));
        } else {
            SendSwitchFragment();
        }
    }

    /// <summary>
    /// 發送兌換封包
    /// </summary>
    private void SendSwitchFragment() {
        // Sends the item id and the counter value; local amounts are not changed here and are
        // reloaded only when the reply reaches ShowGetSwitchCommodity.
        C2M_SwitchFragment Protocol = new C2M_SwitchFragment();
        Protocol.XmlID = m_ItemXml.id;
        Protocol.SwitchNum = m_CounterNumber;
        //發送封包給Server
        MainScreenControll.g_Instance.PostPacket(Protocol, true);
    }

    /// <summary>
    /// 兌換物品並顯示
    /// </summary>
    /// <param name="protocol"></param>
    public void ShowGetSwitchCommodity(M2C_SwitchFragment protocol) {
        // Stops without showing anything if the reply's id is unknown or if the reply has no entry
        // for that item.
        _ITEMDATA_ xml = _GAMEDATA_<uint, _ITEMDATA_>.GetData(protocol.XmlID);
        if (xml == null) {
            return;
        }
        DB_ITEM_DATA data = protocol.ItemDatas.ToList().Find(x => x.ItemID == xml.id);
        if (data == null) {
            return;
        }
        DB_ITEM_DATA Reward = new DB_ITEM_DATA();
        Reward.ItemID = data.ItemID;
        // The reward shows the amount traded, taken from the reply, rather than the player's new
        // total of the item.
        Reward.Num = protocol.SwitchNum;
        var wnd = PopupWnd.Create(1009, PopupWnd.MainType.Alert, PopupWnd.MinorType.Rewards, m_MainScreenControll.PlayerEndComerQuestAnimation, m_MainScreenControll.PlayerEndComerQuestAnimation, null);
        List<DB_ITEM_DATA> l_Item = new List<DB_ITEM_DATA>();
        l_Item.Add(Reward);
        wnd.SetRewardsData(null, null, l_Item, null);
        // Reloads the amounts from the player's item table and sets the counter back to 0 for the
        // same hero.
        SetDate();
    }

    #endregion

    //從兌換頁面回到選擇英雄
    private void BackToSelectHero(GameObject obj) {
        // A counter above 0 means an unsent amount was chosen, so the player is asked before
        // returning to the list; choosing OK reopens the list.
        if (m_CounterNumber > 0) {
            PopupWnd.Function OK = () => {
                SelectMainHero(null);
                return true;
            };
            PopupWnd.Create(2529, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message, OK, null,null).SetMessageData(_STRINGDATA_.GetString(3717));	
        }else {
            SelectMainHero(null);
        }
    }

    /// <summary>
    /// 從這個視窗退出
    /// </summary>
    /// <param name="obj"></param>
    void ClickBack(GameObject obj) {
        // The stored callback runs before the window is destroyed.
        if (m_BackAction != null) {
            m_BackAction();
        }
        if (g_Instance != null) {
            Destroy(this.gameObject);
        }
    }

    #region 點開物品資料
    /// <summary>
    /// 按下物品事件
    /// </summary>
    private void OnClickItemUnit(GameObject obj) {
        // Destroys the previous detail popup first, so only one is open even when the click
        // carries no item slot.
        if (m_AwardInformation != null) {
            Destroy(m_AwardInformation.gameObject);
        }
        if (obj == null) {
            return;
        }
        var itemUnit = obj.GetComponent<ItemUnit>();
        if (itemUnit == null) {
            return;
        }
        m_AwardInformation = AwardInformation.Create(g_Instance.transform);
        m_AwardInformation.transform.localPosition = new Vector3(0, 0, -1000);
        // Shows the details of whichever slot was clicked, using the item data that slot holds.
        m_AwardInformation.SetData(AwardInformation.GetRewardType.Item, itemUnit.m_ItemXml.id, 0, 0);
    }

    #endregion
}
