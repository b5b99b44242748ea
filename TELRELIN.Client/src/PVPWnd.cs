/*
 * Runs the arena window from the server's activity list down to saving defence teams. Create keeps
 * one instance, stores the list and shows the page buttons; a page button makes that activity
 * current through UpActivityPVPInfoData, then draws the info page and asks for rivals if there are
 * none. Team cards and the team button open TeamWnd on one of the three defence teams, and saving
 * sends all three. Each page pushes its own close step onto MainScreenControll.m_BackEvent, so
 * Back leaves the team editor, then the info page, then the window in that order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

/// <summary>
/// The arena window. The first page picks the 1v1 or 3v3 activity; the info page shows the
/// player's rank, score, wins, challenges left and treasure, the defence team and the rivals
/// (PVPPlayerObj rows), with buttons for new rivals, the ranking, the treasure chest, more
/// challenges and the defence team. Every answer of the server goes through
/// UpActivityPVPInfoData and OpenPVPInfoWnd(null).
/// </summary>
public class PVPWnd : BaseWnd
{
    /// <summary>
    /// Set once by Create and cleared by OnDestroy, so later calls to Create refresh this same
    /// window.
    /// </summary>
    public static PVPWnd g_Instance;

    public GameObject m_SelectPage;
    public GameObject m_Go1V1Btn;
    public GameObject m_Go3V3Btn;

    public GameObject m_InfoPage;
    public UILabel m_ActivityTime;
    public UILabel m_RankLabel;
    public UILabel m_ScoreLabel;
    public UILabel m_WinsLabel;
    public UILabel m_ContinuousLabel;
    public UILabel m_ChallengeLabel;
    public UILabel m_TreasureLabel;

    public UIGrid m_PlayerGrid;
    public GameObject m_ChangeRivalBtn;
    public GameObject m_RankBtn;
    public GameObject m_TreasureBtn;
    public GameObject m_AddChallengeBtn;
    public GameObject m_TeamBtn;

    // The 1v1 defence team stands as hero figures; the 3v3 teams show as team cards.
    public Transform[] m_HeroSDTrans;
    /// <summary>
    /// Team card slots in team order; SetTeamHeroSD fills only as many as both these slots and the
    /// three teams allow.
    /// </summary>
    public Transform[] m_TeamUnitTrans;

    /// <summary>The defence team being edited: 0 to 2 (read by SelectHero to keep a hero in one team).</summary>
    [HideInInspector]
    public int m_PageIndex;
    /// <summary>
    /// Null until a page button picks an activity; OpenPVPInfoWnd returns early while it is null,
    /// and the click handlers read it without a check.
    /// </summary>
    [HideInInspector]
    public ActivityPVPInfo MainPVPInfo;

    /// <summary>
    /// Defence team hero ids with zero entries removed; an empty lHeroUID1s makes CheckCanChallenge
    /// fail.
    /// </summary>
    public List<long> lHeroUID1s = new List<long>();
    public List<long> lHeroUID2s = new List<long>();
    public List<long> lHeroUID3s = new List<long>();

    /// <summary>The _GAMEVAL_ row of the challenges: val1 a day, val2 the points for more, val3 how many more.</summary>
    public const uint PVPChallengeValID = 14210;

    /// <summary>
    /// Replaced on every Create; UpActivityPVPInfoData swaps in the newer entry of the same
    /// activity type.
    /// </summary>
    private List<ActivityPVPInfo> m_ActivityPVPInfos = new List<ActivityPVPInfo>();
    /// <summary>
    /// Objects spawned by the last redraw; each redraw destroys them before building new ones.
    /// </summary>
    private List<PVPPlayerObj> m_PlayerObjs = new List<PVPPlayerObj>();
    private List<MainHeroSD> m_HeroSDs = new List<MainHeroSD>();
    private List<PVPTeamUnit> m_TeamUnits = new List<PVPTeamUnit>();

    /// <summary>
    /// Listeners and the ClearWnd back step are set only when the window is first loaded; every
    /// call returns to the select page with the new activity list.
    /// </summary>
    public static PVPWnd Create(M2C_GetPVPRank recv)
    {
        if (g_Instance == null)
        {
            g_Instance = GData.dataLoadManager.LoadUI<PVPWnd>("THSGUIEx/PVPWnd/PVPWnd", true);
            g_Instance.transform.SetParent(GData.m_MainPanel.transform);
            g_Instance.transform.localPosition = new Vector3(0f, 0f, -100f);
            g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
            g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.ClearWnd);
            MainScreenControll.g_Instance.CloseMainScreen();

            UIEventListener.Get(g_Instance.m_Go1V1Btn).onClick = g_Instance.OpenPVPInfoWnd;
            UIEventListener.Get(g_Instance.m_Go3V3Btn).onClick = g_Instance.OpenPVPInfoWnd;
            UIEventListener.Get(g_Instance.m_ChangeRivalBtn).onClick = g_Instance.OnClickChangeRival;
            UIEventListener.Get(g_Instance.m_RankBtn).onClick = g_Instance.OnClickRank;
            UIEventListener.Get(g_Instance.m_TreasureBtn).onClick = g_Instance.OnClickTreasure;
            UIEventListener.Get(g_Instance.m_AddChallengeBtn).onClick = g_Instance.OnClickAddChallenge;
            UIEventListener.Get(g_Instance.m_TeamBtn).onClick = g_Instance.OpenSelectGarrisonHero;
        }
        // ToList gives the window its own list, so replacing entries later leaves recv's array as
        // it was.
        g_Instance.m_ActivityPVPInfos = recv.ActivityPVPInfos.ToList();

        // Only the activities that run now can be entered.
        g_Instance.m_Go1V1Btn.SetActive(g_Instance.FindInfo((byte)DB_ACTIVITY_DATA.PVP_1V1) != null);
        g_Instance.m_Go3V3Btn.SetActive(g_Instance.FindInfo((byte)DB_ACTIVITY_DATA.PVP_3V3) != null);
        g_Instance.m_SelectPage.SetActive(true);
        g_Instance.m_InfoPage.SetActive(false);
        return g_Instance;
    }

    /// <summary>
    /// The first entry of that activity type, or null when the server did not list it.
    /// </summary>
    ActivityPVPInfo FindInfo(byte activityType)
    {
        return m_ActivityPVPInfos.Find(x => x.bActivityType == activityType);
    }

    /// <summary>
    /// Searched on every read, so OpenPVPInfoWnd looks it up twice; null when no player activity
    /// has the current id.
    /// </summary>
    DB_ACTIVITY_DATA Activity
    {
        get { return MainPVPInfo == null ? null : GData.PlayerParams.m_Activities.Find(x => x.id == MainPVPInfo.PlayerPVP.uActivityID); }
    }

    /// <summary>
    /// A page button opens that activity's info page (asking for rivals when it has none yet);
    /// null redraws the info page from MainPVPInfo.
    /// </summary>
    public void OpenPVPInfoWnd(GameObject go)
    {
        if (go != null)
        {
            // Any button other than the 3v3 one maps to 1v1.
            ActivityPVPInfo info = FindInfo((byte)(go == m_Go3V3Btn ? DB_ACTIVITY_DATA.PVP_3V3 : DB_ACTIVITY_DATA.PVP_1V1));
            if (info == null)
            {
                return;
            }
            UpActivityPVPInfoData(info);
            // Pushed on each page button touch, so Back returns from the info page to the select
            // page.
            m_MainScreenControll.m_BackEvent.Push(ClearPVPInfoWnd);
            if (info.BattlePlayers.Length == 0)
            {
                // The rivals come in a later answer; only an empty list triggers a request here.
                SendGetBattlePlayer(false);
            }
        }
        if (MainPVPInfo == null)
        {
            return;
        }

        m_SelectPage.SetActive(false);
        m_InfoPage.SetActive(true);

        DB_PVP_DATA data = MainPVPInfo.PlayerPVP;
        // With no results yet rank, score and wins show " ---", as in the ranking.
        bool bNRlt = (data.nWin + data.nLose) <= 0;
        // Rank shows " ---" also when nRank is 0 after games, but the other labels need both a
        // zero value and no games; a score of 0 after 3 wins shows 0.
        m_RankLabel.text = (MainPVPInfo.nRank == 0 || bNRlt) ? string.Format(_STRINGDATA_.GetString(1749), " ---") : string.Format(_STRINGDATA_.GetString(1749), MainPVPInfo.nRank);
        m_ScoreLabel.text = (data.nScore == 0 && bNRlt) ? string.Format(_STRINGDATA_.GetString(1750), " ---") : string.Format(_STRINGDATA_.GetString(1750), data.nScore);
        m_WinsLabel.text = (data.nWin == 0 && bNRlt) ? string.Format(_STRINGDATA_.GetString(1751), " ---") : string.Format(_STRINGDATA_.GetString(1751), data.nWin);
        m_ContinuousLabel.text = (data.nContinuousWinNum == 0 && bNRlt) ? string.Format(_STRINGDATA_.GetString(1752), " ---") : string.Format(_STRINGDATA_.GetString(1752), data.nContinuousWinNum);
        // Shows left over total: Val1 5, nAddChallenge 2 and nChallengeNum 3 give 4 of 7.
        m_ChallengeLabel.text = string.Format(_STRINGDATA_.GetString(1753), ChallengeLeft(), ChallengeVal().Val1 + data.nAddChallenge);
        m_TreasureLabel.text = string.Format(_STRINGDATA_.GetString(1754), data.nTreasure);
        if (Activity != null)
        {
            m_ActivityTime.text = string.Format(_STRINGDATA_.GetString(9003u), Activity.date_end.ToString("yyyy/MM/dd HH:mm:ss"));
        }

        SetTeamHeroSD();
        SetBattlePlayers();
    }

    void ClearPVPInfoWnd(GameObject obj)
    {
        if (TeamWnd.g_Instance != null)
        {
            Destroy(TeamWnd.g_Instance.gameObject);
        }
        m_InfoPage.SetActive(false);
        m_SelectPage.SetActive(true);
    }

    public void UpActivityPVPInfoData(ActivityPVPInfo info)
    {
        MainPVPInfo = info;
        GData.PlayerParams.m_MainPVPInfo = info;
        // If the type is absent the list stays unchanged, but MainPVPInfo and the player's copy
        // still take the new info.
        int index = m_ActivityPVPInfos.FindIndex(x => x.bActivityType == info.bActivityType);
        if (index >= 0)
        {
            m_ActivityPVPInfos[index] = info;
        }
        // Zero ids are empty slots and are dropped.
        lHeroUID1s = info.PlayerPVP.lHeroUID1s.Where(x => x != 0).ToList();
        lHeroUID2s = info.PlayerPVP.lHeroUID2s.Where(x => x != 0).ToList();
        lHeroUID3s = info.PlayerPVP.lHeroUID3s.Where(x => x != 0).ToList();
    }

    /// <summary>The day's challenges (_GAMEVAL_) and the bought ones, less those fought.</summary>
    int ChallengeLeft()
    {
        DB_PVP_DATA data = MainPVPInfo.PlayerPVP;
        // Can come out zero or below; CheckCanChallenge treats both as none left.
        return ChallengeVal().Val1 + data.nAddChallenge - data.nChallengeNum;
    }

    static _GAMEVAL_ ChallengeVal()
    {
        return _GAMEDATA_<uint, _GAMEVAL_>.GetData(PVPChallengeValID);
    }

    /// <summary>A challenge needs a defence team and a challenge left; showMessage says which is missing.</summary>
    public bool CheckCanChallenge(bool showMessage)
    {
        if (MainPVPInfo == null)
        {
            return false;
        }
        // A stringId of 0 means the check passed; the team is checked before the challenges, so
        // only the first missing condition is reported.
        uint stringId = 0;
        if (lHeroUID1s.Count == 0)
        {
            stringId = 3008u;
        }
        else if (ChallengeLeft() <= 0)
        {
            stringId = 1770u;
        }
        if (stringId != 0 && showMessage)
        {
            PopupWnd.Create(3006u, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(stringId);
        }
        return stringId == 0;
    }

    void SetBattlePlayers()
    {
        // Rows are rebuilt on every redraw from MainPVPInfo.BattlePlayers.
        m_PlayerObjs.ForEach(x => { if (x != null) Destroy(x.gameObject); });
        m_PlayerObjs.Clear();
        foreach (DB_PVP_DATA rival in MainPVPInfo.BattlePlayers)
        {
            PVPPlayerObj obj = PVPPlayerObj.Create(m_PlayerGrid.transform);
            obj.SetData(rival, OpenRivalInfo);
            // Only rivals with a nonzero lAID are shown and kept in m_PlayerObjs.
            if (obj != null && rival.lAID != 0)
            {
                obj.SetActive(true);
                m_PlayerObjs.Add(obj);
            }
        }
        // Asks the grid to lay the new rows out again.
        m_PlayerGrid.repositionNow = true;
    }

    void OpenRivalInfo(PVPPlayerObj obj)
    {
        PVPRankDetail detailInfo = PVPRankDetail.Create(transform);
        detailInfo.SetData(0, obj.DBPVPData);
    }

    /// <summary>
    /// bChange false fetches the current rivals; true, from the change button, asks for new ones.
    /// </summary>
    void SendGetBattlePlayer(bool bChange)
    {
        C2M_GetBattlePlayer send = new C2M_GetBattlePlayer();
        send.ActivityType = MainPVPInfo.bActivityType;
        send.bChange = bChange;
        MainScreenControll.g_Instance.PostPacket(send, true);
    }

    void OnClickChangeRival(GameObject obj)
    {
        SendGetBattlePlayer(true);
    }

    void OnClickRank(GameObject obj)
    {
        C2M_GetPVPAllRank send = new C2M_GetPVPAllRank();
        send.ActivityType = MainPVPInfo.bActivityType;
        MainScreenControll.g_Instance.PostPacket(send, true);
    }

    /// <summary>The chest opens with the treasure that the cheapest _PVP_REWARD_ chest asks (param1).</summary>
    void OnClickTreasure(GameObject obj)
    {
        // The chest opens when any TreasureChest row's nParam1 is within the treasure; treasure 30
        // with chests at 20 and 50 opens.
        bool canOpen = _GAMEDATA_<uint, _PVP_REWARD_>.GetDataList().Any(x => x.eType == _PVP_REWARD_.Type.TreasureChest && x.nParam1 <= MainPVPInfo.PlayerPVP.nTreasure);
        if (!canOpen)
        {
            PopupWnd.Create(3006u, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(1772u);
            return;
        }
        C2M_GetTreasureChest send = new C2M_GetTreasureChest();
        send.ActivityType = MainPVPInfo.bActivityType;
        MainScreenControll.g_Instance.PostPacket(send, true);
    }

    /// <summary>More challenges cost points (_GAMEVAL_); the player confirms the price first.</summary>
    void OnClickAddChallenge(GameObject obj)
    {
        int cost = ChallengeVal().Val2;
        // Paid and free points together must cover Val2 before the confirmation is offered.
        if (GData.PlayerParams.GetPoint() + GData.PlayerParams.GetFreePoint() < cost)
        {
            PopupWnd.Create(3006u, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(339u);
            return;
        }
        PopupWnd.Function send = () =>
        {
            C2M_PayAddChallengeNum packet = new C2M_PayAddChallengeNum();
            packet.ActivityType = MainPVPInfo.bActivityType;
            // The lambda reads MainPVPInfo when the player confirms, not when the popup opens.
            packet.PlayerData = MainPVPInfo.PlayerPVP;
            MainScreenControll.g_Instance.PostPacket(packet, true);
            return true;
        };
        PopupWnd.Create(3006u, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message, send, null, null).SetMessageData(string.Format(_STRINGDATA_.GetString(1773u), cost));
    }

    /// <summary>
    /// Opens the team window on one defence team: a 3v3 team card picks its team, anything else
    /// the first team. Saving sends all three teams with C2M_StartPVPFight.
    /// </summary>
    public void OpenSelectGarrisonHero(GameObject go)
    {
        // A team card's TeamIndex 1 to 3 becomes page 0 to 2; the team button is not a card, so it
        // edits the first team.
        PVPTeamUnit teamUnit = m_TeamUnits.Find(x => x != null && x.gameObject == go);
        m_PageIndex = teamUnit == null ? 0 : teamUnit.TeamIndex - 1;
        List<long> team = m_PageIndex == 0 ? lHeroUID1s : (m_PageIndex == 1 ? lHeroUID2s : lHeroUID3s);

        Action action = () =>
        {
            TeamWnd teamWnd = TeamWnd.Create(TeamWnd.OpenType.PVPGarrisonEdit, TeamWnd.ActionMode.PVP, null, null);
            teamWnd.transform.localPosition = new Vector3(0f, 0f, -5f);
            teamWnd.m_ActivityAction = SendGarrisonHero;
            // Past the team's end ElementAtOrDefault gives 0; a failed lookup leaves hero null and
            // that slot empty.
            for (int i = 0; i < teamWnd.m_cuiTeamHeroList.Count; i++)
            {
                DB_HERO_DATA hero = null;
                GData.PlayerParams.m_Heros.TryGetValue(team.ElementAtOrDefault(i), out hero);
                teamWnd.m_cuiTeamHeroList[i].Init(hero, null, false);
            }
            teamWnd.SetInformation();
            // The arena window hides while TeamWnd is open; the pushed step shows it again.
            m_MainScreenControll.m_BackEvent.Push(ClearSelectGarrisonHero);
            gameObject.SetActive(false);
        };
        HeroRefreshController.Set(action, true);
    }

    void ClearSelectGarrisonHero(GameObject obj)
    {
        if (TeamWnd.g_Instance != null)
        {
            Destroy(TeamWnd.g_Instance.gameObject);
        }
        gameObject.SetActive(true);
    }

    void SendGarrisonHero()
    {
        // Unique ids of the filled slots, in slot order.
        List<long> team = TeamWnd.g_Instance.m_cuiTeamHeroList.Where(x => x.m_dbHeroData != null).Select(x => x.m_dbHeroData.lUniqueID).ToList();
        if (team.Count == 0)
        {
            PopupWnd.Create(3006u, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(3008u);
            return;
        }
        C2M_StartPVPFight send = new C2M_StartPVPFight();
        send.ActivityType = MainPVPInfo.bActivityType;
        // Only the edited team is replaced; the other two go as held, so with page 1 only
        // lHeroUID2s changes.
        send.lHeroUID1s = (m_PageIndex == 0 ? team : lHeroUID1s).ToArray();
        send.lHeroUID2s = (m_PageIndex == 1 ? team : lHeroUID2s).ToArray();
        send.lHeroUID3s = (m_PageIndex == 2 ? team : lHeroUID3s).ToArray();
        MainScreenControll.g_Instance.PostPacket(send, true);
        // Removes the back step pushed when the editor opened, then closes the editor directly;
        // the local lists change only through UpActivityPVPInfoData.
        m_MainScreenControll.m_BackEvent.Pop();
        ClearSelectGarrisonHero(null);
    }

    /// <summary>The 1v1 page shows the first team as hero figures; the 3v3 page shows the three team cards.</summary>
    public void SetTeamHeroSD()
    {
        // Both kinds of team display are cleared first, so switching between 1v1 and 3v3 leaves
        // none of the other kind.
        m_HeroSDs.ForEach(x => Destroy(x.gameObject));
        m_HeroSDs.Clear();
        m_TeamUnits.ForEach(x => { if (x != null) Destroy(x.gameObject); });
        m_TeamUnits.Clear();
        if (MainPVPInfo == null)
        {
            return;
        }

        if (MainPVPInfo.bActivityType == (byte)DB_ACTIVITY_DATA.PVP_3V3)
        {
            List<long>[] teams = { lHeroUID1s, lHeroUID2s, lHeroUID3s };
            for (int i = 0; i < teams.Length && i < m_TeamUnitTrans.Length; i++)
            {
                List<DB_HERO_DATA> heros = teams[i].Where(x => GData.PlayerParams.m_Heros.ContainsKey(x)).Select(x => GData.PlayerParams.m_Heros[x]).ToList();
                // An empty team still gets a card to tap, with no heroes on it.
                PVPTeamUnit unit = PVPTeamUnit.Create(m_TeamUnitTrans[i]);
                // An empty team gets a single blank DB_HERO_DATA.
                unit.SetData(i + 1, heros.Count > 0 ? heros : new List<DB_HERO_DATA>() { new DB_HERO_DATA() });
                UIEventListener.Get(unit.gameObject).onClick = OpenSelectGarrisonHero;
                m_TeamUnits.Add(unit);
            }
            return;
        }

        // Only the first team shows in 1v1; an id missing from the player's heroes is skipped and
        // leaves its slot empty.
        for (int i = 0; i < lHeroUID1s.Count && i < m_HeroSDTrans.Length; i++)
        {
            DB_HERO_DATA hero;
            if (!GData.PlayerParams.m_Heros.TryGetValue(lHeroUID1s[i], out hero))
            {
                continue;
            }
            MainHeroSD heroSD = GData.dataLoadManager.LoadUI<MainHeroSD>("THSGUIEx/MainScreen/MainHeroSD", true);
            heroSD.SetData(hero, MainHeroSD.SDType.PVP);
            GameMainObject.InitTransform(m_HeroSDTrans[i], heroSD.transform);
            m_HeroSDs.Add(heroSD);
        }
    }

    /// <summary>
    /// Refreshes the 1v1 hero figures only; 3v3 team cards are left as drawn.
    /// </summary>
    public void UpdateHeroSDEquip()
    {
        foreach (MainHeroSD heroSD in m_HeroSDs)
        {
            heroSD.UpdateEquip();
        }
    }

    /// <summary>
    /// The window's own back step, reached last: it restores the main screen's parts, reopens the
    /// town if it is gone and destroys the window.
    /// </summary>
    void ClearWnd(GameObject obj)
    {
        if (MainScreenControll.g_Instance != null)
        {
            MainScreenControll.g_Instance.m_DisAbleObj[(int)MainScreenControll.DisAbleType.MAIN_STAGE].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[(int)MainScreenControll.DisAbleType.SEARCH].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[(int)MainScreenControll.DisAbleType.RIGHT_BOT].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[(int)MainScreenControll.DisAbleType.PRIVATE_BACKPACK].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[(int)MainScreenControll.DisAbleType.PUB_BUTTON_Right].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[(int)MainScreenControll.DisAbleType.WORLD_CHAT].SetActive(true);
        }
        if (TownMain.g_Instance == null)
        {
            TownMain.Create(TownMain.Type.Me);
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Clears g_Instance only when it still points here, so a newer window keeps its reference.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (g_Instance == this)
        {
            g_Instance = null;
        }
    }
}
