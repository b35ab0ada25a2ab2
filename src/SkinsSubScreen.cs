/*
 * Shows the player's skins and stickers, from one category or from the whole inventory, in a
 * recycling scroll list, and lets the player pick items to sell for money or chips or to move to
 * another category. OnShow registers an inventory handler and a toggle handler, and OnHide removes
 * them. Both handlers end in OnDataChanged, which rebuilds the filtered list, the empty text, the
 * filter label and the bottom buttons, then refills the scroll. The scroll fills each cell through
 * InitItem, and cell taps return through OnItemClicked into the shared selectedItems list. Bottom
 * button clicks go through OnGroupButtonClicked to selling, moving or select-all.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class SkinsSubScreen : SubScreen, IWeaponContainer, IButtonGroupHandler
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
	/// Items the player has picked. The list is cleared whenever the item list is rebuilt, so a
	/// selection never outlives a refresh, a filter change or a toggle change.
	/// </summary>
	private List<Item> selectedItems = new List<Item>();

	/// <summary>
	/// Filtered items behind the scroll. InitItem indexes into this list, and select-all compares
	/// its size with selectedItems.
	/// </summary>
	private List<Item> weapons = new List<Item>();

	private List<WeaponItemUI> items;

	/// <summary>
	/// Active top toggle. Going by the labels set in InitTopButtons, 0 is Move, 1 is Sell and 3 is
	/// Detail. Toggle 4 opens the filter dialog and never becomes the state.
	/// </summary>
	private int toggleState;

	private GameFeature currentCategoryFeature;

	private int category;

	protected override void OnShow(int extras)
	{
		// An extras of 0 gives -1, the whole inventory, and 1 gives category 0. The screen always
		// opens in Detail, which has no action buttons.
		category = extras - 1;
		toggleState = 3;
		InitTopButtons();
		buttonGroup.Init(this);
		selectedItems.Clear();
		EventManager.AddHandler(EVENT.INV_SKINS, OnDataChanged);
		EventManager.AddHandler(EVENT.TOGGLE_INVENTORY, OnToggleClicked);
		if (items == null)
		{
			items = new List<WeaponItemUI>();
		}
		OnDataChanged();
	}

	/// <summary>
	/// Labels the five toggles in order: Move, Sell, an unused slot, Detail and Setup. An empty
	/// label is passed for a toggle that is not offered. Move appears only when category 1 is also
	/// unlocked, a locked category gets no labels, and the whole-inventory view never offers Move.
	/// </summary>
	public void InitTopButtons()
	{
		if (category >= 0)
		{
			currentCategoryFeature = GamesConfig.GetCategoryFeature(category);
			if (GamesConfig.IsCategoryUnlocked(category))
			{
				if (GamesConfig.IsCategoryUnlocked(1))
				{
					toggleButtons.Init(toggleState, LocalizationManager.GetTranslation("Button.Move"), LocalizationManager.GetTranslation("Button.Sell"), string.Empty, LocalizationManager.GetTranslation("Button.Detail"), LocalizationManager.GetTranslation("Button.Setup"));
				}
				else
				{
					toggleButtons.Init(toggleState, string.Empty, LocalizationManager.GetTranslation("Button.Sell"), string.Empty, LocalizationManager.GetTranslation("Button.Detail"), LocalizationManager.GetTranslation("Button.Setup"));
				}
			}
			else
			{
				toggleButtons.Init(toggleState, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
			}
		}
		else
		{
			toggleButtons.Init(toggleState, string.Empty, LocalizationManager.GetTranslation("Button.Sell"), string.Empty, LocalizationManager.GetTranslation("Button.Detail"), LocalizationManager.GetTranslation("Button.Setup"));
		}
	}

	protected override void OnHide()
	{
		base.OnHide();
		scroll.ClearCells();
		EventManager.RemoveHandler(EVENT.TOGGLE_INVENTORY, OnToggleClicked);
		EventManager.RemoveHandler(EVENT.INV_SKINS, OnDataChanged);
	}

	/// <summary>
	/// Toggle 4 acts as a button, not a state: it opens the filter dialog and puts the highlight
	/// back on the previous toggle, so toggleState and the selection stay as they were. Any other
	/// toggle resets the bottom buttons, becomes the state and drops the selection.
	/// </summary>
	private void OnToggleClicked()
	{
		int selectedButton = toggleButtons.GetSelectedButton();
		if (selectedButton == 4)
		{
			OnFilterClicked();
			toggleButtons.SelectButton(toggleState);
			return;
		}
		InitButtonGroup(selectedButton);
		toggleState = selectedButton;
		selectedItems.Clear();
		OnDataChanged();
	}

	/// <summary>
	/// Sets up the bottom buttons for a toggle. Toggle 3 gets a group with no labels, 0 gets the
	/// move layout and 1 the sell layout. Any other index leaves the group as it is.
	/// </summary>
	private void InitButtonGroup(int selected)
	{
		if (selected == 3)
		{
			buttonGroup.Init(this);
		}
		else if (selected == 0)
		{
			InitButtonGroupStateMove();
		}
		else if (selected == 1)
		{
			InitButtonGroupStateSell();
		}
	}

	/// <summary>
	/// Sell layout: button 0 sells for money, and button 1 converts to chips and is labelled only
	/// when gambling is unlocked. Both start red at zero because nothing is picked yet, and button
	/// 2 is select-all. An empty list gets a bare group.
	/// </summary>
	private void InitButtonGroupStateSell()
	{
		if (weapons.Count == 0)
		{
			buttonGroup.Init(this);
			return;
		}
		buttonGroup.Init(this, string.Format(LocalizationManager.GetTranslation("Button.Sell.Format"), Util.GetFormattedMoney(0.0)), (!GamesConfig.IsGamblingUnlocked()) ? string.Empty : string.Format(LocalizationManager.GetTranslation("Button.ToChips.Format"), Util.GetFormattedCoins(0)), LocalizationManager.GetTranslation("Button.SelectInv"));
		buttonGroup.SetButton(Util.COLOR_BUTTON_RED, 0);
		buttonGroup.SetButton(Util.COLOR_BUTTON_RED, 1);
	}

	private void InitButtonGroupStateMove()
	{
		if (weapons.Count == 0)
		{
			buttonGroup.Init(this);
			return;
		}
		buttonGroup.Init(this, LocalizationManager.GetTranslation("Skins.Move0itm"), string.Empty, LocalizationManager.GetTranslation("Button.SelectInv"));
		buttonGroup.SetButton(Util.COLOR_BUTTON_RED, 0);
	}

	/// <summary>
	/// Clears the selection before rebuilding, because the item indexes are about to change. The
	/// scroll is refilled last, once weapons and totalCount are final, since InitItem indexes into
	/// weapons.
	/// </summary>
	private void OnDataChanged()
	{
		scroll.ClearCells();
		scroll.contentController = this;
		if (!scroll.enabled)
		{
			scroll.enabled = true;
		}
		selectedItems.Clear();
		// With a category, items are narrowed to that category first and then to the player's
		// filter. The filtered label compares the two counts, for example 3 shown out of 12 in the
		// category.
		if (category != -1)
		{
			List<Item> weaponsByCategory = Singleton<PlayerData>.Instance.Inventory.GetWeaponsByCategory(category);
			weapons = Singleton<PlayerData>.Instance.Inventory.ApplyFilter(weaponsByCategory);
			scroll.totalCount = weapons.Count;
			// A locked category shows the rank that unlocks it in the empty text, with no market
			// button and no filter label, and the bottom buttons are left unchanged.
			if (GamesConfig.IsCategoryUnlocked(category))
			{
				textEmpty.gameObject.SetActive(weapons.Count == 0);
				if (textEmpty.gameObject.activeSelf)
				{
					textEmpty.text = LocalizationManager.GetTranslation("Category.empty");
					goMarketButton.SetActive(value: true);
					// An active show-only or rarity filter switches the label to a shown-of-total
					// count. Without a filter, an empty list gets no label and a non-empty list
					// gets the item total.
					if (Singleton<PlayerData>.Instance.Inventory.ShowOnly != 0 || Singleton<PlayerData>.Instance.Inventory.RarityFiter.Count > 0)
					{
						toggleButtons.InitFilter(string.Format(LocalizationManager.GetTranslation("Inventory.Filtered"), weapons.Count, weaponsByCategory.Count));
					}
					else
					{
						toggleButtons.InitFilter(string.Empty);
					}
				}
				else
				{
					goMarketButton.SetActive(value: false);
					if (Singleton<PlayerData>.Instance.Inventory.ShowOnly != 0 || Singleton<PlayerData>.Instance.Inventory.RarityFiter.Count > 0)
					{
						toggleButtons.InitFilter(string.Format(LocalizationManager.GetTranslation("Inventory.Filtered"), weapons.Count, weaponsByCategory.Count));
					}
					else
					{
						toggleButtons.InitFilter(string.Format(LocalizationManager.GetTranslation("Inventory.TotalItemsCat"), weapons.Count));
					}
				}
				InitButtonGroup(toggleButtons.GetSelectedButton());
			}
			else
			{
				toggleButtons.InitFilter(string.Empty);
				textEmpty.gameObject.SetActive(value: true);
				textEmpty.text = string.Format(LocalizationManager.GetTranslation("Basic.UnlockAt"), LocalizationManager.GetTranslation("Rank." + currentCategoryFeature.unlockLevel));
				goMarketButton.SetActive(value: false);
			}
		}
		else
		{
			// Whole-inventory view: the filtered label's total is the full inventory count.
			weapons = Singleton<PlayerData>.Instance.Inventory.ApplyFilter(Singleton<PlayerData>.Instance.Inventory.Weapons);
			scroll.totalCount = weapons.Count;
			textEmpty.gameObject.SetActive(weapons.Count == 0);
			if (textEmpty.gameObject.activeSelf)
			{
				textEmpty.text = LocalizationManager.GetTranslation("Inventory.Empty");
				goMarketButton.SetActive(value: true);
				if (Singleton<PlayerData>.Instance.Inventory.ShowOnly != 0 || Singleton<PlayerData>.Instance.Inventory.RarityFiter.Count > 0)
				{
					toggleButtons.InitFilter(string.Format(LocalizationManager.GetTranslation("Inventory.Filtered"), weapons.Count, Singleton<PlayerData>.Instance.Inventory.Weapons.Count));
				}
				else
				{
					toggleButtons.InitFilter(string.Empty);
				}
			}
			else
			{
				goMarketButton.SetActive(value: false);
				if (Singleton<PlayerData>.Instance.Inventory.ShowOnly != 0 || Singleton<PlayerData>.Instance.Inventory.RarityFiter.Count > 0)
				{
					toggleButtons.InitFilter(string.Format(LocalizationManager.GetTranslation("Inventory.Filtered"), weapons.Count, Singleton<PlayerData>.Instance.Inventory.Weapons.Count));
				}
				else
				{
					toggleButtons.InitFilter(string.Format(LocalizationManager.GetTranslation("Inventory.TotalItems"), weapons.Count));
				}
			}
			InitButtonGroup(toggleButtons.GetSelectedButton());
		}
		scroll.RefillCells();
	}

	public void OnFilterClicked()
	{
		BaseSceneManager<GameSceneManager>.Instance.DialogManager.ShowInventoryFilter(category);
		Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
	}

	public void OnItemClicked(bool isSelected, Item item, WeaponItemUI weaponItemUI)
	{
		Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
		OnSelectItemClicked(isSelected, item, weaponItemUI);
	}

	/// <summary>
	/// With par 0, both price buttons go back to red at zero. With any other value, the default
	/// included, they turn green and show the summed value of selectedItems, where a weapon counts
	/// its price plus its stickerPrice. For example, a weapon at 2.50 with stickers worth 0.75,
	/// plus a sticker item at 0.10, gives 3.35.
	/// </summary>
	private void SetButtonsPricesSell(int par = -1)
	{
		if (par == 0)
		{
			buttonGroup.SetButton(Util.COLOR_BUTTON_RED, 0);
			buttonGroup.SetText(string.Format(LocalizationManager.GetTranslation("Button.Sell.Format"), Util.GetFormattedMoney(0.0)), 0);
			if (GamesConfig.IsGamblingUnlocked())
			{
				buttonGroup.SetButton(Util.COLOR_BUTTON_RED, 1);
				buttonGroup.SetText(string.Format(LocalizationManager.GetTranslation("Button.ToChips.Format"), Util.GetFormattedCoins(0)), 1);
			}
			return;
		}
		double total = 0.0;
		foreach (Item selectedItem in selectedItems)
		{
			if (selectedItem is WeaponItem)
			{
				total += selectedItem.price + ((WeaponItem)selectedItem).stickerPrice;
			}
			else
			{
				total += selectedItem.price;
			}
		}
		buttonGroup.SetButton(Util.COLOR_BUTTON_GREEN, 0);
		buttonGroup.SetText(string.Format(LocalizationManager.GetTranslation("Button.Sell.Format"), Util.GetFormattedMoney(total)), 0);
		if (GamesConfig.IsGamblingUnlocked())
		{
			buttonGroup.SetButton(Util.COLOR_BUTTON_GREEN, 1);
			// Chips are money times 100, rounded to the nearest chip. For example, 3.257 gives 326.
			buttonGroup.SetText(string.Format(LocalizationManager.GetTranslation("Button.ToChips.Format"), Util.GetFormattedCoins((int)Math.Round(total * GamesConfig.CHIPS_BUY_MULTI))), 1);
		}
	}

	/// <summary>
	/// Add and remove are both guarded by Contains, so a repeated tap state leaves the selection
	/// unchanged. The bottom buttons are updated only in Sell (1) and Move (0). In Detail, a
	/// selection changes nothing else.
	/// </summary>
	private void OnSelectItemClicked(bool isSelected, Item item, WeaponItemUI weaponItemUI)
	{
		if (isSelected && !selectedItems.Contains(item))
		{
			selectedItems.Add(item);
		}
		else if (!isSelected && selectedItems.Contains(item))
		{
			selectedItems.Remove(item);
		}
		if (toggleState == 1)
		{
			if (selectedItems.Count == 0)
			{
				SetButtonsPricesSell(0);
				buttonGroup.SetText(LocalizationManager.GetTranslation("Button.SelectInv"), 2);
				return;
			}
			if (selectedItems.Count != weapons.Count)
			{
				buttonGroup.SetText(LocalizationManager.GetTranslation("Button.SelectInv"), 2);
			}
			else
			{
				buttonGroup.SetText(LocalizationManager.GetTranslation("Button.DeselectInv"), 2);
			}
			SetButtonsPricesSell();
		}
		else if (toggleState == 0)
		{
			SetMoveUIButtons();
		}
	}

	/// <summary>
	/// Button 0 is red with the zero text when nothing is picked. It turns green with the
	/// single-item text for one pick, and green with the count otherwise, for example 4 filled into
	/// the plural text. Button 2 reads Deselect once every listed item is picked.
	/// </summary>
	private void SetMoveUIButtons()
	{
		if (selectedItems.Count == 0)
		{
			buttonGroup.SetButton(Util.COLOR_BUTTON_RED, 0);
			buttonGroup.SetText(LocalizationManager.GetTranslation("Skins.Move0itm"), 0);
			buttonGroup.SetText(LocalizationManager.GetTranslation("Button.SelectInv"), 2);
		}
		else if (selectedItems.Count == 1)
		{
			buttonGroup.SetButton(Util.COLOR_BUTTON_GREEN, 0);
			buttonGroup.SetText(LocalizationManager.GetTranslation("Skins.Move1itm"), 0);
			buttonGroup.SetText(LocalizationManager.GetTranslation((weapons.Count == 1) ? "Button.DeselectInv" : "Button.SelectInv"), 2);
		}
		else
		{
			if (selectedItems.Count != weapons.Count)
			{
				buttonGroup.SetText(LocalizationManager.GetTranslation("Button.SelectInv"), 2);
			}
			else
			{
				buttonGroup.SetText(LocalizationManager.GetTranslation("Button.DeselectInv"), 2);
			}
			buttonGroup.SetButton(Util.COLOR_BUTTON_GREEN, 0);
			buttonGroup.SetText(string.Format(LocalizationManager.GetTranslation("Skins.MoveXitm"), selectedItems.Count), 0);
		}
	}

	/// <summary>
	/// Items that are not a WeaponItem are cast to StickerItem, so the list must hold only these
	/// two kinds. The cell highlight is restored from selectedItems, which keeps picks across cell
	/// reuse.
	/// </summary>
	public void InitItem(int index, WeaponItemUI weapon)
	{
		Item item = weapons[index];
		if (item is WeaponItem)
		{
			weapon.Init(Singleton<DatabaseManager>.Instance.GetWeapon(item.id), (WeaponItem)item);
			weapon.SetSelected(selectedItems.Contains(item));
		}
		else
		{
			weapon.Init(Singleton<DatabaseManager>.Instance.GetSticker(item.id), (StickerItem)item);
			weapon.SetSelected(selectedItems.Contains(item));
		}
	}

	/// <summary>
	/// Button 0 pays money and shows the amount at the pointer, and button 1 pays chips rounded
	/// from the total. The picked items are removed from the inventory in either case.
	/// </summary>
	private void OnSellClicked(int btnIdx)
	{
		double total = 0.0;
		foreach (Item selectedItem in selectedItems)
		{
			if (selectedItem is WeaponItem)
			{
				total += selectedItem.price + ((WeaponItem)selectedItem).stickerPrice;
			}
			else
			{
				total += selectedItem.price;
			}
		}
		if (btnIdx == 0)
		{
			Singleton<PlayerData>.Instance.ChangeMoney((float)total, PlayerData.MoneyTypeEarn.Other);
			Singleton<ClicksTextController>.Instance.ShowTextPointerPos(Util.GetFormattedMoney(total), ClicksTextController.COLOR_MONEY);
		}
		else if (btnIdx == 1)
		{
			Singleton<PlayerData>.Instance.ChangeCoins((int)Math.Round(total * GamesConfig.CHIPS_BUY_MULTI));
		}
		Singleton<PlayerData>.Instance.Inventory.RemoveWeapons(selectedItems);
		selectedItems.Clear();
		// OnDataChanged rebuilds the list, then the sell buttons are reset to zero by hand. An
		// empty list gets a bare group instead.
		OnDataChanged();
		if (weapons.Count == 0)
		{
			buttonGroup.Init(this);
			return;
		}
		buttonGroup.SetButton(Util.COLOR_BUTTON_RED, 0);
		buttonGroup.SetText(string.Format(LocalizationManager.GetTranslation("Button.Sell.Format"), Util.GetFormattedMoney(0.0)), 0);
		buttonGroup.SetText(LocalizationManager.GetTranslation("Button.SelectInv"), 2);
		if (GamesConfig.IsGamblingUnlocked())
		{
			buttonGroup.SetButton(Util.COLOR_BUTTON_RED, 1);
			buttonGroup.SetText(string.Format(LocalizationManager.GetTranslation("Button.ToChips.Format"), Util.GetFormattedCoins(0)), 1);
		}
	}

	/// <summary>
	/// Works as a toggle: when every listed item is picked, the selection is cleared, otherwise
	/// every missing item is added. An empty list counts as fully picked. Cells are then rebuilt,
	/// with movement stopped, so each visible cell gets its new highlight through InitItem.
	/// </summary>
	public void OnSelectAllClicked(int state)
	{
		if (selectedItems.Count == weapons.Count)
		{
			selectedItems.Clear();
			if (state == 1)
			{
				SetButtonsPricesSell(0);
			}
			else if (state == 0)
			{
				SetMoveUIButtons();
			}
		}
		else
		{
			foreach (Item weapon in weapons)
			{
				if (!selectedItems.Contains(weapon))
				{
					selectedItems.Add(weapon);
				}
			}
			if (state == 1)
			{
				SetButtonsPricesSell();
			}
			else if (state == 0)
			{
				SetMoveUIButtons();
			}
		}
		if (selectedItems.Count == weapons.Count)
		{
			buttonGroup.SetText(LocalizationManager.GetTranslation("Button.DeselectInv"), 2);
		}
		else
		{
			buttonGroup.SetText(LocalizationManager.GetTranslation("Button.SelectInv"), 2);
		}
		scroll.ClearCells();
		scroll.contentController = this;
		scroll.totalCount = weapons.Count;
		scroll.StopMovement();
		scroll.RefillCells();
	}

	/// <summary>
	/// Does nothing without a selection. The callback sets each picked item's category to the
	/// chosen one and rebuilds the list, so items moved out of the shown category drop from it. It
	/// reads selectedItems when it runs, not when the dialog opens.
	/// </summary>
	public void OnMoveClicked()
	{
		if (selectedItems.Count == 0)
		{
			return;
		}
		Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowMoveItemsDialog(category, delegate(int cat)
		{
			foreach (Item selectedItem in selectedItems)
			{
				selectedItem.category = cat;
			}
			selectedItems.Clear();
			OnDataChanged();
			if (weapons.Count == 0)
			{
				buttonGroup.Init(this);
			}
			else
			{
				buttonGroup.Init(this, LocalizationManager.GetTranslation("Skins.Move0itm"), string.Empty, string.Empty);
				buttonGroup.SetButton(Util.COLOR_BUTTON_RED, 0);
				buttonGroup.SetText(LocalizationManager.GetTranslation("Button.SelectInv"), 2);
			}
		});
	}

	public int GetToggleIndex()
	{
		return toggleState;
	}

	/// <summary>
	/// Button 2 is select-all in every state. Any other button sells in state 1 or moves in state
	/// 0, and does nothing in other states.
	/// </summary>
	public void OnGroupButtonClicked(int idx)
	{
		if (idx != 2)
		{
			if (toggleState == 1)
			{
				OnSellClicked(idx);
			}
			else if (toggleState == 0)
			{
				OnMoveClicked();
			}
		}
		else
		{
			OnSelectAllClicked(toggleState);
		}
	}
}
