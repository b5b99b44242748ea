/*
 * A single explore command made of a one-byte type, a 32-bit explore ID and a list of 64-bit IDs.
 * It is the element type of C2M_ExploreCmd's array. Its binary and text forms put the base members
 * first, then these three fields in order.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class ExploreCmd : ProtocolBase
	{
		/// <summary>
		/// Values run from 0 to 4 in declaration order: None 0, Start 1, Speed 2, Cancel 3, Finish
		/// 4. The byte base matches the single byte cType uses on the wire.
		/// </summary>
		public enum Type : byte
		{
			None,		//	无
			Start,		//	开始探索
			Speed,		//	加速
			Cancel,		//	放弃
			Finish,		//	完成
		};

		/// <summary>
		/// Kept as a raw byte, so values outside the Type range are packed and parsed unchanged.
		/// Compare it against a cast such as (byte)Type.Start.
		/// </summary>
		public byte				cType = 0;
		public uint				ExploreID = 0;
		public long[]			lExploreHeros = new long[0];

		public ExploreCmd( )
		{
			ID = ProtocolID.ExploreCmd;
		}

		public static ExploreCmd Load( byte[] UnpackData )
		{
			ExploreCmd _temp = new ExploreCmd( );
			_temp.Unpack( UnpackData );
			return _temp;
		}

		public static ExploreCmd Load( string p )
		{
			ExploreCmd _temp = new ExploreCmd();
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
				packer.Pack_byte( cType );
			}
			{
				packer.Pack_uint32( ExploreID );
			}
			{
				packer.PackArray( lExploreHeros );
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
			// The type byte comes first, then four bytes of ID, then the array. This order must
			// match PackMembers.
			cType = Unpacker.Get_byte();
			ExploreID = Unpacker.Get_uint32();
			lExploreHeros = Unpacker.GetArray_int64();			
		}

		public override string DefaultToString()
		{
			string _temp = base.DefaultToString();
			if( _temp != "" ) _temp = "{" + _temp + "},";
			// byte.ToString("x") gives one or two hex digits, so Finish appears as "4,".
			_temp = _temp + cType.ToString("x") + ",";
			_temp = _temp + ExploreID.ToString("x") + ",";
			_temp = _temp + ProtocolBase.ArrayToString( lExploreHeros ) + ",";			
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
				// A failure here returns false, leaving ExploreID and lExploreHeros with their
				// earlier values.
				if( false == ProtocolBase.ParseByte( ref p, ref cType ) ) return false;
			}
			{
				if( false == ProtocolBase.ParseUInt( ref p, ref ExploreID ) ) return false;
			}
			{
				if( false == ProtocolBase.ParseArray( ref p, out lExploreHeros ) ) return false;
			}
			return true;
		}
	};
}
