// Stand-in for the game's server: the town, a friend's town and the town's monsters.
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
        /// <summary>Monsters that roam a town at once; the tables give no number.</summary>
        public const int TownMonsterCount = 3;
        /// <summary>A tap's damage before the monster's defense; the tables give none.</summary>
        public const int TownTapDamage = 10;
        /// <summary>Minutes before a beaten monster comes back; the tables give none.</summary>
        public const int TownMonsterRespawnMinutes = 30;

        /// <summary>
        /// The monsters the player sees in a town: stFriendID "" is the player's own town, else the
        /// friend's invite id. Missing ones are drawn by the town owner's level.
        /// </summary>
        List<DB_TOWN_TREASURE_DATA> TownMonsters(Player player, string friendId)
        {
            List<DB_TOWN_TREASURE_DATA> all = player.Rows<DB_TOWN_TREASURE_DATA>("townMonsters");
            Player owner = string.IsNullOrEmpty(friendId) ? player : FindByInviteId(friendId);
            int have = all.Count(m => m.stFriendID == (friendId ?? ""));
            for (int i = have; owner != null && i < TownMonsterCount; i++)
            {
                _TOWN_TREASURE_DATA_ data = _TOWN_TREASURE_DATA_.GetRandomDataByPlayerLevel((byte)owner.Resources.level);
                if (data == null)
                    break;
                DB_TOWN_TREASURE_DATA monster = new DB_TOWN_TREASURE_DATA();
                monster.lUID = DateTime.Now.Ticks + i;
                while (all.Any(m => m.lUID == monster.lUID))
                    monster.lUID++;
                monster.lAID = player.LoginId;
                monster.stFriendID = friendId ?? "";
                monster.unXID = data.id;
                monster.nHP = data.nHP;
                monster.nDefense = data.nDefense;
                // They stand in the town from before the visit, whatever the client's clock.
                monster.dtCreateMonster = DateTime.Today;
                all.Add(monster);
            }
            return all.Where(m => m.stFriendID == (friendId ?? "")).ToList();
        }

        DB_TOWN_DATA TownData(Player player)
        {
            DB_TOWN_DATA town = new DB_TOWN_DATA();
            town.lTownUID = player.LoginId;
            town.lAccountID = player.LoginId;
            return town;
        }

        [Handles(ProtocolID.C2M_VisitFriendTown)]
        void VisitFriendTown(Connection c, ProtocolBase request)
        {
            C2M_VisitFriendTown req = (C2M_VisitFriendTown)request;
            Player friend = FindByInviteId(req.pFriendID);
            if (friend == null || !Friends(c.Player).Any(f => f.pFriendID == req.pFriendID))
            {
                Log("C2M_VisitFriendTown: '" + req.pFriendID + "' is no friend");
                return;
            }
            M2C_VisitFriendTown reply = new M2C_VisitFriendTown();
            reply.stInviteID = friend.InviteId;
            reply.stName = friend.Name;
            reply.bLevel = (byte)friend.Resources.level;
            Log("C2M_VisitFriendTown: " + friend.Name);
            Send(c, reply);
        }

        [Handles(ProtocolID.C2M_SetTownMonster)]
        void SetTownMonster(Connection c, ProtocolBase request)
        {
            C2M_SetTownMonster req = (C2M_SetTownMonster)request;
            M2C_SetTownMonster reply = new M2C_SetTownMonster();
            reply.dbTownTreasureDatas = TownMonsters(c.Player, req.stFriendID).ToArray();
            Log("C2M_SetTownMonster: '" + req.stFriendID + "' " + reply.dbTownTreasureDatas.Length + " monsters");
            Send(c, reply);
        }

        /// <summary>
        /// A tap takes TownTapDamage less the defense (at least 1). A tap on a beaten monster gives its
        /// treasure (the table's item or equipment and amount) and sets it to come back later at full HP.
        /// </summary>
        [Handles(ProtocolID.C2M_AttackTownMonster)]
        void AttackTownMonster(Connection c, ProtocolBase request)
        {
            C2M_AttackTownMonster req = (C2M_AttackTownMonster)request;
            DB_TOWN_TREASURE_DATA monster = c.Player.Rows<DB_TOWN_TREASURE_DATA>("townMonsters").FirstOrDefault(m => m.lUID == req.lTreasureUID);
            _TOWN_TREASURE_DATA_ data = monster == null ? null : _TOWN_TREASURE_DATA_.GetData(monster.unXID);
            if (data == null || monster.dtCreateMonster > DateTime.Now)
            {
                Log("C2M_AttackTownMonster: no monster " + req.lTreasureUID);
                return;
            }
            M2C_AttackTownMonster reply = new M2C_AttackTownMonster();
            if (monster.nHP > 0)
            {
                reply.nDamage = Math.Min(monster.nHP, Math.Max(1, TownTapDamage - monster.nDefense));
                monster.nHP -= reply.nDamage;
            }
            else
            {
                reply.unGetTownTreasureXID = data.id;
                reply.nGetAmount = Math.Max(1, data.nAmount);
                if (_ITEMDATA_.GetData(data.unItemID) != null)
                    GiveItem(c, c.Player, data.unItemID, reply.nGetAmount);
                else if (_EQUIPDATA_.GetData(data.unEquipID) != null)
                {
                    DB_EQUIP_DATA equip = WholeHero.CreateEquip(data.unEquipID, 1, c.Player.LoginId);
                    equip.lUniqueID = c.Player.NewUid(equip.lUniqueID);
                    c.Player.Equips.Add(equip);
                    M2C_Equips equips = new M2C_Equips();
                    equips.equips = new[] { equip };
                    Send(c, equips);
                }
                monster.nHP = data.nHP;
                monster.dtCreateMonster = DateTime.Now.AddMinutes(TownMonsterRespawnMinutes);
            }
            reply.dbTownTreasureData = monster;
            reply.dbTownData = TownData(c.Player);
            Log("C2M_AttackTownMonster: " + monster.lUID + " hp " + monster.nHP + (reply.unGetTownTreasureXID != 0 ? ", treasure " + data.id : ""));
            Send(c, reply);
        }

        /// <summary>Adds to the player's stack of that item (or a new one) and tells the client.</summary>
        void GiveItem(Connection c, Player player, uint itemId, int amount)
        {
            DB_ITEM_DATA item = ShopGoods.AddItem(player, itemId, amount);
            M2C_Items items = new M2C_Items();
            items.items = new[] { item };
            Send(c, items);
        }
    }
}
