/*
 * Carries a numeric note identifier and a list of string parameters, in a binary form for the wire
 * and a comma-separated text form. Packing writes the base members, then uNoteID, then Params, and
 * unpacking reads them back in that same order, so the two member methods must change together.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class A2C_Note : ProtocolBase
	{
		
		///<summary>
		///uNoteID <see cref="uint">type of uint</see>.
		///</summary>
		public uint uNoteID;
		///<summary>
		///Params <see cref="string[]">type of string[]</see>.
		///</summary>
		public string[] Params;
		public A2C_Note()
		{
			ID = ProtocolID.A2C_Note;
		}
		
		public static A2C_Note Load(byte[] UnpackData)
		{
			A2C_Note data = new A2C_Note();
			data.Unpack(UnpackData);
			return data;
		}
		
		public static A2C_Note Load(string p)
		{
			A2C_Note data = new A2C_Note();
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
			// Written right after the base members. UnpackMembers reads this slot with Get_uint32
			// at the same position.
			packer.Pack_uint32(uNoteID);
			packer.PackArray(Params);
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
			uNoteID = Unpacker.Get_uint32();
			Params = Unpacker.GetArray_string();
		}
		
		override public string DefaultToString()
		{
			String s = base.DefaultToString();
			if(s != "")
				s = "{" + s + "},";
			// Written as hex text, so a note ID of 255 becomes "ff,".
			s += uNoteID.ToString("x") + ",";
			s += ArrayToString(Params) + ",";
			return s;
		}
		
		override public bool DefaultParse(ref string p)
		{
			if(p == "")
				return true;
			
			// Text that begins with a brace holds the base members. Once the base parser accepts
			// them, everything up to and including the first "}," is dropped before uNoteID is
			// read.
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
			
			if(!ParseUInt(ref p, ref uNoteID)) return false;
			if(!ParseArray(ref p, out Params)) return false;
			
			return true;
		}
	}
}
