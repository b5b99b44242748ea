/*
 * Carries a guild ID and a keyword string, packed after the base members and read back in the same
 * order; the text form lists them the same way. M2A_GetGuildInfoData in this document holds the
 * same two fields, preceded by an accountID.
 */
using System;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class C2M_GetGuildInfoData : ProtocolBase
    {
        #region Variables

        public Int64 guildID = 0;
        /// <summary>
        /// Defaults to an empty string; it is written into the text form as it is, without quoting
        /// or escaping.
        /// </summary>
        public string keyword = "";

        #endregion Variables

        public C2M_GetGuildInfoData()
        {
            ID = ProtocolID.C2M_GetGuildInfoData;
        }
        public static C2M_GetGuildInfoData Load(byte[] UnpackData)
        {
            C2M_GetGuildInfoData theProtocol = new C2M_GetGuildInfoData();
            theProtocol.Unpack(UnpackData);
            return theProtocol;
        }
        public static C2M_GetGuildInfoData Load(string p)
        {
            C2M_GetGuildInfoData theProtocol = new C2M_GetGuildInfoData();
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
            // guildID goes before keyword; UnpackMembers must read them in that order.
            packer.Pack_int64(guildID);
            packer.Pack_string(keyword);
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
            guildID = Unpacker.Get_int64();
            keyword = Unpacker.Get_string();
        }
        public override string DefaultToString()
        {
            string p = base.DefaultToString();
            if (p != "")
                p = "{" + p + "},";
            // guildID is written in hexadecimal and keyword verbatim, so guildID 26 with keyword
            // "abc" yields "1a,abc,".
            p = p + guildID.ToString("x") + ",";
            p = p + keyword + ",";
            return p;
        }
        public override bool DefaultParse(ref string p)
        {
            // An empty string is treated as nothing to parse and succeeds.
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
            // Each Parse call reads one field; a false from either returns false immediately, and
            // if guildID fails, keyword keeps its old value.
            if (!ParseLong(ref p, ref guildID))
                return false;
            if (!ParseString(ref p, ref keyword))
                return false;

            return true;
        }
        #endregion
    }
}
