/*
 * Carries a 64-bit login ID followed by four signed 32-bit point counts, in binary or
 * comma-separated text form. The binary layout is: optional 32-bit protocol ID, base members,
 * lLoginID, then iPoint, iTotalPoint, iFreePoint and iTotalFreePoint. Unpacking and parsing follow
 * that same order. Apart from lLoginID, the counts match the fields of M2C_UpdatePoint.
 */
using System;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.GameClient.GameServer{
	public  class A2M_UpdatePoint: ProtocolBase
	{
		public Int64  lLoginID; //	玩家ID
		public int  iPoint; //玩家现有点数
		public int  iTotalPoint; //玩家现有总点数
		public int  iFreePoint; //玩家现友谊点数
		public int  iTotalFreePoint; //玩家现有友谊总点数


		public A2M_UpdatePoint()
		{
			this.ID = ProtocolID.A2M_UpdatePoint;	
		}
		
		public static A2M_UpdatePoint Load(Byte[] UnpackData)
		{
			A2M_UpdatePoint p = new A2M_UpdatePoint();
			p.Unpack(UnpackData);
			return p;
		}
		
		public static A2M_UpdatePoint Load(String p)
		{
			A2M_UpdatePoint obj = new A2M_UpdatePoint();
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
			// The order here defines the wire layout. It must match UnpackMembers line for line,
			// or later fields are read from the wrong bytes.
			packer.Pack_int64(this.lLoginID);
			packer.Pack_int32(this.iPoint);
			packer.Pack_int32(this.iTotalPoint);
			packer.Pack_int32(this.iFreePoint);
			packer.Pack_int32(this.iTotalFreePoint);
	
    	}
    	
    	public override void DefaultUnpack(byte[] UnpackData,Boolean unpackID)
    	{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
                
            if(unpackID) this.ID = (ProtocolID)unpacker.GetU32();
            
            this.UnpackMembers(ref unpacker);
            
            // Stores the reader position after the last count, so it is known how far the buffer
            // was consumed.
            this.UnpackedIndex = unpacker.Index;
    	}
    	
      	public override void UnpackMembers(ref BinaryUnpacker Unpacker)
    	{
    		base.UnpackMembers(ref Unpacker);
			this.lLoginID = Unpacker.Get_int64();
			this.iPoint = Unpacker.Get_int32();
			this.iTotalPoint = Unpacker.Get_int32();
			this.iFreePoint = Unpacker.Get_int32();
			this.iTotalFreePoint = Unpacker.Get_int32();

    	} 
    	
    	public override string DefaultToString()
    	{
    		string p = base.DefaultToString();
    		if(p!="") p = "{"+p+"},";
			p+= this.lLoginID.ToString("x")+",";
			// Negative counts print as two's-complement hex. For example, iPoint of -1 becomes
			// ffffffff.
			p+= this.iPoint.ToString("x")+",";
			p+= this.iTotalPoint.ToString("x")+",";
			p+= this.iFreePoint.ToString("x")+",";
			p+= this.iTotalFreePoint.ToString("x")+",";
			return p;
    	}
    	
    	public override Boolean DefaultParse(ref String p)
    	{
    		// An empty string is treated as success, and every field keeps its current value.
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
			
			// Fields are read in the order DefaultToString writes them. The first failure returns
			// false and leaves every later count unchanged.
			if( ! ParseLong (ref p, ref this.lLoginID ) ) return false;
			if( ! ParseInt  (ref p, ref this.iPoint  ) ) return false;
			if( ! ParseInt  (ref p, ref this.iTotalPoint  ) ) return false;
			if( ! ParseInt  (ref p, ref this.iFreePoint  ) ) return false;
			if( ! ParseInt  (ref p, ref this.iTotalFreePoint  ) ) return false;
						
    		return true;
    	}
	}
}
