/*
 * Drives a popup with one guild member's profile and party heroes, placed under GuildMain. Create
 * returns null when GuildMain is absent. The mask and the confirm button both close the popup.
 * SetData stores the member info and fills the portrait, labels and hero grid, and
 * SetAddFriendButtonActive and OnClickAddFriendButton later read that stored copy. Add friend
 * posts an ID search using the member's invite id.
 */
using System;
using System.Linq;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;

public class GuildMemberInfoWnd : MonoBehaviour
{
    public static GuildMemberInfoWnd g_Instance;

    public GameObject m_Mask;
    public Transform m_HeroUnitTransform;
    public UILabel m_NameLevel;
    public UILabel m_Post;
    public UILabel m_Contribution;
    public UILabel m_LastLogin;
    public GameObject m_AddFriendButton;
    public UIGrid m_GuildMemberHeroUnitsGrid;
    public GameObject m_ConfirmButton;

    /// <summary>
    /// Starts as an empty object so that handlers fired before SetData have something to read.
    /// SetData replaces it with the passed object.
    /// </summary>
    private GUILD_MEMBER_INFO_DATA m_GuildMemberInfoData = new GUILD_MEMBER_INFO_DATA();


    private void Initialize()
    {
        UIEventListener.Get(m_Mask).onClick = x => { OnClickMask(); };
        UIEventListener.Get(m_AddFriendButton).onClick = x => { OnClickAddFriendButton(); };
        UIEventListener.Get(m_ConfirmButton).onClick = x => { OnClickConfirmButton(); };
    }

    public static GuildMemberInfoWnd Create()
    {
        if (GuildMain.g_Instance != null)
        {
            g_Instance = GData.dataLoadManager.LoadUI<GuildMemberInfoWnd>("THSGUIEx/GuildMain/GuildMemberInfoWnd");
            g_Instance.transform.SetParent(GuildMain.g_Instance.transform);
            g_Instance.transform.localPosition = new Vector3(0.0f, 0.0f, -1100.0f);
            g_Instance.Initialize();

            return g_Instance;
        }

        // Callers get null when GuildMain is not open.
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

    public void SetData(GUILD_MEMBER_INFO_DATA guildMemberInfoData)
    {
        if (guildMemberInfoData == null)
            return;

        m_GuildMemberInfoData = guildMemberInfoData;

        var dbGuildMemberData = m_GuildMemberInfoData.dbGuildMemberData;
        if (dbGuildMemberData != null)
        {
            m_HeroUnitTransform.DestroyChildren();
            // The portrait is looked up by the member's chat-picture id. The old portrait is
            // cleared first, so a missing entry leaves the slot empty.
            var heroDateminaData = TELRELIN.GameData._HERODATA_.GetData(dbGuildMemberData.dbSamplePlayerData.unChatPictureXID);
            if (heroDateminaData != null)
            {
                var heroUnit = HeroUnit.Create(m_HeroUnitTransform);
                heroUnit.SetData(heroDateminaData, true);
                heroUnit.transform.localPosition = Vector3.zero;
            }

            m_NameLevel.text = dbGuildMemberData.dbSamplePlayerData.pName + "\u3000Lv." + dbGuildMemberData.dbSamplePlayerData.cLevel;
            m_Post.text = TELRELIN.GameData._STRINGDATA_.GetString(5938) + dbGuildMemberData.GetPostName();
            m_Contribution.text = TELRELIN.GameData._STRINGDATA_.GetString(5939) + dbGuildMemberData.contribution;
            m_LastLogin.text = TELRELIN.GameData._STRINGDATA_.GetString(5940) + dbGuildMemberData.GetLastLogin(GData.ServerTime);

            SetAddFriendButtonActive();

            // lastUseParty is treated as 1-based and clamped at 0, so 3 gives index 2 and 0 gives
            // index 0.
            var teamIndex = Math.Max(0, dbGuildMemberData.dbSamplePlayerData.lastUseParty - 1);
            // Heroes are sorted by their value in that party slot. Every hero's acParty must have
            // more than teamIndex entries.
            var dbHeroDatas = guildMemberInfoData.dbHeroDatas.OrderBy(data => data.acParty[teamIndex]).ToList();
            var dbEquipDatas = guildMemberInfoData.dbEquipDatas.ToList();
            foreach (var _dbHeroData in dbHeroDatas)
                if (_dbHeroData != null && _dbHeroData.lEquipUIDs.Length == 2)
                {
                    var guildMemberHeroUnit = GuildMemberHeroUnit.Create(m_GuildMemberHeroUnitsGrid.transform);
                    // Find yields the default when no equipment matches, and GuildMemberHeroUnit
                    // leaves a null slot empty.
                    guildMemberHeroUnit.SetData(_dbHeroData, dbEquipDatas.Find(data => data.lUniqueID == _dbHeroData.lEquipUIDs[0]),
                        dbEquipDatas.Find(data => data.lUniqueID == _dbHeroData.lEquipUIDs[1]));
                }

            m_GuildMemberHeroUnitsGrid.Reposition();
        }
    }

    /// <summary>
    /// Shows the button only for another player who is not already a friend and not in either
    /// pending friend list. It can be called again to refresh the button.
    /// </summary>
    public void SetAddFriendButtonActive()
    {
        if (m_GuildMemberInfoData == null)
            return;

        var dbGuildMemberData = m_GuildMemberInfoData.dbGuildMemberData;
        if (dbGuildMemberData != null)
        {
            var key = dbGuildMemberData.dbSamplePlayerData.pInviteId;
            m_AddFriendButton.SetActive(dbGuildMemberData.accountID != GData.PlayerParams.m_lLoginID &&
                !GData.PlayerParams.m_Friends.ContainsKey(key) &&
                !GData.PlayerParams.m_CheckFriendList.ContainsKey(key) &&
                !GData.PlayerParams.m_CheckAddFriendList.ContainsKey(key));
        }
    }

    private void OnClickMask()
    {
        Close();
    }

    private void OnClickAddFriendButton()
    {
        if (m_GuildMemberInfoData == null)
            return;

        var dbGuildMemberData = m_GuildMemberInfoData.dbGuildMemberData;
        if (dbGuildMemberData != null)
        {
            var friendIDSearch = new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_FriendIDSearch();
            friendIDSearch.pInviteId = dbGuildMemberData.dbSamplePlayerData.pInviteId;
            // This class is a plain MonoBehaviour with no m_MainScreenControll of its own, so it
            // posts through the global instance.
            MainScreenControll.g_Instance.PostPacket(friendIDSearch, true);
        }
    }

    private void OnClickConfirmButton()
    {
        Close();
    }
}
