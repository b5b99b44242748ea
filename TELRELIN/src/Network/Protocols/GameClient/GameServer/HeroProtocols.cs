/*
 * Defines hero-related request and reply messages, each a ProtocolBase subclass whose constructor
 * fixes its ProtocolID and whose public fields travel in two forms. The binary form is written by
 * PackMembers and read by UnpackMembers. The text form is written by DefaultToString and read by
 * DefaultParse as comma-separated values. DefaultPack and DefaultUnpack wrap the member methods,
 * optionally writing or reading the ID as an unsigned 32-bit prefix. The static Load overloads
 * build a fresh instance and fill it from bytes or text. In each class all four member methods
 * call the base class first and then visit the class's own fields in one shared order, so any
 * field added or moved must change all four together.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer {
    /// <summary>
    /// Request carrying a 64-bit hero identifier and a one-byte type code, packed as an int64
    /// followed by a single byte after the base class's fields.
    /// </summary>
    public class C2M_HeroAddFeel : ProtocolBase {
        public long lHeroUID;
        public byte bAddFeelType;
        /// <summary>
        /// Setting ID here is what DefaultPack writes when packID is true; DefaultUnpack overwrites
        /// it only when unpackID is true.
        /// </summary>
        public C2M_HeroAddFeel() {
            ID = ProtocolID.C2M_HeroAddFeel;
        }
        /// <summary>
        /// Builds a new instance, so ID starts as this class's value, then hands the buffer to the
        /// inherited Unpack to fill the fields.
        /// </summary>
        public static C2M_HeroAddFeel Load(byte[] UnpackData) {
            C2M_HeroAddFeel protocol = new C2M_HeroAddFeel();
            protocol.Unpack(UnpackData);
            return protocol;
        }
        /// <summary>
        /// Text counterpart of the byte overload: a fresh instance is filled by the inherited
        /// Parse, and the instance is returned to the caller.
        /// </summary>
        public static C2M_HeroAddFeel Load(string p) {
            C2M_HeroAddFeel protocol = new C2M_HeroAddFeel();
            protocol.Parse(p);
            return protocol;
        }

        /// <summary>
        /// The optional ID prefix comes first, ahead of even the base class's fields; the whole
        /// buffer is then stored in the inherited Data. The receiver must use the same choice for
        /// unpackID, or every field after the prefix is read from the wrong offset.
        /// </summary>
        public override void DefaultPack(bool packID) {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        /// <summary>
        /// The base fields go first so that UnpackMembers, which also calls its base first, reads
        /// them back at the same position; swapping the two packs below would swap the bytes each
        /// field is read from.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer) {
            base.PackMembers(ref packer);
            packer.Pack_int64(lHeroUID);
            packer.Pack_byte(bAddFeelType);
        }
        /// <summary>
        /// Mirrors DefaultPack: if the sender packed the ID but unpackID is false here, the ID
        /// bytes would be read as the first base or member field.
        /// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            // Saves the reader's position after the last field, so the inherited state shows how
            // far into UnpackData this message reached.
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
            base.UnpackMembers(ref Unpacker);
            this.lHeroUID = Unpacker.Get_int64();
            this.bAddFeelType = Unpacker.Get_byte();
        }
        /// <summary>
        /// Produces the text form. For example, with an empty base string, lHeroUID = 300 and
        /// bAddFeelType = 2, the result is "12c,2,", because both values are written in lowercase
        /// hex and each is followed by a comma.
        /// </summary>
        public override string DefaultToString() {
            string s = base.DefaultToString();
            // Wrapping a non-empty base string as "{...}," is what lets DefaultParse recognise the
            // leading brace and skip the base section. An empty base string adds nothing, so the
            // text then starts directly with the first field.
            if (s != "") s = "{" + s + "},";
            s = s + this.lHeroUID.ToString("x") + ",";
            s = s + this.bAddFeelType.ToString("x") + ",";
            return s;
        }
        /// <summary>
        /// Consumes p from the front, since each Parse helper takes it by ref. It returns false as
        /// soon as one field fails to parse, leaving fields already parsed with their new values.
        /// </summary>
        public override bool DefaultParse(ref string p) {
            // Empty text counts as success and leaves every field at its current value; for a
            // message from Load(string) these are the defaults.
            if (p == "") return true;
            // With a leading brace, the base parses from just after it. The first "}," left in its
            // remainder then marks the end of the base section. For example, with "{B},12c,2," the
            // remainder after the base section is "12c,2,".
            if (p[0] == '{') {
                string newp = p.Substring(1);
                if (base.DefaultParse(ref newp)) {
                    int i = newp.IndexOf("},");
                    if (i >= 0) p = newp.Substring(i + 2);
                }
            }
            // The fields are read in the same order DefaultToString writes them; ParseLong has to
            // read the hex form written there for the text to round-trip.
            if (!ParseLong(ref p, ref lHeroUID)) return false;
            if (!ParseByte(ref p, ref bAddFeelType)) return false;
            return true;
        }
    }
    /// <summary>
    /// Reply holding a full hero record plus an int. The record is packed before nAddFeel, which is
    /// the reverse of declaration order; only the method bodies decide the layout, and the field
    /// order does not.
    /// </summary>
    public class M2C_HeroAddFeel : ProtocolBase {
        public int nAddFeel;
        /// <summary>
        /// Starts as an empty record so that packing or printing a freshly built reply has an
        /// object to work with. UnpackMembers and DefaultParse replace this reference rather than
        /// filling it.
        /// </summary>
        public DB_HERO_DATA dbHeroData = new DB_HERO_DATA();
        public M2C_HeroAddFeel() {
            ID = ProtocolID.M2C_HeroAddFeel;
        }
        public static M2C_HeroAddFeel Load(byte[] UnpackData) {
            M2C_HeroAddFeel protocol = new M2C_HeroAddFeel();
            protocol.Unpack(UnpackData);
            return protocol;
        }
        public static M2C_HeroAddFeel Load(string p) {
            M2C_HeroAddFeel protocol = new M2C_HeroAddFeel();
            protocol.Parse(p);
            return protocol;
        }

        public override void DefaultPack(bool packID) {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer) {
            base.PackMembers(ref packer);
            // The nested record is packed with the flag set to false; UnpackMembers reads it with
            // GetProtocolBase(false), and the two flags must stay equal for the nested bytes to
            // line up.
            packer.PackProtocolBase(this.dbHeroData, false);
            packer.Pack_int32(nAddFeel);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
            base.UnpackMembers(ref Unpacker);
            // Replaces dbHeroData with the instance the unpacker returns, so any reference to the
            // old record held elsewhere no longer tracks this message.
            this.dbHeroData = Unpacker.GetProtocolBase<DB_HERO_DATA>(false);
            this.nAddFeel = Unpacker.Get_int32();
        }
        public override string DefaultToString() {
            string s = base.DefaultToString();
            if (s != "") s = "{" + s + "},";
            // The nested record's text is always braced, even when it is empty ("{},"). This gives
            // ParseProtocol a delimited block to consume before nAddFeel.
            s = s + "{" + dbHeroData.ToString() + "},";
            s = s + this.nAddFeel.ToString("x") + ",";
            return s;
        }
        public override bool DefaultParse(ref string p) {
            if (p == "") return true;
            if (p[0] == '{') {
                string newp = p.Substring(1);
                if (base.DefaultParse(ref newp)) {
                    int i = newp.IndexOf("},");
                    if (i >= 0) p = newp.Substring(i + 2);
                }
            }
            // Because the parameter is out, dbHeroData is overwritten by whatever ParseProtocol
            // assigns, even when it returns false and parsing stops here.
            if (!ParseProtocol<DB_HERO_DATA>(ref p, out dbHeroData)) return false;
            if (!ParseInt(ref p, ref nAddFeel)) return false;
            return true;
        }
    }
    /// <summary>
    /// Reply pairing an updated hero record with a 64-bit value. The record is packed first and
    /// lOldExp second, in both binary and text.
    /// </summary>
    public class M2C_HeroLevelUpgrade : ProtocolBase {
        public long lOldExp;
        public DB_HERO_DATA HeroData = new DB_HERO_DATA();
        public M2C_HeroLevelUpgrade() {
            ID = ProtocolID.M2C_HeroLevelUpgrade;
        }
        public static M2C_HeroLevelUpgrade Load(byte[] UnpackData) {
            M2C_HeroLevelUpgrade protocol = new M2C_HeroLevelUpgrade();
            protocol.Unpack(UnpackData);
            return protocol;
        }
        public static M2C_HeroLevelUpgrade Load(string p) {
            M2C_HeroLevelUpgrade protocol = new M2C_HeroLevelUpgrade();
            protocol.Parse(p);
            return protocol;
        }

        public override void DefaultPack(bool packID) {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer) {
            base.PackMembers(ref packer);
            packer.PackProtocolBase(this.HeroData, false);
            packer.Pack_int64(lOldExp);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
            base.UnpackMembers(ref Unpacker);
            this.HeroData = Unpacker.GetProtocolBase<DB_HERO_DATA>(false);
            this.lOldExp = Unpacker.Get_int64();
        }
        public override string DefaultToString() {
            string s = base.DefaultToString();
            if (s != "") s = "{" + s + "},";
            s = s + "{" + this.HeroData.ToString() + "},";
            // lOldExp is printed in hex; for example 1000 becomes "3e8,".
            s = s + this.lOldExp.ToString("x") + ",";
            return s;
        }
        public override bool DefaultParse(ref string p) {
            if (p == "") return true;
            if (p[0] == '{') {
                string newp = p.Substring(1);
                if (base.DefaultParse(ref newp)) {
                    int i = newp.IndexOf("},");
                    if (i >= 0) p = newp.Substring(i + 2);
                }
            }
            // As in the other replies, the out parameter replaces HeroData whether or not parsing
            // succeeds.
            if (!ParseProtocol<DB_HERO_DATA>(ref p, out HeroData)) return false;
            if (!ParseLong(ref p, ref lOldExp)) return false;
            return true;
        }
    }
    /// <summary>
    /// Request with a flag, a 64-bit identifier and a list of item records. The flag is packed
    /// first even though it is declared second, and every member method follows that flag,
    /// identifier, list order.
    /// </summary>
    public class C2M_HeroLevelUpgrade : ProtocolBase {
        public long lUniqueID;
        public bool bTutorial = false;
        /// <summary>
        /// Defaults to an empty, non-null array, so a request built without setting it packs and
        /// prints an empty list.
        /// </summary>
        public DB_ITEM_DATA[] dbItemDataFoods = new DB_ITEM_DATA[0];
        public C2M_HeroLevelUpgrade() {
            ID = ProtocolID.C2M_HeroLevelUpgrade;
        }
        public static C2M_HeroLevelUpgrade Load(byte[] UnpackData) {
            C2M_HeroLevelUpgrade protocol = new C2M_HeroLevelUpgrade();
            protocol.Unpack(UnpackData);
            return protocol;
        }
        public static C2M_HeroLevelUpgrade Load(string p) {
            C2M_HeroLevelUpgrade protocol = new C2M_HeroLevelUpgrade();
            protocol.Parse(p);
            return protocol;
        }

        public override void DefaultPack(bool packID) {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer) {
            base.PackMembers(ref packer);
            packer.Pack_boolean(bTutorial);
            packer.Pack_int64(lUniqueID);
            // The array is written last, so its length and elements follow the identifier;
            // UnpackMembers must read it last as well.
            packer.PackArray(dbItemDataFoods);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
            base.UnpackMembers(ref Unpacker);
            this.bTutorial = Unpacker.Get_boolean();
            this.lUniqueID = Unpacker.Get_int64();
            // The unpacker builds a new array sized from the stream, replacing the default empty
            // array.
            this.dbItemDataFoods = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
        }
        public override string DefaultToString() {
            string s = base.DefaultToString();
            if (s != "") s = "{" + s + "},";
            // The bool becomes "1," or "0,". For example, bTutorial = true and lUniqueID = 26 give
            // the prefix "1,1a,", which is followed by the array's text.
            s = s + (bTutorial ? "1," : "0,");
            s = s + this.lUniqueID.ToString("x") + ",";
            // ArrayToString supplies the list's text and a comma is appended after it, matching
            // the comma after every other field.
            s = s + ArrayToString(dbItemDataFoods) + ",";
            return s;
        }
        public override bool DefaultParse(ref string p) {
            if (p == "") return true;
            if (p[0] == '{') {
                string newp = p.Substring(1);
                if (base.DefaultParse(ref newp)) {
                    int i = newp.IndexOf("},");
                    if (i >= 0) p = newp.Substring(i + 2);
                }
            }
            if (!ParseBool(ref p, ref bTutorial)) return false;
            if (!ParseLong(ref p, ref lUniqueID)) return false;
            // ParseArray assigns through out, so dbItemDataFoods is replaced even when this last
            // step fails.
            if (!ParseArray<DB_ITEM_DATA>(ref p, out dbItemDataFoods)) return false;
            return true;
        }
    }
    /// <summary>
    /// Message pairing a 64-bit value with a list of hero records. The long is packed before the
    /// array in both forms.
    /// </summary>
    public class A2M_LoadHeroData : ProtocolBase {
        public long lAid;
        /// <summary>
        /// An empty default array keeps PackArray and ArrayToString working on a message whose list
        /// was never filled.
        /// </summary>
        public DB_HERO_DATA[] HeroDataS = new DB_HERO_DATA[0];
        public A2M_LoadHeroData() {
            ID = ProtocolID.A2M_LoadHeroData;
        }
        public static A2M_LoadHeroData Load(byte[] UnpackData) {
            A2M_LoadHeroData protocol = new A2M_LoadHeroData();
            protocol.Unpack(UnpackData);
            return protocol;
        }
        public static A2M_LoadHeroData Load(string p) {
            A2M_LoadHeroData protocol = new A2M_LoadHeroData();
            protocol.Parse(p);
            return protocol;
        }

        public override void DefaultPack(bool packID) {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer) {
            base.PackMembers(ref packer);
            packer.Pack_int64(lAid);
            packer.PackArray(HeroDataS);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
            base.UnpackMembers(ref Unpacker);
            this.lAid = Unpacker.Get_int64();
            // The received list replaces HeroDataS entirely; its length is whatever the stream
            // holds.
            this.HeroDataS = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
        }
        public override string DefaultToString() {
            string s = base.DefaultToString();
            if (s != "") s = "{" + s + "},";
            s = s + this.lAid.ToString("x") + ",";
            s = s + ArrayToString(HeroDataS) + ",";
            return s;
        }
        public override bool DefaultParse(ref string p) {
            if (p == "") return true;
            if (p[0] == '{') {
                string newp = p.Substring(1);
                if (base.DefaultParse(ref newp)) {
                    int i = newp.IndexOf("},");
                    if (i >= 0) p = newp.Substring(i + 2);
                }
            }
            if (!ParseLong(ref p, ref lAid)) return false;
            // The list parse is the last step, so a failure here still leaves lAid holding its
            // newly parsed value.
            if (!ParseArray<DB_HERO_DATA>(ref p, out HeroDataS)) return false;
            return true;
        }
    }
    /// <summary>
    /// Reply whose body, after the base class's fields, is only a list of hero records.
    /// </summary>
    public class M2C_LoadHeroData : ProtocolBase {
        public DB_HERO_DATA[] HeroDataS = new DB_HERO_DATA[0];
        public M2C_LoadHeroData() {
            ID = ProtocolID.M2C_LoadHeroData;
        }
        public static M2C_LoadHeroData Load(byte[] UnpackData) {
            M2C_LoadHeroData protocol = new M2C_LoadHeroData();
            protocol.Unpack(UnpackData);
            return protocol;
        }
        public static M2C_LoadHeroData Load(string p) {
            M2C_LoadHeroData protocol = new M2C_LoadHeroData();
            protocol.Parse(p);
            return protocol;
        }

        public override void DefaultPack(bool packID) {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer) {
            base.PackMembers(ref packer);
            packer.PackArray(HeroDataS);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
            base.UnpackMembers(ref Unpacker);
            this.HeroDataS = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
        }
        public override string DefaultToString() {
            string s = base.DefaultToString();
            if (s != "") s = "{" + s + "},";
            // With an empty base string, the text is just the array's text plus a trailing comma.
            s = s + ArrayToString(HeroDataS) + ",";
            return s;
        }
        public override bool DefaultParse(ref string p) {
            if (p == "") return true;
            if (p[0] == '{') {
                string newp = p.Substring(1);
                if (base.DefaultParse(ref newp)) {
                    int i = newp.IndexOf("},");
                    if (i >= 0) p = newp.Substring(i + 2);
                }
            }
            // HeroDataS is always reassigned here through out, whether or not the parse succeeds.
            if (!ParseArray<DB_HERO_DATA>(ref p, out HeroDataS)) return false;
            return true;
        }
    }
    /// <summary>
    /// Request holding only a 64-bit hero identifier after the base fields.
    /// </summary>
    public class C2M_HeroLevelLimitUp : ProtocolBase {
        public long lHeroUID;
        public C2M_HeroLevelLimitUp() {
            ID = ProtocolID.C2M_HeroLevelLimitUp;
        }
        public static C2M_HeroLevelLimitUp Load(byte[] UnpackData) {
            C2M_HeroLevelLimitUp protocol = new C2M_HeroLevelLimitUp();
            protocol.Unpack(UnpackData);
            return protocol;
        }
        public static C2M_HeroLevelLimitUp Load(string p) {
            C2M_HeroLevelLimitUp protocol = new C2M_HeroLevelLimitUp();
            protocol.Parse(p);
            return protocol;
        }

        public override void DefaultPack(bool packID) {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer) {
            base.PackMembers(ref packer);
            packer.Pack_int64(lHeroUID);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
            base.UnpackMembers(ref Unpacker);
            this.lHeroUID = Unpacker.Get_int64();
        }
        public override string DefaultToString() {
            string s = base.DefaultToString();
            if (s != "") s = "{" + s + "},";
            // For example, lHeroUID = 4096 is written as "1000,".
            s = s + this.lHeroUID.ToString("x") + ",";
            return s;
        }
        public override bool DefaultParse(ref string p) {
            if (p == "") return true;
            if (p[0] == '{') {
                string newp = p.Substring(1);
                if (base.DefaultParse(ref newp)) {
                    int i = newp.IndexOf("},");
                    if (i >= 0) p = newp.Substring(i + 2);
                }
            }
            // The single field is the whole body, so success here means the entire remaining text
            // matched.
            if (!ParseLong(ref p, ref lHeroUID)) return false;
            return true;
        }
    }
    /// <summary>
    /// Reply pairing a hero record with a text message. The record is packed first and the string
    /// second.
    /// </summary>
    public class M2C_HeroLevelLimitUp : ProtocolBase {
        public DB_HERO_DATA hero = new DB_HERO_DATA();
        /// <summary>
        /// Defaults to an empty string, so a reply packed without setting a message still writes a
        /// string field for Get_string to read.
        /// </summary>
        public string pResultMessage = "";
        public M2C_HeroLevelLimitUp() {
            ID = ProtocolID.M2C_HeroLevelLimitUp;
        }
        public static M2C_HeroLevelLimitUp Load(byte[] UnpackData) {
            M2C_HeroLevelLimitUp protocol = new M2C_HeroLevelLimitUp();
            protocol.Unpack(UnpackData);
            return protocol;
        }
        public static M2C_HeroLevelLimitUp Load(string p) {
            M2C_HeroLevelLimitUp protocol = new M2C_HeroLevelLimitUp();
            protocol.Parse(p);
            return protocol;
        }

        public override void DefaultPack(bool packID) {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer) {
            base.PackMembers(ref packer);
            packer.PackProtocolBase(this.hero, false);
            // The string follows the nested record; UnpackMembers reads it with Get_string after
            // GetProtocolBase, in the same order.
            packer.Pack_string(pResultMessage);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
            base.UnpackMembers(ref Unpacker);
            this.hero = Unpacker.GetProtocolBase<DB_HERO_DATA>(false);
            this.pResultMessage = Unpacker.Get_string();
        }
        public override string DefaultToString() {
            string s = base.DefaultToString();
            if (s != "") s = "{" + s + "},";
            s = s + "{" + hero.ToString() + "},";
            // The message text is inserted as it stands between the record's braces and a trailing
            // comma.
            s = s + pResultMessage + ",";
            return s;
        }
        public override bool DefaultParse(ref string p) {
            if (p == "") return true;
            if (p[0] == '{') {
                string newp = p.Substring(1);
                if (base.DefaultParse(ref newp)) {
                    int i = newp.IndexOf("},");
                    if (i >= 0) p = newp.Substring(i + 2);
                }
            }
            if (!ParseProtocol<DB_HERO_DATA>(ref p, out hero)) return false;
            // ParseString updates pResultMessage by ref, so on failure it keeps whatever value it
            // had before.
            if (!ParseString(ref p, ref pResultMessage)) return false;
            return true;
        }
    }
    /// <summary>
    /// Has the same field layout as C2M_HeroLevelLimitUp, one int64 after the base fields, so the
    /// binary bodies cannot be told apart. Only the ID, or the caller's choice of class, separates
    /// them.
    /// </summary>
    public class C2M_RankUpHero : ProtocolBase {
        public long lHeroUID;
        public C2M_RankUpHero() {
            ID = ProtocolID.C2M_RankUpHero;
        }
        public static C2M_RankUpHero Load(byte[] UnpackData) {
            C2M_RankUpHero protocol = new C2M_RankUpHero();
            protocol.Unpack(UnpackData);
            return protocol;
        }
        public static C2M_RankUpHero Load(string p) {
            C2M_RankUpHero protocol = new C2M_RankUpHero();
            protocol.Parse(p);
            return protocol;
        }

        public override void DefaultPack(bool packID) {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer) {
            base.PackMembers(ref packer);
            packer.Pack_int64(lHeroUID);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
            base.UnpackMembers(ref Unpacker);
            this.lHeroUID = Unpacker.Get_int64();
        }
        public override string DefaultToString() {
            string s = base.DefaultToString();
            if (s != "") s = "{" + s + "},";
            // Same text shape as the level-limit request: one hex value and a comma, such as "ff,"
            // for 255.
            s = s + this.lHeroUID.ToString("x") + ",";
            return s;
        }
        public override bool DefaultParse(ref string p) {
            if (p == "") return true;
            if (p[0] == '{') {
                string newp = p.Substring(1);
                if (base.DefaultParse(ref newp)) {
                    int i = newp.IndexOf("},");
                    if (i >= 0) p = newp.Substring(i + 2);
                }
            }
            if (!ParseLong(ref p, ref lHeroUID)) return false;
            return true;
        }
    }
    /// <summary>
    /// Laid out exactly like M2C_HeroLevelLimitUp, with a hero record followed by a string; only
    /// the ID in the constructor differs.
    /// </summary>
    public class M2C_RankUpHero : ProtocolBase {
        public DB_HERO_DATA hero = new DB_HERO_DATA();
        public string pResultMessage = "";
        public M2C_RankUpHero() {
            ID = ProtocolID.M2C_RankUpHero;
        }
        public static M2C_RankUpHero Load(byte[] UnpackData) {
            M2C_RankUpHero protocol = new M2C_RankUpHero();
            protocol.Unpack(UnpackData);
            return protocol;
        }
        public static M2C_RankUpHero Load(string p) {
            M2C_RankUpHero protocol = new M2C_RankUpHero();
            protocol.Parse(p);
            return protocol;
        }

        public override void DefaultPack(bool packID) {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer) {
            base.PackMembers(ref packer);
            packer.PackProtocolBase(this.hero, false);
            packer.Pack_string(pResultMessage);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
            base.UnpackMembers(ref Unpacker);
            this.hero = Unpacker.GetProtocolBase<DB_HERO_DATA>(false);
            // Reads the record first and the string second, the order PackMembers wrote them.
            this.pResultMessage = Unpacker.Get_string();
        }
        public override string DefaultToString() {
            string s = base.DefaultToString();
            if (s != "") s = "{" + s + "},";
            s = s + "{" + hero.ToString() + "},";
            s = s + pResultMessage + ",";
            return s;
        }
        public override bool DefaultParse(ref string p) {
            if (p == "") return true;
            if (p[0] == '{') {
                string newp = p.Substring(1);
                if (base.DefaultParse(ref newp)) {
                    int i = newp.IndexOf("},");
                    if (i >= 0) p = newp.Substring(i + 2);
                }
            }
            if (!ParseProtocol<DB_HERO_DATA>(ref p, out hero)) return false;
            if (!ParseString(ref p, ref pResultMessage)) return false;
            return true;
        }
    }
    /// <summary>
    /// Request with a 64-bit hero identifier and two byte fields, so index and targetLevel can each
    /// only hold values from 0 to 255.
    /// </summary>
    public class C2M_HeroSkillLevelUp : ProtocolBase {
        public long heroUID;
        public byte index;
        public byte targetLevel;
        public C2M_HeroSkillLevelUp() {
            ID = ProtocolID.C2M_HeroSkillLevelUp;
        }
        public static C2M_HeroSkillLevelUp Load(byte[] UnpackData) {
            C2M_HeroSkillLevelUp protocol = new C2M_HeroSkillLevelUp();
            protocol.Unpack(UnpackData);
            return protocol;
        }
        public static C2M_HeroSkillLevelUp Load(string p) {
            C2M_HeroSkillLevelUp protocol = new C2M_HeroSkillLevelUp();
            protocol.Parse(p);
            return protocol;
        }

        public override void DefaultPack(bool packID) {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer) {
            base.PackMembers(ref packer);
            packer.Pack_int64(heroUID);
            packer.Pack_byte(index);
            // The three fields are packed in declaration order, and UnpackMembers must read them
            // in the same order.
            packer.Pack_byte(targetLevel);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
            base.UnpackMembers(ref Unpacker);
            this.heroUID = Unpacker.Get_int64();
            this.index = Unpacker.Get_byte();
            this.targetLevel = Unpacker.Get_byte();
        }
        public override string DefaultToString() {
            string s = base.DefaultToString();
            if (s != "") s = "{" + s + "},";
            s = s + this.heroUID.ToString("x") + ",";
            // For example, heroUID = 10, index = 1 and targetLevel = 15 give "a,1,f," after any
            // braced base section.
            s = s + this.index.ToString("x") + ",";
            s = s + this.targetLevel.ToString("x") + ",";
            return s;
        }
        public override bool DefaultParse(ref string p) {
            if (p == "") return true;
            if (p[0] == '{') {
                string newp = p.Substring(1);
                if (base.DefaultParse(ref newp)) {
                    int i = newp.IndexOf("},");
                    if (i >= 0) p = newp.Substring(i + 2);
                }
            }
            if (!ParseLong(ref p, ref heroUID)) return false;
            // The two byte fields are parsed in the order they were written; if the index fails,
            // targetLevel is not attempted.
            if (!ParseByte(ref p, ref index)) return false;
            if (!ParseByte(ref p, ref targetLevel)) return false;
            return true;
        }
    }
    /// <summary>
    /// Reply whose body after the base fields is a single hero record.
    /// </summary>
    public class M2C_HeroSkillLevelUp : ProtocolBase {
        public DB_HERO_DATA dbHeroData = new DB_HERO_DATA();
        public M2C_HeroSkillLevelUp() {
            ID = ProtocolID.M2C_HeroSkillLevelUp;
        }
        public static M2C_HeroSkillLevelUp Load(byte[] UnpackData) {
            M2C_HeroSkillLevelUp protocol = new M2C_HeroSkillLevelUp();
            protocol.Unpack(UnpackData);
            return protocol;
        }
        public static M2C_HeroSkillLevelUp Load(string p) {
            M2C_HeroSkillLevelUp protocol = new M2C_HeroSkillLevelUp();
            protocol.Parse(p);
            return protocol;
        }

        public override void DefaultPack(bool packID) {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer) {
            base.PackMembers(ref packer);
            packer.PackProtocolBase(this.dbHeroData, false);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
            base.UnpackMembers(ref Unpacker);
            // The nested record is read with the same false flag used when packing it.
            this.dbHeroData = Unpacker.GetProtocolBase<DB_HERO_DATA>(false);
        }
        public override string DefaultToString() {
            string s = base.DefaultToString();
            if (s != "") s = "{" + s + "},";
            // Even a single record is braced, giving text such as "{...}," that ParseProtocol
            // consumes as one block.
            s = s + "{" + dbHeroData.ToString() + "},";
            return s;
        }
        public override bool DefaultParse(ref string p) {
            if (p == "") return true;
            if (p[0] == '{') {
                string newp = p.Substring(1);
                if (base.DefaultParse(ref newp)) {
                    int i = newp.IndexOf("},");
                    if (i >= 0) p = newp.Substring(i + 2);
                }
            }
            if (!ParseProtocol<DB_HERO_DATA>(ref p, out dbHeroData)) return false;
            return true;
        }
    }
    /// <summary>
    /// Same shape as A2M_LoadHeroData, a 64-bit value followed by an array of hero records, so the
    /// two differ on the wire only by ID.
    /// </summary>
    public class A2M_UpdateHeros : ProtocolBase {
        public long accountID;
        /// <summary>
        /// An empty default array, so packing works before any records are added.
        /// </summary>
        public DB_HERO_DATA[] dbHeroDatas = new DB_HERO_DATA[0];
        public A2M_UpdateHeros() {
            ID = ProtocolID.A2M_UpdateHeros;
        }
        public static A2M_UpdateHeros Load(byte[] UnpackData) {
            A2M_UpdateHeros protocol = new A2M_UpdateHeros();
            protocol.Unpack(UnpackData);
            return protocol;
        }
        public static A2M_UpdateHeros Load(string p) {
            A2M_UpdateHeros protocol = new A2M_UpdateHeros();
            protocol.Parse(p);
            return protocol;
        }

        public override void DefaultPack(bool packID) {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer) {
            base.PackMembers(ref packer);
            packer.Pack_int64(accountID);
            // accountID is written before the list; reversing these two calls without changing
            // UnpackMembers would misread both fields.
            packer.PackArray(dbHeroDatas);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
            base.UnpackMembers(ref Unpacker);
            this.accountID = Unpacker.Get_int64();
            // The received records replace dbHeroDatas, which is sized by the stream.
            this.dbHeroDatas = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
        }
        public override string DefaultToString() {
            string s = base.DefaultToString();
            if (s != "") s = "{" + s + "},";
            s = s + this.accountID.ToString("x") + ",";
            s = s + ArrayToString(dbHeroDatas) + ",";
            return s;
        }
        public override bool DefaultParse(ref string p) {
            if (p == "") return true;
            if (p[0] == '{') {
                string newp = p.Substring(1);
                if (base.DefaultParse(ref newp)) {
                    int i = newp.IndexOf("},");
                    if (i >= 0) p = newp.Substring(i + 2);
                }
            }
            if (!ParseLong(ref p, ref accountID)) return false;
            // The last step of the parse: accountID has already been updated even if the list
            // fails to parse.
            if (!ParseArray<DB_HERO_DATA>(ref p, out dbHeroDatas)) return false;
            return true;
        }
    }
}
