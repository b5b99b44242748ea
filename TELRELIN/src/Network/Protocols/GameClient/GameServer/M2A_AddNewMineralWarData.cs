/*
 * Carries an account ID and one DB_MINERAL_WAR_DATA record, with binary and text forms. The
 * constructor sets ID to this message's protocol ID, and Load builds an instance from a buffer
 * through Unpack or from a string through Parse. In both forms the order is base members,
 * lAccountID, then the nested record. The packing, unpacking, printing and parsing methods depend
 * on that shared order, so a field added to one must be added to all four in the same place.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2A_AddNewMineralWarData : ProtocolBase
    {
        #region ¶ÔÏóËùÓÐÊôÐÔ
        /// <summary>
        /// Has no initializer, so it is 0 until set.
        /// </summary>
        public Int64 lAccountID;
        /// <summary>
        /// A new empty record lets a fresh message be packed or printed; unpacking and parsing swap
        /// in a new object.
        /// </summary>
        public DB_MINERAL_WAR_DATA dbMineralWarData = new DB_MINERAL_WAR_DATA(); 
        #endregion


        #region ¹¹Ôìº¯Êý

        public M2A_AddNewMineralWarData()
        {
            ID = ProtocolID.M2A_AddNewMineralWarData;
        }

        public static M2A_AddNewMineralWarData Load(Byte[] UnpackData)
        {
            var pack = new M2A_AddNewMineralWarData();

            pack.Unpack(UnpackData);

            return pack;
        }

        public static M2A_AddNewMineralWarData Load(string p)
        {
            var pack = new M2A_AddNewMineralWarData();

            pack.Parse(p);

            return pack;
        }

        #endregion


        #region Pack UnpackÏà¹Ø

        public override void DefaultPack(bool packID)
        {
            var packer = new BinaryPacker();

            // Writes the ID only when packID is true; DefaultUnpack must be given the same flag.
            if(packID) packer.PackU32((UInt32)ID);
            
            PackMembers(ref packer);

            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(lAccountID);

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
            lAccountID = Unpacker.Get_int64();

            dbMineralWarData = Unpacker.GetProtocolBase<DB_MINERAL_WAR_DATA>();

        }
        #endregion


        #region ×ª»»×Ö·û´®ÏÔÊ¾

        public override string DefaultToString()
        {
            string p = base.DefaultToString();
            // Non-empty base text becomes '{...},' so the parser can tell it apart by its brace.
            if (p != "") p = "{" + p + "},";

            p = p + lAccountID.ToString("x") + ",";
            // Account 31 prints as '1f,', and the record follows inside braces.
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
                    // Searches p3 as base.DefaultParse left it, and p continues after the first
                    // '},'.
                    int i = p3.IndexOf("},");

                    if (i >= 0) p = p3.Substring(i + 2);
                }
            }

            if (!ParseLong(ref p, ref lAccountID))
                return false;

            // dbMineralWarData is reassigned even when this fails, since it is an out argument.
            if (!ParseProtocol(ref p, out dbMineralWarData))
                return false;
            return true;
        }
        #endregion
    };
}
