using System;
using System.Linq;
using GameServer;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;
using Xunit;

namespace TELRELIN.Client.Tests
{
    /// <summary>One account with hero items and gold; each test logs in again and starts from the main screen.</summary>
    public sealed class HeroFixture : IDisposable
    {
        public readonly Game Game = new Game();

        public HeroFixture()
        {
            Game.Login();
            Player p = Game.Server.State.Players[0];
            foreach (uint id in new uint[] { 13101, 14001, 14101, 15101 })
            {
                DB_ITEM_DATA item = DB_ITEM_DATA.CreateItem(id, 10, p.LoginId);
                item.lUniqueID = p.NewUid(item.lUniqueID);
                p.Items.Add(item);
            }
            p.Resources.money = 100000;
            DB_HERO_DATA hero = p.Heroes.First(h => h.heroID == 1001);
            hero.level = 12;
            hero.exp = _EXPDATA_.g_HeroExp.GetExp(12);
        }

        public void Dispose() { Game.Dispose(); }
    }

    public class HeroTests : IClassFixture<HeroFixture>
    {
        readonly Game game;
        readonly Player player;

        public HeroTests(HeroFixture fixture)
        {
            game = fixture.Game;
            game.Login();
            player = game.Server.State.Players[0];
        }

        DB_HERO_DATA ServerHero(uint heroId) { return player.Heroes.First(h => h.heroID == heroId); }

        int ServerItems(uint itemId) { return player.Items.Where(i => i.ItemID == itemId).Sum(i => i.Num); }

        /// <summary>Opens a task of the main screen's hero menu and picks the hero from its list.</summary>
        void OpenHero(string task, uint heroId)
        {
            OpenList(task, heroId);
            UICamera.Click(FindHeroUnit(heroId).gameObject);
            Engine.Frame();
        }

        void OpenList(string task, uint heroId)
        {
            game.Touch("click m_HeroBtnVer3");
            game.Touch("click " + task);
            game.Wait(() => FindHeroUnit(heroId) != null);
        }

        static HeroUnit FindHeroUnit(uint heroId)
        {
            return Engine.SceneObjects().Where(go => go.activeInHierarchy && go.transform.parent != null && go.transform.parent.name == "m_Grid")
                .SelectMany(go => GameObject.HeldComponents<HeroUnit>(go))
                .FirstOrDefault(u => u.m_DBHeroData != null && u.m_DBHeroData.heroID == heroId);
        }

        void Confirm(Func<bool> done)
        {
            game.Touch("click PopupWnd/m_ConfirmButton");
            game.Wait(done);
            Engine.Run(0.5f);
        }

        [Fact]
        public void HeroListShowsTheHeroesAndTheDetailShowsTheStatsTheRowComputes()
        {
            OpenList("m_HeroWndBtn", 1001);
            Assert.Equal("3", game.Label("SelectHero/m_HeroNum"));
            Assert.All(player.Heroes, h => Assert.NotNull(FindHeroUnit(h.heroID)));
            UICamera.Click(FindHeroUnit(1001).gameObject);
            Engine.Frame();

            DB_HERO_DATA hero = GData.PlayerParams.m_Heros[ServerHero(1001).lUniqueID];
            Assert.Equal("Hero 1", game.Label("HeroDetailWnd/m_MainHeroInfo/m_HeroName"));
            Assert.Equal("12/" + hero.GetLevelLimit(), game.Label("HeroDetailWnd/m_HeroLevel"));
            Assert.Equal(hero.nHP.ToString(), game.Label("HeroDetailWnd/m_HeroHP"));
            Assert.Equal(hero.nAttack.ToString(), game.Label("HeroDetailWnd/m_HeroATK"));
            Assert.Equal(hero.nDefense.ToString(), game.Label("HeroDetailWnd/m_HeroDEF"));
            Assert.Equal("Skill 1", game.Label("HeroDetailWnd/m_SkillName0"));
            Assert.Equal("Passive 1", game.Label("HeroDetailWnd/m_SkillName2"));
        }

        [Fact]
        public void SkillLevelUpFromTheDetailPaysTheSkillsCost()
        {
            long money = player.Resources.money;
            OpenHero("m_HeroWndBtn", 1001);
            game.Touch("click m_Skill_1_UpgradeButton");
            Assert.Equal("Lv.1 >> Lv.2", game.Label("PopupWnd/m_SkillUpgradeInterval"));

            Confirm(() => ServerHero(1001).bSkill_1_Level == 2);

            Assert.Equal(money - 100, player.Resources.money);
            Assert.Equal(money - 100, GData.PlayerParams.m_lMoney);
            Assert.Equal("Placeholder skill, level 2.", game.Label("HeroDetailWnd/m_SkillComment0"));
            Assert.Equal("200", game.Label("HeroDetailWnd/m_Skill_1_UpgradeCostLabel"));
        }

        [Fact]
        public void RankUpTakesTheSealsAndGoldOfTheRank()
        {
            long money = player.Resources.money;
            int seals = ServerItems(14001);
            OpenHero("m_HeroRankUpBtn", 1001);
            Assert.Equal("1000", game.Label("HeroRankUpWnd/m_NeedMoney"));
            game.Touch("click HeroRankUpWnd/m_RankUpBtn");
            Assert.Equal("Rank up Hero 1 for 1000 gold?", game.Label("PopupWnd/m_MessageLabel"));

            Confirm(() => ServerHero(1001).rank == 2);

            Assert.Equal(seals - 2, ServerItems(14001));
            Assert.Equal(money - 1000, player.Resources.money);
            Assert.Equal(2, GData.PlayerParams.m_Heros[ServerHero(1001).lUniqueID].rank);
            Assert.Equal(seals - 2, GData.PlayerParams.m_Items.Values.Where(i => i.ItemID == 14001).Sum(i => i.Num));
            Assert.NotNull(TouchScreen.Find("HeroRankUpWnd/m_SuccessOBJ"));
        }

        [Fact]
        public void RankUpWithoutSealsGetsItsMessage()
        {
            OpenHero("m_HeroRankUpBtn", 1002);
            game.Touch("click HeroRankUpWnd/m_RankUpBtn");

            Assert.Equal("Not enough seals to rank up.", game.Label("PopupWnd/m_MessageLabel"));
            Assert.Equal(1, ServerHero(1002).rank);
        }

        [Fact]
        public void LimitBreakRaisesTheLevelCapForItsMaterialsAndGold()
        {
            long money = player.Resources.money;
            int stones = ServerItems(14101);
            OpenHero("m_HeroExceedBtn", 1001);
            Assert.Equal("65", game.Label("HeroExceedWnd/m_HeroLevelAfter"));
            game.Touch("click HeroExceedWnd/m_ExceedBtn");
            Assert.Equal("Raise the limit of Hero 1 for 150 gold?", game.Label("PopupWnd/m_MessageLabel"));

            Confirm(() => ServerHero(1001).nExceed == 1);

            Assert.Equal(stones - 2, ServerItems(14101));
            Assert.Equal(money - 150, player.Resources.money);
            Assert.Equal(65, GData.PlayerParams.m_Heros[ServerHero(1001).lUniqueID].GetLevelLimit());
            Assert.Equal("65", game.Label("HeroExceedWnd/m_SuccessHeroAfter"));
        }
    }
}
