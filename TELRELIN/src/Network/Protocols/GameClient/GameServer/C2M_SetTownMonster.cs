/*
 * Carries a single FriendID string, with both a binary form and a comma-separated text form. Load
 * creates an instance and fills it through the inherited Unpack or Parse. PackMembers and
 * UnpackMembers first handle the base-class fields and then the string, so the two methods must
 * keep the same order. DefaultToString and DefaultParse follow the same sequence for text: base
 * fields in braces, then the string.
 */
using System;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class C2M_SetTownMonster : ProtocolBase
	{
		public C2M_SetTownMonster() : base()
		{
			ID = ProtocolID.C2M_SetTownMonster;

		}

		/// <summary>
		/// Starts as an empty string rather than null, so a new instance always has something to
		/// pack and format.
		/// </summary>
		public string		stFriendID = "";		//本家FriendID

		public static new C2M_SetTownMonster Load(byte[] UnpackData)
		{
			C2M_SetTownMonster protocol = new C2M_SetTownMonster();
			protocol.Unpack(UnpackData);
			return protocol;
		}

		public static new C2M_SetTownMonster Load(string p)
		{
            C2M_SetTownMonster protocol = new C2M_SetTownMonster();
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

			packer.Pack_string(stFriendID);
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

			stFriendID = Unpacker.Get_string();
		}

		//返回逗号隔开的成员变量列表(外部默认支持结构体嵌套，最后几个成员变量会被加上{}，如果需要重写，解析时注意剔除掉{})
		public override string DefaultToString()
		{
			string pResult = base.DefaultToString();
			if (pResult != "") pResult = "{" + pResult + "},";

			// The string is appended as it is, followed by a comma. For example, "abc" produces
			// "abc,".
			pResult += stFriendID + ",";
			return pResult;
		}

		//能够接受上面DefaultToString方法得到的字符串，思路是一样的，请参考
		public override bool DefaultParse(ref string p)
		{
			if (p == "") return true;

			// A leading brace marks base-class fields. After a successful base parse, p becomes
			// the text following the first "}," that remains in tmp. p moves only when the base
			// parse succeeds and that closer is found.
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

			if (!ParseString(ref p, ref stFriendID)) return false;

			return true;
		}
	}
}
