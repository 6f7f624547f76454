/*
 * ScriptableObject ad provider that forwards FyberManager availability and completion callbacks to
 * UnityEvents set in the inspector. Playing either ad first mutes through _audio, then subscribes
 * a one-shot callback and starts the ad. The callback unsubscribes itself, raises the matching
 * event and turns audio back on.
 */
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "Fyber Service", menuName = "FENVOZO/Fyber Service")]
public class FyberService : AdProviderService
{
  [Header("Audio Handler")]
  [SerializeField]
  private AdAudioHandler _audio;


  [Header("Events")]
  [SerializeField]
  private UnityEvent _videoAdAvailable;
  [SerializeField]
  private UnityEvent _videoAdNotAvailable;
  [SerializeField]
  private UnityEvent _interstitialAdCompleted;
  [SerializeField]
  private UnityEvent _videoAdCompleted;

  public override bool IsInterstitialAdAvailable => FyberManager.IsInterstitialAdAvailable;

  public override bool IsVideoAdAvailable => FyberManager.IsRewardedVideoAvailable;

    private void OnEnable()
    {
      // Each availability change raises exactly one of the two events.
      FyberManager.RewardVideoAvailabilityChanged += (v) =>
      {
        if (v)
        {
          _videoAdAvailable.Invoke();
        }
        else
        {
          _videoAdNotAvailable.Invoke();
        }
      }; 
    }

    public override void PlayInterstitialAd()
  {
    _audio.SetAudio(false);

    // The callback is subscribed before Start, so a finish raised during Start is still caught.
    FyberManager.InterstitialAdFinished += InterstitialAdCallback;
    FyberManager.InterstitialAd.Start();
  }

    public override void PlayVideoAd()
    {
    _audio.SetAudio(false);

    FyberManager.RewardedVideoAdFinished += VideoAdCallback;
        FyberManager.RewardedVideo.Start();
    }
  
  public void InterstitialAdCallback(FyberPlugin.AdStatus status)
  {
    // Removing itself makes each play invoke this once. The completion event fires whatever the
    // status.
    FyberManager.InterstitialAdFinished -= InterstitialAdCallback;

    _interstitialAdCompleted.Invoke();

    _audio.SetAudio(true);
  }
  
  public void VideoAdCallback(FyberPlugin.AdResult result)
  {
    FyberManager.RewardedVideoAdFinished -= VideoAdCallback;

    if (result.AdFormat == FyberPlugin.AdFormat.REWARDED_VIDEO)
    {
      // The reward event needs both RESULT_OK and "CLOSE_FINISHED". Audio comes back on only
      // inside the rewarded-video format branch.
      if (result.Status == FyberPlugin.AdStatus.RESULT_OK
      && result.Message == "CLOSE_FINISHED")
      {
        _videoAdCompleted.Invoke();
      }

      _audio.SetAudio(true);
    }
  }
}
