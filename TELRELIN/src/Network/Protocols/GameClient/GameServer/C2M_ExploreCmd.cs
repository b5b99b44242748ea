/*
 * Sends a batch of explore commands from the client in one message. Packing writes an optional
 * 32-bit protocol ID, then the base class's members, then the ExploreCmd array. Unpacking reads in
 * the same order. The text form (DefaultToString and DefaultParse) mirrors this: an optional
 * brace-wrapped base section, then the array.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class C2M_ExploreCmd : ProtocolBase
	{
		/// <summary>
		/// Starts as an empty array instead of null, so a fresh message with no commands still has
		/// an array to pack and print.
		/// </summary>
		public ExploreCmd[]		aExploreCmdS = new ExploreCmd[0];

		public C2M_ExploreCmd( )
		{
			ID = ProtocolID.C2M_ExploreCmd;
		}

		public static C2M_ExploreCmd Load( byte[] UnpackData )
		{
			C2M_ExploreCmd _temp = new C2M_ExploreCmd( );
			_temp.Unpack( UnpackData );
			return _temp;
		}

		public static C2M_ExploreCmd Load( string p )
		{
			C2M_ExploreCmd _temp = new C2M_ExploreCmd();
			_temp.Parse( p );
			return _temp;
		}

		public override void DefaultPack( bool packID )
		{
			// A new packer is made on each call, so Data is rebuilt from the current fields each
			// time rather than appended to.
			BinaryPacker _temp = new BinaryPacker( );
			if( packID ) _temp.PackU32( (uint)ID );
			PackMembers( ref _temp );
			Data = _temp.GetBuffer();
		}

		public override void PackMembers( ref BinaryPacker packer )
		{
			base.PackMembers( ref packer );
			{
				packer.PackArray( aExploreCmdS );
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
			// Replaces the whole array with one read from the stream, in the position PackMembers
			// wrote it after the base members.
			aExploreCmdS = Unpacker.GetArray_ProtocolBase<ExploreCmd>( );
		}

		public override string DefaultToString()
		{
			string _temp = base.DefaultToString();
			// The base text is wrapped as "{...}," only when it is non-empty. DefaultParse looks
			// for that leading brace to know whether to skip a base section.
			if( _temp != "" ) _temp = "{" + _temp + "},";
			_temp = _temp + ProtocolBase.ArrayToString( aExploreCmdS ) + ",";
			return _temp;
		}

		public override bool DefaultParse( ref string p )
		{
			// An empty string counts as success and leaves the command array as it was.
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
				if( false == ProtocolBase.ParseArray<ExploreCmd>( ref p, out aExploreCmdS ) ) return false;
			}
			return true;
		}
	};
}
