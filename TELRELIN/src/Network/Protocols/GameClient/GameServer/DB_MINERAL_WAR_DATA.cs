/*
 * Defines the per-account mineral-war record that the GetMineralWarData replies embed once for the
 * player, once for the first-ranked entry, and as a list. It holds identity and ranking numbers,
 * two strings, three int tallies, hero ids, received reward ids, a list of WineralWarHeroInfo
 * entries, mining event ids with a separate int array, an event time and nMiningBingo. PackMembers
 * and UnpackMembers carry these in one fixed binary order, and DefaultToString and DefaultParse
 * use the same order as text. The nested hero entries are serialized by WineralWarHeroInfo's own
 * methods.
 */
using System.Globalization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class DB_MINERAL_WAR_DATA : ProtocolBase
    {
        /// <summary>
        /// Byte-backed, so its values convert directly to and from byte fields.
        /// </summary>
        public enum MiningAreaType : byte
        {
            None = 0, //无行动点
            Primary = 1, //初级矿产区
            Intermediate = 2, //中级矿产区
            Advanced = 3, //高级矿产区
            Special = 4, //特殊矿产区
        };
        /// <summary>
        /// Values for bCityType, which is stored as a plain byte. The bCityType fields of the
        /// request and reply messages default to 0, the None value here.
        /// </summary>
        public enum CityType : byte
        {
            None = 0, //无据点
            Wodu = 1, //窝都镇
            Hengcheng = 2, //横城镇
            Huadu = 3, //华都
        }
        /// <summary>
        /// These are compile-time constants, so code that reads them has the value built in at its
        /// own compile time. Changing one needs that code rebuilt.
        /// </summary>
        public const int nPrimaryIndexGap = 5;
        public const int nIntermediateIndexGap = 10;
        public const int nAdvancedIndexGap = 15;
        public const int nSpecialIndexGap = 20;

        public long lAccountID;
        public uint unActivityID;
        public int nPlayerLV;
        public int nRank;
        /// <summary>
        /// DefaultToString appends both strings verbatim with no quoting or escaping, so a comma
        /// inside either one lands inside the comma-separated text.
        /// </summary>
        public string stPlayerName = "";
        public string stInviteId = "";
        public byte bCityType;
        public int nMineral;
        public int nContribution;
        public int nPlunder;
        public byte bDiaryEnterCount;
        /// <summary>
        /// Starts as five zeroed ids, but UnpackMembers and DefaultParse replace the array with
        /// whatever length was sent. Code must not assume five entries after a load.
        /// </summary>
        public long[] lHeroUniqueIDs = new long[5];
        public uint[] unReceivedContributionRewardIDs = new uint[0];

        /// <summary>
        /// Each entry's hero and equipment list are serialized inside this record's own stream and
        /// text.
        /// </summary>
        public WineralWarHeroInfo[] mineralWarPartyHeroList = new WineralWarHeroInfo[0];

        /// <summary>
        /// uMiningEventIDs and MiningEventFills are separate arrays, and nothing here keeps their
        /// lengths equal.
        /// </summary>
        public uint[] uMiningEventIDs = new uint[0];
        public int[] MiningEventFills = new int[0];
        /// <summary>
        /// Defaults to DateTime.MinValue. The text form keeps whole seconds only, so MinValue
        /// prints as "0001/01/01 00:00:00".
        /// </summary>
        public System.DateTime dtEventUpTime = System.DateTime.MinValue;

        public int nMiningBingo;

        public DB_MINERAL_WAR_DATA()
        {
            ID = ProtocolID.DB_MINERAL_WAR_DATA;

        }
        public static DB_MINERAL_WAR_DATA Load(byte[] UnpackData)
        {
            DB_MINERAL_WAR_DATA ret = new DB_MINERAL_WAR_DATA();
            ret.Unpack(UnpackData);
            return ret;
        }

        public static DB_MINERAL_WAR_DATA Load(string p)
        {
            DB_MINERAL_WAR_DATA ret = new DB_MINERAL_WAR_DATA();
            ret.Parse(p);
            return ret;
        }

        public override void DefaultPack(bool packID)
        {
            TELRELIN.Network.BinaryPacker packer = new TELRELIN.Network.BinaryPacker();
            // With packID set, the 32-bit ID precedes the fields, and DefaultUnpack needs the same
            // flag to read them back.
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref TELRELIN.Network.BinaryPacker packer)
        {
            // This order is the binary layout. Base members come first, then account, activity,
            // level, rank, the two strings, city, the three tallies and bDiaryEnterCount, then the
            // five arrays, the event time and nMiningBingo. UnpackMembers must read the same
            // sequence.
            base.PackMembers(ref packer);
            packer.Pack_int64(lAccountID);
            packer.Pack_uint32(unActivityID);
            packer.Pack_int32(nPlayerLV);
            packer.Pack_int32(nRank);
            packer.Pack_string(stPlayerName);
            packer.Pack_string(stInviteId);
            packer.Pack_byte(bCityType);
            packer.Pack_int32(nMineral);
            packer.Pack_int32(nContribution);
            packer.Pack_int32(nPlunder);
            packer.Pack_byte(bDiaryEnterCount);
            packer.PackArray(lHeroUniqueIDs);
            packer.PackArray(unReceivedContributionRewardIDs);
            packer.PackArray(mineralWarPartyHeroList);
            packer.PackArray(uMiningEventIDs);
            packer.PackArray(MiningEventFills);
            packer.Pack_datetime(dtEventUpTime);
            packer.Pack_int32(nMiningBingo);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            TELRELIN.Network.BinaryUnpacker unpacker = new TELRELIN.Network.BinaryUnpacker(UnpackData);
            // Reading the ID replaces the value the constructor assigned.
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            // Stores how far the unpacker advanced, so the caller can find where this record
            // ended.
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref TELRELIN.Network.BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lAccountID = Unpacker.Get_int64();
            unActivityID = Unpacker.Get_uint32();
            nPlayerLV = Unpacker.Get_int32();
            nRank = Unpacker.Get_int32();
            stPlayerName = Unpacker.Get_string();
            stInviteId = Unpacker.Get_string();
            bCityType = Unpacker.Get_byte();
            nMineral = Unpacker.Get_int32();
            nContribution = Unpacker.Get_int32();
            nPlunder = Unpacker.Get_int32();
            bDiaryEnterCount = Unpacker.Get_byte();
            lHeroUniqueIDs = Unpacker.GetArray_int64();
            unReceivedContributionRewardIDs = Unpacker.GetArray_uint32();
            mineralWarPartyHeroList = Unpacker.GetArray_ProtocolBase<WineralWarHeroInfo>();
            uMiningEventIDs = Unpacker.GetArray_uint32();
            MiningEventFills = Unpacker.GetArray_int32();
            dtEventUpTime = Unpacker.Get_datetime();
            nMiningBingo = Unpacker.Get_int32();
        }
		

        public override string DefaultToString()
        {
            string ret = base.DefaultToString();
            if (ret != "") ret = "{" + ret + "},";
            ret = ret + lAccountID.ToString("x") + ",";
            ret = ret + unActivityID.ToString("x") + ",";
            // Integers print as lowercase hex. For example, nPlayerLV 30 becomes "1e," and nRank
            // -1 becomes "ffffffff,".
            ret = ret + nPlayerLV.ToString("x") + ",";
            ret = ret + nRank.ToString("x") + ",";
            ret = ret + stPlayerName + ",";
            ret = ret + stInviteId + ",";
            ret = ret + bCityType.ToString("x") + ",";
            ret = ret + nMineral.ToString("x") + ",";
            ret = ret + nContribution.ToString("x") + ",";
            ret = ret + nPlunder.ToString("x") + ",";
            ret = ret + bDiaryEnterCount.ToString("x") + ",";
            ret = ret + ArrayToString(lHeroUniqueIDs) + ",";
            ret = ret + ArrayToString(unReceivedContributionRewardIDs) + ",";
            ret = ret + ArrayToString(mineralWarPartyHeroList) + ",";
            ret = ret + ArrayToString(uMiningEventIDs) + ",";
            ret = ret + ArrayToString(MiningEventFills) + ",";
            ret = ret + dtEventUpTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
            ret = ret + nMiningBingo.ToString("x") + ",";
            return ret;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;

            // The braced base section is skipped only when the base parse succeeds and a "}," is
            // found after it.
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
            if (!ParseUInt(ref p, ref unActivityID)) return false;
            if (!ParseInt(ref p, ref nPlayerLV)) return false;
            if (!ParseInt(ref p, ref nRank)) return false;
            if (!ParseString(ref p, ref stPlayerName)) return false;
            if (!ParseString(ref p, ref stInviteId)) return false;
            if (!ParseByte(ref p, ref bCityType)) return false;
            if (!ParseInt(ref p, ref nMineral)) return false;
            if (!ParseInt(ref p, ref nContribution)) return false;
            if (!ParseInt(ref p, ref nPlunder)) return false;
            if (!ParseByte(ref p, ref bDiaryEnterCount)) return false;
            if (!ParseArray(ref p, out lHeroUniqueIDs)) return false;
            if (!ParseArray(ref p, out unReceivedContributionRewardIDs)) return false;
            if (!ParseArray<WineralWarHeroInfo>(ref p, out mineralWarPartyHeroList)) return false;
            if (!ParseArray(ref p, out uMiningEventIDs)) return false;
            if (!ParseArray(ref p, out MiningEventFills)) return false;
            if (!ParseTime(ref p, ref dtEventUpTime)) return false;
            // nMiningBingo is last. Text that stops before it makes the parse report false, while
            // every earlier field has already been overwritten.
            if (!ParseInt(ref p, ref nMiningBingo)) return false;
            return true;
        }

	}
}
