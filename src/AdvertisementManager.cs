using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the ad of a place in the game when one is ready and its wait is over, and tells the caller
/// how it went.
/// </summary>
public class AdvertisementManager
{
	/// <summary>
	/// The advertisements table ("advertisements"), a row for each place.
	/// </summary>
	public class Advertisements : ScriptableObject
	{
		public ADRewardItem[] ads;

		/// <summary>
		/// Null for a place with no row.
		/// </summary>
		public ADRewardItem GetRewardAd(AdId id)
		{
			foreach (ADRewardItem ad in ads)
			{
				if (ad.id == id)
				{
					return ad;
				}
			}
			return null;
		}
	}

	public readonly Advertisements advertisements;

	private AdvertisementManager()
	{
		advertisements = ConfigurationLoader.Load<Advertisements>("advertisements");
	}

	public bool CanPlay(ADRewardItem ad)
	{
		return ad != null && ADRewardItem.GetAdNeedTime(ad.id) <= 0 && AdvertisementHandler.Instance.IsReady;
	}

	/// <summary>
	/// The callback, when given, always runs: with true and the ad's rewards once it was watched to
	/// the end, with false and null when it could not be shown or was cut short.
	/// </summary>
	public void PlayAd(AdId id, Action<bool, List<ResourceContent>> callback)
	{
		ADRewardItem ad = advertisements.GetRewardAd(id);
		if (!CanPlay(ad))
		{
			if (callback != null)
			{
				callback(false, null);
			}
			return;
		}
		AdvertisementHandler.Instance.ShowRewardedAd(watched =>
		{
			if (watched)
			{
				ADRewardItem.MarkWatched(id);
			}
			if (callback != null)
			{
				callback(watched, watched ? ad.rewards : null);
			}
		});
	}
}
