using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The time of the time server, so that the daily reward and the chips offer don't follow the
/// device clock. The server answers with the current Unix time in seconds as plain text.
/// </summary>
public class ServerTime : Singleton<ServerTime>
{
    public enum State
    {
        None,
        Okay,
        Error,
    }

    /// <summary>
    /// The server's address is a setting (environment variable SERVER_TIME_URL); by default the
    /// time server on this machine.
    /// </summary>
    private const string URL_SETTING = "SERVER_TIME_URL";
    private const string DEFAULT_URL = "http://127.0.0.1:18265/";

    private State currentState = State.None;
    private int serverTimeSeconds;

    /// <summary>
    /// The result of the last finished request; it stays as it was while a request runs.
    /// </summary>
    public State CurrentState
    {
        get
        {
            return currentState;
        }
    }

    /// <summary>
    /// Unix seconds as the server sent them with the last good answer; it does not run on by itself.
    /// </summary>
    public int ServerTimeSeconds
    {
        get
        {
            return serverTimeSeconds;
        }
    }

    protected override bool IsDontDestroyOnLoad
    {
        get
        {
            return true;
        }
    }

    public IEnumerator GetServerTime()
    {
        string url = Environment.GetEnvironmentVariable(URL_SETTING);
        if (string.IsNullOrEmpty(url))
        {
            url = DEFAULT_URL;
        }

        WWW www = new WWW(url);
        yield return www;

        int seconds;
        if (string.IsNullOrEmpty(www.error) && int.TryParse(www.text.Trim(), out seconds))
        {
            serverTimeSeconds = seconds;
            currentState = State.Okay;
        }
        else
        {
            Debug.LogWarning("Server time not received: " + (string.IsNullOrEmpty(www.error) ? www.text : www.error));
            currentState = State.Error;
        }

        www.Dispose();
    }
}
