/*
 * Carries four signed 32-bit point counts in binary or comma-separated text form. The binary
 * layout is: optional 32-bit protocol ID, base members, then iPoint, iTotalPoint, iFreePoint and
 * iTotalFreePoint. Unpacking and parsing use that same order. M2C_MonthLogin embeds this type
 * without its ID, and A2M_UpdatePoint carries the same four counts after a login ID.
 */
using System;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.GameClient.GameServer{
	public  class M2C_UpdatePoint: ProtocolBase
	{	
		public int  iPoint; //玩家现有点数
		public int  iTotalPoint; //玩家现有总点数
		public int  iFreePoint; //玩家现友谊点数
		public int  iTotalFreePoint; //玩家现有友谊总点数

		public M2C_UpdatePoint()
		{
			this.ID = ProtocolID.M2C_UpdatePoint;	
		}
		
		public static M2C_UpdatePoint Load(Byte[] UnpackData)
		{
			M2C_UpdatePoint p = new M2C_UpdatePoint();
			p.Unpack(UnpackData);
			return p;
		}
		
		public static M2C_UpdatePoint Load(String p)
		{
			M2C_UpdatePoint obj = new M2C_UpdatePoint();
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
			// Base members come first. Each count is then written as a 4-byte signed integer, in
			// the same order UnpackMembers reads them back.
			base.PackMembers(ref packer);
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
            
            // Records the reader position after iTotalFreePoint.
            this.UnpackedIndex = unpacker.Index;
    	}
    	
      	public override void UnpackMembers(ref BinaryUnpacker Unpacker)
    	{
    		base.UnpackMembers(ref Unpacker);
			this.iPoint = Unpacker.Get_int32();
			this.iTotalPoint = Unpacker.Get_int32();
			this.iFreePoint = Unpacker.Get_int32();
			this.iTotalFreePoint = Unpacker.Get_int32();

    	} 
    	
    	public override string DefaultToString()
    	{
    		string p = base.DefaultToString();
    		if(p!="") p = "{"+p+"},";
			// Example: with no base text and counts 10, 20, -1, 0, the result is a,14,ffffffff,0,.
			p+= this.iPoint.ToString("x")+",";
			p+= this.iTotalPoint.ToString("x")+",";
			p+= this.iFreePoint.ToString("x")+",";
			p+= this.iTotalFreePoint.ToString("x")+",";
			return p;
    	}
    	
    	public override Boolean DefaultParse(ref String p)
    	{
    		// An empty string counts as success and leaves all four counts unchanged.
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
			
			// Counts are parsed in the order DefaultToString writes them. The first failure
			// returns false and leaves every later count as it was.
			if( ! ParseInt  (ref p, ref this.iPoint  ) ) return false;
			if( ! ParseInt  (ref p, ref this.iTotalPoint  ) ) return false;
			if( ! ParseInt  (ref p, ref this.iFreePoint  ) ) return false;
			if( ! ParseInt  (ref p, ref this.iTotalFreePoint  ) ) return false;
						
    		return true;
    	}
	}
}
