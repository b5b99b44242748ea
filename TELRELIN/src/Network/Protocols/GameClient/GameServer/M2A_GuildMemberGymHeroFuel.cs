/*
 * Message type that carries an account ID, a member account ID and one hero data record, with
 * binary and comma-separated text encodings. All member methods use the order accountID,
 * memberAccountID, dbHeroData after the base members. The two leading longs are indistinguishable
 * by type, so their order must stay identical in all four methods.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2A_GuildMemberGymHeroFuel : ProtocolBase
    {
        public long accountID = 0;
        public long memberAccountID = 0;
        /// <summary>
        /// Starts as an empty record rather than null, so a new message can be packed and printed
        /// before it is set.
        /// </summary>
        public DB_HERO_DATA dbHeroData = new DB_HERO_DATA();
        public M2A_GuildMemberGymHeroFuel()
        {
            ID = ProtocolID.M2A_GuildMemberGymHeroFuel;
        }
        public static M2A_GuildMemberGymHeroFuel Load(Byte[] UnpackData)
        {
            M2A_GuildMemberGymHeroFuel p = new M2A_GuildMemberGymHeroFuel();
            p.Unpack(UnpackData);

            return p;
        }
        public static M2A_GuildMemberGymHeroFuel Load(string p)
        {
            M2A_GuildMemberGymHeroFuel rt = new M2A_GuildMemberGymHeroFuel();
            rt.Parse(p);

            return rt;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            // Packed only when packID is true, and DefaultUnpack must be called with the matching
            // flag.
            if (packID)
                packer.PackU32((UInt32)ID);

            PackMembers(ref packer);

            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(accountID);
            packer.Pack_int64(memberAccountID);
			// The hero record is packed last, after both fixed-width longs.
			packer.PackProtocolBase(dbHeroData);
        }
        public override void DefaultUnpack(Byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);

            // Records the reader's position after the hero record.
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            accountID = Unpacker.Get_int64();
            memberAccountID = Unpacker.Get_int64();
			// Read last, as it was packed.
			dbHeroData = Unpacker.GetProtocolBase<DB_HERO_DATA>();
        }
        public override string DefaultToString()
        {
            string s = base.DefaultToString();
            if (s != "")
                s = "{" + s + "},";

            s += accountID.ToString("x") + ",";
            s += memberAccountID.ToString("x") + ",";
		    // The record's own text is wrapped in braces and followed by a comma, keeping its
		    // commas separate from the outer fields.
		    s += "{"+ dbHeroData.ToString() +"},";

            return s;
        }
        public override bool DefaultParse(ref string p)
        {
            // Empty input returns true without touching any field.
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

			// A failure on a later step returns false with the earlier IDs already replaced.
			if(false == ProtocolBase.ParseLong(ref p, ref accountID))
				return false;
			if(false == ProtocolBase.ParseLong(ref p, ref memberAccountID))
				return false;

			// Through out, dbHeroData receives whatever ParseProtocol assigns, even if it then
			// returns false.
			if(false == ProtocolBase.ParseProtocol<DB_HERO_DATA>(ref p, out dbHeroData))
				return false;

             return true;
        }
	}
}
