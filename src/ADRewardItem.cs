using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One row of the advertisements table: the kind of ad shown at a place, how long the player waits
/// before watching it again, and what watching it gives.
/// </summary>
[Serializable]
public class ADRewardItem
{
	private const string WatchedPref = "AdWatched_";

	public AdId id;
	/// <summary>
	/// "rewarded", "interstitial", or "interstitial_click" for one that leads to the shop.
	/// </summary>
	public string adType;
	/// <summary>
	/// Seconds between two views.
	/// </summary>
	public int cooldown;
	public List<ResourceContent> rewards;

	/// <summary>
	/// Seconds left before the ad of that place can be watched again; 0 when it can be now.
	/// </summary>
	public static int GetAdNeedTime(AdId id)
	{
		ADRewardItem ad = Singleton<AdvertisementManager>.Instance.advertisements.GetRewardAd(id);
		long watched;
		if (ad == null || !long.TryParse(PlayerPrefs.GetString(WatchedPref + id, string.Empty), out watched))
		{
			return 0;
		}
		TimeSpan left = new DateTime(watched).AddSeconds(ad.cooldown) - Singleton<TimeManager>.Instance.GetCurrentTime();
		return left.Ticks > 0 ? (int)Math.Ceiling(left.TotalSeconds) : 0;
	}

	internal static void MarkWatched(AdId id)
	{
		PlayerPrefs.SetString(WatchedPref + id, Singleton<TimeManager>.Instance.GetCurrentTime().Ticks.ToString());
		PlayerPrefs.Save();
	}
}
