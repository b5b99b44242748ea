#region using

using System.Linq;

#endregion
namespace TELRELIN.GameData {
/// <summary>
/// Equipment stats read from one sheet row; field initializers run per row against the current
/// table.
/// </summary>
public class _EQUIPDATA_ : _GAMEDATA_<_EQUIPDATA_> {
    /*导出枚举*/
    /// <summary>
    /// 装备成长方式
    /// </summary>
    public enum GrowUpFormula : byte {
        /// <summary>
        /// 单手剑
        /// </summary>
        OneHandSword = 1,
        /// <summary>
        /// 双手剑
        /// </summary>
        TwoHandSword = 2,
        /// <summary>
        /// 剑盾
        /// </summary>
        SwordShield = 3,
        /// <summary>
        /// 枪盾
        /// </summary>
        PikeShield = 4,
        /// <summary>
        /// 书
        /// </summary>
        Book = 5,
        /// <summary>
        /// 分离术
        /// </summary>
        Adder = 6,
        /// <summary>
        /// 锤盾
        /// </summary>
        HammerShield = 7,
        /// <summary>
        /// 双手锤
        /// </summary>
        TwoHandHammer = 8,
        /// <summary>
        /// 枪
        /// </summary>
        Gun = 9,
        /// <summary>
        /// 弓
        /// </summary>
        Bow = 10,
        /// <summary>
        /// 杖短
        /// </summary>
        ShortStaff = 11,
        /// <summary>
        /// 杖长
        /// </summary>
        LongStaff = 12,
    };
    /// <summary>
    /// 装备职业限定
    /// </summary>
    public enum ProfessionType : byte {
        /// <summary>
        /// 无限制
        /// </summary>
        None = 0,
        /// <summary>
        /// 剑阶
        /// </summary>
        Saber = 1,
        /// <summary>
        /// 骑兵
        /// </summary>
        Rider = 2,
        /// <summary>
        /// 魔阶
        /// </summary>
        Caster = 3,
        /// <summary>
        /// 牧师
        /// </summary>
        Priest = 4,
        /// <summary>
        /// 教皇
        /// </summary>
        Pope = 5,
        /// <summary>
        /// 弓阶
        /// </summary>
        Archer = 6,
    };
    /// <summary>
    /// 卓越类型
    /// </summary>
    public enum ExceedType : byte {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 暴击几率
        /// </summary>
        Crit = 1,
        /// <summary>
        /// 暴击伤害
        /// </summary>
        CritHurt = 2,
        /// <summary>
        /// 减伤
        /// </summary>
        Resist = 3,
        /// <summary>
        /// 增伤
        /// </summary>
        Hurt = 4,
    };
    /*其他函数*/
    /// <summary>
    /// 获得对应成长类型的装备图标
    /// </summary>
    public string GetEquipIconName() {
        // Hero-exclusive equipment shares one icon per weapon pair, while normal equipment has one
        // icon per formula; an unknown formula falls through to an empty name in both branches.
        if (uExclusiveHero != 0) {
            switch ((GrowUpFormula)cGrowUpFormula) {
                case GrowUpFormula.OneHandSword:
                case GrowUpFormula.TwoHandSword:
                    return "Expert_HandSword";
                case GrowUpFormula.SwordShield:
                case GrowUpFormula.PikeShield:
                    return "Expert_SwordShield";
                case GrowUpFormula.Book:
                case GrowUpFormula.Adder:
                    return "Expert_Adder";
                case GrowUpFormula.HammerShield:
                case GrowUpFormula.TwoHandHammer:
                    return "Expert_HandHammer";
                case GrowUpFormula.Gun:
                case GrowUpFormula.Bow:
                    return "Expert_Bow";
                case GrowUpFormula.ShortStaff:
                case GrowUpFormula.LongStaff:
                    return "Expert_Staff";
                default:
                    break;
            }
        } else {
            switch ((GrowUpFormula)cGrowUpFormula) {
                case GrowUpFormula.OneHandSword:
                    return "OneHandSword";
                case GrowUpFormula.TwoHandSword:
                    return "TwoHandSword";
                case GrowUpFormula.SwordShield:
                    return "SwordShield";
                case GrowUpFormula.PikeShield:
                    return "PikeShield";
                case GrowUpFormula.Book:
                    return "Book";
                case GrowUpFormula.Adder:
                    return "Adder";
                case GrowUpFormula.HammerShield:
                    return "HammerShield";
                case GrowUpFormula.TwoHandHammer:
                    return "TwoHandHammer";
                case GrowUpFormula.Gun:
                    return "Gun";
                case GrowUpFormula.Bow:
                    return "Bow";
                case GrowUpFormula.ShortStaff:
                    return "ShortStaff";
                case GrowUpFormula.LongStaff:
                    return "LongStaff";
                default:
                    break;
            }
        }
        return "";
    }//GetEquipIconName()

    /// <summary>
    /// 获得对应Rank下的装备Sprite
    /// </summary>
    public string GetEquipSpriteName(byte rank) {
        // Ranks below the starting rank are raised to it, so rank 0 becomes cInitRank.
        if (rank < cInitRank)
            rank = cInitRank;
        // Equipment that cannot be sealed always uses the base sprite, whatever the rank.
        if (!cCanSeal) {
            return pSprite;
        }
        if (rank >= 1 && rank <= 3) {
            return pSprite;
        }
        // Rank 4 uses sprite with suffix _B and rank 5 with suffix _C, for example "Sword" becomes
        // "Sword_B"; ranks above 5 return the base sprite.
        if (rank == 4) {
            return pSprite + "_B";
        }
        if (rank == 5) {
            return pSprite + "_C";
        }
        return pSprite;
    }

    /// <summary>
    /// 获得装备职业限定字段显示的中文名称.
    /// </summary>
    public string GetProfessionTypeString() {
        // String ids 401 to 406 follow the ProfessionType values 1 to 6; None and unknown values
        // reuse the Saber text.
        switch (eProfessionType) {
            case ProfessionType.Saber:
                return _STRINGDATA_.GetData(401).pString;
            case ProfessionType.Rider:
                return _STRINGDATA_.GetData(402).pString;
            case ProfessionType.Caster:
                return _STRINGDATA_.GetData(403).pString;
            case ProfessionType.Priest:
                return _STRINGDATA_.GetData(404).pString;
            case ProfessionType.Pope:
                return _STRINGDATA_.GetData(405).pString;
            case ProfessionType.Archer:
                return _STRINGDATA_.GetData(406).pString;
            default:
                return _STRINGDATA_.GetData(401).pString;
        }
    }

    /// <summary>
    /// 获得卓越属性名称.
    /// </summary>
    public string GetExceedAbilityName() {
        // String ids 487 to 490 follow ExceedType values 1 to 4; None yields an empty name.
        switch (eExceedType) {
            case ExceedType.Crit:
                return _STRINGDATA_.GetString(487);
            case ExceedType.CritHurt:
                return _STRINGDATA_.GetString(488);
            case ExceedType.Resist:
                return _STRINGDATA_.GetString(489);
            case ExceedType.Hurt:
                return _STRINGDATA_.GetString(490);
            default:
                break;
        }   //switch

        return "";
    }

    /*工具函数*/
    /// <summary>
    /// 【专用魔装】获取对应英灵的专用魔装信息
    /// </summary>
    public static _EQUIPDATA_ GetExclusiveEquip(uint uHEroID) {
        // Linear scan over all equipment returning the first match in list order; hero id 0 never
        // matches because exclusive rows need a nonzero hero.
        _EQUIPDATA_[] equips = _GAMEDATA_<uint, _EQUIPDATA_>.GetDataList().ToArray();
        for (int i = 0; i < equips.Length; i++) {
            if (equips[i].uExclusiveHero != 0 && equips[i].uExclusiveHero == uHEroID)
                return equips[i];
        }

        return null;
    }   //GetExclusiveEquip()

    /*导出字段*/
    public string pName = GetString("name");
    public string pAtlas = GetString("atlas");
    public string pFaceAtlas = GetString("faceatlas");
    public string pSprite = GetString("sprite");
    public string pPics = GetString("pics");
    public string[] stMainEffects = GetStringToArray("main_effect_", 3);
    public string[] stViceEffects = GetStringToArray("vice_effect_", 3);
    /// <summary>
    /// 专用英灵，对应专用宝具。
    /// （目前只有主角，表E1表中的ID,是服务器中的具体ID，创建时一起传过来.）
    /// </summary>
    public uint uExclusiveHero = GetUInt("exclusive_hero");
    /// <summary>
    /// 装备激活的技能ID
    /// </summary>
    public uint uEquipSkill = GetUInt("equip_skill");
    /// <summary>
    /// 默认1阶
    /// </summary>
    public byte cInitRank = GetByte("init_rank");
    /// <summary>
    /// Read here and used nowhere in this class; GetEquipSpriteName does not clamp to it.
    /// </summary>
    public byte cMaxRank = GetByte("max_rank");
    /// <summary>
    /// 职业类型
    /// </summary>
    public ProfessionType eProfessionType = (ProfessionType)GetByte("job_for");
    /// <summary>
    /// 成长类型
    /// </summary>
    public byte cGrowUpFormula = GetByte("grow_up_formula");
    /// <summary>
    /// 普通攻击技能ID(混合技能)
    /// </summary>
    public uint uNormalAttack = GetUInt("normal_attack");
    /// <summary>
    /// 物攻
    /// </summary>
    public float fATK = GetFloat("atk", 1);
    /// <summary>
    /// 物攻成长系数
    /// </summary>
    public float fATKRate = GetFloat("atkrate", 1);
    /// <summary>
    /// 防御
    /// </summary>
    public float fDEF = GetFloat("def", 1);
    /// <summary>
    /// 防御成长系数
    /// </summary>
    public float fDEFRate = GetFloat("defrate", 1);
    /// <summary>
    /// 攻击目标数量
    /// </summary>
    public int iHitTime = GetInt("hit_time");
    /// <summary>
    /// 攻击速度(蓝条每秒增长)
    /// </summary>
    public float fAttackSpeed = GetFloat("attack_speed", 1);
    /// <summary>
    /// 初次暴击率
    /// </summary>
    public float fCritInitial = GetFloat("crit_initial");
    /// <summary>
    /// 增加的暴击率
    /// </summary>
    public float fCritAdd = GetFloat("crit_add");
    /// <summary>
    /// 最终暴击率
    /// </summary>
    public float fCritFinally = GetFloat("crit_finally");
    /// <summary>
    /// 初次暴击伤害
    /// </summary>
    public float fCritHurtInitial = GetFloat("crit_hurt_initial");
    /// <summary>
    /// 增加的暴击伤害
    /// </summary>
    public float fCritHurtAdd = GetFloat("crit_hurt_add");
    /// <summary>
    /// 最终暴击伤害
    /// </summary>
    public float fCritHurtFinally = GetFloat("crit_hurt_finally");
    /// <summary>
    /// 初次减伤率
    /// </summary>
    public float fResistInitial = GetFloat("resist_initial");
    /// <summary>
    /// 增加的减伤率
    /// </summary>
    public float fResistAdd = GetFloat("resist_add");
    /// <summary>
    /// 最终减伤率
    /// </summary>
    public float fResistFinally = GetFloat("resist_finally");
    /// <summary>
    /// 初次增伤
    /// </summary>
    public float fHurtInitial = GetFloat("hurt_initial");
    /// <summary>
    /// 增加的增伤
    /// </summary>
    public float fHurtAdd = GetFloat("hurt_add");
    /// <summary>
    /// 最终增伤
    /// </summary>
    public float fHurtFinally = GetFloat("hurt_finally");
    /// <summary>
    /// 最小攻击距离
    /// </summary>
    public int iMinAttackDis = GetInt("min_attack_distance");
    /// <summary>
    /// 封印标识
    /// </summary>
    public bool cCanSeal = GetByte("seal") > 0;
    /// <summary>
    /// 攻击卓越
    /// </summary>
    public int nExceedATK = GetInt("exceed_atk");
    /// <summary>
    /// 生命卓越
    /// </summary>
    public int nExceedDef = GetInt("exceed_def");
    /// <summary>
    /// 卓越属性
    /// </summary>
    public ExceedType eExceedType = (ExceedType)GetByte("exceed_type");
    /// <summary>
    /// 卓越增幅
    /// </summary>
    public float fExceedAdd = GetFloat("exceed_add");
    /// <summary>
    /// 攻击范围
    /// </summary>
    public int iAttackRange = GetInt("attack_range");
    /// <summary>
    /// 初始蓝条
    /// </summary>
    public int iEnergy = GetInt("energy");
    /// <summary>
    /// 换装CD
    /// </summary>
    public float fChangeEquipCD = GetFloat("change_equip_cd");
    /// <summary>
    /// 不可被打断
    /// </summary>
    public bool cNotInterruptAtk = GetByte("not_interrupted_attack") > 0;
    /// <summary>
    /// 被动技能ID1
    /// </summary>
    public uint uPassiveSkill1 = GetUInt("passive_skill_1");
    /// <summary>
    /// 被动技能ID2
    /// </summary>
    public uint uPassiveSkill2 = GetUInt("passive_skill_2");
    /// <summary>
    /// 魔装说明
    /// </summary>
    public string pComment = GetString("comment");
}
}
