/*
 * Carries the server's list of the user's hero cards as one array of hero records. The list packs
 * to and from binary, and it is written to and read from text through the shared array helpers. A
 * new instance starts with an empty array. Unpacking or parsing swaps in a freshly built array.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// 更新卡片
	/// </summary>
	public class M2C_UpdateHeros : ProtocolBase
	{
		/// <summary>
		/// 用户手中所拥有的所有卡片
		/// </summary>
		public DB_HERO_DATA[] dbHeroDatas = new DB_HERO_DATA[0];

		/// <summary>
		/// 更新卡片
		/// </summary>
		public M2C_UpdateHeros()
		{
			// Assigns the protocol ID used when packing with packID set to true.
			ID = ProtocolID.M2C_UpdateHeros;
		}
		
		/// <summary>
		/// 解包数据直接装入协议类的入口方法
		/// </summary>
		/// <param name="UnpackData">解包数据</param>
		public static M2C_UpdateHeros Load(byte[] UnpackData)
		{
			M2C_UpdateHeros Protocol = new M2C_UpdateHeros();
			Protocol.Unpack(UnpackData);
			return Protocol;
		}
		
		/// <summary>
		/// 字符串装入协议类的入口方法
		/// </summary>
		/// <param name="p">字符串</param>
		public static M2C_UpdateHeros Load(string p)
		{
			M2C_UpdateHeros Protocol = new M2C_UpdateHeros();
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
			// The hero array is the only field of its own, so it follows the base members
			// directly.
			packer.PackArray(dbHeroDatas);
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
			// Marks where the reader stopped after the last hero record.
			UnpackedIndex = unpacker.Index;
		}
		
		/// <summary>
		/// 解包继承层次包
		/// </summary>
		/// <param name="unpacker">解包器</param>
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			dbHeroDatas = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
		}
		
		/// <summary>
		/// 转换成字符串
		/// </summary>
		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != "") str = "{" + str + "},";
			{ // Pack dbHeroDatas 用户手中所拥有的所有卡片
				// ArrayToString produces the text form of the array, and ParseArray<DB_HERO_DATA>
				// reads that same form back.
				str += ProtocolBase.ArrayToString(dbHeroDatas) + ",";
			}
			return str;
		}
		
		/// <summary>
		/// 字符串转入到协议类
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			if (p == "") return true;
			// Handles a braced base section before the array is read, and p is cut past its first
			// "},".
			if (p[0] == '{')
			{
				string str = p.Substring(1);
				if (base.DefaultParse(ref str))
				{
					int idx = str.IndexOf("},");
					if (idx >= 0) p = str.Substring(idx + 2);
				}
				
			}
			// On success the array is replaced through out. On failure the parse returns false.
			if (!ProtocolBase.ParseArray<DB_HERO_DATA>(ref p, out dbHeroDatas)) return false;
			return true;
		}
	}
}
