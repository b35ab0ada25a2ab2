using System;
using UnityEngine;

/// <summary>
/// Lets the player pick the inventory category to move items into. Only unlocked categories other
/// than the current one are offered; the caller moves the items in its callback.
/// </summary>
public class MoveItemsDialog : Dialog
{
    /// <summary>
    /// One button per category, in category order (0 to 4), each with its label.
    /// </summary>
    [SerializeField] private GameObject[] goCategories;
    [SerializeField] private TmProFontSetter[] textsCategories;

    private Action<int> callback;

    public void Init(int currentCat, Action<int> callback)
    {
        this.callback = callback;
        string[] names = Singleton<PlayerData>.Instance.Inventory.categoryNames;
        for (int i = 0; i < goCategories.Length; i++)
        {
            bool offered = i != currentCat && GamesConfig.IsCategoryUnlocked(i);
            goCategories[i].SetActive(offered);
            if (offered)
            {
                textsCategories[i].text = names[i];
            }
        }
    }

    /// <summary>
    /// Closing without a choice leaves the items where they are.
    /// </summary>
    protected override void OnBackPressedInternal()
    {
        Hide();
    }

    public void OnCategoryClicked(int cat)
    {
        if (!stateActive)
        {
            return;
        }
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        // Hide clears stateActive first, so a second tap cannot answer twice.
        Hide();
        callback(cat);
    }

    public void OnClosePressed()
    {
        if (!stateActive)
        {
            return;
        }
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        OnBackPressedInternal();
    }
}
