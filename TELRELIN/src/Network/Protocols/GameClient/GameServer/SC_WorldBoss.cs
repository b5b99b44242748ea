/*
 * Defines a set of world-boss messages, each a ProtocolBase subclass whose constructor stamps its
 * ProtocolID and whose fields travel in two forms. The binary form is built by DefaultPack and
 * PackMembers and read back by DefaultUnpack and UnpackMembers. The comma-separated text form is
 * built by DefaultToString and read back by DefaultParse. Every class writes the base members
 * first and then its own fields in a fixed order, and each writer and its reader must walk that
 * order identically or every later field is misread. The static Load overloads create an instance
 * and fill it from bytes or text through the inherited Unpack or Parse.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 广播世界BOSS
    /// </summary>
    public class M2C_UpdateWorldBoss : ProtocolBase
    {
        /// <summary>
        /// Created at construction so PackMembers and DefaultToString have an object to work on
        /// when the message is built by hand. UnpackMembers and DefaultParse replace it with the
        /// instance they produce instead of filling this one.
        /// </summary>
        public DB_WORLDBOSS_DATA WorldBoss = new DB_WORLDBOSS_DATA(); 
        public DB_WORLD_MONSTER_BOSS_DATA MonsterBoss = new DB_WORLD_MONSTER_BOSS_DATA();
        /// <summary>
        /// Signed 64-bit value written with Pack_int64. DefaultToString shows it as lowercase hex,
        /// so a negative value prints as its two's-complement digits; for example -1 prints as
        /// ffffffffffffffff.
        /// </summary>
        public long MaxAtkNum;
        /// <summary>
        /// Unsigned 32-bit value that is the last field in both the binary and the text form.
        /// </summary>
        public uint StringID;

        /// <summary>
        /// Setting ID here is what lets DefaultPack write the correct message ID when packID is
        /// true, without the caller supplying it.
        /// </summary>
        public M2C_UpdateWorldBoss() { ID = ProtocolID.M2C_UpdateWorldBoss; }
        /// <summary>
        /// Creates an instance and fills it from a binary buffer through the inherited Unpack, then
        /// returns that instance.
        /// </summary>
        public static M2C_UpdateWorldBoss Load(byte[] UnpackData)
        {
            M2C_UpdateWorldBoss refObject = new M2C_UpdateWorldBoss();
            refObject.Unpack(UnpackData);
            return refObject;
        }
        /// <summary>
        /// Text counterpart of the byte loader: it creates an instance, fills it through the
        /// inherited Parse and returns it.
        /// </summary>
        public static M2C_UpdateWorldBoss Load(string p)
        {
            M2C_UpdateWorldBoss refObject = new M2C_UpdateWorldBoss();
            refObject.Parse(p);
            return refObject;
        }
        /// <summary>
        /// Serializes the whole message into Data: first a 32-bit message ID when packID is true,
        /// then every member through PackMembers. Packing and unpacking must use the same flag
        /// value, because an extra or missing 4-byte ID shifts every following field.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        /// <summary>
        /// The order of these calls is the wire format: base members, WorldBoss, MonsterBoss,
        /// 64-bit MaxAtkNum, 32-bit StringID. UnpackMembers reads in exactly this order, so a new
        /// field must be added to both methods at the same position.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.PackProtocolBase(WorldBoss);
            packer.PackProtocolBase(MonsterBoss);
            packer.Pack_int64(MaxAtkNum);
            packer.Pack_uint32(StringID);
        }
        /// <summary>
        /// Reads the optional ID and then the members from a fresh unpacker over UnpackData.
        /// UnpackedIndex records the position the unpacker reached after the last field.
        /// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        /// <summary>
        /// Mirror of PackMembers. Each nested record is reassigned from the unpacker rather than
        /// filled in place.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            WorldBoss = Unpacker.GetProtocolBase<DB_WORLDBOSS_DATA>();
            MonsterBoss = Unpacker.GetProtocolBase<DB_WORLD_MONSTER_BOSS_DATA>();
            MaxAtkNum = Unpacker.Get_int64();
            StringID = Unpacker.Get_uint32();
        }
        /// <summary>
        /// Produces the text form. The base text comes first, wrapped in braces when it is
        /// non-empty, then each nested record in its own braces, then the numbers in lowercase hex,
        /// each item followed by a comma. Example: with empty base text, MaxAtkNum 255 and StringID
        /// 16 give {…},{…},ff,10,
        /// </summary>
        public override string DefaultToString()
        {
            string Str = base.DefaultToString();
            // Empty base text adds no group at all, so the first brace group in the output is then
            // WorldBoss's.
            if (Str != "") Str = "{" + Str + "},";
            Str = Str + "{" + WorldBoss.ToString() + "},";
            Str = Str + "{" + MonsterBoss.ToString() + "},";
            Str = Str + MaxAtkNum.ToString("x") + ",";
            Str = Str + StringID.ToString("x") + ",";

            return Str;
        }
        /// <summary>
        /// Consumes p from the front. An empty string succeeds and leaves every field as it was. A
        /// leading '{' is treated as the base group: the base parser works on a copy without the
        /// brace, and p is advanced past the first "}," only if the base parse succeeds and that
        /// marker is found; otherwise p keeps its text, including the brace. The field parsers then
        /// run in the order DefaultToString wrote them, and the first one that fails returns false.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string Str = p.Substring(1);
                if (base.DefaultParse(ref Str))
                {
                    // The search runs on Str as base.DefaultParse left it, so the index is
                    // relative to that string and not to p. Example: if Str still reads "abc},ff,"
                    // the marker is at 3 and p becomes "ff,".
                    int ss = Str.IndexOf("},");
                    if (ss >= 0) p = Str.Substring(ss + 2);
                }
            }

            // ParseProtocol assigns WorldBoss through its out parameter, so the field holds
            // whatever that call produced even when it returns false.
            if (!ParseProtocol<DB_WORLDBOSS_DATA>(ref p, out WorldBoss)) return false;
            if (!ParseProtocol<DB_WORLD_MONSTER_BOSS_DATA>(ref p, out MonsterBoss)) return false;
            if (!ParseLong(ref p, ref MaxAtkNum)) return false;
            if (!ParseUInt(ref p, ref StringID)) return false;

            return true;
        }
    }

    /// <summary>
    /// 广播世界BOSS
    /// </summary>
    public class M2C_UpdateActivityWorldBoss : ProtocolBase
    {
 
        public DB_WORLDBOSS_DATA WorldBoss = new DB_WORLDBOSS_DATA();
        /// <summary>
        /// Carried right after WorldBoss. This message has no MonsterBoss record, so its layout
        /// differs from M2C_UpdateWorldBoss's from the second field onward, and neither class can
        /// read the other's data.
        /// </summary>
        public long m_ServerVariableHP;
        public M2C_UpdateActivityWorldBoss() { ID = ProtocolID.M2C_UpdateActivityWorldBoss; }
        public static M2C_UpdateActivityWorldBoss Load(byte[] UnpackData)
        {
            M2C_UpdateActivityWorldBoss refObject = new M2C_UpdateActivityWorldBoss();
            refObject.Unpack(UnpackData);
            return refObject;
        }
        public static M2C_UpdateActivityWorldBoss Load(string p)
        {
            M2C_UpdateActivityWorldBoss refObject = new M2C_UpdateActivityWorldBoss();
            refObject.Parse(p);
            return refObject;
        }
        /// <summary>
        /// Same framing as the other DefaultPack methods: an optional 32-bit ID, then the members,
        /// with the result stored in Data.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        /// <summary>
        /// Wire order is the base members, WorldBoss, then the 64-bit m_ServerVariableHP.
        /// UnpackMembers and DefaultParse follow the same order.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.PackProtocolBase(WorldBoss);
            packer.Pack_int64(m_ServerVariableHP);
        }
        /// <summary>
        /// UnpackedIndex is taken after UnpackMembers, so it includes the bytes consumed by the
        /// WorldBoss record and by the 64-bit value.
        /// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        /// <summary>
        /// Reads back exactly what PackMembers wrote, in the same order.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            WorldBoss = Unpacker.GetProtocolBase<DB_WORLDBOSS_DATA>();
            m_ServerVariableHP = Unpacker.Get_int64();
        }
        /// <summary>
        /// Text form is the optional base group, WorldBoss in braces, then m_ServerVariableHP in
        /// hex; for example, 4096 prints as 1000.
        /// </summary>
        public override string DefaultToString()
        {
            string Str = base.DefaultToString();
            if (Str != "") Str = "{" + Str + "},";
            Str = Str + "{" + WorldBoss.ToString() + "},";
            Str = Str + m_ServerVariableHP.ToString("x") + ",";

            return Str;
        }
        /// <summary>
        /// Uses the same base-group prefix handling as the other DefaultParse methods, then reads
        /// WorldBoss and the 64-bit value. A false from either stops parsing.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string Str = p.Substring(1);
                if (base.DefaultParse(ref Str))
                {
                    int ss = Str.IndexOf("},");
                    if (ss >= 0) p = Str.Substring(ss + 2);
                }
            }

            if (!ParseProtocol<DB_WORLDBOSS_DATA>(ref p, out WorldBoss)) return false;
            if (!ParseLong(ref p, ref m_ServerVariableHP)) return false;
            return true;
        }
    }

    /// <summary>
    /// 获取世界BOSS排名。
    /// </summary>
    public class C2M_GetWorldBossRank : ProtocolBase
    {
        /// <summary>
        /// Has no fields of its own, so its binary and text forms hold only the optional ID and
        /// whatever the base class writes.
        /// </summary>
        public C2M_GetWorldBossRank() { ID = ProtocolID.C2M_GetWorldBossRank; }
        public static C2M_GetWorldBossRank Load(byte[] UnpackData)
        {
            C2M_GetWorldBossRank refObject = new C2M_GetWorldBossRank();
            refObject.Unpack(UnpackData);
            return refObject;
        }
        public static C2M_GetWorldBossRank Load(string p)
        {
            C2M_GetWorldBossRank refObject = new C2M_GetWorldBossRank();
            refObject.Parse(p);
            return refObject;
        }
        /// <summary>
        /// With packID false, Data receives only what the base PackMembers writes.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        /// <summary>
        /// Only the base members are written. A new field must be added here and in UnpackMembers
        /// at the same position.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
        }
        /// <summary>
        /// UnpackedIndex still records how far the unpacker advanced, which for this message covers
        /// only the ID and the base members.
        /// </summary>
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
        }
        /// <summary>
        /// Returns the base text in braces followed by a comma, or an empty string when the base
        /// text is empty.
        /// </summary>
        public override string DefaultToString()
        {
            string Str = base.DefaultToString();
            if (Str != "") Str = "{" + Str + "},";
            return Str;
        }
        /// <summary>
        /// Nothing is read after the base group, so this returns true even if p still holds text;
        /// any leftover text is neither consumed nor rejected.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string Str = p.Substring(1);
                if (base.DefaultParse(ref Str))
                {
                    int ss = Str.IndexOf("},");
                    if (ss >= 0) p = Str.Substring(ss + 2);
                }
            }


            return true;
        }
    }

    /// <summary>
    /// 帐号服获取世界BOSS排名。
    /// </summary>
    public class M2A_GetWorldBossRank : ProtocolBase
    {
        /// <summary>
        /// The only field after the base members. A2M_GetWorldBossRank carries a LoginID at the
        /// same position, ahead of its array.
        /// </summary>
        public long LoginID;
        public M2A_GetWorldBossRank() { ID = ProtocolID.M2A_GetWorldBossRank; }
        public static M2A_GetWorldBossRank Load(byte[] UnpackData)
        {
            M2A_GetWorldBossRank refObject = new M2A_GetWorldBossRank();
            refObject.Unpack(UnpackData);
            return refObject;
        }
        public static M2A_GetWorldBossRank Load(string p)
        {
            M2A_GetWorldBossRank refObject = new M2A_GetWorldBossRank();
            refObject.Parse(p);
            return refObject;
        }
        /// <summary>
        /// Output is the optional 4-byte ID followed by the base members and one 64-bit value.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        /// <summary>
        /// LoginID is written as a signed 64-bit value directly after the base members.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(LoginID);
        }
        /// <summary>
        /// Reads the optional ID, then the base members and LoginID, and records the final unpacker
        /// position in UnpackedIndex.
        /// </summary>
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
            LoginID = Unpacker.Get_int64();
        }
        /// <summary>
        /// Example: LoginID 4660 with empty base text gives 1234,
        /// </summary>
        public override string DefaultToString()
        {
            string Str = base.DefaultToString();
            if (Str != "") Str = "{" + Str + "},";
            Str = Str + LoginID.ToString("x") + ",";
            return Str;
        }
        /// <summary>
        /// After the optional base group, the single LoginID item is read. Its failure is the only
        /// way this method returns false.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string Str = p.Substring(1);
                if (base.DefaultParse(ref Str))
                {
                    int ss = Str.IndexOf("},");
                    if (ss >= 0) p = Str.Substring(ss + 2);
                }
            }

            if (!ParseLong(ref p, ref LoginID)) return false;
            return true;
        }
    }

    /// <summary>
    /// 返回世界BOSS排名。
    /// </summary>
    public class A2M_GetWorldBossRank : ProtocolBase
    {
        public long LoginID;
        /// <summary>
        /// Starts as an empty array rather than null, so PackArray and ArrayToString have an array
        /// to process on a freshly built message. UnpackMembers and DefaultParse replace it with
        /// the array they read.
        /// </summary>
        public DB_WORLDBOSS_DATA[] WorldBosses = new DB_WORLDBOSS_DATA[0];
        public A2M_GetWorldBossRank() { ID = ProtocolID.A2M_GetWorldBossRank; }
        public static A2M_GetWorldBossRank Load(byte[] UnpackData)
        {
            A2M_GetWorldBossRank refObject = new A2M_GetWorldBossRank();
            refObject.Unpack(UnpackData);
            return refObject;
        }
        public static A2M_GetWorldBossRank Load(string p)
        {
            A2M_GetWorldBossRank refObject = new A2M_GetWorldBossRank();
            refObject.Parse(p);
            return refObject;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        /// <summary>
        /// LoginID comes before the array. The array must be read back with the same element type,
        /// DB_WORLDBOSS_DATA, that is named in UnpackMembers and DefaultParse.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(LoginID);
            packer.PackArray(WorldBosses);
        }
        /// <summary>
        /// Same framing as the other DefaultUnpack methods. UnpackedIndex ends after the array.
        /// </summary>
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
            LoginID = Unpacker.Get_int64();
            WorldBosses = Unpacker.GetArray_ProtocolBase<DB_WORLDBOSS_DATA>();
        }
        /// <summary>
        /// ArrayToString renders the whole array as one item, followed by a single comma like the
        /// scalar fields.
        /// </summary>
        public override string DefaultToString()
        {
            string Str = base.DefaultToString();
            if (Str != "") Str = "{" + Str + "},";
            Str = Str + LoginID.ToString("x") + ",";
            Str = Str + ProtocolBase.ArrayToString(WorldBosses) + ",";

            return Str;
        }
        /// <summary>
        /// Parses LoginID and then the array, both in the order DefaultToString wrote them.
        /// ParseArray assigns WorldBosses through out even if it fails.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string Str = p.Substring(1);
                if (base.DefaultParse(ref Str))
                {
                    int ss = Str.IndexOf("},");
                    if (ss >= 0) p = Str.Substring(ss + 2);
                }
            }

            if (!ParseLong(ref p, ref LoginID)) return false;
            if (!ParseArray<DB_WORLDBOSS_DATA>(ref p, out WorldBosses)) return false;
            return true;
        }
    }

    /// <summary>
    /// 游戏服返回世界BOSS排名。
    /// </summary>
    public class M2C_GetWorldBossRank : ProtocolBase
    {
        /// <summary>
        /// Same record array as A2M_GetWorldBossRank but without LoginID, so the array is the first
        /// field after the base members.
        /// </summary>
        public DB_WORLDBOSS_DATA[] WorldBosses = new DB_WORLDBOSS_DATA[0];
        public M2C_GetWorldBossRank() { ID = ProtocolID.M2C_GetWorldBossRank; }
        public static M2C_GetWorldBossRank Load(byte[] UnpackData)
        {
            M2C_GetWorldBossRank refObject = new M2C_GetWorldBossRank();
            refObject.Unpack(UnpackData);
            return refObject;
        }
        public static M2C_GetWorldBossRank Load(string p)
        {
            M2C_GetWorldBossRank refObject = new M2C_GetWorldBossRank();
            refObject.Parse(p);
            return refObject;
        }
        /// <summary>
        /// Packs the optional ID and then the base members followed by the array.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        /// <summary>
        /// The array is the only field after the base members. UnpackMembers must read it with the
        /// same element type.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.PackArray(WorldBosses);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        /// <summary>
        /// Replaces WorldBosses with the array read from the buffer.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            WorldBosses = Unpacker.GetArray_ProtocolBase<DB_WORLDBOSS_DATA>();
        }
        /// <summary>
        /// One array item plus a comma after the optional base group.
        /// </summary>
        public override string DefaultToString()
        {
            string Str = base.DefaultToString();
            if (Str != "") Str = "{" + Str + "},";
            Str = Str + ProtocolBase.ArrayToString(WorldBosses) + ",";

            return Str;
        }
        /// <summary>
        /// After the base group, only the array is read. A false from ParseArray is the only
        /// failure this method reports beyond the base.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string Str = p.Substring(1);
                if (base.DefaultParse(ref Str))
                {
                    int ss = Str.IndexOf("},");
                    if (ss >= 0) p = Str.Substring(ss + 2);
                }
            }

            if (!ParseArray<DB_WORLDBOSS_DATA>(ref p, out WorldBosses)) return false;
            return true;
        }
    }

    /// <summary>
    /// 获取世界BOSS阶段伤害排名。
    /// </summary>
    public class C2M_GetActivityWorldBossRank : ProtocolBase
    {
        /// <summary>
        /// Single boolean flag, false unless set. It is written with Pack_boolean and shown as 1 or
        /// 0 in text.
        /// </summary>
        public bool IsLast = false;
        public C2M_GetActivityWorldBossRank() { ID = ProtocolID.C2M_GetActivityWorldBossRank; }
        public static C2M_GetActivityWorldBossRank Load(byte[] UnpackData)
        {
            C2M_GetActivityWorldBossRank refObject = new C2M_GetActivityWorldBossRank();
            refObject.Unpack(UnpackData);
            return refObject;
        }
        public static C2M_GetActivityWorldBossRank Load(string p)
        {
            C2M_GetActivityWorldBossRank refObject = new C2M_GetActivityWorldBossRank();
            refObject.Parse(p);
            return refObject;
        }
        /// <summary>
        /// Output is the optional ID, the base members and one boolean.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        /// <summary>
        /// IsLast is the only field after the base members. UnpackMembers reads it with Get_boolean
        /// at the same position.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_boolean(IsLast);
        }
        /// <summary>
        /// UnpackedIndex ends just after the boolean.
        /// </summary>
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
            IsLast = Unpacker.Get_boolean();
        }
        /// <summary>
        /// The boolean is written as the digit 1 or 0 plus a comma, so IsLast true gives 1,
        /// </summary>
        public override string DefaultToString()
        {
            string Str = base.DefaultToString();
            if (Str != "") Str = "{" + Str + "},";
            Str = Str + (IsLast ? "1," : "0,");
            return Str;
        }
        /// <summary>
        /// Same base-group handling as the other DefaultParse methods. The text item read here is
        /// the 1 or 0 that DefaultToString writes.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string Str = p.Substring(1);
                if (base.DefaultParse(ref Str))
                {
                    int ss = Str.IndexOf("},");
                    if (ss >= 0) p = Str.Substring(ss + 2);
                }
            }

            if (!ParseBool(ref p, ref IsLast)) return false;

            return true;
        }
    }

    /// <summary>
    /// 帐号服获取世界BOSS排名。
    /// </summary>
    public class M2A_GetActivityWorldBossRank : ProtocolBase
    {
        /// <summary>
        /// Uses the same LoginID-first layout as M2A_GetWorldBossRank, with IsLast appended after
        /// it.
        /// </summary>
        public long LoginID;
        public bool IsLast = false;
        public M2A_GetActivityWorldBossRank() { ID = ProtocolID.M2A_GetActivityWorldBossRank; }
        public static M2A_GetActivityWorldBossRank Load(byte[] UnpackData)
        {
            M2A_GetActivityWorldBossRank refObject = new M2A_GetActivityWorldBossRank();
            refObject.Unpack(UnpackData);
            return refObject;
        }
        public static M2A_GetActivityWorldBossRank Load(string p)
        {
            M2A_GetActivityWorldBossRank refObject = new M2A_GetActivityWorldBossRank();
            refObject.Parse(p);
            return refObject;
        }
        /// <summary>
        /// Output is the optional ID, the base members, the 64-bit LoginID and the boolean.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        /// <summary>
        /// LoginID is written before IsLast. Swapping them here without swapping them in
        /// UnpackMembers would make the reader take the flag's bytes as part of the 64-bit value.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(LoginID);
            packer.Pack_boolean(IsLast);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        /// <summary>
        /// Reads LoginID and then IsLast, mirroring PackMembers.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            LoginID = Unpacker.Get_int64();
            IsLast = Unpacker.Get_boolean();
        }
        /// <summary>
        /// Example: LoginID 26 and IsLast true with empty base text give 1a,1,
        /// </summary>
        public override string DefaultToString()
        {
            string Str = base.DefaultToString();
            if (Str != "") Str = "{" + Str + "},";
            Str = Str + LoginID.ToString("x") + ",";
            Str = Str + (IsLast ? "1," : "0,");
            return Str;
        }
        /// <summary>
        /// Reads LoginID and then the flag. If LoginID fails to parse, IsLast keeps its previous
        /// value.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string Str = p.Substring(1);
                if (base.DefaultParse(ref Str))
                {
                    int ss = Str.IndexOf("},");
                    if (ss >= 0) p = Str.Substring(ss + 2);
                }
            }

            if (!ParseLong(ref p, ref LoginID)) return false;
            if (!ParseBool(ref p, ref IsLast)) return false;
            return true;
        }
    }

    /// <summary>
    /// 返回世界BOSS阶段伤害排名。
    /// </summary>
    public class A2M_GetActivityWorldBossRank : ProtocolBase
    {
        /// <summary>
        /// Its fields and layout are identical to A2M_GetWorldBossRank: LoginID, then an array of
        /// DB_WORLDBOSS_DATA.
        /// </summary>
        public long LoginID;
        public DB_WORLDBOSS_DATA[] WorldBosses = new DB_WORLDBOSS_DATA[0];
        /// <summary>
        /// When the message is packed with its ID, the ID set here is the only thing that
        /// distinguishes it from A2M_GetWorldBossRank.
        /// </summary>
        public A2M_GetActivityWorldBossRank() { ID = ProtocolID.A2M_GetActivityWorldBossRank; }
        public static A2M_GetActivityWorldBossRank Load(byte[] UnpackData)
        {
            A2M_GetActivityWorldBossRank refObject = new A2M_GetActivityWorldBossRank();
            refObject.Unpack(UnpackData);
            return refObject;
        }
        public static A2M_GetActivityWorldBossRank Load(string p)
        {
            A2M_GetActivityWorldBossRank refObject = new A2M_GetActivityWorldBossRank();
            refObject.Parse(p);
            return refObject;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        /// <summary>
        /// LoginID is written first and the array second, matching UnpackMembers and DefaultParse.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(LoginID);
            packer.PackArray(WorldBosses);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        /// <summary>
        /// Reads the 64-bit LoginID and then replaces WorldBosses with the array read from the
        /// buffer.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            LoginID = Unpacker.Get_int64();
            WorldBosses = Unpacker.GetArray_ProtocolBase<DB_WORLDBOSS_DATA>();
        }
        /// <summary>
        /// Text form is the optional base group, LoginID in hex, then the array as one item.
        /// </summary>
        public override string DefaultToString()
        {
            string Str = base.DefaultToString();
            if (Str != "") Str = "{" + Str + "},";
            Str = Str + LoginID.ToString("x") + ",";
            Str = Str + ProtocolBase.ArrayToString(WorldBosses) + ",";

            return Str;
        }
        /// <summary>
        /// Parses LoginID and then the array. The first failure returns false and leaves the later
        /// field as it was.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string Str = p.Substring(1);
                if (base.DefaultParse(ref Str))
                {
                    int ss = Str.IndexOf("},");
                    if (ss >= 0) p = Str.Substring(ss + 2);
                }
            }

            if (!ParseLong(ref p, ref LoginID)) return false;
            if (!ParseArray<DB_WORLDBOSS_DATA>(ref p, out WorldBosses)) return false;
            return true;
        }
    }

    /// <summary>
    /// 游戏服返回世界BOSS阶段伤害排名。
    /// </summary>
    public class M2C_GetActivityWorldBossRank : ProtocolBase
    {
        /// <summary>
        /// Same single-array layout as M2C_GetWorldBossRank; only the ID set by the constructor
        /// differs.
        /// </summary>
        public DB_WORLDBOSS_DATA[] WorldBosses = new DB_WORLDBOSS_DATA[0];
        public M2C_GetActivityWorldBossRank() { ID = ProtocolID.M2C_GetActivityWorldBossRank; }
        public static M2C_GetActivityWorldBossRank Load(byte[] UnpackData)
        {
            M2C_GetActivityWorldBossRank refObject = new M2C_GetActivityWorldBossRank();
            refObject.Unpack(UnpackData);
            return refObject;
        }
        public static M2C_GetActivityWorldBossRank Load(string p)
        {
            M2C_GetActivityWorldBossRank refObject = new M2C_GetActivityWorldBossRank();
            refObject.Parse(p);
            return refObject;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        /// <summary>
        /// The array is the only field after the base members.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.PackArray(WorldBosses);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        /// <summary>
        /// Must read the array with the same element type that PackMembers wrote.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            WorldBosses = Unpacker.GetArray_ProtocolBase<DB_WORLDBOSS_DATA>();
        }
        /// <summary>
        /// With no base text, the output is ArrayToString's rendering of WorldBosses followed by a
        /// comma.
        /// </summary>
        public override string DefaultToString()
        {
            string Str = base.DefaultToString();
            if (Str != "") Str = "{" + Str + "},";
            Str = Str + ProtocolBase.ArrayToString(WorldBosses) + ",";

            return Str;
        }
        /// <summary>
        /// After the optional base group, only the array is read.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string Str = p.Substring(1);
                if (base.DefaultParse(ref Str))
                {
                    int ss = Str.IndexOf("},");
                    if (ss >= 0) p = Str.Substring(ss + 2);
                }
            }

            if (!ParseArray<DB_WORLDBOSS_DATA>(ref p, out WorldBosses)) return false;
            return true;
        }
    }

    /// <summary>
    /// 请求恢复世界BOSS
    /// </summary>
    public class C2M_ActivityWorldBossResume : ProtocolBase
    {
        /// <summary>
        /// Defaults to 0 and is written first, as a signed 64-bit value.
        /// </summary>
        public long Item_uid = 0;
        /// <summary>
        /// Defaults to true, so a newly built request carries true unless a caller clears it or it
        /// is read from data.
        /// </summary>
        public bool UsePoint = true;
        public C2M_ActivityWorldBossResume() { ID = ProtocolID.C2M_ActivityWorldBossResume; }
        public static C2M_ActivityWorldBossResume Load(byte[] UnpackData)
        {
            C2M_ActivityWorldBossResume refObject = new C2M_ActivityWorldBossResume();
            refObject.Unpack(UnpackData);
            return refObject;
        }
        public static C2M_ActivityWorldBossResume Load(string p)
        {
            C2M_ActivityWorldBossResume refObject = new C2M_ActivityWorldBossResume();
            refObject.Parse(p);
            return refObject;
        }
        /// <summary>
        /// Output is the optional ID, the base members, the 64-bit Item_uid and the boolean
        /// UsePoint.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        /// <summary>
        /// Wire order is Item_uid, then UsePoint. The text form keeps the same order.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(Item_uid);
            packer.Pack_boolean(UsePoint);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        /// <summary>
        /// Reads Item_uid and UsePoint in the order PackMembers wrote them, overwriting both
        /// defaults.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            Item_uid = Unpacker.Get_int64();
            UsePoint = Unpacker.Get_boolean();
        }
        /// <summary>
        /// Example: Item_uid 0 and UsePoint true with empty base text give 0,1,
        /// </summary>
        public override string DefaultToString()
        {
            string Str = base.DefaultToString();
            if (Str != "") Str = "{" + Str + "},";
            Str = Str + Item_uid.ToString("x") + ",";
            Str = Str + (UsePoint ? "1," : "0,");
            return Str;
        }
        /// <summary>
        /// Parses Item_uid and then UsePoint. If Item_uid fails, UsePoint keeps its default of
        /// true.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string Str = p.Substring(1);
                if (base.DefaultParse(ref Str))
                {
                    int ss = Str.IndexOf("},");
                    if (ss >= 0) p = Str.Substring(ss + 2);
                }
            }

            if (!ParseLong(ref p, ref Item_uid)) return false;
            if (!ParseBool(ref p, ref UsePoint)) return false;
            return true;
        }
    }

    /// <summary>
    /// 返回恢复世界BOSS
    /// </summary>
    public class M2C_ActivityWorldBossResume : ProtocolBase
    {
        /// <summary>
        /// Created at construction, like the other nested records, and replaced when the message is
        /// unpacked or parsed.
        /// </summary>
        public DB_WORLDBOSS_DATA WorldBoss = new DB_WORLDBOSS_DATA();
        /// <summary>
        /// Another message type held as a nested field. It is handled the same way as the DB_
        /// records, through PackProtocolBase, GetProtocolBase and ParseProtocol with
        /// M2C_UpdatePoint as the type.
        /// </summary>
        public M2C_UpdatePoint UpdatePoint = new M2C_UpdatePoint();
        /// <summary>
        /// Item array written last. It starts empty rather than null.
        /// </summary>
        public DB_ITEM_DATA[] items = new DB_ITEM_DATA[0];
        public M2C_ActivityWorldBossResume() { ID = ProtocolID.M2C_ActivityWorldBossResume; }
        public static M2C_ActivityWorldBossResume Load(byte[] UnpackData)
        {
            M2C_ActivityWorldBossResume refObject = new M2C_ActivityWorldBossResume();
            refObject.Unpack(UnpackData);
            return refObject;
        }
        public static M2C_ActivityWorldBossResume Load(string p)
        {
            M2C_ActivityWorldBossResume refObject = new M2C_ActivityWorldBossResume();
            refObject.Parse(p);
            return refObject;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        /// <summary>
        /// Order is WorldBoss, UpdatePoint, then items. UnpackMembers and DefaultParse repeat this
        /// order.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.PackProtocolBase(WorldBoss);
            packer.PackProtocolBase(UpdatePoint);
            packer.PackArray(items);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        /// <summary>
        /// Each of the three fields is replaced by what the unpacker returns for its type.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            WorldBoss = Unpacker.GetProtocolBase<DB_WORLDBOSS_DATA>();
            UpdatePoint = Unpacker.GetProtocolBase<M2C_UpdatePoint>();
            items = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
        }
        /// <summary>
        /// Both nested objects get their own brace groups, while the item array is a single item
        /// without surrounding braces.
        /// </summary>
        public override string DefaultToString()
        {
            string Str = base.DefaultToString();
            if (Str != "") Str = "{" + Str + "},";
            Str = Str + "{" + WorldBoss.ToString() + "},";
            Str = Str + "{" + UpdatePoint.ToString() + "},";

            Str = Str + ProtocolBase.ArrayToString(items) + ",";

            return Str;
        }
        /// <summary>
        /// Reads the two nested objects and then the array. Failure on any of them returns false,
        /// and the fields after it keep their previous values.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string Str = p.Substring(1);
                if (base.DefaultParse(ref Str))
                {
                    int ss = Str.IndexOf("},");
                    if (ss >= 0) p = Str.Substring(ss + 2);
                }
            }

            if (!ParseProtocol<DB_WORLDBOSS_DATA>(ref p, out WorldBoss)) return false;
            if (!ParseProtocol<M2C_UpdatePoint>(ref p, out UpdatePoint)) return false;
            if (!ParseArray<DB_ITEM_DATA>(ref p, out items)) return false;

            return true;
        }
    }

    /// <summary>
    /// 最后击杀世界BOSS
    /// </summary>
    public class M2A_LastKillerBoss : ProtocolBase
    {
        /// <summary>
        /// Declared as String[] and initialised with string[], which are the same type in C#. It
        /// starts empty.
        /// </summary>
        public String[] TeamInviteID = new string[0];
        /// <summary>
        /// Unsigned 32-bit value that follows the string array in every form.
        /// </summary>
        public uint bossID;
        public M2A_LastKillerBoss() { ID = ProtocolID.M2A_LastKillerBoss; }
        public static M2A_LastKillerBoss Load(byte[] UnpackData)
        {
            M2A_LastKillerBoss refObject = new M2A_LastKillerBoss();
            refObject.Unpack(UnpackData);
            return refObject;
        }
        public static M2A_LastKillerBoss Load(string p)
        {
            M2A_LastKillerBoss refObject = new M2A_LastKillerBoss();
            refObject.Parse(p);
            return refObject;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        /// <summary>
        /// The string array goes first and bossID after it. UnpackMembers reads the array with
        /// GetArray_string, so the element type determines which reader pairs with this PackArray
        /// call.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.PackArray(TeamInviteID);
            packer.Pack_uint32(bossID);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }
        /// <summary>
        /// Reads the string array and then bossID, mirroring PackMembers.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            TeamInviteID = Unpacker.GetArray_string();
            bossID = Unpacker.Get_uint32();
        }
        /// <summary>
        /// Example: an empty TeamInviteID and bossID 300 with empty base text give the empty-array
        /// rendering, a comma, then 12c,
        /// </summary>
        public override string DefaultToString()
        {
            string Str = base.DefaultToString();
            if (Str != "") Str = "{" + Str + "},";
            Str = Str + ProtocolBase.ArrayToString(TeamInviteID) + ",";
            Str = Str + bossID.ToString("x") + ",";

            return Str;
        }
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string Str = p.Substring(1);
                if (base.DefaultParse(ref Str))
                {
                    int ss = Str.IndexOf("},");
                    if (ss >= 0) p = Str.Substring(ss + 2);
                }
            }

            // Called without a type argument, so the string[] target of out determines which
            // ParseArray is used, unlike the explicit ParseArray<DB_WORLDBOSS_DATA> calls
            // elsewhere.
            if (!ParseArray(ref p, out TeamInviteID)) return false;
            if (!ParseUInt(ref p, ref bossID)) return false;
            return true;
        }
    }
}
