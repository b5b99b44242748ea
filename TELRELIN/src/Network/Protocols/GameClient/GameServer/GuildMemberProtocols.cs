/*
 * Defines the serializable messages for three guild actions: handling guild applications, leaving
 * a guild, and assigning or expelling members. Each class derives from ProtocolBase, fixes its
 * ProtocolID in the constructor and supports two codecs: a binary one (DefaultPack/PackMembers and
 * DefaultUnpack/UnpackMembers) and a comma-separated hex text one (DefaultToString and
 * DefaultParse). In both codecs the base class's members come first, followed by the class's own
 * fields in declaration order. The C2M, M2A, A2M and M2C classes of each action form a chain, and
 * later messages in the chain repeat or extend the fields of earlier ones.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// 逻辑服务器通知I/O服务器(受理会长申请时)
	/// </summary>
	public class M2A_GuildApplyCheck : ProtocolBase
	{
		/// <summary>玩家账户ID</summary>
		public long accountID;
		/// <summary>
		/// Packed as the second int64, right after accountID. In the text form it is likewise the
		/// second hex field.
		/// </summary>
		public long applicantAccountID;
		/// <summary>是否受理</summary>
		public bool isAgree;
		/// <summary>
		/// The ID set here is written as the 32-bit header when DefaultPack is called with packID
		/// true. DefaultUnpack overwrites it only when unpackID is true.
		/// </summary>
		public M2A_GuildApplyCheck()
		{
			ID = ProtocolID.M2A_GuildApplyCheck;
		}

		/// <summary>
		/// Builds a fresh instance and fills it from a binary buffer through the base Unpack entry
		/// point. No partially filled object is shared between calls.
		/// </summary>
		public static M2A_GuildApplyCheck Load(byte[] UnpackData)
		{
			M2A_GuildApplyCheck _protocol = new M2A_GuildApplyCheck();
			_protocol.Unpack(UnpackData);
			return _protocol;
		}

		/// <summary>
		/// The result of Parse is not passed back. The caller always receives the new instance,
		/// even if the text did not parse completely.
		/// </summary>
		public static M2A_GuildApplyCheck Load(string p)
		{
			M2A_GuildApplyCheck _protocol = new M2A_GuildApplyCheck();
			_protocol.Parse(p);
			return _protocol;
		}

		/// <summary>
		/// A new packer is used on every call, so Data is replaced rather than appended to. The ID
		/// header is optional, which allows the member bytes to be embedded inside another message
		/// without it.
		/// </summary>
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) packer.PackU32((uint)ID);
			this.PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		/// <summary>
		/// This field order defines the wire format: base members, then int64, int64 and boolean.
		/// UnpackMembers must read in exactly this order, or every later field will be misread.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_int64(accountID);
			packer.Pack_int64(applicantAccountID);
			packer.Pack_boolean(isAgree);
		}

		/// <summary>
		/// The unpackID flag must match the packID that was used when packing. If the two disagree,
		/// the first four bytes are either skipped or taken as member data.
		/// </summary>
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) ID = (ProtocolID)unpacker.GetU32();
			this.UnpackMembers(ref unpacker);
			// This records where the unpacker stopped after the last member. The caller can use it
			// to continue reading any bytes that follow this message in the same buffer.
			this.UnpackedIndex = unpacker.Index;
		}
		/// <summary>
		/// This mirrors PackMembers field for field. Adding a field to one method without adding it
		/// to the other shifts every value read after it.
		/// </summary>
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			accountID = Unpacker.Get_int64();
			applicantAccountID = Unpacker.Get_int64();
			isAgree = Unpacker.Get_boolean();
		}

		/// <summary>
		/// Non-empty base text is wrapped as "{...}," ahead of the fields. For example, accountID
		/// 255, applicantAccountID 16 and isAgree true give "ff,10,1,". A negative id such as -1
		/// prints as "ffffffffffffffff".
		/// </summary>
		public override string DefaultToString()
		{
			string p = base.DefaultToString();
			if (p != "") p = "{" + p + "},";
			p += accountID.ToString("x") + ",";
			p += applicantAccountID.ToString("x") + ",";
			// The boolean is written as a digit rather than as true/false, which keeps every field
			// a short token ending in a comma.
			p += isAgree ? "1," : "0,";
			return p;
		}
		/// <summary>
		/// Reads the fields back in the same order DefaultToString wrote them, consuming p from the
		/// front. It returns false at the first field that fails, and fields after that keep their
		/// earlier values.
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			// Empty text counts as success and leaves every field unchanged. This matches an
			// object whose base and own fields produced no text.
			if (p == "") return true;
			if (p[0] == '{')
			{
				string p1 = p.Substring(1);
				if (base.DefaultParse(ref p1))
				{
					//解析完毕，移动p
					int i = p1.IndexOf("},");
					// p moves past the braced base block only if the base parse succeeded and a
					// "}," is found. For example, if p1 is "abc},ff,10,1," after the base parse, i
					// is 3 and p becomes "ff,10,1,".
					if (i >= 0) p = p1.Substring(i + 2);
				}
			}
			// Each Parse helper takes p by ref, so p shrinks with every field that succeeds. The
			// order here must match DefaultToString.
			if (!ParseLong(ref p, ref accountID)) return false;
			if (!ParseLong(ref p, ref applicantAccountID)) return false;
			if (!ParseBool(ref p, ref isAgree)) return false;
			return true;
		}
	}

	/// <summary>
	/// I/O服务器通知逻辑服务器(受理会长申请时)
	/// </summary>
	public class A2M_GuildApplyCheck : ProtocolBase
	{
		/// <summary>玩家账户ID</summary>
		public long accountID;
		/// <summary>成功加入的新老成员数据</summary>
		public DB_GUILD_MEMBER_DATA[] dbGuildMemberDatas = new DB_GUILD_MEMBER_DATA[0];
		/// <summary>剩余的申请数据(包含失败的)</summary>
		public DB_GUILD_APPLY_DATA[] dbGuildApplyDatas = new DB_GUILD_APPLY_DATA[0];
		/// <summary>日志数据</summary>
		public DB_GUILD_LOG_DATA[] dbGuildLogDatas = new DB_GUILD_LOG_DATA[0];
		public A2M_GuildApplyCheck()
		{
			ID = ProtocolID.A2M_GuildApplyCheck;
		}

		/// <summary>
		/// Same factory shape as the other messages. Only the concrete type and the ProtocolID
		/// differ.
		/// </summary>
		public static A2M_GuildApplyCheck Load(byte[] UnpackData)
		{
			A2M_GuildApplyCheck _protocol = new A2M_GuildApplyCheck();
			_protocol.Unpack(UnpackData);
			return _protocol;
		}

		public static A2M_GuildApplyCheck Load(string p)
		{
			A2M_GuildApplyCheck _protocol = new A2M_GuildApplyCheck();
			_protocol.Parse(p);
			return _protocol;
		}

		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) packer.PackU32((uint)ID);
			this.PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			// Layout: base members, the int64 accountID, then three arrays. The
			// logic-server-to-client message has the same three arrays but no leading int64.
			base.PackMembers(ref packer);
			packer.Pack_int64(accountID);
			// The arrays are packed member data, then apply data, then log data. UnpackMembers and
			// both text methods keep this order.
			packer.PackArray(dbGuildMemberDatas);
			packer.PackArray(dbGuildApplyDatas);
			packer.PackArray(dbGuildLogDatas);
		}

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) ID = (ProtocolID)unpacker.GetU32();
			this.UnpackMembers(ref unpacker);
			// Stores the read position after all three arrays, which makes it depend on how many
			// elements each array held.
			this.UnpackedIndex = unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			accountID = Unpacker.Get_int64();
			// Each array field is replaced by a new array read from the buffer, so the defaults
			// set at declaration are lost after an unpack.
			dbGuildMemberDatas = Unpacker.GetArray_ProtocolBase<DB_GUILD_MEMBER_DATA>();
			dbGuildApplyDatas = Unpacker.GetArray_ProtocolBase<DB_GUILD_APPLY_DATA>();
			dbGuildLogDatas = Unpacker.GetArray_ProtocolBase<DB_GUILD_LOG_DATA>();
		}

		public override string DefaultToString()
		{
			string p = base.DefaultToString();
			if (p != "") p = "{" + p + "},";
			p += accountID.ToString("x") + ",";
			// Each array's text is followed by a separating comma, so DefaultParse can take the
			// arrays one after another from the same string.
			p += ArrayToString(dbGuildMemberDatas) + ",";
			p += ArrayToString(dbGuildApplyDatas) + ",";
			p += ArrayToString(dbGuildLogDatas) + ",";
			return p;
		}
		public override bool DefaultParse(ref string p)
		{
			if (p == "") return true;
			if (p[0] == '{')
			{
				string p1 = p.Substring(1);
				if (base.DefaultParse(ref p1))
				{
					//解析完毕，移动p
					int i = p1.IndexOf("},");
					if (i >= 0) p = p1.Substring(i + 2);
				}
			}
			if (!ParseLong(ref p, ref accountID)) return false;
			// ParseArray assigns the field through out, so the field is set by the call even when
			// the array text fails to parse. Later arrays are left as they were in that case.
			if (!ParseArray<DB_GUILD_MEMBER_DATA>(ref p, out dbGuildMemberDatas)) return false;
			if (!ParseArray<DB_GUILD_APPLY_DATA>(ref p, out dbGuildApplyDatas)) return false;
			if (!ParseArray<DB_GUILD_LOG_DATA>(ref p, out dbGuildLogDatas)) return false;
			return true;
		}
	}

	/// <summary>
	/// 逻辑服务器通知客户端(受理会长申请时)
	/// </summary>
	public class M2C_GuildApplyCheck : ProtocolBase
	{
		/// <summary>成功加入的新老成员数据</summary>
		public DB_GUILD_MEMBER_DATA[] dbGuildMemberDatas = new DB_GUILD_MEMBER_DATA[0];
		/// <summary>剩余的申请数据(包含失败的)</summary>
		public DB_GUILD_APPLY_DATA[] dbGuildApplyDatas = new DB_GUILD_APPLY_DATA[0];
		/// <summary>日志数据</summary>
		public DB_GUILD_LOG_DATA[] dbGuildLogDatas = new DB_GUILD_LOG_DATA[0];
		/// <summary>
		/// Carries the same three arrays as A2M_GuildApplyCheck, in the same order, but without
		/// accountID. The binary and text layouts therefore begin directly with the member array.
		/// </summary>
		public M2C_GuildApplyCheck()
		{
			ID = ProtocolID.M2C_GuildApplyCheck;
		}

		public static M2C_GuildApplyCheck Load(byte[] UnpackData)
		{
			M2C_GuildApplyCheck _protocol = new M2C_GuildApplyCheck();
			_protocol.Unpack(UnpackData);
			return _protocol;
		}

		public static M2C_GuildApplyCheck Load(string p)
		{
			M2C_GuildApplyCheck _protocol = new M2C_GuildApplyCheck();
			_protocol.Parse(p);
			return _protocol;
		}

		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) packer.PackU32((uint)ID);
			this.PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			// There is no int64 before the arrays, so a buffer packed by A2M_GuildApplyCheck
			// cannot be read with this class even after the ID is swapped.
			packer.PackArray(dbGuildMemberDatas);
			packer.PackArray(dbGuildApplyDatas);
			packer.PackArray(dbGuildLogDatas);
		}

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) ID = (ProtocolID)unpacker.GetU32();
			this.UnpackMembers(ref unpacker);
			this.UnpackedIndex = unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			dbGuildMemberDatas = Unpacker.GetArray_ProtocolBase<DB_GUILD_MEMBER_DATA>();
			dbGuildApplyDatas = Unpacker.GetArray_ProtocolBase<DB_GUILD_APPLY_DATA>();
			dbGuildLogDatas = Unpacker.GetArray_ProtocolBase<DB_GUILD_LOG_DATA>();
		}

		public override string DefaultToString()
		{
			string p = base.DefaultToString();
			if (p != "") p = "{" + p + "},";
			// The text form starts with the member array, or with the braced base block if one
			// exists.
			p += ArrayToString(dbGuildMemberDatas) + ",";
			p += ArrayToString(dbGuildApplyDatas) + ",";
			p += ArrayToString(dbGuildLogDatas) + ",";
			return p;
		}
		public override bool DefaultParse(ref string p)
		{
			if (p == "") return true;
			if (p[0] == '{')
			{
				string p1 = p.Substring(1);
				if (base.DefaultParse(ref p1))
				{
					//解析完毕，移动p
					int i = p1.IndexOf("},");
					if (i >= 0) p = p1.Substring(i + 2);
				}
			}
			// These three calls must stay in the order used by DefaultToString above.
			if (!ParseArray<DB_GUILD_MEMBER_DATA>(ref p, out dbGuildMemberDatas)) return false;
			if (!ParseArray<DB_GUILD_APPLY_DATA>(ref p, out dbGuildApplyDatas)) return false;
			if (!ParseArray<DB_GUILD_LOG_DATA>(ref p, out dbGuildLogDatas)) return false;
			return true;
		}
	}

	#region 脱离军团
	/// <summary>
	/// 客户端请求脱离军团
	/// </summary>
	public class C2M_QuitTheGuild : ProtocolBase
	{
		/// <summary>
		/// Has no fields of its own. Its packed form is only the optional ID header plus whatever
		/// the base class writes.
		/// </summary>
		public C2M_QuitTheGuild()
		{
			ID = ProtocolID.C2M_QuitTheGuild;
		}

		public static C2M_QuitTheGuild Load(byte[] UnpackData)
		{
			C2M_QuitTheGuild _protocol = new C2M_QuitTheGuild();
			_protocol.Unpack(UnpackData);
			return _protocol;
		}

		public static C2M_QuitTheGuild Load(string p)
		{
			C2M_QuitTheGuild _protocol = new C2M_QuitTheGuild();
			_protocol.Parse(p);
			return _protocol;
		}

		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) packer.PackU32((uint)ID);
			this.PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			// Only the base members are written, so with packID false and an empty base the buffer
			// can be empty.
			base.PackMembers(ref packer);
		}

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) ID = (ProtocolID)unpacker.GetU32();
			this.UnpackMembers(ref unpacker);
			this.UnpackedIndex = unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
		}

		public override string DefaultToString()
		{
			string p = base.DefaultToString();
			if (p != "") p = "{" + p + "},";
			// Returns only the wrapped base text, which is an empty string when the base writes
			// nothing.
			return p;
		}
		public override bool DefaultParse(ref string p)
		{
			if (p == "") return true;
			if (p[0] == '{')
			{
				string p1 = p.Substring(1);
				if (base.DefaultParse(ref p1))
				{
					//解析完毕，移动p
					int i = p1.IndexOf("},");
					if (i >= 0) p = p1.Substring(i + 2);
				}
			}
			// There are no fields of its own to parse, so this always reports success once the
			// optional base block has been handled.
			return true;
		}
	}
	/// <summary>
	/// 逻辑服务器通知I/O服务器(脱离军团时)
	/// </summary>
	public class M2A_QuitTheGuild : ProtocolBase
	{
		/// <summary>
		/// The only field, packed as a single int64 and written as one hex token.
		/// </summary>
		public long accountID;
		public M2A_QuitTheGuild()
		{
			ID = ProtocolID.M2A_QuitTheGuild;
		}

		public static M2A_QuitTheGuild Load(byte[] UnpackData)
		{
			M2A_QuitTheGuild _protocol = new M2A_QuitTheGuild();
			_protocol.Unpack(UnpackData);
			return _protocol;
		}

		public static M2A_QuitTheGuild Load(string p)
		{
			M2A_QuitTheGuild _protocol = new M2A_QuitTheGuild();
			_protocol.Parse(p);
			return _protocol;
		}

		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) packer.PackU32((uint)ID);
			this.PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			// The whole payload after the base members is this one int64.
			packer.Pack_int64(accountID);
		}

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) ID = (ProtocolID)unpacker.GetU32();
			this.UnpackMembers(ref unpacker);
			this.UnpackedIndex = unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			accountID = Unpacker.Get_int64();
		}
		public override string DefaultToString()
		{
			string p = base.DefaultToString();
			if (p != "") p = "{" + p + "},";
			// For example, accountID 4096 gives "1000,".
			p += accountID.ToString("x") + ",";
			return p;
		}
		public override bool DefaultParse(ref string p)
		{
			if (p == "") return true;
			if (p[0] == '{')
			{
				string p1 = p.Substring(1);
				if (base.DefaultParse(ref p1))
				{
					//解析完毕，移动p
					int i = p1.IndexOf("},");
					if (i >= 0) p = p1.Substring(i + 2);
				}
			}
			if (!ParseLong(ref p, ref accountID)) return false;
			return true;
		}
	}
	/// <summary>
	/// I/O服务器通知逻辑服务器(脱离军团时)
	/// </summary>
	public class A2M_QuitTheGuild : ProtocolBase
	{
		/// <summary>
		/// The field layout is the same as M2A_QuitTheGuild: a single int64 after the base members.
		/// Only the ProtocolID tells the two apart, so packing with packID false makes their bytes
		/// indistinguishable.
		/// </summary>
		public long accountID;
		public A2M_QuitTheGuild()
		{
			ID = ProtocolID.A2M_QuitTheGuild;
		}

		public static A2M_QuitTheGuild Load(byte[] UnpackData)
		{
			A2M_QuitTheGuild _protocol = new A2M_QuitTheGuild();
			_protocol.Unpack(UnpackData);
			return _protocol;
		}

		public static A2M_QuitTheGuild Load(string p)
		{
			A2M_QuitTheGuild _protocol = new A2M_QuitTheGuild();
			_protocol.Parse(p);
			return _protocol;
		}

		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) packer.PackU32((uint)ID);
			this.PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_int64(accountID);
		}

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) ID = (ProtocolID)unpacker.GetU32();
			this.UnpackMembers(ref unpacker);
			this.UnpackedIndex = unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			// Reads the single int64 written by PackMembers.
			accountID = Unpacker.Get_int64();
		}
		public override string DefaultToString()
		{
			string p = base.DefaultToString();
			if (p != "") p = "{" + p + "},";
			p += accountID.ToString("x") + ",";
			return p;
		}
		public override bool DefaultParse(ref string p)
		{
			if (p == "") return true;
			if (p[0] == '{')
			{
				string p1 = p.Substring(1);
				if (base.DefaultParse(ref p1))
				{
					//解析完毕，移动p
					int i = p1.IndexOf("},");
					if (i >= 0) p = p1.Substring(i + 2);
				}
			}
			if (!ParseLong(ref p, ref accountID)) return false;
			return true;
		}
	}
	/// <summary>
	/// 逻辑服务器通知客户端(脱离军团时)
	/// </summary>
	public class M2C_QuitTheGuild : ProtocolBase
	{

		/// <summary>
		/// Like C2M_QuitTheGuild, this has no fields of its own and differs from it only in its
		/// ProtocolID.
		/// </summary>
		public M2C_QuitTheGuild()
		{
			ID = ProtocolID.M2C_QuitTheGuild;
		}

		public static M2C_QuitTheGuild Load(byte[] UnpackData)
		{
			M2C_QuitTheGuild _protocol = new M2C_QuitTheGuild();
			_protocol.Unpack(UnpackData);
			return _protocol;
		}

		public static M2C_QuitTheGuild Load(string p)
		{
			M2C_QuitTheGuild _protocol = new M2C_QuitTheGuild();
			_protocol.Parse(p);
			return _protocol;
		}

		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) packer.PackU32((uint)ID);
			this.PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
		}

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) ID = (ProtocolID)unpacker.GetU32();
			this.UnpackMembers(ref unpacker);
			this.UnpackedIndex = unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
		}

		public override string DefaultToString()
		{
			string p = base.DefaultToString();
			if (p != "") p = "{" + p + "},";
			return p;
		}
		public override bool DefaultParse(ref string p)
		{
			if (p == "") return true;
			if (p[0] == '{')
			{
				string p1 = p.Substring(1);
				if (base.DefaultParse(ref p1))
				{
					//解析完毕，移动p
					int i = p1.IndexOf("},");
					if (i >= 0) p = p1.Substring(i + 2);
				}
			}
			// Always succeeds after the optional base block, because no fields follow it.
			return true;
		}
	}
	#endregion

	#region 指派与罢免成员
	/// <summary>
	/// 客户端请求指派成员
	/// </summary>
	public class C2M_AssignGuildMember : ProtocolBase
	{
		/// <summary>被指派的玩家ID</summary>
		public long assignedAccountID;
		/// <summary>被指派的职位</summary>
		public byte assignedPostTypeValue;
		/// <summary>
		/// Carries the target id and post value. This message has no accountID of its own.
		/// </summary>
		public C2M_AssignGuildMember()
		{
			ID = ProtocolID.C2M_AssignGuildMember;
		}

		public static C2M_AssignGuildMember Load(byte[] UnpackData)
		{
			C2M_AssignGuildMember _protocol = new C2M_AssignGuildMember();
			_protocol.Unpack(UnpackData);
			return _protocol;
		}

		public static C2M_AssignGuildMember Load(string p)
		{
			C2M_AssignGuildMember _protocol = new C2M_AssignGuildMember();
			_protocol.Parse(p);
			return _protocol;
		}

		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) packer.PackU32((uint)ID);
			this.PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_int64(assignedAccountID);
			// The post value is packed as a single byte, so it ranges from 0 to 255. UnpackMembers
			// reads it back with Get_byte.
			packer.Pack_byte(assignedPostTypeValue);
		}

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) ID = (ProtocolID)unpacker.GetU32();
			this.UnpackMembers(ref unpacker);
			this.UnpackedIndex = unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			assignedAccountID = Unpacker.Get_int64();
			assignedPostTypeValue = Unpacker.Get_byte();
		}

		public override string DefaultToString()
		{
			string p = base.DefaultToString();
			if (p != "") p = "{" + p + "},";
			p += assignedAccountID.ToString("x") + ",";
			// A byte in hex has one or two digits. For example, 10 gives "a," and 255 gives "ff,".
			p += assignedPostTypeValue.ToString("x") + ",";
			return p;
		}
		public override bool DefaultParse(ref string p)
		{
			if (p == "") return true;
			if (p[0] == '{')
			{
				string p1 = p.Substring(1);
				if (base.DefaultParse(ref p1))
				{
					//解析完毕，移动p
					int i = p1.IndexOf("},");
					if (i >= 0) p = p1.Substring(i + 2);
				}
			}
			if (!ParseLong(ref p, ref assignedAccountID)) return false;
			// The byte comes last, so the long must parse first for it to be reached.
			if (!ParseByte(ref p, ref assignedPostTypeValue)) return false;
			return true;
		}
	}
	/// <summary>
	/// 逻辑服务器通知I/O服务器(指派一个成员时)
	/// </summary>
	public class M2A_AssignGuildMember : ProtocolBase
	{
		/// <summary>
		/// Layout: accountID as an int64, then the same int64 and byte that C2M_AssignGuildMember
		/// carries. The field is put in front, so the other two shift by eight bytes.
		/// </summary>
		public long accountID;
		public long assignedAccountID;
		public byte assignedPostTypeValue;
		public M2A_AssignGuildMember()
		{
			ID = ProtocolID.M2A_AssignGuildMember;
		}

		public static M2A_AssignGuildMember Load(byte[] UnpackData)
		{
			M2A_AssignGuildMember _protocol = new M2A_AssignGuildMember();
			_protocol.Unpack(UnpackData);
			return _protocol;
		}

		public static M2A_AssignGuildMember Load(string p)
		{
			M2A_AssignGuildMember _protocol = new M2A_AssignGuildMember();
			_protocol.Parse(p);
			return _protocol;
		}

		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) packer.PackU32((uint)ID);
			this.PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_int64(accountID);
			packer.Pack_int64(assignedAccountID);
			// The byte is still the last field. Any new field added after it must also be added
			// after it in UnpackMembers and in both text methods.
			packer.Pack_byte(assignedPostTypeValue);
		}

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) ID = (ProtocolID)unpacker.GetU32();
			this.UnpackMembers(ref unpacker);
			this.UnpackedIndex = unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			accountID = Unpacker.Get_int64();
			assignedAccountID = Unpacker.Get_int64();
			assignedPostTypeValue = Unpacker.Get_byte();
		}
		public override string DefaultToString()
		{
			string p = base.DefaultToString();
			if (p != "") p = "{" + p + "},";
			p += accountID.ToString("x") + ",";
			p += assignedAccountID.ToString("x") + ",";
			// The text form is three tokens: two hex longs and one hex byte, each followed by a
			// comma.
			p += assignedPostTypeValue.ToString("x") + ",";
			return p;
		}
		public override bool DefaultParse(ref string p)
		{
			if (p == "") return true;
			if (p[0] == '{')
			{
				string p1 = p.Substring(1);
				if (base.DefaultParse(ref p1))
				{
					//解析完毕，移动p
					int i = p1.IndexOf("},");
					if (i >= 0) p = p1.Substring(i + 2);
				}
			}
			if (!ParseLong(ref p, ref accountID)) return false;
			if (!ParseLong(ref p, ref assignedAccountID)) return false;
			if (!ParseByte(ref p, ref assignedPostTypeValue)) return false;
			return true;
		}
	}
	/// <summary>
	/// I/O服务器通知逻辑服务器(指派一个成员时)
	/// </summary>
	public class A2M_AssignGuildMember : ProtocolBase
	{
		public long accountID;
		/// <summary>
		/// Both arrays start empty rather than null, so PackArray and ArrayToString are handed an
		/// empty array when a field is never set.
		/// </summary>
		public DB_GUILD_MEMBER_DATA[] dbGuildMemberDatas =  new DB_GUILD_MEMBER_DATA[0];
		public DB_GUILD_LOG_DATA[] dbGuildLogDatas = new DB_GUILD_LOG_DATA[0];
		public A2M_AssignGuildMember()
		{
			ID = ProtocolID.A2M_AssignGuildMember;
		}

		public static A2M_AssignGuildMember Load(byte[] UnpackData)
		{
			A2M_AssignGuildMember _protocol = new A2M_AssignGuildMember();
			_protocol.Unpack(UnpackData);
			return _protocol;
		}

		public static A2M_AssignGuildMember Load(string p)
		{
			A2M_AssignGuildMember _protocol = new A2M_AssignGuildMember();
			_protocol.Parse(p);
			return _protocol;
		}

		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) packer.PackU32((uint)ID);
			this.PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_int64(accountID);
			// Member data is packed before log data. There is no apply array here, unlike
			// A2M_GuildApplyCheck.
			packer.PackArray(dbGuildMemberDatas);
			packer.PackArray(dbGuildLogDatas);
		}

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) ID = (ProtocolID)unpacker.GetU32();
			this.UnpackMembers(ref unpacker);
			this.UnpackedIndex = unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			accountID = Unpacker.Get_int64();
			dbGuildMemberDatas = Unpacker.GetArray_ProtocolBase<DB_GUILD_MEMBER_DATA>();
			dbGuildLogDatas = Unpacker.GetArray_ProtocolBase<DB_GUILD_LOG_DATA>();
		}

		public override string DefaultToString()
		{
			string p = base.DefaultToString();
			if (p != "") p = "{" + p + "},";
			p += accountID.ToString("x") + ",";
			p += ArrayToString(dbGuildMemberDatas) + ",";
			p += ArrayToString(dbGuildLogDatas) + ",";
			return p;
		}
		public override bool DefaultParse(ref string p)
		{
			if (p == "") return true;
			if (p[0] == '{')
			{
				string p1 = p.Substring(1);
				if (base.DefaultParse(ref p1))
				{
					//解析完毕，移动p
					int i = p1.IndexOf("},");
					if (i >= 0) p = p1.Substring(i + 2);
				}
			}
			if (!ParseLong(ref p, ref accountID)) return false;
			// The member array must be parsed before the log array, matching DefaultToString.
			if (!ParseArray<DB_GUILD_MEMBER_DATA>(ref p, out dbGuildMemberDatas)) return false;
			if (!ParseArray<DB_GUILD_LOG_DATA>(ref p, out dbGuildLogDatas)) return false;
			return true;
		}
	}
	/// <summary>
	/// 逻辑服务器通知客户端(指派一个成员时)
	/// </summary>
	public class M2C_AssignGuildMember : ProtocolBase
	{
		/// <summary>
		/// The same two arrays as A2M_AssignGuildMember, without the leading accountID.
		/// </summary>
		public DB_GUILD_MEMBER_DATA[] dbGuildMemberDatas =  new DB_GUILD_MEMBER_DATA[0];
		public DB_GUILD_LOG_DATA[] dbGuildLogDatas = new DB_GUILD_LOG_DATA[0];
		public M2C_AssignGuildMember()
		{
			ID = ProtocolID.M2C_AssignGuildMember;
		}

		public static M2C_AssignGuildMember Load(byte[] UnpackData)
		{
			M2C_AssignGuildMember _protocol = new M2C_AssignGuildMember();
			_protocol.Unpack(UnpackData);
			return _protocol;
		}

		public static M2C_AssignGuildMember Load(string p)
		{
			M2C_AssignGuildMember _protocol = new M2C_AssignGuildMember();
			_protocol.Parse(p);
			return _protocol;
		}

		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) packer.PackU32((uint)ID);
			this.PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			// After the base members the payload is only the two arrays, in member-then-log order.
			packer.PackArray(dbGuildMemberDatas);
			packer.PackArray(dbGuildLogDatas);
		}

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) ID = (ProtocolID)unpacker.GetU32();
			this.UnpackMembers(ref unpacker);
			this.UnpackedIndex = unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			dbGuildMemberDatas = Unpacker.GetArray_ProtocolBase<DB_GUILD_MEMBER_DATA>();
			dbGuildLogDatas = Unpacker.GetArray_ProtocolBase<DB_GUILD_LOG_DATA>();
		}

		public override string DefaultToString()
		{
			string p = base.DefaultToString();
			if (p != "") p = "{" + p + "},";
			p += ArrayToString(dbGuildMemberDatas) + ",";
			p += ArrayToString(dbGuildLogDatas) + ",";
			return p;
		}
		public override bool DefaultParse(ref string p)
		{
			if (p == "") return true;
			if (p[0] == '{')
			{
				string p1 = p.Substring(1);
				if (base.DefaultParse(ref p1))
				{
					//解析完毕，移动p
					int i = p1.IndexOf("},");
					if (i >= 0) p = p1.Substring(i + 2);
				}
			}
			// Returns false at the first array that fails. If the member array fails, the log
			// array is not parsed.
			if (!ParseArray<DB_GUILD_MEMBER_DATA>(ref p, out dbGuildMemberDatas)) return false;
			if (!ParseArray<DB_GUILD_LOG_DATA>(ref p, out dbGuildLogDatas)) return false;
			return true;
		}
	}

	/// <summary>
	/// 客户端请求罢免成员
	/// </summary>
	public class C2M_ExpelGuildMember : ProtocolBase
	{
		/// <summary>需要被罢免的玩家ID</summary>
		public long expelledAccountID;
		/// <summary>
		/// Carries one int64 target id. No post value is included, unlike the assign request.
		/// </summary>
		public C2M_ExpelGuildMember()
		{
			ID = ProtocolID.C2M_ExpelGuildMember;
		}

		public static C2M_ExpelGuildMember Load(byte[] UnpackData)
		{
			C2M_ExpelGuildMember _protocol = new C2M_ExpelGuildMember();
			_protocol.Unpack(UnpackData);
			return _protocol;
		}

		public static C2M_ExpelGuildMember Load(string p)
		{
			C2M_ExpelGuildMember _protocol = new C2M_ExpelGuildMember();
			_protocol.Parse(p);
			return _protocol;
		}

		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) packer.PackU32((uint)ID);
			this.PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			// The payload after the base members is one int64, the same shape as the quit messages
			// that carry accountID.
			packer.Pack_int64(expelledAccountID);
		}

		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) ID = (ProtocolID)unpacker.GetU32();
			this.UnpackMembers(ref unpacker);
			this.UnpackedIndex = unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			expelledAccountID = Unpacker.Get_int64();
		}

		public override string DefaultToString()
		{
			string p = base.DefaultToString();
			if (p != "") p = "{" + p + "},";
			// Written as one hex token. For example, expelledAccountID 16 gives "10,".
			p += expelledAccountID.ToString("x") + ",";
			return p;
		}
		public override bool DefaultParse(ref string p)
		{
			if (p == "") return true;
			if (p[0] == '{')
			{
				string p1 = p.Substring(1);
				if (base.DefaultParse(ref p1))
				{
					//解析完毕，移动p
					int i = p1.IndexOf("},");
					if (i >= 0) p = p1.Substring(i + 2);
				}
			}
			// Success requires only this one long. Any text left over after it is not checked
			// here.
			if (!ParseLong(ref p, ref expelledAccountID)) return false;
			return true;
		}
	}
	#endregion
}
