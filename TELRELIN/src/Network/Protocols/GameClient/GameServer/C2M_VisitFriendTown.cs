/*
 * Carries the FriendID of a town to visit, as one string field with binary and text forms. Load
 * creates an instance and fills it through the inherited Unpack or Parse. Base members are always
 * handled before pFriendID, both when packing and unpacking bytes and when formatting and parsing
 * text.
 */
using System;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class C2M_VisitFriendTown : ProtocolBase
	{
		public C2M_VisitFriendTown() : base()
		{
			ID = ProtocolID.C2M_VisitFriendTown;

		}

		/// <summary>
		/// Empty by default, not null.
		/// </summary>
		public string		pFriendID = "";		//访问目标FriendID

		public static new C2M_VisitFriendTown Load(byte[] UnpackData)
		{
			C2M_VisitFriendTown protocol = new C2M_VisitFriendTown();
			protocol.Unpack(UnpackData);
			return protocol;
		}

		public static new C2M_VisitFriendTown Load(string p)
		{
            C2M_VisitFriendTown protocol = new C2M_VisitFriendTown();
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

			// Written after the base members. UnpackMembers reads it back with Get_string at the
			// same position.
			packer.Pack_string(pFriendID);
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

			pFriendID = Unpacker.Get_string();
		}

		//返回逗号隔开的成员变量列表(外部默认支持结构体嵌套，最后几个成员变量会被加上{}，如果需要重写，解析时注意剔除掉{})
		public override string DefaultToString()
		{
			string pResult = base.DefaultToString();
			if (pResult != "") pResult = "{" + pResult + "},";

			// Appended unchanged with a trailing comma. For example, "f1" with no base text
			// produces "f1,".
			pResult += pFriendID + ",";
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

			// ParseString fills pFriendID from p. If it returns false, this method stops and
			// reports failure.
			if (!ParseString(ref p, ref pFriendID)) return false;

			return true;
		}
	}
}
