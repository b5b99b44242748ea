/*
 * Holds one hero's saved record: ids, level, exp, rank, exceed count, feeling, lab bonuses,
 * equipment ids, party slots and skill levels. The record converts to and from binary through
 * PackMembers and UnpackMembers, and to and from comma-separated text through DefaultToString and
 * DefaultParse. Each pair must keep the same field sequence, so a field added to one side must go
 * in at the same position on the other. The stat properties combine these fields with the hero's
 * cached config row (HeroData), a growth-formula row (GetFormula) and the feeling enhancement
 * tables, and are recomputed on every read. AddExp and GetLevelLimit keep level and exp tied to
 * the exp tables and to the cap that the exceed count sets.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using TELRELIN.Network.Protocols;
using TELRELIN.GameData;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// The packed field order differs from the order the fields are declared in, and only the order
    /// in PackMembers and UnpackMembers counts on the wire.
    /// </summary>
    public class DB_HERO_DATA : ProtocolBase
    {
        /// <summary>
        /// Packed and printed first, after any base members; DefaultToString writes it in hex and
        /// DefaultParse reads it back with ParseLong.
        /// </summary>
        public Int64 lUniqueID;
        public Int64 playerID;
        public UInt32 heroID;
        /// <summary>
        /// Set by AddExp from the exp table and compared against GetLevelLimit by
        /// IsReachLevelLimit; it also multiplies the per-level growth in nAttack, nDefense and nHP.
        /// </summary>
        public Byte level;
        /// <summary>
        /// Running total, not the amount within a level; AddExp keeps it between 0 and the table
        /// exp for the current level cap.
        /// </summary>
        public Int64 exp;
        /// <summary>
        /// Bit 0x04000000 holds the practice state through IsPractice and SwitchPractice; all other
        /// bits are packed, printed and parsed as they are.
        /// </summary>
        public UInt32 flag = 0;
        /// <summary>
        /// Picks the frame and background art names for ranks 1 to 6, and sets the exponent of the
        /// growth multiplier in nAttack, nDefense and nHP, so each rank above 1 multiplies those
        /// stats once more by the formula percentage.
        /// </summary>
        public Byte rank;
        /// <summary>
        /// Passed to the feeling enhancement tables, whose result in thousandths scales every stat
        /// property except fHurt and fResistCrit.
        /// </summary>
        public Int32 nFeeling;
        /// <summary>
        /// Raises the level cap through GetLevelLimit and selects the suffix from GetExceedPlus.
        /// </summary>
        public Int32 nExceed;
        /// <summary>
        /// Flat lab bonuses: the int ones are added to attack, defense and HP before the feeling
        /// multiplier, and the float ones are added after each stat's cap.
        /// </summary>
        public Int32 lab_hp = 0;
        public Int32 lab_atk = 0;
        public Int32 lab_def = 0;
        public float lab_crit = 0;
        public float lab_critHurt = 0;
        public float lab_resist = 0;
        public float lab_hurt = 0;
        /// <summary>
        /// Packed, printed and parsed right after the lab floats; none of the stat properties in
        /// this class reads these four.
        /// </summary>
        public Int32 nFeel_Hp;		// 培养属性_生命
        public Int32 nFeel_Atk;		// 培养属性_攻击
        public Int32 nFeel_Def;		// 培养属性_防御
        public Int32 nFeel_Energy;	// 培养属性_能量
        /// <summary>
        /// Arrays are packed with their own length, so the unpacked size can differ from these
        /// initial sizes.
        /// </summary>
        public Int64[] lEquipUIDs = new Int64[2];
        public DateTime feeling_time = DateTime.MinValue;                       //约战积蓄培养时间
        public DateTime townpatrolFeelUpdateTime = DateTime.MinValue;                //城镇巡逻最后一次获得培养值的时间
        /// <summary>
        /// Packed and parsed on its own, ahead of acParty; nothing in this class checks it against
        /// acParty's length.
        /// </summary>
        public int acPartyMaxCount = 5;                                 //已解锁的出战队伍上限数量
        /// <summary>
        /// A nonzero entry marks the hero as placed in the party at that index; see GetInParty.
        /// </summary>
        public int[] acParty = new int[5];                  //出战队伍
        /// <summary>
        /// Both skill levels start at 1 on a new object and are the last two values in both the
        /// packed and the text layouts.
        /// </summary>
        public Byte bSkill_1_Level = 1;
        public Byte bSkill_2_Level = 1;
        
        //武将配置数据
        private _HERODATA_ heroData = null;
       
        //构造函数
        public DB_HERO_DATA()
            : base()
        {
            // Setting ID here lets DefaultPack write this record's protocol id when packID is
            // true.
            ID = ProtocolID.DB_HERO_DATA;
        }

        /// <summary>
        /// Builds a fresh record and fills it from packed bytes through the base Unpack call.
        /// </summary>
        static public DB_HERO_DATA Load(byte[] UnpackData)
        {
            DB_HERO_DATA retval = new DB_HERO_DATA();
            retval.Unpack(UnpackData);
            return retval;
        }

        /// <summary>
        /// Builds a fresh record and fills it from text in the DefaultToString layout through the
        /// base Parse call.
        /// </summary>
        static public DB_HERO_DATA Load(string p)
        {
            DB_HERO_DATA retval = new DB_HERO_DATA();
            retval.Parse(p);
            return retval;
        }

        /// <summary>
        /// Writes an optional 32-bit id and then the members, and stores the bytes in Data. The
        /// reader's unpackID flag has to match packID, or every field that follows is read four
        /// bytes off.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((UInt32)(ID));
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        /// <summary>
        /// Base members are packed first, so whatever the base class writes comes before these
        /// fields on the wire.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(lUniqueID);
            packer.Pack_int64(playerID);
            packer.Pack_uint32(heroID);
            packer.Pack_byte(level);
            packer.Pack_int64(exp);
            packer.Pack_uint32(flag);
            packer.Pack_byte(rank);
            packer.Pack_int32(nFeeling);
            packer.Pack_int32(nExceed);			
            // The lab fields are packed after acParty even though they are declared earlier, and
            // UnpackMembers must follow this order.
            packer.PackArray(lEquipUIDs);
            // Both times use the packer's datetime format, so unlike the text form they are not
            // cut to whole seconds here.
            packer.Pack_datetime(feeling_time);
            packer.Pack_datetime(townpatrolFeelUpdateTime);
            packer.Pack_int32(acPartyMaxCount);
            packer.PackArray(acParty);
            packer.Pack_int32(lab_hp);
            packer.Pack_int32(lab_atk);
            packer.Pack_int32(lab_def);
            packer.Pack_single(lab_crit);
            packer.Pack_single(lab_critHurt);
            packer.Pack_single(lab_resist);
            packer.Pack_single(lab_hurt);
            packer.Pack_int32(nFeel_Hp);
            packer.Pack_int32(nFeel_Atk);
            packer.Pack_int32(nFeel_Def);
            packer.Pack_int32(nFeel_Energy);
            packer.Pack_byte(bSkill_1_Level);
            packer.Pack_byte(bSkill_2_Level);

        }

        /// <summary>
        /// Reads an optional 32-bit id, then the members. UnpackedIndex records how far the reader
        /// got, so a caller can find where any data after this record begins.
        /// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
                this.ID = (ProtocolID)Unpacker.GetU32();

            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        /// <summary>
        /// Reads in exactly the PackMembers sequence, base members first; one value out of place
        /// shifts every later field.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            lUniqueID = Unpacker.Get_int64();
            playerID = Unpacker.Get_int64();
            heroID = Unpacker.Get_uint32();
            level = Unpacker.Get_byte();
            exp = Unpacker.Get_int64();
            flag = Unpacker.Get_uint32();
            rank = Unpacker.Get_byte();
            nFeeling = Unpacker.Get_int32();
            nExceed = Unpacker.Get_int32();            
            // The array reads replace the field arrays, so lEquipUIDs and acParty take the lengths
            // stored in the data rather than their initial 2 and 5.
            lEquipUIDs = Unpacker.GetArray_int64();
            feeling_time = Unpacker.Get_datetime();
            townpatrolFeelUpdateTime = Unpacker.Get_datetime();
            acPartyMaxCount = Unpacker.Get_int32();
            acParty = Unpacker.GetArray_int32();
            lab_hp = Unpacker.Get_int32();
            lab_atk = Unpacker.Get_int32();
            lab_def = Unpacker.Get_int32();
            lab_crit = Unpacker.Get_single();
            lab_critHurt = Unpacker.Get_single();
            lab_resist = Unpacker.Get_single();
            lab_hurt = Unpacker.Get_single();
            nFeel_Hp = Unpacker.Get_int32();
            nFeel_Atk = Unpacker.Get_int32();
            nFeel_Def = Unpacker.Get_int32();
            nFeel_Energy = Unpacker.Get_int32();
            bSkill_1_Level = Unpacker.Get_byte();
            bSkill_2_Level = Unpacker.Get_byte();      
        }

        /// <summary>
        /// Every field is followed by a comma, the last one included, and integers are written as
        /// lowercase hex with no prefix. Non-empty base text is wrapped in braces with a comma
        /// after it, which is the shape DefaultParse looks for.
        /// </summary>
        public override string DefaultToString()
        {
            string ret = base.DefaultToString();
            if (ret != "") ret = "{" + ret + "},";
            // Example: lUniqueID 255 is written as "ff,", and level 10 later in the line as "a,".
            ret = ret + lUniqueID.ToString("x") + ",";
            ret = ret + playerID.ToString("x") + ",";
            ret = ret + heroID.ToString("x") + ",";
            ret = ret + level.ToString("x") + ",";
            ret = ret + exp.ToString("x") + ",";
            ret = ret + flag.ToString("x") + ",";
            ret = ret + rank.ToString("x") + ",";
            ret = ret + nFeeling.ToString("x") + ",";
            ret = ret + nExceed.ToString("x") + ",";
            ret = ret + ArrayToString(lEquipUIDs) + ",";
            // Times are written to the second, so any fractions of a second are lost in the text
            // form.
            ret = ret + feeling_time.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
            ret = ret + townpatrolFeelUpdateTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
            ret = ret + acPartyMaxCount.ToString("x") + ",";
            ret = ret + ArrayToString(acParty) + ",";
            ret = ret + lab_hp.ToString("x") + ",";
            ret = ret + lab_atk.ToString("x") + ",";
            ret = ret + lab_def.ToString("x") + ",";
            // Floats use invariant-culture decimal formatting rather than hex.
            ret = ret + lab_crit.ToString(CultureInfo.InvariantCulture) + ",";
            ret = ret + lab_critHurt.ToString(CultureInfo.InvariantCulture) + ",";
            ret = ret + lab_resist.ToString(CultureInfo.InvariantCulture) + ",";
            ret = ret + lab_hurt.ToString(CultureInfo.InvariantCulture) + ",";
            ret = ret + nFeel_Hp.ToString("x") + ",";
            ret = ret + nFeel_Atk.ToString("x") + ",";
            ret = ret + nFeel_Def.ToString("x") + ",";
            ret = ret + nFeel_Energy.ToString("x") + ",";
            ret = ret + bSkill_1_Level.ToString("x") + ",";
            ret = ret + bSkill_2_Level.ToString("x") + ",";

            return ret;
        }

        /// <summary>
        /// An empty string succeeds without changing any field. Each Parse helper takes one field
        /// off the front of p, and the first one that fails returns false, leaving the fields read
        /// before it already set.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string s = p.Substring(1);
                // The search for "}," runs on s after the base parse has consumed its own fields.
                // If the base parse fails, p is left as it was, still starting with '{'.
                if (base.DefaultParse(ref s))
                {
                    int idx = s.IndexOf("},");
                    if (idx >= 0)
                        p = s.Substring(idx + 2);
                }
            }
            // Fields are read in the same sequence DefaultToString writes them.
            if (false == ParseLong(ref p, ref lUniqueID)) return false;
            if (false == ParseLong(ref p, ref playerID)) return false;
            if (false == ParseUInt(ref p, ref heroID)) return false;
            if (false == ParseByte(ref p, ref level)) return false;
            if (false == ParseLong(ref p, ref exp)) return false;
            if (false == ParseUInt(ref p, ref flag)) return false;
            if (false == ParseByte(ref p, ref rank)) return false;
            if (false == ParseInt(ref p, ref nFeeling)) return false;
            if (false == ParseInt(ref p, ref nExceed)) return false;
            if (false == ParseArray(ref p, out lEquipUIDs)) return false;
            if (false == ParseTime(ref p, ref feeling_time)) return false;
            if (false == ParseTime(ref p, ref townpatrolFeelUpdateTime)) return false;
            if (false == ParseInt(ref p, ref acPartyMaxCount)) return false;
            if (false == ParseArray(ref p, out acParty)) return false;
            if (false == ParseInt(ref p, ref lab_hp)) return false;
            if (false == ParseInt(ref p, ref lab_atk)) return false;
            if (false == ParseInt(ref p, ref lab_def)) return false;
            if (false == ParseFloat(ref p, ref lab_crit)) return false;
            if (false == ParseFloat(ref p, ref lab_critHurt)) return false;
            if (false == ParseFloat(ref p, ref lab_resist)) return false;
            if (false == ParseFloat(ref p, ref lab_hurt)) return false;
            if (false == ParseInt(ref p, ref nFeel_Hp)) return false;
            if (false == ParseInt(ref p, ref nFeel_Atk)) return false;
            if (false == ParseInt(ref p, ref nFeel_Def)) return false;
            if (false == ParseInt(ref p, ref nFeel_Energy)) return false;
            if (false == ParseByte(ref p, ref bSkill_1_Level)) return false;
            if (false == ParseByte(ref p, ref bSkill_2_Level)) return false;
            return true;
        }

        /// <summary>
        /// Every stat property below reads through this, so each stat depends on heroID having a
        /// row in the hero table.
        /// </summary>
        public _HERODATA_ HeroData
        {
            get
            {
                // The table row is cached and fetched again only when the cache is missing or no
                // longer Valid, so a changed heroID is picked up only after that.
                if (heroData == null || !heroData.Valid)
                    heroData = _GAMEDATA_<uint, _HERODATA_>.GetData(heroID);
                return heroData;
            }
        }

        /// <summary>
        /// Uses the current exceed count only, with no preview offset.
        /// </summary>
        public bool IsReachLevelLimit { get { return level >= GetLevelLimit(); } }

        /// <summary>
        /// addExceed lets a caller preview the cap at a higher exceed count; zero exceed gives a
        /// fixed 60, and counts of 18 or more use table entry 18.
        /// </summary>
        public int GetLevelLimit(int addExceed = 0)
        {
            // Example: nExceed 3 with addExceed 2 reads table entry 5, and nExceed 20 reads entry
            // 18.
            if (nExceed + addExceed == 0)
                return 60;
            else if (nExceed + addExceed >= 18)
                return Convert.ToInt32(_EXPDATA_.g_HeroExceedLimit.GetExp(18));
            else
                return Convert.ToInt32(_EXPDATA_.g_HeroExceedLimit.GetExp(nExceed + addExceed));
        }

        /// <summary>
        /// Example: nExceed 7 gives "", 8 gives "+1" and 9 gives "+2"; this three-step cycle
        /// repeats from 1 up to 18.
        /// </summary>
        public string GetExceedPlus()
        {
            // Only the values listed below give a suffix, and all others, including 0 and anything
            // above 18, give an empty string.
            switch (nExceed)
            {
                case 2:
                case 5:
                case 8:
                case 11:
                case 14:
                case 17:
                    return "+1";
                case 3:
                case 6:
                case 9:
                case 12:
                case 15:
                case 18:
                    return "+2";
                default:
                    return "";
            }
        }

        public string GetRankSmallFrameName()
        {
            // Any rank outside 1 to 6, including 0, falls back to the rank 1 art.
            string ret = "FrameSamill_Rank1";
            // Each case only copies the rank into the name, and default keeps the preset rank 1
            // name.
            switch (rank)
            {
                case 1:
                    ret = "FrameSamill_Rank1";
                    break;
                case 2:
                    ret = "FrameSamill_Rank2";
                    break;
                case 3:
                    ret = "FrameSamill_Rank3";
                    break;
                case 4:
                    ret = "FrameSamill_Rank4";
                    break;
                case 5:
                    ret = "FrameSamill_Rank5";
                    break;
                case 6:
                    ret = "FrameSamill_Rank6";
                    break;
                default:
                    break;

            }
            return ret;
        }
        /// <summary>
        /// Uses the same rank mapping and the same rank 1 fallback as the small frame.
        /// </summary>
        public string GetRankBigFrameName()
        {
            string ret = "FrameBig_Rank1";
            switch (rank)
            {
                case 1:
                    ret = "FrameBig_Rank1";
                    break;
                case 2:
                    ret = "FrameBig_Rank2";
                    break;
                case 3:
                    ret = "FrameBig_Rank3";
                    break;
                case 4:
                    ret = "FrameBig_Rank4";
                    break;
                case 5:
                    ret = "FrameBig_Rank5";
                    break;
                case 6:
                    ret = "FrameBig_Rank6";
                    break;
                default:
                    break;

            }
            return ret;
        }
        /// <summary>
        /// Uses the same rank mapping and rank 1 fallback, for the large background.
        /// </summary>
        public string GetRankBigBGName()
        {
            string ret = "BGBig_Rank1";
            switch (rank)
            {
                case 1:
                    ret = "BGBig_Rank1";
                    break;
                case 2:
                    ret = "BGBig_Rank2";
                    break;
                case 3:
                    ret = "BGBig_Rank3";
                    break;
                case 4:
                    ret = "BGBig_Rank4";
                    break;
                case 5:
                    ret = "BGBig_Rank5";
                    break;
                case 6:
                    ret = "BGBig_Rank6";
                    break;
                default:
                    break;

            }
            return ret;
        }

        //攻击
        public int nAttack
        {
            get
            {
                // The count of ranks above the initial rank goes negative for heroes below
                // cInitRank and is floored at 0 just below.
                int InitialRank = Convert.ToInt32(rank - HeroData.cInitRank); // 初始格斗特性值以上等级个数，可能出现负数

                if (InitialRank < 0)    // 未达到初始格斗特性值
                    InitialRank = 0;

                // Example: fATKInitial 2, fATKAdd 0.5, cInitRank 2 and rank 5 give InitialRank 3
                // and 2 + 3 * 0.5 = 3.5 per level, which is then capped at fATKFinally.
                float fATKInitial = HeroData.fATKInitial + InitialRank * HeroData.fATKAdd;	// 初始格斗特性值以上等级个数x攻击特性（副场）
                if (fATKInitial > HeroData.fATKFinally)
                    fATKInitial = HeroData.fATKFinally;// 限攻击特性（副场）上限

                // Example: fATK 30, per-level value 3, level 10, Val1 110, rank 3 gives
                // (30+30)*1.21/3 = 24.2, plus lab_atk; lab_atk is added after the rounding.
                int iAttack = (int)Math.Round((HeroData.fATK + fATKInitial * level) * Math.Pow(GetFormula().Val1 / 100.0f, (rank - 1)) / 3, 4) + lab_atk;    // 攻击不区分前后排
                // The feeling bonus is in thousandths, so a table value of 50 scales the result by
                // 1.05.
                int iNewAttack = (int)Math.Round(iAttack * (1.0f + TELRELIN.GameData._FEELENHANCE_.GetNewFeelAtk(nFeeling) / 1000.0f));
                return iNewAttack;
            }
        }

        //防御
        public int nDefense
        {
            // Follows the same steps as nAttack using the DEF columns, formula Val2 and lab_def.
            // Rounding to 4 places is followed by an int cast that truncates, so 24.2 becomes 24
            // before the feeling scale is applied.
            get
            {
                int InitialRank = Convert.ToInt32(rank - HeroData.cInitRank); // 初始格斗特性值以上等级个数，可能出现负数

                if (InitialRank < 0)    // 未达到初始格斗特性值
                    InitialRank = 0;

                float fDEFInitial = HeroData.fDEFInitial + InitialRank * HeroData.fDEFAdd;	// 初始格斗特性值以上等级个数x防御特性（副场）
                if (fDEFInitial > HeroData.fDEFFinally)
                    fDEFInitial = HeroData.fDEFFinally; // 限防御特性（副场）上限

                int iDefense = (int)Math.Round((HeroData.fDEF + fDEFInitial * level) * Math.Pow(GetFormula().Val2 / 100.0f, (rank - 1)) / 3, 4) + lab_def;    // 防御不区分前后排
                int iNewDefense = (int)Math.Round(iDefense * (1.0f + TELRELIN.GameData._FEELENHANCE_.GetNewFeelDef(nFeeling) / 1000.0f));
                return iNewDefense;
            }
        }

        //HP
        public int nHP
        {
            // Follows the same steps as nAttack using the HP columns, formula Val3 and lab_hp.
            get
            {
                int InitialRank = Convert.ToInt32(rank - HeroData.cInitRank); // 初始格斗特性值以上等级个数，可能出现负数

                if (InitialRank < 0)    // 未达到初始格斗特性值
                    InitialRank = 0;

                float fHPInitial = HeroData.fHPInitial + InitialRank * HeroData.fHPAdd;
                if (fHPInitial > HeroData.fHPFinally)
                    fHPInitial = HeroData.fHPFinally; // 限生命特性（副场）上限

                // Rank 1 gives exponent 0 and so a multiplier of 1; rank 0 gives exponent -1,
                // which divides by the ratio instead.
                int iHp = (int)Math.Round((HeroData.fHP + fHPInitial * level) * Math.Pow(GetFormula().Val3 / 100.0f, (rank - 1)) / 3, 4) + lab_hp;
                int iNewHp = (int)Math.Round(iHp * (1.0f + TELRELIN.GameData._FEELENHANCE_.GetNewFeelHP(nFeeling) / 1000.0f));
                return iNewHp;
            }
        }
        //暴击
        public float fCrit
        {
            get
            {
                int InitialRank = Convert.ToInt32(rank - HeroData.cInitRank); // 初始格斗特性值以上等级个数，可能出现负数
                if (InitialRank < 0)    // 未达到初始格斗特性值
                    InitialRank = 0;

                float fCritInitial = HeroData.fCritInitial + InitialRank * HeroData.fCritAdd;
                // Unlike attack, the lab bonus is added after the cap, so lab_crit can push the
                // value past fCritFinally.
                float fNormalCrit = fCritInitial < HeroData.fCritFinally ? fCritInitial + lab_crit : HeroData.fCritFinally + lab_crit; // 限添加的特性（副场）上限
                // Rounded to 4 decimals after the feeling multiplier. Example: crit 0.1 with a
                // table value of 50 gives 0.1 * 1.05 = 0.105.
                float iNewCrit = (float)Math.Round((float)(fNormalCrit * (1.0f + TELRELIN.GameData._FEELENHANCE_.GetNewFeelCriProb(nFeeling) / 1000.0f)), 4);
                return iNewCrit;
            }
        }

        //暴击伤害
        public float fCritHurt
        {
            // Follows the same pattern as fCrit using the crit-hurt columns, lab_critHurt and the
            // crit-damage feeling table.
            get
            {
                int InitialRank = Convert.ToInt32(rank - HeroData.cInitRank); // 初始格斗特性值以上等级个数，可能出现负数

                if (InitialRank < 0)    // 未达到初始格斗特性值
                    InitialRank = 0;

                float fCritHurtInitial = HeroData.fCritHurtInitial + InitialRank * HeroData.fCritHurtAdd;
                float fNormalCritHurt = fCritHurtInitial < HeroData.fCritHurtFinally ? fCritHurtInitial + lab_critHurt : HeroData.fCritHurtFinally + lab_critHurt; // 限添加的特性（副场）上限
                float iNewCritHurt = (float)Math.Round((float)(fNormalCritHurt * (1.0f + TELRELIN.GameData._FEELENHANCE_.GetNewFeelCriDmg(nFeeling) / 1000.0f)), 4);
                return iNewCritHurt;
            }
        }

        //免抗
        public float fResist
        {
            // Follows the same pattern as fCrit using the resist columns, lab_resist and the block
            // feeling table.
            get
            {
                int InitialRank = Convert.ToInt32(rank - HeroData.cInitRank); // 初始格斗特性值以上等级个数，可能出现负数

                if (InitialRank < 0)    // 未达到初始格斗特性值
                    InitialRank = 0;

                float fResistInitial = HeroData.fResistInitial + InitialRank * HeroData.fResistAdd;
                float fNormalResist = fResistInitial < HeroData.fResistFinally ? fResistInitial + lab_resist : HeroData.fResistFinally + lab_resist; // 限免抗特性（副场）上限
                float iNewResist = (float)Math.Round((float)(fNormalResist * (1.0f + TELRELIN.GameData._FEELENHANCE_.GetNewFeelBlock(nFeeling) / 1000.0f)), 4);
                return iNewResist;
            }
        }

        //生命值修正
        public float fHurt
        {
            get
            {
                int InitialRank = Convert.ToInt32(rank - HeroData.cInitRank); // 初始格斗特性值以上等级个数，可能出现负数

                if (InitialRank < 0)    // 未达到初始格斗特性值
                    InitialRank = 0;

                // Unlike fCrit, this result is not rounded.
                float fHurtInitial = HeroData.fHurtInitial + InitialRank * HeroData.fHurtAdd;
                // No feeling multiplier is applied to this stat, unlike the other stats.
                return fHurtInitial < HeroData.fHurtFinally ? fHurtInitial + lab_hurt : HeroData.fHurtFinally + lab_hurt; // 限生命值修改特性（副场）上限
            }
        }

        //穿透:恒定值
        public float fResistCrit
        {
            // Read straight from the config row, so rank, level, lab and feeling values do not
            // change it.
            get
            {
     
                return HeroData.fResistCrit;
            }
        }

        /// <summary>
        /// Looked up again on every stat read; unlike HeroData, nothing is cached here.
        /// </summary>
        private _GAMEVAL_ GetFormula()
        {
            // Growth formula rows live at 20000 plus cGrowUpFormula; a missing row falls back to a
            // default _GAMEVAL_.
            _GAMEVAL_ val = _GAMEDATA_<uint, _GAMEVAL_>.GetData(20000u + HeroData.cGrowUpFormula);
            if (val == null)
            {
                val = new _GAMEVAL_();
            }
            return val;
        }
        
        // 影子圣女：治疗武将的能力公式 = 攻击值 / 系数
        public int GetSageCureAbility()
        {
            // Rounds up, so any positive attack gives an ability of at least 1.
            return (int)Math.Ceiling((float)nAttack / (float)_GAMEVAL_.GetSageCureAbilityNerfValue());
        }

        /// <summary>
        /// Returns slot indices, not the stored values. Example: acParty {0,3,0,1,0} gives [1,3],
        /// and a party with no nonzero slot gives an empty list.
        /// </summary>
        public List<int> GetInParty()
        {
            List<int> retval = new List<int>();
            for (int i = 0; i < acParty.Length; i++)
            {
                if (acParty[i] != 0)
                    retval.Add(i);
            }
            return retval;
        }

        public bool IsPractice()
        {
            // Practice state is kept in bit 0x04000000 of flag, and the other bits are left
            // untouched.
            return (flag & 0x04000000u) != 0;
        }

        /// <summary>
        /// Repeated calls with the same state leave flag unchanged after the first one.
        /// </summary>
        public void SwitchPractice(bool state)
        {
            if (state)
                flag |= 0x04000000u;
            else
                flag &= ~0x04000000u;
        }
        //添加武将经验
        public void AddExp(long addExp)
        {
            // The cap is read before exp changes, so level can never go above the current exceed
            // limit.
            int expLimit = GetLevelLimit(0);
            exp += addExp;

            // A negative addExp can take exp below zero, so it is clamped to 0.
            if (exp < 0)
            {
                exp = 0;
            }

            // Example: with a cap of 60, any exp at or above the table value for 60 is clamped to
            // it and level is set straight to 60.
            if (exp >= _EXPDATA_.g_HeroExp.GetExp(expLimit))
            {
                exp = _EXPDATA_.g_HeroExp.GetExp(expLimit);
                level = (byte)expLimit;
            }
            else
            {
                // Below the cap, level comes from the table's FindLevel, so a negative addExp can
                // lower level as well as exp.
                level = _EXPDATA_.g_HeroExp.FindLevel(exp);
            }
        }

        /// <summary>
        /// Stored in a byte; nothing in this class refers to it.
        /// </summary>
        public enum AddFeelType : byte
        {
            TOWNPATROL = 0,
            HOSTEL = 1,
        }
    }
}
