/*
 * Drives the game client through the guild screens as one logged-in player, and the steps depend
 * on each other. The fixture logs in once and keeps one Game for every test in the class.
 * ByNameOrderer sorts the methods by name, so Step01 to Step23 run in order and each step inherits
 * the membership, points, guild, gym and log left by the steps before it. Each step reaches its
 * window through the helpers, which chain OpenGuild into OpenHall, TypeGuildName, OpenDonation,
 * OpenOwnGym and OpenGuildGym. It then acts with touch commands and waits for a window or the
 * client's GData to change. Finally it checks both the shown labels and the server's rows for the
 * player.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace TELRELIN.Client.Tests
{
    /// <summary>Runs a class's tests in the order of their names (the guild's steps build on each other).</summary>
    public class ByNameOrderer : ITestCaseOrderer
    {
        /// <summary>
        /// Uses an ordinal comparison, so the zero-padded step numbers sort as numbers. "Step02"
        /// sorts before "Step10" because '0' &lt; '1' at the fifth character, whereas "Step2" would
        /// have sorted after "Step10".
        /// </summary>
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
        {
            return testCases.OrderBy(t => t.TestMethod.Method.Name, StringComparer.Ordinal);
        }
    }

    /// <summary>
    /// xUnit creates this once before the first GuildTests test and disposes it after the last, so
    /// every step shares the same login and server state.
    /// </summary>
    public sealed class GuildFixture : IDisposable
    {
        public readonly Game Game = new Game();
        /// <summary>
        /// Logs in under the name that Me later looks up among the server's players, so the two
        /// strings must match.
        /// </summary>
        public GuildFixture() { Game.Login("Alice"); }
        public void Dispose() { Game.Dispose(); }
    }

    /// <summary>One player, level 1, from the guild list to a guild of her own and its gym.</summary>
    [TestCaseOrderer("TELRELIN.Client.Tests.ByNameOrderer", "TELRELIN.Client.Tests")]
    public class GuildTests : IClassFixture<GuildFixture>
    {
        readonly Game game;
        public GuildTests(GuildFixture fixture) { game = fixture.Game; }

        /// <summary>
        /// Searches the server's player list on every access instead of keeping a reference, so
        /// each step reads rows as they stand at that moment; First throws if no player has the
        /// name.
        /// </summary>
        Player Me { get { return game.Server.State.Players.First(p => p.Name == "Alice"); } }
        Player Other(string name) { return game.Server.State.Players.First(p => p.Name == name); }
        /// <summary>
        /// Returns the player's first "guildMember" row, or null when there is none; the refusal,
        /// leaving, expelling and failed-founding steps assert that null.
        /// </summary>
        static DB_GUILD_MEMBER_DATA Membership(Player p) { return p.Rows<DB_GUILD_MEMBER_DATA>("guildMember").FirstOrDefault(); }

        /// <summary>From the main screen through the town's guild building to the guild hub.</summary>
        void OpenGuild()
        {
            // The hub's back action returns to the town.
            if (GuildMain.g_Instance != null)
                GuildMain.g_Instance.Close();
            // Gives the closing hub half a second of real time, so the town check below sees the
            // screen it left behind.
            Engine.RunRealtime(0.5f);
            // Clicks the town button only when the town is not already open, so the helper works
            // both from the main screen and from a town the hub just returned to.
            if (TownMain.g_Instance == null)
                game.Touch("click m_TownBtnVer3");
            game.Wait(() => TownMain.g_Instance != null);
            // The guild building is found by its "Guild" text inside m_BuildingsTransform, and the
            // click uses the path game.Showing returns for it.
            game.Touch("click " + game.Showing("Guild", "m_BuildingsTransform"));
            game.Wait(() => GuildMain.g_Instance != null);
            // Gives the hub a full second after it appears before any of its buttons is touched.
            Engine.RunRealtime(1f);
        }

        /// <summary>
        /// Confirms the open popup and waits half a second; steps that need the server's answer add
        /// their own Wait afterwards.
        /// </summary>
        void Confirm()
        {
            game.Touch("click PopupWnd/m_ConfirmButton");
            Engine.RunRealtime(0.5f);
        }

        /// <summary>
        /// Reads the popup text; callers read it straight after the touch that raises the popup.
        /// </summary>
        string Message() { return game.Label("PopupWnd/m_MessageLabel"); }

        /// <summary>
        /// Uses the same button as Confirm but without the half-second wait, because only the
        /// dismissal is needed before the next assert.
        /// </summary>
        void CloseMessage()
        {
            game.Touch("click PopupWnd/m_ConfirmButton");
        }

        void ClickJoinUnit(string guildName)
        {
            // Picks the join unit by the guild name it shows, so the click does not depend on the
            // unit's place in the list.
            game.Touch("click " + game.Showing(guildName, "m_RankingGuildJoinUnitsGrid"));
        }

        void OpenHall()
        {
            OpenGuild();
            game.Touch("click GuildMain/m_Buttons6");
            // Requires the member grid to have children as well as the window to exist, so the
            // labels and units the steps read are already filled.
            game.Wait(() => GuildHallWnd.g_Instance != null && GuildHallWnd.g_Instance.m_GuildMemberUnitsGrid.transform.childCount > 0);
        }

        T Unit<T>(Transform grid, Func<T, bool> which) where T : Component
        {
            // Searches every descendant of grid for a T matching which; First throws, and fails
            // the step, when none matches.
            return grid.GetComponentsInChildren<T>().First(which);
        }

        [Fact]
        public void Step01_AGuildAboveThePlayersLevelIsRefused()
        {
            OpenGuild();
            ClickJoinUnit("Star Gate");
            // The player is level 1 and "Star Gate" asks for more, so the join is refused with
            // this message.
            Assert.Equal("Your level is too low to join this guild.", Message());
            CloseMessage();
            // No membership row after the refusal shows that the refused join created none.
            Assert.Null(Membership(Me));
        }

        [Fact]
        public void Step02_AGuildThatNeedsApprovalGetsAnApplication()
        {
            OpenGuild();
            ClickJoinUnit("Iron Oaks");
            Confirm();
            // Waits for the result popup, since the message arrives only after the server answers
            // the confirmed application.
            game.Wait(() => TouchScreen.Find("PopupWnd/m_MessageLabel") != null);
            Assert.Equal("Your application was sent.", Message());
            CloseMessage();
            // Guild ids here are player login ids: the single application row points at Iron Oaks
            // through the login id of the player "Noel". Single also proves that exactly one
            // application exists.
            Assert.Equal(Other("Noel").LoginId, Me.Rows<DB_GUILD_APPLY_DATA>("guildApply").Single().guildID);
        }

        [Fact]
        public void Step03_TheGuildListShowsTheGuildsAndAnOpenOneIsJoined()
        {
            OpenGuild();
            // Waits for all three units, so the order check below cannot run against a half-filled
            // grid.
            game.Wait(() => GuildJoinWnd.g_Instance != null && GuildJoinWnd.g_Instance.m_RankingGuildJoinUnitsGrid.transform.childCount == 3);
            Assert.Equal(new[] { "Silver Hawks", "Iron Oaks", "Star Gate" },
                GuildJoinWnd.g_Instance.m_RankingGuildJoinUnitsGrid.GetComponentsInChildren<GuildJoinUnit>().Select(u => u.m_GuildName.text));
            ClickJoinUnit("Silver Hawks");
            Confirm();
            // The join window closing marks the join as finished.
            game.Wait(() => GuildJoinWnd.g_Instance == null);

            Assert.Equal("Silver Hawks", game.Label("GuildMain/m_GuildName"));
            // Silver Hawks is identified by the login id of "Sora", who shows as its President in
            // Step04.
            Assert.Equal(Other("Sora").LoginId, Membership(Me).guildID);
            // Joining Silver Hawks leaves no application rows, so the Iron Oaks application from
            // Step02 is gone too.
            Assert.Empty(Me.Rows<DB_GUILD_APPLY_DATA>("guildApply"));
        }

        [Fact]
        public void Step04_AMembersDetailsOpen()
        {
            OpenHall();
            Assert.Equal("Silver Hawks Lv.3", game.Label("GuildHallWnd/m_GuildNameLevelLabel"));
            Assert.Equal("Members: 3/20", game.Label("GuildHallWnd/m_GuildMemberNumberLabel"));
            game.Touch("click " + game.Showing("Sora", "m_GuildMemberUnitsGrid"));
            game.Wait(() => GuildMemberInfoWnd.g_Instance != null);

            // The name and the level are separated by U+3000, the ideographic space, not by an
            // ordinary space.
            Assert.Equal("Sora\u3000Lv.10", game.Label("GuildMemberInfoWnd/m_NameLevel"));
            Assert.Equal("Post: President", game.Label("GuildMemberInfoWnd/m_Post"));
            game.Touch("click GuildMemberInfoWnd/m_ConfirmButton");
        }

        [Fact]
        public void Step05_ThePlayerLeavesTheGuild()
        {
            OpenHall();
            game.Touch("click GuildHallWnd/m_QuitButton");
            Confirm();
            // Leaving closes the hub itself, so the step waits for GuildMain to go away.
            game.Wait(() => GuildMain.g_Instance == null);

            Assert.Null(Membership(Me));
            // A uniqueID of 0 in the client's guild data is what the client keeps once it has no
            // guild.
            Assert.Equal(0, GData.PlayerParams.m_DbGuildData.uniqueID);
        }

        /// <summary>
        /// Opens the hub while guildless, where it shows the join window, then switches to its
        /// m_Tags2 tab, types the name and presses create. Callers then either confirm or read a
        /// refusal.
        /// </summary>
        void TypeGuildName(string name)
        {
            OpenGuild();
            game.Wait(() => GuildJoinWnd.g_Instance != null);
            game.Touch("click GuildJoinWnd/m_Tags2");
            game.Touch("type GuildJoinWnd/m_CreateGuildName " + name);
            game.Touch("click GuildJoinWnd/m_CreateButton");
        }

        [Fact]
        public void Step06_ANameThatTheChecksRefuseIsRefused()
        {
            TypeGuildName("bad#name");
            // "bad#name" is refused with this message before any guild row exists for the player.
            Assert.Equal("The name contains words that are not allowed.", Message());
            CloseMessage();
            Assert.Empty(Me.Rows<DB_GUILD_DATA>("guild"));
        }

        [Fact]
        public void Step07_AGuildIsCreated()
        {
            TypeGuildName("Alice Club");
            Confirm();
            // Waits for both the join window to close and the client to hold the new name, so the
            // labels below are read only after the creation reply.
            game.Wait(() => GuildJoinWnd.g_Instance == null && GData.PlayerParams.m_DbGuildData.name == "Alice Club");
            Engine.RunRealtime(0.5f);

            Assert.Equal("Alice Club", game.Label("GuildMain/m_GuildName"));
            Assert.Equal("50", game.Label("GuildMain/m_PointValue"));
            // Founding leaves 50 free points; the same number is shown on the hub and is the base
            // for the purchase in Step18.
            Assert.Equal(50, Me.FreePoints);
            // The post is stored as a number and cast to the enum for the check; the founder holds
            // President.
            Assert.Equal(DB_GUILD_MEMBER_DATA.PostType.President, (DB_GUILD_MEMBER_DATA.PostType)Membership(Me).postTypeValue);
        }

        [Fact]
        public void Step08_ApplicantsAreAcceptedOrRefused()
        {
            OpenHall();
            game.Touch("click GuildHallWnd/m_ApproveButton");
            Transform grid = GuildHallWnd.g_Instance.m_GuildApplyUnitsGrid.transform;
            // The two applicants' names are sorted before comparing, so the check does not depend
            // on the order of the grid.
            Assert.Equal(new[] { "Hana", "Yuki" }, grid.GetComponentsInChildren<GuildApplyUnit>().Select(u => u.m_PlayerNameLabel.text).OrderBy(n => n));
            game.Touch("click " + game.Showing("Yuki", "m_GuildApplyUnitsGrid") + "/m_ConfirmButton");
            // Accepting one applicant takes the client's apply list from 2 to 1. Waiting for that
            // count keeps the next click from landing before the reply arrives.
            game.Wait(() => GData.PlayerParams.m_DbGuildApplyDataList.Count == 1);
            game.Touch("click " + game.Showing("Hana", "m_GuildApplyUnitsGrid") + "/m_CancelButton");
            // Refusing the other takes the count to 0.
            game.Wait(() => GData.PlayerParams.m_DbGuildApplyDataList.Count == 0);
            game.Touch("click GuildHallWnd/m_ApproveButton");

            // The member grid is read after a second touch of m_ApproveButton.
            Assert.Contains("Yuki", GuildHallWnd.g_Instance.m_GuildMemberUnitsGrid.GetComponentsInChildren<GuildMemberUnit>().Select(u => u.m_PlayerNameLabel.text));
            // The accepted player's guild id is the founder's login id, as with the guilds in the
            // first steps.
            Assert.Equal(Me.LoginId, Membership(Other("Yuki")).guildID);
            Assert.Null(Membership(Other("Hana")));
            // The refused player is left with neither a membership nor an application.
            Assert.Empty(Other("Hana").Rows<DB_GUILD_APPLY_DATA>("guildApply"));
        }

        [Fact]
        public void Step09_AMemberIsAppointedVicePresident()
        {
            OpenHall();
            game.Touch("click GuildHallWnd/m_ManagementButton");
            game.Touch("click " + game.Showing("Yuki", "m_GuildMemberUnitsGrid") + "/m_AppointButton");
            Confirm();
            // Waits on the server row itself; the post is compared as the byte that postTypeValue
            // holds.
            game.Wait(() => Membership(Other("Yuki")).postTypeValue == (byte)DB_GUILD_MEMBER_DATA.PostType.VicePresident);
            Engine.RunRealtime(0.5f);

            Assert.Equal("Vice-president", Unit<GuildMemberUnit>(GuildHallWnd.g_Instance.m_GuildMemberUnitsGrid.transform, u => u.m_PlayerNameLabel.text == "Yuki").m_PostLabel.text);
        }

        [Fact]
        public void Step10_TheLogTellsWhatHappened()
        {
            OpenHall();
            game.Touch("click GuildHallWnd/m_Tags2");
            string[] log = GuildHallWnd.g_Instance.m_GuildLogUnitsGrid.GetComponentsInChildren<GuildLogUnit>().Select(u => u.m_MessageLabel.text).ToArray();

            // The log holds exactly these three entries in this order: the founding in Step07, the
            // join and the appointment. The refusal and the failed name add no entries.
            Assert.Equal(new[] { "Alice founded the guild.", "Yuki joined the guild.", "Yuki is now Vice-president." }, log);
        }

        [Fact]
        public void Step11_TheGuildAndItsBulletinAreEdited()
        {
            OpenHall();
            game.Touch("click GuildHallWnd/m_EditButton");
            game.Touch("type GuildEditWnd/m_Bulletin Meet at noon");
            // Holding plus while the level limit is off leaves it off.
            Assert.Equal(0, Me.Rows<DB_GUILD_DATA>("guild")[0].levelLimit);
            // The press, the one-second wait and the release hold the plus button down for one
            // second.
            game.Touch("press GuildEditWnd/m_PlusButton");
            game.Touch("wait 1");
            game.Touch("release GuildEditWnd/m_PlusButton");
            // Touching the current badge opens the badge selection grid.
            game.Touch("click GuildEditWnd/m_BadgeUnitTransform/GuildBadgeUnit");
            // The second badge of the list.
            Assert.Equal("0002", TouchScreen.Find("m_GuildBadgeUnitsGrid/GuildBadgeUnit#2").GetComponent<GuildBadgeUnit>().m_Badge.spriteName);
            game.Touch("click m_GuildBadgeUnitsGrid/GuildBadgeUnit#2");
            game.Touch("click GuildSelectBadgeWnd/m_ConfirmButton");
            game.Touch("click GuildEditWnd/m_ConfirmButton");
            Confirm();
            // The client's bulletin changes only once the confirmed edit has been answered, so the
            // step waits for it before opening the bulletin.
            game.Wait(() => GData.PlayerParams.m_DbGuildData.bulletin == "Meet at noon");
            game.Touch("click GuildMain/m_Buttons9");

            // Last takes the final bulletin window found under the hub.
            Assert.Equal("Meet at noon", GuildMain.g_Instance.GetComponentsInChildren<GuildBulletinWnd>().Last().m_Bulletin.text);
            Assert.Equal("0002", Me.Rows<DB_GUILD_DATA>("guild")[0].badgeIconName);
            Assert.Equal("Meet at noon", Me.Rows<DB_GUILD_DATA>("guild")[0].bulletin);
            // The level limit is still 0 after the one-second hold of the plus button.
            Assert.Equal(0, Me.Rows<DB_GUILD_DATA>("guild")[0].levelLimit);
        }

        /// <summary>
        /// Opens the hub's donation window, waits for its units, then opens the select window of
        /// the first unit's donate button.
        /// </summary>
        void OpenDonation()
        {
            OpenGuild();
            game.Touch("click GuildMain/m_Buttons1");
            game.Wait(() => GuildDonateWnd.g_Instance != null && GuildDonateWnd.g_Instance.m_GuildDonateUnitsGrid.transform.childCount > 0);
            game.Touch("click m_GuildDonateUnitsGrid/GuildDonateUnit#1/m_DonateButton");
            game.Wait(() => GuildSelectDonateWnd.g_Instance != null);
        }

        [Fact]
        public void Step12_CoinsAreDonatedToTheGuild()
        {
            OpenDonation();
            game.Touch("click GuildSelectDonateWnd/m_DonateMoneyButton");
            Confirm();
            // Waits for the guild's experience to reach 500, then gives the labels 1.5 seconds of
            // real time to update.
            game.Wait(() => GData.PlayerParams.m_DbGuildData.experience == 500);
            Engine.RunRealtime(1.5f);

            Assert.Equal("Guild Lv.1", game.Label("GuildSelectDonateWnd/m_NameLevel"));
            Assert.Equal("500/2000", game.Label("GuildSelectDonateWnd/m_EXPValue"));
            // One donation out of the daily five is used, which leaves 4 of 5.
            Assert.Equal("Donations left today: 4/5", game.Label("GuildSelectDonateWnd/m_DonateCountLimitDaily"));
            Assert.Equal("50", game.Label("GuildDonateWnd/m_GuildCurrencyValue"));
            Assert.Equal(9000, Me.Resources.money);
            // The player's money stands at 9000 and the member's guild currency at 50, the same
            // value the donation window shows.
            Assert.Equal(50, Membership(Me).currency);
        }

        [Fact]
        public void Step13_TooFewPointsForAPointDonation()
        {
            OpenDonation();
            game.Touch("click GuildSelectDonateWnd/m_DonatePointButton");
            // Her 50 free points are too few for a point donation.
            Assert.Equal("Not enough points.", Message());
            CloseMessage();
            // The refused donation leaves the points at 50.
            Assert.Equal(50, Me.FreePoints);
        }

        [Fact]
        public void Step14_TheRankingShowsTheBestGuildAndItsDetails()
        {
            OpenGuild();
            game.Touch("click GuildMain/m_Buttons5");
            // Waits until four units are listed before reading any ranking names.
            game.Wait(() => GuildRankingWnd.g_Instance != null && GuildRankingWnd.g_Instance.m_GuildRankingUnitsGrid.transform.childCount == 4);

            Assert.Equal("Silver Hawks", game.Label("GuildRankingWnd/m_BestGuildName"));
            // The player's own guild is read from its separate unit holder, not from the ranking
            // grid.
            Assert.Equal("Alice Club", GuildRankingWnd.g_Instance.m_OwnGuildRankingUnitTransform.GetComponentInChildren<GuildRankingUnit>().m_GuildName.text);
            game.Touch("click GuildRankingWnd/m_BestGuildDetailButton");
            Assert.Equal("President: Sora", game.Label("GuildInfoWnd/m_PresidentName"));
            Assert.Equal("Ranking: 1", game.Label("GuildInfoWnd/m_Ranking"));
        }

        /// <summary>
        /// Opens the gym window and switches to the m_Tags1 tab. It then waits until m_Own is
        /// active and the machine grid is filled.
        /// </summary>
        void OpenOwnGym()
        {
            OpenGuild();
            game.Touch("click GuildMain/m_Buttons7");
            game.Wait(() => GuildGymWnd.g_Instance != null);
            game.Touch("click GuildGymWnd/m_Tags1");
            game.Wait(() => GuildGymWnd.g_Instance.m_Own.activeSelf && GuildGymWnd.g_Instance.m_GuildGymMachineUnitsGrid.transform.childCount > 0);
        }

        /// <summary>
        /// Returns every machine unit currently in the gym grid; locked ones are included.
        /// </summary>
        GuildGymMachineUnit[] Machines() { return GuildGymWnd.g_Instance.m_GuildGymMachineUnitsGrid.GetComponentsInChildren<GuildGymMachineUnit>(); }

        [Fact]
        public void Step15_AHeroIsSetOnAGymMachine()
        {
            OpenOwnGym();
            // Uses the server's second hero; Step17 reads the same index to find the hero trained
            // here.
            DB_HERO_DATA hero = Me.Heroes[1];
            // The machine unit showing "Set a hero" is the empty one; its button opens a picker
            // whose m_Grid lists the heroes by name.
            game.Touch("click " + game.Showing("Set a hero", "m_GuildGymMachineUnitsGrid") + "/m_Button");
            game.Touch("click " + game.Showing(hero.HeroData.pName, "m_Grid"));
            game.Wait(() => GData.PlayerParams.m_DbGuildGymMachineDataList.Any(m => m.heroID == hero.lUniqueID));

            // The client marks the hero as practicing once the machine holds it.
            Assert.True(GData.PlayerParams.m_Heros[hero.lUniqueID].IsPractice());
            Assert.Equal(hero.lUniqueID, Me.Rows<DB_GUILD_GYM_MACHINE_DATA>("guildGymMachines")[0].heroID);
            // The first unlocked machine now offers "Change" instead of "Set a hero".
            Assert.Equal("Change", Machines().First(m => !m.m_Lock.activeSelf).m_ButtonText.text);
        }

        [Fact]
        public void Step16_TheGymIsRefueled()
        {
            OpenOwnGym();
            game.Touch("click GuildGymWnd/m_RefullingButton");
            // A refueling time within the last minute means the refuel reply has arrived.
            game.Wait(() => GData.PlayerParams.m_DbGuildGymData.refuelingTime > DateTime.Now.AddMinutes(-1));
            Engine.RunRealtime(1.5f);

            // Shortly after the refuel the countdown starts just under 24 hours.
            Assert.StartsWith("Time left: 23:59", game.Label("GuildGymWnd/m_RemainingUsageTime"));
            Assert.Equal(1, Me.Rows<DB_GUILD_GYM_DATA>("guildGym")[0].originLevel);
        }

        [Fact]
        public void Step17_ATrainedHeroGetsItsExpWhenTheGymIsSettled()
        {
            // An hour passes in the gym.
            DB_GUILD_GYM_DATA gym = Me.Rows<DB_GUILD_GYM_DATA>("guildGym")[0];
            // Moves the refuel time back one hour on the server row, without going through the
            // client.
            gym.refuelingTime = gym.refuelingTime.AddHours(-1);
            // The first machine's use time is set to match, so the machine counts one full hour of
            // training.
            Me.Rows<DB_GUILD_GYM_MACHINE_DATA>("guildGymMachines")[0].useTime = gym.refuelingTime;
            DB_HERO_DATA hero = Me.Heroes[1];
            // The hero's exp is taken before the gym opens, because opening it settles the
            // training.
            long exp = hero.exp;

            OpenOwnGym();
            // One hour of training gives the hero 20 exp, and the step waits for the client's copy
            // to show it.
            game.Wait(() => GData.PlayerParams.m_Heros[hero.lUniqueID].exp == exp + 20);

            Assert.Equal(exp + 20, Me.Heroes[1].exp);
        }

        [Fact]
        public void Step18_AGymMachineIsBought()
        {
            OpenOwnGym();
            game.Touch("click " + game.Showing("Buy", "m_GuildGymMachineUnitsGrid") + "/m_Button");
            Confirm();
            // Waits for the purchase count to reach 1, then lets the window redraw for half a
            // second.
            game.Wait(() => GData.PlayerParams.m_DbGuildGymData.purchasedMachineNumber == 1);
            Engine.RunRealtime(0.5f);

            Assert.Equal(1, GData.PlayerParams.m_DbGuildGymMachineDataList.Count(m => m.purchased));
            // The machine cost 30 free points: the 50 left after the founding drop to 20.
            Assert.Equal(20, Me.FreePoints);
            // The server now holds two machine rows: the one holding the hero from Step15 and the
            // one just bought.
            Assert.Equal(2, Me.Rows<DB_GUILD_GYM_MACHINE_DATA>("guildGymMachines").Count);
        }

        /// <summary>
        /// Opens the gym without switching tabs and waits for the member grid instead of the
        /// machine grid.
        /// </summary>
        void OpenGuildGym()
        {
            OpenGuild();
            game.Touch("click GuildMain/m_Buttons7");
            game.Wait(() => GuildGymWnd.g_Instance != null && GuildGymWnd.g_Instance.m_GuildGymMemberUnitsGrid.transform.childCount > 0);
        }

        [Fact]
        public void Step19_AMembersHeroIsFueled()
        {
            OpenGuildGym();
            // The fuel button on the member's unit switches the window to that member's machines
            // and shows the daily fuel count.
            game.Touch("click " + game.Showing("Yuki", "m_GuildGymMemberUnitsGrid") + "/m_FuelButton");
            game.Wait(() => GuildGymWnd.g_Instance.m_FuelDailyCountObject.activeSelf && GuildGymWnd.g_Instance.m_GuildGymMachineUnitsGrid.transform.childCount > 0);
            game.Touch("click " + game.Showing("Fuel", "m_GuildGymMachineUnitsGrid") + "/m_Button");
            // One fuel uses one of the five daily fuels.
            game.Wait(() => GData.PlayerParams.m_DbGuildGymData.fuelDailyCount == 1);

            Assert.Equal("Fuel left today: 4/5", game.Label("GuildGymWnd/m_FuelDailyCount_2"));
            // The member's machine holds 100 fuel exp after one fuel.
            Assert.Equal(100, Other("Yuki").Rows<DB_GUILD_GYM_MACHINE_DATA>("guildGymMachines")[0].fuelExp);
        }

        [Fact]
        public void Step20_ARandomMemberIsFueled()
        {
            OpenGuildGym();
            game.Touch("click GuildGymWnd/m_RandomFuelButton");
            // The random fuel is the second of the day, so the count waits for 2.
            game.Wait(() => GData.PlayerParams.m_DbGuildGymData.fuelDailyCount == 2);

            Assert.Equal("Fuel left today: 3/5", game.Label("GuildGymWnd/m_FuelDailyCount_1"));
            // The fuel went to the same member, the guild's only member besides the founder, whose
            // fuel exp rose from 100 to 200.
            Assert.Equal(200, Other("Yuki").Rows<DB_GUILD_GYM_MACHINE_DATA>("guildGymMachines")[0].fuelExp);
        }

        [Fact]
        public void Step21_AMemberIsExpelled()
        {
            OpenHall();
            game.Touch("click GuildHallWnd/m_ManagementButton");
            game.Touch("click " + game.Showing("Yuki", "m_GuildMemberUnitsGrid") + "/m_ExpelButton");
            Confirm();
            // The client's member list dropping to one marks the expulsion as done.
            game.Wait(() => GData.PlayerParams.m_DbGuildMemberDataList.Count == 1);
            Engine.RunRealtime(0.5f);

            Assert.Equal(new[] { "Alice" }, GuildHallWnd.g_Instance.m_GuildMemberUnitsGrid.GetComponentsInChildren<GuildMemberUnit>().Select(u => u.m_PlayerNameLabel.text));
            // The expelled member keeps no membership row.
            Assert.Null(Membership(Other("Yuki")));
        }

        [Fact]
        public void Step22_TheGuildsGamesAreNotOpen()
        {
            OpenGuild();
            game.Touch("click GuildMain/m_Buttons0");
            // The m_Buttons0 entry only shows this message.
            Assert.Equal("This is not open yet.", Message());
            CloseMessage();
        }

        [Fact]
        public void Step23_AGuildFoundedWithTooFewPointsIsRefused()
        {
            OpenHall();
            // The founder leaves her own guild the same way a member left it in Step05.
            game.Touch("click GuildHallWnd/m_QuitButton");
            Confirm();
            game.Wait(() => GuildMain.g_Instance == null);
            TypeGuildName("Alice Two");
            Confirm();
            game.Wait(() => TouchScreen.Find("PopupWnd/m_MessageLabel") != null);
            // Founding again with 20 free points is refused for lack of points.
            Assert.Equal("Not enough points.", Message());
            CloseMessage();
            Assert.Equal(20, Me.FreePoints);
            // Her points stay at 20 and she remains without a guild.
            Assert.Null(Membership(Me));
        }
    }
}
