/*
 * A field-less message. Its binary body is just the base members, optionally preceded by the
 * 32-bit protocol ID, and its text is the base text in braces, or empty. Every member method only
 * delegates to the base class, apart from the ID and brace handling.
 */
using System;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.GameClient.GameServer{
	public class A2M_ReloadGovernment : ProtocolBase
	{
		public A2M_ReloadGovernment()
		{
			ID = ProtocolID.A2M_ReloadGovernment;
		}
		
		public static A2M_ReloadGovernment Load(Byte[] UnpackData)
		{
			A2M_ReloadGovernment p = new A2M_ReloadGovernment();
			p.Unpack(UnpackData);
			return p;
		}
		
		public static A2M_ReloadGovernment Load(String p)
		{
			A2M_ReloadGovernment obj = new A2M_ReloadGovernment();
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
			// No fields of its own are written after the base members.
			base.PackMembers(ref packer);
			
    	}
    	
    	public override void DefaultUnpack(byte[] UnpackData,Boolean unpackID)
    	{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
                
            if(unpackID) this.ID = (ProtocolID)unpacker.GetU32();
            
            this.UnpackMembers(ref unpacker);
            
            // Records where the reader ended, which is right after the base members.
            this.UnpackedIndex = unpacker.Index;
    	}
    	
      	public override void UnpackMembers(ref BinaryUnpacker Unpacker)
    	{
    		base.UnpackMembers(ref Unpacker);
		}
    	
    	public override string DefaultToString()
    	{
    		string p = base.DefaultToString();
    		// When the base contributes nothing, the result is an empty string, not {},.
    		if(p!="") p = "{"+p+"},";
			return p;
    	}
    	
    	
    	public override Boolean DefaultParse(ref String p)
    	{
    		if( p=="") return true;
    		
    		// The base parses the text after the opening brace. p advances past the first }, only
    		// if that parse succeeds and the marker exists.
    		if(p[0]=='{')
    		{
    			String substr = p.Substring(1);
				if( base.DefaultParse( ref substr ) )
				{
					int index = substr.IndexOf("},");
					if(index>=0) p = substr.Substring(index+2); 
				}
    		}
			
			// Always true, since there are no own fields whose parse could fail.
			return true;
    	}
	}
}
