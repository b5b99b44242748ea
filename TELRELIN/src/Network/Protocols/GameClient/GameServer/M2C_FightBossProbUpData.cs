/*
 * Carries two numbers after the base class content: an int named iProbability and a long named
 * lNextFightBossTime. Binary packing writes them as 32-bit and 64-bit values in that order, and
 * the text form prints both in lowercase hex, so both pairs of methods must change together.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer {
    public class M2C_FightBossProbUpData : ProtocolBase {
        public M2C_FightBossProbUpData() {
            ID = ProtocolID.M2C_FightBossProbUpData;
        }

        public static M2C_FightBossProbUpData Load(byte[] UnpackData) {
            M2C_FightBossProbUpData _p = new M2C_FightBossProbUpData();
            _p.Unpack(UnpackData);
            return _p;
        }

        public static M2C_FightBossProbUpData Load(string p) {
            M2C_FightBossProbUpData _p = new M2C_FightBossProbUpData();
            _p.Parse(p);
            return _p;
        }

        /// <summary>
        /// new int() gives the zero value, so this starts at 0.
        /// </summary>
        public int iProbability = new int();

        /// <summary>
        /// Packed as a 64-bit value and printed in hex; nothing here converts it to or from a
        /// DateTime.
        /// </summary>
        public long lNextFightBossTime = new long();

        #region Default PACK

        public override void DefaultPack(bool packID) {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);

            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer) {
            base.PackMembers(ref packer);
            // The int is written before the long, and UnpackMembers reads them back in the same
            // order and at the same sizes.
            packer.Pack_int32(iProbability);
            packer.Pack_int64(lNextFightBossTime);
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
            iProbability = Unpacker.Get_int32();
            lNextFightBossTime = Unpacker.Get_int64();
        }

        #endregion

        #region Default to string

        public override string DefaultToString() {
            string str = base.DefaultToString();

            if (str != "") str = "{" + str + "},";
            // Because output is hex, an iProbability of 100 prints as "64" and a negative value
            // such as -1 prints as "ffffffff".
            str = (str + iProbability.ToString("x")) + ",";
            str = (str + lNextFightBossTime.ToString("x")) + ",";
            return str;
        }

        #endregion

        #region Default parse

        public override bool DefaultParse(ref string p) {
            if (p == "") return true;

            if (p[0] == '{') {
                string sub_p = p.Substring(1);

                if (base.DefaultParse(ref sub_p)) {
                    int next_paren = sub_p.IndexOf("},");
                    if (next_paren >= 0) p = sub_p.Substring(next_paren + 2);
                }
            }
            // Parsing reads the int before the long and returns false at the first field that
            // fails.
            if (!ParseInt(ref p, ref iProbability)) return false;
            if (!ParseLong(ref p, ref lNextFightBossTime)) return false;

            return true;
        }

        #endregion
    }
}
