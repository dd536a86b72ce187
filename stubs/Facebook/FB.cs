// Stand-in for the Facebook SDK (Facebook.Unity): initialises, but sign-in answers not signed in,
// so every login, Graph API call and share comes back with an error.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; }
        public string TokenString { get; }
        public string UserId { get; }
    }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }

    /// <summary>The answer of a session that is not signed in, with the Graph API's error body.</summary>
    class NotLoggedInResult : ILoginResult, IGraphResult, IShareResult
    {
        const string Message = "An active access token must be used to query information about the current user.";

        public string Error
        {
            get { return Message; }
        }

        public bool Cancelled
        {
            get { return false; }
        }

        public string RawResult
        {
            get { return "{\"error\":{\"message\":\"" + Message + "\",\"type\":\"OAuthException\",\"code\":2500}}"; }
        }

        public AccessToken AccessToken
        {
            get { return null; }
        }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return false; }
        }

        /// <summary>
        /// onHideUnity is ignored and never called here, whereas the SDK calls it when its own
        /// dialogs hide or show the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            callback(new NotLoggedInResult());
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            callback(new NotLoggedInResult());
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
        {
            API(query, method, callback);
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            if (callback != null)
            {
                callback(new NotLoggedInResult());
            }
        }

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
        {
            callback(new NotLoggedInResult());
        }
    }
}
