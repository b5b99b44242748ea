/*
 * Carries pUserID, pFriendID and a one-byte cPos after the base fields, in binary and as text. It
 * repeats A2M_FriendBeatMonster's two strings and adds the byte at the end.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class M2A_FriendBeatMonster : ProtocolBase
	{

		public string pUserID = "";
		public string pFriendID = "";
		/// <summary>
		/// Holds 0 to 255 and defaults to 0.
		/// </summary>
		public byte cPos = 0;
		public M2A_FriendBeatMonster()
		{
			ID = ProtocolID.M2A_FriendBeatMonster;
		}

		public static M2A_FriendBeatMonster Load(byte[] UnpackData)
		{
			M2A_FriendBeatMonster p = new M2A_FriendBeatMonster();
			p.Unpack(UnpackData);
			return p;
		}
		public static M2A_FriendBeatMonster Load(string p)
		{
			M2A_FriendBeatMonster protocol = new M2A_FriendBeatMonster();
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

			packer.Pack_string(pUserID);
			packer.Pack_string(pFriendID);
			// The byte comes last, after both strings, and Get_byte reads it at the same point.
			packer.Pack_byte(cPos);
		}

		/// <summary>
		/// Reading must use the same ID flag that packing used.
		/// </summary>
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

			pUserID = Unpacker.Get_string();
			pFriendID = Unpacker.Get_string();
			cPos = Unpacker.Get_byte();
		}

		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != "")
                str = "{" + str + "},";
			str += pUserID + ",";
			str += pFriendID + ",";
			// Printed as lowercase hex with no padding, so 12 becomes "c," and 255 becomes "ff,".
			str += cPos.ToString("x") + ",";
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

			if (!ParseString(ref p, ref pUserID))
				return false;
			if (!ParseString(ref p, ref pFriendID))
				return false;
			// A failure here leaves both strings already updated from p.
			if (!ParseByte(ref p, ref cPos))
				return false;
			return true;
		}
	}
}
