/*
 * Lays out one market cell for a case and handles its buy and detail buttons. Init picks the mode:
 * a CaseOfCases item is always unlocked, shows a video icon and grants one case after a rewarded
 * ad, while other cases unlock at a player rank and cost money. SetAmount then prices the chosen
 * quantity and caches the total and affordability that OnButtonClicked uses, so it must run after
 * Init and before a purchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class MarketItemUI : MonoBehaviour {

	[SerializeField] private Image imgIcon;
	[SerializeField] private TmProFontSetter title;
	[SerializeField] private TmProFontSetter desc;
	[SerializeField] private TmProFontSetter buy;
	[SerializeField] private TmProFontSetter buyPrice;
	[SerializeField] private Image imgLock;
	[SerializeField] private Image imgButton;
	[SerializeField] private Image imgBG;

	private bool isUnlocked;
	private bool hasMoney;

	private float basePrice;
	private float totalPrice;

	private int count;
	private CaseTemplate caseTemp;
	/// <summary>
	/// Raw int compared with (int)CaseType.Souvenir; it selects the souvenir variant apart from
	/// caseTemp.caseType.
	/// </summary>
	private int type;

	/// <summary>
	/// Locked and video cells lift the title by 23 to leave room for the description line; unlocked
	/// cells put it at 0.
	/// </summary>
	private static Vector2 titlePosLocked = new Vector2(61f, 23f);
	private static Vector2 titlePosUnlocked = new Vector2(61f, 0f);

	public void Init(CaseTemplate caseTemplate, int type) {
		this.type = type;
		this.caseTemp = caseTemplate;

		// CaseOfCases skips pricing entirely, and the lock image is reused as a yellow video icon.
		if (caseTemplate.caseType == CaseType.CaseOfCases) {
			isUnlocked = true;

			title.text = caseTemp.names[Util.currLangIdx];
			imgIcon.sprite = Singleton<DatabaseManager>.Instance.GetCaseSprite(caseTemp.image);
			imgIcon.SetNativeSize();

			buy.gameObject.SetActive(false);
			buyPrice.gameObject.SetActive(false);

			imgLock.enabled = true;
			imgLock.color = Color.yellow;
			imgLock.sprite = Singleton<ResourcesManager>.Instance.GetVideoSprite();
			imgLock.SetNativeSize();
			imgBG.sprite = Singleton<ResourcesManager>.Instance.GetMarketItemBgSprite(1);
			imgButton.sprite = Singleton<ResourcesManager>.Instance.GetMarketSprite(4);
			title.rectTransform.anchoredPosition = titlePosLocked;
			desc.gameObject.SetActive(true);
			desc.text = I2.Loc.LocalizationManager.GetTranslation("Market.FreeCase");
		} else {
			// Unlocked once the rank value reaches unlLevel; otherwise the price labels hide and
			// the lock sprite shows.
			isUnlocked = Singleton<PlayerData>.Instance.Rank.Value >= caseTemp.unlLevel;
			imgBG.sprite = Singleton<ResourcesManager>.Instance.GetMarketItemBgSprite(0);
			title.text = caseTemp.names[Util.currLangIdx];
			// Souvenir uses the "_s" sprite variant and the second price entry.
			if (type == (int)CaseType.Souvenir) {
				imgIcon.sprite = Singleton<DatabaseManager>.Instance.GetCaseSprite(caseTemp.image + "_s");
			} else {
				imgIcon.sprite = Singleton<DatabaseManager>.Instance.GetCaseSprite(caseTemp.image);
			}
			imgIcon.SetNativeSize();

			buy.gameObject.SetActive(isUnlocked);
			buyPrice.gameObject.SetActive(isUnlocked);

			imgLock.enabled = !isUnlocked;
			if (imgLock.enabled) {
				imgLock.color = Color.white;
				imgLock.sprite = Singleton<ResourcesManager>.Instance.GetLockSprite();
				imgLock.SetNativeSize();
			}

			if (type == (int)CaseType.Souvenir && caseTemp.caseType != CaseType.CaseOfCases) {
				basePrice = caseTemp.price[1];
			} else {
				basePrice = caseTemp.price[0];
			}

			if (!isUnlocked) {
				imgButton.sprite = Singleton<ResourcesManager>.Instance.GetMarketSprite(1);
				title.rectTransform.anchoredPosition = titlePosLocked;
				desc.gameObject.SetActive(true);
				// Fills the UnlockAt translation with the localized rank name, looked up as
				// "Rank." plus the level number.
				desc.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Basic.UnlockAt"), I2.Loc.LocalizationManager.GetTranslation("Rank." + caseTemplate.unlLevel));
			} else {
				title.rectTransform.anchoredPosition = titlePosUnlocked;
				desc.gameObject.SetActive(false);

			}
		}
	}

	public void SetAmount(int count) {
		// CaseOfCases has no price, so the amount is ignored and count, totalPrice and hasMoney
		// are left unchanged.
		if (caseTemp.caseType == CaseType.CaseOfCases) {
			return;
		}
		this.count = count;
		// E.g. basePrice 2.5 and count 10 give totalPrice 25, compared with current money to pick
		// the green or grey button.
		totalPrice = basePrice * count;
		// A locked regular case skips this, and OnButtonClicked also requires isUnlocked, so it
		// always gets the negative sound.
		if (isUnlocked) {
			buyPrice.text = Util.GetFormattedMoney(totalPrice);
			hasMoney = Singleton<PlayerData>.Instance.MoneyValue >= totalPrice;
			if (hasMoney) {
				imgButton.sprite = Singleton<ResourcesManager>.Instance.GetMarketSprite(0);
				buyPrice.color = Util.COLOR_BUTTON_GREEN;
				buy.color = Util.COLOR_BUTTON_GREEN;
			} else {
				imgButton.sprite = Singleton<ResourcesManager>.Instance.GetMarketSprite(2);
				buyPrice.color = Util.COLOR_TEXT_GREY;
				buy.color = Util.COLOR_TEXT_GREY;
			}
		}
	}

	public void SetPosition(int col, int row) {
		// Grid of 475 by 125 units growing downward: column 1, row 2 sits at (475, -250).
		GetComponent<RectTransform>().anchoredPosition = new Vector2(col * 475, row * -125);
	}

	public void OnButtonClicked() {
		// Special pattern cases are checked first and only open the Shop screen, whether locked or
		// not.
		if (caseTemp is SpecialPatternCaseTemplate) {
			Singleton<SceneManager>.Instance.GetActiveSceneScreenManager().ChangeScreen(ScreenManager.ScreenType.Shop);
		} else if (caseTemp.caseType == CaseType.CaseOfCases) {
			// The case is granted only inside the ad completion callback.
			Singleton<AdsManager>.Instance.ShowRewardedAd(Analytics.VIDEO_LOCATION.RandomCase, () => {
				Singleton<SceneManager>.Instance.Analytics.LogVideoCompleted(Analytics.VIDEO_LOCATION.RandomCase);
				Singleton<PlayerData>.Instance.Inventory.ChangeCaseCount(caseTemp.id, 1, true, true);
			});
		} else if (isUnlocked && hasMoney) {
			// Charges the total cached by the last SetAmount call rather than recomputing it.
			Singleton<PlayerData>.Instance.ChangeMoney(-totalPrice, PlayerData.MoneyTypeEarn.Other);
			Singleton<ClicksTextController>.Instance.ShowTextPointerPos(Util.GetFormattedMoney(totalPrice), ClicksTextController.COLOR_MONEY_NEG, false, 0);
			if (type == (int)CaseType.Souvenir) {
				// Souvenir purchases pass a negated case id to tell that variant apart in the
				// inventory.
				Singleton<PlayerData>.Instance.Inventory.ChangeCaseCount(-caseTemp.id, count, false, true);
			} else {
				Singleton<PlayerData>.Instance.Inventory.ChangeCaseCount(caseTemp.id, count, false, true);
			}
			EventManager.Broadcast(EVENT.MARKET_BUY);
			Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
		} else {
			Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuNegative);
		}
	}

	public void OnDetailClicked() {
		Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
		if (caseTemp.caseType == CaseType.CaseOfCases) {
			BaseSceneManager<GameSceneManager>.Instance.DialogManager.ShowCaseDetail(caseTemp, false, false);
		} else {
			// Regular cases pass whether this cell is the souvenir variant; CaseOfCases always
			// passes false.
			BaseSceneManager<GameSceneManager>.Instance.DialogManager.ShowCaseDetail(caseTemp, false, type == (int)CaseType.Souvenir);
		}
	}

}
