/*
 * One row of the guild log: Create places the prefab at the origin of a given parent, and SetData
 * fills the time and message labels.
 */
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;

public class GuildLogUnit : MonoBehaviour
{
    public UILabel m_RecordTimeLabel;
    public UILabel m_MessageLabel;


    public static GuildLogUnit Create(Transform parentTransform)
    {
        var _guildLogUnit = GData.dataLoadManager.LoadUI<GuildLogUnit>("THSGUIEx/GuildMain/GuildLogUnit");
        _guildLogUnit.transform.SetParent(parentTransform);
        _guildLogUnit.transform.localPosition = Vector3.zero;

        return _guildLogUnit;
    }

    public void SetData(DB_GUILD_LOG_DATA dbGuildLogData)
    {
        if (dbGuildLogData == null)
            return;

        // The square brackets print as written around month, day, hour and minute.
        m_RecordTimeLabel.text = dbGuildLogData.recordTime.ToString(@"[MM-dd HH:mm]");
        m_MessageLabel.text = dbGuildLogData.message;
    }
}
