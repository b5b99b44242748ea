/*
 * Each row pairs a guild level byte with integer counts read from member, badge, gym machine, slot
 * machine and little game columns.
 */
namespace TELRELIN.GameData
{
    /// <summary>
    /// 公會數值表
    /// </summary>
    public class _GUILD_DATA_ : _GAMEDATA_<_GUILD_DATA_>
    {
        public byte level = GetByte("level");
        public int memberNumber = GetInt("member_number");
        public int badgeNmber = GetInt("badge_number");
        public int gymMachineNumber = GetInt("gym_machine_number");
        public int slotMachineCount = GetInt("slot_machine_count");
        public int littleGameCount = GetInt("little_game_count");
    }
}
