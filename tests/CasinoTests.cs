using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CasinoTests
    {
        // A profile as the game saves it after playing up to the rank (its XP), with money, chips and
        // skins of up to $10 as a case would drop them.
        public static string Profile(int rank, float money, int chips, int skins = 0)
        {
            string profile = Boot.NewProfile();
            Host.Commands commands = Boot.ToGame(profile);
            commands.Tap("GDPRDialog", "OnPositiveClicked");
            PlayerData.Instance.Xp.Add((int)RankController.XP_VALUES[rank - 1]);
            PlayerData.Instance.ChangeMoney(money);
            PlayerData.Instance.ChangeCoins(chips);
            for (int i = 0; i < skins; i++)
            {
                WeaponItem skin = WeaponGenerator.Generate(DatabaseManager.Instance.GetRandomWeaponTemplate(false, false, 0, 10), false, false, 0, 10);
                PlayerData.Instance.Inventory.AddWeapon(skin, false);
            }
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

            commands = ToCasino(2);
            Assert.Equal(2, PlayerPrefs.GetInt("kksnoitm"));
            Assert.Equal(BaseScreen.State.Active, UnityEngine.Object.FindObjectOfType<CrashScreen>().CurrState);
            Assert.Equal(ScreenManager.ScreenType.Crash, CasinoSceneManager.Instance.mainMenu.ActiveButton.Type);
            Assert.Contains("Place a bet to join the round", Host.Commands.Screen());
            commands.Run("key Escape");
            Assert.True(GameSceneManager.Instance);
            Assert.Equal(SceneManager.Scene.Game, SceneManager.Instance.ActiveScene);
        }

        // 1.2 money buys 100 chips, credited to the nearest chip; half and double change what is
        // pending, max spends all money.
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
            Assert.Equal(1000, Data.CoinsValue - chips);
            Assert.Contains(Data.CoinsValue.GetFormattedCoins(), Host.Commands.Screen());

            money = Data.MoneyValue;
            chips = Data.CoinsValue;
            commands.Tap("RouletteScreen", "OnBuyChipsClicked");
            commands.Tap("BuyChipsDialog", "OnAddClicked", "500");
            commands.Tap("BuyChipsDialog", "OnClearClicked");
            commands.Tap("BuyChipsDialog", "OnMaxClicked");
            commands.Tap("BuyChipsDialog", "OnConfirmPressed");
            Assert.Equal(0f, Data.MoneyValue, 3);
            Assert.InRange(Data.CoinsValue - chips - money * 100 / 1.2, -0.5, 0.5);
        }

        // Zero pays 14x, red (odd) and blue (even) 2x of the drawn slot; a loss records the bet lost,
        // an all-in one too.
        [Fact]
        public void RouletteLosesOrPaysByTheDrawnSlot()
        {
            Host.Commands commands = ToCasino(1, 20000);
            commands.Tap("RouletteScreen", "OnPlusClicked", "1000");
            int won = 0, lost = 0;
            UnityEngine.Random.InitState(1);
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
            UnityEngine.Random.InitState(1);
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

        // A rank 17 player with skins opens the Gambling screen's card: 0 Skins Jackpot, 2 Case Battle.
        private static Host.Commands ToGamblingCard(int card, int skins = 0)
        {
            Host.Commands commands = Boot.ToGame(Profile(17, 1000, 0, skins));
            commands.Tap("OfflineIncomeDialog", "OnClaimClicked");
            commands.Tap("MainMenuController", "SimulatePressMenuButton", "Gamblimg");
            commands.Tap("CasinoItemUI#" + card, "OnButtonClicked");
            return commands;
        }

        private static int Skins() => Data.Inventory.GetItems(false, false, 0, float.MaxValue).Count;

        // The picked skins are the bet; bots fill the pot to 50 items; the drawn winner takes the
        // bots' items or loses the bet, which a rewarded video can give back; stop ends a round
        // before the draw; stats 310-312.
        [Fact]
        public void SkinsJackpotPaysTheDrawnWinnerAndTheVideoGivesLostSkinsBack()
        {
            Host.Commands commands = ToGamblingCard(0, 40);
            Assert.Equal(BaseScreen.State.Active, UnityEngine.Object.FindObjectOfType<SkinsJackpotScreen>().CurrState);
            commands.Tap("SkinsJackpotScreen", "OnBigButtonClicked");
            commands.Tap("WeaponItemUI#0", "OnClicked");
            commands.Run("press JackpotSelectDialog OnBetPressed");
            commands.Run("wait 3");
            Assert.Equal(SkinsJackpotScreen.GameState.AddingItems, SkinsJackpotScreen.currentState);
            commands.Tap("SkinsJackpotScreen", "OnBigButtonClicked");
            Assert.Equal(SkinsJackpotScreen.GameState.Idle, SkinsJackpotScreen.currentState);
            Assert.Equal(40, Skins());

            JackpotRoll roll = UnityEngine.Object.FindObjectOfType<JackpotRoll>();
            bool won = false, refunded = false;
            UnityEngine.Random.InitState(8);
            for (int round = 1; !(won && refunded) && round < 30; round++)
            {
                int skins = Skins(), bet = Math.Min(15, skins);
                float botItems = Stat(311), lostItems = Stat(312);
                commands.Tap("SkinsJackpotScreen", "OnBigButtonClicked");
                for (int i = 0; i < bet; i++)
                {
                    commands.Tap("WeaponItemUI#" + i, "OnClicked");
                }
                commands.Tap("JackpotSelectDialog", "OnBetPressed");
                Assert.Equal(round, Stat(310));
                if (roll.WinningPlayer == 0)
                {
                    Assert.Equal(50 - bet, Stat(311) - botItems);
                    Assert.Equal(skins + 50 - bet, Skins());
                    commands.Tap("SkinsJackpotScreen", "OnBigButtonClicked");
                    Assert.Equal(Dialog.Type.MultipleNewItem, GameSceneManager.Instance.DialogManager.activeDialogType);
                    commands.Tap("MultipleNewItemsDialog", "OnOkPressed");
                    won = true;
                }
                else
                {
                    Assert.Equal(bet, Stat(312) - lostItems);
                    Assert.Equal(skins - bet, Skins());
                    if (Host.Commands.Screen().Contains("Watch a video to get them back"))
                    {
                        commands.Tap("SkinsJackpotScreen", "OnVideoButtonPressed");
                        Assert.Equal(skins, Skins());
                        commands.Tap("MultipleNewItemsDialog", "OnOkPressed");
                        refunded = true;
                    }
                    else
                    {
                        commands.Tap("SkinsJackpotScreen", "OnBigButtonClicked");
                    }
                }
                Assert.Equal(SkinsJackpotScreen.GameState.Idle, SkinsJackpotScreen.currentState);
            }
            Assert.True(won && refunded);
        }

        // Seeds the next round so that the battle's case draws the two sides' items at prices that
        // compare as asked (0 equal, 1 the player's higher, -1 lower).
        private static void SeedRound(int caseId, int compare)
        {
            CaseTemplate template = DatabaseManager.Instance.GetCase(caseId);
            int seed = Enumerable.Range(1, 10000).First(s =>
            {
                UnityEngine.Random.InitState(s);
                WeaponItem[] pair = new CaseOpen(template, false).GenerateReward(2);
                return pair[0].price.CompareTo(pair[1].price) == compare;
            });
            UnityEngine.Random.InitState(seed);
        }

        // The first listed battle (3 rounds of case 38 for $10): equal totals ask for a deciding
        // round, after which the battle ends and the winner takes both sides' items; back waits for
        // the end; a second battle counts each reel once; a loss costs the entry; stats 318-321.
        [Fact]
        public void CaseBattleDecidesATieAndTheWinnerTakesAllItems()
        {
            Host.Commands commands = ToGamblingCard(2);
            float money = Data.MoneyValue;
            commands.Tap("CaseBattleSelect", "OnStartClicked");
            Assert.Equal(money - 10, Data.MoneyValue, 3);
            commands.Run("key Escape");
            Assert.Equal(CaseBattleScreen.BattleState.Play, CaseBattleScreen.currState);
            List<CaseBattlePlayerUI> sides = Host.Commands.Active(typeof(CaseBattlePlayerUI)).Cast<CaseBattlePlayerUI>().ToList();
            for (int round = 0; round < 3; round++)
            {
                SeedRound(38, 0);
                commands.Tap("CaseBattleRoll", "OnRollClicked");
            }
            Assert.Contains("Deciding roll", Host.Commands.Screen());
            commands.Run("key Escape");
            SeedRound(38, 1);
            commands.Tap("CaseBattleRoll", "OnRollClicked");
            Assert.Contains("You won", Host.Commands.Screen());
            double total = sides.Sum(side => side.Rewards.Sum(item => item.price));
            commands.Tap("CaseBattleRoll", "OnRollClicked");
            Assert.Equal(CaseBattleScreen.BattleState.Menu, CaseBattleScreen.currState);
            Assert.Equal(8, Skins());
            Assert.Equal(Dialog.Type.MultipleNewItem, GameSceneManager.Instance.DialogManager.activeDialogType);
            commands.Tap("MultipleNewItemsDialog", "OnOkPressed");

            commands.Tap("CaseBattleSelect", "OnStartClicked");
            int reels = 0;
            Action<CaseRollUI> count = reel => reels++;
            CaseRollUI.OnRollFinished += count;
            SeedRound(38, -1);
            commands.Run("press CaseBattleRoll OnRollClicked");
            while (reels == 0)
            {
                Engine.Frame();
            }
            Assert.True(CaseBattleRoll.isRolling);
            CaseRollUI.OnRollFinished -= count;
            Engine.Settle();
            for (int round = 1; round < 3; round++)
            {
                SeedRound(38, -1);
                commands.Tap("CaseBattleRoll", "OnRollClicked");
            }
            Assert.Contains("You lost", Host.Commands.Screen());
            commands.Tap("CaseBattleRoll", "OnRollClicked");
            Assert.Equal(8, Skins());
            Assert.Equal(new[] { 2f, 1f, 1f }, new[] { 318, 319, 320 }.Select(Stat));
            Assert.Equal(total - 10, Stat(321), 2);
        }
    }
}
