/*
 * Holds a guild's stored record: its ID, names and texts, president account, timestamps, join
 * settings, experience counters and contribution total. The same sixteen fields appear in a fixed
 * order across four methods: PackMembers, UnpackMembers, DefaultToString and DefaultParse. The
 * binary pair must agree field by field, both in order and in width. The text pair must agree on
 * order and format. The base class's members come before these fields on both paths.
 */
using System;
using System.Globalization;


using TELRELIN.Network.Protocols;
using TELRELIN;


namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	//----------------------------------------------------------------------------
	//! DB_GUILD_DATA (?,TCP)
	//----------------------------------------------------------------------------
	public class DB_GUILD_DATA : ProtocolBase
	{
        // Members
		public long					uniqueID						= 0;                    //唯一ID
		/// <summary>
		/// The strings start empty rather than null, so a fresh instance can be packed or printed
		/// without null checks.
		/// </summary>
		public string				name							= "";                   //公会名称
		public string				badgeIconName					= "";                   //公会图标名称
		public string				bulletin						= "";                   //公会公告
		public string				introduction					= "";                   //公会简介

		public long					presidentAccountID				= 0;
		/// <summary>
		/// DateTime.MinValue marks an unset time. In the text form it prints as "0001/01/01
		/// 00:00:00".
		/// </summary>
		public DateTime				createTime						= DateTime.MinValue;    //工会创立时间
		public DateTime				presidentResetTime				= DateTime.MinValue;

		public bool					needApply						= false;                //需要审批
		public int					levelLimit						= 0;                    //等级限制
		public long					experience						= 0;                    //工会自身经验
		public long					gymEXP							= 0;                    //消耗品健身轮回经验
		public long					slotMachineEXP					= 0;                    //消耗品老虎机轮回经验
		public long					littleGameEXP					= 0;                    //消耗品小轮回经验
		public int					totalContribution				= 0;                    //总贡献度
		public DateTime				deleteTime						= DateTime.MinValue;    //公会删除时间
		
        

		public DB_GUILD_DATA() : base()
		{
			ID = ProtocolID.DB_GUILD_DATA;
		}

        public static DB_GUILD_DATA Load(byte[] UnpackData)
        {
            DB_GUILD_DATA package = new DB_GUILD_DATA();
            package.Unpack(UnpackData);
            return package;
        }

        public static DB_GUILD_DATA Load(string p)
        {
            DB_GUILD_DATA package = new DB_GUILD_DATA();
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
			
			// Widths matter as much as order. uniqueID, presidentAccountID and the four experience
			// counters are 64-bit, while levelLimit and totalContribution are 32-bit. Reading one
			// with the wrong Get method shifts every field after it.
			packer.Pack_int64(this.uniqueID);
			packer.Pack_string(this.name);
			packer.Pack_string(this.badgeIconName);
			packer.Pack_string(this.bulletin);
			packer.Pack_string(this.introduction);
			packer.Pack_int64(this.presidentAccountID);
			packer.Pack_datetime(this.createTime);
			packer.Pack_datetime(this.presidentResetTime);
			// The flag sits between the two timestamps and levelLimit. UnpackMembers reads it with
			// Get_boolean at the same point.
			packer.Pack_boolean(this.needApply);
			packer.Pack_int32(this.levelLimit);
			packer.Pack_int64(this.experience);
			packer.Pack_int64(this.gymEXP);
			packer.Pack_int64(this.slotMachineEXP);
			packer.Pack_int64(this.littleGameEXP);

			// These two fields come after littleGameEXP in all four methods. A new field has to be
			// placed at one agreed position in each method.
			packer.Pack_int32( this.totalContribution );
			packer.Pack_datetime( this.deleteTime );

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

			// Mirrors PackMembers exactly. For example, reading levelLimit with Get_int64 would
			// swallow the first half of experience.
			this.uniqueID = Unpacker.Get_int64();
			this.name = Unpacker.Get_string();
			this.badgeIconName = Unpacker.Get_string();
			this.bulletin = Unpacker.Get_string();
			this.introduction = Unpacker.Get_string();
			this.presidentAccountID = Unpacker.Get_int64();
			this.createTime = Unpacker.Get_datetime();
			this.presidentResetTime = Unpacker.Get_datetime();
			this.needApply = Unpacker.Get_boolean();
			this.levelLimit = Unpacker.Get_int32();
			this.experience = Unpacker.Get_int64();
			this.gymEXP = Unpacker.Get_int64();
			this.slotMachineEXP = Unpacker.Get_int64();
			this.littleGameEXP = Unpacker.Get_int64();

			this.totalContribution = Unpacker.Get_int32();
			this.deleteTime = Unpacker.Get_datetime();
			
        }


        public override string DefaultToString()
        {
            string str = base.DefaultToString();

            if (str != "")
                str = "{" + str + "},";
                
			str += this.uniqueID.ToString("x") + ",";
			// The four strings are written as they are, each followed by a comma. ParseString in
			// DefaultParse reads them back in the same order.
			str += this.name + ",";
			str += this.badgeIconName + ",";
			str += this.bulletin + ",";
			str += this.introduction + ",";
			str += this.presidentAccountID.ToString("x") + ",";
			str += this.createTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
			str += this.presidentResetTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
			// The boolean becomes "1" or "0", which ParseBool reads back.
			str += ((this.needApply == true) ? "1" : "0") + ",";
			// Integers print as lowercase hex. For example, levelLimit 50 prints as "32" and
			// experience 4096 as "1000".
			str += this.levelLimit.ToString("x") + ",";
			str += this.experience.ToString("x") + ",";
			str += this.gymEXP.ToString("x") + ",";
			str += this.slotMachineEXP.ToString("x") + ",";
			str += this.littleGameEXP.ToString("x") + ",";

			str += this.totalContribution.ToString("x") + ",";

			// The invariant culture keeps the separators fixed across locales. Seconds are the
			// finest unit written.
			str += this.deleteTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
			 
			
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

			// Each helper takes one comma-terminated field off the front of p. A failure stops the
			// parse with false, and the fields after it keep their earlier values.
			if (!ParseLong(ref p, ref this.uniqueID))
				return false;
			if (!ParseString(ref p, ref this.name))
				return false;
			if (!ParseString(ref p, ref this.badgeIconName))
				return false;
			if (!ParseString(ref p, ref this.bulletin))
				return false;
			if (!ParseString(ref p, ref this.introduction))
				return false;
			if (!ParseLong(ref p, ref this.presidentAccountID))
				return false;
			if (!ParseTime(ref p, ref this.createTime))
				return false;
			if (!ParseTime(ref p, ref this.presidentResetTime))
				return false;
			// Reads the "1" or "0" written by DefaultToString.
			if (!ParseBool(ref p, ref this.needApply))
				return false;
			if (!ParseInt(ref p, ref this.levelLimit))
				return false;
			if (!ParseLong(ref p, ref this.experience))
				return false;
			if (!ParseLong(ref p, ref this.gymEXP))
				return false;
			if (!ParseLong(ref p, ref this.slotMachineEXP))
				return false;
			if (!ParseLong(ref p, ref this.littleGameEXP))
				return false;

			// totalContribution uses ParseInt to match its 32-bit width. deleteTime is the last
			// field consumed.
			if (!ParseInt(ref p, ref this.totalContribution))
				return false;

			if (!ParseTime(ref p, ref this.deleteTime))
				return false;
			
			return true;
        }


		#endregion
	}

}
