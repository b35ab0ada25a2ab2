// Stand-in for Google Play Games: once activated it is Social's platform; its player always signs in; leaderboards are log lines.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public sealed class PlayGamesClientConfiguration
    {
        public sealed class Builder
        {
            /// <summary>
            /// This builder has no options, so every configuration is the same empty object.
            /// </summary>
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    public sealed class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        private static PlayGamesPlatform instance;

        static PlayGamesPlatform()
        {
            Engine.OnReset += () =>
            {
                instance = null;
                DebugLogEnabled = false;
            };
        }

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get { return instance ?? (instance = new PlayGamesPlatform()); }
        }

        /// <summary>
        /// The configuration is ignored. The real plug-in sets up its client from it.
        /// </summary>
        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public bool authenticated { get; private set; }

        public ILocalUser localUser
        {
            get { return this; }
        }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            Log("signed in");
            if (callback != null)
                callback(true);
        }

        public void SignOut()
        {
            authenticated = false;
            Log("signed out");
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Log(authenticated ? "score " + score + " posted to " + board : "score not posted: not signed in");
            if (callback != null)
                callback(authenticated);
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            Debug.Log("[PlayGames] leaderboard " + leaderboardId + " shown");
        }

        private static void Log(string line)
        {
            if (DebugLogEnabled)
                Debug.Log("[PlayGames] " + line);
        }
    }
}
