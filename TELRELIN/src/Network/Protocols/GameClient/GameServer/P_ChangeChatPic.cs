/*
 * Holds two messages, C2M_ChangeChatPic and M2C_ChangeChatPic, each with the same single uint
 * field, nChatPicXID, and a distinct protocol ID. Their member layouts are identical in both
 * binary and text form. Only the ID, which DefaultPack writes first when packID is true, tells
 * them apart.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class C2M_ChangeChatPic : ProtocolBase
	{
		
		///<summary>
		///nChatPicXID <see cref="uint">type of uint</see>.
		///</summary>
		public uint nChatPicXID;
		public C2M_ChangeChatPic()
		{
			// The constructor tags the instance, and DefaultPack writes this ID first when packID
			// is true.
			ID = ProtocolID.C2M_ChangeChatPic;
		}
		
		public static C2M_ChangeChatPic Load(byte[] UnpackData)
		{
			C2M_ChangeChatPic data = new C2M_ChangeChatPic();
			data.Unpack(UnpackData);
			return data;
		}
		
		public static C2M_ChangeChatPic Load(string p)
		{
			C2M_ChangeChatPic data = new C2M_ChangeChatPic();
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
			// This is the only member after the base ones. The matching read is Get_uint32 in
			// UnpackMembers.
			packer.Pack_uint32(nChatPicXID);
		}
		
		override public void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			// When unpackID is true, the ID read from the data replaces the one the constructor
			// set. Unpacking bytes tagged with another ID therefore leaves that ID on this object.
			if(unpackID)
				ID = (ProtocolID)Unpacker.GetU32();
			
			UnpackMembers(ref Unpacker);
			UnpackedIndex = Unpacker.Index;
		}
		
		override public void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			nChatPicXID = Unpacker.Get_uint32();
		}
		
		override public string DefaultToString()
		{
			String s = base.DefaultToString();
			if(s != "")
				s = "{" + s + "},";
			// An ID of 42 prints as "2a,".
			s += nChatPicXID.ToString("x") + ",";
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
			
			// Reads the one field. A failure returns false and leaves nChatPicXID as it was.
			if(!ParseUInt(ref p, ref nChatPicXID)) return false;
			
			return true;
		}
	}
	/// <summary>
	/// Has the same single-field layout as C2M_ChangeChatPic; only the ID set in the constructor
	/// differs.
	/// </summary>
	public class M2C_ChangeChatPic : ProtocolBase
	{
		
		///<summary>
		///nChatPicXID <see cref="uint">type of uint</see>.
		///</summary>
		public uint nChatPicXID;
		public M2C_ChangeChatPic()
		{
			ID = ProtocolID.M2C_ChangeChatPic;
		}
		
		public static M2C_ChangeChatPic Load(byte[] UnpackData)
		{
			M2C_ChangeChatPic data = new M2C_ChangeChatPic();
			data.Unpack(UnpackData);
			return data;
		}
		
		public static M2C_ChangeChatPic Load(string p)
		{
			M2C_ChangeChatPic data = new M2C_ChangeChatPic();
			data.Parse(p);
			return data;
		}
				
		override public void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID)
				packer.PackU32((uint)ID);
			
			PackMembers(ref packer);
			// Data holds the packed buffer: the ID first when packID is true, then the base
			// members, then nChatPicXID.
			Data = packer.GetBuffer();
		}
		
		override public void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_uint32(nChatPicXID);
		}
		
		override public void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			// As in the request, an ID read from the data overrides the M2C_ChangeChatPic value
			// that the constructor set.
			if(unpackID)
				ID = (ProtocolID)Unpacker.GetU32();
			
			UnpackMembers(ref Unpacker);
			UnpackedIndex = Unpacker.Index;
		}
		
		override public void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			nChatPicXID = Unpacker.Get_uint32();
		}
		
		override public string DefaultToString()
		{
			String s = base.DefaultToString();
			if(s != "")
				s = "{" + s + "},";
			// The text form matches C2M_ChangeChatPic exactly, so in text the two differ only
			// through the base section.
			s += nChatPicXID.ToString("x") + ",";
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
			
			if(!ParseUInt(ref p, ref nChatPicXID)) return false;
			
			return true;
		}
	}
}
