/*
 * Moves a reward message, one title string plus three arrays of nested records, between its fields
 * and either a binary buffer or comma-separated text. The pack, unpack, text and parse methods
 * each handle the base members first and then these four fields in one fixed order. A field added
 * to one of them must go in the same place in all four.
 */
using System;
using System.Xml.Serialization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    //SC发送的信号称号&卡牌&装备&道具的奖励
    public partial class CategoryAward : ProtocolBase
    {
        public CategoryAward()
        {
            ID = ProtocolID.CategoryAward;
        }

        public static CategoryAward Load(byte[] UnpackData)
        {
            CategoryAward p = new CategoryAward();
            p.Unpack(UnpackData); return p;
        }

        public static CategoryAward Load(string p)
        {
            CategoryAward x = new CategoryAward();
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
            packer.Pack_string(stTitleName);
            // Each array goes through the ProtocolBase[] form of PackArray. UnpackMembers must
            // read them back with GetArray_ProtocolBase of the matching element type, in this same
            // order, or later fields are read from the wrong bytes.
            packer.PackArray((ProtocolBase[])dbHeroDatas);
            packer.PackArray((ProtocolBase[])dbEquipDatas);
            packer.PackArray((ProtocolBase[])dbItemDatas);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            // UnpackedIndex keeps the unpacker's position after the last field, which is how many
            // bytes of UnpackData this message used.
            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            stTitleName = Unpacker.Get_string();
            dbHeroDatas = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
            dbEquipDatas = Unpacker.GetArray_ProtocolBase<DB_EQUIP_DATA>();
            dbItemDatas = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
        }

        public override string DefaultToString()
        {
            // Output is the braced base text if there is any, then the title and each array, each
            // piece ending in a comma. With empty base text and title Gold it begins "Gold,", and
            // a null title adds only ",".
            string str = base.DefaultToString(); if (str != "") str = "{" + str + "},"; str = str + stTitleName + ","; str = str + ProtocolBase.ArrayToString((ProtocolBase[])dbHeroDatas) + ","; str = str + ProtocolBase.ArrayToString((ProtocolBase[])dbEquipDatas) + ","; str = str + ProtocolBase.ArrayToString((ProtocolBase[])dbItemDatas) + ","; return str;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty input returns true and changes nothing. A leading brace sends the rest to the
            // base parser, and p moves past the first "}," only if that parse succeeds. Fields are
            // then read in DefaultToString's order, returning false at the first one that fails
            // and leaving the earlier ones already set.
            if (p != "") { if (p[0] == '{') { string st = p.Substring(1); if (base.DefaultParse(ref st)) { int index = st.IndexOf("},"); if (index >= 0) p = st.Substring(index + 2); } }
                if (!ParseString(ref p, ref stTitleName)) return false;
                if (!ParseArray<DB_HERO_DATA>(ref p, out dbHeroDatas)) return false;
                if (!ParseArray<DB_EQUIP_DATA>(ref p, out dbEquipDatas)) return false;
                if (!ParseArray<DB_ITEM_DATA>(ref p, out dbItemDatas)) return false; } return true;
        }
    };
}
