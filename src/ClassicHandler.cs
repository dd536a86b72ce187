/*
 * Handles the server round trips of the classic endless mode: starting a run, settling its result
 * and fetching rankings. PlayTheGame checks tickets and calls Start; when Start succeeds it
 * switches the game mode, loads the running scene and creates currentEvent. Balance runs after the
 * run, posts the run statistics, stores lastScore, lastRewardCoins and rewardContents, and
 * finishes currentEvent. Balance needs currentEvent from Start and userRankEntry from
 * EndlessEnter, because it reads both. The rank requests turn each "tops" array into RankEntry
 * arrays through LoadEndlessRank.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Weldarix.JSON;
using Weldarix.Analytics.Event;

public class ClassicHandler
{
    /// <summary>
    /// Raised only from Balance, with the region and the new score, and only when that score beats
    /// the stored best.
    /// </summary>
    public event Action<int, int> ClassicNewScoreListeners;

    public EndlessLevelEvent currentEvent = null;

    public int myRank;
    public RankEntry userRankEntry;
    public RankEntry[] endlessRankTop;
    public RankEntry[] endlessRank;

    public int lastScore;
    public int lastRewardCoins;
    public List<ResourceContent> rewardContents = new List<ResourceContent>();

    /// <summary>
    /// The comparison is strict, so a score equal to the best is not a record: lastScore 1200
    /// against a stored 1000 is true, and 1000 against 1000 is false. The stored score comes from
    /// EndlessEnter and is not changed by Balance.
    /// </summary>
    public bool IsLastNewRecord
    {
        get
        {
            return lastScore > userRankEntry.score;
        }
    }
	
    /// <summary>
    /// When tickets cannot cover HeartCost_PVP, the purchase view opens and no request is sent. The
    /// region is taken from index 1 of the PvE handler's SelectLevel.
    /// </summary>
    public void PlayTheGame() {

        if (!GameState.Instance.GameTickets.CanAfford(GameDatas.configs.HeartCost_PVP)) {
            SceneSingleton<UIManage>.Instance.OpenStrengthBuyView();
            return;
        }

        int region = GameState.Instance.pveHandler.SelectLevel[1];
        Start(region);
       
    }

    public void BeginGameCallback(bool callback = false){
    }

	/// <summary>
	/// region is zero-based here but is sent as region + 1, so region 0 goes out as "region": 1.
	/// currentRegionIndex and the analytics event keep the zero-based value.
	/// </summary>
	public void Start (int region, Action callback = null)
	{
        var parameter = new List<Pair<string, JSONValue>>() {
            Pair.Of("region", (JSONValue)(region + 1)),
        };

        var req = new GenericRequest("endless/level/start", parameter);

        GameController.Instance.ServerHandler.DoRequest(req, (JSONObject json)=>{
            bool started = NetworkRequestHandler.CheckResponseThenLoadGameState(json, true);
            if (started)
            {
                // Card ids listed under virginCards are added to CardsNotUsedPreviouslyIngame.
                if (json.ContainsKey("virginCards"))
                {
                    var virginCards = json.GetArray("virginCards");
                    foreach (var virginCard in virginCards)
                    {
                        GameController.Instance.CardsNotUsedPreviouslyIngame.Add(virginCard.Str);
                    }
                }
                
                // The caller's callback runs before the game mode is switched and the scene change
                // starts.
                if (callback != null)
                    callback();
                
                GameController.CurrentGameMode = GameController.GameMode.Classic;
                GameInitializer.currentWorldType = WorldType.Classic;
                GameInitializer.currentRegionIndex = region;
                GameController.Instance.GoToRunningScene(true);
                
                // 上报开始游戏的事件
                currentEvent = new EndlessLevelEvent(region.ToString(), false);
            }
        }, true);
    }

	/// <summary>
	/// region is sent exactly as passed, without the + 1 that Start adds. finalScore is not posted
	/// to the server; it goes only to the analytics event.
	/// </summary>
	public void Balance (int region, int distance, int destruction, int diamonds, int lolipops,
                         float scoreExtra, float coinExtra, int finalScore, Action<bool> callback = null)
	{
        // The same run time is sent as succeedRecord and recorded on the analytics event.
        var runTime = GameController.Instance.LastRunTime;

        var paras = new List<Pair<string, JSONValue>>() {
            Pair.Of("region", (JSONValue)region),
            Pair.Of("distance", (JSONValue)distance),
            Pair.Of("scoreExtra", (JSONValue)scoreExtra),
            Pair.Of("coinExtra", (JSONValue)coinExtra),
            Pair.Of("succeedRecord", (JSONValue)runTime), // 时间
            Pair.Of("destruction", (JSONValue)destruction), // 怪物破坏的数量：
            Pair.Of("baseDiamonds", (JSONValue)diamonds), //钻石
        };

        // The fever count is added only when a FeverController exists in the current scene.
        if (SceneSingleton<FeverController>.DoesInstanceExist)
        {
            paras.Add(Pair.Of("fever", (JSONValue)SceneSingleton<FeverController>.Instance.IntoFeverCount));
        }
 
        var collectBuff = EventCollectorInGame.Instance;
        // The cardEffect and buff objects are added only when their counts are above zero, so
        // those keys are missing otherwise. The three counters below are always sent.
        if (collectBuff.GetCardCount() > 0)
        {
            var cardEffect = new JSONObject();
            foreach(var card in collectBuff.GetCardActived()){
                cardEffect.Add(card.Key, card.Value);
            }
            paras.Add(Pair.Of("cardEffect", (JSONValue)cardEffect));
        }

        if (collectBuff.GetBuffCount() > 0)
        {
            var buff = new JSONObject();
            foreach (var effect in collectBuff.GetCollectedBuff())
            {
                // Buff keys are turned into strings with ToString, because JSON object keys must
                // be strings.
                buff.Add(effect.Key.ToString(), effect.Value);
            }
            paras.Add(Pair.Of("buff", (JSONValue)buff));
        }

        paras.Add(Pair.Of("stompableKilled", (JSONValue)collectBuff.GetStompableKilledCount()));
        paras.Add(Pair.Of("diamonds", (JSONValue)collectBuff.GetDiamondsCollectCount()));
        paras.Add(Pair.Of("buildingBroken", (JSONValue)collectBuff.GetBuildingDestroyedCount()));

		var req = new GenericRequest("endless/level/end", paras);
		GameController.Instance.ServerHandler.DoRequest(req, (JSONObject json)=>{
			bool ok = NetworkRequestHandler.CheckResponseThenLoadGameState(json, true);
            if (ok)
            {
                // Sets the main menu shortcut to Go2Balance.
                GameController.CurrentShotcut = GameController.MainMenuShotcut.Go2Balance;

                // Coins and score are overwritten only when present in the reply; otherwise the
                // values from the previous run remain.
                if (json.ContainsKey("coins"))
                {
                    lastRewardCoins = (int)json.GetNumber("coins");
                }

                if (json.ContainsKey("score"))
                {
                    lastScore = (int)json.GetNumber("score");
                }

                // The reward list is always reset, so a reply without "rewards" leaves an empty
                // list rather than the previous run's rewards.
                rewardContents = new List<ResourceContent>();

                if (json.ContainsKey("rewards"))
                {
                    rewardContents = Utility.LoadResourceContents(json.GetArray("rewards"));
                }

                // With no "win" key the result is null; any non-zero number means won.
                GameState.Instance.ArenaOffice.LastBattleWon = json.ContainsKey("win") ? json.GetNumber("win") != 0 : (bool?)null;

                if (ClassicNewScoreListeners != null && IsLastNewRecord)
                {
                    ClassicNewScoreListeners(region, lastScore);
                }

                // Needs currentEvent from a successful Start and userRankEntry from EndlessEnter.
                // The event is closed with result 1 for a new record and 0 otherwise.
                currentEvent.SetInfo(finalScore, distance, runTime);
                currentEvent.SetResultAndSend(IsLastNewRecord ? 1 : 0);

            }

            // The callback gets the real result even on failure, and the loading flag is set on
            // both paths so the loading screen can continue.
            if(callback != null)callback(ok);
 
            SceneSingletonRequireExisting<Loading>.Instance.IsReadyToLoadScene = true;
        }, true);
    }


    /// <summary>
    /// Builds one RankEntry per element in the server's order; an empty array gives an empty
    /// result.
    /// </summary>
    RankEntry[] LoadEndlessRank(JSONArray rank) {
        RankEntry[] entries = new RankEntry[rank.Length];

        for(int i = 0; i < rank.Length; i++) {
            int uid = (int)rank[i].Obj.GetNumber("userId");
            int score = (int)rank[i].Obj.GetNumber("score");
            string name = rank[i].Obj.GetString("name");
            string county = rank[i].Obj.GetString("country");

            entries[i] = new RankEntry(uid, score, name, county);
        }

        return entries;
    }


    /// <summary>
    /// A rank of 0 means the user has no entry. In that case a placeholder with score 0 is built
    /// from the local user id, name and SDK country instead of reading "self". The callback runs
    /// only on success.
    /// </summary>
    public void EndlessEnter(Action callback, int region) {
        var req = new GenericRequest("endless/enter", new List<Pair<string, JSONValue>>() {
            Pair.Of("region", (JSONValue)region), });

        GameController.Instance.ServerHandler.DoRequest(req, delegate(JSONObject json) {

            bool ok = false;
            ok = NetworkRequestHandler.CheckResponseThenLoadGameState(json, true);

            if(ok) {

                myRank = (int)json.GetNumber("rank");
				if (myRank == 0)
				{
					string country = "UN";
					country = VKSDK.GetCountry();
					userRankEntry = new RankEntry(GameController.Instance.UserID, 0, GameController.Instance.UserName, country);
				}
				else
				{
                	JSONObject self = json.GetObject("self");
                	int uid = (int)self.GetNumber("userId");
                	int score = (int)self.GetNumber("score");
                	string name = self.GetString("name");
                	string county = self.GetString("country");
                
                	userRankEntry = new RankEntry(uid, score, name, county);
				}

                // The top list from this call goes to endlessRankTop, while EndlessTops fills
                // endlessRank separately.
                endlessRankTop = LoadEndlessRank(json.GetArray("tops"));
                callback();
            }

        }, true);
    }




    /// <summary>
    /// Refreshes only endlessRank; the callback is not called on failure.
    /// </summary>
    public void EndlessTops(Action callback, int region) {

        var req = new GenericRequest("endless/tops", new List<Pair<string, JSONValue>>() {
            Pair.Of("region", (JSONValue)region), });

        GameController.Instance.ServerHandler.DoRequest(req, delegate(JSONObject json) {

            bool ok = false;
            ok = NetworkRequestHandler.CheckResponseThenLoadGameState(json, true);

            if(ok) {

                endlessRank = LoadEndlessRank(json.GetArray("tops"));

                callback();
            }

        }, true);
    }



    /// <summary>
    /// Passes the detail's name, avatar and cards strings to the callback as they arrive; the
    /// callback is not called on failure.
    /// </summary>
    public void EndlessDetail(int userId, int region, Action<string, string, string> callback) {
        var req = new GenericRequest("endless/detail", new List<Pair<string, JSONValue>>() {
            Pair.Of("region", (JSONValue)region),
            Pair.Of("userId", (JSONValue)userId), });

        GameController.Instance.ServerHandler.DoRequest(req, delegate(JSONObject json) {

            bool ok = false;
            ok = NetworkRequestHandler.CheckResponseThenLoadGameState(json, true);

            if(ok) {

                JSONObject detail = json.GetObject("detail");

                string name = detail.GetString("name");
                string avatar = detail.GetString("avatar");
                string cards = detail.GetString("cards");

                callback(name, avatar, cards);
            }

        }, true);
    }



    /// <summary>
    /// Posts the coin amount under "coin"; updated balances come from
    /// CheckResponseThenLoadGameState, and the callback runs only on success.
    /// </summary>
    public void EndlessBalanceTwo(Action callback, int coinAmount) {
        var req = new GenericRequest("endless/level/double", new List<Pair<string, JSONValue>>() {
            Pair.Of("coin", (JSONValue)coinAmount), });

        GameController.Instance.ServerHandler.DoRequest(req, delegate(JSONObject json) {

            bool ok = false;
            ok = NetworkRequestHandler.CheckResponseThenLoadGameState(json, true);

            if(ok) {
                callback();
            }

        }, true);
    }

    /// <summary>
    /// Uses CheckResponse instead of the variant that loads game state, so local state is not
    /// reloaded. Unlike the other rank calls, it reports failure as (false, -1, null, null). The
    /// local myRank hides the field, so this call never changes the field.
    /// </summary>
    public void GetEndlessTimingRank(int type, Action< bool, int, RankEntry, RankEntry[] > callback) {

        // Uses the single-pair GenericRequest constructor, with type converted to a JSONValue.
        var req = new GenericRequest("endless/timing/enter", "type", type);
        GameController.Instance.ServerHandler.DoRequest(req, delegate(JSONObject json) {
            bool ok = false;
            ok = NetworkRequestHandler.CheckResponse(json, true);
            if(ok) {
                int myRank = (int)json.GetNumber("rank");
                RankEntry myInfo = null;
                if (myRank == 0)
                {
                    string country = "UN";
                    country = VKSDK.GetCountry();
                    myInfo = new RankEntry(GameController.Instance.UserID, 0, GameController.Instance.UserName, country);
                }
                else
                {
                    JSONObject self = json.GetObject("self");
                    int uid = (int)self.GetNumber("userId");
                    int score = (int)self.GetNumber("score");
                    string name = self.GetString("name");
                    string county = self.GetString("country");
                    myInfo =new RankEntry(uid, score, name, county);
                }
				
                var rank = LoadEndlessRank(json.GetArray("tops"));
                callback(true, myRank, myInfo, rank);
            } else {
                callback(false, -1, null, null);
            }
        }, true);
    }

    /// <summary>
    /// Plain data holder for one ranking row; county holds the server's "country" field.
    /// </summary>
    public class RankEntry {
        public int userId;
        public int score;
        public string name;
        public string  county;

        public RankEntry(int userId, int score, string name, string county) {
            this.userId = userId;
            this.score = score;
            this.name = name;
            this.county = county;
        }
    }

}
