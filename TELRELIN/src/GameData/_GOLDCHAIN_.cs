/*
 * Row type reading a total point value, an open byte and a reset cost.
 */
namespace TELRELIN.GameData
{
    public class _GOLDCHAIN_ : _GAMEDATA_<_GOLDCHAIN_>
    {
        public uint uTotalPoint = GetUInt("totalpoint");
        public byte cOpen = GetByte("open");
        public int nResetCost = GetInt("reset_cost");
    }
}
