using System;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;
using Xunit;

namespace TELRELIN.Client.Tests
{
    /// <summary>The town lesson and the first battle of the first-login lesson.</summary>
    public class TownTutorialTests
    {
        const long TownBit = (long)C2M_SendTutorFlag.TUTOR_FLAG.TownWnd;

        /// <summary>Taps the lesson's overlay (a tap first ends a fade) until cond holds.</summary>
        static void Tap(Game game, Func<bool> cond)
        {
            game.Wait(() => cond() || (TutorialWnd.g_Instance != null && game.Touch("click TutorialWnd") != null && cond()));
        }

        static bool Shows(string text)
        {
            GameObject label = TouchScreen.Find("TutorialWnd/m_Text");
            return label != null && GameObject.HeldComponents<UILabel>(label)[0].text == text;
        }

        [Fact]
        public void ANewPlayersFirstVisitWalksTheTownLesson()
        {
            using (Game game = new Game())
            {
                game.Login("Tom", false);
                // The first-login lesson is skipped with every later lesson but the town's held as finished.
                Tap(game, () => TouchScreen.Find("PopupWnd/m_CancelButton") != null);
                game.Touch("click PopupWnd/m_CancelButton");
                game.Player.TutorFlag |= Game.Lessons & ~TownBit;
                game.Touch("click PopupWnd/m_ConfirmButton");
                game.Wait(() => TutorialWnd.g_Instance == null && (GData.PlayerParams.m_lTutorFlag & Game.Lessons) == (Game.Lessons & ~TownBit));

                game.Touch("click m_TownBtnVer3");
                game.Wait(() => TownMain.g_Instance != null && Shows("This is your town. Its buildings open as you grow."));
                Assert.NotNull(TouchScreen.Find("TutorialWnd/m_SkipBtn"));
                // The town's camera first runs up to its top while the step fades in.
                Engine.Run(1f);
                Tap(game, () => Shows("Your heroes rest in the hostel."));
                Assert.NotNull(TouchScreen.Find("TutorialWnd/m_Arrow"));
                Assert.NotNull(TouchScreen.Find("TutorialWnd/m_Slt"));
                Tap(game, () => Shows("Touch a hero to hear them."));
                Assert.True(Hostel.g_Instance != null && !TownMain.g_Instance.gameObject.activeSelf);
                Tap(game, () => Shows("Back to the town."));
                Tap(game, () => Shows("The library is up the hill."));
                Assert.True(Hostel.g_Instance == null && TownMain.g_Instance.gameObject.activeSelf);
                Tap(game, () => Shows("The library keeps every hero and weapon you have met."));
                Tap(game, () => Shows("Now the town is yours."));
                Assert.True(LibraryWnd.g_Instance != null);
                // The last step closes the library and the lesson's bit goes to the server, whose answer ends it.
                Tap(game, () => TutorialWnd.g_Instance == null);
                Assert.True(LibraryWnd.g_Instance == null && TownMain.g_Instance.gameObject.activeInHierarchy);
                Assert.Equal(TownBit, game.Player.TutorFlag & TownBit);
                Assert.Equal(TownBit, GData.PlayerParams.m_lTutorFlag & TownBit);
            }
        }
    }
}
