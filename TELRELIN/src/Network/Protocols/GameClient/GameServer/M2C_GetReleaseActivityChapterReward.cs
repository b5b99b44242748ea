/*
 * The server's reply to a chapter reward claim. It carries two item lists: UpdateItems and then
 * GetItems. Both lists have the same element type, and the binary and text codecs each write and
 * read them in that order after the ProtocolBase members. Because the types match, only the order
 * tells the two lists apart.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 充值活动拿奖励返回
    /// </summary>
    public class M2C_GetReleaseActivityChapterReward : ProtocolBase
    {
        // 更新
        public DB_ITEM_DATA[] UpdateItems = new DB_ITEM_DATA[0];
        // 获得
        public DB_ITEM_DATA[] GetItems = new DB_ITEM_DATA[0];
        public M2C_GetReleaseActivityChapterReward()
        {
            // Sets the protocol ID, which DefaultPack writes when packID is true.
            this.ID = ProtocolID.M2C_GetReleaseActivityChapterReward;
        }

        static public M2C_GetReleaseActivityChapterReward Load(byte[] UnpackData)
        {
            M2C_GetReleaseActivityChapterReward mySelf = new M2C_GetReleaseActivityChapterReward();

            mySelf.Unpack(UnpackData);

            return mySelf;
        }

        static public M2C_GetReleaseActivityChapterReward Load(string p)
        {
            M2C_GetReleaseActivityChapterReward mySelf = new M2C_GetReleaseActivityChapterReward();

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

           
            // UpdateItems is written before GetItems. Swapping these two lines without swapping
            // the reads would quietly put each list into the other field, because both hold
            // DB_ITEM_DATA.
            packer.PackArray(UpdateItems);
            
            
            packer.PackArray(GetItems);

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

             
            // The read order mirrors PackMembers: updated items first, then obtained items.
            UpdateItems = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
            
            
            GetItems = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();

        }

        public override string DefaultToString()
        {

            string Result = base.DefaultToString();
            if (Result != "") Result = "{" + Result + "},";

            // The two lists are rendered one after the other, each ending with a comma.
            Result += ArrayToString(UpdateItems) + ",";


            Result += ArrayToString(GetItems) + ",";

            return Result;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty text succeeds and leaves both lists unchanged.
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

            // Parsed in the same order as written. If the first list fails, parsing stops before
            // GetItems is touched.
            if (!ParseArray<DB_ITEM_DATA>(ref p, out UpdateItems)) return false;

            if (!ParseArray<DB_ITEM_DATA>(ref p, out GetItems)) return false;

            return true;
        }
    }
}
