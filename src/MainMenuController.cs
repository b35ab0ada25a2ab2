/*
 * Keeps a set of menu buttons in step with the screen manager. Init marks the button for the
 * starting screen as selected. Every press goes through OnButtonPressed, which may refuse the
 * change, and otherwise asks the active scene's screen manager to switch screens. Only when that
 * switch succeeds does it play the menu sound, request an interstitial ad, move the selection and
 * possibly start a first-visit tutorial. activeButton is the state all of this shares: it names
 * the screen in use and is what the in-progress guards test.
 */
using UnityEngine;

public class MainMenuController : MonoBehaviour
{
    [SerializeField]
    private MainMenuButton[] buttons;
    private MainMenuButton activeButton;
    public MainMenuButton ActiveButton
    {
        get { return activeButton; }
    }
    /// <summary>
    /// Every button is initialised, and all are deselected except those whose Type matches
    /// activeType; activeButton ends on the last match.
    /// </summary>
    public void Init(ScreenManager.ScreenType activeType)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].Init();
            if (buttons[i].Type == activeType)
            {
                buttons[i].SetSelected(true);
                activeButton = buttons[i];
            }
            else
            {
                buttons[i].SetSelected(false);
            }
        }
    }
    /// <summary>
    /// Presses the first button of the given type through the normal path, so the same guards and
    /// side effects apply; if no button matches, nothing happens.
    /// </summary>
    public void SimulatePressMenuButton(ScreenManager.ScreenType type)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttons[i].Type == type)
            {
                OnButtonPressed(buttons[i]);
                break;
            }
        }
    }
    public void OnShopButtonPressed()
    {
        // Only the highlight is cleared; activeButton still refers to the same button, which the
        // next successful press deselects again.
        activeButton.SetSelected(false);
    }
    public void OnButtonPressed(MainMenuButton caller)
    {
        // This check tests the target screen: the ads screen cannot be opened while offline, and
        // the press ends after an info dialog is shown.
        if (caller.Type == ScreenManager.ScreenType.Ads && Singleton<InternetReachabilityWrapper>.Instance.GetState() != InternetReachabilityWrapper.State.Online)
        {
            Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowInfo(I2.Loc.LocalizationManager.GetTranslation("Dialog.Connect.Title"),
                                                                             I2.Loc.LocalizationManager.GetTranslation("Dialog.Connect.Desc"),
                                                                             TMPro.TextAlignmentOptions.Center,
                                                                             false);
            return;
        }

        // The checks from here on test the screen being left, blocking any switch while its round,
        // spin or battle is still running.
        if (activeButton.Type == ScreenManager.ScreenType.Ads && AdsScreen.IsInprogress)
        {
            return;
        }

        if (activeButton.Type == ScreenManager.ScreenType.Roulette && RouletteScreen.isInProgress)
        {
            return;
        }
        if(activeButton.Type == ScreenManager.ScreenType.Jackpot)
        {
            if (JackpotScreen.isInProgress || JackpotScreen.isRolling)
            {
                return;
            }
        }
        if (activeButton.Type == ScreenManager.ScreenType.Crash && CrashScreen.gameState != CrashScreen.GameState.Idle)
        {
            return;
        }
        // Under this screen type both the skins jackpot and the case battle are checked; the skins
        // jackpot lets the press through only in Idle or Result.
        if(activeButton.Type == ScreenManager.ScreenType.Gamblimg)
        {
            if(SkinsJackpotScreen.currentState != SkinsJackpotScreen.GameState.Idle && SkinsJackpotScreen.currentState != SkinsJackpotScreen.GameState.Result)
            {
                return;
            }
            if(CaseBattleScreen.currState == CaseBattleScreen.BattleState.Play)
            {
                return;
            }
        }

        // ChangeScreen reports whether the switch happened; a false result leaves the selection
        // and everything below untouched.
        if (Singleton<SceneManager>.Instance.GetActiveSceneScreenManager().ChangeScreen(caller.Type))
        {
            Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenu);

            Singleton<AdsManager>.Instance.ShowInterstitial(Analytics.VIDEO_LOCATION.MenuClick);

            // The old button is deselected before the caller is selected and recorded as active.
            activeButton.SetSelected(false);
            caller.SetSelected(true);
            activeButton = caller;

            // Each call only fires for its own screen, so at most one of these can start a tutorial
            // per press.
            StartTutorial(caller, ScreenManager.ScreenType.Games, TutorialManager.TutorialType.Clicker, Singleton<PlayerData>.Instance.Tutorial.TutorialClickerCompleted);
            StartTutorial(caller, ScreenManager.ScreenType.Upgrades, TutorialManager.TutorialType.Upgrades, Singleton<PlayerData>.Instance.Tutorial.TutorialUpgradesCompleted);
            StartTutorial(caller, ScreenManager.ScreenType.Inventory, TutorialManager.TutorialType.Inventory, Singleton<PlayerData>.Instance.Tutorial.TutorialInventoryCompleted);
            // The case-open tutorial's steps point into the Market's list, which exists once the
            // Market is shown. Its buy step taps the list's first case, so it starts only on a visit
            // where that case can be bought.
            if (caller.Type == ScreenManager.ScreenType.Market && ((MarketScreen)Singleton<SceneManager>.Instance.GetActiveSceneScreenManager().GetScreenByType(caller.Type)).CanBuyFirstCase())
            {
                StartTutorial(caller, ScreenManager.ScreenType.Market, TutorialManager.TutorialType.CaseOpen, Singleton<PlayerData>.Instance.Tutorial.TutorialOpenCaseCompleted);
            }
        }
    }
    private void StartTutorial(MainMenuButton caller, ScreenManager.ScreenType scrType, TutorialManager.TutorialType tutType, BoolSave tutorial)
    {
        // A tutorial starts only when the pressed button is for its screen, the tutorial is not
        // yet completed, the Game scene is active and no other tutorial is running.
        if (caller.Type == scrType && !tutorial.Value
            && Singleton<SceneManager>.Instance.ActiveScene == SceneManager.Scene.Game &&
            !BaseSceneManager<GameSceneManager>.Instance.TutorialManager.IsActiveTutorial)
        {

            BaseSceneManager<GameSceneManager>.Instance.StartTutorial(tutType);
        }
    }
    public void SetNotification(ScreenManager.ScreenType type)
    {
        // Only the first button of that type is marked.
        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttons[i].Type == type)
            {
                buttons[i].SetNotification();
                break;
            }
        }
    }
}
