/*
 * Defines world-boss and lab-result messages and stored records. Each derives from ProtocolBase
 * and converts both to a binary buffer and to a comma-separated text form. In every class,
 * DefaultPack optionally writes the ID and then calls PackMembers, DefaultUnpack mirrors that and
 * records how far it read, and DefaultToString/DefaultParse do the same for text, with the base
 * fields wrapped in braces. Readers consume fields strictly in sequence, so each Pack/Unpack pair
 * and each ToString/Parse pair must keep identical field order. The DB records are nested inside
 * the A2M messages.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    using System;
    using TELRELIN.GameData;

    /// <summary>
    /// Carries a hero's unique id and an array of LabResultInfo entries. The array is written with
    /// PackArray and read back with GetArray_ProtocolBase, so each entry goes through its own
    /// ProtocolBase serialisation.
    /// </summary>
    public class M2C_TakeSecretLabResult : ProtocolBase
    {
        /// <summary>
        /// Byte-backed enumeration whose values follow declaration order, from None as 0 to Hurt as
        /// 7, so each value fits in a single byte.
        /// </summary>
        public enum ValCatalogues : byte
        {
            None,
            HP,
            Atk,
            Def,
            Crit,
            CritHurt,
            Resist,
            Hurt
        }

        public long heroUid;

        /// <summary>
        /// Starts as an empty array so that packing and ToString work before any results are
        /// assigned. UnpackMembers and DefaultParse replace the whole array rather than appending
        /// to it.
        /// </summary>
        public LabResultInfo[] LabResults = new LabResultInfo[0];

		/// <summary>
		/// 构造
		/// </summary>
        public M2C_TakeSecretLabResult()
		{
			// Each constructor stamps its protocol ID here. DefaultPack writes this ID only when
			// packID is true, and DefaultUnpack overwrites it from the buffer only when unpackID
			// is true.
			ID = ProtocolID.M2C_TakeSecretLabResult;
		}

        /// <summary>
        /// 构造
        /// </summary>
        public static M2C_TakeSecretLabResult Load( byte[] UnpackData )
		{
			// Builds a fresh instance, so fields keep their initialiser defaults until the base
			// Unpack fills them from the buffer.
			M2C_TakeSecretLabResult newData = new M2C_TakeSecretLabResult();
			newData.Unpack(UnpackData);
			return newData;
		}

        public static M2C_TakeSecretLabResult Load( string p )
		{
			// Nothing returned by Parse is inspected here, so the caller gets the instance back
			// even when the text could not be fully read.
			M2C_TakeSecretLabResult newData = new M2C_TakeSecretLabResult();
			newData.Parse(p);
			return newData;
		}

        public override void DefaultPack( bool packID )
		{
			BinaryPacker packer = new BinaryPacker();
            // The ID goes out as an unsigned 32-bit prefix. The reading side must pass a matching
            // unpackID flag, or every later field is read from the wrong position.
            if (packID) packer.PackU32((uint)ID);
            this.PackMembers(ref packer);
			// A new packer is created on each call, so packing twice replaces Data rather than
			// appending to it.
			Data = packer.GetBuffer();
		}

        public override void PackMembers(ref BinaryPacker packer)
		{
			// Base members are written first because UnpackMembers also reads base members first;
			// swapping the order would misalign every field.
			base.PackMembers(ref packer);
			packer.Pack_int64(heroUid);;
			packer.PackArray(LabResults);;
		}

        public override void DefaultUnpack( byte[] UnpackData, bool unpackID )
		{
			var Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            this.UnpackMembers(ref Unpacker);
			// Stores the unpacker's position after the last field, which is how much of UnpackData
			// this message consumed.
			UnpackedIndex = Unpacker.Index;
		}

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			heroUid = Unpacker.Get_int64();;
			// Each LabResultInfo is built through its own unpacking, so any change to that type's
			// layout also changes this message's layout.
			LabResults = Unpacker.GetArray_ProtocolBase<LabResultInfo>();;
		}

        public override string DefaultToString()
		{
			string __value = base.DefaultToString();
			// The base text is wrapped as {base}, only when it is non-empty. DefaultParse
			// recognises the leading brace and skips past the following '},'.
			if (__value != "") __value = "{" + __value + "},";
			// Numbers are written in lowercase hexadecimal with no prefix. For example, a heroUid
			// of 255 becomes ff, so the text form is not decimal.
			__value += heroUid.ToString("x")+",";
			__value += ArrayToString(LabResults)+",";
			return __value;
		}

        public override bool DefaultParse(ref string p)
		{
			// An empty string counts as success and leaves every field unchanged.
			if (p == "") return true;
			if (p[0] == '{') {
				string tmp = p.Substring(1);
				if (base.DefaultParse(ref tmp))
				{
					// p is moved past the base block only when the base parse succeeds and a '},'
					// is found after it.
					int tmpIndex = tmp.IndexOf("},");
					if (tmpIndex >= 0) p = tmp.Substring(tmpIndex+2);
				}
			}
			// Fields are read in the order DefaultToString wrote them, each parser consuming from
			// p. The first failure returns false, and fields read before it keep their new values.
			if (!ParseLong(ref p, ref heroUid)) return false;
			if (!ParseArray<LabResultInfo>(ref p, out LabResults)) return false;
			return true;
		}
	}
}


namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    using System;
    using System.Globalization;
    using TELRELIN.GameData;

    /// <summary>
    /// Per-group world-boss record holding current and previous-round score, rank and percent, plus
    /// an attempt counter with its update time and a list of award ids. CalResult and
    /// CalResultForActivityWorldBoss roll the current round into the Last fields. GetAward maps
    /// Rank and Percent to item ids, and IsTimesLimit checks Times against a configured cap.
    /// </summary>
    public class DB_WORLDBOSS_DATA : ProtocolBase
    {
        public string InviteID = "";

        public string Name = "";

        public byte Level;

        public uint Leader;

        public long Score;

        public uint Rank;

        public long LastScore;

        public uint LastRank;

        public uint Times;

        public uint LastStage;

        /// <summary>
        /// Empty by default so packing and ToString never see a null array unless one is assigned.
        /// </summary>
        public uint[] Awards = new uint[0];

        /// <summary>
        /// Stays at MinValue until assigned. IsTimesLimit compares only its Date part, so an
        /// untouched record counts as a different day from any current date other than MinValue's
        /// own.
        /// </summary>
        public System.DateTime UpdateTime = System.DateTime.MinValue;

        /// <summary>
        /// GetAward multiplies this by 1000 before comparing it with a table row's PercentUP and
        /// PercentDown bounds.
        /// </summary>
        public int Percent = 0;

        public int LastPercent = 0;

        /// <summary>
        /// 构造
        /// </summary>
        public DB_WORLDBOSS_DATA()
        {
            ID = ProtocolID.DB_WORLDBOSS_DATA;
        }

        /// <summary>
        /// 构造
        /// </summary>
        public static DB_WORLDBOSS_DATA Load(byte[] UnpackData)
        {
            DB_WORLDBOSS_DATA newData = new DB_WORLDBOSS_DATA();
            newData.Unpack(UnpackData);
            return newData;
        }

        public static DB_WORLDBOSS_DATA Load(string p)
        {
            DB_WORLDBOSS_DATA newData = new DB_WORLDBOSS_DATA();
            newData.Parse(p);
            return newData;
        }

        public override void DefaultPack(bool packID)
        {
            var packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            this.PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_string(InviteID); ;
            packer.Pack_string(Name); ;
            packer.Pack_byte(Level); ;
            packer.Pack_uint32(Leader); ;
            packer.Pack_int64(Score); ;
            packer.Pack_uint32(Rank); ;
            packer.Pack_int64(LastScore); ;
            packer.Pack_uint32(LastRank); ;
            packer.Pack_uint32(Times); ;
            packer.Pack_uint32(LastStage); ;
            // Written as a uint array and read back with GetArray_uint32, so the element type must
            // stay uint on both sides.
            packer.PackArray(Awards); ;
            packer.Pack_int32(Percent); ;
            packer.Pack_int32(LastPercent); ;
            // UpdateTime is packed last, after Percent and LastPercent, which differs from
            // declaration order. UnpackMembers, DefaultToString and DefaultParse follow the same
            // sequence, so all four must change together.
            packer.Pack_datetime(UpdateTime); ;
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            var Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            this.UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            InviteID = Unpacker.Get_string();
            Name = Unpacker.Get_string();
            Level = Unpacker.Get_byte();
            Leader = Unpacker.Get_uint32();
            Score = Unpacker.Get_int64();
            Rank = Unpacker.Get_uint32();
            LastScore = Unpacker.Get_int64();
            LastRank = Unpacker.Get_uint32();
            Times = Unpacker.Get_uint32();
            LastStage = Unpacker.Get_uint32();
            Awards = Unpacker.GetArray_uint32();
            Percent = Unpacker.Get_int32();
            LastPercent = Unpacker.Get_int32();
            // Reading UpdateTime last matches the write order in PackMembers.
            UpdateTime = Unpacker.Get_datetime();
        }

        public override string DefaultToString()
        {
            string __value = base.DefaultToString();
            if (__value != "") __value = "{" + __value + "},";
            __value += InviteID + ",";
            __value += Name + ",";
            // Level is a byte but is written in hex like the other numbers, so 10 becomes a.
            __value += Level.ToString("x") + ",";
            __value += Leader.ToString("x") + ",";
            __value += Score.ToString("x") + ",";
            __value += Rank.ToString("x") + ",";
            __value += LastScore.ToString("x") + ",";
            __value += LastRank.ToString("x") + ",";
            __value += Times.ToString("x") + ",";
            __value += LastStage.ToString("x") + ",";
            __value += ArrayToString(Awards) + ",";
            __value += Percent.ToString("x") + ",";
            __value += LastPercent.ToString("x") + ",";
            // The time uses a fixed invariant-culture pattern with second precision, so
            // milliseconds and DateTime.Kind are not carried in the text form.
            __value += UpdateTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
            return __value;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string tmp = p.Substring(1);
                if (base.DefaultParse(ref tmp))
                {
                    int tmpIndex = tmp.IndexOf("},");
                    if (tmpIndex >= 0) p = tmp.Substring(tmpIndex + 2);
                }
            }
            if (!ParseString(ref p, ref InviteID)) return false;
            if (!ParseString(ref p, ref Name)) return false;
            if (!ParseByte(ref p, ref Level)) return false;
            if (!ParseUInt(ref p, ref Leader)) return false;
            if (!ParseLong(ref p, ref Score)) return false;
            if (!ParseUInt(ref p, ref Rank)) return false;
            if (!ParseLong(ref p, ref LastScore)) return false;
            if (!ParseUInt(ref p, ref LastRank)) return false;
            if (!ParseUInt(ref p, ref Times)) return false;
            if (!ParseUInt(ref p, ref LastStage)) return false;
            // No type argument is given here; the uint[] out parameter fixes the element type.
            if (!ParseArray(ref p, out Awards)) return false;
            if (!ParseInt(ref p, ref Percent)) return false;
            if (!ParseInt(ref p, ref LastPercent)) return false;
            if (!ParseTime(ref p, ref UpdateTime)) return false;
            return true;
        }

        /// <summary>
        /// Returns true only when UpdateTime falls on the same calendar day as SysteTime and Times
        /// has reached the cap read from nParam[0] of price-data entry 400. With a cap of 3, Times
        /// 3 on the same day gives true, while Times 5 recorded on an earlier day gives false
        /// because the date check fails first. This method does not reset Times itself.
        /// </summary>
        public bool IsTimesLimit(DateTime SysteTime)
        {
            return UpdateTime.Date == SysteTime.Date && (Times >= (uint)_GAMEDATA_<uint, _PRICEDATA_>.GetData(400).nParam[0]);
        }

        /// <summary>
        /// 计算排行榜并分配奖励
        /// </summary>
        public void CalResult()
        {
            // The copies must come before the zeroing below, or the Last fields would receive
            // zeros. Awards, UpdateTime and the identity fields are left as they are. Example:
            // Rank 4, Score 900 and Percent 12 become LastRank 4, LastScore 900 and LastPercent
            // 12, and the current values become 0.
            LastRank = Rank;
            LastScore = Score;
            LastPercent = Percent;
            Times = 0;
            LastStage = 0;
            Rank = 0;
            Score = 0;
            Percent = 0;
        }

        /// <summary>
        /// 活动世界boss结算 参加活动发奖品，参加活动但没排名发排名奖，参加活动没排名没百分奖
        /// </summary>
        public void CalResultForActivityWorldBoss()
        {
            // Same rollover as CalResult, except that LastScore is cleared instead of receiving
            // Score. After this call both LastScore and Score are 0, while LastRank and
            // LastPercent keep the old round's values.
            LastRank = Rank;

            LastPercent = Percent;
            Times = 0;
            LastStage = 0;
            Rank = 0;
            LastScore = 0;

            Score = 0;
            Percent = 0;
        }

        /// <summary>
        /// 返回发送的奖励id， 0表示排名没有奖励，1表示百分比无奖励
        /// </summary>
        public uint[] GetAward()
        {
            // Slot 0 receives the rank award and slot 1 the percent award. A slot left at 0 means
            // no matching row supplied an item.
            uint[] awardIDs = new uint[2];
            bool bRank = false;
            // Scans the world-boss table by index from 0 until GetByIndex returns null. Only rows
            // whose param1 is 0 take part.
            for (int index = 0; ; ++index)
            {
                _WORLDBOSSDATA_ aworldbossData = _GAMEDATA_<uint, _WORLDBOSSDATA_>.GetByIndex(index);
                if (aworldbossData == null)
                {
                    break;
                }
                if (aworldbossData.param1 != 0)
                {
                    continue;
                }
                // A rank row needs RankUp above 0 and no greater than RankDown, with Rank inside
                // that inclusive range. bRank keeps the first matching row, so a later overlapping
                // row cannot replace it. Rank 0 never matches, because RankUp must be positive.
                // Example: Rank 7 against a row with RankUp 4 and RankDown 10 takes that row's
                // first item.
                if (!bRank && aworldbossData.RankUp > 0 && aworldbossData.RankUp <= aworldbossData.RankDown 
                    && Rank >= aworldbossData.RankUp && Rank <= aworldbossData.RankDown)
                {
                    // Only the first entry of Item is used, and an empty Item array yields 0.
                    awardIDs[0] = (uint)(aworldbossData.Item.Length > 0 ? aworldbossData.Item[0] : 0);
                    bRank = true;
                }
                // Percent rows are those with both rank bounds at 0. Percent is scaled by 1000 and
                // must fall in the inclusive range from PercentUP to PercentDown. Example: Percent
                // 3 gives 3000, which matches a row with PercentUP 0 and PercentDown 5000.
                if (aworldbossData.RankUp == 0 && aworldbossData.RankDown == 0
                    && aworldbossData.PercentUP >= 0 && aworldbossData.PercentUP < aworldbossData.PercentDown
                    && Percent * 1000 >= aworldbossData.PercentUP && Percent * 1000 <= aworldbossData.PercentDown)
                {
                    awardIDs[1] = (uint)(aworldbossData.Item.Length > 0 ? aworldbossData.Item[0] : 0);
                    // Returns at the first percent match, so rank rows placed after it in the
                    // table are never examined. Table order therefore decides whether a rank award
                    // can still be found.
                    return awardIDs;
                }
            }
            return awardIDs;
        }

        /// <summary>
        /// 创建世界GBOSS
        /// </summary>
        public static DB_WORLDBOSS_DATA Create(string Name, string InviteID, DB_HERO_DATA Leader, byte Level)
        {
            // Only the identity fields come from the arguments, and Leader stores the hero's
            // heroID. Counters, Awards and UpdateTime start at their defaults. A null Leader
            // throws when heroID is read.
            DB_WORLDBOSS_DATA AData = new DB_WORLDBOSS_DATA();
            AData.InviteID = InviteID;
            AData.Name = Name;
            AData.Level = Level;
            AData.Leader = Leader.heroID;
            AData.Score = 0;
            AData.Rank = 0;
            AData.LastScore = 0;
            AData.LastRank = 0;
            AData.Times = 0;
            AData.LastStage = 0;
            AData.Awards = new uint[0];
            AData.Percent = 0;
            AData.LastPercent = 0;
            return AData;
        }
    }

	/// <summary>
	/// Stored state of one world monster boss: the monster id, its remaining HP, the map area it
	/// belongs to, and a death time held as a 64-bit number.
	/// </summary>
	public class DB_WORLD_MONSTER_BOSS_DATA : ProtocolBase
    {
		public uint uMonsterXID;

		public int iBossHP;

		public int iMapAreaID;

		/// <summary>
		/// 死亡时间
		/// </summary>
        public long lDeathTime = 0;

		/// <summary>
		/// 构造
		/// </summary>
        public DB_WORLD_MONSTER_BOSS_DATA()
		{
			ID = ProtocolID.DB_WORLD_MONSTER_BOSS_DATA;
		}

		/// <summary>
		/// 构造
		/// </summary>
        public static DB_WORLD_MONSTER_BOSS_DATA Load( byte[] UnpackData )
		{
            DB_WORLD_MONSTER_BOSS_DATA newData = new DB_WORLD_MONSTER_BOSS_DATA();
			newData.Unpack(UnpackData);
			return newData;
		}

        public static DB_WORLD_MONSTER_BOSS_DATA Load( string p )
		{
            DB_WORLD_MONSTER_BOSS_DATA newData = new DB_WORLD_MONSTER_BOSS_DATA();
			newData.Parse(p);
			return newData;
		}

		public override void DefaultPack( bool packID )
		{
			BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            this.PackMembers(ref packer);
			Data = packer.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_uint32(uMonsterXID);;
			packer.Pack_int32(iBossHP);;
            packer.Pack_int32(iMapAreaID);;
            // Fields are packed in declaration order, and UnpackMembers, DefaultToString and
            // DefaultParse use the same order.
            packer.Pack_int64(lDeathTime);;
		}

		public override void DefaultUnpack( byte[] UnpackData, bool unpackID )
		{
			var Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            this.UnpackMembers(ref Unpacker);
			UnpackedIndex = Unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			uMonsterXID = Unpacker.Get_uint32();;
			iBossHP = Unpacker.Get_int32();;
            iMapAreaID = Unpacker.Get_int32();;
            lDeathTime = Unpacker.Get_int64();;
		}

		public override string DefaultToString()
		{
			string __value = base.DefaultToString();
			if (__value != "") __value = "{" + __value + "},";
			__value += uMonsterXID.ToString("x")+",";
			// iBossHP is signed, and .NET hex formatting prints a negative int as its
			// two's-complement digits, so -1 becomes ffffffff.
			__value += iBossHP.ToString("x")+",";
            __value += iMapAreaID.ToString("x") + ",";
            __value += lDeathTime.ToString("x") + ",";
			return __value;
		}

		public override bool DefaultParse(ref string p)
		{
			if (p == "") return true;
			if (p[0] == '{') {
				string tmp = p.Substring(1);
				if (base.DefaultParse(ref tmp))
				{
					int tmpIndex = tmp.IndexOf("},");
					if (tmpIndex >= 0) p = tmp.Substring(tmpIndex+2);
				}
			}
			if (!ParseUInt(ref p, ref uMonsterXID)) return false;
			if (!ParseInt(ref p, ref iBossHP)) return false;
            if (!ParseInt(ref p, ref iMapAreaID)) return false;
            if (!ParseLong(ref p, ref lDeathTime)) return false;
			return true;
		}

        /// <summary>
        /// 创建世界怪物
        /// </summary>
        public static DB_WORLD_MONSTER_BOSS_DATA Create(_MONSTERDATA_ monsterData, int mapareaID)
        {
            // Starts the boss at full health. iBossHP takes m_Hp from the last entry of
            // monsterData.aMonsterData, so an empty array throws IndexOutOfRangeException.
            // lDeathTime stays 0.
            DB_WORLD_MONSTER_BOSS_DATA AData = new DB_WORLD_MONSTER_BOSS_DATA();
            AData.uMonsterXID = monsterData.id;
            AData.iBossHP = monsterData.aMonsterData[monsterData.aMonsterData.Length - 1].m_Hp;
            AData.iMapAreaID = mapareaID;
            return AData;
        }
        
    }
}


namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    using System;
    using TELRELIN.GameData;

    /// <summary>
    /// A hero's damage report to the server: the hero uid, the m_IsLast flag and the damage dealt
    /// as a signed 32-bit value.
    /// </summary>
    public class C2M_UpdateWorldBoss : ProtocolBase
    {
        public long HerolUID;

        /// <summary>
        /// 特殊刷怪规则，倒计时结束，血量大于一半
        /// </summary>
        public bool m_IsLast;

        /// <summary>
        /// 输出伤害
        /// </summary>
        public int m_Hurt;

        /// <summary>
        /// 构造
        /// </summary>
        public C2M_UpdateWorldBoss()
        {
            ID = ProtocolID.C2M_UpdateWorldBoss;
        }

        /// <summary>
        /// 构造
        /// </summary>
        public static C2M_UpdateWorldBoss Load( byte[] UnpackData )
        {
            C2M_UpdateWorldBoss newData = new C2M_UpdateWorldBoss();
            newData.Unpack(UnpackData);
            return newData;
        }

        public static C2M_UpdateWorldBoss Load( string p )
        {
            C2M_UpdateWorldBoss newData = new C2M_UpdateWorldBoss();
            newData.Parse(p);
            return newData;
        }

        public override void DefaultPack( bool packID )
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            this.PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(HerolUID);;
            packer.Pack_boolean(m_IsLast);;
            packer.Pack_int32(m_Hurt);;
        }

        public override void DefaultUnpack( byte[] UnpackData, bool unpackID )
        {
            var Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            this.UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            HerolUID = Unpacker.Get_int64();;
            m_IsLast = Unpacker.Get_boolean();;
            m_Hurt = Unpacker.Get_int32();;
        }

        public override string DefaultToString()
        {
            string __value = base.DefaultToString();
            if (__value != "") __value = "{" + __value + "},";
            __value += HerolUID.ToString("x")+",";
            // The text form writes the flag as 1 or 0 rather than True or False, and DefaultParse
            // reads it back with ParseBool.
            __value += (m_IsLast ? "1" : "0")+",";
            __value += m_Hurt.ToString("x")+",";
            return __value;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{') {
                string tmp = p.Substring(1);
                if (base.DefaultParse(ref tmp))
                {
                    int tmpIndex = tmp.IndexOf("},");
                    if (tmpIndex >= 0) p = tmp.Substring(tmpIndex+2);
                }
            }
            if (!ParseLong(ref p, ref HerolUID)) return false;
            if (!ParseBool(ref p, ref m_IsLast)) return false;
            if (!ParseInt(ref p, ref m_Hurt)) return false;
            return true;
        }
    }

    /// <summary>
    /// Has no fields of its own. Its packed payload is the optional ID plus whatever the base
    /// members write, and its text form is only the braced base part or an empty string.
    /// </summary>
    public class C2M_UpdateActivityWorldBoss : ProtocolBase
    {
        /// <summary>   
        /// 构造
        /// </summary>
        public C2M_UpdateActivityWorldBoss()
        {
            ID = ProtocolID.C2M_UpdateActivityWorldBoss;
        }

        /// <summary>
        /// 构造
        /// </summary>
        public static C2M_UpdateActivityWorldBoss Load(byte[] UnpackData)
        {
            C2M_UpdateActivityWorldBoss newData = new C2M_UpdateActivityWorldBoss();
            newData.Unpack(UnpackData);
            return newData;
        }

        public static C2M_UpdateActivityWorldBoss Load(string p)
        {
            C2M_UpdateActivityWorldBoss newData = new C2M_UpdateActivityWorldBoss();
            newData.Parse(p);
            return newData;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            this.PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            var Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            this.UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }

        public override string DefaultToString()
        {
            string __value = base.DefaultToString();
            if (__value != "") __value = "{" + __value + "},";
            return __value;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string tmp = p.Substring(1);
                if (base.DefaultParse(ref tmp))
                {
                    int tmpIndex = tmp.IndexOf("},");
                    if (tmpIndex >= 0) p = tmp.Substring(tmpIndex + 2);
                }
            }
            // Returns true whatever remains in p, since no fields of this class follow the base
            // block.
            return true;
        }
    }
}


namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    using System;
    using TELRELIN.GameData;

    /// <summary>
    /// Extends the damage report with a login id, an invite id, a full DB_HERO_DATA snapshot, a
    /// name and a level, so the receiver gets the hero data together with the damage.
    /// </summary>
    public class M2A_UpdateWorldBoss : ProtocolBase
    {
        public long LoginID;

        public string InviteID = "";

        /// <summary>
        /// Initialised to a new instance, so PackProtocolBase and ToString have an object before
        /// any hero is assigned. UnpackMembers and DefaultParse replace it.
        /// </summary>
        public DB_HERO_DATA DBHero = new DB_HERO_DATA();

        public bool m_IsLast;

        public int m_Hurt;
        public string pName = "";
        public int nLevel;
        /// <summary>
        /// 构造
        /// </summary>
        public M2A_UpdateWorldBoss()
        {
            ID = ProtocolID.M2A_UpdateWorldBoss;
        }

        /// <summary>
        /// 构造
        /// </summary>
        public static M2A_UpdateWorldBoss Load( byte[] UnpackData )
        {
            M2A_UpdateWorldBoss newData = new M2A_UpdateWorldBoss();
            newData.Unpack(UnpackData);
            return newData;
        }

        public static M2A_UpdateWorldBoss Load( string p )
        {
            M2A_UpdateWorldBoss newData = new M2A_UpdateWorldBoss();
            newData.Parse(p);
            return newData;
        }

        public override void DefaultPack( bool packID )
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            this.PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(LoginID);;
            packer.Pack_string(InviteID);;
            // The nested hero is packed with the flag false and read in UnpackMembers with
            // GetProtocolBase(false); both sides must pass the same flag.
            packer.PackProtocolBase(DBHero, false);;
            packer.Pack_boolean(m_IsLast);;
            packer.Pack_int32(m_Hurt);;
            packer.Pack_string(pName);;
            packer.Pack_int32(nLevel);;
        }

        public override void DefaultUnpack( byte[] UnpackData, bool unpackID )
        {
            var Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            this.UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            LoginID = Unpacker.Get_int64();;
            InviteID = Unpacker.Get_string();
            DBHero = Unpacker.GetProtocolBase<DB_HERO_DATA>(false);;
            m_IsLast = Unpacker.Get_boolean();;
            m_Hurt = Unpacker.Get_int32();;
            pName = Unpacker.Get_string();;
            nLevel = Unpacker.Get_int32();;

        }

        public override string DefaultToString()
        {
            string __value = base.DefaultToString();
            if (__value != "") __value = "{" + __value + "},";
            __value += LoginID.ToString("x")+",";
            __value += InviteID + ",";
            // The hero's own fields contain commas, so its text is enclosed in braces and
            // DefaultParse reads it back as one unit with ParseProtocol.
            __value += "{" + DBHero.ToString() + "},";
            __value += (m_IsLast ? "1" : "0")+",";
            __value += m_Hurt.ToString("x")+",";
            __value += pName + ",";
            // nLevel is a signed int written in hex, so 20 becomes 14.
            __value += nLevel.ToString("x") + ",";
            return __value;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{') {
                string tmp = p.Substring(1);
                if (base.DefaultParse(ref tmp))
                {
                    int tmpIndex = tmp.IndexOf("},");
                    if (tmpIndex >= 0) p = tmp.Substring(tmpIndex+2);
                }
            }
            if (!ParseLong(ref p, ref LoginID)) return false;
            if (!ParseString(ref p, ref InviteID)) return false;
            if (!ParseProtocol<DB_HERO_DATA>(ref p, out DBHero)) return false;
            if (!ParseBool(ref p, ref m_IsLast)) return false;
            if (!ParseInt(ref p, ref m_Hurt)) return false;
            if (!ParseString(ref p, ref pName)) return false;
            if (!ParseInt(ref p, ref nLevel)) return false;

            return true;
        }
    }

    /// <summary>
    /// Carries only a login id and an invite id, in that order in both the binary and the text
    /// form.
    /// </summary>
    public class M2A_UpdateActivityWorldBoss : ProtocolBase
    {
        public long LoginID;

        public string InviteID = "";



        /// <summary>
        /// 构造
        /// </summary>
        public M2A_UpdateActivityWorldBoss()
        {
            ID = ProtocolID.M2A_UpdateActivityWorldBoss;
        }

        /// <summary>
        /// 构造
        /// </summary>
        public static M2A_UpdateActivityWorldBoss Load(byte[] UnpackData)
        {
            M2A_UpdateActivityWorldBoss newData = new M2A_UpdateActivityWorldBoss();
            newData.Unpack(UnpackData);
            return newData;
        }

        public static M2A_UpdateActivityWorldBoss Load(string p)
        {
            M2A_UpdateActivityWorldBoss newData = new M2A_UpdateActivityWorldBoss();
            newData.Parse(p);
            return newData;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            this.PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(LoginID); ;
            packer.Pack_string(InviteID); ;
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            var Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            this.UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            LoginID = Unpacker.Get_int64(); ;
            InviteID = Unpacker.Get_string();
        }

        public override string DefaultToString()
        {
            string __value = base.DefaultToString();
            if (__value != "") __value = "{" + __value + "},";
            __value += LoginID.ToString("x") + ",";
            __value += InviteID + ",";
            return __value;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string tmp = p.Substring(1);
                if (base.DefaultParse(ref tmp))
                {
                    int tmpIndex = tmp.IndexOf("},");
                    if (tmpIndex >= 0) p = tmp.Substring(tmpIndex + 2);
                }
            }
            if (!ParseLong(ref p, ref LoginID)) return false;
            if (!ParseString(ref p, ref InviteID)) return false;

            return true;
        }
    }
}


namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    using System;
    using TELRELIN.GameData;

    /// <summary>
    /// Bundles a world-boss record, a monster-boss record, a maximum attack value and a flag under
    /// one login id. Both records are nested with PackProtocolBase, so their own PackMembers define
    /// the inner layout and any change there changes this message too.
    /// </summary>
    public class A2M_UpdateWorldBoss : ProtocolBase
    {
        /// <summary>
        /// mapAS登录ID
        /// </summary>
        public long LoginID;

        /// <summary>
        /// 世界操作
        /// </summary>
        public DB_WORLDBOSS_DATA WorldBoss = new DB_WORLDBOSS_DATA();

        /// <summary>
        /// 世界怪物BOSS
        /// </summary>
        public DB_WORLD_MONSTER_BOSS_DATA MonsterBoss = new DB_WORLD_MONSTER_BOSS_DATA();

        /// <summary>
        /// 最大攻击力
        /// </summary>
        public long MaxAtkNum;

        public bool NewPlayerFlag = false;

        /// <summary>
        /// 构造
        /// </summary>
        public A2M_UpdateWorldBoss()
        {
            ID = ProtocolID.A2M_UpdateWorldBoss;
        }

        /// <summary>
        /// 构造
        /// </summary>
        public static A2M_UpdateWorldBoss Load( byte[] UnpackData )
        {
            A2M_UpdateWorldBoss newData = new A2M_UpdateWorldBoss();
            newData.Unpack(UnpackData);
            return newData;
        }

        public static A2M_UpdateWorldBoss Load( string p )
        {
            A2M_UpdateWorldBoss newData = new A2M_UpdateWorldBoss();
            newData.Parse(p);
            return newData;
        }

        public override void DefaultPack( bool packID )
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            this.PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(LoginID);;
            packer.PackProtocolBase(WorldBoss, false);;
            packer.PackProtocolBase(MonsterBoss, false);;
            packer.Pack_int64(MaxAtkNum);;
            // NewPlayerFlag is the last field, so readers expect it after MaxAtkNum in both the
            // binary and the text form.
            packer.Pack_boolean(NewPlayerFlag);
        }

        public override void DefaultUnpack( byte[] UnpackData, bool unpackID )
        {
            var Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            this.UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            LoginID = Unpacker.Get_int64();;
            WorldBoss = Unpacker.GetProtocolBase<DB_WORLDBOSS_DATA>(false);;
            MonsterBoss = Unpacker.GetProtocolBase<DB_WORLD_MONSTER_BOSS_DATA>(false);;
            MaxAtkNum = Unpacker.Get_int64();;
            NewPlayerFlag = Unpacker.Get_boolean();
        }

        public override string DefaultToString()
        {
            string __value = base.DefaultToString();
            if (__value != "") __value = "{" + __value + "},";
            __value += LoginID.ToString("x")+",";
            // Each nested record's text is braced so that its internal commas stay inside one
            // unit.
            __value += "{" + WorldBoss.ToString() + "},";
            __value += "{" + MonsterBoss.ToString() + "},";
            __value += MaxAtkNum.ToString("x")+",";
            __value += (NewPlayerFlag ? "1" : "0")+",";
            return __value;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{') {
                string tmp = p.Substring(1);
                if (base.DefaultParse(ref tmp))
                {
                    int tmpIndex = tmp.IndexOf("},");
                    if (tmpIndex >= 0) p = tmp.Substring(tmpIndex+2);
                }
            }
            if (!ParseLong(ref p, ref LoginID)) return false;
            // The nested records are reassigned through out parameters, so objects held before
            // parsing are replaced rather than updated.
            if (!ParseProtocol<DB_WORLDBOSS_DATA>(ref p, out WorldBoss)) return false;
            if (!ParseProtocol<DB_WORLD_MONSTER_BOSS_DATA>(ref p, out MonsterBoss)) return false;
            if (!ParseLong(ref p, ref MaxAtkNum)) return false;
            if (!ParseBool(ref p, ref NewPlayerFlag)) return false;
            return true;
        }
    }

    /// <summary>
    /// Same shape as A2M_UpdateWorldBoss without the monster record, maximum attack and flag: a
    /// login id followed by one nested DB_WORLDBOSS_DATA.
    /// </summary>
    public class A2M_UpdateActivityWorldBoss : ProtocolBase
    {
        /// <summary>
        /// mapAS登录ID
        /// </summary>
        public long LoginID;

        /// <summary>
        /// 世界操作
        /// </summary>
        public DB_WORLDBOSS_DATA WorldBoss = new DB_WORLDBOSS_DATA();



        /// <summary>
        /// 构造
        /// </summary>
        public A2M_UpdateActivityWorldBoss()
        {
            ID = ProtocolID.A2M_UpdateActivityWorldBoss;
        }

        /// <summary>
        /// 构造
        /// </summary>
        public static A2M_UpdateActivityWorldBoss Load(byte[] UnpackData)
        {
            A2M_UpdateActivityWorldBoss newData = new A2M_UpdateActivityWorldBoss();
            newData.Unpack(UnpackData);
            return newData;
        }

        public static A2M_UpdateActivityWorldBoss Load(string p)
        {
            A2M_UpdateActivityWorldBoss newData = new A2M_UpdateActivityWorldBoss();
            newData.Parse(p);
            return newData;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);
            this.PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(LoginID);; 
            packer.PackProtocolBase(WorldBoss, false); 
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            var Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
            this.UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            LoginID = Unpacker.Get_int64(); ;
            // Reads the record back with the same false flag that PackProtocolBase uses above.
            WorldBoss = Unpacker.GetProtocolBase<DB_WORLDBOSS_DATA>(false); 
        }

        public override string DefaultToString()
        {
            string __value = base.DefaultToString();
            if (__value != "") __value = "{" + __value + "},";
            __value += LoginID.ToString("x") + ",";
            __value += "{" + WorldBoss.ToString() + "},"; 
            return __value;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string tmp = p.Substring(1);
                if (base.DefaultParse(ref tmp))
                {
                    int tmpIndex = tmp.IndexOf("},");
                    if (tmpIndex >= 0) p = tmp.Substring(tmpIndex + 2);
                }
            }
            if (!ParseLong(ref p, ref LoginID)) return false;
            // Parsing stops after the nested record, matching the two fields DefaultToString
            // writes.
            if (!ParseProtocol<DB_WORLDBOSS_DATA>(ref p, out WorldBoss)) return false; 
            return true;
        }
    }
}
