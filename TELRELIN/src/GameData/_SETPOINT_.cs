/*
 * Describes one points-activity reward row: group and display fields, whether the activity is
 * single or all, the reward mode, and the award kind, id, count and point value.
 */
namespace TELRELIN.GameData
{
	public class _SETPOINT_ : _GAMEDATA_<_SETPOINT_>
	{



		public enum ActivityType : int {
			All					= 0 ,
			Single				= 1 ,
		};





		public enum RewardMode  : int {
			Main				= 0,
			Accumulate			= 1,
		};
		public enum Type : int {
			None				= 0 ,
			Hero				= 1 ,
			Equip				= 2 ,
			Item				= 3 ,
		};


		public uint				uGroupID		= GetUInt ("group_id");
		public string			pAtlas			= GetString ("atlas") ;
		public string			pSprite			= GetString("sprite") ;
		public string			pName			= GetString("name") ;
		/// <summary>
		/// Cast from int without a check, so a value outside the enum is kept as an unnamed member.
		/// </summary>
		public ActivityType		eActivityType	= (ActivityType)GetInt("activity_type") ;

		public RewardMode		eRewardMode		= (RewardMode)GetInt ("reward_mode");




		public Type				AwardType		= (Type)GetInt("award_type");
		public uint				uAwardID		= GetUInt("award_id");
		public int				nAwardNum		= GetInt("award_number");
		public int				nPoint			= GetInt("point");
		public string			pComment		= GetString("comment");
	}
}
