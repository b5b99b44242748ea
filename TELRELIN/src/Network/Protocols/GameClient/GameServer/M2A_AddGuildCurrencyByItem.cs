/*
 * Carries an account ID together with an item record that describes a currency change. The message
 * converts to a binary buffer or a comma-separated text form and back. Binary packing writes the
 * base members, then accountID, then the item record, and unpacking reads them back in that same
 * order. A field added to one side must therefore be added to the other at the same spot.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    //通过道具加公会货币(MapServer->AccountServer)
    public class M2A_AddGuildCurrencyByItem : ProtocolBase
    {
        public Int64 accountID;
        public DB_ITEM_DATA dbItemData = new DB_ITEM_DATA();  // 增加的道具数据(货币改动部分)
        public M2A_AddGuildCurrencyByItem()
            : base()
        {
            ID = ProtocolID.M2A_AddGuildCurrencyByItem;
        }

        static public M2A_AddGuildCurrencyByItem Load(byte[] UnpackData)
        {
            M2A_AddGuildCurrencyByItem retval = new M2A_AddGuildCurrencyByItem();
            retval.Unpack(UnpackData);
            return retval;
        }

        static public M2A_AddGuildCurrencyByItem Load(string p)
        {
            M2A_AddGuildCurrencyByItem retval = new M2A_AddGuildCurrencyByItem();
            retval.Parse(p);
            return retval;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((UInt32)(ID));
            // The fields follow the optional ID. A buffer packed with packID true must be unpacked
            // with unpackID true, or every field is read shifted by the ID's width.
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(accountID);
            packer.PackProtocolBase(dbItemData, false);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
                this.ID = (ProtocolID)Unpacker.GetU32();

            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            accountID = Unpacker.Get_int64();
            dbItemData = Unpacker.GetProtocolBase<DB_ITEM_DATA>(false);
        }

        public override string DefaultToString()
        {
            string ret = base.DefaultToString();
            // The base part is wrapped in braces only when it is non-empty, and that leading '{'
            // is the marker DefaultParse looks for.
            if (ret != "") ret = "{" + ret + "},";
            ret = ret + accountID.ToString("x") + ",";
            ret = ret + "{" + dbItemData.ToString() + "},";

            return ret;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    // The base text ends at the first "}," after what base.DefaultParse consumed,
                    // and this message's own fields follow it.
                    int idx = s.IndexOf("},");
                    if (idx >= 0)
                        p = s.Substring(idx + 2);
                }
            }
            if (false == ParseLong(ref p, ref accountID)) return false;
            // Parsing stops at the first field that fails, so earlier fields may already hold
            // parsed values when false is returned.
            if (false == ParseProtocol<DB_ITEM_DATA>(ref p, out dbItemData)) return false;
            return true;
        }

    }
}
