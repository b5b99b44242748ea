/*
 * Holds a record of four numbers: two 64-bit IDs, a 32-bit tech ID and a one-byte level. Load
 * creates an instance and fills it through the inherited Unpack or Parse. Packing, unpacking,
 * formatting and parsing all handle the fields in the order lTID, lAID, uTechID, cLevel, after any
 * base members. Every one of those methods must keep that order, or the fields will be read into
 * the wrong slots.
 */
using System;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class DB_TECH_DATA : ProtocolBase
	{
		public DB_TECH_DATA() : base()
		{
			ID = ProtocolID.DB_TECH_DATA;

		}

		public long			lTID;		//物品ID
		public long			lAID;		//玩家ID
		public uint			uTechID;	//技能ID
		/// <summary>
		/// Stored as one byte, so the level can only range from 0 to 255.
		/// </summary>
		public byte			cLevel;		//技能等级

		public static new DB_TECH_DATA Load(byte[] UnpackData)
		{
			DB_TECH_DATA protocol = new DB_TECH_DATA();
			protocol.Unpack(UnpackData);
			return protocol;
		}

		public static new DB_TECH_DATA Load(string p)
		{
            DB_TECH_DATA protocol = new DB_TECH_DATA();
			protocol.Parse(p);
			return protocol;
		}

		//以下是默认实现，可以自己重写(全部重写的时候请去掉default前缀)，重写PackMembers和UnpackMembers的时候请使用基类方法
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) packer.PackU32((uint)ID);

			PackMembers(ref packer);
			
			Data = packer.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);

			// This sequence sets the byte layout after the base members: int64, int64, uint32,
			// then one byte.
			packer.Pack_int64(lTID);
			packer.Pack_int64(lAID);
			packer.Pack_uint32(uTechID);
			packer.Pack_byte(cLevel);
		}

		//AssumeID 由其他协议解包的时候设置成false
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) ID = (ProtocolID)unpacker.GetU32();

			UnpackMembers(ref unpacker);

			UnpackedIndex = unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);

			lTID		= Unpacker.Get_int64();
			lAID		= Unpacker.Get_int64();
			uTechID		= Unpacker.Get_uint32();
			cLevel		= Unpacker.Get_byte();
		}

		//返回逗号隔开的成员变量列表(外部默认支持结构体嵌套，最后几个成员变量会被加上{}，如果需要重写，解析时注意剔除掉{})
		public override string DefaultToString()
		{
			string pResult = base.DefaultToString();
			if (pResult != "") pResult = "{" + pResult + "},";

			// Every field is written in hex. For example, lTID 16, lAID 1, uTechID 10 and cLevel 3
			// produce "10,1,a,3,".
			pResult += lTID.ToString("x") + ",";
			pResult += lAID.ToString("x") + ",";
			pResult += uTechID.ToString("x") + ",";
			pResult += cLevel.ToString("x") + ",";
			return pResult;
		}

		//能够接受上面DefaultToString方法得到的字符串，思路是一样的，请参考
		public override bool DefaultParse(ref string p)
		{
			if (p == "") return true;

			if(p[0] == '{')
			{
				string tmp = p.Substring(1);
				if (base.DefaultParse(ref tmp))
				{
					int idx = tmp.IndexOf("},");
					if(idx >= 0)
						p = tmp.Substring(idx + 2);
				}
			}

			// Parsing stops at the first field that fails, and the fields after it keep their
			// previous values.
			if (!ParseLong(ref p, ref lTID)) return false;
			if (!ParseLong(ref p, ref lAID)) return false;
			if (!ParseUInt(ref p, ref uTechID)) return false;
			if (!ParseByte(ref p, ref cLevel)) return false;

			return true;
		}
	}
}
