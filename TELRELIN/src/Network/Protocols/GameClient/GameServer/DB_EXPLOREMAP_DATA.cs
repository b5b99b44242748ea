/*
 * Holds the saved state of one explore entry: an ID, a count, a nested treasure list, two 64-bit
 * arrays, an end time and a notify ID. Binary and text serialisation both walk these seven fields
 * in one fixed order after the base members. Treasure elements are full DB_TREASURE_DATA records.
 * IsExploreEnd compares EndTime, as DateTime ticks, against a time the caller supplies.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class DB_EXPLOREMAP_DATA : ProtocolBase
	{
		public uint				ExploreID = 0;
		public int				AwardCount = 0;
		/// <summary>
		/// Each element is a full DB_TREASURE_DATA record carrying its own GetTime, TreasureID and
		/// NotifyID.
		/// </summary>
		public DB_TREASURE_DATA[]		Treasures = new DB_TREASURE_DATA[0];
		public long[]			ExploreHeros = new long[0];
		/// <summary>
		/// IsExploreEnd compares this with DateTime.Ticks, so it counts 100-nanosecond ticks, not
		/// seconds.
		/// </summary>
		public long				EndTime = 0;
		public long				NotifyID = 0;
		/// <summary>
		/// Separate from NotifyID; nothing here ties its length to the length of Treasures.
		/// </summary>
		public long[]			TreasureNotifys = new long[0];

		public DB_EXPLOREMAP_DATA( )
		{
			ID = ProtocolID.DB_EXPLOREMAP_DATA;
		}

		public static DB_EXPLOREMAP_DATA Load( byte[] UnpackData )
		{
			DB_EXPLOREMAP_DATA _temp = new DB_EXPLOREMAP_DATA( );
			_temp.Unpack( UnpackData );
			return _temp;
		}

		public static DB_EXPLOREMAP_DATA Load( string p )
		{
			DB_EXPLOREMAP_DATA _temp = new DB_EXPLOREMAP_DATA();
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
				packer.Pack_uint32( ExploreID );
			}
			{
				packer.Pack_int32( AwardCount );
			}
			{
				packer.PackArray( Treasures );
			}
			{
				packer.PackArray( ExploreHeros );
			}
			{
				packer.Pack_int64( EndTime );
			}
			{
				packer.Pack_int64( NotifyID );
			}
			{
				packer.PackArray( TreasureNotifys );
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
			// Reads must follow the order PackMembers writes: uint, int, treasure array, long
			// array, long, long, long array. A mismatch shifts every field after it.
			ExploreID = Unpacker.Get_uint32();
			AwardCount = Unpacker.Get_int32();
			Treasures = Unpacker.GetArray_ProtocolBase<DB_TREASURE_DATA>( );
			ExploreHeros = Unpacker.GetArray_int64();			
			EndTime = Unpacker.Get_int64();
			NotifyID = Unpacker.Get_int64();
			TreasureNotifys = Unpacker.GetArray_int64();			
		}

		public override string DefaultToString()
		{
			string _temp = base.DefaultToString();
			if( _temp != "" ) _temp = "{" + _temp + "},";
			_temp = _temp + ExploreID.ToString("x") + ",";
			_temp = _temp + AwardCount.ToString("x") + ",";
			_temp = _temp + ProtocolBase.ArrayToString( Treasures ) + ",";
			// Each array segment ends with its own comma, the same as scalar fields, so
			// DefaultParse can consume the segments one after another.
			_temp = _temp + ProtocolBase.ArrayToString( ExploreHeros ) + ",";			
			_temp = _temp + EndTime.ToString("x") + ",";
			_temp = _temp + NotifyID.ToString("x") + ",";
			_temp = _temp + ProtocolBase.ArrayToString( TreasureNotifys ) + ",";			
			return _temp;
		}

		public override bool DefaultParse( ref string p )
		{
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
				if( false == ProtocolBase.ParseUInt( ref p, ref ExploreID ) ) return false;
			}
			{
				if( false == ProtocolBase.ParseInt( ref p, ref AwardCount ) ) return false;
			}
			{
				if( false == ProtocolBase.ParseArray<DB_TREASURE_DATA>( ref p, out Treasures ) ) return false;
			}
			{
				// No type argument is given here; the overload and element type come from the out
				// parameter, which is a long array.
				if( false == ProtocolBase.ParseArray( ref p, out ExploreHeros ) ) return false;
			}
			{
				if( false == ProtocolBase.ParseLong( ref p, ref EndTime ) ) return false;
			}
			{
				if( false == ProtocolBase.ParseLong( ref p, ref NotifyID ) ) return false;
			}
			{
				if( false == ProtocolBase.ParseArray( ref p, out TreasureNotifys ) ) return false;
			}
			return true;
		}

		//-----------------------------------------------------
		//	Fun
		//-----------------------------------------------------
		public bool IsExploreEnd( DateTime SystemTime )
		{
			// An EndTime of 0 counts as ended for any time, since Ticks is never negative. Because
			// the test is >=, a clock exactly equal to EndTime also counts as ended.
			return SystemTime.Ticks >= EndTime;
		}
	};
}
