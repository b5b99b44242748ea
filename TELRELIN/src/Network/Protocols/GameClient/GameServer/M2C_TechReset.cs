/*
 * Defines a message made up only of its constructor-set ID and any ProtocolBase members, with no
 * fields of its own. Its packed form with packID true is the 32-bit ID followed by base members.
 * Its text form is empty unless the base supplies text, and parsing reads nothing of its own.
 */
using System;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class M2C_TechReset : ProtocolBase
	{
		public M2C_TechReset() : base()
		{
			ID = ProtocolID.M2C_TechReset;

		}


		public static new M2C_TechReset Load(byte[] UnpackData)
		{
			M2C_TechReset protocol = new M2C_TechReset();
			protocol.Unpack(UnpackData);
			return protocol;
		}

		public static new M2C_TechReset Load(string p)
		{
            M2C_TechReset protocol = new M2C_TechReset();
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
			// The base call is all there is, so base members are the only thing written after any
			// ID.
			base.PackMembers(ref packer);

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

		}

		//返回逗号隔开的成员变量列表(外部默认支持结构体嵌套，最后几个成员变量会被加上{}，如果需要重写，解析时注意剔除掉{})
		public override string DefaultToString()
		{
			string pResult = base.DefaultToString();
			// With no base text the result is "", and no braces are added.
			if (pResult != "") pResult = "{" + pResult + "},";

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

			// Always returns true, because no fields of its own are left to parse.
			return true;
		}
	}
}
