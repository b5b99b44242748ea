/*
 * Holds one player's PVP record and converts it to and from binary and text. Create fills in
 * identity, hero lists and zeroed counters for a new record. PackMembers, UnpackMembers,
 * DefaultToString and DefaultParse all walk the same 22 fields in the same order after the
 * inherited members, so a field that is added or moved must change in all four. ActivityPVPInfo
 * embeds this record both singly and in an array, so a change to this layout changes that
 * message's layout too.
 */
using TELRELIN.Network.Protocols.GameClient;
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class DB_PVP_DATA : ProtocolBase
    {
        /// <summary>
        /// These constants are compile-time values and are not part of the packed data, so changing
        /// them does not alter the binary or text layout.
        /// </summary>
        public const int PVP_WIN = 30;
        public const int PVP_LOSE = -30;
        public const int PVP_GET_SCORE_MAGNIFICATION = 20;

        public const int WIN_ADD_BUFF_HP = 3;
        public const int WIN_ADD_BUFF_DEF = 5;
        public const int WIN_ADD_BUFF_ATK = 8;
        public const int WIN_SUB_CD_TIME = 10;

        public const int ADD_HP = 200;
        public const int ADDF_DEF = 20;
        public const int ADD_ATK = 20;
        public const int SUB_CD_TIME = 5;

        public uint uActivityID;	// 活动ID	
        public Int64 lAID;
        public string Name = ""; //玩家名字
        public string stInviteId = ""; // 角色邀请的ID
        public int nScore = 0; //当前积分
        public Int64[] lHeroUID1s = new Int64[0];		//英雄1
        public Int64[] lHeroUID2s = new Int64[0];		//英雄2
        public Int64[] lHeroUID3s = new Int64[0];		//英雄3
        public int nWin = 0;	//当前赢数
        public int nLose = 0;  //当前输局数
        public int nContinuousWinNum = 0; //当前连胜
        public int nTreasure = 0; // 战利品
        public Int64[] lBattlePlayerIDs = new Int64[0]; //玩家Battle列表
        /// <summary>
        /// new DateTime(0).Ticks is 0, so both timestamps start at zero ticks.
        /// </summary>
        public Int64 lUpDataTime = new DateTime(0).Ticks; //上次更新时间
        public Int64 lUpTreasureDataTime = new DateTime(0).Ticks; //上次更新宝箱时间
        public int nMaxScore = 0; // 当天最大积分
        public int nChallengeNum = 0; // 挑战赛次数
        public int nChangeRival = 0; // 更换当前对手次数 
        public int nAddChallenge = 0; // 额外增加挑战次数 

        public PVPHeroInfo[] PVPHeroList1s = new PVPHeroInfo[0]; //army1 列表
        public PVPHeroInfo[] PVPHeroList2s = new PVPHeroInfo[0]; //army2 列表
        public PVPHeroInfo[] PVPHeroList3s = new PVPHeroInfo[0]; //army3 列表

        /// <summary>
        /// Sets the fields passed in and resets the score, win, loss and streak counters and both
        /// timestamps. nTreasure, lBattlePlayerIDs, nMaxScore, the challenge counters and the three
        /// PVPHeroInfo lists keep their field initializers.
        /// </summary>
        public static DB_PVP_DATA Create(uint uActivityID, Int64 LoginID, string name, string stInviteId, Int64[] lHeroUID1s, Int64[] lHeroUID2s, Int64[] lHeroUID3s)
        {
            DB_PVP_DATA pvp = new DB_PVP_DATA();

            pvp.uActivityID = uActivityID;
            pvp.lAID = LoginID;
            pvp.Name = name;
            pvp.stInviteId = stInviteId;
            pvp.nScore = 0;
            // The arrays are stored by reference, so the record shares them with the caller, and
            // later edits to them through either side show in both.
            pvp.lHeroUID1s = lHeroUID1s;
            pvp.lHeroUID2s = lHeroUID2s;
            pvp.lHeroUID3s = lHeroUID3s;
            pvp.nWin = 0;
            pvp.nLose = 0;
            pvp.nContinuousWinNum = 0;
            pvp.lUpDataTime = new DateTime(0).Ticks;
            pvp.lUpTreasureDataTime = new DateTime(0).Ticks;

            return pvp;
        }

        /// <summary>
        /// The constructor only sets the ID. Field initializers give a new record empty strings,
        /// empty arrays and zero counters.
        /// </summary>
        public DB_PVP_DATA()
        {
            this.ID = ProtocolID.DB_PVP_DATA;
        }

        static public DB_PVP_DATA Load(byte[] UnpackData)
        {

            DB_PVP_DATA Protocal = new DB_PVP_DATA();
            Protocal.Unpack(UnpackData);

            return Protocal;
        }

        static public DB_PVP_DATA Load(string p)
        {

            DB_PVP_DATA Protocal = new DB_PVP_DATA();
            Protocal.Parse(p);

            return Protocal;
        }

        public override void DefaultPack(bool packID)
        {

            BinaryPacker packer = new BinaryPacker();

            if (packID)
                packer.PackU32((uint)this.ID);

            this.PackMembers(ref packer);
            Data = packer.GetBuffer();
        }


        public override void PackMembers(ref BinaryPacker packer)
        {

            // The field order here defines the binary layout: base members, then 22 values from
            // uActivityID to PVPHeroList3s.
            base.PackMembers(ref packer);
            packer.Pack_uint32(uActivityID);
            packer.Pack_int64(lAID);
            packer.Pack_string(Name);
            packer.Pack_string(stInviteId);
            packer.Pack_int32(nScore);
            // Each hero-ID list is packed as an array of 64-bit values and read back with
            // GetArray_int64.
            packer.PackArray(lHeroUID1s);
            packer.PackArray(lHeroUID2s);
            packer.PackArray(lHeroUID3s);
            packer.Pack_int32(nWin);
            packer.Pack_int32(nLose);
            packer.Pack_int32(nContinuousWinNum);
            packer.Pack_int32(nTreasure);
            packer.PackArray(lBattlePlayerIDs);
            packer.Pack_int64(lUpDataTime);
            packer.Pack_int64(lUpTreasureDataTime);
            packer.Pack_int32(nMaxScore);
            packer.Pack_int32(nChallengeNum);
            packer.Pack_int32(nChangeRival);
            packer.Pack_int32(nAddChallenge);
            // The PVPHeroInfo lists come last, and each element carries its own nested hero and
            // equipment data.
            packer.PackArray(PVPHeroList1s);
            packer.PackArray(PVPHeroList2s);
            packer.PackArray(PVPHeroList3s);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
                this.ID = (ProtocolID)unpacker.GetU32();

            this.UnpackMembers(ref unpacker);

            // UnpackedIndex holds the unpacker's position after the last PVPHeroInfo list has been
            // read.
            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            uActivityID = Unpacker.Get_uint32();
            lAID = Unpacker.Get_int64();
            Name = Unpacker.Get_string();
            stInviteId = Unpacker.Get_string();
            nScore = Unpacker.Get_int32();
            lHeroUID1s = Unpacker.GetArray_int64();
            lHeroUID2s = Unpacker.GetArray_int64();
            lHeroUID3s = Unpacker.GetArray_int64();
            // nWin, nLose and nContinuousWinNum follow the three hero lists directly. Reordering
            // any of them here without matching PackMembers shifts every later field.
            nWin = Unpacker.Get_int32();
            nLose = Unpacker.Get_int32();
            nContinuousWinNum = Unpacker.Get_int32();
            nTreasure = Unpacker.Get_int32();
            lBattlePlayerIDs = Unpacker.GetArray_int64();
            // Timestamps travel as raw int64 tick counts, with no conversion to DateTime here.
            lUpDataTime = Unpacker.Get_int64();
            lUpTreasureDataTime = Unpacker.Get_int64();
            nMaxScore = Unpacker.Get_int32();
            nChallengeNum = Unpacker.Get_int32();
            nChangeRival = Unpacker.Get_int32();
            nAddChallenge = Unpacker.Get_int32();
            PVPHeroList1s = Unpacker.GetArray_ProtocolBase<PVPHeroInfo>();
            PVPHeroList2s = Unpacker.GetArray_ProtocolBase<PVPHeroInfo>();
            PVPHeroList3s = Unpacker.GetArray_ProtocolBase<PVPHeroInfo>();
        }


        public override string DefaultToString()
        {
            string ret = base.DefaultToString();

            if (ret != "")
            {
                ret = "{" + ret + "},";
            }
            ret += this.uActivityID.ToString("x") + ",";
            ret += this.lAID.ToString("x") + ",";
            // Name and stInviteId are appended as they are, without hex or quoting, while the
            // numbers around them are hex.
            ret += Name + ",";
            ret += this.stInviteId + ",";
            // Integers print as lowercase hex, and a negative value shows its two's-complement
            // form: nScore = -30 gives "ffffffe2,".
            ret += this.nScore.ToString("x") + ",";
            ret += ArrayToString(this.lHeroUID1s) + ",";
            ret += ArrayToString(this.lHeroUID2s) + ",";
            ret += ArrayToString(this.lHeroUID3s) + ",";
            ret += this.nWin.ToString("x") + ",";
            ret += this.nLose.ToString("x") + ",";
            ret += this.nContinuousWinNum.ToString("x") + ",";
            ret += this.nTreasure.ToString("x") + ",";
            ret += ArrayToString(this.lBattlePlayerIDs) + ",";
            // Tick values print in hex as well, so the zero ticks set by Create print as "0,".
            ret += this.lUpDataTime.ToString("x") + ",";
            ret += this.lUpTreasureDataTime.ToString("x") + ",";
            ret += this.nMaxScore.ToString("x") + ",";
            ret += this.nChallengeNum.ToString("x") + ",";
            ret += this.nChangeRival.ToString("x") + ",";
            ret += this.nAddChallenge.ToString("x") + ",";
            // Each array's text is followed by a comma, just like the scalar fields.
            ret += ArrayToString(this.PVPHeroList1s) + ",";
            ret += ArrayToString(this.PVPHeroList2s) + ",";
            ret += ArrayToString(this.PVPHeroList3s) + ",";
            return ret;
        }


        public override bool DefaultParse(ref String p)
        {
            if (p == "")
                return true;

            if (p[0] == '{')
            {
                String str = p.Substring(1);

                if (base.DefaultParse(ref str))
                {
                    int EndIndex = str.IndexOf("},");

                    if (EndIndex >= 0)
                        p = str.Substring(EndIndex + 2);
                }
            }
            // Parsing follows the exact order DefaultToString writes, one helper per field. The
            // first false return stops the parse, and later fields keep their previous values.
            if (!ParseUInt(ref p, ref uActivityID)) return false;
            if (!ParseLong(ref p, ref lAID)) return false;
            if (!ParseString(ref p, ref Name)) return false;
            if (!ParseString(ref p, ref stInviteId)) return false;
            if (!ParseInt(ref p, ref nScore)) return false;
            // These are out arguments, so each array is replaced even if its parse returns false.
            if (!ParseArray(ref p, out lHeroUID1s)) return false;
            if (!ParseArray(ref p, out lHeroUID2s)) return false;
            if (!ParseArray(ref p, out lHeroUID3s)) return false;
            if (!ParseInt(ref p, ref nWin)) return false;
            if (!ParseInt(ref p, ref nLose)) return false;
            if (!ParseInt(ref p, ref nContinuousWinNum)) return false;
            if (!ParseInt(ref p, ref nTreasure)) return false;
            if (!ParseArray(ref p, out lBattlePlayerIDs)) return false;
            if (!ParseLong(ref p, ref lUpDataTime)) return false;
            if (!ParseLong(ref p, ref lUpTreasureDataTime)) return false;
            if (!ParseInt(ref p, ref nMaxScore)) return false;
            if (!ParseInt(ref p, ref nChallengeNum)) return false;
            if (!ParseInt(ref p, ref nChangeRival)) return false;
            if (!ParseInt(ref p, ref nAddChallenge)) return false;
            // The three PVPHeroInfo lists are parsed last, matching their position at the end of
            // the text.
            if (!ParseArray<PVPHeroInfo>(ref p, out PVPHeroList1s)) return false;
            if (!ParseArray<PVPHeroInfo>(ref p, out PVPHeroList2s)) return false;
            if (!ParseArray<PVPHeroInfo>(ref p, out PVPHeroList3s)) return false;
            return true;
        }
    };
};
