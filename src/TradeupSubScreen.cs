/*
 * Lists the player's trade-up-eligible weapons of one rarity, chosen by the top toggles, and runs
 * a TradeUpContract once exactly ten are picked. OnShow registers the inventory and toggle
 * handlers, and OnHide removes them. Both handlers lead to OnDataChanged, which rebuilds the list
 * and the button. Cell taps arrive in OnItemClicked, which caps the selection at ten and keeps it
 * to one StatTrak kind. Button 0 calls OnTradeUpClicked.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class TradeupSubScreen : SubScreen, IWeaponContainer, IButtonGroupHandler
{
	[SerializeField]
	private LoopVerticalScrollRect scroll;

	[SerializeField]
	private TmProFontSetter textEmpty;

	[SerializeField]
	private GameObject goMarketButton;

	[SerializeField]
	private InventoryToggleButtons toggleButtons;

	[SerializeField]
	private InventoryButtonGroup buttonGroup;

	/// <summary>
	/// Not reset in OnShow, so the screen reopens on the last rarity tab.
	/// </summary>
	private int currentToggleIndex;

	private List<WeaponItem> weapons = new List<WeaponItem>();

	private List<Item> selectedItems = new List<Item>();

	protected override void OnShow(int extras)
	{
		EventManager.AddHandler(EVENT.INV_SKINS, OnDataChanged);
		EventManager.AddHandler(EVENT.TOGGLE_INVENTORY, OnToggleClicked);
		// Five rarity tabs and an unlabelled sixth toggle.
		toggleButtons.Init(currentToggleIndex, LocalizationManager.GetTranslation("Tradeup.White"), LocalizationManager.GetTranslation("Tradeup.Lblue"), LocalizationManager.GetTranslation("Tradeup.Blue"), LocalizationManager.GetTranslation("Tradeup.Purple"), LocalizationManager.GetTranslation("Tradeup.Pink"), string.Empty);
		toggleButtons.InitFilter(string.Empty);
		OnDataChanged();
	}

	protected override void OnHide()
	{
		base.OnHide();
		scroll.ClearCells();
		EventManager.RemoveHandler(EVENT.TOGGLE_INVENTORY, OnToggleClicked);
		EventManager.RemoveHandler(EVENT.INV_SKINS, OnDataChanged);
	}

	private void OnDataChanged()
	{
		// The list is rebuilt unpicked, as the button below shows.
		selectedItems.Clear();
		scroll.ClearCells();
		scroll.contentController = this;
		if (!scroll.enabled)
		{
			scroll.enabled = true;
		}
		if (!GamesConfig.GetFeature(GameFeature.Type.TradeUp).IsUnlocked())
		{
			textEmpty.gameObject.SetActive(value: true);
			textEmpty.text = string.Format(LocalizationManager.GetTranslation("TradeUp.Locked"), LocalizationManager.GetTranslation("Rank." + GamesConfig.GetFeature(GameFeature.Type.TradeUp).unlockLevel));
			goMarketButton.SetActive(value: false);
			buttonGroup.Init(this);
		}
		else
		{
			SetTradeableItems();
			scroll.totalCount = weapons.Count;
			textEmpty.gameObject.SetActive(weapons.Count == 0);
			if (textEmpty.gameObject.activeSelf)
			{
				textEmpty.text = LocalizationManager.GetTranslation("Skins.NoTradeableItems");
				goMarketButton.SetActive(value: true);
			}
			else
			{
				goMarketButton.SetActive(value: false);
			}
			// Button 0 starts red as a 0-of-10 counter.
			if (weapons.Count > 0)
			{
				buttonGroup.Init(this, string.Format(LocalizationManager.GetTranslation("Skins.Selected"), 0, 10));
				buttonGroup.SetButton(Util.COLOR_BUTTON_RED, 0);
			}
			else
			{
				buttonGroup.Init(this);
			}
		}
		scroll.RefillCells();
	}

	/// <summary>
	/// Keeps WeaponItem entries whose template is marked for trade-up, that are not souvenirs and
	/// whose rarity matches the tab. Every listed item shares one rarity, and a toggle change
	/// clears the selection, so contract inputs always share a rarity.
	/// </summary>
	private void SetTradeableItems()
	{
		weapons.Clear();
		int rarityFilter = GetRarityFilter();
		for (int i = 0; i < Singleton<PlayerData>.Instance.Inventory.Weapons.Count; i++)
		{
			if (Singleton<PlayerData>.Instance.Inventory.Weapons[i] is WeaponItem)
			{
				WeaponItem weaponItem = (WeaponItem)Singleton<PlayerData>.Instance.Inventory.Weapons[i];
				WeaponTemplate weapon = Singleton<DatabaseManager>.Instance.GetWeapon(weaponItem.id);
				if (weapon.isTradeup && !weaponItem.souvenier && weaponItem.rarity == rarityFilter)
				{
					weapons.Add(weaponItem);
				}
			}
		}
	}

	/// <summary>
	/// Toggle 5 maps to rarity 4. Toggles 0 to 4 are rarities 0 to 4.
	/// </summary>
	private int GetRarityFilter()
	{
		if (currentToggleIndex == 5)
		{
			return 4;
		}
		return currentToggleIndex;
	}

	private void OnToggleClicked()
	{
		currentToggleIndex = toggleButtons.GetSelectedButton();
		selectedItems.Clear();
		OnDataChanged();
	}

	public int GetToggleIndex()
	{
		return 0;
	}

	/// <summary>
	/// The highlight comes from selectedItems, so picks survive cell reuse.
	/// </summary>
	public void InitItem(int index, WeaponItemUI weapon)
	{
		if (weapons[index] != null)
		{
			weapon.Init(Singleton<DatabaseManager>.Instance.GetWeapon(weapons[index].id), weapons[index]);
			weapon.SetSelected(selectedItems.Contains(weapons[index]));
		}
	}

	public void OnGroupButtonClicked(int idx)
	{
		if (idx == 0)
		{
			OnTradeUpClicked();
		}
	}

	/// <summary>
	/// Runs only with exactly ten picks, otherwise it plays the negative sound. Make removes the
	/// ten inputs and adds the result, and the list is then rebuilt for the changed inventory.
	/// </summary>
	public void OnTradeUpClicked()
	{
		if (selectedItems.Count == 10)
		{
			Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
			TradeUpContract tradeUpContract = new TradeUpContract();
			for (int i = 0; i < selectedItems.Count; i++)
			{
				tradeUpContract.AddItem((WeaponItem)selectedItems[i]);
			}
			tradeUpContract.Make();
			selectedItems.Clear();
			buttonGroup.SetText(string.Format(LocalizationManager.GetTranslation("Skins.Selected"), selectedItems.Count, 10), 0);
			buttonGroup.SetButton(Util.COLOR_BUTTON_RED, 0);
			OnDataChanged();
		}
		else
		{
			Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuNegative);
		}
	}

	/// <summary>
	/// A pick beyond ten is undone on the cell at once. A new pick must match the first pick's
	/// StatTrak flag, as Make expects, and a mismatch is undone with the negative sound.
	/// </summary>
	public void OnItemClicked(bool isSelected, Item item, WeaponItemUI weaponItemUI)
	{
		WeaponItem weaponItem = (WeaponItem)item;
		if (selectedItems.Count == 10 && isSelected)
		{
			weaponItemUI.SetSelected(isSelect: false);
			return;
		}
		if (isSelected && !selectedItems.Contains(item))
		{
			if (selectedItems.Count == 0)
			{
				selectedItems.Add(item);
			}
			else if ((((WeaponItem)selectedItems[0]).statrak && ((WeaponItem)item).statrak) || (!((WeaponItem)selectedItems[0]).statrak && !((WeaponItem)item).statrak))
			{
				selectedItems.Add(item);
			}
			else
			{
				weaponItemUI.SetSelected(isSelect: false);
				Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuNegative);
				return;
			}
		}
		else if (!isSelected && selectedItems.Contains(item))
		{
			selectedItems.Remove(item);
		}
		// At ten picks, button 0 turns green with the make text. Otherwise it shows the count, for
		// example 7 of 10, in red.
		if (selectedItems.Count == 10)
		{
			buttonGroup.SetButton(Util.COLOR_BUTTON_GREEN, 0);
			buttonGroup.SetText(LocalizationManager.GetTranslation("Button.MakeTradeup"), 0);
		}
		else
		{
			buttonGroup.SetText(string.Format(LocalizationManager.GetTranslation("Skins.Selected"), selectedItems.Count, 10), 0);
			buttonGroup.SetButton(Util.COLOR_BUTTON_RED, 0);
		}
	}
}
