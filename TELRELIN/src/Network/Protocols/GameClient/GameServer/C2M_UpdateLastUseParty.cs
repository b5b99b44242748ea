/*
 * Sends a single int, party, as a message with its own ID. It goes to binary through PackMembers
 * and UnpackMembers and to comma-separated hex text through DefaultToString and DefaultParse.
 */
using System;
using TELRELIN.Network.Protocols;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class C2M_UpdateLastUseParty : ProtocolBase
	{
		public int party;
		public C2M_UpdateLastUseParty()
		{
			ID = ProtocolID.C2M_UpdateLastUseParty;
		}
		public static C2M_UpdateLastUseParty Load(byte[] UnpackData)
		{
			C2M_UpdateLastUseParty pc_temp = new C2M_UpdateLastUseParty();
			pc_temp.Unpack(UnpackData);
			return pc_temp;
		}
		public static C2M_UpdateLastUseParty Load(string p)
		{
			C2M_UpdateLastUseParty pc_temp = new C2M_UpdateLastUseParty();
			pc_temp.Parse(p);
			return pc_temp;
		}
		/// <summary>
		/// With packID true, the output is the ID as an unsigned 32-bit value, then the base
		/// members, then party. DefaultUnpack needs the same flag to find party at the right
		/// offset.
		/// </summary>
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_int32(party);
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
			party = Unpacker.Get_int32();
		}
		public override string DefaultToString()
		{
			string s_temp = base.DefaultToString();
			if(s_temp!="") s_temp="{" + s_temp + "},";
			// Written as lowercase hex, so a party of 12 becomes "c,".
			s_temp += party.ToString("x") + ",";
			return s_temp;
		}
		/// <summary>
		/// Empty input succeeds and leaves party unchanged; otherwise any braced base block is
		/// skipped before party is read.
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
			if(!ProtocolBase.ParseInt(ref p, ref party)) return false;
			return true;
		}
	}
}
