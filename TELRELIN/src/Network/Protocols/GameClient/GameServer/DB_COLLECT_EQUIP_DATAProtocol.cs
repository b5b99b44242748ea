/*
 * Declares the equipment-collection fields and two helpers that convert the owned ranks between
 * slash-separated text and a byte array. Each helper fills only its target field and leaves its
 * source untouched.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public partial class DB_COLLECT_EQUIP_DATA : ProtocolBase
    {
        public long lCEID;
        public long lAID;
        public uint uEquipID;

        public string sHaveRank = "";

        public byte[] cHaveRankS = new byte[0];//个数为收集卡牌的个数种类


        /// <summary>
        /// 把收集装备拥有的颜色的字符串化成字节数组
        /// </summary>

        public void StrTransHaveRank(string HaveRankStr)
        {
            string[] DataStr = new string[0];
            if (!string.IsNullOrEmpty(HaveRankStr))
            {
                // Empty pieces are dropped, so "1//3/" splits into "1" and "3".
                DataStr = HaveRankStr.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            }
            List<byte> HaveRank = new List<byte>();
            if (DataStr.Length > 0)
            {
                foreach (string rank in DataStr)
                {
                    byte hna;
                    // Pieces that are not whole numbers from 0 to 255 are skipped, so "1/x/300/5"
                    // yields the bytes 1 and 5.
                    if (byte.TryParse(rank, out hna))
                    {
                        HaveRank.Add(hna);
                    }
                }
            }
            // If nothing parsed, cHaveRankS keeps its previous value instead of being cleared.
            if (HaveRank.Count > 0)
            {
                cHaveRankS = HaveRank.ToArray();
            }
        }

        /// <summary>
        /// 把字节数组的收集装备的颜色转换成字符串
        /// </summary>

        public void BytTransHaveRank(byte[] HaveRankByt)
        {
            string DataStr = "";
            // A null array throws here. The bytes 1, 3, 5 become "1/3/5".
            foreach (byte data in HaveRankByt)
            {
                if (DataStr == "")
                {
                    DataStr = DataStr + data;
                }
                else
                {
                    DataStr = DataStr + "/" + data;
                }
            }
            // An empty array leaves sHaveRank as it was.
            if (!string.IsNullOrEmpty(DataStr))
            {
                sHaveRank = DataStr;
            }
        }
    }
}
