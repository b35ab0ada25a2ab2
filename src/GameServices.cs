/*
 * Signs the player in to Google Play Games through Unity's Social API and works with leaderboards.
 * Init builds a default configuration, activates the platform, then logs in. That first login
 * reports the player's XP to a fixed leaderboard whether or not authentication succeeded.
 * ShowLeaderboardUI logs in first when needed and shows the board only after a successful login.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GameServices
{
    /// <summary>
    /// This reads Social.localUser, which goes to Play Games only after Activate has run in Init.
    /// </summary>
    public bool IsLoggedIn { get { return Social.localUser.authenticated; } }

    public void Init()
    {
        GooglePlayGames.BasicApi.PlayGamesClientConfiguration config =
            new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder().Build();
            
        GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;

        // Activate must run before Login, so that Social.localUser.Authenticate goes through Play
        // Games.
        GooglePlayGames.PlayGamesPlatform.Activate();
        Login();
    }

    public void Login()
    {
        Social.localUser.Authenticate((bool success) =>
        {
            ReportScoreToLedearboard(Singleton<PlayerData>.Instance.Xp.Value, "YOUR_LEADERBOARD_ID");     
        });
    }

    public void Login(Action<bool> callback)
    {
        Social.localUser.Authenticate(callback);
    }

    public void Logout()
    {
        GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
    }

    public void ReportScoreToLedearboard(long score, string leaderboardID)
    {
        Social.ReportScore(score, leaderboardID, (bool success) =>
        {

        });
    }

    public void ShowLeaderboardUI(string leaderboardID)
    {        
        // When not signed in, the current XP is reported before the leaderboard opens. If login
        // fails, nothing is shown.
        if (IsLoggedIn == false)
        {
            Login((succ) =>
                {
                    if (succ)
                    {
                        ReportScoreToLedearboard(Singleton<PlayerData>.Instance.Xp.Value, leaderboardID);
                        GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardID);
                    }
                });
        }
        else
        {
            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardID);
        }
    }

    private static System.Action<bool> _AuthCallback;
}
