/*
 * Starts the Fyber ad SDK once with a per-device user id, then tracks which rewarded video and
 * interstitial ads are ready and tells listeners through static delegates. Awake initializes the
 * SDK, hooks the SDK callbacks and, after ten seconds, requests a rewarded video. AdAvailable
 * stores a ready ad, and setting either ad property fires its availability delegate. When playback
 * finishes, the stored ad is cleared, the finished delegate fires, and a new ad of that format is
 * requested. All this state is static, so every instance shares it.
 */
using System.Collections;
using System;
using UnityEngine;
using FyberPlugin;
using UnityEngine.Events;
public class FyberManager : MonoBehaviour {

    /// <summary>
    /// Each delegate starts as an empty lambda, so it can be invoked without a null check even when
    /// nobody has subscribed.
    /// </summary>
    public static AdStateChanged InterstitialAdAvailabilityChanged = (bool avail) => { };
    public static AdStateChanged RewardVideoAvailabilityChanged = (bool avail) => { };
    public static AdFinished InterstitialAdFinished = (AdStatus status) => { };
    public static RewardVideoFinished RewardedVideoAdFinished = (AdResult result) => { };
    
    /// <summary>
    /// Only Awake sets this, and IsInitialized treats a non-null value as the SDK having been
    /// started.
    /// </summary>
    public static Settings Settings { get; private set; }

    public static Ad InterstitialAd {
        get {
            return _interstitial;
        }
        // The delegate fires after the ad is stored, so listeners see the new value, and assigning
        // null reports false.
        private set {
            _interstitial = value;
            InterstitialAdAvailabilityChanged(IsInterstitialAdAvailable);
        }
    }
    public static Ad RewardedVideo {
        get {
            return _rewardVideo;
        }
        private set {
            _rewardVideo = value;
            Debug.Log("Rewarded Video availability changed");

            RewardVideoAvailabilityChanged(IsRewardedVideoAvailable);
        }
    }
    public static bool IsInitialized {
        get {
            return Settings != null;
        }
    }

    public static bool IsInterstitialAdAvailable {
        get {
            return InterstitialAd != null;
        }
    }

    public static bool IsRewardedVideoAvailable {
        get {
            return RewardedVideo != null;
        }
    }

    public string appID;
    public string securityToken;

    const string PP_USER_KEY = "FYBER_USER";
    static Ad _interstitial;
    static Ad _rewardVideo;

    void Awake() {
        // This guard stops a second instance from restarting the SDK or subscribing the callback
        // handlers a second time.
        if (!IsInitialized) {
            string userId;
            // The generated id is saved in PlayerPrefs, so the same device keeps one user id
            // across sessions.
            if (PlayerPrefs.HasKey(PP_USER_KEY))
                userId = PlayerPrefs.GetString(PP_USER_KEY);
            else {
                userId = Guid.NewGuid().ToString();
                PlayerPrefs.SetString(PP_USER_KEY, userId);
            }
            Settings = Fyber
                .With(appID)
                .WithSecurityToken(securityToken)
                .WithUserId(userId)
                .Start();

            FyberCallback.NativeError += NativeError;
            FyberCallback.AdAvailable += AdAvailable;
            FyberCallback.AdNotAvailable += AdNotAvailable;
            FyberCallback.AdFinished += AdPlaybackFinished;

            StartCoroutine(RequestAds());
        }
    }

    void AdPlaybackFinished(AdResult result) {
        switch(result.AdFormat) {
            case AdFormat.BRANDED_ENGAGE: 
                break;
            case AdFormat.REWARDED_VIDEO:
                // The ad is cleared before the finished delegate fires, so listeners already see
                // no rewarded video available.
                RewardedVideo = null;
                RewardedVideoAdFinished(result);
                RewardedVideoRequester.Create().Request();
                break;
            case AdFormat.INTERSTITIAL:
                InterstitialAd = null;
                InterstitialAdFinished(result.Status);
                InterstitialRequester.Create().Request();
                break;
            case AdFormat.OFFER_WALL:
                break;
            case AdFormat.VIDEO:
                break;
        }
    }

    void AdNotAvailable(AdFormat format) {
        switch (format) {
            case AdFormat.BRANDED_ENGAGE:
                break;
            case AdFormat.REWARDED_VIDEO:
                Debug.Log("Rewarded Video not available!");
                break;
            case AdFormat.INTERSTITIAL:
                Debug.Log("Interstitial not available!");
                break;
            case AdFormat.OFFER_WALL:
                break;
            case AdFormat.VIDEO:
                break;
        }
    }

    void AdAvailable(Ad ad) {
        switch (ad.AdFormat) {
            case AdFormat.BRANDED_ENGAGE:
                break;
            case AdFormat.REWARDED_VIDEO:
                Debug.Log("Rewarded video available!");
                RewardedVideo = ad;
                break;
            case AdFormat.INTERSTITIAL:
                Debug.Log("Interstitial available!");
                InterstitialAd = ad;
                break;
            case AdFormat.OFFER_WALL:
                break;
            case AdFormat.VIDEO:
                break;
        }
    }

    void NativeError(string str) {
    }

    IEnumerator RequestAds() {
        // No interstitial is requested at startup; one is requested only after an interstitial
        // finishes playing.
        yield return new WaitForSeconds(10);
        Debug.Log("Requesting Ad...");
        RewardedVideoRequester.Create().Request();
    }

    public delegate void AdFinished(AdStatus status);
    public delegate void AdStateChanged(bool isAvailable);
    public delegate void RewardVideoFinished(AdResult result);
}
