/*
 * Holds one guild application: the applicant's accountID, a nested SamplePlayerData, the target
 * guildID and the time of the application. It has a binary form and a text form. PackMembers and
 * UnpackMembers must write and read the four fields in the same order and with the same types.
 * DefaultToString and DefaultParse must likewise agree on the order and format of the text fields.
 */
using System;
using System.Globalization;


using TELRELIN.Network.Protocols;
using TELRELIN;


namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	//----------------------------------------------------------------------------
	//! DB_GUILD_APPLY_DATA (?,TCP)
	//----------------------------------------------------------------------------
	public class DB_GUILD_APPLY_DATA : ProtocolBase
	{
        // Members
		public long					accountID		= 0;                        //申请人的accountID

		/// <summary>
		/// The nested record is packed and unpacked with the same false flag on both sides.
		/// Unpacking or parsing replaces this object with a new one instead of filling it.
		/// </summary>
		public SamplePlayerData		dbSamplePlayerData	= new SamplePlayerData();   //申请人的玩家数据	

		public long					guildID			= 0;                        //申请的公会的ID
		/// <summary>
		/// Has no initializer, so it starts at DateTime.MinValue and prints as "0001/01/01
		/// 00:00:00" in the text form.
		/// </summary>
		public DateTime				apply_time;                                 //申请时间
		
        

		public DB_GUILD_APPLY_DATA() : base()
		{
			ID = ProtocolID.DB_GUILD_APPLY_DATA;
		}

        public static DB_GUILD_APPLY_DATA Load(byte[] UnpackData)
        {
            DB_GUILD_APPLY_DATA package = new DB_GUILD_APPLY_DATA();
            package.Unpack(UnpackData);
            return package;
        }

        public static DB_GUILD_APPLY_DATA Load(string p)
        {
            DB_GUILD_APPLY_DATA package = new DB_GUILD_APPLY_DATA();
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
			
			// The order here is accountID, nested data, guildID, apply_time. UnpackMembers reads
			// the same sequence, so a change to one must be made to the other.
			packer.Pack_int64(this.accountID);

			packer.PackProtocolBase( this.dbSamplePlayerData, false);

			packer.Pack_int64(this.guildID);
			packer.Pack_datetime(this.apply_time);
			 
        }

        public override void DefaultUnpack(byte[] UnpackData,bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
                this.ID = (ProtocolID)unpacker.GetU32();

            UnpackMembers(ref unpacker);

            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

			this.accountID = Unpacker.Get_int64();

			this.dbSamplePlayerData = Unpacker.GetProtocolBase<SamplePlayerData>( false);

			this.guildID = Unpacker.Get_int64();
			this.apply_time = Unpacker.Get_datetime();
			 
        }


        public override string DefaultToString()
        {
            string str = base.DefaultToString();

            if (str != "")
                str = "{" + str + "},";
                
			// Numbers are written as lowercase hex. For example, accountID 300 becomes "12c,".
			str += this.accountID.ToString("x") + ",";

			// The nested record's own text is wrapped in braces, so its commas stay grouped inside
			// one field.
			str += "{" + this.dbSamplePlayerData.ToString() + "},";

			str += this.guildID.ToString("x") + ",";
			// The invariant culture keeps the slashes and colons fixed whatever the machine
			// locale. Sub-second parts are not written, so a text round trip drops them.
			str += this.apply_time.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
			 
			
            return str;
        }


        public override bool DefaultParse(ref string p)
        {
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

			// Each helper consumes one field from the front of p. The first failure returns false,
			// leaving the fields before it as already parsed.
			if (!ParseLong(ref p, ref this.accountID))
				return false;
			if (!ParseProtocol<SamplePlayerData>(ref p, out this.dbSamplePlayerData))
				return false;
			if (!ParseLong(ref p, ref this.guildID))
				return false;
			if (!ParseTime(ref p, ref this.apply_time))
				return false;
			
			return true;
        }


		#endregion
	}

}
