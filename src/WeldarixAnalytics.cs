/*
 * Each public method turns one game action into a single text line: the event name, then optional
 * key=value details separated by spaces. It passes that line to Record, which queues it and
 * flushes at once only for immediate events. Update, pause and destroy empty the same queue
 * through Flush, which also restarts the interval timer.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Collects the game's analytics events and sends them in batches: an immediate event sends the
/// batch at once, the others go every FlushInterval seconds, on pause and when the scene ends.
/// Sending writes each event to the log.
/// </summary>
public class WeldarixAnalytics : SceneSingleton<WeldarixAnalytics>
{
	private const float FlushInterval = 30f;

	private readonly List<string> pending = new List<string>();
	/// <summary>
	/// Starts at zero, and realtimeSinceStartup counts from app launch, so in a scene loaded more
	/// than FlushInterval seconds after launch the first Update flushes at once.
	/// </summary>
	private float lastFlushTime;

	public void CommonEvent(string name, bool isImmediate = false)
	{
		Record(name, string.Empty, isImmediate);
	}

	public void CardDeal(PurchaseType type, List<string> cards)
	{
		// A null card list still records the event, with nothing after "cards=".
		Record("card_deal", "deal=" + type + " cards=" + (cards == null ? string.Empty : string.Join(",", cards)), false);
	}

	public void CardEvent(string cardId, bool forBoss, string action)
	{
		Record(action, "card=" + cardId + " boss=" + forBoss, false);
	}

	public void Consumable(ConsumableType type, string state)
	{
		Record("consumable_" + state, "id=" + type, false);
	}

	public void NonIAPPurchaseMade(Wallet.Currency currency, int cost, string product, int amount)
	{
		Record("non_iap_purchase", "product=" + product + " amount=" + amount + " currency=" + currency + " cost=" + cost, false);
	}

	public void TaskEvent(string action, string taskType, string taskId, bool isImmediate)
	{
		Record("task_" + action, "type=" + taskType + " task=" + taskId, isImmediate);
	}

	public void ClaimGift(bool fromAd, List<ResourceContent> rewards)
	{
		var parts = new List<string>();
		foreach (ResourceContent reward in rewards)
		{
			parts.Add(reward.type + ":" + reward.id + "x" + reward.amount);
		}
		Record(fromAd ? "gift_ad" : "gift_daily", "rewards=" + string.Join(",", parts), false);
	}

	internal void Record(string name, string details, bool isImmediate)
	{
		// Empty details store the bare name, so CommonEvent lines carry no trailing space.
		pending.Add(details.Length == 0 ? name : name + " " + details);
		if (isImmediate)
		{
			Flush();
		}
	}

	private void Update()
	{
		// Real time keeps counting while Time.timeScale is zero, so pending events are still sent
		// during a paused game.
		if (Time.realtimeSinceStartup - lastFlushTime >= FlushInterval)
		{
			Flush();
		}
	}

	private void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			Flush();
		}
	}

	private void OnDestroy()
	{
		Flush();
	}

	private void Flush()
	{
		lastFlushTime = Time.realtimeSinceStartup;
		foreach (string line in pending)
		{
			Debug.Log("[Analytics] " + line);
		}
		pending.Clear();
	}
}
