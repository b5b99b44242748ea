/*
 * Declares no fields, so packing writes the optional ID and the base fields, and unpacking reads
 * only those back.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class C2M_GetFriend : ProtocolBase
	{
		public C2M_GetFriend()
		{
			ID = ProtocolID.C2M_GetFriend;
		}

		public static C2M_GetFriend Load(byte[] UnpackData)
		{
			C2M_GetFriend p = new C2M_GetFriend();
			p.Unpack(UnpackData);
			return p;
		}
		public static C2M_GetFriend Load(string p)
		{
			C2M_GetFriend protocol = new C2M_GetFriend();
			protocol.Parse(p);
			return protocol;
		}

		override public void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			// With packID true, the first value in Data is this type's ProtocolID as a 32-bit
			// unsigned number.
			if (packID)
				packer.PackU32((UInt32)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}

		override public void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
		}

		override public void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)
				ID = (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			// This is the position after the base fields, since nothing else is read.
			UnpackedIndex = unpacker.Index;
		}

		override public void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
		}

		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != "")
                str = "{" + str + "},";
			return str;
		}

		/// <summary>
		/// Always returns true.
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			if (p == "")
				return true;
			// Only the base prefix is consumed here; any text after the "}," is left unread in p.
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
