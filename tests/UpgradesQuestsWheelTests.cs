/*
 * Tests upgrades, quests and the lucky wheel, partly through UI taps and partly through direct
 * calls on PlayerUpgrades, Quests and LuckyWheel after Boot.ToGame. Started boots a given profile
 * past consent, opens one menu screen and taps away any first-visit tutorial dialog, so the
 * screen's own buttons respond. CloseDialogs presses back while a dialog is open, so later taps
 * reach the screen beneath. Persistence is checked by quitting and calling Started again with the
 * same profile string, which reloads the saved state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class UpgradesQuestsWheelTests
    {
        // The game scene past the ad consent, on the given menu screen.
        private static Host.Commands Started(string profile, ScreenManager.ScreenType screen)
        {
            Host.Commands commands = Boot.PastConsent(profile);
            commands.Tap("MainMenuController", "SimulatePressMenuButton", screen.ToString());
            PassTutorialDialog(commands);
            return commands;
        }

        // A first visit's tutorial (Upgrades, Inventory) is one dialog the player taps away.
        private static void PassTutorialDialog(Host.Commands commands)
        {
            // Taps only while a tutorial is active, so later visits to a screen pass through
            // untouched.
            if (GameSceneManager.Instance.TutorialManager.IsActiveTutorial)
            {
                commands.Tap("Button", "Press");
            }
        }

        // The back key closes the reward dialogs, one at a time.
        private static void CloseDialogs(Host.Commands commands)
        {
            // The cap of five presses bounds the loop if back does not close a dialog.
            for (int i = 0; i < 5 && GameSceneManager.Instance.DialogManager.IsActivated; i++)
            {
                commands.Run("key Escape");
            }
        }

        // Upgrades: a level is bought for its price and kept over a new start; too little money and
        // a locked upgrade are refused.
        [Fact]
        public void UpgradeBuysLevelKeptOverRestartAndRefusesLockedOrUnaffordable()
        {
            string profile = Boot.NewProfile();
            Host.Commands commands = Started(profile, ScreenManager.ScreenType.Upgrades);
            PlayerUpgrades upgrades = PlayerData.Instance.Upgrades;
            // A new profile starts with 10 money.
            Assert.Equal(10f, PlayerData.Instance.MoneyValue, 3);

            commands.Tap("UpgradeItemUI#0", "OnUpgradeClick"); // sticker XP, 5 for level 1
            Assert.Equal(1, upgrades.GetUpgrade(PlayerUpgrades.KEY_XP_STICKER).currLevel);
            // Level 1 costs 5, so 10 - 5 leaves 5, and the next level's price of 8 is shown.
            Assert.Equal(5f, PlayerData.Instance.MoneyValue, 3);
            Assert.Contains(Util.GetFormattedMoney(8f), Host.Commands.Screen());
            commands.Tap("UpgradeItemUI#0", "OnUpgradeClick"); // 8 is more than the 5 left
            commands.Tap("UpgradeItemUI#1", "OnUpgradeClick"); // better stickers: rank 2
            // Both refused taps leave levels and money as they were: level 1, level 0, money 5.
            Assert.Equal(1, upgrades.GetUpgrade(PlayerUpgrades.KEY_XP_STICKER).currLevel);
            Assert.Equal(0, upgrades.GetUpgrade(PlayerUpgrades.KEY_BETTER_STICKER).currLevel);
            Assert.Equal(5f, PlayerData.Instance.MoneyValue, 3);
            // Quitting ends the session; the next Started reloads the same profile and must see
            // level 1 and money 5.
            commands.Run("quit");

            Started(profile, ScreenManager.ScreenType.Upgrades);
            Assert.Equal(1, PlayerData.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_XP_STICKER).currLevel);
            Assert.Equal(5f, PlayerData.Instance.MoneyValue, 3);
            Assert.Contains("10 %", Host.Commands.Screen());
        }

        // An upgrade's price and value follow its level; at the last level the price is 0 and
        // shows as max, and no further level is bought.
        [Fact]
        public void UpgradePriceAndValueFollowLevelUpToMax()
        {
            Boot.ToGame();
            UpgradeItem money = PlayerData.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_WHEEL_MONEY);
            // Worked numbers: level 0 gives value 3 at price 25; one level later, value 7 at price
            // 40.
            Assert.Equal(3f, money.GetCurrentValue());
            Assert.Equal(25f, money.GetCurrentPrice());
            money.Upgrade();
            Assert.Equal(7f, money.GetCurrentValue());
            Assert.Equal(40f, money.GetCurrentPrice());
            // Twelve more calls reach maxLevel; there the price is 0 and its text is the localized
            // Max label.
            for (int i = 0; i < 12; i++)
            {
                money.Upgrade();
            }
            Assert.Equal(money.maxLevel, money.currLevel);
            Assert.Equal(250f, money.GetCurrentValue());
            Assert.Equal(0f, money.GetCurrentPrice());
            Assert.Equal(I2.Loc.LocalizationManager.GetTranslation("Button.Max"), money.GetCurrentPriceStr());
        }

        // Quests: the second and third slots are locked at the first rank; an unfinished quest is
        // skipped after a rewarded ad, only online; a finished one notifies the menu and pays.
        [Fact]
        public void QuestSkipsAfterAdOnlineAndFinishedQuestNotifiesAndPays()
        {
            Host.Commands commands = Started(Boot.NewProfile(), ScreenManager.ScreenType.Quests);
            PlayerData data = PlayerData.Instance;
            // At the first rank only slot 0 has a quest; slot 1 is null and shown as locked.
            Assert.Null(data.Quests.GetQuest(1));
            Assert.Contains("Quest 2 (locked)", Host.Commands.Screen());

            Quest first = data.Quests.GetQuest(0);
            // Offline, the skip is refused: the same quest object stays in slot 0 and an info
            // dialog opens.
            InternetReachabilityVerifier.SimulateOffline(true);
            commands.Tap("QuestItemUI#0", "OnButtonClicked");
            Assert.Same(first, data.Quests.GetQuest(0));
            Assert.Equal(Dialog.Type.InfoDialog, GameSceneManager.Instance.DialogManager.activeDialogType);
            InternetReachabilityVerifier.SimulateOffline(false);
            // Back closes the info dialog before the online retry.
            commands.Run("key Escape");
            commands.Tap("QuestItemUI#0", "OnButtonClicked");
            Quest quest = data.Quests.GetQuest(0);
            // Online, the rewarded ad replaces the quest with one of another type and counts one
            // ad watched.
            Assert.NotSame(first, quest);
            Assert.NotEqual(first.Type, quest.Type);
            Assert.Equal(1, data.Stats.GetStat(Stats.Type.adsWatched).Value);

            commands.Tap("MainMenuController", "SimulatePressMenuButton", "Inventory");
            PassTutorialDialog(commands);
            // Value - 1 leaves the quest unfinished; after the further 5, Progress equals Value
            // and goes no higher.
            data.Quests.CheckProgress(quest.Type, quest.Value - 1);
            Assert.False(quest.IsCompleted());
            data.Quests.CheckProgress(quest.Type, 5);
            Assert.True(quest.IsCompleted());
            Assert.Equal(quest.Value, quest.Progress);
            // Completion records a notification for the Quests menu button in PlayerPrefs under
            // "not_" plus the screen name.
            Assert.Equal(1, PlayerPrefs.GetInt("not_" + ScreenManager.ScreenType.Quests));

            commands.Tap("MainMenuController", "SimulatePressMenuButton", "Quests");
            Assert.Contains(I2.Loc.LocalizationManager.GetTranslation("Button.Claim"), Host.Commands.Screen());
            float money = data.MoneyValue;
            // Claiming pays RewardVal, counts one completed quest, and slot 0 then holds a quest
            // at progress 0.
            commands.Tap("QuestItemUI#0", "OnButtonClicked");
            Assert.Equal(money + quest.RewardVal, data.MoneyValue, 3);
            Assert.Equal(1, data.Stats.GetStat(Stats.Type.questsCompleted).Value);
            Assert.Equal(0f, data.Quests.GetQuest(0).Progress);
        }

        // Lucky wheel: the first spin is free and gives a skin; then a free spin is used before
        // an ad; the reward arrives when the wheel stops; "upgrade" opens the wheel's upgrades.
        [Fact]
        public void WheelFirstSpinGivesSkinThenFreeSpinThenAdAndUpgradeOpensTab()
        {
            Host.Commands commands = Started(Boot.NewProfile(), ScreenManager.ScreenType.Ads);
            PlayerData data = PlayerData.Instance;
            Assert.Contains(I2.Loc.LocalizationManager.GetTranslation("Button.FreeSpin"), Host.Commands.Screen());

            // The spin runs until Engine.Settle lets the wheel stop; only then does the skin
            // arrive and the spin count.
            Object.FindObjectOfType<AdsScreen>().OnSpinPressed();
            Assert.True(AdsScreen.IsInprogress);
            Assert.Empty(data.Inventory.Weapons);
            Engine.Settle();
            Assert.False(AdsScreen.IsInprogress);
            Assert.Single(data.Inventory.Weapons);
            Assert.Equal(1, data.Stats.GetStat(Stats.Type.wheelSpins).Value);
            CloseDialogs(commands);
            // After the first spin the button label changes from free spin to spin.
            Assert.Contains(I2.Loc.LocalizationManager.GetTranslation("Button.Spin"), Host.Commands.Screen());

            // A granted free spin is used before any ad: FreeSpins falls to 0 and no ad is
            // counted.
            data.FreeSpins.Add(1);
            commands.Tap("AdsScreen", "OnSpinPressed");
            Assert.Equal(0, data.FreeSpins.Value);
            Assert.Equal(0, data.Stats.GetStat(Stats.Type.adsWatched).Value);
            // With no free spin left, the spin takes an ad; wheelSpins reaches 3, counting the
            // first, free and ad spins.
            commands.Tap("AdsScreen", "OnSpinPressed");
            Assert.Equal(1, data.Stats.GetStat(Stats.Type.adsWatched).Value);
            Assert.Equal(3, data.Stats.GetStat(Stats.Type.wheelSpins).Value);

            CloseDialogs(commands);
            // The upgrade button switches the menu to Upgrades, where the wheel money upgrade is
            // listed.
            commands.Tap("AdsScreen", "OnUpgradePressed");
            Assert.Equal(ScreenManager.ScreenType.Upgrades, GameSceneManager.Instance.mainMenu.ActiveButton.Type);
            Assert.Contains("Wheel money", Host.Commands.Screen());
        }

        // Each reward kind lands on its own part of the wheel and pays its own kind.
        [Fact]
        public void WheelRewardKindsLandInTheirSectorsAndPayTheirKind()
        {
            Boot.ToGame();
            PlayerData data = PlayerData.Instance;
            LuckyWheel wheel = new LuckyWheel();
            wheel.GenerateReward(true);
            // GenerateReward(true), the first-spin case, always yields a skin.
            Assert.Equal(LuckyWheel.Type.Skin, wheel.GetReward());
            (float Min, float Max)[][] sectors =
            {
                null,
                new[] { (70f, 109f), (262f, 301f) },
                new[] { (28f, 67f), (220f, 260f) },
                new[] { (113f, 150f), (304f, 342f) },
                new[] { (0f, 24f), (179f, 215f) },
                new[] { (155f, 175f) },
            };
            // Index by (int)kind; entry 0 is null, so a kind with value 0 must never be drawn, and
            // each other entry lists the inclusive angle ranges where that kind may stop.
            var seen = new System.Collections.Generic.HashSet<LuckyWheel.Type>();
            // Up to 300 draws, stopping once five kinds have appeared; the final assert fails if
            // any kind never came up.
            for (int i = 0; i < 300 && seen.Count < 5; i++)
            {
                wheel.GenerateReward(false);
                LuckyWheel.Type kind = wheel.GetReward();
                float angle = wheel.GetRotation();
                Assert.Contains(sectors[(int)kind], s => angle >= s.Min && angle <= s.Max);
                float money = data.MoneyValue;
                int weapons = data.Inventory.Weapons.Count;
                int cases = data.Inventory.Cases.Values.Sum();
                int xp = data.Boosts.GetXPCount();
                // With these arguments, as asserted below, Money adds 3, XPBoost adds 2 XP boosts,
                // Skin and Case each add one item, and GameBoost leaves the clicker boost
                // available; every other total stays unchanged.
                wheel.RewardItem(new[] { 0f, 1f }, new[] { 0f, 5f }, 3f, 1, 2, false, false);
                Assert.Equal(kind == LuckyWheel.Type.Money ? money + 3f : money, data.MoneyValue, 3);
                Assert.Equal(kind == LuckyWheel.Type.Skin ? weapons + 1 : weapons, data.Inventory.Weapons.Count);
                Assert.Equal(kind == LuckyWheel.Type.Case ? cases + 1 : cases, data.Inventory.Cases.Values.Sum());
                Assert.Equal(kind == LuckyWheel.Type.XPBoost ? xp + 2 : xp, data.Boosts.GetXPCount());
                Assert.True(kind != LuckyWheel.Type.GameBoost || data.Boosts.IsAvailableClicker());
                seen.Add(kind);
            }
            Assert.Equal(5, seen.Count);
        }
    }
}
