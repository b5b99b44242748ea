/*
 * Wraps a hero's database record with helpers that read and set flag bits, derive costs and item
 * IDs from level and rank, and build new hero and equipment records. A second static class holds
 * battle math: fitting a parabola through a start point, an end point and a raised midpoint,
 * percentage rolls, and picking at most one monster drop. The drop pickers split
 * semicolon-separated ID and probability strings from monster data. They pass each probability to
 * CalcBattleProb, which draws from the shared battleRandom unless told otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;
using TELRELIN.Network;

namespace TELRELIN.CommonFunction
{
    /// <summary>
    /// Helpers read or change m_DBHeroData in place, so any other holder of the same record object
    /// sees the change.
    /// </summary>
    public class WholeHero
    {
        public DB_HERO_DATA m_DBHeroData;
        private _HERODATA_ m_HeroData_xml = null;

        public WholeHero(DB_HERO_DATA aDBHeroData)
        {
            m_DBHeroData = aDBHeroData;
        }
        /// <summary>
        /// Table row for this hero's heroID. It is fetched on first use and fetched again whenever
        /// the cached row is null or no longer Valid, so a reloaded table is picked up on the next
        /// read.
        /// </summary>
        public _HERODATA_ HeroDataXml
        {
            get
            {
                if (m_HeroData_xml == null || !m_HeroData_xml.Valid)
                    m_HeroData_xml = _GAMEDATA_<uint, _HERODATA_>.GetData(m_DBHeroData.heroID);
                return m_HeroData_xml;
            }
        }

        /// 判定佣兵是否被锁定
        public bool IsLock()
        {
            // Bit 31 of flag marks a locked hero.
            return (m_DBHeroData.flag & 0x80000000u) != 0;
        }

        /// 佣兵上锁/解锁
        public void SetLock(bool Lock)
        {
            // Unlocking masks with 0x7FFFFFFF, clearing only bit 31, so bit 29 and any other flag
            // bits survive.
            if (Lock)
                m_DBHeroData.flag |= 0x80000000u;
            else
                m_DBHeroData.flag &= 0x7FFFFFFFu;
        }

        public bool IsTutorialDraw()
        {
            // Bit 29 marks a hero from the tutorial draw; these helpers only set it and never
            // clear it.
            return (m_DBHeroData.flag & 0x20000000u) != 0;
        }

        public void SetTutorialDraw()
        {
            m_DBHeroData.flag |= 0x20000000u;
        }

        /// 计算佣兵经验，强化佣兵所需要的钱
        public long GetNeedMoney(int FoodNumber)
        {
            
            // Cost grows linearly with level and food count: level 10 fed 3 foods gives 10 * 50 *
            // 3 = 1500.
            return m_DBHeroData.level * 50 * FoodNumber;
        }

        /// 得到佣兵技能升级的概率
        public int GetSkillUpProb()
        {
            // The chance depends only on rank, looked up in the hero experience table.
            return GameData._EXPDATA_.g_HeroExp.GetSkillUpProbForRank(m_DBHeroData.rank);
        }

        public uint GetRankUpSpecialItemId()
        {
            // The rank-up material ID is offset from rank: rank 3 needs item 12003.
            return m_DBHeroData.rank + 12000u;
        }

        public uint GetSkillUpSpecialItemId()
        {
            // The skill-up item is the same ID for every hero, whatever its rank or level.
            return 11008;
        }

        /// 功过佣兵升阶，所需要的钱
        public long GetRankUpNeedMoney()
        {
            // Rank 4 costs 4 * 5000 = 20000.
            return m_DBHeroData.rank * 5000;
        }

        /// 创建一个新角色
        public static DB_HERO_DATA CreateHero(uint hero, byte rank, long loginID)
        {
            _HERODATA_ herodata = _GAMEDATA_<uint, _HERODATA_>.GetData(hero);

            // Returns null when the hero ID has no entry in the hero table, so callers must check
            // before using the result.
            if (herodata == null)
            {
                return null;
            }

            if (rank < 0)
            {
                return null;
            }

            // A new hero starts at level 1 with zero exp and a five-slot acParty array of zeros;
            // other fields keep their defaults.
            DB_HERO_DATA HeroObj = new DB_HERO_DATA();

            // The unique ID comes from Utility.BigTime(), the same source CreateEquip uses.
            HeroObj.lUniqueID = Utility.BigTime();
            HeroObj.playerID = loginID;
            HeroObj.heroID = hero;
            HeroObj.rank = (byte)rank;
            HeroObj.level = 1;
            HeroObj.acParty = new int[5];
            HeroObj.exp = 0;

            return HeroObj;
        }

        /// <summary>
        /// 创建装备
        /// </summary>
        public static DB_EQUIP_DATA CreateEquip(uint uEquipID, byte rank, long loginID)
        {
            // Unlike CreateHero, the equipment ID is not checked against any table, so this never
            // returns null.
            DB_EQUIP_DATA equip = new DB_EQUIP_DATA();
            equip.lUniqueID = Utility.BigTime();
            equip.lPlayerID = loginID;
            equip.uEquipID = uEquipID;
            equip.cRank = (byte)rank;
            equip.cLevel = 1;
            equip.lExp = 0;
            equip.cElement = 0;
            equip.nElementAtk = 0;
            equip.nExceedATK = 0;
            equip.nExceedDEF = 0;
            return equip;
        }
    }

    //////////////////////////////////////////////////////////////////////////
    public class CommonFunction
    {
        /// <summary>
        /// CalcBattleProb draws from this instance by default, so battle rolls share one sequence.
        /// </summary>
        public static Random battleRandom;

        public const int c_MaxDropCount = 10;


        /** 给定起点和终点，计算抛物线参数
        * y = a * x * x + b * x + c;
        * y3 = y1 + hight
        **/
        public static void CalcParabola(float sX, float sY, float eX, float eY, float hight, ref float a, ref float b, ref float c)
        {
            float x1 = sX;
            float y1 = sY;
            float x2 = eX;
            float y2 = eY;
            float absX = System.Math.Abs(x2 - x1);
            // The third point sits halfway between start and end in x, and its y is the start y
            // raised by hight; the curve is fitted through start, end and that point.
            float x3 = x1 + ((x2 >= x1 ? absX : -absX) / 2f);
            float y3 = y1 + hight;

            // A zero denominator happens when start and end share x (then x3 equals x1 too); the
            // method returns and a, b, c keep the values passed in.
            if ((x1 - x2) * (x1 * x1 - x3 * x3) - (x1 - x3) * (x1 * x1 - x2 * x2) == 0) return;
            
            // Example: start (0,0), end (4,0), hight 2 give x3 = 2, y3 = 2; the denominator is
            // (-4)(-4) - (-2)(-16) = -16 and the numerator is 0 - (-2)(-16) = -32, so b = 2.
            b = ((y1 - y2) * (x1 * x1 - x3 * x3) - (y1 - y3) * (x1 * x1 - x2 * x2)) 
                / ((x1 - x2) * (x1 * x1 - x3 * x3) - (x1 - x3) * (x1 * x1 - x2 * x2));

            // If this check returns, b has already been written while a and c keep their incoming
            // values.
            if (x1 * x1 - x3 * x3 == 0) return;
            
            // Continuing the example, a = (0 - 2 - 2 * (0 - 2)) / (0 - 4) = -0.5 and c is 0, so y
            // = -0.5*x*x + 2*x passes through (2, 2).
            a = (y1 - y3 - b * (x1 - x3)) / (x1 * x1 - x3 * x3);

            c = y1 - a * x1 * x1 - b * x1;
        }
        /// <summary>
        /// prob is a percentage: 25 succeeds when a uniform roll in 0 to 100 is at most 25. Zero or
        /// negative never succeeds, and isBattleRandom false uses the generator inside Utility
        /// instead of battleRandom.
        /// </summary>
        public static bool CalcBattleProb(float prob, bool isBattleRandom = true)
        {
            if (prob <= 0f) return false;
            if (!isBattleRandom) return Utility.GetRandomFloat(0f, 100f) <= prob;
            return Utility.GetRandomFloat(battleRandom, 0f, 100f) <= prob;
        }
        
        /// <summary>
        /// 根据怪物给出的掉落物几率物品表,概率计算物品ID
        /// </summary>
        /// <param name="data">怪物的数据</param>
        /// <param name="prob">掉落概率倍率</param>
        /// <returns>返回掉落的物品ID</returns>
        public static uint[] GetDroptItems(_MONSTERDATA_ data, float prob = 1.0f, bool isBattleRandom = true)
        {
            List<uint> dropt_items_list = new List<uint>();
            // Only the first string of uDropItem and of nDropItemProb is read; an empty uDropItem
            // array gives an empty result.
            if (data.uDropItem.Length == 0) return dropt_items_list.ToArray();
            string[] drop_item_list = data.uDropItem[0].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            string[] prob_item_list = data.nDropItemProb[0].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            float tempProb = 0;
            int Count = drop_item_list.Length;
            // Entries are tried in order and the loop stops at the first successful roll, so the
            // result holds zero or one ID. For example, "1001;1002" with "30;50" rolls 30 for
            // 1001, then rolls 50 for 1002 only if the first roll failed.
            for (int i = 0; i < Count; ++i)
            {
                // 物品ID
                if (!uint.TryParse(drop_item_list[i], out var itemId)) continue;

                // 物品ID对应的产出概率
                if (i < prob_item_list.Length)
                    float.TryParse(prob_item_list[i], out tempProb);

                // The multiplier scales the percentage, so prob 2 turns a listed 30 into 60.
                tempProb *= prob;
                if (!CalcBattleProb(tempProb, isBattleRandom))
                {
                    continue;
                }
                else
                {
                    dropt_items_list.Add(itemId);
                    break;
                }
            }

            return dropt_items_list.ToArray();
        }
       
        
        /// <summary>
        /// 根据怪的数据
        /// </summary>
        /// <param name="data">怪的数据</param>
        /// <returns>返回掉落的装备ID</returns>
        public static uint[] GetDroptEquips(_MONSTERDATA_ data, bool isBattleRandom = true)
        {
            List<uint> dropt_equips_list = new List<uint>();
            // Same scheme as GetDroptItems but without a multiplier. When the probability list is
            // shorter than the ID list, the last parsed probability is reused for the remaining
            // IDs.
            if (data.uDropEquip.Length == 0) return dropt_equips_list.ToArray();
            string[] drop_equip_list = data.uDropEquip[0].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            string[] prob_equip_list = data.nDropEquipProb[0].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            float tempProb = 0;
            int Count = drop_equip_list.Length;
            for (int i = 0; i < Count; ++i)
            {
                // 物品ID
                if (!uint.TryParse(drop_equip_list[i], out var equipId)) continue;

                // 物品ID对应的产出概率
                if (i < prob_equip_list.Length)
                    float.TryParse(prob_equip_list[i], out tempProb);

                if (!CalcBattleProb(tempProb, isBattleRandom))
                    continue;
                dropt_equips_list.Add(equipId);
                break;
            }
            return dropt_equips_list.ToArray();
        }
    }
}
