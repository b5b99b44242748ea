/*
 * Carries a result byte together with an embedded DB_IABLIMIT_DATA record, and converts both to
 * binary and text. On the wire the record comes first, packed with its flag false, and cResult
 * follows it. That is the reverse of the declaration order. UnpackMembers and DefaultParse read
 * the fields in this same record-then-byte order.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 充值 明细
    /// </summary>
	public class M2C_SetIabLimit : ProtocolBase
	{
        /// <summary>
        /// 结果
        /// </summary>
		public byte cResult;
		
		/// <summary>
		/// Starts as a new record so that DefaultToString can call ToString on it before any
		/// unpack. UnpackMembers and DefaultParse replace it.
		/// </summary>
		public DB_IABLIMIT_DATA cIabLimitData = new DB_IABLIMIT_DATA();
		
        /// <summary>
        /// 充值 明细
        /// </summary>
		public M2C_SetIabLimit()
		{
			ID = ProtocolID.M2C_SetIabLimit;
		}

        /// <summary>
        /// 充值 明细
        /// </summary>
		public static M2C_SetIabLimit Load(byte[] UnpackData)
		{
			M2C_SetIabLimit ret = new M2C_SetIabLimit();
			ret.Unpack(UnpackData);
			return ret;
		}

        /// <summary>
        /// 充值 明细
        /// </summary>
		public static M2C_SetIabLimit Load(string p)
		{
			M2C_SetIabLimit ret = new M2C_SetIabLimit();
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
			// The false flag here must match the false passed to GetProtocolBase in UnpackMembers,
			// or the two sides will disagree on the embedded layout.
			packer.PackProtocolBase(cIabLimitData,false);
			packer.Pack_byte(cResult);			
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
			cIabLimitData = Unpacker.GetProtocolBase<DB_IABLIMIT_DATA>(false);
			cResult = Unpacker.Get_byte();
		
		}

		//负责实现输出字符串方法
		public override string DefaultToString()
		{
            string s = base.DefaultToString();
			if (s != "") s = "{" + s + "},";
			// The record's string is wrapped in braces and followed by a comma, and then cResult
			// is added. A cResult of 2, for example, ends the text with '2,'.
			s += "{" + cIabLimitData.ToString() + "},";
			s += cResult.ToString("x") + ",";			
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
		
			if ( ! ParseProtocol<DB_IABLIMIT_DATA>(ref p, out cIabLimitData)) return false;
			if ( ! ParseByte(ref p, ref cResult)) return false;		
			return true;
		}

	}

    
}
