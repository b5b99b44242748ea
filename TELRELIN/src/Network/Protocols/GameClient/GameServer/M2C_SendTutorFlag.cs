/*
 * Carries one 64-bit flag word after the inherited members. It uses the same int64 binary layout
 * and hex text as C2M_SendTutorFlag's uAddTutorFlag, so bits from C2M_SendTutorFlag.TUTOR_FLAG can
 * be stored in it by casting.
 */
using TELRELIN.Network.Protocols.GameClient;
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_SendTutorFlag : ProtocolBase
    {
        /// <summary>
        /// Hex printing shows the set bits directly: 0x4000001ff prints as "4000001ff,".
        /// </summary>
        public long uTutorFlag;

        public M2C_SendTutorFlag()
        {
            this.ID = ProtocolID.M2C_SendTutorFlag;
        }

        static public M2C_SendTutorFlag Load(byte[] UnpackData)
        {

            M2C_SendTutorFlag Protocal = new M2C_SendTutorFlag();
            Protocal.Unpack(UnpackData);

            return Protocal;
        }

        static public M2C_SendTutorFlag Load(string p)
        {

            M2C_SendTutorFlag Protocal = new M2C_SendTutorFlag();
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
            // Packed as int64 directly after the base members, and UnpackMembers reads it with
            // Get_int64 at the same point.
            packer.Pack_int64(uTutorFlag);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
                this.ID = (ProtocolID)unpacker.GetU32();

            this.UnpackMembers(ref unpacker);

            // UnpackedIndex ends just past the flag value.
            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            uTutorFlag = Unpacker.Get_int64();
        }


        public override string DefaultToString()
        {
            string ret = base.DefaultToString();

            if (ret != "")
            {
                ret = "{" + ret + "},";
            }
            ret += this.uTutorFlag.ToString("x") + ",";
            return ret;
        }


        public override bool DefaultParse(ref String p)
        {
            if (p == "")
                return true;

            // Text that starts with '{' is treated as base text and skipped up to the first '},',
            // so ParseLong starts at the flag.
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
            // A failed read of the flag makes the whole parse return false.
            if (!ParseLong(ref p, ref uTutorFlag)) return false;
            return true;
        }
    };
};
