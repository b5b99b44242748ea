/*
 * Carries a client's end-of-battle report and converts it to and from binary and text. It holds
 * the winning side, the heroes and support hero data, the map and random seed, and the sequence of
 * BattleResultAuthData steps. It also holds timing and survival counts, hero and equipment records
 * with skill byte arrays, the battle type, and boss and other-player fields. The packing order
 * starts with isLeftWin before BattleHeroS, which differs from declaration order. DefaultToString
 * and DefaultParse follow that packing order too, and the Load overloads fill a fresh instance
 * from either form.
 */
using System;
using TELRELIN.Network.Protocols;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class C2M_BattleEnd : ProtocolBase
	{
		public long[] BattleHeroS = new long[0];
		public bool isLeftWin;
		/// <summary>
		/// Unlike the arrays, this single record starts as an object, so a fresh instance already
		/// has a support hero to pack and print.
		/// </summary>
		public DB_HERO_DATA SupportDBHero = new DB_HERO_DATA();
		public DB_EQUIP_DATA[] SupportDBEquips = new DB_EQUIP_DATA[0];
		public int MapDifficulty;
		public uint MapXid;
		public int iRandSeed;
		/// <summary>
		/// These nested step records are part of this message's bytes, so a layout change in
		/// BattleResultAuthData also changes what this message carries.
		/// </summary>
		public BattleResultAuthData[] BattleResultAuthDatas = new BattleResultAuthData[0];
		public int timer;
		public bool isFriendSurviving;
		public int nSurvivalNumber;
		public DB_HERO_DATA[] dbHeroDatas = new DB_HERO_DATA[0];
		public DB_EQUIP_DATA[] dbEquipDatas = new DB_EQUIP_DATA[0];
		public byte[] bHeroSkills = new byte[0];
		public byte[] bEquipSkills = new byte[0];
		public int nRelatedSkillCount;
		public byte cBattleType;
		public long lActivityBossID;
		/// <summary>
		/// Packed, unpacked and parsed as a 32-bit int, sitting between the two 64-bit fields
		/// around it.
		/// </summary>
		public int lActivityBossHP;
		public long lOtherPlayerID;
		public C2M_BattleEnd()
		{
			ID = ProtocolID.C2M_BattleEnd;
		}
		public static C2M_BattleEnd Load(byte[] UnpackData)
		{
			C2M_BattleEnd pc_temp = new C2M_BattleEnd();
			pc_temp.Unpack(UnpackData);
			return pc_temp;
		}
		public static C2M_BattleEnd Load(string p)
		{
			C2M_BattleEnd pc_temp = new C2M_BattleEnd();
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
		/// This write order is the wire layout and differs from declaration order, since isLeftWin
		/// comes before BattleHeroS. UnpackMembers, DefaultToString and DefaultParse all use the
		/// same order, so a new field must go in at the same position in all four.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_boolean(isLeftWin);
			packer.PackArray(BattleHeroS);
			// UnpackMembers passes the same false flag to GetProtocolBase, so the two calls must
			// be changed together.
			packer.PackProtocolBase((ProtocolBase)SupportDBHero,false);
			packer.PackArray(SupportDBEquips);
			packer.Pack_int32(MapDifficulty);
			packer.Pack_uint32(MapXid);
			packer.Pack_int32(iRandSeed);
			packer.PackArray(BattleResultAuthDatas);
			packer.Pack_int32(timer);
			packer.Pack_boolean(isFriendSurviving);
			packer.Pack_int32(nSurvivalNumber);
			packer.PackArray(dbHeroDatas);
			packer.PackArray(dbEquipDatas);
			packer.PackArray(bHeroSkills);
			packer.PackArray(bEquipSkills);
			packer.Pack_int32(nRelatedSkillCount);
			packer.Pack_byte(cBattleType);
			packer.Pack_int64(lActivityBossID);
			packer.Pack_int32(lActivityBossHP);
			packer.Pack_int64(lOtherPlayerID);
		}
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
			UnpackMembers(ref Unpacker);
			// Stores the reader's position after the last field, lOtherPlayerID, has been read.
			UnpackedIndex = Unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			isLeftWin = Unpacker.Get_boolean();
			BattleHeroS = Unpacker.GetArray_int64();
			SupportDBHero = Unpacker.GetProtocolBase<DB_HERO_DATA>(false);
			SupportDBEquips = Unpacker.GetArray_ProtocolBase<DB_EQUIP_DATA>();
			MapDifficulty = Unpacker.Get_int32();
			MapXid = Unpacker.Get_uint32();
			iRandSeed = Unpacker.Get_int32();
			BattleResultAuthDatas = Unpacker.GetArray_ProtocolBase<BattleResultAuthData>();
			timer = Unpacker.Get_int32();
			isFriendSurviving = Unpacker.Get_boolean();
			nSurvivalNumber = Unpacker.Get_int32();
			dbHeroDatas = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
			dbEquipDatas = Unpacker.GetArray_ProtocolBase<DB_EQUIP_DATA>();
			bHeroSkills = Unpacker.GetArray_byte();
			bEquipSkills = Unpacker.GetArray_byte();
			nRelatedSkillCount = Unpacker.Get_int32();
			cBattleType = Unpacker.Get_byte();
			lActivityBossID = Unpacker.Get_int64();
			lActivityBossHP = Unpacker.Get_int32();
			lOtherPlayerID = Unpacker.Get_int64();
		}
		public override string DefaultToString()
		{
			string s_temp = base.DefaultToString();
			if(s_temp!="") s_temp="{" + s_temp + "},";
			s_temp += isLeftWin?"1,":"0,";
			s_temp += ProtocolBase.ArrayToString(BattleHeroS) + ",";
			// The single support hero is wrapped in braces around its own text form, and
			// ParseProtocol reads it back at the matching position in DefaultParse.
			s_temp += "{" + SupportDBHero.ToString() + "},";
			s_temp += ProtocolBase.ArrayToString(SupportDBEquips) + ",";
			s_temp += MapDifficulty.ToString("x") + ",";
			s_temp += MapXid.ToString("x") + ",";
			s_temp += iRandSeed.ToString("x") + ",";
			s_temp += ProtocolBase.ArrayToString(BattleResultAuthDatas) + ",";
			s_temp += timer.ToString("x") + ",";
			s_temp += isFriendSurviving?"1,":"0,";
			s_temp += nSurvivalNumber.ToString("x") + ",";
			s_temp += ProtocolBase.ArrayToString(dbHeroDatas) + ",";
			s_temp += ProtocolBase.ArrayToString(dbEquipDatas) + ",";
			s_temp += ProtocolBase.ArrayToString(bHeroSkills) + ",";
			s_temp += ProtocolBase.ArrayToString(bEquipSkills) + ",";
			s_temp += nRelatedSkillCount.ToString("x") + ",";
			s_temp += cBattleType.ToString("x") + ",";
			s_temp += lActivityBossID.ToString("x") + ",";
			s_temp += lActivityBossHP.ToString("x") + ",";
			s_temp += lOtherPlayerID.ToString("x") + ",";
			return s_temp;
		}
		/// <summary>
		/// Empty input succeeds with the fields unchanged. Otherwise the optional braced base block
		/// is skipped, and fields are read in packing order, starting with isLeftWin written as 1
		/// or 0. The first failing field returns false, and the fields before it stay updated.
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
			if(!ProtocolBase.ParseBool(ref p, ref isLeftWin)) return false;
			if(!ProtocolBase.ParseArray(ref p, out BattleHeroS)) return false;
			if(!ProtocolBase.ParseProtocol<DB_HERO_DATA>(ref p, out SupportDBHero)) return false;
			if(!ProtocolBase.ParseArray<DB_EQUIP_DATA>(ref p, out SupportDBEquips)) return false;
			if(!ProtocolBase.ParseInt(ref p, ref MapDifficulty)) return false;
			if(!ProtocolBase.ParseUInt(ref p, ref MapXid)) return false;
			if(!ProtocolBase.ParseInt(ref p, ref iRandSeed)) return false;
			if(!ProtocolBase.ParseArray<BattleResultAuthData>(ref p, out BattleResultAuthDatas)) return false;
			if(!ProtocolBase.ParseInt(ref p, ref timer)) return false;
			if(!ProtocolBase.ParseBool(ref p, ref isFriendSurviving)) return false;
			if(!ProtocolBase.ParseInt(ref p, ref nSurvivalNumber)) return false;
			if(!ProtocolBase.ParseArray<DB_HERO_DATA>(ref p, out dbHeroDatas)) return false;
			if(!ProtocolBase.ParseArray<DB_EQUIP_DATA>(ref p, out dbEquipDatas)) return false;
			if(!ProtocolBase.ParseArray(ref p, out bHeroSkills)) return false;
			if(!ProtocolBase.ParseArray(ref p, out bEquipSkills)) return false;
			if(!ProtocolBase.ParseInt(ref p, ref nRelatedSkillCount)) return false;
			if(!ProtocolBase.ParseByte(ref p, ref cBattleType)) return false;
			if(!ProtocolBase.ParseLong(ref p, ref lActivityBossID)) return false;
			if(!ProtocolBase.ParseInt(ref p, ref lActivityBossHP)) return false;
			if(!ProtocolBase.ParseLong(ref p, ref lOtherPlayerID)) return false;
			return true;
		}
	}
}
