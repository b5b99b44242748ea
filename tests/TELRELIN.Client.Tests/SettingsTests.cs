/*
 * UI tests for the profile, settings, announcement, gift code, help, menu, continue-code and
 * reconnect screens, driven through the shared Game harness against the in-process server.
 * LoggedInGame logs in once for the class and closes the calendar, so each test begins on the main
 * screen with one player, whose server rows are read through the Alice property. No constructor
 * cleanup runs: each test closes the windows it opened before it ends. Tests compare, for the same
 * change, the client's cached player data, the labels on screen and the server's rows.
 */
using System;
using System.Linq;
using GameServer;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;
using Xunit;

namespace TELRELIN.Client.Tests
{
    /// <summary>One logged-in player for the profile, settings, announcement, code, help, menu and reconnect jobs.</summary>
    public sealed class LoggedInGame : IDisposable
    {
        public readonly Game Game = new Game();
        public LoggedInGame()
        {
            // The first login for the class; the second one below is what brings the calendar.
            Game.Login("Alice");
            // The day's second login brings the calendar, which takes the day's login reward.
            Game.Login();
            // Closes the calendar so the tests start on the bare main screen.
            Game.CloseCalendar();
        }
        public void Dispose() { Game.Dispose(); }
    }

    public class SettingsTests : IClassFixture<LoggedInGame>
    {
        readonly Game game;
        /// <summary>
        /// The first player in the server's state, taken by position and not by name.
        /// </summary>
        Player Alice { get { return game.Server.State.Players[0]; } }

        /// <summary>Each job starts on the main screen; each closes its windows at its end.</summary>
        public SettingsTests(LoggedInGame fixture)
        {
            game = fixture.Game;
        }

        /// <summary>
        /// Asserts the touch's reply is empty; without a condition, the wait is on one that is
        /// already true.
        /// </summary>
        void Click(string nameOrPath, Func<bool> until = null)
        {
            Assert.Equal("", game.Touch("click " + nameOrPath));
            game.Wait(until ?? (() => true));
        }

        /// <summary>Clicks the menu's entry that reads text.</summary>
        void ClickEntry(string text)
        {
            // The entry is found by its text within m_SettingObjGrid, so a word that also appears
            // elsewhere on screen doesn't match.
            Click(game.Showing(text, "m_SettingObjGrid"));
        }

        string Message { get { return game.Label("PopupWnd/m_MessageLabel"); } }

        [Fact]
        public void ProfileShowsThePlayerAndChangesAssistantAndIntroduction()
        {
            Click("m_SelfDataBtn", () => MyDataDetail.g_Instance != null);
            Assert.Equal("Alice", game.Label("MyDataDetail/m_PlayerName"));
            Assert.Equal("Account ID: " + Alice.LoginId, game.Label("MyDataDetail/m_AccountID"));
            Assert.Equal("Heroes: " + Alice.Heroes.Count, game.Label("MyDataDetail/m_HeroAmount"));

            // The assistant: pick another hero in the selection window and confirm.
            DB_HERO_DATA other = Alice.Heroes.First(h => h.heroID != GData.PlayerParams.m_ChatPicXid);
            Click("MyDataDetail/m_SetAssisterBtn", () => MyDataDetail.g_Instance.GetComponentInChildren<SelectHero>() != null);
            Click(game.Showing(other.HeroData.pName, "m_Grid"));
            // The wait ends when the client's assistant ID is the new hero; the server's profile
            // row is checked next.
            Click("PopupWnd/m_ConfirmButton", () => GData.PlayerParams.m_ChatPicXid == other.heroID);
            Assert.Equal(other.heroID, Alice.Rows<PlayerDBData>("profile")[0].nChatPicXid);

            // The introduction: a refused word gets the game's message, then a plain text is kept.
            Click("MyDataDetail/m_Edit");
            // The type command puts the text in the intro's input field.
            game.Touch("type MyDataDetail/m_EditIntro a badword here");
            Click("MyDataDetail/m_EditOK");
            // The word filter refuses the text before anything is saved.
            Assert.Equal("The text contains words that are not allowed.", Message);
            Click("PopupWnd/m_ConfirmButton");
            game.Touch("type MyDataDetail/m_EditIntro Hello there");
            // The wait ends once the client's intro holds the new text.
            Click("MyDataDetail/m_EditOK", () => GData.PlayerParams.m_pIntro == "Hello there");
            Assert.Equal("The introduction was saved.", Message);
            Click("PopupWnd/m_ConfirmButton");
            Assert.Equal("Hello there", game.Label("MyDataDetail/m_Intro"));
            Assert.Equal("Hello there", Alice.Rows<PlayerDBData>("profile")[0].pIntro);
            Click("MyDataDetail/m_Close", () => MyDataDetail.g_Instance == null);

            // The stage map's player button opens the same profile.
            Click("m_AdventureBtn", () => MainMapWnd.g_Instance != null);
            Click("MainMapWnd/m_PlayerInfoBtn", () => MyDataDetail.g_Instance != null);
            // The stage map's profile shows the intro saved above.
            Assert.Equal("Hello there", game.Label("MyDataDetail/m_Intro"));
            Click("MyDataDetail/m_Close", () => MyDataDetail.g_Instance == null);
        }

        [Fact]
        public void SettingsKeepTheVolumesThatTheAudioCallsUse()
        {
            Click("m_SettingButton", () => SettingWnd.g_Instance != null);
            // Three steps down on music, two on sound and one on voice give 0.7, 0.8 and 0.9,
            // which fits a start of 1.0 and a step of 0.1.
            for (int i = 0; i < 3; i++) Click("SettingWnd/m_BGMSubButton");
            for (int i = 0; i < 2; i++) Click("SettingWnd/m_SESubButton");
            Click("SettingWnd/m_VoiceSubButton");
            // Compared to 3 decimal places, since the steps are float sums.
            Assert.Equal(0.7f, PlayerPrefs.GetFloat(SettingWnd.PREF_SET_BGM), 3);
            Assert.Equal(0.8f, PlayerPrefs.GetFloat(SettingWnd.PREF_SET_SE), 3);
            Assert.Equal(0.9f, PlayerPrefs.GetFloat(SettingWnd.PREF_SET_VOICE), 3);
            // The music source takes the new volume at once, before the window is confirmed.
            Assert.Equal(0.7f, GData.gameMainObject.m_BGMAudioSource.volume, 3);

            // Reopened, the window shows the kept values; a click sound plays at the sound volume.
            Click("SettingWnd/m_ConfirmButton", () => SettingWnd.g_Instance == null);
            Click("m_SettingButton", () => SettingWnd.g_Instance != null);
            Assert.Equal(0.8f, SettingWnd.g_Instance.m_SEVolumnSlider.value, 3);
            Click("m_ChatBtn");
            // At least one AudioSource on NGUI's sound object plays at 0.8, the saved sound
            // volume.
            Assert.Contains(GameObject.Find("NGUI Sound").GetComponents<AudioSource>(), s => Math.Abs(s.volume - 0.8f) < 0.001f);
            Click("SettingWnd/m_ConfirmButton", () => SettingWnd.g_Instance == null);
        }
        [Fact]
        public void AnnouncementsShowWhatTheServerSentAndBannersJump()
        {
            Click("m_SettingButton", () => SettingWnd.g_Instance != null);
            Click("SettingWnd/m_GovernmentButton", () => GovenmentWnd.g_Instance != null);
            BannerLargeObj[] banners = GovenmentWnd.g_Instance.GetComponentsInChildren<BannerLargeObj>();
            // One large banner for each announcement the server sent.
            Assert.Equal(2, banners.Length);
            Click("m_BannerLargeObjGrid/BannerLargeObj#1");
            Assert.Equal("New heroes", banners[0].m_Title.text);
            Assert.Equal("New heroes have joined. See them in the hero list.", banners[0].m_Context.text);

            // An address opens in the browser; a window name opens that window. Both close the settings.
            Click("BannerLargeObj#2/m_GOBtn");
            game.Wait(() => SettingWnd.g_Instance == null && GovenmentWnd.g_Instance == null);
            // The last address opened is the one the second banner carries.
            Assert.Equal("http://127.0.0.1/notes", Application.OpenedUrls.Last());
            Click("m_SettingButton", () => SettingWnd.g_Instance != null);
            Click("SettingWnd/m_GovernmentButton", () => GovenmentWnd.g_Instance != null);
            Click("BannerLargeObj#1/m_GOBtn");
            // The first banner names a window: settings close and the hero selection window opens.
            game.Wait(() => SettingWnd.g_Instance == null && SelectHeroWnd.g_Instance != null);
        }

        [Fact]
        public void GiftCodeGivesItsRewardOnceAndUnknownCodesAreRefused()
        {
            long money = GData.PlayerParams.m_lMoney;
            Click("m_SettingButton", () => SettingWnd.g_Instance != null);
            Click("SettingWnd/m_GetVitemButton");
            game.Touch("type SettingWnd/m_GetVitemWndCardNo WELCOME1000");
            // The wait ends when the client's money is 1000 more.
            Click("SettingWnd/m_GetVitemWndOKBtn", () => GData.PlayerParams.m_lMoney == money + 1000);
            // Each reward is followed by a period and a space, so the message ends with a space.
            Assert.Equal("1000 money. 10 free points. ", Message);
            Assert.Equal((money + 1000).ToString(), game.Label("MainScreen/m_MainMoney"));
            Assert.Equal(money + 1000, Alice.Resources.money);
            Click("PopupWnd/m_ConfirmButton");

            // The used code and an unknown one each end when the loading screen goes, with nothing
            // given.
            foreach (string code in new[] { "WELCOME1000", "NOSUCHCODE" })
            {
                game.Touch("type SettingWnd/m_GetVitemWndCardNo " + code);
                Click("SettingWnd/m_GetVitemWndOKBtn", () => NowLoading.g_Instance == null);
            }
            Assert.Equal(money + 1000, GData.PlayerParams.m_lMoney);
            // Money unchanged and a single gift-code row show the code paid out once.
            Assert.Single(Alice.Rows<DB_VItem_DATA>("giftcodes"));
            Click("SettingWnd/m_ConfirmButton", () => SettingWnd.g_Instance == null);
        }

        [Fact]
        public void HelpOpensTheExplanationsAndBackClosesThem()
        {
            Click("m_SettingButton", () => SettingWnd.g_Instance != null);
            Click("SettingWnd/m_HelpButton", () => HelpWnd.g_Instance != null);
            Click("HelpWnd/m_BattleButton", () => ExplanationWnd.g_Instance != null);
            Assert.Equal("BattleExplanationWnd", ExplanationWnd.g_Instance.name);
            // The main screen's back object closes the explanation and leaves Help open.
            Click("MainScreen/m_DisAbleObj7", () => ExplanationWnd.g_Instance == null);
            Click("HelpWnd/m_EquipMergeButton", () => ExplanationWnd.g_Instance != null);
            Assert.Equal("EquipMergeExplanationWnd", ExplanationWnd.g_Instance.name);
            // The mask closes Help, and settings still has to be confirmed.
            Click("HelpWnd/m_MaskObject", () => HelpWnd.g_Instance == null);
            Click("SettingWnd/m_ConfirmButton", () => SettingWnd.g_Instance == null);
        }

        [Fact]
        public void MenuEntriesOpenTheirWindows()
        {
            Click("m_MenuPic", () => MenuWnd.g_Instance != null);
            MenuWnd menu = MenuWnd.g_Instance;
            ClickEntry("Help");
            Click("HelpWnd/m_MaskObject", () => HelpWnd.g_Instance == null);
            ClickEntry("Login board");
            // The login board opens with a wait of its own.
            game.Wait(() => MonthLoginControl.g_Instance != null);
            Click("MonthLogin/m_CloseBtn", () => MonthLoginControl.g_Instance == null);
            ClickEntry("Continue code");
            // The continue-code panel shows the player's invite ID.
            Assert.Equal(Alice.InviteId, game.Label("MenuWnd/m_ContinueCodeWndInviteCode"));
            ClickEntry("Gift code");
            Assert.True(menu.m_GetVitemWnd.activeSelf);
            ClickEntry("Announcements");
            game.Wait(() => GovenmentWnd.g_Instance != null);
            Click("GovenmentWnd/m_BannerLargeBackBtn", () => GovenmentWnd.g_Instance == null);
            ClickEntry("System");
            // System opens the settings window at once.
            Assert.NotNull(SettingWnd.g_Instance);
            Click("SettingWnd/m_ConfirmButton", () => SettingWnd.g_Instance == null);
            Click("MenuWnd/m_BlackBtn", () => MenuWnd.g_Instance == null);
        }

        [Fact]
        public void AccountMovesByContinueCodeToAnotherPhone()
        {
            Click("m_SettingButton", () => SettingWnd.g_Instance != null);
            Click("SettingWnd/m_ContuneCodeButton");
            Assert.Equal(Alice.InviteId, game.Label("SettingWnd/m_ContinueCodeWndInviteCode"));
            game.Touch("type SettingWnd/m_ContinueCodeWndPassword abc123");
            // Issuing the code with password abc123 adds one continue-code row on the server.
            Click("SettingWnd/m_ContinueCodeWndOKBtn", () => Alice.Rows<C2M_ProduceContinueCode>("continuecode").Count == 1);
            game.Wait(() => PopupWnd.g_Instance != null);
            Assert.Equal("The continue code was issued.", Message);

            // Another phone: no saved account; the title's continue-code window takes the code.
            PlayerPrefs.DeleteAll();
            // Restarts at the title screen with no saved account.
            game.Start();
            Click("m_ContinueCodeBtn");
            game.Touch("type m_ContinueCodeID " + Alice.InviteId);
            // abc-123 differs from the issued password by its hyphen and gets the wrong-code
            // message.
            game.Touch("type m_ContinueCodePassWord abc-123");
            Click("m_ContinueCodeOKBtn");
            Assert.Equal("The continue code is wrong.", game.Label("APopupWnd/m_MessageLabel"));
            Click("APopupWnd/m_ConfirmButton");
            game.Touch("type m_ContinueCodePassWord wrong1");
            Click("m_ContinueCodeOKBtn");
            Click("APopupWnd/m_ConfirmButton", () => NowLoading.g_Instance == null);
            Engine.Run(1f);
            // Another wrong password leaves the account empty and the title open.
            Assert.Equal(string.Empty, GData.g_pAccount);
            Assert.NotNull(TitleControll.g_Instance);

            game.Touch("type m_ContinueCodePassWord abc123");
            Click("m_ContinueCodeOKBtn");
            // The right password logs in; the wait ends when the main screen is active.
            Click("APopupWnd/m_ConfirmButton", () => MainScreenControll.g_Instance != null && MainScreenControll.g_Instance.gameObject.activeInHierarchy);
            Engine.Run(1f);
            Assert.Equal(Alice.Account, GData.g_pAccount);
            Assert.Equal("Alice", game.Label("MainScreen/m_MainName"));
            // The server's continue-code row is gone once the code has been used.
            Assert.Empty(Alice.Rows<C2M_ProduceContinueCode>("continuecode"));
        }

        [Fact]
        public void DroppedMapConnectionLogsInAgainThroughTheTitle()
        {
            // Kept to prove the login after the drop made a new flow controller.
            GameflowController before = GameflowController.g_Instance;
            game.Server.DropClient();
            // The lost-connection message comes in the APopupWnd variant of the popup.
            game.Wait(() => PopupWnd.g_Instance != null && PopupWnd.g_Instance.name == "APopupWnd");
            Assert.Equal("The connection to the server was lost.", game.Label("APopupWnd/m_MessageLabel"));
            // Confirming returns to the title; the wait ends once the title has its connection
            // data, so the start button can log in.
            Click("APopupWnd/m_ConfirmButton", () => TitleControll.g_Instance != null && TitleControll.g_Instance.m_ConnectionData != null);
            Click("m_StartBtn", () => GameflowController.g_Instance != before && MainScreenControll.g_Instance != null && MainScreenControll.g_Instance.gameObject.activeInHierarchy);
            Engine.Run(1f);
            Assert.Equal("Alice", game.Label("MainScreen/m_MainName"));
        }
    }
}
