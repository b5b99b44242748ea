/*
 * Declares three message types that share uEventID and a nested DB_MINERAL_WAR_DATA record.
 * M2A_MiningEventFinish adds lAccountID, nMineral and nContribution; A2M_MiningEventFinish adds
 * lAccountID, two Int64 arrays and an array of DB_MINERAL_WAR_DATA; M2C_MiningEventFinish carries
 * the two Int64 arrays. Each class converts to and from a binary buffer and a comma-separated hex
 * string, base members first. Nested records go through PackProtocolBase and GetProtocolBase with
 * false on both sides and are wrapped in braces in text. M2C_MiningEventFinish puts the nested
 * record before uEventID, unlike its field declarations.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2A_MiningEventFinish : ProtocolBase
    {
        public Int64 lAccountID;
		public UInt32 uEventID;
        public Int32 nMineral = 0;
        public Int32 nContribution = 0;
		/// <summary>
		/// Created up front so that DefaultToString, which calls dbMineralWarData.ToString(), does
		/// not throw on a message whose record was never assigned.
		/// </summary>
		public DB_MINERAL_WAR_DATA dbMineralWarData = new DB_MINERAL_WAR_DATA();

        public M2A_MiningEventFinish()
        {
            ID = ProtocolID.M2A_MiningEventFinish;
        }
        //传输字节数组,返回协议,工厂模式
        public static M2A_MiningEventFinish Load(byte[] UnpackData)
        {
            M2A_MiningEventFinish fac = new M2A_MiningEventFinish();
            fac.Unpack(UnpackData);
            return fac;
        }

        //字符串数组,返回协议,工厂模式
        public static M2A_MiningEventFinish Load(string p)
        {
            M2A_MiningEventFinish fac = new M2A_MiningEventFinish();
            fac.Parse(p);
            return fac;
        }

        //按照先ID后成员的顺序打包
        //用于单个协议发送
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID == true)
            {
                // The ID is prepended only when packID is true. DefaultUnpack needs the matching
                // unpackID.
                packer.PackU32((uint)ID);
            }
            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }

        //批量打包协议不打包头
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(lAccountID);
			packer.Pack_uint32(uEventID);
            packer.Pack_int32(nMineral);
            packer.Pack_int32(nContribution);
			// The false passed here pairs with GetProtocolBase(false) in UnpackMembers. Changing
			// it on one side only makes the nested record's bytes read differently from how they
			// were written.
			packer.PackProtocolBase(dbMineralWarData, false);
        }

        //按照先ID后成员的顺序解包
        //用于单个协议接收
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker umpacker = new BinaryUnpacker(UnpackData);
            if (unpackID == true)
            {
                ID = (ProtocolID)umpacker.GetU32();
            }
            UnpackMembers(ref umpacker);
            // UnpackedIndex ends after the nested record, the last thing read.
            this.UnpackedIndex = umpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lAccountID = Unpacker.Get_int64();
			uEventID = Unpacker.Get_uint32();
			nMineral = Unpacker.Get_int32();
			nContribution = Unpacker.Get_int32();
			// The record built by the field initializer is replaced by the one the reader returns.
			dbMineralWarData = Unpacker.GetProtocolBase<DB_MINERAL_WAR_DATA>(false);
        }

        public override string DefaultToString()
        {
            string data = base.DefaultToString();
            if (data != "")
                data = "{" + data + "},";
            data += lAccountID.ToString("x") + ",";
            data += uEventID.ToString("x") + ",";
			data += nMineral.ToString("x") + ",";
			data += nContribution.ToString("x") + ",";
			// The nested record's own text is put inside braces, so its commas stay grouped as one
			// field in the outer list.
			data += "{" + dbMineralWarData.ToString() + "},";
            return data;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty input returns true with every field kept as it was.
            if (p == "") return true;
            if ((p[0] == '{'))
            {
                string temp = p.Substring(1);
                if (base.DefaultParse(ref temp))
                {
                    int FirstDotIndex = temp.IndexOf("},");
                    if (FirstDotIndex >= 0)
                        p = temp.Substring(FirstDotIndex + 2);
                }
            }
            if (!ParseLong(ref p, ref lAccountID)) return false;
            if (!ParseUInt(ref p, ref uEventID)) return false;
            if (!ParseInt(ref p, ref nMineral)) return false;
            if (!ParseInt(ref p, ref nContribution)) return false;
            // Because it is an out argument, dbMineralWarData is replaced by whatever
            // ParseProtocol assigns, even when it returns false.
            if (!ParseProtocol<DB_MINERAL_WAR_DATA>(ref p, out dbMineralWarData)) return false;
            return true;
        }
    }
	
	
	/// <summary>
	/// Carries lAccountID and uEventID, then the two Int64 arrays, then the array of
	/// DB_MINERAL_WAR_DATA, and last a single DB_MINERAL_WAR_DATA.
	/// </summary>
	public class A2M_MiningEventFinish : ProtocolBase
    {
        public Int64 lAccountID;
		public UInt32 uEventID;
		/// <summary>
		/// The arrays start empty rather than null, so a message built and packed without setting
		/// them still has an array to pass to PackArray and ArrayToString.
		/// </summary>
		public Int64[] cityMineralDictionary = new Int64[0];
		public Int64[] cityMineralContribution = new Int64[0];
		public DB_MINERAL_WAR_DATA[] upMineralWarDatas = new DB_MINERAL_WAR_DATA[0];
		public DB_MINERAL_WAR_DATA dbMineralWarData = new DB_MINERAL_WAR_DATA();

        public A2M_MiningEventFinish()
        {
            ID = ProtocolID.A2M_MiningEventFinish ;
        }
        //传输字节数组,返回协议,工厂模式
        public static A2M_MiningEventFinish Load(byte[] UnpackData)
        {
            A2M_MiningEventFinish fac = new A2M_MiningEventFinish();
            fac.Unpack(UnpackData);
            return fac;
        }

        //字符串数组,返回协议,工厂模式
        public static A2M_MiningEventFinish Load(string p)
        {
            A2M_MiningEventFinish fac = new A2M_MiningEventFinish();
            fac.Parse(p);
            return fac;
        }

        //按照先ID后成员的顺序打包
        //用于单个协议发送
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID == true)
            {
                packer.PackU32((uint)ID);
            }
            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }

        //批量打包协议不打包头
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(lAccountID);
			packer.Pack_uint32(uEventID);
			packer.PackArray(cityMineralDictionary);
			packer.PackArray(cityMineralContribution);
			// upMineralWarDatas is packed with PackArray and unpacked with
			// GetArray_ProtocolBase<DB_MINERAL_WAR_DATA>, while the two Int64 arrays use
			// GetArray_int64.
			packer.PackArray(upMineralWarDatas);
			packer.PackProtocolBase(dbMineralWarData, false);
        }

        //按照先ID后成员的顺序解包
        //用于单个协议接收
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker umpacker = new BinaryUnpacker(UnpackData);
            if (unpackID == true)
            {
                ID = (ProtocolID)umpacker.GetU32();
            }
            UnpackMembers(ref umpacker);
            // UnpackedIndex lands after dbMineralWarData.
            this.UnpackedIndex = umpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lAccountID = Unpacker.Get_int64();
			uEventID = Unpacker.Get_uint32();
			// Each array is replaced by a new one from the reader, in the same order as
			// PackMembers: the two Int64 arrays, then the record array.
			cityMineralDictionary = Unpacker.GetArray_int64();
			cityMineralContribution = Unpacker.GetArray_int64();
			upMineralWarDatas = Unpacker.GetArray_ProtocolBase<DB_MINERAL_WAR_DATA>();
			dbMineralWarData = Unpacker.GetProtocolBase<DB_MINERAL_WAR_DATA>(false);
        }

        public override string DefaultToString()
        {
            string data = base.DefaultToString();
            if (data != "")
                data = "{" + data + "},";
            data += lAccountID.ToString("x") + ",";
            data += uEventID.ToString("x") + ",";
			data += ArrayToString(cityMineralDictionary) + ",";
			data += ArrayToString(cityMineralContribution) + ",";
			// ArrayToString produces the text for each array, followed by the comma that separates
			// fields.
			data += ArrayToString(upMineralWarDatas) + ",";
			data += "{" + dbMineralWarData.ToString() + "},";
            return data;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty text succeeds and leaves every field as it is.
            if (p == "") return true;
            if ((p[0] == '{'))
            {
                string temp = p.Substring(1);
                if (base.DefaultParse(ref temp))
                {
                    int FirstDotIndex = temp.IndexOf("},");
                    if (FirstDotIndex >= 0)
                        p = temp.Substring(FirstDotIndex + 2);
                }
            }
            if (!ParseLong(ref p, ref lAccountID)) return false;
            if (!ParseUInt(ref p, ref uEventID)) return false;
            // ParseArray returns its result through out, so each array field is overwritten by the
            // call even if it fails.
            if (!ParseArray(ref p, out cityMineralDictionary)) return false;
            if (!ParseArray(ref p, out cityMineralContribution)) return false;
            if (!ParseArray<DB_MINERAL_WAR_DATA>(ref p, out upMineralWarDatas)) return false;
            if (!ParseProtocol<DB_MINERAL_WAR_DATA>(ref p, out dbMineralWarData)) return false;
            return true;
        }
    }
	
	/// <summary>
	/// Declares uEventID first, but packs, prints and parses dbMineralWarData before it. The wire
	/// and text order is the one in PackMembers, not the field order.
	/// </summary>
	public class M2C_MiningEventFinish : ProtocolBase
    {
		public UInt32 uEventID;
		/// <summary>
		/// Starts as a new instance, so printing a fresh message does not call ToString on null.
		/// </summary>
		public DB_MINERAL_WAR_DATA dbMineralWarData = new DB_MINERAL_WAR_DATA();
		public Int64[] cityMineralDictionary = new Int64[0];
		public Int64[] cityMineralContribution = new Int64[0];

        public M2C_MiningEventFinish()
        {
            ID = ProtocolID.M2C_MiningEventFinish ;
        }
        //传输字节数组,返回协议,工厂模式
        public static M2C_MiningEventFinish Load(byte[] UnpackData)
        {
            M2C_MiningEventFinish fac = new M2C_MiningEventFinish();
            fac.Unpack(UnpackData);
            return fac;
        }

        //字符串数组,返回协议,工厂模式
        public static M2C_MiningEventFinish Load(string p)
        {
            M2C_MiningEventFinish fac = new M2C_MiningEventFinish();
            fac.Parse(p);
            return fac;
        }

        //按照先ID后成员的顺序打包
        //用于单个协议发送
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID == true)
            {
                packer.PackU32((uint)ID);
            }
            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }

        //批量打包协议不打包头
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
			// The nested record is the first member written after the base part, ahead of
			// uEventID. UnpackMembers, DefaultToString and DefaultParse keep the same order.
			packer.PackProtocolBase(dbMineralWarData, false);
			packer.Pack_uint32(uEventID);
			packer.PackArray(cityMineralDictionary);
			packer.PackArray(cityMineralContribution);
        }

        //按照先ID后成员的顺序解包
        //用于单个协议接收
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker umpacker = new BinaryUnpacker(UnpackData);
            if (unpackID == true)
            {
                ID = (ProtocolID)umpacker.GetU32();
            }
            UnpackMembers(ref umpacker);
            // UnpackedIndex ends after cityMineralContribution.
            this.UnpackedIndex = umpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
			// Reading the record first matches PackMembers. Reading uEventID first would take its
			// bytes from the start of the record.
			dbMineralWarData = Unpacker.GetProtocolBase<DB_MINERAL_WAR_DATA>(false);
			uEventID = Unpacker.Get_uint32();
			cityMineralDictionary = Unpacker.GetArray_int64();
			cityMineralContribution = Unpacker.GetArray_int64();
        }

        public override string DefaultToString()
        {
            string data = base.DefaultToString();
            if (data != "")
                data = "{" + data + "},";
            // Braces keep the nested record's fields together as one entry ahead of uEventID.
            data += "{" + dbMineralWarData.ToString() + "},";
            data += uEventID.ToString("x") + ",";
			data += ArrayToString(cityMineralDictionary) + ",";
			data += ArrayToString(cityMineralContribution) + ",";
            return data;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if ((p[0] == '{'))
            {
                string temp = p.Substring(1);
                if (base.DefaultParse(ref temp))
                {
                    int FirstDotIndex = temp.IndexOf("},");
                    if (FirstDotIndex >= 0)
                        p = temp.Substring(FirstDotIndex + 2);
                }
            }
            // Parsing follows the same record-first order as DefaultToString.
            if (!ParseProtocol<DB_MINERAL_WAR_DATA>(ref p, out dbMineralWarData)) return false;
            if (!ParseUInt(ref p, ref uEventID)) return false;
            if (!ParseArray(ref p, out cityMineralDictionary)) return false;
            if (!ParseArray(ref p, out cityMineralContribution)) return false;
            return true;
        }
    }
}
