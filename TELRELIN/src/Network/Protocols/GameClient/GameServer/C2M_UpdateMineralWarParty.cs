/*
 * Carries an array of 64-bit hero unique IDs, converting it to and from a binary buffer and a
 * comma-separated text form. The constructor sets ID to this message's protocol ID, and Load fills
 * an instance through Unpack or Parse. Each conversion writes or reads the base members first and
 * the array second. The array can be empty, and the packing and text helpers carry its length.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class C2M_UpdateMineralWarParty : ProtocolBase
    {
        #region ¶ÔÏóËùÓÐÊôÐÔ

        /// <summary>
        /// Empty array by default rather than null, so a new message packs and prints an empty
        /// list.
        /// </summary>
        public Int64[] lHeroUniqueIDs = new Int64[0];
        #endregion


        #region ¹¹Ôìº¯Êý

        public C2M_UpdateMineralWarParty()
        {
            ID = ProtocolID.C2M_UpdateMineralWarParty;
        }

        public static C2M_UpdateMineralWarParty Load(Byte[] UnpackData)
        {
            var pack = new C2M_UpdateMineralWarParty();

            pack.Unpack(UnpackData);

            return pack;
        }

        public static C2M_UpdateMineralWarParty Load(string p)
        {
            var pack = new C2M_UpdateMineralWarParty();

            pack.Parse(p);

            return pack;
        }

        #endregion


        #region Pack UnpackÏà¹Ø

        public override void DefaultPack(bool packID)
        {
            var packer = new BinaryPacker();

			// The ID is written first only when packID is set; DefaultUnpack must get the same
			// flag.
			if(packID) packer.PackU32((UInt32)ID);
            PackMembers(ref packer);

            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
			// Read back by GetArray_int64 in UnpackMembers at the same position.
			packer.PackArray(lHeroUniqueIDs);
        }

        public override void DefaultUnpack(Byte[] UnpackData, bool unpackID)
        {
            var unpacker = new BinaryUnpacker(UnpackData);

			if(unpackID) ID = (ProtocolID) unpacker.GetU32();
            UnpackMembers(ref unpacker);

            // Position after the array.
            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
			lHeroUniqueIDs = Unpacker.GetArray_int64();
        }
        #endregion


        #region ×ª»»×Ö·û´®ÏÔÊ¾

        public override string DefaultToString()
        {
            string p = base.DefaultToString();
            // Base text, when present, is wrapped as '{...},' for DefaultParse to find.
            if (p != "") p = "{" + p + "},";
            
			p = p + ArrayToString(lHeroUniqueIDs) + ",";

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
                    // p3 may have been advanced by base.DefaultParse; p resumes after the first
                    // '},' in it.
                    int i = p3.IndexOf("},");

                    if (i >= 0) p = p3.Substring(i + 2);
                }
            }

			// As an out argument, the array is replaced even when parsing fails.
			if(!ParseArray(ref p, out lHeroUniqueIDs))
                return false;
			
            return true;
        }
        #endregion
    };
}
