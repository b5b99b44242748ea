/*
 * Carries one 64-bit flag value after the inherited members, packed as int64 and printed as hex
 * text. The nested TUTOR_FLAG enum lists single-bit values plus one combined mask. Callers can OR
 * these together and cast the result into the long field.
 */
using TELRELIN.Network.Protocols.GameClient;
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class C2M_SendTutorFlag : ProtocolBase
    {
        /// <summary>
        /// Backed by long because the values go up to 0x800000000 (bit 35), which does not fit in
        /// 32 bits.
        /// </summary>
        public enum TUTOR_FLAG : long
        {
            FIRST_LOGIN				= 1,	// 初次登陆
            FIRST_BATTLE			= 2,	// 初次战斗
            TEACH_DRAW_EQUIP		= 0x4,
            TEACH_CHANGE_EQUIP		= 0x8,
            SECOND_BATTLE			= 0x10,
            TEACH_DRAW_HERO			= 0x20,
            TEACH_TOWN_LVUP			= 0x40,
            TEACH_HERO_LVUP			= 0x80,
            TEACH_SET_PARTY			= 0x100,
            /// <summary>
            /// FIRST_ALL is the OR of the nine values above it, 1 through 0x100:
            /// 1+2+4+8+0x10+0x20+0x40+0x80+0x100 = 0x1ff. It is a mask, not a single flag.
            /// </summary>
            FIRST_ALL				= 0x1ff,
            /// <summary>
            /// From here each value is double the one before it, continuing the bit sequence that
            /// FIRST_ALL covers.
            /// </summary>
            FIRST_DRAW_HERO     	= 0x200, //首次抽将
            FIRST_DRAW_EQUIP    	= 0x400, //首次抽装备
                     
            HERO_UP_LEVEL       	= 0x800, //说明英雄角色可升级2011-10-09

            TeamWnd					= 0x00001000, // 队伍界面
            GuildMain				= 0x00002000, // 公会界面
            HeroWnd					= 0x00004000, // 角色界面
            HeroRankUpWnd			= 0x00008000, // 角色进阶界面
            HeroExceedWnd			= 0x00010000, // 角色超越界面
            EquipWnd				= 0x00020000, // 装备界面
            EquipMergeWnd			= 0x00040000, // 装备合并界面
            EquipUpdateElementWnd	= 0x00080000, // 装备属性刷新界面
            EquipRankUpWnd			= 0x00100000, // 装备进阶界面
            EquipSellWnd			= 0x00200000, // 装备出售界面
            FriendWndList			= 0x00400000, // 好友界面
            FriendWndApply			= 0x00800000, // 好友申请界面
            FriendWndInvite			= 0x01000000, // 好友邀请界面
            ShopWnd					= 0x02000000, // 商店界面
            QuestWnd				= 0x04000000, // 任务界面
            MailWnd					= 0x08000000, // 邮件界面
            TownWnd					= 0x10000000, // 主城界面
            LibraryWnd				= 0x20000000, // 图库界面
            Hostel					= 0x40000000, // 客栈界面
            GoldChainWnd			= 0x80000000, // 金锁联盟界面
            /// <summary>
            /// The first value past the 32-bit range.
            /// </summary>
            LaboratoryWnd			= 0x100000000, // 研究室界面
            ExploreWnd				= 0x200000000, // 探险界面
            CocWnd					= 0x400000000, // 竞技场界面
            PVPWnd					= 0x800000000, // 切磋界面
		};
        /// <summary>
        /// Declared as a plain long rather than TUTOR_FLAG, so flags are combined with a cast. For
        /// example, (long)(TUTOR_FLAG.FIRST_LOGIN | TUTOR_FLAG.FIRST_BATTLE) gives 3.
        /// </summary>
        public long uAddTutorFlag;

        public C2M_SendTutorFlag()
        {
            this.ID = ProtocolID.C2M_SendTutorFlag;
        }

        static public C2M_SendTutorFlag Load(byte[] UnpackData)
        {

            C2M_SendTutorFlag Protocal = new C2M_SendTutorFlag();
            Protocal.Unpack(UnpackData);

            return Protocal;
        }

        static public C2M_SendTutorFlag Load(string p)
        {

            C2M_SendTutorFlag Protocal = new C2M_SendTutorFlag();
            Protocal.Parse(p);

            return Protocal;
        }

        public override void DefaultPack(bool packID)
        {

            BinaryPacker packer = new BinaryPacker();

            if (packID)
                packer.PackU32((uint)this.ID);

            this.PackMembers(ref packer);
            Data = packer.GetBuffer();
        }


        public override void PackMembers(ref BinaryPacker packer)
        {

            base.PackMembers(ref packer);
            // Written as a signed 64-bit integer. Only bit 63 would make it negative, and no
            // listed flag reaches that bit.
            packer.Pack_int64(uAddTutorFlag);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
                this.ID = (ProtocolID)unpacker.GetU32();

            this.UnpackMembers(ref unpacker);

            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            uAddTutorFlag = Unpacker.Get_int64();
        }


        public override string DefaultToString()
        {
            string ret = base.DefaultToString();

            if (ret != "")
            {
                ret = "{" + ret + "},";
            }
            // Hex output keeps bit patterns readable: TeamWnd | ShopWnd = 0x2001000 prints as
            // "2001000,".
            ret += this.uAddTutorFlag.ToString("x") + ",";
            return ret;
        }


        public override bool DefaultParse(ref String p)
        {
            if (p == "")
                return true;

            if (p[0] == '{')
            {
                String str = p.Substring(1);

                if (base.DefaultParse(ref str))
                {
                    int EndIndex = str.IndexOf("},");

                    if (EndIndex >= 0)
                        p = str.Substring(EndIndex + 2);
                }
            }
            // ParseLong fills uAddTutorFlag by reference, and a false result is passed straight up
            // to the caller.
            if (!ParseLong(ref p, ref uAddTutorFlag)) return false;
            return true;
        }
    };
};
