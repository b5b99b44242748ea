/*
 * A request with no fields of its own. Its binary form is the ID, written when packID is true,
 * followed by whatever the base members write. Its text form is the base text wrapped in braces,
 * or an empty string when the base text is empty.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class C2M_RequestSelfData : ProtocolBase
	{
		public C2M_RequestSelfData()
		{
			ID = ProtocolID.C2M_RequestSelfData;
		}
		
		public static C2M_RequestSelfData Load(byte[] UnpackData)
		{
			C2M_RequestSelfData data = new C2M_RequestSelfData();
			data.Unpack(UnpackData);
			return data;
		}
		
		public static C2M_RequestSelfData Load(string p)
		{
			C2M_RequestSelfData data = new C2M_RequestSelfData();
			data.Parse(p);
			return data;
		}
				
		override public void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID)
				packer.PackU32((uint)ID);
			
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		
		override public void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
		}
		
		override public void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if(unpackID)
				ID = (ProtocolID)Unpacker.GetU32();
			
			UnpackMembers(ref Unpacker);
			// Records where the reader stopped, which here is right after the ID and the base
			// members.
			UnpackedIndex = Unpacker.Index;
		}
		
		override public void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
		}
		
		override public string DefaultToString()
		{
			String s = base.DefaultToString();
			if(s != "")
				s = "{" + s + "},";
			return s;
		}
		
		override public bool DefaultParse(ref string p)
		{
			// Empty text is accepted as it is. Otherwise only a braced base section is consumed,
			// and any remaining text is left in p without being checked.
			if(p == "")
				return true;
			
			if (p[0] == '{')
			{
				string p__sub = p.Substring(1);
				if(base.DefaultParse(ref p__sub))
				{
					int index = p__sub.IndexOf("},");
					if(index >= 0)
						p = p__sub.Substring(index + 2);
				}
			}
			
			return true;
		}
	}
}
