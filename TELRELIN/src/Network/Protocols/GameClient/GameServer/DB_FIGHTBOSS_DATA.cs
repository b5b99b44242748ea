/*
 * Holds the state of one boss fight: an id, an invite code, activity and map IDs, remaining HP and
 * three timestamps. Create builds a new record from game-data tables by looking up the map and
 * then the boss monster that the map names, and returns null if either lookup gives null. The
 * binary and text forms list the eight fields in the same order, and timestamps in the text form
 * keep only whole seconds.
 */
using System;
using System.Globalization;
using TELRELIN.GameData;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 打BOSS信息
    /// </summary>
    public class DB_FIGHTBOSS_DATA :  ProtocolBase
    {
        public DB_FIGHTBOSS_DATA()
        {
            ID = ProtocolID.DB_FIGHTBOSS_DATA;
        }

        public static DB_FIGHTBOSS_DATA Load(byte[] UnpackData)
        {
            DB_FIGHTBOSS_DATA _p = new DB_FIGHTBOSS_DATA();
            _p.Unpack(UnpackData);
            return _p;
        }

        public static DB_FIGHTBOSS_DATA Load(string p)
        {
            DB_FIGHTBOSS_DATA _p = new DB_FIGHTBOSS_DATA();
            _p.Parse(p);
            return _p;
        }

        /// <summary>
        /// 玩家唯一ID
        /// </summary>
        public long id = 0;

        /// <summary>
        /// 邀请码
        /// </summary>
        public string sPlayerInviteId = "";

        /// <summary>
        /// 活动实例ID
        /// </summary>
        public int iActivityID = 0;

        /// <summary>
        /// 地图ID
        /// </summary>
        public uint uMapXID = 0;

        /// <summary>
        /// 剩余HP
        /// </summary>
        public int iHp = 0;

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartTime = DateTime.MinValue;

        /// <summary>
        /// BOSS死亡时间
        /// </summary>
        public DateTime DeathTime = DateTime.MinValue;

        /// <summary>
        /// 结算时间
        /// </summary>
        public DateTime SettlementTime = DateTime.MinValue;

        #region Default PACK

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID) packer.PackU32((uint)ID);

            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        /// <summary>
        /// Base members come first, then the eight fields in the order UnpackMembers reads them, so
        /// changing one side breaks the other.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(id);
            packer.Pack_string(sPlayerInviteId);
            packer.Pack_int32(iActivityID);
            packer.Pack_uint32(uMapXID);
            packer.Pack_int32(iHp);
            packer.Pack_datetime(StartTime);
            packer.Pack_datetime(DeathTime);
            packer.Pack_datetime(SettlementTime);
        }

        #endregion

        #region Default UNPACK

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpack = new BinaryUnpacker(UnpackData);
            if (unpackID) ID = (ProtocolID)unpack.GetU32();

            UnpackMembers(ref unpack);

            UnpackedIndex = unpack.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            id = Unpacker.Get_int64();
            sPlayerInviteId = Unpacker.Get_string();
            iActivityID = Unpacker.Get_int32();
            uMapXID = Unpacker.Get_uint32();
            iHp = Unpacker.Get_int32();
            StartTime = Unpacker.Get_datetime();
            DeathTime = Unpacker.Get_datetime();
            SettlementTime = Unpacker.Get_datetime();
        }

        #endregion

        #region Default to string

        public override string DefaultToString()
        {
            string str = base.DefaultToString();

            if (str != "") str = "{" + str + "},";
            str = (str + id.ToString("x")) + ",";
            str = (str + (sPlayerInviteId + "")) + ",";
            str = (str + iActivityID.ToString("x")) + ",";
            str = (str + uMapXID.ToString("x")) + ",";
            str = (str + iHp.ToString("x")) + ",";
            // Dates use a fixed invariant pattern, so a StartTime of DateTime.MinValue prints as
            // "0001/01/01 00:00:00"; milliseconds and the DateTime kind are not written, so a text
            // round trip drops them.
            str = (str + (StartTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + "")) + ",";
            str = (str + (DeathTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + "")) + ",";
            str = (str + (SettlementTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + "")) + ",";

            return str;
        }

        #endregion

        #region Default parse

        public override bool DefaultParse(ref string p)
        {
            // Empty text counts as success and leaves every field unchanged.
            if (p == "") return true;

            if (p[0] == '{')
            {
                string sub_p = p.Substring(1);

                if (base.DefaultParse(ref sub_p))
                {
                    int next_paren = sub_p.IndexOf("},");
                    if (next_paren >= 0) p = sub_p.Substring(next_paren + 2);
                }
            }
            // Fields are parsed in the order DefaultToString writes them, and the first failure
            // returns false without reading the rest.
            if (!ParseLong(ref p, ref id)) return false;
            if (!ParseString(ref p, ref sPlayerInviteId)) return false;
            if (!ParseInt(ref p, ref iActivityID)) return false;
            if (!ParseUInt(ref p, ref uMapXID)) return false;
            if (!ParseInt(ref p, ref iHp)) return false;
            if (!ParseTime(ref p, ref StartTime)) return false;
            if (!ParseTime(ref p, ref DeathTime)) return false;
            if (!ParseTime(ref p, ref SettlementTime)) return false;

            return true;
        }

        #endregion

        /// <summary>
        /// 创建一个新的打BOSS数据
        /// </summary>
        public static DB_FIGHTBOSS_DATA Create(string sInviteId, uint uActivityID, uint uMapXID)
        {
            // The map is looked up first because the boss monster's ID comes from its uBoss field;
            // a null map or monster makes Create return null, so callers must check the result.
            _MAPDATA_ mapData = _GAMEDATA_<uint, _MAPDATA_>.GetData(uMapXID);
            if (mapData == null) return null;
            _MONSTERDATA_ boss = _GAMEDATA_<uint, _MONSTERDATA_>.GetData(mapData.uBoss);
            if (boss == null) return null;
            DB_FIGHTBOSS_DATA data = new DB_FIGHTBOSS_DATA();
            // The id comes from Utility.BigTime() rather than from any argument.
            data.id = Utility.BigTime();
            data.sPlayerInviteId = sInviteId;
            // The unsigned activity ID is cast to int, so in an unchecked context a value above
            // int.MaxValue, such as 3000000000, wraps to -1294967296.
            data.iActivityID = (int)uActivityID;
            // uMapXID is taken from the id of the map record that was found, not copied from the
            // argument.
            data.uMapXID = mapData.id;
            // Starting HP is the first element of the boss's iHP array.
            data.iHp = boss.iHP[0];
            data.StartTime = DateTime.Now;
            // DeathTime is set four hours after the local start time, so a fight started at 10:00
            // gets 14:00; SettlementTime stays at DateTime.MinValue.
            data.DeathTime = data.StartTime.AddHours(4);
            return data;
        }
    }
}
