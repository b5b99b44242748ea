/*
 * Carries a DB_FRIEND_DATA array and a 64-bit lSystemTime after the base fields. Both the binary
 * and the text form put FriendList first and lSystemTime second, the reverse of the declaration
 * order.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class M2C_GetFriend : ProtocolBase
	{
		/// <summary>
		/// Declared first but written and read after FriendList; only the pack and parse order
		/// matters for the data.
		/// </summary>
		public long lSystemTime;
		/// <summary>
		/// Empty rather than null by default, so a new message carries zero friends.
		/// </summary>
		public DB_FRIEND_DATA[] FriendList = new DB_FRIEND_DATA[0];

		public M2C_GetFriend()
		{
			ID = ProtocolID.M2C_GetFriend;
		}

		public static M2C_GetFriend Load(byte[] UnpackData)
		{
			M2C_GetFriend p = new M2C_GetFriend();
			p.Unpack(UnpackData);
			return p;
		}
		public static M2C_GetFriend Load(string p)
		{
			M2C_GetFriend protocol = new M2C_GetFriend();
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

			// UnpackMembers reads in this same order, array first and then the time.
			packer.PackArray(FriendList);
			packer.Pack_int64(lSystemTime);
		}

		override public void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)
				ID = (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			UnpackedIndex = unpacker.Index;
		}

		override public void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);

			FriendList = Unpacker.GetArray_ProtocolBase<DB_FRIEND_DATA>();
			lSystemTime = Unpacker.Get_int64();
		}

		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != "")
                str = "{" + str + "},";
			str += ArrayToString(FriendList) + ",";
			// Printed as lowercase hex, so 1000 becomes "3e8,".
			str += lSystemTime.ToString("x") + ",";
			return str;
		}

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

			// The array must parse before the time is tried; a failure here leaves FriendList
			// replaced and lSystemTime unchanged.
			if (!ParseArray<DB_FRIEND_DATA>(ref p, out FriendList))
				return false;
			if (!ParseLong(ref p, ref lSystemTime))
				return false;
			return true;
		}
	}
}
