/*
 * Carries an account ID and one DB_MINERAL_WAR_DATA record as a message with binary and text
 * forms. The constructor sets ID to this message's protocol ID, and Load builds an instance from
 * either a buffer or a string. The binary layout is the base members, then lAccountID, then the
 * nested record; UnpackMembers reads them back in that order. DefaultToString writes the same
 * sequence as text, and DefaultParse consumes it in that order, so the two must change together.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class A2M_UpdateMineralWarParty : ProtocolBase
    {
        #region ¶ÔÏóËùÓÐÊôÐÔ
        public Int64 lAccountID = 0;
        /// <summary>
        /// Begins as an empty record so a new message can be packed or printed; unpacking and
        /// parsing put a new object in its place.
        /// </summary>
        public DB_MINERAL_WAR_DATA dbMineralWarData = new DB_MINERAL_WAR_DATA(); 
        #endregion


        #region ¹¹Ôìº¯Êý

        public A2M_UpdateMineralWarParty()
        {
            ID = ProtocolID.A2M_UpdateMineralWarParty;
        }

        public static A2M_UpdateMineralWarParty Load(Byte[] UnpackData)
        {
            var pack = new A2M_UpdateMineralWarParty();

            pack.Unpack(UnpackData);

            return pack;
        }

        public static A2M_UpdateMineralWarParty Load(string p)
        {
            var pack = new A2M_UpdateMineralWarParty();

            pack.Parse(p);

            return pack;
        }

        #endregion


        #region Pack UnpackÏà¹Ø

        public override void DefaultPack(bool packID)
        {
            var packer = new BinaryPacker();

            // Writes the ID only when packID is true; DefaultUnpack needs the same flag to stay
            // aligned.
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
            // Non-empty base text is wrapped in braces with a trailing comma, which DefaultParse
            // looks for.
            if (p != "") p = "{" + p + "},";

            p = p + lAccountID.ToString("x") + ",";
            // The nested record's text is braced so it reads as one item; account 4096 before it
            // prints as '1000,'.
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
                    // Looks in p3 after base.DefaultParse has worked on it, then continues p after
                    // the first '},'.
                    int i = p3.IndexOf("},");

                    if (i >= 0) p = p3.Substring(i + 2);
                }
            }

            if (!ParseLong(ref p, ref lAccountID))
                return false;

            // As an out argument, dbMineralWarData is overwritten even when this fails.
            if (!ParseProtocol(ref p, out dbMineralWarData))
                return false;
            return true;
        }
        #endregion
    };
}
