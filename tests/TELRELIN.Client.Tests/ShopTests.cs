/*
 * UI-level xUnit tests that drive the game client through a Game harness. They log a player in,
 * send touch scripts such as "click <path>" and "wait <seconds>", poll conditions with Wait, and
 * read on-screen labels. Many checks compare two views of one effect: the client's
 * GData.PlayerParams and the server-side Player model. ShopTests share one player through
 * ShopFixture, so effects pile up from test to test, and each test reads counts before acting and
 * asserts differences. ReleaseChapterTests builds its own Game in a using block.
 */
using System;
using System.Linq;
using GameServer;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;
using Xunit;

namespace TELRELIN.Client.Tests
{
    /// <summary>One player with what the quests give, and the cores, shards and free points the server gives it, logged in again.</summary>
    public sealed class ShopFixture : IDisposable
    {
        /// <summary>
        /// The one Game behind every ShopTests test. xUnit builds the fixture once for the class
        /// and disposes it after the last test, which ends this Game.
        /// </summary>
        public readonly Game Game = new Game();

        public ShopFixture()
        {
            Game.Login("Shopper");
            Game.ClaimQuests();
            Player p = Game.Player;
            // The goods go onto the server-side Player after the first login, and the Login() at
            // the end brings them into the client. The amounts fit the exchange test: 16002 starts
            // at 6 and one trade takes 2. 16001 starts at 5, exactly the 5/5 the equipment recipe
            // needs, which leaves 0.
            ShopGoods.AddItem(p, 16002, 6);
            ShopGoods.AddItem(p, 16001, 5);
            // 1000 free points cover the ten-hero draw, which its test expects to cost 300.
            p.FreePoints = 1000;
            Game.Login();
        }

        /// <summary>
        /// Reads Game.Player on every access, so it follows later logins.
        /// </summary>
        public Player Player { get { return Game.Player; } }

        public void Dispose() { Game.Dispose(); }
    }

    public class ShopTests : IClassFixture<ShopFixture>
    {
        readonly ShopFixture m_Fixture;
        readonly Game m_Game;

        /// <summary>
        /// xUnit builds a new ShopTests for each test, so this constructor runs before every test
        /// while the fixture and its Game stay the same.
        /// </summary>
        public ShopTests(ShopFixture fixture)
        {
            m_Fixture = fixture;
            m_Game = fixture.Game;
            // Each test starts on the main screen: what the last one opened goes.
            foreach (BaseWnd wnd in GData.m_MainPanel.GetComponentsInChildren<BaseWnd>(true))
                UnityEngine.Object.Destroy(wnd.gameObject);
            // Passing true also finds inactive windows and popups, so hidden ones left by an
            // earlier test are removed too.
            foreach (PopupWnd popup in GData.m_MainPanel.GetComponentsInChildren<PopupWnd>(true))
                UnityEngine.Object.Destroy(popup.gameObject);
            // Object.Destroy only removes objects at the end of the current frame, so this short
            // wait lets them go before a test looks for windows or touches anything.
            m_Game.Touch("wait 0.1");
        }

        /// <summary>Opens the bag and touches the cell that holds the item.</summary>
        void SelectItem(uint itemId)
        {
            // The pause lets the caller's last touch settle before g_Instance decides whether the
            // bag button must be pressed.
            m_Game.Touch("wait 0.5");
            // When the bag is still open, as on a second selection within one test, the open bag
            // is searched directly.
            if (ItemWnd.g_Instance == null)
            {
                m_Game.Touch("click m_ItemButton");
                m_Game.Wait(() => ItemWnd.g_Instance != null && ItemWnd.g_Instance.gameObject.activeInHierarchy);
            }
            // Without true, GetComponentsInChildren skips inactive cells. First throws when no
            // active cell holds the item, so a missing item fails the test here rather than at a
            // later click.
            ItemUnit cell = ItemWnd.g_Instance.GetComponentsInChildren<ItemUnit>().First(u => u.m_DBItem != null && u.m_DBItem.ItemID == itemId && u.gameObject.activeInHierarchy);
            // PathOf turns the cell into the path string the click script needs.
            m_Game.Touch("click " + Game.PathOf(cell));
        }

        /// <summary>
        /// Client-side count: sums Num over every client item row with that ID, so a stack split
        /// over rows counts whole. An item not held gives 0, because Sum of nothing is 0.
        /// </summary>
        internal static int Owned(uint itemId)
        {
            return GData.PlayerParams.GetItemList().Where(i => i.ItemID == itemId).Sum(i => i.Num);
        }

        [Fact]
        public void ABoxOpensIntoItsContents()
        {
            SelectItem(19001);
            Assert.Equal("Snack Box", m_Game.Label("ItemWnd/m_ItemNameLabel"));
            Assert.Equal("Open", m_Game.Label("ItemWnd/m_UseButtonLabel"));
            long money = GData.PlayerParams.m_lMoney;
            int snacks = Owned(13001);
            m_Game.Touch("click ItemWnd/m_UseItemBtn");
            m_Game.Touch("click PopupWnd/m_ConfirmButton");
            // Waiting for the box count to reach 0 marks the server's answer as applied; the
            // assertions below read state only after it.
            m_Game.Wait(() => Owned(19001) == 0);

            // The contents popup shows a stack of 2, matching the +2 snacks and +100 money checked
            // against the counts taken before opening.
            Assert.Equal("2", m_Game.Label("PopupWnd/m_UnitsGrid/ItemUnit/m_Num"));
            Assert.Equal(snacks + 2, Owned(13001));
            Assert.Equal(money + 100, GData.PlayerParams.m_lMoney);
            // The server-side Player must hold no row for the box at all, not just a row with 0.
            Assert.DoesNotContain(m_Fixture.Player.Items, i => i.ItemID == 19001);
        }

        [Fact]
        public void AnEnergyDrinkFromTheTownShopFillsStaminaPastTheCap()
        {
            OpenShopMenu();
            m_Game.Touch("click SelectCocWnd/m_CocWndBtn");
            SelectCommodity("Energy Drink");
            m_Game.Touch("click CommodityInfoWnd/m_ConfirmButton");
            m_Game.Touch("click PopupWnd/m_ConfirmButton");
            // Waiting for the count of 14501 to reach 2 shows the purchase landed before the bag
            // is opened.
            m_Game.Wait(() => Owned(14501) == 2);
            m_Game.Touch("click MainScreen/m_DisAbleObj6");

            SelectItem(14501);
            m_Game.Touch("click ItemWnd/m_UseItemBtn");
            m_Game.Touch("click PopupWnd/m_ConfirmButton");
            // Using one drink drops the count to 1; the wait stands in for a fixed sleep on the
            // server's reply.
            m_Game.Wait(() => Owned(14501) == 1);

            // The drink's stamina over the cap is kept as bonus stamina, on the screen and after a new login.
            Assert.Equal("AP +20", m_Game.Label("PopupWnd/m_MessageLabel"));
            // Worked: the label shows stamina with the bonus over the cap, 21 + 20 = 41 over 21.
            // The server keeps this as ap 21 and nBonusap 20.
            m_Game.Wait(() => m_Game.Label("MainScreen/m_MainAP") == "41/21");
            Assert.Equal(21, m_Fixture.Player.Resources.ap);
            Assert.Equal(20, m_Fixture.Player.Resources.nBonusap);
            // A fresh login rebuilds the screen from the server, so seeing 41/21 again shows the
            // bonus was stored, not only drawn.
            m_Game.Login();
            m_Game.Wait(() => m_Game.Label("MainScreen/m_MainAP") == "41/21");
        }

        [Fact]
        public void FragmentsCombineAndTooFewGetTheMessage()
        {
            SelectItem(22001);
            int snacks = Owned(13001);
            m_Game.Touch("click ItemWnd/m_UseItemBtn");
            m_Game.Touch("click PopupWnd/m_ConfirmButton");
            // After the combine one fragment is left, which the second attempt below finds too
            // few.
            m_Game.Wait(() => Owned(22001) == 1);

            Assert.Equal("1", m_Game.Label("PopupWnd/m_UnitsGrid/ItemUnit/m_Num"));
            Assert.Equal(snacks + 1, Owned(13001));
            // Single also requires the server to keep the snack in exactly one row holding the
            // same total as the client.
            Assert.Equal(snacks + 1, m_Fixture.Player.Items.Single(i => i.ItemID == 13001).Num);
            // The result popup is closed first. The bag stays open, so the next SelectItem skips
            // the bag button.
            m_Game.Touch("click PopupWnd/m_ConfirmButton");

            SelectItem(22001);
            m_Game.Touch("click ItemWnd/m_UseItemBtn");
            // The label is read right after the touch, with no confirm or wait, so the refusal
            // must come from the use button alone.
            Assert.Equal("Not enough fragments.", m_Game.Label("PopupWnd/m_MessageLabel"));
        }

        [Fact]
        public void AnItemJumpsToWhereItIsFound()
        {
            SelectItem(18100);
            m_Game.Touch("click ItemWnd/m_FindItemBtn");
            m_Game.Wait(() => FindItemStageWnd.g_Instance != null && FindItemStageWnd.g_Instance.gameObject.activeInHierarchy);
            // The bag is only hidden while the stage finder shows; its g_Instance is still set,
            // since reading its gameObject would fail otherwise.
            Assert.False(ItemWnd.g_Instance.gameObject.activeSelf);
        }

        void OpenGacha()
        {
            // Opens the draw shop from the main screen and waits until its window is up and
            // active.
            m_Game.Touch("click m_DrawBtnVer3");
            m_Game.Wait(() => ShopWnd.g_Instance != null && ShopWnd.g_Instance.gameObject.activeInHierarchy);
        }

        [Fact]
        public void TenHeroDrawsAndOneGearDrawLandInTheLists()
        {
            OpenGacha();
            Assert.Equal("Hero draw", m_Game.Label("ShopWnd/m_ActivityTitle"));
            Assert.Equal("300", m_Game.Label("ShopWnd/m_CoinTenLabel"));
            int heroes = GData.PlayerParams.m_Heros.Count;
            long free = GData.PlayerParams.GetFreePoint();
            m_Game.Touch("click ShopWnd/m_LotteryTen");
            m_Game.Touch("click PopupWnd/m_ConfirmButton");
            // MakeHeroWnd appearing marks the draw's result; the counts below compare with those
            // taken before.
            m_Game.Wait(() => MakeHeroWnd.g_Instance != null);

            // A ten-draw adds 11 heroes on both the client and server lists and costs 300 free
            // points: from 1000, the balance would be 700.
            Assert.Equal(heroes + 11, GData.PlayerParams.m_Heros.Count);
            Assert.Equal(heroes + 11, m_Fixture.Player.Heroes.Count);
            Assert.Equal(free - 300, GData.PlayerParams.GetFreePoint());

            OpenGacha();
            // The title check after this touch confirms the page is the gear draw.
            m_Game.Touch("click m_PageGrid/ShopPageObj(Clone)#2");
            Assert.Equal("Gear draw", m_Game.Label("ShopWnd/m_ActivityTitle"));
            long money = GData.PlayerParams.m_lMoney;
            // A gear draw may give equipment or items, so the count adds equipment entries and all
            // item units, and only a rise is asserted.
            int owned = GData.PlayerParams.m_Equips.Count + GData.PlayerParams.GetItemList().Sum(i => i.Num);
            m_Game.Touch("click ShopWnd/m_LotteryOne");
            m_Game.Touch("click PopupWnd/m_ConfirmButton");
            m_Game.Wait(() => MakeItemWnd.g_Instance != null);

            // One gear draw costs 500 money.
            Assert.Equal(money - 500, GData.PlayerParams.m_lMoney);
            Assert.True(GData.PlayerParams.m_Equips.Count + GData.PlayerParams.GetItemList().Sum(i => i.Num) > owned);
        }

        [Fact]
        public void ATapOnTheDarkOpeningOfAHeroDrawSkipsItOnce()
        {
            OpenGacha();
            m_Game.Touch("click ShopWnd/m_LotteryOne");
            m_Game.Touch("click PopupWnd/m_ConfirmButton");
            m_Game.Wait(() => MakeHeroWnd.g_Instance != null);
            // The short wait reaches the dark opening before the tap; the 3-second wait lets the
            // rest play out.
            m_Game.Touch("wait 0.3");
            m_Game.Touch("click m_MakeHeroAnim/m_BlackBG");
            m_Game.Touch("wait 3");

            // The skip lights the machine's four small lamps; the opening that it cut short lights none more.
            Assert.Equal(4, MakeHeroWnd.g_Instance.GetComponentsInChildren<Transform>(true).Count(t => t.name == "sys_light0(Clone)"));
        }

        [Fact]
        public void TheOddsShowPerRankAndPerPiece()
        {
            OpenGacha();
            m_Game.Touch("click ShopWnd/m_ProbabilityBtn");
            m_Game.Wait(() => Probability.g_Instance != null && Probability.g_Instance.gameObject.activeInHierarchy);
            Assert.Equal("60.00%", m_Game.Label("Probability/m_RankProbLabels0"));
            Assert.Equal("40.00%", m_Game.Label("Probability/m_RankProbLabels1"));
            // Hero draw odds are two ranks at 60% and 40%, and this page shows no equipment
            // button.
            Assert.False(Probability.g_Instance.m_EquipBtn.activeSelf);

            m_Game.Touch("click Probability/m_CloseBtn");
            // g_Instance is checked right after the close touch with no wait, so closing must take
            // the window away at once.
            Assert.Null(Probability.g_Instance);
            m_Game.Touch("click m_PageGrid/ShopPageObj(Clone)#2");
            m_Game.Touch("click ShopWnd/m_ProbabilityBtn");
            m_Game.Wait(() => Probability.g_Instance != null && Probability.g_Instance.gameObject.activeInHierarchy);
            // On the gear page the first rank's odds are 35%; the item button then opens the
            // per-item list.
            Assert.Equal("35.00%", m_Game.Label("Probability/m_RankProbLabels0"));
            m_Game.Touch("click Probability/m_ItemBtn");
            m_Game.Wait(() => Probability.g_Instance.m_ItemProbability.gameObject.activeInHierarchy);
            ItemUnit snack = Probability.g_Instance.m_ItemProbability.GetComponentsInChildren<ItemUnit>().First(u => u.m_ItemXml != null && u.m_ItemXml.id == 13001);
            // The label holds name and odds on two lines inside its color markup, so the whole
            // string is compared.
            Assert.Equal("[FFF3DF]Hero Snack\n40.00%[-]", snack.m_SelectLabel.text);
        }

        [Fact]
        public void TheDrawNoteShowsItsText()
        {
            OpenGacha();
            m_Game.Touch("click ShopWnd/m_NoteBtn");
            m_Game.Wait(() => NoteWnd.g_Instance != null && NoteWnd.g_Instance.gameObject.activeInHierarchy);
            // StartsWith fixes only the opening of the note text.
            Assert.StartsWith("Notice on draws", m_Game.Label("NoteWnd/m_ContentLabel"));
        }

        /// <summary>The buy button of the product row with that name in the open top-up window.</summary>
        void Buy(string product)
        {
            // Showing finds the path of the row in the named grid that shows the product name; the
            // buy button sits under it.
            m_Game.Touch("click " + m_Game.Showing(product, "m_ChargeObjAreaGrid") + "/m_BuyBtn");
            m_Game.Touch("wait 0.2");
        }

        [Fact]
        public void ATopUpSetsTheCapThenTheStoreAnswersUnpaidAndNoPointsCome()
        {
            m_Game.Touch("click m_ShopBtnVer3");
            m_Game.Wait(() => ChargeWnd.g_Instance != null && ChargeWnd.g_Instance.gameObject.activeInHierarchy);
            // A buy needs the purchaser, so the test waits for Purchaser.Instance as well as the
            // window.
            m_Game.Wait(() => Purchaser.Instance != null);
            // The products are compared in the order the window lists them.
            Assert.Equal(new[] { "Small pouch", "Large chest" }, ChargeWnd.g_Instance.GetComponentsInChildren<ChargeObj>().Select(o => o.m_nameLabel.text));
            long points = GData.PlayerParams.GetPoint();

            Buy("Small pouch");
            // With no monthly limit set, the first buy opens the limit warning.
            Assert.True(ChargeWnd.g_Instance.m_WarmingWnd.activeSelf);
            m_Game.Touch("click ChargeWnd/m_LimitBtn0");
            m_Game.Wait(() => !ChargeWnd.g_Instance.m_WarmingWnd.activeSelf);
            // Picking the first limit option closes the warning and leaves exactly one iabLimit
            // row on the server, with cType 0.
            Assert.Equal(0, m_Fixture.Player.Rows<DB_IABLIMIT_DATA>("iabLimit").Single().cType);

            Buy("Small pouch");
            m_Game.Touch("wait 1");
            // After the store answers unpaid, the click lock is released and the points stay
            // unchanged on both client and server.
            Assert.False(PurchaserExt.click_lock);
            Assert.Equal(points, GData.PlayerParams.GetPoint());
            Assert.Equal(points, m_Fixture.Player.Points);

            Buy("Large chest");
            // The large chest is refused under the limit chosen above.
            Assert.Equal("This would pass your monthly spending limit.", m_Game.Label("PopupWnd/m_MessageLabel"));
        }

        /// <summary>The shop's cell that sells that article, then its info window.</summary>
        void SelectCommodity(string name)
        {
            // Built as a function so every call searches the current cells afresh. It matches an
            // item cell by name or an equipment cell by its equipment's name, and returns null
            // while the shop window is missing or the article is not yet shown.
            Func<CommodityUnit> cell = () => CocWnd.g_Instance == null ? null : CocWnd.g_Instance.GetComponentsInChildren<CommodityUnit>().FirstOrDefault(u => u.GetComponentsInChildren<ItemUnit>().Any(i => i.m_ItemXml != null && i.m_ItemXml.pName == name)
                || u.GetComponentsInChildren<EquipUnit>().Any(e => e.m_DBEquipData != null && e.m_DBEquipData.EquipData.pName == name));
            m_Game.Wait(() => cell() != null);
            // cell() runs again here, so the click uses the cell present now rather than one found
            // during the wait.
            m_Game.Touch("click " + Game.PathOf(cell()));
            m_Game.Wait(() => CommodityInfoWnd.g_Instance != null);
        }

        [Fact]
        public void TheTownShopSellsForGoldAndTooLittleFameGetsTheMessage()
        {
            OpenShopMenu();
            m_Game.Touch("click SelectCocWnd/m_CocWndBtn");
            SelectCommodity("Hero Snack");
            Assert.Equal("Shop", m_Game.Label("CocWnd/m_Title"));
            // The restock button reads 5/5 before anything is bought.
            Assert.Equal("Restock 5/5", m_Game.Label("CocWnd/m_RefreshBtnLabel"));
            Assert.Equal("Hero Snack", m_Game.Label("CommodityInfoWnd/m_CommodityName"));
            long money = GData.PlayerParams.m_lMoney;
            int snacks = Owned(13001);
            m_Game.Touch("click CommodityInfoWnd/m_ConfirmButton");
            Assert.Equal("Buy Hero Snack for 300 Gold?", m_Game.Label("PopupWnd/m_MessageLabel"));
            m_Game.Touch("click PopupWnd/m_ConfirmButton");
            // One article costs 300 Gold and gives 5 snacks.
            m_Game.Wait(() => Owned(13001) == snacks + 5);

            Assert.Equal(money - 300, GData.PlayerParams.m_lMoney);
            Assert.Equal(money - 300, m_Fixture.Player.Resources.money);
            // The server marks commodity row 1 as purchased, and the shop then shows the snack
            // cell as Sold.
            Assert.True(m_Fixture.Player.Rows<DB_COMMODITY_DATA>("commodities").Single(g => g.xID == 1).purchased);
            m_Game.Wait(() => CocWnd.g_Instance.GetComponentsInChildren<ItemUnit>().Any(i => i.m_ItemXml != null && i.m_ItemXml.id == 13001 && i.m_SelectLabel.text == "Sold"));

            SelectCommodity("Flower");
            Assert.Equal("A gift: raises Hero 1's affection by 5, any other hero's by 1.", m_Game.Label("CommodityInfoWnd/m_ItemComment"));
            m_Game.Touch("click CommodityInfoWnd/m_ConfirmButton");
            Assert.Equal("Not enough fame.", m_Game.Label("PopupWnd/m_MessageLabel"));
            // Confirm closes the refusal popup and Cancel closes the info window, so the next
            // SelectCommodity starts from the shop list.
            m_Game.Touch("click PopupWnd/m_ConfirmButton");
            m_Game.Touch("click CommodityInfoWnd/m_CancelButton");

            // The equipment article shows its name and the profession it is for.
            SelectCommodity("Equip 1");
            Assert.Equal("Equip 1", m_Game.Label("CommodityInfoWnd/m_CommodityName"));
            Assert.Equal("For Warrior only", m_Game.Label("CommodityInfoWnd/m_EquipComment"));
            m_Game.Touch("click CommodityInfoWnd/m_CancelButton");
        }

        [Fact]
        public void TheGuildStoreSellsForGuildCoins()
        {
            m_Game.Touch("click m_TownBtnVer3");
            m_Game.Wait(() => TownMain.g_Instance != null && TownMain.g_Instance.gameObject.activeInHierarchy);
            m_Game.Touch("click " + m_Game.Showing("Guild", "m_BuildingsTransform"));
            // The join window is only usable once its ranking grid has rows.
            m_Game.Wait(() => GuildJoinWnd.g_Instance != null && GuildJoinWnd.g_Instance.m_RankingGuildJoinUnitsGrid.transform.childCount > 0);
            m_Game.Touch("click " + m_Game.Showing("Silver Hawks", "m_RankingGuildJoinUnitsGrid"));
            m_Game.Touch("click PopupWnd/m_ConfirmButton");
            // Joining swaps the join window for the guild's main window; both conditions are
            // waited on.
            m_Game.Wait(() => GuildJoinWnd.g_Instance == null && GuildMain.g_Instance != null);
            DB_GUILD_MEMBER_DATA member = m_Fixture.Player.Rows<DB_GUILD_MEMBER_DATA>("guildMember").Single();
            // The coins are set on the server's member row, and the same object is read again
            // after the buy. The later check therefore relies on Rows handing back the row the
            // server updates. Worked: 100 - 30 = 70.
            member.currency = 100;

            m_Game.Touch("wait 0.5");
            // The guild window button that leads to the store, as the title check after
            // SelectCommodity confirms.
            m_Game.Touch("click GuildMain/m_Buttons8");
            SelectCommodity("Rank Stone 1");
            Assert.Equal("Guild store", m_Game.Label("CocWnd/m_Title"));
            const string stoneText = "A rank-1 trophy stone from awards and shops; nothing uses it up.";
            Assert.Equal(stoneText, m_Game.Label("CommodityInfoWnd/m_ItemComment"));
            int stones = Owned(12001);
            m_Game.Touch("click CommodityInfoWnd/m_ConfirmButton");
            Assert.Equal("Buy Rank Stone 1 for 30 Guild coins?", m_Game.Label("PopupWnd/m_MessageLabel"));
            m_Game.Touch("click PopupWnd/m_ConfirmButton");
            m_Game.Wait(() => Owned(12001) == stones + 1);

            Assert.Equal(70, member.currency);
            // The label follows the server's change, so it is waited on rather than read at once.
            m_Game.Wait(() => m_Game.Label("CocWnd/m_GuildCurrencyValue") == "70");

            // The bag says the same and offers no limit break, which does not take the stone.
            m_Game.Touch("click MainScreen/m_DisAbleObj6");
            SelectItem(12001);
            Assert.Equal(stoneText, m_Game.Label("ItemWnd/m_ItemCommonLabel"));
            Assert.Equal("Use", m_Game.Label("ItemWnd/m_UseButtonLabel"));
        }

        /// <summary>From the town's shop building to the shop menu.</summary>
        void OpenShopMenu()
        {
            m_Game.Touch("click m_TownBtnVer3");
            m_Game.Wait(() => TownMain.g_Instance != null && TownMain.g_Instance.gameObject.activeInHierarchy);
            // Showing finds the town building labelled Shop.
            m_Game.Touch("click " + m_Game.Showing("Shop", "m_BuildingsTransform"));
            m_Game.Wait(() => SelectCocWnd.g_Instance != null);
            // A short settle before the menu's buttons are touched.
            m_Game.Touch("wait 0.2");
        }

        [Fact]
        public void AnExchangeTradesItemsAndMissingOnesGetTheMessage()
        {
            OpenShopMenu();
            m_Game.Touch("click SelectCocWnd/m_SwitchCommodityBtn");
            // Waits until at least one offer has its data, not just until the window exists.
            m_Game.Wait(() => SwitchCommodityWnd.g_Instance != null && SwitchCommodityWnd.g_Instance.GetComponentsInChildren<SwitchUnit>().Any(u => u.SwitchData != null));
            Assert.Equal("What would you like to trade?", m_Game.Label("SwitchCommodityWnd/m_DialogLabel"));
            // The first offer is group 1's; its recipes 1 and 2 stand in that order.
            SwitchUnit offer = TouchScreen.Find("m_SwitchUnitTrans0/SwitchUnit").GetComponent<SwitchUnit>();
            Assert.Equal(1u, offer.SwitchData.uGroupID);
            // The offer reads 3 left today; after one trade, the server's group 1 row holds nNum
            // 2.
            Assert.Equal("3 left today", offer.m_Number.text);
            m_Game.Touch("click m_SwitchUnitTrans0/SwitchUnit");
            int cores = Owned(16002), stones = Owned(12002);
            // SwitchFeedUnit#1 is the first recipe, which costs two of 16002 for one Rank Stone 2.
            m_Game.Touch("click SwitchFeedUnit#1/m_SwitchBtn");
            Assert.Equal("Trade for Rank Stone 2x1?", m_Game.Label("PopupWnd/m_MessageLabel"));
            m_Game.Touch("click PopupWnd/m_ConfirmButton");
            m_Game.Wait(() => Owned(12002) == stones + 1);

            // Worked: with the fixture's 6 and no earlier trade, 6 - 2 = 4 on both client and
            // server.
            Assert.Equal(cores - 2, Owned(16002));
            Assert.Equal(cores - 2, m_Fixture.Player.Items.Single(i => i.ItemID == 16002).Num);
            Assert.Equal(2, m_Fixture.Player.Rows<DB_SWITCH_COMMODITY_DATA>("switchCommodity").Single(r => r.uGroupID == 1).nNum);
            m_Game.Touch("click PopupWnd/m_ConfirmButton");
            // The second recipe needs items the player lacks, so only the message comes.
            m_Game.Touch("click SwitchFeedUnit#2/m_SwitchBtn");
            Assert.Equal("You lack the items for this trade.", m_Game.Label("PopupWnd/m_MessageLabel"));
            m_Game.Touch("click PopupWnd/m_ConfirmButton");

            // Back to the offers: group 2's equipment offer shows its name, profession and recipe, and trades.
            m_Game.Touch("click MainScreen/m_DisAbleObj7");
            m_Game.Touch("click m_SwitchUnitTrans1/SwitchUnit");
            Assert.Equal("Equip 1", m_Game.Label("m_CommodityInformation/m_AwardName"));
            Assert.Equal("For Warrior only", m_Game.Label("m_CommodityInformation/m_EquipComment"));
            ItemUnit shards = TouchScreen.Find("SwitchFeedUnit/m_NeedItemGrid/ItemUnit").GetComponent<ItemUnit>();
            Assert.Equal(16001u, shards.m_DBItem.ItemID);
            // The count label shows held over needed, 5/5, each part in its own color markup.
            Assert.Equal("[07F83B]5[-][000000]/5[-]", shards.m_Num.text);
            // Equipment is counted by ID 2001 and rank 2 on both sides, so only a new matching
            // piece raises the count.
            int equips = m_Fixture.Player.Equips.Count(e => e.uEquipID == 2001 && e.cRank == 2);
            m_Game.Touch("click SwitchFeedUnit/m_SwitchBtn");
            Assert.Equal("Trade for Equip 1x1?", m_Game.Label("PopupWnd/m_MessageLabel"));
            m_Game.Touch("click PopupWnd/m_ConfirmButton");
            // The trade takes all 5, so waiting for 0 marks the reply; the server then drops the
            // row entirely.
            m_Game.Wait(() => Owned(16001) == 0);

            Assert.Equal(equips + 1, m_Fixture.Player.Equips.Count(e => e.uEquipID == 2001 && e.cRank == 2));
            Assert.Equal(equips + 1, GData.PlayerParams.m_Equips.Values.Count(e => e.uEquipID == 2001 && e.cRank == 2));
            Assert.DoesNotContain(m_Fixture.Player.Items, i => i.ItemID == 16001);
            m_Game.Touch("click PopupWnd/m_ConfirmButton");
        }

        [Fact]
        public void SoulStonesBecomeAHerosSealsAndNoneChosenGetsTheMessage()
        {
            OpenShopMenu();
            m_Game.Touch("click SelectCocWnd/m_SwitchFragmentBtn");
            // Waits until Hero 1001 shows, since the hero list fills after the window opens.
            m_Game.Wait(() => FragmentWnd.g_Instance != null && FragmentWnd.g_Instance.GetComponentsInChildren<HeroUnit>().Any(u => u.m_DBHeroData != null && u.m_DBHeroData.heroID == 1001));
            m_Game.Touch("click " + m_Game.Showing("Hero 1", "m_Grid"));
            m_Game.Touch("wait 0.2");
            int stones = Owned(14901), seals = Owned(14001);
            Assert.Equal("Held: " + stones, m_Game.Label("FragmentWnd/m_FragmentNumLabel"));
            // With the counter still at 0, OK only brings the message.
            m_Game.Touch("click FragmentWnd/m_OkButton");
            Assert.Equal("Choose how many to exchange.", m_Game.Label("PopupWnd/m_MessageLabel"));
            m_Game.Touch("click PopupWnd/m_ConfirmButton");

            m_Game.Touch("click FragmentWnd/m_CounterPlusButton");
            m_Game.Touch("click FragmentWnd/m_CounterPlusButton");
            // Two presses set the counter to 2.
            m_Game.Touch("click FragmentWnd/m_OkButton");
            m_Game.Wait(() => Owned(14001) == seals + 2);
            // Worked: 2 stones become 2 seals, one for one, on client and server.
            Assert.Equal(stones - 2, Owned(14901));
            Assert.Equal(stones - 2, m_Fixture.Player.Items.Single(i => i.ItemID == 14901).Num);
            Assert.Equal("Held: " + (seals + 2), m_Game.Label("FragmentWnd/m_NowGetNumLabel"));
            m_Game.Touch("click PopupWnd/m_ConfirmButton");
        }

        void OpenPacks()
        {
            m_Game.Touch("click m_ActivityPurchaseBtn");
            // Waits for exactly the three pack rows whose titles the test below checks.
            m_Game.Wait(() => ActivityPurchaseWnd.g_Instance != null && ActivityPurchaseWnd.g_Instance.GetComponentsInChildren<ActivityPurchaseUnit>().Length == 3);
        }

        [Fact]
        public void ALimitedPackIsBoughtOnceForPoints()
        {
            OpenPacks();
            Assert.Equal(new[] { "Limited packs", "Rank Stone 2", "Hero Snack" },
                ActivityPurchaseWnd.g_Instance.GetComponentsInChildren<ActivityPurchaseUnit>().Select(u => u.m_TitleName.text));
            // Without points (the store answers every top-up unpaid) the buy gets the message.
            m_Game.Touch("click ActivityPurchaseUnit#2/m_PurchaseBtn");
            m_Game.Wait(() => CommodityInfoWnd.g_Instance != null);
            m_Game.Touch("click CommodityInfoWnd/m_ConfirmButton");
            Assert.Equal("Not enough points for this pack.", m_Game.Label("PopupWnd/m_MessageLabel"));
            m_Game.Touch("click PopupWnd/m_ConfirmButton");
            // The refused buy leaves no purchase row on the server.
            Assert.Empty(m_Fixture.Player.Rows<DB_ACTIVITY_PURCHASE_DATA>("activityPurchases"));

            // The points of a paid top-up, which the server gives, come with the next login.
            m_Fixture.Player.Points = 1000;
            // Points set on the server reach the client only at the next login, so OpenPacks runs
            // again afterwards.
            m_Game.Login();
            OpenPacks();
            // The pack is taken now so its buy mask can be read after the purchase.
            ActivityPurchaseUnit pack = TouchScreen.Find("ActivityPurchaseUnit#2").GetComponent<ActivityPurchaseUnit>();
            long points = m_Fixture.Player.Points;
            int stones = Owned(12002);
            m_Game.Touch("click ActivityPurchaseUnit#2/m_PurchaseBtn");
            m_Game.Wait(() => CommodityInfoWnd.g_Instance != null);
            m_Game.Touch("click CommodityInfoWnd/m_ConfirmButton");
            Assert.Equal("Buy Rank Stone 2 for 50 points?", m_Game.Label("PopupWnd/m_MessageLabel"));
            m_Game.Touch("click PopupWnd/m_ConfirmButton");
            // Worked: 50 points buy 2 Rank Stone 2, so a balance of 1000 ends at 950.
            m_Game.Wait(() => Owned(12002) == stones + 2);
            m_Game.Touch("wait 0.2");
            // The rewards popup shows a single unit for the pack.
            Assert.Single(PopupWnd.g_Instance.m_UnitsGrid.GetComponentsInChildren<ItemUnit>());
            m_Game.Touch("click PopupWnd/m_ConfirmButton");
            // The buy mask now covers the pack, and the server keeps exactly one purchase row.
            Assert.True(pack.m_BuyMask.activeSelf);
            Assert.Equal(points - 50, m_Fixture.Player.Points);
            Assert.Equal(points - 50, GData.PlayerParams.GetPoint());
            Assert.Single(m_Fixture.Player.Rows<DB_ACTIVITY_PURCHASE_DATA>("activityPurchases"));
        }
    }

    /// <summary>The release chapter's award, on a player of its own: the battles to its stage spend the stamina and raise
    /// the level that the shop's energy drink test counts on.</summary>
    public class ReleaseChapterTests
    {
        [Fact]
        public void AClearedReleaseChapterShowsItsRewardsAndTheClaimGivesThem()
        {
            // The using block disposes this Game when the test ends, pass or fail.
            using (Game game = new Game())
            {
                game.Login();
                // Before the award's stage is cleared, the activity button shows the chapter's rewards and the stage to clear.
                game.Touch("click m_ActivityBtnVer3");
                // Waits for exactly the three award rows compared below.
                game.Wait(() => ReleaseChapterAwardWnd.g_Instance != null && ReleaseChapterAwardWnd.g_Instance.GetComponentsInChildren<ReleaseChapterAwardUnit>().Length == 3);
                Assert.Equal(new[] { "Chapter 1 released", "Rank Stone 1", "Hero Snack" },
                    ReleaseChapterAwardWnd.g_Instance.GetComponentsInChildren<ReleaseChapterAwardUnit>().Select(u => u.m_TitleName.text));
                Assert.Equal("Clear Main 1 stage 2 while the chapter event runs.", ReleaseChapterAwardWnd.g_Instance.GetComponentsInChildren<ReleaseChapterAwardUnit>()[0].m_Comment.text);
                game.Touch("click ReleaseChapterAwardWnd/m_ExitBtn");

                // Main 1 stage 2, the award's stage, won: its win releases chapter 1, which the main screen offers.
                BattleTests.WinNextStage(game);
                BattleTests.WinNextStage(game);
                // After the second win, the server holds a map row with uMapXID 102.
                Assert.Contains(game.Player.Rows<DB_MAP_DATA>("maps"), m => m.uMapXID == 102);
                game.Touch("click MainScreen/m_DisAbleObj6");
                // The popup comes after the touch, so its label is waited for before reading.
                game.Wait(() => TouchScreen.Find("PopupWnd/m_MessageLabel") != null);
                Assert.Equal("A chapter reward is waiting.", game.Label("PopupWnd/m_MessageLabel"));
                // The client holds 1 for the pending chapter until the claim.
                Assert.Equal(1, GData.PlayerParams.m_ReleaseActivityChapter);

                int stones = ShopTests.Owned(12001);
                game.Touch("click PopupWnd/m_ConfirmButton");
                // The claim is done when the pending chapter drops to 0 and three Rank Stone 1
                // arrive; both are waited on together.
                game.Wait(() => GData.PlayerParams.m_ReleaseActivityChapter == 0 && ShopTests.Owned(12001) == stones + 3);
                game.Touch("wait 0.2");
                // The rewards popup shows both items of the award.
                Assert.Equal(2, PopupWnd.g_Instance.m_UnitsGrid.GetComponentsInChildren<ItemUnit>().Length);
                // The server records the claim as ReleaseChapterTaken 1 and holds the stones in
                // one row.
                Assert.Equal(1, game.Player.Value("ReleaseChapterTaken"));
                Assert.Equal(stones + 3, game.Player.Items.Single(i => i.ItemID == 12001).Num);
            }
        }
    }
}
