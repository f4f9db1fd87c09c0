// Stand-in for the Facebook SDK for Unity, Facebook.Unity (not served by any registry): only what src/ calls.
// Nobody is ever signed in: Init succeeds (IsInitialized becomes true and its callback is called at once),
// IsLoggedIn stays false, AccessToken.CurrentAccessToken is null, LogInWithReadPermissions answers at once with a
// cancelled login (Cancelled = true, no Error, as the SDK reports a user who does not sign in), and API, FeedShare
// and AppRequest answer at once with an error result (Error = "not signed in"). Nothing goes over the network.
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
        POST,
        DELETE,
    }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public interface IShareResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
        IEnumerable<string> To { get; }
    }

    public class AccessToken
    {
        private AccessToken() { }

        /// <summary>Always null: nobody is signed in.</summary>
        public static AccessToken CurrentAccessToken { get; private set; }

        public string TokenString { get; private set; }
        public string UserId { get; private set; }
    }

    public static class FB
    {
        public const string NotSignedInError = "not signed in";

        public static bool IsInitialized { get; private set; }

        /// <summary>Always false: sign-in answers not signed in.</summary>
        public static bool IsLoggedIn => false;

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            callback?.Invoke(StandInResult.LoginCancelled());
        }

        public static void LogOut()
        {
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            callback?.Invoke(StandInResult.NotSignedIn());
        }

        public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "",
            string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
        {
            callback?.Invoke(StandInResult.NotSignedIn());
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            callback?.Invoke(StandInResult.NotSignedIn());
        }

        private sealed class StandInResult : ILoginResult, IGraphResult, IShareResult, IAppRequestResult
        {
            public string Error { get; private set; }
            public string RawResult { get; private set; }
            public bool Cancelled { get; private set; }
            public AccessToken AccessToken => null;
            public Texture2D Texture => null;
            public IEnumerable<string> To => null;

            public static StandInResult LoginCancelled() =>
                new StandInResult { Cancelled = true, RawResult = "{\"cancelled\":true}" };

            public static StandInResult NotSignedIn() =>
                new StandInResult { Error = NotSignedInError, RawResult = "{\"error\":\"" + NotSignedInError + "\"}" };
        }
    }

    public static class Utilities
    {
        /// <summary>Seconds since the Unix epoch.</summary>
        public static long TotalSeconds(this DateTime dateTime) =>
            (long)(dateTime - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
    }
}
