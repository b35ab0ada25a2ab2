/// <summary>
/// Item rarity from lowest to highest, the order of RarityTypeColor's indices 0 to 7.
/// </summary>
public enum RarityType
{
    consumer,
    industrial,
    milspec,
    restricted,
    classified,
    covert,
    extraordinary,
    contraband
}
