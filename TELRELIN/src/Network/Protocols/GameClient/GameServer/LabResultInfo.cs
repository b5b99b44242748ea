/*
 * Carries a research result made of a type byte and two 32-bit values. The binary and text forms
 * both handle CType, AddVal and FinalVal in that order, after any base members. Load creates an
 * instance and fills it through the inherited Unpack or Parse.
 */
using System;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class LabResultInfo : ProtocolBase
	{
		public LabResultInfo() : base()
		{
			ID = ProtocolID.LabResultInfo;

		}

		/// <summary>
		/// Set to 0 explicitly. AddVal and FinalVal get the int default of 0 as well.
		/// </summary>
		public byte			CType = 0;		//研究类型
		public int			AddVal;		//升级后的加成势力
		public int			FinalVal;		//最终势力

		public static new LabResultInfo Load(byte[] UnpackData)
		{
			LabResultInfo protocol = new LabResultInfo();
			protocol.Unpack(UnpackData);
			return protocol;
		}

		public static new LabResultInfo Load(string p)
		{
            LabResultInfo protocol = new LabResultInfo();
			protocol.Parse(p);
			return protocol;
		}

		//以下是默认实现，可以自己重写(全部重写的时候请去掉default前缀)，重写PackMembers和UnpackMembers的时候请使用基类方法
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

			// Layout after the base members: one byte followed by two int32 values. UnpackMembers
			// reads them back in the same order.
			packer.Pack_byte(CType);
			packer.Pack_int32(AddVal);
			packer.Pack_int32(FinalVal);
		}

		//AssumeID 由其他协议解包的时候设置成false
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) ID = (ProtocolID)unpacker.GetU32();

			UnpackMembers(ref unpacker);

			UnpackedIndex = unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);

			CType		= Unpacker.Get_byte();
			AddVal		= Unpacker.Get_int32();
			FinalVal	= Unpacker.Get_int32();
		}

		//返回逗号隔开的成员变量列表(外部默认支持结构体嵌套，最后几个成员变量会被加上{}，如果需要重写，解析时注意剔除掉{})
		public override string DefaultToString()
		{
			string pResult = base.DefaultToString();
			if (pResult != "") pResult = "{" + pResult + "},";

			
			pResult += CType.ToString("x") + ",";
			// int.ToString("x") writes negative numbers in two's complement, so an AddVal of -1
			// appears as "ffffffff". CType 2, AddVal 10 and FinalVal 300 produce "2,a,12c,".
			pResult += AddVal.ToString("x") + ",";
			pResult += FinalVal.ToString("x") + ",";
			return pResult;
		}

		//能够接受上面DefaultToString方法得到的字符串，思路是一样的，请参考
		public override bool DefaultParse(ref string p)
		{
			if (p == "") return true;

			if(p[0] == '{')
			{
				string tmp = p.Substring(1);
				if (base.DefaultParse(ref tmp))
				{
					int idx = tmp.IndexOf("},");
					if(idx >= 0)
						p = tmp.Substring(idx + 2);
				}
			}

			
			// Read in the same order DefaultToString writes them. A failure returns false and
			// leaves the remaining fields unchanged.
			if (!ParseByte(ref p, ref CType)) return false;
			if (!ParseInt(ref p, ref AddVal)) return false;
			if (!ParseInt(ref p, ref FinalVal)) return false;

			return true;
		}
	}
}
