/*
 * Delegate that reports progress for an ID and passes a boolean result to a callback.
 */
using GooglePlayGames.BasicApi;
using System;

namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
