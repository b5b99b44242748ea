/*
 * Carries a single DB_MINERAL_WAR_DATA record, with no account ID, in binary and comma-separated
 * text form. The constructor sets ID to this message's protocol ID, and Load fills an instance
 * through Unpack or Parse. Binary and text forms both hold the base members first and the record
 * after them. UnpackMembers and DefaultParse depend on that order.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_UpdateMineralWarParty : ProtocolBase
    {
        #region ¶ÔÏóËùÓÐÊôÐÔ
        /// <summary>
        /// Empty record by default so a new message can be packed or printed; unpacking and parsing
        /// replace it.
        /// </summary>
        public DB_MINERAL_WAR_DATA dbMineralWarData = new DB_MINERAL_WAR_DATA(); 
        #endregion


        #region ¹¹Ôìº¯Êý

        public M2C_UpdateMineralWarParty()
        {
            ID = ProtocolID.M2C_UpdateMineralWarParty;
        }

        public static M2C_UpdateMineralWarParty Load(Byte[] UnpackData)
        {
            var pack = new M2C_UpdateMineralWarParty();

            pack.Unpack(UnpackData);

            return pack;
        }

        public static M2C_UpdateMineralWarParty Load(string p)
        {
            var pack = new M2C_UpdateMineralWarParty();

            pack.Parse(p);

            return pack;
        }

        #endregion


        #region Pack UnpackÏà¹Ø

        public override void DefaultPack(bool packID)
        {
            var packer = new BinaryPacker();

            // Packs the ID only when packID is set; unpack with the same flag.
            if(packID) packer.PackU32((UInt32)ID);
            
            PackMembers(ref packer);

            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            packer.PackProtocolBase(dbMineralWarData);

        }

        public override void DefaultUnpack(Byte[] UnpackData, bool unpackID)
        {
            var unpacker = new BinaryUnpacker(UnpackData);

            if(unpackID) ID = (ProtocolID) unpacker.GetU32();

            UnpackMembers(ref unpacker);

            // Records where the unpacker stopped after the record.
            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            dbMineralWarData = Unpacker.GetProtocolBase<DB_MINERAL_WAR_DATA>();

        }
        #endregion


        #region ×ª»»×Ö·û´®ÏÔÊ¾

        public override string DefaultToString()
        {
            string p = base.DefaultToString();
            // Non-empty base text becomes '{...},' for DefaultParse to recognise.
            if (p != "") p = "{" + p + "},";

            // Braces keep the record's own commas inside one item.
            p = p + "{" + dbMineralWarData.ToString() + "}" + ",";

            return p;
        }
        #endregion


        #region ¸ù¾Ý×Ö·û´®ÉèÖÃÊôÐÔ

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string p3 = p.Substring(1);

                if (base.DefaultParse(ref p3))
                {
                    // Searches p3 as base.DefaultParse left it, then continues p after the first
                    // '},'.
                    int i = p3.IndexOf("},");

                    if (i >= 0) p = p3.Substring(i + 2);
                }
            }

            // As an out argument, the field is replaced even when parsing fails.
            if (!ParseProtocol(ref p, out dbMineralWarData))
                return false;
            return true;
        }
        #endregion
    };
}
