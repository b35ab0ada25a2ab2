/*
 * Wraps Facebook SDK startup and login, and passes the access token of any logged-in session to
 * FirebaseController. Init runs the SDK setup only once. On first start the SDK calls
 * InitCallback, which records an app activation and signs in to Firebase if a session is already
 * open. Login asks for public_profile and email. LoginCallback can be passed to Login to finish
 * that Firebase sign-in.
 */
using Facebook.Unity;
using System;
using System.Collections.Generic;

public class FacebookManager : Singleton<FacebookManager>
{
    Firebase.Auth.FirebaseUser user;
    private Action<bool> loginCallback;
    private bool initStarted = false;

    protected override bool IsDontDestroyOnLoad
    {
        get
        {
            return true;
        }
    }

    public void Init()
    {
        if(!initStarted)
        {
            Initialize();
            // The flag is set after Initialize, so calling Init again never calls FB.Init a second
            // time.
            initStarted = true;
        }
    }

    private void Initialize()
    {
        if (!FB.IsInitialized)
        {
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            FB.ActivateApp();
        }
    }

    private void InitCallback()
    {
        // The SDK can call back without being initialized, so the state is checked before any
        // call.
        if (FB.IsInitialized)
        {
            FB.ActivateApp();

            if(FB.IsLoggedIn)
            {
                Singleton<FirebaseController>.Instance.LoginWithFacebookCredentials(AccessToken.CurrentAccessToken.TokenString);                
            }
        }
    }

    protected override void OnAppPause(bool pause, bool quitSatus)
    {
        base.OnAppPause(pause, quitSatus);
    }

    private void OnHideUnity(bool isGameShown)
    {
    }

    public void Login(FacebookDelegate<ILoginResult> loginCallback)
    {
        var perms = new List<string>() { "public_profile", "email" };
        FB.LogInWithReadPermissions(perms, loginCallback);
    }

    public void LogOut()
    {
        FB.LogOut();
    }

    public void LoginCallback(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            Singleton<FirebaseController>.Instance.LoginWithFacebookCredentials(AccessToken.CurrentAccessToken.TokenString);       
        }
    }
}
