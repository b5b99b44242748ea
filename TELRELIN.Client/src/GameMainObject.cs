/*
 * GameMainObject is the scene component whose Awake publishes itself, its panel, camera and
 * DataLoadManager into the static GData class. Its Start optionally reads settings XML from
 * Resources, creates a fresh PlayerParams and spawns the login-flow object. GData turns the
 * component's Inspector fields into read-only feature switches, maps the patch type to
 * asset-bundle and manifest URLs, and forwards task calls to a shared TaskScheduler. Its audio,
 * effect and re-login helpers all go through gameMainObject and dataLoadManager, so most GData
 * members need Awake to have run first. Each frame the component also draws click and drag effects
 * and counts frames for an optional FPS label.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Xml;
using TELRELIN;
using TELRELIN.Tasks;
using TELRELIN.Tasks.Base;

/// <summary>
/// GData's static properties read these Inspector fields back, so renaming a field or changing its
/// default changes the matching GData switch.
/// </summary>
public class GameMainObject : MonoBehaviour
{
    public Utility.ServerType   g_ServerType = Utility.ServerType.DEVELOP;
	/// <summary>
	/// Selects which URL pair HttpAssetBundleURL and HttpManifestURL return; NONE, THSG and any
	/// other value without a case give an empty string, and Start then skips loading
	/// connection.xml.
	/// </summary>
	public GData.PatchType g_PatchType;
    /// <summary>
    /// Loacl makes Start read settings XML from Resources before anything else; Patch skips that
    /// step.
    /// </summary>
    public GData.LoadType   g_LoadType       = GData.LoadType.Patch;
    /// <summary>
    /// Picks the Resources folder for both XML reader callbacks; a language with no branch there
    /// yields null readers.
    /// </summary>
    public GData.LanguageType g_LanguageType;
	
	public int m_DefaultWidth;
	public int m_DefaultHeight;

	public UIPanel m_MainPanel;

	/// <summary>
	/// Filled from the PlayerPrefs key "Account" in Awake, then read or replaced through
	/// GData.g_pAccount.
	/// </summary>
	public string m_Account = string.Empty;

	public Camera	m_Camera_TownMain;
	public UICamera	m_CameraMain;

	public bool m_bFramePerSecond;
	public bool m_bMomoHeadSet;
	public bool m_bCutIn			 = true;
	public bool m_bRaidBattle;
	public bool m_bPVP;
	public bool m_bTutor;
	public bool m_bEquipRankEffect;
	public bool m_bShowEffectEditer;
	public bool m_isUseGameBossSDK;
	public bool m_isUseAppsFlyerSDK;
	public bool m_bTower;
	/// <summary>
	/// Internal, so Unity neither serializes nor shows it, unlike its neighbours; it stays true
	/// unless code changes it, and GData.IsAssciation reads it.
	/// </summary>
	internal bool m_bAssciation			 = true;
	public bool m_bWorldBoss;
	public bool m_bEncounterBattle;
	public bool m_isMineralWar;
	public bool m_isEquipRank;
	public bool m_isComerQuestEnd;
	public bool m_isGetVItem;
	public bool m_isDeveloperTools;


	public int m_TestValue			 = 1;
	public int m_TestDistanceSkillGroup;

	/// <summary>
	/// Read and written only through GData.IsPatched.
	/// </summary>
	public bool m_isPatched;

	/// <summary>
	/// SetBGM, PlayBGM and StopBGM all use this source; CheckBGMClip logs a warning when it is
	/// unassigned.
	/// </summary>
	public AudioSource m_BGMAudioSource;
	/// <summary>
	/// Holds the source of the voice that PlayVoice is tracking; PlayVoice replaces it on each
	/// non-parallel call.
	/// </summary>
	public AudioSource m_VoiceAudioSource;

	/// <summary>
	/// Awake runs before any Start, so the GData statics set here are ready for other components;
	/// GData properties dereference gameMainObject and would throw if read before this.
	/// </summary>
	void Awake()
	{
        // Keeps the screen from dimming for the whole session.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Utility.Initialize();

        // Lets the game keep updating while the app is not focused.
        Application.runInBackground = true;

		GData.gameMainObject = this;
		// With multi-touch off only one touch is reported, and Update reads that input through the
		// mouse-button API.
		Input.multiTouchEnabled = false;

		GData.m_MainPanel	= this.m_MainPanel;
		GData.m_CameraMain	= this.m_CameraMain;

		// DataLoadManager must sit on this same GameObject; otherwise dataLoadManager is null and
		// every GData audio and effect helper fails.
		GData.dataLoadManager = GetComponent<DataLoadManager> ();

		m_Account	= PlayerPrefs.GetString("Account", string.Empty);

		if(string.IsNullOrEmpty(m_Account))
			m_Account	= PlayerPrefs.GetString("Account", string.Empty);
	}

	/// <summary>
	/// Start is a coroutine, but all of its work runs before the closing yield break, so it
	/// finishes in the frame it starts.
	/// </summary>
	IEnumerator Start()
	{
		// Loacl mode loads the bundled XML settings through XmlReaderFunc, then frees any
		// Resources assets that are no longer referenced.
		if (g_LoadType == GData.LoadType.Loacl)
		{
			TELRELIN.GameData._GAMEDATA_.LoadDataFromXML1 (XmlReaderFunc);

			Resources.UnloadUnusedAssets();
		}

		if (GData.IsUseAppsFlyerSDK)
		{
			GameObject goAppsFlyerMng = new GameObject ("AppsFlyerManager");
			goAppsFlyerMng.AddComponent<AppsFlyerManager>();
		}

		// connection.xml is requested relative to the bundle URL, with XmlReaderFunc3 as the
		// reader callback; an empty URL skips this step.
		if (GData.HttpAssetBundleURL != string.Empty)
		{
			TELRELIN.GameData._GAMEDATA_.LoadDataFromXML2 (XmlReaderFunc3, GData.HttpAssetBundleURL + "connection.xml");
		}

		// Start and ReLogin both reset player data this way before handing control to a new login
		// controller.
		GData.PlayerParams	= new TELRELIN.Data.PlayerParams ();

		// Created as a new root object, outside the main panel.
		GameObject goLoginflow = new GameObject ("LoginflowContObject");
		goLoginflow.AddComponent<LoginflowController> ();

        // Covers string ids 6001 through 6010 inclusive, ten ids, and keeps the non-empty ones in
        // id order as loading notices.
        for (uint i = 6001; i <= 6010; i++)
        {
            string stNotice = TELRELIN.GameData._STRINGDATA_.GetString(i);
            if (!string.IsNullOrEmpty(stNotice))
                m_LoadingNoticeList.Add(stNotice);
        }

        yield break;
	}

	/// <summary>
	/// Reader callback for LoadDataFromXML1. It returns null for the names set and drawcard, for a
	/// language without a folder, or for a missing asset; with Japanese, name "item" loads
	/// "setting_jp/item".
	/// </summary>
	private XmlTextReader XmlReaderFunc(string name)
	{
		if (name == "set" || name == "drawcard")
			return null;

		TextAsset asset = null;
		if (g_LanguageType == GData.LanguageType.Chinese)
			asset = Resources.Load ("setting/" + name) as TextAsset;
		else if (g_LanguageType == GData.LanguageType.Japanese)
			asset = Resources.Load ("setting_jp/" + name) as TextAsset;
		else
			asset = null;
		if (asset != null)
			return new XmlTextReader (new StringReader (asset.text));
		else
			return null;
	}

	/// <summary>
	/// Like XmlReaderFunc, but it reads from the Data/aloaduse setting folders and skips no names.
	/// </summary>
	private XmlTextReader XmlReaderFunc3(string name)
	{
		TextAsset asset = null;	
		if (g_LanguageType == GData.LanguageType.Chinese)
			asset = Resources.Load ("Data/aloaduse/setting/" + name) as TextAsset;
		else if (g_LanguageType == GData.LanguageType.Japanese)
			asset = Resources.Load ("Data/aloaduse/setting_jp/" + name) as TextAsset;
		if (asset != null)
			return new XmlTextReader (new StringReader (asset.text));
		else
			return null;
	}

	/// <summary>
	/// Pointer world position from the previous held frame, used to detect movement.
	/// </summary>
	private Vector3 previousMousePosition = new Vector3();
	/// <summary>
	/// The one drag-trail effect, reused while the button is held and destroyed on release.
	/// </summary>
	GameObject			m_DragEffect;
	/// <summary>
	/// While no EffectEditor instance exists, draws a trail under a moving held pointer and a click
	/// effect plus a sound on release.
	/// </summary>
	void Update()
	{
		// Converted to world space by the NGUI main camera; x and y are then used as the effect's
		// local position under the main panel, with z fixed at -2990.
		Vector3 mousePosition = UICamera.mainCamera.ScreenToWorldPoint(Input.mousePosition);

		if (Input.GetMouseButtonDown(0))
		{
			if (EffectEditor.g_Instance != null)
				return;
			
			previousMousePosition = mousePosition;
		}

		if (Input.GetMouseButton(0))
		{
			if (EffectEditor.g_Instance != null)
				return;

			// The trail is created or moved only when the pointer has moved since the last frame;
			// a still, held pointer leaves it where it is.
			if(previousMousePosition != mousePosition)
			{
				// Created with destroyTime 0, so it has no timer and lives until the button is
				// released.
				if(m_DragEffect == null)
					m_DragEffect = GData.CreateEffectObject ("Data/aloaduse/par/Sys_effect/sys_click02",
						                                             m_MainPanel.transform, 0f,
						                                             new Vector3 (mousePosition.x, mousePosition.y, -2990.0f), null, null, "Popup");
				
				m_DragEffect.transform.localPosition = new Vector3(mousePosition.x, mousePosition.y, -2990f);
			}

			// Updated on every held frame, so the next comparison is frame to frame.
			previousMousePosition = mousePosition;
		}

		if (Input.GetMouseButtonUp(0))
		{
			// Destroyed before the EffectEditor check, so no trail outlives the press; Unity's
			// overloaded null test then treats m_DragEffect as null, and the next drag creates a
			// new trail.
			if(m_DragEffect != null)
			{
				DestroyImmediate(m_DragEffect.gameObject);
			}

			if (EffectEditor.g_Instance != null)
				return;

			GData.PlayAudioClip("001b");

			// A destroyTime of 1 removes the click effect one second after it spawns.
			GData.CreateEffectObject ("Data/aloaduse/par/Sys_effect/sys_click01",
				                              m_MainPanel.transform, 1f,
				                              new Vector3(mousePosition.x, mousePosition.y, -2990.0f), null, null, "Popup");
		}
	}

	/// <summary>
	/// Uses real time, unaffected by timeScale. Once at least one second has passed since the last
	/// snapshot, it stores the frame count as the shown FPS and restarts the count; 58 frames over
	/// 1.02 s shows 58.
	/// </summary>
	void LateUpdate()
	{
		m_nFrameCount ++;
	
		if (Time.realtimeSinceStartup - m_fLastShowFPS >= 1f)
		{
			m_fLastShowFPS = Time.realtimeSinceStartup;
			m_nShowFPS = m_nFrameCount;
			m_nFrameCount = 0;
		}
	}

	/// <summary>
	/// Draws the FPS in red, clipped to a 100 by 20 group at the top-left corner.
	/// </summary>
	void OnGUI()
	{
		if (m_bFramePerSecond)
		{
			GUI.color = Color.red;
			GUI.BeginGroup (new Rect (0f, 0f, 100.0f, 20.0f));

			GUILayout.Label ("FPS: " + m_nShowFPS);

			GUI.EndGroup ();
		}
	}

	// FPS
	float				m_fLastShowFPS;
	/// <summary>
	/// Frame count from the last completed one-second window.
	/// </summary>
	int					m_nShowFPS;
	int					m_nFrameCount;

	/// <summary>
	/// Reparents the target and resets it to the given local position (or the origin), zero world
	/// rotation and unit local scale.
	/// </summary>
	public static void	InitTransform(Transform tParent, Transform tTarget, Vector3? localPos = null)
	{
		tTarget.parent = tParent;
		tTarget.localPosition = (localPos != null ? localPos.Value : Vector3.zero);
		tTarget.eulerAngles = Vector3.zero;
		tTarget.localScale = Vector3.one;
	}

	/// <summary>
	/// Filled by Start with the non-empty notice strings.
	/// </summary>
	public List<string> m_LoadingNoticeList;


	/// <summary>
	/// Holds server time minus the seconds since startup; see GData.ServerTime.
	/// </summary>
	public System.DateTime g_ServerTime = new System.DateTime();
}
/// <summary>
/// Static access point to the single GameMainObject and the shared services it sets up; most
/// members dereference gameMainObject, dataLoadManager or taskScheduler without null checks.
/// </summary>
public static class GData
{

	public enum LoadType
	{
		Loacl			, //讀取在本機的檔案
		Patch			,
	}

	public enum LanguageType
	{
		Chinese,
		Japanese,
	}
	
	/// <summary>
	/// Set in GameMainObject.Awake; every instance-backed property below reads through it.
	/// </summary>
	public static GameMainObject gameMainObject;
	
	public static DataLoadManager dataLoadManager;
	
	#region 補丁種類 [ 最終由Inspector指定效果優先 ]
	/// <summary>
	/// Both URL properties switch over these values; NONE and THSG have no case and fall to the
	/// empty-string default.
	/// </summary>
	public enum PatchType
	{
		NONE, 
		
		FY_ANDROID,
		FY_IPHONE,
        
        TW_TEST_ANDROID,
        TW_TEST_IPHONE,

		TW_TEST_ANDROID_2,
		TW_TEST_IPHONE_2,

		TW_ANDROID,
		TW_IPHONE,
		
        JP_TEST_ANDROID,
        JP_TEST_IPHONE,
        
        JP_ANDROID,
		JP_IPHONE,
		JP_IPHONE2,

        CN_TEST_ANDROID,
        CN_TEST_IPHONE,

		TW_TEST_ANDROID_3,
		TW_TEST_IPHONE_3,

		TW_TEST_ANDROID_3_Particle,
		TW_TEST_IPHONE_3_Particle,

		THSG,
    }	
	#endregion	
	
	#region Debug細項設定

    //使用GAMEBOSS SDK
    public static bool isUseGameBossSDK{get{return gameMainObject.m_isUseGameBossSDK;}}
    //使用Appsfluyer SDK
	public static bool IsUseAppsFlyerSDK									{get{return gameMainObject.m_isUseAppsFlyerSDK;}}
	//爬塔
	public static bool IsTower												{get{return gameMainObject.m_bTower;}}
	//公會
	public static bool IsAssciation											{get{return gameMainObject.m_bAssciation;}}
	//引導
	public static bool IsTutorial											{get{return gameMainObject.m_bTutor;}}
	//戰鬥插畫
	public static bool IsCutIn												{get{return gameMainObject.m_bCutIn;}}
	//裝備等級特效判斷
	public static bool IsEquipRankEffect									{get{return gameMainObject.m_bEquipRankEffect;}}
	//特效編輯器
	public static bool IsEffectEditer										{get{return gameMainObject.m_bShowEffectEditer;}}
	//自行Debug模式
	public static bool IsSelfDebugMode										{get{ return false;}}
	//世界BOSS
	public static bool IsWorldBoss											{get{return gameMainObject.m_bWorldBoss;}}
	//領地戰 
	public static bool IsEncounterBattle									{get{return gameMainObject.m_bEncounterBattle;}}
	
	//礦脈戰用
	public static bool IsMineralWar											{get{ return gameMainObject.m_isMineralWar;}}
	//裝備改試用
	public static bool IsEquipRank											{ get {return gameMainObject.m_isEquipRank;}}
	//主角出生過場動畫
	public static bool IsComerQuestEnd										{ get {return gameMainObject.m_isComerQuestEnd;}}
	//變相大神抽寶物
	public static bool IsGetVItem											{ get {return gameMainObject.m_isGetVItem;}}
	
	/// <summary>
	/// The int field is cast to uint, so a negative value wraps; -1 becomes 4294967295.
	/// </summary>
	public static uint TestDistanceSkillGroup								{ get {return (uint)gameMainObject.m_TestDistanceSkillGroup;}}

	//全局測試整數
	public static int	TestInt												{ get { return gameMainObject.m_TestValue;}}

	/// <summary>
	/// Stored on the component, so it lives as long as that object does.
	/// </summary>
	public static bool IsPatched
    {
		set
        {
			gameMainObject.m_isPatched = value;
		}
		get
		{
			return gameMainObject.m_isPatched;
		}
	}
	#endregion ↑ ==== ↑ ====
	
	#region 環境變數

	//主要的panel  所有的panel都要在之下
	public static UIPanel m_MainPanel	= null; 		
	public static UICamera m_Camera_TownMain;		
	/// <summary>
	/// Assigned in Awake from the component's field.
	/// </summary>
	public static UICamera m_CameraMain;			

    //使用何種補丁	
    public static Utility.ServerType    g_ServerType    { get { return gameMainObject.g_ServerType; } }
    //來源
	public static PatchType		g_PatchType		{get{return gameMainObject.g_PatchType;}}
    public static LoadType		g_LoadType		{get{return gameMainObject.g_LoadType;}}
    //語系
    public static LanguageType  g_LanguageType  { get { return gameMainObject.g_LanguageType; } }
	
	/// <summary>
	/// The setter changes only the in-memory field; nothing here writes the value back to
	/// PlayerPrefs.
	/// </summary>
	public static string		g_pAccount		{
		get{
			return gameMainObject.m_Account;
		}
		set{
			gameMainObject.m_Account = value;
		}
	}
	
	/// <summary>
	/// g_bGooglePlay and g_bGuild always return true and g_bDailyActivity always false, whatever
	/// the Inspector holds.
	/// </summary>
	public static bool			g_bGooglePlay	{get{return true;}}
	public static bool			g_bRaidBattle	{get{return gameMainObject.m_bRaidBattle;}}
	public static bool			g_bGuild		{get{return true;}}
	public static bool			g_bPVP			{get{return gameMainObject.m_bPVP;}}
	public static bool			g_bDailyActivity{get{return false;}}
	public static bool			g_bMomoHeadSet	{get{return gameMainObject.m_bMomoHeadSet;}}

    //工作分配者最後建立個類型
	public static TaskScheduler taskScheduler;
	
	#endregion

	#region Player
	/// <summary>
	/// Replaced with a new instance in Start and in ReLogin.
	/// </summary>
	public static TELRELIN.Data.PlayerParams	PlayerParams { get; set; }


    /// <summary>
    /// Stored as an offset from app start, so it keeps advancing without new updates. Setting
    /// 12:00:00 at 100 s after startup stores 11:58:20, and reading at 160 s gives 12:01:00.
    /// </summary>
    public static System.DateTime ServerTime
    {
        get
        {
            return gameMainObject.g_ServerTime.AddSeconds(Time.realtimeSinceStartup);
        }
        set
        {
            gameMainObject.g_ServerTime = value.AddSeconds(-Time.realtimeSinceStartup);
        }
    }
    #endregion

	#region 補丁網址

	/// <summary>
	/// Base asset-bundle folder for g_PatchType. Every non-empty value ends with a slash so file
	/// names can be appended, as Start does with connection.xml; JP_ANDROID and JP_IPHONE insert
	/// Native.GetVersionCode() as one path folder.
	/// </summary>
	public static string HttpAssetBundleURL
	{
		get
		{
			switch(g_PatchType)
			{
			case PatchType.FY_ANDROID	        : return "http://192.168.0.41/Android/";
			case PatchType.FY_IPHONE	        : return "http://203.0.113.10/rgzs/iPhone/";
			case PatchType.TW_TEST_ANDROID	: return "http://203.0.113.11/tbs_res/Android/";
			case PatchType.TW_TEST_IPHONE	: return "http://203.0.113.11/tbs_res/iOS/";
			case PatchType.TW_TEST_ANDROID_2: return "http://203.0.113.11/tbs_res/Android_2/";
			case PatchType.TW_TEST_IPHONE_2	: return "http://203.0.113.11/tbs_res/iOS_2/";
			case PatchType.TW_ANDROID	    : return "http://203.0.113.12/tbs_res/Android/";
			case PatchType.TW_IPHONE	    : return "http://203.0.113.12/tbs_res/iOS/";
                case PatchType.JP_TEST_ANDROID: return "http://203.0.113.13/TBS/Test/AssetBundle/Android/";
                case PatchType.JP_TEST_IPHONE: return "http://203.0.113.13/TBS/Test/AssetBundle/iOS/";
                case PatchType.JP_ANDROID	    : return "https://assets.example/Assetbundle/Android/" + Native.GetVersionCode() + "/";
                case PatchType.JP_IPHONE	    : return "https://assets.example/Assetbundle/iOS/" + Native.GetVersionCode() + "/";
			case PatchType.JP_IPHONE2	    : return "http://patch.example/rgzs/iPhone2/";

                case PatchType.CN_TEST_ANDROID: return "http://203.0.113.14:8070/Tbs/patch/android/";
                case PatchType.CN_TEST_IPHONE: return "http://203.0.113.14:8070/Tbs/patch/iOS/";

			case PatchType.TW_TEST_ANDROID_3: return "http://203.0.113.15:12080/tbs/patch/Android/";
			case PatchType.TW_TEST_IPHONE_3: return "http://203.0.113.15:12080/tbs/patch/iOS/";
			case PatchType.TW_TEST_ANDROID_3_Particle: return "http://203.0.113.15:12080/tbs/patch_par/Android/";
			case PatchType.TW_TEST_IPHONE_3_Particle: return "http://203.0.113.15:12080/tbs/patch_par/iOS/";

			default						        : return string.Empty;
			}
		}
	}
	
	/// <summary>
	/// Mostly the matching bundle folder followed by a file named for the platform (Android or
	/// iOS); FY_IPHONE and JP_IPHONE2 return the folder itself.
	/// </summary>
	public static string HttpManifestURL
	{
		get
		{
			switch(g_PatchType)
			{
			case PatchType.FY_ANDROID	    : return "http://192.168.0.41/Android/Android";
			case PatchType.FY_IPHONE	    : return "http://203.0.113.10/rgzs/iPhone/";
			case PatchType.TW_TEST_ANDROID	: return "http://203.0.113.11/tbs_res/Android/Android";
			case PatchType.TW_TEST_IPHONE	: return "http://203.0.113.11/tbs_res/iOS/iOS";
			case PatchType.TW_TEST_ANDROID_2: return "http://203.0.113.11/tbs_res/Android_2/Android";
			case PatchType.TW_TEST_IPHONE_2	: return "http://203.0.113.11/tbs_res/iOS_2/iOS";
			case PatchType.TW_ANDROID	    : return "http://203.0.113.12/tbs_res/Android/Android";
			case PatchType.TW_IPHONE	    : return "http://203.0.113.12/tbs_res/iOS/iOS";
                case PatchType.JP_TEST_ANDROID: return "http://203.0.113.13/TBS/Test/AssetBundle/Android/Android";
                case PatchType.JP_TEST_IPHONE: return "http://203.0.113.13/TBS/Test/AssetBundle/iOS/iOS";
                case PatchType.JP_ANDROID	    : return "https://assets.example/Assetbundle/Android/" + Native.GetVersionCode() + "/Android";
                case PatchType.JP_IPHONE	    : return "https://assets.example/Assetbundle/iOS/" + Native.GetVersionCode() + "/iOS";
			case PatchType.JP_IPHONE2	    : return "http://patch.example/rgzs/iPhone2/";

                case PatchType.CN_TEST_ANDROID: return "http://203.0.113.14:8070/Tbs/patch/android/Android";
                case PatchType.CN_TEST_IPHONE: return "http://203.0.113.14:8070/Tbs/patch/iOS/iOS";

			case PatchType.TW_TEST_ANDROID_3: return "http://203.0.113.15:12080/tbs/patch/Android/Android";
			case PatchType.TW_TEST_IPHONE_3: return "http://203.0.113.15:12080/tbs/patch/iOS/iOS";
			case PatchType.TW_TEST_ANDROID_3_Particle: return "http://203.0.113.15:12080/tbs/patch_par/Android/Android";
			case PatchType.TW_TEST_IPHONE_3_Particle: return "http://203.0.113.15:12080/tbs/patch_par/iOS/iOS";

			default						    : return string.Empty;
			}
		}
	}
	
#endregion

    #region 工作處理最底層新接口寫法

    /// <summary>
    /// Each task helper dereferences taskScheduler directly, so it must be assigned before the
    /// first call. The returned id works with the uint overloads of ReleaseTask, SendMessage and
    /// PostMessage.
    /// </summary>
    public static uint AddTask(Task task)
	{
		return	taskScheduler.AddTask (task);
	}
	
	public static void ReleaseTask(TaskType taskType)
	{
		taskScheduler.ReleaseTask (taskType);
	}
	
	public static void ReleaseTask(Task task)
	{
		taskScheduler.ReleaseTask (task);
	}
	
	public static void ReleaseTask(uint taskId)
	{
		taskScheduler.ReleaseTask (taskId);
	}
	
	public static void ReleaseAllTask()
	{
		taskScheduler.ReleaseAllTask ();
	}
	
	public static void SendMessage(TaskType targetTaskType, int messageID, object param)	
	{
		taskScheduler.SendMessage (targetTaskType, messageID, param);
	}
	
	public static void SendMessage(uint targetTaskId, int messageID, object param)	
	{
		taskScheduler.SendMessage (targetTaskId, messageID, param);
	}

    /// <summary>
    /// Unlike SendMessage, this returns whatever object the scheduler hands back.
    /// </summary>
    public static object PostMessage(TaskType targetTaskType, int messageID, object param)
	{
		return taskScheduler.PostMessage (targetTaskType, messageID, param);		
	}
	
	public static object PostMessage(uint targetTaskId, int messageID, object param)
	{
		return taskScheduler.PostMessage (targetTaskId, messageID, param);		
	}
	
	public static object PostMessage(TELRELIN.Tasks.Base.Message msg)
	{
		return taskScheduler.PostMessage (msg);
	}
	
	public static bool TryGetTask(TaskType taskType)
	{
		return taskScheduler.TryGetTask (taskType);
	}
	
	public static Task GetTask(TaskType taskType)
	{
		return taskScheduler.GetTask (taskType);
	}

		#region FieldTask 系列

		/// <summary>
		/// Shorthand that fixes the target to TaskType.FieldTask.
		/// </summary>
		public static void PostMessageForFieldTask(int messageID, object param)	
		{
			taskScheduler.PostMessage (TaskType.FieldTask, messageID, param);
		}

		public static void SendMessageForFieldTask(int messageID, object param)	
		{
			taskScheduler.PostMessage (TaskType.FieldTask, messageID, param);
		}

		#endregion

	#endregion

	#region 舊有機制封裝

	#region 音樂與音效

	
	/// <summary>
	/// Picks the folder by name: "001b" and "08a" come from Data/aloaduse/SoundEffects, names
	/// containing "hit" from Data/Audio ("sword_hit" becomes Data/Audio/sword_hit), and all others
	/// from Data/Audio/SoundEffects. Loading runs as a coroutine on gameMainObject, so the sound
	/// starts once loading completes, not during this call.
	/// </summary>
	public static void PlayAudioClip( string stSoundEffectsName, AudioSource audioSource = null)
	{
        string stPath = string.Empty;
        if (stSoundEffectsName == "001b" || stSoundEffectsName == "08a")
            stPath = "Data/aloaduse/SoundEffects/" + stSoundEffectsName;
        else if (stSoundEffectsName.Contains("hit"))
            stPath = "Data/Audio/" + stSoundEffectsName;
        else
            stPath = "Data/Audio/SoundEffects/" + stSoundEffectsName;

        // With no source the clip plays once; with a source it is assigned to that source and
        // looped there.
        if (audioSource == null)
            gameMainObject.StartCoroutine(PlayAudioClipCo(stPath));
        else
            gameMainObject.StartCoroutine(PlayAudioClipLoopCo(stPath, audioSource));
	}

	/// <summary>
	/// One-shot playback through PlaySound, which applies the sound-effect volume setting.
	/// </summary>
	public static IEnumerator PlayAudioClipCo(string stPath)
	{
		yield return dataLoadManager.LoadAudioClipAsync(stPath, delegate(AudioClip audioClip)
		{
			PlaySound(audioClip);
		});
	}
	
	public static IEnumerator PlayAudioClipLoopCo(string stPath, AudioSource audioSource)
	{
		yield return dataLoadManager.LoadAudioClipAsync(stPath, delegate(AudioClip audioClip)
		{
			audioSource.clip = audioClip;
			NGUITools.PlaySoundLoop(audioSource);
		});
	}

	/// <summary>
	/// Must run through StartCoroutine. If a clip of the same name is already loaded, it only
	/// resumes a stopped track when justPlay is set and never reloads; otherwise it stops the
	/// current track, loads the new one and plays it if justPlay is set.
	/// </summary>
	public static IEnumerator SetBGM(string stBGMName, bool justPlay = true)
	{
		if(gameMainObject.m_BGMAudioSource.clip != null && gameMainObject.m_BGMAudioSource.clip.name == stBGMName)
		{
			if(!gameMainObject.m_BGMAudioSource.isPlaying && justPlay)
				PlayBGM();
			
			yield break;
		}

		if(gameMainObject.m_BGMAudioSource.clip != null)
			StopBGM();

        // Only "102" is read from the aloaduse folder; every other name comes from
        // Data/Audio/BackgroundMusic.
        string stPath = stBGMName == "102" ? "Data/aloaduse/BackgroundMusic/" : "Data/Audio/BackgroundMusic/";
        // Yielding on the load means PlayBGM below runs after the callback has had its chance to
        // set the clip; if the clip is still null, CheckBGMClip logs a warning and nothing plays.
        yield return dataLoadManager.LoadAudioClipAsync(stPath + stBGMName, delegate(AudioClip audioClip)
		{
			gameMainObject.m_BGMAudioSource.clip = audioClip;
		});
		
		if(justPlay)
			PlayBGM();
	}

	/// <summary>
	/// Guard for PlayBGM and StopBGM: true only when both the source and its clip exist, with a
	/// different warning for each missing piece.
	/// </summary>
	private static bool CheckBGMClip()
	{
		if(gameMainObject.m_BGMAudioSource != null)
		{
			if(gameMainObject.m_BGMAudioSource.clip != null)
			{
				return true;
			}
			else
			{
				UnityEngine.Debug.LogWarning ("The BGM has not been found !");
			}
		}
		else
		{			
			UnityEngine.Debug.LogWarning ("m_BGMAudioSource is null");
		}
		
		return false;
	}
	
	public static void PlayBGM()
	{
		if(CheckBGMClip())
		{
			// The volume setting (default 1) is read on every play, so a changed setting takes
			// effect on the next PlayBGM.
			gameMainObject.m_BGMAudioSource.volume = PlayerPrefs.GetFloat("TBS-SetBGM", 1.0f);
			gameMainObject.m_BGMAudioSource.Play();
		}
	}
	
	/// <summary>
	/// Draws go's widgets above every other widget under the main panel, keeping their own order.
	/// </summary>
	public static void Front(GameObject go)
	{
		// Highest depth of any widget under the main panel, inactive ones included; it starts at
		// 0, so all-negative depths give 0.
		int top = 0;
		foreach (UIWidget w in m_MainPanel.GetComponentsInChildren<UIWidget>(true))
			top = Mathf.Max(top, w.depth);
		// Every depth gets the same offset, which keeps their relative order: with top 12, depths
		// 0 and 3 become 13 and 16.
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true))
			w.depth += top + 1;
	}

	public static void StopBGM()
	{
		if(CheckBGMClip())
		{
			gameMainObject.m_BGMAudioSource.Stop();
		}			
	}
	
	/// <summary>
	/// The caller's volume is multiplied by the saved sound-effect setting: 0.5 with a setting of
	/// 0.8 plays at 0.4.
	/// </summary>
	public static void PlaySound(AudioClip audioClip, float fVolume = 1.0f, float fPitch = 1.0f)
	{
		NGUITools.PlaySound (audioClip, fVolume * PlayerPrefs.GetFloat("TBS-SetSE", 1.0f), fPitch);
	}
	
	/// <summary>
	/// Parallel voices play untracked. Otherwise the previous tracked voice source is destroyed at
	/// once, so only one tracked voice sounds, and the new source is kept for StopVoice.
	/// </summary>
	public static void PlayVoice(AudioClip audioClip, bool isParallel = false)
	{
		float fVolumn = PlayerPrefs.GetFloat("TBS-SetVOICE", 1.0f);
		if(isParallel)
        {
			NGUITools.PlaySound (audioClip, fVolumn);
        }
        else
		{
			if (gameMainObject.m_VoiceAudioSource != null)
				UnityEngine.Object.DestroyImmediate (gameMainObject.m_VoiceAudioSource);

			gameMainObject.m_VoiceAudioSource = NGUITools.PlaySound (audioClip, fVolumn);
		}
	}
	
	/// <summary>
	/// Stops only the tracked voice; parallel voices keep playing.
	/// </summary>
	public static void StopVoice()
	{
		if (gameMainObject.m_VoiceAudioSource != null)
			gameMainObject.m_VoiceAudioSource.Stop ();
	}
	
	#endregion

	#region 特效

        /// <summary>
        /// 建立特效用的
        /// </summary>
        public static GameObject CreateEffectObject(string path, Transform parentTransform, float destroyTime, Vector3? localPosition = null, Vector3? localEulerAngles = null, Vector3? localScale = null, string layerName = "Main")
        {
            // If the prefab fails to load, null is returned and nothing is created.
            GameObject srcGO = dataLoadManager.LoadObject(path);
            if (srcGO != null)
            {
                GameObject dstGO = UnityEngine.Object.Instantiate(srcGO) as GameObject;

                dstGO.transform.SetParent(parentTransform);

                dstGO.transform.localPosition = (localPosition != null ? localPosition.Value : Vector3.zero);
                dstGO.transform.localEulerAngles = (localEulerAngles != null ? localEulerAngles.Value : Vector3.zero);

                // The scale (default one) is applied to the objects returned by Children(), not to
                // the root copy.
                foreach (GameObject childGameObject in dstGO.Children())
                {
                    childGameObject.transform.localScale = localScale != null ? localScale.Value : Vector3.one;
                }

                // NGUITools.SetLayer assigns the named layer to the copy and all of its children.
                NGUITools.SetLayer(dstGO, LayerMask.NameToLayer(layerName));

                RenderQueueController.AddRenderQueueController(dstGO);

                // A destroyTime of zero or less leaves the copy alive until the caller destroys
                // it, as Update does with the drag trail.
                if (destroyTime > 0.0f)
                    GameObject.Destroy(dstGO, destroyTime);

                // Activated last, after placement, so the copy shows even if the prefab was saved
                // inactive.
                dstGO.SetActive(true);

                return dstGO;
            }
            else
            {
                return srcGO;
            }
        }

	#endregion

	#region 基本功能

	#region 即時連線事件

	/// <summary>
	/// Every disconnect triggers a full re-login and reports true.
	/// </summary>
	public static bool OnDisconnect()
	{			
		ReLogin ();

		return true;
	}
	
	#region Auto Re-login
	/// <summary>
	/// Resets player data and starts a new login controller before tearing down the tutorial,
	/// game-flow and battle roots and everything under the main panel. The controller is a
	/// scene-root object, so DestroyChildrenObjects does not remove it; music and voice stop last.
	/// </summary>
	public static void ReLogin()
	{

        GData.PlayerParams = new TELRELIN.Data.PlayerParams();

        GameObject goLoginflow = new GameObject("LoginflowContObject");
		goLoginflow.AddComponent<LoginflowController> ();
		
		if(TutorialWnd.g_Instance != null)
			UnityEngine.Object.DestroyImmediate(TutorialWnd.g_Instance.gameObject);
		
		if(GameflowController.g_Instance != null)
			UnityEngine.Object.DestroyImmediate(GameflowController.g_Instance.gameObject);

		if(BattleMain._instance != null)
			UnityEngine.Object.DestroyImmediate(BattleMain._instance.gameObject);
		
		m_MainPanel.DestroyChildrenObjects();
		
		StopBGM();
		StopVoice();
	}

    #endregion

    #region UI display value
    /// <summary>
    /// An empty friend id shows alert 3006 with message 39. Otherwise confirm popup 1009 appears:
    /// its first callback sends the add-friend packet and runs backAction, its second only runs
    /// backAction, and its third returns false.
    /// </summary>
    public static void SearchResponse(TELRELIN.Network.Protocols.GameClient.GameServer.DB_FRIEND_DATA dbFriendData, System.Action backAction = null)
    {
        if (dbFriendData.pFriendID != string.Empty)
        {
            PopupWnd.Create(1009, PopupWnd.MainType.Confirm, PopupWnd.MinorType.AddFriend, () =>
            {
                TELRELIN.Network.Protocols.GameClient.GameServer.C2M_AddFriendApply kPacket = new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_AddFriendApply();
                kPacket.invitee_id = dbFriendData.pFriendID;
                kPacket.invite_id = GData.PlayerParams.m_pInviteId;
                kPacket.invite_name = dbFriendData.pFriendName;
                kPacket.invite_leader = dbFriendData.Leader.lUniqueID;
                kPacket.invite_level = dbFriendData.iLevel;
                MainScreenControll.g_Instance.PostPacket(kPacket, true);

                if (backAction != null)
                    backAction();

                return true;
            },
        () =>
        {
            if (backAction != null)
                backAction();

            return true;
        },
        () =>
        {
            return false;
        }
        ).SetAddFriendData(dbFriendData);
        }
        else
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(39);
        }
    }

    /// <summary>
    /// Values above 99999 become thousands with at most one decimal and a K: 123456 gives "123.5K"
    /// and 100000 gives "100K"; 99999 and negative values stay plain.
    /// </summary>
    public static string GetValueToString(long value)
    {
        if (value > 99999)
            return (value / 1000.0f).ToString("0.#K");

        return value.ToString();
    }

    /// <summary>
    /// The object starts at 0.1 scale. With a UIPanel, each frame adds 0.1 to scale and alpha until
    /// alpha reaches 1, about ten frames, and then the scale snaps to one; without a UIPanel the
    /// object keeps the 0.1 scale.
    /// </summary>
    public static System.Collections.IEnumerator ShowDialogEffect(GameObject obj)
    {
        obj.transform.localScale = new Vector3(0.1f, 0.1f, 1.0f);
        UIPanel uiPanel = obj.GetComponent<UIPanel>();
        if (uiPanel != null)
        {
            uiPanel.alpha = 0.0f;
            do
            {
                obj.transform.localScale += new Vector3(0.1f, 0.1f, 0.0f);
                uiPanel.alpha += 0.1f;
                yield return new WaitForEndOfFrame();
            }
            while (uiPanel.alpha < 1.0f);
            obj.transform.localScale = Vector3.one;
        }
    }

    #endregion

    #endregion

    #endregion

    #endregion	
}
