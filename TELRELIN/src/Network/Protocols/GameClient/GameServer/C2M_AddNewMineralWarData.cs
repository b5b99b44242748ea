/*
 * Carries a chosen city type byte and an array of 64-bit party hero IDs, in binary and
 * comma-separated text form. The constructor sets ID to this message's protocol ID, and Load fills
 * an instance through Unpack or Parse. Every conversion handles the base members first, then
 * bChooseCityType, then lPartyHeroID, and all four methods must keep that order. The array may be
 * empty; its length is carried by the packing and text helpers.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class C2M_AddNewMineralWarData : ProtocolBase
    {
        #region ¶ÔÏóËùÓÐÊôÐÔ

        /// <summary>
        /// Defaults to 0 until set.
        /// </summary>
        public byte bChooseCityType;

        /// <summary>
        /// Starts as an empty array, not null, so a new message packs an empty list.
        /// </summary>
        public Int64[] lPartyHeroID = new Int64[0];
        #endregion


        #region ¹¹Ôìº¯Êý

        public C2M_AddNewMineralWarData()
        {
            ID = ProtocolID.C2M_AddNewMineralWarData;
        }

        public static C2M_AddNewMineralWarData Load(Byte[] UnpackData)
        {
            var pack = new C2M_AddNewMineralWarData();

            pack.Unpack(UnpackData);

            return pack;
        }

        public static C2M_AddNewMineralWarData Load(string p)
        {
            var pack = new C2M_AddNewMineralWarData();

            pack.Parse(p);

            return pack;
        }

        #endregion


        #region Pack UnpackÏà¹Ø

        public override void DefaultPack(bool packID)
        {
            var packer = new BinaryPacker();

			// The ID is packed only when packID is true; unpacking must use the same flag.
			if(packID) packer.PackU32((UInt32)ID);
            PackMembers(ref packer);

            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
			// The byte goes before the array, matching the read order in UnpackMembers.
			packer.Pack_byte(bChooseCityType);
			packer.PackArray(lPartyHeroID);
        }

        public override void DefaultUnpack(Byte[] UnpackData, bool unpackID)
        {
            var unpacker = new BinaryUnpacker(UnpackData);

			if(unpackID) ID = (ProtocolID) unpacker.GetU32();
            UnpackMembers(ref unpacker);

            // Keeps the position after the hero ID array.
            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
			bChooseCityType = Unpacker.Get_byte();
			lPartyHeroID = Unpacker.GetArray_int64();
        }
        #endregion


        #region ×ª»»×Ö·û´®ÏÔÊ¾

        public override string DefaultToString()
        {
            string p = base.DefaultToString();
            if (p != "") p = "{" + p + "},";
            
			// Hex output, so city type 12 prints as 'c,'.
			p = p + bChooseCityType.ToString("x") + ",";
			p = p + ArrayToString(lPartyHeroID) + ",";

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
                    // The search is in p3 as left by base.DefaultParse, and p continues after the
                    // first '},' there.
                    int i = p3.IndexOf("},");

                    if (i >= 0) p = p3.Substring(i + 2);
                }
            }

			if(!ParseByte(ref p, ref bChooseCityType))
                return false;
			
			// lPartyHeroID is assigned even if this returns false, because it is an out argument.
			if(!ParseArray(ref p, out lPartyHeroID))
                return false;
			
            return true;
        }
        #endregion
    };
}
