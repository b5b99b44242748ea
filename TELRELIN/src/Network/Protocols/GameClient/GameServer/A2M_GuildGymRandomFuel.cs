/*
 * Message type that carries one account ID, a guild gym data record and a second account ID, and
 * converts them to and from a binary buffer and a comma-separated text form. Packing, unpacking,
 * printing and parsing all walk the fields in one order: base-class members, accountID,
 * dbGuildGymData, fueledAccountID. That is not the declaration order. A new field must go at the
 * same position in all four member methods, or the reader drifts out of step with the writer.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class A2M_GuildGymRandomFuel : ProtocolBase
    {
        public long accountID = 0;
        public long fueledAccountID = 0;
        /// <summary>
        /// Starts as a fresh record rather than null, so a message built without setting it still
        /// has an object to pack and print.
        /// </summary>
        public DB_GUILD_GYM_DATA dbGuildGymData = new DB_GUILD_GYM_DATA();
        public A2M_GuildGymRandomFuel()
        {
            ID = ProtocolID.A2M_GuildGymRandomFuel;
        }
        public static A2M_GuildGymRandomFuel Load(Byte[] UnpackData)
        {
            A2M_GuildGymRandomFuel p = new A2M_GuildGymRandomFuel();
            p.Unpack(UnpackData);

            return p;
        }
        public static A2M_GuildGymRandomFuel Load(string p)
        {
            A2M_GuildGymRandomFuel rt = new A2M_GuildGymRandomFuel();
            rt.Parse(p);

            return rt;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            // The ID prefix is optional, so the reader must pass the same flag to DefaultUnpack.
            // Otherwise every following field is read shifted by the width of the ID.
            if (packID)
                packer.PackU32((UInt32)ID);

            PackMembers(ref packer);

            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // The record sits between the two account IDs. UnpackMembers must read in exactly this
            // order.
            packer.Pack_int64(accountID);
			packer.PackProtocolBase(dbGuildGymData);
            packer.Pack_int64(fueledAccountID);
        }
        public override void DefaultUnpack(Byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);

            // Stores the unpacker's final position after the last field has been read.
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            accountID = Unpacker.Get_int64();
			dbGuildGymData = Unpacker.GetProtocolBase<DB_GUILD_GYM_DATA>();
			fueledAccountID = Unpacker.Get_int64();
        }
        public override string DefaultToString()
        {
            string s = base.DefaultToString();
            if (s != "")
                s = "{" + s + "},";

            // Longs print as lowercase hexadecimal followed by a comma, e.g. 255 becomes "ff,".
            s += accountID.ToString("x") + ",";
		    s += "{"+ dbGuildGymData.ToString() +"},";
            s += fueledAccountID.ToString("x") + ",";

            return s;
        }
        public override bool DefaultParse(ref string p)
        {
            // An empty string counts as success and leaves every field at its current value.
            if (p == "")
                return true;

            if (p[0] == '{')
            {
                string str = p.Substring(1);
                if (base.DefaultParse(ref str))
                {
                    // p moves past the base section only when base parsing succeeds and a "},"
                    // closer is found. Otherwise p still begins with '{' when the fields below are
                    // parsed.
                    int end = str.IndexOf("},");
                    if (end >= 0)
                        p = str.Substring(end + 2);
                }
            }

			// A failure returns at once, so fields parsed before it keep their new values and
			// later ones keep their old values.
			if(false == ProtocolBase.ParseLong(ref p, ref accountID))
				return false;

			// Because this is an out argument, dbGuildGymData is replaced by whatever
			// ParseProtocol assigns, even when it reports failure.
			if(false == ProtocolBase.ParseProtocol<DB_GUILD_GYM_DATA>(ref p, out dbGuildGymData))
				return false;
			if(false == ProtocolBase.ParseLong(ref p, ref fueledAccountID))
				return false;

             return true;
        }
	}
}
