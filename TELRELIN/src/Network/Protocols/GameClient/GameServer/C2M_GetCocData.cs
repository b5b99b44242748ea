/*
 * Defines a message with no fields of its own. Its binary form is only what the base class packs,
 * preceded by the ID when DefaultPack is told to include it. Its text form is only the base text.
 * The Load overloads create an instance and fill it from bytes or from text.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class C2M_GetCocData:ProtocolBase
	{
		public C2M_GetCocData()
		{
			ID=ProtocolID.C2M_GetCocData;
		}
		public static C2M_GetCocData Load(byte[] UnpackData)
		{
			C2M_GetCocData result = new C2M_GetCocData();
			result.Unpack(UnpackData);
			return result;
		}

		public static C2M_GetCocData Load(string p)
		{
			C2M_GetCocData result = new C2M_GetCocData();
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
			// When the base text is empty the result is the empty string, and DefaultParse below
			// treats an empty string as success without changing anything.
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
			return true;
		}
	}
}
