/*
 * Bundles one DB_HERO_DATA record with an array of DB_EQUIP_DATA records after the inherited
 * members. Binary packing writes the hero inline and then the equipment array, and unpacking reads
 * them back in that order. The text form writes the hero in braces followed by the array.
 * DB_PVP_DATA stores three arrays of this type.
 */
using TELRELIN.Network.Protocols.GameClient;
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class PVPHeroInfo : ProtocolBase
    {
        /// <summary>
        /// Both fields start non-null, so DefaultToString can call PVPHero.ToString on a new
        /// instance.
        /// </summary>
        public DB_HERO_DATA PVPHero = new DB_HERO_DATA(); 
        public DB_EQUIP_DATA[] PVPEquips = new DB_EQUIP_DATA[0];

        public PVPHeroInfo()
        {
            this.ID = ProtocolID.PVPHeroInfo;
        }

        static public PVPHeroInfo Load(byte[] UnpackData)
        {

            PVPHeroInfo Protocal = new PVPHeroInfo();
            Protocal.Unpack(UnpackData);

            return Protocal;
        }

        static public PVPHeroInfo Load(string p)
        {

            PVPHeroInfo Protocal = new PVPHeroInfo();
            Protocal.Parse(p);

            return Protocal;
        }

        public override void DefaultPack(bool packID)
        {

            BinaryPacker packer = new BinaryPacker();

            if (packID)
                packer.PackU32((uint)this.ID);

            this.PackMembers(ref packer);
            Data = packer.GetBuffer();
        }


        public override void PackMembers(ref BinaryPacker packer)
        {

            base.PackMembers(ref packer);
            // false is passed here and to GetProtocolBase in UnpackMembers, and both sides must
            // use the same value.
            packer.PackProtocolBase(PVPHero, false);
            packer.PackArray(PVPEquips);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
                this.ID = (ProtocolID)unpacker.GetU32();

            this.UnpackMembers(ref unpacker);

            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            PVPHero = Unpacker.GetProtocolBase<DB_HERO_DATA>(false);
            // The equipment array follows the hero record directly, so the hero must be fully read
            // first.
            PVPEquips = Unpacker.GetArray_ProtocolBase<DB_EQUIP_DATA>();
        }


        public override string DefaultToString()
        {
            string ret = base.DefaultToString();

            if (ret != "")
            {
                ret = "{" + ret + "},";
            }
            ret += "{" + this.PVPHero.ToString() + "},";
            ret += ArrayToString(this.PVPEquips) + ",";
            return ret;
        }


        public override bool DefaultParse(ref String p)
        {
            if (p == "")
                return true;

            if (p[0] == '{')
            {
                String str = p.Substring(1);

                if (base.DefaultParse(ref str))
                {
                    int EndIndex = str.IndexOf("},");

                    if (EndIndex >= 0)
                        p = str.Substring(EndIndex + 2);
                }
            }
            // Both fields are out arguments, so they are replaced even on failure. A failed hero
            // parse returns false before the equipment text is read.
            if (!ParseProtocol<DB_HERO_DATA>(ref p, out PVPHero)) return false;
            if (!ParseArray<DB_EQUIP_DATA>(ref p, out PVPEquips)) return false;
            return true;
        }
    };
};
