/*
 * Carries a request made of one 64-bit item identifier and a 32-bit count. It converts that
 * request between an object, a binary buffer and a comma-separated hex string. On the binary path,
 * DefaultPack hands off to PackMembers and DefaultUnpack to UnpackMembers. Each of these calls the
 * base first, so base fields come before item_uid and Number. On the text path, DefaultToString
 * and DefaultParse follow the same order, and every pair must keep the fields in matching order.
 */
using System; 
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 开礼包
    /// </summary>
	public class C2M_SendOpenBox : ProtocolBase
	{
        /// <summary>
        /// 道具ID
        /// </summary>
	    public Int64 item_uid;
		/// <summary>
		/// 礼包个数
		/// </summary>
		public int Number;
        /// <summary>
        /// 开礼包
        /// </summary>
		public C2M_SendOpenBox()
		{
			// This ID is what DefaultPack writes as a leading 32-bit value when packID is true.
			ID = ProtocolID.C2M_SendOpenBox;
		}

        /// <summary>
        /// 开礼包
        /// </summary>
		public static C2M_SendOpenBox Load(byte[] UnpackData)
		{
			C2M_SendOpenBox ret = new C2M_SendOpenBox();
			ret.Unpack(UnpackData);
			return ret;
		}

        /// <summary>
        /// 开礼包
        /// </summary>
		public static C2M_SendOpenBox Load(string p)
		{
			C2M_SendOpenBox ret = new C2M_SendOpenBox();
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
			packer.Pack_int64(item_uid);
			packer.Pack_int32(Number);
		}

		//负责实现解包方法
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			// When unpackID is true, the first four bytes are read as the ID, so this flag must
			// match the packID used to build the buffer.
			if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            this.UnpackMembers(ref unpacker);
			// Keeps the unpacker's final position in UnpackedIndex once both fields have been
			// read.
			UnpackedIndex = unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			item_uid = Unpacker.Get_int64();
			Number = Unpacker.Get_int32();
		}

		//负责实现输出字符串方法
		public override string DefaultToString()
		{
            string s = base.DefaultToString();
			if (s != "") s = "{" + s + "},";
			// Fields are written as lowercase hex with no prefix, so item_uid 255 and Number 3
			// give 'ff,3,' after any '{base},' part.
			s += item_uid.ToString("x") + ",";
			s += Number.ToString("x") + ",";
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
		
			if ( ! ParseLong(ref p, ref item_uid)) return false;
			if ( ! ParseInt(ref p, ref Number)) return false;
			return true;
		}

	}
}
