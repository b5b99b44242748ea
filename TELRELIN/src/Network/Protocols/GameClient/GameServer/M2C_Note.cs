/*
 * Carries the same three fields as A2M_Note (title, a numeric string reference and note), but
 * derives directly from ProtocolBase, so no login_id comes before them. Pack and unpack use the
 * order title, stringXID, note, which differs from the declaration order, and the text form uses
 * that order too.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class M2C_Note : ProtocolBase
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
		public M2C_Note()
		{
			ID = ProtocolID.M2C_Note;
		}
		
		public static M2C_Note Load(byte[] UnpackData)
		{
			M2C_Note data = new M2C_Note();
			data.Unpack(UnpackData);
			return data;
		}
		
		public static M2C_Note Load(string p)
		{
			M2C_Note data = new M2C_Note();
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
			// This field sits between the two strings. Moving it changes where Get_uint32 reads in
			// UnpackMembers and shifts both strings.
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
			String s = base.DefaultToString();
			// Braces appear only when the base text is non-empty, and DefaultParse detects them by
			// the leading "{".
			if(s != "")
				s = "{" + s + "},";
			s += title + ",";
			// A reference of 1000 prints as "3e8,".
			s += stringXID.ToString("x") + ",";
			s += note + ",";
			return s;
		}
		
		override public bool DefaultParse(ref string p)
		{
			// Empty text is accepted and keeps all three fields unchanged.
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
			
			// Reads title first, matching DefaultToString. A failure on any field returns false at
			// once.
			if(!ParseString(ref p, ref title)) return false;
			if(!ParseUInt(ref p, ref stringXID)) return false;
			if(!ParseString(ref p, ref note)) return false;
			
			return true;
		}
	}
}
