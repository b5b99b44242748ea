/*
 * Carries one research command made of a type byte and a 32-bit level. The nested TechType enum
 * gives names to the values of the type byte. Packing, unpacking, formatting and parsing all
 * handle cType and then uLevel, after any base members. C2M_TechLevelUp carries arrays of this
 * type.
 */
using System;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class TechCmd : ProtocolBase
	{
		public TechCmd() : base()
		{
			ID = ProtocolID.TechCmd;

		}
        /// <summary>
        /// Backed by byte, so its values cast directly to and from cType. None is 0, which matches
        /// cType's default.
        /// </summary>
        public enum TechType : byte//enum 作为常量
        {
            None = 0,
            Atk = 1,//攻击力研究
            Def = 2,//防御力研究
            Money = 3,//资源收益研究
            Exp = 4,//经验收益研究
        }
		/// <summary>
		/// Stored as a raw byte, so a value outside TechType, such as 7, still packs and parses
		/// unchanged.
		/// </summary>
		public byte		cType;		//研究类型，对应TechType
		public uint		uLevel;		//基地中实验室的等级

		public static new TechCmd Load(byte[] UnpackData)
		{
			TechCmd protocol = new TechCmd();
			protocol.Unpack(UnpackData);
			return protocol;
		}

		public static new TechCmd Load(string p)
		{
            TechCmd protocol = new TechCmd();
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

			// Layout after the base members: one byte followed by a uint32, read back by
			// UnpackMembers in the same order.
			packer.Pack_byte(cType);
			packer.Pack_uint32(uLevel);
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

			cType = Unpacker.Get_byte();
			uLevel = Unpacker.Get_uint32();
		}

		//返回逗号隔开的成员变量列表(外部默认支持结构体嵌套，最后几个成员变量会被加上{}，如果需要重写，解析时注意剔除掉{})
		public override string DefaultToString()
		{
			string pResult = base.DefaultToString();
			if (pResult != "") pResult = "{" + pResult + "},";

			// Both values are written in hex. For example, cType 4 and uLevel 20 produce "4,14,".
			pResult += cType.ToString("x") + ",";
			pResult += uLevel.ToString("x") + ",";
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

			// If cType fails to parse, the method returns false before uLevel is read.
			if (!ParseByte(ref p, ref cType)) return false;
			if (!ParseUInt(ref p, ref uLevel)) return false;

			return true;
		}
	}
}
