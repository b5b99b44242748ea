/*
 * Defines a message with no fields of its own. Its payload is only what ProtocolBase packs, so
 * with the ID prefix enabled the buffer holds that ID plus any base members.
 */
using TELRELIN.Network;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class C2M_GuildGymRefueling : ProtocolBase
	{
		/// <summary>
		/// Only sets the protocol ID; there is nothing else to initialise.
		/// </summary>
		public C2M_GuildGymRefueling()
		{
			ID = ProtocolID.C2M_GuildGymRefueling;
		}
		public static C2M_GuildGymRefueling Load(byte[] UnpackData)
		{
			C2M_GuildGymRefueling pb = new C2M_GuildGymRefueling();
			pb.Unpack(UnpackData);
			return pb;
		}
		public static C2M_GuildGymRefueling Load(string p)
		{
			C2M_GuildGymRefueling pb = new C2M_GuildGymRefueling();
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
		}
		public override string DefaultToString()
		{
			string p = base.DefaultToString();
			if (p != "") p = "{" + p + "},";
			// With an empty base string the whole text form is empty, and DefaultParse accepts an
			// empty string as success.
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
					// The remainder after "}," is kept in p, but nothing further is read from it.
					if (idx >= 0) p = s2.Substring(idx + 2);
				}
			}
			
			return true;
		}
	}
}
