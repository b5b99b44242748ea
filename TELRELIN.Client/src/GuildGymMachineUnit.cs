/*
 * Drives one machine slot in the guild gym screen, built through Create, which loads the prefab,
 * parents it and wires the button. SetData takes the gym, machine and hero records, clears the
 * lock, spawns the hero's model and starts a once-a-second coroutine that recomputes practice
 * time, the remaining exp and a projected level and exp bar. SetOpenByLevel and SetOpenByPurchase
 * show the lock afterwards, and they must be called after SetData because SetData hides it. A
 * button click branches on the visible lock, then on ownership, and sends a purchase,
 * hero-selection or fuel packet.
 */
using UnityEngine;
using System;
using System.Collections;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;

public class GuildGymMachineUnit : MonoBehaviour
{
public GameObject m_Chamber;

public GameObject m_Lock;

public UILabel m_LockTitle;

public GameObject m_Information;

public UILabel m_PracticeTime;

public UILabel m_RemainingExp;

public UILabel m_Level;

public UISprite m_ExpBarForeground;

public UILabel m_ExpValue;

public GameObject m_Dialog;

public GameObject m_Button;

public UILabel m_ButtonText;
private Coroutine m_CountDownPracticeTimeCoroutine;
private Coroutine m_ShowDialogCoroutine;

/// <summary>
/// Start as empty instances so the click handlers and the coroutine have objects to read before
/// SetData runs.
/// </summary>
private DB_GUILD_GYM_DATA m_DbGuildGymData = new DB_GUILD_GYM_DATA();
private DB_GUILD_GYM_MACHINE_DATA m_DbGuildGymMachineData = new DB_GUILD_GYM_MACHINE_DATA();
private DB_HERO_DATA m_DbHeroData = new DB_HERO_DATA();
/// <summary>
/// True when the gym record's account matches the logged-in account; it picks the button texts and
/// the click branch.
/// </summary>
private bool m_IsOwn;
public DB_GUILD_GYM_MACHINE_DATA DbGuildGymMachineData
{
    get { return m_DbGuildGymMachineData; }
}


private void Initialize()
{
    UIEventListener.Get(m_Button).onClick = (go) =>
    {
        OnClickButton();
    };
}

public static GuildGymMachineUnit Create(Transform parentTransform)
{
    GuildGymMachineUnit guildGymMachineUnit = GData.dataLoadManager.LoadUI<GuildGymMachineUnit>("THSGUIEx/GuildMain/GuildGymMachineUnit");
    guildGymMachineUnit.transform.SetParent(parentTransform);
    guildGymMachineUnit.transform.localPosition = Vector3.zero;
    guildGymMachineUnit.Initialize();
    
    
    return guildGymMachineUnit;
}

public void SetData(DB_GUILD_GYM_DATA dbGuildGymData, DB_GUILD_GYM_MACHINE_DATA dbGuildGymMachineData, DB_HERO_DATA dbHeroData)
{
    // A null gym or machine record leaves the unit unchanged; a null hero record becomes an empty
    // one instead.
    if (dbGuildGymData == null || dbGuildGymMachineData == null) { return; }
    m_DbGuildGymData = dbGuildGymData;
    m_DbGuildGymMachineData = dbGuildGymMachineData;
    m_DbHeroData = dbHeroData ?? new DB_HERO_DATA();

    // Re-shown here because SetButtonText only hides the button on id 0 and never shows it again.
    m_Button.SetActive(true);
    // A unit with a machine shows no lock (OnClickButton reads the lock as "not yet bought").
    m_Lock.SetActive(false);
    m_IsOwn = m_DbGuildGymData.accountID == GData.PlayerParams.m_lLoginID;

    var heroData = _GAMEDATA_<uint, _HERODATA_>.GetData(m_DbHeroData.heroID);
    if (heroData != null)
    {
        m_Information.SetActive(true);
        m_Chamber.SetActive(true);
        var heroSDObj = HeroEquipAttach.CreateSD();
        heroSDObj.transform.SetParent(transform);
        heroSDObj.transform.localPosition = new Vector3(0f, -135f, -10f);
        heroSDObj.AddOnlySDObj(heroData.id, 1f);

        // Stops the previous loop so repeated SetData calls do not run two countdowns on the same
        // labels.
        if (m_CountDownPracticeTimeCoroutine != null) { StopCoroutine(m_CountDownPracticeTimeCoroutine); }
        m_CountDownPracticeTimeCoroutine = StartCoroutine(CountDownPracticeTime());

        SetButtonText(m_DbHeroData.IsReachLevelLimit ? (m_IsOwn ? 5860u : 0) : (m_IsOwn ? 5861u : 5864));
    }
    else
    {
        m_Information.SetActive(false);
        SetButtonText(m_IsOwn ? 5862u : 0);
    }
}

/// <summary>
/// An id of 0 hides the button; any other id sets its text from the string table.
/// </summary>
private void SetButtonText(uint stringXID)
{
    if (stringXID != 0)
    {
        m_ButtonText.text = _STRINGDATA_.GetString(stringXID);
    }
    else
    {
        m_Button.SetActive(false);
    }
}

public void SetOpenByLevel(byte level)
{
    m_Lock.SetActive(true);
    m_LockTitle.text = String.Format(_STRINGDATA_.GetString(5863), level);
}

public void SetOpenByPurchase()
{
    m_Lock.SetActive(true);
    m_LockTitle.text = String.Format(_STRINGDATA_.GetString(5876), _GAMEVAL_.GetGuildGymMachinePurchaseCost());
    m_Button.SetActive(true);
    m_ButtonText.text = _STRINGDATA_.GetString(5877);
}

private IEnumerator CountDownPracticeTime()
{
    // Runs once a second while both records are set.
    while (m_DbGuildGymData != null && m_DbGuildGymMachineData != null)
    {
        // The window starts at the later of refuelling and machine start, and ends at the earlier
        // of refuelling plus one day and server time. With refuelling at 10:00, start at 12:00 and
        // server time 13:30, it shows "01 30 00", and a negative span shows zero.
        var startTimeTick = Math.Max(m_DbGuildGymData.refuelingTime.Ticks, m_DbGuildGymMachineData.startTime.Ticks);
        var endTimeTick = Math.Min(m_DbGuildGymData.refuelingTime.AddDays(1).Ticks, GData.ServerTime.Ticks);
        m_PracticeTime.text = new DateTime(Math.Max(0, endTimeTick - startTimeTick)).ToString("HH mm ss");

        var guildTechnologyData = _GUILD_TECHNOLOGY_DATA_.GetData(_GUILD_TECHNOLOGY_DATA_.Type.Gym, m_DbGuildGymData.originLevel);
        if (guildTechnologyData != null)
        {
            // Remaining exp counts whole 30-minute blocks left before refuelling plus one day:
            // 1230 minutes left gives 41 blocks times the technology value. Partial blocks are
            // dropped by integer division.
            m_RemainingExp.text = _STRINGDATA_.GetString(5857) + (int)new TimeSpan(Math.Max(0, m_DbGuildGymData.refuelingTime.AddDays(1).Ticks - GData.ServerTime.Ticks)).TotalMinutes / 30 * guildTechnologyData.value;

            // Only exp and nExceed are copied into a scratch record, so AddExp projects a level
            // without changing the stored hero data.
            var dbHeroData = new DB_HERO_DATA();
            dbHeroData.exp = m_DbHeroData.exp;
            dbHeroData.nExceed = m_DbHeroData.nExceed;
            var startTick = Math.Max(m_DbGuildGymData.refuelingTime.Ticks, m_DbGuildGymMachineData.useTime.Ticks);
            long exp = m_DbGuildGymMachineData.fuelExp;
            // If the later of refuelling and use time is not before the window end, the machine's
            // fuelExp is used instead of elapsed blocks.
            if (startTick < endTimeTick)
            {
                exp = (int)new TimeSpan(endTimeTick - startTick).TotalMinutes / 30 * guildTechnologyData.value;
            }
            dbHeroData.AddExp(exp);
            m_Level.text = "Lv." + dbHeroData.level;
            // The bar's denominator is the exp for the level limit once it is reached, otherwise
            // for the next level.
            long needExp = _EXPDATA_.g_HeroExp.GetExp(dbHeroData.IsReachLevelLimit ? dbHeroData.GetLevelLimit() : (dbHeroData.level + 1));
            m_ExpBarForeground.fillAmount = (float)dbHeroData.exp / needExp;
            m_ExpValue.text = dbHeroData.exp + "/" + needExp;
        }
        yield return new WaitForSeconds(1f);
    }
}

/// <summary>
/// Restarts the two-second bubble, so a second call does not hide it early.
/// </summary>
public void SetDialog()
{
    if (m_ShowDialogCoroutine != null) { StopCoroutine(m_ShowDialogCoroutine); }
    m_ShowDialogCoroutine = StartCoroutine(ShowDialog());
}

private IEnumerator ShowDialog()
{
    m_Dialog.SetActive(true);
    yield return new WaitForSeconds(2f);
    m_Dialog.SetActive(false);
}

private void OnClickButton()
{
    if (m_Lock.activeSelf)
    {
        var cost = _GAMEVAL_.GetGuildGymMachinePurchaseCost();
        // Paid and free points are summed against the cost; the confirm popup posts the buy packet
        // only after confirmation.
        if (GData.PlayerParams.GetPoint() + GData.PlayerParams.GetFreePoint() < cost)
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(5824);
        }
        else
        {
            PopupWnd.Function AfterClick = () =>
            {
                MainScreenControll.g_Instance.PostPacket(new C2M_BuyGuildGymMachine(), true);
                return true;
            };

            PopupWnd.Create(1018, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Cost, AfterClick).SetCostData(501u, cost, 5878);
        }
    }
    else if (m_IsOwn)
    {
        Action call = () =>
        {
            // Preselects the current hero's unique id, or 0 when its hero data is not found. The
            // close handler is pushed onto the back stack, and both selection callbacks pop it.
            SelectHero selectHero = SelectHero.Create(SelectHero.CreateType.GuildGym, GuildMain.g_Instance.transform, new Vector3(0f, 0f, -800f), 1, OrderObject.HeroOrderType.All, _GAMEDATA_<uint, _HERODATA_>.GetData(m_DbHeroData.heroID) == null ? 0 : m_DbHeroData.lUniqueID);
            selectHero.OnClickItem += OnClickHeroUnit;
            selectHero.OnUnitFunc += OnClickHeroUnitFunc;
            MainScreenControll.g_Instance.m_BackEvent.Push(selectHero.ClickClose);
        };
        HeroRefreshController.Set(call);
    }
    else
    {
        var packet = new C2M_GuildMemberGymHeroFuel();
        packet.memberAccountID = m_DbGuildGymMachineData.accountID;
        packet.heroID = m_DbHeroData.lUniqueID;
        MainScreenControll.g_Instance.PostPacket(packet, true);
    }
}

private void OnClickHeroUnit(SelectHero selectHero, HeroUnit heroUnit)
{
    // Sends the chosen unit's unique id for this machine and closes the picker.
    SendGuildGymMachineSetHero(heroUnit.m_DBHeroData.lUniqueID);
    selectHero.ClickClose(null);
    MainScreenControll.g_Instance.m_BackEvent.Pop();
}

private void OnClickHeroUnitFunc(HeroUnit heroUnit)
{
    // Sends 0 as the hero id rather than a selected unit's id, and does not call ClickClose.
    SendGuildGymMachineSetHero(0);
    MainScreenControll.g_Instance.m_BackEvent.Pop();
}

private void SendGuildGymMachineSetHero(long heroID)
{
    var packet = new C2M_GuildSetGymMachine();
    packet.machineID = m_DbGuildGymMachineData.uniqueID;
    packet.heroID = heroID;
    MainScreenControll.g_Instance.PostPacket(packet, true);
}
}
