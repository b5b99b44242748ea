/*
 * Moves a system-message record, a 64-bit time, two type bytes, a content string and a server
 * byte, between its fields and either a binary buffer or comma-separated text. Each method handles
 * the base members and then these five fields in the same order.
 */
using System;
using System.Xml.Serialization;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.LogServer
{
    public partial class LOGCMD_SYSMSG : ProtocolBase
    {
        public LOGCMD_SYSMSG()
        {
            ID = ProtocolID.LOGCMD_SYSMSG;
        }

        public static LOGCMD_SYSMSG Load(byte[] UnpackData)
        {
            LOGCMD_SYSMSG p = new LOGCMD_SYSMSG();
            p.Unpack(UnpackData); return p;
        }

        public static LOGCMD_SYSMSG Load(string p)
        {
            LOGCMD_SYSMSG x = new LOGCMD_SYSMSG();
            x.Parse(p); return x;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)ID);
            PackMembers(ref packer);
            // Data holds the packed bytes after this call.
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(lLogTime);
            packer.Pack_byte(cServerSender);
            // cSystemMsgType is one byte on the wire, so a SYSTEMMSGTYPE value has to be cast to
            // byte before it is stored here.
            packer.Pack_byte(cSystemMsgType);
            packer.Pack_string(pContent);
            packer.Pack_byte(cServer);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            // UnpackedIndex is left at the end of cServer, the last field read.
            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lLogTime = Unpacker.Get_int64();
            cServerSender = Unpacker.Get_byte();
            cSystemMsgType = Unpacker.Get_byte();
            pContent = Unpacker.Get_string();
            cServer = Unpacker.Get_byte();
        }

        public override string DefaultToString()
        {
            // With empty base text, time 16, sender 1, type 2, content hi and server 3 give
            // "10,1,2,hi,3,".
            string str = base.DefaultToString(); if (str != "") str = "{" + str + "},"; str = str + lLogTime.ToString("x") + ","; str = str + cServerSender.ToString("x") + ","; str = str + cSystemMsgType.ToString("x") + ","; str = str + pContent + ","; str = str + cServer.ToString("x") + ","; return str;
        }

        public override bool DefaultParse(ref string p)
        {
            // An empty string returns true without touching any field. A braced base part is
            // skipped only when the base parser accepts it.
            if (p != "") { if (p[0] == '{') { string st = p.Substring(1); if (base.DefaultParse(ref st)) { int index = st.IndexOf("},"); if (index >= 0) p = st.Substring(index + 2); } }
                if (!ParseLong(ref p, ref lLogTime)) return false;
                if (!ParseByte(ref p, ref cServerSender)) return false;
                if (!ParseByte(ref p, ref cSystemMsgType)) return false;
                if (!ParseString(ref p, ref pContent)) return false;
                if (!ParseByte(ref p, ref cServer)) return false; } return true;
        }
    }
}
