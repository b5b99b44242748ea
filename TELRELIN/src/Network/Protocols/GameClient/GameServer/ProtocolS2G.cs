/*
 * Defines the binary and text forms of a group of draw-related messages, each a ProtocolBase
 * subclass: three requests that carry only an activity ID, three replies that carry arrays of IDs,
 * ranks, probabilities and per-entry probability records, one record per account and activity, and
 * one draw request. Each constructor stamps its ProtocolID. DefaultPack writes the optional ID,
 * then the base members, then the class's own fields through BinaryPacker, and DefaultUnpack reads
 * them back in the same order through BinaryUnpacker. DefaultToString and DefaultParse produce and
 * consume a comma-separated text form in that same field order, so all four member methods of a
 * class must change together.
 */
using System;
using System.Globalization;
using System.Net.Sockets;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// One entry in an item probability table: item ID, rank, count and chance. It is packed and
    /// parsed as a nested element of M2C_GetDrawItemInfo.DrawItemProbInfo, and can also travel as a
    /// message of its own.
    /// </summary>
    public class ItemProbInfo : ProtocolBase
    {
        //cRank 道具品级
        public uint uItemID = new uint();
        public byte cRank = new byte();
        public int nNum = new int();//道具数量
        public float fProbability = new float();//抽中道具概率

        /// <summary>
        /// Setting ID here is what DefaultPack writes as the leading tag when packID is true.
        /// </summary>
        public ItemProbInfo()
        {
            ID = ProtocolID.ItemProbInfo;
        }
        /// <summary>
        /// Builds an empty instance and hands the bytes to the inherited Unpack, so fields the data
        /// does not reach keep their zero defaults.
        /// </summary>
        public static ItemProbInfo Load(byte[] UnpackData)
        {
            ItemProbInfo Packet = new ItemProbInfo();
            Packet.Unpack(UnpackData);
            return Packet;
        }
        /// <summary>
        /// Text counterpart of the byte Load; it expects the layout DefaultToString produces.
        /// </summary>
        public static ItemProbInfo Load(string p)
        {
            ItemProbInfo Packet = new ItemProbInfo();
            Packet.Parse(p);
            return Packet;
        }
        /// <summary>
        /// packID lets the same fields be written either as a standalone message with its tag or,
        /// when false, with no tag at all. The reader must pass the same choice to DefaultUnpack,
        /// or every field after the tag is misaligned.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        /// <summary>
        /// Base members come first, then these four fields in a fixed order; UnpackMembers reads
        /// the same sequence, so reordering or inserting a field here must be mirrored there.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_uint32(uItemID);
            packer.Pack_byte(cRank);
            packer.Pack_int32(nNum);
            packer.Pack_single(fProbability);        
        }

        /// <summary>
        /// If unpackID is true, the first uint32 overwrites ID with whatever the data holds; it is
        /// not checked against ProtocolID.ItemProbInfo.
        /// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            // Stores the unpacker's position after the last field, which shows where this
            // message's bytes end within UnpackData.
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            uItemID = Unpacker.Get_uint32();
            cRank = Unpacker.Get_byte();
            nNum = Unpacker.Get_int32();
            fProbability = Unpacker.Get_single();
        }
        /// <summary>
        /// With an empty base string, uItemID 255, cRank 3, nNum 10 and fProbability 0.25 give
        /// "ff,3,a,0.25,". Integers are written in lowercase hex with no prefix, and each field
        /// ends with a comma, including the last.
        /// </summary>
        public override string DefaultToString()
        {
            string s = base.DefaultToString();
            // The base part is wrapped as "{...}," only when it is non-empty, so DefaultParse can
            // tell by a leading brace whether one is present.
            if (s != "") s = "{" + s + "},";
            s += uItemID.ToString("x") + ",";
            s += cRank.ToString("x") + ",";
            s += nNum.ToString("x") + ",";
            // The invariant culture always uses a dot decimal separator; a culture that writes
            // "0,25" would put an extra comma into the comma-separated text and shift every later
            // field.
            s += fProbability.ToString(CultureInfo.InvariantCulture) + ",";
            return s;
        }
        /// <summary>
        /// Consumes p field by field through ref, so on success p holds whatever text follows this
        /// object. That lets an enclosing ParseArray continue with the next element.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            // An empty string counts as success and leaves every field at its current value.
            if (p == "") return true;
            if (p[0] == '{')
            {
                string tp = p.Substring(1);
                // The base parse works on a copy without the opening brace. p is moved past the
                // base part only if that parse succeeds and a "}," is found in what remains of tp;
                // otherwise p still starts at the brace.
                if (base.DefaultParse(ref tp))
                {
                    // Example: for p = "{x},ff,3,a,0.25," tp starts as "x},ff,...", and the search
                    // finds "}," in whatever remains after the base parse; p becomes
                    // "ff,3,a,0.25,".
                    int i = tp.IndexOf("},");
                    if (i >= 0) p = tp.Substring(i + 2);
                }
            }
            // The first failing field stops the parse and returns false. Fields parsed before it
            // keep their new values, and later ones keep their old values.
            if (!ParseUInt(ref p, ref uItemID)) return false;
            if (!ParseByte(ref p, ref cRank)) return false;
            if (!ParseInt(ref p, ref nNum)) return false;
            if (!ParseFloat(ref p, ref fProbability)) return false;
            return true;
        }
    }

    /// <summary>
    /// Per-account usage record for one draw activity: account ID, activity ID and how many times
    /// it was used, packed as int64, uint32 and int32 in that order.
    /// </summary>
    public class DB_DRAW_ACTIVITY_DATA : ProtocolBase
    {
        /// <summary>
        /// These fields have no initializers, so they start at zero like the explicit
        /// new-expressions in ItemProbInfo.
        /// </summary>
        public long lAccountID;    
        public uint unActivityID;
        public int nUsageCount;

        public DB_DRAW_ACTIVITY_DATA()
        {
            ID = ProtocolID.DB_DRAW_ACTIVITY_DATA;
        }
        public static DB_DRAW_ACTIVITY_DATA Load(byte[] UnpackData)
        {
            DB_DRAW_ACTIVITY_DATA Packet = new DB_DRAW_ACTIVITY_DATA();
            Packet.Unpack(UnpackData);
            return Packet;
        }
        public static DB_DRAW_ACTIVITY_DATA Load(string p)
        {
            DB_DRAW_ACTIVITY_DATA Packet = new DB_DRAW_ACTIVITY_DATA();
            Packet.Parse(p);
            return Packet;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(lAccountID);
            packer.Pack_uint32(unActivityID);     
            packer.Pack_int32(nUsageCount);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lAccountID = Unpacker.Get_int64();
            unActivityID = Unpacker.Get_uint32();
            nUsageCount = Unpacker.Get_int32();
        }
        public override string DefaultToString()
        {
            string s = base.DefaultToString();
            if (s != "") s = "{" + s + "},";
            // A negative long prints as its two's-complement hex, so lAccountID -1 becomes
            // "ffffffffffffffff"; the text is not signed decimal.
            s += lAccountID.ToString("x") + ",";
            s += unActivityID.ToString("x") + ",";
            s += nUsageCount.ToString("x") + ",";
            return s;
        }
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string tp = p.Substring(1);
                if (base.DefaultParse(ref tp))
                {
                    int i = tp.IndexOf("},");
                    if (i >= 0) p = tp.Substring(i + 2);
                }
            }
            // Parsing order matches DefaultToString: account, activity, usage count.
            if (!ParseLong(ref p, ref lAccountID)) return false;
            if (!ParseUInt(ref p, ref unActivityID)) return false;
            if (!ParseInt(ref p, ref nUsageCount)) return false;
            return true;
        }
    }

    /// <summary>
    /// Request carrying a single activity ID. Its body is one uint32 after the base members, the
    /// same shape as the equipment and item variants below.
    /// </summary>
    public class C2M_GetDrawInfo : ProtocolBase
    {
        public uint DrawActivityID;

        /// <summary>
        /// The ID assigned here is the only thing that tells this request apart from
        /// C2M_GetDrawEquipInfo and C2M_GetDrawItemInfo, whose fields are identical.
        /// </summary>
        public C2M_GetDrawInfo()
        {
            ID = ProtocolID.C2M_GetDrawInfo;
        }

        public static C2M_GetDrawInfo Load(byte[] UnpackData)
        {
            C2M_GetDrawInfo Packet = new C2M_GetDrawInfo();
            Packet.Unpack(UnpackData);
            return Packet;
        }
        public static C2M_GetDrawInfo Load(string p)
        {
            C2M_GetDrawInfo Packet = new C2M_GetDrawInfo();
            Packet.Parse(p);
            return Packet;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_uint32(DrawActivityID);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            DrawActivityID = Unpacker.Get_uint32();
        }

        public override string DefaultToString()
        {
            string s = base.DefaultToString();
            if (s != "") s = "{" + s + "},";
            // DrawActivityID 300 becomes "12c,".
            s += DrawActivityID.ToString("x") + ",";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string tp = p.Substring(1);
                if (base.DefaultParse(ref tp))
                {
                    int i = tp.IndexOf("},");
                    if (i >= 0) p = tp.Substring(i + 2);
                }
            }
            if (!ParseUInt(ref p, ref DrawActivityID)) return false;
            return true;
        }
    }

    /// <summary>
    /// Reply with three int arrays and an array of HeroProbInfo records, each packed as a whole
    /// array in the order declared.
    /// </summary>
    public class M2C_GetDrawInfo : ProtocolBase
    {
        /// <summary>
        /// Every array starts as an empty array rather than null, so a reply that never fills a
        /// field still holds a non-null array for packing and ToString.
        /// </summary>
        public int[] DrawHeroId = new int[0] ;

        public int[] DrawHeroRank = new int[0];

        public int[] DrawRankProb = new int[0];

        public HeroProbInfo[] DrawHeroProbInfo = new HeroProbInfo[0];

        public M2C_GetDrawInfo()
        {
            ID = ProtocolID.M2C_GetDrawInfo;
        }

        public static M2C_GetDrawInfo Load(byte[] UnpackData)
        {
            M2C_GetDrawInfo Packet = new M2C_GetDrawInfo();
            Packet.Unpack(UnpackData);
            return Packet;
        }
        public static M2C_GetDrawInfo Load(string p)
        {
            M2C_GetDrawInfo Packet = new M2C_GetDrawInfo();
            Packet.Parse(p);
            return Packet;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        /// <summary>
        /// The four arrays are written back to back with nothing between them, so UnpackMembers
        /// must read them in exactly this order.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            packer.PackArray(DrawHeroId);

            packer.PackArray(DrawHeroRank);

            packer.PackArray(DrawRankProb);

            packer.PackArray(DrawHeroProbInfo);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            DrawHeroId = Unpacker.GetArray_int32();

            DrawHeroRank = Unpacker.GetArray_int32();

            DrawRankProb = Unpacker.GetArray_int32();
   
            // The type argument decides which ProtocolBase subclass is built for each element, so
            // it must match the element type written by PackArray.
            DrawHeroProbInfo = Unpacker.GetArray_ProtocolBase<HeroProbInfo>();        
        }

        public override string DefaultToString()
        {
            string s = base.DefaultToString();
            if (s != "") s = "{" + s + "},";
            // Each array is turned to text by the inherited ArrayToString and followed by a comma,
            // like the scalar fields.
            s += ArrayToString(DrawHeroId) + ",";
            s += ArrayToString(DrawHeroRank) + ",";
            s += ArrayToString(DrawRankProb) + ",";
            s += ArrayToString(DrawHeroProbInfo) + ",";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string tp = p.Substring(1);
                if (base.DefaultParse(ref tp))
                {
                    int i = tp.IndexOf("},");
                    if (i >= 0) p = tp.Substring(i + 2);
                }
            }
            // ParseArray uses out, so each array field is replaced by whatever ParseArray assigns,
            // even when it returns false.
            if (!ParseArray(ref p, out DrawHeroId)) return false;
            if (!ParseArray(ref p, out DrawHeroRank)) return false;
            if (!ParseArray(ref p, out DrawRankProb)) return false;
            if (!ParseArray(ref p, out DrawHeroProbInfo)) return false;
            return true;
        }
    }

    /// <summary>
    /// Same single-uint32 body as C2M_GetDrawInfo; only the ProtocolID set in the constructor
    /// differs.
    /// </summary>
    public class C2M_GetDrawEquipInfo : ProtocolBase
    {
        public uint DrawActivityID;
        public C2M_GetDrawEquipInfo()
        {
            ID = ProtocolID.C2M_GetDrawEquipInfo;
        }

        public static C2M_GetDrawEquipInfo Load(byte[] UnpackData)
        {
            C2M_GetDrawEquipInfo Packet = new C2M_GetDrawEquipInfo();
            Packet.Unpack(UnpackData);
            return Packet;
        }
        public static C2M_GetDrawEquipInfo Load(string p)
        {
            C2M_GetDrawEquipInfo Packet = new C2M_GetDrawEquipInfo();
            Packet.Parse(p);
            return Packet;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            // When packID is false, the bytes are identical to those of the other activity-ID
            // requests, so the reader must already know the type.
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_uint32(DrawActivityID);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            DrawActivityID = Unpacker.Get_uint32();
        }

        public override string DefaultToString()
        {
            string s = base.DefaultToString();
            if (s != "") s = "{" + s + "},";
            s += DrawActivityID.ToString("x") + ",";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string tp = p.Substring(1);
                if (base.DefaultParse(ref tp))
                {
                    int i = tp.IndexOf("},");
                    if (i >= 0) p = tp.Substring(i + 2);
                }
            }
            if (!ParseUInt(ref p, ref DrawActivityID)) return false;
            return true;
        }
    }

    /// <summary>
    /// Equipment counterpart of M2C_GetDrawInfo: the same three int arrays followed by
    /// EquipProbInfo records instead of HeroProbInfo.
    /// </summary>
    public class M2C_GetDrawEquipInfo : ProtocolBase
    {
        public int[] DrawEquipId = new int[0];

        public int[] DrawEquipRank = new int[0];

        public int[] DrawRankProb = new int[0];

        /// <summary>
        /// Starts empty, like the int arrays, so the fields begin non-null.
        /// </summary>
        public EquipProbInfo[] DrawEquipProbInfo = new EquipProbInfo[0];

        public M2C_GetDrawEquipInfo()
        {
            ID = ProtocolID.M2C_GetDrawEquipInfo;
        }

        public static M2C_GetDrawEquipInfo Load(byte[] UnpackData)
        {
            M2C_GetDrawEquipInfo Packet = new M2C_GetDrawEquipInfo();
            Packet.Unpack(UnpackData);
            return Packet;
        }
        public static M2C_GetDrawEquipInfo Load(string p)
        {
            M2C_GetDrawEquipInfo Packet = new M2C_GetDrawEquipInfo();
            Packet.Parse(p);
            return Packet;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            packer.PackArray(DrawEquipId);

            packer.PackArray(DrawEquipRank);

            packer.PackArray(DrawRankProb);

            packer.PackArray(DrawEquipProbInfo);                     
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            DrawEquipId = Unpacker.GetArray_int32();

            DrawEquipRank = Unpacker.GetArray_int32();

            DrawRankProb = Unpacker.GetArray_int32();
                           
            // EquipProbInfo elements are built by the unpacker, so that type must match what
            // PackArray wrote for DrawEquipProbInfo.
            DrawEquipProbInfo = Unpacker.GetArray_ProtocolBase<EquipProbInfo>();
        }

        public override string DefaultToString()
        {
            string s = base.DefaultToString();
            if (s != "") s = "{" + s + "},";
            s += ArrayToString(DrawEquipId) + ",";
            s += ArrayToString(DrawEquipRank) + ",";
            s += ArrayToString(DrawRankProb) + ",";
            s += ArrayToString(DrawEquipProbInfo) + ",";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string tp = p.Substring(1);
                if (base.DefaultParse(ref tp))
                {
                    int i = tp.IndexOf("},");
                    if (i >= 0) p = tp.Substring(i + 2);
                }
            }
            // The four arrays are parsed in declaration order; a failure part-way leaves the
            // earlier arrays replaced and the rest as ParseArray left them.
            if (!ParseArray(ref p, out DrawEquipId)) return false;
            if (!ParseArray(ref p, out DrawEquipRank)) return false;
            if (!ParseArray(ref p, out DrawRankProb)) return false;
            if (!ParseArray(ref p, out DrawEquipProbInfo)) return false;

            return true;
        }
    }

    /// <summary>
    /// Item counterpart of the activity-ID requests, again one uint32 after the base members.
    /// </summary>
    public class C2M_GetDrawItemInfo : ProtocolBase
    {
        public uint DrawActivityID;

        public C2M_GetDrawItemInfo()
        {
            ID = ProtocolID.C2M_GetDrawItemInfo;
        }

        public static C2M_GetDrawItemInfo Load(byte[] UnpackData)
        {
            C2M_GetDrawItemInfo Packet = new C2M_GetDrawItemInfo();
            Packet.Unpack(UnpackData);
            return Packet;
        }
        public static C2M_GetDrawItemInfo Load(string p)
        {
            C2M_GetDrawItemInfo Packet = new C2M_GetDrawItemInfo();
            Packet.Parse(p);
            return Packet;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_uint32(DrawActivityID);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            DrawActivityID = Unpacker.Get_uint32();
        }

        public override string DefaultToString()
        {
            string s = base.DefaultToString();
            if (s != "") s = "{" + s + "},";
            s += DrawActivityID.ToString("x") + ",";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string tp = p.Substring(1);
                if (base.DefaultParse(ref tp))
                {
                    int i = tp.IndexOf("},");
                    if (i >= 0) p = tp.Substring(i + 2);
                }
            }
            // Empty text returns true before this point, so DrawActivityID then keeps its zero
            // default.
            if (!ParseUInt(ref p, ref DrawActivityID)) return false;
            return true;
        }
    }

    /// <summary>
    /// Reply holding only the item table as an array of ItemProbInfo. Each element goes through
    /// ItemProbInfo's own PackMembers and UnpackMembers.
    /// </summary>
    public class M2C_GetDrawItemInfo : ProtocolBase
    {
        /// <summary>
        /// Starts as an empty array, so a freshly built reply is non-null.
        /// </summary>
        public ItemProbInfo[] DrawItemProbInfo = new ItemProbInfo[0];
  
        public M2C_GetDrawItemInfo()
        {
            ID = ProtocolID.M2C_GetDrawItemInfo;
        }

        public static M2C_GetDrawItemInfo Load(byte[] UnpackData)
        {
            M2C_GetDrawItemInfo Packet = new M2C_GetDrawItemInfo();
            Packet.Unpack(UnpackData);
            return Packet;
        }
        public static M2C_GetDrawItemInfo Load(string p)
        {
            M2C_GetDrawItemInfo Packet = new M2C_GetDrawItemInfo();
            Packet.Parse(p);
            return Packet;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            packer.PackArray(DrawItemProbInfo);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            // Uses ItemProbInfo as the element type, so each element is read with its four fields
            // in ItemProbInfo's order.
            DrawItemProbInfo = Unpacker.GetArray_ProtocolBase<ItemProbInfo>();
        }

        public override string DefaultToString()
        {
            string s = base.DefaultToString();
            if (s != "") s = "{" + s + "},";
            // Element text comes from each ItemProbInfo, so its floats are also written with the
            // invariant culture.
            s += ArrayToString(DrawItemProbInfo) + ",";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string tp = p.Substring(1);
                if (base.DefaultParse(ref tp))
                {
                    int i = tp.IndexOf("},");
                    if (i >= 0) p = tp.Substring(i + 2);
                }
            }
            // Any base part wrapped in braces has already been skipped, so p must now start at the
            // array text.
            if (!ParseArray(ref p, out DrawItemProbInfo)) return false;
            return true;
        }
    }

    /// <summary>
    /// Draw request: an item UID, a draw type byte, a target and an exchange count, packed as
    /// int64, byte, uint32 and int32.
    /// </summary>
    public class C2M_DrawCard : ProtocolBase
    {
        /// <summary>
        /// Members take implicit values from 0 (OBJECT) upward, grouped in threes per numbered set:
        /// ONE_DRAW_1 is 3, TEN_DRAW_1 is 4 and TEN_ADD_DRAW_1 is 5, up to TEN_ADD_DRAW_6 at 20.
        /// </summary>
        public enum Colume
        {
            OBJECT,
            RANK,
            FIRSTDRAW,/*首次单抽*/
            ONE_DRAW_1,
            TEN_DRAW_1,
            TEN_ADD_DRAW_1,   
            ONE_DRAW_2,
            TEN_DRAW_2,
            TEN_ADD_DRAW_2,  
            ONE_DRAW_3,
            TEN_DRAW_3,
            TEN_ADD_DRAW_3,   
            ONE_DRAW_4,
            TEN_DRAW_4,
            TEN_ADD_DRAW_4,            
            ONE_DRAW_5,
            TEN_DRAW_5,
            TEN_ADD_DRAW_5,   
            ONE_DRAW_6,
            TEN_DRAW_6,
            TEN_ADD_DRAW_6,   
            TUTOR_FIRST_DRAW_HERO,/*教学适用Hero*/
            TUTOR_FIRST_DRAW_EQUIP,/*教学适用Equip*/
            FREEONEDRAW,/*免费单抽*/
            FREETENDRAW, /*免费十连抽*/
            /// <summary>
            /// COUNT equals 25, the number of members declared before it, so inserting a member
            /// anywhere above shifts every later value and COUNT.
            /// </summary>
            COUNT,
        }

        /// <summary>
        /// ItemUid starts at 0 and nItemExchangeNum at 1; empty text in DefaultParse returns true
        /// without touching them, so they keep these defaults.
        /// </summary>
        public long ItemUid = 0;
        /// <summary>
        /// DrawType is a single byte on the wire, so only values 0 to 255 survive packing.
        /// </summary>
        public byte DrawType;
        public uint uTarget;
        public int nItemExchangeNum = 1;
        public C2M_DrawCard()
        {
            ID = ProtocolID.C2M_DrawCard;
        }

        public static C2M_DrawCard Load(byte[] UnpackData)
        {
            C2M_DrawCard Packet = new C2M_DrawCard();
            Packet.Unpack(UnpackData);
            return Packet;
        }
        public static C2M_DrawCard Load(string p)
        {
            C2M_DrawCard Packet = new C2M_DrawCard();
            Packet.Parse(p);
            return Packet;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        /// <summary>
        /// The wire order is int64, byte, uint32, int32; UnpackMembers reads the same sequence, and
        /// a mismatch would shift every later field.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(ItemUid);
            packer.Pack_byte(DrawType);
            packer.Pack_uint32(uTarget);
            packer.Pack_int32(nItemExchangeNum);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            ItemUid = Unpacker.Get_int64();
            DrawType = Unpacker.Get_byte();
            uTarget = Unpacker.Get_uint32();
            nItemExchangeNum = Unpacker.Get_int32();
        }

        public override string DefaultToString()
        {
            string s = base.DefaultToString();
            if (s != "") s = "{" + s + "},";
            // Example with an empty base: ItemUid 0, DrawType 10, uTarget 7 and nItemExchangeNum 1
            // give "0,a,7,1,".
            s += ItemUid.ToString("x") + ",";
            s += DrawType.ToString("x") + ",";
            s += uTarget.ToString("x") + ",";
            s += nItemExchangeNum.ToString("x") + ",";
            return s;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string tp = p.Substring(1);
                if (base.DefaultParse(ref tp))
                {
                    int i = tp.IndexOf("},");
                    if (i >= 0) p = tp.Substring(i + 2);
                }
            }
            // The same order as DefaultToString; a failure at any field returns false and leaves
            // the later fields unchanged.
            if (!ParseLong(ref p, ref ItemUid)) return false;
            if (!ParseByte(ref p, ref DrawType)) return false;
            if (!ParseUInt(ref p, ref uTarget)) return false;
            if (!ParseInt(ref p, ref nItemExchangeNum)) return false;
            return true;
        }
    }
}
