/*
 * Drives a cloud save panel that can be used only while Facebook is logged in, and rate-limits
 * cloud saves and loads with tick deadlines kept in ObscuredPrefs. Init has to run first, because
 * it reads the login state, fills the panel and loads both deadlines. The login button toggles the
 * Facebook session and redraws the panel. Save and load hand their work to PlayerData with a
 * callback, and the isWorking flag blocks requests from overlapping. A successful save arms both
 * cooldowns, and while a deadline is still ahead the matching button only shows the time left.
 */
using DG.Tweening;
using I2.Loc;
using System;
using UnityEngine;
using UnityEngine.UI;

public class CloudSaveUI : MonoBehaviour
{
    [SerializeField] TmProFontSetter textDesc = default;
    [SerializeField] TmProFontSetter textLogin = default;
    [SerializeField] Image imgButtonLogin = default;
    [SerializeField] GameObject goSave = default;
    [SerializeField] GameObject goLoad = default;

    /// <summary>
    /// Mirrors the Facebook session and decides whether the save and load controls are shown.
    /// </summary>
    private bool isLoggedIn;
    /// <summary>
    /// Set while a save or load request is in flight, and it also blocks the login toggle.
    /// </summary>
    public bool isWorking;

    /// <summary>
    /// KEY_LOAD_DEADLINE holds the load deadline and KEY_SAVE_DEADLINE the save deadline; -1
    /// means no cooldown has been set yet.
    /// </summary>
    private const string KEY_LOAD_DEADLINE = "cldsve", KEY_SAVE_DEADLINE = "cldloud";
    /// <summary>
    /// UTC tick values; until Init loads them they stay 0, which the &gt; 0 checks treat as no
    /// cooldown.
    /// </summary>
    private long loadDeadline, saveDeadline;

    public void Init()
    {
        isLoggedIn = Facebook.Unity.FB.IsLoggedIn;
        isWorking = false;
        SetUI();

        saveDeadline = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetLong(KEY_SAVE_DEADLINE, -1);
        loadDeadline = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetLong(KEY_LOAD_DEADLINE, -1);
    }

    private void SetUI()
    {
        SetFacebookButton(isLoggedIn);
        goSave.SetActive(isLoggedIn);
        goLoad.SetActive(isLoggedIn);

        if (isLoggedIn)
            textDesc.text = LocalizationManager.GetTranslation("Cloud.Tip");
        else
            textDesc.text = LocalizationManager.GetTranslation("Cloud.ConnectFB");
    }

    private void SetFacebookButton(bool loggedIn)
    {
        if (loggedIn)
        {
            textLogin.text = LocalizationManager.GetTranslation("Button.LogoutFb");
            Util.SetButtonColor(Util.COLOR_BUTTON_RED, textLogin.TextMeshPro, imgButtonLogin);
        }
        else
        {
            textLogin.text = LocalizationManager.GetTranslation("Button.LoginFb");
            Util.SetButtonColor(Util.COLOR_BUTTON_GREEN, textLogin.TextMeshPro, imgButtonLogin);
        }
    }

    #region Buttons

    public void OnFacebookLoginPressed()
    {
        if (isWorking)
            return;

        if (!Facebook.Unity.FB.IsLoggedIn)
        {
            // Only a login that leaves FB.IsLoggedIn true updates the panel and forwards the
            // result; a cancelled or failed login changes nothing here.
            Singleton<FacebookManager>.Instance.Login(result =>
            {
                if (Facebook.Unity.FB.IsLoggedIn)
                {
                    isLoggedIn = true;
                    SetUI();
                    Singleton<FacebookManager>.Instance.LoginCallback(result);
                }
            });
        }
        else
        {
            Singleton<FacebookManager>.Instance.LogOut();
            isLoggedIn = false;
            SetUI();
        }
    }

    public void OnSavePressed()
    {
        // The cooldown check runs before the isWorking check, so the time-left message appears
        // even while a request is pending.
        if(saveDeadline > 0)
        {
            // Example: a save at 12:00 sets the deadline to 15:00, and pressing at 13:30 gives
            // 1h30m of ticks, shown as 1, 30, 0; once the deadline has passed the span is negative
            // and the save goes ahead.
            long ticksLeft = saveDeadline - System.DateTime.UtcNow.Ticks;
            TimeSpan hoursLeft = new TimeSpan(ticksLeft);
            Debug.Log(hoursLeft.Hours + ": " + hoursLeft.Minutes + ":" + hoursLeft.Seconds);
            if(hoursLeft.Ticks > 0)
            {
                textDesc.text = string.Format(LocalizationManager.GetTranslation("Cloud.SaveTime"), hoursLeft.Hours, hoursLeft.Minutes, hoursLeft.Seconds);
                return;
            }
        }

        if (isWorking)
            return;

        isWorking = true;
        textDesc.text = LocalizationManager.GetTranslation("Cloud.SaveWait");
        Singleton<PlayerData>.Instance.SaveToClound((result) =>
        {
            isWorking = false;
            if (result)
            {
                // A successful save locks loading for six hours and saving for three; each value
                // is read back from prefs so the fields match what is stored.
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetLong(KEY_LOAD_DEADLINE, System.DateTime.UtcNow.AddHours(6).Ticks);
                loadDeadline = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetLong(KEY_LOAD_DEADLINE, -1);

                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetLong(KEY_SAVE_DEADLINE, System.DateTime.UtcNow.AddHours(3).Ticks);
                saveDeadline = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetLong(KEY_SAVE_DEADLINE, -1);

                textDesc.text = LocalizationManager.GetTranslation("Cloud.SaveSucc");
            }
            else
            {
                textDesc.text = LocalizationManager.GetTranslation("Cloud.SaveFail");
            }
        });
    }

    public void OnLoadPressed()
    {
        if (loadDeadline > 0)
        {
            long ticksLeft = loadDeadline - System.DateTime.UtcNow.Ticks;
            TimeSpan hoursLeft = new TimeSpan(ticksLeft);
            Debug.Log(hoursLeft.Hours + ": " + hoursLeft.Minutes + ":" + hoursLeft.Seconds);
            if (hoursLeft.Ticks > 0)
            {
                textDesc.text = string.Format(LocalizationManager.GetTranslation("Cloud.LoadTime"), hoursLeft.Hours, hoursLeft.Minutes, hoursLeft.Seconds);
                return;
            }
        }

        if (isWorking)
            return;

        isWorking = true;
        textDesc.text = LocalizationManager.GetTranslation("Cloud.LoadWait");
        // A null result counts as failure; otherwise the data is handed to PlayerData before the
        // success text is shown.
        Singleton<PlayerData>.Instance.LoadFromClound((data) =>
        {
            isWorking = false;
            if(data != null)
            {
                Singleton<PlayerData>.Instance.SetLoadedDataFromCloud(data);
                textDesc.text = LocalizationManager.GetTranslation("Cloud.LoadSucc");
            }
            else
            {
                textDesc.text = LocalizationManager.GetTranslation("Cloud.LoadFail");
            }
        });
    }
    #endregion  
}
