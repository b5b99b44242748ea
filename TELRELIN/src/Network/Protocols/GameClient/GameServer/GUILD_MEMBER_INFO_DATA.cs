/*
 * Groups one guild member's stored record with arrays of hero and equipment records, and converts
 * the group to and from a binary buffer and comma-separated text. The member record is nested as a
 * single object, while heroes and equipment are variable-length arrays read back by
 * GetArray_ProtocolBase and ParseArray. Every conversion walks the member record, heroes and
 * equipment in that order.
 */
using System;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class GUILD_MEMBER_INFO_DATA : ProtocolBase
    {
        #region Variables

        public DB_GUILD_MEMBER_DATA dbGuildMemberData = new DB_GUILD_MEMBER_DATA();
        /// <summary>
        /// Both arrays start empty rather than null, so a fresh instance describes a member with no
        /// heroes or equipment.
        /// </summary>
        public DB_HERO_DATA[] dbHeroDatas = new DB_HERO_DATA[0];
        public DB_EQUIP_DATA[] dbEquipDatas = new DB_EQUIP_DATA[0];

        #endregion Variables

        public GUILD_MEMBER_INFO_DATA()
        {
            ID = ProtocolID.GUILD_MEMBER_INFO_DATA;
        }
        public static GUILD_MEMBER_INFO_DATA Load(byte[] UnpackData)
        {
            GUILD_MEMBER_INFO_DATA theProtocol = new GUILD_MEMBER_INFO_DATA();
            theProtocol.Unpack(UnpackData);
            return theProtocol;
        }
        public static GUILD_MEMBER_INFO_DATA Load(string p)
        {
            GUILD_MEMBER_INFO_DATA theProtocol = new GUILD_MEMBER_INFO_DATA();
            theProtocol.Parse(p);
            return theProtocol;
        }
        #region Override Functions

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((UInt32)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // The member record comes first, written with the same false flag that UnpackMembers
            // passes to GetProtocolBase; the two arrays follow, heroes before equipment.
            packer.PackProtocolBase(dbGuildMemberData, false);
            packer.PackArray(dbHeroDatas);
            packer.PackArray(dbEquipDatas);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            // UnpackedIndex records the unpacker's position after the last array, so callers can
            // see where this message ended in the buffer.
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            dbGuildMemberData = Unpacker.GetProtocolBase<DB_GUILD_MEMBER_DATA>(false);
            dbHeroDatas = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
            dbEquipDatas = Unpacker.GetArray_ProtocolBase<DB_EQUIP_DATA>();
        }
        public override string DefaultToString()
        {
            string p = base.DefaultToString();
            if (p != "")
                p = "{" + p + "},";
            // The text layout is {member record}, followed by each array's ArrayToString output,
            // with a comma after every part.
            p = p + "{" + dbGuildMemberData.ToString() + "},";
            p = p + ArrayToString(dbHeroDatas) + ",";
            p = p + ArrayToString(dbEquipDatas) + ",";
            return p;
        }
        public override bool DefaultParse(ref string p)
        {
            if (p == "")
                return true;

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
            // A false from any step returns immediately, so fields after the failing one keep
            // their previous values.
            if (!ParseProtocol(ref p, out dbGuildMemberData))
                return false;
            if (!ParseArray(ref p, out dbHeroDatas))
                return false;
            if (!ParseArray(ref p, out dbEquipDatas))
                return false;

            return true;
        }
        #endregion
    }
}
