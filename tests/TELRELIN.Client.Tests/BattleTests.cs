using System;
using System.Linq;
using GameServer;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;
using Xunit;

namespace TELRELIN.Client.Tests
{
    /// <summary>The stage map, the party window and a stage battle through to its report.</summary>
    public class BattleTests
    {
        static Player Saved(Game game) { return game.Player; }

        static string Sprite(string path) { return GameObject.HeldComponents<UISprite>(TouchScreen.Find(path))[0].spriteName; }

        /// <summary>From the main screen or the stage map to the first chapter's stage list.</summary>
        static void OpenFirstChapter(Game game)
        {
            if (MainMapWnd.g_Instance == null)
                game.Touch("click m_AdventureBtn");
            game.Wait(() => MainMapWnd.g_Instance != null && TouchScreen.Find("m_ChapterObjGrid/001") != null);
            game.Touch("click m_ChapterObjGrid/001");
        }

        [Fact]
        public void TheStageMapListsTheChapterItsStageAndTheStageDetail()
        {
            using (Game game = new Game())
            {
                game.Login();
                OpenFirstChapter(game);

                Assert.Equal("Main 1", game.Label("MainMapWnd/m_Chapter"));
                Assert.Equal("Main 1 stage 1", game.Label("MapPointObj/m_Title"));
                Assert.Equal("AP 5", game.Label("MapPointObj/m_AP"));
                game.Touch("click MapPointObj/m_Btn");
                Assert.Equal("Main 1 stage 1", game.Label("StageDetail/m_StageName"));
            }
        }

        /// <summary>Plays the first chapter's newest open stage to its win (its story, if any, skipped), lets report (if given)
        /// look at its win report, and taps through the report to the stage map.</summary>
        internal static void WinNextStage(Game game, Action report = null)
        {
            OpenFirstChapter(game);
            game.Touch("click MapPointObj");
            game.Wait(() => TeamWnd.g_Instance != null);
            game.Touch("click TeamWnd/m_Btn");
            game.Wait(() => DialogWnd.g_Instance != null || BattleMain._instance != null);
            if (DialogWnd.g_Instance != null)
                game.Touch("click DialogWnd/m_SkipBtn");
            game.Wait(() => BattleMain._instance != null && BattleMain._instance._allMonsterUnitList.Count > 0);
            Assert.True(Engine.RunUntil(() => BattleReportWin.g_Instance != null, 180f, false), "no win report");
            if (report != null)
            {
                game.Wait(() => TouchScreen.Find("BattleReportWin/m_GetExp") != null);
                report();
            }
            Assert.True(Engine.RunUntil(() => BattleReportWin.g_Instance == null || game.Touch(TouchScreen.Find("BattleReportWin/m_BottomTip") != null
                ? "click BattleReportWin/m_BottomTip" : TouchScreen.Find("BattleReportWin/m_LevelUpWnd") != null
                ? "click BattleReportWin/m_LevelUpWnd" : "click BattleReportWin/m_BackToTown") == null, 60f), "the report stays");
        }

        [Fact]
        public void AStageBattleIsFoughtToTheWinReportAndRecordsTheClear()
        {
            using (Game game = new Game())
            {
                game.Login();
                // Full stamina since an hour ago.
                Saved(game).Resources.lastaptime = DateTime.Now.AddHours(-1).Ticks;
                long start = DateTime.Now.Ticks;
                OpenFirstChapter(game);
                game.Touch("click MapPointObj");
                game.Wait(() => TeamWnd.g_Instance != null);
                Assert.Equal("Stamina 5", game.Label("TeamWnd/_apCost"));
                int errors = UnityEngine.Debug.ErrorCount;
                game.Touch("click TeamWnd/m_Btn");
                game.Wait(() => BattleMain._instance != null && BattleMain._instance._allMonsterUnitList.Count > 0);
                Assert.Equal(3, BattleMain._instance._allPlayerUnitList.Count);

                // The options window opens only from its button and holds the battle until continue closes it.
                Assert.Null(TouchScreen.Find("_battleOptWnd"));
                game.Touch("click _battleOptBtn");
                Assert.NotNull(TouchScreen.Find("_battleOptWnd"));
                Assert.Equal(0f, Time.timeScale);
                game.Touch("click btnContinue");
                Assert.Null(TouchScreen.Find("_battleOptWnd"));
                Assert.Equal(1f, Time.timeScale);
                Assert.Equal(errors, UnityEngine.Debug.ErrorCount);

                // No first reward in this battle: its panel stays hidden.
                Assert.Null(TouchScreen.Find("_battleFirstReward"));

                // A tap switches auto on (kept for the next battles) and one speeds the battle up, as the button shows.
                Assert.Equal("Battle (31)", Sprite("_AutoBtn/m_BG"));
                Assert.Equal("SpeedUp1", Sprite("_SpeedUpBtn/m_BG"));
                game.Touch("click _AutoBtn");
                game.Touch("click _SpeedUpBtn");
                Assert.Equal(1, PlayerPrefs.GetInt("BattleAuto"));
                Assert.Equal("Battle (30)", Sprite("_AutoBtn/m_BG"));
                Assert.Equal("SpeedUp2", Sprite("_SpeedUpBtn/m_BG"));
                Assert.Equal(1.3f, Time.timeScale);

                // The auto battle runs through its two waves without standing still.
                Assert.True(Engine.RunUntil(() => BattleReportWin.g_Instance != null, 40f, false), "no win report");
                game.Wait(() => BattleReportWin.g_Instance != null && TouchScreen.Find("BattleReportWin/m_GetExp") != null);
                Engine.Run(5f);
                Assert.Equal("+50", game.Label("BattleReportWin/m_GetExp"));
                Assert.Equal("100", game.Label("BattleReportWin/m_GetMoney"));
                // The opened item box shows its detail under a title that fits it.
                game.Touch("click " + Game.PathOf(BattleReportWin.g_Instance.m_BoxGrid.GetComponentsInChildren<Box>().First(b => b.m_ItemData != null)));
                Assert.Equal("Details", game.Label("PopupWnd/m_TitleLabel"));
                game.Touch("click PopupWnd/m_ConfirmButton");

                Player player = Saved(game);
                Assert.Equal(101u, player.Rows<DB_MAP_DATA>("maps").Single().uMapXID);
                Assert.Equal(21 - 5, player.Resources.ap);
                Assert.Equal(Player.StartMoney + 100, player.Resources.money);
                Assert.Contains(GData.PlayerParams.m_Maps.Values, m => m.uMapXID == 101);
                Assert.Equal(Player.StartMoney + 100, GData.PlayerParams.m_lMoney);

                // The spend from the cap starts the recovery clock: a point comes back 3 minutes later, on the
                // main screen and, after a new login, on the server too.
                Assert.True(player.Resources.lastaptime >= start, "the recovery clock did not start");
                Assert.True(Engine.RunUntil(() => BattleReportWin.g_Instance == null || game.Touch("click BattleReportWin/m_BottomTip") == null, 30f));
                game.Touch("click MainScreen/m_DisAbleObj6");
                game.Wait(() => MainMapWnd.g_Instance == null);
                Assert.Equal("16/21", game.Label("MainScreen/m_MainAP"));
                Engine.Frame(180f);
                Engine.Run(1.5f);
                Assert.Equal("17/21", game.Label("MainScreen/m_MainAP"));
                player.Resources.lastaptime -= TimeSpan.FromMinutes(3).Ticks;
                game.Login();
                game.CloseCalendar();
                Assert.Equal(17, Saved(game).Resources.ap);
                Assert.Equal("17/21", game.Label("MainScreen/m_MainAP"));

                // The next stage's battle (102) starts without an error, with auto still on.
                errors = UnityEngine.Debug.ErrorCount;
                OpenFirstChapter(game);
                Assert.Equal("Main 1 stage 2", game.Label("MapPointObj/m_Title"));
                game.Touch("click MapPointObj");
                game.Wait(() => TeamWnd.g_Instance != null);
                game.Touch("click TeamWnd/m_Btn");
                game.Wait(() => BattleMain._instance != null && BattleMain._instance._allMonsterUnitList.Count > 0);
                Engine.Run(3f);
                Assert.Equal("Battle (30)", Sprite("_AutoBtn/m_BG"));
                Assert.Equal(errors, UnityEngine.Debug.ErrorCount);
            }
        }

        [Fact]
        public void ABattleGivenUpThroughTheOptionsWindowEndsInTheLoseReport()
        {
            using (Game game = new Game())
            {
                game.Login();
                OpenFirstChapter(game);
                game.Touch("click MapPointObj");
                game.Wait(() => TeamWnd.g_Instance != null);
                game.Touch("click TeamWnd/m_Btn");
                game.Wait(() => BattleMain._instance != null && BattleMain._instance._allMonsterUnitList.Count > 0);

                game.Touch("click _battleOptBtn");
                game.Touch("click btnSurrender");
                Assert.Equal("Give up this battle?", game.Label("PopupWnd/m_MessageLabel"));
                Assert.Equal("Confirm", game.Label("PopupWnd/m_TitleLabel"));
                game.Touch("click PopupWnd/m_ConfirmButton");
                BattleLoseTests.WaitRealtime(() => BattleReportLose.g_Instance != null);
                Assert.Null(TouchScreen.Find("_battleOptWnd"));
                Assert.DoesNotContain(game.Player.Rows<DB_MAP_DATA>("maps"), m => m.uMapXID == 101);
            }
        }

        /// <summary>From the first chapter's first stage to its team window, with the helpers listed.</summary>
        static TeamWnd OpenTeam(Game game)
        {
            OpenFirstChapter(game);
            game.Touch("click MapPointObj");
            game.Wait(() => TeamWnd.g_Instance != null && TeamWnd.g_Instance.m_HeroHelperData.Count > 0);
            return TeamWnd.g_Instance;
        }

        [Fact]
        public void ThePartyIsChosenWithAHelperFromTheFriendListAndGoesToBattle()
        {
            using (Game game = new Game())
            {
                game.Login();
                TeamWnd team = OpenTeam(game);
                // The second team is empty: its first slot gets a hero picked from the hero list.
                game.Touch("click TeamWnd/m_PageBtns1");
                game.Touch("click TeamHero(Clone)#1");
                game.Wait(() => team.m_SelectHero != null && team.m_SelectHero.GetComponentsInChildren<HeroUnit>().Any(u => u.m_DBHeroData != null));
                HeroUnit pick = TouchScreen.Find("SelectHero/m_WrapContent/HeroRowList0/m_Grid/HeroUnit#1").GetComponent<HeroUnit>();
                long uid = pick.m_DBHeroData.lUniqueID;
                game.Touch("click SelectHero/m_WrapContent/HeroRowList0/m_Grid/HeroUnit#1");
                game.Wait(() => game.Player.Heroes.Single(h => h.lUniqueID == uid).acParty[1] == 1);

                // The helper slot opens the friend list; the first helper joins.
                game.Touch("click TeamHero(Clone)#5");
                game.Wait(() => team.m_SelectFriend != null && team.m_SelectFriend.m_HeroHelperList.Count > 0);
                CUIHeroHelper helper = team.m_SelectFriend.m_HeroHelperList[0];
                game.Touch("click SelectFriend/m_ItemGrid/HeroHelper#1");
                Assert.Equal(pick.m_DBHeroData.HeroData.pName, team.m_cuiTeamHeroList[0]._labelHeroName.text);
                Assert.Equal(1, team.m_cuiTeamHeroList.Count(h => h.m_dbHeroData != null));

                game.Touch("click TeamWnd/m_Btn");
                game.Wait(() => BattleMain._instance != null && BattleMain._instance._allPlayerUnitList.Count == 2);
                Assert.Equal(2, game.Player.LastUseParty);
                Assert.Equal(uid, GData.PlayerParams.GetHerosByParty(2).Values.Single().lUniqueID);
                DB_HERO_DATA mate = helper._dbHeroData;
                Assert.Contains(BattleMain._instance._allPlayerUnitList, u => u._unitData._dbHeroData.lUniqueID == mate.lUniqueID && u._unitData._dbHeroData.heroID == mate.heroID);

                // The win gives the friend points that the helper list promised, shown on the report and added to the player's;
                // the report's taps end in the offer to ask the helper, not yet a friend, for friendship.
                Assert.True(Engine.RunUntil(() => BattleReportWin.g_Instance != null, 180f, false), "no win report");
                game.Wait(() => TouchScreen.Find("BattleReportWin/m_GetFriendPoints") != null);
                Assert.Equal("+5", helper._FriendAdd.text);
                Assert.Equal("5", game.Label("BattleReportWin/m_GetFriendPoints"));
                Assert.Equal(5, GData.PlayerParams.GetFriendPoint());
                Assert.True(Engine.RunUntil(() => TouchScreen.Find("PopupWnd") != null || game.Touch(TouchScreen.Find("BattleReportWin/m_LevelUpWnd") != null
                    ? "click BattleReportWin/m_LevelUpWnd" : "click BattleReportWin/m_BottomTip") == null, 60f), "no friend offer");
                Assert.Equal("Send this player a friend request?", game.Label("PopupWnd/m_MessageLabel"));
                Assert.Equal(helper._labelPlayerName.text, PopupWnd.g_Instance.m_FriendNameLabel.text);
            }
        }

        [Fact]
        public void AStageThatCostsMoreStaminaThanThePlayerHasIsRefused()
        {
            using (Game game = new Game())
            {
                game.Login();
                Saved(game).Resources.ap = 2;
                game.Login();
                OpenFirstChapter(game);
                game.Touch("click MapPointObj");
                game.Wait(() => TeamWnd.g_Instance != null);
                game.Touch("click TeamWnd/m_Btn");

                Assert.Equal("Not enough stamina.", game.Label("PopupWnd/m_MessageLabel"));
                Assert.Null(BattleMain._instance);
                Assert.Equal(2, Saved(game).Resources.ap);
            }
        }
    }
}
