using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Picks the inventory skins the player bets in the skins jackpot: weapons within the round's price
/// range and of its type (0 any, 1 StatTrak, 2 souvenir). The jackpot screen reads selectedItems
/// and currentBet when the dialog has closed; the items stay in the inventory until the round is
/// lost.
/// </summary>
public class JackpotSelectDialog : Dialog, IWeaponContainer
{
    [SerializeField] private LoopVerticalScrollRect scroll;
    [SerializeField] private TmProFontSetter textRange;
    [SerializeField] private TmProFontSetter textSelected;
    [SerializeField] private TmProFontSetter textBet;
    [SerializeField] private TmProFontSetter textNone;
    [SerializeField] private Image imgButton;
    [SerializeField] private TmProFontSetter textButton;

    /// <summary>
    /// A new list each Init, because the jackpot screen keeps the list it read for the whole round.
    /// </summary>
    [HideInInspector] public List<Item> selectedItems = new List<Item>();
    /// <summary>
    /// The value of the selected items, stickers included, as the bots' stakes are counted.
    /// </summary>
    [HideInInspector] public double currentBet;

    private List<Item> items;

    public void Init(float minPrice, float maxPrice, int filter)
    {
        selectedItems = new List<Item>();
        currentBet = 0;

        items = Singleton<PlayerData>.Instance.Inventory.GetItems(filter == 1, filter == 2, minPrice, maxPrice, PlayerInventory.SortType.Price);

        textRange.text = string.Format("{0}-{1}", Util.GetFormattedMoney(minPrice), Util.GetFormattedMoney(maxPrice));
        textNone.gameObject.SetActive(items.Count == 0);
        SetTexts();

        scroll.ClearCells();
        scroll.contentController = this;
        scroll.totalCount = items.Count;
        scroll.enabled = true;
        scroll.RefillCells();
    }

    private void SetTexts()
    {
        textSelected.text = string.Format(LocalizationManager.GetTranslation("Skins.Selected"), selectedItems.Count, items.Count);
        textBet.text = Util.GetFormattedMoney(currentBet);
        if (selectedItems.Count == 0)
        {
            Util.SetButtonColor(Util.COLOR_BUTTON_RED, textButton.TextMeshPro, imgButton);
        }
        else
        {
            Util.SetButtonColor(Util.COLOR_BUTTON_GREEN, textButton.TextMeshPro, imgButton);
        }
    }

    public void InitItem(int index, WeaponItemUI weapon)
    {
        weapon.Init(Singleton<DatabaseManager>.Instance.GetWeapon(items[index].id), (WeaponItem)items[index]);
        weapon.SetSelected(selectedItems.Contains(items[index]));
    }

    public void OnItemClicked(bool isSelected, Item item, WeaponItemUI weaponItemUI)
    {
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        if (isSelected && !selectedItems.Contains(item))
        {
            selectedItems.Add(item);
        }
        else if (!isSelected && selectedItems.Contains(item))
        {
            selectedItems.Remove(item);
        }
        // Summed again from the selection, so adding and removing never leaves a rounding rest.
        currentBet = 0;
        for (int i = 0; i < selectedItems.Count; i++)
        {
            currentBet += selectedItems[i].price + ((WeaponItem)selectedItems[i]).stickerPrice;
        }
        SetTexts();
    }

    public int GetToggleIndex()
    {
        // Tiles toggle their selection.
        return 0;
    }

    /// <summary>
    /// Confirms the bet. With nothing selected the screen simply stays idle.
    /// </summary>
    public void OnBetPressed()
    {
        if (!stateActive)
        {
            return;
        }
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        scroll.ClearCells();
        Hide();
    }

    /// <summary>
    /// Back cancels: the selection is dropped, so the screen places no bet.
    /// </summary>
    protected override void OnBackPressedInternal()
    {
        selectedItems.Clear();
        currentBet = 0;
        scroll.ClearCells();
        Hide();
    }
}
