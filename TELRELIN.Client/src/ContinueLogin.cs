/*
 * Shows the consecutive-login reward window. Open takes the KEEP_LOGIN rows from the award table
 * and picks the current reward, either from a server save-award message or from the player's
 * stored login count. It then fills the today's-reward panel, the leader portrait and seven reward
 * slots. Load builds the slots and sends their clicks to AwardClick. For the slot that matches a
 * just-saved award, it also hooks ShowKeepEffect so the slot can raise a reward popup, and a
 * coroutine then fades in a dialogue line chosen from the login count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class ContinueLogin : MonoBehaviour 
{
    /// <summary>
    /// Set in Start and cleared in OnDestroy, so it is null before this window's first frame and
    /// after the window is destroyed.
    /// </summary>
    public static ContinueLogin g_Instance;

    // ui param
    public UISprite m_HeroLeader;
    public UIGrid m_AwardSetGrid;
    public UILabel m_KeepLoginTitle;
    public UILabel m_AwardName;
    public UILabel m_AwardDetail;
    public GameObject m_CloseBtn;
    public GameObject m_BackBtn;
    public Transform m_ItemTrans;
    public GameObject m_Dialogue;
    public UISprite m_DialogueFrame;
    public UILabel m_DialogueLabel;

    // data param
    private List<MonthLoginItemSet> m_AllAwardSet = new List<MonthLoginItemSet>();
    private bool m_bOpenWnd;
    private AwardInformation m_AwardInformation;
    private ItemUnit m_AwardItemUnit;
    private EquipUnit m_AwardEquipUnit;
    /// <summary>
    /// The reward row shown in the today's-reward panel; it stays null when Open finds no matching
    /// row.
    /// </summary>
    private _AWARDDATA_ m_KeepAward;
    public UISlider m_Slider;
    [HideInInspector]
    public MainScreenControll m_MainScreenControl;
    /// <summary>
    /// Hero ID used to build the leader portrait's atlas path in ShowLeader.
    /// </summary>
    private uint m_HeroID = 109;
    /// <summary>
    /// All award rows with FinType KEEP_LOGIN, rebuilt on every Open in table order; slot i shows
    /// entry i.
    /// </summary>
    private List<_AWARDDATA_> m_KeepLogins = new List<_AWARDDATA_>();

	private void Init ()
	{
        // Both buttons close the window, and the dialogue stays hidden until ShowDialogue
        // activates it.
        UIEventListener.Get(m_CloseBtn).onClick = Close;
        UIEventListener.Get(m_BackBtn).onClick = Close;

        m_Dialogue.SetActive(false);
	}

    private void Resume()
    {

    }

    public void Open(M2C_SaveAward data = null)
    {
        m_KeepLogins = _GAMEDATA_<uint, _AWARDDATA_>.GetDataList().ToList().FindAll(r => r.FinType == _AWARDDATA_.AwardFinType.KEEP_LOGIN);
        // With server data the reward is looked up by award ID. Otherwise the player's stored
        // KEEP_LOGIN count is matched against each row's Finval, so a count of 3 picks the row
        // whose Finval is 3.
        if (data != null)
        {
            m_KeepAward = m_KeepLogins.Find(x => x.id == data.uAwardID);
        }
        else
        {
            DB_AWARD_RECORD Record = GData.PlayerParams.GetNewAward((byte)_AWARDDATA_.AwardFinType.KEEP_LOGIN);
            m_KeepAward = m_KeepLogins.Find(x => x.Finval == Record.Count);
        }

        string defaultTitle = _STRINGDATA_.GetString(4705);
        // A missing row or a count with no Finval entry leaves m_KeepAward null, and the default
        // title is shown.
        m_KeepLoginTitle.text = (m_KeepAward == null || string.IsNullOrEmpty(m_KeepAward.Name)) ? defaultTitle : m_KeepAward.Name;

        // OpenTodayAward reads m_KeepAward, so it must follow the lookup above; Load runs last and
        // starts the dialogue coroutine.
        OpenTodayAward();
        Init();
        ShowLeader();
        Load(data);
    }

    private void CreateMonthLoginItemSet()
    {
        // A list that already holds seven slots is reused as is on reopening. Any other count is
        // destroyed and rebuilt from scratch.
        if (m_AllAwardSet.Count == 7)
        {
            return;
        }
        foreach (MonthLoginItemSet tmpItem in m_AllAwardSet)
        {
            DestroyImmediate(tmpItem.gameObject);
        }
        m_AllAwardSet.Clear();
        for (int i = 0; i < 7; i++)
        {
            MonthLoginItemSet tmpMonthSet = MonthLoginItemSet.Create(m_AwardSetGrid.transform);
            tmpMonthSet.transform.localPosition = Vector3.zero;
            m_AllAwardSet.Add(tmpMonthSet);
        }
        // Asks the UIGrid to lay out the newly added children.
        m_AwardSetGrid.repositionNow = true;
    }

    public void Load(M2C_SaveAward data = null)
    {
        CreateMonthLoginItemSet();

        // Rows past the seventh are not shown. Slots beyond the number of KEEP_LOGIN rows are left
        // as they were.
        for (int i = 0; i < m_KeepLogins.Count && i < 7; i++)
        {
            var awardRecord = m_KeepLogins.ElementAtOrDefault(i);
            if (awardRecord == null) continue;

            m_AllAwardSet[i].SetKeepLoginData(m_KeepLogins[i].id);
            m_AllAwardSet[i].SetActive(true);

            m_AllAwardSet[i].m_ClickFunc = AwardClick;

            // Only the slot whose row id equals the saved award, and whose OK mark is active after
            // SetKeepLoginData, gets the select highlight and the reward-popup callback.
            if (m_AllAwardSet[i].m_OK.gameObject.activeSelf && data != null && data.uAwardID == m_KeepLogins[i].id)
            {
                m_AllAwardSet[i].m_ShowKeepEffectFunc = ShowKeepEffect;
                m_AllAwardSet[i].m_Select1.SetActive(true);
                m_AllAwardSet[i].ShowEffectForKeep(data);
            }
        }

        StartCoroutine(ShowDialogue());
    }

    IEnumerator ShowDialogue()
    {
        // Both alphas start at 0 before the dialogue is activated, so it appears invisible and
        // then fades in.
        m_DialogueFrame.alpha = 0;
        m_DialogueLabel.alpha = 0;
        m_Dialogue.SetActive(true);
        yield return new WaitForEndOfFrame();

        // show dialogue
        int nowKeepLoginVal = GData.PlayerParams.GetAwardCount((byte)_AWARDDATA_.AwardFinType.KEEP_LOGIN);
        // A count of 0 maps to 11019 and any other count n maps to 11018 + n. A count of 3 gives
        // 11021, and a count of 1 gives the same ID as 0.
        uint dialogueID = (nowKeepLoginVal == 0) ? 11019 : (uint)(11018 + nowKeepLoginVal);
        m_DialogueLabel.text = _STRINGDATA_.GetString(dialogueID);

        // Alpha rises by 0.01 per step with a 0.01 s wait, so about 100 steps are needed and the
        // fade lasts at least one second.
        while (m_DialogueFrame.alpha < 1f)
        {
            m_DialogueFrame.alpha += 0.01f;
            m_DialogueLabel.alpha += 0.01f;
            yield return new WaitForSeconds(0.01f);
        }
    }

    void Back()
    {
        // Returns while the main-screen lock is held, and otherwise holds the lock around Resume.
        if (MainScreenControll.g_Lock) return;
        MainScreenControll.SetLock(true);
        Resume();
        MainScreenControll.SetLock(false);
        Destroy(gameObject);
    }

    public void OpenTodayAward()
    {
        // Resets the panel and hides both units first, so a null or unresolvable reward leaves the
        // panel showing only the default name.
        m_AwardName.text = _STRINGDATA_.GetString(651);

        if (m_AwardItemUnit != null)
        {
            m_AwardItemUnit.SetActive(false);
        }

        if (m_AwardEquipUnit != null)
        {
            m_AwardEquipUnit.SetActive(false);
        }

        if(m_KeepAward == null)
        {
            return;
        }

        // Item rewards take precedence; the equip branch is reached only when the Item array is
        // empty.
        if(m_KeepAward.Item.Length >= 1)
        {
            _ITEMDATA_ tmpItemData = _ITEMDATA_.GetData(m_KeepAward.Item[0]);
            if (tmpItemData == null)
            {
                return;
            }
            if (m_AwardItemUnit == null)
            {
                m_AwardItemUnit = ItemUnit.Create(m_ItemTrans);
            }
            m_AwardItemUnit.SetActive(true);
            // A missing or zero ItemNum counts as 1. For currency items the count is multiplied by
            // uParam1[0], so ItemNum 5 with uParam1[0] of 100 shows 500.
            int tmpCount = (int)(m_KeepAward.ItemNum.ElementAtOrDefault(0) > 0 ? m_KeepAward.ItemNum[0] : 1);

            if (tmpItemData.IsCurrencyType())
            {
                tmpCount *= (int)tmpItemData.uParam1[0];
            }

            m_AwardItemUnit.SetData(tmpItemData);
            m_AwardItemUnit.SetNumber(tmpCount);
            m_AwardDetail.text = tmpItemData.pComment;
            m_Slider.value = 0;
            return;
        }

        // Equip rewards always show a count of 1, and the rank sprite is replaced only when a
        // nonzero rank is given.
        if (m_KeepAward.Equip.Length >= 1)
        {
            _EQUIPDATA_ tmpEquipData = _EQUIPDATA_.GetData(m_KeepAward.Equip[0]);
            if (tmpEquipData == null)
            {
                return;
            }
            if (m_AwardEquipUnit == null)
            {
                m_AwardEquipUnit = EquipUnit.Create(m_ItemTrans);
            }
            m_AwardEquipUnit.SetActive(true);
            m_AwardEquipUnit.SetData(tmpEquipData);
            if (m_KeepAward.EquipRank.ElementAtOrDefault(0) != 0)
            {
                m_AwardEquipUnit.m_RankpPic.spriteName = GData.PlayerParams.GetEquipRankSprite(m_KeepAward.EquipRank[0]);
            }
            int tmpCount = 1;
            m_AwardEquipUnit.m_MarkLabel.text = tmpCount.ToString();
            m_AwardDetail.text = tmpEquipData.pComment;
            m_Slider.value = 0;
        }
    }

    private void CloseTodayAward()
    {

    }

    public void Close(GameObject go)
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// 点击打开奖品详细
    /// </summary>
    /// <param name="AwardID"></param>
    private void AwardClick(uint AwardID)
    {
        _AWARDDATA_ tmpAward = _AWARDDATA_.GetData(AwardID);
        if (tmpAward == null)
        {
            return;
        }

        // Clears the highlight on every slot before the detail panel opens.
        for (int i = 0; i < m_AllAwardSet.Count; i++)
        {
            m_AllAwardSet[i].ShowSelect(false);
        }

        uint tmpUniqueID = 0;
        byte tmpRank = 0;
        int tmpNum = 0;

        // Keeps at most one AwardInformation panel open at a time.
        if (m_AwardInformation != null)
        {
            Destroy(m_AwardInformation.gameObject);
        }

        AwardInformation.GetRewardType tmpGetRewardType = AwardInformation.GetRewardType.None;
        if (tmpAward.Equip.Length >= 1)
        {
            _EQUIPDATA_ tmpEquipData = _EQUIPDATA_.GetData(tmpAward.Equip[0]);
            if (tmpEquipData == null)
            {
                return;
            }
            tmpUniqueID = tmpAward.Equip[0];
            tmpRank = tmpAward.EquipRank.ElementAtOrDefault(0);
            tmpNum = 1;
            tmpGetRewardType = AwardInformation.GetRewardType.Equip;
        }
        // When a row has both equips and items, this branch runs second and overwrites type, ID
        // and count, while tmpRank keeps the equip rank.
        if (tmpAward.Item.Length >= 1)
        {
            _ITEMDATA_ tmpItemData = _ITEMDATA_.GetData(tmpAward.Item.ElementAtOrDefault(0));
            if (tmpItemData == null)
            {
                return;
            }
            tmpUniqueID = tmpAward.Item[0];
            tmpNum = (int)tmpAward.ItemNum.ElementAtOrDefault(0);
            tmpGetRewardType = AwardInformation.GetRewardType.Item;
        }

        m_AwardInformation = AwardInformation.Create(transform);
        m_AwardInformation.transform.localPosition = new Vector3(0, 0, -100);
        m_AwardInformation.SetData(tmpGetRewardType, tmpUniqueID, tmpNum, tmpRank);
    }

    private void ShowKeepEffect(M2C_SaveAward recvparam)
    {
        string itemStr = string.Empty;
        // Items are listed when present, and equips are listed only when there are no items.
        if (recvparam.getItems.Length > 0)
        {
            string tmpStr = string.Empty;
            for (int i = 0; i < recvparam.getItems.Length; i++)
            {
                // A Num of 0 is shown as 1. Entries are joined as name, "x", count, with ", "
                // between them, so two entries give "AxN, BxM".
                int tmpNum = (recvparam.getItems[i].Num == 0) ? 1 : recvparam.getItems[i].Num;
                if (i != recvparam.getItems.Length - 1)
                {
                    tmpStr += recvparam.getItems[i].ItemData.pName + "x" + tmpNum + ", ";
                }
                else
                {
                    tmpStr += recvparam.getItems[i].ItemData.pName + "x" + tmpNum;
                }
            }

            PopupWnd.Create(4802, PopupWnd.MainType.Alert, PopupWnd.MinorType.RewardsMessage).SetRewardsMessageData(recvparam.getItems, string.Format(_STRINGDATA_.GetString(4809), tmpStr));
            if (PopupWnd.g_Instance != null)
            {
                // Removes the mask's click handler, so tapping outside the popup no longer fires
                // that listener.
                PopupWnd.g_Instance.m_Mask.GetComponent<UIEventListener>().onClick = null;
            }
        }
        else if (recvparam.Equip.Length > 0)
        {
            string tmpStr = string.Empty;
            for (int i = 0; i < recvparam.Equip.Length; i++)
            {
                if (i != recvparam.Equip.Length - 1)
                {
                    tmpStr += recvparam.Equip[i].EquipData.pName + ", ";
                }
                else
                {
                    tmpStr += recvparam.Equip[i].EquipData.pName;
                }
            }

            PopupWnd.Create(4802, PopupWnd.MainType.Alert, PopupWnd.MinorType.RewardsMessage).SetRewardsMessageData(recvparam.Equip, string.Format(_STRINGDATA_.GetString(4809), tmpStr));
            if (PopupWnd.g_Instance != null)
            {
                PopupWnd.g_Instance.m_Mask.GetComponent<UIEventListener>().onClick = null;
            }
        }
    }

    // show leadder
    private void ShowLeader()
    {
        // With m_HeroID 109 this path is "Data/MERC/face/109/face".
        string leaderName = "Data/MERC/face/" + m_HeroID + "/face";
        m_HeroLeader.atlas = GData.dataLoadManager.LoadAtlas(leaderName);
        m_HeroLeader.spriteName = "large-1";
        m_HeroLeader.MakePixelPerfect();
    }

    private void Start()
    {
        g_Instance = this;
    }

	void OnDestroy ()
    {
	    // Tells the main screen to release its activity daily AP display before the static
	    // instance is cleared.
	    MainScreenControll.g_Instance.ReleaseActivityDailyAPDisplay();
        g_Instance = null;
	}
}
