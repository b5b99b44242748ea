/*
 * Drives the title screen. Awake wires the buttons. The Start coroutine plays the logos, intro
 * tweens and effects, reads the connection data for the current server type and, for OMPV,
 * replaces its address from a verify service before it shows the start button. Pressing start
 * disables the button, patches asset bundles once per session when a bundle URL is set, and passes
 * XmlReaderFunc to LoadDataFromXML1. It then hands the connection data to OnStartClickDelegate. A
 * continue-code window, offered only for server types outside the listed ones, checks an ID and
 * password and passes them to OnContinueCodeOKDelegate.
 */
using System;
using System.Collections;
using System.Xml;
using UnityEngine;
using TELRELIN;
using TELRELIN.GameData;
using UnityEngine.Networking;

/// <summary>
/// Plain holder of strings, hero and equipment records and a last-login time; nothing in this file
/// reads or writes it.
/// </summary>
public class HERO_HELPER_DATA
{
	public string _inviteID = string.Empty;

	public string _playerName = string.Empty;

	public string _level = string.Empty;

	public TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA _dbHeroDataLeader;

	public TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA _dbEquipData;

	public TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA _dbEquip2;

	public DateTime lastLoginTime;
}

public class TitleControll : MonoBehaviour
{
	/// <summary>
	/// Shape of the verify reply. JsonUtility fills these fields by name, and url is used only when
	/// message is "OK".
	/// </summary>
	private class ConnectionJson
	{
		public string url = string.Empty;

		public string message = string.Empty;
	}

	/// <summary>
	/// Set in Awake, so it points at the most recently awakened title screen.
	/// </summary>
	public static TitleControll g_Instance;

	public UISprite m_MainLogo;

	public UISprite m_OperatorLogo;

	public UISprite m_LogoMask;

	public GameObject m_StartBtn;

	public GameObject m_ContinueCodeBtn;

	public GameObject m_ContinueCodeWnd;

	public GameObject m_ContinueCodeBackBtn;

	public GameObject m_ContinueCodeBlackBtn;

	public GameObject m_ContinueCodeOKBtn;

	public GameObject m_ContinueCodeClearBtn;

	public UIInput m_ContinueCodeID;

	public UIInput m_ContinueCodePassWord;

	public TweenAlpha m_MainBackgroundImg;

	public GameObject m_Heros;

	public GameObject m_GameLogo;

	public GameObject m_MapEditerBtn;

	public UILabel m_Version;

	private WWW m_Connection;

	/// <summary>
	/// Set only when the LoadConnection download finishes without an error.
	/// </summary>
	private bool LoadConnectionSuccess;

	private _CONNECTION_ _ConnectionData;

	/// <summary>
	/// Called at the end of OnStartButtonClick, so it must be assigned before the start button is
	/// pressed.
	/// </summary>
	public Action<_CONNECTION_> OnStartClickDelegate;

	/// <summary>
	/// Called from IsOK with the entered ID and password, once both pass the checks there.
	/// </summary>
	public Action<string, string> OnContinueCodeOKDelegate;

	/// <summary>
	/// Added in Start to play the title sound and destroyed when login begins, which stops that
	/// sound.
	/// </summary>
	private AudioSource audioSource;

	public _CONNECTION_ m_ConnectionData
	{
		get
		{
			return _ConnectionData;
		}
		set
		{
			_ConnectionData = value;
		}
	}

	private void Awake()
	{
		g_Instance = this;
		Init();
	}

	private void Init()
	{
		// The start button acts only when CanClickBtn(3) allows it.
		UIEventListener.Get(m_StartBtn).onClick = delegate
		{
			if (GData.PlayerParams.CanClickBtn(3))
			{
				ProcessLogin();
			}
		};
		// The listed server types hide the continue-code button. Every other type sets the
		// placeholder texts, wires the open, close, OK and clear buttons, and masks the password.
		switch (GData.g_ServerType)
		{
		default:
			m_ContinueCodeID.defaultText = _STRINGDATA_.GetString(746u);
			m_ContinueCodePassWord.defaultText = _STRINGDATA_.GetString(747u);
			UIEventListener.Get(m_ContinueCodeBtn).onClick = delegate
			{
				ContinueCodeOpen();
			};
			UIEventListener.Get(m_ContinueCodeBackBtn).onClick = delegate
			{
				ContinueCodeClose();
			};
			UIEventListener.Get(m_ContinueCodeBlackBtn).onClick = delegate
			{
				ContinueCodeClose();
			};
			UIEventListener.Get(m_ContinueCodeOKBtn).onClick = delegate
			{
				ContinueCodeEnter();
			};
			UIEventListener.Get(m_ContinueCodeClearBtn).onClick = delegate
			{
				m_ContinueCodeID.value = string.Empty;
				m_ContinueCodePassWord.value = string.Empty;
			};
			m_ContinueCodePassWord.inputType = UIInput.InputType.Password;
			break;
		case Utility.ServerType.Test:
		case Utility.ServerType.Alpha:
		case Utility.ServerType.Beta:
		case Utility.ServerType.Production:
		case Utility.ServerType.Review:
			m_ContinueCodeBtn.SetActive(false);
			break;
		}
		UIEventListener.Get(m_MapEditerBtn).onClick = delegate
		{
			EffectEditor.CreateEffectEditor();
			base.gameObject.SetActive(false);
		};
		// The editor button is wired, then hidden right away.
		m_MapEditerBtn.SetActive(false);
		// Languages other than these two keep the logo sprites set on the prefab.
		switch (GData.g_LanguageType)
		{
		case GData.LanguageType.Chinese:
			m_MainLogo.spriteName = "Main_TW";
			m_OperatorLogo.spriteName = "Operator_TW";
			break;
		case GData.LanguageType.Japanese:
			m_MainLogo.spriteName = "Main_JP";
			m_OperatorLogo.spriteName = "Operator_JP";
			break;
		}
	}

	/// <summary>
	/// Each logo runs its alpha tween over 1 s and stays for 2 s before hiding. The operator logo
	/// shows only with the GameBoss SDK, so the wait is 0, 2 or 4 s before the mask goes and the
	/// BGM starts.
	/// </summary>
	private IEnumerator ShowLogo()
	{
		if (m_MainLogo.isValid)
		{
			TweenAlpha mainLogoTweenAlpha = m_MainLogo.GetComponent<TweenAlpha>();
			mainLogoTweenAlpha.duration = 1f;
			mainLogoTweenAlpha.enabled = true;
			yield return new WaitForSeconds(2f);
			m_MainLogo.SetActive(false);
		}
		if (GData.isUseGameBossSDK && m_OperatorLogo.isValid)
		{
			TweenAlpha operatorLogoTweenAlpha = m_OperatorLogo.GetComponent<TweenAlpha>();
			operatorLogoTweenAlpha.duration = 1f;
			operatorLogoTweenAlpha.enabled = true;
			yield return new WaitForSeconds(2f);
			m_OperatorLogo.SetActive(false);
		}
		m_LogoMask.SetActive(false);
		StartCoroutine(GData.SetBGM("102", true));
	}

	/// <summary>
	/// Loader callback for LoadDataFromXML1. It returns null for "set" and "drawcard", and also
	/// when the language bundle or the named text asset is missing. Other names are read as XML
	/// from "setting" (Chinese) or "setting_jp" (Japanese).
	/// </summary>
	private XmlTextReader XmlReaderFunc(string assetName)
	{
		if (assetName != "set" && assetName != "drawcard")
		{
			string assetBundleName = string.Empty;
			switch (GData.g_LanguageType)
			{
			case GData.LanguageType.Chinese:
				assetBundleName = "setting";
				break;
			case GData.LanguageType.Japanese:
				assetBundleName = "setting_jp";
				break;
			}
			AssetBundle assetBundle = GData.dataLoadManager.GetAssetBundle(assetBundleName);
			if (assetBundle != null)
			{
				TextAsset textAsset = assetBundle.LoadAsset(assetName) as TextAsset;
				if (textAsset != null)
				{
					return new XmlTextReader(new System.IO.StringReader(textAsset.text));
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Runs the title sequence in order: logos, version label, background, heroes, game logo, then
	/// one second later the sound and start button (on OMPV after the verify answer).
	/// </summary>
	private IEnumerator Start()
	{
		yield return ShowLogo();
		m_Version.SetActive(true);
		m_Version.text = string.Format("Version {0} ( {1} )", Native.GetVersionName(), Native.GetVersionCode());
		GData.CreateEffectObject("Data/aloaduse/par/Sys_effect/sys_smoke0", m_MainBackgroundImg.transform, 0f, new Vector3(0f, 0f, -10f), null, null, "Main");
		m_MainBackgroundImg.PlayForward();
		m_ContinueCodeBtn.GetComponent<TweenAlpha>().PlayForward();
		m_Heros.SetActive(true);
		m_Heros.GetComponent<TweenAlpha>().PlayForward();
		m_GameLogo.SetActive(true);
		yield return new WaitForSeconds(1f);
		GData.CreateEffectObject("Data/aloaduse/par/Sys_effect/sys_logo02a", m_GameLogo.transform, 0f, new Vector3(0f, 0f, -10f), null, null, "Main");
		audioSource = gameObject.AddComponent<AudioSource>();
		GData.PlayAudioClip("08a", audioSource);
		// The numeric value of the server type is the key into the connection table.
		m_ConnectionData = _GAMEDATA_<uint, _CONNECTION_>.GetData((uint)GData.g_ServerType);
		// Only OMPV asks the verify service for a server address; other types keep the address
		// from game data. The start button shows once the answer is in, so login uses it.
		if (GData.g_ServerType == Utility.ServerType.OMPV)
		{
			yield return SwitchServerIP();
		}
		m_StartBtn.SetActive(true);
	}

	/// <summary>
	/// On a network error, an HTTP error or a non-OK message it logs and stops, leaving pIP as read
	/// from game data. The platform sent is always android.
	/// </summary>
	private IEnumerator SwitchServerIP()
	{
		if (GData.g_ServerType == Utility.ServerType.OMPV)
		{
			string platform = string.Empty;
			platform = "android";
			using (UnityWebRequest www = UnityWebRequest.Get(string.Format("https://verify.example/api/Verify/verifyURL?version={0}&platform={1}", Native.GetVersionCode(), platform)))
			{
				yield return www.SendWebRequest();
				if (www.isNetworkError)
				{
					Debug.LogError("Is Network Error !");
					yield break;
				}
				if (www.isHttpError)
				{
					Debug.LogError("Is Http Error !");
					yield break;
				}
				ConnectionJson connectionJson = JsonUtility.FromJson<ConnectionJson>(www.downloadHandler.text);
				if (connectionJson.message != "OK")
				{
					Debug.LogError(connectionJson.message);
					yield break;
				}
				m_ConnectionData.pIP = connectionJson.url;
			}
		}
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Confirming the popup calls IsQuit, which closes the application.
			PopupWnd.AloneCreate(1011u, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message, IsQuit, null, null).SetMessageData(1023u);
		}
	}

	public void ProcessLogin()
	{
		Debug.Log("ProcessLogin...");
		// The login event is tracked only when AppsFlyer is ready; login goes ahead either way.
		if (AppsFlyerManager.g_Ready)
		{
			AppsFlyerManager.g_Instance.TrackLoginEvent();
		}
		Login();
	}

	public void Login()
	{
		StartCoroutine(OnStartButtonClick());
	}

	private IEnumerator OnStartButtonClick()
	{
		UnityEngine.Object.DestroyImmediate(audioSource);
		// The collider stays off until patching and data loading finish, so repeated taps cannot
		// start a second run.
		m_StartBtn.GetComponent<BoxCollider>().enabled = false;
		// Patching runs only when a bundle URL is set and patching has not yet happened; IsPatched
		// stops later presses from patching again.
		if (GData.HttpAssetBundleURL != string.Empty && !GData.IsPatched)
		{
			PatcherMainObject obj = PatcherMainObject.CreatePatcherMainObject();
			yield return new WaitUntil(() => obj.IsDone);
			_GAMEDATA_.LoadDataFromXML1(XmlReaderFunc);
			GData.IsPatched = true;
		}
		LoadingBoard.Create(4f);
		m_StartBtn.GetComponent<BoxCollider>().enabled = true;
		OnStartClickDelegate(m_ConnectionData);
	}

	private bool IsQuit()
	{
		Application.Quit();
		return true;
	}

	private void ContinueCodeOpen()
	{
		m_ContinueCodeWnd.SetActive(true);
	}

	private void ContinueCodeClose()
	{
		m_ContinueCodeWnd.SetActive(false);
	}

	private void ContinueCodeEnter()
	{
		// A password over 12 characters, or with any character that is neither a letter nor a
		// digit, gets the same alert; for example, "abc_12" fails at "_".
		if (m_ContinueCodePassWord.value.Length > 12)
		{
			PopupWnd.AloneCreate(1059u, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(743u);
			return;
		}
		string value = m_ContinueCodePassWord.value;
		foreach (char c in value)
		{
			if (!char.IsNumber(c) && !char.IsLetter(c))
			{
				PopupWnd.AloneCreate(1059u, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(743u);
				return;
			}
		}
		// A confirm popup shows both values, and IsOK runs when it is confirmed.
		PopupWnd.AloneCreate(1011u, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, IsOK, null, null).SetMessageData(string.Format(_STRINGDATA_.GetString(749u), m_ContinueCodeID.value, m_ContinueCodePassWord.value));
	}

	private bool IsOK()
	{
		// An empty or filtered ID or password is dropped without calling the delegate; both
		// branches return true.
		if (m_ContinueCodeID.value == string.Empty || _STRINGDATA_.IsFilterWord(m_ContinueCodeID.value) || m_ContinueCodePassWord.value == string.Empty || _STRINGDATA_.IsFilterWord(m_ContinueCodePassWord.value))
		{
			return true;
		}
		OnContinueCodeOKDelegate(m_ContinueCodeID.value, m_ContinueCodePassWord.value);
		return true;
	}

	/// <summary>
	/// Downloads the manifest URL. On an error it shows a popup whose two callbacks both go to
	/// ReloadConnection, so either choice starts a new attempt.
	/// </summary>
	public IEnumerator LoadConnection()
	{
		Debug.Log("LoadConnectionCoroutine_Start");
		Debug.Log("HttpFrontURL = " + GData.HttpManifestURL);
		m_Connection = new WWW(GData.HttpManifestURL);
		if (m_Connection != null)
		{
			yield return m_Connection;
		}
		if (string.IsNullOrEmpty(m_Connection.error))
		{
			LoadConnectionSuccess = true;
			Debug.Log("LoadConnectionCoroutine_Complete");
			yield break;
		}
		Debug.LogError("B");
		PopupWnd.AloneCreate(1011u, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, ReloadConnection, ReloadConnection, null).SetMessageData(201u);
		Debug.Log("LoadConnectionCoroutine_Fail");
	}

	private bool ReloadConnection()
	{
		StartCoroutine(LoadConnection());
		return true;
	}
}
