/*
 * Fourteen message classes each carry one or two string IDs, three record arrays or one 64-bit
 * number, and convert them between fields, a binary buffer and a comma-separated text form. A
 * constructor sets the inherited ID. The static Load overloads create an instance and hand it to
 * the inherited Unpack or Parse. Packing writes the optional U32 ID, then the base members, then
 * the class's own fields. Unpacking reads that same sequence and stores the reader position in
 * UnpackedIndex. Text output puts any base text in braces ahead of the fields, and parsing strips
 * that prefix before reading the fields back in the same order.
 */
using System;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// C2M_DelFriend 的摘要说明。
	/// </summary>
	public class C2M_DelFriend:ProtocolBase
	 {
		/// <summary>
		/// Written before pFriendID in every form of this message. It starts empty, so a new
		/// message can be packed or printed without this field being assigned.
		/// </summary>
		public string pUserID = "";
		/// <summary>
		/// Second field in the binary and text forms; it also starts as an empty string.
		/// </summary>
		public string pFriendID = "";
		/// <summary>
		/// Sets the inherited ID. Instances made by Load also get it before any bytes or text are
		/// read, and DefaultUnpack replaces it only when told to read an ID from the buffer.
		/// </summary>
		public C2M_DelFriend()
		{
			ID = ProtocolID.C2M_DelFriend;
		}
		/// <summary>
		/// The new modifier hides the inherited Load so callers get this concrete type. The bytes
		/// are handed to the inherited Unpack on a fresh instance.
		/// </summary>
		public static new C2M_DelFriend Load(byte[] UnpackData)
		{
			C2M_DelFriend pSend = new C2M_DelFriend();
			pSend.Unpack(UnpackData);
			return pSend;
		}
		/// <summary>
		/// Text counterpart of the byte overload. The result of Parse is not inspected, so any
		/// field the parse does not reach keeps its empty default.
		/// </summary>
		public static new C2M_DelFriend Load(string p)
		{
			C2M_DelFriend pSend = new C2M_DelFriend();
			pSend.Parse(p);
			return pSend;
		}
		/// <summary>
		/// Builds the whole message into a fresh packer and stores the result in Data, replacing
		/// bytes from any earlier pack. packID decides whether the protocol ID leads the buffer, so
		/// the reading side has to pass the same choice as unpackID or every later read is
		/// misaligned.
		/// </summary>
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID) packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		/// <summary>
		/// Base members are written first and this class's fields after them, pUserID then
		/// pFriendID. The ref parameter keeps the writes on the caller's packer. UnpackMembers has
		/// to read in exactly this order or the two IDs come back swapped.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_string(pUserID);
			packer.Pack_string(pFriendID);
		}
		/// <summary>
		/// Reads from a new unpacker over UnpackData in the order DefaultPack wrote. Afterwards
		/// UnpackedIndex holds the reader position, which marks where any bytes after this message
		/// begin.
		/// </summary>
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker packer = new BinaryUnpacker(UnpackData);
			// The cast to ProtocolID does not check the number against the enum's named values; it
			// simply overwrites the ID the constructor set.
			if(unpackID) ID = (ProtocolID)packer.GetU32();
			UnpackMembers(ref packer);
			UnpackedIndex = packer.Index;
		}
		/// <summary>
		/// Reads base members first, then pUserID and pFriendID, matching PackMembers step for
		/// step.
		/// </summary>
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			pUserID = Unpacker.Get_string();
			pFriendID = Unpacker.Get_string();
		}
		/// <summary>
		/// Each field is followed by a comma, the last one included. Example: with empty base text,
		/// pUserID "u1" and pFriendID "f9" give "u1,f9,"; if the base returns "7", the result is
		/// "{7},u1,f9,".
		/// </summary>
		public override string DefaultToString()
		{
			string s = base.DefaultToString();
			if(s!="") s = "{" + s + "},";
			s = s + pUserID + ",";
			s = s + pFriendID + ",";
			return s;
		}
		/// <summary>
		/// Consumes p from the front and returns false at the first field that cannot be read,
		/// leaving the fields after it untouched. An empty p counts as success and changes nothing.
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			if(p=="") return true;
			// A leading brace marks base text as written by DefaultToString. The base parses a
			// copy without the brace, and only if that succeeds is p moved past the first "},"
			// left in the copy. For instance, if temp still reads "7},u1,f9,", pos is 1 and p
			// becomes "u1,f9,".
			if(p[0] == '{')
			{
				string temp = p.Substring(1);
				if(base.DefaultParse(ref temp))
				{
					int pos = temp.IndexOf("},");
					if(pos>=0) p = temp.Substring(pos+2);
				}
			}
			// Fields are read in the order DefaultToString wrote them, user ID before friend ID.
			if(!ParseString(ref p, ref pUserID)) return false;
			if(!ParseString(ref p, ref pFriendID)) return false;
			return true;
		}
	}
}
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// M2C_DelFriend 的摘要说明。
	/// </summary>
	public class M2C_DelFriend:ProtocolBase
	 {
		/// <summary>
		/// The only field of this message. No user ID travels in either form, so the binary members
		/// are the base members plus one string.
		/// </summary>
		public string pFriendID = "";
		public M2C_DelFriend()
		{
			ID = ProtocolID.M2C_DelFriend;
		}
		public static new M2C_DelFriend Load(byte[] UnpackData)
		{
			M2C_DelFriend pSend = new M2C_DelFriend();
			pSend.Unpack(UnpackData);
			return pSend;
		}
		public static new M2C_DelFriend Load(string p)
		{
			M2C_DelFriend pSend = new M2C_DelFriend();
			pSend.Parse(p);
			return pSend;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID) packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		/// <summary>
		/// Writes base members and then pFriendID; UnpackMembers reads back the same two steps.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_string(pFriendID);
		}
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker packer = new BinaryUnpacker(UnpackData);
			if(unpackID) ID = (ProtocolID)packer.GetU32();
			UnpackMembers(ref packer);
			UnpackedIndex = packer.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			pFriendID = Unpacker.Get_string();
		}
		/// <summary>
		/// With empty base text and pFriendID "f9" this yields "f9,"; a base text of "7" gives
		/// "{7},f9,".
		/// </summary>
		public override string DefaultToString()
		{
			string s = base.DefaultToString();
			if(s!="") s = "{" + s + "},";
			s = s + pFriendID + ",";
			return s;
		}
		/// <summary>
		/// Same brace handling as the two-field messages, followed by a single string read. An
		/// empty p succeeds and leaves pFriendID at its current value.
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			if(p=="") return true;
			if(p[0] == '{')
			{
				string temp = p.Substring(1);
				if(base.DefaultParse(ref temp))
				{
					int pos = temp.IndexOf("},");
					if(pos>=0) p = temp.Substring(pos+2);
				}
			}
			if(!ParseString(ref p, ref pFriendID)) return false;
			return true;
		}
	}
}
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// M2A_DelFriend 的摘要说明。
	/// </summary>
	public class M2A_DelFriend:ProtocolBase
	 {
		/// <summary>
		/// Friend ID comes before user ID in this class, the reverse of C2M_DelFriend. Packing,
		/// unpacking, printing and parsing all keep this friend-then-user order, so changing only
		/// one of them would swap the two values.
		/// </summary>
		public string pFriendID = "";
		public string pUserID = "";
		public M2A_DelFriend()
		{
			ID = ProtocolID.M2A_DelFriend;
		}
		public static new M2A_DelFriend Load(byte[] UnpackData)
		{
			M2A_DelFriend pSend = new M2A_DelFriend();
			pSend.Unpack(UnpackData);
			return pSend;
		}
		public static new M2A_DelFriend Load(string p)
		{
			M2A_DelFriend pSend = new M2A_DelFriend();
			pSend.Parse(p);
			return pSend;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID) packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		/// <summary>
		/// Order here is pFriendID then pUserID, mirrored by UnpackMembers below.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_string(pFriendID);
			packer.Pack_string(pUserID);
		}
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker packer = new BinaryUnpacker(UnpackData);
			if(unpackID) ID = (ProtocolID)packer.GetU32();
			UnpackMembers(ref packer);
			UnpackedIndex = packer.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			pFriendID = Unpacker.Get_string();
			pUserID = Unpacker.Get_string();
		}
		/// <summary>
		/// Example: empty base text, pFriendID "f9" and pUserID "u1" give "f9,u1,", friend first.
		/// </summary>
		public override string DefaultToString()
		{
			string s = base.DefaultToString();
			if(s!="") s = "{" + s + "},";
			s = s + pFriendID + ",";
			s = s + pUserID + ",";
			return s;
		}
		/// <summary>
		/// Reads pFriendID before pUserID to match the text DefaultToString produces for this
		/// class.
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			if(p=="") return true;
			if(p[0] == '{')
			{
				string temp = p.Substring(1);
				if(base.DefaultParse(ref temp))
				{
					int pos = temp.IndexOf("},");
					if(pos>=0) p = temp.Substring(pos+2);
				}
			}
			if(!ParseString(ref p, ref pFriendID)) return false;
			if(!ParseString(ref p, ref pUserID)) return false;
			return true;
		}
	}
}
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// A2M_DelFriend 的摘要说明。
	/// </summary>
	public class A2M_DelFriend:ProtocolBase
	 {
		/// <summary>
		/// Uses the same friend-then-user field order as M2A_DelFriend. The member bytes of the two
		/// classes therefore share one layout, and only the protocol ID differs.
		/// </summary>
		public string pFriendID = "";
		public string pUserID = "";
		public A2M_DelFriend()
		{
			ID = ProtocolID.A2M_DelFriend;
		}
		public static new A2M_DelFriend Load(byte[] UnpackData)
		{
			A2M_DelFriend pSend = new A2M_DelFriend();
			pSend.Unpack(UnpackData);
			return pSend;
		}
		public static new A2M_DelFriend Load(string p)
		{
			A2M_DelFriend pSend = new A2M_DelFriend();
			pSend.Parse(p);
			return pSend;
		}
		/// <summary>
		/// Same packing steps as the other messages. When packID is true, the ID set by this
		/// constructor is what distinguishes the output.
		/// </summary>
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID) packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_string(pFriendID);
			packer.Pack_string(pUserID);
		}
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker packer = new BinaryUnpacker(UnpackData);
			if(unpackID) ID = (ProtocolID)packer.GetU32();
			UnpackMembers(ref packer);
			UnpackedIndex = packer.Index;
		}
		/// <summary>
		/// Friend ID is read first, then user ID, in step with PackMembers.
		/// </summary>
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			pFriendID = Unpacker.Get_string();
			pUserID = Unpacker.Get_string();
		}
		public override string DefaultToString()
		{
			string s = base.DefaultToString();
			if(s!="") s = "{" + s + "},";
			s = s + pFriendID + ",";
			s = s + pUserID + ",";
			return s;
		}
		/// <summary>
		/// An empty p succeeds with both IDs unchanged; otherwise the friend ID is parsed before
		/// the user ID.
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			if(p=="") return true;
			if(p[0] == '{')
			{
				string temp = p.Substring(1);
				if(base.DefaultParse(ref temp))
				{
					int pos = temp.IndexOf("},");
					if(pos>=0) p = temp.Substring(pos+2);
				}
			}
			if(!ParseString(ref p, ref pFriendID)) return false;
			if(!ParseString(ref p, ref pUserID)) return false;
			return true;
		}
	}
}
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// C2M_DelOtherAdd 的摘要说明。
	/// </summary>
	public class C2M_DelOtherAdd:ProtocolBase
	 {
		/// <summary>
		/// User ID comes first here. This matches C2M_DelFriend, not the friend-first order of
		/// M2A_DelFriend.
		/// </summary>
		public string pUserID = "";
		public string pFriendID = "";
		public C2M_DelOtherAdd()
		{
			ID = ProtocolID.C2M_DelOtherAdd;
		}
		public static new C2M_DelOtherAdd Load(byte[] UnpackData)
		{
			C2M_DelOtherAdd pSend = new C2M_DelOtherAdd();
			pSend.Unpack(UnpackData);
			return pSend;
		}
		public static new C2M_DelOtherAdd Load(string p)
		{
			C2M_DelOtherAdd pSend = new C2M_DelOtherAdd();
			pSend.Parse(p);
			return pSend;
		}
		/// <summary>
		/// Data ends up holding the base members followed by pUserID and pFriendID, led by the ID
		/// when packID is true.
		/// </summary>
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID) packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_string(pUserID);
			packer.Pack_string(pFriendID);
		}
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker packer = new BinaryUnpacker(UnpackData);
			if(unpackID) ID = (ProtocolID)packer.GetU32();
			UnpackMembers(ref packer);
			UnpackedIndex = packer.Index;
		}
		/// <summary>
		/// Reads user ID then friend ID; this order has to stay aligned with PackMembers above.
		/// </summary>
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			pUserID = Unpacker.Get_string();
			pFriendID = Unpacker.Get_string();
		}
		/// <summary>
		/// Example: with base text "3", pUserID "a" and pFriendID "b" this returns "{3},a,b,".
		/// </summary>
		public override string DefaultToString()
		{
			string s = base.DefaultToString();
			if(s!="") s = "{" + s + "},";
			s = s + pUserID + ",";
			s = s + pFriendID + ",";
			return s;
		}
		/// <summary>
		/// Brace prefix handling is the same as in the other classes; the two IDs are then read
		/// user first.
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			if(p=="") return true;
			if(p[0] == '{')
			{
				string temp = p.Substring(1);
				if(base.DefaultParse(ref temp))
				{
					int pos = temp.IndexOf("},");
					if(pos>=0) p = temp.Substring(pos+2);
				}
			}
			if(!ParseString(ref p, ref pUserID)) return false;
			if(!ParseString(ref p, ref pFriendID)) return false;
			return true;
		}
	}
}
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// M2C_DelOtherAdd 的摘要说明。
	/// </summary>
	public class M2C_DelOtherAdd:ProtocolBase
	 {
		/// <summary>
		/// Single field, packed and printed alone after the base members.
		/// </summary>
		public string pFriendID = "";
		public M2C_DelOtherAdd()
		{
			ID = ProtocolID.M2C_DelOtherAdd;
		}
		public static new M2C_DelOtherAdd Load(byte[] UnpackData)
		{
			M2C_DelOtherAdd pSend = new M2C_DelOtherAdd();
			pSend.Unpack(UnpackData);
			return pSend;
		}
		public static new M2C_DelOtherAdd Load(string p)
		{
			M2C_DelOtherAdd pSend = new M2C_DelOtherAdd();
			pSend.Parse(p);
			return pSend;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID) packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			// The only member written after the base members, so the buffer is the base members
			// plus one string.
			packer.Pack_string(pFriendID);
		}
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker packer = new BinaryUnpacker(UnpackData);
			if(unpackID) ID = (ProtocolID)packer.GetU32();
			UnpackMembers(ref packer);
			UnpackedIndex = packer.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			pFriendID = Unpacker.Get_string();
		}
		public override string DefaultToString()
		{
			string s = base.DefaultToString();
			if(s!="") s = "{" + s + "},";
			// With empty base text and pFriendID "b" the output is "b,".
			s = s + pFriendID + ",";
			return s;
		}
		public override bool DefaultParse(ref string p)
		{
			if(p=="") return true;
			if(p[0] == '{')
			{
				string temp = p.Substring(1);
				if(base.DefaultParse(ref temp))
				{
					int pos = temp.IndexOf("},");
					if(pos>=0) p = temp.Substring(pos+2);
				}
			}
			if(!ParseString(ref p, ref pFriendID)) return false;
			return true;
		}
	}
}
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// M2A_DelOtherAdd 的摘要说明。
	/// </summary>
	public class M2A_DelOtherAdd:ProtocolBase
	 {
		/// <summary>
		/// Unlike M2A_DelFriend, this server message keeps the user-then-friend order in all four
		/// conversions.
		/// </summary>
		public string pUserID = "";
		public string pFriendID = "";
		public M2A_DelOtherAdd()
		{
			ID = ProtocolID.M2A_DelOtherAdd;
		}
		public static new M2A_DelOtherAdd Load(byte[] UnpackData)
		{
			M2A_DelOtherAdd pSend = new M2A_DelOtherAdd();
			pSend.Unpack(UnpackData);
			return pSend;
		}
		public static new M2A_DelOtherAdd Load(string p)
		{
			M2A_DelOtherAdd pSend = new M2A_DelOtherAdd();
			pSend.Parse(p);
			return pSend;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID) packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			// User ID is packed before friend ID, matching UnpackMembers and DefaultParse below.
			packer.Pack_string(pUserID);
			packer.Pack_string(pFriendID);
		}
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker packer = new BinaryUnpacker(UnpackData);
			if(unpackID) ID = (ProtocolID)packer.GetU32();
			UnpackMembers(ref packer);
			UnpackedIndex = packer.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			pUserID = Unpacker.Get_string();
			pFriendID = Unpacker.Get_string();
		}
		public override string DefaultToString()
		{
			string s = base.DefaultToString();
			if(s!="") s = "{" + s + "},";
			s = s + pUserID + ",";
			s = s + pFriendID + ",";
			return s;
		}
		public override bool DefaultParse(ref string p)
		{
			if(p=="") return true;
			if(p[0] == '{')
			{
				string temp = p.Substring(1);
				if(base.DefaultParse(ref temp))
				{
					int pos = temp.IndexOf("},");
					if(pos>=0) p = temp.Substring(pos+2);
				}
			}
			if(!ParseString(ref p, ref pUserID)) return false;
			if(!ParseString(ref p, ref pFriendID)) return false;
			return true;
		}
	}
}
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// A2M_DelOtherAdd 的摘要说明。
	/// </summary>
	public class A2M_DelOtherAdd:ProtocolBase
	 {
		/// <summary>
		/// Same user-then-friend layout as M2A_DelOtherAdd, so their member bytes line up and only
		/// the protocol ID tells them apart.
		/// </summary>
		public string pUserID = "";
		public string pFriendID = "";
		public A2M_DelOtherAdd()
		{
			ID = ProtocolID.A2M_DelOtherAdd;
		}
		public static new A2M_DelOtherAdd Load(byte[] UnpackData)
		{
			A2M_DelOtherAdd pSend = new A2M_DelOtherAdd();
			pSend.Unpack(UnpackData);
			return pSend;
		}
		public static new A2M_DelOtherAdd Load(string p)
		{
			A2M_DelOtherAdd pSend = new A2M_DelOtherAdd();
			pSend.Parse(p);
			return pSend;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID) packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_string(pUserID);
			packer.Pack_string(pFriendID);
		}
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker packer = new BinaryUnpacker(UnpackData);
			if(unpackID) ID = (ProtocolID)packer.GetU32();
			UnpackMembers(ref packer);
			UnpackedIndex = packer.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			// User ID first, then friend ID, as PackMembers wrote them.
			pUserID = Unpacker.Get_string();
			pFriendID = Unpacker.Get_string();
		}
		public override string DefaultToString()
		{
			string s = base.DefaultToString();
			if(s!="") s = "{" + s + "},";
			s = s + pUserID + ",";
			s = s + pFriendID + ",";
			return s;
		}
		public override bool DefaultParse(ref string p)
		{
			if(p=="") return true;
			if(p[0] == '{')
			{
				string temp = p.Substring(1);
				if(base.DefaultParse(ref temp))
				{
					int pos = temp.IndexOf("},");
					if(pos>=0) p = temp.Substring(pos+2);
				}
			}
			// Reads the two IDs user first. A false from the first call returns before pFriendID
			// is touched.
			if(!ParseString(ref p, ref pUserID)) return false;
			if(!ParseString(ref p, ref pFriendID)) return false;
			return true;
		}
	}
}
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// C2M_DelAddFriend 的摘要说明。
	/// </summary>
	public class C2M_DelAddFriend:ProtocolBase
	 {
		/// <summary>
		/// User ID is first in every form, as in the other client-to-server requests in this group.
		/// </summary>
		public string pUserID = "";
		public string pFriendID = "";
		public C2M_DelAddFriend()
		{
			ID = ProtocolID.C2M_DelAddFriend;
		}
		public static new C2M_DelAddFriend Load(byte[] UnpackData)
		{
			C2M_DelAddFriend pSend = new C2M_DelAddFriend();
			pSend.Unpack(UnpackData);
			return pSend;
		}
		public static new C2M_DelAddFriend Load(string p)
		{
			C2M_DelAddFriend pSend = new C2M_DelAddFriend();
			pSend.Parse(p);
			return pSend;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID) packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_string(pUserID);
			packer.Pack_string(pFriendID);
		}
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker packer = new BinaryUnpacker(UnpackData);
			if(unpackID) ID = (ProtocolID)packer.GetU32();
			UnpackMembers(ref packer);
			UnpackedIndex = packer.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			// Reads back user ID then friend ID in pack order.
			pUserID = Unpacker.Get_string();
			pFriendID = Unpacker.Get_string();
		}
		public override string DefaultToString()
		{
			string s = base.DefaultToString();
			if(s!="") s = "{" + s + "},";
			s = s + pUserID + ",";
			s = s + pFriendID + ",";
			return s;
		}
		public override bool DefaultParse(ref string p)
		{
			if(p=="") return true;
			if(p[0] == '{')
			{
				string temp = p.Substring(1);
				if(base.DefaultParse(ref temp))
				{
					int pos = temp.IndexOf("},");
					if(pos>=0) p = temp.Substring(pos+2);
				}
			}
			if(!ParseString(ref p, ref pUserID)) return false;
			if(!ParseString(ref p, ref pFriendID)) return false;
			return true;
		}
	}
}
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// M2C_DelAddFriend 的摘要说明。
	/// </summary>
	public class M2C_DelAddFriend:ProtocolBase
	 {
		/// <summary>
		/// Sole field; the user ID carried by the matching request is not part of this message.
		/// </summary>
		public string pFriendID = "";
		public M2C_DelAddFriend()
		{
			ID = ProtocolID.M2C_DelAddFriend;
		}
		public static new M2C_DelAddFriend Load(byte[] UnpackData)
		{
			M2C_DelAddFriend pSend = new M2C_DelAddFriend();
			pSend.Unpack(UnpackData);
			return pSend;
		}
		public static new M2C_DelAddFriend Load(string p)
		{
			M2C_DelAddFriend pSend = new M2C_DelAddFriend();
			pSend.Parse(p);
			return pSend;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID) packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_string(pFriendID);
		}
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker packer = new BinaryUnpacker(UnpackData);
			if(unpackID) ID = (ProtocolID)packer.GetU32();
			UnpackMembers(ref packer);
			UnpackedIndex = packer.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			pFriendID = Unpacker.Get_string();
		}
		public override string DefaultToString()
		{
			string s = base.DefaultToString();
			if(s!="") s = "{" + s + "},";
			// Empty base text and pFriendID "f9" give "f9,".
			s = s + pFriendID + ",";
			return s;
		}
		public override bool DefaultParse(ref string p)
		{
			if(p=="") return true;
			if(p[0] == '{')
			{
				string temp = p.Substring(1);
				if(base.DefaultParse(ref temp))
				{
					int pos = temp.IndexOf("},");
					if(pos>=0) p = temp.Substring(pos+2);
				}
			}
			if(!ParseString(ref p, ref pFriendID)) return false;
			return true;
		}
	}
}
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// M2A_DelAddFriend 的摘要说明。
	/// </summary>
	public class M2A_DelAddFriend:ProtocolBase
	 {
		/// <summary>
		/// User ID leads in all four conversions, matching C2M_DelAddFriend.
		/// </summary>
		public string pUserID = "";
		public string pFriendID = "";
		public M2A_DelAddFriend()
		{
			ID = ProtocolID.M2A_DelAddFriend;
		}
		public static new M2A_DelAddFriend Load(byte[] UnpackData)
		{
			M2A_DelAddFriend pSend = new M2A_DelAddFriend();
			pSend.Unpack(UnpackData);
			return pSend;
		}
		public static new M2A_DelAddFriend Load(string p)
		{
			M2A_DelAddFriend pSend = new M2A_DelAddFriend();
			pSend.Parse(p);
			return pSend;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID) packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_string(pUserID);
			packer.Pack_string(pFriendID);
		}
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker packer = new BinaryUnpacker(UnpackData);
			if(unpackID) ID = (ProtocolID)packer.GetU32();
			UnpackMembers(ref packer);
			UnpackedIndex = packer.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			pUserID = Unpacker.Get_string();
			pFriendID = Unpacker.Get_string();
		}
		public override string DefaultToString()
		{
			string s = base.DefaultToString();
			if(s!="") s = "{" + s + "},";
			s = s + pUserID + ",";
			s = s + pFriendID + ",";
			return s;
		}
		public override bool DefaultParse(ref string p)
		{
			if(p=="") return true;
			if(p[0] == '{')
			{
				string temp = p.Substring(1);
				if(base.DefaultParse(ref temp))
				{
					int pos = temp.IndexOf("},");
					if(pos>=0) p = temp.Substring(pos+2);
				}
			}
			// User ID is parsed before friend ID; the first failure ends the parse with false.
			if(!ParseString(ref p, ref pUserID)) return false;
			if(!ParseString(ref p, ref pFriendID)) return false;
			return true;
		}
	}
}
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// A2M_DelAddFriend 的摘要说明。
	/// </summary>
	public class A2M_DelAddFriend:ProtocolBase
	 {
		/// <summary>
		/// Same two-string, user-first layout as M2A_DelAddFriend; only the protocol ID differs in
		/// packed output.
		/// </summary>
		public string pUserID = "";
		public string pFriendID = "";
		public A2M_DelAddFriend()
		{
			ID = ProtocolID.A2M_DelAddFriend;
		}
		public static new A2M_DelAddFriend Load(byte[] UnpackData)
		{
			A2M_DelAddFriend pSend = new A2M_DelAddFriend();
			pSend.Unpack(UnpackData);
			return pSend;
		}
		public static new A2M_DelAddFriend Load(string p)
		{
			A2M_DelAddFriend pSend = new A2M_DelAddFriend();
			pSend.Parse(p);
			return pSend;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID) packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_string(pUserID);
			packer.Pack_string(pFriendID);
		}
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker packer = new BinaryUnpacker(UnpackData);
			if(unpackID) ID = (ProtocolID)packer.GetU32();
			UnpackMembers(ref packer);
			UnpackedIndex = packer.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			// Read order matches PackMembers: user ID, then friend ID.
			pUserID = Unpacker.Get_string();
			pFriendID = Unpacker.Get_string();
		}
		public override string DefaultToString()
		{
			string s = base.DefaultToString();
			if(s!="") s = "{" + s + "},";
			s = s + pUserID + ",";
			s = s + pFriendID + ",";
			return s;
		}
		public override bool DefaultParse(ref string p)
		{
			if(p=="") return true;
			if(p[0] == '{')
			{
				string temp = p.Substring(1);
				if(base.DefaultParse(ref temp))
				{
					int pos = temp.IndexOf("},");
					if(pos>=0) p = temp.Substring(pos+2);
				}
			}
			if(!ParseString(ref p, ref pUserID)) return false;
			if(!ParseString(ref p, ref pFriendID)) return false;
			return true;
		}
	}
}
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// M2C_UpdateFriendData 的摘要说明。
	/// </summary>
	public class M2C_UpdateFriendData:ProtocolBase
	 {
		/// <summary>
		/// Starts as a zero-length array, so packing and printing have an array to work on before
		/// any data is assigned. UnpackMembers and DefaultParse replace it with a new array.
		/// </summary>
		public Protocols.GameClient.GameServer.DB_FRIEND_DATA[] FriendDataS = new Protocols.GameClient.GameServer.DB_FRIEND_DATA[0];
		/// <summary>
		/// Holds the same element type as CheckAddDataS, so only its position in the pack, unpack,
		/// print and parse sequences tells the two apart. Reordering any one of those steps would
		/// exchange their contents without an error.
		/// </summary>
		public Protocols.GameClient.GameServer.M2C_DB_CHECKFRIEND_DATA[] CheckDataS = new Protocols.GameClient.GameServer.M2C_DB_CHECKFRIEND_DATA[0];
		public Protocols.GameClient.GameServer.M2C_DB_CHECKFRIEND_DATA[] CheckAddDataS = new Protocols.GameClient.GameServer.M2C_DB_CHECKFRIEND_DATA[0];
		public M2C_UpdateFriendData()
		{
			ID = ProtocolID.M2C_UpdateFriendData;
		}
		public static new M2C_UpdateFriendData Load(byte[] UnpackData)
		{
			M2C_UpdateFriendData pSend = new M2C_UpdateFriendData();
			pSend.Unpack(UnpackData);
			return pSend;
		}
		public static new M2C_UpdateFriendData Load(string p)
		{
			M2C_UpdateFriendData pSend = new M2C_UpdateFriendData();
			pSend.Parse(p);
			return pSend;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID) packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		/// <summary>
		/// The three arrays are written after the base members in declaration order. How each array
		/// is encoded is left to PackArray.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.PackArray(FriendDataS);
			packer.PackArray(CheckDataS);
			packer.PackArray(CheckAddDataS);
		}
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker packer = new BinaryUnpacker(UnpackData);
			if(unpackID) ID = (ProtocolID)packer.GetU32();
			UnpackMembers(ref packer);
			UnpackedIndex = packer.Index;
		}
		/// <summary>
		/// Each GetArray_ProtocolBase call names the element type to build, and that type has to
		/// match what was packed at the same position.
		/// </summary>
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			FriendDataS = Unpacker.GetArray_ProtocolBase<DB_FRIEND_DATA>();
			CheckDataS = Unpacker.GetArray_ProtocolBase<M2C_DB_CHECKFRIEND_DATA>();
			CheckAddDataS = Unpacker.GetArray_ProtocolBase<M2C_DB_CHECKFRIEND_DATA>();
		}
		/// <summary>
		/// ArrayToString renders each array, and the three results are separated and ended by
		/// commas like plain fields.
		/// </summary>
		public override string DefaultToString()
		{
			string s = base.DefaultToString();
			if(s!="") s = "{" + s + "},";
			s = s + ArrayToString(FriendDataS) + ",";
			s = s + ArrayToString(CheckDataS) + ",";
			s = s + ArrayToString(CheckAddDataS) + ",";
			return s;
		}
		public override bool DefaultParse(ref string p)
		{
			if(p=="") return true;
			if(p[0] == '{')
			{
				string temp = p.Substring(1);
				if(base.DefaultParse(ref temp))
				{
					int pos = temp.IndexOf("},");
					if(pos>=0) p = temp.Substring(pos+2);
				}
			}
			// Because the array argument is out, each ParseArray call assigns its field even when
			// it returns false. A failed parse therefore replaces that array instead of keeping
			// the earlier one, while arrays after it keep their values.
			if(!ParseArray<DB_FRIEND_DATA>(ref p, out FriendDataS)) return false;
			if(!ParseArray<M2C_DB_CHECKFRIEND_DATA>(ref p, out CheckDataS)) return false;
			if(!ParseArray<M2C_DB_CHECKFRIEND_DATA>(ref p, out CheckAddDataS)) return false;
			return true;
		}
	}
}
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// C2M_UpdateFriendNumber 的摘要说明。
	/// </summary>
	public class C2M_UpdateFriendNumber:ProtocolBase
	 {
		/// <summary>
		/// Signed 64-bit value with no initialiser, so it is 0 until assigned or unpacked.
		/// </summary>
		public Int64 lFriendNumber;
		public C2M_UpdateFriendNumber()
		{
			ID = ProtocolID.C2M_UpdateFriendNumber;
		}
		public static new C2M_UpdateFriendNumber Load(byte[] UnpackData)
		{
			C2M_UpdateFriendNumber pSend = new C2M_UpdateFriendNumber();
			pSend.Unpack(UnpackData);
			return pSend;
		}
		public static new C2M_UpdateFriendNumber Load(string p)
		{
			C2M_UpdateFriendNumber pSend = new C2M_UpdateFriendNumber();
			pSend.Parse(p);
			return pSend;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID) packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			// Written with Pack_int64 and read back with Get_int64, so both sides use the same
			// 64-bit encoding.
			packer.Pack_int64(lFriendNumber);
		}
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker packer = new BinaryUnpacker(UnpackData);
			if(unpackID) ID = (ProtocolID)packer.GetU32();
			UnpackMembers(ref packer);
			UnpackedIndex = packer.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			lFriendNumber = Unpacker.Get_int64();
		}
		public override string DefaultToString()
		{
			string s = base.DefaultToString();
			if(s!="") s = "{" + s + "},";
			// The number is printed in lowercase hexadecimal without a prefix: 255 becomes "ff"
			// and -1 becomes "ffffffffffffffff". A base text of "7" with value 255 gives
			// "{7},ff,".
			s = s + lFriendNumber.ToString("x") + ",";
			return s;
		}
		public override bool DefaultParse(ref string p)
		{
			if(p=="") return true;
			if(p[0] == '{')
			{
				string temp = p.Substring(1);
				if(base.DefaultParse(ref temp))
				{
					int pos = temp.IndexOf("},");
					if(pos>=0) p = temp.Substring(pos+2);
				}
			}
			// ParseLong writes straight into lFriendNumber through ref. The text form round-trips
			// only if ParseLong reads the hexadecimal form that DefaultToString produces.
			if(!ParseLong(ref p, ref lFriendNumber)) return false;
			return true;
		}
	}
}
