/*
 * Holds the data for an encounter battle (player, map area, difficulty level, boss HP and expiry
 * time) and six messages that carry this record, a boss HP update, or no fields at all.
 * DB_ENCOUNTERBATTLE_DATA.Create builds the record from a monster's HP table, picking the HP by
 * difficulty and setting the expiry two hours ahead. The record is nested inside
 * M2C_TriggerEncounterBattle, A2M_UpdateEncounterBoss and M2C_UpdateEncounterBoss. Every class
 * serializes the same way: an optional ID, then the base members, then its own fields in one fixed
 * order. The binary pack/unpack pair and the hex text ToString/Parse pair share that order. Two
 * requests have no fields and send only their ID and base members.
 */
using System;
using TELRELIN.Network;
using TELRELIN.GameData;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 遭遇战界面数据
    /// </summary>
    public class DB_ENCOUNTERBATTLE_DATA : ProtocolBase
    {
        public Int64        lPlayerID;        // 玩家的Register.iOutID
        public UInt32       uMapAreaID;       // 怪物战区的ID
        public Int32        iDifficultyLV;    //难度级别
        public Int32        iBossHP;          //怪物血量
        /// <summary>
        /// Holds DateTime ticks of local time, as Create sets it; one tick is 100 nanoseconds.
        /// </summary>
        public Int64        lEndTime;         // 过期时间

        /// <summary>
        /// Fixes the ID that this record writes when it is packed together with its ID.
        /// </summary>
        public DB_ENCOUNTERBATTLE_DATA()
        {
            ID = ProtocolID.DB_ENCOUNTERBATTLE_DATA;
        }

        /// <summary>
        /// Builds a record from binary data through Unpack and returns it.
        /// </summary>
        public static DB_ENCOUNTERBATTLE_DATA Load(byte[] UnpackData)
        {
            DB_ENCOUNTERBATTLE_DATA pd = new DB_ENCOUNTERBATTLE_DATA();
            pd.Unpack(UnpackData);
            return pd;
        }
        /// <summary>
        /// Builds a record from its comma-separated hex text through Parse.
        /// </summary>
        public static DB_ENCOUNTERBATTLE_DATA Load(string p)
        {
            DB_ENCOUNTERBATTLE_DATA pd = new DB_ENCOUNTERBATTLE_DATA();
            pd.Parse(p);
            return pd;
        }

        /// <summary>
        /// Uses the same layout as the message classes: an optional 32-bit ID, then PackMembers.
        /// </summary>
        public override void DefaultPack(Boolean packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((UInt32)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // UnpackMembers, DefaultToString and DefaultParse follow this same five-field order.
            // The signed and unsigned widths must also match on both sides.
            packer.Pack_int64(lPlayerID);
            packer.Pack_uint32(uMapAreaID);
            packer.Pack_int32(iDifficultyLV);
            packer.Pack_int32(iBossHP);
            packer.Pack_int64(lEndTime);
        }

        public override void DefaultUnpack(Byte[] UnpackData, bool unpackID)
        {
            // The unpackID flag must match the packID used when packing, or the ID and the fields
            // are read from the wrong positions.
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            // Records where reading stopped, so a caller can find where this record ends in
            // UnpackData.
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lPlayerID = Unpacker.Get_int64();
            uMapAreaID = Unpacker.Get_uint32();
            iDifficultyLV = Unpacker.Get_int32();
            iBossHP = Unpacker.Get_int32();
            lEndTime = Unpacker.Get_int64();
        }
        public override string DefaultToString()
        {
            string str = base.DefaultToString();
            if (str != "") str = "{" + str + "},";

            // Values are written in lowercase hex, so a negative Int32 such as an iBossHP of -1
            // appears as ffffffff, and lEndTime appears as the hex of its tick count.
            str += lPlayerID.ToString("x") + ",";
            str += uMapAreaID.ToString("x") + ",";
            str += iDifficultyLV.ToString("x") + ",";
            str += iBossHP.ToString("x") + ",";
            str += lEndTime.ToString("x") + ",";
            return str;
        }
        public override Boolean DefaultParse(ref String p)
        {
            // An empty string counts as success and leaves all five fields at their current
            // values.
            if (p == "") return true;
            if (p[0] == '{')
            {
                string str = p.Substring(1);
                if (base.DefaultParse(ref str))
                {
                    int i = str.IndexOf("},");
                    if (i >= 0)
                        p = str.Substring(i + 2);
                }
            }

            // Parsing stops with false at the first field that fails; fields read before it keep
            // their new values.
            if (!ProtocolBase.ParseLong(ref p, ref lPlayerID)) return false;
            if (!ProtocolBase.ParseUInt(ref p, ref uMapAreaID)) return false;
            if (!ProtocolBase.ParseInt(ref p, ref iDifficultyLV)) return false;
            if (!ProtocolBase.ParseInt(ref p, ref iBossHP)) return false;
            if (!ProtocolBase.ParseLong(ref p, ref lEndTime)) return false;
            return true;
        }

        /// <summary>
        /// Builds a new record for one player and map area, taking the boss HP from the monster's
        /// HP table by difficulty and setting the expiry two hours from now.
        /// </summary>
        public static DB_ENCOUNTERBATTLE_DATA Create(Int64 playerID, UInt32 mapareaID, int difficultyLV, _MONSTERDATA_ monsterData)
        {
            DB_ENCOUNTERBATTLE_DATA data = new DB_ENCOUNTERBATTLE_DATA();
            data.lPlayerID = playerID;
            data.uMapAreaID = mapareaID;
            data.iDifficultyLV=difficultyLV;
            // Difficulty indexes iHP directly, and any level at or past the end of the table uses
            // the last entry. With three entries, level 1 gives iHP[1] and level 5 gives iHP[2].
            // iHP needs at least one entry and the level must not be negative, or indexing throws
            // IndexOutOfRangeException.
            if (difficultyLV >= monsterData.iHP.Length)
                data.iBossHP = monsterData.iHP[monsterData.iHP.Length - 1];
            else
                data.iBossHP = monsterData.iHP[difficultyLV];
            // Local time plus two hours, as ticks: 72,000,000,000 ticks after the call.
            // Comparisons against this value need local-time ticks, not UTC.
            data.lEndTime = DateTime.Now.AddHours(2).Ticks;     // 两小时后过期
            return data;
        }

    }

    /// <summary>
    /// 客户端请求触发遭遇战
    /// </summary>
    public class C2M_TriggerEncounterBattle : ProtocolBase
    {
        /// <summary>
        /// This request carries no fields, so its ID alone identifies it.
        /// </summary>
        public C2M_TriggerEncounterBattle()
        {
            ID = ProtocolID.C2M_TriggerEncounterBattle;
        }

        public static C2M_TriggerEncounterBattle Load(byte[] UnpackData)
        {
            C2M_TriggerEncounterBattle pd = new C2M_TriggerEncounterBattle();
            pd.Unpack(UnpackData);
            return pd;
        }
        public static C2M_TriggerEncounterBattle Load(string p)
        {
            C2M_TriggerEncounterBattle pd = new C2M_TriggerEncounterBattle();
            pd.Parse(p);
            return pd;
        }

        public override void DefaultPack(Boolean packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((UInt32)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            // Only base members are written, so the body after the optional ID is whatever the
            // base writes.
            base.PackMembers(ref packer);
        }

        public override void DefaultUnpack(Byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }
        public override string DefaultToString()
        {
            string str = base.DefaultToString();
            if (str != "") str = "{" + str + "},";
            return str;
        }
        /// <summary>
        /// With no fields to read, this succeeds once the base part, if present, has been skipped.
        /// </summary>
        public override Boolean DefaultParse(ref String p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string str = p.Substring(1);
                if (base.DefaultParse(ref str))
                {
                    int i = str.IndexOf("},");
                    if (i >= 0)
                        p = str.Substring(i + 2);
                }
            }

            return true;
        }
    }
    /// <summary>
    /// 遭遇战界面数据
    /// </summary>
    public class M2C_TriggerEncounterBattle : ProtocolBase
    {
        /// <summary>
        /// Starts as a default record, so a new message can be packed or printed before a real
        /// record is assigned; unpacking and parsing replace it with a new instance.
        /// </summary>
        public DB_ENCOUNTERBATTLE_DATA DBEncounter = new DB_ENCOUNTERBATTLE_DATA();

        public M2C_TriggerEncounterBattle()
        {
            ID = ProtocolID.M2C_TriggerEncounterBattle;
        }

        public static M2C_TriggerEncounterBattle Load(byte[] UnpackData)
        {
            M2C_TriggerEncounterBattle pd = new M2C_TriggerEncounterBattle();
            pd.Unpack(UnpackData);
            return pd;
        }
        public static M2C_TriggerEncounterBattle Load(string p)
        {
            M2C_TriggerEncounterBattle pd = new M2C_TriggerEncounterBattle();
            pd.Parse(p);
            return pd;
        }

        public override void DefaultPack(Boolean packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((UInt32)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // The record is written as one nested value after the base members.
            packer.PackProtocolBase(DBEncounter);
        }

        public override void DefaultUnpack(Byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            DBEncounter = Unpacker.GetProtocolBase<DB_ENCOUNTERBATTLE_DATA>();
        }
        public override string DefaultToString()
        {
            string str = base.DefaultToString();
            if (str != "") str = "{" + str + "},";

            // The nested record's text is wrapped in braces, which keeps its commas separate from
            // this message's own.
            str += "{" + DBEncounter.ToString() + "},";
            return str;
        }
        public override Boolean DefaultParse(ref String p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string str = p.Substring(1);
                if (base.DefaultParse(ref str))
                {
                    int i = str.IndexOf("},");
                    if (i >= 0)
                        p = str.Substring(i + 2);
                }
            }

            // ParseProtocol assigns DBEncounter through out, so the default instance is replaced
            // whenever this call returns, whether parsing succeeded or not.
            if (!ProtocolBase.ParseProtocol<DB_ENCOUNTERBATTLE_DATA>(ref p, out DBEncounter)) return false;
            return true;
        }
    }
    /// <summary>
    /// GServer发送boss血量更新
    /// </summary>
    public class M2A_UpdateEncounterBoss : ProtocolBase
    {
        //boss编号;
        public UInt32 BossID = 0;
        //boss血量
        public Int32 iBossHP = 0;
        //脚本打了的loginID
        public Int64[] LoginID = new Int64[0];
        public M2A_UpdateEncounterBoss()
        {
            ID = ProtocolID.M2A_UpdateEncounterBoss;
        }

        public static M2A_UpdateEncounterBoss Load(byte[] UnpackData)
        {
            M2A_UpdateEncounterBoss pd = new M2A_UpdateEncounterBoss();
            pd.Unpack(UnpackData);
            return pd;
        }

        public static M2A_UpdateEncounterBoss Load(string p)
        {
            M2A_UpdateEncounterBoss pd = new M2A_UpdateEncounterBoss();
            pd.Parse(p);
            return pd;
        }

        public override void DefaultPack(Boolean packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((UInt32)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // The wire order is LoginID, BossID, iBossHP, which is not the declaration order.
            // UnpackMembers, DefaultToString and DefaultParse follow this wire order, so any
            // change must keep all four methods in step with it, not with the field list.
            packer.PackArray(LoginID);
            packer.Pack_uint32(BossID);
            packer.Pack_int32(iBossHP);
        }

        public override void DefaultUnpack(Byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            // Reads the Int64 array first to mirror PackMembers.
            LoginID = Unpacker.GetArray_int64();
            BossID = Unpacker.Get_uint32();
            iBossHP = Unpacker.Get_int32();
        }
        public override string DefaultToString()
        {
            string str = base.DefaultToString();
            if (str != "") str = "{" + str + "},";
            // The LoginID array also comes first in text, followed by BossID and iBossHP in hex;
            // for example, an iBossHP of 300 is written as 12c.
            str += ProtocolBase.ArrayToString(LoginID) + ",";
            str += BossID.ToString("x") + ",";
            str += iBossHP.ToString("x") + ",";

            return str;
        }
        public override Boolean DefaultParse(ref String p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string str = p.Substring(1);
                if (base.DefaultParse(ref str))
                {
                    int i = str.IndexOf("},");
                    if (i >= 0)
                        p = str.Substring(i + 2);
                }
            }

            // The non-generic ParseArray overload fills the Int64 array, in the same position
            // DefaultToString wrote it.
            if (!ProtocolBase.ParseArray(ref p, out LoginID)) return false;
            if (!ProtocolBase.ParseUInt(ref p, ref BossID)) return false;
            if (!ProtocolBase.ParseInt(ref p, ref iBossHP)) return false;
            return true;
        }
    }
    /// <summary>
    /// A2M血量更新
    /// </summary>
    public class A2M_UpdateEncounterBoss : ProtocolBase
    {
        //玩家ID
        public Int64 LoginID = 0;
        /// <summary>
        /// Nested award record, packed between LoginID and DBEncounter.
        /// </summary>
        public DB_AWARD_RECORD AwardRecord = new DB_AWARD_RECORD();
        //血量更新
        public DB_ENCOUNTERBATTLE_DATA DBEncounter = new DB_ENCOUNTERBATTLE_DATA();

        public A2M_UpdateEncounterBoss()
        {
            ID = ProtocolID.A2M_UpdateEncounterBoss;
        }

        public static A2M_UpdateEncounterBoss Load(byte[] UnpackData)
        {
            A2M_UpdateEncounterBoss pd = new A2M_UpdateEncounterBoss();
            pd.Unpack(UnpackData);
            return pd;
        }

        public static A2M_UpdateEncounterBoss Load(string p)
        {
            A2M_UpdateEncounterBoss pd = new A2M_UpdateEncounterBoss();
            pd.Parse(p);
            return pd;
        }

        public override void DefaultPack(Boolean packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((UInt32)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // The order is LoginID, AwardRecord, DBEncounter, and the reader and both text methods
            // use the same sequence.
            packer.Pack_int64(LoginID);
            packer.PackProtocolBase(AwardRecord);
            packer.PackProtocolBase(DBEncounter);

        }

        public override void DefaultUnpack(Byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            LoginID = Unpacker.Get_int64();
            AwardRecord = Unpacker.GetProtocolBase<DB_AWARD_RECORD>();
            DBEncounter = Unpacker.GetProtocolBase<DB_ENCOUNTERBATTLE_DATA>();
        }
        public override string DefaultToString()
        {
            string str = base.DefaultToString();
            if (str != "") str = "{" + str + "},";

            str += LoginID.ToString("x") + ",";
            // Both nested records are braced in text, one after the other.
            str += "{" + AwardRecord.ToString() + "},";
            str += "{" + DBEncounter.ToString() + "},";
            return str;
        }
        public override Boolean DefaultParse(ref String p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string str = p.Substring(1);
                if (base.DefaultParse(ref str))
                {
                    int i = str.IndexOf("},");
                    if (i >= 0)
                        p = str.Substring(i + 2);
                }
            }

            if (!ProtocolBase.ParseLong(ref p, ref LoginID)) return false;
            if (!ProtocolBase.ParseProtocol<DB_AWARD_RECORD>(ref p, out AwardRecord)) return false;
            // If AwardRecord fails, the method returns before this line. DBEncounter then keeps
            // its previous instance, while AwardRecord has already been replaced through out.
            if (!ProtocolBase.ParseProtocol<DB_ENCOUNTERBATTLE_DATA>(ref p, out DBEncounter)) return false;
            return true;
        }
    }

    /// <summary>
    /// GServer发送boss血量更新
    /// </summary>
    public class M2C_UpdateEncounterBoss : ProtocolBase
    {
        //战斗动画
        public DB_AWARD_RECORD AwardRecord = new DB_AWARD_RECORD();
        //boss血量
        public DB_ENCOUNTERBATTLE_DATA DBEncounter = new DB_ENCOUNTERBATTLE_DATA();

        public M2C_UpdateEncounterBoss()
        {
            ID = ProtocolID.M2C_UpdateEncounterBoss;
        }

        public static M2C_UpdateEncounterBoss Load(byte[] UnpackData)
        {
            M2C_UpdateEncounterBoss pd = new M2C_UpdateEncounterBoss();
            pd.Unpack(UnpackData);
            return pd;
        }

        public static M2C_UpdateEncounterBoss Load(string p)
        {
            M2C_UpdateEncounterBoss pd = new M2C_UpdateEncounterBoss();
            pd.Parse(p);
            return pd;
        }

        public override void DefaultPack(Boolean packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((UInt32)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // The same two records in the same order as in A2M_UpdateEncounterBoss, without the
            // leading LoginID.
            packer.PackProtocolBase(AwardRecord);
            packer.PackProtocolBase(DBEncounter);
        }

        public override void DefaultUnpack(Byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            AwardRecord = Unpacker.GetProtocolBase<DB_AWARD_RECORD>();
            DBEncounter = Unpacker.GetProtocolBase<DB_ENCOUNTERBATTLE_DATA>();
        }
        public override string DefaultToString()
        {
            string str = base.DefaultToString();
            if (str != "") str = "{" + str + "},";
            // Each nested record gets its own braces, in the same order as the binary form.
            str += "{" + AwardRecord.ToString() + "},";
            str += "{" + DBEncounter.ToString() + "},";
            return str;
        }
        public override Boolean DefaultParse(ref String p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string str = p.Substring(1);
                if (base.DefaultParse(ref str))
                {
                    int i = str.IndexOf("},");
                    if (i >= 0)
                        p = str.Substring(i + 2);
                }
            }

            // Parsed in the order DefaultToString writes them; a failure on the first leaves
            // DBEncounter unchanged.
            if (!ProtocolBase.ParseProtocol<DB_AWARD_RECORD>(ref p, out AwardRecord)) return false;
            if (!ProtocolBase.ParseProtocol<DB_ENCOUNTERBATTLE_DATA>(ref p, out DBEncounter)) return false;
            return true;
        }
    }

    //客户端一点击试一试按钮
    public class C2M_CheckOpenEncounterBattleItem : ProtocolBase
    {

        /// <summary>
        /// Another request with no fields; only its ID and base members are sent.
        /// </summary>
        public C2M_CheckOpenEncounterBattleItem()
        {
            ID = ProtocolID.C2M_CheckOpenEncounterBattleItem;
        }

        public static C2M_CheckOpenEncounterBattleItem Load(byte[] UnpackData)
        {
            C2M_CheckOpenEncounterBattleItem pd = new C2M_CheckOpenEncounterBattleItem();
            pd.Unpack(UnpackData);
            return pd;
        }
        public static C2M_CheckOpenEncounterBattleItem Load(string p)
        {
            C2M_CheckOpenEncounterBattleItem pd = new C2M_CheckOpenEncounterBattleItem();
            pd.Parse(p);
            return pd;
        }

        public override void DefaultPack(Boolean packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((UInt32)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
        }

        public override void DefaultUnpack(Byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }
        public override string DefaultToString()
        {
            string str = base.DefaultToString();
            if (str != "") str = "{" + str + "},";
            return str;
        }
        public override Boolean DefaultParse(ref String p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string str = p.Substring(1);
                if (base.DefaultParse(ref str))
                {
                    int i = str.IndexOf("},");
                    if (i >= 0)
                        p = str.Substring(i + 2);
                }
            }
            // Nothing after the base part is read, so any trailing text is ignored.
            return true;
        }
    }
}
