/*
 * Builds and runs one modal popup window made with NGUI widgets. Create loads a prefab, and
 * Initialize stores the title, the callbacks and the two type enums, lays out the buttons, and
 * replaces any popup already registered in g_Instance. The caller then calls the Set...Data method
 * that matches the MinorType. That method turns on its section, sizes the scroll areas, builds
 * hero, equip or item units, sets up the counter if it has one, and ends by choosing the render
 * layer. Counter state lives in the counter fields and m_CounterSettleAction, which every counter
 * popup reuses, and the chosen result is published through m_Value. Clicks go through Confirm,
 * Cancel or Close, which destroy the popup unless the callback returns false; any type mismatch or
 * bad input logs an error and destroys it.
 */
using UnityEngine;



using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DB = TELRELIN.Network.Protocols.GameClient.GameServer;
using GD = TELRELIN.GameData;

/// <summary>
/// A scene component that carries every popup section; Initialize and one Set...Data call decide
/// which parts are shown.
/// </summary>
public class PopupWnd : MonoBehaviour
{
    /// <summary>
    /// The most recently initialized popup, or null once that popup has been destroyed.
    /// </summary>
    public static PopupWnd g_Instance;

    public GameObject m_Mask;
    public GameObject m_Window;
    public UISprite m_BackgroundSprite;
    public UILabel m_TitleLabel;
    public UISprite m_TitleBackgroundSprite;
    public GameObject m_PatternsObject;
    public GameObject m_ConfirmButton;
    public GameObject m_CancelButton;

    [Header("Units")]
    public GameObject m_Units;
    public UIPanel m_UnitsScrollPanel;
    public UIScrollView m_UnitsScrollView;
    public UIGrid m_UnitsGrid;
    public BoxCollider m_UnitsDragCollider;
    public UISprite m_UnitsScrollBackgroundSprite;

    [Header("Message")]
    public GameObject m_Message;
    public UIPanel m_MessageScrollPanel;
    public UIScrollView m_MessageScrollView;
    public UILabel m_MessageLabel;
    public BoxCollider m_MessageDragCollider;

    [Header("Slider")]
    public UISlider m_Slider;
    public UISprite m_SliderThumbSprite;
    public UIWidget m_SliderWidget;
    public UISprite m_SliderBackgroundSprite;

    [Header("Counter")]
    public GameObject m_Counter;
    public UILabel m_CounterNumberLabel;
    public GameObject m_CounterPlusButton;
    public GameObject m_CounterMinusButton;
    public GameObject m_CounterMinButton;
    public GameObject m_CounterMaxButton;
    public UILabel m_CounterPrompt;
    /// <summary>
    /// The current counter value, changed only through SettleCounter, which keeps it within
    /// m_CounterMinLimit and m_CounterMaxLimit.
    /// </summary>
    int m_CounterNumber;
    /// <summary>
    /// Inclusive bounds, set by each counter-based Set...Data method before its first SettleCounter
    /// call; the Min and Max buttons jump straight to them.
    /// </summary>
    int m_CounterMinLimit;
    int m_CounterMaxLimit;
    /// <summary>
    /// A view-specific hook that SettleCounter runs after clamping, used to refresh labels that
    /// depend on the count; it stays null for popups without a counter.
    /// </summary>
    Action m_CounterSettleAction;
    /// <summary>
    /// The auto-repeat coroutine started while plus or minus is held; it is kept so that a release
    /// or a new press can stop it.
    /// </summary>
    Coroutine m_CountCoroutine;

    /// <summary>
    /// Read by callers after Confirm. It holds the clamped counter as a decimal string, or for
    /// Organize a "key,index" pair such as "Rank,2". It stays null until one of those paths sets
    /// it.
    /// </summary>
    public string m_Value { get; private set; }
    /// <summary>
    /// Both types are fixed by Initialize; each Set...Data method checks MinorType before doing
    /// anything else.
    /// </summary>
    MainType m_MainType;
    MinorType m_MinorType;
    /// <summary>
    /// These callbacks decide whether the popup closes: a null callback or a true result destroys
    /// it, and false keeps it open.
    /// </summary>
    Function m_ConfirmFunction;
    Function m_CancelFunction;
    Function m_CloseFunction;

    [Header("AddFriend")]
    public GameObject m_FriendInformation;
    public UILabel m_FriendLevelLabel;
    public UILabel m_FriendNameLabel;

    [Header("Cost")]
    public GameObject m_Cost;
    public UISprite m_CostIconSprite;
    public UILabel m_CostNumberLabel;
    public GameObject m_CostPointType;
    public UILabel m_CostPointTypeTitleLabel;

    [Header("CategoryRewards")]
    public GameObject m_CategoryUnit;

    [Header("Organize")]
    public GameObject m_Organize;
    public GameObject m_OrganizeLevelButton;
    public GameObject m_OrganizeRankButton;
    public GameObject[] m_OrganizeElementButtons;

    [Header("FeelItem")]
    public GameObject m_GiftFeelItem;
    public Transform m_FeelItemTrans;
    public UILabel m_FeelItemComment;
    public UILabel m_FeelLabel1;
    public UILabel m_FeelLabel2;
    /// <summary>
    /// The feeling gained per item and the feeling cap, both read by the FeelItem settle action.
    /// </summary>
    int m_nItemAddFeel;
    int m_MaxFeel;

    [Header("EquipLevelItem")]
    public UILabel m_OwnedQTY;

    /// <summary>
    /// The experience per item, the total experience at the maximum equipment level, and the extra
    /// experience passed in by the caller, all used by the EquipLevelItem settle action.
    /// </summary>
    long m_nItemAddExp;
    long m_MaxExp;
    long m_SubMaxExp;

    [Header("SkillUpgrade")]
    public GameObject m_SkillUpgrade;
    public UILabel m_SkillUpgradeInterval;
    public UILabel m_SkillUpgradeMaxLevel;
    public UILabel m_SkillUpgradeCost;

    /// <summary>
    /// Same as the string-ID Create, except that it loads the alternate prefab path.
    /// </summary>
    public static PopupWnd AloneCreate(uint stringXID, MainType mainType, MinorType minorType, Function confirmFunction = null, Function cancelFunction = null, Function closeFunction = null)
    {
        return Create(GD._STRINGDATA_.GetString(stringXID), mainType, minorType, confirmFunction, cancelFunction, closeFunction, true);
    }

    /// <summary>
    /// Resolves the title from the string table and creates the popup from the default prefab.
    /// </summary>
    public static PopupWnd Create(uint stringXID, MainType mainType, MinorType minorType, Function confirmFunction = null, Function cancelFunction = null, Function closeFunction = null)
    {
        return Create(GD._STRINGDATA_.GetString(stringXID), mainType, minorType, confirmFunction, cancelFunction, closeFunction);
    }

    /// <summary>
    /// isAlone picks between two prefab paths. Initialize then wires the loaded instance and
    /// registers it, and the popup is returned so the caller can fill it with the Set...Data method
    /// that matches minorType.
    /// </summary>
    public static PopupWnd Create(string title, MainType mainType, MinorType minorType, Function confirmFunction = null, Function cancelFunction = null, Function closeFunction = null, Boolean isAlone = false)
    {
        string path = (isAlone) ? "Data/aloaduse/APopupWnd/APopupWnd" : "THSGUIEx/PopupWnd/PopupWnd";
        PopupWnd popupWnd = GData.dataLoadManager.LoadUI<PopupWnd>(path, true);
        popupWnd.Initialize(title, mainType, minorType, confirmFunction, cancelFunction, closeFunction);
        return popupWnd;
    }

    /// <summary>
    /// Sets the first UILabel under the button. Initialize calls this so that string IDs replace
    /// the prefab text.
    /// </summary>
    public void SetConFirmButtonText(uint stringXID)
    {
        m_ConfirmButton.GetComponentInChildren<UILabel>().text = GD._STRINGDATA_.GetString(stringXID);
    }

    public void SetCancelButtonText(uint stringXID)
    {
        m_CancelButton.GetComponentInChildren<UILabel>().text = GD._STRINGDATA_.GetString(stringXID);
    }

    /// <summary>
    /// Replaces a callback after creation; the next press uses the new one.
    /// </summary>
    public void SetConfirmFunction(Function function)
    {
        m_ConfirmFunction = function;
    }

    public void SetCancelFunction(Function function)
    {
        m_CancelFunction = function;
    }

    public void SetCloseFunction(Function function)
    {
        m_CloseFunction = function;
    }

    /// <summary>
    /// Runs the confirm callback if one is set; the popup stays open only when that callback
    /// returns false.
    /// </summary>
    public void Confirm()
    {
        if (m_ConfirmFunction == null || m_ConfirmFunction())
        {
            DestroyObject();
        }
    }

    public void Cancel()
    {
        if (m_CancelFunction == null || m_CancelFunction())
        {
            DestroyObject();
        }
    }

    /// <summary>
    /// Mask clicks land here. With no close callback this defers to Cancel, so the cancel callback
    /// also governs tapping outside the window; with a close callback, only its result decides.
    /// </summary>
    public void Close()
    {
        if (m_CloseFunction == null)
        {
            Cancel();
        }
        else if (m_CloseFunction())
        {
            DestroyObject();
        }
    }

    /// <summary>
    /// Sets up a new popup: it replaces the previous instance, stores the title, the types and the
    /// callbacks, binds the three clickable objects, and places the buttons according to MainType.
    /// </summary>
    void Initialize(string title, MainType mainType, MinorType minorType, Function confirmFunction, Function cancelFunction, Function closeFunction)
    {
        // Destroy is deferred, so the old popup's OnDestroy runs later. It clears g_Instance only
        // while g_Instance still refers to that old popup.
        if (g_Instance != null)
        {
            g_Instance.DestroyObject();
        }

        g_Instance = this;

        m_TitleLabel.text = title;
        m_MainType = mainType;
        m_MinorType = minorType;
        m_ConfirmFunction = confirmFunction;
        m_CancelFunction = cancelFunction;
        m_CloseFunction = closeFunction;

        // Assigning onClick replaces any handler already on the listener, so these buttons call
        // only this instance's methods.
        UIEventListener.Get(m_ConfirmButton).onClick = x => { Confirm(); };
        UIEventListener.Get(m_CancelButton).onClick = x => { Cancel(); };
        // The full-screen mask goes to Close, not Cancel, so a close callback can treat outside
        // taps differently.
        UIEventListener.Get(m_Mask).onClick = x => { Close(); };

        // MainType decides which buttons appear; some Set...Data methods move them again
        // afterwards.
        switch (m_MainType)
        {
            // 狀態錯誤
            case MainType.None:
                {
                    LogError("MainType Error !");
                }
                // Returns before the popup is positioned or animated, because LogError has already
                // requested its destruction.
                return;

            // 警告視窗
            case MainType.Alert:
                {
                    // Single-button layout: confirm is centred at x 0 and cancel is hidden.
                    SetConFirmButtonText(1009);
                    m_ConfirmButton.SetActive(true);
                    m_ConfirmButton.transform.localPosition = new Vector3(0, -140, -40);
                    m_CancelButton.SetActive(false);
                }
                break;

            // 一般確認視窗
            case MainType.Confirm:
                {
                    // Two-button layout: confirm at x 100 and cancel at x -100, both at y -140.
                    SetConFirmButtonText(1009);
                    m_ConfirmButton.SetActive(true);
                    m_ConfirmButton.transform.localPosition = new Vector3(100, -140, -40);
                    SetCancelButtonText(1010);
                    m_CancelButton.SetActive(true);
                    m_CancelButton.transform.localPosition = new Vector3(-100, -140, -40);
                }
                break;
        }

        // Parents the popup under the main panel at z -2900 and then starts the show effect on the
        // window. Only Alert and Confirm reach this, since None returned above.
        GameMainObject.InitTransform(GData.m_MainPanel.transform, transform, new Vector3(0, 0, -2900));
        StartCoroutine(GData.ShowDialogEffect(m_Window));
    }

    #region 設置介面型態

    /* 目前只有獎勵物品設置使用，因為他的介面更動明顯
     */

    void SetRewardType(float sizeX, float sizeY, float localPositionY,
        int maxPerLine, float cellWidth, float cellHeight, float localPositionX)
    {
        // Restyles the window for reward lists and sets up the units area with a framed scroll
        // background. Only Alert popups pass this check, so Rewards, RewardsMessage and
        // CategoryRewards popups must be created with MainType.Alert; otherwise destruction is
        // requested here.
        if (m_MainType != MainType.Alert)
        {
            LogError("MainType incompatible !");
            return;
        }

        #region 背景調整
        m_BackgroundSprite.spriteName = "0006";
        m_BackgroundSprite.MakePixelPerfect();

        m_TitleLabel.text = GD._STRINGDATA_.GetString(144);
        m_TitleLabel.fontSize = 36;
        m_TitleLabel.transform.localPosition = new Vector3(0, 230, -10);

        m_TitleBackgroundSprite.spriteName = "0007";
        m_TitleBackgroundSprite.MakePixelPerfect();
        m_TitleBackgroundSprite.transform.localPosition = new Vector3(0, -10, 10);

        m_PatternsObject.SetActive(true);
        m_PatternsObject.transform.localPosition = new Vector3(0, -160);
        // Moves the confirm button 20 down from wherever Initialize put it, because the change is
        // relative.
        m_ConfirmButton.transform.localPosition = m_ConfirmButton.transform.localPosition - new Vector3(0, 20);
        #endregion

        // The frame follows the scroll area: it is 700 wide and 10 taller than the visible height,
        // so a 240-high area gets 250. It sits one unit behind the panel.
        SetUnits(sizeX, sizeY, localPositionY, maxPerLine, cellWidth, cellHeight, localPositionX);
        m_UnitsScrollBackgroundSprite.SetActive(true);
        m_UnitsScrollBackgroundSprite.width = 700;
        m_UnitsScrollBackgroundSprite.height = Mathf.RoundToInt(sizeY) + 10;
        m_UnitsScrollBackgroundSprite.transform.localPosition = new Vector3(0, localPositionY, -1);
    }

    void SetUnits(float sizeX, float sizeY, float localPositionY,
        int maxPerLine, float cellWidth, float cellHeight, float localPositionX)
    {
        // Sizes the units scroll area. The clip region and the drag collider get the same sizeX by
        // sizeY box at localPositionY, so drags match what is visible. The grid gets its column
        // count and cell size, and the slider gets the area's height with a thumb half as tall
        // (120 for 240) at localPositionX.
        m_Units.SetActive(true);

        m_UnitsScrollPanel.baseClipRegion = new Vector4(0, 0, sizeX, sizeY);
        m_UnitsScrollPanel.transform.localPosition = new Vector3(0, localPositionY, -5);
        m_UnitsDragCollider.size = new Vector3(sizeX, sizeY, 1);
        m_UnitsDragCollider.transform.localPosition = new Vector3(0, localPositionY, -5);
        m_UnitsGrid.maxPerLine = maxPerLine;
        m_UnitsGrid.cellWidth = cellWidth;
        m_UnitsGrid.cellHeight = cellHeight;
        m_SliderThumbSprite.height = Mathf.RoundToInt(sizeY) / 2;
        m_SliderWidget.height = Mathf.RoundToInt(sizeY);
        m_SliderBackgroundSprite.height = Mathf.RoundToInt(sizeY);
        m_Slider.transform.localPosition = new Vector3(localPositionX, localPositionY);
    }

    /// <summary>
    /// Sizes the message clip region and makes the label exactly as wide as it; the label's height
    /// is left to its text.
    /// </summary>
    void SetMessage(float sizeX, float sizeY, float localPositionY)
    {
        m_Message.SetActive(true);

        m_MessageScrollPanel.baseClipRegion = new Vector4(0, 0, sizeX, sizeY);
        m_MessageScrollPanel.transform.localPosition = new Vector3(0, localPositionY, -5);
        m_MessageLabel.width = Mathf.RoundToInt(sizeX);
    }

    /// <summary>
    /// Shows the counter at the given height and binds its buttons. Plus and minus get both a click
    /// handler for single steps and a press handler for auto-repeat while held; min and max jump to
    /// the limits. The caller sets the limits and the settle action afterwards.
    /// </summary>
    void SetCounter(float localPositionY)
    {
        m_Counter.SetActive(true);
        m_Counter.transform.localPosition = new Vector3(0, localPositionY);

        UIEventListener.Get(m_CounterPlusButton).onClick = x => { Plus(); };
        UIEventListener.Get(m_CounterMinusButton).onClick = x => { Minus(); };
        UIEventListener.Get(m_CounterPlusButton).onPress = PressCounter;
        UIEventListener.Get(m_CounterMinusButton).onPress = PressCounter;
        UIEventListener.Get(m_CounterMinButton).onClick = x => { Min(); };
        UIEventListener.Get(m_CounterMaxButton).onClick = x => { Max(); };
    }

    #endregion

    #region 創建介面資訊

    /// <summary>
    /// Adds one hero unit at 70% scale per entry under parentTransform; null input adds nothing.
    /// The rank comes from the player's own copy of that hero if one exists, otherwise from the
    /// hero's initial rank in game data, and no rank is shown when neither is available.
    /// </summary>
    void CreateHeroUnits(IEnumerable<DB.DB_HERO_DATA> dbHeroDatas, Transform parentTransform)
    {
        if (dbHeroDatas != null)
        {
            foreach (var _dbHeroData in dbHeroDatas)
            {
                var heroUnit = HeroUnit.Create(parentTransform);
                heroUnit.transform.localScale = new Vector3(0.7f, 0.7f, 1);
                heroUnit.SetData(_dbHeroData);
                heroUnit.SetEffect(false);

                // A linear search over the player's heroes by heroID, run once per entry.
                var temp = GData.PlayerParams.m_Heros.Values.FirstOrDefault(
                    (DB.DB_HERO_DATA x) => { return x.heroID == _dbHeroData.heroID; });

                if (temp != null)
                    heroUnit.ShowRank(temp.rank);
                else if (_dbHeroData.HeroData != null)
                    heroUnit.ShowRank(_dbHeroData.HeroData.cInitRank);
            }
        }
    }

    /// <summary>
    /// Equipment units show the rank carried in the equipment data itself; null input adds nothing.
    /// </summary>
    void CreateEquipUnits(IEnumerable<DB.DB_EQUIP_DATA> dbEquipDatas, Transform parentTransform)
    {
        if (dbEquipDatas != null)
        {
            foreach (var dbEquipData in dbEquipDatas)
            {
                var equipUnit = EquipUnit.Create(parentTransform);
                equipUnit.transform.localScale = new Vector3(0.7f, 0.7f, 1);
                equipUnit.SetData(dbEquipData);
                equipUnit.ShowRank(dbEquipData.cRank);
                equipUnit.SetEffect(false);
            }
        }
    }

    /// <summary>
    /// Adds item units with a count badge, except in UnitsMessage popups, where the counts are left
    /// off.
    /// </summary>
    void CreateItemUnits(IEnumerable<DB.DB_ITEM_DATA> dbItemDatas, Transform parentTransform)
    {
        if (dbItemDatas != null)
        {
            foreach (var dbItemData in dbItemDatas)
            {
                var itemUnit = ItemUnit.Create(parentTransform);
                itemUnit.transform.localScale = new Vector3(0.7f, 0.7f, 1);
                itemUnit.SetData(dbItemData);

                if (m_MinorType != MinorType.UnitsMessage)
                {
                    // A count of zero is shown as 1. Currency items multiply the count by their
                    // first parameter, so Num 3 with uParam1[0] of 100 shows 300.
                    var number = (dbItemData.Num == 0) ? 1 : dbItemData.Num;
                    if (dbItemData.ItemData.IsCurrencyType())
                        number *= (int)dbItemData.ItemData.uParam1[0];
                    itemUnit.SetNumber(number);
                    itemUnit.AutoAdjustLabelScale();
                }

                itemUnit.SetEffect(false);
            }
        }
    }

    /// <summary>
    /// Turns each ResourceReward into a bare item record so the same ItemUnit can draw it. Only
    /// ItemID is filled in, and the shown count comes from m_Number, not from the record.
    /// </summary>
    void CreateItemUnits(IEnumerable<ResourceReward> resourceRewards, Transform parentTransform)
    {
        if (resourceRewards != null)
        {
            foreach (var resourceReward in resourceRewards)
            {
                var tempDBIteData = new DB.DB_ITEM_DATA();

                // Each of the six Type values maps to one fixed item ID.
                switch (resourceReward.m_Type)
                {
                    case ResourceReward.Type.Point: tempDBIteData.ItemID = 501; break;
                    case ResourceReward.Type.Money: tempDBIteData.ItemID = 511; break;
                    case ResourceReward.Type.Reputation: tempDBIteData.ItemID = 521; break;
                    case ResourceReward.Type.PVPCurrency: tempDBIteData.ItemID = 531; break;
                    case ResourceReward.Type.GuildCurrency: tempDBIteData.ItemID = 541; break;
                    case ResourceReward.Type.AP: tempDBIteData.ItemID = 1005; break;
                }

                var itemUnit = ItemUnit.Create(parentTransform);
                itemUnit.transform.localScale = new Vector3(0.7f, 0.7f, 1);
                itemUnit.SetData(tempDBIteData);

                if (m_MinorType != MinorType.UnitsMessage)
                {
                    itemUnit.SetNumber(resourceReward.m_Number);
                    itemUnit.AutoAdjustLabelScale();
                }

                itemUnit.SetEffect(false);
            }
        }
    }

    #endregion

    #region Counter 元件操作

    /// <summary>
    /// All four counter actions go through SettleCounter, so the limits, the button tints and the
    /// settle action apply the same way; stepping past a limit stays at that limit.
    /// </summary>
    void Plus()
    {
        SettleCounter(m_CounterNumber + 1);
    }

    void Minus()
    {
        SettleCounter(m_CounterNumber - 1);
    }

    void Min()
    {
        SettleCounter(m_CounterMinLimit);
    }

    void Max()
    {
        SettleCounter(m_CounterMaxLimit);
    }

    /// <summary>
    /// Bound to onPress of plus and minus. Any running repeat is stopped first, so a release (state
    /// false) only stops it and a new press never leaves two repeats running.
    /// </summary>
    void PressCounter(GameObject button, bool state)
    {
        if (m_CountCoroutine != null)
        {
            StopCoroutine(m_CountCoroutine);
        }

        if (state)
        {
            if (button == m_CounterPlusButton)
            {
                m_CountCoroutine = StartCoroutine(CountCoroutine(Plus));
            }
            else if (button == m_CounterMinusButton)
            {
                m_CountCoroutine = StartCoroutine(CountCoroutine(Minus));
            }
        }
    }

    /// <summary>
    /// Waits 0.5 s, then repeats the action, shortening the gap by 0.01 s each time: 0.19 s after
    /// the first step, 0.18 s after the second, and the 0.01 s floor after 19 steps. It loops until
    /// PressCounter stops it or the popup is destroyed.
    /// </summary>
    IEnumerator CountCoroutine(Action action)
    {
        // This delay lets a quick tap count once through onClick before repeating starts.
        yield return new WaitForSeconds(0.5f);
        float waitSecond = 0.2f;

        while (true)
        {
            action();
            waitSecond = Mathf.Max(0.01f, waitSecond - 0.01f);
            yield return new WaitForSeconds(waitSecond);
        }
    }

    /// <summary>
    /// The single path for changing the count. It clamps the number to the limits, greys out
    /// buttons that cannot move further, turns the number label's effect colour red at the maximum,
    /// runs the view's settle action and publishes the count as m_Value. Example: limits 1 to 5 and
    /// a number of 7 give 5, with plus and max greyed out.
    /// </summary>
    void SettleCounter(int number)
    {
        m_CounterNumber = TELRELIN.Utility.Clamp(number, m_CounterMinLimit, m_CounterMaxLimit);

        m_CounterNumberLabel.effectColor = (m_CounterNumber == m_CounterMaxLimit) ? Color.red : Color.black;
        m_CounterMinusButton.GetComponent<UISprite>().color = (m_CounterNumber == m_CounterMinLimit) ? Color.gray : Color.white;
        m_CounterPlusButton.GetComponent<UISprite>().color = (m_CounterNumber == m_CounterMaxLimit) ? Color.gray : Color.white;
        m_CounterMinButton.GetComponent<UISprite>().color = (m_CounterNumber == m_CounterMinLimit) ? Color.gray : Color.white;
        m_CounterMaxButton.GetComponent<UISprite>().color = (m_CounterNumber == m_CounterMaxLimit) ? Color.gray : Color.white;

        if (m_CounterSettleAction != null)
        {
            m_CounterSettleAction();
        }

        // m_Value is written after the settle action, so settle actions must read m_CounterNumber
        // and not m_Value.
        m_Value = m_CounterNumber.ToString();
    }

    #endregion

    #region 未分類程序
    /// <summary>
    /// Chooses the render layer for the whole popup. During a tutorial whose pending message is one
    /// of the two listed, the popup stays on the Main layer and the counter text is forced to 1/1;
    /// otherwise it moves to the Popup layer.
    /// </summary>
    void SetLayer()
    {
        var layer = (TutorialWnd.g_Instance != null &&
            (TutorialWnd.g_Instance.TutorialXML.pSendMessage == "Send_ChangeHeroEquip" ||
            TutorialWnd.g_Instance.TutorialXML.pSendMessage == "Send_OnClickMergeItem"))
            ? "Main" : "Popup";
        m_CounterNumberLabel.text = (TutorialWnd.g_Instance != null &&
            (TutorialWnd.g_Instance.TutorialXML.pSendMessage == "Send_ChangeHeroEquip" ||
            TutorialWnd.g_Instance.TutorialXML.pSendMessage == "Send_OnClickMergeItem"))
            ? "1/1" : m_CounterNumberLabel.text;

        // NGUITools.SetLayer also applies to child objects, so the content-setting methods call
        // this last, after their units exist.
        NGUITools.SetLayer(gameObject, LayerMask.NameToLayer(layer));
    }
    #endregion

    #region 生命週期函式

    /// <summary>
    /// Every validation failure ends here: the error is logged with both types and the popup is
    /// destroyed, so mismatched data makes the popup disappear rather than show partly filled.
    /// </summary>
    void LogError(string message)
    {
        Debug.LogErrorFormat("MainType : {0}; MinorType : {1}; Message : {2}", m_MainType, m_MinorType, message);
        DestroyObject();
    }

    /// <summary>
    /// The shared exit for Confirm, Cancel, Close, LogError and replacement by a newer popup.
    /// </summary>
    void DestroyObject()
    {
        if (gameObject != null)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Releases the singleton slot only if no newer popup has taken it.
    /// </summary>
    void OnDestroy()
    {
        if (g_Instance == this)
        {
            g_Instance = null;
        }
    }

    #endregion

    #region 介面資訊設置

    /// <summary>
    /// Units popup: a 540 by 240 scroll area with four 126-wide columns. Null or empty collections
    /// add nothing, so a call with every collection empty still shows an empty area.
    /// </summary>
    public void SetUnitsData(IEnumerable<DB.DB_HERO_DATA> dbHeroDatas, IEnumerable<DB.DB_EQUIP_DATA> dbEquipDatas, IEnumerable<DB.DB_ITEM_DATA> dbItemDatas)
    {
        if (m_MinorType != MinorType.Units)
        {
            LogError("MinorType incompatible !");
            return;
        }

        SetUnits(540f, 240, 15f, 4, 126f, 126f, 290f);

        CreateHeroUnits(dbHeroDatas, m_UnitsGrid.transform);
        CreateEquipUnits(dbEquipDatas, m_UnitsGrid.transform);
        CreateItemUnits(dbItemDatas, m_UnitsGrid.transform);

        m_UnitsGrid.Reposition();
        m_UnitsScrollView.ResetPosition();

        // Centres short lists: with n units in the first row, the grid moves left by 63, half a
        // cell, for each column after the first. Three units give -126, so the cells sit at -126,
        // 0 and 126. One row of four or fewer is also aligned vertically against the scroll view's
        // offset; larger sets keep y at 0.
        int transform_ChildCount = m_UnitsGrid.transform.childCount;

        if (transform_ChildCount > 0)
            m_UnitsGrid.transform.localPosition = new Vector3(-63f * (Math.Min(transform_ChildCount, 4) - 1), (transform_ChildCount <= 4) ? 15 - m_UnitsScrollView.transform.localPosition.y : 0);

        SetLayer();
    }

    /// <summary>
    /// Resolves the string ID and hands off to the string overload.
    /// </summary>
    public void SetMessageData(uint stringXID)
    {
        SetMessageData(GD._STRINGDATA_.GetString(stringXID));
    }

    /// <summary>
    /// Message popup: a 400 by 225 scroll area at y 15. Null or empty text destroys the popup.
    /// </summary>
    public void SetMessageData(string message)
    {
        if (m_MinorType != MinorType.Message)
        {
            LogError("MinorType incompatible !");
            return;
        }
        else if (String.IsNullOrEmpty(message))
        {
            LogError("message is null !");
            return;
        }

        SetMessage(400f, 225f, 15f);

        m_MessageLabel.text = message;
        m_MessageScrollView.ResetPosition();

        // When this holds, the label moves to y 15 minus the message panel's y, which is 0 with
        // the panel at 15 as set above.
        if (m_UnitsScrollPanel == null || m_UnitsScrollPanel.GetViewSize().y > m_MessageLabel.height)
        {
            m_MessageLabel.transform.localPosition = new Vector3(0, 15 - m_MessageScrollPanel.transform.localPosition.y, -50);
        }

        SetLayer();
    }

    /// <summary>
    /// These overloads pass null for the two unit collections they do not take.
    /// </summary>
    public void SetUnitsMessageData(IEnumerable<DB.DB_HERO_DATA> dbHeroDatas, uint stringXID)
    {
        SetUnitsMessageData(dbHeroDatas, null, null, stringXID);
    }

    public void SetUnitsMessageData(IEnumerable<DB.DB_HERO_DATA> dbHeroDatas, string message)
    {
        SetUnitsMessageData(dbHeroDatas, null, null, message);
    }

    public void SetUnitsMessageData(IEnumerable<DB.DB_EQUIP_DATA> dbEquipDatas, uint stringXID)
    {
        SetUnitsMessageData(null, dbEquipDatas, null, stringXID);
    }

    public void SetUnitsMessageData(IEnumerable<DB.DB_EQUIP_DATA> dbEquipDatas, string message)
    {
        SetUnitsMessageData(null, dbEquipDatas, null, message);
    }

    public void SetUnitsMessageData(IEnumerable<DB.DB_ITEM_DATA> dbItemDatas, uint stringXID)
    {
        SetUnitsMessageData(null, null, dbItemDatas, stringXID);
    }

    public void SetUnitsMessageData(IEnumerable<DB.DB_ITEM_DATA> dbItemDatas, string message)
    {
        SetUnitsMessageData(null, null, dbItemDatas, message);
    }

    public void SetUnitsMessageData(IEnumerable<DB.DB_HERO_DATA> dbHeroDatas, IEnumerable<DB.DB_EQUIP_DATA> dbEquipDatas, IEnumerable<DB.DB_ITEM_DATA> dbItemDatas, uint stringXID)
    {
        SetUnitsMessageData(dbHeroDatas, dbEquipDatas, dbItemDatas, GD._STRINGDATA_.GetString(stringXID));
    }

    /// <summary>
    /// UnitsMessage popup: units at the top (540 by 160 at y 55) and a 65-high message below them
    /// at y -70. At least one collection must have an element and the message must be non-empty, or
    /// the popup is destroyed. Any() enumerates each collection once before the units are built
    /// from it.
    /// </summary>
    public void SetUnitsMessageData(IEnumerable<DB.DB_HERO_DATA> dbHeroDatas, IEnumerable<DB.DB_EQUIP_DATA> dbEquipDatas, IEnumerable<DB.DB_ITEM_DATA> dbItemDatas, string message)
    {
        if (m_MinorType != MinorType.UnitsMessage)
        {
            LogError("MinorType incompatible !");
            return;
        }
        else if ((dbHeroDatas == null || !dbHeroDatas.Any()) && (dbEquipDatas == null || !dbEquipDatas.Any()) && (dbItemDatas == null || !dbItemDatas.Any()))
        {
            LogError("All unitDatas are null !");
            return;
        }
        else if (String.IsNullOrEmpty(message))
        {
            LogError("message is null !");
            return;
        }

        SetUnits(540f, 160f, 55f, 4, 126f, 126f, 290f);
        SetMessage(400f, 65f, -70f);

        CreateHeroUnits(dbHeroDatas, m_UnitsGrid.transform);
        CreateEquipUnits(dbEquipDatas, m_UnitsGrid.transform);
        CreateItemUnits(dbItemDatas, m_UnitsGrid.transform);

        m_UnitsGrid.Reposition();
        m_UnitsScrollView.ResetPosition();

        int transform_ChildCount = m_UnitsGrid.transform.childCount;

        // Same centring as SetUnitsData, with 55 matching this layout's units panel y.
        if (transform_ChildCount > 0)
            m_UnitsGrid.transform.localPosition = new Vector3(-63f * (Math.Min(transform_ChildCount, 4) - 1), (transform_ChildCount <= 4) ? 55 - m_UnitsScrollView.transform.localPosition.y : 0);

        m_MessageLabel.text = message;
        m_MessageScrollView.ResetPosition();

        SetLayer();
    }

    /// <summary>
    /// The overloads default unitNumber to 1, the starting number to minLimit and the prompt to
    /// empty. An int fourth argument selects the number overload, so pass a uint to set unitNumber.
    /// </summary>
    public void SetItemExchangeData(DB.DB_ITEM_DATA dbItemData, int minLimit, int maxLimit)
    {
        SetItemExchangeData(dbItemData, minLimit, maxLimit, 1, minLimit, string.Empty);
    }

    public void SetItemExchangeData(DB.DB_ITEM_DATA dbItemData, int minLimit, int maxLimit, uint unitNumber)
    {
        SetItemExchangeData(dbItemData, minLimit, maxLimit, unitNumber, minLimit, string.Empty);
    }

    public void SetItemExchangeData(DB.DB_ITEM_DATA dbItemData, int minLimit, int maxLimit, int number)
    {
        SetItemExchangeData(dbItemData, minLimit, maxLimit, 1, number, string.Empty);
    }

    public void SetItemExchangeData(DB.DB_ITEM_DATA dbItemData, int minLimit, int maxLimit, string prompt)
    {
        SetItemExchangeData(dbItemData, minLimit, maxLimit, 1, minLimit, prompt);
    }

    /// <summary>
    /// ItemExchange popup: a counter under the item picks how many exchanges to make. The upper
    /// bound is how many whole units the owned count covers, capped by maxLimit unless maxLimit is
    /// 0. A unitNumber of zero is rejected before the division.
    /// </summary>
    public void SetItemExchangeData(DB.DB_ITEM_DATA dbItemData, int minLimit, int maxLimit, uint unitNumber, int number, string prompt)
    {
        if (m_MinorType != MinorType.ItemExchange)
        {
            LogError("MinorType incompatible !");
            return;
        }
        else if (dbItemData == null)
        {
            LogError("dbItemData is null !");
            return;
        }
        else if (unitNumber == 0)
        {
            LogError("unitNumber == 0 !");
            return;
        }

        SetCounter(-50);

        var itemUnit = ItemUnit.Create(m_Window.transform);
        itemUnit.transform.localPosition = new Vector3(0, 65);
        itemUnit.SetData(dbItemData);

        // Set before SettleCounter, so the first settle already fills the n/max label.
        m_CounterSettleAction = () => { m_CounterNumberLabel.text = m_CounterNumber + "/" + m_CounterMaxLimit; };
        m_CounterMinLimit = minLimit;
        // Example: Num 25 and unitNumber 4 give 6; a maxLimit of 10 leaves 6, a maxLimit of 5
        // gives 5, and a maxLimit of 0 gives 6.
        int z = (int)(dbItemData.Num / unitNumber);
        m_CounterMaxLimit = (maxLimit == 0) ? z : (z < maxLimit) ? z : maxLimit;
        // The starting number is clamped, so an out-of-range start lands on the nearest limit.
        SettleCounter(number);
        m_CounterPrompt.text = prompt;

        SetLayer();
    }

    /// <summary>
    /// AddFriend popup: shows the friend's leader hero at 80% scale, with the friend's level and
    /// name, above a fixed message from the string table.
    /// </summary>
    public void SetAddFriendData(DB.DB_FRIEND_DATA dbFriendData)
    {
        if (m_MinorType != MinorType.AddFriend)
        {
            LogError("MinorType incompatible !");
            return;
        }
        else if (dbFriendData == null)
        {
            LogError("dbFriendData is null !");
            return;
        }

        SetMessage(400f, 65f, -70f);

        m_FriendInformation.SetActive(true);
        m_FriendInformation.transform.localPosition = new Vector3(0, 0);

        var heroUnit = HeroUnit.Create(m_Window.transform);
        heroUnit.transform.localPosition = new Vector3(-80, 45);
        heroUnit.transform.localScale = new Vector3(0.8f, 0.8f, 1);
        heroUnit.SetData(dbFriendData.Leader);
        heroUnit.ShowRank(dbFriendData.Leader.rank);

        m_FriendLevelLabel.text = dbFriendData.iLevel.ToString();
        m_FriendNameLabel.text = dbFriendData.pFriendName;

        m_MessageLabel.text = GD._STRINGDATA_.GetString(166);
        m_MessageScrollView.ResetPosition();

        SetLayer();
    }

    /// <summary>
    /// These overloads default the message colour to black and resolve string IDs.
    /// </summary>
    public void SetCostData(uint itemXID, int number, uint stringXID, params object[] objs)
    {
        SetCostData(itemXID, number, stringXID, Color.black, objs);
    }

    public void SetCostData(uint itemXID, int number, string message, params object[] objs)
    {
        SetCostData(itemXID, number, message, Color.black, objs);
    }

    public void SetCostData(uint itemXID, int number, uint stringXID, Color color, params object[] objs)
    {
        SetCostData(itemXID, number, GD._STRINGDATA_.GetString(stringXID), color, objs);
    }

    /// <summary>
    /// Cost popup: an icon and amount for the item being spent, above a formatted message. The item
    /// is looked up before the MinorType check, and a missing item or an empty message destroys the
    /// popup.
    /// </summary>
    public void SetCostData(uint itemXID, int number, string message, Color color, params object[] objs)
    {
        var itemData = GD._GAMEDATA_<uint, GD._ITEMDATA_>.GetData(itemXID);

        if (m_MinorType != MinorType.Cost)
        {
            LogError("MinorType incompatible !");
            return;
        }
        else if (itemData == null)
        {
            LogError("itemData is null !");
            return;
        }
        else if (String.IsNullOrEmpty(message))
        {
            LogError("message is null !");
            return;
        }

        m_Cost.SetActive(true);
        m_Cost.transform.localPosition = new Vector3(0, 75);
        SetMessage(400f, 95f, -30f);

        string name;

        // Five currency types use fixed sprite names and a name from the string table, and only
        // PVPCurrency also resizes its icon to its sprite. Any other item loads its own atlas and
        // uses its own sprite and name.
        switch ((GD._ITEMDATA_.ITEMTYPE)itemData.cType)
        {
            case GD._ITEMDATA_.ITEMTYPE.POINT:
                m_CostIconSprite.spriteName = "0033"; // 台幣符號
                name = GD._STRINGDATA_.GetString((uint)GD._ITEMDATA_.g_uItemTypeXID[(uint)GD._ITEMDATA_.ITEMTYPE.POINT]);
                break;
            case GD._ITEMDATA_.ITEMTYPE.REPUTATION: m_CostIconSprite.spriteName = "0066"; name = GD._STRINGDATA_.GetString(53); break; // 收費遊戲幣
            case GD._ITEMDATA_.ITEMTYPE.MONEY: m_CostIconSprite.spriteName = "0055"; name = GD._STRINGDATA_.GetString(54); break; // 免費遊戲幣
            case GD._ITEMDATA_.ITEMTYPE.PVPCurrency: m_CostIconSprite.spriteName = "0077"; m_CostIconSprite.MakePixelPerfect(); name = GD._STRINGDATA_.GetString(55); break; // 竟技場資訊點
            case GD._ITEMDATA_.ITEMTYPE.GuildCurrency: m_CostIconSprite.spriteName = "0045"; name = GD._STRINGDATA_.GetString(56); break; // 卡牌回憶碎片
            default: m_CostIconSprite.atlas = GData.dataLoadManager.LoadAtlas(itemData.pAtlas); m_CostIconSprite.spriteName = itemData.pSprite; name = itemData.pName; break;
        }

        m_CostNumberLabel.text = number.ToString();

        // The format arguments are fixed: {0} is the item name, {1} is the number, and objs follow
        // from {2}. With one obj, a {3} in the message makes String.Format throw a
        // FormatException.
        var messageArray = new List<object>();
        messageArray.Add(name);
        messageArray.Add(number);
        messageArray.AddRange(objs);

        m_MessageLabel.text = String.Format(message, messageArray.ToArray());
        m_MessageLabel.color = color;
        m_MessageScrollView.ResetPosition();

        SetLayer();
    }

    /// <summary>
    /// For Cost popups only: shows the point-type title with one of two strings chosen by
    /// isPayPoint. It does not call SetLayer itself.
    /// </summary>
    public void ShowPointCoinType(bool isPayPoint)
    {
        if (m_MinorType != MinorType.Cost)
        {
            LogError("MinorType incompatible !");
            return;
        }

        m_CostPointType.SetActive(true);
        m_CostPointTypeTitleLabel.text = (isPayPoint) ?
            GD._STRINGDATA_.GetString(347) : GD._STRINGDATA_.GetString(348);
    }

    /// <summary>
    /// Same as the full overload, with no resource rewards.
    /// </summary>
    public void SetRewardsData(IEnumerable<DB.DB_HERO_DATA> dbHeroDatas, IEnumerable<DB.DB_EQUIP_DATA> dbEquipDatas, IEnumerable<DB.DB_ITEM_DATA> dbItemDatas)
    {
        SetRewardsData(dbHeroDatas, dbEquipDatas, dbItemDatas, null);
    }
    /// <summary>
    /// Rewards popup: restyles the window through SetRewardType, which requires MainType.Alert, and
    /// lays out up to five 135-wide columns in a 690 by 240 area. At least one of the four
    /// collections must have an element.
    /// </summary>
    public void SetRewardsData(IEnumerable<DB.DB_HERO_DATA> dbHeroDatas, IEnumerable<DB.DB_EQUIP_DATA> dbEquipDatas, IEnumerable<DB.DB_ITEM_DATA> dbItemDatas, IEnumerable<ResourceReward> resourceRewards)
    {
        if (m_MinorType != MinorType.Rewards)
        {
            LogError("MinorType incompatible !");
            return;
        }
        else if ((dbHeroDatas == null || !dbHeroDatas.Any()) && (dbEquipDatas == null || !dbEquipDatas.Any()) && (dbItemDatas == null || !dbItemDatas.Any()) && (resourceRewards == null || !resourceRewards.Any()))
        {
            LogError("All unitDatas are null !");
            return;
        }

        SetRewardType(690f, 240f, 35f, 5, 135f, 135f, 370f);

        CreateHeroUnits(dbHeroDatas, m_UnitsGrid.transform);
        CreateEquipUnits(dbEquipDatas, m_UnitsGrid.transform);
        CreateItemUnits(dbItemDatas, m_UnitsGrid.transform);
        CreateItemUnits(resourceRewards, m_UnitsGrid.transform);

        m_UnitsGrid.Reposition();
        m_UnitsScrollView.ResetPosition();
        // A fixed offset for five columns: -270 puts the cells at -270, -135, 0, 135 and 270,
        // which centres a full row. Shorter rows keep the same left edge.
        m_UnitsGrid.transform.localPosition = new Vector3(-270, 0);

        SetLayer();
    }

    /// <summary>
    /// These overloads pass null for every reward collection they do not take.
    /// </summary>
    public void SetRewardsMessageData(IEnumerable<DB.DB_HERO_DATA> dbHeroDatas, uint stringXID)
    {
        SetRewardsMessageData(dbHeroDatas, null, null, null, stringXID);
    }

    public void SetRewardsMessageData(IEnumerable<DB.DB_HERO_DATA> dbHeroDatas, string message)
    {
        SetRewardsMessageData(dbHeroDatas, null, null, null, message);
    }

    public void SetRewardsMessageData(IEnumerable<DB.DB_EQUIP_DATA> dbEquipDatas, uint stringXID)
    {
        SetRewardsMessageData(null, dbEquipDatas, null, null, stringXID);
    }

    public void SetRewardsMessageData(IEnumerable<DB.DB_EQUIP_DATA> dbEquipDatas, string message)
    {
        SetRewardsMessageData(null, dbEquipDatas, null, null, message);
    }

    public void SetRewardsMessageData(IEnumerable<DB.DB_ITEM_DATA> dbItemDatas, uint stringXID)
    {
        SetRewardsMessageData(null, null, dbItemDatas, null, stringXID);
    }

    public void SetRewardsMessageData(IEnumerable<DB.DB_ITEM_DATA> dbItemDatas, string message)
    {
        SetRewardsMessageData(null, null, dbItemDatas, null, message);
    }

    public void SetRewardsMessageData(IEnumerable<ResourceReward> resourceRewards, uint stringXID)
    {
        SetRewardsMessageData(null, null, null, resourceRewards, stringXID);
    }

    public void SetRewardsMessageData(IEnumerable<ResourceReward> resourceRewards, string message)
    {
        SetRewardsMessageData(null, null, null, resourceRewards, message);
    }

    public void SetRewardsMessageData(IEnumerable<DB.DB_HERO_DATA> dbHeroDatas, IEnumerable<DB.DB_EQUIP_DATA> dbEquipDatas, IEnumerable<DB.DB_ITEM_DATA> dbItemDatas, IEnumerable<ResourceReward> resourceRewards, uint stringXID)
    {
        SetRewardsMessageData(dbHeroDatas, dbEquipDatas, dbItemDatas, resourceRewards, GD._STRINGDATA_.GetString(stringXID));
    }

    /// <summary>
    /// RewardsMessage popup: the reward layout reduced to 190 high at y 60, with a 600-wide,
    /// 65-high message below at y -90. Validation matches SetRewardsData, plus a non-empty message.
    /// </summary>
    public void SetRewardsMessageData(IEnumerable<DB.DB_HERO_DATA> dbHeroDatas, IEnumerable<DB.DB_EQUIP_DATA> dbEquipDatas, IEnumerable<DB.DB_ITEM_DATA> dbItemDatas, IEnumerable<ResourceReward> resourceRewards, string message)
    {
        if (m_MinorType != MinorType.RewardsMessage)
        {
            LogError("MinorType incompatible !");
            return;
        }
        else if ((dbHeroDatas == null || !dbHeroDatas.Any()) && (dbEquipDatas == null || !dbEquipDatas.Any()) && (dbItemDatas == null || !dbItemDatas.Any()) && (resourceRewards == null || !resourceRewards.Any()))
        {
            LogError("All unitDatas are null !");
            return;
        }
        else if (String.IsNullOrEmpty(message))
        {
            LogError("message is null !");
            return;
        }

        SetRewardType(690f, 190f, 60f, 5, 135f, 135f, 370f);
        SetMessage(600f, 65f, -90f);

        CreateHeroUnits(dbHeroDatas, m_UnitsGrid.transform);
        CreateEquipUnits(dbEquipDatas, m_UnitsGrid.transform);
        CreateItemUnits(dbItemDatas, m_UnitsGrid.transform);
        CreateItemUnits(resourceRewards, m_UnitsGrid.transform);

        m_UnitsGrid.Reposition();
        m_UnitsScrollView.ResetPosition();
        m_UnitsGrid.transform.localPosition = new Vector3(-270, 0);

        m_MessageLabel.text = message;
        m_MessageScrollView.ResetPosition();

        SetLayer();
    }

    /// <summary>
    /// CategoryRewards popup: one row per category, each a clone of the m_CategoryUnit template
    /// with its title and its own inner grid of units. The outer grid uses one column with 180-high
    /// rows, so the categories stack vertically.
    /// </summary>
    public void SetCategoryRewardsData(IEnumerable<DB.CategoryAward> categoryAwards)
    {
        if (m_MinorType != MinorType.CategoryRewards)
        {
            LogError("MinorType incompatible !");
            return;
        }
        else if (categoryAwards == null || !categoryAwards.Any())
        {
            LogError("categoryAwards is null !");
            return;
        }

        SetRewardType(690f, 240f, 35f, 1, 0, 180, 370f);

        foreach (var categoryAward in categoryAwards)
        {
            // Instantiate copies the template and leaves it in place as the source. SetParent then
            // moves the clone under the outer grid, and localPosition and localScale are reset
            // because SetParent keeps world-space values by default.
            var obj = Instantiate(m_CategoryUnit);

            obj.transform.SetParent(m_UnitsGrid.transform);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            obj.GetComponentInChildren<UILabel>().text = categoryAward.stTitleName;
            obj.SetActive(true);

            var uiGrid = obj.GetComponentInChildren<UIGrid>();

            CreateHeroUnits(categoryAward.dbHeroDatas, uiGrid.transform);
            CreateEquipUnits(categoryAward.dbEquipDatas, uiGrid.transform);
            CreateItemUnits(categoryAward.dbItemDatas, uiGrid.transform);
            // Each inner grid is laid out once its units exist; the outer grid is repositioned
            // after every row has been added.
            uiGrid.Reposition();
        }

        m_UnitsGrid.Reposition();
        m_UnitsScrollView.ResetPosition();

        SetLayer();
    }

    /// <summary>
    /// Organize popup: a sort key and an element filter, with the choice kept in m_Value as
    /// "key,index". It starts as Level with index 0, and the cancel button gets its own text.
    /// </summary>
    public void SetOrganizeData()
    {
        if (m_MinorType != MinorType.Organize)
        {
            LogError("MinorType incompatible !");
            return;
        }

        #region 背景調整
        m_BackgroundSprite.spriteName = "0148";
        m_BackgroundSprite.MakePixelPerfect();
        m_TitleLabel.transform.localPosition = new Vector3(0, 265, -10);
        m_TitleBackgroundSprite.spriteName = "0149";
        m_TitleBackgroundSprite.MakePixelPerfect();
        // Moves both buttons 60 down from the positions Initialize gave them.
        m_ConfirmButton.transform.localPosition -= new Vector3(0, 60);
        m_CancelButton.transform.localPosition -= new Vector3(0, 60);
        #endregion

        m_Organize.SetActive(true);
        SetCancelButtonText(1050);
        m_Value = "Level,0";

        // The sprites are looked up once so the click handlers can swap or dim them directly.
        var levelButtonSprite = m_OrganizeLevelButton.GetComponent<UISprite>();
        var rankButtonSprite = m_OrganizeRankButton.GetComponent<UISprite>();
        var elementButtonSpriteList = new List<UISprite>();

        foreach (var element in m_OrganizeElementButtons)
        {
            elementButtonSpriteList.Add(element.GetComponent<UISprite>());
        }

        // Level and Rank exclude each other. Each click rewrites the key part, keeps the index
        // ("Level,3" becomes "Rank,3") and swaps the selected sprite between the two buttons.
        UIEventListener.Get(m_OrganizeLevelButton).onClick = x =>
        {
            m_Value = "Level" + "," + m_Value.Split(',')[1];
            levelButtonSprite.spriteName = "0152";
            rankButtonSprite.spriteName = "0153";
        };

        UIEventListener.Get(m_OrganizeRankButton).onClick = x =>
        {
            m_Value = "Rank" + "," + m_Value.Split(',')[1];
            levelButtonSprite.spriteName = "0153";
            rankButtonSprite.spriteName = "0152";
        };

        // Each element button writes its position in m_OrganizeElementButtons as the index, so the
        // third button gives "Rank,2" after Rank was picked. All element buttons are dimmed to
        // half alpha before the clicked one is shown fully.
        foreach (var element in m_OrganizeElementButtons)
        {
            UIEventListener.Get(element).onClick = x =>
            {
                // x is the clicked GameObject, so IndexOf finds it by reference in the array.
                m_Value = m_Value.Split(',')[0] + "," + m_OrganizeElementButtons.ToList().IndexOf(x);
                foreach (var sprite in elementButtonSpriteList)
                {
                    sprite.alpha = 0.5f;
                }
                x.GetComponent<UISprite>().alpha = 1;
            };
        }

        SetLayer();
    }

    /// <summary>
    /// FeelItem popup: choose how many gift items to give a hero. The counter runs from 1 up to the
    /// number of items needed to reach the feeling cap, limited by how many items are owned.
    /// </summary>
    public void SetFeelItemData(DB.DB_HERO_DATA dbHeroData, DB.DB_ITEM_DATA dbItemData)
    {
        if (m_MinorType != MinorType.FeelItem)
        {
            LogError("MinorType incompatible !");
            return;
        }
        else if (dbHeroData == null)
        {
            LogError("dbHeroData is null !");
            return;
        }
        else if (dbItemData == null)
        {
            LogError("dbItemData is null !");
            return;
        }

        SetCounter(-70);

        m_GiftFeelItem.SetActive(true);

        m_MaxFeel = GD._GAMEDATA_<uint, GD._GAMEVAL_>.GetData(51).Val1;
        int oldnMaxFeel = m_MaxFeel - dbHeroData.nFeeling;
        // An item gives its first parameter as feeling to heroes listed in its second parameter,
        // and 1 to any other hero.
        m_nItemAddFeel = (int)(Array.Exists(dbItemData.ItemData.uParam2, x => x == dbHeroData.heroID) ? dbItemData.ItemData.uParam1[0] : 1u);
        // Rounds up, so the last item may pass the cap. With a cap of 100, a current value of 30
        // and 20 per item, 70 / 20 = 3, and 30 + 60 < 100 adds one, for 4. At 10 per item, 7 items
        // land exactly on 100 and none is added.
        int nMaxItemQTY = oldnMaxFeel / m_nItemAddFeel;
        if (dbHeroData.nFeeling + (m_nItemAddFeel * nMaxItemQTY) < m_MaxFeel)
        {
            nMaxItemQTY++;
        }
        // 如果使用數量超過擁有的數量
        if (dbItemData.Num < nMaxItemQTY)
        {
            nMaxItemQTY = dbItemData.Num;
        }

        var itemUnit = ItemUnit.Create(m_FeelItemTrans);
        itemUnit.transform.localScale = new Vector3(0.7f, 0.7f, 1);
        itemUnit.SetData(dbItemData);
        itemUnit.SetRankFrameEffect(0.7f);
        // The owned count is shown through a formatted string instead of SetNumber, in a larger
        // font.
        itemUnit.SetNumberLabel(string.Format(GD._STRINGDATA_.GetString(2926), dbItemData.Num));
        itemUnit.m_Num.fontSize = 32;

        m_FeelItemComment.text = dbItemData.ItemData.pComment;

        // Shows the feeling gained and the resulting total against the cap; 4 items at 20 on a
        // hero at 30 show 80 and 110/100.
        m_CounterSettleAction = () =>
        {
            int totalFeel = m_CounterNumber * m_nItemAddFeel;
            m_FeelLabel1.text = string.Format(GD._STRINGDATA_.GetString(3870), totalFeel);
            m_FeelLabel2.text = string.Format(GD._STRINGDATA_.GetString(3868), (totalFeel + dbHeroData.nFeeling) + "/" + m_MaxFeel);

            m_CounterNumberLabel.text = m_CounterNumber + "/" + m_CounterMaxLimit;
        };

        m_CounterMinLimit = 1;
        m_CounterMaxLimit = nMaxItemQTY;
        // Starts at one item.
        SettleCounter(m_CounterMinLimit);

        SetLayer();
    }

    /// <summary>
    /// EquipLevelItem popup: like FeelItem, but for equipment experience. subMaxExp is extra
    /// experience counted as already gained, amount is the starting count, and the counter can go
    /// down to 0.
    /// </summary>
    public void SetEquipLevelItemData(DB.DB_EQUIP_DATA dbEquipData, DB.DB_ITEM_DATA dbItemData, long subMaxExp, int amount)
    {
        if (m_MinorType != MinorType.EquipLevelItem)
        {
            LogError("MinorType incompatible !");
            return;
        }
        else if (dbEquipData == null)
        {
            LogError("dbEquipData is null !");
            return;
        }
        else if (dbItemData == null)
        {
            LogError("dbItemData is null !");
            return;
        }

        SetCounter(-70);

        m_GiftFeelItem.SetActive(true);

        m_SubMaxExp = subMaxExp;

        // The cap is the total experience at the equipment's maximum level. It comes from the
        // exclusive table when uExclusiveHero is non-zero and from the general table otherwise.
        int maxlevel = dbEquipData.GetMaxEquipLevel();
        if (dbEquipData.EquipData.uExclusiveHero != 0)
        {
            m_MaxExp = GD._EXPDATA_.g_ExclusiveEquipExp.GetExp(maxlevel);
        }
        else
        {
            m_MaxExp = GD._EXPDATA_.g_GeneralEquipExp.GetExp(maxlevel);
        }
        m_nItemAddExp = dbItemData.ItemData.uParam1[0];

        // The experience still missing before the cap; the items needed are this divided by the
        // per-item experience, rounded up. A cap of 1000, a current 200 and sub 100 leave 700; at
        // 300 per item, 700 / 300 = 2, and 600 < 700 makes it 3, which is then limited by the
        // owned count.
        long oldMaxExp = m_MaxExp - dbEquipData.lExp - subMaxExp;
        m_nItemAddExp = dbItemData.ItemData.uParam1[0];
        long nMaxItemQTY = oldMaxExp / m_nItemAddExp;
        if ((m_nItemAddExp) * nMaxItemQTY < oldMaxExp)
        {
            nMaxItemQTY++;
        }

        if (dbItemData.Num < nMaxItemQTY)
        {
            nMaxItemQTY = dbItemData.Num;
        }

        var itemUnit = ItemUnit.Create(m_FeelItemTrans);
        itemUnit.transform.localScale = new Vector3(0.7f, 0.7f, 1);
        itemUnit.SetData(dbItemData);
        itemUnit.SetRankFrameEffect(0.7f);

        m_OwnedQTY.text = string.Format(GD._STRINGDATA_.GetString(2926), dbItemData.Num);
        m_FeelItemComment.text = dbItemData.ItemData.pComment;


        // Besides the labels, this turns off the plus button's collider once the chosen items
        // would pass the cap, and stops a running auto-repeat the first time that happens. In the
        // example above, 3 items give 200 + 100 + 900 = 1200 > 1000, so the over-cap note is added
        // and plus is disabled; going back to 2 turns it on again.
        m_CounterSettleAction = () =>
        {
            long totalExp = m_CounterNumber * m_nItemAddExp;
            m_FeelLabel1.text = string.Format(GD._STRINGDATA_.GetString(2922), totalExp);
            m_FeelLabel2.text = string.Format(GD._STRINGDATA_.GetString(2923), (totalExp + dbEquipData.lExp + m_SubMaxExp) + "/" + m_MaxExp);

            long tempExp = dbEquipData.lExp + m_SubMaxExp + m_CounterNumber * m_nItemAddExp;
            var boxc = m_CounterPlusButton.GetComponent<BoxCollider>();
            if (m_MaxExp < tempExp)
            {
                m_FeelLabel1.text = m_FeelLabel1.text + "(" + GD._STRINGDATA_.GetString(5867) + ")";
                if (m_CountCoroutine != null && boxc.enabled)
                {
                    StopCoroutine(m_CountCoroutine);
                }
            }
            boxc.enabled = m_MaxExp >= tempExp;
            m_CounterNumberLabel.text = m_CounterNumber + "/" + m_CounterMaxLimit;
        };

        m_CounterMinLimit = 0;
        // The long count is narrowed to int for the counter limits.
        m_CounterMaxLimit = (int)nMaxItemQTY;
        // amount is clamped into the range from 0 to the maximum before it is shown.
        SettleCounter(amount);

        SetLayer();
    }

    /// <summary>
    /// SkillUpgrade popup: choose a target level from one above the skill's current level up to
    /// maxLimit, and show the cost of reaching it. The skill data is looked up before the MinorType
    /// check.
    /// </summary>
    public void SetSkillUpgradeData(uint skillXID, int maxLimit)
    {
        var skillData = GD._GAMEDATA_<uint, GD._SKILLDATA_>.GetData(skillXID);

        if (m_MinorType != MinorType.SkillUpgrade)
        {
            LogError("MinorType incompatible !");
            return;
        }
        else if (skillData == null)
        {
            LogError("skillData is null !");
            return;
        }

        m_SkillUpgrade.SetActive(true);

        SetCounter(-60);

        var currentLevel = skillData.cSkillLv;

        // The target level is cast to byte for GetUpgradeCost. At current level 3 the first target
        // is 4, which shows "Lv.3 >> Lv.4" and "3 >> 4".
        m_CounterSettleAction = () =>
        {
            m_SkillUpgradeCost.text = skillData.GetUpgradeCost((byte)m_CounterNumber).ToString();
            m_SkillUpgradeInterval.text = "Lv." + currentLevel + " >> Lv." + m_CounterNumber;

            m_CounterNumberLabel.text = currentLevel + " >> " + m_CounterNumber;
        };

        m_CounterMinLimit = currentLevel + 1;
        m_CounterMaxLimit = maxLimit;
        m_SkillUpgradeMaxLevel.text = "LV.MAX = " + m_CounterMaxLimit;
        SettleCounter(m_CounterMinLimit);

        SetLayer();
    }

    #endregion

    #region 自訂類型

    /// <summary>
    /// A currency reward given as a type plus an amount instead of an item record; CreateItemUnits
    /// maps m_Type to an item ID and shows m_Number as the count.
    /// </summary>
    public class ResourceReward
    {
        public enum Type : byte
        {
            Point,
            Money,
            Reputation,
            PVPCurrency,
            GuildCurrency,
            AP
        }

        public Type m_Type;
        public int m_Number;
    }

    /// <summary>
    /// Popup callback: returning true lets the popup be destroyed, and returning false keeps it
    /// open.
    /// </summary>
    public delegate bool Function();

    /// <summary>
    /// The button layout chosen in Initialize; None is treated as an error and destroys the popup.
    /// </summary>
    public enum MainType : byte
    {
        None,
        Alert,
        Confirm
    }

    /// <summary>
    /// Decides which Set...Data method is valid. Each of those methods checks it first and destroys
    /// the popup on a mismatch, and None has no matching method.
    /// </summary>
    public enum MinorType : byte
    {
        None,
        Units,
        Message,
        UnitsMessage,
        ItemExchange,
        AddFriend,
        Cost,
        Rewards,
        RewardsMessage,
        CategoryRewards,
        Organize,
        FeelItem,
        EquipLevelItem,
        SkillUpgrade
    }
    #endregion
}
