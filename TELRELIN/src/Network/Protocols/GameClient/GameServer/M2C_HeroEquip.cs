/*
 * Carries the server's reply to an equip request. The reply holds the hero records that need
 * updating and a result message describing success or failure. The hero array is packed before the
 * message string. Unpacking, text output and parsing all follow that order after any base members.
 * Neither field has an initializer, so both are null until they are assigned, unpacked or parsed.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// 英雄穿戴一类装备
	/// </summary>
	public class M2C_HeroEquip : ProtocolBase
	{
		/// <summary>
		/// 需要更新的卡片数据
		/// </summary>
		public DB_HERO_DATA[] lEquipHeroS;

		/// <summary>
		/// 返回信息的描述，错误时返回错误信息，正确时放置成功信息。
		/// </summary>
		public string pResultMessage;

		/// <summary>
		/// 英雄穿戴一类装备
		/// </summary>
		public M2C_HeroEquip()
		{
			// Sets the protocol ID that is written first when packID is true.
			ID = ProtocolID.M2C_HeroEquip;
		}
		
		/// <summary>
		/// 解包数据直接装入协议类的入口方法
		/// </summary>
		/// <param name="UnpackData">解包数据</param>
		public static M2C_HeroEquip Load(byte[] UnpackData)
		{
			M2C_HeroEquip Protocol = new M2C_HeroEquip();
			Protocol.Unpack(UnpackData);
			return Protocol;
		}
		
		/// <summary>
		/// 字符串装入协议类的入口方法
		/// </summary>
		/// <param name="p">字符串</param>
		public static M2C_HeroEquip Load(string p)
		{
			M2C_HeroEquip Protocol = new M2C_HeroEquip();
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
			// The array precedes the string, and UnpackMembers reads them in the same order.
			packer.PackArray(lEquipHeroS);
			packer.Pack_string(pResultMessage);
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
			// Stores how many bytes the reader consumed through the result message.
			UnpackedIndex = unpacker.Index;
		}
		
		/// <summary>
		/// 解包继承层次包
		/// </summary>
		/// <param name="unpacker">解包器</param>
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			lEquipHeroS = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
			pResultMessage = Unpacker.Get_string();
		}
		
		/// <summary>
		/// 转换成字符串
		/// </summary>
		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != "") str = "{" + str + "},";
			{ // Pack lEquipHeroS 需要更新的卡片数据
				// ArrayToString writes the array's text form, followed by a comma.
				str += ProtocolBase.ArrayToString(lEquipHeroS) + ",";
			}
			// A null message concatenates as an empty string in C#, so this field then prints as a
			// lone comma.
			str += pResultMessage + ",";
			return str;
		}
		
		/// <summary>
		/// 字符串转入到协议类
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			if (p == "") return true;
			// Base members, when the text opens with a brace, are parsed and skipped up to the
			// first "},".
			if (p[0] == '{')
			{
				string str = p.Substring(1);
				if (base.DefaultParse(ref str))
				{
					int idx = str.IndexOf("},");
					if (idx >= 0) p = str.Substring(idx + 2);
				}
				
			}
			if (!ProtocolBase.ParseArray<DB_HERO_DATA>(ref p, out lEquipHeroS)) return false;
			// The message text is read after the array, and either failure makes the parse report
			// false.
			if (!ProtocolBase.ParseString(ref p, ref pResultMessage)) return false;
			return true;
		}
	}
}
