/*
 * Groups byte codes into three constant holders: activity kinds 1 to 4, temporary-update kinds 1
 * to 7 and guild lookup modes 1 to 5. The numbering restarts at 1 in each class, so 1 means both
 * CHAOS_WORLD and TEMPUPDATE_ACTIVITYVES, and a value only makes sense alongside the class it came
 * from.
 */
namespace TELRELIN.Network.Protocols
{
	public class ACTIVITY_TYPE
	{
		public const byte	CHAOS_WORLD	= 1;
		public const byte	ICE_GORGE	= 2;
		public const byte	EGG_FACTORY	= 3;
		public const byte   VESTIGES_BOUNS = 4;//body残片宝箱活动
	}

	public class TEMPUPDATA_TYPE
	{
		public const byte	TEMPUPDATE_ACTIVITYVES		= 1;
		public const byte	TEMPUPDATE_ACTIVITYAWARD	= 2;
		public const byte	TEMPUPDATE_ADVENTURER		= 3;
		public const byte	TEMPUPDATE_CHARACTER		= 4;
		public const byte	TEMPUPDATE_GOVERNMENT		= 5;
		public const byte	TEMPUPDATE_DRAWUP			= 6;
		public const byte	TEMPUPDATE_TERRITORY_WEEK	= 7;
	}

	public class GUILD_GETTYPE
	{
		public const byte GUILD_SEARCH	= 1;//直接搜索
		public const byte GUILD_RANDOM	= 2;//随机获得
		public const byte GUILD_NUMBER	= 3;//编号获得
		public const byte GUILD_LEVEL	= 4;//等级获得
		public const byte GUILD_CREATE	= 5;//创建工会
	}

}
