using System;
using UnityEngine.Advertisements;

/// <summary>
/// The game's link to the ad network: whether a rewarded ad is ready, showing one, and the kind of
/// ad each place in the game shows.
/// </summary>
public class AdvertisementHandler : IAdvertisementHandler
{
	private const string RewardedPlacement = "rewardedVideo";

	public static AdvertisementHandler Instance
	{
		get { return Singleton<AdvertisementHandler>.Instance; }
	}

	private AdvertisementHandler()
	{
	}

	public bool IsReady
	{
		get { return Advertisement.IsReady(RewardedPlacement); }
	}

	/// <summary>
	/// The callback gets true only when the ad was watched to the end; false at once when none is
	/// ready.
	/// </summary>
	public void ShowRewardedAd(Action<bool> callback)
	{
		if (!IsReady)
		{
			callback(false);
			return;
		}
		var options = new ShowOptions();
		options.resultCallback = result => callback(result == ShowResult.Finished);
		Advertisement.Show(RewardedPlacement, options);
	}

	/// <summary>
	/// The ad type of the place's row in the advertisements table; null for a place with no row.
	/// </summary>
	public string getAdType(AdId id)
	{
		ADRewardItem ad = Singleton<AdvertisementManager>.Instance.advertisements.GetRewardAd(id);
		return ad == null ? null : ad.adType;
	}
}
