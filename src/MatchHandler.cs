using System;
using UnityEngine;
using Weldarix.JSON;

/// <summary>
/// Championship matches: whether one runs now and how long until it ends or the next starts.
/// </summary>
public class MatchHandler
{
    public bool IsMatchEnabled { get; private set; }

    private double startAt;
    private double endAt;
    private MatchType currentType;

    /// <summary>
    /// Seconds left, counted on the realtimeSinceStartup clock from when the server told them.
    /// </summary>
    public double TimeSpanToMatchStart
    {
        get { return Math.Max(0, startAt - Time.realtimeSinceStartup); }
    }

    public double TimeSpanToMatchEnd
    {
        get { return Math.Max(0, endAt - Time.realtimeSinceStartup); }
    }

    /// <summary>
    /// Pays the match's ticket and enters it; false when no match runs or the server refuses.
    /// </summary>
    public void TryEnterMatch(MatchType type, Action<bool> callback)
    {
        currentType = type;
        GameDataMatches.MatchDatas match = GameDatas.matches.GetMatchData(type);
        if (!IsMatchEnabled || match == null)
        {
            callback(false);
            return;
        }
        Singleton<GameState>.Instance.Wallet.TryPurchaseItem(match.ticketType, match.ticketPrice, (coins, gems) =>
        {
            Singleton<GameController>.Instance.ServerHandler.DoRequest(new GenericRequest("match/enter", "type", type.ToString()),
                json => callback(NetworkRequestHandler.CheckResponseThenLoadGameState(json, true)), true);
        });
    }

    /// <summary>
    /// Plays the entered match.
    /// </summary>
    public void StartMatch(MatchType type)
    {
        Singleton<GameController>.Instance.StartRun(new GenericRequest("match/start", "type", type.ToString()), WorldType.Match);
    }

    /// <summary>
    /// The ranking of the running match of the type entered last: the player's rank (0 when unranked), his entry
    /// and the top entries.
    /// </summary>
    public void RequestRanking(Action<bool, int, ClassicHandler.RankEntry, ClassicHandler.RankEntry[]> callback)
    {
        Singleton<GameController>.Instance.ServerHandler.DoRequest(new GenericRequest("match/ranking", "type", currentType.ToString()), json =>
        {
            if (!NetworkRequestHandler.CheckResponse(json, true))
            {
                callback(false, -1, null, null);
                return;
            }
            JSONArray tops = json.GetArray("tops");
            var entries = new ClassicHandler.RankEntry[tops.Length];
            for (int i = 0; i < tops.Length; i++)
            {
                entries[i] = ToRankEntry(tops[i].Obj);
            }
            callback(true, (int)json.GetNumber("rank"), ToRankEntry(json.GetObject("self")), entries);
        }, true);
    }

    private static ClassicHandler.RankEntry ToRankEntry(JSONObject entry)
    {
        return new ClassicHandler.RankEntry((int)entry.GetNumber("userId"), (int)entry.GetNumber("score"), entry.GetString("name"), entry.GetString("country"));
    }

    /// <summary>
    /// Reads the "match" part: {"enabled": 0|1, "secondsToStart", "secondsToEnd"}.
    /// </summary>
    public void LoadFromJson(JSONObject match)
    {
        IsMatchEnabled = match.GetNumber("enabled") != 0;
        startAt = Time.realtimeSinceStartup + match.GetNumber("secondsToStart");
        endAt = Time.realtimeSinceStartup + match.GetNumber("secondsToEnd");
    }
}
