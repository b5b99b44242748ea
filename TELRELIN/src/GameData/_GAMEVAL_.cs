/*
 * Looks up rows of a shared numeric table by fixed ids and turns their integer columns into game
 * rules such as costs, limits, bands and probabilities. Each getter fetches its row through the
 * base-class GetData and, when that returns null, falls back to a hard-coded default, so callers
 * still get a value when the table lacks the row. Some rows hold several settings in different
 * columns. Getters read either the named fields Val1–Val10 or the positional array nValues. The
 * boss probability adds up five parts, each from a rank row or a pair of threshold and ratio rows.
 */
using System.Linq;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace TELRELIN.GameData
{
    /// <summary>
    /// 數值表
    /// </summary>
    public class _GAMEVAL_ : _GAMEDATA_<_GAMEVAL_>
    {
        /// <summary>
        /// Member values start at 2 and are set explicitly, so reordering members does not change
        /// them.
        /// </summary>
        public enum DAILY_ACTIVITY_TYPE
        {
            SEND_AP = 2,
            SEND_GIFT = 3,
            EXPLORE = 4,
            MAIN_STORY = 5,
            ACTIVITY = 6,
            COMBINE_HERO = 7,
            ENERGY_RESUME = 8,
            BUY_MONEY = 9,
            POINT_DRAW = 10,
        }

        public enum DAILY_ACTIVITY_AWARD_TYPE
        {
            HERO = 1,
            ITEM = 2,
            MONEY = 3,
            REPUTATION = 4,
            POINT = 5,
        }

        public const uint HeroLimitId = 1;
        public const uint ItemLimitId = 2;
        public const uint FriendLimitId = 3;
        public const uint HeroFeelLimitId = 51;

        public const uint HeroTypeFormulaBaseXID = 20000;
        public const uint EquipTypeFormulaBaseXID = 20100;

        /// <summary>
        /// Each field initializer calls a base-class reader with a column key; Val1–Val10 read the
        /// columns val1 to val10 one by one.
        /// </summary>
        public string Name = GetString("name");
        public int Val1 = GetInt("val1");
        public int Val2 = GetInt("val2");
        public int Val3 = GetInt("val3");
        public int Val4 = GetInt("val4");
        public int Val5 = GetInt("val5");
        public int Val6 = GetInt("val6");
        public int Val7 = GetInt("val7");
        public int Val8 = GetInt("val8");
        public int Val9 = GetInt("val9");
        public int Val10 = GetInt("val10");
        /// <summary>
        /// Read through the array helper with prefix "val" and count 10; the positional getters
        /// below index this array, and assigning a Val field afterwards does not change it.
        /// </summary>
        public int[] nValues = GetIntToArray("val", 10);

        public static int GetReviveCost()
        {
            _GAMEVAL_ val = GetData(71);
            return val == null ? 50 : val.Val1;
        }

        /// <summary>
        /// Row 1101 holds two settings: Val1 here and Val2 for the magic book variant below, both
        /// defaulting to 5.
        /// </summary>
        public static int GetSageCureAbilityNerfValue()
        {
            _GAMEVAL_ val = GetData(1101);
            return val == null ? 5 : val.Val1;
        }

        public static int GetMagicBookCureAbilityNerfValue()
        {
            _GAMEVAL_ val = GetData(1101);
            return val == null ? 5 : val.Val2;
        }

        public static int GetTreasureBoxOpenLimit()
        {
            _GAMEVAL_ val = GetData(1102);
            return val == null ? 1000 : val.Val1;
        }

        public static int GetEquipMergeLimit()
        {
            _GAMEVAL_ val = GetData(1103);
            return val == null ? 50 : val.Val1;
        }
        
        /// <summary>
        /// Ranks 1 to 6 map to Val1–Val6 of row 1104; any other rank gives 5, e.g. rank 7 returns 5
        /// even when the row exists.
        /// </summary>
        public static int GetHeroSkillLevelUpgradeLimit(byte bRank)
        {
            _GAMEVAL_ val = GetData(1104);
            if (val != null)
            {
                switch (bRank)
                {
                    case 1:
                        return val.Val1;
                    case 2:
                        return val.Val2;
                    case 3:
                        return val.Val3;
                    case 4:
                        return val.Val4;
                    case 5:
                        return val.Val5;
                    case 6:
                        return val.Val6;
                }
            }

            return 5;
        }

        /// <summary>
        /// The index is zero-based, unlike the rank lookup above: 0–3 select Val1–Val4 of row
        /// 14105, and anything else or a missing row gives 50.
        /// </summary>
        public static int GetTowerSupportCost(byte bIndex)
        {
            _GAMEVAL_ val = GetData(14105);
            if (val != null)
            {
                switch (bIndex)
                {
                    case 0:
                        return val.Val1;
                    case 1:
                        return val.Val2;
                    case 2:
                        return val.Val3;
                    case 3:
                        return val.Val4;
                }
            }

            return 50;
        }

        /// <summary>
        /// Scans rows 21001–21004, skipping missing ones, and treats each Val1 as an upper bound;
        /// it returns the row before the first bound that nFeel does not exceed. With bounds 10,
        /// 20, 30, 40: nFeel 15 stops at i = 1 and returns 21001, nFeel 25 stops at i = 2 and
        /// returns 21002, and nFeel 5 stops at i = 0 and also returns 21001. If nFeel passes every
        /// bound, row 21001 is returned too, which is null if that row is absent.
        /// </summary>
        public static _GAMEVAL_ GetExploreHeroAdd(int nFeel)
        {
            for (int i = 0; i < 4; ++i)
            {
                _GAMEVAL_ bService = GetData(21001 + (uint)i);
                if (bService == null)
                    continue;
                if (nFeel <= bService.Val1)
                {
                    // The matching band's own row is not used but the one before it, with i = 0
                    // clamped to 21001.
                    bService = GetData(21001 + (uint)(i == 0 ? 0 : i - 1));
                    return bService;
                }
            }
            return GetData(21001);
        }

        /// <summary>
        /// BOSS探索擊破機率(萬分比)
        /// OV = 稀有度所設定的機率
        ///    + 寄宿者等級對應機率
        ///    + 寄宿者當前HP對應機率
        ///    + 寄宿者Atk機率
        ///    + 寄宿者Def機率
        /// </summary>
        public static int GetBossExploreProb1000(DB_HERO_DATA dbHero)
        {
            // Sums five independent parts; a missing row or row pair adds nothing.
            int res = 0;

            // Rank indexes the array at rank - 1, so rank 1 reads the first slot and a rank of 0
            // or one past the array throws.
            _GAMEVAL_ rankThreatRatio = GetData(21101);
            if (rankThreatRatio != null)
                res += rankThreatRatio.nValues[dbHero.rank - 1];

            _GAMEVAL_ levelLimit = GetData(21102);
            _GAMEVAL_ threaRatio_level = GetData(21103);
            if (levelLimit != null && threaRatio_level != null)
            {
                // Finds the first threshold the stat is below, adds the ratio at the same index
                // and stops. With level thresholds 10, 20, 30 and ratios 100, 200, 300, level 15
                // adds 200. The last array entry is never tested, and a stat at or above every
                // tested threshold adds nothing.
                for (int i = 0; i < levelLimit.nValues.Length - 1; ++i)
                {
                    if (dbHero.level < levelLimit.nValues[i])
                    {
                        res += threaRatio_level.nValues[i];
                        break;
                    }
                }
            }

            _GAMEVAL_ hpLimit = GetData(21104);
            _GAMEVAL_ threaRatio_hp = GetData(21105);
            if (hpLimit != null && threaRatio_hp != null)
            {
                // Same threshold scan as for level, applied to current HP with rows 21104 and
                // 21105.
                for (int i = 0; i < hpLimit.nValues.Length - 1; ++i)
                {
                    if (dbHero.nHP < hpLimit.nValues[i])
                    {
                        res += threaRatio_hp.nValues[i];
                        break;
                    }
                }
            }

            _GAMEVAL_ atkLimit = GetData(21106);
            _GAMEVAL_ threaRatio_atk = GetData(21107);
            if (atkLimit != null && threaRatio_atk != null)
            {
                // Same scan for attack with rows 21106 and 21107, then for defense with 21108 and
                // 21109.
                for (int i = 0; i < atkLimit.nValues.Length - 1; ++i)
                {
                    if (dbHero.nAttack < atkLimit.nValues[i])
                    {
                        res += threaRatio_atk.nValues[i];
                        break;
                    }
                }
            }

            _GAMEVAL_ defLimit = GetData(21108);
            _GAMEVAL_ threaRatio_def = GetData(21109);
            if (defLimit != null && threaRatio_def != null)
            {
                for (int i = 0; i < defLimit.nValues.Length - 1; ++i)
                {
                    if (dbHero.nDefense < defLimit.nValues[i])
                    {
                        res += threaRatio_def.nValues[i];
                        break;
                    }
                }
            }

            return res;
        }

        public static int GetCocRefreshCost(int refreshCount)
        {
            _GAMEVAL_ value = GetData(20501);
            // ElementAtOrDefault returns 0 when refreshCount is negative or past the configured
            // entries, so those refreshes cost 0; only a missing row gives 100.
            return value == null ? 100 : value.nValues.ElementAtOrDefault(refreshCount);
        }

        public static int GetCocCommodityNumber(byte cocTypeValue)
        {
            _GAMEVAL_ value = GetData(20503);
            // cocTypeValue is one-based; 0 becomes index -1, and that or any index past the array
            // yields 0 rather than the default 6.
            return value == null ? 6 : value.nValues.ElementAtOrDefault(cocTypeValue - 1);
        }

        public static int GetCocRefreshCountLimit(byte cocTypeValue)
        {
            _GAMEVAL_ value = GetData(20504);
            // Same one-based lookup on row 20504, with default 5 only for a missing row.
            return value == null ? 5 : value.nValues.ElementAtOrDefault(cocTypeValue - 1);
        }

        /// <summary>
        /// Rows 30001–30011 each hold one guild setting in Val1 with its own default, except the
        /// two donation rows, which return the whole row.
        /// </summary>
        public static int GetCreateGuildLevelLimit()
        {
            _GAMEVAL_ value = GetData(30001);
            return value == null ? 30 : value.Val1;
        }

        public static int GetCreateGuildCostPoint()
        {
            _GAMEVAL_ value = GetData(30002);
            return value == null ? 300 : value.Val1;
        }

        public static int GetGuildJoinAgainWaitHours()
        {
            _GAMEVAL_ value = GetData(30003);
            // The hours are returned negated: a configured 24 gives -24 and a missing row gives
            // -1.
            return -(value == null ? 1 : value.Val1);
        }

        public static int GetGuildDonateDailyCountLimit()
        {
            _GAMEVAL_ value = GetData(30004);
            return value == null ? 5 : value.Val1;
        }

        /// <summary>
        /// When row 30005 is missing, a new instance is built with Val1 30000 and Val2–Val4 50;
        /// only these four named fields are set, so nValues and the other fields keep what the
        /// initializers produced.
        /// </summary>
        public static _GAMEVAL_ GetDonateToGuildByMoneyData()
        {
            _GAMEVAL_ value = GetData(30005);
            if (value == null)
            {
                value = new _GAMEVAL_();
                value.Val1 = 30000;
                value.Val2 = 50;
                value.Val3 = 50;
                value.Val4 = 50;

            }
            return value;
        }

        /// <summary>
        /// Same fallback for row 30006, with Val1 30 and Val2–Val4 100.
        /// </summary>
        public static _GAMEVAL_ GetDonateToGuildByPointData()
        {
            _GAMEVAL_ value = GetData(30006);
            if (value == null)
            {
                value = new _GAMEVAL_();
                value.Val1 = 30;
                value.Val2 = 100;
                value.Val3 = 100;
                value.Val4 = 100;

            }
            return value;
        }

        public static int GetGuildGymFuelDailyCountLimit()
        {
            _GAMEVAL_ value = GetData(30007);
            return value == null ? 5 : value.Val1;
        }

        public static int GetGuildMemberGymHeroFuelAddExp()
        {
            _GAMEVAL_ value = GetData(30008);
            return value == null ? 100 : value.Val1;
        }

        public static int GetLoadGuildLogDays()
        {
            _GAMEVAL_ value = GetData(30009);
            return value == null ? 7 : value.Val1;
        }

        public static int GetGuildGymMachinePurchaseLimit()
        {
            _GAMEVAL_ value = GetData(30010);
            return value == null ? 2 : value.Val1;
        }

        public static int GetGuildGymMachinePurchaseCost()
        {
            _GAMEVAL_ value = GetData(30011);
            return value == null ? 300 : value.Val1;
        }
    }
}
