/*
 * Defines a three-byte-field request naming a data type, a map type and a city type, with the same
 * binary and comma-separated text encodings as the other protocol classes here.
 * M2A_GetMineralWarData repeats these three fields and adds an account id and an activity id.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class C2M_GetMineralWarData : ProtocolBase
    {
        /// <summary>
        /// Names the values of bDataType. That field is a plain byte, so a value outside 0 to 4 is
        /// stored and sent unchanged.
        /// </summary>
        public enum DataType : byte//0非法协议 1城市伤害榜 2全城贡献榜 3竞争者战报 4本服排名榜
        {
            None = 0,
            CityContribution = 1,
            AllMineral = 2,
            CityBattle = 3,
            WorldRank = 4,
        };

        public byte bDataType;
        public byte bMapType;
        /// <summary>
        /// Defaults to 0, which is the None value of DB_MINERAL_WAR_DATA.CityType.
        /// </summary>
        public byte bCityType = 0;

        public C2M_GetMineralWarData()
        {
            ID = ProtocolID.C2M_GetMineralWarData;

        }
        public static C2M_GetMineralWarData Load(byte[] UnpackData)
        {
            C2M_GetMineralWarData ret = new C2M_GetMineralWarData();
            ret.Unpack(UnpackData);
            return ret;
        }

        public static C2M_GetMineralWarData Load(string p)
        {
            C2M_GetMineralWarData ret = new C2M_GetMineralWarData();
            ret.Parse(p);
            return ret;
        }

        public override void DefaultPack(bool packID)
        {
            TELRELIN.Network.BinaryPacker packer = new TELRELIN.Network.BinaryPacker();
            // The ID is written only when packID is true. The reader must pass the same flag to
            // DefaultUnpack.
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        /// <summary>
        /// Field order here and in UnpackMembers must stay the same: data type, then map type, then
        /// city type.
        /// </summary>
        public override void PackMembers(ref TELRELIN.Network.BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_byte(bDataType);
            packer.Pack_byte(bMapType);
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
            bDataType = Unpacker.Get_byte();
            bMapType = Unpacker.Get_byte();
            bCityType = Unpacker.Get_byte();
        }
		

        public override string DefaultToString()
        {
            string ret = base.DefaultToString();
            if (ret != "") ret = "{" + ret + "},";
            // With an empty base part and bDataType 4, bMapType 10, bCityType 2, the text is
            // "4,a,2,".
            ret = ret + bDataType.ToString("x") + ",";
            ret = ret + bMapType.ToString("x") + ",";
            ret = ret + bCityType.ToString("x") + ",";
            return ret;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;

            // A leading brace marks the base section. p is advanced past it only when the base
            // parse succeeds and a "}," follows.
            if (p[0] == '{')
            {
                string n = p.Substring(1);
                if (base.DefaultParse(ref n))
                {
                    int e = n.IndexOf("},");
                    if (e >= 0) p = n.Substring(e + 2);
                }
            }

            // Returns false at the first field that fails. Fields before it keep their newly
            // parsed values.
            if (!ParseByte(ref p, ref bDataType)) return false;
            if (!ParseByte(ref p, ref bMapType)) return false;
            if (!ParseByte(ref p, ref bCityType)) return false;
            return true;
        }

	}
}
