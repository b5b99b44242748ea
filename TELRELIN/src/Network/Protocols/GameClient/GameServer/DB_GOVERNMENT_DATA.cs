/*
 * Converts one record between the binary wire form and comma-separated text. The record holds an
 * id, a type byte, three strings, a picture number, three times and a sort value. PackMembers and
 * UnpackMembers share one field order, and DefaultToString and DefaultParse share the same order.
 * Unlike the declarations, that order puts date and bType ahead of the strings and uPic after
 * them. The constructor gives every string and time a value, so a fresh record can be packed or
 * printed at once.
 */
using System;
using System.Globalization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class DB_GOVERNMENT_DATA : ProtocolBase
    {
        public long id;
        public byte bType;
        public uint uPic;
        public DateTime date;
        public string title;
        public string content;
        public DateTime lStartTime;
        public DateTime lEndTime;
        public string pUrl;   
        public int sort;

        public DB_GOVERNMENT_DATA()
        {
            ID = ProtocolID.DB_GOVERNMENT_DATA;
            date = DateTime.MinValue;
            title = "";
            content = "";
            lStartTime = DateTime.MinValue;
            lEndTime = DateTime.MinValue;
            pUrl = "";
            sort = 0;
        }
        public static DB_GOVERNMENT_DATA Load(byte[] UnpackData)
        {
            DB_GOVERNMENT_DATA data = new DB_GOVERNMENT_DATA();
            data.Unpack(UnpackData);
            return data;
        }
        public static DB_GOVERNMENT_DATA Load(string p)
        {
            DB_GOVERNMENT_DATA data = new DB_GOVERNMENT_DATA();
            data.Parse(p);
            return data;
        }
        /// <summary>
        /// With None at 0, the later members take 1, 2 and 3 in order; nothing here checks bType
        /// against these values.
        /// </summary>
        public enum Type : byte
        {
            None = 0,
			Main,			//< 首页
			Marquee,		//< 跑马灯
            Activity,       //<公告，活动
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            // The optional ID prefix must match the unpackID used when reading, or every field
            // after it is misread.
            if (packID == true) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(id);
            // date and bType come second and third on the wire although they are declared later;
            // UnpackMembers reads them at the same positions.
            packer.Pack_datetime(date);
            packer.Pack_byte(bType);
            packer.Pack_string(title);
            packer.Pack_string(content);
            packer.Pack_uint32(uPic);
            packer.Pack_datetime(lStartTime);
            packer.Pack_datetime(lEndTime);
            packer.Pack_string(pUrl);
            packer.Pack_int32(sort);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID == true) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            // Records the reader's position after sort.
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            id = Unpacker.Get_int64();
            date = Unpacker.Get_datetime();
            bType = Unpacker.Get_byte();
            title = Unpacker.Get_string();
            content = Unpacker.Get_string();
            uPic = Unpacker.Get_uint32();
            lStartTime = Unpacker.Get_datetime();
            lEndTime = Unpacker.Get_datetime();
            pUrl = Unpacker.Get_string();
            sort = Unpacker.Get_int32();
        }
        public override string DefaultToString()
        {
            string res = base.DefaultToString();
            if (res != "")
                res = ("{" + res + "},");

            // id is a signed 64-bit value printed in lowercase hex, e.g. 4096 gives 1000.
            res = (res + "" + id.ToString("x") + ",");
            res = (res + "" + date.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",");
            res = (res + "" + bType.ToString("x") + ",");
            // title, content and pUrl are appended unchanged, with no quoting of their text.
            res = (res + "" + title + ",");
            res = (res + "" + content + ",");
            res = (res + "" + uPic.ToString("x") + ",");
            // The start and end times use the same fixed invariant pattern as date, so the text
            // does not depend on the locale.
            res = (res + "" + lStartTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",");
            res = (res + "" + lEndTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",");
            res = (res + "" + pUrl + ",");
            res = (res + "" + sort.ToString("x") + ",");
            return res;
        }
        public override bool DefaultParse(ref string p)
        {
            // Empty text succeeds and leaves every field as it was.
            if (p == "") return true;

            // Skips a {base}, prefix after the base parses it; if the base parse fails or no },
            // follows, p keeps its leading brace.
            if (p[0] == '{')
            {
                string p2 = p.Substring(1);
                if (base.DefaultParse(ref p2) == true)
                {
                    int n = p2.IndexOf("},");
                    if (n >= 0)
                        p = p2.Substring(n + 2);
                }

            }
            // Fields are read in the printed order, and the first failure returns false with the
            // later fields untouched.
            if (ParseLong(ref p, ref id) == false) return false;
            if (ParseTime(ref p, ref date) == false) return false;
            if (ParseByte(ref p, ref bType) == false) return false;
            if (ParseString(ref p, ref title) == false) return false;
            if (ParseString(ref p, ref content) == false) return false;
            if (ParseUInt(ref p, ref uPic) == false) return false;
            if (ParseTime(ref p, ref lStartTime) == false) return false;
            if (ParseTime(ref p, ref lEndTime) == false) return false;
            if (ParseString(ref p, ref pUrl) == false) return false;
            if (ParseInt(ref p, ref sort) == false) return false;     
            return true;
        }
    }
}//namespace TELRELIN.Network.Protocols.GameClient.GameServer
