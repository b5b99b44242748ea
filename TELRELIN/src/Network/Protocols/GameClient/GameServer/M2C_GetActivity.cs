/*
 * A reply carrying a timestamp and the list of activity records. now is packed as int64 ahead of
 * the array. Each DB_ACTIVITY_DATA element is packed and unpacked through the array helpers, so
 * each element's layout is whatever DB_ACTIVITY_DATA defines. The text form prints now in hex,
 * followed by the array's own text.
 */
#pragma warning disable 1591

using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    //M2C_GetActivity
    public class M2C_GetActivity : ProtocolBase
    {
        /// <summary>
        /// now is a raw long. Nothing here fixes its unit.
        /// </summary>
        public long now;
        /// <summary>
        /// It starts as an empty array rather than null, so a reply built without data still packs
        /// an empty list.
        /// </summary>
        public DB_ACTIVITY_DATA[] activityData = new DB_ACTIVITY_DATA[] { };
        public M2C_GetActivity()
        {
            ID = ProtocolID.M2C_GetActivity;
        }

        public static M2C_GetActivity Load(byte[] UnpackData)
        {
            M2C_GetActivity p = new M2C_GetActivity();
            p.Unpack(UnpackData);
            return p;
        }

        public static M2C_GetActivity Load(string p)
        {
            M2C_GetActivity s = new M2C_GetActivity();
            s.Parse(p);

            return s;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker __pkR = new BinaryPacker();

            if (packID) __pkR.PackU32((uint)ID);
            PackMembers(ref __pkR);


            Data = __pkR.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // now is written before the array, and UnpackMembers reads them in that same order.
            packer.Pack_int64(this.now);
            packer.PackArray(this.activityData);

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
            this.now = Unpacker.Get_int64();
            // Unpacking replaces the array with a new one built by the unpacker.
            this.activityData = Unpacker.GetArray_ProtocolBase<DB_ACTIVITY_DATA>();

        }

        public override string DefaultToString()
        {
            string R = base.DefaultToString();
            if (R != "") R = "{" + R + "},";
            R += this.now.ToString("x") + ",";
            // The array's text comes from ProtocolBase.ArrayToString and is followed by one more
            // comma.
            R += ProtocolBase.ArrayToString(this.activityData) + ",";

            return R;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            // A leading brace marks base text. It is parsed first, and p resumes after the
            // following "},".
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
            if (!ParseLong(ref p, ref now)) return false;
            // Because the parameter is out, activityData is reassigned whenever ParseArray
            // returns, including when it returns false.
            if (!ParseArray<DB_ACTIVITY_DATA>(ref p, out activityData)) return false;

            return true;
        }
    }
}
