/*
 * Donation window for the guild itself or one of its facilities (gym, slot machine, little game).
 * Create parents it under GuildMain and Initialize fills the fixed cost and reward texts for money
 * and point donations. Initialize also starts a coroutine that refreshes both balances every
 * second. SetData, which must be called separately, fills the level, experience bar, effect text
 * and remaining daily donations. Each donate button checks the balance, shows a cost confirmation
 * popup, and on OK posts a donate packet combining the coin type with the donate type chosen at
 * creation.
 */
using System.Collections;
using UnityEngine;

using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class GuildSelectDonateWnd : MonoBehaviour
{
    /// <summary>
    /// The latest window created. Close destroys it and clears this field.
    /// </summary>
    public static GuildSelectDonateWnd g_Instance;

    public GameObject m_Mask;
    public UILabel m_NameLevel;
    public UILabel m_Effect;
    public UISprite m_EXPBar;
    public UILabel m_EXPValue;
    public UILabel m_MoneyValue;
    public UILabel m_MoneyToEXP;
    public UILabel m_MoneyToCurrency;
    public GameObject m_DonateMoneyButton;
    public UILabel m_DonateMoneyButtonText;
    public UILabel m_PointValue;
    public UILabel m_PointToEXP;
    public UILabel m_PointToCurrency;
    public GameObject m_DonatePointButton;
    public UILabel m_DonatePointButtonText;

    public UILabel m_DonateCountLimitDaily;

    public GameObject m_ExplainButton;
    public GameObject m_CloseButton;

    /// <summary>
    /// Fixed by Initialize. It selects the SetData branch and is sent as the donate type with every
    /// donation.
    /// </summary>
    private GUILD_DONATE_DATA.DonateType m_DonateType;

    private void Initialize(GUILD_DONATE_DATA.DonateType donateType)
    {
        m_DonateType = donateType;

        // The button texts show Val1, the same value the click handlers compare against the
        // balance. Val4 fills the EXP label and Val2 the currency label.
        m_MoneyToEXP.text = "+ " + _GAMEVAL_.GetDonateToGuildByMoneyData().Val4;
        m_MoneyToCurrency.text = "+ " + _GAMEVAL_.GetDonateToGuildByMoneyData().Val2;
        m_DonateMoneyButtonText.text = _STRINGDATA_.GetString(5828) + " " + _GAMEVAL_.GetDonateToGuildByMoneyData().Val1;
        m_PointToEXP.text = "+ " + _GAMEVAL_.GetDonateToGuildByPointData().Val4;
        m_PointToCurrency.text = "+ " + _GAMEVAL_.GetDonateToGuildByPointData().Val2;
        m_DonatePointButtonText.text = _STRINGDATA_.GetString(5828) + " " + _GAMEVAL_.GetDonateToGuildByPointData().Val1;

        // The loop never ends by itself. Unity stops the coroutine when this GameObject is
        // destroyed.
        StartCoroutine(RefreshCurrencies());

        UIEventListener.Get(m_Mask).onClick = (x) =>
        {
            OnClickMask();
        };

        UIEventListener.Get(m_DonateMoneyButton).onClick = (x) =>
        {
            OnClickDonateMoneyButton();
        };

        UIEventListener.Get(m_DonatePointButton).onClick = (x) =>
        {
            OnClickDonatePointButton();
        };

        UIEventListener.Get(m_ExplainButton).onClick = (x) =>
        {
            OnClickExplainButton();
        };

        UIEventListener.Get(m_CloseButton).onClick = (x) =>
        {
            OnClickCloseButton();
        };
    }

    public static GuildSelectDonateWnd Create(GUILD_DONATE_DATA.DonateType donateType)
    {
        if (GuildMain.g_Instance != null)
        {
            // A new window replaces the reference without closing any earlier one. Without
            // GuildMain, the existing g_Instance is returned as is.
            g_Instance = GData.dataLoadManager.LoadUI<GuildSelectDonateWnd>("THSGUIEx/GuildMain/GuildSelectDonateWnd", true);
            g_Instance.transform.SetParent(GuildMain.g_Instance.transform);
            g_Instance.transform.localPosition = new Vector3(0f, 0f, -1100f);
            g_Instance.Initialize(donateType);
        }

        return g_Instance;
    }

    public static void Close()
    {
        if (g_Instance != null)
        {
            Destroy(g_Instance.gameObject);
            g_Instance = null;
        }
    }

    public void SetData()
    {
        // Updates balances at once instead of waiting for the next coroutine tick.
        SetCurrencies();

        DB_GUILD_DATA dbGuildData = GData.PlayerParams.m_DbGuildData;

        if (dbGuildData != null)
        {
            // Every branch follows the same steps: derive the level from the stored experience,
            // fill the bar from the rate, and show the experience against a threshold.
            switch (m_DonateType)
            {
                case GUILD_DONATE_DATA.DonateType.Guild:
                    // Only the Guild branch shows the explain button. Other branches leave it as
                    // the prefab has it.
                    m_ExplainButton.SetActive(true);

                    long organizationEXP = dbGuildData.experience;
                    _EXPDATA_ organizationEXPData = _EXPDATA_.g_GuildEXP;
                    byte organizationLevel = organizationEXPData.FindLevel(organizationEXP);

                    m_NameLevel.text = _STRINGDATA_.GetString(5960) + " Lv." + organizationLevel;
                    m_EXPBar.fillAmount = organizationEXPData.GetExpRate(organizationLevel, organizationEXP);
                    // Below the maximum level, the denominator is the table value of the next
                    // level. At the maximum it is the current level's own value. For example, at
                    // level 3 of 10 it uses GetExp(4), and at level 10 it uses GetExp(10).
                    long organizationEXPValue = organizationLevel == organizationEXPData.GetMaxLevel() ? organizationEXPData.GetExp(organizationLevel) : organizationEXPData.GetExp(organizationLevel + 1);
                    // The current experience goes through Utility.Clamp with the chosen threshold
                    // as its upper argument before being written as current/threshold.
                    m_EXPValue.text = Utility.Clamp(organizationEXP, organizationEXP, organizationEXPValue) + "/" + organizationEXPValue;

                    // The guild branch has no technology row, so the effect label is hidden.
                    SetEffect(null);
                    break;
                case GUILD_DONATE_DATA.DonateType.Gym:
                    long gymEXP = dbGuildData.gymEXP;
                    _EXPDATA_ gymEXPData = _EXPDATA_.g_GuildGymEXP;
                    byte gymLevel = gymEXPData.FindLevel(gymEXP);

                    m_NameLevel.text = _STRINGDATA_.GetString(5830) + " Lv." + gymLevel;
                    m_EXPBar.fillAmount = gymEXPData.GetExpRate(gymLevel, gymEXP);
                    long gymEXPValue = gymLevel == gymEXPData.GetMaxLevel() ? gymEXPData.GetExp(gymLevel) : gymEXPData.GetExp(gymLevel + 1);
                    m_EXPValue.text = Utility.Clamp(gymEXP, gymEXP, gymEXPValue) + "/" + gymEXPValue;

                    // The effect text comes from the technology row for this facility type at its
                    // current level. If there is no row, the label is hidden.
                    _GUILD_TECHNOLOGY_DATA_ gymGuildTechnologyData = _GUILD_TECHNOLOGY_DATA_.GetData(_GUILD_TECHNOLOGY_DATA_.Type.Gym, gymLevel);
                    SetEffect(gymGuildTechnologyData);
                    break;
                case GUILD_DONATE_DATA.DonateType.SlotMachine:
                    long slotMachineEXP = dbGuildData.slotMachineEXP;
                    _EXPDATA_ slotMachineEXPData = _EXPDATA_.g_GuildSlotMachineEXP;
                    byte slotMachineLevel = slotMachineEXPData.FindLevel(slotMachineEXP);

                    m_NameLevel.text = _STRINGDATA_.GetString(5831) + " Lv." + slotMachineLevel;
                    m_EXPBar.fillAmount = slotMachineEXPData.GetExpRate(slotMachineLevel, slotMachineEXP);
                    long slotMachineEXPValue = slotMachineLevel == slotMachineEXPData.GetMaxLevel() ? slotMachineEXPData.GetExp(slotMachineLevel) : slotMachineEXPData.GetExp(slotMachineLevel + 1);
                    m_EXPValue.text = Utility.Clamp(slotMachineEXP, slotMachineEXP, slotMachineEXPValue) + "/" + slotMachineEXPValue;

                    _GUILD_TECHNOLOGY_DATA_ slotMachineGuildTechnologyData = _GUILD_TECHNOLOGY_DATA_.GetData(_GUILD_TECHNOLOGY_DATA_.Type.SlotMachine, slotMachineLevel);
                    SetEffect(slotMachineGuildTechnologyData);
                    break;
                case GUILD_DONATE_DATA.DonateType.LittleGame:
                    long littleGameEXP = dbGuildData.littleGameEXP;
                    _EXPDATA_ LittleGameEXPData = _EXPDATA_.g_GuildLittleGameEXP;
                    byte LittleGameLevel = LittleGameEXPData.FindLevel(littleGameEXP);

                    m_NameLevel.text = _STRINGDATA_.GetString(5832) + " Lv." + LittleGameLevel;
                    m_EXPBar.fillAmount = LittleGameEXPData.GetExpRate(LittleGameLevel, littleGameEXP);
                    long LittleGameEXPValue = LittleGameLevel == LittleGameEXPData.GetMaxLevel() ? LittleGameEXPData.GetExp(LittleGameLevel) : LittleGameEXPData.GetExp(LittleGameLevel + 1);
                    m_EXPValue.text = Utility.Clamp(littleGameEXP, littleGameEXP, LittleGameEXPValue) + "/" + LittleGameEXPValue;

                    _GUILD_TECHNOLOGY_DATA_ LittleGameGuildTechnologyData = _GUILD_TECHNOLOGY_DATA_.GetData(_GUILD_TECHNOLOGY_DATA_.Type.LittleGame, LittleGameLevel);
                    SetEffect(LittleGameGuildTechnologyData);
                    break;
                default:
                    // An unknown donate type destroys the window and returns, so the daily count
                    // below is never written.
                    Close();
                    return;
            }
        }

        DB_GUILD_MEMBER_DATA dbGuildMemberData = GData.PlayerParams.GetDbGuildMemberData();

        if(dbGuildMemberData != null)
        {
            int donateLimitCount = _GAMEVAL_.GetGuildDonateDailyCountLimit();
            // Remaining donations are the daily limit minus today's count, formatted with the
            // limit. For example, a limit of 5 and a count of 2 give 3 and 5.
            m_DonateCountLimitDaily.text = string.Format(_STRINGDATA_.GetString(5827), donateLimitCount - dbGuildMemberData.donateDailyCount, donateLimitCount);
        }
    }

    private IEnumerator RefreshCurrencies()
    {
        while (true)
        {
            SetCurrencies();
            yield return new WaitForSeconds(1f);
        }
    }

    private void SetCurrencies()
    {
        m_MoneyValue.text = GData.GetValueToString(GData.PlayerParams.m_lMoney);
        // Points shown are the sum of paid and free points, the same sum the point donate check
        // uses.
        m_PointValue.text = GData.GetValueToString(GData.PlayerParams.GetPoint() + GData.PlayerParams.GetFreePoint());
    }

    private void SetEffect(_GUILD_TECHNOLOGY_DATA_ gTData)
    {
        // With data, writes its comment into the label. With null, hides the label.
        if (gTData != null)
            m_Effect.text = gTData.comment;
        else
            m_Effect.SetActive(false);
    }

    private void OnClickMask()
    {
        Close();
    }

    private void OnClickExplainButton()
    {
        // Only opens the explanation window and changes nothing in this one.
        GuildDonateResultWnd.Create();
    }

    private void OnClickCloseButton()
    {
        Close();
    }

    private void OnClickDonateMoneyButton()
    {
        int donateCost = _GAMEVAL_.GetDonateToGuildByMoneyData().Val1;

        // An insufficient balance shows an alert with message 5900 and no confirmation popup.
        if (GData.PlayerParams.m_lMoney < donateCost)
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(5900);
            return;
        }

        PopupWnd.Function onOk = () =>
        {
            SendDonateToGuild((byte)GUILD_DONATE_DATA.CoinType.Money);
            return true;
        };

        var wnd = PopupWnd.Create(1018, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Cost, onOk, null, null);
        // The confirmation shows the Val1 cost with cost type 511 and message 5872. The packet is
        // sent only from onOk.
        wnd.SetCostData(511, donateCost, 5872);
    }

    private void OnClickDonatePointButton()
    {
        int donateCost = _GAMEVAL_.GetDonateToGuildByPointData().Val1;

        // The balance compared against the cost includes free points.
        if (GData.PlayerParams.GetPoint() + GData.PlayerParams.GetFreePoint() < donateCost)
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(5824);
            return;
        }

        PopupWnd.Function onOk = () =>
        {
            SendDonateToGuild((byte)GUILD_DONATE_DATA.CoinType.Point);
            return true;
        };

        var wnd = PopupWnd.Create(1018, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Cost, onOk, null, null);
        // Same flow as the money button, but with cost type 501.
        wnd.SetCostData(501, donateCost, 5872);
    }

    private void SendDonateToGuild(byte coinTypeValue)
    {
        // A window created with DonateType None sends nothing, even after the player confirms.
        if (m_DonateType != GUILD_DONATE_DATA.DonateType.None)
        {
            GUILD_DONATE_DATA guildDonateData = new GUILD_DONATE_DATA();
            guildDonateData.coinTypeValue = coinTypeValue;
            guildDonateData.donateTypeValue = (byte)m_DonateType;

            C2M_DonateToGuild c2MDonateToGuild = new C2M_DonateToGuild();
            c2MDonateToGuild.guildDonateData = guildDonateData;

            MainScreenControll.g_Instance.PostPacket(c2MDonateToGuild, true);
        }
    }
}
