/*
 * Bundles a guild's stored record with its ranking, member count and president name, and converts
 * the set to and from a binary buffer and comma-separated text. A2M_GetGuildInfoData in this
 * document packs arrays of these, so any change to the field order here also changes that
 * message's layout. PackMembers, UnpackMembers, DefaultToString and DefaultParse all walk the
 * fields in the same sequence: nested guild record, ranking, member number, president name.
 */
using System;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class GUILD_INFO_DATA : ProtocolBase
    {
        #region Variables

        /// <summary>
        /// Never null on a new instance; UnpackMembers and DefaultParse replace it with a freshly
        /// read object.
        /// </summary>
        public DB_GUILD_DATA dbGuildData = new DB_GUILD_DATA();
        public int ranking = 0;
        public int memberNumber = 0;
        public string presidentName = "";

        #endregion Variables

        public GUILD_INFO_DATA()
        {
            ID = ProtocolID.GUILD_INFO_DATA;
        }
        public static GUILD_INFO_DATA Load(byte[] UnpackData)
        {
            GUILD_INFO_DATA theProtocol = new GUILD_INFO_DATA();
            theProtocol.Unpack(UnpackData);
            return theProtocol;
        }
        public static GUILD_INFO_DATA Load(string p)
        {
            GUILD_INFO_DATA theProtocol = new GUILD_INFO_DATA();
            theProtocol.Parse(p);
            return theProtocol;
        }
        #region Override Functions

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((UInt32)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // The nested record is packed with the false flag, matching the GetProtocolBase call
            // in UnpackMembers.
            packer.PackProtocolBase(dbGuildData, false);
            packer.Pack_int32(ranking);
            packer.Pack_int32(memberNumber);
            packer.Pack_string(presidentName);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            dbGuildData = Unpacker.GetProtocolBase<DB_GUILD_DATA>(false);
            ranking = Unpacker.Get_int32();
            memberNumber = Unpacker.Get_int32();
            presidentName = Unpacker.Get_string();
        }
        public override string DefaultToString()
        {
            string p = base.DefaultToString();
            if (p != "")
                p = "{" + p + "},";
            // The nested record's own text is wrapped in braces, and the numbers follow in
            // hexadecimal: ranking 3 and memberNumber 20 give "3,14,".
            p = p + "{" + dbGuildData.ToString() + "},";
            p = p + ranking.ToString("x") + ",";
            p = p + memberNumber.ToString("x") + ",";
            // presidentName is appended verbatim, with no quoting.
            p = p + presidentName + ",";
            return p;
        }
        public override bool DefaultParse(ref string p)
        {
            // Empty input succeeds and keeps the current values.
            if (p == "")
                return true;

            if (p[0] == '{')
            {
                string theRemain = p.Substring(1);
                if (base.DefaultParse(ref theRemain))
                {
                    int idx = theRemain.IndexOf("},");
                    if (idx >= 0)
                        p = theRemain.Substring(idx + 2);
                }
            }
            // ParseProtocol assigns dbGuildData through out, so the field is replaced by whatever
            // that call produces, even before the later fields are checked.
            if (!ParseProtocol(ref p, out dbGuildData))
                return false;
            if (!ParseInt(ref p, ref ranking))
                return false;
            if (!ParseInt(ref p, ref memberNumber))
                return false;
            if (!ParseString(ref p, ref presidentName))
                return false;

            return true;
        }
        #endregion
    }
}
