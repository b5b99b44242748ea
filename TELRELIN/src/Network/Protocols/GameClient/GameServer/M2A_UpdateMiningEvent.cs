/*
 * Declares three message types that carry a nested DB_MINERAL_WAR_DATA record.
 * M2A_UpdateMiningEvent and A2M_UpdateMiningEvent have the same members in the same order,
 * lAccountID then the record, and differ only in the ID their constructors set.
 * M2C_UpdateMiningEvent carries the record alone. Each converts to and from a binary buffer and a
 * comma-separated hex string, base members first, with the record packed and unpacked through
 * PackProtocolBase and GetProtocolBase using false on both sides and printed inside braces.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2A_UpdateMiningEvent : ProtocolBase
    {
        public Int64 lAccountID;
		/// <summary>
		/// Created with the message, so DefaultToString has an object to call ToString on until
		/// unpacking or parsing replaces it.
		/// </summary>
		public DB_MINERAL_WAR_DATA dbMineralWarData = new DB_MINERAL_WAR_DATA();

        public M2A_UpdateMiningEvent()
        {
            ID = ProtocolID.M2A_UpdateMiningEvent;
        }
        //传输字节数组,返回协议,工厂模式
        public static M2A_UpdateMiningEvent Load(byte[] UnpackData)
        {
            M2A_UpdateMiningEvent fac = new M2A_UpdateMiningEvent();
            fac.Unpack(UnpackData);
            return fac;
        }

        //字符串数组,返回协议,工厂模式
        public static M2A_UpdateMiningEvent Load(string p)
        {
            M2A_UpdateMiningEvent fac = new M2A_UpdateMiningEvent();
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
                // The ID is written only when packID is true. The reader must pass the same value
                // as unpackID.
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
			// The false flag must match the GetProtocolBase(false) call in UnpackMembers for the
			// record's bytes to read back as written.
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
            // UnpackedIndex marks the position after the nested record.
            this.UnpackedIndex = umpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lAccountID = Unpacker.Get_int64();
			// The reader returns a new record that replaces the one from the field initializer.
			dbMineralWarData = Unpacker.GetProtocolBase<DB_MINERAL_WAR_DATA>(false);
        }

        public override string DefaultToString()
        {
            string data = base.DefaultToString();
            if (data != "")
                data = "{" + data + "},";
            data += lAccountID.ToString("x") + ",";
            // For lAccountID 255 the text begins "ff,", and the record's own text follows inside
            // braces, ending with "},".
            data += "{" + dbMineralWarData.ToString() + "},";
            return data;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty input succeeds and leaves lAccountID and the record unchanged.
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
            // dbMineralWarData is an out argument, so ParseProtocol replaces it even when it
            // returns false.
            if (!ParseProtocol<DB_MINERAL_WAR_DATA>(ref p, out dbMineralWarData)) return false;
            return true;
        }
    }
	
	/// <summary>
	/// Same layout as M2A_UpdateMiningEvent, lAccountID then the record, with only the
	/// constructor's ID differing. A change to one class's member order has to be made to both for
	/// them to keep the same layout.
	/// </summary>
	public class A2M_UpdateMiningEvent : ProtocolBase
    {
        public Int64 lAccountID;
		public DB_MINERAL_WAR_DATA dbMineralWarData = new DB_MINERAL_WAR_DATA();


        public A2M_UpdateMiningEvent()
        {
            ID = ProtocolID.A2M_UpdateMiningEvent ;
        }
        //传输字节数组,返回协议,工厂模式
        public static A2M_UpdateMiningEvent Load(byte[] UnpackData)
        {
            A2M_UpdateMiningEvent fac = new A2M_UpdateMiningEvent();
            fac.Unpack(UnpackData);
            return fac;
        }

        //字符串数组,返回协议,工厂模式
        public static A2M_UpdateMiningEvent Load(string p)
        {
            A2M_UpdateMiningEvent fac = new A2M_UpdateMiningEvent();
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
                // Only with packID true does the ID precede the members.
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
			// Pairs with GetProtocolBase(false) in UnpackMembers. The flag has to stay the same on
			// both sides.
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
            // UnpackedIndex ends after the nested record.
            this.UnpackedIndex = umpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lAccountID = Unpacker.Get_int64();
			// Read in PackMembers order: lAccountID, then the record.
			dbMineralWarData = Unpacker.GetProtocolBase<DB_MINERAL_WAR_DATA>(false);
        }

        public override string DefaultToString()
        {
            string data = base.DefaultToString();
            if (data != "")
                data = "{" + data + "},";
            data += lAccountID.ToString("x") + ",";
            // The record's text is wrapped in braces, so its commas stay grouped as one field.
            data += "{" + dbMineralWarData.ToString() + "},";
            return data;
        }

        public override bool DefaultParse(ref string p)
        {
            // An empty string is a success with no field changed.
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
            // ParseProtocol assigns dbMineralWarData through out, so the old record is gone even
            // on failure.
            if (!ParseProtocol<DB_MINERAL_WAR_DATA>(ref p, out dbMineralWarData)) return false;
            return true;
        }
    }
	
	/// <summary>
	/// Holds only the nested record, so its members are the base part followed directly by
	/// DB_MINERAL_WAR_DATA.
	/// </summary>
	public class M2C_UpdateMiningEvent : ProtocolBase
    {
		public DB_MINERAL_WAR_DATA dbMineralWarData = new DB_MINERAL_WAR_DATA();

        public M2C_UpdateMiningEvent()
        {
            ID = ProtocolID.M2C_UpdateMiningEvent ;
        }
        //传输字节数组,返回协议,工厂模式
        public static M2C_UpdateMiningEvent Load(byte[] UnpackData)
        {
            M2C_UpdateMiningEvent fac = new M2C_UpdateMiningEvent();
            fac.Unpack(UnpackData);
            return fac;
        }

        //字符串数组,返回协议,工厂模式
        public static M2C_UpdateMiningEvent Load(string p)
        {
            M2C_UpdateMiningEvent fac = new M2C_UpdateMiningEvent();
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
			// Uses the same false flag as the other two types and as GetProtocolBase(false) below.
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
            this.UnpackedIndex = umpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
			// The record is the only member read after the base part, so UnpackedIndex ends right
			// after it.
			dbMineralWarData = Unpacker.GetProtocolBase<DB_MINERAL_WAR_DATA>(false);
        }

        public override string DefaultToString()
        {
            string data = base.DefaultToString();
            if (data != "")
                data = "{" + data + "},";
            // With an empty base part, the output is just the record's text between "{" and "},".
            data += "{" + dbMineralWarData.ToString() + "},";
            return data;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty input returns true and keeps the current record.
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
            // The record is the only field parsed, and it is replaced through out even if
            // ParseProtocol returns false.
            if (!ParseProtocol<DB_MINERAL_WAR_DATA>(ref p, out dbMineralWarData)) return false;
            return true;
        }
    }
}
