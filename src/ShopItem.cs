/*
 * Describes one shop offer and renders it as a list row. ShopItem is plain data: a purchase key, a
 * category, a popular flag and indexes for the text keys and the image. ShopItemUI.Init reads that
 * data to set the icon, the localized title and description, the popular badge and the buy button
 * size. Buy presses go back to the owning ShopDialog, and the info button opens case details for
 * cases and mystery boxes.
 */
using I2.Loc;
using TMPro;
using UnityEngine.UI;
using UnityEngine;

public class ShopItem
{
    public enum Category { None, MysteryBox, Cases, Money }

    public Category category;
    public string purchaseKey;
    public bool isPopular;
    /// <summary>
    /// Suffix for the ShopItemTitle. and ShopItemDesc. localization keys.
    /// </summary>
    public int textIndex;
    /// <summary>
    /// Index passed to ResourcesManager.GetShopItemImg.
    /// </summary>
    public int imageIdx;

    public ShopItem(string purchaseKey, Category category, bool isPopular, int textIdx, int imageIndex)
    {
        this.purchaseKey = purchaseKey;
        this.category = category;
        this.isPopular = isPopular;
        this.textIndex = textIdx;
        this.imageIdx = imageIndex;
    }
}

public class ShopItemUI : MonoBehaviour
{
    [SerializeField] TmProFontSetter textTitle = default;
    [SerializeField] TmProFontSetter textDesc = default;
    [SerializeField] Image imgIcon = default;
    [SerializeField] GameObject mostPopularBadge = default;
    [SerializeField] Button buttonBuy = default;
    [SerializeField] GameObject goButtonDrop = default;

    private ShopDialog parent;
    private ShopItem data;

    /// <summary>
    /// Buy button sizes; the narrow one leaves room for the drop-info button on cases and mystery
    /// boxes.
    /// </summary>
    private static Vector2 buttonBuyBig = new Vector2(234, 51);
    private static Vector2 buttonBuySmall = new Vector2(162, 51);

    public string PurchaseKey { get { return data.purchaseKey; } }

    public void Init(ShopItem data, bool isPopularCat, ShopDialog parent)
    {
        this.data = data;
        this.parent = parent;

        imgIcon.sprite = Singleton<ResourcesManager>.Instance.GetShopItemImg(data.imageIdx);
        // Case icons are shrunk to 80 percent, and setting the scale in both branches resets a row
        // that earlier showed a case.
        if (this.data.category == ShopItem.Category.Cases)
        {
            imgIcon.rectTransform.localScale = Vector3.one * 0.8f;
        }
        else
        {
            imgIcon.rectTransform.localScale = Vector3.one;
        }
        // SetNativeSize sizes the rect to the sprite, and the scale set above applies on top of
        // that.
        imgIcon.SetNativeSize();

        textTitle.text = LocalizationManager.GetTranslation("ShopItemTitle." + data.textIndex);
        textDesc.text = LocalizationManager.GetTranslation("ShopItemDesc." + data.textIndex);

        // The badge shows only for popular items outside the popular category; a popular item
        // listed inside that category shows none.
        mostPopularBadge.gameObject.SetActive(data.isPopular && !isPopularCat);

        // The no-ads product loses its buy button once PlayerData.NoAds is set; every other case
        // turns the button back on, undoing an earlier DisableBuyButton.
        if (this.data.purchaseKey == IAPurchaser.PRODUCT_ID_NOADS && Singleton<PlayerData>.Instance.NoAds.Value)
        {
            DisableBuyButton();
        }
        else
        {
            buttonBuy.gameObject.SetActive(true);
        }

        SetInfoText(this.data.category);
    }

    private void SetInfoText(ShopItem.Category category)
    {
        // Only Cases and MysteryBox show the drop-info button; Money and None get the wide buy
        // button.
        if (category == ShopItem.Category.Cases || category == ShopItem.Category.MysteryBox)
        {
            goButtonDrop.SetActive(true);
            buttonBuy.GetComponent<RectTransform>().sizeDelta = buttonBuySmall;
        }
        else
        {
            goButtonDrop.SetActive(false);
            buttonBuy.GetComponent<RectTransform>().sizeDelta = buttonBuyBig;
        }
    }

    public void DisableBuyButton()
    {
        buttonBuy.gameObject.SetActive(false);
    }

    public void OnBuyPressed()
    {
        // The parent dialog handles the purchase and receives the full ShopItem.
        parent.OnBuyItemPressed(data);
    }

    public void OnInfoPressed()
    {
        // Each listed purchase key maps to a case template from DatabaseManager, shown in the case
        // detail dialog. The three pattern cases share one template, as do the first two boxes.
        // Keys not listed here, and the other categories, open nothing.
        if (data.category == ShopItem.Category.Cases)
        {
            if (data.purchaseKey == IAPurchaser.PRODUCT_ID_CASE_RUBY)
            {
                Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowCaseDetail(Singleton<DatabaseManager>.Instance.GetCase(5001), false, false);
            }
            else if (data.purchaseKey == IAPurchaser.PRODUCT_ID_CASE_SAPHIRE)
            {
                Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowCaseDetail(Singleton<DatabaseManager>.Instance.GetCase(5002), false, false);
            }
            else if (data.purchaseKey == IAPurchaser.PRODUCT_ID_CASE_BLACKPEARL)
            {
                Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowCaseDetail(Singleton<DatabaseManager>.Instance.GetCase(5003), false, false);
            }
            else if (data.purchaseKey == IAPurchaser.PRODUCT_ID_CASE_EMERALD)
            {
                Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowCaseDetail(Singleton<DatabaseManager>.Instance.GetCase(5004), false, false);
            }
            else if (data.purchaseKey == IAPurchaser.PRODUCT_ID_PATTERNCASE1 || data.purchaseKey == IAPurchaser.PRODUCT_ID_PATTERNCASE2 || data.purchaseKey == IAPurchaser.PRODUCT_ID_PATTERNCASE3)
            {
                Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowCaseDetail(Singleton<DatabaseManager>.Instance.GetCase(5005), false, false);
            }
        }
        else if (data.category == ShopItem.Category.MysteryBox)
        {
            if (data.purchaseKey == IAPurchaser.PRODUCT_ID_BOX1 || data.purchaseKey == IAPurchaser.PRODUCT_ID_BOX2)
            {
                Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowCaseDetail(Singleton<DatabaseManager>.Instance.GetCase(7001), false, false);
            }
            else if (data.purchaseKey == IAPurchaser.PRODUCT_ID_BOX3)
            {
                Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowCaseDetail(Singleton<DatabaseManager>.Instance.GetCase(7002), false, false);
            }
            else if (data.purchaseKey == IAPurchaser.PRODUCT_ID_BOX4)
            {
                Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowCaseDetail(Singleton<DatabaseManager>.Instance.GetCase(7003), false, false);
            }

        }

    }
}
