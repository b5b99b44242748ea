/*
 * Wraps a whole C2M_CheckAdd message together with login_id, EndPointID, Name, InviteID, Level, a
 * Leader hero record and LoginTime. The nested C2M_CheckAdd is packed and unpacked through the
 * ProtocolBase helpers and printed in braces, so its own field order becomes part of this layout.
 * Binary and text forms share a single field order after the base fields.
 */
using System;
using System.Globalization;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class M2A_CheckAdd : ProtocolBase
	{
		public long login_id;
		public ulong EndPointID;
		/// <summary>
		/// Starts as a new instance, so packing or printing works before a received one is
		/// assigned.
		/// </summary>
		public C2M_CheckAdd checkAdd = new C2M_CheckAdd();
		public string Name = "";
		public string InviteID = "";
		/// <summary>
		/// Starts at 1 until it is unpacked, parsed or assigned.
		/// </summary>
		public int Level = 1;
		public DB_HERO_DATA Leader = new DB_HERO_DATA();
		public DateTime LoginTime = DateTime.MinValue;

		public M2A_CheckAdd()
		{
			ID = ProtocolID.M2A_CheckAdd;
		}

		public static M2A_CheckAdd Load(byte[] UnpackData)
		{
			M2A_CheckAdd p = new M2A_CheckAdd();
			p.Unpack(UnpackData);
			return p;
		}
		public static M2A_CheckAdd Load(string p)
		{
			M2A_CheckAdd protocol = new M2A_CheckAdd();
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

			packer.Pack_int64(login_id);
			packer.Pack_uint64(EndPointID);
			// The flag false here matches GetProtocolBase<C2M_CheckAdd>(false) in UnpackMembers,
			// and the two must agree.
			packer.PackProtocolBase(checkAdd, false);
			packer.Pack_string(Name);
			packer.Pack_string(InviteID);
			packer.Pack_int32(Level);
			packer.PackProtocolBase(Leader, false);
			packer.Pack_datetime(LoginTime);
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

			login_id = Unpacker.Get_int64();
			EndPointID = Unpacker.Get_uint64();
			checkAdd = Unpacker.GetProtocolBase<C2M_CheckAdd>(false);
			Name = Unpacker.Get_string();
			InviteID = Unpacker.Get_string();
			Level = Unpacker.Get_int32();
			Leader = Unpacker.GetProtocolBase<DB_HERO_DATA>(false);
			LoginTime = Unpacker.Get_datetime();
		}

		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != "")
                str = "{" + str + "},";
			// Signed and unsigned 64-bit ids are both printed as lowercase hex, so 4096 becomes
			// "1000,".
			str += login_id.ToString("x") + ",";
			str += EndPointID.ToString("x") + ",";
			str += "{" + checkAdd.ToString() + "},";
			str += Name + ",";
			str += InviteID + ",";
			str += Level.ToString("x") + ",";
			str += "{" + Leader.ToString() + "},";
			str += LoginTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
			return str;
		}

		public override bool DefaultParse(ref string p)
		{
			if (p == "")
				return true;
			// Base text is recognised only when p starts with '{', which DefaultToString writes
			// only for non-empty base text.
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

			if (!ParseLong(ref p, ref login_id))
				return false;
			if (!ParseULong(ref p, ref EndPointID))
				return false;
			// checkAdd is replaced by what ParseProtocol returns through out, even when the call
			// fails.
			if (!ParseProtocol<C2M_CheckAdd>(ref p, out checkAdd))
				return false;
			if (!ParseString(ref p, ref Name))
				return false;
			if (!ParseString(ref p, ref InviteID))
				return false;
			if (!ParseInt(ref p, ref Level))
				return false;
			if (!ParseProtocol<DB_HERO_DATA>(ref p, out Leader))
				return false;
			if (!ParseTime(ref p, ref LoginTime))
				return false;
			return true;
		}
	}
}
