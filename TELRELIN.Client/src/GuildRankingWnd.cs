/*
 * Guild ranking window with tabs, of which only the General tab has content. Create parents it
 * under GuildMain, registers a back-event handler that closes it, and selects the General tab.
 * Selecting a tab hides every content child and posts a guild-info request. ShowGeneral then fills
 * three parts from the guild array it receives: the best-guild header from the first entry, the
 * player's own guild row, and the full list in a grid.
 */
using System.Linq;
using UnityEngine;

using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class GuildRankingWnd : BaseWnd
{
    /// <summary>
    /// Holds the only live window reference. Close destroys the window and clears this field.
    /// </summary>
    public static GuildRankingWnd g_Instance;

    public GameObject[] m_Tags;

    public Transform m_Content;

    [Header("General")]
    public GameObject m_General;
    public UISprite m_BestGuildBadge;
    public UILabel m_BestGuildName;
    public UILabel m_BestGuildLevel;
    public UILabel m_BestGuildPresidentName;
    public GameObject m_BestGuildDetailButton;
    public Transform m_OwnGuildRankingUnitTransform;
    public UIGrid m_GuildRankingUnitsGrid;
    public UIScrollView m_GuildRankingUnitsScrollView;

    private GUILD_INFO_DATA m_BestGuildInfoData;

    public static GuildRankingWnd Create()
    {
        // Without GuildMain there is no parent, so the current g_Instance is returned unchanged,
        // which is null when no window is open.
        if (GuildMain.g_Instance == null)
            return g_Instance;

        g_Instance = GData.dataLoadManager.LoadUI<GuildRankingWnd>("THSGUIEx/GuildMain/GuildRankingWnd", true);
        g_Instance.transform.SetParent(GuildMain.g_Instance.transform);
        g_Instance.transform.localPosition = new Vector3(0f, 0f, -500f);
        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;

        // Pushes a handler onto the back-event stack so the back action closes this window.
        g_Instance.m_MainScreenControll.m_BackEvent.Push((x) =>
        {
            Close();
        });

        g_Instance.Initialize();
        return g_Instance;
    }

    public static void Close()
    {
        if (g_Instance != null)
        {
            Destroy(g_Instance.gameObject);
            g_Instance = null;
        }
    }

    private void Initialize()
    {
        foreach (GameObject tag in m_Tags)
            UIEventListener.Get(tag).onClick = OnClickTag;

        UIEventListener.Get(m_BestGuildDetailButton).onClick = (x) =>
        {
            OnClickBestGuildDetailButton();
        };

        // The first tab is selected at open, which immediately posts the General request.
        SetTag(m_Tags[(int)TagType.General]);
    }

    private void OnClickTag(GameObject tagObj)
    {
        SetTag(tagObj);
    }

    /// <summary>
    /// The selected tab gets the active sprite and all others the inactive one. Every child of
    /// m_Content is hidden before the chosen panel is requested.
    /// </summary>
    private void SetTag(GameObject tagObj)
    {
        foreach (GameObject tag in m_Tags)
        {
            tag.GetComponent<UISprite>().spriteName = tag == tagObj ? "0060" : "0059";
            tag.GetComponent<UISprite>().MakePixelPerfect();
        }

        for (int i = 0; i < m_Content.childCount; i++)
            m_Content.GetChild(i).SetActive(false);

        // The tab's position in m_Tags is cast to TagType, and position 0 is General. An object
        // not in the array gives -1, so no panel is filled.
        switch ((TagType)m_Tags.ToList().IndexOf(tagObj))
        {
            case TagType.General: SetGeneral(); break;
        }
    }

    private void SetGeneral()
    {
        // Only sends the request. The General panel stays hidden until ShowGeneral is given data.
        m_MainScreenControll.PostPacket(new C2M_GetGuildInfoData(), true);
    }

    public void ShowGeneral(GUILD_INFO_DATA[] guildInfoDatas)
    {
        m_General.SetActive(true);

        if (m_General.activeSelf)
        {
            // 최고의 길드

            m_BestGuildInfoData = guildInfoDatas.FirstOrDefault();

            if (m_BestGuildInfoData == null)
                return;

            DB_GUILD_DATA dbGuildData = m_BestGuildInfoData.dbGuildData;

            if (dbGuildData != null)
            {
                m_BestGuildBadge.spriteName = dbGuildData.badgeIconName;
                m_BestGuildBadge.MakePixelPerfect();
                m_BestGuildName.text = dbGuildData.name;
                m_BestGuildLevel.text = "Lv." + _EXPDATA_.g_GuildEXP.FindLevel(dbGuildData.experience);
            }

            // The president name is prefixed with string 5935.
            m_BestGuildPresidentName.text = _STRINGDATA_.GetString(5935) + m_BestGuildInfoData.presidentName;

            // 소속 길드

            m_OwnGuildRankingUnitTransform.DestroyChildrenObjects();
            // The player's guild is found by comparing each entry's guild uniqueID with the
            // player's stored guild data. If no entry matches, the slot stays empty after being
            // cleared.
            GUILD_INFO_DATA ownGuildData = guildInfoDatas.FirstOrDefault(data => data.dbGuildData.uniqueID == GData.PlayerParams.m_DbGuildData.uniqueID);

            if (ownGuildData != null)
            {
                GuildRankingUnit guildRankingUnit = GuildRankingUnit.Create(m_OwnGuildRankingUnitTransform);
                guildRankingUnit.SetData(ownGuildData);
                guildRankingUnit.HideBackground();
            }

            // 길드 목록

            m_GuildRankingUnitsGrid.DestroyChildrenObjects();

            // Every entry gets a row, including the best guild and the player's own guild.
            foreach (GUILD_INFO_DATA guildInfoData in guildInfoDatas)
            {
                GuildRankingUnit guildRankingUnit = GuildRankingUnit.Create(m_GuildRankingUnitsGrid.transform);
                guildRankingUnit.SetData(guildInfoData);
            }

            // The grid is repositioned after all rows exist, and the scroll view is reset after
            // that so it starts at the top of the new content.
            m_GuildRankingUnitsGrid.Reposition();
            m_GuildRankingUnitsScrollView.ResetPosition();
        }
    }

    private void OnClickBestGuildDetailButton()
    {
        // Does nothing until ShowGeneral has stored a best guild.
        if (m_BestGuildInfoData != null)
            GuildInfoWnd.Create().SetData(m_BestGuildInfoData);
    }

    private enum TagType : byte
    {
        General = 0,
    }
}
