using System;
using System.IO;
using GameServer;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TELRELIN.Client.Tests
{
    /// <summary>
    /// The server stand-in on a free loopback port and the host's scene, driven by touch lines as a
    /// player would. One player's files (server state, PlayerPrefs) live in a folder of the test's own.
    /// </summary>
    public sealed class Game : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "telrelin-test-" + Guid.NewGuid().ToString("N"));
        public GameServerStandIn Server;

        public Game()
        {
            Directory.CreateDirectory(Folder);
            Server = new GameServerStandIn(0, Path.Combine(Folder, "server.bin"));
            Server.Start();
            PlayerPrefs.FilePath = Path.Combine(Folder, "prefs.txt");
        }

        /// <summary>Builds the scene anew and waits for the title's start button.</summary>
        public void Start()
        {
            Engine.Reset();
            Host.BuildScene();
            Engine.Frame();
            // The connection row points at the port that this test's server took.
            _GAMEDATA_<uint, _CONNECTION_>.GetData((uint)GData.g_ServerType).wPort = (ushort)Server.AccountPort;
            Wait(() => TitleControll.g_Instance != null && TitleControll.g_Instance.m_ConnectionData != null);
        }

        /// <summary>From the title through character creation (or the saved account) to the main screen.</summary>
        public void Login(string name = "Alice", bool skipTutorial = true)
        {
            Start();
            Touch("click m_StartBtn");
            if (GData.g_pAccount == string.Empty)
            {
                Wait(() => CreateCharacterWnd.g_Instance != null);
                Touch("type m_NameInput " + name);
                Touch("click CreateCharacterWnd/m_StartBtn");
            }
            Wait(() => MainScreenControll.g_Instance != null && MainScreenControll.g_Instance.gameObject.activeInHierarchy);
            Engine.Run(1f);
            if (skipTutorial && TutorialWnd.g_Instance != null)
                SkipTutorial();
        }

        /// <summary>The new player's first-login lesson: a tap, "Skip" on the first-battle question, then confirm.</summary>
        public void SkipTutorial()
        {
            Wait(() => { Touch("click TutorialWnd"); return TouchScreen.Find("PopupWnd/m_CancelButton") != null; });
            Touch("click PopupWnd/m_CancelButton");
            // The server holds the later lessons as finished, so its answer to the skip carries them and none starts.
            Player.TutorFlag |= Lessons;
            Touch("click PopupWnd/m_ConfirmButton");
            Wait(() => TutorialWnd.g_Instance == null && (GData.PlayerParams.m_lTutorFlag & 3) == 3);
        }

        /// <summary>A player past the lessons meets the calendar at the day's first login again (then maybe the
        /// keep-login window): closes them and their reward popups.</summary>
        public void CloseCalendar()
        {
            Wait(() => MonthLoginControl.g_Instance != null);
            Wait(() =>
            {
                if (TouchScreen.Find("PopupWnd") != null) Touch("click PopupWnd/m_ConfirmButton");
                else if (MonthLoginControl.g_Instance != null) Touch("click MonthLogin/m_CloseBtn");
                else if (ContinueLogin.g_Instance != null) Touch("click ContinueLogin/m_CloseBtn");
                else return !Engine.RunUntil(() => TouchScreen.Find("PopupWnd") != null || ContinueLogin.g_Instance != null, 1f, true);
                return false;
            });
        }

        /// <summary>A new player takes what the quest window holds (claim all), then the newcomer's first step.</summary>
        public void ClaimQuests()
        {
            Touch("click MainScreen/m_QuestBtnVer3");
            Touch("click QuestWnd/m_ClickAll");
            Wait(() => TouchScreen.Find("PopupWnd/m_ConfirmButton") != null);
            Assert.Equal("Confirm", Label("PopupWnd/m_ConfirmButton"));
            Touch("click PopupWnd/m_ConfirmButton");
            Touch("click QuestWnd/m_Close");
            Touch("click MainScreen/m_NewComer");
            Touch("click MainScreen/m_NewComerGetBtn");
            Wait(() => TouchScreen.Find("PopupWnd/m_ConfirmButton") != null);
            Touch("click PopupWnd/m_ConfirmButton");
        }

        /// <summary>The lessons that follow the first login (TutorialTests walks them).</summary>
        public const long Lessons = (long)(C2M_SendTutorFlag.TUTOR_FLAG.TEACH_DRAW_HERO | C2M_SendTutorFlag.TUTOR_FLAG.TEACH_DRAW_EQUIP | C2M_SendTutorFlag.TUTOR_FLAG.TEACH_CHANGE_EQUIP) | (long)C2M_SendTutorFlag.TUTOR_FLAG.TownWnd;

        /// <summary>The server's state of the player who is logged in (the server keeps others too).</summary>
        public Player Player { get { return Server.State.FindByAccount(GData.g_pAccount); } }

        public string Touch(string line)
        {
            string shown = TouchScreen.Execute(line);
            Engine.Frame();
            return shown;
        }

        /// <summary>Runs frames, in real time so that the server's answers arrive, until cond holds.</summary>
        public void Wait(Func<bool> cond, float seconds = 10f)
        {
            Assert.True(Engine.RunUntil(cond, seconds, true), "timed out");
        }

        /// <summary>The path, as show prints it, of the object on which the player reads text (once it shows): the row or
        /// button whose part is the (first) active label with that text, below an object of the name given.</summary>
        public string Showing(string text, string under = "")
        {
            string path = null;
            Wait(() =>
            {
                foreach (string line in TouchScreen.Show().Split('\n'))
                    if (line.Contains(" \"" + text + "\"") && line.Contains(under + "/"))
                    {
                        path = line.Substring(4, line.IndexOf(" \"") - 4);
                        path = path.Substring(0, path.LastIndexOf('/'));
                        return true;
                    }
                return false;
            });
            return path;
        }

        /// <summary>
        /// The object's path as show prints it (a row of a list with its ordinal), below the root "UI Root",
        /// for a touch line.
        /// </summary>
        public static string PathOf(Component unit)
        {
            string plain = unit.name;
            for (Transform t = unit.transform.parent; t != null; t = t.parent)
                plain = t.name + "/" + plain;
            foreach (string line in TouchScreen.Show().Split('\n'))
            {
                string path = line.Length > 4 ? line.Substring(4).Split(new[] { " \"" }, StringSplitOptions.None)[0] : "";
                if (System.Text.RegularExpressions.Regex.Replace(path, "#[0-9]+", "") != plain)
                    continue;
                path = path.Substring(path.IndexOf('/') + 1);
                if (TouchScreen.Find(path) == unit.gameObject)
                    return path;
            }
            return null;
        }

        /// <summary>The text of the label on the active object with that name or path.</summary>
        public string Label(string nameOrPath)
        {
            GameObject go = TouchScreen.Find(nameOrPath);
            Assert.True(go != null, "no active " + nameOrPath);
            return GameObject.HeldComponents<UILabel>(go)[0].text;
        }

        public void Dispose()
        {
            Engine.Reset();
            Server.Stop();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
