/*
 * Controls rewarded-video ads. Awake initializes Unity Ads and wires three serialized ad buttons;
 * each FixedUpdate may open the daily watch-an-ad popup while an ad is ready and refreshes whether
 * active buttons can be clicked. A click calls ShowAd with the button's Apply as the success
 * callback. ShowAd mutes music and sound, and HandleAdResult runs the callback only for a finished
 * ad before restoring the saved audio states. The callback and audio flags are static, so one ad
 * is tracked at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System;

public class UnityAds : MonoBehaviour
{
	/// <summary>
	/// Filled in Awake; the initialization and interactability loops walk it.
	/// </summary>
	private AdButton[] buttons;

	// Unity Ads
	public EnergyAdButton energyAdButton = new EnergyAdButton();
	public GoldbarAdButton shopGoldBarButton = new GoldbarAdButton();
	public GoldbarAdButton popupGoldBarButton = new GoldbarAdButton();

	/// <summary>
	/// Static so the static result handler can reach it; a new ShowAd call replaces a pending
	/// callback.
	/// </summary>
	private static Action successCallback;
	private static bool musicWasOn, soundWasOn;
	/// <summary>
	/// PlayerPrefs key holding, as a short date string, the day the popup last opened or the first
	/// run.
	/// </summary>
	private const string WATCH_AN_AD_PREF = "AdLastWatched";

    public static UnityAds Instance { get; private set; }

    private void Awake()
    {
        if (Instance == null)
            Instance = this;

		buttons = new AdButton[] { energyAdButton, shopGoldBarButton, popupGoldBarButton };

		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].Initialize();
		}

		if (!Advertisement.isInitialized)
		{
			string platform = string.Empty;

			platform = "UNITY_ADS_GAME_ID";

			// The second argument turns on Unity Ads test mode.
			Advertisement.Initialize(platform, true);
		}
    }

	private void FixedUpdate()
	{
		// Runs at the fixed timestep, so the popup check and button states keep following ad
		// readiness.
		DisplayWatchAnAd(Advertisement.IsReady());

		for (int i = 0; i < buttons.Length; i++)
		{
			// Inactive buttons are skipped; their interactable state is refreshed once they show
			// again.
			if (buttons[i].IsActive)
			{
				buttons[i].CheckInteractability();
			}
		}
	}

    private void OnDestroy()
    {
        Instance = null;
    }

    public static void ShowAd(Action callback)
    {
        // When no ad is ready nothing happens and the callback is dropped.
        if (Advertisement.IsReady())
        {
            // Audio is muted for the ad's duration and restored in HandleAdResult to the state
            // before the ad; muting overwrites the saved settings.
            musicWasOn = CognitoWrapper.MusicState == Audio.AudioState.On;
            soundWasOn = CognitoWrapper.SoundState == Audio.AudioState.On;
            SettingsUIManager.Instance.ToggleMusic(false);
            SettingsUIManager.Instance.ToggleSound(false);

            successCallback = callback;
             Advertisement.Show("rewardedVideo", new ShowOptions() { resultCallback = HandleAdResult });
        }
    }

    private static void HandleAdResult(ShowResult result)
    {
		// Skipped or failed ads grant nothing, but audio is restored either way.
		if (result == ShowResult.Finished && successCallback != null)
		{
			successCallback();
		}

        SettingsUIManager.Instance.ToggleMusic(musicWasOn);
        SettingsUIManager.Instance.ToggleSound(soundWasOn);

        // Cleared so a later result cannot rerun an earlier reward.
        successCallback = null;
	}

	private void DisplayWatchAnAd(bool isPlayable)
	{
		// On first run only today's date is stored, so the popup waits until a later day.
		if (!PlayerPrefs.HasKey(WATCH_AN_AD_PREF))
		{
			PlayerPrefs.SetString(WATCH_AN_AD_PREF, UnbiasedTime.Now.ToShortDateString());
		}
		else
		{
			if (isPlayable)
			{
				// The stored value is a short date string, parsed with the current culture's format;
				// one that no longer parses counts as an earlier day. Only the date part is compared.
				DateTime date;
				if (!DateTime.TryParse(PlayerPrefs.GetString(WATCH_AN_AD_PREF), out date))
				{
					date = DateTime.MinValue;
				}
				var today = UnbiasedTime.Now;

				// With yesterday's date stored, the popup opens and today is stored, so it opens
				// at most once per day while ads are ready.
				if (today.Date > date.Date)
				{
					PlayerPrefs.SetString(WATCH_AN_AD_PREF, today.ToShortDateString());
					MapUIManager.Instance.OpenWatchAnAd();
				}
			}
		}
	}

    #region AdButton

    [Serializable]
	public abstract class AdButton
	{
		public Button button;

		public bool IsActive
		{
			get
			{
				// A button whose parent is inactive counts as inactive too.
				return button.gameObject.activeInHierarchy;
			}
		}

		public abstract void Apply();

		public void Execute()
		{
			// Apply runs only if the ad is watched to the end.
			ShowAd(Apply);
		}

		public virtual bool IsInteractable()
		{
			return Advertisement.IsReady();
		}

		public void CheckInteractability()
		{
			button.interactable = IsInteractable();
		}

		public void Initialize()
		{
			button.onClick.AddListener(Execute);
		}
	}

	[Serializable]
	public class EnergyAdButton : AdButton
	{
		public override void Apply()
		{
			// Refills stop at 4 energy: at 3 it rises to 4, after which the button disables
			// itself.
			if (Energy.Current < 4)
			{
				Energy.Current = Energy.Current + 1;

				AnalyticsManager.SendEnergyRefilled(RefillType.Ads, -1);
			}
		}

		public override bool IsInteractable()
		{
			return base.IsInteractable() && Energy.Current < 4;
		}
	}

	[Serializable]
	public class GoldbarAdButton : AdButton
	{
		[SerializeField]
		private int amount = 2;

		public override void Apply()
		{
			GoldBars.Current += amount;

			AnalyticsManager.SendWatchedAdForGoldBars();

			// Closes the watch-an-ad popup after the reward, whichever gold-bar button was used.
			MapUIManager.Instance.HideWatchAnAd();
		}
	}

	#endregion
}
