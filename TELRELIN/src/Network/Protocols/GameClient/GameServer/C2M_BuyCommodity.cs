/*
 * Wraps a single unsigned xID in a message that can be packed to bytes, unpacked, printed as text
 * and parsed back. Construction fixes ID to C2M_BuyCommodity. DefaultPack writes that ID as a
 * leading unsigned 32-bit value only when packID is true, then the members, and stores the result
 * in Data; DefaultUnpack reads the ID back only when asked to.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class C2M_BuyCommodity:ProtocolBase
	{
		public uint xID;
		public C2M_BuyCommodity()
		{
			ID=ProtocolID.C2M_BuyCommodity;
		}
		public static C2M_BuyCommodity Load(byte[] UnpackData)
		{
			C2M_BuyCommodity result = new C2M_BuyCommodity();
			result.Unpack(UnpackData);
			return result;
		}

		public static C2M_BuyCommodity Load(string p)
		{
			C2M_BuyCommodity result = new C2M_BuyCommodity();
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
			packer.Pack_uint32(xID);
		}
		
		public override void DefaultUnpack(byte[] UnpackData,bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if(unpackID)
				ID = (ProtocolID)Unpacker.GetU32();
			UnpackMembers(ref Unpacker);
			UnpackedIndex = Unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			xID = Unpacker.Get_uint32();
		}

		public override string DefaultToString()
		{
			string result = base.DefaultToString();
			if(result != "")
				result = "{" + result+"},";
			// The value is written in lowercase hex, so an xID of 255 appears as "ff,".
			result += xID.ToString("x") + ",";
			return result;
		}

		public override bool DefaultParse(ref string p)
		{
			if(p == "")
				return true;
			// Text that opens with a brace holds the base-class section. Once the base parser
			// accepts it, p jumps past the first "}," and the xID is read from what follows.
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
			if(!ParseUInt(ref p,ref xID))
					return false; 
			return true;
		}
	}
}
