/*
 * Shows one guild member as a row with a portrait, name, level, post, last login and contribution.
 * Create loads the prefab and wires its click handlers, and SetData fills the labels from a member
 * record. SwitchButton then shows or hides the appoint, dismiss and expel buttons, comparing the
 * local player's own post with this row's post. Clicking the row sends a member-info request. Each
 * button opens a confirmation popup, and only the popup's OK callback sends the assign or expel
 * packet for this row's account ID.
 */
using System;
using UnityEngine;

using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class GuildMemberUnit : MonoBehaviour
{
    public Transform m_HeroUnitTransform;
    public UILabel m_PlayerNameLabel;
    public UILabel m_LevelLabel;
    public UILabel m_PostLabel;
    public UILabel m_LastLoginLabel;
    public UILabel m_ContributionLabel;
    public GameObject m_AppointButton;
    public GameObject m_DismissButton;
    public GameObject m_ExpelButton;

    /// <summary>
    /// Starts as an empty record, so the click handlers and SwitchButton can read it before SetData
    /// runs. SetData replaces it with the caller's object.
    /// </summary>
    private DB_GUILD_MEMBER_DATA m_dbGuildMemberData = new DB_GUILD_MEMBER_DATA();

    /// <summary>
    /// Must run once after the prefab is loaded, which Create does. Clicking the unit's own
    /// GameObject requests member info, and each of the three buttons opens its own confirmation
    /// popup.
    /// </summary>
    private void Initialize()
    {
        UIEventListener.Get(gameObject).onClick = (x) =>
        {
            ShowGuildMemberInfoWnd();
        };

        UIEventListener.Get(m_AppointButton).onClick = (x) =>
        {
            OnClickAppointButton();
        };

        UIEventListener.Get(m_DismissButton).onClick = (x) =>
        {
            OnClickDismissButton();
        };

        UIEventListener.Get(m_ExpelButton).onClick = (x) =>
        {
            OnClickExpelButton();
        };
    }

    public static GuildMemberUnit Create(Transform parentTransform)
    {
        // Handlers are wired only after the prefab is parented and its position zeroed. A unit
        // obtained any other way than through Create has no click behaviour.
        GuildMemberUnit guildMemberUnit = GData.dataLoadManager.LoadUI<GuildMemberUnit>("THSGUIEx/GuildMain/GuildMemberUnit", true);
        guildMemberUnit.transform.SetParent(parentTransform);
        guildMemberUnit.transform.localPosition = Vector3.zero;
        guildMemberUnit.Initialize();
        return guildMemberUnit;
    }

    public void SetData(DB_GUILD_MEMBER_DATA dbGuildMemberData)
    {
        // A null argument keeps the previously shown member and labels unchanged.
        if (dbGuildMemberData == null)
            return;

        m_dbGuildMemberData = dbGuildMemberData;

        // The portrait is looked up in hero data by the member's chat picture ID. When no entry
        // exists, no HeroUnit is created and the slot is left as it was.
        _HERODATA_ heroData = _GAMEDATA_<UInt32, _HERODATA_>.GetData(m_dbGuildMemberData.dbSamplePlayerData.unChatPictureXID);

        if(heroData != null)
        {
            HeroUnit heroUnit = HeroUnit.Create(m_HeroUnitTransform);
            heroUnit.SetData(heroData, true);
            heroUnit.transform.localPosition = Vector3.zero;
        }

        m_PlayerNameLabel.text = m_dbGuildMemberData.dbSamplePlayerData.pName;
        m_LevelLabel.text = m_dbGuildMemberData.dbSamplePlayerData.cLevel.ToString();
        m_PostLabel.text = m_dbGuildMemberData.GetPostName();
        m_LastLoginLabel.text = m_dbGuildMemberData.GetLastLogin(GData.ServerTime);
        m_ContributionLabel.text = m_dbGuildMemberData.contribution.ToString();
    }

    /// <summary>
    /// Button visibility depends on the viewer's post and this row's post, and isShowButton can
    /// only turn buttons off. For example, a President viewing a VicePresident row with
    /// isShowButton true gets dismiss and expel, but not appoint.
    /// </summary>
    public void SwitchButton(bool isShowButton)
    {
        DB_GUILD_MEMBER_DATA myPlayerData = GData.PlayerParams.GetDbGuildMemberData();

        if(myPlayerData != null)
        {
            // A post value outside the three cases, or a null own record, leaves all three buttons
            // in whatever state they already had.
            switch((DB_GUILD_MEMBER_DATA.PostType)myPlayerData.postTypeValue)
            {
                case DB_GUILD_MEMBER_DATA.PostType.President:
                    m_AppointButton.SetActive(isShowButton && m_dbGuildMemberData.postTypeValue == (byte)DB_GUILD_MEMBER_DATA.PostType.Member);
                    m_DismissButton.SetActive(isShowButton && m_dbGuildMemberData.postTypeValue == (byte)DB_GUILD_MEMBER_DATA.PostType.VicePresident);
                    // A President can expel any row except another President row, which includes
                    // their own row.
                    m_ExpelButton.SetActive(isShowButton && !(m_dbGuildMemberData.postTypeValue == (byte)DB_GUILD_MEMBER_DATA.PostType.President));
                    break;
                case DB_GUILD_MEMBER_DATA.PostType.VicePresident:
                    m_AppointButton.SetActive(false);
                    m_DismissButton.SetActive(false);
                    // A VicePresident can only expel plain members, and can never appoint or
                    // dismiss.
                    m_ExpelButton.SetActive(isShowButton && m_dbGuildMemberData.postTypeValue == (byte)DB_GUILD_MEMBER_DATA.PostType.Member);
                    break;
                case DB_GUILD_MEMBER_DATA.PostType.Member:
                    m_AppointButton.SetActive(false);
                    m_DismissButton.SetActive(false);
                    m_ExpelButton.SetActive(false);
                    break;
            }
        }
    }

    /// <summary>
    /// Only posts the request carrying this row's account ID. This class does nothing with any
    /// reply.
    /// </summary>
    private void ShowGuildMemberInfoWnd()
    {
        C2M_GetGuildMemberInfoData getGuildMemberInfoData = new C2M_GetGuildMemberInfoData();
        getGuildMemberInfoData.memberAccountID = m_dbGuildMemberData.accountID;
        MainScreenControll.g_Instance.PostPacket(getGuildMemberInfoData, true);
    }

    /// <summary>
    /// Promotes the row to VicePresident once the player confirms. The popup text is string 5873
    /// formatted with the member's name.
    /// </summary>
    private void OnClickAppointButton()
    {
        PopupWnd.Function onOk = () =>
        {
            SendAssignGuildMember((byte)DB_GUILD_MEMBER_DATA.PostType.VicePresident);
            return true;
        };

        var wnd = PopupWnd.Create(1018, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message, onOk, null, null);

        wnd.SetMessageData(string.Format(_STRINGDATA_.GetString(5873), m_dbGuildMemberData.dbSamplePlayerData.pName));
    }

    /// <summary>
    /// Demotes the row back to Member once confirmed, using the same assign packet as the appoint
    /// button.
    /// </summary>
    private void OnClickDismissButton()
    {
        PopupWnd.Function onOk = () =>
        {
            SendAssignGuildMember((byte)DB_GUILD_MEMBER_DATA.PostType.Member);
            return true;
        };

        var wnd = PopupWnd.Create(1018, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message, onOk, null, null);

        wnd.SetMessageData(string.Format(_STRINGDATA_.GetString(5874), m_dbGuildMemberData.dbSamplePlayerData.pName));
    }

    /// <summary>
    /// Shared by appoint and dismiss. The packet carries the row's account ID and the target post
    /// as a byte value.
    /// </summary>
    private void SendAssignGuildMember(byte postTypeValue)
    {
        C2M_AssignGuildMember assignGuildMember = new C2M_AssignGuildMember();
        assignGuildMember.assignedAccountID = m_dbGuildMemberData.accountID;
        assignGuildMember.assignedPostTypeValue = postTypeValue;
        MainScreenControll.g_Instance.PostPacket(assignGuildMember, true);
    }

    /// <summary>
    /// The expel packet is built inside the OK callback, so declining the popup sends nothing.
    /// </summary>
    private void OnClickExpelButton()
    {
        PopupWnd.Function onOk = () =>
        {
            C2M_ExpelGuildMember expelGuildMember = new C2M_ExpelGuildMember();
            expelGuildMember.expelledAccountID = m_dbGuildMemberData.accountID;
            MainScreenControll.g_Instance.PostPacket(expelGuildMember, true);
            return true;
        };

        var wnd = PopupWnd.Create(1018, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message, onOk, null, null);

        wnd.SetMessageData(string.Format(_STRINGDATA_.GetString(5875), m_dbGuildMemberData.dbSamplePlayerData.pName));
    }
}
