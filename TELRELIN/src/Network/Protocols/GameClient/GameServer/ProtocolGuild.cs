/*
 * Guild messages are modeled as ProtocolBase subclasses, each with a few public fields that
 * convert to and from two forms: a binary buffer and a comma-separated text line. For the binary
 * form, DefaultPack optionally writes the ID as a U32, then calls PackMembers (base members first)
 * and stores the result in Data. DefaultUnpack reverses this and records the read position in
 * UnpackedIndex. For the text form, DefaultToString builds the line and DefaultParse consumes the
 * same layout from a string it advances. Each pair must handle fields in the same order, and that
 * order is the pack order, not the declaration order.
 */
using System;
using System.Net.Sockets;



namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// Carries a list of GUILD_INFO_DATA entries. This array is its only payload, written and read
	/// as one unit by PackArray and GetArray_ProtocolBase.
	/// </summary>
	public class M2C_GetGuildInfoData:ProtocolBase
	{
		/// <summary>
		/// Starts as an empty array rather than null. UnpackMembers and DefaultParse replace the
		/// whole array instead of filling the existing one.
		/// </summary>
		public GUILD_INFO_DATA[] guildInfoDatas = new GUILD_INFO_DATA[0];
		/// <summary>
		/// Fixes ID to this message's ProtocolID, so DefaultPack writes the matching tag when
		/// packID is true.
		/// </summary>
		public M2C_GetGuildInfoData()
		{
			ID = ProtocolID.M2C_GetGuildInfoData;
		}
		/// <summary>
		/// Creates a fresh instance and fills it from the byte buffer through the inherited Unpack,
		/// then returns that instance.
		/// </summary>
		public static M2C_GetGuildInfoData  Load(byte[] UnpackData)
		{
			M2C_GetGuildInfoData proto = new M2C_GetGuildInfoData();
			proto.Unpack(UnpackData);
			return proto;
		}
		/// <summary>
		/// Text counterpart of the byte overload: runs the inherited Parse on a new instance and
		/// returns it.
		/// </summary>
		public static M2C_GetGuildInfoData Load(string p)
		{
			M2C_GetGuildInfoData proto = new M2C_GetGuildInfoData();
			proto.Parse(p);
			return proto;
		}
		/// <summary>
		/// Builds a new buffer each call and replaces Data with it. Passing packID as false yields
		/// only the member encoding, with no leading ID.
		/// </summary>
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			// Written as a U32 to match the GetU32 read in DefaultUnpack. Both sides must agree on
			// packID and unpackID, or every later field is read from the wrong position.
			if(packID)packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		/// <summary>
		/// Base members go first and the array second. UnpackMembers reads them in exactly this
		/// order.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.PackArray(guildInfoDatas);
		}
		/// <summary>
		/// Reads a buffer in the layout DefaultPack produces. When unpackID is true, ID is
		/// overwritten with the value found in the data rather than kept from the constructor.
		/// </summary>
		public override void DefaultUnpack(byte[] UnpackData,bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if(unpackID) ID = (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			// Records where reading stopped, which is the position just past the last field
			// consumed.
			UnpackedIndex = unpacker.Index;
		}
		/// <summary>
		/// Mirror of PackMembers: base members, then the array, which replaces the current
		/// guildInfoDatas.
		/// </summary>
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			guildInfoDatas = Unpacker.GetArray_ProtocolBase<GUILD_INFO_DATA>();
		}
		/// <summary>
		/// Builds the text form. Non-empty base text is wrapped as "{...},", then each own field is
		/// appended followed by a comma. The array is rendered by ArrayToString.
		/// </summary>
		public override string DefaultToString ()
		{
			string str = base.DefaultToString();
			// The braces mark where the base part ends, so DefaultParse can split on the first
			// "}," that follows.
			if(str!="")str = "{"+str+"},";
			str += ArrayToString(guildInfoDatas)+",";
			return str;
		}
		/// <summary>
		/// Reads the text produced by DefaultToString and advances p past each consumed field. It
		/// returns false at the first field that fails, leaving the fields before it already
		/// assigned.
		/// </summary>
		public override bool DefaultParse (ref string p)
		{
			// An empty string counts as success and leaves every field at its current value.
			if(p=="")return true;
			// Only a leading '{' signals a base part. Without it, parsing goes straight to this
			// message's own fields.
			if(p[0]=='{')
			{
				// Drops the opening brace before handing the rest to the base parser, which may
				// advance str.
				string str = p.Substring(1);
				if(base.DefaultParse(ref str))
				{
					// The text after the first "}," becomes the new p. If the base parser returns
					// false, p keeps its leading '{' and field parsing starts from there.
					int i= str.IndexOf("},");
					if(i>=0)p = str.Substring(i+2);
				}
			}
			// Because guildInfoDatas is passed as out, ParseArray always reassigns it when it
			// returns, whether or not parsing succeeds.
			if(!ParseArray(ref p,out guildInfoDatas)) return false;
			return true;
		}
	};

	/// <summary>
	/// Carries guildName, introduction, needApply and levelLimit. Both the binary and text forms
	/// put needApply and levelLimit before the two strings, which differs from the declaration
	/// order.
	/// </summary>
	public class C2M_CreateGuild:ProtocolBase
	{
		public string guildName = "";
		public string introduction = "";
		/// <summary>
		/// new bool() is false and levelLimit starts at 0. Both keep these values until unpacking
		/// or parsing sets them.
		/// </summary>
		public bool needApply = new bool();
		public int levelLimit = 0;
		public C2M_CreateGuild()
		{
			ID = ProtocolID.C2M_CreateGuild;
		}
		public static C2M_CreateGuild  Load(byte[] UnpackData)
		{
			C2M_CreateGuild proto = new C2M_CreateGuild();
			proto.Unpack(UnpackData);
			return proto;
		}
		public static C2M_CreateGuild Load(string p)
		{
			C2M_CreateGuild proto = new C2M_CreateGuild();
			proto.Parse(p);
			return proto;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID)packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		/// <summary>
		/// Wire order is needApply, levelLimit, guildName, introduction. UnpackMembers must read
		/// the same sequence, and M2A_CreateGuild repeats it after its accountID.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_boolean(needApply);
			packer.Pack_int32(levelLimit);
			packer.Pack_string(guildName);
			packer.Pack_string(introduction);
		}
		public override void DefaultUnpack(byte[] UnpackData,bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if(unpackID) ID = (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			UnpackedIndex = unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			// Reads in the same order PackMembers wrote. The casts only restate the types the
			// getters return into these fields.
			needApply = (bool)Unpacker.Get_boolean();
			levelLimit = (int)Unpacker.Get_int32();
			guildName = (string)Unpacker.Get_string();
			introduction = (string)Unpacker.Get_string();
		}
		public override string DefaultToString ()
		{
			string str = base.DefaultToString();
			if(str!="")str = "{"+str+"},";
			unchecked
			{
				// The bool becomes "0" or "1", the form ParseBool reads back.
				str += (needApply==false)?"0,":"1,";
				// Integers are written in lowercase hex with no prefix, so a levelLimit of 26
				// becomes "1a,". With an empty base text, needApply true, levelLimit 26, guildName
				// "Alpha" and introduction "Hi", the whole line is "1,1a,Alpha,Hi,".
				str += levelLimit.ToString("x")+",";
				// Strings are appended as they are, without quoting, each followed by a comma.
				str += guildName+",";
				str += introduction+",";
			}
			return str;
		}
		public override bool DefaultParse (ref string p)
		{
			if(p=="")return true;
			if(p[0]=='{')
			{
				string str = p.Substring(1);
				if(base.DefaultParse(ref str))
				{
					int i= str.IndexOf("},");
					if(i>=0)p = str.Substring(i+2);
				}
			}
			// Parse order matches DefaultToString: the bool, the int, then the two strings.
			if(!ParseBool(ref p,ref needApply)) return false;
			if(!ParseInt(ref p,ref levelLimit)) return false;
			if(!ParseString(ref p,ref guildName)) return false;
			if(!ParseString(ref p,ref introduction)) return false;
			return true;
		}
	};

	/// <summary>
	/// Carries an accountID followed by the same four creation settings as C2M_CreateGuild, in both
	/// the binary and text forms.
	/// </summary>
	public class M2A_CreateGuild:ProtocolBase
	{
		public long accountID = new long();
		public string guildName = "";
		public string introduction = "";
		public bool needApply = new bool();
		public int levelLimit = 0;
		public M2A_CreateGuild()
		{
			ID = ProtocolID.M2A_CreateGuild;
		}
		public static M2A_CreateGuild  Load(byte[] UnpackData)
		{
			M2A_CreateGuild proto = new M2A_CreateGuild();
			proto.Unpack(UnpackData);
			return proto;
		}
		public static M2A_CreateGuild Load(string p)
		{
			M2A_CreateGuild proto = new M2A_CreateGuild();
			proto.Parse(p);
			return proto;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID)packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			// accountID goes first, followed by the exact field sequence C2M_CreateGuild packs.
			packer.Pack_int64(accountID);
			packer.Pack_boolean(needApply);
			packer.Pack_int32(levelLimit);
			packer.Pack_string(guildName);
			packer.Pack_string(introduction);
		}
		public override void DefaultUnpack(byte[] UnpackData,bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if(unpackID) ID = (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			UnpackedIndex = unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			accountID = (long)Unpacker.Get_int64();
			needApply = (bool)Unpacker.Get_boolean();
			levelLimit = (int)Unpacker.Get_int32();
			guildName = (string)Unpacker.Get_string();
			introduction = (string)Unpacker.Get_string();
		}
		public override string DefaultToString ()
		{
			string str = base.DefaultToString();
			if(str!="")str = "{"+str+"},";
			unchecked
			{
				// A long in hex: 255 prints as "ff", and a negative value prints as its 16-digit
				// two's-complement form, so -1 prints as "ffffffffffffffff". ParseLong below reads
				// this hex text.
				str += accountID.ToString("x")+",";
				str += (needApply==false)?"0,":"1,";
				str += levelLimit.ToString("x")+",";
				str += guildName+",";
				str += introduction+",";
			}
			return str;
		}
		public override bool DefaultParse (ref string p)
		{
			if(p=="")return true;
			if(p[0]=='{')
			{
				string str = p.Substring(1);
				if(base.DefaultParse(ref str))
				{
					int i= str.IndexOf("},");
					if(i>=0)p = str.Substring(i+2);
				}
			}
			// Order must stay accountID, needApply, levelLimit, guildName, introduction, matching
			// DefaultToString.
			if(!ParseLong(ref p,ref accountID)) return false;
			if(!ParseBool(ref p,ref needApply)) return false;
			if(!ParseInt(ref p,ref levelLimit)) return false;
			if(!ParseString(ref p,ref guildName)) return false;
			if(!ParseString(ref p,ref introduction)) return false;
			return true;
		}
	};

	/// <summary>
	/// Carries accountID plus two nested records, a DB_GUILD_DATA and a DB_GUILD_MEMBER_DATA, that
	/// travel inside this message.
	/// </summary>
	public class A2M_CreateGuild:ProtocolBase
	{
		public long accountID = new long();
		/// <summary>
		/// Both nested records start as new instances. UnpackMembers and DefaultParse replace them
		/// with new objects instead of filling them in place.
		/// </summary>
		public DB_GUILD_DATA dbGuildData = new DB_GUILD_DATA();
		public DB_GUILD_MEMBER_DATA dbGuildMemberData = new DB_GUILD_MEMBER_DATA();
		public A2M_CreateGuild()
		{
			ID = ProtocolID.A2M_CreateGuild;
		}
		public static A2M_CreateGuild  Load(byte[] UnpackData)
		{
			A2M_CreateGuild proto = new A2M_CreateGuild();
			proto.Unpack(UnpackData);
			return proto;
		}
		public static A2M_CreateGuild Load(string p)
		{
			A2M_CreateGuild proto = new A2M_CreateGuild();
			proto.Parse(p);
			return proto;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID)packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_int64(accountID);
			// Nested records are packed with the flag false, the same value passed to
			// GetProtocolBase in UnpackMembers. The two calls must agree for the following bytes
			// to line up.
			packer.PackProtocolBase(dbGuildData,false);
			packer.PackProtocolBase(dbGuildMemberData,false);
		}
		public override void DefaultUnpack(byte[] UnpackData,bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if(unpackID) ID = (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			UnpackedIndex = unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			accountID = (long)Unpacker.Get_int64();
			// Each getter returns a record object that is assigned to the field, so a reference
			// held to the previous record no longer reflects this message.
			dbGuildData = Unpacker.GetProtocolBase<DB_GUILD_DATA>(false);
			dbGuildMemberData = Unpacker.GetProtocolBase<DB_GUILD_MEMBER_DATA>(false);
		}
		public override string DefaultToString ()
		{
			string str = base.DefaultToString();
			if(str!="")str = "{"+str+"},";
			unchecked
			{
				str += accountID.ToString("x")+",";
				// Each nested record's ToString text is wrapped in braces and followed by a comma,
				// giving "{...}," blocks that ParseProtocol reads back in the same order.
				str += "{"+dbGuildData.ToString()+"},";
				str += "{"+dbGuildMemberData.ToString()+"},";
			}
			return str;
		}
		public override bool DefaultParse (ref string p)
		{
			if(p=="")return true;
			if(p[0]=='{')
			{
				string str = p.Substring(1);
				if(base.DefaultParse(ref str))
				{
					int i= str.IndexOf("},");
					if(i>=0)p = str.Substring(i+2);
				}
			}
			if(!ParseLong(ref p,ref accountID)) return false;
			// dbGuildData and dbGuildMemberData are out arguments, so ParseProtocol reassigns each
			// one when it returns.
			if(!ParseProtocol(ref p,out dbGuildData)) return false;
			if(!ParseProtocol(ref p,out dbGuildMemberData)) return false;
			return true;
		}
	};

	/// <summary>
	/// Carries the same two nested records as A2M_CreateGuild, without the accountID.
	/// </summary>
	public class M2C_CreateGuild:ProtocolBase
	{
		public DB_GUILD_DATA dbGuildData = new DB_GUILD_DATA();
		public DB_GUILD_MEMBER_DATA dbGuildMemberData = new DB_GUILD_MEMBER_DATA();
		public M2C_CreateGuild()
		{
			ID = ProtocolID.M2C_CreateGuild;
		}
		public static M2C_CreateGuild  Load(byte[] UnpackData)
		{
			M2C_CreateGuild proto = new M2C_CreateGuild();
			proto.Unpack(UnpackData);
			return proto;
		}
		public static M2C_CreateGuild Load(string p)
		{
			M2C_CreateGuild proto = new M2C_CreateGuild();
			proto.Parse(p);
			return proto;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID)packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			// Same record layout and false flag as A2M_CreateGuild, minus the leading int64
			// accountID.
			packer.PackProtocolBase(dbGuildData,false);
			packer.PackProtocolBase(dbGuildMemberData,false);
		}
		public override void DefaultUnpack(byte[] UnpackData,bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if(unpackID) ID = (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			UnpackedIndex = unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			dbGuildData = Unpacker.GetProtocolBase<DB_GUILD_DATA>(false);
			dbGuildMemberData = Unpacker.GetProtocolBase<DB_GUILD_MEMBER_DATA>(false);
		}
		public override string DefaultToString ()
		{
			string str = base.DefaultToString();
			if(str!="")str = "{"+str+"},";
			unchecked
			{
				// Two brace-wrapped record blocks. With an empty base text, the line starts
				// directly with "{".
				str += "{"+dbGuildData.ToString()+"},";
				str += "{"+dbGuildMemberData.ToString()+"},";
			}
			return str;
		}
		public override bool DefaultParse (ref string p)
		{
			if(p=="")return true;
			if(p[0]=='{')
			{
				string str = p.Substring(1);
				if(base.DefaultParse(ref str))
				{
					int i= str.IndexOf("},");
					if(i>=0)p = str.Substring(i+2);
				}
			}
			if(!ParseProtocol(ref p,out dbGuildData)) return false;
			if(!ParseProtocol(ref p,out dbGuildMemberData)) return false;
			return true;
		}
	};

	/// <summary>
	/// Carries a single int64 guildID after the base members.
	/// </summary>
	public class C2M_JoinGuild:ProtocolBase
	{
		public long guildID = new long();
		public C2M_JoinGuild()
		{
			ID = ProtocolID.C2M_JoinGuild;
		}
		public static C2M_JoinGuild  Load(byte[] UnpackData)
		{
			C2M_JoinGuild proto = new C2M_JoinGuild();
			proto.Unpack(UnpackData);
			return proto;
		}
		public static C2M_JoinGuild Load(string p)
		{
			C2M_JoinGuild proto = new C2M_JoinGuild();
			proto.Parse(p);
			return proto;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID)packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_int64(guildID);
		}
		public override void DefaultUnpack(byte[] UnpackData,bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if(unpackID) ID = (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			UnpackedIndex = unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			guildID = (long)Unpacker.Get_int64();
		}
		public override string DefaultToString ()
		{
			string str = base.DefaultToString();
			if(str!="")str = "{"+str+"},";
			unchecked
			{
				// guildID in hex: for example, 4096 becomes "1000,".
				str += guildID.ToString("x")+",";
			}
			return str;
		}
		public override bool DefaultParse (ref string p)
		{
			if(p=="")return true;
			if(p[0]=='{')
			{
				string str = p.Substring(1);
				if(base.DefaultParse(ref str))
				{
					int i= str.IndexOf("},");
					if(i>=0)p = str.Substring(i+2);
				}
			}
			if(!ParseLong(ref p,ref guildID)) return false;
			return true;
		}
	};

	/// <summary>
	/// Carries accountID and guildID, both int64, in that order.
	/// </summary>
	public class M2A_JoinGuild:ProtocolBase
	{
		public long accountID = new long();
		public long guildID = new long();
		public M2A_JoinGuild()
		{
			ID = ProtocolID.M2A_JoinGuild;
		}
		public static M2A_JoinGuild  Load(byte[] UnpackData)
		{
			M2A_JoinGuild proto = new M2A_JoinGuild();
			proto.Unpack(UnpackData);
			return proto;
		}
		public static M2A_JoinGuild Load(string p)
		{
			M2A_JoinGuild proto = new M2A_JoinGuild();
			proto.Parse(p);
			return proto;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID)packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			// Both fields are int64, so swapping these two lines without also swapping
			// UnpackMembers would exchange the IDs without any read failing.
			packer.Pack_int64(accountID);
			packer.Pack_int64(guildID);
		}
		public override void DefaultUnpack(byte[] UnpackData,bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if(unpackID) ID = (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			UnpackedIndex = unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			accountID = (long)Unpacker.Get_int64();
			guildID = (long)Unpacker.Get_int64();
		}
		public override string DefaultToString ()
		{
			string str = base.DefaultToString();
			if(str!="")str = "{"+str+"},";
			unchecked
			{
				str += accountID.ToString("x")+",";
				str += guildID.ToString("x")+",";
			}
			return str;
		}
		public override bool DefaultParse (ref string p)
		{
			if(p=="")return true;
			if(p[0]=='{')
			{
				string str = p.Substring(1);
				if(base.DefaultParse(ref str))
				{
					int i= str.IndexOf("},");
					if(i>=0)p = str.Substring(i+2);
				}
			}
			// Same order as DefaultToString: accountID text first, guildID second.
			if(!ParseLong(ref p,ref accountID)) return false;
			if(!ParseLong(ref p,ref guildID)) return false;
			return true;
		}
	};

	/// <summary>
	/// Carries accountID together with one DB_GUILD_DATA record.
	/// </summary>
	public class A2M_JoinGuild:ProtocolBase
	{
		public long accountID = new long();
		public DB_GUILD_DATA dbGuildData = new DB_GUILD_DATA();
		public A2M_JoinGuild()
		{
			ID = ProtocolID.A2M_JoinGuild;
		}
		public static A2M_JoinGuild  Load(byte[] UnpackData)
		{
			A2M_JoinGuild proto = new A2M_JoinGuild();
			proto.Unpack(UnpackData);
			return proto;
		}
		public static A2M_JoinGuild Load(string p)
		{
			A2M_JoinGuild proto = new A2M_JoinGuild();
			proto.Parse(p);
			return proto;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID)packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_int64(accountID);
			// The record is packed with false, matching GetProtocolBase<DB_GUILD_DATA>(false) in
			// UnpackMembers.
			packer.PackProtocolBase(dbGuildData,false);
		}
		public override void DefaultUnpack(byte[] UnpackData,bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if(unpackID) ID = (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			UnpackedIndex = unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			accountID = (long)Unpacker.Get_int64();
			dbGuildData = Unpacker.GetProtocolBase<DB_GUILD_DATA>(false);
		}
		public override string DefaultToString ()
		{
			string str = base.DefaultToString();
			if(str!="")str = "{"+str+"},";
			unchecked
			{
				str += accountID.ToString("x")+",";
				// With an empty base text, accountID 1 and a record whose text is R, the line is
				// "1,{R},".
				str += "{"+dbGuildData.ToString()+"},";
			}
			return str;
		}
		public override bool DefaultParse (ref string p)
		{
			if(p=="")return true;
			if(p[0]=='{')
			{
				string str = p.Substring(1);
				if(base.DefaultParse(ref str))
				{
					int i= str.IndexOf("},");
					if(i>=0)p = str.Substring(i+2);
				}
			}
			if(!ParseLong(ref p,ref accountID)) return false;
			if(!ParseProtocol(ref p,out dbGuildData)) return false;
			return true;
		}
	};

	/// <summary>
	/// Carries only a DB_GUILD_DATA record, with no accountID.
	/// </summary>
	public class M2C_JoinGuild:ProtocolBase
	{
		public DB_GUILD_DATA dbGuildData = new DB_GUILD_DATA();
		public M2C_JoinGuild()
		{
			ID = ProtocolID.M2C_JoinGuild;
		}
		public static M2C_JoinGuild  Load(byte[] UnpackData)
		{
			M2C_JoinGuild proto = new M2C_JoinGuild();
			proto.Unpack(UnpackData);
			return proto;
		}
		public static M2C_JoinGuild Load(string p)
		{
			M2C_JoinGuild proto = new M2C_JoinGuild();
			proto.Parse(p);
			return proto;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID)packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.PackProtocolBase(dbGuildData,false);
		}
		public override void DefaultUnpack(byte[] UnpackData,bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if(unpackID) ID = (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			UnpackedIndex = unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			dbGuildData = Unpacker.GetProtocolBase<DB_GUILD_DATA>(false);
		}
		public override string DefaultToString ()
		{
			string str = base.DefaultToString();
			if(str!="")str = "{"+str+"},";
			unchecked
			{
				str += "{"+dbGuildData.ToString()+"},";
			}
			return str;
		}
		public override bool DefaultParse (ref string p)
		{
			if(p=="")return true;
			if(p[0]=='{')
			{
				string str = p.Substring(1);
				if(base.DefaultParse(ref str))
				{
					int i= str.IndexOf("},");
					if(i>=0)p = str.Substring(i+2);
				}
			}
			// The record's text must begin with its own "{" block at the current position of p.
			if(!ParseProtocol(ref p,out dbGuildData)) return false;
			return true;
		}
	};

	/// <summary>
	/// Has the same layout as C2M_JoinGuild, a single int64 guildID, so the two differ only in
	/// their ProtocolID.
	/// </summary>
	public class C2M_GuildApply:ProtocolBase
	{
		public long guildID = new long();
		public C2M_GuildApply()
		{
			ID = ProtocolID.C2M_GuildApply;
		}
		public static C2M_GuildApply  Load(byte[] UnpackData)
		{
			C2M_GuildApply proto = new C2M_GuildApply();
			proto.Unpack(UnpackData);
			return proto;
		}
		public static C2M_GuildApply Load(string p)
		{
			C2M_GuildApply proto = new C2M_GuildApply();
			proto.Parse(p);
			return proto;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID)packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			// Just one int64 is written after the base members.
			packer.Pack_int64(guildID);
		}
		public override void DefaultUnpack(byte[] UnpackData,bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if(unpackID) ID = (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			UnpackedIndex = unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			guildID = (long)Unpacker.Get_int64();
		}
		public override string DefaultToString ()
		{
			string str = base.DefaultToString();
			if(str!="")str = "{"+str+"},";
			unchecked
			{
				str += guildID.ToString("x")+",";
			}
			return str;
		}
		public override bool DefaultParse (ref string p)
		{
			if(p=="")return true;
			if(p[0]=='{')
			{
				string str = p.Substring(1);
				if(base.DefaultParse(ref str))
				{
					int i= str.IndexOf("},");
					if(i>=0)p = str.Substring(i+2);
				}
			}
			if(!ParseLong(ref p,ref guildID)) return false;
			return true;
		}
	};

	/// <summary>
	/// Laid out like M2A_JoinGuild: accountID, then guildID. When the ID is not packed, only the
	/// receiving type determines which of the two a buffer is read as.
	/// </summary>
	public class M2A_GuildApply:ProtocolBase
	{
		public long accountID = new long();
		public long guildID = new long();
		public M2A_GuildApply()
		{
			ID = ProtocolID.M2A_GuildApply;
		}
		public static M2A_GuildApply  Load(byte[] UnpackData)
		{
			M2A_GuildApply proto = new M2A_GuildApply();
			proto.Unpack(UnpackData);
			return proto;
		}
		public static M2A_GuildApply Load(string p)
		{
			M2A_GuildApply proto = new M2A_GuildApply();
			proto.Parse(p);
			return proto;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID)packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_int64(accountID);
			packer.Pack_int64(guildID);
		}
		public override void DefaultUnpack(byte[] UnpackData,bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if(unpackID) ID = (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			UnpackedIndex = unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			accountID = (long)Unpacker.Get_int64();
			guildID = (long)Unpacker.Get_int64();
		}
		public override string DefaultToString ()
		{
			string str = base.DefaultToString();
			if(str!="")str = "{"+str+"},";
			unchecked
			{
				str += accountID.ToString("x")+",";
				str += guildID.ToString("x")+",";
			}
			return str;
		}
		public override bool DefaultParse (ref string p)
		{
			if(p=="")return true;
			if(p[0]=='{')
			{
				string str = p.Substring(1);
				if(base.DefaultParse(ref str))
				{
					int i= str.IndexOf("},");
					if(i>=0)p = str.Substring(i+2);
				}
			}
			if(!ParseLong(ref p,ref accountID)) return false;
			if(!ParseLong(ref p,ref guildID)) return false;
			return true;
		}
	};

	/// <summary>
	/// Carries only accountID.
	/// </summary>
	public class A2M_GuildApply:ProtocolBase
	{
		public long accountID = new long();
		public A2M_GuildApply()
		{
			ID = ProtocolID.A2M_GuildApply;
		}
		public static A2M_GuildApply  Load(byte[] UnpackData)
		{
			A2M_GuildApply proto = new A2M_GuildApply();
			proto.Unpack(UnpackData);
			return proto;
		}
		public static A2M_GuildApply Load(string p)
		{
			A2M_GuildApply proto = new A2M_GuildApply();
			proto.Parse(p);
			return proto;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID)packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			// The single int64 after the base members. UnpackMembers reads it back the same way.
			packer.Pack_int64(accountID);
		}
		public override void DefaultUnpack(byte[] UnpackData,bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if(unpackID) ID = (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			UnpackedIndex = unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			accountID = (long)Unpacker.Get_int64();
		}
		public override string DefaultToString ()
		{
			string str = base.DefaultToString();
			if(str!="")str = "{"+str+"},";
			unchecked
			{
				str += accountID.ToString("x")+",";
			}
			return str;
		}
		public override bool DefaultParse (ref string p)
		{
			if(p=="")return true;
			if(p[0]=='{')
			{
				string str = p.Substring(1);
				if(base.DefaultParse(ref str))
				{
					int i= str.IndexOf("},");
					if(i>=0)p = str.Substring(i+2);
				}
			}
			if(!ParseLong(ref p,ref accountID)) return false;
			return true;
		}
	};

	/// <summary>
	/// Has no fields of its own. Its binary form is the optional ID plus the base members, and its
	/// text form is only the base part.
	/// </summary>
	public class M2C_GuildApply:ProtocolBase
	{
		public M2C_GuildApply()
		{
			ID = ProtocolID.M2C_GuildApply;
		}
		public static M2C_GuildApply  Load(byte[] UnpackData)
		{
			M2C_GuildApply proto = new M2C_GuildApply();
			proto.Unpack(UnpackData);
			return proto;
		}
		public static M2C_GuildApply Load(string p)
		{
			M2C_GuildApply proto = new M2C_GuildApply();
			proto.Parse(p);
			return proto;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID)packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			// Only base members are written, so with no base members the buffer holds at most the
			// ID.
			base.PackMembers(ref packer);
		}
		public override void DefaultUnpack(byte[] UnpackData,bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if(unpackID) ID = (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			UnpackedIndex = unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
		}
		public override string DefaultToString ()
		{
			string str = base.DefaultToString();
			if(str!="")str = "{"+str+"},";
			// If the base text is empty, the result is the empty string.
			return str;
		}
		public override bool DefaultParse (ref string p)
		{
			if(p=="")return true;
			if(p[0]=='{')
			{
				string str = p.Substring(1);
				if(base.DefaultParse(ref str))
				{
					int i= str.IndexOf("},");
					if(i>=0)p = str.Substring(i+2);
				}
			}
			// Nothing is read after the optional base part. Any text remaining in p is left
			// unexamined, and the method returns true.
			return true;
		}
	};

	/// <summary>
	/// Carries applicantAccountID and isAgree.
	/// </summary>
	public class C2M_GuildApplyCheck:ProtocolBase
	{
		public long applicantAccountID = new long();
		public bool isAgree = new bool();
		public C2M_GuildApplyCheck()
		{
			ID = ProtocolID.C2M_GuildApplyCheck;
		}
		public static C2M_GuildApplyCheck  Load(byte[] UnpackData)
		{
			C2M_GuildApplyCheck proto = new C2M_GuildApplyCheck();
			proto.Unpack(UnpackData);
			return proto;
		}
		public static C2M_GuildApplyCheck Load(string p)
		{
			C2M_GuildApplyCheck proto = new C2M_GuildApplyCheck();
			proto.Parse(p);
			return proto;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID)packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_int64(applicantAccountID);
			// The int64 comes before the bool, the same order UnpackMembers and DefaultParse use.
			packer.Pack_boolean(isAgree);
		}
		public override void DefaultUnpack(byte[] UnpackData,bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if(unpackID) ID = (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			UnpackedIndex = unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			applicantAccountID = (long)Unpacker.Get_int64();
			isAgree = (bool)Unpacker.Get_boolean();
		}
		public override string DefaultToString ()
		{
			string str = base.DefaultToString();
			if(str!="")str = "{"+str+"},";
			unchecked
			{
				str += applicantAccountID.ToString("x")+",";
				// With an empty base text, applicantAccountID 42 and isAgree true, the line is
				// "2a,1,".
				str += (isAgree==false)?"0,":"1,";
			}
			return str;
		}
		public override bool DefaultParse (ref string p)
		{
			if(p=="")return true;
			if(p[0]=='{')
			{
				string str = p.Substring(1);
				if(base.DefaultParse(ref str))
				{
					int i= str.IndexOf("},");
					if(i>=0)p = str.Substring(i+2);
				}
			}
			// Reads the hex ID first and then the "0" or "1" flag. A failure on the ID returns
			// before isAgree is touched.
			if(!ParseLong(ref p,ref applicantAccountID)) return false;
			if(!ParseBool(ref p,ref isAgree)) return false;
			return true;
		}
	};

}
