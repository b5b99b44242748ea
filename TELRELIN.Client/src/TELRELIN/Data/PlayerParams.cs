/*
 * Keeps the client's copy of one player's state: resources, heroes, equipment, items, friends,
 * mail, awards, guild, town and activity data. Network handlers fill it through Load methods,
 * which clear a collection and refill it, and through Update or Add methods, which insert or
 * replace records by unique id. Query methods derive limits, combat force, award eligibility and
 * upgrade readiness from the collections and the game data tables. Action points (AP) build up
 * over time through CheckAccAPInner, so GetRealAP must run before AP is read or changed. Markers
 * for records the player has already seen are kept in PlayerPrefs as slash-delimited id lists.
 */
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace TELRELIN.Data
{
	/// <summary>
	/// Many checks in the NewData region read the global GData.PlayerParams instead of this
	/// instance, so they give correct answers only for the object held there.
	/// </summary>
	public class PlayerParams
	{
		public ActivityPVPInfo m_MainPVPInfo;
		public int m_GuildRanking;
		/// <summary>
		/// Account id of this player; GetDbGuildMemberData matches guild members against it, and
		/// UpdateItemDataEX stamps the item records it creates with it.
		/// </summary>
		public long m_lLoginID;
		/// <summary>
		/// Key into m_Heros; GetLeader returns null when no hero with this key is present.
		/// </summary>
		public long m_lLeader;
		public long m_lExp;
		/// <summary>
		/// Written only by SetLevel, as the table experience of the current level and of the next
		/// one, so these two bounds describe the level last passed to SetLevel.
		/// </summary>
		public long m_lExpLowerBoundary;
		public long m_lExpHigherBoundary;
		public long m_lgovernment;
		public uint m_ChatPicXid;
		public uint m_FriendHeroXID;
		public uint m_PlayerSkillID;
		/// <summary>
		/// Works as a high-water mark of friend unique ids: friends whose lUniqueID is above it
		/// count as new in GetNewFriendNumber, and GetFriendMaxID never returns less than it.
		/// </summary>
		public long m_lFriendNumber;
		public byte m_cServant;
		/// <summary>
		/// Bit set tested by CheckTutorFlag with single-bit masks; a set bit makes that check
		/// return 0.
		/// </summary>
		public long m_lTutorFlag;
		/// <summary>
		/// Each expansion step adds five slots on top of the level-based table limit in
		/// GetHeroLimit, GetEquipLimit, IsHeroFull and IsEquipFull.
		/// </summary>
		public int m_nHeroExpand;
		public int m_nEquipExpand;
		/// <summary>
		/// Compared against GetItemStackNum in IsItemFull to report a full item bag.
		/// </summary>
		public int m_nItemLimit;
		public int m_nFriendLimitEx;
		public uint m_InviteNumber;
		public long m_WorldBossUpdateTime;
		public long m_GuildBossUpdateTime;
		public uint m_uFlag;
		public bool m_IsInvite;
		/// <summary>
		/// Stored AP and bonus AP are correct only as of m_lLastAPTime; GetRealAP advances them to
		/// the current server time and writes them back.
		/// </summary>
		public int m_AP;
		public int m_BonusAP;
		/// <summary>
		/// DateTime ticks of the last point up to which AP has been credited; a value of zero or
		/// less makes CheckAccAPInner credit one span.
		/// </summary>
		public long m_lLastAPTime;
		public byte m_cType;
		public long m_lGuildID;
		public long m_lLoginTime;
		public bool m_bornMonstor;
		public int m_ActivityPoint;
		public uint m_uBuyEnergyTimes;
		public long m_lBuyEnergyDate;
		public byte m_cGoExploreTimes;
		public long m_lGoExploreDate;
		public uint m_uBuyExploreTimes;
		public long m_lBuyExploreDate;
		/// <summary>
		/// Paid and free point balances, plus their running totals, kept private so that changes go
		/// through the setters, AddPoints, AddFreePoints and DecPoints.
		/// </summary>
		private long m_lPoints;
		private long m_lFreePoints;
		private long m_lTotalPoints;
		private long m_lTotalFreePoints;
		public int m_iFriendPoint;
		public long m_lMoney;
		private long m_lReputation;
		public long m_lPVP_Point;
		/// <summary>
		/// Held in DateTime ticks and compared with server time in ChickMomoHeadTime.
		/// </summary>
		public long m_MomoHead;
		public long m_CostOnPoint;
		/// <summary>
		/// DateTime.Now ticks until which CanClickBtn refuses; it starts at 0, so the first call is
		/// always accepted.
		/// </summary>
		public long m_ClickBtnTick;

		/// <summary>
		/// The field initializer runs when the object is built, so this holds Unity's real time in
		/// seconds at construction.
		/// </summary>
		public float m_GlobalTime = Time.realtimeSinceStartup;                                 // 游戏全局时间，不会重置

		// 复杂数据结构
		public SortedList<long, DB_HERO_DATA> m_Heros = new SortedList<long, DB_HERO_DATA>();                       // 英雄
		/// <summary>
		/// Keyed by pFriendID; LoadFriend uses Add, so each id in a loaded array must be unique.
		/// </summary>
		public SortedList<string, DB_FRIEND_DATA> m_Friends = new SortedList<string, DB_FRIEND_DATA>();
		public SortedList<uint, uint> m_Map = new SortedList<uint, uint>();                    // 章节数据
		public SortedList<uint, uint> m_MapN = new SortedList<uint, uint>();                   // 章节数据
		public SortedList<uint, uint> m_MapH = new SortedList<uint, uint>();                   // 章节数据
        public Dictionary<string, DB_FRIEND_DATA> m_Stranger = new Dictionary<string, DB_FRIEND_DATA>(); // 陌生人
		public Dictionary<long, DB_HERO_DATA> m_FriendHeros = new Dictionary<long, DB_HERO_DATA>();     // 搜索查看
		public Dictionary<long, DB_HERO_DATA> m_StrangerHeros = new Dictionary<long, DB_HERO_DATA>();
        public List<string> m_BattleFriendCold = new List<string>();
		public SortedList<uint, DB_HEROBOOK_DATA> m_HeroBookList = new SortedList<uint, DB_HEROBOOK_DATA>();
        public SortedList<long, M2C_DB_MAIL_DATA> m_Mails = new SortedList<long, M2C_DB_MAIL_DATA>();
		public SortedList<long, DB_ITEM_DATA> m_Items = new SortedList<long, DB_ITEM_DATA>();
		/// <summary>
		/// Keyed by lUID; award and support checks search the values by uMapXID instead.
		/// </summary>
		public Dictionary<long, DB_MAP_DATA> m_Maps = new Dictionary<long, DB_MAP_DATA>();                     // 地图地块各星数据
		public SortedList<uint, DB_AWARD_DATA> m_Awards = new SortedList<uint, DB_AWARD_DATA>();                   // 已经领取成就
        public List<DB_AWARD_RECORD> m_AwardRecords = new List<DB_AWARD_RECORD>();
		public SortedList<uint, DB_EXPLOREMAP_DATA> m_ExploreMaps = new SortedList<uint, DB_EXPLOREMAP_DATA>();           // 探索地图列表
		public Dictionary<uint, DB_EXPLORE_DATA> m_ExploreDataS = new Dictionary<uint, DB_EXPLORE_DATA>();              // 探索队伍有探索数据
		public Dictionary<uint, DB_EXPLOREBONUS_DATA> m_ExploreBonusDataS = new Dictionary<uint, DB_EXPLOREBONUS_DATA>(); // 探索队伍有探索加成
		public Dictionary<long, DB_TECH_DATA> m_TechDataS = new Dictionary<long, DB_TECH_DATA>();                      // 玩家科技列表
		public Dictionary<long, DB_EVENTBOOK_DATA> m_EventBookDataS = new Dictionary<long, DB_EVENTBOOK_DATA>();        // 事件簿
		public Dictionary<uint, DB_COLLECT_EQUIP_DATA> m_CollectEquipDataS = new Dictionary<uint, DB_COLLECT_EQUIP_DATA>();
		public List<DB_ACTIVITYAWARD_DATA> m_ActivityAwardList = new List<DB_ACTIVITYAWARD_DATA>();    // 活动领取奖项
		/// <summary>
		/// Filled only by CalAward; GetAllAwardCount and GetShowAwardByFinType read it, so they
		/// reflect the last CalAward call.
		/// </summary>
		public List<_AWARDDATA_> m_GetAwards = new List<_AWARDDATA_>();
		public List<uint> m_ItemChanges = new List<uint>();
		public DateTime m_NextTime = new DateTime();
		public List<DB_IAB_DATA> m_IabDatas = new List<DB_IAB_DATA>();       // IAB購買數據

		// 简单数据
		public string m_pName = string.Empty;   // 玩家名
		public int m_iLevel = 1;		// 等级
		public string m_pInviteId = string.Empty;	// 邀请码
		public string m_pIntro = string.Empty;	// 简介
		public int m_nLastUseParty = 1;

		public SortedList<long, DB_EQUIP_DATA> m_Equips = new SortedList<long, DB_EQUIP_DATA>();

		public List<DB_ACTIVITY_DATA> m_Activities = new List<DB_ACTIVITY_DATA>();
		public DB_IABLIMIT_DATA m_DBIabLimitData = new DB_IABLIMIT_DATA();     // 每個Week、Day、Month時間內購買總價

		public DB_TOWN_DATA m_DBTownData = new DB_TOWN_DATA();
		/// <summary>
		/// Five slots that all start at -1.
		/// </summary>
		public int[] m_TownTreasureNodeIndexs = new int[] { -1, -1, -1, -1, -1 };
		public SortedList<long, DB_TOWN_TREASURE_DATA> m_DBTownTreasureDataSortedList = new SortedList<long, DB_TOWN_TREASURE_DATA>();

        public DB_WORLDBOSS_DATA m_WorldBoss = new DB_WORLDBOSS_DATA();

		public DB_WORLDBOSS_DATA m_ActivityWorldBoss = new DB_WORLDBOSS_DATA();

        public DB_WORLD_MONSTER_BOSS_DATA m_MonsterBoss = new DB_WORLD_MONSTER_BOSS_DATA();

        public DB_ENCOUNTERBATTLE_DATA m_DBEncounterBattleData = new DB_ENCOUNTERBATTLE_DATA();    // 遇敌模式资料
        public List<DB_AWARDSETPOINT_DATA> m_AwardSetPoints = new List<DB_AWARDSETPOINT_DATA>();


		public string m_pVerify = string.Empty;     // 验证码
		public string m_pMessage = string.Empty;    // 留言
		/// <summary>
		/// Eleven counters, all zero until set elsewhere.
		/// </summary>
		public int[] m_DailyActivity = new int[11];

		public string m_sBattleUID = string.Empty;

		public List<DB_DRAW_ACTIVITY_DATA> m_dbDrawActivityDataList = new List<DB_DRAW_ACTIVITY_DATA>();

		public int m_FightBossProb = 0;
		public DateTime m_NextFightBossTime = DateTime.MinValue;

		public DB_GUILD_DATA m_DbGuildData = new DB_GUILD_DATA();
		public List<DB_GUILD_MEMBER_DATA> m_DbGuildMemberDataList = new List<DB_GUILD_MEMBER_DATA>();
		public List<DB_GUILD_APPLY_DATA> m_DbGuildApplyDataList = new List<DB_GUILD_APPLY_DATA>();
		public List<DB_GUILD_LOG_DATA> m_DbGuildLogDataList = new List<DB_GUILD_LOG_DATA>();
		public DB_GUILD_GYM_DATA m_DbGuildGymData = new DB_GUILD_GYM_DATA();
		public List<DB_GUILD_GYM_MACHINE_DATA> m_DbGuildGymMachineDataList = new List<DB_GUILD_GYM_MACHINE_DATA>();

		public SortedList<long, DB_GOVERNMENT_DATA> m_GovernmentList = new SortedList<long, DB_GOVERNMENT_DATA>();    // 皇帝命令
		/// <summary>
		/// Pending entries keyed by InviteID; the list below keys its entries by InviteeID instead.
		/// </summary>
		public Dictionary<string, M2C_DB_CHECKFRIEND_DATA> m_CheckFriendList = new Dictionary<string, M2C_DB_CHECKFRIEND_DATA>();
		public Dictionary<string, M2C_DB_CHECKFRIEND_DATA> m_CheckAddFriendList = new Dictionary<string, M2C_DB_CHECKFRIEND_DATA>();

		/// <summary>
		/// Keyed by nActivityID * 65535 + nBattleID, as built in LoadActivityLogData; the sorted
		/// dictionary keeps entries in key order.
		/// </summary>
		public SortedDictionary<uint, M2C_ACTIVITYLOG_DATA> m_ActivityLogList = new SortedDictionary<uint, M2C_ACTIVITYLOG_DATA>();
		public List<DB_DIALOG_DATA> m_DBDialogDataList = new List<DB_DIALOG_DATA>();

		public DateTime m_BirthDate = DateTime.MinValue;
		/// <summary>
		/// Stays -1 until LoadSelfData copies the server value.
		/// </summary>
		public int m_ReleaseActivityChapter = -1;

		public Dictionary<uint, DB_ACTIVITY_PURCHASE_DATA> m_ActivityPurchase = new Dictionary<uint, DB_ACTIVITY_PURCHASE_DATA>();

		public DB_GUILD_MEMBER_DATA GetDbGuildMemberData()
		{
			// Returns this player's own entry among the guild members, matched on m_lLoginID, or
			// null when none matches.
			return m_DbGuildMemberDataList.Find(data => data.accountID == m_lLoginID);
		}
		public void UpdateDbGuildMemberData(DB_GUILD_MEMBER_DATA dbGuildMemberData)
		{
			// Removes the old entry for this player and then appends the new one, so the list ends
			// with one entry for this account; when no old entry exists only the append takes
			// effect.
			m_DbGuildMemberDataList.Remove(GetDbGuildMemberData());
			m_DbGuildMemberDataList.Add(dbGuildMemberData);
		}

		public List<DB_GUILD_LOG_DATA> GetDbGuildLogDataList(DB_GUILD_LOG_DATA.Type type)
		{
			// Keeps logs of the given type whose recordTime falls within the last
			// GetLoadGuildLogDays days before server time, oldest first; for example, with 7 days,
			// a record 8 days old is dropped.
			return m_DbGuildLogDataList
				.FindAll(data => data.recordTime >= GData.ServerTime.AddDays(-_GAMEVAL_.GetLoadGuildLogDays()) && data.typeValue == (int)type)
				.OrderBy(data => data.recordTime).ToList();
		}
        // 数值计算
        private long GetResource(float f, int factory, long limit, float time)
        {
            // Output per hour (factory) times elapsed seconds divided by 3600: with f = 0, time =
            // 1800 and factory = 100, n = 50. The result is then clamped to the range 0 to limit.
            long n = (long)((time - f) * factory / 3600.0f);
            if (n > limit)
            {
                n = limit;
            }
            else if (n < 0)
                n = 0;
            return n;
        }

        private long AddResource(float f, long add, int factory, long limit)
        {
            // Amount accumulated since start time f at the hourly rate, measured against Unity
            // real time in seconds.
            long n = (long)((Time.realtimeSinceStartup - f) * factory / 3600.0f);
            if (n > limit)
            {
                // When accumulation already exceeds the cap, add is reduced by the excess (limit -
                // n is negative here).
                add += limit - n;
            }
            // Returns a start time moved earlier by the seconds needed to produce add units; with
            // factory 100 and add 50, f moves back by 1800 seconds, so later readings show 50
            // more.
            return (long)(f + (-add * 3600.0f / factory));
        }

		public int GetFeeling(long uid)
		{
			// Searches by the stored lUniqueID rather than by key and returns 0 when no hero
			// matches uid.
			foreach (KeyValuePair<long, DB_HERO_DATA> pair in m_Heros)
			{
				long lUniqueID = pair.Value.lUniqueID;
				if (lUniqueID.Equals(uid))
				{
					return pair.Value.nFeeling;
				}
			}
			return 0;
		}

        public bool IsHeroMaxLevel(DB_HERO_DATA heroData)
        {
            // A hero counts as maxed either at the global level and exp cap, or at the level cap
            // from its own GetLevelLimit(0) with at least the exp that level needs.
            if (heroData.level >= _EXPDATA_.g_HeroExp.GetMaxLevel() && heroData.exp >= _EXPDATA_.g_HeroExp.GetMaxExp())
            {
                return true;
            }

            int iLevelLimit = heroData.GetLevelLimit(0);
            if (heroData.level >= iLevelLimit && heroData.exp >= _EXPDATA_.g_HeroExp.GetExp(iLevelLimit))
            {
                return true;
            }
            return false;
        }

        public bool IsHeroUpRankLevelLimit(DB_HERO_DATA heroData)
        {
			// The level threshold for the hero's current rank is read from the level-limit table
			// using its GetExp lookup, with rank as the index.
			if (heroData.level >= _EXPDATA_.g_HeroLevelLimit.GetExp(heroData.rank))
			{
				return true;
			}
			return false;
        }

        public int GetEnergyLimit()
        {
            // AP cap for the current m_iLevel; AP and bonus AP handling in CheckAccAPInner, AddAP
            // and AddExp all use it.
            return (int)_EXPDATA_.g_EnergyLimit.GetExp(m_iLevel);
        }

        public static bool CheckAccAP(long lNowTicks, long lLastAPTime, int nAP, int nBonusAP, int nMaxAP,
            out int nRealAP, out int nRealBonusAP, out long lNowSpansTicks)
        {
            // Public entry point that credits one AP per span.
            return CheckAccAPInner(lNowTicks, lLastAPTime, nAP, nBonusAP, nMaxAP,
                out nRealAP, out nRealBonusAP, out lNowSpansTicks, 1);
        }

        /// <summary>
        /// 根据目前时间以及目前体力和目前时间累积的体力总值
        /// 并根据玩家体力上限计算玩家累积体力情况
        /// 体力当至上限，溢出部分量化到额外体力并直至上限
        /// 
        /// 检查体力累积时间 lLastAPTime 以及体力数和额外体力数
        /// 返回处理以后的体力数和体力增加时间点的Tick
        /// 还需要返回一个布尔值，判断是否发生数据更改
        /// </summary>
        private static bool CheckAccAPInner(long lNowTicks, long lLastAPTime, int nAP, int nBonusAP, int nMaxAP,
            out int nRealAP, out int nRealBonusAP, out long lNowSpansTicks, int RecoverAPPerTimespan)
        {
            // Outputs start as the inputs, so when the method returns false the caller gets its
            // own values back unchanged.
            long lNow = lNowTicks;
            long lLastTime = lLastAPTime;
            nRealAP = nAP;
            nRealBonusAP = nBonusAP;
            lNowSpansTicks = lNow;

            int i = 0;
            // When the clock is at or before the stamp, i stays 0 and only the bonus transfer
            // below can apply.
            if (lLastTime > 0)
            {
                if (lNow > lLastTime)
                {
                    // DateTime ticks are 100 ns, so 10*1000*1000 ticks make a second and the
                    // divisions count whole three-minute spans; 10 minutes elapsed gives i = 3.
                    i = (int)((lNow - lLastTime) / 10 / 1000 / 1000 / 60 / 3);
                    // Moves the stamp forward by whole spans only, so the leftover part of a span
                    // carries to the next call; in the 10-minute example the stamp advances 9
                    // minutes and 1 minute carries over.
                    lNowSpansTicks = lLastAPTime + (i * 10L * 1000 * 1000 * 60 * 3);
                }
            }
            else
            {//太久没登陆会lastaptime = 0
                i = 1;
            }
            if (i > 0)
            {
                // Natural recovery is skipped when AP is already at or above the cap; AP above the
                // cap, for example from AddAP with bNoToBonus set, is then clamped down below.
                int nAccAP = RecoverAPPerTimespan * i;
                if (nAccAP > 0 && nRealAP < nMaxAP)
                {//自然恢复
                    nRealAP += nAccAP;
                }
                if (nRealAP < 0)
                {
                    nRealAP = 0;
                }
                // Clamping to the cap also resets the stamp to now, so time spent at the cap earns
                // nothing later; with max 10, AP 9 and i = 3, AP becomes 10 and the stamp becomes
                // lNow.
                if (nRealAP > nMaxAP)
                {
                    nRealAP = nMaxAP;
                    lNowSpansTicks = lNow;
                }
                // Tops AP up from bonus AP. With max 10, AP 6 and bonus 7, 4 points move over,
                // leaving AP 10 and bonus 3.
                if (nRealAP < nMaxAP && nBonusAP > 0)
                {//体力水
                    int nBonus2Real = (nMaxAP - nRealAP) > nBonusAP ? nBonusAP : (nMaxAP - nRealAP);
                    nRealBonusAP = nBonusAP - nBonus2Real;
                    if (nRealBonusAP < 0)
                    {
                        nRealBonusAP = 0;
                    }
                    nRealAP += nBonus2Real;
                    lNowSpansTicks = lNow;
                }
                // Returns true whenever at least one span passed, even if the values did not
                // change, because the stamp has still moved.
                return true;
            }
            else if(nRealAP < nMaxAP && nBonusAP > 0)
            {//体力水
                int nBonus2Real = (nMaxAP - nRealAP) > nBonusAP ? nBonusAP : (nMaxAP - nRealAP);
                nRealBonusAP = nBonusAP - nBonus2Real;
                if (nRealBonusAP < 0)
                {
                    nRealBonusAP = 0;
                }
                nRealAP += nBonus2Real;
                lNowSpansTicks = lNow;
                return true;
            }
            return false;
        }

        public void SetPoints(long lPoints)
        {
            m_lPoints = lPoints;
        }

		public long GetPoint()
		{
			return m_lPoints;
		}

        public void AddPoints(long lPoints)
        {
            // Ignores zero or negative input; positive amounts raise both the balance and the
            // running total.
            if (lPoints > 0)
            {
                m_lPoints += lPoints;
                m_lTotalPoints += lPoints;
            }
        }

        public void SetTotalPoints(long lTotalPoints)
        {
            m_lTotalPoints = lTotalPoints;
        }

        public long GetTotalPoints()
        {
            return m_lTotalPoints;
        }

        public void SetFreePoints(long lPoints)
        {
            m_lFreePoints = lPoints;
        }

        public long GetFreePoint()
        {
            return m_lFreePoints;
        }

        public void AddFreePoints(long lPoints)
        {
            // Same rule as AddPoints, applied to the free balance and its total.
            if (lPoints > 0)
            {
                m_lFreePoints += lPoints;
                m_lTotalFreePoints += lPoints;
            }
        }

        public long GetTotalFreePoints()
        {
            return m_lTotalFreePoints;
        }

        public void SetTotalFreePoints(long lTotalFreePoints)
        {
            m_lTotalFreePoints = lTotalFreePoints;
        }

        public void DecPoints(long lPoints)
        {
            // Rejects zero, negative or unaffordable amounts without any signal. Paid points are
            // spent first and any shortfall comes from free points: with paid 30, free 50 and a
            // cost of 40, paid becomes 0 and free becomes 40. Totals are not reduced.
            if (lPoints > 0 && lPoints <= (m_lPoints + m_lFreePoints))
            {
                m_lPoints -= lPoints;
                if (m_lPoints < 0)
                {
                    m_lFreePoints += m_lPoints;
                    m_lPoints = 0;
                }
            }
        }

        public void SetReputation(long lReputation)
        {
            m_lReputation = lReputation;
        }

        public void AddReputation(long lReputation)
        {
            m_lReputation += lReputation;
        }

        public long GetReputation()
        {
            return m_lReputation;
        }

        public int GetFriendPoint()
        {
            return m_iFriendPoint;
        }

        public void SetLevel(int cLevel)
        {
            m_iLevel = cLevel;
            // Sets both experience bounds from the player table; the next level's lookup index is
            // cast to byte.
            m_lExpLowerBoundary = _EXPDATA_.g_PlayerExp.GetExp(cLevel);
            m_lExpHigherBoundary = _EXPDATA_.g_PlayerExp.GetExp((byte)(cLevel + 1));
        }

        public void AddExp(long lExp)
        {
            // Adds the delta and then re-derives the level; the first matching branch below wins.
            m_lExp += lExp;
            // Going below zero resets the player to level 1 with 0 exp, without calling SetLevel.
            if (m_lExp < 0)
            {
                m_lExp = 0;
                m_iLevel = 1;
            }
            else if (m_lExp >= _EXPDATA_.g_PlayerExp.GetMaxExp())
            {
                m_lExp = _EXPDATA_.g_PlayerExp.GetMaxExp();
                m_iLevel = _EXPDATA_.g_PlayerExp.GetMaxLevel();
            }
            else if (lExp < 0)
            {
                m_iLevel = _EXPDATA_.g_PlayerExp.FindLevel(m_lExp);
            }
            else if (m_lExp >= _EXPDATA_.g_PlayerExp.GetExp((byte)(m_iLevel + 2)))
            {
                m_iLevel = _EXPDATA_.g_PlayerExp.FindLevel(m_lExp);
                // GetRealAP settles pending AP and the stamp before AP is overwritten;
                // GetEnergyLimit then reads the new m_iLevel, so a level-up refills AP to the new
                // cap.
                GetRealAP();
                m_AP = GetEnergyLimit();
                SetLevel(m_iLevel);
            }
            else if (m_lExp >= _EXPDATA_.g_PlayerExp.GetExp((byte)(m_iLevel + 1)))
            {
                ++m_iLevel;

                GetRealAP();
                m_AP = GetEnergyLimit();

                SetLevel(m_iLevel);
            }
        }

        public void SetExp(long lExp)
        {
            // Sets exp directly, with no level recalculation or clamping.
            m_lExp = lExp;
        }

        public long GetGovernmentMaxID()
        {
            long rReturn = 0;
            // Largest id among the loaded entries, or 0 when the list is empty.
            foreach (DB_GOVERNMENT_DATA pData in m_GovernmentList.Values)
            {
                if (rReturn < pData.id)
                    rReturn = pData.id;
            }
            return rReturn;
        }

        public void LoadCheckFriendList(M2C_DB_CHECKFRIEND_DATA[] data)
        {
            // Replaces the whole pending list; the Add method below then inserts each record.
            m_CheckFriendList.Clear();
            AddCheckFriendList(data);
        }

        public void LoadCheckAddFriendList(M2C_DB_CHECKFRIEND_DATA[] data)
        {
            m_CheckAddFriendList.Clear();
            AddCheckAddFriendList(data);
        }

		public void AddCheckFriendList(M2C_DB_CHECKFRIEND_DATA[] data)
		{
			for (int i = 0; i < data.Length; ++i)
			{
				// Remove before Add turns this into an upsert, so a later duplicate InviteID in
				// the same array replaces the earlier one instead of throwing.
				m_CheckFriendList.Remove(data[i].InviteID);
				m_CheckFriendList.Add(data[i].InviteID, data[i]);
			}
        }

		public void AddCheckAddFriendList(M2C_DB_CHECKFRIEND_DATA[] data)
		{
			for (int i = 0; i < data.Length; ++i)
			{
				// Same upsert pattern as above, keyed by InviteeID.
				m_CheckAddFriendList.Remove(data[i].InviteeID);
				m_CheckAddFriendList.Add(data[i].InviteeID, data[i]);
			}
		}

		#region 武将

		public int GetHeroLimit()
        {
            // Table limit for the level plus five per expansion: a table value of 50 with
            // m_nHeroExpand 2 gives 60.
            return (int)(Convert.ToInt32(_EXPDATA_.g_HeroLimit.GetExp(m_iLevel)) + m_nHeroExpand * 5);
        }

		#endregion

		#region 装备

		public int GetEquipLimit()
		{
			return (int)(Convert.ToInt32(_EXPDATA_.g_EquipLimit.GetExp(m_iLevel)) + m_nEquipExpand * 5);
		}
		#endregion

		public int GetMaxItemLimit()
        {
            // Reads Val1 of the game-value entry with id 2.
            return _GAMEDATA_<_GAMEVAL_>.GetData(2).Val1;
        }

        public int GetMaxFriendLimitEx()
        {
            // Reads Val1 of the game-value entry with id 3.
            return _GAMEDATA_<_GAMEVAL_>.GetData(3).Val1;
        }

        public int GetEnergyResumeTimesLimit()
        {
            return 100;
        }

        #region 好友相关

        public long GetFriendLimit()
        {
            // Table limit for the level plus the extra friend slots from m_nFriendLimitEx.
            return _EXPDATA_.g_FriendLimit.GetExp(m_iLevel) + m_nFriendLimitEx;
        }

        public void LoadFriend(DB_FRIEND_DATA[] Friends)
        {
            m_Friends.Clear();
            for(int i = 0; i < Friends.Length; ++i)
            {
                // SortedList.Add throws on a repeated pFriendID, so the array must hold unique
                // ids.
                m_Friends.Add(Friends[i].pFriendID, Friends[i]);
            }
        }
        #endregion

        #region 玩家相关
        public void LoadSelfData(M2C_SelfData data)
        {
            // Copies scalar fields first; LoadResources then sets level, bounds and currencies,
            // and the collection loaders run last.
            m_lLoginID = data.login_id;
            m_pName = data.pName;
            m_lPoints = data.lPoints;
            m_lFreePoints = data.lFreePoints;
            m_lTotalPoints = data.lTotalPoints;
            m_lTotalFreePoints = data.lTotalFreePoints;
            m_lTutorFlag = data.lTutorFlag;
            m_nHeroExpand = data.iHeroExpand;
            m_nEquipExpand = data.iEquipExpand;
            // This value is overwritten by resources.nActivityPoint when LoadResources runs
            // further down.
            m_ActivityPoint = data.iActivityPoint;
            m_nFriendLimitEx = data.FriendLimitEx;
            m_pInviteId = data.pInviteId;
            m_ChatPicXid = (uint)data.nChatPicXid;
            m_PlayerSkillID = (uint)data.nPlayerSkillID;
            m_lFriendNumber = data.lFriendNumber;
            m_lLeader = data.lLeader;
            m_pIntro = data.pIntro;
            m_nLastUseParty = data.nLastUseParty;
            m_lLoginTime = (long)data.lLoginTime;
            m_WorldBoss = data.WorldBoss;
			m_ActivityWorldBoss = data.ActivityWorldBoss;
            m_DBEncounterBattleData = data.EncounterBattle;

            m_FightBossProb = data.iFightBossProb;
            // The server value is read as DateTime ticks.
            m_NextFightBossTime = new System.DateTime(data.lNextFightBossTime);
            m_ReleaseActivityChapter = data.iReleaseActivityChapter;
            LoadResources(data.ResourcesData);
            LoadFriend(data.FriendList);
            LoadCheckFriendList(data.CheckCFriendList);
            LoadCheckAddFriendList(data.CheckAddFriendList);
            LoadMail(data.MailData);
            LoadExploreMaps(data.ExploreMaps);
            LoadIabData(data.IabDataList);
        }

		public void LoadResources(M2C_Resources resources)
		{
			// SetLevel also fills the experience bounds from the table; exp itself is copied
			// without any check against them.
			SetLevel(resources.level);             // 等级
			m_lExp = resources.exp;                // 经验
			m_iFriendPoint = resources.iFriendPoint;
			m_lMoney = resources.money;            // 金钱
			m_lReputation = resources.reputation;  // 声望
			m_AP = resources.ap;
			m_BonusAP = resources.nBonusap;
			m_lLastAPTime = resources.lastaptime;
            m_ActivityPoint = resources.nActivityPoint;
            m_lPVP_Point = resources.lPVPCoin;
		}

        public M2C_Resources GetResources()
        {
            // Builds a snapshot for the protocol; friend points and activity points are not among
            // the copied fields.
            return new M2C_Resources()
            {
                level = m_iLevel,
                exp = m_lExp,
                money = m_lMoney,
                reputation = m_lReputation,
                ap = m_AP,
                nBonusap = m_BonusAP,
                lastaptime = m_lLastAPTime,
                lPVPCoin = m_lPVP_Point,
            };
        }

		public void LoadPoints(M2C_UpdatePoint protocol)
		{
			SetPoints(protocol.iPoint);
			SetTotalPoints(protocol.iTotalPoint);
			SetFreePoints(protocol.iFreePoint);
			SetTotalFreePoints(protocol.iTotalFreePoint);
		}

        public void LoadExploreMaps(DB_EXPLOREMAP_DATA[] Maps)
        {
            m_ExploreMaps.Clear();
            for(int i = 0; i < Maps.Length; ++i)
            {
                // Keeps the first record for a repeated ExploreID and ignores later ones, so
                // duplicates cannot throw here.
                if (!m_ExploreMaps.ContainsKey(Maps[i].ExploreID))
                {
                    m_ExploreMaps.Add(Maps[i].ExploreID, Maps[i]);
                }
            }
        }

        public void LoadGovernment(DB_GOVERNMENT_DATA[] GovernmentData)
        {
            m_GovernmentList.Clear();
            for (int i = 0; i < GovernmentData.Length; ++i)
            {
                // SortedList.Add throws on a duplicate id, so ids must be unique within the array.
                m_GovernmentList.Add(GovernmentData[i].id, GovernmentData[i]);
            }
        }

		public void LoadActivity(DB_ACTIVITY_DATA[] activities)
		{
			m_Activities.Clear();
			for (int i = 0; i < activities.Length; ++i)
			{
				m_Activities.Add(activities[i]);
			}
		}

		public void AddFriend(DB_FRIEND_DATA FriendData)
		{
			// Ignores a friend whose id is already present; it does not update the existing
			// record.
			if (!m_Friends.ContainsKey(FriendData.pFriendID))
			{
				m_Friends.Add(FriendData.pFriendID, FriendData);
			}
		}
        #endregion

        #region 成就相关

        public void GetAward(DB_AWARD_DATA[] data)
        {
            // Replaces the claimed-award table; each uAwardID must be unique because Add is used.
            m_Awards.Clear();
            for (int i = 0; i < data.Length; ++i)
            {
                m_Awards.Add(data[i].uAwardID, data[i]);
            }
        }

		public void LoadAwardSetPoints(DB_AWARDSETPOINT_DATA[] awardSetPoint)
		{
			m_AwardSetPoints.Clear();

			foreach (var pAward in awardSetPoint)
			{
				m_AwardSetPoints.Add(pAward);
			}
		}

		public void LoadActivityLogData(M2C_ACTIVITYLOG_DATA[] dbData)
        {
            M2C_ACTIVITYLOG_DATA pCachedData = null;
            int nKey = 0;
            foreach (var pData in dbData)
            {
                // Packs two ids into one key: activity 2, battle 7 gives 2*65535 + 7 = 131077.
                // Keys stay distinct only while nBattleID is below 65535.
                nKey = pData.nActivityID * 65535 + pData.nBattleID;
                // The first record for a key is stored as is; later records only raise the cached
                // cScore, and the list is never cleared here.
                if (!m_ActivityLogList.TryGetValue((uint)nKey, out pCachedData))
                {
                    m_ActivityLogList.Add((uint)nKey, pData);
                }
                else if (pData.cScore > pCachedData.cScore)
                {
                    pCachedData.cScore = pData.cScore;
                }
            }
        }

        public void GetActivityAward(DB_ACTIVITYAWARD_DATA[] data)
        {
            m_ActivityAwardList.Clear();
            for (int i = 0; i < data.Length; ++i)
            {
                m_ActivityAwardList.Add(data[i]);
            }
        }

        public bool HaveGuildBossItem()
        {
            foreach (DB_ITEM_DATA data in m_Items.Values)
            {
                // True when any item of the guild-boss type has a positive count.
                if (data.ItemData.cType == (byte)_ITEMDATA_.ITEMTYPE.GUILD_BOSS)
                {
                    if (data.Num > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion

        #region 图鉴相关

        public void LoadHeroBook(DB_HEROBOOK_DATA[] data)
        {
            m_HeroBookList.Clear();
            for (int i = 0; i < data.Length; ++i)
            {
                // Keyed by hero template id; a repeated id in the array throws.
                m_HeroBookList.Add(data[i].hero, data[i]);
            }
        }
        #endregion

        private bool IsGetIsland(uint IslandID)
        {
            return false;
        }


        #region 系统邮件
        public void LoadMail(M2C_DB_MAIL_DATA[] Mails)
        {
            m_Mails.Clear();
            // Clears the mail table and then reuses AddMail's upsert to fill it.
            AddMail(Mails);
        }

        public void LoadIabData(DB_IAB_DATA[] IabDatas)
        {
            m_IabDatas.Clear();
            m_IabDatas.AddRange(IabDatas);
        }

        public void AddMail(M2C_DB_MAIL_DATA[] Mails)
        {
            for (int i = 0; i < Mails.Length; ++i)
            {
                // Remove before Add makes each mail replace any earlier copy with the same
                // lUniqueID.
                m_Mails.Remove(Mails[i].lUniqueID);
                m_Mails.Add(Mails[i].lUniqueID, Mails[i]);
            }
        }

		public List<M2C_DB_MAIL_DATA> GetMail()
		{
			List<M2C_DB_MAIL_DATA> data = m_Mails.Values.ToList();

			// Comparing y to x sorts newest SendTime first.
			data.Sort((x, y) =>
			{
				return y.SendTime.CompareTo(x.SendTime);
			});
			return data;
		}

		public List<M2C_DB_MAIL_DATA> GetMailHaveAward()
		{
			// Keeps mail that has an attachment in the first slot of either get list, was sent
			// less than 30 days before server time, and is not yet claimed; sorted newest first.
			List<M2C_DB_MAIL_DATA> data = m_Mails.Values.ToList().FindAll(r =>
				 (r.get1[0] != 0 || r.get2[0] != 0) && r.SendTime.AddDays(30) > GData.ServerTime && !r.IsGetAward()
			);

			data.Sort((x, y) =>
			{
				return y.SendTime.CompareTo(x.SendTime);
			});
			return data;
		}

		public List<M2C_DB_MAIL_DATA> GetMailNoAward()
		{
			List<M2C_DB_MAIL_DATA> data = m_Mails.Values.ToList().FindAll(r =>
			{
				// Mail with neither attachment slot set; no age filter applies here.
				return r.get1[0] == 0 && r.get2[0] == 0;
			});

			data.Sort((x, y) =>
			{
				return y.SendTime.CompareTo(x.SendTime);
			});
			return data;
		}
		#endregion

        #region 武将相关

        public DB_HERO_DATA GetLeader()
        {
            if (m_Heros.ContainsKey(m_lLeader))
            {
                return m_Heros[m_lLeader];
            }
            return null;
        }
		#endregion

        #region 成就相关

        public DB_AWARD_RECORD GetNewAward(byte AwardType)
        {
            DB_AWARD_RECORD Data = null;
            // Picks the record of the given type with the latest UpdateTime, or null when none
            // exists.
            Data = m_AwardRecords.Where(x => x.AwardType == AwardType).OrderByDescending(x => x.UpdateTime).FirstOrDefault();
            return Data;
        }

        public int GetAwardCount(byte AwardType, uint awardID = 0)
        {
            // Matches type and award id together; the default id 0 selects type-wide records, as
            // CalAward does for login counts. Returns 0 when nothing matches.
            DB_AWARD_RECORD Data = m_AwardRecords.Where(x =>
            {
                return x.AwardType == AwardType && x.AwardID == awardID;
            }).FirstOrDefault();
            return Data == null ? 0 : Data.Count;
        }
        #endregion

        #region 获得成就数量
        public void CalAward()
        {
			// Rebuilds the list of awards to show by walking the award table by index until
			// GetByIndex returns null.
			m_GetAwards.Clear();

			for (int index = 0; ; index++)
			{
                _AWARDDATA_ Award = _GAMEDATA_<_AWARDDATA_>.GetByIndex(index);
				if (Award == null)
				{
					break;
				}
				// Skips any award whose prerequisite award has not been claimed.
				if (Award.Before != 0 && !m_Awards.ContainsKey(Award.Before))
				{
					continue;
				}
                if (Award.FinType == _AWARDDATA_.AwardFinType.LOGIN_COUNT)
				{
					int cnt = GetAwardCount((byte)_AWARDDATA_.AwardFinType.LOGIN_COUNT);
					// Login-count awards need the count to equal Finval exactly; a claimed one is
					// offered again only when it was claimed on another server date.
					if (Award.Finval == cnt)
					{
						if (m_Awards.ContainsKey(Award.id))
						{
							if (m_Awards[Award.id].lFinishTime.Date != GData.ServerTime.Date)
							{
								m_GetAwards.Add(Award);
							}
						}
						if (!m_Awards.ContainsKey(Award.id))
						{
							m_GetAwards.Add(Award);
						}
					}

				}
				else if (Award.Type == _AWARDDATA_.AwardType.ONCE)
                {
                    // One-time awards are listed when not yet claimed, without checking progress.
                    if (!m_Awards.ContainsKey(Award.id))
                    {
                        m_GetAwards.Add(Award);
                    }
                }
                else
                {
                    // All other types go through IsCanAward's period and weekday rules; progress
                    // is checked later by IsGetAward.
                    if (!IsCanAward(Award))
                    {
                        continue;
                    }
                    m_GetAwards.Add(Award);

                }
            }
        }

        public List<uint> FastGetAward()
        {
            List<uint> ret = new List<uint>();
            // Walks the whole award table and collects the ids that IsGetAward reports as
            // claimable now.
            for (int index = 0; ; index++)
            {
                _AWARDDATA_ Award = _GAMEDATA_<_AWARDDATA_>.GetByIndex(index);
                if (Award == null)
                {
                    break;
                }

                int num = 0;
                if (IsGetAward(Award.id, true, ref num))
                {
                    ret.Add(Award.id);
                }
            }
            return ret;
        }

        public List<uint> FastGetActivityAward()
        {
            List<uint> ret = new List<uint>();
            foreach (DB_ACTIVITYAWARD_DATA activityAward in m_ActivityAwardList)
            {
                // Every activity award entry counts as claimable.
                ret.Add(activityAward.lUniqueID);
            }
            return ret;
        }

		/// <summary>
		/// Needs CalAward to have run first, since it counts only the awards in m_GetAwards that
		/// IsGetAward accepts, plus all activity awards.
		/// </summary>
		public int GetAllAwardCount()
        {
            int nCount = m_ActivityAwardList.Count;
            int num = 0;
            foreach (_AWARDDATA_ Award in m_GetAwards)
            {
                if (IsGetAward(Award.id, false, ref num))
                {
                    ++nCount;
                }
            }
            return nCount;
        }

        public List<_AWARDDATA_> GetShowAwardByFinType(byte FinType)
        {
            // Filters the last CalAward result by completion type.
            List<_AWARDDATA_> Datas = m_GetAwards.FindAll(x => (int)x.FinType == FinType);
            return Datas;
        }

        public bool IsCanAward(_AWARDDATA_ award)
        {
            if (award == null)
            {
                return false;
            }
            // Shifting server time back five hours moves the day boundary to 05:00: a server time
            // of 04:30 on the 10th still counts as the 9th.
            DateTime now = GData.ServerTime.AddHours(-5);
            DB_AWARD_DATA beforeAwardData = null;
            // An award with a prerequisite is refused until that prerequisite is claimed;
            // beforeAwardData is used further down.
            if (award.Before != 0 && !m_Awards.TryGetValue(award.Before, out beforeAwardData))
            {
                return false;
            }

            DB_AWARD_DATA CachedAwardData = null;
            m_Awards.TryGetValue(award.id, out CachedAwardData);
            if (CachedAwardData != null)
            {
                DateTime getAwardTime = CachedAwardData.lFinishTime.AddHours(-5);
                if (award.Type == _AWARDDATA_.AwardType.ONCE)
                {
                    return false;
                }
                // A claimed repeatable award cannot be claimed again on the same shifted day.
                if (getAwardTime.Date == now.Date)
                {
                    return false;
                }
                if (award.Type == _AWARDDATA_.AwardType.WEEKLY)
                {
                    // Subtracting DayOfWeek moves a date back to its Sunday, so two dates share a
                    // week when they map to the same Sunday: Wednesday the 12th maps to Sunday the
                    // 9th.
                    DateTime getAwardWeek = getAwardTime.Date.AddDays(-(int)getAwardTime.DayOfWeek);
                    DateTime nowWeek = now.Date.AddDays(-(int)now.Date.DayOfWeek);
                    if (getAwardWeek == nowWeek)
                    {
                        return false;
                    }
                }
                if (award.Type == _AWARDDATA_.AwardType.MONTH)
                {
                    // Monthly awards are refused while the claim month equals the current month.
                    if (now.Month == getAwardTime.Month)
                    {
                        return false;
                    }
                }
            }
            // A one-time award that passed the checks above is always allowed.
            if (award.Type == _AWARDDATA_.AwardType.ONCE)
            {
                return true;
            }
            if (award.Before != 0)
            {
                // For chained awards, the prerequisite's claim date is shifted the same way as now
                // before the comparisons below.
                DateTime beforeTime = beforeAwardData.lFinishTime.AddHours(-5).Date;
                // 如果是连续奖励
                if (award.Type == _AWARDDATA_.AwardType.LOOP || award.Type == _AWARDDATA_.AwardType.WEEKLY)
                {
                    // 如果前一个奖励不是今天领取的
                    if (beforeTime != now.Date)
                    {
                        return false;
                    }
                }
                if (award.Type == _AWARDDATA_.AwardType.WEEKLY)
                {
                    // 同一周
                    DateTime beforeWeek = beforeTime.Date.AddDays(-(int)beforeTime.DayOfWeek);
                    DateTime nowWeek = now.Date.AddDays(-(int)now.Date.DayOfWeek);
                    if (beforeWeek != nowWeek)
                    {
                        return false;
                    }
                }
                if (award.Type == _AWARDDATA_.AwardType.MONTH)
                {
                    // 前置任务不是本月的
                    if (now.Month != beforeTime.Month)
                    {
                        return false;
                    }
                }
            }
            // Changes Sunday from 0 to 7, so Monday to Sunday are 1 to 7 and can be compared with
            // DAILY_TYPE values. First half covers days 1, 3 and 5, and second half covers 2, 4
            // and 6. Sunday only counts for SUNDAY or DAILY.
            int dayOfWeek = (int)now.DayOfWeek;
            if (dayOfWeek == 0)
            {
                dayOfWeek = 7;
            }
            // Weekday types need the day to match; DAILY always passes. Any other DailyType falls
            // to the final false.
            switch (award.DailyType)
            {
                case _AWARDDATA_.DAILY_TYPE.MONDAY:
                case _AWARDDATA_.DAILY_TYPE.TUESDAY:
                case _AWARDDATA_.DAILY_TYPE.WEDNESDAY:
                case _AWARDDATA_.DAILY_TYPE.THURSDAY:
                case _AWARDDATA_.DAILY_TYPE.FRIDAY:
                case _AWARDDATA_.DAILY_TYPE.SATURDAY:
                case _AWARDDATA_.DAILY_TYPE.SUNDAY:
                    if (dayOfWeek == (int)award.DailyType)
                    {
                        return true;
                    }
                    break;
                case _AWARDDATA_.DAILY_TYPE.W135:
                    if (dayOfWeek == 1 || dayOfWeek == 3 || dayOfWeek == 5)
                    {
                        return true;
                    }
                    break;
                case _AWARDDATA_.DAILY_TYPE.W246:
                    if (dayOfWeek == 2 || dayOfWeek == 4 || dayOfWeek == 6)
                    {
                        return true;
                    }
                    break;
                case _AWARDDATA_.DAILY_TYPE.DAILY:
                    return true;
                default:
                    break;
            }
            return false;
        }

        public bool IsGetAward(uint AwardID, bool IsFast, ref int Count)
        {
            // Returns false for ids missing from the table or refused by IsCanAward; Count is
            // reset only after those checks, so on an early return it keeps the caller's value.
            _AWARDDATA_ Award = _GAMEDATA_<_AWARDDATA_>.GetData(AwardID);
            if (Award == null)
            {
                return false;
            }
            if (!IsCanAward(Award))
            {
                return false;
            }
            Count = 0;
            // Count carries progress for display and the return value says whether the goal is
            // met. The default label applies only to completion types without their own case,
            // wherever it sits among the cases.
            switch (Award.FinType)
            {
                case _AWARDDATA_.AwardFinType.LOGIN_COUNT:
                    // Uses the most recent login-count record; as in CalAward, the count must
                    // equal Finval exactly.
                    DB_AWARD_RECORD CacheData = GetNewAward((byte)_AWARDDATA_.AwardFinType.LOGIN_COUNT);

                    if (CacheData != null)
                    {
                        Count = CacheData.Count;
                    }
                    if (CacheData != null && CacheData.Count == Award.Finval)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                case _AWARDDATA_.AwardFinType.FRIEND_NUM:
                    Count = m_Friends.Count;
                    if (m_Friends.Count >= Award.Finval)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                case _AWARDDATA_.AwardFinType.PLAYER_LEVEL:
                    Count = m_iLevel;
                    if (m_iLevel >= Award.Finval)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                case _AWARDDATA_.AwardFinType.OVER_POINT:
                    // The total is converted to int for Count only; the comparison uses the full
                    // long value.
                    Count = Convert.ToInt32(m_lTotalPoints);
                    if (m_lTotalPoints >= Award.Finval)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                case _AWARDDATA_.AwardFinType.MONEY_NUM:
                    Count = (int)m_lMoney;
                    if (m_lMoney >= Award.Finval)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                case _AWARDDATA_.AwardFinType.NEWCOMER_STAGE:
                case _AWARDDATA_.AwardFinType.COMPLETE_CERTAIN_QUEST:
                    if (Award.Type == _AWARDDATA_.AwardType.ONCE)
                    {
                        // Only one-time awards count here: the map named by Finterm must appear
                        // among the player's map records.
                        _MAPDATA_ mapData = _GAMEDATA_<_MAPDATA_>.GetData(Award.Finterm);
                        if (mapData == null)
                        {
                            return false;
                        }
                        if (m_Maps.Values.ToList().Exists(r => r.uMapXID == mapData.id))
                        {
                            Count = 1;
                            return true;
                        }
                        return false;
                    }
                    return false;
                case _AWARDDATA_.AwardFinType.HERO_LEVEL_NUM:
                    // Progress is the level of a hero with template id Finterm; the first one at
                    // or above Finval completes it, otherwise Count holds the level of the last
                    // match.
                    foreach (DB_HERO_DATA hero in m_Heros.Values)
                    {
                        if (hero.heroID == Award.Finterm)
                        {
                            Count = hero.level;
                            if (hero.level >= Award.Finval)
                            {
                                return true;
                            }
                        }
                    }
                    return false;
                case _AWARDDATA_.AwardFinType.HERO_RANK:
                    foreach (DB_HERO_DATA hero in m_Heros.Values)
                    {
                        // Counts heroes at rank Finterm or higher and level Finterm2 or higher,
                        // stopping once Finval of them are found.
                        if (hero.rank >= Award.Finterm && hero.level >= Award.Finterm2)
                        {
                            Count ++;
                            if (Count >= Award.Finval)
                            {
                                return true;
                            }
                        }
                    }
                    return false;
                default:
                    {
                        // Reads the record keyed by completion type and this award's id.
                        Count = GetAwardCount((byte)Award.FinType, Award.id);
                        if (Count >= Award.Finval)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                case _AWARDDATA_.AwardFinType.STAGE_THREE_STAR:
                    if (Award.Type == _AWARDDATA_.AwardType.ONCE)
                    {
                        _MAPDATA_ starMapData = _GAMEDATA_<_MAPDATA_>.GetData(Award.Finterm);
                        if (starMapData == null)
                        {
                            return false;
                        }
                        // Finds the map record with the template's id and the difficulty stored in
                        // Finval, and completes the award only at rank 3.
                        DB_MAP_DATA map = m_Maps.Values.ToList().FirstOrDefault(data => { return data.uMapXID == starMapData.id && data.cMapDifficulty == Award.Finval; });
                        if (map != null)
                        {
                            Count = map.cRank;
                            return map.cRank == 3;
                        }
                    }
                    return false;
                case _AWARDDATA_.AwardFinType.NEWCOMER_MAIN_OVER:
                    bool IsCanget = true;
                    // Every award id from Finterm to Finterm2 must be either claimed already or
                    // completable now; the recursive call's Count is overwritten just below.
                    for (uint index = Award.Finterm; index <= Award.Finterm2; index++)
                    {
                        DB_AWARD_DATA tempAward = null;
                        if (!m_Awards.TryGetValue(index, out tempAward))
                        {
                            if (IsGetAward(index, false, ref Count) == false)
                            {
                                IsCanget = false;
                                break;
                            }
                        }
                    }
                    Count = IsCanget == true ? 1 : 0;
                    return IsCanget;
            }
        }
        #endregion

        #region 背包相关

        /// <summary>
        /// 武将是否背包已满
        /// </summary>
        public bool IsHeroFull(int num = 0)
        {
            // Same limit as GetHeroLimit; num is the number of heroes about to be added, so a
            // limit of 50, 48 heroes and num 3 give true.
            return m_Heros.Count + num > (_EXPDATA_.g_HeroLimit.GetExp(m_iLevel) + m_nHeroExpand * 5);
        }
        /// <summary>
        /// 装备背包是否已满
        /// </summary>
        public bool IsEquipFull(int num = 0)
        {
			// Only unequipped pieces count toward the equipment bag limit.
			return GetNoSetEquipS().Count + num > (_EXPDATA_.g_EquipLimit.GetExp(m_iLevel) + m_nEquipExpand * 5);
        }
        /// <summary>
        /// FullType tells the caller which bag filled up: 1 for regular items, 2 for item
        /// fragments, 3 for hero fragments, 4 for equipment fragments, checked in that order.
        /// </summary>
        public bool IsItemFull(ref int FullType)
        {
            if (GetItemStackNum() >= m_nItemLimit)
            {
                FullType = 1;
                return true;
            }
            // Each fragment type is compared with nParam[0] of price entry 304.
            if (GetFragmentStackNum(_ITEMDATA_.ITEMTYPE.ITEM_FRAGMENT) >= _GAMEDATA_<_PRICEDATA_>.GetData(304).nParam[0])
            {
                FullType = 2;
                return true;
            }
            if (GetFragmentStackNum(_ITEMDATA_.ITEMTYPE.HERO_FRAGMENT) >= _GAMEDATA_<_PRICEDATA_>.GetData(304).nParam[0])
            {
                FullType = 3;
                return true;
            }
            if (GetFragmentStackNum(_ITEMDATA_.ITEMTYPE.EQUIP_FRAGMENT) >= _GAMEDATA_<_PRICEDATA_>.GetData(304).nParam[0])
            {
                FullType = 4;
                return true;
            }
            return false;
        }

        public List<M2C_DB_CHECKFRIEND_DATA> GetCheckFriendList()
        {
            // Returns a new list, so callers can sort or change it without touching the
            // dictionary.
            List<M2C_DB_CHECKFRIEND_DATA> ret = m_CheckFriendList.Values.ToList();
            ret.Sort((x, y) =>
            {
                return y.lUniqueID.CompareTo(y.lUniqueID);
            });
            return ret;
        }

        public List<M2C_DB_CHECKFRIEND_DATA> GetCheckAddFriendList()
        {
            List<M2C_DB_CHECKFRIEND_DATA> ret = m_CheckAddFriendList.Values.ToList();
            ret.Sort((x, y) =>
            {
                return y.lUniqueID.CompareTo(y.lUniqueID);
            });
            return ret;
        }

        /// <summary>
        /// 玩家顺序排序
        /// </summary>
        public string SetFriendOrderLabel()
        {
            string order = string.Empty;
            // Maps the stored order setting (default 1) to a display string; values 1 to 7, 9 and
            // 10 have strings, and any other value, or an empty lookup, falls back to string 497.
            if (PlayerPrefs.GetInt("FriendOrder", 1) == 1)
            {
                order = _STRINGDATA_.GetString(1024);
            }
            else if (PlayerPrefs.GetInt("FriendOrder", 1) == 2)
            {
                order = _STRINGDATA_.GetString(1025);
            }
            else if (PlayerPrefs.GetInt("FriendOrder", 1) == 3)
            {
                order = _STRINGDATA_.GetString(1026);
            }
            else if (PlayerPrefs.GetInt("FriendOrder", 1) == 4)
            {
                order = _STRINGDATA_.GetString(1027);
            }
            else if (PlayerPrefs.GetInt("FriendOrder", 1) == 5)
            {
                order = _STRINGDATA_.GetString(1028);
            }
            else if (PlayerPrefs.GetInt("FriendOrder", 1) == 6)
            {
                order = _STRINGDATA_.GetString(1029);
            }
            else if (PlayerPrefs.GetInt("FriendOrder", 1) == 7)
            {
                order = _STRINGDATA_.GetString(1030);
            }
            else if (PlayerPrefs.GetInt("FriendOrder", 1) == 9)
            {
                order = _STRINGDATA_.GetString(1032);
            }
            else if (PlayerPrefs.GetInt("FriendOrder", 1) == 10)
            {
                order = _STRINGDATA_.GetString(487);
            }

            if (order != string.Empty)
            {
                return order;
            }
            return _STRINGDATA_.GetString(497);
        }

        /// <summary>
        /// 排序按钮
        /// </summary>
        public string SetOrderLabel()
        {
            string order = string.Empty;
            // Same mapping as SetFriendOrderLabel, applied to the hero order setting.
            if (PlayerPrefs.GetInt("HeroOrder", 1) == 1)
            {
                order = _STRINGDATA_.GetString(1024);
            }
            else if (PlayerPrefs.GetInt("HeroOrder", 1) == 2)
            {
                order = _STRINGDATA_.GetString(1025);
            }
            else if (PlayerPrefs.GetInt("HeroOrder", 1) == 3)
            {
                order = _STRINGDATA_.GetString(1026);
            }
            else if (PlayerPrefs.GetInt("HeroOrder", 1) == 4)
            {
                order = _STRINGDATA_.GetString(1027);
            }
            else if (PlayerPrefs.GetInt("HeroOrder", 1) == 5)
            {
                order = _STRINGDATA_.GetString(1028);
            }
            else if (PlayerPrefs.GetInt("HeroOrder", 1) == 6)
            {
                order = _STRINGDATA_.GetString(1029);
            }
            else if (PlayerPrefs.GetInt("HeroOrder", 1) == 7)
            {
                order = _STRINGDATA_.GetString(1030);
            }
            else if (PlayerPrefs.GetInt("HeroOrder", 1) == 9)
            {
                order = _STRINGDATA_.GetString(1032);
            }
            else if (PlayerPrefs.GetInt("HeroOrder", 1) == 10)
            {
                order = _STRINGDATA_.GetString(487);
            }
            if (order != string.Empty)
            {
                return order;
            }
            return _STRINGDATA_.GetString(497);
        }

        public Dictionary<int, DB_HERO_DATA> GetHerosByParty(int nParty)
        {
            Dictionary<int,DB_HERO_DATA> result = new Dictionary<int,DB_HERO_DATA>();
            int key = 0;
            foreach (DB_HERO_DATA tHero in m_Heros.Values)
            {
                // Party numbers start at 1; a nonzero acParty entry marks membership, and
                // ElementAtOrDefault makes an out-of-range party read as 0. Only the first hero of
                // each template is kept, under keys 0, 1, 2 and so on.
                if (tHero.acParty.ElementAtOrDefault(nParty - 1) != 0 && (result.Values.ToList().FirstOrDefault(h => { return h.heroID == tHero.heroID; })==null))
                {
                    result.Add(key, tHero);
                    ++key;
                }

			}

			return result;
        }
        #endregion
        #region getteam

        public int GetPartyHerosTotalForce(int nParty)
		{
			List<DB_HERO_DATA> herosList = new List<DB_HERO_DATA> ();
			foreach (DB_HERO_DATA tHero in m_Heros.Values)
			{
				// Collects every member of the 1-based party, without removing duplicate
				// templates, and sums their force.
				if (tHero.acParty.ElementAtOrDefault(nParty - 1) != 0)
				{
					herosList.Add(tHero);
				}
			}

			return GetHerosTotalForce (herosList);
		}

		//get team foce by dbhero
		public int GetHerosTotalForce(List<DB_HERO_DATA> dbHeroDataList)
		{
			int iTempTotalForce = 0;
			foreach (DB_HERO_DATA dbHeroData in dbHeroDataList)
			{
				if (null == dbHeroData)
				{
					continue;
				}
				_HERODATA_ pHeroData = _GAMEDATA_<_HERODATA_>.GetData(dbHeroData.heroID);
                if (null == pHeroData)
				{
					continue;
				}
				int iHero_HP = dbHeroData.nHP;
				int iHero_Defense = dbHeroData.nDefense;
				int iHero_Attack = dbHeroData.nAttack;
				int iRate = 0;
				// Professions not listed keep a rate of 0, so only attack and defense count for
				// them.
				switch (pHeroData.eProfessionType)
				{
				case _HERODATA_.ProfessionType.Pope:
                    iRate = 7;
					break;
				case _HERODATA_.ProfessionType.Rider:
					iRate = 6;
					break;
				case _HERODATA_.ProfessionType.Saber:
				case _HERODATA_.ProfessionType.Priest:
                    iRate = 9;
					break;
				case _HERODATA_.ProfessionType.Archer:
                    iRate = 5;
					break;
				case _HERODATA_.ProfessionType.Caster:
                    iRate = 10;
					break;
				}
				// Force is HP times the profession rate plus attack plus defense: a Caster with
				// 1000 HP, 200 attack and 100 defense adds 10300.
				iTempTotalForce += (iHero_HP * iRate + iHero_Attack + iHero_Defense);
			}
			return iTempTotalForce;
		}
		#endregion
		#region 生产相关

		public int GetExploreEnd()
        {
            List<DB_EXPLOREMAP_DATA> mapS = m_ExploreMaps.Values.ToList();
            // Counts explore maps whose exploration has ended at the current server time.
            return mapS.FindAll(x => { return x.IsExploreEnd(GData.ServerTime); }).Count;
        }
        #endregion

        #region 商店相关

        public List<DB_ITEM_DATA> GetFragmentList(_ITEMDATA_.ITEMTYPE Type)
        {
            List<DB_ITEM_DATA> ItemList = m_Items.Values.ToList();
            List<DB_ITEM_DATA> Datas = new List<DB_ITEM_DATA>();
            foreach (DB_ITEM_DATA pData in ItemList)
            {
                // Returns the stored records of the given type that have a positive count, without
                // splitting them into stacks.
                if (pData.ItemData.cType == (byte)Type && pData.Num > 0)
                {
                    Datas.Add(pData);
                }
            }
            return Datas;
        }

        public List<DB_ITEM_DATA> GetItemList()
        {
            // Sorted by unique id so the split entries keep a stable order.
            List<DB_ITEM_DATA> ItemList = m_Items.Values.ToList().FindAll(x => x.Num > 0);
            ItemList.Sort((x, y) =>
            {
                return x.lUniqueID.CompareTo(y.lUniqueID);
            });

            List<DB_ITEM_DATA> Datas = new List<DB_ITEM_DATA>();
            foreach (DB_ITEM_DATA pData in ItemList)
            {
                int tNumber = pData.Num;
                // Splits each record into display stacks of at most Stack: a count of 25 with
                // Stack 10 gives 10, 10 and 5, while 20 gives 10 and 10. Items without a table
                // entry are left out.
                while (true)
                {
                    // Each entry is a fresh record that copies only the listed fields plus its
                    // share of Num.
                    DB_ITEM_DATA tempData = new DB_ITEM_DATA();

                    tempData.lUniqueID = pData.lUniqueID;
                    tempData.PlayerID = pData.PlayerID;
                    tempData.ItemID = pData.ItemID;
                    tempData.cFlag = pData.cFlag;
                    tempData.UpdataTime = pData.UpdataTime;

                    _ITEMDATA_ itemdata = _GAMEDATA_<_ITEMDATA_>.GetData(pData.ItemID);
                    if (itemdata == null)
                    {
                        break;
                    }
                    if (tNumber / (int)itemdata.Stack >= 1)
                    {
                        tempData.Num = (int)_GAMEDATA_<_ITEMDATA_>.GetData(pData.ItemID).Stack;
                        Datas.Add(tempData);
                        tNumber -= (int)_GAMEDATA_<_ITEMDATA_>.GetData(pData.ItemID).Stack;
                    }
                    else
                    {
                        if (tNumber == 0)
                        {
                            break;
                        }
                        tempData.Num = tNumber;
                        Datas.Add(tempData);
                        break;
                    }
                }
            }
            return Datas;
        }

        public uint GetFragmentStackNum(_ITEMDATA_.ITEMTYPE Type)
        {
            List<DB_ITEM_DATA> ItemList = m_Items.Values.ToList().FindAll(x => x.Num > 0);
            uint Number = 0;
            foreach (DB_ITEM_DATA pData in ItemList)
            {
                // Counts records, not quantities: one record of any size counts as 1.
                if (pData.ItemData.cType != (byte)Type)
                {
                    continue;
                }
                Number += 1;
            }
            return Number;
        }

        public uint GetItemStackNum()
        {
            List<DB_ITEM_DATA> ItemList = m_Items.Values.ToList().FindAll(x => x.Num > 0);
            uint Number = 0;
            foreach (DB_ITEM_DATA pData in ItemList)
            {
                // Fragments are left out here because IsItemFull checks them against their own
                // limit.
                if (pData.ItemData.cType == (byte)_ITEMDATA_.ITEMTYPE.ITEM_FRAGMENT ||
                    pData.ItemData.cType == (byte)_ITEMDATA_.ITEMTYPE.HERO_FRAGMENT ||
                    pData.ItemData.cType == (byte)_ITEMDATA_.ITEMTYPE.EQUIP_FRAGMENT)
                {
                    continue;
                }
                int tNumber = pData.Num;
                // Counts slots with the same split as GetItemList, so 25 units with Stack 10 take
                // 3 slots; Stack is expected to be positive.
                while (true)
                {
                    if (tNumber / (int)_GAMEDATA_<_ITEMDATA_>.GetData(pData.ItemID).Stack >= 1)
                    {
                        tNumber -= (int)_GAMEDATA_<_ITEMDATA_>.GetData(pData.ItemID).Stack;
                        Number += 1;
                    }
                    else
                    {
                        if (tNumber == 0)
                        {
                            break;
                        }
                        Number += 1;
                        break;
                    }
                }
            }
            return Number;
        }
		#endregion

		#region 好友相关
		public long GetFriendMaxID()
		{
			long retID = m_lFriendNumber;

			foreach (DB_FRIEND_DATA pData in m_Friends.Values)
			{
				if (pData.lUniqueID > retID)
				{
					retID = pData.lUniqueID;
				}
			}

			return retID;
		}

		public int GetNewFriendNumber()
		{
			int nCount = 0;
			foreach (DB_FRIEND_DATA pData in m_Friends.Values)
			{
				if (pData.lUniqueID > m_lFriendNumber)
				{
					nCount++;
				}
			}
			return nCount;
		}
		#endregion

		#region 体力
		public void AddAP(int nAdd, bool bNoToBonus = false)
		{
			// Brings AP up to date first, so the change applies to the current value and cap.
			GetRealAP();
			int nEnergyLimit = GetEnergyLimit();

			// With bNoToBonus, anything above the cap is dropped instead of being saved as bonus
			// AP.
			if (bNoToBonus)
			{
				m_AP += nAdd;

				if (m_AP >= nEnergyLimit)
				{
					m_AP = nEnergyLimit;
				}
			}
			else if (m_AP == nEnergyLimit)
			{
				if (nAdd > 0)
				{
					m_BonusAP += nAdd;
				}
				else
				{
					m_AP += nAdd;
				}
			}
			else if ((m_AP + nAdd) >= nEnergyLimit)
			{
				// Overflow past the cap goes to bonus AP: cap 50, AP 45 and +10 give AP 50 and
				// bonus 5.
				m_BonusAP += m_AP + nAdd - nEnergyLimit;
				m_AP = nEnergyLimit;
			}
			else
			{
				m_AP += nAdd;
			}
			// The second update pulls bonus AP back in when AP ended below the cap, for example
			// right after spending AP.
			GetRealAP();
		}

        public int GetRealAP()
        {
            int nRealAP;
            int nRealBonusAP;
            long lNowSpansTicks;
            // Writes back only when CheckAccAP reports a change; otherwise nRealAP already equals
            // m_AP.
            if (CheckAccAP(GData.ServerTime.Ticks, m_lLastAPTime, m_AP,
                    m_BonusAP, GetEnergyLimit(), out nRealAP, out nRealBonusAP, out lNowSpansTicks))
            {
                m_AP = nRealAP;
                m_lLastAPTime = lNowSpansTicks;
                m_BonusAP = nRealBonusAP;
            }
            return nRealAP;
        }

        public int GetTotalAP()
        {
            // GetRealAP runs first so the bonus it may move is not counted twice.
            int nRealAP = GetRealAP();
            return nRealAP + m_BonusAP;
        }
        #endregion

        #region 活动相关

		public string GetCombineActivity()
		{
			// Uses the first active combine activity; each parameter above 100 is treated as
			// hundredths, so 150 is formatted as 1.5, and the parts are joined with single spaces.
			DB_ACTIVITY_DATA dbActivityData = m_Activities.Find(x => { return x.type == (byte)DB_ACTIVITY_DATA.COMBINE && x.IsActive(GData.ServerTime); });
			if (dbActivityData != null)
			{
				string ret = string.Empty;
				if (dbActivityData.param0 > 100)
				{
					ret += string.Format(_STRINGDATA_.GetString(531), dbActivityData.param0 / 100.0f);
				}
				if (dbActivityData.param1 > 100)
				{
					ret += (ret != string.Empty ? " " + string.Format(_STRINGDATA_.GetString(532), dbActivityData.param1 / 100.0f) : string.Format(_STRINGDATA_.GetString(532), dbActivityData.param1 / 100.0f));
				}
				if (dbActivityData.param2 > 100)
				{
					ret += ret != string.Empty ? " " + string.Format(_STRINGDATA_.GetString(533), dbActivityData.param2 / 100.0f) : string.Format(_STRINGDATA_.GetString(533), dbActivityData.param2 / 100.0f);
				}
				return ret;
			}
			return string.Empty;
		}

		public string GetSellActivity()
		{
			DB_ACTIVITY_DATA dbActivityData = m_Activities.Find(x => { return x.type == (byte)DB_ACTIVITY_DATA.SELL && x.IsActive(GData.ServerTime); });
			if (dbActivityData != null)
			{
				return _STRINGDATA_.GetString(781);
			}
			return string.Empty;
		}

		public List<int> GetActivityParameterList(DB_ACTIVITY_DATA dbActivityData)
		{
			List<int> ret = new List<int>();
			if (dbActivityData != null)
			{
				// Zero parameters are left out, so list positions do not map to fixed parameter
				// numbers.
				if (dbActivityData.param0 != 0)
				{
					ret.Add(dbActivityData.param0);
				}
				if (dbActivityData.param1 != 0)
				{
					ret.Add(dbActivityData.param1);
				}
				if (dbActivityData.param2 != 0)
				{
					ret.Add(dbActivityData.param2);
				}
				if (dbActivityData.param3 != 0)
				{
					ret.Add(dbActivityData.param3);
				}
				if (dbActivityData.param4 != 0)
				{
					ret.Add(dbActivityData.param4);
				}
				if (dbActivityData.param5 != 0)
				{
					ret.Add(dbActivityData.param5);
				}
			}
			return ret;
		}

		public DB_ACTIVITY_DATA GetWorldBoss()
		{
			foreach (DB_ACTIVITY_DATA dbActivityData in m_Activities)
			{
				// Returns the first active world-boss activity in list order, or null.
				if (dbActivityData.type == (byte)DB_ACTIVITY_DATA.WORLD_BOSS && dbActivityData.IsActive(GData.ServerTime))
				{
					return dbActivityData;
				}
			}
			return null;
		}
		#endregion

		#region 探索相关
		public List<DB_HERO_DATA> GetExploreHeros(long[] Heros)
        {
            List<DB_HERO_DATA> HeroS = new List<DB_HERO_DATA>();
            foreach(long uID in Heros)
            {
                // Ids not present in m_Heros are skipped, so the result can be shorter than the
                // input.
                if (m_Heros.ContainsKey(uID))
                {
                    HeroS.Add(m_Heros[uID]);
                }
            }
            return HeroS;
        }
        #endregion

        #region luabehavior
        public string AddStringPoint(string data)
        {
            char[] charArray = data.ToCharArray();
            string ret = string.Empty;

            int count = 0;
            // Walks right to left and puts a comma before every third character: "1234567" becomes
            // "1,234,567".
            for (int i = (charArray.Length - 1); i >= 0; i--)
            {
                if (count != 0 && count % 3 == 0)
                {
                    ret = charArray[i] + "," + ret;
                }
                else
                {
                    ret = charArray[i].ToString() + ret;
                }
                count++;
            }
            return ret;
        }

		public void UpdateHero(DB_HERO_DATA[] dbHeroDatas)
		{
			foreach (DB_HERO_DATA dbHeroData in dbHeroDatas)
			{
				if (null == dbHeroData)
				{
					continue;
				}
				// Null entries are skipped; the rest replace any hero with the same lUniqueID or
				// are added.
				if (m_Heros.ContainsKey(dbHeroData.lUniqueID))
				{
					m_Heros.Remove(dbHeroData.lUniqueID);
				}
				m_Heros.Add(dbHeroData.lUniqueID, dbHeroData);
			}
		}

		public bool UpdateEquip(DB_EQUIP_DATA[] equipS)
		{
			foreach (DB_EQUIP_DATA dbEquipData in equipS)
			{
				if (null == dbEquipData)
				{
					continue;
				}
				// Upserts by lUniqueID and always returns true.
				if (m_Equips.ContainsKey(dbEquipData.lUniqueID))
				{
					m_Equips.Remove(dbEquipData.lUniqueID);
					m_Equips.Add(dbEquipData.lUniqueID, dbEquipData);
				}
				else
				{ 
					m_Equips.Add(dbEquipData.lUniqueID, dbEquipData);
				}
			}
			return true;
		}

		public bool DeleteEquip(long[] equipS)
		{
			foreach (long tEquipID in equipS)
			{
				DB_EQUIP_DATA dbEquipData;
				// Ids that are not present are ignored.
				if (m_Equips.TryGetValue(tEquipID, out dbEquipData))
				{
					m_Equips.Remove(tEquipID);
				}
			}
			return true;
		}

		public void UpdateItemData(DB_ITEM_DATA[] dbItemDatas)
		{
			foreach (DB_ITEM_DATA dbItemData in dbItemDatas)
			{
				// Upsert by lUniqueID; unlike UpdateHero there is no null check, so a null entry
				// would throw.
				if (m_Items.ContainsKey(dbItemData.lUniqueID))
				{
					m_Items.Remove(dbItemData.lUniqueID);
				}
				m_Items.Add(dbItemData.lUniqueID, dbItemData);
			}
		}

		public void UpdateMapData(DB_MAP_DATA[] mapData)
		{
			foreach (DB_MAP_DATA pData in mapData)
			{
				if (m_Maps.ContainsKey(pData.lUID))
				{
					m_Maps.Remove(pData.lUID);
					m_Maps.Add(pData.lUID, pData);
				}
				else
				{
					m_Maps.Add(pData.lUID, pData);
				}
			}
		}

		public void UpdateAwardRecordData(DB_AWARD_RECORD[] awardRecordData)
		{
			foreach (DB_AWARD_RECORD tar in awardRecordData)
			{
				if (null == tar)
				{
					continue;
				}
                // A record is identified by type and award id together; a match is replaced by the
                // incoming record.
                DB_AWARD_RECORD record = m_AwardRecords.FirstOrDefault(x =>
                {
                    return tar.AwardType == x.AwardType && x.AwardID == tar.AwardID;
                });

				if (record != null)
				{
					m_AwardRecords.Remove(record);
				}
				m_AwardRecords.Add(tar);
			}
		}

        public DB_ITEM_DATA[] UpdateItemDataEX(DB_ITEM_DATA[] itemData)
        {
            List<DB_ITEM_DATA> newItemData = new List<DB_ITEM_DATA>();
            foreach (DB_ITEM_DATA data in itemData)
            {
                DB_ITEM_DATA oldData;
                // Stores the incoming records and returns new records that describe only what was
                // gained: 5 going to 8 yields an item with count 3, while decreases yield nothing.
                if(m_Items.TryGetValue(data.lUniqueID, out oldData))
                {
                    int num = 0;
                    if (data.Num > oldData.Num)
                    {
                        num = data.Num - oldData.Num;
                        newItemData.Add(DB_ITEM_DATA.CreateItem(data.ItemID, num, m_lLoginID));
                    }
                    m_Items.Remove(data.lUniqueID);
                    m_Items.Add(data.lUniqueID, data);
                }
                else
                {
                    m_Items.Add(data.lUniqueID, data);
                    newItemData.Add(DB_ITEM_DATA.CreateItem(data.ItemID, data.Num, m_lLoginID));
                }
            }
            return newItemData.ToArray();
        }

		public void UpdateRemoveItemData(long itemData_id)
		{
			if (m_Items.ContainsKey(itemData_id))
			{
				DB_ITEM_DATA dbItemData = new DB_ITEM_DATA();
				// Lowers the stored record's Num by one in place; unknown ids are ignored.
				if (m_Items.TryGetValue(itemData_id, out dbItemData))
				{
					dbItemData.Num--;
				}
			}
		}

		public void UpdateItemData(long itemData_id, int num)
		{
			if (m_Items.ContainsKey(itemData_id))
			{
                DB_ITEM_DATA dbItemData = new DB_ITEM_DATA();
				// Sets the stored record's Num directly; unknown ids are ignored.
				if (m_Items.TryGetValue(itemData_id, out dbItemData))
				{
					dbItemData.Num = num;
				}
			}
		}

		#region City相关

		public void UpdateTownTreasureData(IEnumerable<TELRELIN.Network.Protocols.GameClient.GameServer.DB_TOWN_TREASURE_DATA> dbTownTreasureDatas)
		{
			foreach (TELRELIN.Network.Protocols.GameClient.GameServer.DB_TOWN_TREASURE_DATA dbTownBuildTreasureData in dbTownTreasureDatas)
			{
				// Upserts treasure records by lUID.
				if (m_DBTownTreasureDataSortedList.ContainsKey(dbTownBuildTreasureData.lUID))
				{
					m_DBTownTreasureDataSortedList.Remove(dbTownBuildTreasureData.lUID);
					m_DBTownTreasureDataSortedList.Add(dbTownBuildTreasureData.lUID, dbTownBuildTreasureData);
				}
				else
				{
					m_DBTownTreasureDataSortedList.Add(dbTownBuildTreasureData.lUID, dbTownBuildTreasureData);
				}
			}
		}


		#endregion

        public bool ChickMomoHeadTime()
        {
            // True when the stored time has passed or less than four hours remain; 36000000000
            // ticks is one hour, so 3.5 hours left gives lHours 3 and true.
            long lSpans = m_MomoHead - GData.ServerTime.Ticks;
            if (lSpans < 0)
            {
                return true;
            }

            long lHours = lSpans / 36000000000;
            if (lHours < 4)
            {
                return true;
            }

            return false;
        }

		public DB_HEROBOOK_DATA[] AddHero(DB_HERO_DATA[] Heros)
		{
			List<DB_HEROBOOK_DATA> NewBooks = new List<DB_HEROBOOK_DATA>();
			foreach (DB_HERO_DATA pData in Heros)
			{
				// Upserts each hero and adds a hero-book entry the first time a template id
				// appears; only the book entries created in this call are returned.
				if (m_Heros.ContainsKey(pData.lUniqueID))
				{
					m_Heros[pData.lUniqueID] = pData;
				}
				else
				{
					m_Heros.Add(pData.lUniqueID, pData);
				}
				if (!m_HeroBookList.ContainsKey(pData.heroID))
				{
					DB_HEROBOOK_DATA pHeroBook = DB_HEROBOOK_DATA.CreateHeroBook(pData.heroID);
					m_HeroBookList.Add(pData.heroID, pHeroBook);
					NewBooks.Add(pHeroBook);
				}
			}
			return NewBooks.ToArray();
		}

		public bool CanClickBtn(int sec = 1)
		{
			// Uses the local clock, not server time. A call within sec seconds of the last
			// accepted call is refused without extending the wait.
			if (m_ClickBtnTick >= DateTime.Now.Ticks)
			{
				return false;
			}
			m_ClickBtnTick = DateTime.Now.Ticks + sec * 10000000L;
			return true;
		}

		public bool GetEquipUser(DB_EQUIP_DATA dbEquipData)
		{
			bool ret = false;
			foreach (KeyValuePair<long, DB_HERO_DATA> pair in m_Heros)
			{
				// Checks both equipment slots of every hero.
				if (pair.Value.lEquipUIDs[0] == dbEquipData.lUniqueID || pair.Value.lEquipUIDs[1] == dbEquipData.lUniqueID)
				{
					ret = true;
				}
			}
			return ret;
		}


		//是否锁定
		public bool GetEquipLock(DB_EQUIP_DATA dbEquipData)
		{
			// The top bit of flag marks the piece as locked; GetEquipExceedFeed uses the same bit.
			return !((dbEquipData.flag & 0x80000000) == 0);
		}

		public string GetEquipRankSprite(byte cByte)
		{
			string rank = "Rank1";
			// Values outside 1 to 6 keep the Rank1 default.
			switch (cByte)
			{
				case 1:
					rank = "Rank1";
					break;
				case 2:
					rank = "Rank2";
					break;
				case 3:
					rank = "Rank3";
					break;
				case 4:
					rank = "Rank4";
					break;
				case 5:
					rank = "Rank5";
                    break;
				case 6:
					rank = "Rank6";
					break;
			}
			return rank;
		}

		public string GetEquipElementSet(byte equipElement)//元素类型
		{
			string ret = "NONE";
			// Any element value not listed maps to NONE.
			switch ((DB_EQUIP_DATA.ELEMENT_TYPE)equipElement)
			{
				case DB_EQUIP_DATA.ELEMENT_TYPE.DARK:
					ret = "DARK";
					break;
				case DB_EQUIP_DATA.ELEMENT_TYPE.ELECTRICAL:
					ret = "ELECTRICAL";
					break;
				case DB_EQUIP_DATA.ELEMENT_TYPE.FIRE:
					ret = "FIRE";
					break;
				case DB_EQUIP_DATA.ELEMENT_TYPE.LIGHT:
					ret = "LIGHT";
					break;
				case DB_EQUIP_DATA.ELEMENT_TYPE.WATER:
					ret = "WATER";
					break;
				default:
					ret = "NONE";
					break;
			}
			return ret;
		}

		public string GetEelmentSmallBGName(byte cByte)
		{
			string name = @"BGSmall_Null";
			// Unlisted element values keep the Null background.
			switch ((DB_EQUIP_DATA.ELEMENT_TYPE)cByte)
			{
				case DB_EQUIP_DATA.ELEMENT_TYPE.FIRE:
					name = "BGSmall_Fire";
					break;
				case DB_EQUIP_DATA.ELEMENT_TYPE.ELECTRICAL:
					name = "BGSmall_Electrical";
					break;
				case DB_EQUIP_DATA.ELEMENT_TYPE.WATER:
					name = "BGSmall_Water";
					break;
				case DB_EQUIP_DATA.ELEMENT_TYPE.LIGHT:
					name = "BGSmall_Light";
					break;
				case DB_EQUIP_DATA.ELEMENT_TYPE.DARK:
					name = "BGSmall_Dark";
					break;

			}
			return name;
		}

		public string GetHeroRankSprite(byte cByte)
		{
			string heroRank = "FrameSamill_Rank1";
			// Values outside 1 to 6 keep the Rank1 frame.
			switch (cByte)
			{
				case 1:
					heroRank = "FrameSamill_Rank1";
					break;
				case 2:
					heroRank = "FrameSamill_Rank2";
					break;
				case 3:
					heroRank = "FrameSamill_Rank3";
					break;
				case 4:
					heroRank = "FrameSamill_Rank4";
					break;
				case 5:
					heroRank = "FrameSamill_Rank5";
					break;
				case 6:
					heroRank = "FrameSamill_Rank6";
					break;
			}
			return heroRank;
		}

		public string GetEelmentBigBGName(byte cByte)
		{
			string name = @"BGBig_Null";
			// Unlisted element values keep the Null background.
			switch ((DB_EQUIP_DATA.ELEMENT_TYPE)cByte)
			{
				case DB_EQUIP_DATA.ELEMENT_TYPE.FIRE:
					name = "BGBig_Fire";
					break;
				case DB_EQUIP_DATA.ELEMENT_TYPE.ELECTRICAL:
					name = "BGBig_Electrical";
					break;
				case DB_EQUIP_DATA.ELEMENT_TYPE.WATER:
					name = "BGBig_Water";
					break;
				case DB_EQUIP_DATA.ELEMENT_TYPE.LIGHT:
					name = "BGBig_Light";
					break;
				case DB_EQUIP_DATA.ELEMENT_TYPE.DARK:
					name = "BGBig_Dark";
					break;

			}
			return name;
		}

		public List<DB_EQUIP_DATA> GetNoSetEquipS()
		{
			List<long> ownEquipS = new List<long>();
			List<DB_EQUIP_DATA> retEquipS = new List<DB_EQUIP_DATA>();
			foreach (DB_HERO_DATA tHero in m_Heros.Values)
			{
				// A slot value of 0 means empty, so it is not collected.
				if (tHero.lEquipUIDs[0] != 0)
				{
					ownEquipS.Add(tHero.lEquipUIDs[0]);
				}
				if (tHero.lEquipUIDs[1] != 0)
				{
					ownEquipS.Add(tHero.lEquipUIDs[1]);
				}
			}

			foreach (DB_EQUIP_DATA data in m_Equips.Values)
			{
				if (!ownEquipS.Contains(data.lUniqueID))
				{
					retEquipS.Add(data);
				}
			}
			return retEquipS;
		}


		public DB_EQUIP_DATA[] GetHeroSetEquip(DB_HERO_DATA hero)
		{
			// Returns both slots; a slot whose uid is not in m_Equips is filled with a rank-1
			// placeholder built from the hero template's initial equipment, or left null when the
			// template has none.
			DB_EQUIP_DATA[] retEquipS = new DB_EQUIP_DATA[2];
			if (m_Equips.ContainsKey(hero.lEquipUIDs[0]))
			{
				retEquipS[0] = m_Equips[hero.lEquipUIDs[0]];
			}
			else
			{
				_EQUIPDATA_ pNewData = _GAMEDATA_<_EQUIPDATA_>.GetData(hero.HeroData.uInitEquip);
				if (null != pNewData)
				{
					DB_EQUIP_DATA pTempData = new DB_EQUIP_DATA();
					pTempData.uEquipID = pNewData.id;
					pTempData.cRank = 1;
					retEquipS[0] = pTempData;
				}
			}
			if (m_Equips.ContainsKey(hero.lEquipUIDs[1]))
			{
				retEquipS[1] = m_Equips[hero.lEquipUIDs[1]];
			}
			else
			{
				_EQUIPDATA_ pNewData1 = _GAMEDATA_<_EQUIPDATA_>.GetData(hero.HeroData.uInitEquip2);
				if (pNewData1 != null)
				{
					DB_EQUIP_DATA pTempData = new DB_EQUIP_DATA();
					pTempData.uEquipID = pNewData1.id;
					pTempData.cRank = 1;
					retEquipS[1] = pTempData;
				}
			}
			return retEquipS;
		}

		/// <summary>
		/// 武将是否可装配该装备
		/// </summary>
		public bool IsCanEquip(DB_HERO_DATA hero, DB_EQUIP_DATA equip)
		{
			_HERODATA_ heroData = _GAMEDATA_<_HERODATA_>.GetData(hero.heroID);
			if (heroData == null)
			{
				return false;
			}
            _EQUIPDATA_ equipData = _GAMEDATA_<_EQUIPDATA_>.GetData(equip.uEquipID);
			if (equipData == null)
			{
				return false;
			}
            // Exclusive equipment fits only its own hero; after that, each profession accepts two
            // weapon formulas, and anything else returns false.
            if (equipData.uExclusiveHero != 0 && equipData.uExclusiveHero != heroData.id)
			{
				return false;
			}

			switch (heroData.eProfessionType)
			{
				case _HERODATA_.ProfessionType.Pope:
					if (equipData.cGrowUpFormula == (byte)_EQUIPDATA_.GrowUpFormula.TwoHandHammer ||
						equipData.cGrowUpFormula == (byte)_EQUIPDATA_.GrowUpFormula.HammerShield)
					{
						return true;
					}
					break;
				case _HERODATA_.ProfessionType.Rider:
					if (equipData.cGrowUpFormula == (byte)_EQUIPDATA_.GrowUpFormula.PikeShield ||
						equipData.cGrowUpFormula == (byte)_EQUIPDATA_.GrowUpFormula.SwordShield)
					{
						return true;
					}
					break;
                case _HERODATA_.ProfessionType.Saber:
                    if (equipData.cGrowUpFormula == (byte)_EQUIPDATA_.GrowUpFormula.OneHandSword ||
                        equipData.cGrowUpFormula == (byte)_EQUIPDATA_.GrowUpFormula.TwoHandSword)
                    {
                        return true;
                    }
                    break;
				case _HERODATA_.ProfessionType.Archer:
					if (equipData.cGrowUpFormula == (byte)_EQUIPDATA_.GrowUpFormula.Gun ||
						equipData.cGrowUpFormula == (byte)_EQUIPDATA_.GrowUpFormula.Bow)
					{
						return true;
					}
					break;
				case _HERODATA_.ProfessionType.Caster:
					if (equipData.cGrowUpFormula == (byte)_EQUIPDATA_.GrowUpFormula.Book ||
						equipData.cGrowUpFormula == (byte)_EQUIPDATA_.GrowUpFormula.Adder)
					{
						return true;
					}
					break;
                case _HERODATA_.ProfessionType.Priest:
                    if (equipData.cGrowUpFormula == (byte)_EQUIPDATA_.GrowUpFormula.ShortStaff ||
                        equipData.cGrowUpFormula == (byte)_EQUIPDATA_.GrowUpFormula.LongStaff)
                    {
                        return true;
                    }
                    break;
			}
			return false;
		}
		#endregion

		public uint CheckTutorFlag(C2M_SendTutorFlag.TUTOR_FLAG checkFlag)
		{ 
			// For a bit that is not set, maps the single-bit flag to a fixed id; a set bit, or a
			// mask not listed, returns 0.
			if ((m_lTutorFlag & (long)checkFlag) == 0)
			{
				switch ((long)checkFlag)
				{
					case 1L: return 1;
					case 2L: return 6;
					case 4L: return 4;
					case 8L: return 5;
					case 32L: return 2;
					case 2048L: return 3;
					case 4096L: return 10001;
					case 8192L: return 10024;
					case 16384L: return 10003;
					case 32768L: return 10004;
					case 65536L: return 10005;
					case 131072L: return 10006;
					case 262144L: return 10007;
					case 524288L: return 10008;
					case 1048576L: return 10009;
					case 2097152L: return 10010;
					case 4194304L: return 10011;
					case 8388608L: return 10012;
					case 16777216L: return 10013;
					case 33554432L: return 10014;
					case 67108864L: return 10015;
					case 134217728L: return 10016;
					case 268435456L: return 10017;
					case 536870912L: return 10018;
					case 1073741824L: return 10019;
					case 2147483648L: return 10020;
					case 4294967296L: return 10021;
					case 8589934592L: return 10022;
					case 17179869184L: return 10023;
					case 34359738368L: return 10025;
				}
			}
			return 0;
		}

		public void UpdateDialogDataList(List<DB_DIALOG_DATA> dbDialogDataList)
		{
			// Appends without removing duplicates; null or empty input is ignored.
			if (dbDialogDataList == null || dbDialogDataList.Count == 0)
			{
				return;
			}
			m_DBDialogDataList.AddRange(dbDialogDataList);
		}


		/// <summary>
		/// 更新建筑内游禧活动数据列表
		/// </summary>
		public void UpdateDrawActivityDataList(DB_DRAW_ACTIVITY_DATA[] dbDrawActivityDatas)
		{
			if (dbDrawActivityDatas != null && dbDrawActivityDatas.Any())
			{
				foreach (var _dbDrawActivityData in dbDrawActivityDatas)
				{
					// Replaces any entry with the same unActivityID, so the list keeps one entry
					// per activity.
					var data = m_dbDrawActivityDataList.Find(item => item.unActivityID == _dbDrawActivityData.unActivityID);
					if (data != null)
					{
						m_dbDrawActivityDataList.Remove(data);
					}
					m_dbDrawActivityDataList.Add(_dbDrawActivityData);
				}
			}
		}

		public DB_ITEM_DATA GetChangeItem(_DRAWACTIVITY_.CoinType type)
		{
			// The game-value entry 20251 holds in Val1 to Val5 the item ids used for the five coin
			// types; the first owned record with that item id is returned.
			_GAMEVAL_ changeXml = _GAMEDATA_<_GAMEVAL_>.GetData(20251);
			if (changeXml == null)
			{
				return null;
			}
			switch (type)
			{
				case _DRAWACTIVITY_.CoinType.PayPoint:
					return m_Items.Values.FirstOrDefault(x => (int)x.ItemData.id == changeXml.Val1);
				case _DRAWACTIVITY_.CoinType.FreePoint:
					return m_Items.Values.FirstOrDefault(x => (int)x.ItemData.id == changeXml.Val2);
				case _DRAWACTIVITY_.CoinType.Money:
					return m_Items.Values.FirstOrDefault(x => (int)x.ItemData.id == changeXml.Val3);
				case _DRAWACTIVITY_.CoinType.Reputation:
					return m_Items.Values.FirstOrDefault(x => (int)x.ItemData.id == changeXml.Val4);
				case _DRAWACTIVITY_.CoinType.Item:
					return m_Items.Values.FirstOrDefault(x => (int)x.ItemData.id == changeXml.Val5);
				default:
					return null;
			}
		}

		public int GetLastUseTeamIndex()
		{
			// Converts the 1-based stored party to a 0-based index and never returns less than 0.
			return Math.Max(0, m_nLastUseParty - 1);
		}

		#region NewData

		public bool IsHaveNewItemData()
		{
			// Checks the display stacks; split stacks of one record share its lUniqueID.
			List<DB_ITEM_DATA> itemDataList = GetItemList();
			foreach (DB_ITEM_DATA itemData in itemDataList)
			{
				if (IsNewItem(itemData))
				{
					return true;
				}
			}
			return false;
		}
		public bool IsNewItem(DB_ITEM_DATA dbItemData)
		{
			if (dbItemData == null)
			{
				return false;
			}
			// Seen ids are stored as "/id/" tokens, so searching with both slashes keeps 12 from
			// matching inside 123.
			if (GetTempData("Item").Contains("/" + dbItemData.lUniqueID + "/"))
			{
				return false;
			}
			return true;
		}
		public bool IsHaveNewHeroData()
		{
			foreach (DB_HERO_DATA heroData in m_Heros.Values)
			{
				// A hero needs attention when it is unseen or can exceed, rank up or level up; the
				// first hero that qualifies ends the scan.
				if (IsNewHero(heroData)||IsHeroCanExceed(heroData)||IsHeroCanUpgrade(heroData)||IsHeroCanLevelUp(heroData))
				{
					return true;
				}
			}
			return false;
		}
		public void MarkNewHero(long uid)
		{
			// Needs the key to start with "/", which GetTempData seeds; for a key that was never
			// read, the first token is stored without its leading slash.
			SetTempData("Hero", uid.ToString());
		}

		public bool IsNewHero(DB_HERO_DATA dbHeroData)
		{
			if (dbHeroData == null)
			{
				return false;
			}
			if (GetTempData("Hero").Contains("/" + dbHeroData.lUniqueID + "/"))
			{
				return false;
			}
			return true;
		}
		public bool IsHeroCanExceed(DB_HERO_DATA dbHeroData)
		{
			// Requirements come from entry 10901 + nExceed, so nExceed 3 reads 10904.
			_GAMEVAL_ gamevarData = GData.PlayerParams.GetHeroExceedNeed(dbHeroData.nExceed);
			if (gamevarData == null)
			{
				return false;
			}
			List<DB_ITEM_DATA> needItemS = new List<DB_ITEM_DATA>();

			// Six required items pair by position with the six amounts below: three fixed item ids
			// plus ids from Val4, Val6 and Val8, with amounts Val1, Val2, Val3, Val5, Val7 and
			// Val9.
			needItemS.Add(GData.PlayerParams.m_Items.Values.FirstOrDefault(x => x.ItemID == 201));
			needItemS.Add(GData.PlayerParams.m_Items.Values.FirstOrDefault(x => x.ItemID == 202));
			needItemS.Add(GData.PlayerParams.m_Items.Values.FirstOrDefault(x => x.ItemID == 203));
			needItemS.Add(GData.PlayerParams.m_Items.Values.FirstOrDefault(x => (int)x.ItemID == gamevarData.Val4));
			needItemS.Add(GData.PlayerParams.m_Items.Values.FirstOrDefault(x => (int)x.ItemID == gamevarData.Val6));
			needItemS.Add(GData.PlayerParams.m_Items.Values.FirstOrDefault(x => (int)x.ItemID == gamevarData.Val8));

			List<int> needItemSAmount = new List<int>();
			needItemSAmount.Add(gamevarData.Val1);
			needItemSAmount.Add(gamevarData.Val2);
			needItemSAmount.Add(gamevarData.Val3);
			needItemSAmount.Add(gamevarData.Val5);
			needItemSAmount.Add(gamevarData.Val7);
			needItemSAmount.Add(gamevarData.Val9);

			// An entry with no positive amount means nothing can be exceeded.
			if (!needItemSAmount.Any(x => x > 0))
			{
				return false;
			}
			for (int _nIndex = 0; _nIndex < needItemSAmount.Count; _nIndex++)
			{
				// Zero amounts are skipped; any other slot needs an owned record with at least
				// that count.
				if (needItemSAmount[_nIndex] == 0)
				{
					continue;
				}
				if (needItemS.ElementAtOrDefault(_nIndex) == null)
				{
					return false;
				}
				if (needItemS[_nIndex].Num < needItemSAmount[_nIndex])
				{
					return false;
				}
			}
            // Even with every item in hand, exceeding stops once nExceed reaches 18.
            return dbHeroData.nExceed < 18;
		}
		public _GAMEVAL_ GetHeroExceedNeed(int nExceed)
		{
			uint id = (uint)(10901 + nExceed);
			return _GAMEDATA_<_GAMEVAL_>.GetData(id);
		}
		public Color GetExceedColor(int nExceed)
		{
			// Colors change every three exceed levels; 0, or anything above 18, gives white.
			switch (nExceed)
			{
				case 1:
				case 2:
				case 3:
					return new Color(0, 1, 1, 1);
				case 4:
				case 5:
				case 6:
					return Color.green;
				case 7:
				case 8:
				case 9:
					return new Color(1, 1, 0, 1);
				case 10:
				case 11:
				case 12:
					return Color.red;
				case 13:
				case 14:
				case 15:
					return new Color(1, 0, 1, 1);
				case 16:
				case 17:
				case 18:
					return new Color(1, 0.54901963f, 0, 1);
			}
			return Color.white;
		}
		public Color GetFeelEnhanceColor(int nFeel)
		{
            // Checked from the highest threshold down, so 500 takes the 430 color.
            if (nFeel >= 680)
			{
				return new Color(1, 0.54901963f, 0, 1);
			}
            if (nFeel >= 430)
			{
				return new Color(1, 0, 1, 1);
			}
            if (nFeel >= 240)
			{
				return Color.red;
			}
            if (nFeel >= 110)
			{
				return new Color(1, 1, 0, 1);
			}
            if (nFeel >= 40)
			{
				return Color.green;
			}
			return new Color(0, 1f, 1f, 1f);
		}
		public bool IsHeroCanUpgrade(DB_HERO_DATA dbHeroData)
		{
			var unItemXmlID = GetRankItemID(dbHeroData.heroID);
			DB_ITEM_DATA dbItemData = GData.PlayerParams.m_Items.Values.FirstOrDefault(data => { return data.ItemData.id == unItemXmlID; });
			// Needs enough of the hero's fragment for its current rank, the level required by that
			// rank, and a rank below both 6 and the template's maximum.
			if (dbItemData != null && dbItemData.Num >= GetRankUpNeedItemNumber(dbHeroData.rank) && IsHeroUpRankLevelLimit(dbHeroData))
			{
				if (dbHeroData.rank < 6 && dbHeroData.rank < dbHeroData.HeroData.cMaxRank)
				{
					return true;
				}
			}
			return false;
		}

		public bool IsHeroCanLevelUp(DB_HERO_DATA dbHeroData)
		{
			// Level-up items of any positive count are enough once the hero is below its level
			// limit.
			if (dbHeroData.IsReachLevelLimit)
			{
				return false;
			}

			if (!m_Items.Values.Any(t => t.ItemData.cType == (int)_ITEMDATA_.ITEMTYPE.HERO_LEVEL_UP && t.Num > 0))
			{
				return false;
			}

			return true;
		}
		public uint GetRankItemID(uint uHeroID)
		{
            // The fragment for a hero is the first HERO_FRAGMENT item whose uParam3[0] equals the
            // hero template id; 0 means none exists.
            var itemdata = _GAMEDATA_<_ITEMDATA_>.GetDataList().Where(x => { return x.cType == (byte)_ITEMDATA_.ITEMTYPE.HERO_FRAGMENT; }).
                           FirstOrDefault(x => { return x.uParam3[0] == uHeroID; });
            if (itemdata != null)
            {
                return itemdata.id;
            }
            return 0;
		}

		public int GetRankUpNeedItemNumber(int nHeroRank)
		{
			// Rank 1 reads entry 11001, rank 2 reads 11002, and so on; a missing entry gives 0.
			uint id = (uint)(11001 + (nHeroRank - 1));
			_GAMEVAL_ rankNeedXmlData = _GAMEDATA_<_GAMEVAL_>.GetData(id);
			if (rankNeedXmlData != null)
			{
				return rankNeedXmlData.Val1;
			}
			return 0;
		}

		public bool IsNewHeroEquip(DB_HERO_DATA dbHeroData, DB_EQUIP_DATA dbEquipData)
		{
			if (dbHeroData == null || dbEquipData == null)
				return false;

			// Seen markers for a hero and equipment pair are stored as "/heroUid-equipUid/".
			if (GetTempData("HeroEquip").Contains("/" + dbHeroData.lUniqueID + "-" + dbEquipData.lUniqueID + "/"))
			{
				return false;
			}
			return true;
		}

		public bool IsHaveNewEquipData()
		{
			// Any piece ready to exceed already marks equipment as new.
			if (IsEquipAnyCanExceed())
			{
				return true;
			}
			foreach (DB_EQUIP_DATA dbEquipData in m_Equips.Values)
			{
				if (IsNewEquip(dbEquipData) || IsEquipCanUpdateElement(dbEquipData) || IsEquipCanUpgrade(dbEquipData))
				{
					return true;
				}
			}
			return false;
		}

		public bool IsNewEquip(DB_EQUIP_DATA dbEquipData)
		{
			if (dbEquipData == null)
			{
				return false;
			}
			if (GetTempData("Equip").Contains("/" + dbEquipData.lUniqueID + "/"))
			{
				return false;
			}
			return true;
		}
		public bool IsEquipCanUpdateElement(DB_EQUIP_DATA dbEquipData)
		{
			if (dbEquipData == null)
			{
				return false;
			}

			// Only pieces with no element (0) can receive one.
			if (dbEquipData.cElement != 0)
			{
				return false;
			}
			_EQUIPDATA_ data = _GAMEDATA_<_EQUIPDATA_>.GetData(dbEquipData.uEquipID);
			if (data == null)
			{
				return false;
			}
			// Tries six recipes, entries 10101 to 10106; the first one whose needs are fully met
			// returns true, and a missing entry ends the search with false.
			for (int i = 0; i < 6; i++)
			{
				_GAMEVAL_ needXml = _GAMEDATA_<_GAMEVAL_>.GetData(10101u + (uint)i);
				if (needXml == null)
				{
					return false;
				}
				// Amounts depend on the piece's rank: rank 2 reads 10002.
				_GAMEVAL_ amountXml = _GAMEDATA_<_GAMEVAL_>.GetData((uint)(10001 + (dbEquipData.cRank - 1)));
				if (amountXml == null)
				{
					return false;
				}
				int[] needItemDataXmlIDs = new int[]
				{
					needXml.Val1,
					needXml.Val2,
					needXml.Val3,
					needXml.Val4,
					needXml.Val5
				};
				int[] needItemDataAmounts = new int[]
				{
					amountXml.Val1,
					amountXml.Val2,
					amountXml.Val3,
					amountXml.Val4,
					amountXml.Val5
				};
				bool isCan = true;
				for (int _nIndex = 0; _nIndex < 5; _nIndex++)
				{
					// A slot with a zero id or a zero amount is not required.
					if (needItemDataXmlIDs[_nIndex] > 0 && needItemDataAmounts[_nIndex] > 0)
					{
						if (!GData.PlayerParams.m_Items.Values.Any(item =>
						{
							return item.ItemID == needItemDataXmlIDs[_nIndex] && item.Num >= needItemDataAmounts[_nIndex];
						}))
						{
							isCan = false;
							break;
						}
					}
				}
				if (isCan)
				{
					return true;
				}
			}
			return false;
		}

		private _GAMEVAL_ GetRankGAMEVARData(DB_EQUIP_DATA equipDBData)
		{
			_GAMEVAL_ needItemData = null;

			if (equipDBData == null)
			{
				return needItemData;
			}

			bool bIsExclusive = false;
			_EQUIPDATA_ pEquipData = _GAMEDATA_<_EQUIPDATA_>.GetData(equipDBData.uEquipID);
			if (pEquipData == null)
			{
				return needItemData;
			}
			if (pEquipData.uExclusiveHero != 0)
			{
				bIsExclusive = true;
			}

			if (bIsExclusive)
			{
				// Exclusive pieces use entries from 10701 and others from 10601, offset by rank -
				// 1: a rank-3 ordinary piece reads 10603.
				needItemData = _GAMEDATA_<_GAMEVAL_>.GetData((uint)(10701 + (equipDBData.cRank - 1)));
			}
			else
			{
				needItemData = _GAMEDATA_<_GAMEVAL_>.GetData((uint)(10601 + (equipDBData.cRank - 1)));
			}
			return needItemData;
		}

		public bool CheckRankUpNeedItem(DB_EQUIP_DATA data)
		{
			_GAMEVAL_ gamevarData = GetRankGAMEVARData(data);
			if (gamevarData == null)
			{
				return false;
			}

			bool canLevelUp = true;

			// Every requirement is checked and any shortfall clears canLevelUp; Val1 needs the
			// exclusive hero's fragment, or the fixed item 106 for ordinary pieces.
			if (gamevarData.Val1 != 0)
			{
				if (data.EquipData.uExclusiveHero != 0)
				{
					_ITEMDATA_ heroFeel = _GAMEDATA_<_ITEMDATA_>.GetDataList().ToList().Find(x => x.cType == (byte)_ITEMDATA_.ITEMTYPE.HERO_FRAGMENT && x.uParam3[0] == data.EquipData.uExclusiveHero);
					if (null == heroFeel)
					{
						canLevelUp = false;
					}
					DB_ITEM_DATA dbItemData = heroFeel == null ? null : GData.PlayerParams.m_Items.Values.FirstOrDefault(x => x.ItemData.id == heroFeel.id);
					if (dbItemData == null || dbItemData.Num < gamevarData.Val1)
					{
						canLevelUp = false;
					}
				}
				else
				{
					DB_ITEM_DATA dbItemData = GData.PlayerParams.m_Items.Values.FirstOrDefault(x => x.ItemData.id == 106); 
					if (dbItemData == null || dbItemData.Num == 0 || dbItemData.Num < gamevarData.Val1)
					{
						canLevelUp = false;
					}
				}
			}

			if (gamevarData.Val2 != 0)
			{
				DB_ITEM_DATA dbItemData = GData.PlayerParams.m_Items.Values.FirstOrDefault(x => x.ItemData.id == 107);
				if (dbItemData == null || dbItemData.Num == 0 || dbItemData.Num < gamevarData.Val2)
				{
					canLevelUp = false;
				}
			}

			if (gamevarData.Val3 != 0)
			{
				DB_ITEM_DATA dbItemData = GData.PlayerParams.m_Items.Values.FirstOrDefault(x => x.ItemData.id == 108);
				if (dbItemData == null || dbItemData.Num == 0 || dbItemData.Num < gamevarData.Val3)
				{
					canLevelUp = false;
				}
			}

			// Val4, Val6 and Val8 are item ids paired with the amounts in Val5, Val7 and Val9.
			if (gamevarData.Val5 != 0)
			{
				DB_ITEM_DATA dbItemData = GData.PlayerParams.m_Items.Values.FirstOrDefault(x => (int)x.ItemData.id == gamevarData.Val4);
				if (dbItemData == null || dbItemData.Num == 0 || dbItemData.Num < gamevarData.Val5)
				{
					canLevelUp = false;
				}
			}

			if (gamevarData.Val7 != 0)
			{
				DB_ITEM_DATA dbItemData = GData.PlayerParams.m_Items.Values.FirstOrDefault(x => (int)x.ItemData.id == gamevarData.Val6);
				if (dbItemData == null || dbItemData.Num == 0 || dbItemData.Num < gamevarData.Val7)
				{
					canLevelUp = false;
				}
			}

			if (gamevarData.Val9 != 0)
			{
				DB_ITEM_DATA dbItemData = GData.PlayerParams.m_Items.Values.FirstOrDefault(x => (int)x.ItemData.id == gamevarData.Val8);
				if (dbItemData == null || dbItemData.Num == 0 || dbItemData.Num < gamevarData.Val9)
				{
					canLevelUp = false;
				}
			}
			return canLevelUp;
		}

		public bool IsEquipCanUpgrade(DB_EQUIP_DATA dbEquipData)
		{
			if (dbEquipData == null)
			{
				return false;
			}
			_EQUIPDATA_ data = _GAMEDATA_<_EQUIPDATA_>.GetData(dbEquipData.uEquipID);
			if (data == null)
			{
				return false;
			}
			// Ranking up needs the piece at its level limit and below the template's maximum rank.
			if (dbEquipData.cLevel < dbEquipData.GetLevelLimit() || dbEquipData.cRank >= data.cMaxRank)
			{
				return false;
			}
			if (!CheckRankUpNeedItem(dbEquipData))
			{
				return false;
			}
			return true;
		}

		public DB_HERO_DATA GetHolder(DB_EQUIP_DATA dbEquipData)
		{
			// Returns the first hero holding the piece in either slot, or null.
			return m_Heros.Values.FirstOrDefault(data => { return dbEquipData.lUniqueID == data.lEquipUIDs[0] || dbEquipData.lUniqueID == data.lEquipUIDs[1]; });
		}

		public bool IsEquipAnyCanExceed()
		{
			// 大于某些星级件属性可重铸
			_GAMEVAL_ xml = _GAMEDATA_<_GAMEVAL_>.GetData(10506);
			if (xml == null)
			{
				return false;
			}
			List<DB_EQUIP_DATA> DBEquipDataList = GData.PlayerParams.m_Equips.Values.ToList();
			return DBEquipDataList.Any(x => { return CheckCanEquipExceed(x); });
		}

		public bool CheckCanEquipExceed(DB_EQUIP_DATA equip)
		{
			_GAMEVAL_ xml = _GAMEDATA_<_GAMEVAL_>.GetData(10506);
			if (xml == null)
			{
				return false;
			}
			// nValues holds, per rank (rank 1 at index 0), how many feed pieces exceeding needs; 0
			// or a missing value means it is closed for that rank.
			int open = xml.nValues.ElementAtOrDefault((int)(equip.cRank - 1));
			if (open == 0)
			{
				return false;
			}
			return GetEquipExceedFeed(equip).Count >= open;
		}

		public List<DB_EQUIP_DATA> GetEquipExceedFeed(DB_EQUIP_DATA equip)
		{
			// Pieces already exceeded, or whose template forbids sealing, have no feed.
			if (equip == null || equip.bExceedFlag)
			{
				return new List<DB_EQUIP_DATA>();
			}
			if (equip.EquipData != null && !equip.EquipData.cCanSeal)
			{
				return new List<DB_EQUIP_DATA>();
			}
			_GAMEVAL_ xml = _GAMEDATA_<_GAMEVAL_>.GetData(10506);
			if (xml == null)
			{
				return new List<DB_EQUIP_DATA>();
			}
			int open = xml.nValues.ElementAtOrDefault((int)(equip.cRank - 1));
			if (open == 0)
			{
				return new List<DB_EQUIP_DATA>();
			}

			List<DB_EQUIP_DATA> equipDatas = new List<DB_EQUIP_DATA>();
			equipDatas = GData.PlayerParams.m_Equips.Values.ToList().FindAll(x =>
			{
				// Feed must be another piece of the same template and rank that is not exceeded,
				// not locked and not held by any hero.
				return x.lUniqueID != equip.lUniqueID && x.uEquipID == equip.uEquipID && x.cRank == equip.cRank && !x.bExceedFlag && (x.flag & 0x80000000) == 0 && GData.PlayerParams.GetHolder(x) == null;
			});
			return equipDatas;
		}

		public bool IsHaveNewFriendData()
		{
			// Pending friend requests alone mark friend data as new.
			if (m_CheckFriendList.Count >= 1)
			{
				return true;
			}
			foreach (DB_FRIEND_DATA dbFriendData in m_Friends.Values)
			{
				if (IsNewFriend(dbFriendData))
				{
					return true;
				}
			}
			return false;
		}
		public bool IsNewFriend(DB_FRIEND_DATA dbFriendData)
		{
			if (dbFriendData != null)
			{
				return !GetTempData("Friend").Contains("/" + dbFriendData.lUniqueID + "/");
			}
			return false;
		}
		public bool IsHaveNewTownData()
		{
			// The non-short-circuit | evaluates both checks every time.
			return IsNewBuilds(GetLastEnterTownTime()) | IsNewExploreResult(GetLastEnterTownTime());
		}

		public bool IsNewBuilds(DateTime dateTime )
		{
			return false;
		}

		public bool IsNewExploreResult(DateTime dateTime )
		{
			foreach (DB_EXPLORE_DATA dbExploreData in m_ExploreDataS.Values)
			{
				// Explorations that ended after the last town visit and no later than now count as
				// new results.
				if (dbExploreData.EndTime <= GData.ServerTime && dbExploreData.EndTime > dateTime)
				{
					return true;
				}
			}
			return false;
		}


		public bool IsExploreHero(long herolID)
		{
			// Finds explorations with any end time set, finished or not, and checks whether either
			// hero slot holds this hero.
			return m_ExploreDataS.ToList().FindAll(x => x.Value.EndTime > new DateTime()).Any(x => { return x.Value.lHero1 == herolID || x.Value.lHero2 == herolID; });
		}

		public DateTime GetLastEnterTownTime()
		{
			string LastEnterTownTimeStr = PlayerPrefs.GetString("LastEnterTownTime");
			if (string.IsNullOrEmpty(LastEnterTownTimeStr))
			{
				DateTime dataTime = DateTime.MinValue;
				// A missing value is replaced by DateTime.MinValue text, and a failed parse also
				// leaves MinValue, so every finished exploration then counts as new.
				LastEnterTownTimeStr = dataTime.ToString("yyyy-MM-dd HH:mm:ss");
			}

			DateTime LastEnterTownTime = new DateTime();
			DateTime.TryParse(LastEnterTownTimeStr, out LastEnterTownTime);
			return LastEnterTownTime;
		}

		public bool IsHaveNewShopData()
		{
			return false;
		}

		public bool IsCanDraw()
		{
			// True when either draw is affordable: friend points against the Reputation cost of
			// price 1, or paid plus free points against the Point cost of price 3. Both sides are
			// evaluated.
			return ((m_iFriendPoint >= _GAMEDATA_<_PRICEDATA_>.GetData(1u).Reputation) | ((m_lPoints + m_lFreePoints) >= _GAMEDATA_<_PRICEDATA_>.GetData(3u).Point));
		}

        public bool IsCanDraw(bool isReputation)
        {
            if (isReputation)
            {
                return m_iFriendPoint >= _GAMEDATA_<_PRICEDATA_>.GetData(1u).Reputation;
            }
            else
            {
                return (m_lPoints + m_lFreePoints) >= _GAMEDATA_<_PRICEDATA_>.GetData(3u).Point;
            }
        }

		public bool IsHaveNewGovernmentData()
		{
			foreach (DB_GOVERNMENT_DATA dbGovernmentData in m_GovernmentList.Values)
			{
				if (IsNewGovernment(dbGovernmentData))
				{
					return true;
				}
			}
			return false;
		}
		public bool IsNewGovernment(DB_GOVERNMENT_DATA dbGovernmentData)
		{
			if (dbGovernmentData == null)
			{
				return false;
			}
			return !GetTempData("Government").Contains("/" + dbGovernmentData.id + "/");
		}

        public bool IsHaveNewActivityGovernmentData()
        {
            List<DB_GOVERNMENT_DATA> dbGovernmentDataList = GData.PlayerParams.m_GovernmentList.Values.ToList().FindAll(data =>
            {
                return data.bType == (byte)DB_GOVERNMENT_DATA.Type.Activity;
            });
            // When there are no activity-type orders, eight placeholder orders are checked
            // instead.
            if (dbGovernmentDataList.Count == 0)
            {
                dbGovernmentDataList.AddRange(TextGovernment());
            }
            foreach (DB_GOVERNMENT_DATA dbGovernmentData in dbGovernmentDataList)
            {
                if (IsNewActivityGovernment(dbGovernmentData))
                {
                    return true;
                }
            }
            return false;
        }
        public bool IsNewActivityGovernment(DB_GOVERNMENT_DATA dbGovernmentData)
        {
            if (dbGovernmentData == null || dbGovernmentData.bType != (byte)DB_GOVERNMENT_DATA.Type.Activity)
            {
                return false;
            }
            // Shares the "Government" seen list with IsNewGovernment.
            return !GetTempData("Government").Contains("/" + dbGovernmentData.id + "/");
        }

		private List<DB_GOVERNMENT_DATA> TextGovernment()
		{
			List<DB_GOVERNMENT_DATA> ret = new List<DB_GOVERNMENT_DATA>();
			for (int i = 0; i < 8; i++)
			{
				DB_GOVERNMENT_DATA dbGovernment = new DB_GOVERNMENT_DATA();
				// Placeholder ids run from 9 to 16.
				dbGovernment.id = i + 9;
				dbGovernment.bType = (byte)DB_GOVERNMENT_DATA.Type.Activity;
				ret.Add(dbGovernment);
			}
			return ret;
		}
		public string GetTempData(string stTempDataName)
		{
			string value = PlayerPrefs.GetString(stTempDataName);
			// Seeds an empty key with "/" so that "/id/" token searches and later appends work.
			if (String.IsNullOrEmpty(value))
			{
				value = "/";
				PlayerPrefs.SetString(stTempDataName, value);
			}
			return value;
		}
		public void SetTempData(string stTempDataName,string stValue)
		{
			// Appends "id/" to the raw stored value, so the key should already be seeded by
			// GetTempData.
			PlayerPrefs.SetString(stTempDataName, PlayerPrefs.GetString(stTempDataName) + stValue + "/");
		}

        public bool IsCanSupport()
        {
			var mapAreaData = _GAMEDATA_<_MAPAREADATA_>.GetDataList().FirstOrDefault(data => data.type == _MAPAREADATA_.Type.Support);
			// Support becomes available once the prerequisite map of the first support-type map
			// area appears in the player's map records.
			if (mapAreaData != null && m_Maps.Values.FirstOrDefault(r => r.uMapXID == mapAreaData.uPreMap) != null)
			{
                return true;
            }
            return false;
        }

        //是否能战斗托管
        public bool IsCanFightTogether()
        {
			// Same rule as IsCanSupport, using the first fight-together map area.
			var mapAreaData = _GAMEDATA_<_MAPAREADATA_>.GetDataList().FirstOrDefault(data => data.type == _MAPAREADATA_.Type.FightTogether);
            if (mapAreaData != null && m_Maps.Values.FirstOrDefault(r => r.uMapXID == mapAreaData.uPreMap) != null)
            {
                return true;
            }
            return false;
        }

		public DB_ACTIVITY_DATA GetActivity(byte type)
		{
			// Reads the global player's activities, not this instance's, and returns the first
			// active one of the given type.
			return GData.PlayerParams.m_Activities.Find(x => { return x.type == type && x.IsActive(GData.ServerTime); });
		}
		#endregion
	}
}
