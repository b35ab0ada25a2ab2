// Stand-in for the Facebook SDK's Facebook.Unity.FB: Init calls back at once, and a read-permission login always signs in one fixed test user.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public sealed class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; }
        public string UserId { get; }

        internal AccessToken(string tokenString, string userId)
        {
            TokenString = tokenString;
            UserId = userId;
        }
    }

    public static class FB
    {
        private const string TestUserId = "100000000000001";

        static FB()
        {
            Engine.OnReset += () =>
            {
                IsInitialized = false;
                AccessToken.CurrentAccessToken = null;
            };
        }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        /// <summary>
        /// onHideUnity is never called here, whereas the real SDK calls it when its own screens
        /// cover or uncover the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
                onInitComplete();
        }

        public static void ActivateApp()
        {
            RequireInit();
            Debug.Log("[Facebook] app activated");
        }

        /// <summary>
        /// The permissions are ignored, and the result is never cancelled and has no error, unlike
        /// a real login dialog.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            RequireInit();
            AccessToken.CurrentAccessToken = new AccessToken("token-" + TestUserId, TestUserId);
            Debug.Log("[Facebook] logged in as " + TestUserId);
            if (callback != null)
                callback(new LoginResult(AccessToken.CurrentAccessToken));
        }

        public static void LogOut()
        {
            RequireInit();
            AccessToken.CurrentAccessToken = null;
            Debug.Log("[Facebook] logged out");
        }

        private static void RequireInit()
        {
            if (!IsInitialized)
                throw new InvalidOperationException("Facebook is not initialized: call FB.Init() first.");
        }

        private sealed class LoginResult : ILoginResult
        {
            public LoginResult(AccessToken token)
            {
                AccessToken = token;
            }

            public AccessToken AccessToken { get; }

            public string Error
            {
                get { return null; }
            }
        }
    }
}
