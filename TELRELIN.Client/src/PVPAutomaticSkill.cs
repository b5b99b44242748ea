/*
 * Runs an automatic PVP battle in which units take turns in a shuffled order, and on each turn a
 * unit casts one of its two hero skills or none. AutomaticPlaySkill first applies win-streak buffs
 * and activity titles, which fill the title tables. It then builds the turn order, the per-unit
 * skill weights and the per-unit ready times, in that order, because each later step reads tables
 * that an earlier step fills. On each turn, RandomSkillData checks both skills through
 * ChackCanUseSkill, picks one by weight and moves that skill's next usable time forward through
 * UpSkillTime. All per-unit tables are keyed by the hero's lUniqueID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// State lives in instance fields, and the setup tables are filled with SortedList.Add, which
/// throws on a key already present. In the shown flow, setup runs once for each AutomaticPlaySkill
/// call.
/// </summary>
public class PVPAutomaticSkill:Battle
{
    // 所有角色容器
    private List<BattleUnit> m_AllUnitList = new List<BattleUnit>();
    // 斗神技 世界技 技能时间 容器
    private SortedList<long, List<DateTime>> m_UnitSkillTime = new SortedList<long, List<DateTime>>();
    // 斗神技  世界技 释放概率 容器
    private SortedList<long, List<int>> m_UnitSkillPro = new SortedList<long, List<int>>();
    // 每个角色优先度
    private SortedList<long, int> m_PrioritylUIDs = new SortedList<long, int>();
    // 技能概率修正
    private SortedList<long, int> m_SkillSuccProbs = new SortedList<long, int>();

    /// <summary>
    /// 设定技能时间
    /// </summary>
    void SetSkillTime()
    {
        // Reads the shuffled queue, so it must run after RandomBattleUnit; every queued unit then
        // starts with both skills ready.
        foreach (var unit in m_AllUnitList)
        {
            m_UnitSkillTime.Add(unit._battleHero.m_DBHeroData.lUniqueID, new List<DateTime>() { DateTime.MinValue, DateTime.MinValue });
        }
    }
    /// <summary>
    /// 计算技能概率
    /// </summary>
    public void ComputeSkillProbability()
    {
        // 获取斗神技  世界技 释放概率
        TELRELIN.GameData._GAMEVAL_ gameVal0_2 = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._GAMEVAL_>.GetData(14201);
        TELRELIN.GameData._GAMEVAL_ gameVal0_3 = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._GAMEVAL_>.GetData(14202);
        TELRELIN.GameData._GAMEVAL_ gameVal0_4 = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._GAMEVAL_>.GetData(14203);
        TELRELIN.GameData._GAMEVAL_ gameVal0_5 = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._GAMEVAL_>.GetData(14204);
        // If any of the four tables is missing, no weights are stored, so RandomSkillData returns
        // null for every unit and no skill is cast.
        if (gameVal0_2 == null || gameVal0_3 == null || gameVal0_4 == null || gameVal0_5 == null)
        {
            return;
        }
        foreach (var unit in m_AllUnitList)
        {
            List<int> addEquipPer = new List<int>();
            foreach (var equip in unit._unitData._dbEquipData)
            {
                int donationVal = 0;
                int level = equip.cLevel;

                // Ranks count from 1, so an equipment rank of 1 reads nValues[0].
                donationVal += gameVal0_4.nValues[equip.cRank - 1];
                // Levels fall into bands of ten: level 25 is in 21–30 and adds Val3, and any level
                // from 61 upward adds Val7.
                if (level <= 10)
                {
                    donationVal += gameVal0_5.Val1;
                }
                else if (11 <= level && level <= 20)
                {
                    donationVal += gameVal0_5.Val2;
                }
                else if (21 <= level && level <= 30)
                {
                    donationVal += gameVal0_5.Val3;
                }
                else if (31 <= level && level <= 40)
                {
                    donationVal += gameVal0_5.Val4;
                }
                else if (41 <= level && level <= 50)
                {
                    donationVal += gameVal0_5.Val5;
                }
                else if (51 <= level && level <= 60)
                {
                    donationVal += gameVal0_5.Val6;
                }
                else if (61 <= level)
                {
                    donationVal += gameVal0_5.Val7;
                }
                addEquipPer.Add(donationVal);
            }

            // The hero part uses the same scheme as equipment, with its own two tables: the rank
            // entry at rank-1 plus the value for the level band.
            int donationHeroVal = gameVal0_2.nValues[unit._unitData._dbHeroData.rank - 1];
            int level2 = unit._unitData._dbHeroData.level;
            if (level2 <= 10)
            {
                donationHeroVal += gameVal0_3.Val1;
            }
            else if (11 <= level2 && level2 <= 20)
            {
                donationHeroVal += gameVal0_3.Val2;
            }
            else if (21 <= level2 && level2 <= 30)
            {
                donationHeroVal += gameVal0_3.Val3;
            }
            else if (31 <= level2 && level2 <= 40)
            {
                donationHeroVal += gameVal0_3.Val4;
            }
            else if (41 <= level2 && level2 <= 50)
            {
                donationHeroVal += gameVal0_3.Val5;
            }
            else if (51 <= level2 && level2 <= 60)
            {
                donationHeroVal += gameVal0_3.Val6;
            }
            else if (61 <= level2)
            {
                donationHeroVal += gameVal0_3.Val7;
            }

            int skillSuccProb = 0;
            // Units without a SKILL_SUCC_PROB title keep 0 here.
            m_SkillSuccProbs.TryGetValue(unit._battleHero.m_DBHeroData.lUniqueID, out skillSuccProb);

            // 每个角色的 概率;
            int unitSkillPro_0 = donationHeroVal + addEquipPer[0] + skillSuccProb;
            // Only the first two equipment entries are read: entry 0 feeds the first skill and
            // entry 1 the second, so each unit needs at least two. Example: a hero part of 30,
            // equipment parts of 10 and 15 and a title bonus of 5 give weights of 45 and 50.
            int unitSkillPro_1 = donationHeroVal + addEquipPer[1] + skillSuccProb;
            // Stored under the unique ID; RandomSkillData reads slot 0 with the first skill and
            // slot 1 with the second.
            m_UnitSkillPro.Add(unit._battleHero.m_DBHeroData.lUniqueID, new List<int>() { unitSkillPro_0, unitSkillPro_1 });
        }
    }

    /// <summary>
    /// 设定出手顺序
    /// </summary>
    /// <param name="units"></param>
    public void RandomBattleUnit(List<BattleUnit> units)
    {
        // A fresh System.Random is created on every call, seeded from the clock.
        System.Random ran = new System.Random();
        m_AllUnitList.Clear();
        m_AllUnitList.AddRange(units);
        foreach (var unit in units)
        {
            // Each unit is pulled out and reinserted at a random index from 0 to Count-1. After
            // the removal the list holds Count-1 items, so the top index places the unit at the
            // end.
            m_AllUnitList.Remove(unit);
            m_AllUnitList.Insert(ran.Next(units.Count), unit);
        }
        // Priorities are applied after the shuffle, in the order of the input list.
        foreach (var unit in units) {
            int idx = m_AllUnitList.IndexOf(unit);
            if (idx == -1) {
                continue;
            }
            int priority = 0;
            // Only units that hold a SKILL_ORDER title are moved.
            if (!m_PrioritylUIDs.TryGetValue(unit._battleHero.m_DBHeroData.lUniqueID,out priority)) {
                continue;
            }
            // Moves the unit earlier by its priority, clamped at the front: index 5 with priority
            // 2 goes to 3, and index 1 with priority 3 goes to 0. Later moves can shift units that
            // were already moved.
            idx = (idx - priority) > 0 ? (idx - priority) : 0;
            m_AllUnitList.Remove(unit);
            m_AllUnitList.Insert(idx, unit);
        }
    }

    /// <summary>
    /// 释放完技能 更新下次技能释放时间
    /// </summary>
    /// <param name="unit"></param>
    /// <param name="skillData"></param>
    void UpSkillTime(BattleUnit unit, SkillData skillData)
    {

        List<DateTime> unitSkillTim;
        // A unit with no entry from SetSkillTime keeps no ready time, and nothing changes.
        if (!m_UnitSkillTime.TryGetValue(unit._battleHero.m_DBHeroData.lUniqueID, out unitSkillTim))
        {
            return;
        }
        if (skillData == null)
        {
            return;
        }
        var unitSkillTim_0 = unitSkillTim[0];
        var unitSkillTim_1 = unitSkillTim[1];
        if (skillData == unit._unitData._heroSkillData)
        {
            // Next ready time is now plus max energy × 1.5 seconds, so a max energy of 20 gives 30
            // seconds. The skill is matched by reference, and only the matching slot changes.
            unitSkillTim_0 = GData.ServerTime.AddSeconds(unit._unitData.m_Skill_1_MaxEnergy * 1.5f);
        }
        if(skillData == unit._unitData._heroSkillData2)
        {
            unitSkillTim_1 = GData.ServerTime.AddSeconds(unit._unitData.m_Skill_2_MaxEnergy * 1.5f);
        }
        // Replaces the stored list with a new one rather than changing the old list.
        m_UnitSkillTime[unit._battleHero.m_DBHeroData.lUniqueID] = new List<DateTime>() { unitSkillTim_0, unitSkillTim_1 };
    }

    /// <summary>
    /// 检测是否可以使用技能
    /// </summary>
    /// <param name="unit"></param>
    /// <param name="skillData"></param>
    /// <param name="time"></param>
    /// <returns></returns>
    bool ChackCanUseSkill(BattleUnit unit, SkillData skillData, DateTime time)
    {
        // The checks run in this order: ready time reached, fewer than ten queued skill icons,
        // caster still in battle, enemies left, caster able to act, and no DisableHeroSkill buff.
        if (unit == null || skillData == null) { return false; }
        if (time > GData.ServerTime) { return false; }
        if (unit._battleMain.m_UnitIconSkillOrderList.Count >= 10) { return false; }
        if (!unit._battleMain._allUnitList.Contains(unit)) { return false; }
        if (unit._battleMain._allMonsterUnitList.Count == 0) { return false; }
        if (!unit._battleHero.CanAction()) { return false; }
        if (unit._battleHero.m_BattleBuffs.ContainsKey((byte)TELRELIN.GameData._SKILLDATA_.Effect.DisableHeroSkill)) { return false; }

        // Set before the target search, and it stays set whatever the result. Because both skills
        // are checked in turn, _skillData ends up holding the last skill checked.
        unit._skillData = skillData;

        BattleUnit target;
        // A skill aimed at enemies searches for an enemy. Any other skill takes the unit's current
        // first attack target, or falls back to FindTarget with false.
        if (skillData.data.eWho == TELRELIN.GameData._SKILLDATA_.Who.Enemy)
        {
            target = TileManager.FindTarget(unit, true);
        }
        else
        {
            List<BattleUnit> attackTarget = unit.GetAttackTarget();
            if (attackTarget.Count > 0)
            {
                target = attackTarget[0];
            }
            else
            {
                target = TileManager.FindTarget(unit, false);
            }
        }
        // The target must still be on the field; a target not in the battle's unit list fails the
        // check.
        if (!unit._battleMain._allUnitList.Contains(target))
        {
            return false;
        }
        // Range is checked only for skills aimed at enemies.
        if (skillData.data.eWho == TELRELIN.GameData._SKILLDATA_.Who.Enemy && !unit.InAttakRange(target, skillData))
        {
            return false;
        }

        // The chosen target is stored on the unit as a side effect, for the cast that follows.
        unit._attackTarget = target;

        return true;
    }
    /// <summary>
    /// 随机该角色可使用的技能
    /// </summary>
    /// <param name="unit"></param>
    /// <returns></returns>
    public SkillData RandomSkillData(BattleUnit unit)
    {
        List<DateTime> unitSkillTim;
        List<int> unitSkillPro;
        List<SkillProAndData> ableSkillData = new List<SkillProAndData>();
        SkillData skillData = null;
        List<int> heroSkillPorbs = new List<int>();

        // Returns null when either table lacks the unit, for example after ComputeSkillProbability
        // returned early.
        if (!m_UnitSkillTime.TryGetValue(unit._battleHero.m_DBHeroData.lUniqueID, out unitSkillTim)
            || !m_UnitSkillPro.TryGetValue(unit._battleHero.m_DBHeroData.lUniqueID, out unitSkillPro))
        {
            return null;
        }
       
        // 斗神技
        if (ChackCanUseSkill(unit, unit._unitData._heroSkillData, unitSkillTim[0]))
        {
            // Slot 0 of both the times and the weights pairs with _heroSkillData, and slot 1 with
            // _heroSkillData2.
            heroSkillPorbs.Add(unitSkillPro[0]);
            var skill = new SkillProAndData();
            skill.skillPro = unitSkillPro[0];
            skill.data = unit._unitData._heroSkillData;
            ableSkillData.Add(skill);

        }
        // 世界技
        if (ChackCanUseSkill(unit, unit._unitData._heroSkillData2, unitSkillTim[1]))
        {
            heroSkillPorbs.Add(unitSkillPro[1]);
            var skill2 = new SkillProAndData();
            skill2.skillPro = unitSkillPro[1];
            skill2.data = unit._unitData._heroSkillData2;
            ableSkillData.Add(skill2);
        }
        // Sorted by ascending weight before the weights go to CumulativeDistribution, so the index
        // it returns refers to this sorted order.
        ableSkillData = ableSkillData.OrderBy(x => x.skillPro).ToList();
        if (ableSkillData.Count == 0)
        {
            return null;
        }
        var cdfs = TELRELIN.Utility.CumulativeDistribution(ableSkillData.Select(x => x.skillPro).ToArray());
        // ElementAtOrDefault gives null for an index outside the list, which makes this turn cast
        // nothing.
        var skillProAnd = ableSkillData.ElementAtOrDefault(cdfs);
        if (skillProAnd == null)
        {
            return null;
        }
        skillData = skillProAnd.data;
        // Only the chosen skill's ready time moves forward; the other skill stays ready.
        UpSkillTime(unit, skillData);

        return skillData;
    }
    /// <summary>
    /// 初始化PVA战斗技能栏
    /// </summary>
    void SetInitPlayerUnitIconEnergy()
    {
        // Every player skill icon starts with both gauges full. This runs after AddPVPBuff in
        // AutomaticPlaySkill.
        foreach (var unitIcon in BattleMain._instance._battleMainUI._playerUnitIconList.Values)
        {
            unitIcon.m_UnitData.m_Skill_1_Energy = unitIcon.m_UnitData.m_Skill_1_MaxEnergy;
            unitIcon.m_UnitData.m_Skill_2_Energy = unitIcon.m_UnitData.m_Skill_2_MaxEnergy;
            // 开场满技能
            unitIcon.SetSkillEnergy();
        }
    }
    /// <summary>
    /// PVA
    /// 自动释放技能
    /// </summary>
    /// <returns></returns>
    public IEnumerator AutomaticPlaySkill()
    {
        // Coroutine: it ends at once if no battle exists.
        if (BattleMain._instance == null) { yield break; }
        var battleMain = BattleMain._instance;

        #region 添加PVP战Buff

        // Only battle types 10 and 11 receive streak buffs and titles.
        if (battleMain._battleCreateProtocol.cBattleType == 10 ||
            battleMain._battleCreateProtocol.cBattleType == 11)
        {
            // Streak buffs go to player units only, while titles below go to every unit in the
            // battle.
            AddPVPBuff(GData.PlayerParams.m_MainPVPInfo.PlayerPVP.nContinuousWinNum, battleMain._allPlayerUnitList);

            // Type 10 looks for activity type 36 and type 11 for 37. The first active match
            // supplies param0 as the title group.
            var activityType = battleMain._battleCreateProtocol.cBattleType == 10 ? (byte)36 : (byte)37;
            var act = GData.PlayerParams.m_Activities.Find(x => x.type == activityType && x.IsActive(GData.ServerTime));
            if (act != null)
            {
                AddPVPDesignation((uint)act.param0, battleMain._allUnitList);
            }
        }
        #endregion

        // PVA 技能槽初始化
        SetInitPlayerUnitIconEnergy();
        // 设定出手顺序
        RandomBattleUnit(battleMain._allUnitList);
        // 计算每个角色的技能概率
        ComputeSkillProbability();
        // 设置技能时间
        SetSkillTime();

        // The loop stops as soon as either side has no units, checked once per turn.
        while (BattleMain._instance._allPlayerUnitList.Count > 0 && BattleMain._instance._allMonsterUnitList.Count > 0)
        {
            // 循环完一次重新设定角色出手顺序
            if (m_AllUnitList.Count == 0)
            {
                RandomBattleUnit(BattleMain._instance._allUnitList);
            }
            // The front of the queue acts this turn.
            var unit = m_AllUnitList.First();
            // A unit that has left the battle since the queue was built is dropped with no wait.
            if (!BattleMain._instance._allUnitList.Contains(unit))
            {
                m_AllUnitList.Remove(unit);
                continue;
            }

            // 随机该角色可使用的技能
            var skill = RandomSkillData(unit);
            // 释放技能
            unit.CastSkill(skill);
            // 释放完把此角色从容器中删除
            m_AllUnitList.Remove(unit);
            // One second passes between turns. The chosen skill may be null and is still passed to
            // CastSkill.
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// 添加PVPBuff
    /// </summary>
    /// <param name="wins">连胜场数</param>
    public void AddPVPBuff(int wins, List<BattleUnit> units)
    {
        // Every tier with nWinNum at or below the streak applies, not only the highest: with 5
        // wins, tiers at 1, 3 and 5 all stack.
        var buffs = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._PVPBUFF_>.GetDataList().ToList().FindAll(x => x.nWinNum <= wins);
        foreach (var config in buffs)
        {
            switch (config.eBuffType)
            {
                case TELRELIN.GameData._PVPBUFF_.BuffType.HP:
                    foreach (var index in units)
                    {
                        // For HP, ATK and DEF, fVlue1 is passed as an int and fVlue2 as a float,
                        // each into its stat's pair of arguments.
                        index._battleHero.ContinuousWinAddHero((int)config.fVlue1, config.fVlue2, 0, 0f, 0, 0f);
                    }
                    break;
                case TELRELIN.GameData._PVPBUFF_.BuffType.ATK:
                    foreach (var index in units)
                    {
                        index._battleHero.ContinuousWinAddHero(0, 0f, (int)config.fVlue1, config.fVlue2, 0, 0f);
                    }
                    break;
                case TELRELIN.GameData._PVPBUFF_.BuffType.DEF:
                    foreach (var index in units)
                    {
                        index._battleHero.ContinuousWinAddHero(0, 0f, 0, 0f, (int)config.fVlue1, config.fVlue2);
                    }
                    break;
                case TELRELIN.GameData._PVPBUFF_.BuffType.INITIAL_ENERGY:
                    foreach (var index in units)
                    {
                        if (config.fVlue1 != 0)
                        {
                            index._unitData.m_Skill_1_Energy += (int)config.fVlue1;
                            index._unitData.m_Skill_2_Energy += (int)config.fVlue1;
                        }
                        if (config.fVlue2 != 0)
                        {
                            // Adds a flat amount and then a percentage of max energy: a max of 40
                            // with fVlue2 of 25 adds round(10) = 10.
                            index._unitData.m_Skill_1_Energy += (int)Math.Round(index._unitData.m_Skill_1_MaxEnergy * (config.fVlue2 / 100.0f));
                            index._unitData.m_Skill_2_Energy += (int)Math.Round(index._unitData.m_Skill_2_MaxEnergy * (config.fVlue2 / 100.0f));
                        }
                    }
                    break;
                case TELRELIN.GameData._PVPBUFF_.BuffType.SPEED:
                    foreach (var index in units)
                    {
                        // SPEED goes through _unitData rather than _battleHero.
                        index._unitData.ContinuousWinAddHero((int)config.fVlue1, config.fVlue2);
                    }
                    break;
                case TELRELIN.GameData._PVPBUFF_.BuffType.CRIT:
                    foreach (var index in units)
                    {
                        index._battleHero.ContinuousWinAddHurt(config.fVlue1, 0f, 0f, 0f, 0);
                    }
                    break;
                case TELRELIN.GameData._PVPBUFF_.BuffType.CRIT_HURT:
                    foreach (var index in units)
                    {
                        index._battleHero.ContinuousWinAddHurt(0f, config.fVlue1, config.fVlue2, 0f, 0);
                    }
                    break;
                case TELRELIN.GameData._PVPBUFF_.BuffType.RESIST:
                    foreach (var index in units)
                    {
                        index._battleHero.ContinuousWinAddHurt(0f, 0f, 0f, config.fVlue1, (int)config.fVlue2);
                    }
                    break;
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// 添加PVP称号
    /// </summary>
    /// <param name="uGroup"></param>
    /// <param name="units"></param>
    public void AddPVPDesignation(uint uGroup, List<BattleUnit> units)
    {
        // Only titles in the activity's group apply. A unit may match several titles and receives
        // each one.
        var designations = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._PVPDESIGNATION_>.GetDataList().ToList().FindAll(x => x.uGroup == uGroup);
        foreach (var index in designations)
        {
            switch (index.eType)
            {
                // Each title type compares one unit attribute with fVlue1 cast to that attribute's
                // type; null units and missing data are skipped.
                case TELRELIN.GameData._PVPDESIGNATION_.Type.HERO_JOB:
                    foreach (var index2 in units)
                    {
                        if (index2 == null || index2._unitData._dbHeroData == null)
                        {
                            continue;
                        }
                        if ((byte)index2._unitData._dbHeroData.HeroData.eProfessionType == (byte)index.fVlue1)
                        {
                            AddDesignationBuff(index, index2);
                        }
                    }
                    break;

                case TELRELIN.GameData._PVPDESIGNATION_.Type.EQUIP_ELEMENT:
                    foreach (var index2 in units)
                    {
                        if (index2 == null || index2._unitData._currentDBEquipData == null)
                        {
                            continue;
                        }
                        // The element is read from the unit's current equipment.
                        if (index2._unitData._currentDBEquipData.cElement == (byte)index.fVlue1)
                        {
                            AddDesignationBuff(index, index2);
                        }
                    }
                    break;

                case TELRELIN.GameData._PVPDESIGNATION_.Type.HERO_ID:
                    foreach (var index2 in units
                        )
                    {
                        if (index2 == null || index2._unitData._dbHeroData == null)
                        {
                            continue;
                        }
                        if (index2._unitData._dbHeroData.heroID == (UInt32)index.fVlue1)
                        {
                            AddDesignationBuff(index, index2);
                        }
                    }
                    break;

                case TELRELIN.GameData._PVPDESIGNATION_.Type.HERO_SEX:
                    foreach (var index2 in units)
                    {
                        if (index2 == null || index2._unitData._dbHeroData == null)
                        {
                            continue;
                        }
                        if ((byte)index2._unitData._dbHeroData.HeroData.eSexType == (Byte)index.fVlue1)
                        {
                            AddDesignationBuff(index, index2);
                        }
                    }
                    break;
                case TELRELIN.GameData._PVPDESIGNATION_.Type.HERO_RANK:
                    foreach (var index2 in units)
                    {
                        if (index2 == null || index2._unitData._dbHeroData == null)
                        {
                            continue;
                        }
                        if (index2._unitData._dbHeroData.rank == (byte)index.fVlue1)
                        {
                            AddDesignationBuff(index, index2);
                        }
                    }
                    break;

                case TELRELIN.GameData._PVPDESIGNATION_.Type.CITY:
                    foreach (var index2 in units)
                    {
                        if (index2 == null || index2._unitData._dbHeroData == null)
                        {
                            continue;
                        }
                        if ((byte)index2._unitData._dbHeroData.HeroData.Country == (byte)index.fVlue1)
                        {
                            AddDesignationBuff(index, index2);
                        }
                    }
                    break;

                default:
                    break;
            }
        }
    }
    /// <summary>
    /// fVlue1 serves as the match key, so the effect values sit in fVlue2 and fVlue3, where PVP
    /// buffs use fVlue1 and fVlue2.
    /// </summary>
    private void AddDesignationBuff(TELRELIN.GameData._PVPDESIGNATION_ xml, BattleUnit unit)
    {
        switch (xml.eAbilityType)
        {
            case TELRELIN.GameData._PVPDESIGNATION_.AbilityType.SKILL_SUCC_PROB:
                // Only the first SKILL_SUCC_PROB title per unit counts; later ones are ignored.
                if (!m_SkillSuccProbs.ContainsKey(unit._unitData._dbHeroData.lUniqueID))
                {
                    // Read by ComputeSkillProbability, so titles must be applied before the
                    // weights are computed.
                    m_SkillSuccProbs.Add(unit._unitData._dbHeroData.lUniqueID, (int)xml.fVlue2);
                }
                break;
            case TELRELIN.GameData._PVPDESIGNATION_.AbilityType.SKILL_ORDER:
                // Only the first SKILL_ORDER title per unit counts.
                if (!m_PrioritylUIDs.ContainsKey(unit._unitData._dbHeroData.lUniqueID))
                {
                    // Read by RandomBattleUnit, so titles must be applied before the turn order is
                    // built.
                    m_PrioritylUIDs.Add(unit._unitData._dbHeroData.lUniqueID, (int)xml.fVlue2);
                }
                break;
            case TELRELIN.GameData._PVPDESIGNATION_.AbilityType.HP:
                unit._battleHero.ContinuousWinAddHero((int)xml.fVlue2, xml.fVlue3, 0, 0f, 0, 0f);
                break;
            case TELRELIN.GameData._PVPDESIGNATION_.AbilityType.ATK:
                unit._battleHero.ContinuousWinAddHero(0, 0f, (int)xml.fVlue2, xml.fVlue3, 0, 0f);
                break;
            case TELRELIN.GameData._PVPDESIGNATION_.AbilityType.DEF:
                unit._battleHero.ContinuousWinAddHero(0, 0f, 0, 0, (int)xml.fVlue2, xml.fVlue3);
                break;
            case TELRELIN.GameData._PVPDESIGNATION_.AbilityType.INITIAL_ENERGY:
                if (xml.fVlue2 != 0)
                {
                    unit._unitData.m_Skill_1_Energy += (int)xml.fVlue2;
                    unit._unitData.m_Skill_2_Energy += (int)xml.fVlue2;
                }
                if (xml.fVlue3 != 0)
                {
                    // Same rounding as streak buffs: a max of 40 with fVlue3 of 25 adds 10.
                    unit._unitData.m_Skill_1_Energy += (int)Math.Round(unit._unitData.m_Skill_1_MaxEnergy * (xml.fVlue3 / 100.0f));
                    unit._unitData.m_Skill_2_Energy += (int)Math.Round(unit._unitData.m_Skill_2_MaxEnergy * (xml.fVlue3 / 100.0f));
                }
                break;
            case TELRELIN.GameData._PVPDESIGNATION_.AbilityType.SPEED:
                unit._unitData.ContinuousWinAddHero((int)xml.fVlue2, xml.fVlue3);
                break;
            case TELRELIN.GameData._PVPDESIGNATION_.AbilityType.CRIT:
                unit._battleHero.ContinuousWinAddHurt(xml.fVlue2, 0f, 0f, 0f, 0);
                break;
            case TELRELIN.GameData._PVPDESIGNATION_.AbilityType.CRIT_HURT:
                unit._battleHero.ContinuousWinAddHurt(0f, xml.fVlue2, xml.fVlue3, 0, 0);
                break;
            case TELRELIN.GameData._PVPDESIGNATION_.AbilityType.RESIST:
                unit._battleHero.ContinuousWinAddHurt(0f, 0f, 0f, xml.fVlue2, (int)xml.fVlue3);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 技能概率和Data
    /// </summary>
    private class SkillProAndData
    {
        /// <summary>
        /// Weight passed to CumulativeDistribution; data is the skill returned when this entry is
        /// picked.
        /// </summary>
        public int skillPro;
        public SkillData data;
    }
}
