using Xunit;

namespace Tests
{
    // The game's data: weapon templates and the case counts of the inventory.
    public class DataTests
    {
        // Weapon ids with no asset, once looked up, are redrawn by the random pick like ids never
        // looked up.
        [Fact]
        public void RandomWeaponRedrawsIdsLookedUpWithoutAsset()
        {
            Boot.ToGame();
            for (int id = 7; id < 897; id++)
            {
                DatabaseManager.Instance.GetWeapon(id);
            }
            for (int i = 0; i < 20; i++)
            {
                Assert.NotNull(DatabaseManager.Instance.GetRandomWeaponTemplate(0f, 100000f));
            }
        }

        // Taking away the last cases of an id with the dialog shows a count of 0 and tells the
        // inventory.
        [Fact]
        public void LastCasesTakenAwayShowTheDialogWithNone()
        {
            Boot.PastConsent();
            bool told = false;
            EventManager.AddHandler(EVENT.INV_CASES, () => told = true);
            PlayerData.Instance.Inventory.ChangeCaseCount(1, 2, false, false);
            PlayerData.Instance.Inventory.ChangeCaseCount(1, -2);
            UnityEngine.Engine.Settle();
            Assert.Equal(Dialog.Type.NewCase, GameSceneManager.Instance.DialogManager.activeDialogType);
            Assert.Contains("x0", Host.Commands.Screen());
            Assert.True(told);
        }
    }
}
