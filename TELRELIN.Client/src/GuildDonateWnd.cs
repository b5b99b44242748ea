/*
 * The guild donation screen, listing one donation row per shown donate type together with the
 * member's guild currency and remaining daily donations. Create builds it under the guild main
 * screen at z -500 and registers a back event that closes it. Initialize starts a once-a-second
 * currency refresh and posts a guild-data request. SetData rebuilds the rows and counters from
 * cached player data and can be called repeatedly. g_Instance refers to the live window, and Close
 * destroys it and clears the reference.
 */
using System.Collections;
using UnityEngine;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;

public class GuildDonateWnd : BaseWnd
{
    public static GuildDonateWnd g_Instance;

    public UILabel m_GuildCurrencyValue;
    public UIGrid m_GuildDonateUnitsGrid;
    public UIScrollView m_GuildDonateUnitsScrollView;
    public UILabel m_DonateCountLimitDaily;

    static MainScreenControll.BackEvent s_BackEvent;

    void Initialize()
    {
        StartCoroutine(RefreshCurrencies());
        m_MainScreenControll.PostPacket(new C2M_GetGuildData());
    }

    public static GuildDonateWnd Create()
    {
        if (GuildMain.g_Instance != null)
        {
            g_Instance = GData.dataLoadManager.LoadUI<GuildDonateWnd>("THSGUIEx/GuildMain/GuildDonateWnd");
            g_Instance.transform.SetParent(GuildMain.g_Instance.transform);
            g_Instance.transform.localPosition = new Vector3(0, 0, -500);

            g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
            // The back handler calls the static Close, so it acts on whatever g_Instance is at
            // that moment.
            g_Instance.m_MainScreenControll.m_BackEvent.Push((x) =>
            {
                Close();
            });

            g_Instance.Initialize();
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
        SetCurrencies();

        // Old rows are destroyed first so repeated SetData calls do not stack duplicates.
        m_GuildDonateUnitsGrid.DestroyChildrenObjects();
        // Rows are made for numeric values 1 to one less than the value count, skipping 3 and 4;
        // value 0 gets no row.
        for (byte i = 1; i < System.Enum.GetValues(typeof(GUILD_DONATE_DATA.DonateType)).Length; i++)
        {
            if (i == 3 || i == 4)
                continue;

            GuildDonateUnit guildUnit = GuildDonateUnit.Create(m_GuildDonateUnitsGrid.transform);
            guildUnit.SetData((GUILD_DONATE_DATA.DonateType)i);
        }

        m_GuildDonateUnitsGrid.Reposition();
        m_GuildDonateUnitsScrollView.ResetPosition();

        DB_GUILD_MEMBER_DATA dbGuildMemberData = GData.PlayerParams.GetDbGuildMemberData();
        if (dbGuildMemberData != null)
        {
            int donateTryCount = _GAMEVAL_.GetGuildDonateDailyCountLimit();
            // The format receives the remaining count and the limit, e.g. limit 5 with 2 used
            // today fills in 3 and 5.
            m_DonateCountLimitDaily.text = string.Format(_STRINGDATA_.GetString(5827), donateTryCount - dbGuildMemberData.donateDailyCount, donateTryCount);
        }
    }

    /// <summary>
    /// Loops until the window is destroyed, since the coroutine stops with its GameObject.
    /// </summary>
    IEnumerator RefreshCurrencies()
    {
        while (true)
        {
            SetCurrencies();
            yield return new WaitForSeconds(1f);
        }
    }

    void SetCurrencies()
    {
        DB_GUILD_MEMBER_DATA dbGuildMemberData = GData.PlayerParams.GetDbGuildMemberData();
        if (dbGuildMemberData != null)
        {
            m_GuildCurrencyValue.text = GData.GetValueToString(dbGuildMemberData.currency);
        }
    }
}
