/*
 * Holds one gym record (two IDs, a purchased machine count, a daily fuel count, a refuel time and
 * an origin level) and converts it both ways between a binary buffer and a comma-separated text
 * form. PackMembers and UnpackMembers handle the binary side, and DefaultToString and DefaultParse
 * handle the text side. All four write base members first and then the six fields in one fixed
 * order, so a change to one must be repeated in the other three. The Load overloads build a fresh
 * instance and pass the input to the inherited Unpack or Parse.
 */
using System;
using System.Globalization;


using TELRELIN.Network.Protocols;
using TELRELIN;


namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	//----------------------------------------------------------------------------
	//! DB_GUILD_GYM_DATA (?,TCP)
	//----------------------------------------------------------------------------
	public class DB_GUILD_GYM_DATA : ProtocolBase
	{
        // Members
		public long							accountID						= 0;                //成员ID
		public long							guildID							= 0;                //所属公会ID

		/// <summary>
		/// Both counters are 32-bit on the wire; changing either to long changes the layout.
		/// </summary>
		public int							purchasedMachineNumber			= 0;
		public int							fuelDailyCount					= 0;
		public DateTime						refuelingTime					= DateTime.MinValue;
		/// <summary>
		/// A single byte, so values wrap above 255 if assigned from a wider type.
		/// </summary>
		public byte							originLevel						= 0;
		
        

		public DB_GUILD_GYM_DATA() : base()
		{
			// Setting the ID here lets DefaultPack(true) write this protocol's number as the
			// leading 32-bit value.
			ID = ProtocolID.DB_GUILD_GYM_DATA;
		}

        public static DB_GUILD_GYM_DATA Load(byte[] UnpackData)
        {
            DB_GUILD_GYM_DATA package = new DB_GUILD_GYM_DATA();
            package.Unpack(UnpackData);
            return package;
        }

        public static DB_GUILD_GYM_DATA Load(string p)
        {
            DB_GUILD_GYM_DATA package = new DB_GUILD_GYM_DATA();
            package.Parse(p);
            return package;
        }


		// Functions
		#region Override.

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            // With packID false the buffer starts straight at the members, the form a parent
            // message uses when it embeds this record.
            if (packID)
                packer.PackU32((uint)ID);

            PackMembers(ref packer);
				
            // Data is replaced on every call, so it always reflects the fields at the time of the
            // last pack.
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            // Base members go first, in step with the base call that opens UnpackMembers.
            base.PackMembers(ref packer);
			
			// accountID comes before guildID here, the reverse of the member and log records.
			packer.Pack_int64(this.accountID);
			packer.Pack_int64(this.guildID);

			packer.Pack_int32(this.purchasedMachineNumber);
			packer.Pack_int32(this.fuelDailyCount);
			packer.Pack_datetime(this.refuelingTime);
			packer.Pack_byte(this.originLevel);
			 
        }

        public override void DefaultUnpack(byte[] UnpackData,bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
                this.ID = (ProtocolID)unpacker.GetU32();

            UnpackMembers(ref unpacker);

            // UnpackedIndex keeps how far the reader got, so a caller can go on reading bytes
            // after this record.
            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

			this.accountID = Unpacker.Get_int64();
			this.guildID = Unpacker.Get_int64();

			this.purchasedMachineNumber = Unpacker.Get_int32();
			this.fuelDailyCount = Unpacker.Get_int32();
			this.refuelingTime = Unpacker.Get_datetime();
			this.originLevel = Unpacker.Get_byte();
			 
        }


        public override string DefaultToString()
        {
            string str = base.DefaultToString();

            // Base text is wrapped as "{...}," only when it is non-empty, and DefaultParse uses
            // the leading '{' to know whether to skip it.
            if (str != "")
                str = "{" + str + "},";
                
			// Each ID is written in hex, so an accountID of 1000 becomes "3e8,".
			str += this.accountID.ToString("x") + ",";
			str += this.guildID.ToString("x") + ",";

			str += this.purchasedMachineNumber.ToString("x") + ",";
			str += this.fuelDailyCount.ToString("x") + ",";
			str += this.refuelingTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
			// A byte in hex; an origin level of 12 appears as "c".
			str += this.originLevel.ToString("x") + ",";
			 
			
            return str;
        }


        public override bool DefaultParse(ref string p)
        {
            // An empty string counts as success and leaves every field unchanged.
            if (p == "")
                return true;

            if (p[0] == '{')
            {
                string tmp = p.Substring(1);
                if (base.DefaultParse(ref tmp))
                {
                    // Everything up to and including the first "}," is dropped, so the fields are
                    // read from the text that follows the base block.
                    int tmpIdx = tmp.IndexOf("},");
                    if (tmpIdx >= 0)
                        p = tmp.Substring(tmpIdx + 2);
                }
            }

			// The order matches PackMembers, with accountID read first.
			if (!ParseLong(ref p, ref this.accountID))
				return false;
			if (!ParseLong(ref p, ref this.guildID))
				return false;
			if (!ParseInt(ref p, ref this.purchasedMachineNumber))
				return false;
			if (!ParseInt(ref p, ref this.fuelDailyCount))
				return false;
			// refuelingTime is read as second-precision text, so any sub-second part is lost.
			if (!ParseTime(ref p, ref this.refuelingTime))
				return false;
			if (!ParseByte(ref p, ref this.originLevel))
				return false;
			
			return true;
        }


		#endregion
	}

}
