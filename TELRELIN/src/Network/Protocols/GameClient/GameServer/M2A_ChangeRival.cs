/*
 * Packs an account ID followed by a city-type byte into one protocol message, with matching binary
 * and text round trips, and the long comes before the byte in all four conversion methods.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class M2A_ChangeRival : ProtocolBase
	{
		public long lAccountID;	//玩家账户ID
		public byte bCityType;	//城镇类型
		
		public M2A_ChangeRival()
		{
			this.ID = ProtocolID.M2A_ChangeRival;
		}
		public static M2A_ChangeRival Load( byte[] UnpackData )
		{
			M2A_ChangeRival pMsg = new M2A_ChangeRival();
			pMsg.Unpack( UnpackData );
			return pMsg;
		}
		public static M2A_ChangeRival Load( string p )
		{
			M2A_ChangeRival pMsg = new M2A_ChangeRival();
			pMsg.Parse( p );
			return pMsg;
		}
		
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID)
				packer.PackU32((uint)ID);
			PackMembers( ref packer );
			this.Data = packer.GetBuffer();
		}
		
		public override void PackMembers ( ref BinaryPacker packer )
		{
			base.PackMembers ( ref packer );
			packer.Pack_int64( lAccountID );
			packer.Pack_byte( bCityType );
		}
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if(unpackID)
				this.ID = (ProtocolID)unpacker.GetU32();
			
			UnpackMembers(ref unpacker);
			// Stores the unpacker's position after the last member, which marks where this
			// message's bytes end in the buffer.
			UnpackedIndex = unpacker.Index;
		}
		
		public override void UnpackMembers ( ref BinaryUnpacker Unpacker )
		{
			base.UnpackMembers ( ref Unpacker );
			lAccountID = Unpacker.Get_int64();
			bCityType = Unpacker.Get_byte();
		}
		
		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if(str != "")
				str = "{" + str + "},";
			str = str + ((long)lAccountID).ToString("x") + ",";
			// The byte is widened to int before hex formatting, so a value of 10 prints as a and
			// 255 as ff.
			str = str + ((int)bCityType).ToString("x") + ",";
			return str;
		}
		
		public override bool DefaultParse(ref string p)
		{
			// Empty text counts as success and leaves both fields at their current values, so
			// callers cannot tell an empty input from a parsed one by the result alone.
			if(p == "")
				return true;
			
			if(p[0] == '{')
			{
				string ss = p.Substring(1);
				if(base.DefaultParse(ref ss))
				{
					int head = ss.IndexOf("},");
					if(head >= 0)
						p = ss.Substring(head + 2);
				}
			}
			
			if( !ParseLong(ref p, ref lAccountID) )
				return false;
			
			if( !ParseByte(ref p, ref bCityType) )
				return false;
			
			return true;
		}
	}
}
