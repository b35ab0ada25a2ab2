/// <summary>
/// Common inventory item fields; each subclass fills them in InitData.
/// </summary>
public abstract class Item
{
    public int type;
    public int id;
    public double price;
    public int timeCounter;
    public int rarity;
    public int category;

    public abstract void InitData();
}
