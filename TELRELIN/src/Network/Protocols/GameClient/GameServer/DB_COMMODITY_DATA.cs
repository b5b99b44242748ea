/*
 * Holds one commodity entry: a cocID, an accountID, an unsigned xID and a purchased flag, with
 * matching binary and text conversions. The order cocID, accountID, xID, purchased is shared by
 * PackMembers, UnpackMembers, DefaultToString and DefaultParse, so all four must change together.
 * M2C_SetCocData carries arrays of these entries alongside DB_COC_DATA records.
 */
using System;
using TELRELIN.Network;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class DB_COMMODITY_DATA:ProtocolBase
	{
		public long cocID;
		public long accountID;
		public uint xID;
		public bool purchased;
		public DB_COMMODITY_DATA()
		{
			ID=ProtocolID.DB_COMMODITY_DATA;
		}
		public static DB_COMMODITY_DATA Load(byte[] UnpackData)
		{
			DB_COMMODITY_DATA result = new DB_COMMODITY_DATA();
			result.Unpack(UnpackData);
			return result;
		}

		public static DB_COMMODITY_DATA Load(string p)
		{
			DB_COMMODITY_DATA result = new DB_COMMODITY_DATA();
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
			packer.Pack_int64(cocID);
			packer.Pack_int64(accountID);
			packer.Pack_uint32(xID);
			packer.Pack_boolean(purchased);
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
			cocID = Unpacker.Get_int64();
			accountID = Unpacker.Get_int64();
			xID = Unpacker.Get_uint32();
			purchased = Unpacker.Get_boolean();
		}

		public override string DefaultToString()
		{
			string result = base.DefaultToString();
			if(result != "")
				result = "{" + result+"},";
			// Both long IDs print in lowercase hex; a cocID of 4096 appears as "1000,".
			result += cocID.ToString("x") + ",";
			result += accountID.ToString("x") + ",";
			result += xID.ToString("x") + ",";
			// The flag is written as a digit rather than True or False, so a purchased entry ends
			// with "1," and an unpurchased one with "0,".
			result += purchased ? "1," : "0,";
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
			if(!ParseLong(ref p,ref cocID))
					return false; 
			if(!ParseLong(ref p,ref accountID))
					return false; 
			if(!ParseUInt(ref p,ref xID))
					return false; 
			// ParseBool reads the flag last, so it has to follow the xID in the text.
			if(!ParseBool(ref p,ref purchased))
					return false; 
			return true;
		}
	}
}
