/*
 * Tallies per-run statistics from the EventController stream between StartCollect and StopCollect:
 * powerup pickups, card effects by card name, and three fixed event counts. OnGameEventOccurred
 * sorts each event into one of these tables, and the getters expose the counts or the live
 * dictionaries.
 */
using System.Collections.Generic;
using GeminiMiniJSON;

public class EventCollectorInGame : Singleton<EventCollectorInGame>
{
    private Dictionary<GameEvent, int> buffCollected = new Dictionary<GameEvent, int>();
    private Dictionary<string, int>    cardActived   = new Dictionary<string, int>();
    private Dictionary<GameEvent, int> eventCollected = new Dictionary<GameEvent, int>();

    private List<GameEvent> buffToCollect = new List<GameEvent>()
    {
        GameEvent.InvinciblePowerupCollected,
        GameEvent.SpeedBoostPowerupCollected,
        GameEvent.MagnetPowerupCollected
    };

    private List<GameEvent> eventToCollect = new List<GameEvent>()
    {
        GameEvent.StompableKilled,
        GameEvent.GoldDiamondCollected,
        GameEvent.BuildingKilled
    };

    public void StartCollect()
    {
        // The buff and card tables are cleared in place, so dictionaries handed out earlier by the
        // getters also see the reset. The fixed counters get a fresh table seeded with zero for
        // each tracked event.
        buffCollected.Clear();
        cardActived.Clear();
        eventCollected = new Dictionary<GameEvent, int>()
        {
            {GameEvent.StompableKilled, 0},
            {GameEvent.GoldDiamondCollected, 0},
            {GameEvent.BuildingKilled, 0}
        };
        // Removing the handler before adding it keeps a single subscription even if StartCollect
        // runs twice without StopCollect.
        Singleton<EventController>.Instance.EventListeners -= OnGameEventOccurred;
        Singleton<EventController>.Instance.EventListeners += OnGameEventOccurred;
    }

    public void StopCollect()
    {
        Singleton<EventController>.Instance.EventListeners -= OnGameEventOccurred;
    }

    private void OnGameEventOccurred(GameEvent e, object data)
    {
        if (e == GameEvent.CardEffect)
        {
            // The card name comes from the event payload; an event without a string payload names
            // no card and is not counted.
            var cardName = data as string;
            if (cardName == null)
                return;
            if (!cardActived.ContainsKey(cardName))
                cardActived[cardName] = 0;
            cardActived[cardName]++;
        }
        else if (buffToCollect.Contains(e))
        {
            if(!buffCollected.ContainsKey(e))
                buffCollected[e] = 0;
            buffCollected[e]++;
        }
        else if (eventToCollect.Contains(e))
        {
            // No existence check is needed here because StartCollect seeded every tracked event.
            eventCollected[e]++;
        }
    }

    public int GetBuffCount()
    {
        // Counts distinct buff types collected, not total pickups; GetCardCount likewise counts
        // distinct card names.
        return buffCollected.Count;
    }

    public Dictionary<GameEvent, int> GetCollectedBuff()
    {
        return buffCollected;
    }

    public int GetCardCount()
    {
        return cardActived.Count;
    }

    public Dictionary<string, int> GetCardActived()
    {
        return cardActived;
    }

    /// <summary>
    /// StartCollect must have run first, since these lookups rely on the keys it seeded.
    /// </summary>
    public int GetStompableKilledCount()
    {
        return eventCollected[GameEvent.StompableKilled];
    }

    public int GetDiamondsCollectCount()
    {
        return eventCollected[GameEvent.GoldDiamondCollected];
    }

    public int GetBuildingDestroyedCount()
    {
        return eventCollected[GameEvent.BuildingKilled];
    }
}
