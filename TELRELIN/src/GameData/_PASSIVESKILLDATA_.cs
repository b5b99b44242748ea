    /// <summary>
    /// 被动技能表 当前只有配置[装备属性加成]
    /// </summary>
namespace TELRELIN.GameData 
{
    /// <summary>
    /// Each field reads one column of the current row in its initializer. profession and equip_attr
    /// are read as int lists.
    /// </summary>
    public class _PASSIVESKILLDATA_ : _GAMEDATA_<_PASSIVESKILLDATA_>
    {
        /// <summary>
        /// The condition byte is cast to this enum unchecked, so a byte outside it gives an unnamed
        /// value. iValue1 to iValue4 hold the parameters for whichever condition is set.
        /// </summary>
        public enum ConditionType : byte {
            No = 0,
            Hp = 1, //血条低于n
            Bonus = 2, //奖励机会
            AttrLessenHurt = 3, //减伤
            WaveAddHp = 4, //波数增强血量
            AttDis = 5, //攻击距离
            Explode = 6, //死后爆炸
            Revive = 7, //带复活技能
        }
        /// <summary>
        /// Self and All are the only named targets; any other target byte casts to an unnamed
        /// value.
        /// </summary>
        public enum TargetType : byte {
            Self = 0,
            All = 1,
        }

        //技能名
        public string pName = GetString("name");

        //增益职业
        public int[] iProfessions = GetIntArray("profession");

        //需要装备类型加成
        public int[] iEquipAttrs = GetIntArray("equip_attr");

        //被动技能作用目标Type TargetType
        public TargetType cTarget = (TargetType) GetByte("target");

        //触发条件类型ConditionType
        public ConditionType cCondition = (ConditionType) GetByte("condition");
        //触发条件类型参数4个
        public int iValue1 = GetInt("value1");
        public int iValue2 = GetInt("value2");
        public int iValue3 = GetInt("value3");
        public int iValue4 = GetInt("value4");

        //被动技能描述
        public string sExplanation = GetString("explanation");
    }
}
