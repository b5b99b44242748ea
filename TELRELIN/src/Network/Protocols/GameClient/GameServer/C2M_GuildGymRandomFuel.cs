/*
 * Message type with no fields of its own. It sets its protocol ID and passes packing, unpacking,
 * printing and parsing straight through to the base class. Its binary form is the optional ID
 * followed by whatever the base writes. Its text form is the base text wrapped in braces, or
 * empty.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class C2M_GuildGymRandomFuel : ProtocolBase
    {
        public C2M_GuildGymRandomFuel()
        {
            // With no own fields, this ID is what marks the buffer as this message type when
            // packID is true.
            ID = ProtocolID.C2M_GuildGymRandomFuel;
        }
        public static C2M_GuildGymRandomFuel Load(Byte[] UnpackData)
        {
            C2M_GuildGymRandomFuel p = new C2M_GuildGymRandomFuel();
            p.Unpack(UnpackData);

            return p;
        }
        public static C2M_GuildGymRandomFuel Load(string p)
        {
            C2M_GuildGymRandomFuel rt = new C2M_GuildGymRandomFuel();
            rt.Parse(p);

            return rt;
        }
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
            // Nothing follows the base members. A new field must be appended here and at matching
            // positions in UnpackMembers, DefaultToString and DefaultParse.
            base.PackMembers(ref packer);
        }
        public override void DefaultUnpack(Byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);

            // UnpackedIndex lands right after the ID and the base members, since nothing else is
            // read.
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }
        public override string DefaultToString()
        {
            string s = base.DefaultToString();
            // An empty base string gives ""; otherwise, e.g., base text "a" yields "{a},".
            if (s != "")
                s = "{" + s + "},";

            return s;
        }
        public override bool DefaultParse(ref string p)
        {
            if (p == "")
                return true;

            if (p[0] == '{')
            {
                string str = p.Substring(1);
                if (base.DefaultParse(ref str))
                {
                    int end = str.IndexOf("},");
                    if (end >= 0)
                        p = str.Substring(end + 2);
                }
            }

             // Returns true even when the base parse fails or no "}," is found. p is then left
             // unconsumed.
             return true;
        }
	}
}
