/*
 * Carries one byte, cocTypeValue, in a message whose ID is set to C2M_RefreshCommodities at
 * construction. The byte is packed after the base members and read back from the same spot. Its
 * text form is lowercase hex followed by a comma, which DefaultParse reads with ParseByte after
 * skipping any braced base-class section.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class C2M_RefreshCommodities:ProtocolBase
	{
		public byte cocTypeValue;
		public C2M_RefreshCommodities()
		{
			ID=ProtocolID.C2M_RefreshCommodities;
		}
		public static C2M_RefreshCommodities Load(byte[] UnpackData)
		{
			C2M_RefreshCommodities result = new C2M_RefreshCommodities();
			result.Unpack(UnpackData);
			return result;
		}

		public static C2M_RefreshCommodities Load(string p)
		{
			C2M_RefreshCommodities result = new C2M_RefreshCommodities();
			result.Parse(p);
			return result;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID)
				packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_byte(cocTypeValue);
		}
		
		public override void DefaultUnpack(byte[] UnpackData,bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if(unpackID)
				ID = (ProtocolID)Unpacker.GetU32();
			UnpackMembers(ref Unpacker);
			// UnpackedIndex takes the unpacker's position after the single byte member has been
			// read.
			UnpackedIndex = Unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			cocTypeValue = Unpacker.Get_byte();
		}

		public override string DefaultToString()
		{
			string result = base.DefaultToString();
			if(result != "")
				result = "{" + result+"},";
			// A value of 10 prints as "a,", and 255, the largest value a byte can hold, prints as
			// "ff,".
			result += cocTypeValue.ToString("x") + ",";
			return result;
		}

		public override bool DefaultParse(ref string p)
		{
			if(p == "")
				return true;
			if(p[0]=='{')
			{
				string ps = p.Substring(1);
				if(base.DefaultParse(ref ps))
				{
					int index = ps.IndexOf("},");
					if(index >= 0)
						p = ps.Substring(index + 2);
				}
			}
			if(!ParseByte(ref p,ref cocTypeValue))
					return false; 
			return true;
		}
	}
}
