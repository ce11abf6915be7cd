// Stand-in for Facebook's Unity SDK: FB with its result interfaces and AccessToken. No sign-in
// service or network is behind it: the user, the friends and what the request dialog picks come
// from a settings file of this machine (SettingsPath, JSON), read at each call:
// {"userId", "name", "email", "permissions": [...], "signedIn": true (a token already there at
// Init), "expiresInDays": 60 (what that token has left; below 0 expired), "friends": [{"id",
// "first_name", "last_name"}], "requestRecipients": [ids] (empty: the dialog is cancelled)}.
// Without the file a login answers cancelled and nobody is signed in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }
    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
    public interface IGraphResult : IResult { }
    public interface IAppRequestResult : IResult { string RequestID { get; } IEnumerable<string> To { get; } }
    public interface IAppLinkResult : IResult { string Url { get; } }
    public interface IShareResult : IResult { string PostId { get; } }

    public class AccessToken
    {
        /// <summary>The signed-in user's token; null while nobody is signed in.</summary>
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; }
        public string UserId { get; }
        public DateTime ExpirationTime { get; }
        public IEnumerable<string> Permissions { get; }

        internal AccessToken(string tokenString, string userId, DateTime expirationTime, IEnumerable<string> permissions)
        {
            TokenString = tokenString; UserId = userId; ExpirationTime = expirationTime; Permissions = permissions;
        }
    }

    /// <summary>One result type for every call; each call fills what its interface reports.</summary>
    class Result : ILoginResult, IGraphResult, IAppRequestResult, IAppLinkResult, IShareResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
        public string RawResult { get; set; }
        public bool Cancelled { get; set; }
        public AccessToken AccessToken { get; set; }
        public string RequestID { get; set; }
        public IEnumerable<string> To { get; set; }
        public string Url => null;
        public string PostId { get; set; }

        public static Result CancelledResult() => new Result { Cancelled = true, RawResult = "{\"cancelled\":true}" };
        public static Result ErrorResult(string error) => new Result { Error = error, RawResult = "{\"error\":\"" + error + "\"}" };

        /// <summary>A success whose dictionary is the given reply (objects as Dictionary, arrays as List).</summary>
        public static Result Of(Dictionary<string, object> reply) =>
            new Result { ResultDictionary = reply, RawResult = JsonSerializer.Serialize(reply) };
    }

    public static class FB
    {
        const string NotSignedIn = "No user is signed in";

        static FB() => Engine.ResetHooks.Add(() => { IsInitialized = false; AccessToken.CurrentAccessToken = null; SharedLinks.Clear(); });

        /// <summary>The settings file of this machine that the user and friends are read from.</summary>
        public static string SettingsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Facebook", "User.json");

        /// <summary>Every link shared, in order.</summary>
        public static readonly List<Uri> SharedLinks = new List<Uri>();

        public static bool IsInitialized { get; private set; }
        /// <summary>As the SDK: false once the token has expired.</summary>
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null && AccessToken.CurrentAccessToken.ExpirationTime > DateTime.UtcNow;

        /// <summary>Completes at once; a user the settings mark signed in gets a token, as one kept from an earlier run.</summary>
        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            var user = Settings();
            if (user != null && user.TryGetValue("signedIn", out var s) && s is bool signedIn && signedIn)
                SignIn(user, user.TryGetValue("expiresInDays", out var d) ? Convert.ToDouble(d) : 60);
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() { }

        /// <summary>Signs in the settings' user with the settings' permissions and a fresh 60-day token; no settings file: cancelled.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            var user = Settings();
            if (user == null)
            {
                Debug.Log("FB: login cancelled (no user in " + SettingsPath + ")");
                callback?.Invoke(Result.CancelledResult());
                return;
            }
            SignIn(user);
            Debug.Log("FB: signed in " + AccessToken.CurrentAccessToken.UserId);
            callback?.Invoke(new Result { AccessToken = AccessToken.CurrentAccessToken, RawResult = "{\"user_id\":\"" + AccessToken.CurrentAccessToken.UserId + "\"}" });
        }

        public static void LogOut() => AccessToken.CurrentAccessToken = null;

        /// <summary>Answers "/me?fields=..." with the settings' user: the asked top-level fields of id, name, email and friends.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            var user = Settings();
            if (!IsLoggedIn || user == null) { callback?.Invoke(Result.ErrorResult(NotSignedIn)); return; }
            if (!query.StartsWith("/me")) { callback?.Invoke(Result.ErrorResult("Unknown path " + query)); return; }
            int at = query.IndexOf("fields=");
            var fields = at < 0 ? new List<string> { "id", "name" } : TopLevelFields(query.Substring(at + 7));
            var reply = new Dictionary<string, object> { { "id", AccessToken.CurrentAccessToken.UserId } };
            foreach (var field in new[] { "name", "email" })
                if (fields.Contains(field) && user.TryGetValue(field, out var value)) reply[field] = value;
            if (fields.Contains("friends"))
                reply["friends"] = new Dictionary<string, object> { { "data", user.TryGetValue("friends", out var f) ? f : new List<object>() } };
            callback?.Invoke(Result.Of(reply));
        }

        /// <summary>The request dialog picks the settings' requestRecipients; none picked, or nobody signed in: cancelled.</summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            var user = Settings();
            var picked = IsLoggedIn && user != null && user.TryGetValue("requestRecipients", out var r) ? ((List<object>)r).Select(x => x.ToString()).ToList() : new List<string>();
            if (picked.Count == 0) { callback?.Invoke(Result.CancelledResult()); return; }
            var requestId = Guid.NewGuid().ToString("N");
            var result = Result.Of(new Dictionary<string, object> { { "request", requestId }, { "to", picked.Cast<object>().ToList() } });
            result.RequestID = requestId;
            result.To = picked;
            callback?.Invoke(result);
        }

        /// <summary>Shares the link as the signed-in user and keeps it in SharedLinks; nobody signed in: cancelled.</summary>
        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null,
            FacebookDelegate<IShareResult> callback = null)
        {
            if (!IsLoggedIn) { callback?.Invoke(Result.CancelledResult()); return; }
            SharedLinks.Add(contentURL);
            Debug.Log("FB: shared " + contentURL + " \"" + contentDescription + "\"");
            var postId = AccessToken.CurrentAccessToken.UserId + "_" + SharedLinks.Count;
            var result = Result.Of(new Dictionary<string, object> { { "postId", postId } });
            result.PostId = postId;
            callback?.Invoke(result);
        }

        static void SignIn(Dictionary<string, object> user, double days = 60)
        {
            var permissions = user.TryGetValue("permissions", out var p) ? ((List<object>)p).Select(x => x.ToString()).ToList() : new List<string>();
            AccessToken.CurrentAccessToken = new AccessToken(Guid.NewGuid().ToString("N"), user["userId"].ToString(), DateTime.UtcNow.AddDays(days), permissions);
        }

        /// <summary>The fields named at the top level of a fields list, e.g. "name,friends.fields(id)" gives name and friends.</summary>
        static List<string> TopLevelFields(string list)
        {
            var names = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i <= list.Length; i++)
            {
                char c = i < list.Length ? list[i] : ',';
                if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (c == ',' && depth == 0)
                {
                    names.Add(list.Substring(start, i - start).Split('.', '(', '{')[0].Trim());
                    start = i + 1;
                }
            }
            return names;
        }

        /// <summary>The settings file as objects (Dictionary, List, string, double, bool), or null when there is none.</summary>
        static Dictionary<string, object> Settings()
        {
            if (string.IsNullOrEmpty(SettingsPath) || !File.Exists(SettingsPath)) return null;
            using var doc = JsonDocument.Parse(File.ReadAllText(SettingsPath));
            return (Dictionary<string, object>)ToObject(doc.RootElement);
        }

        static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => ToObject(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(ToObject).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
