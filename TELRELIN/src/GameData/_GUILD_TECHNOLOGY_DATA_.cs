/*
 * Rows pair a technology type and level with one integer value and a comment. The lookup finds the
 * row matching both.
 */
using System;
using System.Linq;


namespace TELRELIN.GameData
{
    /// <summary>
    /// 公會科技數值表
    /// </summary>
    public class _GUILD_TECHNOLOGY_DATA_ : _GAMEDATA_<_GUILD_TECHNOLOGY_DATA_>
    {
        public enum Type : byte
        {
            None = 0,
            Gym   = 1,    ///< 練武場階段
            SlotMachine = 2, ///< 扭蛋機
            LittleGame = 3,  ///< 小遊戲
        }
        /// <summary>
        /// The stored byte is cast straight to Type, so codes outside the enum stay unnamed values.
        /// </summary>
        public Type type = (Type)GetByte("type");
        public byte level = GetByte("level");
        public int value = GetInt("value");
        public string comment = GetString("comment");

        /// <summary>
        /// Linear scan of every row: null when nothing matches, the first row when duplicates share
        /// type and level.
        /// </summary>
        public static _GUILD_TECHNOLOGY_DATA_ GetData(Type findType, byte findLevel)
        {
            return GetDataList().FirstOrDefault(data => data.type == findType && data.level == findLevel);
        }
    }
}
