/*
 * Carries a request holding a single type byte and converts it between an object, a binary buffer
 * and hex text. It uses the same base-first layout as the other messages: an optional 32-bit ID,
 * then the base members, then cType. DefaultParse skips a leading '{...},' base section only when
 * the base parse succeeds, and then reads cType. The nested Result enum lists three byte-sized
 * outcome codes, 0 to 2, and nothing in this class reads or writes them.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 充值 明细
    /// </summary>
	public class C2M_SetIabLimit : ProtocolBase
	{
        /// <summary>
        /// 礼包类型
        /// </summary>
		public byte cType;
		
        /// <summary>
        /// 充值 明细
        /// </summary>
		public C2M_SetIabLimit()
		{
			ID = ProtocolID.C2M_SetIabLimit;
		}

        /// <summary>
        /// 充值 明细
        /// </summary>
		public static C2M_SetIabLimit Load(byte[] UnpackData)
		{
			C2M_SetIabLimit ret = new C2M_SetIabLimit();
			ret.Unpack(UnpackData);
			return ret;
		}

        /// <summary>
        /// 充值 明细
        /// </summary>
		public static C2M_SetIabLimit Load(string p)
		{
			C2M_SetIabLimit ret = new C2M_SetIabLimit();
			ret.Parse(p);
			return ret;
		}

      

		
		
		//责成实现打包方法
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) packer.PackU32((uint)ID);
            this.PackMembers(ref packer);
			Data = packer.GetBuffer();
		}

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_byte(cType);			
		}

		//负责实现解包方法
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            this.UnpackMembers(ref unpacker);
			UnpackedIndex = unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			cType = Unpacker.Get_byte();
		
		}

		//负责实现输出字符串方法
		public override string DefaultToString()
		{
            string s = base.DefaultToString();
			if (s != "") s = "{" + s + "},";
			// A cType of 10 is written as 'a,', and ParseByte in DefaultParse reads this field
			// back.
			s += cType.ToString("x") + ",";			
			return s;
		}

		//负责实现解析字符串方法
		public override bool DefaultParse(ref string p)
		{
			// An empty string is accepted and leaves cType at its default of 0.
			if (p == "") return true;
			if (p[0] == '{')
			{
				string ps = p.Substring(1);
				if (base.DefaultParse(ref ps))
				{
					int pi = ps.IndexOf("},");
					if (pi >= 0) p = ps.Substring(pi + 2);
				}
			}
		
			if ( ! ParseByte(ref p, ref cType)) return false;		
			return true;
		}

		public enum Result:byte 
		{
			/// <summary>
			/// 未达到次数限制,无法开启
			/// </summary>
			NotEndTime =0,		
			/// <summary>
			/// 错误类型
			/// </summary>
			ErrorType =1,
			/// <summary>
			/// 成功
			/// </summary>
			Success =2,
		}
	}

    
}
