/*
 * Bundles two nested protocol objects, a DB_TOWN_TREASURE_DATA and a DB_TOWN_DATA, together with a
 * damage value, a flag, a 32-bit ID and an amount. On the binary side, the nested objects are
 * written into this message's own buffer through PackProtocolBase and read back through
 * GetProtocolBase, with both calls given false. On the text side, each nested object is wrapped in
 * its own braces. All six fields go through packing, unpacking, formatting and parsing in the same
 * order, and those four methods must keep matching.
 */
using System;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_AttackTownMonster : ProtocolBase
    {
        public M2C_AttackTownMonster()
            : base()
        {
            ID = ProtocolID.M2C_AttackTownMonster;

        }

        /// <summary>
        /// Both nested objects are created up front, so DefaultToString can call ToString on them
        /// even for a newly constructed instance.
        /// </summary>
        public DB_TOWN_TREASURE_DATA dbTownTreasureData = new DB_TOWN_TREASURE_DATA();		//野怪信息
        public DB_TOWN_DATA dbTownData = new DB_TOWN_DATA();		//城海信息
        public int nDamage;		//攻击伤害数值
        public bool isTriggerSkill;		//是否触发特技
        public uint unGetTownTreasureXID;		//采集10取1
        public int nGetAmount;		//采集10取1

        public static new M2C_AttackTownMonster Load(byte[] UnpackData)
        {
            M2C_AttackTownMonster protocol = new M2C_AttackTownMonster();
            protocol.Unpack(UnpackData);
            return protocol;
        }

        public static new M2C_AttackTownMonster Load(string p)
        {
            M2C_AttackTownMonster protocol = new M2C_AttackTownMonster();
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

            // The same false flag is passed here and to GetProtocolBase in UnpackMembers. Both
            // sides have to pass matching flags, or the byte layouts will not line up.
            packer.PackProtocolBase(dbTownTreasureData, false);
            packer.PackProtocolBase(dbTownData, false);
            packer.Pack_int32(nDamage);
            packer.Pack_boolean(isTriggerSkill);
            packer.Pack_uint32(unGetTownTreasureXID);
            packer.Pack_int32(nGetAmount);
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

            // Each nested object is replaced by the one GetProtocolBase returns rather than being
            // filled in place, so any reference to the old object stops seeing new values.
            dbTownTreasureData = Unpacker.GetProtocolBase<DB_TOWN_TREASURE_DATA>(false);
            dbTownData = Unpacker.GetProtocolBase<DB_TOWN_DATA>(false);
            nDamage = Unpacker.Get_int32();
            isTriggerSkill = Unpacker.Get_boolean();
            unGetTownTreasureXID = Unpacker.Get_uint32();
            nGetAmount = Unpacker.Get_int32();
        }

        //返回逗号隔开的成员变量列表(外部默认支持结构体嵌套，最后几个成员变量会被加上{}，如果需要重写，解析时注意剔除掉{})
        public override string DefaultToString()
        {
            string pResult = base.DefaultToString();
            if (pResult != "") pResult = "{" + pResult + "},";

            // Each nested object's text is placed in braces so that its own commas stay grouped.
            // For example, treasure text "5," becomes "{5,},".
            pResult += "{" + dbTownTreasureData.ToString() + "},";
            pResult += "{" + dbTownData.ToString() + "},";
            pResult += nDamage.ToString("x") + ",";
            // The bool is written as 1 or 0, not as True/False. With nDamage 100 and the flag set,
            // these two steps add "64,1,".
            pResult += isTriggerSkill ? "1," : "0,";
            pResult += unGetTownTreasureXID.ToString("x") + ",";
            pResult += nGetAmount.ToString("x") + ",";
            return pResult;
        }

        //能够接受上面DefaultToString方法得到的字符串，思路是一样的，请参考
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;

            if (p[0] == '{')
            {
                string tmp = p.Substring(1);
                if (base.DefaultParse(ref tmp))
                {
                    int idx = tmp.IndexOf("},");
                    if (idx >= 0)
                        p = tmp.Substring(idx + 2);
                }
            }

            // Matches the "{...}," pieces that DefaultToString writes. Because it is an out
            // parameter, the field is reassigned even when parsing fails.
            if (!ParseProtocol<DB_TOWN_TREASURE_DATA>(ref p, out dbTownTreasureData)) return false;
            if (!ParseProtocol<DB_TOWN_DATA>(ref p, out dbTownData)) return false;
            if (!ParseInt(ref p, ref nDamage)) return false;
            if (!ParseBool(ref p, ref isTriggerSkill)) return false;
            if (!ParseUInt(ref p, ref unGetTownTreasureXID)) return false;
            // The first field that fails ends parsing with false, and the fields after it keep
            // their previous values.
            if (!ParseInt(ref p, ref nGetAmount)) return false;

            return true;
        }
    }
}
