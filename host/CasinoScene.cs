using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    // The "casino" scene: its scene manager with the Jackpot, Roulette and Crash screens, the bottom
    // bar choosing between them, the header and the dialogs the casino's buttons open.
    public static partial class Scenes
    {
        private static readonly (ScreenManager.ScreenType Type, Type Class)[] CasinoScreens =
        {
            (ScreenManager.ScreenType.Jackpot, typeof(JackpotScreen)),
            (ScreenManager.ScreenType.Roulette, typeof(RouletteScreen)),
            (ScreenManager.ScreenType.Crash, typeof(CrashScreen)),
        };

        private static readonly ScreenManager.ScreenType[] CasinoMenuTypes =
        {
            ScreenManager.ScreenType.Jackpot, ScreenManager.ScreenType.Roulette, ScreenManager.ScreenType.Crash,
        };

        // The chips dialog of the games, and the header's daily reward, profile and rank dialogs.
        private static readonly (Dialog.Type Type, Type Class)[] CasinoDialogs =
        {
            (Dialog.Type.BuyChips, typeof(BuyChipsDialog)),
            (Dialog.Type.InfoDialog, typeof(InfoDialog)),
            (Dialog.Type.Rank, typeof(RankDialog)),
            (Dialog.Type.DailyReward, typeof(DailyRewardDialog)),
            (Dialog.Type.Profile, typeof(ProfileDialog)),
            (Dialog.Type.OfflineIncome, typeof(OfflineIncomeDialog)),
        };

        private static IEnumerable<GameObject> Casino()
        {
            return SceneOf(typeof(CasinoSceneManager), CasinoScreens, CasinoDialogs, CasinoMenuTypes, typeof(ClicksTextController));
        }
    }
}
