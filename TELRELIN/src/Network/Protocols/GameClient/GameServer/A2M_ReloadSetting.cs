/*
 * Carries no data of its own. Packing produces the optional 32-bit protocol ID followed by the
 * base members, and unpacking reads the same layout and stores the final reader position. Text
 * conversion wraps any base text in braces and parses it back the same way.
 */
using System;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.GameClient.GameServer{
	public class A2M_ReloadSetting : ProtocolBase
	{
		public A2M_ReloadSetting()
		{
			ID = ProtocolID.A2M_ReloadSetting;
		}
		
		public static A2M_ReloadSetting Load(Byte[] UnpackData)
		{
			A2M_ReloadSetting p = new A2M_ReloadSetting();
			p.Unpack(UnpackData);
			return p;
		}
		
		public static A2M_ReloadSetting Load(String p)
		{
			A2M_ReloadSetting obj = new A2M_ReloadSetting();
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
			// The body is exactly what the base packs, because nothing is added here.
			base.PackMembers(ref packer);
			
    	}
    	
    	public override void DefaultUnpack(byte[] UnpackData,Boolean unpackID)
    	{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
                
            // When unpackID is false, the buffer must start directly with the base members.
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
    		// A non-empty base string such as abc becomes {abc},, and an empty one stays empty.
    		if(p!="") p = "{"+p+"},";
			return p;
    	}
    	
    	
    	public override Boolean DefaultParse(ref String p)
    	{
    		if( p=="") return true;
    		
    		// On text like {abc},rest, the base gets abc},rest, and p becomes rest if the base
    		// parse succeeds.
    		if(p[0]=='{')
    		{
    			String substr = p.Substring(1);
				if( base.DefaultParse( ref substr ) )
				{
					int index = substr.IndexOf("},");
					if(index>=0) p = substr.Substring(index+2); 
				}
    		}
			
			// Reports success regardless of the base result, because there is nothing else to
			// read.
			return true;
    	}
	}
}
