using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PinsTests
    {
        private const int Ember = 2; // row 1 of the first series: $20+ item, 2 M249s, 3 rare items

        private static WeaponItem Weapon(int id, bool statrak, bool souvenir, float floatVal)
        {
            return WeaponGenerator.Generate(DatabaseManager.Instance.GetWeapon(id), statrak, souvenir, floatVal);
        }

        // Boots with the items in the inventory, accepts the ad consent and opens the Pins screen.
        private static Commands OpenPins(string profile, System.Func<Item[]> items = null)
        {
            Commands commands = Boot.PastConsent(profile);
            foreach (Item item in items?.Invoke() ?? new Item[0])
            {
                PlayerData.Instance.Inventory.AddWeapon(item, false);
            }
            commands.Tap("MainMenuController", "SimulatePressMenuButton", "Achievements");
            return commands;
        }

        // The Ember pin's items: a knife worth $20 and more, and five M249s of rarity 2.
        private static Item[] EmberItems()
        {
            return new Item[] { Weapon(705, false, false, 0.5f) }.Concat(Enumerable.Range(0, 5).Select(i => Weapon(20, false, false, 0.2f))).ToArray();
        }

        // The item tiles of the task dialog, as the taps count them among the active tiles.
        private static List<int> Cells()
        {
            List<Component> all = Commands.Active(typeof(WeaponItemUI));
            return Enumerable.Range(0, all.Count).Where(i => all[i].GetComponentInParent<PinChallengeItemDialog>() != null).ToList();
        }

        // From the open challenge dialog: picks the task, selects the first count items, hands them in.
        private static void HandIn(Commands commands, int task, int count)
        {
            commands.Tap("ChallengeTaskUI#" + task, "OnButtonClicked");
            foreach (int cell in Cells().Take(count))
            {
                commands.Tap("WeaponItemUI#" + cell, "OnClicked");
            }
            commands.Tap("PinChallengeItemDialog", "OnCompletePressed");
        }

        private static bool Done(int task)
        {
            ChallengeTaskUI row = (ChallengeTaskUI)Commands.Active(typeof(ChallengeTaskUI))[task];
            return ((GameObject)typeof(ChallengeTaskUI).GetField("goCompleted", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(row)).activeSelf;
        }

        // The screen: each series tab lists its pins with progress, locked above the player's rank;
        // the third tab is coming soon.
        [Fact]
        public void SeriesTabsListPinsWithProgressAndRankLocks()
        {
            Commands commands = OpenPins(null);
            string screen = Commands.Screen();
            Assert.Contains("Start\nDawn Pin\n0/2\nReward: 3x Copperleaf Case".Replace("\n", System.Environment.NewLine), screen);
            Assert.Contains("Unlocks at rank Private\nFrostline Pin\n0/4\nReward: MAC-10 | Paper Lantern (Field-Tested)".Replace("\n", System.Environment.NewLine), screen);
            commands.Tap("AchievementsScreen", "OnSideMenuBtnClicked", "1");
            Assert.Contains("Falcon Pin", Commands.Screen());
            Assert.DoesNotContain("Dawn Pin", Commands.Screen());
            commands.Tap("AchievementsScreen", "OnSideMenuBtnClicked", "2");
            Assert.Contains("Pins 3 coming soon", Commands.Screen());
            Assert.DoesNotContain("Falcon Pin", Commands.Screen());
        }

        // A task: only the items that meet its type and restrictions are listed; the count asked is
        // handed in, leaves the inventory and is recorded; the challenge shows the task done, its
        // rewards, and the screen the progress.
        [Fact]
        public void HandingInTheAskedItemsRecordsTheTask()
        {
            Item[] items = null;
            Commands commands = OpenPins(null, () => items = EmberItems());
            commands.Tap("ChallengeItemUI#1", "OnOpenPressed");
            Assert.Equal(Dialog.Type.PinChallenge, GameSceneManager.Instance.DialogManager.activeDialogType);
            Assert.Contains("$120.00\n2x Doodle Sticker Capsule\nM249 | Iron Lattice (FN)".Replace("\n", System.Environment.NewLine), Commands.Screen());
            Assert.False(Done(0));

            commands.Tap("ChallengeTaskUI#1", "OnButtonClicked");
            Assert.Equal(5, Cells().Count);
            commands.Tap("PinChallengeItemDialog", "OnCompletePressed"); // none selected: refused
            Assert.False(PlayerData.Instance.Pins.IsTaskCompleted(Ember, 1));
            commands.Run("key Escape");

            HandIn(commands, 0, 1);
            Assert.DoesNotContain(items[0], PlayerData.Instance.Inventory.Weapons);
            Assert.Equal(5, PlayerData.Instance.Inventory.Weapons.Count);
            Assert.True(PlayerData.Instance.Pins.IsTaskCompleted(Ember, 0));
            Assert.Equal(Dialog.Type.PinChallenge, GameSceneManager.Instance.DialogManager.activeDialogType);
            Assert.True(Done(0));
            Assert.False(Done(1));
            Assert.Contains("Ember Pin" + System.Environment.NewLine + "1/3", Commands.Screen());
        }

        // Claim: only once every task is done; it pays money, cases and the skin (StatTrak where the
        // skin offers StatTrak), marks the pin claimed, and the row shows it claimed after a restart.
        [Fact]
        public void ClaimPaysTheRewardsOnceEveryTaskIsDone()
        {
            string profile = Boot.NewProfile();
            Commands commands = OpenPins(profile, EmberItems);
            commands.Tap("ChallengeItemUI#1", "OnOpenPressed");
            HandIn(commands, 0, 1);
            HandIn(commands, 1, 2);
            commands.Run("key Escape");
            commands.Tap("ChallengeItemUI#1", "OnOpenPressed");
            Assert.Equal(Dialog.Type.PinChallenge, GameSceneManager.Instance.DialogManager.activeDialogType);
            Assert.Equal(10f, PlayerData.Instance.MoneyValue, 3);
            HandIn(commands, 2, 3);
            commands.Run("key Escape");
            Assert.Empty(PlayerData.Instance.Inventory.Weapons);
            Assert.Contains("Claim reward\nEmber Pin\n3/3\nReward: $120.00 + 2x Doodle Sticker Capsule + M249 | Iron Lattice (Factory New)".Replace("\n", System.Environment.NewLine), Commands.Screen());

            commands.Tap("ChallengeItemUI#1", "OnOpenPressed");
            Assert.Equal(130f, PlayerData.Instance.MoneyValue, 3);
            Assert.Equal(2, PlayerData.Instance.Inventory.Cases[1001]);
            WeaponItem skin = (WeaponItem)Assert.Single(PlayerData.Instance.Inventory.Weapons);
            Assert.Equal(20, skin.id);
            Assert.True(skin.statrak);
            Assert.False(skin.souvenier);
            Assert.Equal(DatabaseManager.Instance.GetWeapon(20).pricesStatrak[0], skin.price, 3);
            Assert.Equal(-1, PlayerData.Instance.Pins.GetCompletedTasksCount(Ember));
            Assert.DoesNotContain("Claim reward", Commands.Screen());
            commands.Run("quit");

            OpenPins(profile);
            Assert.Contains("Ember Pin" + System.Environment.NewLine + "3/3", Commands.Screen());
            Assert.DoesNotContain("Claim reward", Commands.Screen());
            Assert.True(PlayerData.Instance.Pins.IsTaskCompleted(Ember, 2));
        }

        // Each restriction keeps only the items it names, and a task lists only its kind of item.
        [Fact]
        public void RestrictionsAndKindsFilterTheItems()
        {
            List<Item> all = null;
            Commands commands = OpenPins(null, () => (all = new List<Item>
            {
                Weapon(20, true, false, 0.03f),  // M249, rarity 2, case 38, FN
                Weapon(305, false, true, 0.2f),  // type 21, rarity 3, case 301, FT
                Weapon(705, true, false, 0.5f),  // worth $63 and more
                new StickerItem(905, 0.1, 1),
            }).ToArray());
            Item gun = all[0], souvenir = all[1], knife = all[2], sticker = all[3];
            var expected = new (PinTemplateQuest.PinTemplateQuestRestriction.Type Type, int Value, Item[] Kept)[]
            {
                (PinTemplateQuest.PinTemplateQuestRestriction.Type.ID, 905, new Item[] { sticker }),
                (PinTemplateQuest.PinTemplateQuestRestriction.Type.MinValue, 20, new Item[] { knife }),
                (PinTemplateQuest.PinTemplateQuestRestriction.Type.Rarity, 2, new Item[] { gun }),
                (PinTemplateQuest.PinTemplateQuestRestriction.Type.Case, 301, new Item[] { souvenir }),
                (PinTemplateQuest.PinTemplateQuestRestriction.Type.Statrak, 0, new Item[] { gun, knife }),
                (PinTemplateQuest.PinTemplateQuestRestriction.Type.Souvenir, 0, new Item[] { souvenir }),
                (PinTemplateQuest.PinTemplateQuestRestriction.Type.Type, 21, new Item[] { souvenir }),
                (PinTemplateQuest.PinTemplateQuestRestriction.Type.Wear, 0, new Item[] { gun }),
            };
            foreach (var e in expected)
            {
                Assert.Equal(e.Kept, PlayerData.Instance.Inventory.FilterItemsBy(all, e.Type, e.Value));
            }

            // The Dawn pin: a StatTrak gun (the StatTrak knife is no gun), then sticker 905.
            commands.Tap("ChallengeItemUI#0", "OnOpenPressed");
            commands.Tap("ChallengeTaskUI#0", "OnButtonClicked");
            Assert.Contains("M249 / Iron Lattice", Commands.Screen());
            Assert.Single(Cells());
            commands.Run("key Escape");
            commands.Tap("ChallengeTaskUI#1", "OnButtonClicked");
            Assert.Single(Cells());
        }
    }
}
