/*
 * Carries nBtnIndex, uEventID and nFlag for one message type, converting them to and from a binary
 * buffer and a comma-separated hex string. Every path handles the base class's members first and
 * then the three fields in one fixed order: nBtnIndex, uEventID, nFlag. Adding or moving a field
 * therefore means changing PackMembers, UnpackMembers, DefaultToString and DefaultParse together.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class C2M_MiningEventFinish : ProtocolBase
    {
        public Int32 nBtnIndex;
		public UInt32 uEventID;
		public Int32 nFlag;

        public C2M_MiningEventFinish()
        {
            ID = ProtocolID.C2M_MiningEventFinish;
        }
        //传输字节数组,返回协议,工厂模式
        public static C2M_MiningEventFinish Load(byte[] UnpackData)
        {
            C2M_MiningEventFinish fac = new C2M_MiningEventFinish();
            fac.Unpack(UnpackData);
            return fac;
        }

        //字符串数组,返回协议,工厂模式
        public static C2M_MiningEventFinish Load(string p)
        {
            C2M_MiningEventFinish fac = new C2M_MiningEventFinish();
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
                // Writing the ID is optional here, so sender and receiver must agree on packID and
                // unpackID. A mismatch makes nBtnIndex read from where the ID sits.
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
			packer.Pack_int32(nFlag);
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
            // The position after nFlag is stored, so code holding the same buffer knows where this
            // message's bytes end.
            this.UnpackedIndex = umpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            nBtnIndex = Unpacker.Get_int32();
			uEventID = Unpacker.Get_uint32();
			nFlag = Unpacker.Get_int32();
        }

        public override string DefaultToString()
        {
            string data = base.DefaultToString();
            if (data != "")
                data = "{" + data + "},";
            data += nBtnIndex.ToString("x") + ",";
            data += uEventID.ToString("x") + ",";
            // nFlag 1 prints as "1,", while -1 prints as "ffffffff,", because ToString("x") on a
            // negative Int32 gives its two's-complement bits.
            data += nFlag.ToString("x") + ",";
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
                    // After the base parse consumes its part of temp, p restarts two characters
                    // past the first "}," found. This skips the closing brace and comma that
                    // DefaultToString put around the base text.
                    int FirstDotIndex = temp.IndexOf("},");
                    if (FirstDotIndex >= 0)
                        p = temp.Substring(FirstDotIndex + 2);
                }
            }
            if (!ParseInt(ref p, ref nBtnIndex)) return false;
            if (!ParseUInt(ref p, ref uEventID)) return false;
            // Parsing stops at the first field that fails, so a bad nFlag still leaves the new
            // nBtnIndex and uEventID in place.
            if (!ParseInt(ref p, ref nFlag)) return false;
            return true;
        }
    }
	
	

}
