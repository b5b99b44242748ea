/*
 * Moves a map record between its fields and either a binary buffer or comma-separated text. The
 * record holds two 64-bit IDs, a 32-bit map ID, two single bytes, a clear time, a flag, an
 * achievement byte array, a counter and a second time. PackMembers, UnpackMembers, DefaultToString
 * and DefaultParse list the fields in this same order after the base members, so a change to one
 * must be made in all four.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public partial class DB_MAP_DATA : ProtocolBase
    {
        public DB_MAP_DATA()
        {
            ID = ProtocolID.DB_MAP_DATA;
        }

        public static DB_MAP_DATA Load(byte[] UnpackData)
        {
            DB_MAP_DATA p = new DB_MAP_DATA();
            p.Unpack(UnpackData); return p;
        }

        public static DB_MAP_DATA Load(string p)
        {
            DB_MAP_DATA x = new DB_MAP_DATA();
            x.Parse(p); return x;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(lUID);
            packer.Pack_int64(lPlayerID);
            packer.Pack_uint32(uMapXID);

            packer.Pack_byte(cMapDifficulty);
            packer.Pack_byte(cRank);
            // Pack_datetime and Get_datetime must agree on how a DateTime is stored. The same pair
            // also handles lDailyUpTime below.
            packer.Pack_datetime(lClearTime);
            packer.Pack_boolean(bFakeData);
            packer.PackArray(bAchievements);
            packer.Pack_int32(nDailyNum);
            packer.Pack_datetime(lDailyUpTime);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lUID = Unpacker.Get_int64();
            lPlayerID = Unpacker.Get_int64();
            uMapXID = Unpacker.Get_uint32();
            
            cMapDifficulty = Unpacker.Get_byte();
            cRank = Unpacker.Get_byte();
            lClearTime = Unpacker.Get_datetime();
            bFakeData = Unpacker.Get_boolean();
            // GetArray_byte replaces the three-byte default with the array that was packed.
            bAchievements = Unpacker.GetArray_byte();
            nDailyNum = Unpacker.Get_int32();
            lDailyUpTime = Unpacker.Get_datetime();
        }

        public override string DefaultToString()
        {
            string str = base.DefaultToString();
            if (str != "") str = "{" + str + "},";
            str = str + lUID.ToString("x") + ",";
            str = str + lPlayerID.ToString("x") + ",";
            str = str + uMapXID.ToString("x") + ",";
            str = str + cMapDifficulty.ToString("x") + ",";
            str = str + cRank.ToString("x") + ",";
            // Times are written to the second in invariant culture, so DateTime.MinValue becomes
            // "0001/01/01 00:00:00" and any milliseconds are lost in the text form.
            str = str + lClearTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
            // The flag is written as "1" or "0" rather than True or False.
            str += (bFakeData ? "1" : "0") + ",";
            str = str + ProtocolBase.ArrayToString(bAchievements) + ",";
            // nDailyNum is in hex like the other numbers, so 12 is written as "c" and -1 as
            // "ffffffff".
            str = str + nDailyNum.ToString("x") + ",";
            str = str + lDailyUpTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
            return str;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p != "")
            {
                if (p[0] == '{')
                {
                    string st = p.Substring(1);
                    // p moves past the base part only when the base parser succeeds and "}," is
                    // present. Otherwise the field parsers start at the brace.
                    if (base.DefaultParse(ref st)) { int index = st.IndexOf("},"); if (index >= 0) p = st.Substring(index + 2); }
                }
                if (!ParseLong(ref p, ref lUID)) return false;
                if (!ParseLong(ref p, ref lPlayerID)) return false;
                if (!ParseUInt(ref p, ref uMapXID)) return false;
                
                if (!ParseByte(ref p, ref cMapDifficulty)) return false;
                if (!ParseByte(ref p, ref cRank)) return false;
                // For the text to round-trip, ParseTime must accept the yyyy/MM/dd HH:mm:ss form
                // and ParseBool the 1 or 0 form written above.
                if (!ParseTime(ref p, ref lClearTime)) return false;
                if (!ParseBool(ref p, ref bFakeData)) return false;
                if (!ParseArray(ref p, out bAchievements)) return false;
                if (!ParseInt(ref p, ref nDailyNum)) return false;
                if (!ParseTime(ref p, ref lDailyUpTime)) return false;
            }
            // Empty input reaches here untouched and counts as success.
            return true;
        }
    };
}
