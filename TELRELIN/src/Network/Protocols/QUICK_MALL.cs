/*
 * Lists uint codes for quick-mall purchase actions as constants of a single class.
 */
namespace TELRELIN.Network.Protocols
{
    public class QUICK_MALL
    {
        /// <summary>
        /// Codes 101 to 136 run almost consecutively, skipping 111 and 117.
        /// </summary>
        public const uint POINT_ONE_DRAW = 101;
        public const uint POINT_TEN_DRAW = 102;
        public const uint ENERGY_RESUME = 103;
        public const uint HERO_EXPAND = 104;
        public const uint EXPLORE_RESUME = 105;
        public const uint EXPLORE_ACCE = 106;
        public const uint GUILD_CONTRIBUTION = 107;
        public const uint ITEM_EXPAND = 108;
        public const uint FRIEND_EXPAND = 109;
        public const uint BATTLE_REBORN = 110;
        public const uint SPECIAL_ONE_DRAW = 112;
        public const uint SPECIAL_TEN_DRAW = 113;
        public const uint BUY_ITEM_SHOP = 114;
        public const uint RAIDBATTLE = 115;
        public const uint BUY_MONEY = 116;
        public const uint WORLD_BOSS_RESUME = 118;
        public const uint SPECIAL2_ONE_DRAW = 119;
        public const uint SPECIAL2_TEN_DRAW = 120;
        public const uint SPECIAL3_ONE_DRAW = 121;
        public const uint SPECIAL3_TEN_DRAW = 122;
        public const uint SPECIAL4_ONE_DRAW = 123;
        public const uint SPECIAL4_TEN_DRAW = 124;
        public const uint EQUIP_EXPAND = 125;
        public const uint EQUIP_POINT_ONE_DRAW  = 126;
        public const uint EQUIP_POINT_TEN_DRAW  = 127;
        public const uint EQUIP_POINT_TEN_DRAW_ADD  = 128;
        public const uint EQUIP_ELEMENT_AGAIN  = 129;
        public const uint BATTLE_HERO_REVIVE = 130;
        public const uint EQUIP_SPECIAL_ONE_DRAW = 131;
        public const uint EQUIP_SPECIAL_TEN_DRAW = 132;
        public const uint BUY_COMMODITY = 133;
        public const uint REFRESH_COMMODITYS = 134;
        public const uint BUILE_ACCE = 135;
        public const uint GYM_ACCE = 136;
        /// <summary>
        /// From here the codes leave the 101 to 136 run and appear out of numeric order, with 1515
        /// listed before 1513 and 1514. A value therefore cannot be inferred from its place in the
        /// list. No two names in this class share a code.
        /// </summary>
        public const uint BOSS_KEY = 1515;
        public const uint MINING_EVENT = 1513;
        public const uint MINERAL_WAR = 1514;
        /// <summary>
        /// Shares its name with ALL_DEFINE.PVP_CHANGE_RIVAL, but that constant is 20302 while this
        /// one is 1526. The class prefix decides which value is meant.
        /// </summary>
        public const uint PVP_CHANGE_RIVAL  = 1526;
        public const uint DRAW_CERTIFICATE = 522;
        public const uint ACTIVITY_PURCHASE = 141;
        public const uint PVP_CHALLENGE_NUM = 1527;
    }
}
