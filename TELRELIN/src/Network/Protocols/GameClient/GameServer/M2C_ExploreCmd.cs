/*
 * Server reply to an explore command carrying two bytes: a result code and a type. Both go out
 * after the base members in the order cResult, then cType. The text form prints each in hex with a
 * trailing comma and parses them back in the same order.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class M2C_ExploreCmd : ProtocolBase
	{
		/// <summary>
		/// The explicit 1 on ExploreIDError keeps None at 0, and the rest count up from there. So
		/// NotEndYet is 3, ExploreFinishSuccess is 7, EndYet is 10 and ExploreBonusDataError is 14.
		/// </summary>
		public enum Result : byte
		{
			None,
			ExploreIDError = 1,
			ExploreDataError,
			NotEndYet,
			ExploreStartSuccess,
			ExploreSpeedSuccess,
			ExploreCancelSuccess,
			ExploreFinishSuccess,
			ExploreDBDataError,
			NotStartYet,			
			EndYet,	
			ExploreIDNotMatch,
			NoHeroError,
			HeroInPartyError,
			ExploreBonusDataError,
		};

		/// <summary>
		/// Stored as a raw byte rather than as Result; cast it with (Result)cResult to compare.
		/// Unpacking and parsing accept any byte value.
		/// </summary>
		public byte				cResult = 0;			
		public byte				cType = 0;

		public M2C_ExploreCmd( )
		{
			ID = ProtocolID.M2C_ExploreCmd;
		}

		public static M2C_ExploreCmd Load( byte[] UnpackData )
		{
			M2C_ExploreCmd _temp = new M2C_ExploreCmd( );
			_temp.Unpack( UnpackData );
			return _temp;
		}

		public static M2C_ExploreCmd Load( string p )
		{
			M2C_ExploreCmd _temp = new M2C_ExploreCmd();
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
				packer.Pack_byte( cResult );
			}
			{
				packer.Pack_byte( cType );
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
			// The result byte is read before the type byte; swapping these two lines would misread
			// both.
			cResult = Unpacker.Get_byte();
			cType = Unpacker.Get_byte();
		}

		public override string DefaultToString()
		{
			string _temp = base.DefaultToString();
			if( _temp != "" ) _temp = "{" + _temp + "},";
			// Hex output, so ExploreBonusDataError (14) prints as "e,".
			_temp = _temp + cResult.ToString("x") + ",";
			_temp = _temp + cType.ToString("x") + ",";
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
				if( false == ProtocolBase.ParseByte( ref p, ref cResult ) ) return false;
			}
			{
				// If the result byte parsed but this one fails, false is returned with cResult
				// already overwritten.
				if( false == ProtocolBase.ParseByte( ref p, ref cType ) ) return false;
			}
			return true;
		}
	};
}
