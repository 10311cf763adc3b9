// Stand-in for the Facebook SDK (Facebook.Unity), the sign-in service: init, login and the graph calls
// for the player's profile and picture (a blank placeholder texture) and the friends' ids and names.
// The player's account is set by the host.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public enum HttpMethod { GET }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    /// <summary>An account on the sign-in service.</summary>
    public class FacebookAccount
    {
        public string id, name;
        public List<FacebookAccount> friends = new List<FacebookAccount>();
    }

    public static class FB
    {
        class Result : ILoginResult, IGraphResult
        {
            public string Error { get; set; }
            public IDictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object>();
            public Texture2D Texture { get; set; }
        }

        /// <summary>The account the player signs in with; none: login fails.</summary>
        public static FacebookAccount account;
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            onInitComplete();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            IsLoggedIn = account != null;
            callback(new Result { Error = IsLoggedIn ? null : "login failed" });
        }

        public static void LogOut() => IsLoggedIn = false;

        /// <summary>Answers "me" (id, name), "me/picture" (Texture) and "me/friends" (data: id, name).</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            var r = new Result();
            if (!IsLoggedIn) r.Error = "not logged in";
            else if (query.StartsWith("me/picture")) r.Texture = new Texture2D(50, 50) { name = account.name };
            else if (query.StartsWith("me/friends"))
                r.ResultDictionary["data"] = account.friends.Select(f => (object)new Dictionary<string, object> { { "id", f.id }, { "name", f.name } }).ToList();
            else if (query.StartsWith("me"))
            {
                r.ResultDictionary["id"] = account.id;
                r.ResultDictionary["name"] = account.name;
            }
            callback(r);
        }
    }
}
