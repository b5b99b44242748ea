/*
 * Describes one PvP buff row: a win count, a buff type and two float values.
 */
using TELRELIN.Battle;

namespace TELRELIN.GameData
{
    public class _PVPBUFF_ : _GAMEDATA_<_PVPBUFF_>
    {
        public enum BuffType : byte {
            None = 0,
            HP = 1,             //生命
            DEF = 2,            //防御
            ATK = 3,            //攻击
            INITIAL_ENERGY = 4, //士气
            INTEGRAL = 5,       //积分
            SPEED = 6,          //速度
            CRIT = 7,           //暴击
            CRIT_HURT = 8,      //暴击伤害
            RESIST = 9,         //抗性
        }
        //连胜场数
        public int nWinNum = GetInt("win_number");

        /// <summary>
        /// A type byte with no matching member casts to an unnamed BuffType value.
        /// </summary>
        public BuffType eBuffType = (BuffType)GetByte("type");

        public float fVlue1 = GetFloat("value_1");

        public float fVlue2 = GetFloat("value_2");

        public string pComment = GetString("comment"); //注释
    }
}
