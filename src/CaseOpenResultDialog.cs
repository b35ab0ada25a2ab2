/*
 * Shows opened items one at a time as a detail card and lets the player keep, sell, convert to
 * chips, move or decorate each one. Init takes either an array, which OnNextClicked steps through,
 * or a single item. InitData fills the card for a weapon or a sticker. Sell, chips and move act on
 * the item on screen and then advance, and advancing past the last item hides the dialog.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CaseOpenResultDialog : Dialog
{
    [SerializeField]
    private TmProFontSetter tFloat;

    [SerializeField]
    private TmProFontSetter tWear;

    [SerializeField]
    private TmProFontSetter tPrice;

    [SerializeField]
    private Image imgIcon;

    [SerializeField]
    private Image imgStatrak;

    [SerializeField]
    private TmProFontSetter tWeaponName;

    [SerializeField]
    private Image imgBg1;

    [SerializeField]
    private Image rectFloatSlider;

    [SerializeField]
    private Image imgFloat;

    [SerializeField]
    private GameObject goMoveBtn;

    [SerializeField]
    private GameObject goToChips;

    [SerializeField]
    private TmProFontSetter textSellBtn;

    [SerializeField]
    private TmProFontSetter textChipsBtn;

    [SerializeField]
    private GameObject goNoStickers;

    [SerializeField]
    private GameObject goStickers;

    [SerializeField]
    private TmProFontSetter textInfo;

    [SerializeField]
    private TmProFontSetter textInfoVal;

    [SerializeField]
    private TmProFontSetter textStickerSlots;

    /// <summary>
    /// Parallel to textStickersPlus: InitData uses one index for both up to
    /// textStickersPlus.Length, so the arrays need equal lengths and at least as many entries as a
    /// weapon's applied stickers.
    /// </summary>
    [SerializeField]
    private Image[] imgStickers;

    [SerializeField]
    private TextMeshProUGUI[] textStickersPlus;

    /// <summary>
    /// Index of the item on screen; once it reaches totalSteps, the dialog closes.
    /// </summary>
    private int currStep;

    private int totalSteps;

    /// <summary>
    /// Null after the single-item Init, and read only while currStep is below totalSteps.
    /// </summary>
    private Item[] items;

    /// <summary>
    /// Item that the sell, chips, move and sticker buttons act on.
    /// </summary>
    private Item currItem;

    /// <summary>
    /// Shows the first element right away, so the array must not be empty.
    /// </summary>
    public void Init(Item[] items)
    {
        this.items = items;
        this.totalSteps = items.Length;
        this.currStep = 0;
        this.InitData(items[this.currStep]);
    }

    /// <summary>
    /// In the single-item form, totalSteps is 1, so the first OnNextClicked hides the dialog
    /// without reading items.
    /// </summary>
    public void Init(Item items)
    {
        this.items = null;
        this.totalSteps = 1;
        this.currStep = 0;
        this.InitData(items);
    }

    /// <summary>
    /// Fills the card from one item. A weapon gets wear, a float slider, a price including sticker
    /// value, sticker slots and an info text, while a sticker hides the weapon-only parts. An item
    /// of neither type leaves the card as it was and updates only the chips and move buttons.
    /// </summary>
    private void InitData(Item item)
    {
        this.currItem = item;
        if (item is WeaponItem)
        {
            Singleton<AudioManager>.Instance.PlayDropSound(item.rarity);
            WeaponItem weaponItem = (WeaponItem)item;
            WeaponTemplate weapon = Singleton<DatabaseManager>.Instance.GetWeapon(weaponItem.id);
            this.imgFloat.enabled = true;
            this.rectFloatSlider.enabled = true;
            this.imgBg1.sprite = Singleton<ResourcesManager>.Instance.GetCardBigBg(weapon.rarity);
            Util.SetWeaponImage(weaponItem, weapon, this.imgIcon);
            Util.SetWeaponNameAndIcon(weaponItem, weapon, this.tWeaponName.TextMeshPro, this.imgStatrak);
            // The wear and float labels hide only when both wear limits are negative.
            if (weapon.maxWear < 0f && weapon.minWear < 0f)
            {
                this.tWear.gameObject.SetActive(false);
                this.tFloat.gameObject.SetActive(false);
            }
            else
            {
                this.tWear.gameObject.SetActive(true);
                this.tWear.text = Util.GetWeaponWearShort(weaponItem.floatVal);
                this.tFloat.gameObject.SetActive(true);
                // N8 prints eight decimals, so 0.06 shows as 0.06000000.
                this.tFloat.text = weaponItem.floatVal.ToString("N8");
            }
            // The slider width is 53.6 for each wear index below the item's, plus up to 53.6
            // scaled by how close the float is to its band's border. Example: at index 1, if the
            // border were 0.15 and the float 0.12, the fill is (1 - 0.03/0.15) * 53.6 = 42.88,
            // giving a width of 96.48.
            int weaponWearIdx = Util.GetWeaponWearIdx(weaponItem.floatVal);
            float bandFill = (1f - (Util.GetWeaponWearBorders(weaponWearIdx) - weaponItem.floatVal) / Util.GetWeaponWearBorders(weaponWearIdx)) * 53.6f;
            this.rectFloatSlider.rectTransform.sizeDelta = new Vector2((float)weaponWearIdx * 53.6f + bandFill, this.rectFloatSlider.rectTransform.sizeDelta.y);
            this.tPrice.text = Util.GetFormattedMoney(weaponItem.price + weaponItem.stickerPrice);
            int stickerSlots = GamesConfig.StickerSlots(Singleton<DatabaseManager>.Instance.GetWeapon(weaponItem.id).weaponType);
            // The sticker panel shows for a positive slot count and the no-sticker panel for zero.
            this.goStickers.SetActive(stickerSlots > 0);
            this.goNoStickers.SetActive(stickerSlots == 0);
            int appliedStickers = 0;
            if (weaponItem.stickers != null)
            {
                appliedStickers = weaponItem.stickers.Length;
                // Filled slots show the sticker image, and the remaining slots show the plus
                // marker instead.
                for (int i = 0; i < appliedStickers; i++)
                {
                    this.textStickersPlus[i].enabled = false;
                    this.imgStickers[i].enabled = true;
                    this.imgStickers[i].sprite = Singleton<DatabaseManager>.Instance.GetStickerSprite(Singleton<DatabaseManager>.Instance.GetSticker(weaponItem.stickers[i]).image);
                }
                for (int i = appliedStickers; i < this.textStickersPlus.Length; i++)
                {
                    this.textStickersPlus[i].enabled = true;
                    this.imgStickers[i].enabled = false;
                }
            }
            else
            {
                for (int i = 0; i < this.textStickersPlus.Length; i++)
                {
                    this.textStickersPlus[i].enabled = true;
                    this.imgStickers[i].enabled = false;
                }
            }
            // The title shows applied stickers over available slots and stays empty for a weapon
            // type without slots.
            this.textStickerSlots.text = ((stickerSlots != 0) ? string.Format(I2.Loc.LocalizationManager.GetTranslation("CaseDetail.StickerTitle"), appliedStickers, stickerSlots) : string.Empty);
            this.textInfo.text = I2.Loc.LocalizationManager.GetTranslation("CaseDetail.InfoWeap");
            this.textInfoVal.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("CaseDetail.Weapon"), I2.Loc.LocalizationManager.GetTranslation("Rarity." + weaponItem.rarity)) + "\n";
            // With sticker value, the info text splits the price into base and sticker parts and
            // the sell button shows their sum; otherwise both show the base price alone.
            if (weaponItem.stickerPrice > 0.0)
            {
                this.textInfoVal.text += string.Concat(new string[]
                {
                    weaponItem.floatVal.ToString("N8"),
                    "\n",
                    Util.GetFormattedMoney(weaponItem.price),
                    " + ",
                    Util.GetFormattedMoney(weaponItem.stickerPrice),
                    " ( ",
                    I2.Loc.LocalizationManager.GetTranslation("InvFiter.Stickers"),
                    " )"
                });
                this.textSellBtn.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Button.Sell.Format"), Util.GetFormattedMoney(item.price + weaponItem.stickerPrice));
            }
            else
            {
                this.textSellBtn.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Button.Sell.Format"), Util.GetFormattedMoney(item.price));
                this.textInfoVal.text += string.Concat(new string[]
                {
                    weaponItem.floatVal.ToString("N8"),
                    "\n",
                    Util.GetFormattedMoney(weaponItem.price)
                });
            }
        }
        else if (item is StickerItem)
        {
            Singleton<AudioManager>.Instance.PlayDropSound(item.rarity);
            StickerItem stickerItem = (StickerItem)item;
            StickerTemplate sticker = Singleton<DatabaseManager>.Instance.GetSticker(stickerItem.id);
            this.imgIcon.sprite = Singleton<DatabaseManager>.Instance.GetStickerSprite(sticker.image);
            this.imgIcon.SetNativeSize();
            this.imgStatrak.enabled = false;
            // The sticker name is taken from the names array at the current language index.
            this.tWeaponName.text = "Sticker | " + sticker.names[Util.currLangIdx];
            this.tWear.gameObject.SetActive(false);
            this.tFloat.gameObject.SetActive(false);
            this.imgFloat.enabled = false;
            this.rectFloatSlider.enabled = false;
            this.imgBg1.sprite = Singleton<ResourcesManager>.Instance.GetCardBigBg(sticker.rarity);
            this.tPrice.text = Util.GetFormattedMoney(stickerItem.price);
            this.goStickers.SetActive(false);
            this.goNoStickers.SetActive(true);
            this.textStickerSlots.text = string.Empty;
            this.textInfo.text = I2.Loc.LocalizationManager.GetTranslation("CaseDetail.InfoStick");
            this.textInfoVal.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("CaseDetail.Sticker"), I2.Loc.LocalizationManager.GetTranslation("Rarity." + stickerItem.rarity));
            this.textInfoVal.text = this.textInfoVal.text + "\n" + Util.GetFormattedMoney(stickerItem.price);
            this.textSellBtn.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Button.Sell.Format"), Util.GetFormattedMoney(item.price));
        }
        // The chips button appears only once gambling is unlocked, and its amount starts from the
        // same price as the sell button, including sticker value for weapons.
        if (GamesConfig.IsGamblingUnlocked())
        {
            this.goToChips.gameObject.SetActive(true);
            if (item is WeaponItem)
            {
                // Chips are price times 100, rounded to the nearest chip, e.g. 1.239 becomes 124.
                this.textChipsBtn.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Button.ToChips.Format"), Util.GetFormattedCoins((int)System.Math.Round((item.price + ((WeaponItem)item).stickerPrice) * GamesConfig.CHIPS_BUY_MULTI)));
            }
            else
            {
                this.textChipsBtn.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Button.ToChips.Format"), Util.GetFormattedCoins((int)System.Math.Round(item.price * GamesConfig.CHIPS_BUY_MULTI)));
            }
        }
        else
        {
            this.goToChips.gameObject.SetActive(false);
        }
        // Move is offered only in the single-item form and only when category feature 1 is
        // unlocked.
        this.goMoveBtn.gameObject.SetActive(this.totalSteps == 1 && GamesConfig.GetCategoryFeature(1).IsUnlocked());
    }

    /// <summary>
    /// Clicking a slot that already shows a sticker does nothing. On an empty slot of a weapon, it
    /// kills DOTween tweens with id 0, hides this dialog and opens the apply-sticker dialog for
    /// that weapon.
    /// </summary>
    public void OnStickerItemClicked(int idx)
    {
        if (this.imgStickers[idx].enabled)
        {
            return;
        }
        if (this.currItem is WeaponItem)
        {
            DOTween.Kill(0, false);
            this.Hide();
            Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowApplySticker((WeaponItem)this.currItem);
        }
    }

    /// <summary>
    /// Back behaves like Next: it advances to the next item or closes the dialog.
    /// </summary>
    protected override void OnBackPressedInternal()
    {
        this.OnNextClicked();
    }

    /// <summary>
    /// Shows the next item or, past the last one, kills DOTween tweens with id 0 and hides the
    /// dialog.
    /// </summary>
    public void OnNextClicked()
    {
        if (!this.stateActive)
        {
            return;
        }
        this.currStep++;
        if (this.currStep < this.totalSteps)
        {
            this.InitData(this.items[this.currStep]);
        }
        else
        {
            DOTween.Kill(0, false);
            this.Hide();
        }
    }

    /// <summary>
    /// Credits the price plus any sticker value, removes the item from the inventory and then
    /// advances. ChangeMoney takes a float, so the double price is narrowed.
    /// </summary>
    public void OnSellClicked()
    {
        if (!this.stateActive)
        {
            return;
        }
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        double price = this.currItem.price;
        if (this.currItem is WeaponItem)
        {
            price += ((WeaponItem)this.currItem).stickerPrice;
        }
        Singleton<PlayerData>.Instance.ChangeMoney((float)price, PlayerData.MoneyTypeEarn.Other);
        Singleton<ClicksTextController>.Instance.ShowTextPointerPos(Util.GetFormattedMoney(price), ClicksTextController.COLOR_MONEY, false, 0f);
        Singleton<PlayerData>.Instance.Inventory.RemoveWeapon(this.currItem);
        this.OnNextClicked();
    }

    /// <summary>
    /// Opens the move dialog with a callback that sets the category and broadcasts INV_SKINS, then
    /// advances at once without waiting for that callback.
    /// </summary>
    public void OnMoveClicked()
    {
        if (!this.stateActive)
        {
            return;
        }
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowMoveItemsDialog(this.currItem.category, delegate(int cat)
        {
            this.currItem.category = cat;
            EventManager.Broadcast(EVENT.INV_SKINS);
        });
        this.OnNextClicked();
    }

    /// <summary>
    /// Pays chips instead of money, then removes the item and advances as OnSellClicked does.
    /// System.Math.Round rounds halves to even, so a product of 12.5 gives 12 and 13.5 gives 14.
    /// </summary>
    public void OnChangeCoinsClicked()
    {
        if (!this.stateActive)
        {
            return;
        }
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        double price = this.currItem.price;
        if (this.currItem is WeaponItem)
        {
            price += ((WeaponItem)this.currItem).stickerPrice;
        }
        // Uses the same times-100 rounding as the chips button label.
        Singleton<PlayerData>.Instance.ChangeCoins((int)System.Math.Round(price * GamesConfig.CHIPS_BUY_MULTI), true);
        Singleton<PlayerData>.Instance.Inventory.RemoveWeapon(this.currItem);
        this.OnNextClicked();
    }

    /// <summary>
    /// Starts the screenshot-sharing coroutine on the casino scene manager when the casino scene is
    /// active, and on the game scene manager otherwise.
    /// </summary>
    public void OnShareClicked()
    {
        if (Singleton<SceneManager>.Instance.ActiveScene == SceneManager.Scene.Casino)
        {
            base.StartCoroutine(BaseSceneManager<CasinoSceneManager>.Instance.ShareScreenshot(string.Empty));
        }
        else
        {
            base.StartCoroutine(BaseSceneManager<GameSceneManager>.Instance.ShareScreenshot(string.Empty));
        }
    }
}
