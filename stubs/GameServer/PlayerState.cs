// Stand-in for the game's server: the players it keeps, and their file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TELRELIN;
using TELRELIN.CommonFunction;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace GameServer
{
    /// <summary>
    /// One account and its character. Rows are the library's own DB_ classes.
    /// </summary>
    public class Player
    {
        public string Account = "";
        public long LoginId;
        public string Name = "";
        public byte Servant;
        public long Points;
        public long FreePoints;
        public long TotalPoints;
        public long TotalFreePoints;
        public long TutorFlag;
        public int LastUseParty;
        public bool MapLoggedIn;
        public M2C_Resources Resources = new M2C_Resources();
        public List<DB_HERO_DATA> Heroes = new List<DB_HERO_DATA>();
        public List<DB_EQUIP_DATA> Equips = new List<DB_EQUIP_DATA>();
        public List<DB_ITEM_DATA> Items = new List<DB_ITEM_DATA>();
        /// <summary>What the jobs keep beyond the character: lists of the library's rows, and numbers, by name.</summary>
        public Dictionary<string, IList> Lists = new Dictionary<string, IList>();
        public Dictionary<string, long> Values = new Dictionary<string, long>();

        /// <summary>The kept list of that name, made empty on first use.</summary>
        public List<T> Rows<T>(string name) where T : ProtocolBase, new()
        {
            IList rows;
            if (!Lists.TryGetValue(name, out rows))
                Lists[name] = rows = new List<T>();
            return (List<T>)rows;
        }

        public long Value(string name)
        {
            long value;
            return Values.TryGetValue(name, out value) ? value : 0;
        }

        /// <summary>Takes cost points, free points first; false, with nothing taken, when there are too few.</summary>
        public bool SpendPoints(long cost)
        {
            if (Points + FreePoints < cost)
                return false;
            long free = Math.Min(FreePoints, cost);
            FreePoints -= free;
            Points -= cost - free;
            return true;
        }

        public string InviteId { get { return LoginId.ToString(); } }

        // Starting values of a new character; the tables give none.
        public const long StartMoney = 10000;
        public const long StartFreePoints = 100;
        public const int StartParty = 1;
        public const int StartItemNum = 5;
        public const int StartOtherHeroes = 2;
        public const int StartItemKinds = 3;
        // The welcome mail's gift (GameServerStandIn.SendWelcomeMail).
        public const uint WelcomeItem = 13001;
        public const int WelcomeItemNum = 5;
        public const int WelcomeMoney = 1000;

        /// <summary>
        /// A new character: the servant hero (C2A_CreateCharacter.SERVANT_HERO1/2) and the first other
        /// heroes of the hero table above 1000 (101-1000 are the ones LibraryWnd counts as collected), each with its init_equip and init_equip2 worn, all in party 1;
        /// the first items of the item table that are no currency; level 1 with full AP from the exp table.
        /// </summary>
        public static Player Create(string account, long loginId, string name, byte servant)
        {
            Player p = new Player();
            p.Account = account;
            p.LoginId = loginId;
            p.Name = name;
            p.Servant = servant;
            p.FreePoints = StartFreePoints;
            p.TotalFreePoints = StartFreePoints;
            p.LastUseParty = StartParty;

            p.Resources.level = 1;
            p.Resources.exp = _EXPDATA_.g_PlayerExp == null ? 0 : _EXPDATA_.g_PlayerExp.GetExp(1);
            p.Resources.money = StartMoney;
            p.Resources.ap = _EXPDATA_.g_EnergyLimit == null ? 0 : (int)_EXPDATA_.g_EnergyLimit.GetExp(1);
            p.Resources.lastaptime = DateTime.Now.Ticks;

            uint servantHero = servant == 2 ? C2A_CreateCharacter.SERVANT_HERO2 : C2A_CreateCharacter.SERVANT_HERO1;
            List<uint> heroIds = new List<uint>();
            if (_GAMEDATA_<uint, _HERODATA_>.GetData(servantHero) != null)
                heroIds.Add(servantHero);
            foreach (_HERODATA_ h in _GAMEDATA_<uint, _HERODATA_>.GetDataList())
            {
                if (heroIds.Count >= StartOtherHeroes + 1)
                    break;
                if (h.id > 1000 && h.id != C2A_CreateCharacter.SERVANT_HERO1 && h.id != C2A_CreateCharacter.SERVANT_HERO2)
                    heroIds.Add(h.id);
            }
            foreach (uint heroId in heroIds)
            {
                _HERODATA_ data = _GAMEDATA_<uint, _HERODATA_>.GetData(heroId);
                DB_HERO_DATA hero = WholeHero.CreateHero(heroId, Math.Max((byte)1, data.cInitRank), loginId);
                hero.lUniqueID = p.NewUid(hero.lUniqueID);
                hero.acParty[0] = StartParty;
                uint[] initEquips = { data.uInitEquip, data.uInitEquip2 };
                for (int i = 0; i < initEquips.Length; i++)
                {
                    _EQUIPDATA_ equipData = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(initEquips[i]);
                    if (equipData == null)
                        continue;
                    DB_EQUIP_DATA equip = WholeHero.CreateEquip(initEquips[i], Math.Max((byte)1, equipData.cInitRank), loginId);
                    equip.lUniqueID = p.NewUid(equip.lUniqueID);
                    hero.lEquipUIDs[i] = equip.lUniqueID;
                    p.Equips.Add(equip);
                }
                p.Heroes.Add(hero);
            }

            foreach (_ITEMDATA_ itemData in _GAMEDATA_<uint, _ITEMDATA_>.GetDataList().Where(i => !i.IsCurrencyType()).Take(StartItemKinds))
            {
                DB_ITEM_DATA item = DB_ITEM_DATA.CreateItem(itemData.id, StartItemNum, loginId);
                item.lUniqueID = p.NewUid(item.lUniqueID);
                p.Items.Add(item);
            }
            return p;
        }

        /// <summary>
        /// The helpers take unique ids from the clock; two made in one tick would share one, so a
        /// taken id moves up to the next free one.
        /// </summary>
        public long NewUid(long uid)
        {
            while (Heroes.Any(h => h.lUniqueID == uid) || Equips.Any(e => e.lUniqueID == uid) || Items.Any(i => i.lUniqueID == uid))
                uid++;
            return uid;
        }

        public void Pack(BinaryPacker packer)
        {
            packer.Pack_string(Account);
            packer.Pack_int64(LoginId);
            packer.Pack_string(Name);
            packer.Pack_byte(Servant);
            packer.Pack_int64(Points);
            packer.Pack_int64(FreePoints);
            packer.Pack_int64(TotalPoints);
            packer.Pack_int64(TotalFreePoints);
            packer.Pack_int64(TutorFlag);
            packer.Pack_int32(LastUseParty);
            packer.Pack_boolean(MapLoggedIn);
            packer.PackProtocolBase(Resources, false);
            packer.PackArray(Heroes.ToArray());
            packer.PackArray(Equips.ToArray());
            packer.PackArray(Items.ToArray());
            packer.Pack_int32(Lists.Count);
            foreach (KeyValuePair<string, IList> list in Lists)
            {
                packer.Pack_string(list.Key);
                packer.Pack_string(list.Value.GetType().GetGenericArguments()[0].FullName);
                packer.PackArray(list.Value.Cast<ProtocolBase>().ToArray());
            }
            packer.Pack_int32(Values.Count);
            foreach (KeyValuePair<string, long> value in Values)
            {
                packer.Pack_string(value.Key);
                packer.Pack_int64(value.Value);
            }
        }

        public static Player Unpack(BinaryUnpacker unpacker)
        {
            Player p = new Player();
            p.Account = unpacker.Get_string();
            p.LoginId = unpacker.Get_int64();
            p.Name = unpacker.Get_string();
            p.Servant = unpacker.Get_byte();
            p.Points = unpacker.Get_int64();
            p.FreePoints = unpacker.Get_int64();
            p.TotalPoints = unpacker.Get_int64();
            p.TotalFreePoints = unpacker.Get_int64();
            p.TutorFlag = unpacker.Get_int64();
            p.LastUseParty = unpacker.Get_int32();
            p.MapLoggedIn = unpacker.Get_boolean();
            p.Resources = unpacker.GetProtocolBase<M2C_Resources>(false);
            p.Heroes = unpacker.GetArray_ProtocolBase<DB_HERO_DATA>().ToList();
            p.Equips = unpacker.GetArray_ProtocolBase<DB_EQUIP_DATA>().ToList();
            p.Items = unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>().ToList();
            for (int n = unpacker.Get_int32(); n > 0; n--)
            {
                string name = unpacker.Get_string();
                Type type = typeof(ProtocolBase).Assembly.GetType(unpacker.Get_string());
                Array rows = (Array)typeof(BinaryUnpacker).GetMethod("GetArray_ProtocolBase").MakeGenericMethod(type).Invoke(unpacker, null);
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
                foreach (object row in rows)
                    list.Add(row);
                p.Lists[name] = list;
            }
            for (int n = unpacker.Get_int32(); n > 0; n--)
                p.Values[unpacker.Get_string()] = unpacker.Get_int64();
            return p;
        }
    }

    /// <summary>
    /// Every account the server knows, saved whole after each change in the library's binary
    /// packing.
    /// </summary>
    public class PlayerState
    {
        const int FileVersion = 2;
        public const long FirstLoginId = 10001;

        public long NextLoginId = FirstLoginId;
        public List<Player> Players = new List<Player>();

        public Player FindByAccount(string account)
        {
            if (string.IsNullOrEmpty(account))
                return null;
            return Players.FirstOrDefault(p => p.Account == account);
        }

        public Player FindByLoginId(long loginId)
        {
            return Players.FirstOrDefault(p => p.LoginId == loginId);
        }

        public static PlayerState Load(string path)
        {
            PlayerState state = new PlayerState();
            if (!File.Exists(path))
                return state;
            BinaryUnpacker unpacker = new BinaryUnpacker(File.ReadAllBytes(path));
            if (unpacker.Get_int32() != FileVersion)
                return state;
            state.NextLoginId = unpacker.Get_int64();
            int count = unpacker.Get_int32();
            for (int i = 0; i < count; i++)
                state.Players.Add(Player.Unpack(unpacker));
            return state;
        }

        public void Save(string path)
        {
            BinaryPacker packer = new BinaryPacker();
            packer.Pack_int32(FileVersion);
            packer.Pack_int64(NextLoginId);
            packer.Pack_int32(Players.Count);
            foreach (Player p in Players)
                p.Pack(packer);
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(dir);
            string temp = path + ".tmp";
            File.WriteAllBytes(temp, packer.GetBuffer());
            File.Move(temp, path, true);
        }
    }
}
