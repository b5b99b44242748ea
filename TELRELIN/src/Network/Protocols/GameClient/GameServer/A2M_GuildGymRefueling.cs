/*
 * Carries the same three fields as the gym-data message beside it: an account id, one guild gym
 * record and an array of gym machine records. Its constructor sets a different protocol ID, which
 * is all that tells the two messages apart. Binary packing writes the base members and then the
 * fields in declaration order, unpacking reads them back in that same order, and the text form
 * follows that order too.
 */
using TELRELIN.Network;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class A2M_GuildGymRefueling : ProtocolBase
	{
		public long accountID;
		public DB_GUILD_GYM_DATA dbGuildGymData = new DB_GUILD_GYM_DATA();
		public DB_GUILD_GYM_MACHINE_DATA[] dbGuildGymMachineDatas = new DB_GUILD_GYM_MACHINE_DATA[0];
		public A2M_GuildGymRefueling()
		{
			ID = ProtocolID.A2M_GuildGymRefueling;
		}
		public static A2M_GuildGymRefueling Load(byte[] UnpackData)
		{
			A2M_GuildGymRefueling pb = new A2M_GuildGymRefueling();
			pb.Unpack(UnpackData);
			return pb;
		}
		public static A2M_GuildGymRefueling Load(string p)
		{
			A2M_GuildGymRefueling pb = new A2M_GuildGymRefueling();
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
			packer.PackProtocolBase(dbGuildGymData, false);
			packer.PackArray(dbGuildGymMachineDatas);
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
			dbGuildGymData = Unpacker.GetProtocolBase<DB_GUILD_GYM_DATA>(false);
			dbGuildGymMachineDatas = Unpacker.GetArray_ProtocolBase<DB_GUILD_GYM_MACHINE_DATA>();
		}
		public override string DefaultToString()
		{
			string p = base.DefaultToString();
			if (p != "") p = "{" + p + "},";
			p = p + accountID.ToString("x") + ",";
			p = p + "{" + dbGuildGymData.ToString() + "}" + ",";
			p = p + ArrayToString(dbGuildGymMachineDatas) + ",";
			return p;
		}
		public override bool DefaultParse(ref string p)
		{
			// An empty string counts as success and leaves every field at its initial value: zero,
			// the fresh gym record and an empty machine array.
			if (p == "") return true;
			// A leading brace marks the base-class part written by DefaultToString. The base
			// parses a copy, and on success the text after the first "}," becomes the rest to
			// parse.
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
			if (!ParseProtocol<DB_GUILD_GYM_DATA>(ref p,out dbGuildGymData)) return false;
			if (!ParseArray<DB_GUILD_GYM_MACHINE_DATA>(ref p,out dbGuildGymMachineDatas)) return false;
			
			return true;
		}
	}
}
