/*
 * Message classes that share one shape. A constructor stamps the ProtocolID, and two Load
 * factories build an instance from bytes or from text. DefaultPack and DefaultUnpack move the
 * fields through BinaryPacker and BinaryUnpacker behind an optional 32-bit tag, while
 * DefaultToString and DefaultParse give a comma-terminated text form. Base members always come
 * first, and in text they are written as "{...}," when non-empty. Neither encoding carries field
 * names, so within each class PackMembers, UnpackMembers, DefaultToString and DefaultParse must
 * agree on field order. Payloads range from a single long, through string pairs and primitive
 * arrays, to arrays of DB_* records, and one class carries nothing of its own.
 */
using System;


namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	
 	/// <summary>
 	/// Carries one signed 64-bit value, packed with Pack_int64 and written in text as lowercase
 	/// hex.
 	/// </summary>
 	public class M2C_ProduceContinueCode : ProtocolBase 
	{
		public Int64 DeadLine;
		
		public M2C_ProduceContinueCode() 
		{
			// The tag that DefaultPack writes when packID is true comes from this assignment, so
			// each class must set its own ID here.
			ID = ProtocolID.M2C_ProduceContinueCode;
		}

		public static M2C_ProduceContinueCode Load( byte[] UnpackData )
		{
			M2C_ProduceContinueCode p = new M2C_ProduceContinueCode();
			// Unpack is inherited, and the instance is returned without any check of how much of
			// UnpackData was consumed.
			p.Unpack( UnpackData );
			
			return p;
		}

		public static M2C_ProduceContinueCode Load( string P )
		{
			M2C_ProduceContinueCode p = new M2C_ProduceContinueCode();
			// Load does not look at any result of Parse. Text that stops parsing part-way still
			// yields an object, and fields not reached keep their defaults.
			p.Parse( P );
			
			return p;
		}

#region pack & unpack

		public override void DefaultPack( bool packID )
		{
			BinaryPacker packer = new BinaryPacker();
			
			// The 32-bit tag goes first only when packID is true. A reader must pass the same flag
			// as unpackID, or it would read the tag bytes as part of DeadLine.
			if( packID )
				packer.PackU32( (uint)ID);
			
			PackMembers( ref packer );
			
			// Each call builds a new packer, so calling DefaultPack again replaces Data rather
			// than appending to it.
			Data = packer.GetBuffer();
		}

		public override void PackMembers( ref BinaryPacker packer )
		{
			base.PackMembers( ref packer );
			packer.Pack_int64( DeadLine );
		}


		public override void DefaultUnpack( byte[] UnpackData , bool unpackID )
		{
			BinaryUnpacker	unpacker = new BinaryUnpacker( UnpackData );
			
			if( unpackID )
				ID = (ProtocolID)unpacker.GetU32();
			
			UnpackMembers(  ref unpacker );
			
			// UnpackedIndex keeps where the unpacker stopped after the 64-bit field, so a caller
			// can tell how far into UnpackData this message reached.
			UnpackedIndex = unpacker.Index;
		}

		public override void UnpackMembers( ref BinaryUnpacker Unpacker )
		{
			base.UnpackMembers( ref Unpacker );
			DeadLine = Unpacker.Get_int64();
		}

#endregion

#region ToString & Parse

		public override string DefaultToString()
		{
			string ret = base.DefaultToString();
			if( ret != "" ) ret = "{" + ret + "},";
			
			// A signed long written with ToString("x") uses its two's-complement bits. For
			// example, 255 is written as "ff," and -1 as "ffffffffffffffff,".
			ret += DeadLine.ToString( "x" ) + ",";
			
			return ret;
		}

		public override bool DefaultParse( ref string p )
		{
			// Empty text is a success that leaves DeadLine untouched, so Load("") gives a DeadLine
			// of 0.
			if( p == "" )
				return true;
        
			if( p[0] == '{' )
			{
				string t = p.Substring( 1 );
				if( base.DefaultParse( ref t ) )
				{
					// The search runs on t as the base parse left it, and p becomes everything
					// after the first "},". If the base parse fails, p keeps its leading brace and
					// ParseLong starts on it.
					int pos = t.IndexOf( "}," );
					
					if( pos >= 0 )
						p = t.Substring( pos + 2 );
				}
			}
     
			// ParseLong consumes the value from p, and a false result here makes the whole parse
			// fail.
			if( !ParseLong( ref p, ref DeadLine ) ) return false;
			
			return true;
		}
#endregion
	}


	/// <summary>
	/// Carries two strings, packed with Pack_string in field order.
	/// </summary>
	public class C2A_InputContinueCode : ProtocolBase 
	{
		/// <summary>
		/// Both strings start as an empty string and not null, so a new message has a value to pack
		/// and print.
		/// </summary>
		public string ContinueID=""; // 续关码账号  
		public string Password=""; // 续关码密码  
		
		public C2A_InputContinueCode() 
		{
			ID = ProtocolID.C2A_InputContinueCode;
		}

		public static C2A_InputContinueCode Load( byte[] UnpackData )
		{
			C2A_InputContinueCode p = new C2A_InputContinueCode();
			p.Unpack( UnpackData );
			
			return p;
		}

		public static C2A_InputContinueCode Load( string P )
		{
			C2A_InputContinueCode p = new C2A_InputContinueCode();
			p.Parse( P );
			
			return p;
		}

#region pack & unpack

		public override void DefaultPack( bool packID )
		{
			BinaryPacker packer = new BinaryPacker();
			
			// The packing order is the optional tag, the base members, ContinueID, then Password.
			// UnpackMembers must read them in exactly that order.
			if( packID )
				packer.PackU32( (uint)ID);
			
			PackMembers( ref packer );
			
			Data = packer.GetBuffer();
		}

		public override void PackMembers( ref BinaryPacker packer )
		{
			base.PackMembers( ref packer );
			packer.Pack_string( ContinueID );
			packer.Pack_string( Password );
		}


		public override void DefaultUnpack( byte[] UnpackData , bool unpackID )
		{
			BinaryUnpacker	unpacker = new BinaryUnpacker( UnpackData );
			
			if( unpackID )
				ID = (ProtocolID)unpacker.GetU32();
			
			UnpackMembers(  ref unpacker );
			
			UnpackedIndex = unpacker.Index;
		}

		public override void UnpackMembers( ref BinaryUnpacker Unpacker )
		{
			base.UnpackMembers( ref Unpacker );
			// Get_string is called in packing order. Swapping these two lines would put each value
			// into the other field.
			ContinueID = Unpacker.Get_string();
			Password = Unpacker.Get_string();
		}

#endregion

#region ToString & Parse

		public override string DefaultToString()
		{
			string ret = base.DefaultToString();
			if( ret != "" ) ret = "{" + ret + "},";
			
			// Each string is written as it stands, followed by a comma, with no escaping in this
			// method.
			ret += ContinueID + ",";
			ret += Password + ",";
			
			return ret;
		}

		public override bool DefaultParse( ref string p )
		{
			if( p == "" )
				return true;
        
			if( p[0] == '{' )
			{
				string t = p.Substring( 1 );
				if( base.DefaultParse( ref t ) )
				{
					int pos = t.IndexOf( "}," );
					
					if( pos >= 0 )
						p = t.Substring( pos + 2 );
				}
			}
     
			// ParseString moves p past each value. If ContinueID fails, Password is not attempted
			// and keeps its previous value.
			if( !ParseString( ref p, ref ContinueID ) )  return false;
			if( !ParseString( ref p, ref Password ) )  return false;
			
			return true;
		}
#endregion
	}


	/// <summary>
	/// Has the same members in the same order as C2A_CheckContinueCode, Account then ContinueID, so
	/// the two differ on the wire only by the ProtocolID tag.
	/// </summary>
	public class A2C_InputContinueCode : ProtocolBase 
	{
		public string Account=""; // 账号 
		public string ContinueID=""; // 续关码 
		
		public A2C_InputContinueCode() 
		{
			ID = ProtocolID.A2C_InputContinueCode;
		}

		public static A2C_InputContinueCode Load( byte[] UnpackData )
		{
			A2C_InputContinueCode p = new A2C_InputContinueCode();
			p.Unpack( UnpackData );
			
			return p;
		}

		public static A2C_InputContinueCode Load( string P )
		{
			A2C_InputContinueCode p = new A2C_InputContinueCode();
			p.Parse( P );
			
			return p;
		}

#region pack & unpack

		public override void DefaultPack( bool packID )
		{
			BinaryPacker packer = new BinaryPacker();
			
			// Without the tag, the packed bytes of this class and of C2A_CheckContinueCode cannot
			// be told apart.
			if( packID )
				packer.PackU32( (uint)ID);
			
			PackMembers( ref packer );
			
			Data = packer.GetBuffer();
		}

		public override void PackMembers( ref BinaryPacker packer )
		{
			base.PackMembers( ref packer );
			packer.Pack_string( Account );
			packer.Pack_string( ContinueID );
		}


		public override void DefaultUnpack( byte[] UnpackData , bool unpackID )
		{
			BinaryUnpacker	unpacker = new BinaryUnpacker( UnpackData );
			
			if( unpackID )
				ID = (ProtocolID)unpacker.GetU32();
			
			UnpackMembers(  ref unpacker );
			
			UnpackedIndex = unpacker.Index;
		}

		public override void UnpackMembers( ref BinaryUnpacker Unpacker )
		{
			base.UnpackMembers( ref Unpacker );
			Account = Unpacker.Get_string();
			ContinueID = Unpacker.Get_string();
		}

#endregion

#region ToString & Parse

		public override string DefaultToString()
		{
			string ret = base.DefaultToString();
			if( ret != "" ) ret = "{" + ret + "},";
			
			// The text form is "Account,ContinueID,". For example, Account "ab" and ContinueID
			// "12" give "ab,12,".
			ret += Account + ",";
			ret += ContinueID + ",";
			
			return ret;
		}

		public override bool DefaultParse( ref string p )
		{
			if( p == "" )
				return true;
        
			if( p[0] == '{' )
			{
				string t = p.Substring( 1 );
				if( base.DefaultParse( ref t ) )
				{
					int pos = t.IndexOf( "}," );
					
					if( pos >= 0 )
						p = t.Substring( pos + 2 );
				}
			}
     
			// Account must come first here because DefaultToString writes it first.
			if( !ParseString( ref p, ref Account ) )  return false;
			if( !ParseString( ref p, ref ContinueID ) )  return false;
			
			return true;
		}
#endregion
	}


	/// <summary>
	/// Mirrors A2C_InputContinueCode member for member, and only the ID assigned in the constructor
	/// differs.
	/// </summary>
	public class C2A_CheckContinueCode : ProtocolBase 
	{
		public string Account=""; // 账号 
		public string ContinueID=""; // 续关码 
		
		public C2A_CheckContinueCode() 
		{
			ID = ProtocolID.C2A_CheckContinueCode;
		}

		public static C2A_CheckContinueCode Load( byte[] UnpackData )
		{
			C2A_CheckContinueCode p = new C2A_CheckContinueCode();
			p.Unpack( UnpackData );
			
			return p;
		}

		public static C2A_CheckContinueCode Load( string P )
		{
			C2A_CheckContinueCode p = new C2A_CheckContinueCode();
			p.Parse( P );
			
			return p;
		}

#region pack & unpack

		public override void DefaultPack( bool packID )
		{
			BinaryPacker packer = new BinaryPacker();
			
			if( packID )
				packer.PackU32( (uint)ID);
			
			PackMembers( ref packer );
			
			Data = packer.GetBuffer();
		}

		public override void PackMembers( ref BinaryPacker packer )
		{
			base.PackMembers( ref packer );
			packer.Pack_string( Account );
			packer.Pack_string( ContinueID );
		}


		public override void DefaultUnpack( byte[] UnpackData , bool unpackID )
		{
			BinaryUnpacker	unpacker = new BinaryUnpacker( UnpackData );
			
			if( unpackID )
				ID = (ProtocolID)unpacker.GetU32();
			
			UnpackMembers(  ref unpacker );
			
			UnpackedIndex = unpacker.Index;
		}

		public override void UnpackMembers( ref BinaryUnpacker Unpacker )
		{
			base.UnpackMembers( ref Unpacker );
			Account = Unpacker.Get_string();
			ContinueID = Unpacker.Get_string();
		}

#endregion

#region ToString & Parse

		public override string DefaultToString()
		{
			string ret = base.DefaultToString();
			if( ret != "" ) ret = "{" + ret + "},";
			
			ret += Account + ",";
			ret += ContinueID + ",";
			
			return ret;
		}

		public override bool DefaultParse( ref string p )
		{
			// Empty input returns true early, so Load("") leaves both strings as an empty string.
			if( p == "" )
				return true;
        
			if( p[0] == '{' )
			{
				string t = p.Substring( 1 );
				if( base.DefaultParse( ref t ) )
				{
					int pos = t.IndexOf( "}," );
					
					if( pos >= 0 )
						p = t.Substring( pos + 2 );
				}
			}
     
			if( !ParseString( ref p, ref Account ) )  return false;
			if( !ParseString( ref p, ref ContinueID ) )  return false;
			
			return true;
		}
#endregion
	}


	/// <summary>
	/// Holds no members of its own, so its payload is the optional tag plus whatever the base
	/// packs.
	/// </summary>
	public class A2C_CheckContinueCode : ProtocolBase 
	{
		
		
		public A2C_CheckContinueCode() 
		{
			ID = ProtocolID.A2C_CheckContinueCode;
		}

		public static A2C_CheckContinueCode Load( byte[] UnpackData )
		{
			A2C_CheckContinueCode p = new A2C_CheckContinueCode();
			p.Unpack( UnpackData );
			
			return p;
		}

		public static A2C_CheckContinueCode Load( string P )
		{
			A2C_CheckContinueCode p = new A2C_CheckContinueCode();
			p.Parse( P );
			
			return p;
		}

#region pack & unpack

		public override void DefaultPack( bool packID )
		{
			BinaryPacker packer = new BinaryPacker();
			
			if( packID )
				packer.PackU32( (uint)ID);
			
			PackMembers( ref packer );
			
			Data = packer.GetBuffer();
		}

		public override void PackMembers( ref BinaryPacker packer )
		{
			// Only base members are written. A new field here needs matching lines in
			// UnpackMembers, DefaultToString and DefaultParse.
			base.PackMembers( ref packer );
			
		}


		public override void DefaultUnpack( byte[] UnpackData , bool unpackID )
		{
			BinaryUnpacker	unpacker = new BinaryUnpacker( UnpackData );
			
			if( unpackID )
				ID = (ProtocolID)unpacker.GetU32();
			
			UnpackMembers(  ref unpacker );
			
			UnpackedIndex = unpacker.Index;
		}

		public override void UnpackMembers( ref BinaryUnpacker Unpacker )
		{
			base.UnpackMembers( ref Unpacker );
		}

#endregion

#region ToString & Parse

		public override string DefaultToString()
		{
			string ret = base.DefaultToString();
			// With an empty base the text form is the empty string. Otherwise it is just
			// "{base},".
			if( ret != "" ) ret = "{" + ret + "},";
			
			return ret;
		}

		public override bool DefaultParse( ref string p )
		{
			if( p == "" )
				return true;
        
			if( p[0] == '{' )
			{
				string t = p.Substring( 1 );
				if( base.DefaultParse( ref t ) )
				{
					int pos = t.IndexOf( "}," );
					
					if( pos >= 0 )
						p = t.Substring( pos + 2 );
				}
			}
     
			// Returns true on every path, since there are no fields of its own left to fail,
			// whatever follows the brace part.
			return true;
		}
#endregion
	}


	/// <summary>
	/// Carries three primitive arrays, each packed and parsed as its own unit.
	/// </summary>
	public class C2M_DeveloperHeroDraw : ProtocolBase 
	{
		/// <summary>
		/// The arrays start empty and not null, so a new message holds three empty arrays.
		/// </summary>
		public UInt32[] heroIDs = new UInt32[0] { };
		public Byte[] heroRanks = new Byte[0] { };
		public Int32[] heroLVs = new Int32[0] { };
		
		public C2M_DeveloperHeroDraw() 
		{
			ID = ProtocolID.C2M_DeveloperHeroDraw;
		}

		public static C2M_DeveloperHeroDraw Load( byte[] UnpackData )
		{
			C2M_DeveloperHeroDraw p = new C2M_DeveloperHeroDraw();
			p.Unpack( UnpackData );
			
			return p;
		}

		public static C2M_DeveloperHeroDraw Load( string P )
		{
			C2M_DeveloperHeroDraw p = new C2M_DeveloperHeroDraw();
			p.Parse( P );
			
			return p;
		}

#region pack & unpack

		public override void DefaultPack( bool packID )
		{
			BinaryPacker packer = new BinaryPacker();
			
			if( packID )
				packer.PackU32( (uint)ID);
			
			PackMembers( ref packer );
			
			Data = packer.GetBuffer();
		}

		public override void PackMembers( ref BinaryPacker packer )
		{
			base.PackMembers( ref packer );
			// The order is heroIDs, heroRanks, then heroLVs. Each array has its own length, and
			// nothing in this class checks that the lengths match.
			packer.PackArray( heroIDs );
			packer.PackArray( heroRanks );
			packer.PackArray( heroLVs );
		}


		public override void DefaultUnpack( byte[] UnpackData , bool unpackID )
		{
			BinaryUnpacker	unpacker = new BinaryUnpacker( UnpackData );
			
			if( unpackID )
				ID = (ProtocolID)unpacker.GetU32();
			
			UnpackMembers(  ref unpacker );
			
			UnpackedIndex = unpacker.Index;
		}

		public override void UnpackMembers( ref BinaryUnpacker Unpacker )
		{
			base.UnpackMembers( ref Unpacker );
			// Each typed reader must match the element type that was packed: uint32, then byte,
			// then int32.
			heroIDs = Unpacker.GetArray_uint32();
			heroRanks = Unpacker.GetArray_byte();
			heroLVs = Unpacker.GetArray_int32();
		}

#endregion

#region ToString & Parse

		public override string DefaultToString()
		{
			string ret = base.DefaultToString();
			if( ret != "" ) ret = "{" + ret + "},";
			
			// Each ArrayToString result gets a trailing comma, the same as the scalar fields in
			// the other classes.
			ret += ArrayToString( heroIDs ) + "," ;
			ret += ArrayToString( heroRanks ) + "," ;
			ret += ArrayToString( heroLVs ) + "," ;
			return ret;
		}

		public override bool DefaultParse( ref string p )
		{
			if( p == "" )
				return true;
        
			if( p[0] == '{' )
			{
				string t = p.Substring( 1 );
				if( base.DefaultParse( ref t ) )
				{
					int pos = t.IndexOf( "}," );
					
					if( pos >= 0 )
						p = t.Substring( pos + 2 );
				}
			}
     
			// With out, ParseArray must assign the field before it returns, so each field is
			// replaced even when that call returns false. The arrays after a failing one are not
			// touched.
			if( !ParseArray( ref p , out heroIDs ) )  return false;
			if( !ParseArray( ref p , out heroRanks ) )  return false;
			if( !ParseArray( ref p , out heroLVs ) )  return false;
			
			return true;
		}
#endregion
	}


	/// <summary>
	/// Carries arrays of DB_HERO_DATA and DB_EQUIP_DATA records instead of primitives.
	/// </summary>
	public class M2C_DeveloperHeroDraw : ProtocolBase 
	{
		public DB_HERO_DATA[] heros = new DB_HERO_DATA[0] { };
		/// <summary>
		/// Starts as an empty array like heros, written without the {} initializer.
		/// </summary>
		public DB_EQUIP_DATA[] DBEquips=new DB_EQUIP_DATA[0];
		
		public M2C_DeveloperHeroDraw() 
		{
			ID = ProtocolID.M2C_DeveloperHeroDraw;
		}

		public static M2C_DeveloperHeroDraw Load( byte[] UnpackData )
		{
			M2C_DeveloperHeroDraw p = new M2C_DeveloperHeroDraw();
			p.Unpack( UnpackData );
			
			return p;
		}

		public static M2C_DeveloperHeroDraw Load( string P )
		{
			M2C_DeveloperHeroDraw p = new M2C_DeveloperHeroDraw();
			p.Parse( P );
			
			return p;
		}

#region pack & unpack

		public override void DefaultPack( bool packID )
		{
			BinaryPacker packer = new BinaryPacker();
			
			if( packID )
				packer.PackU32( (uint)ID);
			
			PackMembers( ref packer );
			
			Data = packer.GetBuffer();
		}

		public override void PackMembers( ref BinaryPacker packer )
		{
			base.PackMembers( ref packer );
			// heros goes before DBEquips, and UnpackMembers, DefaultToString and DefaultParse keep
			// that same order.
			packer.PackArray( heros );
			packer.PackArray( DBEquips );
		}


		public override void DefaultUnpack( byte[] UnpackData , bool unpackID )
		{
			BinaryUnpacker	unpacker = new BinaryUnpacker( UnpackData );
			
			if( unpackID )
				ID = (ProtocolID)unpacker.GetU32();
			
			UnpackMembers(  ref unpacker );
			
			UnpackedIndex = unpacker.Index;
		}

		public override void UnpackMembers( ref BinaryUnpacker Unpacker )
		{
			base.UnpackMembers( ref Unpacker );
            // The generic argument picks the record type built for each element, so it must name
            // the same type the sender packed.
            heros = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
			DBEquips=Unpacker.GetArray_ProtocolBase<DB_EQUIP_DATA>();
		}

#endregion

#region ToString & Parse

		public override string DefaultToString()
		{
			string ret = base.DefaultToString();
			if( ret != "" ) ret = "{" + ret + "},";
			
			ret += ArrayToString( heros ) + "," ;
			ret += ArrayToString( DBEquips ) + "," ;
			return ret;
		}

		public override bool DefaultParse( ref string p )
		{
			if( p == "" )
				return true;
        
			if( p[0] == '{' )
			{
				string t = p.Substring( 1 );
				if( base.DefaultParse( ref t ) )
				{
					int pos = t.IndexOf( "}," );
					
					if( pos >= 0 )
						p = t.Substring( pos + 2 );
				}
			}
     
			// The type arguments must match the field types. A false from the first call returns
			// before DBEquips is parsed.
			if( !ParseArray<DB_HERO_DATA>( ref p, out heros ) )  return false;
			if( !ParseArray<DB_EQUIP_DATA>( ref p, out DBEquips ) )  return false;
			
			return true;
		}
#endregion
	}


	/// <summary>
	/// Same layout as C2M_DeveloperHeroDraw, with equipIDs, equipanks and equipLVs in place of the
	/// hero arrays.
	/// </summary>
	public class C2M_DeveloperEquipDraw : ProtocolBase 
	{
		public UInt32[] equipIDs = new UInt32[0] { };
		public Byte[] equipanks = new Byte[0] { };
		public Int32[] equipLVs = new Int32[0] { };
		
		public C2M_DeveloperEquipDraw() 
		{
			ID = ProtocolID.C2M_DeveloperEquipDraw;
		}

		public static C2M_DeveloperEquipDraw Load( byte[] UnpackData )
		{
			C2M_DeveloperEquipDraw p = new C2M_DeveloperEquipDraw();
			p.Unpack( UnpackData );
			
			return p;
		}

		public static C2M_DeveloperEquipDraw Load( string P )
		{
			C2M_DeveloperEquipDraw p = new C2M_DeveloperEquipDraw();
			p.Parse( P );
			
			return p;
		}

#region pack & unpack

		public override void DefaultPack( bool packID )
		{
			BinaryPacker packer = new BinaryPacker();
			
			if( packID )
				packer.PackU32( (uint)ID);
			
			PackMembers( ref packer );
			
			Data = packer.GetBuffer();
		}

		public override void PackMembers( ref BinaryPacker packer )
		{
			base.PackMembers( ref packer );
			packer.PackArray( equipIDs );
			// equipanks is packed as a byte array between the two wider arrays, and UnpackMembers
			// calls GetArray_byte at the same point.
			packer.PackArray( equipanks );
			packer.PackArray( equipLVs );
		}


		public override void DefaultUnpack( byte[] UnpackData , bool unpackID )
		{
			BinaryUnpacker	unpacker = new BinaryUnpacker( UnpackData );
			
			if( unpackID )
				ID = (ProtocolID)unpacker.GetU32();
			
			UnpackMembers(  ref unpacker );
			
			UnpackedIndex = unpacker.Index;
		}

		public override void UnpackMembers( ref BinaryUnpacker Unpacker )
		{
			base.UnpackMembers( ref Unpacker );
			equipIDs = Unpacker.GetArray_uint32();
			equipanks = Unpacker.GetArray_byte();
			equipLVs = Unpacker.GetArray_int32();
		}

#endregion

#region ToString & Parse

		public override string DefaultToString()
		{
			string ret = base.DefaultToString();
			if( ret != "" ) ret = "{" + ret + "},";
			
			ret += ArrayToString( equipIDs ) + "," ;
			ret += ArrayToString( equipanks ) + "," ;
			ret += ArrayToString( equipLVs ) + "," ;
			return ret;
		}

		public override bool DefaultParse( ref string p )
		{
			if( p == "" )
				return true;
        
			if( p[0] == '{' )
			{
				string t = p.Substring( 1 );
				if( base.DefaultParse( ref t ) )
				{
					int pos = t.IndexOf( "}," );
					
					if( pos >= 0 )
						p = t.Substring( pos + 2 );
				}
			}
     
			// If equipIDs fails, the other two arrays keep their previous values, although
			// equipIDs itself is still reassigned through out.
			if( !ParseArray( ref p , out equipIDs ) )  return false;
			if( !ParseArray( ref p , out equipanks ) )  return false;
			if( !ParseArray( ref p , out equipLVs ) )  return false;
			
			return true;
		}
#endregion
	}


	/// <summary>
	/// Carries one array of DB_EQUIP_DATA records, the same element type as the second array in
	/// M2C_DeveloperHeroDraw.
	/// </summary>
	public class M2C_DeveloperEquipDraw : ProtocolBase 
	{
		public DB_EQUIP_DATA[] DBEquips = new DB_EQUIP_DATA[0] { };
		
		public M2C_DeveloperEquipDraw() 
		{
			ID = ProtocolID.M2C_DeveloperEquipDraw;
		}

		public static M2C_DeveloperEquipDraw Load( byte[] UnpackData )
		{
			M2C_DeveloperEquipDraw p = new M2C_DeveloperEquipDraw();
			p.Unpack( UnpackData );
			
			return p;
		}

		public static M2C_DeveloperEquipDraw Load( string P )
		{
			M2C_DeveloperEquipDraw p = new M2C_DeveloperEquipDraw();
			p.Parse( P );
			
			return p;
		}

#region pack & unpack

		public override void DefaultPack( bool packID )
		{
			BinaryPacker packer = new BinaryPacker();
			
			if( packID )
				packer.PackU32( (uint)ID);
			
			PackMembers( ref packer );
			
			Data = packer.GetBuffer();
		}

		public override void PackMembers( ref BinaryPacker packer )
		{
			base.PackMembers( ref packer );
			packer.PackArray( DBEquips );
		}


		public override void DefaultUnpack( byte[] UnpackData , bool unpackID )
		{
			BinaryUnpacker	unpacker = new BinaryUnpacker( UnpackData );
			
			if( unpackID )
				ID = (ProtocolID)unpacker.GetU32();
			
			UnpackMembers(  ref unpacker );
			
			UnpackedIndex = unpacker.Index;
		}

		public override void UnpackMembers( ref BinaryUnpacker Unpacker )
		{
			base.UnpackMembers( ref Unpacker );
			// Reads the records through the same generic reader as M2C_DeveloperHeroDraw, with
			// DB_EQUIP_DATA as the element type.
			DBEquips = Unpacker.GetArray_ProtocolBase<DB_EQUIP_DATA>();
		}

#endregion

#region ToString & Parse

		public override string DefaultToString()
		{
			string ret = base.DefaultToString();
			if( ret != "" ) ret = "{" + ret + "},";
			
			// The text is the array's ArrayToString form plus a comma, with "{base}," in front
			// when the base writes anything.
			ret += ArrayToString( DBEquips ) + "," ;
			return ret;
		}

		public override bool DefaultParse( ref string p )
		{
			if( p == "" )
				return true;
        
			if( p[0] == '{' )
			{
				string t = p.Substring( 1 );
				if( base.DefaultParse( ref t ) )
				{
					int pos = t.IndexOf( "}," );
					
					if( pos >= 0 )
						p = t.Substring( pos + 2 );
				}
			}
     
			if( !ParseArray<DB_EQUIP_DATA>( ref p, out DBEquips ) )  return false;
			
			return true;
		}
#endregion
	}


	/// <summary>
	/// Carries item IDs and their counts as two separate arrays.
	/// </summary>
	public class C2M_DeveloperMakeItem : ProtocolBase 
	{
		public UInt32[] itemIDs = new UInt32[0] { }; // 道具编号
		public Int32[] numbers = new Int32[0] { }; // 道具数量
		
		public C2M_DeveloperMakeItem() 
		{
			ID = ProtocolID.C2M_DeveloperMakeItem;
		}

		public static C2M_DeveloperMakeItem Load( byte[] UnpackData )
		{
			C2M_DeveloperMakeItem p = new C2M_DeveloperMakeItem();
			p.Unpack( UnpackData );
			
			return p;
		}

		public static C2M_DeveloperMakeItem Load( string P )
		{
			C2M_DeveloperMakeItem p = new C2M_DeveloperMakeItem();
			p.Parse( P );
			
			return p;
		}

#region pack & unpack

		public override void DefaultPack( bool packID )
		{
			BinaryPacker packer = new BinaryPacker();
			
			if( packID )
				packer.PackU32( (uint)ID);
			
			PackMembers( ref packer );
			
			Data = packer.GetBuffer();
		}

		public override void PackMembers( ref BinaryPacker packer )
		{
			base.PackMembers( ref packer );
			// itemIDs and numbers travel as two arrays, each with its own length. Nothing here
			// pairs them up or checks that their counts agree.
			packer.PackArray( itemIDs );
			packer.PackArray( numbers );
		}


		public override void DefaultUnpack( byte[] UnpackData , bool unpackID )
		{
			BinaryUnpacker	unpacker = new BinaryUnpacker( UnpackData );
			
			if( unpackID )
				ID = (ProtocolID)unpacker.GetU32();
			
			UnpackMembers(  ref unpacker );
			
			UnpackedIndex = unpacker.Index;
		}

		public override void UnpackMembers( ref BinaryUnpacker Unpacker )
		{
			base.UnpackMembers( ref Unpacker );
			itemIDs = Unpacker.GetArray_uint32();
			// numbers is a signed Int32 array read back with the int32 reader, unlike the unsigned
			// item IDs.
			numbers = Unpacker.GetArray_int32();
		}

#endregion

#region ToString & Parse

		public override string DefaultToString()
		{
			string ret = base.DefaultToString();
			if( ret != "" ) ret = "{" + ret + "},";
			
			ret += ArrayToString( itemIDs ) + "," ;
			ret += ArrayToString( numbers ) + "," ;
			return ret;
		}

		public override bool DefaultParse( ref string p )
		{
			if( p == "" )
				return true;
        
			if( p[0] == '{' )
			{
				string t = p.Substring( 1 );
				if( base.DefaultParse( ref t ) )
				{
					int pos = t.IndexOf( "}," );
					
					if( pos >= 0 )
						p = t.Substring( pos + 2 );
				}
			}
     
			if( !ParseArray( ref p , out itemIDs ) )  return false;
			if( !ParseArray( ref p , out numbers ) )  return false;
			
			return true;
		}
#endregion
	}


	/// <summary>
	/// Carries one array of DB_ITEM_DATA records.
	/// </summary>
	public class M2C_DeveloperMakeItem : ProtocolBase 
	{
		public DB_ITEM_DATA[] DBItems = new DB_ITEM_DATA[0] { };
		
		public M2C_DeveloperMakeItem() 
		{
			ID = ProtocolID.M2C_DeveloperMakeItem;
		}

		public static M2C_DeveloperMakeItem Load( byte[] UnpackData )
		{
			M2C_DeveloperMakeItem p = new M2C_DeveloperMakeItem();
			p.Unpack( UnpackData );
			
			return p;
		}

		public static M2C_DeveloperMakeItem Load( string P )
		{
			M2C_DeveloperMakeItem p = new M2C_DeveloperMakeItem();
			p.Parse( P );
			
			return p;
		}

#region pack & unpack

		public override void DefaultPack( bool packID )
		{
			BinaryPacker packer = new BinaryPacker();
			
			if( packID )
				packer.PackU32( (uint)ID);
			
			PackMembers( ref packer );
			
			Data = packer.GetBuffer();
		}

		public override void PackMembers( ref BinaryPacker packer )
		{
			base.PackMembers( ref packer );
			packer.PackArray( DBItems );
		}


		public override void DefaultUnpack( byte[] UnpackData , bool unpackID )
		{
			BinaryUnpacker	unpacker = new BinaryUnpacker( UnpackData );
			
			if( unpackID )
				ID = (ProtocolID)unpacker.GetU32();
			
			UnpackMembers(  ref unpacker );
			
			UnpackedIndex = unpacker.Index;
		}

		public override void UnpackMembers( ref BinaryUnpacker Unpacker )
		{
			base.UnpackMembers( ref Unpacker );
			// Uses the same generic record reader as the equipment and hero replies, with
			// DB_ITEM_DATA as the element type.
			DBItems = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
		}

#endregion

#region ToString & Parse

		public override string DefaultToString()
		{
			string ret = base.DefaultToString();
			if( ret != "" ) ret = "{" + ret + "},";
			
			ret += ArrayToString( DBItems ) + "," ;
			return ret;
		}

		public override bool DefaultParse( ref string p )
		{
			if( p == "" )
				return true;
        
			if( p[0] == '{' )
			{
				string t = p.Substring( 1 );
				if( base.DefaultParse( ref t ) )
				{
					int pos = t.IndexOf( "}," );
					
					if( pos >= 0 )
						p = t.Substring( pos + 2 );
				}
			}
     
			// This call is the only one in the method that returns false. The brace handling
			// before it never fails the parse by itself.
			if( !ParseArray<DB_ITEM_DATA>( ref p, out DBItems ) )  return false;
			
			return true;
		}
#endregion
	}
}
