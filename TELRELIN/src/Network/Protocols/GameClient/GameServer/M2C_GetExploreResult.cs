/*
 * Answer to a result request for one explore map. It carries the map ID, two hero arrays, two
 * 64-bit amounts, an item array and an int array. The seven fields are written in a fixed order
 * after the base members, and the binary and text paths mirror each other field for field.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class M2C_GetExploreResult : ProtocolBase
	{
		public uint				ExploreMapID = 0;		
		/// <summary>
		/// Heros and NewHeros have the same element type, so only their position in the stream
		/// tells them apart. Swapping their packing order would swap their contents on the
		/// receiving side.
		/// </summary>
		public DB_HERO_DATA[]	Heros = new DB_HERO_DATA[0];
		/// <summary>
		/// A signed 64-bit value, written with Pack_int64 and printed in hex.
		/// </summary>
		public long				Reputation = 0;
		public long				Money = 0;
		public DB_HERO_DATA[]	NewHeros = new DB_HERO_DATA[0];
		public DB_ITEM_DATA[]	NewItems = new DB_ITEM_DATA[0];
		/// <summary>
		/// Plain ints with no record type, packed last.
		/// </summary>
		public int[]			Awards = new int[0];

		public M2C_GetExploreResult( )
		{
			ID = ProtocolID.M2C_GetExploreResult;
		}

		public static M2C_GetExploreResult Load( byte[] UnpackData )
		{
			M2C_GetExploreResult _temp = new M2C_GetExploreResult( );
			_temp.Unpack( UnpackData );
			return _temp;
		}

		public static M2C_GetExploreResult Load( string p )
		{
			M2C_GetExploreResult _temp = new M2C_GetExploreResult();
			_temp.Parse( p );
			return _temp;
		}

		public override void DefaultPack( bool packID )
		{
			BinaryPacker _temp = new BinaryPacker( );
			if( packID ) _temp.PackU32( (uint)ID );
			PackMembers( ref _temp );
			Data = _temp.GetBuffer();
		}

		public override void PackMembers( ref BinaryPacker packer )
		{
			base.PackMembers( ref packer );
			{
				packer.Pack_uint32( ExploreMapID );
			}
			{
				packer.PackArray( Heros );
			}
			{
				packer.Pack_int64( Reputation );
			}
			{
				packer.Pack_int64( Money );
			}
			{
				packer.PackArray( NewHeros );
			}
			{
				packer.PackArray( NewItems );
			}
			{
				packer.PackArray( Awards );
			}
		}

		public override void DefaultUnpack( byte[] UnpackData, bool unpackID )
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker( UnpackData );
			if( unpackID ) ID = (ProtocolID)Unpacker.GetU32();
			UnpackMembers( ref Unpacker );
			UnpackedIndex = Unpacker.Index;
		}

		public override void UnpackMembers( ref BinaryUnpacker Unpacker )
		{
			base.UnpackMembers( ref Unpacker );
			ExploreMapID = Unpacker.Get_uint32();
			// The read order must match PackMembers exactly: uint, hero array, long, long, hero
			// array, item array, int array.
			Heros = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
			Reputation = Unpacker.Get_int64();
			Money = Unpacker.Get_int64();
			NewHeros = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
			NewItems = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
			Awards = Unpacker.GetArray_int32();
		}

		public override string DefaultToString()
		{
			string _temp = base.DefaultToString();
			if( _temp != "" ) _temp = "{" + _temp + "},";
			_temp = _temp + ExploreMapID.ToString("x") + ",";
			_temp = _temp + ProtocolBase.ArrayToString( Heros ) + ",";
			// A negative value prints as sixteen hex digits in two's complement; for example, -1
			// becomes "ffffffffffffffff,".
			_temp = _temp + Reputation.ToString("x") + ",";
			_temp = _temp + Money.ToString("x") + ",";
			_temp = _temp + ProtocolBase.ArrayToString( NewHeros ) + ",";
			_temp = _temp + ProtocolBase.ArrayToString( NewItems ) + ",";
			_temp = _temp + ProtocolBase.ArrayToString( Awards ) + ",";			
			return _temp;
		}

		public override bool DefaultParse( ref string p )
		{
			// Empty text returns true and leaves every field at its current value.
			if( p == "" ) return true;
			if( p[0] == '{' )
			{
				string _temp = p.Substring( 1 );
				if( base.DefaultParse( ref _temp ) == true )
				{
					int Index = _temp.IndexOf( "}," );
					if( Index >= 0 ) p = _temp.Substring( Index + 2 );
				}
			}
			{
				if( false == ProtocolBase.ParseUInt( ref p, ref ExploreMapID ) ) return false;
			}
			{
				// The generic form is used for record arrays. The plain int array at the end uses
				// the non-generic overload, chosen by its out parameter.
				if( false == ProtocolBase.ParseArray<DB_HERO_DATA>( ref p, out Heros ) ) return false;
			}
			{
				if( false == ProtocolBase.ParseLong( ref p, ref Reputation ) ) return false;
			}
			{
				if( false == ProtocolBase.ParseLong( ref p, ref Money ) ) return false;
			}
			{
				if( false == ProtocolBase.ParseArray<DB_HERO_DATA>( ref p, out NewHeros ) ) return false;
			}
			{
				if( false == ProtocolBase.ParseArray<DB_ITEM_DATA>( ref p, out NewItems ) ) return false;
			}
			{
				// If any earlier parse returned false, this line is not reached and Awards keeps
				// its old contents.
				if( false == ProtocolBase.ParseArray( ref p, out Awards ) ) return false;
			}
			return true;
		}
	};
}
