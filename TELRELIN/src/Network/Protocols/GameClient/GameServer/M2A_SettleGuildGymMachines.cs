/*
 * Message type whose only own field is an account ID, carried after the base-class members in both
 * a binary and a comma-separated text form. Its layout matches M2A_GuildGymRandomFuel field for
 * field. Only the protocol ID set in the constructor tells them apart in the buffer, and then only
 * when it is packed.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2A_SettleGuildGymMachines : ProtocolBase
    {
        public long accountID = 0;
        public M2A_SettleGuildGymMachines()
        {
            ID = ProtocolID.M2A_SettleGuildGymMachines;
        }
        public static M2A_SettleGuildGymMachines Load(Byte[] UnpackData)
        {
            M2A_SettleGuildGymMachines p = new M2A_SettleGuildGymMachines();
            p.Unpack(UnpackData);

            return p;
        }
        public static M2A_SettleGuildGymMachines Load(string p)
        {
            M2A_SettleGuildGymMachines rt = new M2A_SettleGuildGymMachines();
            rt.Parse(p);

            return rt;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            // Whether the ID is written is up to the caller. The unpacking side must agree on the
            // same flag.
            if (packID)
                packer.PackU32((UInt32)ID);

            PackMembers(ref packer);

            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // A single 64-bit value follows the base members.
            packer.Pack_int64(accountID);
        }
        public override void DefaultUnpack(Byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);

            // Position just past accountID.
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            accountID = Unpacker.Get_int64();
        }
        public override string DefaultToString()
        {
            string s = base.DefaultToString();
            if (s != "")
                s = "{" + s + "},";

            // Hexadecimal text, e.g. accountID 31 becomes "1f,".
            s += accountID.ToString("x") + ",";

            return s;
        }
        public override bool DefaultParse(ref string p)
        {
            // An empty string leaves accountID as it is and reports success.
            if (p == "")
                return true;

            if (p[0] == '{')
            {
                string str = p.Substring(1);
                if (base.DefaultParse(ref str))
                {
                    // The base section ends at the first "}," found in str after the base call.
                    int end = str.IndexOf("},");
                    if (end >= 0)
                        p = str.Substring(end + 2);
                }
            }

			// The method succeeds only if accountID parses.
			if(false == ProtocolBase.ParseLong(ref p, ref accountID))
				return false;

             return true;
        }
	}
}
