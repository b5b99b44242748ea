/*
 * Holds a record of a purchase limit for an account. The record contains an account ID, a byte
 * item type, a monthly purchase total and a creation time. It packs to and unpacks from binary in
 * a fixed field order, and it converts to and from comma-separated text. In the text form, the
 * integers are lowercase hex and the time is a culture-invariant "yyyy/MM/dd HH:mm:ss" string that
 * ParseTime reads back.
 */
using System;
using System.Globalization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// 充值限令数据
	/// </summary>
	public class DB_IABLIMIT_DATA : ProtocolBase
	{
		/// <summary>
		/// 奇迹帝国帐号唯一标识
		/// </summary>
		public Int64 lAID;

		/// <summary>
		/// iab物品编号
		/// </summary>
		public byte cType;

		/// <summary>
		/// 本月购买总数
		/// </summary>
		public Int32 iTotleBuy;

		/// <summary>
		/// 创建时间
		/// </summary>
		public DateTime lCreateTime = DateTime.MinValue;

		/// <summary>
		/// 充值限令数据
		/// </summary>
		public DB_IABLIMIT_DATA()
		{
			// Sets the protocol ID, which is used when this record is packed with packID set to
			// true.
			ID = ProtocolID.DB_IABLIMIT_DATA;
		}
		
		/// <summary>
		/// 解包数据直接装入协议类的入口方法
		/// </summary>
		/// <param name="UnpackData">解包数据</param>
		public static DB_IABLIMIT_DATA Load(byte[] UnpackData)
		{
			DB_IABLIMIT_DATA Protocol = new DB_IABLIMIT_DATA();
			Protocol.Unpack(UnpackData);
			return Protocol;
		}
		
		/// <summary>
		/// 字符串装入协议类的入口方法
		/// </summary>
		/// <param name="p">字符串</param>
		public static DB_IABLIMIT_DATA Load(string p)
		{
			DB_IABLIMIT_DATA Protocol = new DB_IABLIMIT_DATA();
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
			// Order is account ID, type byte, purchase total, then time, and UnpackMembers must
			// read them in the same order.
			packer.Pack_int64(lAID);
			packer.Pack_byte(cType);
			packer.Pack_int32(iTotleBuy);
			packer.Pack_datetime(lCreateTime);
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
			// Records how far the reader advanced after the DateTime field.
			UnpackedIndex = unpacker.Index;
		}
		
		/// <summary>
		/// 解包继承层次包
		/// </summary>
		/// <param name="unpacker">解包器</param>
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			lAID = Unpacker.Get_int64();
			cType = Unpacker.Get_byte();
			iTotleBuy = Unpacker.Get_int32();
			lCreateTime = Unpacker.Get_datetime();
		}
		
		/// <summary>
		/// 转换成字符串
		/// </summary>
		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != "") str = "{" + str + "},";
			str += lAID.ToString("x") + ",";
			str += cType.ToString("x") + ",";
			// A purchase total of 12 becomes "c,". Text written here is hex, not decimal.
			str += iTotleBuy.ToString("x") + ",";
			// The invariant culture keeps the separators as "/" and ":" on every system locale.
			// The format has no sub-second part, so milliseconds are lost on a text round trip.
			str += lCreateTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
			return str;
		}
		
		/// <summary>
		/// 字符串转入到协议类
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			if (p == "") return true;
			// A leading brace marks base members. They are parsed separately, and p is moved past
			// the first "}," before the four fields are read.
			if (p[0] == '{')
			{
				string str = p.Substring(1);
				if (base.DefaultParse(ref str))
				{
					int idx = str.IndexOf("},");
					if (idx >= 0) p = str.Substring(idx + 2);
				}
				
			}
			if (!ProtocolBase.ParseLong(ref p, ref lAID)) return false;
			if (!ProtocolBase.ParseByte(ref p, ref cType)) return false;
			if (!ProtocolBase.ParseInt(ref p, ref iTotleBuy)) return false;
			// The time is read last, matching where DefaultToString placed it.
			if (!ProtocolBase.ParseTime(ref p, ref lCreateTime)) return false;
			return true;
		}
	}
}
