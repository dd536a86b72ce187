/*
 * Boot makes sure a device id exists and sends the login. OnLogin stores the token and server
 * time, applies the settings and gameState, then opens either the practice run or the menu.
 * LoadDataFromJson is public, so the gameState of other replies passes through the same path.
 * StartRun chains the ranking entry, the server request and the scene load in that order. Network
 * failures end in ShowRetryPanel or ServerErrorOccurred.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Weldarix.JSON;
using Weldarix.Analytics.Event;

/// <summary>
/// Lives for the whole run: logs in, keeps the account and settings, and moves between the menu
/// and the running scene. The player's progress is in GameState.
/// </summary>
public class GameController
{
    public enum GameMode
    {
        Mission,
        Classic,
        Exercise,
    }

    public enum MainMenuShotcut
    {
        None,
        GoPveExit,
        Go2Balance,
        Go2PvpConfig,
    }

    /// <summary>
    /// The furthest PvE level the player has won.
    /// </summary>
    public class LastSucceedStage
    {
        public int difficulty;
        public int regionIndex;
        public int subIndex;
    }

    public const string MenuSceneName = "MainMenu";
    public const string RunningSceneName = "Running";
    private const string AccessTokenPref = "AccessToken";
    private const string DeviceIdPref = "DeviceId";

    /// <summary>
    /// These are static and read by the scene that loads next, so they must be set before
    /// GoToRunningScene or a menu load.
    /// </summary>
    public static GameMode CurrentGameMode { get; set; }
    public static MainMenuShotcut CurrentShotcut { get; set; }

    public static GameController Instance
    {
        get { return Singleton<GameController>.Instance; }
    }

    private readonly ServerHandler serverHandler = new ServerHandler();
    private readonly CustomMetaEventHandler metaEventsHandler = new CustomMetaEventHandler();
    private readonly NotificationHandler notifications = new LocalNotifications();
    /// <summary>
    /// Card ids as the server sent them; SelectedCards and SelectedBossCards turn them into
    /// definitions on each read.
    /// </summary>
    private readonly List<string> equippedCards = new List<string>();
    private readonly List<string> equippedBossCards = new List<string>();
    private string accessToken;
    /// <summary>
    /// Set by GoToRunningScene and used as the zero point of LastRunTime.
    /// </summary>
    private float runStartTime;

    public ServerHandler ServerHandler { get { return serverHandler; } }
    public CustomMetaEventHandler MetaEventsHandler { get { return metaEventsHandler; } }
    public NotificationHandler systemNotification { get { return notifications; } }
    public IAdvertisementHandler ADHandler { get { return AdvertisementHandler.Instance; } }

    public int UserID { get; private set; }
    public string UserName { get; private set; }
    public string UserAvatar { get; private set; }
    public int RenameCount { get; private set; }
    public LastSucceedStage lastSucceedStage { get; private set; }

    public bool ShowCardGift1 { get; private set; }
    public bool ShowSpecialGift { get; private set; }
    public bool CanBuyCoinsGift { get; private set; }
    public bool CanBuyChildrenDayGift { get; private set; }
    public string CrossPromoAppId { get; private set; }

    public bool HaveShownNotice { get; set; }
    public bool MusicEnable { get; set; }
    public bool SFXEnable { get; set; }

    /// <summary>
    /// Cards the player brings into a level for the first time, as the level start reports them.
    /// </summary>
    public List<string> CardsNotUsedPreviouslyIngame { get; private set; }

    public bool NeedResetCamera
    {
        get { return Utility.NeedResetUI(); }
    }

    /// <summary>
    /// Seconds since the running scene was entered.
    /// </summary>
    public float LastRunTime
    {
        get { return Time.time - runStartTime; }
    }

    public List<CardDefinition> SelectedCards
    {
        get { return CardDefinitionsOf(equippedCards); }
    }

    public List<CardDefinition> SelectedBossCards
    {
        get { return CardDefinitionsOf(equippedBossCards); }
    }

    public CharacterDefinition SelectedCharacter
    {
        get { return CharacterDefinitions.GetCharacterDefinition(Singleton<GameState>.Instance.CurrentCharacter); }
    }

    private GameController()
    {
        lastSucceedStage = new LastSucceedStage();
        CardsNotUsedPreviouslyIngame = new List<string>();
        // Stored as "Y" or another string; both settings are on when nothing was saved yet.
        MusicEnable = PlayerPrefs.GetString("BGMEnable", "Y") == "Y";
        SFXEnable = PlayerPrefs.GetString("SFXEnable", "Y") == "Y";
        // Empty until a login returns a token; it is sent unchanged in the login request.
        accessToken = PlayerPrefs.GetString(AccessTokenPref, string.Empty);
    }

    /// <summary>
    /// Logs in with this device and the saved social token, takes the state and settings the server
    /// sends, and opens the main menu.
    /// </summary>
    public void Boot()
    {
        HttpRequestDispatcher dispatcher = SceneSingleton<HttpRequestDispatcher>.Instance;
        // Network errors on requests without their own handler go to the retry panel.
        dispatcher.DefaultOnNetworkErrorHandler = ShowRetryPanel;
        string deviceId = PlayerPrefs.GetString(DeviceIdPref, string.Empty);
        // Generated once as 32 hex digits (Guid format "N") and saved at once, so later launches
        // log in as the same device.
        if (string.IsNullOrEmpty(deviceId))
        {
            deviceId = Guid.NewGuid().ToString("N");
            PlayerPrefs.SetString(DeviceIdPref, deviceId);
            PlayerPrefs.Save();
        }
        var request = new GenericRequest("login", new List<Pair<string, JSONValue>>
        {
            Pair.Of("deviceId", (JSONValue)deviceId),
            Pair.Of("accessToken", (JSONValue)accessToken),
            Pair.Of("language", (JSONValue)FontManage.ActiveLanguage),
        });
        serverHandler.DoRequest(request, OnLogin, true);
    }

    private void OnLogin(JSONObject json)
    {
        if (!NetworkRequestHandler.CheckResponse(json, true))
        {
            return;
        }
        // A new token from the server is kept in memory and also saved in the prefs for the next
        // launch.
        if (json.ContainsKey("accessToken"))
        {
            SetAccessToken(json.GetString("accessToken"));
            SetSavedAccessToken(accessToken);
        }
        DateTime serverTime;
        // A server time that cannot be parsed leaves TimeManager unchanged.
        if (DateTime.TryParse(json.GetString("serverTime"), out serverTime))
        {
            Singleton<TimeManager>.Instance.SetServerTime(serverTime);
        }
        // Settings load before the state, and the store is set up only after both.
        LoadSettings(json.GetObject("settings"));
        LoadDataFromJson(json);
        serverHandler.InitStore();
        // The first launch is the practice run; its end sets the tutorials up (FirstRunTutorialDone).
        if (!metaEventsHandler.DoesMetaEventExist(typeof(IngameTutorialSequence).ToString()))
        {
            CurrentGameMode = GameMode.Exercise;
            GameInitializer.currentWorldType = WorldType.Tutorial;
            GoToRunningScene(false);
            return;
        }
        // Custom sequences are set up only on the menu path, after LoadDataFromJson has filled the
        // meta events.
        Singleton<CustomSequenceManager>.Instance.Initialize(MetaEventsHandler);
        // Reset on each login so the notice can show once again.
        HaveShownNotice = false;
        SceneManager.LoadScene(MenuSceneName);
    }

    /// <summary>
    /// Server overrides of the configuration tables; each part is optional.
    /// </summary>
    private void LoadSettings(JSONObject settings)
    {
        if (settings == null)
        {
            return;
        }
        GameState state = Singleton<GameState>.Instance;
        // The task tables get their arrays even when absent; the other tables load only when their
        // key is present.
        state.TaskManager.Definitions.LoadNewSettings_main(settings.GetArray("mainTasks"));
        state.TaskManager.Definitions.LoadNewSettings_daily(settings.GetArray("dailyTasks"));
        if (settings.ContainsKey("matches"))
        {
            GameDatas.matches.LoadNewSettings(settings.GetArray("matches"));
        }
        if (settings.ContainsKey("dailyGifts"))
        {
            GameDatas.dailyGifts.LoadNewSettings(settings.GetObject("dailyGifts"));
        }
        if (settings.ContainsKey("signin"))
        {
            GameDatas.signinGifts.LoadNewSettings(settings.GetArray("signin"));
        }
    }

    /// <summary>
    /// Applies the "gameState" of a server reply; parts it leaves out stay as they are.
    /// </summary>
    public void LoadDataFromJson(JSONObject response)
    {
        // A null response or one without gameState changes nothing.
        JSONObject state = response == null ? null : response.GetObject("gameState");
        if (state == null)
        {
            return;
        }
        JSONObject user = state.GetObject("user");
        if (user != null)
        {
            UserID = (int)user.GetNumber("id");
            UserName = user.GetString("name");
            UserAvatar = user.GetString("avatar");
            RenameCount = (int)user.GetNumber("renameCount");
        }
        JSONObject offers = state.GetObject("offers");
        if (offers != null)
        {
            // Any non-zero number counts as true.
            ShowCardGift1 = offers.GetNumber("cardGift1") != 0;
            ShowSpecialGift = offers.GetNumber("specialGift") != 0;
            CanBuyCoinsGift = offers.GetNumber("coinsGift") != 0;
            CanBuyChildrenDayGift = offers.GetNumber("childrenDayGift") != 0;
            CrossPromoAppId = offers.GetString("crossPromoAppId");
        }
        JSONArray metaEvents = state.GetArray("metaEvents");
        if (metaEvents != null)
        {
            var data = new Dictionary<string, int>();
            foreach (JSONValue entry in metaEvents)
            {
                // A duplicate id keeps its last value.
                data[entry.Obj.GetString("id")] = (int)entry.Obj.GetNumber("value");
            }
            metaEventsHandler.SetData(data);
        }
        JSONObject stage = state.GetObject("lastSucceedStage");
        if (stage != null)
        {
            lastSucceedStage.difficulty = (int)stage.GetNumber("difficulty");
            // The JSON keys "region" and "sub" fill regionIndex and subIndex.
            lastSucceedStage.regionIndex = (int)stage.GetNumber("region");
            lastSucceedStage.subIndex = (int)stage.GetNumber("sub");
        }
        JSONObject equipped = state.GetObject("equipped");
        if (equipped != null)
        {
            // If "equipped" is present but lacks one array, ReadIds clears that list.
            ReadIds(equipped.GetArray("weldarixCards"), equippedCards);
            ReadIds(equipped.GetArray("bossCards"), equippedBossCards);
        }
        // GameState reads the same object last, after the account fields.
        Singleton<GameState>.Instance.LoadDataFromJson(state);
    }

    private static void ReadIds(JSONArray array, List<string> ids)
    {
        // Cleared before the null check, so a missing array leaves the list empty.
        ids.Clear();
        if (array == null)
        {
            return;
        }
        foreach (JSONValue id in array)
        {
            ids.Add(id.Str);
        }
    }

    private static List<CardDefinition> CardDefinitionsOf(List<string> ids)
    {
        var cards = new List<CardDefinition>();
        foreach (string id in ids)
        {
            // Ids without a definition are skipped, so the result can be shorter than the id list.
            CardDefinition def = GameDatas.cards.GetCardDefinition(id);
            if (def != null)
            {
                cards.Add(def);
            }
        }
        return cards;
    }

    public void SetAccessToken(string token)
    {
        accessToken = token;
    }

    public void SetSavedAccessToken(string token)
    {
        PlayerPrefs.SetString(AccessTokenPref, token);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Pending meta events are sent first, so tutorial progress made in the menu is kept.
    /// </summary>
    public void GoToRunningScene(bool commitMetaEvents)
    {
        if (commitMetaEvents)
        {
            metaEventsHandler.CommitPendingChanges();
        }
        // The timer is reset just before the load, so LastRunTime counts from the start of the
        // run.
        runStartTime = Time.time;
        SceneManager.LoadScene(RunningSceneName);
    }

    /// <summary>
    /// Starts a run the server must first accept, such as a match or a PvP battle, in the world of
    /// the selected region. Like an endless run, it enters the region's ranking first and ends
    /// through ClassicHandler.Balance. A PvP battle's answer names the opponent with his defence.
    /// </summary>
    public void StartRun(AbstractServiceRequest request, WorldType world)
    {
        ClassicHandler classic = Singleton<GameState>.Instance.classicHandler;
        // The region comes from SelectLevel[1]. EndlessEnter gets region + 1 while the world uses
        // region itself, so region 2 passes 3.
        int region = Singleton<GameState>.Instance.pveHandler.SelectLevel[1];
        // The request is sent only from EndlessEnter's callback, and the scene loads only after
        // the server accepts the reply. A refused reply stops here and stays in the menu.
        classic.EndlessEnter(() => serverHandler.DoRequest(request, json =>
        {
            if (!NetworkRequestHandler.CheckResponseThenLoadGameState(json, true))
            {
                return;
            }
            JSONObject opponent = json.GetObject("opponent");
            // When there is no opponent, the previous CurrentOpponent is left as it was.
            if (opponent != null)
            {
                Singleton<GameState>.Instance.ArenaOffice.CurrentOpponent = new RankingPlayerInfo(opponent);
            }
            CurrentGameMode = GameMode.Classic;
            GameInitializer.currentWorldType = world;
            GameInitializer.currentRegionIndex = region;
            classic.currentEvent = new EndlessLevelEvent(region.ToString(), false);
            // Cleared on every accepted run, so a reply without virginCards leaves the list empty.
            CardsNotUsedPreviouslyIngame.Clear();
            JSONArray virginCards = json.GetArray("virginCards");
            if (virginCards != null)
            {
                foreach (JSONValue card in virginCards)
                {
                    CardsNotUsedPreviouslyIngame.Add(card.Str);
                }
            }
            GoToRunningScene(true);
        }, true), region + 1);
    }

    /// <summary>
    /// The client no longer matches the server: reload the menu, after logging in again when
    /// reloadFromServer is set.
    /// </summary>
    public void ClientIsOutOfSync(bool reloadScene, bool reloadFromServer)
    {
        CurrentShotcut = MainMenuShotcut.None;
        // reloadFromServer wins, and reloadScene is then ignored, because Boot's OnLogin loads the
        // menu or the practice run itself.
        if (reloadFromServer)
        {
            Boot();
        }
        else if (reloadScene)
        {
            SceneManager.LoadScene(MenuSceneName);
        }
    }

    /// <summary>
    /// A refused request: a stale session logs in again; other errors are told to the player in the
    /// prompt box when the menu is up, and logged otherwise.
    /// </summary>
    public void ServerErrorOccurred(string code, string message)
    {
        DebugUtil.Warn("Server error " + code + ": " + message);
        // An invalid session always leads to a full login again, even without any UI.
        if (code == NetworkingProperties.ServerErrorInvalidSessionToken)
        {
            ClientIsOutOfSync(true, true);
            return;
        }
        // Without a UIManage in the scene, only the warning is logged.
        if (!SceneSingleton<UIManage>.DoesInstanceExist)
        {
            return;
        }
        UI_promptBox promptBox = SceneSingleton<UIManage>.Instance.promptBoxScript;
        if (code == NetworkingProperties.ServerErrorServerUnreachable)
        {
            promptBox.OffLine();
            return;
        }
        string text = message;
        // Force-update and maintenance show a translation keyed by the code. Other errors show the
        // server's message, or the code when the message is empty.
        if (code == NetworkingProperties.ServerErrorForceUpdate || code == NetworkingProperties.ServerErrorMaintenance)
        {
            text = Translatable.GetTranslation("UI.Common.ServerError." + code);
        }
        promptBox.Show(Translatable.GetTranslation("UI.Common.Notice"), string.IsNullOrEmpty(text) ? code : text,
            Translatable.GetTranslation("UI.Common.OK"), null);
    }

    private void ShowRetryPanel(string error, AbstractServiceRequest request, Action<JSONObject> callback)
    {
        // Inactive children are searched too. Without a panel the error is handled like an
        // unreachable server, and the request is not retried.
        RetryPanel panel = SceneSingleton<UIManage>.DoesInstanceExist ? SceneSingleton<UIManage>.Instance.GetComponentInChildren<RetryPanel>(true) : null;
        if (panel == null)
        {
            ServerErrorOccurred(NetworkingProperties.ServerErrorServerUnreachable, error);
            return;
        }
        panel.Show(error, request, callback);
    }
}
