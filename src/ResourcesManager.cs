/*
 * A scene-level singleton that hands out sprites assigned in the Inspector, picked by index,
 * rarity or flag. Index arguments are not range-checked, so an index past an array's end throws.
 * Several getters return null, which callers must handle.
 */
using System;
using ProjectUtils;
using UnityEngine;
using UnityEngine.UI;

public class ResourcesManager : Singleton<ResourcesManager> {

#pragma warning disable 0649
	[SerializeField] private Sprite[] sprBigButtons;
	[SerializeField] private Sprite[] sprMarketBG;
	[SerializeField] private Sprite[] sprWeaponRarity;
	[SerializeField] private Sprite[] sprWeaponRarityBot;
	[SerializeField] private Sprite sprLock;
	[SerializeField] private Sprite sprStatrak;
	[SerializeField] private Sprite[] sprUpgrades;
	[SerializeField] private Sprite[] sprQuestFeature;
	[SerializeField] private Sprite[] sprGamblingIcons;
	[SerializeField] private Sprite[] sprSettingsIcons;
	[SerializeField] private Sprite[] sprMenuButtonsStandard;
	[SerializeField] private Sprite[] sprMenuButtonsSelected;
	[SerializeField] private Sprite[] sprBaseButtons;
	[SerializeField] private Sprite[] sprCasinoButtonBg;
	[SerializeField] private Sprite[] sprCasinoImagesNormal;
	[SerializeField] private Sprite[] sprCasinoImagesSelected;
	[SerializeField] private Sprite sprVideoBtn;
	[SerializeField] private Sprite[] sprQuestBgEffects;
	[SerializeField] private Sprite[] sprCardsBigBg;
	[SerializeField] private Sprite[] sprCountCaseOpen;
	[SerializeField] private Sprite[] sprToggleButton;
	[SerializeField] private Sprite[] sprItemHighlights;
	[SerializeField] private Sprite[] sprRoutetteBtns;
	[SerializeField] private Sprite[] sprRoulettePopup;
	[SerializeField] private Sprite[] sprDailyGifts;
	[Header("Avatars")]
	[SerializeField] private Sprite[] sprHeads;
	[SerializeField] private Sprite[] sprLips;
	[SerializeField] private Sprite[] sprGlasses;
	[SerializeField] private Sprite[] sprHairs;
	[SerializeField] private Sprite[] sprTorso;
	[SerializeField] private Sprite[] sprShopItems;
	[SerializeField] private Sprite sprMoneyCoinBig;
#pragma warning restore 0649

	/// <summary>
	/// Returning false tells the singleton base that this object need not survive scene loads.
	/// </summary>
	protected override bool IsDontDestroyOnLoad {
		get {
			return false;
		}
	}

	public Sprite GetMoneyCoinSprite() {
		return sprMoneyCoinBig;	
	}

	/// <summary>
	/// Green when enabled, red when not.
	/// </summary>
	public Color GetBaseButtonColor(bool enabled) {
		return enabled ? Util.COLOR_BUTTON_GREEN : Util.COLOR_BUTTON_RED;
	}

	public Sprite GetMarketItemBgSprite(int idx) {
		return sprMarketBG[idx];
	}

	public Sprite GetUpgradeSprite(int idx) {
		return sprUpgrades[idx];
	}

	public Sprite GetStatrakSpr() {
		return sprStatrak;
	}

	public Sprite GetShopItemImg(int idx) {
		return sprShopItems[idx];
	}

	public Sprite GetSettingsIcon(bool enabled) {
		return sprSettingsIcons[enabled ? 0 : 1];
	}

	public Sprite GetGamblingSpr(int index) {
		return sprGamblingIcons[index];
	}

	public Sprite GetInventorySprite(int index) {
		return null;
	}

	/// <summary>
	/// Unlocked with money gives sprite 3, unlocked without money gives 2, and locked gives 1
	/// whatever the money.
	/// </summary>
	public Sprite GetUpgradeBtnSprite(bool unlocked, bool hasMoney) {
		if (unlocked && hasMoney)
			return sprBigButtons[3];

		if (unlocked && !hasMoney)
			return sprBigButtons[2];
		
		return sprBigButtons[1];
	}

	public Sprite GetMarketSprite(int index) {
		return sprBigButtons[index];
	}

	/// <summary>
	/// Uses the same array as GetToggleButton but the other way round: true gives entry 0 here and
	/// entry 1 there.
	/// </summary>
	public Sprite GetControlsSprite(bool active) {
		return active ? sprToggleButton[0] : sprToggleButton[1];
	}

	/// <summary>
	/// Rarities 7 and 8 share sprite 6, so the array needs entries 0 to 6, e.g. rarity 8 gives
	/// entry 6.
	/// </summary>
	public Sprite GetRaritySprite(int rarity) {
		if (rarity == 8 || rarity == 7)
			return sprWeaponRarity[6];

		return sprWeaponRarity[rarity];
	}

	/// <summary>
	/// Same folding of rarities 7 and 8 onto entry 6 as GetRaritySprite.
	/// </summary>
	public Sprite GetRaritySpriteBottom(int rarity) {
		if (rarity == 8 || rarity == 7)
			return sprWeaponRarityBot[6];

		return sprWeaponRarityBot[rarity];
	}

	public Sprite GetLockSprite() {
		return sprLock;
	}

	public Sprite GetQuestFeatureIcon(int idx) {
		return sprQuestFeature[idx];
	}

	/// <summary>
	/// Every branch returns null, whatever the type or game.
	/// </summary>
	public Sprite GetWheelRewardSprite(LuckyWheel.Type type, GamesItem.Type gameId = GamesItem.Type.Clicker) {
		switch (type) {
		case LuckyWheel.Type.Money:
			return null;
		case LuckyWheel.Type.XPBoost:
			return null;
		case LuckyWheel.Type.GameBoost:
			switch(gameId) {
			case GamesItem.Type.Clicker:
				return null;
			case GamesItem.Type.Flappy:
				return null;
			default:
				return null;
			}
		}

		return null;
	}

	/// <summary>
	/// Indices 0 to 4 go through getters that return null. Indices 5 to 7 give selected menu
	/// sprites 14 to 16, 8 and 9 give quest icons, 10 repeats sprite 15 like index 6, and any other
	/// index gives null.
	/// </summary>
	public Sprite GetFeatureSprite(int index) {
		switch (index) {
		case 0:
			return GetWheelRewardSprite(LuckyWheel.Type.GameBoost, GamesItem.Type.Clicker);
		case 1:
			return GetWheelRewardSprite(LuckyWheel.Type.GameBoost, GamesItem.Type.Flappy);
		case 2:
			return GetWheelRewardSprite(LuckyWheel.Type.GameBoost, GamesItem.Type.Defuse);
		case 3:
			return GetInventorySprite(1);
		case 4:
			return GetInventorySprite(2);
		case 5:
			return sprMenuButtonsSelected[14];
		case 6:
			return sprMenuButtonsSelected[15];
		case 7:
			return sprMenuButtonsSelected[16];
		case 8:
			return GetQuestFeatureIcon(0);
		case 9:
			return GetQuestFeatureIcon(1);
		case 10:
			return sprMenuButtonsSelected[15];
		}

		return null;
	}

	/// <summary>
	/// Indexed by the enum's integer value, so both arrays must follow the ScreenType order.
	/// </summary>
	public Sprite GetMenuButtonSprite(bool selected, ScreenManager.ScreenType type) {
		if (selected) {
			return sprMenuButtonsSelected[(int)type];
		} else {
			return sprMenuButtonsStandard[(int)type];
		}
	}

	public Sprite GetBaseButtonSprite(bool enabled) {
		return sprBaseButtons[enabled ? 0 : 1];
	}

	public Sprite GetBaseButtonGreen() {
		return sprBaseButtons[0];
	}

	public Sprite GetBaseButtonRed() {
		return sprBaseButtons[1];
	}

	public Sprite GetBaseButtonBlue() {
		return sprBaseButtons[2];
	}

	/// <summary>
	/// Returns a new two-element array: the background for the selected state first, then the icon
	/// at idx.
	/// </summary>
	public Sprite[] GetCasinoButtonSprites(int idx, bool selected) {
		Sprite[] spr = new Sprite[2];

		spr[0] = sprCasinoButtonBg[selected ? 1 : 0];

		if (selected) {
			spr[1] = sprCasinoImagesSelected[idx];
		} else {
			spr[1] = sprCasinoImagesNormal[idx];
		}

		return spr;
	}

	public Sprite GetVideoSprite() {
		return sprVideoBtn;
	}

	public Sprite GetQuestBgSpriteEffect(int idx) {
		return sprQuestBgEffects[idx];
	}

	/// <summary>
	/// Same folding of rarities 7 and 8 onto entry 6 as the rarity sprites.
	/// </summary>
	public Sprite GetCardBigBg(int rarity) {
		if (rarity == 8 || rarity == 7)
			return sprCardsBigBg[6];

		return sprCardsBigBg[rarity];
	}

	public Sprite GetCaseOpenCountSpr(bool enabled) {
		return sprCountCaseOpen[enabled ? 1 : 0];
	}

	public Sprite GetToggleButton(bool selected) {
		return selected ? sprToggleButton[1] : sprToggleButton[0];
	}

	public Sprite GetItemHighlightSprite(int idx) {
		return sprItemHighlights[idx];
	}

	public Sprite GetRouletteSprite(int idx) {
		return sprRoutetteBtns[idx];
	}

	public Sprite GetRoulettePopup(bool win) {
		return sprRoulettePopup[win ? 0 : 1];
	}

	public Sprite GetDailyGiftSprite(int idx) {
		return sprDailyGifts[idx];
	}

	public Sprite GetAvatarHead(bool female) {
		return sprHeads[female ? 1 : 0];
	}

	/// <summary>
	/// Random.Range on ints excludes its upper bound, so females get hair 3 to 5 and males 0 to 2,
	/// and the array needs six entries.
	/// </summary>
	public Sprite GetAvatarHairRandom(bool female) {
		return sprHairs[female ? UnityEngine.Random.Range(3, 6) : UnityEngine.Random.Range(0, 3)];
	}

	public Sprite GetAvatarLipsRandom(bool female) {
		return sprLips[female ? UnityEngine.Random.Range(3, 6) : UnityEngine.Random.Range(0, 3)];
	}

	/// <summary>
	/// Females get torso 2 or 3 and males 0 or 1.
	/// </summary>
	public Sprite GetAvatarTorsoRandom(bool female) {
		return sprTorso[female ? UnityEngine.Random.Range(2, 4) : UnityEngine.Random.Range(0, 2)];
	}

	/// <summary>
	/// Glasses are drawn from the whole array regardless of gender.
	/// </summary>
	public Sprite GetAvatarGlassesRandom() {
		return sprGlasses[UnityEngine.Random.Range(0, sprGlasses.Length)];
	}

	/// <summary>
	/// Direct lookups for a known index, without the gender ranges of the random getters.
	/// </summary>
	public Sprite GetAvatarHair(int idx) {
		return sprHairs[idx];
	}

	public Sprite GetAvatarLips(int idx) {
		return sprLips[idx];
	}

	public Sprite GetAvatarTorso(int idx) {
		return sprTorso[idx];
	}

	public Sprite GetAvatarGlasses(int idx) {
		return sprGlasses[idx];
	}
}
