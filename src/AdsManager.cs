using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;
using System;
using UnityEngine;

public class AdsManager : Singleton<AdsManager>, IRewardedVideoAdListener
{
    private Action callback;
    private DateTime startTime;
    private TimeSpan interstitialTime;

    bool isInitOnStart = false;

    [HideInInspector]
    public bool IsInitialized = false;

    public const string KEY_CONSENT = "kegdprcon";

    protected override bool IsDontDestroyOnLoad
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Runs once per app session; later calls return straight away.
    /// </summary>
    public void InitializeOnStart()
    {
        if (isInitOnStart)
            return;

        // Starts the interstitial cooldown at launch, so no interstitial appears in the first 250
        // seconds.
        startTime = DateTime.UtcNow;

        // Until this saved flag is set, the consent dialog is shown instead and ads are not
        // initialized here.
        bool consentAsked = ObscuredPrefs.GetBool(PlayerData.KEY_CONSENT_ASKED, false);
        if (consentAsked)
        {
            Init();
        }
        else
        {
            Singleton<SceneManager>.Instance.GetActiveSceneDialogManager().ShowGRPDDialog();
        } 

        isInitOnStart = true;
    }
    
    public void Init()
    {
        string appKey = "APPODEAL_APP_KEY";

        // Appodeal will not ask for location or storage permissions itself.
        Appodeal.disableLocationPermissionCheck();
        Appodeal.disableWriteExternalStoragePermissionCheck();

        Appodeal.setTesting(false);
        Appodeal.setAutoCache(Appodeal.INTERSTITIAL, true);
        Appodeal.setAutoCache(Appodeal.REWARDED_VIDEO, true);

        // Saved consent is passed to Appodeal; it defaults to false when nothing was saved.
        bool consent = ObscuredPrefs.GetBool(KEY_CONSENT, false);
        // The listener is registered before initialize so no rewarded event is missed.
        Appodeal.setRewardedVideoCallbacks(this);
        Appodeal.initialize(appKey, Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO, consent);
        IsInitialized = true;
    }

    /// <summary>
    /// location is not used for rewarded ads. When no video is loaded the player sees an error
    /// dialog and the callback is never stored or run.
    /// </summary>
    public void ShowRewardedAd(Analytics.VIDEO_LOCATION location, Action callback)
    {
        if (this.IsRewardedReady())
        {
            // Replaces any earlier pending callback; only the latest request is rewarded.
            this.callback = callback;
            Appodeal.show(Appodeal.REWARDED_VIDEO);
        }
        else
        {
            Singleton<SceneManager>.Instance.GetActiveSceneDialogManager()
                    .ShowInfo(LocalizationManager.GetTranslation("Dialog.Title.Error"), LocalizationManager.GetTranslation("Dialog.NoAds"), TMPro.TextAlignmentOptions.Center, false);
        }
    }

    public bool IsRewardedReady()
    {
        return Appodeal.isLoaded(Appodeal.REWARDED_VIDEO);
    }

    public void ShowInterstitial(Analytics.VIDEO_LOCATION location)
    {
        if (this.CanShowInterstitial())
        {
            // Returns without resetting the timer, so the next call tries again while the cooldown
            // has already passed.
            if (!Appodeal.isLoaded(Appodeal.INTERSTITIAL))
                return;

            Singleton<SceneManager>.Instance.Analytics.LogInterstitial(location);
            Appodeal.show(Appodeal.INTERSTITIAL);

            // Restarts the cooldown only after an interstitial is actually shown.
            startTime = DateTime.UtcNow;
        }
    }

    /// <summary>
    /// False for premium or no-ads players; otherwise true once more than 250 seconds have passed,
    /// e.g. 251 s since the last show.
    /// </summary>
    private bool CanShowInterstitial()
    {
        if (Singleton<PlayerData>.Instance.PremiumMember.Value)
            return false;

        if (Singleton<PlayerData>.Instance.NoAds.Value)
            return false;

        interstitialTime = DateTime.UtcNow - startTime;

        return interstitialTime.TotalSeconds > 250;
    }

    /// <summary>
    /// Called when a rewarded video has been loaded
    /// </summary>
    public void onRewardedVideoLoaded(bool precache)
    {
    }

    /// <summary>
    /// Called when a rewarded video failed to load
    /// </summary>
    public void onRewardedVideoFailedToLoad()
    {
    }

    /// <summary>
    /// Called when a rewarded video has been shown to the user
    /// </summary>
    public void onRewardedVideoShown()
    {
    }

    /// <summary>
    /// Called when a rewarded video has been displayed and finished
    /// </summary>
    /// <param name="amount">Amount of the reward</param>
    /// <param name="name">Name of the reward</param>
    public void onRewardedVideoFinished(double amount, string name)
    {
        // The callback is not cleared, so a later finished video with no new request runs it
        // again.
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Called when a rewarded video is closed
    /// </summary>
    /// <param name="finished">If <code>true</code> - video has been watched to the end</param>
    public void onRewardedVideoClosed(bool finished)
    {
    }

    /// <summary>
    /// Called when a rewarded video expired
    /// </summary>
    public void onRewardedVideoExpired()
    {
    }

    /// <summary>
    /// Called when a rewarded video is clicked
    /// </summary>
    public void onRewardedVideoClicked()
    {
    }
}
