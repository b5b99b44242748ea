/*
 * Carries four strings and the IsAgree flag after the base fields, in binary and as
 * comma-terminated text. M2A_CheckAdd embeds a whole instance of this type, so any change to its
 * field order changes that message's layout too.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class C2M_CheckAdd : ProtocolBase
	{

		public string UserID = "";
		public string UserName = "";
		public string FriendID = "";
		public string FriendName = "";
		public bool IsAgree = false;
		public C2M_CheckAdd()
		{
			ID = ProtocolID.C2M_CheckAdd;
		}

		public static C2M_CheckAdd Load(byte[] UnpackData)
		{
			C2M_CheckAdd p = new C2M_CheckAdd();
			p.Unpack(UnpackData);
			return p;
		}
		public static C2M_CheckAdd Load(string p)
		{
			C2M_CheckAdd protocol = new C2M_CheckAdd();
			protocol.Parse(p);
			return protocol;
		}

		override public void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID)
				packer.PackU32((UInt32)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}

		override public void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);

			// Four strings, then one boolean, in the same order that UnpackMembers,
			// DefaultToString and DefaultParse use.
			packer.Pack_string(UserID);
			packer.Pack_string(UserName);
			packer.Pack_string(FriendID);
			packer.Pack_string(FriendName);
			packer.Pack_boolean(IsAgree);
		}

		override public void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)
				ID = (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			// Records where reading stopped, which is just after the IsAgree flag.
			UnpackedIndex = unpacker.Index;
		}

		override public void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);

			UserID = Unpacker.Get_string();
			UserName = Unpacker.Get_string();
			FriendID = Unpacker.Get_string();
			FriendName = Unpacker.Get_string();
			IsAgree = Unpacker.Get_boolean();
		}

		/// <summary>
		/// IsAgree is written as "1," or "0,"; with empty base text, ids "a" and "b", names "n1"
		/// and "n2" and IsAgree true, the result is "a,n1,b,n2,1,".
		/// </summary>
		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != "")
                str = "{" + str + "},";
			str += UserID + ",";
			str += UserName + ",";
			str += FriendID + ",";
			str += FriendName + ",";
			str += IsAgree ? "1," : "0,";
			return str;
		}

		public override bool DefaultParse(ref string p)
		{
			if (p == "")
				return true;
			if (p[0] == '{')
			{
				string p1 = p.Substring(1);
				if (base.DefaultParse(ref p1))
				{
					int index = p1.IndexOf("},");
					if (index >= 0)
						p = p1.Substring(index + 2);
				}
			}

			// Each helper strips its field from the front of p, so reordering these calls misreads
			// every later field.
			if (!ParseString(ref p, ref UserID))
				return false;
			if (!ParseString(ref p, ref UserName))
				return false;
			if (!ParseString(ref p, ref FriendID))
				return false;
			if (!ParseString(ref p, ref FriendName))
				return false;
			if (!ParseBool(ref p, ref IsAgree))
				return false;
			return true;
		}
	}
}
