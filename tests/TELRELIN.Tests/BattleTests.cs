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
        /// <summary>
        /// Builds one hero and one monster from the loaded test data and returns the hit plus eight
        /// 50% rolls, so a second call can be compared roll for roll.
        /// </summary>
        static (int damage, bool crit, bool[] rolls) Fight(int seed)
        {
            // battleRandom is a shared static, so reseeding it here is what lets two calls with
            // the same seed replay the same sequence.
            CommonFunction.CommonFunction.battleRandom = new TELRELIN.Random(seed);
            var hero = new BattleHero(new DB_HERO_DATA { heroID = 1001, level = 1, rank = 1 },
                new[] { new DB_EQUIP_DATA { uEquipID = 2001, cRank = 1 } }, new List<DB_TECH_DATA>(), "p1", true);
            Assert.True(hero.SetBattleHero());
            var monster = new BattleHero(_GAMEDATA_<uint, _MONSTERDATA_>.GetData(3001), 0, false, false);
            Assert.True(monster.SetBattleMonster());

            DamageInfo info = hero.GetSkillHurt(monster, _GAMEDATA_<uint, _SKILLDATA_>.GetData(5001),
                DB_EQUIP_DATA.ELEMENT_TYPE.NONE, _HERODATA_.ProfessionType.None, seed);
            // The rolls come after the hit, from the same reseeded generator, so they must also
            // repeat exactly on a replay.
            var rolls = new bool[8];
            for (int i = 0; i < rolls.Length; i++)
                rolls[i] = CommonFunction.CommonFunction.CalcBattleProb(50f);
            return (info.damage, info.isCrit, rolls);
        }

        [Fact]
        public void SkillHurtFollowsTheLoadedNumbersAndASeedReplays()
        {
            // Fight looks up skill 5001 and monster 3001 by ID, so this data has to be loaded
            // before it runs.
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

            // Same seed again: the damage and all eight rolls must match the first fight.
            var again = Fight(77);
            Assert.Equal(first.damage, again.damage);
            Assert.Equal(first.rolls, again.rolls);
        }
    }
}
