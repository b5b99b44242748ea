/*
 * Runs the login screen flow: it shows the title window, then either opens the character-creation
 * window (when no account is stored) or connects to the account server and logs in. Each request
 * runs as a coroutine that waits on the NetworkController added in Awake and then sends one C2A_
 * request. Every reply comes back through HandleProtocol, which opens popups, swaps windows or
 * starts follow-up coroutines. All paths share m_ChoosedConnectionData, falling back to the title
 * window's connection data when it is null. An A2C_EntryWorld reply with a nonzero port hands
 * control to a new GameflowController and destroys this object.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class LoginflowController : MonoBehaviour
{
    public const int Message_Protocol = 20000;
    public const int Message_ExitCreateCharacter = 20001;

    /// <summary>
    /// Windows opened by ShowTitle and ShowCreateCharacterWnd. ShowCreateCharacterWnd destroys the
    /// title window before opening its own, and OnDestroy destroys whichever still exist.
    /// </summary>
    private TitleControll m_TitleControll = null;
    private CreateCharacterWnd m_CreateCharWnd = null;

    /// <summary>
    /// Account server endpoint (pIP, wPort). The title's start callback sets it; any connect path
    /// that finds it null copies it from the title window.
    /// </summary>
    public _CONNECTION_ m_ChoosedConnectionData = null;

    private NetworkController m_networkControll = null;

	void Awake()
	{
		// The network component lives on this same GameObject, so it is destroyed with this
		// controller when A2C_EntryWorldReceived destroys the object.
		m_networkControll = gameObject.AddComponent<NetworkController>();
	}
	
    void Start()
    {
        ShowTitle();
    }

    void OnDestroy()
    {
        // Unity's bool conversion is false for null and for already destroyed objects, so windows
        // destroyed elsewhere are skipped.
        if (m_TitleControll)
        {
            Destroy(m_TitleControll.gameObject);
        }

        if (m_CreateCharWnd)
        {
            Destroy(m_CreateCharWnd.gameObject);
        }
    }

    private void ShowTitle()
    {
        Debug.Log("ShowTitle");

        GameObject logo = GameObject.Instantiate(GData.dataLoadManager.LoadObject("Data/aloaduse/TitleWnd/TitleWnd")) as GameObject;
        logo.transform.parent = GData.m_MainPanel.transform;
        m_TitleControll = logo.GetComponent<TitleControll>();

        // Continue-code entry on the title window calls OnClickContinueCodeOK, which starts the
        // login-by-code path.
        m_TitleControll.OnContinueCodeOKDelegate = OnClickContinueCodeOK; 

        // The chosen connection is stored first because both branches read it later. An empty
        // stored account means no character exists yet, so the creation window opens; otherwise
        // the login coroutine starts.
        m_TitleControll.OnStartClickDelegate = delegate(_CONNECTION_ conndata)
        {
			m_ChoosedConnectionData = conndata;
            if (GData.g_pAccount == string.Empty)
            {
                ShowCreateCharacterWnd();
            }
            else
            {
                StartCoroutine(ConnectToAccountServerAndC2ALogin());
            }
        };
    }

    void ShowCreateCharacterWnd()
    {
        // Clears every saved player preference, including any stored "Account" key, before a new
        // character is made.
        PlayerPrefs.DeleteAll();

        // The field is nulled so that HandleProtocol can tell the title is gone and recreate it
        // after an A2C_Note.
        if (m_TitleControll != null)
        {
            Destroy(m_TitleControll.gameObject);
            m_TitleControll = null;
        }

        m_CreateCharWnd = GData.dataLoadManager.LoadUI<global::CreateCharacterWnd>("THSGUIEx/CreateCharacterWnd/CreateCharacterWnd", true);
        m_CreateCharWnd.gameObject.transform.parent = GData.m_MainPanel.transform;

        // The entered name goes to ConnectToAccountServerAndC2ACreateCharacter.
        m_CreateCharWnd.OnStartClickDelegate = delegate(string charname)
        {
            StartCoroutine(ConnectToAccountServerAndC2ACreateCharacter(charname));
        };
        // Dismisses the loading board that the create-character coroutine opens with
        // LoadingBoard.Create.
        LoadingBoard.Close();
    }

    #region
    /// <summary>
    /// Logs in with the stored account. It connects with a 10-second timeout and sends C2A_Login
    /// only when the connection succeeded. The handlers are installed before connecting because
    /// NetworkController's endpoint events call these delegates directly.
    /// </summary>
    public IEnumerator ConnectToAccountServerAndC2ALogin()
    {
        // Unlike the other paths, this one passes no parent object. HandleProtocol destroys the
        // indicator on any reply except A2C_EntryWorld.
        NowLoading.CreateNowLoading(10.0f, null);

        if (null == m_ChoosedConnectionData)
        {
            m_ChoosedConnectionData = m_TitleControll.m_ConnectionData;
        }

        m_networkControll.OnReceiveProtocol = HandleProtocol;
        m_networkControll.OnHandleDisconnect = delegate()
            {
                Debug.Log("Disconnect from acc server");
            };

        // Waits until NetworkController reports Connected, FailedConnect or DisConnected. The last
        // argument is seconds and becomes 10000 ms inside.
        yield return StartCoroutine(
			m_networkControll.connectByIPandPortWithTimeout(m_ChoosedConnectionData.pIP, 
		                                               m_ChoosedConnectionData.wPort, 10));

        // A failed or dropped connection ends the coroutine without sending anything.
        if (m_networkControll.connectStatus == NetworkController.ConnectStatus.FailedConnect ||
			m_networkControll.connectStatus == NetworkController.ConnectStatus.DisConnected)
        {
            yield break;
        }

        C2A_Login send = new C2A_Login();
		send.pAccount = GData.g_pAccount;
		// ConnectToAccountServerAndC2ACreateCharacter sends the same fixed version value; keep the
		// two in step.
		send.uVersion = 1985334184u;
        m_networkControll.SendProtocol(send);
    }

    /// <summary>
    /// Uses the same connect sequence as the login path and also opens a LoadingBoard. It then
    /// sends C2A_CreateCharacter with the chosen name, cServant fixed at 1, and the current
    /// account, which is empty when reached from the title's start button.
    /// </summary>
    public IEnumerator ConnectToAccountServerAndC2ACreateCharacter(string charname)
    {
        NowLoading.CreateNowLoading(10.0f, GData.gameMainObject);

        LoadingBoard.Create(4f);

        if (null == m_ChoosedConnectionData)
        {
            m_ChoosedConnectionData = m_TitleControll.m_ConnectionData;
        }

        m_networkControll.OnReceiveProtocol = HandleProtocol;
		m_networkControll.OnHandleDisconnect = delegate()
			{
				Debug.Log("Disconnect from acc server");
			};
        yield return StartCoroutine(
			m_networkControll.connectByIPandPortWithTimeout(m_ChoosedConnectionData.pIP, 
		                                            m_ChoosedConnectionData.wPort, 10));

        if (m_networkControll.connectStatus == NetworkController.ConnectStatus.FailedConnect ||
			m_networkControll.connectStatus == NetworkController.ConnectStatus.DisConnected)
        {
            yield break;
        }

        C2A_CreateCharacter send = new C2A_CreateCharacter();
        send.pName = charname;
        send.cServant = 1;
		send.pAccount = GData.g_pAccount;
        send.uVersion = 1985334184u;
        m_networkControll.SendProtocol(send);
    }

    /// <summary>
    /// Installs the reply and disconnect handlers here, because
    /// ConnectToAccountServerAndC2AInputContinueCode does not install them itself.
    /// </summary>
    public void OnClickContinueCodeOK(string ContinueCodeID, string ContinueCodePassword)
    {
        if (null == m_ChoosedConnectionData)
        {
            m_ChoosedConnectionData = m_TitleControll.m_ConnectionData;
        }

        m_networkControll.OnReceiveProtocol = HandleProtocol;
		m_networkControll.OnHandleDisconnect = delegate()
			{
				Debug.Log("Disconnect from acc server");
			};

        StartCoroutine(ConnectToAccountServerAndC2AInputContinueCode(ContinueCodeID, ContinueCodePassword));
    }

    /// <summary>
    /// Connects and sends C2A_InputContinueCode. The reply, A2C_InputContinueCode, is routed by
    /// HandleProtocol to A2C_InputContinueReceived.
    /// </summary>
    private IEnumerator ConnectToAccountServerAndC2AInputContinueCode(string ContinueCodeID, string ContinueCodePassword)
    {
        NowLoading.CreateNowLoading(10.0f, GData.gameMainObject);

        if (null == m_ChoosedConnectionData)
        {
            m_ChoosedConnectionData = m_TitleControll.m_ConnectionData;
        }

        yield return StartCoroutine(
			m_networkControll.connectByIPandPortWithTimeout(m_ChoosedConnectionData.pIP, 
		                                            m_ChoosedConnectionData.wPort, 
		                                                10));

        if (m_networkControll.connectStatus == NetworkController.ConnectStatus.FailedConnect ||
			m_networkControll.connectStatus == NetworkController.ConnectStatus.DisConnected)
        {
            yield break;
        }

        C2A_InputContinueCode send = new C2A_InputContinueCode();
        send.ContinueID = ContinueCodeID;

        // The ID is sent as typed, but the password goes through Utility.MD5 over its
        // Encoding.Default bytes. Non-ASCII passwords therefore depend on the platform's default
        // encoding.
        send.Password = Utility.MD5(Encoding.Default.GetBytes(ContinueCodePassword));
        m_networkControll.SendProtocol(send);
    }
    #endregion

    /// <summary>
    /// Single reply router for every connect path; NetworkController calls it once for each
    /// received protocol.
    /// </summary>
    private void HandleProtocol(ProtocolBase ptl)
    {
        // Every reply except A2C_EntryWorld removes the loading indicator; entry keeps it while
        // the connection is closed and the next flow is started.
        if (ptl.ID != ProtocolID.A2C_EntryWorld)
        {
            NowLoading.DestroyNowLoading();
        }

        switch (ptl.ID)
        {
            case ProtocolID.A2C_EntryWorld: 
                {
                    // Runs as a coroutine because it must wait for the account connection to close
                    // before handing over.
                    A2C_EntryWorld valueClass = (A2C_EntryWorld)ptl;
                    StartCoroutine(A2C_EntryWorldReceived(valueClass));
                }break;

            case ProtocolID.A2C_CreateCharacter:
                {
                    A2C_CreateCharacter valueClass = (A2C_CreateCharacter)ptl;
                    // An empty account means creation failed, and cResult picks the popup text: 1
                    // to 4 map to specific message IDs and anything else to 612. For example,
                    // cResult 3 shows message 1085.
                    if (valueClass.pAccount == string.Empty)
                    {
                        PopupWnd pw = PopupWnd.AloneCreate(1017, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null);
                        
            		    switch(valueClass.cResult)
            		    {
            			case 1:	pw.SetMessageData(1083);	break;
            			case 2: pw.SetMessageData(1084);	break;
            			case 3: pw.SetMessageData(1085);	break;
            			case 4:	pw.SetMessageData(1091);	break;
            			default:pw.SetMessageData(612);		break;
            		    }
                    }
                    else
                    {
                        // Accounts prefixed "fb_" or "gl_" become the current account but are not
                        // written to PlayerPrefs.
                        if (!valueClass.pAccount.StartsWith("fb_") &&
							!valueClass.pAccount.StartsWith("gl_"))
                        {
                            PlayerPrefs.SetString("Account", valueClass.pAccount);
                        }
                        GData.g_pAccount = valueClass.pAccount;

                        // Registration is tracked only when the tracking manager reports ready;
                        // otherwise the event is skipped.
                        if (AppsFlyerManager.g_Ready)
                        {
                            AppsFlyerManager.g_Instance.TrackRegistrationEvent(valueClass.lLoginID, valueClass.pName);
                        }
                    }
                }break;
            case ProtocolID.A2C_NoAccount:
                {
                    // The server has no character for this account, so the creation window
                    // replaces the title.
                    ShowCreateCharacterWnd();
                }break;
            case ProtocolID.A2C_Note:
                {
                    A2C_Note valueClass = (A2C_Note)ptl;

                    PopupWnd.Function cancel = null;
                    // Only a version-mismatch note gets a cancel callback, OnProtocolVersionOK,
                    // which opens a platform-specific URL from string data.
                    if (valueClass.uNoteID == (uint)STR.VERSION_NOT_MATCH)
                    {
                        cancel = new PopupWnd.Function(OnProtocolVersionOK);
                    }
                    
                    // The popup appears when the note ID has text or parameters were sent. Without
                    // text, "{0}" shows the first parameter alone: Params {"42"} shows "42".
                    _STRINGDATA_ data = _GAMEDATA_<uint, _STRINGDATA_>.GetData(valueClass.uNoteID);

                    if (data != null || valueClass.Params.Length > 0)
                    {
                        PopupWnd.AloneCreate(1011,
							PopupWnd.MainType.Alert,
							PopupWnd.MinorType.Message,
							cancel).SetMessageData(string.Format(((data != null) ? data.pString : "{0}"),
							valueClass.Params));
                    }

                    // Restores the title window after any note if an earlier step had destroyed
                    // it, for example after the creation window opened.
                    if (m_TitleControll == null)
                    {
                        ShowTitle();
                    }

                }break;
            case ProtocolID.A2C_InputContinueCode:
                {
                    // A continue-code reply starts a second connection that confirms the account
                    // it carries.
                    StartCoroutine(A2C_InputContinueReceived((A2C_InputContinueCode)ptl));
                }break;
            case ProtocolID.A2C_CheckContinueCode:
                {
                    // Confirmation hands control back to the title window's login step, which
                    // requires the title window to still exist.
                    m_TitleControll.ProcessLogin();
                }break;
            default:
                {
                }break;
        }
    }

    /// <summary>
    /// Stores the server time, then waits for the account connection to report DisConnected. A port
    /// of 0 stops here and leaves this controller alive. Otherwise it saves the login ID, invite ID
    /// and verify value and creates a GameflowController pointed at the map server IP and port.
    /// Finally it destroys this object together with its NetworkController.
    /// </summary>
    public IEnumerator A2C_EntryWorldReceived(A2C_EntryWorld protocol)
    {
        GData.ServerTime = protocol.server_time;

        yield return StartCoroutine(m_networkControll.CloseConnect());

        if (protocol.wPort == 0)
        {
            yield break;
        }

        GData.PlayerParams.m_lLoginID = protocol.login_id;
        GData.PlayerParams.m_pInviteId = protocol.pInviteID;
        GData.PlayerParams.m_pVerify = protocol.pVerify;

        GameObject gameflowgo = new GameObject("GameflowContObject");
        GameflowController cpnt = gameflowgo.AddComponent<GameflowController>();
        cpnt.m_MapServerIP = protocol.pIP;
        cpnt.m_MapServerPort = protocol.wPort;

        Destroy(gameObject);
    }

    /// <summary>
    /// A non-empty account becomes the current account and is saved to PlayerPrefs. A new
    /// connection, which closes the current socket first, then sends C2A_CheckContinueCode with
    /// that account and the reply's continue ID. A null or empty account does nothing.
    /// </summary>
    private IEnumerator A2C_InputContinueReceived(A2C_InputContinueCode protocol)
    {
        Debug.Log(protocol.Account);
        if (!string.IsNullOrEmpty(protocol.Account))
        {
            GData.g_pAccount = protocol.Account;
            PlayerPrefs.SetString("Account", protocol.Account);
            NowLoading.CreateNowLoading(10.0f, GData.gameMainObject);

            if (null == m_ChoosedConnectionData)
            {
                m_ChoosedConnectionData = m_TitleControll.m_ConnectionData;
            }

            yield return StartCoroutine(
				m_networkControll.connectByIPandPortWithTimeout(m_ChoosedConnectionData.pIP, 
		                                            m_ChoosedConnectionData.wPort, 10));

            if (m_networkControll.connectStatus == NetworkController.ConnectStatus.FailedConnect ||
				m_networkControll.connectStatus == NetworkController.ConnectStatus.DisConnected)
            {
                yield break;
            }

            C2A_CheckContinueCode send = new C2A_CheckContinueCode();
            send.Account = protocol.Account;
            send.ContinueID = protocol.ContinueID;
            m_networkControll.SendProtocol(send);
        }
    }

    /// <summary>
    /// On iOS it opens the URL in string 249 and on Android string 248; other platforms do nothing.
    /// It always returns true.
    /// </summary>
    private bool OnProtocolVersionOK()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                {
                    Application.OpenURL(_STRINGDATA_.GetString(249u));
                }
                break;
            case RuntimePlatform.Android:
                {
                    Application.OpenURL(_STRINGDATA_.GetString(248u));
                }
                break;
        }
        return true;
    }

    /// <summary>
    /// Quits only on Android and iOS; other platforms just log.
    /// </summary>
    private bool QuitGame()
    {
        Debug.Log("QuitGame");

        if (Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.Quit();
        }

        return true;
    }
}
