/*
 * Builds WeaponItem instances from a WeaponTemplate, choosing a wear float, a StatTrak or souvenir
 * variant and, for templates with phases, a phase index, then prices the item from the template's
 * per-grade price tables. The float maps to one of five grades through fixed thresholds in
 * GetWeaponPrice, and GetRandomFloatByIndex produces floats inside a chosen grade, which the
 * price-range overload uses to aim at a price band. Phase choice uses cumulative probability
 * templates keyed by phase count, or a uniform pick among named phases.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public static class WeaponGenerator {

    /// <summary>
    /// Cumulative thresholds keyed by a template's phase count; only counts 5 and 7 exist, and any
    /// other count makes the dictionary lookup throw.
    /// </summary>
    private static Dictionary<int, float[]> phaseTemplates;

    static WeaponGenerator()
    {
        phaseTemplates = new Dictionary<int, float[]>();
        // Seven phases get 20% each for the first four, then 6%, 6% and 8%; five phases get 24%,
        // 24%, 24%, 23% and 5%.
        phaseTemplates.Add(7, new float[] { 0.2f, 0.4f, 0.6f, 0.8f, 0.86f, 0.92f, 1f});
        phaseTemplates.Add(5, new float[] { 0.24f, 0.48f, 0.72f, 0.95f, 1f });
    }

    public static WeaponItem Generate(WeaponTemplate wt, bool isStatrack, bool isSouvenier)
    {
        WeaponItem item = new WeaponItem();
        item.id = wt.id;
        item.type = wt.weaponType;
        // Both bounds negative marks a template without wear, priced at float 0 and so at grade 0.
        if (wt.minWear < 0 && wt.maxWear < 0) {
            item.floatVal = 0;
        }
        else
        {
            // The 0.01 margins keep the first roll inside the template's wear range.
            item.floatVal = UnityEngine.Random.Range(wt.minWear + 0.01f, wt.maxWear - 0.01f);
        }

        if (isSouvenier)
        {
            // A souvenir is never StatTrak, whatever isStatrack says.
            item.statrak = false;
        } else{
            item.statrak = isStatrack;
        }
        item.souvenier = isSouvenier;
        item.phaseIdx = GenerateWeaponPhase(wt);
        item.price = GetWeaponPrice(wt, item.floatVal, isSouvenier, item.statrak, item.phaseIdx);
        // A negative price re-rolls the float across the full min to max range, without margins,
        // until a non-negative price results.
        while(item.price < 0)
        {
            item.floatVal = UnityEngine.Random.Range(wt.minWear, wt.maxWear);
            item.price = GetWeaponPrice(wt, item.floatVal, isSouvenier, item.statrak, item.phaseIdx);
        }
        item.rarity = wt.rarity;
        item.category = 0;
        item.timeCounter = PlayerData.Instance.Inventory.GetWeaponCounter();
        return item;
    }

    public static WeaponItem Generate(WeaponTemplate wt, bool isStatrack, bool isSouvenier, string[] phaseNames)
    {
        WeaponItem item = new WeaponItem();
        item.id = wt.id;
        item.type = wt.weaponType;
        if (wt.minWear < 0 && wt.maxWear < 0)
        {
            item.floatVal = 0;
        }
        else
        {
            item.floatVal = UnityEngine.Random.Range(wt.minWear + 0.01f, wt.maxWear - 0.01f);
        }

        if (isSouvenier)
        {
            item.statrak = false;
        }
        else
        {
            item.statrak = isStatrack;
        }
        item.souvenier = isSouvenier;
        // The phase comes from the requested names instead of the probability template.
        item.phaseIdx = GenerateWeaponPhase(wt, phaseNames);
        item.price = GetWeaponPrice(wt, item.floatVal, isSouvenier, item.statrak, item.phaseIdx);
        while (item.price < 0)
        {
            item.floatVal = UnityEngine.Random.Range(wt.minWear, wt.maxWear);
            item.price = GetWeaponPrice(wt, item.floatVal, isSouvenier, item.statrak, item.phaseIdx);
        }
        item.rarity = wt.rarity;
        item.category = 0;
        item.timeCounter = PlayerData.Instance.Inventory.GetWeaponCounter();
        return item;
    }

    public static WeaponItem Generate(WeaponTemplate wt, bool isStatrack, bool isSouvenier, float floatVal)
    {
        WeaponItem item = new WeaponItem();
        item.id = wt.id;
        item.floatVal = floatVal;
        item.type = wt.weaponType;
        if (isSouvenier)
        {
            item.statrak = false;
        }
        else
        {
            item.statrak = isStatrack;
        }
        item.souvenier = isSouvenier;
        item.phaseIdx = GenerateWeaponPhase(wt);
        // GetWeaponPrice tests souvenir before StatTrak, so pricing with the raw flag matches
        // item.statrak.
        item.price = GetWeaponPrice(wt, item.floatVal, isSouvenier, isStatrack, item.phaseIdx);
        item.rarity = wt.rarity;
        item.category = 0;
        item.timeCounter = PlayerData.Instance.Inventory.GetWeaponCounter();
        return item;
    }

    public static int GenerateWeaponPhase(WeaponTemplate wt, string[] phaseNames)
    {
        if (wt.phases == null)
        {
            Debug.LogError("ERROR");
            return -1;
        }
        else if (wt.phases.phaseNames == null)
        {
            Debug.LogError("ERROR");
            return -1;
        } else if(wt.phases.phaseNames.Length <= 0)
        {
            Debug.LogError("ERROR");
            return -1;
        }

        List<int> indexes = new List<int>();
        // Every template phase whose name matches a requested name is a candidate; a name repeated
        // in phaseNames adds its index twice and doubles its chance.
        for(int i = 0; i < phaseNames.Length; i++)
        {
            for (int j = 0; j < wt.phases.phaseNames.Length; j++)
            {
                if (wt.phases.phaseNames[j] == phaseNames[i])
                {
                    indexes.Add(j);
                }
            }
        }

        // Uniform pick over candidates: with 4 candidates each share is 25, and rand 60 passes
        // sums 25 and 50 and stops at 75, returning the third candidate. With no candidates the
        // loop never runs and phase 0 is returned.
        float share = 100f / indexes.Count;
        float rand = UnityEngine.Random.Range(0f, 100f);
        float sum = 0;
        for (int i = 0; i < indexes.Count; i++)
        {
            sum += share;
            if (rand <= sum)
            {
                return indexes[i];
            }
        }
        return 0;
    }

    //vrati index fazy v arraye phaseNames
    private static int GenerateWeaponPhase(WeaponTemplate wt)
    {
        if (wt.phases == null)
        {
            return -1;
        }else if (wt.phases.phaseNames == null)
        {
            return -1;
        } else if(wt.phases.phaseNames.Length <= 0)
        {
            return -1;
        }

        // For five phases, rand 0.5 passes 0.24 and 0.48 and stops at 0.72, returning phase 2.
        float[] template = phaseTemplates[wt.phases.phaseNames.Length];

        float rand = UnityEngine.Random.Range(0f, 1f);

        for(int i = 0; i < template.Length; i++)
        {
            if(rand <= template[i])
            {
                return i;
            }
        }
        return UnityEngine.Random.Range(0, wt.phases.phaseNames.Length);
    }


    public static WeaponItem Generate(WeaponTemplate wt, bool isStatrack, bool isSouvenier, float minPrice, float maxPrice, bool setTimeCounter = true)
    {
        WeaponItem item = new WeaponItem();
        item.id = wt.id;
        if (isSouvenier)
        {
            item.statrak = false;
        }
        else
        {
            item.statrak = isStatrack;
        }
        item.type = wt.weaponType;
        item.souvenier = isSouvenier;
        item.rarity = wt.rarity;

        item.phaseIdx = GenerateWeaponPhase(wt);

        // When setTimeCounter is false, timeCounter is left unset here.
        if (setTimeCounter)
        {
            item.timeCounter = PlayerData.Instance.Inventory.GetWeaponCounter();
        }
        

        List<int> indexes = new List<int>();
        // Candidate grades are those whose price in the souvenir, StatTrak or plain table lies
        // within minPrice and maxPrice inclusive; the table follows the same priority as
        // GetWeaponPrice.
        if (isSouvenier)
        {
            for(int i = 0; i < wt.pricesSouvenier.Length; i++)
            {
                if(wt.pricesSouvenier[i] >= minPrice && wt.pricesSouvenier[i] <= maxPrice)
                {
                    indexes.Add(i);
                }
            }
        } else if (item.statrak)
        {
            for (int i = 0; i < wt.pricesStatrak.Length; i++)
            {
                if (wt.pricesStatrak[i] >= minPrice && wt.pricesStatrak[i] <= maxPrice)
                {
                    indexes.Add(i);
                }
            }
        } else
        {
            for (int i = 0; i < wt.prices.Length; i++)
            {
                if (wt.prices[i] >= minPrice && wt.prices[i] <= maxPrice)
                {
                    indexes.Add(i);
                }
            }
        }


        if (wt.minWear < 0 && wt.maxWear < 0)
        {
            item.floatVal = 0;
        }
        else
        {
            // One candidate grade is picked uniformly and a float rolled inside it, so indexes
            // must be non-empty for templates with wear.
            item.floatVal = GetRandomFloatByIndex(indexes[UnityEngine.Random.Range(0, indexes.Count)]);
        }
        // The phase multiplier is applied after the grade choice, so the final price can fall
        // outside minPrice to maxPrice.
        item.price = GetWeaponPrice(wt, item.floatVal, isSouvenier, item.statrak, item.phaseIdx);
        
        item.category = 0;

        return item;
    }


    private static double GetWeaponPrice(WeaponTemplate wt, float floatVal, bool souv, bool statrak, int phaseIdx)
    {
        int gradeIndex = 4;
        // Thresholds are inclusive upper bounds: 0.07 is grade 0, 0.2 is grade 2, and anything
        // above 0.45 is grade 4.
        if (floatVal <= 0.07)
        {
            gradeIndex = 0;
        }else if(floatVal <= 0.15){
            gradeIndex = 1;
        }else if(floatVal <= 0.38)
        {
            gradeIndex = 2;
        }else if(floatVal <= 0.45){
            gradeIndex = 3;
        }

        if (souv)
        {
            // A phase index of -1 means no phases and leaves the table price unmultiplied.
            if (phaseIdx >= 0)
            {
                return wt.pricesSouvenier[gradeIndex] * wt.phases.priceMultipliers[phaseIdx];
            }else
            {
                return wt.pricesSouvenier[gradeIndex];
            }
        }
        else if (statrak)
        {
            if (phaseIdx >= 0)
            {
                return wt.pricesStatrak[gradeIndex] * wt.phases.priceMultipliers[phaseIdx];
            }
            else
            {
                return wt.pricesStatrak[gradeIndex];
            }
        }
        else
        {
            if (phaseIdx >= 0)
            {
                return wt.prices[gradeIndex] * wt.phases.priceMultipliers[phaseIdx];
            }
            else
            {
                return wt.prices[gradeIndex];
            }
        }
    }


    public static float GetRandomFloatByIndex(int index)
    {
        // Each band stays 0.001 inside the GetWeaponPrice thresholds, so index 1 yields 0.071 to
        // 0.149 and always prices as grade 1.
        switch (index)
        {
            case 0:
                return UnityEngine.Random.Range(0f, 0.069f);
            case 1:
                return UnityEngine.Random.Range(0.071f, 0.149f);
            case 2:
                return UnityEngine.Random.Range(0.151f, 0.379f);
            case 3:
                return UnityEngine.Random.Range(0.381f, 0.449f);
            case 4:
                return UnityEngine.Random.Range(0.451f, 1f);
            default:
                // An index outside 0 to 4 is logged and yields float 0, which prices as grade 0.
                Debug.Log("WRING INDEX WHEN GENERATING FLOAT");
                return 0;
        }
    }

}
