/*
 * Carries a request for an item identifier and an amount. It packs them after the base members as
 * a 64-bit integer followed by a 32-bit integer, and renders them as comma-separated hex.
 * Load(byte[]) and Load(string) each build a fresh instance and pass it through the inherited
 * Unpack or Parse. Because nAmount starts at 1, a message that is packed without setting it sends
 * an amount of 1.
 */
using System; 
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 使用道具碎片合成道具(碎片装备，英雄)
    /// has ret = ReqUseFragmentItem(i64 lItemUID, i32 nAmount = 1)
    /// </summary>
	public class C2M_UseFragmentItem : ProtocolBase
	{
	    public Int64 lItemUID;
	    /// <summary>
	    /// This initial value also survives DefaultParse on an empty string, which returns true
	    /// before touching any field. Binary unpacking, by contrast, always overwrites it.
	    /// </summary>
	    public Int32 nAmount = 1;
        /// <summary>
        /// 使用道具碎片合成道具(碎片装备，英雄)
        /// has ret = ReqUseFragmentItem(i64 lItemUID, i32 nAmount = 1)
        /// </summary>
		public C2M_UseFragmentItem()
		{
			ID = ProtocolID.C2M_UseFragmentItem;
		}

        /// <summary>
        /// 使用道具碎片合成道具(碎片装备，英雄)
        /// has ret = ReqUseFragmentItem(i64 lItemUID, i32 nAmount = 1)
        /// </summary>
		public static C2M_UseFragmentItem Load(byte[] UnpackData)
		{
			C2M_UseFragmentItem ret = new C2M_UseFragmentItem();
			ret.Unpack(UnpackData);
			return ret;
		}

        /// <summary>
        /// 使用道具碎片合成道具(碎片装备，英雄)
        /// has ret = ReqUseFragmentItem(i64 lItemUID, i32 nAmount = 1)
        /// </summary>
		public static C2M_UseFragmentItem Load(string p)
		{
			C2M_UseFragmentItem ret = new C2M_UseFragmentItem();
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
			packer.Pack_int64(lItemUID);
			packer.Pack_int32(nAmount);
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
			lItemUID = Unpacker.Get_int64();
			nAmount = Unpacker.Get_int32();
		}

		//负责实现输出字符串方法
		public override string DefaultToString()
		{
            string s = base.DefaultToString();
			if (s != "") s = "{" + s + "},";
			s += lItemUID.ToString("x") + ",";
			// ToString("x") on a negative Int32 gives its two's-complement form, so -1 becomes
			// 'ffffffff'. The text round trip relies on ParseInt reading that form back.
			s += nAmount.ToString("x") + ",";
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
		
			// Fields are read in the order DefaultToString wrote them. The first failure returns
			// false and leaves the later fields unchanged.
			if ( ! ParseLong(ref p, ref lItemUID)) return false;
			if ( ! ParseInt(ref p, ref nAmount)) return false;
			return true;
		}

	}
}
