/*
 * Carries one guild gym record and an array of gym machine records, the same pair as the matching
 * account-id message but without the account id in front. Packing writes the base members, then
 * the gym record as a nested protocol, then the machine array. Unpacking and both text methods
 * follow that same order.
 */
using TELRELIN.Network;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class M2C_GuildGymRefueling : ProtocolBase
	{
		/// <summary>
		/// DefaultToString calls ToString on this record directly, so it must not be null when the
		/// message is printed.
		/// </summary>
		public DB_GUILD_GYM_DATA dbGuildGymData = new DB_GUILD_GYM_DATA();
		public DB_GUILD_GYM_MACHINE_DATA[] dbGuildGymMachineDatas = new DB_GUILD_GYM_MACHINE_DATA[0];
		public M2C_GuildGymRefueling()
		{
			ID = ProtocolID.M2C_GuildGymRefueling;
		}
		public static M2C_GuildGymRefueling Load(byte[] UnpackData)
		{
			M2C_GuildGymRefueling pb = new M2C_GuildGymRefueling();
			pb.Unpack(UnpackData);
			return pb;
		}
		public static M2C_GuildGymRefueling Load(string p)
		{
			M2C_GuildGymRefueling pb = new M2C_GuildGymRefueling();
			pb.Parse(p);
			return pb;
		}
		public override void DefaultPack(bool packID)
		{
			// When packID is true the ID goes first, ahead of the base members, and a reader given
			// this buffer must then call DefaultUnpack with unpackID true.
			BinaryPacker pk = new BinaryPacker(); if (packID) pk.PackU32((uint)ID);
			PackMembers(ref pk);
			Data = pk.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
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
			dbGuildGymData = Unpacker.GetProtocolBase<DB_GUILD_GYM_DATA>(false);
			dbGuildGymMachineDatas = Unpacker.GetArray_ProtocolBase<DB_GUILD_GYM_MACHINE_DATA>();
		}
		public override string DefaultToString()
		{
			string p = base.DefaultToString();
			if (p != "") p = "{" + p + "},";
			p = p + "{" + dbGuildGymData.ToString() + "}" + ",";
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
			// Fails as soon as the gym record cannot be parsed, leaving the machine array
			// unchanged.
			if (!ParseProtocol<DB_GUILD_GYM_DATA>(ref p,out dbGuildGymData)) return false;
			if (!ParseArray<DB_GUILD_GYM_MACHINE_DATA>(ref p,out dbGuildGymMachineDatas)) return false;
			
			return true;
		}
	}
}
