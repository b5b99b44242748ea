/*
 * Holds a single city-type byte as a protocol message that can be packed to binary, unpacked,
 * printed as text and parsed back, with each step handling the base members before the byte.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class C2M_ChangeRival : ProtocolBase
	{
		public byte bCityType;	//城镇类型 [场景左下标识]
		
		public C2M_ChangeRival()
		{
			this.ID = ProtocolID.C2M_ChangeRival;
		}
		public static C2M_ChangeRival Load( byte[] UnpackData )
		{
			C2M_ChangeRival pMsg = new C2M_ChangeRival();
			pMsg.Unpack( UnpackData );
			return pMsg;
		}
		public static C2M_ChangeRival Load( string p )
		{
			C2M_ChangeRival pMsg = new C2M_ChangeRival();
			pMsg.Parse( p );
			return pMsg;
		}
		
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			// The ID is optional in the buffer, so DefaultUnpack must be called with the same flag
			// or the first four bytes are misread as members.
			if(packID)
				packer.PackU32((uint)ID);
			PackMembers( ref packer );
			this.Data = packer.GetBuffer();
		}
		
		public override void PackMembers ( ref BinaryPacker packer )
		{
			base.PackMembers ( ref packer );
			packer.Pack_byte( bCityType );
		}
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if(unpackID)
				this.ID = (ProtocolID)unpacker.GetU32();
			
			UnpackMembers(ref unpacker);
			UnpackedIndex = unpacker.Index;
		}
		
		public override void UnpackMembers ( ref BinaryUnpacker Unpacker )
		{
			base.UnpackMembers ( ref Unpacker );
			bCityType = Unpacker.Get_byte();
		}
		
		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if(str != "")
				str = "{" + str + "},";
			str = str + ((int)bCityType).ToString("x") + ",";
			return str;
		}
		
		public override bool DefaultParse(ref string p)
		{
			if(p == "")
				return true;
			
			// A leading brace marks the base members' text; once the base parses it, p jumps past
			// the first "}," so the byte is read from what follows.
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
			
			if( !ParseByte(ref p, ref bCityType) )
				return false;
			
			return true;
		}
	}
}
