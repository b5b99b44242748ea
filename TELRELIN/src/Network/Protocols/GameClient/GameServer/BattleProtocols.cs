/*
 * Defines battle messages that move between client and map server: a battle's end result, a
 * request to create a battle and its reply, a revive check and its reply, and an achievement award
 * claim and its reply. Every class follows one scheme: the constructor stamps its ProtocolID, the
 * two Load overloads build an instance from bytes through Unpack or from text through Parse, and
 * DefaultPack writes an optional 32-bit ID followed by PackMembers into Data, which DefaultUnpack
 * mirrors. A second, text form comes from DefaultToString and is read back by DefaultParse. Within
 * each class the pack, unpack, text and parse orders must stay identical, because both formats are
 * positional and carry no field names.
 */
using System;
using System.Security.Cryptography;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// Carries the outcome of a finished battle to the client: win flag, points, money, experience
	/// and rank, the heroes, items and equipment to store, star changes, and nested boss and tower
	/// details.
	/// </summary>
	public class M2C_BattleEnd : ProtocolBase
	{
		public bool isLeftWin;
		public int iSetPoint;
		public int iMoney;
		public int iExp;
		public byte cRank;
		public int iTotalRevivePrice;
		public ushort playerOldLevel;
		public int oldAP;
		public byte friendPoints;
		public byte cBattleType;
		public long lOtherPlayerID;
		public int nScore;
		public int nCity;
		public int iReleaseActivityChapter;
		/// <summary>
		/// Starts as an empty array rather than null; UnpackMembers and DefaultParse replace it
		/// with whatever length the input carries.
		/// </summary>
		public long[] BattleHeroUIDS = new long[0];
		public bool isLastKiller = false;
		public bool isNoRival = false;
		/// <summary>
		/// Nested messages are created up front so DefaultToString can call ToString on them even
		/// on a freshly constructed packet.
		/// </summary>
		public BattleResultGet GetAward = new BattleResultGet();
		public DB_FRIEND_DATA[] Support = new DB_FRIEND_DATA[0];
		public DB_HERO_DATA[] saveHeros = new DB_HERO_DATA[0];
		public DB_ITEM_DATA[] saveItems = new DB_ITEM_DATA[0];
		public DB_EQUIP_DATA[] saveEquips = new DB_EQUIP_DATA[0];
		public DB_HERO_DATA[] updateHeros = new DB_HERO_DATA[0];
		/// <summary>
		/// The three-element size is only the starting value; GetArray_byte and ParseArray replace
		/// the array with the length found in the input, which may differ from three.
		/// </summary>
		public byte[] bOldStars = new byte[3];
		public byte[] bGetStars = new byte[3];
		public DB_FIGHTBOSSINFO_DATA targetFightBossInfo = new DB_FIGHTBOSSINFO_DATA();
		public TowerBattleInfo towerBattleInfo = new TowerBattleInfo();
		/// <summary>
		/// Setting ID here is what lets DefaultPack write the right tag when packID is true.
		/// </summary>
		public M2C_BattleEnd()
		{
			this.ID = ProtocolID.M2C_BattleEnd;
		}
		
		/// <summary>
		/// Hides the base Load so callers get the concrete type; the new packet is filled by the
		/// inherited Unpack.
		/// </summary>
		public static new M2C_BattleEnd Load(byte[] UnpackData)
		{
			M2C_BattleEnd Packet = new M2C_BattleEnd();
			Packet.Unpack(UnpackData);
			return Packet;
		}
		
		/// <summary>
		/// Text counterpart of the byte Load; the value Parse returns is not checked, so the packet
		/// is returned with whatever fields Parse managed to fill.
		/// </summary>
		public static M2C_BattleEnd Load(string p)
		{
			M2C_BattleEnd Packet = new M2C_BattleEnd();
			Packet.Parse(p);
			return Packet;
		}
		
		/// <summary>
		/// With packID true the buffer starts with the ID as an unsigned 32-bit value, then the
		/// members; the finished buffer replaces Data.
		/// </summary>
		public override void DefaultPack(bool packID)
		{
			BinaryPacker Pack = new BinaryPacker();
			
			if (packID) Pack.PackU32((UInt32)this.ID);
			
			this.PackMembers(ref Pack);
			
			this.Data = Pack.GetBuffer();
		}

		/// <summary>
		/// Base members go first, then this class's fields in a fixed order that differs from
		/// declaration order (BattleHeroUIDS is second, iTotalRevivePrice comes before the arrays);
		/// UnpackMembers reads in exactly this order, so moving one line here without moving its
		/// partner shifts every later field.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			
			packer.Pack_boolean(this.isLeftWin);
			packer.PackArray(this.BattleHeroUIDS);
			packer.Pack_int32(this.iSetPoint);
			packer.Pack_int32(this.iMoney);
			packer.Pack_int32(this.iExp);
			packer.Pack_byte(this.cRank);
			packer.Pack_boolean(this.isLastKiller);
			packer.Pack_boolean(this.isNoRival);
			packer.Pack_int32(this.iTotalRevivePrice);
			// The nested message is written inline with the flag false, matching the false passed
			// to GetProtocolBase when reading.
			packer.PackProtocolBase(this.GetAward, false);
			packer.PackArray(this.Support);
			packer.PackArray(this.saveHeros);
			packer.PackArray(this.saveItems);
			packer.PackArray(this.saveEquips);
			packer.PackArray(this.updateHeros);
			packer.Pack_uint16(this.playerOldLevel);
			packer.Pack_int32(this.oldAP);
			packer.Pack_byte(this.friendPoints);
			// Written as a length-prefixed array, so a star array of any size round-trips, not
			// only three elements.
			packer.PackArray(this.bOldStars);
			packer.PackArray(this.bGetStars);
			packer.Pack_byte(this.cBattleType);
			packer.PackProtocolBase(this.targetFightBossInfo, false);
			packer.Pack_int64(this.lOtherPlayerID);
			packer.Pack_int32(this.nScore);
			packer.Pack_int32(this.nCity);
			packer.PackProtocolBase(this.towerBattleInfo, false);
			packer.Pack_int32(this.iReleaseActivityChapter);
		}
		
		/// <summary>
		/// Reads the ID only when the caller says one is present, then the members, and stores the
		/// reader's final Index in UnpackedIndex so the caller can tell where this packet's bytes
		/// ended.
		/// </summary>
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpack = new BinaryUnpacker(UnpackData);
			
			if (unpackID) this.ID = (ProtocolID)Unpack.GetU32();
			
			this.UnpackMembers(ref Unpack);
			
			this.UnpackedIndex = Unpack.Index;
		}
		
		/// <summary>
		/// Each Get call advances the shared reader, so this sequence must mirror PackMembers
		/// exactly; reading an int where a byte was written would misalign everything after it.
		/// </summary>
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);

			this.isLeftWin = Unpacker.Get_boolean();
			this.BattleHeroUIDS = Unpacker.GetArray_int64();
			this.iSetPoint = Unpacker.Get_int32();
			this.iMoney = Unpacker.Get_int32();
			this.iExp = Unpacker.Get_int32();
			this.cRank = Unpacker.Get_byte();
			this.isLastKiller = Unpacker.Get_boolean();
			this.isNoRival = Unpacker.Get_boolean();
			this.iTotalRevivePrice = Unpacker.Get_int32();
			this.GetAward = Unpacker.GetProtocolBase<BattleResultGet>(false);
			this.Support = Unpacker.GetArray_ProtocolBase<DB_FRIEND_DATA>();
			this.saveHeros = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
			this.saveItems = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
			this.saveEquips = Unpacker.GetArray_ProtocolBase<DB_EQUIP_DATA>();
			this.updateHeros = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
			this.playerOldLevel = Unpacker.Get_uint16();
			this.oldAP = Unpacker.Get_int32();
			this.friendPoints = Unpacker.Get_byte();
			this.bOldStars = Unpacker.GetArray_byte();
			this.bGetStars = Unpacker.GetArray_byte();
			this.cBattleType = Unpacker.Get_byte();
			this.targetFightBossInfo = Unpacker.GetProtocolBase<DB_FIGHTBOSSINFO_DATA>(false);
			this.lOtherPlayerID = Unpacker.Get_int64();
			this.nScore = Unpacker.Get_int32();
			this.nCity = Unpacker.Get_int32();
			this.towerBattleInfo = Unpacker.GetProtocolBase<TowerBattleInfo>(false);
			this.iReleaseActivityChapter = Unpacker.Get_int32();
		}
		
		/// <summary>
		/// Builds a comma-separated text form: numbers in lowercase hex without prefix, booleans as
		/// 1 or 0, arrays through ArrayToString, nested messages wrapped in braces, each item
		/// followed by a comma including the last.
		/// </summary>
		public override string DefaultToString()
		{
			string p = base.DefaultToString();
			// The base part is bracketed only when it is non-empty; DefaultParse uses the leading
			// brace to decide whether a base block is present.
			if ( p != "" ) p = "{" + p + "},";
			
			p += this.isLeftWin ? "1," : "0,";
			p += ProtocolBase.ArrayToString( this.BattleHeroUIDS ) + ",";
			// Hex formatting of a signed value uses its two's-complement bits, e.g. 255 gives "ff"
			// and -1 gives "ffffffff".
			p += this.iSetPoint.ToString("x") + ",";
			p += this.iMoney.ToString("x") + ",";
			p += this.iExp.ToString("x") + ",";
			p += this.cRank.ToString("x") + ",";
			p += this.isLastKiller ? "1," : "0,";
			p += this.isNoRival ? "1," : "0,";
			p += this.iTotalRevivePrice.ToString("x") + ",";
			// Braces around the nested text let DefaultParse's ParseProtocol find where the nested
			// message stops.
			p += "{" + this.GetAward.ToString() + "},";
			p += ProtocolBase.ArrayToString( this.Support ) + ",";
			p += ProtocolBase.ArrayToString( this.saveHeros ) + ",";
			p += ProtocolBase.ArrayToString( this.saveItems ) + ",";
			p += ProtocolBase.ArrayToString( this.saveEquips ) + ",";
			p += ProtocolBase.ArrayToString( this.updateHeros ) + ",";
			p += this.playerOldLevel.ToString("x") + ",";
			p += this.oldAP.ToString("x") + ",";
			p += this.friendPoints.ToString("x") + ",";
			p += ProtocolBase.ArrayToString( this.bOldStars ) + ",";
			p += ProtocolBase.ArrayToString( this.bGetStars ) + ",";
			p += this.cBattleType.ToString("x") + ",";
			p += "{" + this.targetFightBossInfo.ToString() + "},";
			p += this.lOtherPlayerID.ToString("x") + ",";
			p += this.nScore.ToString("x") + ",";
			p += this.nCity.ToString("x") + ",";
			p += "{" + this.towerBattleInfo.ToString() + "},";
			p += this.iReleaseActivityChapter.ToString("x") + ",";
			
			return p;
		}
		
		/// <summary>
		/// Consumes p from the front one field at a time in the same order DefaultToString wrote
		/// them; it returns false at the first field that fails, leaving earlier fields already
		/// assigned and later ones untouched.
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			// An empty string counts as success and leaves every field at its current value.
			if( p == "" ) return true;
			
			// A leading brace marks a base block; if base.DefaultParse fails, p is left unchanged,
			// still starting with the brace, and the first field parse then sees it.
			if( p[0] == '{' )
			{
				string _ = p.Substring(1);
				if( base.DefaultParse(ref _) )
				{
					// The local copy has already been advanced by base.DefaultParse, so the search
					// runs over what the base left, and p resumes two characters past the first
					// closing brace and comma found there.
					int _r = _.IndexOf("},");
					if( _r >= 0 ) p = _.Substring(_r + 2);
				}
			}
			
			if( !ParseBool(ref p, ref this.isLeftWin) ) return false;
			if( !ParseArray(ref p, out this.BattleHeroUIDS) ) return false;
			if( !ParseInt(ref p, ref this.iSetPoint) ) return false;
			if( !ParseInt(ref p, ref this.iMoney) ) return false;
			if( !ParseInt(ref p, ref this.iExp) ) return false;
			if( !ParseByte(ref p, ref this.cRank) ) return false;
			if( !ParseBool(ref p, ref this.isLastKiller) ) return false;
			if( !ParseBool(ref p, ref this.isNoRival) ) return false;
			if( !ParseInt(ref p, ref this.iTotalRevivePrice) ) return false;
			// ParseProtocol both creates and fills the nested message, replacing the instance made
			// by the field initializer.
			if( !ParseProtocol<BattleResultGet>(ref p, out this.GetAward) ) return false;
			if( !ParseArray<DB_FRIEND_DATA>(ref p, out this.Support) ) return false;
			if( !ParseArray<DB_HERO_DATA>(ref p, out this.saveHeros) ) return false;
			if( !ParseArray<DB_ITEM_DATA>(ref p, out this.saveItems) ) return false;
			if( !ParseArray<DB_EQUIP_DATA>(ref p, out this.saveEquips) ) return false;
			if( !ParseArray<DB_HERO_DATA>(ref p, out this.updateHeros) ) return false;
			if( !ParseUShort(ref p, ref this.playerOldLevel) ) return false;
			if( !ParseInt(ref p, ref this.oldAP) ) return false;
			if( !ParseByte(ref p, ref this.friendPoints) ) return false;
			if( !ParseArray(ref p, out this.bOldStars) ) return false;
			if( !ParseArray(ref p, out this.bGetStars) ) return false;
			if( !ParseByte(ref p, ref this.cBattleType) ) return false;
			if( !ParseProtocol<DB_FIGHTBOSSINFO_DATA>(ref p, out this.targetFightBossInfo) ) return false;
			if( !ParseLong(ref p, ref this.lOtherPlayerID) ) return false;
			if( !ParseInt(ref p, ref this.nScore) ) return false;
			if( !ParseInt(ref p, ref this.nCity) ) return false;
			if( !ParseProtocol<TowerBattleInfo>(ref p, out this.towerBattleInfo) ) return false;
			if( !ParseInt(ref p, ref this.iReleaseActivityChapter) ) return false;

			return true;
		}
	}

	/// <summary>
	/// Client request to start a battle: battle mode, map identifiers and difficulty, party, chosen
	/// heroes, privacy flag, an invite string, and ids of a friend position, activity boss and
	/// other player.
	/// </summary>
	public class C2M_CreateBattle : ProtocolBase
	{
		public byte cBattleType;
		public long lMapUID;
		public uint uMapID;
		public byte cMapDifficulty;
		public int cParty;
		public int nFriendLocation;
		public long lActivityBossID;
		public long lOtherPlayerID;
		public long[] aHeroUIDs = new long[0];
		public bool bIsPrivate = false;
		/// <summary>
		/// The only string field; it is packed with Pack_string and written verbatim, not
		/// hex-encoded, in the text form.
		/// </summary>
		public string sSupportInviteID = "";
		public C2M_CreateBattle()
		{
			this.ID = ProtocolID.C2M_CreateBattle;
		}
		
		/// <summary>
		/// Hides the base Load so the caller receives a C2M_CreateBattle filled from the bytes.
		/// </summary>
		public static new C2M_CreateBattle Load(byte[] UnpackData)
		{
			C2M_CreateBattle Packet = new C2M_CreateBattle();
			Packet.Unpack(UnpackData);
			return Packet;
		}
		
		public static C2M_CreateBattle Load(string p)
		{
			C2M_CreateBattle Packet = new C2M_CreateBattle();
			Packet.Parse(p);
			return Packet;
		}
		
		public override void DefaultPack(bool packID)
		{
			BinaryPacker Pack = new BinaryPacker();
			
			if (packID) Pack.PackU32((UInt32)this.ID);
			
			this.PackMembers(ref Pack);
			
			this.Data = Pack.GetBuffer();
		}

		/// <summary>
		/// Wire order puts aHeroUIDs, bIsPrivate and sSupportInviteID between cParty and
		/// nFriendLocation, unlike declaration order; UnpackMembers, DefaultToString and
		/// DefaultParse all follow this same order.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			
			packer.Pack_byte(this.cBattleType);
			packer.Pack_int64(this.lMapUID);
			packer.Pack_uint32(this.uMapID);
			packer.Pack_byte(this.cMapDifficulty);
			packer.Pack_int32(this.cParty);
			packer.PackArray(this.aHeroUIDs);
			packer.Pack_boolean(this.bIsPrivate);
			packer.Pack_string(this.sSupportInviteID);
			packer.Pack_int32(this.nFriendLocation);
			packer.Pack_int64(this.lActivityBossID);
			packer.Pack_int64(this.lOtherPlayerID);
		}
		
		/// <summary>
		/// Same framing as the other messages: optional 32-bit ID, members, then UnpackedIndex
		/// records how far reading got.
		/// </summary>
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpack = new BinaryUnpacker(UnpackData);
			
			if (unpackID) this.ID = (ProtocolID)Unpack.GetU32();
			
			this.UnpackMembers(ref Unpack);
			
			this.UnpackedIndex = Unpack.Index;
		}
		
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);

			this.cBattleType = Unpacker.Get_byte();
			this.lMapUID = Unpacker.Get_int64();
			this.uMapID = Unpacker.Get_uint32();
			this.cMapDifficulty = Unpacker.Get_byte();
			this.cParty = Unpacker.Get_int32();
			this.aHeroUIDs = Unpacker.GetArray_int64();
			this.bIsPrivate = Unpacker.Get_boolean();
			this.sSupportInviteID = Unpacker.Get_string();
			this.nFriendLocation = Unpacker.Get_int32();
			this.lActivityBossID = Unpacker.Get_int64();
			this.lOtherPlayerID = Unpacker.Get_int64();
		}
		
		public override string DefaultToString()
		{
			string p = base.DefaultToString();
			if ( p != "" ) p = "{" + p + "},";
			
			p += this.cBattleType.ToString("x") + ",";
			p += this.lMapUID.ToString("x") + ",";
			p += this.uMapID.ToString("x") + ",";
			p += this.cMapDifficulty.ToString("x") + ",";
			// cParty is a full int here, so its hex text can run to eight digits even though the
			// name suggests a byte.
			p += this.cParty.ToString("x") + ",";
			p += ProtocolBase.ArrayToString( this.aHeroUIDs ) + ",";
			p += this.bIsPrivate ? "1," : "0,";
			// The string goes into the text as-is, followed by the separating comma.
			p += this.sSupportInviteID + ",";
			p += this.nFriendLocation.ToString("x") + ",";
			p += this.lActivityBossID.ToString("x") + ",";
			p += this.lOtherPlayerID.ToString("x") + ",";
			
			return p;
		}
		
		/// <summary>
		/// Parses the base block if present, then each field in order, stopping with false at the
		/// first one that does not parse.
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			if( p == "" ) return true;
			
			if( p[0] == '{' )
			{
				string _ = p.Substring(1);
				if( base.DefaultParse(ref _) )
				{
					int _r = _.IndexOf("},");
					if( _r >= 0 ) p = _.Substring(_r + 2);
				}
			}
			
			if( !ParseByte(ref p, ref this.cBattleType) ) return false;
			if( !ParseLong(ref p, ref this.lMapUID) ) return false;
			if( !ParseUInt(ref p, ref this.uMapID) ) return false;
			if( !ParseByte(ref p, ref this.cMapDifficulty) ) return false;
			if( !ParseInt(ref p, ref this.cParty) ) return false;
			if( !ParseArray(ref p, out this.aHeroUIDs) ) return false;
			if( !ParseBool(ref p, ref this.bIsPrivate) ) return false;
			if( !ParseString(ref p, ref this.sSupportInviteID) ) return false;
			if( !ParseInt(ref p, ref this.nFriendLocation) ) return false;
			if( !ParseLong(ref p, ref this.lActivityBossID) ) return false;
			if( !ParseLong(ref p, ref this.lOtherPlayerID) ) return false;

			return true;
		}

		/// <summary>
		/// Byte-backed, so any member casts to the byte cBattleType field without loss; values run
		/// 0 through 12 with no gaps.
		/// </summary>
		public enum BattleType : byte
		{
			NULL = 0,
			RELOAD = 1,
			SELF_BATTLE = 2,
			SUPPORT_BATTLE = 3,
			FIGHTTOGETHER_BATTLE = 4,
			WORLD_BOSS = 5,
			ENCOUNTER = 6,
			ACTIVITY_WORLD_BOSS = 7,
			ACTIVITY_FIGHT_BOSS = 8,
			MINERAL_WAR = 9,
			PVP_1V1 = 10,
			PVP_3V3 = 11,
			TOWER_BOSS = 12,
		}

		/// <summary>
		/// Byte-backed like the byte cResult field of M2C_CreateBattle; None is 0 while Success is
		/// 20, so a result byte that was never assigned reads as None, not Success.
		/// </summary>
		public enum Result : byte
		{
			None = 0,
			HasBattle = 1,
			MapAreaNotFound = 2,
			MapNotFound = 3,
			NoParty = 4,
			NoHero = 5,
			CreateMonsterError = 6,
			CreateOpponentPartyError = 7,
			CreateBattleError = 8,
			NoBattle = 9,
			NoAP = 10,
			MapNoOpen = 11,
			NoLimitHero = 12,
			NoNeedHero = 13,
			NoNeedProfession = 14,
			HeroInGYM = 15,
			DiaryEnterCountNotEnough = 16,
			ActivityNotOpenOrAlreadyEnd = 17,
			JoinBattle = 18,
			Reload = 19,
			Success = 20,
			NoKey = 21,
			OverBattleTime = 22,
		}
	}

	/// <summary>
	/// Server reply to battle creation: battle UID, mode, map and difficulty, the heroes sent in,
	/// current wave, random seed, result byte, boss id and HP, and the other player's id and name.
	/// </summary>
	public class M2C_CreateBattle : ProtocolBase
	{
		public byte cBattleType;
		public uint uMapID;
		public byte cMapDifficulty;
		public int iNowWave;
		public int iRandSeed;
		public byte cResult;
		public long lActivityBossID;
		public int iBossHP;
		public long lOtherPlayerID;
		public string sBattleUID = "";
		/// <summary>
		/// Starts empty; UnpackMembers and DefaultParse replace it with an array of BattleSendHero
		/// messages of the length found in the input.
		/// </summary>
		public BattleSendHero[] aBSHero = new BattleSendHero[0];
		public string sOtherPlayerName = "";
		public M2C_CreateBattle()
		{
			this.ID = ProtocolID.M2C_CreateBattle;
		}
		
		/// <summary>
		/// Hides the base Load; the packet is created and filled through the inherited Unpack.
		/// </summary>
		public static new M2C_CreateBattle Load(byte[] UnpackData)
		{
			M2C_CreateBattle Packet = new M2C_CreateBattle();
			Packet.Unpack(UnpackData);
			return Packet;
		}
		
		public static M2C_CreateBattle Load(string p)
		{
			M2C_CreateBattle Packet = new M2C_CreateBattle();
			Packet.Parse(p);
			return Packet;
		}
		
		/// <summary>
		/// With packID true the 32-bit ID leads; otherwise Data holds only the members.
		/// </summary>
		public override void DefaultPack(bool packID)
		{
			BinaryPacker Pack = new BinaryPacker();
			
			if (packID) Pack.PackU32((UInt32)this.ID);
			
			this.PackMembers(ref Pack);
			
			this.Data = Pack.GetBuffer();
		}

		/// <summary>
		/// sBattleUID is written first even though it is declared later; the readers below depend
		/// on that position.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			
			packer.Pack_string(this.sBattleUID);
			packer.Pack_byte(this.cBattleType);
			packer.Pack_uint32(this.uMapID);
			packer.Pack_byte(this.cMapDifficulty);
			packer.PackArray(this.aBSHero);
			packer.Pack_int32(this.iNowWave);
			packer.Pack_int32(this.iRandSeed);
			packer.Pack_byte(this.cResult);
			packer.Pack_int64(this.lActivityBossID);
			packer.Pack_int32(this.iBossHP);
			packer.Pack_int64(this.lOtherPlayerID);
			packer.Pack_string(this.sOtherPlayerName);
		}
		
		/// <summary>
		/// UnpackedIndex is taken from the reader after the last field, marking the end of this
		/// packet's bytes.
		/// </summary>
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpack = new BinaryUnpacker(UnpackData);
			
			if (unpackID) this.ID = (ProtocolID)Unpack.GetU32();
			
			this.UnpackMembers(ref Unpack);
			
			this.UnpackedIndex = Unpack.Index;
		}
		
		/// <summary>
		/// Reads strings, bytes, ints and the hero array in the same sequence PackMembers wrote
		/// them.
		/// </summary>
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);

			this.sBattleUID = Unpacker.Get_string();
			this.cBattleType = Unpacker.Get_byte();
			this.uMapID = Unpacker.Get_uint32();
			this.cMapDifficulty = Unpacker.Get_byte();
			this.aBSHero = Unpacker.GetArray_ProtocolBase<BattleSendHero>();
			this.iNowWave = Unpacker.Get_int32();
			this.iRandSeed = Unpacker.Get_int32();
			this.cResult = Unpacker.Get_byte();
			this.lActivityBossID = Unpacker.Get_int64();
			this.iBossHP = Unpacker.Get_int32();
			this.lOtherPlayerID = Unpacker.Get_int64();
			this.sOtherPlayerName = Unpacker.Get_string();
		}
		
		/// <summary>
		/// Strings appear verbatim and numbers in hex, e.g. iNowWave 10 becomes "a,".
		/// </summary>
		public override string DefaultToString()
		{
			string p = base.DefaultToString();
			if ( p != "" ) p = "{" + p + "},";
			
			p += this.sBattleUID + ",";
			p += this.cBattleType.ToString("x") + ",";
			p += this.uMapID.ToString("x") + ",";
			p += this.cMapDifficulty.ToString("x") + ",";
			p += ProtocolBase.ArrayToString( this.aBSHero ) + ",";
			p += this.iNowWave.ToString("x") + ",";
			p += this.iRandSeed.ToString("x") + ",";
			p += this.cResult.ToString("x") + ",";
			p += this.lActivityBossID.ToString("x") + ",";
			p += this.iBossHP.ToString("x") + ",";
			p += this.lOtherPlayerID.ToString("x") + ",";
			p += this.sOtherPlayerName + ",";
			
			return p;
		}
		
		/// <summary>
		/// Returns true on an empty string; otherwise parses the optional brace-wrapped base block,
		/// then each field, failing at the first bad one.
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			if( p == "" ) return true;
			
			if( p[0] == '{' )
			{
				string _ = p.Substring(1);
				if( base.DefaultParse(ref _) )
				{
					int _r = _.IndexOf("},");
					if( _r >= 0 ) p = _.Substring(_r + 2);
				}
			}
			
			if( !ParseString(ref p, ref this.sBattleUID) ) return false;
			if( !ParseByte(ref p, ref this.cBattleType) ) return false;
			if( !ParseUInt(ref p, ref this.uMapID) ) return false;
			if( !ParseByte(ref p, ref this.cMapDifficulty) ) return false;
			if( !ParseArray<BattleSendHero>(ref p, out this.aBSHero) ) return false;
			if( !ParseInt(ref p, ref this.iNowWave) ) return false;
			if( !ParseInt(ref p, ref this.iRandSeed) ) return false;
			if( !ParseByte(ref p, ref this.cResult) ) return false;
			if( !ParseLong(ref p, ref this.lActivityBossID) ) return false;
			if( !ParseInt(ref p, ref this.iBossHP) ) return false;
			if( !ParseLong(ref p, ref this.lOtherPlayerID) ) return false;
			if( !ParseString(ref p, ref this.sOtherPlayerName) ) return false;

			return true;
		}
	}

	/// <summary>
	/// Message with no fields of its own; packing yields only the optional ID and whatever the base
	/// writes.
	/// </summary>
	public class C2M_CheckBattleRebirth : ProtocolBase
	{
		public C2M_CheckBattleRebirth()
		{
			this.ID = ProtocolID.C2M_CheckBattleRebirth;
		}
		
		/// <summary>
		/// Hides the base Load so the result has this concrete type.
		/// </summary>
		public static new C2M_CheckBattleRebirth Load(byte[] UnpackData)
		{
			C2M_CheckBattleRebirth Packet = new C2M_CheckBattleRebirth();
			Packet.Unpack(UnpackData);
			return Packet;
		}
		
		public static C2M_CheckBattleRebirth Load(string p)
		{
			C2M_CheckBattleRebirth Packet = new C2M_CheckBattleRebirth();
			Packet.Parse(p);
			return Packet;
		}
		
		/// <summary>
		/// Since PackMembers adds nothing here, Data holds the optional ID plus the base members
		/// only.
		/// </summary>
		public override void DefaultPack(bool packID)
		{
			BinaryPacker Pack = new BinaryPacker();
			
			if (packID) Pack.PackU32((UInt32)this.ID);
			
			this.PackMembers(ref Pack);
			
			this.Data = Pack.GetBuffer();
		}

		/// <summary>
		/// Only the base members are written; there is nothing of this class's own to add.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
		}
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpack = new BinaryUnpacker(UnpackData);
			
			if (unpackID) this.ID = (ProtocolID)Unpack.GetU32();
			
			this.UnpackMembers(ref Unpack);
			
			this.UnpackedIndex = Unpack.Index;
		}
		
		/// <summary>
		/// Reads only the base members, so UnpackedIndex afterwards marks the end of the base data.
		/// </summary>
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
		}
		
		/// <summary>
		/// With an empty base part this returns an empty string.
		/// </summary>
		public override string DefaultToString()
		{
			string p = base.DefaultToString();
			if ( p != "" ) p = "{" + p + "},";
			
			return p;
		}
		
		/// <summary>
		/// Only the brace-wrapped base block is read; any text after it is ignored and the result
		/// is always true.
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			if( p == "" ) return true;
			
			if( p[0] == '{' )
			{
				string _ = p.Substring(1);
				if( base.DefaultParse(ref _) )
				{
					int _r = _.IndexOf("},");
					if( _r >= 0 ) p = _.Substring(_r + 2);
				}
			}

			return true;
		}
	}

	/// <summary>
	/// Reply to the revive check: a success flag and a nested M2C_UpdatePoint message.
	/// </summary>
	public class M2C_CheckBattleRebirth : ProtocolBase
	{
		public bool bSuccess;
		/// <summary>
		/// Starts null, unlike the nested members of the other messages here; it must be assigned
		/// before DefaultToString, which calls its ToString.
		/// </summary>
		public M2C_UpdatePoint points;
		public M2C_CheckBattleRebirth()
		{
			this.ID = ProtocolID.M2C_CheckBattleRebirth;
		}
		
		/// <summary>
		/// Hides the base Load; Unpack fills the flag and the nested points message.
		/// </summary>
		public static new M2C_CheckBattleRebirth Load(byte[] UnpackData)
		{
			M2C_CheckBattleRebirth Packet = new M2C_CheckBattleRebirth();
			Packet.Unpack(UnpackData);
			return Packet;
		}
		
		public static M2C_CheckBattleRebirth Load(string p)
		{
			M2C_CheckBattleRebirth Packet = new M2C_CheckBattleRebirth();
			Packet.Parse(p);
			return Packet;
		}
		
		/// <summary>
		/// Same framing as the other messages: optional 32-bit ID, then members, result stored in
		/// Data.
		/// </summary>
		public override void DefaultPack(bool packID)
		{
			BinaryPacker Pack = new BinaryPacker();
			
			if (packID) Pack.PackU32((UInt32)this.ID);
			
			this.PackMembers(ref Pack);
			
			this.Data = Pack.GetBuffer();
		}

		/// <summary>
		/// The flag is written before the nested message; the readers expect the same order.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			
			packer.Pack_boolean(this.bSuccess);
			// Nested message written inline with the flag false, matching GetProtocolBase on read.
			packer.PackProtocolBase(this.points, false);
		}
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpack = new BinaryUnpacker(UnpackData);
			
			if (unpackID) this.ID = (ProtocolID)Unpack.GetU32();
			
			this.UnpackMembers(ref Unpack);
			
			this.UnpackedIndex = Unpack.Index;
		}
		
		/// <summary>
		/// The flag comes first, then GetProtocolBase builds a new M2C_UpdatePoint from the
		/// following bytes.
		/// </summary>
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);

			this.bSuccess = Unpacker.Get_boolean();
			this.points = Unpacker.GetProtocolBase<M2C_UpdatePoint>(false);
		}
		
		public override string DefaultToString()
		{
			string p = base.DefaultToString();
			if ( p != "" ) p = "{" + p + "},";
			
			p += this.bSuccess ? "1," : "0,";
			// Nested message text is wrapped in braces so ParseProtocol can find its end.
			p += "{" + this.points.ToString() + "},";
			
			return p;
		}
		
		/// <summary>
		/// A successful run assigns points from the braced block that follows the flag.
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			if( p == "" ) return true;
			
			if( p[0] == '{' )
			{
				string _ = p.Substring(1);
				if( base.DefaultParse(ref _) )
				{
					int _r = _.IndexOf("},");
					if( _r >= 0 ) p = _.Substring(_r + 2);
				}
			}
			
			if( !ParseBool(ref p, ref this.bSuccess) ) return false;
			if( !ParseProtocol<M2C_UpdatePoint>(ref p, out this.points) ) return false;

			return true;
		}
	}

	/// <summary>
	/// Client request naming a map by UID together with a list of achievement indexes.
	/// </summary>
	public class C2M_GetAchievementAward : ProtocolBase
	{
		public long lMapUID;
		/// <summary>
		/// Each index is a single byte, so only values 0 through 255 can be sent.
		/// </summary>
		public byte[] bAchievementIndex = new byte[0];
		public C2M_GetAchievementAward()
		{
			this.ID = ProtocolID.C2M_GetAchievementAward;
		}
		
		/// <summary>
		/// Hides the base Load so callers get this concrete type.
		/// </summary>
		public static new C2M_GetAchievementAward Load(byte[] UnpackData)
		{
			C2M_GetAchievementAward Packet = new C2M_GetAchievementAward();
			Packet.Unpack(UnpackData);
			return Packet;
		}
		
		public static C2M_GetAchievementAward Load(string p)
		{
			C2M_GetAchievementAward Packet = new C2M_GetAchievementAward();
			Packet.Parse(p);
			return Packet;
		}
		
		/// <summary>
		/// With packID true the buffer starts with the unsigned 32-bit ID, then the map UID and
		/// index array.
		/// </summary>
		public override void DefaultPack(bool packID)
		{
			BinaryPacker Pack = new BinaryPacker();
			
			if (packID) Pack.PackU32((UInt32)this.ID);
			
			this.PackMembers(ref Pack);
			
			this.Data = Pack.GetBuffer();
		}

		/// <summary>
		/// The map UID is written before the index array; UnpackMembers reads them in that order.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			
			packer.Pack_int64(this.lMapUID);
			packer.PackArray(this.bAchievementIndex);
		}
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpack = new BinaryUnpacker(UnpackData);
			
			if (unpackID) this.ID = (ProtocolID)Unpack.GetU32();
			
			this.UnpackMembers(ref Unpack);
			
			this.UnpackedIndex = Unpack.Index;
		}
		
		/// <summary>
		/// GetArray_byte replaces the starting empty array with the length carried in the input.
		/// </summary>
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);

			this.lMapUID = Unpacker.Get_int64();
			this.bAchievementIndex = Unpacker.GetArray_byte();
		}
		
		public override string DefaultToString()
		{
			string p = base.DefaultToString();
			if ( p != "" ) p = "{" + p + "},";
			
			// The map UID is written as hex of its 64-bit two's-complement value, e.g. 4096
			// becomes "1000".
			p += this.lMapUID.ToString("x") + ",";
			p += ProtocolBase.ArrayToString( this.bAchievementIndex ) + ",";
			
			return p;
		}
		
		/// <summary>
		/// Empty input succeeds with no change; otherwise the UID then the array are parsed,
		/// stopping at the first failure.
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			if( p == "" ) return true;
			
			if( p[0] == '{' )
			{
				string _ = p.Substring(1);
				if( base.DefaultParse(ref _) )
				{
					int _r = _.IndexOf("},");
					if( _r >= 0 ) p = _.Substring(_r + 2);
				}
			}
			
			if( !ParseLong(ref p, ref this.lMapUID) ) return false;
			if( !ParseArray(ref p, out this.bAchievementIndex) ) return false;

			return true;
		}
	}

	/// <summary>
	/// Reply to an award claim: updated map data, a list of items and a list of int amounts.
	/// </summary>
	public class M2C_GetAchievementAward : ProtocolBase
	{
		public DB_MAP_DATA dbMapData = new DB_MAP_DATA();
		public DB_ITEM_DATA[] dbItemData = new DB_ITEM_DATA[0];
		/// <summary>
		/// Packed separately from dbItemData with its own length, so nothing in this code keeps the
		/// two arrays the same size.
		/// </summary>
		public int[] nGetAmount = new int[0];
		public M2C_GetAchievementAward()
		{
			this.ID = ProtocolID.M2C_GetAchievementAward;
		}
		
		/// <summary>
		/// Hides the base Load; the packet is created and filled by the inherited Unpack.
		/// </summary>
		public static new M2C_GetAchievementAward Load(byte[] UnpackData)
		{
			M2C_GetAchievementAward Packet = new M2C_GetAchievementAward();
			Packet.Unpack(UnpackData);
			return Packet;
		}
		
		public static M2C_GetAchievementAward Load(string p)
		{
			M2C_GetAchievementAward Packet = new M2C_GetAchievementAward();
			Packet.Parse(p);
			return Packet;
		}
		
		/// <summary>
		/// Same framing as the other messages: optional 32-bit ID, then members, result stored in
		/// Data.
		/// </summary>
		public override void DefaultPack(bool packID)
		{
			BinaryPacker Pack = new BinaryPacker();
			
			if (packID) Pack.PackU32((UInt32)this.ID);
			
			this.PackMembers(ref Pack);
			
			this.Data = Pack.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			
			// The map data is written inline with the flag false, matching GetProtocolBase on
			// read.
			packer.PackProtocolBase(this.dbMapData, false);
			packer.PackArray(this.dbItemData);
			packer.PackArray(this.nGetAmount);
		}
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpack = new BinaryUnpacker(UnpackData);
			
			if (unpackID) this.ID = (ProtocolID)Unpack.GetU32();
			
			this.UnpackMembers(ref Unpack);
			
			this.UnpackedIndex = Unpack.Index;
		}
		
		/// <summary>
		/// Map data first, then the item array, then the int array, mirroring PackMembers.
		/// </summary>
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);

			this.dbMapData = Unpacker.GetProtocolBase<DB_MAP_DATA>(false);
			this.dbItemData = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
			this.nGetAmount = Unpacker.GetArray_int32();
		}
		
		/// <summary>
		/// The nested map data is brace-wrapped; each array is rendered by ArrayToString and
		/// followed by a comma.
		/// </summary>
		public override string DefaultToString()
		{
			string p = base.DefaultToString();
			if ( p != "" ) p = "{" + p + "},";
			
			p += "{" + this.dbMapData.ToString() + "},";
			p += ProtocolBase.ArrayToString( this.dbItemData ) + ",";
			p += ProtocolBase.ArrayToString( this.nGetAmount ) + ",";
			
			return p;
		}
		
		/// <summary>
		/// Each field parse replaces the current value, so a successful run discards the starting
		/// map data instance and arrays.
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			if( p == "" ) return true;
			
			if( p[0] == '{' )
			{
				string _ = p.Substring(1);
				if( base.DefaultParse(ref _) )
				{
					int _r = _.IndexOf("},");
					if( _r >= 0 ) p = _.Substring(_r + 2);
				}
			}
			
			if( !ParseProtocol<DB_MAP_DATA>(ref p, out this.dbMapData) ) return false;
			if( !ParseArray<DB_ITEM_DATA>(ref p, out this.dbItemData) ) return false;
			if( !ParseArray(ref p, out this.nGetAmount) ) return false;

			return true;
		}
	}
}
