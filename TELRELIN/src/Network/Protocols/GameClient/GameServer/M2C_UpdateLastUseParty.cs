/*
 * Defines a message that has an ID but no fields of its own. Packing writes only the optional ID
 * and the base members, and the text form is only the braced base text, if there is any.
 */
using System;
using TELRELIN.Network.Protocols;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class M2C_UpdateLastUseParty : ProtocolBase
	{
		public M2C_UpdateLastUseParty()
		{
			ID = ProtocolID.M2C_UpdateLastUseParty;
		}
		public static M2C_UpdateLastUseParty Load(byte[] UnpackData)
		{
			M2C_UpdateLastUseParty pc_temp = new M2C_UpdateLastUseParty();
			pc_temp.Unpack(UnpackData);
			return pc_temp;
		}
		public static M2C_UpdateLastUseParty Load(string p)
		{
			M2C_UpdateLastUseParty pc_temp = new M2C_UpdateLastUseParty();
			pc_temp.Parse(p);
			return pc_temp;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		/// <summary>
		/// Nothing beyond the base members is written, so the body of this message is whatever the
		/// base class packs.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
		}
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
			UnpackMembers(ref Unpacker);
			UnpackedIndex = Unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
		}
		/// <summary>
		/// Returns an empty string when the base text is empty, because no fields of its own are
		/// added.
		/// </summary>
		public override string DefaultToString()
		{
			string s_temp = base.DefaultToString();
			if(s_temp!="") s_temp="{" + s_temp + "},";
			return s_temp;
		}
		/// <summary>
		/// Empty input, or input without a leading brace, succeeds with nothing to read. A braced
		/// base block is consumed only when the base parse accepts it and a "}," follows.
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			if(p=="") return true;
			if(p[0] == '{') {
				string stemp_0 = p.Substring(1);
				if(base.DefaultParse(ref stemp_0)) {
					int index = stemp_0.IndexOf("},");
					if(index >= 0) p = stemp_0.Substring(index + 2);
				}
			}
			return true;
		}
	}
}
