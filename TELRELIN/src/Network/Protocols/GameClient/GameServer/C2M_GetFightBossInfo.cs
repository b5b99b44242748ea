/*
 * Defines a request with no fields of its own, carrying only whatever the base class packs and
 * prints, with its paired response type named in the header. Its pack, unpack, text and parse
 * methods keep the same structure as the messages that do have fields, and each one simply defers
 * to the base.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer {
    /// <summary>
    /// BOSS战信息
    /// </summary>
    /// <&resultclass=TELRELIN.Network.Protocols.GameClient.GameServer.M2C_GetFightBossInfo/&>
    public class C2M_GetFightBossInfo : ProtocolBase {
        public C2M_GetFightBossInfo() {
            ID = ProtocolID.C2M_GetFightBossInfo;
        }

        public static C2M_GetFightBossInfo Load(byte[] UnpackData) {
            C2M_GetFightBossInfo _p = new C2M_GetFightBossInfo();
            _p.Unpack(UnpackData);
            return _p;
        }

        public static C2M_GetFightBossInfo Load(string p) {
            C2M_GetFightBossInfo _p = new C2M_GetFightBossInfo();
            _p.Parse(p);
            return _p;
        }

        #region Default PACK

        public override void DefaultPack(bool packID) {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);

            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        /// <summary>
        /// Only the base members are written, so apart from an optional ID the body is just the
        /// base content.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer) {
            base.PackMembers(ref packer);
        }

        #endregion

        #region Default UNPACK

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID) {
            BinaryUnpacker unpack = new BinaryUnpacker(UnpackData);
            // When unpackID is true, the first unsigned 32-bit value read replaces the ID set by
            // the constructor.
            if (unpackID) ID = (ProtocolID)unpack.GetU32();

            UnpackMembers(ref unpack);

            UnpackedIndex = unpack.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker) {
            base.UnpackMembers(ref Unpacker);
        }

        #endregion

        #region Default to string

        public override string DefaultToString() {
            string str = base.DefaultToString();

            // A non-empty base string is wrapped as "{...},", and an empty one leaves the result
            // empty.
            if (str != "") str = "{" + str + "},";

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
                    // After a successful base parse, p moves past the first "},"; no fields
                    // follow, so the result is true whatever remains.
                    if (next_paren >= 0) p = sub_p.Substring(next_paren + 2);
                }
            }

            return true;
        }

        #endregion
    }
}
