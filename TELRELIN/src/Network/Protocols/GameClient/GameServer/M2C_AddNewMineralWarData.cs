/*
 * A reply with no fields of its own: its binary form is the optional protocol ID plus whatever the
 * base members write, and its text form is only the base part. The constructor sets ID to this
 * message's protocol ID, and Load builds an instance from a buffer or a string. Each override
 * calls the base version and adds nothing, so the message only signals by its ID.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_AddNewMineralWarData : ProtocolBase
    {
        #region ¶ÔÏóËùÓÐÊôÐÔ
         
        #endregion


        #region ¹¹Ôìº¯Êý

        public M2C_AddNewMineralWarData()
        {
            ID = ProtocolID.M2C_AddNewMineralWarData;
        }

        public static M2C_AddNewMineralWarData Load(Byte[] UnpackData)
        {
            var pack = new M2C_AddNewMineralWarData();

            pack.Unpack(UnpackData);

            return pack;
        }

        public static M2C_AddNewMineralWarData Load(string p)
        {
            var pack = new M2C_AddNewMineralWarData();

            pack.Parse(p);

            return pack;
        }

        #endregion


        #region Pack UnpackÏà¹Ø

        public override void DefaultPack(bool packID)
        {
            var packer = new BinaryPacker();

            // With packID set, the buffer holds just the ID and then the base members.
            if(packID) packer.PackU32((UInt32)ID);
            
            PackMembers(ref packer);

            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
        }

        public override void DefaultUnpack(Byte[] UnpackData, bool unpackID)
        {
            var unpacker = new BinaryUnpacker(UnpackData);

            if(unpackID) ID = (ProtocolID) unpacker.GetU32();

            UnpackMembers(ref unpacker);

            // Position right after the base members.
            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }
        #endregion


        #region ×ª»»×Ö·û´®ÏÔÊ¾

        public override string DefaultToString()
        {
            string p = base.DefaultToString();
            // Empty base text stays empty; otherwise it is wrapped as '{...},'.
            if (p != "") p = "{" + p + "},";

            return p;
        }
        #endregion


        #region ¸ù¾Ý×Ö·û´®ÉèÖÃÊôÐÔ

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            // Only a leading base part is consumed, and the result is true whether or not that
            // part parsed.
            if (p[0] == '{')
            {
                string p3 = p.Substring(1);

                if (base.DefaultParse(ref p3))
                {
                    int i = p3.IndexOf("},");

                    if (i >= 0) p = p3.Substring(i + 2);
                }
            }

            return true;
        }
        #endregion
    };
}
