/*
 * Describes one item record and classifies it by its raw type byte, which is compared against
 * ITEMTYPE values. Instance methods read only this record's fields, while GetHeroFragment scans
 * every loaded item. The type byte works only while ITEMTYPE's position-based values line up with
 * the stored type column, and g_uItemTypeXID gets one slot per ITEMTYPE.
 */
using System.Collections;
using System.Collections.Generic;

namespace TELRELIN.GameData
{
    public class _ITEMDATA_ : _GAMEDATA_<_ITEMDATA_>
    {
        /// <summary>
        /// Values are implicit, counting from None = 0, so MONEY is 4, POINT is 6 and HERO_FRAGMENT
        /// is 21; inserting or removing a member before Num shifts every later value, and the
        /// stored type bytes no longer match.
        /// </summary>
        public enum ITEMTYPE : byte
        {
            None,				//设置无类型
            GIFT,				//身份证券(已废弃)
            HERO_RANK_UP,		//英雄甜品（已废弃)
            EQUIP_RANK_UP,		//装备甜品(已废弃)
            MONEY,				//金币
            REPUTATION,			//声望
            POINT,				//钻石
            AP,					//体力(已废弃)
            EXP,				//主角经验(已废弃)
            ITEM,				//查箱子的啊
            HERO,				//查英雄的啊
            ACTIVITY_ITEM,		//活动道具
            ALL_AP,				//全体体力回复(已废弃)
            HERO_EXPAND,		//英雄容量扩展(已废弃)
            ITEM_EXPAND,		//道具容量扩展(已废弃)
            FRIEND_EXPAND,		//好友容量扩展(已废弃)
            RAIDBATTLE,			//扫荡券(已废弃)
            HERO_EXP,			//英雄系经验吃系道具
            HERO_SKILL_UP,		//英雄技能点
            OPENBOX,			//开箱子的券
            GUILD_BOSS,			//公会BOSS基础代码
            HERO_FRAGMENT,		//英雄碎片
            ITEM_FRAGMENT,		//道具碎片
            EQUIP_FRAGMENT,		//装备碎片
            HERO_SURMOUNT,		//英雄材料
            EQUIP_SURMOUNT,		//装备材料
            EQUIP_AFFIX,		//装备词条改变道具
            HERO_LEVEL_UP,		//英雄升级道具
            LABORATORY_ITEM,    //实验材料
            BOSS_KEY,           //Boss钥匙
            DRAW_ITEM,          //抽卡道具
            REDEMPTION_HERO,    //赎回英雄（折返）
            EQUIP_LEVEL_UP,	    //装备等级道具,
            PVPCurrency,		//pvp积分
            GuildCurrency,		//公会积分
            UNIVERSAL_HERO_FRAGMENT,        //万能英雄碎片
            /// <summary>
            /// Num is not an item type but the count, 36, which sizes g_uItemTypeXID so every type
            /// has a slot.
            /// </summary>
            Num,
        }

        /// <summary>
        /// The _STRINGDATA_ id of each ITEMTYPE's display name, indexed by the type.
        /// </summary>
        public static uint[] g_uItemTypeXID = new uint[(int)ITEMTYPE.Num];

        /// <summary>The cost popup reads POINT's name here; the other currencies' names have fixed ids in the client.</summary>
        static _ITEMDATA_() { g_uItemTypeXID[(int)ITEMTYPE.POINT] = 13700; }

        public string pName = GetString("name");
        public string pAtlas = GetString("atlas");
        public string pSprite = GetString("sprite");
        /// <summary>
        /// Raw byte from the type column; the methods below compare it with ITEMTYPE values cast to
        /// byte, and a byte with no ITEMTYPE name is kept as is.
        /// </summary>
        public byte cType = GetByte("type");
        public uint Stack = GetUInt("stack");
        public byte cRank = GetRankByte("rank");
        /// <summary>
        /// In this class only uParam1 to uParam3 are read: GetAddFeeling returns uParam1,
        /// GetFavoriteHero returns uParam2, and GetHeroFragment reads uParam3[0].
        /// </summary>
        public uint[] uParam1 = GetUIntArray("param1");
        public uint[] uParam2 = GetUIntArray("param2");
        public uint[] uParam3 = GetUIntArray("param3");
        public uint[] uParam4 = GetUIntArray("param4");
        public int nMergePrice = GetInt("merge");
        public int nPriceRate = GetInt("sell");
        public string pComment = GetString("comment");

        /// <summary>
        /// Rank is read with 1 passed as the second argument to GetByte.
        /// </summary>
        protected static byte GetRankByte(string name)
        {
            return GetByte(name, 1);
        }

        /// <summary>
        /// Returns the field's array itself, not a copy, so a caller writing into it changes this
        /// record's data.
        /// </summary>
        public uint[] GetAddFeeling()
        {
            return uParam1;
        }

        public uint[] GetFavoriteHero()
        {
            return uParam2;
        }

        /// <summary>
        /// Fifteen types return true; every other byte falls through to false, including ITEM,
        /// HERO, PVPCurrency, GuildCurrency and values with no ITEMTYPE name.
        /// </summary>
        public bool CanUse()
        {
            switch ((ITEMTYPE)cType)
            {
                case ITEMTYPE.MONEY:
                case ITEMTYPE.REPUTATION:
                case ITEMTYPE.POINT:
                case ITEMTYPE.AP:
                case ITEMTYPE.EXP:
                case ITEMTYPE.ALL_AP:
                case ITEMTYPE.HERO_EXPAND:
                case ITEMTYPE.ITEM_EXPAND:
                case ITEMTYPE.FRIEND_EXPAND:
                case ITEMTYPE.HERO_EXP:
                case ITEMTYPE.HERO_SKILL_UP:
                case ITEMTYPE.OPENBOX:
                case ITEMTYPE.HERO_FRAGMENT:
                case ITEMTYPE.ITEM_FRAGMENT:
                case ITEMTYPE.EQUIP_FRAGMENT:
                    return true;
            };
            return false;
        }

        /// <summary>
        /// Ranks 1 to 6 give Rank1 to Rank6; any other value, such as 0 or 7, keeps the initial
        /// Rank1.
        /// </summary>
        public string GetRankSmallFrameName()
        {
            string result = "Rank1";
            switch (cRank)
            {
                case (byte)1: result = "Rank1";
                    break;
                case (byte)2: result = "Rank2";
                    break;
                case (byte)3: result = "Rank3";
                    break;
                case (byte)4: result = "Rank4";
                    break;
                case (byte)5: result = "Rank5";
                    break;
                case (byte)6: result = "Rank6";
                    break;
            }
            return result;
        }

        /// <summary>
        /// Scans loaded items in GetDataList order and returns the id of the first HERO_FRAGMENT
        /// whose uParam3[0] equals uHeroID, or 0 when none matches; every HERO_FRAGMENT record
        /// needs a non-empty param3, since an empty array makes uParam3[0] throw
        /// IndexOutOfRangeException when that record is reached.
        /// </summary>
        public static uint GetHeroFragment(uint uHeroID)
        {
            foreach (var obj in GetDataList())
            {
                if (obj.cType != (byte)ITEMTYPE.HERO_FRAGMENT) continue;
                if (obj.uParam3[0] == uHeroID)
                    return obj.id;
            }
            return 0;
        }

        /// <summary>
        /// Five types count as currency; unlike CanUse, this includes PVPCurrency and
        /// GuildCurrency, so an item can be a currency yet not usable.
        /// </summary>
        public bool IsCurrencyType()
        {
            return cType == (byte)ITEMTYPE.MONEY
                || cType == (byte)ITEMTYPE.POINT
                || cType == (byte)ITEMTYPE.REPUTATION
                || cType == (byte)ITEMTYPE.PVPCurrency
                || cType == (byte)ITEMTYPE.GuildCurrency;
        }
    }
}
