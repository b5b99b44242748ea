/*
 * Defines ProtocolID, a uint-backed enum in which every member is given an explicit number, so
 * each message or data kind has a fixed name-to-number pairing. The enum holds no state or logic,
 * and it does not depend on declaration order. Members are grouped by feature under banner
 * comments: activity, battle, draws, equipment, friends, guild, hero, items, mail, mineral war,
 * player, PVP, shops, tower, town and world boss. Most entries form request and reply families
 * joined only by a shared suffix. The enum's own comments read C2M as a client request, M2C as the
 * map server's reply, M2A as the map server forwarding to the activity server, and A2M as that
 * server's answer. DB_ entries are described there as data, such as equipment or hero data.
 */
using System.Collections.Generic;

namespace TELRELIN.Network
{
    // Please regard DB as reserved keyword.
    // Please do not use the following names ({0} is a reserved keyword): I{0}, {0}, {0}List, {0}Dictionary, {0}Event, {0}Manager, {0}Component, Redis{0}

    public enum ProtocolID : uint
    {
        // 活动数据
        DB_ACTIVITY_DATA = 2978871432,

        // 活动顺位挑战业绩
        DB_SETPOINT_DATA = 1141764438,

        // 顺位挑战的奖励记录
        DB_AWARDSETPOINT_DATA = 589641188,

        // 累积消费抢购活动
        DB_ACTIVITY_PURCHASE_DATA = 4045342699, 

        // 玩家活动日记
        M2C_ACTIVITYLOG_DATA = 1920143744,

        /// <summary>
        /// 客户端请求活动开启状态
        /// </summary>
        C2M_GetActivity = 3861444398,

        /// <summary>
        /// 服务器返回活动开启状态
        /// </summary>
        M2C_GetActivity = 4124365240,

        /// <summary>
        /// 客户端请求活动顺位挑战目标
        /// </summary>
        C2M_GetSetPointActivity = 2764909091,

        /// <summary>
        /// 服务器返回活动顺位挑战目标
        /// </summary>
        M2C_GetSetPointActivity = 3552514301,

        /// <summary>
        /// 服务器返回获得奖励的记录（Activity Server --> Map Server --> Client）
        /// </summary>
        M2C_DBAwardSetPoint = 2751116107,
        
        /// <summary>
        /// 客户端请求充值返还
        /// </summary>
        C2M_GetReleaseActivityChapterReward = 1130416602,

        /// <summary>
        /// 服务器返回充值返还
        /// </summary>
        M2C_GetReleaseActivityChapterReward = 3462992827,

        /// <summary>
        /// 购买限时活动的副本/商品/关卡（更新累积消费抢购数据）
        /// </summary>
        M2C_UpdateActivityPurchase = 4118414905,

        /// <summary>
        /// 客户端请求购买限时活动副本/商品/关卡
        /// </summary>
        C2M_PurchaseActivityItems = 145082508,

        /// <summary>
        /// 购买限时活动的副本/商品/关卡
        /// </summary>
        M2C_PurchaseActivityItems = 3832867192,
        
        ////////////////////////////////////////////////// Battle
        BattleSendHero = 466423190,
        /// <summary>
        /// The battle entries carry no C2M, M2C, M2A or A2M direction prefix. So, unlike the
        /// request and reply families, the enum itself does not say which side sends them.
        /// </summary>
        BattleSendBuff = 3216406080,
        BattleSendPassive = 2415516027,
        BattleSendPassiveSpecial = 3847330669,
        BattleResultGet = 4233874884,
        BattleResultAuthData = 1567353591,
        /// <summary>
        /// TowerBattleInfo sits with the battle entries even though a separate Tower section comes
        /// later. Sections are set only by position and banner comments, so moving a member between
        /// them leaves its number unchanged.
        /// </summary>
        TowerBattleInfo = 727052767, 

        /// <summary>
        /// 戰鬥系統的位置選擇
        /// </summary>
        C2M_UpdateLastUseParty = 476312615,
        /// <summary>
        /// The doc comment on C2M_UpdateLastUseParty covers this reply too. The shared suffix is
        /// the only link between a request and its reply, since their numbers, 476312615 and
        /// 911196996, follow no sequence.
        /// </summary>
        M2C_UpdateLastUseParty = 911196996,

        /// <summary>
        /// 通知服务器战斗实际打完了
        /// </summary>
        C2M_BattleEnd = 100346136,
        M2C_BattleEnd = 3359702349,

        /// <summary>
        /// 客户端请求创建战报
        /// </summary>
        C2M_CreateBattle = 1665974201,

        /// <summary>
        /// 服务器返回创建战报
        /// </summary>
        M2C_CreateBattle = 4147345097,

        /// <summary>
        /// 服务器战斗重生
        /// </summary>
        C2M_CheckBattleRebirth = 2116768359,
        /// <summary>
        /// Rebirth checks, battle end and last-used party are each a plain two-step pair. Each has
        /// a C2M request and an M2C reply, with no M2A or A2M step.
        /// </summary>
        M2C_CheckBattleRebirth = 4069640164,
        
        /// <summary>
        /// 客户端请求成就奖励
        /// </summary>
        C2M_GetAchievementAward = 1215513441,

        /// <summary>
        /// 服务器发送成就奖励
        /// </summary>
        M2C_GetAchievementAward = 3065623729,

        /// <summary>
        /// 伙伴系统需求（下一个类型解伙会计算已成功解伙伙伴数）
        /// </summary>
        C2M_RequestMate = 496308012,

        M2C_RequestMate = 358574514,

        /// <summary>
        /// 冠军测试
        /// </summary>
        DB_COC_DATA = 424315034,

        /// <summary>
        /// DB_COMMODITY_DATA sits next to DB_COC_DATA. The Coc and commodity requests that follow
        /// share this section.
        /// </summary>
        DB_COMMODITY_DATA = 4006567257,

        C2M_GetCocData = 2422558864,

        /// <summary>
        /// The reply to C2M_GetCocData is named SetCocData, not GetCocData. Pairing these two by
        /// exact suffix therefore fails; only the Coc stem ties them together.
        /// </summary>
        M2C_SetCocData = 3637523043,

        C2M_BuyCommodity = 1182343790,

        /// <summary>
        /// 刷新商品
        /// </summary>
        C2M_RefreshCommodities = 2399779550,

        /// <summary>
        /// 航行团（公会）扣除货币
        /// </summary>
        M2A_DeductGuildCurrency = 1127568141,
        /// <summary>
        /// Guild currency deduction starts at the map server, not at a client request. M2A goes to
        /// the activity server, A2M comes back, and M2C reports the result to the client.
        /// </summary>
        A2M_DeductGuildCurrency = 896010919,
        M2C_DeductGuildCurrency = 2990432185,
        
        /// <summary>
        /// 请求产生兑换码
        /// </summary>
        C2M_ProduceContinueCode = 3381660838,
        M2C_ProduceContinueCode = 2628054135,

        /// <summary>
        /// 1636674214 请求输入兑换码
        /// </summary>
        C2A_InputContinueCode = 1636674214,
        /// <summary>
        /// Code entry and code checking use C2A and A2C prefixes. Going by the prefixes, these
        /// exchanges skip the map server, unlike code production just before them, which is a C2M
        /// and M2C pair.
        /// </summary>
        A2C_InputContinueCode = 462136321,

        /// <summary>
        /// 3780552554 请求检查兑换码是否可用
        /// </summary>
        C2A_CheckContinueCode = 3780552554,
        A2C_CheckContinueCode = 3568051039,
        
        /// <summary>
        /// 使用Code进行抽卡
        /// </summary>
        C2M_DeveloperHeroDraw = 4130386915,
        /// <summary>
        /// Each Developer request pairs with an M2C member of the same suffix. There is one pair
        /// each for hero draw, equipment draw and item making.
        /// </summary>
        M2C_DeveloperHeroDraw = 3037198874,
        C2M_DeveloperEquipDraw = 3648249390,
        M2C_DeveloperEquipDraw = 608500301,
        C2M_DeveloperMakeItem = 447109280,
        M2C_DeveloperMakeItem = 3851652372,
        
        /// <summary>
        /// 英雄抽奖信息
        /// </summary>
        HeroProbInfo = 4173083654,
        
        /// <summary>
        /// 装备抽奖信息
        /// </summary>
        EquipProbInfo = 1722234780,
        
        ///////////////////////////////////////////
        /// 物品抽奖信息
        /// 
        ItemProbInfo = 3892407697,

        /// <summary>
        /// DB_DRAW_ACTIVITY_DATA opens the draw requests. It follows the three ProbInfo entries for
        /// hero, equipment and item draws.
        /// </summary>
        DB_DRAW_ACTIVITY_DATA = 760847580,
            
        /// <summary>
        /// Draw info is split by kind into three separate pairs: GetDrawInfo, GetDrawEquipInfo and
        /// GetDrawItemInfo. Each has its own C2M request and M2C reply.
        /// </summary>
        C2M_GetDrawInfo = 2650998447,

        M2C_GetDrawInfo = 1231670471,

        C2M_GetDrawEquipInfo = 2672969847,

        M2C_GetDrawEquipInfo = 269557216,


        C2M_GetDrawItemInfo = 4127512181,

        M2C_GetDrawItemInfo = 2663739732,

        /// <summary>
        /// 寻宝  奇遇
        /// </summary>
        C2M_DrawCard = 3020891237,

        M2C_DrawCard = 2628471626,

        /// <summary>
        /// The draw group has no M2A member, and this A2M member has no request of the same suffix.
        /// Going by the prefixes, it starts at the activity server and is not an answer to a map
        /// request.
        /// </summary>
        A2M_UpdataDrawUp = 3570702017,

        M2C_UpdateDrawActivityDatas = 2720757631,
        
        ////////////////////////////////////////////// EncounterBattle
        DB_ENCOUNTERBATTLE_DATA = 682310732,
        C2M_TriggerEncounterBattle = 3218954254,
        M2C_TriggerEncounterBattle = 3513481904,
        /// <summary>
        /// Numbers need not be large or of similar size. 5094087 is as valid as the ten-digit
        /// entries, since a uint member may hold any value from 0 to 4294967295.
        /// </summary>
        M2A_UpdateEncounterBoss = 5094087,
        A2M_UpdateEncounterBoss = 2643897950,
        /// <summary>
        /// Encounter boss updates begin at M2A with no client request. They come back as A2M and
        /// reach the client as M2C.
        /// </summary>
        M2C_UpdateEncounterBoss = 3943937099,
        C2M_CheckOpenEncounterBattleItem = 3666272370,
        M2C_CheckOpenEncounterBattleItem = 3530010601,
        C2M_GetEncounterBattleAward = 2864960179,

        /// <summary>
        /// 装备数据
        /// </summary>
        DB_EQUIP_DATA = 3234044179,

        /// <summary>
        /// M2C_Equips has no request of the same suffix. Going by its prefix, the map server sends
        /// it to the client, as M2C_Items does in the item section.
        /// </summary>
        M2C_Equips = 1011028735,

        C2M_SellEquipS = 945804401,   
        M2C_SellEquipS = 3481484367,

        // 锁住装备
        C2M_EquipLock = 3098969591,
        /// <summary>
        /// The equipment operations here have only C2M and M2C members. None of them has an M2A or
        /// A2M step.
        /// </summary>
        M2C_EquipLock = 1882696973,

        // 进阶吸收
        C2M_EquipMerge = 1671222655,
        M2C_EquipMerge = 1754442780,

        // 超越装备
        C2M_EquipExceed = 419134649,
        /// <summary>
        /// 4293016987 is among the largest values here, still below uint.MaxValue (4294967295).
        /// Converted unchecked to int, it becomes 4293016987 − 4294967296 = −1950309, so code that
        /// keeps ids as int sees a negative number for it.
        /// </summary>
        M2C_EquipExceed = 4293016987,

        // 强制装备属性
        C2M_EquipUpdateElement = 3225102255,
        M2C_EquipUpdateElement = 2181543529,

        // 装备属性重置
        C2M_EquipElementAgain = 3439669433,

        // 重生装备
        C2M_RankUpEquip = 3000437006,
        M2C_RankUpEquip = 3179656402,
        
        // 装备分解
        C2M_EquipDisintegration = 2772768090,
        M2C_EquipDisintegration = 2253052274,

        ///////////////////////////////////////////// Explore
        DB_EXPLOREBONUS_DATA = 1394535590,
        DB_EXPLORE_DATA = 1383347874,
        DB_EXPLOREMAP_DATA = 404073917,
        /// <summary>
        /// ExploreCmd, C2M_ExploreCmd and M2C_ExploreCmd are three separate members with different
        /// numbers. The unprefixed one is neither the request nor the reply.
        /// </summary>
        ExploreCmd = 1453325718,
        DB_TREASURE_DATA = 419681316,
        C2M_ExploreCmd = 2324118961,
        M2C_ExploreCmd = 3205514654,
        M2C_UpdateExploreData = 3295025440,
        /// <summary>
        /// M2C_UpdateExploreData and M2C_ExploreFinish have no C2M member of the same suffix. Going
        /// by the prefixes, the map server sends them without a matching request.
        /// </summary>
        M2C_ExploreFinish = 2510048321,
        C2M_GetExploreResult = 748057080,
        M2C_GetExploreResult = 2400548564,
        /// <summary>
        /// 客户端取回宝箱
        /// </summary>
        C2M_GetExploreTreasure = 499295729,
        /// <summary>
        /// Treasure retrieval and result fetching are plain C2M and M2C pairs. DB_TREASURE_DATA is
        /// a separate DB_ entry in the same section.
        /// </summary>
        M2C_GetExploreTreasure = 667509836,
        
        /////////////////////////////////////////// Fightboss
        DB_FIGHTBOSS_DATA = 3516634354,

        /// <summary>
        /// 击杀BOSS奖励
        /// </summary>
        DB_AWARDFIGHTBOSS_DATA = 2777938775,
        /// <summary>
        /// The Fightboss section declares three DB_ entries before its requests: boss data, kill
        /// rewards and boss info.
        /// </summary>
        DB_FIGHTBOSSINFO_DATA = 4076635530,
        /// <summary>
        /// 获得挑战BOSS列表
        /// </summary>
        C2M_GetFightBossInfo = 856739614,
        M2C_GetFightBossInfo = 3772873007,
        /// <summary>
        /// 购买BOSS钥匙
        /// </summary>
        C2M_BuyItemBossKey = 4158379779,
        M2C_BuyItemBossKey = 3633849900,
        /// <summary>
        /// M2C_FightBossProbUpData has no request of the same suffix. Going by the prefixes, the
        /// map server sends it on its own.
        /// </summary>
        M2C_FightBossProbUpData = 841489370,
        
        /////////////////////////////////////////// Friend
        /// <summary>
        /// 好友
        /// </summary>
        DB_FRIEND_DATA = 2708251421,
        /// <summary>
        /// 自己的申请
        /// </summary>
        M2C_DB_CHECKFRIEND_DATA = 3538853033,
        /// <summary>
        /// 客户端向服务器发id号码搜索 
        /// </summary>
        C2M_FriendIDSearch = 3289836915,
        /// <summary>
        /// Friend search takes four steps: client request, map server forwarding, activity server
        /// answer, and delivery back to the client. The members are declared in the order C2M, M2C,
        /// M2A, A2M, which is not the order the steps run.
        /// </summary>
        M2C_FriendIDSearch = 1351519902,
        M2A_FriendIDSearch = 625971940,
        A2M_FriendIDSearch = 264074154,
        /// <summary>
        /// 向好友发出申请
        /// </summary>
        C2M_AddFriendApply = 267193495,
        M2C_AddFriendApply = 557486199,
        M2A_AddFriendApply = 2398849627,
        /// <summary>
        /// Friend applications use the same four steps and the same C2M, M2C, M2A, A2M declaration
        /// order as friend search.
        /// </summary>
        A2M_AddFriendApply = 3474545440,
        /// <summary>
        /// 弹出提示让我审核
        /// </summary>
        C2M_GetCheckFriend = 2002362336,
        M2C_GetCheckFriend = 290628498,
        M2A_FriendBeatMonster = 386089660,
        /// <summary>
        /// FriendBeatMonster has only M2A and A2M members. Going by the prefixes, it passes between
        /// the map and activity servers with no client message.
        /// </summary>
        A2M_FriendBeatMonster = 1377677419,
        /// <summary>
        /// 通讯录界面
        /// </summary>
        C2M_CheckAdd = 625465417,
        M2C_CheckAdd = 3222261773,
        M2A_CheckAdd = 1607394846,
        /// <summary>
        /// CheckAdd uses the full four-step chain. Showing the friend list, GetFriend, is a direct
        /// C2M and M2C pair.
        /// </summary>
        A2M_CheckAdd = 2662690050,
        /// <summary>
        /// 显示好友列表
        /// </summary>
        C2M_GetFriend = 3616783290,
        M2C_GetFriend = 222594646,
        /// <summary>
        /// 删除好友
        /// </summary>
        C2M_DelFriend = 1782612376,
        M2C_DelFriend = 2882561786,
        M2A_DelFriend = 3936219634,
        /// <summary>
        /// Deleting a friend, DelOtherAdd and DelAddFriend each have all four steps, declared C2M,
        /// M2C, M2A, A2M.
        /// </summary>
        A2M_DelFriend = 4082752841,
        /// <summary>
        /// 拒绝
        /// </summary>
        C2M_DelOtherAdd = 884500194,
        M2C_DelOtherAdd = 3843695812,
        M2A_DelOtherAdd = 1974748036,
        A2M_DelOtherAdd = 3993590185,
        /// <summary>
        /// 倒退回来
        /// </summary>
        C2M_DelAddFriend = 3199842921,
        M2C_DelAddFriend = 2266725389,
        M2A_DelAddFriend = 2518352391,
        A2M_DelAddFriend = 2426508250,
        /// <summary>
        /// 好友数量
        /// </summary>
        M2C_UpdateFriendData = 3306777592,
        /// <summary>
        /// 更新好友人数
        /// </summary>
        C2M_UpdateFriendNumber = 436152513,
        M2C_UPdateFriendNumber = 3960865044,
        /// <summary>
        /// 赠送体力
        /// </summary>
        C2M_FriendSendGift = 3950981084,
        /// <summary>
        /// Sending stamina to a friend is a plain C2M and M2C pair with no activity-server step.
        /// </summary>
        M2C_FriendSendGift = 2984104281,

        ///////////////////////////////////////////// 航行團
        
        DB_GUILD_DATA = 1259940735,
        DB_GUILD_MEMBER_DATA = 2081809686,
        DB_GUILD_APPLY_DATA = 1304524035,
        /// <summary>
        /// These four guild DB_ entries cover guild, member, application and log data. The two gym
        /// entries after them use the same DB_ form.
        /// </summary>
        DB_GUILD_LOG_DATA = 2697434562,



        DB_GUILD_GYM_DATA = 84031960,

        DB_GUILD_GYM_MACHINE_DATA = 426798262,

        /// <summary>
        /// GUILD_INFO_DATA and GUILD_MEMBER_INFO_DATA lack the DB_ prefix that the nearby guild
        /// entries carry. A search for DB_ names will not find them.
        /// </summary>
        GUILD_INFO_DATA = 2731162931,

        GUILD_MEMBER_INFO_DATA = 1997585238,
        
        /// <summary>
        /// 航行團（公會）道具
        /// </summary>
        GUILD_DONATE_DATA = 506301647,

        /// <summary>
        /// Guild families are declared in the order the steps run: C2M, M2A, A2M, M2C. The friend
        /// group uses a different order. The four numbers are unrelated, so only the suffix ties
        /// them together.
        /// </summary>
        C2M_GetGuildData = 2144152068,
        M2A_GetGuildData = 2163648906,
        A2M_GetGuildData = 3543441657,
        M2C_GetGuildData = 2687803680,
        ////別人進公會的時候
        C2M_GetGuildInfoData = 2941621345,
        M2A_GetGuildInfoData = 1608359843,
        A2M_GetGuildInfoData = 3766893225,
        M2C_GetGuildInfoData = 2276606445,


        C2M_CreateGuild = 3938741215,
        M2A_CreateGuild = 200035446,
        A2M_CreateGuild = 1564406231,
        M2C_CreateGuild = 748717574,

        //自己申請
        C2M_JoinGuild = 104500666,
        M2A_JoinGuild = 1593193637,
        A2M_JoinGuild = 1262103459,
        M2C_JoinGuild = 1676378047,

        //會長審核申請
        C2M_GuildApply = 2534593666,
        M2A_GuildApply = 3689816456,
        A2M_GuildApply = 2140086315,
        /// <summary>
        /// Leader review, the application-list check and quitting each keep the same four-step
        /// order as joining.
        /// </summary>
        M2C_GuildApply = 501199482,

        //申請查列表
        C2M_GuildApplyCheck = 3165606799,
        M2A_GuildApplyCheck = 3799101048,
        A2M_GuildApplyCheck = 1005025834,
        M2C_GuildApplyCheck = 342839083,

        //退出公會
        C2M_QuitTheGuild = 1609360838,
        M2A_QuitTheGuild = 580662497,
        A2M_QuitTheGuild = 1387003686,
        M2C_QuitTheGuild = 1598631731,

        //晉升 撤職
        C2M_AssignGuildMember = 4126828395,
        M2A_AssignGuildMember = 2914464437,
        A2M_AssignGuildMember = 2982480829,
        /// <summary>
        /// Promotion or demotion, expulsion and guild editing each keep the full four-step chain.
        /// None of them is a direct C2M and M2C pair.
        /// </summary>
        M2C_AssignGuildMember = 615067556,

        //踢出公會
        C2M_ExpelGuildMember = 2068466852,
        M2A_ExpelGuildMember = 1619442931,
        A2M_ExpelGuildMember = 1388038903,
        M2C_ExpelGuildMember = 4134812711,

        //修改公會
        C2M_GuildEdit = 398503137,
        M2A_GuildEdit = 631225906,
        A2M_GuildEdit = 2376246597,
        M2C_GuildEdit = 1682019638,
        //航海查看他人数据
        C2M_GetGuildMemberInfoData = 3398074203,
        M2A_GetGuildMemberInfoData = 799294048,
        A2M_GetGuildMemberInfoData = 4225792854,
        M2C_GetGuildMemberInfoData = 4144421889,
        //更换航海名
        C2M_ChangeGuildName = 2584813989,
        M2A_ChangeGuildName = 4254512647,
        A2M_ChangeGuildName = 3864075173,
        /// <summary>
        /// Renaming the guild and donating to it follow the same four-step chain as the other guild
        /// requests.
        /// </summary>
        M2C_ChangeGuildName = 1179951429,
        //航海团捐献
        C2M_DonateToGuild = 1669542333,
        M2A_DonateToGuild = 4049327602,
        A2M_DonateToGuild = 3496935202,
        M2C_DonateToGuild = 2902610491,

        /// <summary>
        /// 购买航海团健身房机台
        /// </summary>
        C2M_BuyGuildGymMachine = 1127396483,
        M2A_BuyGuildGymMachine = 94960010,
        A2M_BuyGuildGymMachine = 1979685491,
        M2C_BuyGuildGymMachine = 68075817,
        /// <summary>
        /// 航海团 - 设定海王的训练机台
        /// </summary>
        C2M_GuildSetGymMachine = 27357045,
        M2A_GuildSetGymMachine = 3652018593,
        A2M_GuildSetGymMachine = 1329296577,
        M2C_GuildSetGymMachine = 1028773886,
        /// <summary>
        /// GuildGymRefueling has no doc comment of its own. It is a full four-step family, like
        /// GuildSetGymMachine just before it.
        /// </summary>
        C2M_GuildGymRefueling = 1111940755,
        M2A_GuildGymRefueling = 1705235664,
        A2M_GuildGymRefueling = 3383584312,
        M2C_GuildGymRefueling = 844314375,
        /// <summary>
        /// 玩家查看航海团自己的戰鬥力數據
        /// </summary>
        C2M_GetGuildMemberGymData = 3920355945,
        M2A_GetGuildMemberGymData = 2236204923,
        A2M_GetGuildMemberGymData = 15623189,
        M2C_GetGuildMemberGymData = 514612722,
        /// <summary>
        /// 成员指定英雄进行燃料添加
        /// </summary>
        C2M_GuildMemberGymHeroFuel = 2416949911,
        M2A_GuildMemberGymHeroFuel = 545574385,
        A2M_GuildMemberGymHeroFuel = 703923352,
        M2C_GuildMemberGymHeroFuel = 3945449002,
        /// <summary>
        /// 航海团随机燃料
        /// </summary>
        C2M_GuildGymRandomFuel = 3827767538,
        M2A_GuildGymRandomFuel = 588846595,
        A2M_GuildGymRandomFuel = 2002635016,
        M2C_GuildGymRandomFuel = 6190870,
        /// <summary>
        /// 团结算
        /// </summary>
        C2M_SettleGuildGymMachines = 3933454376,
        M2A_SettleGuildGymMachines = 3172667189,
        A2M_SettleGuildGymMachines = 3703133738,
        /// <summary>
        /// Every gym family, from buying a machine to settling machines, uses the same four-step
        /// chain in the order the steps run.
        /// </summary>
        M2C_SettleGuildGymMachines = 174724541,
        /// <summary>
        /// 使用物品增加航海团工会数值
        /// </summary>
        M2A_AddGuildCurrencyByItem = 2765763395,
        /// <summary>
        /// This family starts at M2A with no C2M request, as M2A_DeductGuildCurrency does. Going by
        /// the prefixes, the map server starts the exchange itself.
        /// </summary>
        A2M_AddGuildCurrencyByItem = 1447078850,
        M2C_AddGuildCurrencyByItem = 3891445036,
        /// <summary>
        /// 玩家提升战斗力增加航海团数据
        /// </summary>
        M2A_UpdateGuildMemberPlayer = 1867152887,
        /// <summary>
        /// 英雄数据
        /// </summary>
        DB_HERO_DATA = 3256188471,
        // 拉近关系
        C2M_HeroAddFeel = 918375541,
	    M2C_HeroAddFeel = 2836330517,

        // 升级
        C2M_HeroLevelUpgrade = 677669255,
        M2C_HeroLevelUpgrade = 2048713705,

        A2M_LoadHeroData = 313510764,
        /// <summary>
        /// Hero data loading starts at A2M, not at a client request, and the M2C member passes the
        /// result on. A2M_UpdateHeros and M2C_UpdateHeros have the same two-step shape.
        /// </summary>
        M2C_LoadHeroData = 733536484,

        // 提升等级上限
        C2M_HeroLevelLimitUp = 3521510334,
        M2C_HeroLevelLimitUp = 1160894568,

        // 升阶
        C2M_RankUpHero = 2648853334,
        M2C_RankUpHero = 3545222100,

        // 技能升级
        C2M_HeroSkillLevelUp = 4125569958,
        /// <summary>
        /// Levelling, raising the level cap, rank-up and skill upgrades are direct C2M and M2C
        /// pairs. None of them has an M2A or A2M member.
        /// </summary>
        M2C_HeroSkillLevelUp = 2485484595,

        A2M_UpdateHeros = 1495818500,
        M2C_UpdateHeros = 3475370845,

        // 座位上换英雄
        C2M_AtouTeamHero = 2468522718,
	    M2C_AtouTeamHero = 2295498328,

        // 给英雄装装备
        C2M_HeroEquip = 2550104386,
	    M2C_HeroEquip = 4193350807,

        // 赠送礼物
        C2M_SendGiftItem = 3085995344,
	    M2C_SendGiftItem = 1768350032,

        // 提升好感度
        C2M_SendFeelEnhance = 543230505,

        // 英雄转移装备
        C2M_HeroSwitchEquip = 1429029399,
	    /// <summary>
	    /// Seat changes, equipping, gift sending and equipment switching are also plain C2M and M2C
	    /// pairs of the same suffix.
	    /// </summary>
	    M2C_HeroSwitchEquip = 3744033267,

        /////////////////////////////////////// IabLimit
        DB_IABLIMIT_DATA = 2589520364,

        /////////////////////////////////////// IAB
        DB_IAB_DATA = 3106151038,

        C2M_IAPResult = 3163317783,
        M2A_IAPResult = 3913265742,
        A2M_IAPResult = 565066694,
        /// <summary>
        /// In-app purchase results use the four-step chain through the activity server, declared in
        /// the order the steps run.
        /// </summary>
        M2C_IAPResult = 2800256946,

        M2C_UpdateIabLimit = 2839717411,

        C2M_SetIabLimit = 1157143675,
        /// <summary>
        /// Purchase limits are set through the C2M_SetIabLimit pair. M2C_UpdateIabLimit has no
        /// request of its own.
        /// </summary>
        M2C_SetIabLimit = 1809493401,
        
        /////////////////////////////////////////// Item

        DB_ITEM_DATA = 1921333440,

        /// <summary>
        /// 物品系统需求  
        /// </summary>
        C2M_SendOpenBox = 4196507577,   // 启动礼包
        M2C_SendOpenBox = 217914748,

        C2M_UseFragmentItem = 1137629941,   // 碎片数量集合交换
        M2C_UseFragmentItem = 4174517799,

        C2M_UseAPItem = 1022350153,     // 可以使用自由复活点道具
        /// <summary>
        /// Opening a box, exchanging fragments and using AP items each pair a C2M request with an
        /// M2C reply of the same suffix.
        /// </summary>
        M2C_UseAPItem = 1121794739,

        /// <summary>
        /// 伺服器主動發送道具數據（應用：建立新帳號/暴雪等等）
        /// </summary>
        M2C_Items = 1704138968,
        
        //////////////////////////////////////// Mail
        M2C_DB_MAIL_DATA = 3102537145,

        /// <summary>
        /// 玩家发信
        /// </summary>
        C2M_PlayerMail = 2522512511,

        /// <summary>
        /// Player-sent mail is a direct C2M and M2C pair. Backend mail arrives through the
        /// A2M_Backend members, which have no request step.
        /// </summary>
        M2C_PlayerMail = 1522270584,

        /// <summary>
        /// 后台发信
        /// </summary>
        A2M_BackendSendMail = 1448890623,

        /// <summary>
        /// 后台发全服邮件
        /// </summary>
        A2M_BackendSendAllMail = 2381235637,

        /// <summary>
        /// 阅读消息列表
        /// </summary>
        C2M_ReadMailList = 2355775758,

        M2C_ReadMailList = 799722821,

        /// <summary>
        /// 执行发信动作
        /// </summary>
        M2A_SendMail = 440364723,

        /// <summary>
        /// SendMail is the only mail family with an M2A member. Reading, deleting and claiming
        /// attachments use C2M and M2C members only.
        /// </summary>
        A2M_SendMail = 269498816,

        M2C_SendMail = 1154454479,

        /// <summary>
        /// 阅读邮件
        /// </summary>
        C2M_ReadMail = 1077042265,

        M2C_ReadMail = 2830120320,

        /// <summary>
        /// 删除邮件
        /// </summary>
        C2M_DelMail = 3751978422,

        M2C_DelMail = 3328028500,

        /// <summary>
        /// 邮件附件领取（已过时，请用List版本）
        /// </summary>
        C2M_GetMailAward = 68777419,
        
        /// <summary>
        /// 领取邮件附件列表
        /// </summary>
        C2M_GetListMailAward = 3427370120,

        /// <summary>
        /// C2M_GetMailAward and C2M_GetListMailAward each have their own M2C member of the same
        /// suffix.
        /// </summary>
        M2C_GetMailAward = 3920678036,

        M2C_GetListMailAward = 3834904974,

        /////////////////////////////////////// MineralWar
        WineralWarHeroInfo = 3889110711,
        DB_MINERAL_WAR_DATA = 2813870506,
        /// <summary>
        /// The mineral war section declares its data entries first: a hero info entry and two DB_
        /// entries for war and battle data.
        /// </summary>
        DB_MINERAL_BATTLE_DATA = 1818155462,
        /// <summary>
        /// 玩家请求矿区战斗数据
        /// </summary>
        C2M_GetMineralWarData = 3059206916,

        /// <summary>
        /// 地图转发玩家的请求至活动服
        /// </summary>
        M2A_GetMineralWarData = 2275133374,

        /// <summary>
        /// 活动服回覆
        /// </summary>
        A2M_GetMineralWarData = 3196905334,
        
        /// <summary>
        /// 活动服回覆给地图，地图转发给请求矿区战斗数据的人
        /// </summary>
        M2C_GetMineralWarData = 4210329834,
        
        /// <summary>
        /// 新增一筆矿的战斗数据  只有1個人可以發送
        /// </summary>
        C2M_AddNewMineralWarData = 3748686462,

        /// <summary>
        /// 地图发给活动服
        /// </summary>
        M2A_AddNewMineralWarData = 2752126937,

        /// <summary>
        /// 活动服回复地图
        /// </summary>
        A2M_AddNewMineralWarData = 4034864367,

        /// <summary>
        /// 地图返回
        /// </summary>
        M2C_AddNewMineralWarData = 209262918,

        /// <summary>
        /// 更新播放器参与矿区战斗数据
        /// </summary>
        C2M_UpdateMineralWarParty = 3768375647,
        M2A_UpdateMineralWarParty = 4210844870,
        A2M_UpdateMineralWarParty = 2634937382,
        /// <summary>
        /// Party updates and the later mineral families keep the C2M, M2A, A2M, M2C order set by
        /// GetMineralWarData.
        /// </summary>
        M2C_UpdateMineralWarParty = 1053692512,

        /// <summary>
        /// 更新矿区战斗数据
        /// </summary>
        M2A_UpdateMineralWar = 1187827064,
        /// <summary>
        /// The mineral war update starts at M2A with no client request of the same suffix. Going by
        /// the prefixes, the map server begins it.
        /// </summary>
        A2M_UpdateMineralWar = 1736731949,
        M2C_UpdateMineralWar = 1669174785,
        
        /// <summary>
        /// 探索世界地图的時候先更新伺服器响应的數據
        /// </summary>
        C2M_GetAllMineralData = 3427535429,
        M2A_GetAllMineralData = 1555714995,
        A2M_GetAllMineralData = 1886346191,
        M2C_GetAllMineralData = 3004713506,

        /// <summary>
        /// 更新事件信息
        /// </summary>
        C2M_UpdateMiningEvent = 672605288,
        M2A_UpdateMiningEvent = 2369361422,
        A2M_UpdateMiningEvent = 1930868846,
        M2C_UpdateMiningEvent = 3315935268,
        
        /// <summary>
        /// 收割矿内事件
        /// </summary>
        C2M_MiningEventFinish = 1120418333,
        M2A_MiningEventFinish = 3294067823,
        A2M_MiningEventFinish = 2169579154,
        M2C_MiningEventFinish = 1434835271,
        
        /// <summary>
        /// 遇见宿敌回馈
        /// </summary>
        C2M_MiningEventDestiny = 304305523,
        /// <summary>
        /// The destiny exchange has only C2M and M2C members. The other mining event families
        /// around it have all four steps.
        /// </summary>
        M2C_MiningEventDestiny = 1293756455,
        
        /// <summary>
        /// 更换竞争对手
        /// </summary>
        C2M_ChangeRival = 312431156,
        M2A_ChangeRival = 1994483923,

        /// <summary>
        /// 領取區域獎勵
        /// </summary>
        A2M_GetMiningAreaReward = 389896676,
        /// <summary>
        /// Area rewards start at A2M. Going by the prefixes, the activity server begins the
        /// exchange and the map server passes it on as M2C.
        /// </summary>
        M2C_GetMiningAreaReward = 1626191738,

        //////////////////////////////////////////////////////////////////////// Player
        // 玩家数据
        PlayerDBData = 807107682,

        // 用于显示地图上的自己
        SamplePlayerData = 3220113166,

        // 奖励
        CategoryAward = 68668766,

        DB_MAP_DATA =                       1513233478,
        DB_ACCOUNTVALUE_DATA =              3224619969,
        DB_EVENTBOOK_DATA =                 3783130855,//旅行日记
        DB_COLLECT_EQUIP_DATA =             2700846464,//收藏的装备
        /// <summary>
        /// The three LOGCMD_ entries share one number space with requests and data entries. Only
        /// the prefix sets them apart.
        /// </summary>
        LOGCMD_ITEM =                       2469245178,
        LOGCMD_ACTION =                     3203437919,
        LOGCMD_SYSMSG =                     3905663299,
        DB_DIALOG_DATA =                    2011549783,
        DB_GOVERNMENT_DATA =                906225488,
        DB_AWARD_DATA =                     2747625410, 
        DB_ACTIVITYAWARD_DATA =             2550126608,
        DB_VItem_DATA =                     1833036033,
        /// <summary>
        /// fVector2 starts with a lower-case letter. Enum member names are case-sensitive, so
        /// Enum.Parse without ignoreCase must match this spelling exactly.
        /// </summary>
        fVector2 =                          1969266134,

        // 图鉴
        DB_HEROBOOK_DATA =                  834893326,
        // 已领取奖励记录
        DB_AWARD_RECORD =                   2087009274,

        /// <summary>
        /// Pong, Disconnect and Version carry no direction prefix. The enum does not say which side
        /// sends them.
        /// </summary>
        Pong =                              3830408915,

        /// <summary>
        /// 客户端请求地图登入
        /// </summary>
        C2M_MapLogin =                      700822479,

        /// <summary>
        /// 地图服务器回复请求发送自己的所有数据
        /// </summary>
        M2C_MapLogin =                      2725354720,
        
        C2M_SaveEventBook =                 973698551,
        M2C_SaveEventBook =                 3826961502,
        
        C2M_SetIntroMessage =               3480426755,
        M2C_SetIntroMessage =               37140623,
        
        M2C_UpdateTownData =                2047866449,
        /// <summary>
        /// M2C_UpdateTownData and M2C_UpdateDialogDatas have no C2M member of the same suffix.
        /// Going by the prefixes, the map server sends them without a matching request.
        /// </summary>
        M2C_UpdateDialogDatas =             3816129038,

        /// <summary>
        /// 保存对话数据到DB
        /// </summary>
        C2M_SaveDialogData =                3906259405,
        M2C_UpdateTech =                    375421187,
        M2C_UpdateEventBook =               1034882148,
        /// <summary>
        /// These M2C_Update members have no request of the same suffix. EventBook and CollectEquip
        /// share their stems with DB_EVENTBOOK_DATA and DB_COLLECT_EQUIP_DATA earlier in this
        /// section.
        /// </summary>
        M2C_UpdateCollectEquip =            564628898,

        M2C_UpdateAwardRecord =             3026141763,
        /// <summary>
        /// 服务器发送自己的数据
        /// </summary>
        M2C_SelfData =                      1533007067,

        /// <summary>
        /// 服务器待机状态重整
        /// </summary>
        M2C_ReloadBase =                    2287142748,

        /// <summary>
        /// 服务器重整
        /// </summary>
        M2C_Reload =                        3580576554,

        /// <summary>
        /// 地图服务器请求DB去进行玩家身份验证
        /// </summary>
        M2A_PlayerAuth =                    1279766444,

        /// <summary>
        /// DB返回玩家身份验证是成功、失败或异常。成功的话传输玩家数据
        /// </summary>
        A2M_PlayerAuth =                    423566771,

        /// <summary>
        /// 切换聊天框头像
        /// </summary>
        C2M_ChangeChatPic =                 1984677138,
        M2C_ChangeChatPic =                 2898395078,
        //////////////////////////////////////////////////////////////////////// Communication
        ProtocolToClient =                  3192411846,
        /// <summary>
        /// The login members here are C2A_Login, M2A_Login, A2M_Login and A2C_EntryWorld. They are
        /// separate from the map login pair C2M_MapLogin and M2C_MapLogin.
        /// </summary>
        C2A_Login =                         1803924137,
        M2A_Login =                         456379847,
        A2M_Login =                         2643837440,
        A2C_EntryWorld =                    2945466496,

        /// <summary>
        /// 地圖登入后玩家点确认
        /// </summary>
        C2M_RequestSelfData =               886472037, 
        M2C_Resources =                     252642531,
        M2C_Note =                          2517505505,
        A2C_Note =                          2890571760,
        A2M_Note =                          249872408,
        /// <summary>
        /// A2M_Note, A2M_SendNoteToClient, A2C_Note and M2C_Note are four separate ids with their
        /// own numbers. The enum does not link them into one chain.
        /// </summary>
        A2M_SendNoteToClient =              3153698300,
        M2C_Maps =                          1914614668,
        M2C_UpdateMap =                     3608021484,
        A2M_DelCharacter =                  2168686296,
        C2M_Government =                    1313079234,
        M2C_Government =                    1738577972,
        C2M_EnergyResume =                  2594552821,
        M2C_EnergyResume =                  3869938658,
        C2A_CreateCharacter =               544475458,
        A2C_CreateCharacter =               349005050,
        /// <summary>
        /// Character creation and the no-account notice use C2A and A2C prefixes, as login does.
        /// </summary>
        A2C_NoAccount =                     1492687562,
        C2M_MyPlatform =                    2926639195,
        M2C_GetAward =                      1027084894,
        /// <summary>
        /// 玩家要獲取新的已領取獎項的歷史檔案
        /// </summary>
        C2M_UpAwardRecords =                4261143106,
        /// <summary>
        /// 客戶端保存玩家領取的獎勵訊息
        /// </summary>
        C2M_SaveAward =                     3070105479,
        M2C_SaveAward =                     1743400964,
        C2M_FastGet =                       4049680412,
        M2C_FastGet =                       368621798,
        M2A_DecPointsLog =                  391911623,
        /// <summary>
        /// M2A_DecPointsLog and M2A_OnlineCount have no member of the same suffix in the other
        /// direction. Going by the prefixes, they go one way, from map server to activity server.
        /// </summary>
        M2A_OnlineCount =                   2545600457,
        C2M_AccountLock =                   1060495042,
        M2A_AccountLock =                   2031031123,
        A2M_AccountLock =                   1910553889,
        M2C_AccountLock =                   3340541546,
        C2M_GetVItemForCardNo =             2900233306,
        M2A_GetVItemForCardNo =             3995152961,
        A2M_GetVItemForCardNo =             1336377339,
        /// <summary>
        /// Account locking and the card-number VItem lookup each use the four-step chain, declared
        /// in the order the steps run.
        /// </summary>
        M2C_GetVItemForCardNo =             210578084,
        C2M_MonthLogin =                    2255017011,
        M2C_MonthLogin =                    2278311162,
        M2C_UpdatePoint =                   1117059269,
        A2M_UpdatePoint =                   2688391482,
        A2M_DisconnectClient =              3189523152,
        A2M_ReloadGovernment =              4224324198,
        A2M_ReloadActivity =                3156327567,
        /// <summary>
        /// The reload members have no request step of their own. A2M_ReloadActivityAndGovernment
        /// has its own number, separate from A2M_ReloadActivity and A2M_ReloadGovernment.
        /// </summary>
        A2M_ReloadActivityAndGovernment =   4082728666,
        A2M_ReloadSetting =                 391167694,
        A2M_ReloadShop =                    1013296999,
        A2M_ReloadServerValue =             3407337433,
        /// <summary>
        /// Like the reload members, A2M_DailyReset has no request step.
        /// </summary>
        A2M_DailyReset =                    3197012405,
        M2A_RequestCommonVitem =            4075933559,
        /// <summary>
        /// Common VItem requests begin at M2A and come back as A2M. They stay between the servers
        /// with no client member.
        /// </summary>
        A2M_RequestCommonVitem =            323213162,
        C2M_SendTutorFlag =                 3818106030,
        M2C_SendTutorFlag =                 1882776946,
        Disconnect =                        2287696631,
            
        /////////////////////////////////////////////////////////////////////// PVP
        PVPHeroInfo =                       2614603432,
        /// <summary>
        /// PVPHeroInfo and ActivityPVPInfo carry no direction prefix, like the battle entries.
        /// </summary>
        ActivityPVPInfo =                   1491031554,
        
        DB_PVP_DATA =                       4115927002, // PVPSeverEnumData

        /// <summary>
        /// 客户端讯问PVPBOSS战斗状况
        /// </summary>
        C2M_GetPVPFight =                   272330636,

        /// <summary>
        /// 服务器回覆PVPBOSS战斗状况
        /// </summary>
        M2C_GetPVPFight =                   746880169,

        /// <summary>
        /// 前端发送PVPBOSS开始战斗
        /// </summary>
        C2M_StartPVPFight =                 1896446472,

        /// <summary>
        /// MAP发送PVP战斗开始信息
        /// </summary>
        M2A_StartPVPFight =                 1982895123,

        /// <summary>
        /// BS发送PVP战斗开始信息
        /// </summary>
        A2M_StartPVPFight =                 2641373576,
        
        /// <summary>
        /// MAP发送PVP开始战斗讯息
        /// </summary>
        M2C_StartPVPFight =                 4270664347,

        /// <summary>
        /// 传送回BS的PVP战斗结果
        /// 不通报
        /// </summary>
        M2A_PVPFightResult =                4118413321,

        /// <summary>
        /// BS发送PVP战斗结果
        /// 只有胜利后通报 战斗计算在MAP
        /// </summary>
        A2M_PVPFightResult =                3792613891,

        /// <summary>
        /// MAP发送PVP战斗结果
        /// 只有胜利后通报 战斗计算在MAP
        /// </summary>
        M2C_PVPFightResult =                2750238643,

        /// <summary>
        /// 查询领取宝箱条件
        /// </summary>
        C2M_GetBattlePlayer =               2059480265,

        /// <summary>
        /// 通过MAP查询领取宝箱条件
        /// </summary>
        M2A_GetBattlePlayer =               1885658783,

        /// <summary>
        /// 通过BS查询领取宝箱条件
        /// </summary>
        A2M_GetBattlePlayer =               2238340107,

        /// <summary>
        /// 返回查询领取宝箱条件
        /// </summary>
        M2C_GetBattlePlayer =               2741058183,
 
        /// <summary>
        /// 查询排名
        /// </summary> 
        C2M_GetPVPRank =                    2392177697,

        /// <summary>
        /// 通过MAP查询排名
        /// </summary>
        M2A_GetPVPRank =                    2596835345,

        /// <summary>
        /// 通过BS查询排名
        /// </summary>
        A2M_GetPVPRank =                    1041852759,

        /// <summary>
        /// 返回查询排名
        /// </summary>
        M2C_GetPVPRank =                    3849655661,

        /// <summary>
        /// 查询排名
        /// </summary>
        C2M_GetPVPAllRank =                 1393112194,

        /// <summary>
        /// 通过MAP查询排名
        /// </summary>
        M2A_GetPVPAllRank =                 1546976784,

        /// <summary>
        /// 通过BS查询排名
        /// </summary>
        A2M_GetPVPAllRank =                 2998098274,

        /// <summary>
        /// 返回查询排名
        /// </summary>
        M2C_GetPVPAllRank =                 2954433451,

        /// <summary>
        /// Treasure chest retrieval has no doc comment. It keeps the four-step chain of the PVP
        /// rank families before it.
        /// </summary>
        C2M_GetTreasureChest =              163058386,
        M2A_GetTreasureChest =              3351528246,
        A2M_GetTreasureChest =              1215286968,
        M2C_GetTreasureChest =              1246525061,

        /////////////////////////////////////////////////////////////////////// SwitchCommodity
        DB_SWITCH_COMMODITY_DATA =          2129039313,     // 轮换商店数据

        /// <summary>
        /// 客户端请求轮换商店的商品数据
        /// </summary>
        C2M_GetSwitchCommodityDatas =       1692634571,

        /// <summary>
        /// 地图服务器向游戏服务器进行请求轮换商店的商品数据（转发）
        /// </summary>
        M2A_GetSwitchCommodityDatas =       2690633583,

        /// <summary>
        /// 游戏服务器响应轮换商店的商品数据
        /// </summary>
        A2M_GetSwitchCommodityDatas =       3224981016,

        /// <summary>
        /// 地图服务器响应轮换商店的商品数据（转发）
        /// </summary>
        M2C_GetSwitchCommodityDatas =       483488765,

        /// <summary>
        /// 客户端请求购买轮换商店的商品
        /// </summary>
        C2M_SwitchCommodity =               2620947195,

        /// <summary>
        /// 地图服务器请求游戏服务器为玩家购买轮换商店的商品
        /// </summary>
        M2A_SwitchCommodity =               2113572369,

        /// <summary>
        /// 游戏服务器响应购买轮换商店的商品
        /// </summary>
        A2M_SwitchCommodity =               600385627,

        /// <summary>
        /// 响应购买轮换商店的商品
        /// </summary>
        M2C_SwitchCommodity =               1180909835,

        /// <summary>
        /// 兑换碎片
        /// </summary>
        C2M_SwitchFragment =                3347476734,
        /// <summary>
        /// Fragment exchange is a direct C2M and M2C pair. The commodity families before it go
        /// through M2A and A2M.
        /// </summary>
        M2C_SwitchFragment =                3143089093,

        /////////////////////////////////////////////////////////////////////// Tower
        
        DB_TOWER_BOSS_DATA =                908229980,
        /// <summary>
        /// The Tower section declares two DB_ entries, boss data and player data, before its
        /// four-step request families.
        /// </summary>
        DB_TOWER_PLAYER_DATA =              2613191750,

        /// <summary>
        /// 客户端請求天梯資料
        /// </summary>
        C2M_GetTowerData =                  3384607780,

        /// <summary>
        /// 地图服务器向游戏服务器进行请求天梯资料（转发）
        /// </summary>
        M2A_GetTowerData =                  4175905629,

        /// <summary>
        /// 活动服务器向游戏服务器进行响应（天梯自身资料）
        /// </summary>
        A2M_GetTowerData =                  3792871486,

        /// <summary>
        /// 地图服务器响应天梯资料
        /// </summary>
        M2C_GetTowerData =                  840959726,

        /// <summary>
        /// 客戶端想更换天梯上陣參戰者 
        /// </summary>
        C2M_SetTowerPlayer =                1692588872,

        /// <summary>
        /// 地图服务器向游戏服务器进行更换要求（转发）
        /// </summary>
        M2A_SetTowerPlayer =                3550733498,

        /// <summary>
        /// 活动服务器向游戏服务器进行响应（天梯自身资料/额外战斗者资料交还地图服务器）
        /// </summary>
        A2M_SetTowerPlayer =                2623334261,

        /// <summary>
        /// 地图服务器进行响应（里面及包含自身与额外战斗者资料）
        /// </summary>
        M2C_SetTowerPlayer =                2336473042,

        /// <summary>
        /// 客戶端想要求更换支援者
        /// </summary>
        C2M_GetTowerSupporterDatas =        3443677251,

        /// <summary>
        /// 地图服务器向游戏服务器进行要求（转发）
        /// </summary>
        M2A_GetTowerSupporterDatas =        2310019725,

        /// <summary>
        /// 活动服务器向游戏服务器进行响应支援者名单
        /// </summary>
        A2M_GetTowerSupporterDatas =        1341415839,

        /// <summary>
        /// 地图服务器响应（支援者类别方式可用于更改支援者或玩家名单）
        /// </summary>
        M2C_GetTowerSupporterDatas =        3182564747,
        
        /// <summary>
        /// 天梯 - 創建戰鬥要求
        /// </summary>
        M2A_CreateTowerBattle =             2247713376,
        /// <summary>
        /// Creating a tower battle and ending one each begin at M2A with no client request. Only
        /// the M2A and A2M members exist for them.
        /// </summary>
        A2M_CreateTowerBattle =             1226248524,

        /// <summary>
        /// 天梯 - 戰鬥完畢
        /// </summary>
        M2A_TowerBattleEnd =                4169923290,
        A2M_TowerBattleEnd =                777444232,

        /// <summary>
        /// 天梯 - BOSS死亡
        /// </summary>
        A2M_TowerBossDeath =                1386013933,
        /// <summary>
        /// The boss-death notice starts at A2M and goes on as M2C. Going by the prefixes, it
        /// travels from server to client without a request.
        /// </summary>
        M2C_TowerBossDeath =                2213652615,

        /// <summary>
        /// 客戶端請求天梯排名資料
        /// </summary>
        C2M_GetTowerRankingData =           1976329146,

        /// <summary>
        /// 地图服务器向游戏服务器进行请求排名资料（转发）
        /// </summary>
        M2A_GetTowerRankingData =           1661509891,

        /// <summary>
        /// 活动服务器向游戏服务器针对排名请求回应
        /// </summary>
        A2M_GetTowerRankingData =           3119301806,

        /// <summary>
        /// 地图服务器响应天梯资料
        /// </summary>
        M2C_GetTowerRankingData =           2252348549,

        /////////////////////////////////////////////////////////////////////// Town
        DB_TOWN_DATA =                      1175186996,
        DB_TOWN_TREASURE_DATA =             3157875208,
        DB_TECH_DATA =                      581545550,
        /// <summary>
        /// TechCmd has no direction prefix, like ExploreCmd. It is separate from C2M_TechLevelUp
        /// and C2M_TechReset.
        /// </summary>
        TechCmd =                           566091584,

        /// <summary>
        /// 知识研究实验结果返回值
        /// </summary>
        LabResultInfo =                     1767009229,

        /// <summary>
        /// 客户端请求将海王设定成为可以打怪兽的状态
        /// </summary>
        C2M_SetTownMonster =                242246415,

        /// <summary>
        /// 服务器发送海王设定成为可以打怪兽的状态
        /// </summary>
        M2C_SetTownMonster =                4072191659,

        /// <summary>
        /// 客户端请求战斗据点里的怪兽
        /// </summary>
        C2M_AttackTownMonster =             157486062,

        /// <summary>
        /// 服务器发送战斗据点里的怪兽
        /// </summary>
        M2C_AttackTownMonster =             3566944713,

        /// <summary>
        /// 客户端请求进入资料据点确认
        /// </summary>
        C2M_VisitFriendTown =               744746457,

        /// <summary>
        /// 服务器发送进入资料据点确认
        /// </summary>
        M2C_VisitFriendTown =               3843307432,

        /// <summary>
        /// 玩家要求升级研究科技
        /// </summary>
        C2M_TechLevelUp =                   4064017342,

        /// <summary>
        /// 再次重置所有科技设置
        /// </summary>
        C2M_TechReset =                     1830940012,
        
        /// <summary>
        /// 服务器返回重置实验的回应
        /// </summary>
        M2C_TechReset =                     1418271466,

        /// <summary>
        /// 启动研究实验要求1
        /// </summary>
        C2M_TakeSecretLab =                 2397364835,

        /// <summary>
        /// 服务器返回启动实验要求结果
        /// </summary>
        M2C_TakeSecretLabResult =           605676433,

        //////////////////////////////////////////////////////////////////////// WorldBoss
        DB_WORLDBOSS_DATA =                 1642209445,
        DB_WORLD_MONSTER_BOSS_DATA =        2458045209,

        /// <summary>
        /// 更新世界BOSS血量 world已改activity
        /// </summary>
        C2M_UpdateWorldBoss =               986599064,
        /// <summary>
        /// World boss updates form two parallel four-step families, WorldBoss and
        /// ActivityWorldBoss, declared interleaved step by step. Every member has its own number,
        /// so an id for one family never equals one for the other.
        /// </summary>
        C2M_UpdateActivityWorldBoss =       409838737,
        M2A_UpdateWorldBoss =               327084333,
        M2A_UpdateActivityWorldBoss =       2299745558,
        A2M_UpdateWorldBoss =               1364073178,
        A2M_UpdateActivityWorldBoss =       3339490699,
        M2C_UpdateWorldBoss =               1878734703,
        M2C_UpdateActivityWorldBoss =       2759826167,

        /// <summary> 
        /// 請求更新排行榜 world已改activity
        /// </summary>
        C2M_GetWorldBossRank =              3827362380,
        /// <summary>
        /// Rank requests repeat the same interleaved WorldBoss and ActivityWorldBoss pattern, with
        /// eight members in all.
        /// </summary>
        C2M_GetActivityWorldBossRank =      3414052028,
        M2A_GetWorldBossRank =              3397284673,
        M2A_GetActivityWorldBossRank =      13553336,
        A2M_GetWorldBossRank =              3971571753,
        A2M_GetActivityWorldBossRank =      319333219,
        M2C_GetWorldBossRank =              3478699523,
        M2C_GetActivityWorldBossRank =      3596173047,
        C2M_ActivityWorldBossResume =       691095048,
        /// <summary>
        /// Resume is defined only for the Activity form, as a direct C2M and M2C pair.
        /// </summary>
        M2C_ActivityWorldBossResume =       2779333306,

        /// <summary>
        /// 响应最后一击
        /// </summary>
        M2A_LastKillerBoss =                1683301913,
        M2A_UpdateBattleWorldBoss =         3343097803,
        /// <summary>
        /// UpdateBattleWorldBoss uses only M2A and A2M members. The challenge-count and score
        /// members after it are one-way M2A entries.
        /// </summary>
        A2M_UpdateBattleWorldBoss =         3022658814,

        /// <summary>
        /// 增加盟市BOSS参与挑战次数
        /// </summary>
        M2A_AddActivityWorldBossTimes =     552758389,

        /// <summary>
        /// 增加盟市BOSS参与积分
        /// </summary>
        M2A_AddActivityWorldBossScore =     68472674,

        /// <summary>
        /// 客户端请求支付增加限时活动盟市BOSS挑战次数
        /// </summary>
        C2M_PayAddChallengeNum =            1038371341,

        /// <summary>
        /// 服务器返回支付增加限时活动盟市BOSS挑战次数
        /// </summary>
        M2C_PayAddChallengeNum =            2790867744,


        /// <summary>
        /// Version is the last member. A new member added after it without a number would get
        /// 1985334185, one more than Version. A new member that reused an existing number would
        /// make ToString on that value return either name.
        /// </summary>
        Version =                           1985334184,
    }
}
