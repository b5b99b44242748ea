/*
 * Carries two arrays, DB_COC_DATA records and DB_COMMODITY_DATA entries, and moves them between
 * binary and text forms. Both arrays go out after the base members, records first, and
 * UnpackMembers and DefaultParse read them back in that order. Nothing here relates the two arrays
 * or requires them to have equal lengths.
 */
using System;
using TELRELIN.Network;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class M2C_SetCocData:ProtocolBase
	{
		/// <summary>
		/// Both fields start as empty arrays, so neither is null on a fresh instance.
		/// </summary>
		public DB_COC_DATA[] dbCocDatas = new DB_COC_DATA[0];
		public DB_COMMODITY_DATA[] dbCommodityDatas = new DB_COMMODITY_DATA[0];
		public M2C_SetCocData()
		{
			ID=ProtocolID.M2C_SetCocData;
		}
		public static M2C_SetCocData Load(byte[] UnpackData)
		{
			M2C_SetCocData result = new M2C_SetCocData();
			result.Unpack(UnpackData);
			return result;
		}

		public static M2C_SetCocData Load(string p)
		{
			M2C_SetCocData result = new M2C_SetCocData();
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
			packer.PackArray(dbCocDatas);
			packer.PackArray(dbCommodityDatas);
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
			dbCocDatas = Unpacker.GetArray_ProtocolBase<DB_COC_DATA>();
			dbCommodityDatas = Unpacker.GetArray_ProtocolBase<DB_COMMODITY_DATA>();
		}

		public override string DefaultToString()
		{
			string result = base.DefaultToString();
			if(result != "")
				result = "{" + result+"},";
			// The record array is printed before the commodity array, matching the binary order,
			// and each is followed by a comma.
			result += ArrayToString(dbCocDatas) + ",";
			result += ArrayToString(dbCommodityDatas) + ",";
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
			if(!ParseArray<DB_COC_DATA>(ref p,out dbCocDatas))
					return false; 
			// The commodity array is read only after the record array parses, because a failure on
			// the first returns false before the second is reached.
			if(!ParseArray<DB_COMMODITY_DATA>(ref p,out dbCommodityDatas))
					return false; 
			return true;
		}
	}
}
