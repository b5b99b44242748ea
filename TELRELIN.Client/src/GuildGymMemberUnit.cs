/*
 * Drives one member entry in the guild gym list, built through Create, which loads the prefab,
 * parents it and wires the fuel button. SetData fills the name, level and a hero portrait looked
 * up from the member's chat picture id. Pressing fuel sends a request for that member's gym data,
 * keyed by the stored account id. SetDialog shows the dialog for two seconds, restarting any
 * earlier timer.
 */
using UnityEngine;
using System.Collections;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;

public class GuildGymMemberUnit : MonoBehaviour
{
public Transform m_HeroUnitTransform;

public UILabel m_PlayerName;

public UILabel m_PlayerLevel;

public GameObject m_Dialog;

public GameObject m_FuelButton;
private Coroutine m_ShowDialogCoroutine;

/// <summary>
/// An empty default lets the fuel request read an account id before SetData is called.
/// </summary>
private DB_GUILD_MEMBER_DATA m_DbGuildMemberData = new DB_GUILD_MEMBER_DATA();
public DB_GUILD_MEMBER_DATA DbGuildMemberData
{
    get { return m_DbGuildMemberData; }
}

private void Initialize()
{
    UIEventListener.Get(m_FuelButton).onClick = (go) =>
    {
        OnClickFuelButton();
    };
}

public static GuildGymMemberUnit Create(Transform parentTransform)
{
    GuildGymMemberUnit guildGymMemberUnit = GData.dataLoadManager.LoadUI<GuildGymMemberUnit>("THSGUIEx/GuildMain/GuildGymMemberUnit");
    guildGymMemberUnit.transform.SetParent(parentTransform);
    guildGymMemberUnit.transform.localPosition = Vector3.zero;
    guildGymMemberUnit.Initialize();
    return guildGymMemberUnit;
}

public void SetData(DB_GUILD_MEMBER_DATA dbGuildMemberData)
{
    // A null record keeps the previous data and display.
    if (dbGuildMemberData == null) { return; }
    m_DbGuildMemberData = dbGuildMemberData;

    var heroData = _GAMEDATA_<uint, _HERODATA_>.GetData(m_DbGuildMemberData.dbSamplePlayerData.unChatPictureXID);
    // When the picture id has no hero data, no portrait unit is created.
    if (heroData != null)
    {
        var heroUnit = HeroUnit.Create(m_HeroUnitTransform);
        heroUnit.SetData(heroData);
        heroUnit.transform.localPosition = Vector3.zero;
    }

    m_PlayerName.text = m_DbGuildMemberData.dbSamplePlayerData.pName;
    m_PlayerLevel.text = "Lv." + m_DbGuildMemberData.dbSamplePlayerData.cLevel;
}

public void SetDialog()
{
    // Stops any running timer so overlapping calls don't hide the dialog early.
    if (m_ShowDialogCoroutine != null) { StopCoroutine(m_ShowDialogCoroutine); }
    m_ShowDialogCoroutine = StartCoroutine(ShowDialog());
}

private IEnumerator ShowDialog()
{
    m_Dialog.SetActive(true);
    yield return new WaitForSeconds(2f);
    m_Dialog.SetActive(false);
}

private void OnClick()
{
    SendGetGuildMemberGymData();
}

private void OnClickFuelButton()
{
    SendGetGuildMemberGymData();
}

private void SendGetGuildMemberGymData()
{
    var packet = new C2M_GetGuildMemberGymData();
    packet.memberAccountID = m_DbGuildMemberData.accountID;
    MainScreenControll.g_Instance.PostPacket(packet, true);
}
}
