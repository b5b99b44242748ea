/*
 * Message type that carries an account ID, two guild gym data records, an array of gym machine
 * records and a machine ID, with binary and comma-separated text encodings. Every member method
 * keeps one order after the base members: accountID, ownDbGuildGymData, otherDbGuildGymData,
 * dbGuildGymMachineDatas, fueledMachineID. The two records share a type, so if one method swapped
 * them and the others did not, the code would still compile and their contents would be silently
 * exchanged.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class A2M_GuildMemberGymHeroFuel : ProtocolBase
    {
        public long accountID = 0;
        public long fueledMachineID = 0;
        public DB_GUILD_GYM_DATA ownDbGuildGymData = new DB_GUILD_GYM_DATA();
        public DB_GUILD_GYM_DATA otherDbGuildGymData = new DB_GUILD_GYM_DATA();
        /// <summary>
        /// Defaults to an empty array, so a message built without machines packs and prints zero
        /// elements.
        /// </summary>
        public DB_GUILD_GYM_MACHINE_DATA[] dbGuildGymMachineDatas = new DB_GUILD_GYM_MACHINE_DATA[0];
        public A2M_GuildMemberGymHeroFuel()
        {
            ID = ProtocolID.A2M_GuildMemberGymHeroFuel;
        }
        public static A2M_GuildMemberGymHeroFuel Load(Byte[] UnpackData)
        {
            A2M_GuildMemberGymHeroFuel p = new A2M_GuildMemberGymHeroFuel();
            p.Unpack(UnpackData);

            return p;
        }
        public static A2M_GuildMemberGymHeroFuel Load(string p)
        {
            A2M_GuildMemberGymHeroFuel rt = new A2M_GuildMemberGymHeroFuel();
            rt.Parse(p);

            return rt;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            // The reader's unpackID flag must match this packID, since the ID is present in the
            // buffer only when it is true.
            if (packID)
                packer.PackU32((UInt32)ID);

            PackMembers(ref packer);

            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(accountID);
			packer.PackProtocolBase(ownDbGuildGymData);
			packer.PackProtocolBase(otherDbGuildGymData);
			// The array is packed between the second record and the trailing machine ID.
			// UnpackMembers reads it back with GetArray_ProtocolBase at the same position.
			packer.PackArray(dbGuildGymMachineDatas);
            packer.Pack_int64(fueledMachineID);
        }
        public override void DefaultUnpack(Byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);

            // Records where reading stopped, just after fueledMachineID.
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            accountID = Unpacker.Get_int64();
			// Own before other, as in PackMembers. The shared type cannot catch a swap.
			ownDbGuildGymData = Unpacker.GetProtocolBase<DB_GUILD_GYM_DATA>();
			otherDbGuildGymData = Unpacker.GetProtocolBase<DB_GUILD_GYM_DATA>();
			dbGuildGymMachineDatas = Unpacker.GetArray_ProtocolBase<DB_GUILD_GYM_MACHINE_DATA>();
			fueledMachineID = Unpacker.Get_int64();
        }
        public override string DefaultToString()
        {
            string s = base.DefaultToString();
            if (s != "")
                s = "{" + s + "},";

            s += accountID.ToString("x") + ",";
		    // Each nested record is wrapped in braces and followed by a comma, so its own commas
		    // stay inside the braces.
		    s += "{"+ ownDbGuildGymData.ToString() +"},";
		    s += "{"+ otherDbGuildGymData.ToString() +"},";
		ProtocolBase[] proPtr;
			// Array covariance lets the machine array be viewed as ProtocolBase[] without copying,
			// so ArrayToString sees the same elements.
			proPtr = dbGuildGymMachineDatas;
		s += ProtocolBase.ArrayToString(proPtr) + ",";
            s += fueledMachineID.ToString("x") + ",";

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
                    // The closer is searched for in str after the base call has had it. p is
                    // advanced only if one is found.
                    int end = str.IndexOf("},");
                    if (end >= 0)
                        p = str.Substring(end + 2);
                }
            }

			if(false == ProtocolBase.ParseLong(ref p, ref accountID))
				return false;

			// Through out, each record field is assigned even when its parse fails, and the method
			// then returns before the later fields.
			if(false == ProtocolBase.ParseProtocol<DB_GUILD_GYM_DATA>(ref p, out ownDbGuildGymData))
				return false;
			if(false == ProtocolBase.ParseProtocol<DB_GUILD_GYM_DATA>(ref p, out otherDbGuildGymData))
				return false;

			// A failure here leaves dbGuildGymMachineDatas overwritten and fueledMachineID at its
			// old value.
			if(false == ProtocolBase.ParseArray<DB_GUILD_GYM_MACHINE_DATA>(ref p, out dbGuildGymMachineDatas))
				return false;
			if(false == ProtocolBase.ParseLong(ref p, ref fueledMachineID))
				return false;

             return true;
        }
	}
}
