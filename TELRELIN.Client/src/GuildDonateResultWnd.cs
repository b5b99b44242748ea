/*
 * Shows the guild's per-level perks for its current level beside those of the next level,
 * highlighting each value that would change. Initialize derives the level from the cached guild
 * experience and looks up both level rows. It fills the two label columns and then colours each
 * next label by comparing it with its current one. Create works only while the guild main screen
 * exists, placing the window at z -1200. Either the mask or the close button destroys it.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class GuildDonateResultWnd : MonoBehaviour
{
    public GameObject m_Mask;

    public UILabel m_CurrentLevel;
    public UILabel m_CurrentMemberNumber;
    public UILabel m_CurrentBadgeNmber;
    public UILabel m_CurrentGymMachineNumber;
    public UILabel m_CurrentSlotMachineCount;
    public UILabel m_CurrentLittleGameCount;

    public UILabel m_NextLevel;
    public UILabel m_NextMemberNumber;
    public UILabel m_NextBadgeNmber;
    public UILabel m_NextGymMachineNumber;
    public UILabel m_NextSlotMachineCount;
    public UILabel m_NextLittleGameCount;

    public GameObject m_CloseButton;

    void Initialize()
    {
        DB_GUILD_DATA dbGuildData = GData.PlayerParams.m_DbGuildData;
        if (dbGuildData != null)
        {
            // Level comes from the guild EXP table and then keys the _GUILD_DATA_ lookup.
            byte level = _EXPDATA_.g_GuildEXP.FindLevel(dbGuildData.experience);
            _GUILD_DATA_ guildDataCurrent = _GAMEDATA_<uint, _GUILD_DATA_>.GetData(level);
            // A missing row leaves that column with the prefab's text, which the colour step below
            // still compares.
            if (guildDataCurrent != null)
            {
                m_CurrentLevel.text = guildDataCurrent.level.ToString();
                m_CurrentMemberNumber.text = guildDataCurrent.memberNumber.ToString();
                m_CurrentBadgeNmber.text = guildDataCurrent.badgeNmber.ToString();
                m_CurrentGymMachineNumber.text = guildDataCurrent.gymMachineNumber.ToString();
                m_CurrentSlotMachineCount.text = guildDataCurrent.slotMachineCount.ToString();
                m_CurrentLittleGameCount.text = guildDataCurrent.littleGameCount.ToString();
            }

            // At max level the next level is the current one, so both columns show the same row
            // and every next label ends up plain; e.g. with max 10, level 4 gives 5 but level 10
            // gives 10.
            byte nextLevel = (byte)(level == _EXPDATA_.g_GuildEXP.GetMaxLevel() ? level : level + 1);
            _GUILD_DATA_ guildDataNext = _GAMEDATA_<uint, _GUILD_DATA_>.GetData(nextLevel);
            if (guildDataNext != null)
            {
                m_NextLevel.text = guildDataNext.level.ToString();
                m_NextMemberNumber.text = guildDataNext.memberNumber.ToString();
                m_NextBadgeNmber.text = guildDataNext.badgeNmber.ToString();
                m_NextGymMachineNumber.text = guildDataNext.gymMachineNumber.ToString();
                m_NextSlotMachineCount.text = guildDataNext.slotMachineCount.ToString();
                m_NextLittleGameCount.text = guildDataNext.littleGameCount.ToString();
            }

            // Must run after both columns are filled, because the comparison is made on the label
            // text.
            SetNextLabelColor(m_NextLevel, m_CurrentLevel);
            SetNextLabelColor(m_NextMemberNumber, m_CurrentMemberNumber);
            SetNextLabelColor(m_NextBadgeNmber, m_CurrentBadgeNmber);
            SetNextLabelColor(m_NextGymMachineNumber, m_CurrentGymMachineNumber);
            SetNextLabelColor(m_NextSlotMachineCount, m_CurrentSlotMachineCount);
            SetNextLabelColor(m_NextLittleGameCount, m_CurrentLittleGameCount);
        }

        UIEventListener.Get(m_Mask).onClick = (x) =>
        {
            OnClickMask();
        };

        UIEventListener.Get(m_CloseButton).onClick = (x) =>
        {
            OnClickCloseButton();
        };
    }

    public static GuildDonateResultWnd Create()
    {
        if (GuildMain.g_Instance != null)
        {
            GuildDonateResultWnd unit = GData.dataLoadManager.LoadUI<GuildDonateResultWnd>("THSGUIEx/GuildMain/GuildDonateResultWnd");
            unit.transform.SetParent(GuildMain.g_Instance.transform);
            unit.transform.localPosition = new Vector3(0, 0, -1200);
            unit.Initialize();
            return unit;
        }

        return null;
    }

    void SetNextLabelColor(UILabel nextLabel, UILabel currentLabel)
    {
        // Compares display strings, not numbers: equal text means no change and is drawn plain
        // black, while any difference is drawn cyan with a 2-unit black outline.
        if (nextLabel.text == currentLabel.text)
        {
            nextLabel.color = Color.black;
            nextLabel.effectStyle = UILabel.Effect.None;
        }
        else
        {
            nextLabel.color = Color.cyan;
            nextLabel.effectStyle = UILabel.Effect.Outline;
            nextLabel.effectColor = Color.black;
            nextLabel.effectDistance = new Vector2(2, 2);
        }
    }

    void OnClickMask()
    {
        Close();
    }

    void OnClickCloseButton()
    {
        Close();
    }

    void Close()
    {
        Destroy(gameObject);
    }
}
