// Stand-in for the game's server: HTTP on 127.0.0.1. GET /xhero/ answers that it is the xhero
// service; GET /xhero/data/<path> serves the update data from a folder; POST /xhero/<path>.php reads
// the PostStream body (key "json", the request) and answers a PostStream of the error ack and,
// on success, the reply, each computed from the request and the in-memory state.
// Activation-code login is always refused; DepositGem and BuyVIP answer unpaid unless a test sets Paid.
// Usage: dotnet run --project stubs/GameServer -- --port PORT [--data DIR]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LitJson;

namespace XHeroServer
{
    public class GameServer : IDisposable
    {
        public const int ClientVersion = 20150303;
        /// <summary>World rank rows per page, as the client counts them.</summary>
        const int PageSize = 20;

        readonly HttpListener m_listener = new HttpListener();
        readonly object m_lock = new object();
        readonly Dictionary<string, Func<ServerPlayer, JsonData, object>> m_handlers = new Dictionary<string, Func<ServerPlayer, JsonData, object>>();
        readonly List<ServerPlayer> m_players = new List<ServerPlayer>();
        readonly Dictionary<string, ServerPlayer> m_sessions = new Dictionary<string, ServerPlayer>();
        readonly HashSet<string> m_replacedSessions = new HashSet<string>();
        int m_nextMessageId = 1;

        public int Port { get; private set; }
        /// <summary>The folder GET /xhero/data/ serves (the update server's files); none when null.</summary>
        public string DataRoot;
        /// <summary>Whether payment goes through. Only a test's own call sets it; runs answer unpaid.</summary>
        public bool Paid;

        public static int Id(string id)
        {
            int value = 0;
            foreach (char c in id)
                value = (value << 8) | c;
            return value;
        }

        public static string IdStr(int id)
        {
            return new string(new[] { (char)((id >> 24) & 0xff), (char)((id >> 16) & 0xff), (char)((id >> 8) & 0xff), (char)(id & 0xff) });
        }

        static int Now
        {
            get { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
        }

        public static int Main(string[] args)
        {
            int port = 8912;
            string data = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port")
                    port = int.Parse(args[i + 1]);
                else if (args[i] == "--data")
                    data = args[i + 1];
            }
            using (GameServer server = Start(port, data))
            {
                Console.WriteLine("xhero server on 127.0.0.1:" + server.Port);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }

        /// <summary>Listens on 127.0.0.1:port (a free port when port is 0).</summary>
        public static GameServer Start(int port, string dataRoot)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            GameServer server = new GameServer { Port = port, DataRoot = dataRoot };
            server.m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.m_listener.Start();
            server.Register();
            new Thread(server.Serve) { IsBackground = true }.Start();
            return server;
        }

        public void Dispose()
        {
            m_listener.Close();
        }

        void Serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = m_listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("server: " + e);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            byte[] body;
            if (context.Request.HttpMethod == "GET")
            {
                body = Get(path);
                if (body == null)
                {
                    context.Response.StatusCode = 404;
                    return;
                }
            }
            else
            {
                byte[] request;
                using (MemoryStream ms = new MemoryStream())
                {
                    context.Request.InputStream.CopyTo(ms);
                    request = ms.ToArray();
                }
                body = Post(path.StartsWith("/xhero/") ? path.Substring(7) : path, request);
                if (body == null)
                {
                    context.Response.StatusCode = 404;
                    return;
                }
            }
            context.Response.ContentType = "application/octet-stream";
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        byte[] Get(string path)
        {
            if (path == "/xhero/" || path == "/xhero")
                return Encoding.UTF8.GetBytes("xhero");
            if (DataRoot == null || !path.StartsWith("/xhero/data/"))
                return null;
            string file = Path.GetFullPath(Path.Combine(DataRoot, Uri.UnescapeDataString(path.Substring(12))));
            if (!file.StartsWith(Path.GetFullPath(DataRoot)) || !File.Exists(file))
                return null;
            return File.ReadAllBytes(file);
        }

        /// <summary>The reply frame for a posted request; null for a path nothing answers.</summary>
        public byte[] Post(string path, byte[] request)
        {
            Func<ServerPlayer, JsonData, object> handler;
            if (!m_handlers.TryGetValue(path, out handler))
                return null;
            PostStream read = new PostStream();
            read.BeginRead(true, request);
            string key = string.Empty, json = string.Empty;
            read.ReadString(ref key);
            read.ReadString(ref json);
            JsonData req = JsonMapper.ToObject(json);

            object reply;
            lock (m_lock)
            {
                ServerPlayer player = null;
                string session = Str(req, "sessionid");
                if (session.Length > 0 && !m_sessions.TryGetValue(session, out player))
                    reply = new Fail(m_replacedSessions.Contains(session) ? 57 : 17, m_replacedSessions.Contains(session) ? "你的账号在别处登陆" : "用户未登陆");
                else
                    reply = handler(player, req);
            }

            PostStream write = new PostStream();
            write.BeginWrite(true);
            Fail fail = reply as Fail;
            write.WriteString(JsonMapper.ToJson(new Dictionary<string, object> { { "error", fail == null ? 0 : fail.Error }, { "msg", fail == null ? string.Empty : fail.Msg } }));
            if (fail == null && reply != null)
                write.WriteString(JsonMapper.ToJson(reply));
            write.EndWrite();
            return write.BYTES;
        }

        class Fail
        {
            public readonly int Error;
            public readonly string Msg;

            public Fail(int error, string msg)
            {
                Error = error;
                Msg = msg;
            }
        }

        static string Str(JsonData d, string key)
        {
            return d.ContainsKey(key) && d[key] != null ? d[key].ToString() : string.Empty;
        }

        static int Int(JsonData d, string key)
        {
            if (!d.ContainsKey(key) || d[key] == null)
                return 0;
            JsonData v = d[key];
            return v.IsInt ? (int)v : v.IsLong ? (int)(long)v : v.IsDouble ? (int)(double)v : int.Parse(v.ToString());
        }

        static IEnumerable<JsonData> List(JsonData d, string key)
        {
            if (!d.ContainsKey(key) || d[key] == null || !d[key].IsArray)
                yield break;
            for (int i = 0; i < d[key].Count; i++)
                yield return d[key][i];
        }

        static Dictionary<string, object> Obj(params object[] kv)
        {
            Dictionary<string, object> d = new Dictionary<string, object>();
            for (int i = 0; i < kv.Length; i += 2)
                d[(string)kv[i]] = kv[i + 1];
            return d;
        }

        void On(string path, Func<ServerPlayer, JsonData, object> handler)
        {
            m_handlers[path] = (p, req) => p == null && Str(req, "sessionid").Length == 0 && NeedsSession(path) ? new Fail(17, "用户未登陆") : handler(p, req);
        }

        static bool NeedsSession(string path)
        {
            return path != "Account.php" && path != "Login.php" && !path.StartsWith("PlatformLogin/");
        }

        string NewSession(ServerPlayer player)
        {
            if (player.Session.Length > 0)
            {
                m_sessions.Remove(player.Session);
                m_replacedSessions.Add(player.Session);
            }
            player.Session = Guid.NewGuid().ToString("N");
            m_sessions[player.Session] = player;
            return player.Session;
        }

        ServerPlayer NewPlayer(string account, string password, string nickName, int loginType)
        {
            ServerPlayer player = new ServerPlayer { Id = 10000 + m_players.Count + 1, Account = account, Password = password, NickName = nickName, LoginType = loginType };
            m_players.Add(player);
            return player;
        }

        ServerPlayer AutoAccount(string account, int loginType)
        {
            ServerPlayer player = m_players.FirstOrDefault(p => p.Account == account);
            return player ?? NewPlayer(account, string.Empty, string.Empty, loginType);
        }

        void Push(ServerPlayer to, ServerPlayer from, int type, string title, string msg, int amount)
        {
            to.Messages.Add(new ServerMessage { Id = m_nextMessageId++, Type = type, Sender = from, Title = title, Msg = msg, Amount = amount });
        }

        /// <summary>A friend gives strength (type 1) or money (type 10): the receiver finds it among its pushed messages.</summary>
        public void Give(int fromPlayerId, int toPlayerId, int type, int amount)
        {
            lock (m_lock)
            {
                ServerPlayer from = m_players.First(p => p.Id == fromPlayerId);
                ServerPlayer to = m_players.First(p => p.Id == toPlayerId);
                Push(to, from, type, type == 1 ? "好友赠送体力" : "好友赠送金币", from.NickName, amount);
            }
        }

        /// <summary>
        /// The rank's reset: every ranked player (a score above 0) gets the reward, told by a pushed
        /// message with its place; the scores start again from 0.
        /// </summary>
        public void ResetRank(int gem, int money, int sunrex)
        {
            lock (m_lock)
            {
                List<ServerPlayer> ranked = m_players.Where(o => o.HighScore > 0).OrderByDescending(o => o.HighScore).ToList();
                for (int i = 0; i < ranked.Count; i++)
                {
                    ServerPlayer p = ranked[i];
                    p.Gem += gem;
                    p.Money += money;
                    p.Sunrex += sunrex;
                    p.HighScore = 0;
                    PushJson(p, 13, "排行榜奖励", Obj("gem", p.Gem, "money", p.Money, "sunrex", p.Sunrex, "rankID", i + 1, "rankTime", Now,
                        "AddGem", gem, "AddMoney", money, "AddSunrex", sunrex));
                }
            }
        }

        /// <summary>A mail from the game's staff that carries gems.</summary>
        public void Mail(int toPlayerId, int gem)
        {
            lock (m_lock)
            {
                ServerPlayer p = m_players.First(o => o.Id == toPlayerId);
                p.Gem += gem;
                PushJson(p, 14, "邮件", Obj("gem", p.Gem, "AddGem", gem));
            }
        }

        void PushJson(ServerPlayer to, int type, string title, Dictionary<string, object> data)
        {
            to.Messages.Add(new ServerMessage { Id = m_nextMessageId++, Type = type, Title = title, Msg = JsonMapper.ToJson(data), Json = 1 });
        }

        static object Pay(ServerPlayer p, int money, int sunrex, int gem)
        {
            if (p.Money < money)
                return new Fail(23, "金币不足");
            if (p.Sunrex < sunrex)
                return new Fail(25, "精元不足");
            if (p.Gem < gem)
                return new Fail(24, "钻石不足");
            p.Money -= money;
            p.Sunrex -= sunrex;
            p.Gem -= gem;
            return null;
        }

        static List<object> AddRewards(ServerPlayer p, JsonData req)
        {
            List<object> items = new List<object>();
            foreach (JsonData item in List(req, "items"))
                items.Add(p.AddItem(Int(item, "typeid"), Int(item, "experience"), 0, Math.Max(1, Int(item, "itemNum"))).ToJson());
            return items;
        }

        void Register()
        {
            On("Account.php", (p, req) =>
            {
                if (m_players.Any(o => o.Account == Str(req, "username")))
                    return new Fail(5, "用户名已被注册");
                if (m_players.Any(o => o.NickName == Str(req, "nickName")))
                    return new Fail(11, "该昵称已经被使用过了");
                NewPlayer(Str(req, "username"), Str(req, "password"), Str(req, "nickName"), 1);
                return null;
            });
            On("Login.php", (p, req) =>
            {
                if (Int(req, "jhm") == 1)
                    return new Fail(16, "激活码错误");
                ServerPlayer player = m_players.FirstOrDefault(o => o.Account == Str(req, "username") && o.LoginType == 1);
                if (player == null || player.Password != Str(req, "password"))
                    return new Fail(14, "登陆失败");
                return Obj("sessionid", NewSession(player), "version", ClientVersion, "loginType", player.LoginType);
            });
            On("PlatformLogin/VisitorLogin.php", (p, req) =>
            {
                ServerPlayer player = AutoAccount("visitor:" + Str(req, "uuid"), 0);
                return Obj("sessionid", NewSession(player), "version", ClientVersion, "loginType", 0, "allowLogin", 1);
            });
            On("PlatformLogin/DHAccountLogin.php", (p, req) =>
            {
                ServerPlayer player = AutoAccount("dh:" + Str(req, "userid"), 2);
                return Obj("sessionid", NewSession(player), "version", ClientVersion, "loginType", 2, "allowLogin", 1);
            });
            On("Logout.php", (p, req) =>
            {
                m_sessions.Remove(p.Session);
                p.Session = string.Empty;
                return null;
            });
            On("EnterGame.php", EnterGame);
            On("RenameNickName.php", (p, req) =>
            {
                string nick = Str(req, "nickname");
                if (m_players.Any(o => o != p && o.NickName == nick))
                    return new Fail(11, "该昵称已经被使用过了");
                p.NickName = nick;
                return Obj("nickname", nick);
            });
            On("Signin.php", (p, req) =>
            {
                string today = DateTime.Now.ToString("yyyy-MM-dd");
                if (p.LastSignDate == today)
                    return new Fail(20, "已经签到过了");
                p.SignContinue = p.LastSignDate == DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") ? p.SignContinue + 1 : 1;
                p.SignTotal++;
                p.LastSignDate = today;
                p.Money += Int(req, "money");
                p.Gem += Int(req, "gem");
                return Obj("sign_continue_count", p.SignContinue, "sign_total_count", p.SignTotal, "money", p.Money, "gem", p.Gem, "items", AddRewards(p, req));
            });
            On("GMCmd/GMBuyItem.php", (p, req) =>
            {
                object fail = Pay(p, Int(req, "needMoney"), 0, 0);
                if (fail != null)
                    return fail;
                return Obj("item", p.AddItem(Int(req, "typeid"), Int(req, "experience"), 0, 1).ToJson(), "curmoney", p.Money);
            });
            On("GMCmd/GMClearItem.php", (p, req) =>
            {
                p.Items.Clear();
                return null;
            });
            On("GMCmd/GMAddMoney.php", (p, req) => { p.Money += Int(req, "addMoney"); return Obj("addMoney", Int(req, "addMoney"), "totalMoney", p.Money); });
            On("GMCmd/GMAddSunrex.php", (p, req) => { p.Sunrex += Int(req, "addSunrex"); return Obj("addSunrex", Int(req, "addSunrex"), "totalSunrex", p.Sunrex); });
            On("GMCmd/GMAddStrength.php", (p, req) => { p.Strength += Int(req, "addStrength"); return Obj("addStrength", Int(req, "addStrength"), "totalStrength", p.Strength); });
            On("GMCmd/DepositGem.php", (p, req) =>
            {
                if (!Paid)
                    return new Fail(34, "未支付");
                p.DepositGem += Int(req, "depositGem");
                p.Gem += Int(req, "depositGem");
                return Obj("depositGem", p.DepositGem, "curGem", p.Gem);
            });
            On("GMCmd/BuyVIP.php", (p, req) =>
            {
                if (!Paid)
                    return new Fail(34, "未支付");
                object fail = Pay(p, 0, 0, Int(req, "consumeGem"));
                if (fail != null)
                    return fail;
                p.VipExpiration = Math.Max(p.VipExpiration, Now) + 30 * 24 * 3600;
                return Obj("gem", p.Gem, "vipExpiration", p.VipExpiration, "serverTime", Now);
            });
            On("UploadScore.php", (p, req) =>
            {
                int score = Int(req, "score");
                p.HighScore = Math.Max(p.HighScore, score);
                List<ServerPlayer> above = m_players.Where(o => o.HighScore > score).ToList();
                int lastScore = above.Count == 0 ? 0 : above.Min(o => o.HighScore);
                return Obj("highScore", p.HighScore, "curScore", score, "rank", above.Count + 1, "rankLastScore", lastScore);
            });
            On("WorldRank.php", (p, req) =>
            {
                List<ServerPlayer> ranked = m_players.Where(o => o.HighScore > 0).OrderByDescending(o => o.HighScore).ToList();
                int page = Int(req, "page");
                List<object> scores = new List<object>();
                foreach (ServerPlayer o in ranked.Skip(page * PageSize).Take(PageSize))
                {
                    ServerItem hero = o.Items.Values.FirstOrDefault(i => i.EquipPos == 1);
                    scores.Add(Obj("score", o.HighScore, "nickName", o.NickName, "heroTypeid", hero == null ? 0 : hero.TypeId, "heroExp", hero == null ? 0 : hero.Experience));
                }
                return Obj("scores", scores, "page", page, "rolerank", ranked.IndexOf(p) + 1);
            });
            On("Item/ItemUpGrade.php", (p, req) =>
            {
                ServerItem item;
                if (!p.Items.TryGetValue(Int(req, "itemID"), out item))
                    return new Fail(50, "没有该物品");
                object fail = Pay(p, Int(req, "costGold"), Int(req, "costSunrex"), Int(req, "costGem"));
                if (fail != null)
                    return fail;
                item.Experience += Int(req, "addLevel");
                return Obj("item", item.ToJson(), "money", p.Money, "sunrex", p.Sunrex, "gem", p.Gem);
            });
            On("Item/ConsumeItem.php", (p, req) =>
            {
                ServerItem item;
                if (!p.Items.TryGetValue(Int(req, "itemid"), out item))
                    return new Fail(49, "扣除物品失败");
                item.ItemNum--;
                if (item.ItemNum <= 0)
                    p.Items.Remove(item.Id);
                return Obj("itemid", item.Id, "itemNum", Math.Max(0, item.ItemNum));
            });
            On("Item/WearItem.php", (p, req) =>
            {
                ServerItem item;
                if (!p.Items.TryGetValue(Int(req, "id"), out item))
                    return new Fail(50, "没有该物品");
                int pos = Int(req, "equippos");
                foreach (ServerItem other in p.Items.Values.Where(i => i.EquipPos == pos))
                    other.EquipPos = 0;
                item.EquipPos = pos;
                return Obj("id", item.Id, "equippos", pos);
            });
            On("Friend/AddFriend.php", (p, req) =>
            {
                ServerPlayer friend = m_players.FirstOrDefault(o => o.Id == Int(req, "friendid") || (Str(req, "nickName").Length > 0 && o.NickName == Str(req, "nickName")));
                if (friend == null)
                    return new Fail(45, "添加好友失败");
                if (friend == p)
                    return new Fail(56, "不能添加自己为好友");
                if (p.Friends.Contains(friend))
                    return new Fail(22, "该玩家已经是你的好友了");
                p.Friends.Add(friend);
                friend.Friends.Add(p);
                Push(friend, p, 12, "好友添加", p.NickName, 0);
                return Obj("giveStrength", 0, "combine", 0, "friendInfo", friend.FriendInfo());
            });
            On("Friend/DeleteFriend.php", (p, req) =>
            {
                ServerPlayer friend = p.Friends.FirstOrDefault(o => o.Id == Int(req, "friendid"));
                if (friend == null)
                    return new Fail(46, "删除好友失败");
                p.Friends.Remove(friend);
                friend.Friends.Remove(p);
                return Obj("friendid", friend.Id);
            });
            On("Friend/QueryPlayerList.php", (p, req) => null);
            On("Friend/QueryPlayerByName.php", (p, req) => m_players.Any(o => o.NickName == Str(req, "nickName")) ? null : new Fail(15, "用户名无效"));
            On("Friend/QueryFriendInfoEx.php", (p, req) => Obj("friends", p.Friends.Select(f => (object)f.FriendInfo()).ToList()));
            On("PushMsgFetch.php", (p, req) =>
            {
                int last = Int(req, "lastMsgID");
                List<object> messages = new List<object>();
                foreach (ServerMessage m in p.Messages.Where(m => m.Id > last))
                {
                    messages.Add(Obj("id", m.Id, "recvuserid", p.Id, "sendericon", 0, "senduserid", m.Sender == null ? 0 : m.Sender.Id, "sendexp", 0,
                        "type", m.Type, "selfstrength", p.Strength, "serverTime", Now, "title", m.Title,
                        "sendNickname", m.Sender == null ? string.Empty : m.Sender.NickName, "msg", m.Msg,
                        "msg_time", DateTime.Now.ToString("yyyy-MM-dd HH:mm"), "json", m.Json));
                }
                // Messages that carry their change (json) are applied on fetch, not claimed: they go once.
                p.Messages.RemoveAll(m => m.Json == 1 && m.Id > last);
                return Obj("messages", messages);
            });
            On("PushMsg/ReceiveFriendGiveStrength.php", (p, req) =>
            {
                ServerMessage m = p.Messages.FirstOrDefault(o => o.Id == Int(req, "msgid") && o.Type == 1);
                if (m == null)
                    return new Fail(40, "获取消息数据失败");
                if (p.Strength + m.Amount > ServerPlayer.MaxStrength)
                    return new Fail(31, "你的体力已经达到最大上限了，不能再接受了");
                p.Messages.Remove(m);
                p.Strength += m.Amount;
                return Obj("addStrength", m.Amount, "curStrength", p.Strength);
            });
            On("PushMsg/ReceiveHeitiGiveMoney.php", (p, req) =>
            {
                ServerMessage m = p.Messages.FirstOrDefault(o => o.Id == Int(req, "msgid") && o.Type == 10);
                if (m == null)
                    return new Fail(40, "获取消息数据失败");
                p.Messages.Remove(m);
                p.Money += m.Amount;
                return Obj("addMoney", m.Amount, "curMoney", p.Money);
            });
            On("PushMsg/ReceiveBeAddFriendNotify.php", (p, req) =>
            {
                return p.Messages.RemoveAll(o => o.Id == Int(req, "msgid") && o.Type == 12) > 0 ? null : new Fail(40, "获取消息数据失败");
            });
            On("Level/EnterLevel.php", (p, req) =>
            {
                int mapId = Int(req, "mapID");
                int[] level = p.Level(mapId);
                if (Int(req, "passLevel") == 1)
                {
                    level[1] = 1;
                    level[2] = 7;
                }
                else
                {
                    if (Int(req, "maxEnterCount") > 0 && level[0] >= Int(req, "maxEnterCount"))
                        return new Fail(28, "今天你进入该关卡次数已用完,不能再进入了");
                    if (p.Strength < Int(req, "costStrength"))
                        return new Fail(33, "体力不足，不能进入关卡");
                    p.Strength -= Int(req, "costStrength");
                    level[0]++;
                }
                return Obj("strength", p.Strength, "level", Obj("levelID", mapId, "count", level[0], "finishLevel", level[1], "maxstar", level[2]));
            });
            On("Level/EnterZen.php", (p, req) => Obj("mapID", Int(req, "mapID"), "strength", p.Strength));
            On("Level/SettlementAwards.php", (p, req) =>
            {
                int[] level = p.Level(Int(req, "levelID"));
                level[1] |= Int(req, "finishLevel");
                level[2] |= Int(req, "star");
                p.Money += Int(req, "money");
                p.Sunrex += Int(req, "sunrex");
                return Obj("money", p.Money, "experience", Int(req, "experience"), "levelID", Int(req, "levelID"), "maxstar", level[2],
                    "sunrex", p.Sunrex, "finishLevel", level[1], "items", AddRewards(p, req));
            });
            On("Task/SaveTaskProgress.php", (p, req) =>
            {
                TaskRecord task = new TaskRecord { IsFinish = Int(req, "isfinish"), IsObtain = Int(req, "isobtain") };
                foreach (JsonData kv in List(req, "taskdata"))
                    task.TaskData.Add(Obj("Key", Str(kv, "Key"), "Value", Str(kv, "Value")));
                p.Tasks[Int(req, "taskid")] = task;
                return Obj("taskid", Int(req, "taskid"), "isfinish", task.IsFinish, "isobtain", task.IsObtain, "taskdata", task.TaskData);
            });
            On("Task/RefreshTask.php", (p, req) =>
            {
                object fail = Pay(p, Int(req, "useMoney"), 0, 0);
                return fail ?? Obj("useMoney", Int(req, "useMoney"), "totalMoney", p.Money);
            });
            On("Task/TaskAward.php", (p, req) =>
            {
                TaskRecord task;
                if (!p.Tasks.TryGetValue(Int(req, "taskid"), out task) || task.IsFinish != 1)
                    return new Fail(42, "奖励物品失败");
                if (task.IsObtain == 1)
                    return new Fail(52, "已经领取过该任务的奖励");
                task.IsObtain = 1;
                p.Money += Int(req, "money");
                p.Gem += Int(req, "gem");
                p.Sunrex += Int(req, "sunrex");
                return Obj("taskid", Int(req, "taskid"), "money", p.Money, "gem", p.Gem, "sunrex", p.Sunrex, "isfinish", task.IsFinish,
                    "isobtain", task.IsObtain, "items", AddRewards(p, req));
            });
            On("VIP/ReceiveGift.php", (p, req) =>
            {
                if (p.VipExpiration <= Now)
                    return new Fail(41, "获取vip数据失败");
                if (p.ReceiveGift == 1)
                    return new Fail(52, "已经领取过该任务的奖励");
                p.ReceiveGift = 1;
                p.Money += Int(req, "money");
                p.Gem += Int(req, "gem");
                return Obj("money", p.Money, "gem", p.Gem, "items", AddRewards(p, req));
            });
            On("Relive.php", (p, req) =>
            {
                object fail = Pay(p, 0, 0, Int(req, "consumeGem"));
                return fail ?? Obj("gem", p.Gem);
            });
            On("Shop/BuyMoney.php", (p, req) => Buy(p, req, "addMoney", "money"));
            On("Shop/BuySunrex.php", (p, req) => Buy(p, req, "addSunrex", "sunrex"));
            On("Shop/BuyStrength.php", (p, req) => Buy(p, req, "addStrength", "strength"));
            On("Shop/BuyBaoXiang.php", (p, req) =>
            {
                object fail = Pay(p, 0, 0, Int(req, "needGem"));
                if (fail != null)
                    return fail;
                int box = Int(req, "baoXiangTypeID");
                int count;
                p.BaoXiang.TryGetValue(box, out count);
                p.BaoXiang[box] = count + 1;
                ServerItem item = p.AddItem(Int(req, "typeid"), Int(req, "experience"), 0, 1);
                return Obj("gem", p.Gem, "baoxiang", Obj("baoXiangTypeID", box, "baoXiangBuyCount", count + 1), "item", item.ToJson());
            });
            On("SavePlayerPrefs.php", (p, req) =>
            {
                p.Prefs[Str(req, "playerPref_key")] = Str(req, "playerPref_value");
                return Obj("playerPref_key", Str(req, "playerPref_key"), "playerPref_value", Str(req, "playerPref_value"));
            });
            On("NewbieGuide/NewbieGiveItem.php", (p, req) =>
            {
                if (p.NewbieItemsGiven)
                    return new Fail(55, "已经送过物品了");
                p.NewbieItemsGiven = true;
                return Obj("items", AddRewards(p, req));
            });
        }

        /// <summary>Goods for gems, counted per goods type; maxNumber above 0 caps the count.</summary>
        static object Buy(ServerPlayer p, JsonData req, string addKey, string what)
        {
            int typeId = Int(req, "typeid");
            int count;
            p.Trades.TryGetValue(typeId, out count);
            if (Int(req, "maxNumber") > 0 && count >= Int(req, "maxNumber"))
                return new Fail(53, "超出最大购买次数");
            object fail = Pay(p, 0, 0, Int(req, "needGem"));
            if (fail != null)
                return fail;
            p.Trades[typeId] = count + 1;
            int add = Int(req, addKey);
            int total = what == "money" ? (p.Money += add) : what == "sunrex" ? (p.Sunrex += add) : (p.Strength += add);
            return Obj(what, total, "gem", p.Gem, "typeid", typeId, "number", count + 1);
        }

        object EnterGame(ServerPlayer p, JsonData req)
        {
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            Dictionary<string, object> baseInfo = Obj("id", p.Id, "accountName", p.Account, "email", string.Empty, "nickName", p.NickName, "icon", 0,
                "money", p.Money, "gem", p.Gem, "depositGem", p.DepositGem, "vipExpiration", p.VipExpiration, "serverTime", Now,
                "receiveGift", p.ReceiveGift, "strength", p.Strength, "sign", p.LastSignDate == today ? 1 : 0, "signinContinueCount", p.SignContinue,
                "signinTotalCount", p.SignTotal, "highScore", p.HighScore, "sessionid", p.Session, "attackNum", 0, "freeBigSkillUseTimes", 0,
                "firstlogin", p.Prefs.Count == 0 ? 1 : 0, "openGM", 1, "sunrex", p.Sunrex);
            return Obj("selfBaseInfo", baseInfo,
                "items", p.Items.Values.Select(i => (object)i.ToJson()).ToList(),
                "friends", p.Friends.Select(f => (object)Obj("friendInfo", f.FriendInfo(), "giveStrength", 0, "combine", 0)).ToList(),
                "levels", p.Levels.Select(kv => (object)Obj("levelID", kv.Key, "count", kv.Value[0], "finishLevel", kv.Value[1], "maxstar", kv.Value[2])).ToList(),
                "tasks", p.Tasks.Select(kv => (object)Obj("taskid", kv.Key, "isfinish", kv.Value.IsFinish, "isobtain", kv.Value.IsObtain, "taskdata", kv.Value.TaskData)).ToList(),
                "baoxiangs", p.BaoXiang.Select(kv => (object)Obj("baoXiangTypeID", kv.Key, "baoXiangBuyCount", kv.Value)).ToList(),
                "itemtrades", p.Trades.Select(kv => (object)Obj("itemTypeID", kv.Key, "itemTradeNumber", kv.Value)).ToList(),
                "playerPrefs", p.Prefs.Select(kv => (object)Obj("playerPref_key", kv.Key, "playerPref_value", kv.Value)).ToList());
        }
    }
}
