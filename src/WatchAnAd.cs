/*
 * Map panel that offers REWARD gold bars for watching a rewarded video. WatchAd records whether
 * music and sound were on and mutes both. It then subscribes a one-shot handler and starts the
 * video. The handler unsubscribes, credits gold only for a rewarded video that finished with
 * RESULT_OK and "CLOSE_FINISHED", then restores audio and hides the panel. Null results and null
 * managers are reported as analytics error events.
 */
using GameAnalyticsSDK;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WatchAnAd : MonoBehaviour
{
    public const int REWARD = 5;
    public TextMeshProUGUI rewardText;
    private bool musicWasOn, soundWasOn;
    
    void OnEnable()
    {
        // With REWARD = 5 the label reads "Earn  5", with two spaces.
        rewardText.text = $"Earn  {REWARD}";        
    }

    public void WatchAd()
    {
        // The handler is subscribed before the video starts, so the finish callback is not missed.
        FyberManager.RewardedVideoAdFinished += RewardedVideoAdFinished;
        // Audio is put back as it was in the handler, whatever the ad's outcome.
        musicWasOn = CognitoWrapper.MusicState == Audio.AudioState.On;
        soundWasOn = CognitoWrapper.SoundState == Audio.AudioState.On;
        SettingsUIManager.Instance.ToggleMusic(false);
        SettingsUIManager.Instance.ToggleSound(false);
        FyberManager.RewardedVideo.Start();
    }

    private void RewardedVideoAdFinished(FyberPlugin.AdResult result)
    {
        // Unsubscribing first means each WatchAd call is handled once.
        FyberManager.RewardedVideoAdFinished -= RewardedVideoAdFinished;

        if (result == null)
        {
            // Execution continues after the report. The reward check below guards against null on
            // its own.
            AnalyticsManager.SendErrorEvent(GAErrorSeverity.Error, $"Class: WatchAnAd\nMethod: RewardedVideoAdFinished(FyberPlugin.AdResult result)\nError: The \'result\' parameter of the callback method is null");
        }

        if (result != null
            && result.AdFormat == FyberPlugin.AdFormat.REWARDED_VIDEO
            && result.Status == FyberPlugin.AdStatus.RESULT_OK
            && result.Message == "CLOSE_FINISHED")
        {
            // Each completed video adds REWARD, which is 5 bars.
            GoldBars.Current += REWARD;
            AnalyticsManager.SendWatchedAdForGoldBars();
        }

        SettingsUIManager.Instance.ToggleMusic(musicWasOn);
        SettingsUIManager.Instance.ToggleSound(soundWasOn);

        if (SettingsUIManager.Instance == null)
        {
            AnalyticsManager.SendErrorEvent(GAErrorSeverity.Error, $"Class: WatchAnAd\nMethod: RewardedVideoAdFinished(FyberPlugin.AdResult result)\nError: The \'Instance\' property of the SettingsUIManager class is null");
        }

        MapUIManager.Instance.HideWatchAnAd();

        if (MapUIManager.Instance == null)
        {
            AnalyticsManager.SendErrorEvent(GAErrorSeverity.Error, $"Class: WatchAnAd\nMethod: RewardedVideoAdFinished(FyberPlugin.AdResult result)\nError: The \'Instance\' property of the MapUIManager class is null");
        }
    }
}
