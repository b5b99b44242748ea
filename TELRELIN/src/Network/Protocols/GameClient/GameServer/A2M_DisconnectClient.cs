/*
 * Converts a single 64-bit endpoint identifier between a binary wire form and a comma-separated
 * text form. Packing writes an optional 32-bit protocol ID, then the inherited members, then
 * EndPointID. Unpacking reads them back in the same order, so the two member lists must stay
 * aligned.
 */
using System;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;


namespace TELRELIN.Network.Protocols.GameClient.GameServer{
	public class A2M_DisconnectClient: ProtocolToClient
	{	
		/// <summary>
		/// Zero until it is set or read. On the wire it is an unsigned 64-bit value written after
		/// whatever the base class packs.
		/// </summary>
		public ulong EndPointID = 0;
		public A2M_DisconnectClient()
		{
			this.ID = ProtocolID.A2M_DisconnectClient;	
		}

		public static A2M_DisconnectClient Load(Byte[] UnpackData)
		{
			A2M_DisconnectClient p = new A2M_DisconnectClient();
			p.Unpack(UnpackData);
			return p;
		}
		
		public static A2M_DisconnectClient Load(String p)
		{
			A2M_DisconnectClient obj = new A2M_DisconnectClient();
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
			base.PackMembers(ref packer);
			packer.Pack_uint64(this.EndPointID);
    	}
    	
    	public override void DefaultUnpack(byte[] UnpackData,Boolean unpackID)
    	{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
                
            if(unpackID) this.ID = (ProtocolID)unpacker.GetU32();
            
            this.UnpackMembers(ref unpacker);
            
            // Stores where the reader stopped after the last member, so that position is still
            // known after this method returns.
            this.UnpackedIndex = unpacker.Index;
    	}
    	
      	public override void UnpackMembers(ref BinaryUnpacker Unpacker)
    	{
    		base.UnpackMembers(ref Unpacker);
			this.EndPointID = Unpacker.Get_uint64();
    	} 
    	
    	public override string DefaultToString()
    	{
    		string p = base.DefaultToString();
    		// Base text, when present, is wrapped as {base}, so the parser can find it and skip
    		// past it. An EndPointID of 255 then adds ff, after it.
    		if(p!="") p = "{"+p+"},";
			p+= this.EndPointID.ToString("x")+",";
			return p;
    	}
    	
    	public override Boolean DefaultParse(ref String p)
    	{
    		// An empty string counts as success and leaves EndPointID as it was.
    		if( p=="") return true;
    		
    		if(p[0]=='{')
    		{
    			String substr = p.Substring(1);
				if( base.DefaultParse( ref substr ) )
				{
					int index = substr.IndexOf("},");
					if(index>=0) p = substr.Substring(index+2); 
				}
    		}
			
			if( ! ParseULong (ref p, ref this.EndPointID ) ) return false;
    		return true;
    	}
	}
}
