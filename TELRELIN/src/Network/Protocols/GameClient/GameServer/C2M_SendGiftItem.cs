/*
 * Carries a client request to give a gift item to a hero card. The request holds the item's unique
 * ID, the card's unique ID and how many items to use. PackMembers and UnpackMembers write and read
 * the three fields in that exact order after the base members. DefaultToString writes the fields
 * in the same order as lowercase hex with trailing commas, and DefaultParse reads them back the
 * same way. Each Load overload creates an instance and fills it from bytes or from text.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// 赠送礼物
	/// </summary>
	public class C2M_SendGiftItem : ProtocolBase
	{
		/// <summary>
		/// 礼物道具的唯一ID
		/// </summary>
		public Int64 lItemUID;

		/// <summary>
		/// 卡片的唯一ID
		/// </summary>
		public Int64 lHeroUID;

		/// <summary>
		/// 使用数量
		/// </summary>
		public Int32 nAmount;

		/// <summary>
		/// 赠送礼物
		/// </summary>
		public C2M_SendGiftItem()
		{
			// The constructor is the only place shown that sets ID, so DefaultPack relies on it.
			ID = ProtocolID.C2M_SendGiftItem;
		}
		
		/// <summary>
		/// 解包数据直接装入协议类的入口方法
		/// </summary>
		/// <param name="UnpackData">解包数据</param>
		public static C2M_SendGiftItem Load(byte[] UnpackData)
		{
			C2M_SendGiftItem Protocol = new C2M_SendGiftItem();
			Protocol.Unpack(UnpackData);
			return Protocol;
		}
		
		/// <summary>
		/// 字符串装入协议类的入口方法
		/// </summary>
		/// <param name="p">字符串</param>
		public static C2M_SendGiftItem Load(string p)
		{
			C2M_SendGiftItem Protocol = new C2M_SendGiftItem();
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
			// The item ID comes before the hero ID. Both are 64-bit, so a swap here would not
			// change the byte count but would exchange the two values on the receiving side.
			packer.Pack_int64(lItemUID);
			packer.Pack_int64(lHeroUID);
			// The amount is a signed 32-bit value, and nothing in this class limits its range.
			packer.Pack_int32(nAmount);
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
			// Keeps the unpacker's end index after nAmount is read.
			UnpackedIndex = unpacker.Index;
		}
		
		/// <summary>
		/// 解包继承层次包
		/// </summary>
		/// <param name="unpacker">解包器</param>
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			lItemUID = Unpacker.Get_int64();
			lHeroUID = Unpacker.Get_int64();
			nAmount = Unpacker.Get_int32();
		}
		
		/// <summary>
		/// 转换成字符串
		/// </summary>
		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != "") str = "{" + str + "},";
			str += lItemUID.ToString("x") + ",";
			str += lHeroUID.ToString("x") + ",";
			// The amount is written in hex. For example, an nAmount of 10 becomes "a,", so text
			// readers must not treat it as decimal.
			str += nAmount.ToString("x") + ",";
			return str;
		}
		
		/// <summary>
		/// 字符串转入到协议类
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			if (p == "") return true;
			// Strips a braced base section, if one is present, before the three fields are read.
			if (p[0] == '{')
			{
				string str = p.Substring(1);
				if (base.DefaultParse(ref str))
				{
					int idx = str.IndexOf("},");
					if (idx >= 0) p = str.Substring(idx + 2);
				}
				
			}
			// The two IDs and the amount are read in the written order, and the first failure
			// returns false.
			if (!ProtocolBase.ParseLong(ref p, ref lItemUID)) return false;
			if (!ProtocolBase.ParseLong(ref p, ref lHeroUID)) return false;
			if (!ProtocolBase.ParseInt(ref p, ref nAmount)) return false;
			return true;
		}
	}
}
