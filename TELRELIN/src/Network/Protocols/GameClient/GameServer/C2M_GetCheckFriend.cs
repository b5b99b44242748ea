/*
 * Declares no fields of its own. Its binary form is the optional 32-bit ID plus whatever the base
 * class packs, and its text form is only the base text, if there is any.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class C2M_GetCheckFriend : ProtocolBase
	{
		public C2M_GetCheckFriend()
		{
			ID = ProtocolID.C2M_GetCheckFriend;
		}

		public static C2M_GetCheckFriend Load(byte[] UnpackData)
		{
			C2M_GetCheckFriend p = new C2M_GetCheckFriend();
			p.Unpack(UnpackData);
			return p;
		}
		public static C2M_GetCheckFriend Load(string p)
		{
			C2M_GetCheckFriend protocol = new C2M_GetCheckFriend();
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
			// Nothing is added after the base, so the buffer from DefaultPack(false) holds only
			// base fields.
			base.PackMembers(ref packer);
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
		}

		public override string DefaultToString()
		{
			// Returns "" when the base text is empty, and "{base}," otherwise.
			string str = base.DefaultToString();
			if (str != "")
                str = "{" + str + "},";
			return str;
		}

		/// <summary>
		/// Returns true on empty input and also after the brace step, whether or not the base text
		/// parsed.
		/// </summary>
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

			return true;
		}
	}
}
