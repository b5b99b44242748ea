/*
 * Carries two 64-bit account ids, accountID followed by memberAccountID, through binary packing
 * and the comma-separated text form. Both ids share one type, so a swap in the read or write order
 * would pass the compiler and silently exchange them.
 */
using TELRELIN.Network;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class M2A_GetGuildMemberGymData : ProtocolBase
	{
		public long accountID;
		public long memberAccountID;
		public M2A_GetGuildMemberGymData()
		{
			ID = ProtocolID.M2A_GetGuildMemberGymData;
		}
		public static M2A_GetGuildMemberGymData Load(byte[] UnpackData)
		{
			M2A_GetGuildMemberGymData pb = new M2A_GetGuildMemberGymData();
			pb.Unpack(UnpackData);
			return pb;
		}
		public static M2A_GetGuildMemberGymData Load(string p)
		{
			M2A_GetGuildMemberGymData pb = new M2A_GetGuildMemberGymData();
			pb.Parse(p);
			return pb;
		}
		public override void DefaultPack(bool packID)
		{
			// The layout is the ID if requested, then the base members, then accountID, then
			// memberAccountID.
			BinaryPacker pk = new BinaryPacker(); if (packID) pk.PackU32((uint)ID);
			PackMembers(ref pk);
			Data = pk.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_int64(accountID);
			packer.Pack_int64(memberAccountID);
		}
		public override void DefaultUnpack(byte[] UnpackData,bool unpackID)
		{
			BinaryUnpacker unpker = new BinaryUnpacker(UnpackData);
			if (unpackID) ID = (ProtocolID)unpker.GetU32();
			UnpackMembers(ref unpker);
			UnpackedIndex = unpker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			accountID = Unpacker.Get_int64();
			memberAccountID = Unpacker.Get_int64();
		}
		public override string DefaultToString()
		{
			string p = base.DefaultToString();
			if (p != "") p = "{" + p + "},";
			// With accountID 1 and memberAccountID 42, the field part reads "1,2a,".
			p = p + accountID.ToString("x") + ",";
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
			// memberAccountID is parsed only if accountID parsed successfully; otherwise it keeps
			// its earlier value.
			if (!ParseLong(ref p,ref accountID)) return false;
			if (!ParseLong(ref p,ref memberAccountID)) return false;
			
			return true;
		}
	}
}
