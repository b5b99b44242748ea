/*
 * Holds a flag and a one-byte value, packed after the base members as a boolean and then a byte,
 * and read back in the same order. The text form writes the flag as 1 or 0 and the byte in hex,
 * and DefaultParse reads the two fields in that order.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class A2M_Login : ProtocolBase
	{
		
		///<summary>
		///bAck <see cref="bool">type of bool</see>.
		///</summary>
		public bool bAck;
		///<summary>
		///cServer <see cref="byte">type of byte</see>.
		///</summary>
		public byte cServer;
		public A2M_Login()
		{
			ID = ProtocolID.A2M_Login;
		}
		
		public static A2M_Login Load(byte[] UnpackData)
		{
			A2M_Login data = new A2M_Login();
			data.Unpack(UnpackData);
			return data;
		}
		
		public static A2M_Login Load(string p)
		{
			A2M_Login data = new A2M_Login();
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
			packer.Pack_boolean(bAck);
			packer.Pack_byte(cServer);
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
			bAck = Unpacker.Get_boolean();
			cServer = Unpacker.Get_byte();
		}
		
		override public string DefaultToString()
		{
			String s = base.DefaultToString();
			if(s != "")
				s = "{" + s + "},";
			// The flag is written as a digit: true gives "1," and false gives "0,".
			s += (bAck ? "1" : "0") + ",";
			// A byte of 10 prints as "a," with no leading zero.
			s += cServer.ToString("x") + ",";
			return s;
		}
		
		override public bool DefaultParse(ref string p)
		{
			// An empty string counts as success and leaves both fields at their current values.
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
			
			// The first field that fails to parse makes the method return false, and the field
			// after it is then left as it was.
			if(!ParseBool(ref p, ref bAck)) return false;
			if(!ParseByte(ref p, ref cServer)) return false;
			
			return true;
		}
	}
}
