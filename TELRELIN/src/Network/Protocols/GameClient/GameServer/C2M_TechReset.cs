/*
 * Defines a message that has no fields of its own, only the ID set in the constructor and whatever
 * ProtocolBase adds. Packed with packID true, it therefore consists of the 32-bit ID followed by
 * any base members. DefaultToString gives an empty string unless the base provides text, and
 * DefaultParse has nothing of its own to read.
 */
using System;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class C2M_TechReset : ProtocolBase
	{
		public C2M_TechReset() : base()
		{
			ID = ProtocolID.C2M_TechReset;

		}


		public static new C2M_TechReset Load(byte[] UnpackData)
		{
			C2M_TechReset protocol = new C2M_TechReset();
			protocol.Unpack(UnpackData);
			return protocol;
		}

		public static new C2M_TechReset Load(string p)
		{
            C2M_TechReset protocol = new C2M_TechReset();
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
			// Still calls the base so that any base-class members get packed; nothing is written
			// after them.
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
			// If the base returns "", the result stays "" and no braces are added.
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

			// Returns true no matter what happens above, because there are no fields of its own
			// left to parse.
			return true;
		}
	}
}
