/*
 * Abstract asset contract for an ad backend: availability checks for interstitial and video ads,
 * plus calls to play each.
 */
using UnityEngine;

public abstract class AdProviderService : ScriptableObject
{
    public abstract bool IsInterstitialAdAvailable { get; }

    public abstract bool IsVideoAdAvailable { get; }

    public abstract void PlayInterstitialAd();

    public abstract void PlayVideoAd();
}
