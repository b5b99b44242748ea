/*
 * UI tests drive the arena, tower and mineral-war screens by touching named objects through the
 * shared Game harness. They check on-screen labels together with the rows the in-process server
 * keeps for the player. ModesFixture logs in once for the whole class, so every test shares one
 * player and one server state. The PvpTests constructor destroys windows left by an earlier test
 * and clears the back-step list, so each test begins on the main screen. Several tests put back
 * the server rows they change (score, treasure, tower damage, ore), because later tests read those
 * same rows and expect them at their start values. Enter, Click and PutInSlot pair a touch with a
 * wait on a condition; Click then runs the engine half a second so the answer has settled before
 * anything is read.
 */
using System;
using System.Linq;
using GameServer;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;
using Xunit;

namespace TELRELIN.Client.Tests
{
    /// <summary>One login for the arena, the mineral war and the tower; each test enters from the town.</summary>
    public sealed class ModesFixture : IDisposable
    {
        /// <summary>
        /// Created once per test class by xUnit and shared by every test in it; Dispose tears it
        /// down after the last one.
        /// </summary>
        public readonly Game Game = new Game();
        public ModesFixture() { Game.Login("Pia"); }
        public void Dispose() { Game.Dispose(); }
        /// <summary>
        /// Looks the player up by name in the server's state on each access, so tests see the
        /// server's current rows; First throws if no player has that name.
        /// </summary>
        public Player Me { get { return Game.Server.State.Players.First(p => p.Name == "Pia"); } }
    }

    /// <summary>
    /// xUnit builds a new PvpTests for each test, so the constructor's cleanup runs before every
    /// test while the fixture's game lives on.
    /// </summary>
    public class PvpTests : IClassFixture<ModesFixture>
    {
        readonly ModesFixture m_Fixture;
        Game Game { get { return m_Fixture.Game; } }
        Player Me { get { return m_Fixture.Me; } }

        public PvpTests(ModesFixture fixture)
        {
            m_Fixture = fixture;
            // Back to the main screen: the windows of an earlier test are closed.
            foreach (MonoBehaviour wnd in new MonoBehaviour[] { PVPRankReward.g_Instance, PVPWnd.g_Instance, TeamWnd.g_Instance, TowerWnd.g_Instance, MineralWarWnd.g_Instance, TownMain.g_Instance, PopupWnd.g_Instance })
                if (wnd != null)
                    UnityEngine.Object.Destroy(wnd.gameObject);
            // The back handlers of the windows just destroyed are dropped, so they can't run when
            // a later test goes back; BackFromTheMinesLeavesTheCampWithOneBackStep compares this
            // list's count.
            MainScreenControll.g_Instance.m_BackEvent.Clear();
            // Destroy takes effect at the end of the frame, so the engine runs half a second
            // before the test touches anything.
            Engine.Run(0.5f);
        }

        /// <summary>From the main screen's town button to the building of that name.</summary>
        void Enter(string building, Func<bool> opened)
        {
            Game.Touch("click m_TownBtnVer3");
            // Game.Showing turns the building's visible name into the object to touch, and Click
            // waits on the caller's condition.
            Click(Game.Showing(building), opened);
        }

        /// <summary>Touches an object and waits until the answer has shown.</summary>
        void Click(string obj, Func<bool> until)
        {
            Game.Touch("click " + obj);
            Game.Wait(until);
            // The extra half second after the condition holds lets the window finish opening
            // before the test reads its labels.
            Engine.Run(0.5f);
        }

        /// <summary>Puts the hero of that name into the team window's slot k (the slot opens the hero list).</summary>
        void PutInSlot(int k, DB_HERO_DATA hero)
        {
            // The "#k" suffix selects the k-th slot clone; slots are numbered from 1, as
            // FightWithAllHeroes's i + 1 shows.
            Game.Touch("click TeamHero(Clone)#" + k);
            // The name is looked up only under m_Grid, so it resolves to the hero list's entry and
            // not to another label with the same text.
            Game.Touch("click " + Game.Showing(hero.HeroData.pName, "m_Grid"));
        }

        /// <summary>
        /// Returns the popup's message and then dismisses it with the confirm button, so a caller
        /// can assert on the text in one call.
        /// </summary>
        string Popup()
        {
            string text = Game.Label("PopupWnd/m_MessageLabel");
            Game.Touch("click PopupWnd/m_ConfirmButton");
            return text;
        }

        DB_PVP_DATA MyPvp(int type)
        {
            // The arena row is picked by activity ID type * 100 + 1; for type 36 that is 3601.
            // First throws if the player has no such row.
            return Me.Rows<DB_PVP_DATA>("pvp").First(r => r.uActivityID == type * 100 + 1);
        }

        PVPWnd OpenArena1V1()
        {
            Enter("Arena", () => PVPWnd.g_Instance != null);
            PVPWnd wnd = PVPWnd.g_Instance;
            // The wait needs the info page showing and at least one rival received, so callers can
            // touch PVPPlayerObj#1 right away.
            Click("PVPWnd/m_Go1V1Btn", () => wnd.m_InfoPage.activeSelf && wnd.MainPVPInfo.BattlePlayers.Length > 0);
            return wnd;
        }

        [Fact]
        public void ArenaShowsTheRankAndRivalsAndTheDefenceTeamIsSet()
        {
            PVPWnd wnd = OpenArena1V1();
            // A player without a placing shows dashes in place of a number.
            Assert.Equal("Rank:  ---", Game.Label("PVPWnd/m_RankLabel"));
            Assert.Equal("Challenges: 5/5", wnd.m_ChallengeLabel.text);
            // One rival card for each rival the server hands out.
            Assert.Equal(GameServerStandIn.PvpRivalCount, wnd.m_PlayerGrid.GetComponentsInChildren<PVPPlayerObj>().Length);

            // No defence team (another test may have set one): a rival can't be challenged.
            MyPvp(36).lHeroUID1s = new long[0];
            // Changing rivals makes the client fetch the player's row again, which is how the
            // emptied team on the server reaches wnd.lHeroUID1s.
            Click("PVPWnd/m_ChangeRivalBtn", () => wnd.lHeroUID1s.Count == 0);
            // With no defence team, touching a rival brings a popup and not a battle.
            Game.Touch("click PVPPlayerObj#1");
            Assert.Equal("The team needs at least one hero.", Popup());

            Click("PVPWnd/m_TeamBtn", () => TeamWnd.g_Instance != null);
            PutInSlot(1, GData.PlayerParams.m_Heros.Values.First());
            // Confirming the team window sends the slot's hero as the defence team; the wait ends
            // once the client holds one hero.
            Click("TeamWnd/m_Btn", () => wnd.lHeroUID1s.Count == 1);
            Assert.True(TeamWnd.g_Instance == null && wnd.gameObject.activeSelf);
            // The server row now holds exactly the first hero's ID.
            Assert.Equal(new[] { GData.PlayerParams.m_Heros.Values.First().lUniqueID }, MyPvp(36).lHeroUID1s);
        }

        [Fact]
        public void AnArenaFightIsFoughtToItsReportAndScored()
        {
            PVPWnd wnd = OpenArena1V1();
            DB_PVP_DATA row = MyPvp(36);
            // The player's whole team against one hero of the rival's.
            row.lHeroUID1s = Me.Heroes.Select(h => h.lUniqueID).ToArray();
            // Refreshing the rivals carries the whole-team defence list to the client; the wait
            // checks it holds every hero.
            Click("PVPWnd/m_ChangeRivalBtn", () => wnd.lHeroUID1s.Count == Me.Heroes.Count);
            // Taken before the fight so the checks after it are differences: a score of 0 must
            // become 0 + PVP_WIN, wins one more.
            int score = row.nScore, wins = row.nWin, challenges = row.nChallengeNum;
            PVPPlayerObj rival = TouchScreen.Find("PVPPlayerObj#1").GetComponent<PVPPlayerObj>();
            // The rival's own arena row is found on the server through the login ID on the rival's
            // card and the player's activity ID.
            DB_PVP_DATA rivalRow = Game.Server.State.Players.First(p => p.LoginId == rival.DBPVPData.lAID).Rows<DB_PVP_DATA>("pvp").First(r => r.uActivityID == row.uActivityID);
            // Take(1) leaves only the rival's first hero; an empty list stays empty.
            rivalRow.lHeroUID1s = rivalRow.lHeroUID1s.Take(1).ToArray();
            Click("PVPPlayerObj#1", () => BattleMain._instance != null);
            Assert.Null(PVPWnd.g_Instance);
            // Entering the battle closes the arena window and counts one challenge on the server
            // row at once.
            Assert.Equal(challenges + 1, MyPvp(36).nChallengeNum);
            // The activity's title group (param0) gives hero 1001 its title's 100 HP, and no other hero.
            Game.Wait(() => BattleMain._instance._allUnitList.Any(u => u._battleHero.m_DBHeroData.heroID == 1001 && u._battleHero.m_iMaxHP == u._battleHero.m_DBHeroData.nHP + 100));
            // Every unit other than hero 1001 keeps its data HP as its maximum.
            Assert.All(BattleMain._instance._allUnitList.Where(u => u._battleHero.m_DBHeroData.heroID != 1001), u => Assert.Equal(u._battleHero.m_DBHeroData.nHP, u._battleHero.m_iMaxHP));
            // The battle's board names both sides.
            Assert.Equal(new[] { "Pia", rival.m_NameLabel.text }, new[] { Game.Label("BattleMainWnd/m_PVPName0"), Game.Label("BattleMainWnd/m_PVPName1") });

            // The engine runs up to 240 seconds of game time until the win report appears; the
            // message names the failure if it never does.
            Assert.True(Engine.RunUntil(() => BattleReportWin.g_Instance != null, 240f, false), "no win report");
            // Three more seconds let the report fill in its goal lines and score before they are
            // read.
            Engine.Run(3f);
            // The report's goal lines, one a star.
            Assert.Equal(new[] { "Win the battle", "Lose two heroes at most", "Lose one hero at most" }, BattleReportWin.g_Instance.m_PVPAch.Take(3).Select(l => l.text));
            // The label reads the new total followed by the gain in brackets; from a score of 0 it
            // reads PVP_WIN then "(+" PVP_WIN ")".
            Assert.Equal((score + DB_PVP_DATA.PVP_WIN) + "(+" + DB_PVP_DATA.PVP_WIN + ")", BattleReportWin.g_Instance.m_GetPVPScore.text);
            Assert.Equal(score + DB_PVP_DATA.PVP_WIN, MyPvp(36).nScore);
            Assert.Equal(wins + 1, MyPvp(36).nWin);

            // Back from the report, the arena shows the new score.
            Click("BattleReportWin/m_PVP", () => PVPWnd.g_Instance != null);
            // The client's cached arena info shows the same new score as the server row.
            Assert.Equal(score + DB_PVP_DATA.PVP_WIN, GData.PlayerParams.m_MainPVPInfo.PlayerPVP.nScore);
            // The other tests start from no fights.
            row.nScore = row.nMaxScore = row.nWin = row.nContinuousWinNum = row.nTreasure = 0;
            // The challenge count goes back to its value from before this fight, undoing the +1
            // checked above.
            row.nChallengeNum = challenges;
        }

        [Fact]
        public void AWinStreakStrengthensThePlayersHeroesAndNotTheRivals()
        {
            PVPWnd wnd = OpenArena1V1();
            DB_PVP_DATA row = MyPvp(36);
            row.lHeroUID1s = Me.Heroes.Select(h => h.lUniqueID).ToArray();
            // Three wins in a row: pvpbuff.xml's tier of 3 wins gives 10 more attack.
            row.nContinuousWinNum = 3;
            // The rival refresh carries the streak of 3 to the client; the wait checks its label.
            Click("PVPWnd/m_ChangeRivalBtn", () => wnd.m_ContinuousLabel.text == "Win streak: 3");
            PVPPlayerObj rival = TouchScreen.Find("PVPPlayerObj#1").GetComponent<PVPPlayerObj>();
            DB_PVP_DATA rivalRow = Game.Server.State.Players.First(p => p.LoginId == rival.DBPVPData.lAID).Rows<DB_PVP_DATA>("pvp").First(r => r.uActivityID == row.uActivityID);
            // The rival keeps one hero, so the wait below expects exactly one monster unit.
            rivalRow.lHeroUID1s = rivalRow.lHeroUID1s.Take(1).ToArray();
            Click("PVPPlayerObj#1", () => BattleMain._instance != null);
            BattleMain battle = BattleMain._instance;
            // Each hero's attack as it stands on the field before the fight starts.
            Game.Wait(() => battle._allPlayerUnitList.Count == Me.Heroes.Count && battle._allMonsterUnitList.Count == 1);
            // Attack as it stands before the streak bonus applies; both reads use GetTotalAtk(0),
            // so they compare directly.
            System.Collections.Generic.Dictionary<BattleUnit, int> atk = battle._allUnitList.ToDictionary(u => u, u => u._battleHero.GetTotalAtk(0));
            // Each player unit gains exactly 10 over its snapshot, e.g. 120 becomes 130.
            Game.Wait(() => battle._allPlayerUnitList.All(u => u._battleHero.GetTotalAtk(0) == atk[u] + 10));
            // The rival's unit keeps its snapshot attack: the streak bonus goes only to the
            // player's side.
            Assert.All(battle._allMonsterUnitList, u => Assert.Equal(atk[u], u._battleHero.GetTotalAtk(0)));

            Assert.True(Engine.RunUntil(() => BattleReportWin.g_Instance != null, 240f, false), "no win report");
            Engine.Run(3f);
            Click("BattleReportWin/m_PVP", () => PVPWnd.g_Instance != null);
            // The other tests start from no fights.
            row.nScore = row.nMaxScore = row.nWin = row.nContinuousWinNum = row.nTreasure = 0;
            // One decrement undoes the challenge this fight used, without a saved count.
            row.nChallengeNum--;
        }

        [Fact]
        public void TheRankingOpensWithThePlayersByScore()
        {
            PVPWnd wnd = OpenArena1V1();
            MyPvp(36).lHeroUID1s = new[] { Me.Heroes[0].lUniqueID };
            Click("PVPWnd/m_RankBtn", () => PVPRankReward.g_Instance != null);
            PVPPlayerRank[] rows = PVPRankReward.g_Instance.m_RankGrid.GetComponentsInChildren<PVPPlayerRank>();
            // Everyone is at 0 points: all share the first place.
            Assert.Equal(GameServerStandIn.PvpRivalCount + 2, rows.Length);
            // Tied scores share rank 1, so every row reads "1" whatever its place in the grid.
            Assert.All(rows, r => Assert.Equal("1", r.m_RankNum.text));
            Assert.Equal("Rank:  ---", PVPRankReward.g_Instance.m_Rank.text);
        }

        [Fact]
        public void MoreChallengesAreBoughtWithPoints()
        {
            PVPWnd wnd = OpenArena1V1();
            // Only the sum of free and paid points is checked, so the test holds whichever of the
            // two the purchase takes from.
            long points = Me.FreePoints + Me.Points;
            Click("PVPWnd/m_AddChallengeBtn", () => PopupWnd.g_Instance != null);
            Assert.Equal("Buy more challenges for 10 points?", Game.Label("PopupWnd/m_MessageLabel"));
            Game.Touch("click PopupWnd/m_ConfirmButton");
            // One purchase raises both numbers of the label from 5 to 10.
            Game.Wait(() => wnd.m_ChallengeLabel.text == "Challenges: 10/10");
            Assert.Equal(points - 10, Me.FreePoints + Me.Points);
            // The server keeps the 5 bought challenges in their own field.
            Assert.Equal(5, MyPvp(36).nAddChallenge);
        }

        [Fact]
        public void TheTreasureChestOpensWithEnoughTreasure()
        {
            PVPWnd wnd = OpenArena1V1();
            Click("PVPWnd/m_TreasureBtn", () => PopupWnd.g_Instance != null);
            // With no treasure yet the chest doesn't open, and a popup says so.
            Assert.Equal("Not enough treasure for a chest.", Popup());

            // Three won fights' treasure; new rivals bring the player's row anew.
            MyPvp(36).nTreasure = 3;
            // The wait checks that the client's copy of the row now has the 3 treasure.
            Click("PVPWnd/m_ChangeRivalBtn", () => wnd.MainPVPInfo.PlayerPVP.nTreasure == 3);
            // Item 13001 summed over all its stacks before the chest opens, so the gain is checked
            // as a difference: 4 before must be 6 after.
            int snacks = GData.PlayerParams.m_Items.Values.Where(i => i.ItemID == 13001).Sum(i => i.Num);
            Click("PVPWnd/m_TreasureBtn", () => PopupWnd.g_Instance != null);
            Assert.Equal("You opened a treasure chest.", Popup());
            // Opening the chest spends all 3 treasure, on the label and on the server row, and
            // adds two of the item.
            Assert.Equal("Treasure: 0", wnd.m_TreasureLabel.text);
            Assert.Equal(0, MyPvp(36).nTreasure);
            Assert.Equal(snacks + 2, GData.PlayerParams.m_Items.Values.Where(i => i.ItemID == 13001).Sum(i => i.Num));
        }

        [Fact]
        public void TheTowerShowsItsBossAndTakesTheSupportedHeroAndShowsTheRanking()
        {
            // The wait also needs a filled floor label, so the assertions below read the floor's
            // data and not an empty window.
            Enter("Tower", () => TowerWnd.g_Instance != null && TowerWnd.g_Instance.m_FloorLabel.text != "");
            TowerWnd wnd = TowerWnd.g_Instance;
            Assert.Equal("Tower floor 1", Game.Label("TowerWnd/m_FloorLabel"));
            Assert.Equal("Slime King", wnd.m_BossNameLabel.text);
            // Floor 1's boss starts at full health.
            Assert.Equal("400/400", wnd.m_BossHealthLabel.text);
            // No entry on this floor yet: the supported hero window is open, with the fees of _GAMEVAL_.
            Assert.True(wnd.m_SetSupportedHeroWindow.activeSelf);
            // The second cost button shows a fee of 100; the test picks that same button later as
            // m_CostButtons1.
            Assert.Equal("100", wnd.m_CostButtons[1].GetComponentInChildren<UILabel>().text);

            DB_HERO_DATA hero = GData.PlayerParams.m_Heros.Values.First();
            // The hero slot opens a SelectHero list inside the tower window.
            Click("m_SetSupportedHeroUnitTransform/HeroUnit", () => wnd.GetComponentInChildren<SelectHero>() != null);
            // Picking a hero fills the attack label, which the wait checks.
            Click(Game.Showing(hero.HeroData.pName, "m_Grid"), () => wnd.m_ATKLabel.text != "");
            Assert.Equal(hero.nAttack.ToString(), wnd.m_ATKLabel.text);
            Game.Touch("click TowerWnd/m_CostButtons1");
            // Confirming with the 100 fee creates exactly one tower row for the player on the
            // server.
            Click("TowerWnd/m_SetSupportedHeroConfirmButton", () => Me.Rows<DB_TOWER_PLAYER_DATA>("tower").Count == 1);
            DB_TOWER_PLAYER_DATA entry = Me.Rows<DB_TOWER_PLAYER_DATA>("tower")[0];
            Assert.Equal(hero.lUniqueID, entry.dbSupportedHeroData.lUniqueID);
            Assert.Equal(100, entry.nSupportCost);
            // Confirming also closes the supported-hero window.
            Assert.False(wnd.m_SetSupportedHeroWindow.activeSelf);

            // The entry stands on the ranking with no damage yet: no rank.
            Click("TowerWnd/m_RankingButton", () => wnd.m_Leaderboard.activeSelf);
            Assert.Equal("Pia", wnd.m_NameLabel.text);
            Assert.Equal("Rank：---", wnd.m_RankingLabel.text);
            // Each type tab lists the floor's awards for that type.
            Assert.Equal("Damage：0", wnd.m_ValueLabel.text);
            Assert.Equal(new[] { "Ranks 1-10 1000 gold for the top 10 in damage." }, Awards(wnd));
            // Tab 4 switches the value label from damage to challenges and the award list to
            // challenge awards.
            Click("TowerWnd/m_TypeTags4", () => wnd.m_ValueLabel.text == "Challenges：0");
            Assert.Equal(new[] { "Ranks 1-10 1000 gold for the top 10 in challenges." }, Awards(wnd));
            // The titles of the overall board and the floor's.
            Click("TowerWnd/m_RightButton", () => wnd.m_TitleLabel.text == "Overall ranking");
            // The overall board's own tab lists the activity's awards.
            Click("TowerWnd/m_TypeTags6", () => Awards(wnd).SequenceEqual(new[] { "Ranks 1-10 1000 gold for the top 10 in battles joined." }));
            // The left button returns from the overall board to the floor's.
            Click("TowerWnd/m_LeftButton", () => wnd.m_TitleLabel.text == "Floor ranking");
        }

        /// <summary>
        /// Joins each award unit's title and comment with a space, in the grid's child order.
        /// </summary>
        static string[] Awards(TowerWnd wnd)
        {
            return wnd.m_TowerAwardUnitsGrid.GetComponentsInChildren<TowerAwardUnit>().Select(u => u.m_TitleLabel.text + " " + u.m_CommentLabel.text).ToArray();
        }

        /// <summary>Fills the team window's slots with the player's heroes and starts the battle.</summary>
        void FightWithAllHeroes()
        {
            // At most four heroes, in the dictionary's order; with fewer, only that many slots are
            // filled.
            DB_HERO_DATA[] heroes = GData.PlayerParams.m_Heros.Values.Take(4).ToArray();
            for (int i = 0; i < heroes.Length; i++)
                PutInSlot(i + 1, heroes[i]);
            // Here the team window's button starts the battle, where in the arena it saves the
            // defence team.
            Click("TeamWnd/m_Btn", () => BattleMain._instance != null);
            Assert.True(Engine.RunUntil(() => BattleReportWin.g_Instance != null, 240f, false), "no win report");
            Engine.Run(3f);
        }

        [Fact]
        public void TheTowerBossIsFoughtAndItsDamageIsRecordedOnTheFloor()
        {
            // The player's entry on floor 1, whose boss has 10 health left.
            System.Collections.Generic.List<DB_TOWER_PLAYER_DATA> entries = Me.Rows<DB_TOWER_PLAYER_DATA>("tower");
            // Floor 1 is map 501; the supported-hero test may already have made this entry.
            DB_TOWER_PLAYER_DATA entry = entries.FirstOrDefault(e => e.unMapXID == 501);
            // Records whether this test added the row, so the cleanup removes it only in that
            // case.
            bool made = entry == null;
            if (made)
            {
                // The new entry's activity ID follows MyPvp's pattern, TOWER_BOSS * 100 + 1, and
                // the player's first hero supports it.
                entry = new DB_TOWER_PLAYER_DATA { unActivityUID = DB_ACTIVITY_DATA.TOWER_BOSS * 100 + 1, unMapXID = 501, lAccountID = Me.LoginId, dbSupportedHeroData = Me.Heroes[0] };
                entries.Add(entry);
            }
            // 390 damage already dealt leaves the boss 10 of its 400 health, which the wait below
            // checks.
            entry.nAttackDamage = 390;
            entry.nSkillDamage = entry.nChallengeTimes = 0;
            Enter("Tower", () => TowerWnd.g_Instance != null && TowerWnd.g_Instance.m_BossHealthLabel.text == "10/400");
            Click("TowerWnd/m_EnterButton", () => TeamWnd.g_Instance != null);
            FightWithAllHeroes();

            BattleReportWin report = BattleReportWin.g_Instance;
            Assert.Equal("0 / 400", report.m_HPValue.text);
            Assert.Equal("Pia", report.m_MVPLabel.text);
            // Attack and skill damage together reach 400: the fight added exactly the 10 that were
            // left.
            Assert.Equal(400, entry.nAttackDamage + entry.nSkillDamage);
            Assert.Equal(1, entry.nChallengeTimes);
            // Back in the tower, the boss stands on the next floor.
            for (int i = 0; i < 5 && TowerWnd.g_Instance == null; i++)
            {
                Game.Touch("click BattleReportWin/m_BottomTip");
                Engine.Run(1f);
            }
            Game.Wait(() => TowerWnd.g_Instance != null && TowerWnd.g_Instance.m_FloorLabel.text != "");
            // The beaten boss moves the tower to floor 2 with a fresh boss at 400 health.
            Assert.Equal("Tower floor 2", TowerWnd.g_Instance.m_FloorLabel.text);
            Assert.Equal("400/400", TowerWnd.g_Instance.m_BossHealthLabel.text);
            // The other tests start from floor 1 with no entry.
            if (made)
                entries.Remove(entry);
            else
                entry.nAttackDamage = entry.nSkillDamage = entry.nChallengeTimes = 0;
        }

        /// <summary>From the town's mine building into the camp, joining Wodu with the first hero first if needed.</summary>
        MineralWarWnd OpenCamp()
        {
            Enter("Mine", () => MineralWarWnd.g_Instance != null);
            MineralWarWnd wnd = MineralWarWnd.g_Instance;
            // Without a mineral-war row the player hasn't joined yet: dialog, city choice and
            // guard team come first. Later calls go straight to the camp.
            if (Me.Rows<DB_MINERAL_WAR_DATA>("mineralWar").Count == 0)
            {
                Assert.True(wnd.m_DialogLogObj.activeSelf);
                Click("MineralWarWnd/m_NextBtn", () => wnd.m_SelectCity.activeSelf);
                // The city is chosen by its name within m_CityGrid.
                Click(Game.Showing("Wodu", "m_CityGrid"), () => wnd.m_CheckCity.activeSelf);
                Click("MineralWarWnd/m_CheckCityOkBtn", () => TeamWnd.g_Instance != null);
                Assert.Equal("Choose the heroes who guard your mine.", Popup());
                PutInSlot(1, GData.PlayerParams.m_Heros.Values.First());
                // Here the team button asks for a confirmation, and the confirm touch joins the
                // war.
                Click("TeamWnd/m_Btn", () => PopupWnd.g_Instance != null);
                Assert.Equal("Join the mineral war with this party?", Game.Label("PopupWnd/m_MessageLabel"));
                Game.Touch("click PopupWnd/m_ConfirmButton");
            }
            // The camp title fills once the camp data has arrived.
            Game.Wait(() => wnd.m_CampTitle.text != "");
            Engine.Run(0.5f);
            return wnd;
        }

        [Fact]
        public void TheMineralWarIsJoinedAndTheCampShowsTheCity()
        {
            MineralWarWnd wnd = OpenCamp();
            DB_MINERAL_WAR_DATA row = Me.Rows<DB_MINERAL_WAR_DATA>("mineralWar").Single();
            // The row stores the chosen city as the byte value of the CityType enum.
            Assert.Equal((byte)DB_MINERAL_WAR_DATA.CityType.Wodu, row.bCityType);
            Assert.Equal(GData.PlayerParams.m_Heros.Values.First().lUniqueID, row.lHeroUniqueIDs[0]);
            Assert.Equal("Wodu camp", Game.Label("MineralWarWnd/m_CampTitle"));
            Assert.Equal("0", wnd.m_PlayerMineral.text);

            // The city's mines: its people (the player and the stand-in's player of Wodu).
            Click("m_CityRank/m_RankAwardBtn", () => wnd.m_CampReward.m_CampPeople.text != "");
            Assert.Equal("People: 3", wnd.m_CampReward.m_CampPeople.text);
        }

        [Fact]
        public void TheMiningBoardIsDealtAndADestinyGivesItsOre()
        {
            MineralWarWnd wnd = OpenCamp();
            Click("MineralWarWnd/m_GoBattle", () => wnd.m_MineralPit.activeSelf);
            // The big button deals the board: 16 event IDs, one for each cell.
            Click("MineralWarWnd/m_BigBtn", () => PopupWnd.g_Instance != null);
            Assert.Equal("New veins were found.", Popup());
            DB_MINERAL_WAR_DATA row = Me.Rows<DB_MINERAL_WAR_DATA>("mineralWar").Single();
            Assert.Equal(16, row.uMiningEventIDs.Length);

            // A cell with a Destiny event: take the ore.
            int cell = Array.FindIndex(row.uMiningEventIDs, id => id == 1);
            int mineral = row.nMineral;
            // The cell's index appended to m_BingoBtns names its button.
            Click("m_Mining/m_BingoBtns" + cell, () => wnd.m_Mining.m_Destiny.activeSelf);
            Assert.Equal("Take the ore, or try your luck?", wnd.m_Mining.m_MiningContent.text);
            Click("m_Mining/m_DestinyBtn", () => PopupWnd.g_Instance != null);
            Assert.Equal("You got 100 ore.", Popup());
            // The 100 ore reach the server row and the camp's label, and the cell is marked filled
            // with 1.
            Assert.Equal(mineral + 100, row.nMineral);
            Assert.Equal(1, row.MiningEventFills[cell]);
            Assert.Equal((mineral + 100).ToString(), wnd.m_PlayerMineral.text);
        }

        [Fact]
        public void BackFromTheMinesLeavesTheCampWithOneBackStep()
        {
            MineralWarWnd wnd = OpenCamp();
            // Back steps on the list while in the camp, before going to the mines.
            int steps = MainScreenControll.g_Instance.m_BackEvent.Count;
            Click("MineralWarWnd/m_GoBattle", () => wnd.m_MineralPit.activeSelf);
            // The main screen's back object closes the mines and shows the camp again; the back
            // list keeps its length, so the trip adds no step.
            Click("MainScreen/m_DisAbleObj7", () => !wnd.m_MineralPit.activeSelf);
            Assert.True(wnd.m_Camp.activeSelf);
            Assert.Equal(steps, MainScreenControll.g_Instance.m_BackEvent.Count);
        }

        [Fact]
        public void RivalsOfAnotherCityAreShownAndChangedForMoney()
        {
            MineralWarWnd wnd = OpenCamp();
            // The wait ends once the first city button reads the city's name.
            Click("MineralWarWnd/m_GoBattle", () => wnd.m_MineralCityLabel[0].text == "Wodu");
            // Only cards carrying a mineral-war row are rivals; the wait needs at least one.
            Click("MineralWarWnd/m_MineralCityBtn0", () => wnd.m_SelectOtherGrid.GetComponentsInChildren<OtherPlayerObj>().Any(o => o.DBMineralWar != null));
            Assert.Equal(new[] { "Kai" }, wnd.m_SelectOtherGrid.GetComponentsInChildren<OtherPlayerObj>().Where(o => o.DBMineralWar != null).Select(o => o.m_PlayerName.text));

            long money = Me.Resources.money;
            Click("MineralWarWnd/m_ChangeRivalBtn", () => PopupWnd.g_Instance != null);
            Assert.Equal("Change the rivals for 500 money ?", Game.Label("PopupWnd/m_MessageLabel"));
            Game.Touch("click PopupWnd/m_ConfirmButton");
            // Waits on the client's money, then checks the server's is 500 less as well.
            Game.Wait(() => GData.PlayerParams.m_lMoney == money - 500);
            Assert.Equal(money - 500, Me.Resources.money);
        }

        [Fact]
        public void ARaidOfARivalWithNoOreIsAskedAndBeatsIt()
        {
            MineralWarWnd wnd = OpenCamp();
            // Kai of Wodu guards no mineral with one hero.
            DB_MINERAL_WAR_DATA rivalRow = Game.Server.State.Players.First(p => p.Name == "Kai").Rows<DB_MINERAL_WAR_DATA>("mineralWar").Single();
            WineralWarHeroInfo[] party = rivalRow.mineralWarPartyHeroList;
            // Only the first party hero stays; party keeps the full list for the restore at the
            // end.
            rivalRow.mineralWarPartyHeroList = party.Take(1).ToArray();
            DB_MINERAL_WAR_DATA row = Me.Rows<DB_MINERAL_WAR_DATA>("mineralWar").Single();
            int mineral = row.nMineral;
            Click("MineralWarWnd/m_GoBattle", () => wnd.m_MineralCityLabel[0].text == "Wodu");
            Click("MineralWarWnd/m_MineralCityBtn0", () => wnd.m_SelectOtherGrid.GetComponentsInChildren<OtherPlayerObj>().Any(o => o.DBMineralWar != null));
            // A rival with no ore: the raid asks first.
            Click(Game.Showing("Kai", "m_SelectOtherGrid"), () => PopupWnd.g_Instance != null);
            Assert.Equal("This rival has no ore. Raid anyway?", Game.Label("PopupWnd/m_MessageLabel"));
            Assert.Equal("Confirm", Game.Label("PopupWnd/m_TitleLabel"));
            Click("PopupWnd/m_ConfirmButton", () => TeamWnd.g_Instance != null);
            Assert.Equal("Attack party", Game.Label("TeamWnd/_apCost"));
            // The attack team fights the rival's one hero until the win report.
            FightWithAllHeroes();
            // The battle's board, under the report, names the rival.
            Assert.Equal("Kai", Game.Label("BattleMainWnd/m_PVPName1"));

            // Raiding a rival with 0 ore gains 0: the report, the player's row and the rival's row
            // all show no change.
            Assert.Equal("0", BattleReportWin.g_Instance.m_GetMineral.text);
            Assert.Equal(mineral, row.nMineral);
            Assert.Equal(0, rivalRow.nMineral);
            // Back to Wodu's rivals: Kai is beaten.
            Click("BattleReportWin/m_MineralWar", () => MineralWarWnd.g_Instance != null && MineralWarWnd.g_Instance.m_SelectOtherGrid.GetComponentsInChildren<OtherPlayerObj>().Any(o => o.DBMineralWar != null));
            // The beaten rival's card shows its mask.
            Assert.True(MineralWarWnd.g_Instance.m_SelectOtherGrid.GetComponentsInChildren<OtherPlayerObj>().First(o => o.DBMineralWar != null && o.DBMineralWar.stPlayerName == "Kai").m_Mask.activeSelf);
            // The other tests start with no mineral.
            row.nMineral = mineral;
            row.nPlunder = rivalRow.nMineral = 0;
            rivalRow.mineralWarPartyHeroList = party;
        }
    }
}
