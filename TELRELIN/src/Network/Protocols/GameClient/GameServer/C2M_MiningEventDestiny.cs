/*
 * Holds nBtnIndex and uEventID for one message type and moves them between fields, a binary buffer
 * and a hex text form. Each direction handles the base class's part first and then this class's
 * two fields. PackMembers, UnpackMembers, DefaultToString and DefaultParse must all keep nBtnIndex
 * before uEventID, or the two sides stop lining up.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class C2M_MiningEventDestiny : ProtocolBase
    {
        public Int32 nBtnIndex;
		public UInt32 uEventID;

        public C2M_MiningEventDestiny()
        {
            ID = ProtocolID.C2M_MiningEventDestiny;
        }
        //传输字节数组,返回协议,工厂模式
        public static C2M_MiningEventDestiny Load(byte[] UnpackData)
        {
            C2M_MiningEventDestiny fac = new C2M_MiningEventDestiny();
            fac.Unpack(UnpackData);
            return fac;
        }

        //字符串数组,返回协议,工厂模式
        public static C2M_MiningEventDestiny Load(string p)
        {
            C2M_MiningEventDestiny fac = new C2M_MiningEventDestiny();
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
                // The ID is written ahead of the members only when packID is true. The reader must
                // pass the same choice as unpackID to DefaultUnpack, or every field after it is
                // read from the wrong offset.
                packer.PackU32((uint)ID);
            }
            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }

        //批量打包协议不打包头
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int32(nBtnIndex);
			packer.Pack_uint32(uEventID);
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
            // UnpackedIndex keeps the reader's position after the last field, which is where any
            // data that follows this message in the same buffer starts.
            this.UnpackedIndex = umpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            nBtnIndex = Unpacker.Get_int32();
			uEventID = Unpacker.Get_uint32();
        }

        public override string DefaultToString()
        {
            string data = base.DefaultToString();
            if (data != "")
                data = "{" + data + "},";
            // Values print in lowercase hex, each followed by a comma. For example, nBtnIndex 26
            // and uEventID 255 with an empty base part give "1a,ff,", and nBtnIndex -1 prints as
            // "ffffffff".
            data += nBtnIndex.ToString("x") + ",";
            data += uEventID.ToString("x") + ",";
            return data;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty input counts as success and leaves both fields unchanged.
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
            // Fields are read in the order DefaultToString writes them. The first false result
            // stops parsing and leaves the later field untouched.
            if (!ParseInt(ref p, ref nBtnIndex)) return false;
            if (!ParseUInt(ref p, ref uEventID)) return false;
            return true;
        }
    }
}
