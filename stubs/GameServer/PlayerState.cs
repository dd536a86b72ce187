// Stand-in of the game's server: the one player's state it keeps in memory, and its "gameState" JSON.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Weldarix.Server
{
    public sealed class PlayerState
    {
        public const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

        public sealed class Card
        {
            public int Level = 1;
            public int Frags;
            public bool New = true;
        }

        public sealed class Boss
        {
            public int Level = 1;
            public int Frags;
        }

        public sealed class Mail
        {
            public int Id;
            public string Type;
            public string Title;
            public string Content;
            public JsonArray Rewards;
        }

        public int UserId = 1001;
        public string Name = "Player1001";
        public string Avatar = "";
        public int RenameCount;
        public string Secret = "";
        public string AccessToken = "";
        public string DeviceId = "";

        public Dictionary<string, int> Wallet = new Dictionary<string, int> { { "COINS", 2000 }, { "GEMS", 100 }, { "POINTS", 0 }, { "CHAMPIONSHIPS", 0 } };
        public int Hearts = 5;
        public Dictionary<string, int> Items = new Dictionary<string, int>();
        public Dictionary<string, Card> Cards = new Dictionary<string, Card>();
        public Dictionary<string, Boss> Bosses = new Dictionary<string, Boss>();
        public List<string> EquippedCards = new List<string>();
        public List<string> EquippedBossCards = new List<string>();
        public string EquippedBoss = "";
        public HashSet<string> CardsPlayed = new HashSet<string>();
        public Dictionary<string, int> MetaEvents = new Dictionary<string, int>();
        public int CurrentCharacter = 1;
        /// <summary>Level and grade of each hero the client has raised, by id.</summary>
        public Dictionary<int, int[]> Heroes = new Dictionary<int, int[]>();

        public int[] LastSucceedStage = { 0, 0, -1 };
        public int[] SelectedLevel = { 0, 0, 0 };
        public Dictionary<string, int> LevelStars = new Dictionary<string, int>();
        public HashSet<string> StarChests = new HashSet<string>();
        public long MissionChests;

        public int ArenaRank = 500;
        public int ArenaRefreshCount;
        public DateTime ArenaRefreshDate;
        public JsonArray ArenaRecords = new JsonArray();

        public DateTime MonthCardUntil;
        public string MonthCardProduct = "";
        public DateTime MonthCardClaimed;
        public int SigninCount;
        public DateTime SigninDate;

        public DateTime NextDailyGift;
        public int DailyGiftIndex;
        public string AdGiftId;
        public int LollyCount;
        public DateTime LollyTime = new DateTime(2000, 1, 1);
        public int CoinDeals, Gem1Deals, Gem2Deals;
        public DateTime CoinDealTime = new DateTime(2000, 1, 1), Gem1DealTime = new DateTime(2000, 1, 1), Gem2DealTime = new DateTime(2000, 1, 1);

        public HashSet<string> BoughtOffers = new HashSet<string>();
        public HashSet<string> UsedCdKeys = new HashSet<string>();
        public List<Mail> Mails = new List<Mail>
        {
            new Mail { Id = 1, Type = "Rests", Title = "Welcome", Content = "A gift for your first run.", Rewards = new JsonArray(Reward("GEMS", "", 20),
                Reward("CARDS", "106", 1), Reward("CARDS", "108", 1), Reward("CARDS", "110", 1)) },
            new Mail { Id = 2, Type = "Rank", Title = "Ladder reward", Content = "Your reward for last season's rank.", Rewards = new JsonArray(Reward("POINTS", "", 100), Reward("COINS", "", 300), Reward("BOSS_FRAGS", "boss_1", 10)) },
        };
        /// <summary>What the player has done, by task type (or "type:target"): all time, and today for the daily tasks.</summary>
        public Dictionary<string, int> Counters = new Dictionary<string, int>();
        public Dictionary<string, int> TodayCounters = new Dictionary<string, int>();
        public DateTime CountersDate;
        /// <summary>Progress the game reports itself (task/progress), by task id.</summary>
        public Dictionary<string, int> TaskProgress = new Dictionary<string, int>();
        /// <summary>Claimed tasks and achievements; daily task ids are kept with the day they were claimed.</summary>
        public HashSet<string> TasksClaimed = new HashSet<string>();

        /// <summary>Endless runs: region, score, time; the rankings are made from them.</summary>
        public List<Tuple<int, int, DateTime>> EndlessRuns = new List<Tuple<int, int, DateTime>>();
        /// <summary>Runs of the match in progress: match type, score, time; its ranking is made from them, its rewards paid when it ends.</summary>
        public List<Tuple<string, int, DateTime>> MatchRuns = new List<Tuple<string, int, DateTime>>();
        /// <summary>Matches entered (their tickets paid) and not yet played, by match type.</summary>
        public Dictionary<string, int> MatchEntries = new Dictionary<string, int>();
        /// <summary>The match in progress, or the next one during the break before it.</summary>
        public DateTime MatchBegin, MatchEnd;
        /// <summary>The region (1-based) of the run in progress, 0 when none.</summary>
        public int EndlessRegion;
        /// <summary>The run in progress is a match of this type, or a battle against this ladder player.</summary>
        public string MatchRun;
        public int PvpOpponent;
        public int LastRunCoins;
        public bool LastRunDoubled = true;

        /// <summary>
        /// The server's gift codes: code to its rewards; a code listed in SingleUseCdKeys can be used once by
        /// anyone, the others once by each player.
        /// </summary>
        public Dictionary<string, JsonArray> CdKeys = new Dictionary<string, JsonArray>
        {
            { "WELCOME", new JsonArray(Reward("GEMS", "", 50), Reward("COINS", "", 500)) },
            { "GIFT2024", new JsonArray(Reward("HEARTS", "", 5)) },
        };
        public HashSet<string> SingleUseCdKeys = new HashSet<string> { "GIFT2024" };

        /// <summary>
        /// The server's events with their date windows (from the start, until before the end); those open at the time of a
        /// reply are sent. Children's day (with its gem offers) around the first of June, the ad rewards all year.
        /// </summary>
        public Dictionary<string, Tuple<DateTime, DateTime>> Events = new Dictionary<string, Tuple<DateTime, DateTime>>
        {
            { "childrensDay", Tuple.Create(new DateTime(DateTime.Now.Year, 5, 25), new DateTime(DateTime.Now.Year, 6, 8)) },
            { "childrensDayGem", Tuple.Create(new DateTime(DateTime.Now.Year, 5, 25), new DateTime(DateTime.Now.Year, 6, 8)) },
            { "adReward", Tuple.Create(new DateTime(DateTime.Now.Year, 1, 1), new DateTime(DateTime.Now.Year + 1, 1, 1)) },
        };

        /// <summary>The game's current notice, shown from the main menu; empty for none.</summary>
        public string Notice = "The spring championship starts this week!";

        /// <summary>Services the server refuses (as when it is busy), for a test of the game's failure path.</summary>
        public HashSet<string> RefusedServices = new HashSet<string>();


        public static JsonObject Reward(string type, string id, int amount)
        {
            return new JsonObject { ["type"] = type, ["id"] = id, ["amount"] = amount };
        }

        public static string Time(DateTime time)
        {
            return time.ToString(TimeFormat, System.Globalization.CultureInfo.InvariantCulture);
        }

        public int Balance(string currency)
        {
            int amount;
            return Wallet.TryGetValue(currency, out amount) ? amount : 0;
        }

        /// <summary>Takes each amount of a {"COINS": n, "GEMS": n} object off; false, and nothing taken, if any is short.</summary>
        public bool Spend(JsonObject currencyUsed)
        {
            if (currencyUsed == null)
                return true;
            foreach (var pair in currencyUsed)
            {
                if ((int)pair.Value < 0 || Balance(pair.Key) < (int)pair.Value)
                    return false;
            }
            foreach (var pair in currencyUsed)
                Wallet[pair.Key] = Balance(pair.Key) - (int)pair.Value;
            return true;
        }

        internal JsonObject ToJson(GameTables tables, bool login, DateTime now)
        {
            var cards = new JsonArray();
            foreach (var pair in Cards)
                cards.Add(new JsonObject { ["id"] = pair.Key, ["level"] = pair.Value.Level, ["frags"] = pair.Value.Frags, ["new"] = Flag(pair.Value.New) });
            var bosses = new JsonArray();
            foreach (var pair in Bosses)
                bosses.Add(new JsonObject { ["bossId"] = pair.Key, ["level"] = pair.Value.Level, ["frags"] = pair.Value.Frags });
            var levels = new JsonArray();
            foreach (var pair in LevelStars)
            {
                int[] at = pair.Key.Split('_').Select(int.Parse).ToArray();
                levels.Add(new JsonObject { ["difficulty"] = at[0], ["region"] = at[1], ["sub"] = at[2], ["stars"] = pair.Value });
            }
            var starChests = new JsonArray();
            foreach (string chest in StarChests)
            {
                string[] at = chest.Split('_');
                starChests.Add(new JsonObject { ["region"] = int.Parse(at[0]), ["chest"] = int.Parse(at[1]) });
            }
            var metaEvents = new JsonArray();
            foreach (var pair in MetaEvents)
                metaEvents.Add(new JsonObject { ["id"] = pair.Key, ["value"] = pair.Value });
            var wallet = new JsonObject();
            foreach (var pair in Wallet)
                wallet[pair.Key] = pair.Value;
            DateTime today = now.Date;
            var events = new JsonArray();
            foreach (var pair in Events.Where(e => e.Value.Item1 <= now && now < e.Value.Item2))
                events.Add(new JsonObject { ["key"] = pair.Key, ["start"] = Time(pair.Value.Item1), ["end"] = Time(pair.Value.Item2) });
            var state = new JsonObject
            {
                ["user"] = new JsonObject { ["id"] = UserId, ["name"] = Name, ["avatar"] = Avatar, ["renameCount"] = RenameCount },
                ["wallet"] = wallet,
                ["hearts"] = Hearts,
                ["currentCharacter"] = CurrentCharacter,
                ["cards"] = cards,
                ["bosses"] = bosses,
                ["equipped"] = new JsonObject { ["weldarixCards"] = Strings(EquippedCards), ["bossCards"] = Strings(EquippedBossCards), ["boss"] = EquippedBoss },
                ["lastSucceedStage"] = new JsonObject { ["difficulty"] = LastSucceedStage[0], ["region"] = LastSucceedStage[1], ["sub"] = LastSucceedStage[2] },
                ["pve"] = new JsonObject
                {
                    ["selected"] = new JsonArray(SelectedLevel[0], SelectedLevel[1], SelectedLevel[2]),
                    ["levels"] = levels,
                    ["starChests"] = starChests,
                    ["missionChests"] = MissionChests,
                    ["missions"] = tables.Missions(),
                },
                ["arena"] = new JsonObject { ["rank"] = ArenaRank, ["refreshCount"] = ArenaRefreshCount },
                ["match"] = new JsonObject
                {
                    ["enabled"] = Flag(now >= MatchBegin && now < MatchEnd),
                    ["secondsToStart"] = Math.Max(0, (int)(MatchBegin - now).TotalSeconds),
                    ["secondsToEnd"] = Math.Max(0, (int)(MatchEnd - now).TotalSeconds),
                },
                ["monthCard"] = new JsonObject
                {
                    ["active"] = Flag(MonthCardUntil > now),
                    ["days"] = MonthCardUntil > now ? (int)Math.Ceiling((MonthCardUntil - now).TotalDays) : 0,
                    ["claimable"] = Flag(MonthCardUntil > now && MonthCardClaimed.Date != today),
                },
                ["signin"] = new JsonObject { ["count"] = SigninCount, ["today"] = Flag(SigninDate.Date == today) },
                ["dailyGift"] = new JsonObject
                {
                    ["seconds"] = Math.Max(0, (int)(NextDailyGift - now).TotalSeconds),
                    ["lollyData"] = new JsonObject { ["lastTime"] = Time(LollyTime), ["claimCount"] = LollyCount },
                },
                ["cardDeals"] = new JsonObject
                {
                    ["coin"] = CoinDeals, ["gem1"] = Gem1Deals, ["gem2"] = Gem2Deals,
                    ["coinTime"] = Time(CoinDealTime), ["gem1Time"] = Time(Gem1DealTime), ["gem2Time"] = Time(Gem2DealTime),
                },
                ["items"] = new JsonArray(Items.Select(i => (JsonNode)Reward(i.Key.Split(':')[0], i.Key.Split(':')[1], i.Value)).ToArray()),
                ["events"] = events,
                ["offers"] = new JsonObject
                {
                    ["cardGift1"] = Flag(!BoughtOffers.Contains("cardOffer1")),
                    ["specialGift"] = Flag(!BoughtOffers.Contains("offerBundle1")),
                    ["coinsGift"] = Flag(!BoughtOffers.Contains("coinOffer")),
                    ["childrenDayGift"] = Flag(!BoughtOffers.Contains("offerBundle2") && events.Any(e => e["key"].ToString() == "childrensDay")),
                    ["crossPromoAppId"] = GameTables.Str(tables.Rows("moreGames", "more").FirstOrDefault(), "App_Id"),
                },
            };
            if (login)
            {
                // The heroes' levels are raised on the client, which sends them; the server names the heroes the player has.
                state["characters"] = new JsonArray(tables.Rows("characters", "characters").Select(c =>
                {
                    int[] hero;
                    if (!Heroes.TryGetValue(GameTables.Int(c, "id"), out hero))
                        hero = new[] { 1, Math.Max(1, GameTables.Int(c, "initialGrade")) };
                    return (JsonNode)new JsonObject { ["id"] = GameTables.Int(c, "id"), ["level"] = hero[0], ["grade"] = hero[1] };
                }).ToArray());
                state["metaEvents"] = metaEvents;
                if (Notice != "")
                    state["notice"] = new JsonObject { ["id"] = 1, ["text"] = Notice };
            }
            return state;
        }

        /// <summary>The game reads yes/no fields as numbers (GetNumber != 0).</summary>
        public static JsonNode Flag(bool value)
        {
            return value ? 1 : 0;
        }

        private static JsonArray Strings(IEnumerable<string> values)
        {
            var array = new JsonArray();
            foreach (string value in values)
                array.Add(value);
            return array;
        }
    }
}
