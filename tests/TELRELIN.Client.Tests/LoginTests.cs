/*
 * Drives the client end to end against the server held by Game: creating an account through the
 * character window, logging the saved account in again, and paging the month-login calendar. Each
 * test builds its own Game in a using block, so it is disposed when the test ends. Login with a
 * name goes through character creation. Login with no name signs the saved account in again, which
 * is how these tests make the client reload state they changed on the server player.
 */
using System.Linq;
using GameServer;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using Xunit;

namespace TELRELIN.Client.Tests
{
    public class LoginTests
    {
        [Fact]
        public void NewAccountIsCreatedThroughTheCharacterWindowAndReachesTheMainScreen()
        {
            using (Game game = new Game())
            {
                game.Start();
                game.Touch("click m_StartBtn");
                // Typing waits until the character window exists, because Touch addresses its
                // controls by name.
                game.Wait(() => CreateCharacterWnd.g_Instance != null);

                // A name that the game's word check refuses gets its message, and nothing is sent.
                game.Touch("type m_NameInput bad#name");
                game.Touch("click CreateCharacterWnd/m_StartBtn");
                Assert.Equal("The name contains words that are not allowed.", game.Label("PopupWnd/m_MessageLabel"));
                // The server holding no player shows that no create request reached it.
                Assert.Empty(game.Server.State.Players);
                game.Touch("click PopupWnd/m_ConfirmButton");

                game.Touch("type m_NameInput Alice");
                game.Touch("click CreateCharacterWnd/m_StartBtn");
                // The main screen must be both created and active before its labels are read.
                game.Wait(() => MainScreenControll.g_Instance != null && MainScreenControll.g_Instance.gameObject.activeInHierarchy);
                // Lets the engine run one more second before any label is checked.
                UnityEngine.Engine.Run(1f);

                Assert.Equal("Alice", game.Label("MainScreen/m_MainName"));
                Assert.Equal("1", game.Label("MainScreen/m_MainLevel"));
                Assert.Equal("10000", game.Label("MainScreen/m_MainMoney"));
                Assert.Equal("100", game.Label("MainScreen/m_MainPoint"));
                // Creating the character leaves an account id in GData, which the next test relies
                // on to log in again.
                Assert.NotEqual(string.Empty, GData.g_pAccount);
            }
        }

        [Fact]
        public void TheSavedAccountLogsInAgain()
        {
            using (Game game = new Game())
            {
                game.Login("Bob");
                string account = GData.g_pAccount;

                // No name is passed, so this reuses the account saved by the first Login.
                game.Login();

                // The character window never opening shows that the saved account went straight to
                // the main screen.
                Assert.Null(CreateCharacterWnd.g_Instance);
                Assert.Equal(account, GData.g_pAccount);
                Assert.Equal("Bob", game.Label("MainScreen/m_MainName"));
            }
        }

        [Fact]
        public void TheCalendarsSecondTabShowsTheDaysAfterThe28th()
        {
            using (Game game = new Game())
            {
                game.Login("Carol");
                // Marking the tutorial done on the server takes effect only after the next Login.
                game.Player.TutorFlag = (long)C2M_SendTutorFlag.TUTOR_FLAG.FIRST_ALL;
                game.Login();
                game.CloseCalendar();
                // The server counts this month's 29th login day.
                game.Player.Rows<DB_AWARD_RECORD>("awardrecord").Single(r => r.AwardType == (byte)DB_AWARD_RECORD.AWARD_TYPE.LOGIN_MONTH).Count = 29;
                // Logs in again so the client reads the changed day count.
                game.Login();

                game.Touch("click MainScreen/m_DialyCheckBtn");
                game.Wait(() => MonthLoginControl.g_Instance != null);
                // With the count at 29 the grid starts at day 15, so item k shows day k + 14: #1
                // is day 15, #15 is day 29 and #17 is day 31.
                Assert.Equal("Day 15", game.Label("MonthLogin/m_AwardSetGrid/MonthLoginItemSet#1/m_Day"));
                Assert.Equal("Day 29", game.Label("MonthLogin/m_AwardSetGrid/MonthLoginItemSet#15/m_Day"));
                Assert.Equal("Day 31", game.Label("MonthLogin/m_AwardSetGrid/MonthLoginItemSet#17/m_Day"));
            }
        }
    }
}
