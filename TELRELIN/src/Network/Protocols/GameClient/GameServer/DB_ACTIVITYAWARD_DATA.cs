/*
 * Converts one activity reward record between a binary wire form and a comma-separated text form.
 * DefaultPack writes an optional 32-bit protocol ID into Data, followed by the fields from
 * PackMembers. DefaultUnpack reads them back in the same order and records where reading stopped.
 * DefaultToString and DefaultParse do the same for text, with any base-class text wrapped in
 * braces in front. Each pair relies on one fixed field order that is not the declaration order, so
 * a new field must go at the same place in both methods of a pair.
 */
using System;
using System.Globalization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class DB_ACTIVITYAWARD_DATA : ProtocolBase
    {
        public uint lUniqueID;            //活动ID
        /// <summary>
        /// 排名类型，1：等级赛排名，2：邀请排名，3：宝图排名，4：战挂榜
        /// </summary>
        public byte Type;
        public string Name;
        /// <summary>
        /// 活动条件
        /// </summary>
        public string Condition;


        /// <summary>
        /// The constructor sets these three to DateTime.MinValue, so an unset time appears as
        /// 0001/01/01 00:00:00 in the text form.
        /// </summary>
        public DateTime RegTime;         //注册时间
        public DateTime StartTime;       //奖励开始时间
        public DateTime ExpireTime;      //过期时间

        public uint Reputation;           //将名
        public uint Money;                 //银币
        public uint Point;                 //军贡
        public uint AP;                        //征服
        public uint Exp;                      //真气
        public uint Item;                      //一级物品ID
        public uint Hero;                    //英雄ID
        /// <summary>
        /// 英雄品阶
        /// </summary>
        public byte Rank;
        /// <summary>
        /// 英雄类型
        /// </summary>
        public byte HeroType;
        /// <summary>
        /// 英雄命格
        /// </summary>
        public byte Element;

        /// <summary>
        /// 特性 最多支持4个
        /// </summary>
        public uint Peculiarity;

        /// <summary>
        /// 技能
        /// </summary>
        public uint Skill;

        /// <summary>
        /// VIP等级 0为无限制
        /// </summary>
        public int Level;

        /// <summary>
        /// Sets the ID that DefaultPack writes and starts the strings empty, so a fresh record can
        /// be packed or printed before any field is filled.
        /// </summary>
        public DB_ACTIVITYAWARD_DATA()
        {
            ID = ProtocolID.DB_ACTIVITYAWARD_DATA;
            Name = "";
            Condition = "";
            RegTime = DateTime.MinValue;
            StartTime = DateTime.MinValue;
            ExpireTime = DateTime.MinValue;
        }
        public static DB_ACTIVITYAWARD_DATA Load(byte[] UnpackData)
        {
            DB_ACTIVITYAWARD_DATA data = new DB_ACTIVITYAWARD_DATA();
            data.Unpack(UnpackData);
            return data;
        }
        /// <summary>
        /// The outcome of Parse is not checked, so a record is returned even when parsing stops
        /// partway.
        /// </summary>
        public static DB_ACTIVITYAWARD_DATA Load(string p)
        {
            DB_ACTIVITYAWARD_DATA data = new DB_ACTIVITYAWARD_DATA();
            data.Parse(p);
            return data;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            // The ID is prefixed only when packID is true; the reader must pass the same choice as
            // unpackID, or every later field is read from the wrong offset.
            if (packID == true) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_uint32(lUniqueID);
            packer.Pack_string(Name);
            packer.Pack_string(Condition);
            // Type goes after the two strings although it is declared before Name; UnpackMembers
            // reads it at the same point.
            packer.Pack_byte(Type);
            packer.Pack_datetime(RegTime);
            packer.Pack_datetime(StartTime);
            packer.Pack_datetime(ExpireTime);
            packer.Pack_uint32(Reputation);
            packer.Pack_uint32(Money);
            packer.Pack_uint32(Point);
            packer.Pack_uint32(AP);
            packer.Pack_uint32(Exp);
            packer.Pack_uint32(Item);
            packer.Pack_uint32(Hero);
            packer.Pack_byte(Rank);
            packer.Pack_byte(HeroType);
            packer.Pack_byte(Element);
            packer.Pack_uint32(Peculiarity);
            packer.Pack_uint32(Skill);
            packer.Pack_int32(Level);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID == true) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            // UnpackedIndex keeps the reader's position after the last field, Level.
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            // The reads must follow PackMembers' order exactly; swapping two uint32 reads would
            // load the values into the wrong members with no error.
            base.UnpackMembers(ref Unpacker);
            lUniqueID = Unpacker.Get_uint32();
            Name = Unpacker.Get_string();
            Condition = Unpacker.Get_string();
            Type = Unpacker.Get_byte();
            RegTime = Unpacker.Get_datetime();
            StartTime = Unpacker.Get_datetime();
            ExpireTime = Unpacker.Get_datetime();
            Reputation = Unpacker.Get_uint32();
            Money = Unpacker.Get_uint32();
            Point = Unpacker.Get_uint32();
            AP = Unpacker.Get_uint32();
            Exp = Unpacker.Get_uint32();
            Item = Unpacker.Get_uint32();
            Hero = Unpacker.Get_uint32();
            Rank = Unpacker.Get_byte();
            HeroType = Unpacker.Get_byte();
            Element = Unpacker.Get_byte();
            Peculiarity = Unpacker.Get_uint32();
            Skill = Unpacker.Get_uint32();
            Level = Unpacker.Get_int32();
        }

        public override string DefaultToString()
        {
            string res = base.DefaultToString();
            // Base text that is not empty is wrapped as {base}, so DefaultParse can find and skip
            // it.
            if (res != "")
                res = ("{" + res + "},");
            // Numbers are lowercase hex with no prefix, e.g. a lUniqueID of 255 gives ff; every
            // field, the last one too, ends with a comma.
            res = (res + "" + lUniqueID.ToString("x") + ",");
            res = (res + "" + Name + ",");
            res = (res + "" + Condition + ",");
            res = (res + "" + Type.ToString("x") + ",");
            // A fixed pattern with the invariant culture keeps the time text the same on every
            // locale.
            res = (res + "" + RegTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",");
            res = (res + "" + StartTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",");
            res = (res + "" + ExpireTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",");
            res = (res + "" + Reputation.ToString("x") + ",");
            res = (res + "" + Money.ToString("x") + ",");
            res = (res + "" + Point.ToString("x") + ",");
            res = (res + "" + AP.ToString("x") + ",");
            res = (res + "" + Exp.ToString("x") + ",");
            res = (res + "" + Item.ToString("x") + ",");
            res = (res + "" + Hero.ToString("x") + ",");
            res = (res + "" + Rank.ToString("x") + ",");
            res = (res + "" + HeroType.ToString("x") + ",");
            res = (res + "" + Element.ToString("x") + ",");
            res = (res + "" + Peculiarity.ToString("x") + ",");
            res = (res + "" + Skill.ToString("x") + ",");
            // Level is signed, so -1 prints as ffffffff.
            res = (res + "" + Level.ToString("x") + ",");
            return res;
        }
        public override bool DefaultParse(ref string p)
        {
            // An empty string counts as success and leaves every field as it was.
            if (p == "") return true;
            // A leading brace starts base-class text: the base parses what follows it, then p
            // moves past the first }, found; if the base parse fails or no }, exists, p keeps the
            // brace and the field parsing below starts on it.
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
            // Fields are read in the order DefaultToString writes them; the first failure returns
            // false, leaving earlier fields parsed and later ones unchanged.
            if (ParseUInt(ref p, ref lUniqueID) == false) return false;
            if (ParseString(ref p, ref Name) == false) return false;
            if (ParseString(ref p, ref Condition) == false) return false;
            if (ParseByte(ref p, ref Type) == false) return false;
            if (ParseTime(ref p, ref RegTime) == false) return false;
            if (ParseTime(ref p, ref StartTime) == false) return false;
            if (ParseTime(ref p, ref ExpireTime) == false) return false;
            if (ParseUInt(ref p, ref Reputation) == false) return false;
            if (ParseUInt(ref p, ref Money) == false) return false;
            if (ParseUInt(ref p, ref Point) == false) return false;
            if (ParseUInt(ref p, ref AP) == false) return false;
            if (ParseUInt(ref p, ref Exp) == false) return false;
            if (ParseUInt(ref p, ref Item) == false) return false;
            if (ParseUInt(ref p, ref Hero) == false) return false;
            if (ParseByte(ref p, ref Rank) == false) return false;
            if (ParseByte(ref p, ref HeroType) == false) return false;
            if (ParseByte(ref p, ref Element) == false) return false;
            if (ParseUInt(ref p, ref Peculiarity) == false) return false;
            if (ParseUInt(ref p, ref Skill) == false) return false;
            if (ParseInt(ref p, ref Level) == false) return false;
            return true;
        }
    }
}//namespace TELRELIN.Network.Protocols.GameClient.GameServer
