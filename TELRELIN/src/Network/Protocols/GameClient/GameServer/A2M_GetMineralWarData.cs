/*
 * Defines a message that holds mineral-war results tagged with an account id. Its contents are a
 * data type, a bExist byte, map and city types, a rank, a player record, a first-ranked record, a
 * record list, three numeric arrays and a 64-bit time value. PackMembers and UnpackMembers carry
 * the fields as binary in one fixed order. DefaultToString and DefaultParse carry them as
 * comma-separated text in that same order. The three nested DB_MINERAL_WAR_DATA values go through
 * that type's own pack, unpack, ToString and parse code. The field list matches
 * M2C_GetMineralWarData apart from the leading lAccountID.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class A2M_GetMineralWarData : ProtocolBase
    {

        public long lAccountID;
        public byte bDataType;
        public byte bExist;
        public byte bMapType;
        public int iPlayerRank;
        /// <summary>
        /// Starts as an empty record rather than null, so DefaultToString and PackMembers on a
        /// freshly built message have an object to write. UnpackMembers and DefaultParse replace
        /// it.
        /// </summary>
        public DB_MINERAL_WAR_DATA dbPlayerData = new DB_MINERAL_WAR_DATA();
        public DB_MINERAL_WAR_DATA dbFirstRankPlayerData = new DB_MINERAL_WAR_DATA();
        /// <summary>
        /// Empty arrays by default, not null. Each one is replaced wholesale when a message is
        /// unpacked or parsed, so its length is whatever the sender packed.
        /// </summary>
        public DB_MINERAL_WAR_DATA[] dbMineralWarDatas = new DB_MINERAL_WAR_DATA[0];
        /// <summary>
        /// A plain array of 64-bit values. Nothing here ties its length or indexes to
        /// cityMineralContribution or to the CityType enum.
        /// </summary>
        public long[] cityMineralDictionary = new long[0];
        public long[] cityMineralContribution = new long[0];
        public int[] nBattleWins = new int[0];
        /// <summary>
        /// Carried as a raw 64-bit integer rather than through Pack_datetime, so its unit and epoch
        /// are left to the code that fills it.
        /// </summary>
        public long upBattleRivalTime;
        /// <summary>
        /// Declared last, but written right after bMapType in both binary and text. The position in
        /// PackMembers fixes the layout, not the declaration order.
        /// </summary>
        public byte bCityType = 0;

        public A2M_GetMineralWarData()
        {
            ID = ProtocolID.A2M_GetMineralWarData;

        }
        public static A2M_GetMineralWarData Load(byte[] UnpackData)
        {
            A2M_GetMineralWarData ret = new A2M_GetMineralWarData();
            ret.Unpack(UnpackData);
            return ret;
        }

        public static A2M_GetMineralWarData Load(string p)
        {
            A2M_GetMineralWarData ret = new A2M_GetMineralWarData();
            ret.Parse(p);
            return ret;
        }

        public override void DefaultPack(bool packID)
        {
            TELRELIN.Network.BinaryPacker packer = new TELRELIN.Network.BinaryPacker();
            // With packID set, the protocol ID goes first as a 32-bit value. DefaultUnpack must be
            // called with the same flag, or every later field is read from the wrong offset.
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref TELRELIN.Network.BinaryPacker packer)
        {
            // Base members go first, then this class's fields. UnpackMembers reads in exactly this
            // order, so adding or moving a field means changing both methods together.
            base.PackMembers(ref packer);
            packer.Pack_int64(lAccountID);
            packer.Pack_byte(bDataType);
            packer.Pack_byte(bExist);
            packer.Pack_byte(bMapType);
            packer.Pack_byte(bCityType);
            packer.Pack_int32(iPlayerRank);
            // The false flag here must match the false passed to GetProtocolBase in UnpackMembers
            // for the same record.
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
            // Reading the ID overwrites the value set by the constructor with whatever the stream
            // holds.
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            // Records how far the unpacker advanced, so a caller can tell where this message ended
            // in the buffer.
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref TELRELIN.Network.BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lAccountID = Unpacker.Get_int64();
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
            // Base output, when present, is wrapped in braces and followed by a comma.
            // DefaultParse looks for exactly this leading brace.
            if (ret != "") ret = "{" + ret + "},";
            // Numbers are written as lowercase hex, and every field, the last included, ends with
            // a comma. For example, lAccountID 255 gives "ff," and iPlayerRank -1 gives
            // "ffffffff,".
            ret = ret + lAccountID.ToString("x") + ",";
            ret = ret + bDataType.ToString("x") + ",";
            ret = ret + bExist.ToString("x") + ",";
            ret = ret + bMapType.ToString("x") + ",";
            ret = ret + bCityType.ToString("x") + ",";
            ret = ret + iPlayerRank.ToString("x") + ",";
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
            // An empty string counts as success and leaves every field at its current value.
            if (p == "") return true;

            // When a base section is present, p moves past it only if the base parse succeeds and
            // a "}," is found in the text the base parse left. Otherwise p still starts with the
            // brace.
            if (p[0] == '{')
            {
                string n = p.Substring(1);
                if (base.DefaultParse(ref n))
                {
                    int e = n.IndexOf("},");
                    if (e >= 0) p = n.Substring(e + 2);
                }
            }

            if (!ParseLong(ref p, ref lAccountID)) return false;
            if (!ParseByte(ref p, ref bDataType)) return false;
            if (!ParseByte(ref p, ref bExist)) return false;
            if (!ParseByte(ref p, ref bMapType)) return false;
            if (!ParseByte(ref p, ref bCityType)) return false;
            if (!ParseInt(ref p, ref iPlayerRank)) return false;
            // ParseProtocol and ParseArray assign through out parameters. The chain stops at the
            // first failure, so fields after the failing one keep their previous values.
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
