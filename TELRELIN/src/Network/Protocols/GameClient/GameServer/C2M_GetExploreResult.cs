/*
 * Asks for the outcome of one explore map, named by a single unsigned ID. The binary form is the
 * optional 32-bit protocol ID, then the base members, then ExploreMapID. The text form is the
 * optional "{base}," prefix, then the ID in hex with a trailing comma.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class C2M_GetExploreResult : ProtocolBase
	{
		/// <summary>
		/// Stays zero until set; it is written as one 32-bit value after the base members.
		/// </summary>
		public uint				ExploreMapID = 0;

		public C2M_GetExploreResult( )
		{
			ID = ProtocolID.C2M_GetExploreResult;
		}

		public static C2M_GetExploreResult Load( byte[] UnpackData )
		{
			C2M_GetExploreResult _temp = new C2M_GetExploreResult( );
			_temp.Unpack( UnpackData );
			return _temp;
		}

		public static C2M_GetExploreResult Load( string p )
		{
			C2M_GetExploreResult _temp = new C2M_GetExploreResult();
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
		}

		public override void DefaultUnpack( byte[] UnpackData, bool unpackID )
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker( UnpackData );
			// When unpackID is true, the first four bytes are read as the protocol ID and
			// overwrite the one the constructor set.
			if( unpackID ) ID = (ProtocolID)Unpacker.GetU32();
			UnpackMembers( ref Unpacker );
			UnpackedIndex = Unpacker.Index;
		}

		public override void UnpackMembers( ref BinaryUnpacker Unpacker )
		{
			base.UnpackMembers( ref Unpacker );
			// Read after the base members, matching the order PackMembers writes.
			ExploreMapID = Unpacker.Get_uint32();
		}

		public override string DefaultToString()
		{
			string _temp = base.DefaultToString();
			if( _temp != "" ) _temp = "{" + _temp + "},";
			// Printed as hex with no prefix, so an ID of 26 is written as "1a,".
			_temp = _temp + ExploreMapID.ToString("x") + ",";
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
				if( false == ProtocolBase.ParseUInt( ref p, ref ExploreMapID ) ) return false;
			}
			return true;
		}
	};
}
