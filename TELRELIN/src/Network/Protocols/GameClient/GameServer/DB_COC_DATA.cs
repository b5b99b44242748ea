/*
 * Holds one record of six fields (two long IDs, a type byte, two times and a refresh count) and
 * moves it between binary and text forms. PackMembers, UnpackMembers, DefaultToString and
 * DefaultParse all handle the fields in the same fixed order. Adding or reordering a field
 * therefore means changing all four methods together. M2C_SetCocData holds arrays of these
 * records.
 */
using System;
using System.Globalization;
using TELRELIN.Network;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class DB_COC_DATA:ProtocolBase
	{
		public long uniqueID;
		public long accountID;
		public byte typeValue;
		public System.DateTime autoRefreshTime;
		public int refreshCount;
		public System.DateTime updateRefreshCountTime;
		public DB_COC_DATA()
		{
			ID=ProtocolID.DB_COC_DATA;
		}
		public static DB_COC_DATA Load(byte[] UnpackData)
		{
			DB_COC_DATA result = new DB_COC_DATA();
			result.Unpack(UnpackData);
			return result;
		}

		public static DB_COC_DATA Load(string p)
		{
			DB_COC_DATA result = new DB_COC_DATA();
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
			packer.Pack_int64(uniqueID);
			packer.Pack_int64(accountID);
			packer.Pack_byte(typeValue);
			packer.Pack_datetime(autoRefreshTime);
			packer.Pack_int32(refreshCount);
			packer.Pack_datetime(updateRefreshCountTime);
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
			uniqueID = Unpacker.Get_int64();
			accountID = Unpacker.Get_int64();
			typeValue = Unpacker.Get_byte();
			autoRefreshTime = Unpacker.Get_datetime();
			refreshCount = Unpacker.Get_int32();
			updateRefreshCountTime = Unpacker.Get_datetime();
		}

		public override string DefaultToString()
		{
			string result = base.DefaultToString();
			if(result != "")
				result = "{" + result+"},";
			result += uniqueID.ToString("x") + ",";
			result += accountID.ToString("x") + ",";
			result += typeValue.ToString("x") + ",";
			// Times keep only whole seconds in 24-hour form, so a round trip through text drops
			// milliseconds. The "/" is the invariant culture's date separator.
			result += autoRefreshTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
			// The count is printed in hex. Because it is an int, a negative value shows in two's
			// complement, so -1 becomes "ffffffff,".
			result += refreshCount.ToString("x") + ",";
			result += updateRefreshCountTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
			return result;
		}

		public override bool DefaultParse(ref string p)
		{
			if(p == "")
				return true;
			// A leading brace marks a base-class section. After the base parser accepts it, p
			// moves past the first "}," and the six fields are read from the rest in the order
			// they were written.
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
			if(!ParseLong(ref p,ref uniqueID))
					return false; 
			if(!ParseLong(ref p,ref accountID))
					return false; 
			if(!ParseByte(ref p,ref typeValue))
					return false; 
			// For a text round trip to hold, ParseTime has to accept the "yyyy/MM/dd HH:mm:ss"
			// form that DefaultToString writes.
			if(!ParseTime(ref p,ref autoRefreshTime))
					return false; 
			if(!ParseInt(ref p,ref refreshCount))
					return false; 
			if(!ParseTime(ref p,ref updateRefreshCountTime))
					return false; 
			// Reaching this point means all six fields were read. An earlier failure returns false
			// with the fields before it already set.
			return true;
		}
	}
}
