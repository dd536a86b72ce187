/*
 * Shows rewarded ads when ready and reports a boolean outcome through a callback.
 */
using System;

public interface IAdvertisementHandler {
    bool IsReady { get; }

    void ShowRewardedAd(System.Action<bool> callback);
}
