/*
 * Defines a five-field request holding an account id, a data type, a map type, an activity id and
 * a city type. It repeats the three fields of C2M_GetMineralWarData and adds lAccountID and
 * uActivityID. It encodes them to binary and comma-separated text in declaration order, using the
 * same pattern as the other protocol classes here.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2A_GetMineralWarData : ProtocolBase
    {

        public long lAccountID;
        public byte bDataType;
        public byte bMapType;
        /// <summary>
        /// Packed and parsed with the 32-bit unsigned calls, the same type as unActivityID in
        /// DB_MINERAL_WAR_DATA.
        /// </summary>
        public uint uActivityID;
        /// <summary>
        /// Defaults to 0, the None value of DB_MINERAL_WAR_DATA.CityType.
        /// </summary>
        public byte bCityType = 0;

        public M2A_GetMineralWarData()
        {
            ID = ProtocolID.M2A_GetMineralWarData;

        }
        public static M2A_GetMineralWarData Load(byte[] UnpackData)
        {
            M2A_GetMineralWarData ret = new M2A_GetMineralWarData();
            ret.Unpack(UnpackData);
            return ret;
        }

        public static M2A_GetMineralWarData Load(string p)
        {
            M2A_GetMineralWarData ret = new M2A_GetMineralWarData();
            ret.Parse(p);
            return ret;
        }

        public override void DefaultPack(bool packID)
        {
            TELRELIN.Network.BinaryPacker packer = new TELRELIN.Network.BinaryPacker();
            // The ID is written only when packID is true. DefaultUnpack must be given the same
            // flag.
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref TELRELIN.Network.BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // UnpackMembers reads these five fields in exactly this order, so both methods change
            // together.
            packer.Pack_int64(lAccountID);
            packer.Pack_byte(bDataType);
            packer.Pack_byte(bMapType);
            packer.Pack_uint32(uActivityID);
            packer.Pack_byte(bCityType);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            TELRELIN.Network.BinaryUnpacker unpacker = new TELRELIN.Network.BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref TELRELIN.Network.BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lAccountID = Unpacker.Get_int64();
            bDataType = Unpacker.Get_byte();
            bMapType = Unpacker.Get_byte();
            uActivityID = Unpacker.Get_uint32();
            bCityType = Unpacker.Get_byte();
        }
		

        public override string DefaultToString()
        {
            string ret = base.DefaultToString();
            if (ret != "") ret = "{" + ret + "},";
            // Example with an empty base part: account 4096, data type 1, map type 2, activity 16
            // and city 3 give "1000,1,2,10,3,".
            ret = ret + lAccountID.ToString("x") + ",";
            ret = ret + bDataType.ToString("x") + ",";
            ret = ret + bMapType.ToString("x") + ",";
            ret = ret + uActivityID.ToString("x") + ",";
            ret = ret + bCityType.ToString("x") + ",";
            return ret;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty input succeeds and keeps every field unchanged.
            if (p == "") return true;

            if (p[0] == '{')
            {
                string n = p.Substring(1);
                if (base.DefaultParse(ref n))
                {
                    int e = n.IndexOf("},");
                    if (e >= 0) p = n.Substring(e + 2);
                }
            }

            // Returns false at the first field that fails to parse. Earlier fields keep their new
            // values.
            if (!ParseLong(ref p, ref lAccountID)) return false;
            if (!ParseByte(ref p, ref bDataType)) return false;
            if (!ParseByte(ref p, ref bMapType)) return false;
            if (!ParseUInt(ref p, ref uActivityID)) return false;
            if (!ParseByte(ref p, ref bCityType)) return false;
            return true;
        }

	}
}
