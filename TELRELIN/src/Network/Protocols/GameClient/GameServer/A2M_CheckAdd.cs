/*
 * Carries a Friend record with login_id, Name, InviteID, Level, a Leader hero record, LoginTime
 * and the IsAgree and IsAdd flags. The binary pair PackMembers/UnpackMembers and the text pair
 * DefaultToString/DefaultParse share one field order after the base fields. Load picks the pair by
 * the type of its input.
 */
using System;
using System.Globalization;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class A2M_CheckAdd : ProtocolBase
	{
		public long login_id;
		/// <summary>
		/// Friend and Leader start as empty instances, so a new message can be packed or turned
		/// into text before they are set.
		/// </summary>
		public DB_FRIEND_DATA Friend = new DB_FRIEND_DATA();
		public string Name = "";
		public string InviteID = "";
		/// <summary>
		/// Starts at 1, not 0, until it is unpacked, parsed or assigned.
		/// </summary>
		public int Level = 1;
		public DB_HERO_DATA Leader = new DB_HERO_DATA();
		public DateTime LoginTime = DateTime.MinValue;
		public bool IsAgree = false;
		public bool IsAdd = false;

		public A2M_CheckAdd()
		{
			ID = ProtocolID.A2M_CheckAdd;
		}

		public static A2M_CheckAdd Load(byte[] UnpackData)
		{
			A2M_CheckAdd p = new A2M_CheckAdd();
			p.Unpack(UnpackData);
			return p;
		}
		public static A2M_CheckAdd Load(string p)
		{
			A2M_CheckAdd protocol = new A2M_CheckAdd();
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

			packer.Pack_int64(login_id);
			packer.PackProtocolBase(Friend, false);
			packer.Pack_string(Name);
			packer.Pack_string(InviteID);
			packer.Pack_int32(Level);
			packer.PackProtocolBase(Leader, false);
			packer.Pack_datetime(LoginTime);
			packer.Pack_boolean(IsAgree);
			packer.Pack_boolean(IsAdd);
		}

		override public void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)
				ID = (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			// UnpackedIndex ends at the unpacker's position after the last field, so a caller can
			// tell how much of UnpackData this message used.
			UnpackedIndex = unpacker.Index;
		}

		override public void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);

			login_id = Unpacker.Get_int64();
			Friend = Unpacker.GetProtocolBase<DB_FRIEND_DATA>(false);
			Name = Unpacker.Get_string();
			InviteID = Unpacker.Get_string();
			Level = Unpacker.Get_int32();
			Leader = Unpacker.GetProtocolBase<DB_HERO_DATA>(false);
			LoginTime = Unpacker.Get_datetime();
			IsAgree = Unpacker.Get_boolean();
			IsAdd = Unpacker.Get_boolean();
		}

		/// <summary>
		/// Level 10 gives "a,", and IsAgree true with IsAdd false ends the text with "1,0,"; nested
		/// records appear as "{...},".
		/// </summary>
		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != "")
                str = "{" + str + "},";
			str += login_id.ToString("x") + ",";
			str += "{" + Friend.ToString() + "},";
			str += Name + ",";
			str += InviteID + ",";
			str += Level.ToString("x") + ",";
			str += "{" + Leader.ToString() + "},";
			str += LoginTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
			str += IsAgree ? "1," : "0,";
			str += IsAdd ? "1," : "0,";
			return str;
		}

		public override bool DefaultParse(ref string p)
		{
			// Empty input counts as success and leaves every field at its current value.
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

			if (!ParseLong(ref p, ref login_id))
				return false;
			// ParseProtocol fills Friend through out, so a failed parse still replaces the
			// previous Friend.
			if (!ParseProtocol<DB_FRIEND_DATA>(ref p, out Friend))
				return false;
			if (!ParseString(ref p, ref Name))
				return false;
			if (!ParseString(ref p, ref InviteID))
				return false;
			if (!ParseInt(ref p, ref Level))
				return false;
			if (!ParseProtocol<DB_HERO_DATA>(ref p, out Leader))
				return false;
			if (!ParseTime(ref p, ref LoginTime))
				return false;
			if (!ParseBool(ref p, ref IsAgree))
				return false;
			if (!ParseBool(ref p, ref IsAdd))
				return false;
			return true;
		}
	}
}
