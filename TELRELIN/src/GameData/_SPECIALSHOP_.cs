/*
 * Describes one special shop entry: its name, whether it is a hero or an item (see TYPE), its type
 * id and a stage number.
 */
namespace TELRELIN.GameData
{
	public class _SPECIALSHOP_ : _GAMEDATA_<_SPECIALSHOP_>
	{
		public enum TYPE : byte {
		    HERO   = 1,
			ITEM   = 2,
		}
		public string Name	         = (string)GetString ("name") ;
		public byte   cType			 = GetByte("type"); //类型，1：英雄，2：道具
		public uint   TypeID		 = GetUInt("type_id"); //类型ID, 配表填写？
		public int    TypeStage		 = GetInt("type_stage"); //type=1，为探宝阶段，type=2，为神秘商店阶段
	}
}
