/*
 * Help popup that shows a fixed explanation string from the string table. Create returns null
 * unless the guild main screen exists; otherwise it parents the window there at z -1100. Clicking
 * either the mask or the confirm button destroys it.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class GuildExplainWnd : MonoBehaviour
{
    public GameObject m_Mask;
    public UILabel m_Description;
    public GameObject m_ConfirmButton;

    void Initialize()
    {
        // The text is read from the string table each time the window opens, replacing the
        // prefab's label text.
        m_Description.text = _STRINGDATA_.GetString(5932);

        UIEventListener.Get(m_Mask).onClick = (x) =>
        {
            OnClickMask();
        };

        UIEventListener.Get(m_ConfirmButton).onClick = (x) =>
        {
            OnClickConfirmButton();
        };
    }

    public static GuildExplainWnd Create()
    {
        if (GuildMain.g_Instance != null)
        {
            GuildExplainWnd unit = GData.dataLoadManager.LoadUI<GuildExplainWnd>("THSGUIEx/GuildMain/GuildExplainWnd");
            unit.transform.SetParent(GuildMain.g_Instance.transform);
            unit.transform.localPosition = new Vector3(0, 0, -1100);
            unit.Initialize();
            return unit;
        }

        return null;
    }

    void OnClickMask()
    {
        Close();
    }

    void OnClickConfirmButton()
    {
        Close();
    }

    void Close()
    {
        Destroy(gameObject);
    }
}
