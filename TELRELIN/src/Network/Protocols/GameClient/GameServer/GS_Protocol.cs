/*
 * Defines message classes that carry a byte ActivityType plus PVP or activity records, either as
 * DB_PVP_DATA, DB_ACTIVITY_DATA or ActivityPVPInfo objects or as arrays of them. Each class
 * serialises its fields two ways. PackMembers and UnpackMembers write and read a binary stream
 * through BinaryPacker and BinaryUnpacker. DefaultToString and DefaultParse write and read a
 * comma-separated text form. In both forms the base class's members come first, then the class's
 * own fields in one fixed order, and that order must match on the writing and reading sides. Each
 * constructor stamps the class's ProtocolID, and the two static Load overloads build an instance
 * from bytes or from text.
 */
using System;
using System.Net.Sockets;


namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// A2M_GetBattlePlayer
	/// </summary>
	public class A2M_GetBattlePlayer : ProtocolBase
	{
		/// <summary>
		/// Packed as a 64-bit value right after the base members. In text it is written in
		/// lowercase hex, so 255 becomes "ff,".
		/// </summary>
		public long							LoginID;
		public byte							ActivityType;
		public bool							bChange			= false;			//不开启宝箱时扫荡会推进到下一排名，其它情况数据不变
		public bool							isNewChange		= false;			//打赢了挑战发放奖励，上升排名
		/// <summary>
		/// Starts as an empty array rather than null, so packing or printing a fresh instance
		/// writes an empty list.
		/// </summary>
		public DB_PVP_DATA[]				aDBPVPData		= new DB_PVP_DATA[0];
		/// <summary>
		/// Starts as a new instance so PackProtocolBase and ToString have an object to work on
		/// before an unpack or parse replaces it.
		/// </summary>
		public DB_PVP_DATA					PlayerPVP		= new DB_PVP_DATA();
		
		//Default
		public A2M_GetBattlePlayer()
		{
			// The ID set here goes into the stream only when DefaultPack gets packID true.
			// DefaultUnpack overwrites it from the stream only when unpackID is true.
			ID						= ProtocolID.A2M_GetBattlePlayer;
		}

		/// <summary>
		/// Builds a new instance so the constructor's ID and field defaults are in place, then
		/// fills it from UnpackData through Unpack.
		/// </summary>
		public static A2M_GetBattlePlayer Load(byte[] UnpackData)
		{
			A2M_GetBattlePlayer NewPro				= new A2M_GetBattlePlayer();
			NewPro.Unpack(UnpackData);
			return NewPro;
		}

		/// <summary>
		/// Text counterpart of the byte overload. Fields that Parse does not reach keep the
		/// defaults set on the new instance.
		/// </summary>
		public static A2M_GetBattlePlayer Load(string p)
		{
			A2M_GetBattlePlayer NewPro				= new A2M_GetBattlePlayer();
			NewPro.Parse(p);
			return NewPro;
		}

		//Pack
		public override void DefaultPack(bool packID)
		{
			// The 32-bit ID is written in front of the members only when packID is true. The
			// finished buffer replaces Data.
			BinaryPacker packer						= new BinaryPacker();
			if (packID) packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data									= packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker packer)
		{
			// Base members are written first and UnpackMembers reads them first as well. The two
			// sequences must stay field-for-field identical, or every later field is read from the
			// wrong offset.
			base.PackMembers(ref packer);
			
			//Members
			packer.Pack_int64(LoginID);
			packer.Pack_byte(ActivityType);
			packer.Pack_boolean(bChange);
			packer.Pack_boolean(isNewChange);
			// Here the array is written before PlayerPVP, the opposite of M2C_GetBattlePlayer.
			// UnpackMembers reads them in this same order.
			packer.PackArray(aDBPVPData);
			// The false flag must match the flag passed to GetProtocolBase in UnpackMembers, so
			// both sides agree on how the nested object is laid out.
			packer.PackProtocolBase(PlayerPVP, false);
		}
		
		//UnPack
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker					= new BinaryUnpacker(UnpackData);
			// The ID is read only when unpackID is true. That choice must mirror the packID used
			// to build the buffer, or LoginID and everything after it are read shifted by the ID
			// word.
			if (unpackID) ID						= (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			// Records the reader's position after the last member, which is how far into
			// UnpackData this message read.
			UnpackedIndex							= unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			
			//Members;
			LoginID									= Unpacker.Get_int64();
			ActivityType							= Unpacker.Get_byte();
			bChange									= Unpacker.Get_boolean();
			isNewChange								= Unpacker.Get_boolean();
			aDBPVPData								= Unpacker.GetArray_ProtocolBase<DB_PVP_DATA>();
			PlayerPVP								= Unpacker.GetProtocolBase<DB_PVP_DATA>(false);
		}
		
		//ToString
		public override string DefaultToString()
		{
			string s								= base.DefaultToString();
			// A non-empty base string is wrapped as "{...}," so DefaultParse can spot the leading
			// brace and skip to the first "}," after it.
			if (s != "") s							= "{"+ s +"},";

			// Fields follow in pack order, with numbers in lowercase hex and bools as 1 or 0. For
			// example, LoginID 255, ActivityType 3, bChange true and isNewChange false give
			// "ff,3,1,0," before the array text.
			s										= s + LoginID.ToString("x") + ",";
			s										= s + ActivityType.ToString("x") + ",";
			s										+= bChange ? "1," : "0,";
			s										+= isNewChange ? "1," : "0,";
			s										= s+ ProtocolBase.ArrayToString(aDBPVPData) +",";
			// The nested record is wrapped in braces and followed by a comma, the text shape
			// DefaultParse hands to ParseProtocol for this field.
			s										= s + "{"+ PlayerPVP.ToString() +"},";
			return s;
		}
		
		//Parse
		public override bool DefaultParse(ref string p)
		{
			// An empty string counts as success and leaves every field at its current value, so
			// Load("") returns an instance with constructor defaults.
			if (p == "") return true;

			//先分析基础类
			if (p[0] == '{')
			{
				// The leading brace is dropped and the base class parses a copy. p moves past the
				// base section only when that parse succeeds and a "}," is found in what the base
				// parse left in the copy; otherwise the fields below are parsed from p unchanged.
				string tempp						= p.Substring(1);
				if (base.DefaultParse(ref tempp))			//如果分析到自己类型的对象则要调用Default
				{
					int i							= tempp.IndexOf("},");
					if (i >= 0) p					= tempp.Substring(i+2);
				}
			}

			// Each helper takes its value from the front of p by ref. The first failure returns
			// false at once, so fields before it are already set and fields after it keep their
			// prior values.
			if (!ProtocolBase.ParseLong(ref p, ref LoginID)) return false;						//1
			if (!ProtocolBase.ParseByte(ref p, ref ActivityType)) return false;					//2
			if (!ProtocolBase.ParseBool(ref p, ref bChange)) return false;						//3
			if (!ProtocolBase.ParseBool(ref p, ref isNewChange)) return false;					//4
			// ParseArray and ParseProtocol take out parameters, so the language requires the
			// helper to assign the field on any normal return, even when it reports failure.
			if (!ProtocolBase.ParseArray<DB_PVP_DATA>(ref p, out aDBPVPData)) return false;		//5
			if (!ProtocolBase.ParseProtocol<DB_PVP_DATA>(ref p, out PlayerPVP)) return false;	//6
			
			return true;
		}
	}
	
	/// <summary>
	/// M2C_GetBattlePlayer
	/// </summary>
	public class M2C_GetBattlePlayer : ProtocolBase
	{
		/// <summary>
		/// Written first after the base members in every form: packed as one byte, printed in hex,
		/// parsed first.
		/// </summary>
		public byte							ActivityType		= 0;			//活动类型
		public bool							isNewChange			= false;		//打赢了挑战发放奖励，上升排名
		/// <summary>
		/// Unlike A2M_GetBattlePlayer, this single record comes before the array in the binary and
		/// text layouts.
		/// </summary>
		public DB_PVP_DATA					PlayerPVP			= new DB_PVP_DATA();
		/// <summary>
		/// Starts empty rather than null, so a fresh reply packs and prints an empty list.
		/// </summary>
		public DB_PVP_DATA[]				BattlePlayers		= new DB_PVP_DATA[0];
		
		//Default
		public M2C_GetBattlePlayer()
		{
			// Stamps the ID that DefaultPack writes when packID is true.
			ID						= ProtocolID.M2C_GetBattlePlayer;
		}

		public static M2C_GetBattlePlayer Load(byte[] UnpackData)
		{
			M2C_GetBattlePlayer NewPro				= new M2C_GetBattlePlayer();
			// Fills the new instance from UnpackData through Unpack, starting from the defaults
			// set by the constructor.
			NewPro.Unpack(UnpackData);
			return NewPro;
		}

		public static M2C_GetBattlePlayer Load(string p)
		{
			M2C_GetBattlePlayer NewPro				= new M2C_GetBattlePlayer();
			NewPro.Parse(p);
			return NewPro;
		}

		//Pack
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer						= new BinaryPacker();
			if (packID) packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data									= packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			
			//Members
			packer.Pack_byte(ActivityType);
			packer.Pack_boolean(isNewChange);
			// PlayerPVP precedes BattlePlayers here, and UnpackMembers, DefaultToString and
			// DefaultParse all keep that order. Reordering any one of them breaks the other three.
			packer.PackProtocolBase(PlayerPVP, false);
			packer.PackArray(BattlePlayers);
		}
		
		//UnPack
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker					= new BinaryUnpacker(UnpackData);
			// Must mirror the packID choice used when the buffer was built, or every member below
			// is read from the wrong offset.
			if (unpackID) ID						= (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			UnpackedIndex							= unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			
			//Members;
			ActivityType							= Unpacker.Get_byte();
			isNewChange								= Unpacker.Get_boolean();
			// The false flag matches the one PackMembers passes to PackProtocolBase.
			PlayerPVP								= Unpacker.GetProtocolBase<DB_PVP_DATA>(false);
			BattlePlayers							= Unpacker.GetArray_ProtocolBase<DB_PVP_DATA>();
		}
		
		//ToString
		public override string DefaultToString()
		{
			string s								= base.DefaultToString();
			if (s != "") s							= "{"+ s +"},";

			s										= s + ActivityType.ToString("x") + ",";
			s										+= isNewChange ? "1," : "0,";
			// ActivityType 12 with isNewChange true starts the text as "c,1,", followed by
			// "{...}," for PlayerPVP and then the array text.
			s										= s + "{"+ PlayerPVP.ToString() +"},";
			s										= s+ ProtocolBase.ArrayToString(BattlePlayers) +",";
			return s;
		}
		
		//Parse
		public override bool DefaultParse(ref string p)
		{
			// Empty input succeeds with no field changed.
			if (p == "") return true;

			//先分析基础类
			if (p[0] == '{')
			{
				// The base section is skipped only when the base parse succeeds and "}," is found;
				// otherwise parsing continues from the original p.
				string tempp						= p.Substring(1);
				if (base.DefaultParse(ref tempp))			//如果分析到自己类型的对象则要调用Default
				{
					int i							= tempp.IndexOf("},");
					if (i >= 0) p					= tempp.Substring(i+2);
				}
			}

			if (!ProtocolBase.ParseByte(ref p, ref ActivityType)) return false;						//1
			if (!ProtocolBase.ParseBool(ref p, ref isNewChange)) return false;						//2
			// Parsed before the array to match the order used by DefaultToString.
			if (!ProtocolBase.ParseProtocol<DB_PVP_DATA>(ref p, out PlayerPVP)) return false;		//3
			if (!ProtocolBase.ParseArray<DB_PVP_DATA>(ref p, out BattlePlayers)) return false;		//4			
			
			return true;
		}
	}

	/// <summary>
	/// C2M_GetPVPRank
	/// </summary>
	public class C2M_GetPVPRank : ProtocolBase
	{
		/// <summary>
		/// Not initialised, so a new instance packs the byte default of 0.
		/// </summary>
		public byte							ActivityType;
		
		//Default
		public C2M_GetPVPRank()
		{
			// The ID set here is written ahead of ActivityType only when DefaultPack is called
			// with packID true.
			ID						= ProtocolID.C2M_GetPVPRank;
		}
		
		public static C2M_GetPVPRank Load(byte[] UnpackData)
		{
			C2M_GetPVPRank NewPro				= new C2M_GetPVPRank();
			// Starts from the constructor defaults and fills them from UnpackData through Unpack.
			NewPro.Unpack(UnpackData);
			return NewPro;
		}
		
		public static C2M_GetPVPRank Load(string p)
		{
			C2M_GetPVPRank NewPro				= new C2M_GetPVPRank();
			NewPro.Parse(p);
			return NewPro;
		}
		
		//Pack
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer						= new BinaryPacker();
			if (packID) packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data									= packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker packer)
		{
			// Only one byte follows the base members in this message's body.
			base.PackMembers(ref packer);
			
			//Members
			packer.Pack_byte(ActivityType);
		}
		
		//UnPack
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker					= new BinaryUnpacker(UnpackData);
			// Read only when unpackID is true, mirroring the packID used when packing.
			if (unpackID) ID						= (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			UnpackedIndex							= unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			
			//Members;
			ActivityType							= Unpacker.Get_byte();
		}
		
		//ToString
		public override string DefaultToString()
		{
			string s								= base.DefaultToString();
			if (s != "") s							= "{"+ s +"},";

			// In hex, so ActivityType 255 appears as "ff,".
			s										= s + ActivityType.ToString("x") + ",";
			return s;
		}
		
		//Parse
		public override bool DefaultParse(ref string p)
		{
			// Empty input succeeds and leaves ActivityType unchanged.
			if (p == "") return true;

			//先分析基础类
			if (p[0] == '{')
			{
				string tempp						= p.Substring(1);
				if (base.DefaultParse(ref tempp))			//如果分析到自己类型的对象则要调用Default
				{
					int i							= tempp.IndexOf("},");
					if (i >= 0) p					= tempp.Substring(i+2);
				}
			}

			// The one field of this message; failure here makes DefaultParse return false.
			if (!ProtocolBase.ParseByte(ref p, ref ActivityType)) return false;						//1
			return true;
		}
	}

	/// <summary>
	/// M2A_GetPVPRank
	/// </summary>
	public class M2A_GetPVPRank : ProtocolBase
	{
		/// <summary>
		/// Packed as a 64-bit value ahead of ActivityType and the record list.
		/// </summary>
		public long							LoginID;
		public byte							ActivityType;
		/// <summary>
		/// Starts empty rather than null, so packing a fresh instance writes an empty list.
		/// </summary>
		public DB_ACTIVITY_DATA[]			ActivityDatas	= new DB_ACTIVITY_DATA[0];
		
		//Default
		public M2A_GetPVPRank()
		{
			// Stamps the ID that DefaultPack writes when packID is true.
			ID						= ProtocolID.M2A_GetPVPRank;
		}

		public static M2A_GetPVPRank Load(byte[] UnpackData)
		{
			M2A_GetPVPRank NewPro					= new M2A_GetPVPRank();
			NewPro.Unpack(UnpackData);
			return NewPro;
		}

		public static M2A_GetPVPRank Load(string p)
		{
			M2A_GetPVPRank NewPro					= new M2A_GetPVPRank();
			NewPro.Parse(p);
			return NewPro;
		}

		//Pack
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer						= new BinaryPacker();
			if (packID) packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data									= packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			
			//Members
			packer.Pack_int64(LoginID);
			packer.Pack_byte(ActivityType);
			// Written last, so UnpackMembers must read it last.
			packer.PackArray(ActivityDatas);
		}
		
		//UnPack
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker					= new BinaryUnpacker(UnpackData);
			// Must mirror the packID choice made when the buffer was built.
			if (unpackID) ID						= (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			UnpackedIndex							= unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			
			//Members;
			LoginID									= Unpacker.Get_int64();
			ActivityType							= Unpacker.Get_byte();
			// Read in the same position PackMembers wrote it, after LoginID and ActivityType.
			ActivityDatas							= Unpacker.GetArray_ProtocolBase<DB_ACTIVITY_DATA>();
		}
		
		//ToString
		public override string DefaultToString()
		{
			string s								= base.DefaultToString();
			if (s != "") s							= "{"+ s +"},";

			// LoginID 4096 and ActivityType 2 give "1000,2," before the list text.
			s										= s + LoginID.ToString("x") + ",";
			s										= s + ActivityType.ToString("x") + ",";
			s										= s+ ProtocolBase.ArrayToString(ActivityDatas) +",";
			return s;
		}
		
		//Parse
		public override bool DefaultParse(ref string p)
		{
			// Empty input succeeds and leaves every field unchanged.
			if (p == "") return true;

			//先分析基础类
			if (p[0] == '{')
			{
				string tempp						= p.Substring(1);
				if (base.DefaultParse(ref tempp))			//如果分析到自己类型的对象则要调用Default
				{
					int i							= tempp.IndexOf("},");
					if (i >= 0) p					= tempp.Substring(i+2);
				}
			}

			if (!ProtocolBase.ParseLong(ref p, ref LoginID)) return false;						//1
			if (!ProtocolBase.ParseByte(ref p, ref ActivityType)) return false;					//2
			// The out parameter means ActivityDatas is assigned even when this parse reports
			// failure.
			if (!ProtocolBase.ParseArray<DB_ACTIVITY_DATA>(ref p, out ActivityDatas)) return false;	//3
			
			return true;
		}
	}
	
    /// <summary>
	/// A2M_GetPVPRank
	/// </summary>
	public class A2M_GetPVPRank : ProtocolBase
	{
		/// <summary>
		/// Packed first after the base members, as a 64-bit value.
		/// </summary>
		public long							LoginID;
		public byte							ActivityType;
		/// <summary>
		/// Carries ActivityPVPInfo records, a different element type from M2A_GetPVPRank's
		/// DB_ACTIVITY_DATA list.
		/// </summary>
		public ActivityPVPInfo[]			ActivityPVPInfos = new ActivityPVPInfo[0];
		
		//Default
		public A2M_GetPVPRank()
		{
			// Stamps the ID that DefaultPack writes when packID is true.
			ID						= ProtocolID.A2M_GetPVPRank;
		}

		public static A2M_GetPVPRank Load(byte[] UnpackData)
		{
			A2M_GetPVPRank NewPro					= new A2M_GetPVPRank();
			NewPro.Unpack(UnpackData);
			return NewPro;
		}

		public static A2M_GetPVPRank Load(string p)
		{
			A2M_GetPVPRank NewPro					= new A2M_GetPVPRank();
			NewPro.Parse(p);
			return NewPro;
		}

		//Pack
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer						= new BinaryPacker();
			if (packID) packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data									= packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			
			//Members
			packer.Pack_int64(LoginID);
			packer.Pack_byte(ActivityType);
			// Written last, so UnpackMembers must read it last.
			packer.PackArray(ActivityPVPInfos);
		}
		
		//UnPack
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker					= new BinaryUnpacker(UnpackData);
			// Must mirror the packID choice made when the buffer was built.
			if (unpackID) ID						= (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			UnpackedIndex							= unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			
			//Members;
			LoginID									= Unpacker.Get_int64();
			ActivityType							= Unpacker.Get_byte();
			// The element type given here must match the type of the array PackMembers wrote.
			ActivityPVPInfos							= Unpacker.GetArray_ProtocolBase<ActivityPVPInfo>();
		}
		
		//ToString
		public override string DefaultToString()
		{
			string s								= base.DefaultToString();
			if (s != "") s							= "{"+ s +"},";

			s										= s + LoginID.ToString("x") + ",";
			s										= s + ActivityType.ToString("x") + ",";
			// The list text follows LoginID and ActivityType in pack order.
			s										= s+ ProtocolBase.ArrayToString(ActivityPVPInfos) +",";
			return s;
		}
		
		//Parse
		public override bool DefaultParse(ref string p)
		{
			// Empty input succeeds with no field changed.
			if (p == "") return true;

			//先分析基础类
			if (p[0] == '{')
			{
				string tempp						= p.Substring(1);
				if (base.DefaultParse(ref tempp))			//如果分析到自己类型的对象则要调用Default
				{
					int i							= tempp.IndexOf("},");
					if (i >= 0) p					= tempp.Substring(i+2);
				}
			}

			if (!ProtocolBase.ParseLong(ref p, ref LoginID)) return false;						//1
			if (!ProtocolBase.ParseByte(ref p, ref ActivityType)) return false;					//2
			// Fails the whole parse if the list text is malformed. Since the field is an out
			// parameter, it is still assigned.
			if (!ProtocolBase.ParseArray<ActivityPVPInfo>(ref p, out ActivityPVPInfos)) return false;	//3
			
			return true;
		}
	}
	
	/// <summary>
	/// M2C_GetPVPRank
	/// </summary>
	public class M2C_GetPVPRank : ProtocolBase
	{
		/// <summary>
		/// Packed as one byte ahead of the list.
		/// </summary>
		public byte							ActivityType		= 0;			//活动类型
		/// <summary>
		/// Starts empty rather than null, so a fresh reply packs and prints an empty list.
		/// </summary>
		public ActivityPVPInfo[]			ActivityPVPInfos	= new ActivityPVPInfo[0];
		
		//Default
		public M2C_GetPVPRank()
		{
			// Stamps the ID that DefaultPack writes when packID is true.
			ID						= ProtocolID.M2C_GetPVPRank;
		}

		public static M2C_GetPVPRank Load(byte[] UnpackData)
		{
			M2C_GetPVPRank NewPro				= new M2C_GetPVPRank();
			NewPro.Unpack(UnpackData);
			return NewPro;
		}

		public static M2C_GetPVPRank Load(string p)
		{
			M2C_GetPVPRank NewPro				= new M2C_GetPVPRank();
			NewPro.Parse(p);
			return NewPro;
		}

		//Pack
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer						= new BinaryPacker();
			if (packID) packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data									= packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			
			//Members
			packer.Pack_byte(ActivityType);
			// Same element type and position as in A2M_GetPVPRank, but without LoginID in front.
			packer.PackArray(ActivityPVPInfos);
		}
		
		//UnPack
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker					= new BinaryUnpacker(UnpackData);
			// Must mirror the packID choice made when the buffer was built.
			if (unpackID) ID						= (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			UnpackedIndex							= unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			
			//Members;
			ActivityType							= Unpacker.Get_byte();
			ActivityPVPInfos						= Unpacker.GetArray_ProtocolBase<ActivityPVPInfo>();
		}
		
		//ToString
		public override string DefaultToString()
		{
			string s								= base.DefaultToString();
			if (s != "") s							= "{"+ s +"},";

			// ActivityType 7 gives "7," followed by the list text.
			s										= s + ActivityType.ToString("x") + ",";
			s										= s+ ProtocolBase.ArrayToString(ActivityPVPInfos) +",";
			
			return s;
		}
		
		//Parse
		public override bool DefaultParse(ref string p)
		{
			// Empty input succeeds and leaves both fields unchanged.
			if (p == "") return true;

			//先分析基础类
			if (p[0] == '{')
			{
				string tempp						= p.Substring(1);
				if (base.DefaultParse(ref tempp))			//如果分析到自己类型的对象则要调用Default
				{
					int i							= tempp.IndexOf("},");
					if (i >= 0) p					= tempp.Substring(i+2);
				}
			}

			if (!ProtocolBase.ParseByte(ref p, ref ActivityType)) return false;						//1
			// Parsed after ActivityType, matching the order DefaultToString writes.
			if (!ProtocolBase.ParseArray<ActivityPVPInfo>(ref p, out ActivityPVPInfos)) return false;	//2
			
			return true;
		}
	}


	/// <summary>
	/// C2M_GetPVPAllRank
	/// </summary>
	public class C2M_GetPVPAllRank : ProtocolBase
	{
		/// <summary>
		/// The only field of this message, packed as one byte after the base members.
		/// </summary>
		public byte							ActivityType		= 0;			//活动类型
		
		//Default
		public C2M_GetPVPAllRank()
		{
			// Stamps the ID that DefaultPack writes when packID is true.
			ID						= ProtocolID.C2M_GetPVPAllRank;
		}

		public static C2M_GetPVPAllRank Load(byte[] UnpackData)
		{
			C2M_GetPVPAllRank NewPro				= new C2M_GetPVPAllRank();
			NewPro.Unpack(UnpackData);
			return NewPro;
		}

		public static C2M_GetPVPAllRank Load(string p)
		{
			C2M_GetPVPAllRank NewPro				= new C2M_GetPVPAllRank();
			NewPro.Parse(p);
			return NewPro;
		}

		//Pack
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer						= new BinaryPacker();
			if (packID) packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data									= packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			
			//Members
			packer.Pack_byte(ActivityType);
		}
		
		//UnPack
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker					= new BinaryUnpacker(UnpackData);
			// Must mirror the packID choice made when the buffer was built.
			if (unpackID) ID						= (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			UnpackedIndex							= unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			
			//Members;
			ActivityType							= Unpacker.Get_byte();
		}
		
		//ToString
		public override string DefaultToString()
		{
			string s								= base.DefaultToString();
			if (s != "") s							= "{"+ s +"},";

			// ActivityType 10 is written as "a,".
			s										= s + ActivityType.ToString("x") + ",";
			return s;
		}
		
		//Parse
		public override bool DefaultParse(ref string p)
		{
			// Empty input succeeds and leaves ActivityType unchanged.
			if (p == "") return true;

			//先分析基础类
			if (p[0] == '{')
			{
				string tempp						= p.Substring(1);
				if (base.DefaultParse(ref tempp))			//如果分析到自己类型的对象则要调用Default
				{
					int i							= tempp.IndexOf("},");
					if (i >= 0) p					= tempp.Substring(i+2);
				}
			}

			// The only field; a failure here makes the whole parse return false.
			if (!ProtocolBase.ParseByte(ref p, ref ActivityType)) return false;						//1
			return true;
		}
	}

	/// <summary>
	/// M2A_GetPVPAllRank
	/// </summary>
	public class M2A_GetPVPAllRank : ProtocolBase
	{
		/// <summary>
		/// Packed as a 64-bit value before Activity.
		/// </summary>
		public long							LoginID;
		/// <summary>
		/// A single record rather than an array, packed with the same false flag that UnpackMembers
		/// passes to GetProtocolBase.
		/// </summary>
		public DB_ACTIVITY_DATA				Activity		= new DB_ACTIVITY_DATA();
		
		//Default
		public M2A_GetPVPAllRank()
		{
			// Stamps the ID that DefaultPack writes when packID is true.
			ID						= ProtocolID.M2A_GetPVPAllRank;
		}

		public static M2A_GetPVPAllRank Load(byte[] UnpackData)
		{
			M2A_GetPVPAllRank NewPro					= new M2A_GetPVPAllRank();
			NewPro.Unpack(UnpackData);
			return NewPro;
		}

		public static M2A_GetPVPAllRank Load(string p)
		{
			M2A_GetPVPAllRank NewPro					= new M2A_GetPVPAllRank();
			NewPro.Parse(p);
			return NewPro;
		}

		//Pack
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer						= new BinaryPacker();
			if (packID) packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data									= packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			
			//Members
			packer.Pack_int64(LoginID);
			// The false flag must match the flag passed to GetProtocolBase in UnpackMembers.
			packer.PackProtocolBase(Activity, false);
		}
		
		//UnPack
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker					= new BinaryUnpacker(UnpackData);
			// Must mirror the packID choice made when the buffer was built.
			if (unpackID) ID						= (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			UnpackedIndex							= unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			
			//Members;
			LoginID									= Unpacker.Get_int64();
			// Replaces the default instance set in the field initialiser.
			Activity								= Unpacker.GetProtocolBase<DB_ACTIVITY_DATA>(false);
		}
		
		//ToString
		public override string DefaultToString()
		{
			string s								= base.DefaultToString();
			if (s != "") s							= "{"+ s +"},";

			s										= s + LoginID.ToString("x") + ",";
			// The nested record is wrapped in braces and followed by a comma, the shape
			// ParseProtocol is given in DefaultParse.
			s										= s + "{"+ Activity.ToString() +"},";
			return s;
		}
		
		//Parse
		public override bool DefaultParse(ref string p)
		{
			// Empty input succeeds and leaves every field unchanged.
			if (p == "") return true;

			//先分析基础类
			if (p[0] == '{')
			{
				string tempp						= p.Substring(1);
				if (base.DefaultParse(ref tempp))			//如果分析到自己类型的对象则要调用Default
				{
					int i							= tempp.IndexOf("},");
					if (i >= 0) p					= tempp.Substring(i+2);
				}
			}

			if (!ProtocolBase.ParseLong(ref p, ref LoginID)) return false;						//1
			// Activity is an out parameter, so it is assigned even when this parse reports
			// failure.
			if (!ProtocolBase.ParseProtocol<DB_ACTIVITY_DATA>(ref p, out Activity)) return false;//2
			return true;
		}
	}
	/// <summary>
	/// A2M_GetPVPAllRank
	/// </summary>
	public class A2M_GetPVPAllRank : ProtocolBase
	{
		/// <summary>
		/// Packed as a 64-bit value ahead of nRank.
		/// </summary>
		public long							LoginID;
		public int							nRank;						//自己的排名
		/// <summary>
		/// Starts as a new instance so packing before any unpack has a record to write.
		/// </summary>
		public DB_PVP_DATA					PlayerData		= new DB_PVP_DATA();
		public DB_PVP_DATA[]				PVPDatas		= new DB_PVP_DATA[0];	//排行信息
		//Default
		public A2M_GetPVPAllRank()
		{
			// Stamps the ID that DefaultPack writes when packID is true.
			ID						= ProtocolID.A2M_GetPVPAllRank;
		}

		public static A2M_GetPVPAllRank Load(byte[] UnpackData)
		{
			A2M_GetPVPAllRank NewPro					= new A2M_GetPVPAllRank();
			NewPro.Unpack(UnpackData);
			return NewPro;
		}

		public static A2M_GetPVPAllRank Load(string p)
		{
			A2M_GetPVPAllRank NewPro					= new A2M_GetPVPAllRank();
			NewPro.Parse(p);
			return NewPro;
		}

		//Pack
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer						= new BinaryPacker();
			if (packID) packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data									= packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			
			//Members
			packer.Pack_int64(LoginID);
			// A signed 32-bit value written between LoginID and PlayerData. UnpackMembers reads it
			// back with Get_int32 at the same position.
			packer.Pack_int32(nRank);
			packer.PackProtocolBase(PlayerData, false);
			packer.PackArray(PVPDatas);
		}
		
		//UnPack
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker					= new BinaryUnpacker(UnpackData);
			// Must mirror the packID choice made when the buffer was built.
			if (unpackID) ID						= (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			UnpackedIndex							= unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			
			//Members;
			LoginID									= Unpacker.Get_int64();
			nRank									= Unpacker.Get_int32();
			PlayerData								= Unpacker.GetProtocolBase<DB_PVP_DATA>(false);
			// Read last, after PlayerData, matching the order PackMembers wrote them.
			PVPDatas								= Unpacker.GetArray_ProtocolBase<DB_PVP_DATA>();
		}
		
		//ToString
		public override string DefaultToString()
		{
			string s								= base.DefaultToString();
			if (s != "") s							= "{"+ s +"},";

			s										= s + LoginID.ToString("x") + ",";
			// Printed in hex like the other numbers, so rank 16 appears as "10," and -1 as
			// "ffffffff,".
			s										= s + nRank.ToString("x") + ",";
			s										= s + "{"+ PlayerData.ToString() +"},";
			s										= s+ ProtocolBase.ArrayToString(PVPDatas) +",";
			return s;
		}
		
		//Parse
		public override bool DefaultParse(ref string p)
		{
			// Empty input succeeds and leaves every field unchanged.
			if (p == "") return true;

			//先分析基础类
			if (p[0] == '{')
			{
				string tempp						= p.Substring(1);
				if (base.DefaultParse(ref tempp))			//如果分析到自己类型的对象则要调用Default
				{
					int i							= tempp.IndexOf("},");
					if (i >= 0) p					= tempp.Substring(i+2);
				}
			}

			if (!ProtocolBase.ParseLong(ref p, ref LoginID)) return false;									//1
			// Reads nRank from the text between LoginID and the braced PlayerData.
			if (!ProtocolBase.ParseInt(ref p, ref nRank)) return false;										//2
			if (!ProtocolBase.ParseProtocol<DB_PVP_DATA>(ref p, out PlayerData)) return false;		//3
			if (!ProtocolBase.ParseArray<DB_PVP_DATA>(ref p, out PVPDatas)) return false;			//4
			return true;
		}
	}
	
	/// <summary>
	/// M2C_GetPVPAllRank
	/// </summary>
	public class M2C_GetPVPAllRank : ProtocolBase
	{
		/// <summary>
		/// Packed first after the base members, as a signed 32-bit value.
		/// </summary>
		public int							nRank				= 0;			//自己的排名
		/// <summary>
		/// Starts as a new instance so a fresh reply can be packed and printed.
		/// </summary>
		public DB_PVP_DATA					PlayerData			= new DB_PVP_DATA();
		/// <summary>
		/// Starts empty rather than null, so a fresh reply packs and prints an empty list.
		/// </summary>
		public DB_PVP_DATA[]				PVPDatas			= new DB_PVP_DATA[0];
		//Default
		public M2C_GetPVPAllRank()
		{
			// Stamps the ID that DefaultPack writes when packID is true.
			ID						= ProtocolID.M2C_GetPVPAllRank;
		}

		public static M2C_GetPVPAllRank Load(byte[] UnpackData)
		{
			M2C_GetPVPAllRank NewPro				= new M2C_GetPVPAllRank();
			NewPro.Unpack(UnpackData);
			return NewPro;
		}

		public static M2C_GetPVPAllRank Load(string p)
		{
			M2C_GetPVPAllRank NewPro				= new M2C_GetPVPAllRank();
			NewPro.Parse(p);
			return NewPro;
		}

		//Pack
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer						= new BinaryPacker();
			if (packID) packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data									= packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker packer)
		{
			// Same body as A2M_GetPVPAllRank with LoginID left out, so the two layouts cannot be
			// read with each other's unpacker.
			base.PackMembers(ref packer);
			
			//Members
			packer.Pack_int32(nRank);
			packer.PackProtocolBase(PlayerData, false);
			packer.PackArray(PVPDatas);
		}
		
		//UnPack
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker					= new BinaryUnpacker(UnpackData);
			// Must mirror the packID choice made when the buffer was built.
			if (unpackID) ID						= (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			UnpackedIndex							= unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			
			//Members;
			nRank									= Unpacker.Get_int32();
			PlayerData								= Unpacker.GetProtocolBase<DB_PVP_DATA>(false);
			PVPDatas								= Unpacker.GetArray_ProtocolBase<DB_PVP_DATA>();
		}
		
		//ToString
		public override string DefaultToString()
		{
			string s								= base.DefaultToString();
			if (s != "") s							= "{"+ s +"},";

			// nRank 3 with an empty list gives "3," then the braced PlayerData, then the list
			// text.
			s										= s + nRank.ToString("x") + ",";
			s										= s + "{"+ PlayerData.ToString() +"},";
			s										= s+ ProtocolBase.ArrayToString(PVPDatas) +",";
			return s;
		}
		
		//Parse
		public override bool DefaultParse(ref string p)
		{
			// Empty input succeeds and leaves every field unchanged.
			if (p == "") return true;

			//先分析基础类
			if (p[0] == '{')
			{
				string tempp						= p.Substring(1);
				if (base.DefaultParse(ref tempp))			//如果分析到自己类型的对象则要调用Default
				{
					int i							= tempp.IndexOf("},");
					if (i >= 0) p					= tempp.Substring(i+2);
				}
			}
			
			// Parsing order nRank, PlayerData, PVPDatas matches PackMembers and DefaultToString.
			if (!ProtocolBase.ParseInt(ref p, ref nRank)) return false;										//1
			if (!ProtocolBase.ParseProtocol<DB_PVP_DATA>(ref p, out PlayerData)) return false;		//2
			if (!ProtocolBase.ParseArray<DB_PVP_DATA>(ref p, out PVPDatas)) return false;			//3
			return true;
		}
	}
	/// <summary>
	/// 领取宝箱  
	/// </summary>
	public class C2M_GetTreasureChest : ProtocolBase
	{
		/// <summary>
		/// The only field of this message, packed as one byte after the base members.
		/// </summary>
		public byte								ActivityType		= 0;
		//Default
		public C2M_GetTreasureChest()
		{
			// Stamps the ID that DefaultPack writes when packID is true.
			ID									= ProtocolID.C2M_GetTreasureChest;
		}
		
		public static C2M_GetTreasureChest Load(byte[] UnpackData)
		{
			C2M_GetTreasureChest NewPro			= new C2M_GetTreasureChest();
			NewPro.Unpack(UnpackData);
			return NewPro;
		}
		
		public static C2M_GetTreasureChest Load(string p)
		{
			C2M_GetTreasureChest NewPro			= new C2M_GetTreasureChest();
			NewPro.Parse(p);
			return NewPro;
		}
		
		//Pack
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer					= new BinaryPacker();
			if (packID) packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data								= packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker packer)
		{
			// The body is a single byte, as in C2M_GetPVPRank. Only the ID written by DefaultPack
			// tells the two messages apart in the stream.
			base.PackMembers(ref packer);
			//Members
			packer.Pack_byte(ActivityType);
		}
		
		//UnPack
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker				= new BinaryUnpacker(UnpackData);
			// Must mirror the packID choice made when the buffer was built.
			if (unpackID) ID					= (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			UnpackedIndex						= unpacker.Index;
		}
		
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			//Members;
			ActivityType						= Unpacker.Get_byte();
		}
		
		//ToString
		public override string DefaultToString()
		{
			string s							= base.DefaultToString();
			if (s != "") s						= "{"+ s +"},";
			// ActivityType 1 is written as "1,".
			s										= s + ActivityType.ToString("x") + ",";
			return s;
		}
		
		//Parse
		public override bool DefaultParse(ref string p)
		{
			// Empty input succeeds and leaves ActivityType unchanged.
			if (p == "") return true;
			
			//先分析基础类
			if (p[0] == '{')
			{
				string tempp					= p.Substring(1);
				if (base.DefaultParse(ref tempp))			//如果分析到自己类型的对象则要调用Default
				{
					int i						= tempp.IndexOf("},");
					if (i >= 0) p				= tempp.Substring(i+2);
				}
			}
			
			// The only field; a failure here makes the whole parse return false.
			if (!ProtocolBase.ParseByte(ref p, ref ActivityType)) return false;		//1
			
			return true;
		}
	}
}
