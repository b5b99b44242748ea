/*
 * Gives static lookups into the price table by fixed row IDs, each returning one field of that
 * row: Point, Money, Reputation or an entry of nParam. Most getters check for a missing row and
 * fall back to 0, false, null or int.MaxValue. GetWorldBossPrice, GetGuildBossPrice,
 * GetGuildBossTimes, GetCreateGuildBossPrice and GetElementAgainPrice read their row directly and
 * need it to be present.
 */
using TELRELIN.CommonFunction;
using TELRELIN.Network.Protocols.GameClient.GameServer;

    //价格表
namespace TELRELIN.GameData 
{
    public class _PRICEDATA_ : _GAMEDATA_<_PRICEDATA_>
    {
        /// <summary>
        /// A missing row 6 gives 0, unlike the expand and reborn getters below, which give
        /// int.MaxValue.
        /// </summary>
        public static int GetEnergyResume()
        {
            var data = GetData(6);
            if (data != null)
            {
                return data.Point;
            }
            return 0;
        }

        public static int GetFenceExpand()
        {
            // Rows 7, 8 and 9 back the three expand getters, each returning Point or int.MaxValue
            // when the row is absent.
            var data = GetData(7);
            if (data != null)
            {
                return data.Point;
            }
            return int.MaxValue;
        }

        public static int GetItemExpand()
        {
            var data = GetData(8);
            if (data != null)
            {
                return data.Point;
            }
            return int.MaxValue;
        }

        public static int GetFriendExpand()
        {
            var data = GetData(9);
            if (data != null)
            {
                return data.Point;
            }
            return int.MaxValue;
        }

        public static int GetReborn()
        {
            var data = GetData(10);
            if (data != null)
            {
                return data.Point;
            }
            return int.MaxValue;
        }
        public static int GetAddExplore()
        {
            var data = GetData(14);
            if (data != null)
            {
                return data.Point;
            }
            return int.MaxValue;
        }

        public static int GetRaidBattlePrice()
        {
            var data = GetData(15);
            if (data != null)
            {
                return data.Point;
            }
            return int.MaxValue;
        }

        //保留一下公会创建的领域  怕有需求改回去了
        public static int GetCreateGuildPrice()
        {
            // Reads Money rather than Point from row 602.
            var data = GetData(602);
            if (data != null)
            {
                return data.Money;
            }
            return int.MaxValue;
        }

        public static int GetWorldBossPrice()
        {
            // Reads row 401 directly, with no fallback value.
            return GetData(401).Point;
        }

        //VIP等级 + 第N次购买礼包
        public static bool OpenDrawTenGift()
        {
            var data = GetData(500);
            if (data != null)
            {
                // Only a first param of exactly 1 turns this on; any other value, including 0,
                // leaves it off.
                return data.nParam[0] == 1;
            }
            return false;
        }

        public const uint ExploreStart = 101;
        public const uint ExploreTimeStart = 201;

        //VIP等级 + 购买强化石礼包
        public static bool OpenOneIABGift()
        {
            var data = GetData(501);
            if (data != null)
            {
                return data.nParam[0] == 1;
            }
            return false;
        }

        public static int OneIABPoint()
        {
            // Row 503 serves two getters: here nParam[1] is the returned value, while OpenFirstIAB
            // reads nParam[0] as its on switch.
            var data = GetData(503);
            if (data != null)
            {
                return data.nParam[1];
            }
            return int.MaxValue;
        }

        public static DB_HERO_DATA GetOneIABHero(long LoginID)
        {
            var data = GetData(502);
            if (data != null)
            {
                // nParam[0] becomes the hero ID and nParam[1] is cast to byte, then both are
                // passed to WholeHero.CreateHero with the login ID.
                return WholeHero.CreateHero((uint)data.nParam[0], (byte)data.nParam[1], LoginID);
            }
            return null;
        }

        public static bool OpenFirstIAB()
        {
            var data = GetData(503);
            if (data != null)
            {
                return data.nParam[0] == 1;
            }
            return false;
        }

        public static int GetFirstIABReputation()
        {
            // Row 504 backs three getters: Reputation here, Money in GetFirstIABMoney, and the
            // hero built from nParam in GetFirstIABHero.
            var data = GetData(504);
            if (data != null)
            {
                return data.Reputation;
            }
            return 0;
        }

        public static int GetFirstIABMoney()
        {
            var data = GetData(504);
            if (data != null)
            {
                return data.Money;
            }
            return 0;
        }

        public static DB_HERO_DATA GetFirstIABHero(long LoginID)
        {
            var data = GetData(504);
            if (data != null)
            {
                return WholeHero.CreateHero((uint)data.nParam[0], (byte)data.nParam[1], LoginID);
            }
            return null;
        }

        /// <summary>
        /// Returns the int Point widened to long; a missing row gives 0.
        /// </summary>
        public static long FirstOverPoint()
        {
            var data = GetData(16);
            if (data != null)
                return data.Point;
            return 0;
        }
        /// <summary>
        /// Rows 17 and 18 both return Reputation, one for each of the two friend cases.
        /// </summary>
        public static long BattlePointNotFriend()
        {
            var data = GetData(17);
            if (data != null)
                return data.Reputation;
            return 0;
        }
        public static long BattlePointIsFriend()
        {
            var data = GetData(18);
            if (data != null)
                return data.Reputation;
            return 0;
        }

        public static long GetGuildBossPrice()
        {
            return GetData(601).Point;
        }

        public static long GetGuildBossTimes()
        {
            // Reads the first param of row 600 rather than a Point price.
            return GetData(600).nParam[0];
        }

        public static int GetCreateGuildBossPrice()
        {
            return GetData(603).Point;
        }

        public static int GetElementAgainPrice()
        {
            return GetData(151).Point;
        }

        // Info表
        public int Point = GetInt("point");
        /// <summary>
        /// Every row fills all four fields. Which one a getter returns depends on the row, such as
        /// Money for rows 602 and 504.
        /// </summary>
        public int Money = GetInt("money");
        public int Reputation = GetInt("reputation");
        public int[] nParam = GetintToArray("param",2);
    }
}
