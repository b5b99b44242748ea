/*
 * A message with no fields of its own. Its binary body is only the base members, optionally
 * preceded by the 32-bit protocol ID, and its text form is the base text wrapped in braces, or
 * nothing. Unpacking stores the reader position once the base members are read.
 */
using System;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.GameClient.GameServer{
	public  class C2M_MonthLogin: ProtocolBase
	{	

		public C2M_MonthLogin()
		{
			this.ID = ProtocolID.C2M_MonthLogin;	
		}
		
		public static C2M_MonthLogin Load(Byte[] UnpackData)
		{
			C2M_MonthLogin p = new C2M_MonthLogin();
			p.Unpack(UnpackData);
			return p;
		}
		
		public static C2M_MonthLogin Load(String p)
		{
			C2M_MonthLogin obj = new C2M_MonthLogin();
			obj.Parse(p);
			return obj;
		}
		
    	public override void DefaultPack(Boolean packID)
    	{
			BinaryPacker packer = new BinaryPacker();   
			if(packID) packer.PackU32((UInt32)this.ID);
			
			this.PackMembers(ref packer);
			this.Data = packer.GetBuffer();
    	}
    	
    	
    	public override void PackMembers(ref BinaryPacker packer)
    	{
			// Nothing is packed beyond the base members.
			base.PackMembers(ref packer);
	
    	}
    	
    	public override void DefaultUnpack(byte[] UnpackData,Boolean unpackID)
    	{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
                
            if(unpackID) this.ID = (ProtocolID)unpacker.GetU32();
            
            this.UnpackMembers(ref unpacker);
            
            this.UnpackedIndex = unpacker.Index;
    	}
    	
      	public override void UnpackMembers(ref BinaryUnpacker Unpacker)
    	{
    		// Only the base members are read, matching what PackMembers writes.
    		base.UnpackMembers(ref Unpacker);
		

    	} 
    	
    	public override string DefaultToString()
    	{
    		string p = base.DefaultToString();
    		// Produces an empty string when the base part is empty.
    		if(p!="") p = "{"+p+"},";
			return p;
    	}
    	
    	public override Boolean DefaultParse(ref String p)
    	{
    		if( p=="") return true;
    		
    		// The brace-prefixed base text is handed to the base parser, and p skips past the
    		// first }, only if that parse succeeds.
    		if(p[0]=='{')
    		{
    			String substr = p.Substring(1);
				if( base.DefaultParse( ref substr ) )
				{
					int index = substr.IndexOf("},");
					if(index>=0) p = substr.Substring(index+2); 
				}
    		}
			
			// Returns true regardless of the base result, since no fields of its own need
			// checking.
			return true;
    	}
	}
}
