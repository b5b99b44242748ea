// The start: does what Unity does when it opens the game's scene, then runs the frame loop.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using TELRELIN;
using UnityEngine;

public static class Host
{
	/// <summary>
	/// Builds the scene hub with its Inspector values and the objects its fields point at. It
	/// wakes (Awake, then Start on the next frame) once every field is set, as a loaded scene does.
	/// </summary>
	public static GameMainObject BuildScene()
	{
		GameObject hub = new GameObject("GameMainObject");
		hub.SetActive(false);
		hub.AddComponent<DataLoadManager>();
		GameMainObject main = hub.AddComponent<GameMainObject>();

		main.g_ServerType = Utility.ServerType.TEST_SERVER;
		main.g_PatchType = GData.PatchType.NONE;
		main.g_LoadType = GData.LoadType.Loacl;
		main.g_LanguageType = GData.LanguageType.Chinese;
		main.m_bTutor = main.m_bPVP = main.m_bTower = main.m_bRaidBattle = main.m_bWorldBoss = true;
		main.m_bEncounterBattle = main.m_isMineralWar = main.m_isEquipRank = main.m_isGetVItem = main.m_bCutIn = true;
		main.m_isUseAppsFlyerSDK = main.m_isUseGameBossSDK = false;
		main.m_bFramePerSecond = main.m_bShowEffectEditer = main.m_isDeveloperTools = false;
		main.m_LoadingNoticeList = new List<string>();
		main.m_DefaultWidth = 1136;
		main.m_DefaultHeight = 640;

		GameObject uiRoot = new GameObject("UI Root");
		main.m_MainPanel = new GameObject("MainPanel").AddComponent<UIPanel>();
		main.m_MainPanel.transform.parent = uiRoot.transform;
		GameObject uiCamera = new GameObject("UICamera");
		uiCamera.transform.parent = uiRoot.transform;
		uiCamera.AddComponent<Camera>();
		main.m_CameraMain = uiCamera.AddComponent<UICamera>();
		main.m_Camera_TownMain = new GameObject("TownCamera").AddComponent<Camera>();
		main.m_BGMAudioSource = new GameObject("BGM").AddComponent<AudioSource>();
		main.m_VoiceAudioSource = new GameObject("Voice").AddComponent<AudioSource>();

		hub.SetActive(true);
		return main;
	}

	/// <summary>Builds the scene, then runs frames until the program is stopped, with a touch for each line of standard input.</summary>
	public static void Main(string[] args)
	{
		BuildScene();
		ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
				lines.Enqueue(line);
		}) { IsBackground = true }.Start();

		// Time runs with the wall clock, as in Unity: each frame takes the time since the last one,
		// and one after a touch's wait makes up what the wait's own frames fell behind.
		Stopwatch clock = Stopwatch.StartNew();
		while (true)
		{
			Engine.Frame((float)clock.Elapsed.TotalSeconds - Time.realtimeSinceStartup);
			string touch;
			while (lines.TryDequeue(out touch))
				Console.Write(TouchScreen.Execute(touch));
			Thread.Sleep((int)(Engine.DefaultDeltaTime * 1000));
		}
	}
}
