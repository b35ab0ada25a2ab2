/*
 * Drives the game through Host.Commands taps to check each tutorial's flow. Every test boots a
 * fresh game past the consent dialog, moves between menu screens, and asserts on the localized
 * tutorial text on screen, on the overlay's visibility and on the completion flags in
 * PlayerData.Tutorial. Overlay and Shown look up the TutorialUI in the scene on each read, so they
 * follow it as it is shown, hidden or removed. Order matters: the tutorial's dialog must be tapped
 * away with the "Button" Press before its target responds.
 */
using System;
using System.Reflection;
using I2.Loc;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TutorialTests
    {
        /// <summary>
        /// Re-queried on every read; null when no TutorialUI exists in the scene.
        /// </summary>
        private static TutorialUI Overlay => UnityEngine.Object.FindObjectOfType<TutorialUI>();

        /// <summary>
        /// An overlay whose Canvas is disabled counts as not shown, so the end of a tutorial can be
        /// checked even while the object remains.
        /// </summary>
        private static bool Shown => Overlay != null && Overlay.GetComponent<Canvas>().enabled;

        // Clicker: the dialog, then the lifted clicker in Games with the arrow, then five taps on the
        // money; recorded, and not started again.
        [Fact]
        public void ClickerTutorialRunsOnItsTargetsAndDoesNotStartAgain()
        {
            Host.Commands commands = Boot.PastConsent();
            commands.Tap("MainMenuController", "SimulatePressMenuButton", "Games");
            // The clicker tutorial starts on the first Games visit, opening with its dialog text.
            Assert.Contains(LocalizationManager.GetTranslation("Tutorial.Clicker"), Host.Commands.Screen());
            commands.Tap("Button", "Press");
            Assert.DoesNotContain(LocalizationManager.GetTranslation("Tutorial.Clicker"), Host.Commands.Screen());
            GamesItem clicker = UnityEngine.Object.FindObjectOfType<GamesItem>();
            // overrideSorting on the clicker's Canvas puts it above the overlay while the arrow
            // step runs.
            Assert.True(clicker.GetComponent<Canvas>().overrideSorting);
            // imgArrow is private and is read by reflection; an enabled Image means the arrow is
            // pointing at the clicker.
            Assert.True(((UnityEngine.UI.Image)typeof(TutorialUI).GetField("imgArrow", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Overlay)).enabled);

            commands.Tap("GamesItem#0", "OnButtonClicked");
            // Once the clicker opens, the Canvas added to lift it is gone from the item.
            Assert.Null(clicker.GetComponent<Canvas>());
            // The overlay stays shown before each of the five money taps and is hidden after the
            // fifth.
            for (int tap = 0; tap < 5; tap++)
            {
                Assert.True(Shown);
                commands.Tap("ClickerScreen", "OnClickMoney");
            }
            Assert.False(Shown);
            Assert.True(PlayerData.Instance.Tutorial.TutorialClickerCompleted.Value);
            // Leaving and coming back to Games checks that the recorded flag keeps the tutorial
            // from running again.
            commands.Tap("MainMenuController", "SimulatePressMenuButton", "Quests");
            commands.Tap("MainMenuController", "SimulatePressMenuButton", "Games");
            Assert.False(Shown);
        }

        // Upgrades and Inventory: a dialog on the first visit, tapped away, recorded, not started again.
        [Theory]
        [InlineData(ScreenManager.ScreenType.Upgrades, TutorialManager.TutorialType.Upgrades)]
        [InlineData(ScreenManager.ScreenType.Inventory, TutorialManager.TutorialType.Inventory)]
        public void DialogTutorialRunsOnFirstVisitOnly(ScreenManager.ScreenType screen, TutorialManager.TutorialType type)
        {
            Host.Commands commands = Boot.PastConsent();
            commands.Tap("MainMenuController", "SimulatePressMenuButton", "Quests");
            commands.Tap("MainMenuController", "SimulatePressMenuButton", screen.ToString());
            Assert.Contains(LocalizationManager.GetTranslation("Tutorial." + type), Host.Commands.Screen());
            commands.Tap("Button", "Press");
            Assert.False(Shown);
            // Both the overlay and the manager must report the tutorial as finished.
            Assert.False(BaseSceneManager<GameSceneManager>.Instance.TutorialManager.IsActiveTutorial);
            // Picks the completion flag that belongs to the theory row's tutorial type.
            Assert.True(type == TutorialManager.TutorialType.Upgrades
                ? PlayerData.Instance.Tutorial.TutorialUpgradesCompleted.Value : PlayerData.Instance.Tutorial.TutorialInventoryCompleted.Value);
            commands.Tap("MainMenuController", "SimulatePressMenuButton", "Quests");
            commands.Tap("MainMenuController", "SimulatePressMenuButton", screen.ToString());
            Assert.False(Shown);
        }

        // While a tutorial runs, back does nothing and the menu under the overlay takes no tap.
        [Fact]
        public void BackAndMenuDoNothingDuringTutorial()
        {
            Host.Commands commands = Boot.PastConsent();
            commands.Tap("MainMenuController", "SimulatePressMenuButton", "Upgrades");
            // The back key while the tutorial runs must not quit the app.
            commands.Run("key Escape");
            Assert.False(commands.Quit);
            // Commands.Tap throws for the menu button under the overlay, and the active screen
            // stays Upgrades.
            Assert.Throws<InvalidOperationException>(() => commands.Tap("MainMenuController", "SimulatePressMenuButton", "Games"));
            Assert.Equal(ScreenManager.ScreenType.Upgrades, GameSceneManager.Instance.mainMenu.ActiveButton.Type);
            Assert.True(Shown);
        }

        // Case open, on the first Market visit: buy the first case (no case of cases while it runs), go
        // to Inventory › Cases, open the case from its cell and roll it in the dialog.
        [Fact]
        public void CaseOpenTutorialBuysOpensAndRollsACase()
        {
            Host.Commands commands = Boot.PastConsent();
            commands.Tap("MainMenuController", "SimulatePressMenuButton", "Market");
            Assert.Contains(LocalizationManager.GetTranslation("Tutorial.CaseOpen"), Host.Commands.Screen());
            // The case of cases is left off the Market while this tutorial runs, so only the first
            // case can be bought.
            Assert.DoesNotContain(DatabaseManager.Instance.GetCasesSortedByUnlLevel().Find(c => c.caseType == CaseType.CaseOfCases).names[0], Host.Commands.Screen());
            commands.Tap("Button", "Press");
            commands.Tap("MarketItemUI#0", "OnButtonClicked");
            Assert.Single(PlayerData.Instance.Inventory.Cases);
            // The dialog Presses step through the tutorial; after the second one the Inventory
            // screen is active.
            commands.Tap("Button", "Press");
            commands.Tap("Button", "Press");
            Assert.Equal(ScreenManager.ScreenType.Inventory, GameSceneManager.Instance.mainMenu.ActiveButton.Type);
            commands.Tap("Button", "Press");
            commands.Tap("CaseItemUI#0", "OnClicked");
            Assert.Equal(Dialog.Type.CaseOpen, GameSceneManager.Instance.DialogManager.activeDialogType);
            Assert.True(Shown);
            // Rolling from the dialog ends the tutorial and records it as completed.
            commands.Tap("CaseOpenDialog", "OnRollClicked");
            Assert.False(Shown);
            Assert.True(PlayerData.Instance.Tutorial.TutorialOpenCaseCompleted.Value);
        }

        // Money spent on upgrades below the first case's price: the Market shows without the
        // tutorial and the menu still works; once the clicker has paid for the case, a later visit
        // runs it.
        [Fact]
        public void CaseOpenTutorialWaitsUntilTheFirstCaseIsAffordable()
        {
            Host.Commands commands = Boot.PastConsent();
            commands.Tap("MainMenuController", "SimulatePressMenuButton", "Upgrades");
            commands.Tap("Button", "Press");
            // Two upgrade purchases on separate side tabs bring the starting money under the first
            // case's price.
            commands.Tap("UpgradeItemUI#0", "OnUpgradeClick");
            commands.Tap("UpgradesScreen", "OnSideMenuBtnClicked", "1");
            commands.Tap("UpgradeItemUI#1", "OnUpgradeClick");
            Assert.True(PlayerData.Instance.MoneyValue < DatabaseManager.Instance.GetCase(1).price[0]);
            commands.Tap("MainMenuController", "SimulatePressMenuButton", "Market");
            Assert.False(BaseSceneManager<GameSceneManager>.Instance.TutorialManager.IsActiveTutorial);
            Assert.DoesNotContain(LocalizationManager.GetTranslation("Tutorial.CaseOpen"), Host.Commands.Screen());

            commands.Tap("MainMenuController", "SimulatePressMenuButton", "Games");
            commands.Tap("Button", "Press");
            commands.Tap("GamesItem#0", "OnButtonClicked");
            // Taps the clicker until the money reaches the price; the clicker tutorial's five taps
            // are part of these.
            while (PlayerData.Instance.MoneyValue < DatabaseManager.Instance.GetCase(1).price[0])
            {
                commands.Tap("ClickerScreen", "OnClickMoney");
            }
            // Back leaves the clicker screen so the Market can be opened from the menu.
            commands.Run("key Escape");
            commands.Tap("MainMenuController", "SimulatePressMenuButton", "Market");
            Assert.Contains(LocalizationManager.GetTranslation("Tutorial.CaseOpen"), Host.Commands.Screen());
        }
    }
}
