/*
 * Carries an action type, a win flag, an account ID, a city type, a list of DB_MINERAL_WAR_DATA
 * records and two 64-bit integer arrays, in binary and comma-separated text form. The constructor
 * sets ID to this message's protocol ID, and Load fills an instance through Unpack or Parse. The
 * wire and text order is base members, bType, isWin, lAccountID, bCityType, the record array,
 * cityMineralDictionary, cityMineralContribution. This differs from the order the fields are
 * declared in, so new fields must follow the method order, not the declarations.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2A_UpdateMineralWar : ProtocolBase
    {
        #region ¶ÔÏóËùÓÐÊôÐÔ
        
		/// <summary>
		/// Byte-based enum nested in the message; bType is a plain byte, and this class itself
		/// never reads or converts the enum.
		/// </summary>
		public enum Type : byte
		{
			None = 0,    //ÎÞÐÐ¶¯
			Battle = 1,    //Ò°ÍâÕ½¶·
			EventBattle = 2,    //¹¤»áÊÂ¼þÕ½¶·
		}

        public Int64 lAccountID;

		/// <summary>
		/// Starts at 0, which equals Type.None.
		/// </summary>
		public byte bType = (byte)0;
		public bool isWin = false;
		public byte bCityType = (byte)0;

		/// <summary>
		/// The arrays start empty rather than null, so a new message packs and prints empty lists.
		/// </summary>
		public DB_MINERAL_WAR_DATA[] dbMineralWarDatas = new DB_MINERAL_WAR_DATA[0]; 
		public Int64[] cityMineralDictionary = new Int64[0];
		public Int64[] cityMineralContribution = new Int64[0];
        #endregion


        #region ¹¹Ôìº¯Êý

        public M2A_UpdateMineralWar()
        {
            ID = ProtocolID.M2A_UpdateMineralWar;
        }

        public static M2A_UpdateMineralWar Load(Byte[] UnpackData)
        {
            var pack = new M2A_UpdateMineralWar();

            pack.Unpack(UnpackData);

            return pack;
        }

        public static M2A_UpdateMineralWar Load(string p)
        {
            var pack = new M2A_UpdateMineralWar();

            pack.Parse(p);

            return pack;
        }

        #endregion


        #region Pack UnpackÏà¹Ø

        public override void DefaultPack(bool packID)
        {
            var packer = new BinaryPacker();

			// The ID is packed only when packID is set; DefaultUnpack must use the same flag.
			if(packID) packer.PackU32((UInt32)ID);
            PackMembers(ref packer);

            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
			// bType and isWin come before lAccountID here, and UnpackMembers, DefaultToString and
			// DefaultParse use this same order.
			packer.Pack_byte(bType);
			packer.Pack_boolean(isWin);
            packer.Pack_int64(lAccountID);
			packer.Pack_byte(bCityType);
			packer.PackArray(dbMineralWarDatas);
			packer.PackArray(cityMineralDictionary);
			packer.PackArray(cityMineralContribution);

        }

        public override void DefaultUnpack(Byte[] UnpackData, bool unpackID)
        {
            var unpacker = new BinaryUnpacker(UnpackData);

			if(unpackID) ID = (ProtocolID) unpacker.GetU32();
            UnpackMembers(ref unpacker);

            // Keeps the position after the last array.
            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
			bType = Unpacker.Get_byte();
			isWin = Unpacker.Get_boolean();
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
            
			p = p + bType.ToString("x") + ",";
			// The flag prints as '1,' or '0,', and ParseBool reads it back from the same place.
			p = p + (isWin ? "1," : "0,");
            p = p + lAccountID.ToString("x") + ",";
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
                    // p3 is the text after base.DefaultParse; p resumes after the first '},' in
                    // it.
                    int i = p3.IndexOf("},");

                    if (i >= 0) p = p3.Substring(i + 2);
                }
            }

			if(!ParseByte(ref p, ref bType))
                return false;
			
			if(!ParseBool(ref p, ref isWin))
                return false;
			if (!ParseLong(ref p, ref lAccountID))
                return false;
			
			if(!ParseByte(ref p, ref bCityType))
                return false;
			
			// Out arguments overwrite their fields even when parsing fails partway, so a false
			// result can leave fields partly updated.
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
