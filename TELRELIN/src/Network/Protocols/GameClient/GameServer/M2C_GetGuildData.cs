/*
 * Carries a guild's ranking and full record set (guild data, member, apply and log arrays, gym
 * data and gym machine array), and converts them to and from a binary buffer and comma-separated
 * text. Its fields match A2M_GetGuildData in this document minus accountID, so here ranking is the
 * first field after the base members. PackMembers and UnpackMembers share one field order, and
 * DefaultToString and DefaultParse share the same order for text.
 */
using System;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_GetGuildData : ProtocolBase
    {
        #region Variables

        /// <summary>
        /// Starts at zero; stored and sent as a 32-bit int.
        /// </summary>
        public int ranking = 0;

        public DB_GUILD_DATA dbGuildData = new DB_GUILD_DATA();
        /// <summary>
        /// Arrays start empty rather than null.
        /// </summary>
        public DB_GUILD_MEMBER_DATA[] dbGuildMemberDatas = new DB_GUILD_MEMBER_DATA[0];
        public DB_GUILD_APPLY_DATA[] dbGuildApplyDatas = new DB_GUILD_APPLY_DATA[0];
        public DB_GUILD_LOG_DATA[] dbGuildLogDatas = new DB_GUILD_LOG_DATA[0];
        public DB_GUILD_GYM_DATA dbGuildGymData = new DB_GUILD_GYM_DATA();
        public DB_GUILD_GYM_MACHINE_DATA[] dbGuildGymMachineDatas = new DB_GUILD_GYM_MACHINE_DATA[0];

        #endregion Variables

        public M2C_GetGuildData()
        {
            ID = ProtocolID.M2C_GetGuildData;
        }
        public static M2C_GetGuildData Load(byte[] UnpackData)
        {
            M2C_GetGuildData theProtocol = new M2C_GetGuildData();
            theProtocol.Unpack(UnpackData);
            return theProtocol;
        }
        public static M2C_GetGuildData Load(string p)
        {
            M2C_GetGuildData theProtocol = new M2C_GetGuildData();
            theProtocol.Parse(p);
            return theProtocol;
        }
        #region Override Functions

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            // The optional 32-bit ID prefix must be matched by the unpackID flag when the buffer
            // is read.
            if (packID)
                packer.PackU32((UInt32)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int32(ranking);
            // Single nested records use the false flag, matched by GetProtocolBase(false) in
            // UnpackMembers; arrays use PackArray and GetArray_ProtocolBase.
            packer.PackProtocolBase(dbGuildData, false);
            packer.PackArray(dbGuildMemberDatas);
            packer.PackArray(dbGuildApplyDatas);
            packer.PackArray(dbGuildLogDatas);
            packer.PackProtocolBase(dbGuildGymData, false);
            packer.PackArray(dbGuildGymMachineDatas);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            // Reads follow PackMembers exactly: ranking, guild record, members, applications,
            // logs, gym record, gym machines.
            ranking = Unpacker.Get_int32();
            dbGuildData = Unpacker.GetProtocolBase<DB_GUILD_DATA>(false);
            dbGuildMemberDatas = Unpacker.GetArray_ProtocolBase<DB_GUILD_MEMBER_DATA>();
            dbGuildApplyDatas = Unpacker.GetArray_ProtocolBase<DB_GUILD_APPLY_DATA>();
            dbGuildLogDatas = Unpacker.GetArray_ProtocolBase<DB_GUILD_LOG_DATA>();
            dbGuildGymData = Unpacker.GetProtocolBase<DB_GUILD_GYM_DATA>(false);
            dbGuildGymMachineDatas = Unpacker.GetArray_ProtocolBase<DB_GUILD_GYM_MACHINE_DATA>();
        }
        public override string DefaultToString()
        {
            string p = base.DefaultToString();
            if (p != "")
                p = "{" + p + "},";
            // ranking is written in hexadecimal, so a ranking of 12 appears as "c," before the
            // braced guild record.
            p = p + ranking.ToString("x") + ",";
            p = p + "{" + dbGuildData.ToString() + "},";
            p = p + ArrayToString(dbGuildMemberDatas) + ",";
            p = p + ArrayToString(dbGuildApplyDatas) + ",";
            p = p + ArrayToString(dbGuildLogDatas) + ",";
            p = p + "{" + dbGuildGymData.ToString() + "},";
            p = p + ArrayToString(dbGuildGymMachineDatas) + ",";
            return p;
        }
        public override bool DefaultParse(ref string p)
        {
            // Empty input returns true without touching any field.
            if (p == "")
                return true;

            // A leading brace holds base text; once the base parses it, p continues after the
            // first "}," in the remaining text.
            if (p[0] == '{')
            {
                string theRemain = p.Substring(1);
                if (base.DefaultParse(ref theRemain))
                {
                    int idx = theRemain.IndexOf("},");
                    if (idx >= 0)
                        p = theRemain.Substring(idx + 2);
                }
            }
            // Each step must succeed for the next to run; a false return leaves later fields with
            // their earlier values.
            if (!ParseInt(ref p, ref ranking))
                return false;
            if (!ParseProtocol(ref p, out dbGuildData))
                return false;
            if (!ParseArray(ref p, out dbGuildMemberDatas))
                return false;
            if (!ParseArray(ref p, out dbGuildApplyDatas))
                return false;
            if (!ParseArray(ref p, out dbGuildLogDatas))
                return false;
            if (!ParseProtocol(ref p, out dbGuildGymData))
                return false;
            if (!ParseArray(ref p, out dbGuildGymMachineDatas))
                return false;

            return true;
        }
        #endregion
    }
}
