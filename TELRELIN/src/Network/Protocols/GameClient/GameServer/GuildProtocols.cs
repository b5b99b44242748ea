/*
 * Defines guild-related network messages, each a ProtocolBase subclass whose constructor stamps
 * its ProtocolID and whose fields move between two forms: a binary buffer through BinaryPacker and
 * BinaryUnpacker, and a comma-terminated text form through DefaultToString and DefaultParse.
 * Messages come in sets sharing a suffix, and some variants put an accountID ahead of another
 * variant's fields; for example, M2A_GuildEdit is C2M_GuildEdit's fields with accountID first.
 * Every class handles the base members first and then its own fields in declaration order, and the
 * pack, unpack, print and parse orders must stay identical for data to survive a round trip.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer {
	using System;

/// <summary>
/// Holds two 64-bit account IDs, accountID and expelledAccountID, written after whatever the base
/// members contribute.
/// </summary>
public class M2A_ExpelGuildMember : ProtocolBase
{
	public long		accountID;
	public long		expelledAccountID;

	public M2A_ExpelGuildMember()
	{
		// Setting ID here lets DefaultPack(true) write the right message type; DefaultUnpack with
		// unpackID true overwrites it with whatever value the buffer holds.
		ID = ProtocolID.M2A_ExpelGuildMember;
	}
	/// <summary>
	/// Builds an empty message and fills it from a byte array through Unpack; the array is expected
	/// to follow the layout that PackMembers writes.
	/// </summary>
	public static M2A_ExpelGuildMember Load(byte[] UnpackData)
	{
		M2A_ExpelGuildMember obj = new M2A_ExpelGuildMember();
		obj.Unpack(UnpackData);
		return obj;
	}
	/// <summary>
	/// Builds an empty message and fills it from the text form produced by DefaultToString.
	/// </summary>
	public static M2A_ExpelGuildMember Load(string p)
	{
		M2A_ExpelGuildMember obj = new M2A_ExpelGuildMember();
		obj.Parse(p);
		return obj;
	}
	/// <summary>
	/// Writes the ID as an unsigned 32-bit prefix only when packID is true, then the members, and
	/// stores the finished buffer in Data, replacing any earlier one. The reader must know whether
	/// the prefix is there, since DefaultUnpack reads it only when told to.
	/// </summary>
	public override void DefaultPack(bool packID)
	{
		BinaryPacker Packer = new BinaryPacker();
		if (packID)
			Packer.PackU32((uint)ID);
		PackMembers(ref Packer);
		Data = Packer.GetBuffer();
	}
	/// <summary>
	/// This order is the binary layout: base members, accountID, expelledAccountID. Both fields are
	/// int64, so swapping two lines in only this method or only UnpackMembers silently exchanges
	/// the two values instead of failing.
	/// </summary>
	public override void PackMembers(ref BinaryPacker packer)
	{
		base.PackMembers(ref packer);
		packer.Pack_int64(accountID);
		packer.Pack_int64(expelledAccountID);
	}
	/// <summary>
	/// A fresh unpacker starts at the beginning of UnpackData. UnpackedIndex keeps the unpacker's
	/// position after the last field, so a caller can see how far into the buffer this message ran.
	/// </summary>
	public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	{
		BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
		if (unpackID)
			ID = (ProtocolID)Unpacker.GetU32();
		UnpackMembers(ref Unpacker);
		UnpackedIndex = Unpacker.Index;
	}
	public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	{
		base.UnpackMembers(ref Unpacker);
		accountID = Unpacker.Get_int64();
		expelledAccountID = Unpacker.Get_int64();
	}
	/// <summary>
	/// Produces the text form. When the base part is not empty it is wrapped as {...}, and each
	/// field follows in hex with a trailing comma. With an empty base part, accountID 255 and
	/// expelledAccountID 16 give "ff,10,".
	/// </summary>
	public override string DefaultToString()
	{
		string a=base.DefaultToString();
		if(a!="")a="{"+a+"},";
		a += accountID.ToString("x")+",";
		a += expelledAccountID.ToString("x")+",";
		return a;
	}
	/// <summary>
	/// Consumes p field by field. An empty p returns true and leaves every field as it was. A
	/// leading '{' marks a base part, which is handed to base.DefaultParse without the brace; p
	/// then becomes whatever follows the first "}," in the text that call leaves, but only when the
	/// call succeeds and the marker is found. The first ParseLong that fails returns false, and
	/// later fields stay unchanged.
	/// </summary>
	public override bool DefaultParse(ref string p)
	{
		if (p == "")
			return true;
		if (p[0] == '{')
		{
			string t = p.Substring(1);
			if (base.DefaultParse(ref t))
			{
				int index = t.IndexOf("},");
				if (index >= 0)
				p = t.Substring(index + 2);
			}
		}

		if (!ProtocolBase.ParseLong(ref p, ref accountID))
		return false ;
		if (!ProtocolBase.ParseLong(ref p, ref expelledAccountID))
		return false ;
		return true;
	}
}
/// <summary>
/// Pairs accountID with an array of member records and an array of log records. Both arrays start
/// empty rather than null, so a freshly built message already has arrays to pack or print.
/// </summary>
public class A2M_ExpelGuildMember : ProtocolBase
{
	public long		accountID;
	public DB_GUILD_MEMBER_DATA[]		dbGuildMemberDatas=new DB_GUILD_MEMBER_DATA[0];
	public DB_GUILD_LOG_DATA[]		dbGuildLogDatas=new DB_GUILD_LOG_DATA[0];

	public A2M_ExpelGuildMember()
	{
		ID = ProtocolID.A2M_ExpelGuildMember;
	}
	public static A2M_ExpelGuildMember Load(byte[] UnpackData)
	{
		A2M_ExpelGuildMember obj = new A2M_ExpelGuildMember();
		obj.Unpack(UnpackData);
		return obj;
	}
	public static A2M_ExpelGuildMember Load(string p)
	{
		A2M_ExpelGuildMember obj = new A2M_ExpelGuildMember();
		obj.Parse(p);
		return obj;
	}
	public override void DefaultPack(bool packID)
	{
		BinaryPacker Packer = new BinaryPacker();
		if (packID)
			Packer.PackU32((uint)ID);
		PackMembers(ref Packer);
		Data = Packer.GetBuffer();
	}
	/// <summary>
	/// PackArray writes each array, and UnpackMembers reads it back with GetArray_ProtocolBase
	/// given the element type explicitly. Those element types must match the ones declared here, in
	/// the same order, or every field after the mismatch is misread.
	/// </summary>
	public override void PackMembers(ref BinaryPacker packer)
	{
		base.PackMembers(ref packer);
		packer.Pack_int64(accountID);
		packer.PackArray(dbGuildMemberDatas);
		packer.PackArray(dbGuildLogDatas);
	}
	public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	{
		BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
		if (unpackID)
			ID = (ProtocolID)Unpacker.GetU32();
		UnpackMembers(ref Unpacker);
		UnpackedIndex = Unpacker.Index;
	}
	public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	{
		base.UnpackMembers(ref Unpacker);
		accountID = Unpacker.Get_int64();
		// Replaces the field initializer's empty arrays with whatever the unpacker returns for
		// this buffer.
		dbGuildMemberDatas = Unpacker.GetArray_ProtocolBase<DB_GUILD_MEMBER_DATA>();
		dbGuildLogDatas = Unpacker.GetArray_ProtocolBase<DB_GUILD_LOG_DATA>();
	}
	/// <summary>
	/// Each array's ArrayToString output is followed by a comma; DefaultParse reads them back with
	/// ParseArray in this same member-then-log order.
	/// </summary>
	public override string DefaultToString()
	{
		string a=base.DefaultToString();
		if(a!="")a="{"+a+"},";
		a += accountID.ToString("x")+",";
		a += ProtocolBase.ArrayToString(dbGuildMemberDatas)+",";
		a += ProtocolBase.ArrayToString(dbGuildLogDatas)+",";
		return a;
	}
	public override bool DefaultParse(ref string p)
	{
		if (p == "")
			return true;
		if (p[0] == '{')
		{
			string t = p.Substring(1);
			if (base.DefaultParse(ref t))
			{
				int index = t.IndexOf("},");
				if (index >= 0)
				p = t.Substring(index + 2);
			}
		}

		if (!ProtocolBase.ParseLong(ref p, ref accountID))
		return false ;
		// ParseArray assigns through an out parameter, so each array field is reassigned by its
		// call, and an early failure returns false before the log array is touched.
		if (!ProtocolBase.ParseArray<DB_GUILD_MEMBER_DATA>(ref p, out dbGuildMemberDatas))
		return false ;
		if (!ProtocolBase.ParseArray<DB_GUILD_LOG_DATA>(ref p, out dbGuildLogDatas))
		return false ;
		return true;
	}
}
/// <summary>
/// Holds the same member and log arrays as A2M_ExpelGuildMember but without accountID, so the
/// payload begins directly with the member array after the base members.
/// </summary>
public class M2C_ExpelGuildMember : ProtocolBase
{
	public DB_GUILD_MEMBER_DATA[]		dbGuildMemberDatas=new DB_GUILD_MEMBER_DATA[0];
	public DB_GUILD_LOG_DATA[]		dbGuildLogDatas=new DB_GUILD_LOG_DATA[0];

	public M2C_ExpelGuildMember()
	{
		ID = ProtocolID.M2C_ExpelGuildMember;
	}
	public static M2C_ExpelGuildMember Load(byte[] UnpackData)
	{
		M2C_ExpelGuildMember obj = new M2C_ExpelGuildMember();
		obj.Unpack(UnpackData);
		return obj;
	}
	public static M2C_ExpelGuildMember Load(string p)
	{
		M2C_ExpelGuildMember obj = new M2C_ExpelGuildMember();
		obj.Parse(p);
		return obj;
	}
	public override void DefaultPack(bool packID)
	{
		BinaryPacker Packer = new BinaryPacker();
		if (packID)
			Packer.PackU32((uint)ID);
		PackMembers(ref Packer);
		Data = Packer.GetBuffer();
	}
	/// <summary>
	/// The member array must stay ahead of the log array here, in UnpackMembers, in DefaultToString
	/// and in DefaultParse.
	/// </summary>
	public override void PackMembers(ref BinaryPacker packer)
	{
		base.PackMembers(ref packer);
		packer.PackArray(dbGuildMemberDatas);
		packer.PackArray(dbGuildLogDatas);
	}
	public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	{
		BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
		if (unpackID)
			ID = (ProtocolID)Unpacker.GetU32();
		UnpackMembers(ref Unpacker);
		UnpackedIndex = Unpacker.Index;
	}
	public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	{
		base.UnpackMembers(ref Unpacker);
		dbGuildMemberDatas = Unpacker.GetArray_ProtocolBase<DB_GUILD_MEMBER_DATA>();
		dbGuildLogDatas = Unpacker.GetArray_ProtocolBase<DB_GUILD_LOG_DATA>();
	}
	public override string DefaultToString()
	{
		string a=base.DefaultToString();
		if(a!="")a="{"+a+"},";
		a += ProtocolBase.ArrayToString(dbGuildMemberDatas)+",";
		a += ProtocolBase.ArrayToString(dbGuildLogDatas)+",";
		return a;
	}
	/// <summary>
	/// An empty p returns true before either array is assigned, so both keep their initial empty
	/// arrays.
	/// </summary>
	public override bool DefaultParse(ref string p)
	{
		if (p == "")
			return true;
		if (p[0] == '{')
		{
			string t = p.Substring(1);
			if (base.DefaultParse(ref t))
			{
				int index = t.IndexOf("},");
				if (index >= 0)
				p = t.Substring(index + 2);
			}
		}

		if (!ProtocolBase.ParseArray<DB_GUILD_MEMBER_DATA>(ref p, out dbGuildMemberDatas))
		return false ;
		if (!ProtocolBase.ParseArray<DB_GUILD_LOG_DATA>(ref p, out dbGuildLogDatas))
		return false ;
		return true;
	}
}
/// <summary>
/// Holds five values: a badge icon name, a needApply flag, a levelLimit and two free-text strings,
/// bulletin and introduction. The strings start as "" instead of null.
/// </summary>
public class C2M_GuildEdit : ProtocolBase
{
	public string	newBadgeIconName="";
	public bool		needApply;
	public int		levelLimit;
	public string	bulletin="";
	public string	introduction="";

	public C2M_GuildEdit()
	{
		ID = ProtocolID.C2M_GuildEdit;
	}
	public static C2M_GuildEdit Load(byte[] UnpackData)
	{
		C2M_GuildEdit obj = new C2M_GuildEdit();
		obj.Unpack(UnpackData);
		return obj;
	}
	public static C2M_GuildEdit Load(string p)
	{
		C2M_GuildEdit obj = new C2M_GuildEdit();
		obj.Parse(p);
		return obj;
	}
	public override void DefaultPack(bool packID)
	{
		BinaryPacker Packer = new BinaryPacker();
		if (packID)
			Packer.PackU32((uint)ID);
		PackMembers(ref Packer);
		Data = Packer.GetBuffer();
	}
	/// <summary>
	/// Strings, a boolean and an int32 are interleaved, so UnpackMembers must call Get_string,
	/// Get_boolean, Get_int32, Get_string, Get_string in exactly this sequence.
	/// </summary>
	public override void PackMembers(ref BinaryPacker packer)
	{
		base.PackMembers(ref packer);
		packer.Pack_string(newBadgeIconName);
		packer.Pack_boolean(needApply);
		packer.Pack_int32(levelLimit);
		packer.Pack_string(bulletin);
		packer.Pack_string(introduction);
	}
	public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	{
		BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
		if (unpackID)
			ID = (ProtocolID)Unpacker.GetU32();
		UnpackMembers(ref Unpacker);
		UnpackedIndex = Unpacker.Index;
	}
	public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	{
		base.UnpackMembers(ref Unpacker);
		newBadgeIconName = Unpacker.Get_string();
		needApply = Unpacker.Get_boolean();
		levelLimit = Unpacker.Get_int32();
		bulletin = Unpacker.Get_string();
		introduction = Unpacker.Get_string();
	}
	/// <summary>
	/// Strings are appended exactly as stored, the bool as 1 or 0 and levelLimit in hex. With icon
	/// "a", needApply true, levelLimit 20, an empty bulletin and introduction "x", the result is
	/// "a,1,14,,x,".
	/// </summary>
	public override string DefaultToString()
	{
		string a=base.DefaultToString();
		if(a!="")a="{"+a+"},";
		a += newBadgeIconName+",";
		a += needApply?"1,":"0,";
		a += levelLimit.ToString("x")+",";
		a += bulletin+",";
		a += introduction+",";
		return a;
	}
	/// <summary>
	/// Reads with ParseString, ParseBool and ParseInt in the order DefaultToString wrote the
	/// fields; a failure at any step returns false and leaves the later fields as they were.
	/// </summary>
	public override bool DefaultParse(ref string p)
	{
		if (p == "")
			return true;
		if (p[0] == '{')
		{
			string t = p.Substring(1);
			if (base.DefaultParse(ref t))
			{
				int index = t.IndexOf("},");
				if (index >= 0)
				p = t.Substring(index + 2);
			}
		}

		if (!ProtocolBase.ParseString(ref p, ref newBadgeIconName))
		return false ;
		if (!ProtocolBase.ParseBool(ref p, ref needApply))
		return false ;
		if (!ProtocolBase.ParseInt(ref p, ref levelLimit))
		return false ;
		if (!ProtocolBase.ParseString(ref p, ref bulletin))
		return false ;
		if (!ProtocolBase.ParseString(ref p, ref introduction))
		return false ;
		return true;
	}
}
/// <summary>
/// Holds C2M_GuildEdit's five values with accountID placed first in the binary, text and parse
/// order alike.
/// </summary>
public class M2A_GuildEdit : ProtocolBase
{
	public long		accountID;
	public string	newBadgeIconName="";
	public bool		needApply;
	public int		levelLimit;
	public string	bulletin="";
	public string	introduction="";

	public M2A_GuildEdit()
	{
		ID = ProtocolID.M2A_GuildEdit;
	}
	public static M2A_GuildEdit Load(byte[] UnpackData)
	{
		M2A_GuildEdit obj = new M2A_GuildEdit();
		obj.Unpack(UnpackData);
		return obj;
	}
	public static M2A_GuildEdit Load(string p)
	{
		M2A_GuildEdit obj = new M2A_GuildEdit();
		obj.Parse(p);
		return obj;
	}
	public override void DefaultPack(bool packID)
	{
		BinaryPacker Packer = new BinaryPacker();
		if (packID)
			Packer.PackU32((uint)ID);
		PackMembers(ref Packer);
		Data = Packer.GetBuffer();
	}
	/// <summary>
	/// accountID leads the layout; after it, the fields follow the same sequence and types as
	/// C2M_GuildEdit's PackMembers.
	/// </summary>
	public override void PackMembers(ref BinaryPacker packer)
	{
		base.PackMembers(ref packer);
		packer.Pack_int64(accountID);
		packer.Pack_string(newBadgeIconName);
		packer.Pack_boolean(needApply);
		packer.Pack_int32(levelLimit);
		packer.Pack_string(bulletin);
		packer.Pack_string(introduction);
	}
	public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	{
		BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
		if (unpackID)
			ID = (ProtocolID)Unpacker.GetU32();
		UnpackMembers(ref Unpacker);
		UnpackedIndex = Unpacker.Index;
	}
	public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	{
		base.UnpackMembers(ref Unpacker);
		accountID = Unpacker.Get_int64();
		newBadgeIconName = Unpacker.Get_string();
		needApply = Unpacker.Get_boolean();
		levelLimit = Unpacker.Get_int32();
		bulletin = Unpacker.Get_string();
		introduction = Unpacker.Get_string();
	}
	/// <summary>
	/// levelLimit is printed in hex here too; a negative value such as -1 prints as ffffffff,
	/// because int32 hex formatting shows the two's-complement bits.
	/// </summary>
	public override string DefaultToString()
	{
		string a=base.DefaultToString();
		if(a!="")a="{"+a+"},";
		a += accountID.ToString("x")+",";
		a += newBadgeIconName+",";
		a += needApply?"1,":"0,";
		a += levelLimit.ToString("x")+",";
		a += bulletin+",";
		a += introduction+",";
		return a;
	}
	/// <summary>
	/// The six fields are parsed in the order DefaultToString writes them, starting with ParseLong
	/// for accountID.
	/// </summary>
	public override bool DefaultParse(ref string p)
	{
		if (p == "")
			return true;
		if (p[0] == '{')
		{
			string t = p.Substring(1);
			if (base.DefaultParse(ref t))
			{
				int index = t.IndexOf("},");
				if (index >= 0)
				p = t.Substring(index + 2);
			}
		}

		if (!ProtocolBase.ParseLong(ref p, ref accountID))
		return false ;
		if (!ProtocolBase.ParseString(ref p, ref newBadgeIconName))
		return false ;
		if (!ProtocolBase.ParseBool(ref p, ref needApply))
		return false ;
		if (!ProtocolBase.ParseInt(ref p, ref levelLimit))
		return false ;
		if (!ProtocolBase.ParseString(ref p, ref bulletin))
		return false ;
		if (!ProtocolBase.ParseString(ref p, ref introduction))
		return false ;
		return true;
	}
}
/// <summary>
/// Sends a whole DB_GUILD_DATA record along with accountID. The record starts as a new instance, so
/// DefaultToString can call its ToString on a freshly built message.
/// </summary>
public class A2M_GuildEdit : ProtocolBase
{
	public long		accountID;
	public DB_GUILD_DATA		dbGuildData=new DB_GUILD_DATA();

	public A2M_GuildEdit()
	{
		ID = ProtocolID.A2M_GuildEdit;
	}
	public static A2M_GuildEdit Load(byte[] UnpackData)
	{
		A2M_GuildEdit obj = new A2M_GuildEdit();
		obj.Unpack(UnpackData);
		return obj;
	}
	public static A2M_GuildEdit Load(string p)
	{
		A2M_GuildEdit obj = new A2M_GuildEdit();
		obj.Parse(p);
		return obj;
	}
	public override void DefaultPack(bool packID)
	{
		BinaryPacker Packer = new BinaryPacker();
		if (packID)
			Packer.PackU32((uint)ID);
		PackMembers(ref Packer);
		Data = Packer.GetBuffer();
	}
	/// <summary>
	/// The nested record is packed with false as the flag, and UnpackMembers reads it with false;
	/// the two flags have to change together or the record is read with a different layout than it
	/// was written.
	/// </summary>
	public override void PackMembers(ref BinaryPacker packer)
	{
		base.PackMembers(ref packer);
		packer.Pack_int64(accountID);
		packer.PackProtocolBase(dbGuildData, false);
	}
	public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	{
		BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
		if (unpackID)
			ID = (ProtocolID)Unpacker.GetU32();
		UnpackMembers(ref Unpacker);
		UnpackedIndex = Unpacker.Index;
	}
	public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	{
		base.UnpackMembers(ref Unpacker);
		accountID = Unpacker.Get_int64();
		// Replaces the initializer's instance with the one GetProtocolBase builds from the buffer.
		dbGuildData = Unpacker.GetProtocolBase<DB_GUILD_DATA>(false);
	}
	/// <summary>
	/// The nested record's ToString output is wrapped in braces and followed by a comma; accountID
	/// 1 with a record that prints as r gives "1,{r},".
	/// </summary>
	public override string DefaultToString()
	{
		string a=base.DefaultToString();
		if(a!="")a="{"+a+"},";
		a += accountID.ToString("x")+",";
		a += "{" + dbGuildData.ToString() + "},";
		return a;
	}
	/// <summary>
	/// ParseProtocol assigns dbGuildData through an out parameter, replacing the instance set by
	/// the field initializer whenever the text is non-empty.
	/// </summary>
	public override bool DefaultParse(ref string p)
	{
		if (p == "")
			return true;
		if (p[0] == '{')
		{
			string t = p.Substring(1);
			if (base.DefaultParse(ref t))
			{
				int index = t.IndexOf("},");
				if (index >= 0)
				p = t.Substring(index + 2);
			}
		}

		if (!ProtocolBase.ParseLong(ref p, ref accountID))
		return false ;
		if (!ProtocolBase.ParseProtocol<DB_GUILD_DATA>(ref p, out dbGuildData))
		return false ;
		return true;
	}
}
/// <summary>
/// Sends only the DB_GUILD_DATA record, with the same false-flag packing and brace-wrapped text as
/// A2M_GuildEdit but without accountID.
/// </summary>
public class M2C_GuildEdit : ProtocolBase
{
	public DB_GUILD_DATA		dbGuildData=new DB_GUILD_DATA();

	public M2C_GuildEdit()
	{
		ID = ProtocolID.M2C_GuildEdit;
	}
	public static M2C_GuildEdit Load(byte[] UnpackData)
	{
		M2C_GuildEdit obj = new M2C_GuildEdit();
		obj.Unpack(UnpackData);
		return obj;
	}
	public static M2C_GuildEdit Load(string p)
	{
		M2C_GuildEdit obj = new M2C_GuildEdit();
		obj.Parse(p);
		return obj;
	}
	public override void DefaultPack(bool packID)
	{
		BinaryPacker Packer = new BinaryPacker();
		if (packID)
			Packer.PackU32((uint)ID);
		PackMembers(ref Packer);
		Data = Packer.GetBuffer();
	}
	public override void PackMembers(ref BinaryPacker packer)
	{
		base.PackMembers(ref packer);
		packer.PackProtocolBase(dbGuildData, false);
	}
	public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	{
		BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
		if (unpackID)
			ID = (ProtocolID)Unpacker.GetU32();
		UnpackMembers(ref Unpacker);
		UnpackedIndex = Unpacker.Index;
	}
	public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	{
		base.UnpackMembers(ref Unpacker);
		dbGuildData = Unpacker.GetProtocolBase<DB_GUILD_DATA>(false);
	}
	public override string DefaultToString()
	{
		string a=base.DefaultToString();
		if(a!="")a="{"+a+"},";
		// With an empty base part, the whole text is the record's own output in braces plus a
		// trailing comma.
		a += "{" + dbGuildData.ToString() + "},";
		return a;
	}
	public override bool DefaultParse(ref string p)
	{
		if (p == "")
			return true;
		if (p[0] == '{')
		{
			string t = p.Substring(1);
			if (base.DefaultParse(ref t))
			{
				int index = t.IndexOf("},");
				if (index >= 0)
				p = t.Substring(index + 2);
			}
		}

		if (!ProtocolBase.ParseProtocol<DB_GUILD_DATA>(ref p, out dbGuildData))
		return false ;
		return true;
	}
}
/// <summary>
/// Names one member by memberAccountID, packed as a single int64 after the base members and printed
/// as one hex field.
/// </summary>
public class C2M_GetGuildMemberInfoData : ProtocolBase
{
	public long	memberAccountID;

	public C2M_GetGuildMemberInfoData()
	{
		ID = ProtocolID.C2M_GetGuildMemberInfoData;
	}
	public static C2M_GetGuildMemberInfoData Load(byte[] UnpackData)
	{
		C2M_GetGuildMemberInfoData obj = new C2M_GetGuildMemberInfoData();
		obj.Unpack(UnpackData);
		return obj;
	}
	public static C2M_GetGuildMemberInfoData Load(string p)
	{
		C2M_GetGuildMemberInfoData obj = new C2M_GetGuildMemberInfoData();
		obj.Parse(p);
		return obj;
	}
	public override void DefaultPack(bool packID)
	{
		BinaryPacker Packer = new BinaryPacker();
		if (packID)
			Packer.PackU32((uint)ID);
		PackMembers(ref Packer);
		Data = Packer.GetBuffer();
	}
	public override void PackMembers(ref BinaryPacker packer)
	{
		base.PackMembers(ref packer);
		packer.Pack_int64(memberAccountID);
	}
	public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	{
		BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
		if (unpackID)
			ID = (ProtocolID)Unpacker.GetU32();
		UnpackMembers(ref Unpacker);
		UnpackedIndex = Unpacker.Index;
	}
	public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	{
		base.UnpackMembers(ref Unpacker);
		memberAccountID = Unpacker.Get_int64();
	}
	public override string DefaultToString()
	{
		string a=base.DefaultToString();
		if(a!="")a="{"+a+"},";
		// memberAccountID 4096 prints as "1000,", because the value is written in hex, not
		// decimal.
		a += memberAccountID.ToString("x")+",";
		return a;
	}
	public override bool DefaultParse(ref string p)
	{
		if (p == "")
			return true;
		if (p[0] == '{')
		{
			string t = p.Substring(1);
			if (base.DefaultParse(ref t))
			{
				int index = t.IndexOf("},");
				if (index >= 0)
				p = t.Substring(index + 2);
			}
		}

		// The single field is read with ParseLong; false is returned only if that read fails.
		if (!ProtocolBase.ParseLong(ref p, ref memberAccountID))
		return false ;
		return true;
	}
}
/// <summary>
/// Puts accountID before memberAccountID. Both are int64 and written in that order, so a drift
/// between the pack and unpack orders swaps them without any type mismatch to reveal it.
/// </summary>
public class M2A_GetGuildMemberInfoData : ProtocolBase
{
	public long	accountID;
	public long	memberAccountID;

	public M2A_GetGuildMemberInfoData()
	{
		ID = ProtocolID.M2A_GetGuildMemberInfoData;
	}
	public static M2A_GetGuildMemberInfoData Load(byte[] UnpackData)
	{
		M2A_GetGuildMemberInfoData obj = new M2A_GetGuildMemberInfoData();
		obj.Unpack(UnpackData);
		return obj;
	}
	public static M2A_GetGuildMemberInfoData Load(string p)
	{
		M2A_GetGuildMemberInfoData obj = new M2A_GetGuildMemberInfoData();
		obj.Parse(p);
		return obj;
	}
	public override void DefaultPack(bool packID)
	{
		BinaryPacker Packer = new BinaryPacker();
		if (packID)
			Packer.PackU32((uint)ID);
		PackMembers(ref Packer);
		Data = Packer.GetBuffer();
	}
	public override void PackMembers(ref BinaryPacker packer)
	{
		base.PackMembers(ref packer);
		packer.Pack_int64(accountID);
		packer.Pack_int64(memberAccountID);
	}
	public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	{
		BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
		if (unpackID)
			ID = (ProtocolID)Unpacker.GetU32();
		UnpackMembers(ref Unpacker);
		UnpackedIndex = Unpacker.Index;
	}
	/// <summary>
	/// The read order must mirror PackMembers exactly: accountID, then memberAccountID.
	/// </summary>
	public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	{
		base.UnpackMembers(ref Unpacker);
		accountID = Unpacker.Get_int64();
		memberAccountID = Unpacker.Get_int64();
	}
	public override string DefaultToString()
	{
		string a=base.DefaultToString();
		if(a!="")a="{"+a+"},";
		a += accountID.ToString("x")+",";
		a += memberAccountID.ToString("x")+",";
		return a;
	}
	public override bool DefaultParse(ref string p)
	{
		if (p == "")
			return true;
		if (p[0] == '{')
		{
			string t = p.Substring(1);
			if (base.DefaultParse(ref t))
			{
				int index = t.IndexOf("},");
				if (index >= 0)
				p = t.Substring(index + 2);
			}
		}

		if (!ProtocolBase.ParseLong(ref p, ref accountID))
		return false ;
		if (!ProtocolBase.ParseLong(ref p, ref memberAccountID))
		return false ;
		return true;
	}
}
/// <summary>
/// Holds accountID plus a nested GUILD_MEMBER_INFO_DATA record, which starts as a new instance and
/// is handled like the nested record in A2M_GuildEdit.
/// </summary>
public class A2M_GetGuildMemberInfoData : ProtocolBase
{
	public long						accountID;
	public GUILD_MEMBER_INFO_DATA		guildMemberInfoData=new GUILD_MEMBER_INFO_DATA();

	public A2M_GetGuildMemberInfoData()
	{
		ID = ProtocolID.A2M_GetGuildMemberInfoData;
	}
	public static A2M_GetGuildMemberInfoData Load(byte[] UnpackData)
	{
		A2M_GetGuildMemberInfoData obj = new A2M_GetGuildMemberInfoData();
		obj.Unpack(UnpackData);
		return obj;
	}
	public static A2M_GetGuildMemberInfoData Load(string p)
	{
		A2M_GetGuildMemberInfoData obj = new A2M_GetGuildMemberInfoData();
		obj.Parse(p);
		return obj;
	}
	public override void DefaultPack(bool packID)
	{
		BinaryPacker Packer = new BinaryPacker();
		if (packID)
			Packer.PackU32((uint)ID);
		PackMembers(ref Packer);
		Data = Packer.GetBuffer();
	}
	public override void PackMembers(ref BinaryPacker packer)
	{
		base.PackMembers(ref packer);
		packer.Pack_int64(accountID);
		// The false flag here must match the false passed to GetProtocolBase in UnpackMembers.
		packer.PackProtocolBase(guildMemberInfoData, false);
	}
	public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	{
		BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
		if (unpackID)
			ID = (ProtocolID)Unpacker.GetU32();
		UnpackMembers(ref Unpacker);
		UnpackedIndex = Unpacker.Index;
	}
	public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	{
		base.UnpackMembers(ref Unpacker);
		accountID = Unpacker.Get_int64();
		guildMemberInfoData = Unpacker.GetProtocolBase<GUILD_MEMBER_INFO_DATA>(false);
	}
	public override string DefaultToString()
	{
		string a=base.DefaultToString();
		if(a!="")a="{"+a+"},";
		a += accountID.ToString("x")+",";
		// The record's text sits in braces after the hex accountID, each part ending with a comma.
		a += "{" + guildMemberInfoData.ToString() + "},";
		return a;
	}
	public override bool DefaultParse(ref string p)
	{
		if (p == "")
			return true;
		if (p[0] == '{')
		{
			string t = p.Substring(1);
			if (base.DefaultParse(ref t))
			{
				int index = t.IndexOf("},");
				if (index >= 0)
				p = t.Substring(index + 2);
			}
		}

		if (!ProtocolBase.ParseLong(ref p, ref accountID))
		return false ;
		// ParseProtocol replaces guildMemberInfoData through its out parameter once accountID has
		// parsed.
		if (!ProtocolBase.ParseProtocol<GUILD_MEMBER_INFO_DATA>(ref p, out guildMemberInfoData))
		return false ;
		return true;
	}
}
/// <summary>
/// Holds only the GUILD_MEMBER_INFO_DATA record; its text form is the record's ToString output in
/// braces.
/// </summary>
public class M2C_GetGuildMemberInfoData : ProtocolBase
{
	public GUILD_MEMBER_INFO_DATA		guildMemberInfoData=new GUILD_MEMBER_INFO_DATA();

	public M2C_GetGuildMemberInfoData()
	{
		ID = ProtocolID.M2C_GetGuildMemberInfoData;
	}
	public static M2C_GetGuildMemberInfoData Load(byte[] UnpackData)
	{
		M2C_GetGuildMemberInfoData obj = new M2C_GetGuildMemberInfoData();
		obj.Unpack(UnpackData);
		return obj;
	}
	public static M2C_GetGuildMemberInfoData Load(string p)
	{
		M2C_GetGuildMemberInfoData obj = new M2C_GetGuildMemberInfoData();
		obj.Parse(p);
		return obj;
	}
	public override void DefaultPack(bool packID)
	{
		BinaryPacker Packer = new BinaryPacker();
		if (packID)
			Packer.PackU32((uint)ID);
		PackMembers(ref Packer);
		Data = Packer.GetBuffer();
	}
	public override void PackMembers(ref BinaryPacker packer)
	{
		base.PackMembers(ref packer);
		// Packed with the same false flag that UnpackMembers passes to GetProtocolBase.
		packer.PackProtocolBase(guildMemberInfoData, false);
	}
	public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	{
		BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
		if (unpackID)
			ID = (ProtocolID)Unpacker.GetU32();
		UnpackMembers(ref Unpacker);
		UnpackedIndex = Unpacker.Index;
	}
	public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	{
		base.UnpackMembers(ref Unpacker);
		guildMemberInfoData = Unpacker.GetProtocolBase<GUILD_MEMBER_INFO_DATA>(false);
	}
	public override string DefaultToString()
	{
		string a=base.DefaultToString();
		if(a!="")a="{"+a+"},";
		a += "{" + guildMemberInfoData.ToString() + "},";
		return a;
	}
	public override bool DefaultParse(ref string p)
	{
		if (p == "")
			return true;
		if (p[0] == '{')
		{
			string t = p.Substring(1);
			if (base.DefaultParse(ref t))
			{
				int index = t.IndexOf("},");
				if (index >= 0)
				p = t.Substring(index + 2);
			}
		}

		if (!ProtocolBase.ParseProtocol<GUILD_MEMBER_INFO_DATA>(ref p, out guildMemberInfoData))
		return false ;
		return true;
	}
}
/// <summary>
/// Holds a single string, newName, which starts as "".
/// </summary>
public class C2M_ChangeGuildName : ProtocolBase
{
	public string	newName="";

	public C2M_ChangeGuildName()
	{
		ID = ProtocolID.C2M_ChangeGuildName;
	}
	public static C2M_ChangeGuildName Load(byte[] UnpackData)
	{
		C2M_ChangeGuildName obj = new C2M_ChangeGuildName();
		obj.Unpack(UnpackData);
		return obj;
	}
	public static C2M_ChangeGuildName Load(string p)
	{
		C2M_ChangeGuildName obj = new C2M_ChangeGuildName();
		obj.Parse(p);
		return obj;
	}
	public override void DefaultPack(bool packID)
	{
		BinaryPacker Packer = new BinaryPacker();
		if (packID)
			Packer.PackU32((uint)ID);
		PackMembers(ref Packer);
		Data = Packer.GetBuffer();
	}
	public override void PackMembers(ref BinaryPacker packer)
	{
		base.PackMembers(ref packer);
		// The string is the only payload after the base members, so it is also the only field
		// UnpackMembers reads.
		packer.Pack_string(newName);
	}
	public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	{
		BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
		if (unpackID)
			ID = (ProtocolID)Unpacker.GetU32();
		UnpackMembers(ref Unpacker);
		UnpackedIndex = Unpacker.Index;
	}
	public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	{
		base.UnpackMembers(ref Unpacker);
		newName = Unpacker.Get_string();
	}
	/// <summary>
	/// With an empty base part, newName "abc" prints as "abc,", and an empty newName prints as a
	/// lone ",".
	/// </summary>
	public override string DefaultToString()
	{
		string a=base.DefaultToString();
		if(a!="")a="{"+a+"},";
		a += newName+",";
		return a;
	}
	/// <summary>
	/// An empty p returns true before ParseString runs, leaving newName as it was; otherwise the
	/// result is whatever ParseString reports for the remaining text.
	/// </summary>
	public override bool DefaultParse(ref string p)
	{
		if (p == "")
			return true;
		if (p[0] == '{')
		{
			string t = p.Substring(1);
			if (base.DefaultParse(ref t))
			{
				int index = t.IndexOf("},");
				if (index >= 0)
				p = t.Substring(index + 2);
			}
		}

		if (!ProtocolBase.ParseString(ref p, ref newName))
		return false ;
		return true;
	}
}
}
