/*
 * Describes a draw activity page read from its columns; GetRecommendInfos turns the two parallel
 * recommendation arrays into a list of type and id pairs, dropping empty slots.
 */
using TELRELIN.GameData;
using System.Collections.Generic;

namespace TELRELIN.GameData
{
    public class _DRAWACTIVITY_ : _GAMEDATA_<_DRAWACTIVITY_>
    {
        /// <summary>
        /// The same count is passed to both recommendation array reads, so the type and id at one
        /// index describe one slot.
        /// </summary>
        public const int MaxRecommendNum = 6;

        public enum CoinType : byte
        {
            PayPoint,
            FreePoint,
            Money,
            Reputation,
            Item
        };

        public enum DrawType
        {
            DrawType_1,
            DrawType_2,
            DrawType_3,
            DrawType_4,
            DrawType_5,
            DrawType_6
        };

        public enum RecommendType
        {
            Hero,
            Equip,
            Item
        };

        /// <summary>
        /// Numbered from 1, so a show byte of 0 matches neither member.
        /// </summary>
        public enum ShowType
        {
            Show1		= 1,            // 왼쪽에 표시
            Show2		= 2,            // 오른쪽 상단에 표시
        }

        public class RecommendInfo
        {
            public RecommendType eRecommendType = RecommendType.Hero;
            public uint uRecommendID;
        }

        public string pTitle = GetString("title");
        public string pPageTitle = GetString("page_title");
        public string pAtlas = GetString("atlas");
        public string pSprite = GetString("sprite");
        public ShowType eShowType = (ShowType)GetByte("show");
        public CoinType eCoinType = (CoinType)GetByte("coin_type");
        /// <summary>
        /// Read as an int, unlike the byte columns around it; DrawType_1 is 0, so a stored 0 means
        /// the first draw type.
        /// </summary>
        public DrawType eDrawType = (DrawType)GetInt("draw_type");
        public int[] nRecommendTypes = GetIntToArray("recommend_type_", MaxRecommendNum);
        public uint[] uRecommendIDs = GetUIntToArray("recommend_id_", MaxRecommendNum);
        public string pContent = GetString("content");

        /// <summary>
        /// Walks uRecommendIDs by index, takes the type at the same index, and skips ids of 0. With
        /// ids {12, 0, 30, 0, 0, 0} and types {1, 0, 2, 0, 0, 0}, the result is Equip 12 then Item
        /// 30. nRecommendTypes must be at least as long as uRecommendIDs, or the lookup throws.
        /// </summary>
        public List<RecommendInfo> GetRecommendInfos()
        {
            List<RecommendInfo> pResult = new List<RecommendInfo>();
            for (int i = 0; i < uRecommendIDs.Length; i++)
            {
                if (uRecommendIDs[i] == 0)
                    continue;
                RecommendInfo pInfo = new RecommendInfo();
                pInfo.eRecommendType = (RecommendType)nRecommendTypes[i];
                pInfo.uRecommendID = uRecommendIDs[i];
                pResult.Add(pInfo);
            }
            return pResult;
        }
    };
}
