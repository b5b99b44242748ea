/*
 * Carries an account ID, a commodity XID and a nested DB_GUILD_MEMBER_DATA record, and converts
 * them to and from a binary buffer and a comma-separated text form. The static Load overloads
 * build an empty instance and fill it through Unpack or Parse. DefaultPack and DefaultUnpack wrap
 * PackMembers and UnpackMembers, which must keep the same field order. DefaultToString and
 * DefaultParse mirror each other in the same way for text.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class A2M_DeductGuildCurrency:ProtocolBase
	{
		public long accountID;
		public uint commodityXID;
		/// <summary>
		/// Starts as an empty record, so the field is not null before unpacking. UnpackMembers and
		/// DefaultParse replace the instance rather than filling it.
		/// </summary>
		public DB_GUILD_MEMBER_DATA dbGuildMemberData = new DB_GUILD_MEMBER_DATA();
		public A2M_DeductGuildCurrency()
		{
			ID=ProtocolID.A2M_DeductGuildCurrency;
		}
		public static A2M_DeductGuildCurrency Load(byte[] UnpackData)
		{
			A2M_DeductGuildCurrency result = new A2M_DeductGuildCurrency();
			result.Unpack(UnpackData);
			return result;
		}

		public static A2M_DeductGuildCurrency Load(string p)
		{
			A2M_DeductGuildCurrency result = new A2M_DeductGuildCurrency();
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
			packer.Pack_int64(accountID);
			packer.Pack_uint32(commodityXID);
			// The nested record is written with the same false flag that UnpackMembers passes when
			// reading it back, so both ends agree on its layout.
			packer.PackProtocolBase(dbGuildMemberData,false);
		}
		
		public override void DefaultUnpack(byte[] UnpackData,bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if(unpackID)
				ID = (ProtocolID)Unpacker.GetU32();
			UnpackMembers(ref Unpacker);
			// UnpackedIndex takes the unpacker's position after the last member has been read.
			UnpackedIndex = Unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			accountID = Unpacker.Get_int64();
			commodityXID = Unpacker.Get_uint32();
			dbGuildMemberData = Unpacker.GetProtocolBase<DB_GUILD_MEMBER_DATA>(false);
		}

		public override string DefaultToString()
		{
			string result = base.DefaultToString();
			if(result != "")
				result = "{" + result+"},";
			result += accountID.ToString("x") + ",";
			result += commodityXID.ToString("x") + ",";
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
			// A failed field parse returns false at once, leaving the fields before it already
			// set.
			if(!ParseLong(ref p,ref accountID))
					return false; 
			if(!ParseUInt(ref p,ref commodityXID))
					return false; 
			if(!ParseProtocol<DB_GUILD_MEMBER_DATA>(ref p,out dbGuildMemberData))
					return false; 
			return true;
		}
	}
}
