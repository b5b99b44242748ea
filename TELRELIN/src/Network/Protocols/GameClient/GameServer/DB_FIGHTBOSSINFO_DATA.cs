/*
 * Bundles one boss fight record, its award record and an array of player names so they travel as
 * one unit. Both records are nested whole: they are packed and unpacked with the same false flag,
 * printed inside braces, and parsed back as protocol objects, always in the order boss data, award
 * data, names. M2C_GetFightBossInfo carries an array of these bundles.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 用户显示BOSS战信息
    /// </summary>
    public class DB_FIGHTBOSSINFO_DATA : ProtocolBase 
    {
        public DB_FIGHTBOSSINFO_DATA()
        {
            ID = ProtocolID.DB_FIGHTBOSSINFO_DATA;
        }

        public static DB_FIGHTBOSSINFO_DATA Load(byte[] UnpackData)
        {
            DB_FIGHTBOSSINFO_DATA _p = new DB_FIGHTBOSSINFO_DATA();
            _p.Unpack(UnpackData);
            return _p;
        }

        /// <summary>
        /// BOSS的信息
        /// </summary>
        public DB_FIGHTBOSS_DATA bossData = new DB_FIGHTBOSS_DATA();

        /// <summary>
        /// 领奖信息
        /// </summary>
        public DB_AWARDFIGHTBOSS_DATA awardData = new DB_AWARDFIGHTBOSS_DATA();

        /// <summary>
        /// 邀请码对应的玩家名字
        /// </summary>
        public string[] InviteNames = new string[0];

        public static DB_FIGHTBOSSINFO_DATA Load(string p)
        {
            DB_FIGHTBOSSINFO_DATA _p = new DB_FIGHTBOSSINFO_DATA();
            _p.Parse(p);
            return _p;
        }

        #region Default PACK

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);

            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        /// <summary>
        /// The false flag passed for each nested record must stay the same as the one passed to
        /// GetProtocolBase in UnpackMembers, since each side reads what the other writes.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer); 
            packer.PackProtocolBase(bossData, false);
            packer.PackProtocolBase(awardData, false);
            packer.PackArray(InviteNames);
        }

        #endregion

        #region Default UNPACK

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpack = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpack.GetU32();

            UnpackMembers(ref unpack);

            UnpackedIndex = unpack.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            // Both nested fields are reassigned to the objects GetProtocolBase returns rather than
            // being filled in place.
            bossData = Unpacker.GetProtocolBase<DB_FIGHTBOSS_DATA>(false);
            awardData = Unpacker.GetProtocolBase<DB_AWARDFIGHTBOSS_DATA>(false);
            InviteNames = Unpacker.GetArray_string();
        }

        #endregion

        #region Default to string

        public override string DefaultToString()
        {
            string str = base.DefaultToString();

            if (str != "") str = "{" + str + "},";
            // Each nested record's ToString result is wrapped in braces and followed by a comma.
            str = (str + ("{" + bossData.ToString() + "}") + ",");
            str = (str + ("{" + awardData.ToString() + "}") + ",");
            str = ((str + ProtocolBase.ArrayToString(InviteNames)) + ",");
            return str;
        }

        #endregion

        #region Default parse

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;

            // A leading brace is handed to the base parser first, and only after a successful base
            // parse does p move past the first "},".
            if (p[0] == '{')
            {
                string sub_p = p.Substring(1);

                if (base.DefaultParse(ref sub_p))
                {
                    int next_paren = sub_p.IndexOf("},");
                    if (next_paren >= 0) p = sub_p.Substring(next_paren + 2);
                }
            }
            // ParseProtocol assigns through out, so bossData and awardData are overwritten even if
            // parsing fails; the first failing step returns false and stops.
            if (!ParseProtocol<DB_FIGHTBOSS_DATA>(ref p, out bossData)) return false;
            if (!ParseProtocol<DB_AWARDFIGHTBOSS_DATA>(ref p, out awardData)) return false;
            if (!ParseArray(ref p, out InviteNames)) return false;

            return true;
        }

        #endregion
    }
}
