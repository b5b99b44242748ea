/*
 * Runs the settings dialog: three volume sliders saved to PlayerPrefs, buttons that open other
 * windows, and two sub-dialogs that send a continue-code password or a card number to the server.
 * Create keeps a single instance in g_Instance and OnDestroy clears it, so closing the dialog lets
 * the next Create load a fresh one. Start wires every handler. The continue-code dialog and its
 * handlers work only for the Build server type and for server types not listed in its switch.
 */
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System;
using System.Text;
using UnityEngine;

public class SettingWnd : BaseWnd
{
    public static SettingWnd g_Instance;

    public GameObject m_Window;

    public GameObject m_BlackButton;

    public GameObject m_ConfirmButton;

    public GameObject m_BGMAddButton;

    public GameObject m_BGMSubButton;

    public UISlider m_BGMVolumnSlider;

    public GameObject m_SEAddButton;

    public GameObject m_SESubButton;

    public UISlider m_SEVolumnSlider;

    public GameObject m_VoiceAddButton;

    public GameObject m_VoiceSubButton;

    public UISlider m_VoiceVolumnSlider;

    public UIGrid m_ButtonsGrid;

    public GameObject m_GovernmentButton;

    public GameObject m_ContuneCodeButton;

    public GameObject m_GetVitemButton;

    public GameObject m_HelpButton;

    public GameObject m_OfficialWebsiteButton;

    public GameObject m_DeveloperToolButton;

    public GameObject m_ContinueCodeObjs;

    public GameObject m_ContinueCodeWnd;

    public GameObject m_ContinueCodeWndCloseBtn;

    public GameObject m_ContinueCodeWndOKBtn;

    public GameObject m_ContinueCodeWndClearBtn;

    public UILabel m_ContinueCodeWndInviteCode;

    public UIInput m_ContinueCodeWndPassword;

    public GameObject m_GetVItemObjs;

    public GameObject m_GetVitemWnd;

    public GameObject m_GetVitemWndBlackBtn;

    public GameObject m_GetVitemWndOKBtn;

    public GameObject m_GetVitemWndClearBtn;

    public UIInput m_GetVitemWndCardNo;

    /// <summary>
    /// PlayerPrefs keys for the three volumes. Start reads and writes them, and each defaults to 1
    /// when unset.
    /// </summary>
    public const string PREF_SET_BGM = "TBS-SetBGM";

    public const string PREF_SET_SE = "TBS-SetSE";

    public const string PREF_SET_VOICE = "TBS-SetVOICE";

    public static SettingWnd Create()
    {
        // An open dialog is returned as it is instead of loading another copy.
        if (g_Instance != null) { return (g_Instance); }
        g_Instance = (GData.dataLoadManager.LoadUI<SettingWnd>("THSGUIEx/SettingWnd/SettingWnd", true));
        g_Instance.transform.SetParent(GData.m_MainPanel.transform);
        g_Instance.transform.localPosition = new Vector3(0f, 0f, -1200f);
        return (g_Instance);
    }

    protected override void Start()
    {
        // Both closing buttons destroy the whole dialog, which runs OnDestroy and clears
        // g_Instance.
        UIEventListener.Get(this.m_BlackButton).onClick = (delegate (GameObject x)
        {
            UnityEngine.Object.DestroyImmediate(base.gameObject);
        });
        UIEventListener.Get(this.m_ConfirmButton).onClick = (delegate (GameObject x)
        {
            UnityEngine.Object.DestroyImmediate(base.gameObject);
        });
        this.m_BGMVolumnSlider.value = PlayerPrefs.GetFloat("TBS-SetBGM", 1f);
        // The add and subtract buttons move the slider by 0.1, and the slider's onChange handler
        // then saves the new value.
        UIEventListener.Get(this.m_BGMAddButton).onClick = (delegate (GameObject x)
        {
            this.m_BGMVolumnSlider.value += 0.1f;
        });
        UIEventListener.Get(this.m_BGMSubButton).onClick = (delegate (GameObject x)
        {
            this.m_BGMVolumnSlider.value -= 0.1f;
        });
        // Only the BGM value is also applied at once to the live BGM audio source, when one
        // exists. The SE and voice values are only stored.
        this.m_BGMVolumnSlider.onChange.Add(new EventDelegate(delegate ()
        {
            float value = this.m_BGMVolumnSlider.value;
            PlayerPrefs.SetFloat("TBS-SetBGM", value);
            if (GData.gameMainObject.m_BGMAudioSource != null)
            {
                GData.gameMainObject.m_BGMAudioSource.volume = value;
            }
        }));
        this.m_SEVolumnSlider.value = PlayerPrefs.GetFloat("TBS-SetSE", 1f);
        UIEventListener.Get(this.m_SEAddButton).onClick = (delegate (GameObject x)
        {
            this.m_SEVolumnSlider.value += 0.1f;
        });
        UIEventListener.Get(this.m_SESubButton).onClick = (delegate (GameObject x)
        {
            this.m_SEVolumnSlider.value -= 0.1f;
        });
        this.m_SEVolumnSlider.onChange.Add(new EventDelegate(delegate ()
        {
            PlayerPrefs.SetFloat("TBS-SetSE", this.m_SEVolumnSlider.value);
        }));
        this.m_VoiceVolumnSlider.value = PlayerPrefs.GetFloat("TBS-SetVOICE", 1f);
        UIEventListener.Get(this.m_VoiceAddButton).onClick = (delegate (GameObject x)
        {
            this.m_VoiceVolumnSlider.value += 0.1f;
        });
        UIEventListener.Get(this.m_VoiceSubButton).onClick = (delegate (GameObject x)
        {
            this.m_VoiceVolumnSlider.value -= 0.1f;
        });
        this.m_VoiceVolumnSlider.onChange.Add(new EventDelegate(delegate ()
        {
            PlayerPrefs.SetFloat("TBS-SetVOICE", this.m_VoiceVolumnSlider.value);
        }));
        UIEventListener.Get(this.m_GovernmentButton).onClick = (delegate (GameObject x)
        {
            // The government window is loaded at z -1500, given the main-screen controller, and
            // then filled by Load.
            GovenmentWnd govenmentWnd = GData.dataLoadManager.LoadUI<GovenmentWnd>("THSGUIEx/MenuWnd/GovenmentWnd", true);
            if (govenmentWnd != null)
            {
                govenmentWnd.transform.parent = GData.m_MainPanel.transform;
                govenmentWnd.transform.localPosition = new Vector3(0f, 0f, -1500f);
                govenmentWnd.m_MainScreenControll = MainScreenControll.g_Instance;
                govenmentWnd.Load();
            }
        });
        // Build and any unlisted server type wire the continue-code dialog's close, OK and clear
        // buttons. The five listed types leave those buttons without handlers.
        switch (GData.g_ServerType)
        {
        case Utility.ServerType.ServerType_Build:
        default:
            UIEventListener.Get(this.m_ContinueCodeWndCloseBtn).onClick = new UIEventListener.VoidDelegate(this.OnContinueCodeWndBackBtn);
            UIEventListener.Get(this.m_ContinueCodeWndOKBtn).onClick = new UIEventListener.VoidDelegate(this.OnContinueCodeWndOKBtn);
            UIEventListener.Get(this.m_ContinueCodeWndClearBtn).onClick = (delegate (GameObject x)
            {
                this.m_ContinueCodeWndPassword.value = string.Empty;
            });
            break;
        case Utility.ServerType.ServerType_Release:
        case Utility.ServerType.ServerType_AutoBuild:
        case Utility.ServerType.ServerType_QTestBuild:
        case Utility.ServerType.ServerType_Benchmark:
        case Utility.ServerType.ServerType_Regression:
            break;
        }
        UIEventListener.Get(this.m_ContuneCodeButton).onClick = (delegate (GameObject x)
        {
            // Same split as above: only Build and unlisted types open the dialog, fill in the
            // invite id and clear the password field. The listed types ignore the click.
            switch (GData.g_ServerType)
            {
            case Utility.ServerType.ServerType_Build:
            default:
                this.m_ContinueCodeWnd.SetActive(true);
                base.StartCoroutine(GData.ShowDialogEffect(this.m_ContinueCodeObjs));
                this.m_ContinueCodeWndInviteCode.text = GData.PlayerParams.m_pInviteId;
                this.m_ContinueCodeWndPassword.value = string.Empty;
                return;
            case Utility.ServerType.ServerType_Release:
            case Utility.ServerType.ServerType_AutoBuild:
            case Utility.ServerType.ServerType_QTestBuild:
            case Utility.ServerType.ServerType_Benchmark:
            case Utility.ServerType.ServerType_Regression:
                break;
            }
        });
        UIEventListener.Get(this.m_GetVitemWndBlackBtn).onClick = new UIEventListener.VoidDelegate(this.OnGetVitemWndBackBtn);
        UIEventListener.Get(this.m_GetVitemWndOKBtn).onClick = new UIEventListener.VoidDelegate(this.OnGetVitemWndOKBtn);
        UIEventListener.Get(this.m_GetVitemWndClearBtn).onClick = (delegate (GameObject x)
        {
            this.m_GetVitemWndCardNo.value = string.Empty;
        });
        // The card number input is masked like a password.
        this.m_GetVitemWndCardNo.inputType = UIInput.InputType.Password;
        // The VItem button is shown only when GData.IsGetVItem is true.
        this.m_GetVitemButton.SetActive(GData.IsGetVItem);
        UIEventListener.Get(this.m_GetVitemButton).onClick = (delegate (GameObject x)
        {
            this.m_GetVitemWnd.SetActive(true);
            base.StartCoroutine(GData.ShowDialogEffect(this.m_GetVItemObjs));
            this.m_GetVitemWndCardNo.value = string.Empty;
        });
        UIEventListener.Get(this.m_HelpButton).onClick = (delegate (GameObject x)
        {
            HelpWnd.Create(base.transform);
        });
        UIEventListener.Get(this.m_OfficialWebsiteButton).onClick = (delegate (GameObject x)
        {
        });
        // Repositioned after the VItem button's visibility is set, so the layout is computed with
        // that visibility in place.
        this.m_ButtonsGrid.Reposition();
        // Plays the opening effect on the dialog body.
        base.StartCoroutine(GData.ShowDialogEffect(this.m_Window));
    }

    protected override void OnDestroy()
    {
        // Clears the shared reference so Create builds a new dialog next time.
        g_Instance = null;
    }

    private void OnContinueCodeWndOKBtn(GameObject obj)
    {
        // Empty input, or input that IsFilterWord matches, sends nothing and leaves the dialog
        // open.
        if (m_ContinueCodeWndPassword.value == string.Empty || _STRINGDATA_.IsFilterWord(m_ContinueCodeWndPassword.value))
        {
            return;
        }
        C2M_ProduceContinueCode pkt = new C2M_ProduceContinueCode();
        // Only the MD5 digest of the password is sent, taken from its bytes in the platform's
        // default encoding. The field is not cleared afterwards.
        pkt.Password = Utility.MD5(Encoding.Default.GetBytes(m_ContinueCodeWndPassword.value));
        MainScreenControll.g_Instance.PostPacket(pkt, true);
    }

    public void OnContinueCodeWndBackBtn(GameObject obj)
    {
        m_ContinueCodeWnd.SetActive(false);
    }

    private void OnGetVitemWndOKBtn(GameObject obj)
    {
        // Same empty and filter-word guard as the continue-code OK button.
        if (m_GetVitemWndCardNo.value == string.Empty || _STRINGDATA_.IsFilterWord(m_GetVitemWndCardNo.value))
        {
            return;
        }
        C2M_GetVItemForCardNo c2M_GetVItemForCardNo = new C2M_GetVItemForCardNo();
        // The card number goes out as typed, and the field is cleared right after posting.
        c2M_GetVItemForCardNo.pCardno = m_GetVitemWndCardNo.value;
        MainScreenControll.g_Instance.PostPacket(c2M_GetVItemForCardNo, true);
        m_GetVitemWndCardNo.value = string.Empty;
    }

    private void OnGetVitemWndBackBtn(GameObject obj)
    {
        // Hides only the sub-dialog; the settings dialog stays open.
        m_GetVitemWnd.SetActive(false);
    }
}
