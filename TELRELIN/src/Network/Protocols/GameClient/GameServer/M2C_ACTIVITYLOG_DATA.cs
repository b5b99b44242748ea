/*
 * One activity log entry for a player: the activity, a type byte, a battle id, a score byte and
 * the last update time. The fields go out as int64, int32, byte, int32, byte and datetime, and are
 * read back in that order. The text form prints the numbers in hex and the time as an invariant
 * yyyy/MM/dd HH:mm:ss string.
 */
#pragma warning disable 1591

using System;
using System.Globalization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    //M2C_ACTIVITYLOG_DATA
    public class M2C_ACTIVITYLOG_DATA : ProtocolBase
    {
        public long lPlayerID;
        public int nActivityID;
        /// <summary>
        /// cType is one byte wide, so both sides read and write it as a single byte.
        /// </summary>
        public byte cType;
        public int nBattleID;
        /// <summary>
        /// cScore is a single byte, so it holds only values 0 to 255.
        /// </summary>
        public byte cScore;
        /// <summary>
        /// lUpdateTime is a DateTime despite its prefix. It stays DateTime.MinValue until it is set
        /// or unpacked.
        /// </summary>
        public DateTime lUpdateTime = DateTime.MinValue;
        public M2C_ACTIVITYLOG_DATA()
        {
            ID = ProtocolID.M2C_ACTIVITYLOG_DATA;
        }

        public static M2C_ACTIVITYLOG_DATA Load(byte[] UnpackData)
        {
            M2C_ACTIVITYLOG_DATA p = new M2C_ACTIVITYLOG_DATA();
            p.Unpack(UnpackData);
            return p;
        }

        public static M2C_ACTIVITYLOG_DATA Load(string p)
        {
            M2C_ACTIVITYLOG_DATA s = new M2C_ACTIVITYLOG_DATA();
            s.Parse(p);

            return s;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker __pkR = new BinaryPacker();

            // The ID prefix is optional, and the reader must know whether it is there.
            if (packID) __pkR.PackU32((uint)ID);
            PackMembers(ref __pkR);


            Data = __pkR.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(this.lPlayerID);
            packer.Pack_int32(this.nActivityID);
            // The two byte fields take one byte each, so any reader must match these exact widths.
            packer.Pack_byte(this.cType);
            packer.Pack_int32(this.nBattleID);
            packer.Pack_byte(this.cScore);
            packer.Pack_datetime(this.lUpdateTime);

        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker __pkR = new BinaryUnpacker(UnpackData);

            if (unpackID) ID = (ProtocolID)__pkR.GetU32();
            UnpackMembers(ref __pkR);

            // UnpackedIndex holds the unpacker's position after the update time.
            UnpackedIndex = __pkR.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            this.lPlayerID = Unpacker.Get_int64();
            this.nActivityID = Unpacker.Get_int32();
            this.cType = Unpacker.Get_byte();
            this.nBattleID = Unpacker.Get_int32();
            this.cScore = Unpacker.Get_byte();
            this.lUpdateTime = Unpacker.Get_datetime();

        }

        public override string DefaultToString()
        {
            string R = base.DefaultToString();
            if (R != "") R = "{" + R + "},";
            R += this.lPlayerID.ToString("x") + ",";
            R += this.nActivityID.ToString("x") + ",";
            R += this.cType.ToString("x") + ",";
            R += this.nBattleID.ToString("x") + ",";
            R += this.cScore.ToString("x") + ",";
            // The time uses the invariant culture, so the text is the same on every locale.
            R += this.lUpdateTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";

            return R;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            // A leading brace carries base text. The base parses it, then reading resumes after
            // the first "}," in the rest.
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
            if (!ParseLong(ref p, ref lPlayerID)) return false;
            if (!ParseInt(ref p, ref nActivityID)) return false;
            if (!ParseByte(ref p, ref cType)) return false;
            if (!ParseInt(ref p, ref nBattleID)) return false;
            if (!ParseByte(ref p, ref cScore)) return false;
            // ParseTime reads the date format written above. Any field that fails ends the parse
            // with false.
            if (!ParseTime(ref p, ref lUpdateTime)) return false;

            return true;
        }
    }
}
