/*
 * Server message holding four arrays: DB_EXPLORE_DATA records, DB_EXPLOREBONUS_DATA records, item
 * IDs and item counts. Each array is packed, unpacked, printed and parsed in the same order after
 * the base members, which keeps the binary and text forms in step.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class M2C_ExploreFinish : ProtocolBase
	{
		public DB_EXPLORE_DATA[]		ExploreDataS = new DB_EXPLORE_DATA[0];
		public DB_EXPLOREBONUS_DATA[]	ExploreBonusDataS = new DB_EXPLOREBONUS_DATA[0];
		/// <summary>
		/// Packed separately from GetItemNum. Nothing here requires the two arrays to have the same
		/// length, so code that pairs them by index has to check the lengths itself.
		/// </summary>
		public uint[]				GetItemID = new uint[0];
		public int[]				GetItemNum = new int[0];

		public M2C_ExploreFinish( )
		{
			ID = ProtocolID.M2C_ExploreFinish;
		}

		public static M2C_ExploreFinish Load( byte[] UnpackData )
		{
			M2C_ExploreFinish _temp = new M2C_ExploreFinish( );
			_temp.Unpack( UnpackData );
			return _temp;
		}

		public static M2C_ExploreFinish Load( string p )
		{
			M2C_ExploreFinish _temp = new M2C_ExploreFinish();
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
				packer.PackArray( ExploreDataS );
			}
			{
				packer.PackArray( ExploreBonusDataS );
			}
			{
				packer.PackArray( GetItemID );
			}
			{
				packer.PackArray( GetItemNum );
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
			// The arrays are read back in the order PackMembers writes them. If that order
			// changes, every later array is read from the wrong place in the stream.
			ExploreDataS = Unpacker.GetArray_ProtocolBase<DB_EXPLORE_DATA>( );
			ExploreBonusDataS = Unpacker.GetArray_ProtocolBase<DB_EXPLOREBONUS_DATA>();
			GetItemID = Unpacker.GetArray_uint32();			
			GetItemNum = Unpacker.GetArray_int32();			
		}

		public override string DefaultToString()
		{
			string _temp = base.DefaultToString();
			if( _temp != "" ) _temp = "{" + _temp + "},";
			// Each array is printed by ArrayToString and followed by its own comma, giving four
			// comma-terminated segments after any base section.
			_temp = _temp + ProtocolBase.ArrayToString( ExploreDataS ) + ",";
			_temp = _temp + ProtocolBase.ArrayToString( ExploreBonusDataS ) + ",";
			_temp = _temp + ProtocolBase.ArrayToString( GetItemID ) + ",";			
			_temp = _temp + ProtocolBase.ArrayToString( GetItemNum ) + ",";			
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
					// This takes the first "}," after the opening brace as the end of the base
					// section.
					int Index = _temp.IndexOf( "}," );
					if( Index >= 0 ) p = _temp.Substring( Index + 2 );
				}
			}
			{
				if( false == ProtocolBase.ParseArray<DB_EXPLORE_DATA>( ref p, out ExploreDataS ) ) return false;
			}
			{
				if( false == ProtocolBase.ParseArray<DB_EXPLOREBONUS_DATA>( ref p, out ExploreBonusDataS ) ) return false;
			}
			{
				// The element type comes from the out parameter, so this call fills uint values
				// and the next one fills int values.
				if( false == ProtocolBase.ParseArray( ref p, out GetItemID ) ) return false;
			}
			{
				if( false == ProtocolBase.ParseArray( ref p, out GetItemNum ) ) return false;
			}
			return true;
		}
	};
}
