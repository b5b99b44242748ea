/*
 * Editor for guild settings: badge, free entry versus application, minimum level, bulletin and
 * introduction. Initialize pre-fills the controls from cached guild data and wires the handlers.
 * Tapping the badge opens GuildSelectBadgeWnd, and SetBadgeUnit lets another window change the
 * badge shown here. The level limit moves one step per click, or auto-repeats faster the longer
 * plus or minus is held. Confirm rejects text caught by the content filter, then asks for
 * confirmation before sending C2M_GuildEdit and closing.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class GuildEditWnd : MonoBehaviour
{
    public static GuildEditWnd g_Instance;

    public GameObject m_Mask;
    public Transform m_BadgeUnitTransform;
    public UIToggle m_FreeEntryCheck;
    public UIToggle m_LevelLimitCheck;
    public GameObject m_MinusButton;
    public GameObject m_PlusButton;
    public UILabel m_LevelLimit;
    public UIInput m_Bulletin;
    public UIInput m_Introduction;
    public GameObject m_ConfirmButton;

    /// <summary>
    /// The sprite name currently on this badge is what confirm sends as the new badge.
    /// </summary>
    GuildBadgeUnit m_GuildBadgeUnit;
    /// <summary>
    /// 0 means no limit; plus and minus keep it between 1 and the player max level.
    /// </summary>
    int m_LevelLimitValue;
    Coroutine m_CountCoroutine;

    void Initialize()
    {
        DB_GUILD_DATA dbGuildData = GData.PlayerParams.m_DbGuildData;
        if (dbGuildData != null)
        {
            m_GuildBadgeUnit = GuildBadgeUnit.Create(m_BadgeUnitTransform);
            m_GuildBadgeUnit.SetData(dbGuildData.badgeIconName);
            UIEventListener.Get(m_GuildBadgeUnit.gameObject).onClick = (x) =>
            {
                OnClickGuildBadgeUnit();
            };

            // A ticked free-entry box means no application is needed, so the value is inverted
            // here and again on send.
            m_FreeEntryCheck.value = !dbGuildData.needApply;

            m_LevelLimitValue = dbGuildData.levelLimit;
            m_LevelLimitCheck.value = m_LevelLimitValue > 0;
            m_LevelLimit.text = m_LevelLimitValue.ToString();

            // Empty texts are replaced by default strings, which are then sent unchanged if the
            // user leaves them.
            m_Bulletin.value = string.IsNullOrEmpty(dbGuildData.bulletin) ? _STRINGDATA_.GetString(5881) : dbGuildData.bulletin;
            m_Introduction.value = string.IsNullOrEmpty(dbGuildData.introduction) ? _STRINGDATA_.GetString(5882) : dbGuildData.introduction;
        }

        m_LevelLimitCheck.onChange.Add(new EventDelegate(() =>
        {
            // Enabling the limit restores the saved limit or 1 when none was saved; disabling it
            // sets 0.
            m_LevelLimitValue = m_LevelLimitCheck.value ? (dbGuildData.levelLimit > 0 ? dbGuildData.levelLimit : 1) : 0;
            m_LevelLimit.text = m_LevelLimitValue.ToString();
        }));

        UIEventListener.Get(m_Mask).onClick = (x) =>
        {
            OnClickMask();
        };

        UIEventListener.Get(m_MinusButton).onClick = (x) =>
        {
            OnClickMinusButton();
        };

        UIEventListener.Get(m_PlusButton).onClick = (x) =>
        {
            OnClickPlusButton();
        };

        // onPress drives hold-to-repeat, alongside the single-step onClick handlers.
        UIEventListener.Get(m_MinusButton).onPress = OnPress;
        UIEventListener.Get(m_PlusButton).onPress = OnPress;

        UIEventListener.Get(m_ConfirmButton).onClick = (x) =>
        {
            OnClickConfirmButton();
        };
    }

    public static GuildEditWnd Create()
    {
        if (GuildMain.g_Instance != null)
        {
            g_Instance = GData.dataLoadManager.LoadUI<GuildEditWnd>("THSGUIEx/GuildMain/GuildEditWnd");
            g_Instance.transform.SetParent(GuildMain.g_Instance.transform);
            g_Instance.transform.localPosition = new Vector3(0, 0, -1100);
            g_Instance.Initialize();
            return g_Instance;
        }

        return null;
    }

    public static void Close()
    {
        if (g_Instance != null)
        {
            Destroy(g_Instance.gameObject);
            g_Instance = null;
        }
    }

    /// <summary>
    /// Relies on Initialize having created m_GuildBadgeUnit, which happens only when cached guild
    /// data existed.
    /// </summary>
    public void SetBadgeUnit(string badgeIconName)
    {
        m_GuildBadgeUnit.SetData(badgeIconName);
    }

    void OnClickGuildBadgeUnit()
    {
        GuildSelectBadgeWnd.Create();
    }

    void OnClickMask()
    {
        Close();
    }

    void OnClickMinusButton()
    {
        if (m_LevelLimitCheck.value)
        {
            Minus();
        }
    }

    void OnClickPlusButton()
    {
        if (m_LevelLimitCheck.value)
        {
            Plus();
        }
    }

    void OnClickConfirmButton()
    {
        // Each non-empty text goes through the content filter; on a match an alert is shown and
        // nothing is sent.
        if (!string.IsNullOrEmpty(m_Bulletin.value) && _INDECENT_DATA_.CheckContent(m_Bulletin.value))
        {
            PopupWnd.Create(1011, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(1099);
            return;
        }

        if (!string.IsNullOrEmpty(m_Introduction.value) && _INDECENT_DATA_.CheckContent(m_Introduction.value))
        {
            PopupWnd.Create(1011, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(1099);
            return;
        }

        // Runs only when the confirmation popup is accepted, reading the control values at that
        // moment.
        PopupWnd.Function function = () =>
        {
            C2M_GuildEdit packet = new C2M_GuildEdit();
            packet.newBadgeIconName = m_GuildBadgeUnit.m_Badge.spriteName;
            packet.needApply = !m_FreeEntryCheck.value;
            packet.levelLimit = m_LevelLimitValue;
            packet.bulletin = m_Bulletin.value;
            packet.introduction = m_Introduction.value;
            MainScreenControll.g_Instance.PostPacket(packet);
            Close();
            return true;
        };

        PopupWnd.Create(212, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message, function).SetMessageData(5969);
    }

    void Minus()
    {
        SettleCounter(m_LevelLimitValue - 1);
    }

    void Plus()
    {
        SettleCounter(m_LevelLimitValue + 1);
    }

    void SettleCounter(int value)
    {
        // Keeps the value within 1 and the player max level, e.g. with max 60 plus at 60 stays 60
        // and minus at 1 stays 1.
        m_LevelLimitValue = TELRELIN.Utility.Clamp(value, 1, _EXPDATA_.g_PlayerExp.GetMaxLevel());
        m_LevelLimit.text = m_LevelLimitValue.ToString();
    }

    void OnPress(GameObject button, bool isState)
    {
        // Any running repeat stops on both press and release, so at most one runs and letting go
        // ends it.
        if (m_CountCoroutine != null)
            StopCoroutine(m_CountCoroutine);

        if (isState && m_LevelLimitCheck.value)
        {
            if (button == m_PlusButton)
                m_CountCoroutine = StartCoroutine(CountCoroutine(Plus));
            else if (button == m_MinusButton)
                m_CountCoroutine = StartCoroutine(CountCoroutine(Minus));
        }
    }

    /// <summary>
    /// Waits 0.5 s, then repeats the step with a gap starting at 0.19 s and shrinking by 0.01 s per
    /// step down to 0.01 s. Steps therefore land at 0.5, 0.69, 0.87 and 1.04 s, reaching the floor
    /// after 19 steps.
    /// </summary>
    IEnumerator CountCoroutine(System.Action action)
    {
        yield return new WaitForSeconds(0.5f);

        float waitSecond = 0.2f;
        while (true)
        {
            action();
            waitSecond = Mathf.Max(0.01f, waitSecond - 0.01f);
            yield return new WaitForSeconds(waitSecond);
        }
    }
}
