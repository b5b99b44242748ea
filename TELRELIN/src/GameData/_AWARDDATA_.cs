/*
 * Holds one award row. Each instance field is filled when the object is constructed, by calling
 * the _GAMEDATA_ getters with a column name. Byte and int reads are cast straight into the nested
 * enums with no range check, so a stored value that has no matching member becomes an unnamed enum
 * value rather than an error. Several of these enums start at 1, which leaves a stored 0 without a
 * member.
 */
using System;
using TELRELIN.GameData;

namespace TELRELIN.GameData {
    public class _AWARDDATA_ : _GAMEDATA_<_AWARDDATA_> {
        public const uint AWARD_STRING = 1501;

        public string Name = GetString("name");
        /// <summary>
        /// PAGE_TYPE is int-backed but the column is read as a byte, so only 0 to 255 can arrive;
        /// MAIN is 0 and NOT_DISPLAY is 8.
        /// </summary>
        public PAGE_TYPE ePageType = (PAGE_TYPE)GetByte("page_type");
        public string Condition = GetString("condition");
        public AwardType Type = (AwardType)GetByte("type");
        public DAILY_TYPE DailyType = (DAILY_TYPE)GetByte("day_type");				// A02+
        public uint Before = GetUInt("before");
        public AwardFinType FinType = (AwardFinType)GetByte("fintype");
        public uint Finterm = GetUInt("finterm");
        public uint Finterm2 = GetUInt("finterm2");
        public int Finval = GetInt("finval");
        public uint[] Item = GetUIntArray("item");
        public uint[] ItemNum = GetUIntArray("itemnum");
        public uint[] Equip = GetUIntArray("equip");
        public byte[] EquipRank = GetByteToArray("rank");

        /// <summary>
        /// End is 9, one past NOT_DISPLAY, so it equals the number of page kinds before it only
        /// while new pages are added above it.
        /// </summary>
        public enum PAGE_TYPE {
            MAIN,
            DAILY,
            GROW,
            HERO,
            EQUIP,
            ACTIVITY,
            WEEKLY,
            MONTH,
            NOT_DISPLAY,	//不在任务栏显示出来 目前开启时 通过代码直接提交 不占其他任务量
            End
        }
        /// <summary>
        /// Numbered from 1: EVERYDAY 1, ONCE 2, LOOP 3, WEEKLY 4, MONTH 5, so a type byte of 0
        /// casts to no named member.
        /// </summary>
        public enum AwardType : byte {
            EVERYDAY = 1,
            ONCE,			//一次性，
            LOOP,			//循环的，（一定一层一层解锁的）
            WEEKLY,			//每周一的时候包含以前的没有领取的（只有最低等级才有效）
            MONTH			//每月一号的时候包含以前的（只有最高等级有效）
        }

        //活动属性当日每周每月一次 新手属性只有一次（不要求是否重复属性）
        public enum AwardFinType : byte {
            /// <summary>
            /// Every later member numbers on from this 1 in declaration order, so KEEP_LOGIN is 2
            /// and FRIEND_NUM is 3; inserting or removing a member shifts the stored byte of every
            /// member after it.
            /// </summary>
            LOGIN_COUNT = 1,			//累计登陆
            KEEP_LOGIN,					//连续登陆

            FRIEND_NUM,					//好友数
            PLAYER_LEVEL,				//领取者等级

            POINT_BUY,					//点券消费
            MONEY_NUM,					//金币消费
            OVER_POINT,					//累计储值获得的点券数

            BATTLE_COUNT,				//战斗

            POINT_DRAW,					//点券抽卡次数
            POINT_TEN_DRAW,				//点券十连抽次数
            MONEY_DRAW,					//金币抽卡次数
            MONEY_TEN_DRAW,				//金币十连抽次数
            REPUTATION_DRAW,			//声望抽卡次数
            REPUTATION_TEN_DRAW,		//声望十连抽次数

            HERO_STARS,					//英雄星级
            EXCEED_HERO,				//英雄突破
            HERO_RANK,					//武将强化次数
            HERO_LEVEL_NUM,				//英雄等级

            MERGE_EQUIP,				//装备合成
            BREAK_EQUIP,				//装备突破
            ELEMENT_EQUIP,				//锁定
            UNSEAL_EQUIP,				//解封
            EQUIP_STARS,				//装备星级
            EQUIP_RANK_NUM,				//装备等级

            HERO_LEVEL,					//将魂等级
            COLLECT,					//装备图鉴收集数
            MONSTER_NUM,				//图鉴收集级数

            NEWCOMER_MAIN_OVER,			//新手主线任务过关全部完成
            NEWCOMER_ACTIVITY_OVER,		//新手活动过关
            NEWCOMER_FAVORITE_OVER,		//新手分支任务过关
            NEWCOMER_ANY_OVER,

            NEWCOMER_DRAW,				//十连抽卡
            NEWCOMER_EDITPARTY,			//编队
            NEWCOMER_EQUIPMERGE,		//装备合成
            NEWCOMER_EQUIPCHANGE,		//替换装备
            NEWCOMER_STAGE,				//活动结束
            NEWCOMER_AWARD_GET,			//点击领取按钮
            NEWCOMER_HEROEXCEED,		//突破
            NEWCOMER_HERORANKUP,		//强化
            NEWCOMER_EQUIPRANKUP,		//装备突破

            NEWCOMER_HEROLEVEL,			//将魂等级

            STAGE_THREE_STAR,           //某个关卡3星
            DAILY_FINISH,               //每日任务X个
            WEEKLY_FINISH,              //每周任务X个
            CREATE_PLAYER_LOGIN,        //创建角色X天后登陆第X天
            STRENTHEN_HERO_SKILL,		//被动强化
            COMPLETE_CERTAIN_QUEST,     //进行某个指定关卡
            // Kinds that QuestWnd keeps out of its list.
            PLAYER_USE_PKT00_MEMBER_AWARD,
            /// <summary>
            /// Listed several to a line but still numbered in order: CHALLEGE_MAP01_COMPLETE is 49
            /// and CHALLEGE_MAP11_COMPLETE is 59, well inside the byte backing.
            /// </summary>
            CHALLEGE_MAP01_COMPLETE, CHALLEGE_MAP02_COMPLETE, CHALLEGE_MAP03_COMPLETE, CHALLEGE_MAP04_COMPLETE,
            CHALLEGE_MAP05_COMPLETE, CHALLEGE_MAP06_COMPLETE, CHALLEGE_MAP07_COMPLETE, CHALLEGE_MAP08_COMPLETE,
            CHALLEGE_MAP09_COMPLETE, CHALLEGE_MAP10_COMPLETE, CHALLEGE_MAP11_COMPLETE,
            /// <summary>
            /// MAIN_QUEST_COMPLETE is 60 and TIMELIMIT_QUEST_COMPLETE is 63, which makes
            /// FIN_TASK_COMPLETE_ACHIEVEMENT 64.
            /// </summary>
            MAIN_QUEST_COMPLETE, SIDE_QUEST_COMPLETE, EVENT_QUEST_COMPLETE, TIMELIMIT_QUEST_COMPLETE,
            // Kept out of the main screen's quest badge.
            FIN_TASK_COMPLETE_ACHIEVEMENT
        }

        public enum GET_RANK_TYPE : uint {
            NONE,
            DRAW,			// 0 이상
            UPRANK,			// 1 이상
            SHATTER,		// 1 이상
        }

        public enum GET_TYPE : uint {
            NONE,
            HERO,
            EQUIP,
            ITEM,
        }

        /// <summary>
        /// NONE is 0, MONDAY to SUNDAY are 1 to 7, W135 is 8, W246 is 9 and DAILY is 10.
        /// </summary>
        public enum DAILY_TYPE {
            NONE,
            MONDAY,
            TUESDAY,
            WEDNESDAY,
            THURSDAY,
            FRIDAY,
            SATURDAY,
            SUNDAY,
            W135,
            W246,
            DAILY,
        }

        public enum MOB_TYPE : uint {
            GENERAL = 0,
            BOSS = 1,
        }

        /// <summary>
        /// A different type from _COMMODITY_DATA_.CoinType: MONEY is 3 here but Money is 2 there,
        /// so a value cannot move between them by a cast alone.
        /// </summary>
        public enum CoinType : uint {
            ANY = 0,	// 상관없다
            POINT = 1,	// Base_Const1001_ID[1]
            FRIENDPOINT = 2,	// Base_Const1001_ID[2]
            MONEY = 3,	// Base_Const1001_ID[3]
        }
    }
}
