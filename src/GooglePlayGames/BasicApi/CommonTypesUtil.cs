namespace GooglePlayGames.BasicApi
{
    using GooglePlayGames.BasicApi.Events;
    using GooglePlayGames.BasicApi.Quests;
    using GooglePlayGames.BasicApi.Video;
    using UnityEngine;

    /// <summary>
    /// Utility methods to convert between different categories of common
    /// data structures.
    /// </summary>
    public class CommonTypesUtil
    {
        /// <summary>
        /// Any status above zero counts as success; zero and negative values are failures.
        /// </summary>
        public static bool StatusIsSuccess(ResponseStatus status)
        {
            return status > 0;
        }
    }
}
