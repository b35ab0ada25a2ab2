/*
 * Checks how the game starts and how the main menu and the back key move between screens and
 * dialogs. Each test drives the running game through Boot and Host.Commands, then reads the
 * screens' states back through Screen<T>. The second test accepts consent in a new profile and
 * restarts, so it runs as a player who has already agreed to ads.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class NavigationTests
    {
        /// <summary>
        /// Returns the first active object of type T in the scene, or null if there is none, so a
        /// missing screen fails the test with a null reference.
        /// </summary>
        private static T Screen<T>() where T : BaseScreen
        {
            return Object.FindObjectOfType<T>();
        }

        // Start: the boot loads the bundles and the profile and shows the start screen under the
        // header; the first start asks for ad consent.
        [Fact]
        public void BootShowsStartScreenWithHeaderAndConsent()
        {
            Boot.ToGame();
            Assert.Equal(BaseScreen.State.Active, Screen<InventoryScreen>().CurrState);
            Assert.Equal(ScreenManager.ScreenType.Inventory, GameSceneManager.Instance.mainMenu.ActiveButton.Type);
            Assert.Equal(Dialog.Type.GRPD, GameSceneManager.Instance.DialogManager.activeDialogType);
            Assert.Contains(Util.GetFormattedMoney(PlayerData.Instance.MoneyValue), Host.Commands.Screen());
        }

        // Navigation: the menu shows the new screen only once the old one has hidden; back closes a
        // dialog, else goes back, and at the root quits.
        [Fact]
        public void MenuSwitchesScreensAndBackClosesGoesBackThenQuits()
        {
            string profile = Boot.NewProfile();
            Host.Commands commands = Boot.ToGame(profile);
            commands.Tap("GDPRDialog", "OnPositiveClicked");
            commands.Run("quit");
            commands = Boot.ToGame(profile);

            MainMenuController menu = GameSceneManager.Instance.mainMenu;
            menu.SimulatePressMenuButton(ScreenManager.ScreenType.Games);
            Assert.NotEqual(BaseScreen.State.Active, Screen<GamesScreen>().CurrState);
            // Right after the press, the Games screen is not yet active because the switch waits
            // for the inventory screen to hide. Settle lets that finish before the checks.
            Engine.Settle();
            Assert.Equal(BaseScreen.State.Inactive, Screen<InventoryScreen>().CurrState);
            Assert.False(Screen<InventoryScreen>().GetComponent<Canvas>().enabled);
            Assert.Equal(BaseScreen.State.Active, Screen<GamesScreen>().CurrState);
            Assert.Equal(ScreenManager.ScreenType.Games, menu.ActiveButton.Type);

            commands.Tap("GamesItem#0", "OnButtonClicked");
            Assert.Equal(BaseScreen.State.Active, Screen<ClickerScreen>().CurrState);
            commands.Tap("DialogManager", "ShowDailyReward");
            Assert.True(GameSceneManager.Instance.DialogManager.IsActivated);
            commands.Run("key Escape");
            Assert.False(GameSceneManager.Instance.DialogManager.IsActivated);
            Assert.Equal(BaseScreen.State.Active, Screen<ClickerScreen>().CurrState);
            // With no dialog open, back returns from the clicker to the Games screen. The next
            // back, from Games, sets Quit.
            commands.Run("key Escape");
            Assert.Equal(BaseScreen.State.Active, Screen<GamesScreen>().CurrState);
            Assert.False(commands.Quit);
            commands.Run("key Escape");
            Assert.True(commands.Quit);
        }
    }
}
