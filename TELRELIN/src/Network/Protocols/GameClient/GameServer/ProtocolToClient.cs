/*
 * Adds a 64-bit login_id after the base members and serves as the base of A2M_Note, whose own
 * members follow it both on the wire and in text. Its text form is never empty, because login_id
 * is always written.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class ProtocolToClient : ProtocolBase
	{
		
		///<summary>
		///login_id <see cref="long">type of long</see>.
		///</summary>
		public long login_id;
		/// <summary>
		/// A subclass runs this constructor first, then its own constructor overwrites ID with its
		/// own value.
		/// </summary>
		public ProtocolToClient()
		{
			ID = ProtocolID.ProtocolToClient;
		}
		
		public static ProtocolToClient Load(byte[] UnpackData)
		{
			ProtocolToClient data = new ProtocolToClient();
			data.Unpack(UnpackData);
			return data;
		}
		
		public static ProtocolToClient Load(string p)
		{
			ProtocolToClient data = new ProtocolToClient();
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
			// Written before any subclass member, because subclasses call base.PackMembers first.
			packer.Pack_int64(login_id);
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
		}
		
		override public string DefaultToString()
		{
			String s = base.DefaultToString();
			if(s != "")
				s = "{" + s + "},";
			// A login_id of 26 gives "1a,", and A2M_Note wraps this text in braces.
			s += login_id.ToString("x") + ",";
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
			
			// Consumes only login_id. A2M_Note's DefaultParse then skips to the text after the
			// "}," that closes this section.
			if(!ParseLong(ref p, ref login_id)) return false;
			
			return true;
		}
	}
}
