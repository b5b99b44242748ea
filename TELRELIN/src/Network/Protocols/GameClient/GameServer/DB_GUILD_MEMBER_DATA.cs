/*
 * Holds one guild member's stored record. It has the guild and account IDs, a nested
 * SamplePlayerData, a one-byte post, join and donation times, a daily donation count, currency and
 * contribution. The four methods PackMembers, UnpackMembers, DefaultToString and DefaultParse must
 * keep these fields in the same order and widths. GetPostName and GetLastLogin turn the post value
 * and the nested record's dtLogin into display strings through _STRINGDATA_.GetString.
 */
using System;
using System.Globalization;


using TELRELIN.Network.Protocols;
using TELRELIN;
using TELRELIN.GameData;


namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	//----------------------------------------------------------------------------
	//! DB_GUILD_MEMBER_DATA (?,TCP)
	//----------------------------------------------------------------------------
	public class DB_GUILD_MEMBER_DATA : ProtocolBase
	{
        // definitions
		public enum PostType : byte
		{
			/// <summary>
			/// None is 0 and matches postTypeValue's default. GetPostName treats it like any
			/// unlisted value.
			/// </summary>
			None							= 0, 
			President						= 1,
			VicePresident					= 2,
			Member							= 3,
		}

        // Members
		public long							guildID							= 0;                            //所属公会ID        
		public long							accountID						= 0;                            //成员ID

		/// <summary>
		/// Packed and unpacked with the same false flag on both sides. Unpacking or parsing assigns
		/// a new object here instead of filling this one.
		/// </summary>
		public SamplePlayerData				dbSamplePlayerData	= new SamplePlayerData();           //公会成员玩家数据

		/// <summary>
		/// Kept as a raw byte, so values outside PostType survive a round trip. GetPostName casts
		/// it back to PostType.
		/// </summary>
		public byte							postTypeValue					= ( byte )( PostType.None );    //职位
		public DateTime						joinTime						= DateTime.MinValue;            //加入时间

		public DateTime						lastDonateTime					= DateTime.MinValue;            //上次捐赠时间(捐赠计算天数)
		/// <summary>
		/// One byte, so it only holds values from 0 to 255.
		/// </summary>
		public byte							donateDailyCount				= 0;                            //捐赠此时 当天使用

		public int							currency						= 0;                            //可用货币
		public int							contribution					= 0;                            //贡献度
		
        

		public DB_GUILD_MEMBER_DATA() : base()
		{
			ID = ProtocolID.DB_GUILD_MEMBER_DATA;
		}

        public static DB_GUILD_MEMBER_DATA Load(byte[] UnpackData)
        {
            DB_GUILD_MEMBER_DATA package = new DB_GUILD_MEMBER_DATA();
            package.Unpack(UnpackData);
            return package;
        }

        public static DB_GUILD_MEMBER_DATA Load(string p)
        {
            DB_GUILD_MEMBER_DATA package = new DB_GUILD_MEMBER_DATA();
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

			packer.PackProtocolBase( this.dbSamplePlayerData, false);

			// After the nested record come two bytes, two timestamps and two 32-bit ints. The
			// order here is postTypeValue, joinTime, lastDonateTime, donateDailyCount, currency,
			// contribution, and UnpackMembers reads the same order.
			packer.Pack_byte(this.postTypeValue);
			packer.Pack_datetime(this.joinTime);
			packer.Pack_datetime(this.lastDonateTime);
			packer.Pack_byte(this.donateDailyCount);
			packer.Pack_int32(this.currency);
			packer.Pack_int32(this.contribution);
			 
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

			this.guildID = Unpacker.Get_int64();
			this.accountID = Unpacker.Get_int64();

			// The false flag must match the one passed to PackProtocolBase, or the nested record
			// is read from the wrong layout.
			this.dbSamplePlayerData = Unpacker.GetProtocolBase<SamplePlayerData>( false);

			this.postTypeValue = Unpacker.Get_byte();
			this.joinTime = Unpacker.Get_datetime();
			this.lastDonateTime = Unpacker.Get_datetime();
			this.donateDailyCount = Unpacker.Get_byte();
			this.currency = Unpacker.Get_int32();
			this.contribution = Unpacker.Get_int32();
			 
        }


        public override string DefaultToString()
        {
            string str = base.DefaultToString();

            if (str != "")
                str = "{" + str + "},";
                
			str += this.guildID.ToString("x") + ",";
			str += this.accountID.ToString("x") + ",";

			// The nested record's text goes inside braces, and ParseProtocol reads it back at this
			// position.
			str += "{" + this.dbSamplePlayerData.ToString() + "},";

			// Bytes and ints print as lowercase hex. For example, postTypeValue 3 prints as "3"
			// and currency 1000 as "3e8".
			str += this.postTypeValue.ToString("x") + ",";
			str += this.joinTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
			str += this.lastDonateTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
			str += this.donateDailyCount.ToString("x") + ",";
			str += this.currency.ToString("x") + ",";
			str += this.contribution.ToString("x") + ",";
			 
			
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

			if (!ParseLong(ref p, ref this.guildID))
				return false;
			if (!ParseLong(ref p, ref this.accountID))
				return false;
			// Parsing replaces dbSamplePlayerData through its out parameter.
			if (!ParseProtocol<SamplePlayerData>(ref p, out this.dbSamplePlayerData))
				return false;
			if (!ParseByte(ref p, ref this.postTypeValue))
				return false;
			if (!ParseTime(ref p, ref this.joinTime))
				return false;
			if (!ParseTime(ref p, ref this.lastDonateTime))
				return false;
			if (!ParseByte(ref p, ref this.donateDailyCount))
				return false;
			if (!ParseInt(ref p, ref this.currency))
				return false;
			if (!ParseInt(ref p, ref this.contribution))
				return false;
			
			return true;
        }


		#endregion
	

		/// <summary>
		/// Maps each known post to a fixed string key. Any other value, including None, leaves the
		/// key at 0, and key 0 is then passed to GetString.
		/// </summary>
		public string	GetPostName()
		{
			uint stringKey = 0;
			switch( ( PostType )postTypeValue )
			{
			case PostType.President:
				stringKey = 5887;
				break;
			case PostType.VicePresident:
				stringKey = 5888;
				break;
			case PostType.Member:
				stringKey = 5889;
				break;
			default:
				break;
			}
			return _STRINGDATA_.GetString( stringKey );
		}

		/// <summary>
		/// Builds text for the time since the nested record's dtLogin, using the largest whole unit
		/// that applies.
		/// </summary>
		public string	GetLastLogin( DateTime now )
		{
			// 算上次登录的天数:加满1整数天就显示那个天数
			long tick = ( now - dbSamplePlayerData.dtLogin ).Ticks;
			if( tick > 0 )
			{
				// 只算年 月 日 时
				DateTime time = new DateTime( tick );

				// Years are checked first, then months, then days. Only the first component above
				// its starting value is reported.
				if( time.Year > 1 )
				{
					return string.Format( _STRINGDATA_.GetString( 5883 ), time.Year - 1 );
				}
				else if( time.Month > 1 )
				{
					return string.Format( _STRINGDATA_.GetString( 5884 ), time.Month - 1 );
				}
				else if( time.Day > 1 )
				{
					return string.Format( _STRINGDATA_.GetString( 5885 ), time.Day - 1 );
				}
				else
					return string.Format( _STRINGDATA_.GetString( 5886 ), Math.Max( 1, time.Hour ) );
			}
			// Reached when now is not after dtLogin, that is, when the elapsed ticks are zero or
			// negative.
			return "";
		}
	}

}
