/*
 * Carries a single 64-bit member account id through the shared ProtocolBase pack, unpack, print
 * and parse steps; its constructor stamps the message's protocol ID.
 */
using TELRELIN.Network;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class C2M_GetGuildMemberGymData : ProtocolBase
	{
		public long memberAccountID;
		public C2M_GetGuildMemberGymData()
		{
			ID = ProtocolID.C2M_GetGuildMemberGymData;
		}
		public static C2M_GetGuildMemberGymData Load(byte[] UnpackData)
		{
			C2M_GetGuildMemberGymData pb = new C2M_GetGuildMemberGymData();
			pb.Unpack(UnpackData);
			return pb;
		}
		public static C2M_GetGuildMemberGymData Load(string p)
		{
			C2M_GetGuildMemberGymData pb = new C2M_GetGuildMemberGymData();
			pb.Parse(p);
			return pb;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker pk = new BinaryPacker(); if (packID) pk.PackU32((uint)ID);
			PackMembers(ref pk);
			Data = pk.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_int64(memberAccountID);
		}
		public override void DefaultUnpack(byte[] UnpackData,bool unpackID)
		{
			BinaryUnpacker unpker = new BinaryUnpacker(UnpackData);
			if (unpackID) ID = (ProtocolID)unpker.GetU32();
			UnpackMembers(ref unpker);
			// Stores the unpacker's position after the last field read.
			UnpackedIndex = unpker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			memberAccountID = Unpacker.Get_int64();
		}
		public override string DefaultToString()
		{
			string p = base.DefaultToString();
			// When the base contributes text, it is wrapped as "{...}," ahead of the fields, which
			// is the shape DefaultParse looks for with its leading-brace check.
			if (p != "") p = "{" + p + "},";
			// A memberAccountID of 4096 prints as "1000,".
			p = p + memberAccountID.ToString("x") + ",";
			return p;
		}
		public override bool DefaultParse(ref string p)
		{
			if (p == "") return true;
			if (p[0] == '{')
			{
				string s2 = p.Substring(1);
				if (base.DefaultParse(ref s2))
				{
					int idx = s2.IndexOf("},");
					if (idx >= 0) p = s2.Substring(idx + 2);
				}
			}
			if (!ParseLong(ref p,ref memberAccountID)) return false;
			
			return true;
		}
	}
}
