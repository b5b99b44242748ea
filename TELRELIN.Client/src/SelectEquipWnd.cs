/*
 * Equipment menu shown over the main screen: seven buttons each open one equipment sub-window
 * through MainScreenControll's next-window hand-off, and a backdrop click closes the menu. A
 * single instance is kept in g_Instance. CreateSelectEquipWnd makes it and records the
 * MainScreenControll that the click handlers rely on, and OnDestroy clears it. Open and Resume
 * either create the menu or reactivate a hidden one, then unlock the main screen and refresh the
 * exclamation marks from the player's equipment. Start wires the buttons and starts the equipment
 * tutorial when its flag is set.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class SelectEquipWnd : BaseWnd {
    /// <summary>
    /// Set on creation and cleared only in OnDestroy. The button handlers hide the menu instead of
    /// destroying it, so a hidden instance survives for Open and Resume to reactivate.
    /// </summary>
    public static SelectEquipWnd g_Instance;
    public GameObject m_EquipWndBtn;
    public GameObject m_EquipMergeBtn;
    public GameObject m_EquipUpdateElementBtn;
    public GameObject m_EquipRankUpBtn;
    public GameObject m_EquipSellBtn;
    public GameObject m_EquipBreakDownBtn;
    public GameObject m_EquipExceedBtn;

    public GameObject m_Mark;
    public GameObject m_OtherObjs;

    public GameObject m_MarkTutorial;
    public UISprite m_TextSprites;

    /// <summary>
    /// Indexed 0 to 5 in CheckNewEquipData, so at least six entries are needed.
    /// </summary>
    public UISprite[] m_ExclamationMarkSprites;

    public static SelectEquipWnd CreateSelectEquipWnd() {
        // Returns the existing menu as it is, even if hidden; Open and Resume are what make it
        // active again.
        if (g_Instance != null) {
            return g_Instance;
        }
        g_Instance = GData.dataLoadManager.LoadUI<SelectEquipWnd>("THSGUIEx/EquipWnd/SelectEquipWnd");
        g_Instance.transform.parent = MainScreenControll.g_Instance.transform;
        // Keeps the loaded local x and y and sets z to -1100.
        g_Instance.transform.localPosition = new Vector3(g_Instance.transform.localPosition.x, g_Instance.transform.localPosition.y, -1100);
        // Every click handler goes through this reference to hand the next window to the main
        // screen.
        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
        return g_Instance;
    }

    protected override void Start() {
        UIEventListener.Get(m_EquipWndBtn).onClick = onClickEquipWndBtn;
        UIEventListener.Get(m_EquipMergeBtn).onClick = onClickEquipMergeBtn;
        UIEventListener.Get(m_EquipUpdateElementBtn).onClick = onClickEquipUpdateElementBtn;
        UIEventListener.Get(m_EquipRankUpBtn).onClick = onClickEquipRankUpBtn;
        UIEventListener.Get(m_EquipSellBtn).onClick = onClickEquipSellBtn;
        UIEventListener.Get(m_EquipBreakDownBtn).onClick = onClickEquipDisintegrationBtn;
        UIEventListener.Get(m_EquipExceedBtn).onClick = onClickEquipExceedBtn;
        UIEventListener.Get(m_Mark).onClick = onClose;

        StartCoroutine(GData.ShowDialogEffect(m_OtherObjs));

        // A non-zero equipment tutorial flag moves the whole menu hierarchy onto the "Main" layer.
        // It also starts the tutorial, unless a tutorial window is already open.
        if (CheckTutorial()) {
            NGUITools.SetLayer(gameObject, LayerMask.NameToLayer("Main"));
            if (TutorialWnd.g_Instance == null) {
                TutorialWnd.RunTutorial(GData.PlayerParams.CheckTutorFlag(C2M_SendTutorFlag.TUTOR_FLAG.EquipWnd));
            }
        }
        
        // The tutorial mark is shown and the label sprites are greyed whenever a tutorial window
        // exists, whether or not this menu started it.
        SetTutorialMark(TutorialWnd.g_Instance != null);
    }
    protected override void OnDestroy() {
        g_Instance = null;
    }

    public void SetTutorialMark(bool flag) {
        m_MarkTutorial.SetActive(flag);
        m_TextSprites.color = flag ? Color.gray : Color.white;
    }

    public void onClose(GameObject obj) {
        // Destroying the object runs OnDestroy, which clears g_Instance, so the next open loads
        // the menu again.
        Destroy(gameObject);
    }

    public override void Open() {
        if (g_Instance == null) {
            CreateSelectEquipWnd();
        } else if (g_Instance != null && !g_Instance.gameObject.activeInHierarchy) {
            MainScreenControll.g_Instance.OpenMainScreen();
            g_Instance.SetActive(true);
        }
        MainScreenControll.SetLock(false);
        CheckNewEquipData();
    }

    /// <summary>
    /// Same steps as Open.
    /// </summary>
    public override void Resume() {
        if (g_Instance == null) {
            CreateSelectEquipWnd();
        } else if (g_Instance != null && !g_Instance.gameObject.activeInHierarchy) {
            MainScreenControll.g_Instance.OpenMainScreen();
            g_Instance.SetActive(true);
        }
        MainScreenControll.SetLock(false);
        CheckNewEquipData();
    }

    public void CheckNewEquipData() {
        // Each flag stays set once any piece of equipment sets it, and the loop stops early once
        // all three are set. The exceed check is made once for all equipment rather than per item.
        bool bNewEquip = false;
        bool bUpdateElement = false;
        bool bUpgrade = false;
        bool bCanExceed = GData.PlayerParams.IsEquipAnyCanExceed();
        foreach (var equipData in GData.PlayerParams.m_Equips.Values) {
            if (!bNewEquip) {
                bNewEquip = GData.PlayerParams.IsNewEquip(equipData);
            }
            if (!bUpdateElement) {
                bUpdateElement = GData.PlayerParams.IsEquipCanUpdateElement(equipData);
            }
            if (!bUpgrade) {
                bUpgrade = GData.PlayerParams.IsEquipCanUpgrade(equipData);
            }
            if (bNewEquip && bUpdateElement && bUpgrade) {
                break;
            }
        }
        m_ExclamationMarkSprites[0].SetActive(bNewEquip);
        // Marks 1 and 4 are always hidden here.
        m_ExclamationMarkSprites[1].SetActive(false);
        m_ExclamationMarkSprites[2].SetActive(bUpdateElement);
        m_ExclamationMarkSprites[3].SetActive(bUpgrade);
        m_ExclamationMarkSprites[4].SetActive(false);
        m_ExclamationMarkSprites[5].SetActive(bCanExceed);

        // The main screen's mark at index 2 is lit if any mark in this menu is lit.
        bool bShow = bNewEquip || bUpdateElement || bUpgrade || bCanExceed;
        MainScreenControll.g_Instance.m_ExclamationMarkSprites[2].SetActive(bShow);
    }

    public void onClickEquipWndBtn(GameObject obj) {
        // All six handlers below follow the same hand-off. The new window is created hidden under
        // the main screen with LOAD_NEXT_WND queued. The current window's Leave is called if one
        // is open; otherwise NextStep is called directly.
        m_MainScreenControll.m_NextWnd = EquipDetailWnd.Create();
        m_MainScreenControll.m_NextWnd.transform.parent = m_MainScreenControll.transform;
        m_MainScreenControll.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;
        m_MainScreenControll.m_NextWnd.SetActive(false);
        if (m_MainScreenControll.m_NowWnd != null) {
            m_MainScreenControll.m_NowWnd.Leave();
        } else {
            m_MainScreenControll.NextStep();
        }
        // Resets the new window's selection by calling its handler with null, if an instance
        // exists.
        if (EquipDetailWnd.g_Instance != null) {
            EquipDetailWnd.g_Instance.OnClickSelectEquip(null);
        }
        // The menu is hidden, not destroyed, so g_Instance stays set.
        gameObject.SetActive(false);
    }
    public void onClickEquipMergeBtn(GameObject obj) {
        m_MainScreenControll.m_NextWnd = EquipMergeWnd.CreateEquipMergeWnd();
        m_MainScreenControll.m_NextWnd.transform.parent = m_MainScreenControll.transform;
        m_MainScreenControll.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;
        m_MainScreenControll.m_NextWnd.SetActive(false);
        if (m_MainScreenControll.m_NowWnd != null) {
            m_MainScreenControll.m_NowWnd.Leave();
        } else {
            m_MainScreenControll.NextStep();
        }
        if (EquipMergeWnd.g_Instance != null) {
            EquipMergeWnd.g_Instance.OnClickMainEquip(null);
        }
        gameObject.SetActive(false);
    }
    public void onClickEquipUpdateElementBtn(GameObject obj) {
        m_MainScreenControll.m_NextWnd = EquipUpdateElementWnd.CreateEquipUpdateElementWnd();
        m_MainScreenControll.m_NextWnd.transform.parent = m_MainScreenControll.transform;
        m_MainScreenControll.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;
        m_MainScreenControll.m_NextWnd.SetActive(false);
        if (m_MainScreenControll.m_NowWnd != null) {
            m_MainScreenControll.m_NowWnd.Leave();
        } else {
            m_MainScreenControll.NextStep();
        }
        if (EquipUpdateElementWnd.g_Instance != null) {
            EquipUpdateElementWnd.g_Instance.OnClickMainEquip(null);
        }
        gameObject.SetActive(false);
    }
    public void onClickEquipRankUpBtn(GameObject obj) {
        m_MainScreenControll.m_NextWnd = EquipRankUpWnd.CreateEquipRankUpWnd();
        m_MainScreenControll.m_NextWnd.transform.parent = m_MainScreenControll.transform;
        m_MainScreenControll.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;
        m_MainScreenControll.m_NextWnd.SetActive(false);
        if (m_MainScreenControll.m_NowWnd != null) {
            m_MainScreenControll.m_NowWnd.Leave();
        } else {
            m_MainScreenControll.NextStep();
        }
        if (EquipRankUpWnd.g_Instance != null) {
            EquipRankUpWnd.g_Instance.OnClickMainEquip(null);
        }
        gameObject.SetActive(false);
    }
    public void onClickEquipExceedBtn(GameObject obj) {
        m_MainScreenControll.m_NextWnd = EquipExceedWnd.CreateEquipExceedWnd();
        m_MainScreenControll.m_NextWnd.transform.parent = m_MainScreenControll.transform;
        m_MainScreenControll.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;
        m_MainScreenControll.m_NextWnd.SetActive(false);
        if (m_MainScreenControll.m_NowWnd != null) {
            m_MainScreenControll.m_NowWnd.Leave();
        } else {
            m_MainScreenControll.NextStep();
        }
        if (EquipExceedWnd.g_Instance != null) {
            EquipExceedWnd.g_Instance.OnClickMainEquip(null);
        }
        gameObject.SetActive(false);
    }

    public void onClickEquipDisintegrationBtn(GameObject obj) {
        // Unlike the other handlers, this one calls no selection handler on the new window.
        m_MainScreenControll.m_NextWnd = EquipDisintegrationWnd.Create();
        m_MainScreenControll.m_NextWnd.transform.parent = m_MainScreenControll.transform;
        m_MainScreenControll.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;
        m_MainScreenControll.m_NextWnd.SetActive(false);
        if (m_MainScreenControll.m_NowWnd != null) {
            m_MainScreenControll.m_NowWnd.Leave();
        } else {
            m_MainScreenControll.NextStep();
        }
        gameObject.SetActive(false);
    }

    public void onClickEquipSellBtn(GameObject obj) {
        m_MainScreenControll.m_NextWnd = EquipSellWnd.CreateEquipSelldWnd();
        m_MainScreenControll.m_NextWnd.transform.parent = m_MainScreenControll.transform;
        m_MainScreenControll.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;
        m_MainScreenControll.m_NextWnd.SetActive(false);
        if (m_MainScreenControll.m_NowWnd != null) {
            m_MainScreenControll.m_NowWnd.Leave();
        } else {
            m_MainScreenControll.NextStep();
        }
        if (EquipSellWnd.g_Instance != null) {
            EquipSellWnd.g_Instance.OnClickSelectSellEquip(null);
        }
        gameObject.SetActive(false);
    }

    public bool CheckTutorial() {
        // True when the equipment tutorial flag is non-zero.
        return !(GData.PlayerParams.CheckTutorFlag(C2M_SendTutorFlag.TUTOR_FLAG.EquipWnd) == 0);
    }
}
