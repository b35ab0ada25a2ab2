using UnityEngine;

/// <summary>
/// The main "game" scene: menu screens, inventory, market and the other tabs.
/// </summary>
public class GameSceneManager : BaseSceneManager<GameSceneManager>
{
    protected override ScreenManager.ScreenType StartScreen()
    {
        return ScreenManager.ScreenType.Inventory;
    }

    /// <summary>
    /// Back on a root screen of the main scene leaves the app; PlayerData saves on quit.
    /// </summary>
    protected override void OnScreenManagerBackPressed()
    {
        Application.Quit();
    }
}
