/*
 * Carries a tower battle summary, made up of a name string and a nested DB_TOWER_BOSS_DATA record.
 * It converts these to and from binary and text in that order, and the Load overloads create an
 * instance and fill it from either form.
 */
using System;
using TELRELIN.Network.Protocols;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class TowerBattleInfo : ProtocolBase
	{
		/// <summary>
		/// The name starts as an empty string and the boss record as a new object, so a fresh
		/// instance has values for both fields to pack or print.
		/// </summary>
		public string stMVPName = "";
		public DB_TOWER_BOSS_DATA dbTowerBossData = new DB_TOWER_BOSS_DATA();
		public TowerBattleInfo()
		{
			ID = ProtocolID.TowerBattleInfo;
		}
		public static TowerBattleInfo Load(byte[] UnpackData)
		{
			TowerBattleInfo pc_temp = new TowerBattleInfo();
			pc_temp.Unpack(UnpackData);
			return pc_temp;
		}
		public static TowerBattleInfo Load(string p)
		{
			TowerBattleInfo pc_temp = new TowerBattleInfo();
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
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_string(stMVPName);
			// UnpackMembers gives the same false flag to GetProtocolBase, and the two must stay
			// matched.
			packer.PackProtocolBase((ProtocolBase)dbTowerBossData,false);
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
			stMVPName = Unpacker.Get_string();
			dbTowerBossData = Unpacker.GetProtocolBase<DB_TOWER_BOSS_DATA>(false);
		}
		public override string DefaultToString()
		{
			string s_temp = base.DefaultToString();
			if(s_temp!="") s_temp="{" + s_temp + "},";
			// Unlike numeric fields elsewhere, the name is written as-is rather than in hex,
			// followed by a comma, and the boss record follows inside braces.
			s_temp += stMVPName + ",";
			s_temp += "{" + dbTowerBossData.ToString() + "},";
			return s_temp;
		}
		/// <summary>
		/// Empty input succeeds with the fields unchanged. Otherwise, after any braced base block,
		/// the name is read first and then the braced boss record.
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
			if(!ProtocolBase.ParseString(ref p, ref stMVPName)) return false;
			if(!ProtocolBase.ParseProtocol<DB_TOWER_BOSS_DATA>(ref p, out dbTowerBossData)) return false;
			return true;
		}
	}
}
