/*
 * Carries an account id, two hero ids, an experience amount and an array of gym machine records,
 * packed as four 64-bit integers followed by the array. Load builds an instance and calls the base
 * Unpack or Parse, and DefaultPack fills Data from PackMembers. The four longs sit back to back
 * with no tags, so their order in PackMembers, UnpackMembers, DefaultToString and DefaultParse
 * must stay identical or values land in the wrong field.
 */
using TELRELIN.Network;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class A2M_GuildSetGymMachine : ProtocolBase
	{
		public long accountID;
		public long currentHeroID;
		public long previousHeroID;
		public long addExp;
		public DB_GUILD_GYM_MACHINE_DATA[] dbGuildGymMachineDatas = new DB_GUILD_GYM_MACHINE_DATA[0];
		public A2M_GuildSetGymMachine()
		{
			ID = ProtocolID.A2M_GuildSetGymMachine;
		}
		public static A2M_GuildSetGymMachine Load(byte[] UnpackData)
		{
			A2M_GuildSetGymMachine pb = new A2M_GuildSetGymMachine();
			pb.Unpack(UnpackData);
			return pb;
		}
		public static A2M_GuildSetGymMachine Load(string p)
		{
			A2M_GuildSetGymMachine pb = new A2M_GuildSetGymMachine();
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
			packer.Pack_int64(currentHeroID);
			packer.Pack_int64(previousHeroID);
			packer.Pack_int64(addExp);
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
			currentHeroID = Unpacker.Get_int64();
			previousHeroID = Unpacker.Get_int64();
			addExp = Unpacker.Get_int64();
			dbGuildGymMachineDatas = Unpacker.GetArray_ProtocolBase<DB_GUILD_GYM_MACHINE_DATA>();
		}
		public override string DefaultToString()
		{
			string p = base.DefaultToString();
			if (p != "") p = "{" + p + "},";
			// Each long is written as lowercase hex plus a comma. For example, accountID 255,
			// currentHeroID 16, previousHeroID 0 and addExp 10 give "ff,10,0,a," before the array.
			p = p + accountID.ToString("x") + ",";
			p = p + currentHeroID.ToString("x") + ",";
			p = p + previousHeroID.ToString("x") + ",";
			p = p + addExp.ToString("x") + ",";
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
			// Parsing stops at the first field that fails and returns false. Fields before it keep
			// their newly parsed values, and later ones keep what they held.
			if (!ParseLong(ref p,ref accountID)) return false;
			if (!ParseLong(ref p,ref currentHeroID)) return false;
			if (!ParseLong(ref p,ref previousHeroID)) return false;
			if (!ParseLong(ref p,ref addExp)) return false;
			if (!ParseArray<DB_GUILD_GYM_MACHINE_DATA>(ref p,out dbGuildGymMachineDatas)) return false;
			
			return true;
		}
	}
}
