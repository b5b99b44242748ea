/*
 * Holds an account ID, a guild ID and a search keyword, and converts them to and from a binary
 * buffer and comma-separated text. The fields are those of C2M_GetGuildInfoData with accountID
 * placed in front. Every conversion keeps the order accountID, guildID, keyword after the base
 * members.
 */
using System;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2A_GetGuildInfoData : ProtocolBase
    {
        #region Variables

        public Int64 accountID = 0;
        public Int64 guildID = 0;
        /// <summary>
        /// Empty by default; written to both forms without escaping.
        /// </summary>
        public string keyword = "";

        #endregion Variables

        public M2A_GetGuildInfoData()
        {
            ID = ProtocolID.M2A_GetGuildInfoData;
        }
        public static M2A_GetGuildInfoData Load(byte[] UnpackData)
        {
            M2A_GetGuildInfoData theProtocol = new M2A_GetGuildInfoData();
            theProtocol.Unpack(UnpackData);
            return theProtocol;
        }
        public static M2A_GetGuildInfoData Load(string p)
        {
            M2A_GetGuildInfoData theProtocol = new M2A_GetGuildInfoData();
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
            // The two 64-bit IDs are packed back to back, so swapping them here or in
            // UnpackMembers would silently exchange the values rather than fail.
            packer.Pack_int64(accountID);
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
            accountID = Unpacker.Get_int64();
            guildID = Unpacker.Get_int64();
            keyword = Unpacker.Get_string();
        }
        public override string DefaultToString()
        {
            string p = base.DefaultToString();
            if (p != "")
                p = "{" + p + "},";
            // Both IDs are printed in hexadecimal and the keyword verbatim: accountID 16, guildID
            // 255 and keyword "x" give "10,ff,x,".
            p = p + accountID.ToString("x") + ",";
            p = p + guildID.ToString("x") + ",";
            p = p + keyword + ",";
            return p;
        }
        public override bool DefaultParse(ref string p)
        {
            // An empty string is a successful parse with no change.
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
            // Fields are read in DefaultToString's order, and the first failure returns false.
            if (!ParseLong(ref p, ref accountID))
                return false;
            if (!ParseLong(ref p, ref guildID))
                return false;
            if (!ParseString(ref p, ref keyword))
                return false;

            return true;
        }
        #endregion
    }
}
