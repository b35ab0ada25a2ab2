/*
 * Holds one statistic's id, sort order, value and display type. The name comes from the Stat.<id>
 * localization key, and the value is formatted according to its type.
 */
using DG.Tweening;
using I2.Loc;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Stat
{
    public enum Type { Number, Money, Chips }
    public const int VideosWatched = StatisticTypes.AdsWatched;
    private int order;
    private float value;
    private Type type;
    private int id;

    public Stat(int id, int order, float value, Type type)
    {
        this.id = id;
        this.order = order;
        this.type = type;
        this.value = value;
    }

    public int Order { get { return order; } }
    public float Value { get { return value; } }
    public int IntType { get { return (int)type; } }

    public string GetName()
    {
        return LocalizationManager.GetTranslation("Stat." + id);
    }

    public string GetFormattedValue()
    {
        if (type == Type.Number)
        {
            // N0 rounds to a whole number and uses the current culture's group separators.
            return (value).ToString("N0");
        }
        else if (type == Type.Money)
        {
            return Util.GetFormattedMoney(value);
        }
        else
        {
            // Chips values are truncated to int before formatting, so 12.9 is passed as 12.
            return Util.GetFormattedCoins((int)value);
        }
    }

    public void SetValue(float value)
    {
        this.value = value;
    }

    public void ChangeValue(float val)
    {
        value += val;
    }
}
