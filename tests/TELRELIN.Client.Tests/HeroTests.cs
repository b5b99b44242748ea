/*
 * Checks the client's hero screens against the server model: the list and its sort bar, the detail
 * pages and voices, skill and rank raises, the limit break, level-up, gifts, weapons, teams and
 * the hostel. HeroFixture logs in once and gives the server player extra items, a spare piece of
 * equipment, money and a level-12 hero 1001. Each HeroTests constructor logs in again and takes
 * the same player, so every test starts from the main screen but sees what earlier tests changed
 * on the account. The tests therefore record the server values first and then check differences in
 * both the server rows and the client's GData copies. DrawnHeroTests builds a fresh Game in each
 * test to check what a new player can do with the quest rewards alone.
 */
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
        /// <summary>
        /// The uid of the extra equipment, kept so the weapon test can tell it apart from the
        /// equipment the hero already wears.
        /// </summary>
        public readonly long SpareEquip;

        public HeroFixture()
        {
            Game.Login();
            Player p = Game.Player;
            // Twenty each of the four items the tests spend: 13101 as the cakes, 14001 as the
            // seals, 14101 as the limit-break stones and 15101 as the flowers.
            foreach (uint id in new uint[] { 13101, 14001, 14101, 15101 })
            {
                DB_ITEM_DATA item = DB_ITEM_DATA.CreateItem(id, 20, p.LoginId);
                // Each new item gets its uid from the player's NewUid before it joins the list.
                item.lUniqueID = p.NewUid(item.lUniqueID);
                p.Items.Add(item);
            }
            DB_EQUIP_DATA spare = TELRELIN.CommonFunction.WholeHero.CreateEquip(2005, 1, p.LoginId);
            spare.lUniqueID = p.NewUid(spare.lUniqueID);
            p.Equips.Add(spare);
            SpareEquip = spare.lUniqueID;
            // Money set high enough for every cost the tests below pay.
            p.Resources.money = 100000;
            DB_HERO_DATA hero = p.Heroes.First(h => h.heroID == 1001);
            hero.level = 12;
            // Sets the exp to exactly the curve's value for level 12, so the level-up test can
            // expect GetExp(12) + 10000.
            hero.exp = _EXPDATA_.g_HeroExp.GetExp(12);
        }

        public void Dispose() { Game.Dispose(); }
    }

    public class HeroTests : IClassFixture<HeroFixture>
    {
        readonly Game game;
        readonly Player player;
        readonly long spareEquip;

        /// <summary>
        /// xUnit builds a new HeroTests for each test while the fixture is shared, so this login
        /// runs once per test.
        /// </summary>
        public HeroTests(HeroFixture fixture)
        {
            spareEquip = fixture.SpareEquip;
            game = fixture.Game;
            game.Login();
            player = game.Player;
        }

        /// <summary>
        /// Returns the live server row, so reads made after a touch see the server's changes; First
        /// throws if the player has no such hero.
        /// </summary>
        DB_HERO_DATA ServerHero(uint heroId) { return player.Heroes.First(h => h.heroID == heroId); }

        /// <summary>
        /// Adds up Num over every stack with the item id, so an item split over several stacks
        /// still counts as one total.
        /// </summary>
        int ServerItems(uint itemId) { return player.Items.Where(i => i.ItemID == itemId).Sum(i => i.Num); }

        /// <summary>Opens a task of the main screen's hero menu and picks the hero from its list.</summary>
        void OpenHero(string task, uint heroId)
        {
            // Opens the task's list and then picks the hero by the name its data gives, not by its
            // slot.
            OpenList(task, heroId);
            game.Touch("click " + game.Showing(ServerHero(heroId).HeroData.pName, "m_Grid"));
        }

        void OpenList(string task, uint heroId)
        {
            game.Touch("click m_HeroBtnVer3");
            game.Touch("click " + task);
            // Waits until the hero's unit is shown, so the pick that follows finds it.
            game.Wait(() => FindHeroUnit(heroId) != null);
        }

        static HeroUnit FindHeroUnit(uint heroId)
        {
            // Scans every scene object, keeps the active ones whose parent is named "m_Grid", and
            // returns the first HeroUnit holding heroId, or null.
            return Engine.SceneObjects().Where(go => go.activeInHierarchy && go.transform.parent != null && go.transform.parent.name == "m_Grid")
                .SelectMany(go => GameObject.HeldComponents<HeroUnit>(go))
                .FirstOrDefault(u => u.m_DBHeroData != null && u.m_DBHeroData.heroID == heroId);
        }

        /// <summary>The heroes of the open list in the order the player sees them, row by row.</summary>
        static uint[] ShownHeroes()
        {
            // Puts the rows in descending local y, so rows read top to bottom, and keeps each
            // row's slots in order. Inactive slots and empty slots are skipped. For rows at y 0
            // and y -150, the heroes of the row at 0 come first.
            return Engine.SceneObjects().Where(go => go.activeInHierarchy).SelectMany(go => GameObject.HeldComponents<HeroRowList>(go))
                .OrderByDescending(r => r.transform.localPosition.y).SelectMany(r => r.selectObjS)
                .Where(u => u.gameObject.activeInHierarchy && u.m_DBHeroData != null).Select(u => u.m_DBHeroData.heroID).ToArray();
        }

        /// <summary>Opens the list's sort bar and touches its n-th option.</summary>
        void Sort(int option)
        {
            game.Touch("click OrderObject/m_Button");
            // The options are counted from zero, but the touch path counts from one: Sort(2)
            // touches OrderButton#3.
            game.Touch("click OrderObject/m_OrderButtonsGrid/OrderButton#" + (option + 1));
        }

        /// <summary>How many hero cards the team window shows (each with its name label); none says a hero is on an expedition.</summary>
        static int TeamCards()
        {
            // Takes the lines of the screen listing that belong to the team window. Each card
            // counts once through its name label line, and the assert fails if any line reads "On
            // expedition".
            string[] shown = TouchScreen.Show().Split('\n').Where(l => l.Contains("/TeamWnd/")).ToArray();
            Assert.DoesNotContain(shown, l => l.Contains("\"On expedition\""));
            return shown.Count(l => l.Contains("/_labelHeroName "));
        }

        void Confirm(Func<bool> done)
        {
            game.Touch("click PopupWnd/m_ConfirmButton");
            game.Wait(done);
            // After the server condition holds, gives the windows half a second to redraw.
            Engine.Run(0.5f);
        }

        [Fact]
        public void HeroListShowsTheHeroesAndTheDetailShowsTheStatsTheRowComputes()
        {
            PlayerPrefs.SetInt("HeroOrder", 0);
            // Clears the sort key and the direction stored in PlayerPrefs, which the sort test
            // sets to 1, so the list order here does not depend on which test ran before.
            PlayerPrefs.SetInt("HeroOrderInverse", 0);
            OpenList("m_HeroWndBtn", 1001);
            Assert.Equal("3", game.Label("SelectHero/m_HeroNum"));
            Assert.All(player.Heroes, h => Assert.NotNull(FindHeroUnit(h.heroID)));
            // The list's second hero.
            Assert.Equal("Hero 2", game.Label("m_Grid/HeroUnit#2/m_pName"));
            game.Touch("click m_Grid/HeroUnit#2");

            // Takes the client's copy of the hero, whose computed stats are what the detail labels
            // should show.
            DB_HERO_DATA hero = GData.PlayerParams.m_Heros[ServerHero(1002).lUniqueID];
            Assert.Equal("Hero 2", game.Label("HeroDetailWnd/m_MainHeroInfo/m_HeroName"));
            // The level label reads "level/limit", using the limit that GetLevelLimit computes.
            Assert.Equal(hero.level + "/" + hero.GetLevelLimit(), game.Label("HeroDetailWnd/m_HeroLevel"));
            Assert.Equal(hero.nHP.ToString(), game.Label("HeroDetailWnd/m_HeroHP"));
            Assert.Equal(hero.nAttack.ToString(), game.Label("HeroDetailWnd/m_HeroATK"));
            Assert.Equal(hero.nDefense.ToString(), game.Label("HeroDetailWnd/m_HeroDEF"));
            Assert.Equal("Skill 2", game.Label("HeroDetailWnd/m_SkillName0"));
            Assert.Equal("Passive 1", game.Label("HeroDetailWnd/m_SkillName2"));
        }

        [Fact]
        public void SortBarOrdersTheListByTheChosenKeyAndDirection()
        {
            // The expected order for option 2 is the heroes by ascending uid.
            uint[] byTime = player.Heroes.OrderBy(h => h.lUniqueID).Select(h => h.heroID).ToArray();
            OpenList("m_HeroWndBtn", 1001);
            Sort(2);
            Assert.Equal(byTime, ShownHeroes());
            game.Touch("click OrderObject/m_SequenceSwitch");
            // The sequence switch flips the same key into the reverse order.
            Assert.Equal(byTime.Reverse(), ShownHeroes());

            Sort(1);
            // With the switch still flipped, hero 1001 ends the list under option 1, and its
            // unit's order label shows its level.
            Assert.Equal(1001u, ShownHeroes().Last());
            Assert.Equal("LV." + ServerHero(1001).level, FindHeroUnit(1001).m_OrderLabel.text);
            Assert.Equal(1, PlayerPrefs.GetInt("HeroOrder"));
            // Both choices are written back to PlayerPrefs.
            Assert.Equal(1, PlayerPrefs.GetInt("HeroOrderInverse"));
        }

        [Fact]
        public void PagingInTheDetailShowsTheNextHeroAndPlaysItsVoice()
        {
            PlayerPrefs.SetInt("HeroOrder", 0);
            PlayerPrefs.SetInt("HeroOrderInverse", 0);
            OpenList("m_HeroWndBtn", 1001);
            // With key 0 and no inversion, the list shows 1001, 1002 and 1018.
            Assert.Equal(new uint[] { 1001, 1002, 1018 }, ShownHeroes());
            game.Touch("click " + game.Showing("Hero 1", "m_Grid"));
            game.Wait(() => MainScreenControll.g_Instance.m_RightHorizontalBtn.activeInHierarchy);
            game.Touch("click MainScreen/m_RightHorizontalBtn");
            // The right arrow moves the horizontal index from 0 to 1.
            game.Wait(() => MainScreenControll.g_Instance.HorizontalIndex == 1);

            HeroDetailWnd page = (HeroDetailWnd)MainScreenControll.g_Instance.m_NowWnd;
            Assert.Equal("Hero 2", page.m_MainHeroInfo.m_HeroName.text);
            // The page now shown sits at x 0 once the paging ends.
            Assert.Equal(0f, page.transform.localPosition.x);
            // Paging starts the new hero's intro voice clip.
            Assert.Equal("Hero2Intro", GData.gameMainObject.m_VoiceAudioSource.clip.name);

            // The middle page is the second of the three the detail built.
            Assert.Equal("Hero 2", game.Label("HeroDetailWnd#2/m_MainHeroInfo/m_HeroName"));
            game.Touch("click HeroDetailWnd#2/m_MarkObjs1");
            // Touches the second voice button on the voice tab, then runs 0.1 seconds before
            // checking its text and clip.
            game.Touch("click HeroDetailWnd#2/m_VoiceBtnGrid/HeroDetailVoiceBtn#2/m_Pic");
            Engine.Run(0.1f);
            Assert.Equal("Hello.", page.m_VoiceDetail.text);
            AudioSource voice = GData.gameMainObject.m_VoiceAudioSource;
            Assert.True(voice.isPlaying && voice.clip.name == "Hero2Intro");
        }

        [Fact]
        public void SkillLevelUpFromTheDetailPaysTheSkillsCost()
        {
            long money = player.Resources.money;
            OpenHero("m_HeroWndBtn", 1001);
            game.Touch("click m_Skill_1_UpgradeButton");
            // One raise takes the skill from level 1 to level 2.
            Assert.Equal("Lv.1 >> Lv.2", game.Label("PopupWnd/m_SkillUpgradeInterval"));

            Confirm(() => ServerHero(1001).bSkill_1_Level == 2);

            // The raise costs 100 gold on both the server and the client copy, and the next raise
            // shows a cost of 200.
            Assert.Equal(money - 100, player.Resources.money);
            Assert.Equal(money - 100, GData.PlayerParams.m_lMoney);
            Assert.Equal("Strikes one enemy for 220% damage.", game.Label("HeroDetailWnd/m_SkillComment0"));
            Assert.Equal("200", game.Label("HeroDetailWnd/m_Skill_1_UpgradeCostLabel"));
        }

        [Fact]
        public void RankUpTakesTheSealsAndGoldOfTheRank()
        {
            long money = player.Resources.money;
            int seals = ServerItems(14001);
            OpenHero("m_HeroRankUpBtn", 1001);
            // Rank 2 needs 1000 gold, which the window and the popup both state.
            Assert.Equal("1000", game.Label("HeroRankUpWnd/m_NeedMoney"));
            game.Touch("click HeroRankUpWnd/m_RankUpBtn");
            Assert.Equal("Rank up Hero 1 for 1000 gold?", game.Label("PopupWnd/m_MessageLabel"));

            Confirm(() => ServerHero(1001).rank == 2);

            // The rank up also takes 2 seals.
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

            // Hero 1002 has none of the seals the fixture gave, so its rank up is refused and its
            // rank stays 1.
            Assert.Equal("Not enough seals to rank up.", game.Label("PopupWnd/m_MessageLabel"));
            Assert.Equal(1, ServerHero(1002).rank);
        }

        [Fact]
        public void LimitBreakRaisesTheLevelCapForItsMaterialsAndGold()
        {
            long money = player.Resources.money;
            int stones = ServerItems(14101);
            OpenHero("m_HeroExceedBtn", 1001);
            // The window shows the new level cap, 65, before the break.
            Assert.Equal("65", game.Label("HeroExceedWnd/m_HeroLevelAfter"));
            game.Touch("click HeroExceedWnd/m_ExceedBtn");
            Assert.Equal("Raise the limit of Hero 1 for 150 gold?", game.Label("PopupWnd/m_MessageLabel"));

            Confirm(() => ServerHero(1001).nExceed == 1);

            // The break takes 2 stones and 150 gold and raises the cap to 65.
            Assert.Equal(stones - 2, ServerItems(14101));
            Assert.Equal(money - 150, player.Resources.money);
            Assert.Equal(65, GData.PlayerParams.m_Heros[ServerHero(1001).lUniqueID].GetLevelLimit());
            Assert.Equal("65", game.Label("HeroExceedWnd/m_SuccessHeroAfter"));
        }

        [Fact]
        public void LevelUpFeedsTheCakesAndFollowsTheExpCurve()
        {
            long money = player.Resources.money;
            int cakes = ServerItems(13101);
            OpenHero("m_HeroLevelBtn", 1001);
            game.Touch("click HeroLevelUpWnd/m_ItemTrans0");
            // The cakes are the only food.
            game.Touch("click SelectItem/m_WrapContent/ItemRowList0/m_Grid/ItemUnit");
            // The max button picks every cake the player has.
            game.Touch("click PopupWnd/m_CounterMaxButton");
            game.Touch("click PopupWnd/m_ConfirmButton");
            game.Touch("click HeroLevelUpWnd/m_ConfirmButton");
            Assert.Equal("10000", game.Label("HeroLevelUpWnd/m_AddExp"));
            // The 20 cakes give 10000 exp, 500 each, which takes the hero from level 12 to 22.
            Assert.Equal("22", game.Label("HeroLevelUpWnd/m_NextHeroLevel"));
            game.Touch("click HeroLevelUpWnd/m_MergeOKBtn");
            Confirm(() => ServerHero(1001).level == 22);
            Assert.Equal("22", game.Label("HeroLevelUpWnd/m_NextLevelInfo"));
            // Waits until the effect mask is gone, because the success panel is clicked only after
            // the effect ends.
            game.Wait(() => !HeroLevelUpWnd.g_Instance.m_EffectMask.activeSelf);
            game.Touch("click HeroLevelUpWnd/m_MergeSuccess");

            Assert.Equal("LV.22", game.Label("HeroLevelUpWnd/m_HeroLevel"));
            Assert.Equal(_EXPDATA_.g_HeroExp.GetExp(12) + 10000, ServerHero(1001).exp);
            Assert.Equal(22, GData.PlayerParams.m_Heros[ServerHero(1001).lUniqueID].level);
            Assert.Equal(cakes - 20, ServerItems(13101));
            // Feeding costs 2000 gold for the 20 cakes.
            Assert.Equal(money - 2000, player.Resources.money);
        }

        [Fact]
        public void LevelUpWithoutItemsGetsItsMessage()
        {
            OpenHero("m_HeroLevelBtn", 1002);
            game.Touch("click HeroLevelUpWnd/m_MergeOKBtn");

            // Without food chosen, the merge only shows this message.
            Assert.Equal("Choose the items to feed first.", game.Label("PopupWnd/m_MessageLabel"));
        }

        [Fact]
        public void GiftFromTheDetailRaisesTheAffectionByTheItemsRule()
        {
            int flowers = ServerItems(15101), feeling = ServerHero(1001).nFeeling;
            OpenHero("m_HeroWndBtn", 1001);
            game.Touch("click HeroDetailWnd/m_FeelAddBtn");
            // The gifts: the seals, then the flowers.
            game.Touch("click m_GiftGrid/ItemUnit(Clone)#2");
            // The plus raises the count to two flowers, at 5 affection each, which gives the +10
            // shown.
            game.Touch("click PopupWnd/m_CounterPlusButton");
            Assert.Equal("+10 affection", game.Label("PopupWnd/m_FeelLabel1"));

            Confirm(() => ServerHero(1001).nFeeling == feeling + 10);

            Assert.Equal(flowers - 2, ServerItems(15101));
            Assert.Equal(feeling + 10, GData.PlayerParams.m_Heros[ServerHero(1001).lUniqueID].nFeeling);
            Assert.Equal((feeling + 10).ToString(), game.Label("HeroDetailWnd/m_GiftFeelPreNum"));
        }

        [Fact]
        public void WeaponChangeAndSwapFromTheDetail()
        {
            // Copies the worn uids before any change, because ServerHero returns the live row that
            // the change rewrites.
            long[] worn = (long[])ServerHero(1001).lEquipUIDs.Clone();
            OpenHero("m_HeroWndBtn", 1001);
            game.Touch("click HeroDetailWnd/m_MarkObjs2");
            game.Touch("click HeroDetailWnd/m_ChangeWeaponBtn");
            // The spare weapon is the only one to change to.
            game.Touch("click SelectEquip/m_WrapContent/EquipRowList0/m_Grid/EquipUnit");
            // The popup states the stat change before the swap is confirmed.
            Assert.Equal("ATK 11 -> 22\nDEF 1 -> 6\nChange to this equipment?", game.Label("PopupWnd/m_MessageLabel"));

            Confirm(() => ServerHero(1001).lEquipUIDs[0] == spareEquip);

            // Changing the first weapon leaves the second slot as it was.
            Assert.Equal(worn[1], ServerHero(1001).lEquipUIDs[1]);
            Assert.Equal(spareEquip, GData.PlayerParams.m_Heros[ServerHero(1001).lUniqueID].lEquipUIDs[0]);
            Assert.Equal("Equip 5 LV.1", game.Label("HeroDetailWnd/m_WeaponName"));

            game.Touch("click HeroDetailWnd/m_ExchangeWeaponsBtn");
            // The exchange button swaps the two slots: the spare moves to the second slot and the
            // old second weapon to the first.
            game.Wait(() => ServerHero(1001).lEquipUIDs[1] == spareEquip);
            Engine.Run(0.5f);
            Assert.Equal(worn[1], ServerHero(1001).lEquipUIDs[0]);
            Assert.Equal(spareEquip, GData.PlayerParams.m_Heros[ServerHero(1001).lUniqueID].lEquipUIDs[1]);
            Assert.Equal("Equip 2 LV.1", game.Label("HeroDetailWnd/m_WeaponName"));
        }

        [Fact]
        public void TeamEditFromTheHeroListAndTeamChangeFromTheMainScreen()
        {
            game.Touch("click m_HeroBtnVer3");
            game.Touch("click m_HeroEditTeamBtn");
            game.Wait(() => TeamWnd.g_Instance != null && TeamWnd.g_Instance.m_cuiTeamHeroList.Count == 4);
            // Team 1 shows four cards with names, and none of them is on an expedition.
            Assert.Equal(4, TeamCards());
            // Team 1: the first slot's hero, dragged one slot (280 of the 640 high UI on a 720 pixel screen) right, changes place with the second's.
            long first = TeamWnd.g_Instance.m_cuiTeamHeroList[0].m_dbHeroData.lUniqueID, second = TeamWnd.g_Instance.m_cuiTeamHeroList[1].m_dbHeroData.lUniqueID;
            // 315 pixels is 280 × 720 / 640, one slot's width of the UI in screen pixels.
            game.Touch("drag TeamHero(Clone)#1 315 0");
            // acParty[0] is the hero's place in team 1: the dragged hero moves to place 2 and the
            // other hero to place 1.
            game.Wait(() => player.Heroes.Single(h => h.lUniqueID == first).acParty[0] == 2 && player.Heroes.Single(h => h.lUniqueID == second).acParty[0] == 1);
            game.Touch("click TeamWnd/m_RightPage");
            // The right page switches to team 2, which becomes the player's last-used party.
            game.Wait(() => player.LastUseParty == 2);
            // (the first place now holds the card that stood second)
            game.Touch("click TeamHero(Clone)#2");
            game.Touch("click " + game.Showing("Hero 2", "m_Grid"));
            // acParty[1] is the place in team 2; Hero 2 now holds place 1 there.
            game.Wait(() => ServerHero(1002).acParty[1] == 1);
            Engine.Run(0.5f);

            Assert.Equal(1, GData.PlayerParams.m_Heros[ServerHero(1002).lUniqueID].acParty[1]);
            // The main screen shows team 2's heroes, which is Hero 2 alone.
            Assert.Equal(new uint[] { 1002 }, MainScreenControll.g_Instance.m_MainHeroSDs.Select(sd => sd.m_DBhero.heroID));
            Assert.Equal(0, ServerHero(1001).acParty[1]);

            game.Touch("click MainScreen/m_DisAbleObj6");
            game.Wait(() => TeamWnd.g_Instance == null);
            game.Touch("click MainScreen/m_TeamButton");
            game.Wait(() => TeamWnd.g_Instance != null);
            game.Touch("click TeamWnd/m_LeftPage");
            // The left page returns to team 1, after which the main screen shows as many heroes as
            // team 1 holds.
            game.Wait(() => player.LastUseParty == 1);
            Engine.Run(0.5f);

            Assert.Equal(player.Heroes.Count(h => h.acParty[0] != 0), MainScreenControll.g_Instance.m_MainHeroSDs.Count);
            Assert.Equal(4, TeamCards());

            // A stage's team window: the four cards and the helper's.
            game.Touch("click MainScreen/m_DisAbleObj6");
            game.Wait(() => TeamWnd.g_Instance == null);
            game.Touch("click m_AdventureBtn");
            game.Wait(() => TouchScreen.Find("m_ChapterObjGrid/001") != null);
            game.Touch("click m_ChapterObjGrid/001");
            game.Touch("click MapPointObj");
            game.Wait(() => TeamWnd.g_Instance != null);
            // The stage's team window adds a fifth card for the helper.
            Assert.Equal(5, TeamCards());
            // Its edit, and the back from it, show the team's heroes.
            string[] team = player.Heroes.Where(h => h.acParty[0] != 0).Select(h => h.HeroData.pName).OrderBy(n => n).ToArray();
            // Reads the first four card name labels, drops the empty ones and sorts them, so the
            // comparison ignores the slot order.
            Func<string[]> named = () => Enumerable.Range(1, 4).Select(k => game.Label("TeamWnd/m_TeamHerosGrid/TeamHero(Clone)#" + k + "/_labelHeroName")).Where(n => n != "").OrderBy(n => n).ToArray();
            game.Touch("click TeamWnd/m_ToEditOrAuto");
            Assert.Equal(4, TeamCards());
            Assert.Equal(team, named());
            game.Touch("click MainScreen/m_DisAbleObj7");
            // Going back from the edit shows the five cards again with the same team.
            Assert.Equal(5, TeamCards());
            Assert.Equal(team, named());
        }

        [Fact]
        public void DailyTouchAndGiftInTheHostelFromTheItemBag()
        {
            game.Touch("click m_ItemButton");
            game.Wait(() => ItemWnd.g_Instance != null && ItemWnd.g_Instance.gameObject.activeInHierarchy);
            // The flowers open the bag's second row.
            game.Touch("click ItemRowList1/m_Grid/ItemUnit#1");
            // Using the flowers from the bag opens the hostel.
            game.Touch("click ItemWnd/m_UseItemBtn");
            game.Wait(() => Hostel.g_Instance != null);
            // Gives the hostel two seconds to settle before the values are read.
            Engine.Run(2f);
            int feeling = ServerHero(1001).nFeeling, flowers = ServerItems(15101);
            game.Touch("click Hostel/m_AddAllFeelButton");
            // The touch-all sets every hero's touch date to today and adds 1 to hero 1001's
            // affection.
            game.Wait(() => player.Heroes.All(h => h.feeling_time.Date == DateTime.Now.Date));
            Assert.Equal(feeling + 1, ServerHero(1001).nFeeling);

            game.Touch("click Hostel/m_GiftBtn");
            game.Touch("click Hostel/m_GiftGrid/ItemUnit(Clone)#2");
            // Giving one flower adds 5 more, making feeling + 6 in total.
            Confirm(() => ServerHero(1001).nFeeling == feeling + 6);

            Assert.Equal(flowers - 1, ServerItems(15101));
            Assert.Equal(feeling + 6, GData.PlayerParams.m_Heros[ServerHero(1001).lUniqueID].nFeeling);
            // The hostel shows the affection out of 100.
            Assert.Equal((feeling + 6) + "/100", game.Label("Hostel/m_FeelNumLabel"));
            game.Touch("click MainScreen/m_DisAbleObj6");
            game.Wait(() => Hostel.g_Instance == null);
        }
    }

    /// <summary>A new player past the lessons, with only what the game gives: the quests' materials and a drawn hero.</summary>
    public class DrawnHeroTests
    {
        /// <summary>The hero's row in the open hero list (one row a hero id).</summary>
        static string Row(uint heroId)
        {
            // Gives the path of the active unit in m_Grid that holds heroId.
            return Game.PathOf(UnityEngine.Object.FindObjectsOfType<HeroUnit>().First(u => u.gameObject.activeInHierarchy && u.transform.parent.name == "m_Grid" && u.m_DBHeroData != null && u.m_DBHeroData.heroID == heroId));
        }

        /// <summary>Waits until show prints that line: the object with its marks (what it takes now).</summary>
        static void WaitShown(Game game, string line)
        {
            // Compares up to the end of the line, so a longer line that begins with the same text
            // does not match.
            game.Wait(() => game.Touch("show").Contains(line + "\n"));
        }

        /// <summary>
        /// Opens the task's list and picks hero 1003, the hero this class draws.
        /// </summary>
        static void OpenHero(Game game, string task)
        {
            game.Touch("click m_HeroBtnVer3");
            game.Touch("click " + task);
            game.Wait(() => Row(1003) != null);
            game.Touch("click " + Row(1003));
        }

        [Fact]
        public void TheFoodPickerOfANewPlayerSaysItIsEmpty()
        {
            // A fresh Game per test, so a new player is checked without the items and gold of the
            // other classes.
            using (Game game = new Game())
            {
                game.Login();
                game.Touch("click m_HeroBtnVer3");
                game.Touch("click m_HeroLevelBtn");
                game.Touch("click " + game.Showing("Hero 1", "m_Grid"));
                game.Touch("click HeroLevelUpWnd/m_ItemTrans0");
                game.Wait(() => SelectItem.g_Instance != null);

                // A new player has no food, so the picker counts 0 and shows its empty label.
                Assert.Equal("0", game.Label("SelectItem/m_ItemNum"));
                Assert.NotNull(TouchScreen.Find("SelectItem/m_NullItemLabel"));
            }
        }

        [Fact]
        public void ADrawnHeroIsFedRankedUpAndItsSkillRaisedWithTheQuestsMaterials()
        {
            using (Game game = new Game())
            {
                game.Login();
                // Claims the quest rewards that the rest of the test spends: the equipment, the
                // cakes, the soul stones and the points.
                game.ClaimQuests();
                // The quests' two copies of equipment 2006 are in the disintegration list at once.
                game.Touch("click m_EquipBtnVer3");
                game.Touch("click SelectEquipWnd/m_EquipBreakDownBtn");
                // Waits until both copies of equipment 2006 are listed at the same moment.
                game.Wait(() => UnityEngine.Object.FindObjectsOfType<EquipUnit>().Count(u => u.gameObject.activeInHierarchy && u.m_DBEquipData != null && u.m_DBEquipData.uEquipID == 2006) == 2);
                game.Touch("click MainScreen/m_DisAbleObj6");

                // The first hero draw, for free points, calls hero 3; the seal is dragged and the reveal left.
                game.Touch("click m_DrawBtnVer3");
                game.Touch("click ShopWnd/m_LotteryOne");
                game.Touch("click PopupWnd/m_ConfirmButton");
                WaitShown(game, " D  UI Root/MainPanel/MainScreen/MakeHeroWnd/m_Target");
                game.Touch("drag MakeHeroWnd/m_Target 0 100");
                game.Touch("click MakeHeroWnd/m_ToPlaytCardAnimBtn");
                WaitShown(game, "*   UI Root/MainPanel/MainScreen/MakeHeroWnd/m_BackBtn");
                game.Touch("click MakeHeroWnd/m_BackBtn");
                game.Touch("click MainScreen/m_DisAbleObj6");
                DB_HERO_DATA hero = game.Player.Heroes.Single(h => h.heroID == 1003);
                // After the free draw the player has 70 free points.
                Assert.Equal(70, game.Player.FreePoints);

                // The quest's twelve cakes take the hero past level 12, which the rank up asks.
                OpenHero(game, "m_HeroLevelBtn");
                game.Touch("click HeroLevelUpWnd/m_ItemTrans0");
                // Picks the cake unit by its item id, not by its place.
                game.Touch("click " + Game.PathOf(SelectItem.g_Instance.GetComponentsInChildren<ItemUnit>().First(u => u.m_DBItem != null && u.m_DBItem.ItemID == 13101)));
                game.Touch("click PopupWnd/m_CounterMaxButton");
                game.Touch("click PopupWnd/m_ConfirmButton");
                game.Touch("click HeroLevelUpWnd/m_ConfirmButton");
                game.Touch("click HeroLevelUpWnd/m_MergeOKBtn");
                game.Touch("click PopupWnd/m_ConfirmButton");
                // The twelve cakes take the hero to level 14.
                game.Wait(() => hero.level == 14);
                game.Touch("click MainScreen/m_DisAbleObj6");

                // Two soul stones become the hero's seals in the town shop's fragment exchange.
                game.Touch("click m_TownBtnVer3");
                game.Wait(() => TownMain.g_Instance != null && TownMain.g_Instance.gameObject.activeInHierarchy);
                // The shop is found by the name label on its building unit.
                game.Touch("click " + Game.PathOf(TownMain.g_Instance.m_BuildingsTransform.GetComponentsInChildren<BuildingUnit>().First(b => b.m_NameLabel.text == "Shop")));
                game.Touch("click SelectCocWnd/m_SwitchFragmentBtn");
                game.Wait(() => FragmentWnd.g_Instance != null && Row(1003) != null);
                game.Touch("click " + Row(1003));
                // The exchange panel names what the trade gives: the hero's seal.
                Assert.Equal("Hero 3 Seal", game.Label("FragmentWnd/m_CommodityInformation/m_AwardName"));
                Assert.StartsWith("Ranks up Hero 3;", game.Label("FragmentWnd/m_CommodityInformation/m_ItemComment"));
                game.Touch("click FragmentWnd/m_CounterPlusButton");
                game.Touch("click FragmentWnd/m_CounterPlusButton");
                game.Touch("click FragmentWnd/m_OkButton");
                // Two presses of the plus button trade for two seals with id 14003.
                game.Wait(() => game.Player.Items.Any(i => i.ItemID == 14003 && i.Num == 2));
                game.Wait(() => TouchScreen.Find("PopupWnd/m_ConfirmButton") != null);
                game.Touch("click PopupWnd/m_ConfirmButton");
                game.Touch("click MainScreen/m_DisAbleObj6");

                OpenHero(game, "m_HeroRankUpBtn");
                game.Touch("click HeroRankUpWnd/m_RankUpBtn");
                game.Touch("click PopupWnd/m_ConfirmButton");
                // With level 14 and the two seals, the rank up succeeds and the hero reaches rank
                // 2.
                game.Wait(() => hero.rank == 2);
                game.Touch("click MainScreen/m_DisAbleObj6");

                OpenHero(game, "m_HeroWndBtn");
                DB_HERO_DATA shown = GData.PlayerParams.m_Heros[hero.lUniqueID];
                // The detail shows the ranked hero's stats, which the client computed above zero.
                Assert.True(shown.nHP > 0 && shown.nAttack > 0 && shown.nDefense > 0);
                Assert.Equal(shown.nHP.ToString(), game.Label("HeroDetailWnd/m_HeroHP"));
                Assert.Equal("5.10%", game.Label("HeroDetailWnd/m_HeroCrit"));
                game.Touch("click m_Skill_1_UpgradeButton");
                game.Touch("click PopupWnd/m_CounterPlusButton");
                // One press of plus raises the target by one more level, so the single confirm
                // takes the skill from level 1 to level 3.
                Assert.Equal("Lv.1 >> Lv.3", game.Label("PopupWnd/m_SkillUpgradeInterval"));
                game.Touch("click PopupWnd/m_ConfirmButton");
                game.Wait(() => hero.bSkill_1_Level == 3);

                game.Touch("click HeroDetailWnd/m_MarkObjs1");
                // The first voice button on the voice tab is named "Login".
                Assert.Equal("Login", game.Label("m_VoiceBtnGrid/HeroDetailVoiceBtn#1/m_pName"));
            }
        }
    }
}
