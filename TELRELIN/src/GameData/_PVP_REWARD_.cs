/*
 * Holds one PvP reward row: eType says which reward list it belongs to, the four int params are
 * read without interpretation here, and eGetType, unArticleID and nGetAmount say what kind is
 * given, which one and how many.
 */
namespace TELRELIN.GameData
{
    public class _PVP_REWARD_ : _GAMEDATA_<_PVP_REWARD_>
    {
		public enum Type : byte {
			None				= 0,
			ScoreRank1V1		= 1,
			ScoreRank3V3		= 2,
			TreasureChest		= 3,
		}

		public enum GetRewardType : byte {
			None		= 0,
			Hero		= 1,
			Equip		= 2,
			Item		= 3,
		}



		public Type         eType		= (Type)GetByte("type");
		public int          nParam1		= GetInt("param1");
		public int          nParam2		= GetInt("param2");
		public int          nParam3		= GetInt("param3");
		public int          nParam4		= GetInt("param4");

		public GetRewardType eGetType	= (GetRewardType)GetByte("get_type");
		public uint         unArticleID		= GetUInt("article_id");
		public int          nGetAmount	= GetInt("get_amount");

		public string       pComment    = GetString("comment");


    }
}
