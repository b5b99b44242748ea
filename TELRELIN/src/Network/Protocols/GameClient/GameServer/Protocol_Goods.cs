/*
 * Defines the messages for using items. M2C_UseFragmentItem returns arrays of item, hero and
 * equipment records plus an item ID and an amount. C2M_UseAPItem sends a 64-bit item value and a
 * count, and M2C_UseAPItem returns one item record, a nested M2C_Resources message and a text
 * message. Each class has the same shape: the constructor sets its ProtocolID, and Load creates an
 * instance and feeds the input to Unpack or Parse. Paired methods write and read the parent fields
 * first and then the class's own fields in one fixed order, and the writer and the reader must use
 * the same order.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_UseFragmentItem : ProtocolBase
    {
        public M2C_UseFragmentItem()
        {
            this.ID = ProtocolID.M2C_UseFragmentItem;
        }

        /// <summary>
        /// Declared before the arrays but placed after them in both encodings; the order in
        /// PackMembers, UnpackMembers, DefaultToString and DefaultParse is what decides the layout.
        /// </summary>
        public uint unItemXID;
        public int nGetAmount;

        public DB_ITEM_DATA[] dbItemDatas=new DB_ITEM_DATA[0];
        public DB_HERO_DATA[] dbHeroDatas=new DB_HERO_DATA[0];
        public DB_EQUIP_DATA[] dbEquipDatas=new DB_EQUIP_DATA[0];

        public new static M2C_UseFragmentItem Load(byte[] UnpackData)
        {
            M2C_UseFragmentItem obj = new M2C_UseFragmentItem();
            obj.Unpack(UnpackData);
            return obj;
        }

        public new static M2C_UseFragmentItem Load(String p)
        {
            M2C_UseFragmentItem obj = new M2C_UseFragmentItem();
            obj.Parse(p);
            return obj;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)this.ID);
            this.PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }

        

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // Binary order is the three arrays, then unItemXID as unsigned 32-bit, then nGetAmount
            // as signed 32-bit; UnpackMembers reads in exactly this order, so reordering only one
            // side misreads every field after the change.
            packer.PackArray(this.dbItemDatas);
            packer.PackArray(this.dbHeroDatas);
            packer.PackArray(this.dbEquipDatas);
            packer.Pack_uint32(this.unItemXID);
            packer.Pack_int32(this.nGetAmount);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                this.ID = (ProtocolID)Unpacker.GetU32();
            this.UnpackMembers(ref Unpacker);
            this.UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            this.dbItemDatas = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
            this.dbHeroDatas = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
            this.dbEquipDatas = Unpacker.GetArray_ProtocolBase<DB_EQUIP_DATA>();
            this.unItemXID = Unpacker.Get_uint32();
            this.nGetAmount = Unpacker.Get_int32();
        }

        public override String DefaultToString()
        {
            String result = base.DefaultToString();
            if (result != "")
            {
                result = "{" + result + "}" + ",";
            }
            result = result + ProtocolBase.ArrayToString(this.dbItemDatas) + ",";
            result = result + ProtocolBase.ArrayToString(this.dbHeroDatas) + ",";
            result = result + ProtocolBase.ArrayToString(this.dbEquipDatas) + ",";
            // Integers are printed in lowercase hex with no prefix; for example, unItemXID 255
            // gives "ff," and nGetAmount 26 gives "1a,".
            result = result + this.unItemXID.ToString("x") + ",";
            result = result + this.nGetAmount.ToString("x") + ",";
            return result;
        }

        public override bool DefaultParse(ref string p)
        {

            // An empty string counts as success and leaves every field at its current value, which
            // on a fresh instance means empty arrays and zeros.
            if (p == "") return true;

            // Text that does not start with '{' carries no parent block, so parsing goes straight
            // to this class's first field.
            if (p[0] == '{')
            {
                string pSubString = p.Substring(1);//去掉“{”

                // 可能是父类还没有解析完(父类的结尾会有“},”)
                if (base.DefaultParse(ref pSubString))
                {
                    int position = pSubString.IndexOf("},");
                    if (position >= 0)
                        p = pSubString.Substring(position + 2);//去掉父类中的“},”
                }
            }

            // Fields are read in the order DefaultToString wrote them; the first failing step
            // returns false, and fields parsed before it keep their new values while the rest stay
            // untouched.
            if (!ProtocolBase.ParseArray<DB_ITEM_DATA>(ref p, out this.dbItemDatas)) return false;
            if (!ProtocolBase.ParseArray<DB_HERO_DATA>(ref p, out this.dbHeroDatas)) return false;
            if (!ProtocolBase.ParseArray<DB_EQUIP_DATA>(ref p, out this.dbEquipDatas)) return false;
            if (!ProtocolBase.ParseUInt(ref p, ref this.unItemXID)) return false;
            if (!ProtocolBase.ParseInt(ref p, ref this.nGetAmount)) return false;
            return true;

        }
    }

    public class C2M_UseAPItem : ProtocolBase
    {
        public C2M_UseAPItem()
        {
            this.ID = ProtocolID.C2M_UseAPItem;
        }

        /// <summary>
        /// Sent as a signed 64-bit value, followed by nNum as a signed 32-bit value.
        /// </summary>
        public long item;
        public int nNum;
        public new static C2M_UseAPItem Load(byte[] UnpackData)
        {
            C2M_UseAPItem obj = new C2M_UseAPItem();
            obj.Unpack(UnpackData);
            return obj;
        }

        public new static C2M_UseAPItem Load(String p)
        {
            C2M_UseAPItem obj = new C2M_UseAPItem();
            obj.Parse(p);
            return obj;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)this.ID);
            this.PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }



        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(this.item);
            packer.Pack_int32(this.nNum);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                this.ID = (ProtocolID)Unpacker.GetU32();
            this.UnpackMembers(ref Unpacker);
            this.UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            this.item = Unpacker.Get_int64();
            this.nNum = Unpacker.Get_int32();
        }

        public override String DefaultToString()
        {
            String result = base.DefaultToString();
            if (result != "")
            {
                result = "{" + result + "}" + ",";
            }
            // Hex formatting of a long uses two's complement, so a negative item such as -1 prints
            // as "ffffffffffffffff,".
            result = result + this.item.ToString("x") + ",";
            result = result + this.nNum.ToString("x") + ",";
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
                    int position = pSubString.IndexOf("},");
                    if (position >= 0)
                        p = pSubString.Substring(position + 2);//去掉父类中的“},”
                }
            }

            // ParseLong and ParseInt update the fields in place through ref, so a failure on nNum
            // leaves the new item paired with the old nNum.
            if (!ProtocolBase.ParseLong(ref p,ref item)) return false;
            if (!ProtocolBase.ParseInt(ref p,ref nNum)) return false;
            return true;

        }
    }

    public class M2C_UseAPItem : ProtocolBase
    {
        public M2C_UseAPItem()
        {
            this.ID = ProtocolID.M2C_UseAPItem;
        }
        
        /// <summary>
        /// Null until it is unpacked or parsed; this message carries one nested record, not an
        /// array.
        /// </summary>
        public DB_ITEM_DATA item;
        /// <summary>
        /// Starts as a new instance, but UnpackMembers and DefaultParse replace it with the decoded
        /// object.
        /// </summary>
        public M2C_Resources resources = new M2C_Resources();
        public string pMessage;
        public new static M2C_UseAPItem Load(byte[] UnpackData)
        {
            M2C_UseAPItem obj = new M2C_UseAPItem();
            obj.Unpack(UnpackData);
            return obj;
        }

        public new static M2C_UseAPItem Load(String p)
        {
            M2C_UseAPItem obj = new M2C_UseAPItem();
            obj.Parse(p);
            return obj;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)this.ID);
            this.PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }



        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // Both nested objects are written with PackProtocolBase and the flag false, and
            // UnpackMembers passes the same false to GetProtocolBase, so both sides use the same
            // setting; pMessage follows as a string.
            packer.PackProtocolBase((ProtocolBase)this.item, false);
            packer.PackProtocolBase((ProtocolBase)this.resources, false);
            packer.Pack_string(this.pMessage);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                this.ID = (ProtocolID)Unpacker.GetU32();
            this.UnpackMembers(ref Unpacker);
            this.UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            this.item = Unpacker.GetProtocolBase<DB_ITEM_DATA>(false);
            this.resources = Unpacker.GetProtocolBase<M2C_Resources>(false);
            this.pMessage=Unpacker.Get_string();
        }

        public override String DefaultToString()
        {
            String result = base.DefaultToString();
            if (result != "")
            {
                result = "{" + result + "}" + ",";
            }
            // Each nested object is wrapped in braces with a trailing comma, as in
            // "{...},{...},text,"; pMessage is appended as it is, with no quoting.
            result =result+ "{" + item.ToString() + "}" + ",";
            result = result + "{" + resources.ToString() + "}" + ",";
            result = result + pMessage + ",";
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
                    int position = pSubString.IndexOf("},");
                    if (position >= 0)
                        p = pSubString.Substring(position + 2);//去掉父类中的“},”
                }
            }

            // The two nested objects are read in the order they were written, then the message
            // string; any step that returns false stops parsing.
            if (!ProtocolBase.ParseProtocol<DB_ITEM_DATA>(ref p, out this.item)) return false;
            if (!ProtocolBase.ParseProtocol<M2C_Resources>(ref p,out this.resources)) return false;
            if (!ProtocolBase.ParseString(ref p,ref this.pMessage)) return false;
            return true;

        }
    }
}
