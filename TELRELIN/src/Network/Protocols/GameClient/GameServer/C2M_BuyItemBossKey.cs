/*
 * Holds a request with three integer fields (an item ID, a count and a currency type) and moves
 * them through two encodings that must stay in step. PackMembers and UnpackMembers handle the
 * binary form, and DefaultToString and DefaultParse handle a comma-separated hex text form, each
 * writing or reading the fields in the same order. The two Load methods build a new instance and
 * fill it from bytes or from text.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer {
    /// <summary>
    /// 购买道具BOSS钥匙
    /// </summary>
    /// <&resultclass=TELRELIN.Network.Protocols.GameClient.GameServer.M2C_BuyItemBossKey/&>
    public class C2M_BuyItemBossKey : ProtocolBase {
        public C2M_BuyItemBossKey() {
            ID = ProtocolID.C2M_BuyItemBossKey;
        }

        public static C2M_BuyItemBossKey Load(byte[] UnpackData) {
            C2M_BuyItemBossKey _p = new C2M_BuyItemBossKey();
            _p.Unpack(UnpackData);
            return _p;
        }

        public static C2M_BuyItemBossKey Load(string p) {
            C2M_BuyItemBossKey _p = new C2M_BuyItemBossKey();
            _p.Parse(p);
            return _p;
        }

        /// <summary>
        /// 要购买的道具
        /// </summary>
        public uint uItemID = new uint();

        /// <summary>
        /// 购买数量
        /// </summary>
        public int nItemNum = new int();

        /// <summary>
        /// 消耗的类型
        /// </summary>
        public int eCoins = new int();

        /// <summary>
        /// 消耗的类型
        /// </summary>
        public enum Coins {
            /// <summary>
            /// These take the default values 0, 1 and 2 in this order; eCoins is a plain int, so
            /// nothing here ties its value to them.
            /// </summary>
            Point,
            Money,
            FriendPoint,
        }

        #region Default PACK

        public override void DefaultPack(bool packID) {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);

            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        /// <summary>
        /// The base members are written first and these three follow in a fixed order, which
        /// UnpackMembers reads back the same way.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer) {
            base.PackMembers(ref packer);
            packer.Pack_uint32(uItemID);
            packer.Pack_int32(nItemNum);
            packer.Pack_int32(eCoins);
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
            uItemID = Unpacker.Get_uint32();
            nItemNum = Unpacker.Get_int32();
            eCoins = Unpacker.Get_int32();
        }

        #endregion

        #region Default to string

        public override string DefaultToString() {
            string str = base.DefaultToString();

            if (str != "") str = "{" + str + "},";
            // Each value is lowercase hex plus a comma, so uItemID 255, nItemNum 2 and eCoins 1
            // with an empty base string give "ff,2,1,".
            str = (str + uItemID.ToString("x")) + ",";
            str = (str + nItemNum.ToString("x")) + ",";
            str = (str + eCoins.ToString("x")) + ",";
            return str;
        }

        #endregion

        #region Default parse

        public override bool DefaultParse(ref string p) {
            // Empty text counts as success and leaves every field as it was.
            if (p == "") return true;

            if (p[0] == '{') {
                string sub_p = p.Substring(1);

                if (base.DefaultParse(ref sub_p)) {
                    int next_paren = sub_p.IndexOf("},");
                    if (next_paren >= 0) p = sub_p.Substring(next_paren + 2);
                }
            }
            // Parsing returns false at the first field that fails, so the fields after it are not
            // read.
            if (!ParseUInt(ref p, ref uItemID)) return false;
            if (!ParseInt(ref p, ref nItemNum)) return false;
            if (!ParseInt(ref p, ref eCoins)) return false;

            return true;
        }

        #endregion
    }
}
