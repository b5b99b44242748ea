/*
 * Defines network messages and stored records for switching commodities and fragments and for
 * tower boss data, each able to turn itself into a binary buffer or comma-separated text and back.
 * Every class follows one shape: the constructor fixes ID, two static Load methods build an
 * instance from bytes or from text, DefaultPack and DefaultUnpack wrap PackMembers and
 * UnpackMembers with an optional 32-bit ID, and DefaultToString and DefaultParse do the same for
 * text. Base-class members always come first, then the class's own fields in one fixed order that
 * pack, unpack, to-string and parse must all share. The tower messages embed DB_TOWER_BOSS_DATA
 * and arrays of DB_TOWER_PLAYER_DATA, and DB_TOWER_PLAYER_DATA can also look up its counters by
 * award type.
 */
using System;
using System.Globalization;
using System.Text;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// Carries one XmlID and five record arrays. ItemData and FeedItemData have the same element
    /// type, so on the wire and in text they are told apart only by their position.
    /// </summary>
    public class M2C_SwitchCommodity : ProtocolBase
    {
        public uint XmlID;
        /// <summary>
        /// Each array starts empty rather than null, so a fresh instance can be packed or printed
        /// before any data is assigned; unpacking and parsing replace these arrays with new ones.
        /// </summary>
        public DB_HERO_DATA[] HeroData = new DB_HERO_DATA[0];
        public DB_EQUIP_DATA[] EquipData = new DB_EQUIP_DATA[0];
        public DB_ITEM_DATA[] ItemData = new DB_ITEM_DATA[0];
        public DB_ITEM_DATA[] FeedItemData = new DB_ITEM_DATA[0];
        public DB_SWITCH_COMMODITY_DATA[] SwitchCommoditys = new DB_SWITCH_COMMODITY_DATA[0];
        public M2C_SwitchCommodity()
        {
            ID = ProtocolID.M2C_SwitchCommodity;
        }

        /// <summary>
        /// Creates an instance, whose constructor has already set ID, and fills it from a byte
        /// buffer through the base Unpack.
        /// </summary>
        public static M2C_SwitchCommodity Load(byte[] UnpackData)
        {
            M2C_SwitchCommodity hReturn = new M2C_SwitchCommodity();
            hReturn.Unpack(UnpackData);
            return hReturn;
        }

        /// <summary>
        /// Creates an instance and fills it from the text form that DefaultToString produces,
        /// through the base Parse.
        /// </summary>
        public static M2C_SwitchCommodity Load(string p)
        {
            M2C_SwitchCommodity hReturn = new M2C_SwitchCommodity();
            hReturn.Parse(p);
            return hReturn;
        }
        
        /// <summary>
        /// Uses a new packer on each call, so Data is rebuilt from scratch each time. The ID goes
        /// in front only when packID is true, and the reader must pass the same choice as unpackID,
        /// or every later field is read four bytes off.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if(packID) packer.PackU32((uint)ID);    
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        /// <summary>
        /// Writes base members, then XmlID, then the five arrays in declaration order.
        /// UnpackMembers reads them back in exactly this order, so adding, removing or moving a
        /// field means changing both methods, plus DefaultToString and DefaultParse.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_uint32(XmlID);
            packer.PackArray(HeroData);
            packer.PackArray(EquipData);
            packer.PackArray(ItemData);
            packer.PackArray(FeedItemData);
            packer.PackArray(SwitchCommoditys);
        }

        /// <summary>
        /// Reads the optional ID, then the members, and stores the reader's final Index in
        /// UnpackedIndex, so a caller can see where this message ended in the buffer.
        /// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if(unpackID) ID = (ProtocolID)Unpacker.GetU32();    
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        /// <summary>
        /// Reads the fields in the order PackMembers wrote them. Each GetArray_ProtocolBase call
        /// takes no count from this code, so the size of each array comes from the buffer itself.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            XmlID = Unpacker.Get_uint32();
            HeroData = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
            EquipData = Unpacker.GetArray_ProtocolBase<DB_EQUIP_DATA>();
            ItemData = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
            FeedItemData = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
            SwitchCommoditys = Unpacker.GetArray_ProtocolBase<DB_SWITCH_COMMODITY_DATA>();
        }

        /// <summary>
        /// Builds the text form. A non-empty base part is wrapped as "{...},", and every field is
        /// followed by a comma, including the last one. Numbers are written in hex, so an XmlID of
        /// 255 becomes "ff,".
        /// </summary>
        public override string DefaultToString()
        {
            string hReturn = base.DefaultToString();
            if(hReturn != "") hReturn = "{" + hReturn + "},";
            hReturn += XmlID.ToString("x") + ","; 
            hReturn += ArrayToString(HeroData) + ",";
            hReturn += ArrayToString(EquipData) + ",";
            hReturn += ArrayToString(ItemData) + ",";
            hReturn += ArrayToString(FeedItemData) + ",";
            hReturn += ArrayToString(SwitchCommoditys) + ",";
            return hReturn;
        }

        /// <summary>
        /// An empty string returns true and leaves every field unchanged. A leading '{' marks the
        /// base part: base parsing runs on a copy without that brace, and because cp is passed by
        /// ref, the search for "}," runs on what base parsing left. p then moves past that marker.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if(p == "") return true;
            if(p[0] == '{')
            {
                string cp = p.Substring(1);
                if(base.DefaultParse(ref cp))
                {
                    int endIndex = cp.IndexOf("},");
                    if(endIndex >= 0) p = cp.Substring(endIndex+2); 
                }
            }


            // Fields are read in the same order DefaultToString wrote them. The first helper that
            // fails returns false, and the fields after it keep the values they had before.
            if(!ParseUInt(ref p, ref XmlID)) return false;
            if(!ParseArray<DB_HERO_DATA>(ref p, out HeroData)) return false;
            if(!ParseArray<DB_EQUIP_DATA>(ref p, out EquipData)) return false;
            if(!ParseArray<DB_ITEM_DATA>(ref p, out ItemData)) return false;
            if(!ParseArray<DB_ITEM_DATA>(ref p, out FeedItemData)) return false;
            if(!ParseArray<DB_SWITCH_COMMODITY_DATA>(ref p, out SwitchCommoditys)) return false;
            return true;
        }

    }

    /// <summary>
    /// 转化碎片
    /// </summary>
    public class C2M_SwitchFragment : ProtocolBase
    {
        /// <summary>
        /// The class's own fields are the target XmlID and a signed count. Both are written as
        /// 32-bit values, the count through Pack_int32 so that its sign is kept.
        /// </summary>
        public uint XmlID;
        public int SwitchNum;//转换的数量
        public C2M_SwitchFragment()
        {
            ID = ProtocolID.C2M_SwitchFragment;
        }

        public static C2M_SwitchFragment Load(byte[] UnpackData)
        {
            C2M_SwitchFragment hReturn = new C2M_SwitchFragment();
            hReturn.Unpack(UnpackData);
            return hReturn;
        }

        public static C2M_SwitchFragment Load(string p)
        {
            C2M_SwitchFragment hReturn = new C2M_SwitchFragment();
            hReturn.Parse(p);
            return hReturn;
        }
        
        /// <summary>
        /// Same packing shape as the other messages: optional ID, base members, then XmlID followed
        /// by SwitchNum.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if(packID) packer.PackU32((uint)ID);    
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_uint32(XmlID);
            packer.Pack_int32(SwitchNum);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if(unpackID) ID = (ProtocolID)Unpacker.GetU32();    
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        /// <summary>
        /// Reads XmlID and then SwitchNum, matching the order PackMembers wrote them.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            XmlID = Unpacker.Get_uint32();
            SwitchNum = Unpacker.Get_int32();
        }

        public override string DefaultToString()
        {
            string hReturn = base.DefaultToString();
            if(hReturn != "") hReturn = "{" + hReturn + "},";
            hReturn += XmlID.ToString("x") + ","; 
            // Signed values print in hex as two's complement, so a SwitchNum of -1 becomes
            // "ffffffff," and 16 becomes "10,".
            hReturn += SwitchNum.ToString("x") + ","; 
            return hReturn;
        }

        /// <summary>
        /// Mirrors DefaultToString: an optional braced base part, then XmlID and SwitchNum, read
        /// with the unsigned and signed helpers respectively.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if(p == "") return true;
            if(p[0] == '{')
            {
                string cp = p.Substring(1);
                if(base.DefaultParse(ref cp))
                {
                    int endIndex = cp.IndexOf("},");
                    if(endIndex >= 0) p = cp.Substring(endIndex+2); 
                }
            }


            if(!ParseUInt(ref p, ref XmlID)) return false;
            if(!ParseInt(ref p, ref SwitchNum)) return false;
            return true;
        }
    }
    /// <summary>
    /// 转化碎片返回
    /// </summary>
    public class M2C_SwitchFragment : ProtocolBase
    {
        /// <summary>
        /// The class's own fields come in this order: XmlID, the item records, then the count. The
        /// array sits between the two numbers in both the binary and the text forms.
        /// </summary>
        public uint XmlID;
        public DB_ITEM_DATA[] ItemDatas = new DB_ITEM_DATA[0];
        public int SwitchNum;
        public M2C_SwitchFragment()
        {
            ID = ProtocolID.M2C_SwitchFragment;
        }

        public static M2C_SwitchFragment Load(byte[] UnpackData)
        {
            M2C_SwitchFragment hReturn = new M2C_SwitchFragment();
            hReturn.Unpack(UnpackData);
            return hReturn;
        }

        public static M2C_SwitchFragment Load(string p)
        {
            M2C_SwitchFragment hReturn = new M2C_SwitchFragment();
            hReturn.Parse(p);
            return hReturn;
        }
        
        /// <summary>
        /// Packs the optional ID and the members into a new buffer, and stores it in Data.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if(packID) packer.PackU32((uint)ID);    
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        /// <summary>
        /// Wire order is XmlID, the ItemDatas array, then SwitchNum. UnpackMembers reads in the
        /// same order; swapping any two would misread every field after them.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_uint32(XmlID);
            packer.PackArray(ItemDatas);
            packer.Pack_int32(SwitchNum);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if(unpackID) ID = (ProtocolID)Unpacker.GetU32();    
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        /// <summary>
        /// Replaces ItemDatas with an array whose length comes from the buffer, then reads the
        /// trailing SwitchNum.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            XmlID = Unpacker.Get_uint32();
            ItemDatas = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
            SwitchNum = Unpacker.Get_int32();
        }

        /// <summary>
        /// The item array goes through ArrayToString and is placed between the two hex numbers,
        /// with a comma after each of the three.
        /// </summary>
        public override string DefaultToString()
        {
            string hReturn = base.DefaultToString();
            if(hReturn != "") hReturn = "{" + hReturn + "},";
            hReturn += XmlID.ToString("x") + ",";
            hReturn += ArrayToString(ItemDatas) + ",";
            hReturn += SwitchNum.ToString("x") + ","; 
            return hReturn;
        }

        /// <summary>
        /// Reads the fields back in the order written: XmlID, the item array, then SwitchNum. It
        /// stops with false at the first field that fails.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if(p == "") return true;
            if(p[0] == '{')
            {
                string cp = p.Substring(1);
                if(base.DefaultParse(ref cp))
                {
                    int endIndex = cp.IndexOf("},");
                    if(endIndex >= 0) p = cp.Substring(endIndex+2); 
                }
            }


            if(!ParseUInt(ref p, ref XmlID)) return false;
            if (!ParseArray<DB_ITEM_DATA>(ref p, out ItemDatas)) return false;
            if (!ParseInt(ref p, ref SwitchNum)) return false;
            return true;
        }
    }

    /// <summary>
    /// A record holding one activity and map pair, a health value, a wake time and a 64-bit account
    /// value. It is embedded in the tower data messages.
    /// </summary>
    public class DB_TOWER_BOSS_DATA : ProtocolBase
    {
        public uint unActivityUID = 0;
        public uint unMapXID = 0;
        public int nHealth = 0;
        /// <summary>
        /// Defaults to DateTime.MaxValue rather than the zero DateTime, so an instance that was
        /// never filled holds the largest possible time.
        /// </summary>
        public DateTime dtWake = DateTime.MaxValue;
        /// <summary>
        /// Has no initializer, so it starts at 0. It is packed as a signed 64-bit value.
        /// </summary>
        public long lKillStealerAID;

        public DB_TOWER_BOSS_DATA()
        {
            ID = ProtocolID.DB_TOWER_BOSS_DATA;
        }

        public static DB_TOWER_BOSS_DATA Load(byte[] UnpackData)
        {
            DB_TOWER_BOSS_DATA hReturn = new DB_TOWER_BOSS_DATA();
            hReturn.Unpack(UnpackData);
            return hReturn;
        }

        public static DB_TOWER_BOSS_DATA Load(string p)
        {
            DB_TOWER_BOSS_DATA hReturn = new DB_TOWER_BOSS_DATA();
            hReturn.Parse(p);
            return hReturn;
        }
        
        /// <summary>
        /// Packs the optional ID and the members into a new buffer, and stores it in Data.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if(packID) packer.PackU32((uint)ID);    
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        /// <summary>
        /// The DateTime goes through Pack_datetime and is read back with Get_datetime. Both sides
        /// must keep this position between nHealth and lKillStealerAID.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_uint32(unActivityUID);
            packer.Pack_uint32(unMapXID);
            packer.Pack_int32(nHealth);
            packer.Pack_datetime(dtWake);
            packer.Pack_int64(lKillStealerAID);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if(unpackID) ID = (ProtocolID)Unpacker.GetU32();    
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        /// <summary>
        /// Reads the five fields in the order PackMembers wrote them.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            unActivityUID = Unpacker.Get_uint32();
            unMapXID = Unpacker.Get_uint32();
            nHealth = Unpacker.Get_int32();
            dtWake = Unpacker.Get_datetime();
            lKillStealerAID = Unpacker.Get_int64();
        }

        public override string DefaultToString()
        {
            string hReturn = base.DefaultToString();
            if(hReturn != "") hReturn = "{" + hReturn + "},";
            hReturn += unActivityUID.ToString("x") + ","; 
            hReturn += unMapXID.ToString("x") + ","; 
            hReturn += nHealth.ToString("x") + ","; 
            // The wake time is written with the invariant culture in a fixed pattern, so the text
            // is the same on any machine. The pattern has no fraction of a second, so sub-second
            // precision cannot come back through DefaultParse.
            hReturn += dtWake.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ","; 
            hReturn += lKillStealerAID.ToString("x") + ","; 
            return hReturn;
        }

        /// <summary>
        /// Parses the text form back: ParseTime expects the wake time between the health and
        /// account values, in the same position DefaultToString placed it.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if(p == "") return true;
            if(p[0] == '{')
            {
                string cp = p.Substring(1);
                if(base.DefaultParse(ref cp))
                {
                    int endIndex = cp.IndexOf("},");
                    if(endIndex >= 0) p = cp.Substring(endIndex+2); 
                }
            }


            if(!ParseUInt(ref p, ref unActivityUID)) return false;
            if(!ParseUInt(ref p, ref unMapXID)) return false;
            if(!ParseInt(ref p, ref nHealth)) return false;
            if(!ParseTime(ref p, ref dtWake)) return false;
            if(!ParseLong(ref p, ref lKillStealerAID)) return false;
            return true;
        }
    }

    /// <summary>
    /// A per-player record for one activity and map. It holds nested player, hero and equipment
    /// records and seven counters that GetTypeValue can return by award type.
    /// </summary>
    public class DB_TOWER_PLAYER_DATA : ProtocolBase
    {
        public uint unActivityUID = 0;
        public uint unMapXID = 0;
        public long lAccountID = 0;
        /// <summary>
        /// The nested records are created up front, so DefaultToString can call ToString on them
        /// before any unpacking. Unpacking and parsing replace them with new objects.
        /// </summary>
        public SamplePlayerData dbSamplePlayerData = new SamplePlayerData();
        public DB_HERO_DATA dbSupportedHeroData = new DB_HERO_DATA();
        /// <summary>
        /// Starts with two empty equipment entries. GetArray_ProtocolBase takes no count, so after
        /// unpacking, the array holds however many entries the buffer carried, not this two-entry
        /// default.
        /// </summary>
        public DB_EQUIP_DATA[] dbEquipDatas = new DB_EQUIP_DATA[] { new DB_EQUIP_DATA(), new DB_EQUIP_DATA() };

        /// <summary>
        /// The seven counters are packed, unpacked, printed and parsed in this declaration order.
        /// </summary>
        public int nSupportCost = 0;
        public int nAttackDamage = 0;
        public int nSkillDamage = 0;
        public int nUseSkillTimes = 0;
        public int nChallengeTimes = 0;
        public int nSupportTimes = 0;
        public int nParticipateTimes = 0;
        public DB_TOWER_PLAYER_DATA()
        {
            ID = ProtocolID.DB_TOWER_PLAYER_DATA;
        }

        public static DB_TOWER_PLAYER_DATA Load(byte[] UnpackData)
        {
            DB_TOWER_PLAYER_DATA hReturn = new DB_TOWER_PLAYER_DATA();
            hReturn.Unpack(UnpackData);
            return hReturn;
        }

        public static DB_TOWER_PLAYER_DATA Load(string p)
        {
            DB_TOWER_PLAYER_DATA hReturn = new DB_TOWER_PLAYER_DATA();
            hReturn.Parse(p);
            return hReturn;
        }
        
        /// <summary>
        /// Packs the optional ID and the members into a new buffer, and stores it in Data.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if(packID) packer.PackU32((uint)ID);    
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_uint32(unActivityUID);
            packer.Pack_uint32(unMapXID);
            packer.Pack_int64(lAccountID);
            // The nested records go through PackProtocolBase with the flag false. GetProtocolBase
            // reads them with the same false flag, and the two sides must match.
            packer.PackProtocolBase(dbSamplePlayerData, false);
            packer.PackProtocolBase(dbSupportedHeroData, false);
            packer.PackArray(dbEquipDatas);
            packer.Pack_int32(nSupportCost);
            packer.Pack_int32(nAttackDamage);
            packer.Pack_int32(nSkillDamage);
            packer.Pack_int32(nUseSkillTimes);
            packer.Pack_int32(nChallengeTimes);
            packer.Pack_int32(nSupportTimes);
            packer.Pack_int32(nParticipateTimes);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if(unpackID) ID = (ProtocolID)Unpacker.GetU32();    
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        /// <summary>
        /// Reads the fields in the order PackMembers wrote them. The counters come last, so any
        /// change to the nested records shifts where they are read.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            unActivityUID = Unpacker.Get_uint32();
            unMapXID = Unpacker.Get_uint32();
            lAccountID = Unpacker.Get_int64();
            dbSamplePlayerData = Unpacker.GetProtocolBase<SamplePlayerData>(false);
            dbSupportedHeroData = Unpacker.GetProtocolBase<DB_HERO_DATA>(false);
            dbEquipDatas = Unpacker.GetArray_ProtocolBase<DB_EQUIP_DATA>();
            nSupportCost = Unpacker.Get_int32();
            nAttackDamage = Unpacker.Get_int32();
            nSkillDamage = Unpacker.Get_int32();
            nUseSkillTimes = Unpacker.Get_int32();
            nChallengeTimes = Unpacker.Get_int32();
            nSupportTimes = Unpacker.Get_int32();
            nParticipateTimes = Unpacker.Get_int32();
        }

        public override string DefaultToString()
        {
            string hReturn = base.DefaultToString();
            if(hReturn != "") hReturn = "{" + hReturn + "},";
            hReturn += unActivityUID.ToString("x") + ","; 
            hReturn += unMapXID.ToString("x") + ","; 
            hReturn += lAccountID.ToString("x") + ","; 
            // Each nested record's own text is wrapped in braces, so its internal commas stay
            // grouped. ParseProtocol reads each of these groups back in DefaultParse.
            hReturn += "{" + dbSamplePlayerData.ToString() + "},";
            hReturn += "{" + dbSupportedHeroData.ToString() + "},";
            hReturn += ArrayToString(dbEquipDatas) + ",";
            hReturn += nSupportCost.ToString("x") + ","; 
            hReturn += nAttackDamage.ToString("x") + ","; 
            hReturn += nSkillDamage.ToString("x") + ","; 
            hReturn += nUseSkillTimes.ToString("x") + ","; 
            hReturn += nChallengeTimes.ToString("x") + ","; 
            hReturn += nSupportTimes.ToString("x") + ","; 
            hReturn += nParticipateTimes.ToString("x") + ","; 
            return hReturn;
        }

        /// <summary>
        /// Mirrors DefaultToString field by field: ParseProtocol handles the two braced nested
        /// records, and ParseArray handles the equipment list.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if(p == "") return true;
            if(p[0] == '{')
            {
                string cp = p.Substring(1);
                if(base.DefaultParse(ref cp))
                {
                    int endIndex = cp.IndexOf("},");
                    if(endIndex >= 0) p = cp.Substring(endIndex+2); 
                }
            }


            if(!ParseUInt(ref p, ref unActivityUID)) return false;
            if(!ParseUInt(ref p, ref unMapXID)) return false;
            if(!ParseLong(ref p, ref lAccountID)) return false;
            if(!ParseProtocol<SamplePlayerData>(ref p, out dbSamplePlayerData)) return false;
            if(!ParseProtocol<DB_HERO_DATA>(ref p, out dbSupportedHeroData)) return false;
            if(!ParseArray<DB_EQUIP_DATA>(ref p, out dbEquipDatas)) return false;
            if(!ParseInt(ref p, ref nSupportCost)) return false;
            if(!ParseInt(ref p, ref nAttackDamage)) return false;
            if(!ParseInt(ref p, ref nSkillDamage)) return false;
            if(!ParseInt(ref p, ref nUseSkillTimes)) return false;
            if(!ParseInt(ref p, ref nChallengeTimes)) return false;
            if(!ParseInt(ref p, ref nSupportTimes)) return false;
            if(!ParseInt(ref p, ref nParticipateTimes)) return false;
            return true;
        }

        /// <summary>
        /// Casts the byte to the award type enum; the cast never throws, even for unlisted values.
        /// Each of the seven listed types returns a fixed string-table entry, and any other value
        /// returns an empty string.
        /// </summary>
        public string GetTypeName(byte bType)
        {
            switch ((TELRELIN.GameData._TOWER_BOSS_AWARD_DATA.Type)bType)
            {
                case TELRELIN.GameData._TOWER_BOSS_AWARD_DATA.Type.Damage: return TELRELIN.GameData._STRINGDATA_.GetString(4302);
                case TELRELIN.GameData._TOWER_BOSS_AWARD_DATA.Type.AttackDamage: return TELRELIN.GameData._STRINGDATA_.GetString(4303);
                case TELRELIN.GameData._TOWER_BOSS_AWARD_DATA.Type.SkillDamage: return TELRELIN.GameData._STRINGDATA_.GetString(4304);
                case TELRELIN.GameData._TOWER_BOSS_AWARD_DATA.Type.UseSkillTimes: return TELRELIN.GameData._STRINGDATA_.GetString(4305);
                case TELRELIN.GameData._TOWER_BOSS_AWARD_DATA.Type.ChallengeTimes: return TELRELIN.GameData._STRINGDATA_.GetString(4306);
                case TELRELIN.GameData._TOWER_BOSS_AWARD_DATA.Type.SupportTimes: return TELRELIN.GameData._STRINGDATA_.GetString(4307);
                case TELRELIN.GameData._TOWER_BOSS_AWARD_DATA.Type.ParticipateTimes: return TELRELIN.GameData._STRINGDATA_.GetString(4308);
                default: return "";
            }
        }
        /// <summary>
        /// Uses the same seven cases as GetTypeName and returns the matching counter, or 0 for any
        /// other value. Damage is the sum of the two damage counters: nAttackDamage 1200 plus
        /// nSkillDamage 300 gives 1500.
        /// </summary>
        public int GetTypeValue(byte bType)
        {
            switch ((TELRELIN.GameData._TOWER_BOSS_AWARD_DATA.Type)bType)
            {
                case TELRELIN.GameData._TOWER_BOSS_AWARD_DATA.Type.Damage: return nAttackDamage + nSkillDamage;
                case TELRELIN.GameData._TOWER_BOSS_AWARD_DATA.Type.AttackDamage: return nAttackDamage;
                case TELRELIN.GameData._TOWER_BOSS_AWARD_DATA.Type.SkillDamage: return nSkillDamage;
                case TELRELIN.GameData._TOWER_BOSS_AWARD_DATA.Type.UseSkillTimes: return nUseSkillTimes;
                case TELRELIN.GameData._TOWER_BOSS_AWARD_DATA.Type.ChallengeTimes: return nChallengeTimes;
                case TELRELIN.GameData._TOWER_BOSS_AWARD_DATA.Type.SupportTimes: return nSupportTimes;
                case TELRELIN.GameData._TOWER_BOSS_AWARD_DATA.Type.ParticipateTimes: return nParticipateTimes;
                default: return 0;
            }
        }
    }


    /// <summary>
    /// Has no fields of its own, so its binary body is only the base members, and its text is
    /// either empty or just the braced base part.
    /// </summary>
    public class C2M_GetTowerData : ProtocolBase
    {
        public C2M_GetTowerData()
        {
            ID = ProtocolID.C2M_GetTowerData;
        }

        public static C2M_GetTowerData Load(byte[] UnpackData)
        {
            C2M_GetTowerData hReturn = new C2M_GetTowerData();
            hReturn.Unpack(UnpackData);
            return hReturn;
        }

        public static C2M_GetTowerData Load(string p)
        {
            C2M_GetTowerData hReturn = new C2M_GetTowerData();
            hReturn.Parse(p);
            return hReturn;
        }
        
        /// <summary>
        /// Packs only the optional ID and the base members, since the class adds nothing to the
        /// buffer.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if(packID) packer.PackU32((uint)ID);    
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if(unpackID) ID = (ProtocolID)Unpacker.GetU32();    
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }

        public override string DefaultToString()
        {
            string hReturn = base.DefaultToString();
            if(hReturn != "") hReturn = "{" + hReturn + "},";
            return hReturn;
        }

        /// <summary>
        /// After skipping the optional braced base part, this always returns true, because there
        /// are no own fields left to read.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if(p == "") return true;
            if(p[0] == '{')
            {
                string cp = p.Substring(1);
                if(base.DefaultParse(ref cp))
                {
                    int endIndex = cp.IndexOf("},");
                    if(endIndex >= 0) p = cp.Substring(endIndex+2); 
                }
            }
            return true;
        }
    }
    /// <summary>
    /// Carries only a 64-bit account ID beyond the base members.
    /// </summary>
    public class M2A_GetTowerData : ProtocolBase
    {
        public long lAccountID;
        public M2A_GetTowerData()
        {
            ID = ProtocolID.M2A_GetTowerData;
        }

        public static M2A_GetTowerData Load(byte[] UnpackData)
        {
            M2A_GetTowerData hReturn = new M2A_GetTowerData();
            hReturn.Unpack(UnpackData);
            return hReturn;
        }

        public static M2A_GetTowerData Load(string p)
        {
            M2A_GetTowerData hReturn = new M2A_GetTowerData();
            hReturn.Parse(p);
            return hReturn;
        }
        
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if(packID) packer.PackU32((uint)ID);    
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        /// <summary>
        /// Writes the account ID as a signed 64-bit value after the base members.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(lAccountID);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if(unpackID) ID = (ProtocolID)Unpacker.GetU32();    
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        /// <summary>
        /// Reads the account ID back as a signed 64-bit value after the base members.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lAccountID = Unpacker.Get_int64();
        }

        /// <summary>
        /// The account ID is written in hex, so 4096 becomes "1000,".
        /// </summary>
        public override string DefaultToString()
        {
            string hReturn = base.DefaultToString();
            if(hReturn != "") hReturn = "{" + hReturn + "},";
            hReturn += lAccountID.ToString("x") + ","; 
            return hReturn;
        }

        /// <summary>
        /// Reads the account ID back from the text with ParseLong, after the optional base part.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if(p == "") return true;
            if(p[0] == '{')
            {
                string cp = p.Substring(1);
                if(base.DefaultParse(ref cp))
                {
                    int endIndex = cp.IndexOf("},");
                    if(endIndex >= 0) p = cp.Substring(endIndex+2); 
                }
            }


            if(!ParseLong(ref p, ref lAccountID)) return false;
            return true;
        }
    }
    /// <summary>
    /// Holds an account ID, one boss record and an array of player records. The last two have the
    /// same types as the payload of M2C_GetTowerData.
    /// </summary>
    public class A2M_GetTowerData : ProtocolBase
    {
        public long lAccountID;
        /// <summary>
        /// Starts as a fresh record and an empty array, so a new instance can be packed or printed
        /// at once.
        /// </summary>
        public DB_TOWER_BOSS_DATA dbTowerBossData = new DB_TOWER_BOSS_DATA();
        public DB_TOWER_PLAYER_DATA[] dbTowerPlayerDatas = new DB_TOWER_PLAYER_DATA[0];

        public A2M_GetTowerData()
        {
            ID = ProtocolID.A2M_GetTowerData;
        }

        public static A2M_GetTowerData Load(byte[] UnpackData)
        {
            A2M_GetTowerData hReturn = new A2M_GetTowerData();
            hReturn.Unpack(UnpackData);
            return hReturn;
        }

        public static A2M_GetTowerData Load(string p)
        {
            A2M_GetTowerData hReturn = new A2M_GetTowerData();
            hReturn.Parse(p);
            return hReturn;
        }
        
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if(packID) packer.PackU32((uint)ID);    
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        /// <summary>
        /// Writes the account ID first, then the boss record with the false flag, then the player
        /// array. UnpackMembers must keep this order and this flag.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(lAccountID);
            packer.PackProtocolBase(dbTowerBossData, false);
            packer.PackArray(dbTowerPlayerDatas);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if(unpackID) ID = (ProtocolID)Unpacker.GetU32();    
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        /// <summary>
        /// GetProtocolBase returns a new boss object, which replaces the default one, and the
        /// player array takes its length from the buffer.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lAccountID = Unpacker.Get_int64();
            dbTowerBossData = Unpacker.GetProtocolBase<DB_TOWER_BOSS_DATA>(false);
            dbTowerPlayerDatas = Unpacker.GetArray_ProtocolBase<DB_TOWER_PLAYER_DATA>();
        }

        /// <summary>
        /// The boss record is wrapped in braces, and the player array goes through ArrayToString,
        /// both after the hex account ID.
        /// </summary>
        public override string DefaultToString()
        {
            string hReturn = base.DefaultToString();
            if(hReturn != "") hReturn = "{" + hReturn + "},";
            hReturn += lAccountID.ToString("x") + ","; 
            hReturn += "{" + dbTowerBossData.ToString() + "},";
            hReturn += ArrayToString(dbTowerPlayerDatas) + ",";
            return hReturn;
        }

        /// <summary>
        /// Reads the account ID, the braced boss record, then the player array, and stops with
        /// false at the first part that fails.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if(p == "") return true;
            if(p[0] == '{')
            {
                string cp = p.Substring(1);
                if(base.DefaultParse(ref cp))
                {
                    int endIndex = cp.IndexOf("},");
                    if(endIndex >= 0) p = cp.Substring(endIndex+2); 
                }
            }


            if(!ParseLong(ref p, ref lAccountID)) return false;
            if(!ParseProtocol<DB_TOWER_BOSS_DATA>(ref p, out dbTowerBossData)) return false;
            if(!ParseArray<DB_TOWER_PLAYER_DATA>(ref p, out dbTowerPlayerDatas)) return false;
            return true;
        }
    }
    /// <summary>
    /// Carries the boss record and player array of A2M_GetTowerData without the account ID, in the
    /// same order and with the same false flag for the nested record.
    /// </summary>
    public class M2C_GetTowerData : ProtocolBase
    {
        public DB_TOWER_BOSS_DATA dbTowerBossData = new DB_TOWER_BOSS_DATA();
        public DB_TOWER_PLAYER_DATA[] dbTowerPlayerDatas = new DB_TOWER_PLAYER_DATA[0];
        public M2C_GetTowerData()
        {
            ID = ProtocolID.M2C_GetTowerData;
        }

        public static M2C_GetTowerData Load(byte[] UnpackData)
        {
            M2C_GetTowerData hReturn = new M2C_GetTowerData();
            hReturn.Unpack(UnpackData);
            return hReturn;
        }

        public static M2C_GetTowerData Load(string p)
        {
            M2C_GetTowerData hReturn = new M2C_GetTowerData();
            hReturn.Parse(p);
            return hReturn;
        }
        
        /// <summary>
        /// Packs the optional ID and the members into a new buffer, and stores it in Data.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if(packID) packer.PackU32((uint)ID);    
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.PackProtocolBase(dbTowerBossData, false);
            packer.PackArray(dbTowerPlayerDatas);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if(unpackID) ID = (ProtocolID)Unpacker.GetU32();    
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        /// <summary>
        /// Reads the boss record and then the player array, in the order PackMembers wrote them.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            dbTowerBossData = Unpacker.GetProtocolBase<DB_TOWER_BOSS_DATA>(false);
            dbTowerPlayerDatas = Unpacker.GetArray_ProtocolBase<DB_TOWER_PLAYER_DATA>();
        }

        /// <summary>
        /// The text form is the braced boss record followed by the player array, each ending with a
        /// comma.
        /// </summary>
        public override string DefaultToString()
        {
            string hReturn = base.DefaultToString();
            if(hReturn != "") hReturn = "{" + hReturn + "},";
            hReturn += "{" + dbTowerBossData.ToString() + "},";
            hReturn += ArrayToString(dbTowerPlayerDatas) + ",";
            return hReturn;
        }

        /// <summary>
        /// Reads the braced boss record, then the player array, after the optional braced base
        /// part.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if(p == "") return true;
            if(p[0] == '{')
            {
                string cp = p.Substring(1);
                if(base.DefaultParse(ref cp))
                {
                    int endIndex = cp.IndexOf("},");
                    if(endIndex >= 0) p = cp.Substring(endIndex+2); 
                }
            }


            if(!ParseProtocol<DB_TOWER_BOSS_DATA>(ref p, out dbTowerBossData)) return false;
            if(!ParseArray<DB_TOWER_PLAYER_DATA>(ref p, out dbTowerPlayerDatas)) return false;
            return true;
        }
    }
}
