/*
 * Carries an array of DB_ITEM_DATA records in two encodings: a binary form built with BinaryPacker
 * and BinaryUnpacker, and a comma-separated text form. Both encodings write the ProtocolBase
 * fields first and the array after them. Packing and unpacking must keep that order, and so must
 * printing and parsing. The static Load overloads create an instance and pass the input to the
 * inherited Unpack or Parse.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    //道具信息
    public class M2C_Items : ProtocolBase
    {
        public M2C_Items()
        {
            this.ID = ProtocolID.M2C_Items;
        }

        /// <summary>
        /// Starts as an empty array, so it is not null before unpacking or parsing replaces it.
        /// </summary>
        public DB_ITEM_DATA[] items=new DB_ITEM_DATA[0];

        public new static M2C_Items Load(byte[] UnpackData)
        {
            M2C_Items obj = new M2C_Items();
            obj.Unpack(UnpackData);
            return obj;
        }

        public new static M2C_Items Load(String p)
        {
            M2C_Items obj = new M2C_Items();
            obj.Parse(p);
            return obj;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            // The ID is written first, as an unsigned 32-bit value, only when packID is set; the
            // reader must pass the same flag as unpackID, or every later field is read four bytes
            // off.
            if (packID)
                packer.PackU32((uint)this.ID);
            this.PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }



        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.PackArray(this.items);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                this.ID = (ProtocolID)Unpacker.GetU32();
            this.UnpackMembers(ref Unpacker);
            // Stores the reader's position after the last field has been read.
            this.UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            this.items = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
        }

        public override String DefaultToString()
        {
            String result = base.DefaultToString();
            if (result != "")
            {
                result = "{" + result + "}" + ",";
            }
            result = result + ProtocolBase.ArrayToString(this.items) + ",";
            return result;
        }

        public override bool DefaultParse(ref string p)
        {

            if (p == "") return true;

            if (p[0] == '{')
            {
                string pSubString = p.Substring(1);//去掉“{”

                // 可能是父类还没有解析完(父类的结尾会有“},”)
                if (base.DefaultParse(ref pSubString))
                {
                    // base.DefaultParse has already advanced pSubString past the parent fields, so
                    // the first "}," found ends the parent block; p moves forward only when that
                    // parse succeeds and the marker exists.
                    int position = pSubString.IndexOf("},");
                    if (position >= 0)
                        p = pSubString.Substring(position + 2);//去掉父类中的“},”
                }
            }

            if (!ProtocolBase.ParseArray<DB_ITEM_DATA>(ref p, out this.items)) return false;
            return true;

        }
    }
}
