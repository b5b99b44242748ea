/*
 * Message type that carries a single account ID and converts it to and from a binary buffer and a
 * comma-separated text form after the base-class members. Each Load overload builds a new instance
 * and fills it, from bytes through Unpack or from text through Parse. Packing, unpacking, printing
 * and parsing all place accountID right after the base section.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2A_GuildGymRandomFuel : ProtocolBase
    {
        /// <summary>
        /// Zero until it is assigned or filled by Unpack or Parse.
        /// </summary>
        public long accountID = 0;
        public M2A_GuildGymRandomFuel()
        {
            ID = ProtocolID.M2A_GuildGymRandomFuel;
        }
        public static M2A_GuildGymRandomFuel Load(Byte[] UnpackData)
        {
            M2A_GuildGymRandomFuel p = new M2A_GuildGymRandomFuel();
            p.Unpack(UnpackData);

            return p;
        }
        public static M2A_GuildGymRandomFuel Load(string p)
        {
            M2A_GuildGymRandomFuel rt = new M2A_GuildGymRandomFuel();
            // The parse outcome is not checked here, so the returned instance may hold only what
            // was parsed before a failure.
            rt.Parse(p);

            return rt;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            // The ID prefix is optional, and the reading side must use the same setting.
            if (packID)
                packer.PackU32((UInt32)ID);

            PackMembers(ref packer);

            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // The only own field, so the body is the base members followed by this 64-bit value.
            packer.Pack_int64(accountID);
        }
        public override void DefaultUnpack(Byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);

            // Ends just after accountID.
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

            // E.g. accountID 4096 prints as "1000,".
            s += accountID.ToString("x") + ",";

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
                    // p advances past "}," only when the base parse succeeded.
                    if (end >= 0)
                        p = str.Substring(end + 2);
                }
            }

			// The only field to parse. A false here makes the whole parse fail.
			if(false == ProtocolBase.ParseLong(ref p, ref accountID))
				return false;

             return true;
        }
	}
}
