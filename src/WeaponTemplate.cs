/*
 * Data asset describing one weapon skin: type, per-language skin names, flags, rarity, image, wear
 * range, price tables, collections and optional phases.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "1", menuName = "Database/WeaponTemplate", order = 1)]
public class WeaponTemplate : ScriptableObject {
    public int id;
    public int weaponType; // from ItemType
    public string[] skinNames;
    public bool statrak;
    public bool souvenier;
    public bool isTradeup;
    public int rarity;
    public string image;
    public float minWear;
    public float maxWear;
    public double[] prices;
    public double[] pricesStatrak;
    public double[] pricesSouvenier;

    public int[] collections;
    public WeaponTemplatePhases phases;

    /// <summary>
    /// Returns the smallest positive entry in prices and skips zero or negative ones, e.g. [0, 3.5,
    /// 2.0] gives 2.0; with no positive entry it returns double.MaxValue.
    /// </summary>
    public double GetMinPrice() {
        double minPrice = double.MaxValue;
        for (int i = 0; i < prices.Length; ++i)
            if (prices[i] > 0 && prices[i] < minPrice)
                minPrice = prices[i];

        return minPrice;
    }

    /// <summary>
    /// Serializable so that the phase data is stored inside the weapon asset.
    /// </summary>
    [System.Serializable]
    public class WeaponTemplatePhases {
        public string[] phaseNames;
        public string[] images;
        public double[] priceMultipliers;
    }
}
