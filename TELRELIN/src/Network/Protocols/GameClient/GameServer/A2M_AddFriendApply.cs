/*
 * Carries one friend-request record in binary and in text form: login_id, EndPointID, a success
 * flag, the invite_id, invitee_id and invite_name strings, a level, a Leader hero record, a login
 * time and pMsg. PackMembers and UnpackMembers write and read these fields after the base fields
 * in one fixed order. DefaultToString and DefaultParse use the same order as comma-terminated
 * text. The two Load methods build an instance from a buffer or from a string.
 */
using System;
using System.Globalization;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class A2M_AddFriendApply : ProtocolBase
	{
		public long login_id;
		public ulong EndPointID;
		public bool IsSucced = false;
		public string invite_id = "";
		public string invitee_id = "";
		public string invite_name = "";
		public int invite_level;
		/// <summary>
		/// Has no initializer, so a new message holds null here until it is assigned, unpacked or
		/// parsed; DefaultToString needs it set, because it calls Leader.ToString() directly.
		/// </summary>
		public DB_HERO_DATA Leader;
		public DateTime invite_loginTime = DateTime.MinValue;
		public string pMsg = "";

		public A2M_AddFriendApply()
		{
			ID = ProtocolID.A2M_AddFriendApply;
		}

		public static A2M_AddFriendApply Load(byte[] UnpackData)
		{
			A2M_AddFriendApply p = new A2M_AddFriendApply();
			p.Unpack(UnpackData);
			return p;
		}
		public static A2M_AddFriendApply Load(string p)
		{
			A2M_AddFriendApply protocol = new A2M_AddFriendApply();
			protocol.Parse(p);
			return protocol;
		}

		/// <summary>
		/// A buffer packed with packID true must be unpacked with unpackID true, or every field
		/// after the ID is read from the wrong place.
		/// </summary>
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

			// This order is the wire layout and must match UnpackMembers field for field; a new
			// field goes at the same position there and in DefaultToString and DefaultParse.
			packer.Pack_int64(login_id);
			packer.Pack_uint64(EndPointID);
			packer.Pack_boolean(IsSucced);
			packer.Pack_string(invite_id);
			packer.Pack_string(invitee_id);
			packer.Pack_string(invite_name);
			packer.Pack_int32(invite_level);
			packer.PackProtocolBase(Leader, false);
			packer.Pack_datetime(invite_loginTime);
			packer.Pack_string(pMsg);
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

			login_id = Unpacker.Get_int64();
			EndPointID = Unpacker.Get_uint64();
			IsSucced = Unpacker.Get_boolean();
			invite_id = Unpacker.Get_string();
			invitee_id = Unpacker.Get_string();
			invite_name = Unpacker.Get_string();
			invite_level = Unpacker.Get_int32();
			Leader = Unpacker.GetProtocolBase<DB_HERO_DATA>(false);
			invite_loginTime = Unpacker.Get_datetime();
			pMsg = Unpacker.Get_string();
		}

		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != "")
                str = "{" + str + "},";
			str += login_id.ToString("x") + ",";
			str += EndPointID.ToString("x") + ",";
			str += IsSucced ? "1," : "0,";
			str += invite_id + ",";
			str += invitee_id + ",";
			str += invite_name + ",";
			str += invite_level.ToString("x") + ",";
			str += "{" + Leader.ToString() + "},";
			// Invariant culture keeps the separators fixed, and the pattern keeps whole seconds
			// only, so a time read back from text can differ from the one packed by less than a
			// second.
			str += invite_loginTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
			str += pMsg + ",";
			return str;
		}

		public override bool DefaultParse(ref string p)
		{
			if (p == "")
				return true;
			// A leading brace marks base-class text: the base parses a copy without the brace,
			// then p moves past the first "}," left in that copy; if the base fails or no "},"
			// remains, p keeps its brace.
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

			if (!ParseLong(ref p, ref login_id))
				return false;
			if (!ParseULong(ref p, ref EndPointID))
				return false;
			if (!ParseBool(ref p, ref IsSucced))
				return false;
			if (!ParseString(ref p, ref invite_id))
				return false;
			if (!ParseString(ref p, ref invitee_id))
				return false;
			if (!ParseString(ref p, ref invite_name))
				return false;
			if (!ParseInt(ref p, ref invite_level))
				return false;
			// Leader is an out argument, so it is overwritten even when this call returns false.
			if (!ParseProtocol<DB_HERO_DATA>(ref p, out Leader))
				return false;
			if (!ParseTime(ref p, ref invite_loginTime))
				return false;
			if (!ParseString(ref p, ref pMsg))
				return false;
			return true;
		}
	}
}
