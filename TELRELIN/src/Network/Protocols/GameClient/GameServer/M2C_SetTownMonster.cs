/*
 * Carries an array of DB_TOWN_TREASURE_DATA records, each a full protocol object. On the binary
 * side, the whole array is packed with PackArray and rebuilt with GetArray_ProtocolBase. On the
 * text side, ArrayToString and ParseArray do the same. Base members always come first, and Load
 * fills an instance through the inherited Unpack or Parse.
 */
using System;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class M2C_SetTownMonster : ProtocolBase
	{
		public M2C_SetTownMonster() : base()
		{
			ID = ProtocolID.M2C_SetTownMonster;

		}

		/// <summary>
		/// Starts as an empty array instead of null, so by default it contains zero records.
		/// </summary>
		public DB_TOWN_TREASURE_DATA[]			dbTownTreasureDatas = new DB_TOWN_TREASURE_DATA[0];		//全部野怪信息

		public static new M2C_SetTownMonster Load(byte[] UnpackData)
		{
			M2C_SetTownMonster protocol = new M2C_SetTownMonster();
			protocol.Unpack(UnpackData);
			return protocol;
		}

		public static new M2C_SetTownMonster Load(string p)
		{
            M2C_SetTownMonster protocol = new M2C_SetTownMonster();
			protocol.Parse(p);
			return protocol;
		}

		//以下是默认实现，可以自己重写(全部重写的时候请去掉default前缀)，重写PackMembers和UnpackMembers的时候请使用基类方法
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) packer.PackU32((uint)ID);

			PackMembers(ref packer);
			
			Data = packer.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);

			packer.PackArray(dbTownTreasureDatas);
		}

		//AssumeID 由其他协议解包的时候设置成false
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID) ID = (ProtocolID)unpacker.GetU32();

			UnpackMembers(ref unpacker);

			UnpackedIndex = unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);

			// The field points to the newly returned array afterward, and the old array is not
			// modified.
			dbTownTreasureDatas = Unpacker.GetArray_ProtocolBase<DB_TOWN_TREASURE_DATA>();
		}

		//返回逗号隔开的成员变量列表(外部默认支持结构体嵌套，最后几个成员变量会被加上{}，如果需要重写，解析时注意剔除掉{})
		public override string DefaultToString()
		{
			string pResult = base.DefaultToString();
			if (pResult != "") pResult = "{" + pResult + "},";

			// The array text is followed by a single comma, which ends this field in the outer
			// list.
			pResult += ArrayToString(dbTownTreasureDatas) + ",";
			return pResult;
		}

		//能够接受上面DefaultToString方法得到的字符串，思路是一样的，请参考
		public override bool DefaultParse(ref string p)
		{
			if (p == "") return true;

			if(p[0] == '{')
			{
				string tmp = p.Substring(1);
				if (base.DefaultParse(ref tmp))
				{
					int idx = tmp.IndexOf("},");
					if(idx >= 0)
						p = tmp.Substring(idx + 2);
				}
			}

			// Because of the out parameter, dbTownTreasureDatas is reassigned whether ParseArray
			// succeeds or fails.
			if (!ParseArray<DB_TOWN_TREASURE_DATA>(ref p, out dbTownTreasureDatas)) return false;

			return true;
		}
	}
}
