using System;
using System.Linq;
using Host;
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
    }
}
