using System;
using System.Linq;
using Host;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MiniGameTests
    {
        // A profile that agreed to ads and whose saved XP gives the rank the game needs (the rank
        // follows from it at the next start), set up through PlayerData before that start; then the
        // Games screen opens the item.
        internal static Commands Open(int item, int xp, Action<PlayerData> profile = null)
        {
            string dir = Boot.NewProfile();
            Commands commands = Boot.ToGame(dir);
            commands.Tap("GDPRDialog", "OnPositiveClicked");
            PlayerData.Instance.Xp.Set(xp);
            profile?.Invoke(PlayerData.Instance);
            commands.Run("quit");
            commands = Boot.ToGame(dir);
            commands.Tap("MainMenuController", "SimulatePressMenuButton", "Games");
            commands.Tap("GamesItem#" + item, "OnButtonClicked");
            return commands;
        }

        private static Commands Flappy(int boosts = 0)
        {
            Commands commands = Open(1, 1500, data => data.Boosts.ChangeFlappy(boosts));
            Assert.True(FlappySceneManager.Instance);
            return commands;
        }

        // Flies through the gaps, tapping while the player is below the coin of the next column,
        // until done says so.
        private static void Fly(Commands commands, Func<bool> done)
        {
            FlappyPlayer player = UnityEngine.Object.FindObjectOfType<FlappyPlayer>();
            Rigidbody2D body = player.GetComponent<Rigidbody2D>();
            for (int frame = 0; frame < 3000 && !done(); frame++)
            {
                float x = player.transform.position.x;
                Box next = UnityEngine.Object.FindObjectsOfType<Box>().Where(b => b.transform.position.x > x - 0.8f).OrderBy(b => b.transform.position.x).First();
                bool low = player.transform.position.y < next.transform.Find("coin").position.y - 0.3f && body.velocity.y < 1f;
                commands.Run(low ? "key Mouse0" : "wait 0.03");
            }
            Assert.True(done());
        }

        private static float Stats(int id) => PlayerData.Instance.Stats.GetStat(id).Value;

        // Play: the first tap starts the run and uses the boost, which doubles every coin; each
        // sixth coin raises the value by a tenth; the crash shows the coins and money, and the best
        // score is kept.
        [Fact]
        public void FlappyRunPaysCoinsUntilTheCrash()
        {
            Commands commands = Flappy(1);
            float money = PlayerData.Instance.MoneyValue;
            commands.Run("key Mouse0");
            Assert.Equal(1, Stats(108));
            Assert.False(PlayerData.Instance.Boosts.IsAvailableFlappy());

            Fly(commands, () => PlayerData.Instance.MoneyValue - money > 1.3f);
            Assert.Equal(6 * 0.2f + 0.22f, PlayerData.Instance.MoneyValue - money, 3);
            Assert.Equal(6 * 0.2f + 0.22f, Stats(106), 3);
            commands.Run("wait 3");
            Assert.Equal(Dialog.Type.FlappyResult, FlappySceneManager.Instance.DialogManager.activeDialogType);
            string screen = Commands.Screen();
            Assert.Contains("x7", screen);
            Assert.Contains(Util.GetFormattedMoney(1.42f), screen);
            Assert.Equal(7, Stats(107));
        }

        // The crash ends the run once: the player rests where it hit, taps and the back key change
        // nothing, one result dialog opens.
        [Fact]
        public void FlappyCrashEndsTheRunOnce()
        {
            Commands commands = Flappy();
            commands.Run("key Mouse0");
            commands.Run("wait 0.8");
            float y = UnityEngine.Object.FindObjectOfType<FlappyPlayer>().transform.position.y;
            Assert.True(UnityEngine.Object.FindObjectOfType<FlappyPlayer>().IsCollision());
            commands.Run("key Mouse0");
            commands.Run("key Escape");
            Assert.Equal(y, UnityEngine.Object.FindObjectOfType<FlappyPlayer>().transform.position.y, 3);
            Assert.Equal(Dialog.Type.FlappyResult, FlappySceneManager.Instance.DialogManager.activeDialogType);
            Assert.Contains("x0", Commands.Screen());
            commands.Tap("FlappyResultDialog", "OnResetClicked");
            Assert.False(FlappySceneManager.Instance.DialogManager.IsActivated);
        }

        // The result dialog: the video pays the run's money once more, again starts a new run from
        // the start, menu goes back to the game scene.
        [Fact]
        public void FlappyResultDialogPaysVideoRestartsAndLeaves()
        {
            Commands commands = Flappy();
            commands.Run("key Mouse0");
            float money = PlayerData.Instance.MoneyValue;
            Fly(commands, () => PlayerData.Instance.MoneyValue > money + 0.25f);
            commands.Run("wait 4");
            commands.Tap("FlappyResultDialog", "OnRewardClicked");
            Assert.Equal(money + 0.6f, PlayerData.Instance.MoneyValue, 3);
            Assert.Equal(1, Stats(Stat.VideosWatched));

            commands.Tap("FlappyResultDialog", "OnResetClicked");
            FlappyPlayer player = UnityEngine.Object.FindObjectOfType<FlappyPlayer>();
            commands.Run("wait 2");
            Assert.False(player.IsCollision());
            Assert.Equal(0f, player.transform.position.y, 3);
            commands.Run("key Mouse0");
            commands.Run("wait 0.5");
            Assert.Equal(2, Stats(108));

            commands.Run("wait 3");
            commands.Tap("FlappyResultDialog", "OnMenuClicked");
            Assert.True(GameSceneManager.Instance);
            Assert.False(FlappySceneManager.Instance);
        }

        // Back: at the start it leaves for the game scene; mid-run it ends the run.
        [Fact]
        public void FlappyBackEndsTheRunOrLeaves()
        {
            Commands commands = Flappy();
            commands.Run("key Mouse0");
            commands.Run("key Escape");
            commands.Run("wait 1.5");
            Assert.Equal(Dialog.Type.FlappyResult, FlappySceneManager.Instance.DialogManager.activeDialogType);
            commands.Run("key Escape");
            Assert.False(FlappySceneManager.Instance.DialogManager.IsActivated);
            commands.Run("key Escape");
            Assert.True(GameSceneManager.Instance);
        }
            private static Commands Defuse(int boosts = 0)
        {
            Commands commands = Open(2, 20000, data => data.Boosts.ChangeDefuse(boosts));
            Assert.True(DefuseSceneManager.Instance);
            return commands;
        }

        private static string Code() => UnityEngine.Object.FindObjectOfType<Paper>().transform.Find("text").GetComponent<TextMeshProUGUI>().text;

        private static string Keypad() => UnityEngine.Object.FindObjectOfType<Bomb>().transform.Find("textTitle").GetComponent<TextMeshProUGUI>().text;

        // Waits out the start delay and the paper, then keys in the code.
        private static void Solve(Commands commands)
        {
            commands.Run("wait 4");
            foreach (char key in Code())
            {
                commands.Tap("Bomb", "OnKeyClicked", key.ToString());
            }
        }

        // A level: the paper shows the code, the keypad stays locked until the paper has gone, then
        // reveals the code key by key; solving scores the time left per digit and counts the stats;
        // the claim pays points / 200, twice with the boost.
        [Fact]
        public void DefuseLevelSolvedScoresAndClaimPays()
        {
            Commands commands = Defuse(1);
            commands.Run("wait 1.5");
            string code = Code();
            Assert.Equal(4, code.Length);
            Assert.Contains(code, Commands.Screen());
            commands.Tap("Bomb", "OnKeyClicked", code.Substring(0, 1));
            Assert.Equal("****", Keypad());
            commands.Run("wait 2.5");
            commands.Tap("Bomb", "OnKeyClicked", code.Substring(0, 1));
            Assert.Equal(code.Substring(0, 1) + "***", Keypad());
            foreach (char key in code.Substring(1))
            {
                commands.Tap("Bomb", "OnKeyClicked", key.ToString());
            }
            Assert.Equal(code, Keypad());

            float points = 100 * (10.5f - 1 / 3f - UnityEngine.Object.FindObjectOfType<Bomb>().GetSolvedTime()) / 4;
            Assert.Equal(Dialog.Type.GameResult, DefuseSceneManager.Instance.DialogManager.activeDialogType);
            Assert.Contains(points.ToString("N0"), Commands.Screen());
            Assert.Equal(1, Stats(110));
            Assert.Equal(1, Stats(111));
            float money = PlayerData.Instance.MoneyValue;
            commands.Tap("GameResultDialog", "OnMenuClicked");
            Assert.Equal(money + 2 * points / 200, PlayerData.Instance.MoneyValue, 3);
            Assert.False(PlayerData.Instance.Boosts.IsAvailableDefuse());
            commands.Tap("GameResultDialog", "OnMenuClicked");
            Assert.True(GameSceneManager.Instance);
        }

        // Levels: the code grows a digit every third level and the time shrinks by a third of a
        // second a level; a wrong key or the timer fails the level, and try again starts at level 1;
        // after a failure past level 1 the video pays the total.
        [Fact]
        public void DefuseLevelsGrowFailAndVideoPays()
        {
            Commands commands = Defuse();
            commands.Run("wait 4");
            commands.Tap("Bomb", "OnKeyClicked", ((Code()[0] - '0' + 1) % 10).ToString());
            Assert.Contains("Level failed", Commands.Screen());
            commands.Tap("GameResultDialog", "OnNextClicked");
            Assert.Contains("Level 1", Commands.Screen());

            Solve(commands);
            commands.Tap("GameResultDialog", "OnNextClicked");
            Solve(commands);
            commands.Tap("GameResultDialog", "OnNextClicked");
            Assert.Contains("Level 3", Commands.Screen());
            Assert.Equal(5, Code().Length);
            commands.Run("wait 4");
            commands.Run("wait 6");
            Assert.False(DefuseSceneManager.Instance.DialogManager.IsActivated);
            commands.Run("wait 4");
            Assert.Contains("Level failed", Commands.Screen());
            Assert.Equal(9.5f, UnityEngine.Object.FindObjectOfType<Bomb>().GetSolvedTime(), 1);
            Assert.Equal(3, Stats(111));

            float money = PlayerData.Instance.MoneyValue;
            string screen = Commands.Screen();
            commands.Tap("GameResultDialog", "OnVideoClicked");
            Assert.Contains("Claim " + Util.GetFormattedMoney(PlayerData.Instance.MoneyValue - money), screen);
            Assert.True(PlayerData.Instance.MoneyValue > money);
            Assert.Equal(1, Stats(Stat.VideosWatched));
        }

        // Back during a level ends it with 0 points; the total so far stays, and menu leaves.
        [Fact]
        public void DefuseBackEndsTheLevelWithNoPoints()
        {
            Commands commands = Defuse();
            Solve(commands);
            string total = Commands.Screen().Split(Environment.NewLine).First(line => line.StartsWith("1 / ")).Split(" / ").Last();
            commands.Tap("GameResultDialog", "OnNextClicked");
            commands.Run("wait 4");
            commands.Run("key Escape");
            string screen = Commands.Screen();
            Assert.Contains("Level failed", screen);
            Assert.Contains("2 / " + Code() + " / - / 0", screen);
            Assert.Contains(total, screen);
            Assert.Equal(1, Stats(110));
            commands.Tap("GameResultDialog", "OnMenuClicked");
            Assert.True(GameSceneManager.Instance);
        }
    }
}
