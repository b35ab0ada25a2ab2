// Stand-in for the DevToDev analytics SDK: each event is one log line (when its log is on); push settings are kept, no push ever arrives.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DevToDev
{
    [Flags]
    public enum DTDNotificationOptions
    {
        Badge = 1,
        SoundEnabled = 2,
        VibrationEnabled = 4,
        AlertWhenInForeground = 8,
        IconBadgeNumber = 16
    }

    public class PushMessage
    {
    }

    public class ActionButton
    {
    }

    public static class PushManager
    {
        public static Action<IDictionary<string, string>> PushReceived { get; set; }
        public static Action<PushMessage, ActionButton> PushOpened { get; set; }
        public static Action<string> PushTokenFailed { get; set; }
        public static Action<string> PushTokenReceived { get; set; }
        public static DTDNotificationOptions PushNotificationsOptions { get; set; }
        public static string FirebaseSenderId { get; set; }
        public static bool PushNotificationsEnabled { get; set; }
        public static string CustomSmallIcon { get; set; }
        public static string CustomLargeIcon { get; set; }
    }

    public class CustomEventParams
    {
        private readonly List<string> entries = new List<string>();

        public void AddParam(string key, int value)
        {
            entries.Add(key + "=" + value);
        }

        public void AddParam(string key, double value)
        {
            entries.Add(key + "=" + value);
        }

        public void AddParam(string key, string value)
        {
            entries.Add(key + "=" + value);
        }

        public override string ToString()
        {
            return "{" + string.Join(", ", entries) + "}";
        }
    }

    public static class Analytics
    {
        private static bool activeLog;

        public static void SetActiveLog(bool isActive)
        {
            activeLog = isActive;
        }

        /// <summary>
        /// The key and secret are ignored here; the real SDK uses them to identify the app.
        /// </summary>
        public static void Initialize(string appKey, string appSecret)
        {
            Log("initialized");
        }

        public static void CustomEvent(string eventName, CustomEventParams eventParams)
        {
            Log("event " + eventName + " " + eventParams);
        }

        public static void LevelUp(int level, Dictionary<string, int> resources)
        {
            Log("level up " + level + " {" + string.Join(", ", resources.Select(r => r.Key + "=" + r.Value)) + "}");
        }

        public static void RealPayment(string paymentId, float inAppPrice, string inAppName, string inAppCurrencyISOCode)
        {
            Log("payment " + paymentId + " " + inAppName + " " + inAppPrice + " " + inAppCurrencyISOCode);
        }

        private static void Log(string line)
        {
            if (activeLog)
                Debug.Log("[DevToDev] " + line);
        }
    }
}
