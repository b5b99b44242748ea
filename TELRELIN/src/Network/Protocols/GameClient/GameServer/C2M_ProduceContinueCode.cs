/*
 * Carries one string, Password, through the same binary and text round trips as the other
 * messages. PackMembers writes it after the base members, and UnpackMembers reads it at the same
 * position. DefaultToString and DefaultParse handle its text form. Password starts as an empty
 * string rather than null.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class C2M_ProduceContinueCode:ProtocolBase
	{
		public string Password="";
		public C2M_ProduceContinueCode()
		{
			ID=ProtocolID.C2M_ProduceContinueCode;
		}
		public static C2M_ProduceContinueCode Load(byte[] UnpackData)
		{
			C2M_ProduceContinueCode result = new C2M_ProduceContinueCode();
			result.Unpack(UnpackData);
			return result;
		}

		public static C2M_ProduceContinueCode Load(string p)
		{
			C2M_ProduceContinueCode result = new C2M_ProduceContinueCode();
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
			packer.Pack_string(Password);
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
			Password = Unpacker.Get_string();
		}

		public override string DefaultToString()
		{
			string result = base.DefaultToString();
			if(result != "")
				result = "{" + result+"},";
			// The string is appended as it stands, with no quoting or escaping, before the
			// trailing comma.
			result += Password + ",";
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
			// If Password cannot be read, the whole parse returns false, even when the base
			// section was accepted.
			if(!ParseString(ref p,ref Password))
					return false; 
			return true;
		}
	}
}
