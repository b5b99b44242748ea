/*
 * Carries one nested DB_GUILD_MEMBER_DATA record and nothing else beyond the base members. The
 * record is packed and unpacked with a false flag on both sides. In text it is wrapped as "{...},"
 * so that DefaultParse can hand the braced section to ParseProtocol. The field starts as a new
 * empty record, so it is not null on a fresh instance.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class M2C_DeductGuildCurrency:ProtocolBase
	{
		public DB_GUILD_MEMBER_DATA dbGuildMemberData = new DB_GUILD_MEMBER_DATA();
		public M2C_DeductGuildCurrency()
		{
			ID=ProtocolID.M2C_DeductGuildCurrency;
		}
		public static M2C_DeductGuildCurrency Load(byte[] UnpackData)
		{
			M2C_DeductGuildCurrency result = new M2C_DeductGuildCurrency();
			result.Unpack(UnpackData);
			return result;
		}

		public static M2C_DeductGuildCurrency Load(string p)
		{
			M2C_DeductGuildCurrency result = new M2C_DeductGuildCurrency();
			result.Parse(p);
			return result;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID)
				packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.PackProtocolBase(dbGuildMemberData,false);
		}
		
		public override void DefaultUnpack(byte[] UnpackData,bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if(unpackID)
				ID = (ProtocolID)Unpacker.GetU32();
			UnpackMembers(ref Unpacker);
			UnpackedIndex = Unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			// Unpacking assigns the record returned by the unpacker in place of the one created at
			// construction.
			dbGuildMemberData = Unpacker.GetProtocolBase<DB_GUILD_MEMBER_DATA>(false);
		}

		public override string DefaultToString()
		{
			string result = base.DefaultToString();
			if(result != "")
				result = "{" + result+"},";
			// The nested record's own ToString output goes between the braces, and the comma after
			// the closing brace separates it from anything that follows.
			result += "{" + dbGuildMemberData.ToString() + "},";
			return result;
		}

		public override bool DefaultParse(ref string p)
		{
			if(p == "")
				return true;
			if(p[0]=='{')
			{
				string ps = p.Substring(1);
				if(base.DefaultParse(ref ps))
				{
					int index = ps.IndexOf("},");
					if(index >= 0)
						p = ps.Substring(index + 2);
				}
			}
			if(!ParseProtocol<DB_GUILD_MEMBER_DATA>(ref p,out dbGuildMemberData))
					return false; 
			return true;
		}
	}
}
