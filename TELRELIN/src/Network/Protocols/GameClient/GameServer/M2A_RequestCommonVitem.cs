/*
 * Defines a body-less request that packs and prints nothing beyond the inherited members. Its
 * binary form is the optional 32-bit ID plus whatever the base writes, and its text form is the
 * bracketed base text or nothing. A2M_RequestCommonVitem, by contrast, appends a DB_VItem_DATA
 * array.
 */
using TELRELIN.Network.Protocols.GameClient;
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2A_RequestCommonVitem : ProtocolBase
    {

        public M2A_RequestCommonVitem()
        {
            this.ID = ProtocolID.M2A_RequestCommonVitem;
        }

        static public M2A_RequestCommonVitem Load(byte[] UnpackData)
        {

            M2A_RequestCommonVitem Protocal = new M2A_RequestCommonVitem();
            Protocal.Unpack(UnpackData);

            return Protocal;
        }

        static public M2A_RequestCommonVitem Load(string p)
        {

            M2A_RequestCommonVitem Protocal = new M2A_RequestCommonVitem();
            Protocal.Parse(p);

            return Protocal;
        }

        public override void DefaultPack(bool packID)
        {

            BinaryPacker packer = new BinaryPacker();

            // Leave packID false only when the receiver already knows the message type and unpacks
            // with unpackID false.
            if (packID)
                packer.PackU32((uint)this.ID);

            this.PackMembers(ref packer);
            Data = packer.GetBuffer();
        }


        public override void PackMembers(ref BinaryPacker packer)
        {

            // Only the base members go into the body. A new field must be added here, in
            // UnpackMembers, in DefaultToString and in DefaultParse, in the same order.
            base.PackMembers(ref packer);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
                this.ID = (ProtocolID)unpacker.GetU32();

            this.UnpackMembers(ref unpacker);

            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }


        public override string DefaultToString()
        {
            string ret = base.DefaultToString();

            // When the base text is empty the whole string is empty, which DefaultParse accepts at
            // once.
            if (ret != "")
            {
                ret = "{" + ret + "},";
            }

            return ret;
        }


        public override bool DefaultParse(ref String p)
        {
            if (p == "")
                return true;

            if (p[0] == '{')
            {
                String str = p.Substring(1);

                if (base.DefaultParse(ref str))
                {
                    int EndIndex = str.IndexOf("},");

                    if (EndIndex >= 0)
                        p = str.Substring(EndIndex + 2);
                }
            }

            return true;
        }
    };
};
