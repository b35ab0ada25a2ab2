/*
 * Holds one battle offer: which case is opened, how many rounds are rolled, the entry price and a
 * rarity tier.
 */
using UnityEngine;

public class CaseBattleCase
{
    public int caseId;
    public int count;
    public float price;
    public RarityType rarity;

    public CaseBattleCase(int caseId,int count, float price, RarityType rarity)
    {
        this.caseId = caseId;
        this.count = count;
        this.price = price;
        this.rarity = rarity;
    }
}
