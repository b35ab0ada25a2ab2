/*
 * Shows one purchase row in a buy-weapon dialog, tied to a single wear index. Init turns a price
 * into a coin cost and decides from the player's current coin balance whether the row can be
 * bought. A price of zero or below shows "---" and hides the button. On a valid purchase,
 * OnButtonClicked generates the weapon, takes the coins, adds the weapon to the inventory, closes
 * the dialog, marks the offer tile as selected and claims its offer slot.
 */
using UnityEngine;
using UnityEngine.UI;
public class BuyWeaponDialogItem : MonoBehaviour {
    [SerializeField]
    private TmProFontSetter textDesc;
    [SerializeField]
    private TmProFontSetter textPrice;
    [SerializeField]
    private Image imgButton;
    [SerializeField]
    private TmProFontSetter textButton;
    /// <summary>
    /// Coin cost shown on the row and charged on purchase.
    /// </summary>
    private int chipValue;
    /// <summary>
    /// Set once in Init; OnButtonClicked relies on this flag and does not check the balance again.
    /// </summary>
    private bool canBuy;
    private WeaponItemUI offerTile;
    private int idx;
    private BuyWeaponDialog dialog;

    public void Init(int idx, double price, WeaponItemUI offerTile, BuyWeaponDialog dialog) {
        this.offerTile = offerTile;
        this.idx = idx;
        this.dialog = dialog;
        if(price <= 0) {
            canBuy = false;
            textDesc.text = Util.GetWeaponWearByIdxFull(idx);
            textPrice.text = "---";
            imgButton.gameObject.SetActive(false);
        } else {
            // The multiplied price is truncated toward zero by the int cast, so for example 12.9
            // coins becomes 12.
            chipValue = (int)(price * GamesConfig.CHIPS_SELL_MULTI);
            imgButton.gameObject.SetActive(true);
            if(Singleton<PlayerData>.Instance.CoinsValue >= chipValue) {
                canBuy = true;
                Util.SetButtonColor(Util.COLOR_BUTTON_GREEN, textButton.TextMeshPro, imgButton);
            } else {
                canBuy = false;
                Util.SetButtonColor(Util.COLOR_BUTTON_RED, textButton.TextMeshPro, imgButton);
            }
            textDesc.text = Util.GetWeaponWearByIdxFull(idx);
            textPrice.text = Util.GetFormattedCoins(chipValue);
        }
    }

    public void OnButtonClicked() {
        if(canBuy) {
            Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
            WeaponItem wi = null;
            // Templates without a wear range get a float of 0. Otherwise the float is drawn at
            // random for this row's wear index.
            if(offerTile.weaponTemplate.minWear < 0 && offerTile.weaponTemplate.maxWear < 0) {
                wi = WeaponGenerator.Generate(offerTile.weaponTemplate, false, false, 0);
            } else {
                wi = WeaponGenerator.Generate(offerTile.weaponTemplate, false, false, WeaponGenerator.GetRandomFloatByIndex(idx));
            }
            Singleton<PlayerData>.Instance.ChangeCoins(-chipValue, true);
            Singleton<PlayerData>.Instance.Stats.ChangeValue(306, chipValue);
            Singleton<PlayerData>.Instance.Inventory.AddWeapon(wi, true);
            Singleton<SceneManager>.Instance.Analytics.LogOfferBuy(offerTile.weaponTemplate.id, chipValue);
            // The dialog is closed before the tile is marked and the offer slot is claimed.
            dialog.OnClosePressed();
            offerTile.SetSelected(true);
            Singleton<PlayerData>.Instance.PlayerOffer.ClaimItem(offerTile.Index);
        } else {
            Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuNegative);
        }
    }
}
