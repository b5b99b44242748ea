/*
 * Shows one guild as a row in the ranking list. SetData shows either a medal sprite or a number
 * for the rank, then fills the badge, name, level, president and total contribution. Create only
 * loads and parents the prefab. A click opens the guild detail window with the same data through
 * NGUI's OnClick message.
 */
using UnityEngine;

using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class GuildRankingUnit : MonoBehaviour
{
    public UISprite m_Background;
    public UISprite m_RankingIcon;
    public UILabel m_RankingValue;
    public UISprite m_BadgeIcon;
    public UILabel m_GuildName;
    public UILabel m_GuildLevel;
    public UILabel m_PresidentName;
    public UILabel m_TotalContribution;

    /// <summary>
    /// Holds the last data passed to SetData, which is also what a click opens.
    /// </summary>
    private GUILD_INFO_DATA m_guildInfoData = new GUILD_INFO_DATA();

    public static GuildRankingUnit Create(Transform parentTransform)
    {
        GuildRankingUnit guildRankingUnit = GData.dataLoadManager.LoadUI<GuildRankingUnit>("THSGUIEx/GuildMain/GuildRankingUnit", true);
        guildRankingUnit.transform.SetParent(parentTransform);
        guildRankingUnit.transform.localPosition = Vector3.zero;
        return guildRankingUnit;
    }

    public void SetData(GUILD_INFO_DATA guildInfoData)
    {
        if (guildInfoData == null)
            return;

        m_guildInfoData = guildInfoData;

        int ranking = m_guildInfoData.ranking;

        // Ranks up to 3 activate the icon and use a fixed sprite per rank. Higher ranks activate
        // the number label instead. Only the chosen element is switched on here.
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

        DB_GUILD_DATA dbGuildData = m_guildInfoData.dbGuildData;

        if (dbGuildData != null)
        {
            m_BadgeIcon.spriteName = dbGuildData.badgeIconName;
            m_BadgeIcon.MakePixelPerfect();
            // MakePixelPerfect resizes the sprite to its native size, so the 0.6 scale is set
            // afterwards to shrink it.
            m_BadgeIcon.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
            m_GuildName.text = dbGuildData.name;
            // The level is not stored. It is derived from accumulated experience through the guild
            // experience table.
            m_GuildLevel.text = "Lv." + _EXPDATA_.g_GuildEXP.FindLevel(dbGuildData.experience);
            m_PresidentName.text = m_guildInfoData.presidentName;
            m_TotalContribution.text = dbGuildData.totalContribution.ToString();
        }
    }

    /// <summary>
    /// Used for the own-guild row at the top of the ranking window so it stands apart from the list
    /// rows.
    /// </summary>
    public void HideBackground()
    {
        m_Background.SetActive(false);
    }

    /// <summary>
    /// NGUI sends OnClick to this component when its object is clicked. It opens GuildInfoWnd with
    /// the stored guild data.
    /// </summary>
    private void OnClick()
    {
        GuildInfoWnd.Create().SetData(m_guildInfoData);
    }
}
