/*
 * Carries only an account ID, packed after the base members and listed after the base text. Its
 * binary form is the optional protocol ID, then the base members, then accountID.
 */
using System;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2A_GetGuildData : ProtocolBase
    {
        #region Variables

        /// <summary>
        /// Zero by default; nothing in this class checks the value.
        /// </summary>
        public Int64 accountID = 0;

        #endregion Variables

        public M2A_GetGuildData()
        {
            ID = ProtocolID.M2A_GetGuildData;
        }
        public static M2A_GetGuildData Load(byte[] UnpackData)
        {
            M2A_GetGuildData theProtocol = new M2A_GetGuildData();
            theProtocol.Unpack(UnpackData);
            return theProtocol;
        }
        public static M2A_GetGuildData Load(string p)
        {
            M2A_GetGuildData theProtocol = new M2A_GetGuildData();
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
            // The only field this class adds; UnpackMembers reads it back at the same position.
            packer.Pack_int64(accountID);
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
        }
        public override string DefaultToString()
        {
            string p = base.DefaultToString();
            if (p != "")
                p = "{" + p + "},";
            // accountID is printed in lowercase hexadecimal, so 1000 becomes "3e8,".
            p = p + accountID.ToString("x") + ",";
            return p;
        }
        public override bool DefaultParse(ref string p)
        {
            // Empty text parses successfully and leaves accountID as it was.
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
            // accountID is the only value read after the base block; nothing after it is examined.
            if (!ParseLong(ref p, ref accountID))
                return false;

            return true;
        }
        #endregion
    }
}
