/*
 * Drives a stage's story dialog through its three lines, with next, auto, the log and skip, and
 * checks that the dialog list is recorded on both client and server. OpenStory wins the first
 * chapter's two stages so that stage 401's story opens before its battle. Tap waits until the
 * window is taking taps again, and WaitForLine polls the talk text, so the lines are checked in
 * the order they play.
 */
using System.Linq;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;
using Xunit;

namespace TELRELIN.Client.Tests
{
    /// <summary>The story dialog before a stage's first battle (chapter "Main 2", stage 401, dialog list 2).</summary>
    public class DialogTests
    {
        /// <summary>Waits until the window takes taps again (the line's effects are done), then taps.</summary>
        static void Tap(Game game, string button)
        {
            // The window is taken as ready once the next button's click handler is set again,
            // which happens after the current line's effects finish; a tap sent earlier would be
            // lost.
            game.Wait(() => UIEventListener.Get(DialogWnd.g_Instance.m_NextBtn).onClick != null);
            game.Touch("click DialogWnd/" + button);
        }

        static void WaitForLine(Game game, string name, string talk)
        {
            game.Wait(() => DialogWnd.g_Instance.m_TalkText.text == talk);
            Assert.Equal(name, game.Label("DialogWnd/m_TalkerName"));
            Assert.Equal(talk, game.Label("DialogWnd/m_TalkText"));
        }

        /// <summary>From login to the first line of stage 401's story.</summary>
        static void OpenStory(Game game)
        {
            game.Login();
            BattleTests.WinNextStage(game);
            BattleTests.WinNextStage(game);
            // After the two wins, the first slot in the chapter grid opens chapter Main 2.
            game.Touch("click m_ChapterObjGrid/001");
            Assert.Equal("Main 2", game.Label("MainMapWnd/m_Chapter"));
            game.Touch("click MapPointObj");
            game.Wait(() => TeamWnd.g_Instance != null);
            game.Touch("click TeamWnd/m_Btn");
            game.Wait(() => DialogWnd.g_Instance != null);
        }

        [Fact]
        public void AStageStoryPlaysItsLinesWithNextAutoAndTheLogIsSavedAndSkipGoesToTheBattle()
        {
            using (Game game = new Game())
            {
                OpenStory(game);
                WaitForLine(game, "Hero 18", "The road north is open at last.");
                Assert.Equal("Main 2", game.Label("DialogWnd/m_TitleLabel"));
                Assert.NotNull(TouchScreen.Find("DialogWnd/m_LeftHeroEmoticonsPic"));
                // The client records dialog list 2 first, and the server then holds exactly one
                // row for it.
                game.Wait(() => GData.PlayerParams.m_DBDialogDataList.Any(d => d.unXmlID == 2));
                Assert.Equal(2u, game.Player.Rows<DB_DIALOG_DATA>("dialogs").Single().unXmlID);

                DialogWnd wnd = DialogWnd.g_Instance;
                Tap(game, "m_AutoBtn");
                // The auto sprite reads auto_p while auto is on and auto_n after the second tap
                // turns it off.
                Assert.Equal("auto_p", wnd.m_AutoBtnBG.spriteName);
                WaitForLine(game, "Hero 19", "Then we march before the enemy wakes.");
                Tap(game, "m_AutoBtn");
                Assert.Equal("auto_n", wnd.m_AutoBtnBG.spriteName);
                Tap(game, "m_NextBtn");
                WaitForLine(game, "Alice", "Follow me, all of you.");

                Tap(game, "m_LogBtn");
                Assert.True(wnd.m_DialogLogObj.activeSelf);
                DialogLogUnit[] log = wnd.m_DialogLogGrid.GetComponentsInChildren<DialogLogUnit>();
                Assert.Equal(new[] { "Hero 18", "Hero 19", "Alice" }, log.Select(u => u.m_Name.text));
                Assert.Equal("Follow me, all of you.", log[2].m_Talk.text);
                // Tapping the mask closes the log and leaves the dialog where it was.
                game.Touch("click DialogWnd/m_DialogMask");
                Assert.False(wnd.m_DialogLogObj.activeSelf);

                game.Touch("click DialogWnd/m_SkipBtn");
                game.Wait(() => BattleMain._instance != null);
                Assert.Null(DialogWnd.g_Instance);
            }
        }

        [Fact]
        public void AutoTurnedOnOffAndOnAgainAdvancesAtItsOwnPace()
        {
            using (Game game = new Game())
            {
                OpenStory(game);
                WaitForLine(game, "Hero 18", "The road north is open at last.");
                game.Touch("click DialogWnd/m_AutoBtn");
                // The time auto first comes on is the reference for both runs below.
                float on = Time.time;
                WaitForLine(game, "Hero 19", "Then we march before the enemy wakes.");
                game.Touch("click DialogWnd/m_AutoBtn");
                // Auto stays off until 2 s after it first came on, and is then turned on again at
                // that moment.
                Engine.Run(on + 2f - Time.time);
                game.Touch("click DialogWnd/m_AutoBtn");
                WaitForLine(game, "Alice", "Follow me, all of you.");

                // The last line stays its 3 s after auto came on again; the first turn's pace is gone.
                Engine.Run(on + 3.5f - Time.time);
                Assert.NotNull(DialogWnd.g_Instance);
                Assert.Equal("Follow me, all of you.", game.Label("DialogWnd/m_TalkText"));
                game.Wait(() => BattleMain._instance != null);
                Assert.Null(DialogWnd.g_Instance);
            }
        }
    }
}
