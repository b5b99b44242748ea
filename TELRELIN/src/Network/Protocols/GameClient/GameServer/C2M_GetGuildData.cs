/*
 * A message with no fields of its own: packing writes an optional ID and then only the base
 * members, and parsing reads back only the base block. Its binary form is the protocol ID, when
 * requested, followed by whatever ProtocolBase packs.
 */
using System;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class C2M_GetGuildData : ProtocolBase
    {
        public C2M_GetGuildData()
        {
            ID = ProtocolID.C2M_GetGuildData;
        }
        public static C2M_GetGuildData Load(byte[] UnpackData)
        {
            C2M_GetGuildData theProtocol = new C2M_GetGuildData();
            theProtocol.Unpack(UnpackData);
            return theProtocol;
        }
        public static C2M_GetGuildData Load(string p)
        {
            C2M_GetGuildData theProtocol = new C2M_GetGuildData();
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
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            // UnpackedIndex shows how far the optional ID and the base members took the unpacker.
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }
        public override string DefaultToString()
        {
            string p = base.DefaultToString();
            if (p != "")
                p = "{" + p + "},";
            // When the base produces no text, this returns an empty string, which DefaultParse
            // accepts.
            return p;
        }
        public override bool DefaultParse(ref string p)
        {
            if (p == "")
                return true;

            // Base text arrives as {base}, and only the part after the first "}," is kept. With no
            // fields left to parse, anything after it is ignored, and the method returns true
            // whether or not the base block parses.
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

            return true;
        }
        #endregion
    }
}
