/*
 * Casino scene manager: chooses the first screen from a stored preference and, on back, loads the
 * "game" scene through the loading scene.
 */
using UnityEngine;

public class CasinoSceneManager : BaseSceneManager<CasinoSceneManager>
{
    protected override ScreenManager.ScreenType StartScreen()
    {
        // Stored 0, 1 or 2 opens Jackpot, Roulette or Crash; 0 is the default when unset, and any
        // other value opens BuyChips.
        int pos = PlayerPrefs.GetInt("kksnoitm", 0);
        if (pos == 0)
        {
            return ScreenManager.ScreenType.Jackpot;
        }
        else if(pos == 1)
        {
            return ScreenManager.ScreenType.Roulette;
        }
        else if(pos == 2)
        {
            return ScreenManager.ScreenType.Crash;
        }
        else
        {
            return ScreenManager.ScreenType.BuyChips;
        }
    }

    protected override void OnScreenManagerBackPressed()
    {
        Singleton<SceneManager>.Instance.LoadSceneLoading("game");
    }

    public void OnBackButtonPressed()
    {
        if(CanClick())
        {
            OnScreenManagerBackPressed();
        }
    }
}
