/*
 * Carries a client request to put a piece of equipment on a hero, made of a full nested hero
 * record, an equipment ID and a slot index. The message round-trips through binary and
 * comma-separated text. The nested hero record is packed inline and is wrapped in its own braces
 * in the text form. PackMembers, UnpackMembers, DefaultToString and DefaultParse all keep the
 * order hero, equipment ID, slot, after any base members.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// 英雄穿戴一类装备
	/// </summary>
	public class C2M_HeroEquip : ProtocolBase
	{
		/// <summary>
		/// 装备它的英雄
		/// </summary>
		public DB_HERO_DATA lEquipHero;

		/// <summary>
		/// 装备装备ID（详情请查表）
		/// </summary>
		public Int64 lEquipID;

		/// <summary>
		/// 装备槽
		/// </summary>
		public Int32 nIndex;

		/// <summary>
		/// 英雄穿戴一类装备
		/// </summary>
		public C2M_HeroEquip()
		{
			// Sets the protocol ID that DefaultPack writes and DefaultUnpack can overwrite from
			// the stream.
			ID = ProtocolID.C2M_HeroEquip;
		}
		
		/// <summary>
		/// 解包数据直接装入协议类的入口方法
		/// </summary>
		/// <param name="UnpackData">解包数据</param>
		public static C2M_HeroEquip Load(byte[] UnpackData)
		{
			C2M_HeroEquip Protocol = new C2M_HeroEquip();
			Protocol.Unpack(UnpackData);
			return Protocol;
		}
		
		/// <summary>
		/// 字符串装入协议类的入口方法
		/// </summary>
		/// <param name="p">字符串</param>
		public static C2M_HeroEquip Load(string p)
		{
			C2M_HeroEquip Protocol = new C2M_HeroEquip();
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
			// The nested hero record is written inline with the false flag. UnpackMembers must
			// read it with GetProtocolBase<DB_HERO_DATA>(false) using the same flag.
			packer.PackProtocolBase(lEquipHero, false);
			packer.Pack_int64(lEquipID);
			packer.Pack_int32(nIndex);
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
			// Keeps the reader's end position after the hero record, ID and slot have been
			// consumed.
			UnpackedIndex = unpacker.Index;
		}
		
		/// <summary>
		/// 解包继承层次包
		/// </summary>
		/// <param name="unpacker">解包器</param>
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			lEquipHero = Unpacker.GetProtocolBase<DB_HERO_DATA>(false);
			lEquipID = Unpacker.Get_int64();
			nIndex = Unpacker.Get_int32();
		}
		
		/// <summary>
		/// 转换成字符串
		/// </summary>
		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != "") str = "{" + str + "},";
			{ // 不能嵌套！！！
				// lEquipHero has no initializer, so it must be assigned before this runs, because
				// ToString is called on it directly. The output looks like "{<hero text>},".
				str += "{" + lEquipHero.ToString() + "},";
			}
			str += lEquipID.ToString("x") + ",";
			str += nIndex.ToString("x") + ",";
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
				// Consumes the braced hero record and assigns a new instance through out,
				// replacing any earlier lEquipHero.
				if (!ProtocolBase.ParseProtocol<DB_HERO_DATA>(ref p, out lEquipHero)) return false;
			}
			// The equipment ID and the slot index then follow as hex values. For example, a slot
			// of 2 was written as "2,".
			if (!ProtocolBase.ParseLong(ref p, ref lEquipID)) return false;
			if (!ProtocolBase.ParseInt(ref p, ref nIndex)) return false;
			return true;
		}
	}
}
