/*
 * A purchase record tying an account to an activity and an item. It is serialized as a signed
 * 64-bit account id followed by two unsigned 32-bit ids. The binary and text forms keep the same
 * field order, and the Load helpers rebuild a record from either form.
 */
#pragma warning disable 1591

using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    //DB_ACTIVITY_PURCHASE_DATA
    public class DB_ACTIVITY_PURCHASE_DATA : ProtocolBase
    {
        /// <summary>
        /// AccountID is a signed 64-bit value packed with Pack_int64, unlike the two unsigned
        /// 32-bit ids after it.
        /// </summary>
        public long AccountID;
        public uint ActivityID;
        public uint ItemID;
        public DB_ACTIVITY_PURCHASE_DATA()
        {
            ID = ProtocolID.DB_ACTIVITY_PURCHASE_DATA;
        }

        public static DB_ACTIVITY_PURCHASE_DATA Load(byte[] UnpackData)
        {
            DB_ACTIVITY_PURCHASE_DATA p = new DB_ACTIVITY_PURCHASE_DATA();
            p.Unpack(UnpackData);
            return p;
        }

        public static DB_ACTIVITY_PURCHASE_DATA Load(string p)
        {
            DB_ACTIVITY_PURCHASE_DATA s = new DB_ACTIVITY_PURCHASE_DATA();
            s.Parse(p);

            return s;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker __pkR = new BinaryPacker();

            // Whether the ID prefix is written is up to the caller, and the unpacking side must
            // make the same choice.
            if (packID) __pkR.PackU32((uint)ID);
            PackMembers(ref __pkR);


            Data = __pkR.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            // Base members come first, then the three fields. UnpackMembers reads them in this
            // same order and with these widths.
            base.PackMembers(ref packer);
            packer.Pack_int64(this.AccountID);
            packer.Pack_uint32(this.ActivityID);
            packer.Pack_uint32(this.ItemID);

        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker __pkR = new BinaryUnpacker(UnpackData);

            if (unpackID) ID = (ProtocolID)__pkR.GetU32();
            UnpackMembers(ref __pkR);

            UnpackedIndex = __pkR.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            this.AccountID = Unpacker.Get_int64();
            this.ActivityID = Unpacker.Get_uint32();
            this.ItemID = Unpacker.Get_uint32();

        }

        public override string DefaultToString()
        {
            string R = base.DefaultToString();
            if (R != "") R = "{" + R + "},";
            // Hex of a signed long means a negative AccountID prints as sixteen hex digits, e.g.
            // -1 as ffffffffffffffff.
            R += this.AccountID.ToString("x") + ",";
            R += this.ActivityID.ToString("x") + ",";
            R += this.ItemID.ToString("x") + ",";

            return R;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            // A leading brace marks base text. It is handed to the base, and parsing continues
            // after the first "}," that follows.
            if (p[0] == '{')
            {
                string _t = p.Substring(1);
                if (base.DefaultParse(ref _t))
                {
                    int _i = _t.IndexOf("},");
                    if (_i >= 0)
                        p = _t.Substring(_i + 2);
                }
            }
            // Fields are parsed in print order, and the first failure returns false.
            if (!ParseLong(ref p, ref AccountID)) return false;
            if (!ParseUInt(ref p, ref ActivityID)) return false;
            if (!ParseUInt(ref p, ref ItemID)) return false;

            return true;
        }
    }
}
