using System;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Firebase.Database;
using Host;
using I2.Loc;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    // Settings (tabs 0 settings, 2 cloud save, 4 promo code, 5 languages), the ad consent and the shop.
    public class SettingsTests
    {
        // Promo codes as the database holds them: codes_list gives the kind (0 money, 1 weapon),
        // codes_data the uses allowed and made, the value and the weapon's wear.
        private const string Codes = "{\"codes_list\":{\"cash100\":\"0\",\"knife\":\"1\",\"gone\":\"0\"},\"codes_data\":{"
            + "\"cash100\":{\"count\":100,\"act_count\":0,\"value\":100},\"knife\":{\"count\":5,\"act_count\":0,\"value\":324,\"wear\":2},"
            + "\"gone\":{\"count\":10,\"act_count\":10,\"value\":50}}}";

        // Boots into the game, answers the consent dialog and opens the settings on the given tab.
        private static Commands Settings(string profile, int tab)
        {
            Commands commands = Boot.ToGame(profile);
            if (GameSceneManager.Instance.DialogManager.activeDialogType == Dialog.Type.GRPD)
            {
                commands.Tap("GDPRDialog", "OnPositiveClicked");
                commands.Tap("GDPRDialog", "OnPositiveClicked");
            }
            commands.Run("tap MainMenuController SimulatePressMenuButton Settings");
            if (tab != 0)
            {
                commands.Run("tap SettingsScreen OnSideMenuBtnClicked " + tab);
            }
            return commands;
        }

        private static string SeededProfile()
        {
            string profile = Boot.NewProfile();
            File.WriteAllText(Path.Combine(profile, "firebase-db.json"), Codes);
            return profile;
        }

        private static void Promo(Commands commands, string code)
        {
            commands.Run("type " + code);
            commands.Tap("PromoCodeUI", "OnOkClicked");
        }

        // Tab 0: sound, power saver, notifications, ad consent, Play Games and the links; the
        // choices are kept for the next start.
        [Fact]
        public void SettingsTogglesLinksAndPlayGamesAreSaved()
        {
            string profile = Boot.NewProfile();
            Commands commands = Settings(profile, 0);
            NotificationManager.Instance.CreateNotification(NotificationManager.Type.Daily, TimeSpan.FromHours(24));
            string log = Boot.Log(() =>
            {
                foreach (string method in new[] { "OnSoundsPressed", "OnPowersaverPressed", "OnNotificationsPressed", "OnAppodealAdsPressed", "OnGPGSPressed" })
                {
                    commands.Tap("SettingsScreen", method);
                }
                Assert.Contains("Sign in", Commands.Screen());
                commands.Tap("SettingsScreen", "OnGPGSPressed");
                commands.Tap("SettingsScreen", "OnPrivacyPressed");
                commands.Tap("SettingsScreen", "OnRatePressed");
            });
            Assert.Contains("[PlayGames] signed out", log);
            Assert.Contains("[PlayGames] score 0 posted", log);
            Assert.Contains("[OpenURL] https://support.example/privacy/", log);
            Assert.Contains("[OpenURL] market://", log);
            Assert.Empty(DeviceNotifications.Scheduled);
            Assert.Equal(30, Application.targetFrameRate);
            string screen = Commands.Screen();
            Assert.Contains("Sign out", screen);
            Assert.Contains("Allow personalised ads", screen);
            commands.Run("quit");

            Settings(profile, 0);
            PlayerData data = PlayerData.Instance;
            Assert.False(data.Sound.Value);
            Assert.True(data.PowerSaver.Value);
            Assert.False(data.Notifications.Value);
            Assert.False(ObscuredPrefs.GetBool(AdsManager.KEY_CONSENT, true));
            Assert.Equal(30, Application.targetFrameRate);
            Assert.Equal(1, PlayerPrefs.GetInt("kisrted"));
        }

        // Tab 5: the table's languages; choosing one sets the profile's and I2's language, the
        // font, and the per-language names the screens show, also after a new start.
        [Fact]
        public void LanguageChoiceSetsTextsFontsAndNames()
        {
            string profile = Boot.NewProfile();
            Commands commands = Settings(profile, 5);
            string screen = Commands.Screen();
            Assert.All(LocalizationManager.GetAllLanguages(), name => Assert.Contains(name.ToUpper(), screen));

            commands.Tap("LanguageButton#1", "OnButtonClicked");
            Assert.Equal("ru", PlayerData.Instance.Language.Value);
            Assert.Equal("Russian", LocalizationManager.CurrentLanguage);
            Assert.Equal(1, Util.currLangIdx);
            TmProFontSetter text = (TmProFontSetter)Commands.Active(typeof(TmProFontSetter)).First();
            Assert.Same(FontAssetsDatabase.Instance.fontRussian, text.TextMeshPro.font);
            commands.Run("quit");

            commands = Boot.ToGame(profile);
            Assert.Equal("Russian", LocalizationManager.CurrentLanguage);
            commands.Run("tap MainMenuController SimulatePressMenuButton Market");
            Assert.Contains(DatabaseManager.Instance.GetCase(1).names[1], Commands.Screen());
            Assert.Contains("Откроется на ранге", Commands.Screen()); // "Basic.UnlockAt" in Russian
        }

        // Tab 2: a save on one phone and a load on another (same Facebook account, same database)
        // bring the money and the upgrade levels over, and they stay after a new start.
        [Fact]
        public void CloudSaveThenLoadOnAnotherPhoneReplacesTheProfile()
        {
            string first = Boot.NewProfile();
            Commands commands = Settings(first, 2);
            PlayerData.Instance.ChangeMoney(500f, PlayerData.MoneyTypeEarn.Clicker);
            PlayerData.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_PERCLICK).Upgrade();
            commands.Tap("CloudSaveUI", "OnFacebookLoginPressed");
            commands.Tap("CloudSaveUI", "OnSavePressed");
            Assert.Contains("Progress saved", Commands.Screen());
            float money = PlayerData.Instance.MoneyValue;
            commands.Run("quit");

            string second = Boot.NewProfile();
            File.Copy(Path.Combine(first, "firebase-db.json"), Path.Combine(second, "firebase-db.json"));
            commands = Settings(second, 2);
            commands.Tap("CloudSaveUI", "OnFacebookLoginPressed");
            commands.Tap("CloudSaveUI", "OnLoadPressed");
            string screen = Commands.Screen();
            Assert.Contains("Progress loaded", screen);
            Assert.Contains(Util.GetFormattedMoney(money), screen);
            commands.Run("quit");

            Boot.ToGame(second);
            Assert.Equal(money, PlayerData.Instance.MoneyValue, 3);
            Assert.Equal(1, PlayerData.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_PERCLICK).currLevel);
        }

        // A load with nothing saved fails; a save blocks saving for 3 hours and loading for 6, each
        // telling the time left; once a deadline has passed the action goes ahead.
        [Fact]
        public void CloudCooldownsBlockUntilTheirDeadline()
        {
            Commands commands = Settings(Boot.NewProfile(), 2);
            Assert.Contains("Log in to use cloud saves", Commands.Screen());
            commands.Tap("CloudSaveUI", "OnFacebookLoginPressed");
            commands.Tap("CloudSaveUI", "OnLoadPressed");
            Assert.Contains("Loading failed", Commands.Screen());
            commands.Tap("CloudSaveUI", "OnSavePressed");
            commands.Tap("CloudSaveUI", "OnSavePressed");
            Assert.Contains("Next save in 02:59:", Commands.Screen());
            commands.Tap("CloudSaveUI", "OnLoadPressed");
            Assert.Contains("Next load in 05:59:", Commands.Screen());

            ObscuredPrefs.SetLong("cldsve", DateTime.UtcNow.AddSeconds(-1).Ticks);
            commands.Run("tap SettingsScreen OnSideMenuBtnClicked 0");
            commands.Run("tap SettingsScreen OnSideMenuBtnClicked 2");
            commands.Tap("CloudSaveUI", "OnLoadPressed");
            Assert.Contains("Progress loaded", Commands.Screen());
            commands.Tap("CloudSaveUI", "OnSavePressed");
            Assert.Contains("Next save in 02:59:", Commands.Screen());
        }

        // Tab 4: a good money code pays its value once and is kept among the used codes.
        [Fact]
        public void PromoCodePaysMoneyAndIsRemembered()
        {
            string profile = SeededProfile();
            Commands commands = Settings(profile, 4);
            float money = PlayerData.Instance.MoneyValue;
            Promo(commands, "Cash100");
            Assert.Equal(money + 100f, PlayerData.Instance.MoneyValue, 3);
            Assert.Contains("You received $100.00", Commands.Screen());
            Assert.Equal("cash100", ObscuredPrefs.GetString(PromoCodeUI.KEY_PROMO));
            Assert.Contains("\"act_count\":1", File.ReadAllText(Path.Combine(profile, "firebase-db.json")));
        }

        // Each other answer: empty, unknown, used up, already used here (nothing paid again), and
        // a weapon code that puts its weapon in the inventory.
        [Fact]
        public void PromoCodeAnswersEachCase()
        {
            Commands commands = Settings(SeededProfile(), 4);
            commands.Tap("PromoCodeUI", "OnOkClicked");
            Assert.Contains("Enter a code", Commands.Screen());
            Promo(commands, "nope");
            Assert.Contains("Invalid code", Commands.Screen());
            Promo(commands, "gone");
            Assert.Contains("This code has expired", Commands.Screen());
            Assert.Equal(string.Empty, ObscuredPrefs.GetString(PromoCodeUI.KEY_PROMO));

            Promo(commands, "cash100");
            float money = PlayerData.Instance.MoneyValue;
            Promo(commands, "CASH100");
            Assert.Contains("This code was already used", Commands.Screen());
            Assert.Equal(money, PlayerData.Instance.MoneyValue, 3);

            Promo(commands, "knife");
            Assert.Contains(DatabaseManager.Instance.GetWeapon(324).skinNames[0], Commands.Screen());
            Assert.Contains(PlayerData.Instance.Inventory.GetWeaponsByCategory(0), item => item.id == 324);
            Assert.Equal("cash100,knife", ObscuredPrefs.GetString(PromoCodeUI.KEY_PROMO));
            Assert.Contains("Used codes: cash100, knife", Commands.Screen());
        }

        // First start: the consent dialog; a refusal is stored and ads start without consent, and
        // the next start starts them without asking.
        [Fact]
        public void ConsentRefusalIsStoredAndAdsStart()
        {
            string profile = Boot.NewProfile();
            Commands commands = Boot.ToGame(profile);
            Assert.False(AdsManager.Instance.IsInitialized);
            string log = Boot.Log(() => commands.Tap("GDPRDialog", "OnNegativeClicked"));
            Assert.Contains("consent False", log);
            Assert.Contains("Consent refused", Commands.Screen());
            Assert.True(AdsManager.Instance.IsInitialized);
            commands.Tap("GDPRDialog", "OnPositiveClicked");
            Assert.False(GameSceneManager.Instance.DialogManager.IsActivated);
            commands.Run("quit");

            log = Boot.Log(() => Boot.ToGame(profile));
            Assert.Contains("consent False", log);
            Assert.True(AdsManager.Instance.IsInitialized);
            Assert.NotEqual(Dialog.Type.GRPD, GameSceneManager.Instance.DialogManager.activeDialogType);
        }

        private static Commands Shop()
        {
            Commands commands = Settings(Boot.NewProfile(), 0);
            commands.Tap("GameSceneManager", "OnShopClicked");
            return commands;
        }

        // The shop: tabs, a case's drops, the premium row; a purchase the store leaves unpaid shows
        // the purchase error and grants nothing.
        [Fact]
        public void ShopShowsItemsAndUnpaidPurchaseGrantsNothing()
        {
            Commands commands = Shop();
            Assert.Contains("Premium", Commands.Screen());
            commands.Run("tap ShopDialog OnSideMenuBtnClicked 2");
            Assert.Contains("Prism Case x5", Commands.Screen());
            commands.Tap("ShopItemUI#0", "OnInfoPressed");
            Assert.Equal(Dialog.Type.CaseDetail, GameSceneManager.Instance.DialogManager.activeDialogType);
            commands.Run("key Escape");

            commands.Tap("ShopItemUI#0", "OnBuyPressed");
            Assert.Contains("Purchase failed: PaymentDeclined", Commands.Screen());
            Assert.False(PlayerData.Instance.Inventory.Cases.ContainsKey(5005) && PlayerData.Instance.Inventory.Cases[5005] > 0);
        }

        // A purchase the store reports as paid still meets the receipt validator, which refuses
        // it: the player sees so and gets neither money nor premium.
        [Fact]
        public void ReportedPurchaseIsRefusedByTheValidator()
        {
            Commands commands = Shop();
            float money = PlayerData.Instance.MoneyValue;
            StandardPurchasingModule.TestSetNextPurchaseSucceeds(IAPurchaser.PRODUCT_ID_PREMIUM2);
            commands.Tap("ShopPremiumItemUI", "OnBuyPressed");
            Assert.Contains("The purchase could not be verified", Commands.Screen());
            commands.Run("key Escape");

            commands.Run("tap ShopDialog OnSideMenuBtnClicked 3");
            StandardPurchasingModule.TestSetNextPurchaseSucceeds(IAPurchaser.PRODUCT_ID_COINS1);
            commands.Tap("ShopItemUI#0", "OnBuyPressed");
            Assert.Contains("The purchase could not be verified", Commands.Screen());
            Assert.False(PlayerData.Instance.PremiumMember.Value);
            Assert.Equal(money, PlayerData.Instance.MoneyValue, 3);
        }
    }
}
