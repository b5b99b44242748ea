/*
 * Carries the item records returned for a buy request, and its header names it as the reply to
 * C2M_BuyItemBossKey. Its only field is an array of DB_ITEM_DATA records, which is packed,
 * unpacked, printed and parsed as one array after whatever the base class contributes.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer {
    /// <summary>
    /// 购买道具返回
    /// </summary>
    /// <&refclass=TELRELIN.Network.Protocols.GameClient.GameServer.C2M_BuyItemBossKey/&>
    public class M2C_BuyItemBossKey : ProtocolBase {
        public M2C_BuyItemBossKey() {
            ID = ProtocolID.M2C_BuyItemBossKey;
        }

        public static M2C_BuyItemBossKey Load(byte[] UnpackData) {
            M2C_BuyItemBossKey _p = new M2C_BuyItemBossKey();
            _p.Unpack(UnpackData);
            return _p;
        }

        public static M2C_BuyItemBossKey Load(string p) {
            M2C_BuyItemBossKey _p = new M2C_BuyItemBossKey();
            _p.Parse(p);
            return _p;
        }

        /// <summary>
        /// Starts as an empty array, so a fresh instance has a non-null array to pack or print.
        /// </summary>
        public DB_ITEM_DATA[] DBItems = new DB_ITEM_DATA[0];

        #region Default PACK

        public override void DefaultPack(bool packID) {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);

            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer) {
            base.PackMembers(ref packer); 
            // The array of nested records is written after the base members, matching the single
            // read in UnpackMembers.
            packer.PackArray(DBItems);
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
            // The field is reassigned to the array that GetArray_ProtocolBase returns, so an
            // instance reused for unpacking no longer refers to its earlier items.
            DBItems = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
        }

        #endregion

        #region Default to string

        public override string DefaultToString() {
            string str = base.DefaultToString();

            if (str != "") str = "{" + str + "},";
            str = ((str + ProtocolBase.ArrayToString(DBItems)) + ",");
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
            // ParseArray assigns through out, so DBItems is overwritten even when it returns
            // false.
            if (!ParseArray<DB_ITEM_DATA>(ref p, out DBItems)) return false;

            return true;
        }

        #endregion
    }
}
