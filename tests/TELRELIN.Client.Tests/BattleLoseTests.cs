using System;
using System.Diagnostics;
using System.Threading;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;
using Xunit;

namespace TELRELIN.Client.Tests
{
    /// <summary>A stage battle that the party loses: the revive offer, a revive, and the lose report.</summary>
    public class BattleLoseTests
    {
        /// <summary>
        /// A player who holds these free points clears Main 1's first two stages, then goes into the third
        /// stage's battle (a monster that beats a new party) and runs it until the party falls.
        /// </summary>
        static void FightUntilThePartyFalls(Game game, long freePoints)
        {
            game.Login();
            game.Player.FreePoints = freePoints;
            game.Login();
            game.CloseCalendar();
            BattleTests.WinNextStage(game);
            BattleTests.WinNextStage(game);
            // Main 2 is open too: the chapters are listed newest first, so Main 1 is the second.
            game.Wait(() => TouchScreen.Find("m_ChapterObjGrid/002") != null);
            game.Touch("click m_ChapterObjGrid/002");
            game.Touch("click MapPointObj");
            game.Wait(() => TeamWnd.g_Instance != null);
            game.Touch("click TeamWnd/m_Btn");
            game.Wait(() => BattleMain._instance != null && BattleMain._instance._allMonsterUnitList.Count > 0);
            Assert.True(Engine.RunUntil(() => BattleMain._instance._allPlayerUnitList.Count == 0, 120f, false), "the party stands");
        }

        /// <summary>Runs frames in real time until cond holds: the revive offer stops the game's clock.</summary>
        internal static void WaitRealtime(Func<bool> cond)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!cond())
            {
                Assert.True(watch.Elapsed.TotalSeconds < 10, "timed out");
                Engine.Frame();
                Thread.Sleep(20);
            }
        }

        [Fact]
        public void APartyWithTooFewPointsToReviveLosesAndSeesTheLoseReport()
        {
            using (Game game = new Game())
            {
                FightUntilThePartyFalls(game, 0);

                // Too few points for the revive price: no offer, the battle ends lost.
                game.Wait(() => BattleReportLose.g_Instance != null, 30f);
                Assert.Null(TouchScreen.Find("PopupWnd"));
                game.Touch("click BattleReportLose/m_LosePic");
                Assert.NotNull(TouchScreen.Find("BattleReportLose/m_Obj1"));
                Assert.Null(TouchScreen.Find("BattleReportLose/m_LosePic"));

                // No clear is recorded and the stamina paid at the start stays paid.
                Assert.DoesNotContain(game.Player.Rows<DB_MAP_DATA>("maps"), m => m.uMapXID == 103);
                Assert.DoesNotContain(GData.PlayerParams.m_Maps.Values, m => m.uMapXID == 103);
                Assert.Equal(22 - 5, game.Player.Resources.ap);
            }
        }

        [Fact]
        public void TheFallenPartyIsRevivedForThePriceAndTheBattleGoesOn()
        {
            using (Game game = new Game())
            {
                FightUntilThePartyFalls(game, 20);
                Assert.True(Engine.RunUntil(() => TouchScreen.Find("PopupWnd") != null, 10f), "no revive offer");
                Assert.Equal("Revive the party for 5 points?", game.Label("PopupWnd/m_MessageLabel"));
                Assert.Equal("5", game.Label("PopupWnd/m_CostNumberLabel"));
                Assert.Equal(0f, Time.timeScale);

                game.Touch("click PopupWnd/m_ConfirmButton");
                WaitRealtime(() => BattleMain._instance._allPlayerUnitList.Count > 0);
                Assert.True(BattleReportLose.g_Instance == null, "the battle was lost");
                Assert.NotEqual(0f, Time.timeScale);
                Assert.Equal(15, game.Player.FreePoints);
                Assert.Equal(15, GData.PlayerParams.GetFreePoint());
            }
        }
    }
}
