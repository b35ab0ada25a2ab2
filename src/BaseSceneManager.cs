/*
 * Generic per-scene controller base. The one live component of type T in a scene becomes the
 * static Instance, sets up the shared header (rank, money, coins, profile avatar and daily-reward
 * icon) and forwards Unity's Awake, Start, Update, pause, quit and disable callbacks to
 * overridable On* hooks. Awake prepares ScreenManager and DialogManager. Start initialises
 * screens, the menu and the controllers and subscribes to EventManager events, and OnDisabled
 * destroys the same parts and unsubscribes. Each frame routes Escape through the tutorial, dialog
 * and screen layers, polls the daily-reward timer and ticks both managers. Header buttons pass
 * through CanClick, which reads static round state from the game screens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;
using NatShareU;
using TMPro;
using UnityEngine.UI;
using Firebase.Analytics;
using System;

public abstract class BaseSceneManager<T> : MonoBehaviour where T : MonoBehaviour
{
    [SerializeField] protected RankController rankController;
    [SerializeField] protected MoneyController moneyController;
    [SerializeField] protected CoinsController coinsController;
    [SerializeField] protected Image imgDailyIcon;
    [SerializeField] protected Image imgDailyIndicator;
	[SerializeField] protected AvatarSetter avatar;
	[SerializeField] protected GameObject goCreateProfile;
	[SerializeField] protected TextMeshProUGUI textPlayerName;
    public DialogManager DialogManager;
    public ScreenManager ScreenManager;
    public MainMenuController mainMenu;
    public TutorialManager TutorialManager;

    [SerializeField] protected Canvas mainCanvas;
    [SerializeField] protected CanvasScaler mainCanvasScaler;
    [SerializeField] protected GraphicRaycaster mainGraphicsRaycaster;

    /// <summary>
    /// True only while the daily reward is not claimable; it enables the polling in OnUpdate.
    /// </summary>
    private bool bUpdateDaily;
    /// <summary>
    /// Seconds accumulated from Time.deltaTime since the last polling check.
    /// </summary>
    private float dailyUpdateCounter;
    private const float DAILY_UPDATE_INTERVAL = 90;

    /// <summary>
    /// Static inside a generic class, so each closed type (for example CasinoSceneManager) keeps
    /// its own instance.
    /// </summary>
    private static T _instance;

    /// <summary>
    /// OnStart calls this twice, once for ScreenManager and once for the main menu, and each
    /// receives its own call's result.
    /// </summary>
    protected abstract ScreenManager.ScreenType StartScreen();
    /// <summary>
    /// Runs when Escape reaches ScreenManager and its OnBackPressed returns true, so the subclass
    /// decides what leaving the top screen means.
    /// </summary>
    protected abstract void OnScreenManagerBackPressed();

    public static T Instance
    {
        get
        {
            return _instance;
        }
    }
    public virtual void Awake()
    {
        // A later duplicate is destroyed at once and returns before OnAwake, so its managers are
        // never initialised and the existing instance stays.
        if (_instance != null && _instance != this)
        {
            DestroyImmediate(gameObject);
            return;
        }
        // GetComponent<T>() types Instance as the subclass; the where-constraint only requires T
        // to be a MonoBehaviour.
        _instance = GetComponent<T>();
        OnAwake();
    }

    protected virtual void OnAwake()
    {
        // Both managers are prepared in Awake, before any Start runs, so they are ready when
        // OnStart calls Init.
        ScreenManager.OnAwake();
        DialogManager.OnAwake();
    }

    void Start()
    {
        OnStart();
    }

    protected virtual void OnStart()
    {
        ScreenManager.Init(StartScreen());
        mainMenu.Init(StartScreen());

        rankController.Init();

        moneyController.Init();

		// Called directly once so the header shows the current profile before the PROFILE_CHANGE
		// subscription below exists.
		OnProfileChanged();

        // When gambling is locked, coins stay hidden and OnGamblingUnlocked re-checks on every
        // RANK event until the unlock happens.
        if (GamesConfig.IsGamblingUnlocked())
        {
            coinsController.Init();
        }
        else
        {
            coinsController.gameObject.SetActive(false);
            EventManager.AddHandler(EVENT.RANK, OnGamblingUnlocked);
        }

        EventManager.AddHandler(EVENT.DAILY_CLAIM, CheckDailyIcon);
		EventManager.AddHandler(EVENT.PROFILE_CHANGE, OnProfileChanged);

        if (Singleton<PlayerData>.Instance.SessionInfo.ShowDialogBotInactive)
        {
            DialogManager.ShowOfflineIncome();
        }

        // Sets the icon and, if the reward is not yet claimable, starts the 90-second polling.
        CheckDailyIcon();
    }

    void Update()
    {
        OnUpdate();
    }

    void OnDisable()
    {
        OnDisabled();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Pause sends (pauseStatus, false) and quit sends (false, true), so handlers can tell a
        // quit from a resume.
        ScreenManager.onAppPause(pauseStatus, false);
        OnAppPause(pauseStatus, false);
    }

    void OnApplicationQuit()
    {
        ScreenManager.onAppPause(false, true);
        OnAppPause(false, true);
    }

    protected virtual void OnAppPause(bool pause, bool quitSatus)
    {

    }

    protected virtual void OnDisabled()
    {
        // Mirrors OnStart: destroys the same controllers and removes all three handlers it may
        // have added.
        DialogManager.Destroy();
        moneyController.Destroy();
        coinsController.Destroy();
        ScreenManager.OnDestroy();
        rankController.Destroy();

        EventManager.RemoveHandler(EVENT.RANK, OnGamblingUnlocked);
        EventManager.RemoveHandler(EVENT.DAILY_CLAIM, CheckDailyIcon);
		EventManager.RemoveHandler(EVENT.PROFILE_CHANGE, OnProfileChanged);
    }

    protected virtual void OnUpdate()
    {
        // Escape priority: an active tutorial swallows it, then an open dialog takes it, and only
        // then the screen stack.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (TutorialManager.IsActiveTutorial)
            {
                return;
            }
            if (DialogManager.IsActivated)
            {
                DialogManager.OnBackPressed();
            }
            else
            {
                if (ScreenManager.OnBackPressed())
                {
                    OnScreenManagerBackPressed();
                }
            }
        }

        // Example: at 60 fps the counter grows by about 1/60 per frame, so after a little over 90
        // seconds it passes the interval, resets to 0 and rechecks; polling stops once
        // CheckDailyIcon finds the reward claimable.
        if (bUpdateDaily)
        {
            dailyUpdateCounter += Time.deltaTime;
            if (dailyUpdateCounter > DAILY_UPDATE_INTERVAL)
            {
                dailyUpdateCounter = 0;
                CheckDailyIcon();
            }
        }
        // Both managers tick every frame, whether or not Escape was pressed.
        DialogManager.OnUpdate();
        ScreenManager.OnUpdate();
    }

	private void OnProfileChanged()
    {
		// With a completed profile the avatar and name come from PlayerAvatar and the
		// create-profile prompt hides; otherwise only the prompt shows.
		if( Singleton<PlayerData>.Instance.Tutorial.ProfileCreateCompleted.Value ){
			avatar.gameObject.SetActive(true);
			avatar.Init( Singleton<PlayerData>.Instance.PlayerAvatar );
			textPlayerName.gameObject.SetActive(true);
			textPlayerName.text = Singleton<PlayerData>.Instance.PlayerAvatar.playerName;
			goCreateProfile.SetActive(false);
		}else{
			avatar.gameObject.SetActive(false);
			textPlayerName.gameObject.SetActive(false);
			goCreateProfile.SetActive(true);
		}
	}

    private void OnGamblingUnlocked()
    {
        // RANK fires on any rank change. Only once the config reports the unlock are coins shown
        // and initialised, and the handler removes itself so Init runs once.
        if (GamesConfig.IsGamblingUnlocked())
        {
            coinsController.gameObject.SetActive(true);
            coinsController.Init();
            EventManager.RemoveHandler(EVENT.RANK, OnGamblingUnlocked);
        }
    }

    private void CheckDailyIcon()
    {
        // Current UTC time as seconds since the Unix epoch; CanClaim receives the double, while
        // FloatToClaim below gets it truncated to int.
        var canClaim = Singleton<PlayerData>.Instance.DailyReward.CanClaim(DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds);
        if (canClaim)
        {
            // Claimable: full indicator, visible icon, and polling switched off.
            bUpdateDaily = false;
            imgDailyIndicator.fillAmount = 1;
            imgDailyIcon.enabled = true;
        }
        else
        {
            bUpdateDaily = true;
            // Not claimable: the indicator shows FloatToClaim's progress, the icon hides and
            // polling resumes.
            imgDailyIndicator.fillAmount = Singleton<PlayerData>.Instance.DailyReward.FloatToClaim((int)DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds);
            imgDailyIcon.enabled = false;
        }
    }

    /// <summary>
    /// Returns an IEnumerator, so it only runs when started as a coroutine.
    /// </summary>
    public IEnumerator ShareScreenshot(string caption)
    {
        // Allow us to exclude UI from our screenshot.
        mainCanvas.enabled = false;
        mainGraphicsRaycaster.enabled = false;
        mainCanvasScaler.enabled = false;
        // Wait for graphics to render
        yield return new WaitForEndOfFrame();
        // Capturing after WaitForEndOfFrame takes the frame rendered with the canvas off, so the
        // image holds only the scene.
        var texture = ScreenCapture.CaptureScreenshotAsTexture();
        NatShare.ShareImage(texture, caption);
        // The UI comes back only after the ShareImage call has returned.
        mainCanvas.enabled = true;
        mainGraphicsRaycaster.enabled = true;
        mainCanvasScaler.enabled = true;
        // The captured Texture2D is a Unity object that is released here with Destroy.
        Destroy(texture);
    }

    public void StartTutorial(TutorialManager.TutorialType type)
    {
        TutorialManager.StartTutorial(type);
    }
    
    public void OnDailyClicked()
    {
        if(CanClick())
        {
            Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
            // Any state other than Online shows the localized connect dialog and returns before
            // the daily-reward dialog opens; both go through the active scene's DialogManager from
            // SceneManager.
            if (Singleton<InternetReachabilityWrapper>.Instance.GetState() != InternetReachabilityWrapper.State.Online)
            {
                Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowInfo(LocalizationManager.GetTranslation("Dialog.Connect.Title"), LocalizationManager.GetTranslation("Dialog.Connect.Desc"), TextAlignmentOptions.Center, false);
                return;
            }
            Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowDailyReward();
        }
    }

    public void OnShopClicked()
    {
        if(CanClick())
        {
            Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
            if (Singleton<InternetReachabilityWrapper>.Instance.GetState() != InternetReachabilityWrapper.State.Online)
            {
                Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowInfo(LocalizationManager.GetTranslation("Dialog.Connect.Title"), LocalizationManager.GetTranslation("Dialog.Connect.Desc"), TextAlignmentOptions.Center, false);
                return;
            }
            // The menu is updated for the shop first, then the active scene's ScreenManager
            // switches to the Shop screen.
            mainMenu.OnShopButtonPressed();
            Singleton<SceneManager>.Instance.GetActiveSceneScreenManager().ChangeScreen(ScreenManager.ScreenType.Shop);
        }
    }

    public void OnProfileClicked()
    {
        if (CanClick())
        {
            Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
            DialogManager.ShowProfileDialog(ProfileDialog.ProfileState.None);
        }
    }

    public void OnRankClicked()
    {
        if(CanClick())
        {
            Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
            rankController.OnButtonClicked();
        }
    }

    /// <summary>
    /// Blocks header buttons while a game on the active screen is mid-round; for Crash, anything
    /// other than the Idle state blocks.
    /// </summary>
    protected bool CanClick()
    {
        if (mainMenu.ActiveButton.Type == ScreenManager.ScreenType.Roulette && RouletteScreen.isInProgress)
        {
            return false;
        }

        if (mainMenu.ActiveButton.Type == ScreenManager.ScreenType.Ads && AdsScreen.IsInprogress)
        {
            return false;
        }

        // On the Jackpot tab, either an in-progress round or a running roll blocks.
        if (mainMenu.ActiveButton.Type == ScreenManager.ScreenType.Jackpot)
        {
            if (JackpotScreen.isInProgress || JackpotScreen.isRolling)
            {
                return false;
            }
        }

        if (mainMenu.ActiveButton.Type == ScreenManager.ScreenType.Crash)
        {
            if (CrashScreen.gameState != CrashScreen.GameState.Idle)
            {
                return false;
            }
        }

        // The Gamblimg tab hosts two games: skins jackpot blocks in any state except Idle and
        // Result, and case battle blocks only while in Play.
        if (mainMenu.ActiveButton.Type == ScreenManager.ScreenType.Gamblimg)
        {
            if (SkinsJackpotScreen.currentState != SkinsJackpotScreen.GameState.Idle && SkinsJackpotScreen.currentState != SkinsJackpotScreen.GameState.Result)
            {
                return false;
            }

            if (CaseBattleScreen.currState == CaseBattleScreen.BattleState.Play)
            {
                return false;
            }
        }

        // Any other active tab never blocks.
        return true;
    }
}
