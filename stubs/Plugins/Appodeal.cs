// Stand-in for the Appodeal ad network SDK: no picture is shown; show() reports the ad shown and,
// a second of real time later, closed (a rewarded video as finished) to the listeners set.
using System;
using System.Collections;
using UnityEngine;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common
{
    public interface IInterstitialAdListener
    {
        void onInterstitialLoaded(bool isPrecache);
        void onInterstitialFailedToLoad();
        void onInterstitialShown();
        void onInterstitialClosed();
        void onInterstitialClicked();
    }

    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded(bool precache);
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(double amount, string name);
        void onRewardedVideoClosed(bool finished);
    }
}

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 3;
        public const int REWARDED_VIDEO = 128;
        static int adTypes;
        static IInterstitialAdListener interstitialListener;
        static IRewardedVideoAdListener rewardedListener;

        /// <summary>
        /// The app key is ignored here, unlike the SDK, which uses it to register the app; only the
        /// ad-type mask is kept, for show to check.
        /// </summary>
        public static void initialize(string appKey, int types) { adTypes = types; }
        /// <summary>
        /// Does nothing in this stub, unlike the SDK, where it turns automatic caching of that ad
        /// type on or off; no load callback is ever raised here.
        /// </summary>
        public static void setAutoCache(int adType, bool autoCache) { }
        public static void setInterstitialCallbacks(IInterstitialAdListener listener) { interstitialListener = listener; }
        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) { rewardedListener = listener; }
        public static void onResume() { }

        /// <summary>False when that kind of ad was not initialized.</summary>
        public static bool show(int adType, string placement)
        {
            if ((adTypes & adType) == 0) return false;
            Debug.Log("Ad: " + (adType == REWARDED_VIDEO ? "rewarded video" : "interstitial") + " " + placement);
            IRewardedVideoAdListener rewarded = rewardedListener;
            IInterstitialAdListener interstitial = interstitialListener;
            if (adType == REWARDED_VIDEO) rewarded?.onRewardedVideoShown();
            else interstitial?.onInterstitialShown();
            var screen = new GameObject("Appodeal");
            UnityEngine.Object.DontDestroyOnLoad(screen);
            screen.AddComponent<AdScreen>().StartCoroutine(Close(screen, () =>
            {
                if (adType == REWARDED_VIDEO)
                {
                    rewarded?.onRewardedVideoFinished(1, "reward");
                    rewarded?.onRewardedVideoClosed(true);
                }
                else interstitial?.onInterstitialClosed();
            }));
            return true;
        }

        static IEnumerator Close(GameObject screen, Action close)
        {
            yield return new WaitForSecondsRealtime(1f);
            UnityEngine.Object.Destroy(screen);
            close();
        }
    }

    /// <summary>The ad on screen, for as long as it shows.</summary>
    public class AdScreen : MonoBehaviour
    {
    }
}
