using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Inventory › Cases: the list, the case detail, opening on the reels and the result dialogs.
    public class CasesTests
    {
        // A profile made for the run through the game's own PlayerData: a first start with the
        // consent given, the changes, then a quit, which saves.
        public static string Profile(Action<PlayerData> make)
        {
            string profile = Boot.NewProfile();
            Commands commands = Boot.ToGame(profile);
            commands.Tap("GDPRDialog", "OnPositiveClicked");
            make(PlayerData.Instance);
            commands.Run("quit");
            return profile;
        }

        private static Commands ToCases(Action<PlayerData> make)
        {
            Commands commands = Boot.ToGame(Profile(make));
            commands.Tap("InventoryScreen", "OnSideMenuBtnClicked", "6");
            return commands;
        }

        private static int Count<T>()
        {
            return Commands.Active(typeof(T)).Count;
        }

        private static int Reels()
        {
            return Commands.Active(typeof(CaseRollUI)).Count(c => c.GetComponentInParent<CaseOpenDialog>() != null);
        }

        private static float Stat(int id)
        {
            return PlayerData.Instance.Stats.GetStat(id).Value;
        }

        private static Dialog.Type ShownDialog()
        {
            return GameSceneManager.Instance.DialogManager.IsActivated ? GameSceneManager.Instance.DialogManager.activeDialogType : Dialog.Type.None;
        }

        // The list shows each owned stack (a souvenir stack under its negative id); select all
        // leaves out the case of cases and sells the rest at half price, souvenirs at their own.
        [Fact]
        public void CasesListOwnedStacksAndSellTheSelectionAtHalfPrice()
        {
            Commands commands = ToCases(data =>
            {
                data.Inventory.ChangeCaseCount(1, 4, false);
                data.Inventory.ChangeCaseCount(-301, 2, false);
                data.Inventory.ChangeCaseCount(601, 1, false);
            });
            float money = PlayerData.Instance.MoneyValue;
            string screen = Commands.Screen();
            Assert.Equal(3, Count<CaseItemUI>());
            Assert.Contains("Souvenir / The Harbor Collection", screen);
            Assert.Contains("Lucky Crate", screen);
            Assert.Contains("Open", screen);

            commands.Tap("InventoryToggleButtons#1", "OnButtonClicked", "1");
            commands.Tap("InventoryButtonGroup#1", "OnClick", "2");
            Assert.Contains("Sell $10.00", Commands.Screen()); // 4 x 0.5 / 2 + 2 x 9.0 / 2
            commands.Tap("InventoryButtonGroup#1", "OnClick", "0");
            Assert.Equal(money + 10f, PlayerData.Instance.MoneyValue, 3);
            Assert.Equal(new[] { 601 }, PlayerData.Instance.Inventory.Cases.Keys);
            Assert.Equal(1, Count<CaseItemUI>());
        }

        // Stacks that change while picked sell at their counts at the sale; one that is gone is
        // skipped.
        [Fact]
        public void SellPaysTheStacksAsTheyStandAtTheSale()
        {
            Commands commands = ToCases(data =>
            {
                data.Inventory.ChangeCaseCount(1, 4, false);
                data.Inventory.ChangeCaseCount(-301, 2, false);
            });
            float money = PlayerData.Instance.MoneyValue;
            commands.Tap("InventoryToggleButtons#1", "OnButtonClicked", "1");
            commands.Tap("InventoryButtonGroup#1", "OnClick", "2");
            PlayerData.Instance.Inventory.ChangeCaseCount(1, -2, false);
            PlayerData.Instance.Inventory.ChangeCaseCount(-301, -2, false);
            commands.Tap("InventoryButtonGroup#1", "OnClick", "0");
            Assert.Equal(money + 0.5f, PlayerData.Instance.MoneyValue, 3);
            Assert.Empty(PlayerData.Instance.Inventory.Cases);
        }

        // The detail lists the contents rarest first, drop chances for a special case, a price
        // popup per item, and sells one or all of the stack at half price.
        [Fact]
        public void DetailListsContentsByRarityWithPricesAndSellsOneOrAll()
        {
            Commands commands = ToCases(data =>
            {
                data.Inventory.ChangeCaseCount(1, 3, false);
                data.Inventory.ChangeCaseCount(9002, 1, false);
            });
            float money = PlayerData.Instance.MoneyValue;
            commands.Tap("InventoryToggleButtons#1", "OnButtonClicked", "0");
            commands.Tap("CaseItemUI#1", "OnClicked");
            Assert.Equal(Dialog.Type.CaseDetail, ShownDialog());
            Assert.Contains(0.05f.ToString("P2"), Commands.Screen());
            commands.Tap("CaseDetailDialog", "OnOkPressed");

            commands.Tap("CaseItemUI#0", "OnClicked");
            string screen = Commands.Screen();
            int special = screen.IndexOf("Special rare item"), rare = screen.IndexOf("Tec-9 / Storm Pane"), common = screen.IndexOf("P250 / Ember Fade");
            Assert.True(special >= 0 && special < rare && rare < common);
            Assert.Contains("Sell all $0.75", screen);
            commands.Tap("ItemUISimple#1", "OnClick");
            WeaponTemplate tec9 = DatabaseManager.Instance.GetWeapon(15);
            Assert.Contains("wear / FN / MW / FT / WW / BS", Commands.Screen());
            Assert.Contains("StatTrak / " + Util.GetFormattedMoney(tec9.pricesStatrak[0]), Commands.Screen());

            commands.Tap("CaseDetailDialog", "OnSellClicked");
            Assert.Equal(money + 0.25f, PlayerData.Instance.MoneyValue, 3);
            Assert.Equal(2, PlayerData.Instance.Inventory.Cases[1]);
            commands.Tap("CaseItemUI#0", "OnClicked");
            commands.Tap("CaseDetailDialog", "OnSellAllClicked");
            Assert.Equal(money + 0.75f, PlayerData.Instance.MoneyValue, 3);
            Assert.Equal(new[] { 9002 }, PlayerData.Instance.Inventory.Cases.Keys);
        }

        private static Commands ToCaseOpen(int rank, int count)
        {
            Commands commands = ToCases(data =>
            {
                data.Xp.Add((int)RankController.XP_VALUES[rank - 1]); // the rank follows the XP
                data.Inventory.ChangeCaseCount(1, count, false);
            });
            commands.Tap("CaseItemUI#0", "OnClicked");
            return commands;
        }

        // Open: one reel per case up to the rank's maximum; back closes before the roll, is
        // ignored while the reels roll and confirms after; the roll takes the cases and grants
        // items, XP and stats; fast open sends a player without premium to the Shop.
        [Fact]
        public void OpenRollsOneReelPerCaseAndGrantsTheDrops()
        {
            Commands commands = ToCaseOpen(2, 3);
            Assert.Equal(2, Reels());
            Assert.Contains("Open 3 fast", Commands.Screen());
            commands.Tap("CaseOpenDialog", "OnChangeCountPressed", "1");
            Assert.Equal(1, Reels());
            commands.Run("key Escape");
            Assert.Equal(Dialog.Type.None, ShownDialog());
            Assert.Equal(3, PlayerData.Instance.Inventory.Cases[1]);

            commands.Tap("CaseItemUI#0", "OnClicked");
            Assert.Equal(2, Reels());
            int xp = PlayerData.Instance.Xp.Value;
            UnityEngine.Object.FindObjectOfType<CaseOpenDialog>().OnRollClicked();
            commands.Run("key Escape");
            Assert.Equal(Dialog.Type.CaseOpen, ShownDialog());
            Assert.Contains("Confirm", Commands.Screen());
            Assert.Equal(1, PlayerData.Instance.Inventory.Cases[1]);
            Assert.Equal(2, PlayerData.Instance.Inventory.Weapons.Count);
            Assert.Equal(xp + 2 * (int)PlayerData.Instance.Upgrades.GetUpgrade("pu_xpcasse").GetCurrentValue(), PlayerData.Instance.Xp.Value);
            Assert.Equal(2f, Stat(201));
            Assert.Equal(2f, Enumerable.Range(205, 8).Sum(Stat));

            commands.Run("key Escape");
            Assert.Equal(Dialog.Type.CaseOpenNew, ShownDialog());
            commands.Tap("CaseOpenResultNew", "OnSellAllClicked");
            commands.Tap("CaseItemUI#0", "OnClicked");
            commands.Tap("CaseOpenDialog", "OnFastOpenClicked");
            Assert.Equal(BaseScreen.State.Active, UnityEngine.Object.FindObjectOfType<ShopDialog>().CurrState);
            Assert.Equal(1, PlayerData.Instance.Inventory.Cases[1]);
        }

        // The result shows a card per drop: selling one credits its price and keeps the rest,
        // selling all credits the rest and closes.
        [Fact]
        public void ResultCardsSellOneThenAll()
        {
            Commands commands = ToCaseOpen(2, 2);
            commands.Tap("CaseOpenDialog", "OnRollClicked");
            commands.Tap("CaseOpenDialog", "OnRollClicked");
            Assert.Equal(Dialog.Type.CaseOpenNew, ShownDialog());
            Assert.Equal(2, Count<BigCardItem>());
            List<Item> drops = PlayerData.Instance.Inventory.Weapons.ToList();
            float money = PlayerData.Instance.MoneyValue;

            commands.Tap("BigCardItem#1", "OnClick");
            commands.Tap("CaseOpenResultNew", "OnSellClicked");
            Item sold = Assert.Single(drops.Except(PlayerData.Instance.Inventory.Weapons));
            Assert.Equal(money + sold.price, PlayerData.Instance.MoneyValue, 3);
            Assert.Equal(1, Count<BigCardItem>());
            commands.Tap("CaseOpenResultNew", "OnSellAllClicked");
            Assert.Equal(money + drops.Sum(d => d.price), PlayerData.Instance.MoneyValue, 3);
            Assert.Empty(PlayerData.Instance.Inventory.Weapons);
            Assert.Equal(Dialog.Type.None, ShownDialog());
        }

        // A case of cases rolls cases and shows the one won in the new case dialog.
        [Fact]
        public void CaseOfCasesShowsTheWonCaseInNewCaseDialog()
        {
            Commands commands = ToCases(data => data.Inventory.ChangeCaseCount(601, 1, false));
            commands.Tap("CaseItemUI#0", "OnClicked");
            commands.Tap("CaseOpenDialog", "OnRollClicked");
            commands.Tap("CaseOpenDialog", "OnRollClicked");
            Assert.Equal(Dialog.Type.NewCase, ShownDialog());
            int won = Assert.Single(PlayerData.Instance.Inventory.Cases.Keys);
            Assert.Contains(DatabaseManager.Instance.GetCase(won).names[0] + Environment.NewLine + "+1", Commands.Screen());
        }

        // Fast open (premium) opens the whole stack into the multiple items dialog; every knife
        // drop, types 50 to 53 too, counts as a knife and none as gloves.
        [Fact]
        public void FastOpenShowsTheWholeStackAndCountsKnivesByType()
        {
            Commands commands = ToCases(data =>
            {
                data.PremiumMember.Set(true);
                data.Inventory.ChangeCaseCount(9002, 60, false);
            });
            commands.Tap("CaseItemUI#0", "OnClicked");
            commands.Tap("CaseOpenDialog", "OnFastOpenClicked");
            for (int i = 0; i < 3 && ShownDialog() != Dialog.Type.MultipleNewItem; i++)
            {
                commands.Run("key Escape"); // the rank-up dialogs the XP brings come first
            }
            Assert.Equal(Dialog.Type.MultipleNewItem, ShownDialog());
            Assert.Empty(PlayerData.Instance.Inventory.Cases);
            List<Item> drops = PlayerData.Instance.Inventory.Weapons;
            Assert.Equal(60, drops.Count);
            Assert.Contains(Util.GetFormattedMoney(drops.Sum(d => (double)d.price)), Commands.Screen());
            Assert.Contains(drops, d => d.type >= 50 && d.type <= 53);
            Assert.Equal(drops.Count(d => d.rarity == 6), Stat(205));
            Assert.Equal(0f, Stat(206));
        }
    }
}
