/*
 * Server update holding an array of DB_EXPLORE_DATA, a type byte and an array of
 * DB_EXPLOREBONUS_DATA. The byte sits between the two arrays both on the wire and in the text
 * form. Every pack, unpack, print and parse path follows that order after the base members.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class M2C_UpdateExploreData : ProtocolBase
	{
		public DB_EXPLORE_DATA[]		ExploreDataS = new DB_EXPLORE_DATA[0];		
		/// <summary>
		/// A raw byte placed between the two arrays; this class gives its values no meaning.
		/// </summary>
		public byte					cType = 0;
		public DB_EXPLOREBONUS_DATA[]		ExploreBonusDataS = new DB_EXPLOREBONUS_DATA[0];

		public M2C_UpdateExploreData( )
		{
			ID = ProtocolID.M2C_UpdateExploreData;
		}

		public static M2C_UpdateExploreData Load( byte[] UnpackData )
		{
			M2C_UpdateExploreData _temp = new M2C_UpdateExploreData( );
			_temp.Unpack( UnpackData );
			return _temp;
		}

		public static M2C_UpdateExploreData Load( string p )
		{
			M2C_UpdateExploreData _temp = new M2C_UpdateExploreData();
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
				packer.Pack_byte( cType );
			}
			{
				packer.PackArray( ExploreBonusDataS );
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
			ExploreDataS = Unpacker.GetArray_ProtocolBase<DB_EXPLORE_DATA>( );
			// Read between the two arrays. Moving this line would make the bonus array start one
			// byte off.
			cType = Unpacker.Get_byte();
			ExploreBonusDataS = Unpacker.GetArray_ProtocolBase<DB_EXPLOREBONUS_DATA>( );
		}

		public override string DefaultToString()
		{
			string _temp = base.DefaultToString();
			if( _temp != "" ) _temp = "{" + _temp + "},";
			_temp = _temp + ProtocolBase.ArrayToString( ExploreDataS ) + ",";
			// Printed in hex, so a type of 10 appears as "a,".
			_temp = _temp + cType.ToString("x") + ",";
			_temp = _temp + ProtocolBase.ArrayToString( ExploreBonusDataS ) + ",";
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
				// If this fails, false is returned before cType and ExploreBonusDataS are touched.
				if( false == ProtocolBase.ParseArray<DB_EXPLORE_DATA>( ref p, out ExploreDataS ) ) return false;
			}
			{
				if( false == ProtocolBase.ParseByte( ref p, ref cType ) ) return false;
			}
			{
				// The bonus array is parsed last, matching its place in DefaultToString.
				if( false == ProtocolBase.ParseArray<DB_EXPLOREBONUS_DATA>( ref p, out ExploreBonusDataS ) ) return false;
			}
			return true;
		}
	};
}
