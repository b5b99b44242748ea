/*
 * Carries one embedded DB_IABLIMIT_DATA record and nothing else, converting it to and from binary
 * and text. Packing writes an optional 32-bit ID, then the base members, then the record with its
 * flag false. Unpacking reads them back in the same order and replaces cIabLimitData with the
 * decoded record. The text form places the record in braces after any base section, and
 * DefaultParse reads it back through ParseProtocol.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 通知插件购买限制时间
    /// </summary>
	public class M2C_UpdateIabLimit : ProtocolBase
	{
        /// <summary>
        /// 插件限制表
        /// </summary>
		public DB_IABLIMIT_DATA cIabLimitData = new DB_IABLIMIT_DATA();
		
		/// <summary>
        /// 通知插件购买限制时间
		/// </summary>
		public M2C_UpdateIabLimit()
		{
			ID = ProtocolID.M2C_UpdateIabLimit;
		}

        /// <summary>
        /// 通知插件购买限制时间
        /// </summary>
		public static M2C_UpdateIabLimit Load(byte[] UnpackData)
		{
			M2C_UpdateIabLimit ret = new M2C_UpdateIabLimit();
			ret.Unpack(UnpackData);
			return ret;
		}

        /// <summary>
        /// 通知插件购买限制时间
        /// </summary>
		public static M2C_UpdateIabLimit Load(string p)
		{
			M2C_UpdateIabLimit ret = new M2C_UpdateIabLimit();
			ret.Parse(p);
			return ret;
		}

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
			// Uses the same false flag as GetProtocolBase in UnpackMembers, and both ends must
			// agree on it.
			packer.PackProtocolBase(cIabLimitData,false);			
		}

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
		
		}

		public override string DefaultToString()
		{
            string s = base.DefaultToString();
			if (s != "") s = "{" + s + "},";
			// Produces '{record},' after any '{base},' prefix. Because the field is created in its
			// declaration, this also works on a freshly constructed message.
			s += "{" + cIabLimitData.ToString() + "},";			
			return s;
		}

		public override bool DefaultParse(ref string p)
		{
			// Empty text returns true and keeps the freshly created record.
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
		
            if (!ParseProtocol<DB_IABLIMIT_DATA>(ref p, out cIabLimitData)) return false;
			return true;
		}

	}
}
