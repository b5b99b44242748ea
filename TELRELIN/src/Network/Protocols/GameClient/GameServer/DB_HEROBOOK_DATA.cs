/*
 * Converts one hero book entry, made of a hero number, a level and a signed 16-bit count, between
 * the binary wire form and comma-separated text. CreateHeroBook builds a starting entry. Binary
 * and text both follow the declaration order: hero, level, feeling.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class DB_HEROBOOK_DATA: ProtocolBase
	{
		public uint hero; 		//< 神将ID
		public byte level;		//< 等级
		public short feeling;		//< 觉悟点数
		public DB_HEROBOOK_DATA()
		{
			ID = ProtocolID.DB_HEROBOOK_DATA;
		}
		public static DB_HEROBOOK_DATA Load(byte[] UnpackData)
		{
			DB_HEROBOOK_DATA data = new DB_HEROBOOK_DATA();
			data.Unpack(UnpackData);
			return data;
		}
		public static DB_HEROBOOK_DATA Load(string p)
		{
			DB_HEROBOOK_DATA data = new DB_HEROBOOK_DATA();
			data.Parse(p);
			return data;
		}

		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			// unpackID on the reading side must match whether the ID was prefixed here.
			if(packID == true) packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_uint32(hero);
			packer.Pack_byte(level);
			// feeling is packed as int16 and read back with Get_int16, so its values stay in
			// -32768..32767.
			packer.Pack_int16(feeling);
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
			hero = Unpacker.Get_uint32();
			level = Unpacker.Get_byte();
			feeling = Unpacker.Get_int16();
		}
		public override string DefaultToString()
		{
			string res = base.DefaultToString();
			if(res != "")
				res = ("{" + res + "},");
			res = (res + "" + hero.ToString("x")+ ",");
			res = (res + "" + level.ToString("x")+ ",");
			// A short prints as lowercase hex of its 16 bits, e.g. -1 gives ffff.
			res = (res + "" + feeling.ToString("x")+ ",");
			return res;
		}
		public override bool DefaultParse(ref string p)
		{
			if(p == "") return true;
			// A {base}, prefix is skipped after the base parses it; otherwise p keeps the brace.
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
			if(ParseUInt(ref p, ref hero) == false) return false;
			if(ParseByte(ref p, ref level) == false) return false;
			if(ParseShort(ref p, ref feeling) == false) return false;
			return true;
		}
        /// <summary>
        /// Returns a new entry for hero h at level 1 with zero feeling; the constructor has already
        /// set its protocol ID.
        /// </summary>
        public static DB_HEROBOOK_DATA CreateHeroBook(uint h)
        {
            DB_HEROBOOK_DATA rt = new DB_HEROBOOK_DATA();
            rt.hero = h;
            rt.level = 1;
            rt.feeling = 0;
            return rt;
        }

	}
}//namespace TELRELIN.Network.Protocols.GameClient.GameServer
