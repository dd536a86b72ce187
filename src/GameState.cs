/*
 * Holds one shared copy of the player's server-side state, reached through Instance. A handler
 * object for each part of the game is created once in the private constructor and never replaced.
 * Server replies feed LoadDataFromJson, which hands each present key to its handler and leaves
 * absent keys untouched, so a partial reply updates only what it names. Starting a run goes
 * through UseActiveConsumables, which lowers the local counts at once and then reports each use to
 * the server in turn, loading each reply back into this same state.
 */
using System;
using System.Collections.Generic;
using Weldarix.JSON;

/// <summary>
/// The player's progress as the server last reported it, split into one handler per part of the
/// game. LoadDataFromJson applies a reply's "gameState"; each part it lacks is kept.
/// </summary>
public class GameState
{
    /// <summary>
    /// Keys into eventFlags; the properties below ask it whether these server events are running.
    /// </summary>
    private const string ChildrensDayEvent = "childrensDay";
    private const string ChildrensDayGemEvent = "childrensDayGem";
    private const string AdRewardEvent = "adReward";

    public static GameState Instance
    {
        // The constructor is private, so callers go through this property.
        get { return Singleton<GameState>.Instance; }
    }

    /// <summary>
    /// Filled from the reply's events array and read only through the properties below.
    /// </summary>
    private readonly EventFlagsHolder eventFlags = new EventFlagsHolder();

    public Wallet Wallet { get; private set; }
    public GameTickets GameTickets { get; private set; }
    public ShoppingCart ShoppingCart { get; private set; }
    public CharacterManager OwnedCharacters { get; private set; }
    public CardManage cardManage { get; private set; }
    public BossManage bossManage { get; private set; }
    public CardDealHandler CardDealer { get; private set; }
    public DailyGiftHandle dailyGiftHandle { get; private set; }
    public ClassicHandler classicHandler { get; private set; }
    public PveHandler pveHandler { get; private set; }
    public CompleteBoxManager MissionChests { get; private set; }
    public MissionManager MissionStatus { get; private set; }
    public ArenaHandler ArenaOffice { get; private set; }
    public MatchHandler matchHandler { get; private set; }
    public MonthCardHandler monthCardHandler { get; private set; }
    public MailHandle mailHandle { get; private set; }
    public TaskManager TaskManager { get; private set; }
    public ActivityHandler ActivityHandle { get; private set; }
    public ConsumablesStorage ConsumablesStorage { get; private set; }
    public ConsumableManager ConsumableManager { get; private set; }

    public int CurrentCharacter { get; private set; }
    public int CurrentSigninCount { get; private set; }
    public bool HasTodaySignined { get; private set; }

    public bool ShowUnclaimDailyTask { get; private set; }
    public bool ShowUnclaimMainTask { get; private set; }
    public bool ShowUnclaimMail { get; private set; }
    /// <summary>
    /// Unlike the other red-dot flags this one can also be set from outside, and LoadDataFromJson
    /// overwrites it whenever a reply carries redDots.
    /// </summary>
    public bool ShowUnclaimAchievement { get; set; }

    public bool isChildrensDayEventActive { get { return eventFlags.IsEventActive(ChildrensDayEvent); } }
    public bool isChildrensDayGemEventActive { get { return eventFlags.IsEventActive(ChildrensDayGemEvent); } }
    public bool isAdRewardActive { get { return eventFlags.IsEventActive(AdRewardEvent); } }
    public DateTime ChildrensDayGiftEndTime { get { return eventFlags.GetEventEndTime(ChildrensDayEvent); } }

    private GameState()
    {
        Wallet = new Wallet();
        GameTickets = new GameTickets();
        ShoppingCart = new ShoppingCart();
        OwnedCharacters = new CharacterManager();
        cardManage = new CardManage();
        bossManage = new BossManage();
        CardDealer = new CardDealHandler();
        dailyGiftHandle = new DailyGiftHandle();
        classicHandler = new ClassicHandler();
        pveHandler = new PveHandler();
        MissionChests = new CompleteBoxManager();
        MissionStatus = new MissionManager();
        ArenaOffice = new ArenaHandler();
        matchHandler = new MatchHandler();
        monthCardHandler = new MonthCardHandler();
        mailHandle = new MailHandle();
        TaskManager = new TaskManager();
        ActivityHandle = new ActivityHandler();
        ConsumablesStorage = new ConsumablesStorage();
        // The consumable manager is given the GameModifierController singleton here, once for the
        // life of this state.
        ConsumableManager = new ConsumableManager(Singleton<GameModifierController>.Instance);
    }

    public float GetCharacterSkillValue(CharacterDefinition.Skill skill, int level, int grade)
    {
        return skill.GetValue(level, grade);
    }

    /// <summary>
    /// Hands the events counted since the last scene load to analytics and starts counting anew.
    /// </summary>
    public void SendMiscDataAnalyticDatas()
    {
        EventCollector collector = Singleton<EventCollector>.Instance;
        // Each event goes out as its name and count joined by an underscore, so RunStarted counted
        // 3 times becomes RunStarted_3.
        foreach (KeyValuePair<GameEvent, int> pair in collector.GetOccurredEvents())
        {
            SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent(pair.Key + "_" + pair.Value, false);
        }
        // Clearing afterwards keeps the same occurrences from being sent twice.
        collector.ClearEvents();
    }

    /// <summary>
    /// A run starts: each consumable chosen for it is used up, and the server takes it off.
    /// </summary>
    public void UseActiveConsumables()
    {
        // The active consumables are copied into a queue first; the loop only reads it, and
        // SendConsumablesUsed later drains it one entry per request.
        var used = new Queue<ConsumableType>(ConsumableManager.GetAllActiveConsumables());
        foreach (ConsumableType type in used)
        {
            // Counts drop locally right away, before any server answer, and one ConsumableUsed
            // event fires per item.
            ConsumablesStorage.ModifyConsumableCount(type, -1);
            Singleton<EventController>.Instance.EventOccurred(GameEvent.ConsumableUsed);
        }
        SendConsumablesUsed(used);
    }

    /// <summary>
    /// One consumable/use at a time: the next goes once the server has answered the one before.
    /// </summary>
    private void SendConsumablesUsed(Queue<ConsumableType> used)
    {
        // An empty queue ends the chain, so a run with no active consumables sends nothing.
        if (used.Count == 0)
        {
            return;
        }
        // Each request removes one type, and the next is sent only from this reply's callback:
        // with three active consumables the server sees three sequential requests, each reply
        // loaded into the state before the next goes out.
        Singleton<GameController>.Instance.ServerHandler.DoRequest(new GenericRequest("consumable/use", "type", used.Dequeue().ToString()), json =>
        {
            NetworkRequestHandler.CheckResponseThenLoadGameState(json, true);
            SendConsumablesUsed(used);
        });
    }

    public void LoadDataFromJson(JSONObject state)
    {
        // Single objects are passed to their handler to merge, while the characters, cards and
        // items lists below are cleared and rebuilt whole, so a list in the reply replaces the old
        // one entirely.
        if (state.ContainsKey("wallet"))
        {
            Wallet.LoadFromJson(state.GetObject("wallet"));
        }
        if (state.ContainsKey("hearts"))
        {
            // Numbers arrive as JSON numbers and are truncated by the int cast, here and below.
            GameTickets.CurrentAmountInStorage = (int)state.GetNumber("hearts");
        }
        JSONArray characters = state.GetArray("characters");
        if (characters != null)
        {
            // Cleared first so characters missing from the reply do not linger; each entry needs
            // id, level and grade.
            OwnedCharacters.ClearAllCharacters();
            foreach (JSONValue entry in characters)
            {
                OwnedCharacters.SetCharacterData((int)entry.Obj.GetNumber("id"), (int)entry.Obj.GetNumber("level"), (int)entry.Obj.GetNumber("grade"));
            }
        }
        if (state.ContainsKey("currentCharacter"))
        {
            CurrentCharacter = (int)state.GetNumber("currentCharacter");
        }
        JSONArray cards = state.GetArray("cards");
        if (cards != null)
        {
            cardManage.InitCard();
            foreach (JSONValue entry in cards)
            {
                JSONObject card = entry.Obj;
                // A nonzero new field marks the card as newly gained.
                cardManage.AddCard(card.GetString("id"), (int)card.GetNumber("level"), (int)card.GetNumber("frags"), card.GetNumber("new") != 0);
            }
        }
        if (state.ContainsKey("bosses"))
        {
            bossManage.LoadFromJson(state.GetArray("bosses"));
        }
        JSONArray items = state.GetArray("items");
        if (items != null)
        {
            ConsumablesStorage.ClearOwnedConsumables();
            // Only resources of type CONSUMABLES are kept; Enum.Parse throws for an id that names
            // no ConsumableType member.
            foreach (ResourceContent item in Utility.LoadResourceContents(items))
            {
                if (item.type == ResourceType.CONSUMABLES)
                {
                    ConsumablesStorage.SetConsumableCount((ConsumableType)Enum.Parse(typeof(ConsumableType), item.id), (int)item.amount);
                }
            }
        }
        JSONObject signin = state.GetObject("signin");
        if (signin != null)
        {
            CurrentSigninCount = (int)signin.GetNumber("count");
            // today is a number in the reply, and any nonzero value counts as signed in today.
            HasTodaySignined = signin.GetNumber("today") != 0;
        }
        if (state.ContainsKey("dailyGift"))
        {
            dailyGiftHandle.LoadServerData(state.GetObject("dailyGift"));
        }
        JSONObject deals = state.GetObject("cardDeals");
        if (deals != null)
        {
            // Remaining deal counts for the coin deal and the two gem deals come first, then the
            // last time of each as the server's string.
            CardDealer.SetRestCoinDeals((int)deals.GetNumber("coin"));
            CardDealer.SetRestGem1Deals((int)deals.GetNumber("gem1"));
            CardDealer.SetRestGem2Deals((int)deals.GetNumber("gem2"));
            CardDealer.SetLastCoinDealTime(deals.GetString("coinTime"));
            CardDealer.SetLastGemDeal1Time(deals.GetString("gem1Time"));
            CardDealer.SetLastGemDeal2Time(deals.GetString("gem2Time"));
        }
        JSONObject pve = state.GetObject("pve");
        if (pve != null)
        {
            pveHandler.LoadFromJson(pve);
            // Missions and mission chests ride inside the pve object; missionChests is optional
            // and passed through as a long.
            MissionStatus.LoadFromJson(pve.GetArray("missions"));
            if (pve.ContainsKey("missionChests"))
            {
                MissionChests.SetFlag((long)pve.GetNumber("missionChests"));
            }
        }
        if (state.ContainsKey("arena"))
        {
            ArenaOffice.LoadFromJson(state.GetObject("arena"));
        }
        if (state.ContainsKey("match"))
        {
            matchHandler.LoadFromJson(state.GetObject("match"));
        }
        if (state.ContainsKey("monthCard"))
        {
            monthCardHandler.LoadFromJson(state.GetObject("monthCard"));
        }
        if (state.ContainsKey("notice"))
        {
            mailHandle.LoadNotice(state.GetObject("notice"));
        }
        JSONObject redDots = state.GetObject("redDots");
        if (redDots != null)
        {
            // Each red-dot flag is on when its number is nonzero, and all four are set together
            // whenever redDots is present.
            ShowUnclaimDailyTask = redDots.GetNumber("dailyTask") != 0;
            ShowUnclaimMainTask = redDots.GetNumber("mainTask") != 0;
            ShowUnclaimAchievement = redDots.GetNumber("achievement") != 0;
            ShowUnclaimMail = redDots.GetNumber("mail") != 0;
        }
        if (state.ContainsKey("events"))
        {
            // These flags decide the children's day and ad reward properties above.
            eventFlags.LoadFromJson(state.GetArray("events"));
        }
    }
}
