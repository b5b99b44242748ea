/*
 * Defines message types for treasure chest rewards and commodity exchange, each a ProtocolBase
 * subclass that turns its fields into a binary buffer or a comma-separated text form and back.
 * Every class follows one pattern: Load builds an instance and fills it through Unpack or Parse,
 * DefaultPack writes an optional ID and then PackMembers into Data, and DefaultUnpack reads the
 * optional ID, then UnpackMembers, and records UnpackedIndex. PackMembers and UnpackMembers must
 * walk the fields in the same order, and DefaultToString and DefaultParse must do likewise for
 * text. DB_SWITCH_COMMODITY_DATA is the record that the commodity messages carry in arrays.
 */
using System;
using System.Globalization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    #region Get Treasure chest
    /// <summary>
    /// Message carrying a LoginID, one DB_ACTIVITY_DATA record and one DB_PVP_DATA record; both
    /// nested records are written inside this message's own buffer through PackProtocolBase.
    /// </summary>
    public class M2A_GetTreasureChest : ProtocolBase
    {
        public Int64 LoginID;
        /// <summary>
        /// Activity has no initializer, unlike PlayerData, so it stays null until it is assigned,
        /// unpacked or parsed; DefaultToString calls Activity.ToString(), so set Activity before
        /// printing.
        /// </summary>
        public DB_ACTIVITY_DATA Activity;
        /// <summary>
        /// Initialized so a fresh instance already holds a record; UnpackMembers and DefaultParse
        /// assign a new object here rather than filling in this one.
        /// </summary>
        public DB_PVP_DATA PlayerData = new DB_PVP_DATA();

        /// <summary>
        /// Setting ID here lets DefaultPack prefix the buffer with this message's protocol number
        /// when packID is true.
        /// </summary>
        public M2A_GetTreasureChest()
        {
            ID = ProtocolID.M2A_GetTreasureChest;
        }

        /// <summary>
        /// Creates a new instance and fills it from a binary buffer through Unpack; nothing here
        /// checks how much of the buffer was used.
        /// </summary>
        static public M2A_GetTreasureChest Load(byte[] UnpackData)
        {
            M2A_GetTreasureChest p = new M2A_GetTreasureChest();
            p.Unpack(UnpackData);
            return p;
        }

        /// <summary>
        /// Creates an instance from the text form made by DefaultToString; no result of Parse is
        /// checked here, so fields the parse did not reach keep their initial values.
        /// </summary>
        static public M2A_GetTreasureChest Load(string p)
        {
            M2A_GetTreasureChest info = new M2A_GetTreasureChest();
            info.Parse(p);
            return info;
        }

        /// <summary>
        /// With packID true the buffer starts with ID as an unsigned 32-bit value, which
        /// DefaultUnpack reads back only when it is called with unpackID true, so the packing and
        /// unpacking sides must agree on the flag.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID)
                packer.PackU32((UInt32)ID);
            PackMembers(ref packer);
            // Data is replaced on each call with the buffer of a fresh packer, so packing twice
            // does not append.
            Data = packer.GetBuffer();
        }
        /// <summary>
        /// Binary layout is the base fields, then LoginID, Activity, PlayerData; UnpackMembers
        /// reads in exactly this order, so a new field must go at the same position in both
        /// methods.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);               
            packer.Pack_int64(LoginID);
            packer.PackProtocolBase(Activity);
            packer.PackProtocolBase(PlayerData);
        }


        /// <summary>
        /// Reads a buffer made by DefaultPack. UnpackedIndex is set to the unpacker's position
        /// after the last field, which is how far into UnpackData this message reached.
        /// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);

            // The number is cast straight to ProtocolID; a C# enum cast does not check the value,
            // so an unknown number is stored without error.
            if (unpackID)
                ID = (ProtocolID)Unpacker.GetU32();

            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        /// <summary>
        /// Reads base fields first, matching PackMembers; a field added to one method but not the
        /// other shifts every field after it.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);          
            LoginID = Unpacker.Get_int64();
            Activity = Unpacker.GetProtocolBase<DB_ACTIVITY_DATA>();
            PlayerData = Unpacker.GetProtocolBase<DB_PVP_DATA>();
        }

        /// <summary>
        /// Text form is the base text wrapped as {base}, when there is any, then each field
        /// followed by a comma, with numbers in lowercase hex and nested records as {record},. For
        /// LoginID 255 the segment is "ff,".
        /// </summary>
        public override string DefaultToString()
        {
            string info = base.DefaultToString();
            // An empty base text adds nothing, so the text can start directly with LoginID;
            // DefaultParse tells the two cases apart by looking for a leading '{'.
            if (info != "")
                info = "{" + info + "},";

            // Hex without a prefix: LoginID 4096 gives "1000,", so ParseLong must read the same
            // hex form for the text to round-trip.
            info += LoginID.ToString("x") + ",";
            info += "{" + Activity.ToString() + "},";
            info += "{" + PlayerData.ToString() + "},";

            return info;
        }

        /* Parse Method get the decoded value of string p,
        and return the residue part of string p322
        */
        public override bool DefaultParse(ref string p)
        {

            // An empty string counts as success and leaves every field unchanged, so Load("")
            // returns an instance with its initial values.
            if (p == "") return true;
            // A leading '{' marks the base part. The base parses from just after the brace; only
            // when it succeeds and a "}," remains does p move past it, otherwise p still starts
            // with '{' when LoginID is parsed.
            if (p[0] == '{')
            {
                string next = p.Substring(1);
                if (base.DefaultParse(ref next))
                {
                    // The search runs over what the base parse left in next, so it finds the "},"
                    // that closes the base part rather than one inside a later nested record.
                    int i = next.IndexOf("},");
                    if (i > -1) p = next.Substring(i + 2);
                }
            }
            // Each helper takes its field from the front of p; the chain stops at the first
            // failure, leaving later fields as they were. The order mirrors DefaultToString.
            if (ParseLong(ref p, ref LoginID) == false)
                return false;
            if (ParseProtocol<DB_ACTIVITY_DATA>(ref p, out Activity) == false)
                return false;
            if (ParseProtocol<DB_PVP_DATA>(ref p, out PlayerData) == false)
                return false;
            return true;
        }
    }

    /// <summary>
    /// Carries LoginID, a one-byte ActivityType, a DB_PVP_DATA record and RewardXmlID. PlayerData
    /// comes before RewardXmlID in both the binary and text forms, unlike the order the fields are
    /// declared in.
    /// </summary>
    public class A2M_GetTreasureChest : ProtocolBase
    {
        public Int64 LoginID;
        /// <summary>
        /// One byte on the wire, so values range 0 to 255.
        /// </summary>
        public byte ActivityType;
        public uint RewardXmlID;
        public DB_PVP_DATA PlayerData = new DB_PVP_DATA();

        public A2M_GetTreasureChest()
        {
            ID = ProtocolID.A2M_GetTreasureChest;
        }

        static public A2M_GetTreasureChest Load(byte[] UnpackData)
        {
            A2M_GetTreasureChest p = new A2M_GetTreasureChest();
            p.Unpack(UnpackData);
            return p;
        }

        static public A2M_GetTreasureChest Load(string p)
        {
            A2M_GetTreasureChest info = new A2M_GetTreasureChest();
            info.Parse(p);
            return info;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID)
                packer.PackU32((UInt32)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        /// <summary>
        /// Binary order is base, LoginID, ActivityType, PlayerData, RewardXmlID; UnpackMembers must
        /// keep it.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);               
            packer.Pack_int64(LoginID);
            packer.Pack_byte(ActivityType);
            packer.PackProtocolBase(PlayerData);
            // RewardXmlID sits after the nested record, so its offset depends on how long
            // PlayerData packs.
            packer.Pack_uint32(RewardXmlID);
        }

        /// <summary>
        /// Same optional ID handling as the other messages; UnpackedIndex ends after RewardXmlID.
        /// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
                ID = (ProtocolID)Unpacker.GetU32();

            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        /// <summary>
        /// Mirrors PackMembers field for field; reading RewardXmlID before PlayerData would mix the
        /// bytes of both.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);          
            LoginID = Unpacker.Get_int64();
            ActivityType = Unpacker.Get_byte();
            PlayerData = Unpacker.GetProtocolBase<DB_PVP_DATA>();
            RewardXmlID = Unpacker.Get_uint32();
        }

        /// <summary>
        /// Fields appear in the same order as the binary layout, each ending in a comma.
        /// </summary>
        public override string DefaultToString()
        {
            string info = base.DefaultToString();
            if (info != "") info = "{" + info + "},";

            info += LoginID.ToString("x") + ",";
            // ActivityType 10 prints as "a,", so ParseByte must read hex for the value to come
            // back as 10.
            info += ActivityType.ToString("x") + ",";
            info += "{" + PlayerData.ToString() + "},";
            info += RewardXmlID.ToString("x") + ",";

            return info;
        }

        /* Parse Method get the decoded value of string p,
        and return the residue part of string p322
        */
        public override bool DefaultParse(ref string p)
        {

            // Empty text succeeds with no fields changed, as in the other messages.
            if (p == "") return true;
            if (p[0] == '{')
            {
                string next = p.Substring(1);
                if (base.DefaultParse(ref next))
                {
                    int i = next.IndexOf("},");
                    if (i > -1) p = next.Substring(i + 2);
                }
            }
            // Parsing follows the DefaultToString order; a failure at any field returns false and
            // leaves the fields after it unchanged.
            if (ParseLong(ref p, ref LoginID) == false)
                return false;
            if (ParseByte(ref p, ref ActivityType) == false)
                return false;
            if (ParseProtocol<DB_PVP_DATA>(ref p, out PlayerData) == false)
                return false;
            // RewardXmlID is last, so its trailing comma is the last thing this message consumes
            // from p.
            if (ParseUInt(ref p, ref RewardXmlID) == false)
                return false;
            return true;
        }
    }

    /// <summary>
    /// Carries ActivityType, a DB_PVP_DATA record and RewardXmlID: the A2M_GetTreasureChest content
    /// without LoginID, in the same relative order.
    /// </summary>
    public class M2C_GetTreasureChest : ProtocolBase
    {
        public byte ActivityType;
        public uint RewardXmlID;
        public DB_PVP_DATA PlayerData = new DB_PVP_DATA();

        public M2C_GetTreasureChest()
        {
            ID = ProtocolID.M2C_GetTreasureChest;
        }

        static public M2C_GetTreasureChest Load(byte[] UnpackData)
        {
            M2C_GetTreasureChest p = new M2C_GetTreasureChest();
            p.Unpack(UnpackData);
            return p;
        }

        static public M2C_GetTreasureChest Load(string p)
        {
            M2C_GetTreasureChest info = new M2C_GetTreasureChest();
            info.Parse(p);
            return info;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID)
                packer.PackU32((UInt32)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        /// <summary>
        /// Binary order is base, ActivityType, PlayerData, RewardXmlID; with no LoginID the byte
        /// comes right after the base fields.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);               
            packer.Pack_byte(ActivityType);
            packer.PackProtocolBase(PlayerData);
            packer.Pack_uint32(RewardXmlID);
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
        /// Reads in the same order as PackMembers; the one-byte ActivityType must be read before
        /// the nested record.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);          
            ActivityType = Unpacker.Get_byte();
            PlayerData = Unpacker.GetProtocolBase<DB_PVP_DATA>();
            RewardXmlID = Unpacker.Get_uint32();
        }

        public override string DefaultToString()
        {
            string info = base.DefaultToString();
            if (info != "")
                info = "{" + info + "},";

            // Text starts with ActivityType in hex, e.g. 16 prints as "10,".
            info += ActivityType.ToString("x") + ",";
            info += "{" + PlayerData.ToString() + "},";
            info += RewardXmlID.ToString("x") + ",";

            return info;
        }

        /* Parse Method get the decoded value of string p,
        and return the residue part of string p322
        */
        public override bool DefaultParse(ref string p)
        {

            // Empty text succeeds and leaves the initial values in place.
            if (p == "") return true;
            if (p[0] == '{')
            {
                string next = p.Substring(1);
                if (base.DefaultParse(ref next))
                {
                    int i = next.IndexOf("},");
                    if (i > -1) p = next.Substring(i + 2);
                }
            }
            // Field order matches DefaultToString; a failure stops before the later fields.
            if (ParseByte(ref p, ref ActivityType) == false)
                return false;
            if (ParseProtocol<DB_PVP_DATA>(ref p, out PlayerData) == false)
                return false;
            if (ParseUInt(ref p, ref RewardXmlID) == false)
                return false;
            return true;
        }
    }
    #endregion
    #region Get Switch Commodity
    /// <summary>
    /// Record for one commodity group entry: uniqueID, uGroupID, nNum and StartDayTime. It derives
    /// from ProtocolBase so the commodity messages can pack it as array elements through PackArray
    /// and GetArray_ProtocolBase.
    /// </summary>
    public class DB_SWITCH_COMMODITY_DATA : ProtocolBase
    {
        public Int64 uniqueID;
        public uint uGroupID;   //商品组ID         
        /// <summary>
        /// Signed, and written as int32, so a negative value passes through the binary form; in
        /// text, -1 prints as "ffffffff".
        /// </summary>
        public int nNum;        //剩余兑换次数
        /// <summary>
        /// Starts at DateTime.MinValue, so a record never given a time prints as 0001/01/01
        /// 00:00:00.
        /// </summary>
        public DateTime StartDayTime = DateTime.MinValue;


        public DB_SWITCH_COMMODITY_DATA()
        {
            ID = ProtocolID.DB_SWITCH_COMMODITY_DATA;
        }

        static public DB_SWITCH_COMMODITY_DATA Load(byte[] UnpackData)
        {
            DB_SWITCH_COMMODITY_DATA p = new DB_SWITCH_COMMODITY_DATA();
            p.Unpack(UnpackData);
            return p;
        }

        static public DB_SWITCH_COMMODITY_DATA Load(string p)
        {
            DB_SWITCH_COMMODITY_DATA info = new DB_SWITCH_COMMODITY_DATA();
            info.Parse(p);
            return info;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID)
                packer.PackU32((UInt32)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        /// <summary>
        /// Binary order is base, uniqueID, StartDayTime, uGroupID, nNum, which differs from the
        /// declaration order; UnpackMembers must follow this one.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            packer.Pack_int64(uniqueID);
            // StartDayTime goes between uniqueID and uGroupID; moving it here without moving the
            // matching read would shift uGroupID and nNum.
            packer.Pack_datetime(StartDayTime);
            packer.Pack_uint32(uGroupID);
            packer.Pack_int32(nNum);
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
        /// Reads the fields in the PackMembers order, so StartDayTime is read second.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            uniqueID = Unpacker.Get_int64();
            StartDayTime = Unpacker.Get_datetime();
            uGroupID = Unpacker.Get_uint32();
            nNum = Unpacker.Get_int32();
        }
        /// <summary>
        /// Text order matches the binary order: uniqueID, StartDayTime, uGroupID, nNum, each
        /// followed by a comma.
        /// </summary>
        public override string DefaultToString()
        {

            string info = base.DefaultToString();
            if (info != "")
                info = "{" + info + "},";

            // uniqueID 4096 prints as "1000,".
            info += uniqueID.ToString("x") + ",";
            // The text form keeps whole seconds only, so milliseconds and DateTime.Kind are lost
            // when text is parsed back. The invariant culture keeps the '/' separator, so the text
            // is the same on every machine.
            info += StartDayTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
            // uGroupID in hex, e.g. 255 as "ff,".
            info += uGroupID.ToString("x") + ",";
            // nNum 10 prints as "a,"; a negative count prints its two's-complement hex.
            info += nNum.ToString("x") + ",";

            return info;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty text succeeds with the fields unchanged, so StartDayTime stays
            // DateTime.MinValue.
            if (p == "") return true;
            if (p[0] == '{')
            {
                string next = p.Substring(1);
                if (base.DefaultParse(ref next))
                {
                    int i = next.IndexOf("},");
                    if (i > -1) p = next.Substring(i + 2);
                }
            }

            // Fields are parsed in the DefaultToString order; the first failure returns false.
            if (ParseLong(ref p, ref uniqueID) == false)
                return false;
            // ParseTime must read the yyyy/MM/dd HH:mm:ss form written by DefaultToString for the
            // time to round-trip.
            if (ParseTime(ref p, ref StartDayTime) == false)
                return false;
            if (ParseUInt(ref p, ref uGroupID) == false)
                return false;
            if (ParseInt(ref p, ref nNum) == false)
                return false;
            return true;
        }
    }
    /// <summary>
    /// Request with no fields of its own; its binary and text forms hold only the base part, plus
    /// the ID when packed with packID true.
    /// </summary>
    public class C2M_GetSwitchCommodityDatas : ProtocolBase
    {
        public C2M_GetSwitchCommodityDatas()
        {
            ID = ProtocolID.C2M_GetSwitchCommodityDatas;
        }

        static public C2M_GetSwitchCommodityDatas Load(byte[] UnpackData)
        {
            C2M_GetSwitchCommodityDatas p = new C2M_GetSwitchCommodityDatas();
            p.Unpack(UnpackData);
            return p;
        }

        static public C2M_GetSwitchCommodityDatas Load(string p)
        {
            C2M_GetSwitchCommodityDatas info = new C2M_GetSwitchCommodityDatas();
            info.Parse(p);
            return info;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID)
                packer.PackU32((UInt32)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        /// <summary>
        /// Only the base fields are written, so the buffer's length depends entirely on
        /// ProtocolBase.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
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
        /// Nothing beyond the base is read, so UnpackedIndex marks the end of the base part.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }
        /// <summary>
        /// With an empty base text the result is an empty string, which DefaultParse accepts at
        /// once.
        /// </summary>
        public override string DefaultToString()
        {
            string info = base.DefaultToString();
            if (info != "")
                info = "{" + info + "},";

            return info;
        }

        /* Parse Method get the decoded value of string p,
        and return the residue part of string p322
        */
        public override bool DefaultParse(ref string p)
        {
            // Returns true even when the base parse fails, since this message has no fields of its
            // own to check.
            if (p == "") return true;
            if (p[0] == '{')
            {
                string next = p.Substring(1);
                if (base.DefaultParse(ref next))
                {
                    int i = next.IndexOf("},");
                    if (i > -1) p = next.Substring(i + 2);
                }
            }
            return true;
        }
    }
    /// <summary>
    /// Carries only lAccountID, as one 64-bit value after the base part.
    /// </summary>
    public class M2A_GetSwitchCommodityDatas : ProtocolBase
    {
        public Int64 lAccountID;

        public M2A_GetSwitchCommodityDatas()
        {
            ID = ProtocolID.M2A_GetSwitchCommodityDatas;
        }

        static public M2A_GetSwitchCommodityDatas Load(byte[] UnpackData)
        {
            M2A_GetSwitchCommodityDatas p = new M2A_GetSwitchCommodityDatas();
            p.Unpack(UnpackData);
            return p;
        }

        static public M2A_GetSwitchCommodityDatas Load(string p)
        {
            M2A_GetSwitchCommodityDatas info = new M2A_GetSwitchCommodityDatas();
            info.Parse(p);
            return info;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID)
                packer.PackU32((UInt32)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            // The single field follows the base fields and is read back in the same place by
            // UnpackMembers.
            packer.Pack_int64(lAccountID);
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

            lAccountID = Unpacker.Get_int64();
        }
        public override string DefaultToString()
        {
            string info = base.DefaultToString();
            if (info != "")
                info = "{" + info + "},";

            // A negative lAccountID prints as sixteen hex digits, e.g. -1 as "ffffffffffffffff,".
            info += lAccountID.ToString("x") + ",";

            return info;
        }

        /// <summary>
        /// Empty text succeeds and leaves lAccountID at zero on a fresh instance.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string next = p.Substring(1);
                if (base.DefaultParse(ref next))
                {
                    int i = next.IndexOf("},");
                    if (i > -1) p = next.Substring(i + 2);
                }
            }

            // Only lAccountID is parsed; a failure returns false and leaves it unchanged.
            if (ParseLong(ref p, ref lAccountID) == false)
                return false;
            return true;
        }
    }
    /// <summary>
    /// Pairs lAccountID with an array of DB_SWITCH_COMMODITY_DATA records, packed after the account
    /// ID in both binary and text.
    /// </summary>
    public class A2M_GetSwitchCommodityDatas : ProtocolBase
    {
        public Int64 lAccountID;
        /// <summary>
        /// Starts as an empty array rather than null, so a fresh instance has an array to pack or
        /// print; unpacking and parsing assign a new array.
        /// </summary>
        public DB_SWITCH_COMMODITY_DATA[] SwitchCommoditys = new DB_SWITCH_COMMODITY_DATA[0];

        public A2M_GetSwitchCommodityDatas()
        {
            ID = ProtocolID.A2M_GetSwitchCommodityDatas;
        }

        static public A2M_GetSwitchCommodityDatas Load(byte[] UnpackData)
        {
            A2M_GetSwitchCommodityDatas p = new A2M_GetSwitchCommodityDatas();
            p.Unpack(UnpackData);
            return p;
        }

        static public A2M_GetSwitchCommodityDatas Load(string p)
        {
            A2M_GetSwitchCommodityDatas info = new A2M_GetSwitchCommodityDatas();
            info.Parse(p);
            return info;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID)
                packer.PackU32((UInt32)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            packer.Pack_int64(lAccountID);
            // The element type read back by GetArray_ProtocolBase in UnpackMembers must be
            // DB_SWITCH_COMMODITY_DATA to match what is written here.
            packer.PackArray(SwitchCommoditys);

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

            lAccountID = Unpacker.Get_int64();

            // Array elements are read with the DB_SWITCH_COMMODITY_DATA layout, so each element's
            // own field order governs this part of the buffer.
            SwitchCommoditys = Unpacker.GetArray_ProtocolBase<DB_SWITCH_COMMODITY_DATA>();

        }
        public override string DefaultToString()
        {
            string info = base.DefaultToString();
            if (info != "")
                info = "{" + info + "},";

            info += lAccountID.ToString("x") + ",";

            // The array text is followed by a comma like every other field, which ParseArray must
            // consume.
            info += ArrayToString(SwitchCommoditys) + ",";

            return info;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string next = p.Substring(1);
                if (base.DefaultParse(ref next))
                {
                    int i = next.IndexOf("},");
                    if (i > -1) p = next.Substring(i + 2);
                }
            }

            if (ParseLong(ref p, ref lAccountID) == false)
                return false;

            // The array comes after lAccountID; a failure here returns false with lAccountID
            // already set.
            if (ParseArray<DB_SWITCH_COMMODITY_DATA>(ref p, out SwitchCommoditys) == false)
                return false;


            return true;
        }
    }

    /// <summary>
    /// Carries the same DB_SWITCH_COMMODITY_DATA array as A2M_GetSwitchCommodityDatas, without
    /// lAccountID.
    /// </summary>
    public class M2C_GetSwitchCommodityDatas : ProtocolBase
    {
        /// <summary>
        /// Empty, not null, on a fresh instance; unpacking and parsing assign a new array.
        /// </summary>
        public DB_SWITCH_COMMODITY_DATA[] SwitchCommoditys = new DB_SWITCH_COMMODITY_DATA[0];

        public M2C_GetSwitchCommodityDatas()
        {
            ID = ProtocolID.M2C_GetSwitchCommodityDatas;
        }

        static public M2C_GetSwitchCommodityDatas Load(byte[] UnpackData)
        {
            M2C_GetSwitchCommodityDatas p = new M2C_GetSwitchCommodityDatas();
            p.Unpack(UnpackData);
            return p;
        }

        static public M2C_GetSwitchCommodityDatas Load(string p)
        {
            M2C_GetSwitchCommodityDatas info = new M2C_GetSwitchCommodityDatas();
            info.Parse(p);
            return info;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID)
                packer.PackU32((UInt32)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            // The array is the only field after the base, so an empty array still writes whatever
            // PackArray uses for zero elements.
            packer.PackArray(SwitchCommoditys);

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

            SwitchCommoditys = Unpacker.GetArray_ProtocolBase<DB_SWITCH_COMMODITY_DATA>();
        }
        public override string DefaultToString()
        {
            string info = base.DefaultToString();
            if (info != "")
                info = "{" + info + "},";

            // Only the array text follows the base part.
            info += ArrayToString(SwitchCommoditys) + ",";

            return info;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string next = p.Substring(1);
                if (base.DefaultParse(ref next))
                {
                    int i = next.IndexOf("},");
                    if (i > -1) p = next.Substring(i + 2);
                }
            }

            // The array is the only field; its result decides the return value.
            if (ParseArray<DB_SWITCH_COMMODITY_DATA>(ref p, out SwitchCommoditys) == false)
                return false;


            return true;
        }
    }

    /// <summary>
    /// Carries one XmlID as an unsigned 32-bit value.
    /// </summary>
    public class C2M_SwitchCommodity : ProtocolBase
    {
        /// <summary>
        /// Written as uint32, so values range 0 to 4294967295.
        /// </summary>
        public uint XmlID;

        public C2M_SwitchCommodity()
        {
            ID = ProtocolID.C2M_SwitchCommodity;
        }

        static public C2M_SwitchCommodity Load(byte[] UnpackData)
        {
            C2M_SwitchCommodity p = new C2M_SwitchCommodity();
            p.Unpack(UnpackData);
            return p;
        }

        static public C2M_SwitchCommodity Load(string p)
        {
            C2M_SwitchCommodity info = new C2M_SwitchCommodity();
            info.Parse(p);
            return info;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID)
                packer.PackU32((UInt32)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            // The only field after the base, read back by UnpackMembers at the same position.
            packer.Pack_uint32(XmlID);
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

            XmlID = Unpacker.Get_uint32();
        }
        public override string DefaultToString()
        {
            string info = base.DefaultToString();
            if (info != "")
                info = "{" + info + "},";

            // XmlID 4096 prints as "1000,".
            info += XmlID.ToString("x") + ",";

            return info;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string next = p.Substring(1);
                if (base.DefaultParse(ref next))
                {
                    int i = next.IndexOf("},");
                    if (i > -1) p = next.Substring(i + 2);
                }
            }

            // Only XmlID is parsed; a failure returns false and leaves it unchanged.
            if (ParseUInt(ref p, ref XmlID) == false)
                return false;
            return true;
        }
    }
    /// <summary>
    /// Carries lAccountID, XmlID and four record arrays: DB_HERO_DATA, DB_EQUIP_DATA and two
    /// DB_ITEM_DATA arrays, ItemData and FeedItemData.
    /// </summary>
    public class M2A_SwitchCommodity : ProtocolBase
    {
        public Int64 lAccountID;
        /// <summary>
        /// Written right after lAccountID as an unsigned 32-bit value.
        /// </summary>
        public uint XmlID;
        //npc data
        public DB_HERO_DATA[] HeroData = new DB_HERO_DATA[0];
        //装备数据
        public DB_EQUIP_DATA[] EquipData = new DB_EQUIP_DATA[0];
        //道具数据
        public DB_ITEM_DATA[] ItemData = new DB_ITEM_DATA[0];
        //炼丹用的材料
        public DB_ITEM_DATA[] FeedItemData = new DB_ITEM_DATA[0];

        public M2A_SwitchCommodity()
        {
            ID = ProtocolID.M2A_SwitchCommodity;
        }

        static public M2A_SwitchCommodity Load(byte[] UnpackData)
        {
            M2A_SwitchCommodity p = new M2A_SwitchCommodity();
            p.Unpack(UnpackData);
            return p;
        }

        static public M2A_SwitchCommodity Load(string p)
        {
            M2A_SwitchCommodity info = new M2A_SwitchCommodity();
            info.Parse(p);
            return info;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID)
                packer.PackU32((UInt32)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            packer.Pack_int64(lAccountID);
            packer.Pack_uint32(XmlID);

            // Array order is HeroData, EquipData, ItemData, FeedItemData; UnpackMembers,
            // DefaultToString and DefaultParse all use this order.
            packer.PackArray(HeroData);
            packer.PackArray(EquipData);
            packer.PackArray(ItemData);
            packer.PackArray(FeedItemData);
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

            lAccountID = Unpacker.Get_int64();
            XmlID = Unpacker.Get_uint32();

            // Each array is read with its own element type, in the order PackMembers wrote them.
            HeroData = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
            EquipData = Unpacker.GetArray_ProtocolBase<DB_EQUIP_DATA>();
            ItemData = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
            // The second DB_ITEM_DATA array is always FeedItemData, by position alone.
            FeedItemData = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();

        }

        public override string DefaultToString()
        {
            string info = base.DefaultToString();
            if (info != "")
                info = "{" + info + "},";

            info += lAccountID.ToString("x") + ",";
            info += XmlID.ToString("x") + ",";

            // Each array text is followed by a comma, in the same order as the binary layout.
            info += ArrayToString(HeroData) + ",";
            info += ArrayToString(EquipData) + ",";
            info += ArrayToString(ItemData) + ",";
            info += ArrayToString(FeedItemData) + ",";
            return info;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string next = p.Substring(1);
                if (base.DefaultParse(ref next))
                {
                    int i = next.IndexOf("},");
                    if (i > -1) p = next.Substring(i + 2);
                }
            }

            if (ParseLong(ref p, ref lAccountID) == false)
                return false;
            if (ParseUInt(ref p, ref XmlID) == false)
                return false;

            // Arrays are parsed in the DefaultToString order; the first failure returns false with
            // earlier arrays already replaced.
            if (ParseArray<DB_HERO_DATA>(ref p, out HeroData) == false)
                return false;
            if (ParseArray<DB_EQUIP_DATA>(ref p, out EquipData) == false)
                return false;
            if (ParseArray<DB_ITEM_DATA>(ref p, out ItemData) == false)
                return false;
            // FeedItemData is parsed last, after ItemData, matching its position in the text.
            if (ParseArray<DB_ITEM_DATA>(ref p, out FeedItemData) == false)
                return false;
            return true;
        }
    }

    /// <summary>
    /// After the optional ID, its fields follow the M2A_SwitchCommodity layout up to FeedItemData
    /// and then add a DB_SWITCH_COMMODITY_DATA array at the end.
    /// </summary>
    public class A2M_SwitchCommodity : ProtocolBase
    {
        public Int64 lAccountID;
        public uint XmlID;
        public DB_HERO_DATA[] HeroData = new DB_HERO_DATA[0];
        public DB_EQUIP_DATA[] EquipData = new DB_EQUIP_DATA[0];
        public DB_ITEM_DATA[] ItemData = new DB_ITEM_DATA[0];
        public DB_ITEM_DATA[] FeedItemData = new DB_ITEM_DATA[0];

        /// <summary>
        /// Empty, not null, on a fresh instance, so packing works before any records are added.
        /// </summary>
        public DB_SWITCH_COMMODITY_DATA[] SwitchCommoditys = new DB_SWITCH_COMMODITY_DATA[0];

        public A2M_SwitchCommodity()
        {
            ID = ProtocolID.A2M_SwitchCommodity;
        }

        static public A2M_SwitchCommodity Load(byte[] UnpackData)
        {
            A2M_SwitchCommodity p = new A2M_SwitchCommodity();
            p.Unpack(UnpackData);
            return p;
        }

        static public A2M_SwitchCommodity Load(string p)
        {
            A2M_SwitchCommodity info = new A2M_SwitchCommodity();
            info.Parse(p);
            return info;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID)
                packer.PackU32((UInt32)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        /// <summary>
        /// Binary order is base, lAccountID, XmlID, the four record arrays, then SwitchCommoditys.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            packer.Pack_int64(lAccountID);
            packer.Pack_uint32(XmlID);

            packer.PackArray(HeroData);
            packer.PackArray(EquipData);
            packer.PackArray(ItemData);
            packer.PackArray(FeedItemData);

            // The commodity array comes last, after the four record arrays, in both binary and
            // text.
            packer.PackArray(SwitchCommoditys);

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

            lAccountID = Unpacker.Get_int64();
            XmlID = Unpacker.Get_uint32();

            HeroData = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
            EquipData = Unpacker.GetArray_ProtocolBase<DB_EQUIP_DATA>();
            ItemData = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
            FeedItemData = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();

            // Read last to match PackMembers; UnpackedIndex then marks the end of this array.
            SwitchCommoditys = Unpacker.GetArray_ProtocolBase<DB_SWITCH_COMMODITY_DATA>();

        }
        public override string DefaultToString()
        {
            string info = base.DefaultToString();
            if (info != "")
                info = "{" + info + "},";

            info += lAccountID.ToString("x") + ",";
            info += XmlID.ToString("x") + ",";

            info += ArrayToString(HeroData) + ",";
            info += ArrayToString(EquipData) + ",";
            info += ArrayToString(ItemData) + ",";
            info += ArrayToString(FeedItemData) + ",";

            // The commodity array text follows FeedItemData, matching the binary order.
            info += ArrayToString(SwitchCommoditys) + ",";

            return info;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string next = p.Substring(1);
                if (base.DefaultParse(ref next))
                {
                    int i = next.IndexOf("},");
                    if (i > -1) p = next.Substring(i + 2);
                }
            }

            if (ParseLong(ref p, ref lAccountID) == false)
                return false;
            if (ParseUInt(ref p, ref XmlID) == false)
                return false;

            // Arrays are parsed in the DefaultToString order; a failure leaves the arrays after it
            // unchanged.
            if (ParseArray<DB_HERO_DATA>(ref p, out HeroData) == false)
                return false;
            if (ParseArray<DB_EQUIP_DATA>(ref p, out EquipData) == false)
                return false;
            if (ParseArray<DB_ITEM_DATA>(ref p, out ItemData) == false)
                return false;
            if (ParseArray<DB_ITEM_DATA>(ref p, out FeedItemData) == false)
                return false;

            // Parsed last; if it fails, all earlier fields are already set from the text.
            if (ParseArray<DB_SWITCH_COMMODITY_DATA>(ref p, out SwitchCommoditys) == false)
                return false;


            // Returning true means every field was read; any text after the last comma is left in
            // p.
            return true;
        }
    }
    #endregion
}
