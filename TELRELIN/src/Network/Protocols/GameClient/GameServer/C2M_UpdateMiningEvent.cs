/*
 * Defines a message with no fields of its own. Its binary payload is just the optional 32-bit ID
 * followed by whatever the base class packs, and its text form is just the braced base text. Each
 * member override adds nothing beyond the base call.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class C2M_UpdateMiningEvent : ProtocolBase
    {
        

        public C2M_UpdateMiningEvent()
        {
            ID = ProtocolID.C2M_UpdateMiningEvent;
        }
        //传输字节数组,返回协议,工厂模式
        public static C2M_UpdateMiningEvent Load(byte[] UnpackData)
        {
            C2M_UpdateMiningEvent fac = new C2M_UpdateMiningEvent();
            fac.Unpack(UnpackData);
            return fac;
        }

        //字符串数组,返回协议,工厂模式
        public static C2M_UpdateMiningEvent Load(string p)
        {
            C2M_UpdateMiningEvent fac = new C2M_UpdateMiningEvent();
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
            // Nothing is added after the base members, so a packed instance holds only what
            // ProtocolBase writes plus any ID.
            base.PackMembers(ref packer);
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
            // UnpackedIndex ends wherever the base members stop.
            this.UnpackedIndex = umpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }

        public override string DefaultToString()
        {
            string data = base.DefaultToString();
            if (data != "")
                data = "{" + data + "},";
            // When the base text is empty, the result is an empty string rather than "{},".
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
            // Returns true on every path, including when base.DefaultParse fails, since there are
            // no fields left to read.
            return true;
        }
    }
}
