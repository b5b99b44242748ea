/*
 * Lets the player choose unequipped equipment and sell it for money. Clicking a sell slot opens a
 * SelectEquip picker. While the player picks, the picker's OnSetData event refreshes the count and
 * the money preview. Its OnClickMultiItem event passes the final choice to OnClickSelectEquipS,
 * which fills the slots, totals m_nSellMoney and stores the list in m_NowSelectEquipList.
 * CheckOKBtn asks for confirmation and posts a C2M_SellEquipS packet of unique IDs; M2C_GetMoney
 * plays a success effect and resets the window 1.5 seconds later. One window is kept in the static
 * g_Instance, made by CreateEquipSelldWnd.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;
using Object = UnityEngine.Object;

public class EquipSellWnd : BaseWnd
{

    [HideInInspector]
    private int m_nSelectLimit = 15;
    public static EquipSellWnd g_Instance = null;

    public UnityEngine.GameObject[] m_EquipTrans;
    public GameObject[] m_NullSellEquips;
    public UILabel m_Money;

    public GameObject m_CheckOKBtn;
    public GameObject m_ClearBtn;

    public UILabel m_SellTitle;
    public UILabel m_SellMoneyTitle;
    public UILabel m_SellMoney;
    public UILabel m_EquipNum;
    public UISprite m_EquipSellMoneyIcon;

    public GameObject m_SelectEquipWndTrans;
    public GameObject m_SelectOKButton;
    public GameObject m_SelectClearButton;

    public GameObject m_AutoSelectButton;
    public UISprite[] m_AutoStars;
    public GameObject[] m_AutoSelectStars;
    /// <summary>
    /// Highest rank that auto-select will take; the star buttons set it from 1 to 5. It also sets
    /// how many star sprites are lit and is saved in PlayerPrefs.
    /// </summary>
    private int m_AutoSelectStar;

    [HideInInspector]
    List<EquipUnit> m_SellEquipUnits = new List<EquipUnit>();
    [HideInInspector]
    private List<DB_EQUIP_DATA> m_NowSelectEquipList = new List<DB_EQUIP_DATA>();

    protected SelectEquip m_SelectDepleteEquip;
    /// <summary>
    /// Total for the confirmed selection, summed per rank in OnClickSelectEquipS; the preview shown
    /// while picking goes to m_SellMoney instead.
    /// </summary>
    private int m_nSellMoney = 0;

    public GameObject m_EffectMask;
    public GameObject m_SuccessBG;
    [SerializeField]
    private UILabel m_NowMoneyLabel;

    protected override void Init()
    {
        UIEventListener.Get(m_AutoSelectButton).onClick = x => OnClickAutoSelect(); 

        // Star button i selects rank i+1, so m_AutoSelectStars needs at least five entries.
        UIEventListener.Get(m_AutoSelectStars[0]).onClick = (button) => SetAutoSelectStar(1);
        UIEventListener.Get(m_AutoSelectStars[1]).onClick = (button) => SetAutoSelectStar(2);
        UIEventListener.Get(m_AutoSelectStars[2]).onClick = (button) => SetAutoSelectStar(3);
        UIEventListener.Get(m_AutoSelectStars[3]).onClick = (button) => SetAutoSelectStar(4);
        UIEventListener.Get(m_AutoSelectStars[4]).onClick = (button) => SetAutoSelectStar(5);

        // Restores the last chosen rank, falling back to 2 the first time.
        m_AutoSelectStar = PlayerPrefs.GetInt("AutoSelectStar", 2);
        SetAutoSelectStar(m_AutoSelectStar);

        UIEventListener.Get(m_CheckOKBtn).onClick = CheckOKBtn;
        UIEventListener.Get(m_ClearBtn).onClick = ClickClear;
        UIEventListener.Get(m_SelectClearButton).onClick = x => ResetAllData(); 

        // The slots must exist before anything tries to fill them.
        CearEquipUnits();
        UpdateNowMoney();
    }

    /// <summary>
    /// Makes one sell slot per m_EquipTrans entry, so m_NullSellEquips needs at least as many
    /// entries. The first call creates each EquipUnit; later calls reuse and blank them. A slot's
    /// click handler is wired only when its unit is created.
    /// </summary>
    private void CearEquipUnits()
    {
        m_NowSelectEquipList.Clear();
        for (int i = 0; i < m_EquipTrans.Length; i++)
        {
            m_NullSellEquips[i].SetActive(true);
            EquipUnit item = null;
            item = m_SellEquipUnits.ElementAtOrDefault(i);
            if (item != null)
            {
                item.ResetData();
                item.SetActive(false);
            }
            else
            {
                item = EquipUnit.Create(m_EquipTrans[i].transform);
                // The unit's own collider is off, so clicks reach the slot object, whose handler
                // opens the picker.
                item.GetComponent<BoxCollider>().enabled = false;
                item.SetActive(false);
                m_SellEquipUnits.Add(item);
                UIEventListener.Get(m_EquipTrans[i]).onClick = OnClickSelectSellEquip;
            }
        }
    }

    private void SetAutoSelectStar(int nStar)
    {
        m_AutoSelectStar = nStar;

        for (int i = 0; i < m_AutoStars.Length; i++)
        {
            // Lights the first nStar sprites; for nStar 3, indices 0 to 2 are shown and the rest
            // are hidden.
            m_AutoStars[i].SetActive(i < m_AutoSelectStar);
        }

        PlayerPrefs.SetInt("AutoSelectStar", m_AutoSelectStar);
    }

	public void OnClickAutoSelect()
	{
		// The confirm message is formatted with the current rank, and AutoSelect runs only if the
		// player confirms.
		PopupWnd.Create(
			3006u,
			PopupWnd.MainType.Confirm, 
			PopupWnd.MinorType.Message, 
			AutoSelect
			).SetMessageData(string.Format(_STRINGDATA_.GetString(1101u), m_AutoSelectStar));
	}

    private bool AutoSelect()
    {
        // Auto-select acts only on an open picker; every path returns true.
        if (m_SelectDepleteEquip == null || !m_SelectDepleteEquip.gameObject.activeSelf)
            return true;

		var equipList = m_SelectDepleteEquip.m_OrderEquipList;
        if (equipList.Count == 0)
        {
            PopupWnd.Create(
                3006u,
                PopupWnd.MainType.Alert,
                PopupWnd.MinorType.Message
                ).SetMessageData(1097u);

            return true;
        }

        // Keeps items whose rank is at or below the chosen star and orders them by lowest rank
        // first, then lowest level.
        var lastData = equipList
                            .FindAll(data => data.cRank <= m_AutoSelectStar)
                            .OrderBy(data => data.cRank)
                            .ThenBy(data => data.cLevel)
                            .ToList();

        if (!lastData.Any())
        {
            PopupWnd.Create(
                3006u, 
                PopupWnd.MainType.Alert, 
                PopupWnd.MinorType.Message
                ).SetMessageData(string.Format(_STRINGDATA_.GetString(1098u), m_AutoSelectStar));

            return true;
        }

        // Example: 20 matches with a limit of 15 take the first 15 after sorting; 4 matches take
        // all 4.
        var selectCount = lastData.Count > m_nSelectLimit ? m_nSelectLimit : lastData.Count;
        // Clears every selection mark in the picker before replacing its list, so earlier picks
        // don't stay highlighted; UpdateSelectList then redraws from the new list.
        m_SelectDepleteEquip.m_EquipUnitList.ForEach(x => x.SetMutiCancelSelect());
        m_SelectDepleteEquip.m_NowSelectDBEquipList.Clear();
        m_SelectDepleteEquip.m_NowSelectDBEquipList.AddRange(lastData.GetRange(0, selectCount));
        m_SelectDepleteEquip.UpdateSelectList(m_SelectDepleteEquip.m_NowSelectDBEquipList.LastOrDefault());

        return true;
    }

    public void OnBackBtn(GameObject obj)
    {
        // While the picker is open, back only closes it; otherwise the window navigates back and
        // destroys itself.
        if (m_SelectDepleteEquip != null && m_SelectDepleteEquip.gameObject.activeSelf)
        {
            CloseSelectEquip();
            return;
        }
        else
        {
            Back();
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Creates the shared window if none exists, or shows a hidden one, then unlocks the main
    /// screen; Resume does the same.
    /// </summary>
    public override void Open()
    {
        if (g_Instance == null)
        {
            CreateEquipSelldWnd();
        }
        else if (g_Instance != null && g_Instance.gameObject.activeInHierarchy == false)
        {
            g_Instance.SetActive(true);
        }

        MainScreenControll.SetLock(false);
    }

    public override void Resume()
    {
        if (g_Instance == null)
        {
            CreateEquipSelldWnd();
        }
        else if (g_Instance != null && g_Instance.gameObject.activeInHierarchy == false)
        {
            g_Instance.SetActive(true);
        }

        MainScreenControll.SetLock(false);
    }

    public void ResetAllData()
    {
        // Returns the window to its empty state: success visuals off, slots blank, picker
        // selection cleared and its preview recalculated, and the money labels set to 0.
        SetSuccessActive(false);
        CearEquipUnits();
        if (m_SelectDepleteEquip != null)
        {
            m_SelectDepleteEquip.m_EquipUnitList.ForEach(x => x.SetMutiCancelSelect());
            m_SelectDepleteEquip.m_NowSelectDBEquipList.Clear();
            OnClickSelectEquipOnSetData(m_SelectDepleteEquip, null);
        }
            
        m_Money.text = "0";
        m_nSellMoney = 0;
        m_SellMoney.text = "0";
        m_EquipNum.text = "0/" + m_nSelectLimit;
    }

    public void M2C_GetMoney()
    {
        if (m_SelectDepleteEquip != null)
        {
            Destroy(m_SelectDepleteEquip.gameObject);
        }

        StartCoroutine(EffectMobllo());
    }

    IEnumerator EffectMobllo()
    {
        // Greys out the main screen controls and shows the success background, with m_EffectMask
        // shown while the effect plays.
        SetSuccessActive(true);

        m_EffectMask.SetActive(true);
        GData.CreateEffectObject(
                "Data/par/Sys_effect/windows_effect/tbs_buyup/tbs_buyup", 
                transform, 
                2.3f , 
                new Vector3(0f, 0f, -1850f), 
                layerName:"Main"
                );

        // After 1.5 seconds the mask is hidden, and ResetAllData clears the sold items and turns
        // the success visuals off again.
        yield return new WaitForSeconds(1.5f);

        m_EffectMask.SetActive(false);
        ResetAllData();
    }


    public void OnClickSelectSellEquip(GameObject obj)
    {
        if (m_SelectDepleteEquip != null && m_SelectDepleteEquip.gameObject.activeSelf)
        {
            m_SelectDepleteEquip.SetActive(false);
        }

        List<DB_EQUIP_DATA> equipList = new List<DB_EQUIP_DATA>();
        // The candidate list is the player's unequipped equipment, minus entries whose flag has
        // the 0x80000000 bit set.
        foreach (DB_EQUIP_DATA data in GData.PlayerParams.GetNoSetEquipS())
        {
            if ((data.flag & 0x80000000) != 0)
                continue;
            equipList.Add(data);
        }

        m_SelectEquipWndTrans.SetActive(true);
        // The picker is built with this list and the selection limit only when none exists;
        // otherwise it is just shown again.
        if (m_SelectDepleteEquip == null)
        {
            m_SelectDepleteEquip = SelectEquip.Create(SelectEquip.CreateType.EquipSell, m_SelectEquipWndTrans.transform, new Vector3(0, 0, -500), m_nSelectLimit, equipList);
            m_SelectDepleteEquip.OnSetData += new Action<SelectEquip, DB_EQUIP_DATA>(OnClickSelectEquipOnSetData);
        }
        else
        {
            m_SelectDepleteEquip.SetActive(true);
        }
            

        m_SelectDepleteEquip.m_LastWnd = gameObject;


        // Gives the picker a copy of the confirmed list, so picks made in the picker leave
        // m_NowSelectEquipList unchanged until OnClickSelectEquipS accepts them.
        m_SelectDepleteEquip.m_NowSelectDBEquipList = m_NowSelectEquipList.ToList();
        m_SelectDepleteEquip.OnClickMultiItem += new Action<SelectEquip, DB_EQUIP_DATA[]>(OnClickSelectEquipS);
        m_SelectDepleteEquip.m_TipText.text = _STRINGDATA_.GetString(2901u);
        // Registers OnBackBtn, which closes the picker when a back action happens while it is
        // open.
        g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.OnBackBtn);
        m_SelectDepleteEquip.UpdateSelectList(m_SelectDepleteEquip.m_NowSelectDBEquipList.LastOrDefault());

        // 선택창 레이아웃 정리
        m_SelectDepleteEquip.UpdateSelectFrame();
        SetSelectEquipFormat();

        // Refreshes the count and preview for the carried-over selection.
        OnClickSelectEquipOnSetData(m_SelectDepleteEquip, null);
    }

    private void SetSelectEquipFormat()
    {
        // Skips the layout when the picker exists but is hidden.
        if (m_SelectDepleteEquip != null && !m_SelectDepleteEquip.gameObject.activeSelf)
            return;
        // Fits the picker's scroll view, clip region and slider into this window's layout.
        m_SelectDepleteEquip.m_Scroll.transform.localPosition = new Vector3(0f, 110f, -2f);

        UIPanel uipanel = m_SelectDepleteEquip.m_Scroll.gameObject.GetComponent<UIPanel>();
        if(uipanel != null)
        {
            uipanel.clipOffset = new Vector2(0f, -124f);
            uipanel.baseClipRegion = new Vector4(0f, 0f, 1178f, 412f);
        }


        UISlider slider = m_SelectDepleteEquip.m_Slider;
        if(slider != null)
        {
            slider.transform.localPosition = new Vector3(605.5f, 20f, -2f);
            UIWidget bg = slider.backgroundWidget;
            bg.height = 328;
            bg.transform.localPosition = Vector3.zero;
            
            UISprite bgShow = bg.gameObject.GetComponentInChildren<UISprite>();
            if (bgShow != null)
            {               
                bgShow.height = 328;
                bgShow.transform.localPosition = Vector3.zero;
            }
        }
        slider.value = 0.01f; // 슬라이더 초기 위치 키보드 스크롤 이상해지는 버그 해결 작업

        // Places the picker's OK button where this window's select OK button sits, 50 units nearer
        // in z, then hides the window's own button.
        m_SelectDepleteEquip.m_OKBtn.transform.localPosition = m_SelectOKButton.transform.localPosition + new Vector3(0f, 0f, -50f);
        m_SelectDepleteEquip.m_NumberObj.transform.localPosition = new Vector3(748.7f, -378f, 0);
        m_SelectOKButton.SetActive(false);
    }

    protected void ClickOnItemForSetHero(EquipUnit itemObj)
    {
        PopupWnd.Create(
            3006u, 
            PopupWnd.MainType.Alert, 
            PopupWnd.MinorType.Message
            ).SetMessageData(2864u);
    }

    protected void ClickOnItemForLock(EquipUnit itemObj)
    {
        PopupWnd.Create(
            3006u, 
            PopupWnd.MainType.Alert, 
            PopupWnd.MinorType.Message
            ).SetMessageData(2863u);
    }

    protected void OnClickSelectEquipOnSetData(SelectEquip obj, DB_EQUIP_DATA equip)
    {
        // Per-rank sale values come from game value entry 10505; if that entry is missing, the
        // labels are left as they were.
        _GAMEVAL_ BossPoint = _GAMEDATA_<uint, _GAMEVAL_>.GetData(10505u);
        if (BossPoint == null) return;

        int totalMoney = 0;
        var equips = obj.m_NowSelectDBEquipList;
        m_EquipNum.text = equips.Count.ToString() + "/" + m_nSelectLimit;

        // Ranks 1 to 6 add Val1 to Val6, and any other rank adds nothing. Example: two rank 1
        // items and one rank 3 item give 2 × Val1 + Val3.
        foreach (var data in equips)
        {
            switch (data.cRank)
            {
                case 1:
                    totalMoney += BossPoint.Val1;
                    break;
                case 2:
                    totalMoney += BossPoint.Val2;
                    break;
                case 3:
                    totalMoney += BossPoint.Val3;
                    break;
                case 4:
                    totalMoney += BossPoint.Val4;
                    break;
                case 5:
                    totalMoney += BossPoint.Val5;
                    break;
                case 6:
                    totalMoney += BossPoint.Val6;
                    break;
            }
        }

        // Only the preview label changes here; m_nSellMoney and the slots change only when the
        // choice is confirmed.
        m_SellMoney.text = totalMoney.ToString();
    }

    protected void OnClickSelectEquipS(SelectEquip obj, DB_EQUIP_DATA[] equips)
    {
        // The old total and list are dropped and the picker is closed before the game value
        // lookup, so if that lookup fails no confirmed selection remains.
        m_nSellMoney = 0;
        m_NowSelectEquipList.Clear();

        CloseSelectEquip();

        _GAMEVAL_ BossPoint = _GAMEDATA_<uint, _GAMEVAL_>.GetData(10505u);

        if (BossPoint == null) return;

        // Confirming nothing clears the whole window.
        if (equips.Length == 0)
        {
            ResetAllData();
            return;
        }

        // Fills slots by index, and slots past the end of equips go back to their empty look.
        // Items beyond the slot count are not shown, not totalled and not added to the sale list.
        for (int i = 0; i < m_SellEquipUnits.Count; i++)
        {
            DB_EQUIP_DATA data = equips.ElementAtOrDefault(i);
            if (data == null)
            {
                m_SellEquipUnits[i].SetActive(false);
                m_NullSellEquips[i].SetActive(true);
                continue;
            }

            switch (data.cRank)
            {
                case 1:
                    m_nSellMoney += BossPoint.Val1;
                    break;
                case 2:
                    m_nSellMoney += BossPoint.Val2;
                    break;
                case 3:
                    m_nSellMoney += BossPoint.Val3;
                    break;
                case 4:
                    m_nSellMoney += BossPoint.Val4;
                    break;
                case 5:
                    m_nSellMoney += BossPoint.Val5;
                    break;
                case 6:
                    m_nSellMoney += BossPoint.Val6;
                    break;
            }

            m_SellEquipUnits[i].SetData(data);
            m_SellEquipUnits[i].ShowLevel();
            m_SellEquipUnits[i].SetActive(true);
            m_NullSellEquips[i].SetActive(false);
            m_NowSelectEquipList.Add(data);
        }

        // m_Money uses the same per-rank values as the preview, but only for the items actually
        // placed in slots.
        m_Money.text = m_nSellMoney.ToString();
    }


    public void CheckOKBtn(GameObject go)
    {
        // Does nothing when no items are confirmed.
        if (m_NowSelectEquipList.Any())
        {
            GData.PlayAudioClip("016a", null);
            PopupWnd.Function func = () =>
            {
                C2M_SellEquipS packet = new C2M_SellEquipS();
                // The packet carries only each item's lUniqueID.
                packet.equips = m_NowSelectEquipList.Select(data => data.lUniqueID).ToArray();
                MainScreenControll.g_Instance.PostPacket(packet, true);

                return true;
            };

            // The confirm text is string 2535 when any item is rank 3 or higher, otherwise 2534.
            PopupWnd.Create(
                        2536u, 
                        PopupWnd.MainType.Confirm, 
                        PopupWnd.MinorType.Message, 
                        func
                        ).SetMessageData(m_NowSelectEquipList.Any(x => x.cRank >= 3) ? _STRINGDATA_.GetString(2535u) : _STRINGDATA_.GetString(2534u));
        }
    }

    public void CheckOKBtnForMerge(GameObject go)
    {
        // Triggers the main screen's back event only when a confirmed selection exists.
        if (m_NowSelectEquipList.Count <= 0)
        {
            return;
        }

        m_MainScreenControll.OnBackEvent(null);
    }
    public void ClickClear(GameObject go)
    {
        // Besides the reset, the picker is destroyed, so the next slot click rebuilds it from a
        // fresh equipment list.
        ResetAllData();
        if (m_SelectDepleteEquip != null)
        {
            UnityEngine.Object.Destroy(m_SelectDepleteEquip.gameObject);
            m_SelectDepleteEquip = null;
        }

        CloseSelectEquip();
    }

    public static EquipSellWnd CreateEquipSelldWnd(EquipMergeWnd obj = null)
    {
        // Returns the existing window if there is one, so this method creates at most one.
        if (g_Instance != null) return g_Instance;

        TutorialWnd.RunTutorial(GData.PlayerParams.CheckTutorFlag(C2M_SendTutorFlag.TUTOR_FLAG.EquipSellWnd));
        g_Instance = GData.dataLoadManager.LoadUI<EquipSellWnd>("THSGUIEx/EquipWnd/EquipSellWnd", true);
        // Keeps the loaded window's x and y but sets z to 0.
        g_Instance.transform.localPosition = new Vector3(g_Instance.transform.localPosition.x, g_Instance.transform.localPosition.y, 0);
        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
        g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.OnBackBtn);
        g_Instance.Init();
        return g_Instance;
    }

    public void UpdateNowMoney()
    {
        // Shows the player's current balance, formatted by GData.
        m_NowMoneyLabel.text = GData.GetValueToString(GData.PlayerParams.m_lMoney);
    }

    public void CloseSelectEquip()
    {
        // Hides the picker container, destroys the picker and clears the reference, so the next
        // slot click creates a new one.
        m_SelectEquipWndTrans.SetActive(false);
        if (m_SelectDepleteEquip != null)
            Destroy(m_SelectDepleteEquip.gameObject);
        m_SelectDepleteEquip = null;
    }

    private void SetSuccessActive(bool flag)
    {
        // m_DisAbleObj entries 6 and 7 change only if they are active. A true flag disables their
        // collider and turns their sprites gray, plus the labels of entry 7; false turns them
        // white and re-enables the collider.
        MainScreenControll controll = MainScreenControll.g_Instance;

        if (controll.m_DisAbleObj[6].activeSelf)
        {
            GameObject obj = controll.m_DisAbleObj[6];
            UISprite[] sps = obj.GetComponentsInChildren<UISprite>();

            obj.GetComponent<BoxCollider>().enabled = !flag;
            foreach(UISprite sp in sps)
            {
                sp.color = flag ? Color.gray : Color.white;
            }
        }

        if(controll.m_DisAbleObj[7].activeSelf)
        {
            GameObject obj = controll.m_DisAbleObj[7];
            UISprite[] sps = obj.GetComponentsInChildren<UISprite>();
            UILabel[] lbs = obj.GetComponentsInChildren<UILabel>();

            obj.GetComponent<BoxCollider>().enabled = !flag;
            foreach (UISprite sp in sps)
            {
                sp.color = flag ? Color.gray : Color.white;
            }
            foreach (UILabel lb in lbs)
            {
                lb.color = flag ? Color.gray : Color.white;
            }
        }

        // The success background follows the flag whether or not those entries are active.
        m_SuccessBG.SetActive(flag);
    }
}
