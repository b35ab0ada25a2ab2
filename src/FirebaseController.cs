/*
 * Connects to Firebase for promo-code redemption and for cloud save and load. The instance is a
 * singleton that persists across scene loads. Init starts an asynchronous dependency check, and
 * callers can poll two flags to learn when it has finished and whether it succeeded. A promo code
 * is looked up in a cached "codes_list" snapshot to get its type, and then a transaction on
 * "codes_data" claims one use and returns the reward. SaveData and LoadData need a user set by
 * LoginWithFacebookCredentials. All results are delivered from ContinueWith continuations, which
 * are not tied to Unity's main thread.
 */
using UnityEngine;
using System;
using Firebase;
using Firebase.Database;
using Firebase.Auth;

public class FirebaseController : Singleton<FirebaseController>
{
    public enum promoCodeResultState
    {
        Full,
        SuccessWeapon,
        SuccessMoney,
        DoesntExist,
        Error
    }

    public FirebaseAuth auth;
    public FirebaseUser user;

    /// <summary>
    /// IsInitialized becomes true only when dependencies resolve, but InitCompleted becomes true in
    /// both outcomes. A caller waiting on InitCompleted must still check IsInitialized.
    /// </summary>
    [HideInInspector]
    public bool IsInitialized;
    [HideInInspector]
    public bool InitCompleted;

    private DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;

    /// <summary>
    /// This is null until the first successful "codes_list" fetch and is never refreshed
    /// afterwards. Codes added on the server after that fetch are reported as DoesntExist until the
    /// instance is recreated.
    /// </summary>
    private DataSnapshot promoCodesList;

    protected override bool IsDontDestroyOnLoad
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Both flags are reset before the asynchronous check starts. The method returns before the
    /// check finishes.
    /// </summary>
    public void Init()
    {
        IsInitialized = false;
        InitCompleted = false;
    
        InitFirebaseDependency();
    }

    private void InitFirebaseDependency()
    {
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
            {
                var dependencyStatus = task.Result;
                if (dependencyStatus == Firebase.DependencyStatus.Available)
                {
                    InitializeFirebase();
                    InitCompleted = true;
                }
                else
                {
                    Debug.LogError(String.Format("Could not resolve all Firebase dependencies: {0}", dependencyStatus));
                    InitCompleted = true;
                }
            }
        );
    }

    private void InitializeFirebase()
    {
        // Firebase Analytics collection is turned off; the events in Analytics go to other
        // services.
        Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(false);
        Firebase.Unity.Editor.FirebaseEditorExtensions.SetEditorDatabaseUrl(FirebaseApp.DefaultInstance, "https://game-project.firebaseio.example/");
        auth = FirebaseAuth.DefaultInstance;
        IsInitialized = true;
    }

    /// <summary>
    /// The code is lowercased for both the list lookup and the data path, so "ABC" and "abc" redeem
    /// the same entry. The list entry's value, as a string, is the reward type passed on to
    /// CheckPromocodeData.
    /// </summary>
    public void CheckPromoCode(string promoCode, Action<promoCodeResultState, double, int> callback)
    {
        if (promoCodesList == null)
        {
            // If this fetch fails, promoCodesList stays null, so the next call fetches the list
            // again.
            FirebaseDatabase.DefaultInstance.GetReference("codes_list").GetValueAsync().ContinueWith(task =>
            {
                if (task.IsFaulted)
                {
                    if (callback != null) callback(promoCodeResultState.Error, 0, 0);
                }
                else if (task.IsCompleted)
                {
                    this.promoCodesList = task.Result;

                    if (promoCodesList.HasChild(promoCode.ToLower()))
                    {
                        CheckPromocodeData(promoCode, promoCodesList.Child(promoCode.ToLower()).Value.ToString(), (result, data, extra) =>
                        {
                            if (callback != null) callback(result, data, extra);
                        });
                    }
                    else
                    {
                        if (callback != null) callback(promoCodeResultState.DoesntExist, 0, 0);
                    }
                }
                else
                {
                    if (callback != null) callback(promoCodeResultState.Error, 0, 0);
                }
            });
        }
        else
        {
            if (promoCodesList.HasChild(promoCode.ToLower()))
            {
                CheckPromocodeData(promoCode, promoCodesList.Child(promoCode.ToLower()).Value.ToString(), (result, data, extra) =>
                {
                    if (callback != null) callback(result, data, extra);
                });
            }
            else
            {
                if (callback != null) callback(promoCodeResultState.DoesntExist, 0, 0);
            }
        }
    }

    /// <summary>
    /// The use count is read and raised in one transaction, so two players redeeming at once can't
    /// both take the last use; a full code aborts it, and the reward follows only a written count.
    /// </summary>
    private void CheckPromocodeData(string promoCode, string type, Action<promoCodeResultState, double, int> callback)
    {
        // The transaction handler writes this flag and the continuation reads it. It separates an
        // abort caused by a full code from other failures.
        var full = false;
        FirebaseDatabase.DefaultInstance.GetReference("codes_data/" + promoCode.ToLower()).RunTransaction(data =>
        {
            // The first run may see no cached data; the server then runs it again with its own.
            if (data.Value == null)
            {
                return TransactionResult.Success(data);
            }
            // "count" is the use limit and "act_count" is the number of uses so far. With count
            // 100 and act_count 99, the transaction writes 100. The next redemption sees 100 >=
            // 100 and aborts.
            var total = double.Parse(data.Child("count").Value.ToString());
            var current = double.Parse(data.Child("act_count").Value.ToString());
            full = current >= total;
            if (full)
            {
                return TransactionResult.Abort();
            }
            data.Child("act_count").Value = current + 1;
            return TransactionResult.Success(data);
        }).ContinueWith(result =>
        {
            // The !full check keeps a full code from being reported as Error. It falls through to
            // the Full branch instead.
            if (result.IsFaulted && !full)
            {
                if (callback != null) callback(promoCodeResultState.Error, 0, 0);
            }
            else if (result.IsCompleted)
            {
                if (!full)
                {
                    // type must parse as an integer. "0" gives a money reward with value only; any
                    // other number gives a weapon reward with value and wear. Both are read from
                    // the snapshot the transaction committed.
                    if (int.Parse(type) == 0)
                    {
                        if (callback != null) callback(promoCodeResultState.SuccessMoney, double.Parse(result.Result.Child("value").Value.ToString()), 0);
                    }
                    else
                    {
                        if (callback != null) callback(promoCodeResultState.SuccessWeapon, double.Parse(result.Result.Child("value").Value.ToString()), int.Parse(result.Result.Child("wear").Value.ToString()));
                    }
                }
                else
                {
                    if (callback != null) callback(promoCodeResultState.Full, 0, 0);
                }
            }
        });
    }

    /// <summary>
    /// Returns an empty string when no one is signed in. Otherwise it returns the id with a label
    /// and a line break, ready for display.
    /// </summary>
    public string GetFirebaseUserID()
    {
        if (user == null)
        {
            return String.Empty;
        }
        else
        {
            return "User ID:\n" + user.UserId;
        }
    }

    /// <summary>
    /// On cancel or failure, user keeps its previous value and nothing tells the caller. Success is
    /// visible only through user becoming non-null.
    /// </summary>
    public void LoginWithFacebookCredentials(string accessToken)
    {
        Credential credential = Firebase.Auth.FacebookAuthProvider.GetCredential(accessToken);
        auth.SignInWithCredentialAsync(credential).ContinueWith(task =>
        {
            if (task.IsCanceled)
            {
                return;
            }
            if (task.IsFaulted)
            {
                return;
            }

            user = task.Result;
        });
    }

    /// <summary>
    /// Replaces the whole "users/&lt;id&gt;/" node with the given raw JSON. It reports false
    /// without a network call when no user is signed in.
    /// </summary>
    public void SaveData(string data, Action<bool> result)
    {
        if (user != null)
        {
            var childRef = FirebaseDatabase.DefaultInstance.GetReference("users/" + user.UserId + "/");

            childRef.SetRawJsonValueAsync(data).ContinueWith(r =>
            {
                if (r.IsCompleted && !r.IsFaulted && !r.IsCanceled)
                {
                    if (result != null) result(true);
                }
                else
                {
                    if (result != null) result(false);
                }
            });
        }
        else
        {
            if (result != null) result(false);
        }
    }

    /// <summary>
    /// On success the callback receives the node's raw JSON. When there is no user or the read
    /// fails, it receives false and an empty string.
    /// </summary>
    public void LoadData(Action<bool, string> callback)
    {
        if (user != null)
        {
            var childRef = FirebaseDatabase.DefaultInstance.GetReference("users/" + user.UserId + "/");
            childRef.GetValueAsync().ContinueWith(result =>
            {
                if (result.IsCompleted && !result.IsFaulted && !result.IsCanceled)
                {
                    if (callback != null) callback(true, result.Result.GetRawJsonValue());
                }
                else
                {
                    if (callback != null) callback(false, String.Empty);
                }
            });
        }
        else
        {
            if (callback != null) callback(false, String.Empty);
        }
    }
}
