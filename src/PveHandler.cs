using System;
using System.Collections.Generic;
using Weldarix.JSON;

/// <summary>
/// Story mode: the selected level, the stars won per level and the claimed star chests. Regions and
/// levels are 0-based here; chest ids run 1..3 for normal and 4..6 for hard difficulty.
/// </summary>
public class PveHandler
{
    /// <summary>
    /// [difficulty, region, level]
    /// </summary>
    public int[] SelectLevel { get; private set; }

    private readonly Dictionary<int, int> stars = new Dictionary<int, int>();
    private readonly HashSet<int> claimedChests = new HashSet<int>();
    private string serverSelected;

    public PveHandler()
    {
        SelectLevel = new int[3];
    }

    public void SetSelectLevel(int difficulty, int region, int level)
    {
        SelectLevel = new[] { difficulty, region, level };
    }

    public int GetSceneStarAmount(int region, int difficulty)
    {
        int amount = 0;
        foreach (KeyValuePair<int, int> pair in stars)
        {
            if (pair.Key / 10000 == difficulty && pair.Key / 100 % 100 == region)
            {
                amount += pair.Value;
            }
        }
        return amount;
    }

    /// <summary>
    /// True when chest chestIndex + 1 of the region has its star threshold (one, two or three stars a
    /// level) reached and is not claimed yet.
    /// </summary>
    public bool GetChestState(int region, int chestIndex)
    {
        if (claimedChests.Contains(region * 10 + chestIndex + 1))
        {
            return false;
        }
        int needed = GameDatas.levels.GetRegionLevelCount(region) * (chestIndex % 3 + 1);
        return GetSceneStarAmount(region, chestIndex / 3) >= needed;
    }

    /// <summary>
    /// Asks for the current story progress before the level map opens.
    /// </summary>
    public void Entrance(Action<bool> callback)
    {
        Singleton<GameController>.Instance.ServerHandler.DoRequest(new GenericRequest("pve/enter", null),
            json => callback(NetworkRequestHandler.CheckResponseThenLoadGameState(json, true)), true);
    }

    /// <summary>
    /// Starts the selected level; the server takes the hearts.
    /// </summary>
    public void Start(Action<bool> callback, bool isTutorial)
    {
        var request = new GenericRequest("pve/level/start", new List<Pair<string, JSONValue>>
        {
            Pair.Of("difficulty", (JSONValue)SelectLevel[0]),
            Pair.Of("region", (JSONValue)SelectLevel[1]),
            Pair.Of("sub", (JSONValue)SelectLevel[2]),
            Pair.Of("tutorial", (JSONValue)isTutorial),
        });
        Singleton<GameController>.Instance.ServerHandler.DoRequest(request,
            json => callback(NetworkRequestHandler.CheckResponseThenLoadGameState(json, true)), true);
    }

    /// <summary>
    /// Ends the selected level with the stars its mission reached; the server keeps the best and unlocks the next level.
    /// The run's distance and event counts go with it, as the endless end sends them, for the tasks.
    /// </summary>
    public void End(Action<bool> callback, int stars, int distance)
    {
        EventCollectorInGame collected = EventCollectorInGame.Instance;
        var cardEffect = new JSONObject();
        foreach (KeyValuePair<string, int> card in collected.GetCardActived())
        {
            cardEffect.Add(card.Key, card.Value);
        }
        var request = new GenericRequest("pve/level/end", new List<Pair<string, JSONValue>>
        {
            Pair.Of("difficulty", (JSONValue)SelectLevel[0]),
            Pair.Of("region", (JSONValue)SelectLevel[1]),
            Pair.Of("sub", (JSONValue)SelectLevel[2]),
            Pair.Of("stars", (JSONValue)stars),
            Pair.Of("distance", (JSONValue)distance),
            Pair.Of("fever", (JSONValue)(SceneSingleton<FeverController>.DoesInstanceExist ? SceneSingleton<FeverController>.Instance.IntoFeverCount : 0)),
            Pair.Of("cardEffect", (JSONValue)cardEffect),
            Pair.Of("stompableKilled", (JSONValue)collected.GetStompableKilledCount()),
            Pair.Of("diamonds", (JSONValue)collected.GetDiamondsCollectCount()),
            Pair.Of("buildingBroken", (JSONValue)collected.GetBuildingDestroyedCount()),
        });
        Singleton<GameController>.Instance.ServerHandler.DoRequest(request,
            json => callback(NetworkRequestHandler.CheckResponseThenLoadGameState(json, true)), true);
    }

    /// <summary>
    /// Claims a star chest; region is 1-based as the server counts.
    /// </summary>
    public void Chest(Action<bool, List<ResourceContent>> callback, int chestId, int region)
    {
        var request = new GenericRequest("pve/chest", new List<Pair<string, JSONValue>>
        {
            Pair.Of("region", (JSONValue)region),
            Pair.Of("chestId", (JSONValue)chestId),
        });
        Singleton<GameController>.Instance.ServerHandler.DoRequest(request, json =>
        {
            bool ok = NetworkRequestHandler.CheckResponseThenLoadGameState(json, true);
            callback(ok, ok ? Utility.LoadResourceContents(json.GetArray("rewards")) : null);
        }, true);
    }

    /// <summary>
    /// Reads the "pve" part: selected, levels (stars) and starChests; missing parts are kept. The server's selected
    /// level (the one last started) is taken only when it changed there, so a reply keeps a level chosen since.
    /// </summary>
    public void LoadFromJson(JSONObject pve)
    {
        JSONArray selected = pve.GetArray("selected");
        if (selected != null && selected.Length == 3 && selected.ToString() != serverSelected)
        {
            serverSelected = selected.ToString();
            SetSelectLevel((int)selected[0].Number, (int)selected[1].Number, (int)selected[2].Number);
        }
        JSONArray levels = pve.GetArray("levels");
        if (levels != null)
        {
            stars.Clear();
            foreach (JSONValue entry in levels)
            {
                JSONObject level = entry.Obj;
                int key = (int)level.GetNumber("difficulty") * 10000 + (int)level.GetNumber("region") * 100 + (int)level.GetNumber("sub");
                stars[key] = (int)level.GetNumber("stars");
            }
        }
        JSONArray chests = pve.GetArray("starChests");
        if (chests != null)
        {
            claimedChests.Clear();
            foreach (JSONValue entry in chests)
            {
                claimedChests.Add((int)entry.Obj.GetNumber("region") * 10 + (int)entry.Obj.GetNumber("chest"));
            }
        }
    }
}
