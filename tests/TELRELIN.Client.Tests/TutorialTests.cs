using System;
using System.Linq;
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
        internal static void Tap(Game game, Func<bool> cond)
        {
            game.Wait(() => cond() || (TutorialWnd.g_Instance != null && game.Touch("click TutorialWnd") != null && cond()));
        }

        /// <summary>Whether the lesson's text reads text.</summary>
        internal static bool Shows(string text)
        {
            GameObject label = TouchScreen.Find("TutorialWnd/m_Text");
            return label != null && GameObject.HeldComponents<UILabel>(label)[0].text == text;
        }

        [Fact]
        public void TheFirstLoginLessonsSkipEndsTheBattleAndTheDrawsTheChangeOfEquipmentAndThePartyFollow()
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
                game.Touch("drag MakeHeroWnd/m_Target 0 100");
                game.Touch("click MakeHeroWnd/m_ToPlaytCardAnimBtn");
                game.Wait(() => Shows("A hero has joined you."));

                // The hero's reveal closes on the draw page: the gear page, its free call (group 4's bit) and its card.
                Tap(game, () => Shows("Heroes are not all: gear answers a call too."));
                game.Wait(() => Shows("Open the gear page."));
                Assert.Equal(FirstLoginAndBattle | (long)(C2M_SendTutorFlag.TUTOR_FLAG.TEACH_DRAW_HERO | C2M_SendTutorFlag.TUTOR_FLAG.FIRST_DRAW_HERO), game.Player.TutorFlag);
                Assert.True(ShopWnd.g_Instance.gameObject.activeInHierarchy);
                Tap(game, () => Shows("Your first gear call is free. Tap to call gear."));
                Assert.Equal("Gear draw", game.Label("ShopWnd/m_ActivityTitle"));
                Tap(game, () => MakeItemWnd.g_Instance != null);
                Assert.Contains(game.Player.Equips, e => e.uEquipID == 1101);
                Assert.NotEqual(0L, game.Player.TutorFlag & (long)C2M_SendTutorFlag.TUTOR_FLAG.TEACH_DRAW_EQUIP);
                // The player opens the pond's water (once the doors stand open); the reveal runs frame by frame.
                Assert.True(Engine.RunUntil(() => game.Touch("click MakeItemWnd/m_SDTrans") != null && Shows("New gear has joined you."), 120f));
                Tap(game, () => Shows("Your calls are answered."));

                // The map scene tells of the world; its end closes the lesson and records it.
                Tap(game, () => MapTutoria.g_Instance != null);
                // (the scene's fades run frame by frame: frames without waiting out the clock)
                Assert.True(Engine.RunUntil(() => TouchScreen.Find("MapTutoria/m_IntroLabel") != null && game.Label("MapTutoria/m_IntroLabel") == _STRINGDATA_.GetString(7107), 60f));
                Assert.True(Engine.RunUntil(() => MapTutoria.g_Instance == null, 60f));

                // The recorded draw starts the change of equipment: the drawn hero 101 takes on the drawn gear 1101.
                game.Wait(() => Shows("Heroes wear gear. Open your heroes."));
                Assert.NotNull(TouchScreen.Find("TutorialWnd/m_Arrow"));
                Tap(game, () => Shows("Look at your heroes one by one."));
                Tap(game, () => Shows("This is the hero who answered your call."));
                Tap(game, () => Shows("Open the hero's gear."));
                Tap(game, () => Shows("Tap the first weapon."));
                Tap(game, () => Shows("Pick the gear you called."));
                Assert.Contains(HeroDetailWnd.g_Instance.m_SelectEquip.m_EquipUnitList, u => u.m_DBEquipData.uEquipID == 1101);
                Tap(game, () => Shows("Confirm the change."));
                // The confirm sends the change; the server's answer moves the lesson on.
                Tap(game, () => PopupWnd.g_Instance == null);
                game.Wait(() => Shows("Your hero wears the new gear."));
                DB_HERO_DATA hero = game.Player.Heroes.Single(h => h.heroID == 101);
                Assert.Equal(game.Player.Equips.Single(e => e.uEquipID == 1101).lUniqueID, hero.lEquipUIDs[0]);
                // (as for a player who fought the first battle, not skipped it: no FIRST_BATTLE bit)
                game.Player.TutorFlag &= ~(long)C2M_SendTutorFlag.TUTOR_FLAG.FIRST_BATTLE;
                GData.PlayerParams.m_lTutorFlag &= ~(long)C2M_SendTutorFlag.TUTOR_FLAG.FIRST_BATTLE;
                Tap(game, () => TutorialWnd.g_Instance.TutorialXML.uGroupID == 6);
                const long Draws = (long)(C2M_SendTutorFlag.TUTOR_FLAG.FIRST_LOGIN | C2M_SendTutorFlag.TUTOR_FLAG.TEACH_DRAW_HERO | C2M_SendTutorFlag.TUTOR_FLAG.FIRST_DRAW_HERO
                    | C2M_SendTutorFlag.TUTOR_FLAG.TEACH_DRAW_EQUIP | C2M_SendTutorFlag.TUTOR_FLAG.TEACH_CHANGE_EQUIP);

                // The recorded change of equipment starts the first battle's lesson: the stage map, the first stage's team.
                game.Wait(() => game.Player.TutorFlag == Draws);
                Engine.Run(1f); // (the frames in which the server's answer comes)
                game.Wait(() => Shows("Heroes fight as a party. Open the stage map."));
                Assert.Equal(Draws, GData.PlayerParams.m_lTutorFlag);
                Tap(game, () => Shows("Open the first chapter."));
                Tap(game, () => Shows("Open the first stage."));
                Tap(game, () => Shows("Tap Auto: your strongest heroes form the party."));
                Assert.NotNull(TouchScreen.Find("TutorialWnd/m_Arrow"));
                Assert.True(TeamWnd.g_Instance.gameObject.activeInHierarchy);
                // The auto team's answer fills team 1 and marks the party lesson on the client only.
                Tap(game, () => Shows("Your party is ready. Start the battle."));
                Assert.StartsWith(hero.HeroData.pName, TeamWnd.g_Instance.m_cuiTeamHeroList.First(h => h.m_dbHeroData != null && h.m_dbHeroData.heroID == 101)._labelHeroName.text);
                Assert.Contains(game.Player.Heroes, h => h.heroID == 101 && h.acParty[0] != 0);
                Assert.Equal(Draws | (long)C2M_SendTutorFlag.TUTOR_FLAG.TEACH_SET_PARTY, GData.PlayerParams.m_lTutorFlag);
                Assert.Equal(Draws, game.Player.TutorFlag);

                // The battle of stage 101, won; its report moves the lesson on, and closing it records the lesson.
                Tap(game, () => !TutorialWnd.g_Instance.gameObject.activeSelf);
                game.Wait(() => BattleMain._instance != null && BattleMain._instance._allMonsterUnitList.Count > 0);
                game.Touch("click PopupWnd/m_ConfirmButton");
                game.Touch("click _AutoBtn");
                game.Touch("click _SpeedUpBtn");
                Assert.True(Engine.RunUntil(() => Shows("You won your first stage."), 180f, false), "no win");
                Assert.NotNull(BattleReportWin.g_Instance);
                Tap(game, () => TutorialWnd.g_Instance == null);
                Assert.Null(TouchScreen.Find("BattleReportWin"));
                Assert.Contains(game.Player.Rows<DB_MAP_DATA>("maps"), m => m.uMapXID == 101);
                game.Wait(() => game.Player.TutorFlag == (FirstLoginAndBattle | Draws) && GData.PlayerParams.m_lTutorFlag == game.Player.TutorFlag);
                Assert.True(MainScreenControll.g_Instance.gameObject.activeInHierarchy);
            }
        }
    }
}
