/*
 * Defines a reply message with mineral-war results. It holds a data type, a bExist byte, map and
 * city types, a rank, a player record, a first-ranked record, a record list, three numeric arrays
 * and a 64-bit time value. It shares every field with A2M_GetMineralWarData except that message's
 * leading lAccountID, so their byte layouts differ from the first field on. Binary packing and
 * comma-separated text both follow the order in PackMembers. The nested DB_MINERAL_WAR_DATA
 * records are handled by that type's own serialization.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_GetMineralWarData : ProtocolBase
    {

        public byte bDataType;
        public byte bExist;
        public byte bMapType;
        public int iPlayerRank;
        /// <summary>
        /// Starts as an empty record rather than null, so packing or printing a fresh message has
        /// an object to write. Unpacking and parsing replace it.
        /// </summary>
        public DB_MINERAL_WAR_DATA dbPlayerData = new DB_MINERAL_WAR_DATA();
        public DB_MINERAL_WAR_DATA dbFirstRankPlayerData = new DB_MINERAL_WAR_DATA();
        /// <summary>
        /// Empty by default. Each array is replaced wholesale on unpack or parse, so its length is
        /// whatever the sender packed.
        /// </summary>
        public DB_MINERAL_WAR_DATA[] dbMineralWarDatas = new DB_MINERAL_WAR_DATA[0];
        public long[] cityMineralDictionary = new long[0];
        public long[] cityMineralContribution = new long[0];
        /// <summary>
        /// Win counts as 32-bit ints. This message carries no player-id array alongside them.
        /// </summary>
        public int[] nBattleWins = new int[0];
        /// <summary>
        /// A raw 64-bit integer, not a packed DateTime. Its unit is set by whoever fills it.
        /// </summary>
        public long upBattleRivalTime;
        /// <summary>
        /// Declared last but sent fourth, right after bMapType. PackMembers and UnpackMembers fix
        /// the position.
        /// </summary>
        public byte bCityType = 0;

        public M2C_GetMineralWarData()
        {
            ID = ProtocolID.M2C_GetMineralWarData;

        }
        public static M2C_GetMineralWarData Load(byte[] UnpackData)
        {
            M2C_GetMineralWarData ret = new M2C_GetMineralWarData();
            ret.Unpack(UnpackData);
            return ret;
        }

        public static M2C_GetMineralWarData Load(string p)
        {
            M2C_GetMineralWarData ret = new M2C_GetMineralWarData();
            ret.Parse(p);
            return ret;
        }

        public override void DefaultPack(bool packID)
        {
            TELRELIN.Network.BinaryPacker packer = new TELRELIN.Network.BinaryPacker();
            // The ID is prefixed only when packID is true. Mismatched flags between pack and
            // unpack shift every later field.
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref TELRELIN.Network.BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // bDataType comes first because there is no account id, so a reader must know which of
            // the two reply types it has before decoding.
            packer.Pack_byte(bDataType);
            packer.Pack_byte(bExist);
            packer.Pack_byte(bMapType);
            packer.Pack_byte(bCityType);
            packer.Pack_int32(iPlayerRank);
            // The false flag must match the false given to GetProtocolBase in UnpackMembers.
            packer.PackProtocolBase(dbPlayerData, false);
            packer.PackProtocolBase(dbFirstRankPlayerData, false);
            packer.PackArray(dbMineralWarDatas);
            packer.PackArray(cityMineralDictionary);
            packer.PackArray(cityMineralContribution);
            packer.PackArray(nBattleWins);
            packer.Pack_int64(upBattleRivalTime);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            TELRELIN.Network.BinaryUnpacker unpacker = new TELRELIN.Network.BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            // Stores how far the unpacker advanced, so the caller can find the end of this
            // message.
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref TELRELIN.Network.BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            bDataType = Unpacker.Get_byte();
            bExist = Unpacker.Get_byte();
            bMapType = Unpacker.Get_byte();
            bCityType = Unpacker.Get_byte();
            iPlayerRank = Unpacker.Get_int32();
            dbPlayerData = Unpacker.GetProtocolBase<DB_MINERAL_WAR_DATA>(false);
            dbFirstRankPlayerData = Unpacker.GetProtocolBase<DB_MINERAL_WAR_DATA>(false);
            dbMineralWarDatas = Unpacker.GetArray_ProtocolBase<DB_MINERAL_WAR_DATA>();
            cityMineralDictionary = Unpacker.GetArray_int64();
            cityMineralContribution = Unpacker.GetArray_int64();
            nBattleWins = Unpacker.GetArray_int32();
            upBattleRivalTime = Unpacker.Get_int64();
        }
		

        public override string DefaultToString()
        {
            string ret = base.DefaultToString();
            if (ret != "") ret = "{" + ret + "},";
            ret = ret + bDataType.ToString("x") + ",";
            ret = ret + bExist.ToString("x") + ",";
            ret = ret + bMapType.ToString("x") + ",";
            ret = ret + bCityType.ToString("x") + ",";
            ret = ret + iPlayerRank.ToString("x") + ",";
            // Each nested record is wrapped in its own braces, so its internal commas sit inside
            // this message's text. The record list goes through ArrayToString instead.
            ret = ret + "{" + dbPlayerData.ToString() + "},";
            ret = ret + "{" + dbFirstRankPlayerData.ToString() + "},";
            ret = ret + ArrayToString(dbMineralWarDatas) + ",";
            ret = ret + ArrayToString(cityMineralDictionary) + ",";
            ret = ret + ArrayToString(cityMineralContribution) + ",";
            ret = ret + ArrayToString(nBattleWins) + ",";
            ret = ret + upBattleRivalTime.ToString("x") + ",";
            return ret;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;

            // The braced base section is skipped only after a successful base parse and a found
            // "},".
            if (p[0] == '{')
            {
                string n = p.Substring(1);
                if (base.DefaultParse(ref n))
                {
                    int e = n.IndexOf("},");
                    if (e >= 0) p = n.Substring(e + 2);
                }
            }

            if (!ParseByte(ref p, ref bDataType)) return false;
            if (!ParseByte(ref p, ref bExist)) return false;
            if (!ParseByte(ref p, ref bMapType)) return false;
            if (!ParseByte(ref p, ref bCityType)) return false;
            if (!ParseInt(ref p, ref iPlayerRank)) return false;
            // ParseProtocol assigns through an out parameter. On the first failure the method
            // returns false, and later fields keep their previous values.
            if (!ParseProtocol<DB_MINERAL_WAR_DATA>(ref p, out dbPlayerData)) return false;
            if (!ParseProtocol<DB_MINERAL_WAR_DATA>(ref p, out dbFirstRankPlayerData)) return false;
            if (!ParseArray<DB_MINERAL_WAR_DATA>(ref p, out dbMineralWarDatas)) return false;
            if (!ParseArray(ref p, out cityMineralDictionary)) return false;
            if (!ParseArray(ref p, out cityMineralContribution)) return false;
            if (!ParseArray(ref p, out nBattleWins)) return false;
            if (!ParseLong(ref p, ref upBattleRivalTime)) return false;
            return true;
        }

	}
}
