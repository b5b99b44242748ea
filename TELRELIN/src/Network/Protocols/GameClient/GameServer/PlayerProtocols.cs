/*
 * Defines request and reply messages, each a ProtocolBase subclass whose constructor stamps a
 * fixed ProtocolID. Every class offers two encodings. In the binary one, DefaultPack optionally
 * writes the ID as an unsigned 32-bit value, then PackMembers writes the base class's members
 * followed by the class's own fields. In the text one, DefaultToString emits comma-terminated
 * fields and DefaultParse reads them back. UnpackMembers, DefaultToString and DefaultParse walk
 * the fields in the same order as PackMembers, so adding or reordering a field means changing all
 * four together. Several messages hold no fields and are told apart only by their ID; others carry
 * DB_ records or nested messages.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// Carries a list of DB_MAP_DATA records as one array; the element count and layout in the
    /// binary form are left to PackArray and GetArray_ProtocolBase.
    /// </summary>
    public class M2C_Maps : ProtocolBase
    {
        /// <summary>
        /// Starts as an empty array rather than null, so a freshly built message packs and prints
        /// as an empty list.
        /// </summary>
        public DB_MAP_DATA[] maps = new DB_MAP_DATA[0];
        public M2C_Maps()
        {
            // Stamping the ID here lets DefaultPack write it without the caller setting it; an
            // unpack with unpackID true overwrites it with whatever the buffer holds.
            ID = ProtocolID.M2C_Maps;
        }
        /// <summary>
        /// Builds an instance from binary data through the inherited Unpack.
        /// </summary>
        public static M2C_Maps Load(byte[] UnpackData)
        {
            M2C_Maps result = new M2C_Maps();
            result.Unpack(UnpackData);
            return result;
        }
        /// <summary>
        /// Builds an instance from the comma-separated text form that DefaultToString produces,
        /// through the inherited Parse.
        /// </summary>
        public static M2C_Maps Load(string p)
        {
            M2C_Maps result = new M2C_Maps();
            result.Parse(p);
            return result;
        }
        /// <summary>
        /// Serialises into Data. With packID true the buffer starts with the ID as an unsigned
        /// 32-bit value, so the receiver must unpack with a matching unpackID, or every later field
        /// is read from a shifted position.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)ID);
            // PackMembers is virtual, so a subclass of this message that overrides it has its
            // fields written here too.
            this.PackMembers(ref packer);
            // Data holds what this call packed; a later change to maps shows up only after
            // DefaultPack runs again.
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // Base members come first, then the array; UnpackMembers must read them in this same
            // order.
            packer.PackArray(maps);
        }
        /// <summary>
        /// Reads a 32-bit ID first only when unpackID is true, then the members, mirroring the
        /// packID choice made in DefaultPack.
        /// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)Unpacker.GetU32();
            this.UnpackMembers(ref Unpacker);
            // UnpackedIndex records the position the unpacker reached, counting the ID when it was
            // read, which tells the caller where any following data begins.
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            // Replaces maps with a new array built from the buffer, so the empty-array default
            // does not survive an unpack.
            maps = Unpacker.GetArray_ProtocolBase<DB_MAP_DATA>();
        }
        /// <summary>
        /// Produces the text form: any base text wrapped as {base}, followed by each own field with
        /// a trailing comma.
        /// </summary>
        public override string DefaultToString()
        {
            string retVal = base.DefaultToString();
            // Braces are added only when the base text is non-empty; DefaultParse uses the leading
            // brace to tell whether a base block is present.
            if (retVal != "") retVal = "{" + retVal + "},";
            // ArrayToString renders the whole list as one field, closed by a comma like any
            // scalar.
            retVal = retVal + ArrayToString(maps) + ",";
            return retVal;
        }
        /// <summary>
        /// Reads the text form back into the fields, advancing p past what it consumes, and returns
        /// false as soon as one field fails to parse.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            #region Parse Before this

            // An empty string counts as success and leaves every field at its current value, so
            // Load("") yields a default message.
            if (p == "")
                return true;

            // A leading brace marks the base block written by DefaultToString.
            if (p[0] == '{')
            {
                string s = p.Substring(1);
                // The base parser works on a copy without the opening brace; p moves on only if
                // that parse succeeds.
                if (base.DefaultParse(ref s))
                {
                    // After the base has consumed its fields, the first "}," closes the block. For
                    // example, if s is left as "},1f," then i is 0 and p becomes "1f,".
                    int i = s.IndexOf("},");
                    // When no "}," remains, p is left unchanged.
                    if (i >= 0)
                        p = s.Substring(i + 2);
                }
            }

            #endregion
            // ParseArray assigns maps through out, so the array is replaced on every path,
            // including when it reports failure.
            if (!ParseArray<DB_MAP_DATA>(ref p, out maps)) return false;
            return true;
        }
    }
    /// <summary>
    /// Carries a single DB_MAP_DATA record, packed inline as a nested protocol object rather than
    /// as an array element.
    /// </summary>
    public class M2C_UpdateMap : ProtocolBase
    {
        /// <summary>
        /// Initialised so that packing or printing a new message finds a record rather than null.
        /// </summary>
        public DB_MAP_DATA map = new DB_MAP_DATA();
        public M2C_UpdateMap()
        {
            ID = ProtocolID.M2C_UpdateMap;
        }
        public static M2C_UpdateMap Load(byte[] UnpackData)
        {
            M2C_UpdateMap result = new M2C_UpdateMap();
            result.Unpack(UnpackData);
            return result;
        }
        public static M2C_UpdateMap Load(string p)
        {
            M2C_UpdateMap result = new M2C_UpdateMap();
            result.Parse(p);
            return result;
        }
        /// <summary>
        /// Follows the same layout as the other messages: optional 32-bit ID, then base members,
        /// then map.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)ID);
            this.PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // The false flag passed here must match the one given to GetProtocolBase in
            // UnpackMembers, so both sides use the same nested layout.
            packer.PackProtocolBase(map, false);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)Unpacker.GetU32();
            this.UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            // Reads back a freshly created DB_MAP_DATA, replacing the initial instance.
            map = Unpacker.GetProtocolBase<DB_MAP_DATA>(false);
        }
        public override string DefaultToString()
        {
            string retVal = base.DefaultToString();
            if (retVal != "") retVal = "{" + retVal + "},";
            // The nested record's text is wrapped in braces, so its own commas sit inside a single
            // braced field.
            retVal = retVal + "{" + map.ToString() + "},";
            return retVal;
        }
        /// <summary>
        /// Handles the base block the same way as the other messages, then hands the remainder to
        /// ParseProtocol for the braced record.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            #region Parse Before this

            if (p == "")
                return true;

            if (p[0] == '{')
            {
                string s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    int i = s.IndexOf("},");
                    if (i >= 0)
                        p = s.Substring(i + 2);
                }
            }

            #endregion
            // map is an out argument, so it is reassigned even when parsing fails.
            if (!ParseProtocol<DB_MAP_DATA>(ref p, out map)) return false;
            return true;
        }
    }
    /// <summary>
    /// Carries a single 64-bit LoginID, packed as a signed int64.
    /// </summary>
    public class A2M_DelCharacter : ProtocolBase
    {
        /// <summary>
        /// Stays 0 until set or unpacked.
        /// </summary>
        public long LoginID;
        public A2M_DelCharacter()
        {
            ID = ProtocolID.A2M_DelCharacter;
        }
        public static A2M_DelCharacter Load(byte[] UnpackData)
        {
            A2M_DelCharacter result = new A2M_DelCharacter();
            result.Unpack(UnpackData);
            return result;
        }
        public static A2M_DelCharacter Load(string p)
        {
            A2M_DelCharacter result = new A2M_DelCharacter();
            result.Parse(p);
            return result;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)ID);
            this.PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // Written with Pack_int64 and read with Get_int64, so both sides agree on a signed
            // 64-bit field.
            packer.Pack_int64(LoginID);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)Unpacker.GetU32();
            this.UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            LoginID = Unpacker.Get_int64();
        }
        public override string DefaultToString()
        {
            string retVal = base.DefaultToString();
            if (retVal != "") retVal = "{" + retVal + "},";
            // Printed in lowercase hexadecimal without a prefix: 255 becomes "ff", and -1 prints
            // as "ffffffffffffffff", its two's-complement form. ParseLong has to accept that form
            // for the text to round-trip.
            retVal = retVal + LoginID.ToString("x") + ",";
            return retVal;
        }
        public override bool DefaultParse(ref string p)
        {
            #region Parse Before this

            if (p == "")
                return true;

            if (p[0] == '{')
            {
                string s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    int i = s.IndexOf("},");
                    if (i >= 0)
                        p = s.Substring(i + 2);
                }
            }

            #endregion
            // Reads the single field; a failure there makes the whole parse return false.
            if (!ParseLong(ref p, ref LoginID)) return false;
            return true;
        }
    }
    #region 开通政府
    /// <summary>
    /// Has no fields of its own; the payload is only the base members plus the optional ID, so the
    /// ID alone identifies the request.
    /// </summary>
    public class C2M_Government : ProtocolBase
    {
        public C2M_Government()
        {
            ID = ProtocolID.C2M_Government;
        }
        public static C2M_Government Load(byte[] UnpackData)
        {
            C2M_Government result = new C2M_Government();
            result.Unpack(UnpackData);
            return result;
        }
        public static C2M_Government Load(string p)
        {
            C2M_Government result = new C2M_Government();
            result.Parse(p);
            return result;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)ID);
            this.PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            // Nothing beyond the base members is written here.
            base.PackMembers(ref packer);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)Unpacker.GetU32();
            this.UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }
        public override string DefaultToString()
        {
            string retVal = base.DefaultToString();
            if (retVal != "") retVal = "{" + retVal + "},";
            // Returns the braced base block, or an empty string when the base prints nothing.
            return retVal;
        }
        public override bool DefaultParse(ref string p)
        {
            #region Parse Before this

            if (p == "")
                return true;

            if (p[0] == '{')
            {
                string s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    int i = s.IndexOf("},");
                    if (i >= 0)
                        p = s.Substring(i + 2);
                }
            }

            #endregion
            // There are no own fields to read, so reaching this point is success whatever text
            // remains in p.
            return true;
        }
    }
    /// <summary>
    /// Carries a list of DB_GOVERNMENT_DATA records.
    /// </summary>
    public class M2C_Government : ProtocolBase
    {
        /// <summary>
        /// Has no initialiser, so it is null on a new instance until assigned or unpacked; unlike
        /// maps in M2C_Maps, it does not start empty.
        /// </summary>
        public DB_GOVERNMENT_DATA[] governmentlist;
        public M2C_Government()
        {
            ID = ProtocolID.M2C_Government;
        }
        public static M2C_Government Load(byte[] UnpackData)
        {
            M2C_Government result = new M2C_Government();
            result.Unpack(UnpackData);
            return result;
        }
        public static M2C_Government Load(string p)
        {
            M2C_Government result = new M2C_Government();
            result.Parse(p);
            return result;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)ID);
            this.PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // Packed as an array; the element layout comes from DB_GOVERNMENT_DATA through
            // PackArray.
            packer.PackArray(governmentlist);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)Unpacker.GetU32();
            this.UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            // Replaced with the array built from the buffer.
            governmentlist = Unpacker.GetArray_ProtocolBase<DB_GOVERNMENT_DATA>();
        }
        public override string DefaultToString()
        {
            string retVal = base.DefaultToString();
            if (retVal != "") retVal = "{" + retVal + "},";
            // ArrayToString renders the list, and a comma ends the field like any scalar.
            retVal = retVal + ArrayToString(governmentlist) + ",";
            return retVal;
        }
        public override bool DefaultParse(ref string p)
        {
            #region Parse Before this

            if (p == "")
                return true;

            if (p[0] == '{')
            {
                string s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    int i = s.IndexOf("},");
                    if (i >= 0)
                        p = s.Substring(i + 2);
                }
            }

            #endregion
            // governmentlist is reassigned through out, even on failure.
            if (!ParseArray<DB_GOVERNMENT_DATA>(ref p, out governmentlist)) return false;
            return true;
        }
    }
    #endregion
    #region 恢复体力
    /// <summary>
    /// A request with no fields of its own; only its ID and the base members are sent.
    /// </summary>
    public class C2M_EnergyResume : ProtocolBase
    {
        public C2M_EnergyResume()
        {
            ID = ProtocolID.C2M_EnergyResume;
        }
        public static C2M_EnergyResume Load(byte[] UnpackData)
        {
            C2M_EnergyResume result = new C2M_EnergyResume();
            result.Unpack(UnpackData);
            return result;
        }
        public static C2M_EnergyResume Load(string p)
        {
            C2M_EnergyResume result = new C2M_EnergyResume();
            result.Parse(p);
            return result;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)ID);
            this.PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)Unpacker.GetU32();
            this.UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }
        public override string DefaultToString()
        {
            string retVal = base.DefaultToString();
            if (retVal != "") retVal = "{" + retVal + "},";
            return retVal;
        }
        public override bool DefaultParse(ref string p)
        {
            #region Parse Before this

            if (p == "")
                return true;

            if (p[0] == '{')
            {
                string s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    int i = s.IndexOf("},");
                    if (i >= 0)
                        p = s.Substring(i + 2);
                }
            }

            #endregion
            // Nothing follows the base block, so every input that gets this far returns true.
            return true;
        }
    }
    /// <summary>
    /// Bundles two other messages, an M2C_Resources and an M2C_UpdatePoint, into one reply, each
    /// nested as a protocol object.
    /// </summary>
    public class M2C_EnergyResume : ProtocolBase
    {
        /// <summary>
        /// Both nested messages are null on a new instance until assigned or unpacked.
        /// </summary>
        public M2C_Resources resources;
        public M2C_UpdatePoint points;
        public M2C_EnergyResume()
        {
            ID = ProtocolID.M2C_EnergyResume;
        }
        public static M2C_EnergyResume Load(byte[] UnpackData)
        {
            M2C_EnergyResume result = new M2C_EnergyResume();
            result.Unpack(UnpackData);
            return result;
        }
        public static M2C_EnergyResume Load(string p)
        {
            M2C_EnergyResume result = new M2C_EnergyResume();
            result.Parse(p);
            return result;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)ID);
            this.PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // resources is written before points; UnpackMembers, DefaultToString and DefaultParse
            // all keep that order.
            packer.PackProtocolBase(resources, false);
            // Uses the same false flag as the GetProtocolBase call that reads it back.
            packer.PackProtocolBase(points, false);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)Unpacker.GetU32();
            this.UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            // Each call builds a new nested message from the buffer, continuing from where the
            // previous read stopped.
            resources = Unpacker.GetProtocolBase<M2C_Resources>(false);
            points = Unpacker.GetProtocolBase<M2C_UpdatePoint>(false);
        }
        public override string DefaultToString()
        {
            string retVal = base.DefaultToString();
            if (retVal != "") retVal = "{" + retVal + "},";
            // Each nested message's text is wrapped in its own braces, giving two braced fields in
            // a row.
            retVal = retVal + "{" + resources.ToString() + "},";
            retVal = retVal + "{" + points.ToString() + "},";
            return retVal;
        }
        public override bool DefaultParse(ref string p)
        {
            #region Parse Before this

            if (p == "")
                return true;

            if (p[0] == '{')
            {
                string s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    int i = s.IndexOf("},");
                    if (i >= 0)
                        p = s.Substring(i + 2);
                }
            }

            #endregion
            // Parsing stops at the first failure; points then keeps its old value, because its
            // ParseProtocol call is never reached.
            if (!ParseProtocol<M2C_Resources>(ref p, out resources)) return false;
            if (!ParseProtocol<M2C_UpdatePoint>(ref p, out points)) return false;
            return true;
        }
    }
    #endregion
    #region 创建角色
    /// <summary>
    /// Carries a new character's name, two one-byte choices, an account string and a 32-bit version
    /// number, in that wire order.
    /// </summary>
    public class C2A_CreateCharacter : ProtocolBase
    {
        /// <summary>
        /// pName and pAccount have no initialiser, so they are null on a new instance.
        /// </summary>
        public string pName;
        public byte cType;
        public byte cServant;
        public string pAccount;
        public uint uVersion;
        public const uint SERVANT_HERO1 = 1018;
        public const uint SERVANT_HERO2 = 1019;
        public C2A_CreateCharacter()
        {
            ID = ProtocolID.C2A_CreateCharacter;
        }
        public static C2A_CreateCharacter Load(byte[] UnpackData)
        {
            C2A_CreateCharacter result = new C2A_CreateCharacter();
            result.Unpack(UnpackData);
            return result;
        }
        public static C2A_CreateCharacter Load(string p)
        {
            C2A_CreateCharacter result = new C2A_CreateCharacter();
            result.Parse(p);
            return result;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)ID);
            this.PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // Name, type, servant, account and version are written in this sequence; UnpackMembers
            // and DefaultParse follow it exactly, so reordering one line breaks both.
            packer.Pack_string(pName);
            packer.Pack_byte(cType);
            packer.Pack_byte(cServant);
            packer.Pack_string(pAccount);
            packer.Pack_uint32(uVersion);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)Unpacker.GetU32();
            this.UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            pName = Unpacker.Get_string();
            cType = Unpacker.Get_byte();
            cServant = Unpacker.Get_byte();
            pAccount = Unpacker.Get_string();
            // uVersion is the last field read, so UnpackedIndex afterwards points just past it.
            uVersion = Unpacker.Get_uint32();
        }
        public override string DefaultToString()
        {
            string retVal = base.DefaultToString();
            if (retVal != "") retVal = "{" + retVal + "},";
            // Strings are appended as they are, with no quoting, so the text form depends on them
            // holding no comma.
            retVal = retVal + pName + ",";
            // Byte fields print in hex: a cType of 10 becomes "a", and 255 becomes "ff".
            retVal = retVal + cType.ToString("x") + ",";
            retVal = retVal + cServant.ToString("x") + ",";
            retVal = retVal + pAccount + ",";
            // uVersion prints in hex too; 4096 gives "1000".
            retVal = retVal + uVersion.ToString("x") + ",";
            return retVal;
        }
        public override bool DefaultParse(ref string p)
        {
            #region Parse Before this

            if (p == "")
                return true;

            if (p[0] == '{')
            {
                string s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    int i = s.IndexOf("},");
                    if (i >= 0)
                        p = s.Substring(i + 2);
                }
            }

            #endregion
            // Fields are read in the order they were printed; a failure on any one returns false,
            // with the earlier fields already updated.
            if (!ParseString(ref p, ref pName)) return false;
            if (!ParseByte(ref p, ref cType)) return false;
            if (!ParseByte(ref p, ref cServant)) return false;
            if (!ParseString(ref p, ref pAccount)) return false;
            if (!ParseUInt(ref p, ref uVersion)) return false;
            return true;
        }
    }
    /// <summary>
    /// A reply carrying the account, login ID, character name and a one-byte result code.
    /// </summary>
    public class A2C_CreateCharacter : ProtocolBase
    {
        public string pAccount;
        public long lLoginID;
        public byte cResult;
        /// <summary>
        /// Only pName has a default, so it is non-null on a new instance, unlike pAccount.
        /// </summary>
        public string pName = "";
        public A2C_CreateCharacter()
        {
            ID = ProtocolID.A2C_CreateCharacter;
        }
        public static A2C_CreateCharacter Load(byte[] UnpackData)
        {
            A2C_CreateCharacter result = new A2C_CreateCharacter();
            result.Unpack(UnpackData);
            return result;
        }
        public static A2C_CreateCharacter Load(string p)
        {
            A2C_CreateCharacter result = new A2C_CreateCharacter();
            result.Parse(p);
            return result;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)ID);
            this.PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // The wire order is account, login ID, name, result, which differs from the order the
            // fields are declared in; the unpack, text and parse code all follow the wire order.
            packer.Pack_string(pAccount);
            packer.Pack_int64(lLoginID);
            packer.Pack_string(pName);
            packer.Pack_byte(cResult);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)Unpacker.GetU32();
            this.UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            pAccount = Unpacker.Get_string();
            lLoginID = Unpacker.Get_int64();
            pName = Unpacker.Get_string();
            cResult = Unpacker.Get_byte();
        }
        public override string DefaultToString()
        {
            string retVal = base.DefaultToString();
            if (retVal != "") retVal = "{" + retVal + "},";
            retVal = retVal + pAccount + ",";
            // The login ID prints as lowercase hex; 4660 gives "1234".
            retVal = retVal + lLoginID.ToString("x") + ",";
            retVal = retVal + pName + ",";
            // cResult prints in hex; a result of 0 gives "0".
            retVal = retVal + cResult.ToString("x") + ",";
            return retVal;
        }
        public override bool DefaultParse(ref string p)
        {
            #region Parse Before this

            if (p == "")
                return true;

            if (p[0] == '{')
            {
                string s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    int i = s.IndexOf("},");
                    if (i >= 0)
                        p = s.Substring(i + 2);
                }
            }

            #endregion
            if (!ParseString(ref p, ref pAccount)) return false;
            if (!ParseLong(ref p, ref lLoginID)) return false;
            if (!ParseString(ref p, ref pName)) return false;
            // The result byte is read last, matching its place in DefaultToString.
            if (!ParseByte(ref p, ref cResult)) return false;
            return true;
        }
    }
    /// <summary>
    /// A reply with no fields; its meaning is carried by the ID set in the constructor.
    /// </summary>
    public class A2C_NoAccount : ProtocolBase
    {
        public A2C_NoAccount()
        {
            ID = ProtocolID.A2C_NoAccount;
        }
        public static A2C_NoAccount Load(byte[] UnpackData)
        {
            A2C_NoAccount result = new A2C_NoAccount();
            result.Unpack(UnpackData);
            return result;
        }
        public static A2C_NoAccount Load(string p)
        {
            A2C_NoAccount result = new A2C_NoAccount();
            result.Parse(p);
            return result;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)ID);
            this.PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)Unpacker.GetU32();
            this.UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }
        public override string DefaultToString()
        {
            string retVal = base.DefaultToString();
            if (retVal != "") retVal = "{" + retVal + "},";
            return retVal;
        }
        public override bool DefaultParse(ref string p)
        {
            #region Parse Before this

            if (p == "")
                return true;

            if (p[0] == '{')
            {
                string s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    int i = s.IndexOf("},");
                    if (i >= 0)
                        p = s.Substring(i + 2);
                }
            }

            #endregion
            // Succeeds whatever text is left after the base block.
            return true;
        }
    }
    #endregion
    #region 平台类型
    /// <summary>
    /// Sends one 32-bit platform code.
    /// </summary>
    public class C2M_MyPlatform : ProtocolBase
    {
        /// <summary>
        /// Defaults to 1, the value of PlatformType.ANDROID. As a plain int it can hold values
        /// outside the enum, and nothing here checks them.
        /// </summary>
        public int nPlatformType = 1;
        /// <summary>
        /// Names the codes stored in nPlatformType; the field is an int, so an enum value must be
        /// cast when it is assigned.
        /// </summary>
        public enum PlatformType
        {
            ANDROID = 1,
            IPHONE = 2,
        };
        public C2M_MyPlatform()
        {
            ID = ProtocolID.C2M_MyPlatform;
        }
        public static C2M_MyPlatform Load(byte[] UnpackData)
        {
            C2M_MyPlatform result = new C2M_MyPlatform();
            result.Unpack(UnpackData);
            return result;
        }
        public static C2M_MyPlatform Load(string p)
        {
            C2M_MyPlatform result = new C2M_MyPlatform();
            result.Parse(p);
            return result;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)ID);
            this.PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // Packed as int32 and read back with Get_int32.
            packer.Pack_int32(nPlatformType);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)Unpacker.GetU32();
            this.UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            nPlatformType = Unpacker.Get_int32();
        }
        public override string DefaultToString()
        {
            string retVal = base.DefaultToString();
            if (retVal != "") retVal = "{" + retVal + "},";
            // Printed in hex, so IPHONE's 2 appears as "2" and a value of 16 appears as "10".
            retVal = retVal + nPlatformType.ToString("x") + ",";
            return retVal;
        }
        public override bool DefaultParse(ref string p)
        {
            #region Parse Before this

            if (p == "")
                return true;

            if (p[0] == '{')
            {
                string s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    int i = s.IndexOf("},");
                    if (i >= 0)
                        p = s.Substring(i + 2);
                }
            }

            #endregion
            // ParseInt writes straight into nPlatformType; for an empty input this line is never
            // reached, and the default of 1 stays.
            if (!ParseInt(ref p, ref nPlatformType)) return false;
            return true;
        }
    }
    #endregion
    #region 活动
    /// <summary>
    /// Carries two record lists and a count, in the order Award, ActivityAward, uInviteNumber.
    /// </summary>
    public class M2C_GetAward : ProtocolBase
    {
        /// <summary>
        /// Both arrays are null on a new instance until assigned or unpacked.
        /// </summary>
        public DB_AWARD_DATA[] Award;
        public DB_ACTIVITYAWARD_DATA[] ActivityAward;
        public uint uInviteNumber;
        public M2C_GetAward()
        {
            ID = ProtocolID.M2C_GetAward;
        }
        public static M2C_GetAward Load(byte[] UnpackData)
        {
            M2C_GetAward result = new M2C_GetAward();
            result.Unpack(UnpackData);
            return result;
        }
        public static M2C_GetAward Load(string p)
        {
            M2C_GetAward result = new M2C_GetAward();
            result.Parse(p);
            return result;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)ID);
            this.PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // The second array is read starting where the first one ends, so this order must match
            // UnpackMembers.
            packer.PackArray(Award);
            packer.PackArray(ActivityAward);
            packer.Pack_uint32(uInviteNumber);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)Unpacker.GetU32();
            this.UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            Award = Unpacker.GetArray_ProtocolBase<DB_AWARD_DATA>();
            ActivityAward = Unpacker.GetArray_ProtocolBase<DB_ACTIVITYAWARD_DATA>();
            // The count comes after both arrays, so a misread array shifts it too.
            uInviteNumber = Unpacker.Get_uint32();
        }
        public override string DefaultToString()
        {
            string retVal = base.DefaultToString();
            if (retVal != "") retVal = "{" + retVal + "},";
            retVal = retVal + ArrayToString(Award) + ",";
            retVal = retVal + ArrayToString(ActivityAward) + ",";
            // uInviteNumber prints in hex; 20 gives "14".
            retVal = retVal + uInviteNumber.ToString("x") + ",";
            return retVal;
        }
        public override bool DefaultParse(ref string p)
        {
            #region Parse Before this

            if (p == "")
                return true;

            if (p[0] == '{')
            {
                string s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    int i = s.IndexOf("},");
                    if (i >= 0)
                        p = s.Substring(i + 2);
                }
            }

            #endregion
            // If Award fails to parse, ActivityAward and uInviteNumber are left untouched.
            if (!ParseArray<DB_AWARD_DATA>(ref p, out Award)) return false;
            if (!ParseArray<DB_ACTIVITYAWARD_DATA>(ref p, out ActivityAward)) return false;
            if (!ParseUInt(ref p, ref uInviteNumber)) return false;
            return true;
        }
    }
    /// <summary>
    /// A request with no fields, identified only by its ID.
    /// </summary>
    public class C2M_UpAwardRecords : ProtocolBase
    {
        public C2M_UpAwardRecords()
        {
            ID = ProtocolID.C2M_UpAwardRecords;
        }
        public static C2M_UpAwardRecords Load(byte[] UnpackData)
        {
            C2M_UpAwardRecords result = new C2M_UpAwardRecords();
            result.Unpack(UnpackData);
            return result;
        }
        public static C2M_UpAwardRecords Load(string p)
        {
            C2M_UpAwardRecords result = new C2M_UpAwardRecords();
            result.Parse(p);
            return result;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)ID);
            this.PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)Unpacker.GetU32();
            this.UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }
        public override string DefaultToString()
        {
            string retVal = base.DefaultToString();
            if (retVal != "") retVal = "{" + retVal + "},";
            return retVal;
        }
        public override bool DefaultParse(ref string p)
        {
            #region Parse Before this

            if (p == "")
                return true;

            if (p[0] == '{')
            {
                string s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    int i = s.IndexOf("},");
                    if (i >= 0)
                        p = s.Substring(i + 2);
                }
            }

            #endregion
            return true;
        }
    }
    /// <summary>
    /// Sends an award ID as an unsigned 32-bit value followed by a one-byte type.
    /// </summary>
    public class C2M_SaveAward : ProtocolBase
    {
        public uint uAwardID;
        public byte cType;
        public C2M_SaveAward()
        {
            ID = ProtocolID.C2M_SaveAward;
        }
        public static C2M_SaveAward Load(byte[] UnpackData)
        {
            C2M_SaveAward result = new C2M_SaveAward();
            result.Unpack(UnpackData);
            return result;
        }
        public static C2M_SaveAward Load(string p)
        {
            C2M_SaveAward result = new C2M_SaveAward();
            result.Parse(p);
            return result;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)ID);
            this.PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // uAwardID comes before cType here and in every other method of this class.
            packer.Pack_uint32(uAwardID);
            packer.Pack_byte(cType);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)Unpacker.GetU32();
            this.UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            uAwardID = Unpacker.Get_uint32();
            cType = Unpacker.Get_byte();
        }
        public override string DefaultToString()
        {
            string retVal = base.DefaultToString();
            if (retVal != "") retVal = "{" + retVal + "},";
            retVal = retVal + uAwardID.ToString("x") + ",";
            // For example, uAwardID 300 and cType 2 print as "12c,2," after any base block.
            retVal = retVal + cType.ToString("x") + ",";
            return retVal;
        }
        public override bool DefaultParse(ref string p)
        {
            #region Parse Before this

            if (p == "")
                return true;

            if (p[0] == '{')
            {
                string s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    int i = s.IndexOf("},");
                    if (i >= 0)
                        p = s.Substring(i + 2);
                }
            }

            #endregion
            // A failure on uAwardID returns false before cType is read, leaving cType unchanged.
            if (!ParseUInt(ref p, ref uAwardID)) return false;
            if (!ParseByte(ref p, ref cType)) return false;
            return true;
        }
    }
    #endregion
}
