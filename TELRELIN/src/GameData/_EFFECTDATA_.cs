#region using

using System;
using System.Collections;
using System.Collections.Generic;

#endregion
namespace TELRELIN.GameData {
/// <summary>
/// Timed skill effect steps; several rows with the same sheet id form one skill, kept in row order
/// through the key scheme below.
/// </summary>
public class _EFFECTDATA_ : _GAMEDATA_<_EFFECTDATA_> {
    /*导出枚举*/
    public enum Type {
        /// <summary>
        /// 攻击者跳跃
        /// </summary>
        AttackerJumpAttack=1,
        /// <summary>
        /// 播放动作
        /// </summary>
        AttackerAttack,
        /// <summary>
        /// 攻击咏唱
        /// </summary>
        AttackerCast,
        /// <summary>
        /// 动作伪影
        /// </summary>
        AttackerBlur,
        /// <summary>
        /// 颜色
        /// </summary>
        AttackerColor,
        /// <summary>
        /// 角色被攻击缩放
        /// </summary>
        DefenderScale,
        /// <summary>
        /// 角色被攻击位移
        /// </summary>
        DefenderMove,
        /// <summary>
        /// 角色复活
        /// </summary>
        DefenderReborn,
        /// <summary>
        /// 触发伤害
        /// </summary>
        Hit,
        /// <summary>
        /// 创建一个施法者的特效
        /// </summary>
        CreateAttackerParticle,
        /// <summary>
        /// Unlike its neighbours this member has no own summary; its number is one above
        /// CreateAttackerParticle and every later member shifts if it is moved.
        /// </summary>
        CreateAttackerParticle1,
        /// <summary>
        /// 创建一个被攻击者的特效
        /// </summary>
        CreateDefenderParticle,
        /// <summary>
        /// 创建一个世界特效
        /// </summary>
        CreateWorldParticle,
        /// <summary>
        /// 创建一个范围特效
        /// </summary>
        CreatePointParticle,
        /// <summary>
        /// 创建一个从施法者到射击处的特效
        /// </summary>
        CreateThrowParticle,
        /// <summary>
        /// 创建一个飞行物特效（不对起点作跟随）
        /// </summary>
        CreateFlyObjectParticle,
        /// <summary>
        /// 特效移除
        /// </summary>
        ParticleRemove,
        /// <summary>
        /// 特效淡入淡出
        /// </summary>
        ParticleFade,
        /// <summary>
        /// 特效缩放
        /// </summary>
        ParticleScale,
        /// <summary>
        /// 特效朝向
        /// </summary>
        ParticleMoveDir,
        /// <summary>
        /// 特效直线
        /// </summary>
        ParticleTraceLinear,
        /// <summary>
        /// 特效弹道
        /// </summary>
        ParticleParabola,
        /// <summary>
        /// 特效飞行到某点
        /// </summary>
        ParticleDrag,
        /// <summary>
        /// 特效自身旋转
        /// </summary>
        ParticleRotate,
        /// <summary>
        /// 特效暂停
        /// </summary>
        ParticlePause,
        /// <summary>
        /// 播放声音
        /// </summary>
        PlaySound,
        /// <summary>
        /// 震屏
        /// </summary>
        EarthQuake,
        /// <summary>
        /// 特效飞向场中心
        /// </summary>
        ParticleTraceAll,
        /// <summary>
        /// 伤害数字
        /// </summary>
        HitShow,
        /// <summary>
        /// 装备替换特效显示
        /// </summary>
        AttackerEquipChange,
        /// <summary>
        /// 装备隐藏(恢复默认)
        /// </summary>
        AttackerEquipHide,
        /// <summary>
        /// 装备重置(强制恢复)
        /// </summary>
        AttackerEquipReset,
        /// <summary>
        /// 在攻击者身上成跳
        /// </summary>
        AttackerMove,
        /// <summary>
        /// 攻击者位移参考(朝向,动作时间)
        /// </summary>
        AttackerBack,
        /// <summary>
        /// 在场中心创建一个针对全体对象的特效
        /// </summary>
        CreatePointAllTargetParticle,
        /// <summary>
        /// 特效飞行向某个目的特效
        /// </summary>
        ParticleTracePierce,
    }

    /*导出字段*/
    public int nIndex = GetInt("index");
    /// <summary>
    /// 开始时间
    /// </summary>
    public int nStartTime = GetInt("start_time");
    /// <summary>
    /// 类型
    /// </summary>
    public Type cType = (Type)GetByte("type");
    /// <summary>
    /// 参数
    /// </summary>
    public string pParam = GetString("param");
    /// <summary>
    /// Same "param" column as pParam, split into 7 ints.
    /// </summary>
    public int[] nParam = GetintToArray("param", 7);

    /*索引键值生成函数*/
    static uint m_qLastKey = 0;
    /// <summary>
    /// Key is id * 65536 plus a running offset: rows for id 3 get keys 196608, 196609, 196610 in
    /// load order. Rows of one id must be adjacent, or a later run restarts at the base key and
    /// collides. Id 0 rows are rejected. More than 65535 rows for one id would spill into the next
    /// id.
    /// </summary>
    protected static KeyFunc m_KeyFunc = delegate(out uint key) {
        key = GetUInt("id") * 65536;
        if (key == 0) return false;
        // m_qLastKey is static and never reset here, so a reload whose first row has the same id
        // as the previous load's last row continues numbering from the old offset.
        if (m_qLastKey / 65536 == key / 65536) key = ++m_qLastKey;
        else m_qLastKey = key;
        return true;
    };
    /*装载&加密函数*/
    public static void Load(List<Hashtable> Data_list) {
        Load(Data_list, m_KeyFunc);
    }

    /*通过id获取连续的技能效果*/
    public static List<_EFFECTDATA_> Range(uint id) {
        // Returns every step of one skill, since all its keys lie inside that 65536-wide block.
        return RangeData(id * 65536, id * 65536 + 65535);
    }
}
}
