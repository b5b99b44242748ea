/*
 * Records the results of one boss fight: a 64-bit fight serial number, an array of invite codes,
 * six int arrays of statistics, and the invite code credited with the kill. The arrays sit side by
 * side, but each one is packed, unpacked, printed and parsed by its own call, so nothing here
 * keeps their lengths equal. The binary and text forms list the fields in the same order, and both
 * must change together if a field is added. DB_FIGHTBOSSINFO_DATA nests one of these as awardData.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 领奖信息
    /// </summary>
    public class DB_AWARDFIGHTBOSS_DATA : ProtocolBase
    {
        public DB_AWARDFIGHTBOSS_DATA()
        {
            ID = ProtocolID.DB_AWARDFIGHTBOSS_DATA;
        }

        public static DB_AWARDFIGHTBOSS_DATA Load(byte[] UnpackData)
        {
            DB_AWARDFIGHTBOSS_DATA _p = new DB_AWARDFIGHTBOSS_DATA();
            _p.Unpack(UnpackData);
            return _p;
        }

        public static DB_AWARDFIGHTBOSS_DATA Load(string p)
        {
            DB_AWARDFIGHTBOSS_DATA _p = new DB_AWARDFIGHTBOSS_DATA();
            _p.Parse(p);
            return _p;
        }

        /// <summary>
        /// 打BOSS流水号
        /// </summary>
        public long lFightBossId = 0;
       
        /// <summary>
        /// 玩家邀请码
        /// </summary>
        public string[] InviteIds = new string[0];

        /// <summary>
        /// 单次伤害
        /// </summary>
        public int[] SingleHits = new int[0];

        /// <summary>
        /// 累计伤害
        /// </summary>
        public int[] HeapHits = new int[0];

        /// <summary>
        /// 技能累计伤害
        /// </summary>
        public int[] SkillHits = new int[0];

        /// <summary>
        /// 普通攻击伤害
        /// </summary>
        public int[] NormalHits = new int[0];

        /// <summary>
        /// 战斗次数
        /// </summary>
        public int[] ChallengeNums = new int[0];

        /// <summary>
        /// 技能攻击次数
        /// </summary>
        public int[] SkillNums = new int[0];

        /// <summary>
        /// 击杀玩家邀请码
        /// </summary>
        public string KillInviteid = "";

        #region Default PACK

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);

            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        /// <summary>
        /// The base members come first, then the serial number, the seven arrays and the kill
        /// invite code, in exactly the order UnpackMembers reads them; reordering either side
        /// misreads every field after the change.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(lFightBossId);
            packer.PackArray(InviteIds);
            packer.PackArray(SingleHits);
            packer.PackArray(HeapHits);
            packer.PackArray(SkillHits);
            packer.PackArray(NormalHits);
            packer.PackArray(ChallengeNums);
            packer.PackArray(SkillNums);
            packer.Pack_string(KillInviteid);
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
            lFightBossId = Unpacker.Get_int64();
            // Each array field is reassigned to what the unpacker returns, so the old array object
            // itself is not modified.
            InviteIds = Unpacker.GetArray_string();
            SingleHits = Unpacker.GetArray_int32();
            HeapHits = Unpacker.GetArray_int32();
            SkillHits = Unpacker.GetArray_int32();
            NormalHits = Unpacker.GetArray_int32();
            ChallengeNums = Unpacker.GetArray_int32();
            SkillNums = Unpacker.GetArray_int32();
            KillInviteid = Unpacker.Get_string();
        }

        #endregion

        #region Default to string

        public override string DefaultToString()
        {
            string str = base.DefaultToString();

            if (str != "") str = "{" + str + "},";
            // Numbers print as lowercase hex, so an lFightBossId of 4096 becomes "1000"; arrays go
            // through ArrayToString, and every value is followed by a comma.
            str = (str + lFightBossId.ToString("x")) + ",";
            str = ((str + ProtocolBase.ArrayToString(InviteIds)) + ",");
            str = ((str + ProtocolBase.ArrayToString(SingleHits)) + ",");
            str = ((str + ProtocolBase.ArrayToString(HeapHits)) + ",");
            str = ((str + ProtocolBase.ArrayToString(SkillHits)) + ",");
            str = ((str + ProtocolBase.ArrayToString(NormalHits)) + ",");
            str = ((str + ProtocolBase.ArrayToString(ChallengeNums)) + ",");
            str = ((str + ProtocolBase.ArrayToString(SkillNums)) + ",");
            // Adding "" turns a null KillInviteid into an empty string, so a null field prints as
            // an empty slot between commas.
            str = (str + (KillInviteid + "")) + ",";
            return str;
        }

        #endregion

        #region Default parse

        public override bool DefaultParse(ref string p)
        {
            // Empty text counts as success and leaves every field unchanged.
            if (p == "") return true;

            // A leading brace starts the base section: the base parses the text after it, and only
            // on success does p jump past the first "}," to this class's fields.
            if (p[0] == '{')
            {
                string sub_p = p.Substring(1);

                if (base.DefaultParse(ref sub_p))
                {
                    int next_paren = sub_p.IndexOf("},");
                    if (next_paren >= 0) p = sub_p.Substring(next_paren + 2);
                }
            }
            if (!ParseLong(ref p, ref lFightBossId)) return false;
            // ParseArray assigns through out, so each array field is overwritten by its call even
            // when that call returns false.
            if (!ParseArray(ref p, out InviteIds)) return false;
            if (!ParseArray(ref p, out SingleHits)) return false;
            if (!ParseArray(ref p, out HeapHits)) return false;
            if (!ParseArray(ref p, out SkillHits)) return false; 
            if (!ParseArray(ref p, out NormalHits)) return false;
            if (!ParseArray(ref p, out ChallengeNums)) return false;
            if (!ParseArray(ref p, out SkillNums)) return false;
            // Any failure returns false at once, and the fields after it are not parsed.
            if (!ParseString(ref p, ref KillInviteid)) return false;

            return true;
        }

        #endregion
    }
}
