/// <summary>
/// The shop screen that started a purchase; IAPurchaser reports each completed product to it.
/// </summary>
public interface IShopInterface
{
    void OnPremiumSuccess();
    void OnItemSuccess(string itemID);
}
