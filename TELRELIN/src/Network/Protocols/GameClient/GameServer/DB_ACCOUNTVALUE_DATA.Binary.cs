/*
 * Moves an account record, a 64-bit ID and a string array, between its fields and either a binary
 * buffer or comma-separated text. Each method handles the base members first and then these two
 * fields in the same order.
 */
using System;
using System.Xml.Serialization;


namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public partial class DB_ACCOUNTVALUE_DATA : ProtocolBase
    {

        public DB_ACCOUNTVALUE_DATA()
        {
            ID = ProtocolID.DB_ACCOUNTVALUE_DATA;
        }

        public static DB_ACCOUNTVALUE_DATA Load(byte[] UnpackData)
        {
            DB_ACCOUNTVALUE_DATA p = new DB_ACCOUNTVALUE_DATA();
            p.Unpack(UnpackData); return p;
        }

        public static DB_ACCOUNTVALUE_DATA Load(string p)
        {
            DB_ACCOUNTVALUE_DATA x = new DB_ACCOUNTVALUE_DATA();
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
            // PackArray takes the string array directly, and UnpackMembers reads it back with
            // GetArray_string, so the element type on both sides must stay the same.
            packer.PackArray(CommonVitem);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            // UnpackedIndex is where this message's bytes ended inside UnpackData.
            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lUniqueID = Unpacker.Get_int64();
            CommonVitem = Unpacker.GetArray_string();
        }

        public override string DefaultToString()
        {
            // The ID is written in lowercase hex, so 4096 becomes "1000," and -1 becomes
            // "ffffffffffffffff,". The array text follows with its own trailing comma.
            string str = base.DefaultToString(); if (str != "") str = "{" + str + "},"; str = str + lUniqueID.ToString("x") + ","; str = str + ProtocolBase.ArrayToString(CommonVitem) + ","; return str;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty input is accepted unchanged. Otherwise an optional braced base part is
            // skipped, then the ID and array are read in the order written, failing at the first
            // bad one.
            if (p != "") { if (p[0] == '{') { string st = p.Substring(1); if (base.DefaultParse(ref st)) { int index = st.IndexOf("},"); if (index >= 0) p = st.Substring(index + 2); } }
                if (!ParseLong(ref p, ref lUniqueID)) return false;
                if (!ParseArray(ref p, out CommonVitem)) return false; } return true;
        }
    }
}
