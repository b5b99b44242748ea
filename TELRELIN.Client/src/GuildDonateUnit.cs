/*
 * One row of the donation list for a single donation target, showing its icon, name with level,
 * experience bar and experience numbers. SetData picks the type's icon, experience field, EXP
 * table and name string. It then derives the level and progress and stores both the type and
 * whether the target is at max level. A tap on the row or its donate button reads those stored
 * values, checks the daily donation limit, and then either shows an alert or opens
 * GuildSelectDonateWnd for this type.
 */
using UnityEngine;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;

public class GuildDonateUnit : MonoBehaviour
{
    public UISprite m_Icon;
    public UILabel m_NameLevel;
    public UISprite m_EXPBar;
    public UILabel m_EXPValue;
    public GameObject m_DonateButton;

    GUILD_DONATE_DATA.CoinType m_CoinType;
    GUILD_DONATE_DATA.DonateType m_DonateType;

    /// <summary>
    /// Set only by SetData; false until then, so clicks on an unset row still reach the daily-limit
    /// check.
    /// </summary>
    bool m_IsMaxLevel;

    void Initialize()
    {
        UIEventListener.Get(m_DonateButton).onClick = (x) =>
        {
            OnClickDonateButton();
        };
    }

    public static GuildDonateUnit Create(Transform parentTransform)
    {
        GuildDonateUnit unit = GData.dataLoadManager.LoadUI<GuildDonateUnit>("THSGUIEx/GuildMain/GuildDonateUnit");
        unit.transform.SetParent(parentTransform);
        unit.transform.localPosition = Vector3.zero;
        unit.Initialize();
        return unit;
    }

    public void SetData(GUILD_DONATE_DATA.DonateType donateType)
    {
        m_DonateType = donateType;

        DB_GUILD_DATA dbGuildData = GData.PlayerParams.m_DbGuildData;
        // With no cached guild data nothing is drawn and m_IsMaxLevel keeps its earlier value.
        if (dbGuildData != null)
        {
            string iconName = "";
            long exp = 0;
            _EXPDATA_ expData = null;
            string name = "";
            switch (m_DonateType)
            {
                case GUILD_DONATE_DATA.DonateType.Guild:
                    {
                        iconName = "0066";
                        exp = dbGuildData.experience;
                        expData = _EXPDATA_.g_GuildEXP;
                        name = _STRINGDATA_.GetString(5960);
                    }
                    break;
                case GUILD_DONATE_DATA.DonateType.Gym:
                    {
                        iconName = "0067";
                        exp = dbGuildData.gymEXP;
                        expData = _EXPDATA_.g_GuildGymEXP;
                        name = _STRINGDATA_.GetString(5830);
                    }
                    break;
                case GUILD_DONATE_DATA.DonateType.SlotMachine:
                    {
                        iconName = "0068";
                        exp = dbGuildData.slotMachineEXP;
                        expData = _EXPDATA_.g_GuildSlotMachineEXP;
                        name = _STRINGDATA_.GetString(5831);

                        // Shifts the slot-machine icon 15 units left relative to its current spot,
                        // so each further SetData call with this type moves it again.
                        m_Icon.transform.localPosition = m_Icon.transform.localPosition + new Vector3(-15f, 0);
                    }
                    break;
                case GUILD_DONATE_DATA.DonateType.LittleGame:
                    {
                        iconName = "0069";
                        exp = dbGuildData.littleGameEXP;
                        expData = _EXPDATA_.g_GuildLittleGameEXP;
                        name = _STRINGDATA_.GetString(5832);
                    }
                    break;
                // An unknown type returns before touching any widget, although m_DonateType has
                // already been stored.
                default:
                    return;
            }

            m_Icon.spriteName = iconName;
            m_Icon.MakePixelPerfect();

            // Level and fill come from the type's own EXP table, so each target levels
            // independently of the guild.
            byte level = expData.FindLevel(exp);
            m_NameLevel.text = name + " Lv." + level;
            m_EXPBar.fillAmount = expData.GetExpRate(level, exp);

            m_IsMaxLevel = level == expData.GetMaxLevel();

            // Below max the target is the table value for the next level, e.g. level 3 with 1200
            // exp and a level-4 value of 1500 shows 1200/1500. At max level it is the current
            // level's value and Mathf.Min caps the shown exp, so 9000 against 8000 shows
            // 8000/8000.
            long requiredExp = m_IsMaxLevel ? expData.GetExp(level) : expData.GetExp(level + 1);
            m_EXPValue.text = Mathf.Min(exp, requiredExp) + "/" + requiredExp;

            // The donate button is hidden at max level, and the click path also refuses then.
            m_DonateButton.SetActive(!m_IsMaxLevel);
        }
    }

    /// <summary>
    /// NGUI delivers OnClick as a message when the row itself is clicked, giving it the same effect
    /// as the button.
    /// </summary>
    void OnClick()
    {
        CreateGuildSelectDonateWnd();
    }

    void OnClickDonateButton()
    {
        CreateGuildSelectDonateWnd();
    }

    void CreateGuildSelectDonateWnd()
    {
        // At max level a click does nothing.
        if (!m_IsMaxLevel)
        {
            DB_GUILD_MEMBER_DATA dbGuildMemberData = GData.PlayerParams.GetDbGuildMemberData();
            if (dbGuildMemberData != null)
            {
                // At or above the daily limit an alert is shown instead of the donation window.
                if (dbGuildMemberData.donateDailyCount >= _GAMEVAL_.GetGuildDonateDailyCountLimit())
                {
                    // Shifting server time back five hours moves the day boundary to 05:00, e.g.
                    // 04:30 still counts as the previous date. Which of the two messages appears
                    // then depends on whether the member joined on that same shifted date.
                    if (dbGuildMemberData.joinTime.Date == GData.ServerTime.AddHours(-5).Date)
                    {
                        PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(5890);
                    }
                    else
                    {
                        PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(5822);
                    }
                }
                else
                {
                    GuildSelectDonateWnd unit = GuildSelectDonateWnd.Create(m_DonateType);
                    unit.SetData();
                }
            }
        }
    }
}
