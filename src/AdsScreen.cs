/*
 * Runs a lucky wheel. A spin is paid for by a one-time first free spin, then by stored free spins,
 * then by a rewarded ad, and each path ends in OnSpin. OnSpin has a LuckyWheel pick the reward
 * first, tweens the wheel image to match, and applies the reward when the tween completes. Reward
 * amounts come from the player's wheel upgrades and are read in Init, which must run before a
 * spin. The static IsInprogress flag is set for the length of a spin and blocks new spins, the
 * boosts info and the upgrade shortcut.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using I2.Loc;

public class AdsScreen : BaseScreen
{
    #region Fields

    [SerializeField]
    RectTransform imgWheel;

    [SerializeField]
    ActiveBoostsPanel activeBoostsPanel;

    [SerializeField]
    TmProFontSetter textSpin;

    [SerializeField]
    GameObject goIconVideo;

    [SerializeField]
    Image imgBg;

    [SerializeField]
    TmProFontSetter textCaseReward;

    [SerializeField]
    TmProFontSetter textMoneyReward;

    [SerializeField]
    TmProFontSetter textGamesReward;

    [SerializeField]
    TmProFontSetter textXpReward;

    [SerializeField]
    TmProFontSetter textSkinReward;

    LuckyWheel luckyWheel;

    /// <summary>
    /// Static, so it is shared across instances and readable from other classes. Init clears it
    /// each time the screen is shown.
    /// </summary>
    public static bool IsInprogress = false;

    /// <summary>
    /// True until the first free spin is used; it is persisted under KEY_FIRSTTIME.
    /// </summary>
    bool isFirstSpin;

    /// <summary>
    /// Two-element ranges: index 0 is the low end and index 1 the high end of the case and skin
    /// rewards shown on screen.
    /// </summary>
    float[] caseReward;
    float[] skinReward;

    float moneyReward;
    int xpReward;
    int gameReward;

    const string KEY_FIRSTTIME = "ke_lcwhlfrc";

    #endregion

    #region Override


    protected override string SetTitle()
    {
        return "Lucky Wheel";
    }

    protected override void Init()
    {
        imgBg.gameObject.SetActive(true);
        // Starts the background fully transparent and fades it in over 0.8 seconds; AnimateHide
        // deactivates it again.
        imgBg.color = Util.SetAlpha(imgBg, 0f);
        imgBg.DOFade(1f, 0.8f);
        // Clears any angle left over from an earlier spin.
        imgWheel.rotation = Quaternion.identity;

        // The LuckyWheel is created once and reused across shows.
        if (luckyWheel == null)
        {
            luckyWheel = new LuckyWheel();
        }

        IsInprogress = false;

        CheckActiveBoosts(false);

        // The key defaults to 1 when it has never been written, so a new player gets the
        // first-spin path; OnSpinPressed writes 0 after using it.
        isFirstSpin = PlayerPrefs.GetInt(KEY_FIRSTTIME, 1) == 1;
        SetSpinButton();

        InitRewards();
    }

    void InitRewards()
    {
        moneyReward = PlayerData.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_WHEEL_MONEY).GetCurrentValue();
        gameReward = (int)PlayerData.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_WHEEL_GAMEBOOST).GetCurrentValue();
        xpReward = (int)PlayerData.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_WHEEL_XPBOOST).GetCurrentValue();

        // The displayed range runs from the previous upgrade level's value to the current one. At
        // level 0 there is no previous level, so the low end is 0. For example, at level 2 the
        // range runs from the value at level 1 to the value at level 2.
        if (PlayerData.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_WHEEL_CASE).currLevel == 0)
        {
            //0 value case
            caseReward = new float[2] { 0f, PlayerData.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_WHEEL_CASE).GetCurrentValue() };
        }
        else
        {
            caseReward = new float[2] { PlayerData.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_WHEEL_CASE).GetValueAtLevel(PlayerData.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_WHEEL_CASE).currLevel - 1), PlayerData.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_WHEEL_CASE).GetCurrentValue()};
        }

        if (PlayerData.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_WHEEL_SKIN).currLevel == 0)
        {
            skinReward = new float[2] { 0f, PlayerData.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_WHEEL_SKIN).GetCurrentValue() };
        }
        else
        {
            skinReward = new float[2] { PlayerData.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_WHEEL_SKIN).GetValueAtLevel(PlayerData.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_WHEEL_SKIN).currLevel - 1), PlayerData.Instance.Upgrades.GetUpgrade(PlayerUpgrades.KEY_WHEEL_SKIN).GetCurrentValue()};
        }

        // The clicker money bonus is gameReward times 100 percent; for example 2 gives 200.
        int clickerBonusPercent = gameReward * 100;

        textCaseReward.text = Util.GetFormattedMoney(caseReward[0]) + " - " + Util.GetFormattedMoney(caseReward[1]);
        textSkinReward.text = Util.GetFormattedMoney(skinReward[0]) + " - " + Util.GetFormattedMoney(skinReward[1]);
        textMoneyReward.text = Util.GetFormattedMoney(moneyReward);
        // Exactly 1 picks the singular text; every other value, 0 included, uses the plural one.
        if (gameReward == 1)
        {
            textGamesReward.text = string.Format(LocalizationManager.GetTranslation("Ads.Clicker.RewardOne"), clickerBonusPercent, gameReward);
        }
        else
        {
            textGamesReward.text = string.Format(LocalizationManager.GetTranslation("Ads.Clicker.RewardMult"), clickerBonusPercent, gameReward);
        }
        
        textXpReward.text = string.Format(LocalizationManager.GetTranslation("Ads.Xp.Cases"), xpReward);
    }

    protected override void AnimateHide()
    {
        base.AnimateHide();

        imgBg.gameObject.SetActive(false);
    }

    /// <summary>
    /// Button text follows the same priority as OnSpinPressed: first spin, then free spins with
    /// their count, then the video icon for an ad spin.
    /// </summary>
    void SetSpinButton()
    {
        if (isFirstSpin)
        {
            textSpin.text = LocalizationManager.GetTranslation("Button.FreeSpin");
            goIconVideo.SetActive(false);
            return;
        }

        if (PlayerData.Instance.FreeSpins.Value > 0)
        {
            textSpin.text = string.Format(LocalizationManager.GetTranslation("Button.FreeSpin.Arg"), PlayerData.Instance.FreeSpins.Value);
            goIconVideo.SetActive(false);
            return;
        }

        textSpin.text = LocalizationManager.GetTranslation("Button.Spin");
        goIconVideo.SetActive(true);
    }

    public override bool OnBackPressed()
    {
        return true;
    }

    #endregion

    #region Server methods

    public void OnSpinPressed()
    {
        // Ignores presses while a wheel tween runs, so a spin cannot be stacked or paid for twice.
        if (IsInprogress)
        {
            return;
        }

        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);

        if (isFirstSpin)
        {
            // The flag and its PlayerPrefs key are cleared before spinning, so the first free spin
            // cannot be taken again, and the button is relabelled at once.
            isFirstSpin = false;
            PlayerPrefs.SetInt(KEY_FIRSTTIME, 0);
            SetSpinButton();
            OnSpin(true, false);
            return;
        }

        if (PlayerData.Instance.FreeSpins.Value > 0)
        {
            // One free spin is spent before the tween starts.
            PlayerData.Instance.FreeSpins.Add(-1);
            SetSpinButton();
            OnSpin(false, true);
            return;
        }

        // The spin only happens inside the ad's completion callback, where the ad stat and
        // analytics are also logged.
        Singleton<AdsManager>.Instance.ShowRewardedAd(Analytics.VIDEO_LOCATION.LuckyWheel, () =>
        {
            Singleton<SceneManager>.Instance.Analytics.LogVideoCompleted(Analytics.VIDEO_LOCATION.LuckyWheel);
            Singleton<PlayerData>.Instance.Stats.ChangeValue(Stats.Type.adsWatched, 1);
            OnSpin(false, false);
        });
    }

    void OnSpin(bool firstSpin, bool freeSpin)
    {
        // The bucket at the start angle is captured so the update callback can play a tick each
        // time the wheel crosses into a new bucket.
        int currState = GetRotationState();
        Singleton<PlayerData>.Instance.Stats.ChangeValue(Stats.Type.wheelSpins, 1);
        IsInprogress = true;
        // The reward is chosen before the tween so that GetRotation can give the angle where the
        // wheel must stop.
        luckyWheel.GenerateReward(firstSpin);
        // The target is three full turns plus the reward angle, reached over 6 seconds.
        // FastBeyond360 keeps the extra turns instead of taking the short way, and OutQuint slows
        // the wheel at the end. For example, a reward angle of 90 gives a target of 1170 degrees.
        imgWheel.DORotate(new Vector3(0f, 0f, 360f * 3 + luckyWheel.GetRotation()), 6f, RotateMode.FastBeyond360).SetEase(Ease.OutQuint).OnComplete(() => {
            // The reward is granted only after the wheel stops; then the flag is cleared and the
            // boosts panel is updated with animation.
            luckyWheel.RewardItem(caseReward, skinReward, moneyReward, gameReward, xpReward, firstSpin, freeSpin);
            IsInprogress = false;
            CheckActiveBoosts(true);
        }).OnUpdate(() => {
            // The tick plays only when sound is on.
            if (PlayerData.Instance.Sound.Value && GetRotationState() != currState)
            {
                currState = GetRotationState();
                Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundScroll);
            }
        });
    }

    /// <summary>
    /// Maps the wheel's local z angle to a bucket from 0 to 8, checked in order. Most buckets are
    /// 45 degrees wide, but 225 to 315 is split at 260 and 278. An angle of exactly 0, or anything
    /// above 315, returns 8. For example, 100 degrees returns 2.
    /// </summary>
    int GetRotationState()
    {
        //Check 0e
        if (imgWheel.localEulerAngles.z > 0f)
        {
            //Check 45e
            if (imgWheel.localEulerAngles.z <= 45f)
            {
                return 0;
            }
        }

        //Check 45e
        if (imgWheel.localEulerAngles.z > 45f)
        {
            //Check 90e
            if (imgWheel.localEulerAngles.z <= 90f)
            {
                return 1;
            }
        }

        //Check 90e
        if (imgWheel.localEulerAngles.z > 90f)
        {
            //Check 135e
            if (imgWheel.localEulerAngles.z <= 135f)
            {
                return 2;
            }
        }

        //Check 135e
        if (imgWheel.localEulerAngles.z > 135f)
        {
            //Check 180e
            if (imgWheel.localEulerAngles.z <= 180f)
            {
                return 3;
            }
        }

        //Check 180e
        if (imgWheel.localEulerAngles.z > 180f)
        {
            //Check 225e
            if (imgWheel.localEulerAngles.z <= 225f)
            {
                return 4;
            }
        }

        //Check 225e
        if (imgWheel.localEulerAngles.z > 225f)
        {
            //Check 260e
            if (imgWheel.localEulerAngles.z <= 260f)
            {
                return 5;
            }
        }

        //Check 260e
        if (imgWheel.localEulerAngles.z > 260f)
        {
            //Check 278e
            if (imgWheel.localEulerAngles.z <= 278f)
            {
                return 6;
            }
        }

        //Check 278e
        if (imgWheel.localEulerAngles.z > 278f)
        {
            //Check 315e
            if (imgWheel.localEulerAngles.z <= 315f)
            {
                return 7;
            }
        }
        return 8;
    }

    public void OnActiveBoostsPressed()
    {
        if (!IsInprogress)
        {
            Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
            // Each active boost has its line; the XP text also stands alone when none is active.
            PlayerBoosts boosts = Singleton<PlayerData>.Instance.Boosts;
            string text = (boosts.IsAvailableClicker() ? boosts.GetDescriptionTextClicker() : string.Empty) + (boosts.IsAvailableFlappy() ? boosts.GetDescriptionTextFlappy() : string.Empty) + (boosts.IsAvailableDefuse() ? boosts.GetDescriptionTextDefuse() : string.Empty);
            // The joined descriptions are concatenated with no separator added here and shown
            // left-aligned under the active boosts title.
            Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowInfo(LocalizationManager.GetTranslation("Button.ActiveBoosts"), text + (boosts.IsAvailableXP() || text.Length == 0 ? boosts.GetDescriptionTextXP() : string.Empty), TMPro.TextAlignmentOptions.Left);
        }
    }

    public void OnUpgradePressed()
    {
        if (IsInprogress)
            return;

        // Opens the Upgrades screen through the main menu as if its button were pressed, then
        // selects that screen's side tab 3.
        BaseSceneManager<GameSceneManager>.Instance.mainMenu.SimulatePressMenuButton(ScreenManager.ScreenType.Upgrades);
        BaseSceneManager<GameSceneManager>.Instance.ScreenManager.GetUpgradesScreen().OnSideMenuBtnClicked(3);
    }

    void CheckActiveBoosts(bool anim)
    {
        // The panel appears when any of the four boosts is available.
        bool anyBoostActive = PlayerData.Instance.Boosts.IsAvailableClicker() || PlayerData.Instance.Boosts.IsAvailableXP() || PlayerData.Instance.Boosts.IsAvailableDefuse() || PlayerData.Instance.Boosts.IsAvailableFlappy();
        if (anyBoostActive)
        {
            // Show runs only when the panel is hidden, but Init runs every time, so an open panel
            // is refreshed after a spin.
            if (!activeBoostsPanel.gameObject.activeSelf)
            {
                activeBoostsPanel.Show(anim);
            }
            activeBoostsPanel.Init();
        }
        else
        {
            // Hides only a visible panel; anim is false when called from Init and true after a
            // spin.
            if (activeBoostsPanel.gameObject.activeSelf)
            {
                activeBoostsPanel.Hide(anim);
            }
        }
    }

    #endregion
}
