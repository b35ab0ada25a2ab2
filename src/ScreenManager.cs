/*
 * Keeps one current screen out of a serialized set and switches between screens in two steps.
 * ChangeScreen hides the current screen and records the target, and OnUpdate makes the swap later,
 * then forwards per-frame updates only to an Active screen. OnAwake wakes and disables every
 * screen, Init shows the first one, and pause, destroy and back-button calls are passed on.
 */
using UnityEngine;

public class ScreenManager : MonoBehaviour
{
    public enum ScreenType
    {
        None,
        Games,
        Inventory,
        Market,
        Upgrades,
        Quests,
        /// <summary>
        /// Settings is pinned to 7, so no member has the value 6 and the members after it count on
        /// from 7.
        /// </summary>
        Settings = 7,
        Ads,
        Clicker,
        Gamblimg,
        Achievements,
        BuyChips,
        SellChips,
        Roulette,
        Jackpot,
        Crash,
        SkinJackpot,
        Trading,
        Shop,
        CaseBattle,
    }

    [SerializeField] private BaseScreen[]  screens;
    private BaseScreen                     currScreen;

    /// <summary>
    /// True from ChangeScreen until OnUpdate shows the new screen.
    /// </summary>
    private bool        bChange;
    private BaseScreen  newScreen;
    
    public void OnAwake()
    {
        for (int i = 0; i < screens.Length; i++)
        {
            screens[i].OnAwake();
            screens[i].Disable();
        }

        bChange = false;
    }

    public void OnDestroy()
    {
        for (int i = 0; i < screens.Length; i++)
        {
            screens[i].OnDestroy();
        }
    }

    public void Init(ScreenType type)
    {
        // Works once only: later calls log an error and keep the current screen.
        if (currScreen == null)
        {
            currScreen = GetScreenByType(type);
            currScreen.Enable();
            currScreen.Show();
        }
        else
        {
            Debug.LogError("WTF?");
        }
    }
    
    public bool ChangeScreen(ScreenType newScr)
    {
        // A request for the screen already shown, or one made during a switch, is dropped and
        // returns false.
        if (currScreen.ScrType == newScr || bChange)
        {
            return false;
        }

        currScreen.Hide();
        newScreen = GetScreenByType(newScr);
        bChange = true;
        return true;
    }

    public void onAppPause(bool pause, bool quit)
    {
        if (currScreen != null)
        {
            currScreen.OnAppPause(pause, quit);
        }
    }

    public void OnUpdate()
    {
        // The new screen is shown once the old one's hide animation has reached the Inactive
        // state.
        if (bChange && currScreen.CurrState == BaseScreen.State.Inactive)
        {
            currScreen.Disable();
            currScreen = newScreen;
            currScreen.Show();
            bChange = false;
        }

        if (currScreen != null)
        {
            if (currScreen.CurrState == BaseScreen.State.Active)
            {
                currScreen.OnUpdate();
            }
        }
    }

    public bool OnBackPressed()
    {
        if (currScreen != null)
        {
            return currScreen.OnBackPressed();
        }

        return true;
    }

    /// <summary>
    /// Returns the first screen whose ScrType matches, or null when none does.
    /// </summary>
    public BaseScreen GetScreenByType(ScreenType type)
    {
        for (int i = 0; i < screens.Length; i++)
        {
            if (screens[i].ScrType == type)
            {
                return screens[i];
            }
        }

        return null;
    }

    /// <summary>
    /// A null result stays null through the cast.
    /// </summary>
    public UpgradesScreen GetUpgradesScreen() => (UpgradesScreen)GetScreenByType(ScreenType.Upgrades);
}
