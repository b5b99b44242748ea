/*
 * Two message types, each carrying one 32-bit ID and one float, with two matching encodings: a
 * binary one written by BinaryPacker and read by BinaryUnpacker, and a comma-terminated text form.
 * Load(byte[]) goes through the inherited Unpack, and Load(string) goes through Parse. Both types
 * put base members before their own fields, then the ID, then the probability. The unpack and
 * parse paths read in that same order, so any reordering has to be made on all four paths at once.
 */
using System;
using System.Globalization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class HeroProbInfo : ProtocolBase 
	{
		public UInt32 uHeroID;
		public float fProbability;
				
		/// <summary>
		/// The tag that DefaultPack writes when packID is true comes from this assignment.
		/// </summary>
		public HeroProbInfo() 
		{
			ID=ProtocolID.HeroProbInfo;
		}

		public static HeroProbInfo Load( byte[] UnpackData )
		{
			HeroProbInfo p=new HeroProbInfo();
			p.Unpack( UnpackData );
			
			return p;
		}

		public static HeroProbInfo Load( string P )
		{
			HeroProbInfo p=new HeroProbInfo();
			p.Parse( P );
			
			return p;
		}

#region pack & unpack

		public override void DefaultPack( bool packID )
		{
			BinaryPacker packer=new BinaryPacker();
			
			// The 32-bit tag comes before the members only when packID is true. DefaultUnpack must
			// get the same flag as unpackID, or the tag bytes would be read as uHeroID.
			if( packID )
				packer.PackU32( (uint)ID);
			
			PackMembers( ref packer );
			
			Data=packer.GetBuffer();
		}

		public override void PackMembers( ref BinaryPacker packer )
		{
			base.PackMembers( ref packer );
			packer.Pack_uint32(uHeroID);
			packer.Pack_single(fProbability);
		}


		public override void DefaultUnpack( byte[] UnpackData , bool unpackID )
		{
			BinaryUnpacker	unpacker=new BinaryUnpacker( UnpackData );
			
			if( unpackID )
				ID=(ProtocolID)unpacker.GetU32();
			
			UnpackMembers(  ref unpacker );
			
			// UnpackedIndex keeps the position where the unpacker stopped after the float, so a
			// caller can tell how far into UnpackData this message reached.
			UnpackedIndex=unpacker.Index;
		}

		public override void UnpackMembers( ref BinaryUnpacker Unpacker )
		{
			base.UnpackMembers( ref Unpacker );
			uHeroID = Unpacker.Get_uint32();
			fProbability = Unpacker.Get_single();
		}

#endregion

#region ToString & Parse

		public override string DefaultToString()
		{
			string ret=base.DefaultToString();
			// Base members, if any, are wrapped as "{...}," so DefaultParse can recognise them by
			// the leading brace. An empty base adds nothing.
			if( ret != "" ) ret="{"+ret+"},";
			
			// The ID is written as lowercase hex, so 26 becomes "1a,". The probability uses
			// invariant-culture decimal.
			ret+=uHeroID.ToString("x")+",";
			// With the invariant culture, 0.25 is written as "0.25" and not "0,25", which would
			// split into two comma-separated fields.
			ret+=fProbability.ToString(CultureInfo.InvariantCulture)+",";
			
			return ret;
		}

		public override bool DefaultParse( ref string p )
		{
			// Empty input counts as success and leaves both fields unchanged.
			if( p == "" )
				return true;
        
			if( p[0]=='{' )
			{
				string t=p.Substring( 1 );
				if( base.DefaultParse( ref t ) )
				{
					// The search runs on t as the base parse left it, and p becomes the text after
					// the first "},". If the base parse fails, p keeps its leading brace and field
					// parsing starts there.
					int pos = t.IndexOf( "}," );
					
					if( pos >= 0 )
						p = t.Substring( pos + 2 );
				}
			}
     
			// Each helper consumes from p by ref, so fields are read in the order they were
			// written. The first failure returns false, and earlier fields may already have been
			// updated.
			if( !ParseUInt( ref p, ref uHeroID ) ) return false;
			if( !ParseFloat( ref p, ref fProbability ) ) return false;
			
			return true;
		}
#endregion
	}

	/// <summary>
	/// Same layout as HeroProbInfo, with uEquipID in place of uHeroID. The binary and text forms
	/// match it field for field.
	/// </summary>
	public class EquipProbInfo : ProtocolBase 
	{
		public UInt32 uEquipID;
		public float fProbability;
		
		public EquipProbInfo() 
		{
			ID=ProtocolID.EquipProbInfo;
		}

		public static EquipProbInfo Load( byte[] UnpackData )
		{
			EquipProbInfo p=new EquipProbInfo();
			p.Unpack( UnpackData );
			
			return p;
		}

		public static EquipProbInfo Load( string P )
		{
			EquipProbInfo p=new EquipProbInfo();
			p.Parse( P );
			
			return p;
		}

#region pack & unpack

		public override void DefaultPack( bool packID )
		{
			BinaryPacker packer=new BinaryPacker();
			
			if( packID )
				packer.PackU32( (uint)ID);
			
			PackMembers( ref packer );
			
			Data=packer.GetBuffer();
		}

		public override void PackMembers( ref BinaryPacker packer )
		{
			base.PackMembers( ref packer );
			packer.Pack_uint32(uEquipID);
			packer.Pack_single(fProbability);
		}


		public override void DefaultUnpack( byte[] UnpackData , bool unpackID )
		{
			BinaryUnpacker	unpacker=new BinaryUnpacker( UnpackData );
			
			if( unpackID )
				ID=(ProtocolID)unpacker.GetU32();
			
			UnpackMembers(  ref unpacker );
			
			UnpackedIndex=unpacker.Index;
		}

		public override void UnpackMembers( ref BinaryUnpacker Unpacker )
		{
			base.UnpackMembers( ref Unpacker );
			uEquipID = Unpacker.Get_uint32();
			fProbability = Unpacker.Get_single();
		}

#endregion

#region ToString & Parse

		public override string DefaultToString()
		{
			string ret=base.DefaultToString();
			if( ret != "" ) ret="{"+ret+"},";
			
			// The ID is written as lowercase hex. The probability uses invariant-culture decimal.
			ret+=uEquipID.ToString("x")+",";
			ret+=fProbability.ToString(CultureInfo.InvariantCulture)+",";
			
			return ret;
		}

		public override bool DefaultParse( ref string p )
		{
			if( p == "" )
				return true;
        
			if( p[0]=='{' )
			{
				string t=p.Substring( 1 );
				if( base.DefaultParse( ref t ) )
				{
					int pos = t.IndexOf( "}," );
					
					if( pos >= 0 )
						p = t.Substring( pos + 2 );
				}
			}
     
			if( !ParseUInt( ref p, ref uEquipID ) ) return false;
			if( !ParseFloat( ref p, ref fProbability ) ) return false;
			
			return true;
		}
#endregion
	}
}
