// Stand-in for the game's server: the main screen's jobs — login days and the login calendar, quests and achievements, mail, stamina.
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.CommonFunction;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace GameServer
{
    public partial class GameServerStandIn
    {
        /// <summary>Claimed awards (DB_AWARD_DATA), one row per award id with its last finish time.</summary>
        const string AwardRows = "award";
        /// <summary>Progress counters (DB_AWARD_RECORD) by AwardType (the award's fintype, or 101 for the calendar) and AwardID.</summary>
        const string AwardRecordRows = "awardrecord";
        /// <summary>The player's mail (M2C_DB_MAIL_DATA).</summary>
        const string MailRows = "mail";
        /// <summary>Values: the ticks of the last day the player logged in, the last mail id.</summary>
        const string LastLoginDayValue = "lastloginday";
        const string LastMailIdValue = "lastmailid";

        /// <summary>Award days turn at 05:00 (PlayerParams.IsCanAward); login days at midnight (MainScreenControll.CheckLogin).</summary>
        const int AwardDayStartHour = 5;
        /// <summary>One stamina point comes back every 3 minutes below the cap (PlayerParams.CheckAccAP).</summary>
        static readonly TimeSpan ApInterval = TimeSpan.FromMinutes(3);
        // String rows of the client's own messages for the refusals (MainScreenControll.BuyAP).
        const uint NotEnoughPointsNote = 339;
        const uint EnergyFullNote = 1093;

        /// <summary>
        /// Before the self data: counts a new login day into the login-count and keep-login records,
        /// then sends the claimed awards and the progress records. The mail goes after the self data,
        /// whose empty MailData would clear it.
        /// </summary>
        void SendAwardData(Connection c, Player player)
        {
            AwardCountLoginDay(player, DateTime.Now);
            M2C_GetAward awards = new M2C_GetAward();
            awards.Award = player.Rows<DB_AWARD_DATA>(AwardRows).ToArray();
            awards.ActivityAward = new DB_ACTIVITYAWARD_DATA[0];
            Send(c, awards);
            SendAwardRecords(c, player);
        }

        /// <summary>
        /// On the first login of a day: one more login day (LOGIN_COUNT), and the keep-login streak
        /// (KEEP_LOGIN) one up after yesterday's login, else back to 1; past the last keep-login row it
        /// starts again. The streak's own row gets the count, the other keep-login rows none.
        /// </summary>
        void AwardCountLoginDay(Player player, DateTime now)
        {
            DateTime last = new DateTime(player.Value(LastLoginDayValue));
            if (last == now.Date)
                return;
            player.Values[LastLoginDayValue] = now.Date.Ticks;

            DB_AWARD_RECORD loginCount = AwardRecord(player, (byte)_AWARDDATA_.AwardFinType.LOGIN_COUNT, 0);
            loginCount.Count++;
            loginCount.UpdateTime = now.Ticks;

            List<_AWARDDATA_> keepRows = _AWARDDATA_.GetDataList().Where(a => a.FinType == _AWARDDATA_.AwardFinType.KEEP_LOGIN).ToList();
            DB_AWARD_RECORD streak = AwardRecord(player, (byte)_AWARDDATA_.AwardFinType.KEEP_LOGIN, 0);
            streak.Count = last == now.Date.AddDays(-1) ? streak.Count + 1 : 1;
            if (keepRows.Count > 0 && streak.Count > keepRows.Max(a => a.Finval))
                streak.Count = 1;
            streak.UpdateTime = now.Ticks;
            foreach (_AWARDDATA_ row in keepRows)
            {
                DB_AWARD_RECORD rowRecord = AwardRecord(player, (byte)_AWARDDATA_.AwardFinType.KEEP_LOGIN, row.id);
                rowRecord.Count = row.Finval == streak.Count ? streak.Count : 0;
                if (rowRecord.Count != 0)
                    rowRecord.UpdateTime = now.Ticks;
            }
        }

        /// <summary>The player's record of that type and award, made empty on first use.</summary>
        static DB_AWARD_RECORD AwardRecord(Player player, byte type, uint awardId)
        {
            List<DB_AWARD_RECORD> records = player.Rows<DB_AWARD_RECORD>(AwardRecordRows);
            DB_AWARD_RECORD record = records.FirstOrDefault(r => r.AwardType == type && r.AwardID == awardId);
            if (record == null)
            {
                record = new DB_AWARD_RECORD();
                record.uid = records.Count == 0 ? 1 : records.Max(r => r.uid) + 1;
                record.playerid = player.LoginId;
                record.AwardType = type;
                record.AwardID = awardId;
                records.Add(record);
            }
            return record;
        }

        /// <summary>Counts one more for each award of that fintype (its record by award id) and sends the records.</summary>
        void AwardCount(Connection c, Player player, _AWARDDATA_.AwardFinType type)
        {
            foreach (_AWARDDATA_ award in _AWARDDATA_.GetDataList().Where(a => a.FinType == type))
            {
                DB_AWARD_RECORD record = AwardRecord(player, (byte)type, award.id);
                record.Count++;
                record.UpdateTime = DateTime.Now.Ticks;
            }
            SendAwardRecords(c, player);
        }

        /// <summary>The quest window asks again when the award day turns (05:00): the records as they stand now.</summary>
        [Handles(ProtocolID.C2M_UpAwardRecords)]
        void UpAwardRecords(Connection c, ProtocolBase request)
        {
            AwardCountLoginDay(c.Player, DateTime.Now);
            SendAwardRecords(c, c.Player);
        }

        void SendAwardRecords(Connection c, Player player)
        {
            M2C_UpdateAwardRecord records = new M2C_UpdateAwardRecord();
            records.AwardRecordDatas = player.Rows<DB_AWARD_RECORD>(AwardRecordRows).ToArray();
            Send(c, records);
        }

        #region login calendar

        /// <summary>
        /// The first call of a day counts one more calendar day of this month (a new month starts
        /// at 1) and gives that day's row of _MONTHDATA_ (odd months 1xx, even months 2xx, the
        /// last two digits the day); the bag rows that changed go out first.
        /// </summary>
        [Handles(ProtocolID.C2M_MonthLogin)]
        void MonthLogin(Connection c, ProtocolBase request)
        {
            Player player = c.Player;
            DateTime now = DateTime.Now;
            DB_AWARD_RECORD record = AwardRecord(player, (byte)DB_AWARD_RECORD.AWARD_TYPE.LOGIN_MONTH, 0);
            DateTime last = new DateTime(record.UpdateTime);
            if (record.UpdateTime == 0 || last.Date != now.Date)
            {
                record.Count = record.UpdateTime != 0 && last.Year == now.Year && last.Month == now.Month ? record.Count + 1 : 1;
                record.UpdateTime = now.Ticks;
                _MONTHDATA_ day = _MONTHDATA_.GetMonthData(now.Month).FirstOrDefault(m => m.id % 100 == record.Count);
                if (day != null)
                {
                    M2C_SaveAward gain = new M2C_SaveAward();
                    for (int i = 0; i < day.Item.Length; i++)
                        AwardGiveItem(player, day.Item[i], Math.Max(1, day.ItemNum.ElementAtOrDefault(i)), gain);
                    for (int i = 0; i < day.Equip.Length; i++)
                        for (int n = Math.Max(1, day.EquipNum.ElementAtOrDefault(i)); n > 0; n--)
                            AwardGiveEquip(player, day.Equip[i], day.cEquipRank.ElementAtOrDefault(i), gain);
                    if (gain.Item.Length > 0)
                        Send(c, new M2C_Items() { items = gain.Item });
                    if (gain.Equip.Length > 0)
                        Send(c, new M2C_Equips() { equips = gain.Equip });
                }
                Log("C2M_MonthLogin: calendar day " + record.Count + (day == null ? ", no row" : ", row " + day.id));
            }
            M2C_MonthLogin reply = new M2C_MonthLogin();
            reply.AwardRecord = record;
            reply.Resources = player.Resources;
            reply.points = MakePoints(player);
            Send(c, reply);
        }

        #endregion

        #region quests and achievements

        /// <summary>
        /// Claims one award that is open and reached; a refused claim gets the progress records back,
        /// as they stand, so the client's list shows the truth.
        /// </summary>
        [Handles(ProtocolID.C2M_SaveAward)]
        void SaveAward(Connection c, ProtocolBase request)
        {
            C2M_SaveAward req = (C2M_SaveAward)request;
            Player player = c.Player;
            _AWARDDATA_ award = _AWARDDATA_.GetData(req.uAwardID);
            if (req.cType != 0 || award == null || !AwardCanClaim(player, award, DateTime.Now))
            {
                Log("C2M_SaveAward: award " + req.uAwardID + " refused");
                SendAwardRecords(c, player);
                return;
            }
            M2C_SaveAward reply = new M2C_SaveAward();
            reply.uAwardID = award.id;
            reply.cType = 0;
            AwardClaim(player, award, reply);
            Log("C2M_SaveAward: award " + award.id + " claimed");
            Send(c, reply);
        }

        /// <summary>Claims every listed award that is open and reached, one category of rewards each.</summary>
        [Handles(ProtocolID.C2M_FastGet)]
        void FastGet(Connection c, ProtocolBase request)
        {
            C2M_FastGet req = (C2M_FastGet)request;
            Player player = c.Player;
            M2C_SaveAward gain = new M2C_SaveAward();
            List<_AWARDDATA_> claimed = new List<_AWARDDATA_>();
            List<CategoryAward> categories = new List<CategoryAward>();
            foreach (uint id in req.uNormalAward.Distinct())
            {
                _AWARDDATA_ award = _AWARDDATA_.GetData(id);
                if (award == null || !AwardCanClaim(player, award, DateTime.Now))
                    continue;
                M2C_SaveAward one = new M2C_SaveAward();
                AwardClaim(player, award, one);
                gain.Money += one.Money;
                gain.FreePoint += one.FreePoint;
                gain.Reputation += one.Reputation;
                gain.Item = gain.Item.Where(i => !one.Item.Contains(i)).Concat(one.Item).ToArray();
                gain.Equip = gain.Equip.Concat(one.Equip).ToArray();
                claimed.Add(award);
                CategoryAward category = new CategoryAward();
                category.stTitleName = award.Name;
                category.dbItemDatas = one.getItems;
                category.dbEquipDatas = one.Equip;
                categories.Add(category);
            }
            M2C_FastGet reply = new M2C_FastGet();
            reply.Money = gain.Money;
            reply.FreePoint = gain.FreePoint;
            reply.Reputation = gain.Reputation;
            reply.Item = gain.Item;
            reply.Equip = gain.Equip;
            reply.uNormalAward = claimed.Select(a => a.id).ToArray();
            reply.categoryAwards = categories.ToArray();
            Log("C2M_FastGet: " + claimed.Count + " of " + req.uNormalAward.Length + " claimed");
            Send(c, reply);
        }

        /// <summary>
        /// PlayerParams.IsCanAward and IsGetAward on the server's side: the award before it claimed;
        /// a once-only award never claimed, another not claimed this award day (05:00 to 05:00) and
        /// open on this day of the week; and its target reached.
        /// </summary>
        bool AwardCanClaim(Player player, _AWARDDATA_ award, DateTime now)
        {
            List<DB_AWARD_DATA> claimed = player.Rows<DB_AWARD_DATA>(AwardRows);
            if (award.Before != 0 && !claimed.Any(a => a.uAwardID == award.Before))
                return false;
            DateTime day = now.AddHours(-AwardDayStartHour).Date;
            DB_AWARD_DATA done = claimed.FirstOrDefault(a => a.uAwardID == award.id);
            if (done != null && (award.Type == _AWARDDATA_.AwardType.ONCE || done.lFinishTime.AddHours(-AwardDayStartHour).Date == day))
                return false;
            if (award.Type != _AWARDDATA_.AwardType.ONCE && !AwardOpenOn(award.DailyType, day.DayOfWeek))
                return false;
            int progress = AwardProgress(player, award, now);
            return award.FinType == _AWARDDATA_.AwardFinType.LOGIN_COUNT ? progress == award.Finval : progress >= award.Finval;
        }

        static bool AwardOpenOn(_AWARDDATA_.DAILY_TYPE dailyType, DayOfWeek dayOfWeek)
        {
            int day = dayOfWeek == DayOfWeek.Sunday ? 7 : (int)dayOfWeek;
            switch (dailyType)
            {
                case _AWARDDATA_.DAILY_TYPE.DAILY: return true;
                case _AWARDDATA_.DAILY_TYPE.W135: return day == 1 || day == 3 || day == 5;
                case _AWARDDATA_.DAILY_TYPE.W246: return day == 2 || day == 4 || day == 6;
                case _AWARDDATA_.DAILY_TYPE.NONE: return false;
                default: return day == (int)dailyType;
            }
        }

        /// <summary>
        /// The award's progress from the player's state where its fintype reads the state (level,
        /// gold, bought points, heroes, the newcomer set Finterm..Finterm2), else from its record.
        /// </summary>
        int AwardProgress(Player player, _AWARDDATA_ award, DateTime now)
        {
            switch (award.FinType)
            {
                case _AWARDDATA_.AwardFinType.LOGIN_COUNT:
                    return AwardRecord(player, (byte)award.FinType, 0).Count;
                case _AWARDDATA_.AwardFinType.PLAYER_LEVEL:
                    return player.Resources.level;
                case _AWARDDATA_.AwardFinType.MONEY_NUM:
                    return (int)Math.Min(int.MaxValue, player.Resources.money);
                case _AWARDDATA_.AwardFinType.OVER_POINT:
                    return (int)Math.Min(int.MaxValue, player.TotalPoints);
                case _AWARDDATA_.AwardFinType.HERO_LEVEL_NUM:
                    return player.Heroes.Where(h => h.heroID == award.Finterm).Select(h => (int)h.level).DefaultIfEmpty(0).Max();
                case _AWARDDATA_.AwardFinType.HERO_RANK:
                    return player.Heroes.Count(h => h.rank >= award.Finterm && h.level >= award.Finterm2);
                case _AWARDDATA_.AwardFinType.NEWCOMER_MAIN_OVER:
                    for (uint id = award.Finterm; id <= award.Finterm2; id++)
                    {
                        _AWARDDATA_ part = _AWARDDATA_.GetData(id);
                        if (!player.Rows<DB_AWARD_DATA>(AwardRows).Any(a => a.uAwardID == id) && (part == null || !AwardCanClaim(player, part, now)))
                            return 0;
                    }
                    return 1;
                default:
                    return AwardRecord(player, (byte)award.FinType, award.id).Count;
            }
        }

        /// <summary>Gives the award's items and equipment into gain and marks it claimed now.</summary>
        void AwardClaim(Player player, _AWARDDATA_ award, M2C_SaveAward gain)
        {
            for (int i = 0; i < award.Item.Length; i++)
                AwardGiveItem(player, award.Item[i], (int)Math.Max(1u, award.ItemNum.ElementAtOrDefault(i)), gain);
            for (int i = 0; i < award.Equip.Length; i++)
                AwardGiveEquip(player, award.Equip[i], award.EquipRank.ElementAtOrDefault(i), gain);
            List<DB_AWARD_DATA> claimed = player.Rows<DB_AWARD_DATA>(AwardRows);
            DB_AWARD_DATA done = claimed.FirstOrDefault(a => a.uAwardID == award.id);
            if (done == null)
            {
                done = new DB_AWARD_DATA();
                done.uAwardID = award.id;
                claimed.Add(done);
            }
            done.lFinishTime = DateTime.Now;
        }

        /// <summary>
        /// Currency items (_ITEMDATA_.IsCurrencyType) add num times uParam1[0] of gold, points or
        /// reputation; other items go onto their stack in the bag (gain.Item), and what came into
        /// gain.getItems.
        /// </summary>
        void AwardGiveItem(Player player, uint itemId, int num, M2C_SaveAward gain)
        {
            _ITEMDATA_ data = _ITEMDATA_.GetData(itemId);
            if (data == null || num <= 0)
                return;
            if (data.cType == (byte)_ITEMDATA_.ITEMTYPE.MONEY || data.cType == (byte)_ITEMDATA_.ITEMTYPE.POINT || data.cType == (byte)_ITEMDATA_.ITEMTYPE.REPUTATION)
            {
                long amount = (long)num * data.uParam1.ElementAtOrDefault(0);
                if (data.cType == (byte)_ITEMDATA_.ITEMTYPE.MONEY)
                {
                    player.Resources.money += amount;
                    gain.Money += amount;
                }
                else if (data.cType == (byte)_ITEMDATA_.ITEMTYPE.POINT)
                {
                    player.FreePoints += amount;
                    player.TotalFreePoints += amount;
                    gain.FreePoint += amount;
                }
                else
                {
                    player.Resources.reputation += amount;
                    gain.Reputation += amount;
                }
                return;
            }
            DB_ITEM_DATA stack = ShopGoods.AddItem(player, itemId, num);
            if (!gain.Item.Contains(stack))
                gain.Item = gain.Item.Concat(new[] { stack }).ToArray();
            DB_ITEM_DATA got = DB_ITEM_DATA.CreateItem(itemId, num, player.LoginId);
            got.lUniqueID = stack.lUniqueID;
            gain.getItems = gain.getItems.Concat(new[] { got }).ToArray();
        }

        /// <summary>A new piece of equipment at the rank given, or its initial rank.</summary>
        void AwardGiveEquip(Player player, uint equipId, byte rank, M2C_SaveAward gain)
        {
            _EQUIPDATA_ data = _EQUIPDATA_.GetData(equipId);
            if (data == null)
                return;
            DB_EQUIP_DATA equip = WholeHero.CreateEquip(equipId, rank != 0 ? rank : Math.Max((byte)1, data.cInitRank), player.LoginId);
            equip.lUniqueID = player.NewUid(equip.lUniqueID);
            player.Equips.Add(equip);
            gain.Equip = gain.Equip.Concat(new[] { equip }).ToArray();
        }

        #endregion

        #region mail

        /// <summary>
        /// Puts a mail in the player's box (as the game's back end does), with the next id and, if
        /// none is given, the time now; a player on the map gets the box anew.
        /// </summary>
        public void SendMail(Player player, M2C_DB_MAIL_DATA mail)
        {
            lock (m_Lock)
            {
                player.Values[LastMailIdValue] = player.Value(LastMailIdValue) + 1;
                mail.lUniqueID = player.Value(LastMailIdValue);
                if (mail.SendTime == DateTime.MinValue)
                    mail.SendTime = DateTime.Now;
                mail.ReceiverID = player.InviteId;
                mail.Receiver = player.Name;
                player.Rows<M2C_DB_MAIL_DATA>(MailRows).Add(mail);
                Save();
                foreach (Connection c in m_Connections.Where(o => o.IsMap && o.Player == player))
                    SendMailList(c, player);
            }
        }

        /// <summary>A new character's welcome mail from the system, with Player.WelcomeItem and Player.WelcomeMoney.</summary>
        void SendWelcomeMail(Player player)
        {
            M2C_DB_MAIL_DATA mail = new M2C_DB_MAIL_DATA();
            mail.Sender = "System";
            mail.Title = "Welcome";
            mail.Content = "Welcome, " + player.Name + "! Here is a gift for the road.";
            mail.get1 = new[] { (int)M2C_DB_MAIL_DATA.GET_TYPE.ITEM, (int)Player.WelcomeItem, Player.WelcomeItemNum };
            mail.get2 = new[] { (int)M2C_DB_MAIL_DATA.GET_TYPE.MONEY, Player.WelcomeMoney, 0 };
            mail.SetSystemMail();
            SendMail(player, mail);
        }

        void SendMailList(Connection c, Player player)
        {
            M2C_PlayerMail mails = new M2C_PlayerMail();
            mails.playerMailDBData = player.Rows<M2C_DB_MAIL_DATA>(MailRows).ToArray();
            Send(c, mails);
        }

        static M2C_DB_MAIL_DATA FindMail(Player player, long id)
        {
            return player.Rows<M2C_DB_MAIL_DATA>(MailRows).FirstOrDefault(m => m.lUniqueID == id);
        }

        [Handles(ProtocolID.C2M_ReadMail)]
        void ReadMail(Connection c, ProtocolBase request)
        {
            M2C_DB_MAIL_DATA mail = FindMail(c.Player, ((C2M_ReadMail)request).lUniqueID);
            if (mail == null)
                return;
            mail.SetRead(true);
            Send(c, new M2C_ReadMail() { lUniqueID = mail.lUniqueID });
        }

        [Handles(ProtocolID.C2M_ReadMailList)]
        void ReadMailList(Connection c, ProtocolBase request)
        {
            M2C_DB_MAIL_DATA[] mails = ((C2M_ReadMailList)request).lUniqueIDS.Select(id => FindMail(c.Player, id)).Where(m => m != null).ToArray();
            foreach (M2C_DB_MAIL_DATA mail in mails)
                mail.SetRead(true);
            Send(c, new M2C_ReadMailList() { mMailS = mails });
        }

        /// <summary>Takes one mail's rewards; the taken mail leaves the box, as it leaves the client's.</summary>
        [Handles(ProtocolID.C2M_GetMailAward)]
        void GetMailAward(Connection c, ProtocolBase request)
        {
            Player player = c.Player;
            M2C_DB_MAIL_DATA mail = FindMail(player, ((C2M_GetMailAward)request).lUniqueID);
            if (mail == null || mail.IsGetAward() || (mail.get1[0] == 0 && mail.get2[0] == 0))
                return;
            M2C_SaveAward gain = new M2C_SaveAward();
            List<DB_HERO_DATA> heroes = new List<DB_HERO_DATA>();
            MailTake(player, mail, gain, heroes);
            M2C_GetMailAward reply = new M2C_GetMailAward();
            reply.lUniqueID = mail.lUniqueID;
            reply.nPoint = (int)gain.FreePoint;
            reply.nMoney = (int)gain.Money;
            reply.nReputation = (int)gain.Reputation;
            reply.heros = heroes.ToArray();
            reply.items = gain.Item;
            reply.getDbItemDatas = gain.getItems;
            reply.equips = gain.Equip;
            reply.Resources = player.Resources;
            reply.Points = MakePoints(player);
            Send(c, reply);
        }

        [Handles(ProtocolID.C2M_GetListMailAward)]
        void GetListMailAward(Connection c, ProtocolBase request)
        {
            Player player = c.Player;
            M2C_SaveAward gain = new M2C_SaveAward();
            List<DB_HERO_DATA> heroes = new List<DB_HERO_DATA>();
            List<long> taken = new List<long>();
            foreach (long id in ((C2M_GetListMailAward)request).lUniqueIDs)
            {
                M2C_DB_MAIL_DATA mail = FindMail(player, id);
                if (mail == null || mail.IsGetAward() || (mail.get1[0] == 0 && mail.get2[0] == 0))
                    continue;
                MailTake(player, mail, gain, heroes);
                taken.Add(id);
            }
            M2C_GetListMailAward reply = new M2C_GetListMailAward();
            reply.lUniqueIDs = taken.ToArray();
            reply.nPoint = (int)gain.FreePoint;
            reply.nMoney = (int)gain.Money;
            reply.nReputation = (int)gain.Reputation;
            reply.heros = heroes.ToArray();
            reply.items = gain.Item;
            reply.getDbItemDatas = gain.getItems;
            reply.equips = gain.Equip;
            reply.Resources = player.Resources;
            reply.Points = MakePoints(player);
            Send(c, reply);
        }

        /// <summary>
        /// Gives get1 and get2 (kind, data, count: M2C_DB_MAIL_DATA.GET_TYPE; a hero's count is its
        /// rank, reputation, gold, points and stamina carry the amount in data) and removes the mail.
        /// </summary>
        void MailTake(Player player, M2C_DB_MAIL_DATA mail, M2C_SaveAward gain, List<DB_HERO_DATA> heroes)
        {
            foreach (int[] get in new[] { mail.get1, mail.get2 })
            {
                switch ((M2C_DB_MAIL_DATA.GET_TYPE)get[0])
                {
                    case M2C_DB_MAIL_DATA.GET_TYPE.HERO:
                        _HERODATA_ heroData = _GAMEDATA_<uint, _HERODATA_>.GetData((uint)get[1]);
                        if (heroData == null)
                            break;
                        DB_HERO_DATA hero = WholeHero.CreateHero(heroData.id, (byte)Math.Min(heroData.cMaxRank, Math.Max(heroData.cInitRank, (byte)get[2])), player.LoginId);
                        hero.lUniqueID = player.NewUid(hero.lUniqueID);
                        player.Heroes.Add(hero);
                        heroes.Add(hero);
                        break;
                    case M2C_DB_MAIL_DATA.GET_TYPE.ITEM:
                        AwardGiveItem(player, (uint)get[1], get[2], gain);
                        break;
                    case M2C_DB_MAIL_DATA.GET_TYPE.REPUTATION:
                        player.Resources.reputation += get[1];
                        gain.Reputation += get[1];
                        break;
                    case M2C_DB_MAIL_DATA.GET_TYPE.MONEY:
                        player.Resources.money += get[1];
                        gain.Money += get[1];
                        break;
                    case M2C_DB_MAIL_DATA.GET_TYPE.POINT:
                        player.FreePoints += get[1];
                        player.TotalFreePoints += get[1];
                        gain.FreePoint += get[1];
                        break;
                    case M2C_DB_MAIL_DATA.GET_TYPE.AP:
                        player.Resources.ap += get[1];
                        break;
                    case M2C_DB_MAIL_DATA.GET_TYPE.EQUIP:
                        for (int n = Math.Max(1, get[2]); n > 0; n--)
                            AwardGiveEquip(player, (uint)get[1], 0, gain);
                        break;
                }
            }
            player.Rows<M2C_DB_MAIL_DATA>(MailRows).Remove(mail);
        }

        /// <summary>Deletes a mail without rewards or with its rewards taken.</summary>
        [Handles(ProtocolID.C2M_DelMail)]
        void DelMail(Connection c, ProtocolBase request)
        {
            M2C_DB_MAIL_DATA mail = FindMail(c.Player, ((C2M_DelMail)request).lUniqueID);
            if (mail == null || (!mail.IsGetAward() && (mail.get1[0] != 0 || mail.get2[0] != 0)))
                return;
            c.Player.Rows<M2C_DB_MAIL_DATA>(MailRows).Remove(mail);
            Send(c, new M2C_DelMail() { lUniqueID = mail.lUniqueID });
        }

        #endregion

        #region stamina

        /// <summary>
        /// Fills stamina to the level's cap (_EXPDATA_.g_EnergyLimit) for the price of
        /// _PRICEDATA_.GetEnergyResume, paid points first (PlayerParams.DecPoints); refused with the
        /// client's own notes when stamina is full or the points are short.
        /// </summary>
        [Handles(ProtocolID.C2M_EnergyResume)]
        void EnergyResume(Connection c, ProtocolBase request)
        {
            Player player = c.Player;
            int limit = ApSettle(player);
            int price = _PRICEDATA_.GetEnergyResume();
            bool full = player.Resources.ap + player.Resources.nBonusap >= limit;
            if (full || player.Points + player.FreePoints < price)
            {
                Send(c, new M2C_Note() { stringXID = full ? EnergyFullNote : NotEnoughPointsNote });
                return;
            }
            long fromPoints = Math.Min(player.Points, price);
            player.Points -= fromPoints;
            player.FreePoints -= price - fromPoints;
            player.Resources.ap = limit;
            player.Resources.lastaptime = DateTime.Now.Ticks;
            Log("C2M_EnergyResume: stamina " + limit + " for " + price + " points");
            M2C_EnergyResume reply = new M2C_EnergyResume();
            reply.resources = player.Resources;
            reply.points = MakePoints(player);
            Send(c, reply);
        }

        /// <summary>
        /// PlayerParams.CheckAccAP on the server's side: one point for each whole interval since
        /// lastaptime (none set counts as one) while below the cap, and the clock moves on by whole
        /// intervals; stamina over the cap falls to it, and bonus stamina tops up the gap to it, both
        /// restarting the clock now. Returns the cap (_EXPDATA_.g_EnergyLimit at the player's level).
        /// </summary>
        static int ApSettle(Player player)
        {
            M2C_Resources res = player.Resources;
            int limit = (int)_EXPDATA_.g_EnergyLimit.GetExp(res.level);
            DateTime now = DateTime.Now;
            long intervals = res.lastaptime <= 0 ? 1 : now.Ticks <= res.lastaptime ? 0 : (now.Ticks - res.lastaptime) / ApInterval.Ticks;
            long time = res.lastaptime <= 0 ? now.Ticks : res.lastaptime + intervals * ApInterval.Ticks;
            if (intervals > 0)
            {
                if (res.ap < limit)
                    res.ap = (int)Math.Max(0, res.ap + intervals);
                if (res.ap > limit)
                {
                    res.ap = limit;
                    time = now.Ticks;
                }
            }
            if (res.ap < limit && res.nBonusap > 0)
            {
                int moved = Math.Min(limit - res.ap, res.nBonusap);
                res.nBonusap -= moved;
                res.ap += moved;
                time = now.Ticks;
            }
            else if (intervals == 0)
                return limit;
            res.lastaptime = time;
            return limit;
        }

        #endregion
    }
}
