/*
 * Carries an account ID and one DB_MINERAL_WAR_DATA record, and converts them to and from a binary
 * buffer and a comma-separated text form. The constructor sets ID to this message's protocol ID,
 * and Load builds an instance through Unpack or Parse. Binary and text forms both put the base
 * members first, then lAccountID, then the nested record. UnpackMembers and DefaultParse rely on
 * that order, so any change has to be made in all four conversion methods.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2A_UpdateMineralWarParty : ProtocolBase
    {
        #region ¶ÔÏóËùÓÐÊôÐÔ
        /// <summary>
        /// No initializer, so 0 until assigned.
        /// </summary>
        public Int64 lAccountID;

        /// <summary>
        /// An empty record by default so a fresh message can be packed or printed; unpacking and
        /// parsing replace it.
        /// </summary>
        public DB_MINERAL_WAR_DATA dbMineralWarData = new DB_MINERAL_WAR_DATA(); 
        #endregion


        #region ¹¹Ôìº¯Êý

        public M2A_UpdateMineralWarParty()
        {
            ID = ProtocolID.M2A_UpdateMineralWarParty;
        }

        public static M2A_UpdateMineralWarParty Load(Byte[] UnpackData)
        {
            var pack = new M2A_UpdateMineralWarParty();

            pack.Unpack(UnpackData);

            return pack;
        }

        public static M2A_UpdateMineralWarParty Load(string p)
        {
            var pack = new M2A_UpdateMineralWarParty();

            pack.Parse(p);

            return pack;
        }

        #endregion


        #region Pack UnpackÏà¹Ø

        public override void DefaultPack(bool packID)
        {
            var packer = new BinaryPacker();

            // The ID leads the buffer only when packID is true; unpack with the same flag.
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

            // Records the unpacker's position after the record.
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
            // Base text, if any, is wrapped as '{...},' so DefaultParse can detect it.
            if (p != "") p = "{" + p + "},";

            p = p + lAccountID.ToString("x") + ",";
            // The record is braced as one item; account 100 before it prints as '64,'.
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
                    // The search runs on p3 after base.DefaultParse, and p continues past the
                    // first '},'.
                    int i = p3.IndexOf("},");

                    if (i >= 0) p = p3.Substring(i + 2);
                }
            }

            if (!ParseLong(ref p, ref lAccountID))
                return false;

            // Being an out argument, dbMineralWarData is replaced even when this returns false.
            if (!ParseProtocol(ref p, out dbMineralWarData))
                return false;
            return true;
        }
        #endregion
    };
}
