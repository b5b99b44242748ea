/*
 * The server's reply to an activity purchase. It carries an updated point total, a list of updated
 * items, the updated purchase record and the single item obtained. The binary codec writes an int,
 * an array and then two records without IDs, and the text codec follows the same order with hex,
 * ArrayToString and braced records. Each reader must follow its writer's order exactly.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 限时活动购买返回
    /// </summary>
    public class M2C_PurchaseActivityItems : ProtocolBase
    {
        //更新积分
        public int UpdatePoint;
        // 更新Item
        public DB_ITEM_DATA[] UpdateItems = new DB_ITEM_DATA[0];
        // 更新活动
        public DB_ACTIVITY_PURCHASE_DATA UpdateActivityPurchase = new DB_ACTIVITY_PURCHASE_DATA();
        //获取的item
        public DB_ITEM_DATA GetItem = new DB_ITEM_DATA();
        public M2C_PurchaseActivityItems()
        {
            // Sets the protocol ID, which DefaultPack writes when packID is true.
            this.ID = ProtocolID.M2C_PurchaseActivityItems;
        }

        static public M2C_PurchaseActivityItems Load(byte[] UnpackData)
        {
            M2C_PurchaseActivityItems mySelf = new M2C_PurchaseActivityItems();

            mySelf.Unpack(UnpackData);

            return mySelf;
        }

        static public M2C_PurchaseActivityItems Load(string p)
        {
            M2C_PurchaseActivityItems mySelf = new M2C_PurchaseActivityItems();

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

            // Order on the wire: points (4 bytes), the item list, the purchase record, then the
            // obtained item.
            packer.Pack_int32 (UpdatePoint);

           
            packer.PackArray(UpdateItems);


            // Both single records are packed with false (no ID prefix), which matches the false
            // passed to GetProtocolBase below.
            packer.PackProtocolBase(UpdateActivityPurchase, false);


            packer.PackProtocolBase(GetItem, false);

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

            // Reads mirror the writes in PackMembers one for one.
            UpdatePoint = Unpacker.Get_int32 ();

           
            UpdateItems = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();

           
            UpdateActivityPurchase = Unpacker.GetProtocolBase<DB_ACTIVITY_PURCHASE_DATA>(false);


            // The obtained item replaces the default record made by the field initialiser.
            GetItem = Unpacker.GetProtocolBase<DB_ITEM_DATA>(false);

        }

        public override string DefaultToString()
        {

            string Result = base.DefaultToString();
            if (Result != "") Result = "{" + Result + "},";

            // Points are written as lowercase hex, so 250 becomes fa.
            Result += UpdatePoint.ToString("x") + ",";

            Result += ArrayToString(UpdateItems) + ",";


            // Single records are wrapped in braces directly, while the list above goes through
            // ArrayToString.
            Result += "{" + UpdateActivityPurchase.ToString() + "},";

           
            Result += "{" + GetItem.ToString() + "},";
           
            return Result;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty text succeeds and leaves all four fields unchanged.
            if (p == "") return true;

            if (p[0] == '{')
            {
                string tmp = p.Substring(1);
                if (base.DefaultParse(ref tmp))
                {
                    int offset = tmp.IndexOf("},");
                    if (offset >= 0) p = tmp.Substring(offset + 2);
                }
            }

           
            // The first helper that returns false stops the parse; fields after it keep their
            // previous values.
            if (!ParseInt (ref p, ref UpdatePoint)) return false;           

           
            if (!ParseArray<DB_ITEM_DATA>(ref p, out UpdateItems)) return false;
            

            // Records are parsed into out parameters, which replace the objects the fields held
            // before.
            if (!ParseProtocol<DB_ACTIVITY_PURCHASE_DATA>(ref p, out UpdateActivityPurchase)) return false;


            if (!ParseProtocol<DB_ITEM_DATA>(ref p, out GetItem)) return false;
            

            return true;
        }
    }
}
