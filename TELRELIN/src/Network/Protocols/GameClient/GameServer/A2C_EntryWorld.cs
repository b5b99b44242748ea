using System;
using System.Globalization;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// World-entry message to the client: login ID, three strings, port, and server time, in that
	/// wire order.
	/// </summary>
	public class A2C_EntryWorld : ProtocolBase
	{
		
		///<summary>
		///login_id <see cref="long">type of long</see>.
		///</summary>
		public long login_id;
		///<summary>
		///pInviteID <see cref="string">type of string</see>.
		///</summary>
		public string pInviteID = "";
		///<summary>
		///pVerify <see cref="string">type of string</see>.
		///</summary>
		public string pVerify = "";
		///<summary>
		///pIP <see cref="string">type of string</see>.
		///</summary>
		public string pIP = "";
		///<summary>
		///wPort <see cref="ushort">type of ushort</see>.
		///</summary>
		public ushort wPort;
		///<summary>
		///server_time <see cref="DateTime">type of DateTime</see>.
		///</summary>
		public DateTime server_time = DateTime.MinValue;
		public A2C_EntryWorld()
		{
			ID = ProtocolID.A2C_EntryWorld;
		}
		
		public static A2C_EntryWorld Load(byte[] UnpackData)
		{
			A2C_EntryWorld data = new A2C_EntryWorld();
			data.Unpack(UnpackData);
			return data;
		}
		
		public static A2C_EntryWorld Load(string p)
		{
			A2C_EntryWorld data = new A2C_EntryWorld();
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
			packer.Pack_int64(login_id);
			packer.Pack_string(pInviteID);
			packer.Pack_string(pVerify);
			packer.Pack_string(pIP);
			packer.Pack_uint16(wPort);
			packer.Pack_datetime(server_time);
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
			login_id = Unpacker.Get_int64();
			pInviteID = Unpacker.Get_string();
			pVerify = Unpacker.Get_string();
			pIP = Unpacker.Get_string();
			wPort = Unpacker.Get_uint16();
			server_time = Unpacker.Get_datetime();
		}
		
		override public string DefaultToString()
		{
			String s = base.DefaultToString();
			if(s != "")
				s = "{" + s + "},";
			s += login_id.ToString("x") + ",";
			s += pInviteID + ",";
			s += pVerify + ",";
			s += pIP + ",";
			s += wPort.ToString("x") + ",";
			// Text form keeps time only to the second, so a round trip through text loses
			// fractions of a second. The slash separators follow the invariant culture's date
			// separator.
			s += server_time.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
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
			
			if(!ParseLong(ref p, ref login_id)) return false;
			if(!ParseString(ref p, ref pInviteID)) return false;
			if(!ParseString(ref p, ref pVerify)) return false;
			if(!ParseString(ref p, ref pIP)) return false;
			if(!ParseUShort(ref p, ref wPort)) return false;
			if(!ParseTime(ref p, ref server_time)) return false;
			
			return true;
		}
	}
}
