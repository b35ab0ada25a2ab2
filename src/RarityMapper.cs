using System.Collections.Generic;

/// <summary>
/// CaseOpen draws a rarity as minRarity plus a step from 0 to (number of rarities held - 1). A case
/// may skip rarities, so step n is mapped to the case's n-th lowest rarity; each drawn value then
/// names a rarity that the case holds.
/// </summary>
public class RarityMapper
{
    private List<int> rarities;
    private int minRarity;

    public RarityMapper(int minRarity, Dictionary<int, List<int>> itemsByRarity)
    {
        this.minRarity = minRarity;
        rarities = new List<int>(itemsByRarity.Keys);
        rarities.Sort();
    }

    public int GetRarity(int rarity)
    {
        return rarities[rarity - minRarity];
    }
}
