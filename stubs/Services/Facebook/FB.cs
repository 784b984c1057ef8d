// Stand-in for the Facebook SDK for Unity (Facebook.Unity): a local sign-in. Logging in always succeeds as
// one fixed local test user; the sign-in is kept in "facebook.json" under Application.persistentDataPath
// (as the real SDK keeps its access token on the device). Answers arrive on a later frame; calls are
// recorded in FB.RecordedCalls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using StubServices;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public enum ShareDialogMode
    {
        DEFAULT,
        NATIVE,
        WEB,
        FEED
    }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    internal class LocalResult : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }

        internal static LocalResult Of(Dictionary<string, object> values)
        {
            return new LocalResult { ResultDictionary = values, RawResult = JsonSerializer.Serialize(values) };
        }

        internal static LocalResult Failed(string error)
        {
            return new LocalResult { Error = error, ResultDictionary = new Dictionary<string, object>() };
        }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }
        public string UserId { get; private set; }

        internal AccessToken(string tokenString, string userId)
        {
            TokenString = tokenString;
            UserId = userId;
        }
    }

    public static class FB
    {
        /// <summary>The local test user every login signs in as.</summary>
        public const string TestUserId = "100000000000001";
        public const string TestUserName = "Local Test User";

        /// <summary>Every call made, in order (e.g. "Init", "ActivateApp", "LogIn", "LogOut", "API /me").</summary>
        public static readonly List<string> RecordedCalls = new List<string>();

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            // Tokens here have no expiry, so any current token counts; the SDK also needs its
            // ExpirationTime to be still ahead.
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static class Mobile
        {
            public static ShareDialogMode ShareDialogMode { get; set; }
        }

        private class SavedLogin
        {
            public string TokenString { get; set; }
            public string UserId { get; set; }
        }

        private static string StatePath
        {
            get { return Path.Combine(UnityEngine.Application.persistentDataPath, "facebook.json"); }
        }

        /// <summary>
        /// onHideUnity is ignored here; the SDK calls it when a Facebook view hides or shows the
        /// game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            RecordedCalls.Add("Init");
            LaterFrame.Post(() =>
            {
                // The saved sign-in of an earlier run is restored, as the SDK does on start.
                AccessToken.CurrentAccessToken = null;
                if (File.Exists(StatePath))
                {
                    var saved = JsonSerializer.Deserialize<SavedLogin>(File.ReadAllText(StatePath));
                    if (saved != null && saved.TokenString != null)
                    {
                        AccessToken.CurrentAccessToken = new AccessToken(saved.TokenString, saved.UserId);
                    }
                }
                IsInitialized = true;
                if (onInitComplete != null)
                {
                    onInitComplete();
                }
            });
        }

        /// <summary>
        /// Only recorded here; the SDK also logs an app activation event to Facebook.
        /// </summary>
        public static void ActivateApp()
        {
            RecordedCalls.Add("ActivateApp");
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            RecordedCalls.Add("LogIn " + string.Join(",", permissions ?? Enumerable.Empty<string>()));
            // Before Init completes, an error result is answered here; the SDK instead throws, as
            // no Facebook object has been loaded.
            if (!IsInitialized)
            {
                Answer(callback, LocalResult.Failed("FB.Init has not completed."));
                return;
            }

            var token = new AccessToken("local-fb-" + Guid.NewGuid().ToString("N"), TestUserId);
            AccessToken.CurrentAccessToken = token;
            SaveState();

            Answer(callback, LocalResult.Of(new Dictionary<string, object>
            {
                { "access_token", token.TokenString },
                { "user_id", token.UserId },
                { "granted_permissions", string.Join(",", permissions ?? Enumerable.Empty<string>()) }
            }));
        }

        public static void LogOut()
        {
            RecordedCalls.Add("LogOut");
            AccessToken.CurrentAccessToken = null;
            SaveState();
        }

        /// <summary>Graph API: only "/me" is known (fields id and name of the test user).</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null,
            IDictionary<string, string> formData = null)
        {
            // method and formData are ignored here; the SDK sends them with the Graph request.
            RecordedCalls.Add("API " + query);
            if (!IsLoggedIn)
            {
                Answer(callback, LocalResult.Failed("Not logged in."));
                return;
            }

            string path = query.Split('?')[0].TrimEnd('/');
            if (path != "/me" && path != "me")
            {
                Answer(callback, LocalResult.Failed("Unknown path " + path));
                return;
            }

            var user = new Dictionary<string, object> { { "id", AccessToken.CurrentAccessToken.UserId }, { "name", TestUserName } };
            // Without fields= only id is given here, while the Graph API answers /me with id and
            // name by default.
            var fields = new List<string> { "id" };
            int fieldsAt = query.IndexOf("fields=", StringComparison.Ordinal);
            if (fieldsAt >= 0)
            {
                fields = query.Substring(fieldsAt + 7).Split('&')[0].Split(',').ToList();
            }

            // Only the fields the user has are answered (the test user shares no birthday or gender).
            var values = new Dictionary<string, object>();
            foreach (var field in fields)
            {
                object value;
                if (user.TryGetValue(field, out value))
                {
                    values[field] = value;
                }
            }
            Answer(callback, LocalResult.Of(values));
        }

        /// <summary>The user id a token was issued to, if it is the current valid token; else null.</summary>
        internal static string UserIdForToken(string tokenString)
        {
            var token = AccessToken.CurrentAccessToken;
            if (token == null || string.IsNullOrEmpty(tokenString) || token.TokenString != tokenString)
            {
                return null;
            }
            return token.UserId;
        }

        private static void Answer<T>(FacebookDelegate<T> callback, T result) where T : IResult
        {
            if (callback != null)
            {
                LaterFrame.Post(() => callback(result));
            }
        }

        private static void SaveState()
        {
            var token = AccessToken.CurrentAccessToken;
            var saved = new SavedLogin { TokenString = token != null ? token.TokenString : null, UserId = token != null ? token.UserId : null };
            Directory.CreateDirectory(Path.GetDirectoryName(StatePath));
            File.WriteAllText(StatePath, JsonSerializer.Serialize(saved));
        }
    }
}
