/*
 * Presents one weapon offer: a title with type and skin name, the icon, a background chosen by
 * rarity, and one BuyWeaponDialogItem per entry in items. It subscribes to coin changes so the
 * items refresh their state, and closing removes that handler and kills tweens with id 0 before
 * hiding.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BuyWeaponDialog : Dialog {

	[SerializeField] private Image imgIcon;
	[SerializeField] private TmProFontSetter textTitle;
	[SerializeField] private Image imgBg;
	[SerializeField] private BuyWeaponDialogItem[] items;

	private WeaponItemUI offerTile;

	public void Init(WeaponItemUI offerTile) {
		this.offerTile = offerTile;

		// The helper is called explicitly, since calling ToString on the enum value would use the
		// enum's own method.
		textTitle.text = ItemTypeString.ToString((ItemType)offerTile.weaponTemplate.weaponType) + " |\n" + offerTile.weaponTemplate.skinNames[Util.currLangIdx];
		imgIcon.sprite = Singleton<DatabaseManager>.Instance.GetWeaponSprite(offerTile.weaponTemplate.image);
		imgBg.sprite = Singleton<ResourcesManager>.Instance.GetCardBigBg(offerTile.weaponTemplate.rarity);

		EventManager.AddHandler (EVENT.COINS, InitItems);

		InitItems();
	}

	void InitItems() {
		for (int i = 0; i < items.Length; ++i) {
			// Item i receives price i, so prices needs at least as many entries as items.
			items [i].Init (i, offerTile.weaponTemplate.prices [i], offerTile, this);
		}
	}

	protected override void OnBackPressedInternal() {
		DOTween.Kill (0);

		EventManager.RemoveHandler (EVENT.COINS, InitItems);

		Hide ();
	}

	public void OnClosePressed() {
		OnBackPressedInternal ();
		Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
	}
}
