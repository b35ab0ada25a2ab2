using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Inventory › Trade-up: ten skins of one rarity for one of the next rarity.
    public class TradeUpTests
    {
        private static WeaponItem Skin(int id, bool statrak = false, bool souvenir = false)
        {
            return WeaponGenerator.Generate(DatabaseManager.Instance.GetWeapon(id), statrak, souvenir);
        }

        // A profile at the trade-up's rank holding the skins, opened on the trade-up page's blue
        // (rarity 2) tab.
        private static Commands ToTradeUp(System.Func<IEnumerable<WeaponItem>> skins)
        {
            Commands commands = Boot.ToGame(CasesTests.Profile(data =>
            {
                data.Xp.Add((int)RankController.XP_VALUES[GamesConfig.GetFeature(GameFeature.Type.TradeUp).unlockLevel - 1]);
                data.Inventory.AddWeapons(skins().ToList());
            }));
            commands.Tap("InventoryScreen", "OnSideMenuBtnClicked", "7");
            TapIn(commands, typeof(InventoryToggleButtons), "OnButtonClicked", "2");
            return commands;
        }

        // The button wiring of the component that sits on the trade-up page.
        private static void TapIn(Commands commands, System.Type type, string method, params string[] args)
        {
            List<Component> all = Commands.Active(type);
            commands.Tap(type.Name + "#" + all.IndexOf(all.First(c => c.GetComponentInParent<TradeupSubScreen>() != null)), method, args);
        }

        private static List<WeaponItemUI> Cells()
        {
            return Commands.Active(typeof(WeaponItemUI)).Where(c => c.GetComponentInParent<TradeupSubScreen>() != null).Cast<WeaponItemUI>().ToList();
        }

        private static void Tap(Commands commands, WeaponItemUI cell)
        {
            commands.Tap("WeaponItemUI#" + Commands.Active(typeof(WeaponItemUI)).IndexOf(cell), "OnClicked");
        }

        private static WeaponItem Of(WeaponItemUI cell)
        {
            return (WeaponItem)typeof(WeaponItemUI).GetField("weapon", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cell);
        }

        // Ten blue skins of collections 1 and 38 go and one purple skin of those collections comes,
        // shown as a new item; XP and the trade-up stat grow.
        [Fact]
        public void TradeUpTurnsTenSkinsIntoOneOfTheNextRarity()
        {
            Commands commands = ToTradeUp(() => new[] { 10, 11, 10, 11, 20, 21, 10, 11, 20, 21, 12 }.Select(id => Skin(id)).Append(Skin(304, false, true)));
            List<Item> before = PlayerData.Instance.Inventory.Weapons.ToList();
            int xp = PlayerData.Instance.Xp.Value;
            Assert.Equal(10, Cells().Count); // neither the purple skin nor the souvenir
            Cells().ForEach(cell => Tap(commands, cell));
            Assert.Contains("Trade up", Commands.Screen());
            TapIn(commands, typeof(InventoryButtonGroup), "OnClick", "0");

            Item result = Assert.Single(PlayerData.Instance.Inventory.Weapons.Except(before));
            WeaponTemplate template = DatabaseManager.Instance.GetWeapon(result.id);
            Assert.Equal(3, result.rarity);
            Assert.Contains(template.collections[0], new[] { 1, 38 });
            Assert.False(((WeaponItem)result).statrak);
            Assert.Equal(3, PlayerData.Instance.Inventory.Weapons.Count);
            Assert.Equal(Dialog.Type.CaseOpenNew, GameSceneManager.Instance.DialogManager.activeDialogType);
            Assert.Contains(template.skinNames[0], Commands.Screen());
            Assert.Equal(xp + (int)PlayerData.Instance.Upgrades.GetUpgrade("pu_xptrad").GetCurrentValue(), PlayerData.Instance.Xp.Value);
            Assert.Equal(1f, PlayerData.Instance.Stats.GetStat(213).Value);
            Assert.DoesNotContain(Cells(), c => c.IsSelected);
        }

        // The picks share the first pick's StatTrak flag, stop at ten, and fewer than ten make no
        // contract.
        [Fact]
        public void PicksMatchTheFirstStatTrakFlagAndNeedExactlyTen()
        {
            Commands commands = ToTradeUp(() => Enumerable.Range(0, 11).Select(i => Skin(10 + i % 2)).Append(Skin(10, true)));
            List<WeaponItemUI> cells = Cells();
            WeaponItemUI statrak = cells.Single(c => Of(c).statrak);
            List<WeaponItemUI> plain = cells.Where(c => c != statrak).ToList();
            Tap(commands, statrak);
            Tap(commands, plain[0]);
            Assert.False(plain[0].IsSelected);
            Assert.Contains("Selected 1/10", Commands.Screen());
            Tap(commands, statrak);

            plain.ForEach(cell => Tap(commands, cell));
            Assert.False(plain[10].IsSelected);
            Tap(commands, plain[0]);
            Assert.Contains("Selected 9/10", Commands.Screen());
            TapIn(commands, typeof(InventoryButtonGroup), "OnClick", "0");
            Assert.Equal(12, PlayerData.Instance.Inventory.Weapons.Count);
            Assert.Equal(0f, PlayerData.Instance.Stats.GetStat(213).Value);

            // Ten picks, then the page is left and shown again: the list comes back unpicked.
            Tap(commands, plain[0]);
            commands.Tap("InventoryScreen", "OnSideMenuBtnClicked", "6");
            commands.Tap("InventoryScreen", "OnSideMenuBtnClicked", "7");
            Assert.Contains("Selected 0/10", Commands.Screen());
            TapIn(commands, typeof(InventoryButtonGroup), "OnClick", "0");
            Assert.Equal(12, PlayerData.Instance.Inventory.Weapons.Count);
        }

        // The contract keeps the inputs' StatTrak flag, draws the next rarity from their
        // collection and maps their average float into the result's wear range.
        [Fact]
        public void ContractGivesTheNextRarityOfTheInputsCollectionWithTheirFlag()
        {
            Boot.ToGame();
            List<WeaponItem> inputs = Enumerable.Range(0, 10).Select(i => Skin(40 + i % 2, true)).ToList();
            PlayerData.Instance.Inventory.AddWeapons(inputs);
            TradeUpContract contract = new TradeUpContract();
            inputs.ForEach(contract.AddItem);
            contract.Make();

            WeaponItem result = (WeaponItem)Assert.Single(PlayerData.Instance.Inventory.Weapons);
            WeaponTemplate template = DatabaseManager.Instance.GetWeapon(result.id);
            Assert.Contains(result.id, new[] { 42, 43 });
            Assert.True(result.statrak);
            Assert.Equal((template.maxWear - template.minWear) * inputs.Average(i => i.floatVal) + template.minWear, result.floatVal, 4);
        }

        // Below its rank the page only says from which rank it opens.
        [Fact]
        public void TradeUpIsLockedBelowItsRank()
        {
            Commands commands = Boot.ToGame();
            commands.Tap("GDPRDialog", "OnPositiveClicked");
            commands.Tap("InventoryScreen", "OnSideMenuBtnClicked", "7");
            Assert.Contains("Unlocks at rank Colonel", Commands.Screen());
            Assert.Empty(Cells());
        }
    }
}
