/*
 * Pairs a 64-bit account number with a note string. Both are packed after the base members,
 * account first, and the unpacker reads them in that same order. The text form writes the account
 * in hex and the note as it stands, each followed by a comma.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class A2M_SendNoteToClient : ProtocolBase
	{
		
		///<summary>
		///lAccountID <see cref="long">type of long</see>.
		///</summary>
		public long lAccountID;
		///<summary>
		///stNote <see cref="string">type of string</see>.
		///</summary>
		public string stNote = "";
		public A2M_SendNoteToClient()
		{
			ID = ProtocolID.A2M_SendNoteToClient;
		}
		
		public static A2M_SendNoteToClient Load(byte[] UnpackData)
		{
			A2M_SendNoteToClient data = new A2M_SendNoteToClient();
			data.Unpack(UnpackData);
			return data;
		}
		
		public static A2M_SendNoteToClient Load(string p)
		{
			A2M_SendNoteToClient data = new A2M_SendNoteToClient();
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
			// This must stay ahead of stNote here and in UnpackMembers, because the reader takes
			// fields purely by position.
			packer.Pack_int64(lAccountID);
			packer.Pack_string(stNote);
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
			lAccountID = Unpacker.Get_int64();
			stNote = Unpacker.Get_string();
		}
		
		override public string DefaultToString()
		{
			String s = base.DefaultToString();
			if(s != "")
				s = "{" + s + "},";
			// An account number of 4096 is written as "1000,".
			s += lAccountID.ToString("x") + ",";
			// The note goes in as it stands, so any comma inside it sits in the same
			// comma-separated text as the field separators.
			s += stNote + ",";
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
			
			// The account comes first in the text, as it does on the wire.
			if(!ParseLong(ref p, ref lAccountID)) return false;
			if(!ParseString(ref p, ref stNote)) return false;
			
			return true;
		}
	}
}
