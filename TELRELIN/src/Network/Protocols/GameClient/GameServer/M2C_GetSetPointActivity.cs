/*
 * Sends the set-point entries together with the award records players have already taken from
 * them. Both lists are packed back to back as arrays, set points first. They must be unpacked and
 * parsed in that same order, since no other field sits between them. Each element's own layout
 * comes from DB_SETPOINT_DATA and DB_AWARDSETPOINT_DATA.
 */
#pragma warning disable 1591

using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    //M2C_GetSetPointActivity
    public class M2C_GetSetPointActivity : ProtocolBase
    {
        /// <summary>
        /// Both arrays default to empty rather than null, so a reply with no entries still packs
        /// two empty lists.
        /// </summary>
        public DB_SETPOINT_DATA[] SetPointActivity = new DB_SETPOINT_DATA[] { };
        public DB_AWARDSETPOINT_DATA[] DBAwardSetPoints = new DB_AWARDSETPOINT_DATA[] { };
        public M2C_GetSetPointActivity()
        {
            ID = ProtocolID.M2C_GetSetPointActivity;
        }

        public static M2C_GetSetPointActivity Load(byte[] UnpackData)
        {
            M2C_GetSetPointActivity p = new M2C_GetSetPointActivity();
            p.Unpack(UnpackData);
            return p;
        }

        public static M2C_GetSetPointActivity Load(string p)
        {
            M2C_GetSetPointActivity s = new M2C_GetSetPointActivity();
            s.Parse(p);

            return s;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker __pkR = new BinaryPacker();

            // Writing the ID prefix depends on packID, and the reader must pass the matching
            // unpackID.
            if (packID) __pkR.PackU32((uint)ID);
            PackMembers(ref __pkR);


            Data = __pkR.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // SetPointActivity must come before DBAwardSetPoints, matching both UnpackMembers and
            // the text form.
            packer.PackArray(this.SetPointActivity);
            packer.PackArray(this.DBAwardSetPoints);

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
            // Each call replaces its array with a new one built from the bytes, in the same order
            // as packing.
            this.SetPointActivity = Unpacker.GetArray_ProtocolBase<DB_SETPOINT_DATA>();
            this.DBAwardSetPoints = Unpacker.GetArray_ProtocolBase<DB_AWARDSETPOINT_DATA>();

        }

        public override string DefaultToString()
        {
            string R = base.DefaultToString();
            if (R != "") R = "{" + R + "},";
            // Each array prints through ProtocolBase.ArrayToString and then gets a trailing comma.
            R += ProtocolBase.ArrayToString(this.SetPointActivity) + ",";
            R += ProtocolBase.ArrayToString(this.DBAwardSetPoints) + ",";

            return R;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            // A leading brace is base text. After the base parses it, p continues past the first
            // "}," found.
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
            // The out parameter means each array is reassigned whenever ParseArray returns. A
            // failure on the first list stops the parse before the second list is touched.
            if (!ParseArray<DB_SETPOINT_DATA>(ref p, out SetPointActivity)) return false;
            if (!ParseArray<DB_AWARDSETPOINT_DATA>(ref p, out DBAwardSetPoints)) return false;

            return true;
        }
    }
}
