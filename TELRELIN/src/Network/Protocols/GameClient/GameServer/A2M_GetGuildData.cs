/*
 * Holds an account ID, a ranking and a guild's full record set (the guild data, its member, apply
 * and log arrays, gym data and gym machine array), and converts them to and from a binary buffer
 * and comma-separated text. DefaultPack and PackMembers write the fields in a fixed order, and
 * UnpackMembers reads them back in that same order, so the two must change together.
 * DefaultToString and DefaultParse use the same order for the text form. The two Load helpers
 * build a fresh instance and fill it from bytes or text through the inherited Unpack and Parse.
 */
using System;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class A2M_GetGuildData : ProtocolBase
    {
        #region Variables

        public Int64 accountID = 0;
        public int ranking = 0;

        public DB_GUILD_DATA dbGuildData = new DB_GUILD_DATA();
        /// <summary>
        /// Array fields start as empty arrays rather than null, so a fresh instance has no null
        /// arrays to pack or print.
        /// </summary>
        public DB_GUILD_MEMBER_DATA[] dbGuildMemberDatas = new DB_GUILD_MEMBER_DATA[0];
        public DB_GUILD_APPLY_DATA[] dbGuildApplyDatas = new DB_GUILD_APPLY_DATA[0];
        public DB_GUILD_LOG_DATA[] dbGuildLogDatas = new DB_GUILD_LOG_DATA[0];
        public DB_GUILD_GYM_DATA dbGuildGymData = new DB_GUILD_GYM_DATA();
        public DB_GUILD_GYM_MACHINE_DATA[] dbGuildGymMachineDatas = new DB_GUILD_GYM_MACHINE_DATA[0];

        #endregion Variables

        public A2M_GetGuildData()
        {
            ID = ProtocolID.A2M_GetGuildData;
        }
        public static A2M_GetGuildData Load(byte[] UnpackData)
        {
            A2M_GetGuildData theProtocol = new A2M_GetGuildData();
            theProtocol.Unpack(UnpackData);
            return theProtocol;
        }
        public static A2M_GetGuildData Load(string p)
        {
            A2M_GetGuildData theProtocol = new A2M_GetGuildData();
            theProtocol.Parse(p);
            return theProtocol;
        }
        #region Override Functions

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            // The 32-bit protocol ID is written first only when packID is true; the buffer must
            // later be read with the matching unpackID flag, or every later field is read from the
            // wrong position.
            if (packID)
                packer.PackU32((UInt32)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            // Base members come first, then this class's fields; UnpackMembers reads the same
            // sequence, so inserting or reordering a field here needs the same change there.
            base.PackMembers(ref packer);
            packer.Pack_int64(accountID);
            packer.Pack_int32(ranking);
            // The false flag passed to PackProtocolBase is also passed to GetProtocolBase when
            // unpacking; the two must agree for the nested record to line up.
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
            // UnpackedIndex records where the unpacker stopped, so a caller can tell how much of
            // the buffer this message used.
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            accountID = Unpacker.Get_int64();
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
            // If the base produces text, it is wrapped as {base}, ahead of the fields; numbers are
            // then written in hexadecimal, so accountID 255 and ranking 10 give "ff,a,".
            if (p != "")
                p = "{" + p + "},";
            p = p + accountID.ToString("x") + ",";
            p = p + ranking.ToString("x") + ",";
            // Nested records are wrapped in braces and arrays go through ArrayToString, each part
            // followed by a comma as a separator.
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
            // Empty text counts as success and leaves every field at its current value.
            if (p == "")
                return true;

            // A leading brace marks base text: the brace is dropped, the base parses the rest, and
            // on success p moves past the first "}," so field parsing starts right after the base
            // block.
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
            // Fields are parsed in DefaultToString's order; the first failure returns false, and
            // fields after it keep their previous values.
            if (!ParseLong(ref p, ref accountID))
                return false;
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
