/*
 * Carries a single account id as one 64-bit integer after the base members, converted between a
 * binary buffer and hex comma text through the ProtocolBase hooks.
 */
using TELRELIN.Network;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class M2A_GuildGymRefueling : ProtocolBase
	{
		public long accountID;
		public M2A_GuildGymRefueling()
		{
			ID = ProtocolID.M2A_GuildGymRefueling;
		}
		/// <summary>
		/// Builds a fresh instance before unpacking, so no state from another message carries over;
		/// Load(string) does the same for Parse.
		/// </summary>
		public static M2A_GuildGymRefueling Load(byte[] UnpackData)
		{
			M2A_GuildGymRefueling pb = new M2A_GuildGymRefueling();
			pb.Unpack(UnpackData);
			return pb;
		}
		public static M2A_GuildGymRefueling Load(string p)
		{
			M2A_GuildGymRefueling pb = new M2A_GuildGymRefueling();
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
			packer.Pack_int64(accountID);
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
		}
		public override string DefaultToString()
		{
			string p = base.DefaultToString();
			if (p != "") p = "{" + p + "},";
			// ToString("x") of a negative long prints its two's-complement bits, so -1 appears as
			// "ffffffffffffffff,".
			p = p + accountID.ToString("x") + ",";
			return p;
		}
		public override bool DefaultParse(ref string p)
		{
			// An empty string returns true without touching accountID, leaving it at zero for a
			// freshly loaded instance.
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
			if (!ParseLong(ref p,ref accountID)) return false;
			
			return true;
		}
	}
}
