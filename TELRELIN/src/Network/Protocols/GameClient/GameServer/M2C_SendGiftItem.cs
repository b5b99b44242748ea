/*
 * Carries the server's reply to a gift. The reply holds the updated item record, the updated hero
 * record and the amount of intimacy gained. Both records are packed inline, item before hero,
 * followed by the 32-bit gain. In the text form, each record is written in its own braces in the
 * same order. Both records start as fresh instances, so a new reply can be printed before it is
 * filled.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// 赠送礼物
	/// </summary>
	public class M2C_SendGiftItem : ProtocolBase
	{
		/// <summary>
		/// 更新后的道具数据
		/// </summary>
		public DB_ITEM_DATA dbItemData = new DB_ITEM_DATA();

		/// <summary>
		/// 更新后的卡片数据
		/// </summary>
		public DB_HERO_DATA dbHeroData = new DB_HERO_DATA();

		/// <summary>
		/// 增加亲密度
		/// </summary>
		public Int32 nAddFeel;

		/// <summary>
		/// 赠送礼物
		/// </summary>
		public M2C_SendGiftItem()
		{
			// Sets the reply's protocol ID.
			ID = ProtocolID.M2C_SendGiftItem;
		}
		
		/// <summary>
		/// 解包数据直接装入协议类的入口方法
		/// </summary>
		/// <param name="UnpackData">解包数据</param>
		public static M2C_SendGiftItem Load(byte[] UnpackData)
		{
			M2C_SendGiftItem Protocol = new M2C_SendGiftItem();
			Protocol.Unpack(UnpackData);
			return Protocol;
		}
		
		/// <summary>
		/// 字符串装入协议类的入口方法
		/// </summary>
		/// <param name="p">字符串</param>
		public static M2C_SendGiftItem Load(string p)
		{
			M2C_SendGiftItem Protocol = new M2C_SendGiftItem();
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
			// Item first, then hero, then the gain. UnpackMembers must use the same order and the
			// same false flag on both records.
			packer.PackProtocolBase(dbItemData, false);
			packer.PackProtocolBase(dbHeroData, false);
			packer.Pack_int32(nAddFeel);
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
			// Keeps the reader's end index after the gain value.
			UnpackedIndex = unpacker.Index;
		}
		
		/// <summary>
		/// 解包继承层次包
		/// </summary>
		/// <param name="unpacker">解包器</param>
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			dbItemData = Unpacker.GetProtocolBase<DB_ITEM_DATA>(false);
			dbHeroData = Unpacker.GetProtocolBase<DB_HERO_DATA>(false);
			nAddFeel = Unpacker.Get_int32();
		}
		
		/// <summary>
		/// 转换成字符串
		/// </summary>
		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != "") str = "{" + str + "},";
			{ // 不能嵌套！！！
				// Each record is written as "{<record text>}," and the two records keep the
				// item-then-hero order that DefaultParse expects.
				str += "{" + dbItemData.ToString() + "},";
				str += "{" + dbHeroData.ToString() + "},";
			}
			// A gain of 15 prints as "f,".
			str += nAddFeel.ToString("x") + ",";
			return str;
		}
		
		/// <summary>
		/// 字符串转入到协议类
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			if (p == "") return true;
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
				// Reads the braced item record, and a failure stops the parse before the hero
				// record is read.
				if (!ProtocolBase.ParseProtocol<DB_ITEM_DATA>(ref p, out dbItemData)) return false;
			}
			{
				// The hero record comes next, replacing dbHeroData through out.
				if (!ProtocolBase.ParseProtocol<DB_HERO_DATA>(ref p, out dbHeroData)) return false;
			}
			// The gain is read last as hex text.
			if (!ProtocolBase.ParseInt(ref p, ref nAddFeel)) return false;
			return true;
		}
	}
}
