/*
 * Describes one ranking reward row: a rank range and a thousandths range, followed by the amounts
 * and item lists it grants.
 */
namespace TELRELIN.GameData
{
	public class _RANKING_AWARD_DATA_ : _GAMEDATA_<_RANKING_AWARD_DATA_>
	{
		public enum Type : byte { 
			WorldBoss = 1 ,
			MineralWarCityTotalMineral = 2 ,//宇宙的原石数据是统一处理的
			MineralWarPersonalContribution = 3 ,
		};

		/// <summary>
		/// Stored as a raw byte, not as Type, so compare it against a cast such as
		/// (byte)Type.WorldBoss.
		/// </summary>
		public byte			eType					= GetByte("type");
		public byte			bLastAttack				= GetByte("last_attack");
		public uint			unRankUp				= GetUInt("rank_up");
		public uint			unRankDown				= GetUInt("rank_down");
		public uint			unPercentUP				= GetUInt("thousandths_up");
		public uint			unPercentDown			= GetUInt("thousandths_down");

		public uint			Reputation				= GetUInt("reputation");
		public uint			Money					= GetUInt("money");
		public uint			Point					= GetUInt("point");
		public uint			AP						= GetUInt("ap");
		public uint			Exp						= GetUInt("exp");
		public uint[]		Item					= GetUIntArray("item");
		public uint[]		ItemNum					= GetUIntArray("itemnum");

	}
}
