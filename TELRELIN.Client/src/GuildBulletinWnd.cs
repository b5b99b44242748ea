/*
 * Read-only popup showing the guild bulletin, read once from the player's cached guild data when
 * the window opens. Create returns null unless the guild main screen exists. Otherwise it parents
 * the window under that screen at z -1100. Clicking either the backdrop mask or the confirm button
 * destroys the window.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class GuildBulletinWnd : MonoBehaviour
{
    public GameObject m_Mask;
    public UILabel m_Bulletin;
    public GameObject m_ConfirmButton;

    void Initialize()
    {
        DB_GUILD_DATA dbGuildData = GData.PlayerParams.m_DbGuildData;
        // With no cached guild data the label keeps the prefab's text.
        if (dbGuildData != null)
        {
            m_Bulletin.text = dbGuildData.bulletin;
        }

        UIEventListener.Get(m_Mask).onClick = (x) =>
        {
            OnClickMask();
        };

        UIEventListener.Get(m_ConfirmButton).onClick = (x) =>
        {
            OnClickConfirmButton();
        };
    }

    public static GuildBulletinWnd Create()
    {
        if (GuildMain.g_Instance != null)
        {
            GuildBulletinWnd unit = GData.dataLoadManager.LoadUI<GuildBulletinWnd>("THSGUIEx/GuildMain/GuildBulletinWnd");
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
