/*
 * Converts one award record, keyed by uid and playerid, between the binary wire form and
 * comma-separated text. PackMembers and UnpackMembers share one binary order: two int64 values, a
 * byte, an int64, an int32 and a uint32. DefaultToString and DefaultParse share the same order for
 * text.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class DB_AWARD_RECORD: ProtocolBase
	{
        /// <summary>
        /// AwardType is stored as a plain byte, so values outside this enum pass through packing
        /// and parsing unchanged.
        /// </summary>
        public enum AWARD_TYPE:byte
        {
            LOGIN_MONTH = 101,
        };
		/// <summary>
		/// All fields are value types left at zero by the constructor, so no defaults are set for
		/// them.
		/// </summary>
		public long uid;
		public long playerid;
		public byte AwardType;
		public long UpdateTime;
		public int Count;
		public uint AwardID;
		public DB_AWARD_RECORD()
		{
			ID = ProtocolID.DB_AWARD_RECORD;
		}
		public static DB_AWARD_RECORD Load(byte[] UnpackData)
		{
			DB_AWARD_RECORD data = new DB_AWARD_RECORD();
			data.Unpack(UnpackData);
			return data;
		}
		public static DB_AWARD_RECORD Load(string p)
		{
			DB_AWARD_RECORD data = new DB_AWARD_RECORD();
			data.Parse(p);
			return data;
		}

		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			// The 32-bit ID prefix is optional; unpackID on the reading side must agree with it.
			if(packID == true) packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_int64(uid);
			packer.Pack_int64(playerid);
			packer.Pack_byte(AwardType);
			packer.Pack_int64(UpdateTime);
			packer.Pack_int32(Count);
			packer.Pack_uint32(AwardID);
		}
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if(unpackID == true) ID = (ProtocolID)Unpacker.GetU32();
			UnpackMembers(ref Unpacker);
			UnpackedIndex = Unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			uid = Unpacker.Get_int64();
			playerid = Unpacker.Get_int64();
			AwardType = Unpacker.Get_byte();
			UpdateTime = Unpacker.Get_int64();
			Count = Unpacker.Get_int32();
			AwardID = Unpacker.Get_uint32();
		}
		public override string DefaultToString()
		{
			string res = base.DefaultToString();
			if(res != "")
				res = ("{" + res + "},");
			// The 64-bit values print as lowercase hex, so a negative one prints as 16 hex digits,
			// e.g. -1 gives ffffffffffffffff.
			res = (res + "" + uid.ToString("x")+ ",");
			res = (res + "" + playerid.ToString("x")+ ",");
			res = (res + "" + AwardType.ToString("x")+ ",");
			res = (res + "" + UpdateTime.ToString("x")+ ",");
			res = (res + "" + Count.ToString("x")+ ",");
			res = (res + "" + AwardID.ToString("x")+ ",");
			return res;
		}
		public override bool DefaultParse(ref string p)
		{
			// Empty text succeeds without changing any field.
			if(p == "") return true;
			if(p[0] == '{')
			{                    
				string p2 = p.Substring(1);
				if(base.DefaultParse(ref p2) == true)
				{
					int n = p2.IndexOf("},");
					if(n >= 0)
						p = p2.Substring(n + 2);
				}
				
			}
			// Fields are read in printing order and reading stops at the first failure, leaving
			// the rest as they were.
			if(ParseLong(ref p, ref uid) == false) return false;
			if(ParseLong(ref p, ref playerid) == false) return false;
			if(ParseByte(ref p, ref AwardType) == false) return false;
			if(ParseLong(ref p, ref UpdateTime) == false) return false;
			if(ParseInt(ref p, ref Count) == false) return false;
			if(ParseUInt(ref p, ref AwardID) == false) return false;
			return true;
		}
	}
}//namespace TELRELIN.Network.Protocols.GameClient.GameServer
