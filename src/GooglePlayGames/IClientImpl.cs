/*
 * Declares platform hooks: build a platform configuration from client settings, create a token
 * client, and fetch player stats for a native API client pointer through a callback.
 */
using Com.Google.Android.Gms.Common.Api;

using GooglePlayGames.BasicApi;
using GooglePlayGames.Native.PInvoke;
using GooglePlayGames.OurUtils;

using System;

using UnityEngine;

namespace GooglePlayGames
{
    internal interface IClientImpl
    {
        PlatformConfiguration CreatePlatformConfiguration(PlayGamesClientConfiguration clientConfig);

        TokenClient CreateTokenClient(bool reset);

        void GetPlayerStats(IntPtr apiClientPtr, Action<CommonStatusCodes, PlayerStats> callback);
    }
}
