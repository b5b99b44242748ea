using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;
using Xunit;

namespace TELRELIN.Client.Tests
{
    /// <summary>The new player's tutorial and the story dialogs.</summary>
    public class TutorialTests
    {
        const long FirstLoginAndBattle = (long)(C2M_SendTutorFlag.TUTOR_FLAG.FIRST_LOGIN | C2M_SendTutorFlag.TUTOR_FLAG.FIRST_BATTLE);

        [Fact]
        public void TheFirstLoginLessonPointsTheWayAndItsSkipEndsTheTutorial()
        {
            using (Game game = new Game())
            {
                game.Login("Alice", false);
                game.Wait(() => TutorialWnd.g_Instance != null && TouchScreen.Find("TutorialWnd/m_Text") != null);
                Assert.Equal("Welcome, Alice. Your first battle waits behind the adventure button.", game.Label("TutorialWnd/m_Text"));
                Assert.NotNull(TouchScreen.Find("TutorialWnd/m_Arrow"));
                Assert.NotNull(TouchScreen.Find("TutorialWnd/m_Slt"));

                game.Wait(() => { game.Touch("click TutorialWnd"); return TouchScreen.Find("PopupWnd/m_CancelButton") != null; });
                Assert.Equal("Your first battle is ready. Fight it now?", game.Label("PopupWnd/m_MessageLabel"));
                game.Touch("click PopupWnd/m_CancelButton");
                Assert.Equal("Skip the tutorial?", game.Label("PopupWnd/m_MessageLabel"));
                game.Touch("click PopupWnd/m_ConfirmButton");

                game.Wait(() => TutorialWnd.g_Instance == null && game.Player.TutorFlag == FirstLoginAndBattle);
                Assert.Equal(FirstLoginAndBattle, GData.PlayerParams.m_lTutorFlag & FirstLoginAndBattle);
                Assert.True(MainScreenControll.g_Instance.gameObject.activeInHierarchy);
            }
        }
    }
}
