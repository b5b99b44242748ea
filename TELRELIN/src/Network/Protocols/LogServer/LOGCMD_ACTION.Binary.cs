/*
 * Moves an action record between its fields and either a binary buffer or comma-separated text.
 * The record holds login and time values, a 16-bit action type, a name, an array of 64-bit
 * parameters, an argument string and a server byte. Each conversion handles the base members and
 * then these seven fields in one order.
 */
using System;
using System.Xml.Serialization;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.LogServer
{
    public partial class LOGCMD_ACTION : ProtocolBase
    {
        public LOGCMD_ACTION()
        {
            ID = ProtocolID.LOGCMD_ACTION;
        }

        public static LOGCMD_ACTION Load(byte[] UnpackData)
        {
            LOGCMD_ACTION p = new LOGCMD_ACTION();
            p.Unpack(UnpackData); return p;
        }

        public static LOGCMD_ACTION Load(string p)
        {
            LOGCMD_ACTION x = new LOGCMD_ACTION();
            x.Parse(p); return x;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(login_id);
            packer.Pack_int64(lLogTime);
            // cActionType is packed as 16 bits, so UnpackMembers must read it with Get_int16 and
            // the text parser with ParseShort.
            packer.Pack_int16(cActionType);
            packer.Pack_string(pPlayerName);
            // lParam is passed whole to PackArray. On reading, GetArray_int64 replaces the
            // three-slot default with the unpacked array.
            packer.PackArray(lParam);
            packer.Pack_string(pArg);
            packer.Pack_byte(cServer);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            // UnpackedIndex records how far into UnpackData this record reached.
            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            login_id = Unpacker.Get_int64();
            lLogTime = Unpacker.Get_int64();
            cActionType = Unpacker.Get_int16();
            pPlayerName = Unpacker.Get_string();
            lParam = Unpacker.GetArray_int64();
            pArg = Unpacker.Get_string();
            cServer = Unpacker.Get_byte();
        }

        public override string DefaultToString()
        {
            // With empty base text, login_id 255, lLogTime 16, action 2, name abc, argument x and
            // server 1 give "ff,10,2,abc,", then the lParam text, then "x,1,".
            string str = base.DefaultToString(); if (str != "") str = "{" + str + "},"; str = str + login_id.ToString("x") + ","; str = str + lLogTime.ToString("x") + ","; str = str + cActionType.ToString("x") + ","; str = str + pPlayerName + ","; str = str + ProtocolBase.ArrayToString(lParam) + ","; str = str + pArg + ","; str = str + cServer.ToString("x") + ","; return str;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty input succeeds untouched. Otherwise each field is read in DefaultToString's
            // order, and the first failure returns false, leaving earlier fields set.
            if (p != "") { if (p[0] == '{') { string st = p.Substring(1); if (base.DefaultParse(ref st)) { int index = st.IndexOf("},"); if (index >= 0) p = st.Substring(index + 2); } }
                if (!ParseLong(ref p, ref login_id)) return false;
                if (!ParseLong(ref p, ref lLogTime)) return false;
                if (!ParseShort(ref p, ref cActionType)) return false;
                if (!ParseString(ref p, ref pPlayerName)) return false;
                if (!ParseArray(ref p, out lParam)) return false;
                if (!ParseString(ref p, ref pArg)) return false;
                if (!ParseByte(ref p, ref cServer)) return false; } return true;
        }
    }
}
