/*
 * Fills one list cell for either a weapon or a sticker and routes clicks to the owning
 * IWeaponContainer. The two Init overloads set the same rarity backgrounds, price, name and icon
 * from different templates. The container comes from SetCalllerObj or ScrollCellController and
 * must be set before clicks, since OnClicked reads its toggle index to choose between detail,
 * selection and casino purchase.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WeaponItemUI : MonoBehaviour {

	[SerializeField] private Image imgBg;
	[SerializeField] private Image imgBgBot;
	[SerializeField] private Image imgIcon;
	[SerializeField] private TmProFontSetter textWear;
	[SerializeField] private Image iconSpecial;
	[SerializeField] private TmProFontSetter weaponName;
	[SerializeField] private Image imgCheck;
	[SerializeField] private TmProFontSetter textPrice;
	[SerializeField] private Image[] imgStickers;

	/// <summary>
	/// Holds a WeaponItem or a StickerItem depending on which Init ran; null for a weapon cell
	/// built from a template only.
	/// </summary>
	private Item weapon;
	private bool isSelected;
	private IWeaponContainer parentObject;
	private int indexHelper;

	[HideInInspector]
	public WeaponTemplate weaponTemplate;

	public int Index {
		get { return indexHelper; }
	}

	public void Init(WeaponTemplate template, WeaponItem weapon) {
		weaponTemplate = template;
		this.weapon = weapon;

		SetSelected(false);
		imgBg.sprite = Singleton<ResourcesManager>.Instance.GetRaritySprite(template.rarity);
		imgBgBot.sprite = Singleton<ResourcesManager>.Instance.GetRaritySpriteBottom(template.rarity);
		if (weapon != null) {
			// Sticker value is added only when positive, e.g. price 100 plus stickers 20 shows
			// 120.
			if (weapon.stickerPrice > 0) {
				textPrice.text = Util.GetFormattedMoney(weapon.price + weapon.stickerPrice);
			} else {
				textPrice.text = Util.GetFormattedMoney(weapon.price);
			}
			if (weapon.stickers == null) {
				for (int i = 0; i < imgStickers.Length; i++) {
					imgStickers[i].enabled = false;
				}
			} else {
				// Enables one image per applied sticker and disables the rest, which expects
				// stickers.Length to be no larger than imgStickers.Length.
				for (int i = 0; i < weapon.stickers.Length; i++) {
					imgStickers[i].enabled = true;
					imgStickers[i].sprite = Singleton<DatabaseManager>.Instance.GetStickerSprite(Singleton<DatabaseManager>.Instance.GetSticker(weapon.stickers[i]).image);
				}
				for (int i = weapon.stickers.Length; i < imgStickers.Length; i++) {
					imgStickers[i].enabled = false;
				}
			}
		} else {
			for (int i = 0; i < imgStickers.Length; i++) {
				imgStickers[i].enabled = false;
			}
		}

		if (weapon != null) {
			// When both wear bounds are negative the wear label is hidden; otherwise it shows the
			// short wear text for floatVal.
			if (template.minWear < 0 && template.maxWear < 0) {
				textWear.gameObject.SetActive(false);
			} else {
				textWear.gameObject.SetActive(true);
				textWear.text = Util.GetWeaponWearShort(weapon.floatVal);
			}
		} else {
			textWear.gameObject.SetActive(false);
		}

		Util.SetWeaponImage(weapon, template, imgIcon);
		Util.SetWeaponNameAndIcon(weapon, template, weaponName.TextMeshPro, iconSpecial);
	}

	public void SetIndex(int idx) {
		indexHelper = idx;
	}

	public void Init(StickerTemplate template, StickerItem weapon) {
		this.weapon = weapon;
		for (int i = 0; i < imgStickers.Length; i++) {
			imgStickers[i].enabled = false;
		}
		imgBg.sprite = Singleton<ResourcesManager>.Instance.GetRaritySprite(template.rarity);
		imgBgBot.sprite = Singleton<ResourcesManager>.Instance.GetRaritySpriteBottom(template.rarity);
		textPrice.text = Util.GetFormattedMoney(weapon.price);
		weaponName.text = "Sticker\n" + template.names[Util.currLangIdx];
		// Clearing wear text, the special icon and selection leaves nothing from an earlier weapon
		// Init visible.
		textWear.text = string.Empty;
		imgIcon.sprite = Singleton<DatabaseManager>.Instance.GetStickerSprite(template.image);
		imgIcon.SetNativeSize();
		iconSpecial.enabled = false;
		SetSelected(false);
	}

	private void ScrollCellIndex(int idx) {
		// Asks the container to fill this cell for the given index, so parentObject must already
		// be set.
		parentObject.InitItem(idx, this);
	}

	private void ScrollCellController(UnityEngine.Object value) {
		// A value that is not an IWeaponContainer throws InvalidCastException here.
		parentObject = (IWeaponContainer)value;
	}

	public void SetChipsValue(int minPrice, int maxPrice) {
		textPrice.text = Util.GetFormattedCoins(minPrice) + " - " + Util.GetFormattedCoins(maxPrice);
	}

	public void SetSelected(bool isSelect) {
		isSelected = isSelect;
		imgCheck.enabled = isSelected;
	}

	public bool IsSelected {
		get { return isSelected; }
	}

	public void SetCalllerObj(IWeaponContainer parentObj) {
		this.parentObject = parentObj;
	}

	public void OnButtonClicked() {
	}

	public void OnClicked() {
		// Toggle 3 opens details, 0 to 2 toggle selection, 4 buys for the casino; any other value
		// does nothing.
		if (parentObject.GetToggleIndex() == 3) {
			OnDetail();
		} else if (parentObject.GetToggleIndex() == 0 || parentObject.GetToggleIndex() == 1 || parentObject.GetToggleIndex() == 2) {
			OnSelect();
		} else if (parentObject.GetToggleIndex() == 4) {
			OnCasinoBuy();
		}
	}

	public void OnCasinoBuy() {
		if (parentObject != null) {
			parentObject.OnItemClicked(true, weapon, this);
		}
	}

	public void OnDetail() {
		Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowWeaponDetail(weapon);
	}

	private void OnSelect() {
		// Selection flips first, so the container receives the new state together with the item
		// and this cell.
		SetSelected(!isSelected);
		if (parentObject != null) {
			if (isSelected) {
				parentObject.OnItemClicked(true, weapon, this);
			} else {
				parentObject.OnItemClicked(false, weapon, this);
			}
		}
	}
}
