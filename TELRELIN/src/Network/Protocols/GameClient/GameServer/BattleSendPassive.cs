/*
 * Carries passive-effect data for one hero and converts it to and from binary and text. The data
 * is an id, max and current HP, scale and flat-value arrays, wave-level scale and value arrays,
 * and a list of BattleSendPassiveSpecial entries. PackMembers and UnpackMembers keep one field
 * order, DefaultToString and DefaultParse reuse it for text, and the Load overloads build an
 * instance from either form.
 */
using System;
using TELRELIN.Network.Protocols;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class BattleSendPassive : ProtocolBase
	{
		public long lHeroID;
		public int iMaxHp;
		public int iHp;
		/// <summary>
		/// The lengths 7 and 3 only size a freshly constructed instance. Unpacking or parsing
		/// replaces each array with whatever the data holds, so code that indexes these arrays
		/// cannot rely on the default length after a load.
		/// </summary>
		public float[] aAddScale = new float[7];
		public int[] aAddValue = new int[7];
		public float[] aWaveAddScale = new float[3];
		public int[] aWaveAddValue = new int[3];
		/// <summary>
		/// Starts empty, so a new instance carries zero special effects until some are added.
		/// </summary>
		public BattleSendPassiveSpecial[] aSpecialEffect = new BattleSendPassiveSpecial[0];
		public BattleSendPassive()
		{
			ID = ProtocolID.BattleSendPassive;
		}
		public static BattleSendPassive Load(byte[] UnpackData)
		{
			BattleSendPassive pc_temp = new BattleSendPassive();
			pc_temp.Unpack(UnpackData);
			return pc_temp;
		}
		public static BattleSendPassive Load(string p)
		{
			BattleSendPassive pc_temp = new BattleSendPassive();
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
		/// The scale arrays are floats and the value arrays are ints. UnpackMembers calls
		/// GetArray_single and GetArray_int32 at the same positions, so swapping a pair here breaks
		/// decoding.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_int64(lHeroID);
			packer.Pack_int32(iMaxHp);
			packer.Pack_int32(iHp);
			packer.PackArray(aAddScale);
			packer.PackArray(aAddValue);
			packer.PackArray(aWaveAddScale);
			packer.PackArray(aWaveAddValue);
			packer.PackArray(aSpecialEffect);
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
			lHeroID = Unpacker.Get_int64();
			iMaxHp = Unpacker.Get_int32();
			iHp = Unpacker.Get_int32();
			aAddScale = Unpacker.GetArray_single();
			aAddValue = Unpacker.GetArray_int32();
			aWaveAddScale = Unpacker.GetArray_single();
			aWaveAddValue = Unpacker.GetArray_int32();
			aSpecialEffect = Unpacker.GetArray_ProtocolBase<BattleSendPassiveSpecial>();
		}
		/// <summary>
		/// Numbers are written as lowercase hex with trailing commas. For example, an lHeroID of
		/// 255 is written "ff," and an iHp of 1000 is written "3e8,".
		/// </summary>
		public override string DefaultToString()
		{
			string s_temp = base.DefaultToString();
			if(s_temp!="") s_temp="{" + s_temp + "},";
			s_temp += lHeroID.ToString("x") + ",";
			s_temp += iMaxHp.ToString("x") + ",";
			s_temp += iHp.ToString("x") + ",";
			s_temp += ProtocolBase.ArrayToString(aAddScale) + ",";
			s_temp += ProtocolBase.ArrayToString(aAddValue) + ",";
			s_temp += ProtocolBase.ArrayToString(aWaveAddScale) + ",";
			s_temp += ProtocolBase.ArrayToString(aWaveAddValue) + ",";
			s_temp += ProtocolBase.ArrayToString(aSpecialEffect) + ",";
			return s_temp;
		}
		/// <summary>
		/// Empty input succeeds with the fields unchanged. Otherwise an optional braced base block
		/// is skipped and the fields are read in the ToString order. The array fields are passed as
		/// out parameters, so each call that is reached assigns its field whether it returns true
		/// or false.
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
			if(!ProtocolBase.ParseLong(ref p, ref lHeroID)) return false;
			if(!ProtocolBase.ParseInt(ref p, ref iMaxHp)) return false;
			if(!ProtocolBase.ParseInt(ref p, ref iHp)) return false;
			if(!ProtocolBase.ParseArray(ref p, out aAddScale)) return false;
			if(!ProtocolBase.ParseArray(ref p, out aAddValue)) return false;
			if(!ProtocolBase.ParseArray(ref p, out aWaveAddScale)) return false;
			if(!ProtocolBase.ParseArray(ref p, out aWaveAddValue)) return false;
			if(!ProtocolBase.ParseArray<BattleSendPassiveSpecial>(ref p, out aSpecialEffect)) return false;
			return true;
		}
	}
}
