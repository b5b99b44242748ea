/*
 * A server message that carries a list of activity purchase records. In binary the list follows
 * the optional ID and the ProtocolBase members; in text it follows an optional braced base part.
 * The same array helpers write and read the list at the same position in both directions.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 更新商品活动
    /// </summary>
    public class M2C_UpdateActivityPurchase : ProtocolBase
    {
        /// <summary>
        /// 活动商品状态
        /// </summary>
        public DB_ACTIVITY_PURCHASE_DATA[] dbActivityPurchaseDatas = new DB_ACTIVITY_PURCHASE_DATA[0];

        public M2C_UpdateActivityPurchase()
        {
            // Sets the protocol ID, which DefaultPack writes when packID is true.
            this.ID = ProtocolID.M2C_UpdateActivityPurchase;
        }

        static public M2C_UpdateActivityPurchase Load(byte[] UnpackData)
        {
            M2C_UpdateActivityPurchase mySelf = new M2C_UpdateActivityPurchase();

            mySelf.Unpack(UnpackData);

            return mySelf;
        }

        static public M2C_UpdateActivityPurchase Load(string p)
        {
            M2C_UpdateActivityPurchase mySelf = new M2C_UpdateActivityPurchase();

            mySelf.Parse(p);

            return mySelf;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker Packer;

            Packer = new BinaryPacker();

            // The optional ID comes first, and the reader's unpackID flag must match.
            if (packID) Packer.PackU32((uint)ID);

            this.PackMembers(ref Packer);

            Data = Packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {         

            base.PackMembers(ref packer);

            // The list is the only member after the base fields; PackArray handles how its
            // elements are encoded.
            packer.PackArray(dbActivityPurchaseDatas);

        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker;

            Unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();

            this.UnpackMembers(ref Unpacker);

            this.UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            // The decoded array replaces the field as a whole and is never merged with earlier
            // entries.
            dbActivityPurchaseDatas = Unpacker.GetArray_ProtocolBase<DB_ACTIVITY_PURCHASE_DATA>();

        }

        public override string DefaultToString()
        {

            string Result = base.DefaultToString();
            if (Result != "") Result = "{" + Result + "},";

            // The list text ends with a comma, like every field in these messages.
            Result += ArrayToString(dbActivityPurchaseDatas) + ",";

            return Result;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty text succeeds and keeps the current list.
            if (p == "") return true;

            // Skips a braced base section: the base parser reads it, then p moves past the first
            // }, left in the text.
            if (p[0] == '{')
            {
                string tmp = p.Substring(1);
                if (base.DefaultParse(ref tmp))
                {
                    int offset = tmp.IndexOf("},");
                    if (offset >= 0) p = tmp.Substring(offset + 2);
                }
            }

            // The list comes back through an out parameter, which replaces the previous array.
            if (!ParseArray<DB_ACTIVITY_PURCHASE_DATA>(ref p, out dbActivityPurchaseDatas)) return false;

            return true;
        }
    }
}
