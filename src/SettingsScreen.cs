/*
 * Drives the settings screen. A side menu chooses which panel is visible: 0 is general settings, 2
 * cloud save, 4 promo code and 5 languages. Entries 1 and 3 run a one-off action and leave the
 * panel as it is. currIdx is the shared state: Init and OnSideMenuBtnClicked both switch the panel
 * objects from it and then call InitScreen to fill the active panel. The toggle handlers flip
 * PlayerData values and refresh the matching indicator image, and the other handlers open external
 * pages or store flags in prefs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using UnityEngine.Purchasing;
using CodeStage.AntiCheat.ObscuredTypes;

public class SettingsScreen : BaseScreen
{
    [SerializeField]
    private SideMenuText sideMenu;
    [SerializeField]
    private GameObject goSettins;
    [SerializeField]
    private CloudSaveUI goCloudSave;
    [SerializeField]
    private GameSettings settings;
	[SerializeField]
	private PromoCodeUI promoCode;
    [SerializeField]
    private Image imgSounds;
    [SerializeField]
    private Image imgPowerSaver;
    [SerializeField]
    private Image imgNotifications;
    [SerializeField]
    private TmProFontSetter textCredits;
    [SerializeField]
    private Image imgButtonLogin;
    [SerializeField]
    private TmProFontSetter textUserID;
    [SerializeField]
    private GameObject goRestorePurchases;
    [SerializeField]
    private GameObject goBtnNotifications;
    [SerializeField]
    private GameObject goScrLanguages;
    [SerializeField]
    private GameObject goBtnGPGS;
    [SerializeField]
    private TmProFontSetter textBtnGPGS;
    [SerializeField]
    private TmProFontSetter textBtnAds;
    [SerializeField]
    private LanguageButton langButtonPrefab;
    List<LanguageButton> langButtons = new List<LanguageButton>();
    private LanguageButton selectedLangButton;
    public LanguageButton SelectedLangButton { get { return selectedLangButton; } }

    /// <summary>
    /// Index of the side-menu entry whose panel is showing. It starts at 0, so the first Init shows
    /// the general settings panel. It only ever holds 0, 2, 4 or 5, because entries 1 and 3 return
    /// before it is assigned.
    /// </summary>
    private int currIdx = 0;
    protected override string SetTitle()
    {
        return "Game Settings";
    }

    protected override void Init()
    {
        // Each panel object is enabled only when its index matches currIdx, so at most one of the
        // four panels is active before InitScreen fills it.
        sideMenu.Init(currIdx, -20, 0);
        goSettins.SetActive(currIdx == 0);
		promoCode.gameObject.SetActive(currIdx == 4);
        goCloudSave.gameObject.SetActive(currIdx == 2);
        goScrLanguages.gameObject.SetActive(currIdx == 5);
        InitScreen();
    }
    private void InitScreen()
    {
        if (currIdx == 0) //settings screen
        {
            // The flags are read again each time this panel opens, so the indicator images match
            // values changed elsewhere.
            imgSounds.enabled = Singleton<PlayerData>.Instance.Sound.Value;
            imgPowerSaver.enabled = Singleton<PlayerData>.Instance.PowerSaver.Value;
            imgNotifications.enabled = Singleton<PlayerData>.Instance.Notifications.Value;
            textCredits.text = "Case Chase - Simulator for CS:GO" + "\n" + settings.developerName + "\n" + "v" + settings.versionName;
            textUserID.text = Singleton<FirebaseController>.Instance.GetFirebaseUserID();
            // On this panel the restore-purchases button is always hidden, while the notification
            // and GPGS buttons are always shown.
            goRestorePurchases.SetActive(false);
            goBtnNotifications.SetActive(true);
            goBtnGPGS.SetActive(true);

            // The label names the action the button will take, so a logged-in user sees the logout
            // text.
            if (Singleton<SceneManager>.Instance.GameServices.IsLoggedIn)
            {
                textBtnGPGS.text = LocalizationManager.GetTranslation("GPGS.Logout");
            }
            else
            {
                textBtnGPGS.text = LocalizationManager.GetTranslation("GPGS.Login");
            }

			// The same KEY_CONSENT key is flipped by OnAppodealAdsPressed. Both places must use
			// the same key and default for the label to match the stored value.
			bool consent = ObscuredPrefs.GetBool(AdsManager.KEY_CONSENT, false);
			if (consent)
			{
				textBtnAds.text = LocalizationManager.GetTranslation("Settings.AdsOut");
			}
			else
			{
				textBtnAds.text = LocalizationManager.GetTranslation("Settings.AdsIn");
			}
        }
        else if (currIdx == 2) //cloud save
        {
            // The cloud save, promo and language panels each run their own setup on every visit,
            // not only the first.
            goCloudSave.Init();
        }

		else if (currIdx == 4) //promo
		{
			promoCode.Init();
		}

        else if (currIdx == 5) //languages
        {
            InitLanguagesScreen();
        }
    }

    public void OnSideMenuBtnClicked(int index)
    {
        // While a cloud save operation is running, menu clicks are ignored so its panel can't be
        // hidden mid-operation. OnBackPressed uses the same guard.
        if (goCloudSave.isWorking)
            return;
        // Clicking the entry that is already active does nothing, so the visible panel is not
        // rebuilt.
        if (index == sideMenu.ActiveIdx)
            return;

        // Entries 1 and 3 open the profile dialog or the rate page and return before currIdx
        // changes. The previous panel stays visible and the side menu keeps its highlight.
        if (index == 1)//profile screen
        {
            BaseSceneManager<GameSceneManager>.Instance.DialogManager.ShowProfileDialog(ProfileDialog.ProfileState.EditProfile);
            return;
        }
        if (index == 3)
        {
            OnRatePressed();
            return;
        }
        // Highlight the entry, record it, then switch panels. InitScreen must run after currIdx is
        // updated, because it branches on that value.
        sideMenu.OnButtonClick(index);
        currIdx = index;
        goSettins.SetActive(currIdx == 0);
		promoCode.gameObject.SetActive(currIdx == 4);
        goCloudSave.gameObject.SetActive(currIdx == 2);
        goScrLanguages.SetActive(currIdx == 5);
        InitScreen();

    }

    public override bool OnBackPressed()
    {
        // Returns false while a cloud save operation is running, which keeps the screen open.
        // Otherwise it returns true.
        if (goCloudSave.isWorking)
            return false;
        return true;
    }

    public void SetSelectedLangButton(LanguageButton btn)
    {
        // Clears the highlight on the previously selected button and records btn as the new
        // selection. It does not highlight btn itself.
        selectedLangButton.SetSelected(false);
        selectedLangButton = btn;
    }

    private void InitLanguagesScreen()
    {
        List<string> langList = LocalizationManager.GetAllLanguages();
        // The stored language value is a code, so it is converted to a language name before it is
        // compared with each button's Language.
        string langLocale = LocalizationManager.GetLanguageFromCode(Singleton<PlayerData>.Instance.Language.Value);

        // On the first visit the list is empty, so one button is created per language and the
        // button matching the saved language is highlighted. When the counts match, the existing
        // buttons are reused and only the highlight is recomputed.
        if (langButtons.Count != langList.Count)
        {
            for (int i = 0; i < langList.Count; i++)
            {
                LanguageButton button = Instantiate(langButtonPrefab, goScrLanguages.transform, false);
                langButtons.Add(button);
                button.Init(langList[i], false, this);
                if (langLocale == button.Language)
                {
                    button.SetSelected(true);
                    selectedLangButton = button;
                }
            }
        }
        else
        {
            for (int i = 0; i < langButtons.Count; i++)
            {
                if (langLocale == langButtons[i].Language)
                {
                    langButtons[i].SetSelected(true);
                    selectedLangButton = langButtons[i];
                }
                else
                {
                    langButtons[i].SetSelected(false);
                }
            }
        }
    }

    public void OnLanguageClicked(string lang)
    {
        if (lang == Singleton<PlayerData>.Instance.Language.Value)
            return;
    }

    public void OnRatePressed()
    {
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        // Logs the rate action together with the player's current rank, then opens the rate URL.
        Singleton<SceneManager>.Instance.Analytics.LogRate("settings", Singleton<PlayerData>.Instance.Rank.Value);
        Util.OpenRateURL();
        // Stores a rated flag under KEY_RATE in plain PlayerPrefs, not ObscuredPrefs.
        PlayerPrefs.SetInt(DialogManager.KEY_RATE, 1);
    }

    public void OnChangeLogClicked()
    {
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        Application.OpenURL("https://changelog.example/");
    }

    public void OnSoundsPressed()
    {
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        // Toggle flips the stored value, and the image is then read back from it, so the indicator
        // shows the saved state.
        Singleton<PlayerData>.Instance.Sound.Toggle();
        imgSounds.enabled = Singleton<PlayerData>.Instance.Sound.Value;
    }

    public void OnGPGSPressed()
    {
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);

        // Logout relabels the button at once. Login is asynchronous, so the label changes only in
        // the callback and only on success; a failed login leaves the Login text in place.
        if (Singleton<SceneManager>.Instance.GameServices.IsLoggedIn) {
            Singleton<SceneManager>.Instance.GameServices.Logout();
            textBtnGPGS.text = LocalizationManager.GetTranslation("GPGS.Login");
        }
        else
        {
            Singleton<SceneManager>.Instance.GameServices.Login((bool succ) =>
            {
                if (succ)
                {
                    // After a successful login, the player's Xp is reported as the leaderboard
                    // score.
                    Singleton<SceneManager>.Instance.GameServices.ReportScoreToLedearboard(Singleton<PlayerData>.Instance.Xp.Value, "YOUR_LEADERBOARD_ID");
                    textBtnGPGS.text = LocalizationManager.GetTranslation("GPGS.Logout");
                }
            });
        }
    }

    public void OnPowersaverPressed()
    {
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        Singleton<PlayerData>.Instance.PowerSaver.Toggle();
        imgPowerSaver.enabled = Singleton<PlayerData>.Instance.PowerSaver.Value;
        // Power saver halves the target frame rate: 30 fps when it is on, 60 fps when it is off.
        if (Singleton<PlayerData>.Instance.PowerSaver.Value)
        {
            Application.targetFrameRate = 30;
        }
        else
        {
            Application.targetFrameRate = 60;
        }
    }

    public void OnRestorePurchasesClicked()
    {
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        Singleton<SceneManager>.Instance.IAP.RestorePurchasesOnlyIOS();
    }

    public void OnNotificationsPressed()
    {
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        Singleton<PlayerData>.Instance.Notifications.Toggle();
        imgNotifications.enabled = Singleton<PlayerData>.Instance.Notifications.Value;
        // Turning notifications off also removes every notification held by NotificationManager.
        // Turning them on schedules nothing here.
        if (!Singleton<PlayerData>.Instance.Notifications.Value)
        {
            Singleton<NotificationManager>.Instance.RemoveAllNotifications();
        }


    }

    public void OnFacebookLikePressed()
    {
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        Application.OpenURL("https://www.facebook.com/ExampleGamePage/");
        // Records under KEY_COMMUNITY in plain PlayerPrefs that this page was opened. The other
        // social buttons store no flag.
        PlayerPrefs.SetInt(DialogManager.KEY_COMMUNITY, 1);
    }
    public void OnInstagramPressed()
    {
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        Application.OpenURL("https://www.instagram.com/example.game/");
    }
    public void OnTwitterPressed()
    {
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        Application.OpenURL("https://twitter.com/ExampleStudio");
    }
    public void OnPrivacyPressed()
    {
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        Application.OpenURL("https://support.example/privacy/");
    }

	public void OnAppodealAdsPressed()
	{
		// Reads with the same key and default as InitScreen, flips the value, stores it, and
		// relabels the button from the new value. True shows AdsOut and false shows AdsIn.
		bool consent = ObscuredPrefs.GetBool(AdsManager.KEY_CONSENT, false);
		consent = !consent;
		ObscuredPrefs.SetBool(AdsManager.KEY_CONSENT, consent);
		if (consent)
		{
			textBtnAds.text = LocalizationManager.GetTranslation("Settings.AdsOut");
		}
		else
		{
			textBtnAds.text = LocalizationManager.GetTranslation("Settings.AdsIn");
		}
	}

    public void OnCustomerSupportClicked()
    {
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);

        Application.OpenURL("https://helpdesk.example/portal/1");
    }
}
