/*
 * Sends a title, a numeric string reference and note text, building on ProtocolToClient so that
 * its login_id member comes first. On the wire the order is the base members, login_id, title,
 * stringXID, note. Pack and unpack follow that order, which differs from the order in which the
 * fields are declared.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class A2M_Note : ProtocolToClient
	{
		
		///<summary>
		///stringXID <see cref="uint">type of uint</see>.
		///</summary>
		public uint stringXID;
		///<summary>
		///title <see cref="string">type of string</see>.
		///</summary>
		public string title = "";
		///<summary>
		///note <see cref="string">type of string</see>.
		///</summary>
		public string note = "";
		/// <summary>
		/// The base constructor runs first and sets ID to the ProtocolToClient value. This
		/// constructor then replaces it with A2M_Note.
		/// </summary>
		public A2M_Note()
		{
			ID = ProtocolID.A2M_Note;
		}
		
		public static A2M_Note Load(byte[] UnpackData)
		{
			A2M_Note data = new A2M_Note();
			data.Unpack(UnpackData);
			return data;
		}
		
		public static A2M_Note Load(string p)
		{
			A2M_Note data = new A2M_Note();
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
			packer.Pack_string(title);
			packer.Pack_uint32(stringXID);
			packer.Pack_string(note);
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
			title = Unpacker.Get_string();
			stringXID = Unpacker.Get_uint32();
			note = Unpacker.Get_string();
		}
		
		override public string DefaultToString()
		{
			// ProtocolToClient always appends login_id in hex, so this text is never empty and the
			// result always starts with a braced prefix. For example, login_id 26 with empty
			// ProtocolBase text gives "{1a,},".
			String s = base.DefaultToString();
			if(s != "")
				s = "{" + s + "},";
			s += title + ",";
			s += stringXID.ToString("x") + ",";
			s += note + ",";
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
			
			if(!ParseString(ref p, ref title)) return false;
			if(!ParseUInt(ref p, ref stringXID)) return false;
			if(!ParseString(ref p, ref note)) return false;
			
			return true;
		}
	}
}
