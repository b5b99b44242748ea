using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;
using Xunit;

namespace TELRELIN.Client.Tests
{
    /// <summary>The first-login lesson's fight path: the first battle.</summary>
    public class FirstBattleTutorialTests
    {
        /// <summary>backOut: Skip, then Cancel at "Skip the tutorial?", starts the same battle as Fight.</summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ANewPlayerFightsTheFirstBattleAndTheFirstLoginLessonEnds(bool backOut)
        {
            using (Game game = new Game())
            {
                game.Login("Bob", false);
                TutorialTests.Tap(game, () => TouchScreen.Find("PopupWnd/m_ConfirmButton") != null);
                if (backOut)
                {
                    game.Touch("click PopupWnd/m_CancelButton");
                    Assert.Equal("Skip the tutorial?", game.Label("PopupWnd/m_MessageLabel"));
                    game.Touch("click PopupWnd/m_CancelButton");
                }
                else
                    game.Touch("click PopupWnd/m_ConfirmButton");

                const string speedUp = "Your heroes fight on their own. Tap to speed the battle up.";
                game.Wait(() => BattleMain._instance != null && TutorialTests.Shows(speedUp));
                Assert.NotNull(TouchScreen.Find("TutorialWnd/m_Arrow"));
                Assert.Equal(2, BattleMain._instance._allPlayerUnitList.Count);
                // The tap speeds the battle up and starts the heroes and the monsters.
                TutorialTests.Tap(game, () => TutorialWnd.g_Instance.bSetEvent);
                // The lesson's battle switches the auto and speed buttons' colliders off: show marks neither and a touch does nothing.
                Assert.DoesNotContain(TouchScreen.Show().Split('\n'), l => l.EndsWith("/_AutoBtn") || l.EndsWith("/_SpeedUpBtn"));
                game.Touch("click _AutoBtn");
                game.Touch("click _SpeedUpBtn");
                Assert.Equal("Battle (31)", GameObject.HeldComponents<UISprite>(TouchScreen.Find("_AutoBtn/m_BG"))[0].spriteName);
                Assert.Equal(1.5f, Time.timeScale);

                // The monsters fall, the win fades to white and back to the main screen, which sends the lesson's bit.
                Assert.True(Engine.RunUntil(() => BattleMain._instance == null && (game.Player.TutorFlag & 1) != 0, 180f, true), "no win");
                Assert.Equal((long)C2M_SendTutorFlag.TUTOR_FLAG.FIRST_LOGIN, game.Player.TutorFlag);
                // The first draw's lesson follows.
                game.Wait(() => TutorialTests.Shows("Heroes answer a call. Tap Draw."));
                Assert.Equal(1L, GData.PlayerParams.m_lTutorFlag);
            }
        }
    }
}
