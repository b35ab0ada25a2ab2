/*
 * Lets the player pick stickers from their inventory and attach them to one weapon, up to the
 * weapon type's number of free sticker slots. Init fills the header, works out the free slots,
 * loads the sticker list and hands it to the recycling scroll list, which calls back into InitItem
 * for each visible cell. OnItemClicked adds or removes entries in selectedStickers and refreshes
 * the price preview and the button colour. OnApplyPressed appends the chosen ids to the weapon,
 * recomputes its sticker value, removes those stickers from the inventory and goes back to the
 * weapon detail screen.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Acts as the scroll list's content controller through IWeaponContainer, so the list calls
/// InitItem and OnItemClicked on this dialog.
/// </summary>
public class ApplyStickersDialog : Dialog, IWeaponContainer {
    WeaponItem currentItem;
    [SerializeField] LoopVerticalScrollRect scroll;
    [SerializeField] TmProFontSetter textTitle;
    [SerializeField] TmProFontSetter textSubTitle;
    [SerializeField] TmProFontSetter textLiveInfo;
    [SerializeField] Image imgButton;
    [SerializeField] TmProFontSetter textButton;
    [SerializeField] TmProFontSetter textNone;
    [SerializeField] Image imgIcon;
    private List<StickerItem> items;
    /// <summary>
    /// Slot count minus applied stickers; with 0 free slots the first selection is refused, because
    /// the selected count already equals it.
    /// </summary>
    private int freeSlots;
    private int totalSlots;
    private readonly List<StickerItem> selectedStickers = new List<StickerItem>();
    
    /// <summary>
    /// Clears the scroll cells before hiding, then reopens the detail view for the same weapon the
    /// dialog was opened with.
    /// </summary>
    protected override void OnBackPressedInternal() {
        scroll.ClearCells();
        Hide();
        Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowWeaponDetail(currentItem);
    }

    public void Init(WeaponItem item) {
        this.currentItem = item;
        // The dialog object is reused between openings, so selections from a previous weapon must
        // be dropped here.
        selectedStickers.Clear();
        WeaponTemplate template = Singleton<DatabaseManager>.Instance.GetWeapon(item.id);
        Util.SetWeaponImage(item, template, imgIcon);
        Util.SetWeaponNameAndIcon(item, template, textTitle.TextMeshPro, null);
        
        totalSlots = GamesConfig.StickerSlots(template.weaponType);
        // A null sticker array means no stickers are applied yet.
        int appliedCount = item.stickers == null ? 0 : item.stickers.Length;
        freeSlots = totalSlots - appliedCount;
        
        textSubTitle.text = string.Format(LocalizationManager.GetTranslation("ApplyStickers.SubTitle"), freeSlots);

        items = Singleton<PlayerData>.Instance.Inventory.GetStickers();
        // The apply button is hidden when there is nothing to pick, and starts red because nothing
        // is selected yet.
        textNone.gameObject.SetActive(items.Count == 0);
        if (items.Count > 0) {
            imgButton.gameObject.SetActive(true);
            Util.SetButtonColor(Util.COLOR_BUTTON_RED, textButton.TextMeshPro, imgButton);
        } else {
            imgButton.gameObject.SetActive(false);
        }

        SetTextLiveInfo();
        // The controller and count must be set before RefillCells so that each cell index maps
        // into items.
        scroll.contentController = this;
        scroll.totalCount = items.Count;
        scroll.enabled = true;
        scroll.RefillCells();
    }

    void SetTextLiveInfo() {
        // Shows three lines: the current value (base price plus sticker value), the value after
        // applying, and the number selected. Each pick adds half its price, e.g. price 10 with
        // stickerPrice 1 and picks of 4 and 2 gives 11, then 14, then 2.
        double currentPrice = currentItem.price + currentItem.stickerPrice; 
        double nextPrice = currentPrice;
        for (int i = 0; i < selectedStickers.Count; ++i)
            nextPrice += selectedStickers[i].price / 2;
        
        textLiveInfo.text = Util.GetFormattedMoney(currentPrice) + "\n" + 
                            Util.GetFormattedMoney(nextPrice) + "\n" +
                            selectedStickers.Count;
    }
    
    
    /// <summary>
    /// Recycled cells are re-marked from selectedStickers, so a cell scrolled back into view keeps
    /// its selection state.
    /// </summary>
    public void InitItem(int index, WeaponItemUI weapon) {
        weapon.Init(Singleton<DatabaseManager>.Instance.GetSticker(items[index].id), items[index]);
        weapon.SetSelected(selectedStickers.Contains(items[index]));
    }

    public void OnItemClicked(bool isSelected, Item sticker, WeaponItemUI weaponItemUI) {
        // A selection beyond the free slots is undone on the tile itself, e.g. with 2 free slots a
        // third pick is unticked and the negative sound plays.
        if (isSelected && selectedStickers.Count == freeSlots) {
            weaponItemUI.SetSelected(false);
            Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuNegative);
            return;
        }
        
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        // The Contains checks keep a sticker from being added twice or removed when it was never
        // added.
        if (isSelected && !selectedStickers.Contains((StickerItem)sticker)) {
            selectedStickers.Add((StickerItem)sticker);
        } else if (!isSelected && selectedStickers.Contains((StickerItem)sticker)) {
            selectedStickers.Remove((StickerItem)sticker);
        }
        
        SetTextLiveInfo();
        // The button turns green only while at least one sticker is chosen.
        if (selectedStickers.Count == 0) {
            Util.SetButtonColor(Util.COLOR_BUTTON_RED, textButton.TextMeshPro, imgButton);
        } else {
            Util.SetButtonColor(Util.COLOR_BUTTON_GREEN, textButton.TextMeshPro, imgButton);
        }
    }

    public void OnApplyPressed() {
        // With nothing selected the dialog stays open and only plays the negative sound.
        if (selectedStickers.Count == 0) {
           Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuNegative);
           return;
        }

        if (currentItem.stickers == null) {
            currentItem.stickers = new int[selectedStickers.Count];
            for (int i = 0; i < selectedStickers.Count; ++i) {
                currentItem.stickers[i] = selectedStickers[i].id;
            }
        } else {
            // Builds a longer array that keeps the old ids in front and appends the picks in
            // selection order, e.g. old [5] and picks 7, 9 give [5, 7, 9].
            int[] oldStickers = currentItem.stickers;
            currentItem.stickers = new int[oldStickers.Length + selectedStickers.Count];
            for (int i = 0; i < oldStickers.Length; ++i) {
                currentItem.stickers[i] = oldStickers[i];
            }

            int j = 0;
            for (int i = oldStickers.Length; i < currentItem.stickers.Length; ++i) {
                currentItem.stickers[i] = selectedStickers[j].id;
                ++j;
            }
        }

        // The sticker value is rebuilt from every applied sticker's template price, halved, not
        // just from the new ones, so it matches the full array.
        double tempPriceCalc = 0;
        for (int i = 0; i < currentItem.stickers.Length; ++i) {
            tempPriceCalc += Singleton<DatabaseManager>.Instance.GetSticker(currentItem.stickers[i]).price / 2;
        }
        currentItem.stickerPrice = tempPriceCalc;

        // The used stickers leave the inventory only after the weapon has been updated.
        Singleton<PlayerData>.Instance.Inventory.RemoveWeapons(selectedStickers);
        OnBackPressed();
    }

    /// <summary>
    /// Always reports toggle index 0.
    /// </summary>
    public int GetToggleIndex() {
        return 0;
    }
}
