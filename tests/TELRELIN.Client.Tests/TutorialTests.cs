using System;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;
using Xunit;

namespace TELRELIN.Client.Tests
{
    /// <summary>The new player's tutorial and the story dialogs.</summary>
    public class TutorialTests
    {
        const long FirstLoginAndBattle = (long)(C2M_SendTutorFlag.TUTOR_FLAG.FIRST_LOGIN | C2M_SendTutorFlag.TUTOR_FLAG.FIRST_BATTLE);

        /// <summary>Taps the lesson's overlay (a tap first ends its fade) until cond holds.</summary>
        static void Tap(Game game, Func<bool> cond)
        {
            game.Wait(() => { game.Touch("click TutorialWnd"); return cond(); });
        }

        static bool Shows(string text)
        {
            GameObject label = TouchScreen.Find("TutorialWnd/m_Text");
            return label != null && GameObject.HeldComponents<UILabel>(label)[0].text == text;
        }

        [Fact]
        public void TheFirstLoginLessonsSkipEndsTheBattleAndTheFirstDrawFollows()
        {
            using (Game game = new Game())
            {
                game.Login("Alice", false);
                game.Wait(() => TutorialWnd.g_Instance != null && TouchScreen.Find("TutorialWnd/m_Text") != null);
                Assert.Equal("Welcome, Alice. Your first battle waits behind the adventure button.", game.Label("TutorialWnd/m_Text"));
                Assert.NotNull(TouchScreen.Find("TutorialWnd/m_Arrow"));
                Assert.NotNull(TouchScreen.Find("TutorialWnd/m_Slt"));

                Tap(game, () => TouchScreen.Find("PopupWnd/m_CancelButton") != null);
                Assert.Equal("Your first battle is ready. Fight it now?", game.Label("PopupWnd/m_MessageLabel"));
                game.Touch("click PopupWnd/m_CancelButton");
                Assert.Equal("Skip the tutorial?", game.Label("PopupWnd/m_MessageLabel"));
                game.Touch("click PopupWnd/m_ConfirmButton");

                // The first draw has no skip: its lesson points at the draw button.
                game.Wait(() => game.Player.TutorFlag == FirstLoginAndBattle && Shows("Heroes answer a call. Tap Draw."));
                Assert.Equal(FirstLoginAndBattle, GData.PlayerParams.m_lTutorFlag & FirstLoginAndBattle);
                Assert.NotNull(TouchScreen.Find("TutorialWnd/m_Arrow"));
                Assert.Null(TouchScreen.Find("TutorialWnd/m_SkipBtn"));

                Tap(game, () => Shows("Your first call is free. Tap to call a hero."));
                Assert.True(ShopWnd.g_Instance.gameObject.activeInHierarchy);
                int heroes = GData.PlayerParams.m_Heros.Count;
                // The lesson's free call: the server draws one hero and holds the lesson's draw as taken.
                Tap(game, () => MakeHeroWnd.g_Instance != null);
                game.Wait(() => MakeHeroWnd.g_Instance.gameObject.activeInHierarchy);
                Assert.Equal(heroes + 1, GData.PlayerParams.m_Heros.Count);
                Assert.Equal(heroes + 1, game.Player.Heroes.Count);
                Assert.Equal(FirstLoginAndBattle | (long)C2M_SendTutorFlag.TUTOR_FLAG.TEACH_DRAW_HERO, game.Player.TutorFlag);
                Assert.NotEqual(0L, GData.PlayerParams.m_lTutorFlag & (long)C2M_SendTutorFlag.TUTOR_FLAG.TEACH_DRAW_HERO);

                game.Wait(() => Shows("Drag the seal to call the hero."));
                UICamera.Drag(TouchScreen.Find("MakeHeroWnd/m_Target"), new Vector2(0f, 100f));
                game.Touch("click MakeHeroWnd/m_ToPlaytCardAnimBtn");
                game.Wait(() => Shows("A hero has joined you."));

                // The map scene tells of the world; its end closes the lesson and records it.
                Tap(game, () => MapTutoria.g_Instance != null);
                // (the scene's fades run frame by frame: frames without waiting out the clock)
                Assert.True(Engine.RunUntil(() => TouchScreen.Find("MapTutoria/m_IntroLabel") != null && game.Label("MapTutoria/m_IntroLabel") == _STRINGDATA_.GetString(7107), 60f));
                Assert.True(Engine.RunUntil(() => TutorialWnd.g_Instance == null, 60f));
                game.Wait(() => MapTutoria.g_Instance == null && (GData.PlayerParams.m_lTutorFlag & (long)C2M_SendTutorFlag.TUTOR_FLAG.TEACH_DRAW_HERO) != 0);
                Assert.Equal(FirstLoginAndBattle | (long)C2M_SendTutorFlag.TUTOR_FLAG.TEACH_DRAW_HERO, game.Player.TutorFlag);
                Assert.True(MainScreenControll.g_Instance.gameObject.activeInHierarchy);
            }
        }
    }
}
