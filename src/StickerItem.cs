/// <summary>
/// A sticker item, marked by type -10. The three-argument constructor sets its fields directly and
/// takes its counter from the inventory, while InitData reloads rarity and price from the sticker
/// database by id.
/// </summary>
public class StickerItem : Item
{
    public StickerItem()
    {

    }

    public StickerItem(int id, double price, int rarity)
    {
        this.type = -10;
        this.price = price;
        this.id = id;
        this.rarity = rarity;
        this.timeCounter = Singleton<PlayerData>.Instance.Inventory.GetWeaponCounter();
    }

    public override void InitData()
    {
        type = -10;
        StickerTemplate t = Singleton<DatabaseManager>.Instance.GetSticker(id);
        this.rarity = t.rarity;
        this.price = t.price;
    }
}
