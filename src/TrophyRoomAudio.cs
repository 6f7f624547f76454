using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
/// <summary>
/// This class is responsable for all the audio related with the trophy room scene.
/// </summary>
public class TrophyRoomAudio : Audio
{
	#region Attributes

	/// <summary>
	/// Music level passed to the mixer when music is on, in the mixer's volume units.
	/// </summary>
	private const float DEFAULT_MUSIC_VOLUME = -5f;

	#region Music

	[Header("Mixer")]
	public AudioMixer mixer;

	#endregion Music

	#region Sounds

	public AudioSource bigButtonSound;
	public AudioSource smallButtonSound;
	public AudioSource closeButtonSound;
	public AudioSource music;

	#endregion Sounds

	#endregion Attributes

	#region Properties

	/// <summary>
	/// This property serves as a singleton.
	/// </summary>
	public static TrophyRoomAudio Instance { get; set; }

	#endregion Properties

	#region Unity Callbacks

	private void Awake()
	{
		// Singleton.
		if (Instance == null)
		{
			// Only the first instance claims the singleton; a later one still applies the audio
			// states below.
			Instance = this;
		}

		// Set the sound state.
		SetSoundState(CognitoWrapper.SoundState, mixer);

		// Set the music state.
		SetMusicState(CognitoWrapper.MusicState, mixer, DEFAULT_MUSIC_VOLUME);
	}


	private void Start()
	{
		PlayMusic();
	}

	/// <summary>
	/// Clears the singleton even when another instance holds it, so Instance can be null while an
	/// audio object is still alive.
	/// </summary>
	private void OnDestroy()
	{
		// Singleton.
		if (Instance != null)
		{
			Instance = null;
		}
	}

	#endregion Unity Callbacks

	#region Public Methods

	/// <summary>
	/// Function that when called, plays the confirmation on a big button.
	/// </summary>
	public void PlayBigButton()
	{
		// Play the sound relative to an big yellow button confirmation.
		PlayOneShot(bigButtonSound);
	}

	/// <summary>
	/// Function that when called, plays the confirmation on a small button.
	/// </summary>
	public override void PlaySmallButton()
	{
		// Play the sound relative to an small button confirmation.
		PlayOneShot(smallButtonSound);
	}

	/// <summary>
	/// Function that when called, plays the confirmation on an close button.
	/// </summary>
	public override void PlayCloseButton()
	{
		// Play the sound relative to an close button confirmation.
		PlayOneShot(closeButtonSound);
	}
	#endregion Public Methods
	#region Private Methods
	private void PlayMusic() {
		// Starts after a tenth of a second; the mixer states are set in Awake, before this runs
		// from Start.
		music.PlayDelayed(0.1f);
	}
	#endregion Private Methods
}
