/*
 * Sends game events to the DevToDev analytics SDK, and purchases also to AppsFlyer. Init sets up
 * push notification handlers and options, then starts the SDK. Each Log method fills a
 * CustomEventParams with the event's own fields and sends it as a named custom event. Most of them
 * also add the player's current rank, read from the PlayerData singleton. LogRankUp and LogIAP
 * also report the player's total wealth, built from inventory worth, money and coins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DevToDev;

public class Analytics
{
    /// <summary>
    /// Members are sent as their ToString() names in the "placement" field of the ads events, so
    /// renaming a member changes the value that reaches analytics.
    /// </summary>
    public enum VIDEO_LOCATION
    {
        LuckyWheel,
        SkinQuest,
        BoostFlappy,
        BoostDefuse,
        OfflineIncome,
        SkinsJackpot,
        UserRename,
        RandomCase,
        ChipsOffer,
        MenuClick,
        CaseOpenResult,
        GameResume,
    }

    public enum PURCHASE_CATEGORY
    {
        Money,
        NoAds,
        Cases,
        Box,
        Premium,
    }

    /// <summary>
    /// The push handlers, options and icons are all assigned before DevToDev.Analytics.Initialize
    /// runs, so they are already in place when the SDK starts.
    /// </summary>
    public void Init()
    {
        PushManager.PushReceived = PushReceived;
        PushManager.PushOpened = PushOpened;
        PushManager.PushTokenFailed = PushTokenFailed;
        PushManager.PushTokenReceived = PushTokenReceived;
    
        // The notification options are bit flags combined with |, so several behaviours are turned
        // on at once.
        PushManager.PushNotificationsOptions = DTDNotificationOptions.IconBadgeNumber
                                               | DTDNotificationOptions.SoundEnabled
                                               | DTDNotificationOptions.VibrationEnabled
                                               | DTDNotificationOptions.AlertWhenInForeground
                                               | DTDNotificationOptions.Badge;
    
        PushManager.FirebaseSenderId = "YOUR_FIREBASE_SENDER_ID";
        PushManager.PushNotificationsEnabled = true;
    
        PushManager.CustomSmallIcon = "ic_notification_white";
        PushManager.CustomLargeIcon = "ic_not_big";
    
        // Verbose SDK logging is switched on before Initialize, so initialization messages are
        // logged too.
        DevToDev.Analytics.SetActiveLog(true);
        DevToDev.Analytics.Initialize ("YOUR_DEVTODEV_APP_KEY", "YOUR_DEVTODEV_SECRET_KEY");
    }

    public void PushReceived(System.Collections.Generic.IDictionary<string, string> pushAdditionalData)
    {
    }

    public void PushOpened(PushMessage pushMessage, ActionButton actionButton)
    {
    }

    public void PushTokenFailed(string error)
    {
    }

    public void PushTokenReceived(string pushToken)
    {
    }

    /// <summary>
    /// Sends "pinsTaskComplete" for one task inside a pin. LogAchievementReward below sends
    /// "pinsComplete" for the pin as a whole, with no task id.
    /// </summary>
    public void LogAchievement(int pinId, int taskId)
    {
        var param = new CustomEventParams();
        param.AddParam("pinId", pinId);
        param.AddParam("taskId", taskId);
        param.AddParam("rank", Singleton<PlayerData>.Instance.Rank.Value);
        DevToDev.Analytics.CustomEvent ("pinsTaskComplete", param);
    }

    public void LogAchievementReward(int pinId)
    {
        var param = new CustomEventParams();
        param.AddParam("pinId", pinId);
        param.AddParam("rank", Singleton<PlayerData>.Instance.Rank.Value);
        DevToDev.Analytics.CustomEvent ("pinsComplete", param);
    }

    public void LogOfferBuy(int weaponID, int chipsValue)
    {
        var param = new CustomEventParams();
        param.AddParam("weaponID", weaponID);
        param.AddParam("chipsValue", chipsValue);
        param.AddParam("rank", Singleton<PlayerData>.Instance.Rank.Value);
        DevToDev.Analytics.CustomEvent ("offerBuy", param);
    }

    /// <summary>
    /// Unlike most methods here, the rank comes in as a parameter rather than from PlayerData. The
    /// bool is sent as 1 or 0.
    /// </summary>
    public void LogLuckyWheel(LuckyWheel.Type type, bool freeSpin, int rankValue)
    {
        var param = new CustomEventParams();
        param.AddParam("reward", type.ToString());
        param.AddParam("freeSpin", freeSpin ? 1 : 0);
        param.AddParam("rank", rankValue);
        DevToDev.Analytics.CustomEvent ("luckyWheel", param);
    }

    /// <summary>
    /// Reports a level-up with the player's wealth, computed as inventory TotalPrice plus
    /// MoneyValue plus CoinsValue/100. CalculateInventoryWorth is called before TotalPrice is read
    /// in that sum.
    /// </summary>
    public void LogRankUp(int rank)
    {
        Singleton<PlayerData>.Instance.Inventory.CalculateInventoryWorth();
        // The division by 100f is floating-point, so coins add fractions. For example, 250 coins,
        // 20 money and a 50.5 inventory give 50.5 + 20 + 2.5 = 73.
        var value = Singleton<PlayerData>.Instance.Inventory.TotalPrice + Singleton<PlayerData>.Instance.MoneyValue + (Singleton<PlayerData>.Instance.CoinsValue / 100f);

        var dict = new Dictionary<string, int> ();
        // The (int) cast drops any fractional part, so a sum of 73.9 is reported as 73.
        dict.Add ("currencyValue", (int)value);

        DevToDev.Analytics.LevelUp (rank, dict);
    }

    public void LogRate(string placement, int rankValue)
    {
        var param = new CustomEventParams();
        param.AddParam("placement", placement);
        param.AddParam("rank", rankValue);
        DevToDev.Analytics.CustomEvent ("rateGame", param);

    }

    /// <summary>
    /// One purchase is reported three times: as a DevToDev real payment, as an "inapp" custom
    /// event, and as an AppsFlyer "af_purchase" event. The category argument is not included in any
    /// of the three.
    /// </summary>
    public void LogIAP(string paymentID, string productName, PURCHASE_CATEGORY category, float priceAmount, string priceCurrency)
    {
        DevToDev.Analytics.RealPayment (paymentID, priceAmount, productName, priceCurrency);

        Singleton<PlayerData>.Instance.Inventory.CalculateInventoryWorth();
        // This is the same wealth formula as in LogRankUp, but the value is sent as a float here,
        // without truncation.
        var value = Singleton<PlayerData>.Instance.Inventory.TotalPrice + Singleton<PlayerData>.Instance.MoneyValue + (Singleton<PlayerData>.Instance.CoinsValue / 100f);

        var param = new CustomEventParams();
        param.AddParam("product", productName);
        param.AddParam("currencyValue", value);
        param.AddParam("rank", Singleton<PlayerData>.Instance.Rank.Value);
        DevToDev.Analytics.CustomEvent ("inapp", param);

        //APPSFLYER
        var eventName = "af_purchase";
        var eventValues = new Dictionary<string, string> ();
        eventValues.Add("af_content_type", productName);
        // float.ToString() with no arguments formats using the current culture, so the decimal
        // separator in "af_revenue" follows the device locale.
        eventValues.Add("af_revenue", priceAmount.ToString());
        eventValues.Add("af_currency", priceCurrency);
        AppsFlyer.trackRichEvent (eventName, eventValues);
    }

    /// <summary>
    /// Rewarded videos and interstitials both go to the "ads" event. Only the "type" field tells
    /// them apart.
    /// </summary>
    public void LogVideoCompleted(VIDEO_LOCATION location)
    {
        var param = new CustomEventParams();
        param.AddParam("type", "rewarded");
        param.AddParam("placement", location.ToString());
        param.AddParam("rank", Singleton<PlayerData>.Instance.Rank.Value);
        DevToDev.Analytics.CustomEvent ("ads", param);
    }

    public void LogInterstitial(VIDEO_LOCATION location)
    {
        var param = new CustomEventParams();
        param.AddParam("type", "interstitial");
        param.AddParam("placement", location.ToString());
        param.AddParam("rank", Singleton<PlayerData>.Instance.Rank.Value);
        DevToDev.Analytics.CustomEvent ("ads", param);
    }

    public void LogQuest(QuestTemplate.Type type, bool skip)
    {
        var param = new CustomEventParams();
        param.AddParam("type", type.ToString());
        // "completed" is the inverse of skip: a skipped quest sends 0 and a finished one sends 1.
        param.AddParam("completed", skip ? 0 : 1);
        param.AddParam("rank", Singleton<PlayerData>.Instance.Rank.Value);
        DevToDev.Analytics.CustomEvent ("quest", param);
    }

    public void LogUpgrade(string name, int value)
    {
        var param = new CustomEventParams();
        param.AddParam("name", name);
        param.AddParam("level", value);
        param.AddParam("rank", Singleton<PlayerData>.Instance.Rank.Value);
        DevToDev.Analytics.CustomEvent ("upgrade", param);
    }

    /// <summary>
    /// completed is passed through as an int without conversion. time and reward keep their double
    /// and float values.
    /// </summary>
    public void LogDefuse(int level, int completed, double time, float reward)
    {
        CustomEventParams param = new CustomEventParams();
        param.AddParam("level", level);
        param.AddParam("completed", completed);
        param.AddParam("time", time);
        param.AddParam("reward", reward);
        param.AddParam("rank", Singleton<PlayerData>.Instance.Rank.Value);
        DevToDev.Analytics.CustomEvent ("defuse", param);
    }

    public void LogFlappy(int level, float reward)
    {
        CustomEventParams param = new CustomEventParams();
        // The level argument is sent under the key "score".
        param.AddParam("score", level);
        param.AddParam("reward", reward);
        param.AddParam("rank", Singleton<PlayerData>.Instance.Rank.Value);
        DevToDev.Analytics.CustomEvent ("flappy", param);
    }

    public void LogClicker(int taps, float reward)
    {
        CustomEventParams param = new CustomEventParams();
        param.AddParam("taps", taps);
        param.AddParam("reward", reward);
        param.AddParam("rank", Singleton<PlayerData>.Instance.Rank.Value);
        DevToDev.Analytics.CustomEvent ("clicker", param);
    }

    public void LogClickerCase(int id)
    {
        CustomEventParams param = new CustomEventParams();
        param.AddParam("id", id);
        param.AddParam("rank", Singleton<PlayerData>.Instance.Rank.Value);
        DevToDev.Analytics.CustomEvent ("clickerCase", param);
    }

    /// <summary>
    /// The tutorial event is the only custom event here that carries no rank field.
    /// </summary>
    public void LogTutorial(TutorialManager.TutorialType type, int step)
    {
        CustomEventParams param = new CustomEventParams();
        param.AddParam("type", type.ToString());
        param.AddParam("step", step);
        DevToDev.Analytics.CustomEvent ("tutorial", param);
    }

    /// <summary>
    /// win is sent as 1 or 0. moneyBet is 0 when the caller leaves it out.
    /// </summary>
    public void LogCasino(string gameType, bool win, int betAmountChips, double moneyBet = 0)
    {
        CustomEventParams param = new CustomEventParams();
        param.AddParam("gametype", gameType);
        param.AddParam("win", win == true ? 1 : 0);
        param.AddParam("chipsBet", betAmountChips);
        param.AddParam("moneyBet", moneyBet);
        param.AddParam("rank", Singleton<PlayerData>.Instance.Rank.Value);
        DevToDev.Analytics.CustomEvent ("casino", param);
    }

    public void LogPromoCodeUsed(string promoCode)
    {
        CustomEventParams param = new CustomEventParams();
        param.AddParam("name", promoCode);
        param.AddParam("rank", Singleton<PlayerData>.Instance.Rank.Value);
        DevToDev.Analytics.CustomEvent ("promoCode", param);
    }

    public static void LogCaseOpen(int caseId, int count, bool fastOpen)
    {
    }

    /// <summary>
    /// The rarity value is sent under the key "dropRarity".
    /// </summary>
    public void LogTradeUp(int rarity)
    {
        CustomEventParams param = new CustomEventParams();
        param.AddParam("dropRarity", rarity);
        param.AddParam("rank", Singleton<PlayerData>.Instance.Rank.Value);
        DevToDev.Analytics.CustomEvent ("tradeUp", param);
    }
}
