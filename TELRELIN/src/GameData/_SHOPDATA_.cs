/*
 * Adds nothing; its base is _GAMEDATA_ over _PRICEDATA_, not over this class.
 */
namespace TELRELIN.GameData
{
	public class _SHOPDATA_ : _GAMEDATA_<_PRICEDATA_>
	{
	}
}
