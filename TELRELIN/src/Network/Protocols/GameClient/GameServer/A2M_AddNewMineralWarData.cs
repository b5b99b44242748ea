/*
 * Carries an account ID and one DB_MINERAL_WAR_DATA record, and converts them to and from a binary
 * buffer and a comma-separated text form. The constructor fixes ID to this message's protocol ID,
 * and the Load overloads build an instance and fill it through Unpack or Parse. Binary packing
 * writes the base members, then lAccountID, then the nested record, and unpacking must read them
 * back in exactly that order. The text form uses the same order, so DefaultToString output and
 * DefaultParse input must match field by field.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class A2M_AddNewMineralWarData : ProtocolBase
    {
        #region ¶ÔÏóËùÓÐÊôÐÔ
        public Int64 lAccountID = 0;
        /// <summary>
        /// Starts as an empty record, so packing or printing a new message has something to write;
        /// UnpackMembers and DefaultParse replace it with a new object.
        /// </summary>
        public DB_MINERAL_WAR_DATA dbPlayerData = new DB_MINERAL_WAR_DATA(); 
        #endregion


        #region ¹¹Ôìº¯Êý

        public A2M_AddNewMineralWarData()
        {
            ID = ProtocolID.A2M_AddNewMineralWarData;
        }

        public static A2M_AddNewMineralWarData Load(Byte[] UnpackData)
        {
            var pack = new A2M_AddNewMineralWarData();

            pack.Unpack(UnpackData);

            return pack;
        }

        public static A2M_AddNewMineralWarData Load(string p)
        {
            var pack = new A2M_AddNewMineralWarData();

            pack.Parse(p);

            return pack;
        }

        #endregion


        #region Pack UnpackÏà¹Ø

        public override void DefaultPack(bool packID)
        {
            var packer = new BinaryPacker();

            // The ID is written first only when packID is set; DefaultUnpack must get the same
            // flag, or the ID value would be read as the first member.
            if(packID) packer.PackU32((UInt32)ID);
            
            PackMembers(ref packer);

            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(lAccountID);

            packer.PackProtocolBase(dbPlayerData);

        }

        public override void DefaultUnpack(Byte[] UnpackData, bool unpackID)
        {
            var unpacker = new BinaryUnpacker(UnpackData);

            if(unpackID) ID = (ProtocolID) unpacker.GetU32();

            UnpackMembers(ref unpacker);

            // Records where the unpacker stopped after the last member.
            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lAccountID = Unpacker.Get_int64();

            dbPlayerData = Unpacker.GetProtocolBase<DB_MINERAL_WAR_DATA>();

        }
        #endregion


        #region ×ª»»×Ö·û´®ÏÔÊ¾

        public override string DefaultToString()
        {
            string p = base.DefaultToString();
            // Non-empty base text is wrapped as '{...},' so DefaultParse can spot it by its
            // leading brace.
            if (p != "") p = "{" + p + "},";

            // Written in hex, so account 255 becomes 'ff,'.
            p = p + lAccountID.ToString("x") + ",";
            p = p + "{" + dbPlayerData.ToString() + "}" + ",";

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
                    // The search runs on p3 as base.DefaultParse left it, and p resumes just after
                    // the first '},' found there.
                    int i = p3.IndexOf("},");

                    if (i >= 0) p = p3.Substring(i + 2);
                }
            }

            if (!ParseLong(ref p, ref lAccountID))
                return false;

            // Because it is an out argument, dbPlayerData is reassigned even when this returns
            // false.
            if (!ParseProtocol(ref p, out dbPlayerData))
                return false;
            return true;
        }
        #endregion
    };
}
