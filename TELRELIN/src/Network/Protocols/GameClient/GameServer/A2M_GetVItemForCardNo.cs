/*
 * Carries a login ID and a card number together with a result code, a type byte and four unsigned
 * counts, and converts them between binary and text. The binary order is: optional 32-bit ID, base
 * members, LoginID, pCardno, cResult, cType, uMoney, uFreindPoint, uFreePoint, uItem.
 * UnpackMembers and DefaultParse read in that same order, so a new field must go into all four
 * member methods at the same position. The fields after pCardno match the scalar fields of
 * M2C_GetVItemForCardNo.
 */
using System;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.GameClient.GameServer{
	public  class A2M_GetVItemForCardNo: ProtocolBase
	{
		public Int64 LoginID;   
		/// <summary>
		/// Starts as an empty string rather than null, so a newly built message packs and prints
		/// with a card number already in place.
		/// </summary>
		public string pCardno=""; //卡号
		public byte cResult;//返回的结果
	    public byte cType; 
		public uint uMoney;//服务器给的现金
		public uint uFreindPoint;//服务器给的友谊点
		public uint uFreePoint;//服务器给的竞技点
		public uint uItem;
		public A2M_GetVItemForCardNo()
		{
			this.ID = ProtocolID.A2M_GetVItemForCardNo;	
		}
		
		public static A2M_GetVItemForCardNo Load(Byte[] UnpackData)
		{
			A2M_GetVItemForCardNo p = new A2M_GetVItemForCardNo();
			p.Unpack(UnpackData);
			return p;
		}
		
		public static A2M_GetVItemForCardNo Load(String p)
		{
			A2M_GetVItemForCardNo obj = new A2M_GetVItemForCardNo();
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
			// Base members go first and the unpacker also reads them first, so this call must stay
			// ahead of the field writes.
			base.PackMembers(ref packer);
			packer.Pack_int64(this.LoginID);
			packer.Pack_string(this.pCardno);
			packer.Pack_byte(this.cResult);
			packer.Pack_byte(this.cType);
			packer.Pack_uint32(this.uMoney);
			packer.Pack_uint32(this.uFreindPoint);
			packer.Pack_uint32(this.uFreePoint);
			packer.Pack_uint32(this.uItem);
	
    	}
    	
    	public override void DefaultUnpack(byte[] UnpackData,Boolean unpackID)
    	{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
                
            if(unpackID) this.ID = (ProtocolID)unpacker.GetU32();
            
            this.UnpackMembers(ref unpacker);
            
            // Keeps the reader position after uItem, so it is known how far the buffer was
            // consumed.
            this.UnpackedIndex = unpacker.Index;
    	}
    	
      	public override void UnpackMembers(ref BinaryUnpacker Unpacker)
    	{
    		base.UnpackMembers(ref Unpacker);
			this.LoginID = Unpacker.Get_int64();
			this.pCardno = Unpacker.Get_string();
			this.cResult = Unpacker.Get_byte();
			this.cType = Unpacker.Get_byte();
			this.uMoney = Unpacker.Get_uint32();
			this.uFreindPoint = Unpacker.Get_uint32();
			this.uFreePoint = Unpacker.Get_uint32();
			this.uItem = Unpacker.Get_uint32();
		

    	} 
    	
    	public override string DefaultToString()
    	{
    		string p = base.DefaultToString();
    		// Example: with no base text, LoginID 26, an empty card number and every other field
    		// 0, the result is 1a,,0,0,0,0,0,0,.
    		if(p!="") p = "{"+p+"},";
			p+= this.LoginID.ToString("x")+",";
			p+= this.pCardno+",";
			p+= this.cResult.ToString("x")+",";
			p+= this.cType.ToString("x")+",";
			p+= this.uMoney.ToString("x")+",";
			p+= this.uFreindPoint.ToString("x")+",";
			p+= this.uFreePoint.ToString("x")+",";
			p+= this.uItem.ToString("x")+",";
			return p;
    	}
    	
    	public override Boolean DefaultParse(ref String p)
    	{
    		// An empty string counts as success and leaves every field at its current value.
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
			
			// Fields are parsed in the order DefaultToString writes them. The first failure
			// returns false and leaves every later field unchanged.
			if( ! ParseLong  (ref p, ref this.LoginID  ) ) return false;
			if( ! ParseString(ref p, ref this.pCardno  ) ) return false;
			if( ! ParseByte  (ref p, ref this.cResult  ) ) return false;
			if( ! ParseByte  (ref p, ref this.cType    ) ) return false;
			if( ! ParseUInt  (ref p, ref this.uMoney   ) ) return false;
			if( ! ParseUInt  (ref p, ref this.uFreindPoint ) ) return false;
			if( ! ParseUInt  (ref p, ref this.uFreePoint ) ) return false;
			if( ! ParseUInt  (ref p, ref this.uItem  ) ) return false;
						
    		return true;
    	}
	}
}
