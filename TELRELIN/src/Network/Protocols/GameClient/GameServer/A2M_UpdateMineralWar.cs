/*
 * Carries an account ID, a byte city type, a list of DB_MINERAL_WAR_DATA records and two arrays of
 * 64-bit integers, in binary and text form. The constructor sets ID to this message's protocol ID,
 * and Load fills an instance from a buffer through Unpack or from text through Parse. PackMembers,
 * UnpackMembers, DefaultToString and DefaultParse all walk the fields in one order: base members,
 * lAccountID, bCityType, the record array, cityMineralDictionary, cityMineralContribution.
 * Changing that order in one method without the others breaks round trips. Nothing here ties the
 * lengths of the three arrays to each other.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class A2M_UpdateMineralWar : ProtocolBase
    {
        #region ¶ÔÏóËùÓÐÊôÐÔ
        /// <summary>
        /// Has no initializer, so it is 0 until set.
        /// </summary>
        public Int64 lAccountID;

		public byte bCityType = (byte)0;

        /// <summary>
        /// The array fields begin empty rather than null, so a new message packs and prints empty
        /// lists.
        /// </summary>
        public DB_MINERAL_WAR_DATA[] dbMineralWarDatas = new DB_MINERAL_WAR_DATA[0]; 
		public Int64[] cityMineralDictionary = new Int64[0];
		public Int64[] cityMineralContribution = new Int64[0];
        #endregion


        #region ¹¹Ôìº¯Êý

        public A2M_UpdateMineralWar()
        {
            ID = ProtocolID.A2M_UpdateMineralWar;
        }

        public static A2M_UpdateMineralWar Load(Byte[] UnpackData)
        {
            var pack = new A2M_UpdateMineralWar();

            pack.Unpack(UnpackData);

            return pack;
        }

        public static A2M_UpdateMineralWar Load(string p)
        {
            var pack = new A2M_UpdateMineralWar();

            pack.Parse(p);

            return pack;
        }

        #endregion


        #region Pack UnpackÏà¹Ø

        public override void DefaultPack(bool packID)
        {
            var packer = new BinaryPacker();

			// The ID is written only when packID is set; DefaultUnpack must be called with the
			// same flag.
			if(packID) packer.PackU32((UInt32)ID);
            PackMembers(ref packer);

            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(lAccountID);
			packer.Pack_byte(bCityType);
			// Each array written here is read back by the matching GetArray call in UnpackMembers,
			// in the same position.
			packer.PackArray(dbMineralWarDatas);
			packer.PackArray(cityMineralDictionary);
			packer.PackArray(cityMineralContribution);

        }

        public override void DefaultUnpack(Byte[] UnpackData, bool unpackID)
        {
            var unpacker = new BinaryUnpacker(UnpackData);

			if(unpackID) ID = (ProtocolID) unpacker.GetU32();
            UnpackMembers(ref unpacker);

            // Keeps the unpacker's position after the last array.
            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lAccountID = Unpacker.Get_int64();
			bCityType = Unpacker.Get_byte();
			dbMineralWarDatas = Unpacker.GetArray_ProtocolBase<DB_MINERAL_WAR_DATA>();
			cityMineralDictionary = Unpacker.GetArray_int64();
			cityMineralContribution = Unpacker.GetArray_int64();

        }
        #endregion


        #region ×ª»»×Ö·û´®ÏÔÊ¾

        public override string DefaultToString()
        {
            string p = base.DefaultToString();
            if (p != "") p = "{" + p + "},";
            
            p = p + lAccountID.ToString("x") + ",";
			// Bytes print in hex, so city type 10 shows as 'a,'.
			p = p + bCityType.ToString("x") + ",";
			p = p + ArrayToString(dbMineralWarDatas) + ",";
			p = p + ArrayToString(cityMineralDictionary) + ",";
			p = p + ArrayToString(cityMineralContribution) + ",";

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
                    // p3 here is the text as base.DefaultParse left it; p resumes after the first
                    // '},' in it.
                    int i = p3.IndexOf("},");

                    if (i >= 0) p = p3.Substring(i + 2);
                }
            }

			if (!ParseLong(ref p, ref lAccountID))
                return false;
			
			if(!ParseByte(ref p, ref bCityType))
                return false;
			
			// Each out argument replaces its field even if parsing fails partway, so a false
			// result can leave a mix of new and old values.
			if(!ParseArray(ref p, out dbMineralWarDatas))
                return false;
			
			if(!ParseArray(ref p, out cityMineralDictionary))
                return false;
			
			if(!ParseArray(ref p, out cityMineralContribution))
                return false;
			
            return true;
        }
        #endregion
    };
}
