/*
 * Describes one quest type with parallel arrays, where entry i pairs a target value, a money
 * reward and the quest slot it can appear in. GenerateData picks one entry for a slot at random,
 * and the getters then read that entry's value and reward.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestTemplate
{
    public enum Type
    {
        None = -1,
        ClickerCases = 0,
        ClickerMoney = 1,
        OpenCases = 2,
        OpenSouvenier = 3,
        OpenStickers = 4,
        MakeTradeUp = 5,
        PurpleToRedTradeUp = 6,
        DefuseBombs = 7,
        FlappyCoins = 8,
        Roulette0 = 9,
        RouletteSpins = 10,
        RouletteRed = 11,
        RouletteBlue = 12,
        DefuseBombLevel5 = 13,
        OpenAnyKnife = 14
    }

    #region Fields

    Type type;
    int[] values;
    int unlockLevel;
    float[] rewards;
    int[] slots;

    /// <summary>
    /// Index into the parallel arrays; it stays 0 until GenerateData runs.
    /// </summary>
    int generatedIdx = 0;

    #endregion

    public QuestTemplate(Type type, int unlockLevel, int[] values, float[] rewards, int[] slots)
    {
        this.type = type;
        this.unlockLevel = unlockLevel;
        this.values = values;
        this.rewards = rewards;
        this.slots = slots;
    }

    public Type QuestType
    {
        get
        {
            return type;
        }
    }

    public int UnlockLevel
    {
        get
        {
            return unlockLevel;
        }
    }

    public void GenerateData(int slot)
    {
        var inds = new List<int>();
        for (int i = 0; i < slots.Length; i++)
        {
            if (slots[i] == slot)
            {
                inds.Add(i);
            }
        }

        // Random.Range with int arguments excludes the upper bound, so every matching entry is
        // equally likely. With no match the list is empty and inds[0] throws; HasSlot can tell
        // this in advance.
        var r = Random.Range(0, inds.Count);
        generatedIdx = inds[r];
    }

    public int GetGeneratedValue()
    {
        return values[generatedIdx];
    }

    public float GetGeneratedReward()
    {
        return rewards[generatedIdx];
    }

    /// <summary>
    /// Returns the reward of the first entry with that value, or 0 if there is none. For example,
    /// values {10, 20} with rewards {5, 12} give 12 for 20.
    /// </summary>
    public float GetRewardByValue(int val)
    {
        for (int i = 0; i < values.Length; i++)
        {
            if (values[i] == val)
            {
                return rewards[i];
            }
        }

        return 0f;
    }

    public bool HasSlot(int slot)
    {
        for (int i = 0; i < slots.Length; i++)
        {
            if (slots[i] == slot)
            {
                return true;
            }
        }

        return false;
    }
}
