/*
 * Carries an array of hero records followed by an array of gym machine records, with no scalar
 * fields. The hero array comes first in every path: PackMembers, UnpackMembers, DefaultToString
 * and DefaultParse. Reversing the order in only one of them would make each side read the other's
 * array type.
 */
using TELRELIN.Network;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class M2C_GuildSetGymMachine : ProtocolBase
	{
		/// <summary>
		/// Both arrays start empty, so a freshly built message has two empty arrays to pack and
		/// print.
		/// </summary>
		public DB_HERO_DATA[] dbHeroDatas = new DB_HERO_DATA[0];
		public DB_GUILD_GYM_MACHINE_DATA[] dbGuildGymMachineDatas = new DB_GUILD_GYM_MACHINE_DATA[0];
		public M2C_GuildSetGymMachine()
		{
			ID = ProtocolID.M2C_GuildSetGymMachine;
		}
		public static M2C_GuildSetGymMachine Load(byte[] UnpackData)
		{
			M2C_GuildSetGymMachine pb = new M2C_GuildSetGymMachine();
			pb.Unpack(UnpackData);
			return pb;
		}
		public static M2C_GuildSetGymMachine Load(string p)
		{
			M2C_GuildSetGymMachine pb = new M2C_GuildSetGymMachine();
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
			packer.PackArray(dbHeroDatas);
			packer.PackArray(dbGuildGymMachineDatas);
		}
		public override void DefaultUnpack(byte[] UnpackData,bool unpackID)
		{
			BinaryUnpacker unpker = new BinaryUnpacker(UnpackData);
			if (unpackID) ID = (ProtocolID)unpker.GetU32();
			UnpackMembers(ref unpker);
			// Stores the unpacker's position after the machine array, the last field read.
			UnpackedIndex = unpker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			dbHeroDatas = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
			dbGuildGymMachineDatas = Unpacker.GetArray_ProtocolBase<DB_GUILD_GYM_MACHINE_DATA>();
		}
		public override string DefaultToString()
		{
			string p = base.DefaultToString();
			if (p != "") p = "{" + p + "},";
			// Each array's text from ArrayToString gets its own trailing comma.
			p = p + ArrayToString(dbHeroDatas) + ",";
			p = p + ArrayToString(dbGuildGymMachineDatas) + ",";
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
			// The machine array is parsed only from the text left after the hero array.
			if (!ParseArray<DB_HERO_DATA>(ref p,out dbHeroDatas)) return false;
			if (!ParseArray<DB_GUILD_GYM_MACHINE_DATA>(ref p,out dbGuildGymMachineDatas)) return false;
			
			return true;
		}
	}
}
