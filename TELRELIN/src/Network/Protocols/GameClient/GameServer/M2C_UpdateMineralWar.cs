/*
 * Carries a city type byte, a list of DB_MINERAL_WAR_DATA records and two arrays of 64-bit
 * integers, with no account ID, in binary and text form. The constructor sets ID to this message's
 * protocol ID, and Load fills an instance through Unpack or Parse. All four conversion methods use
 * the order base members, bCityType, the record array, cityMineralDictionary,
 * cityMineralContribution. Nothing here checks that the arrays have matching lengths.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_UpdateMineralWar : ProtocolBase
    {
        #region ¶ÔÏóËùÓÐÊôÐÔ
		/// <summary>
		/// Starts at 0 until set.
		/// </summary>
		public byte bCityType = (byte)0;

        /// <summary>
        /// The arrays start empty rather than null, so a new message packs and prints empty lists.
        /// </summary>
        public DB_MINERAL_WAR_DATA[] dbMineralWarDatas = new DB_MINERAL_WAR_DATA[0]; 
		public Int64[] cityMineralDictionary = new Int64[0];
		public Int64[] cityMineralContribution = new Int64[0];
        #endregion


        #region ¹¹Ôìº¯Êý

        public M2C_UpdateMineralWar()
        {
            ID = ProtocolID.M2C_UpdateMineralWar;
        }

        public static M2C_UpdateMineralWar Load(Byte[] UnpackData)
        {
            var pack = new M2C_UpdateMineralWar();

            pack.Unpack(UnpackData);

            return pack;
        }

        public static M2C_UpdateMineralWar Load(string p)
        {
            var pack = new M2C_UpdateMineralWar();

            pack.Parse(p);

            return pack;
        }

        #endregion


        #region Pack UnpackÏà¹Ø

        public override void DefaultPack(bool packID)
        {
            var packer = new BinaryPacker();

			// The ID is written only when packID is set; DefaultUnpack must match that flag.
			if(packID) packer.PackU32((UInt32)ID);
            PackMembers(ref packer);

            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
			packer.Pack_byte(bCityType);
			// Each array here is read back by its GetArray counterpart in UnpackMembers, in the
			// same slot.
			packer.PackArray(dbMineralWarDatas);
			packer.PackArray(cityMineralDictionary);
			packer.PackArray(cityMineralContribution);

        }

        public override void DefaultUnpack(Byte[] UnpackData, bool unpackID)
        {
            var unpacker = new BinaryUnpacker(UnpackData);

			if(unpackID) ID = (ProtocolID) unpacker.GetU32();
            UnpackMembers(ref unpacker);

            // Position after the last array.
            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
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
            
			// Hex output, so city type 15 prints as 'f,'.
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
                    // p3 reflects what base.DefaultParse consumed; p resumes after the first '},'
                    // in it.
                    int i = p3.IndexOf("},");

                    if (i >= 0) p = p3.Substring(i + 2);
                }
            }

			if(!ParseByte(ref p, ref bCityType))
                return false;
			
			// Out arguments replace their fields even if a later step fails, so a false result can
			// leave fields partly updated.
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
