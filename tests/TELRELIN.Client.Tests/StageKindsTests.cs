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

        /// <summary>Logs in with the moss shards in the bag, opens the bag on them and touches find.</summary>
        static void FindMossShard(Game game, int count)
        {
            game.Login();
            ShopGoods.AddItem(game.Player, MossShard, count);
            game.Login();
            game.Touch("click m_ItemButton");
            game.Wait(() => ItemWnd.g_Instance != null && ItemWnd.g_Instance.gameObject.activeInHierarchy);
            UICamera.Click(ItemWnd.g_Instance.GetComponentsInChildren<ItemUnit>().First(u => u.m_DBItem != null && u.m_DBItem.ItemID == MossShard && u.gameObject.activeInHierarchy).gameObject);
            game.Touch("click ItemWnd/m_FindItemBtn");
            game.Wait(() => FindItemStageWnd.g_Instance != null && FindItemStageWnd.g_Instance.gameObject.activeInHierarchy);
        }

        [Fact]
        public void AnItemsFindButtonListsTheStagesThatDropItAndASupportBattleThereBringsIt()
        {
            using (Game game = new Game())
            {
                FindMossShard(game, 1);
                Assert.Equal("Moss Shard", game.Label("FindItemStageWnd/m_ItemNameLabel"));
                Assert.Equal(new[] { "MapPointObjA000210", "MapPointObjA000211", "MapPointObjB" },
                    FindItemStageWnd.g_Instance.m_MapPointObjs.Select(o => o.name));
                Assert.Equal("Mossy ruins", game.Label("MapPointObjA000210/m_Title"));
                Assert.Equal("AP 4", game.Label("MapPointObjA000210/m_AP"));
                Assert.Equal("Moss hollow", game.Label("MapPointObjA000211/m_Title"));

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
                Assert.Equal(210u, player.Rows<DB_MAP_DATA>("maps").Single().uMapXID);
                Assert.Equal(2, player.Items.Single(i => i.ItemID == MossShard).Num);
                Assert.Equal(2, GData.PlayerParams.m_Items.Values.Single(i => i.ItemID == MossShard).Num);
            }
        }
    }
}
