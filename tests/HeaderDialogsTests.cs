using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class HeaderDialogsTests
    {
        private static Dialog.Type Showing()
        {
            return GameSceneManager.Instance.DialogManager.activeDialogType;
        }

        // A scene reference the code keeps private.
        private static object Field(object owner, string name)
        {
            for (Type type = owner.GetType(); ; type = type.BaseType)
            {
                System.Reflection.FieldInfo field = type.GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                if (field != null)
                {
                    return field.GetValue(owner);
                }
            }
        }

        // The header's XP as RankController writes it.
        private static string Xp(float xp)
        {
            return xp.ToString("N0", Util.NUMBERIC_RU);
        }

        private static void CloseDialogs(Host.Commands commands)
        {
            for (int i = 0; i < 5 && GameSceneManager.Instance.DialogManager.IsActivated; i++)
            {
                commands.Run("key Escape");
            }
        }

        // The time server answers on the network in real time, while frames run as fast as they can.
        private static void Until(Func<bool> done)
        {
            for (int i = 0; i < 250 && !done(); i++)
            {
                System.Threading.Thread.Sleep(20);
                Engine.Frame();
            }
        }

        // Rank: XP moves the header's bar; a new rank shows what it unlocks, marks the menu, and at
        // rank 2 the rate prompt follows; "rate now" is remembered. The rank detail browses ranks
        // and "top players" opens the one leaderboard.
        [Fact]
        public void XpRaisesRankShowsUnlocksThenRatePromptAndDetailBrowses()
        {
            Host.Commands commands = Boot.PastConsent();
            PlayerDataHelper.ChangeXP(400);
            Engine.Settle();
            Assert.Contains(Xp(400) + " / " + Xp(1000), Host.Commands.Screen());
            Assert.False(GameSceneManager.Instance.DialogManager.IsActivated);

            PlayerDataHelper.ChangeXP(2600);
            Engine.Settle();
            Assert.Equal(2, PlayerData.Instance.Rank.Value);
            Assert.Equal(Dialog.Type.Rank, Showing());
            string screen = Host.Commands.Screen();
            Assert.Contains(Xp(3000) + " / " + Xp(7500), screen);
            Assert.Contains("CORPORAL", screen);
            Assert.Contains("Upgrade: Better stickers", screen);
            Assert.Equal(1, PlayerPrefs.GetInt("not_" + ScreenManager.ScreenType.Upgrades));
            commands.Tap("RankDialog", "OnOkPressed");
            Assert.Equal(Dialog.Type.Rate, Showing());
            commands.Tap("RateDialog", "OnBtnRightPressed");
            Assert.Equal(1, PlayerPrefs.GetInt(DialogManager.KEY_RATE));
            Assert.False(GameSceneManager.Instance.DialogManager.IsActivated);

            commands.Tap("GameSceneManager", "OnRankClicked");
            Assert.Contains("0 / 4500 XP", Host.Commands.Screen());
            commands.Tap("RankDialog", "OnArrowPressed", "-1");
            Assert.Contains("2000 / 2000 XP", Host.Commands.Screen());
            string log = Boot.Log(() => commands.Tap("RankDialog", "OnTopPlayersClicked"));
            Assert.Contains("leaderboard YOUR_LEADERBOARD_ID shown", log);
        }

        // The rank table: each band is the last one plus 1000 more, scaled at ranks 2, 6, 10 and
        // 14; a band's top XP already counts for the next rank. Once rated, the rate prompt stays
        // away; ranks 12 and 15 bring the community prompt.
        [Fact]
        public void RankTableBandsAndPromptsFollowTheirFlags()
        {
            Host.Commands commands = Boot.PastConsent();
            Assert.Equal(new[] { 1000f, 3000f, 7500f, 13000f, 19500f }, RankController.XP_VALUES.Take(5));
            Assert.Equal(RankController.XP_VALUES[5] + (RankController.XP_VALUES[5] - RankController.XP_VALUES[4] + 1000f) * 2.5f, RankController.XP_VALUES[6]);
            PlayerDataHelper.ChangeXP(2999);
            Assert.Equal(1, PlayerData.Instance.Rank.Value);
            PlayerDataHelper.ChangeXP(1);
            Assert.Equal(2, PlayerData.Instance.Rank.Value);

            PlayerPrefs.SetInt(DialogManager.KEY_RATE, 1);
            CloseDialogs(commands);
            PlayerDataHelper.ChangeXP((int)RankController.XP_VALUES[3] - PlayerData.Instance.Xp.Value);
            Engine.Settle();
            Assert.Equal(4, PlayerData.Instance.Rank.Value);
            commands.Tap("RankDialog", "OnOkPressed");
            Assert.False(GameSceneManager.Instance.DialogManager.IsActivated);

            PlayerDataHelper.ChangeXP((int)RankController.XP_VALUES[11] - PlayerData.Instance.Xp.Value);
            Engine.Settle();
            Assert.Equal(12, PlayerData.Instance.Rank.Value);
            commands.Tap("RankDialog", "OnOkPressed");
            Assert.Equal(Dialog.Type.Rate, Showing());
            Assert.Contains(I2.Loc.LocalizationManager.GetTranslation("Rate.Msg.FB"), Host.Commands.Screen());
            commands.Tap("RateDialog", "OnBtnRightPressed");
            Assert.Equal(1, PlayerPrefs.GetInt(DialogManager.KEY_COMMUNITY));
        }

        // Daily reward: the first open asks the time server and lays out the days; the server
        // refuses a claim until its time has passed the unlock; a claim gives the day's weapon,
        // moves the day on, unlocks the next one 24 h later and reschedules the reminder; the
        // header's icon goes out. Offline only the connection info shows.
        [Fact]
        public void DailyClaimAfterServerTimeGivesWeaponMovesDayAndUnlocksNextAfterADay()
        {
            Host.Commands commands = Boot.PastConsent();
            PlayerData data = PlayerData.Instance;
            InternetReachabilityVerifier.SimulateOffline(true);
            commands.Tap("GameSceneManager", "OnDailyClicked");
            Assert.Equal(Dialog.Type.InfoDialog, Showing());
            InternetReachabilityVerifier.SimulateOffline(false);
            commands.Run("key Escape");

            // The claim below must be answered within the second of the open's answer. The requests
            // need free pool threads (this test holds one), and the presses leave the waits for the
            // answers to Until, whose pauses let the server's thread run.
            System.Threading.ThreadPool.SetMinThreads(8, 8);
            Until(() => DateTime.UtcNow.Millisecond < 300);
            commands.Press("GameSceneManager", "OnDailyClicked");
            Until(() => data.DailyReward.isInited && Host.Commands.Active(typeof(DailyRewardUI)).Count == 20);
            int unlock = ServerTime.Instance.ServerTimeSeconds;
            commands.Press("DailyRewardUI#0", "OnClaimPressed");
            Until(() => Host.Commands.Screen().Contains("00h 00m 0"));
            Assert.Contains("Day 20", Host.Commands.Screen());
            UnityEngine.UI.Image icon = (UnityEngine.UI.Image)Field(GameSceneManager.Instance, "imgDailyIcon");
            Assert.True(icon.enabled);
            Assert.Equal(unlock, ServerTime.Instance.ServerTimeSeconds);
            Assert.Equal(0, data.DailyReward.currentRewardIdx);

            System.Threading.Thread.Sleep(1100);
            commands.Run("wait 2");
            commands.Tap("DailyRewardUI#0", "OnClaimPressed");
            Until(() => data.DailyReward.currentRewardIdx == 1);
            Engine.Settle();
            Assert.Single(data.Inventory.Weapons);
            Assert.Equal(DailyReward.State.Claimed, data.DailyReward.rewards[0].currentState);
            Assert.Equal(DailyReward.State.Current, data.DailyReward.rewards[1].currentState);
            Assert.False(data.DailyReward.CanClaim(unlock + 86400));
            Assert.True(data.DailyReward.CanClaim(ServerTime.Instance.ServerTimeSeconds + 86401));
            DeviceNotifications.Notification reminder = Assert.Single(DeviceNotifications.Scheduled);
            Assert.Equal("Daily", reminder.Name);
            Assert.InRange((reminder.FireTimeUtc - DateTime.UtcNow).TotalHours, 23.9, 24);
            Assert.False(icon.enabled);
        }

        // A first open that gets no server time lays out no days and leaves them for the next open,
        // which asks the server again.
        [Fact]
        public void DailyOpenWithoutServerTimeAsksAgainAtTheNextOpen()
        {
            Host.Commands commands = Boot.PastConsent();
            ServerTimeTests.AnswerArrives(ServerTime.State.None);
            string url = Environment.GetEnvironmentVariable("SERVER_TIME_URL");
            Environment.SetEnvironmentVariable("SERVER_TIME_URL", "http://127.0.0.1:9/");
            try
            {
                commands.Press("GameSceneManager", "OnDailyClicked");
                Until(() => ServerTime.Instance.CurrentState == ServerTime.State.Error);
                Engine.Settle();
                Assert.False(PlayerData.Instance.DailyReward.isInited);
                Assert.Empty(Host.Commands.Active(typeof(DailyRewardUI)));
            }
            finally
            {
                Environment.SetEnvironmentVariable("SERVER_TIME_URL", url);
            }
            CloseDialogs(commands);
            commands.Press("GameSceneManager", "OnDailyClicked");
            Until(() => PlayerData.Instance.DailyReward.isInited && Host.Commands.Active(typeof(DailyRewardUI)).Count == 20);
            Assert.Equal(ServerTime.State.Okay, ServerTime.Instance.CurrentState);
        }

        // A dialog asked for while the last one's background fades out shows once the fade ends, and
        // the next dialog asked for is that one, not the first again.
        [Fact]
        public void DialogAskedForDuringTheClosingFadeShowsThenAndNotLater()
        {
            Host.Commands commands = Boot.PastConsent();
            commands.Tap("GameSceneManager", "OnRankClicked");
            commands.Press("RankDialog", "OnOkPressed");
            commands.Run("wait 0.4");
            Assert.False(UnityEngine.Object.FindObjectOfType<RankDialog>().GetComponent<Canvas>().enabled);
            Assert.True(GameSceneManager.Instance.DialogManager.IsActivated);
            commands.Press("GameSceneManager", "OnProfileClicked");
            Engine.Settle();
            Assert.Equal(Dialog.Type.Profile, Showing());
            commands.Tap("ProfileDialog", "OnClosePressed");
            commands.Tap("GameSceneManager", "OnRankClicked");
            Assert.Equal(Dialog.Type.Rank, Showing());
        }

        // Profile: the first open creates it (gender, hair, colours, name); closing marks it
        // created and the header shows the name; later opens show the stats pages and the
        // leaderboard, and a rename there needs a rewarded ad.
        [Fact]
        public void ProfileIsCreatedOnceThenShowsStatsAndRenamesAfterAd()
        {
            Host.Commands commands = Boot.PastConsent();
            PlayerData data = PlayerData.Instance;
            commands.Tap("GameSceneManager", "OnProfileClicked");
            Assert.Contains(I2.Loc.LocalizationManager.GetTranslation("Profile.Title.Create"), Host.Commands.Screen());
            commands.Tap("ProfileDialog", "OnGenderClicked", "1");
            commands.Tap("ProfileDialog", "OnColorClicked", "4");
            Assert.True(data.PlayerAvatar.isFemale);
            Assert.Equal(4, data.PlayerAvatar.idxColorSkin);
            TypeName(commands, "ana");
            commands.Tap("ProfileDialog", "OnRenameClicked");
            Assert.Equal("ANA", data.PlayerAvatar.playerName);
            commands.Tap("ProfileDialog", "OnClosePressed");
            Assert.True(data.Tutorial.ProfileCreateCompleted.Value);
            Assert.Contains("ANA", Host.Commands.Screen());

            commands.Tap("GameSceneManager", "OnProfileClicked");
            Assert.Contains(I2.Loc.LocalizationManager.GetTranslation("Stats.Title.0"), Host.Commands.Screen());
            commands.Tap("ProfileDialog", "OnStatsNavClicked", "-1");
            Assert.Contains(I2.Loc.LocalizationManager.GetTranslation("Stats.Title.2"), Host.Commands.Screen());
            Assert.Contains("leaderboard YOUR_LEADERBOARD_ID shown", Boot.Log(() => commands.Tap("ProfileDialog", "OnTopPlayersClicked")));
            commands.Tap("ProfileDialog", "OnEditBtnClicked");
            TypeName(commands, "bob");
            string log = Boot.Log(() => commands.Tap("ProfileDialog", "OnRenameClicked"));
            Assert.Contains("rewarded video shown", log);
            Assert.Equal("BOB", data.PlayerAvatar.playerName);
            commands.Tap("ProfileDialog", "OnClosePressed");
            Assert.Contains("BOB", Host.Commands.Screen());
        }

        // Types into the profile's name field, found among the active fields.
        private static void TypeName(Host.Commands commands, string name)
        {
            Component field = (Component)Field(UnityEngine.Object.FindObjectOfType<ProfileDialog>(), "inputPlayerName");
            commands.Type("#" + Host.Commands.Active(field.GetType()).IndexOf(field), name);
        }

        // The avatar's parts stay within their gender's entries and wrap both ways; glasses wrap
        // through "none", kept as -1.
        [Fact]
        public void AvatarPartsWrapWithinTheirGenderAndGlassesThroughNone()
        {
            Host.Commands commands = Boot.PastConsent();
            AvatarData avatar = PlayerData.Instance.PlayerAvatar;
            commands.Tap("GameSceneManager", "OnProfileClicked");
            commands.Tap("ProfileDialog", "OnGenderClicked", "0");
            Assert.InRange(avatar.idxHair, 0, 2);
            for (int i = 0; i < 4; i++)
            {
                commands.Tap("ProfileDialog", "OnHairClicked", "1");
                Assert.InRange(avatar.idxHair, 0, 2);
            }
            commands.Tap("ProfileDialog", "OnGenderClicked", "1");
            Assert.Equal(3, avatar.idxHair);
            Assert.Equal(3, avatar.idxLips);
            commands.Tap("ProfileDialog", "OnHairClicked", "-1");
            Assert.Equal(5, avatar.idxHair);
            commands.Tap("ProfileDialog", "OnLipsClicked", "-1");
            Assert.Equal(5, avatar.idxLips);

            int glasses = avatar.idxGlasses;
            for (int i = 0; i < 4; i++)
            {
                commands.Tap("ProfileDialog", "OnGlassesClicked", "1");
                Assert.InRange(avatar.idxGlasses, -1, 2);
            }
            Assert.Equal(glasses, avatar.idxGlasses);
            commands.Tap("ProfileDialog", "OnTorsoClicked", "-1");
            Assert.InRange(avatar.idxTorso, 0, 3);
        }
    }
}
