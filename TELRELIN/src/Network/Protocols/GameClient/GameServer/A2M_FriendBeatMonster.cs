/*
 * Carries two id strings, pUserID and pFriendID, after the base fields: in binary through
 * PackMembers/UnpackMembers and as text through DefaultToString/DefaultParse.
 * M2A_FriendBeatMonster has the same two strings followed by a byte.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class A2M_FriendBeatMonster : ProtocolBase
	{

		public string pUserID = "";
		public string pFriendID = "";
		public A2M_FriendBeatMonster()
		{
			ID = ProtocolID.A2M_FriendBeatMonster;
		}

		public static A2M_FriendBeatMonster Load(byte[] UnpackData)
		{
			A2M_FriendBeatMonster p = new A2M_FriendBeatMonster();
			p.Unpack(UnpackData);
			return p;
		}
		public static A2M_FriendBeatMonster Load(string p)
		{
			A2M_FriendBeatMonster protocol = new A2M_FriendBeatMonster();
			protocol.Parse(p);
			return protocol;
		}

		override public void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID)
				packer.PackU32((UInt32)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}

		override public void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);

			// The strings follow the base fields in this order, and UnpackMembers reads them back
			// in the same order.
			packer.Pack_string(pUserID);
			packer.Pack_string(pFriendID);
		}

		override public void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			// The ID is read only when unpackID is true, and the members start right after it.
			if (unpackID)
				ID = (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			UnpackedIndex = unpacker.Index;
		}

		override public void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);

			pUserID = Unpacker.Get_string();
			pFriendID = Unpacker.Get_string();
		}

		/// <summary>
		/// With empty base text and ids "u1" and "f9", the result is "u1,f9,"; each field ends with
		/// its comma, the last one included.
		/// </summary>
		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != "")
                str = "{" + str + "},";
			str += pUserID + ",";
			str += pFriendID + ",";
			return str;
		}

		/// <summary>
		/// Returns false as soon as either string fails, leaving pUserID already set if only
		/// pFriendID failed.
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			if (p == "")
				return true;
			if (p[0] == '{')
			{
				string p1 = p.Substring(1);
				if (base.DefaultParse(ref p1))
				{
					int index = p1.IndexOf("},");
					if (index >= 0)
						p = p1.Substring(index + 2);
				}
			}

			if (!ParseString(ref p, ref pUserID))
				return false;
			if (!ParseString(ref p, ref pFriendID))
				return false;
			return true;
		}
	}
}
