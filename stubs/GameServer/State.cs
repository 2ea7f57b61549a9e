// Stand-in for the game's server: its in-memory state (accounts, players, items, levels, tasks,
// friends, push messages, scores). Nothing is kept between runs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace XHeroServer
{
    public class ServerItem
    {
        public int Id;
        public int TypeId;
        public int Experience;
        public int EquipPos;
        public int ItemNum = 1;

        public Dictionary<string, object> ToJson()
        {
            return new Dictionary<string, object> { { "id", Id }, { "typeid", TypeId }, { "experience", Experience }, { "equippos", EquipPos }, { "itemNum", ItemNum } };
        }
    }

    public class ServerMessage
    {
        public int Id;
        public int Type;
        public ServerPlayer Sender;
        public string Title = string.Empty;
        public string Msg = string.Empty;
        public int Json;
        /// <summary>What claiming it gives: strength or money.</summary>
        public int Amount;
    }

    public class TaskRecord
    {
        public int IsFinish;
        public int IsObtain;
        public List<Dictionary<string, object>> TaskData = new List<Dictionary<string, object>>();
    }

    public class ServerPlayer
    {
        public const int MaxStrength = 100;

        public int Id;
        public string Account = string.Empty;
        public string Password = string.Empty;
        public string NickName = string.Empty;
        public int LoginType;
        public string Session = string.Empty;
        public int Money = 2000;
        public int Gem = 100;
        public int DepositGem;
        public int Sunrex = 200;
        public int Strength = 50;
        public int VipExpiration;
        public int HighScore;
        public int SignTotal;
        public int SignContinue;
        public string LastSignDate = string.Empty;
        public int ReceiveGift;
        public bool NewbieItemsGiven;
        public int NextItemId = 1;
        public readonly Dictionary<int, ServerItem> Items = new Dictionary<int, ServerItem>();
        public readonly Dictionary<int, int[]> Levels = new Dictionary<int, int[]>();
        public readonly Dictionary<int, TaskRecord> Tasks = new Dictionary<int, TaskRecord>();
        public readonly List<ServerPlayer> Friends = new List<ServerPlayer>();
        public readonly List<ServerMessage> Messages = new List<ServerMessage>();
        public readonly Dictionary<string, string> Prefs = new Dictionary<string, string>();
        public readonly Dictionary<int, int> BaoXiang = new Dictionary<int, int>();
        public readonly Dictionary<int, int> Trades = new Dictionary<int, int>();

        /// <summary>
        /// A new player owns every hero and ballista item, the first of each unlocked (level 1)
        /// and equipped (hero in slot 1, ballista in slot 2), the others at level 0; and the main
        /// tower, IB01 at level 1, whose level the ballista upgrades raise.
        /// </summary>
        public ServerPlayer()
        {
            string[] heroes = { "IA01", "IA02", "IA03" };
            string[] ballistas = { "ID01", "ID02", "ID03", "ID04", "ID05" };
            for (int i = 0; i < heroes.Length; i++)
                AddItem(GameServer.Id(heroes[i]), i == 0 ? 1 : 0, i == 0 ? 1 : 0, 1);
            for (int i = 0; i < ballistas.Length; i++)
                AddItem(GameServer.Id(ballistas[i]), i == 0 ? 1 : 0, i == 0 ? 2 : 0, 1);
            AddItem(GameServer.Id("IB01"), 1, 0, 1);
        }

        /// <summary>A material (an "IB" id) stacks on the item of its type; anything else is a new item.</summary>
        public ServerItem AddItem(int typeId, int experience, int equipPos, int num)
        {
            bool material = GameServer.IdStr(typeId).StartsWith("IB");
            ServerItem item = material ? Items.Values.FirstOrDefault(i => i.TypeId == typeId) : null;
            if (item != null)
            {
                item.ItemNum += num;
                return item;
            }
            item = new ServerItem { Id = NextItemId++, TypeId = typeId, Experience = experience, EquipPos = equipPos, ItemNum = num };
            Items[item.Id] = item;
            return item;
        }

        public int[] Level(int levelId)
        {
            int[] level;
            if (!Levels.TryGetValue(levelId, out level))
            {
                level = new int[3];
                Levels[levelId] = level;
            }
            return level;
        }

        public Dictionary<string, object> FriendInfo()
        {
            ServerItem hero = Items.Values.FirstOrDefault(i => i.EquipPos == 1);
            ServerItem wall = Items.Values.FirstOrDefault(i => i.EquipPos == 2);
            return new Dictionary<string, object>
            {
                { "id", Id }, { "nickName", NickName }, { "attackNum", 0 }, { "vipExpiration", VipExpiration },
                { "heroTypeid", hero == null ? 0 : hero.TypeId }, { "heroExp", hero == null ? 0 : hero.Experience },
                { "heroAssistTypeid", 0 }, { "heroAssistExp", 0 },
                { "wallTypeid", wall == null ? 0 : wall.TypeId }, { "wallExp", wall == null ? 0 : wall.Experience },
            };
        }
    }
}
