/*
 * Shows one pending guild join application as a list row and lets the viewer accept or reject it.
 * Create loads the prefab, parents it at the origin of the given transform and wires both buttons
 * through Initialize. SetData then fills the portrait, name and level and keeps the record. Either
 * button sends a C2M_GuildApplyCheck built from that stored record, so SetData must run before a
 * click or the packet carries the default record's account ID.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class GuildApplyUnit : MonoBehaviour
{
    public Transform m_HeroUnitTransform;
    public UILabel m_PlayerNameLabel;
    public UILabel m_LevelLabel;
    public GameObject m_ConfirmButton;
    public GameObject m_CancelButton;

    /// <summary>
    /// Replaced only by a non-null SetData argument; its accountID is the applicant sent by both
    /// buttons.
    /// </summary>
    DB_GUILD_APPLY_DATA m_dbGuildApplyData = new DB_GUILD_APPLY_DATA();

    void Initialize()
    {
        UIEventListener.Get(m_ConfirmButton).onClick = (x) =>
        {
            OnConfirmButtonClick();
        };

        UIEventListener.Get(m_CancelButton).onClick = (x) =>
        {
            OnCancelButtonClick();
        };
    }

    public static GuildApplyUnit Create(Transform parentTransform)
    {
        GuildApplyUnit unit = GData.dataLoadManager.LoadUI<GuildApplyUnit>("THSGUIEx/GuildMain/GuildApplyUnit");
        unit.transform.SetParent(parentTransform);
        unit.transform.localPosition = Vector3.zero;
        unit.Initialize();
        return unit;
    }

    public void SetData(DB_GUILD_APPLY_DATA dbGuildApplyData)
    {
        // A null record leaves the labels, portrait and stored record unchanged.
        if (dbGuildApplyData == null)
            return;

        m_dbGuildApplyData = dbGuildApplyData;

        // If no hero data matches unChatPictureXID, no portrait is created.
        _HERODATA_ heroData = _GAMEDATA_<uint, _HERODATA_>.GetData(m_dbGuildApplyData.dbSamplePlayerData.unChatPictureXID);
        if (heroData != null)
        {
            // Each SetData call with a matching portrait adds another HeroUnit under
            // m_HeroUnitTransform, without removing earlier ones.
            HeroUnit heroUnit = HeroUnit.Create(m_HeroUnitTransform);
            heroUnit.SetData(heroData, true);
            heroUnit.transform.localPosition = Vector3.zero;
        }

        m_PlayerNameLabel.text = m_dbGuildApplyData.dbSamplePlayerData.pName;
        m_LevelLabel.text = m_dbGuildApplyData.dbSamplePlayerData.cLevel.ToString();
    }

    void OnConfirmButtonClick()
    {
        SendGuildApplyCheck(true);
    }

    void OnCancelButtonClick()
    {
        SendGuildApplyCheck(false);
    }

    void SendGuildApplyCheck(bool isAgree)
    {
        C2M_GuildApplyCheck check = new C2M_GuildApplyCheck();
        check.isAgree = isAgree;
        check.applicantAccountID = m_dbGuildApplyData.accountID;
        MainScreenControll.g_Instance.PostPacket(check);
    }
}
