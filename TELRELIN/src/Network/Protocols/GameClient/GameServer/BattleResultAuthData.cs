/*
 * Carries one battle step and converts it to and from a binary form and a comma-separated text
 * form. The step records who acted, with which action and identifier, on which target, at which
 * tick, and the resulting point and damage values. PackMembers and UnpackMembers use one fixed
 * field order, and DefaultToString and DefaultParse reuse that order for text. The static Load
 * overloads build a fresh instance and fill it from either form, and C2M_BattleEnd carries arrays
 * of these records.
 */
using System;
using TELRELIN.Network.Protocols;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class BattleResultAuthData : ProtocolBase
	{
		/// <summary>
		/// The underlying type is byte, so a value can be cast directly into a byte field.
		/// </summary>
		public enum Who : byte
		{
			HERO = 0,
			MONSTER = 1,
			BOSS = 2
		}
		public byte cAttacker;
		public ushort usAttackerUID;
		public byte cAttackerEquipType;
		public byte cAttackerJobType;
		public enum Action : byte
		{
			NORMAL_ATTACK = 0,
			USE_SKILL = 1,
			REBIRTH = 2,
			DEATH = 3,
			CALCBUFF = 4,
			GIVE_UP = 5,
			LOOT_ITEM = 6,
			LOOT_EQUIP = 7,
			WAVE_WIN = 8
		}
		public byte cAction;
		public uint uUseXID;
		public byte cTarget;
		public ushort usTargetUID;
		public byte cTargetEquipType;
		public byte cTargetJobType;
		public ushort usTimeTicks;
		public int nSetPoint;
		public int nDamage;
		public bool isLeft;
		/// <summary>
		/// Setting ID here means that DefaultPack with packID true writes this message's identifier
		/// ahead of the fields.
		/// </summary>
		public BattleResultAuthData()
		{
			ID = ProtocolID.BattleResultAuthData;
		}
		/// <summary>
		/// Builds a new instance and fills it from bytes through the inherited Unpack, so the array
		/// must hold the layout that PackMembers writes.
		/// </summary>
		public static BattleResultAuthData Load(byte[] UnpackData)
		{
			BattleResultAuthData pc_temp = new BattleResultAuthData();
			pc_temp.Unpack(UnpackData);
			return pc_temp;
		}
		public static BattleResultAuthData Load(string p)
		{
			BattleResultAuthData pc_temp = new BattleResultAuthData();
			pc_temp.Parse(p);
			return pc_temp;
		}
		/// <summary>
		/// With packID true, the ID goes first as an unsigned 32-bit value, followed by the
		/// members, and the finished buffer replaces Data. DefaultUnpack must be called with the
		/// same flag, or every later field is read from the wrong offset.
		/// </summary>
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) packer.PackU32((uint)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		/// <summary>
		/// The order of these writes is the wire layout. UnpackMembers reads in exactly this order
		/// and with the same widths, so adding, removing or retyping a field means changing both
		/// together; otherwise the other side reads shifted fields.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_byte(cAttacker);
			packer.Pack_uint16(usAttackerUID);
			packer.Pack_byte(cAttackerEquipType);
			packer.Pack_byte(cAttackerJobType);
			packer.Pack_byte(cAction);
			packer.Pack_uint32(uUseXID);
			packer.Pack_byte(cTarget);
			packer.Pack_uint16(usTargetUID);
			packer.Pack_byte(cTargetEquipType);
			packer.Pack_byte(cTargetJobType);
			packer.Pack_uint16(usTimeTicks);
			packer.Pack_int32(nSetPoint);
			packer.Pack_int32(nDamage);
			packer.Pack_boolean(isLeft);
		}
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) ID = (ProtocolID)Unpacker.GetU32();
			UnpackMembers(ref Unpacker);
			// Records the reader's position once every member is read, which marks where this
			// message's bytes end in the buffer.
			UnpackedIndex = Unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			cAttacker = Unpacker.Get_byte();
			usAttackerUID = Unpacker.Get_uint16();
			cAttackerEquipType = Unpacker.Get_byte();
			cAttackerJobType = Unpacker.Get_byte();
			cAction = Unpacker.Get_byte();
			uUseXID = Unpacker.Get_uint32();
			cTarget = Unpacker.Get_byte();
			usTargetUID = Unpacker.Get_uint16();
			cTargetEquipType = Unpacker.Get_byte();
			cTargetJobType = Unpacker.Get_byte();
			usTimeTicks = Unpacker.Get_uint16();
			nSetPoint = Unpacker.Get_int32();
			nDamage = Unpacker.Get_int32();
			isLeft = Unpacker.Get_boolean();
		}
		/// <summary>
		/// Each number is written in lowercase hex with a trailing comma. For example,
		/// usAttackerUID 300 becomes "12c," and an nDamage of -50 becomes "ffffffce," because int
		/// hex shows the two's-complement bits. The bool is written as 1 or 0, and any non-empty
		/// base text comes first inside braces.
		/// </summary>
		public override string DefaultToString()
		{
			string s_temp = base.DefaultToString();
			if(s_temp!="") s_temp="{" + s_temp + "},";
			s_temp += cAttacker.ToString("x") + ",";
			s_temp += usAttackerUID.ToString("x") + ",";
			s_temp += cAttackerEquipType.ToString("x") + ",";
			s_temp += cAttackerJobType.ToString("x") + ",";
			s_temp += cAction.ToString("x") + ",";
			s_temp += uUseXID.ToString("x") + ",";
			s_temp += cTarget.ToString("x") + ",";
			s_temp += usTargetUID.ToString("x") + ",";
			s_temp += cTargetEquipType.ToString("x") + ",";
			s_temp += cTargetJobType.ToString("x") + ",";
			s_temp += usTimeTicks.ToString("x") + ",";
			s_temp += nSetPoint.ToString("x") + ",";
			s_temp += nDamage.ToString("x") + ",";
			s_temp += isLeft?"1,":"0,";
			return s_temp;
		}
		/// <summary>
		/// An empty string succeeds and leaves every field as it was. A leading brace holds base
		/// text, and p only moves past it when the base parse succeeds and a "}," follows. Fields
		/// are then read in the ToString order, and the first failure returns false with the
		/// earlier fields already set.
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
			if(!ProtocolBase.ParseByte(ref p, ref cAttacker)) return false;
			if(!ProtocolBase.ParseUShort(ref p, ref usAttackerUID)) return false;
			if(!ProtocolBase.ParseByte(ref p, ref cAttackerEquipType)) return false;
			if(!ProtocolBase.ParseByte(ref p, ref cAttackerJobType)) return false;
			if(!ProtocolBase.ParseByte(ref p, ref cAction)) return false;
			if(!ProtocolBase.ParseUInt(ref p, ref uUseXID)) return false;
			if(!ProtocolBase.ParseByte(ref p, ref cTarget)) return false;
			if(!ProtocolBase.ParseUShort(ref p, ref usTargetUID)) return false;
			if(!ProtocolBase.ParseByte(ref p, ref cTargetEquipType)) return false;
			if(!ProtocolBase.ParseByte(ref p, ref cTargetJobType)) return false;
			if(!ProtocolBase.ParseUShort(ref p, ref usTimeTicks)) return false;
			if(!ProtocolBase.ParseInt(ref p, ref nSetPoint)) return false;
			if(!ProtocolBase.ParseInt(ref p, ref nDamage)) return false;
			if(!ProtocolBase.ParseBool(ref p, ref isLeft)) return false;
			return true;
		}
	}
}
