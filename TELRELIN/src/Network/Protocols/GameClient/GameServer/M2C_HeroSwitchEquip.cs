/*
 * Carries the server's reply with the single updated hero record produced by the request. The
 * reply converts between a binary packet and a text line. The hero record is packed inline after
 * the base members, and it is wrapped in braces in the text form. The default instance lets
 * DefaultToString work on a fresh reply.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// 英雄换身质问题
	/// </summary>
	public class M2C_HeroSwitchEquip : ProtocolBase
	{
		/// <summary>
		/// 变迁得到的新卡片
		/// </summary>
		public DB_HERO_DATA UpdateHero = new DB_HERO_DATA();

		/// <summary>
		/// 英雄换身质问题
		/// </summary>
		public M2C_HeroSwitchEquip()
		{
			// Sets the reply's protocol ID for DefaultPack.
			ID = ProtocolID.M2C_HeroSwitchEquip;
		}
		
		/// <summary>
		/// 解包数据直接装入协议类的入口方法
		/// </summary>
		/// <param name="UnpackData">解包数据</param>
		public static M2C_HeroSwitchEquip Load(byte[] UnpackData)
		{
			M2C_HeroSwitchEquip Protocol = new M2C_HeroSwitchEquip();
			Protocol.Unpack(UnpackData);
			return Protocol;
		}
		
		/// <summary>
		/// 字符串装入协议类的入口方法
		/// </summary>
		/// <param name="p">字符串</param>
		public static M2C_HeroSwitchEquip Load(string p)
		{
			M2C_HeroSwitchEquip Protocol = new M2C_HeroSwitchEquip();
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
			// Writes the hero inline with the false flag, and UnpackMembers reads it back with
			// GetProtocolBase<DB_HERO_DATA>(false).
			packer.PackProtocolBase(UpdateHero, false);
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
			// Saves the reader's position after the nested hero record.
			UnpackedIndex = unpacker.Index;
		}
		
		/// <summary>
		/// 解包继承层次包
		/// </summary>
		/// <param name="unpacker">解包器</param>
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			UpdateHero = Unpacker.GetProtocolBase<DB_HERO_DATA>(false);
		}
		
		/// <summary>
		/// 转换成字符串
		/// </summary>
		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != "") str = "{" + str + "},";
			{ // 不能嵌套！！！
				// The hero's own text is wrapped as "{...}," so that ParseProtocol can find where
				// the record starts and ends.
				str += "{" + UpdateHero.ToString() + "},";
			}
			return str;
		}
		
		/// <summary>
		/// 字符串转入到协议类
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			if (p == "") return true;
			// A base section in braces is handled first, which leaves p starting at the hero
			// record.
			if (p[0] == '{')
			{
				string str = p.Substring(1);
				if (base.DefaultParse(ref str))
				{
					int idx = str.IndexOf("},");
					if (idx >= 0) p = str.Substring(idx + 2);
				}
				
			}
			{
				// Replaces UpdateHero through out with the parsed record, and returns false if
				// that record cannot be read.
				if (!ProtocolBase.ParseProtocol<DB_HERO_DATA>(ref p, out UpdateHero)) return false;
			}
			return true;
		}
	}
}
