/*
 * Defines a message with no fields of its own and converts it between an object, a binary buffer
 * built by a packer, and a comma-separated text. Both directions hand any inherited members to the
 * base class. The binary path can also put a 32-bit message ID in front of them.
 */
using TELRELIN.Network.Protocols.GameClient;
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class A2M_DailyReset : ProtocolBase
    {

        public A2M_DailyReset()
        {
            // The constructor fixes the ID, so DefaultPack writes this value whenever packID is
            // true.
            this.ID = ProtocolID.A2M_DailyReset;
        }

        static public A2M_DailyReset Load(byte[] UnpackData)
        {

            A2M_DailyReset Protocal = new A2M_DailyReset();
            Protocal.Unpack(UnpackData);

            return Protocal;
        }

        static public A2M_DailyReset Load(string p)
        {

            A2M_DailyReset Protocal = new A2M_DailyReset();
            Protocal.Parse(p);

            return Protocal;
        }

        public override void DefaultPack(bool packID)
        {

            BinaryPacker packer = new BinaryPacker();

            // The ID prefix is written only on request. The reader must pass the same choice as
            // unpackID, or the leading ID value is read as part of the body.
            if (packID)
                packer.PackU32((uint)this.ID);

            this.PackMembers(ref packer);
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
                this.ID = (ProtocolID)unpacker.GetU32();

            this.UnpackMembers(ref unpacker);

            // Records the unpacker's position after the reads, which covers only the base members
            // plus the ID when it was read.
            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }


        public override string DefaultToString()
        {
            string ret = base.DefaultToString();

            if (ret != "")
            {
                ret = "{" + ret + "},";
            }

            return ret;
        }


        public override bool DefaultParse(ref String p)
        {
            // An empty string parses successfully and leaves the object unchanged.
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
