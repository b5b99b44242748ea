/*
 * Walks one shared player through the main screen: header labels and badges, the month-login
 * calendar and keep-login reward, quests, newcomer steps, mail, and the stamina purchase.
 * MainScreenFixture logs Alice in, changes her state on the server (tutorial done, stamina, three
 * mails) and logs in again so the client loads it. xUnit builds the fixture once for the class and
 * hands it to every test instance. ByName orders the tests by method name, so Step1 to Step9 run
 * in sequence and each starts from the windows and rows the previous one left open or changed. New
 * names must keep sorting in this order; a Step10 would sort before Step2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace TELRELIN.Client.Tests
{
    /// <summary>
    /// One player past the tutorial, logged in again on a new day: stamina spent 9.5 minutes ago and
    /// mail in the box besides the welcome mail. The tests run in the order of their names and go on
    /// from each other's state.
    /// </summary>
    public sealed class MainScreenFixture : IDisposable
    {
        /// <summary>
        /// Built when the fixture is built and disposed in Dispose, so every test shares one
        /// running game.
        /// </summary>
        public readonly Game Game = new Game();
        public readonly Player Player;

        public MainScreenFixture()
        {
            Game.Login("Alice");
            // The single Login above has created exactly one player.
            Player = Game.Server.State.Players[0];
            Player.TutorFlag = (long)C2M_SendTutorFlag.TUTOR_FLAG.FIRST_ALL;
            Player.Resources.ap = 10;
            // Stamina time is stored in ticks. Going 9.5 minutes back leaves the count half a
            // minute past its third 3-minute step, not on a step boundary.
            Player.Resources.lastaptime = DateTime.Now.AddMinutes(-9.5).Ticks;
            Mail("Welcome", null);
            Mail("Read me", null);
            // Reward triple: the ITEM type, item 12002 and count 4. Step7 checks that 12002 grows
            // by 4.
            Mail("Stones", new[] { (int)M2C_DB_MAIL_DATA.GET_TYPE.ITEM, 12002, 4 });
            // Logs in again so the client loads the flag, stamina and mails set above.
            Game.Login();
        }

        /// <summary>
        /// Sets both title and content to the given text, because Step7 finds mails by Content.
        /// With null get, get1 is left alone and the mail carries no reward.
        /// </summary>
        void Mail(string content, int[] get)
        {
            M2C_DB_MAIL_DATA mail = new M2C_DB_MAIL_DATA();
            mail.Sender = "System";
            mail.Title = content;
            mail.Content = content;
            if (get != null)
                mail.get1 = get;
            Game.Server.SendMail(Player, mail);
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }

    /// <summary>
    /// Sorts the test cases by method name, which is what makes the Step prefixes set the run
    /// order.
    /// </summary>
    public sealed class ByName : ITestCaseOrderer
    {
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
        {
            return testCases.OrderBy(t => t.TestMethod.Method.Name);
        }
    }

    /// <summary>
    /// The orderer is found by its full type name and assembly name, so renaming ByName or its
    /// namespace must be matched here.
    /// </summary>
    [TestCaseOrderer("TELRELIN.Client.Tests.ByName", "TELRELIN.Client.Tests")]
    public class MainScreenTests : IClassFixture<MainScreenFixture>
    {
        /// <summary>
        /// Both belong to the shared fixture, so any change a test makes carries over into the next
        /// test.
        /// </summary>
        readonly Game game;
        readonly Player player;

        public MainScreenTests(MainScreenFixture fixture)
        {
            game = fixture.Game;
            player = fixture.Player;
        }

        /// <summary>
        /// Counts item stacks on the server player. ClientBagCount counts the same item in the
        /// client's copy, and the tests compare the two to check they stay in step.
        /// </summary>
        int BagCount(uint itemId)
        {
            return player.Items.Where(i => i.ItemID == itemId).Sum(i => i.Num);
        }

        int ClientBagCount(uint itemId)
        {
            return GData.PlayerParams.m_Items.Values.Where(i => i.ItemID == itemId).Sum(i => i.Num);
        }

        /// <summary>
        /// Waits until the popup is gone before the caller touches anything else.
        /// </summary>
        void ClosePopup()
        {
            game.Touch("click PopupWnd/m_ConfirmButton");
            game.Wait(() => PopupWnd.g_Instance == null);
        }

        [Fact]
        public void Step1_MainScreenShowsThePlayerAndItsBadgesAndGoesHome()
        {
            Assert.Equal("Alice", game.Label("MainScreen/m_MainName"));
            Assert.Equal("1", game.Label("MainScreen/m_MainLevel"));
            Assert.Equal("NEXT 100", game.Label("MainScreen/m_MainNextExp"));
            Assert.Equal("10000", game.Label("MainScreen/m_MainMoney"));
            Assert.Equal("100", game.Label("MainScreen/m_MainPoint"));
            // 10 stamina 9.5 minutes ago: three whole 3-minute steps came back.
            Assert.Equal("13/21", game.Label("MainScreen/m_MainAP"));
            // One main-screen hero figure for each hero the server player owns.
            Assert.Equal(player.Heroes.Count, MainScreenControll.g_Instance.m_MainHeroSDs.Count);
            // The marquee runs the announcement that M2C_Government brought.
            Assert.Equal("Welcome to the game.", game.Label("MainScreen/m_Marquee"));
            // Claimable: the first keep-login day, "Reach level 1" and "Hold 5000 gold"; two reward mails.
            Assert.Equal("3", game.Label("MainScreen/m_QuestRequest"));
            Assert.Equal("2", game.Label("MainScreen/m_NewAward"));

            // The team window shows team 1's heroes in its four slots.
            game.Touch("click MainScreen/m_TeamButton");
            // The window is ready once TeamWnd exists and the main screen's disable object 6,
            // which the test later clicks to leave, is active.
            game.Wait(() => TeamWnd.g_Instance != null && MainScreenControll.g_Instance.m_DisAbleObj[6].activeSelf);
            // A nonzero first party slot marks a hero as in team 1.
            List<string> team = player.Heroes.Where(h => h.acParty[0] != 0).Select(h => h.HeroData.pName).ToList();
            Assert.NotEmpty(team);
            // Names are sorted on both sides, so only membership is checked here and not slot
            // order. Slots are read as clones #1 to #count.
            Assert.Equal(team.OrderBy(n => n), Enumerable.Range(1, team.Count).Select(k => game.Label("TeamWnd/m_TeamHerosGrid/TeamHero(Clone)#" + k + "/_labelHeroName")).OrderBy(n => n));
            // Four slots only: a fifth clone must not exist.
            Assert.Null(TouchScreen.Find("TeamWnd/m_TeamHerosGrid/TeamHero(Clone)#5"));
            game.Showing("Gives no bonus in battle.", "TeamWnd");
            game.Touch("click MainScreen/m_DisAbleObj6");
            game.Wait(() => TeamWnd.g_Instance == null);
            // After leaving the team window, disable object 0 is active again, which marks the
            // home state.
            Assert.True(MainScreenControll.g_Instance.m_DisAbleObj[0].activeSelf);
        }

        [Fact]
        public void Step2_FirstLoginOfTheDayOpensTheCalendarWithTheDaysReward()
        {
            game.Wait(() => MonthLoginControl.g_Instance != null);
            // This month's calendar row for day 1, picked by the last two digits of its id.
            _MONTHDATA_ today = _MONTHDATA_.GetMonthData(DateTime.Now.Month).First(m => m.id % 100 == 1);
            Assert.Equal(today.TitleName, game.Label("MonthLogin/m_LoginTitle"));
            Assert.Equal(_ITEMDATA_.GetData(today.Item[0]).pComment, game.Label("MonthLogin/m_AwardDetail"));
            game.Wait(() => PopupWnd.g_Instance != null);
            Assert.Equal("Day 1: Skill Bookx1", game.Label("PopupWnd/m_MessageLabel"));
            DB_AWARD_RECORD calendar = player.Rows<DB_AWARD_RECORD>("awardrecord").Single(r => r.AwardType == (byte)DB_AWARD_RECORD.AWARD_TYPE.LOGIN_MONTH);
            Assert.Equal(1, calendar.Count);
            // The day's reward is added to the stack the new character started with.
            Assert.Equal(Player.StartItemNum + today.ItemNum[0], BagCount(today.Item[0]));
            Assert.Equal(BagCount(today.Item[0]), ClientBagCount(today.Item[0]));
        }

        [Fact]
        public void Step3_ClosingTheCalendarClaimsTheKeepLoginRewardAndTheButtonOpensTheCalendarAgain()
        {
            // The calendar opened in Step2 is still up, and its reward popup is closed before
            // anything else is touched.
            game.Wait(() => MonthLoginControl.g_Instance != null);
            ClosePopup();
            int before = BagCount(11008);
            // Closing the calendar opens the keep-login window, which claims its reward.
            game.Touch("click MonthLogin/m_CloseBtn");
            game.Wait(() => ContinueLogin.g_Instance != null);
            Assert.Equal("Login 1 day", game.Label("ContinueLogin/m_KeepLoginTitle"));
            // The reward popup names the one book given, not the bag's stack.
            game.Wait(() => PopupWnd.g_Instance != null);
            Assert.Equal("Reward: Skill Bookx1", game.Label("PopupWnd/m_MessageLabel"));
            // Award 1 is recorded on the server once it is claimed.
            Assert.Contains(player.Rows<DB_AWARD_DATA>("award"), a => a.uAwardID == 1);
            Assert.Equal(before + 1, BagCount(11008));
            Assert.Equal(before + 1, ClientBagCount(11008));

            ClosePopup();
            game.Touch("click ContinueLogin/m_CloseBtn");
            game.Wait(() => ContinueLogin.g_Instance == null);
            game.Touch("click MainScreen/m_DialyCheckBtn");
            game.Wait(() => MonthLoginControl.g_Instance != null);
            Assert.Equal("Day 1", game.Label("MonthLogin/m_AwardSetGrid/MonthLoginItemSet/m_Day"));
            // Opening the calendar again does not give the day's reward a second time.
            Assert.Equal(before + 1, BagCount(11008));
            game.Touch("click MonthLogin/m_CloseBtn");
            // Closing the calendar again opens the keep-login window again.
            game.Wait(() => ContinueLogin.g_Instance != null);
            game.Touch("click ContinueLogin/m_CloseBtn");
            // Both windows must be closed so that Step4 starts on the bare main screen.
            game.Wait(() => ContinueLogin.g_Instance == null && MonthLoginControl.g_Instance == null);
        }
        [Fact]
        public void Step4_QuestWindowListsTheQuestsAndClaimsOneAndAll()
        {
            game.Touch("click MainScreen/m_QuestBtnVer3");
            game.Wait(() => QuestWnd.g_Instance != null);
            game.Touch("click QuestWnd/m_TabBtn0");
            Assert.Equal("Reach level 1", game.Label("QuestWnd/m_GridObj/QuestUnit/m_AwardName"));
            Assert.Equal("Complete:1/1", game.Label("QuestWnd/m_GridObj/QuestUnit/m_AwardNum"));
            // Counts before the claims, so the checks below measure only what the claims add.
            int stones = BagCount(12001), snacks = BagCount(13001);

            // Claims the top quest, recorded as award 201, which adds one of item 12001.
            game.Touch("click QuestWnd/m_GridObj/QuestUnit/m_ReadBtn");
            game.Wait(() => PopupWnd.g_Instance != null);
            Assert.Contains(player.Rows<DB_AWARD_DATA>("award"), a => a.uAwardID == 201);
            Assert.Equal(stones + 1, ClientBagCount(12001));
            ClosePopup();
            // With the level quest claimed, the gold quest moves to the top.
            Assert.Equal("Hold 5000 gold", game.Label("QuestWnd/m_GridObj/QuestUnit/m_AwardName"));

            // Claim-all takes the remaining reached quest, recorded as award 202, which adds two
            // of item 13001.
            game.Touch("click QuestWnd/m_ClickAll");
            game.Wait(() => PopupWnd.g_Instance != null);
            Assert.Contains(player.Rows<DB_AWARD_DATA>("award"), a => a.uAwardID == 202);
            Assert.Equal(snacks + 2, BagCount(13001));
            Assert.Equal(snacks + 2, ClientBagCount(13001));
            ClosePopup();
            // Only unreached quests remain; level 5 shows progress 1 of 5.
            Assert.Equal("Reach level 5", game.Label("QuestWnd/m_GridObj/QuestUnit/m_AwardName"));
            Assert.Equal("Complete:1/5", game.Label("QuestWnd/m_GridObj/QuestUnit/m_AwardNum"));
            game.Touch("click QuestWnd/m_Close");
            game.Wait(() => QuestWnd.g_Instance == null);
        }

        [Fact]
        public void Step5_NewcomerPanelClaimsAReachedStepAndGuidesToTheNext()
        {
            // The quest claimed in Step4 has reached the first newcomer step.
            Assert.Equal("Newcomer: first quest", game.Label("MainScreen/m_NewComerTitle"));
            Assert.Equal("Progress 1/1", game.Label("MainScreen/m_NewComerNum"));
            game.Touch("click MainScreen/m_NewComer");
            game.Touch("click MainScreen/m_NewComerGetBtn");
            game.Wait(() => PopupWnd.g_Instance != null);
            Assert.Contains(player.Rows<DB_AWARD_DATA>("award"), a => a.uAwardID == 101);
            ClosePopup();
            Assert.Equal("Newcomer: edit the party", game.Label("MainScreen/m_NewComerTitle"));
            Assert.Equal("Progress 0/1", game.Label("MainScreen/m_NewComerNum"));

            // Help opens a popup whose confirm button leads to the team window.
            game.Touch("click MainScreen/m_NewComerHelp");
            game.Touch("click PopupWnd/m_ConfirmButton");
            game.Wait(() => TeamWnd.g_Instance != null);
            game.Touch("click MainScreen/m_DisAbleObj6");
            game.Wait(() => TeamWnd.g_Instance == null);
        }

        [Fact]
        public void Step6_NewcomerClaimBeforeTheTargetGetsTheGamesMessage()
        {
            game.Touch("click MainScreen/m_NewComerGetBtn");
            Assert.Equal("The target is not reached yet.", game.Label("PopupWnd/m_MessageLabel"));
            ClosePopup();
            // A refused claim records no award 102.
            Assert.DoesNotContain(player.Rows<DB_AWARD_DATA>("award"), a => a.uAwardID == 102);

            // A change of the party counts the step, which is then claimed: Organize puts the strongest heroes
            // in the slots, and the server keeps that party.
            game.Touch("click MainScreen/m_TeamButton");
            game.Wait(() => TeamWnd.g_Instance != null);
            game.Touch("click TeamWnd/m_OrganizeButton");
            // (a slot is empty: the popup offers Fill besides Confirm, which organizes the whole party)
            Assert.Equal("Organize", game.Label("PopupWnd/m_TitleLabel"));
            Assert.Equal("Fill", game.Label("PopupWnd/m_CancelButton"));
            game.Touch("click PopupWnd/m_ConfirmButton");
            // Confirming organizes the whole party, and the changed party raises the newcomer step
            // to 1/1.
            game.Wait(() => game.Label("MainScreen/m_NewComerNum") == "Progress 1/1");
            List<DB_HERO_DATA> slots = TeamWnd.g_Instance.m_cuiTeamHeroList.Select(h => h.m_dbHeroData).ToList();
            Assert.Equal(player.Heroes.Count, slots.Count(h => h != null));
            // Slot i holds the hero whose first party number is i + 1, so the server's party
            // numbers start at 1 in the order the window shows.
            for (int i = 0; i < player.Heroes.Count; i++)
                Assert.Equal(i + 1, player.Heroes.Single(h => h.lUniqueID == slots[i].lUniqueID).acParty[0]);
            // Every hero ends up in team 1.
            Assert.Equal(player.Heroes.Count, player.Heroes.Count(h => h.acParty[0] != 0));
            game.Touch("click MainScreen/m_DisAbleObj6");
            game.Wait(() => TeamWnd.g_Instance == null);
            game.Touch("click MainScreen/m_NewComerGetBtn");
            game.Wait(() => PopupWnd.g_Instance != null);
            Assert.Contains(player.Rows<DB_AWARD_DATA>("award"), a => a.uAwardID == 102);
            ClosePopup();
            Assert.Equal("Newcomer: all done", game.Label("MainScreen/m_NewComerTitle"));
        }

        [Fact]
        public void Step7_MailIsListedReadDeletedAndTaken()
        {
            // Money and counts before the mails are taken, as a base for the checks below.
            long money = player.Resources.money;
            int stones = BagCount(12002), snacks = BagCount(Player.WelcomeItem);
            game.Touch("click MainScreen/m_GiftBtnVer3");
            game.Wait(() => MailWnd.g_Instance != null);
            // Picks the list of mails without rewards.
            game.Touch("click MailWnd/m_MailBG");
            // The list shows the mails without rewards first, newest first, and reads them all.
            Assert.Equal("Read me", game.Label("MailWnd/m_MailGrid/MailUnit(Clone)/m_Context"));
            Assert.Equal("Read", game.Label("MailWnd/m_MailGrid/MailUnit(Clone)/m_ReadBtnLabel"));
            // Opening the list marks every mail as read on the server.
            game.Wait(() => player.Rows<M2C_DB_MAIL_DATA>("mail").All(m => m.IsRead()));

            // The newest mail comes first. Each pass reads the top mail, deletes it on both server
            // and client, and confirms.
            foreach (string content in new[] { "Read me", "Welcome" })
            {
                game.Touch("click MailWnd/m_MailGrid/MailUnit(Clone)/m_ReadBtn");
                Assert.Equal(content, game.Label("MailWnd/m_MailContext"));
                game.Touch("click MailWnd/m_MailDeleteBtn");
                game.Wait(() => !player.Rows<M2C_DB_MAIL_DATA>("mail").Any(m => m.Content == content) && !GData.PlayerParams.m_Mails.Values.Any(m => m.Content == content));
                game.Touch("click MailWnd/m_MailOKbBtn");
            }

            // With both plain mails gone, the top unit is the Stones mail; reading it takes its
            // four items.
            game.Touch("click MailWnd/m_MailGrid/MailUnit(Clone)/m_ReadBtn");
            game.Wait(() => PopupWnd.g_Instance != null);
            Assert.Equal(stones + 4, BagCount(12002));
            Assert.Equal(stones + 4, ClientBagCount(12002));
            ClosePopup();
            // The new character's welcome mail: its item and gold.
            Assert.Equal("Welcome, Alice! Here is a gift for the road.", game.Label("MailWnd/m_MailGrid/MailUnit(Clone)/m_Context"));
            game.Touch("click MailWnd/m_AwardBG");
            // Take-all adds the welcome gold and item and leaves no mail on either side.
            game.Touch("click MailWnd/m_ClickAllAward");
            game.Wait(() => PopupWnd.g_Instance != null);
            Assert.Equal(money + Player.WelcomeMoney, player.Resources.money);
            Assert.Equal(money + Player.WelcomeMoney, GData.PlayerParams.m_lMoney);
            Assert.Equal(snacks + Player.WelcomeItemNum, ClientBagCount(Player.WelcomeItem));
            Assert.Empty(player.Rows<M2C_DB_MAIL_DATA>("mail"));
            Assert.Empty(GData.PlayerParams.m_Mails);
            ClosePopup();
            game.Touch("click MailWnd/m_Close");
            game.Wait(() => MailWnd.g_Instance == null);
        }

        [Fact]
        public void Step8_StaminaButtonFillsStaminaForItsPrice()
        {
            // Points count free and paid points together, since the price may come from either.
            long points = player.FreePoints + player.Points;
            game.Touch("click MainScreen/m_APResumeBtn");
            Assert.Equal("Recover energy for 10 points?", game.Label("PopupWnd/m_MessageLabel"));
            game.Touch("click PopupWnd/m_ConfirmButton");
            game.Wait(() => game.Label("MainScreen/m_MainAP") == "21/21");
            // The drop equals the price from the price table.
            Assert.Equal(points - _PRICEDATA_.GetEnergyResume(), player.FreePoints + player.Points);
            // 21 is the maximum, as the 21 in the label shows.
            Assert.Equal(21, player.Resources.ap);
            // The label drops by 10, matching the popup's offer, so the table's price must be 10
            // for this step to pass.
            Assert.Equal((points - 10).ToString(), game.Label("MainScreen/m_MainPoint"));
        }

        [Fact]
        public void Step9_StaminaButtonWithFullStaminaGetsTheGamesMessage()
        {
            // Stamina is still 21 of 21 after Step8, so the button refuses with a message instead
            // of offering a purchase.
            game.Touch("click MainScreen/m_APResumeBtn");
            Assert.Equal("Energy is full.", game.Label("PopupWnd/m_MessageLabel"));
            ClosePopup();
        }
    }
}
