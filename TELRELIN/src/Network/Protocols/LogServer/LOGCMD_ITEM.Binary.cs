/*
 * Moves an item-transfer record of fifteen fields between its fields and either a binary buffer or
 * comma-separated text. The fields are source and target IDs, storages and owner names, the item's
 * unique ID, creation time, type, ID, count, a variable value and a server byte. PackMembers,
 * UnpackMembers, DefaultToString and DefaultParse each list the fields after the base members in
 * one order. Reading goes by position only, so moving or retyping a field in a single method
 * misaligns everything after it.
 */
using System;
using System.Xml.Serialization;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.LogServer
{
    public partial class LOGCMD_ITEM : ProtocolBase
    {
        public LOGCMD_ITEM()
        {
            ID = ProtocolID.LOGCMD_ITEM;
        }

        public static LOGCMD_ITEM Load(byte[] UnpackData)
        {
            LOGCMD_ITEM p = new LOGCMD_ITEM();
            p.Unpack(UnpackData); return p;
        }

        public static LOGCMD_ITEM Load(string p)
        {
            LOGCMD_ITEM x = new LOGCMD_ITEM();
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
            // Source fields come first, then target fields, then the item fields, and the reader
            // follows exactly this order.
            packer.Pack_int64(lFromID);
            packer.Pack_int64(lLogTime);
            // cActionType is a single byte in this record, unlike the 16-bit action type of
            // LOGCMD_ACTION, so the two records' action fields differ in width on the wire.
            packer.Pack_byte(cActionType);
            packer.Pack_byte(cFromStorage);
            packer.Pack_string(pFromOwnerName);
            packer.Pack_int64(lToID);
            packer.Pack_byte(cToStorage);
            packer.Pack_string(pToOwnerName);
            packer.Pack_int64(lItemUniqulID);
            packer.Pack_int64(lCreateTime);
            packer.Pack_byte(cItemType);
            packer.Pack_uint32(uItemID);
            packer.Pack_uint32(uItemCount);
            // nVariableValue is signed 32-bit, while uItemID and uItemCount just before it are
            // unsigned.
            packer.Pack_int32(nVariableValue);
            packer.Pack_byte(cServer);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            // unpackID must match the packID used when packing. Otherwise every field starts four
            // bytes off.
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lFromID = Unpacker.Get_int64();
            lLogTime = Unpacker.Get_int64();
            cActionType = Unpacker.Get_byte();
            cFromStorage = Unpacker.Get_byte();
            pFromOwnerName = Unpacker.Get_string();
            lToID = Unpacker.Get_int64();
            cToStorage = Unpacker.Get_byte();
            pToOwnerName = Unpacker.Get_string();
            lItemUniqulID = Unpacker.Get_int64();
            lCreateTime = Unpacker.Get_int64();
            cItemType = Unpacker.Get_byte();
            uItemID = Unpacker.Get_uint32();
            uItemCount = Unpacker.Get_uint32();
            nVariableValue = Unpacker.Get_int32();
            // cServer is the last field read, and UnpackedIndex below then points just past it.
            cServer = Unpacker.Get_byte();
        }

        public override string DefaultToString()
        {
            // Each number is written in lowercase hex and each name is copied as is, with every
            // value followed by a comma. For example, uItemCount 100 is written "64,", and a null
            // owner name leaves only ",".
            string str = base.DefaultToString(); if (str != "") str = "{" + str + "},"; str = str + lFromID.ToString("x") + ","; str = str + lLogTime.ToString("x") + ","; str = str + cActionType.ToString("x") + ","; str = str + cFromStorage.ToString("x") + ","; str = str + pFromOwnerName + ","; str = str + lToID.ToString("x") + ","; str = str + cToStorage.ToString("x") + ","; str = str + pToOwnerName + ","; str = str + lItemUniqulID.ToString("x") + ","; str = str + lCreateTime.ToString("x") + ","; str = str + cItemType.ToString("x") + ","; str = str + uItemID.ToString("x") + ","; str = str + uItemCount.ToString("x") + ","; str = str + nVariableValue.ToString("x") + ","; str = str + cServer.ToString("x") + ","; return str;
        }

        public override bool DefaultParse(ref string p)
        {
            // Parses the fifteen values in the written order and returns false at the first
            // failure. Fields read before the bad one keep their new values, while the rest keep
            // their old ones.
            if (p != "") { if (p[0] == '{') { string st = p.Substring(1); if (base.DefaultParse(ref st)) { int index = st.IndexOf("},"); if (index >= 0) p = st.Substring(index + 2); } }
                if (!ParseLong(ref p, ref lFromID)) return false;
                if (!ParseLong(ref p, ref lLogTime)) return false;
                if (!ParseByte(ref p, ref cActionType)) return false;
                if (!ParseByte(ref p, ref cFromStorage)) return false;
                if (!ParseString(ref p, ref pFromOwnerName)) return false;
                if (!ParseLong(ref p, ref lToID)) return false;
                if (!ParseByte(ref p, ref cToStorage)) return false;
                if (!ParseString(ref p, ref pToOwnerName)) return false;
                if (!ParseLong(ref p, ref lItemUniqulID)) return false;
                if (!ParseLong(ref p, ref lCreateTime)) return false;
                if (!ParseByte(ref p, ref cItemType)) return false;
                if (!ParseUInt(ref p, ref uItemID)) return false;
                if (!ParseUInt(ref p, ref uItemCount)) return false;
                if (!ParseInt(ref p, ref nVariableValue)) return false;
                if (!ParseByte(ref p, ref cServer)) return false; } return true;
        }
    }
}
