using System.Linq;
using GameServer;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;
using Xunit;

namespace TELRELIN.Client.Tests
{
    /// <summary>The fight-boss activity (its boss, keys, battle and award lists) and the set-point event.</summary>
    public class BossEventTests
    {
        /// <summary>From the main screen to the stage map's boss tab, with the player's boss listed.</summary>
        static FightBossObj OpenBossTab(Game game)
        {
            game.Touch("click m_AdventureBtn");
            // The boss tab button is only tapped once it is active; a touch before then would find
            // nothing to press.
            game.Wait(() => MainMapWnd.g_Instance != null && MainMapWnd.g_Instance.m_FightBossBtn.activeSelf);
            game.Touch("click MainMapWnd/m_FightBossBtn");
            game.Wait(() => MainMapWnd.g_Instance.m_FightBossObjs.Count > 0);
            Engine.Frame();
            return MainMapWnd.g_Instance.m_FightBossObjs[0];
        }

        /// <summary>The boss card to its team window, then the start button: the key shortfall is offered for points.</summary>
        static void StartBossBattle(Game game)
        {
            game.Touch("click FightBossObj");
            game.Wait(() => TeamWnd.g_Instance != null);
            game.Touch("click TeamWnd/m_Btn");
            // The card asks for 2 keys and the map shows 0 held, so the shortfall of 2 is offered
            // for 20 points. Both tests reach this popup, including the one whose player cannot
            // pay.
            Assert.Equal("Buy 2 Boss Key for 20 points?", game.Label("PopupWnd/m_MessageLabel"));
            game.Touch("click PopupWnd/m_ConfirmButton");
        }

        static int ItemCount(Player player, uint itemId)
        {
            // Sums across every item row with that ID, so a stack split over several rows still
            // counts once in total; no row gives 0.
            return player.Items.Where(i => i.ItemID == itemId).Sum(i => i.Num);
        }

        [Fact]
        public void TheBossIsFoundItsAwardsListedAndItFallsToABattleWithBoughtKeys()
        {
            using (Game game = new Game())
            {
                game.Login();
                // A stage's set points bring a first shard; the support stages' notice is confirmed.
                BattleTests.WinNextStage(game);
                // After the win the stage map is closed to the main screen, and the popup that
                // comes up there is confirmed before the boss tab is opened.
                game.Touch("click MainScreen/m_DisAbleObj6");
                game.Wait(() => TouchScreen.Find("PopupWnd/m_ConfirmButton") != null);
                game.Touch("click PopupWnd/m_ConfirmButton");
                Assert.Equal(1, ItemCount(game.Player, 18001));
                FightBossObj card = OpenBossTab(game);
                Assert.Equal("Golem lair-Alice", game.Label("FightBossObj/m_StageName"));
                Assert.Equal("300 / 300", game.Label("FightBossObj/m_HPValue"));
                Assert.Equal("2", game.Label("FightBossObj/m_KeyNum"));
                Assert.Equal("0", game.Label("MainMapWnd/m_BossKey"));

                game.Touch("click FightBossObj/m_InfoBtn");
                game.Wait(() => BossAwardWnd.g_Instance != null);
                Assert.Equal(new[] { "Boss field", "Golem slayer", "Heaviest blows" },
                    BossAwardWnd.g_Instance.GetComponentsInChildren<BossAwardUnit>().Select(u => u.m_TitleName.text));
                game.Touch("click BossAwardWnd/m_ExitBtn");
                game.Wait(() => BossAwardWnd.g_Instance == null);

                StartBossBattle(game);
                game.Wait(() => BattleMain._instance != null && BattleMain._instance._allMonsterUnitList.Count > 0);
                Assert.Equal(0, ItemCount(game.Player, 18000));
                // The 20 points are taken when the start is confirmed, before the battle is even
                // fought, and no item 18000 is left over afterwards.
                Assert.Equal(Player.StartFreePoints - 20, game.Player.FreePoints);
                // The battle runs with RunUntil's last flag false, unlike Wait, and may take up to
                // 180 s.
                Assert.True(Engine.RunUntil(() => BattleReportWin.g_Instance != null, 180f, false), "no report");
                game.Wait(() => BattleReportWin.g_Instance.m_BossInfoBox.activeSelf);
                Assert.Equal("0 / 300", game.Label("BattleReportWin/m_HPValue"));
                Assert.Equal("Alice ", game.Label("BattleReportWin/m_MVPLabel"));

                DB_FIGHTBOSS_DATA boss = game.Player.Rows<DB_FIGHTBOSS_DATA>("fightBoss").Single();
                Assert.Equal(0, boss.iHp);
                // The kill is credited to this player, because the award row's killer matches the
                // player's own InviteId.
                Assert.Equal(game.Player.InviteId, game.Player.Rows<DB_AWARDFIGHTBOSS_DATA>("fightBossAward").Single().KillInviteid);
                // The report lists the slayer's 3 and the top damage's 2 shards, which join the stage's one.
                Assert.Equal(new[] { 3 + 2 }, BattleReportWin.g_Instance.m_BoxGrid.GetComponentsInChildren<Box>().Where(b => b.m_ItemData != null && b.m_ItemData.ItemID == 18001).Select(b => b.m_ItemData.Num));
                Assert.Equal(1 + 3 + 2, ItemCount(game.Player, 18001));
                // The client's item list must match the server's total of 6.
                Assert.Equal(1 + 3 + 2, GData.PlayerParams.m_Items.Values.Where(i => i.ItemID == 18001).Sum(i => i.Num));
            }
        }

        [Fact]
        public void BossKeysForMorePointsThanThePlayerHasAreRefused()
        {
            using (Game game = new Game())
            {
                game.Login();
                // 10 points is below the 20 that the key offer costs.
                game.Player.FreePoints = 10;
                OpenBossTab(game);
                StartBossBattle(game);

                // After the refusal, no battle starts, the 10 points stay as they were and no item
                // 18000 is added.
                game.Wait(() => TouchScreen.Find("PopupWnd/m_MessageLabel") != null && game.Label("PopupWnd/m_MessageLabel") == "Not enough points.");
                Assert.Null(BattleMain._instance);
                Assert.Equal(10, game.Player.FreePoints);
                Assert.Equal(0, ItemCount(game.Player, 18000));
            }
        }

        [Fact]
        public void ABattleGivesSetPointsWhoseTierRewardShowsInTheSetPointWindow()
        {
            using (Game game = new Game())
            {
                game.Login();
                game.Touch("click m_AdventureBtn");
                game.Wait(() => MainMapWnd.g_Instance != null && TouchScreen.Find("m_ChapterObjGrid/001") != null);
                game.Touch("click m_ChapterObjGrid/001");
                game.Touch("click MapPointObj");
                game.Wait(() => TeamWnd.g_Instance != null);
                game.Touch("click TeamWnd/m_Btn");
                Assert.True(Engine.RunUntil(() => BattleReportWin.g_Instance != null, 180f, false), "no win report");
                game.Wait(() => TouchScreen.Find("BattleReportWin/m_SetPointLabel") != null);
                int points = game.Player.Resources.nActivityPoint;
                Assert.True(points > 0);
                Assert.Equal(points.ToString(), game.Label("BattleReportWin/m_SetPointLabel"));
                // The single set-point award row, 1210, is the one that brought the first shard
                // counted on the next line.
                Assert.Equal(1210, game.Player.Rows<DB_AWARDSETPOINT_DATA>("setPointAward").Single().iSetPointXID);
                Assert.Equal(1, ItemCount(game.Player, 18001));
                Assert.Contains(GData.PlayerParams.m_AwardSetPoints, a => a.iSetPointXID == 1210);

                // A new login rebuilds the scene from the server's saved state, and the popup it
                // brings up is confirmed before the set-point window is opened.
                game.Login();
                game.Touch("click PopupWnd/m_ConfirmButton");
                game.Touch("click MainScreen/m_SetPointBtn");
                game.Wait(() => SetPointWnd.g_Instance != null && SetPointWnd.g_Instance.GetComponentsInChildren<AwardObj>().Length == 2);
                Assert.Equal("Golem points", game.Label("SetPointWnd/m_ActivityName"));
                Assert.Equal(points.ToString(), game.Label("SetPointWnd/m_ActivityGetPoint"));
                AwardObj[] tiers = SetPointWnd.g_Instance.GetComponentsInChildren<AwardObj>();
                Assert.Equal(new[] { "Needs 30 points", "Needs 1 points" }, tiers.Select(t => t.m_NeedNum.text));
                // Only the 1-point tier is finished while the 30-point one is not, so the points
                // the battle gave lie between 1 and 29.
                Assert.Equal(new[] { false, true }, tiers.Select(t => t.m_IsFinished));
            }
        }
    }
}
