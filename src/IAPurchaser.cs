/*
 * Wraps Unity IAP for the shop. InitializePurchasing registers the product IDs and hands this
 * object to UnityPurchasing as its listener; OnInitialized then stores the controller and
 * extension provider in static fields that every instance shares. BuyProduct remembers the calling
 * shop UI, checks connectivity and store readiness, then starts a purchase. The store later calls
 * ProcessPurchase, which validates the receipt and, if it is valid, lets AddProduct log analytics,
 * grant the reward to PlayerData and notify the remembered UI. Errors appear as localized dialogs
 * through the active scene's dialog manager when one exists, and any call that finds the store not
 * ready starts initialization again.
 */
using System;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class IAPurchaser : IStoreListener
{
    /// <summary>
    /// Product identifiers registered with the store. AddProduct compares them ordinally against
    /// definition.id, so case must match exactly.
    /// </summary>
    public static string PRODUCT_ID_PREMIUM = "premium";
    public static string PRODUCT_ID_BOX = "box";
    public static string PRODUCT_ID_PREMIUM2 = "premium2";
    public static string PRODUCT_ID_BOX1 = "box1";
    public static string PRODUCT_ID_BOX2 = "box2";
    public static string PRODUCT_ID_BOX3 = "box3";
    public static string PRODUCT_ID_BOX4 = "box4";
    public static string PRODUCT_ID_COINS1 = "coins1";
    public static string PRODUCT_ID_COINS2 = "coins2";
    public static string PRODUCT_ID_COINS3 = "coins3";
    public static string PRODUCT_ID_NOADS = "noads";
    public static string PRODUCT_ID_PATTERNCASE1 = "casepat1";
    public static string PRODUCT_ID_PATTERNCASE2 = "casepat2";
    public static string PRODUCT_ID_PATTERNCASE3 = "casepat3";

    public static string PRODUCT_ID_CASE_EMERALD = "caseemerald";
    public static string PRODUCT_ID_CASE_RUBY = "caseruby";
    public static string PRODUCT_ID_CASE_SAPHIRE = "casesaphire";
    public static string PRODUCT_ID_CASE_BLACKPEARL = "caseblackpearl";

    /// <summary>
    /// Static, so readiness is shared: once any IAPurchaser has been initialized, IsInitialized is
    /// true for every instance and InitializePurchasing returns at once.
    /// </summary>
    private static IStoreController storeController;
    private static IExtensionProvider storeExtension;

    /// <summary>
    /// The shop screen that started the current purchase. BuyProduct sets it, AddProduct reports
    /// success to it, and it is cleared after each processed purchase. When a purchase arrives with
    /// no preceding BuyProduct, for example on restore, rewards are still granted but no UI is
    /// notified.
    /// </summary>
    private IShopInterface uiHandler;

    //Активация процесса покупки в зависимости от инициализации	
    public void InitializePurchasing()
    {
        // Both static store fields must be set; otherwise registration runs again.
        if (IsInitialized())
            return;

        // The standard purchasing module selects the store for the platform the game runs on.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        //Добавление экземпляров всех поддерживаемых игрой IAP-Продуктов
        builder.AddProduct(PRODUCT_ID_PREMIUM, ProductType.NonConsumable);
        // Premium, the second premium and no-ads are NonConsumable, so the store keeps them owned
        // and they can be restored.
        builder.AddProduct(PRODUCT_ID_PREMIUM2, ProductType.NonConsumable);
        builder.AddProduct(PRODUCT_ID_NOADS, ProductType.NonConsumable);

        // Boxes, coin packs and cases are Consumable, so each can be bought again and each
        // delivery grants its reward again.
        builder.AddProduct(PRODUCT_ID_BOX1, ProductType.Consumable);
        builder.AddProduct(PRODUCT_ID_BOX2, ProductType.Consumable);
        builder.AddProduct(PRODUCT_ID_BOX3, ProductType.Consumable);
        builder.AddProduct(PRODUCT_ID_BOX4, ProductType.Consumable);

        builder.AddProduct(PRODUCT_ID_COINS1, ProductType.Consumable);
        builder.AddProduct(PRODUCT_ID_COINS2, ProductType.Consumable);
        builder.AddProduct(PRODUCT_ID_COINS3, ProductType.Consumable);

        builder.AddProduct(PRODUCT_ID_PATTERNCASE1, ProductType.Consumable);
        builder.AddProduct(PRODUCT_ID_PATTERNCASE2, ProductType.Consumable);
        builder.AddProduct(PRODUCT_ID_PATTERNCASE3, ProductType.Consumable);

        builder.AddProduct(PRODUCT_ID_CASE_BLACKPEARL, ProductType.Consumable);
        builder.AddProduct(PRODUCT_ID_CASE_EMERALD, ProductType.Consumable);
        builder.AddProduct(PRODUCT_ID_CASE_RUBY, ProductType.Consumable);
        builder.AddProduct(PRODUCT_ID_CASE_SAPHIRE, ProductType.Consumable);

        // Initialization is asynchronous. Initialize returns immediately and the store later calls
        // OnInitialized or OnInitializeFailed on this object, so IsInitialized stays false until
        // then.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return storeController != null && storeExtension != null;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // From this point BuyProduct and RestorePurchasesOnlyIOS can reach the store instead of
        // showing an error and re-initializing.
        storeController = controller;
        storeExtension = extensions;
    }

    /// <summary>
    /// Failure leaves both store fields null. The next BuyProduct or restore attempt therefore
    /// shows the generic error and calls InitializePurchasing again.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        // A duplicate transaction or a user cancel ends without a dialog. Every other reason shows
        // an error whose template receives the reason's enum name as its argument.
        if (p == PurchaseFailureReason.DuplicateTransaction) { return; }
        if (p == PurchaseFailureReason.UserCancelled) { return; }

        // When no dialog manager is returned, the failure is not shown at all.
        DialogManager m = Singleton<SceneManager>.Instance.GetActiveSceneDialogManager();
        if (m != null)
        {
            m.ShowInfo(LocalizationManager.GetTranslation("Dialog.Title.Error"), string.Format(LocalizationManager.GetTranslation("Dialog.iap.error.arg"), p.ToString()), TextAlignmentOptions.Center);
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        bool validPurchase = true; // Presume valid for platforms with no R.V.

        //Проверка в релизной версии
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
        // CrossPlatformValidator checks the receipt locally against the Google Play and Apple keys
        // and the app identifier, and throws IAPSecurityException for a receipt that fails.
        try
        {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            IPurchaseReceipt[] result = validator.Validate(e.purchasedProduct.receipt);
            // A receipt that passes validation is still rejected unless one of its entries carries
            // this product's store-specific ID. An empty result leaves productMatched false.
            bool productMatched = false;
            foreach (IPurchaseReceipt receipt in result)
            {
                if (String.Equals(receipt.productID, e.purchasedProduct.definition.storeSpecificId, StringComparison.Ordinal))
                    productMatched = true;
            }
            validPurchase = productMatched;
        }
        catch (IAPSecurityException)
        {
            // A receipt that fails validation is marked invalid here, so the exception never
            // reaches the store callback.
            validPurchase = false;
        }

        //Обработка покупки
        if (validPurchase)
        {
            // Rewards are granted only for a receipt that passed both validation and the
            // product-ID match.
            AddProduct(e);
        }
        else
        {
            // A rejected receipt only shows the validation error; nothing is granted or logged.
            DialogManager m = Singleton<SceneManager>.Instance.GetActiveSceneDialogManager();
            if (m != null)
            {
                m.ShowInfo(LocalizationManager.GetTranslation("Dialog.Title.Error"), LocalizationManager.GetTranslation("Dialog.iap.validate"), TextAlignmentOptions.Center);
            }
        }

        // Complete is returned on both paths. The store therefore finishes the transaction whether
        // or not rewards were granted and will not deliver it through ProcessPurchase again.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Finds the branch whose constant equals definition.id. Each branch logs the sale to analytics
    /// with its category, localized price and currency code, grants the reward, and passes the
    /// product ID to the stored UI handler. An ID that matches no branch grants and logs nothing.
    /// The price is a decimal cast to float for the analytics call.
    /// </summary>
    private void AddProduct(PurchaseEventArgs e)
    {
        if (String.Equals(e.purchasedProduct.definition.id, PRODUCT_ID_PREMIUM, StringComparison.Ordinal))
        {
            Singleton<SceneManager>.Instance.Analytics.LogIAP(e.purchasedProduct.transactionID, PRODUCT_ID_PREMIUM, Analytics.PURCHASE_CATEGORY.Premium, (float)e.purchasedProduct.metadata.localizedPrice, e.purchasedProduct.metadata.isoCurrencyCode);
            // The first premium product only sets the premium flag. The second premium, next,
            // grants the full bundle in OnPremiumBuySucc.
            OnOldPremiumBuySucc();
            if (uiHandler != null)
                uiHandler.OnPremiumSuccess();
        }
        else if (String.Equals(e.purchasedProduct.definition.id, PRODUCT_ID_PREMIUM2, StringComparison.Ordinal))
        {
            Singleton<SceneManager>.Instance.Analytics.LogIAP(e.purchasedProduct.transactionID, PRODUCT_ID_PREMIUM2, Analytics.PURCHASE_CATEGORY.Premium, (float)e.purchasedProduct.metadata.localizedPrice, e.purchasedProduct.metadata.isoCurrencyCode);
            OnPremiumBuySucc();
            if (uiHandler != null)
                uiHandler.OnPremiumSuccess();
        }else if (String.Equals(e.purchasedProduct.definition.id, PRODUCT_ID_BOX1, StringComparison.Ordinal))
        {
            Singleton<SceneManager>.Instance.Analytics.LogIAP(e.purchasedProduct.transactionID, PRODUCT_ID_BOX1, Analytics.PURCHASE_CATEGORY.Box, (float)e.purchasedProduct.metadata.localizedPrice, e.purchasedProduct.metadata.isoCurrencyCode);
            // OnBoxBuySucc takes money, case id, case count and free spins, so this box gives 500
            // money, 1 case of id 7001 and 3 free spins.
            OnBoxBuySucc(500, 7001, 1, 3);
            if (uiHandler != null)
                uiHandler.OnItemSuccess(PRODUCT_ID_BOX1);
        }
        else if (String.Equals(e.purchasedProduct.definition.id, PRODUCT_ID_BOX2, StringComparison.Ordinal))
        {
            Singleton<SceneManager>.Instance.Analytics.LogIAP(e.purchasedProduct.transactionID, PRODUCT_ID_BOX2, Analytics.PURCHASE_CATEGORY.Box, (float)e.purchasedProduct.metadata.localizedPrice, e.purchasedProduct.metadata.isoCurrencyCode);
            // The second box gives 3000 money, 3 cases of id 7001 and 10 free spins.
            OnBoxBuySucc(3000, 7001, 3, 10);
            if (uiHandler != null)
                uiHandler.OnItemSuccess(PRODUCT_ID_BOX2);
        }
        else if (String.Equals(e.purchasedProduct.definition.id, PRODUCT_ID_BOX3, StringComparison.Ordinal))
        {
            Singleton<SceneManager>.Instance.Analytics.LogIAP(e.purchasedProduct.transactionID, PRODUCT_ID_BOX3, Analytics.PURCHASE_CATEGORY.Box, (float)e.purchasedProduct.metadata.localizedPrice, e.purchasedProduct.metadata.isoCurrencyCode);
            // The third box gives 10000 money, 3 cases of id 7002 and 25 free spins.
            OnBoxBuySucc(10000, 7002, 3, 25);
            if (uiHandler != null)
                uiHandler.OnItemSuccess(PRODUCT_ID_BOX3);
        }
        else if (String.Equals(e.purchasedProduct.definition.id, PRODUCT_ID_BOX4, StringComparison.Ordinal))
        {
            Singleton<SceneManager>.Instance.Analytics.LogIAP(e.purchasedProduct.transactionID, PRODUCT_ID_BOX4, Analytics.PURCHASE_CATEGORY.Box, (float)e.purchasedProduct.metadata.localizedPrice, e.purchasedProduct.metadata.isoCurrencyCode);
            // The fourth box gives 20000 money, 5 cases of id 7003 and 50 free spins.
            OnBoxBuySucc(20000, 7003, 5, 50);
            if (uiHandler != null)
                uiHandler.OnItemSuccess(PRODUCT_ID_BOX4);
        }
        else if (String.Equals(e.purchasedProduct.definition.id, PRODUCT_ID_COINS1, StringComparison.Ordinal))
        {
            Singleton<SceneManager>.Instance.Analytics.LogIAP(e.purchasedProduct.transactionID, PRODUCT_ID_COINS1, Analytics.PURCHASE_CATEGORY.Money, (float)e.purchasedProduct.metadata.localizedPrice, e.purchasedProduct.metadata.isoCurrencyCode);
            // Coin packs add only money: 400, 1000 and 5000 for the three tiers.
            OnCoinsSucc(400);
            if (uiHandler != null)
                uiHandler.OnItemSuccess(PRODUCT_ID_COINS1);
        }
        else if (String.Equals(e.purchasedProduct.definition.id, PRODUCT_ID_COINS2, StringComparison.Ordinal))
        {
            Singleton<SceneManager>.Instance.Analytics.LogIAP(e.purchasedProduct.transactionID, PRODUCT_ID_COINS2, Analytics.PURCHASE_CATEGORY.Money, (float)e.purchasedProduct.metadata.localizedPrice, e.purchasedProduct.metadata.isoCurrencyCode);
            OnCoinsSucc(1000);
            if (uiHandler != null)
                uiHandler.OnItemSuccess(PRODUCT_ID_COINS2);
        }
        else if (String.Equals(e.purchasedProduct.definition.id, PRODUCT_ID_COINS3, StringComparison.Ordinal))
        {
            Singleton<SceneManager>.Instance.Analytics.LogIAP(e.purchasedProduct.transactionID, PRODUCT_ID_COINS3, Analytics.PURCHASE_CATEGORY.Money, (float)e.purchasedProduct.metadata.localizedPrice, e.purchasedProduct.metadata.isoCurrencyCode);
            OnCoinsSucc(5000);
            if (uiHandler != null)
                uiHandler.OnItemSuccess(PRODUCT_ID_COINS3);
        }
        else if (String.Equals(e.purchasedProduct.definition.id, PRODUCT_ID_PATTERNCASE1, StringComparison.Ordinal))
        {
            Singleton<SceneManager>.Instance.Analytics.LogIAP(e.purchasedProduct.transactionID, PRODUCT_ID_PATTERNCASE1, Analytics.PURCHASE_CATEGORY.Cases, (float)e.purchasedProduct.metadata.localizedPrice, e.purchasedProduct.metadata.isoCurrencyCode);
            // All three pattern-case packs grant case id 5005 and differ only in count: 1, 5 and
            // 20.
            OnCaseBuySucc(5005, 1);
            if (uiHandler != null)
                uiHandler.OnItemSuccess(PRODUCT_ID_PATTERNCASE1);
        }
        else if (String.Equals(e.purchasedProduct.definition.id, PRODUCT_ID_PATTERNCASE2, StringComparison.Ordinal))
        {
            Singleton<SceneManager>.Instance.Analytics.LogIAP(e.purchasedProduct.transactionID, PRODUCT_ID_PATTERNCASE2, Analytics.PURCHASE_CATEGORY.Cases, (float)e.purchasedProduct.metadata.localizedPrice, e.purchasedProduct.metadata.isoCurrencyCode);
            OnCaseBuySucc(5005, 5);
            if (uiHandler != null)
                uiHandler.OnItemSuccess(PRODUCT_ID_PATTERNCASE2);
        }
        else if (String.Equals(e.purchasedProduct.definition.id, PRODUCT_ID_PATTERNCASE3, StringComparison.Ordinal))
        {
            Singleton<SceneManager>.Instance.Analytics.LogIAP(e.purchasedProduct.transactionID, PRODUCT_ID_PATTERNCASE3, Analytics.PURCHASE_CATEGORY.Cases, (float)e.purchasedProduct.metadata.localizedPrice, e.purchasedProduct.metadata.isoCurrencyCode);
            OnCaseBuySucc(5005, 20);
            if (uiHandler != null)
                uiHandler.OnItemSuccess(PRODUCT_ID_PATTERNCASE3);
        }

        else if (String.Equals(e.purchasedProduct.definition.id, PRODUCT_ID_CASE_EMERALD, StringComparison.Ordinal))
        {
            Singleton<SceneManager>.Instance.Analytics.LogIAP(e.purchasedProduct.transactionID, PRODUCT_ID_CASE_EMERALD, Analytics.PURCHASE_CATEGORY.Cases, (float)e.purchasedProduct.metadata.localizedPrice, e.purchasedProduct.metadata.isoCurrencyCode);
            // The four named case products each grant 3 cases, each under its own case id.
            OnCaseBuySucc(5004, 3);
            if (uiHandler != null)
                uiHandler.OnItemSuccess(PRODUCT_ID_CASE_EMERALD);
        }
        else if (String.Equals(e.purchasedProduct.definition.id, PRODUCT_ID_CASE_BLACKPEARL, StringComparison.Ordinal))
        {
            Singleton<SceneManager>.Instance.Analytics.LogIAP(e.purchasedProduct.transactionID, PRODUCT_ID_CASE_BLACKPEARL, Analytics.PURCHASE_CATEGORY.Cases, (float)e.purchasedProduct.metadata.localizedPrice, e.purchasedProduct.metadata.isoCurrencyCode);
            OnCaseBuySucc(5003, 3);
            if (uiHandler != null)
                uiHandler.OnItemSuccess(PRODUCT_ID_CASE_BLACKPEARL);
        }
        else if (String.Equals(e.purchasedProduct.definition.id, PRODUCT_ID_CASE_RUBY, StringComparison.Ordinal))
        {
            Singleton<SceneManager>.Instance.Analytics.LogIAP(e.purchasedProduct.transactionID, PRODUCT_ID_CASE_RUBY, Analytics.PURCHASE_CATEGORY.Cases, (float)e.purchasedProduct.metadata.localizedPrice, e.purchasedProduct.metadata.isoCurrencyCode);
            OnCaseBuySucc(5001, 3);
            if (uiHandler != null)
                uiHandler.OnItemSuccess(PRODUCT_ID_CASE_RUBY);
        }
        else if (String.Equals(e.purchasedProduct.definition.id, PRODUCT_ID_CASE_SAPHIRE, StringComparison.Ordinal))
        {
            Singleton<SceneManager>.Instance.Analytics.LogIAP(e.purchasedProduct.transactionID, PRODUCT_ID_CASE_SAPHIRE, Analytics.PURCHASE_CATEGORY.Cases, (float)e.purchasedProduct.metadata.localizedPrice, e.purchasedProduct.metadata.isoCurrencyCode);
            OnCaseBuySucc(5002, 3);
            if (uiHandler != null)
                uiHandler.OnItemSuccess(PRODUCT_ID_CASE_SAPHIRE);
        }

        else if (String.Equals(e.purchasedProduct.definition.id, PRODUCT_ID_NOADS, StringComparison.Ordinal))
        {
            Singleton<SceneManager>.Instance.Analytics.LogIAP(e.purchasedProduct.transactionID, PRODUCT_ID_NOADS, Analytics.PURCHASE_CATEGORY.NoAds, (float)e.purchasedProduct.metadata.localizedPrice, e.purchasedProduct.metadata.isoCurrencyCode);
            // The no-ads reward is applied only when player data has loaded; see OnNoAdsSucc.
            OnNoAdsSucc();
            if (uiHandler != null)
                uiHandler.OnItemSuccess(PRODUCT_ID_NOADS);
        }

        // The handler is cleared after every processed purchase, matched or not, so a later
        // delivery without a new BuyProduct does not notify an old shop screen.
        uiHandler = null;
    }

    /// <summary>
    /// Starts a store purchase for productId. The outcome arrives later through ProcessPurchase or
    /// OnPurchaseFailed, not as a return value. The UI handler is stored before any check so that
    /// AddProduct can report success to it.
    /// </summary>
    public void BuyProduct(string productId, IShopInterface uiHandler)
    {
        this.uiHandler = uiHandler;

        //Проверка подключения к сети
        if (Singleton<InternetReachabilityWrapper>.Instance.GetState() != InternetReachabilityWrapper.State.Online)
        {
            DialogManager m2 = Singleton<SceneManager>.Instance.GetActiveSceneDialogManager();
            if (m2 != null)
            {
                m2.ShowInfo(LocalizationManager.GetTranslation("Dialog.Connect.Title"), LocalizationManager.GetTranslation("Dialog.Connect.Desc"), TextAlignmentOptions.Center);
            }
            // While offline, only the connection dialog is shown and the store is not contacted.
            return;
        }

        //Иниализация процесса покупки в зависимости от готовности магазина
        if (IsInitialized())
        {
            // WithID finds no product for an ID that InitializePurchasing did not register. That
            // case and a product the store marks unavailable both end in the generic IAP error.
            Product product = storeController.products.WithID(productId);
            if (product != null && product.availableToPurchase)
            {
                storeController.InitiatePurchase(product);
            }
            else
            {
                DialogManager m = Singleton<SceneManager>.Instance.GetActiveSceneDialogManager();
                if (m != null)
                {
                    m.ShowInfo(LocalizationManager.GetTranslation("Dialog.Title.Error"), LocalizationManager.GetTranslation("Dialog.iap.error"), TextAlignmentOptions.Center);
                }
            }
        }
        else
        {
            DialogManager m = Singleton<SceneManager>.Instance.GetActiveSceneDialogManager();
            if (m != null)
            {
                m.ShowInfo(LocalizationManager.GetTranslation("Dialog.Title.Error"), LocalizationManager.GetTranslation("Dialog.iap.error"), TextAlignmentOptions.Center);
            }
            // After the error the store is initialized again, so a later retry can go through once
            // OnInitialized has arrived.
            InitializePurchasing();
        }
    }

    /// <summary>
    /// Asks the Apple store to replay earlier purchases. Each restored product comes back through
    /// ProcessPurchase and is granted there as if newly bought. Once initialized, it does nothing
    /// on platforms other than the iPhone and macOS players.
    /// </summary>
    public void RestorePurchasesOnlyIOS()
    {
        if (!IsInitialized())
        {
            DialogManager m = Singleton<SceneManager>.Instance.GetActiveSceneDialogManager();
            if (m != null)
            {
                m.ShowInfo(LocalizationManager.GetTranslation("Dialog.Title.Error"), LocalizationManager.GetTranslation("Dialog.iap.error"), TextAlignmentOptions.Center);
            }
            // As in BuyProduct, a store that is not ready produces an error, triggers
            // initialization and stops; the user has to call restore again.
            InitializePurchasing();
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            var apple = storeExtension.GetExtension<IAppleExtensions>();

            apple.RestoreTransactions((result) =>
            {
                // The callback reports only whether the restore request succeeded. A true result
                // shows an in-progress message, and any rewards arrive separately through
                // ProcessPurchase.
                if (result == false)
                {
                    DialogManager m = Singleton<SceneManager>.Instance.GetActiveSceneDialogManager();
                    if (m != null)
                    {
                        m.ShowInfo(LocalizationManager.GetTranslation("Dialog.Title.Error"), LocalizationManager.GetTranslation("Dialog.iap.restorefail"), TextAlignmentOptions.Center);
                    }
                }
                else
                {
                    DialogManager m = Singleton<SceneManager>.Instance.GetActiveSceneDialogManager();
                    if (m != null)
                    {
                        m.ShowInfo(LocalizationManager.GetTranslation("Dialog.Title.Success"), LocalizationManager.GetTranslation("Dialog.iap.restoreprog"), TextAlignmentOptions.Center);
                    }
                }
            });
        }
    }

    /// <summary>
    /// Выдача наград
    /// </summary>
    private void OnOldPremiumBuySucc()
    {
        // Returns without setting the flag when player data has not loaded yet.
        if (!Singleton<PlayerData>.Instance.IsLoaded)
            return;
        
        Singleton<PlayerData>.Instance.PremiumMember.Set(true);
    }

    private void OnPremiumBuySucc()
    {
        // The bundle goes only to a player who is not yet premium, so a repeated or restored
        // delivery of this product adds nothing.
        if (Singleton<PlayerData>.Instance.PremiumMember.Value)
            return;

        Singleton<PlayerData>.Instance.PremiumMember.Set(true);
        // A new premium member gets 100 free spins, 50000 money, 1 case of id 5001, 3 of id 5005
        // and 10 of id 7003.
        Singleton<PlayerData>.Instance.FreeSpins.Add(100);
        Singleton<PlayerData>.Instance.ChangeMoney(50000, PlayerData.MoneyTypeEarn.Other);
        Singleton<PlayerData>.Instance.Inventory.ChangeCaseCount(5001, 1, true, true);
        Singleton<PlayerData>.Instance.Inventory.ChangeCaseCount(5005, 3, true, true);
        Singleton<PlayerData>.Instance.Inventory.ChangeCaseCount(7003, 10, true, true);
    }

    /// <summary>
    /// Grants free spins, then money, then cases, with no ownership check, so every delivery of a
    /// box adds its reward again.
    /// </summary>
    private void OnBoxBuySucc(float money, int id, int count, int freeSpins)
    {
        Singleton<PlayerData>.Instance.FreeSpins.Add(freeSpins);
        Singleton<PlayerData>.Instance.ChangeMoney(money, PlayerData.MoneyTypeEarn.Other);
        Singleton<PlayerData>.Instance.Inventory.ChangeCaseCount(id, count, true, true);
    }

    /// <summary>
    /// Public, so code outside the purchase flow can also add cases this way.
    /// </summary>
    public void OnCaseBuySucc(int id, int count)
    {
        Singleton<PlayerData>.Instance.Inventory.ChangeCaseCount(id, count, true, true);
    }

    /// <summary>
    /// Money is added under the Other earn type, the same as for boxes and premium.
    /// </summary>
    private void OnCoinsSucc(float money)
    {
        Singleton<PlayerData>.Instance.ChangeMoney(money, PlayerData.MoneyTypeEarn.Other);
    }

    private void OnNoAdsSucc()
    {
        // The same loaded-data guard as the first premium product: before load, the flag stays
        // unset.
        if (!Singleton<PlayerData>.Instance.IsLoaded)
            return;

        Singleton<PlayerData>.Instance.NoAds.Set(true);
    }
}
