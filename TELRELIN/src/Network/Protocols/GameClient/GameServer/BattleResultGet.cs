/*
 * Carries battle rewards and moves them to and from a binary form and a comma-separated text form.
 * The rewards are experience and money amounts plus arrays of hero, item and equipment records.
 * Pack and unpack walk the fields in the same order, the text form follows it too, and the Load
 * overloads create an instance and fill it from either form.
 */
using System;
using TELRELIN.Network.Protocols;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class BattleResultGet : ProtocolBase
	{
		public int nAddExp;
		public int nAddMoney;
		/// <summary>
		/// The arrays start empty rather than null, so a fresh instance holds zero records in each
		/// list.
		/// </summary>
		public DB_HERO_DATA[] HeroDatas = new DB_HERO_DATA[0];
		public DB_ITEM_DATA[] ItemDatas = new DB_ITEM_DATA[0];
		public DB_EQUIP_DATA[] EquipDatas = new DB_EQUIP_DATA[0];
		public BattleResultGet()
		{
			ID = ProtocolID.BattleResultGet;
		}
		public static BattleResultGet Load(byte[] UnpackData)
		{
			BattleResultGet pc_temp = new BattleResultGet();
			pc_temp.Unpack(UnpackData);
			return pc_temp;
		}
		public static BattleResultGet Load(string p)
		{
			BattleResultGet pc_temp = new BattleResultGet();
			pc_temp.Parse(p);
			return pc_temp;
		}
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		/// <summary>
		/// The two ints come first, then the three arrays in hero, item, equip order, and
		/// UnpackMembers must keep exactly this order.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_int32(nAddExp);
			packer.Pack_int32(nAddMoney);
			packer.PackArray(HeroDatas);
			packer.PackArray(ItemDatas);
			packer.PackArray(EquipDatas);
		}
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
			UnpackMembers(ref Unpacker);
			UnpackedIndex = Unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			nAddExp = Unpacker.Get_int32();
			nAddMoney = Unpacker.Get_int32();
			// Each array field is replaced by the array the reader returns, not filled in place,
			// so any earlier reference to the old array no longer matches the field.
			HeroDatas = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
			ItemDatas = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
			EquipDatas = Unpacker.GetArray_ProtocolBase<DB_EQUIP_DATA>();
		}
		public override string DefaultToString()
		{
			string s_temp = base.DefaultToString();
			if(s_temp!="") s_temp="{" + s_temp + "},";
			// Both ints are written as lowercase hex, so an nAddExp of 250 becomes "fa,".
			s_temp += nAddExp.ToString("x") + ",";
			s_temp += nAddMoney.ToString("x") + ",";
			s_temp += ProtocolBase.ArrayToString(HeroDatas) + ",";
			s_temp += ProtocolBase.ArrayToString(ItemDatas) + ",";
			s_temp += ProtocolBase.ArrayToString(EquipDatas) + ",";
			return s_temp;
		}
		/// <summary>
		/// Empty input succeeds without touching the fields. Otherwise the optional braced base
		/// block is skipped, and the two hex ints and three arrays are read in ToString order,
		/// stopping with false at the first one that fails.
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			if(p=="") return true;
			if(p[0] == '{') {
				string stemp_0 = p.Substring(1);
				if(base.DefaultParse(ref stemp_0)) {
					int index = stemp_0.IndexOf("},");
					if(index >= 0) p = stemp_0.Substring(index + 2);
				}
			}
			if(!ProtocolBase.ParseInt(ref p, ref nAddExp)) return false;
			if(!ProtocolBase.ParseInt(ref p, ref nAddMoney)) return false;
			if(!ProtocolBase.ParseArray<DB_HERO_DATA>(ref p, out HeroDatas)) return false;
			if(!ProtocolBase.ParseArray<DB_ITEM_DATA>(ref p, out ItemDatas)) return false;
			if(!ProtocolBase.ParseArray<DB_EQUIP_DATA>(ref p, out EquipDatas)) return false;
			return true;
		}
	}
}
