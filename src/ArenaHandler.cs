using System;
using System.Collections.Generic;
using Weldarix.JSON;

/// <summary>
/// The PvP ladder: the player's rank, the players near it to challenge, the top ranking and the
/// battle records.
/// </summary>
public class ArenaHandler
{
    public int CurrentRefreshCount { get; private set; }
    public List<RankingPlayerInfo> NearbyPlayers { get; private set; }
    public List<RankingInfo> TopPlayers { get; private set; }
    public List<PVPRecord> PvPRecords { get; private set; }

    /// <summary>
    /// The player challenged in the last battle, set by whoever starts it.
    /// </summary>
    public RankingPlayerInfo CurrentOpponent { get; set; }

    /// <summary>
    /// Whether the battle whose balance is shown was won; null after any other run.
    /// </summary>
    public bool? LastBattleWon { get; set; }

    private int rank;

    public ArenaHandler()
    {
        NearbyPlayers = new List<RankingPlayerInfo>();
        TopPlayers = new List<RankingInfo>();
        PvPRecords = new List<PVPRecord>();
    }

    public RankingInfo CurrentPlayerRank
    {
        get
        {
            GameController gc = Singleton<GameController>.Instance;
            return new RankingInfo(gc.UserName, gc.UserID, rank, gc.UserAvatar, VKSDK.GetCountry());
        }
    }

    public void RequestPVPInfos(Action<bool> callback)
    {
        RequestOpponents("pvp/info", callback);
    }

    /// <summary>
    /// New opponents; the server counts the refresh and takes its price.
    /// </summary>
    public void RequestMatchOpponent(Action<bool> callback)
    {
        RequestOpponents("pvp/refresh", callback);
    }

    /// <summary>
    /// Fights CurrentOpponent's defence; with none chosen (the play button beside the defence cards), the
    /// nearest player above on the ladder.
    /// </summary>
    public void StartBattle()
    {
        if (CurrentOpponent == null)
        {
            RequestPVPInfos(ok =>
            {
                CurrentOpponent = NearbyPlayers.FindLast(p => p.rankInfo.rank < rank);
                if (ok && CurrentOpponent != null)
                {
                    StartBattle();
                }
            });
            return;
        }
        Singleton<GameController>.Instance.StartRun(new GenericRequest("pvp/battle/start", "opponentId", CurrentOpponent.rankInfo.userID), WorldType.Endless);
    }

    public void RequestRanking(Action<bool> callback)
    {
        Send(new GenericRequest("pvp/ranking", null), callback, json =>
        {
            TopPlayers.Clear();
            foreach (JSONValue entry in json.GetArray("tops"))
            {
                TopPlayers.Add(new RankingInfo(entry.Obj));
            }
        });
    }

    public void RequestRankingPlayerInfo(RankingInfo info, Action<bool, RankingPlayerInfo> callback)
    {
        Singleton<GameController>.Instance.ServerHandler.DoRequest(new GenericRequest("pvp/detail", "userId", info.userID), json =>
        {
            bool ok = NetworkRequestHandler.CheckResponse(json, true);
            callback(ok, ok ? new RankingPlayerInfo(json.GetObject("player")) : null);
        }, true);
    }

    public void RequestRecords(Action<bool> callback)
    {
        Send(new GenericRequest("pvp/records", null), callback, json =>
        {
            PvPRecords.Clear();
            foreach (JSONValue entry in json.GetArray("records"))
            {
                PvPRecords.Add(new PVPRecord(entry.Obj));
            }
        });
    }

    /// <summary>
    /// Reads the "arena" part: {"rank", "refreshCount"}.
    /// </summary>
    public void LoadFromJson(JSONObject arena)
    {
        rank = (int)arena.GetNumber("rank");
        CurrentRefreshCount = (int)arena.GetNumber("refreshCount");
    }

    private void RequestOpponents(string service, Action<bool> callback)
    {
        Send(new GenericRequest(service, null), callback, json =>
        {
            LoadFromJson(json);
            NearbyPlayers.Clear();
            foreach (JSONValue entry in json.GetArray("opponents"))
            {
                NearbyPlayers.Add(new RankingPlayerInfo(entry.Obj));
            }
        });
    }

    private void Send(AbstractServiceRequest request, Action<bool> callback, Action<JSONObject> onAccepted)
    {
        Singleton<GameController>.Instance.ServerHandler.DoRequest(request, json =>
        {
            bool ok = NetworkRequestHandler.CheckResponseThenLoadGameState(json, true);
            if (ok)
            {
                onAccepted(json);
            }
            callback(ok);
        }, true);
    }
}
