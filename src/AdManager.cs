/*
 * Wraps the Appodeal SDK for interstitial and rewarded video ads and logs each ad lifecycle step
 * to Unity Analytics. Start initializes the SDK, turns on auto-caching and registers this
 * component as the listener for both ad kinds, so the callbacks below only fire after it has run.
 * A saved no-ads flag stops interstitials, but rewarded videos are shown either way. The result of
 * a rewarded view reaches the caller through the static Rewarded delegate when the ad closes. The
 * shown callbacks mute the scene's AudioListener and the closed callbacks unmute it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;


public class AdManager : MonoBehaviour, IInterstitialAdListener, IRewardedVideoAdListener

{
    /// <summary>
    /// PlayerPrefs key for the flag, stored as 1 for true and 0 for false. A missing key reads as
    /// 0, so a fresh install shows ads.
    /// </summary>
    private const string NoAdsBuy = "NoAdsBuy";
    public static bool NoAdsBuyed
    {
        get => PlayerPrefs.GetInt(NoAdsBuy, 0) == 1;
        set
        {
            // Save writes the value to disk right away rather than waiting for the application to
            // quit, so the purchase is kept even if the game stops first.
            PlayerPrefs.SetInt(NoAdsBuy, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// Starts as a no-op so invoking it before any rewarded ad was requested is harmless;
    /// ShowRewarded overwrites it.
    /// </summary>
    public static event Action<bool> Rewarded = (a) => { };
    void Start()
    {
        Appodeal.initialize(AppInfo.Instance.ANDROID_APPODEAL_CODE, Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO);
        Appodeal.setAutoCache(Appodeal.REWARDED_VIDEO, true);
        Appodeal.setAutoCache(Appodeal.INTERSTITIAL, true);
        Appodeal.setInterstitialCallbacks(this);
        Appodeal.setRewardedVideoCallbacks(this);
    }
    public static void BuyNoAds()
    {
        // A missing "money" key reads as 0, so a first purchase on a new install sets the balance
        // to 5000.
        PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") + 5000);
        NoAdsBuyed = true;
    }

    /// <summary>
    /// Only delays when run through StartCoroutine. After time seconds it calls the overload below,
    /// which checks the no-ads flag at that later moment.
    /// </summary>
    public static IEnumerator ShowInter(string placement, float time)
    {
        yield return new WaitForSeconds(time);
        ShowInter(placement);
    }
    public static void ShowInter(string placement)
    {
        if (!NoAdsBuyed)
        {
            Appodeal.show(Appodeal.INTERSTITIAL, placement);
        }
    }
    public static void ShowVideo()
    {
    }
    public static void ShowRewarded(Action<bool> action, string placement)
    {
        // Assignment replaces any earlier handler instead of adding to it, so only the latest
        // caller gets the result. A null action leaves Rewarded null, which the ?. in
        // onRewardedVideoClosed tolerates.
        Rewarded = action;
        Appodeal.show(Appodeal.REWARDED_VIDEO, placement);
    }
    void OnApplicationFocus(bool hasFocus)
    {
        // The SDK is told to resume only when focus returns, not when focus is lost.
        if (hasFocus)
            Appodeal.onResume();
    }
    public void onRewardedVideoLoaded(bool precache)
    {
    }

    public void onRewardedVideoFailedToLoad()
    {
        string eventName = "Advertising";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Type", "Rewarded");
        parameters.Add("Event", "FailedToLoad");
        Analytics.CustomEvent(eventName, parameters);
    }

    public void onRewardedVideoShown()
    {

        // Mutes game audio while the ad plays. The check skips scenes that have no active
        // listener.
        if (FindObjectOfType<AudioListener>())
            FindObjectOfType<AudioListener>().enabled = false;
        string eventName = "Advertising";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Type", "Rewarded");
        parameters.Add("Event", "Shown");
        Analytics.CustomEvent(eventName, parameters);
    }

    /// <summary>
    /// Only logged here; the reward handler is not called until onRewardedVideoClosed.
    /// </summary>
    public void onRewardedVideoFinished(double amount, string name)
    {
        string eventName = "Advertising";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Type", "Rewarded");
        parameters.Add("Event", "Finished");
        Analytics.CustomEvent(eventName, parameters);
    }

    public void onRewardedVideoClosed(bool finished)
    {
        if (FindObjectOfType<AudioListener>())
            FindObjectOfType<AudioListener>().enabled = true;
        string eventName = "Advertising";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Type", "Rewarded");
        parameters.Add("Event", "Closed");
        Analytics.CustomEvent(eventName, parameters);
        // Passes the SDK's finished flag to the handler set by ShowRewarded, after audio has been
        // restored.
        Rewarded?.Invoke(finished);
    }

    public void onInterstitialLoaded(bool isPrecache)
    {

    }

    public void onInterstitialFailedToLoad()
    {
        string eventName = "Advertising";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Type", "Interstitial");
        parameters.Add("Event", "FailedToLoad");
        Analytics.CustomEvent(eventName, parameters);
    }

    public void onInterstitialShown()
    {
        if (FindObjectOfType<AudioListener>())
            FindObjectOfType<AudioListener>().enabled = false;
        string eventName = "Advertising";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Type", "Interstitial");
        parameters.Add("Event", "Shown");
        Analytics.CustomEvent(eventName, parameters);
    }

    public void onInterstitialClosed()
    {
        if (FindObjectOfType<AudioListener>())
            FindObjectOfType<AudioListener>().enabled = true;
        string eventName = "Advertising";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Type", "Interstitial");
        parameters.Add("Event", "Closed");
        Analytics.CustomEvent(eventName, parameters);
    }

    public void onInterstitialClicked()
    {
        string eventName = "Advertising";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Type", "Interstitial");
        parameters.Add("Event", "Clicked");
        Analytics.CustomEvent(eventName, parameters);
    }
}
