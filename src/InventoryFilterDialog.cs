using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Inventory view setup: the sort order, the show-only choice and the rarity filter, which apply
/// to every category at once, plus the name of the category it was opened from. Each choice is
/// written to the inventory straight away and INV_SKINS makes the open list refresh behind the
/// dialog.
/// </summary>
public class InventoryFilterDialog : Dialog
{
    /// <summary>
    /// Indexed by the inventory's sorting value: 0 time, 1 price, 2 rarity.
    /// </summary>
    [SerializeField] private Image[] imgsSorting;
    /// <summary>
    /// Indexed by the show-only value: 0 all, 1 stickers, 2 StatTrak, 3 souvenir.
    /// </summary>
    [SerializeField] private Image[] imgsShowOnly;
    /// <summary>
    /// Indexed by rarity (0 to 7). No rarity selected means every rarity is shown.
    /// </summary>
    [SerializeField] private Image[] imgsRarity;
    [SerializeField] private GameObject goRename;
    [SerializeField] private TMP_InputField inputName;

    /// <summary>
    /// -1 is the all-items view, which has no name to edit.
    /// </summary>
    private int category;

    public void Init(int category)
    {
        this.category = category;
        goRename.SetActive(category >= 0);
        if (category >= 0)
        {
            inputName.text = Singleton<PlayerData>.Instance.Inventory.categoryNames[category];
        }
        UpdateUI();
    }

    private void UpdateUI()
    {
        PlayerInventory inventory = Singleton<PlayerData>.Instance.Inventory;
        for (int i = 0; i < imgsSorting.Length; i++)
        {
            imgsSorting[i].sprite = Singleton<ResourcesManager>.Instance.GetToggleButton(inventory.Sorting == i);
        }
        for (int i = 0; i < imgsShowOnly.Length; i++)
        {
            imgsShowOnly[i].sprite = Singleton<ResourcesManager>.Instance.GetToggleButton(inventory.ShowOnly == i);
        }
        for (int i = 0; i < imgsRarity.Length; i++)
        {
            imgsRarity[i].sprite = Singleton<ResourcesManager>.Instance.GetToggleButton(inventory.RarityFiter.Contains(i));
        }
    }

    public void OnSortingClicked(int sorting)
    {
        if (!stateActive)
        {
            return;
        }
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        Singleton<PlayerData>.Instance.Inventory.Sorting = sorting;
        // The list keeps its order until sorted again, so the new order is applied here.
        Singleton<PlayerData>.Instance.Inventory.SortWeapons();
        EventManager.Broadcast(EVENT.INV_SKINS);
        UpdateUI();
    }

    public void OnShowOnlyClicked(int showOnly)
    {
        if (!stateActive)
        {
            return;
        }
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        Singleton<PlayerData>.Instance.Inventory.ShowOnly = showOnly;
        EventManager.Broadcast(EVENT.INV_SKINS);
        UpdateUI();
    }

    /// <summary>
    /// Toggles one rarity in the filter.
    /// </summary>
    public void OnRarityClicked(int rarity)
    {
        if (!stateActive)
        {
            return;
        }
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        List<int> filter = new List<int>(Singleton<PlayerData>.Instance.Inventory.RarityFiter);
        if (filter.Contains(rarity))
        {
            filter.Remove(rarity);
        }
        else
        {
            filter.Add(rarity);
        }
        Singleton<PlayerData>.Instance.Inventory.RarityFiter = filter;
        EventManager.Broadcast(EVENT.INV_SKINS);
        UpdateUI();
    }

    /// <summary>
    /// A changed, non-empty name is kept for the category; the side menu and the top buttons pick
    /// it up through CAT_RENAME.
    /// </summary>
    protected override void OnBackPressedInternal()
    {
        if (category >= 0 && inputName.text != string.Empty && inputName.text != Singleton<PlayerData>.Instance.Inventory.categoryNames[category])
        {
            Singleton<PlayerData>.Instance.Inventory.categoryNames[category] = inputName.text;
            EventManager.Broadcast(EVENT.CAT_RENAME);
        }
        Hide();
    }

    public void OnOkPressed()
    {
        if (!stateActive)
        {
            return;
        }
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        OnBackPressedInternal();
    }
}
