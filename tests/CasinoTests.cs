using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CasinoTests
    {
        // A profile as the game saves it after playing up to the rank (its XP), with money and chips.
        public static string Profile(int rank, float money, int chips)
        {
            string profile = Boot.NewProfile();
            Host.Commands commands = Boot.ToGame(profile);
            commands.Tap("GDPRDialog", "OnPositiveClicked");
            PlayerData.Instance.Xp.Add((int)RankController.XP_VALUES[rank - 1]);
            PlayerData.Instance.ChangeMoney(money);
            PlayerData.Instance.ChangeCoins(chips);
            commands.Run("quit");
            return profile;
        }

        // A rank 17 player takes the offline income and opens the casino from the Gambling screen on
        // the small button's game: 0 Jackpot, 1 Roulette, 2 Crash.
        public static Host.Commands ToCasino(int game, int chips = 100000)
        {
            Host.Commands commands = Boot.ToGame(Profile(17, 1000, chips));
            commands.Tap("OfflineIncomeDialog", "OnClaimClicked");
            commands.Tap("MainMenuController", "SimulatePressMenuButton", "Gamblimg");
            commands.Tap("CasinoItemUI#1", "OnSmallBtnClicked", game.ToString());
            commands.Tap("CasinoItemUI#1", "OnButtonClicked");
            Assert.True(CasinoSceneManager.Instance);
            return commands;
        }

        private static PlayerData Data => PlayerData.Instance;

        private static float Stat(int id) => Data.Stats.GetStat(id).Value;

        [Fact]
        public void GamblingScreenLocksByRankAndLoadsTheChosenGameThenBackToGame()
        {
            Host.Commands commands = Boot.ToGame();
            commands.Tap("MainMenuController", "SimulatePressMenuButton", "Gamblimg");
            Assert.Contains("Unlocks at rank Master", Host.Commands.Screen());
            commands.Tap("CasinoItemUI#1", "OnButtonClicked");
            Assert.True(GameSceneManager.Instance);

            ToCasino(2);
            Assert.Equal(2, PlayerPrefs.GetInt("kksnoitm"));
            Assert.Equal(BaseScreen.State.Active, UnityEngine.Object.FindObjectOfType<CrashScreen>().CurrState);
            Assert.Equal(ScreenManager.ScreenType.Crash, CasinoSceneManager.Instance.mainMenu.ActiveButton.Type);
            Assert.Contains("Place a bet to join the round", Host.Commands.Screen());
            commands.Run("key Escape");
            Assert.True(GameSceneManager.Instance);
            Assert.Equal(SceneManager.Scene.Game, SceneManager.Instance.ActiveScene);
        }

        // 1.2 money buys 100 chips; half and double change what is pending, max spends all money.
        [Fact]
        public void BuyChipsConvertsMoneyAndTheChipBarFollows()
        {
            Host.Commands commands = ToCasino(1);
            float money = Data.MoneyValue;
            int chips = Data.CoinsValue;
            commands.Tap("RouletteScreen", "OnBuyChipsClicked");
            commands.Tap("BuyChipsDialog", "OnAddClicked", "1000");
            commands.Tap("BuyChipsDialog", "OnTimesTwoClicked");
            commands.Tap("BuyChipsDialog", "OnDivTwoClicked");
            commands.Tap("BuyChipsDialog", "OnConfirmPressed");
            Assert.Equal(money - 12f, Data.MoneyValue, 3);
            Assert.InRange(Data.CoinsValue - chips, 999, 1000);
            Assert.Contains(Data.CoinsValue.GetFormattedCoins(), Host.Commands.Screen());

            money = Data.MoneyValue;
            chips = Data.CoinsValue;
            commands.Tap("RouletteScreen", "OnBuyChipsClicked");
            commands.Tap("BuyChipsDialog", "OnAddClicked", "500");
            commands.Tap("BuyChipsDialog", "OnClearClicked");
            commands.Tap("BuyChipsDialog", "OnMaxClicked");
            commands.Tap("BuyChipsDialog", "OnConfirmPressed");
            Assert.Equal(0f, Data.MoneyValue, 3);
            Assert.InRange(Data.CoinsValue - chips, (int)(money * 100 / 1.2f) - 1, (int)(money * 100 / 1.2f));
        }

        // Zero pays 14x, red (odd) and blue (even) 2x of the drawn slot; a loss records the bet lost,
        // an all-in one too.
        [Fact]
        public void RouletteLosesOrPaysByTheDrawnSlot()
        {
            Host.Commands commands = ToCasino(1, 20000);
            commands.Tap("RouletteScreen", "OnPlusClicked", "1000");
            int won = 0, lost = 0;
            foreach (int type in new[] { 0, 1, 2, 1, 2, 1, 2 })
            {
                int chips = Data.CoinsValue;
                commands.Tap("RouletteScreen", "OnBetClicked", type.ToString());
                int slot = Data.rouletteHistory.Last();
                bool win = type == 0 ? slot == 0 : type == 1 ? slot % 2 == 1 : slot > 0 && slot % 2 == 0;
                int change = win ? (type == 0 ? 13000 : 1000) : -1000;
                Assert.Equal(chips + change, Data.CoinsValue);
                won += Math.Max(change, 0);
                lost -= Math.Min(change, 0);
            }
            Assert.Equal(7, Stat(302));
            Assert.Equal(won, Stat(303));
            Assert.Equal(lost, Stat(304));
            Assert.True(won > 0 && lost > 0);

            int allIn = Data.CoinsValue;
            commands.Tap("RouletteScreen", "OnMaxClicked");
            UnityEngine.Random.InitState(3);
            commands.Tap("RouletteScreen", "OnBetClicked", "1");
            Assert.Equal(0, Data.rouletteHistory.Last() % 2);
            Assert.Equal(0, Data.CoinsValue);
            Assert.Equal(lost + allIn, Stat(304));
            Assert.Contains("You lost", Host.Commands.Screen());
        }

        // The bet is capped at 500000; pressing while bots join resets the round for 5 % of it; a
        // round draws the winner and pays the bank to the player or takes the bet; stats 307-309.
        [Fact]
        public void JackpotResetsWithPenaltyAndPaysTheDrawnWinner()
        {
            Host.Commands commands = ToCasino(0, 600000);
            commands.Tap("JackpotScreen", "OnMaxClicked");
            commands.Run("press JackpotScreen OnPlaceBetPressed");
            commands.Run("wait 1.5");
            Assert.Contains("Penalty: 25,000", Host.Commands.Screen());
            commands.Run("press JackpotScreen OnPlaceBetPressed");
            Assert.Equal(575000, Data.CoinsValue);
            Assert.Contains("The round was restarted", Host.Commands.Screen());

            JackpotRoll roll = UnityEngine.Object.FindObjectOfType<JackpotRoll>();
            HashSet<bool> outcomes = new HashSet<bool>();
            for (int round = 1; outcomes.Count < 2 && round < 30; round++)
            {
                int chips = Data.CoinsValue;
                float won = Stat(308), lost = Stat(309);
                commands.Tap("JackpotScreen", "OnPlaceBetPressed");
                Assert.Equal(round, Stat(307));
                bool win = roll.WinningPlayer == 0;
                Assert.Equal(chips + (win ? Stat(308) - won : lost - Stat(309)), Data.CoinsValue);
                Assert.True(win ? Stat(308) > won : Stat(309) > lost);
                Assert.Contains(win ? "You won" : "You lost", Host.Commands.Screen());
                outcomes.Add(win);
            }
            Assert.Equal(2, outcomes.Count);

            // Each one wins with the chance of its share of the bank.
            int[] wins = new int[3];
            for (int i = 0; i < 4000; i++)
            {
                roll.InitData(new List<int> { 100, 300, 0 }, 400);
                wins[roll.WinningPlayer]++;
            }
            Assert.InRange(wins[0], 850, 1150);
            Assert.Equal(0, wins[2]);
        }

        // The crash point the round drawn after this seed will have (and the seed set again).
        private static float SeedCrash(int seed)
        {
            UnityEngine.Random.InitState(seed);
            float crash = Mathf.Pow(UnityEngine.Random.Range(0.1f, 1.8f), UnityEngine.Random.Range(0f, 10f)) + 1;
            UnityEngine.Random.InitState(seed);
            return crash;
        }

        // A cash-out by hand pays the bet times the multiplier; the auto cash-out pays its own
        // multiplier, also when the climb's step jumps from under it to the crash; a crash under it
        // loses the bet; skip ends the round; stats 314-316.
        [Fact]
        public void CrashPaysTheCashOutAndLosesAtTheCrash()
        {
            Host.Commands commands = ToCasino(2);
            CrashScreen crash = UnityEngine.Object.FindObjectOfType<CrashScreen>();
            commands.Tap("CrashScreen", "OnBetBtnClicked", "1000");
            int chips = Data.CoinsValue;
            Enumerable.Range(1, 100).First(seed => SeedCrash(seed) > 1.4f);
            commands.Run("press CrashScreen OnBigButtonClicked");
            while (crash.currentCrashVal < 1.25f)
            {
                Engine.Frame();
            }
            decimal at = Math.Round(Convert.ToDecimal(crash.currentCrashVal), 2);
            commands.Run("press CrashScreen OnBigButtonClicked");
            Assert.Equal(chips - 1000 + (int)(1000 * at), Data.CoinsValue);
            Assert.Equal(CrashScreen.GameState.Skip, CrashScreen.gameState);
            commands.Run("press CrashScreen OnBigButtonClicked");
            Assert.Contains("Crashed at", Host.Commands.Screen());
            commands.Tap("CrashScreen", "OnBigButtonClicked");
            Assert.Equal(CrashScreen.GameState.Idle, CrashScreen.gameState);

            // The auto cash-out set at the crash point itself: the climb never stands on it.
            chips = Data.CoinsValue;
            float point = SeedCrash(Enumerable.Range(1, 100).First(seed => SeedCrash(seed) > 1.2f && SeedCrash(seed) < 4f));
            commands.Tap("CrashScreen", "OnCashoutBtnClicked", (point - 2f).ToString("R", System.Globalization.CultureInfo.InvariantCulture));
            commands.Tap("CrashScreen", "OnBigButtonClicked");
            Assert.Equal(chips - 1000 + (int)(1000 * point), Data.CoinsValue);
            Assert.Contains("You won", Host.Commands.Screen());
            commands.Tap("CrashScreen", "OnBigButtonClicked");

            chips = Data.CoinsValue;
            SeedCrash(Enumerable.Range(1, 100).First(seed => SeedCrash(seed) < point));
            commands.Tap("CrashScreen", "OnBigButtonClicked");
            Assert.Equal(chips - 1000, Data.CoinsValue);
            Assert.Contains("You lost 1,000", Host.Commands.Screen());
            Assert.Equal(new[] { 3f, 2f, 1f }, new[] { Stat(314), Stat(315), Stat(316) });
        }
    }
}
