// Stand-in of the game's server: the services at /weldarix2/<service>, each computed from the request, the
// player's state and the game's tables, answered in the envelope NetworkRequestHandler reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Weldarix.Server
{
    internal sealed class Services
    {
        private const string ProtocolVersion = "Test";
        private static readonly TimeSpan DailyGiftInterval = TimeSpan.FromHours(4);
        private const int LolliesPerDay = 5;
        private const int BossMaxLevel = 10;
        private const int BossFragsPerLevel = 10;
        private static readonly string[] Currencies = { "COINS", "GEMS", "POINTS", "LOLIPOPS", "CHAMPIONSHIPS" };

        private sealed class Refusal : Exception
        {
            public readonly string Code;

            public Refusal(string code, string message) : base(message)
            {
                Code = code;
            }
        }

        private readonly GameTables tables;
        private readonly Random random = new Random();
        private readonly Dictionary<string, Func<PlayerState, JsonObject, JsonObject>> handlers;
        /// <summary>Services whose accepted reply carries no gameState (they change nothing the game shows).</summary>
        private readonly HashSet<string> withoutState = new HashSet<string>
        {
            "meta/set", "user/secret", "social/gift", "pvp/ranking", "pvp/detail", "pvp/records", "mail/list", "notice",
            "character/set", "endless/enter", "endless/tops", "endless/detail", "endless/timing/enter", "match/ranking",
        };
        private int requestCount;
        private DateTime now;

        public Services(GameTables tables)
        {
            this.tables = tables;
            handlers = new Dictionary<string, Func<PlayerState, JsonObject, JsonObject>>
            {
                { "login", Login },
                { "meta/set", MetaSet },
                { "user/avatar", (s, r) => { s.Avatar = Text(r, "avatar"); return new JsonObject(); } },
                { "user/secret", (s, r) => { s.Secret = Text(r, "secret"); return new JsonObject(); } },
                { "consumable/use", (s, r) =>
                    {
                        string item = "CONSUMABLES:" + Text(r, "type");
                        int held;
                        if (!s.Items.TryGetValue(item, out held) || held < 1)
                            throw new Refusal("notEnoughCurrency", "Not enough " + Text(r, "type"));
                        s.Items[item] = held - 1;
                        return new JsonObject();
                    } },
                { "social/gift", SocialGift },
                { "signin/claim", SigninClaim },
                { "iap/verify", IapVerify },
                { "shop/buy", ShopBuy },
                { "pvp/shop/buy", ShopBuy },
                { "match/shop/buy", ShopBuy },
                { "character/set", (s, r) => { s.Heroes[Number(r, "id")] = new[] { Number(r, "level"), Number(r, "grade") }; return new JsonObject(); } },
                { "shop/gems", (s, r) => { Spend(s, new JsonObject { ["GEMS"] = Number(r, "gems"), ["COINS"] = Number(r, "coins") }); return new JsonObject(); } },
                { "pvp/info", (s, r) => PvpInfo(s) },
                { "pvp/refresh", PvpRefresh },
                { "pvp/ranking", PvpRanking },
                { "pvp/detail", (s, r) => new JsonObject { ["player"] = LadderPlayer(s, Number(r, "userId") == s.UserId ? s.ArenaRank : Number(r, "userId") - PvpUserBase) } },
                { "pvp/records", (s, r) => new JsonObject { ["records"] = s.ArenaRecords.DeepClone() } },
                { "pve/enter", (s, r) => new JsonObject() },
                { "pve/level/start", PveLevelStart },
                { "pve/level/end", PveLevelEnd },
                { "pve/chest", PveChest },
                { "match/enter", MatchEnter },
                { "match/start", MatchStart },
                { "match/ranking", (s, r) => MatchRanking(s, Text(r, "type")) },
                { "pvp/battle/start", PvpBattleStart },
                { "mail/list", MailList },
                { "mail/claim", MailClaim },
                { "notice", (s, r) => s.Notice == "" ? new JsonObject() : new JsonObject { ["notice"] = new JsonObject { ["id"] = 1, ["text"] = s.Notice } } },
                { "task/list", TaskList },
                { "task/progress", (s, r) => { s.TaskProgress[Text(r, "taskId")] = Number(r, "progress"); return new JsonObject(); } },
                { "task/claim", TaskClaim },
                { "achievement/list", (s, r) => new JsonObject { ["achievements"] = new JsonArray(Achievements.Select(a => TaskJson(s, a, true)).ToArray()) } },
                { "achievement/claim", AchievementClaim },
                { "user/rename", Rename },
                { "activity/state", (s, r) => new JsonObject() },
                { "monthcard/claim", MonthCardClaim },
                { "card/deal", CardDeal },
                { "card/read", CardRead },
                { "card/upgrade", CardUpgrade },
                { "card/equip", CardEquip },
                { "boss/upgrade", BossUpgrade },
                { "boss/equip", BossEquip },
                { "dailygift/claim", DailyGiftClaim },
                { "dailygift/claim/ads", DailyGiftClaimAds },
                { "dailygift/lolly", DailyGiftLolly },
                { "cdkey/claim", CdKeyClaim },
                { "chest", MissionChest },
                { "endless/level/start", EndlessStart },
                { "endless/level/end", EndlessEnd },
                { "endless/level/double", EndlessDouble },
                { "endless/enter", (s, r) => EndlessRanking(s, Number(r, "region"), DateTime.MinValue) },
                { "endless/tops", (s, r) => EndlessRanking(s, Number(r, "region"), DateTime.MinValue) },
                { "endless/detail", EndlessDetail },
                { "endless/timing/enter", EndlessTiming },
            };
        }

        /// <summary>The reply to one request, or null when there is no such service.</summary>
        public JsonObject Handle(PlayerState state, string service, JsonObject request)
        {
            Func<PlayerState, JsonObject, JsonObject> handler;
            if (!handlers.TryGetValue(service, out handler))
                return null;
            now = DateTime.Now;
            EndMatch(state);
            JsonObject reply;
            try
            {
                if (Text(request, "version") != ProtocolVersion)
                    throw new Refusal("version", "Please update the game");
                if (state.RefusedServices.Contains(service))
                    throw new Refusal("busy", "Server busy");
                reply = handler(state, request);
                if (!withoutState.Contains(service) && !reply.ContainsKey("gameState"))
                    reply["gameState"] = StateJson(state, false);
            }
            catch (Refusal refusal)
            {
                reply = new JsonObject { ["error"] = new JsonObject { ["code"] = refusal.Code, ["message"] = refusal.Message } };
            }
            reply["reqCount"] = ++requestCount;
            return reply;
        }

        // ---- player, shop and social ----

        private JsonObject Login(PlayerState s, JsonObject r)
        {
            s.DeviceId = Text(r, "deviceId");
            if (s.AccessToken == "")
                s.AccessToken = Guid.NewGuid().ToString("N");
            // The task settings from the server's task table, which the game takes over its own.
            var settings = new JsonObject
            {
                ["mainTasks"] = new JsonArray(tables.Tasks(false).ToArray()),
                ["dailyTasks"] = new JsonArray(tables.Tasks(true).ToArray()),
            };
            return new JsonObject { ["accessToken"] = s.AccessToken, ["serverTime"] = PlayerState.Time(now), ["settings"] = settings, ["gameState"] = StateJson(s, true) };
        }

        /// <summary>The practice run's and the menu's first-run tutorials (their meta event ids); the PvP ones, from stage 1-6 on, are still ahead.</summary>
        private static readonly string[] FirstRunTutorials =
        {
            "IngameTutorialSequence",
            "TutorialSequencePlayCutsceneInLevels", "TutorialSequenceStartFirstLevel", "TutorialSequenceGetFirstCard",
            "TutorialSequenceChooseFirstLevel", "TutorialSequenceEquipFirstCard", "TutorialSequenceStartSecondLevel",
            "TutorialSequenceMissionPanel", "TutorialSequenceLevelChoose", "TutorialSequenceIndoorCutscene", "TutorialSequenceStartThirdLevel",
        };

        /// <summary>A new player owns the game's initial cards and the first boss, with them equipped, and has been through
        /// the practice run and the menu's first-run tutorials: the first level (1-1, stage 10101 as the game counts them) is
        /// cleared. With GAME_SERVER_NEW_PLAYER=1 the player is brand-new: nothing done, no card equipped.</summary>
        public void StartingState(PlayerState s)
        {
            now = DateTime.Now;
            bool brandNew = Environment.GetEnvironmentVariable("GAME_SERVER_NEW_PLAYER") == "1";
            foreach (string id in brandNew ? new string[0] : FirstRunTutorials)
                s.MetaEvents[id] = 1;
            if (!brandNew)
            {
                s.LastSucceedStage = new[] { 1, 1, 1 };
                s.LevelStars["0_0_0"] = 1;
            }
            var initial = tables.Value("gameConfig", "InitialCards") as JsonArray;
            if (initial != null)
            {
                foreach (JsonNode id in initial)
                {
                    AddCard(s, id.ToString(), 1);
                    if (!brandNew)
                        s.EquippedCards.Add(id.ToString());
                }
            }
            string boss = tables.Bosses().FirstOrDefault();
            if (boss != null)
            {
                s.Bosses[boss] = new PlayerState.Boss();
                s.EquippedBoss = boss;
            }
            s.CurrentCharacter = GameTables.Int(tables.Rows("characters", "characters").FirstOrDefault(), "id");
            s.NextDailyGift = now;
        }

        private JsonObject MetaSet(PlayerState s, JsonObject r)
        {
            foreach (JsonObject entry in ((r["metaEvents"] as JsonArray) ?? new JsonArray()).OfType<JsonObject>())
                s.MetaEvents[Text(entry, "id")] = Number(entry, "value");
            return new JsonObject();
        }

        private JsonObject SocialGift(PlayerState s, JsonObject r)
        {
            if (Text(r, "userId") == "")
                throw new Refusal("invalidUser", "No such user");
            return new JsonObject();
        }

        private JsonObject SigninClaim(PlayerState s, JsonObject r)
        {
            if (s.SigninDate.Date == now.Date)
                throw new Refusal("signedInToday", "Already signed in today");
            // The days of the cycle in table order; after the last one the cycle starts again.
            List<JsonObject> rows = tables.Rows("signinGifts", "签到奖励");
            List<int> days = rows.Select(d => GameTables.Int(d, "签到日期")).Distinct().ToList();
            if (days.Count == 0)
                throw new Refusal("noSigninRewards", "No sign-in rewards");
            int day = s.SigninCount >= days.Count ? 0 : s.SigninCount;
            JsonArray rewards = Grant(s, rows.Where(d => GameTables.Int(d, "签到日期") == days[day]).Select(d => GameTables.Content(d, "奖励类型", "奖励ID", "奖励数量")));
            s.SigninCount = day + 1;
            s.SigninDate = now;
            return new JsonObject { ["rewards"] = rewards };
        }

        /// <summary>Reached only after the store reports a payment: gives the product's contents.</summary>
        private JsonObject IapVerify(PlayerState s, JsonObject r)
        {
            string product = Text(r, "purchaseName");
            if (Text(r, "receipt") == "")
                throw new Refusal("iapVerifyFailed", "Receipt missing");
            List<JsonObject> contents = tables.Contents(product);
            if (contents.Count == 0 || !tables.IsIap(product))
                throw new Refusal("invalidPurchase", "Unknown product " + product);
            // A subscription gives its contents at once and its daily contents for its days (monthcard/claim).
            int days = tables.SubscriptionDays(product);
            if (days > 0)
            {
                s.MonthCardUntil = (s.MonthCardUntil > now ? s.MonthCardUntil : now).AddDays(days);
                s.MonthCardProduct = product;
            }
            s.BoughtOffers.Add(product);
            return new JsonObject { ["rewards"] = Grant(s, contents) };
        }

        /// <summary>
        /// A product bought with the game's currencies: its price (非IAP计费点) is taken off, its contents given;
        /// one with no price and not sold in the store is an ad reward, given as it is.
        /// </summary>
        private JsonObject ShopBuy(PlayerState s, JsonObject r)
        {
            string product = Text(r, "purchaseName");
            JsonObject price = tables.Price(product).FirstOrDefault();
            List<JsonObject> contents = tables.Contents(product);
            if (contents.Count == 0 || (price == null && tables.IsIap(product)))
                throw new Refusal("invalidPurchase", "Unknown product " + product);
            CheckGrant(contents);
            if (price != null)
                Spend(s, new JsonObject { [Currency(GameTables.Str(price, "货币类型"))] = GameTables.Int(price, "价格") });
            return new JsonObject { ["rewards"] = Grant(s, contents) };
        }

        private JsonObject MonthCardClaim(PlayerState s, JsonObject r)
        {
            if (s.MonthCardUntil <= now || s.MonthCardClaimed.Date == now.Date)
                throw new Refusal("monthCardNotClaimable", "Nothing to claim");
            s.MonthCardClaimed = now;
            return new JsonObject { ["rewards"] = Grant(s, tables.Contents(s.MonthCardProduct, true)) };
        }

        private JsonObject MailList(PlayerState s, JsonObject r)
        {
            var mails = new JsonArray();
            foreach (PlayerState.Mail mail in s.Mails)
                mails.Add(new JsonObject { ["id"] = mail.Id, ["type"] = mail.Type, ["title"] = mail.Title, ["content"] = mail.Content, ["rewards"] = mail.Rewards.DeepClone() });
            return new JsonObject { ["mails"] = mails };
        }

        private JsonObject MailClaim(PlayerState s, JsonObject r)
        {
            PlayerState.Mail mail = s.Mails.FirstOrDefault(m => m.Id == Number(r, "mailId"));
            if (mail == null)
                throw new Refusal("mailNotFound", "No such mail");
            JsonArray rewards = Grant(s, mail.Rewards.OfType<JsonObject>());
            s.Mails.Remove(mail);
            return new JsonObject { ["rewards"] = rewards };
        }

        private JsonObject TaskList(PlayerState s, JsonObject r)
        {
            return new JsonObject
            {
                ["mainTasks"] = new JsonArray(tables.Tasks(false).Select(t => TaskJson(s, t, false)).ToArray()),
                ["dailyTasks"] = new JsonArray(tables.Tasks(true).Select(t => TaskJson(s, t, false)).ToArray()),
            };
        }

        private JsonObject TaskClaim(PlayerState s, JsonObject r)
        {
            JsonObject task = tables.Tasks(false).Concat(tables.Tasks(true)).FirstOrDefault(t => Text(t, "id") == Text(r, "taskId"));
            JsonArray rewards = ClaimTask(s, task);
            if (Text(task, "daily") == "1")
                Count(s, "daily_task_finish_count", 1, null);
            return new JsonObject { ["rewards"] = rewards };
        }

        private JsonObject AchievementClaim(PlayerState s, JsonObject r)
        {
            return new JsonObject { ["rewards"] = ClaimTask(s, Achievements.FirstOrDefault(a => Text(a, "id") == Text(r, "id"))) };
        }

        private JsonArray ClaimTask(PlayerState s, JsonObject task)
        {
            if (task == null)
                throw new Refusal("taskNotFound", "No such task");
            if (!Claimable(s, task))
                throw new Refusal("taskNotComplete", "Task not complete");
            JsonArray rewards = Grant(s, ((JsonArray)task["rewards"]).OfType<JsonObject>());
            s.TasksClaimed.Add(ClaimKey(task));
            return rewards;
        }

        /// <summary>
        /// The server's achievements: the game has no table of them and shows what achievement/list sends.
        /// </summary>
        private static readonly JsonObject[] Achievements =
        {
            Achievement("collector", "cards_owned", 5, PlayerState.Reward("GEMS", "", 20)),
            Achievement("dealer", "cards_deal", 10, PlayerState.Reward("COINS", "", 1000)),
            Achievement("runner", "classic_mode_count", 10, PlayerState.Reward("GEMS", "", 30)),
            Achievement("trainer", "cards_level_up", 5, PlayerState.Reward("HEARTS", "", 3)),
        };

        private static JsonObject Achievement(string id, string type, int goal, JsonObject reward)
        {
            return new JsonObject { ["id"] = id, ["type"] = type, ["goal"] = goal, ["target"] = "", ["rewards"] = new JsonArray(reward), ["daily"] = "0" };
        }

        private JsonObject TaskJson(PlayerState s, JsonObject task, bool definition)
        {
            var json = new JsonObject { ["id"] = Text(task, "id"), ["progress"] = Math.Min(Progress(s, task), Number(task, "goal")), ["claimed"] = PlayerState.Flag(Claimed(s, task)) };
            if (definition)
            {
                json["type"] = Text(task, "type");
                json["goal"] = Number(task, "goal");
                json["rewards"] = task["rewards"].DeepClone();
            }
            return json;
        }

        private string ClaimKey(JsonObject task)
        {
            return Text(task, "daily") == "1" ? Text(task, "id") + "@" + now.ToString("yyyyMMdd") : Text(task, "id");
        }

        private bool Claimed(PlayerState s, JsonObject task)
        {
            return s.TasksClaimed.Contains(ClaimKey(task));
        }

        private bool Claimable(PlayerState s, JsonObject task)
        {
            return !Claimed(s, task) && Progress(s, task) >= Number(task, "goal") && (Text(task, "preTask") == "" || s.TasksClaimed.Contains(Text(task, "preTask")));
        }

        /// <summary>A task's progress: what the player owns for the owning tasks, else what he has done (today, for a daily task).</summary>
        private int Progress(PlayerState s, JsonObject task)
        {
            int reported;
            if (s.TaskProgress.TryGetValue(Text(task, "id"), out reported))
                return reported;
            switch (Text(task, "type"))
            {
                case "cards_owned":
                    return s.Cards.Count;
                case "cards_rare_owned":
                    return s.Cards.Keys.Count(id => tables.CardRarity(id) == "Rare");
                case "cards_epic_owned":
                    return s.Cards.Keys.Count(id => tables.CardRarity(id) == "Epic");
                case "pve_success":
                    return s.LevelStars.Count(p => p.Value > 0);
                case "pve_stars_count":
                    return s.LevelStars.Values.Sum();
            }
            string key = Text(task, "type") + (Text(task, "target") == "" ? "" : ":" + Text(task, "target"));
            int count;
            Dictionary<string, int> counters = Text(task, "daily") == "1" ? TodayCounters(s) : s.Counters;
            return counters.TryGetValue(key, out count) ? count : 0;
        }

        private Dictionary<string, int> TodayCounters(PlayerState s)
        {
            if (s.CountersDate != now.Date)
            {
                s.TodayCounters.Clear();
                s.CountersDate = now.Date;
            }
            return s.TodayCounters;
        }

        /// <summary>Counts what the player did toward the tasks of that type (and target).</summary>
        private void Count(PlayerState s, string type, int amount, string target)
        {
            string key = target == null ? type : type + ":" + target;
            foreach (Dictionary<string, int> counters in new[] { s.Counters, TodayCounters(s) })
            {
                int count;
                counters.TryGetValue(key, out count);
                counters[key] = count + amount;
            }
        }

        private JsonObject Rename(PlayerState s, JsonObject r)
        {
            string name = Text(r, "name").Trim();
            if (name.Length == 0 || name.Length > 16)
                throw new Refusal("invalidName", "Invalid name");
            s.Name = name;
            s.RenameCount++;
            Count(s, "rename", 1, null);
            return new JsonObject();
        }

        // ---- cards and bosses ----

        private JsonObject CardDeal(PlayerState s, JsonObject r)
        {
            string dealType = Text(r, "dealType");
            List<JsonObject> contents = tables.Contents(dealType);
            if (contents.Count == 0)
                throw new Refusal("invalidDealType", "Unknown deal " + dealType);
            CheckGrant(contents);
            DateTime today = now.Date;
            int coinDeals = dealType != "coinCardDeal" ? s.CoinDeals : UseDeal(s.CoinDealTime.Date == today ? s.CoinDeals : tables.Config("CoinDealsPerDay"), false);
            int gem1Deals = dealType != "gemCardDeal1" ? s.Gem1Deals : UseDeal(s.Gem1DealTime.Date == today ? s.Gem1Deals : tables.Config("Gem1DealsPerDay"), tables.Config("Gem1DealsPerDay") == 0);
            int gem2Deals = dealType != "gemCardDeal2" ? s.Gem2Deals : UseDeal(s.Gem2DealTime.Date == today ? s.Gem2Deals : tables.Config("Gem2DealsPerDay"), tables.Config("Gem2DealsPerDay") == 0);
            Spend(s, r["currencyUsed"] as JsonObject);
            if (dealType == "coinCardDeal")
                s.CoinDealTime = now;
            else if (dealType == "gemCardDeal1")
                s.Gem1DealTime = now;
            else if (dealType == "gemCardDeal2")
                s.Gem2DealTime = now;
            s.CoinDeals = coinDeals;
            s.Gem1Deals = gem1Deals;
            s.Gem2Deals = gem2Deals;
            JsonArray given = Grant(s, contents);
            Count(s, "cards_deal", 1, null);
            var cards = new JsonArray();
            foreach (JsonObject reward in given.OfType<JsonObject>().Where(g => Text(g, "type") == "CARDS"))
            {
                for (int i = 0; i < Number(reward, "amount"); i++)
                    cards.Add(Text(reward, "id"));
            }
            return new JsonObject { ["cards"] = cards, ["rewards"] = given };
        }

        /// <summary>One deal of today's allowance; a configured limit of zero means no limit.</summary>
        private static int UseDeal(int rest, bool unlimited)
        {
            if (unlimited)
                return 1;
            if (rest <= 0)
                throw new Refusal("noDealsLeft", "No deals left today");
            return rest - 1;
        }

        private JsonObject CardRead(PlayerState s, JsonObject r)
        {
            foreach (JsonNode id in (r["cards"] as JsonArray) ?? new JsonArray())
            {
                PlayerState.Card card;
                if (s.Cards.TryGetValue(id.ToString(), out card))
                    card.New = false;
            }
            return new JsonObject();
        }

        private JsonObject CardUpgrade(PlayerState s, JsonObject r)
        {
            string id = Text(r, "cardId");
            PlayerState.Card card;
            if (!s.Cards.TryGetValue(id, out card))
                throw new Refusal("cardNotOwned", "Card not owned");
            int frags = tables.CardUpgradeFrags(id, card.Level);
            if (frags < 0)
                throw new Refusal("cardMaxLevel", "Card is at its highest level");
            if (card.Frags < frags)
                throw new Refusal("notEnoughFrags", "Not enough cards to upgrade");
            Spend(s, r["currencyUsed"] as JsonObject);
            card.Frags -= frags;
            card.Level++;
            Count(s, "cards_level_up", 1, null);
            return new JsonObject { ["card"] = new JsonObject { ["id"] = id, ["level"] = card.Level, ["amount"] = card.Frags } };
        }

        private JsonObject BossUpgrade(PlayerState s, JsonObject r)
        {
            string id = Text(r, "bossId");
            PlayerState.Boss boss;
            if (!s.Bosses.TryGetValue(id, out boss) || boss.Level == 0)
                throw new Refusal("bossNotOwned", "Boss not owned");
            int frags = boss.Level < BossMaxLevel ? boss.Level * BossFragsPerLevel : -1;
            if (frags < 0)
                throw new Refusal("bossMaxLevel", "Boss is at its highest level");
            if (boss.Frags < frags)
                throw new Refusal("notEnoughFrags", "Not enough boss fragments");
            Spend(s, r["currencyUsed"] as JsonObject);
            boss.Frags -= frags;
            boss.Level++;
            Count(s, "boss_level_up", 1, null);
            if (boss.Level == BossMaxLevel)
                Count(s, "boss_level_max_count", 1, null);
            return new JsonObject { ["boss"] = new JsonObject { ["bossId"] = id, ["level"] = boss.Level, ["frags"] = boss.Frags } };
        }

        private JsonObject CardEquip(PlayerState s, JsonObject r)
        {
            List<string> cards = Ids(r["weldarixCards"]), bossCards = Ids(r["bossCards"]);
            if (cards.Concat(bossCards).Any(id => !s.Cards.ContainsKey(id)))
                throw new Refusal("cardNotOwned", "Card not owned");
            s.EquippedCards = cards;
            s.EquippedBossCards = bossCards;
            return new JsonObject();
        }

        private JsonObject BossEquip(PlayerState s, JsonObject r)
        {
            string id = Text(r, "bossId");
            PlayerState.Boss boss;
            if (!s.Bosses.TryGetValue(id, out boss) || boss.Level == 0)
                throw new Refusal("bossNotOwned", "Boss not owned");
            s.EquippedBoss = id;
            return new JsonObject();
        }

        // ---- gifts ----

        /// <summary>
        /// The timed gift: every DailyGiftInterval the next gift of the daily gift table; claiming it also
        /// offers the same gift once more for a rewarded ad (adGiftId).
        /// </summary>
        private JsonObject DailyGiftClaim(PlayerState s, JsonObject r)
        {
            List<string> ids = tables.DailyGiftIds();
            if (ids.Count == 0)
                throw new Refusal("noDailyGifts", "No daily gifts");
            string giftId = ids[s.DailyGiftIndex % ids.Count];
            var reply = new JsonObject();
            if (now < s.NextDailyGift)
            {
                reply["result"] = "not yet time";
            }
            else
            {
                reply["result"] = "claim successfully";
                reply["rewards"] = Grant(s, tables.DailyGift(giftId));
                s.NextDailyGift = now + DailyGiftInterval;
                s.AdGiftId = giftId;
                s.DailyGiftIndex++;
                Count(s, "daily_gift", 1, null);
                giftId = ids[s.DailyGiftIndex % ids.Count];
            }
            reply["seconds"] = Math.Max(0, (int)(s.NextDailyGift - now).TotalSeconds);
            reply["giftId"] = giftId;
            if (s.AdGiftId != null)
                reply["adGiftId"] = s.AdGiftId;
            return reply;
        }

        private JsonObject DailyGiftClaimAds(PlayerState s, JsonObject r)
        {
            if (s.AdGiftId == null)
                throw new Refusal("noAdGift", "No gift to claim for an ad");
            JsonArray rewards = Grant(s, tables.DailyGift(s.AdGiftId));
            s.AdGiftId = null;
            return new JsonObject { ["rewards"] = rewards };
        }

        private JsonObject DailyGiftLolly(PlayerState s, JsonObject r)
        {
            int count = s.LollyTime.Date == now.Date ? s.LollyCount : 0;
            if (count >= LolliesPerDay)
                throw new Refusal("noLollyLeft", "No lollipops left today");
            s.LollyCount = count + 1;
            s.LollyTime = now;
            JsonArray rewards = Grant(s, new[] { PlayerState.Reward("LOLIPOPS", "", 1) });
            return new JsonObject { ["rewards"] = rewards, ["lollyData"] = new JsonObject { ["lastTime"] = PlayerState.Time(s.LollyTime), ["claimCount"] = s.LollyCount } };
        }

        private JsonObject CdKeyClaim(PlayerState s, JsonObject r)
        {
            string key = Text(r, "cdkey").Trim().ToUpperInvariant();
            JsonArray rewards;
            if (!s.CdKeys.TryGetValue(key, out rewards))
                throw new Refusal("cdkeyFailed", "Not Exist CdKey");
            if (s.UsedCdKeys.Contains(key))
                throw new Refusal("cdkeyFailed", s.SingleUseCdKeys.Contains(key) ? "CdKey Has Used" : "Player Has Claimed");
            s.UsedCdKeys.Add(key);
            return new JsonObject { ["rewards"] = Grant(s, rewards.OfType<JsonObject>()) };
        }

        // ---- levels, chests and matches ----

        private JsonObject PveLevelStart(PlayerState s, JsonObject r)
        {
            int difficulty = Number(r, "difficulty"), region = Number(r, "region"), sub = Number(r, "sub");
            int hearts = tables.LevelHearts(difficulty, region, sub);
            if (hearts < 0)
                throw new Refusal("invalidLevel", "No such level");
            SpendHearts(s, hearts);
            s.SelectedLevel = new[] { difficulty, region, sub };
            return new JsonObject();
        }

        /// <summary>A story level's end: its best stars are kept (at most its mission's targets), and a won level that comes
        /// right after the last cleared stage (difficulty*10000 + region*100 + sub, 1-based as the game counts) becomes it.</summary>
        private JsonObject PveLevelEnd(PlayerState s, JsonObject r)
        {
            int difficulty = Number(r, "difficulty"), region = Number(r, "region"), sub = Number(r, "sub");
            Func<JsonObject, int> stage = m => (Number(m, "difficulty") + 1) * 10000 + (Number(m, "region") + 1) * 100 + Number(m, "sub") + 1;
            List<JsonObject> levels = tables.Missions().OfType<JsonObject>().ToList();
            JsonObject level = levels.FirstOrDefault(m => stage(m) == stage(r));
            if (level == null)
                throw new Refusal("invalidLevel", "No such level");
            int stars = Math.Max(0, Math.Min(Number(r, "stars"), ((JsonArray)level["targets"]).Count)), best;
            string key = difficulty + "_" + region + "_" + sub;
            s.LevelStars.TryGetValue(key, out best);
            s.LevelStars[key] = Math.Max(best, stars);
            int cleared = ClearedStage(s);
            if (stars > 0 && levels.FirstOrDefault(m => stage(m) > cleared) == level)
                s.LastSucceedStage = new[] { difficulty + 1, region + 1, sub + 1 };
            CountRun(s, r);
            return new JsonObject();
        }

        /// <summary>The last cleared stage, as difficulty*10000 + region*100 + sub (1-based).</summary>
        private static int ClearedStage(PlayerState s)
        {
            return s.LastSucceedStage[0] * 10000 + s.LastSucceedStage[1] * 100 + s.LastSucceedStage[2];
        }

        /// <summary>What a run reports toward the tasks.</summary>
        private void CountRun(PlayerState s, JsonObject r)
        {
            Count(s, "distance_count", Number(r, "distance"), null);
            Count(s, "soldier_kill_count", Number(r, "stompableKilled"), null);
            Count(s, "building_destroy_count", Number(r, "buildingBroken"), null);
            Count(s, "diamonds_count", Number(r, "diamonds"), null);
            Count(s, "fever_count", Number(r, "fever"), null);
            foreach (var effect in (r["cardEffect"] as JsonObject) ?? new JsonObject())
            {
                Count(s, "card_effect_count", GameTables.Number(effect.Value, 0), null);
                Count(s, "card_effect_count", GameTables.Number(effect.Value, 0), effect.Key);
            }
        }

        /// <summary>Star chests: chest 1-3 of the normal levels, 4-6 of the hard ones, each needing more stars.</summary>
        private JsonObject PveChest(PlayerState s, JsonObject r)
        {
            int region = Number(r, "region") - 1, chest = Number(r, "chestId");
            string key = region + "_" + chest;
            if (s.StarChests.Contains(key))
                throw new Refusal("starChestFailed", "claimed already");
            int difficulty = (chest - 1) / 3;
            int stars = s.LevelStars.Where(p => p.Key.StartsWith(difficulty + "_" + region + "_")).Sum(p => p.Value);
            int needed = tables.RegionLevelCount(region) * ((chest - 1) % 3 + 1);
            List<JsonObject> rewards = tables.StarRewards(difficulty, region, needed);
            if (rewards.Count == 0 || stars < needed)
                throw new Refusal("starChestFailed", "Not enough stars");
            s.StarChests.Add(key);
            return new JsonObject { ["rewards"] = Grant(s, rewards) };
        }

        /// <summary>Map chests, named Map{region}_{difficulty}_Box{n} (1-based), kept as bits as the game keeps them; box n opens
        /// once n * 3 of the region's levels of that difficulty are cleared.</summary>
        private JsonObject MissionChest(PlayerState s, JsonObject r)
        {
            string name = Text(r, "purchaseName");
            string[] parts = name.Replace("Map", "").Replace("Box", "").Split('_');
            int region, difficulty, box;
            if (parts.Length != 3 || !int.TryParse(parts[0], out region) || !int.TryParse(parts[1], out difficulty) || !int.TryParse(parts[2], out box))
                throw new Refusal("openMapChestFailed", "unknown chest");
            int boxId = (region - 1) * 9 + (difficulty - 1) * 3 + box - 1;
            long bit = 1L << (boxId & 63);
            if ((s.MissionChests & bit) != 0)
                throw new Refusal("openMapChestFailed", "claimed already");
            int cleared = ClearedStage(s);
            if (Enumerable.Range(1, tables.RegionLevelCount(region - 1)).Count(sub => difficulty * 10000 + region * 100 + sub <= cleared) < box * 3)
                throw new Refusal("openMapChestFailed", "levels not cleared");
            List<JsonObject> rewards = tables.ChestRewards(boxId);
            if (rewards.Count == 0)
                throw new Refusal("openMapChestFailed", "unknown chest");
            s.MissionChests |= bit;
            return new JsonObject { ["rewards"] = Grant(s, rewards) };
        }

        private JsonObject MatchEnter(PlayerState s, JsonObject r)
        {
            JsonObject match = tables.Rows("matches", "比赛定义").FirstOrDefault(m => GameTables.Str(m, "类型") == Text(r, "type"));
            if (match == null)
                throw new Refusal("invalidMatch", "Unknown match");
            if (now < s.MatchBegin)
                throw new Refusal("matchClosed", "The match has not begun");
            Spend(s, new JsonObject { [Currency(GameTables.Str(match, "门票类型"))] = GameTables.Int(match, "门票价格") });
            int entries;
            s.MatchEntries.TryGetValue(Text(r, "type"), out entries);
            s.MatchEntries[Text(r, "type")] = entries + 1;
            return new JsonObject();
        }

        /// <summary>Plays a match entered before (match/enter took its ticket) in the selected region.</summary>
        private JsonObject MatchStart(PlayerState s, JsonObject r)
        {
            string type = Text(r, "type");
            int entries;
            if (!s.MatchEntries.TryGetValue(type, out entries) || entries == 0)
                throw new Refusal("matchNotEntered", "Enter the match first");
            s.MatchEntries[type] = entries - 1;
            JsonObject reply = StartRun(s, s.SelectedLevel[1] + 1);
            s.MatchRun = type;
            return reply;
        }

        /// <summary>The ranking of the match in progress, of the runs of its type.</summary>
        private static JsonObject MatchRanking(PlayerState s, string type)
        {
            return Ranking(s, s.MatchRuns.Where(run => run.Item1 == type).Select(run => run.Item2).ToList());
        }

        /// <summary>
        /// The match whose time is up ends: the runs of each match type are ranked and each rank is mailed its rewards
        /// of the match table with the match's trophies. The next match begins after the table's break (now, after a
        /// longer pause) and lasts the table's time.
        /// </summary>
        private void EndMatch(PlayerState s)
        {
            if (now < s.MatchEnd)
                return;
            foreach (string type in s.MatchRuns.Select(run => run.Item1).Distinct())
            {
                // The rank that the match's ranking shows (排名 is a rank band's last rank).
                int rank = Number(MatchRanking(s, type), "rank");
                List<JsonObject> rows = tables.Rows("matches", "排名奖励").Where(m => GameTables.Str(m, "类型") == type).ToList();
                var rewards = new JsonArray(BandRows(rows, "排名", rank).Select(m => (JsonNode)GameTables.Content(m, "奖励类型", "奖励ID", "奖励数量")).ToArray());
                JsonObject match = tables.Rows("matches", "比赛定义").FirstOrDefault(m => GameTables.Str(m, "类型") == type);
                rewards.Add(PlayerState.Reward("CHAMPIONSHIPS", "", GameTables.Int(match, "奖杯数量")));
                s.Mails.Add(new PlayerState.Mail
                {
                    Id = s.Mails.Select(m => m.Id).DefaultIfEmpty(0).Max() + 1, Type = "Rank", Title = "Championship reward",
                    Content = "Rank " + rank + " in the " + type + " championship.", Rewards = rewards,
                });
            }
            s.MatchRuns.Clear();
            JsonObject times = tables.Rows("matches", "比赛时间").FirstOrDefault();
            int length = GameTables.Int(times, "比赛秒数"), pause = GameTables.Int(times, "休赛秒数");
            s.MatchBegin = s.MatchEnd.AddSeconds(pause + length) <= now ? now : s.MatchEnd.AddSeconds(pause);
            s.MatchEnd = s.MatchBegin.AddSeconds(length);
        }

        // ---- endless ----

        private JsonObject EndlessStart(PlayerState s, JsonObject r)
        {
            SpendHearts(s, tables.Config("HeartCost_PVP"));
            return StartRun(s, Number(r, "region"));
        }

        /// <summary>A run starts in the region (1-based); the reply names the cards played for the first time.</summary>
        private static JsonObject StartRun(PlayerState s, int region)
        {
            var virgin = new JsonArray();
            foreach (string id in s.EquippedCards.Concat(s.EquippedBossCards).Where(id => s.CardsPlayed.Add(id)))
                virgin.Add(id);
            s.EndlessRegion = region;
            s.MatchRun = null;
            s.PvpOpponent = 0;
            return new JsonObject { ["virginCards"] = virgin };
        }

        /// <summary>
        /// Score and coins of the started run from its distance, destruction and the bonuses it reports; the run
        /// counts for the region (1-based) it was started in, or for its match, or settles its battle ("win").
        /// </summary>
        private JsonObject EndlessEnd(PlayerState s, JsonObject r)
        {
            int region = s.EndlessRegion, distance = Number(r, "distance"), destruction = Number(r, "destruction");
            double scoreExtra = Dbl(r, "scoreExtra"), coinExtra = Dbl(r, "coinExtra");
            if (region == 0)
                throw new Refusal("noRunStarted", "No run started");
            if (distance < 0 || destruction < 0)
                throw new Refusal("invalidResult", "Invalid result");
            s.EndlessRegion = 0;
            int score = Score(distance, destruction, scoreExtra);
            int coins = (int)(distance / 10 * (1 + coinExtra));
            var rewards = new List<JsonObject> { PlayerState.Reward("COINS", "", coins) };
            if (Number(r, "baseDiamonds") > 0)
                rewards.Add(PlayerState.Reward("GEMS", "", Number(r, "baseDiamonds")));
            JsonNode won = s.PvpOpponent == 0 ? null : PlayerState.Flag(SettleBattle(s, score, rewards));
            JsonArray given = Grant(s, rewards);
            if (s.MatchRun != null)
            {
                s.MatchRuns.Add(Tuple.Create(s.MatchRun, score, now));
            }
            else if (s.PvpOpponent == 0)
            {
                if (!s.EndlessRuns.Any(run => run.Item1 == region && run.Item2 >= score))
                    Count(s, "classic_new_record_count", 1, null);
                s.EndlessRuns.Add(Tuple.Create(region, score, now));
                Count(s, "classic_mode_count", 1, null);
            }
            s.MatchRun = null;
            s.PvpOpponent = 0;
            CountRun(s, r);
            s.LastRunCoins = coins;
            s.LastRunDoubled = false;
            var reply = new JsonObject { ["score"] = score, ["coins"] = coins, ["rewards"] = given };
            if (won != null)
                reply["win"] = won;
            return reply;
        }

        /// <summary>The rows of the first rank band that holds the rank: a band's rows name its last rank in lastRankField.</summary>
        private static IEnumerable<JsonObject> BandRows(List<JsonObject> rows, string lastRankField, int rank)
        {
            int band = rows.Select(row => GameTables.Int(row, lastRankField)).Where(last => last >= rank).DefaultIfEmpty(0).Min();
            return rows.Where(row => GameTables.Int(row, lastRankField) == band);
        }

        private static int Score(int distance, int destruction, double scoreExtra)
        {
            return (int)((distance + destruction * 10) * (1 + scoreExtra));
        }

        /// <summary>The run's coins once more, after a rewarded ad.</summary>
        private JsonObject EndlessDouble(PlayerState s, JsonObject r)
        {
            if (s.LastRunDoubled || Number(r, "coin") != s.LastRunCoins)
                throw new Refusal("doubleFailed", "Nothing to double");
            s.LastRunDoubled = true;
            Grant(s, new[] { PlayerState.Reward("COINS", "", s.LastRunCoins) });
            return new JsonObject();
        }

        /// <summary>The rank list of the region (0 for all) from the runs since the given time.</summary>
        private JsonObject EndlessRanking(PlayerState s, int region, DateTime since)
        {
            return Ranking(s, s.EndlessRuns.Where(run => (region == 0 || run.Item1 == region) && run.Item3 >= since).Select(run => run.Item2).ToList());
        }

        /// <summary>A rank list of this player's best score of the runs (rank 0 and score 0 without any).</summary>
        private static JsonObject Ranking(PlayerState s, List<int> scores)
        {
            var self = new JsonObject { ["userId"] = s.UserId, ["score"] = scores.Count == 0 ? 0 : scores.Max(), ["name"] = s.Name, ["country"] = "UN" };
            var tops = new JsonArray();
            if (scores.Count > 0)
                tops.Add(self.DeepClone());
            return new JsonObject { ["rank"] = scores.Count == 0 ? 0 : 1, ["self"] = self, ["tops"] = tops };
        }

        private JsonObject EndlessTiming(PlayerState s, JsonObject r)
        {
            int type = Number(r, "type");
            DateTime since = type == 0 ? now.Date : type == 1 ? now.Date.AddDays(-(((int)now.DayOfWeek + 6) % 7)) : new DateTime(now.Year, now.Month, 1);
            return EndlessRanking(s, 0, since);
        }

        private JsonObject EndlessDetail(PlayerState s, JsonObject r)
        {
            if (Number(r, "userId") != s.UserId)
                throw new Refusal("userNotFound", "No such user");
            return new JsonObject { ["detail"] = new JsonObject { ["name"] = s.Name, ["avatar"] = s.Avatar, ["cards"] = string.Join(",", s.EquippedCards) } };
        }

        // ---- PvP ladder: the other players are made from their rank ----

        private const int PvpUserBase = 100000;

        private JsonObject PvpInfo(PlayerState s)
        {
            if (s.ArenaRefreshDate != now.Date)
            {
                s.ArenaRefreshCount = 0;
                s.ArenaRefreshDate = now.Date;
            }
            var opponents = new JsonArray();
            var rng = new Random(s.ArenaRank * 31 + s.ArenaRefreshCount);
            var ranks = new SortedSet<int>();
            for (int tries = 0; tries < 40 && ranks.Count < Math.Min(4, s.ArenaRank - 1); tries++)
                ranks.Add(rng.Next(Math.Max(1, s.ArenaRank - 20), s.ArenaRank));
            foreach (int rank in ranks)
                opponents.Add(LadderPlayer(s, rank));
            opponents.Add(LadderPlayer(s, s.ArenaRank));
            return new JsonObject { ["rank"] = s.ArenaRank, ["refreshCount"] = s.ArenaRefreshCount, ["opponents"] = opponents };
        }

        /// <summary>New opponents: free for today's first FreeRefreshPVPCount, then at the gem price of each tier.</summary>
        private JsonObject PvpRefresh(PlayerState s, JsonObject r)
        {
            PvpInfo(s);
            int paid = s.ArenaRefreshCount - tables.Config("FreeRefreshPVPCount");
            if (paid >= 0)
            {
                int[] costs = tables.ConfigArray("RefreshPVPCost"), counts = tables.ConfigArray("GemRefreshPVPCount");
                int tier = 0;
                while (tier < Math.Min(costs.Length, counts.Length) && paid >= counts[tier])
                    paid -= counts[tier++];
                if (tier >= Math.Min(costs.Length, counts.Length))
                    throw new Refusal("noRefreshLeft", "No refreshes left");
                Spend(s, new JsonObject { ["GEMS"] = costs[tier] });
            }
            s.ArenaRefreshCount++;
            return PvpInfo(s);
        }

        /// <summary>A battle against one of the players PvpInfo offers (up to 20 ranks above), whose boss and cards the reply
        /// names; the hearts are taken.</summary>
        private JsonObject PvpBattleStart(PlayerState s, JsonObject r)
        {
            int rank = Number(r, "opponentId") - PvpUserBase;
            if (rank < Math.Max(1, s.ArenaRank - 20) || rank >= s.ArenaRank)
                throw new Refusal("userNotFound", "No such opponent");
            SpendHearts(s, tables.Config("HeartCost_PVP"));
            JsonObject reply = StartRun(s, s.SelectedLevel[1] + 1);
            s.PvpOpponent = Number(r, "opponentId");
            reply["opponent"] = LadderPlayer(s, rank);
            return reply;
        }

        /// <summary>
        /// A battle's end: the run's score against the opponent's run, made from his rank as the ladder players are
        /// and scored as an endless run. A win takes the opponent's place and the points that the ladder's rank table
        /// gives the new rank (a row covers the ranks up to its 最大排名); either way the battle is recorded.
        /// </summary>
        private bool SettleBattle(PlayerState s, int score, List<JsonObject> rewards)
        {
            int rank = s.PvpOpponent - PvpUserBase;
            JsonObject opponent = LadderPlayer(s, rank);
            // The opponent's run: farther the higher his rank, with a kill every 20 m.
            int distance = 300000 / (rank + 100);
            bool win = score > Score(distance, distance / 20, 0);
            int rankDelta = win ? s.ArenaRank - rank : 0;
            if (win)
            {
                s.ArenaRank = rank;
                rewards.AddRange(BandRows(tables.Rows("rankRewards", "排名奖励"), "最大排名", rank).Where(row => GameTables.Str(row, "奖励类型") == "POINTS")
                    .Select(row => GameTables.Content(row, "奖励类型", "奖励ID", "奖励数量")));
            }
            s.ArenaRecords.Insert(0, new JsonObject
            {
                ["opponentName"] = Text(opponent, "name"), ["opponentAvatar"] = Text(opponent, "avatar"), ["win"] = PlayerState.Flag(win), ["rankDelta"] = rankDelta,
            });
            return win;
        }

        private JsonObject PvpRanking(PlayerState s, JsonObject r)
        {
            var tops = new JsonArray();
            for (int rank = 1; rank <= 10; rank++)
            {
                JsonObject player = LadderPlayer(s, rank);
                player.Remove("cards");
                player.Remove("bossId");
                tops.Add(player);
            }
            return new JsonObject { ["tops"] = tops };
        }

        /// <summary>The ladder player at a rank: this player at his own rank, otherwise one made from the rank.</summary>
        private JsonObject LadderPlayer(PlayerState s, int rank)
        {
            if (rank == s.ArenaRank)
            {
                return new JsonObject
                {
                    ["userId"] = s.UserId, ["name"] = s.Name, ["rank"] = rank, ["avatar"] = s.Avatar, ["country"] = "UN",
                    ["cards"] = new JsonArray(s.EquippedBossCards.Select(id => (JsonNode)id).ToArray()), ["bossId"] = s.EquippedBoss,
                };
            }
            if (rank < 1)
                throw new Refusal("userNotFound", "No such user");
            var rng = new Random(rank);
            List<string> cards = tables.CardPool("RANDOM_CARD");
            List<string> bosses = tables.Bosses();
            string avatar = cards.Count > 0 ? cards[rng.Next(cards.Count)] : "";
            // His defence: one boss card for each slot (pet, item, mount).
            var picked = new JsonArray();
            List<string> bossCards = tables.Rows("cards", "cards").Where(c => GameTables.Str(c, "Side") == "Boss").Select(c => GameTables.Str(c, "ID")).ToList();
            foreach (List<string> slot in bossCards.GroupBy(tables.CardSlot).Select(g => g.ToList()))
                picked.Add(slot[rng.Next(slot.Count)]);
            return new JsonObject
            {
                ["userId"] = PvpUserBase + rank, ["name"] = "Player" + (PvpUserBase + rank), ["rank"] = rank,
                ["avatar"] = avatar, ["country"] = "UN",
                ["cards"] = picked, ["bossId"] = bosses.Count > 0 ? bosses[rng.Next(bosses.Count)] : "",
            };
        }

        // ---- state changes ----

        private void Spend(PlayerState s, JsonObject currencyUsed)
        {
            if (!s.Spend(currencyUsed))
                throw new Refusal("notEnoughCurrency", "Not enough currency");
            if (currencyUsed != null && currencyUsed["COINS"] != null)
                Count(s, "coins_used", Number(currencyUsed, "COINS"), null);
        }

        private void SpendHearts(PlayerState s, int hearts)
        {
            if (s.Hearts < hearts)
                throw new Refusal("notEnoughHearts", "Not enough hearts");
            s.Hearts -= hearts;
            Count(s, "hearts_used", hearts, null);
        }

        private static void AddCard(PlayerState s, string id, int amount)
        {
            PlayerState.Card card;
            if (s.Cards.TryGetValue(id, out card))
            {
                card.Frags += amount;
                return;
            }
            s.Cards[id] = new PlayerState.Card { Frags = amount - 1 };
        }

        /// <summary>Refuses, before anything is taken, contents that cannot be given: cards to deal where the card table has none.</summary>
        private void CheckGrant(IEnumerable<JsonObject> contents)
        {
            if (contents.Any(c => IsDeal(Text(c, "type")) && tables.CardPool(Text(c, "type")).Count == 0))
                throw new Refusal("noCards", "No cards to deal");
        }

        private static bool IsDeal(string type)
        {
            return type.EndsWith("_CARD") || type == "FREE_CARDS";
        }

        /// <summary>Gives each content to the player; a random card content is dealt from the card table. Returns what was given.</summary>
        private JsonArray Grant(PlayerState s, IEnumerable<JsonObject> contents)
        {
            CheckGrant(contents);
            var given = new JsonArray();
            foreach (JsonObject content in contents)
            {
                string type = Text(content, "type"), id = Text(content, "id");
                int amount = Number(content, "amount");
                if (IsDeal(type))
                {
                    List<string> pool = tables.CardPool(type);
                    for (int i = 0; i < amount; i++)
                    {
                        string card = pool[random.Next(pool.Count)];
                        AddCard(s, card, 1);
                        given.Add(PlayerState.Reward("CARDS", card, 1));
                    }
                    continue;
                }
                if (type == "CARDS")
                    AddCard(s, id, amount);
                else if (type == "HEARTS")
                    s.Hearts += amount;
                else if (type == "BOSS" || type == "BOSS_FRAGS")
                {
                    PlayerState.Boss boss;
                    if (!s.Bosses.TryGetValue(id, out boss))
                        s.Bosses[id] = boss = new PlayerState.Boss { Level = 0 };
                    if (type == "BOSS")
                        boss.Level = Math.Max(boss.Level, 1);
                    else
                        boss.Frags += amount;
                }
                else if (Currencies.Contains(type))
                    s.Wallet[type] = s.Balance(type) + amount;
                else
                {
                    int held;
                    s.Items.TryGetValue(type + ":" + id, out held);
                    s.Items[type + ":" + id] = held + amount;
                }
                given.Add(PlayerState.Reward(type, id, amount));
            }
            return given;
        }

        private JsonObject StateJson(PlayerState s, bool login)
        {
            JsonObject state = s.ToJson(tables, login, now);
            state["redDots"] = new JsonObject
            {
                ["dailyTask"] = PlayerState.Flag(tables.Tasks(true).Any(t => Claimable(s, t))),
                ["mainTask"] = PlayerState.Flag(tables.Tasks(false).Any(t => Claimable(s, t))),
                ["achievement"] = PlayerState.Flag(Achievements.Any(a => Claimable(s, a))),
                ["mail"] = PlayerState.Flag(s.Mails.Count > 0),
            };
            return state;
        }

        // ---- request fields ----


        private static string Currency(string walletCurrency)
        {
            return walletCurrency == "Coin" ? "COINS" : walletCurrency == "Gem" ? "GEMS" : walletCurrency;
        }

        private static List<string> Ids(JsonNode node)
        {
            return ((node as JsonArray) ?? new JsonArray()).Select(n => n.ToString()).Where(id => id != "").ToList();
        }

        private static string Text(JsonObject json, string key)
        {
            return GameTables.Str(json, key);
        }

        private static int Number(JsonObject json, string key)
        {
            return GameTables.Int(json, key);
        }

        private static double Dbl(JsonObject json, string key)
        {
            double value;
            return json[key] != null && double.TryParse(json[key].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : 0;
        }
    }
}
