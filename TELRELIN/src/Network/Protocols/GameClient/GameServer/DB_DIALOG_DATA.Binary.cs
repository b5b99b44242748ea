/*
 * Moves a record of two 64-bit IDs and one 32-bit table ID between its fields and either a binary
 * buffer or comma-separated text. Each conversion handles the base members and then these fields
 * in one order.
 */
using System;
using System.Xml.Serialization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public partial class DB_DIALOG_DATA : ProtocolBase
    {
        public DB_DIALOG_DATA()
        {
            ID = ProtocolID.DB_DIALOG_DATA;
        }

        public static DB_DIALOG_DATA Load(byte[] UnpackData)
        {
            DB_DIALOG_DATA p = new DB_DIALOG_DATA();
            p.Unpack(UnpackData); return p;
        }

        public static DB_DIALOG_DATA Load(string p)
        {
            DB_DIALOG_DATA x = new DB_DIALOG_DATA();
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
            packer.Pack_int64(lUniqueID);
            packer.Pack_int64(lAccountID);
            packer.Pack_uint32(unXmlID);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            // unpackID must be true only when the sender packed the ID. A mismatch shifts every
            // later field by four bytes.
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lUniqueID = Unpacker.Get_int64();
            lAccountID = Unpacker.Get_int64();
            // Reads in the order PackMembers writes: unique ID, account ID, then the 32-bit table
            // ID.
            unXmlID = Unpacker.Get_uint32();
        }

        public override string DefaultToString()
        {
            // With empty base text, IDs 255 and 16 and table ID 10 give "ff,10,a,".
            string str = base.DefaultToString(); if (str != "") str = "{" + str + "},"; str = str + lUniqueID.ToString("x") + ","; str = str + lAccountID.ToString("x") + ","; str = str + unXmlID.ToString("x") + ","; return str;
        }

        public override bool DefaultParse(ref string p)
        {
            // Parsing stops with false at the first field that fails, keeping any earlier field it
            // already set. Empty input returns true.
            if (p != "") { if (p[0] == '{') { string st = p.Substring(1); if (base.DefaultParse(ref st)) { int index = st.IndexOf("},"); if (index >= 0) p = st.Substring(index + 2); } }
                if (!ParseLong(ref p, ref lUniqueID)) return false;
                if (!ParseLong(ref p, ref lAccountID)) return false;
                if (!ParseUInt(ref p, ref unXmlID)) return false; } return true;
        }
    }
}
