/*
 * Shows the in-app purchase shop. A side menu picks a category index, and InitData fills a reused
 * pool of item rows for that category, with a separate premium-membership item. Buy requests go to
 * the IAP service with this dialog passed as the receiver. That receiver is called back through
 * OnPremiumSuccess and OnItemSuccess to refresh rows after a purchase.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopDialog : BaseScreen, IShopInterface
{

    [SerializeField] private ShopPremiumItemUI itemPremium = null;

    [SerializeField] private SideMenuText sideMenu = null;
    [SerializeField] private RectTransform contentParent = null;
    [SerializeField] private ShopItemUI itemprefab = null;
    [SerializeField] private GameObject goRestoreButton = null;

    private List<ShopItemUI> items = new List<ShopItemUI>();
    /// <summary>
    /// Selected category; it keeps its value on this component, so a later Init reopens on the same
    /// category.
    /// </summary>
    private int currIdx;

    public override bool OnBackPressed()
    {
        return false;
    }

    protected override void Init()
    {
        goRestoreButton.gameObject.SetActive(false);

        // The side menu is set up on the current category before the rows are built for it.
        sideMenu.Init(currIdx, -40, -20, -1);
        InitData(currIdx);
        bool premium = Singleton<PlayerData>.Instance.PremiumMember.Value;
        itemPremium.Init(this, premium);
    }


    public void OnSideMenuBtnClicked(int index)
    {
        // Clicking the tab that is already active does nothing, so rows are not rebuilt.
        if (index == sideMenu.ActiveIdx)
        {
            return;
        }

        sideMenu.OnButtonClick(index);
        currIdx = index;
        InitData(currIdx);
    }

    public void OnRestoreClicked()
    {
        Singleton<SceneManager>.Instance.IAP.RestorePurchasesOnlyIOS();
    }

    private void InitData(int index)
    {
        // The side-menu index is cast directly to a shop category, so button order must match the
        // category values.
        List<ShopItem> dataList = GamesConfig.GetShopItems((ShopItem.Category)index);

        // The pool only grows, up to the largest category shown so far; surplus rows are hidden
        // below.
        if (items.Count < dataList.Count)
        {
            for (int i = items.Count; i < dataList.Count; i++)
            {
                ShopItemUI item = Instantiate(itemprefab, contentParent, false);
                items.Add(item);
            }
        }
        for (int i = 0; i < dataList.Count; i++)
        {
            items[i].gameObject.SetActive(true);
            // Rows are told whether they belong to category 0.
            items[i].Init(dataList[i], index == 0, this);
        }

        for (int i = dataList.Count; i < items.Count; i++)
        {
            items[i].gameObject.SetActive(false);
        }

    }

    public void OnBuyItemPressed(ShopItem data)
    {
        Singleton<SceneManager>.Instance.IAP.BuyProduct(data.purchaseKey, this);
    }

    public void OnBuyBoxPressed()
    {
        Singleton<SceneManager>.Instance.IAP.BuyProduct(IAPurchaser.PRODUCT_ID_BOX, this);
    }

    public void OnBuyPremiumPressed()
    {
        Singleton<SceneManager>.Instance.IAP.BuyProduct(IAPurchaser.PRODUCT_ID_PREMIUM2, this);
    }

    public void OnPremiumSuccess()
    {
        itemPremium.Init(this, Singleton<PlayerData>.Instance.PremiumMember.Value);
        // Only category 0 rows are rebuilt after a premium purchase; other categories are left as
        // they are.
        if (currIdx == 0)
        {
            InitData(currIdx);
        }
    }

    public void OnItemSuccess(string itemID)
    {
        // Only the no-ads product changes rows here: visible rows with its purchase key have their
        // buy button disabled.
        if (itemID == IAPurchaser.PRODUCT_ID_NOADS)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].PurchaseKey == itemID && items[i].gameObject.activeSelf)
                {
                    items[i].DisableBuyButton();
                }
            }
        }
    }
}
