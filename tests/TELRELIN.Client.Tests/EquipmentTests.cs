/*
 * Drives the client's equipment screens against a server state that is built once for the whole
 * test class. The fixture logs in, claims the quests, adds spare pieces keyed by the job a test
 * uses them for, adds items and a fragment, saves the server state and logs in again. Each test
 * opens a tool window through Open, picks a piece with ClickEquip, confirms through Confirm, and
 * then checks both the server's Player rows and the client's GData.PlayerParams copy. All tests
 * share one Game and one Player, so what one test spends or removes stays gone for the tests that
 * run after it.
 */
using System;
using System.IO;
using System.Linq;
using GameServer;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;
using Xunit;

namespace TELRELIN.Client.Tests
{
    /// <summary>
    /// One login, where the player takes the quests' rewards: two copies of the exceedable 2006, equipment oil
    /// and element crystals; then the server gives spare copies of 2005 (nobody wears them), rank-up materials
    /// and fragments, and the player logs in again to receive them.
    /// </summary>
    public sealed class EquipmentFixture : IDisposable
    {
        /// <summary>
        /// The one Game behind every EquipmentTests test: xUnit builds this fixture once for the
        /// class and calls Dispose after the class's last test.
        /// </summary>
        public readonly Game Game = new Game();
        /// <summary>The spare pieces by the job that uses them.</summary>
        public readonly System.Collections.Generic.Dictionary<string, long> Uid = new System.Collections.Generic.Dictionary<string, long>();

        public EquipmentFixture()
        {
            // The first login comes before anything reads Game.Player. Claiming the quests gives
            // the 2006 copies, the oil and the crystals that later lines and tests look up.
            Game.Login();
            Game.ClaimQuests();
            Player p = Game.Player;
            // The quest's first copy is oiled, given an element and exceeded with the second.
            DB_EQUIP_DATA[] given = p.Equips.Where(e => e.uEquipID == 2006).ToArray();
            // The chained assignment gives three jobs one piece, so the item merge, element and
            // exceed tests all change the same first copy. given must hold at least two copies, or
            // the index [1] on the next line throws.
            Uid["ItemEater"] = Uid["Element"] = Uid["Exceed"] = given[0].lUniqueID;
            Uid["ExceedMaterial"] = given[1].lUniqueID;
            // Each of these seven jobs gets a fresh 2005 piece of its own, so a test that consumes
            // a piece (merge food, sell, disintegrate) cannot remove a piece that another job
            // names.
            string[] jobs = { "Detail", "MergeEater", "MergeFood", "RankUp", "RankFive", "Sell", "Disintegrate" };
            foreach (string job in jobs)
            {
                DB_EQUIP_DATA e = TELRELIN.CommonFunction.WholeHero.CreateEquip(2005u, 1, p.LoginId);
                // The uid that CreateEquip gave is replaced by p.NewUid's, and that new value is
                // what Uid stores and Spare later searches for.
                e.lUniqueID = p.NewUid(e.lUniqueID);
                p.Equips.Add(e);
                Uid[job] = e.lUniqueID;
            }
            // The rank-up piece is at its rank's level limit.
            p.Equips.Last(e => e.lUniqueID == Uid["RankUp"]).cLevel = 10;
            // Level 10 with 1800 exp meets the rank-up's level check. The Detail piece, at level
            // 1, is the one refused with "Level 10 must be reached first."
            p.Equips.Last(e => e.lUniqueID == Uid["RankUp"]).lExp = 1800;
            // The rank-five piece is a rank 4 at that rank's level limit.
            DB_EQUIP_DATA five = p.Equips.Last(e => e.lUniqueID == Uid["RankFive"]);
            five.cRank = 4;
            five.cLevel = 25;
            // The exp comes from the general equipment exp table for level 25, so the piece's exp
            // and level agree.
            five.lExp = TELRELIN.GameData._EXPDATA_.g_GeneralEquipExp.GetExp(25);
            foreach (uint id in new uint[] { 16001, 16002 })
            {
                // Ten of each, added straight to the server's item rows. The rank-up and
                // disintegration tests count 16001 as shards.
                DB_ITEM_DATA item = DB_ITEM_DATA.CreateItem(id, 10, p.LoginId);
                item.lUniqueID = p.NewUid(item.lUniqueID);
                p.Items.Add(item);
            }
            // Three of 18202 go in as the one fragment stack that the sort test finds when the
            // list switches to fragments.
            ShopGoods.AddItem(p, 18202, 3);
            // Everything above changed only the server's Player. The state is saved into the
            // game's folder, and the login that follows brings the added rows to the client.
            Game.Server.State.Save(Path.Combine(Game.Folder, "server.bin"));
            Game.Login();
            // Clears the calendar shown after login, so the main screen's equipment button that
            // Open taps can be reached.
            Game.CloseCalendar();
        }

        /// <summary>
        /// Disposing the fixture's Game ends the one session that every test in the class used.
        /// </summary>
        public void Dispose() { Game.Dispose(); }
    }

    /// <summary>
    /// xUnit hands the same EquipmentFixture to every test instance, so locks, spent money and
    /// removed pieces carry over from one test to the next.
    /// </summary>
    public class EquipmentTests : IClassFixture<EquipmentFixture>
    {
        readonly Game m_Game;
        /// <summary>
        /// This is the server's Player. GData.PlayerParams is the client's copy, and the tests
        /// compare the two.
        /// </summary>
        readonly Player m_Player;
        readonly EquipmentFixture m_Fixture;

        public EquipmentTests(EquipmentFixture fixture)
        {
            m_Fixture = fixture;
            m_Game = fixture.Game;
            m_Player = m_Game.Player;
        }

        /// <summary>From the main screen's equipment button to the tool window behind the given button.</summary>
        T Open<T>(string button) where T : MonoBehaviour
        {
            m_Game.Touch("click m_EquipBtnVer3");
            // Waits until the selection window exists and is active before tapping one of its
            // buttons.
            m_Game.Wait(() => SelectEquipWnd.g_Instance != null && SelectEquipWnd.g_Instance.gameObject.activeInHierarchy);
            m_Game.Touch("click SelectEquipWnd/" + button);
            T wnd = null;
            // The assignment inside the lambda keeps the window that ended the wait, so the method
            // returns exactly the instance that was found active.
            m_Game.Wait(() => (wnd = UnityEngine.Object.FindObjectOfType<T>()) != null && wnd.gameObject.activeInHierarchy);
            // Half a second of frames runs after the window turns active and before the caller
            // touches it.
            Engine.Run(0.5f);
            return wnd;
        }

        /// <summary>Clicks the unit that shows that equipment in the picker's list.</summary>
        void ClickEquip(SelectEquip picker, DB_EQUIP_DATA equip)
        {
            // Units without equipment data and inactive units are skipped. First throws when no
            // shown unit carries the uid, so a piece missing from the list fails the test here.
            EquipUnit unit = picker.m_EquipUnitList.First(u => u.gameObject.activeInHierarchy && u.m_DBEquipData != null && u.m_DBEquipData.lUniqueID == equip.lUniqueID);
            // Game.PathOf turns the unit into the path string that Touch takes.
            m_Game.Touch("click " + Game.PathOf(unit));
        }

        /// <summary>Confirms the popup and waits until the server's answer has run.</summary>
        void Confirm(Func<bool> answered)
        {
            m_Game.Touch("click PopupWnd/m_ConfirmButton");
            // answered reads client state, for example a uid leaving GData.PlayerParams.m_Equips.
            // The two seconds of frames after it let the result screens come up before the
            // asserts.
            m_Game.Wait(answered);
            Engine.Run(2f);
        }

        /// <summary>The server's row of the spare piece for that job; null once it is gone.</summary>
        DB_EQUIP_DATA Spare(string job)
        {
            // Searches the server's rows for the uid the fixture stored. The result is null once a
            // merge, sell or disintegration has removed the piece, and the dictionary indexer
            // throws for an unknown job name.
            return m_Player.Equips.FirstOrDefault(e => e.lUniqueID == m_Fixture.Uid[job]);
        }

        [Fact]
        public void EquipmentListShowsTheStatsAndLocks()
        {
            EquipDetailWnd wnd = Open<EquipDetailWnd>("m_EquipWndBtn");
            // The count label shows all of the player's equipment: quest pieces and spares alike.
            Assert.Equal(m_Player.Equips.Count.ToString(), m_Game.Label("EquipDetailWnd/SelectEquip/m_EquipNum"));

            DB_EQUIP_DATA equip = Spare("Detail");
            ClickEquip(wnd.m_SelectEquip, equip);
            Assert.Equal("Equip 5", m_Game.Label("EquipDetailWnd/m_EquipName"));
            // (20 + 2 * level 1) * 1.2^0
            Assert.Equal("22", m_Game.Label("EquipDetailWnd/m_EquipATK"));
            Assert.Equal("LV.1", m_Game.Label("EquipDetailWnd/m_Level"));
            Assert.Equal("A warrior's weapon; exceeding it adds attack and defence.", m_Game.Label("EquipDetailWnd/m_EquipComment"));

            m_Game.Touch("click EquipDetailWnd/m_LockBtn");
            // Bit 0x80000000 of flag is the lock. The wait watches the client's copy, while the
            // next assert checks the server row that Spare returned.
            m_Game.Wait(() => (GData.PlayerParams.m_Equips[equip.lUniqueID].flag & 0x80000000u) != 0);
            Assert.NotEqual(0u, equip.flag & 0x80000000u);
            Assert.Equal("Lock_On", wnd.m_Lock.spriteName);

            // The second tap clears the bit again, leaving the Detail piece as the fixture made
            // it.
            m_Game.Touch("click EquipDetailWnd/m_LockBtn");
            m_Game.Wait(() => (GData.PlayerParams.m_Equips[equip.lUniqueID].flag & 0x80000000u) == 0);
            Assert.Equal(0u, equip.flag & 0x80000000u);

            // Back in the list, the mage's book says what it gives.
            m_Game.Touch("click MainScreen/m_DisAbleObj7");
            // First throws unless a 2003 piece is among the player's equipment.
            ClickEquip(wnd.m_SelectEquip, m_Player.Equips.First(e => e.uEquipID == 2003));
            Assert.Equal("A mage's magic book that adds attack.", m_Game.Label("EquipDetailWnd/m_EquipComment"));
        }

        [Fact]
        public void ListSortsAndShowsFragmentsByTheBar()
        {
            SelectEquip list = Open<EquipDetailWnd>("m_EquipWndBtn").m_SelectEquip;
            OrderObject bar = list.GetComponentInChildren<OrderObject>();
            m_Game.Touch("click EquipDetailWnd/SelectEquip/OrderObject/m_Button");
            Assert.True(bar.m_Menu.activeInHierarchy);
            // The fifth option sorts by attack, highest first; the switch turns the order round.
            m_Game.Touch("click EquipDetailWnd/SelectEquip/OrderObject/m_OrderButtonsGrid/OrderButton#5");
            Assert.False(bar.m_Menu.activeInHierarchy);
            // The comparison runs over every server piece, so it holds only if the list shows all
            // of them, ordered by attack from high to low.
            Assert.Equal(m_Player.Equips.Select(e => e.nAttack).OrderByDescending(a => a), Shown(list).Select(u => u.m_DBEquipData.nAttack));
            // The top unit's mark label shows its attack, the key it was sorted by.
            Assert.Equal(Shown(list)[0].m_DBEquipData.nAttack.ToString(), Shown(list)[0].m_MarkLabel.text);
            m_Game.Touch("click EquipDetailWnd/SelectEquip/OrderObject/m_SequenceSwitch");
            Assert.Equal(m_Player.Equips.Select(e => e.nAttack).OrderBy(a => a), Shown(list).Select(u => u.m_DBEquipData.nAttack));

            // The sixth option shows the equipment fragments instead of the equipment.
            m_Game.Touch("click EquipDetailWnd/SelectEquip/OrderObject/m_OrderButtonsGrid/OrderButton#6");
            // In fragment mode, no equipment unit stays active.
            Assert.Empty(Shown(list));
            Assert.Equal(18202u, list.m_FragmentsGrid.GetComponentsInChildren<ItemUnit>().Single().m_DBItem.ItemID);
            Assert.Equal("1", m_Game.Label("EquipDetailWnd/SelectEquip/m_EquipNum"));
            // The sixth button is saved as 5, so the value stored under EquipOrder is one less
            // than the button's number.
            Assert.Equal(5, PlayerPrefs.GetInt("EquipOrder"));
            // Back to the level order: every picker of the other tests reads the saved choice.
            m_Game.Touch("click EquipDetailWnd/SelectEquip/OrderObject/m_Button");
            m_Game.Touch("click EquipDetailWnd/SelectEquip/OrderObject/m_OrderButtonsGrid/OrderButton#2");
        }

        /// <summary>The list's units that show equipment, as they stand on the screen.</summary>
        static System.Collections.Generic.List<EquipUnit> Shown(SelectEquip list)
        {
            return list.m_EquipUnitList.Where(u => u.gameObject.activeInHierarchy && u.m_DBEquipData != null).ToList();
        }

        [Fact]
        public void MergeFeedsEquipmentIntoOne()
        {
            EquipMergeWnd wnd = Open<EquipMergeWnd>("m_EquipMergeBtn");
            DB_EQUIP_DATA eater = Spare("MergeEater");
            long money = m_Player.Resources.money;
            ClickEquip(wnd.m_SelectEquip, eater);
            Assert.Equal("Equip 5", m_Game.Label("EquipMergeWnd/m_EquipName"));
            // The window keeps the mode it was left in.
            m_Game.Touch("click EquipMergeWnd/m_EquipMergeBtn");

            m_Game.Touch("click EquipMergeWnd/m_MergeEquipObj");
            // Picker finds the food picker that m_MergeEquipObj opened, not the window's own list.
            SelectEquip feed = Picker();
            ClickEquip(feed, Spare("MergeFood"));
            m_Game.Touch("click m_SelectEquipWndTrans/SelectEquip/m_OKBtn");
            // A same equipment feeds twice the rank's 40 exp: level 2 of the equip curve.
            Assert.Equal("80", m_Game.Label("EquipMergeWnd/m_AddExp"));
            Assert.Equal("2", m_Game.Label("EquipMergeWnd/m_NextEquipLevel"));
            m_Game.Touch("click EquipMergeWnd/m_ItemMergeBtn");
            Assert.Equal("Confirm", m_Game.Label("PopupWnd/m_TitleLabel"));
            // Cancelling the popup keeps the equipment food chosen above, which the merge below
            // consumes.
            m_Game.Touch("click PopupWnd/m_CancelButton");

            m_Game.Touch("click EquipMergeWnd/m_MergeOKBtn");
            // The merge is done once the food's uid leaves the client's equipment list.
            Confirm(() => !GData.PlayerParams.m_Equips.ContainsKey(m_Fixture.Uid["MergeFood"]));

            Assert.Equal("2", m_Game.Label("EquipMergeWnd/m_NextLevelInfo"));
            Assert.Equal(2, eater.cLevel);
            Assert.Equal(80, eater.lExp);
            Assert.Null(Spare("MergeFood"));
            // One equipment food costs 100 money, and both the server and the client copy show the
            // drop.
            Assert.Equal(money - 100, m_Player.Resources.money);
            Assert.Equal(money - 100, GData.PlayerParams.m_lMoney);
        }


        [Fact]
        public void MergeFeedsItemsIntoOne()
        {
            EquipMergeWnd wnd = Open<EquipMergeWnd>("m_EquipMergeBtn");
            DB_EQUIP_DATA eater = Spare("ItemEater");
            // Holds the server's oil row, so that its count after the merge can be read straight
            // from it.
            DB_ITEM_DATA oil = m_Player.Items.First(i => i.ItemID == 18201);
            long money = m_Player.Resources.money;
            ClickEquip(wnd.m_SelectEquip, eater);
            m_Game.Touch("click EquipMergeWnd/m_ItemMergeBtn");
            m_Game.Touch("click " + Game.PathOf(wnd.m_MergeItemsGrid.GetComponentInChildren<MergeItem>()));
            m_Game.Touch("click " + Game.PathOf(SelectItem.g_Instance.GetComponentsInChildren<ItemUnit>().First(u => u.m_DBItem != null && u.m_DBItem.ItemID == 18201)));
            // Each tap raises the popup counter by one. Three taps make the three oils that the
            // exp below counts.
            for (int i = 0; i < 3; i++)
                m_Game.Touch("click PopupWnd/m_CounterPlusButton");
            m_Game.Touch("click PopupWnd/m_ConfirmButton");
            m_Game.Touch("click SelectItem/m_OKBtn");
            // Three oils of 50 exp: level 3 of the equip curve (120), for 3 * 10 money.
            Assert.Equal("150", m_Game.Label("EquipMergeWnd/m_AddExp"));
            Assert.Equal("3", m_Game.Label("EquipMergeWnd/m_NextEquipLevel"));

            m_Game.Touch("click EquipMergeWnd/m_MergeOKBtn");
            // Waits until the client's copy of the eater holds the 150 exp.
            Confirm(() => GData.PlayerParams.m_Equips[eater.lUniqueID].lExp == 150);

            Assert.Equal("3", m_Game.Label("EquipMergeWnd/m_NextLevelInfo"));
            Assert.Equal(3, eater.cLevel);
            // Using three oils leaves 2, so the quests gave 5, and the client's row agrees.
            Assert.Equal(2, oil.Num);
            Assert.Equal(2, GData.PlayerParams.m_Items[oil.lUniqueID].Num);
            Assert.Equal(money - 30, m_Player.Resources.money);
            Assert.Equal(money - 30, GData.PlayerParams.m_lMoney);
        }

        [Fact]
        public void ElementUpdateGivesTheChosenElement()
        {
            EquipUpdateElementWnd wnd = Open<EquipUpdateElementWnd>("m_EquipUpdateElementBtn");
            DB_EQUIP_DATA equip = Spare("Element");
            ClickEquip(wnd.m_SelectEquip, equip);
            // The first row is element 1, fire.
            m_Game.Touch("click EquipUpdateElementWnd/m_Grid/UpdateElementUnit(Clone)#1/m_GetElementBtn");
            // Waits for the client copy to take element 1 before reading the labels.
            Confirm(() => GData.PlayerParams.m_Equips[equip.lUniqueID].cElement == 1);

            Assert.Equal("Fire", m_Game.Label("EquipUpdateElementWnd/m_AfterElementLabel"));
            Assert.Equal(1, equip.cElement);
            // Row 10001 asks two crystals of a rank 1 piece: the quest's two.
            Assert.Equal(0, m_Player.Items.First(i => i.ItemID == 15001).Num);
        }

        [Fact]
        public void RankUpRaisesTheRank()
        {
            EquipRankUpWnd wnd = Open<EquipRankUpWnd>("m_EquipRankUpBtn");
            DB_EQUIP_DATA equip = Spare("RankUp");
            long money = m_Player.Resources.money;
            // The shard count is read just before the rank-up, so the check below holds in any
            // test order, even though disintegration also changes 16001.
            int shards = m_Player.Items.First(i => i.ItemID == 16001).Num;
            ClickEquip(wnd.m_SelectEquip, equip);
            // The label shows the money that the rank-up costs, and the line below the confirm
            // checks it against the client's money.
            Assert.Equal("500", m_Game.Label("EquipRankUpWnd/m_NeedCost"));
            m_Game.Touch("click EquipRankUpWnd/m_RankUpOKBtn");
            Confirm(() => GData.PlayerParams.m_Equips[equip.lUniqueID].cRank == 2);

            Assert.True(wnd.m_RankUpSuccess.activeInHierarchy);
            Assert.Equal(2, equip.cRank);
            Assert.Equal(money - 500, GData.PlayerParams.m_lMoney);
            // The rank-up takes three of the 16001 shards.
            Assert.Equal(shards - 3, m_Player.Items.First(i => i.ItemID == 16001).Num);
        }

        [Fact]
        public void RankUpToFivePlaysTheAnimation()
        {
            EquipRankUpWnd wnd = Open<EquipRankUpWnd>("m_EquipRankUpBtn");
            DB_EQUIP_DATA equip = Spare("RankFive");
            ClickEquip(wnd.m_SelectEquip, equip);
            m_Game.Touch("click EquipRankUpWnd/m_RankUpOKBtn");
            // For a rank-five result, the wait is for the animation to appear rather than for the
            // rank, and the seven seconds let it run before the closing tap.
            Confirm(() => EquipVaryAnimation.g_Instance != null);
            Engine.Run(7f);
            // The tap after the last step closes the animation and shows the result.
            m_Game.Touch("click EquipRankUpWnd/EquipVaryAnimation");
            Engine.Run(2f);

            Assert.True(EquipVaryAnimation.g_Instance == null);
            Assert.True(wnd.m_RankUpSuccess.activeInHierarchy);
            Assert.Equal(5, equip.cRank);
            // The server row and the client copy both reach rank 5.
            Assert.Equal(5, GData.PlayerParams.m_Equips[equip.lUniqueID].cRank);
        }

        [Fact]
        public void RankUpBelowTheLevelLimitIsRefused()
        {
            EquipRankUpWnd wnd = Open<EquipRankUpWnd>("m_EquipRankUpBtn");
            // The Detail piece is still level 1, below the level 10 that the rank-up demands.
            ClickEquip(wnd.m_SelectEquip, Spare("Detail"));
            m_Game.Touch("click EquipRankUpWnd/m_RankUpOKBtn");
            Assert.Equal("Level 10 must be reached first.", m_Game.Label("PopupWnd/m_MessageLabel"));
            m_Game.Touch("click PopupWnd/m_ConfirmButton");
            // The refusal leaves the piece's rank at 1.
            Assert.Equal(1, Spare("Detail").cRank);
        }

        [Fact]
        public void ExceedUsesACopyAndRaisesTheLevelCap()
        {
            EquipExceedWnd wnd = Open<EquipExceedWnd>("m_EquipExceedBtn");
            // The back handler count is taken with the window open, so the window's own handler is
            // included.
            int handlers = MainScreenControll.g_Instance.m_BackEvent.Count;
            DB_EQUIP_DATA equip = Spare("Exceed");
            long money = m_Player.Resources.money;
            ClickEquip(wnd.m_SelectEquip, equip);
            m_Game.Touch("click EquipExceedWnd/m_OKBtn");
            Assert.Equal("Confirm", m_Game.Label("PopupWnd/m_TitleLabel"));
            // Waits for the exceed flag on the client copy.
            Confirm(() => GData.PlayerParams.m_Equips[equip.lUniqueID].bExceedFlag);

            Assert.Equal("50", m_Game.Label("EquipExceedWnd/m_NextLVInfo"));
            Assert.True(equip.bExceedFlag);
            Assert.Equal(15, equip.nExceedATK);
            // The second copy of 2006 is used up, on the server and on the client.
            Assert.Null(Spare("ExceedMaterial"));
            Assert.False(GData.PlayerParams.m_Equips.ContainsKey(m_Fixture.Uid["ExceedMaterial"]));
            // Exceeding costs 1000 money.
            Assert.Equal(money - 1000, m_Player.Resources.money);

            // Closing the result brings the picker back under the window's one back handler; Back closes the window.
            Assert.True(wnd.m_ExceedSuccess.activeInHierarchy);
            m_Game.Touch("click EquipExceedWnd/m_ExceedSuccess");
            // The count is back where it was when the window opened, so closing the result left no
            // extra back handler behind.
            Assert.Equal(handlers, MainScreenControll.g_Instance.m_BackEvent.Count);
            m_Game.Touch("click MainScreen/m_DisAbleObj7");
            m_Game.Wait(() => EquipExceedWnd.g_Instance == null);
            // Once the window closes, no back handler is left.
            Assert.Empty(MainScreenControll.g_Instance.m_BackEvent);
        }

        [Fact]
        public void ExceedWithoutASpareCopyAsksForMaterials()
        {
            EquipExceedWnd wnd = Open<EquipExceedWnd>("m_EquipExceedBtn");
            // No other piece has the rank-five piece's rank, so its slot holds only the grayed picture.
            DB_EQUIP_DATA equip = Spare("RankFive");
            long money = m_Player.Resources.money;
            ClickEquip(wnd.m_SelectEquip, equip);
            m_Game.Touch("click EquipExceedWnd/m_OKBtn");
            Assert.Equal("Not enough materials.", m_Game.Label("PopupWnd/m_MessageLabel"));
            m_Game.Touch("click PopupWnd/m_ConfirmButton");

            Assert.False(equip.bExceedFlag);
            // The refused exceed spends no money.
            Assert.Equal(money, m_Player.Resources.money);
        }

        [Fact]
        public void SellGivesTheRanksPrice()
        {
            Open<EquipSellWnd>("m_EquipSellBtn");
            long money = m_Player.Resources.money;
            SelectEquip picker = Picker();
            ClickEquip(picker, Spare("Sell"));
            m_Game.Touch("click EquipSellWnd/m_SelectEquipWndTrans/SelectEquip/m_OKBtn");
            // The sell price shown for one rank 1 piece is 50, and the money rises by that same
            // amount.
            Assert.Equal("50", m_Game.Label("EquipSellWnd/m_Money"));
            m_Game.Touch("click EquipSellWnd/m_CheckOKBtn");
            Confirm(() => !GData.PlayerParams.m_Equips.ContainsKey(m_Fixture.Uid["Sell"]));

            Assert.Null(Spare("Sell"));
            Assert.Equal(money + 50, m_Player.Resources.money);
            // The main screen's money label follows the sale.
            Assert.Equal((money + 50).ToString(), m_Game.Label("MainScreen/m_MainMoney"));
        }

        [Fact]
        public void DisintegrationGivesMaterials()
        {
            EquipDisintegrationWnd wnd = Open<EquipDisintegrationWnd>("m_EquipBreakDownBtn");
            int handlers = MainScreenControll.g_Instance.m_BackEvent.Count;
            long money = m_Player.Resources.money;
            int shards = m_Player.Items.First(i => i.ItemID == 16001).Num;
            ClickEquip(Picker(), Spare("Disintegrate"));
            // The label shows the 100 money that the disintegration costs.
            Assert.Equal("100", m_Game.Label("EquipDisintegrationWnd/m_NeedCost"));
            m_Game.Touch("click EquipDisintegrationWnd/m_OKBtn");
            Confirm(() => !GData.PlayerParams.m_Equips.ContainsKey(m_Fixture.Uid["Disintegrate"]));

            Assert.True(wnd.m_DisintegrationSuccess.activeInHierarchy);
            Assert.Null(Spare("Disintegrate"));
            // Row 10201: two shards and one core for 100 money.
            Assert.Equal(shards + 2, m_Player.Items.First(i => i.ItemID == 16001).Num);
            // The client's item rows get the same two shards as the server's.
            Assert.Equal(shards + 2, GData.PlayerParams.m_Items.Values.First(i => i.ItemID == 16001).Num);
            Assert.Equal(money - 100, m_Player.Resources.money);

            // Closing the result brings the picker back under the window's one back handler; Back closes the window.
            m_Game.Touch("click EquipDisintegrationWnd/m_DisintegrationSuccess");
            Assert.Equal(handlers, MainScreenControll.g_Instance.m_BackEvent.Count);
            m_Game.Touch("click MainScreen/m_DisAbleObj7");
            m_Game.Wait(() => EquipDisintegrationWnd.g_Instance == null);
            Assert.Empty(MainScreenControll.g_Instance.m_BackEvent);
        }

        /// <summary>The active picker that was opened last.</summary>
        SelectEquip Picker()
        {
            // Takes the last active SelectEquip that FindObjectsOfType returns. Last throws when
            // none is active.
            return UnityEngine.Object.FindObjectsOfType<SelectEquip>().Last(p => p.gameObject.activeInHierarchy);
        }
    }
}
