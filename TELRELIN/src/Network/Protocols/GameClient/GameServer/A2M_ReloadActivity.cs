/*
 * A message with no fields of its own. Packing writes at most the 32-bit protocol ID plus whatever
 * the base class packs, and unpacking reads back the same. Its text form is only the base part,
 * wrapped in braces when that part is non-empty.
 */
using System;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.GameClient.GameServer{
	public class A2M_ReloadActivity : ProtocolBase
	{
		public A2M_ReloadActivity()
		{
			ID = ProtocolID.A2M_ReloadActivity;
		}
		
		public static A2M_ReloadActivity Load(Byte[] UnpackData)
		{
			A2M_ReloadActivity p = new A2M_ReloadActivity();
			p.Unpack(UnpackData);
			return p;
		}
		
		public static A2M_ReloadActivity Load(String p)
		{
			A2M_ReloadActivity obj = new A2M_ReloadActivity();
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
			// Nothing follows the base members, so the packed body is exactly the base layout.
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
    		base.UnpackMembers(ref Unpacker);
		}
    	
    	public override string DefaultToString()
    	{
    		string p = base.DefaultToString();
    		// An empty base part gives an empty string, so the whole message prints as nothing.
    		if(p!="") p = "{"+p+"},";
			return p;
    	}
    	
    	
    	public override Boolean DefaultParse(ref String p)
    	{
    		if( p=="") return true;
    		
    		// When the text opens with a brace, the base parses what follows it, and p moves past
    		// the first }, found. If the base parse fails, p is left as it was.
    		if(p[0]=='{')
    		{
    			String substr = p.Substring(1);
				if( base.DefaultParse( ref substr ) )
				{
					int index = substr.IndexOf("},");
					if(index>=0) p = substr.Substring(index+2); 
				}
    		}
			
			// Returns success even after a failed base parse, because there are no fields of its
			// own to check.
			return true;
    	}
	}
}
