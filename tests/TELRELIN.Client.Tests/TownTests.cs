/*
 * UI tests that drive the game client through scripted touches and waits, then check both the
 * client's copy of the player (GData.PlayerParams) and the server's record of that player
 * (Game.Server.State, Player rows), so that each action is shown to reach both sides. LoggedIn
 * logs in as Tess and supplies the helpers. FriendTests share one LoggedIn through IClassFixture,
 * so state left by one of its tests is still there for the next. TownTests and TechTests build a
 * new LoggedIn for every test, because xUnit makes a new class instance per test, and dispose it
 * afterwards. BuildingFixture prepares Bea's account once, and the BuildingTests constructor logs
 * in again so that each test starts from the main screen.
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
    /// <summary>One login for a test class; the stand-in's own players are there to be friends with.</summary>
    public class LoggedIn : IDisposable
    {
        /// <summary>
        /// Owns the client session for the fixture's lifetime; Dispose hands it back to
        /// Game.Dispose.
        /// </summary>
        public readonly Game Game = new Game();
        public LoggedIn() { Game.Login("Tess"); }
        public void Dispose() { Game.Dispose(); }

        /// <summary>
        /// Reads the server's record, not the client's copy, so tests can compare the two; First
        /// throws if no player has that name.
        /// </summary>
        public Player Me { get { return Game.Server.State.Players.First(p => p.Name == "Tess"); } }
        public Player Other(string name) { return Game.Server.State.Players.First(p => p.Name == name); }

        public void OpenFriends()
        {
            // Touches the friend button only while the window is closed, so tests sharing the
            // fixture can call this whatever state the previous test left.
            if (FriendWnd.g_Instance == null)
                Game.Touch("click m_FriendBtnVer3");
            Game.Wait(() => FriendWnd.g_Instance != null);
            // Half a second of frames lets the window fill its rows before Row or Showing looks
            // them up.
            Engine.Run(0.5f);
        }

        /// <summary>The friend window's row that shows that name.</summary>
        public FriendUnit Row(string name)
        {
            // Null when no row shows the name; tests use that to assert that a row is gone.
            return FriendWnd.g_Instance.m_FriendGrid.GetComponentsInChildren<FriendUnit>().FirstOrDefault(u => u.m_FriendName.text == name);
        }

        /// <summary>Touches an object and lets the server answer.</summary>
        public void Click(string obj, Func<bool> until)
        {
            Game.Touch("click " + obj);
            Game.Wait(until);
            // One more frame after the condition holds, so labels built from the new data have
            // been refreshed before anything is asserted.
            Engine.Frame();
        }

        public string Popup()
        {
            // The text is read before the confirm button closes the popup, so the returned message
            // belongs to the popup being dismissed.
            string text = Game.Label("PopupWnd/m_MessageLabel");
            Game.Touch("click PopupWnd/m_ConfirmButton");
            return text;
        }
    }

    /// <summary>
    /// The other players touched here (Kai, Rin, Mio, Ana) differ from test to test, so the shared
    /// login's friend lists don't collide whatever order xUnit picks.
    /// </summary>
    public class FriendTests : IClassFixture<LoggedIn>
    {
        readonly LoggedIn m_In;
        Game Game { get { return m_In.Game; } }
        public FriendTests(LoggedIn loggedIn) { m_In = loggedIn; }

        [Fact]
        public void RequestsAreAcceptedAndRefusedAndAFriendGetsAGiftAndIsRemoved()
        {
            // Invite IDs come from the server players and are the keys of the client's friend
            // dictionaries.
            string kai = m_In.Other("Kai").InviteId, rin = m_In.Other("Rin").InviteId;
            m_In.OpenFriends();
            Game.Touch("click m_OtherInvite");
            // Accepting Kai waits for his ID in the friend dictionary; refusing Rin waits for hers
            // to leave the incoming request list.
            m_In.Click(Game.Showing("Kai") + "/m_YesBtn", () => GData.PlayerParams.m_Friends.ContainsKey(kai));
            m_In.Click(Game.Showing("Rin") + "/m_NoBtn", () => !GData.PlayerParams.m_CheckFriendList.ContainsKey(rin));
            Assert.Null(m_In.Row("Rin"));
            // The acceptance is also checked on the server: Tess's friends rows must now include
            // Kai.
            Assert.Contains(m_In.Me.Rows<TELRELIN.Network.Protocols.GameClient.GameServer.DB_FRIEND_DATA>("friends"), f => f.pFriendID == kai);

            Game.Touch("click m_FriendList");
            // The count shown is checked against the client's friend dictionary, over a cap of 20.
            Assert.Equal("Friends: " + GData.PlayerParams.m_Friends.Count + "/20", Game.Label("FriendWnd/m_FriendNum"));
            Assert.Equal("3", m_In.Row("Kai").m_FriendLevel.text);
            // The gift counts as sent once the client records today as Kai's send date.
            m_In.Click(Game.Showing("Kai") + "/m_GiftBtn", () => GData.PlayerParams.m_Friends[kai].lUserSendTime.Date == DateTime.Today);
            // The points land on Kai's own server record, not on Tess's.
            Assert.Equal(GameServerStandIn.GiftFriendPoints, m_In.Other("Kai").Resources.iFriendPoint);
            // The fight button only raises a popup titled Notice, which is confirmed away.
            Game.Touch("click " + Game.Showing("Kai") + "/m_FightBtn");
            Assert.Equal("Notice", Game.Label("PopupWnd/m_TitleLabel"));
            Game.Touch("click PopupWnd/m_ConfirmButton");

            Game.Touch("click " + Game.Showing("Kai") + "/m_DelBtn");
            // Removal asks first and names the friend.
            Assert.Equal("Remove Kai from your friends?", Game.Label("PopupWnd/m_MessageLabel"));
            Game.Touch("click PopupWnd/m_ConfirmButton");
            Game.Wait(() => !GData.PlayerParams.m_Friends.ContainsKey(kai));
            Assert.Null(m_In.Row("Kai"));
            // After removal Kai's server friends rows are empty too, so the friendship is removed
            // on both sides.
            Assert.Empty(m_In.Other("Kai").Rows<TELRELIN.Network.Protocols.GameClient.GameServer.DB_FRIEND_DATA>("friends"));
        }

        [Fact]
        public void AFoundPlayerIsAskedAndTheRequestWithdrawn()
        {
            string mio = m_In.Other("Mio").InviteId;
            m_In.OpenFriends();
            // The search types Mio's invite ID into the input field, as a player would.
            Game.Touch("type m_IDInput " + mio);
            Game.Touch("click m_Search");
            // The wait also checks the friend name label, so an unrelated popup doesn't satisfy
            // it.
            Game.Wait(() => PopupWnd.g_Instance != null && PopupWnd.g_Instance.m_FriendNameLabel.text == "Mio");
            Assert.Equal("Send this player a friend request?", Game.Label("PopupWnd/m_MessageLabel"));
            Game.Touch("click PopupWnd/m_ConfirmButton");
            // Confirming files the request: the client lists it as sent, and Mio's server record
            // holds exactly one request.
            Game.Wait(() => GData.PlayerParams.m_CheckAddFriendList.ContainsKey(mio));
            Assert.Single(m_In.Other("Mio").Rows<TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_CHECKFRIEND_DATA>("friendRequests"));

            // The sent-requests tab is where the withdraw button for Mio appears.
            Game.Touch("click m_AddFriend");
            Game.Touch("click " + Game.Showing("Mio") + "/m_DelAddFriendBtn");
            Game.Touch("click PopupWnd/m_ConfirmButton");
            // Withdrawing clears the client's sent list and Mio's server requests alike.
            Game.Wait(() => !GData.PlayerParams.m_CheckAddFriendList.ContainsKey(mio));
            Assert.Null(m_In.Row("Mio"));
            Assert.Empty(m_In.Other("Mio").Rows<TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DB_CHECKFRIEND_DATA>("friendRequests"));
        }

        [Fact]
        public void AFriendsTownIsVisited()
        {
            m_In.OpenFriends();
            Game.Touch("click m_OtherInvite");
            // Ana's request is accepted first, because only a friend's row has a visit button.
            string ana = m_In.Other("Ana").InviteId;
            m_In.Click(Game.Showing("Ana") + "/m_YesBtn", () => GData.PlayerParams.m_Friends.ContainsKey(ana));
            Game.Touch("click m_FriendList");
            // The phone's clock may run behind the server's (the frames here ran ahead of it): real time passes unseen.
            System.Threading.Thread.Sleep(Math.Max(0, (int)(GData.ServerTime - DateTime.Now).TotalMilliseconds) + 1000);
            m_In.Click(Game.Showing("Ana") + "/m_VisitBtn", () => TownMain.g_Instance != null);
            Engine.Run(0.5f);
            // The town's label names its owner, which shows the visit loaded Ana's town and not
            // Tess's.
            Assert.Equal("Ana's town", Game.Label("TownMain/m_FriendNameLabel"));
            // Her monsters stand there already.
            Game.Wait(() => TownMain.g_Instance.m_TownMonsterList.Count == GameServerStandIn.TownMonsterCount);
            // The friend window is hidden, not destroyed, while visiting; the back button shows it
            // again.
            Assert.False(FriendWnd.g_Instance.gameObject.activeSelf);
            // A friend's buildings don't open.
            Game.Touch("click " + Game.Showing("Hostel"));
            // A second of frames gives a building window time to appear, so its absence is a real
            // result.
            Engine.Run(1f);
            Assert.True(Hostel.g_Instance == null);
            // The town's back button ends the visit and returns to the friend window.
            Game.Touch("click m_DisAbleObj7");
            Engine.Run(0.5f);
            Assert.True(TownMain.g_Instance == null);
            Assert.True(FriendWnd.g_Instance.gameObject.activeSelf);
        }

        [Fact]
        public void AnUnknownIdIsNotFound()
        {
            m_In.OpenFriends();
            // An ID that no server player holds.
            Game.Touch("type m_IDInput 424242");
            Game.Touch("click m_Search");
            Game.Wait(() => PopupWnd.g_Instance != null);
            // Popup returns the message and closes it, leaving the fixture without an open popup.
            Assert.Equal("No player has this ID.", m_In.Popup());
        }

        [Fact]
        public void OnesOwnIdIsCopied()
        {
            m_In.OpenFriends();
            // The window shows the player's own invite ID, as the server holds it.
            Assert.Equal(m_In.Me.InviteId, Game.Label("FriendWnd/m_MyID"));
            Game.Touch("click m_CopyMyID");
            Assert.Equal("Your ID was copied.", m_In.Popup());
            // The copy goes through Native, and the copied string must equal the server's invite
            // ID.
            Assert.Equal(m_In.Me.InviteId, Native.GetCopiedString());
        }
    }

    /// <summary>
    /// A login each: leaving the town for the main screen stops in MainScreenControll's newcomer
    /// quests while the award table has none, so a test can't hand the next one a clean screen.
    /// </summary>
    public class TownTests : IDisposable
    {
        /// <summary>
        /// A new login for every test, disposed by Dispose, for the reason given above.
        /// </summary>
        readonly LoggedIn m_In = new LoggedIn();
        Game Game { get { return m_In.Game; } }
        public void Dispose() { m_In.Dispose(); }

        void OpenTown()
        {
            Game.Touch("click m_TownBtnVer3");
            // Waits until the town is active in the hierarchy as well as present, since an
            // instance can exist while hidden.
            Game.Wait(() => TownMain.g_Instance != null && TownMain.g_Instance.gameObject.activeInHierarchy);
            Engine.Run(0.5f);
        }

        [Fact]
        public void TheTownShowsItsBuildingsAndEachOpensItsWindowByItsOrdinal()
        {
            OpenTown();
            string[] names = { "Guild", "Hostel", "Mine", "Laboratory", "Tech workshop", "Library", "Tower", "Shop", "Arena", "Expedition gate" };
            // BuildingUnit#k numbers the buildings from 1, so names[k - 1] is the k-th building's
            // expected label.
            for (int k = 1; k <= names.Length; k++)
                Assert.Equal(names[k - 1], Game.Label("m_BuildingsTransform/BuildingUnit#" + k + "/m_NameLabel"));
            // Listed in the same order as names; opened[k - 1] tells when the k-th building's
            // window is up.
            Func<bool>[] opened = { () => GuildMain.g_Instance != null, () => Hostel.g_Instance != null, () => MineralWarWnd.g_Instance != null,
                () => LaboratoryWnd.g_Instance != null, () => GoldChainWnd.g_Instance != null, () => LibraryWnd.g_Instance != null, () => TowerWnd.g_Instance != null,
                () => SelectCocWnd.g_Instance != null, () => PVPWnd.g_Instance != null, () => ExploreWnd.g_Instance != null };
            for (int k = 1; k <= names.Length; k++)
            {
                // A building that replaced the town leaves no TownMain, so the town is reopened
                // before the next building is touched.
                if (TownMain.g_Instance == null)
                    OpenTown();
                Game.Touch("click BuildingUnit#" + k);
                Game.Wait(opened[k - 1]);
                Engine.Run(0.5f);
                // The shop's window opens over the town; the others take its place until the back button.
                Assert.Equal(k == 8, TownMain.g_Instance != null);
                // Up to three back touches, until the town is active again; the cap keeps a window
                // that never returns to the town from looping forever.
                for (int back = 0; back < 3 && !(TownMain.g_Instance != null && TownMain.g_Instance.gameObject.activeInHierarchy); back++)
                {
                    Game.Touch("click m_DisAbleObj7");
                    Engine.Run(0.5f);
                }
            }
            // Engine.Exceptions collects exceptions raised during the frames, so a window that
            // opened but failed inside still fails the test.
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ATownMonsterIsBeatenForItsTreasure()
        {
            OpenTown();
            // The town's monsters arrive from the server, so the test waits for all of them before
            // picking the first.
            Game.Wait(() => TownMain.g_Instance.m_TownMonsterList.Count == GameServer.GameServerStandIn.TownMonsterCount);
            TownMonster monster = TownMain.g_Instance.m_TownMonsterList[0];
            // The treasure's UID is kept so the server row can be found again after the monster
            // falls.
            long uid = monster.m_DBTownTreasureData.lUID;
            // Hero Snacks (item 13001) held before the fight, summed over every stack.
            int items = GData.PlayerParams.m_Items.Values.Where(i => i.ItemID == 13001).Sum(i => i.Num);
            // 20 health and 2 defense against taps of 10: 8 a tap.
            Assert.Equal(monster.gameObject, TouchScreen.Find("TownMonster#1"));
            // 20 - 8 = 12 after the first tap.
            m_In.Click("TownMonster#1", () => monster.m_HealthValue.text == "12");
            // 12 - 8 = 4 after the second.
            m_In.Click("TownMonster#1", () => monster.m_HealthValue.text == "4");
            // At no health the monster asks once more and falls, leaving its treasure.
            m_In.Click("TownMonster#1", () => GData.PlayerParams.m_Items.Values.Where(i => i.ItemID == 13001).Sum(i => i.Num) == items + 2);
            // The treasure's 2 snacks reach the server record as well as the client.
            Assert.Equal(items + 2, m_In.Me.Items.Where(i => i.ItemID == 13001).Sum(i => i.Num));
            // The beaten monster's server row gets a creation time in the future rather than being
            // deleted.
            Assert.True(m_In.Me.Rows<TELRELIN.Network.Protocols.GameClient.GameServer.DB_TOWN_TREASURE_DATA>("townMonsters").First(m => m.lUID == uid).dtCreateMonster > DateTime.Now);
        }
    }

    public class TechTests : IDisposable
    {
        /// <summary>
        /// A new login for every test, so the tech tree starts empty with 5 points.
        /// </summary>
        readonly LoggedIn m_In = new LoggedIn();
        Game Game { get { return m_In.Game; } }
        public void Dispose() { m_In.Dispose(); }

        void OpenWorkshop()
        {
            Game.Touch("click m_TownBtnVer3");
            Game.Wait(() => TownMain.g_Instance != null && TownMain.g_Instance.gameObject.activeInHierarchy);
            Engine.Run(0.5f);
            // Showing finds the building by its shown name.
            Game.Touch("click " + Game.Showing("Tech workshop"));
            Game.Wait(() => GoldChainWnd.g_Instance != null);
            Engine.Run(0.5f);
        }

        [Fact]
        public void TechIsRaisedAndResetForGold()
        {
            OpenWorkshop();
            Assert.Equal("Points:5", Game.Label("GoldChainWnd/m_PointValues"));
            // Two presses spend 2 of the 5 points on attack at 1% each; nothing reaches the server
            // until OK.
            Game.Touch("click m_AtkPlusBtn");
            Game.Touch("click m_AtkPlusBtn");
            Assert.Equal("Attack +2%", Game.Label("GoldChainWnd/m_AtkDetail"));
            Game.Touch("click m_OKBtn");
            // OK raises a popup summing up the change, and the tech is sent only once Popup
            // confirms it.
            Assert.Equal("Attack:0%->2%\n", m_In.Popup());
            // The client holds one tech entry, attack.
            Game.Wait(() => GData.PlayerParams.m_TechDataS.Count == 1);
            Engine.Frame();
            Assert.Equal("2", Game.Label("GoldChainWnd/m_AtkPoint"));
            Assert.Equal("Points:3", Game.Label("GoldChainWnd/m_PointValues"));
            // On the server, tech 1 is attack at level 2, matching the two presses.
            Assert.Equal(2, m_In.Me.Rows<TELRELIN.Network.Protocols.GameClient.GameServer.DB_TECH_DATA>("tech").Single(t => t.uTechID == 1).cLevel);

            Game.Touch("click m_ResetBtn");
            // Reset also asks first, and Popup's confirmation sends it.
            Assert.Equal("Reset the tech tree for 1000 gold?", m_In.Popup());
            Game.Wait(() => GData.PlayerParams.m_TechDataS.Count == 0);
            Engine.Frame();
            Assert.Equal("Points:5", Game.Label("GoldChainWnd/m_PointValues"));
            Assert.Equal("0", Game.Label("GoldChainWnd/m_AtkPoint"));
            // Client and server money must agree after the 1000-gold charge.
            Assert.Equal(9000, GData.PlayerParams.m_lMoney);
            Assert.Equal(9000, m_In.Me.Resources.money);
            // The server keeps no tech rows after a reset, rather than rows at level 0.
            Assert.Empty(m_In.Me.Rows<TELRELIN.Network.Protocols.GameClient.GameServer.DB_TECH_DATA>("tech"));
        }

        [Fact]
        public void ANewTreeHasNothingToReset()
        {
            OpenWorkshop();
            Game.Touch("click m_ResetBtn");
            // With no tech raised, reset refuses before any charge.
            Assert.Equal("There is nothing to reset.", m_In.Popup());
        }
    }

    /// <summary>One account with the hostel's flowers, a hero of the library's collection and hero 1 researched to the lab's top attack; each test logs in again and goes to a building from the main screen.</summary>
    public sealed class BuildingFixture : IDisposable
    {
        /// <summary>
        /// One session for every BuildingTests test; what one test uses up (flowers, reagent,
        /// affection) stays used for the others.
        /// </summary>
        public readonly Game Game = new Game();

        public BuildingFixture()
        {
            Game.Login("Bea");
            Player p = Game.Player;
            DB_ITEM_DATA item = DB_ITEM_DATA.CreateItem(15101, 10, p.LoginId);
            // NewUid gives the created stack a UID of its own on the server record.
            item.lUniqueID = p.NewUid(item.lUniqueID);
            p.Items.Add(item);
            // 100 points to spend, such as the 15 an expedition costs to finish early.
            p.Points = 100;
            ShopGoods.AddHero(p, 101, 1);
            // Hero 1's attack stands at the laboratory's top.
            p.Heroes.First(h => h.heroID == 1001).lab_atk = 50;
            // The day's second login brings the calendar.
            Game.Login();
            Game.CloseCalendar();
        }

        public void Dispose() { Game.Dispose(); }
    }

    public class BuildingTests : IClassFixture<BuildingFixture>
    {
        readonly Game Game;
        Player Me { get { return Game.Player; } }

        public BuildingTests(BuildingFixture fixture)
        {
            Game = fixture.Game;
            // A new login for each test puts the client back on the main screen, whatever window
            // the previous test left open.
            Game.Login();
        }

        /// <summary>From the main screen to the town and that building's window.</summary>
        void OpenBuilding(string name, Func<bool> open)
        {
            Game.Touch("click m_TownBtnVer3");
            Game.Wait(() => TownMain.g_Instance != null && TownMain.g_Instance.gameObject.activeInHierarchy);
            Engine.Run(0.5f);
            Game.Touch("click " + Game.Showing(name));
            Game.Wait(open);
            Engine.Run(0.5f);
        }

        /// <summary>Pulls the laboratory's lever down to its stop and lets go.</summary>
        void PullLever()
        {
            // Drags the bar 200 units down with no sideways movement.
            Game.Touch("drag LaboratoryWnd/m_Bar 0 -200");
        }

        [Fact]
        public void TheLaboratoryResearchesAHeroForAReagentBoughtInTheTownShop()
        {
            OpenBuilding("Shop", () => SelectCocWnd.g_Instance != null);
            Game.Touch("click SelectCocWnd/m_CocWndBtn");
            // The reagent's cell is found by the item ID (17001) of the ItemUnit inside it, not by
            // its place in the grid.
            Func<CommodityUnit> cell = () => CocWnd.g_Instance.GetComponentsInChildren<CommodityUnit>().FirstOrDefault(u => u.GetComponentsInChildren<ItemUnit>().Any(i => i.m_ItemXml != null && i.m_ItemXml.id == 17001));
            Game.Wait(() => CocWnd.g_Instance != null && cell() != null);
            Game.Touch("click " + Game.PathOf(cell()));
            Game.Wait(() => CommodityInfoWnd.g_Instance != null);
            // Buying takes two confirmations: the commodity window, then the popup.
            Game.Touch("click CommodityInfoWnd/m_ConfirmButton");
            Game.Touch("click PopupWnd/m_ConfirmButton");
            // The purchase is complete once the client holds the reagent.
            Game.Wait(() => GData.PlayerParams.m_Items.Values.Any(i => i.ItemID == 17001));
            Game.Touch("click MainScreen/m_DisAbleObj6");

            OpenBuilding("Laboratory", () => LaboratoryWnd.g_Instance != null);
            Game.Touch("click m_PlusImg");
            // Hero 1 is chosen from the selection grid the plus button opens.
            Game.Touch("click " + Game.Showing("Hero 1", "m_Grid"));
            DB_HERO_DATA hero = GData.PlayerParams.m_Heros.Values.First(h => h.heroID == 1001);
            PullLever();
            // The popup names the chosen hero, from its data.
            Assert.Equal("Use 1 Lab Reagent to research " + hero.HeroData.pName + "?", Game.Label("PopupWnd/m_MessageLabel"));
            Game.Touch("click PopupWnd/m_ConfirmButton");
            // The reagent count reading 0/1 means the research used it up.
            Game.Wait(() => LaboratoryWnd.g_Instance.m_ItemNum.text == "0/1");
            Engine.Run(1.5f);
            DB_HERO_DATA server = Me.Heroes.First(h => h.heroID == 1001);
            // The lab values come from the server: the client's copies must equal the server's
            // after the research.
            Assert.Equal(server.lab_atk, hero.lab_atk);
            Assert.Equal(server.lab_hp, hero.lab_hp);
            Assert.Equal(server.lab_crit, hero.lab_crit);
            // The label splits the attack into its base (nAttack minus lab_atk) and the lab part
            // out of its cap of 50.
            Assert.Equal((hero.nAttack - hero.lab_atk) + "(" + hero.lab_atk + "/50)", Game.Label("LaboratoryWnd/m_HeroValue0"));
            Assert.True(LaboratoryWnd.g_Instance.m_ResultGroup.activeSelf);
            // Each percent stat is coloured by its own old (0) and new value, not by the attack that stood at the top.
            float[] now = { hero.lab_crit, hero.lab_critHurt, hero.lab_resist, hero.lab_hurt };
            for (int i = 0; i < now.Length; i++)
                Assert.EndsWith((now[i] > 0 ? "[19691D](+" : "[000000](+") + Math.Round(now[i] * 100f) + "%)[-]", Game.Label("LaboratoryWnd/m_RightVal" + (i + 3)));
            // The reagent is gone on the server as well.
            Assert.Equal(0, Me.Items.Where(i => i.ItemID == 17001).Sum(i => i.Num));
        }

        [Fact]
        public void TheLaboratoryWantsAHeroFirst()
        {
            OpenBuilding("Laboratory", () => LaboratoryWnd.g_Instance != null);
            // Pulling the lever with no hero chosen must stop at a popup.
            PullLever();
            Assert.Equal("Choose a hero first.", Game.Label("PopupWnd/m_MessageLabel"));
        }
        [Fact]
        public void AHeroIsTouchedAndGivenAGiftInTheHostel()
        {
            // The hostel is ready once it has selected a hero.
            OpenBuilding("Hostel", () => Hostel.g_Instance != null && Hostel.g_Instance.m_SelectDBHero != null);
            // The first hero shows the speech bubble: it can be touched today.
            HostelHeroSD sd = Hostel.g_Instance.m_HostelHeroSDs[0];
            Game.Wait(() => sd.m_DBhero != null && sd.m_HeroStatusPic.gameObject.activeSelf);
            long touched = sd.m_DBhero.lUniqueID;
            int feeling = sd.m_DBhero.nFeeling;
            Game.Touch("click Hostel/m_HostelHeroSDs0");
            // Touching adds one affection point, and the client's copy is checked.
            Game.Wait(() => GData.PlayerParams.m_Heros[touched].nFeeling == feeling + 1);
            Engine.Frame();
            // The server stamps today as the hero's touch date; that date is what uses up the
            // day's touch.
            Assert.Equal(DateTime.Now.Date, Me.Heroes.First(h => h.lUniqueID == touched).feeling_time.Date);
            Assert.False(sd.m_HeroStatusPic.gameObject.activeSelf);

            DB_HERO_DATA hero = Hostel.g_Instance.m_SelectDBHero;
            // Affection is read from the server before giving, so the check below measures the
            // gift alone.
            int before = Me.Heroes.First(h => h.lUniqueID == hero.lUniqueID).nFeeling;
            Game.Touch("click Hostel/m_GiftBtn");
            Assert.True(Hostel.g_Instance.m_GiftObj.activeSelf);
            // The flowers are the only gift.
            Assert.Equal(15101u, Hostel.g_Instance.m_GiftGrid.GetComponentsInChildren<ItemUnit>().Single().m_DBItem.ItemID);
            Game.Touch("click m_GiftGrid/ItemUnit(Clone)");
            Game.Touch("click PopupWnd/m_ConfirmButton");
            // Hero 1001 gains 5 from the flowers and any other hero 1, as the fixture's account
            // stands.
            int each = hero.heroID == 1001 ? 5 : 1;
            // The fixture gave 10 flowers; one gift leaves 9 on the server.
            Game.Wait(() => Me.Items.Where(i => i.ItemID == 15101).Sum(i => i.Num) == 9);
            Game.Wait(() => Hostel.g_Instance.m_SelectDBHero.nFeeling == before + each);
            Engine.Frame();
            Assert.Equal(before + each, Me.Heroes.First(h => h.lUniqueID == hero.lUniqueID).nFeeling);
            // The label shows affection out of a maximum of 100.
            Assert.Equal((before + each) + "/100", Game.Label("Hostel/m_FeelNumLabel"));
            Assert.Equal(9, GData.PlayerParams.m_Items.Values.Where(i => i.ItemID == 15101).Sum(i => i.Num));
        }

        [Fact]
        public void AHostelStageWantsMoreAffection()
        {
            OpenBuilding("Hostel", () => Hostel.g_Instance != null && Hostel.g_Instance.m_SelectDBHero != null);
            // Hero 1001 stands second.
            Game.Wait(() => Hostel.g_Instance.m_HostelHeroSDs[1].m_DBhero != null && Hostel.g_Instance.m_HostelHeroSDs[1].m_DBhero.heroID == 1001);
            Game.Touch("click Hostel/m_HostelHeroSDs1");
            Game.Touch("click Hostel/m_StageBtn");
            // The hero has a single hostel stage, and it starts locked.
            MapPointObj stage = Hostel.g_Instance.m_StageGrid.GetComponentsInChildren<MapPointObj>().Single();
            Assert.True(stage.m_Lock.gameObject.activeSelf);
            Game.Touch("click m_StageGrid/MapPointObj");
            // The popup names the hero and the affection needed.
            Assert.Equal("Hero 1 needs 50 affection for this stage.", Game.Label("PopupWnd/m_MessageLabel"));
            Game.Touch("click PopupWnd/m_ConfirmButton");
        }

        [Fact]
        public void TheLibraryShowsTheCollectionsAndKeepsAndReplaysAStory()
        {
            OpenBuilding("Library", () => LibraryWnd.g_Instance != null);
            // The hero collection counts the heroes 101-1000 (101 and the first battle's 103): the fixture's hero 101 is shown as owned.
            Assert.Equal("Collected 1/2", Game.Label("LibraryWnd/m_Num"));
            Assert.Equal(Me.Heroes.Single(h => h.heroID == 101).lUniqueID, LibraryWnd.g_Instance.m_HeroS[0].m_DBHeroData.lUniqueID);
            // m_Rank being shown marks the first hero as owned.
            Assert.True(LibraryWnd.g_Instance.m_HeroS[0].m_Rank.activeSelf);
            Game.Touch("click LibraryWnd/m_WeaponBtn");
            // Owned equipment counts distinct equipment IDs, so duplicates count once, against
            // every equipment entry with an ID above 100.
            int owned = Me.Equips.Select(e => e.uEquipID).Distinct().Count();
            Assert.Equal("Collected " + owned + "/" + _EQUIPDATA_.GetDataList().Count(e => e.id > 100), Game.Label("LibraryWnd/m_Num"));

            Game.Touch("click LibraryWnd/m_StoryBtn");
            LibraryStoryUnit story = LibraryWnd.g_Instance.GetComponentsInChildren<LibraryStoryUnit>().First(u => u.m_StoryName.text == "The Road North");
            // A story not yet unlocked shows Unlock on its button.
            Assert.Equal("Unlock", story.m_BtnName.text);
            Game.Touch("click " + Game.Showing("The Road North") + "/m_ReadBtn");
            // The first touch unlocks the story: the client gains an event-book entry with ID 1.
            Game.Wait(() => GData.PlayerParams.m_EventBookDataS.Values.Any(b => b.uXID == 1));
            Engine.Frame();
            Assert.Equal("Read", story.m_BtnName.text);
            // Single also proves the server holds just this one event-book row for the account.
            Assert.Equal(1u, Me.Rows<DB_EVENTBOOK_DATA>("eventBook").Single().uXID);

            // Once unlocked, the same button replays the story in the dialog window.
            Game.Touch("click " + Game.Showing("The Road North") + "/m_ReadBtn");
            Game.Wait(() => DialogWnd.g_Instance != null && DialogWnd.g_Instance.m_TalkText.text == "The road north is open at last.");
            Assert.Equal("Main 2", Game.Label("DialogWnd/m_TitleLabel"));
        }

        /// <summary>From the expedition gate, sends hero 1001 to the Ice Field (map 101).</summary>
        void StartIceExpedition()
        {
            OpenBuilding("Expedition gate", () => ExploreWnd.g_Instance != null);
            Game.Touch("click m_LocalIce");
            // The info shows once the stage name is filled in, after the touch on the ice map.
            Game.Wait(() => ExploreWnd.g_Instance.m_StageName.text != "");
            Assert.Equal("Ice Field", Game.Label("ExploreWnd/m_StageName"));
            // 30 minutes shown as hours, minutes and seconds.
            Assert.Equal("00 30 00", Game.Label("ExploreWnd/m_CostTime"));
            Game.Touch("click ExploreWnd/m_ExploreNoHeros0");
            Game.Touch("click " + Game.Showing("Hero 1", "m_Grid"));
            // Hero 1 is in a party, so choosing it asks for confirmation first.
            Assert.Equal("This hero is in a party. Send it anyway?", Game.Label("PopupWnd/m_MessageLabel"));
            Game.Touch("click PopupWnd/m_ConfirmButton");
            Game.Touch("click SelectHero/m_OKBtn");
            Game.Touch("click ExploreWnd/m_Explore");
            // An EndTime of new DateTime(0) means no expedition is running, so a nonzero one marks
            // the start.
            Game.Wait(() => GData.PlayerParams.m_ExploreDataS.ContainsKey(101) && GData.PlayerParams.m_ExploreDataS[101].EndTime != new DateTime(0));
            Engine.Run(0.5f);
        }

        [Fact]
        public void AnExpeditionStartsIsSpedUpAndSettles()
        {
            // Points are compared as Points plus FreePoints, so the check doesn't depend on which
            // of the two pays.
            long money = GData.PlayerParams.m_lMoney, points = Me.Points + Me.FreePoints;
            int snacks = Me.Items.Where(i => i.ItemID == 13001).Sum(i => i.Num);
            StartIceExpedition();
            DB_EXPLORE_DATA running = Me.Rows<DB_EXPLORE_DATA>("explores").Single();
            Assert.Equal(Me.Heroes.First(h => h.heroID == 1001).lUniqueID, running.lHero1);
            // More than 29 minutes ahead agrees with the 30-minute duration shown.
            Assert.True(running.EndTime > DateTime.Now.AddMinutes(29));
            Assert.True(ExploreWnd.g_Instance.m_CountTime[0].gameObject.activeSelf);

            Game.Touch("click m_LocalIce");
            Game.Wait(() => ExploreWnd.g_Instance.m_InfoBtnsObj.activeSelf);
            Game.Touch("click m_ExploerSpeenBtn");
            // Finishing early costs 15 points.
            Assert.Equal("Finish now for 15 points?", Game.Label("PopupWnd/m_MessageLabel"));
            Game.Touch("click PopupWnd/m_ConfirmButton");
            Game.Wait(() => ExploreWnd.g_Instance.m_Result.activeSelf);
            Engine.Frame();
            Assert.Equal(new DateTime(0), GData.PlayerParams.m_ExploreDataS[101].EndTime);
            // running is the server row read before, and it now reads zero as well, so the server
            // changed that row rather than replacing it.
            Assert.Equal(new DateTime(0), running.EndTime);
            Assert.Equal(points - 15, Me.Points + Me.FreePoints);
            Assert.Equal(money + 200, GData.PlayerParams.m_lMoney);
            Assert.Equal(snacks + 1, Me.Items.Where(i => i.ItemID == 13001).Sum(i => i.Num));
            // The result grid shows one entry for the rewards just received.
            Assert.Single(ExploreWnd.g_Instance.m_ResultGrid.GetComponentsInChildren<MapShowObj>());
        }

        [Fact]
        public void AnExpeditionIsCalledBack()
        {
            StartIceExpedition();
            Game.Touch("click m_LocalIce");
            Game.Wait(() => ExploreWnd.g_Instance.m_InfoBtnsObj.activeSelf);
            Game.Touch("click m_ExploerQuitBtn");
            Assert.Equal("Call the expedition back?", Game.Label("PopupWnd/m_MessageLabel"));
            Game.Touch("click PopupWnd/m_ConfirmButton");
            // A call-back also resets EndTime to new DateTime(0).
            Game.Wait(() => GData.PlayerParams.m_ExploreDataS[101].EndTime == new DateTime(0));
            Engine.Run(0.5f);
            Assert.False(ExploreWnd.g_Instance.m_InfoBtnsObj.activeSelf);
            Assert.False(ExploreWnd.g_Instance.m_CountTime[0].gameObject.activeSelf);
            // On the server the map 101 row stays, reset to zero, rather than being deleted.
            Assert.Equal(new DateTime(0), Me.Rows<DB_EXPLORE_DATA>("explores").Single(e => e.ExploreID == 101).EndTime);
        }
    }
}
