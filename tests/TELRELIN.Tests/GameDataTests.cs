/*
 * Checks how game data tables read from XML: keyed lookup, ordered listing and ranges, the column
 * format rules, and what a reload does to old rows and to the derived group indexes. Every test
 * loads inline XML through TestData.Load; tables are process-wide statics, so a load only replaces
 * the tables whose reader returns XML and leaves the others as they were. Assertions on one load
 * can therefore depend on tables loaded earlier in the same test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using Xunit;

namespace TELRELIN.Tests
{
    public class GameDataTests
    {
        [Fact]
        public void TablesLoadFromXmlAndAnswerLookups()
        {
            // The item rows come out of id order and include id 0 and a row with no id; the list
            // assertion below shows neither of those two reaches the table.
            TestData.Load(new Dictionary<string, string>
            {
                ["string"] = TestData.Strings,
                ["item"] = "<item><row id='3' name='c'/><row id='1' name='a'/><row id='0' name='zero'/>" +
                           "<row name='no id'/><row id='2' name='b' rank='4'/></item>",
            });

            // GetData looks a row up by its id key.
            Assert.Equal("b", _GAMEDATA_<uint, _ITEMDATA_>.GetData(2).pName);
            // An id with no row gives null rather than throwing.
            Assert.Null(_GAMEDATA_<uint, _ITEMDATA_>.GetData(4));
            // GetDataList returns rows in id order, 1, 2, 3, whatever order the XML had.
            Assert.Equal(new[] { "a", "b", "c" }, _GAMEDATA_<uint, _ITEMDATA_>.GetDataList().Select(x => x.pName));
            // RangeData includes both ends: asking for 2 to 3 yields exactly ids 2 and 3.
            Assert.Equal(new uint[] { 2, 3 }, _GAMEDATA_<uint, _ITEMDATA_>.RangeData(2, 3).Select(x => x.id));
            Assert.Equal("hello", _STRINGDATA_.GetString(401));
            // The word counts as filtered because it contains '%', one of the characters in string
            // row 3001.
            Assert.True(_STRINGDATA_.IsFilterWord("a%b"));

            // A reader giving null for a table leaves that table as it was.
            _ITEMDATA_ before = _GAMEDATA_<uint, _ITEMDATA_>.GetData(2);
            // An empty dictionary makes the reader return null for every table name, so nothing is
            // reloaded.
            TestData.Load(new Dictionary<string, string>());
            // Assert.Same checks it is the very same instance, not an equal copy.
            Assert.Same(before, _GAMEDATA_<uint, _ITEMDATA_>.GetData(2));
            Assert.True(before.Valid);

            // Row 3001 holds the forbidden characters; without it the string table's Load throws.
            Assert.Throws<NullReferenceException>(() =>
                TestData.Load(new Dictionary<string, string> { ["string"] = "<string><row id='401' text='x'/></string>" }));
        }

        [Fact]
        public void ColumnReadersFollowTheFormatRules()
        {
            TestData.Load(new Dictionary<string, string>
            {
                // Empty and missing cells read as the default; numbered columns start at 1.
                ["gameval"] = "<gameval><row id='7' val1='5' val2='' val3='x' val10='9'/></gameval>",
                // '#' lists per difficulty; a scalar read of one gives its first entry.
                ["monster"] = "<monster><row id='9' hp='100#200' atk='1#2' attack_speed='1#1' min_attack_distance='3#4'/></monster>",
                // ';' lists in one cell; a cell split into n ints is padded with 0.
                ["award"] = "<award><row id='1' item='4;5;6' itemnum=''/></award>",
                ["effect"] = "<effect><row id='2' param='1;2;x'/><row id='2' param='3'/><row id='3' param='4'/></effect>",
                ["item"] = "<item><row id='2' name='new'/></item>",
            });

            _GAMEVAL_ val = _GAMEDATA_<uint, _GAMEVAL_>.GetData(7);
            // Ten slots for val1 to val10: val1 fills index 0 and val10 index 9; the empty val2,
            // the non-numeric val3 and the absent val4 to val9 all read as 0.
            Assert.Equal(new[] { 5, 0, 0, 0, 0, 0, 0, 0, 0, 9 }, val.nValues);

            _MONSTERDATA_ monster = _GAMEDATA_<uint, _MONSTERDATA_>.GetData(9);
            Assert.Equal(new[] { 100, 200 }, monster.iHP);
            // One per-difficulty record per '#' entry, so two here; index 1 takes the second atk
            // value.
            Assert.Equal(2, monster.aMonsterData.Length);
            Assert.Equal(2, monster.aMonsterData[1].m_Atk);
            // minAttackDis is a scalar, so of '3#4' it keeps only the first entry, 3.
            Assert.Equal(3, monster.minAttackDis);
            // There is no scale column, yet fScale reads 1, not 0.
            Assert.Equal(1f, monster.fScale);

            _AWARDDATA_ award = _GAMEDATA_<uint, _AWARDDATA_>.GetData(1);
            Assert.Equal(new uint[] { 4, 5, 6 }, award.Item);
            // An empty itemnum cell gives an empty array, not an array holding one 0.
            Assert.Empty(award.ItemNum);

            // Two rows share id 2; Range(2) returns them with ids 2 × 65536 = 131072 and 131073,
            // in file order, and leaves out row 3.
            List<_EFFECTDATA_> steps = _EFFECTDATA_.Range(2);
            Assert.Equal(new uint[] { 2 * 65536, 2 * 65536 + 1 }, steps.Select(x => x.id));
            // The param cell fills seven ints: 1 and 2, then 0 for the unreadable 'x', then 0 for
            // the four slots with no entry.
            Assert.Equal(new[] { 1, 2, 0, 0, 0, 0, 0 }, steps[0].nParam);
            // The raw cell text is kept alongside the parsed ints, unreadable part included.
            Assert.Equal("1;2;x", steps[0].pParam);

            // A reload replaces the rows and marks the old ones invalid.
            _ITEMDATA_ oldItem = _GAMEDATA_<uint, _ITEMDATA_>.GetData(2);
            // Only the item table is reloaded here; the other tables loaded above stay in place.
            TestData.Load(new Dictionary<string, string> { ["item"] = "<item><row id='2' name='newer'/></item>" });
            // A reference kept from before the reload still points at the old row, now marked
            // invalid.
            Assert.False(oldItem.Valid);
            Assert.Equal("newer", _GAMEDATA_<uint, _ITEMDATA_>.GetData(2).pName);
        }

        [Fact]
        public void AReloadKeepsOnlyTheNewRowsInTheGroupIndexes()
        {
            // The second load is the same table after a patch: the skill's level 1 cost, the
            // map's monster and the monster's drop group have changed.
            foreach (string version in new[] { "old", "new" })
            {
                // The old load runs first and the new one second, so the assertions below see the
                // state after a reload.
                bool isNew = version == "new";
                TestData.Load(new Dictionary<string, string>
                {
                    ["skill"] = "<skill><row id='8801' skill_group='8800' skill_lv='1' upgrade_cost='" + (isNew ? 200 : 100) + "'/>" +
                                "<row id='8802' skill_group='8800' skill_lv='2'/></skill>",
                    ["map"] = "<map><row id='8810' monsters='" + (isNew ? 8822 : 8821) + "' boss='8820'/></map>",
                    ["monster"] = "<monster><row id='8830' hp='10' drop_item='" + (isNew ? 8842 : 8841) + "'/></monster>",
                });
            }

            // The group holds exactly the two new rows, level order kept; a stale level 1 row left
            // over from the old load would add a third entry or keep the cost at 100.
            List<_SKILLDATA_> group = _SKILLDATA_.GetSkillDatas(8800);
            Assert.Equal(new uint[] { 8801, 8802 }, group.Select(x => x.id));
            Assert.Equal(200, group[0].nUpgradeCost);
            // The map row is indexed under its boss id 8820; the old monster 8821 must have no key
            // left after the reload.
            Assert.Equal(new uint[] { 8810 }, _MAPDATA_.g_MonsterIndex[8820]);
            Assert.False(_MAPDATA_.g_MonsterIndex.ContainsKey(8821));
            // Only the new drop group 8842 is indexed, with one entry; the old group 8841 is gone.
            Assert.Equal(new uint[] { 88301 }, _MONSTERDATA_.g_ItemGroup[8842]);
            Assert.False(_MONSTERDATA_.g_ItemGroup.ContainsKey(8841));
        }
    }
}
