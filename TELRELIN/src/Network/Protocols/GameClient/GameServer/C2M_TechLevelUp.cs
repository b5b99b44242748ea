/*
 * Carries a list of TechCmd entries, each of which is a full protocol object with its own fields.
 * On the binary side, the whole array goes to PackArray, and GetArray_ProtocolBase<TechCmd> builds
 * it back up. On the text side, ArrayToString and ParseArray fill the same roles. Base members
 * always come before the array in both forms.
 */
using System;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class C2M_TechLevelUp : ProtocolBase
	{
		public C2M_TechLevelUp() : base()
		{
			ID = ProtocolID.C2M_TechLevelUp;

		}

		/// <summary>
		/// Starts as an empty array instead of null, so by default it holds zero commands.
		/// </summary>
		public TechCmd[]					aTechCmdS = new TechCmd[0];			//升级命令组

		public static new C2M_TechLevelUp Load(byte[] UnpackData)
		{
			C2M_TechLevelUp protocol = new C2M_TechLevelUp();
			protocol.Unpack(UnpackData);
			return protocol;
		}

		public static new C2M_TechLevelUp Load(string p)
		{
            C2M_TechLevelUp protocol = new C2M_TechLevelUp();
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

			packer.PackArray(aTechCmdS);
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

			// The field is set to the newly returned array rather than having the old array filled
			// in place.
			aTechCmdS = Unpacker.GetArray_ProtocolBase<TechCmd>();
		}

		//返回逗号隔开的成员变量列表(外部默认支持结构体嵌套，最后几个成员变量会被加上{}，如果需要重写，解析时注意剔除掉{})
		public override string DefaultToString()
		{
			string pResult = base.DefaultToString();
			if (pResult != "") pResult = "{" + pResult + "},";

			// ArrayToString supplies the text for the whole array, and a single comma after it
			// closes this field.
			pResult += ArrayToString(aTechCmdS) + ",";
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

			// aTechCmdS is passed as an out parameter, so the field is assigned again whether or
			// not ParseArray succeeds.
			if (!ParseArray<TechCmd>(ref p, out aTechCmdS)) return false;

			return true;
		}
	}
}
