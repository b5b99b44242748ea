/*
 * Carries an account string and a version number. The binary layout and the text layout both put
 * pAccount before uVersion, the reverse of the declaration order, and packing, unpacking, printing
 * and parsing all keep that order.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class C2A_Login : ProtocolBase
	{
		
		///<summary>
		///uVersion <see cref="uint">type of uint</see>.
		///</summary>
		public uint uVersion;
		///<summary>
		///pAccount <see cref="string">type of string</see>.
		///</summary>
		public string pAccount = "";
		public C2A_Login()
		{
			ID = ProtocolID.C2A_Login;
		}
		
		public static C2A_Login Load(byte[] UnpackData)
		{
			C2A_Login data = new C2A_Login();
			data.Unpack(UnpackData);
			return data;
		}
		
		public static C2A_Login Load(string p)
		{
			C2A_Login data = new C2A_Login();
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
			// The account string is written ahead of the version, and UnpackMembers calls
			// Get_string before Get_uint32 to match.
			packer.Pack_string(pAccount);
			packer.Pack_uint32(uVersion);
		}
		
		override public void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if(unpackID)
				ID = (ProtocolID)Unpacker.GetU32();
			
			UnpackMembers(ref Unpacker);
			UnpackedIndex = Unpacker.Index;
		}
		
		override public void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			pAccount = Unpacker.Get_string();
			uVersion = Unpacker.Get_uint32();
		}
		
		override public string DefaultToString()
		{
			String s = base.DefaultToString();
			if(s != "")
				s = "{" + s + "},";
			s += pAccount + ",";
			// The version is written in hex, so 256 becomes "100,".
			s += uVersion.ToString("x") + ",";
			return s;
		}
		
		override public bool DefaultParse(ref string p)
		{
			// Empty input is accepted and leaves pAccount and uVersion unchanged.
			if(p == "")
				return true;
			
			// A leading brace marks the base text. p is cut to what follows the first "}," only
			// when the base parser reports success; otherwise p still starts with the brace when
			// pAccount is parsed.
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
			
			if(!ParseString(ref p, ref pAccount)) return false;
			if(!ParseUInt(ref p, ref uVersion)) return false;
			
			return true;
		}
	}
}
