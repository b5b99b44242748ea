/*
 * Message type that carries two guild gym data records, an array of gym machine records, an array
 * of hero records and a machine ID, encoded to binary and comma-separated text. The order is
 * ownDbGuildGymData, otherDbGuildGymData, dbGuildGymMachineDatas, dbHeroDatas, fueledMachineID in
 * all four member methods. The long ID comes last, though it is declared first. Both records, and
 * both arrays, could be swapped without a type error, so every change must be mirrored in each
 * method.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_GuildMemberGymHeroFuel : ProtocolBase
    {
        public long fueledMachineID = 0;
        public DB_GUILD_GYM_DATA ownDbGuildGymData = new DB_GUILD_GYM_DATA();
        public DB_GUILD_GYM_DATA otherDbGuildGymData = new DB_GUILD_GYM_DATA();
        /// <summary>
        /// Both arrays default to empty rather than null, so a fresh message packs and prints zero
        /// elements for each.
        /// </summary>
        public DB_GUILD_GYM_MACHINE_DATA[] dbGuildGymMachineDatas = new DB_GUILD_GYM_MACHINE_DATA[0];
        public DB_HERO_DATA[] dbHeroDatas = new DB_HERO_DATA[0];
        public M2C_GuildMemberGymHeroFuel()
        {
            ID = ProtocolID.M2C_GuildMemberGymHeroFuel;
        }
        public static M2C_GuildMemberGymHeroFuel Load(Byte[] UnpackData)
        {
            M2C_GuildMemberGymHeroFuel p = new M2C_GuildMemberGymHeroFuel();
            p.Unpack(UnpackData);

            return p;
        }
        public static M2C_GuildMemberGymHeroFuel Load(string p)
        {
            M2C_GuildMemberGymHeroFuel rt = new M2C_GuildMemberGymHeroFuel();
            rt.Parse(p);

            return rt;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            // The optional ID prefix must be mirrored by the unpackID flag when the buffer is
            // read.
            if (packID)
                packer.PackU32((UInt32)ID);

            PackMembers(ref packer);

            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
			packer.PackProtocolBase(ownDbGuildGymData);
			packer.PackProtocolBase(otherDbGuildGymData);
			// The machine array is packed before the hero array. Each is read back with its own
			// GetArray_ProtocolBase call in the same order.
			packer.PackArray(dbGuildGymMachineDatas);
			packer.PackArray(dbHeroDatas);
            // The machine ID is packed last, after both arrays.
            packer.Pack_int64(fueledMachineID);
        }
        public override void DefaultUnpack(Byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);

            // Ends after fueledMachineID, the last field.
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
			ownDbGuildGymData = Unpacker.GetProtocolBase<DB_GUILD_GYM_DATA>();
			otherDbGuildGymData = Unpacker.GetProtocolBase<DB_GUILD_GYM_DATA>();
			dbGuildGymMachineDatas = Unpacker.GetArray_ProtocolBase<DB_GUILD_GYM_MACHINE_DATA>();
			// The hero array is read between the machine array and the trailing long, matching
			// PackMembers.
			dbHeroDatas = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
			fueledMachineID = Unpacker.Get_int64();
        }
        public override string DefaultToString()
        {
            string s = base.DefaultToString();
            if (s != "")
                s = "{" + s + "},";

		    s += "{"+ ownDbGuildGymData.ToString() +"},";
		    s += "{"+ otherDbGuildGymData.ToString() +"},";
		// One ProtocolBase[] variable is reused for both arrays through covariance. Each
		// assignment refers to the typed array itself, with no copy.
		ProtocolBase[] proPtr;
			proPtr = dbGuildGymMachineDatas;
		s += ProtocolBase.ArrayToString(proPtr) + ",";
			proPtr = dbHeroDatas;
		s += ProtocolBase.ArrayToString(proPtr) + ",";
            // The machine ID prints last, as hex, e.g. 42 gives "2a,".
            s += fueledMachineID.ToString("x") + ",";

            return s;
        }
        public override bool DefaultParse(ref string p)
        {
            // An empty string returns true with all fields unchanged.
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

			// Each out-based step assigns its field before success is known. A failure returns
			// with earlier fields new and later ones old.
			if(false == ProtocolBase.ParseProtocol<DB_GUILD_GYM_DATA>(ref p, out ownDbGuildGymData))
				return false;
			if(false == ProtocolBase.ParseProtocol<DB_GUILD_GYM_DATA>(ref p, out otherDbGuildGymData))
				return false;

			if(false == ProtocolBase.ParseArray<DB_GUILD_GYM_MACHINE_DATA>(ref p, out dbGuildGymMachineDatas))
				return false;
			// If the hero array fails, the machine array has already been replaced and
			// fueledMachineID is left as before.
			if(false == ProtocolBase.ParseArray<DB_HERO_DATA>(ref p, out dbHeroDatas))
				return false;
			if(false == ProtocolBase.ParseLong(ref p, ref fueledMachineID))
				return false;

             return true;
        }
	}
}
