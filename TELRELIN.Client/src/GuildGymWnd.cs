/*
 * Runs a guild gym window that sits under the guild main screen and has two tabs. The guild tab
 * lists the other members and the player's own gym-fuel log. The own tab only asks the server to
 * settle machines; the own gym is drawn later, when ShowOwn is called. Create builds the singleton
 * and registers a back event that closes the window, and Initialize wires up the tabs and starts a
 * currency refresh that runs once per second. ShowOwn and ShowOtherGym both rebuild the machine
 * grid through ShowGym, which adds locked placeholder slots after the real machines. Viewing
 * another member's gym pushes a back event that returns to the guild tab, and OnClickTag pops that
 * event.
 */
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System.Collections;
using System.Linq;
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuildGymWnd : BaseWnd
{
    /// <summary>
    /// Singleton that Create sets and Close clears; other code reaches the window through it.
    /// </summary>
    public static GuildGymWnd g_Instance;

    public UILabel m_GuildCurrencyValue;
    public UILabel m_PointValue;

    public GameObject[] m_Tags;

    public Transform m_Content;

    [Header("Guild")]

    public GameObject m_Guild;
    public GameObject m_MembersObject;
    public UILabel m_LogText;
    public UIScrollView m_LogTextScrollView;
    public UILabel m_FuelDailyCount_1;
    public GameObject m_RandomFuelButton;

    public UIGrid m_GuildGymMemberUnitsGrid;
    public UIScrollView m_GuildGymMemberUnitsScrollView;

    public GameObject m_FuelDailyCountObject;
    public UILabel m_FuelDailyCount_2;

    [Header("Own")]

    public GameObject m_Own;
    public GameObject m_RefullingButton;
    public UILabel m_RemainingUsageTime;
    /// <summary>
    /// Kept so that ShowOwn can stop a running countdown before it starts a new one.
    /// </summary>
    Coroutine m_CountDownRemainingUsageTimeCoroutine;

    [Header("Gym")]

    public GameObject m_Gym;
    public UIGrid m_GuildGymMachineUnitsGrid;
    public UIScrollView m_GuildGymMachineUnitsScrollView;
    public GameObject m_LeftArrow;
    public GameObject m_RightArrow;

    /// <summary>
    /// Set by ShowGym; true when the shown gym belongs to the logged-in account. OnClickTag reads
    /// it to decide whether to pop the back event pushed for another member's gym.
    /// </summary>
    bool m_IsOwn;

    /// <summary>
    /// This list and the machine list mirror the children of their grids, and the SetDialogBy
    /// methods search them.
    /// </summary>
    List<GuildGymMemberUnit> m_GuildGymMemberUnitList = new List<GuildGymMemberUnit>();
    List<GuildGymMachineUnit> m_GuildGymMachineUnitList = new List<GuildGymMachineUnit>();

    public static GuildGymWnd Create()
    {
        // Without the guild main screen there is no parent, so this returns the current instance,
        // possibly null, without creating one.
        if (GuildMain.g_Instance == null)
            return g_Instance;
        g_Instance = GData.dataLoadManager.LoadUI<GuildGymWnd>("THSGUIEx/GuildMain/GuildGymWnd", true);

        g_Instance.transform.SetParent(GuildMain.g_Instance.transform);
        g_Instance.transform.localPosition = new Vector3(0, 0, -500);
        
        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
        // Pressing back anywhere while this window is open closes it.
        g_Instance.m_MainScreenControll.m_BackEvent.Push(new MainScreenControll.BackEvent((GameObject x) => { Close(); }));

        g_Instance.Initialize();
        
        return g_Instance;
    }

    public static void Close()
    {
        if (g_Instance != null)
        {
            // Destroying the GameObject also stops the coroutines started on this component.
            UnityEngine.Object.Destroy(g_Instance.gameObject);
            g_Instance = null;
        }
    }

    void Update()
    {
        // The scroll view can be dragged at any time, so the arrows are recomputed every frame.
        SetArrow();
    }

    void Initialize()
    {
        foreach (var tag in m_Tags)
        {
            UIEventListener.Get(tag).onClick = OnClickTag;
        }

        StartCoroutine(RefreshCurrencies());

        UIEventListener.Get(m_RandomFuelButton).onClick = (x) => OnClickRandomFuelButton();

        UIEventListener.Get(m_RefullingButton).onClick = (x) => OnClickRefullingButton();

        // Opens on the guild tab; this relies on the order of m_Tags matching the TagType values.
        SetTag(m_Tags[(byte)TagType.Guild]);
    }

    void OnClickTag(GameObject tagObj)
    {
        // An active gym panel that is not the player's own means ShowGym pushed a back event, so
        // it is popped before switching tabs.
        if (m_Gym.activeSelf && !m_IsOwn)
            m_MainScreenControll.m_BackEvent.Pop();

        SetTag(tagObj);
    }

    void SetTag(GameObject tagObj)
    {
        foreach (var tag in m_Tags)
        {
            // The selected tag gets sprite "0060" and the others "0059"; MakePixelPerfect resizes
            // each one to its sprite.
            tag.GetComponent<UISprite>().spriteName = (tag == tagObj) ? "0060" : "0059";
            tag.GetComponent<UISprite>().MakePixelPerfect();
        }

        // Hides every content panel first; the chosen tab's Show method turns its own panels back
        // on.
        for (int i = 0; i < m_Content.childCount; i++)
        {
            m_Content.GetChild(i).SetActive(false);
        }

        // The tag's index in m_Tags is cast to TagType. A tag that is not in the array gives -1,
        // matches no case and leaves all panels hidden.
        switch ((TagType)m_Tags.ToList().IndexOf(tagObj))
        {
            case TagType.Guild: SetGuild(); break;
            case TagType.Own: SetOwn(); break;
        }
    }

    IEnumerator RefreshCurrencies()
    {
        while (true)
        {
            SetCurrencies();
            yield return new WaitForSeconds(1);
        }
    }

    void SetCurrencies()
    {
        DB_GUILD_MEMBER_DATA dbGuildMemberData = GData.PlayerParams.GetDbGuildMemberData();
        if (dbGuildMemberData != null)
        {
            // When there is no member data, the label keeps its previous text.
            m_GuildCurrencyValue.text = GData.GetValueToString(dbGuildMemberData.currency);
        }
        // Shows the sum of point and free point.
        m_PointValue.text = GData.GetValueToString(GData.PlayerParams.GetPoint() + GData.PlayerParams.GetFreePoint());
    }

    void SetGuild()
    {
        ShowGuild();
    }

    public void ShowGuild()
    {
        m_Guild.SetActive(true);

        m_MembersObject.SetActive(true);
        // The guild view hides the fuel counter, which ShowOtherGym shows instead.
        m_FuelDailyCountObject.SetActive(false);

        m_LogText.text = string.Empty;
        // Keeps only gym-fuel log entries from the logged-in account, one per line; the text is
        // reset first so repeated calls do not pile up.
        foreach (var dbGuildLogData in GData.PlayerParams.GetDbGuildLogDataList(DB_GUILD_LOG_DATA.Type.GymFuel).FindAll(data => data.accountID == GData.PlayerParams.m_lLoginID))
        {
            m_LogText.text += dbGuildLogData.message + '\n';
        }
        m_LogTextScrollView.ResetPosition();

        var buy_limit = _GAMEVAL_.GetGuildGymFuelDailyCountLimit();
        // Remaining count is limit minus used. For example, with a limit of 5 and fuelDailyCount
        // 2, string 5975 is formatted with 3 and 5.
        m_FuelDailyCount_1.text = string.Format(_STRINGDATA_.GetString(5975), buy_limit - GData.PlayerParams.m_DbGuildGymData.fuelDailyCount, buy_limit);

        // Leaves out the player's own account. The grid and the list are rebuilt together so that
        // they stay in step.
        var dbGuildMemberDataList = GData.PlayerParams.m_DbGuildMemberDataList.FindAll(data => data.accountID != GData.PlayerParams.m_lLoginID);
        m_GuildGymMemberUnitList.Clear();
        m_GuildGymMemberUnitsGrid.transform.DestroyChildrenObjects();
        foreach (var dbGuildMemberData in dbGuildMemberDataList)
        {
            var guildGymMemberUnit = GuildGymMemberUnit.Create(m_GuildGymMemberUnitsGrid.transform);
            guildGymMemberUnit.SetData(dbGuildMemberData);
            m_GuildGymMemberUnitList.Add(guildGymMemberUnit);
        }
        m_GuildGymMemberUnitsGrid.Reposition();
        m_GuildGymMemberUnitsScrollView.ResetPosition();
    }

    public void ShowOtherGym(DB_GUILD_GYM_DATA dbGuildGymData, IEnumerable<DB_GUILD_GYM_MACHINE_DATA> dbGuildGymMachineDatas, IEnumerable<DB_HERO_DATA> dbHeroDatas)
    {
        m_MembersObject.SetActive(false);
        m_FuelDailyCountObject.SetActive(true);

        var buy_limit = _GAMEVAL_.GetGuildGymFuelDailyCountLimit();
        // Uses the player's own fuelDailyCount, not the shown gym's.
        m_FuelDailyCount_2.text = string.Format(_STRINGDATA_.GetString(5975), buy_limit - GData.PlayerParams.m_DbGuildGymData.fuelDailyCount, buy_limit);

        ShowGym(dbGuildGymData, dbGuildGymMachineDatas, dbHeroDatas);
    }

    public void SetDialogByAccountID(long accountID)
    {
        // Finds the first unit whose member accountID matches; with no match, nothing happens.
        var guildGymMemberUnit = m_GuildGymMemberUnitList.Find(data => data.DbGuildMemberData.accountID == accountID);
        if (guildGymMemberUnit != null)
        {
            guildGymMemberUnit.SetDialog();
        }
    }

    void OnClickRandomFuelButton()
    {
        MainScreenControll.g_Instance.PostPacket(new C2M_GuildGymRandomFuel(), true);
    }

    void SetOwn()
    {
        // Only sends the request. m_Own and m_Gym stay hidden, as SetTag left them, until ShowOwn
        // runs.
        m_MainScreenControll.PostPacket(new C2M_SettleGuildGymMachines(), true);
    }

    public void ShowOwn()
    {
        m_Own.SetActive(true);

        if (m_CountDownRemainingUsageTimeCoroutine != null)
            StopCoroutine(m_CountDownRemainingUsageTimeCoroutine);
        m_CountDownRemainingUsageTimeCoroutine = StartCoroutine(CountDownRemainingUsageTime());

        ShowGym(GData.PlayerParams.m_DbGuildGymData, GData.PlayerParams.m_DbGuildGymMachineDataList, GData.PlayerParams.m_Heros.Values);
    }

    IEnumerator CountDownRemainingUsageTime()
    {
        // The reference is read once. If it was null the loop never runs; otherwise it runs until
        // the coroutine is stopped or the window is destroyed.
        var dbGuildGymData = GData.PlayerParams.m_DbGuildGymData;

        while (dbGuildGymData != null)
        {
            // Remaining time is refuelingTime plus one day minus server time, clamped at zero and
            // shown as HH:mm:ss. For example, a refuel yesterday at 10:00 with the time now 07:30
            // shows 02:30:00.
            m_RemainingUsageTime.text = _STRINGDATA_.GetString(5859) + new DateTime(Math.Max(0, dbGuildGymData.refuelingTime.AddDays(1).Ticks - GData.ServerTime.Ticks)).ToString("HH:mm:ss");
            yield return new WaitForSeconds(1);
        }
    }

    void OnClickRefullingButton()
    {
        var dbGuildGymData = GData.PlayerParams.m_DbGuildGymData;
        if (dbGuildGymData == null)
            return;

        // Refuelling is allowed once every 24 hours after the last refuel; an earlier click shows
        // alert 5977 instead.
        if (dbGuildGymData.refuelingTime.AddDays(1) > GData.ServerTime)
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(5977);
        }
        else
        {
            m_MainScreenControll.PostPacket(new C2M_GuildGymRefueling(), true);
        }
    }

    void ShowGym(DB_GUILD_GYM_DATA dbGuildGymData, IEnumerable<DB_GUILD_GYM_MACHINE_DATA> dbGuildGymMachineDatas, IEnumerable<DB_HERO_DATA> dbHeroDatas)
    {
        m_Gym.SetActive(true);

        m_GuildGymMachineUnitList.Clear();
        m_GuildGymMachineUnitsGrid.transform.DestroyChildrenObjects();
        // Ordering by purchased puts false before true, and OrderBy is stable, so each group keeps
        // its original order.
        foreach (var dbGuildGymMachineData in dbGuildGymMachineDatas.OrderBy(data => data.purchased))
        {
            var guildGymMachineUnit = GuildGymMachineUnit.Create(m_GuildGymMachineUnitsGrid.transform);
            // Matches the hero by unique ID; with no match, dbHeroData is null.
            var dbHeroData = dbHeroDatas.FirstOrDefault(data => data.lUniqueID == dbGuildGymMachineData.heroID);
            guildGymMachineUnit.SetData(dbGuildGymData, dbGuildGymMachineData, dbHeroData);
            m_GuildGymMachineUnitList.Add(guildGymMachineUnit);
        }

        var dbGuildData = GData.PlayerParams.m_DbGuildData;
        if (dbGuildData != null)
        {
            // For each level above the guild's current level, up to the max, this adds locked
            // slots for the machines that level adds. For example, if level 4 allows 6 machines
            // and level 3 allows 5, one slot marked level 4 is added. Levels with no data are
            // skipped, and a missing previous level counts as 0.
            for (int lv = _EXPDATA_.g_GuildEXP.FindLevel(dbGuildData.experience) + 1; lv <= _EXPDATA_.g_GuildEXP.GetMaxLevel(); lv++)
            {
                var guildData = _GAMEDATA_<uint, _GUILD_DATA_>.GetData((uint)lv);
                if (guildData == null)
                    continue;

                var beforeGuildData = _GAMEDATA_<uint, _GUILD_DATA_>.GetData((uint)(lv - 1));

                int append_count = guildData.gymMachineNumber - (beforeGuildData == null ? 0 : beforeGuildData.gymMachineNumber);

                for (int i = 1; i <= append_count; i++)
                {
                    var guildGymMachineUnit = GuildGymMachineUnit.Create(m_GuildGymMachineUnitsGrid.transform);
                    guildGymMachineUnit.SetOpenByLevel((byte)lv);
                    m_GuildGymMachineUnitList.Add(guildGymMachineUnit);
                }
            }
        }

        // dbGuildGymData must not be null here.
        m_IsOwn = dbGuildGymData.accountID == GData.PlayerParams.m_lLoginID;
        if (m_IsOwn)
        {
            // Adds purchasable slots equal to the limit minus the purchased machines; for example,
            // a limit of 3 with 1 purchased gives 2 slots. Zero or a negative result adds none.
            var append_count = _GAMEVAL_.GetGuildGymMachinePurchaseLimit() - dbGuildGymMachineDatas.Count(data => data.purchased);

            for (int i = 1; i <= append_count; i++)
            {
                var guildGymMachineUnit = GuildGymMachineUnit.Create(m_GuildGymMachineUnitsGrid.transform);
                guildGymMachineUnit.SetOpenByPurchase();
                m_GuildGymMachineUnitList.Add(guildGymMachineUnit);
            }
        }
        else
        {
            // For another member's gym, back returns to the guild tab; OnClickTag pops this event
            // when a tag is clicked.
            m_MainScreenControll.m_BackEvent.Push(new MainScreenControll.BackEvent((x) => { SetTag(m_Tags[(byte)TagType.Guild]); }));
        }

        m_GuildGymMachineUnitsGrid.Reposition();
        m_GuildGymMachineUnitsScrollView.ResetPosition();
    }

    public void SetDialogByMachineID(long machineID)
    {
        var guildGymMachineUnit = m_GuildGymMachineUnitList.Find(data => data.DbGuildGymMachineData.uniqueID == machineID);
        if (guildGymMachineUnit != null)
        {
            guildGymMachineUnit.SetDialog();
        }
    }

    void SetArrow()
    {
        // The left arrow shows once the view has scrolled more than 10 to the left.
        m_LeftArrow.SetActive(m_GuildGymMachineUnitsScrollView.transform.localPosition.x < -10);
        // The right arrow shows while (count − 4) × 294 minus |x| is above 10. For example, 6
        // units at x = −500 gives 88, so it shows; at x = −580 it gives 8, so it hides.
        m_RightArrow.SetActive(((m_GuildGymMachineUnitList.Count - 4) * 294 - Math.Abs(m_GuildGymMachineUnitsScrollView.transform.localPosition.x)) > 10);
    }

    /// <summary>
    /// Each value is the index of its tag in m_Tags.
    /// </summary>
    enum TagType : byte
    {
        Guild,
        Own
    }
}
