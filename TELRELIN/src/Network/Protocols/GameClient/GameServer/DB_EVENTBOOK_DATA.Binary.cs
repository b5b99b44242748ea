/*
 * Moves a record of two 64-bit IDs and a 32-bit value uXID between its fields and either a binary
 * buffer or comma-separated text. Each method handles the base members and then lEID, lAID and
 * uXID in that order.
 */
using System;
using System.Xml.Serialization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public partial class DB_EVENTBOOK_DATA : ProtocolBase
    {
        public DB_EVENTBOOK_DATA()
        {
            ID = ProtocolID.DB_EVENTBOOK_DATA;
        }

        public static DB_EVENTBOOK_DATA Load(byte[] UnpackData)
        {
            DB_EVENTBOOK_DATA p = new DB_EVENTBOOK_DATA();
            p.Unpack(UnpackData); return p;
        }

        public static DB_EVENTBOOK_DATA Load(string p)
        {
            DB_EVENTBOOK_DATA x = new DB_EVENTBOOK_DATA();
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
            packer.Pack_int64(lEID);
            packer.Pack_int64(lAID);
            // uXID is four bytes on the wire and is read back with Get_uint32. Changing its type
            // means changing UnpackMembers and the uint parser together.
            packer.Pack_uint32(uXID);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            // UnpackedIndex marks the end of this message's bytes in UnpackData.
            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lEID = Unpacker.Get_int64();
            lAID = Unpacker.Get_int64();
            uXID = Unpacker.Get_uint32();
        }

        public override string DefaultToString()
        {
            // Numbers are written in lowercase hex, so lEID 4096, lAID 1 and uXID 3 give
            // "1000,1,3," when the base text is empty.
            string str = base.DefaultToString(); if (str != "") str = "{" + str + "},"; str = str + lEID.ToString("x") + ","; str = str + lAID.ToString("x") + ","; str = str + uXID.ToString("x") + ","; return str;
        }

        public override bool DefaultParse(ref string p)
        {
            // After an optional braced base part is skipped, fields are read in the order written.
            // The first failure returns false, with earlier fields already set.
            if (p != "") { if (p[0] == '{') { string st = p.Substring(1); if (base.DefaultParse(ref st)) { int index = st.IndexOf("},"); if (index >= 0) p = st.Substring(index + 2); } }
                if (!ParseLong(ref p, ref lEID)) return false;
                if (!ParseLong(ref p, ref lAID)) return false;
                if (!ParseUInt(ref p, ref uXID)) return false; } return true;
        }
    }
}
