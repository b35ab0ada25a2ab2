// Stand-in for the Appodeal ads SDK: after initialize every ad type it was given (and caches) is loaded; showing a rewarded video reports shown, finished and closed to the listener.
using UnityEngine;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded(bool precache);
        void onRewardedVideoShown();
        void onRewardedVideoFinished(double amount, string name);
        void onRewardedVideoClosed(bool finished);
    }
}

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 1;
        public const int REWARDED_VIDEO = 2;

        private const int AllTypes = INTERSTITIAL | REWARDED_VIDEO;

        private static int initializedTypes;
        private static int autoCacheTypes = AllTypes;
        private static bool testing;
        private static IRewardedVideoAdListener rewardedListener;

        static Appodeal()
        {
            Engine.OnReset += () =>
            {
                initializedTypes = 0;
                autoCacheTypes = AllTypes;
                testing = false;
                rewardedListener = null;
            };
        }

        // Nothing asks for permissions here, so there is no check to turn off.
        public static void disableLocationPermissionCheck()
        {
        }

        public static void disableWriteExternalStoragePermissionCheck()
        {
        }

        public static void setTesting(bool test)
        {
            testing = test;
        }

        public static void setAutoCache(int adTypes, bool autoCache)
        {
            autoCacheTypes = autoCache ? autoCacheTypes | adTypes : autoCacheTypes & ~adTypes;
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            rewardedListener = listener;
        }

        /// <summary>
        /// The app key is ignored and nothing is fetched over the network; a type is ready as soon
        /// as it is passed here with auto-cache on.
        /// </summary>
        public static void initialize(string appKey, int adTypes, bool hasConsent)
        {
            initializedTypes |= adTypes;
            Debug.Log("[Appodeal] initialized, types " + adTypes + ", consent " + hasConsent + ", testing " + testing);
            if (rewardedListener != null && isLoaded(REWARDED_VIDEO))
                rewardedListener.onRewardedVideoLoaded(false);
        }

        public static bool isLoaded(int adTypes)
        {
            return adTypes != 0 && (initializedTypes & autoCacheTypes & adTypes) == adTypes;
        }

        public static bool show(int adTypes)
        {
            if (!isLoaded(adTypes))
                return false;

            if (adTypes == REWARDED_VIDEO)
            {
                Debug.Log("[Appodeal] rewarded video shown");
                if (rewardedListener != null)
                {
                    rewardedListener.onRewardedVideoShown();
                    // The reward amount and name are fixed here, not the reward set up for the app
                    // as the real SDK reports it.
                    rewardedListener.onRewardedVideoFinished(1, "reward");
                    rewardedListener.onRewardedVideoClosed(true);
                }
            }
            else
            {
                Debug.Log("[Appodeal] interstitial shown");
            }
            return true;
        }
    }
}
