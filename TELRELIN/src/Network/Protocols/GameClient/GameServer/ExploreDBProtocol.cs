/*
 * Record types built on ProtocolBase that use the same round trip as the message classes:
 * DefaultPack and PackMembers write bytes, DefaultUnpack and UnpackMembers read them, and
 * DefaultToString and DefaultParse handle text. Here all of them walk the fields in declaration
 * order. DB_EXPLOREBONUS_DATA holds a player id, an explore id, two timestamps, a byte flag and
 * three more numbers. DB_EXPLORE_DATA holds a delete flag, ids, two hero longs and an EndTime that
 * IsExploreEnd compares against a time the caller supplies. Times go through Pack_datetime in
 * binary and through invariant-culture text in the string form.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    using System;
    using System.Globalization;
    public class DB_EXPLOREBONUS_DATA : ProtocolBase
    {
        public long lPlayerID;
        public uint uExploreID;
        public DateTime StartTime;
        public byte cFlag;
        public DateTime UpdateTime;
        public uint uBuffID;
        public int nNum;
        public int nLocation;

        /// <summary>
        /// START is 0 and the later members count up implicitly, so ING is 1 and FINISH is 2. cFlag
        /// is a plain byte rather than this enum, so comparing them needs a cast, and nothing here
        /// limits cFlag to these three values.
        /// </summary>
        public enum BonusFlag : byte
        {
            START = 0,
            ING,
            FINISH,
        }

        /// <summary>
        /// DateTime.MinValue is also the value of an unassigned DateTime, so these lines state the
        /// starting times rather than change them; in text each prints as '0001/01/01 00:00:00'.
        /// </summary>
        public DB_EXPLOREBONUS_DATA()
        {
            ID = ProtocolID.DB_EXPLOREBONUS_DATA;
            StartTime = System.DateTime.MinValue;
            UpdateTime = System.DateTime.MinValue;
        }
        
        public static DB_EXPLOREBONUS_DATA Load(byte[] UnpackData)
        {
            DB_EXPLOREBONUS_DATA p = new DB_EXPLOREBONUS_DATA();
            p.Unpack(UnpackData);
            return p;
        }
        public static DB_EXPLOREBONUS_DATA Load(string p)
        {
            DB_EXPLOREBONUS_DATA instance = new DB_EXPLOREBONUS_DATA();
            instance.Parse(p);
            return instance;
        }
        
        public override void DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
                p.PackU32((uint)(ID));
            //...Pack Members here...
            PackMembers(ref p);
            Data = p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            packer.Pack_int64(lPlayerID);
            packer.Pack_uint32(uExploreID);
            // The two times sit on either side of cFlag; UnpackMembers reads datetime, byte,
            // datetime in the same positions, and the getters have to match the types written.
            packer.Pack_datetime(StartTime);
            packer.Pack_byte(cFlag);
            packer.Pack_datetime(UpdateTime);
            packer.Pack_uint32(uBuffID);
            packer.Pack_int32(nNum);
            packer.Pack_int32(nLocation);
        }
        
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)(Unpacker.GetU32());
            //...Unpack Members here...
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            // Same sequence as PackMembers: int64, uint32, datetime, byte, datetime, uint32,
            // int32, int32.
            lPlayerID = Unpacker.Get_int64();
            uExploreID = Unpacker.Get_uint32();
            StartTime = Unpacker.Get_datetime();
            cFlag = Unpacker.Get_byte();
            UpdateTime = Unpacker.Get_datetime();
            uBuffID = Unpacker.Get_uint32();
            nNum = Unpacker.Get_int32();
            nLocation = Unpacker.Get_int32();
        }

        public override string DefaultToString()
        {
            string sResult = base.DefaultToString();
            if (sResult != "") sResult = "{" + sResult + "},";
            //...Append members here...
            
            sResult = sResult + lPlayerID.ToString("x") + ",";
            sResult = sResult + uExploreID.ToString("x") + ",";
            // The time text is limited to whole seconds, so sub-second precision is lost in a text
            // round trip but kept in binary. The "/" separator and the digits come from the
            // invariant culture.
            sResult = sResult + StartTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
            // cFlag prints in hex, so the BonusFlag values 0 to 2 appear as the single digits '0',
            // '1' and '2'.
            sResult = sResult + cFlag.ToString("x") + ",";
            sResult = sResult + UpdateTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
            sResult = sResult + uBuffID.ToString("x") + ",";
            sResult = sResult + nNum.ToString("x") + ",";
            sResult = sResult + nLocation.ToString("x") + ",";
            
            return sResult;
        }
        
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string sub = p.Substring(1);
                if (base.DefaultParse(ref sub))
                {
                    int nOpenBrace = sub.IndexOf("},");
                    if(nOpenBrace >= 0)
                        p = sub.Substring(nOpenBrace + 2);
                }
            }
            
           	if (!ParseLong(ref p, ref lPlayerID)) return false;
			if (!ParseUInt(ref p, ref uExploreID)) return false;
			// Each time is read from the text form written in DefaultToString, so both times come
			// back with whole seconds only.
			if (!ParseTime(ref p, ref StartTime)) return false;
			if (!ParseByte(ref p, ref cFlag)) return false;
			if (!ParseTime(ref p, ref UpdateTime)) return false;
			if (!ParseUInt(ref p, ref uBuffID)) return false;
			if (!ParseInt(ref p, ref nNum)) return false;
			if (!ParseInt(ref p, ref nLocation)) return false;
            return true;
        }
    }
    /// <summary>
    /// Explore record: a bDelete flag, login_id, ExploreID, the two hero ids lHero1 and lHero2, and
    /// EndTime, serialized in that order.
    /// </summary>
    public class DB_EXPLORE_DATA : ProtocolBase
    {
        public bool bDelete;
        public long login_id;
        public uint ExploreID;
        public long lHero1;
        public long lHero2;
        public DateTime EndTime;
        public DB_EXPLORE_DATA()
        {
            ID = ProtocolID.DB_EXPLORE_DATA;
            EndTime = System.DateTime.MinValue;
        }
        
        public static DB_EXPLORE_DATA Load(byte[] UnpackData)
        {
            DB_EXPLORE_DATA p = new DB_EXPLORE_DATA();
            p.Unpack(UnpackData);
            return p;
        }
        public static DB_EXPLORE_DATA Load(string p)
        {
            DB_EXPLORE_DATA instance = new DB_EXPLORE_DATA();
            instance.Parse(p);
            return instance;
        }
        
        public override void DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
                p.PackU32((uint)(ID));
            //...Pack Members here...
            PackMembers(ref p);
            Data = p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            // The boolean is the first subclass field, and UnpackMembers reads it first with
            // Get_boolean.
            packer.Pack_boolean(bDelete);
            packer.Pack_int64(login_id);
            packer.Pack_uint32(ExploreID);
            packer.Pack_int64(lHero1);
            packer.Pack_int64(lHero2);
            packer.Pack_datetime(EndTime);
        }
        
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)(Unpacker.GetU32());
            //...Unpack Members here...
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            bDelete = Unpacker.Get_boolean();
            login_id = Unpacker.Get_int64();
            ExploreID = Unpacker.Get_uint32();
            lHero1 = Unpacker.Get_int64();
            lHero2 = Unpacker.Get_int64();
            EndTime = Unpacker.Get_datetime();
        }

        public override string DefaultToString()
        {
            string sResult = base.DefaultToString();
            if (sResult != "") sResult = "{" + sResult + "},";
            //...Append members here...
            
            sResult = (sResult + (( bDelete)?("1,"):("0,")));
            sResult = sResult + login_id.ToString("x") + ",";
            sResult = sResult + ExploreID.ToString("x") + ",";
            sResult = sResult + lHero1.ToString("x") + ",";
            sResult = sResult + lHero2.ToString("x") + ",";
            // Same whole-second invariant-culture format as the bonus record, so a fresh record
            // prints EndTime as '0001/01/01 00:00:00'.
            sResult = sResult + EndTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
            
            return sResult;
        }
        
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string sub = p.Substring(1);
                if (base.DefaultParse(ref sub))
                {
                    int nOpenBrace = sub.IndexOf("},");
                    if(nOpenBrace >= 0)
                        p = sub.Substring(nOpenBrace + 2);
                }
            }
            
			// Fields are parsed in the order DefaultToString writes them, starting with the flag.
			if (!ParseBool(ref p, ref bDelete)) return false;
			if (!ParseLong(ref p, ref login_id)) return false;
			if (!ParseUInt(ref p, ref ExploreID)) return false;
			if (!ParseLong(ref p, ref lHero1)) return false;
			if (!ParseLong(ref p, ref lHero2)) return false;
			if (!ParseTime(ref p, ref EndTime)) return false;
            return true;
        }

        /// <summary>
        /// Returns true once SystemTime has reached EndTime, and equality counts: with EndTime at
        /// 12:00:00, a SystemTime of 12:00:00 is ended and 11:59:59 is not. A fresh record keeps
        /// EndTime at MinValue, so it reports ended for any time. DateTime comparison uses ticks
        /// and ignores Kind, so SystemTime has to be on the same local or UTC basis as EndTime.
        /// </summary>
        public bool IsExploreEnd(DateTime SystemTime)
        {
            if (SystemTime >= EndTime)
                return true;

            return false;
        }
        
    }
}
