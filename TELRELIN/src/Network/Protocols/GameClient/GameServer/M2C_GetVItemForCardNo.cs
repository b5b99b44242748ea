/*
 * Carries a result code, a type byte, four unsigned counts, a nested M2C_SelfData record and an
 * array of DB_ITEM_DATA entries. The binary order is: optional 32-bit ID, base members, the six
 * scalars, selfData packed without its own ID, then the Item array. UnpackMembers, DefaultToString
 * and DefaultParse use the same order. The scalars mirror the result fields that
 * A2M_GetVItemForCardNo carries after its login ID and card number.
 */
using System;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;




namespace TELRELIN.Network.Protocols.GameClient.GameServer{
	public class M2C_GetVItemForCardNo: ProtocolBase
	{
		/// <summary>
		/// Starts as an empty instance, so packing and printing work before any self data is
		/// assigned. Unpacking and parsing replace the object instead of filling it in.
		/// </summary>
		public M2C_SelfData selfData = new M2C_SelfData();	
		public byte cResult;//返回的结果
	    public byte cType; 
		public uint uMoney;//服务器给的现金
		public uint uFreindPoint;//服务器给的友谊点
		public uint uFreePoint;//服务器给的竞技点
		public uint uItem;
		
		/// <summary>
		/// Starts as an empty array, so a new message packs and prints with no item entries.
		/// </summary>
		public DB_ITEM_DATA[] Item=new DB_ITEM_DATA[0];
			
		public M2C_GetVItemForCardNo()
		{
			this.ID = ProtocolID.M2C_GetVItemForCardNo;	
		}
		
		public static M2C_GetVItemForCardNo Load(Byte[] UnpackData)
		{
			M2C_GetVItemForCardNo p = new M2C_GetVItemForCardNo();
			p.Unpack(UnpackData);
			return p;
		}
		
		public static M2C_GetVItemForCardNo Load(String p)
		{
			M2C_GetVItemForCardNo obj = new M2C_GetVItemForCardNo();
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
			packer.Pack_byte(this.cResult);
			packer.Pack_byte(this.cType);
			packer.Pack_uint32(this.uMoney);
			packer.Pack_uint32(this.uFreindPoint);
			packer.Pack_uint32(this.uFreePoint);
			packer.Pack_uint32(this.uItem);
	
			// The nested record is packed with packID false, and it is read back with false too.
			// Changing one side without the other shifts every later byte.
			packer.PackProtocolBase(this.selfData, false);	
			// The array comes last, after selfData, and UnpackMembers reads it in the same
			// position.
			packer.PackArray(this.Item);
    	}
    	
    	public override void DefaultUnpack(byte[] UnpackData,Boolean unpackID)
    	{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
                
            if(unpackID) this.ID = (ProtocolID)unpacker.GetU32();
            
            this.UnpackMembers(ref unpacker);
            
            // Records the reader position after the item array, the last member.
            this.UnpackedIndex = unpacker.Index;
    	}
    	
      	public override void UnpackMembers(ref BinaryUnpacker Unpacker)
    	{
    		base.UnpackMembers(ref Unpacker);
			this.cResult = Unpacker.Get_byte();
			this.cType = Unpacker.Get_byte();
			this.uMoney = Unpacker.Get_uint32();
			this.uFreindPoint = Unpacker.Get_uint32();
			this.uFreePoint = Unpacker.Get_uint32();
			this.uItem = Unpacker.Get_uint32();
			// GetProtocolBase is called with false to match the ID-less packing of selfData.
			this.selfData = (M2C_SelfData)Unpacker.GetProtocolBase<M2C_SelfData>(false);	
			this.Item = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
		

    	} 
    	
    	public override string DefaultToString()
    	{
    		string p = base.DefaultToString();
    		if(p!="") p = "{"+p+"},";
			p+= this.cResult.ToString("x")+",";
			p+= this.cType.ToString("x")+",";
			p+= this.uMoney.ToString("x")+",";
			p+= this.uFreindPoint.ToString("x")+",";
			p+= this.uFreePoint.ToString("x")+",";
			p+= this.uItem.ToString("x")+",";
			// The nested record's text is wrapped as {text}, mirroring how base text is wrapped,
			// so the parser can find where it ends.
			p+= "{"+this.selfData.ToString()+"},";
			p+= ProtocolBase.ArrayToString(this.Item)+",";
			return p;
    	}
    	
    	public override Boolean DefaultParse(ref String p)
    	{
    		// An empty string is accepted and leaves every field, including selfData and Item, as
    		// it was.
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
			
			if( ! ParseByte  (ref p, ref this.cResult  ) ) return false;
			if( ! ParseByte  (ref p, ref this.cType    ) ) return false;
			if( ! ParseUInt  (ref p, ref this.uMoney   ) ) return false;
			if( ! ParseUInt  (ref p, ref this.uFreindPoint ) ) return false;
			if( ! ParseUInt  (ref p, ref this.uFreePoint ) ) return false;
			if( ! ParseUInt  (ref p, ref this.uItem  ) ) return false;
			// ParseProtocol and ParseArray use out parameters, so selfData and Item are reassigned
			// by these calls rather than edited in place.
			if( ! ParseProtocol<M2C_SelfData> (ref p, out this.selfData  ) ) return false;
			if( ! ParseArray<DB_ITEM_DATA>    (ref p, out this.Item      ) ) return false;
						
    		return true;
    	}
	}
}
