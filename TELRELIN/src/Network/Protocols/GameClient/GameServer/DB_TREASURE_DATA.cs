/*
 * One treasure entry: a 64-bit time, a 32-bit treasure ID and a notify ID, written in that order
 * after the base members in both binary and text form. The EndTime property derives a deadline ten
 * minutes after GetTime, and returns 0 when GetTime is 0.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class DB_TREASURE_DATA : ProtocolBase
	{
		/// <summary>
		/// EndTime reads this as DateTime ticks, and a value of 0 means no time is set.
		/// </summary>
		public long				GetTime = 0;
		public uint				TreasureID = 0;
		public long				NotifyID = 0;

		public DB_TREASURE_DATA( )
		{
			ID = ProtocolID.DB_TREASURE_DATA;
		}

		public static DB_TREASURE_DATA Load( byte[] UnpackData )
		{
			DB_TREASURE_DATA _temp = new DB_TREASURE_DATA( );
			_temp.Unpack( UnpackData );
			return _temp;
		}

		public static DB_TREASURE_DATA Load( string p )
		{
			DB_TREASURE_DATA _temp = new DB_TREASURE_DATA();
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
				packer.Pack_int64( GetTime );
			}
			{
				packer.Pack_uint32( TreasureID );
			}
			{
				packer.Pack_int64( NotifyID );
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
			// The order is time, then ID, then notify ID, matching PackMembers. This differs from
			// the field order some callers might expect, so keep both methods in step.
			GetTime = Unpacker.Get_int64();
			TreasureID = Unpacker.Get_uint32();
			NotifyID = Unpacker.Get_int64();
		}

		public override string DefaultToString()
		{
			string _temp = base.DefaultToString();
			if( _temp != "" ) _temp = "{" + _temp + "},";
			_temp = _temp + GetTime.ToString("x") + ",";
			_temp = _temp + TreasureID.ToString("x") + ",";
			_temp = _temp + NotifyID.ToString("x") + ",";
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
				if( false == ProtocolBase.ParseLong( ref p, ref GetTime ) ) return false;
			}
			{
				if( false == ProtocolBase.ParseUInt( ref p, ref TreasureID ) ) return false;
			}
			{
				if( false == ProtocolBase.ParseLong( ref p, ref NotifyID ) ) return false;
			}
			return true;
		}

		public long EndTime
		{
			get
			{
				// Zero is treated as "no time", so EndTime stays 0 instead of becoming ten minutes
				// past year 1.
				if( GetTime != 0 )
				{
					// DateTime(long) throws ArgumentOutOfRangeException for negative ticks or
					// ticks beyond DateTime.MaxValue, so a negative GetTime makes this getter
					// throw.
					DateTime endTime = new DateTime( GetTime );
					// Ten minutes is 6,000,000,000 ticks, so a GetTime of 1 yields 6,000,000,001.
					// AddMinutes throws if the result passes DateTime.MaxValue.
					endTime = endTime.AddMinutes(10);
					return endTime.Ticks;
				}
				return 0;
			}
		}
	};
}
