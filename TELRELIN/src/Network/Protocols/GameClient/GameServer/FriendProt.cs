/*
 * Defines the friend-feature messages: friend records, friend-ID search requests and replies, and
 * add-friend applications. Each is a ProtocolBase subclass with public fields and two encodings: a
 * binary one written by PackMembers and read by UnpackMembers, and a comma-separated text one
 * written by DefaultToString and read by DefaultParse. In every class those four methods visit the
 * fields in one shared order, with base fields first. Adding, removing or moving a field therefore
 * means editing all four together. Nested records (DB_HERO_DATA, M2C_DB_CHECKFRIEND_DATA) are
 * written and read with the same false flag on both sides and wrapped in braces in text.
 */
using System;
using System.Globalization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// One friend entry: names and IDs for the user and the friend, level, a type byte, the
	/// friend's leader hero and three timestamps. The field order here is not the wire order;
	/// PackMembers defines that order.
	/// </summary>
	public class DB_FRIEND_DATA : ProtocolBase
    {
		/// <summary>
		/// The string fields start as "" rather than null, so DefaultToString on a fresh instance
		/// prints empty text for them.
		/// </summary>
		public string pUserName = "";
		public string pUserID = "";
		public string pFriendName = "";
		public string pFriendID = "";
		/// <summary>
		/// Written first on the wire and in text, ahead of the names, even though it is declared
		/// after them.
		/// </summary>
		public long lUniqueID = 0;
		public int iLevel = 0;
		/// <summary>
		/// DateTime.MinValue marks "not set"; it round-trips through the binary form, and the text
		/// form prints it with the date format noted in DefaultToString.
		/// </summary>
		public DateTime lLoginTime = DateTime.MinValue;
		public byte Type = 0;
		public DateTime ColdTime = DateTime.MinValue;
		/// <summary>
		/// Created eagerly so DefaultToString can call Leader.ToString() on a fresh instance;
		/// UnpackMembers and DefaultParse replace this object rather than filling it in.
		/// </summary>
		public DB_HERO_DATA Leader = new DB_HERO_DATA();
		public DateTime lUserSendTime = DateTime.MinValue;

		public DB_FRIEND_DATA()
		{
			ID = ProtocolID.DB_FRIEND_DATA;
		}

		/// <summary>
		/// Builds a fresh instance and hands the bytes to the base Unpack entry point; nothing
		/// about the outcome is checked here.
		/// </summary>
		public static DB_FRIEND_DATA Load(byte[] UnpackData)
		{
			DB_FRIEND_DATA cDB_FRIEND_DATA = new DB_FRIEND_DATA();
			cDB_FRIEND_DATA.Unpack(UnpackData);
			return cDB_FRIEND_DATA;
		}

		/// <summary>
		/// Text counterpart of the byte overload; whatever Parse reports is discarded, so a caller
		/// gets the object even if parsing stopped part way.
		/// </summary>
		public static DB_FRIEND_DATA Load(string p)
		{
			DB_FRIEND_DATA cDB_FRIEND_DATA = new DB_FRIEND_DATA();
			cDB_FRIEND_DATA.Parse(p);
			return cDB_FRIEND_DATA;
		}

		/// <summary>
		/// When packID is true the message ID goes first as an unsigned 32-bit value, and the
		/// unpack side must be called with unpackID set to match. Otherwise the fields start at
		/// offset zero.
		/// </summary>
		public override void DefaultPack(bool packID)
		{
			BinaryPacker binaryPacker = new BinaryPacker();
			if (packID)
			{
				binaryPacker.PackU32((uint)ID);
			}
			// Fills the packer with base fields, then this class's fields, in the shared order.
			PackMembers(ref binaryPacker);
			// The finished bytes are stored in Data on the instance rather than returned.
			Data = binaryPacker.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
			// Base fields must come first, because UnpackMembers reads them first; reordering
			// either side shifts every later field.
			base.PackMembers(ref packer);
			packer.Pack_int64(lUniqueID);
			packer.Pack_string(pUserName);
			packer.Pack_string(pUserID);
			packer.Pack_string(pFriendName);
			packer.Pack_string(pFriendID);
			packer.Pack_int32(iLevel);
			packer.Pack_byte(Type);
			// The leader hero is nested inline, with no length prefix visible here, so its own
			// field layout must also match GetProtocolBase on the reading side.
			packer.PackProtocolBase(Leader, false);
			// The three timestamps follow the nested hero, matching UnpackMembers, which reads
			// them only after the hero is consumed.
			packer.Pack_datetime(lLoginTime);
			packer.Pack_datetime(ColdTime);
			packer.Pack_datetime(lUserSendTime);
		}

		/// <summary>
		/// Mirror of DefaultPack: the ID is read only when unpackID is true, so the flag must match
		/// the one used when packing.
		/// </summary>
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker binaryUnpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)
			{
				ID = (ProtocolID)binaryUnpacker.GetU32();
			}
			UnpackMembers(ref binaryUnpacker);
			// Records how far the unpacker advanced, so a caller holding a larger buffer can tell
			// where this message's bytes ended.
			UnpackedIndex = binaryUnpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			lUniqueID = Unpacker.Get_int64();
			pUserName = Unpacker.Get_string();
			pUserID = Unpacker.Get_string();
			pFriendName = Unpacker.Get_string();
			pFriendID = Unpacker.Get_string();
			iLevel = Unpacker.Get_int32();
			Type = Unpacker.Get_byte();
			// Replaces the Leader object with a newly read one, using the same false flag as
			// PackProtocolBase above.
			Leader = Unpacker.GetProtocolBase<DB_HERO_DATA>(false);
			lLoginTime = Unpacker.Get_datetime();
			ColdTime = Unpacker.Get_datetime();
			lUserSendTime = Unpacker.Get_datetime();
		}

		/// <summary>
		/// Builds the text form: an optional "{base}," block, then every field followed by a comma,
		/// in the same order as the binary form.
		/// </summary>
		public override string DefaultToString()
		{
			string text = base.DefaultToString();
			// An empty base text adds no braces at all. DefaultParse copes with both cases by
			// checking only whether the text starts with '{'.
			if (text != "")
			{
				text = "{" + text + "},";
			}
			// Numbers are written in lowercase hex without a prefix. For example, lUniqueID 255
			// gives "ff". A negative value prints its two's-complement digits, so -1 as a long
			// gives "ffffffffffffffff".
			text = text + lUniqueID.ToString("x") + ",";
			text = text + pUserName + ",";
			text = text + pUserID + ",";
			text = text + pFriendName + ",";
			text = text + pFriendID + ",";
			text = text + iLevel.ToString("x") + ",";
			// The byte prints in hex as well, so Type 10 appears as "a".
			text = text + Type.ToString("x") + ",";
			// The nested hero's own text sits inside braces, followed by a comma, like the base
			// block.
			text = text + "{" + Leader.ToString() + "},";
			// The invariant culture keeps "/" as the date separator,
			// and seconds are the finest unit kept, so fractions of a second are lost in the text
			// form. DateTime.MinValue prints as 0001/01/01 00:00:00 with "/" as the separator.
			text = text + lLoginTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
			text = text + ColdTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
			return text + lUserSendTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
		}

		/// <summary>
		/// Reads fields back in the order DefaultToString wrote them. Each Parse helper takes p by
		/// ref and is expected to consume its field. The method returns false at the first field
		/// that fails, leaving earlier fields already assigned.
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			// Empty input counts as success and leaves every field at its current value.
			if (p == "")
			{
				return true;
			}
			// A leading brace marks the base block. The brace is dropped, the base parser reads
			// from the remainder, and on success the text is cut after the first "}," found.
			if (p[0] == '{')
			{
				string p2 = p.Substring(1);
				if (base.DefaultParse(ref p2))
				{
					// Worked example: p = "{abc},ff,..." gives p2 = "abc},ff,...", num = 3, and p
					// becomes "ff,...". The search takes the first "}," in p2, wherever it lies.
					int num = p2.IndexOf("},");
					if (num >= 0)
					{
						// p is updated only when the base parse succeeded and "}," was found;
						// otherwise p keeps its leading brace for the field parsers below.
						p = p2.Substring(num + 2);
					}
				}
			}
			if (!ProtocolBase.ParseLong(ref p, ref lUniqueID))
			{
				return false;
			}
			if (!ProtocolBase.ParseString(ref p, ref pUserName))
			{
				return false;
			}
			if (!ProtocolBase.ParseString(ref p, ref pUserID))
			{
				return false;
			}
			if (!ProtocolBase.ParseString(ref p, ref pFriendName))
			{
				return false;
			}
			if (!ProtocolBase.ParseString(ref p, ref pFriendID))
			{
				return false;
			}
			if (!ProtocolBase.ParseInt(ref p, ref iLevel))
			{
				return false;
			}
			if (!ProtocolBase.ParseByte(ref p, ref Type))
			{
				return false;
			}
			// Because Leader is passed as out, the method must assign it before returning, so
			// Leader is replaced even on the false path.
			if (!ProtocolBase.ParseProtocol<DB_HERO_DATA>(ref p, out Leader))
			{
				return false;
			}
			// The times are parsed last, after the nested hero, matching the text layout written
			// by DefaultToString.
			if (!ProtocolBase.ParseTime(ref p, ref lLoginTime))
			{
				return false;
			}
			if (!ProtocolBase.ParseTime(ref p, ref ColdTime))
			{
				return false;
			}
			if (!ProtocolBase.ParseTime(ref p, ref lUserSendTime))
			{
				return false;
			}
			return true;
		}
	}
	/// <summary>
	/// Friend-request record nested inside M2C_AddFriendApply. Its layout differs from
	/// DB_FRIEND_DATA: the login time comes before the type byte, and the hero comes last.
	/// </summary>
	public class M2C_DB_CHECKFRIEND_DATA : ProtocolBase
    {
		/// <summary>
		/// Unlike the string fields, the numeric fields here rely on the language default of 0
		/// rather than an explicit initializer.
		/// </summary>
		public long lUniqueID;
		public string InviteID = "";
		public string InviteeID = "";
		public string InviteName = "";
		public int InviteLevel;
		/// <summary>
		/// One timestamp only; it follows InviteLevel and precedes Type on the wire and in text.
		/// </summary>
		public DateTime InviteLoginTime = DateTime.MinValue;
		public byte Type;
		/// <summary>
		/// Allocated up front so DefaultToString never meets a null leader on a fresh instance.
		/// </summary>
		public DB_HERO_DATA InviteLeader = new DB_HERO_DATA();

		public M2C_DB_CHECKFRIEND_DATA()
		{
			ID = ProtocolID.M2C_DB_CHECKFRIEND_DATA;
		}

		public static M2C_DB_CHECKFRIEND_DATA Load(byte[] UnpackData)
		{
			M2C_DB_CHECKFRIEND_DATA m2C_DB_CHECKFRIEND_DATA = new M2C_DB_CHECKFRIEND_DATA();
			m2C_DB_CHECKFRIEND_DATA.Unpack(UnpackData);
			return m2C_DB_CHECKFRIEND_DATA;
		}

		public static M2C_DB_CHECKFRIEND_DATA Load(string p)
		{
			M2C_DB_CHECKFRIEND_DATA m2C_DB_CHECKFRIEND_DATA = new M2C_DB_CHECKFRIEND_DATA();
			m2C_DB_CHECKFRIEND_DATA.Parse(p);
			return m2C_DB_CHECKFRIEND_DATA;
		}

		public override void DefaultPack(bool packID)
		{
			BinaryPacker binaryPacker = new BinaryPacker();
			if (packID)
			{
				binaryPacker.PackU32((uint)ID);
			}
			PackMembers(ref binaryPacker);
			Data = binaryPacker.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			// Same order as UnpackMembers and DefaultParse: ID, three strings, level, login time,
			// type, then the nested hero.
			packer.Pack_int64(lUniqueID);
			packer.Pack_string(InviteID);
			packer.Pack_string(InviteeID);
			packer.Pack_string(InviteName);
			packer.Pack_int32(InviteLevel);
			packer.Pack_datetime(InviteLoginTime);
			packer.Pack_byte(Type);
			// The nested hero is the last field, so UnpackedIndex after unpacking points just past
			// the hero's bytes.
			packer.PackProtocolBase(InviteLeader, false);
		}

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker binaryUnpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)
			{
				ID = (ProtocolID)binaryUnpacker.GetU32();
			}
			UnpackMembers(ref binaryUnpacker);
			UnpackedIndex = binaryUnpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			lUniqueID = Unpacker.Get_int64();
			InviteID = Unpacker.Get_string();
			InviteeID = Unpacker.Get_string();
			InviteName = Unpacker.Get_string();
			InviteLevel = Unpacker.Get_int32();
			InviteLoginTime = Unpacker.Get_datetime();
			Type = Unpacker.Get_byte();
			InviteLeader = Unpacker.GetProtocolBase<DB_HERO_DATA>(false);
		}

		public override string DefaultToString()
		{
			string text = base.DefaultToString();
			if (text != "")
			{
				text = "{" + text + "},";
			}
			text = text + lUniqueID.ToString("x") + ",";
			text = text + InviteID + ",";
			text = text + InviteeID + ",";
			text = text + InviteName + ",";
			text = text + InviteLevel.ToString("x") + ",";
			// Same invariant-culture, whole-second format as the friend record, so sub-second
			// precision is lost in text but kept in the binary form.
			text = text + InviteLoginTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
			text = text + Type.ToString("x") + ",";
			// The nested hero text is wrapped in braces and followed by a comma, so the whole
			// string ends with "},".
			return text + "{" + InviteLeader.ToString() + "},";
		}

		public override bool DefaultParse(ref string p)
		{
			if (p == "")
			{
				return true;
			}
			if (p[0] == '{')
			{
				string p2 = p.Substring(1);
				if (base.DefaultParse(ref p2))
				{
					int num = p2.IndexOf("},");
					if (num >= 0)
					{
						p = p2.Substring(num + 2);
					}
				}
			}
			if (!ProtocolBase.ParseLong(ref p, ref lUniqueID))
			{
				return false;
			}
			if (!ProtocolBase.ParseString(ref p, ref InviteID))
			{
				return false;
			}
			if (!ProtocolBase.ParseString(ref p, ref InviteeID))
			{
				return false;
			}
			if (!ProtocolBase.ParseString(ref p, ref InviteName))
			{
				return false;
			}
			if (!ProtocolBase.ParseInt(ref p, ref InviteLevel))
			{
				return false;
			}
			if (!ProtocolBase.ParseTime(ref p, ref InviteLoginTime))
			{
				return false;
			}
			if (!ProtocolBase.ParseByte(ref p, ref Type))
			{
				return false;
			}
			// Replaces InviteLeader through the out parameter, even when the parse fails.
			if (!ProtocolBase.ParseProtocol<DB_HERO_DATA>(ref p, out InviteLeader))
			{
				return false;
			}
			return true;
		}
	}
	/// <summary>
	/// Search request carrying a single ID string.
	/// </summary>
	public class C2M_FriendIDSearch : ProtocolBase
    {
		/// <summary>
		/// This field has no initializer, so it stays null until it is set or unpacked.
		/// Concatenation in DefaultToString prints null as empty text.
		/// </summary>
		public string pInviteId;

		public C2M_FriendIDSearch()
		{
			ID = ProtocolID.C2M_FriendIDSearch;
		}

		public static C2M_FriendIDSearch Load(byte[] UnpackData)
		{
			C2M_FriendIDSearch c2M_FriendIDSearch = new C2M_FriendIDSearch();
			c2M_FriendIDSearch.Unpack(UnpackData);
			return c2M_FriendIDSearch;
		}

		public static C2M_FriendIDSearch Load(string p)
		{
			C2M_FriendIDSearch c2M_FriendIDSearch = new C2M_FriendIDSearch();
			c2M_FriendIDSearch.Parse(p);
			return c2M_FriendIDSearch;
		}

		public override void DefaultPack(bool packID)
		{
			BinaryPacker binaryPacker = new BinaryPacker();
			if (packID)
			{
				binaryPacker.PackU32((uint)ID);
			}
			PackMembers(ref binaryPacker);
			Data = binaryPacker.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_string(pInviteId);
		}

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker binaryUnpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)
			{
				ID = (ProtocolID)binaryUnpacker.GetU32();
			}
			UnpackMembers(ref binaryUnpacker);
			UnpackedIndex = binaryUnpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			pInviteId = Unpacker.Get_string();
		}

		public override string DefaultToString()
		{
			string text = base.DefaultToString();
			if (text != "")
			{
				text = "{" + text + "},";
			}
			// With an empty base block and pInviteId "abc", the text is just "abc,".
			return text + pInviteId + ",";
		}

		public override bool DefaultParse(ref string p)
		{
			if (p == "")
			{
				return true;
			}
			if (p[0] == '{')
			{
				string p2 = p.Substring(1);
				if (base.DefaultParse(ref p2))
				{
					int num = p2.IndexOf("},");
					if (num >= 0)
					{
						p = p2.Substring(num + 2);
					}
				}
			}
			// Only one field, so a successful string parse is the whole result.
			if (!ProtocolBase.ParseString(ref p, ref pInviteId))
			{
				return false;
			}
			return true;
		}
	}
	/// <summary>
	/// Search reply: name, level, ID, login time and leader hero, in that order on the wire and in
	/// text.
	/// </summary>
	public class M2C_FriendIDSearch : ProtocolBase
    {
		public string name = "";
		public int level = 0;
		public string invite_id = "";
		public DateTime login_time = DateTime.MinValue;
		/// <summary>
		/// Allocated eagerly for the same reason as in the friend record; replaced on unpack and on
		/// parse.
		/// </summary>
		public DB_HERO_DATA Leader = new DB_HERO_DATA();

		public M2C_FriendIDSearch()
		{
			ID = ProtocolID.M2C_FriendIDSearch;
		}

		public static M2C_FriendIDSearch Load(byte[] UnpackData)
		{
			M2C_FriendIDSearch m2C_FriendIDSearch = new M2C_FriendIDSearch();
			m2C_FriendIDSearch.Unpack(UnpackData);
			return m2C_FriendIDSearch;
		}

		public static M2C_FriendIDSearch Load(string p)
		{
			M2C_FriendIDSearch m2C_FriendIDSearch = new M2C_FriendIDSearch();
			m2C_FriendIDSearch.Parse(p);
			return m2C_FriendIDSearch;
		}

		public override void DefaultPack(bool packID)
		{
			BinaryPacker binaryPacker = new BinaryPacker();
			if (packID)
			{
				binaryPacker.PackU32((uint)ID);
			}
			PackMembers(ref binaryPacker);
			Data = binaryPacker.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_string(name);
			packer.Pack_int32(level);
			packer.Pack_string(invite_id);
			// The date sits between the ID string and the nested hero; GetProtocolBase on the
			// reading side assumes this position.
			packer.Pack_datetime(login_time);
			packer.PackProtocolBase(Leader, false);
		}

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker binaryUnpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)
			{
				ID = (ProtocolID)binaryUnpacker.GetU32();
			}
			UnpackMembers(ref binaryUnpacker);
			UnpackedIndex = binaryUnpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			name = Unpacker.Get_string();
			level = Unpacker.Get_int32();
			invite_id = Unpacker.Get_string();
			login_time = Unpacker.Get_datetime();
			Leader = Unpacker.GetProtocolBase<DB_HERO_DATA>(false);
		}

		public override string DefaultToString()
		{
			string text = base.DefaultToString();
			if (text != "")
			{
				text = "{" + text + "},";
			}
			text = text + name + ",";
			text = text + level.ToString("x") + ",";
			text = text + invite_id + ",";
			// Same whole-second invariant-culture date format used throughout the file.
			text = text + login_time.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
			return text + "{" + Leader.ToString() + "},";
		}

		public override bool DefaultParse(ref string p)
		{
			if (p == "")
			{
				return true;
			}
			if (p[0] == '{')
			{
				string p2 = p.Substring(1);
				if (base.DefaultParse(ref p2))
				{
					int num = p2.IndexOf("},");
					if (num >= 0)
					{
						p = p2.Substring(num + 2);
					}
				}
			}
			if (!ProtocolBase.ParseString(ref p, ref name))
			{
				return false;
			}
			if (!ProtocolBase.ParseInt(ref p, ref level))
			{
				return false;
			}
			if (!ProtocolBase.ParseString(ref p, ref invite_id))
			{
				return false;
			}
			if (!ProtocolBase.ParseTime(ref p, ref login_time))
			{
				return false;
			}
			// Last field; on failure Leader has still been reassigned through the out parameter.
			if (!ProtocolBase.ParseProtocol<DB_HERO_DATA>(ref p, out Leader))
			{
				return false;
			}
			return true;
		}
	}
	/// <summary>
	/// Search request extended with login_id and EndPointID, both placed before the search ID
	/// string.
	/// </summary>
	public class M2A_FriendIDSearch : ProtocolBase
    {
		public long login_id;
		/// <summary>
		/// Unsigned 64-bit; it is packed with Pack_uint64 and parsed with ParseULong, unlike the
		/// signed login_id beside it.
		/// </summary>
		public ulong EndPointID;
		public string pInviteId;

		public M2A_FriendIDSearch()
		{
			ID = ProtocolID.M2A_FriendIDSearch;
		}

		public static M2A_FriendIDSearch Load(byte[] UnpackData)
		{
			M2A_FriendIDSearch m2A_FriendIDSearch = new M2A_FriendIDSearch();
			m2A_FriendIDSearch.Unpack(UnpackData);
			return m2A_FriendIDSearch;
		}

		public static M2A_FriendIDSearch Load(string p)
		{
			M2A_FriendIDSearch m2A_FriendIDSearch = new M2A_FriendIDSearch();
			m2A_FriendIDSearch.Parse(p);
			return m2A_FriendIDSearch;
		}

		public override void DefaultPack(bool packID)
		{
			BinaryPacker binaryPacker = new BinaryPacker();
			if (packID)
			{
				binaryPacker.PackU32((uint)ID);
			}
			PackMembers(ref binaryPacker);
			Data = binaryPacker.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_int64(login_id);
			// The signed and unsigned 64-bit writers must pair with Get_int64 and Get_uint64 in
			// the same positions.
			packer.Pack_uint64(EndPointID);
			packer.Pack_string(pInviteId);
		}

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker binaryUnpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)
			{
				ID = (ProtocolID)binaryUnpacker.GetU32();
			}
			UnpackMembers(ref binaryUnpacker);
			UnpackedIndex = binaryUnpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			login_id = Unpacker.Get_int64();
			EndPointID = Unpacker.Get_uint64();
			pInviteId = Unpacker.Get_string();
		}

		public override string DefaultToString()
		{
			string text = base.DefaultToString();
			if (text != "")
			{
				text = "{" + text + "},";
			}
			text = text + login_id.ToString("x") + ",";
			// Written in hex like login_id. ulong has no sign, so the largest value prints as
			// sixteen 'f' digits.
			text = text + EndPointID.ToString("x") + ",";
			return text + pInviteId + ",";
		}

		public override bool DefaultParse(ref string p)
		{
			if (p == "")
			{
				return true;
			}
			if (p[0] == '{')
			{
				string p2 = p.Substring(1);
				if (base.DefaultParse(ref p2))
				{
					int num = p2.IndexOf("},");
					if (num >= 0)
					{
						p = p2.Substring(num + 2);
					}
				}
			}
			if (!ProtocolBase.ParseLong(ref p, ref login_id))
			{
				return false;
			}
			// Must use the unsigned parser to match the ulong field and its hex text.
			if (!ProtocolBase.ParseULong(ref p, ref EndPointID))
			{
				return false;
			}
			if (!ProtocolBase.ParseString(ref p, ref pInviteId))
			{
				return false;
			}
			return true;
		}
	}
	/// <summary>
	/// Search reply with login_id placed in front of the same five fields that M2C_FriendIDSearch
	/// carries, in the same order.
	/// </summary>
	public class A2M_FriendIDSearch : ProtocolBase
    {
		public long login_id;
		public string name = "";
		public int level = 0;
		public string invite_id = "";
		public DateTime login_time = DateTime.MinValue;
		public DB_HERO_DATA Leader = new DB_HERO_DATA();

		public A2M_FriendIDSearch()
		{
			ID = ProtocolID.A2M_FriendIDSearch;
		}

		public static A2M_FriendIDSearch Load(byte[] UnpackData)
		{
			A2M_FriendIDSearch a2M_FriendIDSearch = new A2M_FriendIDSearch();
			a2M_FriendIDSearch.Unpack(UnpackData);
			return a2M_FriendIDSearch;
		}

		public static A2M_FriendIDSearch Load(string p)
		{
			A2M_FriendIDSearch a2M_FriendIDSearch = new A2M_FriendIDSearch();
			a2M_FriendIDSearch.Parse(p);
			return a2M_FriendIDSearch;
		}

		public override void DefaultPack(bool packID)
		{
			BinaryPacker binaryPacker = new BinaryPacker();
			if (packID)
			{
				binaryPacker.PackU32((uint)ID);
			}
			PackMembers(ref binaryPacker);
			Data = binaryPacker.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			// login_id comes first, before the shared reply fields, on the wire, in text and in
			// parse.
			packer.Pack_int64(login_id);
			packer.Pack_string(name);
			packer.Pack_int32(level);
			packer.Pack_string(invite_id);
			packer.Pack_datetime(login_time);
			packer.PackProtocolBase(Leader, false);
		}

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker binaryUnpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)
			{
				ID = (ProtocolID)binaryUnpacker.GetU32();
			}
			UnpackMembers(ref binaryUnpacker);
			UnpackedIndex = binaryUnpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			// Read first to match PackMembers; the remaining reads follow M2C_FriendIDSearch's
			// order exactly.
			login_id = Unpacker.Get_int64();
			name = Unpacker.Get_string();
			level = Unpacker.Get_int32();
			invite_id = Unpacker.Get_string();
			login_time = Unpacker.Get_datetime();
			Leader = Unpacker.GetProtocolBase<DB_HERO_DATA>(false);
		}

		public override string DefaultToString()
		{
			string text = base.DefaultToString();
			if (text != "")
			{
				text = "{" + text + "},";
			}
			text = text + login_id.ToString("x") + ",";
			text = text + name + ",";
			text = text + level.ToString("x") + ",";
			text = text + invite_id + ",";
			text = text + login_time.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
			// Trailing nested hero text, wrapped in braces like every other nested record in this
			// file.
			return text + "{" + Leader.ToString() + "},";
		}

		public override bool DefaultParse(ref string p)
		{
			if (p == "")
			{
				return true;
			}
			if (p[0] == '{')
			{
				string p2 = p.Substring(1);
				if (base.DefaultParse(ref p2))
				{
					int num = p2.IndexOf("},");
					if (num >= 0)
					{
						p = p2.Substring(num + 2);
					}
				}
			}
			if (!ProtocolBase.ParseLong(ref p, ref login_id))
			{
				return false;
			}
			if (!ProtocolBase.ParseString(ref p, ref name))
			{
				return false;
			}
			if (!ProtocolBase.ParseInt(ref p, ref level))
			{
				return false;
			}
			if (!ProtocolBase.ParseString(ref p, ref invite_id))
			{
				return false;
			}
			if (!ProtocolBase.ParseTime(ref p, ref login_time))
			{
				return false;
			}
			if (!ProtocolBase.ParseProtocol<DB_HERO_DATA>(ref p, out Leader))
			{
				return false;
			}
			return true;
		}
	}
	/// <summary>
	/// Friend application with inviter and invitee IDs, inviter name and level, and the leader as a
	/// 64-bit value.
	/// </summary>
	public class C2M_AddFriendApply : ProtocolBase
    {
		/// <summary>
		/// The string fields have no initializers and stay null until assigned; DefaultToString
		/// then prints them as empty text.
		/// </summary>
		public string invite_id;

		public string invitee_id;

		public string invite_name;

		public int invite_level;

		/// <summary>
		/// Here the leader is a plain 64-bit number, packed with Pack_int64, not a nested
		/// DB_HERO_DATA record as in the other classes.
		/// </summary>
		public long invite_leader;

		public C2M_AddFriendApply()
		{
			ID = ProtocolID.C2M_AddFriendApply;
		}

		public static C2M_AddFriendApply Load(byte[] UnpackData)
		{
			C2M_AddFriendApply c2M_AddFriendApply = new C2M_AddFriendApply();
			c2M_AddFriendApply.Unpack(UnpackData);
			return c2M_AddFriendApply;
		}

		public static C2M_AddFriendApply Load(string p)
		{
			C2M_AddFriendApply c2M_AddFriendApply = new C2M_AddFriendApply();
			c2M_AddFriendApply.Parse(p);
			return c2M_AddFriendApply;
		}

		public override void DefaultPack(bool packID)
		{
			BinaryPacker binaryPacker = new BinaryPacker();
			if (packID)
			{
				binaryPacker.PackU32((uint)ID);
			}
			PackMembers(ref binaryPacker);
			Data = binaryPacker.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_string(invite_id);
			packer.Pack_string(invitee_id);
			packer.Pack_string(invite_name);
			packer.Pack_int32(invite_level);
			// Last field on the wire; Get_int64 in UnpackMembers reads it in the same position.
			packer.Pack_int64(invite_leader);
		}

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker binaryUnpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)
			{
				ID = (ProtocolID)binaryUnpacker.GetU32();
			}
			UnpackMembers(ref binaryUnpacker);
			UnpackedIndex = binaryUnpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			invite_id = Unpacker.Get_string();
			invitee_id = Unpacker.Get_string();
			invite_name = Unpacker.Get_string();
			invite_level = Unpacker.Get_int32();
			invite_leader = Unpacker.Get_int64();
		}

		public override string DefaultToString()
		{
			string text = base.DefaultToString();
			if (text != "")
			{
				text = "{" + text + "},";
			}
			text = text + invite_id + ",";
			text = text + invitee_id + ",";
			text = text + invite_name + ",";
			text = text + invite_level.ToString("x") + ",";
			// Both level and leader print in hex; for example, invite_level 16 gives "10".
			return text + invite_leader.ToString("x") + ",";
		}

		public override bool DefaultParse(ref string p)
		{
			if (p == "")
			{
				return true;
			}
			if (p[0] == '{')
			{
				string p2 = p.Substring(1);
				if (base.DefaultParse(ref p2))
				{
					int num = p2.IndexOf("},");
					if (num >= 0)
					{
						p = p2.Substring(num + 2);
					}
				}
			}
			if (!ProtocolBase.ParseString(ref p, ref invite_id))
			{
				return false;
			}
			if (!ProtocolBase.ParseString(ref p, ref invitee_id))
			{
				return false;
			}
			if (!ProtocolBase.ParseString(ref p, ref invite_name))
			{
				return false;
			}
			if (!ProtocolBase.ParseInt(ref p, ref invite_level))
			{
				return false;
			}
			// Parsed as a long to match the int64 field and its hex text.
			if (!ProtocolBase.ParseLong(ref p, ref invite_leader))
			{
				return false;
			}
			return true;
		}
	}
	/// <summary>
	/// Reply to an application: success flag, message text, and the nested request record.
	/// </summary>
	public class M2C_AddFriendApply : ProtocolBase
    {
		public bool IsSucced;
		/// <summary>
		/// Left null until it is set; its text form then reads as empty.
		/// </summary>
		public string pMsg;
		/// <summary>
		/// Allocated so DefaultToString can call CheckFriendData.ToString() before any unpack or
		/// parse.
		/// </summary>
		public M2C_DB_CHECKFRIEND_DATA CheckFriendData = new M2C_DB_CHECKFRIEND_DATA();

		public M2C_AddFriendApply()
		{
			ID = ProtocolID.M2C_AddFriendApply;
		}

		public static M2C_AddFriendApply Load(byte[] UnpackData)
		{
			M2C_AddFriendApply m2C_AddFriendApply = new M2C_AddFriendApply();
			m2C_AddFriendApply.Unpack(UnpackData);
			return m2C_AddFriendApply;
		}

		public static M2C_AddFriendApply Load(string p)
		{
			M2C_AddFriendApply m2C_AddFriendApply = new M2C_AddFriendApply();
			m2C_AddFriendApply.Parse(p);
			return m2C_AddFriendApply;
		}

		public override void DefaultPack(bool packID)
		{
			BinaryPacker binaryPacker = new BinaryPacker();
			if (packID)
			{
				binaryPacker.PackU32((uint)ID);
			}
			PackMembers(ref binaryPacker);
			Data = binaryPacker.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			// The boolean is packed with Pack_boolean and read back with Get_boolean in the same
			// position.
			packer.Pack_boolean(IsSucced);
			packer.Pack_string(pMsg);
			// The nested record is written with the false flag that GetProtocolBase in
			// UnpackMembers also uses.
			packer.PackProtocolBase(CheckFriendData, false);
		}

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker binaryUnpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)
			{
				ID = (ProtocolID)binaryUnpacker.GetU32();
			}
			UnpackMembers(ref binaryUnpacker);
			UnpackedIndex = binaryUnpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			IsSucced = Unpacker.Get_boolean();
			pMsg = Unpacker.Get_string();
			// Replaces CheckFriendData with a freshly read record instead of filling the existing
			// one.
			CheckFriendData = Unpacker.GetProtocolBase<M2C_DB_CHECKFRIEND_DATA>(false);
		}

		public override string DefaultToString()
		{
			string text = base.DefaultToString();
			if (text != "")
			{
				text = "{" + text + "},";
			}
			// The flag prints as "1," or "0,", not "True"/"False", and ParseBool reads this field
			// back first.
			text += (IsSucced ? "1," : "0,");
			text = text + pMsg + ",";
			// The nested record's text may itself begin with a "{base}," block, so braces can nest
			// here.
			return text + "{" + CheckFriendData.ToString() + "},";
		}

		public override bool DefaultParse(ref string p)
		{
			if (p == "")
			{
				return true;
			}
			if (p[0] == '{')
			{
				string p2 = p.Substring(1);
				if (base.DefaultParse(ref p2))
				{
					int num = p2.IndexOf("},");
					if (num >= 0)
					{
						p = p2.Substring(num + 2);
					}
				}
			}
			if (!ProtocolBase.ParseBool(ref p, ref IsSucced))
			{
				return false;
			}
			if (!ProtocolBase.ParseString(ref p, ref pMsg))
			{
				return false;
			}
			// The out parameter replaces CheckFriendData on success and on failure alike.
			if (!ProtocolBase.ParseProtocol<M2C_DB_CHECKFRIEND_DATA>(ref p, out CheckFriendData))
			{
				return false;
			}
			return true;
		}
	}
	/// <summary>
	/// Same application fields as C2M_AddFriendApply, led by login_id and EndPointID and followed
	/// by the inviter's login time.
	/// </summary>
	public class M2A_AddFriendApply : ProtocolBase
    {
		public long login_id;
		public ulong EndPointID;
		public string invite_id;

		public string invitee_id;

		public string invite_name;

		public int invite_level;

		public long invite_leader;

		/// <summary>
		/// The only field here with an initializer; MinValue stands for "no time given".
		/// </summary>
		public DateTime invite_loginTime = DateTime.MinValue;

		public M2A_AddFriendApply()
		{
			ID = ProtocolID.M2A_AddFriendApply;
		}

		public static M2A_AddFriendApply Load(byte[] UnpackData)
		{
			M2A_AddFriendApply m2A_AddFriendApply = new M2A_AddFriendApply();
			m2A_AddFriendApply.Unpack(UnpackData);
			return m2A_AddFriendApply;
		}

		public static M2A_AddFriendApply Load(string p)
		{
			M2A_AddFriendApply m2A_AddFriendApply = new M2A_AddFriendApply();
			m2A_AddFriendApply.Parse(p);
			return m2A_AddFriendApply;
		}

		public override void DefaultPack(bool packID)
		{
			BinaryPacker binaryPacker = new BinaryPacker();
			if (packID)
			{
				binaryPacker.PackU32((uint)ID);
			}
			PackMembers(ref binaryPacker);
			Data = binaryPacker.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_int64(login_id);
			packer.Pack_uint64(EndPointID);
			packer.Pack_string(invite_id);
			packer.Pack_string(invitee_id);
			packer.Pack_string(invite_name);
			packer.Pack_int32(invite_level);
			packer.Pack_int64(invite_leader);
			// The date is written after the int64 leader value and is read in the same place by
			// Get_datetime.
			packer.Pack_datetime(invite_loginTime);
		}

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker binaryUnpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)
			{
				ID = (ProtocolID)binaryUnpacker.GetU32();
			}
			UnpackMembers(ref binaryUnpacker);
			UnpackedIndex = binaryUnpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			login_id = Unpacker.Get_int64();
			EndPointID = Unpacker.Get_uint64();
			invite_id = Unpacker.Get_string();
			invitee_id = Unpacker.Get_string();
			invite_name = Unpacker.Get_string();
			invite_level = Unpacker.Get_int32();
			invite_leader = Unpacker.Get_int64();
			invite_loginTime = Unpacker.Get_datetime();
		}

		public override string DefaultToString()
		{
			string text = base.DefaultToString();
			if (text != "")
			{
				text = "{" + text + "},";
			}
			text = text + login_id.ToString("x") + ",";
			text = text + EndPointID.ToString("x") + ",";
			text = text + invite_id + ",";
			text = text + invitee_id + ",";
			text = text + invite_name + ",";
			text = text + invite_level.ToString("x") + ",";
			text = text + invite_leader.ToString("x") + ",";
			// Last field, in the same whole-second invariant format, so the string ends with the
			// date and a comma.
			return text + invite_loginTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
		}

		public override bool DefaultParse(ref string p)
		{
			if (p == "")
			{
				return true;
			}
			if (p[0] == '{')
			{
				string p2 = p.Substring(1);
				if (base.DefaultParse(ref p2))
				{
					int num = p2.IndexOf("},");
					if (num >= 0)
					{
						p = p2.Substring(num + 2);
					}
				}
			}
			if (!ProtocolBase.ParseLong(ref p, ref login_id))
			{
				return false;
			}
			if (!ProtocolBase.ParseULong(ref p, ref EndPointID))
			{
				return false;
			}
			if (!ProtocolBase.ParseString(ref p, ref invite_id))
			{
				return false;
			}
			if (!ProtocolBase.ParseString(ref p, ref invitee_id))
			{
				return false;
			}
			if (!ProtocolBase.ParseString(ref p, ref invite_name))
			{
				return false;
			}
			if (!ProtocolBase.ParseInt(ref p, ref invite_level))
			{
				return false;
			}
			if (!ProtocolBase.ParseLong(ref p, ref invite_leader))
			{
				return false;
			}
			// Final field; a failure here leaves every earlier field already assigned from p.
			if (!ProtocolBase.ParseTime(ref p, ref invite_loginTime))
			{
				return false;
			}
			return true;
		}
	}
}
