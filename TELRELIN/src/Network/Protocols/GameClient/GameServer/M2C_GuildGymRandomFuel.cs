/*
 * Message type that carries a guild gym data record and an account ID, converting them to and from
 * binary and comma-separated text. The record comes before fueledAccountID in every format, though
 * it is declared after it. Packing, unpacking, printing and parsing must keep that order, or the
 * long would be read from the record's bytes.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_GuildGymRandomFuel : ProtocolBase
    {
        public long fueledAccountID = 0;
        /// <summary>
        /// A new message holds an empty record rather than null, so it can be packed or printed as
        /// is.
        /// </summary>
        public DB_GUILD_GYM_DATA dbGuildGymData = new DB_GUILD_GYM_DATA();
        public M2C_GuildGymRandomFuel()
        {
            ID = ProtocolID.M2C_GuildGymRandomFuel;
        }
        public static M2C_GuildGymRandomFuel Load(Byte[] UnpackData)
        {
            M2C_GuildGymRandomFuel p = new M2C_GuildGymRandomFuel();
            p.Unpack(UnpackData);

            return p;
        }
        public static M2C_GuildGymRandomFuel Load(string p)
        {
            M2C_GuildGymRandomFuel rt = new M2C_GuildGymRandomFuel();
            rt.Parse(p);

            return rt;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            // The ID goes in front only when packID is true, and DefaultUnpack needs the same
            // flag.
            if (packID)
                packer.PackU32((UInt32)ID);

            PackMembers(ref packer);

            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
			// The record goes first here, unlike the declaration order, and UnpackMembers follows
			// the same order.
			packer.PackProtocolBase(dbGuildGymData);
            packer.Pack_int64(fueledAccountID);
        }
        public override void DefaultUnpack(Byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);

            // Stores where reading stopped, after fueledAccountID.
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
			dbGuildGymData = Unpacker.GetProtocolBase<DB_GUILD_GYM_DATA>();
			fueledAccountID = Unpacker.Get_int64();
        }
        public override string DefaultToString()
        {
            string s = base.DefaultToString();
            if (s != "")
                s = "{" + s + "},";

		    // The nested record's text is wrapped in braces, then the account ID follows as hex.
		    s += "{"+ dbGuildGymData.ToString() +"},";
            s += fueledAccountID.ToString("x") + ",";

            return s;
        }
        public override bool DefaultParse(ref string p)
        {
            // Empty text succeeds without changes.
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

			// Through out, the record field is replaced by whatever ParseProtocol assigns, and on
			// failure fueledAccountID keeps its old value.
			if(false == ProtocolBase.ParseProtocol<DB_GUILD_GYM_DATA>(ref p, out dbGuildGymData))
				return false;
			if(false == ProtocolBase.ParseLong(ref p, ref fueledAccountID))
				return false;

             return true;
        }
	}
}
