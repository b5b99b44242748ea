#region using

using System.Linq;

#endregion
namespace TELRELIN.GameData {
/// <summary>
/// Bonus granted when two specific equipment pieces are worn together, optionally requiring
/// matching elements.
/// </summary>
public class _EQUIPSETDATA_ : _GAMEDATA_<_EQUIPSETDATA_> {
    /*导出枚举*/
    /// <summary>
    /// 元素直接限定类型
    /// </summary>
    public enum Element_limit : byte {
        /// <summary>
        /// 无限制条件.
        /// </summary>
        NoLimit = 0,
        /// <summary>
        /// 有条件,但是无属性效果
        /// </summary>
        None = 1,
        /// <summary>
        /// 有条件
        /// </summary>
        Fire = 2,
        /// <summary>
        /// 有条件
        /// </summary>
        Water = 3,
        /// <summary>
        /// 有条件
        /// </summary>
        Electrical = 4,
        /// <summary>
        /// 有条件
        /// </summary>
        Light = 5,
        /// <summary>
        /// 有条件
        /// </summary>
        Dark = 6,
        
    };

    /*工具函数*/
    /// <summary>
    /// 获得对应魔装组合额外的[初始经验加成].
    /// </summary>
    /// <returns>Probability</returns>
    public float GetBattleEXPupProb() {
        // Sheet values are per mille: 150 becomes 0.15.
        return nBattleEXPUp / 1000F;
    }   //GetBattleEXPupProb()

    /// <summary>
    /// 获得对应魔装组合额外的[初始金钱加成].
    /// </summary>
    /// <returns>Probability</returns>
    public float GetBattleMoneyUpProb() {
        return nBattleMoneyUp / 1000F;
    }   //GetBattleMoneyUpProb()

    /// <summary>
    /// 获得对应魔装组合额外的[竞技场首回合技能槽加成].
    /// </summary>
    /// <returns>Probability</returns>
    public float GetPVPSkillUpProb() {
        return nPVPSkillUp / 1000F;
    }   //GetPVPSkillUpProb()

    /// <summary>
    /// Same per mille scale, for the damage bonus against the world boss.
    /// </summary>
    public float GetWorldBossATKUpProb() {
        return nWorldBossATKUp / 1000F;
    }   //GetWorldBossATKUpProb()

    /*---------------------------------- 表格里的数据-元素设定无限制,返回第一个出现的相关组合ID. ------------------------------------*/
    /// <summary>
    /// 检测给定的两个魔装组合,是否可以导致特定的加成效果.【GameData._EQUIPSETDATA_】
    /// </summary>
    /// <param name="uEquipUID1">Equip U I d1.</param>
    /// <param name="uEquipUID2">Equip U I d2.</param>
    /// <returns>The can get equip set buff.</returns>
    public static _EQUIPSETDATA_ CheckCanGetEquipSetBuff(uint uEquipUID1, uint uEquipUID2, byte cEquipEle1,byte cEquipEle2) {
        // First matching row in list order wins, so overlapping pairs in the sheet resolve to the
        // earlier one.
        _EQUIPSETDATA_[]   setDatas = _GAMEDATA_<uint, _EQUIPSETDATA_>.GetDataList().ToArray(); 
        foreach (_EQUIPSETDATA_ data in setDatas) {
            if (data.cLimitType == Element_limit.NoLimit) {
                // Pair order does not matter: (A, B) and (B, A) both match.
                if ((uEquipUID1 == data.uEquipID[0] && uEquipUID2 == data.uEquipID[1]) ||
                    (uEquipUID1 == data.uEquipID[1] && uEquipUID2 == data.uEquipID[0])) {
                    return data;
                }
            } else {
                // With a limit, each element must travel with its own equipment: a swapped pair
                // only matches if the elements swap with it.
                if ((uEquipUID1 == data.uEquipID[0] && uEquipUID2 == data.uEquipID[1] && cEquipEle1 == data.cEquipEle[0] && cEquipEle2 == data.cEquipEle[1]) ||
                    (uEquipUID1 == data.uEquipID[1] && uEquipUID2 == data.uEquipID[0] && cEquipEle1 == data.cEquipEle[1] && cEquipEle2 == data.cEquipEle[0])) {
                    return data;
                }
            }
        }   //foreach

        return null;
    }   //CheckCanGetEquipSetBuff()

    /*导出字段*/
    /// <summary>
    /// 组合限制类型
    /// </summary>
    public Element_limit cLimitType = (Element_limit)GetByte("type");
    /// <summary>
    /// 组合装备ID定义
    /// </summary>
    public uint[] uEquipID = GetUIntToArray("equip", 2);
    /// <summary>
    /// 附加属性，对魔装组合的状态进行约束
    /// </summary>
    public byte[] cEquipEle = GetByteToArray("ele", 2);
    /// <summary>
    /// 首回合开始时经验UP
    /// </summary>
    public int nBattleEXPUp = GetInt("exp_up");
    /// <summary>
    /// 首回合开始时金钱UP
    /// </summary>
    public int nBattleMoneyUp = GetInt("money_up");
    /// <summary>
    /// 首回合开始时获取的咒令/星矩UP
    /// </summary>
    public int nBattleENUp = GetInt("en_up");
    /// <summary>
    /// 竞技场首回合技能槽(千分比)
    /// </summary>
    public int nPVPSkillUp = GetInt("skillfrist_up");
    /// <summary>
    /// 世界BOSS　对Boss伤害
    /// </summary>
    public int nWorldBossATKUp = GetInt("atktoboss_up");
}
}
