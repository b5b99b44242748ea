/*
 * Carries the reply to C2M_GetFightBossInfo, as named in its header: an array of
 * DB_FIGHTBOSSINFO_DATA records, each bundling a boss record, an award record and names. The array
 * is the only field, and it goes through packing, unpacking, text output and parsing as one unit
 * after the base content.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer {
    /// <summary>
    /// 返回BOSS战信息
    /// </summary>
    /// <&refclass=TELRELIN.Network.Protocols.GameClient.GameServer.C2M_GetFightBossInfo/&>
    public class M2C_GetFightBossInfo : ProtocolBase {
        public M2C_GetFightBossInfo() {
            ID = ProtocolID.M2C_GetFightBossInfo;
        }

        public static M2C_GetFightBossInfo Load(byte[] UnpackData) {
            M2C_GetFightBossInfo _p = new M2C_GetFightBossInfo();
            _p.Unpack(UnpackData);
            return _p;
        }

        public static M2C_GetFightBossInfo Load(string p) {
            M2C_GetFightBossInfo _p = new M2C_GetFightBossInfo();
            _p.Parse(p);
            return _p;
        }

        /// <summary>
        /// Starts as an empty array, so a reply with no records still packs and prints without a
        /// null array.
        /// </summary>
        public DB_FIGHTBOSSINFO_DATA[] FightBossInfos = new DB_FIGHTBOSSINFO_DATA[0];

        #region Default PACK

        public override void DefaultPack(bool packID) {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);

            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer) {
            base.PackMembers(ref packer); 
            // Packed after the base members, matching the single array read in UnpackMembers.
            packer.PackArray(FightBossInfos);
        }

        #endregion

        #region Default UNPACK

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
            BinaryUnpacker unpack = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpack.GetU32();

            UnpackMembers(ref unpack);

            UnpackedIndex = unpack.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
            base.UnpackMembers(ref Unpacker); 
            FightBossInfos = Unpacker.GetArray_ProtocolBase<DB_FIGHTBOSSINFO_DATA>();
        }

        #endregion

        #region Default to string

        public override string DefaultToString() {
            string str = base.DefaultToString();

            if (str != "") str = "{" + str + "},";
            // The whole array is turned into text by ArrayToString and followed by one comma.
            str = ((str + ProtocolBase.ArrayToString(FightBossInfos)) + ",");
            return str;
        }

        #endregion

        #region Default parse

        public override bool DefaultParse(ref string p) {
            // Empty text counts as success and leaves FightBossInfos as it was.
            if (p == "") return true;

            if (p[0] == '{') {
                string sub_p = p.Substring(1);

                if (base.DefaultParse(ref sub_p)) {
                    int next_paren = sub_p.IndexOf("},");
                    if (next_paren >= 0) p = sub_p.Substring(next_paren + 2);
                }
            }
            // ParseArray assigns through out, so FightBossInfos is overwritten even when the call
            // fails and the result is false.
            if (!ParseArray<DB_FIGHTBOSSINFO_DATA>(ref p, out FightBossInfos)) return false;

            return true;
        }

        #endregion
    }
}
