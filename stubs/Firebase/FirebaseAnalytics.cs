// Stand-in for Firebase Analytics: logs the collection switch, sends nothing.
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            Debug.Log("[FirebaseAnalytics] collection enabled: " + enabled);
        }
    }
}
