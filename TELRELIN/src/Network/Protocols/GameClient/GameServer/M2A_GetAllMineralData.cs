/*
 * Declares three message types around mineral data. M2A_GetAllMineralData carries only lAccountID;
 * A2M_GetAllMineralData carries lAccountID, bCityType, nMineral and nPeople; M2C_GetAllMineralData
 * carries the same three values without the account. Each class converts its fields to a binary
 * buffer and a comma-separated hex string and back, base class members first and then its own
 * fields in declaration order. Within each class, the order in PackMembers, UnpackMembers,
 * DefaultToString and DefaultParse has to match, since none of these formats holds field names.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2A_GetAllMineralData : ProtocolBase
    {
        /// <summary>
        /// lAccountID is a signed 64-bit value and the only field this message adds.
        /// </summary>
        public Int64 lAccountID;

        public M2A_GetAllMineralData()
        {
            ID = ProtocolID.M2A_GetAllMineralData;
        }
        //传输字节数组,返回协议,工厂模式
        public static M2A_GetAllMineralData Load(byte[] UnpackData)
        {
            M2A_GetAllMineralData fac = new M2A_GetAllMineralData();
            fac.Unpack(UnpackData);
            return fac;
        }

        //字符串数组,返回协议,工厂模式
        public static M2A_GetAllMineralData Load(string p)
        {
            M2A_GetAllMineralData fac = new M2A_GetAllMineralData();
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
                // The ID is put before the members only when packID is true. DefaultUnpack has to
                // be called with the same choice.
                packer.PackU32((uint)ID);
            }
            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }

        //批量打包协议不打包头
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // Written with Pack_int64, so UnpackMembers must read it back with Get_int64 at the
            // same position.
            packer.Pack_int64(lAccountID);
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
            // UnpackedIndex keeps where the reader stopped, right after lAccountID.
            this.UnpackedIndex = umpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lAccountID = Unpacker.Get_int64();
        }

        public override string DefaultToString()
        {
            string data = base.DefaultToString();
            if (data != "")
                data = "{" + data + "},";
            // For lAccountID 4096 and an empty base part, the text is "1000,".
            data += lAccountID.ToString("x") + ",";
            return data;
        }

        public override bool DefaultParse(ref string p)
        {
            // An empty string returns true and keeps the current lAccountID.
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
            // ParseLong fills lAccountID from the front of p. A false result makes the whole parse
            // fail.
            if (!ParseLong(ref p, ref lAccountID)) return false;
            return true;
        }
    }
	
	
	/// <summary>
	/// Adds bCityType, nMineral and nPeople after the same lAccountID field that
	/// M2A_GetAllMineralData carries, in that order both on the wire and in text.
	/// </summary>
	public class A2M_GetAllMineralData : ProtocolBase
    {
        public Int64 lAccountID;
        public Byte bCityType;
        public Int32 nMineral;
        public Int32 nPeople;

        public A2M_GetAllMineralData()
        {
            ID = ProtocolID.A2M_GetAllMineralData ;
        }
        //传输字节数组,返回协议,工厂模式
        public static A2M_GetAllMineralData Load(byte[] UnpackData)
        {
            A2M_GetAllMineralData fac = new A2M_GetAllMineralData();
            fac.Unpack(UnpackData);
            return fac;
        }

        //字符串数组,返回协议,工厂模式
        public static A2M_GetAllMineralData Load(string p)
        {
            A2M_GetAllMineralData fac = new A2M_GetAllMineralData();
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
            // bCityType is a Byte packed by Pack_byte and read back with Get_byte, so it cannot
            // hold values over 255.
            packer.Pack_byte(bCityType);
            packer.Pack_int32(nMineral);
            packer.Pack_int32(nPeople);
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
            this.UnpackedIndex = umpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lAccountID = Unpacker.Get_int64();
            // Reads mirror PackMembers exactly: lAccountID, bCityType, nMineral, nPeople.
            bCityType = Unpacker.Get_byte();
            nMineral = Unpacker.Get_int32();
            nPeople = Unpacker.Get_int32();
        }

        public override string DefaultToString()
        {
            string data = base.DefaultToString();
            if (data != "")
                data = "{" + data + "},";
            data += lAccountID.ToString("x") + ",";
            // Example: lAccountID 1, bCityType 2, nMineral 300 and nPeople 16 give "1,2,12c,10,"
            // when the base part is empty.
            data += bCityType.ToString("x") + ",";
            data += nMineral.ToString("x") + ",";
            data += nPeople.ToString("x") + ",";
            return data;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty text is a success that leaves all four fields unchanged.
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
            // Each Parse call works on what the previous one left in p. On the first false, the
            // remaining fields keep their old values.
            if (!ParseByte(ref p, ref bCityType)) return false;
            if (!ParseInt(ref p, ref nMineral)) return false;
            if (!ParseInt(ref p, ref nPeople)) return false;
            return true;
        }
    }
	
	/// <summary>
	/// Same bCityType, nMineral and nPeople layout as A2M_GetAllMineralData but without lAccountID,
	/// so its own members start directly with the byte field.
	/// </summary>
	public class M2C_GetAllMineralData : ProtocolBase
    {
        public Byte bCityType;
        public Int32 nMineral;
        public Int32 nPeople;

        public M2C_GetAllMineralData()
        {
            ID = ProtocolID.M2C_GetAllMineralData ;
        }
        //传输字节数组,返回协议,工厂模式
        public static M2C_GetAllMineralData Load(byte[] UnpackData)
        {
            M2C_GetAllMineralData fac = new M2C_GetAllMineralData();
            fac.Unpack(UnpackData);
            return fac;
        }

        //字符串数组,返回协议,工厂模式
        public static M2C_GetAllMineralData Load(string p)
        {
            M2C_GetAllMineralData fac = new M2C_GetAllMineralData();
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
            // The pack order bCityType, nMineral, nPeople must match UnpackMembers and
            // DefaultParse below.
            packer.Pack_byte(bCityType);
            packer.Pack_int32(nMineral);
            packer.Pack_int32(nPeople);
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
            // UnpackedIndex points just past nPeople.
            this.UnpackedIndex = umpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            bCityType = Unpacker.Get_byte();
            nMineral = Unpacker.Get_int32();
            nPeople = Unpacker.Get_int32();
        }

        public override string DefaultToString()
        {
            string data = base.DefaultToString();
            if (data != "")
                data = "{" + data + "},";
            // With bCityType 2, nMineral 300, nPeople 16 and no base text, the output is
            // "2,12c,10,".
            data += bCityType.ToString("x") + ",";
            data += nMineral.ToString("x") + ",";
            data += nPeople.ToString("x") + ",";
            return data;
        }

        public override bool DefaultParse(ref string p)
        {
            // An empty string is accepted without touching the fields.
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
            // The byte field is parsed first here too, keeping the text order the same as the pack
            // order.
            if (!ParseByte(ref p, ref bCityType)) return false;
            if (!ParseInt(ref p, ref nMineral)) return false;
            if (!ParseInt(ref p, ref nPeople)) return false;
            return true;
        }
    }
}
