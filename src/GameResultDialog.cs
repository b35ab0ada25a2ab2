/*
 * End-of-level screen for the defuse mode. Init fills the texts and, from the outcome and whether
 * a defuse boost is active, decides what the menu, next and video buttons do. OnMenuClicked either
 * claims the reward or leaves for the game scene, OnNextClicked starts nextLevel, and
 * OnVideoClicked pays out after a rewarded ad. A boost doubles any payout by crediting the money
 * twice, and it is used up either in Init on failure or when the reward is claimed after success.
 */
using UnityEngine;

public class GameResultDialog : Dialog
{
    [SerializeField] private TmProFontSetter textTitle;
    [SerializeField] private TmProFontSetter textMessage;
    [SerializeField] private TmProFontSetter textMessageTotal;
    [SerializeField] private TmProFontSetter textBtnNext;
    [SerializeField] private TmProFontSetter textBtnMenu;
    [SerializeField] private GameObject goVideo;
    [SerializeField] private TmProFontSetter textVideo;

    /// <summary>
    /// Level that the next button passes to StartDefuse: level + 1 after success, and 1 after
    /// failure or once the reward has been claimed.
    /// </summary>
    private int nextLevel;
    /// <summary>
    /// OnMenuClicked clears this once the reward is claimed, so the menu button then leaves instead
    /// of paying again.
    /// </summary>
    private bool isSuccess;
    private float money;
    /// <summary>
    /// Read in Init before the failure path uses up a boost, so the video payout after a failure is
    /// still doubled.
    /// </summary>
    private bool isBoostActive;

    protected override void OnBackPressedInternal()
    {
        OnMenuClicked();
    }

    public void Init(bool success, int level, string targetNumber, double time, float points, float totalPoints, float money)
    {
        isSuccess = success;
        isBoostActive = Singleton<PlayerData>.Instance.Boosts.IsAvailableDefuse();
        this.money = money;
        Singleton<SceneManager>.Instance.Analytics.LogDefuse(level, success ? 1 : 0, time, money);

        if (success)
        {
            nextLevel = level + 1;
            textTitle.text = I2.Loc.LocalizationManager.GetTranslation("LevelCompleted");
            // Four lines: level, target, time with two decimals, and points, using the current
            // culture's separators. For example, a time of 12.3456 is shown as "12.35sec.".
            textMessage.text = level + "\n" + targetNumber + "\n" + time.ToString("N2") + "sec." + "\n" + points.ToString("N0");
            textMessageTotal.text = totalPoints.ToString("N0");
            if (goVideo.activeSelf)
                goVideo.gameObject.SetActive(false);

            textBtnNext.text = I2.Loc.LocalizationManager.GetTranslation("LevelNext").ToUpper();
            textBtnMenu.text = I2.Loc.LocalizationManager.GetTranslation("Common.Claim") + " " + Util.GetFormattedMoney(money);
            if (isBoostActive)
            {
                textBtnMenu.text += " x2";
            }
        }
        else
        {
            // On failure the boost is used up at once, yet isBoostActive stays true for the video
            // payout.
            if (isBoostActive)
            {
                Singleton<PlayerData>.Instance.Boosts.ChangeDefuse(-1);
            }
            nextLevel = 1;
            textTitle.text = I2.Loc.LocalizationManager.GetTranslation("LevelFailed");
            textMessage.text = level + "\n" + targetNumber + "\n" + "-" + "\n" + points.ToString("N0");
            textMessageTotal.text = totalPoints.ToString("N0");
            // The video offer appears only after a failure above level 1 while online; at level 1
            // it is hidden.
            if (level > 1)
            {
                if (Singleton<InternetReachabilityWrapper>.Instance.GetState() != InternetReachabilityWrapper.State.Online)
                {
                    goVideo.gameObject.SetActive(false);
                }
                else
                {
                    if (!goVideo.activeSelf)
                        goVideo.gameObject.SetActive(true);

                    textVideo.text = I2.Loc.LocalizationManager.GetTranslation("Common.Claim") + " " + Util.GetFormattedMoney(money);
                }
                if (isBoostActive)
                {
                    textVideo.text += " x2";
                }
            }
            else if (goVideo.activeSelf)
            {
                goVideo.gameObject.SetActive(false);
            }
            textBtnMenu.text = I2.Loc.LocalizationManager.GetTranslation("Button.BackToMenu");
            textBtnNext.text = I2.Loc.LocalizationManager.GetTranslation("Button.TryAgain");
        }
    }

    /// <summary>
    /// The back key also lands here. After success the first press credits the money, twice with
    /// the boost, which is then used up, and switches to the failure layout while the dialog stays
    /// open; any later press loads the game scene.
    /// </summary>
    public void OnMenuClicked()
    {
        if(!stateActive)
            return;

        if(isSuccess)
        {
            Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
            Singleton<PlayerData>.Instance.ChangeMoney(money, PlayerData.MoneyTypeEarn.Defuse);
            if (isBoostActive)
            {
                Singleton<PlayerData>.Instance.ChangeMoney(money, PlayerData.MoneyTypeEarn.Defuse);
                Singleton<PlayerData>.Instance.Boosts.ChangeDefuse(-1);
                Singleton<ClicksTextController>.Instance.ShowTextPointerPos(Util.GetFormattedMoney(money) + " x2", ClicksTextController.COLOR_MONEY);
            }
            else
            {
                Singleton<ClicksTextController>.Instance.ShowTextPointerPos(Util.GetFormattedMoney(money), ClicksTextController.COLOR_MONEY);
            }

            isSuccess = false;
            textBtnMenu.text = I2.Loc.LocalizationManager.GetTranslation("Button.BackToMenu");
            textBtnNext.text = I2.Loc.LocalizationManager.GetTranslation("Button.TryAgain");
            nextLevel = 1;
        }
        else
        {
            Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
            Singleton<SceneManager>.Instance.LoadSceneLoading("game");

        }
    }

    /// <summary>
    /// Starts the defuse run at nextLevel before hiding, for example level 1 after a failure.
    /// </summary>
    public void OnNextClicked()
    {
        if(!stateActive)
            return;

        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        Singleton<DefuseSceneManager>.Instance.StartDefuse(nextLevel);
        Hide();
    }

    public void OnVideoClicked()
    {
        if(!stateActive)
            return;

        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
        // Credits the money once, or twice with the boost, then hides the video button so this
        // dialog cannot pay the ad reward again.
        Singleton<AdsManager>.Instance.ShowRewardedAd(Analytics.VIDEO_LOCATION.BoostDefuse, () =>
        {
            Singleton<SceneManager>.Instance.Analytics.LogVideoCompleted(Analytics.VIDEO_LOCATION.BoostDefuse);
            Singleton<PlayerData>.Instance.Stats.ChangeValue(Stat.VideosWatched, 1);
            Singleton<PlayerData>.Instance.ChangeMoney(money, PlayerData.MoneyTypeEarn.Defuse);
            if (isBoostActive)
            {
                Singleton<PlayerData>.Instance.ChangeMoney(money, PlayerData.MoneyTypeEarn.Defuse);
            }
            goVideo.gameObject.SetActive(false);
        });
    }
}
