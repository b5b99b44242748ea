/*
 * Carries an account ID, an item UID and an updated guild member record as one protocol message.
 * The message can be turned into a binary buffer or a comma-separated text form and rebuilt from
 * either. The constructor stamps the message ID. PackMembers and UnpackMembers must walk the
 * fields in the same order, and DefaultToString and DefaultParse mirror each other the same way.
 * Load gives a ready object from either form.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    //通过道具加公会货币(AccountServer->MapServer)
    public class A2M_AddGuildCurrencyByItem : ProtocolBase
    {
        public Int64 accountID;
        public Int64 itemUID;
        /// <summary>
        /// Starts as an empty record rather than null, so DefaultToString on a freshly built
        /// message does not hit a null reference.
        /// </summary>
        public DB_GUILD_MEMBER_DATA dbGuildMemberData = new DB_GUILD_MEMBER_DATA(); // 修改后的公会成员数据
        public A2M_AddGuildCurrencyByItem()
            : base()
        {
            // Set here so that DefaultPack, when asked to include the ID, writes this message's
            // own identifier as the leading 32-bit value.
            ID = ProtocolID.A2M_AddGuildCurrencyByItem;
        }

        static public A2M_AddGuildCurrencyByItem Load(byte[] UnpackData)
        {
            A2M_AddGuildCurrencyByItem retval = new A2M_AddGuildCurrencyByItem();
            retval.Unpack(UnpackData);
            return retval;
        }

        static public A2M_AddGuildCurrencyByItem Load(string p)
        {
            A2M_AddGuildCurrencyByItem retval = new A2M_AddGuildCurrencyByItem();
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
            packer.Pack_int64(accountID);
            packer.Pack_int64(itemUID);
            packer.PackProtocolBase(dbGuildMemberData, false);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
                this.ID = (ProtocolID)Unpacker.GetU32();

            UnpackMembers(ref Unpacker);
            // Keeps the reader's final position, which is the number of bytes this message
            // consumed, counting the optional ID.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            accountID = Unpacker.Get_int64();
            itemUID = Unpacker.Get_int64();
            dbGuildMemberData = Unpacker.GetProtocolBase<DB_GUILD_MEMBER_DATA>(false);
        }

        public override string DefaultToString()
        {
            string ret = base.DefaultToString();
            if (ret != "") ret = "{" + ret + "},";
            // Numbers are written in hexadecimal. With accountID 255, itemUID 16 and an empty base
            // part, the output starts "ff,10,{".
            ret = ret + accountID.ToString("x") + ",";
            ret = ret + itemUID.ToString("x") + ",";
            ret = ret + "{" + dbGuildMemberData.ToString() + "},";

            return ret;
        }

        public override bool DefaultParse(ref string p)
        {
            // An empty string counts as success and leaves every field at its current value.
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
            if (false == ParseLong(ref p, ref accountID)) return false;
            if (false == ParseLong(ref p, ref itemUID)) return false;
            if (false == ParseProtocol<DB_GUILD_MEMBER_DATA>(ref p, out dbGuildMemberData)) return false;

            return true;
        }

    }
}
