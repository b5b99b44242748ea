/*
 * Records that a player collected an award for one set-point entry in an activity, and when it
 * happened. Create fills all four fields and stamps lGetTime from the local clock. The record then
 * moves through PackMembers and UnpackMembers as int64, int32, int32, int64. In text form it is
 * comma-separated hex in that same order.
 */
#pragma warning disable 1591

using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    //DB_AWARDSETPOINT_DATA
    public class DB_AWARDSETPOINT_DATA : ProtocolBase
    {
        public long lPlayerUID;
        public int iActivityID;
        public int iSetPointXID;
        /// <summary>
        /// lGetTime holds DateTime ticks as a raw long rather than a DateTime. It is therefore
        /// packed and printed as a plain number.
        /// </summary>
        public long lGetTime;
        
        public DB_AWARDSETPOINT_DATA()
        {
            ID = ProtocolID.DB_AWARDSETPOINT_DATA;
        }

        public static DB_AWARDSETPOINT_DATA Load(byte[] UnpackData)
        {
            DB_AWARDSETPOINT_DATA p = new DB_AWARDSETPOINT_DATA();
            p.Unpack(UnpackData);
            return p;
        }

        public static DB_AWARDSETPOINT_DATA Load(string p)
        {
            DB_AWARDSETPOINT_DATA s = new DB_AWARDSETPOINT_DATA();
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
            // Order and widths here must match UnpackMembers, since nothing in the bytes labels
            // the fields.
            base.PackMembers(ref packer);
            packer.Pack_int64(this.lPlayerUID);
            packer.Pack_int32(this.iActivityID);
            packer.Pack_int32(this.iSetPointXID);
            packer.Pack_int64(this.lGetTime);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker __pkR = new BinaryUnpacker(UnpackData);

            if (unpackID) ID = (ProtocolID)__pkR.GetU32();
            UnpackMembers(ref __pkR);

            // UnpackedIndex keeps the unpacker's position after the last field.
            UnpackedIndex = __pkR.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            this.lPlayerUID = Unpacker.Get_int64();
            this.iActivityID = Unpacker.Get_int32();
            this.iSetPointXID = Unpacker.Get_int32();
            this.lGetTime = Unpacker.Get_int64();
        }

        public override string DefaultToString()
        {
            string R = base.DefaultToString();
            if (R != "") R = "{" + R + "},";
            R += this.lPlayerUID.ToString("x") + ",";
            R += this.iActivityID.ToString("x") + ",";
            R += this.iSetPointXID.ToString("x") + ",";
            // lGetTime prints as hex ticks, not as a formatted date.
            R += this.lGetTime.ToString("x") + ",";

            return R;
        }

        public override bool DefaultParse(ref string p)
        {
            // An empty string counts as a successful parse and changes nothing.
            if (p == "") return true;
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
            // Fields are read in the order they are printed, and the first one that fails ends the
            // parse with false.
            if (!ParseLong(ref p, ref lPlayerUID)) return false;
            if (!ParseInt(ref p, ref iActivityID)) return false;
            if (!ParseInt(ref p, ref iSetPointXID)) return false;
            if (!ParseLong(ref p, ref lGetTime)) return false;

            return true;
        }

        /// <summary>
        /// Builds a record for the given player, activity and set-point entry, stamped with the
        /// current time.
        /// </summary>
        public static DB_AWARDSETPOINT_DATA Create(long lPlayerUID, int iActivityID, int iSetPointXID)
        {
            DB_AWARDSETPOINT_DATA oAwardSetPoint = new DB_AWARDSETPOINT_DATA();

            oAwardSetPoint.lPlayerUID = lPlayerUID;
            oAwardSetPoint.iActivityID = iActivityID;
            oAwardSetPoint.iSetPointXID = iSetPointXID;
            // DateTime.Now is local time, so the stored value depends on the server's time zone.
            // Ticks count 100-nanosecond intervals from the start of year 1.
            oAwardSetPoint.lGetTime = DateTime.Now.Ticks;

            return oAwardSetPoint;
        }
    }
}
