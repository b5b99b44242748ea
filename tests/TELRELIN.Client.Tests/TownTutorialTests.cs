using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;
using Xunit;

namespace TELRELIN.Client.Tests
{
    /// <summary>The town lesson and the first battle of the first-login lesson.</summary>
    public class TownTutorialTests
    {
        const long TownBit = (long)C2M_SendTutorFlag.TUTOR_FLAG.TownWnd;

        [Fact]
        public void ANewPlayersFirstVisitWalksTheTownLesson()
        {
            using (Game game = new Game())
            {
                game.Login("Tom", false);
                // The first-login lesson is skipped with every later lesson but the town's held as finished.
                TutorialTests.Tap(game, () => TouchScreen.Find("PopupWnd/m_CancelButton") != null);
                game.Touch("click PopupWnd/m_CancelButton");
                game.Player.TutorFlag |= Game.Lessons & ~TownBit;
                game.Touch("click PopupWnd/m_ConfirmButton");
                game.Wait(() => TutorialWnd.g_Instance == null && (GData.PlayerParams.m_lTutorFlag & Game.Lessons) == (Game.Lessons & ~TownBit));

                game.Touch("click m_TownBtnVer3");
                game.Wait(() => TownMain.g_Instance != null && TutorialTests.Shows("This is your town. Its buildings open as you grow."));
                Assert.NotNull(TouchScreen.Find("TutorialWnd/m_SkipBtn"));
                // The town's camera first runs up to its top while the step fades in.
                Engine.Run(1f);
                TutorialTests.Tap(game, () => TutorialTests.Shows("Your heroes rest in the hostel."));
                Assert.NotNull(TouchScreen.Find("TutorialWnd/m_Arrow"));
                Assert.NotNull(TouchScreen.Find("TutorialWnd/m_Slt"));
                TutorialTests.Tap(game, () => TutorialTests.Shows("Touch a hero to hear them."));
                Assert.True(Hostel.g_Instance != null && !TownMain.g_Instance.gameObject.activeSelf);
                TutorialTests.Tap(game, () => TutorialTests.Shows("Back to the town."));
                TutorialTests.Tap(game, () => TutorialTests.Shows("The library is up the hill."));
                Assert.True(Hostel.g_Instance == null && TownMain.g_Instance.gameObject.activeSelf);
                TutorialTests.Tap(game, () => TutorialTests.Shows("The library keeps every hero and weapon you have met."));
                TutorialTests.Tap(game, () => TutorialTests.Shows("Now the town is yours."));
                Assert.True(LibraryWnd.g_Instance != null);
                // The last step closes the library and the lesson's bit goes to the server, whose answer ends it.
                TutorialTests.Tap(game, () => TutorialWnd.g_Instance == null);
                Assert.True(LibraryWnd.g_Instance == null && TownMain.g_Instance.gameObject.activeInHierarchy);
                Assert.Equal(TownBit, game.Player.TutorFlag & TownBit);
                Assert.Equal(TownBit, GData.PlayerParams.m_lTutorFlag & TownBit);
            }
        }
    }
}
