/*
 * Defines a stored record of one account's mineral battles for an activity and a city type. It
 * holds an array of player ids, an array of win counts and an update time. Binary packing and
 * unpacking follow one fixed field order, and the comma-separated text form uses the same order.
 * The time is the only field written as a formatted date rather than hex.
 */
using System.Globalization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class DB_MINERAL_BATTLE_DATA : ProtocolBase
    {

        public long lAccountID;
        public uint unActivityID;
        public byte bCityType;
        /// <summary>
        /// Nothing here requires lBattlePlayerIDs and nBattleWins to have the same length. Each is
        /// packed and unpacked as its own array.
        /// </summary>
        public long[] lBattlePlayerIDs = new long[0];
        public int[] nBattleWins = new int[0];
        /// <summary>
        /// Defaults to DateTime.MinValue, so an unset time prints as "0001/01/01 00:00:00".
        /// </summary>
        public System.DateTime dtUpTime = System.DateTime.MinValue;

        public DB_MINERAL_BATTLE_DATA()
        {
            ID = ProtocolID.DB_MINERAL_BATTLE_DATA;

        }
        public static DB_MINERAL_BATTLE_DATA Load(byte[] UnpackData)
        {
            DB_MINERAL_BATTLE_DATA ret = new DB_MINERAL_BATTLE_DATA();
            ret.Unpack(UnpackData);
            return ret;
        }

        public static DB_MINERAL_BATTLE_DATA Load(string p)
        {
            DB_MINERAL_BATTLE_DATA ret = new DB_MINERAL_BATTLE_DATA();
            ret.Parse(p);
            return ret;
        }

        public override void DefaultPack(bool packID)
        {
            TELRELIN.Network.BinaryPacker packer = new TELRELIN.Network.BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref TELRELIN.Network.BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(lAccountID);
            packer.Pack_uint32(unActivityID);
            packer.Pack_byte(bCityType);
            packer.PackArray(lBattlePlayerIDs);
            packer.PackArray(nBattleWins);
            // Written with Pack_datetime, unlike the raw int64 time field in the GetMineralWarData
            // replies. UnpackMembers must read it with Get_datetime at the same position.
            packer.Pack_datetime(dtUpTime);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            TELRELIN.Network.BinaryUnpacker unpacker = new TELRELIN.Network.BinaryUnpacker(UnpackData);
            // Reading the ID replaces the one the constructor set.
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            // Stores how far the unpacker advanced, so the caller can find the end of this record
            // in the buffer.
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref TELRELIN.Network.BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lAccountID = Unpacker.Get_int64();
            unActivityID = Unpacker.Get_uint32();
            bCityType = Unpacker.Get_byte();
            lBattlePlayerIDs = Unpacker.GetArray_int64();
            nBattleWins = Unpacker.GetArray_int32();
            dtUpTime = Unpacker.Get_datetime();
        }
		

        public override string DefaultToString()
        {
            string ret = base.DefaultToString();
            if (ret != "") ret = "{" + ret + "},";
            ret = ret + lAccountID.ToString("x") + ",";
            ret = ret + unActivityID.ToString("x") + ",";
            ret = ret + bCityType.ToString("x") + ",";
            ret = ret + ArrayToString(lBattlePlayerIDs) + ",";
            ret = ret + ArrayToString(nBattleWins) + ",";
            // The text form keeps only whole seconds in a fixed, culture-independent pattern, so
            // milliseconds and the DateTime Kind are dropped. For example, 14:05:09.750 on 2 March
            // prints with the time part "14:05:09".
            ret = ret + dtUpTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
            return ret;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty input succeeds with no field changed.
            if (p == "") return true;

            // p skips the braced base section only after a successful base parse and a found "},".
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
            if (!ParseByte(ref p, ref bCityType)) return false;
            if (!ParseArray(ref p, out lBattlePlayerIDs)) return false;
            if (!ParseArray(ref p, out nBattleWins)) return false;
            // The time is the last field. If ParseTime fails here, the whole parse reports false
            // even though every earlier field is already set.
            if (!ParseTime(ref p, ref dtUpTime)) return false;
            return true;
        }

	}
}
