/*
 * Carries the results of an exploration: the explored map record, three numeric amounts, and
 * arrays of new hero and item records. The nested map record is packed and parsed as a protocol
 * object with the false flag, the amounts as 32-bit and 64-bit numbers, and the two arrays as
 * arrays of protocol records. The binary and text forms both follow the order map, Award,
 * Reputation, Money, heroes, items.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer {
    /// <summary>
    /// 探索得到的奖励
    /// </summary>
    public class M2C_GetExploreTreasure : ProtocolBase {
        public M2C_GetExploreTreasure() {
            ID = ProtocolID.M2C_GetExploreTreasure;
        }

        public static M2C_GetExploreTreasure Load(byte[] UnpackData) {
            M2C_GetExploreTreasure _p = new M2C_GetExploreTreasure();
            _p.Unpack(UnpackData);
            return _p;
        }

        public static M2C_GetExploreTreasure Load(string p) {
            M2C_GetExploreTreasure _p = new M2C_GetExploreTreasure();
            _p.Parse(p);
            return _p;
        }

        /// <summary>
        /// Starts as a new empty record, so calling ToString on it during printing does not hit a
        /// null.
        /// </summary>
        public DB_EXPLOREMAP_DATA ExploreMap = new DB_EXPLOREMAP_DATA();

        /// <summary>
        /// Award, Reputation and Money have no initializers and start at 0.
        /// </summary>
        public int Award;					//奖励功勋
        public long Reputation;              //威望
        public long Money;                   //金钱

        public DB_HERO_DATA[] NewHeros = new DB_HERO_DATA[0];		// 新收将

        public DB_ITEM_DATA[] NewItems = new DB_ITEM_DATA[0];		// 道具

        #region Default PACK

        public override void DefaultPack(bool packID) {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);

            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer) {
            base.PackMembers(ref packer); 
            // The map record is packed with false, the same flag UnpackMembers passes to
            // GetProtocolBase; Award is 32-bit, while Reputation and Money are 64-bit.
            packer.PackProtocolBase(ExploreMap, false);
            packer.Pack_int32(Award);
            packer.Pack_int64(Reputation);
            packer.Pack_int64(Money);
            packer.PackArray(NewHeros);
            packer.PackArray(NewItems);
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
            // Reads must follow the exact order and sizes used in PackMembers, because each read
            // continues from where the previous one stopped.
            ExploreMap = Unpacker.GetProtocolBase<DB_EXPLOREMAP_DATA>(false);
            Award = Unpacker.Get_int32();
            Reputation = Unpacker.Get_int64();
            Money = Unpacker.Get_int64();
            NewHeros = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
            NewItems = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
        }

        #endregion

        #region Default to string

        public override string DefaultToString() {
            string str = base.DefaultToString();

            if (str != "") str = "{" + str + "},";
            // The nested map text is wrapped in braces, and the numbers print in lowercase hex, so
            // a Money of 255 appears as "ff".
            str = (str + ("{" + ExploreMap.ToString() + "}") + ","); 
            str = (str + Award.ToString("x")) + ",";
            str = (str + Reputation.ToString("x")) + ",";
            str = (str + Money.ToString("x")) + ",";
            str = ((str + ProtocolBase.ArrayToString(NewHeros)) + ",");
            str = ((str + ProtocolBase.ArrayToString(NewItems)) + ",");
			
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

            // ParseProtocol and ParseArray assign through out, so ExploreMap, NewHeros and
            // NewItems are overwritten by their calls even when a call returns false; the first
            // failure stops parsing.
            if (!ParseProtocol<DB_EXPLOREMAP_DATA>(ref p, out ExploreMap)) return false;
            
            if (!ParseInt(ref p, ref Award)) return false;
            if (!ParseLong(ref p, ref Reputation)) return false;
            if (!ParseLong(ref p, ref Money)) return false;
            if (!ParseArray<DB_HERO_DATA>(ref p, out NewHeros)) return false;
            if (!ParseArray<DB_ITEM_DATA>(ref p, out NewItems)) return false;
			
            return true;
        }

        #endregion
    }
}
