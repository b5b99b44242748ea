/*
 * Client request naming an explore map and a 64-bit time value. The fields go out as the base
 * members, then the 32-bit map ID, then the 64-bit TreasureGetTime. Both the binary and text read
 * paths consume them in exactly that order, so reordering one side breaks the other.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class C2M_GetExploreTreasure : ProtocolBase
	{
		public uint				ExploreMapID = 0;
		/// <summary>
		/// A 64-bit value carried as is; nothing in this class interprets it.
		/// </summary>
		public long				TreasureGetTime = 0;

		public C2M_GetExploreTreasure( )
		{
			ID = ProtocolID.C2M_GetExploreTreasure;
		}

		public static C2M_GetExploreTreasure Load( byte[] UnpackData )
		{
			C2M_GetExploreTreasure _temp = new C2M_GetExploreTreasure( );
			_temp.Unpack( UnpackData );
			return _temp;
		}

		public static C2M_GetExploreTreasure Load( string p )
		{
			C2M_GetExploreTreasure _temp = new C2M_GetExploreTreasure();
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
				packer.Pack_int64( TreasureGetTime );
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
			// Read after the map ID, as PackMembers writes them: four bytes of ID, then eight of
			// time.
			TreasureGetTime = Unpacker.Get_int64();
		}

		public override string DefaultToString()
		{
			string _temp = base.DefaultToString();
			if( _temp != "" ) _temp = "{" + _temp + "},";
			_temp = _temp + ExploreMapID.ToString("x") + ",";
			// long.ToString("x") writes negatives in two's complement, so -1 becomes
			// "ffffffffffffffff,".
			_temp = _temp + TreasureGetTime.ToString("x") + ",";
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
					// p moves past the brace section only when the base text parses and a "}," is
					// found. Otherwise the field parsers start from p as it was.
					if( Index >= 0 ) p = _temp.Substring( Index + 2 );
				}
			}
			{
				if( false == ProtocolBase.ParseUInt( ref p, ref ExploreMapID ) ) return false;
			}
			{
				// If this fails, false is returned with ExploreMapID already updated and
				// TreasureGetTime left as before.
				if( false == ProtocolBase.ParseLong( ref p, ref TreasureGetTime ) ) return false;
			}
			return true;
		}
	};
}
