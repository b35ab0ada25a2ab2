/*
 * Tests that what a session writes to a profile folder survives a quit and a new start from that
 * folder. Each test writes through PlayerData, runs the host's quit, then boots again from the
 * same folder and reads everything back from PlayerData.Instance rather than through references
 * kept from the first run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ProfileTests
    {
        // Saving: what the profile holds at quit comes back on the next start.
        [Fact]
        public void QuitAndNewStartKeepMoneyInventoryAndStats()
        {
            string profile = Boot.NewProfile();
            Host.Commands commands = Boot.ToGame(profile);
            PlayerData data = PlayerData.Instance;
            data.ChangeMoney(25.5f, PlayerData.MoneyTypeEarn.Clicker);
            WeaponItem weapon = WeaponGenerator.Generate(DatabaseManager.Instance.GetWeapon(10), true, false);
            data.Inventory.AddWeapon(weapon, false);
            data.Inventory.ChangeCaseCount(1, 2, false);
            data.Stats.ChangeValue(StatisticTypes.CaseBattlesWon, 3);
            // Read after the change, so the expected total includes whatever money the new profile
            // started with, not just the 25.5 added.
            float money = data.MoneyValue;
            commands.Run("quit");

            Boot.ToGame(profile);
            data = PlayerData.Instance;
            Assert.Equal(money, data.MoneyValue, 3);
            Item kept = Assert.Single(data.Inventory.GetWeaponsByCategory(0));
            Assert.Equal(weapon.id, kept.id);
            Assert.True(((WeaponItem)kept).statrak);
            Assert.Equal(weapon.floatVal, ((WeaponItem)kept).floatVal, 4);
            Assert.Equal(3, data.Stats.GetStat(StatisticTypes.CaseBattlesWon).Value);
            // Stat 102 must hold exactly the 25.5 that ChangeMoney earned through the Clicker
            // type, so that change is recorded in the stats and saved with them.
            Assert.Equal(25.5f, data.Stats.GetStat(102).Value, 3);
            Assert.Contains(Util.GetFormattedMoney(money), Host.Commands.Screen());
        }

        // A profile whose folder has moved keeps its saves: the stored paths of the old folder are
        // given up for the new one.
        [Fact]
        public void MovedProfileFolderKeepsItsSaves()
        {
            string profile = Boot.NewProfile();
            Host.Commands commands = Boot.ToGame(profile);
            PlayerData.Instance.Inventory.AddWeapon(WeaponGenerator.Generate(DatabaseManager.Instance.GetWeapon(10), false, false), false);
            commands.Run("quit");
            string moved = profile + "-moved";
            System.IO.Directory.Move(profile, moved);

            // Two starts: the first runs and quits from the moved folder, and the second checks
            // that the saves still load after that first run has written them there.
            for (int start = 0; start < 2; start++)
            {
                commands = Boot.ToGame(moved);
                Assert.Equal(10, Assert.Single(PlayerData.Instance.Inventory.GetWeaponsByCategory(0)).id);
                commands.Run("quit");
            }
        }
    }
}
