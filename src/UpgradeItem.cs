/*
 * Holds one upgrade's level, per-level values and prices, and its unlock rank; the level is read
 * from ObscuredPrefs under the item's key on construction and written back by Save after a change.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;

public class UpgradeItem{
    public int category;
    public string key;
    private float[] values;
    private float[] prices;
    public int currLevel;
    private bool isDirty;
    private int unlockRank;
    private string textKey;
    public int maxLevel;
    private int imageIndex;

    public UpgradeItem(int category, string key, int imageIndex, int unlockRank, string textKey, float[] values, float[] prices)
    {
        this.category = category;
        this.key = key;
        this.imageIndex = imageIndex;
        this.values = values;
        this.prices = prices;
        // Levels run from 0 to prices.Length, so values needs one more entry than prices: with 10
        // prices, level 10 reads values[10].
        this.maxLevel = prices.Length;
        this.unlockRank = unlockRank;
        this.textKey = textKey;
        this.currLevel = ObscuredPrefs.GetInt(key);
        isDirty = false;
    }

    public int UnlockLevel { get { return unlockRank; } }

    public void Upgrade()
    {
        // Upgrading at maxLevel does nothing and leaves isDirty unchanged.
        if (this.currLevel < this.maxLevel)
        {
            this.currLevel += 1;
            isDirty = true;
        }
    }

    /// <summary>
    /// A level restored from elsewhere (the cloud save); like Upgrade, it is written at the next Save.
    /// </summary>
    public void SetLevel(int level)
    {
        this.currLevel = level;
        isDirty = true;
    }

    public float GetCurrentValue()
    {
        return this.values[this.currLevel];
    }

    public float GetValueAtLevel(int level)
    {
        return this.values[level];
    }

    public Sprite GetImage()
    {
        return ResourcesManager.Instance.GetUpgradeSprite(imageIndex);
    }

    public float GetCurrentPrice()
    {
        if (this.currLevel < this.maxLevel)
        {
            // prices[level] is the cost of reaching the next level; at maxLevel the price is 0.
            return this.prices[this.currLevel];
        }
        else
        {
            return 0;
        }
    }

    public string GetCurrentPriceStr()
    {
        if (this.currLevel < this.maxLevel)
        {
            return Util.GetFormattedMoney(this.prices[this.currLevel]);
        }
        else
        {
            // At maxLevel a localized max label replaces the price.
            return I2.Loc.LocalizationManager.GetTranslation("Button.Max");
        }
    }

    /// <summary>
    /// Writes only after an Upgrade or SetLevel since construction; isDirty is never cleared here, so later
    /// calls write again.
    /// </summary>
    public void Save()
    {
        if (isDirty)
        {
            ObscuredPrefs.SetInt(key, currLevel);
        }
    }

    public bool IsUnlocked()
    {
        // Unlocked once the player's rank reaches unlockRank, with equality counting.
        return PlayerData.Instance.Rank.Value >= unlockRank;
    }

    public String GetTitle()
    {
        return I2.Loc.LocalizationManager.GetTranslation(textKey + ".Title");
    }

    public string GetDesc()
    {
        if (IsUnlocked())
        {
            return I2.Loc.LocalizationManager.GetTranslation(textKey + ".Desc");
        }
        else
        {
            // Locked items show the localized unlock message filled with the name of the required
            // rank.
            return string.Format(I2.Loc.LocalizationManager.GetTranslation("Basic.UnlockAt"), I2.Loc.LocalizationManager.GetTranslation("Rank." + unlockRank));
        }
    }
}
