/*
 * Drives the inventory's skins list through the host's taps and checks both the screen text and
 * PlayerData.Instance. Each test builds its profile through Profile, which adds XP to reach a
 * rank, fills the inventory through the game's own calls and restarts, so every check runs against
 * items loaded back from the save. Expected texts use the same localisation terms and money
 * formatting the game uses, and Value adds a weapon's sticker price to its own price. Cells are
 * found by the container they sit under, because the host numbers taps across every active
 * WeaponItemUI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // Inventory › Skins: the list, selling, moving, filtering, the weapon detail and stickers.
    public class SkinsTests
    {
        // A profile made through the game's own code: the rank reached with its XP, the items,
        // then a quit; what returns is the next start from that profile, on the inventory.
        private static Commands Profile(int rank, Action<PlayerInventory> fill, string profile = null)
        {
            profile = profile ?? Boot.NewProfile();
            Commands commands = Boot.ToGame(profile);
            commands.Tap("GDPRDialog", "OnPositiveClicked");
            // XP_VALUES[rank - 1] is the amount added for a rank; for example rank 3 adds
            // XP_VALUES[2], and rank 0 adds nothing and leaves the profile at its start.
            PlayerData.Instance.Xp.Add(rank > 0 ? (int)RankController.XP_VALUES[rank - 1] : 0);
            // Lets the engine settle after the XP gain, so its effects happen before the items are
            // added.
            Engine.Settle();
            fill(PlayerData.Instance.Inventory);
            // The quit saves and the new start loads, so the returned session holds the items as
            // read back from disk, not the objects fill created.
            commands.Run("quit");
            return Boot.ToGame(profile);
        }

        private static WeaponItem Weapon(int id, bool statrak = false, params int[] stickers)
        {
            WeaponItem weapon = WeaponGenerator.Generate(DatabaseManager.Instance.GetWeapon(id), statrak, false);
            // With no sticker ids the weapon keeps null stickers rather than an empty array; the
            // sell test finds its stickered weapon by stickers != null.
            weapon.stickers = stickers.Length > 0 ? stickers : null;
            return weapon;
        }

        private static StickerItem Sticker(int id)
        {
            StickerTemplate template = DatabaseManager.Instance.GetSticker(id);
            // Price and rarity come from the database template, so a sticker's expected value
            // matches what the game itself assigns.
            return new StickerItem(id, template.price, template.rarity);
        }

        private static List<Item> Category(int category)
        {
            return PlayerData.Instance.Inventory.GetWeaponsByCategory(category);
        }

        // The cells of the list the container of type T holds, top to bottom.
        private static List<WeaponItemUI> Cells<T>()
        {
            // The same WeaponItemUI type serves both the skins list and the apply-stickers dialog,
            // so only cells under a parent of type T are kept.
            return Commands.Active(typeof(WeaponItemUI)).Where(c => c.GetComponentInParent<T>() != null).Cast<WeaponItemUI>().ToList();
        }

        // Taps the i-th cell of that list through the host's tap.
        private static void TapCell<T>(Commands commands, int i)
        {
            // The host counts cells among all active WeaponItemUI, so the i-th cell of T's list is
            // tapped by its position in that whole list.
            commands.Tap("WeaponItemUI#" + Commands.Active(typeof(WeaponItemUI)).IndexOf(Cells<T>()[i]), "OnClicked");
        }

        private static string T(string term, params object[] args)
        {
            // Formats the translated term for the current language, so expected texts still match
            // after the language changes.
            return string.Format(LocalizationManager.GetTranslation(term), args);
        }

        private static double Value(Item item)
        {
            // A weapon's value adds its stickerPrice; a sticker item counts its price alone.
            return item.price + (item is WeaponItem weapon ? weapon.stickerPrice : 0);
        }

        private static bool Shown(Component c)
        {
            // Visibility is read from the Canvas being enabled, not from whether the object is
            // active.
            return c.GetComponent<Canvas>().enabled;
        }

        // The list shows a cell per item with its price; a locked category shows its unlock rank.
        [Fact]
        public void ListShowsItemsAndLockedCategoryItsUnlockRank()
        {
            Commands commands = Profile(0, inv =>
            {
                inv.AddWeapon(Weapon(10), false);
                inv.AddWeapon(Sticker(901), false);
            });
            Assert.Equal(2, Cells<SkinsSubScreen>().Count);
            string screen = Commands.Screen();
            Assert.Contains(T("Inventory.TotalItems", 2), screen);
            Assert.All(PlayerData.Instance.Inventory.Weapons, w => Assert.Contains(Util.GetFormattedMoney(w.price), screen));

            // Side menu button 2 shows category 1, whose unlock rank is above rank 0, so the list
            // is empty and shows the rank to reach.
            commands.Tap("InventoryScreen", "OnSideMenuBtnClicked", "2");
            Assert.Empty(Cells<SkinsSubScreen>());
            Assert.Contains(T("Basic.UnlockAt", LocalizationManager.GetTranslation("Rank." + GamesConfig.GetCategoryFeature(1).unlockLevel)), Commands.Screen());
        }

        // Selling pays price plus stickers (half each sticker's price) in money; chips are offered
        // only once gambling is unlocked, and pay money × 100 to the nearest chip.
        [Fact]
        public void SellPaysStickersInMoneyAndChipsOnlyOnceGamblingIsUnlocked()
        {
            // One rank below the gambling unlock, so the chips button must not appear.
            Commands commands = Profile(GamesConfig.GetGamblingUnlockLevel() - 1, inv =>
            {
                inv.AddWeapon(Weapon(11, true, 901, 902), false);
                inv.AddWeapon(Sticker(903), false);
                inv.AddWeapon(Weapon(12), false);
            });
            List<Item> items = Category(0);
            WeaponItem stickered = items.OfType<WeaponItem>().Single(w => w.stickers != null);
            // The weapon's stickerPrice is half the summed prices of its stickers 901 and 902.
            Assert.Equal((DatabaseManager.Instance.GetSticker(901).price + DatabaseManager.Instance.GetSticker(902).price) / 2, stickered.stickerPrice, 6);
            // Toggle 1 turns taps on cells into selection for selling instead of opening the
            // detail.
            commands.Tap("InventoryToggleButtons", "OnButtonClicked", "1");
            Assert.DoesNotContain(T("Button.ToChips.Format", Util.GetFormattedCoins(0)), Commands.Screen());
            TapCell<SkinsSubScreen>(commands, items.IndexOf(stickered));
            TapCell<SkinsSubScreen>(commands, items.FindIndex(i => i is StickerItem));
            // Only the stickered weapon and the sticker are selected; weapon 12 stays and is the
            // one item left afterwards.
            double sold = Value(stickered) + items.OfType<StickerItem>().Single().price;
            Assert.Contains(T("Button.Sell.Format", Util.GetFormattedMoney(sold)), Commands.Screen());
            float money = PlayerData.Instance.MoneyValue;
            commands.Tap("InventoryButtonGroup", "OnClick", "0");
            Assert.Equal(money + (float)sold, PlayerData.Instance.MoneyValue, 4);
            Assert.Single(PlayerData.Instance.Inventory.Weapons);
            Assert.Single(Cells<SkinsSubScreen>());

            // A second profile at exactly the unlock rank, where the chips button is offered.
            commands = Profile(GamesConfig.GetGamblingUnlockLevel(), inv =>
            {
                inv.AddWeapon(Weapon(11, true, 901), false);
                inv.AddWeapon(Weapon(13), false);
            });
            commands.Tap("InventoryToggleButtons", "OnButtonClicked", "1");
            // Button 2 selects every cell, as the next check confirms.
            commands.Tap("InventoryButtonGroup", "OnClick", "2");
            Assert.All(Cells<SkinsSubScreen>(), c => Assert.True(c.IsSelected));
            // Chips are the total value times 100, rounded; for example $1.234 gives 123.4 and so
            // 123 chips.
            int chips = (int)Math.Round(PlayerData.Instance.Inventory.Weapons.Sum(Value) * 100.0);
            Assert.Contains(T("Button.ToChips.Format", Util.GetFormattedCoins(chips)), Commands.Screen());
            int coins = PlayerData.Instance.CoinsValue;
            commands.Tap("InventoryButtonGroup", "OnClick", "1");
            Assert.Equal(coins + chips, PlayerData.Instance.CoinsValue);
            Assert.Empty(PlayerData.Instance.Inventory.Weapons);
        }

        // Move offers the other unlocked categories and moves the selection into the chosen one.
        [Fact]
        public void MoveSendsSelectedItemsToTheChosenCategory()
        {
            // Rank exactly at category 1's unlock, so that category is open as a move target.
            Commands commands = Profile(GamesConfig.GetCategoryFeature(1).unlockLevel, inv =>
            {
                inv.AddWeapon(Weapon(10), false);
                inv.AddWeapon(Weapon(12), false);
            });
            commands.Tap("InventoryScreen", "OnSideMenuBtnClicked", "1");
            commands.Tap("InventoryToggleButtons", "OnButtonClicked", "0");
            // Kept as a reference before the move, so the later checks can follow the same object.
            Item moved = Category(0)[1];
            TapCell<SkinsSubScreen>(commands, 1);
            Assert.Contains(T("Skins.Move1itm"), Commands.Screen());
            commands.Tap("InventoryButtonGroup", "OnClick", "0");
            MoveItemsDialog dialog = UnityEngine.Object.FindObjectOfType<MoveItemsDialog>();
            Assert.True(Shown(dialog));
            // Of the five category buttons only index 1 is offered: category 0 holds the items
            // already, and categories 2 to 4 are not offered at this rank.
            Assert.Equal(new[] { false, true, false, false, false }, Enumerable.Range(0, 5).Select(i => dialog.transform.Find("goCategories" + i).gameObject.activeSelf));
            commands.Tap("MoveItemsDialog", "OnCategoryClicked", "1");

            Assert.Equal(1, moved.category);
            Assert.Single(Cells<SkinsSubScreen>());
            commands.Tap("InventoryScreen", "OnSideMenuBtnClicked", "2");
            // Assert.Same checks the very object was moved, not a copy made in category 1.
            Assert.Same(moved, Assert.Single(Category(1)));
            Assert.Single(Cells<SkinsSubScreen>());
        }

        // The filter dialog's show-only, rarity and sorting choices shape the list; a new name
        // reaches the side menu; all are saved.
        [Fact]
        public void FilterSortAndRenameShapeTheListAndAreSaved()
        {
            string profile = Boot.NewProfile();
            Commands commands = Profile(0, inv =>
            {
                inv.AddWeapon(Weapon(11, true), false);
                inv.AddWeapon(Weapon(13), false);
                inv.AddWeapon(Sticker(901), false);
            }, profile);
            commands.Tap("InventoryScreen", "OnSideMenuBtnClicked", "1");
            // Toggle 4 opens the filter dialog.
            commands.Tap("InventoryToggleButtons", "OnButtonClicked", "4");
            Assert.Equal(Dialog.Type.InventoryFilter, GameSceneManager.Instance.DialogManager.activeDialogType);
            commands.Tap("InventoryFilterDialog", "OnShowOnlyClicked", "2");
            Assert.Single(Cells<SkinsSubScreen>());
            // One of the three items is listed under this show-only choice.
            Assert.Contains(T("Inventory.Filtered", 1, 3), Commands.Screen());
            commands.Tap("InventoryFilterDialog", "OnShowOnlyClicked", "1");
            Assert.Single(Cells<SkinsSubScreen>());
            // Show-only 0 lifts that restriction, since the next count is taken over the whole
            // category.
            commands.Tap("InventoryFilterDialog", "OnShowOnlyClicked", "0");
            int rarity = DatabaseManager.Instance.GetWeapon(13).rarity;
            commands.Tap("InventoryFilterDialog", "OnRarityClicked", rarity.ToString());
            Assert.Equal(Category(0).Count(i => i.rarity == rarity), Cells<SkinsSubScreen>().Count);
            commands.Tap("InventoryFilterDialog", "OnSortingClicked", "1");
            // Sorting 1 reorders Inventory.Weapons itself by descending price, not just the cells.
            List<double> prices = PlayerData.Instance.Inventory.Weapons.Select(i => i.price).ToList();
            Assert.Equal(prices.OrderByDescending(p => p), prices);
            commands.Run("type #1 Knives");
            commands.Tap("InventoryFilterDialog", "OnOkPressed");
            Assert.Contains("Knives", Commands.Screen());
            commands.Run("quit");

            Boot.ToGame(profile);
            PlayerInventory inventory = PlayerData.Instance.Inventory;
            Assert.Equal("Knives", inventory.categoryNames[0]);
            Assert.Equal(new[] { rarity }, inventory.RarityFiter);
            Assert.Equal(1, inventory.Sorting);
            Assert.Contains("Knives", Commands.Screen());
        }

        // A cell in detail mode opens the weapon: wear, price with stickers, slots; it sells,
        // changes to chips, moves and shares from there.
        [Fact]
        public void DetailShowsTheWeaponAndSellsChangesMovesAndShares()
        {
            Commands commands = Profile(GamesConfig.GetGamblingUnlockLevel(), inv =>
            {
                inv.AddWeapon(Weapon(11, true, 901), false);
                inv.AddWeapon(Weapon(12), false);
                inv.AddWeapon(Weapon(13), false);
            });
            commands.Tap("InventoryScreen", "OnSideMenuBtnClicked", "1");
            // The slot title expects one of four filled, so the third cell must be the weapon
            // carrying one sticker.
            WeaponItem weapon = (WeaponItem)Category(0)[2];
            TapCell<SkinsSubScreen>(commands, 2);
            // Without a toggle, tapping a cell opens the weapon detail as the CaseOpenResult
            // dialog.
            Assert.Equal(Dialog.Type.CaseOpenResult, GameSceneManager.Instance.DialogManager.activeDialogType);
            string screen = Commands.Screen();
            Assert.Contains(Util.GetWeaponWearShort(weapon.floatVal), screen);
            Assert.Contains(T("Button.Sell.Format", Util.GetFormattedMoney(Value(weapon))), screen);
            Assert.Contains(T("CaseDetail.StickerTitle", 1, 4), screen);
            // The share writes its result to the console, so output is captured into log for the
            // tap and the old writer put back before the check.
            System.IO.TextWriter console = Console.Out;
            System.IO.StringWriter log = new System.IO.StringWriter();
            Console.SetOut(log);
            commands.Tap("CaseOpenResultDialog", "OnShareClicked");
            Console.SetOut(console);
            Assert.Contains("[NatShare] shared an image", log.ToString());
            int coins = PlayerData.Instance.CoinsValue;
            commands.Tap("CaseOpenResultDialog", "OnChangeCoinsClicked");
            // The change pays round(value × 100) chips and closes the dialog.
            Assert.Equal(coins + (int)Math.Round(Value(weapon) * 100.0), PlayerData.Instance.CoinsValue);
            Assert.False(GameSceneManager.Instance.DialogManager.IsActivated);

            // After the exchange two items are left, so the index is read again.
            Item moved = Category(0)[1];
            TapCell<SkinsSubScreen>(commands, 1);
            commands.Tap("CaseOpenResultDialog", "OnMoveClicked");
            commands.Tap("MoveItemsDialog", "OnCategoryClicked", "1");
            Assert.Equal(1, moved.category);

            Item sold = Category(0)[0];
            float money = PlayerData.Instance.MoneyValue;
            TapCell<SkinsSubScreen>(commands, 0);
            commands.Tap("CaseOpenResultDialog", "OnSellClicked");
            // The sold item carries no stickers, so its price alone is paid.
            Assert.Equal(money + (float)sold.price, PlayerData.Instance.MoneyValue, 4);
            Assert.Empty(Cells<SkinsSubScreen>());
            // Only the moved item remains, now in category 1, and the category 0 list is empty.
            Assert.Equal(new[] { moved }, PlayerData.Instance.Inventory.Weapons);
        }

        // An empty slot opens the owned stickers; no more than the free slots can be chosen, a
        // choice stays shown when the list is rebuilt, and applying moves them onto the weapon.
        [Fact]
        public void ApplyStickersFillsFreeSlotsAndTakesTheStickers()
        {
            Commands commands = Profile(0, inv =>
            {
                // Three of the four slots are taken, so one stays free.
                inv.AddWeapon(Weapon(10, false, 901, 901, 902), false);
                inv.AddWeapon(Sticker(903), false);
                inv.AddWeapon(Sticker(904), false);
            });
            WeaponItem weapon = PlayerData.Instance.Inventory.Weapons.OfType<WeaponItem>().Single();
            StickerItem[] stickers = PlayerData.Instance.Inventory.GetStickers().ToArray();
            TapCell<SkinsSubScreen>(commands, PlayerData.Instance.Inventory.Weapons.IndexOf(weapon));
            // Slot 0 holds a sticker, so tapping it keeps the detail open; slot 3 is empty and
            // opens the sticker picker.
            commands.Tap("CaseOpenResultDialog", "OnStickerItemClicked", "0");
            Assert.Equal(Dialog.Type.CaseOpenResult, GameSceneManager.Instance.DialogManager.activeDialogType);
            commands.Tap("CaseOpenResultDialog", "OnStickerItemClicked", "3");
            Assert.Equal(Dialog.Type.ApplyStickers, GameSceneManager.Instance.DialogManager.activeDialogType);
            Assert.Contains(T("ApplyStickers.SubTitle", 1), Commands.Screen());
            Assert.Equal(2, Cells<ApplyStickersDialog>().Count);
            // With one free slot the second tap is refused, which leaves the selection as true
            // then false.
            TapCell<ApplyStickersDialog>(commands, 0);
            TapCell<ApplyStickersDialog>(commands, 1);
            Assert.Equal(new[] { true, false }, Cells<ApplyStickersDialog>().Select(c => c.IsSelected));
            // Rebuilding the cells must keep the choice, so selection has to live in the dialog
            // rather than in a cell.
            UnityEngine.Object.FindObjectOfType<ApplyStickersDialog>().transform.Find("scroll").GetComponent<LoopVerticalScrollRect>().RefillCells();
            Assert.Equal(new[] { true, false }, Cells<ApplyStickersDialog>().Select(c => c.IsSelected));

            commands.Tap("ApplyStickersDialog", "OnApplyPressed");
            // The chosen sticker goes into the free fourth slot after the three already there.
            Assert.Equal(new[] { 901, 901, 902, stickers[0].id }, weapon.stickers);
            Assert.Equal(weapon.stickers.Sum(id => DatabaseManager.Instance.GetSticker(id).price / 2), weapon.stickerPrice, 6);
            // The applied sticker leaves the inventory; the other one stays.
            Assert.Equal(new[] { stickers[1] }, PlayerData.Instance.Inventory.GetStickers());
            Assert.Equal(Dialog.Type.CaseOpenResult, GameSceneManager.Instance.DialogManager.activeDialogType);
            Assert.Contains(T("CaseDetail.StickerTitle", 4, 4), Commands.Screen());
        }

        // Coming back to the inventory opens the skin category it was left on.
        [Fact]
        public void InventoryReopensOnTheCategoryItWasLeftOn()
        {
            Commands commands = Profile(GamesConfig.GetCategoryFeature(1).unlockLevel, inv =>
            {
                inv.AddWeapon(Weapon(10), false);
                inv.AddWeapon(Weapon(12), false);
                // Set before the quit, so the first item is saved in category 1.
                inv.Weapons[0].category = 1;
            });
            commands.Tap("InventoryScreen", "OnSideMenuBtnClicked", "2");
            commands.Tap("MainMenuController", "SimulatePressMenuButton", "Quests");
            // Leaving for the quests screen and coming back must reopen category 1, the tab it was
            // left on.
            commands.Tap("MainMenuController", "SimulatePressMenuButton", "Inventory");
            Assert.True(Shown(UnityEngine.Object.FindObjectOfType<SkinsSubScreen>()));
            // The skins sub-screen is shown and the trade-up one is not.
            Assert.False(Shown(UnityEngine.Object.FindObjectOfType<TradeupSubScreen>()));
            Assert.Single(Category(1));
            Assert.Single(Cells<SkinsSubScreen>());
            Assert.Contains(T("Inventory.TotalItemsCat", 1), Commands.Screen());
        }
    }
}
