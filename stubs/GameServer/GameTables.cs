// Stand-in of the game's server: reads the game's own data tables (src/Resources/**/<name>.json) that its
// answers are computed from (cards, prices, contents, rewards, limits).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace Weldarix.Server
{
    internal sealed class GameTables
    {
        private readonly Dictionary<string, JsonObject> files = new Dictionary<string, JsonObject>(StringComparer.OrdinalIgnoreCase);

        public static GameTables Load()
        {
            var tables = new GameTables();
            string resources = Environment.GetEnvironmentVariable("GAME_RESOURCES");
            if (string.IsNullOrEmpty(resources) || !Directory.Exists(resources))
                resources = FindResources(AppContext.BaseDirectory) ?? FindResources(Directory.GetCurrentDirectory());
            if (resources == null)
                return tables;
            foreach (string path in Directory.GetFiles(resources, "*.json", SearchOption.AllDirectories))
            {
                try
                {
                    var root = JsonNode.Parse(File.ReadAllText(path)) as JsonObject;
                    if (root != null)
                        tables.files[Path.GetFileNameWithoutExtension(path)] = root;
                }
                catch (Exception)
                {
                }
            }
            return tables;
        }

        private static string FindResources(string start)
        {
            for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                string path = Path.Combine(dir.FullName, "src", "Resources");
                if (Directory.Exists(path))
                    return path;
            }
            return null;
        }

        /// <summary>The value of a top-level field of a table file, e.g. a config entry.</summary>
        public JsonNode Value(string file, string field)
        {
            JsonObject root;
            return files.TryGetValue(file, out root) ? root[field] : null;
        }

        public int Int(string file, string field, int fallback)
        {
            return Number(Value(file, field), fallback);
        }

        /// <summary>The rows of a table: a field holding an array, or an object holding one.</summary>
        public List<JsonObject> Rows(string file, string table)
        {
            JsonNode node = Value(file, table);
            if (node is JsonObject)
                node = ((JsonObject)node).Select(p => p.Value).FirstOrDefault(v => v is JsonArray);
            var array = node as JsonArray;
            return array == null ? new List<JsonObject>() : array.OfType<JsonObject>().ToList();
        }

        /// <summary>A reward of a table row, as {"type", "id", "amount"}.</summary>
        public static JsonObject Content(JsonObject row, string type, string id, string amount)
        {
            return PlayerState.Reward(Str(row, type), Str(row, id), Int(row, amount));
        }

        public int Config(string field)
        {
            return Int("gameConfig", field, 0);
        }

        public int[] ConfigArray(string field)
        {
            var array = Value("gameConfig", field) as JsonArray;
            return array == null ? new int[0] : array.Select(n => Number(n, 0)).ToArray();
        }

        public List<JsonObject> Price(string product)
        {
            return Rows("purchase", "非IAP计费点").Where(r => Str(r, "商品ID") == product).ToList();
        }

        public bool IsIap(string product)
        {
            return Rows("purchase", "IAP计费点").Any(r => Str(r, "商品ID") == product);
        }

        /// <summary>What a product gives (商品信息), or each day of a subscription (订阅类商品信息).</summary>
        public List<JsonObject> Contents(string product, bool subscription = false)
        {
            return Rows("purchase", subscription ? "订阅类商品信息" : "商品信息").Where(r => Str(r, "商品ID") == product)
                .Select(r => Content(r, "内容类型", "内容ID", "数量")).ToList();
        }

        public int SubscriptionDays(string product)
        {
            return Rows("purchase", "订阅类计费点").Where(r => Str(r, "商品ID") == product).Select(r => Int(r, "订阅时长")).FirstOrDefault();
        }

        /// <summary>Card ids that a content type deals: the player and enemy cards of its rarity.</summary>
        public List<string> CardPool(string contentType)
        {
            string[] rarities = contentType == "COMMON_CARD" ? new[] { "Common" } : contentType == "RARE_CARD" ? new[] { "Rare" }
                : contentType == "EPIC_CARD" ? new[] { "Epic" } : contentType == "RARE_OR_EPIC_CARD" ? new[] { "Rare", "Epic" } : null;
            return Rows("cards", "cards").Where(c => Str(c, "Side") != "Boss" && (rarities == null || rarities.Contains(Str(c, "Type"))))
                .Select(c => Str(c, "ID")).ToList();
        }

        /// <summary>Fragments to raise a card from its level, or -1 at its top level (the cards' upgradeCosts).</summary>
        public int CardUpgradeFrags(string cardId, int level)
        {
            string type = CardRarity(cardId);
            JsonObject cost = Rows("cards", "upgradeCosts").FirstOrDefault(c => Str(c, "type") == type && Int(c, "level") == level);
            var amounts = cost == null ? null : cost["cost"] as JsonArray;
            return amounts == null || amounts.Count == 0 ? -1 : Number(amounts[0], -1);
        }

        public string CardRarity(string cardId)
        {
            return Str(Card(cardId), "Type");
        }

        public string CardSlot(string cardId)
        {
            return Str(Card(cardId), "Slot");
        }

        private JsonObject Card(string cardId)
        {
            return Rows("cards", "cards").FirstOrDefault(c => Str(c, "ID") == cardId);
        }

        /// <summary>The main or daily tasks of the task table, as {"id", "type", "goal", "target", "preTask", "rewards", "daily"}.</summary>
        public List<JsonObject> Tasks(bool daily)
        {
            List<JsonObject> rewards = Rows("tasks", daily ? "每日任务奖励" : "主线任务奖励");
            return Rows("tasks", daily ? "每日任务" : "主线任务").Select(t => new JsonObject
            {
                ["id"] = Str(t, "任务ID"), ["type"] = Str(t, "任务类型"), ["goal"] = Int(t, "任务目标"), ["target"] = Str(t, "Target"),
                ["preTask"] = Str(t, "前置任务ID"), ["daily"] = daily ? "1" : "0",
                ["rewards"] = new JsonArray(rewards.Where(r => Str(r, "任务ID") == Str(t, "任务ID")).Select(r => (JsonNode)Content(r, "奖励类型", "奖励ID", "奖励数量")).ToArray()),
            }).ToList();
        }

        /// <summary>The bosses of the level table, in order.</summary>
        public List<string> Bosses()
        {
            return Rows("levels", "bosses").Select(b => Str(b, "BossId")).Where(id => id != "").Distinct().ToList();
        }

        /// <summary>Hearts to start a level: its row of the normal or hard table, counted over the regions' levels.</summary>
        public int LevelHearts(int difficulty, int region, int sub)
        {
            int index = Rows("levels", "regions").Take(region).Sum(r => Int(r, "关卡数")) + sub;
            List<JsonObject> levels = Rows("levels", difficulty == 0 ? "normal" : "hard");
            return index >= 0 && index < levels.Count ? Int(levels[index], "体力消耗") : -1;
        }

        /// <summary>The mission of every level: its row of the normal or hard table, placed by the regions' level counts.</summary>
        public JsonArray Missions()
        {
            var missions = new JsonArray();
            List<int> counts = Rows("levels", "regions").Select(r => Int(r, "关卡数")).ToList();
            for (int difficulty = 0; difficulty < 2; difficulty++)
            {
                List<JsonObject> levels = Rows("levels", difficulty == 0 ? "normal" : "hard");
                int index = 0;
                for (int region = 0; region < counts.Count; region++)
                {
                    for (int sub = 0; sub < counts[region] && index < levels.Count; sub++, index++)
                    {
                        missions.Add(new JsonObject
                        {
                            ["difficulty"] = difficulty, ["region"] = region, ["sub"] = sub, ["type"] = Str(levels[index], "类型"),
                            ["event"] = Str(levels[index], "事件"), ["targets"] = (levels[index]["目标"] ?? new JsonArray()).DeepClone(),
                        });
                    }
                }
            }
            return missions;
        }

        public int RegionLevelCount(int region)
        {
            return Int(Rows("levels", "regions").ElementAtOrDefault(region), "关卡数");
        }

        public List<JsonObject> StarRewards(int difficulty, int region, int stars)
        {
            return Rows("levels", "stars").Where(r => Str(r, "key") == difficulty + "_" + region + "_" + stars)
                .Select(r => Content(r, "类型", "id", "数量")).ToList();
        }

        public List<JsonObject> ChestRewards(int boxId)
        {
            return Rows("completeBoxes", "宝箱奖励").Where(r => Int(r, "宝箱ID") == boxId).Select(r => Content(r, "奖励类型", "奖励ID", "奖励数量")).ToList();
        }

        public List<string> DailyGiftIds()
        {
            return Rows("dailyGifts", "每日奖励_广告").Select(r => Str(r, "ID")).Distinct().ToList();
        }

        public List<JsonObject> DailyGift(string id)
        {
            return Rows("dailyGifts", "每日奖励_广告").Where(r => Str(r, "ID") == id).Select(r => Content(r, "奖励类型", "奖励ID", "奖励数量")).ToList();
        }

        public static string Str(JsonObject row, string field)
        {
            JsonNode node = row == null ? null : row[field];
            return node == null ? "" : node.ToString();
        }

        public static int Number(JsonNode node, int fallback)
        {
            if (node == null)
                return fallback;
            double value;
            return double.TryParse(node.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? (int)value : fallback;
        }

        public static int Int(JsonObject row, string field)
        {
            return Number(row == null ? null : row[field], 0);
        }
    }
}
