/*
 * A client request that names one activity item by a 32-bit index. In binary, the index follows
 * the optional ID and the ProtocolBase members. In text it is written as lowercase hex after an
 * optional braced base part, as in {base},a,.
 */
using System;


namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 限时活动购买
    /// </summary>
    public class C2M_PurchaseActivityItems : ProtocolBase
    {
        /// <summary>
        /// index
        /// </summary>
        public int ItemIndex;

        public C2M_PurchaseActivityItems()
        {
            // Sets the protocol ID, which DefaultPack writes when packID is true.
            this.ID = ProtocolID.C2M_PurchaseActivityItems;
        }

        static public C2M_PurchaseActivityItems Load(byte[] UnpackData)
        {
            C2M_PurchaseActivityItems mySelf = new C2M_PurchaseActivityItems();

            mySelf.Unpack(UnpackData);

            return mySelf;
        }

        static public C2M_PurchaseActivityItems Load(string p)
        {
            C2M_PurchaseActivityItems mySelf = new C2M_PurchaseActivityItems();

            mySelf.Parse(p);

            return mySelf;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker Packer;

            Packer = new BinaryPacker();

            // The optional ID comes first, and the reader must pass the same flag to unpackID.
            if (packID) Packer.PackU32((uint)ID);

            this.PackMembers(ref Packer);

            Data = Packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            // Four bytes after the base members; UnpackMembers reads them with Get_int32 at the
            // same point.
            packer.Pack_int32(ItemIndex);        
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

            // Must remain the only read after the base members, to match PackMembers.
            ItemIndex = Unpacker.Get_int32();
        }

        public override string DefaultToString()
        {

            string Result = base.DefaultToString();
            if (Result != "") Result = "{" + Result + "},";
           
            // Hex without a prefix: index 10 is written as a, and -1 as ffffffff.
            Result += ItemIndex.ToString("x") + ",";          

            return Result;
        }
        public override bool DefaultParse(ref string p)
        {
            // Empty text succeeds and leaves ItemIndex unchanged, which is 0 on a fresh instance.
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

            // A false here means the index could not be read from the text.
            if (!ParseInt (ref p, ref ItemIndex)) return false;          
         

            return true;
        }
    }
}
