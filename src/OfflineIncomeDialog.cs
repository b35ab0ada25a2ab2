using System;
using UnityEngine;

/// <summary>
/// Pays what the offline bot earned while the player was away: the time since the previous
/// session at the pu_botinact rate (money per hour). It is paid once per time away; a rewarded
/// video doubles it.
/// </summary>
public class OfflineIncomeDialog : Dialog
{
    [SerializeField] private TmProFontSetter textTime;
    [SerializeField] private TmProFontSetter textMoney;
    [SerializeField] private TmProFontSetter textButtonClaim;
    [SerializeField] private GameObject goVideo;
    [SerializeField] private TmProFontSetter textVideo;

    private const float SECONDS_PER_HOUR = 3600f;

    private float money;

    public void Init()
    {
        int seconds = Singleton<PlayerData>.Instance.SessionInfo.GetSecondsSincePrevSession();
        float rate = Singleton<PlayerData>.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_BOTINACTIVE).GetCurrentValue();
        // For example, 2 h 30 m away at 10 per hour gives 25.
        money = seconds / SECONDS_PER_HOUR * rate;

        TimeSpan away = new TimeSpan(0, 0, seconds);
        textTime.text = string.Format("{0:D2}h {1:D2}m {2:D2}s", (int)away.TotalHours, away.Minutes, away.Seconds);
        textMoney.text = Util.GetFormattedMoney(money);
        textButtonClaim.text = I2.Loc.LocalizationManager.GetTranslation("Common.Claim") + " " + Util.GetFormattedMoney(money);

        // The doubling video is offered only online, as in the other result dialogs.
        if (Singleton<InternetReachabilityWrapper>.Instance.GetState() != InternetReachabilityWrapper.State.Online)
        {
            goVideo.SetActive(false);
        }
        else
        {
            goVideo.SetActive(true);
            textVideo.text = I2.Loc.LocalizationManager.GetTranslation("Common.Claim") + " " + Util.GetFormattedMoney(money * 2) + " x2";
        }
    }

    /// <summary>
    /// Pays once until the next time away: PlayerSession clears the claimed flag after a long
    /// pause, and the dialog is not shown again on later scene starts of this session.
    /// </summary>
    private void Claim(float value)
    {
        if (Singleton<PlayerData>.Instance.SessionInfo.IsBotInactiveClaimed)
        {
            return;
        }
        Singleton<PlayerData>.Instance.SessionInfo.IsBotInactiveClaimed = true;
        Singleton<PlayerData>.Instance.SessionInfo.ShowDialogBotInactive = false;
        Singleton<PlayerData>.Instance.ChangeMoney(value, PlayerData.MoneyTypeEarn.BotInactive);
        Singleton<ClicksTextController>.Instance.ShowTextPointerPos(Util.GetFormattedMoney(value), ClicksTextController.COLOR_MONEY);
    }

    /// <summary>
    /// Back takes the plain income, so closing never loses it.
    /// </summary>
    protected override void OnBackPressedInternal()
    {
        Claim(money);
        Hide();
    }

    public void OnClaimClicked()
    {
        if (!stateActive)
        {
            return;
        }
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        OnBackPressedInternal();
    }

    public void OnVideoClicked()
    {
        if (!stateActive)
        {
            return;
        }
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        Singleton<AdsManager>.Instance.ShowRewardedAd(Analytics.VIDEO_LOCATION.OfflineIncome, () =>
        {
            Singleton<SceneManager>.Instance.Analytics.LogVideoCompleted(Analytics.VIDEO_LOCATION.OfflineIncome);
            Singleton<PlayerData>.Instance.Stats.ChangeValue(Stat.VideosWatched, 1);
            Claim(money * 2);
            // The video may finish after the dialog was closed another way; it hides only if
            // still open.
            if (stateActive)
            {
                Hide();
            }
        });
    }
}
