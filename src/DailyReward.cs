/*
 * Plain data for one day of the daily reward track: day number, lock or claim state, the money
 * range shown, and the claimed item id.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class DailyReward
{
    public enum State
    {
        Locked,
        Current,
        Claimed
    }

    public int day;
    public State currentState;
    public int claimedItemId = -1;
    public float minValue;
    public float maxValue;

    public DailyReward(int day, float minValue, float maxValue)
    {
        this.minValue = minValue;
        this.maxValue = maxValue;
        this.day = day;
    }
}
