/*
 * A request with no fields of its own: its binary form is the optional protocol ID plus whatever
 * the base members write, and its text form is only the base part. The constructor sets ID to this
 * message's protocol ID, and Load builds an instance from a buffer or a string. Each override just
 * calls the base version and adds nothing.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class C2M_GetAllMineralData : ProtocolBase
    {
        #region ¶ÔÏóËùÓÐÊôÐÔ

        #endregion


        #region ¹¹Ôìº¯Êý

        public C2M_GetAllMineralData()
        {
            ID = ProtocolID.C2M_GetAllMineralData;
        }

        public static C2M_GetAllMineralData Load(Byte[] UnpackData)
        {
            var pack = new C2M_GetAllMineralData();

            pack.Unpack(UnpackData);

            return pack;
        }

        public static C2M_GetAllMineralData Load(string p)
        {
            var pack = new C2M_GetAllMineralData();

            pack.Parse(p);

            return pack;
        }

        #endregion


        #region Pack UnpackÏà¹Ø

        public override void DefaultPack(bool packID)
        {
            var packer = new BinaryPacker();

			// With packID set, the buffer holds only the ID followed by the base members.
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

            // Records where reading stopped, which is right after the base members.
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
            // An empty base result gives an empty string; otherwise it becomes '{...},'.
            if (p != "") p = "{" + p + "},";

            return p;
        }
        #endregion


        #region ¸ù¾Ý×Ö·û´®ÉèÖÃÊôÐÔ

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            // Text after the base part is not read, and the method returns true whether or not the
            // base part parsed.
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
