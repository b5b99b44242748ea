/*
 * One activity record: an id, a date range, a weekly hour window, a type code from the constants
 * below, a target and six generic integer parameters. PackMembers and UnpackMembers move the
 * fields in one fixed binary order. DefaultToString and DefaultParse use that same order as
 * comma-separated text, with numbers in hex and formatted dates. The named properties reinterpret
 * param0 to param5 depending on type. Remains, StartTime, EndTime and IsActive combine the date
 * range with the weekly window to answer timing questions for a given moment.
 */
#pragma warning disable 1591

using System;
using System.Globalization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    //DB_ACTIVITY_DATA
    public class DB_ACTIVITY_DATA : ProtocolBase
    {
        public uint id;
        /// <summary>
        /// Both dates default to DateTime.MinValue. IsActive treats date_start as inclusive and
        /// date_end as exclusive.
        /// </summary>
        public DateTime date_start = DateTime.MinValue;
        public DateTime date_end = DateTime.MinValue;
        /// <summary>
        /// time_start and time_end encode a point in the week as day-of-week times 100 plus hour,
        /// with Sunday as day 0. So 318 means day 3 at 18:00.
        /// </summary>
        public int time_start;
        public int time_end;
        /// <summary>
        /// type holds one of the codes listed below, and the codes have gaps between them.
        /// </summary>
        public byte type;
        public const int VESTIGES = 1;
        public const int DRAW = 2;
        public const int COMBINE = 3;
        public const int WORLD_BOSS = 4;
        public const int EXPLORE = 7;
        public const int SELL = 8;
        public const int POINT_SELL= 9;
	public const int POINT_ADD= 10;
	public const int MAIN_STORY_ADD_POINT = 17;
        public const int ISLAND_ADD_POINT = 18;
        public const int LIMITED_POINT = 20;
        public const int MINERAL_WAR = 25;
        public const int ACTIVITY_WORLD_BOSS = 26;
        public const int SAVE_POINT_ACTIVITY = 27;
        public const int SPECIAL_SHOP_ACTIVITY = 28;
        public const int DRAW_DISCOUNT_A = 29;
        public const int DRAW_DISCOUNT_B = 30;
        public const int DRAW_DISCOUNT_C = 31;
        public const int SET_POINT = 34;
        public const int FIGHT_BOSS = 35;
        public const int PVP_1V1 = 36;
        public const int PVP_3V3 = 37;
        public const int TOWER_BOSS = 38;
        public const int RELEASE_CHAPTER = 39;
        public const int RELEASE_DAILY_AP = 40;
        public const int ACTIVITY_PURCHASE = 41;
        public const int AT_AP_COST = 42;
        public uint target;
        /// <summary>
        /// These six slots carry type-specific values, which are read through the named properties
        /// further down.
        /// </summary>
        public int param0;
        public int param1;
        public int param2;
        public int param3;
        public int param4;
        public int param5;
        public DB_ACTIVITY_DATA()
        {
            ID = ProtocolID.DB_ACTIVITY_DATA;
        }

        public static DB_ACTIVITY_DATA Load(byte[] UnpackData)
        {
            DB_ACTIVITY_DATA p = new DB_ACTIVITY_DATA();
            p.Unpack(UnpackData);
            return p;
        }

        public static DB_ACTIVITY_DATA Load(string p)
        {
            DB_ACTIVITY_DATA s = new DB_ACTIVITY_DATA();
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
            // The binary form has no field tags, so this order and these widths must match
            // UnpackMembers exactly. type takes one byte, and the dates use the packer's datetime
            // encoding.
            base.PackMembers(ref packer);
            packer.Pack_uint32(this.id);
            packer.Pack_datetime(this.date_start);
            packer.Pack_datetime(this.date_end);
            packer.Pack_int32(this.time_start);
            packer.Pack_int32(this.time_end);
            packer.Pack_byte(this.type);
            packer.Pack_uint32(this.target);
            packer.Pack_int32(this.param0);
            packer.Pack_int32(this.param1);
            packer.Pack_int32(this.param2);
            packer.Pack_int32(this.param3);
            packer.Pack_int32(this.param4);
            packer.Pack_int32(this.param5);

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
            // Fields are read in the same order and widths that PackMembers wrote them.
            base.UnpackMembers(ref Unpacker);
            this.id = Unpacker.Get_uint32();
            this.date_start = Unpacker.Get_datetime();
            this.date_end = Unpacker.Get_datetime();
            this.time_start = Unpacker.Get_int32();
            this.time_end = Unpacker.Get_int32();
            this.type = Unpacker.Get_byte();
            this.target = Unpacker.Get_uint32();
            this.param0 = Unpacker.Get_int32();
            this.param1 = Unpacker.Get_int32();
            this.param2 = Unpacker.Get_int32();
            this.param3 = Unpacker.Get_int32();
            this.param4 = Unpacker.Get_int32();
            this.param5 = Unpacker.Get_int32();

        }

        public override string DefaultToString()
        {
            string R = base.DefaultToString();
            if (R != "") R = "{" + R + "},";
            // Numbers are written in lowercase hex and each value ends with a comma. For example,
            // an id of 255 appears as ff and a param of -1 as ffffffff.
            R += this.id.ToString("x") + ",";
            // Dates use a fixed pattern with the invariant culture, so the text does not change
            // with the machine's locale.
            R += this.date_start.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
            R += this.date_end.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
            R += this.time_start.ToString("x") + ",";
            R += this.time_end.ToString("x") + ",";
            R += this.type.ToString("x") + ",";
            R += this.target.ToString("x") + ",";
            R += this.param0.ToString("x") + ",";
            R += this.param1.ToString("x") + ",";
            R += this.param2.ToString("x") + ",";
            R += this.param3.ToString("x") + ",";
            R += this.param4.ToString("x") + ",";
            R += this.param5.ToString("x") + ",";

            return R;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            // A leading brace marks the wrapped base text. It is stripped, the base parses what
            // follows, and p resumes after the first "}," in the remainder.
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
            // Fields are read in the order DefaultToString writes them. The first parser that
            // fails makes the whole parse return false.
            if (!ParseUInt(ref p, ref id)) return false;
            if (!ParseTime(ref p, ref date_start)) return false;
            if (!ParseTime(ref p, ref date_end)) return false;
            if (!ParseInt(ref p, ref time_start)) return false;
            if (!ParseInt(ref p, ref time_end)) return false;
            if (!ParseByte(ref p, ref type)) return false;
            if (!ParseUInt(ref p, ref target)) return false;
            if (!ParseInt(ref p, ref param0)) return false;
            if (!ParseInt(ref p, ref param1)) return false;
            if (!ParseInt(ref p, ref param2)) return false;
            if (!ParseInt(ref p, ref param3)) return false;
            if (!ParseInt(ref p, ref param4)) return false;
            if (!ParseInt(ref p, ref param5)) return false;

            return true;
        }

        /// <summary>
        /// The properties below overlay param0 to param5, and which ones mean anything depends on
        /// type. Several read the same slot: DrawHeroProb, CombineBigSuccess, DropUpRate, Point and
        /// AddPoint all return param0.
        /// </summary>
        public int DrawHeroProb { get { return this.param0; } }

        public int DrawEquipProb { get { return this.param1; } }

        public int DrawItemProb { get { return this.param2; } }

        public int DrawOnePrice { get { return this.param3; } }

        public int DrawTenPrice { get { return this.param4; } }

        public int CombineBigSuccess { get { return this.param0; } }

        public int CombineSuperSuccess { get { return this.param1; } }

        public int CombineSkillUp { get { return this.param2; } }

        /// <summary>
        /// The DrawItem values cast the signed parameters to uint.
        /// </summary>
        public uint DrawItem1 { get { return (uint)this.param0; } }

        public uint DrawItem2 { get { return (uint)this.param1; } }

        public uint DrawItem3 { get { return (uint)this.param2; } }

        public uint DrawItem4 { get { return (uint)this.param3; } }

        public uint DrawItem5 { get { return (uint)this.param4; } }

        public uint DrawItem6 { get { return (uint)this.param5; } }

        public uint VesHero { get { return (uint)this.param0; } }

        /// <summary>
        /// VesHeroRank narrows param1 to a byte.
        /// </summary>
        public byte VesHeroRank { get { return (byte)this.param1; } }

        public uint VesItem { get { return (uint)this.param2; } }

        public int VesCount { get { return this.param3; } }

        public int DropUpRate { get { return this.param0; } }

        public int SellUpRate { get { return this.param0; } }

	//Point
	public int Point { get{ return this.param0; } }
	//MailAward
	public int MailAwardType { get{ return (int)this.param1; } }

	public int MailAwardId { get{ return (int)this.param2; } }

	public int MailAwardNum { get{ return (int)this.param3; } }

        /// <summary>
        /// The open flags are true only for a strictly positive parameter. Zero and negative values
        /// both read as closed.
        /// </summary>
        public bool DrawOpen { get { return this.param0 > 0 ? true : false; } }

        public bool TenDrawOpen { get { return this.param1 > 0 ? true : false; } }

        public int Banner { get { return this.param2; } }

        public bool TenDrawHandselOpen { get { return this.param3 > 0 ? true : false; } }

        public int Pos { get { return this.param4; } }

        public int AddPoint
        {
            get { return this.param0; }
        }

        public int AddRate
        {
            get { return this.param1; }
        }

        /// <summary>
        /// Returns the time left from t until the current weekly window ends, capped at date_end.
        /// </summary>
        public TimeSpan Remains(DateTime t)
        {
            // When time_start is 0 and time_end is 624, the weekly window is skipped and only
            // date_end counts.
            if (this.time_start == 0 && this.time_end == 24 * 26)
            {
                return this.date_end - t;
            }
            // mod is midnight of the Sunday that begins t's week, since DayOfWeek counts Sunday as
            // 0.
            DateTime mod = t.Date.AddDays(-(int)t.DayOfWeek);
            // Encoded values become hour offsets from that Sunday. For example, 318 gives 3 * 24 +
            // 18 = 90 hours, which is Wednesday 18:00.
            DateTime s = mod.AddHours(this.time_start / 100 * 24 + this.time_start % 100);
            DateTime e = mod.AddHours(this.time_end / 100 * 24 + this.time_end % 100);
            // Both ends move forward a week at a time while t is later than both. The window kept
            // is the first whose start or end is not before t.
            for (; t > s && t > e; s = s.AddDays(7), e = e.AddDays(7)) ;

            // The result uses whichever comes first, the window end or date_end. It can be
            // negative once t is past date_end.
            if (e > this.date_end)
                return this.date_end - t;
            else
                return e - t;
        }

        /// <summary>
        /// Returns the start of the first weekly window that has not ended by t and does not begin
        /// before date_start.
        /// </summary>
        public DateTime StartTime(DateTime t)
        {
            DateTime mod = t.Date.AddDays(-(int)t.DayOfWeek);
            DateTime s = mod.AddHours(this.time_start / 100 * 24 + this.time_start % 100);
            DateTime e = mod.AddHours(this.time_end / 100 * 24 + this.time_end % 100);
            // The loop steps a week while the window ends before t or starts before date_start.
            // The start it returns can therefore lie after t.
            for (; t > e || this.date_start > s; s = s.AddDays(7), e = e.AddDays(7)) ;
            return s;
        }

        /// <summary>
        /// Returns the end of the first weekly window not already over at t, but no later than
        /// date_end.
        /// </summary>
        public DateTime EndTime(DateTime t)
        {
            DateTime mod = t.Date.AddDays(-(int)t.DayOfWeek);
            DateTime e = mod.AddHours(this.time_end / 100 * 24 + this.time_end % 100);
            // Only the end is tracked here. It moves forward a week until it is no earlier than t.
            for (; t > e; e = e.AddDays(7)) ;

            if (e > this.date_end)
                return this.date_end;
            else
                return e;
        }

        public bool IsActive(DateTime t)
        {
            if (t >= this.date_end || t < this.date_start) return false;
            // Minutes and seconds are dropped. Tuesday 14:45 gives 2 * 100 + 14 = 214, which is
            // inside a window of 200 to 218.
            int d = (int)t.DayOfWeek * 100 + t.Hour;
            // The end is exclusive, so with time_end 218, hour 18 on day 2 already falls outside.
            return (d >= this.time_start&&d < this.time_end);
        }
    }
}
