/*
 * Holds one guild log entry: the guild and member IDs, a one-byte type, the time of the record and
 * a message. The type is stored as a raw byte, with the nested Type enum naming the known values.
 * PackMembers and UnpackMembers must keep the same field order and widths. DefaultToString and
 * DefaultParse must keep the same text order and format. The base class's members come first on
 * both paths.
 */
using System;
using System.Globalization;


using TELRELIN.Network.Protocols;
using TELRELIN;


namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	//----------------------------------------------------------------------------
	//! DB_GUILD_LOG_DATA (?,TCP)
	//----------------------------------------------------------------------------
	public class DB_GUILD_LOG_DATA : ProtocolBase
	{
        // definitions
		public enum Type : byte
		{
			/// <summary>
			/// None is 0, matching typeValue's default. A newly created entry therefore starts
			/// without a type.
			/// </summary>
			None							= 0, 
			General							= 1,
			GymFuel							= 2,
		}

        // Members
		public long							guildID							= 0;            //所属公会ID
		public long							accountID						= 0;            //成员ID

		/// <summary>
		/// Held as a byte, not as Type, so values outside the enum are packed, unpacked and printed
		/// unchanged.
		/// </summary>
		public byte							typeValue						= (byte)Type.None;  //日志类型
		public DateTime						recordTime						= DateTime.MinValue;//记录时间

		public string						message							= "";               //记录内容
		
        

		public DB_GUILD_LOG_DATA() : base()
		{
			ID = ProtocolID.DB_GUILD_LOG_DATA;
		}

        public static DB_GUILD_LOG_DATA Load(byte[] UnpackData)
        {
            DB_GUILD_LOG_DATA package = new DB_GUILD_LOG_DATA();
            package.Unpack(UnpackData);
            return package;
        }

        public static DB_GUILD_LOG_DATA Load(string p)
        {
            DB_GUILD_LOG_DATA package = new DB_GUILD_LOG_DATA();
            package.Parse(p);
            return package;
        }


		// Functions
		#region Override.

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID)
                packer.PackU32((uint)ID);

            PackMembers(ref packer);
				
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
			
			packer.Pack_int64(this.guildID);
			packer.Pack_int64(this.accountID);

			// The type takes exactly one byte in the buffer, and Get_byte reads it back at the
			// same point.
			packer.Pack_byte(this.typeValue);
			packer.Pack_datetime(this.recordTime);

			// The message is the last field on both binary paths. UnpackMembers reads it last with
			// Get_string.
			packer.Pack_string(this.message);
			 
        }

        public override void DefaultUnpack(byte[] UnpackData,bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
                this.ID = (ProtocolID)unpacker.GetU32();

            UnpackMembers(ref unpacker);

            // Keeps the unpacker's read position, so a caller can see how far into UnpackData this
            // entry reached.
            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

			this.guildID = Unpacker.Get_int64();
			this.accountID = Unpacker.Get_int64();

			this.typeValue = Unpacker.Get_byte();
			this.recordTime = Unpacker.Get_datetime();

			this.message = Unpacker.Get_string();
			 
        }


        public override string DefaultToString()
        {
            string str = base.DefaultToString();

            // A non-empty base part is wrapped as "{...}," so DefaultParse can find and skip it.
            if (str != "")
                str = "{" + str + "},";
                
			str += this.guildID.ToString("x") + ",";
			str += this.accountID.ToString("x") + ",";

			// The byte prints as lowercase hex. For example, GymFuel (2) prints as "2" and a raw
			// 255 as "ff".
			str += this.typeValue.ToString("x") + ",";
			// The invariant culture keeps the separators fixed across locales. Seconds are the
			// finest unit written.
			str += this.recordTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";

			// The message is written as it is and followed by a comma.
			str += this.message + ",";
			 
			
            return str;
        }


        public override bool DefaultParse(ref string p)
        {
            // An empty string is accepted, and every field keeps its current value.
            if (p == "")
                return true;

            if (p[0] == '{')
            {
                string tmp = p.Substring(1);
                if (base.DefaultParse(ref tmp))
                {
                    int tmpIdx = tmp.IndexOf("},");
                    if (tmpIdx >= 0)
                        p = tmp.Substring(tmpIdx + 2);
                }
            }

			// Fields are consumed in the order DefaultToString wrote them. The first helper that
			// fails makes the whole parse return false.
			if (!ParseLong(ref p, ref this.guildID))
				return false;
			if (!ParseLong(ref p, ref this.accountID))
				return false;
			// ParseByte matches the one-byte typeValue written as hex above.
			if (!ParseByte(ref p, ref this.typeValue))
				return false;
			if (!ParseTime(ref p, ref this.recordTime))
				return false;
			if (!ParseString(ref p, ref this.message))
				return false;
			
			return true;
        }


		#endregion
	}

}
