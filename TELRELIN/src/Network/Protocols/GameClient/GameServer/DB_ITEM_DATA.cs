/*
 * Holds one item record made of a unique id, a table id, an owner id, a flag byte, a count and a
 * tick timestamp. It serialises the record in exactly that order to binary and to hex text. It
 * also links the record to its static table row. The ItemData property looks the row up by ItemID
 * and caches it, and CreateItem builds a record only when that row exists. GetRankBigFrameName
 * picks a frame name from the row's cRank, and Clone makes a partial copy.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 道具
    /// </summary>
	public class DB_ITEM_DATA : ProtocolBase
	{

        /// <summary>
        /// 道具唯一id
        /// </summary>
	    public Int64 lUniqueID;
        /// <summary>
        /// 道具id
        /// </summary>
	    public uint ItemID;
        /// <summary>
        /// 拥有者
        /// </summary>
	    public Int64 PlayerID;
        /// <summary>
        /// 道具状态
        /// </summary>
	    public byte cFlag;

        /// <summary>
        /// 道具数量
        /// </summary>
		public int Num = 0;

		/// <summary>
		/// 更新时间
		/// </summary>
		public long UpdataTime;

        /// <summary>
        /// 道具
        /// </summary>
		public DB_ITEM_DATA()
		{
			ID = ProtocolID.DB_ITEM_DATA;
		}

        /// <summary>
        /// 道具
        /// </summary>
		public static DB_ITEM_DATA Load(byte[] UnpackData)
		{
			DB_ITEM_DATA ret = new DB_ITEM_DATA();
			ret.Unpack(UnpackData);
			return ret;
		}

        /// <summary>
        /// 道具
        /// </summary>
		public static DB_ITEM_DATA Load(string p)
		{
			DB_ITEM_DATA ret = new DB_ITEM_DATA();
			ret.Parse(p);
			return ret;
		}

		


		
		
		//责成实现打包方法
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) packer.PackU32((uint)ID);
            this.PackMembers(ref packer);
			Data = packer.GetBuffer();
		}

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_int64(lUniqueID);
			packer.Pack_uint32(ItemID);
			packer.Pack_int64(PlayerID);
			packer.Pack_byte(cFlag);
			// Num is packed after cFlag and before UpdataTime. UnpackMembers and DefaultParse keep
			// this same order; if any one of them changes, every later field is misread.
			packer.Pack_int32(Num);
			packer.Pack_int64(UpdataTime);
		}

		//负责实现解包方法
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            this.UnpackMembers(ref unpacker);
			UnpackedIndex = unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			lUniqueID = Unpacker.Get_int64();
			ItemID = Unpacker.Get_uint32();
			PlayerID = Unpacker.Get_int64();
			cFlag = Unpacker.Get_byte();
			Num = Unpacker.Get_int32();
			UpdataTime = Unpacker.Get_int64();
		}

		//负责实现输出字符串方法
		public override string DefaultToString()
		{
            string s = base.DefaultToString();
			if (s != "") s = "{" + s + "},";
			s += lUniqueID.ToString("x") + ",";
			s += ItemID.ToString("x") + ",";
			s += PlayerID.ToString("x") + ",";
			s += cFlag.ToString("x") + ",";
			s += Num.ToString("x") + ",";
			s += UpdataTime.ToString("x") + ",";
			return s;
		}

		//负责实现解析字符串方法
		public override bool DefaultParse(ref string p)
		{
			if (p == "") return true;
			if (p[0] == '{')
			{
				string ps = p.Substring(1);
				if (base.DefaultParse(ref ps))
				{
					int pi = ps.IndexOf("},");
					if (pi >= 0) p = ps.Substring(pi + 2);
				}
			}
		
			if ( ! ParseLong(ref p, ref lUniqueID)) return false;
			if ( ! ParseUInt(ref p, ref ItemID)) return false;
			if ( ! ParseLong(ref p, ref PlayerID)) return false;
			if ( ! ParseByte(ref p, ref cFlag)) return false;
			if ( ! ParseInt(ref p, ref Num)) return false;
			if ( ! ParseLong(ref p, ref UpdataTime)) return false;
			return true;
		}

        /// <summary>
        /// Copies only lUniqueID, ItemID, PlayerID, Num and cFlag. UpdataTime stays 0 and the
        /// cached row stays null, so the copy repeats the table lookup on its first ItemData read.
        /// </summary>
        public DB_ITEM_DATA Clone()
        {
            DB_ITEM_DATA cItemData = new DB_ITEM_DATA();
            cItemData.lUniqueID = this.lUniqueID;
            cItemData.ItemID    = this.ItemID;
            cItemData.PlayerID  = this.PlayerID;
            cItemData.Num       = this.Num;
            cItemData.cFlag     = this.cFlag;

            return cItemData;
        }

		/// <summary>
		/// Caches the table row that matches ItemID. ItemData fills it lazily, and CreateItem fills
		/// it directly.
		/// </summary>
		TELRELIN.GameData._ITEMDATA_ itemdata = null;
		public TELRELIN.GameData._ITEMDATA_ ItemData
		{
			get
			{
				// Looks the row up again whenever the cache is empty or its Valid flag is false,
				// so a row that has become invalid is replaced on the next read.
				if (itemdata == null || !itemdata.Valid)
					itemdata= TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._ITEMDATA_>.GetData(ItemID);
				// A missing row yields a new blank object instead of null, and that blank object
				// is not cached. Each later read therefore retries the lookup, and callers of
				// ItemData never receive null.
				if (itemdata == null) 
					return new TELRELIN.GameData._ITEMDATA_();
				return itemdata;
			}
		}

		/// <summary>
		/// 道具类型
		/// </summary>
		public enum ITEM_TYPE : byte
		{
            /// <summary>
            /// 玩家-头衔
            /// </summary>
            GOVERNMENT      = 0,
			/// <summary>
			/// 玩家-道具
			/// </summary>
			PLAYER			= 1,
		}

		/// <summary>
		/// 创建道具物品
		/// </summary>
		/// <param name="item">物品ID</param>
		/// <param name="num">物品数量</param>
		/// <param name="loginID">登录账号</param>
		/// <returns></returns>
		public static DB_ITEM_DATA CreateItem(uint item, int num, Int64 loginID)
		{
			// An item id with no table row makes CreateItem return null, so callers must check the
			// result before using it.
			TELRELIN.GameData._ITEMDATA_ itemdata = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._ITEMDATA_>.GetData(item);
			if (itemdata == null) return null;
			DB_ITEM_DATA ret = new DB_ITEM_DATA();
			ret.lUniqueID = Utility.BigTime();
			ret.PlayerID = loginID;
			ret.ItemID = item;
			ret.cFlag = 0;
			ret.Num = num;
			// Storing the row that was just fetched spares the first ItemData read a second
			// lookup.
			ret.itemdata = itemdata;
			// Stores DateTime.Now.Ticks, which is local time in 100-nanosecond units; PackMembers
			// writes it as an int64.
			ret.UpdataTime = DateTime.Now.Ticks;
			return ret;
		}

		/// <summary>
		/// 获得随身镜品质大框
		/// </summary>
		/// <returns></returns>
		public string GetRankBigFrameName()
		{
			
			// Rank1 is the default, so any cRank outside 1 to 5, such as 0 or 6, gives
			// 'FrameBig_Rank1'. A cRank of 3, for example, gives 'FrameBig_Rank3'.
			string sName = "FrameBig_Rank1";
			switch( ItemData.cRank )
			{
				case 1:
					sName = "FrameBig_Rank1";
					break;
				case 2:
					sName = "FrameBig_Rank2";
					break;
				case 3:
					sName = "FrameBig_Rank3";
					break;
				case 4:
					sName = "FrameBig_Rank4";
					break;
				case 5:
					sName = "FrameBig_Rank5";
					break;
			}
			
			return sName;
		
		}
    }
}
