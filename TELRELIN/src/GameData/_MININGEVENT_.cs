/*
 * Describes one mining event row: its kind, four integer values and two button labels, alongside
 * ProductType and AnswerType enums that no field of this class uses.
 */
using TELRELIN.Battle;

namespace TELRELIN.GameData
{
    public class _MININGEVENT_ : _GAMEDATA_<_MININGEVENT_>
    {
        public enum EventType : byte
        {
            Battle = 0,
            Destiny = 1,
            Task = 2,
            QAndA = 3,
        }
        /// <summary>
        /// A type byte with no matching member still casts, giving an unnamed EventType value.
        /// </summary>
        public EventType eEventType = (EventType)GetByte("type");

        public int Val1 = GetInt("val1");
        public int Val2 = GetInt("val2");
        public int Val3 = GetInt("val3");
        public int Val4 = GetInt("val4");

        public string pLeftBtn = GetString("left_btn");
        public string pRightBtn = GetString("right_btn");

        public string Comment = GetString("comment"); //注释

        public enum ProductType : int
        {
            Point = 0,
            Money = 1,
            Feel = 2,
            Item = 3,
        }

        public enum AnswerType : int
        {
            Left = 0,
            Right = 1,
        }
    }
}
