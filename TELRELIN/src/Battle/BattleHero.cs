/*
 * Holds one combatant's battle state, either a player hero built from DB hero, equipment and tech
 * records or a monster built from table data at a chosen difficulty, and computes its stats,
 * healing, buffs, movement and damage. A hero is built with the first full constructor followed by
 * SetBattleHero, and a monster with the second constructor followed by SetBattleMonster. Both
 * setups fill HP, attack, defence and skills, and the monster path also builds AIs, monster skills
 * and passive skills. In a hit, GetSkillHurt runs on the attacker: it takes GetTotalAtk, asks the
 * target's GetLessenHurt for the reduced damage without crit, then rolls crit itself. Buffs live
 * in one dictionary keyed by effect byte, shared by AddBuff, ClearBuff, CanAction, the stat
 * getters and the network copy made by CreateSendHero and read back by SetForClient.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace TELRELIN.Battle
{
    /// <summary>
    /// 对战英雄
    /// </summary>
    public class BattleHero
    {
        /// <summary>
        /// The action the hero is carrying out. It is a byte enum so CreateSendHero can send it as
        /// cHeroActType and SetForClient can cast the byte back. AddBuff and ResetAction set it
        /// back to None.
        /// </summary>
        public enum ActType : byte
        {
            None = 0,
            UseSkillToHero = 1,
            UseSkillToPos = 2,
            Move = 3,
            Aria = 4,
        }

        /// <summary>
        /// Eight compass directions plus None. N to S count up from 0 to 4, SW, W and NW continue
        /// upward from -3 to -1, and None is -5, so the values are not one contiguous range.
        /// </summary>
        public enum Directions
        {
            N = 0,
            NE = N + 1,
            E = NE + 1,
            SE = E + 1,
            S = SE + 1,
            SW = -3,
            W = SW + 1,
            NW = W + 1,
            None = -5
        }

        /// <summary>
        /// Selects which BattleSkill GetSkill returns. m_eSkillType holds the kind currently in
        /// use, and AddBuff checks it so that silence never cancels a normal attack.
        /// </summary>
        public enum SkillType : byte
        {
            None = 0,
            // 普通攻击
            NormalAttack = 1,
            // 英雄技能
            HeroSkill = 2,
            // 装备技能
            EquipSkill = 3,
            // 怪物技能
            MonsterSkill = 4
        }

        // 英雄id
        public ushort m_lHeroID;

        // 是否是队长(打宝藏副本代表0或1)
        public bool m_IsLeader = false;

        // 玩家昵称
        public string m_PlayerName = "";

        // 左边的英雄
        public bool m_bLeft;

        // 英雄静态XML数据
        public _HERODATA_ m_XmlHeroData = null;

        // 装备静态XML数据
        public _EQUIPDATA_ m_XmlEquipData = null;

        // 怪物静态XML数据
        public _MONSTERDATA_ m_XmlMonsterData = null;

        // 是否是boss (只有怪物才有用) 
        public bool m_bBoss = false;

        // 怪物难度(只有怪物才有用)
        public byte m_cMapDifficulty = 0;

        // DB数据
        public DB_HERO_DATA m_DBHeroData = new DB_HERO_DATA();
        /// <summary>
        /// Equipment records. m_EquipIndex picks the record used for element, attack, defence and
        /// skills, while GetEquipSetData reads slots 0 and 1. The default empty array makes
        /// SetBattleHero fail.
        /// </summary>
        public DB_EQUIP_DATA[] m_DBEquipDatas = new DB_EQUIP_DATA[0];
        /// <summary>
        /// Tech records that SetBattleHero reads once to scale base attack and defence. They are
        /// not read again after setup.
        /// </summary>
        public List<DB_TECH_DATA> m_DbTechDataList = new List<DB_TECH_DATA>();

        // 战斗时机器人所放的英雄在身上装备列表中的下标
        public int m_EquipIndex = 0;

        // 属性类型
        public DB_EQUIP_DATA.ELEMENT_TYPE m_ElementType = DB_EQUIP_DATA.ELEMENT_TYPE.NONE;

        // 英雄大小
        public int m_iSize = 0;

        // 移动速度
        public int m_iMoveSpeed = 0;

        // 最大Hp
        public int m_iMaxHP = 0;

        // Hp
        public int m_iHP = 0;

        // 防御
        int m_iDEF = 0;
        /// <summary>
        /// Base defence without equipment. SetBattleHero scales it by tech and ContinuousWinAddHero
        /// raises it. For heroes GetTotalDef reads this field plus the selected equipment's
        /// defence, while m_iDEF is read there only for monsters.
        /// </summary>
        int m_OriginDEF = 0;

        // 攻击
        int m_iATK = 0;
        /// <summary>
        /// Base attack without equipment, kept in step with m_iATK during tech scaling. For heroes
        /// GetTotalAtk rebuilds attack from this field plus the selected equipment's attack. m_iATK
        /// is read there only for monsters.
        /// </summary>
        int m_OriginATK = 0;

        // 坐标
        public fVector2 m_vPos = new fVector2(0, 0);

        // 普通攻击
        public BattleSkill m_NormalAttack = new BattleSkill();
        // 英雄技能
        public BattleSkill m_HeroSkill = new BattleSkill();
        // 装备技能
        public BattleSkill m_EquipSkill = new BattleSkill();

        // AI
        public List<BattleAI> m_MonsterAIs = new List<BattleAI>();

        // 怪物技能
        public Dictionary<uint, BattleSkill> m_MonsterSkills = new Dictionary<uint, BattleSkill>();
        /// <summary>
        /// The key GetSkill uses to fetch a monster skill from m_MonsterSkills when asked for
        /// SkillType.MonsterSkill. An unknown key makes GetSkill return null.
        /// </summary>
        public uint m_uMonsterSkillType;


        // 英雄动作
        public ActType eHeroActType = ActType.None;

        // 起始的坐标
        public fVector2 m_StartPos = new fVector2(0, 0);

        // 目标坐标
        public fVector2 m_TargetPos = null;
        /// <summary>
        /// Set back to true by ResetAction along with the other movement fields.
        /// </summary>
        public bool m_bIsRealTargetPos = true;

        /// <summary>
        /// Set back to false by ResetAction.
        /// </summary>
        public bool m_CreateMoveSend = false;

        public long m_LastCheckTargetsTime = 0;

        // 移动箭头
        public bool m_MoveArrow = false;
        // 英雄移动到目标所需时间
        public float m_ShouldMoveTime = 0;
        // 英雄移动所用总时间
        public float m_TotalMoveTime = 0;

        // 目标英雄
        public long m_NormalAttackTargetID = 0;
        /// <summary>
        /// The target hero ID, sent by CreateSendHero, overwritten by SetForClient and cleared to 0
        /// by ResetAction.
        /// </summary>
        public long m_TargetHeroID = 0;
        public float m_fDistanceToTarget = 0f;

        // 英雄朝向
        public bool m_bDirectLeft = false;

        /// <summary>
        /// The kind of skill in progress. ResetAction sets it back to None, and AddBuff compares it
        /// with NormalAttack when silence lands.
        /// </summary>
        public SkillType m_eSkillType = SkillType.None;

        // 预攻击
        public long m_lPreHitKey = 0;
        /// <summary>
        /// SetRevive replaces this with a new instance.
        /// </summary>
        public PreDoThing m_PreDoThing = new PreDoThing();

        /// <summary>
        /// Set only by the monster constructor. Nearly every method branches on it: stat totals,
        /// damage lookups, send data and the explode hit.
        /// </summary>
        public bool m_bIsMonster = false;

        // 英雄buff
        public Dictionary<byte, BattleBuff> m_BattleBuffs = new Dictionary<byte, BattleBuff>();

        // 是否是机仆英雄(是的话要算入机仆被打次数)
        public int m_iHitCount = 0;

        // 是否空中漂浮
        public bool m_OnDragFlying = false;
        //已复活次数
        public int iCanUseReviveCount = 0;
        /// <summary>
        /// The fraction of HP a revive restores. It starts at 1.0 and is overwritten by the last
        /// Revive passive (iValue2 / 100) or by the last revive monster skill (fValue_2 or fValue_6
        /// divided by 100).
        /// </summary>
        public float fRevivePct = 1.0f;
        /// <summary>
        /// Revives used so far. GetSkillHurt raises it by one when the target is at 0 HP or less
        /// and this count is still below iCanUseReviveCount.
        /// </summary>
        public int iUseReviveCount = 0;
        // 战斗被动
        public PassiveEffect m_PassiveEffect = new PassiveEffect();
        /// <summary>
        /// IDs of passives already handed to SetPassiveEffect, so that AddPassiveSkill ignores a
        /// repeated ID.
        /// </summary>
        private List<uint> m_PassiveSkills = new List<uint>();

        /// <summary>
        /// Cleared by SetRevive.
        /// </summary>
        public bool m_bIsSetExplode = false;

        // 所在格子 x, y坐标
        public int tileX = -1;
        public int tileY = -1;

        /// <summary>
        /// Leaves every field at its default. No stats, skills or equipment are loaded until one of
        /// the Set methods fills them.
        /// </summary>
        public BattleHero()
        {
        }

        // 构造英雄
        public BattleHero(DB_HERO_DATA aDBHero, DB_EQUIP_DATA[] aDBEquips, List<DB_TECH_DATA> dbTechDataList, string playerName, bool bLeft, int equipIndex = 0)
        {
            // This constructor only stores the records. Stats and skills stay at their defaults
            // until SetBattleHero runs, so that call must follow before the hero fights.
            m_EquipIndex = equipIndex;
            m_DBHeroData = aDBHero;
            m_DBEquipDatas = aDBEquips;
            m_DbTechDataList = dbTechDataList;
            m_PlayerName = playerName;
            m_bLeft = bLeft;
            // The facing starts opposite to the side, so a left-side hero faces right and a
            // right-side hero faces left.
            m_bDirectLeft = !bLeft;
            m_bIsMonster = false;
        }

        /// <summary>
        /// Stores the monster table entry, difficulty and boss flag. HP, attack, defence, AIs and
        /// skills are loaded only when SetBattleMonster runs afterwards.
        /// </summary>
        public BattleHero(_MONSTERDATA_ aMonsterData, byte cMapDifficulty, bool bLeft, bool bBoss)
        {
            m_XmlMonsterData = aMonsterData;
            m_cMapDifficulty = cMapDifficulty;
            m_bBoss = bBoss;
            m_bLeft = bLeft;
            m_bDirectLeft = !bLeft;
            m_bIsMonster = true;
        }

        // 设置战斗英雄
        public bool SetBattleHero()
        {
            // The assignment inside the test caches the hero table entry. A missing entry returns
            // false before any stat is set, so the hero keeps its default zero stats.
            if ((m_XmlHeroData = m_DBHeroData.HeroData) == null)
                return false;
            // An empty equipment array fails here. For a non-empty array, m_EquipIndex must lie
            // inside it, because the next lines index it directly.
            if (m_DBEquipDatas.Length == 0)
                return false;
            if ((m_XmlEquipData = m_DBEquipDatas[m_EquipIndex].EquipData) == null)
                return false;
            // The element comes from the selected equipment's element byte, cast to the shared
            // element enum.
            m_ElementType = (DB_EQUIP_DATA.ELEMENT_TYPE)m_DBEquipDatas[m_EquipIndex].cElement;

            // Size and move speed come from the hero table, not from the DB record.
            m_iSize = m_XmlHeroData.iSize;
            m_iMoveSpeed = m_XmlHeroData.iMoveSpeed;

            // HP starts full. Max HP is the DB value cast to int.
            m_iMaxHP = (int)m_DBHeroData.nHP;
            m_iHP = m_iMaxHP;
            
            // Current and base values start equal. Tech scales both in the loop below, and only
            // the current value later receives the equipment bonus.
            m_OriginDEF = m_iDEF = (int)m_DBHeroData.nDefense;
            m_OriginATK = m_iATK = (int)m_DBHeroData.nAttack;
            foreach (var tech in m_DbTechDataList)
            {
                // Tech rows are keyed as 100 plus the tech level. Rows that are closed, or whose
                // effect text does not parse as a float, are skipped.
                _Tech_ tTech = _GAMEDATA_<uint, _Tech_>.GetData(100 + (uint)tech.cLevel);
                if (tTech == null || !tTech.bOpen)
                    continue;
                float fPara;
                if (!float.TryParse(tTech.pEffect, out fPara))
                    continue;
                // The tech ID is cast to byte before the enum cast, so only its low byte picks the
                // tech type.
                switch ((_Tech_.TechType)(byte)tech.uTechID)
                {
                    case _Tech_.TechType.ATK:
                       // The tech bonus multiplies the current and the base attack alike.
                       // Equipment attack is added only after this loop, so tech never scales it.
                       // Example: base 100 with fPara 0.1 gives 110, and equipment +20 then gives
                       // 130.
                       m_iATK = (int)Math.Round(m_iATK * (fPara + 1.0f));
                       m_OriginATK = (int)Math.Round(m_OriginATK * (fPara + 1.0f));
                        break;
                    // Defence tech follows the same rule as attack tech: both the current and the
                    // base defence are multiplied by 1 + fPara and rounded to the nearest integer.
                    case _Tech_.TechType.DEF:
                        m_iDEF = (int)Math.Round(m_iDEF * (fPara + 1.0f));
                        m_OriginDEF = (int)Math.Round(m_OriginDEF * (fPara + 1.0f));
                        break;
                }
            }
            // Equipment stats are added after the tech multipliers, so they stay flat.
            m_iDEF += m_DBEquipDatas[m_EquipIndex].nDefense;
            // Attack gets the same flat equipment bonus. Example: base 100 with equipment +20
            // gives current 120 while the base stays 100.
            m_iATK += m_DBEquipDatas[m_EquipIndex].nAttack;
            // The normal-attack reach is the hero's size plus the weapon's attack range.
            m_NormalAttack.SetBattleSkill(this, m_XmlEquipData.uNormalAttack, -1, m_DBHeroData.rank
                , m_XmlEquipData.iMinAttackDis, m_XmlHeroData.iSize + m_XmlEquipData.iAttackRange, m_XmlEquipData.iHitTime, m_XmlEquipData.fAttackSpeed);
            // The hero skill and the equipment skill pass zeros where the normal attack passes the
            // minimum distance, reach, hit time and attack speed, and they pass -2 and -3 where
            // the normal attack passes -1.
            m_HeroSkill.SetBattleSkill(this, m_XmlHeroData.uHeroSkill, -2, m_DBHeroData.rank, 0, 0, 0, 0);
            m_EquipSkill.SetBattleSkill(this, m_XmlEquipData.uEquipSkill, -3, m_DBHeroData.rank, 0, 0, 0, 0);

            return true;
        }

        // 设置战斗怪物
        public bool SetBattleMonster()
        {
            // The difficulty byte indexes the per-difficulty monster array. An index past its end
            // fails the setup.
            if (m_XmlMonsterData == null || m_XmlMonsterData.aMonsterData.Length <= m_cMapDifficulty)
                return false;
            // The difficulty entry supplies the element, HP, attack, defence, normal attack
            // values, AI IDs and passive buff IDs used below.
            MonsterData tMonster = m_XmlMonsterData.aMonsterData[m_cMapDifficulty];

            m_ElementType = (DB_EQUIP_DATA.ELEMENT_TYPE)tMonster.m_AttributesType;

            m_iSize = m_XmlMonsterData.iSize;
            m_iMoveSpeed = m_XmlMonsterData.iMoveSpeed;

            m_iMaxHP = tMonster.m_Hp;
            m_iHP = m_iMaxHP;

            // Monsters set only the current attack and defence. The base fields stay 0, since
            // GetTotalAtk and GetTotalDef read these current values for monsters.
            m_iDEF = tMonster.m_Def;
            m_iATK = tMonster.m_Atk;

            // The monster normal attack uses rank 1 and the same reach rule as heroes, size plus
            // attack range.
            m_NormalAttack.SetBattleSkill(this, tMonster.m_NormalAttack, -1, 1, tMonster.m_MinAttackDis, m_iSize + tMonster.m_AttackRange, tMonster.m_HitTime, tMonster.m_AttackSpeed);
            // AI         
            List<uint> tMonsterSkillIDs = new List<uint>();
            // Each AI ID is looked up in the table, and IDs with no row are skipped. Skill IDs are
            // collected in first-seen order across all AIs.
            foreach (uint id in tMonster.m_AIs)
            {
                _AIDATA_ tMonsterAI = _GAMEDATA_<uint, _AIDATA_>.GetData(id);
                if (tMonsterAI == null)
                {
                    continue;
                }
                // AI entries that neither act nor list any skills are dropped.
                if (tMonsterAI.eActType == _AIDATA_.ActType.None && tMonsterAI.uActSkills.Length == 0)
                {
                    continue;
                }

                // Each kept AI is bound to this monster and added in table order.
                BattleAI tAI = new BattleAI();
                tAI.SetBattleAI(tMonsterAI, this);
                m_MonsterAIs.Add(tAI);

                // Only Use_Skill AIs add skill IDs. AIs with other act types stay in m_MonsterAIs
                // but add no skill entry.
                if (tMonsterAI.eActType == _AIDATA_.ActType.Use_Skill)
                {
                    foreach (uint aSkill in tMonsterAI.uActSkills)
                    {
                        // Skill IDs are deduplicated here so that Dictionary.Add below cannot
                        // throw on a repeated key.
                        if (tMonsterSkillIDs.Exists(r => r == aSkill))
                        {
                            continue;
                        }
                        tMonsterSkillIDs.Add(aSkill);
                    }
                }
            }

            // Monster Skill
            foreach (uint skillId in tMonsterSkillIDs)
            {
                BattleSkill tMSkill = new BattleSkill();
                // A skill ID with no table row gets no entry in m_MonsterSkills, so GetSkill later
                // returns null for it.
                _SKILLDATA_ tSkillData = _GAMEDATA_<uint, _SKILLDATA_>.GetData(skillId);
                if (tSkillData == null)
                    continue;
                // The skill level is derived from the ID relative to its group. Example: id 10203
                // with group 10200 gives 3 + 1 = level 4.
                uint skillLv = skillId % tSkillData.uSkillGroup + 1;
                // The skill group goes where heroes pass the table skill ID, the full ID goes
                // where heroes pass -1, -2 or -3, and the derived level is cast to byte.
                tMSkill.SetBattleSkill(this, tSkillData.uSkillGroup, (int)skillId, (byte)skillLv, 0, 0, 0, 0);
                if (tMSkill.eBuff_1 == _SKILLDATA_.Effect.Revive)
                {
                    // The revive count keeps the largest value seen across skills, but the revive
                    // percentage is taken from whichever revive skill is processed last.
                    if ((int) tMSkill.fValue_1 > iCanUseReviveCount)
                        iCanUseReviveCount = (int) tMSkill.fValue_1;
                    fRevivePct = tMSkill.fValue_2/100.0f;
                    // Revive skills are marked interruptible.
                    tMSkill.cCanInterrupt = true;
                }
                // The second buff slot is checked the same way using fValue_5 and fValue_6. A
                // skill with revive in both slots therefore takes its percentage from the second
                // slot.
                if (tMSkill.eBuff_2 == _SKILLDATA_.Effect.Revive)
                {
                    if ((int)tMSkill.fValue_5 > iCanUseReviveCount)
                        iCanUseReviveCount = (int)tMSkill.fValue_5;
                    fRevivePct = tMSkill.fValue_6 / 100.0f;
                    tMSkill.cCanInterrupt = true;
                }
                // Monster skills are keyed by their full skill ID, which m_uMonsterSkillType must
                // match for GetSkill to find them.
                m_MonsterSkills.Add(skillId, tMSkill);
            }
            // Passive Skill
            foreach (var skill in tMonster.m_Buffs)
            {
                // Passives are added after the element is set, so element-restricted passives
                // compare against this monster's element. Missing rows arrive as null and
                // AddPassiveSkill ignores them.
                AddPassiveSkill(_GAMEDATA_<uint, _PASSIVESKILLDATA_>.GetData(skill));
            }

            return true;
        }

        // 设置当前英雄套装技能
        public _EQUIPSETDATA_ GetEquipSetData()
        {
            // A set bonus needs both of the first two equipment slots filled.
            if (m_DBEquipDatas.Length < 2 || m_DBEquipDatas[0] == null || m_DBEquipDatas[1] == null)
                return null;
            // Both equipment IDs and both element bytes decide the set data, and the lookup result
            // is returned unchanged.
            _EQUIPSETDATA_ tEquipSetData = _EQUIPSETDATA_.CheckCanGetEquipSetBuff(m_DBEquipDatas[0].uEquipID, m_DBEquipDatas[1].uEquipID, m_DBEquipDatas[0].cElement, m_DBEquipDatas[1].cElement);
            return tEquipSetData;
        }

        //成就的被动技能实现
        public void RedoubleHero(float hp, float atk, float def)
        {
            // The bonuses are fractions and truncate toward zero, and HP is refilled to the new
            // maximum.
            m_iMaxHP += (int)(m_iMaxHP * hp);
            // This raises m_iATK and m_iDEF, which GetTotalAtk and GetTotalDef read only for
            // monsters. Example: max HP 1000 with hp 0.25 becomes 1250, and HP is set to 1250.
            m_iATK += (int)(m_iATK * atk);
            m_iDEF += (int)(m_iDEF * def);
            m_iHP = m_iMaxHP;
        }
        //波次增加的血量
        public int AddAllHp()
        {
            // The all-heal values are the mode-1 totals from WaveAddHp passives. When both are
            // zero there is no heal and 0 is returned. Example: max HP 2000 with scale 0.1 and
            // value 50 heals 250.
            if (m_PassiveEffect.m_WaveAddAllHpScale != 0 || m_PassiveEffect.m_WaveAddAllHpValue != 0)
            {
                int addHp = 0;
                addHp = (int)Math.Round(m_iMaxHP * m_PassiveEffect.m_WaveAddAllHpScale) + m_PassiveEffect.m_WaveAddAllHpValue;
                // Healing is capped at max HP, but the returned value is the uncapped heal amount.
                m_iHP = m_iHP + addHp > m_iMaxHP ? m_iMaxHP : m_iHP + addHp;
                return addHp;
            }
            return 0;
        }
        /// <summary>
        /// Works like AddAllHp but uses the mode-0 self-heal totals. The heal is capped at max HP,
        /// and the uncapped amount is returned.
        /// </summary>
        public int AddSelfHp()
        {
            if (m_PassiveEffect.m_WaveAddSelfHpScale != 0 || m_PassiveEffect.m_WaveAddSelfHpValue != 0)
            {
                int addHp = 0;
                addHp = (int) Math.Round(m_iMaxHP*m_PassiveEffect.m_WaveAddSelfHpScale) +
                        m_PassiveEffect.m_WaveAddSelfHpValue;
                m_iHP = m_iHP + addHp > m_iMaxHP ? m_iMaxHP : m_iHP + addHp;
                return addHp;
            }
            return 0;
        }
        /// <summary>
        /// Applies the same heal, cap and return rule as AddAllHp. It returns 0 without changing HP
        /// when both arguments are zero.
        /// </summary>
        public int AddLowHp(float fWaveAddLowHpScale, int iWaveAddLowHpValue)
        {
            if (fWaveAddLowHpScale != 0 || iWaveAddLowHpValue != 0)
            {
                int addHp = 0;
                // The scale and flat value come from the caller rather than from this hero's
                // passives.
                addHp = (int)Math.Round((double)(m_iMaxHP * fWaveAddLowHpScale))+ iWaveAddLowHpValue;
                m_iHP = m_iHP + addHp > m_iMaxHP ? m_iMaxHP : m_iHP + addHp;
                return addHp;
            }
            return 0;
        }
        //连续热战增加属性
        public void ContinuousWinAddHero(int hp, float perHP, int atk, float perATK, int def,
            float perDEF)
        {
            // The flat bonus is applied first, then the percent bonus on the sum. Example: 1000 +
            // 100 at 10% gives 1210. Attack and defence change only their base values.
            m_iMaxHP += hp;
            if (perHP != 0)
                m_iMaxHP += (int)Math.Round(m_iMaxHP * (perHP / 100));
            m_OriginATK += atk;
            if (perATK != 0)
                m_OriginATK += (int)Math.Round(m_OriginATK * (perATK / 100));
            m_OriginDEF += def;
            if (perDEF != 0)
                m_OriginDEF += (int)Math.Round(m_OriginDEF* (perDEF / 100));
            // HP is refilled to the new maximum after the flat and percent HP bonuses.
            m_iHP = m_iMaxHP;
        }
        //连续热战增加伤害加成
        private float fPVPCrit = 0.0f;//暴击
        /// <summary>
        /// These win-streak totals feed the rolls in GetLessenHurt and GetSkillHurt, always read
        /// from the hero whose method runs. fPVPCrit and fPVPResist are fractions that are scaled
        /// by 1000 for the rolls. fPVPCritHurt adds to the crit multiplier, and nResistNum adds to
        /// the flat resist reduction.
        /// </summary>
        private float fPVPCritHurt = 0.0f;//暴击伤害
        private float fPVPResist = 0.0f;//减伤概率
        private int nResistNum = 0;//减少伤害
        /// <summary>
        /// Each call adds to the running totals, and nothing in this class resets them, including
        /// SetRevive.
        /// </summary>
        public void ContinuousWinAddHurt(float crit, float critHurt,float preCritHurt,
            float resist, int resistNum)
        {
            fPVPCrit += crit;
            fPVPCritHurt += critHurt ;
            // The percent crit-damage bonus applies to the accumulated total, including earlier
            // wins.
            if (preCritHurt != 0)
                fPVPCritHurt += (float)Math.Round(fPVPCritHurt*(preCritHurt/100));
            fPVPResist += resist;
            nResistNum += resistNum;
        }

        // 建立战斗数据
        public BattleSendHero CreateSendHero()
        {
            // Any exception while building yields null, so callers must handle a null result.
            try
            {
                // Builds the network snapshot that SetForClient reads back on the receiving side.
                BattleSendHero tBattleSendHero = new BattleSendHero();

                tBattleSendHero.lPlayerName = m_PlayerName;
                tBattleSendHero.lHeroID = m_lHeroID;
                // Monsters send their table ID and an empty hero and equipment payload. Heroes
                // send their DB data.
                tBattleSendHero.uMonsterXID = m_bIsMonster ? m_XmlMonsterData.id : 0;
                tBattleSendHero.bIsBoss = m_bIsMonster ? m_bBoss : false; //boss标识
                tBattleSendHero.vPos = m_vPos.Clone();

                tBattleSendHero.bLeft = m_bLeft;
                tBattleSendHero.cHeroActType = (byte)eHeroActType;
                tBattleSendHero.lTargetHeroID = m_TargetHeroID;
                // A missing target position is sent as (0,0); SetForClient reads (0,0) back as no
                // target.
                tBattleSendHero.vTarPos = (m_TargetPos != null) ? m_TargetPos.Clone() : new fVector2(0, 0);
                tBattleSendHero.iMaxHP = m_iMaxHP;
                tBattleSendHero.iHP = m_iHP;
                tBattleSendHero.bDirectLeft = m_bDirectLeft;
                tBattleSendHero.aDBHero = m_bIsMonster ? new DB_HERO_DATA() : m_DBHeroData;
                tBattleSendHero.aDBEquips = m_bIsMonster ? new DB_EQUIP_DATA[0] : m_DBEquipDatas;

                List<BattleSendBuff> tBattleSendBuffLst = new List<BattleSendBuff>();
                // Null buff entries are skipped. Each remaining buff is copied field by field
                // under its dictionary key, with its enums sent as bytes.
                foreach (KeyValuePair<byte, BattleBuff> aBattleBuff in m_BattleBuffs)
                {
                    if (aBattleBuff.Value == null)
                        continue;
                    BattleSendBuff tBattleSendBuff = new BattleSendBuff();
                    tBattleSendBuff.cKey = aBattleBuff.Key;
                    tBattleSendBuff.eEffect = (byte)aBattleBuff.Value.eEffect;
                    tBattleSendBuff.eBuffType = (byte)aBattleBuff.Value.eBuffType;
                    tBattleSendBuff.fContinueTime = aBattleBuff.Value.fContinueTime;
                    tBattleSendBuff.iEffectAdd = aBattleBuff.Value.iEffectAdd;
                    tBattleSendBuff.fEffectScale = aBattleBuff.Value.fEffectScale;
                    tBattleSendBuff.fEffectProbability = aBattleBuff.Value.fEffectProbability;
                    tBattleSendBuff.eClearBuffType = (byte)aBattleBuff.Value.eClearBuffType;
                    tBattleSendBuff.iEffectTotal = aBattleBuff.Value.iEffectTotal;
                    tBattleSendBuff.fTriggerTime = aBattleBuff.Value.fTriggerTime;
                    tBattleSendBuff.fTimeLeft = aBattleBuff.Value.fTimeLeft;
                    tBattleSendBuff.vFirstPos = aBattleBuff.Value.vFirstPos.Clone();
                    tBattleSendBuff.moveX = aBattleBuff.Value.moveX;
                    tBattleSendBuff.moveY = aBattleBuff.Value.moveY;
                    tBattleSendBuffLst.Add(tBattleSendBuff);
                }
                // When there are no buffs, the buff array is left unset.
                if (tBattleSendBuffLst.Count != 0)
                    tBattleSendHero.aBattleSendBuffs = tBattleSendBuffLst.ToArray();

                // The passive effect state is sent as its own object, and SetForClient hands it
                // back to SetPassiveEffect.
                tBattleSendHero.cBattleSendPassive = m_PassiveEffect.CreateBattleSendPassive();

                return tBattleSendHero;
            }
            catch
            {
                return null;
            }
        }

        // 设置客户端英雄战斗动作
        public void SetForClient(ushort lHeroID,
                                fVector2 vPos,
                                byte cHeroActType,
                                long lTargetHeroID,
                                fVector2 vTarPos,
                                int iMaxHP,
                                int iHP,
                                bool bDirectLeft,
                                BattleSendBuff[] aBattleSendBuffs,
                                BattleSendPassive cBattleSendPassive)
        {
            // Applies a snapshot from CreateSendHero. Max HP and HP are overwritten directly
            // rather than recomputed, and aBattleSendBuffs must not be null because the buff loop
            // enumerates it.
            m_lHeroID = lHeroID;
            m_vPos = vPos.Clone();
            eHeroActType = (ActType)cHeroActType;
            m_TargetHeroID = lTargetHeroID;
            // A (0,0) target is treated as no target, which mirrors CreateSendHero.
            m_TargetPos = vTarPos.IsEqual(new fVector2(0, 0)) ? null : vTarPos.Clone();
            m_iMaxHP = iMaxHP;
            m_iHP = iHP;
            m_bDirectLeft = bDirectLeft;

            // Received buffs overwrite entries with the same key. Other existing buffs are kept.
            foreach (BattleSendBuff tBattleSendBuff in aBattleSendBuffs)
            {
                if (tBattleSendBuff == null)
                    continue;
                // A new buff object is built for each received entry, so the dictionary never
                // holds the received objects themselves.
                BattleBuff aBattleBuff = new BattleBuff();
                aBattleBuff.eEffect = (_SKILLDATA_.Effect)tBattleSendBuff.eEffect;
                aBattleBuff.eBuffType = (BattleBuff.ClearBuffType)tBattleSendBuff.eBuffType;
                aBattleBuff.fContinueTime = tBattleSendBuff.fContinueTime;
                aBattleBuff.iEffectAdd = tBattleSendBuff.iEffectAdd;
                aBattleBuff.fEffectScale = tBattleSendBuff.fEffectScale;
                aBattleBuff.fEffectProbability = tBattleSendBuff.fEffectProbability;
                aBattleBuff.eClearBuffType = (BattleBuff.ClearBuffType)tBattleSendBuff.eClearBuffType;
                aBattleBuff.iEffectTotal = tBattleSendBuff.iEffectTotal;
                aBattleBuff.fTriggerTime = tBattleSendBuff.fTriggerTime;
                aBattleBuff.fTimeLeft = tBattleSendBuff.fTimeLeft;
                aBattleBuff.vFirstPos = tBattleSendBuff.vFirstPos.Clone();
                aBattleBuff.moveX = tBattleSendBuff.moveX;
                aBattleBuff.moveY = tBattleSendBuff.moveY;
                m_BattleBuffs[tBattleSendBuff.cKey] = aBattleBuff;
            }

            m_PassiveEffect.SetPassiveEffect(cBattleSendPassive);
        }

        // 是否能动作
        public bool CanAction()
        {
            // Acting is blocked by zero or negative HP or by any of Freeze, Petrifaction, Silence
            // or DontMove. Other control effects, such as Dizzy, are not checked here.
            if (m_iHP <= 0
                || m_BattleBuffs.ContainsKey((byte)_SKILLDATA_.Effect.Freeze)
                || m_BattleBuffs.ContainsKey((byte)_SKILLDATA_.Effect.Petrifaction)
                || m_BattleBuffs.ContainsKey((byte)_SKILLDATA_.Effect.Silence)
                || m_BattleBuffs.ContainsKey((byte)_SKILLDATA_.Effect.DontMove))
            {
                return false;
            }
            return true;
        }

        public byte AddBuff(BattleBuff buff)
        {
            byte rt = 0;
            // An existing Dead buff is never replaced.
            if (buff.eEffect == _SKILLDATA_.Effect.Dead && m_BattleBuffs.ContainsKey((byte)buff.eEffect))
                return rt;

            // Buffs are keyed by effect, so a new buff with the same effect replaces the old one.
            m_BattleBuffs[(byte)buff.eEffect] = buff;

            // The return code is 0 for no interrupt, 1 when a pending skill is cancelled by
            // silence, and 2 for a hard control effect.
            if (buff.eEffect == _SKILLDATA_.Effect.Freeze ||
                buff.eEffect == _SKILLDATA_.Effect.Petrifaction ||
                buff.eEffect == _SKILLDATA_.Effect.Dizzy)
            {
                // A hard control effect drops the current action at once, whatever skill was
                // pending.
                eHeroActType = ActType.None;
                rt = 2;
            }
			else if (buff.eEffect == _SKILLDATA_.Effect.Silence)
            {
				// Silence cancels only a pending non-normal skill. Normal attacks continue.
				if (m_eSkillType != SkillType.NormalAttack  && m_lPreHitKey != 0)
                {
                    eHeroActType = ActType.None;
                    rt = 1;
                }
            }
            return rt;
        }

        public void ClearBuff(BattleBuff.ClearBuffType type)
        {
            // Keys are collected first because removing from the dictionary while enumerating it
            // would throw.
            List<byte> tBuffKeys = new List<byte>();
            // The first loop only reads the dictionary and collects matching keys. Removal happens
            // in the second loop.
            foreach (KeyValuePair<byte, BattleBuff> buff in m_BattleBuffs)
            {
                // All clears only the Buff and DeBuff types. Other buff types survive.
                if (type == BattleBuff.ClearBuffType.All)
                {
                    if (buff.Value.eBuffType == BattleBuff.ClearBuffType.DeBuff || buff.Value.eBuffType == BattleBuff.ClearBuffType.Buff)
                        tBuffKeys.Add(buff.Key);
                }
                else
                {
                    // Any type other than All must match exactly, so each type clears only buffs
                    // of that type.
                    if (buff.Value.eBuffType == type)
                        tBuffKeys.Add(buff.Key);
                }
            }
            foreach (byte buffKey in tBuffKeys)
            {
				m_BattleBuffs.Remove(buffKey);
            }
        }

        //攻击计算
        public int GetTotalAtk(double distance)
        {
            // For heroes, the base attack is rebuilt from the base attack plus the current
            // equipment's attack. The current attack field is used only for monsters.
            int iHurt = m_bIsMonster ? m_iATK : m_OriginATK + m_DBEquipDatas[m_EquipIndex].nAttack;
            //攻击百分比计算
            float attackScale = 1;
            // While scanning the special effects, the flat values of matching effects are summed
            // and their scales are multiplied.
            int iValue = 0;
            // Float division, so a hero at 300 of 1000 HP gives 0.3.
            float hpProportion = (float)m_iHP / (float)m_iMaxHP;

            // Each effect is checked on its own, so several can stack. Example: two matching
            // effects with scales 1.1 and 1.2 give 1.32.
            foreach (PassiveSpecialEffect effect in m_PassiveEffect.m_PassiveSpecialEffect)
            {
                if (effect.cCondition == PassiveSpecialEffect.Type.Hp)
                {
                    if (effect.bIsOver)
                    {
                        // HP conditions are in percent. Example: 50 means the effect applies above
                        // or below half HP.
                        if (hpProportion > effect.iConditionValue / 100f)
                        {
                            attackScale *= effect.fEffectScale;
                            iValue += effect.iEffectValue;
                        }
                    }
                    else
                    {
                        if (hpProportion < effect.iConditionValue / 100f)
                        {
                            attackScale *= effect.fEffectScale;
                            iValue += effect.iEffectValue;
                        }
                    }
                }
                else if (effect.cCondition == PassiveSpecialEffect.Type.Dis)
                {
                    if (effect.bIsOver)
                    {
                        // Distance conditions compare the raw argument. GetSkillHurt and
                        // CreateExplodeHit pass 0, so over-distance effects never match there, and
                        // under-distance effects with a positive threshold always do.
                        if (distance > effect.iConditionValue)
                        {
                            attackScale *= effect.fEffectScale;
                            iValue += effect.iEffectValue;
                        }
                    }
                    else
                    {
                        if (distance < effect.iConditionValue)
                        {
                            attackScale *= effect.fEffectScale;
                            iValue += effect.iEffectValue;
                        }
                    }
                }
            }

            // Percent scales are applied before flat bonuses. Example: 100 × 1.2 + 10 = 130.
            iHurt = (int)Math.Round(iHurt * m_PassiveEffect.m_AddAtkScale * attackScale);
            iHurt = iHurt + m_PassiveEffect.m_AddAtkValue + iValue;
            //圣光增加攻击
            BattleBuff tBuff;
            // Holy light is applied after the passive scale and flat bonuses, so its scale
            // multiplies the passive-adjusted value.
            if (m_BattleBuffs.TryGetValue((byte)_SKILLDATA_.Effect.HolyLight, out tBuff))
            {
                // Buffs with a zero scale add only their flat value.
                if (tBuff.fEffectScale != 0)
                    iHurt = (int)Math.Round(iHurt * tBuff.fEffectScale) + tBuff.iEffectAdd;
                else
                    iHurt = iHurt + tBuff.iEffectAdd;
            }

            // Spriteslow uses the same scale-or-flat rule right after holy light, so both scales
            // compound. Example: 130 with holy light 1.5 gives 195, then Spriteslow 0.5 gives
            // 97.5, which Math.Round's banker's rounding turns into 98.
            if (m_BattleBuffs.TryGetValue((byte)_SKILLDATA_.Effect.Spriteslow, out tBuff))
            {
                if (tBuff.fEffectScale != 0)
                    iHurt = (int)Math.Round(iHurt * tBuff.fEffectScale) + tBuff.iEffectAdd;
                else
                    iHurt = iHurt + tBuff.iEffectAdd;
            }
            // Attack is clamped so it never goes negative.
            if (iHurt < 0)
                iHurt = 0;
            return iHurt;
        }

        //防御计算
        public int GetTotalDef()
        {
            // Defence follows the same base rule as attack: heroes use base plus equipment,
            // monsters use their table value.
            int iDefense = m_bIsMonster ? m_iDEF : m_OriginDEF + m_DBEquipDatas[m_EquipIndex].nDefense;

            // The passive percent scale is applied first and the passive flat value second, in the
            // same order as for attack.
            iDefense = (int)Math.Round(iDefense * m_PassiveEffect.m_AddDefScale);
            iDefense = iDefense + m_PassiveEffect.m_AddDefValue;

            BattleBuff tBuff;
            // The Petri buff adjusts defence with the same scale-or-flat rule as the attack buffs,
            // before the clamp at 0.
            if (m_BattleBuffs.TryGetValue((byte)_SKILLDATA_.Effect.Petri, out tBuff))
            {
                if (tBuff.fEffectScale != 0)
                    iDefense = (int)Math.Round(iDefense * tBuff.fEffectScale) + tBuff.iEffectAdd;
                else
                    iDefense = iDefense + tBuff.iEffectAdd;
            }

            if (iDefense < 0)
                iDefense = 0;
            return iDefense;
        }

        // 获得伤害和减免伤害后的伤害
        /// <summary>
        /// 计算减伤
        /// </summary>
        /// <param name="attacker">攻击方的英雄buff</param>
        /// <param name="iHurt">伤害</param>
        /// <param name="skill">技能</param>
        /// <param name="holderType">出手方英雄的属性</param>
        /// <param name="hitHolderProfessionType">受击方英雄职业</param>
        /// <param name="iElementAtk">自己的元素攻击力</param>
        /// <param name="seedRand">种子随机值</param>
        /// <param name="calcCrit">是否计算暴击</param>
        /// <returns>DamageInfo</returns>
        public DamageInfo GetLessenHurt(BattleHero attacker, int iHurt, _SKILLDATA_ skill,
            DB_EQUIP_DATA.ELEMENT_TYPE holderType,
            _HERODATA_.ProfessionType hitHolderProfessionType,
            int iElementAtk, int seedRand, bool calcCrit = true)
        {
            DamageInfo tInfo = new DamageInfo();
            // From the defence step on, this holds the damage amount, not a ratio, and it is the
            // figure the crit, hurt, minimum and resist steps all adjust.
            int scale = 0;
            // A dead or immune target returns an empty DamageInfo with zero damage.
            if (m_iHP <= 0)
                return tInfo;

            if (m_BattleBuffs.ContainsKey((byte)_SKILLDATA_.Effect.Invincible) ||
                m_BattleBuffs.ContainsKey((byte)_SKILLDATA_.Effect.ReviveInvincible))
            {
                return tInfo;
            }

            // Physical and magic resist buffs block only skills of the matching attack type. A
            // null skill passes both checks.
            if (skill != null && skill.eAttackType == _SKILLDATA_.AttackType.PhysicalAttack && m_BattleBuffs.ContainsKey((byte)_SKILLDATA_.Effect.PhysicalResist))
            {
                return tInfo;
            }

            if (skill != null && skill.eAttackType == _SKILLDATA_.AttackType.MagicAttack && m_BattleBuffs.ContainsKey((byte)_SKILLDATA_.Effect.MagicResist))
            {
                return tInfo;
            }
            // These stay null for monsters and for skills not aimed at enemies. That turns off the
            // attacker's crit, crit-hurt, hurt and exclusive-skill terms, and the defender's crit
            // resist and resist roll.
            DB_HERO_DATA attackerHeroData = null;
            DB_HERO_DATA targetHeroData = null;
            DB_EQUIP_DATA attackerEquipData = null;
            DB_EQUIP_DATA holderEquipData = null;
            // DB stats are read only for skills aimed at enemies. Otherwise crit, hurt and resist
            // bonuses from DB data stay zero.
            if (skill != null && skill.eWho == _SKILLDATA_.Who.Enemy)
            {
                if (!attacker.m_bIsMonster)
                {
                    attackerHeroData = attacker.m_DBHeroData;
                    // ElementAtOrDefault returns null for an out-of-range index instead of
                    // throwing, which leaves the equipment terms at zero.
                    attackerEquipData = attacker.m_DBEquipDatas.ElementAtOrDefault(attacker.m_EquipIndex);
                }
                if (!m_bIsMonster)
                {
                    targetHeroData = m_DBHeroData;
                    holderEquipData = m_DBEquipDatas.ElementAtOrDefault(m_EquipIndex);
                }
            }
            //技能加成
            //基础公式:基本攻击力=角色攻击力*技能伤害（比例+数值）
            int finalHurt = (int)iHurt;
            if (skill != null)
            {
                float fSkillScale = skill.fAttackScale;
                int iSkillAdd = skill.iAttackAdd;
                if (attackerHeroData != null && attackerEquipData != null)
                {
                    // An exclusive entry for this hero, equipment and skill group adds to the
                    // skill's percent scale and flat value before they are applied.
                    _EXCLUSIVE_SKILL_DATA_ tExclusiveSkillData = _EXCLUSIVE_SKILL_DATA_.GetData(attackerHeroData.heroID,
                        attackerEquipData.uEquipID, skill.uSkillGroup);
                    if (tExclusiveSkillData != null)
                    {
                        fSkillScale += tExclusiveSkillData.AttackScale;
                        iSkillAdd += tExclusiveSkillData.AttackAdd;
                    }
                }
                // A positive skill scale multiplies the damage and then adds the flat value.
                // Otherwise only the flat value is added.
                finalHurt = fSkillScale > 0 ? (int)Math.Round(iHurt * fSkillScale) + iSkillAdd :
                    iHurt + iSkillAdd;
            }
            //系别加成
            int iPrevalenceValue = 0;
            // The multiplier stays 1 unless an exceed flag below picks a percent from the fixed
            // row.
            float fScale = 1.0f;
            // The element table rows are 10301 plus the attacker's element. Val1 to Val6 hold
            // percents for the defender's element, where 100 is neutral and the excess becomes the
            // prevalence value.
            uint nId = (uint)(10301 + (byte)holderType);
            // If the element row is missing, the whole element step below is skipped, including
            // the element attack bonus and the element prevalence offset.
            _GAMEVAL_ ProFessPreLessenHurt = _GAMEDATA_<uint, _GAMEVAL_>.GetData(nId);
            // A fixed row. Its Val1 and Val2 give the exceed scale as percents, Val1 for a monster
            // defender and Val2 for a hero defender.
            _GAMEVAL_ tEquipExceed = _GAMEDATA_<uint, _GAMEVAL_>.GetData(10759u);
            //根据属性值大小判断伤害增减
            if (m_bIsMonster && m_XmlMonsterData != null)
            {
                //怪物计算出英雄受到的伤害
                m_ElementType = (DB_EQUIP_DATA.ELEMENT_TYPE)m_XmlMonsterData.cAttributesType;

                // 防止玩家有空数据的时候崩溃
                bool bExceedFlag = false;
                // For a monster defender, the element is refreshed from the monster table,
                // replacing the value SetBattleMonster took from the difficulty entry. The exceed
                // flag comes from the attacker's selected equipment, and a missing record leaves
                // it false.
                if (attacker.m_DBEquipDatas.ElementAtOrDefault(attacker.m_EquipIndex) != null)
                    bExceedFlag = attacker.m_DBEquipDatas[attacker.m_EquipIndex].bExceedFlag;

                // The exceed scale applies only inside the advantaged-element branches below.
                fScale = bExceedFlag ? tEquipExceed.Val1/100.0f : 1;

            }

            // For a hero defender, the element is refreshed from the selected equipment, and the
            // hero's own exceed flag decides whether Val2 is used.
            if (!m_bIsMonster && m_DBEquipDatas.ElementAtOrDefault(m_EquipIndex) != null)
            {
                //玩家有系别属性加成的时候计算出需要的伤害  (防止玩家有空数据的时候崩溃)
                m_ElementType = (DB_EQUIP_DATA.ELEMENT_TYPE)m_DBEquipDatas[m_EquipIndex].cElement;
                fScale = m_DBEquipDatas[m_EquipIndex].bExceedFlag ? tEquipExceed.Val2/100.0f : 1;                
            }
        // The element attack bonus and the exceed scale apply only when the defender's element
        // loses to the attacker's: a fire defender to water, water to electrical, electrical to
        // fire, light to dark and dark to light. The column offset is added whatever the pairing.
        if (ProFessPreLessenHurt != null)
            {
                switch (m_ElementType)
                {
                    // A neutral defender gets the element attack bonus without the exceed scale.
                    case DB_EQUIP_DATA.ELEMENT_TYPE.NONE:
                        // A defender with no element always takes the element attack bonus.
                        finalHurt += iElementAtk;
                        iPrevalenceValue += ProFessPreLessenHurt.Val1 - 100;
                        break;
                    case DB_EQUIP_DATA.ELEMENT_TYPE.FIRE:
                        if (holderType == DB_EQUIP_DATA.ELEMENT_TYPE.WATER)
                        {
                            finalHurt += iElementAtk;
                            // Example: damage 200 with iElementAtk 50 and fScale 1.2 gives (200 +
                            // 50) × 1.2 = 300.
                            finalHurt = Convert.ToInt32(Math.Round(finalHurt*fScale));
                        }
                        iPrevalenceValue += ProFessPreLessenHurt.Val2 - 100;
                        break;
                    case DB_EQUIP_DATA.ELEMENT_TYPE.WATER:
                        if (holderType == DB_EQUIP_DATA.ELEMENT_TYPE.ELECTRICAL)
                        {
                            finalHurt += iElementAtk;
                            finalHurt = Convert.ToInt32(Math.Round(finalHurt * fScale)); ;
                        }
                        iPrevalenceValue += ProFessPreLessenHurt.Val3 - 100;
                        break;
                    case DB_EQUIP_DATA.ELEMENT_TYPE.ELECTRICAL:
                        if (holderType == DB_EQUIP_DATA.ELEMENT_TYPE.FIRE)
                        {
                            finalHurt += iElementAtk;
                            finalHurt = Convert.ToInt32(Math.Round(finalHurt * fScale)); ;
                        }
                        iPrevalenceValue += ProFessPreLessenHurt.Val4 - 100;
                        break;
                    case DB_EQUIP_DATA.ELEMENT_TYPE.LIGHT:
                        if (holderType == DB_EQUIP_DATA.ELEMENT_TYPE.DARK)
                        {
                            finalHurt += iElementAtk;
                            finalHurt = Convert.ToInt32(Math.Round(finalHurt * fScale));
                        }
                        iPrevalenceValue += ProFessPreLessenHurt.Val5 - 100;
                        break;
                    case DB_EQUIP_DATA.ELEMENT_TYPE.DARK:
                        if (holderType == DB_EQUIP_DATA.ELEMENT_TYPE.LIGHT)
                        {
                            finalHurt += iElementAtk;
                            finalHurt = Convert.ToInt32(Math.Round(finalHurt * fScale)); ;
                        }
                        iPrevalenceValue += ProFessPreLessenHurt.Val6 - 100;
                        break;
                }
            }
            //被动属性减伤
            float fLPScale = 1;
            int LPInt = 0;
            // This picks the defender's passive reduction for the attacker's element. For NONE the
            // scale stays 1 and the flat value stays 0.
            switch (holderType)
            {
                case DB_EQUIP_DATA.ELEMENT_TYPE.FIRE:
                    fLPScale = m_PassiveEffect.m_FireLHScale;
                    LPInt = m_PassiveEffect.m_FireLHValue;
                    break;
                case DB_EQUIP_DATA.ELEMENT_TYPE.WATER:
                    fLPScale = m_PassiveEffect.m_WaterLHScale;
                    LPInt = m_PassiveEffect.m_WaterLHValue;
                    break;
                case DB_EQUIP_DATA.ELEMENT_TYPE.ELECTRICAL:
                    fLPScale = m_PassiveEffect.m_ElectricalLHScale;
                    LPInt = m_PassiveEffect.m_ElectricalLHValue;
                    break;
                case DB_EQUIP_DATA.ELEMENT_TYPE.DARK:
                    fLPScale = m_PassiveEffect.m_DarkLHScale;
                    LPInt = m_PassiveEffect.m_DarkLHValue;
                    break;
                case DB_EQUIP_DATA.ELEMENT_TYPE.LIGHT:
                    fLPScale = m_PassiveEffect.m_LightLHScale;
                    LPInt = m_PassiveEffect.m_LightLHValue;
                    break;
            }
            //屏障
            BattleBuff tBuff;
            // Barrier multiplies the element reduction scale and adds its flat value, so it works
            // even when no element passive matched.
            if (m_BattleBuffs.TryGetValue((byte)_SKILLDATA_.Effect.Barrier, out tBuff))
            {
                fLPScale *= tBuff.fEffectScale;
                LPInt += tBuff.iEffectAdd;
            }

            //职业系别加成
            nId = (uint)(10400 + (byte)hitHolderProfessionType);
            // The profession row is chosen by the hitHolderProfessionType argument and the column
            // by this hero's own profession. Its offset adds to the element offset.
            ProFessPreLessenHurt = _GAMEDATA_<uint, _GAMEVAL_>.GetData(nId);
            if (ProFessPreLessenHurt != null)
            {
                // Monsters take their profession from the table job type, and heroes read it
                // through m_DBHeroData.HeroData.
                switch ((m_bIsMonster) ? ((_HERODATA_.ProfessionType)m_XmlMonsterData.cJobType) : m_DBHeroData.HeroData.eProfessionType)
                {
                    case _HERODATA_.ProfessionType.Saber:
                        iPrevalenceValue += ProFessPreLessenHurt.Val1 - 100;
                        break;
                    case _HERODATA_.ProfessionType.Rider:
                        iPrevalenceValue += ProFessPreLessenHurt.Val2 - 100;
                        break;
                    case _HERODATA_.ProfessionType.Caster:
                        iPrevalenceValue += ProFessPreLessenHurt.Val3 - 100;
                        break;
                    case _HERODATA_.ProfessionType.Priest:
                        iPrevalenceValue += ProFessPreLessenHurt.Val4 - 100;
                        break;
                    case _HERODATA_.ProfessionType.Pope:
                        iPrevalenceValue += ProFessPreLessenHurt.Val5 - 100;
                        break;
                    case _HERODATA_.ProfessionType.Archer:
                        iPrevalenceValue += ProFessPreLessenHurt.Val6 - 100;
                        break;
                }
            }
            // The prevalence value is a percent offset. Example: 200 damage at +20 gives 240.
            finalHurt = Convert.ToInt32(Math.Round(finalHurt * (100 + iPrevalenceValue) / (float)100));
            //计算出最终伤害值，然后再计算暴击

            scale = (int)Math.Round((finalHurt - GetTotalDef()) * fLPScale - LPInt);
            // Crit is rolled only when the caller asks for it and the damage is still positive.
            if (calcCrit && scale > 0)
            {
                BattleBuff tTempBuff = null;
                // Rates are in thousandths and are compared against a roll from 1 to 1000.
                // Example: 0.15 crit with 0.05 resist gives 100, so a roll of 100 or less crits.
                int nAttackCri = attackerHeroData != null ? Convert.ToInt32(attackerHeroData.fCrit * 1000) : 0;
                int nTarCir = targetHeroData != null ? Convert.ToInt32(targetHeroData.fResistCrit * 1000) : 0;
                int nAttackEquipCri = attackerEquipData != null ? Convert.ToInt32(attackerEquipData.fCrit * 1000) : 0;
                int nPVP = Convert.ToInt32(fPVPCrit * 1000);
                if (attacker != null)
                {
                    int nRandom = Utility.GetRandomInt(1, 1000);
                    int nBuffCritc = tTempBuff != null ? Convert.ToInt32(tTempBuff.fEffectProbability * 1000) : 0;
                    if (nBuffCritc + nAttackCri + nAttackEquipCri + nPVP - nTarCir >= nRandom)
                    {
                        tInfo.isCrit = true;

                        // Each crit-hurt source counts only its excess over 1, and only when it is
                        // positive. The PVP crit-hurt total is added as it is.
                        float fCriHurt = (attackerHeroData != null && attackerHeroData.fCritHurt > 0) ? attackerHeroData.fCritHurt - 1 : 0;
                        float fAttackEquipHurt = (attackerEquipData != null
                            && attackerEquipData.fCritHurt > 0)
                            ? (attackerEquipData.fCritHurt - 1)
                            : 0;
                        float fCritHurt = ((tTempBuff != null) ? tTempBuff.fEffectScale + fCriHurt + fAttackEquipHurt + fPVPCritHurt : fCriHurt + fAttackEquipHurt + fPVPCritHurt);
                        // A crit adds scale × (sum of crit multipliers minus 1). Example: 100 with
                        // a 1.5 crit multiplier gives 150.
                        scale = (fCritHurt != 0) ? scale + Convert.ToInt32(Math.Round(scale * fCritHurt)) : scale;
                    }
                }
            }
            // The attacker's HurtAdd buff scales the damage after crit. A zero scale leaves the
            // damage unchanged, and the buff's flat value is not used.
            if (attacker != null && attacker.m_BattleBuffs.TryGetValue((byte)_SKILLDATA_.Effect.HurtAdd, out tBuff))
            {
                if (tBuff.fEffectScale != 0)
                    scale = Convert.ToInt32(Math.Round(scale * tBuff.fEffectScale));
            }

            // Hurt multipliers above 1 add only their excess over 1.
            float oreaderPlus = (attackerHeroData != null && attackerHeroData.fHurt > 0)
                ? (attackerHeroData.fHurt - 1)
                : 0;
            float attackEquipPlus = attackerEquipData != null
                && attackerEquipData.fHurt > 0
                ? attackerEquipData.fHurt - 1
                : 0;
            // Example: hero fHurt 1.1 and equipment fHurt 1.2 add 30%, so 150 becomes 195.
            if (oreaderPlus + attackEquipPlus > 0)
                scale += Convert.ToInt32(Math.Round(scale * (oreaderPlus + attackEquipPlus)));

            // Active skills hit for at least 25 and everything else for at least 5. The resist
            // reduction below can still bring the result to 0.
            if (skill != null && skill.eSkillType == _SKILLDATA_.SkillType.Initiative)
            {
                if (scale < 25)
                    scale = 25;
            }
            else
            {
                if (scale < 5)
                    scale = 5;
            }

            // The resist roll is drawn every time, but it matters only when both the target's hero
            // and equipment records are present.
            int nRandomResist = Utility.GetRandomInt(1, 1000);
            int nHeroResit;

            int nResistNumPer = 0;
            if (targetHeroData != null && holderEquipData != null)
            {
                // The resist chance sums hero, equipment and PVP resist, scaled to thousandths and
                // rounded. Example: 0.1 + 0.05 + 0 gives 150, so a roll of 150 or less succeeds.
                nHeroResit = Convert.ToInt32(Math.Round((targetHeroData.fResist + holderEquipData.fResist + fPVPResist) * 1000));
                // A resist roll that succeeds subtracts a flat amount. The result is clamped at 0
                // below.
                nResistNumPer = (nHeroResit >= nRandomResist) ? targetHeroData.HeroData.nResistNum + nResistNum : 0;
            }

            // Example: a minimum hit of 25 against a resist reduction of 30 ends at 0.
            tInfo.damage = (scale - nResistNumPer > 0) ? scale - nResistNumPer : 0;
            // The prevail type is 1 for advantage and 2 for disadvantage. It stays at its default
            // when the prevalence value is zero.
            if (iPrevalenceValue > 0)
            {
                tInfo.cPrevailType = 1;
            }
            else if (iPrevalenceValue < 0)
            {
                tInfo.cPrevailType = 2;
            }
            
            return tInfo;
        }

        // 技能参数计算
        /// <summary>
        /// 角色技能计算
        /// </summary>
        /// <param name="targetHero">攻击目标</param>
        /// <param name="skill">技能类型</param>
        /// <param name="type">攻击属性</param>
        /// <param name="proType">职业类型</param>
        /// <param name="seedRand">随机数</param>
        /// <returns>伤害信息</returns>
        public DamageInfo GetSkillHurt(BattleHero targetHero, _SKILLDATA_ skill, DB_EQUIP_DATA.ELEMENT_TYPE type,
            _HERODATA_.ProfessionType proType, int seedRand)
        {
            // Runs on the attacker. The target's GetLessenHurt receives this hero's total attack
            // at distance 0, an element attack of 0 and crit turned off, and the crit is then
            // rolled here using this hero's records.
            int iHurt = 0;
            DamageInfo tInfo = new DamageInfo();
            // A null target returns an empty info. skill must not be null, since its attack type
            // is read right after this.
            if (targetHero == null)
                return tInfo;
            if (targetHero.m_iHP <= 0)
                iHurt = 0;
            if (targetHero.m_BattleBuffs.ContainsKey((byte)_SKILLDATA_.Effect.Invincible) ||
                targetHero.m_BattleBuffs.ContainsKey((byte)_SKILLDATA_.Effect.ReviveInvincible))
            {
                iHurt = 0;
            }

            if (skill.eAttackType == _SKILLDATA_.AttackType.PhysicalAttack && targetHero.m_BattleBuffs.ContainsKey((byte)_SKILLDATA_.Effect.PhysicalResist))
            {
                iHurt = 0;
            }

            if (skill.eAttackType == _SKILLDATA_.AttackType.MagicAttack && targetHero.m_BattleBuffs.ContainsKey((byte)_SKILLDATA_.Effect.MagicResist))
            {
                iHurt = 0;
            }
            // The attack already includes this hero's passive and buff adjustments before the
            // target's reductions are applied.
            int TotalAtk = GetTotalAtk(0);

            // Crit is turned off here so that it is rolled only once, below.
            tInfo = targetHero.GetLessenHurt(this, TotalAtk, skill, type, proType, 0, seedRand, false);
            // When the total attack is 0, the raw 0 is kept instead of the minimum damage
            // GetLessenHurt would return.
            int iTempHurt = (TotalAtk > 0) ? tInfo.damage : TotalAtk;

            DB_HERO_DATA attackerHeroData = null;
            DB_HERO_DATA targetHeroData = null;
            DB_EQUIP_DATA attackerEquip = null;
            // The same rule as in GetLessenHurt applies: DB records are read only for
            // enemy-targeted skills and only for sides that are not monsters. The target's
            // equipment is not read here.
            if (skill != null && skill.eWho == _SKILLDATA_.Who.Enemy)
            {
                if (!m_bIsMonster)
                {
                    attackerHeroData = m_DBHeroData;
                    attackerEquip = m_DBEquipDatas.ElementAtOrDefault(m_EquipIndex);
                }
                if (!targetHero.m_bIsMonster)
                {
                    targetHeroData = targetHero.m_DBHeroData;
                }
            }
            // The crit roll runs only for positive damage, using the same thousandths formula as
            // GetLessenHurt. The PVP crit and crit-hurt values are this attacker's.
            if (iTempHurt > 0)
            {
                //计算暴击
                BattleBuff tTempBuff = null;
                int nAttackCri = attackerHeroData != null ? Convert.ToInt32(attackerHeroData.fCrit * 1000) : 0;
                int nTarCir = targetHeroData != null ? Convert.ToInt32(targetHeroData.fResistCrit * 1000) : 0;
                int nAttackEquipCri = attackerEquip != null ? Convert.ToInt32(attackerEquip.fCrit * 1000) : 0;
                int nPVP = Convert.ToInt32(fPVPCrit * 1000);
                int nRandom = Utility.GetRandomInt(1, 1000);
                int nBuffCritc = tTempBuff != null ? Convert.ToInt32(tTempBuff.fEffectProbability * 1000) : 0;
                if (nBuffCritc + nAttackCri + nAttackEquipCri + nPVP- nTarCir >= nRandom)
                {
                    tInfo.isCrit = true;

                    float fCriHurt = (attackerHeroData != null && attackerHeroData.fCritHurt > 0) ? attackerHeroData.fCritHurt - 1 : 0;
                    float fAttackEquipHurt = (attackerEquip != null && attackerEquip.fCritHurt > 0)
                        ? (attackerEquip.fCritHurt - 1)
                        : 0;
                    float fCritHurt = (tTempBuff != null) ? tTempBuff.fEffectScale + fCriHurt + fAttackEquipHurt + fPVPCritHurt: fCriHurt + fAttackEquipHurt + fPVPCritHurt;
                    iTempHurt = (fCritHurt != 0) ? iTempHurt + Convert.ToInt32(Math.Round(iTempHurt * fCritHurt)) : iTempHurt;
                }
            }
            iHurt = iTempHurt;
            // The target's HP is capped at its max.
            if (targetHero.m_iHP > targetHero.m_iMaxHP)
                targetHero.m_iHP = targetHero.m_iMaxHP;
            //计算死亡
            if (targetHero.m_iHP <= 0 && targetHero.iCanUseReviveCount > targetHero.iUseReviveCount)
                targetHero.iUseReviveCount++;
            // The target's HP is not reduced here. The damage is only returned in the info.
            tInfo.damage = iHurt;
            return tInfo;
        }

        //移动计算
        public float GetBuffMoveSpeed(float f_MoveSpeed)
        {
            // A Speed buff with a nonzero scale multiplies the speed, and its flat value is not
            // used. A negative result is clamped to 0.
            BattleBuff tBuff;
            if (m_BattleBuffs.TryGetValue((byte)_SKILLDATA_.Effect.Speed, out tBuff))
            {
                if (tBuff.fEffectScale != 0)
                    f_MoveSpeed *= tBuff.fEffectScale;
            }

            if (f_MoveSpeed < 0)
                f_MoveSpeed = 0;
            return f_MoveSpeed;
        }

        // 通过坐标获得英雄移动时间
        public bool GetMoveTime()
        {
            // Returns false and leaves all movement state unchanged when either position is
            // missing or the two positions are equal.
            if (m_vPos == null || m_TargetPos == null)
                return false;

            if (m_vPos.IsEqual(m_TargetPos))
                return false;
            
            double Distance = fVector2.Distance(m_vPos, m_TargetPos);
            // The hero's own move speed is scaled by the Speed buff; a speed of 0 gives no move.
            float MoveSpeed = GetBuffMoveSpeed(m_iMoveSpeed);
            if (MoveSpeed == 0 || Distance == 0)
                return false;

            // The hero faces left when its target lies to the left.
            m_bDirectLeft = m_vPos.fX > m_TargetPos.fX;
            // Move time is distance divided by speed. Example: distance 6 at speed 2 gives 3.
            m_ShouldMoveTime = Convert.ToSingle(Distance / MoveSpeed);
            // The move timer restarts, and the start position is taken from the current position
            // for the new move.
            m_TotalMoveTime = 0;
            m_StartPos = m_vPos.Clone();
            return true;
        }

        public void ResetAction()
        {
            // Clears the pending hit key, the action, the skill kind, the target and the move
            // timing. The start position is set to the current position rather than cleared.
            m_lPreHitKey = 0;
            eHeroActType = ActType.None;
            m_eSkillType = SkillType.None;
            m_TargetHeroID = 0;
            m_TargetPos = null;
            m_MoveArrow = false;
            m_StartPos = m_vPos.Clone();
            m_ShouldMoveTime = 0;
            m_TotalMoveTime = 0;
            m_bIsRealTargetPos = true;
            m_CreateMoveSend = false;
        }

        public void AddPassiveSkill(_PASSIVESKILLDATA_ tPassiveSkill)
        {
            if (tPassiveSkill == null)
                return;
            // Each passive skill ID is applied only once.
            if (m_PassiveSkills.Any(r => r == tPassiveSkill.id))
                return;
            // The ID is recorded even when SetPassiveEffect rejects the passive by profession or
            // element, so that passive is never tried again for this hero.
            SetPassiveEffect(tPassiveSkill);
            m_PassiveSkills.Add(tPassiveSkill.id);
        }

        private void SetPassiveEffect(_PASSIVESKILLDATA_ passiveSkillData)
        {
            // The profession and element filters run first, and an empty filter list means no
            // restriction.
            if (passiveSkillData.iProfessions.Length != 0)
            {
                // Profession-restricted passives need hero data, so they never apply to monsters.
                if (m_XmlHeroData == null)
                    return;
                if (!passiveSkillData.iProfessions.Any(r => (byte)r == (byte)m_XmlHeroData.eProfessionType))
                    return;
            }
            // The element filter compares against m_ElementType, so the element must be set before
            // any passives are added.
            if (passiveSkillData.iEquipAttrs.Length != 0 && !passiveSkillData.iEquipAttrs.Any(r => (byte)r == (byte)m_ElementType))
                return;

            switch (passiveSkillData.cCondition)
            {
                case _PASSIVESKILLDATA_.ConditionType.No:
                    // An HP percent of 0 leaves max HP, current HP and the HP scale unchanged.
                    if (passiveSkillData.iValue1 != 0)
                    {
                        // The percent becomes a multiplier. Example: 20 gives 1.2. Current HP
                        // rises by the same amount that max HP gains.
                        float backScale = (100 + passiveSkillData.iValue1) / 100f;
                        m_PassiveEffect.m_AddMaxHpScale *= backScale;
                        int beforMaxHp = m_iMaxHP;

                        // Example: max HP 1000 with a value of 20 becomes 1200, and current HP
                        // rises by 200.
                        m_iMaxHP = (int)Math.Round(m_iMaxHP * backScale);
                        m_iHP += m_iMaxHP - beforMaxHp;
                    }
                    // The attack and defence percents multiply into the passive scales that
                    // GetTotalAtk and GetTotalDef use. A value of 0 multiplies by 1.
                    m_PassiveEffect.m_AddAtkScale *= (100 + passiveSkillData.iValue2) / 100f;
                    m_PassiveEffect.m_AddDefScale *= (100 + passiveSkillData.iValue3) / 100f;
                    break;
                case _PASSIVESKILLDATA_.ConditionType.Hp:
                    // In an Hp condition, iValue2 is the threshold percent, iValue3 the percent
                    // attack scale and iValue4 the flat attack bonus. GetTotalAtk checks the
                    // condition on every call.
                    PassiveSpecialEffect SpecialEffectHp = new PassiveSpecialEffect();
                    SpecialEffectHp.cCondition = PassiveSpecialEffect.Type.Hp;
                    // A zero value means the effect triggers above the threshold. Any other value
                    // means below it.
                    SpecialEffectHp.bIsOver = passiveSkillData.iValue1 == 0;
                    SpecialEffectHp.iConditionValue = passiveSkillData.iValue2;
                    SpecialEffectHp.fEffectScale = (100 + passiveSkillData.iValue3) / 100f;
                    SpecialEffectHp.iEffectValue = passiveSkillData.iValue4;
                    m_PassiveEffect.m_PassiveSpecialEffect.Add(SpecialEffectHp);
                    break;
                case _PASSIVESKILLDATA_.ConditionType.AttrLessenHurt:
                    // The value 9 selects every element. Values 1 to 5 select fire, water,
                    // electrical, light or dark, and two element codes can be given at once.
                    if (passiveSkillData.iValue1 == 9 || passiveSkillData.iValue2 == 9)
                    {
                        // A reduction percent becomes a multiplier. Example: 20 gives 0.8.
                        m_PassiveEffect.m_FireLHScale *= (100 - passiveSkillData.iValue3) / 100f;
                        // Flat reductions add up across passives while the scales multiply.
                        // Example: two 20% passives leave 0.64 of the damage.
                        m_PassiveEffect.m_FireLHValue += passiveSkillData.iValue4;
                        m_PassiveEffect.m_WaterLHScale *= (100 - passiveSkillData.iValue3) / 100f;
                        m_PassiveEffect.m_WaterLHValue += passiveSkillData.iValue4;
                        m_PassiveEffect.m_ElectricalLHScale *= (100 - passiveSkillData.iValue3) / 100f;
                        m_PassiveEffect.m_ElectricalLHValue += passiveSkillData.iValue4;
                        m_PassiveEffect.m_LightLHScale *= (100 - passiveSkillData.iValue3) / 100f;
                        m_PassiveEffect.m_LightLHValue += passiveSkillData.iValue4;
                        m_PassiveEffect.m_DarkLHScale *= (100 - passiveSkillData.iValue3) / 100f;
                        m_PassiveEffect.m_DarkLHValue += passiveSkillData.iValue4;
                    }
                        
                    else
                    {
                        if (passiveSkillData.iValue1 == 1 || passiveSkillData.iValue2 == 1)
                        {
                            m_PassiveEffect.m_FireLHScale *= (100 - passiveSkillData.iValue3) / 100f;
                            m_PassiveEffect.m_FireLHValue += passiveSkillData.iValue4;
                        }
                        if (passiveSkillData.iValue1 == 2 || passiveSkillData.iValue2 == 2)
                        {
                            m_PassiveEffect.m_WaterLHScale *= (100 - passiveSkillData.iValue3) / 100f;
                            m_PassiveEffect.m_WaterLHValue += passiveSkillData.iValue4;
                        }
                        if (passiveSkillData.iValue1 == 3 || passiveSkillData.iValue2 == 3)
                        {
                            m_PassiveEffect.m_ElectricalLHScale *= (100 - passiveSkillData.iValue3) / 100f;
                            m_PassiveEffect.m_ElectricalLHValue += passiveSkillData.iValue4;
                        }
                        if (passiveSkillData.iValue1 == 4 || passiveSkillData.iValue2 == 4)
                        {
                            m_PassiveEffect.m_LightLHScale *= (100 - passiveSkillData.iValue3) / 100f;
                            m_PassiveEffect.m_LightLHValue += passiveSkillData.iValue4;
                        }
                        if (passiveSkillData.iValue1 == 5 || passiveSkillData.iValue2 == 5)
                        {
                            m_PassiveEffect.m_DarkLHScale *= (100 - passiveSkillData.iValue3) / 100f;
                            m_PassiveEffect.m_DarkLHValue += passiveSkillData.iValue4;
                        }
                    }
                    break;
                case _PASSIVESKILLDATA_.ConditionType.WaveAddHp:
                    // 0 heals self, 1 heals all, 2 heals low-HP allies. Repeated passives stack
                    // additively.
                    if (passiveSkillData.iValue1 == 0)
                    {
                        m_PassiveEffect.m_WaveAddSelfHpScale += passiveSkillData.iValue2 / 100f;
                        m_PassiveEffect.m_WaveAddSelfHpValue += passiveSkillData.iValue3;
                    }
                    else if (passiveSkillData.iValue1 == 1)
                    {
                        m_PassiveEffect.m_WaveAddAllHpScale += passiveSkillData.iValue2 / 100f;
                        m_PassiveEffect.m_WaveAddAllHpValue += passiveSkillData.iValue3;
                    }
                    else if (passiveSkillData.iValue1 == 2)
                    {
                        m_PassiveEffect.m_WaveAddLowHpScale += passiveSkillData.iValue2 / 100f;
                        m_PassiveEffect.m_WaveAddLowHpValue += passiveSkillData.iValue3;
                    }
                    break;
                case _PASSIVESKILLDATA_.ConditionType.AttDis:
                    // A distance condition uses the same value layout as an Hp condition, but
                    // iValue2 is compared with the distance passed to GetTotalAtk.
                    PassiveSpecialEffect SpecialEffectDis = new PassiveSpecialEffect();
                    SpecialEffectDis.cCondition = PassiveSpecialEffect.Type.Dis;
                    SpecialEffectDis.bIsOver = passiveSkillData.iValue1 == 0 ? true : false;
                    SpecialEffectDis.iConditionValue = passiveSkillData.iValue2;
                    SpecialEffectDis.fEffectScale = (100 + passiveSkillData.iValue3) / 100f;
                    SpecialEffectDis.iEffectValue = passiveSkillData.iValue4;
                    m_PassiveEffect.m_PassiveSpecialEffect.Add(SpecialEffectDis);
                    break;
                case _PASSIVESKILLDATA_.ConditionType.Explode:
                    // The table stores the explode time in milliseconds; it is converted to
                    // seconds here.
                    m_PassiveEffect.m_ExplodeTime = passiveSkillData.iValue1 / 1000.0f;
                    // The scale is a percent. Example: 150 makes the explode hit 1.5 times the
                    // total attack. A later Explode passive overwrites these values rather than
                    // stacking with them.
                    m_PassiveEffect.m_ExplodeScale = passiveSkillData.iValue2 / 100.0f;
                    m_PassiveEffect.m_ExplodeValue = passiveSkillData.iValue3;
                    m_PassiveEffect.m_ExplodeDis = passiveSkillData.iValue4;
                    break;
                case _PASSIVESKILLDATA_.ConditionType.Revive:
                    if (passiveSkillData.iValue1 > iCanUseReviveCount)
                        iCanUseReviveCount = passiveSkillData.iValue1;
                    // The revive count keeps the largest value, but the percentage is overwritten.
                    fRevivePct = passiveSkillData.iValue2/100.0f;
                    break;
            }
        }

        /// <summary>
        /// Returns null for None, for an unknown type, or when no monster skill matches the current
        /// key, so callers must check the result.
        /// </summary>
        public BattleSkill GetSkill(SkillType type)
        {
            BattleSkill aBattleSkill = null;
            switch (type)
            {
                case SkillType.NormalAttack:
                    aBattleSkill = m_NormalAttack;
                    break;
                case SkillType.HeroSkill:
                    aBattleSkill = m_HeroSkill;
                    break;
                case SkillType.EquipSkill:
                    aBattleSkill = m_EquipSkill;
                    break;
                case SkillType.MonsterSkill:
                    // The monster skill is chosen by the current monster skill type. It is null
                    // when absent.
                    m_MonsterSkills.TryGetValue(m_uMonsterSkillType, out aBattleSkill);
                    break;
            }
            return aBattleSkill;
        }
        //复活
        public void SetRevive()
        {
            // Revival restores full HP, clears all buffs and resets skill cooldowns and pending
            // actions.
            m_iHP = m_iMaxHP;
            // Clearing all buffs also removes any Dead buff, which AddBuff otherwise never
            // replaces.
            m_BattleBuffs.Clear();
            // Only the hero and equipment skill cooldowns are reset. The normal attack's cooldown
            // is left as it is.
            m_HeroSkill.fCDTimeLeft = 0;
            m_EquipSkill.fCDTimeLeft = 0;
            m_bIsSetExplode = false;
            ResetAction();
            m_PreDoThing = new PreDoThing();
        }

        public bool CreateExplodeHit(ref BattleSkillHit aBattleHit)
        {
            // This needs a positive explode scale or value and at least one equipment record.
            // Otherwise aBattleHit is left untouched and false is returned.
            if ((m_PassiveEffect.m_ExplodeScale > 0 || m_PassiveEffect.m_ExplodeValue > 0) && m_DBEquipDatas.Length > 0)
            {
                // Explode damage is total attack × scale + flat value, truncated.
                int atkValue = (int)(GetTotalAtk(0) * m_PassiveEffect.m_ExplodeScale) + m_PassiveEffect.m_ExplodeValue;
                _HERODATA_.ProfessionType aProfessionType = m_bIsMonster ? _HERODATA_.ProfessionType.None : m_XmlHeroData.eProfessionType;
                int aMonsterElementAtk = m_bIsMonster ? m_DBEquipDatas[m_EquipIndex].nElementAtk : 0;

                // The explode time is passed twice, once in a one-element list and once on its
                // own, together with the explode distance, the current position and the hero's
                // facing.
                aBattleHit = new BattleSkillHit((uint)m_lHeroID, m_bLeft, _SKILLDATA_.SkillType.Passive,
                                                _SKILLDATA_.EffectRange.Single, _SKILLDATA_.Who.Enemy, atkValue, m_ElementType,
                                                aMonsterElementAtk, m_vPos.Clone(), false, 0, new List<float>() { m_PassiveEffect.m_ExplodeTime }, m_PassiveEffect.m_ExplodeTime, 0,
                                                m_PassiveEffect.m_ExplodeDis, m_bDirectLeft, -9, _SKILLDATA_.AttackType.SpecialAttack, aProfessionType);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 0 means hero, 1 monster, 2 boss.
        /// </summary>
        public byte GetWhoByByte()
        {
            if (m_bIsMonster)
            {
                if (m_bBoss)
                {
                    return 2;
                }
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Slots 0 to 7 map to fixed area grid points. Any other index gives (0,0).
        /// </summary>
        public void SetPos(int nIndex)
        {
            // The slots index MapWaveData.m_AreaX up to [2] and m_AreaY up to [4], so those arrays
            // need at least 3 and 5 entries.
            switch (nIndex)
            {
                case 0:
                    m_vPos = new fVector2(MapWaveData.m_AreaX[2], MapWaveData.m_AreaY[2]);
                    break;
                case 1:
                    m_vPos = new fVector2(MapWaveData.m_AreaX[1], MapWaveData.m_AreaY[3]);
                    break;
                case 2:
                    m_vPos = new fVector2(MapWaveData.m_AreaX[1], MapWaveData.m_AreaY[1]);
                    break;
                case 3:
                    m_vPos = new fVector2(MapWaveData.m_AreaX[0], MapWaveData.m_AreaY[4]);
                    break;
                case 4:
                    m_vPos = new fVector2(MapWaveData.m_AreaX[0], MapWaveData.m_AreaY[0]);
                    break;
                case 5:
                    m_vPos = new fVector2(MapWaveData.m_AreaX[1], MapWaveData.m_AreaY[2]);
                    break;
                case 6:
                    m_vPos = new fVector2(MapWaveData.m_AreaX[0], MapWaveData.m_AreaY[3]);
                    break;
                case 7:
                    m_vPos = new fVector2(MapWaveData.m_AreaX[0], MapWaveData.m_AreaY[1]);
                    break;
                default:
                    m_vPos = new fVector2(0, 0);
                    break;
            }
        }
    }
}
