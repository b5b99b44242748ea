/*
 * Defines a request message with no fields of its own. Its binary body is only the base members,
 * plus a leading ID when packID is true; the constructor fixes that ID to C2M_RequestMate. The
 * text form is likewise just the base text, wrapped in braces when that text is not empty.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class C2M_RequestMate:ProtocolBase
	{
		public C2M_RequestMate()
		{
			ID=ProtocolID.C2M_RequestMate;
		}
		public static C2M_RequestMate Load(byte[] UnpackData)
		{
			C2M_RequestMate result = new C2M_RequestMate();
			result.Unpack(UnpackData);
			return result;
		}

		public static C2M_RequestMate Load(string p)
		{
			C2M_RequestMate result = new C2M_RequestMate();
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
		}
		
		public override void DefaultUnpack(byte[] UnpackData,bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			// When unpackID is false the ID is not read, so ID keeps the value the constructor
			// set.
			if(unpackID)
				ID = (ProtocolID)Unpacker.GetU32();
			UnpackMembers(ref Unpacker);
			UnpackedIndex = Unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
		}

		public override string DefaultToString()
		{
			string result = base.DefaultToString();
			if(result != "")
				result = "{" + result+"},";
			return result;
		}

		public override bool DefaultParse(ref string p)
		{
			// An empty string parses as success and leaves the instance as it was constructed.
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
			return true;
		}
	}
}
