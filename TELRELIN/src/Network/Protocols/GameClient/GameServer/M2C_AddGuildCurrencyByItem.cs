/*
 * Bundles an item record that describes a currency change with a guild member record in one
 * protocol message. Both records are nested protocol objects, written one after the other after
 * the base members. The binary form can carry an optional leading message ID. The text form prints
 * each record inside its own braces in the same order, and parsing reads them back in that order.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    //通过道具加公会货币(MapServer->Client)
    public class M2C_AddGuildCurrencyByItem : ProtocolBase
    {
        public DB_ITEM_DATA dbItemData = new DB_ITEM_DATA();  // 增加的道具数据(货币改动部分)
        /// <summary>
        /// Like dbItemData, this field starts non-null, so a message with only one record filled in
        /// can still be printed.
        /// </summary>
        public DB_GUILD_MEMBER_DATA dbGuildMemberData = new DB_GUILD_MEMBER_DATA();
        public M2C_AddGuildCurrencyByItem()
            : base()
        {
            // Fixes the identifier that DefaultPack writes first when packID is true.
            ID = ProtocolID.M2C_AddGuildCurrencyByItem;
        }

        static public M2C_AddGuildCurrencyByItem Load(byte[] UnpackData)
        {
            M2C_AddGuildCurrencyByItem retval = new M2C_AddGuildCurrencyByItem();
            retval.Unpack(UnpackData);
            return retval;
        }

        static public M2C_AddGuildCurrencyByItem Load(string p)
        {
            M2C_AddGuildCurrencyByItem retval = new M2C_AddGuildCurrencyByItem();
            retval.Parse(p);
            return retval;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((UInt32)(ID));
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.PackProtocolBase(dbItemData, false);
            // Order matters here. UnpackMembers reads the item record before the guild member
            // record, so swapping these lines would feed each reader the other's bytes.
            packer.PackProtocolBase(dbGuildMemberData, false);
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
            dbItemData = Unpacker.GetProtocolBase<DB_ITEM_DATA>(false);
            dbGuildMemberData = Unpacker.GetProtocolBase<DB_GUILD_MEMBER_DATA>(false);
        }

        public override string DefaultToString()
        {
            string ret = base.DefaultToString();
            // With base text "a", the output starts "{a}," and DefaultParse later strips exactly
            // that prefix.
            if (ret != "") ret = "{" + ret + "},";
            ret = ret + "{" + dbItemData.ToString() + "},";
            ret = ret + "{" + dbGuildMemberData.ToString() + "},";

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
                    int idx = s.IndexOf("},");
                    if (idx >= 0)
                        p = s.Substring(idx + 2);
                }
            }
            if (false == ParseProtocol<DB_ITEM_DATA>(ref p, out dbItemData)) return false;
            // Fields that were already parsed keep their new values even when a later one fails.
            if (false == ParseProtocol<DB_GUILD_MEMBER_DATA>(ref p, out dbGuildMemberData)) return false;
            return true;
        }

    }
}
