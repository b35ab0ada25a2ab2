using System;
using System.IO;
using System.Linq;
using Host;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MarketTests
    {
        // Boots (waiting for the time server's answer), accepts the ad consent and opens the market
        // as a player who has done the case-open tutorial.
        private static Commands OpenMarket(string profile = null)
        {
            Commands commands = Boot.ToGame(profile);
            ServerTimeTests.AnswerArrives(ServerTime.State.None);
            commands.Tap("GDPRDialog", "OnPositiveClicked");
            commands.Tap("GDPRDialog", "OnPositiveClicked");
            PlayerData.Instance.Tutorial.TutorialOpenCaseCompleted.Set(true);
            commands.Tap("MainMenuController", "SimulatePressMenuButton", "Market");
            return commands;
        }

        private static int Cases(int id)
        {
            PlayerData.Instance.Inventory.Cases.TryGetValue(id, out int count);
            return count;
        }

        private static DialogManager Dialogs => GameSceneManager.Instance.DialogManager;

        // Tabs: each side tab lists its own cases, priced for the chosen count.
        [Fact]
        public void TabsListTheirCasesPricedForTheCount()
        {
            Commands commands = OpenMarket();
            Assert.Contains("Starter Case" + Environment.NewLine + "$0.50", Commands.Screen());
            commands.Tap("MarketScreen", "OnControlItemClick", "1");
            Assert.Contains("Starter Case" + Environment.NewLine + "$2.50", Commands.Screen());
            commands.Tap("MarketScreen", "OnSideMenuBtnClicked", "2");
            Assert.Contains("Doodle Sticker Capsule", Commands.Screen());
            Assert.DoesNotContain("Starter Case", Commands.Screen());
            commands.Tap("MarketScreen", "OnSideMenuBtnClicked", "3");
            Assert.Contains("The Harbor Collection", Commands.Screen());
            Assert.DoesNotContain("Doodle Sticker Capsule", Commands.Screen());
        }

        // Buy: count × price leaves the money and the cases arrive; the tiles reprice after each buy,
        // so once the money is gone the next buy is refused. The free tile gives a case after the ad,
        // and the detail opens the case's dialog.
        [Fact]
        public void BuyTakesCountTimesPriceUntilTheMoneyIsGone()
        {
            Commands commands = OpenMarket();
            commands.Tap("MarketScreen", "OnControlItemClick", "2");
            commands.Tap("MarketItemUI#0", "OnButtonClicked");
            Assert.Equal(5f, PlayerData.Instance.MoneyValue, 3);
            Assert.Equal(10, Cases(1));
            commands.Tap("MarketItemUI#0", "OnButtonClicked");
            commands.Tap("MarketItemUI#0", "OnButtonClicked");
            Assert.Equal(0f, PlayerData.Instance.MoneyValue, 3);
            Assert.Equal(20, Cases(1));

            commands.Tap("MarketItemUI#1", "OnButtonClicked");
            Assert.Equal(1, Cases(601));
            Assert.Equal(Dialog.Type.NewCase, Dialogs.activeDialogType);
            commands.Run("key Escape");
            commands.Tap("MarketItemUI#0", "OnDetailClicked");
            Assert.Equal(Dialog.Type.CaseDetail, Dialogs.activeDialogType);
        }

        // A case above the player's rank is refused; a souvenir case costs its second price and is
        // kept under the negated id.
        [Fact]
        public void RankLocksCasesAndSouvenirsArriveUnderNegatedIds()
        {
            Commands commands = OpenMarket();
            commands.Tap("MarketItemUI#2", "OnButtonClicked"); // Copperleaf Case, rank 1
            Assert.Equal(10f, PlayerData.Instance.MoneyValue, 3);
            Assert.Equal(0, Cases(38));

            PlayerData.Instance.Rank.Add(3);
            commands.Tap("MarketScreen", "OnSideMenuBtnClicked", "3");
            Assert.Contains("The Harbor Collection" + Environment.NewLine + "$9.00", Commands.Screen());
            commands.Tap("MarketItemUI#0", "OnButtonClicked");
            Assert.Equal(1f, PlayerData.Instance.MoneyValue, 3);
            Assert.Equal(1, Cases(-301));
            Assert.Equal(0, Cases(301));
        }

        // Chips offer: a wear row bought with chips costs price × 120, counts in stat 306, gives the
        // weapon (shown as new) and marks the tile claimed, which then opens no dialog.
        [Fact]
        public void OfferSellsOneWearForChipsAndMarksTheTileClaimed()
        {
            Commands commands = OpenMarket();
            PlayerData.Instance.ChangeCoins(100000);
            commands.Tap("MarketScreen", "OnSideMenuBtnClicked", "5");
            Assert.Matches("07h 59m|08h 00m", Commands.Screen());
            commands.Tap("WeaponItemUI#0", "OnClicked");
            Assert.Equal(Dialog.Type.BuyDialog, Dialogs.activeDialogType);

            WeaponTemplate template = DatabaseManager.Instance.GetWeapon(PlayerData.Instance.PlayerOffer.ids[0]);
            int row = Array.FindIndex(template.prices, p => p > 0);
            int chips = (int)(template.prices[row] * 120d);
            commands.Tap("BuyWeaponDialogItem#" + row, "OnButtonClicked");
            Assert.Equal(100000 - chips, PlayerData.Instance.CoinsValue);
            Assert.Equal(chips, PlayerData.Instance.Stats.GetStat(306).Value, 3);
            Assert.Equal(template.id, Assert.Single(PlayerData.Instance.Inventory.Weapons).id);
            Assert.Equal(Dialog.Type.CaseOpenNew, Dialogs.activeDialogType);
            commands.Run("key Escape");
            Assert.True(Commands.Active(typeof(WeaponItemUI)).Cast<WeaponItemUI>().First().IsSelected);
            Assert.Equal(1, PlayerData.Instance.PlayerOffer.claimed[0]);

            commands.Tap("WeaponItemUI#0", "OnClicked");
            Assert.False(Dialogs.IsActivated);
        }

        // The offer and its claims last until the reset time; after it a new offer starts, all
        // unclaimed, for another eight hours.
        [Fact]
        public void OfferKeepsClaimsUntilItsResetTime()
        {
            string profile = Boot.NewProfile();
            Commands commands = OpenMarket(profile);
            commands.Tap("MarketScreen", "OnSideMenuBtnClicked", "5");
            commands.Run("quit");

            foreach (int later in new[] { 3600, -1 })
            {
                string path = Path.Combine(profile, "data.gd");
                JSONNode data = JSON.Parse(StringDecryptor.DecryptString(File.ReadAllText(path), "SAVE_KEY_PLACEHOLDER"));
                ((JSONObject)data["offer"]).Add("tim", (DateTimeOffset.UtcNow.ToUnixTimeSeconds() + later).ToString());
                ((JSONObject)data["offer"]["ids"][0]).Add("cl", 1);
                File.WriteAllText(path, StringDecryptor.EncryptString(data.ToString(), "SAVE_KEY_PLACEHOLDER"));

                commands = OpenMarket(profile);
                commands.Tap("MarketScreen", "OnSideMenuBtnClicked", "5");
                bool kept = later > 0;
                Assert.Equal(kept, Commands.Active(typeof(WeaponItemUI)).Cast<WeaponItemUI>().First().IsSelected);
                Assert.Matches(kept ? "00h 59m|01h 00m" : "07h 59m|08h 00m", Commands.Screen());
                commands.Run("quit");
            }
        }

        // Without server time the Offer tab is refused and the market stays on the previous tab,
        // also when it is shown again.
        [Fact]
        public void OfferWithoutServerTimeStaysOnThePreviousTab()
        {
            Commands commands = OpenMarket();
            string url = Environment.GetEnvironmentVariable("SERVER_TIME_URL");
            Environment.SetEnvironmentVariable("SERVER_TIME_URL", "http://127.0.0.1:9/");
            try
            {
                ServerTime.Instance.StartCoroutine(ServerTime.Instance.GetServerTime());
                ServerTimeTests.AnswerArrives(ServerTime.State.Okay);
            }
            finally
            {
                Environment.SetEnvironmentVariable("SERVER_TIME_URL", url);
            }
            Assert.Equal(ServerTime.State.Error, ServerTime.Instance.CurrentState);
            MarketScreen market = UnityEngine.Object.FindObjectOfType<MarketScreen>();
            SideMenuText tabs = UnityEngine.Object.FindObjectsOfType<SideMenuText>().Single(menu => menu.transform.parent == market.transform);
            commands.Tap("MarketScreen", "OnSideMenuBtnClicked", "5");
            Assert.Equal(Dialog.Type.InfoDialog, Dialogs.activeDialogType);
            commands.Run("key Escape");
            Assert.Equal(0, tabs.ActiveIdx);

            commands.Tap("MainMenuController", "SimulatePressMenuButton", "Inventory");
            commands.Tap("Button", "Press"); // the inventory tutorial's dialog
            commands.Tap("MainMenuController", "SimulatePressMenuButton", "Market");
            Assert.False(Dialogs.IsActivated);
            Assert.Equal(0, tabs.ActiveIdx);
            Assert.Contains("Starter Case", Commands.Screen());
        }
    }
}
