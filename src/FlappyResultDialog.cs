/*
 * Result screen for the flappy mini-game: it shows the coins collected and the money earned, and
 * offers a rewarded video that credits that money a second time.
 */
using UnityEngine;

public class FlappyResultDialog : Dialog
{
    [SerializeField] private TmProFontSetter textCoins;
    [SerializeField] private TmProFontSetter textMoney;
    [SerializeField] private GameObject goMoney;
    [SerializeField] private TmProFontSetter textButtonVideo;

    private float money;

    public void Init(int coins, float money)
    {
        // Kept for OnRewardClicked, which credits this same amount again.
        this.money = money;
        textCoins.text = "x" + coins;
        textMoney.text = Util.GetFormattedMoney(money);
        Singleton<SceneManager>.Instance.Analytics.LogFlappy(coins, money);
        // The video offer is hidden when offline or when no coins were collected; otherwise its
        // button text names the money amount.
        if (Singleton<InternetReachabilityWrapper>.Instance.GetState() != InternetReachabilityWrapper.State.Online)
        {
            goMoney.SetActive(false);
        }
        else
        {
            goMoney.SetActive(coins > 0);
            textButtonVideo.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Flappy.Dialog.ExtraMoney"), Util.GetFormattedMoney(money));
        }
    }

    /// <summary>
    /// Restarts the flappy game and then closes; the reset button also takes this path.
    /// </summary>
    protected override void OnBackPressedInternal()
    {
        Singleton<FlappySceneManager>.Instance.InitGame();
        Hide();
    }

    public void OnMenuClicked()
    {
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        Singleton<SceneManager>.Instance.LoadSceneLoading("game");
        Hide();
    }

    public void OnResetClicked()
    {
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        OnBackPressedInternal();
    }

    public void OnRewardClicked()
    {
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        // On completion the money is credited again and the label shows money*2, so 50 earned is
        // shown as 100. Hiding goMoney removes the button so the reward cannot be claimed a second
        // time.
        Singleton<AdsManager>.Instance.ShowRewardedAd(Analytics.VIDEO_LOCATION.BoostFlappy, () =>
        {
            Singleton<SceneManager>.Instance.Analytics.LogVideoCompleted(Analytics.VIDEO_LOCATION.BoostFlappy);
            Singleton<PlayerData>.Instance.Stats.ChangeValue(Stat.VideosWatched, 1);
            Singleton<PlayerData>.Instance.ChangeMoney(money, PlayerData.MoneyTypeEarn.Flappy);
            textMoney.text = Util.GetFormattedMoney(money*2);
            Singleton<ClicksTextController>.Instance.ShowTextPointerPos(Util.GetFormattedMoney(money), ClicksTextController.COLOR_MONEY);
            goMoney.SetActive(false);
        });
    }
}
