/*
 * Carries an array of M2C_DB_CHECKFRIEND_DATA records after the base fields. It is packed with
 * PackArray, read back with GetArray_ProtocolBase, printed with ArrayToString and parsed with
 * ParseArray.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class M2C_GetCheckFriend : ProtocolBase
	{
		/// <summary>
		/// Starts as an empty array rather than null, so a new message packs and prints with no
		/// entries.
		/// </summary>
		public M2C_DB_CHECKFRIEND_DATA[] CheckFriends = new M2C_DB_CHECKFRIEND_DATA[0];

		public M2C_GetCheckFriend()
		{
			ID = ProtocolID.M2C_GetCheckFriend;
		}

		public static M2C_GetCheckFriend Load(byte[] UnpackData)
		{
			M2C_GetCheckFriend p = new M2C_GetCheckFriend();
			p.Unpack(UnpackData);
			return p;
		}
		public static M2C_GetCheckFriend Load(string p)
		{
			M2C_GetCheckFriend protocol = new M2C_GetCheckFriend();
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

			// This is the only member after the base fields, and UnpackMembers reads it with the
			// matching array reader.
			packer.PackArray(CheckFriends);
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

			// Replaces the whole array; existing entries are not merged.
			CheckFriends = Unpacker.GetArray_ProtocolBase<M2C_DB_CHECKFRIEND_DATA>();
		}

		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != "")
                str = "{" + str + "},";
			// ArrayToString's text is followed by one comma, like every other field.
			str += ArrayToString(CheckFriends) + ",";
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

			// CheckFriends is assigned through out, so it changes even when parsing fails.
			if (!ParseArray<M2C_DB_CHECKFRIEND_DATA>(ref p, out CheckFriends))
				return false;
			return true;
		}
	}
}
