/*
 * Carries a 64-bit login ID and a card number in binary or text form. The binary layout is:
 * optional 32-bit protocol ID, base members, lLoginID, pCardno. Unpacking and parsing read the
 * same order. These two values are the same leading pair that A2M_GetVItemForCardNo carries before
 * its result fields.
 */
using System;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.GameClient.GameServer{
	public  class M2A_GetVItemForCardNo: ProtocolBase
	{
		public Int64 lLoginID;   
		/// <summary>
		/// Null until it is set or unpacked. Unlike the matching field in A2M_GetVItemForCardNo, it
		/// has no empty-string initialiser.
		/// </summary>
		public string pCardno; //卡号
		public M2A_GetVItemForCardNo()
		{
			this.ID = ProtocolID.M2A_GetVItemForCardNo;	
		}
		
		public static M2A_GetVItemForCardNo Load(Byte[] UnpackData)
		{
			M2A_GetVItemForCardNo p = new M2A_GetVItemForCardNo();
			p.Unpack(UnpackData);
			return p;
		}
		
		public static M2A_GetVItemForCardNo Load(String p)
		{
			M2A_GetVItemForCardNo obj = new M2A_GetVItemForCardNo();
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
			// The login ID goes before the card number. UnpackMembers reads them in this order, so
			// the two must change together.
			packer.Pack_int64(this.lLoginID);
			packer.Pack_string(this.pCardno);
	
    	}
    	
    	public override void DefaultUnpack(byte[] UnpackData,Boolean unpackID)
    	{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
                
            if(unpackID) this.ID = (ProtocolID)unpacker.GetU32();
            
            this.UnpackMembers(ref unpacker);
            
            // Keeps the reader position after pCardno.
            this.UnpackedIndex = unpacker.Index;
    	}
    	
      	public override void UnpackMembers(ref BinaryUnpacker Unpacker)
    	{
    		base.UnpackMembers(ref Unpacker);
			this.lLoginID = Unpacker.Get_int64();
			this.pCardno = Unpacker.Get_string();
		

    	} 
    	
    	public override string DefaultToString()
    	{
    		string p = base.DefaultToString();
    		if(p!="") p = "{"+p+"},";
			// Example: with no base text, lLoginID 16 and card number AB, the result is 10,AB,.
			p+= this.lLoginID.ToString("x")+",";
			p+= this.pCardno+",";
			return p;
    	}
    	
    	public override Boolean DefaultParse(ref String p)
    	{
    		// An empty string counts as success and leaves both fields unchanged.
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
			
			// If the login ID fails to parse, false is returned before pCardno is touched.
			if( ! ParseLong (ref p, ref this.lLoginID ) ) return false;
			if( ! ParseString (ref p, ref this.pCardno ) ) return false;

    		return true;
    	}
	}
}
