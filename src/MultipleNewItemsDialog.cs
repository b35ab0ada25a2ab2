using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the items won at once (fast case opening, a won case battle or jackpot, a refunded
/// jackpot bet) as inventory tiles with their total value. The items are already in the
/// inventory; the dialog only shows them.
/// </summary>
public class MultipleNewItemsDialog : Dialog
{
    [SerializeField] private WeaponItemUI itemPrefab;
    [SerializeField] private RectTransform contentParent;
    [SerializeField] private ScrollRect scroll;
    [SerializeField] private TmProFontSetter textTotal;

    /// <summary>
    /// Tiles are pooled across showings: the list only grows and surplus tiles are hidden.
    /// </summary>
    private List<WeaponItemUI> items = new List<WeaponItemUI>();

    public void Init(List<WeaponItem> weapons)
    {
        List<Item> list = new List<Item>();
        for (int i = 0; i < weapons.Count; i++)
        {
            list.Add(weapons[i]);
        }
        Init(list);
    }

    public void Init(List<Item> rewards)
    {
        double total = 0;
        int maxRarity = 0;
        for (int i = 0; i < rewards.Count; i++)
        {
            if (items.Count < i + 1)
            {
                items.Add(Instantiate(itemPrefab, contentParent, false));
            }
            else if (!items[i].gameObject.activeSelf)
            {
                items[i].gameObject.SetActive(true);
            }

            Item item = rewards[i];
            if (item is WeaponItem)
            {
                items[i].Init(Singleton<DatabaseManager>.Instance.GetWeapon(item.id), (WeaponItem)item);
                // A weapon is worth its price with the stickers on it, as in the inventory.
                total += item.price + ((WeaponItem)item).stickerPrice;
            }
            else
            {
                items[i].Init(Singleton<DatabaseManager>.Instance.GetSticker(item.id), (StickerItem)item);
                total += item.price;
            }

            if (item.rarity > maxRarity)
            {
                maxRarity = item.rarity;
            }
        }

        for (int i = rewards.Count; i < items.Count; i++)
        {
            items[i].gameObject.SetActive(false);
        }

        textTotal.text = Util.GetFormattedMoney(total);
        scroll.verticalNormalizedPosition = 1f;

        // The drop sound follows the rarest item won.
        Singleton<AudioManager>.Instance.PlayDropSound(maxRarity);
    }

    protected override void OnBackPressedInternal()
    {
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
