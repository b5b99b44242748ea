/*
 * Message types for renaming a guild, donating to a guild, buying guild gym machines and setting a
 * gym machine, each a ProtocolBase subclass that owns its payload fields. Each type has a binary
 * form and a text form. DefaultPack writes an optional 32-bit ID and then PackMembers into Data,
 * and DefaultUnpack reads that layout back through UnpackMembers. DefaultToString and DefaultParse
 * build and read a comma-separated text form. Base members always come first, so field order must
 * match across all four methods of a type.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// 改变公会名请求
	/// </summary>
	public class M2A_ChangeGuildName : ProtocolBase
	{
		/// <summary>
		/// Packed as a 64-bit integer and written in hexadecimal in the text form, so 255 becomes
		/// "ff,".
		/// </summary>
		public long accountID;
		/// <summary>
		/// Starts as an empty string rather than null, so a newly constructed message has a value
		/// to pack and print.
		/// </summary>
		public string newName = "";
		public M2A_ChangeGuildName()
		{
			// The constructor sets the message ID. DefaultPack writes this value only when packID
			// is true, and DefaultUnpack overwrites it only when unpackID is true.
			ID = ProtocolID.M2A_ChangeGuildName;
		}
        /// <summary>
        /// Creates a new instance and hands the raw bytes to the inherited Unpack.
        /// </summary>
        public static M2A_ChangeGuildName Load(byte[] UnpackData)
		{
			M2A_ChangeGuildName p = new M2A_ChangeGuildName();
			p.Unpack(UnpackData);
			return p;
		}
        /// <summary>
        /// Creates a new instance and hands the text to the inherited Parse. Any success flag it
        /// may produce is not checked, so the caller cannot tell here whether every field was
        /// filled.
        /// </summary>
        public static M2A_ChangeGuildName Load(string p)
		{
			M2A_ChangeGuildName ret = new M2A_ChangeGuildName();
			ret.Parse(p);
			return ret;
		}
        public override void DefaultPack(bool packID)
        {
            // A fresh packer is used on each call, so Data is rebuilt from the current field
            // values rather than appended to an earlier buffer.
            BinaryPacker packer = new BinaryPacker();

            // The ID is optional, so the same member layout can be written with or without a
            // leading 32-bit ID. The unpacking side must make the same choice.
            if (packID)
                packer.PackU32((uint)ID);
            PackMembers(ref packer);
            // Data holds the finished buffer after this call, replacing any earlier packed bytes.
            this.Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
			// Base-class members are written before this type's own fields. UnpackMembers reads
			// them in the same position, so the two methods must mirror each other.
			base.PackMembers(ref packer);
            // The wire order is accountID, then newName. Changing it here without the same change
            // in UnpackMembers would misread every field after the change.
            packer.Pack_int64( this.accountID );
            packer.Pack_string( this.newName );
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            // The reader starts at the beginning of UnpackData and moves forward as each value is
            // taken.
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);

            // unpackID has to agree with the packID used when the bytes were made. Otherwise the
            // four ID bytes are read as member data, or member bytes are read as the ID.
            if (unpackID)
                this.ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            // Records the reader's position after the last field, which is the number of bytes
            // this message consumed from UnpackData.
            this.UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
			// Reads in exactly the PackMembers order: base members, then the 64-bit accountID,
			// then the string.
			base.UnpackMembers(ref Unpacker);
            accountID = Unpacker.Get_int64() ;
            newName = Unpacker.Get_string() ;
        }
        public override string DefaultToString()
        {
            // Any base text is wrapped as "{...}," and each field follows with its own trailing
            // comma. With an empty base, accountID 255 and newName "abc", the result is "ff,abc,".
            string p = base.DefaultToString();
            if (p != "")
                p = "{" + p + "},";
            p += this.accountID.ToString("x") + ",";
            p += this.newName + ",";
			return p;
        }
        public override bool DefaultParse(ref string p)
        {
            // An empty string counts as success and leaves every field with its current value.
            if (p == "")
                return true;
            // A leading brace marks base-class text. The base parser gets a copy without the
            // brace, and p then moves past the first "}," still left in that copy.
            if (p[0] == '{')
            {
                string p1 = p.Substring(1);
                if (base.DefaultParse(ref p1))
                {
                    // Suppose the base parser leaves p1 as "},ff,abc,". The search then finds
                    // index 0 and p becomes "ff,abc,". If the base parse fails or no "}," remains,
                    // p keeps its leading brace.
                    int i = p1.IndexOf("},");
                    if (i >= 0)
                        p = p1.Substring(i + 2);
                }
            }
			
            // Fields are read in DefaultToString order. The first failure returns false; fields
            // already read keep their new values and later fields keep their old ones.
            if (!ParseLong( ref p, ref accountID ))
                return false; 
            if (!ParseString( ref p, ref newName ))
                return false; 
            return true;
        }

    }  


	/// <summary>
	/// 改变公会名请求
	/// </summary>
	public class A2M_ChangeGuildName : ProtocolBase
	{
		public long accountID;
		/// <summary>
		/// Starts as a non-null record so a new message can be packed or printed. UnpackMembers and
		/// DefaultParse assign a new value to this field.
		/// </summary>
		public DB_GUILD_DATA dbGuildData = new DB_GUILD_DATA();
		public A2M_ChangeGuildName()
		{
			ID = ProtocolID.A2M_ChangeGuildName;
		}
        public static A2M_ChangeGuildName Load(byte[] UnpackData)
		{
			A2M_ChangeGuildName p = new A2M_ChangeGuildName();
			p.Unpack(UnpackData);
			return p;
		}
        public static A2M_ChangeGuildName Load(string p)
		{
			A2M_ChangeGuildName ret = new A2M_ChangeGuildName();
			ret.Parse(p);
			return ret;
		}
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID)
                packer.PackU32((uint)ID);
            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
			base.PackMembers(ref packer);
            // The 64-bit accountID comes first, then the guild record is written inline through
            // PackProtocolBase with false. UnpackMembers reads the record with the same false
            // flag.
            packer.Pack_int64( this.accountID );
            packer.PackProtocolBase( this.dbGuildData, false );
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
                this.ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            this.UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
			base.UnpackMembers(ref Unpacker);
            accountID = Unpacker.Get_int64() ;
            // The record read from the stream replaces the field. It is read right after the
            // 64-bit accountID, matching the pack order.
            dbGuildData = (DB_GUILD_DATA)Unpacker.GetProtocolBase<DB_GUILD_DATA>( false );
        }
        public override string DefaultToString()
        {
            string p = base.DefaultToString();
            if (p != "")
                p = "{" + p + "},";
            // With accountID 16 and a record whose text is "x", these two lines add "10,{x},".
            p += this.accountID.ToString("x") + ",";
			p += "{" + this.dbGuildData.ToString() + "},";
			return p;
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
                    int i = p1.IndexOf("},");
                    if (i >= 0)
                        p = p1.Substring(i + 2);
                }
            }
			
            if (!ParseLong( ref p, ref accountID ))
                return false; 
            // ParseProtocol assigns dbGuildData through out, so the field is overwritten even when
            // the call reports failure.
            if (!ParseProtocol<DB_GUILD_DATA>( ref p, out dbGuildData ))
                return false; 
            return true;
        }

    }  


	/// <summary>
	/// 改变公会名请求
	/// </summary>
	public class M2C_ChangeGuildName : ProtocolBase
	{
		/// <summary>
		/// The only payload is the guild record; unlike the two types above, this message carries
		/// no accountID.
		/// </summary>
		public DB_GUILD_DATA dbGuildData = new DB_GUILD_DATA();
		public M2C_ChangeGuildName()
		{
			ID = ProtocolID.M2C_ChangeGuildName;
		}
        public static M2C_ChangeGuildName Load(byte[] UnpackData)
		{
			M2C_ChangeGuildName p = new M2C_ChangeGuildName();
			p.Unpack(UnpackData);
			return p;
		}
        public static M2C_ChangeGuildName Load(string p)
		{
			M2C_ChangeGuildName ret = new M2C_ChangeGuildName();
			ret.Parse(p);
			return ret;
		}
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID)
                packer.PackU32((uint)ID);
            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
			base.PackMembers(ref packer);
            // The record is the first member after the base members, so the unpacked bytes start
            // with it.
            packer.PackProtocolBase( this.dbGuildData, false );
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
                this.ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            this.UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
			base.UnpackMembers(ref Unpacker);
            // The flag false matches the one used in PackMembers.
            dbGuildData = (DB_GUILD_DATA)Unpacker.GetProtocolBase<DB_GUILD_DATA>( false );
        }
        public override string DefaultToString()
        {
            string p = base.DefaultToString();
            if (p != "")
                p = "{" + p + "},";
			// The record text is always wrapped in braces, so an empty base gives "{" + record
			// text + "},".
			p += "{" + this.dbGuildData.ToString() + "},";
			return p;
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
                    int i = p1.IndexOf("},");
                    if (i >= 0)
                        p = p1.Substring(i + 2);
                }
            }
			
            // This is the only field step. A failure returns false after dbGuildData has already
            // been replaced through out.
            if (!ParseProtocol<DB_GUILD_DATA>( ref p, out dbGuildData ))
                return false; 
            return true;
        }

    }  


	/// <summary>
	/// 公会捐赠
	/// </summary>
	public class C2M_DonateToGuild : ProtocolBase
	{
		/// <summary>
		/// Starts as a non-null donation record so a new message can be packed and printed before
		/// anything is assigned.
		/// </summary>
		public GUILD_DONATE_DATA guildDonateData = new GUILD_DONATE_DATA();
		public C2M_DonateToGuild()
		{
			ID = ProtocolID.C2M_DonateToGuild;
		}
        public static C2M_DonateToGuild Load(byte[] UnpackData)
		{
			C2M_DonateToGuild p = new C2M_DonateToGuild();
			p.Unpack(UnpackData);
			return p;
		}
        public static C2M_DonateToGuild Load(string p)
		{
			C2M_DonateToGuild ret = new C2M_DonateToGuild();
			ret.Parse(p);
			return ret;
		}
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID)
                packer.PackU32((uint)ID);
            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
			base.PackMembers(ref packer);
            // The donation record is the whole payload after the base members, written without its
            // own ID.
            packer.PackProtocolBase( this.guildDonateData, false );
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
                this.ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            this.UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
			base.UnpackMembers(ref Unpacker);
            // Reads the donation record with the same false flag used when packing and replaces
            // the field with the result.
            guildDonateData = (GUILD_DONATE_DATA)Unpacker.GetProtocolBase<GUILD_DONATE_DATA>( false );
        }
        public override string DefaultToString()
        {
            string p = base.DefaultToString();
            if (p != "")
                p = "{" + p + "},";
			// Produces "{...}," around the donation record's text, after any wrapped base text.
			p += "{" + this.guildDonateData.ToString() + "},";
			return p;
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
                    int i = p1.IndexOf("},");
                    if (i >= 0)
                        p = p1.Substring(i + 2);
                }
            }
			
            // The donation record is parsed from what remains after the base text. Its out
            // assignment replaces the field whether or not parsing succeeds.
            if (!ParseProtocol<GUILD_DONATE_DATA>( ref p, out guildDonateData ))
                return false; 
            return true;
        }

    }  


	/// <summary>
	/// 公会捐赠
	/// </summary>
	public class M2A_DonateToGuild : ProtocolBase
	{
		/// <summary>
		/// The 64-bit accountID is packed ahead of the donation record, and every other form of
		/// this type keeps that order.
		/// </summary>
		public long accountID;
		public GUILD_DONATE_DATA guildDonateData = new GUILD_DONATE_DATA();
		public M2A_DonateToGuild()
		{
			ID = ProtocolID.M2A_DonateToGuild;
		}
        public static M2A_DonateToGuild Load(byte[] UnpackData)
		{
			M2A_DonateToGuild p = new M2A_DonateToGuild();
			p.Unpack(UnpackData);
			return p;
		}
        public static M2A_DonateToGuild Load(string p)
		{
			M2A_DonateToGuild ret = new M2A_DonateToGuild();
			ret.Parse(p);
			return ret;
		}
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID)
                packer.PackU32((uint)ID);
            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
			base.PackMembers(ref packer);
            // accountID takes the first 8 bytes after the base members. The donation record
            // follows immediately.
            packer.Pack_int64( this.accountID );
            packer.PackProtocolBase( this.guildDonateData, false );
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
                this.ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            this.UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
			base.UnpackMembers(ref Unpacker);
            // Reads accountID, then the donation record, mirroring PackMembers.
            accountID = Unpacker.Get_int64() ;
            guildDonateData = (GUILD_DONATE_DATA)Unpacker.GetProtocolBase<GUILD_DONATE_DATA>( false );
        }
        public override string DefaultToString()
        {
            string p = base.DefaultToString();
            if (p != "")
                p = "{" + p + "},";
            // The ID appears as bare hex, and the record appears as "{...},". For accountID 10
            // this starts with "a,".
            p += this.accountID.ToString("x") + ",";
			p += "{" + this.guildDonateData.ToString() + "},";
			return p;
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
                    int i = p1.IndexOf("},");
                    if (i >= 0)
                        p = p1.Substring(i + 2);
                }
            }
			
            // accountID must parse before the donation record is tried. A failure there returns
            // false with guildDonateData untouched.
            if (!ParseLong( ref p, ref accountID ))
                return false; 
            if (!ParseProtocol<GUILD_DONATE_DATA>( ref p, out guildDonateData ))
                return false; 
            return true;
        }

    }  


	/// <summary>
	/// 公会捐赠
	/// </summary>
	public class A2M_DonateToGuild : ProtocolBase
	{
		/// <summary>
		/// This type carries four members in a fixed order: accountID, the donation record, the
		/// guild record and the member record.
		/// </summary>
		public long accountID;
		/// <summary>
		/// Every nested record starts as a fresh instance so that packing and printing a new
		/// message never meet a null field.
		/// </summary>
		public GUILD_DONATE_DATA guildDonateData = new GUILD_DONATE_DATA();
		public DB_GUILD_DATA dbGuildData = new DB_GUILD_DATA();
		public DB_GUILD_MEMBER_DATA dbGuildMemberData = new DB_GUILD_MEMBER_DATA();
		public A2M_DonateToGuild()
		{
			ID = ProtocolID.A2M_DonateToGuild;
		}
        public static A2M_DonateToGuild Load(byte[] UnpackData)
		{
			A2M_DonateToGuild p = new A2M_DonateToGuild();
			p.Unpack(UnpackData);
			return p;
		}
        public static A2M_DonateToGuild Load(string p)
		{
			A2M_DonateToGuild ret = new A2M_DonateToGuild();
			ret.Parse(p);
			return ret;
		}
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID)
                packer.PackU32((uint)ID);
            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
			base.PackMembers(ref packer);
            // The wire order is accountID, donation, guild, then member. The three nested records
            // are written back to back with no separator beyond what PackProtocolBase writes.
            packer.Pack_int64( this.accountID );
            packer.PackProtocolBase( this.guildDonateData, false );
            packer.PackProtocolBase( this.dbGuildData, false );
            packer.PackProtocolBase( this.dbGuildMemberData, false );
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
                this.ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            this.UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
			base.UnpackMembers(ref Unpacker);
            // Each read advances the same reader, so misreading one record shifts the start of
            // every record after it.
            accountID = Unpacker.Get_int64() ;
            guildDonateData = (GUILD_DONATE_DATA)Unpacker.GetProtocolBase<GUILD_DONATE_DATA>( false );
            dbGuildData = (DB_GUILD_DATA)Unpacker.GetProtocolBase<DB_GUILD_DATA>( false );
            dbGuildMemberData = (DB_GUILD_MEMBER_DATA)Unpacker.GetProtocolBase<DB_GUILD_MEMBER_DATA>( false );
        }
        public override string DefaultToString()
        {
            string p = base.DefaultToString();
            if (p != "")
                p = "{" + p + "},";
            // The text is hex accountID followed by three brace-wrapped records. With an empty
            // base and accountID 1 it reads "1,{...},{...},{...},".
            p += this.accountID.ToString("x") + ",";
			p += "{" + this.guildDonateData.ToString() + "},";
			p += "{" + this.dbGuildData.ToString() + "},";
			p += "{" + this.dbGuildMemberData.ToString() + "},";
			return p;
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
                    int i = p1.IndexOf("},");
                    if (i >= 0)
                        p = p1.Substring(i + 2);
                }
            }
			
            // Parsing stops at the first failing field. For example, if the guild record fails,
            // the donation record is already replaced and the member record is left as it was.
            if (!ParseLong( ref p, ref accountID ))
                return false; 
            if (!ParseProtocol<GUILD_DONATE_DATA>( ref p, out guildDonateData ))
                return false; 
            if (!ParseProtocol<DB_GUILD_DATA>( ref p, out dbGuildData ))
                return false; 
            if (!ParseProtocol<DB_GUILD_MEMBER_DATA>( ref p, out dbGuildMemberData ))
                return false; 
            return true;
        }

    }  


	/// <summary>
	/// 公会捐赠
	/// </summary>
	public class M2C_DonateToGuild : ProtocolBase
	{
		/// <summary>
		/// Two nested records make up this message, guild first and member second; there is no
		/// accountID.
		/// </summary>
		public DB_GUILD_DATA dbGuildData = new DB_GUILD_DATA();
		public DB_GUILD_MEMBER_DATA dbGuildMemberData = new DB_GUILD_MEMBER_DATA();
		public M2C_DonateToGuild()
		{
			ID = ProtocolID.M2C_DonateToGuild;
		}
        public static M2C_DonateToGuild Load(byte[] UnpackData)
		{
			M2C_DonateToGuild p = new M2C_DonateToGuild();
			p.Unpack(UnpackData);
			return p;
		}
        public static M2C_DonateToGuild Load(string p)
		{
			M2C_DonateToGuild ret = new M2C_DonateToGuild();
			ret.Parse(p);
			return ret;
		}
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID)
                packer.PackU32((uint)ID);
            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
			base.PackMembers(ref packer);
            // The guild record is written before the member record, and UnpackMembers must read
            // them in that order.
            packer.PackProtocolBase( this.dbGuildData, false );
            packer.PackProtocolBase( this.dbGuildMemberData, false );
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
                this.ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            this.UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
			base.UnpackMembers(ref Unpacker);
            // Both records are read with the false flag that matches PackMembers.
            dbGuildData = (DB_GUILD_DATA)Unpacker.GetProtocolBase<DB_GUILD_DATA>( false );
            dbGuildMemberData = (DB_GUILD_MEMBER_DATA)Unpacker.GetProtocolBase<DB_GUILD_MEMBER_DATA>( false );
        }
        public override string DefaultToString()
        {
            string p = base.DefaultToString();
            if (p != "")
                p = "{" + p + "},";
			// Each record is wrapped in its own braces, giving "{guild},{member}," after any
			// wrapped base text.
			p += "{" + this.dbGuildData.ToString() + "},";
			p += "{" + this.dbGuildMemberData.ToString() + "},";
			return p;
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
                    int i = p1.IndexOf("},");
                    if (i >= 0)
                        p = p1.Substring(i + 2);
                }
            }
			
            // The guild record is parsed first. If it fails, false is returned before
            // dbGuildMemberData is touched.
            if (!ParseProtocol<DB_GUILD_DATA>( ref p, out dbGuildData ))
                return false; 
            if (!ParseProtocol<DB_GUILD_MEMBER_DATA>( ref p, out dbGuildMemberData ))
                return false; 
            return true;
        }

    }  


	/// <summary>
	/// 玩家购买公会道场机器
	/// </summary>
	public class C2M_BuyGuildGymMachine : ProtocolBase
	{
		/// <summary>
		/// This message has no fields of its own; its binary and text forms hold only the optional
		/// ID and the base members.
		/// </summary>
		public C2M_BuyGuildGymMachine()
		{
			ID = ProtocolID.C2M_BuyGuildGymMachine;
		}
        public static C2M_BuyGuildGymMachine Load(byte[] UnpackData)
		{
			C2M_BuyGuildGymMachine p = new C2M_BuyGuildGymMachine();
			p.Unpack(UnpackData);
			return p;
		}
        public static C2M_BuyGuildGymMachine Load(string p)
		{
			C2M_BuyGuildGymMachine ret = new C2M_BuyGuildGymMachine();
			ret.Parse(p);
			return ret;
		}
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID)
                packer.PackU32((uint)ID);
            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
			// Only base members are written, so with packID false and no base members the buffer
			// may hold no bytes at all.
			base.PackMembers(ref packer);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
                this.ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            this.UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
			// Reads only base members, so UnpackedIndex ends right after them.
			base.UnpackMembers(ref Unpacker);
        }
        public override string DefaultToString()
        {
            // Returns the wrapped base text, or an empty string when the base text is empty.
            string p = base.DefaultToString();
            if (p != "")
                p = "{" + p + "},";
			return p;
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
                    int i = p1.IndexOf("},");
                    if (i >= 0)
                        p = p1.Substring(i + 2);
                }
            }
            // Returns true even when the base text could not be parsed, because this type has no
            // fields left to read.
            return true;
        }

    }  


	/// <summary>
	/// 玩家购买公会道场机器
	/// </summary>
	public class M2A_BuyGuildGymMachine : ProtocolBase
	{
		/// <summary>
		/// The only payload is the 64-bit accountID, written after the base members.
		/// </summary>
		public long accountID;
		public M2A_BuyGuildGymMachine()
		{
			ID = ProtocolID.M2A_BuyGuildGymMachine;
		}
        public static M2A_BuyGuildGymMachine Load(byte[] UnpackData)
		{
			M2A_BuyGuildGymMachine p = new M2A_BuyGuildGymMachine();
			p.Unpack(UnpackData);
			return p;
		}
        public static M2A_BuyGuildGymMachine Load(string p)
		{
			M2A_BuyGuildGymMachine ret = new M2A_BuyGuildGymMachine();
			ret.Parse(p);
			return ret;
		}
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID)
                packer.PackU32((uint)ID);
            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
			base.PackMembers(ref packer);
            // Packs 8 bytes for accountID. It is the only value this type adds to the buffer.
            packer.Pack_int64( this.accountID );
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
                this.ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            this.UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
			base.UnpackMembers(ref Unpacker);
            accountID = Unpacker.Get_int64() ;
        }
        public override string DefaultToString()
        {
            string p = base.DefaultToString();
            if (p != "")
                p = "{" + p + "},";
            // For accountID 4096 this appends "1000,".
            p += this.accountID.ToString("x") + ",";
			return p;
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
                    int i = p1.IndexOf("},");
                    if (i >= 0)
                        p = p1.Substring(i + 2);
                }
            }
			
            // accountID is the only field parsed, so the result depends solely on this call.
            if (!ParseLong( ref p, ref accountID ))
                return false; 
            return true;
        }

    }  


	/// <summary>
	/// 玩家购买公会道场机器
	/// </summary>
	public class A2M_BuyGuildGymMachine : ProtocolBase
	{
		public long accountID;
		/// <summary>
		/// Starts as a non-null gym record for packing and printing a new message.
		/// </summary>
		public DB_GUILD_GYM_DATA dbGuildGymData = new DB_GUILD_GYM_DATA();
		/// <summary>
		/// Starts as an empty array rather than null, so a new message packs and prints a
		/// zero-length list.
		/// </summary>
		public DB_GUILD_GYM_MACHINE_DATA[] dbGuildGymMachineDatas = new DB_GUILD_GYM_MACHINE_DATA[0];
		public A2M_BuyGuildGymMachine()
		{
			ID = ProtocolID.A2M_BuyGuildGymMachine;
		}
        public static A2M_BuyGuildGymMachine Load(byte[] UnpackData)
		{
			A2M_BuyGuildGymMachine p = new A2M_BuyGuildGymMachine();
			p.Unpack(UnpackData);
			return p;
		}
        public static A2M_BuyGuildGymMachine Load(string p)
		{
			A2M_BuyGuildGymMachine ret = new A2M_BuyGuildGymMachine();
			ret.Parse(p);
			return ret;
		}
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID)
                packer.PackU32((uint)ID);
            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
			base.PackMembers(ref packer);
            packer.Pack_int64( this.accountID );
            // Order after the base members: accountID, the gym record, then the machine array
            // through PackArray.
            packer.PackProtocolBase( this.dbGuildGymData, false );
            packer.PackArray( this.dbGuildGymMachineDatas );
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
                this.ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            this.UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
			base.UnpackMembers(ref Unpacker);
            accountID = Unpacker.Get_int64() ;
            dbGuildGymData = (DB_GUILD_GYM_DATA)Unpacker.GetProtocolBase<DB_GUILD_GYM_DATA>( false );
            // The machine array comes from GetArray_ProtocolBase and replaces the previous array
            // instead of being merged into it.
            dbGuildGymMachineDatas = Unpacker.GetArray_ProtocolBase<DB_GUILD_GYM_MACHINE_DATA>();
        }
        public override string DefaultToString()
        {
            string p = base.DefaultToString();
            if (p != "")
                p = "{" + p + "},";
			p += this.accountID.ToString("x") + ",";
			p += "{" + this.dbGuildGymData.ToString() + "},";
			// The array text comes from ProtocolBase.ArrayToString with a comma added, and unlike
			// nested records it gets no extra braces here.
			p += ProtocolBase.ArrayToString(this.dbGuildGymMachineDatas) + ",";
			return p;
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
                    int i = p1.IndexOf("},");
                    if (i >= 0)
                        p = p1.Substring(i + 2);
                }
            }
			
            if (!ParseLong( ref p, ref accountID ))
                return false; 
            if (!ParseProtocol<DB_GUILD_GYM_DATA>( ref p, out dbGuildGymData ))
                return false; 
            // ParseArray assigns the array through out, so dbGuildGymMachineDatas is replaced even
            // when it returns false.
            if (!ParseArray<DB_GUILD_GYM_MACHINE_DATA>( ref p, out dbGuildGymMachineDatas ))
                return false; 
            return true;
        }

    }  


	/// <summary>
	/// 玩家购买公会道场机器
	/// </summary>
	public class M2C_BuyGuildGymMachine : ProtocolBase
	{
		/// <summary>
		/// Initialised so a new message can be packed and printed before anything is assigned.
		/// </summary>
		public DB_GUILD_GYM_DATA dbGuildGymData = new DB_GUILD_GYM_DATA();
		/// <summary>
		/// An empty array, not null, is the default, so packing a new message writes a zero-length
		/// array.
		/// </summary>
		public DB_GUILD_GYM_MACHINE_DATA[] dbGuildGymMachineDatas = new DB_GUILD_GYM_MACHINE_DATA[0];
		public M2C_BuyGuildGymMachine()
		{
			ID = ProtocolID.M2C_BuyGuildGymMachine;
		}
        public static M2C_BuyGuildGymMachine Load(byte[] UnpackData)
		{
			M2C_BuyGuildGymMachine p = new M2C_BuyGuildGymMachine();
			p.Unpack(UnpackData);
			return p;
		}
        public static M2C_BuyGuildGymMachine Load(string p)
		{
			M2C_BuyGuildGymMachine ret = new M2C_BuyGuildGymMachine();
			ret.Parse(p);
			return ret;
		}
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID)
                packer.PackU32((uint)ID);
            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
			base.PackMembers(ref packer);
            // The gym record is written before the machine array. UnpackMembers reads them in the
            // same order.
            packer.PackProtocolBase( this.dbGuildGymData, false );
            packer.PackArray( this.dbGuildGymMachineDatas );
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
                this.ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            this.UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
			base.UnpackMembers(ref Unpacker);
            // Reads the gym record first, then the machine array, matching the pack order.
            dbGuildGymData = (DB_GUILD_GYM_DATA)Unpacker.GetProtocolBase<DB_GUILD_GYM_DATA>( false );
            dbGuildGymMachineDatas = Unpacker.GetArray_ProtocolBase<DB_GUILD_GYM_MACHINE_DATA>();
        }
        public override string DefaultToString()
        {
            string p = base.DefaultToString();
            if (p != "")
                p = "{" + p + "},";
			// The gym record is wrapped in braces, and the array text uses ArrayToString followed
			// by a comma.
			p += "{" + this.dbGuildGymData.ToString() + "},";
			p += ProtocolBase.ArrayToString(this.dbGuildGymMachineDatas) + ",";
			return p;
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
                    int i = p1.IndexOf("},");
                    if (i >= 0)
                        p = p1.Substring(i + 2);
                }
            }
			
            // If the gym record fails to parse, false is returned before the array is read, and
            // the array keeps its old value.
            if (!ParseProtocol<DB_GUILD_GYM_DATA>( ref p, out dbGuildGymData ))
                return false; 
            if (!ParseArray<DB_GUILD_GYM_MACHINE_DATA>( ref p, out dbGuildGymMachineDatas ))
                return false; 
            return true;
        }

    }  


	/// <summary>
	/// 设置公会道场机器
	/// </summary>
	public class C2M_GuildSetGymMachine : ProtocolBase
	{
		/// <summary>
		/// machineID and heroID are both 64-bit values, and machineID always comes first in the
		/// binary and text forms.
		/// </summary>
		public long machineID;
		public long heroID;
		public C2M_GuildSetGymMachine()
		{
			ID = ProtocolID.C2M_GuildSetGymMachine;
		}
        public static C2M_GuildSetGymMachine Load(byte[] UnpackData)
		{
			C2M_GuildSetGymMachine p = new C2M_GuildSetGymMachine();
			p.Unpack(UnpackData);
			return p;
		}
        public static C2M_GuildSetGymMachine Load(string p)
		{
			C2M_GuildSetGymMachine ret = new C2M_GuildSetGymMachine();
			ret.Parse(p);
			return ret;
		}
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID)
                packer.PackU32((uint)ID);
            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
			base.PackMembers(ref packer);
            // Writes machineID, then heroID, for 16 bytes after the base members. UnpackMembers
            // reads them back in that order.
            packer.Pack_int64( this.machineID );
            packer.Pack_int64( this.heroID );
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
                this.ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            this.UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
			base.UnpackMembers(ref Unpacker);
            // Reading in a different order would swap the two IDs without any error, since both
            // are plain 64-bit values.
            machineID = Unpacker.Get_int64() ;
            heroID = Unpacker.Get_int64() ;
        }
        public override string DefaultToString()
        {
            string p = base.DefaultToString();
            if (p != "")
                p = "{" + p + "},";
            // Both IDs are written in hex with trailing commas. machineID 17 and heroID 255 give
            // "11,ff,".
            p += this.machineID.ToString("x") + ",";
            p += this.heroID.ToString("x") + ",";
			return p;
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
                    int i = p1.IndexOf("},");
                    if (i >= 0)
                        p = p1.Substring(i + 2);
                }
            }
			
            // machineID is parsed first. If it fails, false is returned and heroID keeps its
            // previous value.
            if (!ParseLong( ref p, ref machineID ))
                return false; 
            if (!ParseLong( ref p, ref heroID ))
                return false; 
            return true;
        }

    }  



}
