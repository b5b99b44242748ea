/*
 * Carries a single array of DB_VItem_DATA records after the inherited members. PackMembers appends
 * the array after the base, and UnpackMembers reads it back with GetArray_ProtocolBase. The text
 * form puts the array after the optional bracketed base text.
 */
using TELRELIN.Network.Protocols.GameClient;
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class A2M_RequestCommonVitem : ProtocolBase
    {
        /// <summary>
        /// Starts as an empty array rather than null, so a new message holds zero items.
        /// </summary>
        public DB_VItem_DATA[] Vitems = new DB_VItem_DATA[0]; //公共道具

        public A2M_RequestCommonVitem()
        {
            this.ID = ProtocolID.A2M_RequestCommonVitem;
        }

        static public A2M_RequestCommonVitem Load(byte[] UnpackData)
        {

            A2M_RequestCommonVitem Protocal = new A2M_RequestCommonVitem();
            Protocal.Unpack(UnpackData);

            return Protocal;
        }

        static public A2M_RequestCommonVitem Load(string p)
        {

            A2M_RequestCommonVitem Protocal = new A2M_RequestCommonVitem();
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
            // The array follows the base members, and UnpackMembers must read it at the same
            // position.
            packer.PackArray(Vitems);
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
            // Replaces the array as a whole with what was read, discarding its previous contents.
            Vitems = Unpacker.GetArray_ProtocolBase<DB_VItem_DATA>();
        }


        public override string DefaultToString()
        {
            string ret = base.DefaultToString();

            if (ret != "")
            {
                ret = "{" + ret + "},";
            }
            // The array text is always appended, even when the base text is empty.
            ret += ArrayToString(this.Vitems) + ",";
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
            // Vitems is an out argument, so it is overwritten even when parsing fails and false is
            // returned.
            if (!ParseArray<DB_VItem_DATA>(ref p, out Vitems)) return false;
            return true;
        }
    };
};
