namespace TELRELIN.GameData
{
	/// <summary>
	/// One exchange offer; rows sharing uGroup compete by weight nProbability.
	/// </summary>
	public class _SWITCH_COMMODITY_ : _GAMEDATA_<_SWITCH_COMMODITY_>
	{
		public enum CommodityType : byte {
			None		= 0,
			Item		= 1,
			Equip		= 2,
			Hero		= 3,
		}
		public uint             uGroup				= GetUInt("group" ); //换的东西所在组
		public int              nProbability		= GetInt("probability") ;//权重


		public CommodityType    eCommodityType		= (CommodityType)GetByte("type"); //类型, 1:道具, 2:装备, 3:英雄 
		public uint             uCommodityID		= GetUInt("commodity" );//物品ID, type==1:道具表id. type==2:装备表id. type==3:英雄表id
		public int              nCommodityNum		= GetInt("commodity_number");//数量, 1.type==3时为0, 或英雄表对应物品是否堆叠 2.道具配表的时候确认最大数只能还是类型. 装备只能一把.

		public byte             cCommodityRank		= GetByte("commodity_rank");
		/// <summary>
		/// Reads the five columns exchange_id_ through exchange_num_, paired by index with
		/// nExchangeNums.
		/// </summary>
		public uint[]           uExchangeIDs		= GetUIntToArray("exchange_id_", 5);//	type==1:道具表id. type==2:装备表id. type==3:英雄表id
		public int[]            nExchangeNums		= GetIntToArray("exchange_num_", 5);//number==1.type==3时为0, 或英雄表对应物品是否堆叠.


	}
}
