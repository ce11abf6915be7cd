// Stand-in for Facebook's Unity SDK: FB with its result interfaces and AccessToken. No sign-in
// service is behind it: Init completes at once, a login answers cancelled, so no user is ever
// signed in; Graph calls answer with an error and requests or shares answer cancelled.
using System;
using System.Collections.Generic;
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
        public AccessToken AccessToken => null;
        public string RequestID => null;
        public IEnumerable<string> To => null;
        public string Url => null;
        public string PostId => null;

        public static Result CancelledResult() => new Result { Cancelled = true, RawResult = "{\"cancelled\":true}" };
        public static Result ErrorResult(string error) => new Result { Error = error, RawResult = "{\"error\":\"" + error + "\"}" };
    }

    public static class FB
    {
        const string NotSignedIn = "No user is signed in";

        static FB() => Engine.ResetHooks.Add(() => IsInitialized = false);

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        /// <summary>Completes at once and calls back.</summary>
        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() { }

        /// <summary>No sign-in service here: the login answers cancelled and nobody is signed in.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Debug.Log("FB: login cancelled (no sign-in service)");
            callback?.Invoke(Result.CancelledResult());
        }

        public static void LogOut() => AccessToken.CurrentAccessToken = null;

        /// <summary>Every Graph call answers with an error, as nobody is signed in.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null) =>
            callback?.Invoke(Result.ErrorResult(NotSignedIn));

        /// <summary>The request dialog answers cancelled: no recipients.</summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null) =>
            callback?.Invoke(Result.CancelledResult());

        /// <summary>The share dialog answers cancelled.</summary>
        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null,
            FacebookDelegate<IShareResult> callback = null) =>
            callback?.Invoke(Result.CancelledResult());
    }
}
