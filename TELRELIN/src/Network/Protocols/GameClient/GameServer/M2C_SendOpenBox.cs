using System; 
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 开礼包结果
    /// </summary>
	public class M2C_SendOpenBox : ProtocolBase
	{
        /// <summary>
        /// 道具 状态只有 0 和 4 ，
        /// <list type="between">
        ///    <item> 0 道具ID等于配置宝箱道具ID，道具增加数量配置ItemNum,U指数量为0则删除该道具 </item>
		///    <item> 4 道具ID等于其他道具ID，道具没有增加，道具数量不改变</item> 
        /// </list>
        /// </summary>
		public DB_ITEM_DATA[] items = new DB_ITEM_DATA[0];
        /// <summary>
        /// 英雄数组
		/// 英雄 状态只有 1 和 4，
		/// <list type="between">
		///  <item> 1 英雄ID等于配置宝箱英雄ID</item>
		///     <item> 4 英雄ID等于其他英雄ID</item>
		/// </list>
        /// </summary>
		public DB_HERO_DATA[] heros = new DB_HERO_DATA[0];
        /// <summary>
        /// 装备数组
		/// 装备 状态为 3 和4 
		/// <list type="between">
		/// 				<item>3 装备状态位穿戴在不生效技能上</item>
		/// 				<item>4 装备技能位有效技能</item>
		/// </list>
        /// </summary>
		public DB_EQUIP_DATA[] equips = new DB_EQUIP_DATA[0];
		/// <summary>
		/// 道具 状态只有 0 和 4 
		/// <list type="between">
		///    <item> 0 道具ID等于配置宝箱道具ID，道具增加数量配置ItemNum,U指数量为0则删除该道具 </item>
		///     <item> 4 道具ID等于其他道具ID，道具没有增加，道具数量不改变</item> 
		/// </list>
		/// </summary>
		public DB_ITEM_DATA[] currentGetItems = new DB_ITEM_DATA[0];
		/// <summary>
		/// 装备数组
		/// 装备 状态为 3和4 
		/// <list type="between">
		/// 				<item>3 装备状态位穿戴在不生效技能上</item>
		/// 				<item>4 装备技能位有效技能</item>
		/// </list>
		/// </summary>
		public DB_EQUIP_DATA[] currentGetEquips = new DB_EQUIP_DATA[0];
        /// <summary>
        /// 金币奖励
        /// </summary>
		public int money;
        /// <summary>
        /// 开礼包结果
        /// </summary>
		public M2C_SendOpenBox()
		{
			ID = ProtocolID.M2C_SendOpenBox;
		}

        /// <summary>
        /// 开礼包结果
        /// </summary>
		public static M2C_SendOpenBox Load(byte[] UnpackData)
		{
			M2C_SendOpenBox ret = new M2C_SendOpenBox();
			ret.Unpack(UnpackData);
			return ret;
		}

        /// <summary>
        /// 开礼包结果
        /// </summary>
		public static M2C_SendOpenBox Load(string p)
		{
			M2C_SendOpenBox ret = new M2C_SendOpenBox();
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
			packer.PackArray(items);
			packer.PackArray(heros);
			packer.PackArray(equips);
			packer.PackArray(currentGetItems);
			packer.PackArray(currentGetEquips);
			packer.Pack_int32(money);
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
			// currentGetItems and currentGetEquips share element types with items and equips, so
			// only the position tells them apart.
			items = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
			heros = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
			equips = Unpacker.GetArray_ProtocolBase<DB_EQUIP_DATA>();
			currentGetItems = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
			currentGetEquips = Unpacker.GetArray_ProtocolBase<DB_EQUIP_DATA>();
			money = Unpacker.Get_int32();
		}

		//负责实现输出字符串方法
		public override string DefaultToString()
		{
            string s = base.DefaultToString();
			if (s != "") s = "{" + s + "},";
			s += ArrayToString(items) + ",";
			s += ArrayToString(heros) + ",";
			s += ArrayToString(equips) + ",";
			s += ArrayToString(currentGetItems) + ",";
			s += ArrayToString(currentGetEquips) + ",";
			// Money is the last field in every form; a shorter message leaves it at zero only when
			// binary unpacking tolerates the end of data.
			s += money.ToString("x") + ",";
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
		
			if ( ! ParseArray<DB_ITEM_DATA>(ref p, out items)) return false;
			if ( ! ParseArray<DB_HERO_DATA>(ref p, out heros)) return false;
			if ( ! ParseArray<DB_EQUIP_DATA>(ref p, out equips)) return false;
			if ( ! ParseArray<DB_ITEM_DATA>(ref p, out currentGetItems)) return false;
			if ( ! ParseArray<DB_EQUIP_DATA>(ref p, out currentGetEquips)) return false;
			// Any array that fails to parse stops the method, and the arrays already assigned keep
			// their parsed values.
			if ( ! ParseInt(ref p, ref money)) return false;
			return true;
		}

	}
}
