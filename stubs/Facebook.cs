// Stand-in for Facebook's Unity SDK (Facebook.Unity), a sign-in service: the login dialog is
// answered by FB_ACCESS_TOKEN; with it unset the dialog counts as cancelled.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool _IsUnityShown);
    public delegate void FacebookDelegate<T>(T _Result) where T : IResult;

    public interface IResult { bool Cancelled { get; } }
    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }

    class LoginResult : ILoginResult
    {
        public bool Cancelled => AccessToken == null;
        public AccessToken AccessToken => AccessToken.CurrentAccessToken;
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; internal set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        /// <summary>
        /// Ignores _OnHideUnity and calls _OnInitComplete before returning, where the Facebook SDK
        /// initializes asynchronously.
        /// </summary>
        public static void Init(InitDelegate _OnInitComplete, HideUnityDelegate _OnHideUnity = null)
        {
            IsInitialized = true;
            _OnInitComplete?.Invoke();
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> _Permissions, FacebookDelegate<ILoginResult> _Callback)
        {
            string Token = Environment.GetEnvironmentVariable("FB_ACCESS_TOKEN");
            if (!string.IsNullOrEmpty(Token))
                AccessToken.CurrentAccessToken = new AccessToken { TokenString = Token };
            _Callback?.Invoke(new LoginResult());
        }

        public static void LogOut() => AccessToken.CurrentAccessToken = null;
    }
}
