/*
 * Bundles three nested records: an award record, a resources record and an M2C_UpdatePoint point
 * summary. Each record is packed after the base members without its own protocol ID. Unpacking,
 * text output and parsing all handle them in the order AwardRecord, Resources, points, so that
 * order must stay the same in all four member methods.
 */
using System;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;




namespace TELRELIN.Network.Protocols.GameClient.GameServer{
	public class M2C_MonthLogin: ProtocolBase
	{
		/// <summary>
		/// All three records start as fresh instances, so a new message packs and prints without
		/// null members. Unpacking and parsing replace them with new objects.
		/// </summary>
		public DB_AWARD_RECORD AwardRecord = new DB_AWARD_RECORD();	//月签到的天数
		public M2C_Resources Resources = new M2C_Resources();	//奖励资源
		public M2C_UpdatePoint points = new M2C_UpdatePoint();//玩家现有点数
			
		public M2C_MonthLogin()
		{
			this.ID = ProtocolID.M2C_MonthLogin;	
		}
		
		public static M2C_MonthLogin Load(Byte[] UnpackData)
		{
			M2C_MonthLogin p = new M2C_MonthLogin();
			p.Unpack(UnpackData);
			return p;
		}
		
		public static M2C_MonthLogin Load(String p)
		{
			M2C_MonthLogin obj = new M2C_MonthLogin();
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
	
			// Each nested record is packed with packID false, so no record carries its own
			// protocol ID, and the reader must use false for each as well.
			packer.PackProtocolBase(this.AwardRecord, false);	
			packer.PackProtocolBase(this.Resources, false);	
			packer.PackProtocolBase(this.points, false);	
    	}
    	
    	public override void DefaultUnpack(byte[] UnpackData,Boolean unpackID)
    	{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
                
            if(unpackID) this.ID = (ProtocolID)unpacker.GetU32();
            
            this.UnpackMembers(ref unpacker);
            
            // Stores the reader position after the last nested record.
            this.UnpackedIndex = unpacker.Index;
    	}
    	
      	public override void UnpackMembers(ref BinaryUnpacker Unpacker)
    	{
    		base.UnpackMembers(ref Unpacker);
			// GetProtocolBase reads each record with false, matching the ID-less packing, and in
			// the same order as PackMembers.
			this.AwardRecord   = (DB_AWARD_RECORD)Unpacker.GetProtocolBase<DB_AWARD_RECORD>(false);	
			this.Resources = (M2C_Resources)Unpacker.GetProtocolBase<M2C_Resources>(false);	
			this.points = (M2C_UpdatePoint)Unpacker.GetProtocolBase<M2C_UpdatePoint>(false);	
		

    	} 
    	
    	public override string DefaultToString()
    	{
    		string p = base.DefaultToString();
    		if(p!="") p = "{"+p+"},";
			// Each nested record's text is wrapped as {text}, so DefaultParse can tell where each
			// record ends.
			p+= "{"+this.AwardRecord.ToString()+"},";
			p+= "{"+this.Resources.ToString()+"},";
			p+= "{"+this.points.ToString()+"},";
			return p;
    	}
    	
    	public override Boolean DefaultParse(ref String p)
    	{
    		// An empty string counts as success and leaves all three records unchanged.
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
			
			// If one record fails to parse, false is returned and the records after it keep their
			// previous objects.
			if( ! ParseProtocol<DB_AWARD_RECORD> (ref p, out this.AwardRecord  ) ) return false;
			if( ! ParseProtocol<M2C_Resources> (ref p, out this.Resources  ) ) return false;
			if( ! ParseProtocol<M2C_UpdatePoint> (ref p, out this.points  ) ) return false;
						
    		return true;
    	}
	}
}
