/*
 * Converts an award completion entry, made of an award ID and a finish time, between the binary
 * wire form and comma-separated text. It uses the same pack, unpack, print and parse pattern as
 * the other records here. Both forms put uAwardID before lFinishTime, and each reader must keep
 * that order.
 */
using System;
using System.Globalization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class DB_AWARD_DATA : ProtocolBase
    {       
        public uint uAwardID;
        public DateTime lFinishTime;
        public DB_AWARD_DATA()
        {
            ID = ProtocolID.DB_AWARD_DATA;
            // Starting at DateTime.MinValue gives the finish time a fixed value, printed as
            // 0001/01/01 00:00:00, until it is set.
            lFinishTime = DateTime.MinValue;
        }
        public static DB_AWARD_DATA Load(byte[] UnpackData)
        {
            DB_AWARD_DATA data = new DB_AWARD_DATA();
            data.Unpack(UnpackData);
            return data;
        }
        public static DB_AWARD_DATA Load(string p)
        {
            DB_AWARD_DATA data = new DB_AWARD_DATA();
            data.Parse(p);
            return data;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            // Without the prefix the buffer starts directly with the base members, so unpackID on
            // the reading side must match packID.
            if (packID == true) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_uint32(uAwardID);
            packer.Pack_datetime(lFinishTime);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID == true) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            // Records the reader's position after lFinishTime.
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            uAwardID = Unpacker.Get_uint32();
            lFinishTime = Unpacker.Get_datetime();
        }
        public override string DefaultToString()
        {
            string res = base.DefaultToString();
            if (res != "")
                res = ("{" + res + "},");
            // Example: with no base text, a uAwardID of 26 and an unset time print as
            // 1a,0001/01/01 00:00:00, with a trailing comma.
            res = (res + "" + uAwardID.ToString("x") + ",");
            res = (res + "" + lFinishTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",");
            return res;
        }
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            // Skips a {base}, prefix; if that prefix cannot be parsed or closed, p still starts
            // with the brace when ParseUInt runs.
            if (p[0] == '{')
            {
                string p2 = p.Substring(1);
                if (base.DefaultParse(ref p2) == true)
                {
                    int n = p2.IndexOf("},");
                    if (n >= 0)
                        p = p2.Substring(n + 2);
                }
            }
            if (ParseUInt(ref p, ref uAwardID) == false) return false;
            if (ParseTime(ref p, ref lFinishTime) == false) return false;
            return true;
        }
    }
}//namespace TELRELIN.Network.Protocols.GameClient.GameServer
