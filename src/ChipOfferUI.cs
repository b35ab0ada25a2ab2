using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The market's Offer tab: the four weapons of PlayerOffer as tiles priced in chips, and the time
/// left until the next offer. A tile click (toggle index 4) opens the buy dialog; claimed tiles show
/// selected and buy nothing more.
/// </summary>
public class ChipOfferUI : MonoBehaviour, IWeaponContainer
{
    [SerializeField] private WeaponItemUI          weaponPrefab;
    [SerializeField] private RectTransform         contentParent;
    [SerializeField] private TmProFontSetter       textTimer;
    private List<WeaponItemUI> items;

    public void Init()
    {
        // The tiles are created once and kept across shows of the tab.
        if (ReferenceEquals(items, null))
        {
            items = new List<WeaponItemUI>();
            for (int i = 0; i < Singleton<PlayerData>.Instance.PlayerOffer.ids.Length; i++)
            {
                WeaponItemUI item = Instantiate(weaponPrefab, contentParent, false);
                item.gameObject.SetActive(true);
                item.SetIndex(i);
                item.SetCalllerObj(this);
                items.Add(item);
            }
        }

        if (Singleton<PlayerData>.Instance.PlayerOffer.ShouldGenerateNewOffer())
        {
            Singleton<PlayerData>.Instance.PlayerOffer.InitOffer();
        }

        SetItems();
        SetTimer();
    }

    private void Update()
    {
        // The offer can run out while the tab is open; the new one replaces the tiles at once.
        if (Singleton<PlayerData>.Instance.PlayerOffer.ShouldGenerateNewOffer())
        {
            Singleton<PlayerData>.Instance.PlayerOffer.InitOffer();
            SetItems();
        }

        SetTimer();
    }

    private void SetItems()
    {
        PlayerOffer offer = Singleton<PlayerData>.Instance.PlayerOffer;
        for (int i = 0; i < items.Count; i++)
        {
            WeaponTemplate template = Singleton<DatabaseManager>.Instance.GetWeapon(offer.ids[i]);
            items[i].Init(template, null);
            // The chip prices are those of the buy dialog's rows: 120 chips per unit of money, cut
            // off toward zero, from the cheapest to the dearest wear level on offer.
            items[i].SetChipsValue((int)(template.GetMinPrice() * GamesConfig.CHIPS_SELL_MULTI), (int)(GetMaxPrice(template) * GamesConfig.CHIPS_SELL_MULTI));
            items[i].SetSelected(offer.claimed[i] == 1);
        }
    }

    private double GetMaxPrice(WeaponTemplate template)
    {
        double maxPrice = 0d;
        for (int i = 0; i < template.prices.Length; i++)
        {
            if (template.prices[i] > maxPrice)
            {
                maxPrice = template.prices[i];
            }
        }

        return maxPrice;
    }

    private void SetTimer()
    {
        // The current time is counted the way PlayerOffer counts it: server time plus the time
        // since the app started.
        textTimer.text = Singleton<PlayerData>.Instance.PlayerOffer.TimeToReset(Singleton<ServerTime>.Instance.ServerTimeSeconds + (int)Time.realtimeSinceStartup);
    }

    public void InitItem(int index, WeaponItemUI weapon)
    {
        // The four tiles are filled in SetItems; no scroll asks for cells here.
    }

    public int GetToggleIndex()
    {
        // 4 makes every tile call OnCasinoBuy.
        return 4;
    }

    public void OnItemClicked(bool isSelected, Item item, WeaponItemUI weaponItemUI)
    {
        // A claimed slot shows selected and cannot be bought again.
        if (weaponItemUI.IsSelected)
        {
            Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuNegative);
            return;
        }

        // The dialog plays its own opening sound.
        Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowBuyDialog(weaponItemUI);
    }
}
