/*
 * Measures the current play session and the gap since the previous one, both in UTC seconds. The
 * constructor stamps the start, then Load turns the timestamp written by Save into
 * timeSincePreviousSession. OnApplicationPause and OnApplicationResume tally paused time so that
 * GetCurrentSessionDuration leaves it out, and a pause longer than a minute is handled like a new
 * return through LoadFromCurrent. OnApplicationQuit adds the session's active seconds to a running
 * total kept in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;

public class PlayerSession
{

    private DateTime sessionStartTime;
    private bool isPaused;
    private DateTime pausedTime;
    private double subtractSeconds;
    private int pauseCounter;
    private TimeSpan timeSincePreviousSession;
    private DateTime current;
    private bool showDialogBotInactive;
    private bool isBotInactiveClaimed;

    public PlayerSession(SimpleJSON.JSONNode node)
    {
        Util.LogDev("Session Started");
        isBotInactiveClaimed = false;
        // The value subtracted in OnApplicationQuit starts each session at 0.
        PlayerPrefs.SetInt("bot_acttim", 0);
        isPaused = false;
        subtractSeconds = 0;
        pauseCounter = 0;
        // Must be set before Load, which subtracts the saved time from it.
        sessionStartTime = GetCurrentTime();
        Load(node);
    }

    public bool ShowDialogBotInactive
    {
        get { return showDialogBotInactive; }
        set { showDialogBotInactive = value; }
    }

    public bool IsBotInactiveClaimed
    {
        get { return isBotInactiveClaimed; }
        set { isBotInactiveClaimed = value; }
    }

    public void Load(SimpleJSON.JSONNode node)
    {
        // With no saved node the gap stays TimeSpan.Zero and reports 0 seconds.
        if(node != null)
        {
            DateTime prevTime = new DateTime(node["y"].AsInt, node["m"].AsInt, node["d"].AsInt, node["h"].AsInt, node["mm"].AsInt, node["s"].AsInt);
            timeSincePreviousSession = sessionStartTime - prevTime;
        }
        
        
        Util.LogDev("Time since prev session: " + GetSecondsSincePrevSession() + " sec.");

        showDialogBotInactive = GamesConfig.GetFeature(GameFeature.Type.BotInactive).IsUnlocked();
    }

    private void LoadFromCurrent()
    {
        // current was last set by OnApplicationPause or Save, so the gap runs from that moment, in
        // whole seconds only.
        DateTime prevTime = new DateTime(current.Year, current.Month, current.Day, current.Hour, current.Minute, current.Second);
        timeSincePreviousSession = GetCurrentTime() - prevTime;
        
        Util.LogDev("Time since prev session from load: " + GetSecondsSincePrevSession() + " sec.");

        showDialogBotInactive = GamesConfig.GetFeature(GameFeature.Type.BotInactive).IsUnlocked();

        if (showDialogBotInactive)
        {
            Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowOfflineIncome();
        }
    }

    public SimpleJSON.JSONObject Save()
    {
        SimpleJSON.JSONObject data = new SimpleJSON.JSONObject();
        // Also refreshes current, which LoadFromCurrent reads after a long pause.
        current = GetCurrentTime();
        data.Add("y", current.Year);
        data.Add("m", current.Month);
        data.Add("d", current.Day);
        data.Add("h", current.Hour);
        data.Add("mm", current.Minute);
        data.Add("s", current.Second);
        return data;
    }

    public void OnApplicationPause()
    {
        Util.LogDev("Session Paused");
        isPaused = true;
        pausedTime = GetCurrentTime();
        current = GetCurrentTime();
        
    }

    public void OnApplicationResume()
    {
        if (isPaused)
        {
            Util.LogDev("Session Resumed");
            pauseCounter++;
            isPaused = false;
            DateTime resume = GetCurrentTime();
            TimeSpan difference = resume - pausedTime;
            // Paused time is accumulated so that session length excludes it: a session started 600
            // s ago with 120 s paused gives 480.
            subtractSeconds += difference.TotalSeconds;
            if (difference.TotalSeconds > 60)
            {
                isBotInactiveClaimed = false;
                LoadFromCurrent();
            }
        }
    }

    public void OnApplicationQuit()
    {
        // Example: a stored total of 1000, a 300 s session and bot_acttim at 0 store 1300.
        int timeActiveSeconds = PlayerPrefs.GetInt("bot_actsav",0) + GetCurrentSessionDuration() - PlayerPrefs.GetInt("bot_acttim", 0);
        PlayerPrefs.SetInt("bot_actsav", timeActiveSeconds);
        Util.LogDev("Session Quit");
    }

    public int GetCurrentSessionDuration()
    {
        return (int)((DateTime.UtcNow - sessionStartTime).TotalSeconds - subtractSeconds);
    }

    public DateTime GetCurrentTime()
    {
        return DateTime.UtcNow;
    }

    public int GetSecondsSincePrevSession()
    {
        return (int)timeSincePreviousSession.TotalSeconds;
    }

}
