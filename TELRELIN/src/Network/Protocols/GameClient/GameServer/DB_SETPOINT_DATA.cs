/*
 * A set-point entry: its config id, a create time, an end time, and how many times players have
 * gained it. Create builds a fresh entry from a _SETPOINT_ config object and two times supplied by
 * the caller, with the count starting at zero. PackMembers and UnpackMembers move the fields as
 * uint32, int64, int64, int32. The text form uses the same order in hex.
 */
#pragma warning disable 1591

using System;
using TELRELIN.GameData;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    //DB_SETPOINT_DATA
    public class DB_SETPOINT_DATA : ProtocolBase
    {
        public uint uSetPointXID;
        /// <summary>
        /// The two times are plain longs copied as given. Nothing here fixes their unit.
        /// </summary>
        public long lCreateTime;
        public long lEndTime;
        /// <summary>
        /// iPlayerGainNum is a count, set to zero by Create.
        /// </summary>
        public int iPlayerGainNum;

        public DB_SETPOINT_DATA()
        {
            ID = ProtocolID.DB_SETPOINT_DATA;
        }

        public static DB_SETPOINT_DATA Load(byte[] UnpackData)
        {
            DB_SETPOINT_DATA p = new DB_SETPOINT_DATA();
            p.Unpack(UnpackData);
            return p;
        }

        public static DB_SETPOINT_DATA Load(string p)
        {
            DB_SETPOINT_DATA s = new DB_SETPOINT_DATA();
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
            // Base members go first, then the four fields in the order UnpackMembers expects.
            base.PackMembers(ref packer);
            packer.Pack_uint32(this.uSetPointXID);
            packer.Pack_int64(this.lCreateTime);
            packer.Pack_int64(this.lEndTime);
            packer.Pack_int32(this.iPlayerGainNum);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker __pkR = new BinaryUnpacker(UnpackData);

            if (unpackID) ID = (ProtocolID)__pkR.GetU32();
            UnpackMembers(ref __pkR);

            // UnpackedIndex records how far the unpacker read.
            UnpackedIndex = __pkR.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            this.uSetPointXID = Unpacker.Get_uint32();
            this.lCreateTime = Unpacker.Get_int64();
            this.lEndTime = Unpacker.Get_int64();
            this.iPlayerGainNum = Unpacker.Get_int32();
        }

        public override string DefaultToString()
        {
            string R = base.DefaultToString();
            if (R != "") R = "{" + R + "},";
            // Each field is printed in lowercase hex and followed by a comma.
            R += this.uSetPointXID.ToString("x") + ",";
            R += this.lCreateTime.ToString("x") + ",";
            R += this.lEndTime.ToString("x") + ",";
            R += this.iPlayerGainNum.ToString("x") + ",";

            return R;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            // A leading brace is base text. The base parses it, then reading continues after the
            // first "}," left.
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
            // Fields are read in the order DefaultToString writes them, and the first failure
            // returns false.
            if (!ParseUInt(ref p, ref uSetPointXID)) return false;
            if (!ParseLong(ref p, ref lCreateTime)) return false;
            if (!ParseLong(ref p, ref lEndTime)) return false;
            if (!ParseInt(ref p, ref iPlayerGainNum)) return false;

            return true;
        }

        /// <summary>
        /// Only setPointData.id is read from the config object. Both times pass through unchanged.
        /// </summary>
        public static DB_SETPOINT_DATA Create(_SETPOINT_ setPointData, long lCreateTime, long lEndTime)
        {
            DB_SETPOINT_DATA oSetPoint = new DB_SETPOINT_DATA();

            oSetPoint.uSetPointXID = setPointData.id;
            oSetPoint.lCreateTime = lCreateTime;
            oSetPoint.lEndTime = lEndTime;
            // A new entry starts with no gains recorded.
            oSetPoint.iPlayerGainNum = 0;

            return oSetPoint;
        }
    }
}
