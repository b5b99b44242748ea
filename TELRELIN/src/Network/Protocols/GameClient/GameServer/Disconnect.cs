/*
 * Carries one 64-bit account number after the inherited members: as an int64 in binary, and as
 * lowercase hex followed by a comma in text. Load builds an instance from bytes or text by calling
 * Unpack or Parse on a new object.
 */
using TELRELIN.Network.Protocols.GameClient;
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class Disconnect : ProtocolBase
    {
        /// <summary>
        /// Holds 0 until it is set or unpacked.
        /// </summary>
        public Int64 lAccountID;
        public Disconnect()
        {
            this.ID = ProtocolID.Disconnect;
        }

        static public Disconnect Load(byte[] UnpackData)
        {

            Disconnect Protocal = new Disconnect();
            Protocal.Unpack(UnpackData);

            return Protocal;
        }

        static public Disconnect Load(string p)
        {

            Disconnect Protocal = new Disconnect();
            Protocal.Parse(p);

            return Protocal;
        }

        public override void DefaultPack(bool packID)
        {

            BinaryPacker packer = new BinaryPacker();

            if (packID)
                packer.PackU32((uint)this.ID);

            this.PackMembers(ref packer);
            Data = packer.GetBuffer();
        }


        public override void PackMembers(ref BinaryPacker packer)
        {

            base.PackMembers(ref packer);
            // The account number is the only field after the base members, so its position must
            // match the read in UnpackMembers.
            packer.Pack_int64(lAccountID);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
                this.ID = (ProtocolID)unpacker.GetU32();

            this.UnpackMembers(ref unpacker);

            // Set after all reads, so it reflects the ID, the base members and the account number
            // together.
            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lAccountID = Unpacker.Get_int64();
        }


        public override string DefaultToString()
        {
            string ret = base.DefaultToString();

            if (ret != "")
            {
                ret = "{" + ret + "},";
            }
            // For example, lAccountID = 4096 prints as "1000,".
            ret += this.lAccountID.ToString("x") + ",";
            return ret;
        }


        public override bool DefaultParse(ref String p)
        {
            if (p == "")
                return true;

            // Only a leading '{' marks base text. A string that starts with the number text goes
            // straight to ParseLong.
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
            // A failure from ParseLong is passed up as false.
            if (!ParseLong(ref p, ref lAccountID)) return false;
            return true;
        }
    };
};
