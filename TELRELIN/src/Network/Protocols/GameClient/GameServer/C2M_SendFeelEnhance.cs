/*
 * Carries a client request to raise intimacy with one hero card, identified by its unique ID. The
 * message converts between a binary packet and a text line. The optional protocol ID comes first,
 * then the base members, then lHeroUID. The unpack path and the parse path mirror that order.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// 增加亲密度
	/// </summary>
	public class C2M_SendFeelEnhance : ProtocolBase
	{
		/// <summary>
		/// 卡片的唯一ID
		/// </summary>
		public Int64 lHeroUID;

		/// <summary>
		/// 增加亲密度
		/// </summary>
		public C2M_SendFeelEnhance()
		{
			// Sets the protocol ID before any pack or unpack call, because DefaultPack reads ID
			// when packID is true.
			ID = ProtocolID.C2M_SendFeelEnhance;
		}
		
		/// <summary>
		/// 解包数据直接装入协议类的入口方法
		/// </summary>
		/// <param name="UnpackData">解包数据</param>
		public static C2M_SendFeelEnhance Load(byte[] UnpackData)
		{
			C2M_SendFeelEnhance Protocol = new C2M_SendFeelEnhance();
			Protocol.Unpack(UnpackData);
			return Protocol;
		}
		
		/// <summary>
		/// 字符串装入协议类的入口方法
		/// </summary>
		/// <param name="p">字符串</param>
		public static C2M_SendFeelEnhance Load(string p)
		{
			C2M_SendFeelEnhance Protocol = new C2M_SendFeelEnhance();
			Protocol.Parse(p);
			return Protocol;
		}
		
		/// <summary>
		/// 打包本协议类
		/// </summary>
		/// <param name="packID">是否打包协议号？（大多数协议默认打入协议号，个别情况，目的是为了节约）</param>
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			// Prefixes the body with the protocol ID only when requested. DefaultUnpack must be
			// told the same, or lHeroUID is shifted by four bytes.
			if (packID) packer.PackU32((UInt32)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}

		/// <summary>
		/// 打包继承层次包
		/// </summary>
		/// <param name="packer">打包器</param>
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			// The body ends with the card's 64-bit unique ID, right after whatever the base class
			// wrote.
			packer.Pack_int64(lHeroUID);
		}
		
		/// <summary>
		/// 默认的解包方法
		/// </summary>
		/// <param name="unpackID">是否解包协议号？</param>
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) ID = (ProtocolID)unpacker.GetU32();
			UnpackMembers(ref unpacker);
			// The reader's final index is kept after lHeroUID is read, to show how many bytes this
			// message used.
			UnpackedIndex = unpacker.Index;
		}
		
		/// <summary>
		/// 解包继承层次包
		/// </summary>
		/// <param name="unpacker">解包器</param>
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			lHeroUID = Unpacker.Get_int64();
		}
		
		/// <summary>
		/// 转换成字符串
		/// </summary>
		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != "") str = "{" + str + "},";
			// Hex text. For example, a lHeroUID of 4096 becomes "1000,".
			str += lHeroUID.ToString("x") + ",";
			return str;
		}
		
		/// <summary>
		/// 字符串转入到协议类
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			if (p == "") return true;
			// Base members appear only when the text opens with a brace. They are parsed from the
			// copy after the brace, and p then skips past the first "},".
			if (p[0] == '{')
			{
				string str = p.Substring(1);
				if (base.DefaultParse(ref str))
				{
					int idx = str.IndexOf("},");
					if (idx >= 0) p = str.Substring(idx + 2);
				}
				
			}
			// Any parse failure here makes the whole parse report false.
			if (!ProtocolBase.ParseLong(ref p, ref lHeroUID)) return false;
			return true;
		}
	}
}
