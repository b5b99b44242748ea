/*
 * Carries one guild gym record, an array of gym machine records and an array of hero records, with
 * no account id. The binary and text forms list them in that order: the gym record as a nested
 * protocol, then the two arrays. Load(byte[]) and Load(string) build an instance and call the base
 * Unpack or Parse.
 */
using TELRELIN.Network;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class M2C_GetGuildMemberGymData : ProtocolBase
	{
		public DB_GUILD_GYM_DATA dbGuildGymData = new DB_GUILD_GYM_DATA();
		public DB_GUILD_GYM_MACHINE_DATA[] dbGuildGymMachineDatas = new DB_GUILD_GYM_MACHINE_DATA[0];
		/// <summary>
		/// Starts empty rather than null, so a message with no heroes set still has an array to
		/// pass to PackArray and ArrayToString.
		/// </summary>
		public DB_HERO_DATA[] dbHeroDatas = new DB_HERO_DATA[0];
		public M2C_GetGuildMemberGymData()
		{
			ID = ProtocolID.M2C_GetGuildMemberGymData;
		}
		public static M2C_GetGuildMemberGymData Load(byte[] UnpackData)
		{
			M2C_GetGuildMemberGymData pb = new M2C_GetGuildMemberGymData();
			pb.Unpack(UnpackData);
			return pb;
		}
		public static M2C_GetGuildMemberGymData Load(string p)
		{
			M2C_GetGuildMemberGymData pb = new M2C_GetGuildMemberGymData();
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
			// The false flag here must match the false passed to GetProtocolBase in UnpackMembers,
			// since both sides must agree on how the nested record is laid out.
			packer.PackProtocolBase(dbGuildGymData, false);
			packer.PackArray(dbGuildGymMachineDatas);
			packer.PackArray(dbHeroDatas);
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
			dbGuildGymData = Unpacker.GetProtocolBase<DB_GUILD_GYM_DATA>(false);
			dbGuildGymMachineDatas = Unpacker.GetArray_ProtocolBase<DB_GUILD_GYM_MACHINE_DATA>();
			dbHeroDatas = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
		}
		public override string DefaultToString()
		{
			string p = base.DefaultToString();
			if (p != "") p = "{" + p + "},";
			// The gym record is wrapped in its own braces, so a record printing as "a,b," appears
			// as "{a,b,},".
			p = p + "{" + dbGuildGymData.ToString() + "}" + ",";
			p = p + ArrayToString(dbGuildGymMachineDatas) + ",";
			p = p + ArrayToString(dbHeroDatas) + ",";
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
			if (!ParseProtocol<DB_GUILD_GYM_DATA>(ref p,out dbGuildGymData)) return false;
			if (!ParseArray<DB_GUILD_GYM_MACHINE_DATA>(ref p,out dbGuildGymMachineDatas)) return false;
			if (!ParseArray<DB_HERO_DATA>(ref p,out dbHeroDatas)) return false;
			
			return true;
		}
	}
}
