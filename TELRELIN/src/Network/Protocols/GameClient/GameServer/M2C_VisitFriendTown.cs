/*
 * Carries two strings and a one-byte level, with binary and text forms. Packing, unpacking,
 * formatting and parsing all handle them in the order stInviteID, stName, bLevel, after any base
 * members. Load creates an instance and fills it through the inherited Unpack or Parse.
 */
using System;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class M2C_VisitFriendTown : ProtocolBase
	{
		public M2C_VisitFriendTown() : base()
		{
			ID = ProtocolID.M2C_VisitFriendTown;

		}

		public string		stInviteID = "";		//InviteID
		public string		stName = "";		//昵称
		/// <summary>
		/// Stored as one byte, so the level can only range from 0 to 255.
		/// </summary>
		public byte			bLevel = 0;		//等级

		public static new M2C_VisitFriendTown Load(byte[] UnpackData)
		{
			M2C_VisitFriendTown protocol = new M2C_VisitFriendTown();
			protocol.Unpack(UnpackData);
			return protocol;
		}

		public static new M2C_VisitFriendTown Load(string p)
		{
            M2C_VisitFriendTown protocol = new M2C_VisitFriendTown();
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

			// Layout after the base members: two strings followed by a byte, read back by
			// UnpackMembers in the same order.
			packer.Pack_string(stInviteID);
			packer.Pack_string(stName);
			packer.Pack_byte(bLevel);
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

			stInviteID	= Unpacker.Get_string();
			stName		= Unpacker.Get_string();
			bLevel		= Unpacker.Get_byte();
		}

		//返回逗号隔开的成员变量列表(外部默认支持结构体嵌套，最后几个成员变量会被加上{}，如果需要重写，解析时注意剔除掉{})
		public override string DefaultToString()
		{
			string pResult = base.DefaultToString();
			if (pResult != "") pResult = "{" + pResult + "},";

			// The strings go in unchanged and the byte goes in as hex. For example, stInviteID
			// "x1", stName "y" and bLevel 12 produce "x1,y,c,".
			pResult += stInviteID + ",";
			pResult += stName + ",";
			pResult += bLevel.ToString("x") + ",";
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

			// Stops at the first failure, so a bad name leaves bLevel with its previous value.
			if (!ParseString(ref p, ref stInviteID)) return false;
			if (!ParseString(ref p, ref stName)) return false;
			if (!ParseByte(ref p, ref bLevel)) return false;

			return true;
		}
	}
}
