// Stand-in for the game's server: its account server and map server on loopback, one player at a time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Xml;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace GameServer
{
    /// <summary>
    /// Listens on 127.0.0.1: the account server on the given port, the map server on the next one.
    /// Speaks the library's TcpEndPoint framing and protocol classes; each request is answered in
    /// HandleAccount or HandleMap, a plain switch on the protocol ID, or by a method marked [Handles]
    /// in the jobs' files (this class is partial). All work runs on one thread.
    /// </summary>
    public partial class GameServerStandIn
    {
        /// <summary>The uVersion the client sends in C2A_Login and C2A_CreateCharacter.</summary>
        public const uint ClientVersion = 1985334184u;
        /// <summary>The string row of the version-mismatch note (the client's STR.VERSION_NOT_MATCH).</summary>
        public const uint VersionNotMatchNoteId = 1001;
        public const int DefaultPort = 7301;
        const string LoopbackIP = "127.0.0.1";

        class Connection
        {
            public TcpEndPoint EndPoint;
            public bool IsMap;
            public Player Player;
        }

        /// <summary>Marks a job's answer to one request: void M(Connection c, ProtocolBase request).</summary>
        [AttributeUsage(AttributeTargets.Method)]
        class Handles : Attribute
        {
            public readonly ProtocolID ID;
            public Handles(ProtocolID id) { ID = id; }
        }

        readonly Dictionary<ProtocolID, MethodInfo> m_Handlers = typeof(GameServerStandIn)
            .GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
            .Where(m => m.GetCustomAttribute<Handles>() != null)
            .ToDictionary(m => m.GetCustomAttribute<Handles>().ID);

        readonly int m_RequestedPort;
        readonly string m_StatePath;
        readonly string m_SettingDir;
        readonly object m_Lock = new object();
        readonly List<Connection> m_Connections = new List<Connection>();
        /// <summary>login_id handed out in A2C_EntryWorld, waiting for C2M_MapLogin.</summary>
        readonly HashSet<long> m_IssuedLoginIds = new HashSet<long>();
        TcpListener m_AccountListener;
        TcpListener m_MapListener;
        Thread m_Thread;
        volatile bool m_Running;
        PlayerState m_State;
        ulong m_NextConnectionId = 1;

        public int AccountPort { get; private set; }
        public int MapPort { get; private set; }
        public PlayerState State { get { return m_State; } }

        /// <summary>
        /// port 0 takes free ports. statePath null puts the file beside the program; settingDir
        /// null finds TELRELIN.Client/Resources/setting from the current or the program's folder up.
        /// </summary>
        public GameServerStandIn(int port = DefaultPort, string statePath = null, string settingDir = null)
        {
            m_RequestedPort = port;
            m_StatePath = statePath ?? Path.Combine(AppContext.BaseDirectory, "gameserver-state.bin");
            m_SettingDir = settingDir ?? FindSettingDir();
        }

        public static string FindSettingDir()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string candidate = Path.Combine(dir.FullName, "TELRELIN.Client", "Resources", "setting");
                    if (Directory.Exists(candidate))
                        return candidate;
                }
            }
            return null;
        }

        /// <summary>Loads every table from dir/name.xml; a missing file skips its table.</summary>
        public static void LoadSettings(string dir)
        {
            _GAMEDATA_.LoadDataFromXML1(name =>
            {
                string path = Path.Combine(dir, name + ".xml");
                return File.Exists(path) ? XmlReader.Create(path) : null;
            });
        }

        public void Start()
        {
            if (m_SettingDir == null)
                throw new DirectoryNotFoundException("TELRELIN.Client/Resources/setting not found; give the setting folder");
            LoadSettings(m_SettingDir);
            m_State = PlayerState.Load(m_StatePath);

            m_AccountListener = new TcpListener(IPAddress.Loopback, m_RequestedPort);
            m_AccountListener.Start();
            AccountPort = ((IPEndPoint)m_AccountListener.LocalEndpoint).Port;
            m_MapListener = new TcpListener(IPAddress.Loopback, m_RequestedPort == 0 ? 0 : m_RequestedPort + 1);
            m_MapListener.Start();
            MapPort = ((IPEndPoint)m_MapListener.LocalEndpoint).Port;

            m_Running = true;
            m_Thread = new Thread(Run) { IsBackground = true, Name = "GameServerStandIn" };
            m_Thread.Start();
            Log("account server on " + LoopbackIP + ":" + AccountPort + ", map server on " + LoopbackIP + ":" + MapPort
                + ", state " + m_StatePath + ", settings " + m_SettingDir);
        }

        public void Stop()
        {
            m_Running = false;
            if (m_Thread != null)
                m_Thread.Join();
            m_Thread = null;
            lock (m_Lock)
            {
                foreach (Connection c in m_Connections)
                    c.EndPoint.Disconnect();
                foreach (Connection c in m_Connections)
                    c.EndPoint.Think();
                m_Connections.Clear();
            }
            if (m_AccountListener != null)
                m_AccountListener.Stop();
            if (m_MapListener != null)
                m_MapListener.Stop();
            m_AccountListener = null;
            m_MapListener = null;
        }

        /// <summary>Closes the map connection(s), as a dropped line would.</summary>
        public void DropClient()
        {
            lock (m_Lock)
            {
                foreach (Connection c in m_Connections.Where(c => c.IsMap))
                {
                    Log("dropping map connection " + c.EndPoint.ID);
                    c.EndPoint.Disconnect();
                }
            }
        }

        void Run()
        {
            while (m_Running)
            {
                lock (m_Lock)
                {
                    Accept(m_AccountListener, false);
                    Accept(m_MapListener, true);
                    foreach (Connection c in m_Connections.ToArray())
                    {
                        if (!c.EndPoint.Think())
                        {
                            Log((c.IsMap ? "map" : "account") + " connection " + c.EndPoint.ID + " closed");
                            m_Connections.Remove(c);
                            continue;
                        }
                    }
                }
                Thread.Sleep(5);
            }
        }

        void Accept(TcpListener listener, bool isMap)
        {
            while (listener.Pending())
            {
                Connection c = new Connection();
                c.IsMap = isMap;
                c.EndPoint = new TcpEndPoint(listener.AcceptTcpClient(), m_NextConnectionId++);
                c.EndPoint.ProtocolReceived += (s, e) =>
                {
                    if (c.IsMap)
                        HandleMap(c, e.protocol);
                    else
                        HandleAccount(c, e.protocol);
                };
                m_Connections.Add(c);
                Log((isMap ? "map" : "account") + " connection " + c.EndPoint.ID + " accepted");
            }
        }

        void Send(Connection c, ProtocolBase p)
        {
            c.EndPoint.SendProtocol(p);
        }

        void Save()
        {
            m_State.Save(m_StatePath);
        }

        static void Log(string text)
        {
            Console.WriteLine("[GameServer] " + text);
        }

        #region account server

        void HandleAccount(Connection c, ProtocolBase ptl)
        {
            switch (ptl.ID)
            {
                case ProtocolID.C2A_Login:
                    {
                        C2A_Login req = (C2A_Login)ptl;
                        if (req.uVersion != ClientVersion)
                        {
                            SendVersionNote(c, req.uVersion);
                            break;
                        }
                        Player player = m_State.FindByAccount(req.pAccount);
                        if (player == null)
                        {
                            Log("C2A_Login: no account '" + req.pAccount + "'");
                            Send(c, new A2C_NoAccount());
                            break;
                        }
                        Log("C2A_Login: " + player.Account + " (" + player.Name + ")");
                        SendEntryWorld(c, player);
                    }
                    break;
                case ProtocolID.C2A_CreateCharacter:
                    {
                        C2A_CreateCharacter req = (C2A_CreateCharacter)ptl;
                        if (req.uVersion != ClientVersion)
                        {
                            SendVersionNote(c, req.uVersion);
                            break;
                        }
                        string name = req.pName ?? "";
                        A2C_CreateCharacter reply = new A2C_CreateCharacter();
                        reply.pAccount = string.Empty;
                        reply.pName = name;
                        // An empty pAccount tells the client it failed; cResult picks its message.
                        if (name.Trim() == "")
                            reply.cResult = 1;
                        else if (m_State.Players.Any(p => p.Name == name))
                            reply.cResult = 2;
                        else if (_STRINGDATA_.IsFilterWord(name) || _INDECENT_DATA_.CheckContent(name))
                            reply.cResult = 3;
                        if (reply.cResult != 0)
                        {
                            Log("C2A_CreateCharacter: '" + name + "' refused (" + reply.cResult + ")");
                            Send(c, reply);
                            break;
                        }
                        long loginId = m_State.NextLoginId++;
                        Player player = Player.Create(Guid.NewGuid().ToString("N"), loginId, name, req.cServant);
                        m_State.Players.Add(player);
                        SendWelcomeMail(player);
                        Log("C2A_CreateCharacter: " + player.Account + " (" + name + "), " + player.Heroes.Count + " heroes, "
                            + player.Equips.Count + " equips, " + player.Items.Count + " items");
                        reply.pAccount = player.Account;
                        reply.lLoginID = player.LoginId;
                        Send(c, reply);
                        SendEntryWorld(c, player);
                    }
                    break;
                default:
                    if (!Dispatch(c, ptl))
                        Log("account server: unhandled " + ptl.ID);
                    break;
            }
        }

        void SendVersionNote(Connection c, uint version)
        {
            Log("version " + version + " is not " + ClientVersion);
            A2C_Note note = new A2C_Note();
            note.uNoteID = VersionNotMatchNoteId;
            note.Params = new string[0];
            Send(c, note);
        }

        void SendEntryWorld(Connection c, Player player)
        {
            m_IssuedLoginIds.Add(player.LoginId);
            A2C_EntryWorld entry = new A2C_EntryWorld();
            entry.login_id = player.LoginId;
            entry.pInviteID = player.InviteId;
            entry.pVerify = "";
            entry.pIP = LoopbackIP;
            entry.wPort = (ushort)MapPort;
            entry.server_time = DateTime.Now;
            Send(c, entry);
        }

        #endregion

        #region map server

        void HandleMap(Connection c, ProtocolBase ptl)
        {
            switch (ptl.ID)
            {
                case ProtocolID.Pong:
                    // Keep-alive; the endpoints send their own.
                    break;
                case ProtocolID.C2M_MapLogin:
                    {
                        C2M_MapLogin req = (C2M_MapLogin)ptl;
                        Player player = m_IssuedLoginIds.Contains(req.login_id) ? m_State.FindByLoginId(req.login_id) : null;
                        M2C_MapLogin reply = new M2C_MapLogin();
                        reply.is_succeeded = player != null;
                        if (player != null)
                        {
                            // One player at a time: a new login takes the map over.
                            foreach (Connection other in m_Connections.Where(o => o != c && o.IsMap && o.Player != null))
                                other.Player = null;
                            c.Player = player;
                            reply.bFirstLogin = !player.MapLoggedIn;
                            if (!player.MapLoggedIn)
                            {
                                player.MapLoggedIn = true;
                                Save();
                            }
                        }
                        Log("C2M_MapLogin: login_id " + req.login_id + (player != null ? " ok" : " refused"));
                        Send(c, reply);
                    }
                    break;
                case ProtocolID.C2M_Government:
                    if (c.Player == null) goto default;
                    Send(c, MakeGovernment(c.Player));
                    break;
                case ProtocolID.C2M_RequestSelfData:
                    if (c.Player == null) goto default;
                    SendAwardData(c, c.Player);
                    SendSelfData(c, c.Player);
                    SendMailList(c, c.Player);
                    break;
                default:
                    if (c.Player == null || !Dispatch(c, ptl))
                        Log("map server: unhandled " + ptl.ID + (c.Player == null ? " (not logged in)" : ""));
                    break;
            }
        }

        /// <summary>Runs the job's [Handles] method for the request, then saves the state.</summary>
        bool Dispatch(Connection c, ProtocolBase ptl)
        {
            MethodInfo handler;
            if (!m_Handlers.TryGetValue(ptl.ID, out handler))
                return false;
            try
            {
                handler.Invoke(this, new object[] { c, ptl });
            }
            catch (TargetInvocationException e)
            {
                Log(ptl.ID + " failed: " + e.InnerException);
                return true;
            }
            Save();
            return true;
        }

        M2C_Government MakeGovernment(Player player)
        {
            M2C_Government reply = new M2C_Government();
            reply.governmentlist = Announcements();
            return reply;
        }

        /// <summary>The ten messages MainScreenControll.WaitLoading waits for.</summary>
        void SendSelfData(Connection c, Player player)
        {
            Send(c, MakeSelfData(player));
            SendLoginData(c, player);
        }

        /// <summary>M2C_SelfData from the player's state.</summary>
        M2C_SelfData MakeSelfData(Player player)
        {
            ApSettle(player);
            M2C_SelfData self = new M2C_SelfData();
            self.login_id = player.LoginId;
            self.lPoints = player.Points;
            self.lFreePoints = player.FreePoints;
            self.lTotalPoints = player.TotalPoints;
            self.lTotalFreePoints = player.TotalFreePoints;
            self.pName = player.Name;
            self.cServant = player.Servant;
            self.ResourcesData = player.Resources;
            self.nLastUseParty = player.LastUseParty;
            self.pInviteId = player.InviteId;
            self.lLeader = Leader(player).lUniqueID;
            self.nChatPicXid = Profile(player).nChatPicXid;
            self.pIntro = Profile(player).pIntro;
            self.HeroLimit = _GAMEDATA_<_GAMEVAL_>.GetData(_GAMEVAL_.HeroLimitId) == null ? 0 : _GAMEDATA_<_GAMEVAL_>.GetData(_GAMEVAL_.HeroLimitId).Val1;
            self.ItemLimit = _GAMEDATA_<_GAMEVAL_>.GetData(_GAMEVAL_.ItemLimitId) == null ? 0 : _GAMEDATA_<_GAMEVAL_>.GetData(_GAMEVAL_.ItemLimitId).Val1;
            self.lLoginTime = DateTime.Now.Ticks;
            self.lTutorFlag = player.TutorFlag;
            self.iReleaseActivityChapter = ReleaseChapter(player);
            return self;
        }

        void SendLoginData(Connection c, Player player)
        {
            Send(c, MakeGovernment(player));
            SendActivityPurchases(c, player);

            M2C_UpdateHeros heroes = new M2C_UpdateHeros();
            heroes.dbHeroDatas = player.Heroes.ToArray();
            Send(c, heroes);

            M2C_Equips equips = new M2C_Equips();
            equips.equips = player.Equips.ToArray();
            Send(c, equips);

            M2C_Items items = new M2C_Items();
            items.items = player.Items.ToArray();
            Send(c, items);

            Send(c, MakeFriendData(player));

            M2C_UpdateTownData town = new M2C_UpdateTownData();
            town.dbTownData.lTownUID = player.LoginId;
            town.dbTownData.lAccountID = player.LoginId;
            Send(c, town);

            Send(c, new M2C_UpdateExploreData { ExploreDataS = player.Rows<DB_EXPLORE_DATA>("explores").ToArray() });
            Send(c, new M2C_UpdateEventBook { EventBookData = player.Rows<DB_EVENTBOOK_DATA>("eventBook").ToArray() });

            Send(c, MakeTechData(player));

            M2C_GetActivity activity = new M2C_GetActivity();
            activity.now = DateTime.Now.Ticks;
            activity.activityData = ModeActivities().Concat(ShopActivities()).Concat(BossEventActivities()).ToArray();
            Send(c, activity);

            Send(c, MakeGuildData(player));
            Send(c, MakeDialogData(player));
            SendMaps(c, player);
        }

        #endregion
    }
}
