using System;
using System.Linq;
using GameServer;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;
using Xunit;

namespace TELRELIN.Client.Tests
{
    /// <summary>The support and fight-together stages' unlock notices, and the item-farming stages from an item's find button.</summary>
    public class StageKindsTests
    {
        const uint MossShard = 18100;

        /// <summary>Logs in with the moss shards in the bag, having won Main 1 stage 1 (its notice closed), opens the bag on them and touches find.</summary>
        static void FindMossShard(Game game, int count)
        {
            game.Login();
            Clear(game);
            game.Touch("click PopupWnd/m_ConfirmButton");
            ShopGoods.AddItem(game.Player, MossShard, count);
            game.Login();
            game.CloseCalendar();
            Find(game, MossShard);
        }

        /// <summary>From the main screen, opens the bag on the item and touches find.</summary>
        static void Find(Game game, uint item)
        {
            game.Touch("click m_ItemButton");
            game.Wait(() => ItemWnd.g_Instance != null && ItemWnd.g_Instance.gameObject.activeInHierarchy);
            game.Touch("click " + Game.PathOf(ItemWnd.g_Instance.GetComponentsInChildren<ItemUnit>().First(u => u.m_DBItem != null && u.m_DBItem.ItemID == item && u.gameObject.activeInHierarchy)));
            game.Touch("click ItemWnd/m_FindItemBtn");
            game.Wait(() => FindItemStageWnd.g_Instance != null && FindItemStageWnd.g_Instance.gameObject.activeInHierarchy);
        }

        /// <summary>The messages of the popups open on the main screen.</summary>
        static string[] Popups()
        {
            return GData.m_MainPanel.GetComponentsInChildren<PopupWnd>().Select(p => p.m_MessageLabel.text).ToArray();
        }

        /// <summary>Wins the next stage of Main 1, lets report (if given) look at its win report, and goes back to the main screen.</summary>
        static void Clear(Game game, Action report = null)
        {
            BattleTests.WinNextStage(game, report);
            game.Touch("click MainScreen/m_DisAbleObj6");
            game.Wait(() => MainMapWnd.g_Instance == null);
        }

        [Fact]
        public void TheSupportAndFightTogetherStagesAreAnnouncedOnceWhenTheirStageBeforeIsCleared()
        {
            using (Game game = new Game())
            {
                game.Login();
                Assert.Empty(Popups());
                Clear(game);
                Assert.Equal(new[] { "Support stages are open." }, Popups());
                Assert.Equal("done", PlayerPrefs.GetString("UnlockMessage-Support"));
                Assert.True(GData.PlayerParams.IsCanSupport());
                Assert.False(GData.PlayerParams.IsCanFightTogether());
                game.Touch("click PopupWnd/m_ConfirmButton");

                // Stage 2's first clear gives 2 Hero Snacks; its report shows them in its own box, not again among the drops.
                int snacks = game.Player.Items.Where(i => i.ItemID == 13001).Sum(i => i.Num);
                Clear(game, () => Assert.Equal(game.Player.Items.Where(i => i.ItemID == 13001).Sum(i => i.Num) - snacks,
                    BattleReportWin.g_Instance.m_BoxGrid.GetComponentsInChildren<Box>().Where(b => b.m_ItemData != null && b.m_ItemData.ItemID == 13001).Sum(b => b.m_ItemData.Num)));
                // Stage 2 also releases chapter 1 and opens no area: the offer of its reward shows alone (a new PopupWnd
                // closes the open one), and its button claims it (its rewards popup closed too).
                Assert.Equal(new[] { "A chapter reward is waiting." }, Popups());
                Assert.False(GData.PlayerParams.IsCanFightTogether());
                game.Touch("click PopupWnd/m_ConfirmButton");
                game.Wait(() => GData.PlayerParams.m_ReleaseActivityChapter == 0);
                game.Touch("click PopupWnd/m_ConfirmButton");

                // Main 2 stage 1, won after its story is skipped, opens the fight-together stages: their notice shows alone.
                game.Touch("click m_AdventureBtn");
                game.Wait(() => TouchScreen.Find("m_ChapterObjGrid/001") != null);
                game.Touch("click m_ChapterObjGrid/001");
                Assert.Equal("Main 2", game.Label("MainMapWnd/m_Chapter"));
                Clear(game);
                Assert.Equal("Fight-together stages are open.", game.Label("PopupWnd/m_MessageLabel"));
                Assert.Single(Popups());
                Assert.Equal("done", PlayerPrefs.GetString("UnlockMessage-FightTogether"));
                Assert.True(GData.PlayerParams.IsCanFightTogether());
            }
        }

        [Fact]
        public void AnItemsFindButtonListsTheOpenStagesThatDropItAndASupportBattleThereBringsIt()
        {
            using (Game game = new Game())
            {
                FindMossShard(game, 1);
                Assert.Equal("Moss Shard", game.Label("FindItemStageWnd/m_ItemNameLabel"));
                // Mossy ruins (support) but not yet Moss hollow (fight together, open from Main 2 stage 1).
                Assert.Equal(new[] { "MapPointObjA000210", "MapPointObjB" },
                    FindItemStageWnd.g_Instance.m_MapPointObjs.Select(o => o.name));
                Assert.Equal("Mossy ruins", game.Label("MapPointObjA000210/m_Title"));
                Assert.Equal("AP 4", game.Label("MapPointObjA000210/m_AP"));

                game.Touch("click MapPointObjA000210");
                game.Wait(() => TeamWnd.g_Instance != null);
                Assert.Equal("Stamina 4", game.Label("TeamWnd/_apCost"));
                game.Touch("click TeamWnd/m_Btn");
                game.Wait(() => BattleMain._instance != null && BattleMain._instance._allMonsterUnitList.Count > 0);
                Assert.Equal((long)C2M_CreateBattle.BattleType.SUPPORT_BATTLE, game.Player.Value("battle.type"));
                Assert.True(Engine.RunUntil(() => BattleReportWin.g_Instance != null, 180f, false), "no win report");
                game.Wait(() => TouchScreen.Find("BattleReportWin/m_GetExp") != null);
                Engine.Run(5f);
                Assert.Equal("+40", game.Label("BattleReportWin/m_GetExp"));

                Player player = game.Player;
                Assert.Equal(new[] { 101u, 210u }, player.Rows<DB_MAP_DATA>("maps").Select(m => m.uMapXID));
                Assert.Equal(2, player.Items.Single(i => i.ItemID == MossShard).Num);
                Assert.Equal(2, GData.PlayerParams.m_Items.Values.Single(i => i.ItemID == MossShard).Num);

                // Leaving the report, the support stages open, lands on the bare main screen (no window opens their area).
                game.Touch("click BattleReportWin/m_BottomTip");
                game.Wait(() => BattleReportWin.g_Instance == null);
                Engine.Run(1f);
                Assert.Null(TouchScreen.Find("PopupWnd"));
                Assert.NotNull(TouchScreen.Find("MainScreen/m_AdventureBtn"));
            }
        }

        [Fact]
        public void APlayerWhoHasWonNoStageIsOfferedNoSupportStageNorTheFirstLessonsBattle()
        {
            using (Game game = new Game())
            {
                game.Login();
                ShopGoods.AddItem(game.Player, MossShard, 1);
                ShopGoods.AddItem(game.Player, 13001, 1);
                game.Login();
                game.CloseCalendar();
                Find(game, MossShard);
                Assert.Equal(new[] { "MapPointObjB" }, FindItemStageWnd.g_Instance.m_MapPointObjs.Select(o => o.name));
                game.Touch("click MainScreen/m_DisAbleObj6");
                // The Hero Snack's stages: Main 1 stage 1 alone, neither the first lesson's battle (map 2) nor a support stage.
                Find(game, 13001);
                Assert.Equal(new[] { "MapPointObjA000101" }, FindItemStageWnd.g_Instance.m_MapPointObjs.Select(o => o.name).Where(n => n.StartsWith("MapPointObjA")));
            }
        }

        [Fact]
        public void AStageThatDropsAnItemHeldInAFullStackAsksFirst()
        {
            using (Game game = new Game())
            {
                FindMossShard(game, 99);
                game.Touch("click MapPointObjA000210");

                Assert.Equal("You already hold a full stack of these items. Enter anyway?", game.Label("PopupWnd/m_MessageLabel"));
                Assert.True(TeamWnd.g_Instance == null, "a team window opened");
                Assert.Equal(99, game.Player.Items.Single(i => i.ItemID == MossShard).Num);
            }
        }
    }
}
