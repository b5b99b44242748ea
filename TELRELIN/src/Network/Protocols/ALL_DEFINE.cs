/*
 * Holds shared game constants in one class: a byte-backed element enum, caps and defaults typed to
 * match the values they are used with, and uint IDs grouped in numeric blocks by feature. Three
 * static helpers deal with assister NPC invite IDs. ToAssisterNpcInviteId builds "npc_" plus a
 * number, IsAssisterNpc checks that a string has that shape, and GetAssisterNpcId reads the number
 * back out. The helpers share no state and can be called in any order, and both parsers split on
 * the underscore.
 */
using System;
using System.Linq;
using System.Text;

namespace TELRELIN.Network.Protocols
{
    public class ALL_DEFINE
    {
        //属性枚举类
        public enum AttributesType : byte
        {
            /// <summary>
            /// Members after None take implicit values counting up by one, so Water is 1, Fire 2,
            /// Thunder 3, Light 4 and Dark 5. Inserting a member in the middle shifts every later
            /// value, and the byte backing limits values to 0 to 255.
            /// </summary>
            None = 0,
            Water,
            Fire,
            Thunder,
            Light,
            Dark,
        }


        //数据库定义
        public const int DEPOSITORY_BASE_SLOT = 30;     //初始仓库容量默认值

        //一些上限
        public const int MAX_ADVENTURE_NUM = 10;		//冒险次数上限(废弃)
        /// <summary>
        /// Typed short, so it can be assigned to a short variable without a cast.
        /// </summary>
        public const short MAX_HERO_FEELING = 1000;	//好感度上限
        public const uint HERO_FEEL_ENHANCE = 11101;   //好感度强化 
        public const int MAX_HERO_RANK = 6;		//Hero品阶上限
        public const int MAX_HERO_EXCEED = 18;         //Hero突破17->18进阶突破
        public const int HERO_LEVEL_BASE = 60;         //英雄等级默认值 60级
        public const int MAX_HERO_LEVEL = 150;			//Hero等级上限
        public const int HERO_EXCEED_MONEY = 10803;    //Hero突破消耗金钱

        public const int MAX_EQUIP_RANK = 5;	//Equip品阶上限
        public const int MAX_EQUIP_EXCEED = 1;         //Equip突破上限
   
        
        //属性附加ID
        public const uint EQUIP_ADD_ELEMENT_1 = 10001; //属性附加


        //附加属性道具ID
        public const uint ADD_ELEMENT_ITEM_NULL = 10101;
        /// <summary>
        /// These item IDs run NULL, FIRE, ELE, WATER, LIGHT, DARK from 10101 to 10106, which is not
        /// the order of AttributesType. Subtracting 10101 would map FIRE (10102) to 1, which is
        /// Water.
        /// </summary>
        public const uint ADD_ELEMENT_ITEM_FIRE = 10102;
        public const uint ADD_ELEMENT_ITEM_ELE = 10103;
        public const uint ADD_ELEMENT_ITEM_WATER = 10104;
        public const uint ADD_ELEMENT_ITEM_LIGHT = 10105;
        public const uint ADD_ELEMENT_ITEM_DARK = 10106;



        //装备属性附加方式取得方式
        public const uint ELEMENT_ATK_NULL  = 10301;
        

        //强化相关
        public const uint EQUIP_GROWUP  =           10501;      //升级系数
        public const uint EQUIP_ADDEXP  =           10502;      //强化提供EXP系数
        public const uint EQUIP_NEEDCOST  =         10503;      //强化需要金钱系数
        public const uint EQUIP_RANK_UP_COST =      10504;      //进化强化需要Cost消费比例
        public const uint EQUIP_SELL  =             10505;      //出售金额系数
        public const uint EQUIP_EXCEED_NUMBER =     10506;        //装备突破次数系数

        //装备突破
        public const uint EQUIP_EXCEED_ADD_PROB  =   10751;//总体属性提升基数
		public const uint EQUIP_EXCEED_ALL_ATK  = 	 10752;//总体攻击属性权重
		public const uint EQUIP_EXCEED_ALL_DEF  = 	 10753;//总体防御属性权重
		public const uint EQUIP_EXCEED_ALL_ADD  = 	 10754;//总体附加属性权重
		public const uint EQUIP_EXCEED_ATK  =	 	 10755;//分类攻击属性权重
		public const uint EQUIP_EXCEED_DEF  = 		 10756;//分类防御属性权重
		public const uint EQUIP_EXCEED_ADD  = 		 10757;//分类附加属性权重
		//10758、10759用于设定金钱的数量和抗性的等级概率
		public const uint EQUIP_EXCEED_MONEY  = 	 10758;//突破所需金额
		public const uint EQUIP_EXCEED_RESTRAIN  = 		 10759;//抗性的等级概率

        //经验设置
        public const uint EQUIP_RANKUP_NEED = 10601;     //统计进阶经验
        public const uint EQUIP_SP_RANKUP_NEED = 10701;     //统计特殊进阶经验

        //突破基
        //突破基ID
        public const uint EQUIP_RANKUP_NEED_VAL1_ITEMID = 106;     //突破材料Id
        public const uint EQUIP_RANKUP_NEED_VAL2_ITEMID = 107;     //突破材料Id
        public const uint EQUIP_RANKUP_NEED_VAL3_ITEMID = 108;     //突破材料Id
        //突破等级基
        public const int EQUIP_EXCEED_ADD_LEVEL = 20;      //英雄额外的可检测等级

        //EQUIP突破升级限制
        public const byte EQUIP_UP_RANK_BASE_LEVEL_1 = 10;      //突破一阶基础等级
        /// <summary>
        /// Rank-up base levels step by 5, from 10 for rank one up to 25 for rank four.
        /// </summary>
        public const byte EQUIP_UP_RANK_BASE_LEVEL_2 = 15;      //突破二阶基础等级		
        public const byte EQUIP_UP_RANK_BASE_LEVEL_3 = 20;      //突破三阶基础等级
        public const byte EQUIP_UP_RANK_BASE_LEVEL_4 = 25;      //突破四阶基础等级


        /// <summary>
        /// Growth level limits keep the same 5-level step, from 30 for stage one to 55 for stage
        /// six, so each sits above every rank-up base level.
        /// </summary>
        public const byte EQUIP_LEVEL_LIMIT_1 = 30;     //装备成长一阶基础等级		
        public const byte EQUIP_LEVEL_LIMIT_2 = 35;     //装备成长二阶基础等级
        public const byte EQUIP_LEVEL_LIMIT_3 = 40;     //装备成长三阶基础等级
        public const byte EQUIP_LEVEL_LIMIT_4 = 45;     //装备成长四阶基础等级
        public const byte EQUIP_LEVEL_LIMIT_5 = 50;     //装备成长五阶基础等级
        public const byte EQUIP_LEVEL_LIMIT_6 = 55;     //装备成长暂定六阶基础等级

        //HERO突破条件
        public const uint HERO_EXCEED_NEED = 10901;            //英雄突破需求

        //演示英雄升级突破需求（配合ItemID）
        public const uint HERO_UP_RANK_NEED = 11001;       //英雄升阶需求

        //装备分解
        public const int EQUIP_DISINTEGRATION = 10201;   //用于分解时消耗法则点

        public const uint TOWN_MONSTER_AMOUNT = 14101;//后宫最大魔物数量
        public const uint TOWN_PLAYER_ATTACK = 14102;//后宫玩家的攻击
        public const uint TOWN_CREATE_MONSTER_TIME = 14103;//生成魔物的时间（秒）
        public const uint TOWN_EVENT_ARISE_PROBABILITY = 14104;//生成事件的概率(万分比)

        public const int HERO_EXPAND_LIMIT = 16;	//英雄扩展上限
        public const int HERO_EXPAND_ADD = 5;	//英雄扩展增量
        public const int EQUIP_EXPAND_ADD = 5;	//装备扩展增量
        public const int EQUIP_EXPAND_LIMIT = 16;	//装备扩展上限

        //战斗系统
        public const int SINGEL_BATTLE_MAXNUM = 1;	//单机战斗最大数量
        public const int SUPPORT_BATTLE_MAXNUM = 3;	//支援战斗最大数量

        public const int BOSS_BATTLE_MAXNUM = 8;    //Boss战斗最大数量
        public const int IABLIMIT_FOR_16 = 5000;    //16小时点数保留上限
        public const int IABLIMIT_FOR_20 = 30000;   //20小时点数保留上限
        public const int CLEAR_IABLIMIT_TIME = 30;  //结算ias时间限制(min)

        //活动点/恢复
        public const long RECOVER_AP_TIMESPAN_MINUTES = 3;//每次回活动点的时间间隔（分钟）
        /// <summary>
        /// One point every 3 minutes gives 20 activity points per hour. The interval is typed long,
        /// so it combines with long time values without a cast.
        /// </summary>
        public const int RECOVER_AP_PER_TIMESPAN = 1;//每间隔一次回的活动点数量

        //邮件
        public const float KEEP_MAIL_ALIVE = 30;//邮件最大保留时间

        //朋友
        public const int FRIEND_SENDGIFT_ADD_AP = 5;//送赠礼者赠送的活动点数量


        //战争竞速

        public const uint MINERAL_WAR_HERO_RANK = 14201;//战争英雄所需最低品阶
        public const uint MINERAL_WAR_HERO_LEVEL = 14202;//战争英雄所需最低等级

        public const uint MINERAL_WAR_EQUIP_RANK = 14203;//战争装备所需最低品阶
        public const uint MINERAL_WAR_EQUIP_LEVEL = 14204;//战争装备所需最低等级

        public const uint MINERAL_WAR_HERO_WIN_MINING = 14251;//英雄开采加成（百分比）
        public const uint MINERAL_WAR_HERO_LOSE_MINING = 14252;//英雄开采减益（百分比）
        public const uint MINERAL_WAR_EQUIP_WIN_MINING = 14253;//装备开采加成（百分比）
        public const uint MINERAL_WAR_EQUIP_LOSE_MINING = 14254;//装备开采减益（百分比）
        public const uint MINERAL_WAR_CITY_WODU = 14255;//开采那城“WoDu”（百分比）
        public const uint MINERAL_WAR_CITY_HENGCHENG = 14256;//开采那城“HengCheng”（百分比）
        public const uint MINERAL_WAR_CITY_HUADU = 14257;//开采那城“HuaDu”（百分比）

		public const uint MINERAL_WAR_BINGO_LINE = 14301;//达成几个相同属性成为连线
		public const uint MINERAL_WAR_CHANGE_RIVAL = 14302;//换一批赌徒需要消耗的钻石

        public const uint BATTLE_MONATER_ATK_ADDITION = 20201;//高级怪物属性倍率
        public const uint DRAW_CHANGE_ITEM = 20251;//十抽交换道具的数量
        public const uint DRAW_HERO_CHANGE_ITEM = 20252;//十抽英雄交换道具的数量

        public const uint DRAW_REDEMPTION_HERO = 20253;//赎买十抽英雄的钻石数量

        public const uint PVP_SET = 20301; //PVP 初始化设置
		public const uint PVP_CHANGE_RIVAL = 20302; //PVP 阵容变更次数与对应钻石消耗量
		public const uint PVP_CHALLENGE_NUM = 20303;//PVP次数重置钻石消费设置

        public const uint SWITCH_COMMODITY_NUMBER   = 30101;//兑换动作的价格种类
        public const uint SWITCH_COMMODITY_HTO      = 30102;//兑换ID与MALLID的对应关系     

        public const uint BATTLE_MOBILE_ENERGY = 20203;//战斗怪物掉落活动点数量

        /// <summary>
        /// Invite IDs for assister NPCs take the form prefix, underscore, number, for example
        /// "npc_42". The helpers below use a literal '_', which has the same value as
        /// ASSISTERNPC_SPLIT.
        /// </summary>
        public const System.String ASSISTERNPC_INVITEID_PREFIX = "npc";
		public const char ASSISTERNPC_SPLIT = '_';
        /// <summary>
        /// Appends the prefix, an underscore and the decimal form of npcId, so 7 gives "npc_7" and
        /// 0 gives "npc_0".
        /// </summary>
        public static System.String ToAssisterNpcInviteId(uint npcId)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(ASSISTERNPC_INVITEID_PREFIX).Append('_').Append(npcId);
            return sb.ToString();
        }

        /// <summary>
        /// Returns true only when splitting on '_' yields exactly two parts and the first equals
        /// "npc". For example, "npc_42" passes, while "npc_4_2" (three parts) and "npc42" (one
        /// part) fail. The second part is not checked, so "npc_abc" also passes. A null inviteId
        /// throws NullReferenceException at Split.
        /// </summary>
        public static bool IsAssisterNpc(System.String inviteId)
        {
            System.String[] splits = inviteId.Split('_');
            if (splits.Length != 2)
                return false;

            if (splits[0] != ASSISTERNPC_INVITEID_PREFIX)
                return false;

            return true;
        }

        /// <summary>
        /// Returns the number after the underscore when the ID has exactly two parts, and otherwise
        /// returns 0. The prefix is not checked, so "abc_9" yields 9. A non-numeric or out-of-range
        /// second part leaves npcId at 0, so "npc_x" returns the same as "npc_0".
        /// </summary>
        public static uint GetAssisterNpcId(System.String inviteId)
        {
            System.String[] splits = inviteId.Split('_');
            if (splits.Length != 2)
                return 0;

            uint npcId;
            System.UInt32.TryParse(splits[1], out npcId);

            return npcId;
        }
    }

}
