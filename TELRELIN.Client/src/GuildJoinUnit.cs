/*
 * Shows one guild as a clickable row in a join list. SetData fills the ranking, badge, name,
 * level, president and join conditions, and it keeps the guild's DB_GUILD_DATA for the click
 * handler. On a click, the player's level is checked against the guild's levelLimit. Eligible
 * players get a confirm popup that posts either an application or a direct join, depending on
 * needApply. Ineligible players get a message popup with no action.
 */
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;

public class GuildJoinUnit : MonoBehaviour
{
    public UISprite m_RankingIcon = null;

    public UILabel m_RankingValue = null;

    public UISprite m_BadgeIcon = null;

    public UILabel m_GuildName = null;

    public UILabel m_GuildLevel = null;

    public UILabel m_PresidentName = null;

    public UILabel m_JoinedCondition = null;

    /// <summary>
    /// Starts as an empty record, so a click before SetData still has an object to read; SetData
    /// replaces it.
    /// </summary>
    private DB_GUILD_DATA m_dbGuildData = new DB_GUILD_DATA();

    private void Initialize()
    {
        UIEventListener.Get(gameObject).onClick = (x) => OnClickGameObject();
    }

    /// <summary>
    /// Resets the row to the parent's origin, and Initialize makes the whole row clickable.
    /// </summary>
    public static GuildJoinUnit Create(Transform parentTransform)
    {
        var ret = GData.dataLoadManager.LoadUI<GuildJoinUnit>("THSGUIEx/GuildMain/GuildJoinUnit");
        ret.transform.SetParent(parentTransform);
        ret.transform.localPosition = Vector3.zero;

        ret.Initialize();
        return ret;
    }

    public void SetData(GUILD_INFO_DATA guildInfoData)
    {
        // Null input leaves the row untouched, including the stored guild record.
        if (guildInfoData == null || guildInfoData.dbGuildData == null)
        {
            return;
        }
        m_dbGuildData = guildInfoData.dbGuildData;

        int ranking = guildInfoData.ranking;
        // Ranks 1 to 3 use an icon and higher ranks show the number; a rank of 0 or below also
        // takes the icon branch but matches no case, so the sprite keeps its previous name.
        if (ranking <= 3)
        {
            m_RankingIcon.SetActive(true);

            switch (ranking)
            {
                case 1: m_RankingIcon.spriteName = "0054"; break;
                case 2: m_RankingIcon.spriteName = "0055"; break;
                case 3: m_RankingIcon.spriteName = "0056"; break;
            }
            m_RankingIcon.MakePixelPerfect();
        }
        else
        {
            m_RankingValue.SetActive(true);

            m_RankingValue.text = ranking.ToString();
        }

        m_BadgeIcon.spriteName = m_dbGuildData.badgeIconName;
        m_BadgeIcon.MakePixelPerfect();
        // Applied after the pixel-perfect sizing, so the badge ends up at three quarters of its
        // native size.
        m_BadgeIcon.transform.localScale = new Vector3(0.75f, 0.75f, 1f);

        m_GuildName.text = m_dbGuildData.name;

        m_GuildLevel.text = "Lv." + _EXPDATA_.g_GuildEXP.FindLevel(m_dbGuildData.experience);

        m_PresidentName.text = guildInfoData.presidentName;

        string levelLimit;
        string joinConditionFormat = _STRINGDATA_.GetString(5941);

        // A levelLimit of 0 fills the format with a separate string instead of a number, while for
        // example a levelLimit of 20 fills it with 20; the apply or no-apply text is appended
        // after.
        if (m_dbGuildData.levelLimit > 0)
        {
            levelLimit = string.Format(joinConditionFormat, m_dbGuildData.levelLimit);
        }
        else
        {
            levelLimit = string.Format(joinConditionFormat, _STRINGDATA_.GetString(5942));
        }

        if (m_dbGuildData.needApply)
        {
            m_JoinedCondition.text = levelLimit + _STRINGDATA_.GetString(5943);
        }
        else
        {
            m_JoinedCondition.text = levelLimit + _STRINGDATA_.GetString(5944);
        }
    }

    private void OnClickGameObject()
    {
        // A levelLimit of 0 lets any player with a non-negative level through; for example, level
        // 15 against a limit of 20 falls to the message-only branch.
        if (GData.PlayerParams.m_iLevel >= m_dbGuildData.levelLimit)
        {
            if (m_dbGuildData.needApply)
            {
                // The callback reads m_dbGuildData when the player confirms, so it uses whatever
                // record is stored at that moment.
                PopupWnd.Function joinFunction = () =>
                {
                    C2M_GuildApply c2m = new C2M_GuildApply();
                    c2m.guildID = m_dbGuildData.uniqueID;
                    MainScreenControll.g_Instance.PostPacket(c2m);
                    return true;
                };

                PopupWnd.Create
                (
                    1018,
                    PopupWnd.MainType.Confirm,
                    PopupWnd.MinorType.Message,
                    joinFunction,
                    null,
                    null
                ).SetMessageData(string.Format(_STRINGDATA_.GetString(5870), m_dbGuildData.name));
            }
            else
            {
                // Guilds without needApply are joined directly with C2M_JoinGuild instead of an
                // application.
                PopupWnd.Function joinFunction = () =>
                {
                    C2M_JoinGuild c2m = new C2M_JoinGuild();
                    c2m.guildID = m_dbGuildData.uniqueID;
                    MainScreenControll.g_Instance.PostPacket(c2m);
                    return true;
                };

                PopupWnd.Create
                (
                    1018,
                    PopupWnd.MainType.Confirm,
                    PopupWnd.MinorType.Message,
                    joinFunction,
                    null,
                    null
                ).SetMessageData(string.Format(_STRINGDATA_.GetString(5871), m_dbGuildData.name));
            }
        }
        else
        {
            // No callback is given, so this popup only shows the message.
            PopupWnd.Create
            (
                3006,
                PopupWnd.MainType.Confirm,
                PopupWnd.MinorType.Message,
                null,
                null,
                null
            ).SetMessageData(5844);
        }
    }
}
