/*
 * Carries a Friend record and the IsAgree and IsAdd flags after the base fields. These three
 * appear in the same relative order among A2M_CheckAdd's fields. Binary and text forms both use
 * the order Friend, IsAgree, IsAdd.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class M2C_CheckAdd : ProtocolBase
	{
		/// <summary>
		/// Initialised to an empty record, so a new message packs and prints without assigning it.
		/// </summary>
		public DB_FRIEND_DATA Friend = new DB_FRIEND_DATA();
		public bool IsAgree = false;
		public bool IsAdd = false;

		public M2C_CheckAdd()
		{
			ID = ProtocolID.M2C_CheckAdd;
		}

		public static M2C_CheckAdd Load(byte[] UnpackData)
		{
			M2C_CheckAdd p = new M2C_CheckAdd();
			p.Unpack(UnpackData);
			return p;
		}
		public static M2C_CheckAdd Load(string p)
		{
			M2C_CheckAdd protocol = new M2C_CheckAdd();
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

			// The nested record goes first, packed with flag false to pair with
			// GetProtocolBase<DB_FRIEND_DATA>(false).
			packer.PackProtocolBase(Friend, false);
			packer.Pack_boolean(IsAgree);
			packer.Pack_boolean(IsAdd);
		}

		override public void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)
				ID = (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			UnpackedIndex = unpacker.Index;
		}

		override public void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);

			Friend = Unpacker.GetProtocolBase<DB_FRIEND_DATA>(false);
			IsAgree = Unpacker.Get_boolean();
			IsAdd = Unpacker.Get_boolean();
		}

		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != "")
                str = "{" + str + "},";
			// Friend's own text sits inside braces, followed by the flags; IsAgree true and IsAdd
			// true end the string with "1,1,".
			str += "{" + Friend.ToString() + "},";
			str += IsAgree ? "1," : "0,";
			str += IsAdd ? "1," : "0,";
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

			// Friend is replaced through out even if parsing it fails, and the flags are read only
			// after it succeeds.
			if (!ParseProtocol<DB_FRIEND_DATA>(ref p, out Friend))
				return false;
			if (!ParseBool(ref p, ref IsAgree))
				return false;
			if (!ParseBool(ref p, ref IsAdd))
				return false;
			return true;
		}
	}
}
