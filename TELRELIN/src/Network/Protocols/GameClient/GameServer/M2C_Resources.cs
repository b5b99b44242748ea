/*
 * Reports ten numeric fields, each a 32-bit or 64-bit signed integer. PackMembers, UnpackMembers,
 * DefaultToString and DefaultParse each walk the fields in one fixed order. Each field's width
 * must match on both sides, or every later field is misread. The text output is hex throughout.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class M2C_Resources : ProtocolBase
	{
		
		///<summary>
		///level <see cref="int">type of int</see>.
		///</summary>
		public int level;
		///<summary>
		///exp <see cref="long">type of long</see>.
		///</summary>
		public long exp;
		///<summary>
		///iFriendPoint <see cref="int">type of int</see>.
		///</summary>
		public int iFriendPoint;
		///<summary>
		///money <see cref="long">type of long</see>.
		///</summary>
		public long money;
		///<summary>
		///reputation <see cref="long">type of long</see>.
		///</summary>
		public long reputation;
		///<summary>
		///ap <see cref="int">type of int</see>.
		///</summary>
		public int ap;
		///<summary>
		///nBonusap <see cref="int">type of int</see>.
		///</summary>
		public int nBonusap;
		///<summary>
		///lastaptime <see cref="long">type of long</see>.
		///</summary>
		public long lastaptime;
		///<summary>
		///nActivityPoint <see cref="int">type of int</see>.
		///</summary>
		public int nActivityPoint;
		///<summary>
		///lPVPCoin <see cref="long">type of long</see>.
		///</summary>
		public long lPVPCoin;
		public M2C_Resources()
		{
			ID = ProtocolID.M2C_Resources;
		}
		
		public static M2C_Resources Load(byte[] UnpackData)
		{
			M2C_Resources data = new M2C_Resources();
			data.Unpack(UnpackData);
			return data;
		}
		
		public static M2C_Resources Load(string p)
		{
			M2C_Resources data = new M2C_Resources();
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
			// level, iFriendPoint, ap, nBonusap and nActivityPoint are 32-bit; exp, money,
			// reputation, lastaptime and lPVPCoin are 64-bit. Changing one Pack_int32 to
			// Pack_int64 here without the matching change in UnpackMembers misaligns every field
			// after it.
			packer.Pack_int32(level);
			packer.Pack_int64(exp);
			packer.Pack_int32(iFriendPoint);
			packer.Pack_int64(money);
			packer.Pack_int64(reputation);
			packer.Pack_int32(ap);
			packer.Pack_int32(nBonusap);
			packer.Pack_int64(lastaptime);
			packer.Pack_int32(nActivityPoint);
			packer.Pack_int64(lPVPCoin);
		}
		
		override public void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if(unpackID)
				ID = (ProtocolID)Unpacker.GetU32();
			
			UnpackMembers(ref Unpacker);
			// Records the reader position after lPVPCoin, the last of the ten fields.
			UnpackedIndex = Unpacker.Index;
		}
		
		override public void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			// Reads the fields in exactly the order and widths that PackMembers writes them.
			level = Unpacker.Get_int32();
			exp = Unpacker.Get_int64();
			iFriendPoint = Unpacker.Get_int32();
			money = Unpacker.Get_int64();
			reputation = Unpacker.Get_int64();
			ap = Unpacker.Get_int32();
			nBonusap = Unpacker.Get_int32();
			lastaptime = Unpacker.Get_int64();
			nActivityPoint = Unpacker.Get_int32();
			lPVPCoin = Unpacker.Get_int64();
		}
		
		override public string DefaultToString()
		{
			String s = base.DefaultToString();
			if(s != "")
				s = "{" + s + "},";
			// Negative values print as two's-complement hex at the full width of the type: a level
			// of -1 gives "ffffffff", and a money value of -1 gives sixteen f's.
			s += level.ToString("x") + ",";
			s += exp.ToString("x") + ",";
			s += iFriendPoint.ToString("x") + ",";
			s += money.ToString("x") + ",";
			s += reputation.ToString("x") + ",";
			s += ap.ToString("x") + ",";
			s += nBonusap.ToString("x") + ",";
			// lastaptime is a long and is printed as a plain hex number, not as a date.
			s += lastaptime.ToString("x") + ",";
			s += nActivityPoint.ToString("x") + ",";
			s += lPVPCoin.ToString("x") + ",";
			return s;
		}
		
		override public bool DefaultParse(ref string p)
		{
			// Empty text is accepted and keeps all ten fields unchanged.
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
			
			// Each step uses ParseInt or ParseLong to match the field's type, in the same sequence
			// as DefaultToString. The first failure returns false and leaves the later fields
			// unchanged.
			if(!ParseInt(ref p, ref level)) return false;
			if(!ParseLong(ref p, ref exp)) return false;
			if(!ParseInt(ref p, ref iFriendPoint)) return false;
			if(!ParseLong(ref p, ref money)) return false;
			if(!ParseLong(ref p, ref reputation)) return false;
			if(!ParseInt(ref p, ref ap)) return false;
			if(!ParseInt(ref p, ref nBonusap)) return false;
			if(!ParseLong(ref p, ref lastaptime)) return false;
			if(!ParseInt(ref p, ref nActivityPoint)) return false;
			if(!ParseLong(ref p, ref lPVPCoin)) return false;
			
			return true;
		}
	}
}
