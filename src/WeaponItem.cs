/// <summary>
/// A weapon item. InitData looks up the template by id and derives type, rarity and price from it.
/// The price table is chosen by statrak first, then souvenier, else normal, and is indexed by the
/// wear bucket for floatVal. A template with phase names turns a phaseIdx of -1 into 0, and a
/// non-negative phaseIdx multiplies the price by that phase's multiplier. Each sticker adds its
/// database price divided by 2 to stickerPrice, which is kept separate from price.
/// </summary>
public class WeaponItem : Item
{
    public float floatVal;
    public bool statrak;
    public bool souvenier;
    public int phaseIdx = -1;
    public int[] stickers;
    public double stickerPrice;

    public override void InitData()
    {
        WeaponTemplate w = Singleton<DatabaseManager>.Instance.GetWeapon(id);
        type = w.weaponType;
        if (w.phases != null && w.phases.phaseNames.Length > 0 && phaseIdx == -1)
            phaseIdx = 0;
        rarity = w.rarity;

        if (statrak)
        {
            if (phaseIdx >= 0)
                price = w.pricesStatrak[Util.GetWeaponWearIdx(floatVal)] * w.phases.priceMultipliers[phaseIdx];
            else
                price = w.pricesStatrak[Util.GetWeaponWearIdx(floatVal)];
        }
        else if (souvenier)
        {
            if (phaseIdx >= 0)
                price = w.pricesSouvenier[Util.GetWeaponWearIdx(floatVal)] * w.phases.priceMultipliers[phaseIdx];
            else
                price = w.pricesSouvenier[Util.GetWeaponWearIdx(floatVal)];
        }
        else
        {
            if (phaseIdx >= 0)
                price = w.prices[Util.GetWeaponWearIdx(floatVal)] * w.phases.priceMultipliers[phaseIdx];
            else
                price = w.prices[Util.GetWeaponWearIdx(floatVal)];
        }

        //Добавка от стикеров
        if (stickers != null)
        {
            stickerPrice = 0;
            for (int i = 0; i < stickers.Length; i++)
            {
                stickerPrice += Singleton<DatabaseManager>.Instance.GetSticker(stickers[i]).price / 2;
            }
        }
        else
            stickerPrice = 0;

    }
}
