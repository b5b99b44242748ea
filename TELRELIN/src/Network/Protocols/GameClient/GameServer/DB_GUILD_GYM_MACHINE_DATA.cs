/*
 * Holds one gym machine record (a unique ID, account, guild and hero IDs, a purchase flag, start
 * and use times, and fuel experience) and converts it both ways between a binary buffer and
 * comma-separated text. PackMembers and UnpackMembers move the eight fields through BinaryPacker
 * and BinaryUnpacker, and DefaultToString and DefaultParse give the text form. Base members always
 * come first. The same field order runs through all four methods, so a change in one shifts every
 * later field unless the other three are changed to match. The Load overloads create an instance
 * and pass the input to the inherited Unpack or Parse.
 */
using System;
using System.Globalization;


using TELRELIN.Network.Protocols;
using TELRELIN;


namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	//----------------------------------------------------------------------------
	//! DB_GUILD_GYM_MACHINE_DATA (?,TCP)
	//----------------------------------------------------------------------------
	public class DB_GUILD_GYM_MACHINE_DATA : ProtocolBase
	{
        // Members
		public long							uniqueID						= 0;            //唯一Id
		public long							accountID						= 0;            //玩家ID
		public long							guildID							= 0;            //公会ID

		/// <summary>
		/// heroID sits between guildID and purchased; all four methods must keep that place.
		/// </summary>
		public long							heroID							= 0;            //精灵ID

		public bool							purchased						= false;        //购买
		/// <summary>
		/// Both times start at DateTime.MinValue, so a record that was never filled in packs and
		/// prints that value.
		/// </summary>
		public DateTime						startTime						= DateTime.MinValue;//运作
		public DateTime						useTime							= DateTime.MinValue;//领取时间


		/// <summary>
		/// fuelExp is packed last, after the two times.
		/// </summary>
		public long							fuelExp							= 0;
		
        

		public DB_GUILD_GYM_MACHINE_DATA() : base()
		{
			// Fixing the ID here is what lets DefaultPack(true) lead the buffer with this
			// protocol's number.
			ID = ProtocolID.DB_GUILD_GYM_MACHINE_DATA;
		}

        public static DB_GUILD_GYM_MACHINE_DATA Load(byte[] UnpackData)
        {
            DB_GUILD_GYM_MACHINE_DATA package = new DB_GUILD_GYM_MACHINE_DATA();
            package.Unpack(UnpackData);
            return package;
        }

        public static DB_GUILD_GYM_MACHINE_DATA Load(string p)
        {
            DB_GUILD_GYM_MACHINE_DATA package = new DB_GUILD_GYM_MACHINE_DATA();
            package.Parse(p);
            return package;
        }


		// Functions
		#region Override.

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            // Skipping the ID leaves only the members, which is the layout used when the record is
            // nested inside another message.
            if (packID)
                packer.PackU32((uint)ID);

            PackMembers(ref packer);
				
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            // Base members are written before uniqueID, matching the base call in UnpackMembers.
            base.PackMembers(ref packer);
			
			// uniqueID leads the record, ahead of accountID and guildID.
			packer.Pack_int64(this.uniqueID);

			packer.Pack_int64(this.accountID);
			packer.Pack_int64(this.guildID);

			packer.Pack_int64(this.heroID);

			// The purchase flag and both times form one block that unpack reads in the same order.
			packer.Pack_boolean(this.purchased);
			packer.Pack_datetime(this.startTime);
			packer.Pack_datetime(this.useTime);
			
			// fuelExp is a full 64-bit value, unlike the 32-bit counters in the gym record.
			packer.Pack_int64(this.fuelExp);
			 
        }

        public override void DefaultUnpack(byte[] UnpackData,bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
                this.ID = (ProtocolID)unpacker.GetU32();

            UnpackMembers(ref unpacker);

            // UnpackedIndex records the bytes consumed, so trailing data after this record can
            // still be located.
            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

			// Each read must match the width written by PackMembers; reading heroID as 32-bit, for
			// example, would misalign purchased and both times.
			this.uniqueID = Unpacker.Get_int64();

			this.accountID = Unpacker.Get_int64();
			this.guildID = Unpacker.Get_int64();

			this.heroID = Unpacker.Get_int64();

			this.purchased = Unpacker.Get_boolean();
			this.startTime = Unpacker.Get_datetime();
			this.useTime = Unpacker.Get_datetime();
			
			this.fuelExp = Unpacker.Get_int64();
			 
        }


        public override string DefaultToString()
        {
            string str = base.DefaultToString();

            // The base block is wrapped in braces only when it has content, which is what
            // DefaultParse checks for with its leading '{' test.
            if (str != "")
                str = "{" + str + "},";
                
			// Longs are written in hex, so a uniqueID of 4096 appears as "1000,".
			str += this.uniqueID.ToString("x") + ",";

			str += this.accountID.ToString("x") + ",";
			str += this.guildID.ToString("x") + ",";

			str += this.heroID.ToString("x") + ",";

			// Written as "1" or "0" to match ParseBool.
			str += ((this.purchased == true) ? "1" : "0") + ",";
			str += this.startTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
			// MinValue times print as "0001/01/01 00:00:00", which ParseTime must read back.
			str += this.useTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
			
			// A fuelExp of 255 is written "ff,", and ParseLong reads it back from hex.
			str += this.fuelExp.ToString("x") + ",";
			 
			
            return str;
        }


        public override bool DefaultParse(ref string p)
        {
            // An empty string returns true with no field touched.
            if (p == "")
                return true;

            if (p[0] == '{')
            {
                string tmp = p.Substring(1);
                if (base.DefaultParse(ref tmp))
                {
                    // Only the first "}," after the opening brace ends the base block, and the
                    // fields are parsed from just after it.
                    int tmpIdx = tmp.IndexOf("},");
                    if (tmpIdx >= 0)
                        p = tmp.Substring(tmpIdx + 2);
                }
            }

			if (!ParseLong(ref p, ref this.uniqueID))
				return false;

			if (!ParseLong(ref p, ref this.accountID))
				return false;
			if (!ParseLong(ref p, ref this.guildID))
				return false;

			if (!ParseLong(ref p, ref this.heroID))
				return false;

			// Parsing stops at the first failure; fields already read stay updated.
			if (!ParseBool(ref p, ref this.purchased))
				return false;
			if (!ParseTime(ref p, ref this.startTime))
				return false;
			if (!ParseTime(ref p, ref this.useTime))
				return false;
			
			if (!ParseLong(ref p, ref this.fuelExp))
				return false;
			
			// True is reached only after all eight fields have been read in order.
			return true;
        }


		#endregion
	}

}
