/*
 * Keeps a cycle of twenty daily rewards, the index of the current one, and the server-time second
 * after which it can be claimed. The constructor restores this from a saved JSON node or, when the
 * server clock reports Okay, starts a fresh cycle. Save writes the index, unlock time, multiplier
 * and claimed template ids back out. ClaimReward grants a weapon for the current day, advances the
 * index, rebuilds the table when a cycle ends and moves the unlock time one day ahead.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using static GameEventsManager;
using Random = UnityEngine.Random;

public class PlayerDailyReward
{
    private const int DAYS = 20;
    public int currentRewardIdx;
    private long unlockSecondsTimestamp;
    private int multiplyer;
    public bool isInited;

    public List<DailyReward> rewards = new List<DailyReward>();

    public PlayerDailyReward(JSONNode data)
    {
        if (data != null)
        {
            Load(data);
            isInited = true;
        }
        else if (ServerTime.Instance.CurrentState == ServerTime.State.Okay)
        {
            isInited = true;
            InitFirstTime();
        }
        else
        {
            // Nothing was saved and server time is not usable, so the reward list stays empty and
            // isInited stays false until InitFirstTime is called.
            isInited = false;
        }
    }

    private void InitData(int multi)
    {
        multiplyer = multi;
        rewards.Clear();
        // Multiplier 0 is the first cycle, whose range starts at 5–10 and grows each day by about
        // a third of the previous day, rounded. Later cycles use a flat 1500–3000 range and
        // continue the day numbering, so multiplier 1 gives days 21 to 40.
        if (multiplyer == 0)
        {
            for (int i = 0; i < DAYS; i++)
            {
                if (i == 0)
                {
                    rewards.Add(new DailyReward(i + 1, 5, 10));
                }
                else
                {
                    rewards.Add(new DailyReward(i + 1,
                       UnityEngine.Mathf.Round(rewards[i - 1].minValue + rewards[i - 1].minValue / 3),
                       UnityEngine.Mathf.Round(rewards[i - 1].maxValue + rewards[i - 1].maxValue / 3)));
                }
            }
        }
        else
        {
            for (int i = 0; i < DAYS; i++)
            {
                rewards.Add(new DailyReward(DAYS * multi + i + 1, 1500, 3000));
            }
        }
    }

    public void InitFirstTime()
    {
        InitData(0);
        currentRewardIdx = 0;
        unlockSecondsTimestamp = ServerTime.Instance.ServerTimeSeconds;
        rewards[currentRewardIdx].currentState = DailyReward.State.Current;
        for (int i = 1; i < rewards.Count; i++)
        {
            rewards[i].currentState = DailyReward.State.Locked;
        }
    }

    private void Load(JSONNode data)
    {
        if (data["day"] != null)
        {
            currentRewardIdx = data["day"].AsInt;
        }

        if (data["tim"] != null)
        {
            unlockSecondsTimestamp = long.Parse(data["tim"]);
            // A value longer than eleven digits is read as a tick offset from a fixed epoch in the
            // code and converted to Unix seconds, so either stored form ends up in seconds.
            if (unlockSecondsTimestamp.ToString().Length > 11)
            {
                long ticks = new DateTime(2015, 1, 1).Ticks + unlockSecondsTimestamp;
                DateTime unlockDate = new DateTime(ticks);
                unlockSecondsTimestamp = (int)(unlockDate.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
            }
        }

        if (data["mul"] != null)
        {
            multiplyer = data["mul"].AsInt;
        }

        // The table is built only after the multiplier is read, so the right cycle exists. States
        // are applied afterwards because InitData replaces every reward object.
        InitData(multiplyer);

        for (int i = 0; i < currentRewardIdx; i++)
        {
            rewards[i].currentState = DailyReward.State.Claimed;
            rewards[i].claimedItemId = data["ids"][i].AsInt;
        }

        for (int i = currentRewardIdx + 1; i < rewards.Count; i++)
        {
            rewards[i].currentState = DailyReward.State.Locked;
        }

        rewards[currentRewardIdx].currentState = DailyReward.State.Current;
    }

    public JSONNode Save()
    {
        JSONObject data = new JSONObject();

        data.Add("day", currentRewardIdx);
        data.Add("tim", unlockSecondsTimestamp.ToString());
        data.Add("mul", multiplyer);

        // Only the claimed days below the current index are listed, in order, which matches the
        // positions Load reads back from "ids".
        JSONArray claimedIds = new JSONArray();
        for (int i = 0; i < currentRewardIdx; i++)
        {
            claimedIds.Add(rewards[i].claimedItemId);
        }

        data.Add("ids", claimedIds);

        return data;
    }

    public void ClaimReward()
    {
        WeaponTemplate template = DatabaseManager.Instance.GetRandomWeaponTemplate(rewards[currentRewardIdx].minValue, rewards[currentRewardIdx].maxValue);

        PlayerData.Instance.Inventory.AddWeapon(WeaponGenerator.Generate(template, false, false, rewards[currentRewardIdx].minValue, rewards[currentRewardIdx].maxValue, true));
        rewards[currentRewardIdx].claimedItemId = template.id;
        rewards[currentRewardIdx].currentState = DailyReward.State.Claimed;
        currentRewardIdx++;
        // After the last day the cycle restarts at index 0 with the next multiplier, and the
        // freshly built table replaces the claimed one.
        if (currentRewardIdx >= rewards.Count)
        {
            currentRewardIdx = 0;
            multiplyer++;
            InitData(multiplyer);
        }

        rewards[currentRewardIdx].currentState = DailyReward.State.Current;
        unlockSecondsTimestamp = ServerTime.Instance.ServerTimeSeconds + 24 * 60 * 60;
        NotificationManager.Instance.RemoveNotification(NotificationManager.Type.Daily);
        NotificationManager.Instance.CreateNotification(NotificationManager.Type.Daily, new TimeSpan(24, 0, 0));
    }

    public bool CanClaim(double time)
    {
        return time > unlockSecondsTimestamp;
    }

    public bool CanClaimServer()
    {
        return ServerTime.Instance.ServerTimeSeconds > unlockSecondsTimestamp;
    }

    public string TimeToClaim(int currTimeSeconds)
    {
        long delta = unlockSecondsTimestamp - currTimeSeconds;
        TimeSpan time = new TimeSpan(0, 0, (int)delta);

        // With 3725 seconds remaining this yields "01h 02m 05s".
        return string.Format("{0:D2}h {1:D2}m {2:D2}s", time.Hours, time.Minutes, time.Seconds);
    }

    public float FloatToClaim(int currTimeSeconds)
    {
        long delta = unlockSecondsTimestamp - currTimeSeconds;
        TimeSpan time = new TimeSpan(0, 0, (int)delta);

        // This is the fraction of the 24-hour wait already elapsed; 6 hours left gives (86400 -
        // 21600) / 86400 = 0.75.
        return (86400f - (float)time.TotalSeconds) / 86400f;
    }
}
