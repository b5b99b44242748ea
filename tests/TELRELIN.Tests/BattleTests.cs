/*
 * Checks that a hero's skill damage and crit follow the numbers in small inline tables, that
 * reseeding the shared battle random replays a fight, and that buffs on a defender steer immunity,
 * crit and move time. Each test loads its own tables through TestData.Load and then builds fresh
 * combatants on top of them. Fight reseeds CommonFunction.battleRandom before anything else, so
 * the hit and the later probability rolls all draw from one sequence that depends only on the
 * seed.
 */
using System.Collections.Generic;
using TELRELIN.Battle;
using TELRELIN.CommonFunction;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using Xunit;

namespace TELRELIN.Tests
{
    public class BattleTests
    {
        static (int damage, bool crit, bool[] rolls) Fight(int seed)
        {
            // Reseeding first matters: the hero and monster setup, GetSkillHurt and the eight
            // rolls below all share this static generator, so a second call with the same seed
            // must reproduce every draw.
            CommonFunction.CommonFunction.battleRandom = new TELRELIN.Random(seed);
            // One equipped item, 2001, points at the weapon row loaded by the test; the tech list
            // is empty, and "p1" and true are passed as they stand.
            var hero = new BattleHero(new DB_HERO_DATA { heroID = 1001, level = 1, rank = 1 },
                new[] { new DB_EQUIP_DATA { uEquipID = 2001, cRank = 1 } }, new List<DB_TECH_DATA>(), "p1", true);
            // SetBattleHero reports failure by returning false, so the assertion stops the fight
            // early if the loaded rows do not resolve.
            Assert.True(hero.SetBattleHero());
            // The monster is built from table row 3001, so it takes its defence of 60 from the
            // monster table rather than from a DB record.
            var monster = new BattleHero(_GAMEDATA_<uint, _MONSTERDATA_>.GetData(3001), 0, false, false);
            Assert.True(monster.SetBattleMonster());

            // Skill 5001 is the level 1 row of group 5000, which the hero row names as its hero
            // skill; no element and no profession bonus apply, and the seed is passed in as well.
            DamageInfo info = hero.GetSkillHurt(monster, _GAMEDATA_<uint, _SKILLDATA_>.GetData(5001),
                DB_EQUIP_DATA.ELEMENT_TYPE.NONE, _HERODATA_.ProfessionType.None, seed);
            // These 50% rolls come after the hit from the same generator, so comparing them
            // between runs shows the random state, not only the damage, is replayed.
            var rolls = new bool[8];
            for (int i = 0; i < rolls.Length; i++)
                rolls[i] = CommonFunction.CommonFunction.CalcBattleProb(50f);
            return (info.damage, info.isCrit, rolls);
        }

        [Fact]
        public void SkillHurtFollowsTheLoadedNumbersAndASeedReplays()
        {
            TestData.Load(new Dictionary<string, string>
            {
                // Hero attack 300/3 = 100 at level 1, rank 1; crit rate 1 (always), crit damage 1.5.
                ["hero"] = "<hero><row id='1001' atk='300' hp='300' def='30' hero_skill='5000'" +
                           " crit_initial='1' crit_finally='2' crit_hurt_initial='1.5' crit_hurt_finally='2'/></hero>",
                // Weapon attack 50.
                ["equip"] = "<equip><row id='2001' atk='50' atkrate='0' def='0' defrate='0' attack_speed='1'/></equip>",
                // Skill: active (2), aimed at enemies (3), damage = attack x 2 + 10.
                ["skill"] = "<skill><row id='5001' skill_group='5000' skill_lv='1' skill_type='2' who='3'" +
                            " attack_scale='2' attack_add='10'/></skill>",
                ["monster"] = "<monster><row id='3001' hp='1000' atk='10' def='60' attack_speed='1'/></monster>",
            });

            var first = Fight(77);
            // (100 + 50) x 2 + 10 = 310, minus defence 60 = 250, crit adds 250 x 0.5 = 125.
            Assert.Equal(375, first.damage);
            Assert.True(first.crit);

            // The second fight reseeds with 77 again; a crit rate of 1 keeps the damage fixed, so
            // only the roll comparison truly tests the replay.
            var again = Fight(77);
            Assert.Equal(first.damage, again.damage);
            Assert.Equal(first.rolls, again.rolls);
        }

        [Fact]
        public void ImmunityFollowsTheIncomingSkillABarrierGivesNoCritAndASlowedHeroMoves()
        {
            // No monster table is given here, so the earlier monster rows stay loaded and are not
            // used; only hero, equip and skill rows change.
            TestData.Load(new Dictionary<string, string>
            {
                // Hero attack 100, no crit, move speed 100; its own hero skill (group 7000) is magical.
                ["hero"] = "<hero><row id='1001' atk='300' hp='300' def='30' hero_skill='7000' move_speed='100'/></hero>",
                ["equip"] = "<equip><row id='2001' atk='0' atkrate='0' def='0' defrate='0' attack_speed='1'/></equip>",
                // 7100 is a physical skill and 7200 a magic one, both aimed at enemies.
                ["skill"] = "<skill><row id='7001' skill_group='7000' skill_lv='1' skill_type='2' who='3' attack_type='2'/>" +
                            "<row id='7101' skill_group='7100' skill_lv='1' skill_type='1' who='3' attack_type='1' attack_scale='1'/>" +
                            "<row id='7201' skill_group='7200' skill_lv='1' skill_type='1' who='3' attack_type='2' attack_scale='1'/></skill>",
            });
            // Seeded once for the whole test, so the barrier loop's twenty hits draw successive
            // values from one repeatable sequence.
            CommonFunction.CommonFunction.battleRandom = new TELRELIN.Random(5);
            // A fresh hero per case keeps buffs added to one defender from reaching the others or
            // the attacker.
            BattleHero NewHero()
            {
                var hero = new BattleHero(new DB_HERO_DATA { heroID = 1001, level = 1, rank = 1 },
                    new[] { new DB_EQUIP_DATA { uEquipID = 2001, cRank = 1 } }, new List<DB_TECH_DATA>(), "p1", true);
                Assert.True(hero.SetBattleHero());
                return hero;
            }
            // The defender is the buffed hero and a fresh unbuffed hero attacks it; only the
            // damage of the returned info is kept.
            int Hit(BattleHero defender, uint skillId) => defender.GetLessenHurt(NewHero(), 100,
                _GAMEDATA_<uint, _SKILLDATA_>.GetData(skillId), DB_EQUIP_DATA.ELEMENT_TYPE.NONE,
                _HERODATA_.ProfessionType.None, 0, 0, false).damage;

            // A physically immune defender takes no physical damage but does take magic damage,
            // whatever its own hero skill is.
            BattleHero physImmune = NewHero();
            // The buff decides against the incoming skill's attack_type, 1 for 7101 and 2 for
            // 7201, not the defender's own magical hero skill 7000.
            physImmune.AddBuff(new BattleBuff { eEffect = _SKILLDATA_.Effect.PhysicalResist });
            Assert.Equal(0, Hit(physImmune, 7101));
            Assert.True(Hit(physImmune, 7201) > 0);
            BattleHero magicImmune = NewHero();
            magicImmune.AddBuff(new BattleBuff { eEffect = _SKILLDATA_.Effect.MagicResist });
            Assert.True(Hit(magicImmune, 7101) > 0);
            Assert.Equal(0, Hit(magicImmune, 7201));

            // The defender's barrier does not raise the attacker's crit chance.
            BattleHero barrier = NewHero();
            // Scale and probability of 1 make the barrier as strong as possible, so any effect it
            // had on crit would show.
            barrier.AddBuff(new BattleBuff { eEffect = _SKILLDATA_.Effect.Barrier, fEffectScale = 1, fEffectProbability = 1 });
            // Crit is a random draw, so one hit proves little; twenty hits without a crit give the
            // check weight.
            for (int i = 0; i < 20; i++)
                Assert.False(barrier.GetLessenHurt(NewHero(), 100, _GAMEDATA_<uint, _SKILLDATA_>.GetData(7101),
                    DB_EQUIP_DATA.ELEMENT_TYPE.NONE, _HERODATA_.ProfessionType.None, 0, 0, true).isCrit);

            // Move time is distance over the hero's own speed scaled by a slow buff:
            // 100 / (100 x 0.5) = 2 seconds.
            BattleHero walker = NewHero();
            // The target is 100 units along x, the distance used in the expected move time.
            walker.m_TargetPos = new fVector2(100, 0);
            walker.AddBuff(new BattleBuff { eEffect = _SKILLDATA_.Effect.Speed, fEffectScale = 0.5f });
            // GetMoveTime returns true and leaves its result in m_ShouldMoveTime, which the next
            // line reads.
            Assert.True(walker.GetMoveTime());
            Assert.Equal(2f, walker.m_ShouldMoveTime);
        }
    }
}
