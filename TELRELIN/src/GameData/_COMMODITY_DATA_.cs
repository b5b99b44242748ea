/*
 * Describes one shop entry whose shop, currency and article kinds are kept as raw bytes from their
 * columns; CheckCocCoin casts those bytes to the nested enums to decide whether the currency is
 * allowed in that shop.
 */
using TELRELIN.GameData;

namespace TELRELIN.GameData
{
    public class _COMMODITY_DATA_ : _GAMEDATA_<_COMMODITY_DATA_>
    {
        public enum CocType : byte
        {
            None,
            Town,
            PVP,
            Guild,
        };

        public enum CoinType : byte
        {
            None,
            Point,
            Money,
            Reputation,

            PVPCurrency,	// 용맹의 훈장
            GuildCurrency,	// 군단 코인
        };

        public enum ArticleType : byte
        {
            None,
            Item,
            Equip,
        };

        public byte cocTypeValue = GetByte("coc_type");
        public byte coinTypeValue = GetByte("coin_type");

        public byte articleTypeValue = GetByte("article_type");
        public uint articleXID = GetUInt("article_id");
        public int number = GetInt("number");	//아이템의 갯수.

        public int price = GetInt("price");
        public int rate = GetInt("rate");

        /// <summary>
        /// Returns true only for allowed pairs: a Town shop takes Point, Money or Reputation, a PVP
        /// shop takes Point or PVPCurrency, and a Guild shop takes only GuildCurrency. For example,
        /// coc_type 2 with coin_type 4 is PVP with PVPCurrency and passes, while coc_type 3 with
        /// coin_type 1 fails.
        /// </summary>
        public bool CheckCocCoin()
        {
            switch ((CocType)cocTypeValue)
            {
                case CocType.Town:
                    {
                        CoinType eCoin = (CoinType)coinTypeValue;
                        return (eCoin == CoinType.Point || eCoin == CoinType.Money || eCoin == CoinType.Reputation);
                    }
                case CocType.PVP:
                    {
                        CoinType eCoin = (CoinType)coinTypeValue;
                        return (eCoin == CoinType.Point || eCoin == CoinType.PVPCurrency);
                    }
                case CocType.Guild:
                    {
                        CoinType eCoin = (CoinType)coinTypeValue;
                        return (eCoin == CoinType.GuildCurrency);
                    }
            }

            // CocType.None, and any byte that names no shop, ends here as false.
            return false;
        }
    };

}
