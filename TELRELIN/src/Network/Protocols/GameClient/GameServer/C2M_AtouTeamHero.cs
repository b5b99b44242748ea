/*
 * Carries a client request for automatic team placement and converts it to and from a binary
 * packet and a comma-separated text form. The request holds a team slot index, a team type byte, a
 * sort order code, a reverse flag and an array of hero unique IDs. DefaultPack writes an optional
 * leading protocol ID and then the base members, and PackMembers writes the fields in a fixed
 * order. UnpackMembers reads the fields back in that same order, and DefaultToString and
 * DefaultParse use that order too. Each Load overload builds a fresh instance and fills it through
 * Unpack or Parse.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// 自动上阵卡片
	/// </summary>
	public class C2M_AtouTeamHero : ProtocolBase
	{
		/// <summary>
		/// 队伍所在质数位置索引
		/// </summary>
		public Int32 TeamIndex;

		/// <summary>
		/// Type
		/// </summary>
		public byte Teamtype;

		/// <summary>
		/// 排序方式
		/// </summary>
		public Int32 m_OrderType;

		/// <summary>
		/// 逆序
		/// </summary>
		public bool isInverse;

		/// <summary>
		/// Starts as five zeroed IDs. Unpacking or parsing replaces the whole array with whatever
		/// length arrives, so five is only the default and is not enforced anywhere here.
		/// </summary>
		public Int64[] lHeroUniqueIDs = new Int64[5];

		/// <summary>
		/// 自动上阵卡片
		/// </summary>
		public C2M_AtouTeamHero()
		{
			// Each instance tags itself with its protocol ID, so DefaultPack can write that ID as
			// a leading U32 when packID is true.
			ID = ProtocolID.C2M_AtouTeamHero;
		}
		
		/// <summary>
		/// 解包数据直接装入协议类的入口方法
		/// </summary>
		/// <param name="UnpackData">解包数据</param>
		public static C2M_AtouTeamHero Load(byte[] UnpackData)
		{
			C2M_AtouTeamHero Protocol = new C2M_AtouTeamHero();
			Protocol.Unpack(UnpackData);
			return Protocol;
		}
		
		/// <summary>
		/// 字符串装入协议类的入口方法
		/// </summary>
		/// <param name="p">字符串</param>
		public static C2M_AtouTeamHero Load(string p)
		{
			C2M_AtouTeamHero Protocol = new C2M_AtouTeamHero();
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
			// The ID goes first as an unsigned 32-bit value. The reader must pass the same choice
			// as unpackID to DefaultUnpack, or every following field is read from the wrong
			// offset.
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
			// Base members are written before this class's fields. The five writes below must keep
			// exactly the order that UnpackMembers reads.
			base.PackMembers(ref packer);
			packer.Pack_int32(TeamIndex);
			packer.Pack_byte(Teamtype);
			packer.Pack_int32(m_OrderType);
			packer.Pack_boolean(isInverse);
			packer.PackArray(lHeroUniqueIDs);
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
			// Stores the reader's final position, which shows how far into UnpackData this message
			// reached.
			UnpackedIndex = unpacker.Index;
		}
		
		/// <summary>
		/// 解包继承层次包
		/// </summary>
		/// <param name="unpacker">解包器</param>
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			TeamIndex = Unpacker.Get_int32();
			Teamtype = Unpacker.Get_byte();
			m_OrderType = Unpacker.Get_int32();
			isInverse = Unpacker.Get_boolean();
			lHeroUniqueIDs = Unpacker.GetArray_int64();
		}
		
		/// <summary>
		/// 转换成字符串
		/// </summary>
		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			// A non-empty base string is wrapped as "{...}," so that DefaultParse can recognize it
			// by the leading brace.
			if (str != "") str = "{" + str + "},";
			// Numbers are written as lowercase hex, each followed by a comma. For example, a
			// TeamIndex of 26 and an m_OrderType of 3 produce "1a,3,".
			str += TeamIndex.ToString("x") + ",";
			str += Teamtype.ToString("x") + ",";
			str += m_OrderType.ToString("x") + ",";
			// The flag is written as 0 or 1 instead of True or False.
			if (isInverse == false) str += "0,"; else str += "1,";
			str += ProtocolBase.ArrayToString(lHeroUniqueIDs) + ",";
			return str;
		}
		
		/// <summary>
		/// 字符串转入到协议类
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			// An empty string counts as success and leaves every field unchanged.
			if (p == "") return true;
			if (p[0] == '{')
			{
				string str = p.Substring(1);
				if (base.DefaultParse(ref str))
				{
					// After the base parses its part, p is cut to just past the first "}," so that
					// the field parsers start at TeamIndex.
					int idx = str.IndexOf("},");
					if (idx >= 0) p = str.Substring(idx + 2);
				}
				
			}
			// Fields are read in the same order DefaultToString wrote them. The first failure
			// returns false, and any fields already read keep their new values.
			if (!ProtocolBase.ParseInt(ref p, ref TeamIndex)) return false;
			if (!ProtocolBase.ParseByte(ref p, ref Teamtype)) return false;
			if (!ProtocolBase.ParseInt(ref p, ref m_OrderType)) return false;
			if (!ProtocolBase.ParseBool(ref p, ref isInverse)) return false;
			if (!ProtocolBase.ParseArray(ref p, out lHeroUniqueIDs)) return false;
			return true;
		}

		/// <summary>
		/// 队伍类型
		/// </summary>
		public enum type : byte
		{
			/// <summary>
			/// 自动
			/// </summary>
			Automatic = 0,

			/// <summary>
			/// 手动
			/// </summary>
			Manually = 1,
		}
	}
}
