/*
 * Shows one guild's details from a GUILD_INFO_DATA in a window placed under GuildMain at depth
 * -1100. Create loads the prefab and wires the mask and the confirm button, and both clicks
 * destroy the window. The caller then fills the labels with SetData.
 */
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;

public class GuildInfoWnd : MonoBehaviour
{
    public GameObject m_Mask = null;

    public UISprite m_BadgeIcon = null;

    public UILabel m_NameLevel = null;

    public UILabel m_Ranking = null;

    public UILabel m_MemberNumber = null;

    public UILabel m_PresidentName = null;

    public UILabel m_GuildID = null;

    public UILabel m_TotalContribution = null;

    public UILabel m_Introduction = null;

    public GameObject m_ConfirmButton = null;

    private void Initialize()
    {
        UIEventListener.Get(m_Mask).onClick = (x) => OnClickMask();
        UIEventListener.Get(m_ConfirmButton).onClick = (x) => OnClickConfirmButton();
    }

    /// <summary>
    /// Returns null when GuildMain is absent, so callers must check the result before calling
    /// SetData.
    /// </summary>
    public static GuildInfoWnd Create()
    {
        if (GuildMain.g_Instance != null)
        {
            var ret = GData.dataLoadManager.LoadUI<GuildInfoWnd>("THSGUIEx/GuildMain/GuildInfoWnd");
            ret.transform.SetParent(GuildMain.g_Instance.transform);
            ret.transform.localPosition = new Vector3(0,0,-1100);

            ret.Initialize();
            return ret;
        }

        return null;
    }

    /// <summary>
    /// Does nothing when dbGuildData is null. The member count and president name come from
    /// guildInfoData itself, and the member label is skipped when no _GUILD_DATA_ row exists for
    /// the derived level.
    /// </summary>
    public void SetData(GUILD_INFO_DATA guildInfoData)
    {
        var dbGuildData = guildInfoData.dbGuildData;

        if (dbGuildData != null)
        {
            m_BadgeIcon.spriteName = dbGuildData.badgeIconName;
            m_BadgeIcon.MakePixelPerfect();

            byte guildLevel = _EXPDATA_.g_GuildEXP.FindLevel(dbGuildData.experience);
            m_NameLevel.text = dbGuildData.name + " Lv." + guildLevel;

            m_Ranking.text = _STRINGDATA_.GetString(5933) + guildInfoData.ranking;

            _GUILD_DATA_ guildData = _GAMEDATA_<uint, _GUILD_DATA_>.GetData(guildLevel);
            if (guildData != null)
            {
                m_MemberNumber.text = string.Format(_STRINGDATA_.GetString(5934), guildInfoData.memberNumber, guildData.memberNumber);
            }

            m_PresidentName.text = _STRINGDATA_.GetString(5935) + guildInfoData.presidentName;

            m_GuildID.text = _STRINGDATA_.GetString(5936) + dbGuildData.uniqueID;

            m_TotalContribution.text = _STRINGDATA_.GetString(5937) + dbGuildData.totalContribution;

            m_Introduction.text = dbGuildData.bulletin;
        }
    }

    private void OnClickMask()
    {
        Close();
    }

    private void OnClickConfirmButton()
    {
        Close();
    }

    /// <summary>
    /// Destroys only this object; no static reference points to it, so nothing else needs clearing.
    /// </summary>
    private void Close()
    {
        Destroy(gameObject);
    }
}
