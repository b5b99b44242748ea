/*
 * Defines a pairing of one hero record with a list of equipment records, used as the element type
 * of DB_MINERAL_WAR_DATA.mineralWarPartyHeroList. Binary and text encoding both write the hero
 * first and the equipment array second. Each part is delegated to DB_HERO_DATA and DB_EQUIP_DATA.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class WineralWarHeroInfo : ProtocolBase
    {
        /// <summary>
        /// Starts as a new record, not null, so printing or packing a fresh instance has an object
        /// to write.
        /// </summary>
        public DB_HERO_DATA mineralWarHero = new DB_HERO_DATA();
        /// <summary>
        /// Empty by default, and replaced by whatever array the stream or text supplies.
        /// </summary>
        public DB_EQUIP_DATA[] mineralWarPartyEquipList = new DB_EQUIP_DATA[0];
        public WineralWarHeroInfo()
        {
            ID = ProtocolID.WineralWarHeroInfo;

        }
        public static WineralWarHeroInfo Load(byte[] UnpackData)
        {
            WineralWarHeroInfo ret = new WineralWarHeroInfo();
            ret.Unpack(UnpackData);
            return ret;
        }

        public static WineralWarHeroInfo Load(string p)
        {
            WineralWarHeroInfo ret = new WineralWarHeroInfo();
            ret.Parse(p);
            return ret;
        }

        public override void DefaultPack(bool packID)
        {
            TELRELIN.Network.BinaryPacker packer = new TELRELIN.Network.BinaryPacker();
            // The ID is written only when packID is true. DefaultUnpack must be called with the
            // same flag.
            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref TELRELIN.Network.BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // The false flag matches GetProtocolBase<DB_HERO_DATA>(false) in UnpackMembers. The
            // hero comes before the equipment on both sides.
            packer.PackProtocolBase(mineralWarHero, false);
            packer.PackArray(mineralWarPartyEquipList);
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
            mineralWarHero = Unpacker.GetProtocolBase<DB_HERO_DATA>(false);
            mineralWarPartyEquipList = Unpacker.GetArray_ProtocolBase<DB_EQUIP_DATA>();
        }
		

        public override string DefaultToString()
        {
            string ret = base.DefaultToString();
            if (ret != "") ret = "{" + ret + "},";
            // The hero text is wrapped in braces, and the equipment list follows through
            // ArrayToString.
            ret = ret + "{" + mineralWarHero.ToString() + "},";
            ret = ret + ArrayToString(mineralWarPartyEquipList) + ",";
            return ret;
        }

        public override bool DefaultParse(ref string p)
        {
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

            // Fails as soon as the hero cannot be parsed, leaving the equipment list untouched.
            if (!ParseProtocol<DB_HERO_DATA>(ref p, out mineralWarHero)) return false;
            if (!ParseArray<DB_EQUIP_DATA>(ref p, out mineralWarPartyEquipList)) return false;
            return true;
        }
    }
}
