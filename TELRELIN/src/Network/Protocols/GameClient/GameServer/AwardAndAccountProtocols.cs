/*
 * Defines the wire messages for collecting awards, one-click collection, point-spending logs,
 * online counts, account locking and card-number lookup. Each is a ProtocolBase subclass, and each
 * sets its own ProtocolID in the constructor. Each class has a byte form, where PackMembers writes
 * the base fields and then its own fields through BinaryPacker, and UnpackMembers reads them back
 * in the same order through BinaryUnpacker. Each also has a text form, where DefaultToString
 * writes comma-terminated lowercase-hex values after any base text wrapped in braces, and
 * DefaultParse reads that text back. The static Load overloads create an empty instance and fill
 * it from bytes through Unpack or from text through Parse.
 */
using System;
using System.Globalization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 领取奖励结果
    /// </summary>
    public class M2C_SaveAward : ProtocolBase
    {
        /// <summary>
        /// 奖励ID
        /// </summary>
        public UInt32 uAwardID;
        /// <summary>
        /// 奖励关键字
        /// </summary>
        public byte cType;
        /// <summary>
        /// 声望增量
        /// </summary>
        public Int64 Reputation;
        /// <summary>
        /// 金币增量
        /// </summary>
        public Int64 Money;
        /// <summary>
        /// 免费点券
        /// </summary>
        public Int64 FreePoint;
        /// <summary>
        /// 体力
        /// </summary>
        public Int64 AP;
        /// <summary>
        /// 经验值
        /// </summary>
        public Int64 Exp;
        /// <summary>
        /// 物品数组
        /// </summary>
        public DB_ITEM_DATA[] Item = new DB_ITEM_DATA[0];
        /// <summary>
        ///  武将数组
        /// </summary>
        public DB_HERO_DATA[] Hero = new DB_HERO_DATA[0];
        /// <summary>
        /// 装备数组
        /// </summary>
        public DB_EQUIP_DATA[] Equip = new DB_EQUIP_DATA[0];
        /// <summary>
        /// 非绑定物品数组
        /// </summary>
        public DB_ITEM_DATA[] getItems = new DB_ITEM_DATA[0];

        /// <summary>
        /// Setting ID here means a new instance packs with the M2C_SaveAward identifier whenever
        /// DefaultPack is asked to include it. The four arrays start empty rather than null, so a
        /// result with no items, heroes or equipment can be packed without assigning them first.
        /// </summary>
        public M2C_SaveAward()
            : base()
        {
            this.ID = ProtocolID.M2C_SaveAward;
        }

        /// <summary>
        /// Fills a fresh instance through Unpack. The bytes must follow PackMembers' field order,
        /// because the reader has no field names to go by and relies on position alone.
        /// </summary>
        public static M2C_SaveAward Load(byte[] UnpackData)
        {
            M2C_SaveAward Prot = new M2C_SaveAward();
            Prot.Unpack(UnpackData);
            return Prot;
        }

        /// <summary>
        /// Text counterpart of the byte loader. Parse's outcome is not checked here, so text that
        /// stops parsing partway still returns an instance holding the fields read so far and
        /// defaults for the rest.
        /// </summary>
        public static M2C_SaveAward Load(string p)
        {
            M2C_SaveAward Prot = new M2C_SaveAward();
            Prot.Parse(p);
            return Prot;
        }

        /// <summary>
        /// Builds the byte form into Data. When packID is true the 32-bit ID is written ahead of
        /// the members, and DefaultUnpack must then be called with unpackID true. Otherwise the
        /// reader treats the ID as the first member, or the first member as the ID, and misreads
        /// every field after it.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((UInt32)this.ID);

            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }

        /// <summary>
        /// Wire order is the base fields, the award ID, the type byte, the five Int64 amounts, and
        /// then the four arrays. UnpackMembers, DefaultToString and DefaultParse follow this same
        /// sequence, so a new field must go in at the same position in all four methods.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_uint32(uAwardID);
            packer.Pack_byte(cType);
            packer.Pack_int64(Reputation);
            packer.Pack_int64(Money);
            packer.Pack_int64(FreePoint);
            packer.Pack_int64(AP);
            packer.Pack_int64(Exp);
            // Item and getItems are both DB_ITEM_DATA arrays, so only their position tells the
            // reader which is the bound list and which is the unbound one.
            packer.PackArray(Item);
            packer.PackArray(Hero);
            packer.PackArray(Equip);
            packer.PackArray(getItems);
        }

        /// <summary>
        /// ID is overwritten only when unpackID is true; otherwise the value set by the constructor
        /// stays. The cast to ProtocolID accepts any 32-bit value, so a buffer that starts with
        /// another message's ID is not rejected at this point.
        /// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                this.ID = (ProtocolID)Unpacker.GetU32();

            UnpackMembers(ref Unpacker);
            // Taken after UnpackMembers, so it is the unpacker's position once the base fields and
            // every member of this class have been read.
            this.UnpackedIndex = Unpacker.Index;
        }

        /// <summary>
        /// Must read exactly what PackMembers wrote, with the same types in the same order. The
        /// single byte cType sits between the UInt32 award ID and the run of Int64 amounts, so
        /// reading it with any other width would shift Reputation and everything after it.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            this.uAwardID = Unpacker.Get_uint32();
            this.cType = Unpacker.Get_byte();
            this.Reputation = Unpacker.Get_int64();
            this.Money = Unpacker.Get_int64();
            this.FreePoint = Unpacker.Get_int64();
            this.AP = Unpacker.Get_int64();
            this.Exp = Unpacker.Get_int64();
            this.Item = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
            this.Hero = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
            this.Equip = Unpacker.GetArray_ProtocolBase<DB_EQUIP_DATA>();
            this.getItems = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
        }

        /// <summary>
        /// Text form with one comma after every value. With no base text, uAwardID 300 and cType 2
        /// begin the output as "12c,2,". A negative Int64 such as Money -1 prints as its
        /// two's-complement hex, "ffffffffffffffff".
        /// </summary>
        public override string DefaultToString()
        {
            string p = base.DefaultToString();
            // An empty base string adds no braces. This is what lets DefaultParse treat a missing
            // leading '{' as "no base part".
            if (p != "") p = "{" + p + "},";
            p += this.uAwardID.ToString("x") + ",";
            p += this.cType.ToString("x") + ",";
            p += this.Reputation.ToString("x") + ",";
            p += this.Money.ToString("x") + ",";
            p += this.FreePoint.ToString("x") + ",";
            p += this.AP.ToString("x") + ",";
            p += this.Exp.ToString("x") + ",";
            p += ProtocolBase.ArrayToString(this.Item) + ",";
            p += ProtocolBase.ArrayToString(this.Hero) + ",";
            p += ProtocolBase.ArrayToString(this.Equip) + ",";
            p += ProtocolBase.ArrayToString(this.getItems) + ",";
            return p;
        }

        /// <summary>
        /// Reverses DefaultToString by handing p from one field reader to the next. An empty string
        /// counts as success and leaves every field as it was; that check also keeps p[0] from
        /// being read on empty input, while a null p passes it and fails at p[0]. Otherwise the
        /// first reader that returns false ends the parse, and fields read before it keep their new
        /// values.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            // A leading brace marks base-class text. The base parser works on a copy without the
            // brace, and p then moves past the first "}," still in that copy. If the base parse
            // fails or no "}," is found, p is left unchanged and member parsing starts at the
            // brace.
            if (p[0] == '{')
            {
                string temp = p.Substring(1);
                if (base.DefaultParse(ref temp))
                {
                    int index = temp.IndexOf("},");

                    if (index >= 0)
                        p = temp.Substring(index + 2);
                }
            }
            // Each helper receives p by ref, so these calls chain correctly only while they run in
            // the order DefaultToString appended the values.
            if (!ProtocolBase.ParseUInt(ref p, ref this.uAwardID)) return false;
            if (!ProtocolBase.ParseByte(ref p, ref this.cType)) return false;
            if (!ProtocolBase.ParseLong(ref p, ref this.Reputation)) return false;
            if (!ProtocolBase.ParseLong(ref p, ref this.Money)) return false;
            if (!ProtocolBase.ParseLong(ref p, ref this.FreePoint)) return false;
            if (!ProtocolBase.ParseLong(ref p, ref this.AP)) return false;
            if (!ProtocolBase.ParseLong(ref p, ref this.Exp)) return false;
            // ParseArray takes its target with out, so by the language rules the field is assigned
            // by the helper even on a path where it returns false.
            if (!ProtocolBase.ParseArray<DB_ITEM_DATA>(ref p, out this.Item)) return false;
            if (!ProtocolBase.ParseArray<DB_HERO_DATA>(ref p, out this.Hero)) return false;
            if (!ProtocolBase.ParseArray<DB_EQUIP_DATA>(ref p, out this.Equip)) return false;
            if (!ProtocolBase.ParseArray<DB_ITEM_DATA>(ref p, out this.getItems)) return false;
            return true;
        }
    }

    /// <summary>
    /// 一键领取
    /// </summary>
    public class C2M_FastGet : ProtocolBase
    {
        /// <summary>
        /// 普通奖励id数组
        /// </summary>
        public UInt32[] uNormalAward = new UInt32[0];
        /// <summary>
        /// 活动奖励id数组
        /// </summary>
        public UInt32[] uActivityAward = new UInt32[0];

        /// <summary>
        /// Both ID lists start empty. A request that names only normal awards can therefore leave
        /// uActivityAward untouched, and it still packs as an empty array.
        /// </summary>
        public C2M_FastGet()
            : base()
        {
            this.ID = ProtocolID.C2M_FastGet;
        }

        /// <summary>
        /// Byte loader. As in every class here, the buffer's layout must match this class's
        /// PackMembers.
        /// </summary>
        public static C2M_FastGet Load(byte[] UnpackData)
        {
            C2M_FastGet Prot = new C2M_FastGet();
            Prot.Unpack(UnpackData);
            return Prot;
        }

        public static C2M_FastGet Load(string p)
        {
            C2M_FastGet Prot = new C2M_FastGet();
            Prot.Parse(p);
            return Prot;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((UInt32)this.ID);

            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }

        /// <summary>
        /// Normal IDs go before activity IDs. Both are UInt32 arrays with the same encoding, so
        /// reordering one side without the other would silently swap the two lists instead of
        /// failing.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.PackArray(this.uNormalAward);
            packer.PackArray(this.uActivityAward);
        }

        /// <summary>
        /// Same pattern as the other messages: the optional ID first, then the members, then the
        /// end position is recorded.
        /// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                this.ID = (ProtocolID)Unpacker.GetU32();

            UnpackMembers(ref Unpacker);
            this.UnpackedIndex = Unpacker.Index;
        }

        /// <summary>
        /// GetArray_uint32 replaces the empty default arrays with whatever lengths the buffer
        /// carries, which may include zero.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            this.uNormalAward = Unpacker.GetArray_uint32();
            this.uActivityAward = Unpacker.GetArray_uint32();
        }

        /// <summary>
        /// Output is only two values, each array's ArrayToString text followed by a comma, so that
        /// text must be something ParseArray can read back.
        /// </summary>
        public override string DefaultToString()
        {
            string p = base.DefaultToString();
            if (p != "") p = "{" + p + "},";
            p += ProtocolBase.ArrayToString(this.uNormalAward) + ",";
            p += ProtocolBase.ArrayToString(this.uActivityAward) + ",";
            return p;
        }

        /// <summary>
        /// Same brace handling and empty-string success as the other DefaultParse overrides. The
        /// two array reads must stay in the same order as in DefaultToString.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string temp = p.Substring(1);
                if (base.DefaultParse(ref temp))
                {
                    int index = temp.IndexOf("},");

                    if (index >= 0)
                        p = temp.Substring(index + 2);
                }
            }
            // The element type is inferred from the UInt32[] field, so no explicit type argument
            // is needed here, unlike the object arrays elsewhere.
            if (!ProtocolBase.ParseArray(ref p, out this.uNormalAward)) return false;
            if (!ProtocolBase.ParseArray(ref p, out this.uActivityAward)) return false;
            return true;
        }
    }

    /// <summary>
    /// 一键领取返回
    /// </summary>
    public class M2C_FastGet : ProtocolBase
    {
        /// <summary>
        /// The five Int64 totals match the amounts in M2C_SaveAward. In this message, though, they
        /// are written after the two ID arrays, so the declaration order here is not the wire
        /// order.
        /// </summary>
        public Int64 Reputation;
        public Int64 Money;
        public Int64 FreePoint;
        public Int64 AP;
        public Int64 Exp;
        /// <summary>
        /// These two ID lists carry the same kind of lists as C2M_FastGet. They are the first
        /// members written after the base fields.
        /// </summary>
        public UInt32[] uNormalAward = new UInt32[0];
        public UInt32[] uActivityAward = new UInt32[0];
        public DB_ITEM_DATA[] Item = new DB_ITEM_DATA[0];
        public DB_HERO_DATA[] Hero = new DB_HERO_DATA[0];
        public DB_EQUIP_DATA[] Equip = new DB_EQUIP_DATA[0];
        /// <summary>
        /// Starts as an empty string rather than null, so a reply with no note packs and prints an
        /// empty value.
        /// </summary>
        public string pNote = "";
        /// <summary>
        /// 领取奖励的结果，按类别发放，且全部发放给玩家
        /// </summary>
        public CategoryAward[] categoryAwards = new CategoryAward[0];

        /// <summary>
        /// The constructor fixes the reply ID, and every array field already holds an empty array,
        /// so a bare instance can be packed at once.
        /// </summary>
        public M2C_FastGet()
            : base()
        {
            this.ID = ProtocolID.M2C_FastGet;
        }

        /// <summary>
        /// Loads the reply from bytes laid out as in PackMembers below.
        /// </summary>
        public static M2C_FastGet Load(byte[] UnpackData)
        {
            M2C_FastGet Prot = new M2C_FastGet();
            Prot.Unpack(UnpackData);
            return Prot;
        }

        public static M2C_FastGet Load(string p)
        {
            M2C_FastGet Prot = new M2C_FastGet();
            Prot.Parse(p);
            return Prot;
        }

        /// <summary>
        /// The same optional-ID framing as the other messages; Data holds the finished buffer once
        /// this returns.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((UInt32)this.ID);

            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }

        /// <summary>
        /// Wire order is both ID arrays, the five Int64 amounts, the item, hero and equipment
        /// arrays, the note string, and finally the CategoryAward array. UnpackMembers,
        /// DefaultToString and DefaultParse repeat this exact sequence.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.PackArray(this.uNormalAward);
            packer.PackArray(this.uActivityAward);
            packer.Pack_int64(Reputation);
            packer.Pack_int64(Money);
            packer.Pack_int64(FreePoint);
            packer.Pack_int64(AP);
            packer.Pack_int64(Exp);
            packer.PackArray(Item);
            packer.PackArray(Hero);
            packer.PackArray(Equip);
            packer.Pack_string(pNote);
            // Being last, categoryAwards is the only member that new fields can follow without
            // shifting anything already on the wire. Any such field must also be read at the
            // matching place in UnpackMembers.
            packer.PackArray(categoryAwards);
        }

        /// <summary>
        /// Unpacks the reply in the same way as the request: an optional ID, then the members, then
        /// the end position is kept.
        /// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                this.ID = (ProtocolID)Unpacker.GetU32();

            UnpackMembers(ref Unpacker);
            this.UnpackedIndex = Unpacker.Index;
        }

        /// <summary>
        /// Reads in PackMembers order. CategoryAward elements go through the same generic
        /// ProtocolBase array reader as the item, hero and equipment arrays.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            this.uNormalAward = Unpacker.GetArray_uint32();
            this.uActivityAward = Unpacker.GetArray_uint32();
            this.Reputation = Unpacker.Get_int64();
            this.Money = Unpacker.Get_int64();
            this.FreePoint = Unpacker.Get_int64();
            this.AP = Unpacker.Get_int64();
            this.Exp = Unpacker.Get_int64();
            this.Item = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
            this.Hero = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
            this.Equip = Unpacker.GetArray_ProtocolBase<DB_EQUIP_DATA>();
            this.pNote = Unpacker.Get_string();
            this.categoryAwards = Unpacker.GetArray_ProtocolBase<CategoryAward>();
        }

        /// <summary>
        /// Numbers are printed in lowercase hex, so Exp 4096 appears as "1000". pNote is inserted
        /// as-is before its comma.
        /// </summary>
        public override string DefaultToString()
        {
            string p = base.DefaultToString();
            if (p != "") p = "{" + p + "},";
            p += ProtocolBase.ArrayToString(this.uNormalAward) + ",";
            p += ProtocolBase.ArrayToString(this.uActivityAward) + ",";
            p += this.Reputation.ToString("x") + ",";
            p += this.Money.ToString("x") + ",";
            p += this.FreePoint.ToString("x") + ",";
            p += this.AP.ToString("x") + ",";
            p += this.Exp.ToString("x") + ",";
            p += ProtocolBase.ArrayToString(this.Item) + ",";
            p += ProtocolBase.ArrayToString(this.Hero) + ",";
            p += ProtocolBase.ArrayToString(this.Equip) + ",";
            p += this.pNote + ",";
            p += ProtocolBase.ArrayToString(this.categoryAwards) + ",";
            return p;
        }

        /// <summary>
        /// Reads twelve values back in the order DefaultToString wrote them. A failure in any one
        /// stops the parse, and the values already read are kept.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string temp = p.Substring(1);
                if (base.DefaultParse(ref temp))
                {
                    int index = temp.IndexOf("},");

                    if (index >= 0)
                        p = temp.Substring(index + 2);
                }
            }
            if (!ProtocolBase.ParseArray(ref p, out this.uNormalAward)) return false;
            if (!ProtocolBase.ParseArray(ref p, out this.uActivityAward)) return false;
            if (!ProtocolBase.ParseLong(ref p, ref this.Reputation)) return false;
            if (!ProtocolBase.ParseLong(ref p, ref this.Money)) return false;
            if (!ProtocolBase.ParseLong(ref p, ref this.FreePoint)) return false;
            if (!ProtocolBase.ParseLong(ref p, ref this.AP)) return false;
            if (!ProtocolBase.ParseLong(ref p, ref this.Exp)) return false;
            if (!ProtocolBase.ParseArray<DB_ITEM_DATA>(ref p, out this.Item)) return false;
            if (!ProtocolBase.ParseArray<DB_HERO_DATA>(ref p, out this.Hero)) return false;
            if (!ProtocolBase.ParseArray<DB_EQUIP_DATA>(ref p, out this.Equip)) return false;
            // The note is read between the equipment array and the category array, matching its
            // position in DefaultToString.
            if (!ProtocolBase.ParseString(ref p, ref this.pNote)) return false;
            if (!ProtocolBase.ParseArray<CategoryAward>(ref p, out this.categoryAwards)) return false;
            return true;
        }
    }

    /// <summary>
    /// 购买减少点券日志
    /// </summary>
    public class M2A_DecPointsLog : ProtocolBase
    {
        /// <summary>
        /// 账号ID或临时ID
        /// </summary>
        public Int64 lLoginID;
        /// <summary>
        /// 物品ID
        /// </summary>
        public UInt32 uMallID;
        /// <summary>
        /// 消耗点券
        /// </summary>
        public Int32 nCostPoint;
        /// <summary>
        /// 充值点券
        /// </summary>
        public Int32 nPayPoint;
        /// <summary>
        /// 免费点券
        /// </summary>
        public Int32 nPayFreePoint;
        /// <summary>
        /// 剩余点券
        /// </summary>
        public Int32 nRemainPoint;
        /// <summary>
        /// 剩余免费点券
        /// </summary>
        public Int32 nRemainFreePoint;
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime lCreateTime = DateTime.MinValue;

        /// <summary>
        /// lCreateTime starts at DateTime.MinValue, so a log entry packed without setting it
        /// carries that minimum rather than any current time.
        /// </summary>
        public M2A_DecPointsLog()
            : base()
        {
            this.ID = ProtocolID.M2A_DecPointsLog;
        }

        /// <summary>
        /// Byte loader for the log entry. It expects the login ID, the mall ID, the five amounts
        /// and the time, in that order.
        /// </summary>
        public static M2A_DecPointsLog Load(byte[] UnpackData)
        {
            M2A_DecPointsLog Prot = new M2A_DecPointsLog();
            Prot.Unpack(UnpackData);
            return Prot;
        }

        public static M2A_DecPointsLog Load(string p)
        {
            M2A_DecPointsLog Prot = new M2A_DecPointsLog();
            Prot.Parse(p);
            return Prot;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((UInt32)this.ID);

            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }

        /// <summary>
        /// Wire order is the Int64 login ID, the UInt32 mall ID, five Int32 point amounts, then the
        /// timestamp. The five amounts share one type, so only their order tells cost, paid, free,
        /// remaining and remaining-free points apart.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(lLoginID);
            packer.Pack_uint32(uMallID);
            packer.Pack_int32(nCostPoint);
            packer.Pack_int32(nPayPoint);
            packer.Pack_int32(nPayFreePoint);
            packer.Pack_int32(nRemainPoint);
            packer.Pack_int32(nRemainFreePoint);
            // The byte form stores the time through Pack_datetime, which Get_datetime in
            // UnpackMembers must mirror. The text form uses a formatted string instead.
            packer.Pack_datetime(lCreateTime);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                this.ID = (ProtocolID)Unpacker.GetU32();

            UnpackMembers(ref Unpacker);
            this.UnpackedIndex = Unpacker.Index;
        }

        /// <summary>
        /// Reads the eight fields in PackMembers order. Getting the types wrong, for example
        /// reading uMallID as Int64, would shift every later amount.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            this.lLoginID = Unpacker.Get_int64();
            this.uMallID = Unpacker.Get_uint32();
            this.nCostPoint = Unpacker.Get_int32();
            this.nPayPoint = Unpacker.Get_int32();
            this.nPayFreePoint = Unpacker.Get_int32();
            this.nRemainPoint = Unpacker.Get_int32();
            this.nRemainFreePoint = Unpacker.Get_int32();
            this.lCreateTime = Unpacker.Get_datetime();
        }

        /// <summary>
        /// Int32 amounts print as 32-bit hex, so nCostPoint 100 shows as "64" and -1 as "ffffffff".
        /// The Int64 login ID prints -1 as sixteen f's.
        /// </summary>
        public override string DefaultToString()
        {
            string p = base.DefaultToString();
            if (p != "") p = "{" + p + "},";
            p += this.lLoginID.ToString("x") + ",";
            p += this.uMallID.ToString("x") + ",";
            p += this.nCostPoint.ToString("x") + ",";
            p += this.nPayPoint.ToString("x") + ",";
            p += this.nPayFreePoint.ToString("x") + ",";
            p += this.nRemainPoint.ToString("x") + ",";
            p += this.nRemainFreePoint.ToString("x") + ",";
            // The invariant culture keeps separators and digits the same on every machine locale.
            // The pattern stops at whole seconds, so any fraction of a second in lCreateTime is
            // dropped from the text form.
            p += this.lCreateTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
            return p;
        }

        /// <summary>
        /// Parses the log entry text in DefaultToString order, returning false at the first value
        /// that does not read.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string temp = p.Substring(1);
                if (base.DefaultParse(ref temp))
                {
                    int index = temp.IndexOf("},");

                    if (index >= 0)
                        p = temp.Substring(index + 2);
                }
            }
            if (!ProtocolBase.ParseLong(ref p, ref this.lLoginID)) return false;
            if (!ProtocolBase.ParseUInt(ref p, ref this.uMallID)) return false;
            if (!ProtocolBase.ParseInt(ref p, ref this.nCostPoint)) return false;
            if (!ProtocolBase.ParseInt(ref p, ref this.nPayPoint)) return false;
            if (!ProtocolBase.ParseInt(ref p, ref this.nPayFreePoint)) return false;
            if (!ProtocolBase.ParseInt(ref p, ref this.nRemainPoint)) return false;
            if (!ProtocolBase.ParseInt(ref p, ref this.nRemainFreePoint)) return false;
            // The timestamp is the final field. ParseTime has to accept the pattern
            // DefaultToString uses for the text form to round-trip.
            if (!ProtocolBase.ParseTime(ref p, ref this.lCreateTime)) return false;
            return true;
        }
    }

    /// <summary>
    /// 请求在线数
    /// </summary>
    public class M2A_OnlineCount : ProtocolBase
    {
        /// <summary>
        /// Two byte identifiers followed by three Int32 counts. The order of these declarations is
        /// also their wire and text order.
        /// </summary>
        public byte cSetID;
        public byte csubSetID;
        /// <summary>
        /// nCount is sent on its own next to the Android and iPhone counts, and nothing in this
        /// class ties it to their sum.
        /// </summary>
        public int nCount;
        public int nAndroidCount;
        public int nIPhoneCount;

        /// <summary>
        /// Constructor fixes the message ID; all five numeric fields start at zero.
        /// </summary>
        public M2A_OnlineCount()
            : base()
        {
            this.ID = ProtocolID.M2A_OnlineCount;
        }

        public static M2A_OnlineCount Load(byte[] UnpackData)
        {
            M2A_OnlineCount Prot = new M2A_OnlineCount();
            Prot.Unpack(UnpackData);
            return Prot;
        }

        public static M2A_OnlineCount Load(string p)
        {
            M2A_OnlineCount Prot = new M2A_OnlineCount();
            Prot.Parse(p);
            return Prot;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((UInt32)this.ID);

            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }

        /// <summary>
        /// Two single bytes, then three Int32 values. UnpackMembers must read the bytes as bytes,
        /// or the counts that follow are taken from the wrong position.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_byte(cSetID);
            packer.Pack_byte(csubSetID);
            packer.Pack_int32(nCount);
            packer.Pack_int32(nAndroidCount);
            packer.Pack_int32(nIPhoneCount);
        }

        /// <summary>
        /// The optional ID, then the members, then the recorded position, as in the other messages.
        /// </summary>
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
            this.cSetID = Unpacker.Get_byte();
            this.csubSetID = Unpacker.Get_byte();
            this.nCount = Unpacker.Get_int32();
            this.nAndroidCount = Unpacker.Get_int32();
            this.nIPhoneCount = Unpacker.Get_int32();
        }

        /// <summary>
        /// With no base text, cSetID 10, csubSetID 2, nCount 255, nAndroidCount 16 and nIPhoneCount
        /// 0 give "a,2,ff,10,0,". The "10" there is sixteen, because every value is hex.
        /// </summary>
        public override string DefaultToString()
        {
            string p = base.DefaultToString();
            if (p != "") p = "{" + p + "},";
            p += this.cSetID.ToString("x") + ",";
            p += this.csubSetID.ToString("x") + ",";
            p += this.nCount.ToString("x") + ",";
            p += this.nAndroidCount.ToString("x") + ",";
            p += this.nIPhoneCount.ToString("x") + ",";
            return p;
        }

        /// <summary>
        /// Reads the two bytes and three counts back in the order DefaultToString wrote them.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string temp = p.Substring(1);
                if (base.DefaultParse(ref temp))
                {
                    int index = temp.IndexOf("},");

                    if (index >= 0)
                        p = temp.Substring(index + 2);
                }
            }
            if (!ProtocolBase.ParseByte(ref p, ref this.cSetID)) return false;
            if (!ProtocolBase.ParseByte(ref p, ref this.csubSetID)) return false;
            if (!ProtocolBase.ParseInt(ref p, ref this.nCount)) return false;
            if (!ProtocolBase.ParseInt(ref p, ref this.nAndroidCount)) return false;
            if (!ProtocolBase.ParseInt(ref p, ref this.nIPhoneCount)) return false;
            return true;
        }
    }
    /// <summary>
    /// 锁住账号
    /// </summary>
    public class C2M_AccountLock : ProtocolBase
    {
        /// <summary>
        /// pLockID has no initializer, so it stays null until it is assigned or unpacked.
        /// </summary>
        public byte cLockType;
        public string pLockID;

        /// <summary>
        /// Only the ID is set here; cLockType starts at zero and pLockID at null.
        /// </summary>
        public C2M_AccountLock()
            : base()
        {
            ID = ProtocolID.C2M_AccountLock;
        }

        public static C2M_AccountLock Load(byte[] UnpackData)
        {
            C2M_AccountLock Prot = new C2M_AccountLock();
            Prot.Unpack(UnpackData);
            return Prot;
        }

        public static C2M_AccountLock Load(string p)
        {
            C2M_AccountLock Prot = new C2M_AccountLock();
            Prot.Parse(p);
            return Prot;
        }

        /// <summary>
        /// Builds Data in the same way as the other messages, with the ID first only when packID is
        /// true.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        /// <summary>
        /// The type byte comes first, then the lock ID string. M2A_AccountLock sends the same pair
        /// after a leading Int64 login ID.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_byte(cLockType);
            packer.Pack_string(pLockID);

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
        /// Mirrors PackMembers: one byte, then one string.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            cLockType = Unpacker.Get_byte();
            pLockID = Unpacker.Get_string();
        }

        /// <summary>
        /// C# concatenation treats a null pLockID as empty, so an unset ID prints as a bare ","
        /// after the type.
        /// </summary>
        public override string DefaultToString()
        {
            string res = base.DefaultToString();
            if (res != "")
                res = "{" + res + "},";
            res += cLockType.ToString("x") + ",";
            res += pLockID + ",";
            return res;
        }

        /// <summary>
        /// Reads the type byte and then the string. The empty-input and brace rules are the same as
        /// in the other DefaultParse overrides.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == "")
                return true;

            if (p[0] == '{')
            {
                string temp = p.Substring(1);
                if (base.DefaultParse(ref temp))
                {
                    int index = temp.IndexOf("},");

                    if (index >= 0)
                        p = temp.Substring(index + 2);
                }
            }
            if (!ProtocolBase.ParseByte(ref p, ref cLockType))
                return false;
            if (!ProtocolBase.ParseString(ref p, ref pLockID))
                return false;
            return true;
        }
    };


    public class M2A_AccountLock : ProtocolBase
    {
        /// <summary>
        /// 购买物品的玩家的账号id,
        /// </summary>
        public Int64 lLoginID;
        /// <summary>
        /// 锁定类型，是什么方式锁定的，微卡？邮箱？锁令？
        /// </summary>
        public byte cLockType;
        /// <summary>
        /// 锁定物品的ID ,根据锁定类型分别为 微卡密码，邮箱账户，锁令
        /// </summary>
        public string pLockID;

        /// <summary>
        /// The constructor sets the ID; pLockID, like the other string fields without an
        /// initializer, starts as null.
        /// </summary>
        public M2A_AccountLock()
            : base()
        {
            ID = ProtocolID.M2A_AccountLock;
        }

        /// <summary>
        /// Loads from bytes holding the login ID, the lock type and the lock ID, in that order.
        /// </summary>
        public static M2A_AccountLock Load(byte[] UnpackData)
        {
            M2A_AccountLock Prot = new M2A_AccountLock();
            Prot.Unpack(UnpackData);
            return Prot;
        }

        public static M2A_AccountLock Load(string p)
        {
            M2A_AccountLock Prot = new M2A_AccountLock();
            Prot.Parse(p);
            return Prot;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        /// <summary>
        /// The login ID comes first, then the same type byte and lock ID string as C2M_AccountLock,
        /// so the two bodies differ only by this leading Int64.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(lLoginID);
            packer.Pack_byte(cLockType);
            packer.Pack_string(pLockID);

        }

        /// <summary>
        /// The optional ID, then the members, then the recorded position.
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
        /// Reads the Int64 first. A buffer packed by C2M_AccountLock would make this read consume
        /// the type byte and part of the string.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lLoginID = Unpacker.Get_int64();
            cLockType = Unpacker.Get_byte();
            pLockID = Unpacker.Get_string();
        }

        /// <summary>
        /// lLoginID 1000 with lock type 1 starts the member text as "3e8,1,", followed by the lock
        /// ID and a comma.
        /// </summary>
        public override string DefaultToString()
        {
            string res = base.DefaultToString();
            if (res != "")
                res = "{" + res + "},";

            res += lLoginID.ToString("x") + ",";
            res += cLockType.ToString("x") + ",";
            res += pLockID + ",";
            return res;
        }

        /// <summary>
        /// Reads back the login ID, type and lock ID in that order, returning false at the first
        /// value that fails.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == "")
                return true;

            if (p[0] == '{')
            {
                string temp = p.Substring(1);
                if (base.DefaultParse(ref temp))
                {
                    int index = temp.IndexOf("},");

                    if (index >= 0)
                        p = temp.Substring(index + 2);
                }
            }
            if (!ProtocolBase.ParseLong(ref p, ref lLoginID))
                return false;
            if (!ProtocolBase.ParseByte(ref p, ref cLockType))
                return false;
            if (!ProtocolBase.ParseString(ref p, ref pLockID))
                return false;
            return true;
        }
    };

    public class A2M_AccountLock : ProtocolBase
    {
        /// <summary>
        /// 购买物品的玩家的账号id,
        /// </summary>
        public Int64 lLoginID;
        /// <summary>
        /// 锁定类型，是什么方式锁定的，微卡？邮箱？锁令？
        /// </summary>
        public byte cLockType;
        /// <summary>
        /// 锁定物品的ID ,根据锁定类型分别为  是或者否
        /// </summary>
        public string pResult;

        /// <summary>
        /// Same field types as M2A_AccountLock, but the string is pResult instead of pLockID.
        /// </summary>
        public A2M_AccountLock()
            : base()
        {
            ID = ProtocolID.A2M_AccountLock;
        }

        /// <summary>
        /// Loads from bytes that hold the login ID, the lock type and the result string.
        /// </summary>
        public static A2M_AccountLock Load(byte[] UnpackData)
        {
            A2M_AccountLock Prot = new A2M_AccountLock();
            Prot.Unpack(UnpackData);
            return Prot;
        }

        public static A2M_AccountLock Load(string p)
        {
            A2M_AccountLock Prot = new A2M_AccountLock();
            Prot.Parse(p);
            return Prot;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        /// <summary>
        /// The layout is identical to M2A_AccountLock, an Int64, a byte, then a string. The two
        /// bodies have the same shape, and only the ProtocolID separates them.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(lLoginID);
            packer.Pack_byte(cLockType);
            packer.Pack_string(pResult);

        }

        /// <summary>
        /// The optional ID, then the members, then the recorded position.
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
        /// Reads in PackMembers order; pResult receives whatever string the buffer carries.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lLoginID = Unpacker.Get_int64();
            cLockType = Unpacker.Get_byte();
            pResult = Unpacker.Get_string();
        }

        /// <summary>
        /// Same layout as M2A_AccountLock's text: hex login ID, hex type, then the result string
        /// as-is, each followed by a comma.
        /// </summary>
        public override string DefaultToString()
        {
            string res = base.DefaultToString();
            if (res != "")
                res = "{" + res + "},";

            res += lLoginID.ToString("x") + ",";
            res += cLockType.ToString("x") + ",";
            res += pResult + ",";
            return res;
        }

        /// <summary>
        /// Parses the three values in DefaultToString order and stops at the first one that fails.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == "")
                return true;

            if (p[0] == '{')
            {
                string temp = p.Substring(1);
                if (base.DefaultParse(ref temp))
                {
                    int index = temp.IndexOf("},");

                    if (index >= 0)
                        p = temp.Substring(index + 2);
                }
            }
            if (!ProtocolBase.ParseLong(ref p, ref lLoginID))
                return false;
            if (!ProtocolBase.ParseByte(ref p, ref cLockType))
                return false;
            if (!ProtocolBase.ParseString(ref p, ref pResult))
                return false;
            return true;
        }
    };



    /// <summary>
    /// 返回账户检测结果
    /// </summary>
    public class M2C_AccountLock : ProtocolBase
    {
        /// <summary>
        /// 锁定类型，是什么方式锁定的，微卡？邮箱？锁令？
        /// </summary>
        public byte cLockType;
        /// <summary>
        /// 锁定物品的ID ,根据锁定类型分别为  是或者否
        /// </summary>
        public string pResult;

        /// <summary>
        /// This body is A2M_AccountLock without the login ID: the type byte and the result string
        /// only.
        /// </summary>
        public M2C_AccountLock()
            : base()
        {
            ID = ProtocolID.M2C_AccountLock;
        }

        /// <summary>
        /// Loads from bytes holding the type byte followed by the result string.
        /// </summary>
        public static M2C_AccountLock Load(byte[] UnpackData)
        {
            M2C_AccountLock Prot = new M2C_AccountLock();
            Prot.Unpack(UnpackData);
            return Prot;
        }

        public static M2C_AccountLock Load(string p)
        {
            M2C_AccountLock Prot = new M2C_AccountLock();
            Prot.Parse(p);
            return Prot;
        }

        /// <summary>
        /// Builds Data with the optional leading ID, as the other messages do.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        /// <summary>
        /// A byte then a string, the same shape as C2M_AccountLock's body. Only the ProtocolID
        /// tells the two apart.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_byte(cLockType);
            packer.Pack_string(pResult);

        }

        /// <summary>
        /// The optional ID, then the members, then the recorded position.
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
        /// Reads the type byte, then the result string.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            cLockType = Unpacker.Get_byte();
            pResult = Unpacker.Get_string();
        }

        /// <summary>
        /// The member text is the type in hex and the result string, each followed by a comma. A
        /// null pResult prints as empty.
        /// </summary>
        public override string DefaultToString()
        {
            string res = base.DefaultToString();
            if (res != "")
                res = "{" + res + "},";

            res += cLockType.ToString("x") + ",";
            res += pResult + ",";
            return res;
        }

        /// <summary>
        /// Reads the type and result back in DefaultToString order.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == "")
                return true;

            if (p[0] == '{')
            {
                string temp = p.Substring(1);
                if (base.DefaultParse(ref temp))
                {
                    int index = temp.IndexOf("},");

                    if (index >= 0)
                        p = temp.Substring(index + 2);
                }
            }
            if (!ProtocolBase.ParseByte(ref p, ref cLockType))
                return false;
            if (!ProtocolBase.ParseString(ref p, ref pResult))
                return false;
            return true;
        }
    };
    /// <summary>
    /// 根据卡号查询点卡
    /// </summary>
    public class C2M_GetVItemForCardNo : ProtocolBase
    {
        /// <summary>
        /// The only member. It has no initializer, so it is null until assigned or unpacked.
        /// </summary>
        public string pCardno;

        /// <summary>
        /// The constructor fixes the request ID; pCardno must be set before packing for the card
        /// number to be sent.
        /// </summary>
        public C2M_GetVItemForCardNo()
            : base()
        {
            ID = ProtocolID.C2M_GetVItemForCardNo;
        }

        /// <summary>
        /// Loads from bytes that hold one string after any base fields.
        /// </summary>
        public static C2M_GetVItemForCardNo Load(byte[] UnpackData)
        {
            C2M_GetVItemForCardNo Prot = new C2M_GetVItemForCardNo();
            Prot.Unpack(UnpackData);
            return Prot;
        }

        public static C2M_GetVItemForCardNo Load(string p)
        {
            C2M_GetVItemForCardNo Prot = new C2M_GetVItemForCardNo();
            Prot.Parse(p);
            return Prot;
        }

        /// <summary>
        /// The same optional-ID framing as the rest; Data receives the packed buffer.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        /// <summary>
        /// The body is a single string after the base fields.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_string(pCardno);

        }

        /// <summary>
        /// The optional ID, then the single string, then the recorded position.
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
            pCardno = Unpacker.Get_string();
        }

        /// <summary>
        /// With no base text, the whole text form is pCardno followed by one comma.
        /// </summary>
        public override string DefaultToString()
        {
            string res = base.DefaultToString();
            if (res != "")
                res = "{" + res + "},";

            res += pCardno + ",";
            return res;
        }

        /// <summary>
        /// Besides the base part, only one string is read here, so success depends only on
        /// ParseString.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == "")
                return true;

            if (p[0] == '{')
            {
                string temp = p.Substring(1);
                if (base.DefaultParse(ref temp))
                {
                    int index = temp.IndexOf("},");

                    if (index >= 0)
                        p = temp.Substring(index + 2);
                }
            }
            if (!ProtocolBase.ParseString(ref p, ref pCardno))
                return false;
            return true;
        }
    };
}
