using System;
using System.IO;
using System.Linq;
using System.Reflection;
using I2.Loc;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ClickerTests
    {
        // A profile that has answered the consent, seen the clicker tutorial and earned the XP (so the
        // rank), with the clicker's case bar at the given fill; saved by a quit.
        private static string Profile(int xp, float caseBar = 0f, bool premium = false)
        {
            string profile = Boot.NewProfile();
            Host.Commands commands = Boot.PastConsent(profile);
            PlayerData.Instance.Tutorial.CompleteTutorial(TutorialManager.TutorialType.Clicker);
            PlayerData.Instance.Xp.Add(xp);
            PlayerData.Instance.PremiumMember.Set(premium);
            PlayerPrefs.SetFloat("clccasepr", caseBar);
            commands.Run("quit");
            return profile;
        }

        // The profile's last session ended that long ago (the session time in its save file).
        private static void Away(string profile, TimeSpan away)
        {
            string path = Path.Combine(profile, "data.gd");
            JSONNode data = JSON.Parse(StringDecryptor.DecryptString(File.ReadAllText(path), "SAVE_KEY_PLACEHOLDER"));
            DateTime then = DateTime.UtcNow - away;
            JSONObject session = (JSONObject)data["session"];
            foreach ((string key, int value) in new[] { ("y", then.Year), ("m", then.Month), ("d", then.Day), ("h", then.Hour), ("mm", then.Minute), ("s", then.Second) })
            {
                session.Add(key, value);
            }
            File.WriteAllText(path, StringDecryptor.EncryptString(data.ToString(), "SAVE_KEY_PLACEHOLDER"));
        }

        private static Host.Commands ToClicker(string profile)
        {
            Host.Commands commands = Boot.ToGame(profile);
            commands.Tap("MainMenuController", "SimulatePressMenuButton", "Games");
            commands.Tap("GamesItem#0", "OnButtonClicked");
            Assert.Equal(BaseScreen.State.Active, UnityEngine.Object.FindObjectOfType<ClickerScreen>().CurrState);
            return commands;
        }

        private static string Unlock(int rank)
        {
            return string.Format(LocalizationManager.GetTranslation("Basic.UnlockAt"), LocalizationManager.GetTranslation("Rank." + rank));
        }

        private static Dialog.Type ActiveDialog => GameSceneManager.Instance.DialogManager.activeDialogType;

        // Games screen: each game with its unlock rank; a locked game shows its info, the clicker opens.
        [Fact]
        public void GamesScreenShowsUnlockRanksInfoForLockedAndOpensClicker()
        {
            Host.Commands commands = Boot.ToGame(Profile(0));
            commands.Tap("MainMenuController", "SimulatePressMenuButton", "Games");
            string screen = Host.Commands.Screen();
            Assert.Contains(LocalizationManager.GetTranslation("GameScr.Desc.0"), screen);
            Assert.Contains(Unlock(1), screen);
            Assert.Contains(Unlock(5), screen);

            commands.Tap("GamesItem#2", "OnButtonClicked");
            Assert.Equal(Dialog.Type.InfoDialog, ActiveDialog);
            Assert.Contains(LocalizationManager.GetTranslation("GameScr.DescFull.2"), Host.Commands.Screen());
            commands.Run("key Escape");
            commands.Tap("GamesItem#0", "OnButtonClicked");
            Assert.Equal(BaseScreen.State.Active, UnityEngine.Object.FindObjectOfType<ClickerScreen>().CurrState);
            Assert.Contains(Unlock(3), Host.Commands.Screen());
        }

        // Clicker: a tap pays and floats its amount; a full case bar gives a case (NewCaseDialog and
        // the ClickerCase stat); back returns to Games; the bar is saved on hide and on pause.
        [Fact]
        public void TapPaysAndFloatsCaseBarGivesCaseBackReturnsBarSaved()
        {
            Host.Commands commands = ToClicker(Profile(0, 0.9925f));
            float money = PlayerData.Instance.MoneyValue;
            commands.Tap("ClickerScreen", "OnClickMoney");
            float paid = PlayerData.Instance.MoneyValue - money;
            Assert.True(Math.Abs(paid - 0.01f) < 1e-4 || Math.Abs(paid - 0.05f) < 1e-4);
            Assert.Contains(Util.GetFormattedMoney(paid, "N4"), Host.Commands.Screen().Split(Environment.NewLine));

            // The bar counts as full from 99.8 % and snaps to 100 %.
            commands.Tap("ClickerScreen", "OnClickCase");
            commands.Tap("ClickerScreen", "OnClickCase");
            Assert.Contains("100.00 %", Host.Commands.Screen());
            int cases = PlayerData.Instance.Inventory.Cases.Values.Sum();
            commands.Tap("ClickerScreen", "OnCaseBtnClicked");
            Assert.Equal(Dialog.Type.NewCase, ActiveDialog);
            Assert.Equal(cases + 1, PlayerData.Instance.Inventory.Cases.Values.Sum());
            Assert.Equal(1, PlayerData.Instance.Stats.GetStat(PlayerStats.Type.ClickerCase).Value);

            commands.Run("key Escape");
            commands.Tap("ClickerScreen", "OnClickCase");
            commands.Run("key Escape");
            Assert.Equal(BaseScreen.State.Active, UnityEngine.Object.FindObjectOfType<GamesScreen>().CurrState);
            Assert.InRange(PlayerPrefs.GetFloat("clccasepr"), 0.005f, 0.025f);

            commands.Tap("GamesItem#0", "OnButtonClicked");
            PlayerPrefs.SetFloat("clccasepr", 0);
            commands.Tap("ClickerScreen", "OnClickCase");
            commands.Run("pause");
            Assert.InRange(PlayerPrefs.GetFloat("clccasepr"), 0.005f, 0.025f);
        }

        // BotActive: from rank 3 the open clicker earns pu_botactive each second.
        [Fact]
        public void BotActiveEarnsEachSecondOnceUnlocked()
        {
            Host.Commands commands = ToClicker(Profile(8000));
            float money = PlayerData.Instance.MoneyValue;
            commands.Run("wait 3");
            Assert.Equal(3 * 0.005f, PlayerData.Instance.MoneyValue - money, 4);
        }

        // Offline income: two hours away at rank 11 pay 2 h × $5/h at start, doubled by the video,
        // after a long pause the resume offers it again.
        [Fact]
        public void OfflineIncomeAtStartAndOnResumeDoubledByVideo()
        {
            string profile = Profile(210000);
            Away(profile, TimeSpan.FromHours(2));
            Host.Commands commands = Boot.ToGame(profile);
            Assert.Equal(Dialog.Type.OfflineIncome, ActiveDialog);
            Assert.Matches(@"Claim \$10\.0\d", Host.Commands.Screen());
            float money = PlayerData.Instance.MoneyValue;
            commands.Tap("OfflineIncomeDialog", "OnVideoClicked");
            Assert.InRange(PlayerData.Instance.MoneyValue - money, 20f, 20.05f);
            Assert.Equal(Dialog.Type.None, ActiveDialog);

            commands.Run("pause");
            PlayerSession session = PlayerData.Instance.SessionInfo;
            foreach (string field in new[] { "pausedTime", "current" })
            {
                FieldInfo f = typeof(PlayerSession).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic);
                f.SetValue(session, ((DateTime)f.GetValue(session)).AddHours(-1));
            }
            commands.Run("resume");
            Assert.Equal(Dialog.Type.OfflineIncome, ActiveDialog);
            money = PlayerData.Instance.MoneyValue;
            commands.Tap("OfflineIncomeDialog", "OnClaimClicked");
            Assert.InRange(PlayerData.Instance.MoneyValue - money, 5f, 5.05f);
        }
    
        // Combo: every 35th quick tap adds 0.1, up to the 2.0 cap, past it for a premium member; a
        // critical (1 %) pays five times; a second without a tap drops the combo.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ComboRisesToCapUnlessPremiumCriticalPaysFiveTimesComboDecays(bool premium)
        {
            Host.Commands commands = ToClicker(Profile(0, premium: premium));
            ClickerScreen clicker = UnityEngine.Object.FindObjectOfType<ClickerScreen>();
            UnityEngine.Random.InitState(7);
            int criticals = 0;
            for (int tap = 1; tap <= 385; tap++)
            {
                float perTap = 0.01f * (1 + 0.1f * Math.Min(tap / 35, premium ? 11 : 10));
                float money = PlayerData.Instance.MoneyValue;
                clicker.OnClickMoney();
                float paid = PlayerData.Instance.MoneyValue - money;
                bool critical = Math.Abs(paid - 5 * perTap) < 1e-4;
                Assert.True(critical || Math.Abs(paid - perTap) < 1e-4, "tap " + tap + " paid " + paid);
                criticals += critical ? 1 : 0;
            }
            Assert.InRange(criticals, 1, 20);
            Assert.Contains(premium ? "2.10x (UNLIMITED)" : "2.00x (2.00)", Host.Commands.Screen());
            commands.Run("wait 1.5");
            Assert.Contains(premium ? "1.00x (UNLIMITED)" : "1.00x (2.00)", Host.Commands.Screen());
        }
    }
}
