/*
 * Builds the guild hall window under the guild main screen, with three tabs chosen through m_Tags,
 * whose array index is cast to TagType. Choosing the basic-information or leaderboard tab only
 * posts a request packet, and the public ShowBasicInformation and ShowLeaderboard methods then
 * draw those panels. The log tab draws straight from cached player data through ShowLog. SetTag
 * hides every child of m_Content first, so each Show method re-activates its own panel. Create
 * sets the static g_Instance and pushes Close onto the main screen's back-event stack, and Close
 * destroys the window and clears g_Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;

public class GuildHallWnd : BaseWnd
{
    /// <summary>
    /// Set by Create only when GuildMain exists, and reset to null by Close.
    /// </summary>
    public static GuildHallWnd g_Instance = null;

    /// <summary>
    /// Array order must match TagType (0 basic information, 1 leaderboard, 2 log) because SetTag
    /// casts the clicked tab's index to that enum.
    /// </summary>
    public GameObject[] m_Tags = null;
    /// <summary>
    /// SetTag deactivates every direct child of this transform before one panel is shown again.
    /// </summary>
    public Transform m_Content = null;

    #region BasicInformation的檢視物件

    [Header("BasicInformation")]
    public GameObject m_BasicInformation = null;

    public UISprite m_BadgeIconSprite = null;

    public UILabel m_GuildNameLevelLabel = null;

    public UILabel m_GuildIDLabel = null;

    public UILabel m_GuildPresidentNameLabel = null;

    public UILabel m_GuildMemberNumberLabel = null;

    public UILabel m_GuildRankingLabel = null;

    public GameObject m_EditButton = null;

    public GameObject m_ApproveButton = null;

    public GameObject m_ManagementButton = null;

    public GameObject m_QuitButton = null;

    public GameObject m_ExplainButton = null;

    public GameObject m_MembersObject = null;

    public UIGrid m_GuildMemberUnitsGrid = null;

    public UIScrollView m_GuildMemberUnitsScrollView = null;

    public GameObject m_ApplicationsObject = null;

    public UIGrid m_GuildApplyUnitsGrid = null;

    public UIScrollView m_GuildApplyUnitsScrollView = null;

    /// <summary>
    /// Flipped by the management button and reapplied to each member row in ShowMembers, so rows
    /// created later follow the current state.
    /// </summary>
    private bool isShowSubManagementButton = false;

    #endregion

    #region Leaderboard的檢視物件

    [Header("Leaderboard")]
    public GameObject m_Leaderboard = null;

    public UIGrid m_GuildRankingUnitsGrid = null;

    public UIScrollView m_GuildRankingUnitsScrollView = null;

    #endregion

    #region Log的檢視物件

    [Header("Log")]
    public GameObject m_Log = null;

    public UIGrid m_GuildLogUnitsGrid = null;

    public UIScrollView m_GuildLogUnitsScrollView = null;

    #endregion

    /// <summary>
    /// Pooled member rows kept across refreshes; ShowMembers grows the pool to the data count and
    /// destroys the surplus.
    /// </summary>
    private List<GuildMemberUnit> m_GuildMemberUnitList = new List<GuildMemberUnit>();

    /// <summary>
    /// Pooled application rows, grown and trimmed by ShowApplications in the same way as the member
    /// pool.
    /// </summary>
    private List<GuildApplyUnit> m_GuildApplyUnitList = new List<GuildApplyUnit>();

    /// <summary>
    /// Log rows created by ShowLog; the list is cleared and rebuilt on each call.
    /// </summary>
    private List<GuildLogUnit> m_GuildLogUnits = new List<GuildLogUnit>();

    #region 建立與關閉

    /// <summary>
    /// Loads the prefab only when GuildMain exists; otherwise it returns g_Instance unchanged,
    /// which may be null. Initialize runs last and opens the first tab.
    /// </summary>
    public static GuildHallWnd Create()
    {
        if (GuildMain.g_Instance != null)
        {
            g_Instance = GData.dataLoadManager.LoadUI<GuildHallWnd>("THSGUIEx/GuildMain/GuildHallWnd");
            g_Instance.transform.SetParent(GuildMain.g_Instance.transform);
            g_Instance.transform.localPosition = new Vector3(0.0f, 0.0f, -500.0f);
            g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
            // Close is static, so the back action destroys whatever instance g_Instance holds when
            // it fires.
            g_Instance.m_MainScreenControll.m_BackEvent.Push((x) => Close());
            g_Instance.Initialize();
        }

        return g_Instance;
    }

    /// <summary>
    /// A second call does nothing, because g_Instance is nulled after the destroy.
    /// </summary>
    public static void Close()
    {
        if (g_Instance != null)
        {
            Destroy(g_Instance.gameObject);
            g_Instance = null;
        }
    }

    #endregion

    #region 共用的方法

    /// <summary>
    /// Wires every tab and button, then opens tab 0; m_Tags must hold at least one element, or the
    /// final step throws.
    /// </summary>
    private void Initialize()
    {
        foreach (var tag in m_Tags)
        {
            UIEventListener.Get(tag).onClick = OnClickTag;
        }

        UIEventListener.Get(m_EditButton).onClick = (x) => OnClickEditButton();
        UIEventListener.Get(m_ApproveButton).onClick = (x) => OnClickApproveButton();
        UIEventListener.Get(m_ManagementButton).onClick = (x) => OnClickManagementButton();
        UIEventListener.Get(m_QuitButton).onClick = (x) => OnClickQuitButton();
        UIEventListener.Get(m_ExplainButton).onClick = (x) => OnClickExplainButton();

        //初始化
        SetTag(m_Tags[0]);
    }

    private void OnClickTag(GameObject tagObj)
    {
        SetTag(tagObj);
    }

    private void SetTag(GameObject tagObj)
    {
        foreach (var tag in m_Tags)
        {
            // The clicked tab gets one sprite and the rest get the other; MakePixelPerfect resizes
            // each tab to its new sprite.
            tag.GetComponent<UISprite>().spriteName = tag == tagObj ? "0060" : "0059";
            tag.GetComponent<UISprite>().MakePixelPerfect();
        }

        // Hiding every panel first means only the panel that the chosen Show method activates ends
        // up visible.
        for (int i = 0; i < m_Content.childCount; i++)
        {
            m_Content.GetChild(i).SetActive(false);
        }

        // IndexOf returns -1 for an object not in m_Tags, which matches no case and leaves all
        // panels hidden. For example, the second tab gives 1, which is TagType.Leaderboard.
        switch ((TagType)m_Tags.ToList().IndexOf(tagObj))
        {
            case TagType.BasicInformation:
                SetBasicInformation();
                break;
            
            case TagType.Leaderboard:
                SetLeaderboard();
                break;

            case TagType.Log:
                SetLog();
                break;
        }
    }

    /// <summary>
    /// A guild counts as present only when the cached record exists and its uniqueID is nonzero;
    /// each Show method returns early otherwise, leaving its panel hidden.
    /// </summary>
    private bool IsGuildExist()
    {
        DB_GUILD_DATA dbGuildData = GData.PlayerParams.m_DbGuildData;
        return dbGuildData != null && dbGuildData.uniqueID != 0;
    }

    #endregion

    #region 分頁1-基本資訊

    /// <summary>
    /// 基本資料，對Server索取公會資料
    /// </summary>
    private void SetBasicInformation()
    {
        m_MainScreenControll.PostPacket(new C2M_GetGuildData());
    }

    /// <summary>
    /// Draws the guild header and the role-dependent buttons from GData.PlayerParams;
    /// isNeedResetScrollView is passed on to the list refresh, so a false value keeps the current
    /// scroll position.
    /// </summary>
    public void ShowBasicInformation(bool isNeedResetScrollView)
    {
        if (!IsGuildExist())
        {
            return;
        }

        m_BasicInformation.SetActive(true);

        DB_GUILD_DATA dbGuildData = GData.PlayerParams.m_DbGuildData;
        m_BadgeIconSprite.spriteName = dbGuildData.badgeIconName;

        // The level comes from accumulated experience through the guild EXP table, and the same
        // level keys the _GUILD_DATA_ lookup below that supplies the member cap.
        byte guildLevel = _EXPDATA_.g_GuildEXP.FindLevel(dbGuildData.experience);
        m_GuildNameLevelLabel.text = dbGuildData.name + " Lv." + guildLevel;

        m_GuildIDLabel.text = _STRINGDATA_.GetString(5936) + dbGuildData.uniqueID;

        var guildMemberDataList = GData.PlayerParams.m_DbGuildMemberDataList;
        // The president is looked up among the cached members by account ID; if no member matches,
        // the label keeps its previous text.
        var dbGuildMemberData = guildMemberDataList.Find((data) => data.accountID == dbGuildData.presidentAccountID);
        if (dbGuildMemberData != null)
        {
            m_GuildPresidentNameLabel.text = _STRINGDATA_.GetString(5935) + dbGuildMemberData.dbSamplePlayerData.pName;
        }

        _GUILD_DATA_ guildData = _GAMEDATA_<uint, _GUILD_DATA_>.GetData(guildLevel);
        if (guildData != null)
        {
            // Formats the current member count against the cap for this level; for example, 12
            // members at a level whose memberNumber is 30 passes 12 and 30.
            m_GuildMemberNumberLabel.text = string.Format(_STRINGDATA_.GetString(5934), guildMemberDataList.Count, guildData.memberNumber);
        }

        m_GuildRankingLabel.text = _STRINGDATA_.GetString(5933) + GData.PlayerParams.m_GuildRanking;

        // If the player's own member record is not found, no button visibility or list is changed.
        DB_GUILD_MEMBER_DATA dbGuildMemberDataSelf = GData.PlayerParams.GetDbGuildMemberData();
        if (dbGuildMemberDataSelf != null)
        {
            // Plain members get no edit, approve or management buttons and always get the member
            // list, since only the approve button switches to applications.
            if ((DB_GUILD_MEMBER_DATA.PostType)dbGuildMemberDataSelf.postTypeValue == DB_GUILD_MEMBER_DATA.PostType.Member)
            {
                m_EditButton.SetActive(false);
                m_ApproveButton.SetActive(false);
                m_ManagementButton.SetActive(false);

                ShowMembers(isNeedResetScrollView);
            }
            else
            {
                // Edit is for the president only, approve also needs the guild's needApply flag,
                // and every post other than Member gets management.
                m_EditButton.SetActive((DB_GUILD_MEMBER_DATA.PostType)dbGuildMemberDataSelf.postTypeValue == DB_GUILD_MEMBER_DATA.PostType.President);
                m_ApproveButton.SetActive((DB_GUILD_MEMBER_DATA.PostType)dbGuildMemberDataSelf.postTypeValue == DB_GUILD_MEMBER_DATA.PostType.President && dbGuildData.needApply);
                m_ManagementButton.SetActive(true);

                // Only the list that is currently active is refreshed; if neither list object is
                // active, neither list is drawn.
                if (m_MembersObject.activeSelf)
                {
                    ShowMembers(isNeedResetScrollView);
                }

                if (m_ApplicationsObject.activeSelf)
                {
                    ShowApplications(isNeedResetScrollView);
                }
            }
        }
    }

    private void ShowMembers(bool isNeedResetScrollView)
    {
        // Members and applications share one area, so showing one list hides the other.
        m_MembersObject.SetActive(true);
        m_ApplicationsObject.SetActive(false);

        // Sorted by ascending postTypeValue, then by earliest joinTime within the same post.
        var guildMemberDataList = GData.PlayerParams.m_DbGuildMemberDataList.OrderBy((data) => data.postTypeValue).ThenBy((data) => data.joinTime).ToList();
        // Creates only the missing rows: with 7 members and 4 pooled rows, i is 3 and three rows
        // are added; when i is zero or negative, the loop does not run.
        for (int i = guildMemberDataList.Count - m_GuildMemberUnitList.Count, h = 1; h <= i; h++)
        {
            m_GuildMemberUnitList.Add(GuildMemberUnit.Create(m_GuildMemberUnitsGrid.transform));
        }

        for (int i = 0; i < m_GuildMemberUnitList.Count; i++)
        {
            GuildMemberUnit guildMemberUnit = m_GuildMemberUnitList[i];

            if (i < guildMemberDataList.Count)
            {
                guildMemberUnit.SetData(guildMemberDataList[i]);
                guildMemberUnit.SwitchButton(isShowSubManagementButton);
                guildMemberUnit.SetActive(true);
            }
            else
            {
                // DestroyImmediate makes the row compare equal to null at once, so the RemoveAll
                // below can drop it from the pool before Reposition.
                DestroyImmediate(guildMemberUnit.gameObject);
            }
        }
        m_GuildMemberUnitList.RemoveAll((data) => data == null);
        m_GuildMemberUnitsGrid.Reposition();

        if (isNeedResetScrollView)
        {
            m_GuildMemberUnitsScrollView.ResetPosition();
        }
    }

    private void ShowApplications(bool isNeedResetScrollView)
    {
        m_MembersObject.SetActive(false);
        m_ApplicationsObject.SetActive(true);

        // Newest application first, by apply_time.
        var guildApplyDataList = GData.PlayerParams.m_DbGuildApplyDataList.OrderByDescending((data) => data.apply_time).ToList();
        // Uses the same grow-then-trim pooling as ShowMembers, including immediate destruction so
        // RemoveAll can drop the surplus rows.
        for (int i = guildApplyDataList.Count - m_GuildApplyUnitList.Count, h = 1; h <= i; h++)
        {
            m_GuildApplyUnitList.Add(GuildApplyUnit.Create(m_GuildApplyUnitsGrid.transform));
        }

        for (int i = 0; i < m_GuildApplyUnitList.Count; i++)
        {
            GuildApplyUnit guildApplyUnit = m_GuildApplyUnitList[i];

            if (i < guildApplyDataList.Count)
            {
                guildApplyUnit.SetData(guildApplyDataList[i]);
                guildApplyUnit.SetActive(true);
            }
            else
            {
                DestroyImmediate(guildApplyUnit.gameObject);
            }
        }
        m_GuildApplyUnitList.RemoveAll((data) => data == null);
        m_GuildApplyUnitsGrid.Reposition();

        if (isNeedResetScrollView)
        {
            m_GuildApplyUnitsScrollView.ResetPosition();
        }
    }

    #region 分頁1-基本資訊-編輯按鈕

    private void OnClickEditButton()
    {
        GuildEditWnd.Create();
    }
    #endregion

    #region 分頁1-基本資訊-核准按鈕

    /// <summary>
    /// Switches between the application and member lists and resets the scroll position each time.
    /// </summary>
    private void OnClickApproveButton()
    {
        if (m_MembersObject.activeSelf)
        {
            ShowApplications(true);
        }
        else
        {
            ShowMembers(true);
        }
    }
    #endregion

    #region 分頁1-基本資訊-管理按鈕

    private void OnClickManagementButton()
    {
        // Applies the new state to every pooled row; rows added later pick it up in ShowMembers.
        isShowSubManagementButton = !isShowSubManagementButton;
        foreach (GuildMemberUnit guildMemberUnit in m_GuildMemberUnitList)
        {
            guildMemberUnit.SwitchButton(isShowSubManagementButton);
        }
    }
    #endregion

    #region 分頁1-基本資訊-退出按鈕

    private void OnClickQuitButton()
    {
        // The quit packet is sent only from the popup's confirm callback, not on the button click
        // itself.
        PopupWnd.Function quitFunction = () =>
        {
            m_MainScreenControll.PostPacket(new C2M_QuitTheGuild());
            return true;
        };

        PopupWnd.Create
        (
            3006,
            PopupWnd.MainType.Confirm,
            PopupWnd.MinorType.Message,
            quitFunction,
            null,
            null
        ).SetMessageData(5970);
    }
    #endregion

    #region 分頁1-基本資訊-說明按鈕

    private void OnClickExplainButton()
    {
        GuildExplainWnd.Create();
    }
    #endregion

    #endregion

    #region 分頁2-Leaderboard

    private void SetLeaderboard()
    {
        // Only posts a request; the drawing happens in ShowLeaderboard.
        m_MainScreenControll.PostPacket(new C2M_GetGuildInfoData());
    }

    /// <summary>
    /// Rebuilds the ranking rows from scratch and shows at most the first 10 entries in the given
    /// order; guildInfoDatas must not be null, because Take throws on null.
    /// </summary>
    public void ShowLeaderboard(GUILD_INFO_DATA[] guildInfoDatas)
    {
        if (!IsGuildExist())
        {
            return;
        }

        m_Leaderboard.SetActive(true);

        NGUITools.DestroyChildren(m_GuildRankingUnitsGrid.transform);

        foreach (GUILD_INFO_DATA data in guildInfoDatas.Take(10))
        {
            GuildRankingUnit.Create(m_GuildRankingUnitsGrid.transform).SetData(data);
        }
        m_GuildRankingUnitsGrid.Reposition();
        m_GuildRankingUnitsScrollView.ResetPosition();
    }
    #endregion

    #region 分頁3-Log

    /// <summary>
    /// Unlike the other two tabs, the log tab sends no request and draws from cached data at once.
    /// </summary>
    private void SetLog()
    {
        ShowLog();
    }

    /// <summary>
    /// Clears the tracked rows and destroys all grid children, then creates one row for each
    /// General-type log entry.
    /// </summary>
    public void ShowLog()
    {
        if (!IsGuildExist())
        {
            return;
        }

        m_Log.SetActive(true);

        m_GuildLogUnits.Clear();
        NGUITools.DestroyChildren(m_GuildLogUnitsGrid.transform);

        var dbGuildLogDataList = GData.PlayerParams.GetDbGuildLogDataList(DB_GUILD_LOG_DATA.Type.General);
        foreach (DB_GUILD_LOG_DATA dbGuildLogData in dbGuildLogDataList)
        {
            GuildLogUnit guildLogUnit = GuildLogUnit.Create(m_GuildLogUnitsGrid.transform);
            guildLogUnit.SetData(dbGuildLogData);
            m_GuildLogUnits.Add(guildLogUnit);
        }
        m_GuildLogUnitsGrid.Reposition();
        m_GuildLogUnitsScrollView.ResetPosition();
    }
    #endregion

    /// <summary>
    /// Values must stay in step with the order of m_Tags, because SetTag casts an array index to
    /// this type.
    /// </summary>
    private enum TagType : byte { BasicInformation, Leaderboard, Log }
}
