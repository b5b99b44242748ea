/*
 * Holds one special passive effect and converts it to and from binary and text forms in one fixed
 * field order. The effect is a condition code and value, a flag, an effect scale and an effect
 * value. BattleSendPassive packs a list of these inside its own message.
 */
using System;
using System.Globalization;
using TELRELIN.Network.Protocols;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class BattleSendPassiveSpecial : ProtocolBase
	{
		public byte cCondition = 0;
		public int iConditionValue;
		public bool bIsOver;
		/// <summary>
		/// Defaults to 1 rather than 0, so an instance that was never loaded has scale 1 alongside
		/// an effect value of 0.
		/// </summary>
		public float fEffectScale = 1f;
		public int iEffectValue = 0;
		public BattleSendPassiveSpecial()
		{
			ID = ProtocolID.BattleSendPassiveSpecial;
		}
		public static BattleSendPassiveSpecial Load(byte[] UnpackData)
		{
			BattleSendPassiveSpecial pc_temp = new BattleSendPassiveSpecial();
			pc_temp.Unpack(UnpackData);
			return pc_temp;
		}
		public static BattleSendPassiveSpecial Load(string p)
		{
			BattleSendPassiveSpecial pc_temp = new BattleSendPassiveSpecial();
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
		/// The float sits between the bool and the last int, and Get_single reads it at the same
		/// position in UnpackMembers.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_byte(cCondition);
			packer.Pack_int32(iConditionValue);
			packer.Pack_boolean(bIsOver);
			packer.Pack_single(fEffectScale);
			packer.Pack_int32(iEffectValue);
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
			cCondition = Unpacker.Get_byte();
			iConditionValue = Unpacker.Get_int32();
			bIsOver = Unpacker.Get_boolean();
			fEffectScale = Unpacker.Get_single();
			iEffectValue = Unpacker.Get_int32();
		}
		public override string DefaultToString()
		{
			string s_temp = base.DefaultToString();
			if(s_temp!="") s_temp="{" + s_temp + "},";
			s_temp += cCondition.ToString("x") + ",";
			s_temp += iConditionValue.ToString("x") + ",";
			s_temp += bIsOver?"1,":"0,";
			// Unlike the hex integers, the float is written in decimal with the invariant culture,
			// so 1.5 is written "1.5" and never "1,5", which would add an extra comma to the
			// comma-separated text.
			s_temp += fEffectScale.ToString(CultureInfo.InvariantCulture) + ",";
			s_temp += iEffectValue.ToString("x") + ",";
			return s_temp;
		}
		/// <summary>
		/// Empty input succeeds with the fields unchanged. Otherwise fields are read in the
		/// ToString order, and fEffectScale is read at the position where ToString wrote its
		/// decimal text.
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
			if(!ProtocolBase.ParseByte(ref p, ref cCondition)) return false;
			if(!ProtocolBase.ParseInt(ref p, ref iConditionValue)) return false;
			if(!ProtocolBase.ParseBool(ref p, ref bIsOver)) return false;
			if(!ProtocolBase.ParseFloat(ref p, ref fEffectScale)) return false;
			if(!ProtocolBase.ParseInt(ref p, ref iEffectValue)) return false;
			return true;
		}
	}
}
