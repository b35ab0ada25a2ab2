/*
 * Draws random rewards from one case template. The constructor records the souvenir flag and, for
 * sticker capsules and normal weapon cases, groups item ids by rarity and reads the matching luck
 * upgrade into probability. Those two kinds pick a rarity tier from that probability, then a
 * uniform item within the tier. Special, pattern and value cases pick from cumulative percentage
 * tables instead. Case-of-cases draws whole case templates uniformly. The Generate methods repeat
 * one pick count times. The getters derive price, id, name and sprite from the souvenir flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class CaseOpen
{
    private CaseTemplate caseTemp;
    private bool souvenier;
    private bool isCase;

    private int minRarity;
    private Dictionary<int, List<int>> itemsByRarity;
    private RarityMapper rarityMapper;
    private float probability;

    public CaseOpen(CaseTemplate caseTemp, bool souvenier)
    {
        this.caseTemp = caseTemp;
        this.souvenier = souvenier;
        // Ids below 1000 count as plain cases: 38 gives true, 9008 gives false.
        isCase = caseTemp.id < 1000;
        itemsByRarity = new Dictionary<int, List<int>>();
        // Sticker capsules read the sticker upgrade and weapon cases the weapon upgrade.
        // Case-of-cases and table-driven types skip grouping, which leaves itemsByRarity empty and
        // rarityMapper unset.
        if (caseTemp.caseType == CaseType.Sticker)
        {
            probability = Singleton<PlayerData>.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_BETTER_STICKER).GetCurrentValue();
            InitStickers();
        }
        else if (caseTemp.caseType != CaseType.CaseOfCases &&
                 caseTemp.caseType != CaseType.Special &&
                 caseTemp.caseType != CaseType.PatternCase &&
                 caseTemp.caseType != CaseType.ValueCase ||
                 caseTemp is SpecialCaseTemplate && ((SpecialCaseTemplate)caseTemp).likeNormalCase)
        {
            probability = Singleton<PlayerData>.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_BETTER_WEAPON).GetCurrentValue();
            InitWeapons();
        }
    }

    public bool IsSouvenier => souvenier;

    public bool IsCase => isCase;
    public float GetCasePrice()
    {
        // price[1] is the souvenir price and price[0] the normal one.
        if (souvenier)
            return caseTemp.price[1];

        return caseTemp.price[0];
    }
    public int GetCaseID()
    {

        // The souvenir variant is told apart by sign: case 38 becomes -38.
        if (souvenier)
            return -caseTemp.id;

        return caseTemp.id;
    }

    public string[] GetPatternsCase()
    {
        if(caseTemp is SpecialPatternCaseTemplate)
            return ((SpecialPatternCaseTemplate) caseTemp).phaseNames;

        return null;
    }


    public bool IsSpecialCase()
    {
        // A special template flagged likeNormalCase rolls like a normal case, so it is not
        // reported as special.
        if (caseTemp.caseType == CaseType.Special)
            return !((SpecialCaseTemplate)caseTemp).likeNormalCase;

        if (caseTemp.caseType == CaseType.PatternCase || caseTemp.caseType == CaseType.ValueCase)
            return true;

        return false;
    }

    public bool IsCaseOfCases()
    {
        return caseTemp.caseType == CaseType.CaseOfCases;
    }

    public string GetCaseName()
    {
        if (souvenier)
            return I2.Loc.LocalizationManager.GetTranslation("CaseType.Souvenir") + " | " + caseTemp.names[Util.currLangIdx];
        else return caseTemp.names[Util.currLangIdx]; 
    }

    public Sprite GetCaseSprite()
    {
        if (souvenier)
            return Singleton<DatabaseManager>.Instance.GetCaseSprite(caseTemp.image + "_s");

        return Singleton<DatabaseManager>.Instance.GetCaseSprite(caseTemp.image);
    }

    public bool IsStickerCapsule()
    {
        return caseTemp.caseType == CaseType.Sticker;
    }

    public WeaponItem[] GenerateReward(int count)
    {
        WeaponItem[] items = new WeaponItem[count];
        for (int i = 0; i < count; i++)
        {

            WeaponTemplate template = GetRandomWeapon(true);
            if(caseTemp.caseType==CaseType.PatternCase)
            {
                // Pattern cases pass their phase names. Value cases pass their min and max price
                // with StatTrak and souvenir off. Other types roll StatTrak and keep the souvenir
                // flag.
                items[i] = WeaponGenerator.Generate(template, GetRandomStatrak(template.statrak), souvenier, ((SpecialPatternCaseTemplate)caseTemp).phaseNames);
            }
            else if(caseTemp.caseType==CaseType.ValueCase)
                items[i] = WeaponGenerator.Generate(template, false, false, ((ValueCaseTemplate)caseTemp).minPrice, ((ValueCaseTemplate)caseTemp).maxPrice,true);
            else
                items[i] = WeaponGenerator.Generate(template, GetRandomStatrak(template.statrak), souvenier);
        }

        return items;
    }

    public CaseTemplate[] GenerateCaseReward(int count)
    {
        CaseTemplate[] temps = new CaseTemplate[count];

        for (int i = 0; i < count; i++)
        {
            temps[i] = GetRandomCaseTemp();
        }

        return temps;
    }

    public StickerItem[] GenerateRewardSticker(int count)
    {
        StickerItem[] items = new StickerItem[count];
        for (int i = 0; i < count; i++)
        {

            StickerTemplate template = GetRandomSticker();
            items[i] = new StickerItem(template.id,template.price, template.rarity);
            
        }

        return items;
    }

    public WeaponTemplate GetRandomWeapon(bool reward)
    {
        // Returns null when a cumulative table's running sum never reaches the random roll.
        if (caseTemp.caseType != CaseType.CaseOfCases &&
            caseTemp.caseType != CaseType.Special &&
            caseTemp.caseType != CaseType.PatternCase &&
            caseTemp.caseType != CaseType.ValueCase ||
            (caseTemp is SpecialCaseTemplate && ((SpecialCaseTemplate)caseTemp).likeNormalCase))
        {
            // Exponent e is drawn from 0 to 10, and the index is round(probability^e × (tiers −
            // 1)) + minRarity. With probability 0.5, three tiers and minRarity 1: e = 0 gives 1 ×
            // 2 → 3, e = 1 gives 1 → 2, and e = 10 gives about 0.002 → 1. A higher probability
            // keeps more draws near the top tier. rarityMapper then turns the index into a key of
            // itemsByRarity.
            int rarity = rarityMapper.GetRarity(Mathf.RoundToInt(Mathf.Pow(probability, Random.Range(0f, 10f)) * (itemsByRarity.Count - 1)) + minRarity);
            // A one-item tier uses index 0. Otherwise the int Random.Range, which excludes its
            // maximum, gives a uniform index.
            return Singleton<DatabaseManager>.Instance.GetWeapon(itemsByRarity[rarity][itemsByRarity[rarity].Count == 1 ? 0 : Random.Range(0, itemsByRarity[rarity].Count)]);
        }
        else if (caseTemp.caseType == CaseType.Special)
        {
           
            // Walks the percentages until the running sum reaches the roll. With [70, 25, 5] and a
            // roll of 80, the sum is 70 (too low) and then 95, so items[1] is returned.
            float rand = UnityEngine.Random.Range(0, 100f);
            float start = 0;

            for(int i=0;i<((SpecialCaseTemplate)caseTemp).probabilities.Length;i++)
            {
                start += ((SpecialCaseTemplate)caseTemp).probabilities[i];
                if(rand<=start)
                {
                    return Singleton<DatabaseManager>.Instance.GetWeapon(((SpecialCaseTemplate)caseTemp).items[i]);
                }
            }

            return null;
        }
        else if(caseTemp.caseType == CaseType.PatternCase)
        {
            float rand = UnityEngine.Random.Range(0, 100f);
            float start = 0;

            for (int i = 0; i < ((SpecialPatternCaseTemplate)caseTemp).probabilities.Length; i++)
            {
                start += ((SpecialPatternCaseTemplate)caseTemp).probabilities[i];
                if (rand <= start)
                {
                    return Singleton<DatabaseManager>.Instance.GetWeapon(((SpecialPatternCaseTemplate)caseTemp).items[i]);
                }
            }

            return null;
        }
        else if (caseTemp.caseType == CaseType.ValueCase)
        {
            float rand = UnityEngine.Random.Range(0, 100f);
            float start = 0;

            for (int i = 0; i < ((ValueCaseTemplate)caseTemp).probabilities.Length; i++)
            {
                start += ((ValueCaseTemplate)caseTemp).probabilities[i];
                if (rand <= start)
                {
                    return Singleton<DatabaseManager>.Instance.GetWeapon(((ValueCaseTemplate)caseTemp).items[i]);
                }
            }

            return null;
        }

        return null;
    }
    public CaseTemplate GetRandomCaseTemp()
    {
        // Picks a uniform entry, falling back to the first listed case when the lookup returns
        // null.
        int rand = UnityEngine.Random.Range(0, caseTemp.items.Length);
        CaseTemplate temp = Singleton<DatabaseManager>.Instance.GetCase(caseTemp.items[rand]);
        if (temp == null)
            temp = Singleton<DatabaseManager>.Instance.GetCase(caseTemp.items[0]);

        return temp;
    }

    public StickerTemplate GetRandomSticker()
    {
        int rarity = rarityMapper.GetRarity(Mathf.RoundToInt(Mathf.Pow(probability, Random.Range(0f, 10f)) * (itemsByRarity.Count - 1)) + minRarity);
        // Uses the same tier-then-uniform pick as normal weapon cases, over sticker ids.
        return Singleton<DatabaseManager>.Instance.GetSticker(itemsByRarity[rarity][itemsByRarity[rarity].Count == 1 ? 0 : Random.Range(0, itemsByRarity[rarity].Count)]);
    }

    public bool GetRandomStatrak(bool canStatrak)
    {
        // Normal, pattern and case-of-cases types roll against the upgrade percent. With a value
        // of 10, Random.Range(0, 100) < 10 passes 10 times in 100. Souvenirs and templates without
        // StatTrak get false. Special templates not flagged likeNormalCase use statrakOnly, and
        // value cases get false.
        if(caseTemp.caseType!=CaseType.Special &&
            caseTemp.caseType!=CaseType.ValueCase|| 
            (caseTemp is SpecialCaseTemplate && ((SpecialCaseTemplate)caseTemp).likeNormalCase))
        {
            if (canStatrak && !souvenier)
                return Random.Range(0, 100) < (int)Singleton<PlayerData>.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_MORESTATRAK).GetCurrentValue();

            return false;
        }
        else if (caseTemp is SpecialCaseTemplate)
            return ((SpecialCaseTemplate)caseTemp).statrakOnly;

        return false;
    }

    public void InitStickers()
    {
        StickerTemplate temp;
        for (int i = 0; i < caseTemp.items.Length; i++)
        {
            // An id listed twice is added to its tier twice, so it is drawn twice as often within
            // that tier.
            temp = Singleton<DatabaseManager>.Instance.GetSticker(caseTemp.items[i]);

            if (!itemsByRarity.ContainsKey(temp.rarity))
            {
                itemsByRarity.Add(temp.rarity, new List<int>());
            }

            itemsByRarity[temp.rarity].Add(temp.id);
        }

        // Must run after grouping, because the lowest tier key is the offset added in the rarity
        // formula.
        minRarity = GetMinRarity();
        rarityMapper = new RarityMapper(minRarity, itemsByRarity);

    }

    public void InitWeapons()
    {
        WeaponTemplate temp;
        int rarity;
        for (int i = 0; i < caseTemp.items.Length; i++)
        {
            temp = Singleton<DatabaseManager>.Instance.GetWeapon(caseTemp.items[i]);
            rarity = temp.rarity;

            if (!itemsByRarity.ContainsKey(rarity))
            {
                itemsByRarity.Add(rarity, new List<int>());
            }

            itemsByRarity[rarity].Add(temp.id);
        }

        minRarity = GetMinRarity();
        rarityMapper = new RarityMapper(minRarity, itemsByRarity);
    }

    /// <summary>
    /// Copies the dictionary keys into an array and returns the smallest.
    /// </summary>
    int GetMinRarity()
    {
        int[] rarities = new int[itemsByRarity.Count];
        int i = 0;
        foreach (var entrie in itemsByRarity)
        {
            rarities[i] = entrie.Key;
            i++;
        }

        return Mathf.Min(rarities);
    }

    /// <summary>
    /// Same as GetMinRarity, but returns the largest key.
    /// </summary>
    int GetMaxRarity()
    {
        int[] rarities = new int[itemsByRarity.Count];
        int i = 0;
        foreach (var entrie in itemsByRarity)
        {
            rarities[i] = entrie.Key;
            i++;
        }

        return Mathf.Max(rarities);
    }
}
