/*
 * Carries an account ID together with an array of GUILD_INFO_DATA entries, and converts them to
 * and from a binary buffer and comma-separated text. PackMembers and UnpackMembers handle
 * accountID and then the array, after the base members, and DefaultToString and DefaultParse keep
 * the same order. Each array element is a GUILD_INFO_DATA from this document, so that class's own
 * field order shapes the bytes and text nested here.
 */
using System;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class A2M_GetGuildInfoData : ProtocolBase
    {
        #region Variables

        public Int64 accountID = 0;
        /// <summary>
        /// Starts as an empty array rather than null; UnpackMembers and DefaultParse replace it
        /// with a newly read array.
        /// </summary>
        public GUILD_INFO_DATA[] guildInfoDatas = new GUILD_INFO_DATA[0];

        #endregion Variables

        public A2M_GetGuildInfoData()
        {
            ID = ProtocolID.A2M_GetGuildInfoData;
        }
        public static A2M_GetGuildInfoData Load(byte[] UnpackData)
        {
            A2M_GetGuildInfoData theProtocol = new A2M_GetGuildInfoData();
            theProtocol.Unpack(UnpackData);
            return theProtocol;
        }
        public static A2M_GetGuildInfoData Load(string p)
        {
            A2M_GetGuildInfoData theProtocol = new A2M_GetGuildInfoData();
            theProtocol.Parse(p);
            return theProtocol;
        }
        #region Override Functions

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            // The ID prefix is optional; packing and unpacking must agree on it, or accountID is
            // read from the ID's bytes.
            if (packID)
                packer.PackU32((UInt32)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(accountID);
            packer.PackArray(guildInfoDatas);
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
            guildInfoDatas = Unpacker.GetArray_ProtocolBase<GUILD_INFO_DATA>();
        }
        public override string DefaultToString()
        {
            string p = base.DefaultToString();
            if (p != "")
                p = "{" + p + "},";
            // accountID is written in hexadecimal, so 4096 becomes "1000,".
            p = p + accountID.ToString("x") + ",";
            p = p + ArrayToString(guildInfoDatas) + ",";
            return p;
        }
        public override bool DefaultParse(ref string p)
        {
            // Empty text counts as a successful parse and changes nothing.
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
            // accountID is read before the array, matching DefaultToString; parsing stops with
            // false at the first field that fails.
            if (!ParseLong(ref p, ref accountID))
                return false;
            if (!ParseArray(ref p, out guildInfoDatas))
                return false;

            return true;
        }
        #endregion
    }
}
