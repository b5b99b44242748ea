/*
 * Defines tower-battle, tower-boss, tower-ranking and town records, all derived from ProtocolBase,
 * each with a binary and a text codec. The constructor stamps the ProtocolID, and the Load
 * factories build a fresh instance and fill it from bytes or text. DefaultPack writes an optional
 * ID, then the base members, then the class's own fields, into Data; DefaultUnpack reads them back
 * in the same order. DefaultToString and DefaultParse use comma-terminated text, with hex numbers
 * and braces around nested records. The four methods in each class must keep one field order.
 * DB_TOWN_DATA also checks and counts its town event against game data, and clears that event
 * state once it ends.
 */
using System;
using System.Globalization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    // ####################################################################
    // GameServer To LoginServer 
    // ####################################################################  
    public class M2A_TowerBattleEnd : ProtocolBase
    {
	    /// <summary>
	    /// Account identifier packed as a signed 64-bit value. In the text form it is printed in
	    /// lowercase hex with no prefix, so 255 becomes "ff".
	    /// </summary>
	    public long							    lAccountID; 
	    public UInt32						    unMapXID; 
	    /// <summary>
	    /// Starts as an empty array rather than null, so a packet built without assigning it still
	    /// has an array to pack. UnpackMembers and DefaultParse replace the whole array instead of
	    /// filling the existing one.
	    /// </summary>
	    public BattleResultAuthData[]			battleResultAuthDatas = new BattleResultAuthData[0]; 
	    /// <summary>
	    /// Nested packet carried whole. PackProtocolBase writes it inside this packet's buffer, and
	    /// the text form wraps it in its own braces.
	    /// </summary>
	    public M2C_BattleEnd					m2c_BattleEnd = new M2C_BattleEnd(); 
        /// <summary>
        /// The constructor only sets ID. DefaultPack writes this ID first when packID is true, and
        /// DefaultUnpack overwrites it from the buffer when unpackID is true.
        /// </summary>
        public M2A_TowerBattleEnd()
        {
		    ID = ProtocolID.M2A_TowerBattleEnd;
	    }
        // Pack/Unpack, Load/ToBinary
	    public static M2A_TowerBattleEnd Load(byte[] UnpackData)
	    {
		    // Factory for received bytes: constructs a fresh instance, whose constructor sets ID,
		    // then hands the buffer to Unpack.
		    M2A_TowerBattleEnd kPacket = new M2A_TowerBattleEnd();
		    kPacket.Unpack(UnpackData);
		    return kPacket;
	    }
	    public static M2A_TowerBattleEnd Load(string p)
	    {
		    // Text counterpart of the byte factory. The value returned by Parse is not looked at,
		    // so the packet comes back whether or not every field was read.
		    M2A_TowerBattleEnd kPacket = new M2A_TowerBattleEnd();
		    kPacket.Parse(p);
		    return kPacket;
	    }
        public override void DefaultPack(bool packID)
        {
            // A new packer on each call means Data is rebuilt from scratch every time it is
            // packed, never appended to.
            BinaryPacker packer = new BinaryPacker();
            // Only Server Side need pack ID 
            if ( packID ) packer.PackU32 ( (UInt32) ID );
            // Pack all members into sub packer first 
            PackMembers(ref packer);
            // Data holds just the bytes written above: the optional four-byte ID, then the base
            // members, then this class's fields.
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            // Base members go first, and UnpackMembers also reads the base first. Both sides must
            // match field for field, or every later value is read from the wrong offset.
            base.PackMembers(ref packer);
            packer.Pack_int64(lAccountID);
            packer.Pack_uint32(unMapXID);
            // Written with PackArray and read back with GetArray_ProtocolBase, so each element
            // travels as a nested ProtocolBase record.
            packer.PackArray(battleResultAuthDatas);
            packer.PackProtocolBase(m2c_BattleEnd);
            
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            // Reading starts at the beginning of UnpackData. When unpackID is true the first four
            // bytes are taken as the ID, so a buffer packed with packID false must be unpacked
            // with unpackID false.
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if ( unpackID ) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            // Stores the unpacker's position after the last field is read.
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            // Reads in exactly the order PackMembers wrote: int64, uint32, array, nested packet.
            lAccountID = Unpacker.Get_int64();
            unMapXID = Unpacker.Get_uint32();
            battleResultAuthDatas = Unpacker.GetArray_ProtocolBase<BattleResultAuthData>();
            m2c_BattleEnd = Unpacker.GetProtocolBase<M2C_BattleEnd>();
            
        }
        // Pack/Unpack, Load/ToBinary
        // Member ToString/Parse
        public override string DefaultToString()
        {
            // A non-empty base string is wrapped as "{...}," so DefaultParse can recognise it by
            // the leading brace.
            string strRet = base.DefaultToString( );
            if(strRet != "")
                strRet = "{" + strRet + "},";
            
            // Every field gets a trailing comma, so the text always ends in one. For example,
            // lAccountID 26 and unMapXID 16 start the member part as "1a,10,".
            strRet += lAccountID.ToString("x") + ",";
            strRet += unMapXID.ToString("x") + ",";
            strRet += ProtocolBase.ArrayToString(battleResultAuthDatas) + ",";
            // Braced like the base part, so the nested packet's own commas stay inside one group.
            strRet += "{" + m2c_BattleEnd.ToString() + "},";
            
            return strRet;
	    }
        public override bool DefaultParse(ref string p)
        {
            // An empty string counts as success and leaves every field at its current value.
            if (p == "") return true;
            if (p[0] == '{')
            {
                string strTemp = p.Substring(1);
                // The base parses from just after the brace. Only if it reports success does the
                // text after the first "}," left in strTemp become the new p. If the base fails,
                // or no "}," remains, p is unchanged and member parsing starts at the brace.
                if (base.DefaultParse(ref strTemp))
                {
                    int nLast = strTemp.IndexOf("},");
                    if (nLast >= 0)
                        p = strTemp.Substring(nLast + 2);
                }
            }
            
            // Each helper takes p by ref and consumes its own field. The first failure returns
            // false at once, so the fields after it are not touched.
            if (!ProtocolBase.ParseLong(ref p, ref lAccountID)) return false;
            if (!ProtocolBase.ParseUInt(ref p, ref unMapXID)) return false;
            // These helpers use out parameters, so once a call is reached its field is reassigned
            // whether it succeeds or not.
            if (!ProtocolBase.ParseArray<BattleResultAuthData>(ref p, out battleResultAuthDatas)) return false;
            if (!ProtocolBase.ParseProtocol<M2C_BattleEnd>(ref p, out m2c_BattleEnd)) return false;
            
            return true;
	    }
        // Member ToString/Parse
    }
    
    // ####################################################################
    // LoginServer To GameServer 
    // ####################################################################
    public class A2M_TowerBattleEnd : ProtocolBase
    {
        public long                             lAccountID; 
        /// <summary>
        /// Declared before stMVPName but packed, unpacked and printed after it. The wire order is
        /// fixed by PackMembers, not by declaration order.
        /// </summary>
        public int                              nTotalDamage;
        /// <summary>
        /// Starts as an empty string rather than null. The text form writes it raw between commas,
        /// with no quoting or escaping.
        /// </summary>
        public string                           stMVPName = "";
        /// <summary>
        /// Embedded record, packed as a nested ProtocolBase and printed inside its own braces, like
        /// the two fields below it.
        /// </summary>
        public DB_TOWER_BOSS_DATA               dbTowerBossData = new DB_TOWER_BOSS_DATA();
        public DB_TOWER_PLAYER_DATA             dbTowerPlayerData = new DB_TOWER_PLAYER_DATA();
        public M2C_BattleEnd					m2c_BattleEnd = new M2C_BattleEnd();
        public A2M_TowerBattleEnd()
        {
		    ID = ProtocolID.A2M_TowerBattleEnd;
	    }
        // Pack/Unpack, Load/ToBinary
	    public static A2M_TowerBattleEnd Load(byte[] UnpackData)
	    {
		    A2M_TowerBattleEnd kPacket = new A2M_TowerBattleEnd();
		    kPacket.Unpack(UnpackData);
		    return kPacket;
	    }
	    public static A2M_TowerBattleEnd Load(string p)
	    {
		    A2M_TowerBattleEnd kPacket = new A2M_TowerBattleEnd();
		    kPacket.Parse(p);
		    return kPacket;
	    }
        public override void DefaultPack(bool packID)
        {
            // Same two-step layout as every class here: optional ID, then PackMembers, then the
            // buffer is copied out to Data.
            BinaryPacker packer = new BinaryPacker();
            // Only Server Side need pack ID 
            if ( packID ) packer.PackU32 ( (UInt32) ID );
            // Pack all members into sub packer first 
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
		    // Wire layout after the base members: int64 account, string name, int32 damage, then
		    // three nested records.
		    packer.Pack_int64 ( lAccountID ); 
            packer.Pack_string ( stMVPName ); 
		    packer.Pack_int32 ( nTotalDamage ); 
		    packer.PackProtocolBase(dbTowerBossData);
		    packer.PackProtocolBase(dbTowerPlayerData);
		    packer.PackProtocolBase(m2c_BattleEnd); 
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if ( unpackID ) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lAccountID = Unpacker.Get_int64();
            // Must be read second. Reading the int32 first would take the string's leading bytes
            // as the damage value and shift everything after it.
            stMVPName = Unpacker.Get_string();
            nTotalDamage = Unpacker.Get_int32();
            dbTowerBossData = Unpacker.GetProtocolBase<DB_TOWER_BOSS_DATA>();
            dbTowerPlayerData = Unpacker.GetProtocolBase<DB_TOWER_PLAYER_DATA>();
            m2c_BattleEnd = Unpacker.GetProtocolBase<M2C_BattleEnd>();
            
        }
        // Pack/Unpack, Load/ToBinary
        // Member ToString/Parse
        public override string DefaultToString()
        {
            string strRet = base.DefaultToString( );
            if(strRet != "")
                strRet = "{" + strRet + "},";
            
            strRet += lAccountID.ToString("x") + ",";
            strRet += stMVPName + ",";
            // Printed in hex, and a negative int shows its two's-complement digits, so -1 becomes
            // "ffffffff".
            strRet += nTotalDamage.ToString("x") + ","; 
            strRet += "{" + dbTowerBossData.ToString() + "},";
            strRet += "{" + dbTowerPlayerData.ToString() + "},";
            strRet += "{" + m2c_BattleEnd.ToString() + "},";
            
            return strRet;
	    }
        public override bool DefaultParse(ref string p)
        {
            // Same empty-string and base-brace handling as the other DefaultParse methods in this
            // file.
            if (p == "") return true;
            if (p[0] == '{')
            {
                string strTemp = p.Substring(1);
                if (base.DefaultParse(ref strTemp))
                {
                    int nLast = strTemp.IndexOf("},");
                    if (nLast >= 0)
                        p = strTemp.Substring(nLast + 2);
                }
            }
            
            if (!ProtocolBase.ParseLong(ref p, ref lAccountID)) return false;
            if (!ProtocolBase.ParseString(ref p, ref stMVPName)) return false;
            // The parse order mirrors DefaultToString: account, name, damage, then the three
            // braced records.
            if (!ProtocolBase.ParseInt(ref p, ref nTotalDamage)) return false;
            if (!ProtocolBase.ParseProtocol<DB_TOWER_BOSS_DATA>(ref p, out dbTowerBossData)) return false;
            if (!ProtocolBase.ParseProtocol<DB_TOWER_PLAYER_DATA>(ref p, out dbTowerPlayerData)) return false; 
            if (!ProtocolBase.ParseProtocol<M2C_BattleEnd>(ref p, out m2c_BattleEnd)) return false;
            
            return true;
	    }
        // Member ToString/Parse
    }

	// ####################################################################
	// LoginServer To GameServer 	저주받은 보스 처치
	// ####################################################################
	public class A2M_TowerBossDeath : ProtocolBase   
	{
		/// <summary>
		/// First of two records of the same type. They are told apart only by position, this one
		/// always first.
		/// </summary>
		public DB_TOWER_BOSS_DATA				dbTowerBossData = new DB_TOWER_BOSS_DATA(); 
		/// <summary>
		/// Because both records share a type, swapping their order on one side only would not make
		/// unpacking fail; it would silently exchange the two.
		/// </summary>
		public DB_TOWER_BOSS_DATA				dbNextTowerBossData = new DB_TOWER_BOSS_DATA(); 
		public A2M_TowerBossDeath()
		{
			ID = ProtocolID.A2M_TowerBossDeath;
		}
		// Pack/Unpack, Load/ToBinary
		public static A2M_TowerBossDeath Load(byte[] UnpackData)
		{
			A2M_TowerBossDeath kPacket = new A2M_TowerBossDeath();
			kPacket.Unpack(UnpackData);
			return kPacket;
		}
		public static A2M_TowerBossDeath Load(string p)
		{
			A2M_TowerBossDeath kPacket = new A2M_TowerBossDeath();
			kPacket.Parse(p);
			return kPacket;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			// Only Server Side need pack ID 
			if ( packID ) packer.PackU32 ( (UInt32) ID );
			// Pack all members into sub packer first 
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			// The current record is packed before the next one, and UnpackMembers and DefaultParse
			// read them in that same order.
			packer.PackProtocolBase(dbTowerBossData);
			packer.PackProtocolBase(dbNextTowerBossData);
		}
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if ( unpackID ) ID = (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			UnpackedIndex = unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			dbTowerBossData = Unpacker.GetProtocolBase<DB_TOWER_BOSS_DATA>();
			dbNextTowerBossData = Unpacker.GetProtocolBase<DB_TOWER_BOSS_DATA>();
		}
		// Pack/Unpack, Load/ToBinary
		// Member ToString/Parse
		public override string DefaultToString()
		{
			string strRet = base.DefaultToString( );
			if(strRet != "")
				strRet = "{" + strRet + "},";
			// Each record is printed in its own braces so the two can be separated again when
			// parsing.
			strRet += "{" + dbTowerBossData.ToString() + "},";
			strRet += "{" + dbNextTowerBossData.ToString() + "},";
			return strRet;
		}
		public override bool DefaultParse(ref string p)
		{
			if (p == "") return true;
			if (p[0] == '{')
			{
				string strTemp = p.Substring(1);
				if (base.DefaultParse(ref strTemp))
				{
					int nLast = strTemp.IndexOf("},");
					if (nLast >= 0)
						p = strTemp.Substring(nLast + 2);
				}
			}
			// Both records use ParseProtocol with the same type argument, so only their order
			// decides which field each lands in.
			if (!ProtocolBase.ParseProtocol<DB_TOWER_BOSS_DATA>(ref p, out dbTowerBossData)) return false;
			if (!ProtocolBase.ParseProtocol<DB_TOWER_BOSS_DATA>(ref p, out dbNextTowerBossData)) return false;
			return true;
		}
		// Member ToString/Parse
	}

	/// <summary>
	/// Carries a single DB_TOWER_BOSS_DATA beyond the base members.
	/// </summary>
	public class M2C_TowerBossDeath : ProtocolBase   
	{
		public DB_TOWER_BOSS_DATA				dbTowerBossData = new DB_TOWER_BOSS_DATA(); 
		public M2C_TowerBossDeath()
		{
			ID = ProtocolID.M2C_TowerBossDeath;
		}
		// Pack/Unpack, Load/ToBinary
		public static M2C_TowerBossDeath Load(byte[] UnpackData)
		{
			M2C_TowerBossDeath kPacket = new M2C_TowerBossDeath();
			kPacket.Unpack(UnpackData);
			return kPacket;
		}
		public static M2C_TowerBossDeath Load(string p)
		{
			M2C_TowerBossDeath kPacket = new M2C_TowerBossDeath();
			kPacket.Parse(p);
			return kPacket;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			// Only Server Side need pack ID 
			if ( packID ) packer.PackU32 ( (UInt32) ID );
			// Pack all members into sub packer first 
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			// The whole payload after the base is this one nested record.
			packer.PackProtocolBase(dbTowerBossData);
		}
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if ( unpackID ) ID = (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			UnpackedIndex = unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			dbTowerBossData = Unpacker.GetProtocolBase<DB_TOWER_BOSS_DATA>();
		}
		// Pack/Unpack, Load/ToBinary
		// Member ToString/Parse
		public override string DefaultToString()
		{
			string strRet = base.DefaultToString( );
			if(strRet != "")
				strRet = "{" + strRet + "},";
			// The record's text goes inside braces followed by a comma, giving "{...},".
			strRet += "{" + dbTowerBossData.ToString() + "},";
			return strRet;
		}
		public override bool DefaultParse(ref string p)
		{
			if (p == "") return true;
			if (p[0] == '{')
			{
				string strTemp = p.Substring(1);
				if (base.DefaultParse(ref strTemp))
				{
					int nLast = strTemp.IndexOf("},");
					if (nLast >= 0)
						p = strTemp.Substring(nLast + 2);
				}
			}
			// Assigned through an out parameter, so it is replaced even when parsing fails.
			if (!ProtocolBase.ParseProtocol<DB_TOWER_BOSS_DATA>(ref p, out dbTowerBossData)) return false;
			return true;
		}
		// Member ToString/Parse
	}

    // ####################################################################
    // GameClient To GameServer 	타워 랭킹 정보 요청
    // ####################################################################
    public class C2M_GetTowerRankingData : ProtocolBase   
    {
	    public UInt32							unMapXID; // 타워 = uiTowerCount, 월드보스 = bossXID
	    public C2M_GetTowerRankingData()
        {
		    // The ID set here is the one DefaultPack writes when packID is true.
		    ID = ProtocolID.C2M_GetTowerRankingData;
	    }
        // Pack/Unpack, Load/ToBinary
	    public static C2M_GetTowerRankingData Load(byte[] UnpackData)
	    {
		    C2M_GetTowerRankingData kPacket = new C2M_GetTowerRankingData();
		    kPacket.Unpack(UnpackData);
		    return kPacket;
	    }
	    public static C2M_GetTowerRankingData Load(string p)
	    {
		    C2M_GetTowerRankingData kPacket = new C2M_GetTowerRankingData();
		    kPacket.Parse(p);
		    return kPacket;
	    }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            // Only Server Side need pack ID 
            if ( packID ) packer.PackU32 ( (UInt32) ID );
            // Pack all members into sub packer first 
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // The payload after the base members is a single uint32.
            packer.Pack_uint32(unMapXID);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if ( unpackID ) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            unMapXID = Unpacker.Get_uint32();
        }
        // Pack/Unpack, Load/ToBinary
        // Member ToString/Parse
        public override string DefaultToString()
        {
            string strRet = base.DefaultToString( );
            if(strRet != "")
                strRet = "{" + strRet + "},";
            // Written in lowercase hex, so unMapXID 300 appears as "12c,".
            strRet += unMapXID.ToString("x") + ",";
            return strRet;
	    }
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string strTemp = p.Substring(1);
                if (base.DefaultParse(ref strTemp))
                {
                    int nLast = strTemp.IndexOf("},");
                    if (nLast >= 0)
                        p = strTemp.Substring(nLast + 2);
                }
            }
            // ParseUInt takes p by ref; the method returns its result directly.
            if (!ProtocolBase.ParseUInt(ref p, ref unMapXID)) return false;
            return true;
	    }
        // Member ToString/Parse
    }

	// ####################################################################
	// GameServer To LoginServer 	타워 랭킹 정보 요청
	// ####################################################################
	public class M2A_GetTowerRankingData : ProtocolBase   
	{
		/// <summary>
		/// Adds an account identifier in front of the same unMapXID that the client request
		/// carries; it is packed before unMapXID.
		/// </summary>
		public long							    lAccountID; 
		public UInt32						    unMapXID; // 타워 = uiTowerCount, 월드보스 = bossXID
		
		public M2A_GetTowerRankingData()
		{
			ID = ProtocolID.M2A_GetTowerRankingData;
		}
		// Pack/Unpack, Load/ToBinary
		public static M2A_GetTowerRankingData Load(byte[] UnpackData)
		{
			M2A_GetTowerRankingData kPacket = new M2A_GetTowerRankingData();
			kPacket.Unpack(UnpackData);
			return kPacket;
		}
		public static M2A_GetTowerRankingData Load(string p)
		{
			M2A_GetTowerRankingData kPacket = new M2A_GetTowerRankingData();
			kPacket.Parse(p);
			return kPacket;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			// Only Server Side need pack ID 
			if ( packID ) packer.PackU32 ( (UInt32) ID );
			// Pack all members into sub packer first 
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			// Order is account, then map value; UnpackMembers and DefaultParse follow it.
			packer.Pack_int64(lAccountID);
			packer.Pack_uint32(unMapXID);
		}
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if ( unpackID ) ID = (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			UnpackedIndex = unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			lAccountID = Unpacker.Get_int64();
			unMapXID = Unpacker.Get_uint32();
		}
		// Pack/Unpack, Load/ToBinary
		// Member ToString/Parse
		public override string DefaultToString()
		{
			string strRet = base.DefaultToString( );
			if(strRet != "")
				strRet = "{" + strRet + "},";
			// Both values print in hex with trailing commas, so account 1 and map 2 give "1,2,".
			strRet += lAccountID.ToString("x") + ",";
			strRet += unMapXID.ToString("x") + ",";
			return strRet;
		}
		public override bool DefaultParse(ref string p)
		{
			if (p == "") return true;
			if (p[0] == '{')
			{
				string strTemp = p.Substring(1);
				if (base.DefaultParse(ref strTemp))
				{
					int nLast = strTemp.IndexOf("},");
					if (nLast >= 0)
						p = strTemp.Substring(nLast + 2);
				}
			}
			if (!ProtocolBase.ParseLong(ref p, ref lAccountID)) return false;
			if (!ProtocolBase.ParseUInt(ref p, ref unMapXID)) return false;
			return true;
		}
		// Member ToString/Parse
	}

	// ####################################################################
	// LoginServer To GameServer 	타워 랭킹 정보 요청
	// ####################################################################
	public class A2M_GetTowerRankingData : ProtocolBase   
	{
		public long							    lAccountID; 
		/// <summary>
		/// Defaults to an empty array, so a reply built with no entries still packs a zero-length
		/// array.
		/// </summary>
		public DB_TOWER_PLAYER_DATA[]			dbTowerPlayerDatas = new DB_TOWER_PLAYER_DATA[0]; 
		public A2M_GetTowerRankingData()
		{
			ID = ProtocolID.A2M_GetTowerRankingData;
		}
		// Pack/Unpack, Load/ToBinary
		public static A2M_GetTowerRankingData Load(byte[] UnpackData)
		{
			A2M_GetTowerRankingData kPacket = new A2M_GetTowerRankingData();
			kPacket.Unpack(UnpackData);
			return kPacket;
		}
		public static A2M_GetTowerRankingData Load(string p)
		{
			A2M_GetTowerRankingData kPacket = new A2M_GetTowerRankingData();
			kPacket.Parse(p);
			return kPacket;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			// Only Server Side need pack ID 
			if ( packID ) packer.PackU32 ( (UInt32) ID );
			// Pack all members into sub packer first 
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_int64(lAccountID);
			// The account comes before the array here and in every other codec method of this
			// class.
			packer.PackArray(dbTowerPlayerDatas);
		}
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if ( unpackID ) ID = (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			UnpackedIndex = unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			lAccountID = Unpacker.Get_int64();
			// Replaces the array reference with the newly read array rather than filling the old
			// one.
			dbTowerPlayerDatas = Unpacker.GetArray_ProtocolBase<DB_TOWER_PLAYER_DATA>();
		}
		// Pack/Unpack, Load/ToBinary
		// Member ToString/Parse
		public override string DefaultToString()
		{
			string strRet = base.DefaultToString( );
			if(strRet != "")
				strRet = "{" + strRet + "},";
			strRet += lAccountID.ToString("x") + ",";
			// ArrayToString yields the whole array as one item, and the comma is added after it.
			strRet += ProtocolBase.ArrayToString(dbTowerPlayerDatas) + ",";
			return strRet;
		}
		public override bool DefaultParse(ref string p)
		{
			if (p == "") return true;
			if (p[0] == '{')
			{
				string strTemp = p.Substring(1);
				if (base.DefaultParse(ref strTemp))
				{
					int nLast = strTemp.IndexOf("},");
					if (nLast >= 0)
						p = strTemp.Substring(nLast + 2);
				}
			}
			if (!ProtocolBase.ParseLong(ref p, ref lAccountID)) return false;
			// ParseArray reads back the single array item that ArrayToString produced.
			if (!ProtocolBase.ParseArray<DB_TOWER_PLAYER_DATA>(ref p, out dbTowerPlayerDatas)) return false;
			return true;
		}
		// Member ToString/Parse
	}

	// ####################################################################
	// GameServer To GameClient 	타워 랭킹 정보 요청
	// ####################################################################
	public class M2C_GetTowerRankingData : ProtocolBase   
	{
		/// <summary>
		/// Holds only the array of player records, with no account identifier.
		/// </summary>
		public DB_TOWER_PLAYER_DATA[]			dbTowerPlayerDatas = new DB_TOWER_PLAYER_DATA[0]; 
		public M2C_GetTowerRankingData()
		{
			ID = ProtocolID.M2C_GetTowerRankingData;
		}
		// Pack/Unpack, Load/ToBinary
		public static M2C_GetTowerRankingData Load(byte[] UnpackData)
		{
			M2C_GetTowerRankingData kPacket = new M2C_GetTowerRankingData();
			kPacket.Unpack(UnpackData);
			return kPacket;
		}
		public static M2C_GetTowerRankingData Load(string p)
		{
			M2C_GetTowerRankingData kPacket = new M2C_GetTowerRankingData();
			kPacket.Parse(p);
			return kPacket;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			// Only Server Side need pack ID 
			if ( packID ) packer.PackU32 ( (UInt32) ID );
			// Pack all members into sub packer first 
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			// The array is the whole payload after the base members.
			packer.PackArray(dbTowerPlayerDatas);
		}
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if ( unpackID ) ID = (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			UnpackedIndex = unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			// The element type must match the one packed, DB_TOWER_PLAYER_DATA, or the nested
			// records are misread.
			dbTowerPlayerDatas = Unpacker.GetArray_ProtocolBase<DB_TOWER_PLAYER_DATA>();
		}
		// Pack/Unpack, Load/ToBinary
		// Member ToString/Parse
		public override string DefaultToString()
		{
			string strRet = base.DefaultToString( );
			if(strRet != "")
				strRet = "{" + strRet + "},";
			// Same array-as-one-item text form as in the account-carrying ranking packet.
			strRet += ProtocolBase.ArrayToString(dbTowerPlayerDatas) + ",";
			return strRet;
		}
		public override bool DefaultParse(ref string p)
		{
			if (p == "") return true;
			if (p[0] == '{')
			{
				string strTemp = p.Substring(1);
				if (base.DefaultParse(ref strTemp))
				{
					int nLast = strTemp.IndexOf("},");
					if (nLast >= 0)
						p = strTemp.Substring(nLast + 2);
				}
			}
			// An out parameter, so the array field is reassigned whenever this line runs.
			if (!ProtocolBase.ParseArray<DB_TOWER_PLAYER_DATA>(ref p, out dbTowerPlayerDatas)) return false;
			return true;
		}
		// Member ToString/Parse
	}

    // ####################################################################
    // DB Savedata  
    // ####################################################################
    public class DB_TOWN_DATA : ProtocolBase
    {
	    /// <summary>
	    /// Six fields are packed in declaration order: two int64 values, int32, uint32, int32, then
	    /// a DateTime.
	    /// </summary>
	    public long							    lTownUID; 
	    public long							    lAccountID;  
	    public int						        nEventTriggerProbability; // 트리거 발생 확률
	    public UInt32						    unEventXID; // 발생한 이벤트
	    public int							    nEventEffectUsedCount; // 이벤트 효과 사용 횟수
	    /// <summary>
	    /// new DateTime() equals DateTime.MinValue, which IsEventEffective treats as already past.
	    /// </summary>
	    public DateTime						    eventEffectEndTime = new DateTime();
        public DB_TOWN_DATA()
        {
		    ID = ProtocolID.DB_TOWN_DATA;
	    }
        // Pack/Unpack, Load/ToBinary
	    public static DB_TOWN_DATA Load(byte[] UnpackData)
	    {
		    DB_TOWN_DATA kPacket = new DB_TOWN_DATA();
		    kPacket.Unpack(UnpackData);
		    return kPacket;
	    }
	    public static DB_TOWN_DATA Load(string p)
	    {
		    DB_TOWN_DATA kPacket = new DB_TOWN_DATA();
		    kPacket.Parse(p);
		    return kPacket;
	    }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            // Only Server Side need pack ID 
            if ( packID ) packer.PackU32 ( (UInt32) ID );
            // Pack all members into sub packer first 
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(lTownUID);
            packer.Pack_int64(lAccountID);
            packer.Pack_int32(nEventTriggerProbability);
            packer.Pack_uint32(unEventXID);
            packer.Pack_int32(nEventEffectUsedCount);
            // The DateTime is packed through Pack_datetime; the text form below keeps only whole
            // seconds.
            packer.Pack_datetime(eventEffectEndTime);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if ( unpackID ) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lTownUID = Unpacker.Get_int64();
            lAccountID = Unpacker.Get_int64();
            nEventTriggerProbability = Unpacker.Get_int32();
            unEventXID = Unpacker.Get_uint32();
            nEventEffectUsedCount = Unpacker.Get_int32();
            eventEffectEndTime = Unpacker.Get_datetime();
        }
        // Pack/Unpack, Load/ToBinary
        // Member ToString/Parse
        public override string DefaultToString()
        {
            string strRet = base.DefaultToString( );
            if(strRet != "")
                strRet = "{" + strRet + "},";
            strRet += lTownUID.ToString("x") + ",";
            strRet += lAccountID.ToString("x") + ",";
            strRet += nEventTriggerProbability.ToString("x") + ",";
            strRet += unEventXID.ToString("x") + ",";
            strRet += nEventEffectUsedCount.ToString("x") + ",";
            // The format has no fraction-of-second part, so milliseconds are lost in a text round
            // trip. The invariant culture keeps the "/" and ":" separators fixed regardless of the
            // machine's locale.
            strRet += eventEffectEndTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
            return strRet;
	    }
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string strTemp = p.Substring(1);
                if (base.DefaultParse(ref strTemp))
                {
                    int nLast = strTemp.IndexOf("},");
                    if (nLast >= 0)
                        p = strTemp.Substring(nLast + 2);
                }
            }
            if (!ProtocolBase.ParseLong(ref p, ref lTownUID)) return false;
            if (!ProtocolBase.ParseLong(ref p, ref lAccountID)) return false;
            if (!ProtocolBase.ParseInt(ref p, ref nEventTriggerProbability)) return false;
            if (!ProtocolBase.ParseUInt(ref p, ref unEventXID)) return false;
            if (!ProtocolBase.ParseInt(ref p, ref nEventEffectUsedCount)) return false;
            // ParseTime must accept the same "yyyy/MM/dd HH:mm:ss" form that DefaultToString
            // writes.
            if (!ProtocolBase.ParseTime(ref p, ref eventEffectEndTime)) return false;
            return true;
	    }
        // Member ToString/Parse

	    public bool IsEventEffective()
	    {
		    // Compares against local DateTime.Now. An end time equal to now still counts as
		    // active.
		    if (eventEffectEndTime >= DateTime.Now)
		    {
			    // An XID of 0 means no event, even while the end time lies in the future.
			    if (unEventXID != 0)
			    {
					// Looks up the event definition by XID. A missing entry makes the event count
					// as not effective.
					var kTownEventData = GameData._GAMEDATA_<uint, GameData._TOWN_EVENT_DATA_>.GetData(unEventXID);
				    // A nMaxCount of 0 means no use limit. Otherwise the event stays effective
				    // while the use count is below the limit: a limit of 3 allows counts 0, 1 and
				    // 2 but not 3.
				    if (kTownEventData != null && (kTownEventData.nMaxCount == 0 || nEventEffectUsedCount < kTownEventData.nMaxCount))
				    {
					    return true;
				    }
			    }
		    }
		    else
		    {
			    // Only the expired branch clears state. The end time is set one second in the past
			    // so later checks still see it as ended. An event still in time but over its
			    // limit, or missing from game data, is left as it is.
			    eventEffectEndTime = DateTime.Now.AddSeconds(-1);
			    unEventXID = 0;
			    nEventEffectUsedCount = 0;
		    }
		    return false;
	    }

	    public bool CheckEventType(GameData._TOWN_EVENT_DATA_.Type type)
	    {
		    // Goes through IsEventEffective first, which may itself reset an expired event before
		    // the type is compared.
		    if (this.IsEventEffective())
		    {
				// Second lookup of the same XID; IsEventEffective has just returned true, which
				// needs a non-null entry for it.
				var kTownEvent = GameData._GAMEDATA_<uint, GameData._TOWN_EVENT_DATA_>.GetData(unEventXID);
			    // The enum value is cast to byte to compare with the definition's stored type
			    // byte.
			    if ((byte)type == kTownEvent.bType)
			    {
				    return true;
			    }
		    }
		    return false;
	    }

	    public void UseEventEffect()
	    {
			// Looks up the definition for whatever unEventXID holds; this method does not call
			// IsEventEffective itself.
			var kTownEvent = GameData._GAMEDATA_<uint, GameData._TOWN_EVENT_DATA_>.GetData(unEventXID);
		    // With nMaxCount 0 the count never moves, matching the unlimited case in
		    // IsEventEffective.
		    if (kTownEvent.nMaxCount != 0)
		    {
			    ++nEventEffectUsedCount;
			    // Equality ends the event, so the reset fires on the use that reaches the limit.
			    // With nMaxCount 2 and a count of 1, this call raises it to 2 and clears the
			    // event.
			    if (nEventEffectUsedCount == kTownEvent.nMaxCount)
			    {
				    // Same reset as the expiry branch of IsEventEffective, so both paths leave the
				    // record in one no-event state.
				    eventEffectEndTime = DateTime.Now.AddSeconds(-1);
				    unEventXID = 0;
				    nEventEffectUsedCount = 0;
			    }
		    }
	    }
    }

    /// <summary>
    /// Ten-field record whose only behavior is the shared binary and text codecs.
    /// </summary>
    public class DB_TOWN_TREASURE_DATA : ProtocolBase
    {
	    public long							    lUID;
	    public long							    lAID; 
	    /// <summary>
	    /// Starts as an empty string and is packed third, between the two int64 values and unXID.
	    /// </summary>
	    public string						    stFriendID = "";
	    public UInt32						    unXID;
	    public int							    nHP; 
	    public int							    nDefense;
	    public int							    nReduceAttack;
	    /// <summary>
	    /// Defaults to DateTime.MinValue, which prints in the text form as "0001/01/01 00:00:00".
	    /// </summary>
	    public DateTime						    dtInvincible = DateTime.MinValue;
	    public DateTime						    dtCreateMonster = DateTime.MinValue;
	    /// <summary>
	    /// Packed with Pack_boolean and printed as "1" or "0" in the text form.
	    /// </summary>
	    public bool							    isDoubleReward;
        public DB_TOWN_TREASURE_DATA()
        {
		    ID = ProtocolID.DB_TOWN_TREASURE_DATA;
	    }
        // Pack/Unpack, Load/ToBinary
	    public static DB_TOWN_TREASURE_DATA Load(byte[] UnpackData)
	    {
		    DB_TOWN_TREASURE_DATA kPacket = new DB_TOWN_TREASURE_DATA();
		    kPacket.Unpack(UnpackData);
		    return kPacket;
	    }
	    public static DB_TOWN_TREASURE_DATA Load(string p)
	    {
		    DB_TOWN_TREASURE_DATA kPacket = new DB_TOWN_TREASURE_DATA();
		    kPacket.Parse(p);
		    return kPacket;
	    }
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            // Only Server Side need pack ID 
            if ( packID ) packer.PackU32 ( (UInt32) ID );
            // Pack all members into sub packer first 
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // Wire order: two int64, string, uint32, three int32, two DateTime, boolean.
            // UnpackMembers below must keep this sequence.
            packer.Pack_int64(lUID);
            packer.Pack_int64(lAID);
            packer.Pack_string(stFriendID);
            packer.Pack_uint32(unXID);
            packer.Pack_int32(nHP);
            packer.Pack_int32(nDefense);
            packer.Pack_int32(nReduceAttack);
            packer.Pack_datetime(dtInvincible);
            packer.Pack_datetime(dtCreateMonster);
            packer.Pack_boolean(isDoubleReward);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if ( unpackID ) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lUID = Unpacker.Get_int64();
            lAID = Unpacker.Get_int64();
            // The string sits between fixed-size values, so reading it out of order shifts every
            // later field.
            stFriendID = Unpacker.Get_string();
            unXID = Unpacker.Get_uint32();
            nHP = Unpacker.Get_int32();
            nDefense = Unpacker.Get_int32();
            nReduceAttack = Unpacker.Get_int32();
            dtInvincible = Unpacker.Get_datetime();
            dtCreateMonster = Unpacker.Get_datetime();
            isDoubleReward = Unpacker.Get_boolean();
        }
        // Pack/Unpack, Load/ToBinary
        // Member ToString/Parse
        public override string DefaultToString()
        {
            string strRet = base.DefaultToString( );
            if(strRet != "")
                strRet = "{" + strRet + "},";
            strRet += lUID.ToString("x") + ",";
            strRet += lAID.ToString("x") + ",";
            // Written raw, like the other string fields in this file, with no escaping of commas.
            strRet += stFriendID + ",";
            strRet += unXID.ToString("x") + ",";
            strRet += nHP.ToString("x") + ",";
            strRet += nDefense.ToString("x") + ",";
            strRet += nReduceAttack.ToString("x") + ",";
            strRet += dtInvincible.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
            strRet += dtCreateMonster.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
            // Booleans use "1" and "0" instead of the culture-neutral True/False words.
            strRet += (isDoubleReward ? "1" : "0") + ",";
            return strRet;
	    }
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string strTemp = p.Substring(1);
                if (base.DefaultParse(ref strTemp))
                {
                    int nLast = strTemp.IndexOf("},");
                    if (nLast >= 0)
                        p = strTemp.Substring(nLast + 2);
                }
            }
            if (!ProtocolBase.ParseLong(ref p, ref lUID)) return false;
            if (!ProtocolBase.ParseLong(ref p, ref lAID)) return false;
            if (!ProtocolBase.ParseString(ref p, ref stFriendID)) return false;
            if (!ProtocolBase.ParseUInt(ref p, ref unXID)) return false;
            if (!ProtocolBase.ParseInt(ref p, ref nHP)) return false;
            if (!ProtocolBase.ParseInt(ref p, ref nDefense)) return false;
            if (!ProtocolBase.ParseInt(ref p, ref nReduceAttack)) return false;
            if (!ProtocolBase.ParseTime(ref p, ref dtInvincible)) return false;
            if (!ProtocolBase.ParseTime(ref p, ref dtCreateMonster)) return false;
            // ParseBool reads the last item; a failure here still leaves the nine fields before it
            // already parsed.
            if (!ProtocolBase.ParseBool(ref p, ref isDoubleReward)) return false;
            return true;
	    }
        // Member ToString/Parse
    }
}
