/*
 * Carries three 64-bit values: an account id, a machine id and a hero id. They are written after
 * the base members in that order and read back in the same order. The text form prints each value
 * as lowercase hex followed by a comma, and DefaultParse consumes them one by one, so both pairs
 * of methods must be kept in step when a field is added or moved.
 */
using TELRELIN.Network;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class M2A_GuildSetGymMachine : ProtocolBase
	{
		public long accountID;
		public long machineID;
		public long heroID;
		public M2A_GuildSetGymMachine()
		{
			ID = ProtocolID.M2A_GuildSetGymMachine;
		}
		public static M2A_GuildSetGymMachine Load(byte[] UnpackData)
		{
			M2A_GuildSetGymMachine pb = new M2A_GuildSetGymMachine();
			pb.Unpack(UnpackData);
			return pb;
		}
		public static M2A_GuildSetGymMachine Load(string p)
		{
			M2A_GuildSetGymMachine pb = new M2A_GuildSetGymMachine();
			pb.Parse(p);
			return pb;
		}
		public override void DefaultPack(bool packID)
		{
			// Data is replaced on every call, so packing again after changing a field yields a
			// buffer with the new values.
			BinaryPacker pk = new BinaryPacker(); if (packID) pk.PackU32((uint)ID);
			PackMembers(ref pk);
			Data = pk.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_int64(accountID);
			packer.Pack_int64(machineID);
			packer.Pack_int64(heroID);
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
			machineID = Unpacker.Get_int64();
			heroID = Unpacker.Get_int64();
		}
		public override string DefaultToString()
		{
			string p = base.DefaultToString();
			if (p != "") p = "{" + p + "},";
			p = p + accountID.ToString("x") + ",";
			p = p + machineID.ToString("x") + ",";
			p = p + heroID.ToString("x") + ",";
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
			// A failure on any of the three fields returns false at once; for example, a bad
			// machineID leaves heroID unparsed.
			if (!ParseLong(ref p,ref accountID)) return false;
			if (!ParseLong(ref p,ref machineID)) return false;
			if (!ParseLong(ref p,ref heroID)) return false;
			
			return true;
		}
	}
}
