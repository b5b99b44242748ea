/*
 * Carries a list of hero records, one gym-wide record and a list of gym machine records as a
 * single protocol message. The two lists go through the array helpers of the packer, the unpacker
 * and the text code, while the single record uses the nested-object helpers. Every form keeps the
 * order heroes, gym record, machines. The constructor sets the message ID that the binary form can
 * carry as a leading 32-bit value.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    //吐槽历练机所得结算返回(Mapserver->client)
    public class M2C_SettleGuildGymMachines : ProtocolBase
    {
        /// <summary>
        /// Empty arrays are used rather than null, so a fresh message starts with zero heroes and
        /// zero machines.
        /// </summary>
        public DB_HERO_DATA[] dbHeroDatas = new DB_HERO_DATA[0]; //结算后的武将数据
        public DB_GUILD_GYM_DATA dbGuildGymData = new DB_GUILD_GYM_DATA(); //结算后的历练场全局信息
        public DB_GUILD_GYM_MACHINE_DATA[] dbGuildGymMachineDatas = new DB_GUILD_GYM_MACHINE_DATA[0]; //结算后的历练机数据

        public M2C_SettleGuildGymMachines()
            : base()
        {
            ID = ProtocolID.M2C_SettleGuildGymMachines;
        }

        static public M2C_SettleGuildGymMachines Load(byte[] UnpackData)
        {
            M2C_SettleGuildGymMachines retval = new M2C_SettleGuildGymMachines();
            retval.Unpack(UnpackData);
            return retval;
        }

        static public M2C_SettleGuildGymMachines Load(string p)
        {
            M2C_SettleGuildGymMachines retval = new M2C_SettleGuildGymMachines();
            retval.Parse(p);
            return retval;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((UInt32)(ID));
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.PackArray(dbHeroDatas);
            packer.PackProtocolBase(dbGuildGymData, false);
            // Both arrays are written with PackArray and read with GetArray_ProtocolBase, which
            // take no extra flag, unlike the single record.
            packer.PackArray(dbGuildGymMachineDatas);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
                this.ID = (ProtocolID)Unpacker.GetU32();

            UnpackMembers(ref Unpacker);
            // Stores the position after the last machine record, which is how many bytes of
            // UnpackData this message used.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            dbHeroDatas = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
            dbGuildGymData = Unpacker.GetProtocolBase<DB_GUILD_GYM_DATA>(false);
            dbGuildGymMachineDatas = Unpacker.GetArray_ProtocolBase<DB_GUILD_GYM_MACHINE_DATA>();
        }

        public override string DefaultToString()
        {
            string ret = base.DefaultToString();
            if (ret != "") ret = "{" + ret + "},";
            // ArrayToString prints the arrays without braces added by this method, while the
            // single gym record gets its braces here.
            ret = ret + ProtocolBase.ArrayToString(dbHeroDatas) + ",";
            ret = ret + "{" + dbGuildGymData.ToString() + "},";
            ret = ret + ProtocolBase.ArrayToString(dbGuildGymMachineDatas) + ",";

            return ret;
        }

        public override bool DefaultParse(ref string p)
        {
            // An empty string parses as success, and on a fresh message the arrays stay empty.
            if (p == "") return true;

            if (p[0] == '{')
            {
                string s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    int idx = s.IndexOf("},");
                    if (idx >= 0)
                        p = s.Substring(idx + 2);
                }
            }

            if (false == ParseArray<DB_HERO_DATA>(ref p, out dbHeroDatas)) return false;
            if (false == ParseProtocol<DB_GUILD_GYM_DATA>(ref p, out dbGuildGymData)) return false;
            if (false == ParseArray<DB_GUILD_GYM_MACHINE_DATA>(ref p, out dbGuildGymMachineDatas)) return false;

            return true;
        }

    }
}
