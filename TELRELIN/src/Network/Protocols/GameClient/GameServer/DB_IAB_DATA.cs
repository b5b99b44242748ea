/*
 * Holds a stored in-app purchase entry made of an account ID, a product ID string and a creation
 * time. The entry converts to and from a binary packet and a comma-separated text line. The
 * packer, unpacker, text writer and parser all keep the order account ID, product, time after any
 * base members. The string and time defaults keep a fresh instance printable without null checks.
 */
using System;
using System.Globalization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// IAB存储数据
	/// </summary>
	public class DB_IAB_DATA : ProtocolBase
	{
		/// <summary>
		/// 奇迹帝国帐号唯一标识
		/// </summary>
		public Int64 lAid;

		/// <summary>
		/// 产品ID
		/// </summary>
		public string pProduct = "";

		/// <summary>
		/// 创建时间
		/// </summary>
		public DateTime lCreateTime = DateTime.MinValue;

		/// <summary>
		/// IAB存储数据
		/// </summary>
		public DB_IAB_DATA()
		{
			// Assigns the protocol ID that DefaultPack writes when packID is true.
			ID = ProtocolID.DB_IAB_DATA;
		}
		
		/// <summary>
		/// 解包数据直接装入协议类的入口方法
		/// </summary>
		/// <param name="UnpackData">解包数据</param>
		public static DB_IAB_DATA Load(byte[] UnpackData)
		{
			DB_IAB_DATA Protocol = new DB_IAB_DATA();
			Protocol.Unpack(UnpackData);
			return Protocol;
		}
		
		/// <summary>
		/// 字符串装入协议类的入口方法
		/// </summary>
		/// <param name="p">字符串</param>
		public static DB_IAB_DATA Load(string p)
		{
			DB_IAB_DATA Protocol = new DB_IAB_DATA();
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
			packer.Pack_int64(lAid);
			// The string sits between two fixed-size fields. It must be packed and unpacked at
			// this same position, because its encoded length depends on its content.
			packer.Pack_string(pProduct);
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
			// Stores where the reader stopped after the creation time.
			UnpackedIndex = unpacker.Index;
		}
		
		/// <summary>
		/// 解包继承层次包
		/// </summary>
		/// <param name="unpacker">解包器</param>
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			lAid = Unpacker.Get_int64();
			pProduct = Unpacker.Get_string();
			lCreateTime = Unpacker.Get_datetime();
		}
		
		/// <summary>
		/// 转换成字符串
		/// </summary>
		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != "") str = "{" + str + "},";
			str += lAid.ToString("x") + ",";
			// The product string is appended as is, with no hex conversion and no quoting in this
			// method.
			str += pProduct + ",";
			// Same invariant "yyyy/MM/dd HH:mm:ss" format as the other stored records, so the
			// separators do not depend on the locale.
			str += lCreateTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
			return str;
		}
		
		/// <summary>
		/// 字符串转入到协议类
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			if (p == "") return true;
			// Handles a braced base section first, so the account ID is parsed from the text after
			// the first "},".
			if (p[0] == '{')
			{
				string str = p.Substring(1);
				if (base.DefaultParse(ref str))
				{
					int idx = str.IndexOf("},");
					if (idx >= 0) p = str.Substring(idx + 2);
				}
				
			}
			if (!ProtocolBase.ParseLong(ref p, ref lAid)) return false;
			// ParseString reads the product back in the slot where DefaultToString placed it.
			if (!ProtocolBase.ParseString(ref p, ref pProduct)) return false;
			if (!ProtocolBase.ParseTime(ref p, ref lCreateTime)) return false;
			return true;
		}
	}
}
