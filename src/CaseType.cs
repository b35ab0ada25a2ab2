/// <summary>
/// Kind of a case asset. Case, Skin, Sticker, Souvenir, COC and Offer are also the market's tab
/// indices (MarketScreen casts the tab index to this type, and MarketItemUI treats tab 3 as
/// souvenir), so their numbers are fixed; the case data files store the same numbers.
/// </summary>
public enum CaseType
{
    Case = 0,
    Skin = 1,
    Sticker = 2,
    Souvenir = 3,
    COC = 4,
    Offer = 5,
    Special = 6,
    PatternCase = 7,
    ValueCase = 8,
    CaseOfCases = 9
}
