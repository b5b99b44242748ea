/*
 * Carries the server's reply to automatic team placement. The reply holds a team slot index, a
 * team type byte and the resulting array of hero records. The message converts between binary and
 * text. In the binary form the hero array is packed after the two scalars. In the text form
 * ArrayToString writes the array, and ParseArray rebuilds it with new DB_HERO_DATA instances. The
 * default empty array lets a fresh instance pack or print without a null array.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// 自动上阵卡片
	/// </summary>
	public class M2C_AtouTeamHero : ProtocolBase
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
		/// 拥有的卡片数据
		/// </summary>
		public DB_HERO_DATA[] TeamHeros = new DB_HERO_DATA[0];

		/// <summary>
		/// 自动上阵卡片
		/// </summary>
		public M2C_AtouTeamHero()
		{
			// Gives the reply its protocol ID for the optional leading U32.
			ID = ProtocolID.M2C_AtouTeamHero;
		}
		
		/// <summary>
		/// 解包数据直接装入协议类的入口方法
		/// </summary>
		/// <param name="UnpackData">解包数据</param>
		public static M2C_AtouTeamHero Load(byte[] UnpackData)
		{
			M2C_AtouTeamHero Protocol = new M2C_AtouTeamHero();
			Protocol.Unpack(UnpackData);
			return Protocol;
		}
		
		/// <summary>
		/// 字符串装入协议类的入口方法
		/// </summary>
		/// <param name="p">字符串</param>
		public static M2C_AtouTeamHero Load(string p)
		{
			M2C_AtouTeamHero Protocol = new M2C_AtouTeamHero();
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
			packer.Pack_int32(TeamIndex);
			packer.Pack_byte(Teamtype);
			// The array goes last, after the index and type, and GetArray_ProtocolBase in
			// UnpackMembers must read it in that same position.
			packer.PackArray(this.TeamHeros);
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
			// Notes the reader's end position after the whole hero array has been read.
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
			TeamHeros = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
		}
		
		/// <summary>
		/// 转换成字符串
		/// </summary>
		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != "") str = "{" + str + "},";
			str += TeamIndex.ToString("x") + ",";
			str += Teamtype.ToString("x") + ",";
			{ // Pack TeamHeros
				// Delegates the array's text form to ArrayToString, and ParseArray<DB_HERO_DATA>
				// must accept that same form.
				str += ProtocolBase.ArrayToString(TeamHeros) + ",";
			}
			return str;
		}
		
		/// <summary>
		/// 字符串转入到协议类
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			if (p == "") return true;
			// A braced base section is parsed and skipped before the team fields are read.
			if (p[0] == '{')
			{
				string str = p.Substring(1);
				if (base.DefaultParse(ref str))
				{
					int idx = str.IndexOf("},");
					if (idx >= 0) p = str.Substring(idx + 2);
				}
				
			}
			if (!ProtocolBase.ParseInt(ref p, ref TeamIndex)) return false;
			if (!ProtocolBase.ParseByte(ref p, ref Teamtype)) return false;
			// Replaces TeamHeros through out on success. On failure the method returns false after
			// TeamIndex and Teamtype have already been set.
			if (!ProtocolBase.ParseArray<DB_HERO_DATA>(ref p, out TeamHeros)) return false;
			return true;
		}
	}
}
