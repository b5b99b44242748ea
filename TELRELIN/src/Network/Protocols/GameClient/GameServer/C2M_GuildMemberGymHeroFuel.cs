/*
 * Message type that carries two longs, memberAccountID then heroID, and converts them to and from
 * binary and comma-separated text. Every format lists base members first, then memberAccountID,
 * then heroID. Both fields are longs, so reordering them in one method would still compile and
 * silently swap the values.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class C2M_GuildMemberGymHeroFuel : ProtocolBase
    {
        public long memberAccountID = 0;
        /// <summary>
        /// Stays 0 unless it is set or read from a buffer or string.
        /// </summary>
        public long heroID = 0;
        public C2M_GuildMemberGymHeroFuel()
        {
            ID = ProtocolID.C2M_GuildMemberGymHeroFuel;
        }
        public static C2M_GuildMemberGymHeroFuel Load(Byte[] UnpackData)
        {
            C2M_GuildMemberGymHeroFuel p = new C2M_GuildMemberGymHeroFuel();
            p.Unpack(UnpackData);

            return p;
        }
        public static C2M_GuildMemberGymHeroFuel Load(string p)
        {
            C2M_GuildMemberGymHeroFuel rt = new C2M_GuildMemberGymHeroFuel();
            rt.Parse(p);

            return rt;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            // The ID prefix is optional and must match the unpackID flag used on the receiving
            // side.
            if (packID)
                packer.PackU32((UInt32)ID);

            PackMembers(ref packer);

            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // A fixed-width pair in this order. UnpackMembers reads the same two longs back in
            // sequence.
            packer.Pack_int64(memberAccountID);
            packer.Pack_int64(heroID);
        }
        public override void DefaultUnpack(Byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);

            // Stores the position after heroID, the last field read.
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            memberAccountID = Unpacker.Get_int64();
            heroID = Unpacker.Get_int64();
        }
        public override string DefaultToString()
        {
            string s = base.DefaultToString();
            if (s != "")
                s = "{" + s + "},";

            // Both IDs print as lowercase hex, e.g. memberAccountID 16 and heroID 10 give "10,a,"
            // after any base section.
            s += memberAccountID.ToString("x") + ",";
            s += heroID.ToString("x") + ",";

            return s;
        }
        public override bool DefaultParse(ref string p)
        {
            // An empty string is accepted and changes nothing.
            if (p == "")
                return true;

            if (p[0] == '{')
            {
                string str = p.Substring(1);
                if (base.DefaultParse(ref str))
                {
                    int end = str.IndexOf("},");
                    // p is advanced past the base section only if "}," appears after the base
                    // call.
                    if (end >= 0)
                        p = str.Substring(end + 2);
                }
            }

			// If memberAccountID parses but heroID fails, the method returns false with
			// memberAccountID already updated.
			if(false == ProtocolBase.ParseLong(ref p, ref memberAccountID))
				return false;
			if(false == ProtocolBase.ParseLong(ref p, ref heroID))
				return false;

             return true;
        }
	}
}
