/*
 * Carries ten arrays (names, invite IDs, level and type bytes, login times, hero, equipment and
 * friend records, and two more string lists) and converts them to and from bytes and text. Each
 * array is packed, unpacked, printed and parsed in the same fixed order, so a change to one method
 * must be copied to the other three. Each array is handled separately, and nothing here checks
 * that their lengths agree or links an entry in one to an entry in another.
 */
using System;
using TELRELIN.Network;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class M2C_RequestMate:ProtocolBase
	{
		/// <summary>
		/// Every array starts empty rather than null, so a fresh instance has an empty array in
		/// each of the ten fields.
		/// </summary>
		public string[] pName = new string[0];
		public string[] pInviteID = new string[0];
		public byte[] cLevel = new byte[0];
		public byte[] cType = new byte[0];
		public long[] lLoginTime = new long[0];
		public DB_HERO_DATA[] HeroData = new DB_HERO_DATA[0];
		public DB_EQUIP_DATA[] EquipData = new DB_EQUIP_DATA[0];
		public DB_FRIEND_DATA[] Friends = new DB_FRIEND_DATA[0];
		public string[] DelFriends = new string[0];
		public string[] UsedAssisters = new string[0];
		public M2C_RequestMate()
		{
			ID=ProtocolID.M2C_RequestMate;
		}
		public static M2C_RequestMate Load(byte[] UnpackData)
		{
			M2C_RequestMate result = new M2C_RequestMate();
			result.Unpack(UnpackData);
			return result;
		}

		public static M2C_RequestMate Load(string p)
		{
			M2C_RequestMate result = new M2C_RequestMate();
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
			// PackArray is called once per field. The reader in UnpackMembers must use the
			// matching typed getter at the same position, or every later array is read from the
			// wrong place.
			packer.PackArray(pName);
			packer.PackArray(pInviteID);
			packer.PackArray(cLevel);
			packer.PackArray(cType);
			packer.PackArray(lLoginTime);
			packer.PackArray(HeroData);
			packer.PackArray(EquipData);
			packer.PackArray(Friends);
			packer.PackArray(DelFriends);
			packer.PackArray(UsedAssisters);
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
			pName = Unpacker.GetArray_string();
			pInviteID = Unpacker.GetArray_string();
			cLevel = Unpacker.GetArray_byte();
			cType = Unpacker.GetArray_byte();
			lLoginTime = Unpacker.GetArray_int64();
			// The three record arrays use the generic getter with the element type named, matching
			// the record arrays packed in PackMembers.
			HeroData = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
			EquipData = Unpacker.GetArray_ProtocolBase<DB_EQUIP_DATA>();
			Friends = Unpacker.GetArray_ProtocolBase<DB_FRIEND_DATA>();
			DelFriends = Unpacker.GetArray_string();
			UsedAssisters = Unpacker.GetArray_string();
		}

		public override string DefaultToString()
		{
			string result = base.DefaultToString();
			if(result != "")
				result = "{" + result+"},";
			// Each array's text is followed by its own comma, so ten separators follow the base
			// section.
			result += ArrayToString(pName) + ",";
			result += ArrayToString(pInviteID) + ",";
			result += ArrayToString(cLevel) + ",";
			result += ArrayToString(cType) + ",";
			result += ArrayToString(lLoginTime) + ",";
			result += ArrayToString(HeroData) + ",";
			result += ArrayToString(EquipData) + ",";
			result += ArrayToString(Friends) + ",";
			result += ArrayToString(DelFriends) + ",";
			result += ArrayToString(UsedAssisters) + ",";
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
			// ParseArray uses out parameters, so each call replaces its field. A failure returns
			// false at once, leaving the earlier arrays replaced and the later ones untouched.
			if(!ParseArray(ref p,out pName))
					return false; 
			if(!ParseArray(ref p,out pInviteID))
					return false; 
			if(!ParseArray(ref p,out cLevel))
					return false; 
			if(!ParseArray(ref p,out cType))
					return false; 
			if(!ParseArray(ref p,out lLoginTime))
					return false; 
			if(!ParseArray<DB_HERO_DATA>(ref p,out HeroData))
					return false; 
			if(!ParseArray<DB_EQUIP_DATA>(ref p,out EquipData))
					return false; 
			if(!ParseArray<DB_FRIEND_DATA>(ref p,out Friends))
					return false; 
			if(!ParseArray(ref p,out DelFriends))
					return false; 
			if(!ParseArray(ref p,out UsedAssisters))
					return false; 
			return true;
		}
	}
}
