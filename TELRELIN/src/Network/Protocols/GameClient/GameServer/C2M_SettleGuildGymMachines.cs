/*
 * Message type with no own payload. Its protocol ID plus whatever the base class packs or prints
 * make up the whole message, and each member method only calls its base counterpart. Its text form
 * is empty or the base text as "{...},".
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class C2M_SettleGuildGymMachines : ProtocolBase
    {
        public C2M_SettleGuildGymMachines()
        {
            // This ID is written in front of the base members when DefaultPack gets packID true.
            ID = ProtocolID.C2M_SettleGuildGymMachines;
        }
        public static C2M_SettleGuildGymMachines Load(Byte[] UnpackData)
        {
            C2M_SettleGuildGymMachines p = new C2M_SettleGuildGymMachines();
            p.Unpack(UnpackData);

            return p;
        }
        public static C2M_SettleGuildGymMachines Load(string p)
        {
            C2M_SettleGuildGymMachines rt = new C2M_SettleGuildGymMachines();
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
            // Only base members are packed. Any field added later needs matching steps in all four
            // member methods.
            base.PackMembers(ref packer);
        }
        public override void DefaultUnpack(Byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);

            // After unpacking, this is the position just past the ID and the base members.
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }
        public override string DefaultToString()
        {
            string s = base.DefaultToString();
            // Braces and a trailing comma are added only around non-empty base text, so a message
            // whose base prints nothing yields "".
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
                    // The first "}," left in str after the base call marks the end of the base
                    // section.
                    int end = str.IndexOf("},");
                    if (end >= 0)
                        p = str.Substring(end + 2);
                }
            }

             // Always true after a non-empty input, whether or not the base section was found and
             // consumed.
             return true;
        }
	}
}
