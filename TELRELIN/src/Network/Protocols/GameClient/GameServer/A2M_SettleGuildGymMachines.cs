/*
 * Message type that carries an account ID, two long arrays named heroIDs and addExps, a guild gym
 * data record and an array of gym machine records, encoded to binary and comma-separated text.
 * Packing, unpacking, printing and parsing all keep the order accountID, heroIDs, addExps,
 * dbGuildGymData, dbGuildGymMachineDatas after the base-class members. heroIDs and addExps travel
 * as two separate arrays, each with its own length, so nothing in this class ties their lengths
 * together.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class A2M_SettleGuildGymMachines : ProtocolBase
    {
        public long accountID = 0;
        public long[] heroIDs = new long[0];
        /// <summary>
        /// Empty by default, like heroIDs. Any pairing of entries by index with heroIDs is left to
        /// the code that uses them.
        /// </summary>
        public long[] addExps = new long[0];
        public DB_GUILD_GYM_DATA dbGuildGymData = new DB_GUILD_GYM_DATA();
        public DB_GUILD_GYM_MACHINE_DATA[] dbGuildGymMachineDatas = new DB_GUILD_GYM_MACHINE_DATA[0];
        public A2M_SettleGuildGymMachines()
        {
            ID = ProtocolID.A2M_SettleGuildGymMachines;
        }
        public static A2M_SettleGuildGymMachines Load(Byte[] UnpackData)
        {
            A2M_SettleGuildGymMachines p = new A2M_SettleGuildGymMachines();
            p.Unpack(UnpackData);

            return p;
        }
        public static A2M_SettleGuildGymMachines Load(string p)
        {
            A2M_SettleGuildGymMachines rt = new A2M_SettleGuildGymMachines();
            rt.Parse(p);

            return rt;
        }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            // The ID is written only when packID is true, and DefaultUnpack must be told the same.
            if (packID)
                packer.PackU32((UInt32)ID);

            PackMembers(ref packer);

            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(accountID);
            // heroIDs must precede addExps here and in UnpackMembers. Both are long arrays, so a
            // swap would not be caught by type.
            packer.PackArray(heroIDs);
            packer.PackArray(addExps);
			packer.PackProtocolBase(dbGuildGymData);
			// The machine array is packed last, so a reader stopping early loses only this tail.
			packer.PackArray(dbGuildGymMachineDatas);
        }
        public override void DefaultUnpack(Byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);

            // Saves how far reading got after the machine array.
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            accountID = Unpacker.Get_int64();
            // Both long arrays are read back in packing order, each taking its own length from the
            // buffer.
            heroIDs = Unpacker.GetArray_int64();
            addExps = Unpacker.GetArray_int64();
			dbGuildGymData = Unpacker.GetProtocolBase<DB_GUILD_GYM_DATA>();
			dbGuildGymMachineDatas = Unpacker.GetArray_ProtocolBase<DB_GUILD_GYM_MACHINE_DATA>();
        }
        public override string DefaultToString()
        {
            string s = base.DefaultToString();
            if (s != "")
                s = "{" + s + "},";

            s += accountID.ToString("x") + ",";
            // Long arrays go through ArrayToString and then get a comma, the same separator that
            // scalar fields use.
            s += ProtocolBase.ArrayToString(heroIDs) + ",";
            s += ProtocolBase.ArrayToString(addExps) + ",";
		    s += "{"+ dbGuildGymData.ToString() +"},";
		// The typed machine array is viewed as ProtocolBase[] by array covariance, which refers to
		// the same array and does not copy it.
		ProtocolBase[] proPtr;
			proPtr = dbGuildGymMachineDatas;
		s += ProtocolBase.ArrayToString(proPtr) + ",";

            return s;
        }
        public override bool DefaultParse(ref string p)
        {
            // An empty string returns true with every field untouched.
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

			if(false == ProtocolBase.ParseLong(ref p, ref accountID))
				return false;
			// heroIDs is assigned through out before addExps is tried, so a failure on addExps
			// leaves the new heroIDs beside whatever addExps received.
			if(false == ProtocolBase.ParseArray(ref p, out heroIDs))
				return false;
			if(false == ProtocolBase.ParseArray(ref p, out addExps))
				return false;

			// A false result here stops parsing with the machine array still at its previous
			// value.
			if(false == ProtocolBase.ParseProtocol<DB_GUILD_GYM_DATA>(ref p, out dbGuildGymData))
				return false;

			if(false == ProtocolBase.ParseArray<DB_GUILD_GYM_MACHINE_DATA>(ref p, out dbGuildGymMachineDatas))
				return false;

             return true;
        }
	}
}
