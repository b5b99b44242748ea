/*
 * Moves an equipment-collection record between its fields and either a binary buffer or
 * comma-separated text. The record holds two 64-bit IDs, a 32-bit equipment ID, a rank string and
 * a rank byte array. All four conversion methods list these fields in the same order after the
 * base members.
 */
using System;
using System.Xml.Serialization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public partial class DB_COLLECT_EQUIP_DATA : ProtocolBase
    {
        public DB_COLLECT_EQUIP_DATA()
        {
            ID = ProtocolID.DB_COLLECT_EQUIP_DATA;
        }

        public static DB_COLLECT_EQUIP_DATA Load(byte[] UnpackData)
        {
            DB_COLLECT_EQUIP_DATA p = new DB_COLLECT_EQUIP_DATA();
            p.Unpack(UnpackData); return p;
        }

        public static DB_COLLECT_EQUIP_DATA Load(string p)
        {
            DB_COLLECT_EQUIP_DATA x = new DB_COLLECT_EQUIP_DATA();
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
            packer.Pack_int64(lCEID);
            packer.Pack_int64(lAID);
            packer.Pack_uint32(uEquipID);
            // Both the text form sHaveRank and the byte form cHaveRankS are sent, and packing does
            // not convert one into the other. A caller that changed only one should call
            // StrTransHaveRank or BytTransHaveRank first.
            packer.Pack_string(sHaveRank);
            packer.PackArray(cHaveRankS);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lCEID = Unpacker.Get_int64();
            lAID = Unpacker.Get_int64();
            uEquipID = Unpacker.Get_uint32();
            sHaveRank = Unpacker.Get_string();
            // GetArray_byte replaces the default empty array with whatever array was packed.
            cHaveRankS = Unpacker.GetArray_byte();
        }

        public override string DefaultToString()
        {
            // With empty base text, lCEID 26, lAID 1, uEquipID 300 and sHaveRank "1/3" give
            // "1a,1,12c,1/3,", followed by the byte array text.
            string str = base.DefaultToString(); if (str != "") str = "{" + str + "},"; str = str + lCEID.ToString("x") + ","; str = str + lAID.ToString("x") + ","; str = str + uEquipID.ToString("x") + ","; str = str + sHaveRank + ","; str = str + ProtocolBase.ArrayToString(cHaveRankS) + ","; return str;
        }

        public override bool DefaultParse(ref string p)
        {
            // Reads back in the order DefaultToString writes. A failure part way leaves the
            // earlier fields already overwritten.
            if (p != "") { if (p[0] == '{') { string st = p.Substring(1); if (base.DefaultParse(ref st)) { int index = st.IndexOf("},"); if (index >= 0) p = st.Substring(index + 2); } }
                if (!ParseLong(ref p, ref lCEID)) return false;
                if (!ParseLong(ref p, ref lAID)) return false;
                if (!ParseUInt(ref p, ref uEquipID)) return false;
                if (!ParseString(ref p, ref sHaveRank)) return false;
                if (!ParseArray(ref p, out cHaveRankS)) return false; } return true;
        }
    }
}
