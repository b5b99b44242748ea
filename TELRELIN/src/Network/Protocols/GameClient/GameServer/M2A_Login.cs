/*
 * Carries a server number, an address string, a port and one further byte. They are packed after
 * the base members in that order and read back in the same order. The text form writes the three
 * numbers in hex and the address as it stands.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class M2A_Login : ProtocolBase
	{
		
		///<summary>
		///cSvrID <see cref="byte">type of byte</see>.
		///</summary>
		public byte cSvrID;
		///<summary>
		///pIP <see cref="string">type of string</see>.
		///</summary>
		public string pIP;
		///<summary>
		///wPort <see cref="ushort">type of ushort</see>.
		///</summary>
		public ushort wPort;
		///<summary>
		///cSubset <see cref="byte">type of byte</see>.
		///</summary>
		public byte cSubset;
		public M2A_Login()
		{
			ID = ProtocolID.M2A_Login;
		}
		
		public static M2A_Login Load(byte[] UnpackData)
		{
			M2A_Login data = new M2A_Login();
			data.Unpack(UnpackData);
			return data;
		}
		
		public static M2A_Login Load(string p)
		{
			M2A_Login data = new M2A_Login();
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
			packer.Pack_byte(cSvrID);
			// pIP has no initializer, so it holds null until it is set or unpacked.
			packer.Pack_string(pIP);
			packer.Pack_uint16(wPort);
			packer.Pack_byte(cSubset);
		}
		
		override public void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if(unpackID)
				ID = (ProtocolID)Unpacker.GetU32();
			
			UnpackMembers(ref Unpacker);
			// UnpackedIndex holds the reader position after cSubset, the last field read.
			UnpackedIndex = Unpacker.Index;
		}
		
		override public void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			cSvrID = Unpacker.Get_byte();
			pIP = Unpacker.Get_string();
			wPort = Unpacker.Get_uint16();
			cSubset = Unpacker.Get_byte();
		}
		
		override public string DefaultToString()
		{
			String s = base.DefaultToString();
			if(s != "")
				s = "{" + s + "},";
			s += cSvrID.ToString("x") + ",";
			// Concatenating a null pIP adds nothing, so in that case the field shows as empty text
			// before its comma.
			s += pIP + ",";
			// A port of 8080 prints as "1f90,", so the text shows hex, not the decimal port.
			s += wPort.ToString("x") + ",";
			s += cSubset.ToString("x") + ",";
			return s;
		}
		
		override public bool DefaultParse(ref string p)
		{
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
			
			// Fields are parsed in wire order. A failure stops at that field and returns false,
			// leaving the later fields unchanged.
			if(!ParseByte(ref p, ref cSvrID)) return false;
			if(!ParseString(ref p, ref pIP)) return false;
			if(!ParseUShort(ref p, ref wPort)) return false;
			if(!ParseByte(ref p, ref cSubset)) return false;
			
			return true;
		}
	}
}
