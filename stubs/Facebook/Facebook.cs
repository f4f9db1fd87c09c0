// Stand-in for the Facebook SDK for Unity, Facebook.Unity (not served by any registry): only what src/ calls.
// Nobody is signed in until the player asks: Init succeeds (IsInitialized becomes true and its callback is called at
// once); LogInWithReadPermissions (the game calls it when the player presses a sign-in button) signs in at once as the
// Facebook user "me" of Facebook/users.json (stubs/Facebook/users.json, copied beside the program), keeping the sign-in
// as the SDK keeps its token on the device, in PlayerPrefs (in memory here); LogOut signs out. While signed in, API
// answers the graph calls from that file: "/me/friends" the friends (id, name), "/{id}/?fields=..." a user's fields,
// "/{id}/picture..." no picture (no art: Texture null); signed out, it answers an error (Error = "not signed in").
// FeedShare and AppRequest show no dialog: they answer an error at once. Nothing goes over the network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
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

        /// <summary>The signed-in user's token; null while nobody is signed in.</summary>
        public static AccessToken CurrentAccessToken => PlayerPrefs.HasKey(FB.SignedInKey)
            ? new AccessToken { UserId = PlayerPrefs.GetString(FB.SignedInKey), TokenString = "stand-in-fb-token-" + PlayerPrefs.GetString(FB.SignedInKey) }
            : null;

        public string TokenString { get; private set; }
        public string UserId { get; private set; }
    }

    public static class FB
    {
        public const string NotSignedInError = "not signed in";
        private const string NoDialogError = "the stand-in shows no dialog";

        /// <summary>The PlayerPrefs key of the signed-in user's id.</summary>
        internal const string SignedInKey = "Facebook.StandIn.UserId";

        /// <summary>The users of the graph (Facebook/users.json): "me", the player, and "friends".</summary>
        private static readonly Lazy<JObject> Users = new Lazy<JObject>(() =>
            JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Facebook", "users.json"))));

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            PlayerPrefs.SetString(SignedInKey, (string)Users.Value["me"]["id"]);
            callback?.Invoke(StandInResult.Answer("{\"user_id\":\"" + AccessToken.CurrentAccessToken.UserId + "\"}"));
        }

        public static void LogOut()
        {
            PlayerPrefs.DeleteKey(SignedInKey);
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            if (!IsLoggedIn)
            {
                callback?.Invoke(StandInResult.Failed(NotSignedInError));
                return;
            }
            var friends = (JArray)Users.Value["friends"];
            if (query == "/me/friends")
            {
                var data = new JArray(friends.Select(f => new JObject { ["id"] = f["id"], ["name"] = f["first_name"] + " " + f["last_name"] }));
                callback?.Invoke(StandInResult.Answer(new JObject { ["data"] = data, ["summary"] = new JObject { ["total_count"] = data.Count } }.ToString()));
                return;
            }
            var id = query.TrimStart('/').Split('/')[0];
            var user = friends.Append(Users.Value["me"]).FirstOrDefault(u => (string)u["id"] == id);
            if (user == null) callback?.Invoke(StandInResult.Failed("no user " + id));
            else if (query.Contains("/picture")) callback?.Invoke(StandInResult.Answer("{}"));
            else callback?.Invoke(StandInResult.Answer(user.ToString()));
        }

        public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "",
            string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
        {
            callback?.Invoke(StandInResult.Failed(NoDialogError));
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            callback?.Invoke(StandInResult.Failed(NoDialogError));
        }

        private sealed class StandInResult : ILoginResult, IGraphResult, IShareResult, IAppRequestResult
        {
            public string Error { get; private set; }
            public string RawResult { get; private set; }
            public bool Cancelled => false;
            public AccessToken AccessToken => global::Facebook.Unity.AccessToken.CurrentAccessToken;
            public Texture2D Texture => null;
            public IEnumerable<string> To => null;

            public static StandInResult Answer(string rawResult) => new StandInResult { RawResult = rawResult };

            public static StandInResult Failed(string error) =>
                new StandInResult { Error = error, RawResult = "{\"error\":\"" + error + "\"}" };
        }
    }

    public static class Utilities
    {
        /// <summary>Seconds since the Unix epoch.</summary>
        public static long TotalSeconds(this DateTime dateTime) =>
            (long)(dateTime - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
    }
}
