/*
 * Carries an accountID, an int price and an unsigned commodityXID. PackMembers writes them after
 * the base members in that order, and UnpackMembers reads them back the same way. The text form
 * lists the three values in lowercase hex, each followed by a comma. DefaultParse reads them back
 * in that order and stops at the first value it cannot parse.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class M2A_DeductGuildCurrency:ProtocolBase
	{
		public long accountID;
		public int price;
		public uint commodityXID;
		public M2A_DeductGuildCurrency()
		{
			ID=ProtocolID.M2A_DeductGuildCurrency;
		}
		public static M2A_DeductGuildCurrency Load(byte[] UnpackData)
		{
			M2A_DeductGuildCurrency result = new M2A_DeductGuildCurrency();
			result.Unpack(UnpackData);
			return result;
		}

		public static M2A_DeductGuildCurrency Load(string p)
		{
			M2A_DeductGuildCurrency result = new M2A_DeductGuildCurrency();
			result.Parse(p);
			return result;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID)
				packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_int64(accountID);
			packer.Pack_int32(price);
			packer.Pack_uint32(commodityXID);
		}
		
		public override void DefaultUnpack(byte[] UnpackData,bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if(unpackID)
				ID = (ProtocolID)Unpacker.GetU32();
			UnpackMembers(ref Unpacker);
			UnpackedIndex = Unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			accountID = Unpacker.Get_int64();
			price = Unpacker.Get_int32();
			commodityXID = Unpacker.Get_uint32();
		}

		public override string DefaultToString()
		{
			string result = base.DefaultToString();
			if(result != "")
				result = "{" + result+"},";
			result += accountID.ToString("x") + ",";
			// price is signed, so a negative value prints in two's complement hex: -1 gives
			// "ffffffff,", while 300 gives "12c,".
			result += price.ToString("x") + ",";
			result += commodityXID.ToString("x") + ",";
			return result;
		}

		public override bool DefaultParse(ref string p)
		{
			if(p == "")
				return true;
			if(p[0]=='{')
			{
				string ps = p.Substring(1);
				if(base.DefaultParse(ref ps))
				{
					int index = ps.IndexOf("},");
					if(index >= 0)
						p = ps.Substring(index + 2);
				}
			}
			if(!ParseLong(ref p,ref accountID))
					return false; 
			// The price sits between the two IDs in the text, so ParseInt reads the second
			// comma-separated value after any base section. Failure there leaves commodityXID
			// unread.
			if(!ParseInt(ref p,ref price))
					return false; 
			if(!ParseUInt(ref p,ref commodityXID))
					return false; 
			return true;
		}
	}
}
